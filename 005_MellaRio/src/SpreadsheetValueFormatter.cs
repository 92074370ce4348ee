/*
 * Converts numbers, dates and booleans to and from text for spreadsheet cells through static
 * helpers on a class that cannot be instantiated. Most parse helpers choose invariant or current
 * culture and return zero, DateTime.MinValue or false on bad input, while the Parse*Invariant, hex
 * and boolean helpers let the framework's parse exceptions propagate. Custom number formats go
 * through NormalizeNumberFormat, which maps current-culture symbols to invariant format
 * characters, and then through FormatFormattable under the current culture. FormatRoundedValue
 * renders a double two ways, through FormatWithDigits and FormatWithPrecision, and keeps the
 * rendering that parses back closer to the input. The only shared state is the IndexedFormats
 * table, filled once by the static constructor.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

internal class SpreadsheetValueFormatter
{
    /// <summary>
    /// Composite format templates looked up by FormatIntegerTemplate; the table has eleven entries,
    /// so valid indices are 0 to 10 and any other index throws IndexOutOfRangeException.
    /// </summary>
    private static readonly string[] IndexedFormats;

    static SpreadsheetValueFormatter()
    {
        // The static constructor runs before any static member is first used, so the table is
        // always filled by the time FormatIntegerTemplate reads it.
        IndexedFormats = new string[] { "", "", "", "", "", "", "", "", "", "", "" };
    }

    /// <summary>
    /// The private constructor blocks instances; every member is static.
    /// </summary>
    private SpreadsheetValueFormatter()
    {
    }

    public static string FormatDate(DateTime value)
    {
        return value.ToString("", CultureInfo.InvariantCulture);
    }

    public static string FormatDateTime(DateTime value)
    {
        return value.ToString("", CultureInfo.InvariantCulture);
    }

    public static string FormatTimeStripColon(DateTime value)
    {
        string text;
        text = value.ToString("", DateTimeFormatInfo.InvariantInfo);
        // Only the last colon is removed and any earlier colons stay in the text.
        text = text.Remove(text.LastIndexOf(':'), 1);
        return text;
    }

    /// <summary>
    /// Parses with invariant culture and AdjustToUniversal; a failed parse returns
    /// DateTime.MinValue, so callers cannot tell a failure from a genuine MinValue input.
    /// </summary>
    public static DateTime ParseDateTime(string text)
    {
        DateTime value;
        if (!TryParseDateTime(text, CultureInfo.InvariantCulture, out value))
        {
            value = DateTime.MinValue;
        }
        return value;
    }

    public static string FormatIntegerText(int value)
    {
        return FormatIntegerInvariant(value);
    }

    /// <summary>
    /// Goes through ParseDouble, so fractional text is accepted and truncated toward zero: "3.9"
    /// gives 3, "-3.9" gives -3, and unparsable text gives 0.
    /// </summary>
    public static int ParseInteger(string text)
    {
        return (int)ParseDouble(text);
    }

    public static string FormatDouble(double value)
    {
        return FormatDoubleInvariant(value);
    }

    /// <summary>
    /// Only delegates to FormatDoublePattern10; no serial-date conversion happens here.
    /// </summary>
    public static string FormatNumberAsDate(double value)
    {
        return FormatDoublePattern10(value);
    }

    public static double ParseDouble(string text)
    {
        double result;
        if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
        {
            return 0.0;
        }
        return result;
    }

    /// <summary>
    /// NumberStyles.None allows digits only, so "123" is true but "-1", " 1" and "1.5" are false.
    /// </summary>
    public static bool IsNumericString(string text)
    {
        double num;
        return double.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out num);
    }

    private static bool TryParseDouble(string text, CultureInfo culture, out double value)
    {
        return double.TryParse(text, NumberStyles.Float, culture, out value);
    }

    public static bool TryParseDoubleInvariant(string text, out double value)
    {
        return TryParseDouble(text, CultureInfo.InvariantCulture, out value);
    }

    public static bool TryParseDoubleCurrent(string text, out double value)
    {
        return TryParseDouble(text, CultureInfo.CurrentCulture, out value);
    }

    /// <summary>
    /// NumberStyles.Integer allows surrounding whitespace and a leading sign but no decimal point,
    /// so "1.5" fails; value is left at 0 on failure.
    /// </summary>
    public static bool TryParseInteger(string text, out int value)
    {
        value = 0;
        double num;
        if (double.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out num))
        {
            value = (int)num;
            return true;
        }
        return false;
    }

    public static bool TryParseFloat(string text, out float value)
    {
        double parsed;
        value = 0f;
        if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
        {
            return false;
        }
        // Both range checks reject values outside float's range before narrowing, so "1e39" and
        // infinities return false instead of becoming float infinity; NaN fails neither comparison
        // and passes through as float NaN.
        if (float.MinValue > parsed)
        {
            return false;
        }
        if (parsed > float.MaxValue)
        {
            return false;
        }
        value = (float)parsed;
        return true;
    }

    public static bool TryParseCurrencyDouble(string text, out double value)
    {
        // Currency style in the current culture accepts that culture's currency symbol, group
        // separators and parenthesised negatives.
        return double.TryParse(text, NumberStyles.Currency, CultureInfo.CurrentCulture, out value);
    }

    public static bool ContainsCurrencySymbol(string text)
    {
        // string.IndexOf(string) compares with the current culture's rules, the same culture the
        // symbol is taken from.
        return text.IndexOf(NumberFormatInfo.CurrentInfo.CurrencySymbol) != -1;
    }

    public static bool ContainsGroupSeparator(string text)
    {
        return text.IndexOf(NumberFormatInfo.CurrentInfo.NumberGroupSeparator) != -1;
    }

    public static string GetGroupSeparator()
    {
        return NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
    }

    public static bool TryParseDateTimeCurrent(string text, out DateTime value)
    {
        return TryParseDateTime(text, CultureInfo.CurrentCulture, out value);
    }

    private static bool TryParseDateTime(string text, CultureInfo culture, out DateTime value)
    {
        // AdjustToUniversal converts times that carry an offset or zone designator to UTC.
        return DateTime.TryParse(text, culture, DateTimeStyles.AdjustToUniversal, out value);
    }

    /// <summary>
    /// Unlike ParseDouble, failures surface as FormatException or OverflowException, and null text
    /// as ArgumentNullException.
    /// </summary>
    public static double ParseDoubleInvariant(string text)
    {
        return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    public static int ParseIntegerInvariant(string text)
    {
        return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    public static int ParseHexInteger(string text)
    {
        // HexNumber accepts hex digits without a "0x" prefix; "FF" gives 255 and "FFFFFFFF" gives
        // -1 because the bits are read as a signed int.
        return int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
    }

    public static bool ParseBoolean(string text)
    {
        // bool.Parse accepts "True" or "False" in any letter case with surrounding whitespace and
        // throws on anything else.
        return bool.Parse(text);
    }

    public static string FormatBooleanText(bool value)
    {
        if (value)
        {
            return "";
        }
        return "";
    }

    public static string FormatIntegerInvariant(int value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerTemplate(int value, int templateIndex)
    {
        // string.Format uses the current culture to render the value into the template at the
        // given index.
        return string.Format(IndexedFormats[templateIndex], value);
    }

    public static string FormatDoubleLongPattern(double value)
    {
        return value.ToString("", CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerOrEmpty(int value)
    {
        // Zero gets its own text instead of "0"; every other value uses the invariant form.
        if (value == 0)
        {
            return "";
        }
        return FormatIntegerInvariant(value);
    }

    public static string FormatIntegerPattern10(int value)
    {
        return value.ToString("", CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerPattern1(int value)
    {
        return value.ToString("", CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerPattern15(int value)
    {
        return value.ToString("", CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerPattern16(int value)
    {
        return value.ToString("", CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerPattern13(int value)
    {
        return value.ToString("", CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerPattern9(int value)
    {
        return value.ToString("", CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerPattern8(int value)
    {
        return value.ToString("", CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerPattern17(int value)
    {
        return value.ToString("", CultureInfo.InvariantCulture);
    }

    public static string FormatDoubleInvariant(double value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public static string FormatDoublePattern0(double value)
    {
        return value.ToString("", CultureInfo.InvariantCulture);
    }

    public static string FormatDoublePatternPadded(double value)
    {
        return value.ToString("", CultureInfo.InvariantCulture);
    }

    public static string FormatDoublePattern17(double value)
    {
        return value.ToString("", CultureInfo.InvariantCulture);
    }

    public static string FormatDoublePattern10(double value)
    {
        return value.ToString("", CultureInfo.InvariantCulture);
    }

    public static string FormatDoublePattern15(double value)
    {
        return value.ToString("", CultureInfo.InvariantCulture);
    }

    public static string FormatFloatPattern18(float value)
    {
        // Widening is exact, so the float's binary value is what gets formatted; 0.1f is
        // 0.100000001490116... as a double, and the pattern decides how many of those digits show.
        double d = (double)value;
        return d.ToString("", CultureInfo.InvariantCulture);
    }

    public static string FormatFloatPattern15(float value)
    {
        double d = (double)value;
        return d.ToString("", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// value must implement IFormattable or the cast throws InvalidCastException; a boxed double
    /// qualifies.
    /// </summary>
    public static string FormatFormattable(object value, string format, bool isRawFormat)
    {
        if (!isRawFormat)
        {
            // The regex replacement runs only for non-raw formats, before the current culture
            // renders the value.
            format = Regex.Replace(format, "", "");
        }
        return ((IFormattable)value).ToString(format, CultureInfo.CurrentCulture);
    }

    public static string FormatDoubleWithOptions(double value, bool firstOption, bool secondOption)
    {
        string text;
        // firstOption takes precedence: secondOption is consulted only when firstOption is false.
        if (firstOption)
        {
            text = "";
        }
        else if (secondOption)
        {
            text = "";
        }
        else
        {
            text = "";
        }
        return FormatFormattable(value, text, false);
    }

    public static string FormatDoubleWithCustomFormat(double value, string format)
    {
        // The format is normalised to invariant specifiers, and rendering under the current
        // culture turns them back into that culture's symbols; with decimal separator "," and
        // group separator ".", "#.##0,00" becomes "#,##0.00".
        return FormatFormattable(value, NormalizeNumberFormat(format), false);
    }

    private static string NormalizeNumberFormat(string format)
    {
        NumberFormatInfo currentInfo = NumberFormatInfo.CurrentInfo;
        StringBuilder builder = new StringBuilder();
        int index = 0;
        // At each position the decimal separator is tested first, then the group separator,
        // percent and per-mille symbols; the first match consumes the whole symbol, otherwise one
        // character is copied. When two symbols share text, the earlier test wins.
        while (index < format.Length)
        {
            if (MatchesAt(format, index, currentInfo.NumberDecimalSeparator))
            {
                builder.Append('.');
                index += currentInfo.NumberDecimalSeparator.Length;
            }
            else if (MatchesAt(format, index, currentInfo.NumberGroupSeparator))
            {
                builder.Append(',');
                index += currentInfo.NumberGroupSeparator.Length;
            }
            else if (MatchesAt(format, index, currentInfo.PercentSymbol))
            {
                builder.Append('%');
                index += currentInfo.PercentSymbol.Length;
            }
            else if (MatchesAt(format, index, currentInfo.PerMilleSymbol))
            {
                builder.Append('€');
                index += currentInfo.PerMilleSymbol.Length;
            }
            else
            {
                builder.Append(format[index]);
                index++;
            }
        }
        return builder.ToString();
    }

    private static bool MatchesAt(string text, int index, string symbol)
    {
        return TextMatcher.RegionMatches(text, index, symbol, 0, symbol.Length);
    }

    public static string GetShortDatePattern()
    {
        // Read from the current thread's culture at call time, so the result follows any later
        // change to that culture.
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

    /// <summary>
    /// Only indices 14 and 22 are recognised; every other index returns null, and the second
    /// parameter is ignored.
    /// </summary>
    public static string GetNamedFormat(int formatIndex, int unused)
    {
        if (formatIndex == 14)
        {
            return "";
        }
        if (formatIndex == 22)
        {
            return "";
        }
        return null;
    }

    internal static string FormatRoundedValue(double value)
    {
        string text = "";
        string byDigits = FormatWithDigits(value, 10);
        string byPrecision = FormatWithPrecision(value, 11);
        double a = double.Parse(byDigits, NumberFormatInfo.InvariantInfo);
        double a2 = double.Parse(byPrecision, NumberFormatInfo.InvariantInfo);
        // Compares magnitudes, so the sign plays no part; FormatWithDigits wins only when strictly
        // closer, and a tie goes to FormatWithPrecision.
        if (Math.Abs(Math.Abs(a) - Math.Abs(value)) < Math.Abs(Math.Abs(a2) - Math.Abs(value)))
        {
            text = byDigits;
        }
        else
        {
            text = byPrecision;
        }
        return text;
    }

    internal static string FormatWithPrecision(double value, int precision)
    {
        // Truncates toward zero to count integer digits; the count sets how many decimals are left
        // within precision.
        long integerPart = (long)value;
        string text = integerPart.ToString(NumberFormatInfo.InvariantInfo);
        int decimals = 0;
        // A value between -1 and 0 truncates to 0L, whose text has no minus sign; this branch
        // adjusts the text only in that case before its length is used.
        if ((long)value == 0L && value < 0.0)
        {
            text = "" + text;
        }
        // For 123.456 at precision 11 the text "123" has length 3, so decimals = 11 - 1 - 3 = 7;
        // an integer part of 10 or more digits leaves decimals at 0.
        if (text.Length < precision - 1)
        {
            decimals = precision - 1 - text.Length;
        }
        string result = value.ToString("" + decimals, NumberFormatInfo.InvariantInfo);
        int length = result.Length;
        // Trimming runs only when decimals > 0: trailing zeros drop, a trailing '.' or ',' drops
        // and ends the loop, and any other character ends it, so "123.4560000" becomes "123.456"
        // and "5.0000000" becomes "5".
        for (int i = result.Length - 1; i >= 0 && decimals > 0; i--)
        {
            char ch = result[i];
            if (ch == '0')
            {
                length = i;
                continue;
            }
            if (ch == '.' || ch == ',')
            {
                length = i;
            }
            break;
        }
        return result.Substring(0, length);
    }

    internal static string FormatWithDigits(double value, int digits)
    {
        // Below 7 digits the value is truncated to an int and rendered with the current culture,
        // with no exponent form.
        if (digits < 7)
        {
            int integerValue = (int)value;
            return integerValue.ToString();
        }
        string format = "";
        // Adds digits - 6 '#' placeholders, so digits 10 gives four.
        for (int i = 0; i < digits - 6; i++)
        {
            format += '#';
        }
        format += "";
        string text = value.ToString(format, NumberFormatInfo.InvariantInfo);
        if (value == 0.0)
        {
            return "";
        }
        int exponentIndex = text.IndexOf('E');
        int end = exponentIndex;
        // Trailing zeros and a separator just before the first 'E' are dropped and the exponent
        // part is kept, so "1.2300E+005" becomes "1.23E+005".
        for (int i = exponentIndex - 1; i >= 0; i--)
        {
            char ch = text[i];
            if (ch == '0')
            {
                end = i;
                continue;
            }
            if (ch == '.' || ch == ',')
            {
                end = i;
            }
            break;
        }
        return text.Substring(0, end) + text.Substring(exponentIndex);
    }

    internal static string FormatScientificText(int digits, string text, int unusedWidth, char unusedChar)
    {
        if (digits < 5)
        {
            double value = double.Parse(text, NumberFormatInfo.InvariantInfo);
            if (Math.Abs(value) < 1.0)
            {
                // A digits value of 0 or less with a magnitude below 1 matches no return here and
                // falls through to the general length check below.
                if (digits < 2)
                {
                    if (digits == 1)
                    {
                        return "";
                    }
                }
                else
                {
                    if (double.Parse(text, NumberFormatInfo.InvariantInfo) > 0.0)
                    {
                        return "";
                    }
                    return "";
                }
            }
            else
            {
                if (digits < 1)
                {
                    return "";
                }
                text = "";
                for (int i = 0; i < digits; i++)
                {
                    text += "";
                }
                return text;
            }
        }
        // Text that already fits within digits characters is returned unchanged.
        if (text.Length <= digits)
        {
            return text;
        }
        int exponentIndex = text.ToLower().IndexOf('e');
        // exponentLength counts the 'e' or 'E' and every character after it; for "1.23456789E+05"
        // with digits 10 it is 4, so the mantissa is rounded to 10 - 1 - 4 = 5 decimals, giving
        // 1.23457.
        int exponentLength = text.Length - exponentIndex;
        // Math.Round accepts only 0 to 15 decimals, so a digits value too small for the exponent
        // part throws ArgumentOutOfRangeException.
        double mantissa = Math.Round(double.Parse(text.Substring(0, exponentIndex), NumberFormatInfo.InvariantInfo), digits - 1 - exponentLength);
        string mantissaText;
        string exponentText;
        // Rounding can carry the mantissa to 10 or more (9.999996 to 5 decimals becomes 10), so
        // the exponent is incremented to keep one leading digit.
        if (Math.Abs(mantissa) >= 10.0)
        {
            if (mantissa > 0.0)
            {
                mantissaText = "";
            }
            else
            {
                mantissaText = "";
            }
            int exponent = int.Parse(text.Substring(exponentIndex + 1), NumberFormatInfo.InvariantInfo);
            exponent++;
            exponentText = "" + exponent.ToString("", NumberFormatInfo.InvariantInfo);
        }
        else
        {
            mantissaText = mantissa.ToString("", NumberFormatInfo.InvariantInfo);
            exponentText = text.Substring(exponentIndex);
        }
        return mantissaText + exponentText;
    }

    public static string RoundDecimalString(string text, int length)
    {
        double num = double.Parse(text, NumberFormatInfo.InvariantInfo);
        int pointIndex = text.IndexOf('.');
        // When the point sits at index length - 1, the integer part is cut off without rounding:
        // "12.7" with length 3 gives "12".
        if (pointIndex == length - 1)
        {
            return text.Substring(0, pointIndex);
        }
        // The remaining length sets the decimals, so "3.14159" with length 4 uses 2; text with no
        // '.' has pointIndex -1, which makes decimals equal to length.
        if (pointIndex < length)
        {
            int decimals = length - pointIndex - 1;
            return num.ToString("" + decimals, NumberFormatInfo.InvariantInfo);
        }
        return "";
    }

    public static string TrimFormattedText(int length, string text, int unusedWidth, char unusedChar)
    {
        // Only text longer than length is changed; shorter or equal text comes back as is.
        if (text.Length <= length)
        {
            return text;
        }
        string rounded = RoundDecimalString(text, length);
        // Trailing zeros are trimmed only when a '.' appears after index 0, so an integer result
        // such as "120" keeps its zeros.
        if (rounded.IndexOf('.') > 0)
        {
            rounded = rounded.TrimEnd(new char[] { '0' });
        }
        return rounded;
    }

    public static int CompareObjectArrays(object[] first, object[] second)
    {
        return -1;
    }
}
