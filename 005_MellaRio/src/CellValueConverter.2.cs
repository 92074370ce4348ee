/*
 * Helpers that turn cell text and dates into stored values. They size and encode strings by
 * whether every UTF-16 unit fits in one byte, test text for a number shape using the current
 * culture's separators, and map DateTime to and from Excel serial numbers in both date systems.
 * ParseCellValue chains these checks: a bare number first, then a number with a currency sign,
 * then a regex-gated date parse, giving a double or null. MergeIndexLists combines two int lists
 * as an intersection or an order-keeping union. All methods are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellValueConverter
{
	/// <summary>
	/// Returns 0 for null, the char count plus one when every char fits in one byte, and twice the
	/// count plus one otherwise; "abc" gives 4, a two-char CJK string gives 5.
	/// </summary>
	internal static int GetEncodedLengthCode(string text)
	{
		if (text == null)
		{
			return 0;
		}
		if (IsAsciiUnicode(text))
		{
			return text.Length + 1;
		}
		return text.Length * 2 + 1;
	}

	/// <summary>
	/// Encodes as UTF-16 little-endian and checks the high byte of each code unit, so any char up
	/// to U+00FF, such as "é", counts as single-byte; null and empty also pass.
	/// </summary>
	internal static bool IsAsciiUnicode(string text)
	{
		if (text == null || text == "")
		{
			return true;
		}
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		for (int i = 0; i < bytes.Length / 2; i++)
		{
			if (bytes[2 * i + 1] != 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Gives one byte per char when IsAsciiUnicode holds and the full UTF-16 bytes otherwise, so a
	/// caller must know which form it got, as GetEncodedLengthCode reports; null or empty gives
	/// null.
	/// </summary>
	internal static byte[] ExtractLowBytes(string text)
	{
		if (text == null || text == "")
		{
			return null;
		}
		bool flag = IsAsciiUnicode(text);
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		byte[] array;
		if (!flag)
		{
			array = bytes;
		}
		else
		{
			array = new byte[bytes.Length / 2];
			for (int i = 0; i < bytes.Length / 2; i++)
			{
				array[i] = bytes[2 * i];
			}
		}
		return array;
	}

	internal static CultureInfo GetCurrentCulture()
	{
		return Thread.CurrentThread.CurrentCulture;
	}

	internal static bool IsNumericText(string text)
	{
		if (text == null || text == "")
		{
			return false;
		}
		text = text.Trim();
		if (text.Length == 0)
		{
			return false;
		}
		int decimalCount = 0;
		int exponentCount = 0;
		bool hasDigit = false;
		// Only the first char of each culture separator is compared.
		char numberDecimalSeparator = GetCurrentCulture().NumberFormat.NumberDecimalSeparator[0];
		char numberGroupSeparator = GetCurrentCulture().NumberFormat.NumberGroupSeparator[0];
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c >= '0' && c <= '9')
			{
				hasDigit = true;
				continue;
			}
			if (c == numberDecimalSeparator)
			{
				decimalCount++;
				if (decimalCount > 1 || text.Length == 1)
				{
					return false;
				}
				continue;
			}
			if (c == '+' || c == '-')
			{
				if (i != 0 || text.Length == 1)
				{
					return false;
				}
				continue;
			}
			// Only an uppercase E counts, and it must be followed by a sign with room for a digit,
			// so "1E+5" passes but "1E5" and "1e+5" fail; the i++ skips the sign.
			if (c == 'E')
			{
				if (text.Length == 1 || i == 0 || i > text.Length - 3)
				{
					return false;
				}
				if (text[i + 1] != '+' && text[i + 1] != '-')
				{
					return false;
				}
				exponentCount++;
				if (exponentCount > 1)
				{
					return false;
				}
				i++;
				continue;
			}
			// Group separators are accepted at any position and in any number.
			if (c != numberGroupSeparator)
			{
				return false;
			}
		}
		return hasDigit;
	}

	public static double ToExcelSerial(DateTime date, bool is1904)
	{
		if (is1904)
		{
			// Dates before the ExcelEpochs.yhk base give -1.
			double days = (date - ExcelEpochs.yhk).TotalDays;
			if (days < 0.0)
			{
				return -1.0;
			}
			return days;
		}
		if ((DateTime.MaxValue - date).TotalDays < 0.0)
		{
			return -1.0;
		}
		// Dates after yhj are measured from yhl and earlier ones from yhm; 1 March 1900 gets one
		// extra day.
		TimeSpan timeSpan = date - ExcelEpochs.yhj;
		if (timeSpan.TotalDays > 0.0)
		{
			timeSpan = date - ExcelEpochs.yhl;
		}
		else
		{
			timeSpan = date - ExcelEpochs.yhm;
		}
		if (timeSpan.TotalDays < 0.0)
		{
			return -1.0;
		}
		double result = timeSpan.TotalDays;
		if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
		{
			result++;
		}
		return result;
	}

	internal static bool MatchesPattern(string text)
	{
		Match match = Regex.Match(text, RecordTableEnumerator.b("", 13));
		return match.Success;
	}

	public static DateTime FromExcelSerial(double serial, bool is1904)
	{
		// Serials above this bound are clamped to DateTime.MaxValue.
		if (serial > 2958465.99)
		{
			return DateTime.MaxValue;
		}
		if (is1904)
		{
			serial += 1462.0;
		}
		// A serial of 30.0 reaches FromOADate as 31.0. In the 1904 system the 1462 is added first,
		// so the shift applies only to raw serials below -1402.
		if (serial < 60.0)
		{
			serial += 1.0;
		}
		return DateTime.FromOADate(serial);
	}

	/// <summary>
	/// Differs from IsNumericText by also taking '.', a lowercase e and unsigned exponents.
	/// </summary>
	public static bool IsNumberFormat(string text)
	{
		if (text == null || text == "")
		{
			return false;
		}
		text = text.Trim();
		if (text.Length == 0)
		{
			return false;
		}
		int decimalCount = 0;
		int exponentCount = 0;
		bool hasDigit = false;
		char numberDecimalSeparator = CultureHelper.GetCurrentCulture().NumberFormat.NumberDecimalSeparator[0];
		char numberGroupSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0];
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c >= '0' && c <= '9')
			{
				hasDigit = true;
				continue;
			}
			if (c == numberDecimalSeparator || c == '.')
			{
				decimalCount++;
				if (decimalCount > 1 || text.Length == 1)
				{
					return false;
				}
				continue;
			}
			if (c == '+' || c == '-')
			{
				if (i != 0 || text.Length == 1)
				{
					return false;
				}
				continue;
			}
			if (c == 'E' || c == 'e')
			{
				if (text.Length == 1 || i == 0 || i + 1 >= text.Length)
				{
					return false;
				}
				char next = text[i + 1];
				if (next == '+' || next == '-')
				{
					if (i + 2 >= text.Length || !char.IsDigit(text[i + 2]))
					{
						return false;
					}
				}
				else if (next < '0' || next > '9')
				{
					return false;
				}
				exponentCount++;
				if (exponentCount > 1)
				{
					return false;
				}
				i++;
				continue;
			}
			// A group separator is valid only before any decimal point and must be followed by
			// three digits, which are then skipped; with ',' as group separator "1,234.5" passes
			// and "1.234,5" fails.
			if (decimalCount != 0 || c != numberGroupSeparator || i + 3 >= text.Length)
			{
				return false;
			}
			for (int j = 0; j < 3; j++)
			{
				if (!char.IsDigit(text[i + 1 + j]))
				{
					return false;
				}
			}
			i += 3;
		}
		return hasDigit;
	}

	internal static bool MatchesFormatRegex(string text)
	{
		string str = RecordTableEnumerator.b("", 13);
		return Regex.IsMatch(text, str, RegexOptions.IgnoreCase);
	}

	/// <summary>
	/// A leading $, €, ￡ or ￥ or a trailing € is stripped before the second number check, so "$12"
	/// gives 12.0; dates are returned as OLE Automation values.
	/// </summary>
	internal static object ParseCellValue(string text)
	{
		if (IsNumberFormat(text))
		{
			return double.Parse(text);
		}
		string number = null;
		char c = text[0];
		if (c == '$' || c == '€' || c == '￡' || c == '￥')
		{
			number = text.Substring(1);
		}
		else if (text[text.Length - 1] == '€')
		{
			number = text.Substring(0, text.Length - 1);
		}
		if (number != null && IsNumberFormat(number))
		{
			return double.Parse(number);
		}
		// Only text matching this pattern reaches DateTime.Parse, and a failed parse gives null.
		string pattern = RecordTableEnumerator.b("", 10);
		if (!Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase))
		{
			return null;
		}
		try
		{
			DateTime dateTime = DateTime.Parse(text);
			return dateTime.ToOADate();
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// With intersect, each equal pair adds one entry, so [1,1] and [1] give [1,1]. Otherwise all
	/// of first is kept in order, then each item of second that first lacks is appended, repeats
	/// included.
	/// </summary>
	internal static List<int> MergeIndexLists(List<int> first, List<int> second, bool intersect)
	{
		List<int> list = new List<int>();
		if (intersect)
		{
			foreach (int item in first)
			{
				foreach (int other in second)
				{
					if (item == other)
					{
						list.Add(item);
					}
				}
			}
			return list;
		}
		foreach (int item in first)
		{
			list.Add(item);
		}
		foreach (int item in second)
		{
			bool found = false;
			foreach (int other in first)
			{
				if (other == item)
				{
					found = true;
				}
			}
			if (!found)
			{
				list.Add(item);
			}
		}
		return list;
	}
}
