using System;
using System.IO;
using UnityEngine;
using TMPro;
using Xunit;

/// <summary>
/// DataController's stored rules (lives, coins, boosters, offer, video coins, language, locations)
/// and the timers on the map and in a round that read its dates: a life per 15 minutes, a free
/// booster after hoursRenew, the offer after 3 days and for its hoursRenew, video coins per day.
/// </summary>
public class RulesData
{
	/// <summary>A DataController on a new, empty prefs folder.</summary>
	static DataController Data()
	{
		Host.Reset();
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		Host.ReloadPrefs();
		return new GameObject("DataController").AddComponent<DataController>();
	}

	static DataResult got;

	static void Keep(DataResult r)
	{
		got = r;
	}

	static int Lives(DataController d)
	{
		d.GetEnergyCount(Keep);
		return got.energy_count;
	}

	[Fact]
	public void LivesStartAtFiveStayWithinZeroToFiveAndRestartTheRechargeDate()
	{
		DataController d = Data();
		string old = "1/1/2001 12:50:00 AM";
		Assert.Equal(5, Lives(d));
		d.SetEnergyCount(-1, Keep);
		Assert.Equal("true", got.resp);
		Assert.Equal(4, Lives(d));
		Assert.NotEqual(old, Base.date_energy);
		Assert.True(DateTime.Now - DateTime.Parse(Base.date_energy) < TimeSpan.FromMinutes(1)); // spending from full starts the clock
		d.SetPref("energy", "3;" + old);
		d.SetEnergyCount(-1, Keep);
		Assert.Equal(2, Lives(d));
		Assert.Equal(old, Base.date_energy); // spending from a partial stock keeps it
		d.SetEnergyCount(-7, Keep);
		Assert.Equal(0, Lives(d));
		Assert.Equal(old, Base.date_energy);
		AndroidLocalNotification.Notification n = AndroidLocalNotification.Sent[AndroidLocalNotification.Sent.Count - 1];
		Assert.Equal(100, n.Id);
		Assert.Equal(5 * 15 * 60, n.DelaySeconds); // the reminder when all five are back
		int sent = AndroidLocalNotification.Sent.Count;
		d.SetEnergyCount(9, Keep);
		Assert.Equal(5, Lives(d));
		Assert.NotEqual(old, Base.date_energy); // adding below full restarts it
		Assert.Equal(sent, AndroidLocalNotification.Sent.Count); // full: no reminder
	}

	[Fact]
	public void BestScoreIsKept()
	{
		DataController data = Data();
		data.SetScorePref(3, 120);
		data.SetScorePref(3, 80);
		Assert.Equal(120, data.GetScorePref(3));
		Assert.Equal(0, data.GetScorePref(4));
	}

	[Fact]
	public void CoinsStartAtFiveAndAreNotClamped()
	{
		DataController d = Data();
		d.SetCoinsCount(-7, Keep);
		Assert.Equal(-7, got.coins_count_plus);
		d.GetCoinsCount(Keep);
		Assert.Equal(-2, got.coins_count);
	}

	[Fact]
	public void BoosterStartsAtOneAndEachChangeRestartsItsDate()
	{
		DataController d = Data();
		d.GetBoosterCount(3, Keep);
		Assert.Equal(1, got.booster_count[3]);
		Assert.Equal(1, Base.booster_count[3]);
		d.SetPref("booster3", "1;1/1/2001 12:50:00 AM");
		d.SetBoosterCount(3, -2, Keep);
		d.GetBoosterCount(3, Keep);
		Assert.Equal(-1, got.booster_count[3]);
		Assert.NotEqual("1/1/2001 12:50:00 AM", Base.booster_date[3]);
		d.GetBoosterCount(4, Keep);
		Assert.Equal(1, Base.booster_count[4]); // each booster has its own record
	}

	/// <summary>The stored default language: Russian for the Russian networks or a Russian,
	/// Ukrainian or Belarusian system, English otherwise; once stored it is kept.</summary>
	[Theory]
	[InlineData(SocNet.Vkontakte, SystemLanguage.English, 2)]
	[InlineData(SocNet.None, SystemLanguage.Ukrainian, 2)]
	[InlineData(SocNet.Facebook, SystemLanguage.English, 1)]
	public void LanguageDefault(SocNet net, SystemLanguage system, int language)
	{
		DataController d = Data();
		SocNet oldNet = Base.SocialNet;
		try
		{
			Base.SocialNet = net;
			Application.systemLanguage = system;
			Assert.Equal(language, d.GetLanguageState());
			Application.systemLanguage = SystemLanguage.Russian;
			Base.SocialNet = SocNet.None;
			Assert.Equal(language, d.GetLanguageState());
		}
		finally
		{
			Base.SocialNet = oldNet;
			Application.systemLanguage = SystemLanguage.English;
		}
	}

	[Fact]
	public void LocationsAppendAtTheFirstFreeSlotAndUnstoredOnesAreClosed()
	{
		DataController d = Data();
		d.GetLocation(2, Keep);
		Assert.Equal("false", got.location_active);
		Assert.Equal("1/1/2099 1:00:00 PM", got.location_date);
		Assert.Equal("0", got.location_key1);
		d.SetLocation(1, "true", "d1", "1", "0", "0", Keep);
		d.SetLocation(-1, "false", "d2", "1", "1", "0", Keep); // goes to 2
		d.GetLocation(2, Keep);
		Assert.Equal("d2", got.location_date);
		Assert.Equal("1", got.location_key2);
		d.GetLocation(-1, Keep); // the first free slot: always the defaults
		Assert.Equal("false", got.location_active);
		Assert.Equal("1/1/2099 1:00:00 PM", got.location_date);
	}

	/// <summary>Map HudMapEnergy (the play test sees lives come back): before 15 minutes no life
	/// comes and the timer counts down to the next; a full stock shows "Full".</summary>
	[Theory]
	[InlineData(2, 10, "^0[34]:[0-5][0-9]$")]
	[InlineData(5, 100, "^Full$")]
	public void LivesTimerOnTheMap(int lives, int minutesAgo, string timer)
	{
		TestGame.LoadMenu(d => d.SetPref("energy", lives + ";" + TestGame.Ago(minutesAgo)));
		Assert.Equal(lives, Base.count_energy);
		Assert.Equal(lives.ToString(), GameObject.Find("textEnergy").GetComponent<TextMeshPro>().text);
		Assert.Matches(timer, GameObject.Find("textTimerEnergy").GetComponent<TextMeshPro>().text);
	}

	/// <summary>A used-up booster of a round stays used until hoursRenew (24) hours have passed.</summary>
	[Fact]
	public void UsedBoosterStaysUsedBeforeItsHours()
	{
		TestGame.LoadLevel(5, d => d.SetPref("booster1", "0;" + TestGame.Ago(23 * 60 + 50)));
		Game.Run("wait 2");
		Booster b = null;
		foreach (GameObject g in Base.hudRound().boosterscur)
			if (g.GetComponent<Booster>().numbooster == 1)
				b = g.GetComponent<Booster>();
		Assert.Equal(0, b.countBooster);
		Assert.True(b.IsUsed());
	}

	/// <summary>HudMapOffer, an open offer (offer 1, 48 hours): it shows its time left, days
	/// first, and closes once its hours are over, not when a day of them is.</summary>
	[Theory]
	[InlineData(24 * 3600 - 0.95, true, "^(1d:00:00:00|0d:23:59:5[0-9])$")]
	[InlineData(49 * 3600, false, null)]
	public void OpenOfferLastsItsHours(double secondsAgo, bool active, string left)
	{
		TestGame.LoadMenu(d =>
		{
			d.SetStateOffer(true);
			d.SetNumOffer(1);
		});
		HudMapOffer offer = GameObject.Find("b_offer").GetComponent<HudMapOffer>();
		Base.dataController().SetPref("offer_date", TestGame.Ago(secondsAgo / 60));
		offer.InitOffer(); // as the map does; its clock is checked every second
		Game.Frames(31);
		if (active)
			Assert.Matches(left, Base.getChildObjectByName(offer.gameObject, "textTime").GetComponent<TextMeshPro>().text);
		Assert.Equal(active, offer.active);
		Assert.Equal(active, Base.dataController().GetStateOffer());
	}

	/// <summary>MenuOffer (offer 1) counts down the offer's hours, days first, and stays open until
	/// they are over, not when a day of them is; an offer shorter than a day shows 0 days.</summary>
	[Theory]
	[InlineData(48, 24 * 3600 - 0.95, "^(1d:00:00:00|0d:23:59:5[0-9])$")]
	[InlineData(12, 3600, "^0d:10:59:[0-5][0-9]$")]
	public void OfferWindowCountsDownItsHours(int hours, double secondsAgo, string left)
	{
		TestGame.LoadMenu(d =>
		{
			d.SetStateOffer(true);
			d.SetNumOffer(1);
		});
		Base.dataController().SetPref("offer_date", TestGame.Ago(secondsAgo / 60));
		Base.sendMessageToObject("InterfaceController", "OpenOffer");
		Game.Frames(1);
		TestGame.Obj("MenuOffer1").GetComponent<MenuOffer>().hoursRenew = hours;
		Game.Frames(31);
		Assert.NotNull(TestGame.Obj("MenuOffer1"));
		Assert.Matches(left, TestGame.Text("textTime", TestGame.Obj("MenuOffer1")));
	}

	/// <summary>HudMapVideoCoins: four rewarded videos a day (no offer at 4); a day after the date
	/// of the fourth the count starts again from 0.</summary>
	[Theory]
	[InlineData(25 * 60, true, 0)]
	[InlineData(60, false, 4)]
	public void VideoCoinsFourADay(int minutesAgo, bool offered, int count)
	{
		TestGame.LoadMenu(d =>
		{
			d.SetCountVideoCoins(4);
			d.SetPref("videocoins_date", TestGame.Ago(minutesAgo));
		});
		GameObject box = Base.getChildObjectByName(GameObject.Find("HudMapVideoCoins"), "box_pivot");
		Assert.Equal(offered, box.activeSelf);
		Assert.Equal(count, Base.dataController().GetCountVideoCoins());
	}
}
