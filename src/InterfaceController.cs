using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;
using VK;

/// <summary>
/// Opens the game's windows, raises the per-second and screen-rotation events and makes the social
/// network calls (Facebook, VK, friends, requests, mail, score sync). One on the object named
/// "InterfaceController" in every scene.
/// Prefab fields set in the scene (window prefabs, each with the component named):
/// levelDetailsMenu MenuLevelDetais, catWinMenu MenuBeforeComplete, completeMenu MenuComplete,
/// outOfMovesMenu MenuOutOfMoves, failedMenu MenuFailed, pauseMenu MenuPause, exitMenu MenuExit,
/// storeMenu MenuStore, energyMenu MenuEnergy, energyAddedMenu MenuEnergyAdded, settingsMenu
/// MenuSettings, videoCoinsMenu MenuVideoCoins, gamesMenu MenuGames, rateUsMenu MenuRateUs,
/// socialNetworkMenu MenuSocialNetwork, locationMenu MenuLocation, earnedCoinsMenu MenuEarnedCoins,
/// purchaseCompleteMenu MenuPurchaseComplete, loadingMenu MenuLoading, fbInviteFriendsMenu
/// FBMenuInviteFriends, fbInviteFriendsOffMenu FBMenuInviteFriendsOff, fbSendLivesMenu FBMenuSendLives,
/// fbSendLivesOffMenu FBMenuSendLivesOff, fbMailMenu FBMenuMail, fbMailOffMenu FBMenuMailOff,
/// fbPermissionsOffMenu FBMenuPermissionsFriendsOff, fbAskFriendsMenu FBMenuAskFriends,
/// fbAskKeyFriendsMenu FBMenuAskKeyFriends, fbAskKeyFriendsOffMenu FBMenuAskKeyFriendsOff,
/// fbConnectingMenu FBMenuConnecting, fbConnectedMenu FBMenuConnected, fbDisconnectedMenu
/// FBMenuDisconnected; friendLevelPortrait FBFriendTopLevelPortrait (a friend on the map) and
/// portrait_me PortraitMe (the player on the map).
/// By number: boosterMenus[n-1] the MenuBooster of booster n
/// (OpenBooster1..8), offerMenus[n-1] the MenuOffer of offer n (OpenOffer opens the one of
/// DataController.GetNumOffer(), the offer HudMapOffer holds; GetOfferHoursRenew reads its hoursRenew),
/// chestBoosterMenus[n-1] the MenuChestBooster of map chest n (MapChest.number). OpenTutorial opens
/// the current round's own Round.tutorial (MenuTutorial).
/// App requests carry the mail type in data: "0" asks a life, "1" sends one, "2,loc" asks a key of
/// location loc, "3,loc" sends it. The mail count goes to the Menu scene's HudMap named "hud_social" (the one with b_mail).
/// </summary>
public class InterfaceController : MonoBehaviour {

	public delegate void RotateAction();
	public static event RotateAction OnRotate;
	public delegate void RotateActionSecond();
	public static event RotateActionSecond OnRotateSecond;
	public delegate void EverySecond();
	public static event EverySecond OnEverySecond;
	public delegate void CoinsBuy();
	public static event CoinsBuy OnCoinsBuy;
	public delegate void FBLogin();
	public static event FBLogin OnFBLogin;
	public delegate void FBLogout();
	public static event FBLogout OnFBLogout;
	public delegate void VKLogin();
	public static event VKLogin OnVKLogin;
	public delegate void VKLogout();
	public static event VKLogout OnVKLogout;
	public delegate void UpdateTopList();
	public static event UpdateTopList OnUpdateTopList;
	public delegate void SetLanguage();
	public static event SetLanguage OnSetLanguage;
	public delegate void PostWall();
	public static event PostWall OnPostWall;

	public GameObject levelDetailsMenu;
	public GameObject catWinMenu;
	public GameObject completeMenu;
	public GameObject outOfMovesMenu;
	public GameObject failedMenu;
	public GameObject pauseMenu;
	public GameObject exitMenu;
	public GameObject storeMenu;
	public GameObject energyMenu;
	public GameObject energyAddedMenu;
	public GameObject settingsMenu;
	public GameObject videoCoinsMenu;
	public GameObject gamesMenu;
	public GameObject rateUsMenu;
	public GameObject socialNetworkMenu;
	public GameObject locationMenu;
	public GameObject earnedCoinsMenu;
	public GameObject purchaseCompleteMenu;
	public GameObject loadingMenu;
	public GameObject fbInviteFriendsMenu;
	public GameObject fbInviteFriendsOffMenu;
	public GameObject fbSendLivesMenu;
	public GameObject fbSendLivesOffMenu;
	public GameObject fbMailMenu;
	public GameObject fbMailOffMenu;
	public GameObject fbPermissionsOffMenu;
	public GameObject fbAskFriendsMenu;
	public GameObject fbAskKeyFriendsMenu;
	public GameObject fbAskKeyFriendsOffMenu;
	public GameObject fbConnectingMenu;
	public GameObject fbConnectedMenu;
	public GameObject fbDisconnectedMenu;
	public GameObject friendLevelPortrait;
	public GameObject portrait_me;
	public GameObject[] boosterMenus;
	public GameObject[] offerMenus;
	public GameObject[] chestBoosterMenus;

	// Windows opened here, front-most last; each new one goes nearer the camera.
	List<GameObject> windows = new List<GameObject>();
	float second;
	int screenWidth, screenHeight;
	bool rotated;
	bool fbInitPending;
	GameObject connecting;
	// Mail data ("type[,location]") in step with Base.message*; friends invited this session.
	static List<string> messageData = new List<string>();
	static List<string> invited = new List<string>();
	static string scoresSynced;
	static readonly string[] readPermissions = { "public_profile", "user_friends" };

	void OnEnable() { SceneManager.sceneLoaded += OnSceneLoaded; }
	void OnDisable() { SceneManager.sceneLoaded -= OnSceneLoaded; }

	// Lays the scene out once after every object's Awake/OnEnable, before any Start or Update
	// (HudRound.SetBoosters needs the panel that HudRound's rotation handler finds).
	void OnSceneLoaded(Scene scene, LoadSceneMode mode) { Rotate(); }

	void Start() { if (!rotated) Rotate(); }

	void Update() {
		if (Base.ScreenRotationEvent() | Screen.width != screenWidth | Screen.height != screenHeight) Rotate();
		second += Time.deltaTime;
		while (second >= 1f) {
			second -= 1f;
			if (OnEverySecond != null) OnEverySecond();
		}
	}

	void Rotate() {
		rotated = true;
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		if (OnRotate != null) OnRotate();
		if (OnRotateSecond != null) OnRotateSecond();
	}

	void OnRotateSecondEvent() { if (OnRotateSecond != null) OnRotateSecond(); }
	void SetLanguageEvent() { if (OnSetLanguage != null) OnSetLanguage(); }
	void BuyCoinsEvent() { if (OnCoinsBuy != null) OnCoinsBuy(); }

	/// <summary>
	/// The window is made at once, at the camera's x/y and in front of the scene and of the windows
	/// already open, so callers can set its fields before its Start.
	/// </summary>
	public GameObject OpenMenu(GameObject prefab) {
		windows.RemoveAll(w => w == null);
		Vector3 pos = Camera.main != null ? Camera.main.transform.position : new Vector3(0, 0, -10f);
		pos.z += 6f - 0.5f * windows.Count;
		GameObject menu = Instantiate(prefab, pos, Quaternion.identity) as GameObject;
		windows.Add(menu);
		return menu;
	}

	void OpenLevelDetails() { OpenMenu(levelDetailsMenu); }
	void OpenCatWin() { OpenMenu(catWinMenu); }
	void OpenComplete() { OpenMenu(completeMenu); }
	void OpenOutOfMoves() { OpenMenu(outOfMovesMenu); }
	void OpenFailed() { OpenMenu(failedMenu); }
	void OpenPause() { OpenMenu(pauseMenu); }
	void OpenExit() { OpenMenu(exitMenu); }
	void OpenTutorial() { OpenMenu(Base.currentRound().tutorial); }
	void OpenBooster1() { OpenMenu(boosterMenus[0]); }
	void OpenBooster2() { OpenMenu(boosterMenus[1]); }
	void OpenBooster3() { OpenMenu(boosterMenus[2]); }
	void OpenBooster4() { OpenMenu(boosterMenus[3]); }
	void OpenBooster5() { OpenMenu(boosterMenus[4]); }
	void OpenBooster6() { OpenMenu(boosterMenus[5]); }
	void OpenBooster7() { OpenMenu(boosterMenus[6]); }
	void OpenBooster8() { OpenMenu(boosterMenus[7]); }
	void OpenStore() { OpenMenu(storeMenu); }
	void OpenOffer() {
		int offer = Base.dataController().GetNumOffer();
		if (offer > 0 && Base.dataController().GetStateOffer()) OpenMenu(offerMenus[offer - 1]);
	}
	void OpenEnergyPlus() { OpenMenu(energyMenu); }
	void OpenEnergyAdded() { OpenMenu(energyAddedMenu); }
	void OpenSettings() { OpenMenu(settingsMenu); }
	void OpenVideoCoins() { OpenMenu(videoCoinsMenu); }
	void OpenGames() { OpenMenu(gamesMenu); }
	void OpenRateUs() { OpenMenu(rateUsMenu); }
	void OpenSocialNetworkMenu() { OpenMenu(socialNetworkMenu); }

	// Sent by the map location that starts at the first level, which passes no number.
	void OpenLocation() {
		int num = 1;
		foreach (Transform t in Base.getChildObjectByName(Base.map().gameObject, "locations").transform) {
			if (t.GetComponent<MapLocation>().startRound <= 1) num = t.GetComponent<MapLocation>().number;
		}
		OpenMenu(locationMenu).GetComponent<MenuLocation>().numLocation = num;
	}

	public void OpenChestBooster(int chest) { OpenMenu(chestBoosterMenus[chest - 1]); }

	public int GetOfferHoursRenew(int offer) { return offerMenus[offer - 1].GetComponent<MenuOffer>().hoursRenew; }

	// The lives-recharged reminder for the lives now missing, through DataController's own call.
	public void CreateNotifications() { Base.dataController().SetEnergyCount(0, delegate {}); }

	// ---------------------------------------------------------------- sign-in

	public void CallFBInit() {
		if (FB.IsInitialized || fbInitPending) return;
		fbInitPending = true;
		FB.Init(delegate {
			fbInitPending = false;
			int state = Base.dataController().GetSocNetState();
			if (state == 1) FBLoginWith(readPermissions, false);
			if (state == 2) VKLoginShow(false);
		});
	}

	public void CallFBInitShort() {
		if (FB.IsLoggedIn) Base.SocialNet = SocNet.Facebook;
		else if (FB.IsInitialized) FBLoginWith(readPermissions, false);
	}

	void CallFBLogin() {
		connecting = OpenMenu(fbConnectingMenu);
		FBLoginWith(readPermissions, true);
	}

	void CallFBReAskPermissions() { FBLoginWith(new string[] { "user_friends" }, false); }

	// show: asked by the player (a cancel changes nothing); otherwise restoring the saved session,
	// which is dropped when it cannot be restored.
	void FBLoginWith(string[] permissions, bool show) {
		bool restore = !show && !FB.IsLoggedIn;
		if (!FB.IsInitialized) FB.Init();
		FB.LogInWithReadPermissions(permissions, delegate(ILoginResult result) {
			if (connecting != null) Destroy(connecting);
			if (FB.IsLoggedIn) {
				Base.SocialNet = SocNet.Facebook;
				Base.dataController().SetSocNetState(1);
				if (!restore && OnFBLogin != null) OnFBLogin();
				if (show) OpenMenu(fbConnectedMenu);
			} else if (restore) {
				Base.SocialNet = SocNet.None;
				Base.dataController().SetSocNetState(0);
			}
		});
	}

	void CallFBLogout() {
		FB.LogOut();
		SignedOut();
		if (OnFBLogout != null) OnFBLogout();
		OpenMenu(fbDisconnectedMenu);
	}

	void SignedOut() {
		Base.SocialNet = SocNet.None;
		Base.dataController().SetSocNetState(0);
		SetFriends(new List<string[]>());
		Base.topfriendId.Clear();
		Base.topfriendName.Clear();
		Base.topfriendScore.Clear();
		Base.topfriendBox.Clear();
		CacheInviteFriends();
		SetMessages(new List<Dictionary<string, object>>());
	}

	public bool IsPermissions(string permission) {
		return FB.IsLoggedIn && new List<string>(AccessToken.CurrentAccessToken.Permissions).Contains(permission);
	}

	void CallVKInit() { VKLoginShow(true); }

	void VKLoginShow(bool show) {
		VKApi.Login(delegate(bool ok) {
			if (ok) {
				Base.UserIDVK = VKApi.UserId;
				Base.AuthKeyVK = VKApi.AuthKey;
				Base.httpProtocolVK = string.Empty;
				Base.isVKLoggedIn = true;
				Base.SocialNet = SocNet.Vkontakte;
				Base.dataController().SetSocNetState(2);
				if (show && OnVKLogin != null) OnVKLogin();
				if (show) OpenMenu(fbConnectedMenu);
			} else if (!show) {
				Base.SocialNet = SocNet.None;
				Base.dataController().SetSocNetState(0);
			}
		});
	}

	void CallVKLogout() {
		VKApi.Logout();
		Base.isVKLoggedIn = false;
		Base.UserIDVK = null;
		Base.AuthKeyVK = null;
		SignedOut();
		if (OnVKLogout != null) OnVKLogout();
		OpenMenu(fbDisconnectedMenu);
	}

	bool SignedIn() { return FB.IsLoggedIn || (Base.SocialNet == SocNet.Vkontakte && Base.isVKLoggedIn); }

	// ---------------------------------------------------------------- friends

	// The "data" list of a Graph reply (empty on an error).
	List<Dictionary<string, object>> GraphData(IResult result) {
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		Dictionary<string, object> dict = result.Error == null ? Json.Deserialize(result.RawResult) as Dictionary<string, object> : null;
		if (dict != null && dict.ContainsKey("data")) {
			foreach (object o in (List<object>)dict["data"]) list.Add((Dictionary<string, object>)o);
		}
		return list;
	}

	// Friends who play (graph "/me/friends") or, for invites, "/me/invitable_friends": {id, name, photo}.
	void GetFriends(string graph, Action<List<string[]>> done) {
		List<string[]> users = new List<string[]>();
		if (Base.SocialNet == SocNet.Vkontakte && Base.isVKLoggedIn) {
			VKApi.GetFriends(delegate(List<VKUser> friends) {
				foreach (VKUser u in friends) users.Add(new string[] { u.id, u.name, u.photo });
				done(users);
			});
		} else if (FB.IsLoggedIn) {
			FB.API(graph, HttpMethod.GET, delegate(IGraphResult result) {
				foreach (Dictionary<string, object> u in GraphData(result)) users.Add(new string[] { (string)u["id"], (string)u["name"], string.Empty });
				done(users);
			});
		} else done(users);
	}

	// Fills the friend lists, which the rows read by index, all together.
	void SetFriends(List<string[]> users) {
		Base.friendId.Clear();
		Base.friendName.Clear();
		Base.friendPhoto.Clear();
		Base.friendBox.Clear();
		Base.friendInvite.Clear();
		foreach (string[] u in users) {
			Base.friendId.Add(u[0]);
			Base.friendName.Add(u[1]);
			Base.friendPhoto.Add(u[2] ?? string.Empty);
			Base.friendBox.Add(0);
			Base.friendInvite.Add(invited.Contains(u[0]) ? 1 : 0);
		}
	}

	// Opens a friends window in the form that fits the sign-in: the list, the missing-permission
	// window, or the signed-out one.
	void OpenFriendsMenu(GameObject on, GameObject off, string graph) {
		if (!SignedIn()) OpenMenu(off);
		else if (Base.SocialNet != SocNet.Vkontakte && !IsPermissions("user_friends")) OpenMenu(fbPermissionsOffMenu);
		else GetFriends(graph, delegate(List<string[]> users) {
			SetFriends(users);
			OpenMenu(on);
		});
	}

	void OpenInviteFriends() { OpenFriendsMenu(fbInviteFriendsMenu, fbInviteFriendsOffMenu, "/me/invitable_friends"); }
	void OpenSendLives() { OpenFriendsMenu(fbSendLivesMenu, fbSendLivesOffMenu, "/me/friends"); }
	void OpenAskFriends() { OpenFriendsMenu(fbAskFriendsMenu, socialNetworkMenu, "/me/friends"); }
	void OpenAskKeyFriends() { OpenFriendsMenu(fbAskKeyFriendsMenu, fbAskKeyFriendsOffMenu, "/me/friends"); }
	void OpenAskKeyFriendsOff() { OpenMenu(fbAskKeyFriendsOffMenu); }

	// VK friends for the top list, the player first (PortraitMe finds its photo there); the list then
	// asks the server for the scores.
	void GetTopListFriens() {
		GetFriends("/me/friends", delegate(List<string[]> users) {
			if (Base.isVKLoggedIn) users.Insert(0, new string[] { VKApi.UserId, VKApi.Account.name, VKApi.Account.photo });
			SetFriends(users);
			if (OnUpdateTopList != null) OnUpdateTopList();
		});
	}

	public void CacheInviteFriends() {
		Base.InviteFriendId.Clear();
		Base.InviteFriendName.Clear();
		Base.InviteFriendPhoto.Clear();
		Base.InviteFriendBox.Clear();
		if (Base.SocialNet != SocNet.Facebook || !IsPermissions("user_friends")) return;
		GetFriends("/me/invitable_friends", delegate(List<string[]> users) {
			foreach (string[] u in users) {
				Base.InviteFriendId.Add(u[0]);
				Base.InviteFriendName.Add(u[1]);
				Base.InviteFriendPhoto.Add(u[2]);
				Base.InviteFriendBox.Add(0);
			}
		});
	}

	// Friends' portraits on the map at the level each has reached (the one after their last scored
	// level), from the server's op 5 asked for every level.
	void GetTopLevelsPortraits() {
		GetFriends("/me/friends", delegate(List<string[]> users) {
			SetFriends(users);
			if (users.Count > 0) StartCoroutine(TopLevels());
		});
	}

	IEnumerator TopLevels() {
		string me = Base.GetUserSocID();
		string par = "," + string.Join(",", Base.friendId.ToArray()) + "," + me;
		List<WWW> asks = new List<WWW>();
		for (int level = 1; level <= Base.scores.Count; level++) {
			WWWForm form = new WWWForm();
			form.AddField("paramstr", "5," + Base.GetIdGameSocBackend() + "," + level + par);
			asks.Add(new WWW(Base.APIurl, form));
		}
		Dictionary<string, int> reached = new Dictionary<string, int>();
		for (int i = 0; i < asks.Count; i++) {
			yield return asks[i];
			string[] top;
			try {
				top = Base.respDeserialize(asks[i]).Split(',');
			} catch {
				continue;
			}
			for (int j = 0; j < top.Length / 2; j++) {
				if (top[j] != me) reached[top[j]] = Mathf.Min(i + 2, asks.Count);
			}
		}
		Map map = Base.map();
		map.DeletePortraits();
		Base.topfriendLevelId.Clear();
		Base.topfriendLevel.Clear();
		foreach (string id in Base.friendId) {
			if (!reached.ContainsKey(id)) continue;
			GameObject portrait = Instantiate(friendLevelPortrait) as GameObject;
			portrait.GetComponent<FBFriendTopLevelPortrait>().numRow = Base.topfriendLevelId.Count;
			Base.topfriendLevelId.Add(id);
			Base.topfriendLevel.Add(reached[id].ToString());
			map.portraits.Add(new Portrait(portrait, reached[id], false));
		}
		map.ToPlacePortraitsFriends();
	}

	// Sends the local best scores to the server once per signed-in user (SetScore stores only new ones).
	public void ScoresFBSynhro() {
		if (!FB.IsLoggedIn || scoresSynced == AccessToken.CurrentAccessToken.UserId) return;
		scoresSynced = AccessToken.CurrentAccessToken.UserId;
		DataController data = Base.dataController();
		for (int level = 1; level <= Base.scores.Count; level++) {
			int score = data.GetScorePref(level);
			if (score > 0) data.SetScore(level, score, delegate {});
		}
	}

	// ---------------------------------------------------------------- requests and mail

	void Request(List<string> to, string message, string data) {
		if (Base.SocialNet == SocNet.Vkontakte && Base.isVKLoggedIn)
			foreach (string id in to) VKApi.SendRequest(id, message, data);
		if (to.Count == 0 || !FB.IsLoggedIn) return;
		FB.AppRequest(message, to, null, null, null, data, Base.nameGame_en, null);
	}

	List<string> Ticked() {
		List<string> to = new List<string>();
		for (int i = 0; i < Base.friendId.Count; i++) {
			if (Base.friendBox[i] == 1 && Base.friendId[i] != Base.GetUserSocID()) to.Add(Base.friendId[i]);
		}
		return to;
	}

	void SendInviteReguests() {
		List<string> to = Ticked();
		Request(to, "Join to " + Base.nameGame_en + " adventures with me", null);
		invited.AddRange(to);
	}
	void SendLivesReguests() { Request(Ticked(), "I send you a life", "1"); }
	void SendAskReguests() { Request(Ticked(), "Please send me a life", "0"); }

	// Asks for a key of the location whose window is open.
	void SendAskKeyReguests() {
		int num = 0;
		foreach (GameObject w in windows) {
			if (w != null && w.GetComponent<MenuLocation>() != null) num = w.GetComponent<MenuLocation>().numLocation;
		}
		Request(Ticked(), "Please send me a key", "2," + num);
	}

	// A life to each top-list row just ticked (the player's own row is ticked from the start);
	// a row sent to is marked 2 so it is not sent again.
	void SendTopListLivesReguests() {
		List<string> to = new List<string>();
		for (int i = 0; i < Base.topfriendId.Count; i++) {
			if (Base.topfriendBox[i] == 1 && Base.topfriendId[i] != Base.GetUserSocID()) {
				to.Add(Base.topfriendId[i]);
				Base.topfriendBox[i] = 2;
			}
		}
		Request(to, "I send you a life", "1");
	}

	// The app requests received: the four mail kinds, with the HUD's mail count.
	public void CheckMail() {
		if (!FB.IsLoggedIn) {
			SetMessages(new List<Dictionary<string, object>>());
			return;
		}
		FB.API("/me/apprequests", HttpMethod.GET, delegate(IGraphResult result) { SetMessages(GraphData(result)); });
	}

	void SetMessages(List<Dictionary<string, object>> requests) {
		Base.messageId.Clear();
		Base.messageType.Clear();
		Base.messageFromId.Clear();
		Base.messageFromName.Clear();
		Base.messageBox.Clear();
		messageData.Clear();
		foreach (Dictionary<string, object> r in requests) {
			int type;
			string data = r.ContainsKey("data") ? (string)r["data"] : string.Empty;
			if (!int.TryParse(data.Split(',')[0], out type) || type < 0 || type > 3) continue;
			Dictionary<string, object> from = (Dictionary<string, object>)r["from"];
			Base.messageId.Add((string)r["id"]);
			Base.messageType.Add(type);
			Base.messageFromId.Add((string)from["id"]);
			Base.messageFromName.Add((string)from["name"]);
			Base.messageBox.Add(0);
			messageData.Add(data);
		}
		ShowCountMail();
	}

	void ShowCountMail() {
		GameObject hud = GameObject.Find("hud_social");
		if (hud != null) hud.GetComponent<HudMap>().SetCountMail(Base.messageId.Count);
	}

	// The mail window lists the senders through the friend lists.
	void OpenMail() {
		if (!SignedIn()) {
			OpenMenu(fbMailOffMenu);
			return;
		}
		List<string[]> users = new List<string[]>();
		for (int i = 0; i < Base.messageId.Count; i++) users.Add(new string[] { Base.messageFromId[i], Base.messageFromName[i], string.Empty });
		SetFriends(users);
		OpenMenu(fbMailMenu);
	}

	// Handles the accepted mail: a life received adds a life, a key received opens a key of that
	// location, a life or key asked for is sent; each handled request is deleted.
	void SendMessagesReguests() {
		for (int i = Base.messageId.Count - 1; i >= 0; i--) {
			if (Base.messageBox[i] != 1) continue;
			string[] data = messageData[i].Split(',');
			int location = 0;
			if (data.Length > 1) int.TryParse(data[1], out location);
			List<string> from = new List<string> { Base.messageFromId[i] };
			if (Base.messageType[i] == 0) Request(from, "I send you a life", "1");
			if (Base.messageType[i] == 1) Base.dataController().SetEnergyCount(1, delegate { Base.sendMessageToObject("HudMapEnergy", "InitEnergy"); });
			if (Base.messageType[i] == 2) Request(from, "I send you a key", "3," + location);
			if (Base.messageType[i] == 3 && location > 0) AddKey(location, Base.messageFromId[i]);
			FB.API("/" + Base.messageId[i], HttpMethod.DELETE, null);
			Base.messageId.RemoveAt(i);
			Base.messageType.RemoveAt(i);
			Base.messageFromId.RemoveAt(i);
			Base.messageFromName.RemoveAt(i);
			Base.messageBox.RemoveAt(i);
			messageData.RemoveAt(i);
		}
		ShowCountMail();
	}

	// A friend's key fills the first missing key of the location with the friend's id.
	void AddKey(int num, string friend) {
		DataController data = Base.dataController();
		data.GetLocation(num, delegate(DataResult l) {
			string[] keys = { l.location_key1, l.location_key2, l.location_key3 };
			int k = Array.IndexOf(keys, "0");
			if (k < 0) return;
			keys[k] = friend;
			data.SetLocation(num, l.location_active, l.location_date, keys[0], keys[1], keys[2], delegate {});
		});
	}

	// Posts the result (Facebook share or VK wall) behind the loading window, which closes on OnPostWall.
	void ShareResults() {
		OpenMenu(loadingMenu);
		string text = "Level " + Base.curRound + ": " + Base.dataController().GetScorePref(Base.curRound) + " points";
		if (Base.SocialNet == SocNet.Vkontakte) VKApi.WallPost(text, delegate(bool ok) { Invoke("PostWallDone", 1f); });
		else FB.ShareLink(null, Base.nameGame_en, text, null, delegate(IShareResult result) { Invoke("PostWallDone", 1f); });
	}

	void PostWallDone() { if (OnPostWall != null) OnPostWall(); }
}
