/*
 * Writes a serial day value as a whole count of elapsed hours, minutes, seconds or days, chosen by
 * the unit given at construction, with a leading minus for negatives and zero padding to a minimum
 * digit count.
 */
using System;
using System.Text;
internal partial class DurationFormatter : DateFormat
{
    public override bool IsNegativeAllowed() => true;
    public override bool IsLiteral() => false;
    protected override void Append(FormatSource context, DateTime date, double serial, StringBuilder builder)
    {
        double num;
        // Days, hours and minutes first round the serial to the nearest millisecond and then
        // truncate, but the seconds scale rounds half away from zero, so 1.6 seconds gives 2 while
        // 1.6 minutes gives 1.
        if (!(scale > 72000.0))
        {
            num = Math.Round(serial * 86400000.0, 0) / 86400000.0 * scale;
        }
        else
        {
            num = ((!(serial < 0.0)) ? (serial * scale + 0.5) : (serial * scale - 0.5));
        }
        int num2 = (int)num;
        if (num2 < 0)
        {
            builder.Append('-');
            num2 = Math.Abs(num2);
        }
        string text = num2.ToString();
        int length = text.Length;
        // Zeros go after any minus sign and before the digits, so 36 with width 3 gives 036.
        while (length < padWidth)
        {
            builder.Append('0');
            length++;
        }
        builder.Append(text);
    }
    internal DurationFormatter(FormatContext context, string code, string token, int unit, int width)
        : base(context, code, token)
    {
        padWidth = width;
        switch (unit)
        {
            case 0:
                scale = 24.0;
                break;
            case 1:
                scale = 1440.0;
                break;
            case 2:
                scale = 86400.0;
                break;
            default:
                scale = 1.0;
                break;
        }
    }
}
