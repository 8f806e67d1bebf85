// Stand-in for the Kiip rewards plugin: there are no reward moments, so saveMoment always finishes with nothing to show.
using System;
using UnityEngine;

public class Kiip
{
    public class Content
    {
        public int quantity;
    }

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
        Debug.Log("Kiip.saveMoment " + momentId + ": no reward moment");
        if (onSaveMomentFinishedEvent != null) onSaveMomentFinishedEvent(false);
    }

    public static void showPoptart()
    {
        Debug.Log("Kiip.showPoptart: nothing to show");
    }
}
