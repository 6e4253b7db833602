/*
 * Tests boosters, lives, coins, the store and the offer, then ads, settings, the tutorial, rate-us
 * and chests. Each test starts from a map at a chosen level, with saved prefs written first. The
 * booster and energy prefs hold a count and a time joined by ';'. That time comes from Ago in
 * minutes, so moving it back tests a recharge or refill. Billing and Facebook calls are seen only
 * as log lines. BillingBridge hands in test purchases that the game grants when it resumes.
 */
using System;
using Assets.Scripts.Services;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>Boosters, lives, coins and the store, the offer.</summary>
public class PlayMeta : PlayTest
{
	/// <summary>
	/// A booster counts as used while the back_used sprite under it is enabled.
	/// </summary>
	static bool Used(string booster) { return Base.getChildObjectByName(Obj(booster), "back_used").GetComponent<SpriteRenderer>().enabled; }

	[Fact]
	public void BoostersAreUsedOnTheBoardAndCounted()
	{
		Map(4);
		Round r = Play(5);
		Assert.Equal(1, Boosters(1));
		Assert.False(Used("booster1"));
		Tap("booster1");
		Assert.Equal(Phases.Booster1, Base.GamePhase);
		Assert.NotNull(Obj("taptoset"));
		// The first cell with a simple chip is picked and its layer-1 object kept, so the test can
		// check that booster1 destroys it.
		int c = CellsWith<ChipSimple>()[0];
		GameObject chip = r.cells[c].curObjLayers[1];
		TapAt(r.cells[c].cellx, r.cells[c].celly);
		Assert.True(Until(() => Ready()));
		Assert.True(chip == null);
		Assert.Equal(0, Boosters(1));
		// Using the last booster1 marks it used and shows plus_used in place of its count text.
		Assert.True(Used("booster1"));
		string shown = Run("show booster1");
		Assert.Contains("booster1/plus_used", shown);
		Assert.DoesNotContain("count_text", shown);
		int moves = Moves;
		Tap("booster6");
		Assert.True(Until(() => Ready(), 2));
		// booster6 adds five moves and uses up its only charge.
		Assert.Equal(moves + 5, Moves);
		Assert.Equal(0, Boosters(6));
	}

	[Fact]
	public void EmptyBoosterOpensItsMenuWhichBuysWithCoinsOrOpensTheStore()
	{
		// With booster1's count saved as -1 it shows as used, so tapping it opens its menu.
		Map(4, 1, () => Data.SetBoosterCount(1, -1, d => { }));
		Play(5);
		Assert.True(Used("booster1"));
		Tap("booster1");
		Assert.True(Opened("MenuBooster1"));
		Assert.Equal(Phases.BoosterMenu, Base.GamePhase);
		Assert.Equal("5", Text("textCoins", Obj("MenuBooster1")));
		// 5 coins are not enough, so b_buy opens the store. With 100 more, the buy costs 10: 5 +
		// 100 - 10 = 95, and the booster is back to 1.
		Tap("b_buy");
		Assert.True(Opened("MenuStore"));
		Tap("b_close");
		AddCoins(100);
		Tap("b_buy");
		Assert.True(Until(() => Obj("MenuBooster1") == null, 2));
		Assert.Equal(1, Boosters(1));
		Assert.Equal(95, Coins);
		Assert.False(Used("booster1"));
		Assert.Equal(Phases.WaitUser, Base.GamePhase);
	}

	[Fact]
	public void EmptyBoosterIsRechargedFreeAfterItsHours()
	{
		// booster2 saved at 0 with its time 25 hours back is past its recharge, so on entering the
		// round it refills to 1.
		Map(4, 1, () => Data.SetPref("booster2", "0;" + Ago(25 * 60)));
		Play(5);
		Assert.True(Until(() => Boosters(2) == 1, 3));
		Assert.True(Until(() => !Used("booster2"), 1));
	}

	[Fact]
	public void LivesComeBackOneEvery15MinutesWithTheMapTimer()
	{
		// Two lives with the timer started 31 minutes ago: two 15-minute steps have passed, giving
		// 4. The next life is about 14 minutes off, so the timer reads 13 or 14 minutes.
		Map(1, 1, () => Data.SetPref("energy", "2;" + Ago(31)));
		Assert.True(Until(() => Lives == 4, 3));
		Assert.True(Until(() => Text("textEnergy") == "4", 2));
		Assert.Matches(@"^1[34]:\d\d$", Text("textTimerEnergy"));
	}

	[Fact]
	public void PlusLivesOpensMenuEnergyWhichRefillsWithCoins()
	{
		// One life and 95 added coins show 100. The refill costs 50, leaving 50 coins and 5 lives.
		Map(1, 1, () => { Data.SetPref("energy", "1;" + Ago(1)); AddCoins(95); });
		Tap("b_map_plus_lives");
		Assert.True(Opened("MenuEnergy"));
		Assert.Equal("100", Text("textCoins", Obj("MenuEnergy")));
		Tap("b_plus");
		Assert.True(Opened("MenuStore"));
		Tap("b_close");
		// Closing the store returns to the energy window's phase, so b_buy there is reached.
		Assert.True(Until(() => Phase(Phases.Energy), 2));
		Tap("b_buy");
		Assert.True(Opened("MenuEnergyAdded"));
		Assert.Equal(5, Lives);
		Assert.Equal(50, Coins);
		Tap("b_close");
		Assert.True(Until(() => Obj("MenuEnergyAdded") == null && Text("textEnergy") == "5", 2));
	}

	[Fact]
	public void LevelDetailsWithNoLivesOpensMenuEnergyInsteadOfPlaying()
	{
		// With no lives, b_play in the level details opens the energy window, and the scene stays
		// Menu.
		Map(1, 1, () => Data.SetPref("energy", "0;" + Ago(1)));
		Tap("level2");
		Assert.True(Opened("MenuLevelDetails"));
		Tap("b_play");
		Assert.True(Opened("MenuEnergy"));
		Assert.Equal("Menu", Scene);
		Tap("b_buy");
		Assert.True(Opened("MenuStore"));
	}

	[Fact]
	public void StoreStartsBillingAndGrantsATestPurchaseOnResume()
	{
		SignedIn();
		Tap("b_map_plus_coins");
		Assert.True(Opened("MenuStore"));
		Assert.Equal(Phases.Store, Base.GamePhase);
		Assert.Equal("5", Text("textCoins", Obj("MenuStore")));
		// The store hides its own plus button.
		Assert.False(Base.getChildObjectByName(Obj("MenuStore"), "b_plus").activeSelf);
		string buy = Tap("b_buy1");
		// Starting a purchase only logs it; the coins stay at 5 until a purchase comes back.
		Assert.Contains("Billing: purchase of coins1 started", buy);
		Assert.Contains("FB: app event fb_mobile_initiated_checkout 0.99", buy);
		Assert.Equal(5, Coins);
		// The test purchase of coins2 is granted on resume: the FB purchase is logged, 120 coins
		// turn 5 into 125, and no purchase is left pending.
		BillingBridge.AddTestPurchase("coins2");
		Assert.Contains("FB: purchase 3.99 USD {\"com.example.game\":\"coins2\"}", Run("pause", "resume"));
		Assert.True(Opened("MenuPurchaseComplete"));
		Assert.Equal(125, Coins);
		Assert.Contains("120", Text("text_earned"));
		Assert.Equal("125", Text("textCoins"));
		Assert.Empty(new BillingBridge().GetPurchases());
	}

	[Fact]
	public void OfferShowsAfterThreeDaysWithItsCountdownAndStartsItsBilling()
	{
		// An offer date 3 days and 5 minutes back turns the offer on. The offer number lies in
		// 1..7 and names its window, MenuOffer plus that number.
		Map(5, 1, () => Data.SetPref("offer_date", Ago(3 * 24 * 60 + 5)));
		Assert.True(Until(() => Shows("box"), 2));
		Assert.True(Data.GetStateOffer());
		int n = Data.GetNumOffer();
		Assert.InRange(n, 1, 7);
		Assert.True(Until(() => Text("textTime") != "", 2));
		// The button's countdown reads days, then hours, minutes and seconds.
		Assert.Matches(@"^\d+d:\d\d:\d\d:\d\d$", Text("textTime", Obj("b_offer")));
		Tap("box_pivot");
		Assert.True(Opened("MenuOffer" + n));
		Assert.Equal(Phases.MenuOffer, Base.GamePhase);
		Assert.Contains("Billing: purchase of offer", Tap("b_buy"));
	}

	[Fact]
	public void NoOfferBeforeThreeDays()
	{
		Map(5, 1, () => { Data.SetNumOffer(1); Data.SetPref("offer_date", Ago(25 * 60)); });
		// Until with a false condition serves as a 1.5-second wait. At 25 hours the offer stays
		// off, and closing the store must not open it either.
		Until(() => false, 1.5f);
		Assert.False(Shows("box"));
		Assert.False(Data.GetStateOffer());
		Tap("b_map_plus_coins");
		Assert.True(Opened("MenuStore"));
		Tap("b_close");
		Assert.False(Opened("MenuOffer1", 1));
	}
}

/// <summary>Ads, settings, tutorial, rate-us, chests.</summary>
public class PlayMenus : PlayTest
{
	/// <summary>From a round: pause, quit the level, exit; returns what the exit printed.</summary>
	static string QuitLevel()
	{
		Tap("b_pause");
		Opened("MenuPause");
		Tap("b_quit_level");
		Opened("MenuExit");
		return Tap("b_exit");
	}

	[Fact]
	public void BackOnTheMapAfterLevel4OrLaterAnInterstitialOrTheHouseAdShows()
	{
		bool interstitial = false, ours = false;
		// Which ad shows depends on the seed, so seeds 1 to 12 are tried until both kinds have
		// shown. Each run must leave activateAdsPlace at 0.
		for (int seed = 1; seed <= 12 && !(interstitial && ours); seed++)
		{
			Map(4, seed);
			Play(5);
			// The interstitial may be logged at the exit or during the wait after it, so both
			// outputs are searched.
			interstitial |= (QuitLevel() + Run("wait 1")).Contains("Ads: interstitial");
			if (Opened("MenuAdsOur", 1))
			{
				ours = true;
				Assert.Equal(Phases.AdsOur, Base.GamePhase);
				Assert.Contains("OpenURL: ", Tap("b_install"));
				Tap("b_close");
				Assert.True(Until(() => Obj("MenuAdsOur") == null, 1));
			}
			Assert.Equal(0, Base.activateAdsPlace);
		}
		Assert.True(interstitial);
		Assert.True(ours);
	}

	[Fact]
	public void NoAdsBackOnTheMapBeforeLevel4()
	{
		Map(2);
		Play(3);
		QuitLevel();
		Assert.False(Opened("MenuAdsOur", 1));
		Assert.DoesNotContain("Ads: interstitial", Log.ToString());
	}

	[Fact]
	public void SettingsSaveSoundAndMusicSwitchLanguageAndGoBackToTitle()
	{
		Map(1);
		Assert.True(Obj("music_map").GetComponent<AudioSource>().isPlaying);
		Tap("b_settings");
		Assert.True(Opened("MenuSettings"));
		Assert.Equal(Phases.Settings, Base.GamePhase);
		Assert.Equal(Application.version, Text("version"));
		Tap("b_sound_off");
		// Sound off saves 0 and draws the red line; tapping music off twice sets the state back to
		// 1 and restarts the map music.
		Assert.Equal(0, Data.GetSoundState());
		Assert.True(Base.getChildObjectByName(Obj("b_sound_off"), "bb_redline").GetComponent<Renderer>().enabled);
		Tap("b_music_off");
		Assert.Equal(0, Data.GetMusicState());
		Assert.False(Obj("music_map").GetComponent<AudioSource>().isPlaying);
		Tap("b_music_off");
		Assert.Equal(1, Data.GetMusicState());
		Assert.True(Obj("music_map").GetComponent<AudioSource>().isPlaying);
		Tap("b_ru");
		// Language 2 is Russian and 1 English, as shown by which id_text object exists.
		Assert.Equal(2, Data.GetLanguageState());
		Assert.NotNull(Obj("id_text_ru"));
		Assert.Null(Obj("id_text_en"));
		Tap("b_en");
		Assert.Equal(1, Data.GetLanguageState());
		Assert.NotNull(Obj("id_text_en"));
		Tap("b_mainmenu");
		Assert.True(Until(() => Scene == "Load", 2));
		// Reloading prefs after returning to the title proves the sound setting was saved.
		Host.ReloadPrefs();
		Assert.Equal(0, Data.GetSoundState());
	}

	[Fact]
	public void LevelWithATutorialOpensItAndClosingItResumesPlay()
	{
		Map(3);
		Tap("level4");
		Opened("MenuLevelDetails");
		Tap("b_play");
		Assert.True(Opened("tutorial", 5));
		Assert.Equal(Phases.MenuTutorial, Base.GamePhase);
		Tap("b_close");
		Assert.True(Until(() => Ready(), 5));
		Assert.Null(Obj("tutorial"));
	}

	[Fact]
	public void Level25DetailsOpenRateUsOnceWhoseButtonOpensTheStoreLink()
	{
		Map(24);
		Tap("level25");
		Assert.True(Opened("MenuRateUs"));
		// isRateUs records that rate-us was shown, so after both windows close and a second
		// passes, a second tap opens only the details.
		Assert.True(Base.isRateUs);
		Assert.Contains("OpenURL: market://details?id=", Tap("b_rateus"));
		Assert.True(Until(() => Obj("MenuRateUs") == null, 1));
		Tap("b_close");
		Assert.True(Until(() => Obj("MenuLevelDetails") == null, 1));
		Until(() => false, 1);
		Tap("level25");
		Assert.True(Opened("MenuLevelDetails"));
		Assert.Null(Obj("MenuRateUs"));
	}

	[Fact]
	public void ChestOpensWhenItsLevelIsReachedAndItsWindowFollows()
	{
		Map(2);
		Assert.Equal("chest_closed", Base.getChildObjectByName(Obj("chest1"), "sprite").GetComponent<SpriteRenderer>().sprite.name);
		Play(3);
		PlayOut(0);
		Assert.True(Opened("MenuComplete", 10));
		Tap("b_close");
		Assert.True(Opened("MenuChestBooster1", 15));
		// Winning level 3 swaps the chest sprite to chest_open, and its booster window follows the
		// complete window.
		Assert.Equal("chest_open", Base.getChildObjectByName(Obj("chest1"), "sprite").GetComponent<SpriteRenderer>().sprite.name);
		Tap("b_ok");
		Assert.True(Until(() => Obj("MenuChestBooster1") == null, 2));
		Assert.Equal(Phases.WaitUser, Base.GamePhase);
	}
}
