/*
 * Writes one of two caller-supplied texts for a date: the first for hours 0 through 11, the second
 * for hours 12 through 23.
 */
using System;
using System.Text;

internal class AmPmFormatter : FormatPartBase
{
    private string amText;

    private string pmText;

    internal AmPmFormatter(FormatContext context, string dateTimeFormat, string numberFormat, string am, string pm)
        : base(context, dateTimeFormat, numberFormat)
    {
        amText = am;
        pmText = pm;
    }

    protected override void AppendPart(DateArguments args, DateTime date, double value, StringBuilder builder)
    {
        // Only the hour decides, so midnight (hour 0) takes the first text and noon (hour 12) the
        // second.
        if (date.Hour < 12)
        {
            builder.Append(amText);
        }
        else
        {
            builder.Append(pmText);
        }
    }
}
