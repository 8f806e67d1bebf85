/*
 * Describes a shop entry that grants coins for watching a rewarded video. PurchaseAction shows the
 * ad only when one is available and attaches a one-shot result handler. Only a successful result
 * runs CompleteAction, which counts the view, raises onUpdate and logs analytics.
 */
using System;
using static RC.CoreDataShop;
using RC.Currency;
using RC.SDK;
using UnityEngine;

namespace RC.DataItem.Purchase
{
    public class VideoAdInfo : PurchaseInfo
    {
        public VideoAdInfo(CurrencyItem gameCoins) :
            base(PurchaseType.WATCH_VIDEO, "icon_shop_videoad", TextPresets.WATCH_VIDEO, TextPresets.COINS_WATCH_VIDEO_AD_DESCRIPTION, gameCoins)
        { }

        /// <summary>
        /// The getter builds a new item from the current video view bonus on every read. So the
        /// analytics call logs the bonus as it stands at completion.
        /// </summary>
        public override CurrencyItem GameCoins
        {
            get { return new CurrencyItem(CoreData.GetVideoViewBonus(), CurrencyType.COINS); }
            set {
                base.GameCoins = value;
            }
        }

        public override bool Available()
        {
            return MobMediationSDK.IsRewardedVideoAvalible();
        }

        public override void PurchaseAction()
        {
			ShowAd();
        }
		
		private void ShowAd() {
			Debug.Log("ShowRewardedVideo zoneIDcoins");
			if (MobMediationSDK.IsRewardedVideoAvalible())
            {
                // The handler is attached only when a video is actually shown. It removes itself
                // on the first result, so repeated purchases never stack handlers.
                MobMediationSDK.OnAdRewardedVideoResult += onAdRewardedVideoResult;
                MobMediationSDK.ShowRewardedVideo(SplashController.SplashNames.SplashCoinShop.ToString());
            }			
		}
		
		private void onAdRewardedVideoResult(bool success)
        {
            Debug.Log("AdRewardedVideo finished " + success);
			
            MobMediationSDK.OnAdRewardedVideoResult -= onAdRewardedVideoResult;
			
            // A failed or skipped view grants nothing.
            if (success)
            {
                CompleteAction();
            }
		
        }

        public override void CompleteAction()
        {
            base.CompleteAction();
            // The daily view counter rises only after the base completion has run.
            CoreData.TodayAdViewsCount++;
            onUpdate(this, EventArgs.Empty);
            Analytics.Instance.LogEventFinishWatchAd(SplashController.SplashNames.SplashCoinShop.ToString(), "rewarded", GameCoins.CurrencyType.ToString(), GameCoins.Money);
        }
    }
}
