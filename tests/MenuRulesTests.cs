using RC;
using RC.RoverPart;
using TORDATOR;
using UnityEngine;
using Xunit;
using Names = SplashController.SplashNames;

namespace Tests {
    // Rules under the menu: which offer opens at start, and how the splash stack opens, hides and closes.
    public class MenuRulesTests : MenuTest {
        static void Offers() {
            PlayerPrefs.DeleteKey("BigfootOfferInCurrentSession");
            PlayerPrefs.DeleteKey("DailyChallengeOfferInCurrentSession");
            Object.FindObjectOfType<MainMenuController>().ShowOffers();
        }

        [Fact]
        public void OfferAtStartAndSplashStack() {
            StartMenu();
            CloseSplashes();
            var splashes = SplashController.Instance;
            // the offer: Bigfoot on its turns (2 and 12) unless its wheel is owned, else the daily challenge unless
            // its timer runs; only one, and none over an open splash
            PlayerPrefs.SetInt("BigFootOfferIterator", 12);
            Offers();
            Assert.Equal("BigfootOffer", Top);
            Assert.Equal(1, splashes.CountOfOpenedSplases);
            Offers();
            Assert.Equal(1, splashes.CountOfOpenedSplases);
            CloseSplashes();
            GamePartData.UserParts[CoreDataShop.PartType.wheel_bigfoot_front] = 1;
            Offers();
            Assert.Equal("DailyChallengeOffer", Top);
            CloseSplashes();
            GlobalTimeCounter.AddNewAlarm("DailyChallengeTimer", 600, false);
            Offers();
            Assert.Null(Top);
            GamePartData.UserParts.Remove(CoreDataShop.PartType.wheel_bigfoot_front);

            // the stack: a splash that hides the previous one shows it again when it closes; closing by name takes
            // out a lower one and keeps the order; the lock screen lets nothing open over it
            splashes.RegisterOpenedSplash(Names.SplashStatistics);
            splashes.RegisterOpenedSplash(Names.SplashHelp);
            Assert.False(splashes.splashStatistics.gameObject.activeSelf);
            splashes.RegisterOpenedSplash(Names.SplashSwitchLanguage);
            splashes.CloseSplash(Names.SplashHelp);
            Assert.Equal("SplashSwitchLanguage", Top);
            splashes.CloseSplash();
            Assert.Equal("SplashStatistics", Top);
            Assert.True(splashes.splashStatistics.gameObject.activeSelf);
            // a dialog box leaves the splash under it shown: a splash closed over both, by either close, shows both
            splashes.RegisterOpenedSplash(Names.SplashMessageBox);
            splashes.RegisterOpenedSplash(Names.SplashHelp);
            splashes.CloseSplash();
            Assert.True(splashes.splashStatistics.gameObject.activeSelf);
            splashes.RegisterOpenedSplash(Names.SplashHelp);
            splashes.CloseSplash(Names.SplashHelp);
            Assert.True(splashes.splashStatistics.gameObject.activeSelf);
            splashes.CloseSplash(Names.SplashMessageBox);
            splashes.RegisterOpenedSplash(Names.SplashLockScreen);
            splashes.RegisterOpenedSplash(Names.SplashHelp);
            Assert.Equal("SplashLockScreen", Top);
            Assert.Equal(2, splashes.CountOfOpenedSplases);
            Assert.Empty(Errors);
        }
    

        // The shops' price rules: each copy of a part costs the next price; all copies owned: sold out (shown, not sold);
        // a part the player's table lacks: neither; the category count is what the balance affords one at a time.
        [Fact]
        public void PartPricesAndAffordableCount() {
            StartMenu();
            var roller = CoreDataShop.PartType.wheel_roller;
            GamePartData.UserParts[roller] = 1;
            Assert.Equal(400, CoreDataShop.GetPriceOfPart(roller));
            Assert.False(CoreDataShop.IsLockedBuyPart(roller));
            GamePartData.UserParts[roller] = 4;
            Assert.Equal(-4, CoreDataShop.GetPriceOfPart(roller));
            Assert.True(CoreDataShop.IsLockedBuyPart(roller));
            Assert.False(CoreDataShop.IsLockedShowPart(roller));
            GamePartData.UserParts.Remove(roller);
            Assert.True(CoreDataShop.IsLockedBuyPart(roller));
            Assert.True(CoreDataShop.IsLockedShowPart(roller));
            GamePartData.UserParts[roller] = 0;
            Coins = 249;
            int below = CoreDataShop.GetMaxPurchasePartsOfType(CoreDataShop.PartCategory.Wheel);
            Coins = 250;
            Assert.Equal(below + 1, CoreDataShop.GetMaxPurchasePartsOfType(CoreDataShop.PartCategory.Wheel));
            Assert.Empty(Errors);
        }
    }
}
