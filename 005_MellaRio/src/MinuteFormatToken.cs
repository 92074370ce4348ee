/*
 * Minute token of a number format: the regex locates its zero run, and the value, read as an OLE
 * Automation date, prints as its minute.
 */
using System;
using System.Text.RegularExpressions;

internal class MinuteFormatToken : bk
{
	private const string TwoDigitFormat = "00";

	private static readonly Regex ZeroRunRegex;

	public override int ᜀ(string format, int index)
	{
		return ᜀ(ZeroRunRegex, format, index);
	}

	public override string ᜀ(ref double value, bool option, System.Globalization.CultureInfo culture, bad section)
	{
		DateTime dateTime = DateTime.FromOADate(value);
		int minute = dateTime.Minute;
		// When eli has more than one character, minute 5 prints as 05; otherwise it prints as 5.
		if (eli.Length > 1)
		{
			return minute.ToString(TwoDigitFormat);
		}
		return minute.ToString();
	}

	public override string ᜀ(string text, bool option)
	{
		return string.Empty;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override MellaRio.Core.FormatParser.FormatTokens.TokenType ᜀ()
	{
		return MellaRio.Core.FormatParser.FormatTokens.TokenType.Minute;
	}

	protected override void ᜃ()
	{
		base.ᜃ();
		eli = eli.ToLower();
	}

	static MinuteFormatToken()
	{
		// Matches zero runs after a dot, before a colon, or after a space, hyphen, slash or CJK
		// date character, with no digit following.
		ZeroRunRegex = new Regex("(\\.0+|(?<!0)(?=(0+))\\2\\:|[ \\-/\\u4E00-\\u9FA5年月日]0+)(?!\\d)", RegexOptions.Compiled);
	}
}
