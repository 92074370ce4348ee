internal partial class DayFractionFormat : DateFormatterBase
{
    #region __init
    internal DayFractionFormat(FormatContext context, string formatString, string section, int unit, int digits)
    : base (context, formatString, section)
    {
        ahux = digits;
        // unit picks the per-day multiplier in ahuw: 0 gives 24 (hours), 1 gives 1440 (minutes), 2
        // gives 86400 (seconds), and any other value gives 1 (whole days).
        switch (unit)
        {
            case 1:
                ahuw = 1440d;
                break;
            case 2:
                ahuw = 86400d;
                break;
            case 0:
                ahuw = 24d;
                break;
            default:
                ahuw = 1d;
                break;
        }
    }
    #endregion

    #region IsNegativeAllowed
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsNegativeAllowed()
    {
        return true;
    }
    #endregion

    #region __n5feceb66ffc86f38d952786c
    [System.Runtime.CompilerServices.SpecialName]
    public override bool __n5feceb66ffc86f38d952786c()
    {
        return false;
    }
    #endregion

    #region __n5feceb66ffc86f38d952786c
    protected override void __n5feceb66ffc86f38d952786c(FormatContext2 context, System.DateTime date, double value, System.Text.StringBuilder builder)
    {
        int num;
        // Only the seconds multiplier exceeds 72000; it rounds half away from zero, so 0.00001
        // days gives 0.864 seconds and then 1.
        if (ahuw > 72000d)
        {
            if (value < 0d)
            {
                num = (int) (value * ahuw - 0.5);
            }
            else
            {
                num = (int) (value * ahuw + 0.5);
            }
        }
        else
        {
            // Rounds the value to whole milliseconds first, then scales and truncates toward zero,
            // so 0.99 days with ahuw 24 gives 23.76 and then 23.
            num = (int) (System.Math.Round(value * 86400000d, 0) / 86400000d * ahuw);
        }

        string text = System.Math.Abs(num).ToString();
        if (num < 0)
        {
            builder.Append('-');
        }

        // Zeros pad the digits after any minus sign up to ahux, so -5 with ahux 3 prints "-005".
        for (int count = text.Length; count < ahux; count++)
        {
            builder.Append('0');
        }

        builder.Append(text);
    }
    #endregion
}
