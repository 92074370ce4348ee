/*
 * Appends a day-period designator for a date: the two strings passed to the constructor are stored
 * and one of them is chosen by the date's hour.
 */
using System;
using System.Text;

internal class DayPeriodFormat : FormatElement
{
    private string amDesignator;
    private string pmDesignator;

    // Constructors
    internal DayPeriodFormat(FormatContext context, string pattern, string text, string am, string pm) : base(context, pattern, text)
    {
        this.amDesignator = am;
        this.pmDesignator = pm;
    }

    protected override void AppendDayPeriod(FormatTarget target, DateTime date, double value, StringBuilder builder)
    {
        // Hours 0 to 11 get the AM string and 12 to 23 the PM string, so 12:30 appends
        // pmDesignator and 00:15 appends amDesignator.
        if (date.Hour < 12)
        {
            builder.Append(this.amDesignator);
            return;
        }
        builder.Append(this.pmDesignator);
    }
}
