using RC.SDK;
using UnityEngine;

namespace RC
{
    // Loader scene: starts the game's services from their prefabs in Awake, before any Start of
    // the scene (GameLoader loads the data in Start). Each Init makes its own instance once and
    // keeps it across scenes. Order: the time counter first (with AlarmListner on it, which
    // applies alarm and new-day effects), then Analytics (the currency and the config loader log
    // to it), audio, and the managers that react to data, sign-in and server answers.
    // Game Center and Everyplay start with the other SDKs in ExtentionsInitializer.
    public class GameSystemInitializer : MonoBehaviour
    {
        [SerializeField]
        private GlobalTimeCounter globalTimeCounter;
        [SerializeField]
        private Analytics analytics;
        [SerializeField]
        private AudioManager audioManager;
        [SerializeField]
        private TrophyActivityManager trophyActivityManager;
        [SerializeField]
        private SyncManager syncManager;
        [SerializeField]
        private HalloweenActivityManager halloweenActivityManager;

        private void Awake()
        {
            RCiOSCacheCleaner.StartCleaningCache();
            GlobalTimeCounter.InitGlobalTimeCounter(globalTimeCounter);
            // The game has focus as it starts: the time counter loads the saved alarms now, before
            // GameLoader loads the data in Start (the lives set their timers from the running
            // alarms) and before AlarmListner checks them; the engine's first focus comes later.
            GlobalTimeCounter.Instance.SendMessage("OnApplicationFocus", true);
            if (GlobalTimeCounter.Instance.GetComponent<AlarmListner>() == null)
            {
                GlobalTimeCounter.Instance.gameObject.AddComponent<AlarmListner>();
            }
            Analytics.InitAnalytics(analytics);
            AudioManager.InitAudio(audioManager);
            TrophyActivityManager.Init(trophyActivityManager);
            SyncManager.Init(syncManager);
            HalloweenActivityManager.Init(halloweenActivityManager);
            NotificationManager.InitRemoteNotification();
            // The reminders (lives, spins, events) are scheduled each time the game goes to the background.
            GlobalTimeCounter.OnApplicationActive -= scheduleReminders;
            GlobalTimeCounter.OnApplicationActive += scheduleReminders;
        }

        private static void scheduleReminders(int state)
        {
            if (state == 0)
            {
                NotificationManager.UpdateLocalNotifications();
            }
        }
    }
}
