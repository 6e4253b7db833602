using UnityEngine;
using TMPro;

/// <summary>
/// The game's prefabs (assets that survive scene loads): chips, cell backs, bonuses, labels,
/// tasks, boosters, characters, portraits. Built once by Game.Start, referenced by the scene builders.
/// </summary>
static class Prefabs
{
	public static readonly string[] Colours = { "red", "yellow", "green", "blue", "purple", "orange" };

	public static GameObject[] chips = new GameObject[6], tasks = new GameObject[6], boosters = new GameObject[8];
	public static GameObject[] cellbacks, bonusLayer, characters_good;
	public static GameObject particle, chipsMask, comboCount, comboText, nomatches, movesleft, maniatime,
		taskComplete, taskFailed, boosterLock, roundsun, portraitMe, taskDone, toplistOff, movesParticle;

	public static void Build()
	{
		particle = Fading("particle", 0.5f);
		for (int i = 0; i < 6; i++)
		{
			chips[i] = Chip("chip_" + Colours[i], i + 1);
			tasks[i] = Task("task_" + Colours[i], TypeChip.ChipSimple, i + 1);
		}
		cellbacks = new GameObject[] { CellBack("cell_light"), CellBack("cell_dark") };
		chipsMask = B.P("chips_mask");
		bonusLayer = new GameObject[] { Bonus("bonus_plus", TypeChip.ChipPlus), Bonus("bonus_rainbow", TypeChip.ChipRainbow), Bonus("bonus_cross", TypeChip.ChipCross) };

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
		for (int n = 1; n <= 8; n++)
		{
			GameObject b = boosters[n - 1] = B.P("booster" + n);
			B.Spr(b);
			B.Box(b, 1, 1);
			Booster bc = b.AddComponent<Booster>();
			bc.numbooster = n;
			bc.hoursRenew = 24;
			B.T("count_text", b, 0.3f, -0.3f, "", -0.03f);
			B.S("back_used", b, 0, 0, -0.01f, null, false);
			B.S("plus_used", b, 0.3f, -0.3f, -0.02f, null, false);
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

	/// <summary>A plain chip of colour subtype 1..6: ChipBehaviour + ChipSimple, the Animation of
	/// delete_scale/hint, child sprite ("fall"), textPivot ("number") with the count text.</summary>
	static GameObject Chip(string name, int subtype)
	{
		GameObject c = B.P(name);
		B.Spr(c);
		c.AddComponent<ChipBehaviour>().typeChip = TypeChip.ChipSimple;
		ChipSimple s = c.AddComponent<ChipSimple>();
		s.subtypeChip = subtype;
		s.isMovableChip = true;
		s.particle = particle;
		ChipParts(c);
		B.Box(c, 0.7f, 0.7f);
		return c;
	}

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
		if (taskDone == null)
		{
			taskDone = B.P("task_done");
			B.Spr(taskDone);
		}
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

	/// <summary>A bonus under a chip (layer 0): plus sends ChipPlusParticles, rainbow ChipRainbowParticles,
	/// cross a cross_splash trigger that cracks walls.</summary>
	static GameObject Bonus(string name, TypeChip type)
	{
		GameObject b = B.P(name);
		B.Spr(b);
		b.AddComponent<ChipBehaviour>().typeChip = type;
		if (type == TypeChip.ChipPlus)
		{
			GameObject p = B.P("plus_particle");
			B.Spr(p);
			ChipPlusParticle pp = p.AddComponent<ChipPlusParticle>();
			pp.particleDestination = Fading("plus_hit", 0.3f);
			pp.chipSpeed = 2f;
			pp.chipAcelerate = 0.2f;
			b.AddComponent<ChipPlus>().particle = p;
		}
		if (type == TypeChip.ChipRainbow)
		{
			GameObject p = B.P("rainbow_particle");
			B.Spr(p);
			ChipRainbowParticle rp = p.AddComponent<ChipRainbowParticle>();
			rp.chipSpeed = 2f;
			rp.chipAcelerate = 0.2f;
			b.AddComponent<ChipRainbow>().particle = p;
		}
		if (type == TypeChip.ChipCross)
		{
			GameObject s = Fading("cross_splash", 0.3f);
			B.Box(s, 0.6f, 0.6f);
			s.AddComponent<Rigidbody>();
			b.AddComponent<ChipCross>().splash = s;
		}
		return b;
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
