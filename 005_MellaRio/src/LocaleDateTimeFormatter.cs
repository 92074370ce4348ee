/*
 * Formats date and time values with a culture and a .NET pattern chosen from
 * ApplicationHost.LocaleId. The two system locale ids take the host culture's long time or long
 * date pattern. Id 0 keeps the host culture but builds the pattern from the format string. Any
 * other id builds the pattern and gets its culture from CalendarHelper, optionally switching to a
 * Japanese or Korean calendar. Convert rounds to whole seconds, lets the base class try first, and
 * formats the value itself only when the base result is deferred. ApplySettings refreshes only the
 * two system-locale cases.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Formats date and time values using the culture and calendar of the workbook locale.
/// </summary>
internal class LocaleDateTimeFormatter : CultureFormatterBase
{
    private const short SystemTimeLocale = -3072;
    private const short SystemLongDateLocale = -2048;

    /// <summary>
    /// Latest value that can still be rounded by half a second.
    /// </summary>
    private static readonly DateTime MaxRoundableDate;

    private CultureInfo culture;
    private string pattern;

    internal LocaleDateTimeFormatter(FormatContext2 context, string format, bool copyLiterally)
        : base(context, format)
    {
        short localeId = ApplicationHost.LocaleId;
        if (localeId == SystemTimeLocale)
        {
            culture = ApplicationHost.FormatSettings.Culture;
            pattern = culture.DateTimeFormat.LongTimePattern;
            return;
        }
        if (localeId == SystemLongDateLocale)
        {
            culture = ApplicationHost.FormatSettings.Culture;
            pattern = culture.DateTimeFormat.LongDatePattern;
            return;
        }
        if (localeId == 0)
        {
            culture = ApplicationHost.FormatSettings.Culture;
            pattern = BuildPattern(format, copyLiterally);
            return;
        }

        pattern = BuildPattern(format, copyLiterally);
        culture = CalendarHelper.GetCulture(localeId);
        // The calendar swap happens only when this option is set. The Japanese calendar is checked
        // first, so it wins if both checks would match.
        if (!HasOption((short)256))
            return;

        if (CalendarHelper.UsesCalendar((short)17, ApplicationHost.LocaleId))
        {
            culture.DateTimeFormat.Calendar = new JapaneseCalendar();
            return;
        }
        if (CalendarHelper.UsesCalendar((short)18, ApplicationHost.LocaleId))
            culture.DateTimeFormat.Calendar = new KoreanCalendar();
    }

    protected override void ParseSection(char[] chars, int start, int end)
    {
    }

    private string BuildPattern(string format, bool copyLiterally)
    {
        char[] chars = format.ToCharArray();
        StringBuilder builder = new StringBuilder(chars.Length);
        if (copyLiterally)
        {
            CopyPattern(chars, 0, chars.Length, builder);
            return builder.ToString();
        }

        int index = 0;
        // TranslateToken returns the index after the token it consumed. It must move forward on
        // every call, or this loop never ends.
        while (index < chars.Length)
            index = TranslateToken(chars, index, chars.Length, builder);
        return builder.ToString();
    }

    internal override ConversionResult Convert(ConvertContext context, DateTime value, double number, bool round)
    {
        if (round)
        {
            // Adding 500 ms to a date later than MaxRoundableDate would go past DateTime.MaxValue
            // and throw. Such dates therefore skip rounding, and a deferred result is given the
            // context's overflow value instead.
            if (value.CompareTo(MaxRoundableDate) > 0)
            {
                ConversionResult overflow = base.Convert(context, value, number, round);
                if (overflow.Kind == ValueKind5.Deferred)
                    overflow.SetValue(context.GetOverflowValue());
                return overflow;
            }
            // Adding half a second makes the truncating format round to the nearest second. For
            // example, 10:00:00.600 becomes 10:00:01.100, which is shown as 10:00:01.
            value = value.AddMilliseconds(500d);
        }

        ConversionResult result = base.Convert(context, value, number, round);
        if (result.Kind != ValueKind5.Deferred)
            return result;

        // A serial number in [0, 1) carries only a time of day. In the formatted text, the part
        // produced for serial date 1 is replaced with the text produced for serial date 3.
        if (number >= 0d && number < 1d)
        {
            string replacement = DateTime.FromOADate(3d).ToString(pattern, culture);
            replacement = replacement.Replace(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
            string firstDay = DateTime.FromOADate(1d).ToString(pattern, culture);
            string text = value.ToString(pattern, culture);
            text = text.Replace(firstDay, replacement);
            result.SetValue(ValueKind5.Text, text);
            return result;
        }

        result.SetValue(ValueKind5.Text, value.ToString(pattern, culture));
        return result;
    }

    public override void ApplySettings(FormatSettings settings)
    {
        // Only the two system locale ids follow new settings. Every other locale keeps the culture
        // and pattern fixed in the constructor.
        short localeId = ApplicationHost.LocaleId;
        if (localeId == SystemTimeLocale)
        {
            culture = settings.Culture;
            pattern = culture.DateTimeFormat.LongTimePattern;
            return;
        }
        if (localeId == SystemLongDateLocale)
        {
            culture = settings.Culture;
            pattern = culture.DateTimeFormat.LongDatePattern;
        }
    }

    static LocaleDateTimeFormatter()
    {
        // Chosen so that adding 500 ms in Convert can reach DateTime.MaxValue at most but never
        // exceed it.
        DateTime max = DateTime.MaxValue;
        MaxRoundableDate = max.AddMilliseconds(-500d);
    }
}
