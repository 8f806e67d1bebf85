/*
 * Developer menu panel that starts hidden and loads the saved time scale. On enable it resets its
 * on/off toggles and subscribes a handler to each. The log-debug toggle starts from the persisted
 * LogDebugInfo value, which the static isLogDebugInfo property reads and writes through RC2Utill
 * with a static int cache. Each toggle handler in the class switches its toggle back off as soon
 * as it turns on. updateUserInfo fills the user info text meshes from CoreDataSync and
 * PlayerPrefs.
 */
using UnityEngine;
using TORDATOR;

namespace RC.UI
{
    public class SplashDevMenu : SplashBase
    {
        [SerializeField] private RCScrollbar scrollBar;

        [Header("Coins")]
        [SerializeField] SimpleBtn incMoney100000;
        [SerializeField] SimpleBtn incMoney10000;
        [SerializeField] SimpleBtn decMoney500;
        [SerializeField] SimpleBtn resMoney;

        [Header("Other")]
        [SerializeField] SimpleBtn otherMenu;
        [SerializeField] SimpleBtn goToFinish;
        [SerializeField] SimpleBtn clearPrefs;
        [SerializeField] SimpleBtn reopenScene;
        [SerializeField] SimpleBtn unlockTier;
        [SerializeField] BtnOnOff logDebugInfo;
        [SerializeField] BtnOnOff godMode;
        [SerializeField] BtnOnOff undestructMode;
        [SerializeField] BtnOnOff unlimitedFuel;
        [SerializeField] BtnOnOff flatTitan;
        [SerializeField] SimpleBtn add10Attempts;
        [SerializeField] SimpleBtn add150Candies;
        [SerializeField] SimpleBtn getAllParts;
        [SerializeField] SimpleBtn getAllEquips;

        [SerializeField] TrophyProvider trophyProvider;
        [SerializeField] DevRoulette roulette;
        /// <summary>
        /// The getter reads the LogDebugInfo key with a default of 1 and updates the cache by
        /// reference; the setter stores SetBool's return value into the same cache.
        /// </summary>
        public static bool isLogDebugInfo
        {
            get
            {
                var __result = RC2Utill.GetBool("LogDebugInfo", 1, ref isLogDebugInfoCache);
                return __result;
            }

            set
            {
                var __result = RC2Utill.SetBool("LogDebugInfo", value);
                isLogDebugInfoCache = __result;
            }
        }

        /// <summary>
        /// Starts at -1 and, being static, is shared by every instance of the menu.
        /// </summary>
        static int isLogDebugInfoCache = -1;
        [SerializeField] Notification notification;

        [Header("UserInfo")]
        [SerializeField] tk2dTextMesh gameVersionText;
        [SerializeField] tk2dTextMesh userIdText;
        [SerializeField] tk2dTextMesh userNameText;
        [SerializeField] tk2dTextMesh lastTrnSeedText;
        [SerializeField] tk2dTextMesh lastUserIdText;
        [SerializeField] tk2dTextMesh lastSyncIdText;
        [SerializeField] tk2dTextMesh deviceIdText;

        [Header("TimeControl")]
        [SerializeField] TimeScale timeScale;
        [SerializeField] BtnOnOff saveTimeScale;
        [SerializeField] BtnOnOff enableValidationTime;
        [SerializeField] BtnOnOff enableShortDailyTime;
        [SerializeField] BoolSector boolSector;

        [Header("Crashes")]
        [SerializeField] SimpleBtn makeZeroCrash;
        [SerializeField] SimpleBtn makeForceAppCrash;
        [SerializeField] SimpleBtn makeOutOfRangeCrash;
        [SerializeField] SimpleBtn makeCustomExceptionCrash;
        [SerializeField] SimpleBtn makeCustomCourutineCrash;
        [SerializeField] SimpleBtn makeHandledNullPointerCrash;
        [SerializeField] SimpleBtn makeCrash;
        [SerializeField] SimpleBtn makeFeedbackCrash;
        protected override void Awake()
        {
            base.Awake();
            // Awake loads the time scale first and then hides the panel; OnEnable runs each time
            // the panel is shown later.
            timeScale.LoadTimeScale();

            gameObject.SetActive(false);
        }

        protected override void OnEnable()
        {
            // Defaults are assigned before the handlers are attached, so these assignments run
            // none of this class's handlers.
            enableValidationTime.stateOn = false;
            enableShortDailyTime.stateOn = false;
            saveTimeScale.stateOn        = false;
            godMode.stateOn              = false;
            undestructMode.stateOn       = false;
            unlimitedFuel.stateOn        = false;
            // Set true and then overwritten, so the persisted value decides the final state.
            logDebugInfo.stateOn = true;
            logDebugInfo.stateOn = isLogDebugInfo;

            enableValidationTime.OnStateChanged += enableValidationTimeStateChanged;
            enableShortDailyTime.OnStateChanged += enableShortDailyTimeStateChanged;
            saveTimeScale.OnStateChanged        += saveTimeScaleStateChanged;
            godMode.OnStateChanged              += godModeOnStateChanged;
            undestructMode.OnStateChanged       += undestructModeOnStateChanged;
            unlimitedFuel.OnStateChanged        += unlimitedFuelOnStateChanged;
            flatTitan.OnStateChanged            += flatTitanOnStateChanged;
            logDebugInfo.OnStateChanged += LogDebugInfoOnStateChanged;
        }

        protected override void OnDisable()
        {
            enableShortDailyTime.OnStateChanged -= enableShortDailyTimeStateChanged;
            enableValidationTime.OnStateChanged -= enableValidationTimeStateChanged;
            godMode.OnStateChanged              -= godModeOnStateChanged;
            undestructMode.OnStateChanged       -= undestructModeOnStateChanged;
            unlimitedFuel.OnStateChanged        -= unlimitedFuelOnStateChanged;
            flatTitan.OnStateChanged            -= flatTitanOnStateChanged;
            logDebugInfo.OnStateChanged -= LogDebugInfoOnStateChanged;
        }

        void updateUserInfo()
        {
            gameVersionText.text = CoreDataSync.service_GVer;
            userIdText.text      = CoreDataSync.service_GCUserID;
            userNameText.text    = CoreDataSync.service_GCUserName;
            // Shows the literal NULL when no tournament seed has been stored in PlayerPrefs.
            lastTrnSeedText.text = PlayerPrefs.GetString("TournamentTodaySeed", "NULL");

            lastUserIdText.text = CoreDataSync.service_OldGCUserID;
            lastSyncIdText.text = CoreDataSync.service_lastSyncID.ToString();

            deviceIdText.text = CoreDataSync.service_DeviceID;
        }

        /// <summary>
        /// Turning this toggle on switches it straight back off, so it cannot stay on from this
        /// menu; turning it off does nothing.
        /// </summary>
        void enableShortDailyTimeStateChanged(bool state)
        {
            if (state)
            {
                enableShortDailyTime.stateOn = false;
            }
        }

        void enableValidationTimeStateChanged(bool state)
        {
            if (state)
            {
                enableValidationTime.stateOn = false;
            }
        }

        void saveTimeScaleStateChanged(bool state)
        {
            if (state)
            {
                saveTimeScale.stateOn = false;
            }
        }

        void godModeOnStateChanged(bool state)
        {
            if (state)
            {
                godMode.stateOn = false;
            }
        }

        void undestructModeOnStateChanged(bool state)
        {
            if (state)
            {
                undestructMode.stateOn = false;
            }
        }

        void unlimitedFuelOnStateChanged(bool state)
        {
            if (state)
            {
                unlimitedFuel.stateOn = false;
            }
        }

        void flatTitanOnStateChanged(bool state)
        {
            if (state)
            {
                flatTitan.stateOn = false;
            }
        }

        /// <summary>
        /// Reacts only to the on transition and does not write isLogDebugInfo, so the persisted
        /// value stays as it was.
        /// </summary>
        void LogDebugInfoOnStateChanged(bool state)
        {
            if (state)
            {
                logDebugInfo.stateOn = false;
            }
        }
    }
}
