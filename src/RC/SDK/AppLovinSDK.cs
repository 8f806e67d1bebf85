/*
 * Scene-facing static facade over AppLovinManager: Init creates the manager from the serialized
 * prefab once, and the static queries return false and the show calls do nothing until the manager
 * reports WasInit. The static delegates are invoked by the manager when ads start, finish or give
 * a reward result.
 */
namespace RC.SDK
{
    using UnityEngine;

    public class AppLovinSDK : BaseSDK
    {
        [SerializeField]
        private AppLovinManager appLovinManager;

        public delegate void AdStartedDelegate();

        public static AdStartedDelegate OnAdStarted;

        public delegate void AdFinishedDelegate();

        public static AdFinishedDelegate OnAdFinished;

        public delegate void RewardVideoResultDelegate(bool success);

        public static RewardVideoResultDelegate OnRewardVideoResult;

        public override void Init()
        {
            // Both this component's flag and the manager's are checked, so a second AppLovinSDK in
            // the scene cannot create a second manager.
            if (!WasInit && appLovinManager != null &&
                !AppLovinManager.WasInit)
            {
                AppLovinManager.Init(appLovinManager);
                WasInit = true;
            }
        }

        public static bool HasPreloadedInterstitial()
        {
            if (AppLovinManager.WasInit)
            {
                return AppLovinManager.Instance.HasPreloadedInterstitial();
            }

            return false;
        }

        public static bool HasPreloadedRewardedAd()
        {
            if (AppLovinManager.WasInit)
            {
                return AppLovinManager.Instance.HasPreloadedRewardedAd();
            }

            return false;
        }

        public static void ShowInterstitial()
        {
            if (AppLovinManager.WasInit)
            {
                AppLovinManager.Instance.ShowInterstitial();
                return;
            }
        }

        public static void ShowRewardedAd()
        {
            if (AppLovinManager.WasInit)
            {
                AppLovinManager.Instance.ShowRewardedAd();
                return;
            }
        }
    }
}
