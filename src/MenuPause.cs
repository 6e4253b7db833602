/*
 * Pause menu that sets the Pause phase and offers resume, quit, and sound and music toggles. It
 * always resumes to WaitUser rather than to a saved phase. Each toggle's red line marks its
 * setting as off. CheckOnOff draws the lines from the stored states at start, and each tap flips a
 * line and stores the matching state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuPause : MonoBehaviour {
   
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
      Base.GamePhase = Phases.Pause;
      //-
      CheckOnOff();
   }

   void Update() {
      //- Exit , YES
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_close")) {
         // Close and back-to-game do the same thing: they resume play and destroy the menu.
         Base.GamePhase = Phases.WaitUser;
         GameObject.Destroy(gameObject);
      }
      //- Quit , YES
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_quit_level")) {
         // Quitting only opens the exit dialog, and the pause menu stays in place.
         Base.sendMessageToObject("InterfaceController", "OpenExit");
      }
      //- Back Game
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_back_to_game")) {
         Base.GamePhase = Phases.WaitUser;
         GameObject.Destroy(gameObject);
      }


      //- Sound On / Off 
      if (BaseController.touchEventBeganByObject(this.gameObject, "b_sound_off")) {
         GameObject obj_line = Base.getChildObjectByName(Base.getChildObjectByName(this.gameObject, "b_sound_off"), "bb_redline");
         // A visible red line means the setting is currently off, so hiding the line switches
         // sound on and stores 1, while showing it stores 0.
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
            // Music playback also changes at once through the game controller, not only the stored
            // setting.
            Base.gameController().MusicOnOff(1);
         } else {
            obj_line.GetComponent<Renderer>().enabled = true;
            Base.dataController().SetMusicState(0);
            Base.gameController().MusicOnOff(0);
         }
      }
   }

   void CheckOnOff() {
      GameObject obj_line = Base.getChildObjectByName(Base.getChildObjectByName(this.gameObject, "b_music_off"), "bb_redline");
      // A stored state of 1 hides the line; any other value shows it, meaning off.
      if (Base.dataController().GetMusicState() == 1) { obj_line.GetComponent<Renderer>().enabled = false;
      } else {
         obj_line.GetComponent<Renderer>().enabled = true;
      }
      obj_line = Base.getChildObjectByName(Base.getChildObjectByName(this.gameObject, "b_sound_off"), "bb_redline");
      if (Base.dataController().GetSoundState() == 1) { obj_line.GetComponent<Renderer>().enabled = false;
      } else { obj_line.GetComponent<Renderer>().enabled = true; }
   }


}
