/*
 * Appends one of two fixed strings for a date as a date-format token: the first for hours 0
 * through 11, the second from noon onward.
 */
using System;
using System.Text;
using System.Linq;

internal class AmPmPart : DateFormatterBase
{
    string amText;
    string pmText;

    internal AmPmPart(FormatContext context, string format, string token, string am, string pm)
        : base(context, format, token)
    {
        amText = am;
        pmText = pm;
    }

    protected override void __n5feceb66ffc86f38d952786c(FormatContext2 context, DateTime date, double value, StringBuilder builder)
    {
        if (date.Hour < 12)
        {
            builder.Append(amText);
        }
        else
        {
            builder.Append(pmText);
        }

        return;
    }

}
