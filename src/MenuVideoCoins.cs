/*
 * Offers coins for watching rewarded videos, capped by the stored count. Below 4, a tap starts an
 * ad; at 4 or more, the tap just closes the menu. Closing restores the saved phase and clears the
 * sub-phase.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuVideoCoins : MonoBehaviour {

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
      Base.GamePhase = Phases.MenuVideoCoins;
   }

   void Update() {
      //- Watch , Start Ads
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_watch")) {
         if (Base.dataController().GetCountVideoCoins() < 4) {
            Base.adsController().ShowRewardedAd();
         } else {
            Base.GamePhase = prevPhase;
            Base.SubGamePhase = SubPhases.None;
            GameObject.Destroy(gameObject);
         }
      }
      //- Exit , NO
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_close")) {
         Base.GamePhase = prevPhase;
         Base.SubGamePhase = SubPhases.None;
         GameObject.Destroy(gameObject);
      }
   }

   /// <summary>
   /// Once the cap is reached after a video, the watch button's English and Russian labels are both
   /// changed to say done.
   /// </summary>
   void OnVideoFinish() {
      if (Base.dataController().GetCountVideoCoins() >= 4) {
         Base.getChildObjectByName(Base.getChildObjectByName(this.gameObject, "b_watch"), "text_en").GetComponent<TextMeshPro>().text = "Done";
         Base.getChildObjectByName(Base.getChildObjectByName(this.gameObject, "b_watch"), "text_ru").GetComponent<TextMeshPro>().text = "Готово";
      }
   }
}
