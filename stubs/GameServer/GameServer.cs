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
			scores.Clear();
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
		string game = p[1];
		switch (p[0])
		{
			case "2": // 2,game,user,level,score: keep the best score
				if (int.Parse(p[4]) > Score(game, p[2], p[3])) scores[game + "," + p[2] + "," + p[3]] = int.Parse(p[4]);
				return "true";
			case "5": // 5,game,level,friend ids...,user: those with a score at the level, best first: ids, then scores
				string level = p[2];
				List<string> top = p.Skip(3).Where(id => id != "").Distinct()
					.Where(id => scores.ContainsKey(game + "," + id + "," + level))
					.OrderByDescending(id => Score(game, id, level)).ToList();
				return string.Join(",", top.Concat(top.Select(id => Score(game, id, level).ToString())));
		}
		return null;
	}
}
