using RC;
using RC.Currency;
using RC.DataItem.Purchase;
using RC.SDK;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests {
    public class StoreTests : ServiceTest {
        [Fact]
        public void PricesLoadPurchasesAnswerUnpaidAndOnlyAPaidOneGrantsThePack() {
            // the store controller is kept in a static: a start in an earlier test would skip the store's start here
            Set(typeof(NativeStoreAndroidGPlay), "m_StoreController", null);
            bool pricesLoaded = false, answered = false;
            System.Action onPrices = () => pricesLoaded = true, onAnswer = () => answered = true;
            NativeSDK.ShopPriceWasLoaded += onPrices;
            NativeSDK.StoreSendCallbackEvent += onAnswer;
            try {
                StartGame(1);
                var pack = (InApplicationPurchaseInfo)CoreDataShop.Purchases[CoreDataShop.PurchaseType.COINS_PACK_1];
                Assert.True(pricesLoaded);
                Assert.NotEqual(TextPresets.Get(TextPresets.BUY), NativeSDK.GetFormattedPriceByProductID(pack.ProductID));
                CurrencyManager.SetMoney(0, CurrencyType.COINS);
                int purchases = CoreData.MainData.SeqiAP;
                // the store answers unpaid: the buttons are released and nothing is granted
                pack.PurchaseAction();
                EngineHost.Run(0.2f);
                Assert.True(answered);
                Assert.Equal(0, CurrencyManager.GetCurrency(CurrencyType.COINS).GetBalance());
                Assert.Equal(purchases, CoreData.MainData.SeqiAP);
                // a paid purchase (the test's own call) grants the pack's coins and counts the buyer as paying
                StoreStandIn.CompletePurchaseForTest(pack.ProductID);
                Assert.Equal(pack.GameCoins.Money, CurrencyManager.GetCurrency(CurrencyType.COINS).GetBalance());
                Assert.Equal(purchases + 1, CoreData.MainData.SeqiAP);
            } finally {
                NativeSDK.ShopPriceWasLoaded -= onPrices;
                NativeSDK.StoreSendCallbackEvent -= onAnswer;
                CoreData.MainData.SeqiAP = 0;
            }
        }
    }
}
