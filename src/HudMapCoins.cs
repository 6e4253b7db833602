/*
 * Shows the coin balance on the map, reading it from the data controller at Start and again each
 * time the coin-purchase event fires; the plus-coins button opens the store in the WaitUser phase.
 */
using UnityEngine;
using TMPro;

public class HudMapCoins : MonoBehaviour
{
    void OnEnable()
    {
        InterfaceController.OnCoinsBuy += new InterfaceController.CoinsBuy(checkCoins);
    }
    void OnDisable()
    {
        InterfaceController.OnCoinsBuy -= new InterfaceController.CoinsBuy(checkCoins);
    }
    void Start()
    {
        checkCoins();

    }
    void Update()
    {
        // Tag-based touch check, so any object tagged b_map_plus_coins triggers it.
        if (BaseController.touchEventBeganByTag("b_map_plus_coins") && Base.GamePhase == Phases.WaitUser) 
        { 
            Base.sendMessageToObject("InterfaceController", "OpenStore");
        }
    }

    void checkCoins()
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



}
