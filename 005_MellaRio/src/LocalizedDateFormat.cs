/*
 * Formats date cell values with DateTime.ToString, using a culture and pattern chosen from the
 * application's locale id. Ids -3072 and -2048 take the long time or long date pattern of the
 * DateInfoSource culture, and id 0 uses that culture with the converted format string. Any other
 * id uses its own culture and, when format flag 256 is set, switches it to the Japanese or Korean
 * calendar by primary language. FormatValue lets the base decide whether the value is a date
 * before replacing its text. UpdateCulture refreshes only the two special ids.
 */
using System;
using System.Globalization;
using System.Text;

/// <summary>
/// Date format that follows the locale's patterns and calendars.
/// </summary>
internal class LocalizedDateFormat : DateFormatBase
{
    /// <summary>
    /// This is the latest date that can take the 500 ms rounding in FormatValue without passing
    /// DateTime.MaxValue.
    /// </summary>
    private static DateTime maxRoundableDate;
    private CultureInfo culture;
    private string pattern;

    static LocalizedDateFormat()
    {
        DateTime max = DateTime.MaxValue;
        maxRoundableDate = max.AddMilliseconds(-500d);
    }

    internal LocalizedDateFormat(FormatContext context, string format, bool raw) : base(context, format)
    {
        short localeId = ApplicationInfo.GetLocaleId();
        if (localeId == -3072)
        {
            culture = ApplicationInfo.GetDateInfoSource().GetCulture();
            pattern = culture.DateTimeFormat.LongTimePattern;
            return;
        }
        if (localeId == -2048)
        {
            culture = ApplicationInfo.GetDateInfoSource().GetCulture();
            pattern = culture.DateTimeFormat.LongDatePattern;
            return;
        }
        if (localeId == 0)
        {
            culture = ApplicationInfo.GetDateInfoSource().GetCulture();
            pattern = ConvertPattern(format, raw);
            return;
        }

        pattern = ConvertPattern(format, raw);
        culture = VersionChecker.GetCulture(ApplicationInfo.GetLocaleId());
        // The calendar switch applies only when format flag 256 is set.
        if (!HasFormatFlag(256))
            return;

        if (VersionChecker.IsPrimaryLanguage(17, ApplicationInfo.GetLocaleId()))
        {
            culture.DateTimeFormat.Calendar = new JapaneseCalendar();
            return;
        }
        if (VersionChecker.IsPrimaryLanguage(18, ApplicationInfo.GetLocaleId()))
            culture.DateTimeFormat.Calendar = new KoreanCalendar();
    }

    protected override void ProcessLiteral(char[] chars, int start, int end)
    {
    }

    private string ConvertPattern(string format, bool raw)
    {
        char[] chars = format.ToCharArray();
        StringBuilder builder = new StringBuilder(chars.Length);
        // Raw formats are copied whole. Otherwise ConvertToken consumes one token and returns the
        // next position, so the loop ends once the whole format is consumed.
        if (raw)
        {
            AppendRaw(chars, 0, chars.Length, builder);
            return builder.ToString();
        }

        int position = 0;
        while (position < chars.Length)
            position = ConvertToken(chars, position, chars.Length, builder);
        return builder.ToString();
    }

    internal override CellValueSink FormatValue(FormatContext context, DateTime date, double value, bool round)
    {
        if (round)
        {
            // Dates past maxRoundableDate are not rounded. If the base still reports a date, its
            // text becomes the context's overflow text.
            if (date.CompareTo(maxRoundableDate) > 0)
            {
                CellValueSink overflow = base.FormatValue(context, date, value, round);
                if (overflow.GetKind() == ValueKind.Date)
                    overflow.SetValue(context.GetOverflowText());
                return overflow;
            }
            // Adding half a second makes patterns without milliseconds show the nearest second.
            // For example, 10:15:29.600 becomes 10:15:30.100 and prints 10:15:30.
            date = date.AddMilliseconds(500d);
        }

        CellValueSink result = base.FormatValue(context, date, value, round);
        // Results that the base did not classify as dates are returned untouched.
        if (result.GetKind() != ValueKind.Date)
            return result;

        result.SetValue(ValueKind.Text, date.ToString(pattern, culture));
        return result;
    }

    public override void UpdateCulture(DateInfoSource source)
    {
        // Id 0 and ordinary locale ids keep their current culture and pattern here.
        short localeId = ApplicationInfo.GetLocaleId();
        if (localeId == -3072)
        {
            culture = source.GetCulture();
            pattern = culture.DateTimeFormat.LongTimePattern;
            return;
        }
        if (localeId == -2048)
        {
            culture = source.GetCulture();
            pattern = culture.DateTimeFormat.LongDatePattern;
        }
    }
}
