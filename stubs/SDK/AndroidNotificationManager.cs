// Stand-in for the Android local-notification plugin (AndroidNotificationManager): scheduled and cancelled
// notifications are written to the log.
using System;
using UnityEngine;

public enum AndroidNotificationIcon
{
    Small
}

public class AndroidNotificationParams
{
    public int Id;
    public TimeSpan Delay;
    public string Title;
    public string Message;
    public string Ticker;
    public string LargeIcon;
    public bool Sound;
    public bool Vibrate;
    public bool Light;
    public AndroidNotificationIcon SmallIcon;
    public Color SmallIconColor;
}

public static class AndroidNotificationManager
{
    public static void SendCustom(AndroidNotificationParams p)
    {
        // Only logs; the plugin posts a notification after Delay, so none ever appears.
        Debug.Log("Notification scheduled: id=" + p.Id + " in " + (int)p.Delay.TotalSeconds + " s: " + p.Title + " - " + p.Message);
    }

    public static void Cancel(int id)
    {
        Debug.Log("Notification cancelled: id=" + id);
    }

    public static void CancelAll()
    {
        Debug.Log("Notification cancelled: all");
    }
}
