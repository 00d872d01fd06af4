using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class UnityAnalyticsController : MonoBehaviour
{


    /// <summary>
    /// Sends a single test analytics event with fixed sample values, then logs that it was sent.
    /// </summary>
    public void UASendCustomEvent()
    {
        var gameInfo = new Dictionary<string, object>();
        gameInfo.Add("potions", 1);
        gameInfo.Add("coins", 10);
        gameInfo.Add("activeWeapon", 10);

        Analytics.CustomEvent("clickButtonTest", gameInfo);

        Debug.Log("UA Custom Event send it");
    }
}
