/*
 * Static facade over MobMediationManager for rewarded video and interstitial ads. Init hands the
 * serialized manager to MobMediationManager once. Every availability query returns false and every
 * show call does nothing until MobMediationManager.WasInit is true. Ad lifecycle callbacks are
 * exposed as static delegates, shared by all callers. Interstitials are also suppressed outright
 * in the GumblerGame mode.
 */
using UnityEngine;
using static RC.CoreDataShop;

namespace RC.SDK
{
    public class MobMediationSDK : BaseSDK
    {
        [SerializeField] private MobMediationManager mobMediationManager;
        public delegate void AdInterstitialFinishedDelegate();
        public static AdInterstitialFinishedDelegate OnAdInterstitialFinished;

        public delegate void AdInterstitialStartedDelegate();
        public static AdInterstitialStartedDelegate OnAdInterstitialStarted = null;

        public delegate void AdRewardedVideoStartedDelegate(); // обрабатывать если нужно что-то делать при начале просмотра рекламы
        public static AdRewardedVideoStartedDelegate OnAdRewardedVideoStarted;

        public delegate void AdRewardedVideoFinishedDelegate(); // обрабатывает решающий видеорекламу, критично для дальнейших транзакций!
        public static AdRewardedVideoFinishedDelegate OnAdRewardedVideoFinished;

        public delegate void AdRewardedVideoResultDelegate(bool success); // обрабатывает результат просмотра видеорекламы, критично для дальнейших транзакций!
        /// <summary>
        /// Static, so a subscriber stays attached until it removes itself, as VideoAdInfo does
        /// after its first result.
        /// </summary>
        public static AdRewardedVideoResultDelegate OnAdRewardedVideoResult;
		
		[HideInInspector]
        public static bool GUIActive = false;

        /// <summary>
        /// Runs only when this SDK is not yet initialised, a manager is assigned, and the manager
        /// is not initialised. If the manager was initialised elsewhere, this SDK's WasInit stays
        /// false.
        /// </summary>
        public override void Init()
        {
            if (!WasInit && mobMediationManager != null && !MobMediationManager.WasInit)
            {
                MobMediationManager.Init(mobMediationManager);
                WasInit = true;
            }
        }

        /*
         * Rewarded Video Ads
         */
        public static bool IsRewardedVideoAvalible()
        {
            // Before initialisation this reports no video, so callers such as VideoAdInfo never
            // subscribe or show.
            if (MobMediationManager.WasInit)
            {
                return MobMediationManager.Instance.IsRewardedAvalible();
            }

            return false;
        }

        /// <summary>
        /// Показ видео
        /// </summary>
        /// <param name="window_id">Id окна, в котором показываем рекламу,
        /// используется для статистики и определения источников просмотров роликов</param>
        public static void ShowRewardedVideo(string window_id)
        {
            // Silently does nothing before initialisation, and no result delegate fires.
            if (MobMediationManager.WasInit)
            {
                MobMediationManager.Instance.ShowRewarded(window_id);
            }
        }

        /*
         * Interstitial Ads
         */
        public static bool IsInterstitialAvalible()
        {
            if (MobMediationManager.WasInit)
            {
                return MobMediationManager.Instance.IsInterstitialAvalible();
            }

            return false;
        }

        public static void ShowInterstitial(string window_id)
        {
            // The game-mode check comes before the initialisation check, so Gumbler mode never
            // shows interstitials even once the manager is ready.
            if (CoreData.gameMode == CoreData.GameModes.GumblerGame)
            {
                Debug.Log("MobMediation.ShowInterstitial GameMode Gumbler - return");
                return;
            }
			
            if (MobMediationManager.WasInit)
            {
                MobMediationManager.Instance.ShowInterstitial(window_id);
            }
        }
    }
}
