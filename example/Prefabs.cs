using UnityEngine;
using TMPro;

/// <summary>
/// The game's prefabs (assets that survive scene loads): chips, cell backs, bonuses, labels,
/// tasks, boosters, characters, portraits. Built once by Game.Start, referenced by the scene builders.
/// </summary>
static class Prefabs
{
	public static readonly string[] Colours = { "red", "yellow", "green", "blue", "purple", "orange" };

	public static GameObject[] chips = new GameObject[Colours.Length], tasks = new GameObject[Colours.Length], boosters = new GameObject[8];
	public static GameObject[] cellbacks, bonusLayer, characters_good;
	public static GameObject particle, chipsMask, comboCount, comboText, nomatches, movesleft, maniatime,
		taskComplete, taskFailed, boosterLock, roundsun, portraitMe, taskDone, toplistOff;

	public static void Build()
	{
		particle = Fading("particle", 0.5f);
		taskDone = B.P("task_done");
		B.Spr(taskDone);
		for (int i = 0; i < Colours.Length; i++)
		{
			chips[i] = Movable(Chip<ChipSimple>("chip_" + Colours[i], TypeChip.ChipSimple), i + 1);
			tasks[i] = Task("task_" + Colours[i], TypeChip.ChipSimple, i + 1);
		}
		cellbacks = new GameObject[] { CellBack("cell_light"), CellBack("cell_dark") };
		chipsMask = B.P("chips_mask");
		// the bonuses under a chip (layer 0): plus sends ChipPlusParticles, rainbow ChipRainbowParticles,
		// cross a cross_splash trigger that cracks walls
		ChipPlus plus = Chip<ChipPlus>("bonus_plus", TypeChip.ChipPlus);
		GameObject p = B.P("plus_particle");
		B.Spr(p);
		ChipPlusParticle pp = p.AddComponent<ChipPlusParticle>();
		pp.particleDestination = Fading("plus_hit", 0.3f);
		pp.chipSpeed = 2f;
		pp.chipAcelerate = 0.2f;
		plus.particle = p;
		ChipRainbow rainbow = Chip<ChipRainbow>("bonus_rainbow", TypeChip.ChipRainbow);
		p = B.P("rainbow_particle");
		B.Spr(p);
		ChipRainbowParticle rp = p.AddComponent<ChipRainbowParticle>();
		rp.chipSpeed = 2f;
		rp.chipAcelerate = 0.2f;
		rainbow.particle = p;
		ChipCross cross = Chip<ChipCross>("bonus_cross", TypeChip.ChipCross);
		cross.splash = Fading("cross_splash", 0.3f);
		B.Box(cross.splash, 0.6f, 0.6f);
		cross.splash.AddComponent<Rigidbody>();
		bonusLayer = new GameObject[] { plus.gameObject, rainbow.gameObject, cross.gameObject };

		comboCount = Fading("combo_count", 1.5f);
		comboCount.AddComponent<ComboCountChips>();
		GameObject fade = B.T("textFade", comboCount);
		fade.AddComponent<TextFade>();
		fade.GetComponent<TextMeshPro>().enabled = false;
		comboText = Fading("combo_text", 1.5f);
		comboText.AddComponent<ComboText>();
		B.T("text_en", comboText, 0, 0.3f, "Fantastic");
		B.T("text_ru", comboText, 0, -0.3f, "Фантастика");
		nomatches = Label("nomatches_text", "No matches");
		movesleft = Label("movesleft_text", "5 moves left");
		maniatime = Label("maniatime_text", "Mania time");
		taskComplete = B.P("task_count_complete_text");
		B.T("text", taskComplete);
		taskFailed = B.P("task_count_failed_text");
		B.T("text", taskFailed);

		boosterLock = B.P("booster_lock");
		B.Spr(boosterLock);
		boosterLock.AddComponent<Booster>();
		B.S("back_used", boosterLock, 0, 0, -0.01f, null, false);
		B.S("plus_used", boosterLock, 0.3f, -0.3f, -0.02f, null, false);
		for (int n = 1; n <= boosters.Length; n++)
		{
			GameObject b = boosters[n - 1] = B.P("booster" + n);
			B.Spr(b);
			B.Box(b, 1, 1);
			Booster bc = b.AddComponent<Booster>();
			bc.numbooster = n;
			bc.hoursRenew = 24;
			B.T("count_text", b, 0.3f, -0.3f, "", -0.03f);
			B.S("back_used", b, 0, 0, -0.01f, null, false);
			B.S("plus_used", b, 0.3f, -0.3f, -0.04f, null, false);
		}

		roundsun = B.P("roundsun");
		B.Spr(roundsun);
		characters_good = new GameObject[] { Character("character_good1"), Character("character_good2") };

		portraitMe = B.P("portrait_me", 0, 0, -0.5f);
		portraitMe.AddComponent<PortraitMe>();
		portraitMe.AddComponent<TransporterComp>();
		B.O("portrait", portraitMe).AddComponent<MeshRenderer>().enabled = false;
		B.S("portrait_default", portraitMe, 0, 0, -0.01f);
		B.O("camera_50", portraitMe).SetActive(false);

		toplistOff = B.P("toplist_off");
		toplistOff.AddComponent<FBMenuTopList>();
		B.Btn("b_connect", toplistOff, -1, 0, 2, 0.8f);
		B.Btn("b_invite", toplistOff, 1, 0, 2, 0.8f);
	}

	/// <summary>A chip prefab: its sprite, ChipBehaviour of the type and the kind's own component.</summary>
	public static T Chip<T>(string name, TypeChip type) where T : Component
	{
		GameObject c = B.P(name);
		B.Spr(c);
		c.AddComponent<ChipBehaviour>().typeChip = type;
		return c.AddComponent<T>();
	}

	/// <summary>A chip that moves and matches (plain colour 1..6, or a wrap): its parts and a collider.</summary>
	public static GameObject Movable(ChipSimple s, int subtype)
	{
		s.subtypeChip = subtype;
		s.isMovableChip = true;
		s.particle = particle;
		ChipParts(s.gameObject);
		B.Box(s.gameObject, 0.7f, 0.7f);
		return s.gameObject;
	}

	/// <summary>The Animation of delete_scale/hint, child sprite ("fall"), textPivot ("number") with the count text.</summary>
	public static void ChipParts(GameObject c)
	{
		c.AddComponent<Animation>();
		B.O("sprite", c).AddComponent<Animation>();
		GameObject tp = B.O("textPivot", c, 0.2f, -0.2f, -0.01f);
		tp.AddComponent<Animation>();
		B.T("text", tp);
	}

	/// <summary>A goal card: ChipTask with sprite, box_open, box_close and textPivot/text.</summary>
	public static GameObject Task(string name, TypeChip type, int subtype)
	{
		GameObject t = B.P(name);
		ChipTask ct = t.AddComponent<ChipTask>();
		ct.typeChip = type;
		ct.subtypeChip = subtype;
		ct.done = taskDone;
		B.S("sprite", t, 0, 0, 0, name);
		B.S("box_open", t, 0, 0, 0.01f, null, false);
		B.S("box_close", t, 0, 0, 0.01f).SetActive(false);
		GameObject tp = B.O("textPivot", t, 0, -0.4f, -0.01f);
		B.T("text", tp);
		return t;
	}

	/// <summary>Cell background: a sprite with children cell_back and chipsMask, and a collider a cell wide.</summary>
	static GameObject CellBack(string name)
	{
		GameObject c = B.P(name);
		B.Spr(c);
		B.Box(c, 0.8f, 0.8f);
		B.S("cell_back", c, 0, 0, 0.01f);
		B.O("chipsMask", c).AddComponent<MeshRenderer>().enabled = false;
		return c;
	}

	/// <summary>A good character: Animator (int State), CharacterAnim, TransporterComp for the mania run.</summary>
	static GameObject Character(string name)
	{
		GameObject c = B.P(name);
		B.Spr(c);
		c.AddComponent<Animator>();
		c.AddComponent<CharacterAnim>();
		c.AddComponent<TransporterComp>();
		return c;
	}

	/// <summary>A short-lived effect that removes itself after t seconds.</summary>
	public static GameObject Fading(string name, float t)
	{
		GameObject g = B.P(name);
		B.Spr(g);
		g.AddComponent<RemoveObjectDelay>().timeRemove = t;
		return g;
	}

	static GameObject Label(string name, string text)
	{
		GameObject g = B.P(name);
		g.AddComponent<RemoveObjectDelay>().timeRemove = 1.5f;
		B.T("text", g, 0, 0, text);
		return g;
	}
}
