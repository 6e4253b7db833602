/*
 * Shows the mailbox of friend messages, with one row per entry in Base.friendId whose prefab is
 * chosen by Base.messageType. Start saves the phase and switches to the mail phase. Every way out
 * restores the saved phase and goes through Close, which asks InterfaceController to send the
 * message requests before destroying the menu. Rows mark themselves accepted in Base.messageBox,
 * which the accept-all button fills for every friend.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class FBMenuMail : MonoBehaviour {

	public GameObject messageSendRow;
	public GameObject messageAskRow;
	public GameObject messageSendKeyRow;
	public GameObject messageAskKeyRow;
	List<GameObject> messageRows = new List<GameObject>();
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
		Base.GamePhase = Phases.FBMail;

		GetListMessages ();
	}

	void Update(){		
		// Each branch restores prevPhase first, so later branches in the same frame fail the phase
		// check and at most one action runs per frame.
		if(BaseController.touchEventBeganByObject(gameObject, "b_close") && Base.GamePhase == Phases.FBMail){
			Base.GamePhase = prevPhase;
			Close();
		}
		if(BaseController.touchEventBeganByObject(gameObject, "b_acceptall") && Base.GamePhase == Phases.FBMail){
			// Marks every message accepted before Close sends the requests.
			for (int i = 0; i < Base.friendId.Count; i++) {
				Base.messageBox [i] = 1;
			}
			Base.GamePhase = prevPhase;
			Close();
		}
		//invite
		if(BaseController.touchEventBeganByObject(gameObject, "b_invitefriends") && Base.GamePhase == Phases.FBMail){			
			Base.GamePhase = prevPhase;
			Base.sendMessageToObject ("InterfaceController", "OpenInviteFriends");
			Close();
		}
	}
	void Close(){		
		Base.sendMessageToObject ("InterfaceController", "SendMessagesReguests");
		Destroy (gameObject);
	}	
	void GetListMessages () {		
		GameObject rowsPivot = Base.getChildObjectByName (gameObject, "rows_pivot");
		GameObject newRow;
		// Rows start 3.9 pivot-scale units above the menu and step 2 down, 0.1 in front in z.
		float yCur = gameObject.transform.position.y+3.9f*rowsPivot.transform.lossyScale.y;
		Vector3 posNewRow = new Vector3 (gameObject.transform.position.x, yCur, gameObject.transform.position.z-0.1f);
		// 0 - ask, 1 - send, 2 - AskKey, 3 - SendKey
		GameObject rowMessage;
		// messageType 0, 1 and 2 pick the ask, send and ask-key prefabs; any other value picks the
		// send-key prefab.
		for (var i = 0; i < Base.friendId.Count; i++) {
			if(Base.messageType[i] == 0)
				rowMessage = messageAskRow;
			else if(Base.messageType[i] == 1)
				rowMessage = messageSendRow;
			else if(Base.messageType[i] == 2)
				rowMessage = messageAskKeyRow;
			else
				rowMessage = messageSendKeyRow;
			newRow = Instantiate (rowMessage, posNewRow, transform.rotation)as GameObject;
			newRow.GetComponent<FBMessageRow> ().numRow = i;
			newRow.transform.localScale = rowsPivot.transform.lossyScale;
			newRow.transform.parent = rowsPivot.transform;
			posNewRow = new Vector3 (posNewRow.x, posNewRow.y-2f*rowsPivot.transform.lossyScale.y, posNewRow.z);
			messageRows.Add (newRow);
		}
	}
}
