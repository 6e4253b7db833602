/*
 * Failure popup that switches to the MenuPurchaseFailed phase and, on OK, restores the earlier
 * phase and destroys itself. The OK tap counts only while its own phase is active.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class MenuPurchaseFailed : MonoBehaviour {

   private Phases prevPhase;

   void OnEnable() { InterfaceController.OnRotateSecond += SetOrientScreen; }
   void OnDisable() { InterfaceController.OnRotateSecond -= SetOrientScreen; }

   void SetOrientScreen() { Base.SetMenuOrientScreen(gameObject); }

   // Use this for initialization
   void Start () {
      //- Set Phase
      prevPhase = Base.GamePhase;
      Base.GamePhase = Phases.MenuPurchaseFailed;
      //-
      SetOrientScreen();
   }
   
   // Update is called once per frame
   void Update () {
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_ok") && Base.GamePhase == Phases.MenuPurchaseFailed) {
         Base.GamePhase = prevPhase;
         GameObject.Destroy(gameObject);
      }
   }


}
