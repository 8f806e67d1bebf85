/*
 * Static helpers that turn numbers, currency amounts, time spans and colors into display text,
 * taking unit suffixes from TextPresets. Number grouping comes from the current culture's N0
 * format with commas turned into spaces. Currency text is the grouped number plus a COINS or
 * TOKENS suffix.
 */
using System;
using System.Globalization;
using UnityEngine;
using RC.Currency;

public static class TextFormatter
{
	public static string FormatNumber(int number)
	{
		// With a comma group separator, 1234567 becomes "1 234 567"; cultures that group with
		// another character keep that character.
		return number.ToString("N0").Replace(',', ' ');
	}

	public static float ConvertStringToFloat (string inputString)
	{
		// Accepts either decimal mark: "3,5" and "3.5" both give 3.5. float.Parse throws on text
		// that is not a number.
		return float.Parse(inputString.Replace(',', '.'), CultureInfo.InvariantCulture);
	}

	public static string FormatCoins(int number)
	{
		string formattedString = number.ToString("N0").Replace(',', ' ');
		return formattedString + TextPresets.COINS;
	}

	public static string FormatCurrency(int money, CurrencyType currencyType)
	{
		string formattedString = FormatNumber(money);
		// Types other than COINS and TOKENS get no suffix.
		switch (currencyType)
		{
			case CurrencyType.COINS:
				formattedString += TextPresets.COINS;
				break;
			case CurrencyType.TOKENS:
				formattedString += TextPresets.TOKENS;
				break;
		}
		return formattedString;
	}

	public static string FormatType(CurrencyType currencyType)
	{
		// Returns an empty string for types other than COINS and TOKENS.
		string typeString = string.Empty;
		switch (currencyType)
		{
			case CurrencyType.COINS:
				typeString = TextPresets.COINS;
				break;
			case CurrencyType.TOKENS:
				typeString = TextPresets.TOKENS;
				break;
		}
		return typeString;
	}

	public static string FormatTimeForSpecailEvent (TimeSpan time)
	{
		return FormatTimeHhmmss(time);
	}

	public static string FormatTimeHhmmss(float time)
	{
		return FormatTimeHhmmss(TimeSpan.FromSeconds(time));
	}

	public static string FormatTimeHhmmss(TimeSpan time)
	{
		// Shows two units, starting at the first nonzero one of days, hours and minutes. 90061
		// seconds shows days and hours, 3725 seconds shows hours and minutes, and 59 seconds shows
		// seconds only.
		if (time.Days == 0)
		{
			if (time.Hours == 0)
			{
				if (time.Minutes == 0)
				{
					return string.Format("{0:D2}" + TextPresets.Get(TextPresets.TEXT_FORMATTER_S), time.Seconds);
				}
				return string.Format("{0:D2}" + TextPresets.Get(TextPresets.TEXT_FORMATTER_M) + " {1:D2}" + TextPresets.Get(TextPresets.TEXT_FORMATTER_S), time.Minutes, time.Seconds);
			}
			return string.Format("{0:D2}" + TextPresets.Get(TextPresets.TEXT_FORMATTER_H) + " {1:D2}" + TextPresets.Get(TextPresets.TEXT_FORMATTER_M), time.Hours, time.Minutes);
		}
		else
			return string.Format("{0:D2}" + TextPresets.Get(TextPresets.TEXT_FORMATTER_D) + " {1:D2}" + TextPresets.Get(TextPresets.TEXT_FORMATTER_H), time.Days, time.Hours);
	}

	public static string FormatTimeForStopwatcher(double time)
	{
		TimeSpan timeSpan = TimeSpan.FromSeconds(time);
		// Example: 75.34 seconds gives minutes 1, seconds 15 and tenth 3. Under a minute the
		// minutes part is left out, and only the Minutes component is used, so whole hours don't
		// appear.
		if (timeSpan.Minutes == 0)
		{
			return string.Format("{0:D2}.{1:D1}" + TextPresets.Get(TextPresets.TEXT_FORMATTER_S),
				timeSpan.Seconds,
				timeSpan.Milliseconds / 100);
		}
		return string.Format("{0:D2}" + TextPresets.Get(TextPresets.TEXT_FORMATTER_M) + " {1:D2}.{2:D1}" + TextPresets.Get(TextPresets.TEXT_FORMATTER_S),
			timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds / 100);
	}

	public static string FormatColorToHex(Color32 color)
	{
		// Gives RRGGBBAA in uppercase; for example, (255, 128, 0, 255) becomes FF8000FF.
		return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2") + color.a.ToString("X2");
	}
}
