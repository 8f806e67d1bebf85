/*
 * Tests coupon redemption end to end. Redeem builds a coupon, fetches its server URL, feeds the
 * answer text in, applies it and captures the message passed to its callback. Each test gets its
 * own instance, so the constructor starts game 1 after the base class has emptied the loaded
 * statics. The tests check three things: a known code grants its coins and fills the reward
 * splash, and only once; an unknown code is disabled with the expired message and nothing stored;
 * and hand-built answers for each other reward kind grant that reward and show their own
 * container.
 */
using RC;
using RC.Currency;
using RC.DataItem;
using RC.RoverPart;
using UnityEngine;
using Xunit;

namespace Tests {
    public class CouponTests : FreshGameTest {
        public CouponTests() {
            StartGame(1);
        }

        // the public call: the coupon asks its server, takes the answer and applies it
        static Coupon Redeem(string id, ref string shown) {
            var coupon = new Coupon(id);
            var www = new WWW(coupon.CouponUrl);
            // Frames the engine until the request finishes, five seconds at most by default,
            // because the server answers in wall-clock time.
            Assert.True(FreshProcess.RunUntil(() => www.isDone));
            coupon.AddData(www.text);
            string message = null;
            // The callback is set before Apply so the message it reports is captured. It is then
            // handed back through the ref parameter.
            coupon.CallbackReaction = c => message = c.Message;
            coupon.Apply();
            shown = message;
            return coupon;
        }

        static int Coins { get { return CurrencyManager.GetCurrency(CurrencyType.COINS).Balance; } }

        [Fact]
        public void CouponRewardIsGrantedShownAndTakenOnce() {
            int before = Coins;
            string shown = null;
            Coupon coupon = Redeem("ROVER500", ref shown);
            Assert.Equal(before + 500, Coins);
            // The splash is created by hand and activated before SetContent, then checked by which
            // child containers are active.
            var splash = new GameObject("SplashCouponReward").AddComponent<SplashCouponReward>();
            splash.gameObject.SetActive(true);
            splash.SetContent(coupon);
            Assert.True(splash.transform.Find("coinsContainer").gameObject.activeSelf);
            Assert.False(splash.transform.Find("spinsContainer").gameObject.activeSelf);
            Assert.Equal(TextFormatter.FormatCoins(500), splash.transform.Find("coinsCount").GetComponent<ShadowTextMesh>().text);
            // the same code again: refused, nothing granted
            Coupon again = Redeem("ROVER500", ref shown);
            Assert.Equal(before + 500, Coins);
            Assert.Equal(TextPresets.Get(TextPresets.Already_used_this_coupon), again.Message);
        }

        [Fact]
        public void AnUnknownCouponShowsTheExpiredMessage() {
            int before = Coins;
            string shown = null;
            Coupon coupon = Redeem("NO-SUCH-COUPON", ref shown);
            Assert.Equal(Coupon.CouponState.Disable, coupon.State);
            Assert.Equal(TextPresets.Get(TextPresets.Coupon_expired), shown);
            Assert.Equal(before, Coins);
            // An unknown code is not added to the stored list of coupons.
            Assert.Empty(PlayerPrefsX.GetStringArray("AllCoupons"));
        }

        // each kind of reward in a server answer is granted and shown in its own container
        [Theory]
        [InlineData("part", "109", "partContainer")]
        [InlineData("equipment", "123", "equipContainer")]
        [InlineData("partPack", "\"CarbonPack\"", "packContainer")]
        public void EachRewardKindIsGrantedAndShown(string kind, string value, string container) {
            // Taken before applying, so the part case can check that exactly one more jet is
            // owned.
            int jets = GamePartData.GetCountOfPart(CoreDataShop.PartType.jet);
            var coupon = new Coupon("GIFT-" + kind);
            // The answer is built locally, with no server: status "0" and a coupon object with one
            // key. The partPack row, for example, gives
            // {"status":"0","coupon":{"partPack":"CarbonPack"}}.
            coupon.AddData("{\"status\":\"0\",\"coupon\":{\"" + kind + "\":" + value + "}}");
            coupon.Apply();
            if (kind == "part") Assert.Equal(jets + 1, GamePartData.GetCountOfPart(CoreDataShop.PartType.jet));
            if (kind == "equipment") Assert.True(CoreDataShop.EquipmentWasPurchased(123));
            if (kind == "partPack") Assert.True(CoreDataShop.AllEquipmentWasPurchased(CoreDataShop.EquipmentsForCarbonPack));
            var splash = new GameObject("SplashCouponReward").AddComponent<SplashCouponReward>();
            splash.gameObject.SetActive(true);
            splash.SetContent(coupon);
            Assert.True(splash.transform.Find(container).gameObject.activeSelf);
            // None of these answers carries coins, so the coins container must stay hidden.
            Assert.False(splash.transform.Find("coinsContainer").gameObject.activeSelf);
        }
    }
}
