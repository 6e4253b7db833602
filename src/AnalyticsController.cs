/*
 * Sends game events to Facebook App Events through the Facebook SDK, but only when Base.SocialNet
 * is Google or Facebook; for any other value, every public method does nothing. Awake, and
 * resuming from pause, activate the app directly if the SDK is ready, or initialize it first and
 * activate in the init callback. Level events carry the level under "fb_level". Booster,
 * out-of-moves and lives purchases all go through CreditSpendEvent, which logs a spent-credits
 * event with the count as its value.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class AnalyticsController : MonoBehaviour {
	
	/// <summary>
	/// Passed to FB.Init so activation runs only after initialization completes, since the SDK must
	/// be initialized before ActivateApp.
	/// </summary>
	private static InitDelegate OnInitComplete = delegate() {
				FB.ActivateApp();
	};
	
	
	void Awake() {
		if (Base.SocialNet==SocNet.Google||Base.SocialNet==SocNet.Facebook)
		{
			if (FB.IsInitialized)
			{
				FB.ActivateApp();
			}
			else
			{
				FB.Init(OnInitComplete);
			}
		}
	}
	
	
	
	void OnApplicationPause(bool pauseStatus) {
		if (Base.SocialNet==SocNet.Google||Base.SocialNet==SocNet.Facebook)
		{
			// pauseStatus is false when the app returns to the foreground, so activation is logged
			// on resume and not when pausing.
			if (!pauseStatus)
			{
				if (FB.IsInitialized)
				{
					FB.ActivateApp();
				}
				else
				{
					FB.Init(OnInitComplete);
				}
			}
		}
	}
	
	
	public void PurchaseEvent(string sku, float price)
	{
		if (Base.SocialNet==SocNet.Google||Base.SocialNet==SocNet.Facebook)
		{
			var parameters = new Dictionary<string, object>();
			// The key is the app's bundle identifier and the value is the SKU; the price is always
			// logged in USD.
			parameters[Application.bundleIdentifier] = sku;
			FB.LogPurchase(price, "USD", parameters);
			
		}
	}
	public void CreditSpendEvent(string category, string item, int level, float count)
	{
		if (Base.SocialNet==SocNet.Google||Base.SocialNet==SocNet.Facebook)
		{
			var parameters = new Dictionary<string, object>();
			// The category becomes the key and the item its value; for example, BoosterBuyEvent(3,
			// 12, 2) logs {"Booster": "booster3", "fb_level": 12} with value 2.
			parameters[category] = item;
			parameters["fb_level"] = level;
			FB.LogAppEvent("fb_mobile_spent_credits", count, parameters);
		}	
	}
	public void InitiatedCheckoutEvent( float count)
	{
		if (Base.SocialNet==SocNet.Google||Base.SocialNet==SocNet.Facebook)
		{
			FB.LogAppEvent("fb_mobile_initiated_checkout", count, null);
		}	
	}
	private void CreateEvent(string category, string action, string label, int param)
	{
	}
	public void OpenLevelEvent(int level)
	{
		if (Base.SocialNet==SocNet.Google||Base.SocialNet==SocNet.Facebook)
		{
			var parameters = new Dictionary<string, object>();
			parameters["fb_level"] = level;
			// A null value logs the event with no numeric amount, so only the parameters carry
			// data.
			FB.LogAppEvent("fb_mobile_level_achieved",null,parameters);
			
		}
	}	
	public void OutOfMovesEvent(int level)
	{
		if (Base.SocialNet==SocNet.Google||Base.SocialNet==SocNet.Facebook)
		{
			var parameters = new Dictionary<string, object>();
			parameters["fb_level"] = level;
			FB.LogAppEvent("Outofmoves",null,parameters);
			
		}
	}
	public void CompleteLevelEvent(int level)
	{
		if (Base.SocialNet==SocNet.Google||Base.SocialNet==SocNet.Facebook)
		{
			var parameters = new Dictionary<string, object>();
			parameters["fb_level"] = level;
			FB.LogAppEvent("CompleteLevel",null,parameters);
			
		}
	}

	public void FailedLevelEvent(int level)
	{
		if (Base.SocialNet==SocNet.Google||Base.SocialNet==SocNet.Facebook)
		{
			var parameters = new Dictionary<string, object>();
			parameters["fb_level"] = level;
			FB.LogAppEvent("FailedLevel",null,parameters);
			
		}
	}
	public void ReplayLevelEvent(int level)
	{
		if (Base.SocialNet==SocNet.Google||Base.SocialNet==SocNet.Facebook)
		{
			var parameters = new Dictionary<string, object>();
			parameters["fb_level"] = level;
			FB.LogAppEvent("ReplayLevel",null,parameters);
			
		}
	}
	public void ExitLevelEvent(int level)
	{
		if (Base.SocialNet==SocNet.Google||Base.SocialNet==SocNet.Facebook)
		{
			var parameters = new Dictionary<string, object>();
			parameters["fb_level"] = level;
			FB.LogAppEvent("ExitLevel",null,parameters);
			
		}
	}
	public void BoosterUseEvent(int numbooster, int level)
	{
		if (Base.SocialNet==SocNet.Google||Base.SocialNet==SocNet.Facebook)
		{
			var parameters = new Dictionary<string, object>();
			// The booster number is sent as a string, while the level stays an integer.
			parameters["BoosterNum"] = numbooster.ToString();
			parameters["fb_level"] = level;
			FB.LogAppEvent("BoosterUse",null,parameters);
			
		}
	}
	public void Booster5MovesUseEvent(int level, int count)
	{
		if (Base.SocialNet==SocNet.Google||Base.SocialNet==SocNet.Facebook)
		{
			// The int count widens to float to fit CreditSpendEvent.
			CreditSpendEvent("Booster", "b_out_of_moves", level, count);
		}
	}
	public void BoosterBuyEvent(int numbooster, int level, int count)
	{
		if (Base.SocialNet==SocNet.Google||Base.SocialNet==SocNet.Facebook)
		{
			CreditSpendEvent("Booster", "booster"+numbooster.ToString(), level, count);
		}
	}
	public void BoosterBuyMapEvent(int numbooster, int level, int count)
	{
		if (Base.SocialNet==SocNet.Google||Base.SocialNet==SocNet.Facebook)
		{
			CreditSpendEvent("BoosterMap", "booster"+numbooster.ToString(), level, count);
		}
	}
	public void LivesBuyEvent(int level, int count)
	{
		if (Base.SocialNet==SocNet.Google||Base.SocialNet==SocNet.Facebook)
		{
			CreditSpendEvent("Lives", "leves", level, count);
		}
	}
	
	/// <summary>
	/// Zero-pads to three digits: 7 gives "007", 42 gives "042", and 150 or 1000 are returned
	/// unchanged; a negative level also passes the first test, so -5 gives "00-5".
	/// </summary>
	private string Levelfull(int level)
	{
		if (level<10)
			return "00"+level.ToString();
		if (level<100)
			return "0"+level.ToString();
		return level.ToString();
	
	}
}
