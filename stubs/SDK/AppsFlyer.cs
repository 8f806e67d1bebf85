// Stand-in for the AppsFlyer tracking plugin (static AppsFlyer): each call is logged.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("AppsFlyer.setAppsFlyerKey");
    }

    public static void setAppID(string appId)
    {
        Debug.Log("AppsFlyer.setAppID " + appId);
    }

    public static void trackAppLaunch()
    {
        Debug.Log("AppsFlyer.trackAppLaunch");
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        // Only logs; the plugin sends this event to AppsFlyer.
        Debug.Log("AppsFlyer.trackRichEvent " + eventName + " " + MiniJSON.Json.Serialize(eventValues));
    }
}
