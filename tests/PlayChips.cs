/*
 * Tests of bonus chips, special chips and the non-ordinary round types, built on PlayTest and the
 * TestGame helpers. Moves are chosen by functions that score a candidate Swap: the tests give 100,
 * or 100 plus the line length, to the swaps they want and the length or 0 to the rest, and pass
 * them to Match, FindSwap, PlayWith and PlayUntil. Effects are detected by name: a name added to
 * Watched before the action is expected in Seen afterwards.
 */
using System;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>Bonuses made by matches and fired by the chip above them; mania time.</summary>
public class PlayChips : PlayTest
{
	/// <summary>Makes the bonus by a swap that want accepts, then plays on, matching over the bonus,
	/// until its effect shows.</summary>
	static void MakeAndFire(int level, Func<Swap, bool> want, string bonus, string effect)
	{
		Assert.NotNull(PlayWith(level, want));
		// Both names are added before the move so their first appearance is recorded.
		Watched.Add(bonus);
		Watched.Add(effect);
		int moves = Moves;
		// Wanted swaps keep their length on top of 100, so among them longer lines still score
		// higher: a wanted five-line gives 105 against 104 for a wanted four-line.
		Assert.True(Match(0, s => want(s) ? 100 + s.len : s.len));
		// Making the bonus must spend exactly one move.
		Assert.Equal(moves - 1, Moves);
		Assert.Contains(bonus, Seen);
		// At most 15 further matches are tried before the effect is required.
		for (int i = 0; i < 15 && !Seen.Contains(effect); i++)
		{
			Round r = Board();
			// The board is fetched on each pass since matches change it; lines covering a cell
			// with an object on layer 0 are preferred, the rest fall back to their length.
			Match(0, s => s.cells.Exists(c => r.cells[c].curObjLayers[0] != null) ? 100 : s.len);
		}
		Assert.Contains(effect, Seen);
	}

	[Fact]
	public void PlusBonusFromFourInALineSendsParticlesWhenMatchedOver()
	{
		MakeAndFire(3, s => s.len == 4 && !s.cross, "bonus_plus", "plus_particle");
	}

	[Fact]
	public void CrossBonusFromAnLOrTSplashesWhenMatchedOver()
	{
		MakeAndFire(5, s => s.cross && s.len < 5, "bonus_cross", "cross_splash");
	}

	[Fact]
	public void RainbowBonusFromFiveInALineSendsParticlesWhenMatchedOver()
	{
		MakeAndFire(7, s => s.len >= 5, "bonus_rainbow", "rainbow_particle");
	}

	[Fact]
	public void NoPlusBonusBeforeLevel3()
	{
		Assert.NotNull(PlayWith(2, s => s.len == 4 && !s.cross));
		Watched.Add("bonus_plus");
		// Unwanted swaps score 0 here, not their length as in MakeAndFire.
		Assert.True(Match(0, s => s.len == 4 && !s.cross ? 100 : 0));
		Assert.DoesNotContain("bonus_plus", Seen);
	}

	[Fact]
	public void ManiaTimeAfterLevel6TurnsMovesLeftIntoBonusesThenCompletes()
	{
		Map(6);
		Play(7);
		Watched.Add("maniatime_text");
		PlayOut(0, 30);
		Assert.True(Until(() => Obj("MenuComplete") != null, 60));
		Assert.Contains("maniatime_text", Seen);
		// After mania time the moves counter reads 0.
		Assert.Equal("0", Text("movestext"));
	}
}

/// <summary>The special chips: wrap, surprise, hard, ice, cannon, walls.</summary>
public class PlaySpecialChips : PlayTest
{
	[Fact]
	public void LineOfWrapChipsWrapsIntoOnePlainChip()
	{
		// The wanted line is made only of wrap chips apart from the two swapped cells.
		Round r = PlayWith(7, s => s.cells.Count >= 3 && s.cells.TrueForAll(c => Has<ChipWrap>(c) || c == s.a || c == s.b));
		Assert.NotNull(r);
		Swap w = FindSwap(true, s => s.cells.TrueForAll(c => Has<ChipWrap>(c) || c == s.a || c == s.b) ? 100 : 0);
		// Keeps the colour in 1 to 6: colour 8 gives (7 % 6) + 1 = 2, while colour 3 stays 3.
		int colour = (w.colour - 1) % 6 + 1, wraps = CellsWith<ChipWrap>().Count;
		bool merged = false;
		Drag(w.a, w.b);
		// merged latches true once all but one line cell are empty and one line cell holds a
		// plain, non-wrap chip of that colour; Until then also waits for Ready.
		Until(() => (merged |= w.cells.FindAll(c => r.cells[c].curObjLayers[1] == null).Count == w.cells.Count - 1 &&
			w.cells.Exists(c => Has<ChipSimple>(c) && !Has<ChipWrap>(c) && r.cells[c].curObjLayers[1].GetComponent<ChipSimple>().subtypeChip == colour)) && Ready());
		Assert.True(merged, "the wraps gathered into one chip of their colour");
		// Every wrap chip of the line is gone.
		Assert.Equal(wraps - w.cells.Count, CellsWith<ChipWrap>().Count);
	}

	[Fact]
	public void SurpriseChipNextToAMatchBecomesAChip()
	{
		Map(10);
		Play(11);
		System.Collections.Generic.List<int> before = CellsWith<ChipSurprise>();
		Assert.Equal(3, before.Count);
		Assert.True(PlayUntil(() => CellsWith<ChipSurprise>().Count < 3, s => Touches(s, c => Has<ChipSurprise>(c), true) ? 100 : 0, 6));
		// Find gives the first of the three cells that no longer holds a surprise chip, or 0 when
		// none has changed.
		int changed = before.Find(c => !Has<ChipSurprise>(c));
		Assert.True(Has<ChipSimple>(changed) || Has<ChipHard>(changed));
	}

	[Fact]
	public void HardChipNextToAMatchCracksToItsNextLayer()
	{
		Map(8);
		Watched.Add("hard_crack");
		Play(9);
		string before = HardChips();
		Assert.Contains("hard_box", before);
		Assert.True(PlayUntil(() => Seen.Contains("hard_crack"), s => Touches(s, c => Has<ChipHard>(c), true) ? 100 : 0, 6));
		Assert.NotEqual(before, HardChips());
	}

	static string HardChips()
	{
		// Each hard chip gives its cell index joined to its object name, e.g. cell 12 holding
		// hard_box gives 12hard_box, so a crack that renames a chip changes the string.
		return string.Join(",", CellsWith<ChipHard>().ConvertAll(c => c + Board().cells[c].curObjLayers[1].name));
	}

	[Fact]
	public void IceCracksWhenTheChipUnderItIsMatched()
	{
		Map(5);
		Watched.Add("ice_crack");
		Play(6);
		int ice = CellsWith<ChipIce>(2).Count;
		// Level 6 starts with 6 cells counted by CellsWith<ChipIce>(2).
		Assert.Equal(6, ice);
		Assert.Contains("[ice]", Run("show"));
		Assert.True(PlayUntil(() => CellsWith<ChipIce>(2).Count < ice, s => Touches(s, c => Has<ChipIce>(c, 2)) ? 100 : 0, 6));
		Assert.Contains("ice_crack", Seen);
	}

	[Fact]
	public void CannonShootsEachTurnAndItsBulletCountsUpAChip()
	{
		Map(12);
		Watched.Add("bullet");
		Round r = Play(13);
		Assert.Equal(2, CellsWith<ChipCannon>().Count);
		Assert.Contains("bullet", Seen);
		// the settled start's shot: +1 to every chip above each cannon, the top row's too
		Assert.True(Until(() => CellsWith<ChipCannon>().TrueForAll(c =>
		{
			// Walks up from each cannon with CellUp until it turns negative, which happens past
			// the top row; the lambda's parameter is reused as the walking cell.
			for (c = r.CellUp(c); c >= 0; c = r.CellUp(c))
				if (Text("text", r.cells[c].curObjLayers[1]) != "2")
					return false;
			return true;
		}), 2));
	}

	[Fact]
	public void WallCracksWhenAMatchSpansBothSides()
	{
		Map(4);
		Watched.Add("wall_cracked");
		Play(5);
		Round r = Board();
		Assert.Equal(4, r.walls.Length);
		Assert.Contains("wall between", Run("show"));
		// Swaps whose line contains both cells of a wall that is not yet cracked (wallcur not
		// null) score 100.
		Assert.True(PlayUntil(() => Seen.Contains("wall_cracked"), s => Array.Exists(r.walls, w => w.wallcur != null && s.cells.Contains(w.cell1) && s.cells.Contains(w.cell2)) ? 100 : 0, 8));
	}
}

/// <summary>The round types besides the ordinary one: Manual, Claw, Boss.</summary>
public class PlayRoundTypes : PlayTest
{
	/// <summary>Cards on the two task places come from a pool (boxestext) as goals are met.</summary>
	static void CardsComeFromThePool<T>(int level) where T : Component
	{
		Map(level - 1);
		Play(level);
		// Both task places must hold a card at the start.
		Assert.Equal(2, All<T>().Count);
		int pool = int.Parse(Text("boxestext"));
		Assert.True(pool > 0);
		// Plays until the pool count shown in boxestext drops, then expects both places filled
		// again within the limit.
		Assert.True(PlayUntil(() => int.Parse(Text("boxestext")) < pool, s => s.len, 10));
		Assert.True(Until(() => All<T>().Count >= 2, 3));
	}

	[Fact]
	public void ManualRoundHandsOutCardsWithItsCharacter()
	{
		CardsComeFromThePool<TaskManualTransporter>(8);
		// The manual round's character is parented under one of its transporters.
		Assert.Contains(All<CharacterAnim>(), c => c.transform.parent != null && c.transform.parent.GetComponent<TaskManualTransporter>() != null);
	}

	[Fact]
	public void ClawRoundFetchesTheNextCard()
	{
		CardsComeFromThePool<TaskClawTransporter>(10);
	}

	[Fact]
	public void BossLosesLifeThrowsChipsIsStunnedAndBeaten()
	{
		Map(11);
		Play(12);
		CharacterAnimBoss boss = Obj("character_boss").GetComponent<CharacterAnimBoss>();
		Assert.Equal("100", Text("lifecount"));
		// The boss starts with 100 life and no ice on the board.
		Assert.Empty(CellsWith<ChipIce>(2));
		bool stunned = false, thrown = false;
		// The non-short-circuit & evaluates both latches on every check, so thrown still updates
		// while stunned is false; the result is not asserted, the checks below test each part.
		PlayUntil(() => (stunned |= boss.isStars) & (thrown |= CellsWith<ChipIce>(2).Count > 0) && Text("lifecount") == "0", s => s.len, 30);
		Assert.True(thrown, "the boss threw ice on the board");
		Assert.True(stunned);
		Assert.Equal("0", Text("lifecount"));
		// The win window may take up to 60 before it opens.
		Assert.True(Until(() => Obj("MenuComplete") != null, 60));
	}
}
