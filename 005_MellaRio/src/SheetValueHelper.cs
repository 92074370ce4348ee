/*
 * Static helpers for spreadsheet cell values: date comparison and arithmetic, culture-aware date
 * parsing, building quoted literal runs for format strings, and turning text into a date while
 * choosing a display pattern. No state is shared; callers pass in the builder or array to fill.
 * AppendQuotedChar and AppendQuotedSegment both treat a quote at the end of the builder as the
 * close of an open literal run. They drop it, write into that run, and close it again, so
 * consecutive literals join into one run.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetValueHelper {
    /// <summary>
    /// DateTime comparison uses ticks only and ignores Kind, so a UTC value and a local value with
    /// equal ticks compare equal.
    /// </summary>
    internal static bool IsDateGreaterOrEqual(DateTime left, DateTime right) {
        return left >= right;
    }

    internal static bool IsDateGreater(DateTime left, DateTime right) {
        return left > right;
    }

    internal static bool IsDateLessOrEqual(DateTime left, DateTime right) {
        return left <= right;
    }

    internal static bool IsDateLess(DateTime left, DateTime right) {
        return left < right;
    }

    internal static TimeSpan SubtractDates(DateTime left, DateTime right) {
        return left - right;
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException when the sum falls outside the DateTime range.
    /// </summary>
    internal static DateTime AddToDate(DateTime date, TimeSpan span) {
        return date + span;
    }

    internal static DateTime ParseDate(string text, CultureInfo culture) {
        // DateTime.Parse throws on null or unparseable text; a null culture means the current
        // culture.
        return DateTime.Parse(text, culture);
    }

    internal static DateTime ParseDateCulture(string text, CultureInfo culture) {
        return DateTime.Parse(text, culture);
    }

    internal static bool IsDateValue(object value) {
        return value is DateTime;
    }

    /// <summary>
    /// Any non-date, including null, gives DateTime.MinValue.
    /// </summary>
    internal static DateTime ToDateOrDefault(object value) {
        if (value is DateTime) {
            return (DateTime)value;
        }
        return DateTime.MinValue;
    }

    /// <summary>
    /// Steps past one character only when it is a date/time specifier letter; for example, index 0
    /// of "yyyy" gives 1 and index 0 of "/" gives 0. Index must be inside the array.
    /// </summary>
    internal static int SkipFormatToken(char[] format, int index, int length) {
        switch (format[index]) {
            case 'd':
            case 'f':
            case 'g':
            case 'h':
            case 'G':
            case 'H':
            case 'M':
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

    internal static string GetLookupText() {
        return RecordTableEnumerator.b("", 18);
    }

    internal static string GetLookupTextForKey(int key, short subKey) {
        return RecordTableEnumerator.b("", 14);
    }

    internal static string GetLookupTextAlt() {
        return RecordTableEnumerator.b("", 9);
    }

    internal static string GetLookupTextFallback() {
        return RecordTableEnumerator.b("", 13);
    }

    /// <summary>
    /// A double quote is wrapped in single quotes and vice versa, because a run cannot hold its own
    /// closing quote. With builder 'ab' and ch '"', the result is 'ab"'.
    /// </summary>
    internal static void AppendQuotedChar(StringBuilder builder, char ch) {
        if (ch == '"') {
            if (builder.Length > 0 && builder[builder.Length - 1] == '\'') {
                builder.Length = builder.Length - 1;
                builder.Append(ch);
                builder.Append('\'');
                return;
            }
            builder.Append('\'');
            builder.Append(ch);
            builder.Append('\'');
            return;
        }
        if (ch == '\'') {
            if (builder.Length > 0 && builder[builder.Length - 1] == '"') {
                builder.Length = builder.Length - 1;
                builder.Append(ch);
                builder.Append('"');
                return;
            }
            builder.Append('"');
            builder.Append(ch);
            builder.Append('"');
            return;
        }
        // Any other character reopens whichever run is open, so 'a' plus b becomes 'ab'.
        if (builder.Length > 0) {
            char last = builder[builder.Length - 1];
            if (last == '"' || last == '\'') {
                builder.Length = builder.Length - 1;
                builder.Append(ch);
                builder.Append(last);
                return;
            }
        }
        builder.Append('\'');
        builder.Append(ch);
        builder.Append('\'');
    }

    internal static void AppendQuotedSegment(StringBuilder builder, char[] chars, int start, int end) {
        char quote;
        // On this path the run's quote is reused; otherwise chars[start] is written before end is
        // checked, so start < end is needed.
        if (builder.Length > 0 && (builder[builder.Length - 1] == '"' || builder[builder.Length - 1] == '\'')) {
            quote = builder[builder.Length - 1];
            builder.Length = builder.Length - 1;
        } else {
            quote = chars[start] == '\'' ? '"' : '\'';
            builder.Append(quote);
            builder.Append(chars[start]);
            start++;
        }
        while (start < end) {
            // When a character matches the closing quote, the run is closed and reopened with the
            // other quote. For example, a'b from an empty builder becomes 'a'"'b".
            if (chars[start] == quote) {
                builder.Append(quote);
                quote = quote == '"' ? '\'' : '"';
                builder.Append(quote);
            }
            builder.Append(chars[start]);
            start++;
        }
        builder.Append(quote);
    }

    internal static bool TryParseDateWithPattern(object[] values, CultureInfo culture) {
        try {
            // A non-string, null or missing values[0] throws inside the try, and the catch turns
            // that into false.
            string text = (string)values[0];
            DateTime date = DateTime.Parse(text, culture);
            // Years before 1900 are rejected, and values[0] keeps the original text.
            if (date.Year < 1900) {
                return false;
            }
            values[0] = date;
            if (values[1] == null && culture != null) {
                // IndexOf > 0 ignores a space or colon at position 0. A space and a colon give
                // date plus time, a space alone gives the long date, and a colon alone gives the
                // time. For example, "3/4/2021 10:30" gets the short date and time pattern.
                if (text.IndexOf(' ') > 0) {
                    if (text.IndexOf(':') > 0) {
                        values[1] = culture.DateTimeFormat.ShortDatePattern + RecordTableEnumerator.b("", 0) + culture.DateTimeFormat.ShortTimePattern;
                    } else {
                        values[1] = culture.DateTimeFormat.LongDatePattern;
                    }
                } else if (text.IndexOf(':') > 0) {
                    values[1] = culture.DateTimeFormat.ShortTimePattern;
                } else {
                    values[1] = culture.DateTimeFormat.ShortDatePattern;
                }
            }
            return true;
        } catch {
            return false;
        }
    }
}
