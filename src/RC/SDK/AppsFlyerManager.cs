/*
 * Keeps one long-lived copy of a configured AppsFlyerManager and reports the app launch and rich
 * events through the AppsFlyer plugin. Init clones the given object once, then InitAppsFlyer sets
 * the key and app id, tracks the launch, keeps the clone across scene loads and marks it
 * initialized.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RC.SDK
{
    // Singleton wrapper over the AppsFlyer plugin: starts tracking with AppsFlyerSDK's key and app id and
    // sends the marketing events.
    public class AppsFlyerManager : BaseSDKManager
    {
        private static AppsFlyerManager instanceCache;

        private AppsFlyerManager() { }

        public static AppsFlyerManager Instance
        {
            get { return instanceCache; }
        }

        public static bool WasInit
        {
            get { return Instance != null && Instance.InitWasSuccess; }
        }

        public static void Init(AppsFlyerManager appsFlyerManager)
        {
            if (instanceCache == null)
            {
                // Instantiate clones the passed object. While the cache is set, later Init calls
                // are ignored, even with another object.
                instanceCache = Instantiate(appsFlyerManager);
                Instance.InitAppsFlyer();
            }
        }

        public void InitAppsFlyer()
        {
            Debug.Log("AppsFlyerManager.InitAppsFlyer");
            AppsFlyer.setAppsFlyerKey(AppsFlyerSDK.AppsFlyerKey);
            AppsFlyer.setAppID(AppsFlyerSDK.AppID);
            AppsFlyer.trackAppLaunch();
            DontDestroyOnLoad(gameObject);
            InitWasSuccess = true;
        }

        public void SendEvent(AppsFlyerSDK.EventName eventName, object eventData)
        {
            // The payload is the ToString text of eventData under the key value, so 25 is sent as
            // value "25".
            AppsFlyer.trackRichEvent(eventName.ToString(), new Dictionary<string, string> { { "value", eventData.ToString() } });
        }

        public void SendEvent(AppsFlyerSDK.EventName eventName, string currencyCode, string eventData)
        {
            AppsFlyer.trackRichEvent(eventName.ToString(), new Dictionary<string, string> { { "currency", currencyCode }, { "value", eventData } });
        }
    }
}
