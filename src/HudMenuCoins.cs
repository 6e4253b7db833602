/*
 * Shows the coin balance in menu windows, reading it at Start and on each coin-purchase event. Its
 * plus button opens the store unless the game is already in the Store phase, and in that phase
 * Start also removes the button.
 */
using UnityEngine;
using TMPro;

public class HudMenuCoins : MonoBehaviour
{
    void OnEnable()
    {
        InterfaceController.OnCoinsBuy += new InterfaceController.CoinsBuy(CheckCoins);
    }
    void OnDisable()
    {
        InterfaceController.OnCoinsBuy -= new InterfaceController.CoinsBuy(CheckCoins);
    }

    void CheckCoins()
    {
        Base.dataController().GetCoinsCount(GetCoinsCountCallback);
    }
    /// <summary>
    /// The text changes only when the asynchronous result arrives.
    /// </summary>
    void GetCoinsCountCallback(DataResult sdata)
    {
        GameObject textCoins = Base.getChildObjectByName(gameObject, "textCoins");
        TextMeshPro coinsText = textCoins.GetComponent<TextMeshPro>();
        coinsText.text = sdata.coins_count.ToString();
    }

    void Start()
    {
        CheckCoins();
        // Deactivating the button here, together with the phase test in Update, keeps the store
        // from being opened from inside itself.
        if (Base.GamePhase == Phases.Store)
        {
            Base.getChildObjectByName(gameObject, "b_plus").SetActive(false);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (BaseController.touchEventBeganByObject(gameObject, "b_plus")  && Base.GamePhase != Phases.Store) 
        { 
            Base.sendMessageToObject("InterfaceController", "OpenStore");
        }
    }
}
