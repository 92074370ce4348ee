/*
 * Appends a single letter for a date's month. It first evaluates a DateElementFormat set up in the
 * constructor and keeps the first character of its result. Only when that result is null or empty
 * does it fall back to a fixed letter chosen by month number.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class MonthInitialFormat : FormatElement
{
    private DateElementFormat monthNameFormat;

    // Constructors
    internal MonthInitialFormat(FormatContext context, string pattern, string text) : base(context, pattern, text)
    {
        int key = 15;
        // The helper is built once per element and reused on every append, with its pattern taken
        // from RecordTableEnumerator.b and key 15.
        this.monthNameFormat = new DateElementFormat(context, RecordTableEnumerator.b("", key), false);
    }

    protected override void AppendMonthInitial(FormatTarget target, DateTime date, double value, StringBuilder builder)
    {
        FormatResult result = this.monthNameFormat.Evaluate(target, date, value, false);
        char[] characters = result.GetCharacters();
        // A result such as "March" appends just 'M' and returns.
        if (characters != null && characters.Length > 0)
        {
            builder.Append(characters[0]);
            return;
        }

        // DateTime.Month is always 1 to 12, so one case matches every date; the letters are
        // English month initials, e.g. month 9 appends 'S', and months 1, 6 and 7 all append 'J'.
        switch (date.Month)
        {
            case 1:
                builder.Append('J');
                break;
            case 2:
                builder.Append('F');
                break;
            case 3:
                builder.Append('M');
                break;
            case 4:
                builder.Append('A');
                break;
            case 5:
                builder.Append('M');
                break;
            case 6:
                builder.Append('J');
                break;
            case 7:
                builder.Append('J');
                break;
            case 8:
                builder.Append('A');
                break;
            case 9:
                builder.Append('S');
                break;
            case 10:
                builder.Append('O');
                break;
            case 11:
                builder.Append('N');
                break;
            case 12:
                builder.Append('D');
                break;
        }
    }
}
