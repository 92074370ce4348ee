/*
 * Recognises an AM token in a format string and turns OLE Automation date values into the
 * culture's AM or PM designator. ParseFormat consumes the token at an index; ApplyFormat chooses
 * the designator from the converted date's hour. AdjustDesignator chains three other scanners,
 * each starting where the previous stopped, before widening AM to AM/PM.
 */
using System;
using System.Globalization;
using System.Threading;

internal class AmPmFormatter : FormatTokenBase
{
    private const string TimePattern = "tt";
    private const string AmPmPattern = "AM/PM";
    private const int HoursInHalfDay = 12;
    private const string AmDesignator = "AM";
    private const string PmDesignator = "PM";
    private static readonly int PatternLength;

    public AmPmFormatter() : base()
    {
    }

    public override int ParseFormat(string value, int startIndex)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        int length = value.Length;
        if (length == 0)
        {
            throw new ArgumentException("value");
        }

        if (startIndex < 0 || startIndex > length - 1)
        {
            throw new ArgumentOutOfRangeException("startIndex");
        }

        // Compares PatternLength characters, which the static constructor sets to 2, ignoring
        // case; with no match the index comes back unchanged, so nothing was consumed.
        if (string.Compare(value, startIndex, "AM", 0, PatternLength,
            StringComparison.CurrentCultureIgnoreCase) == 0)
        {
            FormatString = "AM";
            startIndex += PatternLength;
        }

        return startIndex;
    }

    public override string ApplyFormat(ref double value, bool showHidden, CultureInfo culture, FormatContext3 context)
    {
        DateTime date;
        // Values outside the OLE date range are clamped to DateTime limits so FromOADate is not
        // asked to convert them; inside it, 0.25 is 06:00 and gives AM, while 0.75 is 18:00 and
        // gives PM.
        if (2.95846599999999E+06 < value)
        {
            date = DateTime.MaxValue;
        }
        else if (value < -657435.0)
        {
            date = DateTime.MinValue;
        }
        else
        {
            date = DateTime.FromOADate(value);
        }

        int hour = date.Hour;

        if (hour < HoursInHalfDay)
        {
            return culture.DateTimeFormat.AMDesignator;
        }

        return culture.DateTimeFormat.PMDesignator;
    }

    public override string ApplyFormat(string value, bool showHidden)
    {
        throw new NotSupportedException();
    }

    internal static string AdjustDesignator(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(value);
        }

        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        int literalEnd = new LiteralScanner().ParseFormat(value, 0);
        int valueEnd = new DateValueFormatter2().ParseFormat(value, literalEnd);
        int separatorEnd = new SeparatorScanner().ParseFormat(value, valueEnd);

        // Any scanner moving past index 0 counts as a recognised part; the Contains and Replace
        // below are case-sensitive, so "hh:mm AM" becomes "hh:mm AM/PM" but "am" stays.
        bool hasParts = literalEnd != 0 || valueEnd != 0 || separatorEnd != 0;

        if (hasParts && value.Contains("AM") &&
            culture.DateTimeFormat.ShortTimePattern.Contains("A"))
        {
            return value.Replace("AM", "AM/PM");
        }

        return value;
    }

    internal override TokenKind2 TokenKind
    {
        get
        {
            return TokenKind2.Hours12;
        }
    }

    static AmPmFormatter()
    {
        PatternLength = TimePattern.Length;
    }
}
