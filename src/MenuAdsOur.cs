/*
 * Shows a promotion popup. Start saves the game phase and switches to the ads phase. The install
 * button opens a fixed store page, and both it and the close button restore the saved phase and
 * destroy the popup.
 */
using UnityEngine;

public class MenuAdsOur : MonoBehaviour {

	public int id_game;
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
        Base.GamePhase = Phases.AdsOur;
	}

	void Update(){
		if (BaseController.touchEventBeganByObject (gameObject, "b_install")) {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.gallatra.camerax");
			Base.GamePhase = prevPhase;
			Destroy (gameObject);
		}
		if (BaseController.touchEventBeganByObject (gameObject, "b_close")) {
			Base.GamePhase = prevPhase;
			Destroy (gameObject);
		}
	}
}
