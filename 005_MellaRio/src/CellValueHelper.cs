/*
 * Converts spreadsheet cell text to dates and builds date and time format strings. The comparison
 * and arithmetic helpers apply the DateTime operators directly, and the parse helpers call
 * DateTime.Parse with a culture. TryNormalizeDateCell turns the text in a two-slot cell array into
 * a DateTime and fills a default culture pattern into the second slot. AppendEscapedChar and
 * AppendQuotedRange write literal text into a format string being built, and they reuse a quote
 * already at the builder's end so that adjacent literals merge into one quoted run.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;
using System.Text;
using System.Globalization;

#pragma warning disable 1591 // avoid warnings about no XML comments

internal partial class CellValueHelper
{
    internal static bool IsDateOnOrAfter(DateTime left, DateTime right)
    {
        return left >= right;
    }

    internal static bool IsDateAfter(DateTime left, DateTime right)
    {
        return left > right;
    }

    internal static bool IsDateOnOrBefore(DateTime left, DateTime right)
    {
        return left <= right;
    }

    internal static bool IsDateBefore(DateTime left, DateTime right)
    {
        return left < right;
    }

    internal static TimeSpan GetDateDifference(DateTime left, DateTime right)
    {
        return left - right;
    }

    internal static DateTime AddTimeSpanToDate(DateTime date, TimeSpan span)
    {
        return date + span;
    }

    internal static DateTime ParseDateWithCulture(string text, CultureInfo culture)
    {
        return DateTime.Parse(text, culture);
    }

    internal static DateTime ParseDateFromText(string text, CultureInfo culture)
    {
        return DateTime.Parse(text, culture);
    }

    internal static bool IsDateTimeValue(object value)
    {
        return value is DateTime;
    }

    /// <summary>
    /// Any non-DateTime input, null included, yields DateTime.MinValue, so a stored MinValue cannot
    /// be told apart from a failed conversion.
    /// </summary>
    internal static DateTime ToDateTimeOrMinValue(object value)
    {
        if (value is DateTime)
        {
            return (DateTime)value;
        }
        return DateTime.MinValue;
    }

    /// <summary>
    /// Looks only at the single character at index, which must be in range. It returns index + 1
    /// for one of the listed date and time format letters and returns index unchanged otherwise.
    /// </summary>
    internal static int FindTokenEnd(char[] chars, int index, int length)
    {
        switch (chars[index])
        {
            case 'G':
            case 'H':
            case 'M':
            case 'd':
            case 'f':
            case 'g':
            case 'h':
            case 'm':
            case 's':
            case 't':
            case 'y':
            case 'z':
                return index + 1;
            default:
                return index;
        }
    }

    /// <summary>
    /// Each lookup helper returns the same call with an empty string and a fixed integer key.
    /// GetLookupText6 ignores its arguments.
    /// </summary>
    internal static string GetLookupText18()
    {
        int i = 18;
        return RecordTableEnumerator.b("", i);
    }

    internal static string GetLookupText6(int value, short index)
    {
        int i = 6;
        return RecordTableEnumerator.b("", i);
    }

    internal static string GetLookupText14()
    {
        int i = 14;
        return RecordTableEnumerator.b("", i);
    }

    internal static string GetLookupText12()
    {
        int i = 12;
        return RecordTableEnumerator.b("", i);
    }

    /// <summary>
    /// Treats a quote at the builder's end as the closing quote of a literal, removes it, appends
    /// the character and puts the quote back. For example, 'ab' plus c gives 'abc'. With no
    /// trailing quote, the character is wrapped in its own literal.
    /// </summary>
    internal static void AppendEscapedChar(StringBuilder builder, char value)
    {
        // A double quote can only sit inside a single-quoted literal, so it extends one only when
        // the builder ends with a single quote.
        if (value == '"')
        {
            if (builder.Length > 0)
            {
                char last = builder[builder.Length - 1];
                if (last == '\'')
                {
                    builder.Length = builder.Length - 1;
                    builder.Append(value);
                    builder.Append(last);
                    return;
                }
            }
            builder.Append('\'');
            builder.Append(value);
            builder.Append('\'');
            return;
        }

        // A single quote can only sit inside a double-quoted literal, so it is wrapped in double
        // quotes.
        if (value == '\'')
        {
            if (builder.Length > 0)
            {
                char last = builder[builder.Length - 1];
                if (last == '"')
                {
                    builder.Length = builder.Length - 1;
                    builder.Append(value);
                    builder.Append(last);
                    return;
                }
            }
            builder.Append('"');
            builder.Append(value);
            builder.Append('"');
            return;
        }

        if (builder.Length > 0)
        {
            char last = builder[builder.Length - 1];
            if (last == '"' || last == '\'')
            {
                builder.Length = builder.Length - 1;
                builder.Append(value);
                builder.Append(last);
                return;
            }
        }
        builder.Append('\'');
        builder.Append(value);
        builder.Append('\'');
    }

    /// <summary>
    /// Appends chars from start up to, but not including, end as quoted literal text. When the
    /// builder does not already end with a quote, the range must hold at least one character,
    /// because chars[start] is read unconditionally.
    /// </summary>
    internal static void AppendQuotedRange(StringBuilder builder, char[] chars, int start, int end)
    {
        char quote;
        if (builder.Length > 0 && (builder[builder.Length - 1] == '"' || builder[builder.Length - 1] == '\''))
        {
            quote = builder[builder.Length - 1];
            builder.Length = builder.Length - 1;
        }
        else
        {
            // Single quotes are used unless the first character is itself a single quote, which
            // forces double quotes.
            quote = chars[start] != '\'' ? '\'' : '"';
            builder.Append(quote);
            builder.Append(chars[start]);
            start++;
        }

        while (start < end)
        {
            // Hitting the active quote closes the current literal and opens a double-quoted one
            // before the character is written. For example, a'b gives 'a'"'b".
            if (chars[start] == quote)
            {
                builder.Append(quote);
                quote = '"';
                builder.Append(quote);
            }
            builder.Append(chars[start]);
            start++;
        }

        builder.Append(quote);
    }

    /// <summary>
    /// Returns false on any exception, such as a non-string slot, parse failure or short array, and
    /// also for years before 1900. That year check leaves the cell untouched.
    /// </summary>
    internal static bool TryNormalizeDateCell(object[] cell, CultureInfo culture)
    {
        int separatorKey = 3;
        try
        {
            string text = (string)cell[0];
            DateTime date = DateTime.Parse(text, culture);
            if (date.Year < 1900)
            {
                return false;
            }

            cell[0] = date;
            // A pattern is chosen only when none is set. A space and a colon after the first
            // character give date plus time; a space alone gives the long date; a colon alone
            // gives the short time; otherwise the short date is used.
            if (cell[1] == null && culture != null)
            {
                if (text.IndexOf(' ') > 0)
                {
                    if (text.IndexOf(':') > 0)
                    {
                        cell[1] = culture.DateTimeFormat.ShortDatePattern + RecordTableEnumerator.b("", separatorKey) + culture.DateTimeFormat.ShortTimePattern;
                    }
                    else
                    {
                        cell[1] = culture.DateTimeFormat.LongDatePattern;
                    }
                }
                else if (text.IndexOf(':') > 0)
                {
                    cell[1] = culture.DateTimeFormat.ShortTimePattern;
                }
                else
                {
                    cell[1] = culture.DateTimeFormat.ShortDatePattern;
                }
            }
            return true;
        }
        catch
        {
            return false;
        }
    }
}
