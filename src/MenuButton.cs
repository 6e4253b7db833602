using UnityEngine;

/// <summary>
/// Passes the end of a click animation to parentMenu, using this button's name to identify it.
/// </summary>
public class MenuButton : MonoBehaviour {
	
	public GameObject parentMenu;
	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {	
	}
	
	/// <summary>
	/// Called by name from an animation event on the click clip.
	/// </summary>
	void ClickAnimEnd(){
		parentMenu.SendMessage("OnClickedEnd", this.gameObject.name);	
	}
}
