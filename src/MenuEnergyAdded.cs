/*
 * Confirms added energy. Start sets the EnergyAdded phase, and any touch on an object tagged
 * b_close, including one outside this menu, restores the previous phase and closes it.
 */
using UnityEngine;

public class MenuEnergyAdded : MonoBehaviour {
	
	private Phases prevPhase;
	
	void OnEnable()
	{
		InterfaceController.OnRotateSecond += SetOrientScreen;
	}
	
	void OnDisable()
	{
		InterfaceController.OnRotateSecond -= SetOrientScreen;
	}
	
	private void SetOrientScreen()
	{
		Base.SetMenuOrientScreen(this.gameObject);
	}
	
	// Use this for initialization
	void Start () {
		prevPhase = Base.GamePhase;
		Base.GamePhase = Phases.EnergyAdded;
		SetOrientScreen();
	}
	
	// Update is called once per frame
	void Update () {
		if (BaseController.touchEventBeganByTag("b_close"))
		{
			Base.GamePhase = prevPhase;
			Destroy (gameObject);
		}
	}
}
