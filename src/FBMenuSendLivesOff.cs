/*
 * Shows the send-lives menu's offline state. Start saves the game phase and switches to the
 * send-lives phase, and the close or connect button restores that phase, clears the sub-phase and
 * destroys the menu; the connect button first asks InterfaceController to open the social network
 * menu.
 */
using UnityEngine;
using Facebook.Unity;

public class FBMenuSendLivesOff : MonoBehaviour {

	
    Phases prevPhase;

    void OnEnable()
    {
        InterfaceController.OnRotateSecond += SetOrientScreen;
    }
    void OnDisable()
    {
        InterfaceController.OnRotateSecond -= SetOrientScreen;
    }
    void SetOrientScreen()
    {
        Base.SetMenuOrientScreen(gameObject);
    }
    void Start () {
        SetOrientScreen();
        prevPhase = Base.GamePhase;
        Base.GamePhase = Phases.FBSendLives;
	}
	void Update(){
	
		if (BaseController.touchEventBeganByObject (gameObject, "b_close")) {
			Base.GamePhase = prevPhase;
			Base.SubGamePhase = SubPhases.None;
			Destroy (gameObject);
		}
		if (BaseController.touchEventBeganByObject (gameObject, "b_connect")) {
			Base.sendMessageToObject ("InterfaceController", "OpenSocialNetworkMenu");
			Base.GamePhase = prevPhase;
			Base.SubGamePhase = SubPhases.None;
			Destroy (gameObject);
		}
	}
}
