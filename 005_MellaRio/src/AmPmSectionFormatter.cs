/*
 * Appends one of two designator strings, both fixed at construction, chosen only by the hour of
 * the given DateTime; the double value is not used.
 */
using System;
using System.Text;

internal class AmPmSectionFormatter : SectionFormatterBase
{
    private string amDesignator;
    private string pmDesignator;

    internal AmPmSectionFormatter(FormatContext2 context, string pattern, string token, string amDesignator, string pmDesignator) : base(context, pattern, token)
    {
        this.amDesignator = amDesignator;
        this.pmDesignator = pmDesignator;
    }

    protected override void __n5feceb66ffc86f38d952786c(FormatWriter writer, DateTime dateTime, double value, StringBuilder builder)
    {
        // Hour runs from 0 to 23, so 00:00 through 11:59 append the AM string and 12:00 onward
        // append the PM string.
        if (dateTime.Hour < 12)
        {
            builder.Append(this.amDesignator);
        }
        else
        {
            builder.Append(this.pmDesignator);
        }
    }
}
