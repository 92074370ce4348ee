/*
 * Turns a spreadsheet serial date number into text. The double becomes a DateTime, and only its
 * hour is emitted, optionally on a 12-hour clock and zero-padded when FormatText is longer than
 * one character. ParseFormat matches date and time tokens with one compiled regex shared by all
 * instances.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace MellaRio.Core.Parser;

internal class DateTimeValueFormatter : FormatterBase
{
	private const string TwoDigitFormat = "00";

	private static readonly Regex FormatRegex;

	private bool m_useAlternateFormat;

	static DateTimeValueFormatter()
	{
		FormatRegex = new Regex("(d+|M+|y+|H+|h+|m+|s+|s+.0+|f+|F+|K+|g+|/|-|g+ +y+|e+|a+ +b+)", RegexOptions.Compiled);
	}

	public DateTimeValueFormatter()
	{
	}

	public override int ParseFormat(string format, int index)
	{
		return ParseFormat(FormatRegex, format, index);
	}

	public override string ApplyFormat(ref double value, bool showHiddenSymbols, CultureInfo culture, FormatOptions options)
	{
		DateTime date;
		// DateTime.FromOADate throws outside its accepted serial range. Values beyond either end
		// are therefore clamped to DateTime.MaxValue or DateTime.MinValue first.
		if (value > 2958465.99999999)
		{
			date = DateTime.MaxValue;
		}
		else if (value < -657435.0)
		{
			date = DateTime.MinValue;
		}
		else
		{
			date = DateTime.FromOADate(value);
		}
		int hour = date.Hour;
		// Hours 13 to 23 become 1 to 11, while 0 and 12 stay as they are. For example, 0.75 is
		// 18:00, which gives 6, and a two-character FormatText prints it as "06".
		if (UseAlternateFormat && hour > 12)
		{
			hour -= 12;
		}
		if (FormatText.Length <= 1)
		{
			return hour.ToString();
		}
		return hour.ToString("00");
	}

	public override string ApplyFormat(string value, bool showHiddenSymbols)
	{
		return string.Empty;
	}

	internal override TokenKind2 TokenType
	{
		get
		{
			return TokenKind2.Date;
		}
	}

	public bool UseAlternateFormat
	{
		get
		{
			return m_useAlternateFormat;
		}
		set
		{
			m_useAlternateFormat = value;
		}
	}
}
