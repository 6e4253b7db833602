/*
 * Sells coin packs and offers through a billing bridge. OnEnable creates the bridge, listens for
 * its init-success event and registers the eight product ids. Purchases start through
 * purchaseProduct; when the app resumes, each purchase not yet acknowledged is consumed and
 * credited by FinalizePurchase. Offer purchases grant coins and boosters from values stored by
 * purchaseOffer before the flow starts. Each coin credit opens the purchase-complete menu through
 * its callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreController : MonoBehaviour
{
    private DataController datacontroller;
    /// <summary>
    /// Coins credited for coins1 to coins5, set in the inspector.
    /// </summary>
    public int countCoins1;
    public int countCoins2;
    public int countCoins3;
    public int countCoins4;
    public int countCoins5;

    private Assets.Scripts.Services.BillingBridge billingBridge;
    private bool billingInitialized;

    private void OnEnable()
    {
        // A new bridge is made on every enable; billingInitialized stays false until the static
        // success event fires.
        billingBridge = new Assets.Scripts.Services.BillingBridge();

        Assets.Scripts.Services.BillingBridge.OnInitSucceeded += () => {

            billingInitialized = true;

        };

        // These ids must match the names tested in priceProduct and FinalizePurchase.
        var inAppSKUs = new string[] {
        "coins1",
        "coins2",
        "coins3",
        "coins4",
        "coins5",
        "offer1",
        "offer2",
        "offer3"
    };
        billingBridge.InitBillingService(inAppSKUs);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Purchases are scanned only on resume, when pauseStatus is false.
        if (!pauseStatus)
        {
            // handling of "Deffered Payments"
            // more details at https://developer.android.com/google/play/billing/billing_library_overview#pending
            IEnumerable<Assets.Scripts.Services.PurchaseInfo> purchases = billingBridge.GetPurchases();
            foreach (var purchase in purchases)
            {
                if (!purchase.IsAcknowledged)
                {
                    // hande your aknolwedged purchase here and provide items to user or other things
                    billingBridge.ConsumePurchase(purchase.Token);
                    FinalizePurchase(purchase);
                }
            }
        }
    }
    void Start()
    {
        datacontroller = Base.dataController();

    }

    /// <summary>
    /// Price reported to analytics only; an unknown id gives 0.
    /// </summary>
    float priceProduct(string product)
    {
        float price = 0;
        if (product == "coins1")
        {
            price = 0.99f;
        }
        if (product == "coins2")
        {
            price = 3.99f;
        }
        if (product == "coins3")
        {
            price = 8.99f;
        }
        if (product == "coins4")
        {
            price = 14.99f;
        }
        if (product == "coins5")
        {
            price = 24.99f;
        }
        if (product == "offer1")
        {
            price = 0.99f;
        }
        if (product == "offer2")
        {
            price = 1.99f;
        }
        if (product == "offer3")
        {
            price = 2.99f;
        }
        return price;

    }

    void Update()
    {

    }

    /// <summary>
    /// Held in memory between purchaseOffer and FinalizePurchase; a second purchaseOffer before the
    /// first completes overwrites them.
    /// </summary>
    int offercoins;
    int offerBoosterNum;
    int offerBoosterCount;

    public void purchaseOffer(int numoffer, int coins, int numbooster, int countbooster)
    {
        offercoins = coins;
        offerBoosterNum = numbooster;
        offerBoosterCount = countbooster;
        // e.g. numoffer 2 buys "offer2".
        purchaseProduct("offer" + numoffer.ToString());
    }

    public void purchaseProduct(string sku)
    {
        // Before the bridge reports success this does nothing, not even the analytics event.
        if (billingInitialized)
        {
            billingBridge.StartBillingFlow(sku);
            Base.analyticsController().InitiatedCheckoutEvent(priceProduct(sku));
        }
    }

    private void FinalizePurchase(Assets.Scripts.Services.PurchaseInfo purchase)
    {
        Base.analyticsController().PurchaseEvent(purchase.Sku, priceProduct(purchase.Sku));
        if (purchase.Sku == "coins1")
        {
            datacontroller.SetCoinsCount(countCoins1, SetCoinsCountCallback);

        }
        else if (purchase.Sku == "coins2")
        {
            datacontroller.SetCoinsCount(countCoins2, SetCoinsCountCallback);

        }
        else if (purchase.Sku == "coins3")
        {
            datacontroller.SetCoinsCount(countCoins3, SetCoinsCountCallback);

        }
        else if (purchase.Sku == "coins4")
        {
            datacontroller.SetCoinsCount(countCoins4, SetCoinsCountCallback);

        }
        else if (purchase.Sku == "coins5")
        {
            datacontroller.SetCoinsCount(countCoins5, SetCoinsCountCallback);

        }
        else if (purchase.Sku == "offer1" || purchase.Sku == "offer2" || purchase.Sku == "offer3")
        {
            // Coins and boosters are credited by separate requests, each with its own callback.
            datacontroller.SetCoinsCount(offercoins, SetCoinsCountCallback);
            datacontroller.SetBoosterCount(offerBoosterNum, offerBoosterCount, SetCountBoosterCallback);

        }
    }
    void SetCoinsCountCallback(DataResult sdata)
    {
        // Shows coins_count_plus from the result, then sends BuyCoinsEvent to the interface
        // controller.
        GameObject w = Base.interfaceController().OpenMenu(Base.interfaceController().purchaseCompleteMenu);
        w.GetComponent<MenuPurchaseComplete>().SetCoins(sdata.coins_count_plus);
        Base.sendMessageToObject("InterfaceController", "BuyCoinsEvent");
    }
    void SetCountBoosterCallback(DataResult sdata)
    {
        // Round HUD boosters are rebuilt only when the purchase lands during the Round scene.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Round")
        {
            Base.hudRound().InitBoosters();
        }
    }

}
