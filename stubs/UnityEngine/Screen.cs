// Stand-in for Unity's Screen and SleepTimeout (UnityEngine): a fixed 1280x720 landscape display; sleepTimeout is a value.
namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }
}
