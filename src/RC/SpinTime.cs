using System;
using UnityEngine;

namespace RC
{
    // Free roulette spins are given at the times of day in TimerPresets.SpinsTimes (device
    // local time). The time of the last free spin is saved together with the offset between the
    // device clock and network time at that moment; later checks measure "now" as network time
    // plus that saved offset, so moving the device clock does not give extra spins.
    public static class SpinTime
    {
        private const string PREV_FREE_SPIN_TIME = "PrevFreeSpinTime";
        private const string PREV_FREE_SPIN_TIME_OFFSET = "PrevFreeSpinTimeOffset";

        public static DateTime? PrevFreeSpinTime
        {
            get
            {
                if (!PlayerPrefs.HasKey(PREV_FREE_SPIN_TIME))
                {
                    return null;
                }
                return new DateTime(Convert.ToInt64(PlayerPrefs.GetString(PREV_FREE_SPIN_TIME)));
            }
        }

        // Device local time minus network time, as saved with the last free spin; before any
        // save, the current difference.
        public static TimeSpan PrevFreeSpinTimeOffset
        {
            get
            {
                if (!PlayerPrefs.HasKey(PREV_FREE_SPIN_TIME_OFFSET))
                {
                    return DateTime.Now - NTP.Instance.DateNow;
                }
                return new TimeSpan(Convert.ToInt64(PlayerPrefs.GetString(PREV_FREE_SPIN_TIME_OFFSET)));
            }
        }

        public static void SaveSpinTime()
        {
            DateTime networkNow = NTP.Instance.DateNow;
            TimeSpan offset = DateTime.Now - networkNow;
            PlayerPrefs.SetString(PREV_FREE_SPIN_TIME_OFFSET, offset.Ticks.ToString());
            PlayerPrefs.SetString(PREV_FREE_SPIN_TIME, (networkNow + offset).Ticks.ToString());
        }

        public static DateTime? GetNextSpinTime()
        {
            DateTime? prev = PrevFreeSpinTime;
            if (!prev.HasValue)
            {
                return null;
            }
            return TimerPresets.TimeToGiveSpin(prev.Value);
        }

        // How many spin times have passed since the last free spin.
        public static int CountOfDateToGiveSpin()
        {
            DateTime? prev = PrevFreeSpinTime;
            if (!prev.HasValue)
            {
                return 0;
            }
            DateTime now = NTP.Instance.DateNow + PrevFreeSpinTimeOffset;
            int count = 0;
            DateTime next = TimerPresets.TimeToGiveSpin(prev.Value);
            while (next <= now)
            {
                count++;
                next = TimerPresets.TimeToGiveSpin(next);
            }
            return count;
        }
    }
}
