/*
 * Reports in-app purchases to AppsFlyer: TrackAppflyerPurchase puts the product, price and
 * currency into a string dictionary under AppsFlyer's af_ keys and sends it as an af_purchase rich
 * event.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the game's AppsFlyer events; made on first use and kept across scene loads.
/// </summary>
public class AppsflyerManager : MonoBehaviour
{
    private static AppsflyerManager instance;

    public static AppsflyerManager Instance
    {
        get
        {
            // Unity's bool test on objects also counts a destroyed instance as missing, so a new
            // one is made in that case too.
            if (!instance)
            {
                var go = new GameObject("AppsflyerManager");
                instance = go.AddComponent<AppsflyerManager>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    public void TrackAppflyerPurchase(string productId, int price, string currency)
    {
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        // The price goes out as integer text, so 4 is sent as "4" with no decimal part.
        eventValues.Add("af_revenue", price.ToString());
        eventValues.Add("af_content_id", productId);
        eventValues.Add("af_currency", currency);
        AppsFlyer.trackRichEvent("af_purchase", eventValues);
    }
}
