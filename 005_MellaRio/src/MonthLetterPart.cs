/*
 * Writes a single letter for a date's month. The month formatter built at construction is asked
 * first, and the first character of its output is used. When that output is null or empty, a fixed
 * letter chosen from the month number is appended instead.
 */
using System;
using System.Text;
using System.Linq;

internal class MonthLetterPart : DateFormatterBase
{
    DateFormatProvider monthFormatter;

    internal MonthLetterPart(FormatContext context, string format, string token)
        : base(context, format, token)
    {
        // The formatter is built once and reused for every date this part formats.
        monthFormatter = new DateFormatProvider(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ays0[", 8), false);
    }

    protected override void __n5feceb66ffc86f38d952786c(FormatContext2 context, DateTime date, double value, StringBuilder builder)
    {
        FormatResult3 result = monthFormatter.__n5feceb66ffc86f38d952786c(context, date, value, false);
        char[] chars = result.adiy();
        if (chars != null && chars.Length > 0)
        {
            builder.Append(chars[0]);
            return;
        }
        // Months that share a first letter map to it, e.g. 1, 6 and 7 all give J; a DateTime month
        // is always 1 through 12, so one letter is always appended.
        switch (date.Month)
        {
            case 1:
            case 6:
            case 7:
            {
                builder.Append('J');
                break;
            }
            case 2:
            {
                builder.Append('F');
                break;
            }
            case 3:
            case 5:
            {
                builder.Append('M');
                break;
            }
            case 4:
            case 8:
            {
                builder.Append('A');
                break;
            }
            case 9:
            {
                builder.Append('S');
                break;
            }
            case 10:
            {
                builder.Append('O');
                break;
            }
            case 11:
            {
                builder.Append('N');
                break;
            }
            case 12:
            {
                builder.Append('D');
                break;
            }
        }
        return;
    }
}
