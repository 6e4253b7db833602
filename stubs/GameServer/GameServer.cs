// Stands in for the game's back-end server (Base.APIurl): an HTTP listener on 127.0.0.1 doing the paramstr operations in memory, replying {"resp":"..."}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

public static class GameServer
{
	static HttpListener listener;
	static string url;
	static readonly object gate = new object();
	static readonly Dictionary<string, int> scores = new Dictionary<string, int>();      // game,user,level -> best score
	static readonly Dictionary<string, int> coins = new Dictionary<string, int>();       // game,user -> coins
	static readonly Dictionary<string, string> boosters = new Dictionary<string, string>(); // game,user,booster -> "count,date"
	static readonly Dictionary<string, string> locations = new Dictionary<string, string>(); // game,user,location -> "active,date,key1,key2,key3"
	// The games list served at a path ending in "ar" (Base.APIurlar): rows of MenuGames' keys plus "id"; set by the host.
	public static readonly List<Dictionary<string, string>> Games = new List<Dictionary<string, string>>();

	// Starts the listener on a free port (once; a second call returns the same URL) with empty storage; returns http://127.0.0.1:<port>/.
	public static string Start()
	{
		lock (gate)
		{
			if (listener != null) return url;
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			url = "http://127.0.0.1:" + port + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			scores.Clear(); coins.Clear(); boosters.Clear(); locations.Clear();
			HttpListener l = listener;
			new Thread(() => Serve(l)) { IsBackground = true }.Start();
			return url;
		}
	}

	public static void Stop()
	{
		lock (gate)
		{
			if (listener == null) return;
			listener.Close();
			listener = null;
		}
	}

	static void Serve(HttpListener l)
	{
		while (true)
		{
			HttpListenerContext c;
			try { c = l.GetContext(); } catch { return; }
			string par = null, resp = null;
			try
			{
				string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
				par = Param(body, c.Request.ContentType ?? "");
				if (par != null) lock (gate) resp = c.Request.Url.AbsolutePath.EndsWith("ar") ? GamesOtherThan(par) : Op(par.Split(','));
			}
			catch (Exception e) { Console.Error.WriteLine("GameServer: " + par + ": " + e.Message); }
			Console.WriteLine("GameServer: " + par + " -> " + (resp ?? "bad request"));
			c.Response.StatusCode = resp == null ? 400 : 200;
			c.Response.ContentType = "application/json; charset=utf-8";
			byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new Dictionary<string, string> { { "resp", resp ?? "" } }));
			try { c.Response.OutputStream.Write(bytes, 0, bytes.Length); c.Response.Close(); } catch { }
		}
	}

	// The form field "paramstr" of a url-encoded or multipart body.
	static string Param(string body, string type)
	{
		if (type.Contains("multipart"))
		{
			int i = body.IndexOf("name=\"paramstr\"");
			if (i < 0) return null;
			i = body.IndexOf("\r\n\r\n", i) + 4;
			return body.Substring(i, body.IndexOf("\r\n--", i) - i);
		}
		foreach (string kv in body.Split('&'))
		{
			int i = kv.IndexOf('=');
			if (i > 0 && Unescape(kv.Substring(0, i)) == "paramstr") return Unescape(kv.Substring(i + 1));
		}
		return null;
	}

	// paramstr = the asking game's id: {"rows":[...]} of the other games.
	static string GamesOtherThan(string game)
	{
		return JsonSerializer.Serialize(new Dictionary<string, object> { { "rows", Games.Where(g => g["id"] != game).ToList() } });
	}

	static string Unescape(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

	static int Score(string game, string user, string level)
	{
		int s;
		scores.TryGetValue(game + "," + user + "," + level, out s);
		return s;
	}

	// p = op, game, then the op's arguments; returns the reply's resp, null for an unknown op.
	static string Op(string[] p)
	{
		string game = p[1], key = game + "," + p[2];
		int n;
		string s;
		switch (p[0])
		{
			case "2": // 2,game,user,level,score: keep the best score
				if (int.Parse(p[4]) > Score(game, p[2], p[3])) scores[key + "," + p[3]] = int.Parse(p[4]);
				return "true";
			case "3": // 3,game,user,level
				return Score(game, p[2], p[3]).ToString();
			case "5": // 5,game,level,friend ids...,user: those with a score at the level, best first: ids, then scores
				string level = p[2];
				List<string> top = p.Skip(3).Where(id => id != "").Distinct()
					.Where(id => scores.ContainsKey(game + "," + id + "," + level))
					.OrderByDescending(id => Score(game, id, level)).ToList();
				return string.Join(",", top.Concat(top.Select(id => Score(game, id, level).ToString())));
			case "10": // 10,game,user: coins, 5 at first as in the game
				return (coins.TryGetValue(key, out n) ? n : 5).ToString();
			case "11": // 11,game,user,delta
				coins[key] = (coins.TryGetValue(key, out n) ? n : 5) + int.Parse(p[3]);
				return "true";
			case "16": // 16,game,user,booster,date: "count,date", 1 at first as in the game
				if (!boosters.TryGetValue(key + "," + p[3], out s)) boosters[key + "," + p[3]] = s = "1," + p[4];
				return s;
			case "17": // 17,game,user,booster,delta,date
				n = boosters.TryGetValue(key + "," + p[3], out s) ? int.Parse(s.Split(',')[0]) : 1;
				boosters[key + "," + p[3]] = (n + int.Parse(p[4])) + "," + p[5];
				return "true";
			case "21": // 21,game,user,location,active,date,key1,key2,key3
				locations[key + "," + p[3]] = string.Join(",", p.Skip(4).Take(5));
				return "true";
			case "22": // 22,game,user,location: "active,date,key1,key2,key3", or "" when never stored
				return locations.TryGetValue(key + "," + p[3], out s) ? s : "";
			case "25": // 25,game,user: best scores from level 1 up to the highest stored level
				string pre = key + ",";
				int max = scores.Keys.Where(k => k.StartsWith(pre)).Select(k => int.Parse(k.Substring(pre.Length))).DefaultIfEmpty(0).Max();
				return string.Join(",", Enumerable.Range(1, max).Select(l => Score(game, p[2], l.ToString()).ToString()));
		}
		return null;
	}
}
