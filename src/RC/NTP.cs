using System;
using System.Diagnostics;
using System.Globalization;

namespace RC
{
    // Network time (UTC). The source is the machine's clock; if the environment variable
    // GAME_CLOCK holds an ISO date-time, the clock starts at that instant when the setting is
    // first seen (read at each use, so a changed setting restarts it) and runs on from there.
    // The source always answers, so IsOk is always true.
    public class NTP
    {
        private static readonly NTP instance = new NTP();
        private static string clockSetting;
        private static DateTime? clockStart;
        private static Stopwatch sinceStart = Stopwatch.StartNew();

        public event Action<DateTime> DateChanged;

        private NTP()
        {
        }

        public static NTP Instance
        {
            get { return instance; }
        }

        public static bool IsOk
        {
            get { return true; }
        }

        public DateTime DateNow
        {
            get
            {
                string setting = Environment.GetEnvironmentVariable("GAME_CLOCK");
                if (setting != clockSetting)
                {
                    clockSetting = setting;
                    clockStart = readClockSetting(setting);
                    sinceStart = Stopwatch.StartNew();
                }
                return clockStart.HasValue ? clockStart.Value + sinceStart.Elapsed : DateTime.UtcNow;
            }
        }

        public DateTime Date
        {
            get { return DateNow; }
        }

        // Called by NetworkTime when the time was (re)received.
        internal void TimeReceived()
        {
            if (DateChanged != null)
            {
                DateChanged(Date);
            }
        }

        private static DateTime? readClockSetting(string setting)
        {
            if (string.IsNullOrEmpty(setting))
            {
                return null;
            }
            return DateTime.Parse(setting, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
        }
    }
}
