/*
 * Turns a numeric date value into the text of its hour for one format token, once the base
 * TryParse has matched that token with a compiled regular expression. ApplyFormat clamps the value
 * into the range DateTime.FromOADate accepts, optionally moves the hour onto a 12-hour clock, and
 * picks a format by the token's length.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal class DateTimeFormatter : FormatterBase
{
    private const string TwoDigitFormat = "00";

    private static readonly Regex s_hourRegex =
        new Regex(RecordTableEnumerator.b("", 12), RegexOptions.Compiled);

    private bool m_useTwelveHourClock;

    public DateTimeFormatter()
    {
    }

    public override int TryParse(string format, int index)
    {
        return TryParse(s_hourRegex, format, index);
    }

    public override string ApplyFormat(ref double value, bool isForced, CultureInfo culture, FormatContext2 context)
    {
        DateTime date;

        // Out-of-range values become the DateTime extremes, so FromOADate is never called with a
        // value it would reject.
        if (value > 2958465.99999999)
        {
            date = DateTime.MaxValue;
        }
        else if (value < -657435d)
        {
            date = DateTime.MinValue;
        }
        else
        {
            date = DateTime.FromOADate(value);
        }

        int hour = date.Hour;

        // Hours 13 to 23 drop by 12, so 15 becomes 3, while 0 through 12 pass through unchanged.
        if (UseTwelveHourClock && hour > 12)
        {
            hour -= 12;
        }

        if (FormatString.Length > 1)
        {
            return hour.ToString(RecordTableEnumerator.b("", 18));
        }

        return hour.ToString();
    }

    public override string ApplyFormat(string value, bool isForced)
    {
        return string.Empty;
    }

    internal override FormatCategory FormatType
    {
        get
        {
            return FormatCategory.Hour;
        }
    }

    public bool UseTwelveHourClock
    {
        get
        {
            return m_useTwelveHourClock;
        }
        set
        {
            m_useTwelveHourClock = value;
        }
    }
}
