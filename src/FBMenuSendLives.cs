/*
 * Shows a menu for sending lives to friends, with one selectable row per entry in Base.friendId.
 * Start saves the current phase, switches to the send-lives phase, clears the select-all box and
 * builds the rows. The send button asks InterfaceController to send the requests, and both it and
 * the close button restore the saved phase and destroy the menu. Every input branch checks the
 * send-lives phase, so once one branch restores the phase the rest are skipped that frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class FBMenuSendLives : MonoBehaviour {
	
	public GameObject friendRow;
	List<GameObject> friendRows = new List<GameObject>();
	Phases prevPhase;

	void OnEnable(){
		InterfaceController.OnRotateSecond += SetOrientScreen;
	}
	void OnDisable(){
		InterfaceController.OnRotateSecond -= SetOrientScreen;
	}
	void SetOrientScreen(){
		Base.SetMenuOrientScreen(gameObject);
	}
	void Start () {

		SetOrientScreen();
		prevPhase = Base.GamePhase;
		Base.GamePhase = Phases.FBSendLives;

		// A hidden header box means IsSelectAll starts false.
		CheckBoxOnOff (false);
		getListAskFriends ();
	}

	void Update(){		
		if(BaseController.touchEventBeganByObject(gameObject, "b_close") && Base.GamePhase == Phases.FBSendLives){
			Base.GamePhase = prevPhase;
			Base.SubGamePhase = SubPhases.None;
			Destroy (gameObject);
		}
		if(BaseController.touchEventBeganByObject(gameObject, "b_select_all") && Base.GamePhase == Phases.FBSendLives){
			// Toggle: every row's box is set to match the header, overwriting choices made row by
			// row.
			if(!IsSelectAll()){
				CheckBoxOnOff(true);
				CheckBoxRowsOnOff(true);
			}else{
				CheckBoxOnOff(false);
				CheckBoxRowsOnOff(false);
			}
		}
		//send gifts
		if(BaseController.touchEventBeganByObject(gameObject, "b_send") && Base.GamePhase == Phases.FBSendLives){
			Base.sendMessageToObject ("InterfaceController", "SendLivesReguests");
			Base.GamePhase = prevPhase;
			Base.SubGamePhase = SubPhases.None;
			Destroy (gameObject);
		}
	}
		

	void getListAskFriends(){
		GameObject rowsPivot = Base.getChildObjectByName (gameObject, "rows_pivot");
		GameObject newRow;
		// Rows start 3.9 pivot-scale units above the menu and step 2 down; unlike the invite list,
		// the player's own ID is not skipped, so numRow equals the row's position.
		float yCur = gameObject.transform.position.y+3.9f*rowsPivot.transform.lossyScale.y;
		Vector3 posNewRow = new Vector3 (gameObject.transform.position.x, yCur, gameObject.transform.position.z-0.1f);
		for (var i=0; i<Base.friendId.Count; i++) {
			
			newRow = Instantiate (friendRow, posNewRow, transform.rotation)as GameObject;
			newRow.GetComponent<FBFriendRow> ().numRow = i;
			newRow.transform.localScale = rowsPivot.transform.lossyScale;
			newRow.transform.parent = rowsPivot.transform;
			posNewRow = new Vector3 (posNewRow.x, posNewRow.y - 2f*rowsPivot.transform.lossyScale.y, posNewRow.z);
			friendRows.Add (newRow);
			// The coin sprites of the shared row prefab are hidden in this list.
			Base.getChildObjectByName (newRow, "coins_check").GetComponent<SpriteRenderer>().enabled = false;
			Base.getChildObjectByName (newRow, "coins").GetComponent<SpriteRenderer>().enabled = false;
		}
	}

	void CheckBoxRowsOnOff(bool on){
		foreach (GameObject row in friendRows) {
			row.GetComponent<FBFriendRow> ().CheckBoxOnOff(on);
		}
	}
	void CheckBoxOnOff(bool on){		
		Base.getChildObjectByName(gameObject, "b_checkbox_on").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = on;
	}
	bool IsSelectAll(){		
		return Base.getChildObjectByName(gameObject, "b_checkbox_on").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled;
	}
}
