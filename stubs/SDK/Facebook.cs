// Stand-in for the Facebook Unity SDK (Facebook.Unity.FB): initialises at once and logs each call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete = null)
        {
            Debug.Log("FB.Init");
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("FB.LogPurchase " + logPurchase + " " + currency + " " + MiniJSON.Json.Serialize(parameters));
        }
    }
}
