/*
 * Shows a timed special offer that takes over the game phase, forwards purchase taps to the store
 * controller and, when hoursRenew is positive, counts down once a second until the offer window
 * ends. Start saves the current phase, switches to MenuOffer and reads the stored offer date that
 * CheckOfferState measures from. Closing, by button or by expiry, restores the saved phase and
 * destroys the menu object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuOffer : MonoBehaviour {


   public int numoffergroup;
   public int numoffer;
   public int hoursRenew;

   public int offercoins;
   public int offerBoosterNum;
   public int offerBoosterCount;

   private Phases prevPhase;
   private DataController datacontroller;
   private TextMeshPro textTime;
   private string dateOffer;


   void OnEnable()
   {
      InterfaceController.OnRotateSecond += SetOrientScreen;
      // The countdown is subscribed only for offers with a renewal window, and OnDisable checks
      // the same condition so subscribe and unsubscribe stay paired.
      if (hoursRenew > 0) InterfaceController.OnEverySecond += CheckOfferState;
   }

   void OnDisable()
   {
      InterfaceController.OnRotateSecond -= SetOrientScreen;
      if (hoursRenew > 0) InterfaceController.OnEverySecond -= CheckOfferState;      
   }

   void SetOrientScreen() { Base.SetMenuOrientScreen(gameObject); }

   // Use this for initialization
   void Start () {
      SetOrientScreen();
      datacontroller = GameObject.Find("DataController").GetComponent<DataController>();
      //- Set Phase
      prevPhase = Base.GamePhase;
      Base.GamePhase = Phases.MenuOffer;
      //- Set Timer
      textTime = Base.getChildObjectByName(this.gameObject, "textTime").GetComponent<TextMeshPro>();
      dateOffer = datacontroller.GetDataOffer();
      // With no renewal window there is no countdown, so the timer label is blanked.
      if (hoursRenew == 0) textTime.text = string.Empty;
   }
	
	// Update is called once per frame
	void Update () {
		//- Exit , NO
		if (BaseController.touchEventBeganByObject(this.gameObject, "b_close") && Base.GamePhase == Phases.MenuOffer) {
         Base.GamePhase = prevPhase;
         GameObject.Destroy(gameObject);
      }
      //- Exit , BUY
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_buy") && Base.GamePhase == Phases.MenuOffer) { 
         // Both buy buttons pass the same offer data, and the menu is not closed here.
         Base.storeController().purchaseOffer(numoffergroup, offercoins, offerBoosterNum, offerBoosterCount);
      }
      //- Exit , BUY for VK
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_buy_vk") && Base.GamePhase == Phases.MenuOffer) {
         Base.storeController().purchaseOffer(numoffergroup, offercoins, offerBoosterNum, offerBoosterCount);
      }
   }

   void CheckOfferState() { 
      // Elapsed time since the stored offer date; the date string must be parseable by
      // DateTime.Parse under the current culture, or the call throws.
      System.TimeSpan ts = DateTime.Now - DateTime.Parse(dateOffer);

      int countsDays = ts.Days;
      int countsHours = (ts.Days * 24) + ts.Hours;
      int countsMinutes = ts.Minutes;
      int countsSeconds = ts.Seconds;
      int countofminutes = ((ts.Days * 24) * 60) + (ts.Hours * 60) + ts.Minutes;

      // Expires once more whole minutes than the window have passed, so hoursRenew 48 closes after
      // more than 2880 minutes.
      if (countofminutes > (hoursRenew * 60)) {
         Base.GamePhase = prevPhase;
         GameObject.Destroy(gameObject);
      }

      // Remaining time counts down from hoursRenew-1 hours, 59 minutes and 59 seconds. For
      // example, hoursRenew 48 and an elapsed 1d 3h 20m 15s give countsHours 27, resDays
      // (47-27)/24 = 0, resHours 20, resMinutes 39 and resSeconds 44, which shows as 0d:20:39:44.
      int resDays = ((hoursRenew - 1) - countsHours) / 24;
      int resHours = (hoursRenew - 1) - countsHours - (resDays * 24);
      int resMinutes = 59 - countsMinutes;
      int resSeconds = 59 - countsSeconds;

      string strResHours;
      // Hours, minutes and seconds are zero-padded to two digits; days are not padded.
      if (resHours < 10) strResHours = "0" + resHours; else strResHours = resHours.ToString();
      string strResMinutes;
      if (resMinutes<10 ) strResMinutes = "0" + resMinutes; else strResMinutes = resMinutes.ToString();
      string strResSeconds;
      if (resSeconds < 10) strResSeconds = "0" + resSeconds; else strResSeconds = resSeconds.ToString();

      // The label is updated only while no part has gone negative, so a past-due value is never
      // shown.
      if (resDays >= 0 & resHours >= 0 & resMinutes >= 0 & resSeconds >= 0) textTime.text = resDays + "d:" + strResHours + ":" + strResMinutes + ":" + strResSeconds;

      // Also closes when the days, hours, minutes and seconds reach zero.
      if (resDays == 0 & resHours == 0 & resMinutes == 0 & resSeconds == 0) {
         Base.GamePhase = prevPhase;
         GameObject.Destroy(gameObject);
      }
   }
}
