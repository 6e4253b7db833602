/*
 * Builds every general window prefab once into static fields and hands them to an
 * InterfaceController. W makes a window root, Close, Coins, TaskPivots, Toggle and Lang add the
 * recurring parts, and Build assembles each window from them. Wire then copies the fields, plus
 * MapLocations.menu and Prefabs.portraitMe, and ends by calling Social.Wire. Build reads
 * Social.topOn, Social.topPermissionOff, Prefabs.toplistOff and Levels.chests, so Social.Build and
 * those holders must be ready first, and Wire must follow Build.
 */
using UnityEngine;

/// <summary>
/// The window prefabs that InterfaceController opens (and AdsController's in-house ad), with the
/// children, tags and fields their scripts look up. A window's root sits in front of the scene
/// (z -5 and nearer for windows opened over windows); its buttons in front of its back.
/// </summary>
static class Windows
{
	/// <summary>
	/// Private, so only Wire passes them on; adsOur alone is public because Scenes.Controllers
	/// gives it to AdsController.
	/// </summary>
	static GameObject details, catWin, complete, outOfMoves, failed, pause, exit, store, energy, energyAdded,
		settings, rateUs, socialNetwork, purchaseComplete, videoCoins, earnedCoins, games;
	/// <summary>
	/// Fixed at eight booster and seven offer windows; chestMenus is sized in Build from
	/// Levels.chests.
	/// </summary>
	static GameObject[] boosterMenus = new GameObject[8], offerMenus = new GameObject[7], chestMenus;
	public static GameObject adsOur;

	/// <summary>A window root: the menu's component on a back sprite at depth z.</summary>
	public static GameObject W<T>(string name, float z) where T : Component
	{
		// Build uses z -5 for the first windows, -6 and -7 for ones opened over them, -8 for
		// purchase and social status windows, and -3 for adsOur.
		GameObject w = B.P(name, 0, 0, z);
		B.Spr(w, "window_back");
		w.AddComponent<T>();
		return w;
	}

	public static void Close(GameObject w, string tag = null)
	{
		// Every close button sits at the top-right corner (2.6, 3.6), opposite HudMenuCoins at
		// (-2.2, 3.6). The tag defaults to null, and only the store passes one.
		B.Btn("b_close", w, 2.6f, 3.6f, 0.8f, 0.8f, -0.1f, tag);
	}

	/// <summary>HudMenuCoins: the coin count (textCoins) and its plus (b_plus) to the store.</summary>
	static void Coins(GameObject w)
	{
		GameObject c = B.O("HudMenuCoins", w, -2.2f, 3.6f, -0.1f);
		c.AddComponent<HudMenuCoins>();
		B.T("textCoins", c);
		B.Btn("b_plus", c, 0.7f, 0, 0.6f, 0.6f, -0.01f);
	}

	/// <summary>Goal pivots pivot_task_{n}_{i} for n goals (1..4), each with a pivot_task_count below.</summary>
	static void TaskPivots(GameObject w, float y)
	{
		// Same centring formula as Round's task slots but with spacing 1.2: for n = 2 the pivots
		// land at -0.6 and 0.6, and each gets a pivot_task_count child 0.6 below it.
		for (int n = 1; n <= 4; n++)
			for (int i = 0; i < n; i++)
				B.O("pivot_task_count", B.O("pivot_task_" + n + "_" + i, w, (i - (n - 1) / 2f) * 1.2f, y, -0.1f), 0, -0.6f);
	}

	static void Toggle(string name, GameObject w, float x, float y)
	{
		// Each toggle is a 0.9 square button carrying a bb_redline sprite passed false.
		B.S("bb_redline", B.Btn(name, w, x, y, 0.9f, 0.9f), 0, 0, -0.01f, null, false);
	}

	/// <summary>SwitchLanguage over pairs of en/ru objects.</summary>
	static void Lang(GameObject w, GameObject[] en, GameObject[] ru)
	{
		// obj_language1 always receives the en objects and obj_language2 the ru objects.
		SwitchLanguage s = w.AddComponent<SwitchLanguage>();
		s.obj_language1 = en;
		s.obj_language2 = ru;
	}

	public static void Build()
	{
		details = W<MenuLevelDetais>("MenuLevelDetails", -5);
		// Of the windows built here, only this one gets a tag.
		details.tag = "menu_level_details";
		Lang(details, new GameObject[] { B.T("dtitle_en", details, 0, 3.4f) }, new GameObject[] { B.T("dtitle_ru", details, 0, 3.4f) });
		B.S("star1", details, -1, 2.5f, -0.05f);
		B.S("star2", details, 0, 2.7f, -0.05f);
		B.S("star3", details, 1, 2.5f, -0.05f);
		Close(details);
		B.AnimBtn("b_play", details, details, 0, -3.2f, 2.4f, 1);
		B.O("m_menu_toplist", details, 0, -2, -0.1f);
		// Four booster pivots at x = -2.7 + 1.1 * i: -1.6, -0.5, 0.6, 1.7.
		for (int i = 1; i <= 4; i++)
			B.O("pivot_booster_" + i, details, -2.7f + 1.1f * i, -0.6f, -0.1f);
		TaskPivots(details, 1.1f);
		MenuLevelDetais md = details.GetComponent<MenuLevelDetais>();
		// The level details, complete and failed windows all get the same three top-list objects:
		// Prefabs.toplistOff, Social.topOn and Social.topPermissionOff.
		md.toplistoff = Prefabs.toplistOff;
		md.topliston = Social.topOn;
		md.toplistpermissionoff = Social.topPermissionOff;

		// MenuBeforeComplete gets only its root, back and component, with no children.
		catWin = W<MenuBeforeComplete>("MenuBeforeComplete", -5);

		complete = W<MenuComplete>("MenuComplete", -5);
		Lang(complete, new GameObject[] { B.T("ctitle_en", complete, 0, 3.4f) }, new GameObject[] { B.T("ctitle_ru", complete, 0, 3.4f) });
		B.T("text_score", complete, 0, 1.2f);
		for (int i = 1; i <= 3; i++)
			ClipShow.On(B.S("star" + i, complete, i - 2, i == 2 ? 2.7f : 2.5f, -0.05f), true);
		Close(complete);
		B.Btn("b_replay", complete, -1.3f, -3.2f, 2, 1);
		B.Btn("b_next", complete, 1.3f, -3.2f, 2, 1);
		B.O("m_menu_toplist", complete, 0, -1.5f, -0.1f);
		MenuComplete mc = complete.GetComponent<MenuComplete>();
		mc.toplistoff = Prefabs.toplistOff;
		mc.topliston = Social.topOn;
		mc.toplistpermissionoff = Social.topPermissionOff;

		outOfMoves = W<MenuOutOfMoves>("MenuOutOfMoves", -5);
		// The price label "30" sits 0.6 right of b_buy5moves' centre and 0.02 nearer.
		B.T("price", B.Btn("b_buy5moves", outOfMoves, 0, -1.5f, 2.4f, 1), 0.6f, 0, "30", -0.02f);
		Close(outOfMoves);
		Coins(outOfMoves);
		B.Btn("b_watchvideo", outOfMoves, 0, -3, 2.4f, 1);
		B.T("text", B.O("counter", outOfMoves, 0, 1), 0, 0, "10");

		failed = W<MenuFailed>("MenuFailed", -5);
		Lang(failed, new GameObject[] { B.T("title_en", failed, 0, 3.4f) }, new GameObject[] { B.T("title_ru", failed, 0, 3.4f) });
		Close(failed);
		B.Btn("b_reply", failed, 0, -3.2f, 2.4f, 1);
		B.O("m_menu_toplist", failed, 0, -1.5f, -0.1f);
		TaskPivots(failed, 1.2f);
		MenuFailed mf = failed.GetComponent<MenuFailed>();
		mf.toplistoff = Prefabs.toplistOff;
		mf.topliston = Social.topOn;
		mf.toplistpermissionoff = Social.topPermissionOff;

		pause = W<MenuPause>("MenuPause", -5);
		Close(pause);
		B.Btn("b_back_to_game", pause, 0, 1, 2.4f, 1);
		B.Btn("b_quit_level", pause, 0, -0.4f, 2.4f, 1);
		Toggle("b_sound_off", pause, -0.8f, -2);
		Toggle("b_music_off", pause, 0.8f, -2);

		exit = W<MenuExit>("MenuExit", -6);
		Close(exit);
		B.Btn("b_exit", exit, 0, -1.5f, 2.4f, 1);

		// At -7 the store is nearer than the -5 and -6 windows, out of moves, energy and the
		// boosters, that carry HudMenuCoins.
		store = W<MenuStore>("MenuStore", -7);
		Close(store, "b_close");
		Coins(store);
		// Five buy buttons step down by 1.1, from y 1.3 to -3.1, each tagged with its own name.
		for (int i = 1; i <= 5; i++)
			B.Btn("b_buy" + i, store, 0, 2.4f - 1.1f * i, 3, 0.9f, -0.1f, "b_buy" + i);

		energy = W<MenuEnergy>("MenuEnergy", -6);
		B.T("textTimerEnergy", energy, 0, 1.5f);
		B.T("price", B.O("map_m_buylives", energy, 0, 0), 0.6f, 0, "50");
		B.Btn("b_buy", energy, 0, -1.2f, 2.4f, 1);
		Close(energy);
		Coins(energy);
		B.Btn("fb_b_askfriends", energy, 0, -2.6f, 2.4f, 1);
		energyAdded = W<MenuEnergyAdded>("MenuEnergyAdded", -7);
		// energyAdded has no corner close; its b_close is a wide bottom button tagged b_close.
		B.Btn("b_close", energyAdded, 0, -1.5f, 2.4f, 1, -0.1f, "b_close");

		settings = W<MenuSettings>("MenuSettings", -5);
		Close(settings);
		Toggle("b_sound_off", settings, -0.8f, 2);
		Toggle("b_music_off", settings, 0.8f, 2);
		B.Btn("b_mainmenu", settings, 0, 0.8f, 2.4f, 0.9f);
		B.Btn("fb_b_disconnect", settings, 0, -0.3f, 2.4f, 0.9f);
		B.Btn("b_socnetwork", settings, 0, -1.4f, 2.4f, 0.9f);
		B.Btn("b_en", settings, -0.8f, -2.5f, 1, 0.8f);
		B.Btn("b_ru", settings, 0.8f, -2.5f, 1, 0.8f);
		Lang(settings, new GameObject[] { B.T("id_text_en", settings, -1, -3.4f, "ID") }, new GameObject[] { B.T("id_text_ru", settings, -1, -3.4f, "ИД") });
		B.T("id", settings, 0.5f, -3.4f);
		B.T("version", settings, 0, -4);

		rateUs = W<MenuRateUs>("MenuRateUs", -6);
		Close(rateUs);
		B.Btn("b_rateus", rateUs, 0, -1.5f, 2.4f, 1);

		socialNetwork = W<MenuSocialNetwork>("MenuSocialNetwork", -6);
		Close(socialNetwork);
		// These two checkbox sprites are not passed false, unlike the other b_checkbox_on sprites.
		B.S("b_checkbox_on", B.Btn("b_fb", socialNetwork, -1, 2, 1, 1), 0, 0, -0.01f);
		B.S("b_checkbox_on", B.Btn("b_vk", socialNetwork, 1, 2, 1, 1), 0, 0, -0.01f);
		foreach (string b in new string[] { "fb_connect", "fb_disconnect", "vk_connect", "vk_disconnect", "vk_groupgames", "vk_groupgame" })
			B.Btn(b, socialNetwork, 0, b.Contains("group") ? -2 : 0, 2.4f, 1);

		purchaseComplete = W<MenuPurchaseComplete>("MenuPurchaseComplete", -8);
		B.T("text_earned", purchaseComplete, 0, 1);
		B.Btn("b_ok", purchaseComplete, 0, -1.5f, 2.4f, 1);

		videoCoins = W<MenuVideoCoins>("MenuVideoCoins", -6);
		Close(videoCoins);
		GameObject watch = B.Btn("b_watch", videoCoins, 0, -1.5f, 2.4f, 1);
		B.T("text_en", watch, 0, 0, "Watch", -0.02f);
		B.T("text_ru", watch, 0, 0, "Смотреть", -0.02f).SetActive(false);
		earnedCoins = W<MenuEarnedCoins>("MenuEarnedCoins", -7);
		B.T("text_earned_en", earnedCoins, 0, 1);
		B.T("text_earned_ru", earnedCoins, 0, 1).SetActive(false);
		B.Btn("b_ok", earnedCoins, 0, -1.5f, 2.4f, 1);

		games = W<MenuGames>("MenuGames", -6);
		Close(games);
		B.Btn("b_ok", games, 0, -3.2f, 2.4f, 1);
		B.O("rows_pivot", games, 0, 2, -0.1f);
		// game_row is built like Social's rows but with a description line and no camera_50, then
		// given to MenuGames as gamerowprefab.
		GameObject row = B.P("game_row");
		B.Spr(row, "row_back");
		B.Box(row, 5, 1.6f);
		row.AddComponent<GameRow>();
		B.O("portrait", row, -2, 0, -0.01f).AddComponent<MeshRenderer>();
		B.T("name", row, 0, 0.3f);
		B.T("description", row, 0, -0.3f);
		games.GetComponent<MenuGames>().gamerowprefab = row;

		// One price per booster window, in order; prices needs at least boosterMenus.Length
		// entries, or prices[n - 1] throws IndexOutOfRangeException.
		int[] prices = { 10, 20, 15, 25, 30, 20, 35, 20 };
		for (int n = 1; n <= boosterMenus.Length; n++)
		{
			// Windows are named MenuBooster1 to MenuBooster8, with numbooster matching the name
			// and hoursRenew 24 for all.
			GameObject m = boosterMenus[n - 1] = W<MenuBooster>("MenuBooster" + n, -6);
			MenuBooster mb = m.GetComponent<MenuBooster>();
			mb.numbooster = n;
			mb.hoursRenew = 24;
			GameObject mbo = B.S("m_booster", m, 0, 1.5f, -0.05f, "booster" + n);
			B.T("textTime", mbo, 0, -1);
			B.T("textRecharge_en", mbo, 0, -0.6f, "Recharge in");
			B.T("textRecharge_ru", mbo, 0, -0.6f, "Восстановится через").SetActive(false);
			B.T("price", B.Btn("b_buy", m, 0, -1.5f, 2.4f, 1), 0.6f, 0, prices[n - 1].ToString(), -0.02f);
			Close(m);
			Coins(m);
		}
		for (int n = 1; n <= offerMenus.Length; n++)
		{
			GameObject m = offerMenus[n - 1] = W<MenuOffer>("MenuOffer" + n, -6);
			MenuOffer mo = m.GetComponent<MenuOffer>();
			mo.numoffer = n;
			// For n = 1 to 7, numoffergroup cycles 1, 2, 3, 1, 2, 3, 1, and offercoins is 100
			// times that. hoursRenew = 24 * (1 + n % 3) gives 48, 72, 24, 48, 72, 24, 48.
			// offerBoosterNum = n % 6 + 1 gives 2, 3, 4, 5, 6, 1, 2, never 7 or 8.
			mo.numoffergroup = (n - 1) % 3 + 1;
			mo.hoursRenew = 24 * (1 + n % 3);
			mo.offercoins = 100 * mo.numoffergroup;
			mo.offerBoosterNum = n % 6 + 1;
			mo.offerBoosterCount = 3;
			B.T("textTime", m, 0, 2.5f);
			B.Btn("b_buy", m, 0, -1.5f, 2.4f, 1);
			// b_buy_vk is built inactive, 1.2 below b_buy.
			B.Btn("b_buy_vk", m, 0, -2.7f, 2.4f, 1).SetActive(false);
			Close(m);
		}
		// One window per chest entry, named MenuChestBooster1 upward like the chest objects
		// Scenes.Menu numbers from 1; an empty Levels.chests gives an empty array.
		chestMenus = new GameObject[Levels.chests.Length];
		for (int n = 1; n <= chestMenus.Length; n++)
		{
			GameObject m = chestMenus[n - 1] = W<MenuChestBooster>("MenuChestBooster" + n, -6);
			B.S("chest_open", m, 0, 1, -0.05f);
			B.Btn("b_ok", m, 0, -1.5f, 2.4f, 1);
		}

		// adsOur sits at -3, farther back than every other window built here.
		adsOur = W<MenuAdsOur>("MenuAdsOur", -3);
		Close(adsOur);
		B.Btn("b_install", adsOur, 0, -1.5f, 2.4f, 1);
	}

	/// <summary>Hands the window prefabs to a scene's InterfaceController.</summary>
	public static void Wire(InterfaceController ic)
	{
		// Only references are handed over; the three arrays go as the same array objects Build
		// filled.
		ic.levelDetailsMenu = details;
		ic.catWinMenu = catWin;
		ic.completeMenu = complete;
		ic.outOfMovesMenu = outOfMoves;
		ic.failedMenu = failed;
		ic.pauseMenu = pause;
		ic.exitMenu = exit;
		ic.storeMenu = store;
		ic.energyMenu = energy;
		ic.energyAddedMenu = energyAdded;
		ic.settingsMenu = settings;
		ic.rateUsMenu = rateUs;
		ic.socialNetworkMenu = socialNetwork;
		ic.purchaseCompleteMenu = purchaseComplete;
		ic.videoCoinsMenu = videoCoins;
		ic.earnedCoinsMenu = earnedCoins;
		ic.gamesMenu = games;
		ic.locationMenu = MapLocations.menu;
		ic.portrait_me = Prefabs.portraitMe;
		ic.boosterMenus = boosterMenus;
		ic.offerMenus = offerMenus;
		ic.chestBoosterMenus = chestMenus;
		Social.Wire(ic);
	}
}
