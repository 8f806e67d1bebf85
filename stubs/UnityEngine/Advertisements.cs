// Stand-in for Unity Ads (UnityEngine.Advertisements): a rewarded video placement is always ready and reports on the
// next frame that it was watched to the end (ShowResult.Finished); the default (interstitial) placement is never ready
// and showing it shows nothing.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed = 0, Skipped = 1, Finished = 2 }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady() { return false; }

        public static bool IsReady(string placementId) { return placementId != null; }

        public static void Show() { Debug.Log("Advertisement (stand-in): no interstitial to show"); }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Advertisement (stand-in): video " + placementId + " watched to the end");
            if (showOptions != null && showOptions.resultCallback != null)
            {
                var callback = showOptions.resultCallback;
                StandInRunner.NextFrame(() => callback(ShowResult.Finished));
            }
        }
    }
}
