using System;
using RC;
using RC.Currency;
using RC.SDK;
using UnityEngine;
using Xunit;

namespace Tests {
    public class AdsTests : ServiceTest {
        [Fact]
        public void RewardedVideoPaysTheCoinShopBonus() {
            StartGame(1);
            CurrencyManager.SetMoney(0, CurrencyType.COINS);
            var video = CoreDataShop.Purchases[CoreDataShop.PurchaseType.WATCH_VIDEO];
            int bonus = video.GameCoins.Money;
            Assert.True(video.Available());
            video.PurchaseAction();
            EngineHost.Run(0.5f);
            Assert.Equal(bonus, CurrencyManager.GetCurrency(CurrencyType.COINS).GetBalance());
            // the game ran on after the video, and interstitials wait for the cooldown
            Assert.Equal(1f, CoreDataOptions.GameTimeScale);
            Assert.True(GlobalTimeCounter.AlarmIsActive("AdTimer"));
        }

        // true when the call got past the gates and asked the network for an ad
        bool Shown(Action show) {
            Log.Clear();
            show();
            return Logged("Analytics.LogEventStartWatchAd");
        }

        [Fact]
        public void InterstitialsAndKiipMomentsKeepTheirGates() {
            StartGame(1);
            CoreDataSocial.AdKiipEnabled = true;
            Action interstitial = () => MobMediationSDK.ShowInterstitial("test");
            Action kiip = () => KiipSDK.SaveMoment(KiipSDK.level_complete, "test");
            CoreData.MainData.SeqiAP = 0;
            CoreData.MainData.CountOfStartingGame = 1;
            // warm-up alarms set at start block both
            Assert.False(Shown(interstitial));
            Assert.False(Shown(kiip));
            foreach (var alarm in new[] { "AdWarmup", "KiipWarmup", "AdTimer", "KiipTimer", "BlockAd" }) GlobalTimeCounter.DeleteAlarm(alarm);
            // a new player with few starts sees none in the first day
            PlayerPrefs.SetString("InstallDataTime", DateTime.UtcNow.AddHours(-2).Ticks.ToString());
            Assert.False(Shown(interstitial));
            Assert.False(Shown(kiip));
            // two days after install the same player does
            PlayerPrefs.SetString("InstallDataTime", DateTime.UtcNow.AddHours(-50).Ticks.ToString());
            Assert.True(Shown(interstitial));
            CurrencyManager.SetMoney(0, CurrencyType.COINS);
            Assert.True(Shown(kiip));
            // the moment ends with a reward the player takes, then its cooldown
            EngineHost.Run(0.5f);
            Assert.Equal(50, CurrencyManager.GetCurrency(CurrencyType.COINS).GetBalance());
            Assert.True(GlobalTimeCounter.AlarmIsActive("KiipTimer"));
            GlobalTimeCounter.DeleteAlarm("KiipTimer");
            // stopped by the stop-ads video, and for good by a purchase
            GlobalTimeCounter.AddNewAlarm("BlockAd", TimerPresets.Block_ad_time);
            Assert.False(Shown(interstitial));
            Assert.False(Shown(kiip));
            GlobalTimeCounter.DeleteAlarm("BlockAd");
            CoreData.MainData.SeqiAP = 1;
            Assert.False(Shown(interstitial));
            Assert.False(Shown(kiip));
            CoreData.MainData.SeqiAP = 0;
        }
    }
}
