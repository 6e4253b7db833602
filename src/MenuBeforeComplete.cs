/*
 * Shows a short-lived screen that follows screen rotation, then after 2.2 seconds asks
 * InterfaceController to open the completion menu and destroys itself.
 */
using UnityEngine;
using Facebook.Unity;

public class MenuBeforeComplete : MonoBehaviour {
	
	// Use this for initialization
	private void OnEnable() {
		InterfaceController.OnRotateSecond += SetOrientScreen;
	}
	
	private void OnDisable() {
		InterfaceController.OnRotateSecond -= SetOrientScreen;
	}
	
	void Start () {
		SetOrientScreen();
		Invoke("OpenLevelComplete", 2.2f);
	}
	
	private void SetOrientScreen()
	{
		Base.SetMenuOrientScreen(this.gameObject);
	}
	
	void OpenLevelComplete()
	{
		Base.sendMessageToObject ("InterfaceController", "OpenComplete");
		Destroy(gameObject);
	}
	
}
