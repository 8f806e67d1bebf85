// Stand-in for the Kiip rewards plugin: every saved moment finishes with a reward ready (a poptart); showing the poptart
// gives its content, 50 coins, which the player takes, and closes it. The plugin's answers come one per frame, as it
// delivers them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Kiip
{
    public class Content
    {
        public int quantity;
    }

    sealed class Courier : MonoBehaviour
    {
        void Update()
        {
            if (pending.Count > 0) pending.Dequeue()();
        }
    }

    const int RewardCoins = 50;
    static readonly Queue<Action> pending = new Queue<Action>();
    static Courier courier;
    static bool poptartReady;

    public static Kiip instance = new Kiip();
    public bool testMode;

    public static event Action<string> sessionFailedToStartEvent;
    public static event Action sessionStartedEvent;
    public static event Action<string> onSaveMomentFailedEvent;
    public static event Action<bool> onSaveMomentFinishedEvent;
    public static event Action<Content> onContentEvent;
    public static event Action onShowNotificationEvent;
    public static event Action onClickNotificationEvent;
    public static event Action onDismissNotificationEvent;
    public static event Action onShowModalEvent;
    public static event Action onDismissModalEvent;
    public static event Action onShowPoptartEvent;
    public static event Action onDismissPoptartEvent;
    public static event Action onVideoShowEvent;
    public static event Action onVideoDismissEvent;

    public static void saveMoment(string momentId)
    {
        Debug.Log("Kiip.saveMoment " + momentId + ": a reward is ready");
        Send(() => { poptartReady = true; if (onSaveMomentFinishedEvent != null) onSaveMomentFinishedEvent(true); });
    }

    public static void showPoptart()
    {
        if (!poptartReady) { Debug.Log("Kiip.showPoptart: nothing to show"); return; }
        poptartReady = false;
        Debug.Log("Kiip.showPoptart: the player takes " + RewardCoins + " coins");
        Send(() => { if (onShowPoptartEvent != null) onShowPoptartEvent(); });
        Send(() => { if (onContentEvent != null) onContentEvent(new Content { quantity = RewardCoins }); });
        Send(() => { if (onDismissPoptartEvent != null) onDismissPoptartEvent(); });
    }

    static void Send(Action ev)
    {
        if (courier == null)
        {
            pending.Clear();
            var go = new GameObject("KiipPlugin");
            UnityEngine.Object.DontDestroyOnLoad(go);
            courier = go.AddComponent<Courier>();
        }
        pending.Enqueue(ev);
    }
}
