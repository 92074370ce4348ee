/*
 * Formats dates with a .NET custom pattern in string_0 and a culture in cultureInfo_0, both chosen
 * by the code from class938_0.method_6(). Codes -2048 and -3072 take the context culture's long
 * date or long time pattern. Code 0 takes the context culture with a pattern converted by
 * BuildPattern, and any other code converts the pattern and loads that code's culture. Format may
 * round to the nearest second, then keeps the base result if the base sets a kind, and otherwise
 * builds the text itself.
 */
using System;
using System.Globalization;
using System.Text;

internal class LocaleDateFormat : DateFormatBase
{
	private static DateTime lastRoundableDate = DateTime.MaxValue.AddMilliseconds(-500.0);

	internal LocaleDateFormat(Container container, string pattern, bool convertWhole)
		: base(container, pattern)
	{
		switch (class938_0.method_6())
		{
		case -2048:
			cultureInfo_0 = class938_0.method_2().method_2();
			string_0 = cultureInfo_0.DateTimeFormat.LongDatePattern;
			break;
		case -3072:
			cultureInfo_0 = class938_0.method_2().method_2();
			string_0 = cultureInfo_0.DateTimeFormat.LongTimePattern;
			break;
		case 0:
			cultureInfo_0 = class938_0.method_2().method_2();
			string_0 = BuildPattern(pattern, convertWhole);
			break;
		default:
			string_0 = BuildPattern(pattern, convertWhole);
			cultureInfo_0 = CultureFactory.smethod_6(class938_0.method_6());
			// When flag 256 is set, the culture's calendar is switched to JapaneseCalendar or
			// KoreanCalendar depending on the smethod_2 checks 17 and 18; otherwise the culture's
			// own calendar stays.
			if (!method_9(256))
			{
				break;
			}
			if (CultureFactory.smethod_2(17, class938_0.method_6()))
			{
				cultureInfo_0.DateTimeFormat.Calendar = new JapaneseCalendar();
			}
			else if (CultureFactory.smethod_2(18, class938_0.method_6()))
			{
				cultureInfo_0.DateTimeFormat.Calendar = new KoreanCalendar();
			}
			break;
		}
	}

	protected override void SkipChars(char[] chars, int start, int end)
	{
	}

	/// <summary>
	/// With convertWhole, method_7 converts the whole pattern in one call. Otherwise vmethod_2 is
	/// called repeatedly, each call consuming from index i and returning where the next piece
	/// starts, until the end of the array.
	/// </summary>
	private string BuildPattern(string pattern, bool convertWhole)
	{
		char[] array = pattern.ToCharArray();
		StringBuilder builder = new StringBuilder(array.Length);
		if (convertWhole)
		{
			method_7(array, 0, array.Length, builder);
		}
		else
		{
			for (int i = 0; i < array.Length; i = vmethod_2(array, i, array.Length, builder))
			{
			}
		}
		return builder.ToString();
	}

	internal override FormatResult4 Format(FormatArgs args, DateTime date, double value, bool roundToSecond)
	{
		if (roundToSecond)
		{
			// Dates within half a second of DateTime.MaxValue skip rounding, because
			// AddMilliseconds past MaxValue throws. If the base leaves the kind unset,
			// args.method_2() is stored into that result.
			if (date.CompareTo(lastRoundableDate) > 0)
			{
				FormatResult4 overflowResult = base.Format(args, date, value, roundToSecond);
				if (overflowResult.method_6() == FormatPartKind.Unset)
				{
					overflowResult.method_4(args.method_2());
				}
				return overflowResult;
			}
			// Adding 500 ms makes the seconds round to nearest, so 10:00:59.6 formats as 10:01:00.
			date = date.AddMilliseconds(500.0);
		}
		FormatResult4 result = base.Format(args, date, value, roundToSecond);
		if (result.method_6() != FormatPartKind.Unset)
		{
			return result;
		}
		// Values from 0 up to 1 fall on the zero day. OA date 3 (1900-01-02) is formatted and its
		// 2s become 0s, and in 1899 dates the text of OA date 1 (1899-12-31) is replaced by that
		// result. Example: with d-MMM, 31-Dec becomes 0-Jan. LCID 2057 formats MMM patterns, and
		// ddd patterns whose method_0 source has ddd; LCID 2052 formats ddd patterns whose source
		// has aaa.
		if (value >= 0.0 && value < 1.0)
		{
			CultureInfo fallbackCulture = null;
			if (string_0.Contains("MMM"))
			{
				fallbackCulture = CultureFactory.smethod_6(2057);
			}
			else if (string_0.Contains("ddd") && class938_0.method_0().ToLower().Contains("ddd"))
			{
				fallbackCulture = CultureFactory.smethod_6(2057);
			}
			else if (string_0.Contains("ddd") && class938_0.method_0().ToLower().Contains("aaa"))
			{
				fallbackCulture = CultureFactory.smethod_6(2052);
			}
			if (fallbackCulture != null)
			{
				DateTime dateTime = DateTime.FromOADate(3.0);
				string zeroDayText = dateTime.ToString(string_0, fallbackCulture);
				zeroDayText = zeroDayText.Replace("2", "0");
				dateTime = DateTime.FromOADate(1.0);
				string firstDayText = dateTime.ToString(string_0, fallbackCulture);
				string formatted = date.ToString(string_0, fallbackCulture);
				if (date.Year == 1899)
				{
					formatted = formatted.Replace(firstDayText, zeroDayText);
				}
				result.method_1(FormatPartKind.Text2, formatted);
			}
			else if ("H".Equals(string_0))
			{
				DateTime dateTime = DateTime.FromOADate(3.0);
				string zeroDayText = dateTime.ToString("HH", cultureInfo_0);
				zeroDayText = zeroDayText.Replace("2", "0");
				dateTime = DateTime.FromOADate(1.0);
				string firstDayText = dateTime.ToString("HH", cultureInfo_0);
				string formatted = date.ToString("HH", cultureInfo_0);
				if (date.Year == 1899)
				{
					formatted = formatted.Replace(firstDayText, zeroDayText);
				}
				char[] array = formatted.ToCharArray();
				// A lone "H" would be read by .NET as a standard format specifier, so HH is
				// formatted instead and a leading zero is dropped, making 07 into 7.
				if (array[0] == '0')
				{
					formatted = array[1].ToString();
				}
				result.method_1(FormatPartKind.Text2, formatted);
			}
			else
			{
				DateTime dateTime = DateTime.FromOADate(3.0);
				string zeroDayText = dateTime.ToString(string_0, cultureInfo_0);
				zeroDayText = zeroDayText.Replace("2", "0");
				dateTime = DateTime.FromOADate(1.0);
				string firstDayText = dateTime.ToString(string_0, cultureInfo_0);
				string formatted = date.ToString(string_0, cultureInfo_0);
				if (date.Year == 1899)
				{
					formatted = formatted.Replace(firstDayText, zeroDayText);
				}
				result.method_1(FormatPartKind.Text2, formatted);
			}
			return result;
		}
		string output;
		// A run of b or B is taken as a Buddhist-era year (Gregorian year plus 543), and string_0
		// is permanently rewritten from B to b. .NET copies the b characters literally, and they
		// are then replaced: 2024 gives 67 for bb and 2567 for any other run.
		if (string_0.ToLower().Contains("b"))
		{
			string_0 = string_0.Replace("B", "b");
			string yearToken = string_0.Substring(string_0.IndexOf("b"), string_0.LastIndexOf("b") - string_0.IndexOf("b") + 1);
			int buddhistYear = ((yearToken != "bb") ? (date.Year + 543) : ((date.Year + 543) % 100));
			output = date.ToString(string_0, cultureInfo_0);
			output = output.Replace(yearToken, ((yearToken == "bb") ? buddhistYear.ToString("00") : buddhistYear.ToString()) ?? "");
		}
		else if (cultureInfo_0 != null && (cultureInfo_0.LCID == 2052 || cultureInfo_0.LCID == 1041 || cultureInfo_0.LCID == 1033) && !class938_0.method_0().Contains("$-") && (string_0.IndexOf("mmm", StringComparison.OrdinalIgnoreCase) >= 0 || string_0.IndexOf("ddd", StringComparison.OrdinalIgnoreCase) >= 0))
		{
			// For LCID 2052, 1041 or 1033, when the method_0 source has no "$-" and the pattern
			// has mmm or ddd in any case, month and day names are taken from LCID 1033.
			CultureInfo englishCulture = CultureFactory.smethod_6(1033);
			output = date.ToString(string_0, englishCulture);
		}
		else if (cultureInfo_0 != null && cultureInfo_0.LCID == 2052 && class938_0.method_0().Contains("$-") && string_0.Contains("MMM") && !string_0.Contains("MMMM"))
		{
			// For LCID 2052 when the source has "$-", MMM (but not MMMM) becomes the month number
			// followed by a quoted 月 literal.
			string chinesePattern = string_0.Replace("MMM", "M\"月\"");
			output = date.ToString(chinesePattern, cultureInfo_0);
		}
		else
		{
			// Every other pattern goes through DateFormatter.smethod_13.
			output = DateFormatter.smethod_13(date, string_0, cultureInfo_0);
		}
		result.method_1(FormatPartKind.Text2, output);
		return result;
	}

	/// <summary>
	/// Only the -2048 and -3072 codes follow new settings; the other codes keep the pattern and
	/// culture set in the constructor.
	/// </summary>
	public override void ApplyCulture(FormatSettings2 settings)
	{
		switch (class938_0.method_6())
		{
		case -2048:
			cultureInfo_0 = settings.method_2();
			string_0 = cultureInfo_0.DateTimeFormat.LongDatePattern;
			break;
		case -3072:
			cultureInfo_0 = settings.method_2();
			string_0 = cultureInfo_0.DateTimeFormat.LongTimePattern;
			break;
		}
	}
}
