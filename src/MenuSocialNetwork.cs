/*
 * Social-network menu where the player picks Facebook or VK with a pair of radio buttons and can
 * then connect, disconnect or open VK group pages. Which controls show depends on the saved
 * network state from the data controller: 0 means none, 1 Facebook and 2 VK. SetStateButtons
 * redraws everything from that state at start and again whenever InterfaceController raises a
 * login or logout event, so the results of the messages sent from here come back through those
 * events. While nothing is connected, radiobuttonstate tracks the local choice, and Update swaps
 * the visible connect controls without touching saved data. Every tap is ignored unless the phase
 * is still MenuSocNetwork.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Runtime.InteropServices;
using Facebook.Unity;
using Facebook.MiniJSON;


public class MenuSocialNetwork : MonoBehaviour {

   /// <summary>
   /// The __Internal marker makes Unity resolve this native function from code statically linked
   /// into the app.
   /// </summary>
   [DllImport("__Internal")]
   private static extern bool _IsVkAppPresent();

   private Phases prevPhase;
   /// <summary>
   /// The local radio choice, 1 for Facebook and 2 for VK, matters only while no network is
   /// connected.
   /// </summary>
   private int radiobuttonstate = 1; //fb on 

   void OnEnable()
   {
      InterfaceController.OnRotateSecond += SetOrientScreen;
      // All four login and logout events share one handler, so any change redraws the whole menu.
      InterfaceController.OnFBLogin += SetStateButtons;
      InterfaceController.OnVKLogin += SetStateButtons;
      InterfaceController.OnFBLogout += SetStateButtons;
      InterfaceController.OnVKLogout += SetStateButtons;
   }

   void OnDisable()
   {
      InterfaceController.OnRotateSecond -= SetOrientScreen;
      InterfaceController.OnFBLogin -= SetStateButtons;
      InterfaceController.OnVKLogin -= SetStateButtons;
      InterfaceController.OnFBLogout -= SetStateButtons;
      InterfaceController.OnVKLogout -= SetStateButtons;
   }

   void SetOrientScreen() { Base.SetMenuOrientScreen(gameObject); }

   // Use this for initialization
   void Start () {
      SetOrientScreen();
      prevPhase = Base.GamePhase;
      Base.GamePhase = Phases.MenuSocNetwork;
      //- Set State
      SetStateButtons();
   }

   void Update() {
      //- Exit , NO
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_close") && Base.GamePhase == Phases.MenuSocNetwork) {
         Base.GamePhase = prevPhase;
         Base.SubGamePhase = SubPhases.None;
         GameObject.Destroy(gameObject);
      }
      //- Facebook Button
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_fb") && Base.GamePhase == Phases.MenuSocNetwork) {
         // The choice can be switched only while no network is connected; with a network
         // connected, the tap does nothing.
         if (Base.dataController().GetSocNetState() == 0) {
            // Acting only when VK was selected means repeated taps on the already selected button
            // change nothing.
            if (radiobuttonstate== 2) {
               radiobuttonstate = 1;
               GameObject b_fb = Base.getChildObjectByName(this.gameObject, "b_fb");
               GameObject b_vk = Base.getChildObjectByName(this.gameObject, "b_vk");
               GameObject fb_connect = Base.getChildObjectByName(this.gameObject, "fb_connect");
               GameObject vk_connect = Base.getChildObjectByName(this.gameObject, "vk_connect");
               GameObject vk_groupgames = Base.getChildObjectByName(this.gameObject, "vk_groupgames");
               GameObject vk_groupgame = Base.getChildObjectByName(this.gameObject, "vk_groupgame");
               //-
               fb_connect.SetActive(true);
               Base.getChildObjectByName(b_fb, "b_checkbox_on").SetActive(true);               
               vk_connect.SetActive(false);
               vk_groupgames.SetActive(false);
               vk_groupgame.SetActive(false);
               Base.getChildObjectByName(b_vk, "b_checkbox_on").SetActive(false);
            }
         }
      }
      //- Social Network , VK Button
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_vk") && Base.GamePhase == Phases.MenuSocNetwork) {   
         if (Base.dataController().GetSocNetState() == 0) {
            if (radiobuttonstate == 1) {
               radiobuttonstate = 2;
               GameObject b_fb = Base.getChildObjectByName(this.gameObject, "b_fb");
               GameObject b_vk = Base.getChildObjectByName(this.gameObject, "b_vk");
               GameObject vk_connect = Base.getChildObjectByName(this.gameObject, "vk_connect");
               //-
               GameObject fb_connect = Base.getChildObjectByName(this.gameObject, "fb_connect");
               GameObject vk_groupgames = Base.getChildObjectByName(this.gameObject, "vk_groupgames");
               GameObject vk_groupgame = Base.getChildObjectByName(this.gameObject, "vk_groupgame");
               //- 
               fb_connect.SetActive(false);
               Base.getChildObjectByName(b_fb, "b_checkbox_on").SetActive(false);
               vk_connect.SetActive(true);
               vk_groupgames.SetActive(true);
               vk_groupgame.SetActive(true);
               Base.getChildObjectByName(b_vk, "b_checkbox_on").SetActive(true);
            }
         }
      }

      //- FB Login 
      if (BaseController.touchEventBeganByObject(this.gameObject, "fb_connect") && Base.GamePhase == Phases.MenuSocNetwork) {
         // Login and logout are only requested here; the outcome arrives through the
         // InterfaceController events that call SetStateButtons.
         Base.sendMessageToObject("InterfaceController", "CallFBLogin");
      }
      //- FB Logout 
      if (BaseController.touchEventBeganByObject(this.gameObject, "fb_disconnect") && Base.GamePhase == Phases.MenuSocNetwork) {
         Base.sendMessageToObject("InterfaceController", "CallFBLogout");
      }
      //- VK Login 
      if (BaseController.touchEventBeganByObject(this.gameObject, "vk_connect") && Base.GamePhase == Phases.MenuSocNetwork) {
         Base.sendMessageToObject("InterfaceController", "CallVKInit");
      }
      //- VK Logout 
      if (BaseController.touchEventBeganByObject(this.gameObject, "vk_disconnect") && Base.GamePhase == Phases.MenuSocNetwork) {
         Base.sendMessageToObject("InterfaceController", "CallVKLogout");
      }
      //- Group VK 
      if (BaseController.touchEventBeganByObject(this.gameObject, "vk_groupgames") && Base.GamePhase == Phases.MenuSocNetwork) {
         // Opens VK's fixed games-group page; the next button opens the game's own group address
         // taken from Base.url_groupvk.
         Application.OpenURL("https://vk.com/vkgames");
      }
      if (BaseController.touchEventBeganByObject(this.gameObject, "vk_groupgame") && Base.GamePhase == Phases.MenuSocNetwork) {
         Application.OpenURL(Base.url_groupvk);
      }

   }

   /// <summary>
   /// Redraws every control from the saved state; with nothing connected the radio choice goes
   /// back to Facebook, as drawn.
   /// </summary>
   void SetStateButtons() {
      int state_socnet = Base.dataController().GetSocNetState();
      // Controls are looked up by child name on every redraw rather than cached.
      GameObject b_fb = Base.getChildObjectByName(this.gameObject, "b_fb");
      GameObject b_vk = Base.getChildObjectByName(this.gameObject, "b_vk");
      GameObject fb_connect = Base.getChildObjectByName(this.gameObject, "fb_connect");
      GameObject vk_connect = Base.getChildObjectByName(this.gameObject, "vk_connect");
      GameObject fb_disconnect = Base.getChildObjectByName(this.gameObject, "fb_disconnect");
      GameObject vk_disconnect = Base.getChildObjectByName(this.gameObject, "vk_disconnect");
      GameObject vk_groupgames = Base.getChildObjectByName(this.gameObject, "vk_groupgames");
      GameObject vk_groupgame = Base.getChildObjectByName(this.gameObject, "vk_groupgame");

      // Нет подключения , FB by Default    | set FB button
      if (state_socnet==0) {
         // Resets the radio choice to Facebook so that Update's swap logic starts from the state
         // that is drawn.
         radiobuttonstate = 1;
         fb_connect.SetActive(true);
         fb_disconnect.SetActive(false);
         Base.getChildObjectByName(b_fb, "b_checkbox_on").SetActive(true);
         vk_connect.SetActive(false);
         vk_disconnect.SetActive(false);
         vk_groupgames.SetActive(false);
         vk_groupgame.SetActive(false);
         Base.getChildObjectByName(b_vk, "b_checkbox_on").SetActive(false);
      }
      //- Подключен Facebook , скрыть кнопку подключения и активировать кнопку выключения | set FB button
      if (state_socnet == 1) {
         // With Facebook connected, only its disconnect button and checkbox stay on, and all VK
         // controls are hidden.
         fb_connect.SetActive(false);
         fb_disconnect.SetActive(true);
         Base.getChildObjectByName(b_fb, "b_checkbox_on").SetActive(true);
         vk_connect.SetActive(false);
         vk_disconnect.SetActive(false);
         vk_groupgames.SetActive(false);
         vk_groupgame.SetActive(false);
         Base.getChildObjectByName(b_vk, "b_checkbox_on").SetActive(false);
      }
      //- Подключен VK , скрыть кнопки FB , показать кнопку отключения VK, vkgroups и groups | set VK button
      if (state_socnet == 2) {
         // With VK connected, the Facebook controls are hidden and VK disconnect plus both group
         // links are shown. A state other than 0, 1 or 2 matches none of these blocks and leaves
         // the controls unchanged.
         fb_connect.SetActive(false); 
         fb_disconnect.SetActive(false);
         Base.getChildObjectByName(b_fb, "b_checkbox_on").SetActive(false);
         vk_connect.SetActive(false); 
         vk_disconnect.SetActive(true);
         vk_groupgames.SetActive(true);
         vk_groupgame.SetActive(true);         
         Base.getChildObjectByName(b_vk, "b_checkbox_on").SetActive(true);
         GetUserInfo();
      }
   }

   void GetUserInfo() {
   }



}
