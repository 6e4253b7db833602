/*
 * Runs the level-complete screen. Start sets the MenuComplete phase and shows a toplist variant
 * chosen by social network, login state and friends permission. It then writes and saves the HUD
 * score, schedules the star animations and asks DataController whether the location starting at
 * the next round is open. Each of the close, replay and next buttons pushes a phase onto
 * Base.PhasesStack, lets AddEvents push or swap an extra phase, and loads the Menu scene. A
 * Facebook or VK login while the screen is open swaps the toplist.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using Facebook.Unity;
using System;

public class MenuComplete : MonoBehaviour {
	
	public GameObject toplistoff;
	public GameObject topliston;
	public GameObject toplistpermissionoff;
	
	private DataController datacontroller;
	private Round currentRound;
	private HudRound hudtarget;
	private GameObject curtoplist;
	
	private int beginoflocation;
	private string locationdate;
	private bool locationopened;
	
	// Use this for initialization
	private void OnEnable() {
		InterfaceController.OnRotateSecond += SetOrientScreen;
		InterfaceController.OnFBLogin += HandleOnSNLogin;
		InterfaceController.OnVKLogin += HandleOnSNLogin;
	}
	
	private void OnDisable() {
		InterfaceController.OnRotateSecond -= SetOrientScreen;
		InterfaceController.OnFBLogin -= HandleOnSNLogin;
		InterfaceController.OnVKLogin -= HandleOnSNLogin;
	}
	
	void Start () {
		SetOrientScreen ();
		datacontroller = Base.dataController();
		currentRound = Base.currentRound ();
		hudtarget = Base.hudRound();
		Base.GamePhase = Phases.MenuComplete;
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
		SetScore ();
		// GetBeginOfLocationRound returns 0 when no location starts at the next round, and in that
		// case the location lookup below is skipped.
		beginoflocation = GetBeginOfLocationRound (Base.curRound + 1);
		if (beginoflocation != 0) {
			Base.dataController().GetLocation(beginoflocation, (DataResult sdata) => {
				// The location counts as opened only when none of its three keys is "0";
				// locationdate is kept for AddEvents.
				if (sdata.location_key1 != "0" && sdata.location_key2 != "0" && sdata.location_key3 != "0")
				{
					locationopened = true;
				}
				locationdate = sdata.location_date;
			}
			);
		}
		Base.analyticsController().CompleteLevelEvent(Base.curRound);
	}
	
	// Update is called once per frame
	void Update () {
		if (BaseController.touchEventBeganByObject (this.gameObject, "b_close") && Base.GamePhase == Phases.MenuComplete) {
			Base.activateAdsPlace = 1;
			Base.PhasesStack.Push(Phases.WaitUser);
			AddEvents();
			SceneManager.LoadScene("Menu");
		}
		if (BaseController.touchEventBeganByObject (this.gameObject, "b_replay") && Base.GamePhase == Phases.MenuComplete) {
			Base.activateAdsPlace = 1;
			Base.PhasesStack.Push(Phases.Replay);
			AddEvents();
			SceneManager.LoadScene("Menu");
		}
		if (BaseController.touchEventBeganByObject (this.gameObject, "b_next") && Base.GamePhase == Phases.MenuComplete) {
			Base.activateAdsPlace = 1;
			// Because && binds tighter than ||, NextLevel is pushed when no location starts at the
			// next round or when that location is opened; otherwise WaitUser is pushed.
			if (beginoflocation != 0 && locationopened || beginoflocation == 0) {
				Base.PhasesStack.Push(Phases.NextLevel);
			} else {
				Base.PhasesStack.Push(Phases.WaitUser);
			}
			AddEvents();
			SceneManager.LoadScene("Menu");
		}
	}
	
	void AddEvents()
	{
		// Extra phases are added only when Base.levScoresBefore is 0 and curRound is below the
		// length of gameController().rounds.
		if (Base.levScoresBefore == 0 && Base.curRound < Base.gameController ().rounds.Length) {
			if (beginoflocation != 0 && locationopened == false) {
				DateTime d = DateTime.Parse (locationdate);
				// A location date in year 2099 replaces the button's phase with OpenNewLocation;
				// any other date keeps it and puts OpenNewLevel on top. Example: tapping next
				// while a location is closed and has another date leaves WaitUser under
				// OpenNewLevel.
				if (d.Year == 2099) {
					Base.PhasesStack.Pop ();
					Base.PhasesStack.Push (Phases.OpenNewLocation);
				} else {
					Base.PhasesStack.Push (Phases.OpenNewLevel);
				}
			} else {
				Base.PhasesStack.Push (Phases.OpenNewLevel);
			}
		}
	}
	
	void SetOrientScreen()
	{
		Base.SetMenuOrientScreen(this.gameObject);
	}
	
	void SetScore()
	{
		int score = hudtarget.GetScore();
		Base.getChildObjectByName (this.gameObject, "text_score").GetComponent<TextMeshPro> ().text = score.ToString();
		datacontroller.SetScore (Base.curRound, score, SetScoreCallback);
		// The three stars are checked at 0.2, 0.8 and 1.4 s, each against its own threshold in
		// currentRound.grid, so the stars appear one after another.
		Invoke("PlayStar1", 0.2f);
		Invoke("PlayStar2", 0.8f);
		Invoke("PlayStar3", 1.4f);
		Base.getChildObjectByName (this.gameObject, "ctitle_en").GetComponent<TextMeshPro> ().text = "Level " + Base.curRound.ToString ();
		Base.getChildObjectByName (this.gameObject, "ctitle_ru").GetComponent<TextMeshPro> ().text = "Уровень " + Base.curRound.ToString ();
	}
	
	void PlayStar1()
	{
		// Reads the HUD score again at call time instead of reusing the value from SetScore.
		int score = hudtarget.GetScore();
		if (score >= currentRound.grid.star1) {
			Base.getChildObjectByName (this.gameObject, "star1").GetComponent<Animation>().Play("star");
		}
	}
	
	void PlayStar2()
	{
		int score = hudtarget.GetScore();
		if (score >= currentRound.grid.star2) {
			Base.getChildObjectByName (this.gameObject, "star2").GetComponent<Animation>().Play("star");
		}
	}
	
	void PlayStar3()
	{
		int score = hudtarget.GetScore();
		if (score >= currentRound.grid.star3) {
			Base.getChildObjectByName (this.gameObject, "star3").GetComponent<Animation>().Play("star");
		}
	}
	
	void SetToplistOff()
	{
		GameObject pivotToplist = Base.getChildObjectByName (this.gameObject, "m_menu_toplist");
		curtoplist = Instantiate(toplistoff, pivotToplist.transform.position, Quaternion.identity) as GameObject;
		// The clone takes the pivot's world position and world scale before it is parented; Unity
		// keeps the world transform when the parent is assigned, so the clone lands over the
		// pivot.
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
	
	/// <summary>
	/// Fires on a login through either network and shows the full toplist, or as Start does the
	/// permission-off one for a Facebook login without the friends permission.
	/// </summary>
	void HandleOnSNLogin ()
	{
		Destroy(curtoplist);
		if (Base.SocialNet == SocNet.Facebook && !Base.interfaceController().IsPermissions("user_friends")) SetToplistPermissionsOff ();
		else SetToplistOn();
	}
	
	//
	// SERVER CALLBACKS
	//
	void SetScoreCallback(DataResult sdata)
	{
	}
	
	private int GetBeginOfLocationRound(int numround)
	{
		int numlocation;
		// TryGetValue leaves numlocation at 0 when Base.beginoflocation has no entry for the
		// round, and callers read 0 as no location start.
		Base.beginoflocation.TryGetValue (numround, out numlocation);
		return numlocation;
	}
}
