// Stand-in for the AppsFlyer SDK: each call prints one line and is kept in Logged.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public static class AppsFlyer
{
    public static readonly List<string> Logged = new List<string>();

    /// <summary>
    /// The AppsFlyer SDK sends this event to its service; this stub only prints and records it.
    /// </summary>
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) { Keep("trackRichEvent " + eventName + " " + JsonConvert.SerializeObject(eventValues)); }
    public static void setAppsFlyerKey(string key) { Keep("setAppsFlyerKey " + key); }
    public static void setIsDebug(bool shouldEnable) { Keep("setIsDebug " + shouldEnable); }
    public static void setAppID(string appleAppId) { Keep("setAppID " + appleAppId); }
    public static void init(string key, string callbackObject) { Keep("init " + key + " " + callbackObject); }
    public static void setCustomerUserID(string id) { Keep("setCustomerUserID " + id); }

    private static void Keep(string line)
    {
        Debug.Log("AppsFlyer." + line);
        Logged.Add(line);
    }
}
