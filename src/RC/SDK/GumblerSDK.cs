using System;
using System.Collections.Generic;

namespace RC.SDK
{
    // Static entry point for the Gumbler cash-game SDK: enabled flag and its change event, the hosted match
    // (started when the app hands it over) and its result reports. Calls made before Init do nothing.
    public class GumblerSDK : BaseSDK
    {
        // The cash-games tile shows only after more app starts than this.
        public const int COUNT_OF_START_FOR_GUMBLER = 3;

        public static event Action<bool> isEnableEvent = delegate { };

        private static bool created;

        public override void Init()
        {
            if (!WasInit && !created)
            {
                Gumbler.isGumblerEnabledEvent += enabledChanged;
                Gumbler.openMatchEvent += matchOpened;
                Gumbler.Create();
                created = true;
                WasInit = true;
            }
        }

        public static bool IsGumblerEnabled()
        {
            return created && Gumbler.isGumblerEnabled();
        }

        public static GumblerMatch GetMatch()
        {
            return created ? Gumbler.getMatch() : null;
        }

        public static void ReportOngoingMatchResultJson(Dictionary<string, string> result)
        {
            if (created)
                Gumbler.reportOngoingMatchResultJson(result);
        }

        public static void ReportMatchResultJson(Dictionary<string, string> result)
        {
            if (created)
                Gumbler.reportMatchResultJson(result);
        }

        public static void ReportMatchResultJsonAndReplay(Dictionary<string, string> result)
        {
            if (created)
                Gumbler.reportMatchResultJsonAndReplay(result);
        }

        private static void enabledChanged(bool isEnable)
        {
            isEnableEvent(isEnable);
        }

        private static void matchOpened(GumblerMatch match)
        {
            GumblerGame.GumblerGameController.StartGumblerGame();
        }
    }
}
