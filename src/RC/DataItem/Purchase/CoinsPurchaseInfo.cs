/*
 * Store offer that grants game currency and always labels its button with the shared BUY text.
 * Coin offers are always available. Token offers are available only while the named seasonal event
 * is in CoreData.ActiveSpecialEvents.
 */
using RC.Currency;
using UnityEngine;
using UnityEngine.Purchasing;

namespace RC.DataItem.Purchase
{
	public class CoinsPurchaseInfo : InApplicationPurchaseInfo
    {
		public CoinsPurchaseInfo(CoreDataShop.PurchaseType purchaseType, string spriteName, string annotationCode, CurrencyItem gameCoins, string productPrefix, string productPostfix, ProductType typeOfProduct, int statMoney) : 
												base( purchaseType, spriteName, TextPresets.Get( TextPresets.BUY), annotationCode, gameCoins, productPrefix, productPostfix, typeOfProduct, statMoney)
		{
		}

        public override bool Available()
        {
            switch (GameCoins.CurrencyType)
            {
                case CurrencyType.TOKENS:
                    return CoreData.ActiveSpecialEvents.Contains("Xmas2015");
                case CurrencyType.COINS:
                default:
                    return true;
            }
        }
    }
}
