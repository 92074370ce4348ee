/*
 * A format token that matches a standalone run of one or two H/h characters and renders a date
 * value's minute, rounded to the nearest second first, either unpadded or padded to two digits
 * depending on the length of the stored token text.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

internal class MinuteToken : FormatterBase
{
	private const string TwoDigitFormat = "00";

	private static readonly Regex TokenRegex;

	public MinuteToken()
	{
	}

	public override int __n5feceb66ffc86f38d952786c(string format, int startIndex)
	{
		return __n5feceb66ffc86f38d952786c(TokenRegex, format, startIndex);
	}

	public override string __n5feceb66ffc86f38d952786c(ref double value, bool flag, CultureInfo culture, FormatOptions options)
	{
		DateTime dateTime;
		if (value > 2958465.99999999)
		{
			dateTime = DateTime.MaxValue;
		}
		else if (value < -657435.0)
		{
			dateTime = DateTime.MinValue;
		}
		else
		{
			dateTime = DateTime.FromOADate(value);
		}
		// Adding 500 ms rounds to the nearest second, so 10:04:59.6 yields minute 5; the guard
		// keeps the addition from passing DateTime.MaxValue.
		if (dateTime <= DateTime.MaxValue.AddMilliseconds(-500.0))
		{
			dateTime = dateTime.AddMilliseconds(500.0);
		}
		int minute = dateTime.Minute;
		// A one-character token gives "5", and a longer one gives "05".
		if (flb.Length <= 1)
		{
			return minute.ToString();
		}
		return minute.ToString(TwoDigitFormat);
	}

	public override string __n5feceb66ffc86f38d952786c(string format, bool flag)
	{
		return string.Empty;
	}

	internal override TokenKind2 __n5feceb66ffc86f38d952786c()
	{
		return TokenKind2.Minute;
	}

	protected override void __n4e07408562bedb8b60ce05c1()
	{
		base.__n4e07408562bedb8b60ce05c1();
		flb = flb.ToLower();
	}

	static MinuteToken()
	{
		TokenRegex = new Regex("(?<=[^A-Za-z0-9]|^)[Hh]{1,2}(?=[^A-Za-z]|$)", RegexOptions.Compiled);
	}
}
