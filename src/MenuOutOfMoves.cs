/*
 * Out-of-moves dialog that offers three ways on: pay coins for five more moves, watch a rewarded
 * video for two, or give up and open the failed screen. Start saves the phase, switches to
 * OutOfMoves and calls SetOrientScreen, which also caches the data controller and the five-move
 * price that the buy path needs. The purchase is asynchronous. The coin balance comes back in
 * GetCoinsCountCallback, and a completed spend arrives in SetCoinsCountCallback, which grants the
 * moves and closes the menu. A counter label ticks down once a second.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuOutOfMoves : MonoBehaviour {

   private Phases prevPhase;
   private int priceFor5Moves;
   private DataController datacontroller;
   private GameObject counterstrobj;

   void OnEnable() {
      InterfaceController.OnRotateSecond += SetOrientScreen;
      InterfaceController.OnEverySecond += RunCounter;
   }

   void OnDisable() {
      InterfaceController.OnRotateSecond -= SetOrientScreen;
      InterfaceController.OnEverySecond -= RunCounter;      
   }

   void SetOrientScreen() {
      datacontroller = GameObject.Find("DataController").GetComponent<DataController>();
      //- Set Orient
      Base.SetMenuOrientScreen(gameObject);
      //- Get Price 
      string strCurPrice = Base.getChildObjectByName(Base.getChildObjectByName(this.gameObject, "b_buy5moves"), "price").GetComponent<TextMeshPro>().text;
      // The price is read from the button's own label, so that label must hold a plain integer or
      // int.Parse throws.
      priceFor5Moves = int.Parse(strCurPrice);
   }

   void Start() {
      prevPhase = Base.GamePhase;
      Base.GamePhase = Phases.OutOfMoves;
      SetOrientScreen();
      Base.hudRound().SetSadCharactersGood();
      Base.analyticsController().OutOfMovesEvent(Base.curRound);
      counterstrobj = Base.getChildObjectByName(Base.getChildObjectByName(this.gameObject, "counter"), "text");
      // The video button is hidden when no rewarded ad is loaded or once videoround_count is above
      // 1.
      if (!Base.adsController().isRewardedVideoLoaded() || Base.videoround_count > 1) Base.getChildObjectByName(this.gameObject, "b_watchvideo").SetActive(false);
   }

   void Update() {
      //- Exit , NO
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_close")) {FailedGame();}
      // Buy 5 Moves
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_buy5moves")) {
         // - GetCoinCount and callback to GetCoinsCountCallback , then Spend coins
         datacontroller.GetCoinsCount(GetCoinsCountCallback);
      }
      //- Watch Video
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_watchvideo")) {
         Base.adsController().ShowRewardedAd();
      }
   }

   void GetCoinsCountCallback(DataResult sdata) {     
      if (sdata.coins_count >= priceFor5Moves) {
         datacontroller.SetCoinsCount(-priceFor5Moves, SetCoinsCountCallback);
      } else {
         // With too few coins the store opens and this menu stays up.
         Base.sendMessageToObject("InterfaceController", "OpenStore");
      }
   }

   void FailedGame() {
      Base.GamePhase = prevPhase;
      Base.sendMessageToObject("InterfaceController", "OpenFailed");
      GameObject.Destroy(this.gameObject);
   }
   /// <summary>
   /// Grants two moves and counts the video in videoround_count, then resumes at WaitUser rather
   /// than at the saved phase.
   /// </summary>
   void ReturnToGame() {
      //- Video done
      Base.videoround_count++;
      Base.hudRound().AddMoves(2);
      Base.hudRound().SetIdleCharactersGood();
      Base.GamePhase = Phases.WaitUser;
      GameObject.Destroy(this.gameObject);
   }
   void FailedWatchVideo() { FailedGame(); }
   void SetCoinsCountCallback(DataResult sdata) {
      Base.hudRound().AddMoves(5);
      Base.hudRound().SetIdleCharactersGood();
      Base.analyticsController().Booster5MovesUseEvent(Base.curRound, priceFor5Moves);
      //- Close Out of ...
      Base.GamePhase = Phases.WaitUser;
      GameObject.Destroy(this.gameObject);
   }

   void RunCounter() {
      int countertime = GetCounter();
      // Shows one less than the current value while that value is positive, so 3 becomes 2 and 1
      // becomes 0, after which the label stays at 0.
      if (countertime > 0) counterstrobj.GetComponent<TextMeshPro>().text = (countertime - 1).ToString();
   }

   int GetCounter() {
      int res = 0;
      // Unparsable or empty text counts as 0, which stops the countdown.
      try { res = int.Parse(counterstrobj.GetComponent<TextMeshPro>().text);}catch { res = 0; }
      return res;
   }

}
