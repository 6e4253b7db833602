/*
 * Offers energy refills. Start sets the Energy phase, reads the price from the buy label, and
 * shows the ask-friends button only when a Facebook or VK login exists. A per-second tick shows
 * the time to the next refill, taken from HudMapEnergy's count and date. A purchase runs in this
 * order: coin check, SetEnergyCount(5), HudMapEnergy refresh, coin deduction, coin HUD refresh,
 * then the EnergyAdded screen. With too few coins the store opens instead.
 */
using UnityEngine;
using TMPro;
using System;
using Facebook.Unity;

public class MenuEnergy : MonoBehaviour {
	
	private Phases prevPhase;
	private HudMapEnergy hudmapenergy;
	private TextMeshPro texttimer;
	private int price;
	private DataController datacontroller;
	
	void OnEnable() {
		InterfaceController.OnRotateSecond += SetOrientScreen;
		InterfaceController.OnEverySecond += CheckEnergyState;
	}
	
	void OnDisable() {
		InterfaceController.OnRotateSecond -= SetOrientScreen;
		InterfaceController.OnEverySecond -= CheckEnergyState;
	}
	
	private void SetOrientScreen()
	{
		Base.SetMenuOrientScreen(this.gameObject);
	}
	
	// Use this for initialization
	void Start () {
		SetOrientScreen();
		prevPhase = Base.GamePhase;
		datacontroller = GameObject.Find ("DataController").GetComponent<DataController>();
		Base.GamePhase = Phases.Energy;
		hudmapenergy = GameObject.Find("HudMapEnergy").GetComponent<HudMapEnergy>();
		texttimer = Base.getChildObjectByName (this.gameObject, "textTimerEnergy").GetComponent<TextMeshPro> ();
		string s = Base.getChildObjectByName (Base.getChildObjectByName (this.gameObject, "map_m_buylives"), "price").GetComponent<TextMeshPro> ().text;
		price = int.Parse(s);
		// The ask-friends button is hidden when no one is logged into Facebook or VK.
		GameObject fb_b = Base.getChildObjectByName(this.gameObject, "fb_b_askfriends");
		if (!FB.IsLoggedIn && !Base.isVKLoggedIn) fb_b.SetActive(false);
		else fb_b.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
		if (BaseController.touchEventBeganByObject (this.gameObject, "b_close") && Base.GamePhase == Phases.Energy) {
			Base.GamePhase = prevPhase;
			Destroy(gameObject);
		}
		
		if (BaseController.touchEventBeganByObject (this.gameObject, "b_buy") && Base.GamePhase == Phases.Energy) {
			datacontroller.GetCoinsCount(GetCoinsCountCallback);
		}
		
		// The login check is repeated here, so the tap is ignored once both logins are gone.
		if (BaseController.touchEventBeganByObject (this.gameObject, "fb_b_askfriends") && Base.GamePhase == Phases.Energy && (FB.IsLoggedIn || Base.isVKLoggedIn)) {
			Base.sendMessageToObject ("InterfaceController", "OpenAskFriends");
			Base.GamePhase = prevPhase;
			Destroy (gameObject);
		}
	
	}
	
	private void CheckEnergyState()
	{
		// A count of 5 or more means full energy, with no countdown.
		if (hudmapenergy.countEnergy >= 5) {
			texttimer.text = "recharged";
		} else {
			TimeSpan t = DateTime.Now - DateTime.Parse (hudmapenergy.dateEnergy);
			int h = t.Days * 24 + t.Hours;
			int m = t.Minutes;
			int s = t.Seconds;
			// The countdown is shown only while the elapsed hours are 0. Example: 3 min 20 s
			// elapsed gives 14-3 = 11 and 59-20 = 39, shown as "11:39".
			int dle_h = 0 - h;
			int dle_m = 14 - m;
			int dle_s = 59 - s;
			string sh_m, sh_s;
			if (dle_m < 10) sh_m = "0" + dle_m.ToString();
			else sh_m = dle_m.ToString ();
			if (dle_s < 10) sh_s = "0" + dle_s.ToString();
			else sh_s = dle_s.ToString ();
			if (dle_h >= 0 & dle_m >= 0 & dle_s >= 0) {
				texttimer.text = sh_m + ":" + sh_s;
			}
		}
	}
	
	//
	// SERVER CALLBACKS
	//
	private void SetEnergyCountCallback(DataResult sdata)
	{
		Base.sendMessageToObject("HudMapEnergy", "InitEnergy");
		// Coins are deducted only after the energy write has answered.
		datacontroller.SetCoinsCount(-price, SetCoinsCountCallback);
	}
	
	private void SetCoinsCountCallback(DataResult sdata)
	{
		Base.sendMessageToObject ("HudMapCoins", "checkCoins");
		Base.sendMessageToObject ("InterfaceController", "OpenEnergyAdded");
		Destroy (gameObject);
	}
	
	private void GetCoinsCountCallback(DataResult sdata)
	{
		if (sdata.coins_count >= price) {
			// Restoring the phase first makes further buy taps fail the Energy check while the
			// requests are pending.
			Base.GamePhase = prevPhase;
			datacontroller.SetEnergyCount(5, SetEnergyCountCallback);
			Base.analyticsController().LivesBuyEvent(Base.curRound, price);
		} else {
			Base.sendMessageToObject("InterfaceController", "OpenStore");
		}
		
	}
}
