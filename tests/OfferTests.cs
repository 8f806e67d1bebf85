using RC;
using RC.RoverPart;
using RC.UI;
using UnityEngine;
using Xunit;

namespace Tests {
    public class OfferTests : MenuTest {
        // Job 15: the Bigfoot offer at start (its trophy's progress, open: the trophy page), then from the parts shop the
        // starter pack and the carbon pack at store prices; buying answers unpaid and grants nothing.
        [Fact]
        public void BigfootStarterAndCarbonPacks() {
            StartMenu(() => PlayerPrefs.SetInt("BigFootOfferIterator", 1));   // the start makes it 2: the Bigfoot turn
            Assert.Equal("BigfootOffer", Top);
            Assert.Contains("Progress: 0/3", Screen);   // the Bigfoot trophy's tasks
            Do("tap btn_open", "wait 1");
            Assert.Equal("SplashTrophies", Top);
            Assert.Equal(TORDATOR.Pages.Id.TrophyMenu, TORDATOR.PageController.CurrentPage);
            CloseSplashes();
            Do("key Escape", "wait 1");
            Assert.Equal("DailyChallengeOffer", Top);   // back on the main page, the next offer of this session
            Do("key Escape", "wait 1", "tap Planets", "wait 1", "tap Earth", "wait 2", "tap btnShop", "wait 1");
            TapIn(Active<PlaneShopCategory>(p => p.category == PlaneGetEquipment.PlaneCategory.wheels));
            int owned = GamePartData.GetCountOfPart(CoreDataShop.PartType.wheel_starterpack);
            TapIn(Active<PlaneGetEquipment>(c => c.partType == CoreDataShop.PartType.wheel_starterpack), "button");
            Assert.Equal("SplashStarterPack", Top);
            Assert.Equal(2, Count(Screen, "[MainMesh] $"));
            Do("tap buyButtonWithUpgrade", "wait 1", "key Escape", "wait 1");
            TapIn(Active<PlaneGetEquipment>(c => c.partType == CoreDataShop.PartType.wheel_carbon), "button");
            Assert.Equal("SplashCarbonPartDlg", Top);
            Assert.Contains("[MainMesh] $", Screen);
            Do("tap buyButton", "wait 1");
            Assert.Equal(owned, GamePartData.GetCountOfPart(CoreDataShop.PartType.wheel_starterpack));
            Assert.Equal(0, GamePartData.GetCountOfPart(CoreDataShop.PartType.wheel_carbon));
            Assert.Empty(Errors);
        }

        // Job 15, remove ads (no opener in the code: opened as a splash of the controller): its store price; buying
        // answers unpaid, grants nothing, and the store's answer closes the offer.
        [Fact]
        public void RemoveAdsOfferUnpaid() {
            StartMenu();
            CloseSplashes();
            int coins = Coins;
            SplashController.Instance.stopADSOffer.OpenSplash();
            Do("wait 1");
            Assert.Equal("StopADSOffer", Top);
            Assert.Contains("[btnText] $", Screen);
            Do("tap btnBuy", "wait 1");
            Assert.Equal(coins, Coins);
            Assert.Null(Top);
            Assert.Empty(Errors);
        }
    }
}
