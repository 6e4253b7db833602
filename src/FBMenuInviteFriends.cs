/*
 * Shows a menu listing the player's friends to invite, built at start from the shared friend lists
 * in Base. Start saves the current game phase and switches to the invite phase. It then clears the
 * select-all box, creates one row per friend, shows the earned count and fills three random
 * portraits. Closing or sending restores the saved phase and destroys the menu. The header
 * checkbox's renderer state is the only record of whether everything is selected, and on the
 * Vkontakte network the send, select-all and checkbox controls and the second text are hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using TMPro;

public class FBMenuInviteFriends : MonoBehaviour {

	public GameObject friendRow;
	List<GameObject> friendRows = new List<GameObject>();
	Phases prevPhase;

	/// <summary>
	/// Subscribes to the static rotate event while enabled and unsubscribes when disabled, so the
	/// static event does not keep calling this menu after it is disabled or destroyed.
	/// </summary>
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
		// prevPhase must be read before the phase is changed, or closing would restore the invite
		// phase itself.
		prevPhase = Base.GamePhase;
		Base.GamePhase = Phases.FBInviteFriends;

		// The header checkbox starts hidden, so IsSelectAll reads false until the first select-all
		// tap.
		CheckBoxOnOff (false);
		getListInviteFriends ();
		SetEarned ();
		SetRandomPortraits ();
		if (Base.SocialNet == SocNet.Vkontakte) {
			Base.getChildObjectByName (gameObject, "b_send").SetActive (false);//hide
			Base.getChildObjectByName (gameObject, "b_select_all").SetActive (false);//hide
			Base.getChildObjectByName (gameObject, "b_checkbox_on").SetActive (false);//hide
			Base.getChildObjectByName (gameObject, "text2_en").GetComponent<MeshRenderer> ().enabled = false;
			Base.getChildObjectByName (gameObject, "text2_ru").GetComponent<MeshRenderer> ().enabled = false;
		}
	}

	void Update(){		
		if (BaseController.touchEventBeganByObject (gameObject, "b_close")) {
			Base.GamePhase = prevPhase;
			Base.SubGamePhase = SubPhases.None;
			Destroy (gameObject);
		}
		if (BaseController.touchEventBeganByObject (gameObject, "b_send")) {
			Base.sendMessageToObject ("InterfaceController", "SendInviteReguests");
			Base.GamePhase = prevPhase;
			Base.SubGamePhase = SubPhases.None;
			Destroy (gameObject);
		}
		if(BaseController.touchEventBeganByObject(gameObject, "b_select_all")){
			// Toggle: if the header box is hidden, every box is shown, otherwise every box is
			// hidden; each row's box follows the header, overwriting choices made row by row.
			if(!IsSelectAll()){
				CheckBoxOnOff(true);
				CheckBoxRowsOnOff(true);
			}else{
				CheckBoxOnOff(false);
				CheckBoxRowsOnOff(false);
			}
		}
	}
		
	void getListInviteFriends(){
		GameObject rowsPivot = Base.getChildObjectByName (gameObject, "rows_pivot");
		GameObject newRow;
		// Rows start 1.9 pivot-scale units above the menu center and step 1.8 down, 0.1 in front
		// in z; with scale 1 and menu y 0, the first three rows sit at 1.9, 0.1 and -1.7.
		float yCur = gameObject.transform.position.y+1.9f*rowsPivot.transform.lossyScale.y;
		Vector3 posNewRow = new Vector3 (gameObject.transform.position.x, yCur, gameObject.transform.position.z-0.1f);
		for (var i=0; i<Base.friendId.Count; i++) {
			// The player's own ID is skipped, but numRow stays the index i into the friend lists,
			// so row numbers have a gap where the player was.
			if (Base.friendId [i] != Base.GetUserSocID ()) {//if not me
				newRow = Instantiate (friendRow, posNewRow, transform.rotation)as GameObject;
				newRow.GetComponent<FBFriendRow> ().numRow = i;
				newRow.transform.localScale = rowsPivot.transform.lossyScale;
				newRow.transform.parent = rowsPivot.transform;
				posNewRow = new Vector3 (posNewRow.x, posNewRow.y - 1.8f*rowsPivot.transform.lossyScale.y, posNewRow.z);
				friendRows.Add (newRow);
			}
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

	void SetEarned(){
		int n = 0;
		// Counts entries equal to 1 in Base.friendInvite; any other value is not counted.
		foreach (int i in Base.friendInvite) {
			if (i == 1)
				n++;
		}
		Base.getChildObjectByName(gameObject, "earned_count").GetComponent<TextMeshPro>().text = n.ToString();
	}
	void SetRandomPortraits(){
		int nRand = 3;
		List <int> rands = new List <int>();//не повторять рандомные числа
		// Collects up to nRand distinct photo indices; the loop ends when every index is taken or
		// nRand are found, so with two photos it stops at two and with none it picks nothing.
		if (Base.friendPhoto.Count > 0) {
			while (rands.Count < Base.friendPhoto.Count) {
				var rnd = Random.Range (0, Base.friendPhoto.Count);
				if (!rands.Contains (rnd))
					rands.Add (rnd);
				if (rands.Count == nRand)
					break;
			}
		}		
		//portraits
		for (var i = 0; i < nRand; i++) {
			// Portraits with no chosen index get an empty string, so with two photos the third
			// portrait receives an empty value.
			string p = string.Empty;
			if (i < rands.Count)
				p = rands [i].ToString ();
			Base.getChildObjectByName (gameObject, "random_portrait" + (i + 1).ToString ()).GetComponent<PortraitRandom> ().SetPhoto (p);
		}
	}
}
