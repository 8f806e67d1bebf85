/*
 * Coordinates interstitial and rewarded ads through AppLovinSDK. Init clones a prefab once, and
 * InitMediation starts the AdWarmup alarm, marks the manager ready and initialises the AppLovin
 * wrapper. Showing an ad attaches handlers to AppLovinSDK's static events; each handler detaches
 * itself when it fires, updates MobMediationSDK.GUIActive where relevant and forwards to
 * MobMediationSDK's matching delegate if one is set. The AdTimer cooldown starts when an
 * interstitial finishes or a rewarded result arrives, but only the interstitial path checks it.
 */
using UnityEngine;

namespace RC.SDK
{
    public class MobMediationManager : BaseSDKManager
    {
        [SerializeField]
        AppLovinSDK applovinSDK;
        [SerializeField]
        UnityADSSDK unityADSSDK;

        static MobMediationManager instanceCache;

        private MobMediationManager(){
        }
        

        public static MobMediationManager Instance
        {
            get{ return instanceCache; }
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
        /// Only the first call creates and initialises an instance; later calls are ignored.
        /// </summary>
        public static void Init(MobMediationManager mobMediationManager)
        {
            if (instanceCache == null)
            {
                MobMediationManager instance = Instantiate(mobMediationManager);
                instanceCache = instance;
                Instance.InitMediation();
            }
        }

        public void InitMediation()
        {
            Debug.Log("MobMediationManager.InitMediation");
            // The warmup alarm starts before the wrapper is initialised, so interstitials stay
            // blocked for AdWarmup after startup.
            GlobalTimeCounter.AddNewAlarm("AdWarmup", CoreDataSocial.AdWarmup);

            DontDestroyOnLoad(this.gameObject);
            InitWasSuccess = true;
            applovinSDK.Init();
        }


        void OnEnable()
        {
            GlobalTimeCounter.OnApplicationActive += onApplicationActive;
        }

        void OnDisable()
        {
            GlobalTimeCounter.OnApplicationActive -= onApplicationActive;
        }

        public bool IsInterstitialAvalible()
        {
            bool result = AppLovinSDK.HasPreloadedInterstitial();
            Debug.Log("MobMediation.IsInterstitialAvalible: " + result);
            return result;
        }


        public void ShowInterstitial(string window_id)
        {
            Debug.Log("MobMediation.ShowInterstitial: " + window_id);
            // A new player is blocked only while both hold: the start count is at most
            // AdBeforeStartsIteration and the install is younger than AdBeforeHours. For example,
            // 2 starts against a limit of 3 at 5 hours against a limit of 24 blocks, while 2
            // starts at 30 hours passes.
            if (CoreData.MainData.CountOfStartingGame <= CoreDataSocial.AdBeforeStartsIteration)
            {
                if (CoreData.TimeAfterInstall.TotalHours < CoreDataSocial.AdBeforeHours)
                {
                    Debug.Log("MobMediation: MobMediation does not showed, CoreData.MainData.CountOfStartingGame: " + CoreData.MainData.CountOfStartingGame + " <= " + CoreDataSocial.AdBeforeStartsIteration);
                    Debug.Log("MobMediation: MobMediation does not showed, CoreData.TimeAfterInstall: " + CoreData.TimeAfterInstall.TotalHours + " < " + CoreDataSocial.AdBeforeHours);
                    return;
                }
            }
            if (PlayerPrefs.GetInt("TransactionReceiptIndex", 0) > 0 || CoreData.MainData.SeqiAP > 0)
            {
                Debug.Log("MobMediation: MobMediation does not showed, SeqiAp > 0");
                return;
            }
            // BlockAd is also checked by KiipManager; AdWarmup comes from init or resume, and
            // AdTimer from the previous ad.
            if (GlobalTimeCounter.AlarmIsActive("BlockAd"))
            {
                Debug.Log("MobMediation: Block AD timer is active;");
                return;
            }
            if (GlobalTimeCounter.AlarmIsActive("AdWarmup"))
            {
                Debug.Log("MobMediation: Warmup AD timer is active;");
                return;
            }
            if (GlobalTimeCounter.AlarmIsActive("AdTimer"))
            {
                Debug.Log("MobMediation: Block AD timer is active;");
                return;
            }
            // Handlers are attached before showing so this ad's started and finished callbacks are
            // caught; each removes itself when it fires.
            AppLovinSDK.OnAdStarted += OnAdInterstitialStarted;
            AppLovinSDK.OnAdFinished += OnAdInterstitialFinished;
            AppLovinSDK.ShowInterstitial();
            SDK.Analytics.Instance.LogEventStartWatchAd(window_id, "interstitial");
        }

        public bool IsRewardedAvalible()
        {
            bool result = AppLovinSDK.HasPreloadedRewardedAd();
            Debug.Log("MobMediation.IsRewardedAvalible: " + result);
            return result;
        }

        /// <summary>
        /// Unlike ShowInterstitial, this path applies no new-player, purchase or alarm checks, so
        /// availability is up to the caller, for example through IsRewardedAvalible.
        /// </summary>
        public void ShowRewarded(string window_id)
        {
            Debug.Log("MobMediation.ShowRewarded: " + window_id);
            AppLovinSDK.OnAdStarted += OnAdRewardedVideoStarted;
            AppLovinSDK.OnAdFinished += OnAdRewardedVideoFinished;
            AppLovinSDK.OnRewardVideoResult += OnAdRewardedVideoResult;
            AppLovinSDK.ShowRewardedAd();
            SDK.Analytics.Instance.LogEventStartWatchAd(window_id, "rewarded");
        }


        /// <summary>
        /// On resume (value 1) the manager is marked ready again and the AdWarmup alarm restarts,
        /// blocking interstitials for that period.
        /// </summary>
        void onApplicationActive(int isActive)
        {
            if (isActive == 1)
            {
                InitWasSuccess = true;
                GlobalTimeCounter.AddNewAlarm("AdWarmup", CoreDataSocial.AdWarmup);
            }
        }

        /// <summary>
        /// Raises GUIActive for the duration of the ad; the finished handler lowers it again.
        /// </summary>
        void OnAdInterstitialStarted()
        {
            Debug.Log("MobMediation.OnAdInterstitialStarted");
            AppLovinSDK.OnAdStarted -= OnAdInterstitialStarted;
            MobMediationSDK.GUIActive = true;
            if (MobMediationSDK.OnAdInterstitialStarted != null)
            {
                MobMediationSDK.OnAdInterstitialStarted();
            }
        }

        /// <summary>
        /// The cooldown for the next interstitial begins here, after the ad closes, not when it
        /// starts.
        /// </summary>
        void OnAdInterstitialFinished()
        {
            Debug.Log("MobMediation.OnAdInterstitialFinished");
            GlobalTimeCounter.AddNewAlarm("AdTimer", CoreDataSocial.AdTimer);
            AppLovinSDK.OnAdFinished -= OnAdInterstitialFinished;
            MobMediationSDK.GUIActive = false;
            if (MobMediationSDK.OnAdInterstitialFinished != null)
            {
                MobMediationSDK.OnAdInterstitialFinished();
            }
        }

        void OnAdRewardedVideoStarted()
        {
            Debug.Log("MobMediation.OnAdRewardedVideoStarted");
            AppLovinSDK.OnAdStarted -= OnAdRewardedVideoStarted;
            MobMediationSDK.GUIActive = true;
            if (MobMediationSDK.OnAdRewardedVideoStarted != null)
            {
                MobMediationSDK.OnAdRewardedVideoStarted();
            }
        }

        void OnAdRewardedVideoFinished()
        {
            Debug.Log("MobMediation.OnAdRewardedVideoFinished");
            AppLovinSDK.OnAdFinished -= OnAdRewardedVideoFinished;
            MobMediationSDK.GUIActive = false;
            if (MobMediationSDK.OnAdRewardedVideoFinished != null)
            {
                MobMediationSDK.OnAdRewardedVideoFinished();
            }
        }

        /// <summary>
        /// For rewarded ads the cooldown starts on the result callback rather than on finish;
        /// success is passed unchanged to the listener.
        /// </summary>
        void OnAdRewardedVideoResult(bool success)
        {
            Debug.Log("MobMediation.OnAdRewardedVideoResult");
            GlobalTimeCounter.AddNewAlarm("AdTimer", CoreDataSocial.AdTimer);
            AppLovinSDK.OnRewardVideoResult -= OnAdRewardedVideoResult;
            if (MobMediationSDK.OnAdRewardedVideoResult != null)
            {
                MobMediationSDK.OnAdRewardedVideoResult(success);
            }
        }
    }
}
