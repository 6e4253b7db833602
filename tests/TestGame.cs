using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Facebook.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's game in-process for the play and rule tests: a fresh start (own prefs dir,
/// fixed seed, engine reset), the console's commands, frames until a condition, and reading the board.
/// </summary>
public static class TestGame
{
	/// <summary>Everything the game and the commands printed since Start.</summary>
	public static StringBuilder Log = new StringBuilder();

	static string dir;

	public static string Start(int seed = 1)
	{
		Host.Reset();
		if (dir != null)
			Directory.Delete(dir, true);
		dir = Directory.CreateTempSubdirectory("game").FullName;
		Host.Errors.Clear();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		Environment.SetEnvironmentVariable("GAME_SEED", seed.ToString());
		Host.ReloadPrefs();
		Quiet(() => { if (FB.IsLoggedIn) FB.LogOut(); });
		FB.Account = null;
		VK.VKApi.Account = null;
		Base.SocialNet = SocNet.None;
		Base.isVKLoggedIn = false;
		Log.Clear();
		Watched.Clear();
		Seen.Clear();
		string s = Game.Start();
		Log.Append(s);
		return s;
	}

	/// <summary>Runs commands as typed at the console; returns what they printed.</summary>
	public static string Run(params string[] lines)
	{
		StringBuilder sb = new StringBuilder();
		foreach (string l in lines)
			sb.Append(Game.Run(l));
		Log.Append(sb);
		return sb.ToString();
	}

	/// <summary>Runs frames until cond holds (true) or seconds of game time pass (false).</summary>
	public static bool Until(Func<bool> cond, float seconds = 20, bool real = false)
	{
		bool ok = false;
		Quiet(() =>
		{
			for (int i = 0; i < seconds / Game.Step && !(ok = cond()); i++)
			{
				if (real)
					System.Threading.Thread.Sleep((int)(Game.Step * 1000));
				Game.Frames(1);
				foreach (string w in Watched)
					if (Obj(w) != null)
						Seen.Add(w);
			}
		});
		return ok;
	}

	static void Quiet(Action a)
	{
		TextWriter old = Console.Out;
		StringWriter sw = new StringWriter();
		Console.SetOut(sw);
		try { a(); }
		finally { Console.SetOut(old); Log.Append(sw); }
	}

	public static bool Phase(Phases p) { return Base.GamePhase == p; }

	/// <summary>A round is on, its board laid, waiting for a swap.</summary>
	public static bool Ready() { Round r = Board(); return r != null && r.cells[0].field != null && Phase(Phases.WaitUser); }

	/// <summary>A new player: title, play, level 1 waiting for a swap.</summary>
	public static Round Level1()
	{
		Start();
		Run("tap b_play");
		Until(() => Ready());
		return Board();
	}

	/// <summary>A player who has won levels 1..won: from the title to the map.</summary>
	public static void Map(int won = 1, int seed = 1, Action setup = null)
	{
		Start(seed);
		for (int n = 1; n <= won; n++)
			Data.SetScorePref(n, 5000);
		setup?.Invoke();
		Run("tap b_play");
		Until(() => Phase(Phases.WaitUser) && Scene == "Menu", 5);
		Until(() => false, 0.5f);
	}

	/// <summary>From the map: tap level n, play, the board waiting for a swap.</summary>
	public static Round Play(int n)
	{
		Tap("level" + n);
		Opened("MenuLevelDetails", 2);
		Tap("b_play");
		Until(() => Ready());
		return Board();
	}

	/// <summary>Waits for a window (or any object) named name, then for its opening animation.</summary>
	public static bool Opened(string name, float seconds = 5)
	{
		bool ok = Until(() => Obj(name) != null, seconds);
		Until(() => false, 0.7f);
		return ok && Obj(name) != null;
	}

	public static string Scene { get { return SceneManager.GetActiveScene().name; } }

	/// <summary>For the rule tests: the map loaded as the game loads it (not through the title) after
	/// prefs that before stores on the Load scene's DataController, and 2 s of play.</summary>
	public static void LoadMenu(Action<DataController> before = null)
	{
		Start(5);
		before?.Invoke(Base.dataController());
		SceneManager.LoadScene("Menu");
		Run("wait 2");
	}

	/// <summary>For the rule tests: level n loaded straight (after the map when viaMap), waiting for a move.</summary>
	public static Round LoadLevel(int n, Action<DataController> before = null, bool viaMap = false)
	{
		if (viaMap)
			LoadMenu(before);
		else
		{
			Start(5);
			before?.Invoke(Base.dataController());
		}
		Base.curRound = n;
		SceneManager.LoadScene("Round");
		Until(() => Phase(Phases.WaitUser));
		Assert.Equal(Phases.WaitUser, Base.GamePhase);
		return Board();
	}

	/// <summary>Level n on the first board (seed 1, 2, ...) that offers a swap that want accepts; null when none does.</summary>
	public static Round PlayWith(int n, Func<Swap, bool> want, int seeds = 30)
	{
		for (int seed = 1; seed <= seeds; seed++)
		{
			Map(n - 1, seed);
			Round r = Play(n);
			if (r != null && Swaps().Exists(s => want(s)))
				return r;
		}
		return null;
	}

	/// <summary>Taps an object by name: its name as the console prints it (without "(Clone)").</summary>
	public static string Tap(string name) { return Run("tap " + name); }

	/// <summary>Taps the child name of the object parent (at its place on the screen).</summary>
	public static string TapIn(string parent, string name) { return TapAt(Base.getChildObjectByName(Obj(parent), name)); }

	public static string TapAt(GameObject g) { return TapAt(g.transform.position.x, g.transform.position.y); }

	public static string TapAt(float x, float y) { return Run(string.Format(CultureInfo.InvariantCulture, "tapat {0} {1}", x, y)); }

	public static DataController Data { get { return GameObject.Find("DataController").GetComponent<DataController>(); } }

	public static int Lives { get { int n = 0; Data.GetEnergyCount(d => n = d.energy_count); return n; } }
	public static int Coins { get { int n = 0; Data.GetCoinsCount(d => n = d.coins_count); return n; } }
	public static int Boosters(int b) { int n = 0; Data.GetBoosterCount(b, d => n = d.booster_count[b]); return n; }
	public static void AddLives(int n) { Data.SetEnergyCount(n, d => { }); }
	public static void AddCoins(int n) { Data.SetCoinsCount(n, d => { }); }

	/// <summary>A Facebook account of id me with three friends who play, two to invite, both
	/// permissions, and a life sent by friend 101.</summary>
	public static FBAccount Account(string me = "100")
	{
		FBAccount a = new FBAccount { id = me, name = "Alex Player" };
		a.permissions.AddRange(new string[] { "public_profile", "user_friends" });
		a.friends.Add(new FBUser { id = "101", name = "Anna Smith" });
		a.friends.Add(new FBUser { id = "102", name = "Boris Ivanov" });
		a.friends.Add(new FBUser { id = "103", name = "Carla Diaz" });
		a.invitable.Add(new FBUser { id = "201", name = "Dan Brown" });
		a.invitable.Add(new FBUser { id = "202", name = "Eva Green" });
		a.apprequests.Add(new FBAppRequest { id = "5001", from = new FBUser { id = "101", name = "Anna Smith" }, message = "I send you a life", data = "1" });
		return a;
	}

	/// <summary>The map of a player signed in to Facebook in an earlier session (saved network 1).</summary>
	public static FBAccount SignedIn(int won = 1, string me = "100", Action setup = null)
	{
		FBAccount a = Account(me);
		Map(won, 1, () => { FB.Account = a; Data.SetSocNetState(1); setup?.Invoke(); });
		return a;
	}

	/// <summary>Sends a game server operation (paramstr) as the game does; returns its "resp".</summary>
	public static string Server(string paramstr)
	{
		Assert.StartsWith("http://127.0.0.1:", Base.APIurl);
		using (System.Net.Http.HttpClient c = new System.Net.Http.HttpClient())
		{
			string json = c.PostAsync(Base.APIurl, new System.Net.Http.FormUrlEncodedContent(new Dictionary<string, string> { { "paramstr", paramstr } })).Result.Content.ReadAsStringAsync().Result;
			return System.Text.Json.JsonDocument.Parse(json).RootElement.GetProperty("resp").GetString();
		}
	}

	/// <summary>A date as the game stores it (DateTime.Now.ToString()), minutes ago.</summary>
	public static string Ago(double minutes) { return DateTime.Now.AddMinutes(-minutes).ToString(); }

	public static bool Shows(string name) { GameObject g = Obj(name); Renderer r = g == null ? null : g.GetComponent<Renderer>(); return r != null && r.enabled; }

	public static Round Board()
	{
		GameObject r = GameObject.FindWithTag("round");
		return r == null ? null : r.GetComponent<Round>();
	}

	/// <summary>An active object of the scene by name, a "(Clone)" of it too.</summary>
	public static GameObject Obj(string name)
	{
		return GameObject.Find(name) ?? GameObject.Find(name + "(Clone)");
	}

	/// <summary>Every active component of type T in the scene.</summary>
	public static List<T> All<T>() where T : Component
	{
		List<T> l = new List<T>();
		foreach (GameObject g in SceneManager.GetActiveScene().GetRootGameObjects())
			Collect(g, l);
		return l;
	}

	static void Collect<T>(GameObject g, List<T> l) where T : Component
	{
		if (!g.activeInHierarchy)
			return;
		T c = g.GetComponent<T>();
		if (c != null)
			l.Add(c);
		foreach (Transform t in g.transform)
			Collect(t.gameObject, l);
	}

	/// <summary>The text of a TextMeshPro (or TextMesh) named name, under parent when given.</summary>
	public static string Text(string name, GameObject parent = null)
	{
		GameObject g = parent == null ? Obj(name) : Base.getChildObjectByName(parent, name);
		if (g == null)
			return null;
		TextMeshPro t = g.GetComponent<TextMeshPro>();
		return t != null ? t.text : g.GetComponent<TextMesh>()?.text;
	}

	public static int Moves { get { return int.Parse(Text("movestext")); } }
	public static int Score { get { return int.Parse(Text("scorestext")); } }

	static int SubtypeAfterSwap(Round r, int cell, int a, int b)
	{
		int c = cell == a ? b : cell == b ? a : cell;
		if (c < 0 || r.cells[c].curObjLayers[1] == null)
			return -1;
		ChipBehaviour cb = r.cells[c].curObjLayers[1].GetComponent<ChipBehaviour>();
		if (cb.typeChip != TypeChip.ChipSimple && cb.typeChip != TypeChip.ChipWrap)
			return -1;
		return r.cells[c].curObjLayers[1].GetComponent<ChipSimple>().subtypeChip;
	}

	/// <summary>A possible swap of cells a and b: the cells of the lines it makes, the longest
	/// line, whether a chip ends in a row and a column line at once (an L or T).</summary>
	public class Swap
	{
		public int a, b, len, colour;
		public bool cross;
		public List<int> cells = new List<int>();
	}

	/// <summary>Every swap of two adjacent movable chips with no wall between, with the lines it makes.</summary>
	public static List<Swap> Swaps()
	{
		Round r = Board();
		List<Swap> l = new List<Swap>();
		for (int a = 0; a < r.cells.Length; a++)
			foreach (int b in new int[] { r.CellRight(a), r.CellUp(a) })
			{
				if (!Movable(r, a) || !Movable(r, b) || Walled(r, a, b))
					continue;
				Swap s = new Swap { a = a, b = b };
				foreach (int x in new int[] { a, b })
				{
					List<int> h = Line(r, x, a, b, r.CellLeft, r.CellRight), v = Line(r, x, a, b, r.CellDown, r.CellUp);
					foreach (List<int> line in new List<int>[] { h, v })
						if (line.Count >= 3)
						{
							s.cells.AddRange(line);
							s.len = Math.Max(s.len, line.Count);
							s.colour = SubtypeAfterSwap(r, x, a, b);
						}
					s.cross |= h.Count >= 3 && v.Count >= 3;
				}
				l.Add(s);
			}
		return l;
	}

	/// <summary>The cells of x's colour in a row through x (both ways) after swapping a and b.</summary>
	static List<int> Line(Round r, int x, int a, int b, Func<int, int> back, Func<int, int> fwd)
	{
		List<int> l = new List<int> { x };
		int s = SubtypeAfterSwap(r, x, a, b);
		if (s <= 0)
			return l;
		foreach (Func<int, int> step in new Func<int, int>[] { back, fwd })
			for (int c = step(x); c >= 0 && SubtypeAfterSwap(r, c, a, b) == s; c = step(c))
				l.Add(c);
		return l;
	}

	static bool Movable(Round r, int c)
	{
		return c >= 0 && r.cells[c].stateCell == Cell.fieldEnum.Active && SubtypeAfterSwap(r, c, -1, -1) > 0 && r.cells[c].curObjLayers[2] == null &&
			r.cells[c].curObjLayers[1].GetComponent<ChipSimple>().isMovableChip;
	}

	/// <summary>The matching swap that scores best by pick (a longer line by default), or with
	/// match false a swap that makes no line.</summary>
	public static Swap FindSwap(bool match = true, Func<Swap, int> pick = null)
	{
		Swap best = null;
		int bestScore = int.MinValue;
		foreach (Swap s in Swaps())
		{
			if ((s.cells.Count > 0) != match)
				continue;
			int score = pick == null ? s.len : pick(s);
			if (score > bestScore)
			{
				bestScore = score;
				best = s;
			}
		}
		return best;
	}

	static bool Walled(Round r, int a, int b)
	{
		foreach (Wall w in r.walls)
			if (w.wallcur != null && (w.cell1 == a && w.cell2 == b || w.cell1 == b && w.cell2 == a))
				return true;
		return false;
	}

	/// <summary>Drags the chip of cell a onto cell b, as the console's drag.</summary>
	public static string Drag(int a, int b)
	{
		Round r = Board();
		return Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", r.cells[a].cellx, r.cells[a].celly, r.cells[b].cellx, r.cells[b].celly));
	}

	/// <summary>Makes the matching swap that pick likes best (by default the longest line, of colour
	/// prefer first) and waits until the board settles or a window takes over; false when none.</summary>
	public static bool Match(int prefer = 0, Func<Swap, int> pick = null)
	{
		if (!Phase(Phases.WaitUser))
			return false;
		Swap s = FindSwap(true, pick ?? (x => x.len + (x.colour == prefer ? 10 : 0)));
		if (s == null)
			return false;
		Drag(s.a, s.b);
		Until(() => !Phase(Phases.WaitUser) && !Phase(Phases.SwapCells), 1);
		Until(() => !Settling());
		return true;
	}

	static bool Settling()
	{
		switch (Base.GamePhase)
		{
			case Phases.SwapCells: case Phases.Combinations: case Phases.FillField: case Phases.ChipMove:
			case Phases.Nomatches: case Phases.BeforeWaitUser: case Phases.InitRound:
				return true;
		}
		return Base.GamePhase.ToString().StartsWith("ManiaTime");
	}

	/// <summary>Plays matching swaps until the round leaves the board (win or out of moves).</summary>
	public static void PlayOut(int prefer = 0, int max = 40)
	{
		for (int i = 0; i < max && Match(prefer); i++) { }
	}

	/// <summary>Plays matching swaps that pick likes best until done holds or max swaps are made.</summary>
	public static bool PlayUntil(Func<bool> done, Func<Swap, int> pick, int max = 15)
	{
		for (int i = 0; i < max && !done() && Match(0, pick); i++) { }
		return done();
	}

	/// <summary>Whether a line of the swap takes in a cell that test accepts, or its neighbour when near.</summary>
	public static bool Touches(Swap s, Func<int, bool> test, bool near = false)
	{
		Round r = Board();
		return s.cells.Exists(c => test(c) || near && (test(r.CellUp(c)) || test(r.CellDown(c)) || test(r.CellLeft(c)) || test(r.CellRight(c))));
	}

	/// <summary>Names of objects (without "(Clone)") looked for in every frame that Until runs.</summary>
	public static HashSet<string> Watched = new HashSet<string>(), Seen = new HashSet<string>();

	/// <summary>Whether the object of cell c on layer has the chip component T.</summary>
	public static bool Has<T>(int c, int layer = 1) where T : Component
	{
		GameObject g = c < 0 ? null : Board().cells[c].curObjLayers[layer];
		return g != null && g.GetComponent<T>() != null;
	}

	/// <summary>Cells whose chip is the given kind of chip component.</summary>
	public static List<int> CellsWith<T>(int layer = 1) where T : Component
	{
		List<int> l = new List<int>();
		for (int c = 0; c < Board().cells.Length; c++)
			if (Has<T>(c, layer))
				l.Add(c);
		return l;
	}
}

/// <summary>Base of the play tests: a test also fails when the engine logged an error while it ran
/// (an exception in a game callback, a message nobody received).</summary>
public abstract class PlayTest : IDisposable
{
	public void Dispose()
	{
		Assert.Empty(Host.Errors);
	}
}
