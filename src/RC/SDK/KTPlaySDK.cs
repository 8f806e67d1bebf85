/*
 * Starts the KTPlay community service once with this app's key and secret, and forwards the show
 * call only after that start.
 */
using System;
using KT.Unity;

namespace RC.SDK
{
    // Static entry point for the KTPlay community screen. Calls made before Init do nothing.
    public class KTPlaySDK : BaseSDK
    {
        private const string AppKey = "YOUR_KTPLAY_APP_KEY";
        private const string AppSecret = "YOUR_KTPLAY_APP_SECRET";

        public static event Action<bool> isEnableEvent = delegate { };

        private static bool started;

        public override void Init()
        {
            if (!WasInit && !started)
            {
                KTPlay.StartWithAppKey(AppKey, AppSecret);
                started = true;
                WasInit = true;
                // Listeners subscribed before Init get the enabled state once, right after the
                // start. IsKTPlayEnabled reads it again on demand.
                isEnableEvent(KTPlay.IsEnabled());
            }
        }

        public static bool IsKTPlayEnabled()
        {
            return started && KTPlay.IsEnabled();
        }

        public static void Show()
        {
            if (started)
                KTPlay.Show();
        }
    }
}
