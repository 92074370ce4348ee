/*
 * Renders a spreadsheet serial date as text. ApplyFormat turns the double into a DateTime and
 * formats it with the instance's formatString and the supplied culture. FindMatch uses the shared
 * compiled regex to locate this formatter's token in a format string. PrepareFormat runs the base
 * preparation and then upper-cases the format string that ApplyFormat later uses.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

internal class DateIndexFormatter : FormatterBase
{
    private const string DayPadding = "00";
    private const int YearDigits = 4;
    private const int MonthMaxLength = 3;
    private const int DayMaxLength = 3;
    private const string MonthPadding = "00";
    private static readonly Regex formatRegex;

    public DateIndexFormatter()
    {
    }

    public override int FindMatch(string format, int startIndex)
    {
        return FindMatch(formatRegex, format, startIndex);
    }

    public override string ApplyFormat(ref double value, bool flag, CultureInfo culture, FormatOptions options)
    {
        DateTime dateTime = DateTime.Now;
        // Values outside the range that DateTime.FromOADate accepts are clamped to
        // DateTime.MaxValue or DateTime.MinValue instead of being converted.
        if (value > 2958465.99999999)
        {
            dateTime = DateTime.MaxValue;
        }
        else if (value < -657435.0)
        {
            dateTime = DateTime.MinValue;
        }
        else
        {
            dateTime = DateTime.FromOADate(value);
        }
        // A prefix string is prepended to the format, and Substring(1) removes the first character
        // of the formatted output.
        return dateTime.ToString(RecordTableEnumerator.b("", 16) + this.formatString, culture).Substring(1);
    }

    public override string ConvertFormat(string format, bool flag)
    {
        return string.Empty;
    }

    internal override TokenKind2 TokenKind
    {
        get { return TokenKind2.Date; }
    }

    protected override void PrepareFormat()
    {
        base.PrepareFormat();
        this.formatString = this.formatString.ToUpper();
    }

    static DateIndexFormatter()
    {
        DateIndexFormatter.formatRegex = new Regex(RecordTableEnumerator.b("", 9), RegexOptions.Compiled);
    }
}
