/*
 * Renders an elapsed-time section by scaling a numeric value to a whole count of hours, minutes or
 * seconds, rounding it, and writing it with its sign and leading zeros up to a minimum width.
 */
using System;
using System.Text;

internal partial class DurationFormatter : FormatSection
{
    internal DurationFormatter(ExportOptions options, string pattern, string text, int unit, int minDigits)
      : base(options, pattern, text)
    {
      this.digits = minDigits;
      // Units 0, 1 and 2 select 24, 1440 and 86400, the hours, minutes and seconds in a day; any
      // other unit leaves the value unscaled.
      switch (unit)
      {
        case 0:
          this.scale = 24.0;
          break;
        case 1:
          this.scale = 1440.0;
          break;
        case 2:
          this.scale = 86400.0;
          break;
        default:
          this.scale = 1.0;
          break;
      }
    }

    public override bool IsElapsed()
    {
      return true;
    }

    public override bool RequiresPositive()
    {
      return false;
    }

    protected override void AppendValue(EvalContext context, DateTime date, double value, StringBuilder builder)
    {
      int number;
      // Only the seconds scale exceeds 72000. Other scales first round the value to whole
      // milliseconds of a day and then truncate, so 1.5 at scale 24 gives 36. Seconds instead
      // round half away from zero.
      if (this.scale <= 72000.0)
        number = (int) (Math.Round(value * 86400000.0, 0) / 86400000.0 * this.scale);
      else if (value < 0.0)
        number = (int) (value * this.scale - 0.5);
      else
        number = (int) (value * this.scale + 0.5);
      string str = Math.Abs(number).ToString();
      if (number < 0)
        builder.Append('-');
      // Zeros are written after the sign, so -5 with two digits gives -05.
      for (int length = str.Length; length < this.digits; ++length)
      {
        builder.Append('0');
      }
      builder.Append(str);
    }
}
