/*
 * Static entry point for currency operations. GetCurrency lazily creates one Currency per type,
 * loads it from prefs and caches it in a shared dictionary that every other method uses.
 * Purchases, grants and conversions change the cached instance and report the amount and the
 * resulting balance to Analytics, tagged with a REASON_OF_CHANGE value. The quick methods only
 * wrap their amount and type in a CurrencyItem.
 */
using RC.DataItem;
using RC.SDK;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RC.Currency
{
	public class CurrencyManager
	{
		/// <summary>
		/// Analytics tag for each balance change; AddMoney skips logging for none, and SetMoney
		/// never logs.
		/// </summary>
		public enum REASON_OF_CHANGE
		{
			buy_location,
			buy_part,
			upgrade_part,
			buy_equipment,
			convert_currency,
			christmas_token_found,
			coupon_gift,
			game_gift,
			provide_purchase,
			level_complete_coins,
			level_drop_box,
			level_coins,
			halloween_loot_coins,
			flight_time,
			flip,
			DEV,
			buy_gift,
			buy_checkpoint,
			rewarded_video_level_end,
			roulette_get_coins,
			rewarded_kiip,
			provide_inapp,
			buy_garage_slot,
			buy_daily_lives,
			rate_me,
			ktplay_gift,
			none,
		}

		/// <summary>
		/// Rate for conversion callers; not read by the methods here.
		/// </summary>
		public static float TOKENS_TO_COINS_RATE = 100;
		
		/// <summary>
		/// Filled by GetCurrency and emptied only by ClearAllCurrency.
		/// </summary>
		static Dictionary<CurrencyType, Currency> currencies = new Dictionary<CurrencyType, Currency>();

		static Currency initializeCurrency(CurrencyType currencyType)
		{
			switch (currencyType)
			{
				case CurrencyType.COINS:
					// Only COINS gets a starting balance, which becomes the DefaultMoney that
					// LoadFromPrefs falls back to.
					return new Currency(CurrencyType.COINS, CoreDataLoader.coinsStartingBalance);
				case CurrencyType.TOKENS:
					return new Currency(CurrencyType.TOKENS);
				default:
					return new Currency(currencyType);
			}
		}

		public static Currency GetCurrency(CurrencyType currencyType)
		{
			if (!currencies.ContainsKey(currencyType))
			{
				// Loaded once on first request; later calls return the same instance, so event
				// subscriptions last until ClearAllCurrency.
				currencies[currencyType] = initializeCurrency(currencyType);
				currencies[currencyType].LoadFromPrefs();
			}
			return currencies[currencyType];
		}

		public static bool CanBuyItem(CurrencyItem item)
		{
			// Reads the raw balance, skipping the hash check done by Balance.
			return GetCurrency(item.CurrencyType).GetBalance() >= item.Money;
		}
		
		public static void BuyItem(CurrencyItem item, REASON_OF_CHANGE reason)
		{
			// Affordability is not checked here: SpendMoney clamps, so buying 300 with 200 leaves
			// 0. Call CanBuyItem first.
			AudioManager.PlayFx(AudioManager.ClipNameID.Click_sold);
			GetCurrency(item.CurrencyType).SpendMoney(item.Money);
			// Logs the negative amount and the balance read through the hash-checking getter.
			Analytics.Instance.LogEventBalanceChange(reason, -1 * item.Money, GetCurrency(item.CurrencyType).Balance);
		}
		
		public static void AddMoney(CurrencyItem item, REASON_OF_CHANGE reason)
		{
			GetCurrency(item.CurrencyType).AddMoney(item.Money);
			if (reason != REASON_OF_CHANGE.none)
			{
				Analytics.Instance.LogEventBalanceChange(reason, item.Money, GetCurrency(item.CurrencyType).Balance);
			}
		}

		public static void SetMoney(CurrencyItem item)
		{
			GetCurrency(item.CurrencyType).SetMoney(item.Money);
		}

		public static int NeedMoreMoney(CurrencyItem item)
		{
			// Example: a price of 300 with a balance of 120 gives 180; a balance of 400 gives 0.
			return Math.Max(0, item.Money - GetCurrency(item.CurrencyType).Balance);
		}

		public static void ClearAllCurrency()
		{
			// Drops the cached instances; the next GetCurrency builds new ones and reloads them
			// from prefs, and handlers on the old instances no longer fire.
			currencies.Clear();
		}

		#region quick methods
		//quick methods
		public static bool CanBuy(int money, CurrencyType currencyType)
		{
			return CanBuyItem(new CurrencyItem(money, currencyType));
		}
		
		public static void Buy(int money, CurrencyType currencyType, REASON_OF_CHANGE reason)
		{
			BuyItem(new CurrencyItem(money, currencyType), reason);
		}
		
		public static void AddMoney(int money, CurrencyType currencyType, REASON_OF_CHANGE reason)
		{
			AddMoney(new CurrencyItem(money, currencyType), reason);
		}

		public static void SetMoney(int money, CurrencyType currencyType)
		{
			SetMoney(new CurrencyItem(money, currencyType));
		}

		public static int NeedMoreMoney(int money, CurrencyType currencyType)
		{
			return NeedMoreMoney(new CurrencyItem(money, currencyType));
		}
		#endregion

		#region convert
		//converting
		public static CurrencyItem ConvertMoney(CurrencyItem source, float convertionRate, CurrencyType targetCurrency)
		{
			// Pure calculation with no balance change; the cast truncates, so 3 at rate 0.5 gives
			// 1.
			return new CurrencyItem((int)((float)source.Money * convertionRate), targetCurrency);
		}
		
		public static void ConvertMoney(int amount, float convertionRate, CurrencyType fromCurrency, CurrencyType targetCurrency)
		{
			// Caps the amount at the available balance, then credits the target before debiting
			// the source. Example: 5 tokens at rate 100 add 500 coins and spend 5 tokens.
			amount = Math.Min(amount, GetCurrency(fromCurrency).Balance);
			AddMoney((int)(amount * convertionRate), targetCurrency, REASON_OF_CHANGE.convert_currency);
			Buy(amount, fromCurrency, REASON_OF_CHANGE.convert_currency);
		}
		
		public static void ConvertAllMoney(float convertionRate, CurrencyType fromCurrency, CurrencyType targetCurrency)
		{
			ConvertMoney(GetCurrency(fromCurrency).Balance, convertionRate, fromCurrency, targetCurrency);
		}
		#endregion
	}
}
