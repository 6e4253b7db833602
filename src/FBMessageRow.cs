/*
 * Drives one row of the mail list. Start loads the friend's profile picture, shows a shortened
 * name and records the scroll limits. Update moves the row with vertical drags when there are more
 * than four friends and, on a tap, marks the message accepted in Base.messageBox. numRow must be
 * set before Start, since it indexes Base.friendName, Base.friendId and Base.messageBox.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class FBMessageRow : MonoBehaviour {

	public int numRow;
	int countRow;
	GameObject box;
	SpriteRenderer checkBox;
	GameObject portrait;
	float xCur;
	float yCur;
	float zCur;
	float clampY1;
	float clampY2;
	Vector3 scaleParent;
	float[] deltaPY = new float[2];

	void Start () {

		StartCoroutine (getPhoto ());
		string name = Base.friendName [numRow];
		TextMeshPro nameMesh = Base.getChildObjectByName (gameObject, "name").GetComponent<TextMeshPro> ();
		// Only the text before the first space is kept; a name starting with a space is left
		// whole.
		int index = name.IndexOf (" ");		
		if (index > 0)
			name = name.Substring (0, index);
		if(name.Length > 20)
			name = name.Substring (0, 10);		
		nameMesh.text = name;		
		countRow = Base.friendName.Count; 
		// The row can rise up to countRow units above where it was created and never go below it.
		clampY1 = this.transform.position.y;
		clampY2 = this.transform.position.y + countRow;
		xCur = this.transform.position.x;
		zCur = this.transform.position.z;
		portrait = Base.getChildObjectByName (gameObject, "portrait");
	}
	
	void Update () {		
		if (BaseController.touchEvent (PhasesTouch.Moved)) {
			if (countRow > 4) {
				yCur = this.transform.position.y;
				// Drag deltas are scaled by 0.012, so a 10 pixel drag moves the row 0.12 units.
				float deltaY = getDeltaPositionY() * 0.012f;				
				this.transform.position = new Vector3 (xCur, Mathf.Clamp (yCur + deltaY, clampY1, clampY2), zCur);
			}
		}
		if(BaseController.touchEventBeganByObject(gameObject)){
			// A row already marked 1 ignores further taps.
			if(Base.messageBox[numRow] == 0)				
			   AskSendOff();
		}
	}

	IEnumerator getPhoto(){ 
		// The Graph API picture request carries the current access token.
		string url = "https://graph.facebook.com/" + Base.friendId[numRow] + "/picture";
		url = url + "?access_token=" + Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
		WWW www = new WWW (url);
		yield return www;
		Texture2D profilePic = www.texture;
		portrait.gameObject.GetComponent<Renderer> ().material.mainTexture = profilePic;
	}
	float getDeltaPositionY(){
		float tmpDelta = 0f;
		if (!Base.isTouchable ()) {
			if(Input.GetMouseButton(0)){
				// Without touch, deltaPY[1] holds the previous mouse y and deltaPY[0] the current
				// one; once both are nonzero, their difference is returned and both reset, so a
				// delta comes every other frame. For y 300 then 310, the second frame yields 10,
				// and jumps of 70 pixels or more count as 0.
				if(deltaPY[1] == 0)
					deltaPY[1] = deltaPY[0];
				deltaPY[0] = Input.mousePosition.y;
				if(deltaPY[0] != 0 && deltaPY[1] != 0){
					tmpDelta = deltaPY[0]-deltaPY[1];
					deltaPY[0] = 0;
					deltaPY[1] = 0;
					if(Mathf.Abs (tmpDelta) >= 70)
						tmpDelta = 0;
				}
			}			
			
		}else
		if(Input.touchCount == 1){
			tmpDelta = Input.GetTouch(0).deltaPosition.y;
		}
		return tmpDelta;
	}

	public void AskSendOff(){
		Base.messageBox [numRow] = 1;
		Base.getChildObjectByName (gameObject, "bb_heart").GetComponent<SpriteRenderer> ().sprite = Base.getSpriteFromAtlas("atlas_menu02", "fb_heart_off");
	}
}
