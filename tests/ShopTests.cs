using RC;
using Xunit;

namespace Tests {
    public class ShopTests : MenuTest {
        static void TapTile(CoreDataShop.PurchaseType type) {
            TapIn(Active<PlaneGetCoins>(p => p.PurchaseInfo != null && p.PurchaseInfo.PurchaseType == type));
        }

        // Job 14: packs with their store prices, buying one (unpaid: nothing granted), coins for a video, a Facebook like, restore.
        [Fact]
        public void CoinShopPacksVideoLikeAndRestore() {
            StartMenu();
            Do("key Escape", "tap btnGetCoins", "wait 1");
            Assert.Equal("SplashCoinsShop", Top);
            Assert.Equal(5, Count(Screen, "[MainMesh] $"));   // the five coin packs at their store prices
            Assert.Contains("Ad-free with every purchase", Screen);
            Coins = 0;
            TapTile(CoreDataShop.PurchaseType.COINS_PACK_1);
            Assert.Equal(0, Coins);
            TapTile(CoreDataShop.PurchaseType.WATCH_VIDEO);
            Assert.Equal(100, Coins);
            TapTile(CoreDataShop.PurchaseType.FACEBOOK_LIKE);
            Assert.Equal(600, Coins);
            Assert.DoesNotContain("Facebook like", Screen);   // a like is rewarded once
            Do("tap btnRestorePurchase", "wait 1");
            Assert.Equal(600, Coins);
            Assert.Empty(Errors);
        }

    }
}
