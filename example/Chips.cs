using UnityEngine;

/// <summary>
/// Special chips, the other round kinds and the levels after the first three: wrap, surprise, hard,
/// ice, cannon and wall chips, the Manual, Claw and Boss rounds with their characters, boosters,
/// a tutorial; levels up to 45 cycle through them.
/// </summary>
static class Chips
{
	public static GameObject[] wraps = new GameObject[Prefabs.Colours.Length], hards, characters_girl, characters_boss;
	public static GameObject movesParticle, transporter, taptoset, taskManual, taskClaw, surprise, ice, cannon,
		wall, hardBox, hardStone, tutorial, taskGem;

	public static void Build()
	{
		for (int i = 0; i < Prefabs.Colours.Length; i++)
		{
			ChipWrap cw = Prefabs.Chip<ChipWrap>("wrap_" + Prefabs.Colours[i], TypeChip.ChipWrap);
			cw.chipnext = Prefabs.chips[i];
			// a kind of its own (7-12): wraps match only wraps of their colour, no goal takes them
			wraps[i] = Prefabs.Movable(cw, i + 7);
		}
		surprise = Prefabs.Chip<ChipSurprise>("surprise", TypeChip.ChipSurprise).gameObject;
		Prefabs.ChipParts(surprise);

		// surprise and cannon stay put (isMovableChip false): a bonus put under one would never fire
		// hard chips crack layer by layer: a box holds a gem (subtype 5, a goal); a stone ends empty (subtype 4)
		GameObject gem = Hard("hard_gem", 5, null);
		hardBox = Hard("hard_box", 1, gem);
		hardStone = Hard("hard_stone", 2, Hard("hard_stone_cracked", 3, Hard("hard_empty", 4, null)));
		hards = new GameObject[] { hardBox, hardStone };
		taskGem = Prefabs.Task("task_gem", TypeChip.ChipHard, 5); // the goal of hard chips: the gem inside a box flies to it

		ChipIce ci = Prefabs.Chip<ChipIce>("ice", TypeChip.ChipIce);
		ci.crackparticle = Prefabs.Fading("ice_crack", 0.3f);
		ice = ci.gameObject;

		GameObject bullet = Prefabs.Fading("bullet", 3f);
		B.Box(bullet, 0.2f, 0.2f);
		bullet.AddComponent<Rigidbody>();
		bullet.AddComponent<ChipBullet>().blastparticle = Prefabs.Fading("bullet_blast", 0.3f);
		ChipCannon cc = Prefabs.Chip<ChipCannon>("cannon", TypeChip.ChipCannon);
		cc.bullet = bullet;
		cc.direct = CellDirect.CellUp;
		cannon = cc.gameObject;

		GameObject cracked = Wall("wall_cracked", null);
		wall = Wall("wall", cracked);

		movesParticle = B.P("moves_particle");
		B.Spr(movesParticle);
		movesParticle.AddComponent<ChipMovesParticle>();
		transporter = B.P("transporter");
		transporter.AddComponent<Transporter>();
		taptoset = B.P("taptoset");
		B.Spr(taptoset);

		taskManual = B.P("task_manual_transporter");
		B.Spr(taskManual, "cart");
		taskManual.AddComponent<TaskManualTransporter>();
		taskManual.AddComponent<TransporterComp>();
		B.O("character_manual_pivot", taskManual, -0.9f, 0);
		taskClaw = B.P("task_claw_transporter");
		B.Spr(taskClaw, "claw");
		taskClaw.AddComponent<TaskClawTransporter>();
		taskClaw.AddComponent<TransporterComp>();
		Animator ca = taskClaw.AddComponent<Animator>();
		ca.AddEvent("State=1", "ResetState", 0.5f);
		ca.AddEvent("State=2", "MoveInEnd", 0.5f);

		GameObject girl = B.P("character_girl");
		B.Spr(girl);
		girl.AddComponent<Animator>();
		girl.AddComponent<CharacterAnim>();
		characters_girl = new GameObject[] { girl };
		GameObject boss = B.P("character_boss");
		B.Spr(boss);
		Animator ba = boss.AddComponent<Animator>();
		ba.AddEvent("State=16", "BossHitEnd", 0.8f);
		ba.AddEvent("State=17", "BossHitEnd", 0.8f);
		ba.AddState("State=2", "cat_boss_exhausted_idle");
		ba.AddState("State=20", "cat_boss_stars_idle_from_idle");
		ba.AddState("State=21", "cat_boss_stars_idle_from_idle_exhausted");
		CharacterAnimBoss cb = boss.AddComponent<CharacterAnimBoss>();
		cb.ThrowCount = 2; // throws every second turn, stunned for one
		cb.StunCount = 1;
		B.O("head", boss, 0, 0.6f);
		B.O("hand_straight_down", B.O("hand_straight_up_right", boss, 0.5f, 0.3f), 0.2f, -0.3f);
		characters_boss = new GameObject[] { boss };

		tutorial = B.P("tutorial", 0, 0, -5);
		B.Spr(tutorial, "tutorial_swap");
		tutorial.AddComponent<MenuTutorial>();
		B.Btn("b_close", tutorial, 0, -2.5f, 2.4f, 1);
	}

	static GameObject Hard(string name, int subtype, GameObject next)
	{
		ChipHard ch = Prefabs.Chip<ChipHard>(name, TypeChip.ChipHard);
		ch.subtypeChip = subtype;
		ch.chipnext = next;
		ch.crackparticle = Prefabs.Fading("hard_crack", 0.3f);
		return ch.gameObject;
	}

	static GameObject Wall(string name, GameObject next)
	{
		GameObject w = B.P(name);
		B.Spr(w);
		B.Box(w, 0.3f, 0.3f);
		w.AddComponent<ChipWall>().chipnext = next;
		return w;
	}

	/// <summary>Levels 4..45: every kind of chip and round, boosters from level 4, a tutorial on 4;
	/// from 14 on they repeat in turn, a little bigger.</summary>
	public static void MoreLevels(GameObject[] rounds)
	{
		for (int n = 4; n <= rounds.Length; n++)
		{
			int k = n <= 13 ? n : 4 + (n - 4) % 10, more = (n - 4) / 10 * 2;
			Round r;
			switch (k)
			{
				case 5: // walls; cross bonus from 5
					r = Ordinary(n, 18 + more, 10 + more);
					r.walls = new Wall[4];
					for (int row = 1; row < 5; row++)
						r.walls[row - 1] = new Wall { wall = wall, cell1 = row * 6 + 2, cell2 = row * 6 + 3 };
					break;
				case 6: // ice
					r = Ordinary(n, 18 + more, 10 + more);
					foreach (int c in new int[] { 7, 8, 9, 10, 13, 16 })
						r.cells[c].setObjLayers[2] = ice;
					break;
				case 7: // wraps; rainbow from 7, mania time after 6
					r = Ordinary(n, 20 + more, 12 + more);
					// yellow wraps at (row 1, col 1), (2, 2), (3, 1): swapping the middle one left lines them
					// up and they wrap into one yellow chip; a blue wrap at (1, 3)
					foreach (int c in new int[] { 7, 14, 19 })
						r.cells[c].setObjLayers[1] = wraps[1];
					r.cells[9].setObjLayers[1] = wraps[3];
					// bottom row red red yellow red red, a red above the yellow: one swap makes 5 in a line
					foreach (int c in new int[] { 0, 1, 3, 4, 8 })
						r.cells[c].setObjLayers[1] = Prefabs.chips[0];
					r.cells[2].setObjLayers[1] = Prefabs.chips[1];
					break;
				case 8:
					r = Kind(n, RoundType.Manual, 22 + more, 6 + more);
					break;
				case 9: // hard chips, the gem a goal
					r = Levels.L(n, 6, 6, 20 + more, 4, 1500, 3000, 4500, Levels.T(0, 10 + more), Levels.T(2, 10 + more), new Tasks { task = taskGem, count = 3 });
					foreach (int c in new int[] { 7, 10, 14 })
						r.cells[c].setObjLayers[1] = hardBox;
					foreach (int c in new int[] { 8, 9 })
						r.cells[c].setObjLayers[1] = hardStone;
					break;
				case 10:
					r = Kind(n, RoundType.Claw, 22 + more, 6 + more);
					break;
				case 11: // surprise chips
					r = Ordinary(n, 20 + more, 10 + more);
					foreach (int c in new int[] { 8, 15, 21 })
						r.cells[c].setObjLayers[1] = surprise;
					break;
				case 12: // boss: throws ice, then hard stones
					r = Kind(n, RoundType.Boss, 25 + more, 30 + more);
					r.bossThrowsSet = new BossThrow[] { new BossThrow { chips = new GameObject[] { ice, ice } } };
					r.bossThrowsRand = new BossThrow[] { new BossThrow { chips = new GameObject[] { hardStone } }, new BossThrow { chips = new GameObject[] { ice } } };
					r.boosters = new GameObject[] { Prefabs.boosters[0], Prefabs.boosters[2], Prefabs.boosters[5], Prefabs.boosters[7] };
					break;
				case 13: // cannons shoot up each turn
					r = Ordinary(n, 20 + more, 10 + more);
					r.cells[1].setObjLayers[1] = cannon;
					r.cells[4].setObjLayers[1] = cannon;
					break;
				default: // 4 (with a tutorial) and its repeats
					r = Ordinary(n, 18 + more, 10 + more);
					if (n == 4)
						r.tutorial = tutorial;
					break;
			}
			rounds[n - 1] = r.gameObject;
		}
	}

	/// <summary>An ordinary 4-colour level on a 6x6 board, every colour a goal, boosters 1-6.</summary>
	static Round Ordinary(int n, int moves, int count)
	{
		Round r = Levels.L(n, 6, 6, moves, 4, 300 * count, 600 * count, 900 * count, Levels.T(0, count), Levels.T(1, count), Levels.T(2, count), Levels.T(3, count));
		r.boosters = new GameObject[6];
		System.Array.Copy(Prefabs.boosters, r.boosters, r.boosters.Length);
		return r;
	}

	/// <summary>A Manual, Claw or Boss level.</summary>
	static Round Kind(int n, RoundType type, int moves, int count)
	{
		Round r = Ordinary(n, moves, count);
		r.typround = type;
		return r;
	}
}
