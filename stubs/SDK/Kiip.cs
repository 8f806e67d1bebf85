// Stand-in for the Kiip rewards plugin: every saved moment finishes with a reward ready (a poptart); showing the poptart
// gives its content, 50 coins, which the player takes, and closes it. The plugin's answers come on the next frame.
using System;
using UnityEngine;

/// <summary>
/// A static flag links the two calls: saveMoment's deferred callback sets it and showPoptart clears
/// it, so showPoptart in the same frame as saveMoment, or twice after one save, only logs.
/// </summary>
public class Kiip
{
    public class Content
    {
        public int quantity;
    }

    const int RewardCoins = 50;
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
        StandInRunner.NextFrame(() => { poptartReady = true; if (onSaveMomentFinishedEvent != null) onSaveMomentFinishedEvent(true); });
    }

    public static void showPoptart()
    {
        if (!poptartReady) { Debug.Log("Kiip.showPoptart: nothing to show"); return; }
        poptartReady = false;
        Debug.Log("Kiip.showPoptart: the player takes " + RewardCoins + " coins");
        StandInRunner.NextFrame(() => { if (onShowPoptartEvent != null) onShowPoptartEvent(); });
        StandInRunner.NextFrame(() => { if (onContentEvent != null) onContentEvent(new Content { quantity = RewardCoins }); });
        StandInRunner.NextFrame(() => { if (onDismissPoptartEvent != null) onDismissPoptartEvent(); });
    }
}
