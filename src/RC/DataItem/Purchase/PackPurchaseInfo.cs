/*
 * Store pack offer with no sprite or annotation and a zero-coin grant, available at all times.
 * GetPrice looks up the offer registered for a purchase type and asks the native store for its
 * localized price string. If no price is found, it falls back to the BUY text.
 */
using RC.SDK;
using RC.Currency;
using UnityEngine;
using UnityEngine.Purchasing;

namespace RC.DataItem.Purchase
{
	public class PackPurchaseInfo : InApplicationPurchaseInfo
	{
		public PackPurchaseInfo(CoreDataShop.PurchaseType purchaseType, string productPrefix, string productPostfix, ProductType typeOfProduct, int statMoney) :
            base(purchaseType, string.Empty, TextPresets.Get(TextPresets.BUY), string.Empty, new CurrencyItem(0, CurrencyType.COINS), productPrefix, productPostfix, typeOfProduct, statMoney)
        {
		}

        public override bool Available()
        {
            return true;
        }

        public static string GetPrice(CoreDataShop.PurchaseType purchaseType)
        {
            // An entry that is not a PackPurchaseInfo becomes null here and goes to the BUY
            // fallback below.
            PackPurchaseInfo purInfo = CoreDataShop.Purchases[purchaseType] as PackPurchaseInfo;
            string price = null;

            Debug.Log("(7649d5) Try get price of " + purchaseType.ToString());

            if (purInfo != null && NativeStore.Instance != null)
            {
                price = NativeStore.Instance.GetFormattedPriceByProductID(purInfo.ProductID);
                Debug.LogFormat("(200dde) Price of {0} is {1}", purchaseType.ToString(), price);
            }

			// Also covers a store that is not ready or that returned no price for this product ID.
			if(price == null)
			{
				price = TextPresets.Get(TextPresets.BUY);
				Debug.LogWarningFormat("(200dde) Price of {0} is null", purchaseType.ToString());
			}

			return price;
		}
    }
}
