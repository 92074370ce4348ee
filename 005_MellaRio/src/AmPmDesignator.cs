/*
 * Appends one of two fixed designator strings for a date, chosen by its hour, as a token within
 * the shared format-token machinery.
 */
using System;
using System.Text;

/// <summary>
///   'AM/PM', morning/evening format specification for use in time formats
/// </summary>
internal class AmPmDesignator : FormatToken
{
    private string fFull0;
    private string fFull1;

    internal AmPmDesignator(FormatContext context, string specifier, string eastAsianSpecifier, string fullLower, string fullUpper)
        : base(context, specifier, eastAsianSpecifier)
    {
        fFull0 = fullLower;
        fFull1 = fullUpper;
    }

    protected override void AppendSymbol(FormatSource source, DateTime date, double fraction, StringBuilder sb)
    {
        // Hours 0 to 11 append the first string and hours 12 to 23 append the second.
        if (date.Hour < 12)
            sb.Append(fFull0);
        else
            sb.Append(fFull1);
    }
}
