/*
 * Shows a splash offering a rewarded video that blocks ads for a while. The button handler and
 * texts are attached in OnEnable and removed in OnDisable, so the window only reacts while it is
 * visible. A click starts a rewarded video only if one is available, and subscribes to the
 * mediation result event just for that showing. A successful result starts the BlockAd alarm,
 * closes the splash and logs the watched ad. The result handler unsubscribes itself whatever the
 * outcome.
 */
namespace RC.UI
{
    using UnityEngine;

    public class SplashADSMessage : BaseWindow
    {
        [SerializeField]
        private SimpleBtn btnWatchVideo;

        [SerializeField]
        private tk2dTextMesh titleText;

        [SerializeField]
        private tk2dTextMesh messageText;

        [SerializeField]
        private tk2dTextMesh btnText;

        protected override void Awake()
        {
            base.Awake();

            // Starts hidden until it is opened.
            this.gameObject.SetActive(false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            
            this.btnWatchVideo.OnButtonClick += this.watchVideo;

            this.titleText.text = TextPresets.Get(TextPresets.Stop_ads);
            this.messageText.text = TextPresets.Get(TextPresets.Ads_are_completely_removed);
            this.btnText.text = TextPresets.Get(TextPresets.Watch_AD);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            this.btnWatchVideo.OnButtonClick -= this.watchVideo;
        }

        private void watchVideo(object sender)
        {
            Debug.Log("ShowAd StopADS");

            ShowAd();
        }

        public override void CloseSplash()
        {
            // Without a splash controller the window just deactivates itself.
            if (SplashController.Instance != null)
                SplashController.Instance.CloseSplash(this.splashName);
            else
                this.gameObject.SetActive(false);
        }

        private void ShowAd()
        {
            if (SDK.MobMediationSDK.IsRewardedVideoAvalible())
            {
                SDK.MobMediationSDK.OnAdRewardedVideoResult += onAdRewardedVideoResult;
                Debug.Log("ShowAd zoneIDStopADS");

                SDK.MobMediationSDK.ShowRewardedVideo(this.splashName.ToString());
            }
        }

        private void onAdRewardedVideoResult(bool success)
        {
            Debug.Log("onAdRewardedVideoFinished " + success);

            if (success)
            {
                // The BlockAd alarm is what Settings.checkActiveADSButton checks to keep the
                // stop-ads button hidden.
                GlobalTimeCounter.AddNewAlarm("BlockAd", TimerPresets.Block_ad_time, false);
                
                CloseSplash();
                SDK.Analytics.Instance.LogEventFinishWatchAd(this.splashName.ToString(), "rewarded", "BlockAd", 0);
            }

            SDK.MobMediationSDK.OnAdRewardedVideoResult -= onAdRewardedVideoResult;
        }
    }
}
