/*
 * Builds the friend-list screens used with Facebook and VK login. Menu components create one row
 * object per friend, and each row fills in its portrait, short name and checkbox from parallel
 * lists on Base, indexed by the row's numRow. A portrait comes from Base's photo cache when it is
 * there; otherwise a coroutine downloads it with WWW and, in most paths, stores it back in the
 * cache. Selection is kept as 0 or 1 per friend in Base.friendBox, topfriendBox and
 * InviteFriendBox, which rows and select-all toggles write before the InterfaceController send
 * messages are fired. Most menus save Base.GamePhase in Start, switch to their own phase, and
 * restore the old one just before destroying themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One selectable friend row, indexed by numRow into Base.friendId, friendName, friendPhoto and
/// friendBox, which must all be at least numRow + 1 long. Rows also scroll themselves: every row
/// applies the same drag delta, so the list moves as one.
/// </summary>
public class FBFriendRow : MonoBehaviour
{
	public int numRow;
	/// <summary>
	/// Friend count, read in Start; scrolling is enabled only when it is above 4.
	/// </summary>
	private int countRow = 0;
	private GameObject box;
	private SpriteRenderer checkBox;
	private GameObject portrait;
	private float xCur;
	private float yCur;
	private float zCur;
	/// <summary>
	/// Scroll range in world y: the start position up to start + count + 3. With 10 friends and a
	/// start y of 2, the row can move between 2 and 15.
	/// </summary>
	private float clampY1;
	private float clampY2;
	/// <summary>
	/// Mouse drag samples: [0] is the newest y and [1] is the previous y. A value of 0 means "no
	/// sample".
	/// </summary>
	private float[] deltaPY = new float[2];
	private Vector3 scaleInvite;
	private string iduser;
	/// <summary>
	/// Set on the first send tap so that a row sends its request only once.
	/// </summary>
	private bool isInviteSend = false;

	void Start ()
	{
		// numRow is set by the menu right after Instantiate, so it is already valid when Start
		// runs.
		iduser = Base.friendId [numRow];

		this.portrait = Base.getChildObjectByName(this.gameObject, "portrait");

		Texture2D photo = Base.GetUserPhoto(iduser);

		if (photo == null)
		{
			if (Base.SocialNet == SocNet.Facebook)
			{
				StartCoroutine(this.getPhoto());
			}
			
			if (Base.SocialNet == SocNet.Vkontakte)
			{
				StartCoroutine(this.getPhotoVK());
			}
		}
		else
		{
			this.portrait.GetComponent<Renderer>().material.mainTexture = photo;
		}

		string str = Base.friendName[numRow];
		
		str = str.Replace("і", "i");
		str = str.Replace("ё", "е");

		TextMeshPro tmname = Base.getChildObjectByName(this.gameObject, "name").GetComponent<TextMeshPro>();

		// The shown name is everything before the first space. A name longer than 20 characters is
		// then cut to its first 10; a single 25-character word becomes 10 characters, while a
		// 20-character one stays whole.
		int pos = str.IndexOf (" ");
		if (pos > 0) {
			str = str.Substring (0, pos);
		}
		if (str.Length > 20) {
			str = str.Substring(0, 10);
		}

		tmname.text = str;

		// Both clamp bounds are taken from the row's own position in Start, so each row gets its
		// own range, offset by its place in the list.
		countRow = Base.friendName.Count;
		clampY1 = this.transform.position.y;
		clampY2 = this.transform.position.y + (countRow + 3);
		xCur = this.transform.position.x;
		zCur = this.transform.position.z;

		// Every row starts unselected, and this also writes 0 into friendBox for this row.
		CheckBoxOnOff(false);

		// On VK, the checkbox is hidden and the per-row send button is used. On Facebook, the
		// per-row send is hidden and the window's send button is used.
		if (Base.SocialNet == SocNet.Vkontakte)
		{
			Base.getChildObjectByName(this.gameObject, "b_box").SetActive(false);
			Base.getChildObjectByName(this.gameObject, "b_checkbox_on").SetActive(false);
		}
		
		if (Base.SocialNet == SocNet.Facebook) {
			Base.getChildObjectByName(this.gameObject, "b_send").SetActive(false);
		}

	}

	void Update ()
	{
		if (BaseController.touchEvent(PhasesTouch.Moved))
		{
			if (countRow > 4) {
				yCur = this.transform.position.y;
				// The delta from getDeltaPositionY is scaled down: a 50-pixel touch move becomes 1
				// world unit.
				float deltaY = getDeltaPositionY() * 0.02f;

				this.transform.position = new Vector3 (xCur, Mathf.Clamp(yCur + deltaY, clampY1, clampY2), zCur);
			}
		}

		if (BaseController.touchEventBeganByObject(this.gameObject))
		{
			// Tapping the row flips friendBox between 0 and 1 and shows the checkbox to match.
			if (Base.friendBox[numRow] == 0)
			{
				Base.friendBox[numRow] = 1;
				CheckBoxOnOff (true);
			}
			else
			{
				Base.friendBox[numRow] = 0;
				CheckBoxOnOff (false);
			}

		}

		if (BaseController.touchEventBeganByObject(this.gameObject, "b_send")) {
			if(!isInviteSend)
			{
				// On VK a row sends its window's request (as that window's send does on Facebook) to its
				// own friend alone, once: friendBox is set to this row only before the send reads it.
				isInviteSend = true;
				for (int i = 0; i < Base.friendBox.Count; i++) Base.friendBox[i] = (i == numRow) ? 1 : 0;
				// This expects the row to sit two levels under its menu, as it does under
				// rows_pivot. The menu's component type picks the InterfaceController message, and
				// any other menu falls back to SendAskReguests.
				GameObject menu = this.transform.parent.parent.gameObject;
				Base.sendMessageToObject("InterfaceController",
					menu.GetComponent<FBMenuInviteFriends>() != null ? "SendInviteReguests" :
					menu.GetComponent<FBMenuSendLives>() != null ? "SendLivesReguests" :
					menu.GetComponent<FBMenuAskKeyFriends>() != null ? "SendAskKeyReguests" : "SendAskReguests");
			}
		}

	}

	/// <summary>
	/// Returns this frame's vertical drag in pixels: a touch delta on touch devices, or a mouse
	/// delta while the left button is held.
	/// </summary>
	private float getDeltaPositionY () {
		float deltaY = 0f;
		
		if (!Base.isTouchable())
		{
			if (Input.GetMouseButton (0))
			{
				// Mouse deltas need two calls. The first call only stores y. The second copies it
				// to [1], stores the new y, returns their difference and clears both. So, for
				// example, y 300 then 310 gives 10 on every second frame and 0 on the frames in
				// between.
				if (deltaPY[1] == 0) {
					deltaPY[1] = deltaPY[0];
				}
				deltaPY[0] = Input.mousePosition.y;
				// A y of exactly 0 in either slot counts as no sample, and the call returns 0.
				if (deltaPY[0] != 0 && deltaPY[1] != 0) {
					deltaY = deltaPY[0] - deltaPY[1];
					
					deltaPY[0] = 0f;
					deltaPY[1] = 0f;
					
					// Jumps of 70 pixels or more are thrown away, such as when a new press starts
					// far from the last one.
					if (Mathf.Abs(deltaY) >= 70f) {
						deltaY = 0f;
					}
				}
			}
		}
		else
		{
			// Multi-touch gestures do not scroll; only a single finger counts.
			if (Input.touchCount == 1)
			{
				deltaY = Input.GetTouch(0).deltaPosition.y;
			}
		}
		
		return deltaY;
	}
		
	private IEnumerator getPhoto()
	{
		string url;

		// A stored photo URL is used when one exists. Otherwise the picture is requested from the
		// Facebook Graph API with the current access token.
		if (Base.friendPhoto[numRow] != String.Empty) {
			url = Base.friendPhoto[numRow];
		} else {
			url = "https://graph.facebook.com/" + iduser + "/picture";
			url = url + "?access_token=" + AccessToken.CurrentAccessToken.TokenString;
		}

		WWW www = new WWW(url);
		yield return www;
		
		if (www.error == null) {
			Texture2D profilePic = www.texture;
			this.portrait.GetComponent<Renderer>().material.mainTexture = profilePic;

			// Only pictures fetched from the Graph endpoint are added to the cache. On error the
			// portrait is left unchanged.
			if (Base.friendPhoto[numRow] == String.Empty) {
				Base.AddUserPhoto (iduser, profilePic);
			}
		}
	}
	
	private IEnumerator getPhotoVK()
	{
		string url = String.Empty;
		
		// Looks up this friend's photo by id instead of by numRow; if ids repeat, the last match
		// wins. With no match, the URL is just the protocol prefix.
		for (int i = 0; i < Base.friendId.Count; i++)
		{			
			if (Base.friendId[i] == iduser) {
				url = Base.friendPhoto [i];
			}
		}
		
		url = Base.httpProtocolVK + url;

		WWW www = new WWW(url);
		yield return www;
		
		if (www.error == null)
		{		
			Texture2D profilePic = www.texture;

			this.portrait.GetComponent<Renderer> ().material.mainTexture = profilePic;
			
			Base.AddUserPhoto(iduser, profilePic);
		}
		else
		{
			// A failed download shows the camera_50 placeholder.
			Base.getChildObjectByName(this.gameObject, "camera_50").SetActive(true);
		}
	}

	/// <summary>
	/// The checkbox is turned on or off, and friendBox with it.
	/// </summary>
	public void CheckBoxOnOff (bool on)
	{
		// Besides showing or hiding the tick, this writes friendBox for this row. That is why
		// select-all and the initial reset keep the data and the view in step.
		SpriteRenderer checkBox = Base.getChildObjectByName(this.gameObject, "b_checkbox_on").GetComponent<SpriteRenderer> ();
		checkBox.GetComponent<Renderer>().enabled = on;
		Base.friendBox[numRow] = on ? 1 : 0;
	}

	// возвращает тру/фалс если включен / выключен
	private bool IsCheckboxOn () {
		SpriteRenderer checkBox = Base.getChildObjectByName(this.gameObject, "b_checkbox_on").GetComponent<SpriteRenderer> ();
		return checkBox.GetComponent<Renderer>().enabled;
	}

}

/// <summary>
/// A portrait for an entry in Base.topfriendLevelId. It removes itself when the player logs out of
/// either network.
/// </summary>
public class FBFriendTopLevelPortrait : MonoBehaviour
{
	public int numRow;
	private GameObject portrait;
	private string iduser;

	void OnEnable () {
		InterfaceController.OnVKLogout += new InterfaceController.VKLogout (OnLogout);
		InterfaceController.OnFBLogout += new InterfaceController.FBLogout (OnLogout);
	}
	
	void OnDisable () {
		// Removing with a new delegate instance works because C# delegates compare equal when
		// their target and method match.
		InterfaceController.OnVKLogout -= new InterfaceController.VKLogout (OnLogout);
		InterfaceController.OnFBLogout -= new InterfaceController.FBLogout (OnLogout);
	}

	void Start ()
	{
		this.portrait = Base.getChildObjectByName(this.gameObject, "portrait");
		
		iduser = Base.topfriendLevelId [numRow];

		Texture2D photo = Base.GetUserPhoto(iduser);

		// Both networks start the same coroutine, which chooses its URL by network.
		if (photo == null)
		{
			if (Base.SocialNet == SocNet.Facebook)
			{
				StartCoroutine(this.getPhoto());
			}
			
			if (Base.SocialNet == SocNet.Vkontakte)
			{
				StartCoroutine(this.getPhoto());
			}
		}
		else
		{
			this.portrait.GetComponent<Renderer>().material.mainTexture = photo;
		}


	}

	// private function
	private IEnumerator getPhoto()
	{
		string url = String.Empty;

		if (Base.SocialNet == SocNet.Facebook) {
			url = "https://graph.facebook.com/" + iduser + "/picture";
			url = url + "?access_token=" + AccessToken.CurrentAccessToken.TokenString;
		}

		if (Base.SocialNet == SocNet.Vkontakte)
		{
			// On VK the URL is looked up in friendId/friendPhoto, not in the top-level lists. If
			// the id is not there, the URL stays empty.
			for (int i = 0; i < Base.friendId.Count; i++)
			{			
				if (Base.friendId[i] == iduser) {
					url = Base.friendPhoto [i];
				}
			}
		}
		
		WWW www = new WWW(url);
		yield return www;

		if (www.error == null)
		{
			Texture2D profilePic = www.texture;

			this.portrait.GetComponent<Renderer> ().material.mainTexture = profilePic;

			Base.AddUserPhoto(iduser, profilePic);
		}
		else
		{
			Base.getChildObjectByName(this.gameObject, "camera_50").SetActive(true);
		}
	}

	private IEnumerator getPhotoProxy()
	{
		string url = String.Empty;

		for (int i = 0; i < Base.friendId.Count; i++)
		{			
			if (Base.friendId[i] == iduser) {
				url = Base.friendPhoto [i];
			}
		}
		
		// Strips the leading "https" or "http" from the stored URL, then prefixes
		// Base.httpProtocolVK. The result is posted as the form field "paramstr", and the texture
		// that comes back is used as the portrait and cached.
		if (url.Substring(0, 5) == "https") {
			url = url.Remove (0, 5);
		} else if (url.Substring(0, 4) == "http") {
			url = url.Remove (0, 4);
		}

		url = Base.httpProtocolVK + url;
		
		WWWForm form = new WWWForm ();
		form.AddField ("paramstr", url);
		
		WWW connect = new WWW ("https://gameserver.example/api/gservim", form);

		yield return connect;
		
		if (connect.isDone)
		{
			this.portrait.GetComponent<Renderer> ().material.mainTexture = connect.texture;
			
			Base.AddUserPhoto(iduser, connect.texture);
		} 
		else if (connect.error != null)
		{
			Base.getChildObjectByName(this.gameObject, "camera_50").SetActive(true);
		}
	}

	/// <summary>
	/// Runs from either logout event and removes the whole portrait object.
	/// </summary>
	private void OnLogout ()
	{
		Destroy(this.gameObject);
	}
}

/// <summary>
/// One ranked row of the top-friends list, indexed by numRow into topfriendId, topfriendScore and
/// topfriendBox. The heart can be tapped to send lives to that friend, once.
/// </summary>
public class FBFriendTopRow : MonoBehaviour
{
	public int numRow;
	private GameObject box;
	private SpriteRenderer checkBox;
	private GameObject portrait;
	private string iduser;

	void Start ()
	{
		iduser = Base.topfriendId [numRow];

		this.portrait = Base.getChildObjectByName(this.gameObject, "portrait");

		Texture2D photo = Base.GetUserPhoto(iduser);

		if (photo == null)
		{
			if (Base.SocialNet == SocNet.Facebook)
			{
				StartCoroutine(this.getPhoto());
			}
			
			if (Base.SocialNet == SocNet.Vkontakte)
			{
				StartCoroutine(this.getPhoto());
			}
		}
		else
		{
			this.portrait.GetComponent<Renderer>().material.mainTexture = photo;
		}

		string str = string.Empty;
		// The name is found by matching the id, with the last match winning. With unique ids this
		// is topfriendName[numRow].
		for (int i = 0; i < Base.topfriendId.Count; i++) {
			if(Base.topfriendId[i] == iduser)
			{
				str = Base.topfriendName[i];
			}
		}
		str = str.Replace("і", "i");
		str = str.Replace("ё", "е");
		
		TextMeshPro tmname = Base.getChildObjectByName(this.gameObject, "name").GetComponent<TextMeshPro>();
		
		int pos = str.IndexOf (" ");
		if (pos > 0) {
			str = str.Substring (0, pos);
		}
		if (str.Length > 20) {
			str = str.Substring(0, 10);
		}
		
		tmname.text = str;

		box = Base.getChildObjectByName (this.gameObject, "b_box");
		checkBox = box.GetComponentInChildren<SpriteRenderer> ();
		
		TextMeshPro tmscores = Base.getChildObjectByName(this.gameObject, "scores").GetComponent<TextMeshPro>();
		tmscores.text = Base.topfriendScore[numRow].ToString();

		TextMeshPro tmtext = Base.getChildObjectByName(this.gameObject, "number").GetComponent<TextMeshPro>();
		// The rank shown is 1-based, so row 0 shows "1".
		tmtext.text = (numRow + 1).ToString();
		
		//Если друг уже получил жизнь - закрашиваем
		if (Base.topfriendBox [numRow] == 1) {
			// topfriendBox 1 means lives were already sent, so the heart starts in its "off"
			// sprite.
			Sprite sprite = Base.getSpriteFromAtlas("atlas_menu02", "fb_heart_off");
			checkBox.sprite = sprite;
		}
	}

	void Update ()
	{
		if (BaseController.touchEventBeganByObject (this.gameObject)) {
			if(Base.topfriendBox [numRow] == 0)
			{
				// The flag is set before the send message, and it blocks any later tap on this row
				// from sending again.
				Base.topfriendBox [numRow] = 1;
				Sprite sprite = Base.getSpriteFromAtlas("atlas_menu02", "fb_heart_off");
				checkBox.sprite = sprite;
				
				Base.sendMessageToObject("InterfaceController", "SendTopListLivesReguests");
			}
		}
	}

	/// <summary>
	/// Uses the same URL choice as the top-level portrait: the Graph picture on Facebook, or the
	/// friendId/friendPhoto lookup on VK.
	/// </summary>
	private IEnumerator getPhoto()
	{
		string url = String.Empty;
		
		if (Base.SocialNet == SocNet.Facebook) {
			url = "https://graph.facebook.com/" + iduser + "/picture";
			url = url + "?access_token=" + AccessToken.CurrentAccessToken.TokenString;
		}

		if (Base.SocialNet == SocNet.Vkontakte)
		{
			for (int i = 0; i < Base.friendId.Count; i++)
			{			
				if (Base.friendId[i] == iduser) {
					url = Base.friendPhoto [i];
				}
			}
		}
		
		WWW www = new WWW(url);
		yield return www;

		if (www.error == null)
		{
			Texture2D profilePic = www.texture;
			
			this.portrait.gameObject.GetComponent<Renderer> ().material.mainTexture = profilePic;
			
			Base.AddUserPhoto(iduser, profilePic);
		}
		else
		{
			Base.getChildObjectByName(this.gameObject, "camera_50").SetActive(true);
		}
	}

	private IEnumerator getPhotoProxy()
	{
		string url = String.Empty;
		
		for (int i = 0; i < Base.friendId.Count; i++)
		{			
			if (Base.friendId[i] == iduser) {
				url = Base.friendPhoto [i];
			}
		}
		
		if (url.Substring(0, 5) == "https") {
			url = url.Remove (0, 5);
		} else if (url.Substring(0, 4) == "http") {
			url = url.Remove (0, 4);
		}

		url = Base.httpProtocolVK + url;
		
		WWWForm form = new WWWForm ();
		form.AddField ("paramstr", url);
		
		WWW connect = new WWW ("https://gameserver.example/api/gservim", form);
		
		yield return connect;
		if (connect.isDone)
		{
			this.portrait.GetComponent<Renderer> ().material.mainTexture = connect.texture;
			
			Base.AddUserPhoto(iduser, connect.texture);
		} 
		else if (connect.error != null)
		{
			Base.getChildObjectByName(this.gameObject, "camera_50").SetActive(true);
		}		
	}
}


/// <summary>
/// One row of the invite list, indexed by numRow into InviteFriendId, InviteFriendName,
/// InviteFriendPhoto and InviteFriendBox. A tap marks the friend and, on Facebook, sends an app
/// request at once.
/// </summary>
public class FBFriendTopRowInvite : MonoBehaviour
{
	public int numRow;
	private GameObject box;
	private SpriteRenderer checkBox;
	private GameObject portrait;
	public	string iduser;

	void Start ()
	{
		iduser = Base.InviteFriendId [numRow];

		this.portrait = Base.getChildObjectByName(this.gameObject, "portrait");
		
		Texture2D photo = Base.GetUserPhoto(iduser);
		
		if (photo == null)
		{
			StartCoroutine(this.getPhoto());
		}
		else
		{
			this.portrait.GetComponent<Renderer>().material.mainTexture = photo;
		}

		string str = Base.InviteFriendName [numRow];

		TextMeshPro tmname = Base.getChildObjectByName(this.gameObject, "name").GetComponent<TextMeshPro>();
		
		// Uses the same trimming as the other rows, but here the letter replacements are done
		// after cutting instead of before.
		int pos = str.IndexOf (" ");
		if (pos > 0) {
			str = str.Substring (0, pos);
		}
		if (str.Length > 20) {
			str = str.Substring(0, 10);
		}

		str = str.Replace ("і", "i");
		str = str.Replace ("ё", "е");
		
		tmname.text = str;

		box = Base.getChildObjectByName (this.gameObject, "b_box");
		checkBox = box.GetComponentInChildren<SpriteRenderer> ();
	}

	void Update ()
	{
		if (BaseController.touchEventBeganByObject (this.gameObject)) {
			// Only the first tap does anything. Once InviteFriendBox is 1, the row stays checked.
			if (Base.InviteFriendBox [numRow] == 0) {
				Base.InviteFriendBox [numRow] = 1;
				checkBox.sprite = Base.getSpriteFromAtlas ("atlas_menu01", "b_check");
				if (Base.SocialNet == SocNet.Facebook) {
					sendInvite(numRow);
				}
			}
		}
	}

	/// <summary>
	/// Builds a one-recipient Facebook app request using the game's English name in the message and
	/// title. The callback ignores the result.
	/// </summary>
	private void sendInvite (int numrow)
	{
		List<string> myFriends = new List<string> ();

		myFriends.Add (Base.InviteFriendId[numRow]);

		string msg =  "Join to " + Base.nameGame_en + " adventures with me";
		string[] arr = myFriends.ToArray ();

		FB.AppRequest (
			message: msg,
			to: arr,
			filters: null,
			excludeIds: null,
			maxRecipients: null,
			data: null,
			title: Base.nameGame_en,
			callback: inviteReguestsCallback);
	}

	private void inviteReguestsCallback (IResult result)
	{
	}

	private IEnumerator getPhoto()
	{
		// The URL comes straight from InviteFriendPhoto with no prefix. The cache is checked in
		// Start, not here.
		string url = Base.InviteFriendPhoto[numRow];
		
		WWW www = new WWW(url);
		yield return www;
		
		Texture2D profilePic = www.texture;

		if (www.error == null)
		{				
			this.portrait.gameObject.GetComponent<Renderer> ().material.mainTexture = profilePic;
			
			Base.AddUserPhoto(iduser, profilePic);
		}
		else
		{
			Base.getChildObjectByName(this.gameObject, "camera_50").SetActive(true);
		}
	}
}

/// <summary>
/// The "ask friends" window. It builds one FBFriendRow per entry in Base.friendId, under
/// rows_pivot, and fires SendAskReguests on send.
/// </summary>
public class FBMenuAskFriends : MonoBehaviour
{
	public GameObject friendRow;
	private Phases prevPhase;
	private  List<GameObject> friendRows = new List<GameObject> ();

	void OnEnable () {
		InterfaceController.OnRotateSecond += new InterfaceController.RotateActionSecond (SetOrientScreen);
	}
	
	void OnDisable () {
		InterfaceController.OnRotateSecond -= new InterfaceController.RotateActionSecond (SetOrientScreen);
	}

	private void SetOrientScreen () {
		Base.SetMenuOrientScreen (this.gameObject);
	}

	void Start ()
	{
		SetOrientScreen ();

		// The saved phase is put back on close and on send, before the window is destroyed.
		prevPhase = Base.GamePhase;
		Base.GamePhase = Phases.FBAskFriends;

		CheckBoxOnOff(false);

		getListAskFriends();
	}

	void Update ()
	{
		if (BaseController.touchEventBeganByObject(this.gameObject, "b_close"))
		{
			Base.GamePhase = prevPhase;
			Destroy(this.gameObject);
		}
		
		if (BaseController.touchEventBeganByObject(this.gameObject, "b_send"))
		{
			Base.sendMessageToObject("InterfaceController", "SendAskReguests");
			
			Base.GamePhase = prevPhase;
			Destroy(this.gameObject);
		}
		
		if (BaseController.touchEventBeganByObject(this.gameObject, "b_select_all"))
		{
			
			// The header tick's renderer state is the select-all state. Toggling it sets every
			// row, and with it friendBox, to the same value.
			if (!IsSelectAll())
			{
				CheckBoxOnOff(true);
				CheckBoxRowsOnOff(true);
			}
			else
			{
				CheckBoxOnOff(false);
				CheckBoxRowsOnOff(false);
			}
		}
	}	

	private void getListAskFriends ()
	{
		GameObject rowsPivot = Base.getChildObjectByName(this.gameObject, "rows_pivot");
		// The first row sits 3.9 scaled units above the window centre, and each next row sits 2
		// units lower. At scale 1 and window y 0, the rows are at 3.9, 1.9, -0.1 and so on.
		float curPosY = this.gameObject.transform.position.y + 3.9f * rowsPivot.transform.lossyScale.y;
		
		// Rows are placed 0.1 closer on z than the window.
		Vector3 posCurRow = new Vector3 (this.gameObject.transform.position.x, curPosY, this.gameObject.transform.position.z - 0.1f);
		
		for (int i = 0; i < Base.friendId.Count; i++)
		{
			GameObject curRow = Instantiate (friendRow, posCurRow, this.transform.rotation) as GameObject;
			curRow.GetComponent<FBFriendRow>().numRow = i;
			// The world scale is set before parenting. Assigning transform.parent keeps world
			// scale, so rows match the pivot's size.
			curRow.transform.localScale = rowsPivot.transform.lossyScale;
			curRow.transform.parent = rowsPivot.transform;
			
			posCurRow = new Vector3 (posCurRow.x, posCurRow.y - 2.0f * rowsPivot.transform.lossyScale.y, posCurRow.z);
			friendRows.Add(curRow);
			
			// The coin icons on the row prefab are hidden in this window.
			Base.getChildObjectByName(curRow, "coins_check").GetComponent<SpriteRenderer>().enabled = false;
			Base.getChildObjectByName(curRow, "coins").GetComponent<SpriteRenderer>().enabled = false;
		}
	}

	private void CheckBoxRowsOnOff(bool on)
	{
		foreach (GameObject obj in friendRows)
		{
			// The row keeps friendBox in step with its checkbox, so what gets sent is what the
			// player sees.
			obj.GetComponent<FBFriendRow>().CheckBoxOnOff(on);
		}
	}
	
	private void CheckBoxOnOff(bool on)
	{
		SpriteRenderer checkBox = Base.getChildObjectByName(this.gameObject, "b_checkbox_on").GetComponent<SpriteRenderer>();
		checkBox.GetComponent<Renderer>().enabled = on;
	}
	
	// возвращает тру/фалс если включен / выключен
	private bool IsSelectAll()
	{
		SpriteRenderer checkBox = Base.getChildObjectByName(this.gameObject, "b_checkbox_on").GetComponent<SpriteRenderer>();
		return checkBox.GetComponent<Renderer>().enabled;
	}
}

/// <summary>
/// The same list window as the ask window, but send fires SendAskKeyReguests. It also uses the
/// FBAskFriends phase.
/// </summary>
public class FBMenuAskKeyFriends : MonoBehaviour
{
	public GameObject friendRow;
	private Phases prevPhase;
	private  List<GameObject> friendRows = new List<GameObject> ();

	void OnEnable () {
		InterfaceController.OnRotateSecond += new InterfaceController.RotateActionSecond (SetOrientScreen);
	}

	void OnDisable () {
		InterfaceController.OnRotateSecond -= new InterfaceController.RotateActionSecond (SetOrientScreen);
	}

	private void SetOrientScreen () {
		Base.SetMenuOrientScreen (this.gameObject);
	}

	void Start ()
	{
		SetOrientScreen ();

		prevPhase = Base.GamePhase;
		Base.GamePhase = Phases.FBAskFriends;
		
		CheckBoxOnOff(false);
		
		getListAskFriends();
	}
	
	void Update ()
	{
		// Each button works only while the phase is still FBAskFriends, so taps are ignored while
		// another screen has taken the phase.
		if (BaseController.touchEventBeganByObject (this.gameObject, "b_close") && Base.GamePhase == Phases.FBAskFriends) {
			Base.GamePhase = prevPhase;
			Destroy (this.gameObject);
		}
		
		if (BaseController.touchEventBeganByObject (this.gameObject, "b_send") && Base.GamePhase == Phases.FBAskFriends) {
			Base.sendMessageToObject ("InterfaceController", "SendAskKeyReguests");
			
			Base.GamePhase = prevPhase;
			Destroy (this.gameObject);
		}
		
		if (BaseController.touchEventBeganByObject (this.gameObject, "b_select_all") && Base.GamePhase == Phases.FBAskFriends) {
			
			if (!IsSelectAll ()) {
				CheckBoxOnOff (true);
				CheckBoxRowsOnOff (true);
			} else {
				CheckBoxOnOff (false);
				CheckBoxRowsOnOff (false);
			}
		}
	}	

	private void getListAskFriends ()
	{
		GameObject rowsPivot = Base.getChildObjectByName(this.gameObject, "rows_pivot");
		float curPosY = this.gameObject.transform.position.y + 3.9f * rowsPivot.transform.lossyScale.y;
		
		Vector3 posCurRow = new Vector3 (this.gameObject.transform.position.x, curPosY, this.gameObject.transform.position.z - 0.1f);
		
		for (int i = 0; i < Base.friendId.Count; i++)
		{
			GameObject curRow = Instantiate (friendRow, posCurRow, this.transform.rotation) as GameObject;
			curRow.GetComponent<FBFriendRow>().numRow = i;
			curRow.transform.localScale = rowsPivot.transform.lossyScale;
			curRow.transform.parent = rowsPivot.transform;
			
			posCurRow = new Vector3 (posCurRow.x, posCurRow.y - 2.0f * rowsPivot.transform.lossyScale.y, posCurRow.z);
			friendRows.Add(curRow);
			
			Base.getChildObjectByName(curRow, "coins_check").GetComponent<SpriteRenderer>().enabled = false;
			Base.getChildObjectByName(curRow, "coins").GetComponent<SpriteRenderer>().enabled = false;
		}
	}
	
	private void CheckBoxRowsOnOff(bool on)
	{
		foreach (GameObject obj in friendRows)
		{
			obj.GetComponent<FBFriendRow>().CheckBoxOnOff(on);
		}
	}
	
	private void CheckBoxOnOff(bool on)
	{
		SpriteRenderer checkBox = Base.getChildObjectByName(this.gameObject, "b_checkbox_on").GetComponent<SpriteRenderer>();
		checkBox.GetComponent<Renderer>().enabled = on;
	}
	
	// возвращает тру/фалс если включен / выключен
	private bool IsSelectAll()
	{
		SpriteRenderer checkBox = Base.getChildObjectByName(this.gameObject, "b_checkbox_on").GetComponent<SpriteRenderer>();
		return checkBox.GetComponent<Renderer>().enabled;
	}
}

/// <summary>
/// Shown for asking for keys when no social network is connected. It offers to close or to open the
/// social network menu.
/// </summary>
public class FBMenuAskKeyFriendsOff : MonoBehaviour
{
	private Phases prevPhase;

	void OnEnable () {
		InterfaceController.OnRotateSecond += new InterfaceController.RotateActionSecond (SetOrientScreen);
	}
	
	void OnDisable () {
		InterfaceController.OnRotateSecond -= new InterfaceController.RotateActionSecond (SetOrientScreen);
	}

	private void SetOrientScreen () {
		Base.SetMenuOrientScreen (this.gameObject);
	}
	
	void Start ()
	{
		SetOrientScreen ();

		prevPhase = Base.GamePhase;
		// This window uses the FBInviteFriends phase.
		Base.GamePhase = Phases.FBInviteFriends;
	}
	
	void Update ()
	{
		if (BaseController.touchEventBeganByObject(this.gameObject, "b_close"))
		{
			Base.GamePhase = prevPhase;
			// Both exits also clear SubGamePhase, along with restoring the phase.
			Base.SubGamePhase = SubPhases.None;
			
			Destroy(this.gameObject);
		}
		
		if (BaseController.touchEventBeganByObject(this.gameObject, "b_connect"))
		{
			Base.sendMessageToObject("InterfaceController", "OpenSocialNetworkMenu");
			
			Base.GamePhase = prevPhase;
			Base.SubGamePhase = SubPhases.None;
			
			Destroy(this.gameObject);
		}
	}
}

/// <summary>
/// Confirmation shown after connecting. Its OK button is found by tag rather than under this
/// object.
/// </summary>
public class FBMenuConnected : MonoBehaviour
{
	private Phases prevPhase;

	void OnEnable () {
		InterfaceController.OnRotateSecond += new InterfaceController.RotateActionSecond (SetOrientScreen);
	}
	
	void OnDisable () {
		InterfaceController.OnRotateSecond -= new InterfaceController.RotateActionSecond (SetOrientScreen);
	}
	
	private void SetOrientScreen () {
		Base.SetMenuOrientScreen (this.gameObject);
	}

	void Start ()
	{
		prevPhase = Base.GamePhase;
		Base.GamePhase = Phases.FBConnected;

		SetOrientScreen ();
	}
	
	void Update ()
	{
		if (BaseController.touchEventBeganByTag ("b_ok")) {
			Base.GamePhase = prevPhase;
			
			// In the "Load" scene, OK only closes the window. In any other scene, it also opens
			// the invite friends screen.
			if (SceneManager.GetActiveScene().name != "Load") {
				Base.sendMessageToObject ("InterfaceController", "OpenInviteFriends");
			}

			Destroy (this.gameObject);
		}
	}
}

/// <summary>
/// Waiting screen while connecting. It has no buttons and only keeps its layout in step with
/// rotation.
/// </summary>
public class FBMenuConnecting : MonoBehaviour
{
	void OnEnable () {
		InterfaceController.OnRotateSecond += new InterfaceController.RotateActionSecond (SetOrientScreen);
	}
	
	void OnDisable () {
		InterfaceController.OnRotateSecond -= new InterfaceController.RotateActionSecond (SetOrientScreen);
	}
	
	private void SetOrientScreen () {
		Base.SetMenuOrientScreen (this.gameObject);
	}

	void Start ()
	{
		SetOrientScreen ();
	}
	
	void Update ()
	{
	}
}

/// <summary>
/// Notice shown after disconnecting. OK restores the saved phase and closes it.
/// </summary>
public class FBMenuDisconnected : MonoBehaviour
{
	private Phases prevPhase;

	void OnEnable () {
		// Follows OnRotate, whereas the other menus here listen to OnRotateSecond.
		InterfaceController.OnRotate += new InterfaceController.RotateAction (SetOrientScreen);
	}
	
	void OnDisable () {
		InterfaceController.OnRotate -= new InterfaceController.RotateAction (SetOrientScreen);
	}
	
	private void SetOrientScreen () {
		Base.SetMenuOrientScreen (this.gameObject);
	}

	void Start ()
	{
		prevPhase = Base.GamePhase;
		Base.GamePhase = Phases.FBDisconnected;
		
		SetOrientScreen ();
	}
	
	void Update ()
	{
		if (BaseController.touchEventBeganByTag("b_ok"))
		{
			Base.GamePhase = prevPhase;
			Destroy(this.gameObject);
		}
		
	}
}
