/*
 * Writes a day-based value as a whole count of units, scaled by the multiplier chosen in the
 * constructor and zero-padded to a minimum digit count.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

internal partial class OffsetFormatter : FormatterBase {
  internal OffsetFormatter(FormatContext context, string pattern, string text, int unit, int
  minDigits) : base(context, pattern, text) {

    ajgr = minDigits;
    int num = unit;
    switch (num) {
    case 1:
      ajgq = 1440d;
      return;
    case 0:
      ajgq = 24d;
      return;
    default:

      break;

    case 2:
      ajgq = 86400d;
      return;
    }
    ajgq = 1d;
  }

  [SpecialName]
  public override bool IsFixedLength() {
    return true;
  }

  [SpecialName]
  public override bool IsSingleSegment() {
    return false;
  }

  protected override void FormatPart(CellWriter writer,
  DateTime date, double value, StringBuilder builder) {
    int total;
    // Only the 86400 scale rounds half away from zero. Smaller scales round to 1/86,400,000 and
    // then truncate, so 1.5 at scale 24 gives 36.
    if (ajgq > 72000d) {
      if (value < 0d) {
        total = (int)(value * ajgq - 0.5d);
      } else {
        total = (int)(value * ajgq + 0.5d);
      }
    } else {
      total = (int)(Math.Round(value * 8.64E+07d, 0) / 8.64E+07d *
      ajgq);
    }
    string digits = Math.Abs(total).ToString();
    if (total < 0) {
      builder.Append('-');
    }
    // Padding counts digits only, so the sign comes before the zeros: -5 with three minimum digits
    // becomes "-005".
    for (int length = digits.Length; length < ajgr; length++) {
      builder.Append('0');
    }
    builder.Append(digits);
  }
}
