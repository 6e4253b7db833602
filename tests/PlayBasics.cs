/*
 * xUnit tests that play the game through the statically imported TestGame helpers and the PlayTest
 * base: each test starts at the title or on the map, acts with Run commands, Tap and Drag, then
 * waits with Until before asserting. The checks read the game's static state (Base.curRound,
 * Base.GamePhase), the scene name, sprite names and texts of objects, lives and the score saved
 * through Data.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>Basic play: title to level 1, the map, a swap, win and lose, pause and exit.</summary>
public class PlayBasics : PlayTest
{
	[Fact]
	public void NewPlayerTapsPlayAndLandsInLevel1()
	{
		Start();
		// Before anything is tapped, the show listing must contain the play button under its full
		// path.
		Assert.Contains("HudLoad/Buttons/b_play", Run("show"));
		Run("tap b_play");
		// Until returns whether its condition came true, so asserting it makes a load that never
		// finishes fail here rather than at a later check.
		Assert.True(Until(() => Ready()));
		Assert.Equal("Round", Scene);
		Assert.Equal(1, Base.curRound);
		Assert.Equal(15, Moves);
		string show = Run("show");
		Assert.Contains("board   x:", show);
		Assert.Contains("Hud_round/moves/movestext", show);
		// Level 1 starts with 15 moves and 25 cells holding a plain chip; the swap test expects
		// the same 25 after a refill.
		Assert.Equal(25, CellsWith<ChipSimple>().Count);
	}

	[Fact]
	public void MapShowsWonLevelsAndOpensDetailsOfAnOpenLevelOnly()
	{
		Map(1);
		Assert.Equal("Menu", Scene);
		// Map(1) is expected to leave level 1 won, which is why curRound already reads 2 and level
		// 1 shows its third star while level 2 shows none.
		Assert.Equal(2, Base.curRound);
		GameObject l1 = Obj("level1"), l2 = Obj("level2");
		Assert.Equal("map_round_on", l1.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("map_round_off", l2.GetComponent<SpriteRenderer>().sprite.name);
		Assert.True(Base.getChildObjectByName(l1, "round_star3").GetComponent<SpriteRenderer>().enabled);
		Assert.False(Base.getChildObjectByName(l2, "round_star1").GetComponent<SpriteRenderer>().enabled);
		Tap("level3");
		// Level 3 is not open yet, so tapping it must not open the details window, while level 2
		// does.
		Assert.False(Opened("MenuLevelDetails", 1));
		Tap("level2");
		Assert.True(Opened("MenuLevelDetails", 2));
		Assert.Equal(Phases.LevelDetails, Base.GamePhase);
		Assert.Contains("2", Text("dtitle_en"));
		Tap("b_play");
		Assert.True(Until(() => Ready()));
		Assert.Equal(2, Base.curRound);
		// Level 2 starts with 8 moves, against 15 for level 1.
		Assert.Equal(8, Moves);
	}

	[Fact]
	public void SwapThatMatchesRemovesLineRefillsScoresAndSpendsAMove()
	{
		Round r = Level1();
		Swap s = FindSwap();
		GameObject a = r.cells[s.a].curObjLayers[1], b = r.cells[s.b].curObjLayers[1];
		// The chips are captured before the move: after the swap b stands at s.a and a at s.b, so
		// each line cell maps to the chip that will stand there when the line forms.
		List<GameObject> line = s.cells.ConvertAll(c => c == s.a ? b : c == s.b ? a : r.cells[c].curObjLayers[1]);
		Drag(s.a, s.b);
		Assert.True(Until(() => Ready()));
		Assert.Equal(14, Moves);
		Assert.True(Score > 0);
		// GameObject's == counts a destroyed object as null, so this checks that each captured
		// chip was destroyed.
		Assert.All(line, g => Assert.True(g == null, "a chip of the line is gone"));
		Assert.Equal(25, CellsWith<ChipSimple>().Count);
		Assert.All(All<ChipSimple>(), c => Assert.Empty(c.cellmovefull)); // each fall's path ends with it
	}

	[Fact]
	public void AfterFourIdleSecondsThreeChipsOfAMoveShowTheHint()
	{
		Round r = Level1();
		string show = Run("wait 5", "show");
		List<int> hint = new List<int>();
		for (int c = 0; c < r.cells.Length; c++)
			if (r.cells[c].curObjLayers[1].GetComponent<Animation>().playing == "hint")
				hint.Add(c);
		Assert.Equal(3, hint.Count);
		// Split yields one more piece than there are markers, hence the minus one: three markers
		// give four pieces.
		Assert.Equal(3, show.Split("(hint)").Length - 1);
		// Each hinted chip is mapped to the cell it would move to (a to b, b to a, others stay),
		// and some swap's line must contain all three.
		Assert.Contains(Swaps(), s => hint.TrueForAll(c => s.cells.Contains(c == s.a ? s.b : c == s.b ? s.a : c)));
	}

	[Fact]
	public void SwapThatMakesNoLineSwapsBackAndCostsNothing()
	{
		Round r = Level1();
		Swap s = FindSwap(false);
		GameObject a = r.cells[s.a].curObjLayers[1], b = r.cells[s.b].curObjLayers[1];
		Vector3 pa = a.transform.position;
		Drag(s.a, s.b);
		// The result of Until is not asserted; the checks below test the swap-back directly, with
		// 0.01 as the tolerance on float positions.
		Until(() => Phase(Phases.WaitUser) && (a.transform.position - pa).magnitude < 0.01f, 3);
		Assert.Same(a, r.cells[s.a].curObjLayers[1]);
		Assert.Same(b, r.cells[s.b].curObjLayers[1]);
		Assert.True((a.transform.position - pa).magnitude < 0.01f);
		// A failed swap spends no move and scores nothing.
		Assert.Equal(15, Moves);
		Assert.Equal(0, Score);
	}

	[Fact]
	public void WinningSavesBestScoreOpensNextLevelOnMapAndNextShowsItsDetails()
	{
		Level1();
		PlayOut(1);
		Assert.Equal(Phases.Complete, Base.GamePhase);
		Assert.True(Opened("MenuComplete"));
		int score = Score;
		// The window shows the round's score as plain digits.
		Assert.Equal(score.ToString(), Text("text_score"));
		Tap("b_next");
		Assert.True(Opened("MenuLevelDetails", 15));
		Assert.Equal("Menu", Scene);
		Assert.Equal(2, Base.curRound);
		Assert.Equal("Level 2", Text("dtitle_en"));
		// The best score saved for level 1 equals the score just made.
		Assert.Equal(score, Data.GetScorePref(1));
		Assert.Equal("map_round_on", Obj("level1").GetComponent<SpriteRenderer>().sprite.name);
		// The player's portrait is expected within half a unit of level 2 on the map.
		Assert.True((Obj("portrait_me").transform.position - Obj("level2").transform.position).magnitude < 0.5f);
	}

	[Fact]
	public void OutOfMovesThenFailedTakesALifeAndReplayShowsTheLevelAgain()
	{
		Map(1);
		int lives = Lives;
		Play(2);
		PlayOut(6, 10);
		Assert.True(Opened("MenuOutOfMoves"));
		Assert.Equal(0, Moves);
		// Closing the out-of-moves window leads to the failed window.
		Tap("b_close");
		Assert.True(Opened("MenuFailed"));
		Assert.Equal(Phases.MenuFailed, Base.GamePhase);
		Assert.Equal("Level 2", Text("title_en"));
		Tap("b_reply");
		Assert.True(Opened("MenuLevelDetails", 10));
		Assert.Equal("Menu", Scene);
		Assert.Equal("Level 2", Text("dtitle_en"));
		Assert.Equal(lives - 1, Lives);
		// A failed level costs one life and saves no score.
		Assert.Equal(0, Data.GetScorePref(2));
	}

	[Fact]
	public void PauseResumesAndExitLeavesTheLevelForALife()
	{
		Level1();
		int lives = Lives;
		Tap("b_pause");
		Assert.True(Opened("MenuPause"));
		Assert.Equal(Phases.Pause, Base.GamePhase);
		Transform pause = Obj("MenuPause").transform;
		// The window is moved away first so that the re-layout after the turn can be seen.
		pause.position = new Vector3(3, 3, pause.position.z);
		Host.SetScreen(1280, 720); // the device turns: the open window is laid out again
		Game.Frames(2);
		Assert.Equal(Camera.main.transform.position.x, pause.position.x);
		Assert.Equal(0.8f, Board().transform.localScale.x); // and the board is sized for landscape
		Tap("b_back_to_game");
		Assert.Equal(Phases.WaitUser, Base.GamePhase);
		Assert.Null(Obj("MenuPause"));
		Tap("b_pause");
		Opened("MenuPause");
		Tap("b_quit_level");
		Assert.True(Opened("MenuExit"));
		Tap("b_exit");
		Assert.True(Until(() => Scene == "Menu", 5));
		// Leaving a level from the pause menu costs a life, as failing does.
		Assert.Equal(lives - 1, Lives);
	}
}
