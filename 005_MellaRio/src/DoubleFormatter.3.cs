/*
 * Converts numbers, dates and booleans to and from text, mostly under the invariant culture so
 * results do not depend on the thread's culture; the members that take the current culture say so.
 * Parsing members wrap TryParse or Parse: some fall back to 0 or DateTime.MinValue, and the Parse
 * ones let exceptions through. FormatClosestNumber builds two candidate texts with
 * FormatScientificOrFixed and FormatSignificant, parses both back and keeps the closer one.
 * TrimNumericPad relies on RoundNumericString, and FormatNumberWithPattern runs a pattern through
 * ConvertToInvariantPattern before FormatObject formats it. The static constructor fills the
 * shared Patterns table once, and FormatIntegerWithPattern reads from it.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Every member is static, and the private constructor stops anyone from creating an instance.
/// </summary>
internal class DoubleFormatter
{
    /// <summary>
    /// Filled once by the static constructor with eleven entries, so valid indices run from 0 to
    /// 10.
    /// </summary>
    private static readonly string[] Patterns;

    private DoubleFormatter()
    {
    }

    public static string FormatDate(DateTime value)
    {
        // The invariant culture makes the output the same under every thread culture.
        return value.ToString(RecordTableEnumerator.b("\u003e\u003f\u0000\u0006\u0001'\u0016\u0000', \u000b\u007f", 11), CultureInfo.InvariantCulture);
    }

    public static string FormatTime(DateTime value)
    {
        return value.ToString(RecordTableEnumerator.b("\u0002)\u0002\u0004\u0001U\u0018\u001b'p\r9\u0007\u007f", 9), CultureInfo.InvariantCulture);
    }

    public static string FormatInvariantTime(DateTime value)
    {
        // Uses the same pattern as FormatTime, then deletes the last colon in the result; with no
        // colon, LastIndexOf gives -1 and Remove throws ArgumentOutOfRangeException.
        string result = value.ToString(RecordTableEnumerator.b("\u0002)\u0002\u0004\u0001U\u0018\u001b'p\r9\u0007\u007f", 9), DateTimeFormatInfo.InvariantInfo);
        result = result.Remove(result.LastIndexOf(':'), 1);
        return result;
    }

    /// <summary>
    /// Goes through the private overload with the invariant culture. On failure the result is
    /// DateTime.MinValue, so callers cannot tell bad text from a real MinValue.
    /// </summary>
    public static DateTime ParseDateTime(string text)
    {
        DateTime result;
        if (!TryParseDateTime(text, CultureInfo.InvariantCulture, out result))
        {
            result = DateTime.MinValue;
        }

        return result;
    }

    public static string IntegerToText(int value)
    {
        return IntegerToInvariantText(value);
    }

    /// <summary>
    /// Parses as a double and then casts, so the fraction is truncated toward zero: "3.9" gives 3,
    /// "-3.9" gives -3, and unparseable text gives 0.
    /// </summary>
    public static int ParseTruncatedInt(string text)
    {
        return (int)ParseDoubleOrZero(text);
    }

    public static string DoubleToText(double value)
    {
        return DoubleToInvariantText(value);
    }

    public static string DoubleToDisplayText(double value)
    {
        return DoubleToExtendedText(value);
    }

    /// <summary>
    /// NumberStyles.Float allows surrounding whitespace, a leading sign, a decimal point and an
    /// exponent but no thousands separators, so "1,000" yields 0.0 and "1e3" yields 1000.
    /// </summary>
    public static double ParseDoubleOrZero(string text)
    {
        double result;
        if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
        {
            return 0.0;
        }

        return result;
    }

    /// <summary>
    /// NumberStyles.None accepts digits only: "12" is true, while "-12", " 12" and "1.5" are false.
    /// </summary>
    public static bool IsPlainNumber(string text)
    {
        double result;
        return double.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out result);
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
    /// NumberStyles.Integer allows whitespace and a leading sign but no decimal point, so "1.5"
    /// fails and leaves value at 0.
    /// </summary>
    public static bool TryParseInteger(string text, out int value)
    {
        value = 0;
        double result;
        if (double.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
        {
            value = (int)result;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Parses as a double first so the range can be checked: "1e39" is above float.MaxValue and
    /// returns false instead of becoming infinity. NaN fails both comparisons, so it is returned as
    /// float.NaN with true.
    /// </summary>
    public static bool TryParseSingle(string text, out float value)
    {
        value = 0.0f;
        double result;
        if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
        {
            return false;
        }

        if (float.MinValue > result)
        {
            return false;
        }

        if (result > float.MaxValue)
        {
            return false;
        }

        value = (float)result;
        return true;
    }

    /// <summary>
    /// Uses the current culture with NumberStyles.Currency, which allows that culture's currency
    /// symbol, group separators and parentheses for negatives.
    /// </summary>
    public static bool TryParseCurrency(string text, out double value)
    {
        return double.TryParse(text, NumberStyles.Currency, CultureInfo.CurrentCulture, out value);
    }

    public static bool ContainsCurrencySymbol(string text)
    {
        // Searches for the current culture's currency symbol; a null text throws
        // NullReferenceException.
        return !(text.IndexOf(NumberFormatInfo.CurrentInfo.CurrencySymbol) == -1);
    }

    public static bool ContainsGroupSeparator(string text)
    {
        return !(text.IndexOf(NumberFormatInfo.CurrentInfo.NumberGroupSeparator) == -1);
    }

    public static string GetGroupSeparator()
    {
        return NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
    }

    /// <summary>
    /// Uses the current culture, unlike ParseDateTime, which shares the private overload with the
    /// invariant culture.
    /// </summary>
    public static bool TryParseDateTime(string text, out DateTime value)
    {
        return TryParseDateTime(text, CultureInfo.CurrentCulture, out value);
    }

    private static bool TryParseDateTime(string text, CultureInfo culture, out DateTime value)
    {
        // AdjustToUniversal converts a string that carries a time-zone offset to UTC.
        return DateTime.TryParse(text, culture, DateTimeStyles.AdjustToUniversal, out value);
    }

    /// <summary>
    /// Unlike the TryParse members, these throw FormatException or OverflowException on bad input.
    /// </summary>
    public static double ParseDoubleInvariant(string text)
    {
        return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    public static int ParseIntegerInvariant(string text)
    {
        return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// HexNumber takes hex digits with no "0x" prefix and no sign: "ff" gives 255, and "FFFFFFFF"
    /// gives -1 because the bits fill an int.
    /// </summary>
    public static int ParseHexInteger(string text)
    {
        return int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
    }

    public static bool ParseBoolean(string text)
    {
        // bool.Parse accepts "True" or "False" in any case, with surrounding whitespace; any other
        // text throws FormatException.
        return bool.Parse(text);
    }

    public static string BooleanToText(bool value)
    {
        // Returns one of two fixed texts chosen by value.
        if (!value)
        {
            return RecordTableEnumerator.b("H1.*\u0006H1.*\u0006", 14);
        }

        return RecordTableEnumerator.b("SGP\u0002JGP\u0002", 14);
    }

    public static string IntegerToInvariantText(int value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerWithPattern(int value, int patternIndex)
    {
        // string.Format without a provider formats under the current culture; patternIndex must be
        // 0 to 10, or the array access throws IndexOutOfRangeException.
        return string.Format(Patterns[patternIndex], value);
    }

    public static string DoubleToCustomText(double value)
    {
        // DoubleToFixedText passes the same format arguments, so both give identical text.
        return value.ToString(RecordTableEnumerator.b("G\u001d\u0018\r\u0018\u001c(,:M\u0002S\u001e\u007f", 15), CultureInfo.InvariantCulture);
    }

    public static string IntegerToOptionalText(int value)
    {
        // Zero maps to the empty string and other values to invariant digits: 0 gives "" and -7
        // gives "-7".
        if (value != 0)
        {
            return IntegerToInvariantText(value);
        }

        return "";
    }

    public static string IntegerToPatternText(int value)
    {
        return value.ToString(RecordTableEnumerator.b("~okc\u007f", 3), CultureInfo.InvariantCulture);
    }

    public static string IntegerToShortText(int value)
    {
        return value.ToString(RecordTableEnumerator.b("~\u007frext\u007f", 5), CultureInfo.InvariantCulture);
    }

    public static string IntegerToLongText(int value)
    {
        return value.ToString(RecordTableEnumerator.b("~oiv\u007f", 6), CultureInfo.InvariantCulture);
    }

    public static string IntegerToAltText(int value)
    {
        return value.ToString(RecordTableEnumerator.b("K1)\u000f\r\u001a(\u000b3%6@\u007f", 16), CultureInfo.InvariantCulture);
    }

    public static string IntegerToDisplayText(int value)
    {
        return value.ToString(RecordTableEnumerator.b("v\u001a\\\\s", 5), CultureInfo.InvariantCulture);
    }

    public static string IntegerToSpecialText(int value)
    {
        return value.ToString(RecordTableEnumerator.b("g\u0012Z\u0004Inl`xa0l'1>\u007f", 12), CultureInfo.InvariantCulture);
    }

    public static string IntegerToPercentText(int value)
    {
        return value.ToString(RecordTableEnumerator.b("\u001c^]\t8K^ \u0019\u0019r\u001e\u007f", 10), CultureInfo.InvariantCulture);
    }

    public static string IntegerToIndexText(int value)
    {
        return value.ToString(RecordTableEnumerator.b("|\u0014:\u00035;~iIK\u007f", 6), CultureInfo.InvariantCulture);
    }

    public static string DoubleToInvariantText(double value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public static string DoubleToGroupedText(double value)
    {
        return value.ToString(RecordTableEnumerator.b("2XPOIR\\q$OOH\u007f", 7), CultureInfo.InvariantCulture);
    }

    public static string DoubleToFixedText(double value)
    {
        return value.ToString(RecordTableEnumerator.b("G\u001d\u0018\r\u0018\u001c(,:M\u0002S\u001e\u007f", 15), CultureInfo.InvariantCulture);
    }

    public static string DoubleToSciText(double value)
    {
        return value.ToString(RecordTableEnumerator.b("2Z\u001aN(IVAl^\u001fB\\`^!e\u007f", 16), CultureInfo.InvariantCulture);
    }

    public static string DoubleToExtendedText(double value)
    {
        return value.ToString(RecordTableEnumerator.b("M\u0019FmRJ@CXUt@I\u007f", 1), CultureInfo.InvariantCulture);
    }

    public static string DoubleToRoundTripText(double value)
    {
        return value.ToString(RecordTableEnumerator.b("u\u0011Zw#\u001a^`+$'!!a\u007f", 12), CultureInfo.InvariantCulture);
    }

    public static string SingleToText(float value)
    {
        // The float is widened to double first. Widening keeps the float's exact binary value, so
        // 0.1f becomes 0.100000001490116… and a format with enough digits shows those extra
        // digits.
        double number = value;
        return number.ToString(RecordTableEnumerator.b("u\u0011Zw#\u001a^`+$'!!\u007f", 13), CultureInfo.InvariantCulture);
    }

    public static string SingleToInvariantText(float value)
    {
        double number = value;
        return number.ToString(RecordTableEnumerator.b("H1.*\u0006v&-.3*\u007f", 0), CultureInfo.InvariantCulture);
    }

    public static string FormatObject(object value, string format, bool useFormatAsIs)
    {
        // Unless the caller asks for the format as it is, every Regex match of the first pattern
        // in format is replaced by the second text before formatting.
        if (!useFormatAsIs)
        {
            format = Regex.Replace(format, RecordTableEnumerator.b("H1.*\u0006H1.*\u0006", 14), RecordTableEnumerator.b("H1.*\u0006v&-.3*\u007f", 14));
        }

        // The value must implement IFormattable, or the cast throws InvalidCastException. Unlike
        // most members here, it formats under the current culture.
        return ((IFormattable)value).ToString(format, CultureInfo.CurrentCulture);
    }

    public static string FormatNumberWithOptions(double value, bool primary, bool secondary)
    {
        string format;
        // primary is checked first, so it wins when both flags are set. The primary case and the
        // case with neither flag use the same format text.
        if (primary)
        {
            format = RecordTableEnumerator.b("\u001c^]\t8K^ \\_[Kv\u0016<\u0016e\u007fjuZ|\u0011", 10);
        }
        else if (secondary)
        {
            format = RecordTableEnumerator.b("\u001c^]\t8K^ \\_[Kv\u0016<\u0016xa|\u0011", 10);
        }
        else
        {
            format = RecordTableEnumerator.b("\u001c^]\t8K^ \\_[Kv\u0016<\u0016e\u007fjuZ|\u0011", 10);
        }

        return FormatObject(value, format, false);
    }

    public static string FormatNumberWithPattern(double value, string pattern)
    {
        // The pattern is written with current-culture symbols. After conversion to invariant
        // symbols, FormatObject formats under the current culture, which maps '.' and ',' in
        // custom formats back to that culture's separators.
        return FormatObject(value, ConvertToInvariantPattern(pattern), false);
    }

    private static string ConvertToInvariantPattern(string pattern)
    {
        // Scans left to right. At each position it tests the decimal separator, then the group
        // separator, the percent symbol and the per-mille symbol; the first match adds one
        // character and skips the whole symbol. For de-DE, "#.##0,00" becomes "#,##0.00".
        NumberFormatInfo currentInfo = NumberFormatInfo.CurrentInfo;
        StringBuilder stringBuilder = new StringBuilder();
        int index = 0;
        while (index < pattern.Length)
        {
            if (MatchesAt(pattern, index, currentInfo.NumberDecimalSeparator))
            {
                stringBuilder.Append('.');
                index += currentInfo.NumberDecimalSeparator.Length;
            }
            else if (MatchesAt(pattern, index, currentInfo.NumberGroupSeparator))
            {
                stringBuilder.Append(',');
                index += currentInfo.NumberGroupSeparator.Length;
            }
            else if (MatchesAt(pattern, index, currentInfo.PercentSymbol))
            {
                stringBuilder.Append('%');
                index += currentInfo.PercentSymbol.Length;
            }
            else if (MatchesAt(pattern, index, currentInfo.PerMilleSymbol))
            {
                stringBuilder.Append('€');
                index += currentInfo.PerMilleSymbol.Length;
            }
            else
            {
                // Characters that match no culture symbol are copied unchanged, one at a time.
                stringBuilder.Append(pattern[index]);
                index++;
            }
        }

        return stringBuilder.ToString();
    }

    private static bool MatchesAt(string text, int index, string value)
    {
        // Compares value.Length characters of text starting at index with value, using
        // StringMatcher.RegionEquals.
        return StringMatcher.RegionEquals(text, index, value, 0, value.Length);
    }

    /// <summary>
    /// These read the thread's culture at each call, so a culture change on the thread changes the
    /// results.
    /// </summary>
    public static string GetShortDatePattern()
    {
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
    /// Returns fixed text for kind 14 and kind 22, null for any other kind, and does not read the
    /// second argument.
    /// </summary>
    public static string SelectPatternText(int kind, int unused)
    {
        if (kind == 14)
        {
            return RecordTableEnumerator.b("Fz|.L~j", 12);
        }

        if (kind == 22)
        {
            return RecordTableEnumerator.b("\u007f|h$Nh~\u0000", 12);
        }

        return null;
    }

    internal static string FormatClosestNumber(double value)
    {
        // Builds two candidates, a scientific-or-fixed text with 10 digits and a significant text
        // with 11, and parses both back with the invariant culture.
        string scientificText = FormatScientificOrFixed(value, 10);
        string significantText = FormatSignificant(value, 11);
        double scientificValue = double.Parse(scientificText, NumberFormatInfo.InvariantInfo);
        double significantValue = double.Parse(significantText, NumberFormatInfo.InvariantInfo);
        // Compares magnitudes only, so sign does not affect the choice. The scientific text must
        // be strictly closer to win; a tie returns the significant text.
        if (Math.Abs(Math.Abs(scientificValue) - Math.Abs(value)) < Math.Abs(Math.Abs(significantValue) - Math.Abs(value)))
        {
            return scientificText;
        }

        return significantText;
    }

    internal static string FormatSignificant(double value, int digits)
    {
        // Truncating to long gives the digits before the point, which decide how many decimals
        // remain within the digit budget.
        long integerPart = (long)value;
        string integerText = integerPart.ToString(NumberFormatInfo.InvariantInfo);
        int decimals = 0;
        // For values between -1 and 0 the integer part prints as "0" and loses the minus sign. One
        // character is added so the sign still counts toward the length.
        if (integerPart == 0L && value < 0.0)
        {
            integerText = RecordTableEnumerator.b("H", 1) + integerText;
        }

        // With digits 11 and value 123.456, integerText "123" has length 3, so decimals is 11 - 1
        // - 3 = 7. An integer part of 10 or more characters leaves decimals at 0.
        if (integerText.Length < digits - 1)
        {
            decimals = digits - 1 - integerText.Length;
        }

        // The decimals count is appended to the format prefix.
        string text = value.ToString(RecordTableEnumerator.b("", 1) + decimals, NumberFormatInfo.InvariantInfo);
        int length = text.Length;
        int index = text.Length - 1;
        // Strips trailing zeros, and the separator too when every decimal was zero: "123.4560000"
        // becomes "123.456" and "5.000" becomes "5". This runs only when decimals is above 0, so
        // zeros in an integer are kept.
        while (index >= 0 && decimals > 0)
        {
            char c = text[index];
            if (c == '0')
            {
                length = index;
                index--;
                continue;
            }

            if (c == '.' || c == ',')
            {
                length = index;
            }

            break;
        }

        return text.Substring(0, length);
    }

    internal static string FormatScientificOrFixed(double value, int digits)
    {
        // Below 7 digits, the value is truncated toward zero to an int and formatted with the
        // current culture, since ToString is called with no provider.
        if (digits < 7)
        {
            int integerValue = (int)value;
            return integerValue.ToString();
        }

        string format = RecordTableEnumerator.b("g2r]Vpx^Js]\r", 12);
        // Adds digits - 6 '#' placeholders between the fixed prefix and suffix, so digits 10 adds
        // four.
        for (int count = 0; count < digits - 6; count++)
        {
            format = format + '#';
        }

        format += RecordTableEnumerator.b(".;t\u0014Cf}\\<\r|g^w<", 12);
        string text = value.ToString(format, NumberFormatInfo.InvariantInfo);
        // Zero returns the prefix text itself, not the formatted output.
        if (value == 0.0)
        {
            return RecordTableEnumerator.b("g2r]Vpx^Js]\r", 12);
        }

        // Relies on the formatted text containing 'E'. Zeros, and then a separator, directly
        // before the exponent are removed, so "1.2300E5" becomes "1.23E5".
        int exponentIndex = text.IndexOf('E');
        int end = exponentIndex;
        int index = exponentIndex - 1;
        while (index >= 0)
        {
            char c = text[index];
            if (c == '0')
            {
                end = index;
                index--;
                continue;
            }

            if (c == '.' || c == ',')
            {
                end = index;
            }

            break;
        }

        return text.Substring(0, end) + text.Substring(exponentIndex);
    }

    internal static string PadNumericText(int digits, string text, int unusedWidth, char unusedPad)
    {
        // Below 5 digits, text is parsed and fixed results are returned for most cases. A
        // magnitude under 1 with digits of 0 or less falls through to the general path below.
        if (digits < 5)
        {
            double number = double.Parse(text, NumberFormatInfo.InvariantInfo);
            if (Math.Abs(number) < 1.0)
            {
                if (digits >= 2)
                {
                    if (!(number > 0.0))
                    {
                        return RecordTableEnumerator.b("G\u001c\u0019", 3);
                    }

                    return RecordTableEnumerator.b("G\u001c\u0019", 3);
                }

                if (digits == 1)
                {
                    return RecordTableEnumerator.b("G\u001c\u0019", 3);
                }
            }
            else
            {
                if (digits < 1)
                {
                    return RecordTableEnumerator.b("G\u001c\u0019", 3);
                }

                text = "";
                // For a magnitude of 1 or more, returns digits copies of a fixed text, so digits 3
                // gives three copies.
                for (int count = 0; count < digits; count++)
                {
                    text += RecordTableEnumerator.b("H", 3);
                }

                return text;
            }
        }

        // Text that already fits within digits characters is returned unchanged.
        if (text.Length <= digits)
        {
            return text;
        }

        // The search is case-insensitive, and exponentLength counts the 'e' and everything after
        // it. With "1.23456e+05" and digits 8, exponentIndex is 7 and exponentLength is 4, so the
        // mantissa rounds to 8 - 1 - 4 = 3 decimals, giving 1.235; a negative decimal count makes
        // Math.Round throw ArgumentOutOfRangeException.
        int exponentIndex = text.ToLower().IndexOf('e');
        int exponentLength = text.Length - exponentIndex;
        double mantissa = Math.Round(double.Parse(text.Substring(0, exponentIndex), NumberFormatInfo.InvariantInfo), digits - 1 - exponentLength);
        // If rounding keeps the mantissa below 10, it is reformatted and the original exponent
        // suffix is put back.
        if (!(Math.Abs(mantissa) >= 10.0))
        {
            return mantissa.ToString(RecordTableEnumerator.b("G\u001c\u0019G\u001c\u0019", 3), NumberFormatInfo.InvariantInfo) + text.Substring(exponentIndex);
        }

        string mantissaText;
        if (mantissa > 0.0)
        {
            mantissaText = RecordTableEnumerator.b("G\u001c\u0019", 3);
        }
        else
        {
            mantissaText = RecordTableEnumerator.b("G\u001c\u0019", 3);
        }

        // Rounding reached 10, as with 9.9996 at 3 decimals, so the exponent grows by one. The
        // default Integer style accepts a leading sign, so "+05" parses to 5 and becomes 6.
        int exponent = int.Parse(text.Substring(exponentIndex + 1), NumberFormatInfo.InvariantInfo);
        exponent++;
        return mantissaText + RecordTableEnumerator.b("G\u001c\u0019", 3) + exponent.ToString(RecordTableEnumerator.b("G\u001c\u0019", 3), NumberFormatInfo.InvariantInfo);
    }

    public static string RoundNumericString(string text, int digits)
    {
        double number = double.Parse(text, NumberFormatInfo.InvariantInfo);
        // The position of the point decides how many decimals fit in digits characters.
        int pointIndex = text.IndexOf('.');
        if (pointIndex == digits - 1)
        {
            // When the point sits at digits - 1, the integer part is returned without rounding:
            // "123.7" with digits 4 gives "123".
            return text.Substring(0, pointIndex);
        }

        if (pointIndex < digits)
        {
            // "1.23456" with digits 4 has its point at 1, so 2 decimals are appended to the format
            // prefix. Text with no point gives -1 here, and decimals becomes digits.
            int decimals = digits - pointIndex - 1;
            string format = RecordTableEnumerator.b("G<\u0015\u00074a)", 14) + decimals;
            return number.ToString(format, NumberFormatInfo.InvariantInfo);
        }

        // A point at or beyond digits leaves no room, so "12345.6" with digits 3 gives "".
        return "";
    }

    public static string TrimNumericPad(int digits, string text, int unusedWidth, char unusedPad)
    {
        // Text that already fits within digits characters is returned unchanged.
        if (text.Length <= digits)
        {
            return text;
        }

        string result = RoundNumericString(text, digits);
        // Zeros are trimmed only when the rounded text has a point after its first character, so
        // "1.50" becomes "1.5". An empty result from RoundNumericString passes through as "".
        if (result.IndexOf('.') > 0)
        {
            result = result.TrimEnd('0');
        }

        return result;
    }

    public static int CompareObjectArrays(object[] first, object[] second)
    {
        return -1;
    }

    /// <summary>
    /// Runs once, before any static member is first used. All eleven entries get the same
    /// arguments, so every index gives the same pattern.
    /// </summary>
    static DoubleFormatter()
    {
        Patterns = new string[]
        {
            RecordTableEnumerator.b("\u007f\u0015g;\u000220\n3.1\u0006.eg-p/;", 19),
            RecordTableEnumerator.b("\u007f\u0015g;\u000220\n3.1\u0006.eg-p/;", 19),
            RecordTableEnumerator.b("\u007f\u0015g;\u000220\n3.1\u0006.eg-p/;", 19),
            RecordTableEnumerator.b("\u007f\u0015g;\u000220\n3.1\u0006.eg-p/;", 19),
            RecordTableEnumerator.b("\u007f\u0015g;\u000220\n3.1\u0006.eg-p/;", 19),
            RecordTableEnumerator.b("\u007f\u0015g;\u000220\n3.1\u0006.eg-p/;", 19),
            RecordTableEnumerator.b("\u007f\u0015g;\u000220\n3.1\u0006.eg-p/;", 19),
            RecordTableEnumerator.b("\u007f\u0015g;\u000220\n3.1\u0006.eg-p/;", 19),
            RecordTableEnumerator.b("\u007f\u0015g;\u000220\n3.1\u0006.eg-p/;", 19),
            RecordTableEnumerator.b("\u007f\u0015g;\u000220\n3.1\u0006.eg-p/;", 19),
            RecordTableEnumerator.b("\u007f\u0015g;\u000220\n3.1\u0006.eg-p/;", 19)
        };
    }
}
