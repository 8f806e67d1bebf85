/*
 * Gates and runs Kiip reward moments. Init clones a prefab once, and InitKiip starts a warmup
 * alarm. SaveMoment checks a chain of conditions before asking Kiip for a moment: the feature
 * flag, new-player limits, past purchases, and the BlockAd, KiipWarmup and KiipTimer alarms. Kiip
 * reports back through static events subscribed in OnEnable; nearly every handler clears the
 * in-progress flag, and onContentEvent pays out coins. A finished moment outside gameplay shows a
 * poptart and starts the KiipTimer cooldown, and returning to the app restarts the warmup.
 */
using UnityEngine;

namespace RC.SDK
{
    public class KiipManager : BaseSDKManager
    {
        /// <summary>
        /// Game time scale captured when a Kiip modal opens and restored when it closes; it is only
        /// meaningful if the show event comes before the dismiss event.
        /// </summary>
        float tmpTimeScale;

        /// <summary>
        /// Raised when a moment request is sent and cleared by the Kiip callbacks, so a second
        /// SaveMoment call is refused until Kiip answers.
        /// </summary>
        bool saveMomentWasStarted = false;

        /// <summary>
        /// Analytics window of the pending request, kept so the reward can be logged against the
        /// same window; it is reset to empty after the payout.
        /// </summary>
        string window_id = string.Empty;

        static KiipManager instanceCache;

        private KiipManager()
        {
        }

        public static KiipManager Instance
        {
            get { return instanceCache; }
        }

        public static bool WasInit
        {
            get
            {
                if (Instance != null && Instance.InitWasSuccess)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Only the first call creates an instance. Unity runs OnEnable on an active clone during
        /// Instantiate, so the Kiip events are already subscribed by the time InitKiip runs.
        /// </summary>
        public static void Init(KiipManager instancePref)
        {
            if (instanceCache == null)
            {
                KiipManager instance = Instantiate(instancePref);
                instanceCache = instance;
                Instance.InitKiip();
            }
        }

        public void InitKiip()
        {
            Debug.Log("Kiip init");
            DontDestroyOnLoad(this.gameObject);
            InitWasSuccess = true;
            // Kiip.instance may not exist yet; in that case test mode is left as it is.
            if (Kiip.instance != null)
            {
                Kiip.instance.testMode = false;
            }
            // Starts the warmup period during which SaveMoment refuses to request a moment.
            GlobalTimeCounter.AddNewAlarm("KiipWarmup", CoreDataSocial.AdKiipWarmup);
        }

        public void SaveMoment(string momentID, string window_id)
        {
            Debug.Log("Kiip: SaveMoment");
            if (!CoreDataSocial.AdKiipEnabled)
            {
                Debug.Log("Kiip disabled");
                return;
            }

            // Both conditions must hold to block: a player with few starts is still allowed once
            // install age reaches AdBeforeHours.
            if (CoreData.MainData.CountOfStartingGame <= CoreDataSocial.AdBeforeStartsIteration)
            {
                if (CoreData.TimeAfterInstall.TotalHours < CoreDataSocial.AdBeforeHours)
                {
                    Debug.Log("Kiip: Kiip does not showed, CoreData.MainData.CountOfStartingGame: " + CoreData.MainData.CountOfStartingGame + " <= " + CoreDataSocial.AdBeforeStartsIteration);
                    Debug.Log("Kiip: Kiip does not showed, CoreData.TimeAfterInstall: " + CoreData.TimeAfterInstall.TotalHours + " < " + CoreDataSocial.AdBeforeHours);
                    return;
                }
            }

            // A stored receipt index above zero or a nonzero SeqiAP counter blocks Kiip ads.
            if (PlayerPrefs.GetInt("TransactionReceiptIndex", 0) > 0 || CoreData.MainData.SeqiAP > 0)
            {
                Debug.Log("Kiip: Kiip does not showed, SeqiAp > 0");
                return;
            }

            // Three alarms block in this order: the shared BlockAd alarm, the warmup set at init
            // or on app resume, and the KiipTimer cooldown set after a poptart is shown.
            if (GlobalTimeCounter.AlarmIsActive("BlockAd"))
            {
                Debug.Log("Kiip: Block AD timer is active;");
                return;
            }

            if (GlobalTimeCounter.AlarmIsActive("KiipWarmup"))
            {
                Debug.Log("Kiip: Warmup AD timer is active;");
                return;
            }

            if (GlobalTimeCounter.AlarmIsActive("KiipTimer"))
            {
                Debug.Log("Kiip: Block kiip AD timer is active;");
                return;
            }

            if (saveMomentWasStarted)
            {
                Debug.Log("Kiip: save moment already started");
                return;
            }

            // The flag is raised before the request so a repeat call is refused while it is
            // pending. The parameter window_id shadows the field, hence this.window_id below.
            saveMomentWasStarted = true;
            Kiip.saveMoment(momentID);

            RC.SDK.Analytics.Instance.LogEventStartWatchAd(window_id, "rewarded");
            this.window_id = window_id;
        }

        void OnEnable()
        {
            Kiip.sessionFailedToStartEvent += sessionFailedToStartEvent;
            Kiip.sessionStartedEvent += sessionStartedEvent;
            Kiip.onSaveMomentFailedEvent += onSaveMomentFailedEvent;
            Kiip.onSaveMomentFinishedEvent += onSaveMomentFinishedEvent;
            Kiip.onContentEvent += onContentEvent;
            Kiip.onShowNotificationEvent += onShowNotificationEvent;
            Kiip.onClickNotificationEvent += onClickNotificationEvent;
            Kiip.onDismissNotificationEvent += onDismissNotificationEvent;
            Kiip.onShowModalEvent += onShowModalEvent;
            Kiip.onDismissModalEvent += onDismissModalEvent;
            Kiip.onShowPoptartEvent += onShowPoptartEvent;
            Kiip.onDismissPoptartEvent += onDismissPoptartEvent;
            Kiip.onVideoShowEvent += onVideoShowEvent;
            Kiip.onVideoDismissEvent += onVideoDismissEvent;
            GlobalTimeCounter.OnApplicationActive += onApplicationActive;
        }

        void OnDisable()
        {
            Kiip.sessionFailedToStartEvent -= sessionFailedToStartEvent;
            Kiip.sessionStartedEvent -= sessionStartedEvent;
            Kiip.onSaveMomentFailedEvent -= onSaveMomentFailedEvent;
            Kiip.onSaveMomentFinishedEvent -= onSaveMomentFinishedEvent;
            Kiip.onContentEvent -= onContentEvent;
            Kiip.onShowNotificationEvent -= onShowNotificationEvent;
            Kiip.onClickNotificationEvent -= onClickNotificationEvent;
            Kiip.onDismissNotificationEvent -= onDismissNotificationEvent;
            Kiip.onShowModalEvent -= onShowModalEvent;
            Kiip.onDismissModalEvent -= onDismissModalEvent;
            Kiip.onShowPoptartEvent -= onShowPoptartEvent;
            Kiip.onDismissPoptartEvent -= onDismissPoptartEvent;
            Kiip.onVideoShowEvent -= onVideoShowEvent;
            Kiip.onVideoDismissEvent -= onVideoDismissEvent;
            GlobalTimeCounter.OnApplicationActive -= onApplicationActive;

        }

        /// <summary>
        /// Value 1 means the app became active again; each resume restarts the KiipWarmup alarm, so
        /// a moment cannot be requested right after returning.
        /// </summary>
        void onApplicationActive(int isActive)
        {
            if (isActive == 1)
            {
                GlobalTimeCounter.AddNewAlarm("KiipWarmup", CoreDataSocial.AdKiipWarmup);
            }
        }

        void sessionFailedToStartEvent(string param)
        {
            Debug.Log("Kiip: sessionFailedToStartEvent: " + param);
        }

        void sessionStartedEvent()
        {
            Debug.Log("Kiip: sessionStartedEvent");
        }

        void onSaveMomentFailedEvent(string param)
        {
            Debug.Log("Kiip: onSaveMomentFailedEvent: " + param);
            saveMomentWasStarted = false;
        }

        /// <summary>
        /// A true param in one of the listed play states shows nothing and starts no cooldown;
        /// outside them the poptart is shown and KiipTimer starts. A false param only clears the
        /// in-progress flag.
        /// </summary>
        void onSaveMomentFinishedEvent(bool param)
        {
            Debug.Log("Kiip: onSaveMomentFinishedEvent param: " + param);
            saveMomentWasStarted = false;
            if (param)
            {
                if (CoreData.gameState == CoreData.GameState.gameRuning
                    || CoreData.gameState == CoreData.GameState.restart
                    || CoreData.gameState == CoreData.GameState.restartFromCheckpoint
                    || CoreData.gameState == CoreData.GameState.returnToGame
                    || CoreData.gameState == CoreData.GameState.startGame
                    )
                {
                    return;
                }
                Kiip.showPoptart();

                GlobalTimeCounter.AddNewAlarm("KiipTimer", CoreDataSocial.AdKiipTimer);
                Debug.Log("Kiip: showPoptart");
            }
        }

        /// <summary>
        /// Credits content.quantity coins with the rewarded_kiip reason and logs the finished ad
        /// against the window stored by SaveMoment; for example, a quantity of 50 adds 50 coins.
        /// The window is then cleared.
        /// </summary>
        void onContentEvent(Kiip.Content content)
        {
            Debug.Log("Kiip: onContentEvent: " + content);
            RC.Currency.CurrencyManager.AddMoney(
                    content.quantity,
                    Currency.CurrencyType.COINS,
                    Currency.CurrencyManager.REASON_OF_CHANGE.rewarded_kiip
                );
            RC.SDK.Analytics.Instance.LogEventFinishWatchAd(window_id, "rewarded", Currency.CurrencyType.COINS.ToString(), content.quantity);
            saveMomentWasStarted = false;
            window_id = string.Empty;
        }

        void onShowNotificationEvent()
        {
            Debug.Log("Kiip: onShowNotificationEvent");
            saveMomentWasStarted = false;
        }

        void onClickNotificationEvent()
        {
            Debug.Log("Kiip: onClickNotificationEvent");
            saveMomentWasStarted = false;
        }

        void onDismissNotificationEvent()
        {
            Debug.Log("Kiip: onDismissNotificationEvent");
            saveMomentWasStarted = false;
        }

        /// <summary>
        /// Pauses the game while the modal is up by saving the current scale and setting it to
        /// zero.
        /// </summary>
        void onShowModalEvent()
        {
            Debug.Log("Kiip: onShowModalEvent");
            tmpTimeScale = CoreDataOptions.GameTimeScale;
            CoreDataOptions.GameTimeScale = 0f;
            saveMomentWasStarted = false;
        }

        void onDismissModalEvent()
        {
            Debug.Log("Kiip: onDismissModalEvent");
            // Restores the scale saved in onShowModalEvent; a dismiss without a prior show writes
            // back whatever value was last stored.
            CoreDataOptions.GameTimeScale = tmpTimeScale;
            saveMomentWasStarted = false;
        }

        void onShowPoptartEvent()
        {
            Debug.Log("Kiip: onShowPoptartEvent");
            saveMomentWasStarted = false;
        }

        void onDismissPoptartEvent()
        {
            Debug.Log("Kiip: onDismissPoptartEvent");
            saveMomentWasStarted = false;
        }

        void onVideoShowEvent()
        {
            Debug.Log("Kiip: onVideoShowEvent");
            saveMomentWasStarted = false;
        }

        void onVideoDismissEvent()
        {
            Debug.Log("Kiip: onVideoDismissEvent");
            saveMomentWasStarted = false;
        }
    }
}
