using System;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>Bonuses made by matches and fired by the chip above them; the special chips; mania time.</summary>
public class JobsChips
{
	/// <summary>Makes the bonus by a swap that want accepts, then plays on, matching over the bonus,
	/// until its effect shows.</summary>
	static void MakeAndFire(int level, Func<Swap, bool> want, string bonus, string effect)
	{
		Assert.NotNull(PlayWith(level, want));
		Watched.Add(bonus);
		Watched.Add(effect);
		int moves = Moves;
		Assert.True(Match(0, s => want(s) ? 100 + s.len : s.len));
		Assert.Equal(moves - 1, Moves);
		Assert.Contains(bonus, Seen);
		for (int i = 0; i < 15 && !Seen.Contains(effect); i++)
		{
			Round r = Board();
			Match(0, s => s.cells.Exists(c => r.cells[c].curObjLayers[0] != null) ? 100 : s.len);
		}
		Assert.Contains(effect, Seen);
	}

	[Fact]
	public void PlusBonusFromFourInALineSendsParticles()
	{
		MakeAndFire(3, s => s.len == 4 && !s.cross, "bonus_plus", "plus_particle");
	}

	[Fact]
	public void CrossBonusFromAnLOrTClearsRowAndColumn()
	{
		MakeAndFire(5, s => s.cross && s.len < 5, "bonus_cross", "cross_splash");
	}

	[Fact]
	public void RainbowBonusFromFiveInALineSendsParticles()
	{
		MakeAndFire(7, s => s.len >= 5, "bonus_rainbow", "rainbow_particle");
	}

	[Fact]
	public void NoPlusBonusBeforeLevel3()
	{
		Assert.NotNull(PlayWith(2, s => s.len == 4 && !s.cross));
		Watched.Add("bonus_plus");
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
		Assert.Equal("0", Text("movestext"));
	}
}
