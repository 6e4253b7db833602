using UnityEngine;

/// <summary>
/// Confirmation window for an invite; b_invite closes it only once isInvited is true.
/// </summary>
public class MenuInviteApprove : MonoBehaviour {

	//game phase befor open this menu
	Phases prevPhase;

	//invite status
	bool isInvited = false;
	public string iduser;

	//delegate and event of changing screen orientation
	void OnEnable(){InterfaceController.OnRotateSecond += SetOrientScreen;}	
	void OnDisable(){InterfaceController.OnRotateSecond -= SetOrientScreen;}
	void SetOrientScreen(){Base.SetMenuOrientScreen(gameObject);}

	// Use this for initialization
	void Start () {

		SetOrientScreen();
		
		//save current game phase and set new game phase
		prevPhase = Base.GamePhase;
		Base.GamePhase = Phases.MenuInviteApprove;

		// GetUserInfo is empty, so nothing here sets isInvited.
		GetUserInfo();

	}
	
	// Update is called once per frame
	void Update () {

		if(BaseController.touchEventBeganByObject(gameObject, "b_invite")){

			//close if already invited
			if(isInvited){

				//move to prev phase
				Base.GamePhase = prevPhase;

				//set subphase to none
				Base.SubGamePhase = SubPhases.None;

				//destroy this window
				Destroy(gameObject);
			}
		}

		if(BaseController.touchEventBeganByObject(gameObject, "b_close")){

			//move to prev phase
			Base.GamePhase = prevPhase;

			//set subphase to none
			Base.SubGamePhase = SubPhases.None;

			//destroy this window
			Destroy(gameObject);
		}
	}

	void GetUserInfo(){
	}

}
