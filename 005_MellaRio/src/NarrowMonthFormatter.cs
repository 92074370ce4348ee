/*
 * Writes a single character for the month of a date. It first formats through a Literal built with
 * empty text and, if that yields any characters, uses only the first one. Otherwise it falls back
 * to the first letter of the English month name.
 */
using System;
using System.Text;

internal class NarrowMonthFormatter : FormatPartBase
{
    private Literal literal;

    internal NarrowMonthFormatter(FormatContext workbook, string strDateTimeFormat, string strNumberFormat)
        : 
        base(workbook, strDateTimeFormat, strNumberFormat)
    {
        // Created once per formatter and reused for every call to AppendPart.
        literal = new Literal(workbook, "", false);
    }

    /// <summary>
    /// Override the method and output appropriate date and time information.
    /// </summary>
    protected override void AppendPart(DateArguments args, DateTime date, double value, StringBuilder builder)
    {
        // A null or empty literal result falls through to the fixed table below; otherwise
        // everything after the first character is dropped.
        FormatResult dateTimeResult = literal.Format(args, date, value, false);
        char[] chDayMonth = dateTimeResult.GetChars();
        if(chDayMonth!=null ){
            if (chDayMonth.Length > 0)
            {
                builder.Append(chDayMonth[0]);
                return;
            }
        }
        // The fallback is the initial of the English month name, so January, June and July all
        // give 'J'. DateTime.Month is always 1 to 12, so every date hits a case.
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
