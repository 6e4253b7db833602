/*
 * Signs in to Facebook and VK with test accounts set on FB.Account and VK.VKApi.Account, then
 * checks what the game does with them. Covered are the saved social state, friends' server scores
 * in level details and as portraits on the map, and app requests to chosen friends. Mail that adds
 * a life or a location key, and a won level's score sent to the server, are checked too. On
 * Facebook, requests appear in the account's sent list. On VK they appear as "VK: request" log
 * lines.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>Facebook and VK sign-in, the friends top list with the server's scores, friends on the
/// map, requests, mail, score upload.</summary>
public class PlaySocial : PlayTest
{
	/// <summary>In the social window: net_connect (fb, vk) signs in to net, shown by net_disconnect
	/// and stored as state, connected checks more while signed in; then net_disconnect signs out.</summary>
	static void SignInAndOut(string net, Func<bool> signedIn, SocNet sn, int state, Action connected = null)
	{
		Tap(net + "_connect");
		// Signing in opens FBMenuConnected, sets Base.SocialNet and the saved state (1 for
		// Facebook, 2 for VK in the callers) and swaps in the disconnect button.
		Assert.True(Opened("FBMenuConnected"));
		Assert.True(signedIn());
		Assert.Equal(sn, Base.SocialNet);
		Assert.Equal(state, Data.GetSocNetState());
		Assert.NotNull(Obj(net + "_disconnect"));
		connected?.Invoke();
		Tap("b_ok");
		Tap(net + "_disconnect");
		// Signing out resets the net to None and the state to 0.
		Assert.True(Opened("FBMenuDisconnected"));
		Assert.False(signedIn());
		Assert.Equal(SocNet.None, Base.SocialNet);
		Assert.Equal(0, Data.GetSocNetState());
	}

	[Fact]
	public void FacebookSignInFromTheSocialWindowAndSignOut()
	{
		Start();
		Run("tap b_connect");
		Assert.True(Opened("MenuSocialNetwork"));
		Tap("fb_connect");
		// Without an account the Facebook sign-in fails and saves nothing; setting FB.Account lets
		// the next try succeed.
		Assert.False(FB.IsLoggedIn);
		Assert.Equal(0, Data.GetSocNetState());
		FB.Account = Account();
		// While signed in, fb_connect is hidden; after sign-out it is back.
		SignInAndOut("fb", () => FB.IsLoggedIn, SocNet.Facebook, 1, () => Assert.Null(Obj("fb_connect")));
		Assert.NotNull(Obj("fb_connect"));
	}

	[Fact]
	public void VKSignInFromTheSocialWindowAndSignOut()
	{
		Start();
		VK.VKApi.Account = new VK.VKAccount { id = "700", name = "Ivan Petrov", photo = "" };
		Run("tap b_connect");
		Assert.True(Opened("MenuSocialNetwork"));
		// b_vk picks VK in the social window so that vk_connect shows.
		Tap("b_vk");
		SignInAndOut("vk", () => Base.isVKLoggedIn, SocNet.Vkontakte, 2);
		Tap("b_ok");
		Assert.NotNull(Obj("fb_connect"));
		Tap("b_vk"); // Facebook is drawn as chosen again, so VK can be chosen
		Assert.NotNull(Obj("vk_connect"));
	}

	[Fact]
	public void LevelDetailsShowTheFriendsTopListWithTheServersScores()
	{
		SignedIn(3, "100", () => { Server("2,1,101,3,2500"); Server("2,1,103,3,3100"); });
		Assert.True(FB.IsLoggedIn);
		Tap("level3");
		Assert.True(Opened("MenuLevelDetails"));
		List<string> rows = null;
		// Rows come from the server after the window opens, so the test waits until the 3100 score
		// is listed.
		Assert.True(Until(() => (rows = All<FBFriendTopRow>().ConvertAll(r => Text("name", r.gameObject) + " " + Text("scores", r.gameObject))).Exists(r => r.Contains("3100")), 3, true));
		Assert.Contains(rows, r => r.Contains("Carla") && r.Contains("3100"));
		Assert.Contains(rows, r => r.Contains("Anna") && r.Contains("2500"));
		Assert.DoesNotContain(rows, r => r.Contains("Boris"));
		// Firing the update again must not duplicate rows: both the rows and Base.topfriendId keep
		// their count.
		Base.sendMessageToObject("InterfaceController", "GetTopListFriens"); // the top list's update event
		Until(() => false, 1, true);
		Assert.Equal(rows.Count, All<FBFriendTopRow>().Count);
		Assert.Equal(rows.Count, Base.topfriendId.Count);
	}

	[Fact]
	public void FriendsPortraitsStandOnTheMapAtTheirLevels()
	{
		SignedIn(1, "100", () => { Server("2,1,102,1,1800"); Server("2,1,102,2,1900"); });
		Assert.True(Until(() => All<FBFriendTopLevelPortrait>().Count > 0, 5, true));
		// With these server lines, friend 102's portrait gets level "3" and stands within a unit
		// vertically of level3's button.
		FBFriendTopLevelPortrait p = All<FBFriendTopLevelPortrait>().Find(x => Base.topfriendLevelId[x.numRow] == "102");
		Assert.NotNull(p);
		Assert.Equal("3", Base.topfriendLevel[p.numRow]);
		Assert.True(Mathf.Abs(p.transform.position.y - Obj("level3").transform.position.y) < 1);
	}

	[Fact]
	public void InviteSendLivesAndAskLivesSendAppRequestsToTheTickedFriends()
	{
		FBAccount a = SignedIn(1, "100", () => AddLives(-2));
		Tap("b_invitefriends");
		Assert.True(Opened("FBMenuInviteFriends"));
		Assert.Equal(2, All<FBFriendRow>().Count);
		All<FBFriendRow>().ForEach(r => TapAt(r.gameObject));
		TapIn("FBMenuInviteFriends", "b_send");
		// The invite goes to both ticked friends in one request with no data.
		Assert.Contains(a.sent, r => r.to.Contains("201") && r.to.Contains("202") && string.IsNullOrEmpty(r.data));
		Until(() => Obj("FBMenuInviteFriends") == null && Phase(Phases.WaitUser), 2);
		Tap("b_sendlives");
		Assert.True(Opened("FBMenuSendLives"));
		Assert.Equal(3, All<FBFriendRow>().Count);
		TapIn("FBMenuSendLives", "b_select_all");
		TapIn("FBMenuSendLives", "b_send");
		// Send-lives goes to all three friends with data "1"; ask-lives below carries "0".
		Assert.Contains(a.sent, r => r.to.Count == 3 && r.data == "1");
		// Until's result is not asserted; it only waits for the window to close.
		Until(() => Obj("FBMenuSendLives") == null && Phase(Phases.WaitUser), 2);
		Tap("b_map_plus_lives");
		Assert.True(Opened("MenuEnergy"));
		Tap("fb_b_askfriends");
		Assert.True(Opened("FBMenuAskFriends"));
		All<FBFriendRow>().ForEach(r => TapAt(r.gameObject));
		TapIn("FBMenuAskFriends", "b_send");
		Assert.Contains(a.sent, r => r.to.Count == 3 && r.data == "0");
	}

	/// <summary>On VK each friend row has its own send: in the invite, send-lives and ask-lives windows it
	/// sends that window's request to the row's friend alone, once.</summary>
	[Fact]
	public void OnVKARowsSendSendsItsWindowsRequestToThatFriendOnce()
	{
		Map(1, 1, () =>
		{
			// The VK account and its two friends are set, and the sign-in is run as script taps,
			// inside the map's setup.
			VK.VKApi.Account = new VK.VKAccount { id = "700", name = "Ivan Petrov", friends = { new VK.VKUser { id = "701", name = "Olga Smirnova" }, new VK.VKUser { id = "702", name = "Pavel Orlov" } } };
			AddLives(-2);
			Run("tap b_connect", "wait 1", "tap b_vk", "tap vk_connect", "wait 1", "tap b_ok", "wait 1");
		});
		Assert.True(Base.isVKLoggedIn);
		// Each entry holds the button, the window it opens and the request text expected in the
		// log.
		foreach (string[] w in new[] {
			new[] { "b_invitefriends", "FBMenuInviteFriends", "\"Join to " + Base.nameGame_en + " adventures with me\"" },
			new[] { "b_sendlives", "FBMenuSendLives", "\"I send you a life\" data 1" },
			new[] { "fb_b_askfriends", "FBMenuAskFriends", "\"Please send me a life\" data 0" } })
		{
			if (w[0] == "fb_b_askfriends")
			{
				Tap("b_map_plus_lives");
				Assert.True(Opened("MenuEnergy"));
			}
			Tap(w[0]);
			Assert.True(Opened(w[1]));
			foreach (string id in new[] { "701", "702" })
			{
				// Each friend's row is found by its id in Base.friendId. One tap must log exactly
				// one request to that friend, and a second tap logs none.
				GameObject send = Base.getChildObjectByName(All<FBFriendRow>().Find(r => Base.friendId[r.numRow] == id).gameObject, "b_send");
				Assert.Equal(new[] { "VK: request to " + id + " " + w[2] }, Array.FindAll(TapAt(send).Split('\n'), l => l.StartsWith("VK: request")));
				Assert.DoesNotContain("VK: request", TapAt(send));
			}
			TapIn(w[1], "b_close");
			Assert.True(Until(() => Obj(w[1]) == null && Phase(Phases.WaitUser), 2));
		}
	}

	[Fact]
	public void MailListsTheLifeRequestAndAcceptingItAddsALife()
	{
		FBAccount a = SignedIn(1, "100", () => AddLives(-2));
		// One waiting request shows in mail_text. Accepting it adds a life, 5 - 2 + 1 = 4, and
		// removes it from the account.
		Assert.True(Until(() => Text("mail_text") == "1", 2));
		Tap("b_mail");
		Assert.True(Opened("FBMenuMail"));
		Assert.Single(All<FBMessageRow>());
		Tap("b_acceptall");
		Assert.True(Until(() => Obj("FBMenuMail") == null, 2));
		Assert.Equal(4, Lives);
		Assert.Empty(a.apprequests);
		Assert.True(Until(() => Text("mail_text") != "1", 2));
	}

	[Fact]
	public void AKeyFromAFriendInTheMailFillsALocationKey()
	{
		SignedIn(15, "100", () =>
		{
			Data.SetLocation(1, "true", Ago(1), "0", "0", "0", d => { });
			// The first request's data becomes "3,1"; accepting it leaves key1 at 101 and key2 at
			// 0.
			FB.Account.apprequests[0].data = "3,1";
		});
		Tap("b_mail");
		Assert.True(Opened("FBMenuMail"));
		Tap("b_acceptall");
		Assert.True(Until(() => Obj("FBMenuMail") == null, 2));
		string key = null;
		Data.GetLocation(1, d => key = d.location_key1 + "," + d.location_key2);
		Assert.Equal("101,0", key);
	}

	[Fact]
	public void CompletingALevelSignedInStoresTheScoreOnTheServer()
	{
		Start();
		FB.Account = Account("300");
		// With an FB account set and state 1 saved, starting the game signs in to Facebook.
		Data.SetSocNetState(1);
		Run("tap b_play");
		Assert.True(Until(() => Ready()));
		Assert.True(FB.IsLoggedIn);
		PlayOut(1);
		Assert.True(Opened("MenuComplete", 10));
		int score = Data.GetScorePref(1);
		Assert.True(score > 0);
		// The server query is repeated until it returns the level's stored score.
		Assert.True(Until(() => Server("5,1,1,300,301").Contains(score.ToString()), 3, true));
	}
}
