/*
 * Coin store that takes over the Store phase and forwards each of five buy buttons to
 * StoreController as the product ids coins1 to coins5. On close it may reopen the offer screen.
 * The buttons here are matched by tag rather than by child name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class MenuStore : MonoBehaviour {

   private Phases prevPhase;
   private string dateOffer;
   private int deltaTimeInMinutes;

   void OnEnable()
   {
      InterfaceController.OnRotateSecond += SetOrientScreen;
   }

   void OnDisable()
   {
      InterfaceController.OnRotateSecond -= SetOrientScreen;
   }

   void SetOrientScreen() { Base.SetMenuOrientScreen(gameObject); }

   // Use this for initialization
   void Start () {
      SetOrientScreen();
      prevPhase = Base.GamePhase;
      Base.GamePhase = Phases.Store;
      //
      dateOffer = Base.dataController().GetDataOffer();
      System.TimeSpan ts = DateTime.Now - DateTime.Parse(dateOffer);
      // Minutes since the stored offer date, measured once at Start. For example, 1 day 5 hours 30
      // minutes gives 1440 + 300 + 30 = 1770.
      deltaTimeInMinutes = ts.Days * 24 * 60 + ts.Hours * 60 + ts.Minutes;
   }
	
   void Update () {
      if (BaseController.touchEventBeganByTag("b_close") && Base.GamePhase == Phases.Store) {
         Base.GamePhase = prevPhase;
         // Within two days, that is 2880 minutes, the offer screen is reopened after the store
         // closes; 1770 minutes qualifies.
         if (deltaTimeInMinutes < 60 * 24 * 2) {
            Base.sendMessageToObject("InterfaceController", "OpenOffer"); // Reopen Offer Screen
         }
         GameObject.Destroy(gameObject);
      }
      if (BaseController.touchEventBeganByTag("b_buy1") && Base.GamePhase == Phases.Store) { Base.sendMessageToObject("StoreController", "purchaseProduct", "coins1"); }
      if (BaseController.touchEventBeganByTag("b_buy2") && Base.GamePhase == Phases.Store) { Base.sendMessageToObject("StoreController", "purchaseProduct", "coins2"); }
      if (BaseController.touchEventBeganByTag("b_buy3") && Base.GamePhase == Phases.Store) { Base.sendMessageToObject("StoreController", "purchaseProduct", "coins3"); }
      if (BaseController.touchEventBeganByTag("b_buy4") && Base.GamePhase == Phases.Store) { Base.sendMessageToObject("StoreController", "purchaseProduct", "coins4"); }
      if (BaseController.touchEventBeganByTag("b_buy5") && Base.GamePhase == Phases.Store) { Base.sendMessageToObject("StoreController", "purchaseProduct", "coins5"); }
   }

}
