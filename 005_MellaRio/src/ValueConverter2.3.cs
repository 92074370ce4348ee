/*
 * Converts between strings, byte arrays, numbers and spreadsheet day serials. Text helpers treat a
 * string as single-byte when every UTF-16 code unit is at most U+00FF, and size or encode it on
 * that basis. Two character scanners decide whether text is a plain number under the culture's
 * separators, and ParseCellValue chains one of them with currency-sign stripping and a regex-gated
 * DateTime.Parse to turn cell text into a double. DateToSerial and SerialToDate map dates to and
 * from serial day counts for the 1900 and 1904 systems, and MergeIntegerLists unions or intersects
 * int lists; every method is static and keeps no state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

using Record = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

internal partial class ValueConverter2
{
    /// <summary>
    /// Returns one unit per character plus one when the text is single-byte, and two per character
    /// plus one otherwise, so "abc" gives 4 and "a中" gives 5; null gives 0.
    /// </summary>
    internal static int GetTextLength(string text)
    {
        if (text == null)
        {
            return 0;
        }
        if (IsSingleByteText(text))
        {
            return text.Length + 1;
        }
        return text.Length * 2 + 1;
    }

    internal static bool IsSingleByteText(string text)
    {
        if (text == null || text == "")
        {
            return true;
        }
        // Encoding.Unicode is UTF-16 little-endian, so each odd index holds a code unit's high
        // byte, and a nonzero high byte means a character above U+00FF.
        byte[] array = Encoding.Unicode.GetBytes(text);
        for (int i = 0; i < array.Length / 2; i++)
        {
            if (array[2 * i + 1] != 0)
            {
                return false;
            }
        }
        return true;
    }

    internal static byte[] ToLatin1Bytes(string text)
    {
        if (text == null || text == "")
        {
            return null;
        }
        // If any character is above U+00FF, the full UTF-16 bytes are returned unchanged.
        // Otherwise only the low bytes are kept, giving one byte per character; null or empty text
        // yields null.
        byte[] array = Encoding.Unicode.GetBytes(text);
        bool singleByte = true;
        for (int i = 0; i < array.Length / 2; i++)
        {
            if (array[2 * i + 1] != 0)
            {
                singleByte = false;
            }
        }
        if (!singleByte)
        {
            return array;
        }
        byte[] result = new byte[array.Length / 2];
        for (int i = 0; i < array.Length / 2; i++)
        {
            result[i] = array[2 * i];
        }
        return result;
    }

    /// <summary>
    /// The culture is read again on each call, so separators follow whatever the current thread is
    /// set to at that moment.
    /// </summary>
    internal static CultureInfo GetCurrentCulture()
    {
        return Thread.CurrentThread.CurrentCulture;
    }

    /// <summary>
    /// Accepts trimmed text made of digits, at most one decimal separator, a sign only at index 0,
    /// group separators anywhere, and one uppercase 'E' that must be followed by a sign. At least
    /// one digit is required, so "+," is rejected.
    /// </summary>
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
        int exponentSignCount = 0;
        bool hasDigit = false;
        char decimalSeparator = GetCurrentCulture().NumberFormat.NumberDecimalSeparator[0];
        char groupSeparator = GetCurrentCulture().NumberFormat.NumberGroupSeparator[0];
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c >= '0' && c <= '9')
            {
                hasDigit = true;
                continue;
            }
            if (c == decimalSeparator)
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
            if (c == 'E')
            {
                // The check i > Length - 3 makes sure a sign and at least one more character
                // follow 'E'. For "1E+5", 'E' sits at index 1, which is not past 1, so it passes;
                // i++ then skips the sign.
                if (text.Length == 1 || i == 0 || i > text.Length - 3)
                {
                    return false;
                }
                if (text[i + 1] != '+' && text[i + 1] != '-')
                {
                    return false;
                }
                exponentSignCount++;
                if (exponentSignCount > 1)
                {
                    return false;
                }
                i++;
                continue;
            }
            if (c != groupSeparator)
            {
                return false;
            }
        }
        return hasDigit;
    }

    public static double DateToSerial(DateTime date, bool is1904)
    {
        if (is1904)
        {
            // Negative differences return -1.0 as an out-of-range marker in both branches.
            double days = (date - spr928.yia).TotalDays;
            if (days < 0.0)
            {
                return -1.0;
            }
            return days;
        }
        // Dates after spr928.yhz are measured from spr928.yib, and dates on or before it from
        // spr928.yic. The exact 1 March 1900 then gets one extra day.
        TimeSpan timeSpan = date - spr928.yhz;
        if (timeSpan.TotalDays > 0.0)
        {
            timeSpan = date - spr928.yib;
        }
        else
        {
            timeSpan = date - spr928.yic;
        }
        if (timeSpan.TotalDays < 0.0)
        {
            return -1.0;
        }
        double serial = timeSpan.TotalDays;
        if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
        {
            serial += 1.0;
        }
        return serial;
    }

    internal static bool MatchesCellPattern(string text)
    {
        Match match = Regex.Match(text, Record.b("", 8));
        return match.Success;
    }

    public static DateTime SerialToDate(double serial, bool is1904)
    {
        // DateTime.FromOADate throws for values past its range, so anything above this bound
        // returns DateTime.MaxValue.
        if (serial > 2958465.99)
        {
            return DateTime.MaxValue;
        }
        if (is1904)
        {
            serial += 1462.0;
        }
        // Serials below 60 are shifted up one before the OLE date conversion, whose day 0 is 30
        // December 1899. Serial 1 becomes 2, which is 1 January 1900; a 1904 serial of 0 becomes
        // 1462, which is 1 January 1904.
        if (serial < 60.0)
        {
            serial += 1.0;
        }
        return DateTime.FromOADate(serial);
    }

    /// <summary>
    /// Despite the name, this scans for numeric text. It accepts '.' as well as the decimal
    /// separator from spr4877.akla(), 'E' or 'e' followed by a digit or by a sign and a digit, and
    /// a sign only at index 0.
    /// </summary>
    public static bool IsDateText(string text)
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
        char decimalSeparator = spr4877.akla().NumberFormat.NumberDecimalSeparator[0];
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c >= '0' && c <= '9')
            {
                hasDigit = true;
                continue;
            }
            if (c == decimalSeparator || c == '.')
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
            // A group separator, taken from CultureInfo.CurrentCulture, is allowed only before any
            // decimal point and must be followed by three digits, which are then skipped.
            // "1,234.5" passes and "1,23" fails. Skipped digits do not set hasDigit, so ",123"
            // fails.
            if (decimalCount != 0 || c != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
            {
                return false;
            }
            if (i + 3 >= text.Length)
            {
                return false;
            }
            for (int g = 0; g < 3; g++)
            {
                if (!char.IsDigit(text[i + 1 + g]))
                {
                    return false;
                }
            }
            i += 3;
        }
        return hasDigit;
    }

    internal static bool MatchesCurrencyPattern(string text)
    {
        string pattern = Record.b("", 9);
        return Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase);
    }

    internal static object ParseCellValue(string text)
    {
        // Plain numeric text is returned as a boxed double straight away.
        if (IsDateText(text))
        {
            return double.Parse(text);
        }
        string value = null;
        char c = text[0];
        // One leading '$', '€' or fullwidth pound or yen sign, or a trailing '€', is stripped and
        // the remainder is tested again as a number.
        if (c == '$' || c == '€' || c == '\uFFE1' || c == '\uFFE5')
        {
            value = text.Substring(1);
        }
        else if (text[text.Length - 1] == '€')
        {
            value = text.Substring(0, text.Length - 1);
        }
        if (value != null && IsDateText(value))
        {
            return double.Parse(value);
        }
        // DateTime.Parse is attempted only when the text matches this pattern case-insensitively.
        // A parse failure, like a non-match, returns null rather than throwing.
        string pattern = Record.b("", 3);
        if (!Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase))
        {
            return null;
        }
        try
        {
            return DateTime.Parse(text).ToOADate();
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// When intersect is true, an item is added once for each equal element in second, so [1,1]
    /// with [1,1] gives four 1s. Otherwise first is copied whole and items of second missing from
    /// first are appended, keeping their repeats, so [1] with [2,2] gives [1,2,2].
    /// </summary>
    internal static List<int> MergeIntegerLists(List<int> first, List<int> second, bool intersect)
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
