/*
 * Shows a prompt with close and connect buttons. Start saves the game phase and switches to the
 * invite phase, and either button restores it, clears the sub-phase and destroys the prompt. The
 * connect button first asks InterfaceController to request the Facebook permissions again.
 */
using UnityEngine;
using Facebook.Unity;

public class FBMenuPermissionsFriendsOff : MonoBehaviour {
	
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
        Base.GamePhase = Phases.FBInviteFriends;
	}
	void Update(){
	
		if (BaseController.touchEventBeganByObject (gameObject, "b_close")) {
			Base.GamePhase = prevPhase;
			Base.SubGamePhase = SubPhases.None;
			Destroy (gameObject);
		}
		if (BaseController.touchEventBeganByObject (gameObject, "b_connect")) {
			Base.sendMessageToObject ("InterfaceController", "CallFBReAskPermissions");
			Base.GamePhase = prevPhase;
			Base.SubGamePhase = SubPhases.None;
			Destroy (gameObject);
		}
	}
}
