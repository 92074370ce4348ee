/*
 * Turns a date or time into text using a .NET date pattern and a culture, both chosen in the
 * constructor from the code returned by CultureProvider.GetFormatCode. Two codes take the long
 * time or long date pattern of the settings culture, and ApplySettings refreshes them when the
 * settings change. Any other code parses the format string into a pattern, with or without
 * calendar correction. Format relies on the base class to decide whether the value is a date,
 * rounds to the second when asked, and treats values from 0 up to 1 apart.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;

/// <summary>
/// Formats date and time values with a culture-specific pattern.
/// </summary>
internal partial class DatePatternFormatter : CellReference
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DatePatternFormatter"/> class.
    /// </summary>
    internal DatePatternFormatter(FormatContext context, string format, bool skipCalendarCorrection) : base(context, format)
    {
        // The code picks where the pattern and culture come from: the culture's long time pattern,
        // its long date pattern, the parsed format with the settings culture, or the parsed format
        // with a culture mapped from the code itself.
        short code = CultureProvider.GetFormatCode();
        if (code == -3072)
        {
            culture = CultureProvider.GetSettings().GetCulture();
            datePattern = culture.DateTimeFormat.LongTimePattern;
        }
        else if (code == -2048)
        {
            culture = CultureProvider.GetSettings().GetCulture();
            datePattern = culture.DateTimeFormat.LongDatePattern;
        }
        else if (code == 0)
        {
            culture = CultureProvider.GetSettings().GetCulture();
            datePattern = ParseString(format, skipCalendarCorrection);
        }
        else
        {
            datePattern = ParseString(format, skipCalendarCorrection);
            culture = FormulaCodeTable.ToCultureInfo(CultureProvider.GetFormatCode());
            // With flag 256 set and a matching low byte, the mapped culture's calendar is
            // replaced, so era-based years render in that calendar.
            if (IsFormatFlagSet(256))
            {
                if (FormulaCodeTable.SameLowByte(17, CultureProvider.GetFormatCode()))
                {
                    culture.DateTimeFormat.Calendar = new JapaneseCalendar();
                }
                else if (FormulaCodeTable.SameLowByte(18, CultureProvider.GetFormatCode()))
                {
                    culture.DateTimeFormat.Calendar = new KoreanCalendar();
                }
            }
        }
    }

    /// <summary>
    /// Left empty; parsing for this formatter goes through the private string overload below.
    /// </summary>
    protected override void ParseString(char[] chars, int startIndex, int charTotalLen)
    {
        return;
    }

    /// <summary>
    /// Builds the .NET pattern from the format characters, either in one pass or through calendar
    /// correction.
    /// </summary>
    private string ParseString(string str, bool skipCalendarCorrection)
    {
        char[] chars = str.ToCharArray();
        StringBuilder builder = new StringBuilder(chars.Length);
        if (skipCalendarCorrection)
        {
            this.IterateChars(chars, 0, chars.Length, builder);
        }
        else
        {
            int i = 0;
            while (i < chars.Length)
            {
                // CorrectForDiffCalendar returns the index to resume from, so the loop ends only
                // if each call moves past the characters it consumed.
                i = this.CorrectForDiffCalendar(chars, i, chars.Length, builder);
            }
        }
        return builder.ToString();
    }

    internal override FormatResult Format(FormatContext2 context, DateTime value, double number, bool roundToSecond)
    {
        int key = 15;

        // Rounding adds 500 ms, which would throw past DateTime.MaxValue, so values above
        // upperBoundDate are formatted unrounded and a date result is replaced with the overflow
        // text.
        if (roundToSecond)
        {
            if (value.CompareTo(upperBoundDate) > 0)
            {
                FormatResult overflow = base.Format(context, value, number, roundToSecond);
                if (overflow.GetKind() == ValueKind3.DateTime)
                {
                    overflow.SetValue(context.GetOverflowText());
                }
                return overflow;
            }
            value = value.AddMilliseconds(500d);
        }

        FormatResult result = base.Format(context, value, number, roundToSecond);
        // Results the base class did not mark as a date are returned unchanged.
        if (result.GetKind() != ValueKind3.DateTime)
        {
            return result;
        }

        // A number from 0 up to but not including 1 carries only a time, so the day part is
        // rewritten below.
        if (number >= 0d && number < 1d)
        {
            CultureInfo timeCulture = null;
            if (datePattern.Contains(RecordTableEnumerator.b("", key))
                || (datePattern.Contains(RecordTableEnumerator.b("", key))
                    && CultureProvider.GetFormatString().ToLower().Contains(RecordTableEnumerator.b("", key))))
            {
                timeCulture = FormulaCodeTable.ToCultureInfo(2057);
            }
            else if (datePattern.Contains(RecordTableEnumerator.b("", key))
                && CultureProvider.GetFormatString().ToLower().Contains(RecordTableEnumerator.b("", key)))
            {
                timeCulture = FormulaCodeTable.ToCultureInfo(2052);
            }

            // Falls back to the formatter's own culture when neither pattern test picked a time
            // culture.
            CultureInfo provider = timeCulture != null ? timeCulture : culture;

            // Day 1 and day 3 are both rendered in the same pattern and provider, and any
            // occurrence of the day 1 text in the output is replaced with the adjusted day 3 text.
            string midnight = DateTime.FromOADate(3d).ToString(datePattern, provider);
            midnight = midnight.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            string start = DateTime.FromOADate(1d).ToString(datePattern, provider);
            string text = value.ToString(datePattern, provider);
            text = text.Replace(start, midnight);
            result.SetValue(ValueKind3.Text, text);
            return result;
        }

        // Values of 1 and above, and negative values, are formatted directly with the stored
        // culture.
        result.SetValue(ValueKind3.Text, value.ToString(datePattern, culture));
        return result;
    }

    /// <summary>
    /// Only the two culture-driven codes are refreshed here; a pattern parsed from a format string
    /// is kept.
    /// </summary>
    public override void ApplySettings(FormatSettings settings)
    {
        short code = CultureProvider.GetFormatCode();
        if (code == -3072)
        {
            culture = settings.GetCulture();
            datePattern = culture.DateTimeFormat.LongTimePattern;
        }
        else if (code == -2048)
        {
            culture = settings.GetCulture();
            datePattern = culture.DateTimeFormat.LongDatePattern;
        }
    }

    static DatePatternFormatter()
    {
        DateTime max = DateTime.MaxValue;
        // Keeping this bound 500 ms below the maximum means adding 500 ms to any value not above
        // it stays in range.
        upperBoundDate = max.AddMilliseconds(-500d);
    }
}
