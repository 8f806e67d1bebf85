/*
 * Offer that exchanges one currency for another: buying spends Cost and grants GameCoins. It is
 * available only during the named seasonal event.
 */
using RC.Currency;

namespace RC.DataItem.Purchase
{
	public class CurrenctyConvertInfo : PurchaseInfo
	{
		public CurrencyItem Cost;

		public CurrenctyConvertInfo(CoreDataShop.PurchaseType purchaseType, string spriteName, string annotation, CurrencyItem gameCoins, CurrencyItem cost)
		: base( purchaseType, spriteName, TextPresets.Get( TextPresets.BUY), annotation, gameCoins)
		{
			Cost = cost;
			// Replaces the BUY text set by the base constructor, so the button shows the formatted
			// cost.
			ButtonTextCode = Cost.FormattedValue;
		}

		public override bool Available()
		{
			return CoreData.ActiveSpecialEvents.Contains( "Xmas2015");
		}

		public override void PurchaseAction ()
		{
            // Does nothing when the balance cannot cover Cost. Otherwise GameCoins is granted and
            // onComplete fires before Cost is deducted.
            if (CurrencyManager.CanBuyItem(Cost))
			{
				CompleteAction();
                CurrencyManager.BuyItem(Cost, CurrencyManager.REASON_OF_CHANGE.convert_currency);
			}
		}
	}
}
