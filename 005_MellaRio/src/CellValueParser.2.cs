/*
 * Classifies and converts spreadsheet cell text and values, with no state of its own. It sizes and
 * encodes strings by whether every UTF-16 unit has a zero high byte, and checks whether text reads
 * as a number using culture separators. It converts between DateTime and serial day numbers in the
 * 1900 and 1904 systems. ParseCellValue chains these checks: IsNumberLiteral gates double.Parse,
 * currency symbols are stripped and retried, and only text matching an ExcelRegex pattern reaches
 * DateTime.Parse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Formula;
using System.Globalization;
using System.Threading;

partial class CellValueParser
{
    /// <summary>
    /// Null gives 0. Text whose units all have a zero high byte counts one unit per char plus one,
    /// so "abc" gives 4; any wider char doubles the count, so a two-char Cyrillic string gives 5.
    /// </summary>
    internal static int GetValueLength(string value)
    {
        if (value != null)
        {
            if (IsBasicLatinUnicode(value))
            {
                return value.Length + 1;
            }
            else
                return value.Length * 2 + 1;
        }
        else
            return 0;
    }

    /// <summary>
    /// Encoding.Unicode is UTF-16 little-endian, so byte 2n+1 is the high byte of char n. A zero
    /// high byte means a code below U+0100, which includes Latin-1 letters such as 'é'. Null or
    /// empty text counts as true.
    /// </summary>
    internal static bool IsBasicLatinUnicode(string text)
    {
        bool t = true;
        byte[] bytes = null;
        int n = 0;

        if (text == "" || text == null)
            return t;

        bytes = Encoding.Unicode.GetBytes(text);
        n = 0;

        while (n < bytes.Length / 2)
        {
            if (bytes[2 * n + 1] == 0)
                n++;
            else
                return false;
        }
        return t;
    }

    /// <summary>
    /// Returns null for null or empty text. If every char is below U+0100 it returns one byte per
    /// char (the low byte), so "Ab" becomes 2 bytes. Otherwise it returns the full UTF-16LE array,
    /// and callers must know which form they received.
    /// </summary>
    internal static byte[] ToAsciiBytes(string text)
    {
        byte[] s = null, bytes = null;
        int n = 0;
        // Stays true only if the scan below finds no char with a non-zero high byte.
        bool first = true;

        if ((text != null) && (text != ""))
        {
            bytes = Encoding.Unicode.GetBytes(text);
            n = 0;

            while (n < bytes.Length / 2)
            {
                if (bytes[2 * n + 1] == 0)
                    n++;
                else
                {
                    first = false;
                    break;
                }
            }

            if (first)
            {
                s = new byte[bytes.Length / 2];
                n = 0;

                while (n < bytes.Length / 2)
                {
                    s[n] = bytes[2 * n];
                    n++;
                }

                return s;
            }
            else
                return bytes;
        }
        else
            return null;
    }

    internal static CultureInfo GetCurrentCulture()
    {
        return Thread.CurrentThread.CurrentCulture;
    }

    /// <summary>
    /// Uses the thread's current culture for both separators and accepts only an upper-case 'E'
    /// exponent. A group separator is allowed anywhere, and the result requires at least one digit.
    /// </summary>
    internal static bool IsNumericText(string text)
    {
        int numPoints = 0, numExponents = 0;
        bool foundDigit = false;
        char decimalSeparator = GetCurrentCulture().NumberFormat.NumberDecimalSeparator[0];
        char groupSeparator = GetCurrentCulture().NumberFormat.NumberGroupSeparator[0];
        char preC = '/';

        int charCntr = 0;

        if (text == null)
            return false;

        if (text == "")
            return false;

        text = text.Trim();

        if (text.Length == 0)
            return false;

        numPoints = 0;
        numExponents = 0;
        foundDigit = false;

        charCntr = 0;
        while (charCntr < text.Length)
        {
            if ((text[charCntr] >= '0') && (text[charCntr] <= '9'))
            {
                foundDigit = true;

                charCntr++;
                continue;
            }

            if (text[charCntr] == decimalSeparator)
            {
                numPoints++;

                if (numPoints > 1)
                    return false;

                if (text.Length == 1)
                    return false;

                charCntr++;
                continue;
            }
            else
                preC = text[charCntr];

            switch (preC)
            {
                case '+':
                case '-':
                    if (charCntr != 0)
                        return false;

                    if (text.Length == 1)
                        return false;

                    charCntr++;
                    continue;

                case 'E':
                    if (text.Length == 1)
                        return false;

                    if (charCntr == 0)
                        return false;

                    // The 'E' needs a sign and at least one more char after it. For "1E+5" the
                    // check is 1 > 1, which is false, so it passes, while "1E5" fails the sign
                    // check below.
                    if (charCntr > text.Length - 3)
                        return false;

                    if ((text[charCntr + 1] != '+') && (text[charCntr + 1] != '-'))
                        return false;

                    numExponents++;

                    if (numExponents > 1)
                        return false;

                    // Skips both the 'E' and its sign, so the following char goes through the loop
                    // normally.
                    charCntr += 2;
                    continue;
            }

            // Any char that is not a digit, separator, sign or exponent must be the group
            // separator.
            if (text[charCntr] != groupSeparator)
                return false;

            charCntr++;
        }

        return foundDigit;
    }

    /// <summary>
    /// Returns fractional days, so the time of day survives, or -1 for a date before the chosen
    /// reference date. The 1904 system counts directly from Epoch1904.
    /// </summary>
    public static double DateToSerial(DateTime date, bool date1904)
    {
        TimeSpan t;
        double d;

        if (date1904)
        {
            t = date - DateBoundaries.Epoch1904;
            d = t.TotalDays;

            if (d < 0)
                return -1;

            return d;
        }

        t = DateTime.MaxValue - date;
        if (t.TotalDays < 0)
            return -1;

        t = date - DateBoundaries.March1900;

        // Dates strictly after March1900 count from Epoch1900; March1900 itself and earlier dates
        // count from EarlyEpoch1900.
        if (t.TotalDays > 0)
            t = date - DateBoundaries.Epoch1900;
        else
            t = date - DateBoundaries.EarlyEpoch1900;

        if (t.TotalDays < 0)
            return -1;

        d = t.TotalDays;

        // On top of the reference-date choice above, 1 March 1900 itself gets one extra day.
        if ((date.Year == 1900) && (date.Month == 3) && (date.Day == 1))
            d++;

        return d;
    }

    internal static bool MatchesPattern(string text)
    {
        return System.Text.RegularExpressions.Regex.Match(text,
            ExcelRegex.DetectDate).Success;
    }

    /// <summary>
    /// Получение даты из ее числового представления.
    /// </summary>
    public static DateTime SerialToDate(double date, bool date1904)
    {
        double d;

        // DateTime.FromOADate throws for values beyond the DateTime range, so anything past serial
        // 2958465.99 is clamped to DateTime.MaxValue instead.
        if (date > 2958465.99)
            return DateTime.MaxValue;

        d = date;

        // Moves a 1904-system serial onto the 1900 count: serial 0 becomes OADate 1462, which is 1
        // Jan 1904.
        if (date1904)
            d += 1462.0;

        // OADate 2 is 1 Jan 1900, so serial 1 becomes 2 and maps there. Serials 59 and 60 both map
        // to 28 Feb 1900, and 61 maps to 1 Mar 1900.
        if (d < 60)
            d++;

        return DateTime.FromOADate(d);
    }

    /// <summary>
    /// Accepts either the CultureHelper decimal separator or '.', and 'e' or 'E'. The group
    /// separator is taken from the thread's current culture.
    /// </summary>
    public static bool IsNumberLiteral(string text)
    {
        int numPoints = 0, numExponents = 0, exp = 0;
        bool foundDigit = false;
        char decimalSeparator;

        char preC = '/';

        int charCntr = 0;

        if (text == null)
            return false;

        if (text == "")
            return false;

        text = text.Trim();

        if (text.Length == 0)
            return false;

        decimalSeparator = CultureHelper.GetCulture().NumberFormat.NumberDecimalSeparator[0];

        for (charCntr = 0; charCntr < text.Length; charCntr++)
        {
            if ((text[charCntr] >= '0') && (text[charCntr] <= '9'))
            {
                foundDigit = true;
                continue;
            }

            if ((text[charCntr] == decimalSeparator) || (text[charCntr] == '.'))
            {
                numPoints++;

                if (numPoints > 1)
                    return false;

                if (text.Length == 1)
                    return false;

                continue;
            }

            preC = text[charCntr];

            switch (preC)
            {
                case '+':
                case '-':
                    if (charCntr != 0)
                        return false;

                    if (text.Length == 1)
                        return false;

                    continue;

                case 'e':
                case 'E':
                    if (text.Length == 1)
                        return false;

                    if (charCntr == 0)
                        return false;

                    // The exponent must be followed by a digit, or by a sign and then a digit, so
                    // "2e" and "2e+" both fail.
                    if (charCntr + 1 >= text.Length)
                        return false;

                    preC = text[charCntr + 1];
                    switch (preC)
                    {
                        case '+':
                        case '-':
                            if (charCntr + 2 >= text.Length)
                                return false;

                            if (!char.IsDigit(text[charCntr + 2]))
                                return false;

                            break;

                        case '0':
                        case '1':
                        case '2':
                        case '3':
                        case '4':
                        case '5':
                        case '6':
                        case '7':
                        case '8':
                        case '9':
                            break;

                        default:
                            return false;
                    }

                    numExponents++;

                    if (numExponents > 1)
                        return false;

                    // Skips the char after the exponent letter, which is the sign or first digit
                    // already checked above.
                    charCntr++;
                    continue;
            }

            // A group separator is rejected once a decimal point has been seen, so "1.5,000"
            // fails.
            if (numPoints != 0)
                return false;

            if (text[charCntr] != GetCurrentCulture().NumberFormat.NumberGroupSeparator[0])
                return false;

            // At least three chars must follow the separator, and those three must be digits. With
            // ',' as separator, "1,000" passes and "1,00" fails.
            if (charCntr + 3 >= text.Length)
                return false;

            for (exp = 0; exp < 3; exp++)
            {
                if (!char.IsDigit(text[charCntr + 1 + exp]))
                    return false;
            }

            charCntr += 3;
        }

        return foundDigit;
    }

    internal static bool MatchesRegexPattern(string text)
    {
        string s;

        s = ExcelRegex.DetectDateTime;

        return System.Text.RegularExpressions.Regex.IsMatch(text, s, RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// Преобразование строки в значение.
    /// </summary>
    /// <param name="text">Строка со значением.</param>
    /// <returns>Значение.</returns>
    internal static object ParseCellValue(string text)
    {
        // Returns a boxed double or null, and text must be non-empty because text[0] is read.
        double v;
        char pre;
        string s;
        string number = null;

        if (IsNumberLiteral(text))
            return double.Parse(text);

        pre = text[0];

        // A leading dollar, euro, fullwidth pound or fullwidth yen sign, or a trailing euro, is
        // stripped. For "$12.50" the remainder "12.50" is tried as a number.
        switch (pre)
        {
            case '$':
            case '\x20AC':
            case '\xFFE1':
            case '\xFFE5':
                number = text.Substring(1);
                break;

            default:
                if (text[text.Length - 1] == '\x20AC')
                    number = text.Substring(0, text.Length - 1);
                break;
        }

        if (number != null)
        {
            if (IsNumberLiteral(number))
                return double.Parse(number);

            // The pattern depends on whether a currency symbol was found, and it is matched
            // against the whole original text.
            s = ExcelRegex.StringMoney;
        }
        else
            s = ExcelRegex.StringMoney1;

        if (!System.Text.RegularExpressions.Regex.IsMatch(text, s, RegexOptions.IgnoreCase))
            return null;

        try
        {
            // Only text that passed the pattern reaches DateTime.Parse; a parse failure yields
            // null rather than an exception.
            v = DateTime.Parse(text).ToOADate();

            return v;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Keeps the order of first, then second. With intersect, every equal pair adds one entry, so
    /// first {1,1} and second {1} give {1,1}. Otherwise every item of first is kept, followed by
    /// items of second that are not in first, so {1,2} and {2,3,3} give {1,2,3,3}.
    /// </summary>
    internal static List<int> SelectDifference(List<int> first, List<int> second, bool intersect)
    {
        List<int> res = null;
        bool found = false;

        res = new List<int>();

        if (intersect)
        {
            foreach (int n1 in first)
            {
                foreach (int n2 in second)
                {
                    if (n1 == n2)
                        res.Add(n1);
                }
            }
        }
        else
        {
            foreach (int n3 in first)
                res.Add(n3);

            foreach (int n4 in second)
            {
                found = false;

                foreach (int n5 in first)
                {
                    if (n5 == n4)
                        found = true;
                }

                if (!found)
                    res.Add(n4);
            }
        }

        return res;
    }
}
