/*
 * Shows interstitial ads and rewarded videos through the Google Mobile Ads plugin, and passes
 * rewarded-video results back to the game's windows. Awake sets up the shared rewarded video and
 * starts loading it. Loading the "Round" scene loads a fresh interstitial, and ShowAds on the
 * "Menu" scene randomly shows that interstitial, the game's own ad prefab, or nothing. The
 * rewarded handler sets a static flag that the closed handler reads and then clears, so a reward
 * counts only if it arrives before the close of the same viewing.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;

public class AdsController : MonoBehaviour
{
		/// <summary>
		/// Static, so it is shared across scenes and instances; CacheInterstitial destroys the
		/// previous one before replacing it.
		/// </summary>
		public static InterstitialAd interstitial;
		public static RewardBasedVideoAd rewardBasedVideo;
		static bool isRewarded = false;
		public GameObject ourads;

		void Awake ()
		{
			// The plugin's rewarded video is one for the whole game, so its handlers are added once.
			if (rewardBasedVideo == null) {
				rewardBasedVideo = RewardBasedVideoAd.Instance;
				rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
				rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
			}
			CacheRewardedVideo();
		}

		void Start ()
		{

		}

		void Update ()
		{

		}
		/// <summary>
		/// Unity calls this after each scene load, so the interstitial is already loading while the
		/// round is played and can be shown back on the menu.
		/// </summary>
		void OnLevelWasLoaded()
		{
			if (SceneManager.GetActiveScene().name=="Round")
			{
				CacheInterstitial();
			}

		}
		public void ShowAds()
		{
			// The menu must be active, a place number must be pending and curRound must be above
			// 3; resetting activateAdsPlace to 0 allows one attempt per request.
			if (SceneManager.GetActiveScene().name=="Menu"&&Base.activateAdsPlace>0&&Base.curRound>3)
			{
				showAds(Base.activateAdsPlace);
				Base.activateAdsPlace=0;
			}

		}
		private void OpenAdsOur()
		{
			Vector3 pos;
			pos.x=0;
			// Placed at the camera's height so the prefab appears on screen wherever the view has
			// scrolled.
			pos.y=Camera.main.transform.position.y;
			pos.z=-3;
			Instantiate(ourads,pos, Quaternion.identity);
		}
	
		private void showAds(int num_place)
		{

			// The integer Random.Range excludes its upper bound, so range is 0 to 3: 0 or 1 (half
			// the time) shows the interstitial, 2 shows the game's own ad, and 3 shows nothing.
			int range= Random.Range(0, 4);
			if (range<2)
				showOperAds(4, num_place);
			else if (range==2)
				OpenAdsOur();

		}
		private void showOperAds(int num_oper, int num_place)
		{
			// Nothing is shown while Base.isTouchable() is false.
			if (Base.isTouchable())
			{
				if (num_oper==1)
				{
				}
				if (num_oper==2)
				{
				}
				if (num_oper==3)
				{
					if (num_place==1)
					{
					}
					if (num_place==2)
					{
					}
				}
				if (num_oper==4)
				{
					ShowInterstitial();
				}
			}
		}
	
		private AdRequest createAdRequest()
		{
			return new AdRequest.Builder()
			.AddKeyword("game")
			.SetGender(Gender.Female)
			.Build();
		}
		public void CacheInterstitial()
		{
			string interstitialAdUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
			
			if (interstitial != null) {
				interstitial.Destroy();
			}
			interstitial = new InterstitialAd(interstitialAdUnitId);
			interstitial.LoadAd(createAdRequest());
		}
	
		public void ShowInterstitial()
		{
		// If the interstitial has not finished loading, the chance is skipped and not retried.
		if (interstitial.IsLoaded()) {
			interstitial.Show();
		} else {
		}
		}

		public void HandleInterstitialLoaded(object sender, System.EventArgs args)
		{
		}
	
		public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
		{
		}
	
		public void HandleInterstitialOpened(object sender, System.EventArgs args)
		{
		}
	
		void HandleInterstitialClosing(object sender, System.EventArgs args)
		{
		}
		
		public void HandleInterstitialClosed(object sender, System.EventArgs args)
		{
		}
		
		public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
		{
		}
	
		public void CacheRewardedVideo()
		{
			string rewardedAdUnitId = "YOUR_REWARDED_AD_UNIT_ID";
			// Skips the request when a video is already loaded, so repeated Awake calls do not
			// reload it.
			if (!rewardBasedVideo.IsLoaded()) {
				rewardBasedVideo.LoadAd(createAdRequest(), rewardedAdUnitId);
			}
		}

		static void HandleRewardBasedVideoRewarded(object sender, Reward args)
		{
			isRewarded = true;
		}

		// Once the video is closed, the window that asked for it gets the result: the out-of-moves
		// window 2 moves or the failed game, the video-coins window and the map box the coins.
		static void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
		{
			// Starts loading the next video at once so one is ready for the next request.
			Base.adsController().CacheRewardedVideo();
			foreach (GameObject obj in SceneManager.GetActiveScene().GetRootGameObjects()) {
				if (obj.GetComponent<MenuOutOfMoves>() != null) obj.SendMessage(isRewarded ? "ReturnToGame" : "FailedWatchVideo");
				if (obj.GetComponent<MenuVideoCoins>() != null && isRewarded) {
					Base.sendMessageToObject("HudMapVideoCoins", "OnVideoFinish");
					obj.SendMessage("OnVideoFinish");
				}
			}
			// Reset so the next viewing starts unrewarded.
			isRewarded = false;
		}

		public bool isRewardedVideoLoaded ()
		{
			return rewardBasedVideo.IsLoaded();
		}
		
	
		public void ShowRewardedAd ()
		{
			if (rewardBasedVideo.IsLoaded()) {
				rewardBasedVideo.Show();
			}
		}

}
