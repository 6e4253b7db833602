using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// The engine host's part: settings from the environment, the scenes and prefabs, frames at a fixed
/// step and the player's commands (tap, tapat, drag, wait, show, pause, resume, quit). Usable
/// in-process: Start() once (again after Host.Reset()), then Run(command) returns what was printed.
/// </summary>
public static class Game
{
	public const float Step = 1f / 30f;
	static bool built;

	/// <summary>Reads GAME_DATA_DIR, GAME_SEED, GAME_API_URL, builds the prefabs and scenes once (and
	/// seeds the game server stand-in when it runs it), loads "Load" and runs a few frames; returns what was printed.</summary>
	public static string Start()
	{
		return Capture(() =>
		{
			string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
			if (string.IsNullOrEmpty(dir))
				dir = Path.Combine(Path.GetTempPath(), "game-data");
			Directory.CreateDirectory(dir);
			Application.persistentDataPath = dir;
			string seed = Environment.GetEnvironmentVariable("GAME_SEED");
			if (!string.IsNullOrEmpty(seed))
				UnityEngine.Random.InitState(int.Parse(seed));
			string api = Environment.GetEnvironmentVariable("GAME_API_URL");
			Base.APIurl = string.IsNullOrEmpty(api) ? GameServer.Start() + "api/gserv" : api;
			Base.APIurlar = Base.APIurl + "ar";
			if (GameServer.Games.Count == 0)
				GameServer.Games.AddRange(JsonSerializer.Deserialize<List<Dictionary<string, string>>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "games.json"))));
			Application.isMobilePlatform = true; // the phone the game is made for: touch input, ads
			Host.SetScreen(720, 1280);
			Host.RegisterSprites("atlas_menu02", "map_round_on", "map_round_off", "round_simple", "round_manual", "round_claw", "round_boss", "fb_heart_off");
			Host.RegisterSprites("atlas_menu01", "b_check");
			Host.RegisterSprites("atlas_animations", "chest_open");
			if (!built)
			{
				Prefabs.Build();
				Chips.Build();
				Levels.Build();
				Social.Build();
				MapLocations.Build();
				Windows.Build();
				Scenes.Register();
				built = true;
				if (string.IsNullOrEmpty(api))
				{
					Seed("FB_ACCOUNT", 1);
					Seed("VK_ACCOUNT", 3);
				}
			}
			// a new process starts from the game's initial state; so does a restart in-process
			Base.GamePhase = Phases.None;
			Base.SubGamePhase = SubPhases.None;
			Base.curRound = 0;
			Base.PhasesStack.Clear();
			Base.TasksPhasesQueue.Clear();
			Base.activateAdsPlace = 0;
			Base.isRateUs = false;
			SceneManager.LoadScene("Load");
			Frames(3);
		});
	}

	/// <summary>Posts to the game server stand-in the friends' own best scores, as their games would have
	/// (op 2 under the network's game id, 1 Facebook, 3 VK): "scores" of the account file named by the
	/// variable (friend id: scores of levels 1, 2...).</summary>
	static void Seed(string variable, int game)
	{
		string file = Environment.GetEnvironmentVariable(variable);
		if (string.IsNullOrEmpty(file) || !File.Exists(file))
			return;
		JsonElement scores;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
			using (HttpClient client = new HttpClient())
				if (doc.RootElement.TryGetProperty("scores", out scores))
					foreach (JsonProperty friend in scores.EnumerateObject())
					{
						int level = 0;
						foreach (JsonElement score in friend.Value.EnumerateArray())
						{
							string par = "2," + game + "," + friend.Name + "," + ++level + "," + score.GetInt32();
							client.PostAsync(Base.APIurl, new FormUrlEncodedContent(new Dictionary<string, string> { { "paramstr", par } })).Result.Dispose();
						}
					}
		}
		catch (Exception e)
		{
			Console.WriteLine("friends' scores of " + file + " not posted: " + e.Message);
		}
	}

	/// <summary>Runs one command line and a few settling frames; returns all that was printed.</summary>
	public static string Run(string line)
	{
		return Capture(() =>
		{
			string[] a = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0)
				return;
			switch (a[0])
			{
				case "tap":
					Tap(a.Length > 1 ? a[1] : "");
					break;
				case "tapat":
					Press(ScreenPoint(F(a[1]), F(a[2])));
					break;
				case "drag":
					Drag(ScreenPoint(F(a[1]), F(a[2])), ScreenPoint(F(a[3]), F(a[4])));
					break;
				case "wait":
					Frames((int)Math.Round(F(a[1]) / Step));
					break;
				case "show":
					Show(a.Length > 1 ? a[1] : null);
					return;
				case "pause":
					Host.Pause(true);
					break;
				case "resume":
					Host.Pause(false);
					break;
				case "quit":
					return;
				default:
					Console.WriteLine("unknown command: " + a[0]);
					return;
			}
			Frames(3);
		});
	}

	static string Capture(Action act)
	{
		TextWriter old = Console.Out;
		StringWriter sw = new StringWriter();
		Console.SetOut(sw);
		try
		{
			act();
		}
		catch (Exception e)
		{
			Console.WriteLine("error: " + e);
		}
		finally
		{
			Console.SetOut(old);
		}
		return sw.ToString();
	}

	static float F(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
			Host.Frame(Step);
	}

	static Vector3 ScreenPoint(float x, float y)
	{
		return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
	}

	/// <summary>Press and release at a screen position, two frames each.</summary>
	static void Press(Vector3 p)
	{
		Host.SetPointer(p, true);
		Frames(2);
		Host.SetPointer(p, false);
		Frames(2);
	}

	static void Drag(Vector3 p1, Vector3 p2)
	{
		Host.SetPointer(p1, true);
		Frames(1);
		for (int i = 1; i <= 6; i++)
		{
			Host.SetPointer(Vector3.Lerp(p1, p2, i / 6f), true);
			Frames(1);
		}
		Host.SetPointer(p2, false);
		Frames(2);
	}

	/// <summary>Taps the front-most active collider of an object named name (or parent/name), when
	/// it is on the screen.</summary>
	static void Tap(string name)
	{
		BoxCollider best = null;
		foreach (GameObject g in All())
		{
			BoxCollider c = g.GetComponent<BoxCollider>();
			if (Named(g, name) && c != null && c.enabled && g.activeInHierarchy &&
				(best == null || g.transform.position.z < best.transform.position.z))
				best = c;
		}
		if (best == null)
		{
			Console.WriteLine("nothing to tap named " + name);
			return;
		}
		Vector3 p = Camera.main.WorldToScreenPoint(best.transform.TransformPoint(best.center));
		if (p.x < 0 || p.y < 0 || p.x > Screen.width || p.y > Screen.height)
			Console.WriteLine(name + " is off the screen (drag to scroll)");
		else
			Press(p);
	}

	/// <summary>Whether g is named name, or its path ends with name when name has a "/" (parent/child).</summary>
	static bool Named(GameObject g, string name)
	{
		return name.Contains("/") ? ("/" + PathOf(g)).EndsWith("/" + name) : Name(g) == name;
	}

	static string Name(GameObject g)
	{
		return g.name.Replace("(Clone)", "");
	}

	/// <summary>Every object of the active scene, parents before children.</summary>
	static List<GameObject> All()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (GameObject r in SceneManager.GetActiveScene().GetRootGameObjects())
			Add(r, list);
		return list;
	}

	static void Add(GameObject g, List<GameObject> list)
	{
		list.Add(g);
		foreach (Transform t in g.transform)
			Add(t.gameObject, list);
	}

	/// <summary>What a visible object shows: its sprite (and its Animator's State when set, its Animation's
	/// playing clip) or its text, null when nothing shows or a sprite beside it in front covers its text.</summary>
	static string Looks(GameObject g)
	{
		if (!g.activeInHierarchy)
			return null;
		TextMeshPro tmp = g.GetComponent<TextMeshPro>();
		if (tmp != null)
			return tmp.enabled && !string.IsNullOrEmpty(tmp.text) && !Covered(g) ? "\"" + tmp.text + "\"" : null;
		TextMesh tm = g.GetComponent<TextMesh>();
		if (tm != null)
			return !string.IsNullOrEmpty(tm.text) ? "\"" + tm.text + "\"" : null;
		SpriteRenderer sr = g.GetComponent<SpriteRenderer>();
		Animator a = g.GetComponent<Animator>();
		if (sr != null && sr.enabled && sr.sprite != null && g.transform.lossyScale.x != 0)
			return "[" + sr.sprite.name + "]" + (a != null && a.GetInteger("State") != 0 ? " State=" + a.GetInteger("State") : "") + Clip(g);
		return null;
	}

	/// <summary>The clip that g's Animation plays, as "(clip)"; "" when none.</summary>
	static string Clip(GameObject g)
	{
		Animation an = g.GetComponent<Animation>();
		return an != null && an.playing != null ? "(" + an.playing + ")" : "";
	}

	/// <summary>Whether a visible sprite beside g (same parent, same place) is in front of it.</summary>
	static bool Covered(GameObject g)
	{
		if (g.transform.parent != null)
			foreach (Transform t in g.transform.parent)
			{
				SpriteRenderer r = t.GetComponent<SpriteRenderer>();
				Vector3 d = t.position - g.transform.position;
				if (r != null && r.enabled && t.gameObject.activeInHierarchy && d.z < 0 && Math.Abs(d.x) < 0.01f && Math.Abs(d.y) < 0.01f)
					return true;
			}
		return false;
	}

	/// <summary>Prints the screen: visible objects in the camera's view (name, position, sprite or
	/// text), or the whole subtree of the objects named name (a sound source there: playing or stopped);
	/// then the board row by row when a round is on.</summary>
	static void Show(string name)
	{
		Round round = null;
		GameObject ro = GameObject.FindWithTag("round");
		if (ro != null)
			round = ro.GetComponent<Round>();
		Console.WriteLine("scene " + SceneManager.GetActiveScene().name + ", phase " + Base.GamePhase + ", level " + Base.curRound);
		foreach (GameObject g in All())
		{
			if (name != null && !Named(g, name))
				continue;
			List<GameObject> sub = new List<GameObject>();
			if (name != null)
				Add(g, sub);
			else
				sub.Add(g);
			foreach (GameObject s in sub)
			{
				if (name == null && (round != null && Under(s, round.gameObject) || !OnScreen(s)))
					continue;
				string looks = Looks(s);
				AudioSource au = s.GetComponent<AudioSource>();
				if (looks == null && name != null && au != null)
					looks = au.isPlaying ? "(playing)" : "(stopped)";
				if (looks != null)
					Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} ({1:0.00},{2:0.00}) {3}", PathOf(s), s.transform.position.x, s.transform.position.y, looks));
			}
		}
		if (round != null && name == null)
			Board(round);
	}

	/// <summary>Whether g's position is within the main camera's view.</summary>
	static bool OnScreen(GameObject g)
	{
		Camera c = Camera.main;
		if (c == null)
			return true;
		Vector3 d = g.transform.position - c.transform.position;
		return Math.Abs(d.y) <= c.orthographicSize + 0.3f && Math.Abs(d.x) <= c.orthographicSize * c.aspect + 0.3f;
	}

	static bool Under(GameObject g, GameObject parent)
	{
		for (Transform t = g.transform; t != null; t = t.parent)
			if (t.gameObject == parent)
				return true;
		return false;
	}

	static string PathOf(GameObject g)
	{
		string p = Name(g);
		for (Transform t = g.transform.parent; t != null; t = t.parent)
			p = Name(t.gameObject) + "/" + p;
		return p;
	}

	/// <summary>The board, top row first: each cell's chip (colour or kind, and the clip it plays, as
	/// "red(hint)"), its bonus below (+plus, +cross, +rainbow) and cover ([ice]); "." no chip, "#" a
	/// blocked or clear cell. The x of each column and y of each row are the world positions for tapat and drag.</summary>
	static void Board(Round r)
	{
		if (r.cells == null || r.cells.Length == 0 || r.cells[0].field == null)
			return;
		StringBuilder sb = new StringBuilder("board   x:");
		for (int c = 0; c < r.countColumns; c++)
			sb.Append(string.Format(CultureInfo.InvariantCulture, " {0,12:0.00}", r.cells[c].cellx));
		Console.WriteLine(sb);
		for (int row = r.countRows - 1; row >= 0; row--)
		{
			sb = new StringBuilder(string.Format(CultureInfo.InvariantCulture, "  y {0,6:0.00}:", r.cells[row * r.countColumns].celly));
			for (int c = 0; c < r.countColumns; c++)
			{
				Cell cell = r.cells[row * r.countColumns + c];
				string s = cell.stateCell != Cell.fieldEnum.Active ? "#" : cell.curObjLayers[1] == null ? "." : Short(cell.curObjLayers[1]);
				if (cell.curObjLayers[0] != null)
					s += "+" + Short(cell.curObjLayers[0]);
				if (cell.curObjLayers[2] != null)
					s += "[" + Short(cell.curObjLayers[2]) + "]";
				sb.Append(" " + s.PadLeft(12));
			}
			Console.WriteLine(sb);
		}
		foreach (Wall w in r.walls)
			if (w.wallcur != null)
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} between ({1:0.00},{2:0.00}) and ({3:0.00},{4:0.00})", Name(w.wallcur), r.cells[w.cell1].cellx, r.cells[w.cell1].celly, r.cells[w.cell2].cellx, r.cells[w.cell2].celly));
	}

	static string Short(GameObject g)
	{
		string n = Name(g);
		foreach (string p in new string[] { "chip_", "bonus_" })
			if (n.StartsWith(p))
				n = n.Substring(p.Length);
		n += Clip(g);
		ChipSimple cs = g.GetComponent<ChipSimple>();
		if (cs != null)
		{
			GameObject t = Base.getChildObjectByName(g, "text");
			TextMeshPro tmp = t != null ? t.GetComponent<TextMeshPro>() : null;
			if (tmp != null && !string.IsNullOrEmpty(tmp.text))
				n += "x" + tmp.text;
		}
		return n;
	}
}
