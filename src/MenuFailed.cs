/*
 * Runs the level-failed screen. Start sets the MenuFailed phase, titles the screen with the round
 * number, lays out each task with its reached and required counts, and shows a toplist variant
 * chosen by social network, login state and friends permission. Closing or replaying pushes
 * WaitUser or Replay onto Base.PhasesStack and spends one energy through DataController. The Menu
 * scene loads once that write completes. A Facebook or VK login while the screen is open swaps the
 * toplist.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using TMPro;

public class MenuFailed : MonoBehaviour {
	
	public GameObject toplistoff;
	public GameObject topliston;
	public GameObject toplistpermissionoff;
	
	private GameObject curtoplist;
	private GameController gamecontroller;
	private Round currentRound;
	private int roundNum;
	private HudRound hudtarget;
	private DataController datacontroller;
	
	void OnEnable()
	{
		InterfaceController.OnRotateSecond += SetOrientScreen;
		InterfaceController.OnFBLogin += HandleOnSNLogin;
		InterfaceController.OnVKLogin += HandleOnSNLogin;
	}
	
	void OnDisable()
	{
		InterfaceController.OnRotateSecond -= SetOrientScreen;
		InterfaceController.OnFBLogin -= HandleOnSNLogin;
		InterfaceController.OnVKLogin -= HandleOnSNLogin;
	}
	
	
	private void SetOrientScreen()
	{
		Base.SetMenuOrientScreen(this.gameObject);
	}
	
	// Use this for initialization
	void Start () {
		SetOrientScreen ();
		gamecontroller = Base.gameController ();
		datacontroller = Base.dataController ();
		hudtarget = Base.hudRound();
		Base.GamePhase = Phases.MenuFailed;
		roundNum = Base.curRound;
		// The round is found by its "round" tag rather than through Base.currentRound().
		currentRound = GameObject.FindGameObjectWithTag ("round").GetComponent<Round>();
		Base.getChildObjectByName (this.gameObject, "title_en").GetComponent<TextMeshPro>().text = "Level " + roundNum;
		Base.getChildObjectByName (this.gameObject, "title_ru").GetComponent<TextMeshPro>().text = "Уровень " + roundNum;
		SetTasks ();
		if (Base.SocialNet == SocNet.Facebook) {
			if (FB.IsLoggedIn) {
				if (Base.interfaceController().IsPermissions("user_friends")) {
					SetToplistOn ();
				} else {
					SetToplistPermissionsOff ();
				}
			} else {
				SetToplistOff ();
			}
		}
		if (Base.SocialNet == SocNet.Vkontakte) {
			if (Base.isVKLoggedIn) {
				SetToplistOn ();
			} else {
				SetToplistOff ();
			}
		}
		if (Base.SocialNet == SocNet.None) SetToplistOff ();
		Base.analyticsController().FailedLevelEvent(Base.curRound);
	}

	
	void Update () {
		if (BaseController.touchEventBeganByObject (this.gameObject, "b_close") && Base.GamePhase == Phases.MenuFailed) {
			Base.activateAdsPlace = 2;
			// The phase is pushed before the energy request, so it is already on the stack when
			// SetEnergyCountCallback loads the Menu scene.
			Base.PhasesStack.Push(Phases.WaitUser);
			datacontroller.SetEnergyCount(-1, SetEnergyCountCallback);
		}
		if (BaseController.touchEventBeganByObject (this.gameObject, "b_reply") && Base.GamePhase == Phases.MenuFailed) {
			Base.analyticsController().ReplayLevelEvent(Base.curRound);
			Base.activateAdsPlace = 2;
			Base.PhasesStack.Push(Phases.Replay);
			datacontroller.SetEnergyCount(-1, SetEnergyCountCallback);
		}
	}
	
	void SetToplistOff()
	{
		GameObject pivotToplist = Base.getChildObjectByName (this.gameObject, "m_menu_toplist");
		curtoplist = Instantiate(toplistoff, pivotToplist.transform.position, Quaternion.identity) as GameObject;
		// The clone takes the pivot's world position and scale before it is parented to this menu.
		curtoplist.transform.localScale = pivotToplist.transform.lossyScale;
		curtoplist.transform.parent = this.gameObject.transform;
	}
	
	void SetToplistOn()
	{
		GameObject pivotToplist = Base.getChildObjectByName (this.gameObject, "m_menu_toplist");
		curtoplist = Instantiate(topliston, pivotToplist.transform.position, Quaternion.identity) as GameObject;
		curtoplist.transform.localScale = pivotToplist.transform.lossyScale;
		curtoplist.transform.parent = this.gameObject.transform;
	}
	
	void SetToplistPermissionsOff()
	{
		GameObject pivotToplist = Base.getChildObjectByName (this.gameObject, "m_menu_toplist");
		curtoplist = Instantiate(toplistpermissionoff, pivotToplist.transform.position, Quaternion.identity) as GameObject;
		curtoplist.transform.localScale = pivotToplist.transform.lossyScale;
		curtoplist.transform.parent = this.gameObject.transform;
	}
	
	void SetTasks()
	{
		int countTask = currentRound.tasks.Length;
		for (int i = 0; i < countTask; i++) {
			// Pivots are named by task count and index: a round with 2 tasks uses pivot_task_2_0
			// and pivot_task_2_1, so the menu needs a pivot for each such name.
			GameObject g = Base.getChildObjectByName(this.gameObject, "pivot_task_" + countTask.ToString()+"_"+i.ToString());
			GameObject f = Instantiate(currentRound.tasks[i].task, g.transform.position,
				                           Quaternion.identity) as GameObject;
			f.transform.localScale = g.transform.lossyScale;
			f.transform.parent = this.gameObject.transform;
			Base.getChildObjectByName(f, "sprite").layer = 9;
			GameObject g_text = Base.getChildObjectByName (g, "pivot_task_count");
			// taskcnt is what the HUD counted this round, and taskround is what the round
			// requires.
			int taskcnt = hudtarget.GetTaskCountAll(i);
			int taskround = currentRound.tasks[i].count;
			// Count text appears only for Normal, Manual and Claw rounds; other round types show
			// the task icons alone.
			if (currentRound.typround == RoundType.Normal || currentRound.typround == RoundType.Manual || currentRound.typround == RoundType.Claw) {
				GameObject counttext;
				// Reaching or passing the target picks the complete style. For example, 5 of 5
				// shows "5/5" in the complete prefab and 3 of 5 shows "3/5" in the failed one.
				if (taskcnt >= taskround) {
					counttext = Instantiate(gamecontroller.task_count_complete_text, g_text.transform.position, Quaternion.identity) as GameObject;
				} else {
					counttext = Instantiate(gamecontroller.task_count_failed_text, g_text.transform.position, Quaternion.identity) as GameObject;
				}
				Base.getChildObjectByName(counttext, "text").GetComponent<TextMeshPro>().text = taskcnt.ToString() + "/" + taskround.ToString();
				// The scale comes from the count pivot's world scale before parenting, as with the
				// task icon.
				counttext.transform.localScale = g_text.transform.lossyScale;
				counttext.transform.parent = this.gameObject.transform;
			}
		}
	}
	
	void HandleOnSNLogin ()
	{
		// Removes the current toplist before adding its replacement. A Facebook login without the
		// friends permission gets the permission-off variant, and every other login gets the full
		// one.
		Destroy(curtoplist);
		if (Base.SocialNet == SocNet.Facebook && !Base.interfaceController().IsPermissions("user_friends")) SetToplistPermissionsOff ();
		else SetToplistOn();
	}
	
	private void SetEnergyCountCallback(DataResult sdata)
	{
		// The Menu scene loads only after the energy write has answered.
		SceneManager.LoadScene ("Menu");
	}
}
