using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules of a round's HUD (moves, score bar, the cards of a Manual round), of the win window (MenuComplete: which phases b_next
/// leaves for the map, by the level's earlier score, the last level and the next location), and of
/// the map (GameController's phases, the level markers) and of a friend's row (the name shown).
/// </summary>
public class RulesMenus
{
	/// <summary>Moves never go below 0 (then the moves are done); the stars sit along the bar by
	/// their share of star3 and the mask covers the part of the bar not yet earned.</summary>
	[Fact]
	public void HudMovesStopAtZeroAndTheScoreBarFills()
	{
		TestGame.LoadLevel(1);
		HudRound hud = Base.hudRound();
		Round r = Base.currentRound();
		Assert.False(hud.IsMovesDone());
		hud.AddMoves(-100);
		Assert.Equal(0, hud.GetCountMoves());
		Assert.True(hud.IsMovesDone());
		GameObject scores = Base.getChildObjectByName(hud.gameObject, "scores");
		float start = Base.getChildObjectByName(scores, "start").transform.localPosition.x;
		float end = Base.getChildObjectByName(scores, "end").transform.localPosition.x;
		Assert.Equal(start + (end - start) * r.grid.star1 / r.grid.star3, Base.getChildObjectByName(scores, "star1").transform.localPosition.x, 3);
		Assert.Equal(end, Base.getChildObjectByName(scores, "star3").transform.localPosition.x, 3);
		Transform mask = Base.getChildObjectByName(scores, "mask").transform;
		hud.AddScore(r.grid.star3 / 4);
		Assert.Equal(0.75f, mask.localScale.x, 3);
		hud.AddScore(r.grid.star3);
		Assert.Equal(0f, mask.localScale.x, 3);
		Assert.Equal(r.grid.star3 * 5 / 4, hud.GetScore());
	}

	/// <summary>A Manual round (level 8, four goals of 6) splits each goal over two cards, the
	/// larger first (6 gives 4 and 2); two are handed out and the rest wait in the pool.</summary>
	[Fact]
	public void ManualRoundSplitsEachGoalOverTwoCards()
	{
		TestGame.LoadLevel(8);
		Dictionary<int, List<string>> cards = new Dictionary<int, List<string>>();
		foreach (ChipTask t in TestGame.All<ChipTask>())
		{
			if (!cards.ContainsKey(t.subtypeChip))
				cards[t.subtypeChip] = new List<string>();
			cards[t.subtypeChip].Add(TestGame.Text("text", t.gameObject));
		}
		Assert.Equal(4, cards.Count);
		foreach (List<string> c in cards.Values)
		{
			c.Sort();
			Assert.Equal("2,4", string.Join(",", c));
		}
		Assert.Equal("6", GameObject.Find("boxestext").GetComponent<TMPro.TextMeshPro>().text);
	}

	/// <summary>The phases b_next of MenuComplete leaves (top first): a new level opens on the map
	/// only the first time a level that is not the last is won; before a location that is not
	/// open (three keys) the map waits for the player, and a location never started opens itself.
	/// (The first win of an ordinary level is the play test's.)</summary>
	[Theory]
	[InlineData(2, 500, null, "NextLevel")]
	[InlineData(45, 0, null, "NextLevel")]
	[InlineData(15, 0, null, "OpenNewLocation")]
	[InlineData(15, 0, "1,1,0", "OpenNewLevel,WaitUser")]
	[InlineData(15, 0, "1,1,1", "OpenNewLevel,NextLevel")]
	public void NextAfterAWinLeavesThesePhases(int level, int before, string keys, string phases)
	{
		TestGame.LoadLevel(level, d =>
		{
			string[] k = keys == null ? null : keys.Split(',');
			if (keys != null)
				d.SetLocation(1, "false", TestGame.Ago(60), k[0], k[1], k[2], r => { });
		}, true);
		Base.levScoresBefore = before;
		Base.PhasesStack.Clear();
		Base.sendMessageToObject("InterfaceController", "OpenComplete");
		Game.Frames(2);
		Assert.Equal(Phases.MenuComplete, Base.GamePhase);
		GameObject next = Base.getChildObjectByName(GameObject.Find("MenuComplete(Clone)"), "b_next");
		Host.SetPointer(Camera.main.WorldToScreenPoint(next.transform.position), true);
		Host.Frame(Game.Step);
		List<string> got = new List<string>();
		foreach (object p in Base.PhasesStack)
			got.Add(p.ToString());
		Host.SetPointer(new Vector3(-10000, -10000, 0), false);
		Game.Frames(1);
		Assert.Equal(phases, string.Join(",", got));
	}

	/// <summary>The map takes a stacked phase before a queued one, and the next only once the
	/// running one is over; NextLevel after the last level stays on the last.</summary>
	[Fact]
	public void MapTakesStackedPhasesFirstOneAtATime()
	{
		TestGame.LoadMenu();
		Base.PhasesStack.Clear();
		Base.TasksPhasesQueue.Clear();
		Base.SubGamePhase = SubPhases.None;
		Base.curRound = 45;
		Base.TasksPhasesQueue.Enqueue(Phases.Replay);
		Base.PhasesStack.Push(Phases.NextLevel);
		Game.Frames(1);
		Assert.Equal(45, Base.curRound);
		Assert.Equal(Phases.WaitUser, Base.GamePhase);
		Assert.Equal(SubPhases.Step1, Base.SubGamePhase);
		Game.Frames(3);
		Assert.Single(Base.TasksPhasesQueue);
	}

	[Fact]
	public void MapMarkersShowTheKindOfEachLevel()
	{
		TestGame.LoadMenu();
		foreach (string k in new string[] { "1:round_simple", "8:round_manual", "10:round_claw", "12:round_boss" })
		{
			string[] a = k.Split(':');
			GameObject marker = Base.map().GetMapRound(int.Parse(a[0]));
			Assert.Equal(a[1], Base.getChildObjectByName(marker, "type_round").GetComponent<SpriteRenderer>().sprite.name);
		}
	}

	/// <summary>A friend's row (invite, send lives) shows the first word of the name, cut to 10
	/// letters past 20, the Cyrillic "і" and "ё" swapped for look-alikes; a name that starts with
	/// a space stays whole.</summary>
	[Theory]
	[InlineData("Сёмін Ivan", "Семiн")]
	[InlineData(" Ann Lee", " Ann Lee")]
	[InlineData("Abcdefghijklmnopqrstu X", "Abcdefghij")]
	public void FriendRowShowsAShortName(string name, string shown)
	{
		TestGame.LoadMenu();
		Base.friendId.Clear();
		Base.friendName.Clear();
		Base.friendId.Add("7");
		Base.friendName.Add(name);
		GameObject row = Object.Instantiate(Base.interfaceController().fbSendLivesMenu.GetComponent<FBMenuSendLives>().friendRow);
		row.GetComponent<FBFriendRow>().numRow = 0;
		Game.Frames(1);
		Assert.Equal(shown, Base.getChildObjectByName(row, "name").GetComponent<TMPro.TextMeshPro>().text);
		Base.friendId.Clear();
		Base.friendName.Clear();
	}
}
