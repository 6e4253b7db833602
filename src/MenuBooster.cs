/*
 * Offers one booster, numbered numbooster, for coins. Start switches the game phase to
 * BoosterMenu, reads the price from the buy button's label and loads the booster's count and date.
 * In the Round scene these come from the round HUD, elsewhere from DataController. A buy tap
 * chains three steps: fetch the coins, activate the booster in the current scene, then deduct the
 * price. After that the previous phase is restored and the menu removed. When hoursRenew is above
 * zero, a per-second tick shows the time left until the booster recharges.
 */
using UnityEngine;
using TMPro;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using System;

public class MenuBooster : MonoBehaviour {
	
	public int numbooster;
	public int hoursRenew = 0;
	
	private Phases prevPhase;
	private TextMeshPro textTime;
	private int countBooster;
	private string dateBooster;
	private HudRound hudboosters;
	private DataController datacontroller;
	private int price;
	
	// Use this for initialization
	private void OnEnable() {
		InterfaceController.OnRotateSecond += SetOrientScreen;
		// The per-second countdown is attached only for renewing boosters, and OnDisable tests the
		// same condition, so hoursRenew must not change while the menu is enabled.
		if (hoursRenew > 0) InterfaceController.OnEverySecond += CheckBoosterState;
	}
	
	private void OnDisable() {
		InterfaceController.OnRotateSecond -= SetOrientScreen;
		if (hoursRenew > 0) InterfaceController.OnEverySecond -= CheckBoosterState;
	}
	
	void Start () {
		SetOrientScreen();
		datacontroller = GameObject.Find ("DataController").GetComponent<DataController>();
		prevPhase = Base.GamePhase;
		Base.GamePhase = Phases.BoosterMenu;
		textTime = Base.getChildObjectByName (Base.getChildObjectByName(gameObject, "m_booster"), "textTime").GetComponent<TextMeshPro>();
		if (SceneManager.GetActiveScene().name == "Round") {
			hudboosters = Base.hudRound();
		}
		// The label must hold a plain integer, since int.Parse throws on anything else.
		string s = Base.getChildObjectByName (Base.getChildObjectByName (this.gameObject, "b_buy"), "price").GetComponent<TextMeshPro> ().text;
		price = int.Parse(s);
		InitBooster();
		if (hoursRenew == 0){
			Base.getChildObjectByName (Base.getChildObjectByName (this.gameObject, "m_booster"), "textRecharge_en").GetComponent<TextMeshPro> ().text = string.Empty;
			Base.getChildObjectByName (Base.getChildObjectByName (this.gameObject, "m_booster"), "textRecharge_ru").GetComponent<TextMeshPro> ().text = string.Empty;
		}
		textTime.text = string.Empty;
	}
	
	private void SetOrientScreen()
	{
		Base.SetMenuOrientScreen(this.gameObject);
	}
	
	void Update () {
		// Both buttons act only while the phase is still BoosterMenu, as set in Start.
		if (BaseController.touchEventBeganByObject (this.gameObject, "b_close") && Base.GamePhase == Phases.BoosterMenu) {
			Base.GamePhase = prevPhase;
			Destroy(gameObject);
		}
		if (BaseController.touchEventBeganByObject (this.gameObject, "b_buy") && Base.GamePhase == Phases.BoosterMenu) {
			datacontroller.GetCoinsCount(GetCoinsCountCallback);
		}
	
	}
	
	private void CheckBoosterState()
	{
		// Reads countBooster and dateBooster, so it relies on InitCallback having run; a booster
		// in stock leaves nothing to count down.
		if (countBooster >= 1) {
			textTime.text = "recharged";
		} else {
			TimeSpan t = DateTime.Now - DateTime.Parse (dateBooster);
			int h = t.Days * 24 + t.Hours;
			int m = t.Minutes;
			int s = t.Seconds;
			// Example with hoursRenew 3 and 1 h 20 min 5 s elapsed: 3-1-1 = 1, 59-20 = 39 and 59-5
			// = 54, shown as "01:39:54"; the text changes only while all three parts are
			// non-negative.
			int dle_h = hoursRenew - 1 - h;
			int dle_m = 59 - m;
			int dle_s = 59 - s;
			string sh_h, sh_m, sh_s;
			if (dle_h < 10) sh_h = "0" + dle_h.ToString();
			else sh_h = dle_h.ToString ();
			if (dle_m < 10) sh_m = "0" + dle_m.ToString();
			else sh_m = dle_m.ToString ();
			if (dle_s < 10) sh_s = "0" + dle_s.ToString();
			else sh_s = dle_s.ToString ();
			if (dle_h >= 0 & dle_m >= 0 & dle_s >= 0) {
				textTime.text = sh_h + ":" + sh_m + ":" + sh_s;
			}
			if (dle_h == 0 & dle_m == 0 & dle_s == 0) {
				textTime.text = "recharged";
			}
		}
	}
	
	private void InitBooster()
	{
		if (SceneManager.GetActiveScene().name == "Round") {
			DataResult sd = new DataResult();
			sd.booster_count[numbooster] = hudboosters.GetCountBooster(numbooster);
			sd.booster_date[numbooster] = hudboosters.GetDateBooster(numbooster);
			InitCallback(sd);
		} else {
			datacontroller.GetBoosterCount(numbooster, InitCallback);
		}
	}
	
	private void InitCallback(DataResult sdata)
	{
		countBooster = sdata.booster_count[numbooster];
		dateBooster = sdata.booster_date[numbooster];
	}
	
	//
	// Работа с бустером
	//
	private void GetCoinsCountCallback(DataResult sdata)
	{
		// Too few coins opens the store and leaves this menu open for another try.
		if (sdata.coins_count < price)
		{
			Base.sendMessageToObject ("InterfaceController", "OpenStore");
			return;
		}
		if (SceneManager.GetActiveScene().name == "Round")
		{
			hudboosters.ActivateBooster(numbooster);
			Base.analyticsController().BoosterBuyEvent(numbooster, Base.curRound, price);
		}
		if (SceneManager.GetActiveScene().name == "Menu") {
			GameObject.FindWithTag("menu_level_details").GetComponent<MenuLevelDetais>().ActivateBooster(numbooster);
			Base.analyticsController().BoosterBuyMapEvent(numbooster, Base.curRound, price);
		}
		// Coins are deducted only after the booster is activated, and the menu closes in
		// SetCoinsCountCallback.
		datacontroller.SetCoinsCount(-price, SetCoinsCountCallback);
	}
	
	private void SetCoinsCountCallback(DataResult sdata)
	{
		Base.sendMessageToObject ("HudMapCoins", "checkCoins");
		Base.GamePhase = prevPhase;
		Destroy (gameObject);
	}
	
}
