/*
 * Base for offers sold through the platform store. It builds a store product ID from a prefix and
 * a postfix and hands the purchase to NativeSDK, which forwards it only once the native store is
 * initialized. PurchaseAction itself grants no currency.
 */
using RC.Currency;
using RC.SDK;
using UnityEngine;
using UnityEngine.Purchasing;

namespace RC.DataItem.Purchase
{
	public class InApplicationPurchaseInfo : PurchaseInfo
	{
		public ProductType TypeOfProduct;
		private string productRefix;
		private string productPostfix;
		public int StatMoney;

		public InApplicationPurchaseInfo(CoreDataShop.PurchaseType purchaseType, string spriteName, string buttonText, string annotation, CurrencyItem gameCoins, string productPrefix, string productPostfix, ProductType typeOfProduct, int statMoney) : 
			base(purchaseType, spriteName, buttonText, annotation, gameCoins)
		{
			TypeOfProduct = typeOfProduct;
			productRefix = productPrefix;
			this.productPostfix = productPostfix;
			StatMoney = statMoney;
		}

		/// <summary>
		/// Example: prefix "a" and postfix "b" give "a.gplay.b".
		/// </summary>
		public string ProductID { get { return productRefix + ".gplay." + productPostfix; } }

		public override void PurchaseAction()
		{
			NativeSDK.MakeTransaction(ProductID);
		}
	}
}
