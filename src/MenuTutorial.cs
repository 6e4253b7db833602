/*
 * Tutorial popup that switches to the MenuTutorial phase and, on close, restores the saved phase
 * and destroys itself, keeping its layout in step with screen rotation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuTutorial : MonoBehaviour {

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
      Base.GamePhase = Phases.MenuTutorial;
   }

   void Update() {
      //- Exit , NO
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_close")) {
         Base.GamePhase = prevPhase;
         GameObject.Destroy(gameObject);
      }
   }

}
