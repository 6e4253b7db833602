// Stands in for the Google Mobile Ads Unity plugin (old GoogleMobileAds.Api): interstitial and rewarded video load and show at once; showing prints it.
using System;

namespace GoogleMobileAds.Api
{
	public enum Gender { Female }

	// Every request loads an ad here, so its keywords and gender are not kept.
	public class AdRequest
	{
		public class Builder
		{
			public Builder AddKeyword(string keyword) { return this; }
			public Builder SetGender(Gender gender) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs { }
	public class Reward : EventArgs { }

	public class InterstitialAd
	{
		string adUnitId;
		bool loaded;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
		public void LoadAd(AdRequest request) { loaded = true; }
		public bool IsLoaded() { return loaded; }
		public void Show() { if (loaded) Console.WriteLine("Ads: interstitial " + adUnitId + " shown"); loaded = false; }
		public void Destroy() { loaded = false; }
	}

	public class RewardBasedVideoAd
	{
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<Reward> OnAdRewarded;
		string adUnitId;
		bool loaded;

		RewardBasedVideoAd() { }

		public void LoadAd(AdRequest request, string adUnitId) { this.adUnitId = adUnitId; loaded = true; }
		public bool IsLoaded() { return loaded; }

		// A shown video is watched to the end: it rewards, then closes; it must be loaded again for the next show.
		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Console.WriteLine("Ads: rewarded video " + adUnitId + " shown");
			if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}
	}
}
