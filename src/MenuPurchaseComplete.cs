/*
 * Confirmation popup for a finished purchase that shows the earned coin count and holds its own
 * phase until OK is tapped. It then restores the previous phase and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuPurchaseComplete : MonoBehaviour {

   public int countcoins;
   private Phases prevPhase;

   void OnEnable() { InterfaceController.OnRotateSecond += SetOrientScreen; }
   void OnDisable() { InterfaceController.OnRotateSecond -= SetOrientScreen; }

   void SetOrientScreen() { Base.SetMenuOrientScreen(gameObject); }

   // Use this for initialization
   void Start () {
      //- Set Phase
      prevPhase = Base.GamePhase;
      Base.GamePhase = Phases.MenuPurchaseComplete;
      //-
      SetOrientScreen();
      Base.getChildObjectByName(this.gameObject, "text_earned").GetComponent<TextMeshPro>().text = countcoins.ToString();
   }


   // Update is called once per frame
   void Update () {
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_ok") && Base.GamePhase == Phases.MenuPurchaseComplete) {
         Base.GamePhase = prevPhase;         
         GameObject.Destroy(gameObject);
      }
   }

   /// <summary>
   /// Updates the shown coin count after creation; Start also writes countcoins, so a value set
   /// before Start is displayed either way.
   /// </summary>
   public void SetCoins(int count) {
      countcoins = count;
      Base.getChildObjectByName(this.gameObject, "text_earned").GetComponent<TextMeshPro>().text = countcoins.ToString();
   }

}
