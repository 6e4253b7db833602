// Stands in for the game's Google Play Billing bridge plugin (Assets.Scripts.Services): init succeeds, no purchase is ever paid; only tests add purchases.
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Services
{
	public class PurchaseInfo
	{
		public string Sku { get; set; }
		public string Token { get; set; }
		public bool IsAcknowledged { get; set; }
	}

	public delegate void InitSucceeded();

	public class BillingBridge
	{
		public static event InitSucceeded OnInitSucceeded;
		static readonly List<PurchaseInfo> purchases = new List<PurchaseInfo>();
		static readonly List<string> skus = new List<string>();

		public void InitBillingService(string[] inAppSkus)
		{
			skus.Clear(); skus.AddRange(inAppSkus);
			if (OnInitSucceeded != null) OnInitSucceeded();
		}

		// The purchase screen is not shown here and nothing is paid, so no purchase follows.
		public void StartBillingFlow(string sku)
		{
			Console.WriteLine("Billing: purchase of " + sku + (skus.Contains(sku) ? "" : " (unknown product)") + " started; not paid, nothing bought");
		}

		public IEnumerable<PurchaseInfo> GetPurchases() { return purchases.ToArray(); }

		public void ConsumePurchase(string token) { purchases.RemoveAll(p => p.Token == token); }

		// Test hook only: a paid, unacknowledged purchase as the store would list it after the purchase screen.
		public static PurchaseInfo AddTestPurchase(string sku)
		{
			var p = new PurchaseInfo { Sku = sku, Token = Guid.NewGuid().ToString("N"), IsAcknowledged = false };
			purchases.Add(p);
			return p;
		}
	}
}
