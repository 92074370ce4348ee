/*
 * Static helpers that convert spreadsheet values to and from text. They turn lengths with unit
 * suffixes into points or pixels, rewrite cell and range addresses between '!' and '.' sheet
 * separators, and format colors, numbers, durations and enum labels. Other methods pull byte
 * payloads out of records and turn them into text through ChannelEncoder, or read flags from range
 * models. No state is shared, so calls are independent and may come in any order. Most
 * number-to-text helpers use the invariant culture, but the percent, rounding and row/column
 * formatters use the current culture.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal class SpreadsheetTextHelper
{
	/// <summary>
	/// Treats both null and the zero-length string as empty; whitespace-only text counts as
	/// non-empty.
	/// </summary>
	internal static bool IsNullOrEmpty(string value)
	{
		if (value != null)
		{
			return value == "";
		}
		return true;
	}

	/// <summary>
	/// Gets points from ParseLengthToPoints and scales them by dpi/72, adding 0.5 before
	/// truncating. Example: "12" at 96 dpi gives 12 points, 12*96/72 = 16.0, so the result is 16.
	/// </summary>
	internal static int ParseToPixels(double dpi, string text)
	{
		double points = ParseLengthToPoints(dpi, text);
		return (int)(points * dpi / 72.0 + 0.5);
	}

	/// <summary>
	/// A value whose last character is a digit is a bare number in points. Any other value must end
	/// in a two-character unit suffix, which is cut off before the number is parsed. An
	/// unrecognised suffix leaves the number unchanged. Text of a single non-digit character makes
	/// Substring throw.
	/// </summary>
	internal static double ParseLengthToPoints(double dpi, string text)
	{
		if (text == null || text == "")
		{
			return 0.0;
		}
		char last = text[text.Length - 1];
		if (last >= '0' && last <= '9')
		{
			return ParseInvariantDouble(text);
		}
		string unit = text.Substring(text.Length - 2);
		text = text.Substring(0, text.Length - 2);
		double value = ParseInvariantDouble(text);
		// The first suffix scales by 72 per unit, the second converts from device units at the
		// given dpi, and the third divides by 2.54 before scaling by 72. Example: 2.5 with the
		// third suffix gives 2.5*72/2.54 ≈ 70.87 points.
		if (unit == RecordTableEnumerator.b("X\u0018\0\0Y\r\0\0T", 6))
		{
			value *= 72.0;
		}
		else if (unit == RecordTableEnumerator.b("U0\r\0\0V\u0002\0\0W\f", 6))
		{
			value = value * 72.0 / dpi;
		}
		else if (unit == RecordTableEnumerator.b("z\u0004\0\0{\n\0\0p\f", 6))
		{
			value = value * 72.0 / 2.54;
		}
		return value;
	}

	/// <summary>
	/// Input wrapped in brackets loses its first and last characters. Without a ':' the reference
	/// must contain a '.', or parts[1] throws. With a ':' each item loses one leading '$'. A '.'
	/// after position 0, or no '.' at all, turns every '.' into '!', while a '.' at position 0 is
	/// simply dropped. Example: "$Sheet1.A1:.B2" becomes "Sheet1!A1:B2".
	/// </summary>
	internal static string NormalizeExternalReference(string reference)
	{
		if (reference[0] == '[')
		{
			reference = reference.Substring(1, reference.Length - 2);
		}
		int index = reference.IndexOf(':');
		if (index == -1)
		{
			string[] parts = reference.Split('.');
			if (parts[0][0] == '$')
			{
				parts[0] = parts[0].Substring(1);
			}
			return parts[0] + RecordTableEnumerator.b("$\0\0%\u0001\0\0&", 15) + parts[1];
		}
		string[] items = reference.Split(':');
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < items.Length; i++)
		{
			// Only the first character is checked, so an inner '$' as in "A$1" stays, and an empty
			// item between two colons throws here.
			if (items[i][0] == '$')
			{
				items[i] = items[i].Substring(1);
			}
			index = items[i].IndexOf('.');
			if (index != 0)
			{
				items[i] = items[i].Replace('.', '!');
			}
			else
			{
				items[i] = items[i].Substring(1);
			}
			builder.Append(items[i]);
			if (i != items.Length - 1)
			{
				builder.Append(':');
			}
		}
		return builder.ToString();
	}

	internal static string EmptyRangeText(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		return null;
	}

	/// <summary>
	/// Intersects two closed intervals by taking the larger start and the smaller end. Example:
	/// (2,8) and (5,12) give [5,8]. Touching intervals (2,5) and (5,9) give [5,5]. Disjoint ones
	/// such as (2,4) and (5,9) give null.
	/// </summary>
	internal static int[] IntersectRange(int firstStart, int firstEnd, int secondStart, int secondEnd)
	{
		int start = firstStart < secondStart ? secondStart : firstStart;
		int end = firstEnd > secondEnd ? secondEnd : firstEnd;
		if (start <= end)
		{
			int[] result = new int[2];
			result[0] = start;
			result[1] = end;
			return result;
		}
		return null;
	}

	/// <summary>
	/// Both outputs stay -1 when the text from whb() is empty or does not split into exactly two
	/// colon-separated parts. A leading '=' and one leading '$' per part are removed before each
	/// part goes to DateConverter.avgl. An empty part throws on the index check.
	/// </summary>
	internal static void ParseCellRange(CellFormat11 format, out int first, out int last)
	{
		first = last = -1;
		string text = format.whb();
		if (text == null || text == "")
		{
			return;
		}
		if (text[0] == '=')
		{
			text = text.Substring(1);
		}
		string[] parts = text.Split(':');
		if (parts.Length != 2)
		{
			return;
		}
		if (parts[0][0] == '$')
		{
			parts[0] = parts[0].Substring(1);
		}
		first = DateConverter.avgl(parts[0]);
		if (parts[1][0] == '$')
		{
			parts[1] = parts[1].Substring(1);
		}
		last = DateConverter.avgl(parts[1]);
	}

	/// <summary>
	/// Same shape as ParseCellRange, but each part is parsed as a 1-based integer and shifted to
	/// 0-based. Example: "=$3:$7" yields 2 and 6. A part such as "A3" makes int.Parse throw
	/// FormatException.
	/// </summary>
	internal static void ParseZeroBasedRange(CellFormat11 format, out int first, out int last)
	{
		first = last = -1;
		string text = format.whd();
		if (text == null || text == "")
		{
			return;
		}
		if (text[0] == '=')
		{
			text = text.Substring(1);
		}
		string[] parts = text.Split(':');
		if (parts.Length != 2)
		{
			return;
		}
		if (parts[0][0] == '$')
		{
			parts[0] = parts[0].Substring(1);
		}
		first = int.Parse(parts[0]) - 1;
		if (parts[1][0] == '$')
		{
			parts[1] = parts[1].Substring(1);
		}
		last = int.Parse(parts[1]) - 1;
	}

	/// <summary>
	/// Strips a leading '=' and then an outer pair of parentheses by dropping the first and last
	/// character. Each comma-separated address is qualified through AppendQualifiedReference, and
	/// the results are joined with single spaces. Example: "=(A1,B2:C3)" with sheet "S" gives "S.A1
	/// S.B2:S.C3". An empty entry from ",," appends nothing, but its space separator is still
	/// written.
	/// </summary>
	internal static string ExpandAddressList(string addresses, string sheetName)
	{
		if (addresses == null || addresses == "")
		{
			return addresses;
		}
		if (addresses[0] == '=')
		{
			addresses = addresses.Substring(1);
		}
		if (addresses[0] == '(')
		{
			addresses = addresses.Substring(1, addresses.Length - 2);
		}
		string[] parts = addresses.Split(',');
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < parts.Length; i++)
		{
			AppendQualifiedReference(builder, parts[i], sheetName);
			if (i != parts.Length - 1)
			{
				builder.Append(' ');
			}
		}
		return builder.ToString();
	}

	/// <summary>
	/// Appends straight into the caller's builder; null or empty input appends nothing. Only the
	/// first two colon-separated parts are written, so anything after a second ':' is dropped. A
	/// part is given a "sheetName." prefix when it lacks the separator tested for it, and otherwise
	/// has its '!' characters turned into '.'.
	/// </summary>
	internal static void AppendQualifiedReference(StringBuilder builder, string reference, string sheetName)
	{
		if (reference == null || reference == "")
		{
			return;
		}
		if (reference[0] == '=')
		{
			reference = reference.Substring(1);
		}
		string[] parts = reference.Split(':');
		if (parts[0].IndexOf('!') == -1)
		{
			builder.Append(sheetName);
			builder.Append('.');
			builder.Append(parts[0]);
		}
		else
		{
			builder.Append(parts[0].Replace('!', '.'));
		}
		if (parts.Length <= 1)
		{
			return;
		}
		builder.Append(':');
		if (parts[1].IndexOf('.') == -1)
		{
			builder.Append(sheetName);
			builder.Append('.');
			builder.Append(parts[1]);
		}
		else
		{
			builder.Append(parts[1].Replace('!', '.'));
		}
	}

	/// <summary>
	/// Applies the same qualifying rules as AppendQualifiedReference but builds and returns a new
	/// string. Null or empty input comes back unchanged. Example: "=A1:B5" with sheet "S" gives
	/// "S.A1:S.B5".
	/// </summary>
	internal static string QualifyReference(string reference, string sheetName)
	{
		if (reference == null || reference == "")
		{
			return reference;
		}
		if (reference[0] == '=')
		{
			reference = reference.Substring(1);
		}
		string[] parts = reference.Split(':');
		StringBuilder builder = new StringBuilder();
		if (parts[0].IndexOf('!') == -1)
		{
			builder.Append(sheetName);
			builder.Append('.');
			builder.Append(parts[0]);
		}
		else
		{
			builder.Append(parts[0].Replace('!', '.'));
		}
		if (parts.Length > 1)
		{
			builder.Append(':');
			if (parts[1].IndexOf('.') == -1)
			{
				builder.Append(sheetName);
				builder.Append('.');
				builder.Append(parts[1]);
			}
			else
			{
				builder.Append(parts[1].Replace('!', '.'));
			}
		}
		return builder.ToString();
	}

	/// <summary>
	/// Concatenates a fixed prefix with NumberFormatter2.aucb of red, green and blue, in that
	/// order; the alpha channel is not written.
	/// </summary>
	internal static string ColorToHexCode(Color color)
	{
		return RecordTableEnumerator.b("\0/", 2) + NumberFormatter2.aucb(color.R) + NumberFormatter2.aucb(color.G) + NumberFormatter2.aucb(color.B);
	}

	/// <summary>
	/// Identical to ColorToHexCode except for the fixed prefix placed in front of the three channel
	/// strings.
	/// </summary>
	internal static string ColorToHexPrefixed(Color color)
	{
		return RecordTableEnumerator.b("\0'", 5) + NumberFormatter2.aucb(color.R) + NumberFormatter2.aucb(color.G) + NumberFormatter2.aucb(color.B);
	}

	/// <summary>
	/// Lower-cases with the current culture, then maps each recognised keyword to a fixed
	/// replacement; any other keyword gives null. A null keyword throws at ToLower.
	/// </summary>
	internal static string NormalizeKeyword(string keyword)
	{
		string text = keyword.ToLower();
		if (text == null)
		{
			return null;
		}
		if (text == RecordTableEnumerator.b("r\0\0K\0\0L", 19))
		{
			return RecordTableEnumerator.b("?\0\0@\0\0A", 19);
		}
		if (text == RecordTableEnumerator.b("", 19))
		{
			return RecordTableEnumerator.b("", 19);
		}
		if (text == RecordTableEnumerator.b("H\0\0H\0\0I", 19))
		{
			return RecordTableEnumerator.b("\u0001\0\0\u0002\0\0\u0001", 19);
		}
		return null;
	}

	/// <summary>
	/// An optional leading '#' is skipped. Color.FromArgb(int) takes the highest byte as alpha, so
	/// "#80FF0000" gives alpha 0x80. Eight digits above 7FFFFFFF still parse, for example FFFFFFFF
	/// becomes -1, which is opaque white.
	/// </summary>
	internal static Color ParseHexColor(string text)
	{
		if (text[0] == '#')
		{
			text = text.Substring(1);
		}
		int argb = int.Parse(text, NumberStyles.HexNumber);
		return Color.FromArgb(argb);
	}

	/// <summary>
	/// This and the following formatters use the invariant culture, so the decimal separator is
	/// always '.' whatever the thread culture is.
	/// </summary>
	internal static string DoubleToInvariantString(double value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	internal static string IntToInvariantString(int value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	internal static string FloatToInvariantString(float value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	internal static string ShortToInvariantString(short value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	internal static string ByteToInvariantString(byte value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Produces the same text as DoubleToInvariantString.
	/// </summary>
	internal static string DoubleToInvariantText(double value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Throws FormatException on malformed text and ArgumentNullException on null; it is used by
	/// ParseLengthToPoints for every numeric part.
	/// </summary>
	internal static double ParseInvariantDouble(string text)
	{
		return double.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Several pattern kinds share one label. PatternKind.a alone has no label and returns null,
	/// and kinds not listed fall to the default label.
	/// </summary>
	internal static string GetKindLabel(PatternKind kind)
	{
		switch (kind)
		{
		case PatternKind.a:
			return null;
		case PatternKind.b:
		case PatternKind.d:
		case PatternKind.j:
		case PatternKind.l:
			return RecordTableEnumerator.b("", 6);
		case PatternKind.c:
		case PatternKind.i:
		case PatternKind.k:
		case PatternKind.m:
		case PatternKind.n:
			return RecordTableEnumerator.b("", 6);
		case PatternKind.e:
		case PatternKind.h:
			return RecordTableEnumerator.b("", 6);
		case PatternKind.f:
			return RecordTableEnumerator.b("", 6);
		case PatternKind.g:
			return RecordTableEnumerator.b("", 6);
		default:
			return RecordTableEnumerator.b("", 6);
		}
	}

	internal static string BooleanToText(bool value)
	{
		if (value)
		{
			return RecordTableEnumerator.b("", 19);
		}
		return RecordTableEnumerator.b("", 19);
	}

	/// <summary>
	/// Uses instance Equals, so null text throws NullReferenceException; IsNotDefaultToken uses ==
	/// instead and returns true for null.
	/// </summary>
	internal static bool IsDefaultToken(string text)
	{
		if (text.Equals(RecordTableEnumerator.b("", 5)))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Splits on ';' but skips over double-quoted spans and square-bracketed spans, so separators
	/// inside them do not split. The quotes and brackets stay in the items. Example: ab;"x;y";[c;d]
	/// gives ab, "x;y" and [c;d]. An unclosed quote or bracket swallows the rest of the text into
	/// the last item. A trailing ';' adds no extra item.
	/// </summary>
	internal static string[] SplitQuotedList(string text)
	{
		ArrayList items = new ArrayList();
		int start = 0;
		int index = 0;
		while (index < text.Length)
		{
			char current = text[index];
			if (current == '"')
			{
				if (index != text.Length - 1)
				{
					index++;
					while (index < text.Length && text[index] != '"')
					{
						index++;
					}
				}
			}
			else if (current == ';')
			{
				if (index - start <= 1)
				{
					items.Add("");
				}
				else
				{
					items.Add(text.Substring(start, index - start));
				}
				start = index + 1;
			}
			else if (current == '[')
			{
				if (index != text.Length - 1)
				{
					index++;
					while (index < text.Length && text[index] != ']')
					{
						index++;
					}
				}
			}
			index++;
		}
		if (start < text.Length)
		{
			items.Add(text.Substring(start));
		}
		string[] result = new string[items.Count];
		for (int i = 0; i < items.Count; i++)
		{
			result[i] = (string)items[i];
		}
		return result;
	}

	/// <summary>
	/// Returns the matched substrings, not the text between them. With zero or one match the whole
	/// input comes back as a single element. Otherwise each match that starts with ';' loses that
	/// one character.
	/// </summary>
	internal static string[] SplitByRegexMatches(string text, Regex pattern)
	{
		ArrayList matches = new ArrayList();
		for (Match match = pattern.Match(text); match.Success; match = match.NextMatch())
		{
			matches.Add(match.Value);
		}
		if (matches.Count <= 1)
		{
			return new string[1] { text };
		}
		string[] result = new string[matches.Count];
		for (int i = 0; i < matches.Count; i++)
		{
			result[i] = (string)matches[i];
			if (result[i] != null && result[i] != "" && result[i][0] == ';')
			{
				result[i] = result[i].Substring(1);
			}
		}
		return result;
	}

	/// <summary>
	/// Accumulates decimal digits into number and turns it into a fraction of a day when a unit
	/// letter arrives: 'H' divides by 24, 'M' by 1440 and 'S' by 86400, then number is reset. Other
	/// characters are skipped, and digits with no unit after them are lost. Example: "PT1H30M"
	/// gives 1/24 + 30/1440 = 0.0625 days. The division is done in float, so results carry single
	/// precision.
	/// </summary>
	internal static double ParseDurationToDays(string text)
	{
		double days = 0.0;
		int number = 0;
		for (int i = 0; i < text.Length; i++)
		{
			char current = text[i];
			if (current > 'H')
			{
				if (current == 'M')
				{
					days += number / 1440f;
					number = 0;
				}
				else if (current == 'S')
				{
					days += number / 86400f;
					number = 0;
				}
			}
			else if (current >= '0' && current <= '9')
			{
				number = number * 10 + text[i] - 48;
			}
			else if (current == 'H')
			{
				days += number / 24f;
				number = 0;
			}
		}
		return days;
	}

	/// <summary>
	/// Zero returns a fixed string early. Otherwise a sign prefix is chosen and the value made
	/// positive. Hours are not folded into days, so 1.5 days becomes 36 hours.
	/// </summary>
	internal static string FormatDurationFromDays(double days)
	{
		StringBuilder builder = new StringBuilder();
		if (days == 0.0)
		{
			return RecordTableEnumerator.b("", 7);
		}
		string sign;
		if (days > 0.0)
		{
			sign = RecordTableEnumerator.b("", 7);
		}
		else
		{
			sign = RecordTableEnumerator.b("", 7);
			days = -days;
		}
		builder.Append(sign);
		// Example: 0.0625 days is 1.5 hours, written as "01". The 0.5 fraction becomes 30 minutes,
		// and since no seconds fraction remains the method returns after the minutes. Floating
		// leftovers, as in 0.1 days = 2.4000000000000004 hours, can leave a tiny seconds part that
		// is written as "00".
		days *= 24.0;
		double hours = Math.Floor(days);
		double minutesPart = days - hours;
		// Pads a single digit to two; seconds are floored, so fractions of a second are dropped.
		if (10.0 - hours > 0.0)
		{
			builder.Append(0);
		}
		builder.Append((int)hours);
		if (minutesPart == 0.0)
		{
			builder.Append(RecordTableEnumerator.b("g", 7));
			return builder.ToString();
		}
		minutesPart *= 60.0;
		double minutes = Math.Floor(minutesPart);
		double secondsPart = minutesPart - minutes;
		builder.Append(RecordTableEnumerator.b("", 7));
		if (10.0 - minutes > 0.0)
		{
			builder.Append(0);
		}
		builder.Append((int)minutes);
		if (secondsPart == 0.0)
		{
			builder.Append(RecordTableEnumerator.b("", 7));
			return builder.ToString();
		}
		secondsPart *= 60.0;
		double seconds = Math.Floor(secondsPart);
		builder.Append(RecordTableEnumerator.b("", 7));
		if (10.0 - seconds > 0.0)
		{
			builder.Append(0);
		}
		builder.Append((int)seconds);
		builder.Append(RecordTableEnumerator.b("", 7));
		return builder.ToString();
	}

	/// <summary>
	/// Only four LineStyle3 values have names; any other value throws FormulaException with
	/// ErrorCode3.g.
	/// </summary>
	internal static string GetOrientationName(LineStyle3 style)
	{
		switch (style)
		{
		case LineStyle3.a:
			return RecordTableEnumerator.b("", 9);
		case LineStyle3.b:
			return RecordTableEnumerator.b("", 9);
		case LineStyle3.g:
			return RecordTableEnumerator.b("", 9);
		case LineStyle3.j:
			return RecordTableEnumerator.b("", 9);
		default:
			throw new FormulaException(ErrorCode3.g, RecordTableEnumerator.b("v", 9));
		}
	}

	/// <summary>
	/// Compares with case-sensitive ordinal equality against four fixed strings, for the same four
	/// LineStyle3 values GetOrientationName covers. Null or unmatched text throws FormulaException.
	/// </summary>
	internal static LineStyle3 ParseOrientation(string text)
	{
		if (text != null)
		{
			if (text == RecordTableEnumerator.b("Z", 3))
			{
				return LineStyle3.a;
			}
			if (text == RecordTableEnumerator.b("f\u0014", 3))
			{
				return LineStyle3.b;
			}
			if (text == RecordTableEnumerator.b("n", 3))
			{
				return LineStyle3.g;
			}
			if (text == RecordTableEnumerator.b("l", 3))
			{
				return LineStyle3.j;
			}
		}
		throw new FormulaException(ErrorCode3.g, RecordTableEnumerator.b("u", 3));
	}

	/// <summary>
	/// Covers LineStyle3.b, g, h and i, the same four values ParseAlignment returns; others throw
	/// FormulaException.
	/// </summary>
	internal static string GetOrientationLabel(LineStyle3 style)
	{
		switch (style)
		{
		case LineStyle3.b:
			return RecordTableEnumerator.b("~", 1);
		case LineStyle3.g:
			return RecordTableEnumerator.b("", 1);
		case LineStyle3.h:
			return RecordTableEnumerator.b("", 1);
		case LineStyle3.i:
			return RecordTableEnumerator.b("", 1);
		default:
			throw new FormulaException(ErrorCode3.g, RecordTableEnumerator.b("", 1));
		}
	}

	/// <summary>
	/// Null or unmatched text throws FormulaException rather than falling back to a default.
	/// </summary>
	internal static LineStyle3 ParseAlignment(string text)
	{
		if (text != null)
		{
			if (text == RecordTableEnumerator.b("", 13))
			{
				return LineStyle3.i;
			}
			if (text == RecordTableEnumerator.b("I\u0001\0\0G", 13))
			{
				return LineStyle3.b;
			}
			if (text == RecordTableEnumerator.b("F", 13))
			{
				return LineStyle3.g;
			}
			if (text == RecordTableEnumerator.b("?\r\0\0@", 13))
			{
				return LineStyle3.h;
			}
		}
		throw new FormulaException(ErrorCode3.g, RecordTableEnumerator.b("", 13));
	}

	/// <summary>
	/// Drops the final character, whatever it is, and parses the rest as an integer with the
	/// current culture. Example: 45 followed by one character gives 0.45. Decimal text throws
	/// FormatException.
	/// </summary>
	internal static double ParsePercent(string text)
	{
		return int.Parse(text.Substring(0, text.Length - 1)) / 100.0;
	}

	/// <summary>
	/// Uses the current culture, unlike the invariant helpers above, so the decimal separator can
	/// vary. Floating products such as 0.455*100 can print extra digits.
	/// </summary>
	internal static string FormatPercent(double value)
	{
		double percent = value * 100.0;
		return percent.ToString() + RecordTableEnumerator.b("", 16);
	}

	internal static bool IsNotDefaultToken(string text)
	{
		if (text == RecordTableEnumerator.b("", 5))
		{
			return false;
		}
		return true;
	}

	internal static string BoolToFlagText(bool value)
	{
		if (value)
		{
			return RecordTableEnumerator.b("", 7);
		}
		return RecordTableEnumerator.b("", 7);
	}

	/// <summary>
	/// When the fixed prefix sits at position 0, exactly the first two characters are removed; a
	/// prefix found later leaves the text unchanged.
	/// </summary>
	internal static string StripLeadingPrefix(string text)
	{
		int index = text.IndexOf(RecordTableEnumerator.b("", 7));
		if (index == 0)
		{
			return text.Substring(2);
		}
		return text;
	}

	/// <summary>
	/// Calls tdm() before reading anything. The result holds tch(), tev() and an ArrayList of
	/// spr1535 entries. The list is stored in the array before it is filled, so the caller sees its
	/// final contents.
	/// </summary>
	public static object[] SerializeSheetData(WorkbookContext3 context)
	{
		context.afos().tdm();
		object[] result = new object[3];
		result[0] = context.afos().tch();
		Sheet styles = context.afos().tev();
		result[1] = context.afos().tev();
		ArrayList entries = new ArrayList();
		result[2] = entries;
		for (int i = 0; i < styles.Count; i++)
		{
			int id;
			string name;
			CellStyle2 style = styles.aazj(i);
			style.apce(out id, out name);
			// Non-positive ids are skipped. The list stays sorted by id because the scan stops at
			// the first entry with an id at least as large, and the new item is inserted there. A
			// repeated id keeps the first name seen. Example: ids 5, 2, 5, 9 give [2, 5, 9].
			if (id <= 0)
			{
				continue;
			}
			bool found = false;
			int index = 0;
			while (index < entries.Count)
			{
				spr1535 entry = (spr1535)entries[index];
				if (entry.pkg == id)
				{
					found = true;
					break;
				}
				if (entry.pkg > id)
				{
					break;
				}
				index++;
			}
			if (found)
			{
				continue;
			}
			spr1535 item = default(spr1535);
			item.pkg = id;
			item.pkh = name;
			if (index < entries.Count)
			{
				entries.Insert(index, item);
			}
			else
			{
				entries.Add(item);
			}
		}
		return result;
	}

	/// <summary>
	/// Calls xuv() before reading positions. Returns null when bbem() reports zero items, and
	/// otherwise encodes each byte payload relative to the row and column from bben(). Slot 1 is
	/// filled only for ValueKind.a or h, so either slot may stay null.
	/// </summary>
	public static string[] FormatTwoPartReference(CellRecord11 record)
	{
		record.xuv();
		ChannelEncoder encoder = new ChannelEncoder(record.xty.bbdz.apho.loe());
		int count = record.xty.bbem();
		if (count == 0)
		{
			return null;
		}
		int[] position = record.xty.bben();
		int row = position[0];
		int column = position[1];
		string[] result = new string[2];
		if (record.xuq() != null)
		{
			byte[] first = record.xuq();
			result[0] = encoder.Encode(-1, first, row, column, true);
		}
		if (record.xuu() == null)
		{
			return result;
		}
		if (record.xva() == ValueKind.a || record.xva() == ValueKind.h)
		{
			byte[] second = record.xuu();
			result[1] = encoder.Encode(-1, second, row, column, true);
		}
		return result;
	}

	/// <summary>
	/// Works like FormatTwoPartReference but passes 0 instead of -1 as the first encoder argument
	/// and has no value-kind check on the second payload.
	/// </summary>
	public static string[] FormatPairedReferences(BoolValue value, Worksheet2 sheet)
	{
		int row = 0;
		int column = 0;
		value.keu(out row, out column);
		ChannelEncoder encoder = new ChannelEncoder(sheet.loe());
		int count = value.kfn().Count;
		if (count == 0)
		{
			return null;
		}
		string[] result = new string[2];
		if (value.kfp() != null)
		{
			byte[] first = value.kfp();
			result[0] = encoder.Encode(0, first, row, column, true);
		}
		if (value.kfh() != null)
		{
			byte[] second = value.kfh();
			result[1] = encoder.Encode(0, second, row, column, true);
		}
		return result;
	}

	/// <summary>
	/// Payloads that are null or at most two bytes long give null. Others are encoded at row 0,
	/// column 0 with the final flag false.
	/// </summary>
	public static string EncodeBlobAsText(Workbook2 workbook, CellReference4 reference)
	{
		if (reference.aaew() == null)
		{
			return null;
		}
		if (reference.aaew().Length <= 2)
		{
			return null;
		}
		ChannelEncoder encoder = new ChannelEncoder(workbook);
		byte[] data = reference.aaew();
		return encoder.Encode(-1, data, 0, 0, false);
	}

	public static int GetStoredLength(CellReference4 reference)
	{
		return reference.aaft();
	}

	/// <summary>
	/// Both flags start false and stay false on every early return. The cell's bytes must pass the
	/// mdl check before mdl decodes them into the row and column of the target cell. Once a target
	/// shape is found, isHidden and isShown are always opposites.
	/// </summary>
	public static CellBounds ResolveCellValue(Cell4 cell, out bool isHidden, out bool isShown)
	{
		isShown = isHidden = false;
		if (!cell.HasCellValue())
		{
			return default(CellBounds);
		}
		byte[] data = cell.GetRecordBytes();
		if (!cell.uay().agrp().ten().mdl((byte)1, data))
		{
			return default(CellBounds);
		}
		int row;
		int column;
		cell.uay().agrp().ten().mdl(data, out row, out column);
		Cell4 target = cell.uay().agqz(row, column, false);
		ShapeRecord shape = target.Binding();
		if (shape == null)
		{
			return default(CellBounds);
		}
		isHidden = shape.IsHidden();
		isShown = !shape.IsHidden();
		return target.Binding().Bounds();
	}

	public static CellBounds ResolveFieldValue(SheetRangeModel model, out bool hasText, out bool flag)
	{
		// hasText only reports whether Text() is non-null; an empty string still counts as text.
		hasText = model.Text() != null;
		flag = model.agss();
		return model.CurrentRange();
	}

	/// <summary>
	/// Flags are read only from an entry of ChartType.f, whose arjl() is cast to SheetOptions.
	/// Every other case, including an empty store, leaves both flags false and order 0.
	/// </summary>
	public static void GetItemFlags(SheetRangeModel model, int index, out bool isVisible, out bool isLocked, out int order)
	{
		CellEntry4 entry = null;
		for (int i = 0; i < model.FormatStore().Count; i++)
		{
			entry = model.FormatStore().ariy(i);
			if (entry.arjn() == index)
			{
				break;
			}
		}
		if (entry != null && entry.arjm() == ChartType.f)
		{
			SheetOptions options = (SheetOptions)entry.arjl();
			isVisible = options.IsVisible();
			isLocked = options.IsLocked();
			order = options.Order();
			return;
		}
		isLocked = isVisible = false;
		order = 0;
	}

	public static void GetItemDetails(SheetRangeModel model, int index, out CellType primaryType, out object primaryValue, out bool isVisible, out CellType secondaryType, out object secondaryValue)
	{
		// Defaults are CellType.g, null values and not visible, and an empty store returns them
		// unchanged; otherwise the found entry is wrapped in CellRecord9 and its fields copied
		// out.
		primaryType = secondaryType = CellType.g;
		primaryValue = secondaryValue = null;
		isVisible = false;
		CellEntry4 entry = null;
		for (int i = 0; i < model.FormatStore().Count; i++)
		{
			entry = model.FormatStore().ariy(i);
			if (entry.arjn() == index)
			{
				break;
			}
		}
		if (entry == null)
		{
			return;
		}
		CellRecord9 record = new CellRecord9(entry);
		primaryType = record.amop;
		secondaryType = record.SecondaryKind;
		primaryValue = record.amos;
		secondaryValue = record.amor;
		isVisible = record.IsVisible();
	}

	public static int[] CollectMatchingIndices(WorkbookContext2 context)
	{
		// Returns null at once unless at least one entry in rpy() has value kind TokenKind5.a.
		bool hasMatch = false;
		for (int i = 0; i < context.rpy().Count; i++)
		{
			CellData data = context.rpy().mkq(i);
			if (IsNoneValue(data.akux()))
			{
				hasMatch = true;
				break;
			}
		}
		if (!hasMatch)
		{
			return null;
		}
		CellCollection cells = context.rpz();
		int total = cells.Count;
		int count = 0;
		int[] indices = new int[total];
		int last = total - 1;
		// Finds the lowest index whose cell satisfies IsNoneValue, searches down from the end for
		// the highest such index above it, then stops. Example: kinds x, a, x, a, a give [1, 4]. A
		// single matching cell gives count 0 and so null.
		for (int left = 0; left < last; left++)
		{
			if (!IsNoneValue(cells.aksv(left).aujl().akux()))
			{
				continue;
			}
			for (int right = last; right > left; right--)
			{
				if (IsNoneValue(cells.aksv(right).aujl().akux()))
				{
					indices[count++] = left;
					indices[count++] = right;
					break;
				}
			}
			break;
		}
		// With exactly two cells both matching, the full-size buffer is already exact and is
		// returned without copying.
		if (count == total)
		{
			return indices;
		}
		if (count <= 0)
		{
			return null;
		}
		int[] result = new int[count];
		Array.Copy(indices, result, count);
		return result;
	}

	public static bool IsNoneValue(TokenKind5 kind)
	{
		if (kind == TokenKind5.a)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Kinds not listed fall to the default label. The kinds for which IsSpecialCode returns true
	/// are exactly the six that share one label here.
	/// </summary>
	public static string GetModeLabel(TokenKind5 kind)
	{
		switch (kind)
		{
		case TokenKind5.a: case TokenKind5.b: case TokenKind5.c:
		case TokenKind5.d: case TokenKind5.e: case TokenKind5.f:
			return RecordTableEnumerator.b("", 1);
		case TokenKind5.g: case TokenKind5.h: case TokenKind5.i:
		case TokenKind5.j: case TokenKind5.k: case TokenKind5.l:
		case TokenKind5.o: case TokenKind5.p: case TokenKind5.q:
		case TokenKind5.r: case TokenKind5.s: case TokenKind5.t:
		case TokenKind5.u: case TokenKind5.v: case TokenKind5.w:
		case TokenKind5.x: case TokenKind5.y: case TokenKind5.z:
		case TokenKind5.aa: case TokenKind5.ab: case TokenKind5.ac:
		case TokenKind5.ad: case TokenKind5.ae: case TokenKind5.af:
		case TokenKind5.ag: case TokenKind5.ah: case TokenKind5.ai:
		case TokenKind5.ay: case TokenKind5.az: case TokenKind5.ba:
		case TokenKind5.bb: case TokenKind5.bc: case TokenKind5.bd:
		case TokenKind5.be:
			return RecordTableEnumerator.b("", 1);
		case TokenKind5.m: case TokenKind5.n:
			return RecordTableEnumerator.b("", 1);
		case TokenKind5.aj: case TokenKind5.ak:
			return RecordTableEnumerator.b("", 1);
		case TokenKind5.al: case TokenKind5.am: case TokenKind5.an:
		case TokenKind5.ao: case TokenKind5.ap: case TokenKind5.aq:
		case TokenKind5.ar:
			return RecordTableEnumerator.b("", 1);
		case TokenKind5.@as: case TokenKind5.at: case TokenKind5.au:
		case TokenKind5.av: case TokenKind5.aw: case TokenKind5.ax:
			return RecordTableEnumerator.b("", 1);
		case TokenKind5.bf: case TokenKind5.bg: case TokenKind5.bh:
			return RecordTableEnumerator.b("", 1);
		case TokenKind5.bi: case TokenKind5.bj: case TokenKind5.bk:
		case TokenKind5.bl: case TokenKind5.bm:
			return RecordTableEnumerator.b("", 1);
		case TokenKind5.bn: case TokenKind5.bo: case TokenKind5.bp:
		case TokenKind5.bq:
			return RecordTableEnumerator.b("", 1);
		case TokenKind5.br: case TokenKind5.bs: case TokenKind5.bt:
		case TokenKind5.bu:
			return RecordTableEnumerator.b("", 1);
		default:
			return RecordTableEnumerator.b("", 1);
		}
	}

	public static bool IsInputMode(TokenKind5 kind)
	{
		switch (kind)
		{
		case TokenKind5.b: case TokenKind5.c: case TokenKind5.e:
		case TokenKind5.f: case TokenKind5.h: case TokenKind5.i:
		case TokenKind5.k: case TokenKind5.l: case TokenKind5.p:
		case TokenKind5.q: case TokenKind5.t: case TokenKind5.x:
		case TokenKind5.z: case TokenKind5.aa: case TokenKind5.ad:
		case TokenKind5.ae: case TokenKind5.ag: case TokenKind5.ah:
		case TokenKind5.am: case TokenKind5.an: case TokenKind5.ap:
		case TokenKind5.aq: case TokenKind5.az: case TokenKind5.ba:
		case TokenKind5.bc: case TokenKind5.bd:
			return true;
		default:
			return false;
		}
	}

	public static bool IsVisibleMode(TokenKind5 kind)
	{
		switch (kind)
		{
		case TokenKind5.g: case TokenKind5.h: case TokenKind5.i:
		case TokenKind5.j: case TokenKind5.k: case TokenKind5.l:
		case TokenKind5.y: case TokenKind5.z: case TokenKind5.aa:
		case TokenKind5.af: case TokenKind5.ag: case TokenKind5.ah:
		case TokenKind5.bb: case TokenKind5.bc: case TokenKind5.bd:
			return true;
		default:
			return false;
		}
	}

	public static bool IsKnownCode(TokenKind5 kind)
	{
		switch (kind)
		{
		case TokenKind5.c: case TokenKind5.f: case TokenKind5.i:
		case TokenKind5.l: case TokenKind5.q: case TokenKind5.u:
		case TokenKind5.x: case TokenKind5.aa: case TokenKind5.ae:
		case TokenKind5.ah: case TokenKind5.an: case TokenKind5.aq:
		case TokenKind5.ba: case TokenKind5.bd:
			return true;
		default:
			return false;
		}
	}

	public static bool IsSpecialCode(TokenKind5 kind)
	{
		switch (kind)
		{
		case TokenKind5.@as: case TokenKind5.at: case TokenKind5.au:
		case TokenKind5.av: case TokenKind5.aw: case TokenKind5.ax:
			return true;
		}
		return false;
	}

	public static bool IsHiddenCode(TokenKind5 kind)
	{
		switch (kind)
		{
		case TokenKind5.ac: case TokenKind5.ad: case TokenKind5.ae:
		case TokenKind5.af: case TokenKind5.ag: case TokenKind5.ah:
		case TokenKind5.ai:
			return true;
		}
		return false;
	}

	public static bool IsAltCode(TokenKind5 kind)
	{
		switch (kind)
		{
		case TokenKind5.bj:
		case TokenKind5.bk:
			return true;
		}
		return false;
	}

	public static string GetResourceName(CellFormatKind kind, int index)
	{
		switch (kind)
		{
		case CellFormatKind.a:
			return RecordTableEnumerator.b("", 0);
		case CellFormatKind.b:
			return RecordTableEnumerator.b("", 0);
		case CellFormatKind.c:
			return RecordTableEnumerator.b("", 0);
		case CellFormatKind.d:
			return RecordTableEnumerator.b("", 0);
		case CellFormatKind.e:
			return RecordTableEnumerator.b("", 0);
		case CellFormatKind.f:
			return RecordTableEnumerator.b("", 0);
		case CellFormatKind.g:
			return RecordTableEnumerator.b("", 0);
		case CellFormatKind.h:
			return RecordTableEnumerator.b("", 0);
		case CellFormatKind.i:
			return RecordTableEnumerator.b("", 0);
		case CellFormatKind.j:
			return RecordTableEnumerator.b("", 0);
		case CellFormatKind.k:
			return RecordTableEnumerator.b("", 0);
		default:
			return RecordTableEnumerator.b("", 0);
		}
	}

	/// <summary>
	/// Assumes 96 pixels per inch and 2.54 cm per inch, so 96 pixels give 2.54.
	/// </summary>
	public static double PixelsToCentimeters(double pixels)
	{
		return pixels / 96.0 * 2.54;
	}

	/// <summary>
	/// Math.Round rounds half to even at four decimals, and the number is written in the invariant
	/// culture before the fixed suffix. Example: scale 20 and value 255 give 12.75.
	/// </summary>
	internal static string FormatFixedUnit(double scale, int value)
	{
		return DoubleToInvariantString(Math.Round(value / scale, 4)) + RecordTableEnumerator.b("", 9);
	}

	/// <summary>
	/// tfg() is the scale factor; adding 0.5 before the int cast rounds non-negative results to the
	/// nearest integer.
	/// </summary>
	public static int ConvertToPixels(Workbook2 workbook, double value)
	{
		return (int)(workbook.tfg() * value + 0.5);
	}

	/// <summary>
	/// Example: with tfg() = 96, 16 pixels give 16*72/96 = 12 points.
	/// </summary>
	public static double ConvertPixelsToPoints(Workbook2 workbook, int pixels)
	{
		return pixels * 72f / workbook.tfg();
	}

	/// <summary>
	/// The rounding counterpart of ConvertPixelsToPoints: 12 points at tfg() = 96 give 16.
	/// </summary>
	public static int ConvertPointsToPixels(Workbook2 workbook, double points)
	{
		return (int)(points * workbook.tfg() / 72.0 + 0.5);
	}

	public static double ConvertPixelsToCentimeters(Workbook2 workbook, double points)
	{
		double pixels = points * workbook.tfg() / 72.0 + 0.5;
		return pixels / 96.0 * 2.54;
	}

	/// <summary>
	/// Centimetres are first cut to whole pixels at 96 per inch, then converted to points with
	/// tfg(). Example: 2.54 cm gives 96 pixels, which is 72 points when tfg() is 96.
	/// </summary>
	public static double ConvertCentimetersToPixelsScaled(Workbook2 workbook, double centimeters)
	{
		int pixels = (int)(centimeters * 96.0 / 2.54);
		return ConvertPixelsToPoints(workbook, pixels);
	}

	public static double ConvertCentimetersToPixelsTruncated(Workbook2 workbook, double centimeters)
	{
		int pixels = (int)(centimeters * 96.0 / 2.54);
		return pixels;
	}

	public static double CentimetersToInches(double centimeters)
	{
		return centimeters / 2.54;
	}

	public static double InchesToCentimeters(double inches)
	{
		return inches * 2.54;
	}

	/// <summary>
	/// Adds 0.005, then truncates toward zero at two decimals and prints with the current culture.
	/// Example: 3.14159 gives "3.14". Because truncation goes toward zero, -1.234 gives -1.22.
	/// </summary>
	public static string FormatRoundedDouble(double value)
	{
		return ((int)((value + 0.005) * 100.0) / 100.0).ToString();
	}

	/// <summary>
	/// Row comes from Metrics().lqs() and column from fta(); both are written with the current
	/// culture around a fixed separator.
	/// </summary>
	public static string FormatRowColumn(BaseRecord record)
	{
		int row = record.Metrics().lqs();
		string left = row.ToString();
		string separator = RecordTableEnumerator.b("8\u0001\0\0:", 3);
		int column = record.fta();
		return left + separator + column.ToString();
	}

	public static string GetDirectionName(ItemKind2 kind)
	{
		switch (kind)
		{
		case ItemKind2.a:
			return RecordTableEnumerator.b("", 15);
		case ItemKind2.b:
			return RecordTableEnumerator.b("", 15);
		case ItemKind2.c:
			return RecordTableEnumerator.b("", 15);
		case ItemKind2.d:
			return RecordTableEnumerator.b("", 15);
		case ItemKind2.e:
			return RecordTableEnumerator.b("", 15);
		case ItemKind2.f:
			return RecordTableEnumerator.b("", 15);
		case ItemKind2.g:
			return RecordTableEnumerator.b("", 15);
		default:
			return RecordTableEnumerator.b("b\r\0\0a\0\0`", 15);
		}
	}

	public static string GetCategoryLabel(ElementKind2 kind)
	{
		switch (kind)
		{
		case ElementKind2.a:
			return RecordTableEnumerator.b("", 18);
		case ElementKind2.b:
			return RecordTableEnumerator.b("", 18);
		case ElementKind2.c:
			return RecordTableEnumerator.b("", 18);
		case ElementKind2.d:
			return RecordTableEnumerator.b("", 18);
		case ElementKind2.e:
			return RecordTableEnumerator.b("", 18);
		case ElementKind2.f:
			return RecordTableEnumerator.b("", 18);
		case ElementKind2.g:
			return RecordTableEnumerator.b("", 18);
		case ElementKind2.h:
			return RecordTableEnumerator.b("", 18);
		case ElementKind2.i:
			return RecordTableEnumerator.b("", 18);
		case ElementKind2.j:
			return RecordTableEnumerator.b("", 18);
		case ElementKind2.k:
			return RecordTableEnumerator.b("", 18);
		case ElementKind2.l:
			return RecordTableEnumerator.b("", 18);
		case ElementKind2.m:
			return RecordTableEnumerator.b("", 18);
		case ElementKind2.n:
			return RecordTableEnumerator.b("", 18);
		case ElementKind2.o:
			return RecordTableEnumerator.b("", 18);
		case ElementKind2.p:
			return RecordTableEnumerator.b("", 18);
		default:
			return RecordTableEnumerator.b("", 18);
		}
	}

	/// <summary>
	/// Null, unmatched text and one explicit string all map to AlignmentKind4.d.
	/// </summary>
	public static AlignmentKind4 ParseLineStyle(string text)
	{
		if (text == null)
		{
			return AlignmentKind4.d;
		}
		if (text == RecordTableEnumerator.b("", 10))
		{
			return AlignmentKind4.c;
		}
		if (text == RecordTableEnumerator.b("Q\u0015\0\0]", 10))
		{
			return AlignmentKind4.d;
		}
		if (text == RecordTableEnumerator.b("", 10))
		{
			return AlignmentKind4.a;
		}
		return AlignmentKind4.d;
	}

	/// <summary>
	/// Null and unmatched text map to PaperSizeKind.d.
	/// </summary>
	internal static PaperSizeKind ParseFillPattern(string text)
	{
		if (text == null)
		{
			return PaperSizeKind.d;
		}
		if (text == RecordTableEnumerator.b("", 12))
		{
			return PaperSizeKind.a;
		}
		if (text == RecordTableEnumerator.b("c\u001c\0\0a", 12))
		{
			return PaperSizeKind.b;
		}
		if (text == RecordTableEnumerator.b("i\u0013\0\0a\u0002\0\0c\n", 12))
		{
			return PaperSizeKind.c;
		}
		return PaperSizeKind.d;
	}

	/// <summary>
	/// Turns every '.' into '!' first, so even the unchanged case returns converted text. A
	/// two-part range whose ends are equal collapses to one address: "S.A1:S.A1" gives "S!A1",
	/// while "S.A1:S.B2" gives "S!A1:S!B2".
	/// </summary>
	public static string ExtractFirstPart(string reference)
	{
		reference = reference.Replace('.', '!');
		string[] parts = reference.Split(':');
		if (parts.Length == 2 && parts[0] == parts[1])
		{
			return parts[0];
		}
		return reference;
	}
}
