// Stands in for the Google Mobile Ads Unity plugin (old GoogleMobileAds.Api): interstitial and rewarded video load and show at once; showing prints it.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public enum Gender { Unknown, Male, Female }

	public class AdRequest
	{
		public List<string> Keywords { get; private set; }
		public Gender? Gender { get; private set; }

		public class Builder
		{
			AdRequest request = new AdRequest { Keywords = new List<string>() };
			public Builder AddKeyword(string keyword) { request.Keywords.Add(keyword); return this; }
			public Builder SetGender(Gender gender) { request.Gender = gender; return this; }
			public AdRequest Build() { return request; }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }
	public class Reward : EventArgs { public string Type { get; set; } public double Amount { get; set; } }

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		string adUnitId;
		bool loaded, destroyed;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request)
		{
			if (destroyed) { if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "destroyed" }); return; }
			loaded = true;
			if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Console.WriteLine("Ads: interstitial " + adUnitId + " shown");
			if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}

		public void Destroy() { destroyed = true; loaded = false; }
	}

	public class RewardBasedVideoAd
	{
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		string adUnitId;
		bool loaded;

		RewardBasedVideoAd() { }

		public void LoadAd(AdRequest request, string adUnitId)
		{
			this.adUnitId = adUnitId;
			loaded = true;
			if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return loaded; }

		// A shown video is watched to the end: it rewards, then closes; it must be loaded again for the next show.
		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Console.WriteLine("Ads: rewarded video " + adUnitId + " shown");
			if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
			if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
			if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "coins", Amount = 1 });
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}
	}
}
