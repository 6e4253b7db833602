// Stands in for VK (VKontakte) sign-in and the VK calls the game makes: login, logout, the friends list, a wall post and a request to a friend, on a small local account.
using System;
using System.Collections.Generic;

namespace VK
{
	public class VKUser { public string id; public string name; public string photo; }

	// The local account (JSON with these lower-case names): the user and the friends who play.
	public class VKAccount
	{
		public string id;
		public string name;
		public string photo;
		public List<VKUser> friends = new List<VKUser>();
	}

	public static class VKApi
	{
		static VKAccount account;
		static bool accountSet;

		// The account that signs in: the JSON file named by VK_ACCOUNT, unless a test set one (null: none, login is cancelled).
		public static VKAccount Account
		{
			get { if (!accountSet) { accountSet = true; account = Facebook.Unity.AccountFile.Read<VKAccount>("VK_ACCOUNT", "VK"); } return account; }
			set { accountSet = true; account = value; UserId = null; AuthKey = null; }
		}

		public static bool IsLoggedIn { get { return UserId != null; } }
		public static string UserId { get; private set; }
		public static string AuthKey { get; private set; }

		// Signs in the account; false (cancelled) when there is none.
		public static void Login(Action<bool> callback)
		{
			VKAccount a = Account;
			if (a == null) Console.WriteLine("VK: login (no account): cancelled");
			else
			{
				UserId = a.id;
				AuthKey = Guid.NewGuid().ToString("N");
				Console.WriteLine("VK: logged in as " + a.name + " (" + a.id + ")");
			}
			callback(a != null);
		}

		public static void Logout()
		{
			if (UserId != null) Console.WriteLine("VK: logged out");
			UserId = null;
			AuthKey = null;
		}

		// The signed-in user's friends (none when signed out).
		public static void GetFriends(Action<List<VKUser>> callback)
		{
			callback(IsLoggedIn ? new List<VKUser>(Account.friends) : new List<VKUser>());
		}

		// Posts to the user's wall; false when signed out.
		public static void WallPost(string message, Action<bool> callback)
		{
			if (IsLoggedIn) Console.WriteLine("VK: wall post \"" + message + "\"");
			else Console.WriteLine("VK: wall post while signed out: refused");
			callback(IsLoggedIn);
		}

		// Sends a request (message and data, as the game's app requests) to one friend; refused when signed out.
		public static void SendRequest(string to, string message, string data)
		{
			if (IsLoggedIn) Console.WriteLine("VK: request to " + to + " \"" + message + "\"" + (data != null ? " data " + data : ""));
			else Console.WriteLine("VK: request while signed out: refused");
		}
	}
}
