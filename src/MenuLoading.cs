using UnityEngine;

/// <summary>
/// Loading overlay; it closes on back or when a wall post finishes.
/// </summary>
public class MenuLoading : MonoBehaviour {

	//game phase befor open this menu
	Phases prevPhase;

	//delegate and event of changing screen orientation
	void OnEnable(){
		InterfaceController.OnRotateSecond += SetOrientScreen;
		// The post wall event closes the overlay even if another phase is active.
		InterfaceController.OnPostWall += DestroyMenu;
	}	
	void OnDisable(){
		InterfaceController.OnRotateSecond -= SetOrientScreen;
		InterfaceController.OnPostWall -= DestroyMenu;
	}
	void SetOrientScreen(){Base.SetMenuOrientScreen(gameObject);}

	// Use this for initialization
	void Start () {

		SetOrientScreen();
		
		//save current game phase and set new game phase
		prevPhase = Base.GamePhase;
		Base.GamePhase = Phases.MenuLoading;

	}

	// Update is called once per frame
	void Update () {

		//cancel
		if(BaseController.touchEventBeganByObject(gameObject, "back") && Base.GamePhase == Phases.MenuLoading){
			//move to prev phase
			DestroyMenu();
		}
		

	}

	//destroy window
	void DestroyMenu(){
		
		Base.GamePhase = prevPhase;
		 //destroy this window
		 Destroy(gameObject);
	}

}
