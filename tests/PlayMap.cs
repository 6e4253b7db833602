/*
 * Drives the map through the shared test helpers: a location's door and clouds, buying its keys,
 * its unlock timer and the window counting it down, the location window after a win, rewarded
 * videos for moves and coins, and the other-games list. Each test starts the map at a level,
 * sometimes with a callback that writes saved data, then taps named objects and waits with Until.
 * WaitUser with an empty phase stack is read as the sign that every window and step has finished.
 */
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>Map locations, rewarded video (out of moves, video coins), the other-games window.</summary>
public class PlayMap : PlayTest
{
	/// <summary>
	/// True while a cloud of location1 is drawn; a cloud belongs to location1 when its transform's
	/// great-grandparent has that name.
	/// </summary>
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
		// The location is saved as started one minute ago with no keys, so it stays shut. The 20
		// coins added to the 5 a fresh game holds make 25, and the buy at 12 leaves 13.
		Map(15, 1, () => { Data.SetLocation(1, "true", Ago(1), "0", "0", "0", d => { }); AddCoins(20); });
		Assert.True(Shows("door"));
		Assert.True(CloudsShow());
		Tap("level16");
		// A shut location's level must not open its details; the short wait of 1 keeps this
		// failing check quick.
		Assert.False(Opened("MenuLevelDetails", 1));
		Tap("location1");
		Assert.True(Opened("MenuLocation"));
		Assert.Equal(Phases.MenuLocation, Base.GamePhase);
		Assert.Equal("12", Text("price"));
		Tap("b_buy");
		// The purchase runs the opening steps, and door and clouds are read only once they have
		// all finished.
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
		// Ago counts minutes, so this start lies 3 days and 5 minutes back, past the timer, and
		// the map opens the location without a tap.
		Map(15, 1, () => Data.SetLocation(1, "true", Ago(3 * 24 * 60 + 5), "0", "0", "0", d => { }));
		Assert.True(Until(() => !Shows("door") && Phase(Phases.WaitUser) && Base.PhasesStack.Count == 0, 10));
		string opened = null;
		Data.GetLocation(1, d => opened = d.location_active);
		Assert.Equal("opened", opened);
		Tap("level16");
		Assert.True(Opened("MenuLevelDetails"));
	}

	/// <summary>An area that begins at level 1 (its tap opens it at once) is open with that level won.</summary>
	[Fact]
	public void LocationFromLevel1IsOpenWithItsFirstLevelWon()
	{
		Map(1);
		// startRound 1 makes the location begin at level 1; the next line reruns the map's check
		// so the state is saved without a reload.
		Base.map().GetLocation(1).GetComponent<MapLocation>().startRound = 1;
		Base.map().CheckStateRoundsMap(); // as the map does when it loads
		string active = null;
		Data.GetLocation(1, d => active = d.location_active);
		Assert.Equal("opened", active);
	}

	/// <summary>The window counts down the location's unlock time, minutes too, and gives a key once
	/// that time is over, also when it opens later than that.</summary>
	[Fact]
	public void LocationWindowCountsDownItsUnlockTimeAndThenGivesAKey()
	{
		Map(15, 1, () => Data.SetLocation(1, "true", Ago(1), "0", "0", "0", d => { }));
		MapLocation l = Base.map().GetLocation(1).GetComponent<MapLocation>();
		// A 30-minute unlock started 1 minute ago leaves 29 minutes, which reads 00:28:xx once the
		// first seconds have passed.
		l.hoursUnlock = 0;
		l.minutesUnlock = 30;
		Tap("location1");
		Assert.True(Opened("MenuLocation"));
		Assert.True(Until(() => Text("textTime", Obj("MenuLocation")) != "", 2));
		Assert.Matches("^00:28:[0-5][0-9]$", Text("textTime", Obj("MenuLocation")));
		Tap("MenuLocation/b_close");
		// Moving the start to 31 minutes ago passes the 30 minutes while the window is closed, so
		// the next opening must give the key.
		Data.SetLocation(1, "true", Ago(31), "0", "0", "0", d => { });
		Tap("location1");
		Assert.True(Opened("MenuLocation"));
		string key1 = null;
		// The lookup runs inside Until because the window writes key1, read here as "-1", after it
		// opens.
		Assert.True(Until(() => { Data.GetLocation(1, d => key1 = d.location_key1); return key1 == "-1"; }, 2));
	}

	[Fact]
	public void WinningTheLevelBeforeALocationOpensItsWindowAloneAndItsCloseReturnsToTheMap()
	{
		Map(14, 4); // on this board a cross splash breaks a wall and the cracked wall that replaces it
		Play(15);
		PlayOut(0);
		Assert.True(Opened("MenuComplete", 10));
		Tap("b_next");
		// After the win the house ad comes first and the location window follows; no chest window
		// may appear.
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
		// With the moves used up the window opens, and its coin text matches the saved coins.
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
		// 5 coins plus the video's 5 make 10, and one coin video is counted.
		Assert.Equal(10, Coins);
		Assert.Equal(1, Data.GetCountVideoCoins());
		Tap("MenuVideoCoins/b_close");
		Assert.True(Until(() => Phase(Phases.WaitUser), 2));
		TapIn("HudMapVideoCoins", "box_pivot");
		Assert.True(Opened("MenuVideoCoins"));
		Assert.Contains("Ads: rewarded video", Tap("b_watch"));
		Assert.True(Opened("MenuEarnedCoins"));
		Tap("b_ok");
		// A second video adds 5 more: 10 + 5 = 15.
		Assert.True(Until(() => Coins == 15, 2));
	}

	[Fact]
	public void OtherGamesWindowListsItsRowsAndARowOpensItsStoreLink()
	{
		Map(1);
		Tap("b_games");
		Assert.True(Opened("MenuGames"));
		Assert.Equal(Phases.MenuGames, Base.GamePhase);
		// Rows are built after the window opens, so the test waits for two before it takes the
		// second.
		Assert.True(Until(() => All<GameRow>().Count >= 2, 3, true));
		GameRow row = All<GameRow>()[1];
		Assert.True(Until(() => Text("name", row.gameObject) == row.gamename, 1));
		Assert.Contains(All<GameRow>(), r => r.gamename == "Second game");
		// Tapping a row opens its Android store link, which shows in the log as OpenURL.
		Assert.Contains("OpenURL: " + row.url_android_store, TapAt(row.gameObject));
	}
}
