/*
 * Timing constants in seconds, plus two schedule helpers. RestartNewDailyTime gives the seconds
 * until the next day's midnight. TimeToGiveSpin picks the next daily spin slot from SpinsTimes,
 * whose entries count only by time of day.
 */
using System;
using System.Collections.Generic;

public class TimerPresets
{

	public static float Starter_pack_alarm_time = 2 * 24 * 3600; // 2 day= 48 hours
	public static float Life_spawntime = 10 * 60; // 10 min
	public static float Block_ad_time = 10800; // 3 hours check
	public static float DailyChallengeTimer = 24 * 3600; //24 hours
	public static float Restart_new_daily_notif = 13 * 3600; // 13 hours
	public static float VerificationSignatureValidtime = 2 * 3600; // 2 hours
	public static List<DateTime> notificationList = new List<DateTime> { new DateTime(2014, 12, 22, 16, 0, 0), new DateTime(2014, 12, 23, 16, 0, 0), new DateTime(2014, 12, 24, 16, 0, 0), new DateTime(2014, 12, 25, 16, 0, 0) };//for development
	/// <summary>
	/// Only Hour, Minute and Second of each entry are used; the list must not be empty, because
	/// TimeToGiveSpin reads element 0.
	/// </summary>
	public static List<DateTime> SpinsTimes = new List<DateTime> { new DateTime(2000, 1, 1, 5, 0, 0) };

	public static float RestartNewDailyTime
	{
		get
		{
			var time = DateTime.Now.AddDays(1).AddHours(1); // Added hour as a safety net for the next day notification.
			var oneDayAhead = new DateTime(time.Year, time.Month, time.Day, 0, 0, 0);

			// Example: at 10:00 the target is the coming midnight, 14 hours away; at 23:30 the
			// extra hour crosses into the day after, so the target is 24.5 hours away.
			return (float)Math.Abs((oneDayAhead - DateTime.Now).TotalSeconds);
		}
	}

	public static DateTime TimeToGiveSpin(DateTime prevTime)
	{
		DateTime now = DateTime.Now;
		DateTime timeNow = now.Date;
		// Sorts the shared list in place by full DateTime, which orders by time of day only while
		// all entries share one date.
		SpinsTimes.Sort(delegate(DateTime firstTime, DateTime secondTime) { return firstTime.CompareTo(secondTime); });//sorting by time (hours + minutes) ascending order
		// A previous time before today's midnight returns today's first slot, even if that slot
		// has already passed. With one 05:00 slot, yesterday 20:00 gives today 05:00.
		if (timeNow > prevTime)
			return new DateTime(timeNow.Year, timeNow.Month, timeNow.Day, SpinsTimes[0].Hour, SpinsTimes[0].Minute, SpinsTimes[0].Second);
		// Otherwise the first slot later in prevTime's day is chosen. With one 05:00 slot, 03:00
		// gives 05:00 that day, while 06:00 falls through to 05:00 the next day.
		foreach (var time in SpinsTimes)
		{
			if (prevTime.TimeOfDay < time.TimeOfDay)
				return new DateTime(prevTime.Year, prevTime.Month, prevTime.Day, time.Hour, time.Minute, time.Second);
		}
		prevTime = prevTime.AddDays(1);
		return new DateTime(prevTime.Year, prevTime.Month, prevTime.Day, SpinsTimes[0].Hour, SpinsTimes[0].Minute, SpinsTimes[0].Second);
	}
}
