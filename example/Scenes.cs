/*
 * Builds the object trees of three scenes by name. Register hands Host one builder per scene name,
 * and each builder sets up a camera with its own camera script, calls Controllers, then adds the
 * scene's own HUD and board objects. Controllers copies asset fields from Levels, Prefabs and
 * Chips into a new GameController. It wires a new InterfaceController through Windows.Wire, which
 * hands over only what Windows.Build and Social.Build have already stored in static fields, so
 * those builds must run before any scene is built.
 */
using UnityEngine;

/// <summary>
/// Builders of the three scenes "Load" (title), "Menu" (map) and "Round" (a level's board and HUD).
/// Each scene has its own controllers, as nothing in the game keeps them across loads.
/// </summary>
static class Scenes
{
	/// <summary>
	/// Load, Menu and Round are passed as method groups, not called, so nothing is built here; each
	/// builder runs only when Host invokes it.
	/// </summary>
	public static void Register()
	{
		Host.RegisterScene("Load", Load);
		Host.RegisterScene("Menu", Menu);
		Host.RegisterScene("Round", Round);
	}

	/// <summary>GameController (prefab fields, music children), DataController, InterfaceController,
	/// AnalyticsController, AdsController, StoreController.</summary>
	static void Controllers()
	{
		GameObject go = B.O("GameController", null);
		GameController gc = go.AddComponent<GameController>();
		// The GameController fields are filled from the static Levels, Prefabs and Chips holders,
		// so those holders must be ready before any scene's Controllers runs.
		gc.rounds = Levels.rounds;
		gc.chips = Prefabs.chips;
		gc.chipsWrap = Chips.wraps;
		gc.chipsHard = Chips.hards;
		gc.cellbacks = Prefabs.cellbacks;
		gc.bonusLayer = Prefabs.bonusLayer;
		gc.chipsMask = Prefabs.chipsMask;
		gc.movesparticle = Chips.movesParticle;
		gc.combo_count_chip_text = Prefabs.comboCount;
		gc.combo_text = Prefabs.comboText;
		gc.nomatches_text = Prefabs.nomatches;
		gc.maniatime_text = Prefabs.maniatime;
		gc.movesleft_text = Prefabs.movesleft;
		gc.task_count_complete_text = Prefabs.taskComplete;
		gc.task_count_failed_text = Prefabs.taskFailed;
		gc.booster_lock = Prefabs.boosterLock;
		gc.roundsun = Prefabs.roundsun;
		gc.transporter = Chips.transporter;
		gc.characters_good = Prefabs.characters_good;
		gc.characters_girl = Chips.characters_girl;
		gc.characters_boss = Chips.characters_boss;
		// The three music sources are given GameController's object as parent, whereas Round
		// passes null for its sound_ sources.
		B.Audio("music_map", go);
		B.Audio("music_round", go);
		B.Audio("music_round_boss", go);
		B.O("DataController", null).AddComponent<DataController>();
		// If Windows.Build or Social.Build has not run yet, every field this call assigns is null.
		Windows.Wire(B.O("InterfaceController", null).AddComponent<InterfaceController>());
		B.O("AnalyticsController", null).AddComponent<AnalyticsController>();
		// AdsController is given Windows.adsOur, the one window field Windows exposes publicly.
		B.O("AdsController", null).AddComponent<AdsController>().ourads = Windows.adsOur;
		StoreController sc = B.O("StoreController", null).AddComponent<StoreController>();
		// Five amounts, as many as the b_buy1 to b_buy5 buttons Windows puts in MenuStore.
		sc.countCoins1 = 50;
		sc.countCoins2 = 120;
		sc.countCoins3 = 300;
		sc.countCoins4 = 700;
		sc.countCoins5 = 1500;
	}

	/// <summary>Title screen: HudLoad with Buttons (b_play, b_connect and their animated pivots) and
	/// LoadScene, the logo.</summary>
	static void Load()
	{
		// Load is the only scene whose camera size is 5.62 rather than 6.4.
		B.Cam("Main Camera", 5.62f).gameObject.AddComponent<CameraControllerLoad>();
		Controllers();
		GameObject hud = B.O("HudLoad", null, 0, 0, -1);
		hud.AddComponent<HudLoad>();
		GameObject buttons = B.O("Buttons", hud);
		// b_play sits 1.4 units above b_connect (y 2.6 against 1.2), both under Buttons, with hud
		// passed as the second parent argument.
		B.AnimBtn("b_play", buttons, hud, 0, 2.6f);
		B.AnimBtn("b_connect", buttons, hud, 0, 1.2f);
		B.S("LoadScene", hud, 0, 0, 0.5f, "load_background");
		B.S("logo", null, 0, 4, -0.5f);
	}

	/// <summary>The map: markers of every level under Map/Rounds, chests, the scrolling camera
	/// "Main Camera" carrying the map HUD (coins, lives, offer box, hud_* buttons).</summary>
	static void Menu()
	{
		Camera cam = B.Cam("Main Camera", 6.4f);
		CameraControllerMap cm = cam.gameObject.AddComponent<CameraControllerMap>();
		// Direction is set to Vertical over a 720 by 1280 area; Round gives its field camera the
		// same 720 by 1280.
		cm.direct = mapDirect.Vertical;
		cm.widthMap = 720;
		cm.heightMap = 1280;
		Controllers();

		GameObject map = B.O("Map", null);
		map.AddComponent<Map>();
		GameObject rounds = B.O("Rounds", map);
		// Level numbers are one-based: n runs from 1 to Levels.rounds.Length, so objects are named
		// level1, level2 and so on, and each MapRound.numRound matches its name. An empty rounds
		// array builds no markers, and map_end below then passes 0 to MapPos.
		for (int n = 1; n <= Levels.rounds.Length; n++)
		{
			Vector3 p = Levels.MapPos(n);
			GameObject r = B.Btn("level" + n, rounds, p.x, p.y, 1, 1, 0, null);
			// Every marker starts with the map_round_off sprite and its three stars passed false
			// to ClipShow.On, whatever the level's progress.
			r.GetComponent<SpriteRenderer>().sprite = new Sprite("map_round_off");
			r.AddComponent<MapRound>().numRound = n;
			ClipShow.On(B.S("round_star1", r, -0.3f, 0.45f, -0.01f), false);
			ClipShow.On(B.S("round_star2", r, 0, 0.55f, -0.01f), false);
			ClipShow.On(B.S("round_star3", r, 0.3f, 0.45f, -0.01f), false);
			// type_round starts as round_simple for every level.
			B.S("type_round", r, 0, -0.45f, -0.01f, "round_simple");
		}
		GameObject chests = B.O("chests", map);
		// Each entry of Levels.chests is a level number. Its map position places the chest, and it
		// becomes MapChest.startRound. Chests are numbered from 1, like the MenuChestBooster
		// windows Windows builds one per entry.
		for (int i = 0; i < Levels.chests.Length; i++)
		{
			Vector3 p = Levels.MapPos(Levels.chests[i]);
			// The chest moves 1.3 units toward the other side of x 0 and 0.6 down. A level at x 2
			// puts it at 0.7, one at x -1.5 puts it at -0.2, and one at exactly 0 puts it at 1.3.
			GameObject c = B.O("chest" + (i + 1), chests, p.x > 0 ? p.x - 1.3f : p.x + 1.3f, p.y - 0.6f);
			MapChest mc = c.AddComponent<MapChest>();
			mc.number = i + 1;
			mc.startRound = Levels.chests[i];
			B.S("sprite", c, 0, 0, -0.01f, "chest_closed").AddComponent<Animator>();
		}
		MapLocations.Map(B.O("locations", map));
		// map_begin lies 3 units below level 1's marker at x -3.6, and map_end 3 units above the
		// last level's at x 3.6, bracketing all markers.
		B.O("map_begin", null, -3.6f, Levels.MapPos(1).y - 3);
		B.O("map_end", null, 3.6f, Levels.MapPos(Levels.rounds.Length).y + 3);

		// the HUD rides on the camera, in front of the map
		GameObject coins = B.O("HudMapCoins", cam.gameObject, -2.4f, 5.8f, 8);
		coins.AddComponent<HudMapCoins>();
		B.T("textCoins", coins, 0, 0, "");
		B.Btn("b_map_plus_coins", coins, 0.7f, 0, 0.6f, 0.6f, -0.1f, "b_map_plus_coins");
		GameObject energy = B.O("HudMapEnergy", cam.gameObject, 0, 5.8f, 8);
		energy.AddComponent<HudMapEnergy>();
		B.T("textEnergy", energy, -0.8f, 0, "");
		B.T("textTimerEnergy", energy, 0.1f, 0, "");
		B.Btn("b_map_plus_lives", energy, 0.9f, 0, 0.6f, 0.6f, -0.1f, "b_map_plus_lives");
		GameObject settings = B.O("hud_settings", cam.gameObject, -2.8f, -5.6f, 8);
		HudMap hs = settings.AddComponent<HudMap>();
		// hud_settings and hud_social differ in HudMap.posX (10 against 90) with the same posY of
		// 6. Their buttons stack upward from y 0 in steps of 1.1.
		hs.posX = 10;
		hs.posY = 6;
		B.Btn("b_settings", settings, 0, 0, 0.9f, 0.9f);
		B.Btn("b_games", settings, 0, 1.1f, 0.9f, 0.9f);
		GameObject social = B.O("hud_social", cam.gameObject, 2.8f, -5.6f, 8);
		HudMap hf = social.AddComponent<HudMap>();
		hf.posX = 90;
		hf.posY = 6;
		B.Btn("b_invitefriends", social, 0, 0, 0.9f, 0.9f);
		B.Btn("b_sendlives", social, 0, 1.1f, 0.9f, 0.9f);
		// b_mail is the third stacked button at y 2.2. Its mail_num sprite and mail_text TextMesh
		// share one corner offset, with mail_text 0.01 nearer in z.
		GameObject mail = B.Btn("b_mail", social, 0, 2.2f, 0.9f, 0.9f);
		B.S("mail_num", mail, 0.3f, 0.3f, -0.01f, null, false);
		B.O("mail_text", mail, 0.3f, 0.3f, -0.02f).AddComponent<TextMesh>();

		GameObject offer = B.O("b_offer", cam.gameObject, 2.6f, 4.4f, 8);
		offer.AddComponent<HudMapOffer>();
		B.S("time_back", offer, 0, -0.6f, 0, null, false);
		B.T("textTime", offer, 0, -0.6f, "").GetComponent<MeshRenderer>().enabled = false;
		GameObject local = B.O("box_pivot_local", offer);
		// The offer box's Animator is added disabled, its box and sale sprites are passed false,
		// and textTime's MeshRenderer is switched off.
		local.AddComponent<Animator>().enabled = false;
		B.S("box", local, 0, 0, -0.01f, "offer_box", false);
		B.S("sale", local, 0.3f, 0.3f, -0.02f, null, false);
		B.Box(B.O("box_pivot", offer, 0, 0, -0.1f), 1, 1);
		// the video-coins box: its box_pivot tapped opens MenuVideoCoins
		GameObject video = B.O("HudMapVideoCoins", cam.gameObject, -2.6f, 4.4f, 8);
		// The coins prefab is made here from Prefabs.Fading with "coins_fly" and 1, not taken from
		// a shared field.
		video.AddComponent<HudMapVideoCoins>().coinsprefab = Prefabs.Fading("coins_fly", 1);
		B.S("box", B.Btn("box_pivot", video, 0, 0, 1, 1, -0.1f), 0, 0, -0.01f, "video_coins");
	}

	/// <summary>A level: pivots for the board, the HUD tree Hud_round (tasks on the conveyor, score
	/// bar, moves, pause, booster panel, boss life), the sound sources.</summary>
	static void Round()
	{
		CameraControllerRound cr = B.Cam("Main Camera", 6.4f).gameObject.AddComponent<CameraControllerRound>();
		cr.widthField = 720;
		cr.heightField = 1280;
		Controllers();
		// Eleven sources, sound_combo through sound_gunshot, each with null as parent.
		foreach (string s in new string[] { "combo", "wrongmove", "chipfall", "booster", "cross", "plus", "rainbow", "hardcrack", "icecrack", "wallcrack", "gunshot" })
			B.Audio("sound_" + s, null);
		B.O("pivot_round_portrait", null, 0, -0.6f);
		B.O("pivot_round_fb", null, 0, -1.2f);
		B.O("Hud_moves", null);

		GameObject hud = B.O("Hud_round", null, 0, 0, -1);
		HudRound hr = hud.AddComponent<HudRound>();
		// The portrait and landscape tap-to-set fields get the same Chips.taptoset object.
		hr.taptosetPortrait = hr.taptosetLandscape = Chips.taptoset;
		hr.taskmanual_transporter = Chips.taskManual;
		hr.taskclaw_transporter = Chips.taskClaw;

		GameObject bg = B.S("background", hud, 0, 0, 0.5f, "hud_background");
		GameObject tasks = B.O("tasks", bg, 0, -1.5f, -0.1f);
		tasks.AddComponent<TransporterComp>();
		// Goal slots for one to four goals make ten objects in all, named task{n}_{i}. x = (i - (n
		// - 1) / 2) * 1.1 centres each row. For n = 3, i = 0, 1, 2 give -1.1, 0, 1.1; for n = 4
		// they give -1.65, -0.55, 0.55, 1.65.
		for (int n = 1; n <= 4; n++)
			for (int i = 0; i < n; i++)
				B.O("task" + n + "_" + i, tasks, (i - (n - 1) / 2f) * 1.1f, 0);
		// character_pivot and character_girl_pivot share (-2.4, 0.2); the manual and claw pivot
		// pairs share x -1 and 1.
		B.O("character_pivot", tasks, -2.4f, 0.2f);
		B.O("character_boss_pivot", tasks, 2.2f, 0.2f);
		B.O("character_girl_pivot", tasks, -2.4f, 0.2f);
		B.O("task_manual_pivot_0", tasks, -1f, 0);
		B.O("task_manual_pivot_1", tasks, 1f, 0);
		B.O("task_claw_pivot_0", tasks, -1f, 0);
		B.O("task_claw_pivot_1", tasks, 1f, 0);
		// conveer gets a MeshRenderer and ConveerScroll side by side; no material is set here.
		GameObject conveer = B.O("conveer", bg, 0, -2.1f);
		conveer.AddComponent<MeshRenderer>();
		conveer.AddComponent<ConveerScroll>();
		GameObject boxes = B.S("boxes", bg, 2.4f, -1.5f, -0.1f);
		B.T("boxestext", boxes, 0, -0.4f, "");

		GameObject scores = B.O("scores", hud);
		B.O("start", scores, 0.4f, -0.4f);
		B.O("end", scores, 2.6f, -0.4f);
		B.S("star1", scores, 1, -0.4f, -0.01f);
		B.S("star2", scores, 2, -0.4f, -0.01f);
		// star3 sits at x 2.6, the same as the end marker, while start is at 0.4.
		B.S("star3", scores, 2.6f, -0.4f, -0.01f);
		B.T("scorestext", scores, 1.4f, -0.8f, "0");
		B.S("mask", scores, 1.5f, -0.4f, -0.005f, "scores_mask");

		GameObject moves = B.O("moves", hud);
		B.T("movestext", moves, -0.8f, -0.6f, "");
		B.O("moves_pivot", moves, -0.8f, -0.6f);

		B.Btn("b_pause", hud, 0, 0, 0.8f, 0.8f);
		GameObject panel = B.O("booster_panel", hud);
		B.S("sprite", panel, 0, 0.7f, 0.1f, "booster_panel");
		B.O("pivot_pause", panel, -3f, 0.7f);
		// Six booster pivots at x = -2.9 + 0.9 * i, giving -2.0, -1.1, -0.2, 0.7, 1.6, 2.5, right
		// of pivot_pause at -3.
		for (int i = 1; i <= 6; i++)
			B.O("pivot_booster_" + i, panel, -2.9f + 0.9f * i, 0.7f);
		B.O("pivot_taptoset", panel, 0, 2.2f, -0.5f);
		// hud_boosters_hide repeats pivot_pause and the six pivot_booster_ names at the same x, 3
		// units lower. Those names therefore occur twice under booster_panel, and a lookup by name
		// has to go through the intended parent.
		GameObject hide = B.O("hud_boosters_hide", panel, 0, -3);
		B.O("pivot_pause", hide, -3f, 0);
		for (int i = 1; i <= 6; i++)
			B.O("pivot_booster_" + i, hide, -2.9f + 0.9f * i, 0);

		GameObject life = B.O("lifeboss", hud, 0, 0, -0.1f);
		// lifecount starts at "100", whereas scorestext starts at "0" and movestext empty.
		B.T("lifecount", life, 0, -1.2f, "100");
		B.S("mask", life, 0, -1.0f, -0.01f, "lifeboss_mask");
	}
}
