/*
 * Serializable pair of an amount and a currency type, passed to CurrencyManager and formatted
 * through TextFormatter. Equals and GetHashCode compare by value, so items with the same Money and
 * CurrencyType act as the same dictionary key.
 */
using UnityEngine;

namespace RC.Currency
{
	[System.Serializable]
	public class CurrencyItem
	{
		public int Money;
		public CurrencyType CurrencyType;

		public CurrencyItem(int money, CurrencyType currencyType)
		{
			Money = money;
			CurrencyType = currencyType;
		}

		public string FormattedValue
		{
			get { return TextFormatter.FormatCurrency(Money, CurrencyType); }
		}

		public string FormattedType
		{
			get { return TextFormatter.FormatType(CurrencyType); }
		}

		public override string ToString()
		{
			return FormattedValue;
		}

		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is CurrencyItem)) return false;
			CurrencyItem otherItem = obj as CurrencyItem;
			return Money == otherItem.Money && CurrencyType == otherItem.CurrencyType;
		}

		public override int GetHashCode()
		{
			// Equal items always give equal sums; unequal items collide when Money plus the type's
			// numeric value comes out the same.
			return Money + (int)CurrencyType;
		}
	}
}
