/*
 * Writes the first letter of a date's month: it formats the date through an inner DateFormatter
 * built with a fixed pattern from RecordTableEnumerator.b and keeps the first character of that
 * output.
 */
using System;
using System.Text;

internal class MonthLetterFormatter : DateFormatterBase
{
    private readonly DateFormatter monthFormatter;

    internal MonthLetterFormatter(FormatContext context, string pattern, string text) : base(context, pattern, text)
    {
        monthFormatter = new DateFormatter(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), false);
    }

    protected override void Format(FormatState state, DateTime date, double serial, StringBuilder output)
    {
        DigitBuffer monthName = monthFormatter.Format(state, date, serial, false);
        char[] chars = monthName.GetChars();
        if (chars != null && chars.Length > 0)
        {
            output.Append(chars[0]);
            return;
        }

        // Used only when the inner formatter gives no characters; June and July share J with
        // January, and May shares M with March.
        switch (date.Month)
        {
            case 1:
            case 6:
            case 7:
                output.Append('J');
                return;
            case 2:
                output.Append('F');
                return;
            case 3:
            case 5:
                output.Append('M');
                return;
            case 4:
            case 8:
                output.Append('A');
                return;
            case 9:
                output.Append('S');
                return;
            case 10:
                output.Append('O');
                return;
            case 11:
                output.Append('N');
                return;
            case 12:
                output.Append('D');
                return;
        }
    }
}
