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

	/// <summary>
	/// This also runs on every rotation, so after a rotation prevPhase already holds BoosterMenu
	/// and OK no longer restores the phase that was active before.
	/// </summary>
	private void SetOrientScreen()
	{
		prevPhase = Base.GamePhase;
		Base.GamePhase = Phases.BoosterMenu;
		Base.SetMenuOrientScreen(this.gameObject);
	}
	// Use this for initialization
	void Start () {
		SetOrientScreen();
	}
	
	// Update is called once per frame
	void Update () {
		if (BaseController.touchEventBeganByObject (this.gameObject, "b_ok") && Base.GamePhase == Phases.BoosterMenu) {
			Base.GamePhase = prevPhase;
			Base.SubGamePhase = SubPhases.None;
			Destroy(this.gameObject);
		}
	}
}
