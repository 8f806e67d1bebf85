/*
 * Schedules Android local notifications and records every scheduled sender ID in the
 * NotificationIds PlayerPrefs array, so they can later be cancelled one by one or all together.
 * Each sender ID is hashed to a stable integer, so the same sender always maps to the same Android
 * notification. UpdateLocalNotifications computes delays in seconds for preset bonus times,
 * day-of-month game events, special events, the daily challenge timer and the next free roulette
 * spin. It waits for server time before scheduling the spin notification.
 */
namespace RC.SDK
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MiniGame;
    using RC;
    using UnityEngine;

    public class NotificationManager
    {
        public NotificationManager()
        {
            
        }

        private static void userNotificationCheckSetting()
        {
        }
        
        /// <summary>
        /// alertTime is a delay in seconds from now, not a clock time.
        /// </summary>
        public static void SetOnesNotification(string objectSenderID, string text, double alertTime)
        {
            string[] stringArray = PlayerPrefsX.GetStringArray("NotificationIds");

            Debug.Log("Add android notification " + objectSenderID + " text: " + text + "alertTime" + alertTime + ";");
            // The integer ID comes from an MD5 hash of the sender ID, so cancelling by the same
            // sender ID reaches this notification.
            AndroidNotificationParams sendAndroidNotificationParams = new AndroidNotificationParams()
            {
                Id = CryptUtility.Md5IntByString(objectSenderID),
                Delay = TimeSpan.FromSeconds(alertTime),
                Title = Application.productName,
                Message = text,
                Ticker = Application.productName,
                Sound = true,
                Vibrate = true,
                Light = true,
                SmallIcon = AndroidNotificationIcon.Small,
                SmallIconColor = new Color(0, 0, 0.5f),
                LargeIcon = "app_icon"
            };
            AndroidNotificationManager.SendCustom(sendAndroidNotificationParams);
            Debug.Log("RC NotificationManager Add android notification " + objectSenderID + " text: " + text + "alertTime" + (int)alertTime + ";");

            // The ID is recorded once, however often it is rescheduled.
            if (!stringArray.Contains(objectSenderID))
            {
                List<string> rs = stringArray.ToList();
                rs.Add(objectSenderID);
                stringArray = rs.ToArray();
                PlayerPrefsX.SetStringArray("NotificationIds", stringArray);
            }
        }

        public static void CancelNotificationBuId(string objectSenderID)
        {
            string[] stringArray = PlayerPrefsX.GetStringArray("NotificationIds");
            List<string> rs = stringArray.ToList();
            // Only IDs recorded by SetOnesNotification are cancelled; others are just logged.
            if (stringArray.Contains(objectSenderID))
            {
                AndroidNotificationManager.Cancel(CryptUtility.Md5IntByString(objectSenderID));
                rs.Remove(objectSenderID);
                PlayerPrefsX.SetStringArray("NotificationIds", rs.ToArray());
                Debug.Log("RC NotificationManager CancelAndroidLocalNotification " + objectSenderID + ";");
            }
            else
            {
                Debug.Log("RC NotificationManager AndroidLocalNotification not cancelled and not exist" + objectSenderID + ";");
            }
        }

        /// <summary>
        /// Returns the recorded IDs of scheduled notifications, whether or not they have been
        /// shown.
        /// </summary>
        public static string[] GetAllReceivedNotifiactionID()
        {
            string[] stringArray = PlayerPrefsX.GetStringArray("NotificationIds");
            return stringArray;
        }

        public static void ClearReceivedLocalNotifications()
        {
            string[] stringArray = PlayerPrefsX.GetStringArray("NotificationIds");
            List<string> rs = stringArray.ToList();
            // Non-empty IDs are removed from the list while empty strings remain; CancelAll then
            // cancels every notification regardless of the list.
            foreach (var item in stringArray)
            {
                if (!String.IsNullOrEmpty(item))
                {
                    rs.Remove(item);
                    Debug.Log("RC NotificationManager clear NotificationIds in playerprefs;");
                }
            }
            PlayerPrefsX.SetStringArray("NotificationIds", rs.ToArray());
            AndroidNotificationManager.CancelAll();
            Debug.Log("RC NotificationManager AllAndroidLocalNotification cleared!;");
        }

        

        public static void UpdateLocalNotifications()
        {
            CoreData.GameModes.Moon.ChallengeData.UpdateNotifiaction();
            
            var curTime = System.DateTime.Now;
            // DOUBLE EVENT
            var notifiactiontime = curTime;
            int index = 0;
            // index counts only times still in the future, so the IDs shift as presets pass: with
            // three presets and the first one past, the other two get DoubleTokens0 and
            // DoubleTokens1.
            foreach (var i in TimerPresets.notificationList)
            {
                notifiactiontime = i;
                if (curTime < notifiactiontime)
                {
                    double notifTime = Math.Abs((notifiactiontime - curTime).TotalSeconds);
                    Debug.Log("RC NotificationManager UpdateLocalNotifications: notificationTime " + notifiactiontime + " now " + curTime + " notifTime " + notifTime);
                    SetOnesNotification("DoubleTokens" + index, TextPresets.Get(TextPresets.Additional_lost_christmas_gifts_appeared), notifTime);
                    index++;
                }
            }

            // GAME EVENT
            Debug.Log("RC NotificationManager start adding game event notifications");
            DateTime today = DateTime.Now;
            // Next 10:00 local time: today if before 10:00, otherwise tomorrow. Example: at 11:30
            // on the 15th it is the 16th at 10:00, 81000 s away.
            DateTime notifDay = new DateTime(today.Year, today.Month, today.Day, 10, 0, 0);
            if (today >= notifDay)
            {
                notifDay = notifDay.AddDays(1);
            }

            // Texts are keyed by day of month, so the ID GameEvent_16 can be reused by the loop
            // below, which then reschedules the same notification.
            if (GameEventsData.AllGameEventNotifications.ContainsKey(notifDay.Day))
            {
                string textNotif = TextPresets.Get(GameEventsData.AllGameEventNotifications[notifDay.Day]);
                double notifTime = Math.Abs((notifDay - today).TotalSeconds);
                SetOnesNotification("GameEvent_" + notifDay.Day, textNotif, notifTime);
            }

            var nextEvents = GameEventsData.GetNextGameEvents(2);
            foreach (var nEvent in nextEvents)
            {
                if (GameEventsData.AllGameEventNotifications.ContainsKey(nEvent.DayActivated))
                {
                    string textNotif = TextPresets.Get(GameEventsData.AllGameEventNotifications[nEvent.DayActivated]);
                    // Builds the event's day in the current month and moves it to the next month
                    // if that day has already passed.
                    DateTime activateDay = new DateTime(today.Year, today.Month, nEvent.DayActivated, 10, 0, 0);
                    if (nEvent.DayActivated < today.Day)
                    {
                        activateDay = activateDay.AddMonths(1);
                    }
                    double notifTime = Math.Abs((activateDay - today).TotalSeconds);
                    SetOnesNotification("GameEvent_" + nEvent.DayActivated, textNotif, notifTime);
                }
            }

            // SPECIAL EVENT
            Debug.Log("RC NotificationManager start adding xmas notifiactions");
            foreach (var spEvent in CoreDataShop.SpecialEvents)
            {
                if (spEvent.NotificationText.Equals(string.Empty))
                {
                    continue;
                }
                // Special events notify at 10:01 local time on their start date, and only while
                // that moment is still ahead.
                DateTime activateDay = new DateTime(spEvent.StartTime.Year, spEvent.StartTime.Month, spEvent.StartTime.Day, 10, 1, 0);
                if (today < (activateDay))
                {
                    string textNotif = TextPresets.Get(spEvent.NotificationText);
                    double notifTime = Math.Abs((activateDay - today).TotalSeconds);
                    SetOnesNotification("GameSpecialEvent_" + spEvent.EventName, textNotif, notifTime);
                }
            }

            
            if (GlobalTimeCounter.AlarmIsActive("DailyChallengeTimer"))
            {
                double leftTime = GlobalTimeCounter.GetLeftTime("DailyChallengeTimer");
                // Notifies a fixed preset offset after the daily challenge alarm runs out.
                leftTime += TimerPresets.Restart_new_daily_notif;
                SetOnesNotification("DailyChallengeTimer",
                    TextPresets.Get(TextPresets.Daily_rover_challenge_awaiting_you), leftTime);
            }

            // The spin notification needs server time; without it, it is deferred to the first
            // DateChanged from NTP.
            if (NTP.IsOk)
            {
                rouletteSpinsNotifications();
            }
            else
            {
                NTP.Instance.DateChanged += rouletteSpinsNotifications_DateChanged;
            }
        }
        
        /// <summary>
        /// Вызывается DateChanged для ntp, когда уже связались с ним
        /// </summary>
        /// <param name="now"></param>
        private static void rouletteSpinsNotifications_DateChanged(DateTime now)
        {
            // Unsubscribes first so the handler runs only for the first date change.
            NTP.Instance.DateChanged -= rouletteSpinsNotifications_DateChanged;
            rouletteSpinsNotifications();
        }        

        private static void rouletteSpinsNotifications()
        {
            Debug.Log("(3dc939-28253a) RC NotificationManager start adding roulette spins notifiactions");
            // Cancelled first so no old spin reminder remains when spins are at maximum or no next
            // spin time exists.
            CancelNotificationBuId("SpinsRemains");
            // если у пользователя уже есть максимум спинов, то не устанавливать время обратного отсчёта до получения
            if (CoreData.SpinsAvailable >= MiniGames.MaxCountOfSpins)
            {
                Debug.Log("(3dc939-2a225c) SpinsAvailable >= MaxCountOfSpins");
                return;
            }
            DateTime? spinTime = SpinTime.GetNextSpinTime();
            if (spinTime == null)
            {
                Debug.Log("(3dc939-2a225c) spinTime has not value");
                return;
            }
            Debug.Log("(3dc939-2a225c) spinTime : " + spinTime);
            DateTime dateNowWithSpinOffsetFromServer;
            if (NTP.IsOk)
            {
                // Server now shifted by the previous free spin offset; a next spin at 18:00 with
                // an adjusted now of 17:30 gives an 1800 s delay.
                dateNowWithSpinOffsetFromServer = NTP.Instance.DateNow + SpinTime.PrevFreeSpinTimeOffset;
            }
            else
            {
                return;
            }
            TimeSpan nextSpinTimeSpan = spinTime.Value - dateNowWithSpinOffsetFromServer;
            Debug.Log("(3dc939-61ec09) nextSpinTimeSpan : " + nextSpinTimeSpan);
            double notifTime = Math.Abs(nextSpinTimeSpan.TotalSeconds);
            SetOnesNotification("SpinsRemains", TextPresets.Get(TextPresets.Free_roulette_spin_is_available), notifTime);
        }

        public static void InitRemoteNotification()
        {
        }

        public static void ClearApplicationBage()
        {
        }
    }
}
