/*
 * Settings menu with sound and music toggles drawn as red lines over the buttons, a language
 * choice, a Facebook logout, links to the social-network menu and the main menu, and the app
 * version. Start saves the phase, hides the Facebook disconnect button when there is no login,
 * syncs the toggle lines from stored states, hides the language and id labels and writes the
 * version text. Most actions send messages to InterfaceController instead of doing the work here.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class MenuSettings : MonoBehaviour {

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
      Base.GamePhase = Phases.Settings;
      //- Set Visual Facebook Status
      if (!FB.IsLoggedIn) { DisconnectOff(); }
      //- CheckOnOff
      CheckOnOff();
      //- CheckLanguage Visual
      GameObject id_text_en = Base.getChildObjectByName(this.gameObject, "id_text_en");
      GameObject id_text_ru = Base.getChildObjectByName(this.gameObject, "id_text_ru");
      //- CheckLanguage
      GameObject id = Base.getChildObjectByName(this.gameObject, "id");
      GameObject version = Base.getChildObjectByName(this.gameObject, "version");
      //- Version
      id_text_en.GetComponent<Renderer>().enabled = false;
      id_text_ru.GetComponent<Renderer>().enabled = false;
      id.GetComponent<Renderer>().enabled = false;
      version.GetComponent<TextMeshPro>().text = Application.version;
   }

   void Update() {
      //- Exit , NO
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_close")) {
         Base.GamePhase = prevPhase;
         GameObject.Destroy(gameObject);
      }
      //- Sound On / Off 
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_sound_off")) {
         GameObject obj_line = Base.getChildObjectByName(Base.getChildObjectByName(this.gameObject, "b_sound_off"), "bb_redline");
         // A visible red line means off, so a tap while it shows turns the setting on and stores
         // 1; otherwise the tap stores 0.
         if (obj_line.GetComponent<Renderer>().enabled) {
            obj_line.GetComponent<Renderer>().enabled = false;
            Base.dataController().SetSoundState(1);
         } else {
            obj_line.GetComponent<Renderer>().enabled = true;
            Base.dataController().SetSoundState(0);
         }
      }
      //- Music On / Off
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_music_off")) {
         GameObject obj_line = Base.getChildObjectByName(Base.getChildObjectByName(this.gameObject, "b_music_off"), "bb_redline");
         if (obj_line.GetComponent<Renderer>().enabled) {
            obj_line.GetComponent<Renderer>().enabled = false;
            Base.dataController().SetMusicState(1);
            // Music playback is also switched at once through the game controller.
            Base.gameController().MusicOnOff(1);
         } else {
            obj_line.GetComponent<Renderer>().enabled = true;
            Base.dataController().SetMusicState(0);
            Base.gameController().MusicOnOff(0);
         }
      }
      //- OnMouseUpAsButton "To Menu"
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_mainmenu")) {
         Base.GamePhase = prevPhase;
         // The phase is restored first, so the shared phase is back to its pre-settings value when
         // the Load scene starts.
         SceneManager.LoadScene("Load");
      }
      //- FB Logout 
      if (BaseController.touchEventBeganByObject(this.gameObject, "fb_b_disconnect")) {
         Base.GamePhase = prevPhase;
         Base.sendMessageToObject("InterfaceController", "CallFBLogout");
         // The button is hidden at once, without waiting for the logout result.
         DisconnectOff();
      }

      //- OnMouseUpAsButton "Social Network MENU"
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_socnetwork")) {
         Base.sendMessageToObject("InterfaceController", "OpenSocialNetworkMenu");
      }

      //- Set Language
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_en")) {
         // The stored language codes are 1 for English and 2 for Russian; SetLanguageEvent then
         // tells InterfaceController to apply the choice.
         Base.dataController().SetLanguageState(1);
         Base.sendMessageToObject("InterfaceController", "SetLanguageEvent");
      }
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_ru")) {
         Base.dataController().SetLanguageState(2);
         Base.sendMessageToObject("InterfaceController", "SetLanguageEvent");
      }
   }

   void DisconnectOff() {
      Base.getChildObjectByName(this.gameObject, "fb_b_disconnect").SetActive(false);
   }

   void CheckOnOff() {
      GameObject obj_line = Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "b_music_off"), "bb_redline");
      // A stored state of 1 hides the line; any other value shows the setting as off.
      if (Base.dataController().GetMusicState() == 1) { obj_line.GetComponent<Renderer>().enabled = false;
      } else { obj_line.GetComponent<Renderer>().enabled = true; }
      obj_line = Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "b_sound_off"), "bb_redline");
      if (Base.dataController().GetSoundState() == 1) { obj_line.GetComponent<Renderer>().enabled = false;
      } else { obj_line.GetComponent<Renderer>().enabled = true; }
   }

}
