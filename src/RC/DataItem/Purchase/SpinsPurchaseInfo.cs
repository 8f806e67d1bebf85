/*
 * Describes an in-app spins purchase. The base gets empty strings, the BUY text and a zero-coin
 * CurrencyItem in place of a coin reward.
 */
using UnityEngine;
using static RC.CoreDataShop;
using UnityEngine.Purchasing;
using RC.Currency;

namespace RC.DataItem.Purchase
{
    public class SpinsPurchaseInfo : InApplicationPurchaseInfo
    {
        public SpinsPurchaseInfo(PurchaseType purchaseType, string productPrefix, string productPostfix, ProductType typeOfProduct, int statMoney)
            : base(purchaseType, string.Empty, TextPresets.Get(TextPresets.BUY), string.Empty, new CurrencyItem(0, CurrencyType.COINS), productPrefix, productPostfix, typeOfProduct, statMoney)
        {
        }
        /// <summary>
        /// Always available, with no condition checked.
        /// </summary>
        public override bool Available() { return true; }
    }
}
