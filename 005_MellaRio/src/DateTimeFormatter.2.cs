/*
 * Turns a date value into text, using either the culture's long time or long date pattern or a
 * pattern built from the format expression. The constructor picks the culture and pattern from the
 * context's language code, and for some languages it swaps in the Japanese or Korean calendar.
 * Format optionally rounds by half a second and lets the base class try first. Only when that
 * result is Invalid does it fall back to DateTime.ToString with the stored pattern and culture.
 * UpdateDate refreshes the culture and pattern after the settings change, but only for the two
 * system-format codes.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Formats dates with the system date and time formats and with the calendars of far east cultures.
/// </summary>
internal class DateTimeFormatter : CultureFormatterBase
{
    #region Constants

    /// <summary>
    /// Dates up to this value are rounded by half a second before formatting.
    /// </summary>
    private static DateTime s_maxValue = DateTime.MaxValue.AddMilliseconds(-500);

    #endregion

    #region Constructors

    internal DateTimeFormatter(FormatContext context, string expression, bool isJapaneseDate)
        : base(context, expression)
    {
        short language = m_context.LanguageCode;

        // These two codes use the culture's own long time or long date pattern, so the expression
        // is not parsed at all.
        if (language == -3072)
        {
            m_format = m_context.Settings.Culture;
            m_strPattern = m_format.DateTimeFormat.LongTimePattern;
        }
        else if (language == -2048)
        {
            m_format = m_context.Settings.Culture;
            m_strPattern = m_format.DateTimeFormat.LongDatePattern;
        }
        else if (language == 0)
        {
            m_format = m_context.Settings.Culture;
            m_strPattern = ParseFormats(expression, isJapaneseDate);
        }
        else
        {
            // Other languages get their own culture. The calendar is replaced only when language
            // flag 256 is set and the primary language matches.
            m_strPattern = ParseFormats(expression, isJapaneseDate);
            m_format = CodePageChecker.GetCulture(m_context.LanguageCode);

            if (IsLanguageFlagSet(256))
            {
                if (CodePageChecker.IsPrimaryLanguage(17, m_context.LanguageCode))
                {
                    m_format.DateTimeFormat.Calendar = new JapaneseCalendar();
                }
                else if (CodePageChecker.IsPrimaryLanguage(18, m_context.LanguageCode))
                {
                    m_format.DateTimeFormat.Calendar = new KoreanCalendar();
                }
            }
        }
    }

    #endregion

    #region IMethods

    protected override void ReplaceChar(char[] chars, int iStart, int iEnd)
    {
    }

    private string ParseFormats(string pattern, bool isJapaneseDate)
    {
        char[] chars = pattern.ToCharArray();
        StringBuilder builder = new StringBuilder(chars.Length);

        // For a Japanese date the whole expression goes through AppendPattern in one pass.
        // Otherwise the overload returns the index where the next token starts, and the loop ends
        // only because that index keeps advancing to the end.
        if (isJapaneseDate)
        {
            AppendPattern(chars, 0, chars.Length, builder);
        }
        else
        {
            int iStart = 0;
            while (iStart < chars.Length)
            {
                iStart = ParseFormats(chars, iStart, chars.Length, builder);
            }
        }

        return builder.ToString();
    }

    #endregion

    #region Overrides

    internal override FormattedResult Format(CellContext context, DateTime dt, double value, bool roundTime)
    {
        FormattedResult result;

        if (roundTime)
        {
            // Adding 500 ms to a date later than s_maxValue would pass DateTime.MaxValue and make
            // AddMilliseconds throw, so those dates skip rounding. An Invalid base result falls
            // back to the cell's own text.
            if (dt.CompareTo(s_maxValue) > 0)
            {
                result = base.Format(context, dt, value, roundTime);
                if (result.ValueType == CellValueType2.Invalid)
                {
                    result.SetValue(context.Text);
                }
                return result;
            }

            dt = dt.AddMilliseconds(500);
        }

        result = base.Format(context, dt, value, roundTime);
        if (result.ValueType != CellValueType2.Invalid)
        {
            return result;
        }

        // For serials in [0, 1), the text the pattern gives for OA day 1 is replaced inside dt's
        // text by the text it gives for OA day 3, after one character substitution.
        if (value >= 0 && value < 1)
        {
            DateTime mingval = DateTime.FromOADate(3);
            string text = mingval.ToString(m_strPattern, m_format);
            text = text.Replace(RecordTableEnumerator.b("、", 1), RecordTableEnumerator.b("㈁", 1));

            string strMinValueInPattern = DateTime.FromOADate(1).ToString(m_strPattern, m_format);
            string strTextInPattern = dt.ToString(m_strPattern, m_format);

            strTextInPattern = strTextInPattern.Replace(strMinValueInPattern, text);
            result.SetValue(CellValueType2.Text, strTextInPattern);
            return result;
        }

        // When the base result is Invalid and the value is outside [0, 1), the plain culture
        // formatting of dt is used.
        result.SetValue(CellValueType2.Text, dt.ToString(m_strPattern, m_format));
        return result;
    }

    public override void UpdateDate(FormatSettings settings)
    {
        short language = m_context.LanguageCode;

        // Other language codes keep the culture and pattern chosen in the constructor.
        if (language == -3072)
        {
            m_format = settings.Culture;
            m_strPattern = m_format.DateTimeFormat.LongTimePattern;
        }
        else if (language == -2048)
        {
            m_format = settings.Culture;
            m_strPattern = m_format.DateTimeFormat.LongDatePattern;
        }
    }

    #endregion
}
