using MellaRio.Core.FormatParser.FormatTokens;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>
/// Formats the minute part of an OLE Automation date for a number-format token made of one to four
/// 'm' characters. It prints two digits when the token text is longer than one character.
/// </summary>
internal class MinuteToken : FormatToken
{
	private const string TwoDigitFormat = "00";

	private static readonly Regex MinuteRegex;

	public MinuteToken()
	{
	}

	static MinuteToken()
	{
		// The lookarounds reject a run longer than four: in "mmmmm" no start position has both a
		// non-'m' before it and a non-'m' after it.
		MinuteRegex = new Regex("(?<!(Q|m))m{1,4}(?!m)", RegexOptions.Compiled);
	}

	internal override TokenType __n5feceb66ffc86f38d952786c()
	{
		return TokenType.Minute;
	}

	public override int __n5feceb66ffc86f38d952786c(string format, int index)
	{
		return this.__n5feceb66ffc86f38d952786c(MinuteToken.MinuteRegex, format, index);
	}

	protected override void __n4e07408562bedb8b60ce05c1()
	{
		base.__n4e07408562bedb8b60ce05c1();
		this.dxt = this.dxt.ToLower();
	}

	public override string __n5feceb66ffc86f38d952786c(ref double value, bool option, CultureInfo culture, FormatContext context)
	{
		DateTime d = DateTime.FromOADate(value);
		int minute = d.Minute;
		if (this.dxt.Length > 1)
		{
			// For example, 0.5 is noon, so the minute is 0: "mm" gives "00" and "m" gives "0".
			return minute.ToString("00");
		}
		return minute.ToString();
	}

	public override string __n5feceb66ffc86f38d952786c(string value, bool option)
	{
		// This string overload always returns an empty string.
		return string.Empty;
	}
}
