/*
 * Forwards GlobalTimeCounter's alarm and new-day events to static actions that start as empty
 * lambdas, so they can be invoked without null checks. Start subscribes and then runs CheckAlarms;
 * OnDestroy unsubscribes. The new-day path resets the daily purchase and ad-view counters after
 * forwarding.
 */
using UnityEngine;

namespace RC
{
    public class AlarmListner : MonoBehaviour {

        public static System.Action<string> OnAlarmAction = alarmID => { };
        public static System.Action NewDayHasCome = () => { };
        public static System.Action CheckAlarms = () => { };
        
        void OnDestroy()
        {
            GlobalTimeCounter.AlarmActivate -= onAlarmAction;
            GlobalTimeCounter.NewDayHasCome -= newDayHasCome;
        }

        void Start () {
            GlobalTimeCounter.AlarmActivate += onAlarmAction;
            GlobalTimeCounter.NewDayHasCome += newDayHasCome;
            CheckAlarms();
        }

        private void onAlarmAction(string alarmID)
        {
            OnAlarmAction(alarmID);
            // Persists completion so the flag survives restarts even though the alarm itself is
            // gone.
            if (alarmID.Equals("starterPackAlarm"))
            {
                PlayerPrefs.SetInt("StarterPackComplete", 1);
            }
        }

        private void newDayHasCome()
        {
            NewDayHasCome();
            ChallengeData.TodayLiveBoughtCount = 0;
            CoreData.TodayAdViewsCount = 0; // Сброс просмотров рекламы
        }
    }
}
