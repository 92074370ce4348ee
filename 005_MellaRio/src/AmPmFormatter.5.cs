/*
 * Writes one of two texts for the time of day: amText for hours 0 through 11 and pmText for hours
 * 12 through 23, ignoring the serial number and the state.
 */
using System;
using System.Text;

internal class AmPmFormatter : DateFormatterBase
{
    private readonly string amText;
    private readonly string pmText;

    internal AmPmFormatter(FormatContext context, string pattern, string text, string amText, string pmText) : base(context, pattern, text)
    {
        this.amText = amText;
        this.pmText = pmText;
    }

    protected override void Format(FormatState state, DateTime date, double serial, StringBuilder output)
    {
        if (date.Hour < 12)
        {
            output.Append(amText);
            return;
        }
        output.Append(pmText);
    }
}
