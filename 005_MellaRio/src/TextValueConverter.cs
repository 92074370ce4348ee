/*
 * Converts between text and dates, integers, doubles and floats, mostly with the invariant
 * culture. The current culture is used only where a method reads currency, separators, patterns or
 * formats through FormatObjectWithPattern. Parse helpers either report failure through a bool or
 * fall back to a default such as 0.0 or DateTime.MinValue. FormatDoubleWithNamedPattern rewrites a
 * pattern's current-culture separators into invariant ones before FormatObjectWithPattern renders
 * it. ChooseCloserRounding renders a double in two shortened forms, parses both back and keeps the
 * one nearer the input. IndexedFormats is filled once by the static constructor.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

internal class TextValueConverter
{
	/// <summary>
	/// Entry i has exactly i decimal places, so there are 11 entries ("0" up to ten zeros after the
	/// point). FormatIndexed indexes this array directly, so its A_1 must be 0 to 10 or it throws
	/// IndexOutOfRangeException.
	/// </summary>
	private static readonly string[] IndexedFormats;

	/// <summary>
	/// The private constructor prevents instances; every member is static.
	/// </summary>
	private TextValueConverter()
	{
	}

	public static string FormatDateWithPatternA(DateTime A_0)
	{
		return A_0.ToString("G", CultureInfo.InvariantCulture);
	}

	public static string FormatDateWithPatternB(DateTime A_0)
	{
		return A_0.ToString("", CultureInfo.InvariantCulture);
	}

	public static string FormatTimeWithoutSeconds(DateTime A_0)
	{
		string text = A_0.ToString("", System.Globalization.DateTimeFormatInfo.InvariantInfo);
		// Only the last colon is removed. If the text has no colon, LastIndexOf returns -1 and
		// Remove throws ArgumentOutOfRangeException.
		return text.Remove(text.LastIndexOf(':'), 1);
	}

	public static DateTime ParseDate(string A_0)
	{
		DateTime result;
		// On failure the result is DateTime.MinValue, so callers cannot tell unparsable text from
		// that date.
		if (!TextValueConverter.TryParseDateWithCulture(A_0, CultureInfo.InvariantCulture, out result))
		{
			result = DateTime.MinValue;
		}
		return result;
	}

	public static string FormatInteger(int A_0)
	{
		return TextValueConverter.FormatIntegerInvariant(A_0);
	}

	public static int ParseInteger(string A_0)
	{
		// The value is parsed as a double and then truncated toward zero: "12.9" gives 12, "-3.7"
		// gives -3, and unparsable text gives 0.
		return (int)TextValueConverter.ParseDouble(A_0);
	}

	public static string FormatDecimal(double A_0)
	{
		return TextValueConverter.FormatDoubleInvariant(A_0);
	}

	public static string FormatDoubleWithPatternA(double A_0)
	{
		return TextValueConverter.FormatDoubleWithPatternG(A_0);
	}

	public static double ParseDouble(string A_0)
	{
		double result;
		if (!double.TryParse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
		{
			return 0.0;
		}
		return result;
	}

	public static bool IsNumericNoStyle(string A_0)
	{
		double num;
		// NumberStyles.None accepts digits only, with no sign, point or whitespace: "12" is true,
		// while "-1" and "1.5" are false.
		return double.TryParse(A_0, NumberStyles.None, CultureInfo.InvariantCulture, out num);
	}

	private static bool TryParseDoubleWithCulture(string A_0, CultureInfo A_1, out double A_2)
	{
		return double.TryParse(A_0, NumberStyles.Float, A_1, out A_2);
	}

	public static bool TryParseDoubleLoose(string A_0, out double A_1)
	{
		return TextValueConverter.TryParseDoubleWithCulture(A_0, CultureInfo.InvariantCulture, out A_1);
	}

	public static bool TryParseDoubleCurrentCulture(string A_0, out double A_1)
	{
		return TextValueConverter.TryParseDoubleWithCulture(A_0, CultureInfo.CurrentCulture, out A_1);
	}

	public static bool TryParseInteger(string A_0, out int A_1)
	{
		A_1 = 0;
		double num;
		// NumberStyles.Integer allows surrounding whitespace and a leading sign but no decimal
		// point, so "1.5" fails and A_1 stays 0.
		if (double.TryParse(A_0, NumberStyles.Integer, CultureInfo.InvariantCulture, out num))
		{
			A_1 = (int)num;
			return true;
		}
		return false;
	}

	public static bool TryParseSingle(string A_0, out float A_1)
	{
		A_1 = 0f;
		double num = 0.0;
		if (!double.TryParse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture, out num))
		{
			return false;
		}
		// The range is checked against float.MaxValue before narrowing, so for example 1e39
		// returns false instead of becoming infinity.
		if (num > 3.4028234663852886E+38)
		{
			return false;
		}
		if (-3.4028234663852886E+38 > num)
		{
			return false;
		}
		A_1 = (float)num;
		return true;
	}

	public static bool TryParseCurrency(string A_0, out double A_1)
	{
		// Currency style with the current culture accepts that culture's symbol, grouping and
		// parentheses for negatives.
		return double.TryParse(A_0, NumberStyles.Currency, CultureInfo.CurrentCulture, out A_1);
	}

	public static bool ContainsCurrencySymbol(string A_0)
	{
		return A_0.IndexOf(NumberFormatInfo.CurrentInfo.CurrencySymbol) != -1;
	}

	public static bool ContainsGroupSeparator(string A_0)
	{
		return A_0.IndexOf(NumberFormatInfo.CurrentInfo.NumberGroupSeparator) != -1;
	}

	public static string GetGroupSeparator()
	{
		return NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
	}

	public static bool TryParseDate(string A_0, out DateTime A_1)
	{
		return TextValueConverter.TryParseDateWithCulture(A_0, CultureInfo.CurrentCulture, out A_1);
	}

	private static bool TryParseDateWithCulture(string A_0, CultureInfo A_1, out DateTime A_2)
	{
		// Both ParseDate and TryParseDate go through here. AdjustToUniversal converts text
		// carrying an offset or zone to UTC.
		return DateTime.TryParse(A_0, A_1, DateTimeStyles.AdjustToUniversal, out A_2);
	}

	/// <summary>
	/// Unlike the Try and fallback methods, these Parse helpers throw FormatException on bad input.
	/// </summary>
	public static double ParseDoubleInvariant(string A_0)
	{
		return double.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	public static int ParseIntegerInvariant(string A_0)
	{
		return int.Parse(A_0, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	public static int ParseHexInteger(string A_0)
	{
		// Hex style allows no "0x" prefix or sign: "FF" gives 255, and "FFFFFFFF" gives -1 because
		// the bits fill an int.
		return int.Parse(A_0, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
	}

	public static bool ParseBoolean(string A_0)
	{
		return bool.Parse(A_0);
	}

	public static string FormatBoolean(bool A_0)
	{
		if (!A_0)
		{
			return "";
		}
		return "";
	}

	public static string FormatIntegerInvariant(int A_0)
	{
		return A_0.ToString(CultureInfo.InvariantCulture);
	}

	public static string FormatIndexed(int A_0, int A_1)
	{
		return string.Format(TextValueConverter.IndexedFormats[A_1], A_0);
	}

	public static string FormatDoubleWithPatternC(double A_0)
	{
		return A_0.ToString("", CultureInfo.InvariantCulture);
	}

	public static string FormatIntegerOrEmpty(int A_0)
	{
		// Zero becomes an empty string; other values become invariant digits.
		if (A_0 != 0)
		{
			return TextValueConverter.FormatIntegerInvariant(A_0);
		}
		return "";
	}

	public static string FormatIntegerWithPatternA(int A_0)
	{
		return A_0.ToString("", CultureInfo.InvariantCulture);
	}

	public static string FormatIntegerWithPatternB(int A_0)
	{
		return A_0.ToString("", CultureInfo.InvariantCulture);
	}

	public static string FormatIntegerWithPatternC(int A_0)
	{
		return A_0.ToString("", CultureInfo.InvariantCulture);
	}

	public static string FormatIntegerWithPatternD(int A_0)
	{
		return A_0.ToString("", CultureInfo.InvariantCulture);
	}

	public static string FormatIntegerWithPatternE(int A_0)
	{
		return A_0.ToString("", CultureInfo.InvariantCulture);
	}

	public static string FormatIntegerWithPatternF(int A_0)
	{
		return A_0.ToString("", CultureInfo.InvariantCulture);
	}

	public static string FormatIntegerWithPatternG(int A_0)
	{
		return A_0.ToString("", CultureInfo.InvariantCulture);
	}

	public static string FormatIntegerCustom(int A_0)
	{
		return A_0.ToString("", CultureInfo.InvariantCulture);
	}

	public static string FormatDoubleInvariant(double A_0)
	{
		return A_0.ToString(CultureInfo.InvariantCulture);
	}

	public static string FormatDoubleWithPatternD(double A_0)
	{
		return A_0.ToString("", CultureInfo.InvariantCulture);
	}

	public static string FormatDoubleWithPatternE(double A_0)
	{
		return A_0.ToString("", CultureInfo.InvariantCulture);
	}

	public static string FormatDoubleWithPatternF(double A_0)
	{
		return A_0.ToString("", CultureInfo.InvariantCulture);
	}

	public static string FormatDoubleWithPatternG(double A_0)
	{
		return A_0.ToString("", CultureInfo.InvariantCulture);
	}

	public static string FormatDoubleWithPatternH(double A_0)
	{
		return A_0.ToString("", CultureInfo.InvariantCulture);
	}

	public static string FormatSingleWithPatternA(float A_0)
	{
		// Widening a float to double is exact, so the double keeps the float's binary value; for
		// example, 0.1f becomes 0.100000001490116….
		double num = A_0;
		return num.ToString("", CultureInfo.InvariantCulture);
	}

	public static string FormatSingleWithPatternB(float A_0)
	{
		double num = A_0;
		return num.ToString("", CultureInfo.InvariantCulture);
	}

	public static string FormatObjectWithPattern(object A_0, string A_1, bool A_2)
	{
		if (!A_2)
		{
			A_1 = Regex.Replace(A_1, "", "");
		}
		// A_0 must implement IFormattable or the cast throws InvalidCastException. Unlike most
		// methods here, it formats with the current culture.
		return ((IFormattable)A_0).ToString(A_1, CultureInfo.CurrentCulture);
	}

	public static string FormatDoubleWithOptions(double A_0, bool A_1, bool A_2)
	{
		string array;
		if (A_1)
		{
			array = "";
		}
		else if (A_2)
		{
			array = "";
		}
		else
		{
			array = "";
		}
		return TextValueConverter.FormatObjectWithPattern(A_0, array, false);
	}

	public static string FormatDoubleWithNamedPattern(double A_0, string A_1)
	{
		// The pattern is first rewritten into invariant placeholders. In a culture with a ','
		// decimal separator and a '.' group separator, "#.##0,00" becomes "#,##0.00", and the
		// output then uses the culture's own separators.
		return TextValueConverter.FormatObjectWithPattern(A_0, TextValueConverter.ToInvariantNumberPattern(A_1), false);
	}

	private static string ToInvariantNumberPattern(string A_0)
	{
		NumberFormatInfo currentInfo = NumberFormatInfo.CurrentInfo;
		StringBuilder stringBuilder = new StringBuilder();
		int num = 0;
		// The decimal separator is tested first, so it wins if the symbols overlap.
		// Multi-character symbols are consumed whole by advancing num by their length.
		while (num < A_0.Length)
		{
			if (TextValueConverter.MatchesAt(A_0, num, currentInfo.NumberDecimalSeparator))
			{
				stringBuilder.Append('.');
				num += currentInfo.NumberDecimalSeparator.Length;
			}
			else if (TextValueConverter.MatchesAt(A_0, num, currentInfo.NumberGroupSeparator))
			{
				stringBuilder.Append(',');
				num += currentInfo.NumberGroupSeparator.Length;
			}
			else if (TextValueConverter.MatchesAt(A_0, num, currentInfo.PercentSymbol))
			{
				stringBuilder.Append('%');
				num += currentInfo.PercentSymbol.Length;
			}
			else if (TextValueConverter.MatchesAt(A_0, num, currentInfo.PerMilleSymbol))
			{
				stringBuilder.Append('€');
				num += currentInfo.PerMilleSymbol.Length;
			}
			else
			{
				stringBuilder.Append(A_0[num]);
				num++;
			}
		}
		return stringBuilder.ToString();
	}

	private static bool MatchesAt(string A_0, int A_1, string A_2)
	{
		// The whole of A_2, from offset 0 to its length, is passed with position A_1 to
		// TextRangeMatcher.ajmy.
		return TextRangeMatcher.ajmy(A_0, A_1, A_2, 0, A_2.Length);
	}

	public static string GetShortDatePattern()
	{
		// The culture is read from the calling thread at call time, so results follow whatever
		// culture that thread has set.
		return Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern;
	}

	public static string GetShortTimePattern()
	{
		return Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern;
	}

	public static string GetListSeparator()
	{
		return Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator;
	}

	public static string SelectBoundaryLabel(int A_0, int A_1)
	{
		// Only 14 and 22 have a label; every other value returns null.
		int num = A_0;
		if (num == 14)
		{
			return "";
		}
		if (num == 22)
		{
			return "";
		}
		return null;
	}

	internal static string ChooseCloserRounding(double A_0)
	{
		string result = "";
		// With 10, FormatScientificNotation builds the pattern "0.####E+00" (10 - 6 = 4 optional
		// digits). For 123456.789 this gives 1.2346E+05, which is 3.211 away from the input.
		string text = TextValueConverter.FormatScientificNotation(A_0, 10);
		string text2 = TextValueConverter.FormatSignificantDigits(A_0, 11);
		double num = double.Parse(text, NumberFormatInfo.InvariantInfo);
		double num2 = double.Parse(text2, NumberFormatInfo.InvariantInfo);
		// Magnitudes are compared, so the sign does not affect the choice; a tie selects the
		// fixed-digit text2.
		if (Math.Abs(Math.Abs(num) - Math.Abs(A_0)) < Math.Abs(Math.Abs(num2) - Math.Abs(A_0)))
		{
			result = text;
		}
		else
		{
			result = text2;
		}
		return result;
	}

	internal static string FormatSignificantDigits(double A_0, int A_1)
	{
		// The digit count of the integer part, after truncation toward zero, sets the number of
		// decimals. With A_1 = 11 and 123.4567, "123" has 3 digits, so num2 = 11 - 1 - 3 = 7.
		long num = (long)A_0;
		string text2 = num.ToString(NumberFormatInfo.InvariantInfo);
		int num2 = 0;
		if ((long)A_0 == 0L && A_0 < 0.0)
		{
			text2 = "" + text2;
		}
		if (text2.Length < A_1 - 1)
		{
			num2 = A_1 - 1 - text2.Length;
		}
		string text = A_0.ToString("" + num2, NumberFormatInfo.InvariantInfo);
		int num3 = text.Length;
		int num4 = text.Length - 1;
		// Trailing zeros are trimmed only when decimals were requested. A separator left bare is
		// dropped as well, so "123.4500000" becomes "123.45" and "5.0000000" becomes "5".
		while (num4 >= 0 && num2 > 0)
		{
			char c = text[num4];
			if (c == '0')
			{
				num3 = num4;
				num4--;
				continue;
			}
			if (c == '.' || c == ',')
			{
				num3 = num4;
			}
			break;
		}
		return text.Substring(0, num3);
	}

	internal static string FormatScientificNotation(double A_0, int A_1)
	{
		if (A_1 < 7)
		{
			// Below 7 digits, the value is truncated to an int and written with the current
			// culture, so 3.9 gives "3".
			int num = (int)A_0;
			return num.ToString();
		}
		string text = "0.";
		int i = 0;
		while (i < A_1 - 6)
		{
			text += "#";
			i++;
		}
		text += "E+00";
		string text2 = A_0.ToString(text, NumberFormatInfo.InvariantInfo);
		// Zero returns "0" no matter what the pattern produced.
		if (A_0 == 0.0)
		{
			return "0";
		}
		int num2 = text2.IndexOf('E');
		int num3 = num2;
		int num4 = num2 - 1;
		// Working left from 'E', zeros in the mantissa are dropped, and a separator left bare goes
		// too: "3.0E+02" becomes "3E+02".
		while (num4 >= 0)
		{
			char c = text2[num4];
			if (c == '0')
			{
				num3 = num4;
				num4--;
				continue;
			}
			if (c == '.' || c == ',')
			{
				num3 = num4;
			}
			break;
		}
		return text2.Substring(0, num3) + text2.Substring(num2);
	}

	internal static string FormatWithPrecision(int A_0, string A_1, int A_2, char A_3)
	{
		if (A_0 < 5)
		{
			double num = double.Parse(A_1, NumberFormatInfo.InvariantInfo);
			if (Math.Abs(num) < 1.0)
			{
				if (A_0 >= 2)
				{
					if (double.Parse(A_1, NumberFormatInfo.InvariantInfo) > 0.0)
					{
						return "";
					}
					return "";
				}
				if (A_0 == 1)
				{
					return "";
				}
			}
			else
			{
				if (A_0 < 1)
				{
					return "";
				}
				A_1 = "";
				int i = 0;
				while (i < A_0)
				{
					A_1 += "";
					i++;
				}
				return A_1;
			}
		}
		// Text that already fits in A_0 characters is returned unchanged.
		if (A_1.Length <= A_0)
		{
			return A_1;
		}
		// A_1 must contain an 'e' or 'E'. Otherwise IndexOf returns -1 and Substring throws.
		int num2 = A_1.ToLower().IndexOf('e');
		int num3 = A_1.Length - num2;
		// The mantissa is rounded so that it and the exponent part fit A_0. For "1.23456E+05" with
		// A_0 = 8: num2 = 7, num3 = 4, so 1.23456 is rounded to 3 decimals, giving 1.235.
		double num4 = Math.Round(double.Parse(A_1.Substring(0, num2), NumberFormatInfo.InvariantInfo), A_0 - 1 - num3);
		string text;
		string text2;
		// Rounding can carry the mantissa up to 10 (9.99996 becomes 10), so the exponent is read
		// and incremented by one.
		if (Math.Abs(num4) >= 10.0)
		{
			if (num4 > 0.0)
			{
				text = "";
			}
			else
			{
				text = "";
			}
			int num5 = int.Parse(A_1.Substring(num2 + 1), NumberFormatInfo.InvariantInfo);
			num5++;
			text2 = "" + num5.ToString("", NumberFormatInfo.InvariantInfo);
		}
		else
		{
			text = num4.ToString("", NumberFormatInfo.InvariantInfo);
			text2 = A_1.Substring(num2);
		}
		return text + text2;
	}

	public static string FormatWithDecimalPlaces(string A_0, int A_1)
	{
		double num = double.Parse(A_0, NumberFormatInfo.InvariantInfo);
		int num2 = A_0.IndexOf('.');
		// When the point sits at position A_1 - 1, the integer part alone fills the width:
		// "123.456" with A_1 = 4 gives "123".
		if (num2 == A_1 - 1)
		{
			return A_0.Substring(0, num2);
		}
		if (num2 >= A_1)
		{
			return "";
		}
		// This counts the characters left after the point: "3.14159" with A_1 = 5 leaves 3.
		int num3 = A_1 - num2 - 1;
		string text = "0." + num3;
		return num.ToString(text, NumberFormatInfo.InvariantInfo);
	}

	public static string FormatWithFillCharacter(int A_0, string A_1, int A_2, char A_3)
	{
		// Only text longer than A_0 is shortened; anything else is returned as is.
		if (A_1.Length > A_0)
		{
			string text = TextValueConverter.FormatWithDecimalPlaces(A_1, A_0);
			// Zeros are trimmed only when a point follows the first character, so an integer such
			// as "100" keeps its zeros.
			if (text.IndexOf('.') > 0)
			{
				text = text.TrimEnd('0');
			}
			if (text.Length != 0)
			{
				return text;
			}
			int i = 0;
			while (i < A_0)
			{
				A_1 += "#";
				i++;
			}
			return text;
		}
		return A_1;
	}

	public static int CompareObjectArrays(object[] A_0, object[] A_1)
	{
		return -1;
	}

	/// <summary>
	/// Runs once before first use of the class, so IndexedFormats is filled before FormatIndexed
	/// can read it.
	/// </summary>
	static TextValueConverter()
	{
		TextValueConverter.IndexedFormats = new string[] { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000", "0.00000000", "0.000000000", "0.0000000000" };
	}
}
