/*
 * Holds one currency's balance in memory and mirrors it to PlayerPrefs under "Currency_" plus the
 * type name, guarded by CoreDataProtection. Every change goes through SetBalance, which clamps the
 * value, refreshes the in-memory hash, saves the value with its check data and raises
 * onBalanceChange. LoadFromPrefs must run before use so that balance and balanceHash agree. The
 * Balance getter zeroes the balance when they disagree, while GetBalance returns the raw field
 * without that check.
 */
using RC.Crypt;
using UnityEngine;

namespace RC.Currency
{
	public class Currency
	{
		public System.Action onBalanceChange = () => { };
		public System.Action onEnableChanged = () => { };
		
		public CurrencyType CurrencyType;

		int balance;
		/// <summary>
		/// Hash of balance's text, updated only in SetBalance; a change to balance made any other
		/// way is caught by the Balance getter.
		/// </summary>
		int balanceHash;
		int defaultMoney;
		bool enabled = true;

		internal Currency(CurrencyType currencyType, int defaultMoney = 0)
		{
			this.defaultMoney = defaultMoney;
			this.CurrencyType = currencyType;
		}

		public int Balance
		{
			get
			{
				int balanceHash = CoreDataProtection.CalculateHash(CurrencyType.ToString(), balance.ToString());
				if (this.balanceHash != balanceHash)
				{
					// On a mismatch the balance resets to 0, which also saves to prefs and fires
					// onBalanceChange, unless it is already 0.
					SetBalance(0);
				}
				return GetBalance();
			}
			set
			{
				if (value != GetBalance())
				{
					SetBalance(value);
				}
			}
		}

		public CurrencyItem BalanceItem
		{
			get
			{
				return new CurrencyItem(Balance, CurrencyType);
			}
		}

		public bool Enabled
		{
			get
			{
				return enabled;
			}
			private set
			{
				// onEnableChanged fires only on an actual change.
				if (enabled != value)
				{
					enabled = value;
					onEnableChanged();
				}
			}
		}

		public int DefaultMoney
		{
			get { return defaultMoney; }
		}

		public string FormattedValue
		{
			get { return TextFormatter.FormatCurrency(GetBalance(), CurrencyType); }
		}

		public int GetBalance()
		{
			return balance;
		}

		public void SetBalance(int balance)
		{
			// The comparison uses the unclamped value, so SetBalance(-5) from 0 still saves and
			// notifies even though balance stays 0.
			if (this.balance != balance)
			{
				// Negative results clamp to 0: spending 300 from 200 leaves 0.
				this.balance = System.Math.Max(balance, 0);
				this.balanceHash = CoreDataProtection.CalculateHash(CurrencyType.ToString(), this.balance.ToString());
				SaveToPrefs();
				if (onBalanceChange != null)
				{
					onBalanceChange();
				}
			}
		}

		public void AddMoney(int money)
		{
			SetBalance(GetBalance() + money);
		}

		public void SetMoney(int money)
		{
			SetBalance(money);
		}

		public void SpendMoney(int money)
		{
			SetBalance(GetBalance() - money);
		}

		public void LoadFromPrefs()
		{
			string prefsLineName = "Currency_" + CurrencyType;
			// A missing key falls back to DefaultMoney, and CheckData passes for a missing key, so
			// a new player starts with the default.
			int prefsBalance = PlayerPrefs.GetInt(prefsLineName, DefaultMoney);
			if (!CoreDataProtection.CheckData(prefsLineName, prefsBalance.ToString()))
			{
				// A failed check zeroes the balance and deletes the stored value; SetBalance then
				// rewrites the value and its check data if 0 differs from the current balance.
				prefsBalance = 0;
				PlayerPrefs.DeleteKey(prefsLineName);
			}
			Debug.Log("Load currency " + CurrencyType + " balance " + prefsBalance);
			SetBalance(prefsBalance);
		}

		public void SaveToPrefs()
		{
			Debug.Log("Start save currency " + CurrencyType + " balance " + balance);
			string prefsLineName = "Currency_" + CurrencyType;
			PlayerPrefs.SetInt(prefsLineName, balance);
			CoreDataProtection.WriteCheckData(prefsLineName, balance.ToString());
			Debug.Log("Save currency complete");
		}

		public void DisableCurrency()
		{
			Enabled = false;
		}
		public void EnableCurrency()
		{
			Enabled = true;
		}

		public override string ToString()
		{
			return FormattedValue;
		}
	}
}
