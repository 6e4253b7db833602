/*
 * Shows a reward of countcoins coins, set through SetCoins or ResetCoins, which also rewrite the
 * English and Russian labels. Tapping OK restores the previous phase, adds the coins through
 * DataController, refreshes the coin HUD and closes the menu.
 */
using UnityEngine;
using TMPro;

public class MenuEarnedCoins : MonoBehaviour {
	
	public int countcoins;
	private Phases prevPhase;
	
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
		prevPhase = Base.GamePhase;
		Base.GamePhase = Phases.MenuEarned;
		SetOrientScreen();
	}
	
	// Update is called once per frame
	void Update () {
		if (BaseController.touchEventBeganByObject (this.gameObject, "b_ok") && Base.GamePhase == Phases.MenuEarned) {
			// Restoring the phase before the save request makes later OK taps fail the MenuEarned
			// check, so the coins are sent once.
			Base.GamePhase = prevPhase;
			Base.dataController().SetCoinsCount(countcoins, SetCoinsCountCallback);
		}	
	}
	
	private void SetCoinsCountCallback(DataResult sdata)
	{
		Base.sendMessageToObject ("HudMapCoins", "checkCoins");
		Destroy (gameObject);
	}
	
	public void ResetCoins(){
		// Zeroes the reward, so an OK tap passes 0 to SetCoinsCount.
		countcoins = 0;
		Base.getChildObjectByName (this.gameObject, "text_earned_en").GetComponent<TextMeshPro> ().text = "You got free " + countcoins.ToString ();
		Base.getChildObjectByName (this.gameObject, "text_earned_ru").GetComponent<TextMeshPro> ().text = "Вы получаете " + countcoins.ToString ();
	}
	
	public void SetCoins(int count){
		countcoins = count;
		Base.getChildObjectByName (this.gameObject, "text_earned_en").GetComponent<TextMeshPro> ().text = "You got free " + countcoins.ToString ();
		Base.getChildObjectByName (this.gameObject, "text_earned_ru").GetComponent<TextMeshPro> ().text = "Вы получаете " + countcoins.ToString ();
	}
}
