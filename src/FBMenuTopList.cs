/*
 * Builds a leaderboard of friends' scores as a horizontal strip of four slots and fills the spare
 * slots with invite rows. When listOn is set, Start clears the shared friend and top lists. It
 * then loads friends through the Facebook Graph API, or asks InterfaceController to do it for
 * Vkontakte. The Facebook callback fills Base.friendId and Base.friendName and starts topList with
 * the joined IDs. topList posts them to the game backend, stores the returned IDs and scores in
 * the Base top lists and rebuilds the score rows, and the OnUpdateTopList event reruns it from
 * Base.friendId.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using Facebook.MiniJSON;

public class FBMenuTopList : MonoBehaviour {

	public bool listOn;
	public GameObject friendTopRow;
	public GameObject friendTopRowInvite;
	List<GameObject> rows = new List<GameObject> ();
	FBFriendTopRow rowscript;

	void OnEnable(){
		InterfaceController.OnUpdateTopList += updateTopList;
	}
	void OnDisable(){
		InterfaceController.OnUpdateTopList -= updateTopList;
	}
	void Start () {
		if (listOn) {
			// Clearing here keeps friends from doubling on a second load, since friendsResponse
			// only appends.
			Base.friendId.Clear ();
			Base.friendName.Clear ();
			Base.friendPhoto.Clear ();
			Base.topfriendId.Clear ();
			Base.topfriendName.Clear ();
			Base.topfriendScore.Clear ();
			Base.topfriendBox.Clear ();
			if (Base.SocialNet == SocNet.Facebook) {				
				FB.API ("/me/friends", HttpMethod.GET, friendsResponse);
			}	
			if (Base.SocialNet == SocNet.Vkontakte) {
				
				Base.sendMessageToObject ("InterfaceController", "GetTopListFriens");
			}
		}
	}
		
	void Update(){		
		if (BaseController.touchEventBeganByObject (gameObject, "b_connect")) {
			// With no network the connect button opens the network menu; with Facebook logged in
			// it asks for permissions again; in any other state it does nothing.
			if(Base.SocialNet == SocNet.NONE)
			Base.sendMessageToObject ("InterfaceController", "OpenSocialNetworkMenu");
			if(Base.SocialNet == SocNet.Facebook && FB.IsLoggedIn)
				Base.sendMessageToObject ("InterfaceController", "CallFBReAskPermissions");
		}
		if (BaseController.touchEventBeganByObject (gameObject, "b_invite")) {
			Base.sendMessageToObject ("InterfaceController", "OpenInviteFriends");
		}
		// Sharing is handled only in the MenuComplete phase.
		if(BaseController.touchEventBeganByObject(gameObject, "b_share") && Base.GamePhase == Phases.MenuComplete){
			Base.sendMessageToObject("InterfaceController", "ShareResults");
		}
	}

	void friendsResponse(IResult result)
	{
		// Expects a JSON object whose data list holds entries with id and name strings. Each entry
		// is appended to Base.friendId and Base.friendName and joined into a comma list, so IDs 11
		// and 22 give 11,22. An empty list starts no backend request.
		var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
		List<object> listDict = (List<object>)(dict ["data"]);
		string ids = string.Empty;
		if (listDict.Count > 0) {			
			for (var i = 0; i < listDict.Count; i++) {
				Dictionary<string, object> entry = (Dictionary<string, object>)listDict[i];
				Base.friendId.Add ((string)entry["id"]);
				Base.friendName.Add ((string)entry["name"]);
				if (ids == string.Empty)
					ids = (string)entry["id"];
				else
					ids = ids+","+(string)entry["id"];
			}
			try{				
				StartCoroutine (topList(ids));
			}catch{}
		}
	}
	/// <summary>
	/// Scans the whole friend list, so the last matching name wins, and an unknown ID gives an
	/// empty name; the player's own ID becomes me for language state 1 and the Russian word for
	/// language state 2.
	/// </summary>
	string getName(string id){
		string name = string.Empty;
		for (var i=0; i<Base.friendId.Count; i++) {
			if (Base.friendId [i] == id) {
				name = Base.friendName [i];
			}
		}
		if (id == Base.GetUserSocID()) {
			if (Base.dataController ().GetLanguageState () == 1)
				name = "me";
			if (Base.dataController ().GetLanguageState () == 2)
				name = "Я";
		}
		return name;
	}

	void updateTopList(){
		string ids = string.Empty;
		foreach (string id in Base.friendId) {
			if (ids == string.Empty)
				ids = id;
			else
				ids = ids + "," + id;
		}
		StartCoroutine (topList(ids));
	}

	IEnumerator topList(string friends){
		WWWForm form = new WWWForm();
		// The backend parameter is a comma list: a fixed leading code, the game's backend ID, the
		// current round, the friend IDs and the player's ID.
		string par = "5,"+Base.GetIdGameSocBackend()+","+Base.curRound.ToString()+","+friends+","+Base.GetUserSocID();
		form.AddField("paramstr", par);
		WWW connect = new WWW (Base.APIurl, form);
		yield return connect;
		string resp = Base.respDeserialize (connect);
		// The reply is read as IDs in the first half and scores in the second: a,b,10,5 gives
		// count 4, with a scoring 10 and b scoring 5. An empty reply splits to one item, so count
		// / 2 is 0 and no score rows are built.
		string[] topfriends = resp.Split (new char[]{ ',' });
		int count = topfriends.Length;
		// A later update replaces the top lists and score rows of the earlier load.
		Base.topfriendId.Clear ();
		Base.topfriendName.Clear ();
		Base.topfriendScore.Clear ();
		Base.topfriendBox.Clear ();
		foreach (Transform t in transform)
			if (t.GetComponent<FBFriendTopRow> () != null)
				Destroy (t.gameObject);
		//table
		float x = gameObject.transform.position.x-3f*gameObject.transform.lossyScale.x;
		float y = gameObject.transform.position.y-0.3f*gameObject.transform.lossyScale.y;
		float z = gameObject.transform.position.z - 0.1f;
		for (int i = 0; i < count / 2; i++) {
			string id = topfriends [i];
			string score = topfriends [i + count / 2];
			string name = getName (id);
			Base.topfriendId.Add (id);
			Base.topfriendName.Add (name);
			Base.topfriendScore.Add (score);
			// topfriendBox holds 1 for the player's own entry and 0 for each other entry.
			if (id == Base.GetUserSocID ()) {
				Base.topfriendBox.Add (1);
			} else
				Base.topfriendBox.Add (0);
		}
		//rows
		for (int i = 0; i < count / 2; i++) {
			Vector3 posfriendrow = new Vector3 (x, y, z);
			GameObject friendrow = Instantiate (friendTopRow, posfriendrow, transform.rotation)as GameObject;
			rowscript = friendrow.GetComponent<FBFriendTopRow> ();
			rowscript.numRow = i;
			friendrow.transform.localScale = gameObject.transform.lossyScale;
			friendrow.transform.parent = gameObject.transform;
			x = x + 2f * gameObject.transform.lossyScale.x;
		}

		//rows invite
		int countrow = 4-count/2;		
		List<string> ids = new List<string>();
		// Duplicate invite IDs are dropped so the random picks below are distinct, and each picked
		// ID is removed after use.
		foreach (string user in Base.InviteFriendId) {
			if(!ids.Contains(user))
				ids.Add (user);
		}
		// Invite rows are built only while rows is empty, so later updates keep the first set and
		// rebuild only the score rows.
		if (rows.Count == 0) {
			for (int i = 0; i < countrow; i++) {				
				int ind = Random.Range (0, ids.Count);
				if (ids.Count > 0) {					
					Vector3 posfriendrow = new Vector3 (x, y, z);
					GameObject friendrow = Instantiate (friendTopRowInvite, posfriendrow, transform.rotation)as GameObject;
					friendrow.GetComponent<FBFriendTopRowInvite> ().numRow = getnumrow (ids [ind]);//set numrow
					friendrow.transform.localScale = gameObject.transform.lossyScale;
					friendrow.transform.parent = gameObject.transform;
					x = x + 2f * gameObject.transform.lossyScale.x;
					ids.RemoveAt (ind);
					rows.Add (friendrow);
				}
			}
		}
	}
	/// <summary>
	/// Returns the first index of the ID in Base.InviteFriendId, which the invite row uses as its
	/// numRow.
	/// </summary>
	int getnumrow(string iduser){
		int num = 0;
		try{
			num = Base.InviteFriendId.IndexOf (iduser);
		}catch{}
		return num;
	}
}
