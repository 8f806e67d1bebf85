// Stand-in for the AppLovin Unity plugin (static AppLovin): a rewarded video is always ready; showing it reports
// display, video start and stop, reward approval and hiding to the listener object by SendMessage
// ("onAppLovinEventReceived"), one event per frame as the plugin delivers them. Interstitials never load and show nothing.
using System.Collections.Generic;
using UnityEngine;

public static class AppLovin
{
    sealed class Courier : MonoBehaviour
    {
        void Update()
        {
            if (pending.Count == 0) return;
            string ev = pending.Dequeue();
            GameObject listener = listenerName == null ? null : GameObject.Find(listenerName);
            if (listener != null) listener.SendMessage("onAppLovinEventReceived", ev);
        }
    }

    static readonly Queue<string> pending = new Queue<string>();
    static string listenerName;
    static Courier courier;

    public static void SetSdkKey(string key)
    {
        Debug.Log("AppLovin.SetSdkKey");
    }

    public static void InitializeSdk()
    {
        Debug.Log("AppLovin.InitializeSdk");
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
        listenerName = gameObjectName;
    }

    public static void PreloadInterstitial()
    {
        Send("LOADINTERFAILED");
    }

    public static void LoadRewardedInterstitial()
    {
        Send("LOADEDREWARDED");
    }

    public static bool HasPreloadedInterstitial()
    {
        return false;
    }

    public static bool IsIncentInterstitialReady()
    {
        return true;
    }

    public static void ShowInterstitial()
    {
        Debug.Log("AppLovin.ShowInterstitial: no interstitial");
    }

    public static void ShowRewardedInterstitial()
    {
        Debug.Log("AppLovin.ShowRewardedInterstitial: video played to the end");
        Send("DISPLAYEDREWARDED");
        Send("VIDEOBEGAN");
        Send("VIDEOSTOPPED");
        Send("REWARDAPPROVED");
        Send("HIDDENREWARDED");
    }

    static void Send(string ev)
    {
        if (courier == null)
        {
            pending.Clear();
            var go = new GameObject("AppLovinPlugin");
            Object.DontDestroyOnLoad(go);
            courier = go.AddComponent<Courier>();
        }
        pending.Enqueue(ev);
    }
}
