using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>Map locations, rewarded video (out of moves, video coins), the other-games window.</summary>
public class JobsMap : JobTest
{
	static bool CloudsShow()
	{
		foreach (MapCloud c in All<MapCloud>())
			if (c.GetComponent<Renderer>().enabled && c.transform.parent.parent.parent.name == "location1")
				return true;
		return false;
	}

	[Fact]
	public void LocationHoldsItsLevelsShutUntilItsKeysAreBoughtThenOpensWithDoorAndClouds()
	{
		Map(15, 1, () => { Data.SetLocation(1, "true", Ago(1), "0", "0", "0", d => { }); AddCoins(20); });
		Assert.True(Shows("door"));
		Assert.True(CloudsShow());
		Tap("level16");
		Assert.False(Opened("MenuLevelDetails", 1));
		Tap("location1");
		Assert.True(Opened("MenuLocation"));
		Assert.Equal(Phases.MenuLocation, Base.GamePhase);
		Assert.Equal("12", Text("price"));
		Tap("b_buy");
		Assert.True(Until(() => Phase(Phases.WaitUser) && Base.PhasesStack.Count == 0, 10));
		Assert.Equal(13, Coins);
		Assert.False(Shows("door"));
		Assert.False(CloudsShow());
		Assert.True(Shows("key3"));
		Tap("level16");
		Assert.True(Opened("MenuLevelDetails"));
	}

	[Fact]
	public void LocationOpensByItselfWhenItsUnlockTimerHasGivenAllKeys()
	{
		Map(15, 1, () => Data.SetLocation(1, "true", Ago(3 * 24 * 60 + 5), "0", "0", "0", d => { }));
		Assert.True(Until(() => !Shows("door") && Phase(Phases.WaitUser) && Base.PhasesStack.Count == 0, 10));
		string opened = null;
		Data.GetLocation(1, d => opened = d.location_active);
		Assert.Equal("opened", opened);
		Tap("level16");
		Assert.True(Opened("MenuLevelDetails"));
	}

	[Fact]
	public void WinningTheLevelBeforeALocationOpensItsWindowAloneAndItsCloseReturnsToTheMap()
	{
		Map(14, 4); // on this board a cross splash breaks a wall and the cracked wall that replaces it
		Play(15);
		PlayOut(0);
		Assert.True(Opened("MenuComplete", 10));
		Tap("b_next");
		Assert.True(Opened("MenuAdsOur"));
		Tap("b_close");
		Assert.True(Opened("MenuLocation", 20));
		Assert.Null(Obj("MenuChestBooster3"));
		Tap("b_close");
		Assert.True(Until(() => Phase(Phases.WaitUser) && Base.PhasesStack.Count == 0, 3));
	}

	[Fact]
	public void OutOfMovesVideoGivesTwoMoves()
	{
		Map(1);
		Play(2);
		PlayOut(6, 10);
		Assert.True(Opened("MenuOutOfMoves"));
		Assert.Equal(Coins.ToString(), Text("textCoins", Obj("MenuOutOfMoves")));
		Assert.NotNull(Obj("b_watchvideo"));
		Assert.Contains("Ads: rewarded video", Tap("b_watchvideo"));
		Assert.True(Until(() => Ready(), 3));
		Assert.Equal(2, Moves);
		Assert.Null(Obj("MenuOutOfMoves"));
	}

	[Fact]
	public void MapVideoCoinsButtonShowsAndAVideoGivesFiveCoins()
	{
		Map(1);
		Assert.NotNull(Obj("box_pivot"));
		TapIn("HudMapVideoCoins", "box_pivot");
		Assert.True(Opened("MenuVideoCoins"));
		Assert.Contains("Ads: rewarded video", Tap("b_watch"));
		Assert.True(Opened("MenuEarnedCoins"));
		Tap("b_ok");
		Assert.True(Until(() => Obj("MenuEarnedCoins") == null, 2));
		Assert.Equal(10, Coins);
		Assert.Equal(1, Data.GetCountVideoCoins());
		Tap("MenuVideoCoins/b_close");
		Assert.True(Until(() => Phase(Phases.WaitUser), 2));
		TapIn("HudMapVideoCoins", "box_pivot");
		Assert.True(Opened("MenuVideoCoins"));
		Assert.Contains("Ads: rewarded video", Tap("b_watch"));
		Assert.True(Opened("MenuEarnedCoins"));
		Tap("b_ok");
		Assert.True(Until(() => Coins == 15, 2));
	}

	[Fact]
	public void OtherGamesWindowListsItsRowsAndARowOpensItsStoreLink()
	{
		Map(1);
		Tap("b_games");
		Assert.True(Opened("MenuGames"));
		Assert.Equal(Phases.MenuGames, Base.GamePhase);
		Assert.True(Until(() => All<GameRow>().Count >= 2, 3, true));
		GameRow row = All<GameRow>()[1];
		Assert.True(Until(() => Text("name", row.gameObject) == row.gamename, 1));
		Assert.Contains(All<GameRow>(), r => r.gamename == "Second game");
		Assert.Contains("OpenURL: " + row.url_android_store, TapAt(row.gameObject));
	}
}
