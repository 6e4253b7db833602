/*
 * Asks whether to leave a level. b_close removes the dialog, while b_exit logs the exit and spends
 * one energy through DataController. Once that completes, it sets ads place 3 and the WaitUser
 * phase and loads the Menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuExit : MonoBehaviour {
	
	private DataController datacontroller;
	
	void OnEnable()
	{
		InterfaceController.OnRotateSecond += SetOrientScreen;
	}
	
	void OnDisable()
	{
		InterfaceController.OnRotateSecond -= SetOrientScreen;
	}
	
	private void SetOrientScreen()
	{
		Base.SetMenuOrientScreen(this.gameObject);
	}
	// Use this for initialization
	void Start () {
		SetOrientScreen();
		datacontroller = GameObject.Find ("DataController").GetComponent<DataController>();
	}
	
	// Update is called once per frame
	void Update () {
		// Neither button here checks the game phase before acting.
		if (BaseController.touchEventBeganByObject (this.gameObject, "b_close")) {
			Destroy (this.gameObject);
		}
		if (BaseController.touchEventBeganByObject (this.gameObject, "b_exit")) {
			Base.analyticsController().ExitLevelEvent(Base.curRound);
			Base.dataController().SetEnergyCount(-1, SetEnergyCountCallback);
		}
	}
	
	void SetEnergyCountCallback(DataResult sdata)
	{
		Base.activateAdsPlace = 3;
		Base.GamePhase = Phases.WaitUser;
		SceneManager.LoadScene("Menu");
	}
}
