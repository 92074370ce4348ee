using System;
using System.Text;

internal class RelativeTimeUnitFormatter : FormatToken
{
    /// <summary>
    /// Zero or less means no padding.
    /// </summary>
    internal int minimumDigits;    // zero padding
    internal double unitsPerDay;   // time units contained in one day

    internal RelativeTimeUnitFormatter(FormatContext context, String text, String format, int unitKind, int digits) :
        base(context, text, format)
    {
        minimumDigits = digits;

        // Switch on the unit that the day fraction is converted to
        switch (unitKind)
        {
            case 1:
                unitsPerDay = 1440d;
                return;
            case 0:
                unitsPerDay = 24d;
                return;
            case 2:
                unitsPerDay = 86400d;
                return;
            default:
                break;
        }
        // Any other unit kind counts whole days.
        unitsPerDay = 1d;
    }

    public override bool IsDate()
    {
        return true;
    }

    public override bool IsTime()
    {
        return false;
    }

    protected override void FormatValue(FormatSource source, DateTime dateValue, double dayFraction, System.Text.StringBuilder builder)
    {
        int newNumerator;

        String sNumerator;

        int len;

        // Only the seconds unit (86400 per day) passes this test, and it rounds half away from
        // zero, so 0.5 second becomes 1 and -0.5 becomes -1. Other units round the fraction to
        // whole milliseconds and then truncate toward zero, so 0.99 day in hours gives 23.
        if (unitsPerDay > 72000d)
        {
            if (dayFraction < 0d)
            {
                newNumerator = (int)(dayFraction * unitsPerDay - 0.5);
            }
            else
            {
                newNumerator = (int)(dayFraction * unitsPerDay + 0.5);
            }
        }
        else
        {
            // Decimal math can produce long strings when numeric values consist of full time-of-day plus a small value.
            // This problem is resolved by the Round function.
            newNumerator = (int)(System.Math.Round(dayFraction * 86400000d, 0) / 86400000d * unitsPerDay);
        }

        sNumerator = System.Math.Abs(newNumerator).ToString();

        // The sign is written before the padding zeros, so -5 with three minimum digits gives
        // "-005".
        if (newNumerator < 0)
        {
            builder.Append('-');
        }

        len = sNumerator.Length;

        // Pad with zeros up to the minimum digit count.
        while (len < minimumDigits)
        {
            builder.Append('0');
            len++;
        }

        builder.Append(sNumerator);
    }
}
