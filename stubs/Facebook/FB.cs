// Stands in for the Facebook SDK for Unity (Facebook.Unity: FB, AccessToken, results): sign-in, Graph calls, app requests, share and app events on a small local account.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public enum HttpMethod { GET, DELETE }

	public interface IResult { string Error { get; } string RawResult { get; } }
	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { }
	public interface IAppRequestResult : IResult { }
	public interface IShareResult : IResult { }

	class FBResult : ILoginResult, IGraphResult, IAppRequestResult, IShareResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
		internal AccessToken(string token, string userId, IEnumerable<string> permissions) { TokenString = token; UserId = userId; Permissions = permissions.ToList(); }
	}

	// The local account (JSON with these lower-case names): the user, friends who play, friends to invite,
	// the permissions the user grants when asked, app requests received; sent requests are recorded here.
	public class FBUser { public string id; public string name; }
	public class FBAppRequest { public string id; public FBUser from; public List<string> to; public string message; public string data; }
	public class FBAccount
	{
		public string id;
		public string name;
		public List<string> permissions = new List<string>();
		public List<FBUser> friends = new List<FBUser>();
		public List<FBUser> invitable = new List<FBUser>();
		public List<FBAppRequest> apprequests = new List<FBAppRequest>();
		public List<FBAppRequest> sent = new List<FBAppRequest>();
	}

	// The local account of a sign-in stand-in (FB, VK): the JSON file named by the environment variable, or null.
	internal static class AccountFile
	{
		internal static T Read<T>(string variable, string who) where T : class
		{
			string file = Environment.GetEnvironmentVariable(variable);
			if (string.IsNullOrEmpty(file)) return null;
			try { return JsonSerializer.Deserialize<T>(File.ReadAllText(file), new JsonSerializerOptions { IncludeFields = true }); }
			catch (Exception e) { Console.Error.WriteLine(who + ": cannot read account " + file + ": " + e.Message); return null; }
		}
	}

	public static class FB
	{
		static FBAccount account;
		static bool accountSet;
		static long lastId = 1000;

		// The account that signs in: the JSON file named by FB_ACCOUNT, unless a test set one (null: none, login is cancelled).
		public static FBAccount Account
		{
			get { if (!accountSet) { accountSet = true; account = AccountFile.Read<FBAccount>("FB_ACCOUNT", "FB"); } return account; }
			set { accountSet = true; account = value; }
		}

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return IsInitialized && AccessToken.CurrentAccessToken != null; } }

		static void Print(string s) { Console.WriteLine("FB: " + s); }
		static FBResult Ok(object o) { return new FBResult { RawResult = Json.Serialize(o) }; }
		static FBResult Fail(string error) { Print("error: " + error); return new FBResult { Error = error, RawResult = Json.Serialize(new Dictionary<string, object> { { "error", error } }) }; }
		static FBResult Cancel(string why) { Print(why + ": cancelled"); return new FBResult { RawResult = "{\"cancelled\":true}" }; }
		static Dictionary<string, object> User(FBUser u) { return new Dictionary<string, object> { { "id", u.id }, { "name", u.name } }; }
		static Dictionary<string, object> Data(IEnumerable<object> items) { return new Dictionary<string, object> { { "data", items.ToList() } }; }
		static string NewId() { return (++lastId).ToString(); }

		/// <summary>
		/// This stub sets IsInitialized and calls onInitComplete before returning, without any app
		/// settings or network. The real SDK finishes initialising the platform first and then
		/// calls back.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null)
		{
			if (!IsInitialized) Print("initialized");
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		/// <summary>
		/// The real SDK shows Facebook's login dialog. Here no dialog appears: each requested
		/// permission is granted only if the local account lists it, and otherwise it is reported
		/// as declined. Permissions already granted to the same user are kept. For example, if the
		/// account lists user_friends and the call asks for user_friends and email, the grant is
		/// public_profile,user_friends and email is declined.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			FBResult r;
			FBAccount a = Account;
			if (!IsInitialized) r = Fail("FB.Init() has not been called");
			else if (a == null) r = Cancel("login (no account)");
			else
			{
				AccessToken old = AccessToken.CurrentAccessToken;
				var granted = new List<string> { "public_profile" };
				if (old != null && old.UserId == a.id) granted = granted.Union(old.Permissions).ToList();
				var declined = new List<string>();
				foreach (string p in permissions ?? new string[0])
				{
					if (a.permissions.Contains(p)) { if (!granted.Contains(p)) granted.Add(p); }
					else if (!granted.Contains(p) && !declined.Contains(p)) declined.Add(p);
				}
				var token = new AccessToken("EAA" + Guid.NewGuid().ToString("N"), a.id, granted);
				AccessToken.CurrentAccessToken = token;
				Print("logged in as " + a.name + " (" + a.id + "), granted " + string.Join(",", granted) + (declined.Count > 0 ? ", declined " + string.Join(",", declined) : ""));
				r = Ok(new Dictionary<string, object> { { "access_token", token.TokenString }, { "user_id", a.id } });
			}
			if (callback != null) callback(r);
		}

		public static void LogOut()
		{
			if (AccessToken.CurrentAccessToken != null) Print("logged out");
			AccessToken.CurrentAccessToken = null;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
		{
			FBResult r = Graph(query, method);
			if (callback != null) callback(r);
		}

		static FBResult GraphError(string message, string type, int code)
		{
			Print("graph error: " + message);
			var e = new Dictionary<string, object> { { "message", message }, { "type", type }, { "code", code } };
			return new FBResult { Error = message, RawResult = Json.Serialize(new Dictionary<string, object> { { "error", e } }) };
		}

		static FBResult Graph(string query, HttpMethod method)
		{
			if (!IsInitialized) return Fail("FB.Init() has not been called");
			FBAccount a = Account;
			AccessToken t = AccessToken.CurrentAccessToken;
			if (t == null || a == null || a.id != t.UserId) return GraphError("An active access token must be used to query information about the current user.", "OAuthException", 2500);
			string me = a.id;
			// Anything after "?" is dropped, so fields, limit and paging arguments are ignored.
			string[] seg = query.Split('?')[0].Trim('/').Split('/');
			if (seg[0] == "me") seg[0] = me;
			bool friendsOk = t.Permissions.Contains("user_friends");
			// The real FB.API passes any path to the Graph API. This stub answers only GET
			// me/friends, me/invitable_friends and me/apprequests, plus DELETE of one received
			// request. Every other query returns a GraphMethodException error with code 100.
			if (method == HttpMethod.GET && seg.Length == 2 && seg[0] == me)
			{
				switch (seg[1])
				{
					case "friends":
						return Ok(Data(friendsOk ? a.friends.Select(User) : new Dictionary<string, object>[0]));
					case "invitable_friends":
						return Ok(Data(friendsOk ? a.invitable.Select(User) : new Dictionary<string, object>[0]));
					case "apprequests":
						return Ok(Data(a.apprequests.Select(q =>
						{
							var o = new Dictionary<string, object> { { "id", q.id + "_" + me }, { "from", User(q.from) }, { "to", User(new FBUser { id = me, name = a.name }) }, { "message", q.message } };
							if (q.data != null) o["data"] = q.data;
							return o;
						})));
				}
			}
			if (method == HttpMethod.DELETE && seg.Length == 1)
			{
				// A received request can be deleted by its bare id or by the "id_userid" form that
				// the apprequests list returns.
				FBAppRequest q = a.apprequests.FirstOrDefault(x => x.id == seg[0] || x.id + "_" + me == seg[0]);
				if (q != null)
				{
					a.apprequests.Remove(q);
					Print("deleted app request " + q.id + " from " + q.from.name);
					return Ok(new Dictionary<string, object> { { "success", true } });
				}
			}
			return GraphError("Unsupported " + method + " request: /" + string.Join("/", seg), "GraphMethodException", 100);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			FBResult r;
			FBAccount a = Account;
			List<string> ids = (to ?? new string[0]).ToList();
			// Each recipient must be among the account's friends or invitable friends; the first
			// id that is not makes the request fail.
			string unknown = a == null ? null : ids.FirstOrDefault(id => !a.friends.Concat(a.invitable).Any(f => f.id == id));
			if (!IsInitialized) r = Fail("FB.Init() has not been called");
			else if (a == null) r = Cancel("app request (no account)");
			else if (!IsLoggedIn) r = Fail("app request: not logged in");
			else if (ids.Count == 0) r = Cancel("app request with no recipients (no friend selector here)");
			else if (unknown != null) r = Fail("app request: " + unknown + " is not a friend");
			else if (string.IsNullOrEmpty(message)) r = Fail("app request: message is empty");
			else
			{
				var q = new FBAppRequest { id = NewId(), from = new FBUser { id = a.id, name = a.name }, to = ids, message = message, data = data };
				a.sent.Add(q);
				Print("app request " + q.id + " to " + string.Join(",", ids) + ": \"" + message + "\"" + (string.IsNullOrEmpty(data) ? "" : " data=" + data));
				r = Ok(new Dictionary<string, object> { { "request", q.id }, { "to", string.Join(",", ids) } });
			}
			if (callback != null) callback(r);
		}

		/// <summary>
		/// The real SDK opens a share dialog. This stub immediately reports a post whose id is the
		/// account id followed by a new counter value.
		/// </summary>
		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			string what = "link " + contentURL + " \"" + contentTitle + "\" " + contentDescription;
			FBResult r;
			FBAccount a = Account;
			if (!IsInitialized) r = Fail("FB.Init() has not been called");
			else if (a == null) r = Cancel("share (no account)");
			else
			{
				string id = a.id + "_" + NewId();
				Print("shared " + what + " as post " + id);
				r = Ok(new Dictionary<string, object> { { "postId", id } });
			}
			if (callback != null) callback(r);
		}

		public static void ActivateApp()
		{
			if (!IsInitialized) { Fail("ActivateApp before FB.Init()"); return; }
			Print("app activated");
		}

		/// <summary>
		/// The real SDK sends app events to Facebook; this stub only prints them.
		/// </summary>
		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			if (!IsInitialized) { Fail("LogAppEvent before FB.Init()"); return; }
			Print("app event " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + (parameters != null ? " " + Json.Serialize(parameters) : ""));
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			if (!IsInitialized) { Fail("LogPurchase before FB.Init()"); return; }
			Print("purchase " + logPurchase + " " + currency + (parameters != null ? " " + Json.Serialize(parameters) : ""));
		}
	}
}
