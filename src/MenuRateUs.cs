/*
 * Rating prompt that holds the MenuRateus phase; either button restores the previous phase, clears
 * the sub-phase and destroys the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuRateUs : MonoBehaviour {

   private Phases prevPhase;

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
      Base.GamePhase = Phases.MenuRateus;
   }

   void Update() {      
      //- Exit , NO , MAYBE LATER
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_close")) {
         Base.GamePhase = prevPhase;
         Base.SubGamePhase = SubPhases.None;
         GameObject.Destroy(gameObject);
      }
      //- Rate Us , YES
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_rateus")) {
         string url = "market://details?id=" + Application.bundleIdentifier;
         Application.OpenURL(url);
         Base.GamePhase = prevPhase;
         Base.SubGamePhase = SubPhases.None;
         GameObject.Destroy(gameObject);
      }

   }

}
