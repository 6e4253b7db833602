/*
 * Builds the social-network window and row prefabs once and keeps them in public static fields.
 * Build makes the row prefabs first, since the top lists and the friend and mail windows take them
 * as fields, then builds the windows. Wire later copies the fields into an InterfaceController.
 * Windows.Build reads topOn and topPermissionOff, so Build here must run before it, and Wire
 * passes nulls if Build has not run.
 */
using UnityEngine;

/// <summary>
/// The social windows and rows: the friends top list in the level windows, the invite, send-lives,
/// ask-lives, ask-key and mail windows (and their signed-out forms), the connect results, the
/// loading window, friends' portraits on the map.
/// </summary>
static class Social
{
	/// <summary>
	/// Filled only by Build; each holds one prefab, shared by every InterfaceController that Wire
	/// is given.
	/// </summary>
	public static GameObject topOn, topPermissionOff, levelPortrait, invite, inviteOff, sendLives, sendLivesOff,
		mail, mailOff, permissionsOff, askFriends, askKey, askKeyOff, connecting, connected, disconnected, loading;

	public static void Build()
	{
		// One friend_row prefab is handed to four windows: invite, send lives, ask friends and ask
		// key.
		GameObject friendRow = Row<FBFriendRow>("friend_row");
		B.S("b_box", friendRow, 1.8f, 0, -0.01f, "checkbox");
		B.S("b_checkbox_on", friendRow, 1.8f, 0, -0.02f, null, false);
		B.Btn("b_send", friendRow, 2.8f, 0, 0.8f, 0.6f);
		B.S("coins", friendRow, 0.9f, 0, -0.01f);
		B.S("coins_check", friendRow, 0.9f, 0, -0.02f);
		GameObject topRow = Row<FBFriendTopRow>("friend_top_row");
		B.T("scores", topRow, 0, -0.3f);
		B.T("number", topRow, -0.4f, 0.3f);
		B.S("b_box", topRow, 0.4f, 0.3f, -0.01f, "fb_heart");
		GameObject topInvite = Row<FBFriendTopRowInvite>("friend_top_row_invite");
		B.S("b_box", topInvite, 0.4f, 0.3f, -0.01f, "b_uncheck");
		// the top rows stand 2 units apart
		topRow.GetComponent<BoxCollider>().size = topInvite.GetComponent<BoxCollider>().size = new Vector3(1.8f, 1.6f, 0.1f);

		// Only topOn gets row prefabs and a b_share button; topPermissionOff passes false and null
		// rows, so it has just b_connect and b_invite.
		topOn = TopList("toplist_on", true, topRow, topInvite);
		topPermissionOff = TopList("toplist_permission_off", false, null, null);
		levelPortrait = B.P("friend_level_portrait", 0, 0, -0.4f);
		B.Spr(levelPortrait, "portrait_friend");
		levelPortrait.AddComponent<FBFriendTopLevelPortrait>();
		B.O("portrait", levelPortrait).AddComponent<MeshRenderer>();
		B.O("camera_50", levelPortrait).SetActive(false);

		invite = Win<FBMenuInviteFriends>("FBMenuInviteFriends");
		invite.GetComponent<FBMenuInviteFriends>().friendRow = friendRow;
		Pick(invite);
		B.T("text2_en", invite, 0, 2.8f, "Invite friends and earn coins");
		// The Russian text is built inactive at the same place, so only text2_en starts active.
		B.T("text2_ru", invite, 0, 2.8f, "Пригласи друзей и получи монеты").SetActive(false);
		B.T("earned_count", invite, 2, 3.4f);
		// Three random portraits at x -1, 0 and 1 (from -2 + i), level with earned_count at y 3.4.
		for (int i = 1; i <= 3; i++)
		{
			GameObject p = B.O("random_portrait" + i, invite, -2 + i, 3.4f, -0.1f);
			p.AddComponent<PortraitRandom>();
			B.O("portrait", p).AddComponent<MeshRenderer>();
			B.S("portrait_default", p, 0, 0, -0.01f);
		}
		sendLives = Win<FBMenuSendLives>("FBMenuSendLives");
		sendLives.GetComponent<FBMenuSendLives>().friendRow = friendRow;
		Pick(sendLives);
		askFriends = Win<FBMenuAskFriends>("FBMenuAskFriends");
		askFriends.GetComponent<FBMenuAskFriends>().friendRow = friendRow;
		Pick(askFriends);
		askKey = Win<FBMenuAskKeyFriends>("FBMenuAskKeyFriends");
		askKey.GetComponent<FBMenuAskKeyFriends>().friendRow = friendRow;
		Pick(askKey);

		// The mail window builds its own rows_pivot like Pick's, but its bottom row holds
		// b_acceptall and b_invitefriends instead of select-all and send.
		mail = Win<FBMenuMail>("FBMenuMail");
		FBMenuMail fm = mail.GetComponent<FBMenuMail>();
		// Four message row prefabs, each a Row of FBMessageRow plus a heart at x 1.8, where
		// friend_row has its checkbox.
		fm.messageAskRow = Message("message_ask_row");
		fm.messageSendRow = Message("message_send_row");
		fm.messageAskKeyRow = Message("message_ask_key_row");
		fm.messageSendKeyRow = Message("message_send_key_row");
		B.Btn("b_acceptall", mail, -1.2f, -3.4f, 2.2f, 0.9f);
		B.Btn("b_invitefriends", mail, 1.2f, -3.4f, 2.2f, 0.9f);
		B.O("rows_pivot", mail, 0, 0, -0.1f).transform.localScale = new Vector3(0.5f, 0.5f, 1);

		inviteOff = Off<FBMenuInviteFriendsOff>("FBMenuInviteFriendsOff");
		sendLivesOff = Off<FBMenuSendLivesOff>("FBMenuSendLivesOff");
		mailOff = Off<FBMenuMailOff>("FBMenuMailOff");
		askKeyOff = Off<FBMenuAskKeyFriendsOff>("FBMenuAskKeyFriendsOff");
		permissionsOff = Off<FBMenuPermissionsFriendsOff>("FBMenuPermissionsFriendsOff");

		// These four status windows sit at z -8, nearer than the -6 of Win's windows. They are
		// built with Windows.W directly, so none gets b_close; connected and disconnected offer
		// only b_ok.
		connecting = Windows.W<FBMenuConnecting>("FBMenuConnecting", -8);
		B.T("text", connecting, 0, 0, "Connecting...");
		connected = Windows.W<FBMenuConnected>("FBMenuConnected", -8);
		B.Btn("b_ok", connected, 0, -1.5f, 2.4f, 1, -0.1f, "b_ok");
		disconnected = Windows.W<FBMenuDisconnected>("FBMenuDisconnected", -8);
		B.Btn("b_ok", disconnected, 0, -1.5f, 2.4f, 1, -0.1f, "b_ok");
		loading = Windows.W<MenuLoading>("MenuLoading", -8);
		B.S("back", loading, 0, 0, -0.05f, "loading");
	}

	static GameObject Win<T>(string name) where T : Component
	{
		// Every social window except the four status ones comes from here, at depth -6 with the
		// standard b_close.
		GameObject w = Windows.W<T>(name, -6);
		Windows.Close(w);
		return w;
	}

	/// <summary>A signed-out window: close, and connect to the social network menu.</summary>
	static GameObject Off<T>(string name) where T : Component
	{
		GameObject w = Win<T>(name);
		// b_connect sits at (0, -1.5), well below the corner close button Win already added.
		B.Btn("b_connect", w, 0, -1.5f, 2.4f, 1);
		return w;
	}

	/// <summary>Select-all with its check, send, and the pivot the friend rows go under.</summary>
	static void Pick(GameObject w)
	{
		B.S("b_checkbox_on", B.Btn("b_select_all", w, -1.6f, -3.4f, 1.2f, 0.9f), 0, 0, -0.01f, null, false);
		B.Btn("b_send", w, 1.2f, -3.4f, 2.2f, 0.9f);
		// Rows put under rows_pivot are drawn at half size in x and y.
		B.O("rows_pivot", w, 0, 0, -0.1f).transform.localScale = new Vector3(0.5f, 0.5f, 1);
	}

	/// <summary>A tappable row with a friend's portrait, name and the portrait's fallback camera_50.</summary>
	static GameObject Row<T>(string name) where T : Component
	{
		GameObject r = B.P(name);
		B.Spr(r, "row_back");
		B.Box(r, 5, 1.6f);
		r.AddComponent<T>();
		B.O("portrait", r, -2, 0, -0.01f).AddComponent<MeshRenderer>();
		B.T("name", r, -0.6f, 0.3f);
		// camera_50 sits at the portrait's x -2 but starts inactive.
		B.O("camera_50", r, -2, 0).SetActive(false);
		return r;
	}

	static GameObject Message(string name)
	{
		GameObject r = Row<FBMessageRow>(name);
		B.S("bb_heart", r, 1.8f, 0, -0.01f, "fb_heart");
		return r;
	}

	static GameObject TopList(string name, bool on, GameObject row, GameObject rowInvite)
	{
		GameObject t = B.P(name);
		FBMenuTopList tl = t.AddComponent<FBMenuTopList>();
		tl.listOn = on;
		tl.friendTopRow = row;
		tl.friendTopRowInvite = rowInvite;
		// The buttons sit at x -1.2, 0 and 1.2 on one line at y -0.8; b_share takes the right slot
		// only when on is true.
		B.Btn("b_connect", t, -1.2f, -0.8f, 2, 0.6f);
		B.Btn("b_invite", t, 0, -0.8f, 2, 0.6f);
		if (on)
			B.Btn("b_share", t, 1.2f, -0.8f, 2, 0.6f);
		return t;
	}

	public static void Wire(InterfaceController ic)
	{
		// Only references are copied; called before Build, this leaves every field below null.
		// Windows.Wire calls it as its last step.
		ic.fbInviteFriendsMenu = invite;
		ic.fbInviteFriendsOffMenu = inviteOff;
		ic.fbSendLivesMenu = sendLives;
		ic.fbSendLivesOffMenu = sendLivesOff;
		ic.fbMailMenu = mail;
		ic.fbMailOffMenu = mailOff;
		ic.fbPermissionsOffMenu = permissionsOff;
		ic.fbAskFriendsMenu = askFriends;
		ic.fbAskKeyFriendsMenu = askKey;
		ic.fbAskKeyFriendsOffMenu = askKeyOff;
		ic.fbConnectingMenu = connecting;
		ic.fbConnectedMenu = connected;
		ic.fbDisconnectedMenu = disconnected;
		ic.loadingMenu = loading;
		ic.friendLevelPortrait = levelPortrait;
	}
}
