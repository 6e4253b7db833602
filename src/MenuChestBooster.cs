/*
 * Shows an acknowledgement panel under the BoosterMenu phase and reapplies the menu layout on
 * rotation.
 */
using UnityEngine;
using Facebook.Unity;

public class MenuChestBooster : MonoBehaviour {
	
	private Phases prevPhase; 

	void OnEnable() {
		InterfaceController.OnRotateSecond += SetOrientScreen;
	}

	void OnDisable() {
		InterfaceController.OnRotateSecond -= SetOrientScreen;
	}

	private void SetOrientScreen()
	{
		Base.SetMenuOrientScreen(this.gameObject);
	}
	// Use this for initialization
	void Start () {
		prevPhase = Base.GamePhase;
		Base.GamePhase = Phases.BoosterMenu;
		SetOrientScreen();
	}
	
	// Update is called once per frame
	void Update () {
		// Only OK closes it, restoring the saved phase and also setting SubGamePhase to None.
		if (BaseController.touchEventBeganByObject (this.gameObject, "b_ok") && Base.GamePhase == Phases.BoosterMenu) {
			Base.GamePhase = prevPhase;
			Base.SubGamePhase = SubPhases.None;
			Destroy(this.gameObject);
		}
	}
}
