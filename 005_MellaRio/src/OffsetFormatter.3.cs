/*
 * Formats a day-based value as a signed whole count of hours, minutes, seconds or days,
 * zero-padded to a minimum width. The constructor fixes a units-per-day factor from the unit code,
 * and Render scales each value by it.
 */
using System;
using System.Text;

internal class OffsetFormatter : BaseTextRenderer
{
    private const double MillisecondsPerDay = 86400000d;

    private double unitsPerDay;
    private int minDigits;

    /// <summary>
    /// Unit 0 means 24 per day, 1 means 1440 and 2 means 86400; any other code means 1, a count of
    /// days.
    /// </summary>
    internal OffsetFormatter(FormatContext context, string pattern, string text, int unit, int minDigits) : base(context, pattern, text)
    {
        this.minDigits = minDigits;
        switch (unit)
        {
            case 1:
                unitsPerDay = 1440d;
                return;
            case 0:
                unitsPerDay = 24d;
                return;
            default:
                break;
            case 2:
                unitsPerDay = 86400d;
                return;
        }
        unitsPerDay = 1d;
    }

    public override bool IsSigned()
    {
        return true;
    }

    public override bool IsDateDependent()
    {
        return false;
    }

    protected override void Render(FormatContext2 context, DateTime date, double value, StringBuilder builder)
    {
        int units;
        // Only the seconds factor passes this test, and it rounds half away from zero, so -0.5
        // second becomes -1.
        if (unitsPerDay > 72000d)
        {
            if (value < 0d)
            {
                units = (int)(value * unitsPerDay - 0.5);
            }
            else
            {
                units = (int)(value * unitsPerDay + 0.5);
            }
        }
        else
        {
            // Rounds to the millisecond first, then truncates toward zero: 1.75 days in hours is
            // 151200000 ms, which gives 42.
            units = (int)(Math.Round(value * MillisecondsPerDay, 0) / MillisecondsPerDay * unitsPerDay);
        }

        int magnitude = Math.Abs(units);
        string digits = magnitude.ToString();
        if (units < 0)
        {
            builder.Append('-');
        }
        // Padding comes after the sign, so -12 with minDigits 3 is written as -012.
        for (int count = digits.Length; count < minDigits; count++)
        {
            builder.Append('0');
        }
        builder.Append(digits);
    }
}
