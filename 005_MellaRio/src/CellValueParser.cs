/*
 * Classifies and converts text for spreadsheet cells: it measures whether strings fit in one byte
 * per character, recognises numeric and currency-style text, and converts between DateTime and
 * Excel serial day numbers in the 1900 and 1904 systems. ParseCellValue chains these steps: plain
 * number first, then a number with one currency symbol removed, then a regex-gated date parse to
 * an OLE Automation date. Culture-dependent separators are read from the current thread's culture
 * on each call. A list helper returns either the intersection or the union of two integer lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellValueParser
{
    /// <summary>
    /// Returns 0 for null, length plus one when every character fits in one byte, otherwise two
    /// bytes per character plus one: "abc" gives 4 and "中文" gives 5.
    /// </summary>
    internal static int CalculateLengthCode(string text)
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

    /// <summary>
    /// Encodes as little-endian UTF-16 so each character's high byte sits at the odd index; any
    /// non-zero high byte means a code point above 255.
    /// </summary>
    internal static bool IsSingleByteText(string text)
    {
        if (text == null || text == "")
        {
            return true;
        }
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

    /// <summary>
    /// Returns the full UTF-16 bytes if any character needs two bytes, otherwise only the low byte
    /// of each character, so "ab" yields two bytes. Null or empty input gives null, not an empty
    /// array.
    /// </summary>
    internal static byte[] ToNarrowBytes(string text)
    {
        if (text == null || text == "")
        {
            return null;
        }
        byte[] array = Encoding.Unicode.GetBytes(text);
        bool isNarrow = true;
        for (int i = 0; i < array.Length / 2; i++)
        {
            if (array[2 * i + 1] != 0)
            {
                isNarrow = false;
                break;
            }
        }
        if (!isNarrow)
        {
            return array;
        }
        byte[] array2 = new byte[array.Length / 2];
        for (int j = 0; j < array.Length / 2; j++)
        {
            array2[j] = array[2 * j];
        }
        return array2;
    }

    internal static CultureInfo GetCurrentCulture()
    {
        return Thread.CurrentThread.CurrentCulture;
    }

    internal static bool IsNumberString(string text)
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
        // Only the first character of each culture separator is compared, so multi-character
        // separators are matched by their first character alone.
        char c2 = GetCurrentCulture().NumberFormat.NumberDecimalSeparator[0];
        char c3 = GetCurrentCulture().NumberFormat.NumberGroupSeparator[0];
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c >= '0' && c <= '9')
            {
                hasDigit = true;
                continue;
            }
            if (c == c2)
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
            // Only an uppercase E is accepted. It must not be first, must be followed by a sign
            // and must leave at least one character after that sign, so "1E+5" passes and "1E5"
            // fails.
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
                exponentSignCount++;
                if (exponentSignCount > 1)
                {
                    return false;
                }
                // Skips the exponent sign so the sign branch does not reject it for not being at
                // index 0.
                i++;
                continue;
            }
            if (c != c3)
            {
                return false;
            }
        }
        // Text made only of separators or signs, such as ",", is rejected because no digit was
        // seen.
        return hasDigit;
    }

    public static double ToExcelSerial(DateTime date, bool use1904)
    {
        if (use1904)
        {
            // Days since ExcelDateBounds.zcz. Dates before it return -1.
            double days = (date - ExcelDateBounds.zcz).TotalDays;
            if (days < 0.0)
            {
                return -1.0;
            }
            return days;
        }
        TimeSpan timeSpan = DateTime.MaxValue - date;
        if (timeSpan.TotalDays < 0.0)
        {
            return -1.0;
        }
        // The reference date is chosen by which side of ExcelDateBounds.zcy the date falls on.
        timeSpan = date - ExcelDateBounds.zcy;
        if (timeSpan.TotalDays > 0.0)
        {
            timeSpan = date - ExcelDateBounds.zda;
        }
        else
        {
            timeSpan = date - ExcelDateBounds.zdb;
        }
        if (timeSpan.TotalDays < 0.0)
        {
            return -1.0;
        }
        double result = timeSpan.TotalDays;
        // 1 March 1900 gets one extra day on top of the day count from the chosen reference date.
        if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
        {
            result += 1.0;
        }
        return result;
    }

    internal static bool HasRegexMatch(string text)
    {
        Match match = Regex.Match(text, RecordTableEnumerator.b("", 6));
        return match.Success;
    }

    public static DateTime FromExcelSerial(double serial, bool use1904)
    {
        // Serials above 2958465.99 return DateTime.MaxValue instead of reaching FromOADate.
        if (serial > 2958465.99)
        {
            return DateTime.MaxValue;
        }
        if (use1904)
        {
            // 1462 is the day offset between the 1904 and 1900 date systems, so 0 in 1904 mode
            // becomes 1462 before conversion.
            serial += 1462.0;
        }
        // Serials below 60 are shifted up one day before FromOADate, so serial 1 maps to the OLE
        // date value 2.
        if (serial < 60.0)
        {
            serial += 1.0;
        }
        return DateTime.FromOADate(serial);
    }

    public static bool IsCurrencyText(string text)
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
        char value = CultureHelper.GetCurrentCulture().NumberFormat.NumberDecimalSeparator[0];
        int index = 0;
        while (index < text.Length)
        {
            char current = text[index];
            if (current >= '0' && current <= '9')
            {
                hasDigit = true;
            }
            else if (current == value || current == '.')
            {
                decimalCount++;
                if (decimalCount > 1 || text.Length == 1)
                {
                    return false;
                }
            }
            else if (current == '+' || current == '-')
            {
                if (index != 0 || text.Length == 1)
                {
                    return false;
                }
            }
            else if (current == 'E' || current == 'e')
            {
                // Either case of E is allowed. It must be followed by a digit, or by a sign and
                // then a digit, so "1e5" and "1E-5" pass and "1E+" fails.
                if (text.Length == 1 || index == 0 || index + 1 >= text.Length)
                {
                    return false;
                }
                char next = text[index + 1];
                if (next == '+' || next == '-')
                {
                    if (index + 2 >= text.Length || !char.IsDigit(text[index + 2]))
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
                // Skips the character right after E. The loop's own increment then moves past it.
                index++;
            }
            else
            {
                // Any other character must be the group separator, must come before any decimal
                // point and must be followed by three digits. "1,234.5" passes but "1,23" fails.
                if (decimalCount != 0)
                {
                    return false;
                }
                if (current != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
                {
                    return false;
                }
                if (index + 3 >= text.Length)
                {
                    return false;
                }
                for (int offset = 0; offset < 3; offset++)
                {
                    if (!char.IsDigit(text[index + 1 + offset]))
                    {
                        return false;
                    }
                }
                // Together with the loop increment this moves past the separator and its three
                // digits.
                index += 3;
            }
            index++;
        }
        return hasDigit;
    }

    internal static bool IsPatternMatch(string text)
    {
        // IgnoreCase lets letters in the pattern match either case.
        return Regex.IsMatch(text, RecordTableEnumerator.b("", 17), RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// Returns a double for numeric or currency text, an OLE Automation date for text that passes
    /// the regex and DateTime.Parse, and null otherwise. The text must be non-empty, because
    /// text[0] is read once the first check fails.
    /// </summary>
    internal static object ParseCellValue(string text)
    {
        if (IsCurrencyText(text))
        {
            return double.Parse(text);
        }
        string a = null;
        char c = text[0];
        // One currency symbol is stripped from the front ($, €, fullwidth pound or fullwidth yen),
        // or a € from the end, so "$12.50" parses as 12.5.
        if (c == '$' || c == '€' || c == '\uFFE1' || c == '\uFFE5')
        {
            a = text.Substring(1);
        }
        else if (text[text.Length - 1] == '€')
        {
            a = text.Substring(0, text.Length - 1);
        }
        if (a != null && IsCurrencyText(a))
        {
            return double.Parse(a);
        }
        // The regex is a gate before DateTime.Parse, so non-matching text returns null without
        // attempting a parse.
        if (!Regex.IsMatch(text, RecordTableEnumerator.b("", 18), RegexOptions.IgnoreCase))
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
    /// With intersect, every equal pair adds an entry, so [1,1] and [1] give [1,1]. Otherwise the
    /// result is all of first followed by each value of second that does not occur in first: [1,2]
    /// and [2,3] give [1,2,3]. Both passes compare every element against every other.
    /// </summary>
    internal static List<int> ExcludeMatchingValues(List<int> first, List<int> second, bool intersect)
    {
        List<int> result = new List<int>();
        if (intersect)
        {
            foreach (int current in first)
            {
                foreach (int other in second)
                {
                    if (current == other)
                    {
                        result.Add(current);
                    }
                }
            }
            return result;
        }
        foreach (int current in first)
        {
            result.Add(current);
        }
        foreach (int current2 in second)
        {
            bool found = false;
            foreach (int current3 in first)
            {
                if (current2 == current3)
                {
                    found = true;
                }
            }
            if (!found)
            {
                result.Add(current2);
            }
        }
        return result;
    }
}
