/*
 * Formats doubles with a pattern that contains an exponent marker. While the pattern is parsed,
 * axem records how many pattern characters come before the decimal point, or before the 'E' when
 * there is no point. axel keeps the whole pattern, and when axem exceeds 1, axeo keeps only its
 * tail. Output picks axeo or axel from the value's decimal exponent and then inserts axen.
 * Settings from FormatUtil.acwk() apply until Configure replaces them.
 */
using System;
using System.Text;
internal partial class ScientificFormatter : FormatNode
{
  internal ScientificFormatter(FormatContext context, string format) : base(context, format)
  {
    ApplySettings(FormatUtil.acwk());
  }
  protected override void __n5feceb66ffc86f38d952786c(char[] format, int start, int end)
  {
    // -1 means no marker seen yet; a value left from an earlier parse would corrupt the negative
    // encoding used by the character hook.
    axem = -1;
    StringBuilder builder = new StringBuilder(end - start + 1);
    this.hwr(format, start, end, builder);
    axel = builder.ToString();
    if (axem <= 1) {
      return;
    }
    if (hwp.aamq() <= -1) {
      axeo = "" + axel.Substring(axel.IndexOf('E'));
    } else {
      axeo = "" + axel.Substring(axel.IndexOf('.'));
    }
  }
  protected override int __n5feceb66ffc86f38d952786c(char[] format, int position, int end, StringBuilder builder)
  {
    char current = format[position];
    if (current == '.') {
      if (axem == -1) {
        // Stores the builder length at the first '.' as a negative number, so it can't be mistaken
        // for an exponent position: length 3 becomes -5.
        axem = -builder.Length - 2;
      }
      return base.__n5feceb66ffc86f38d952786c(format, position, end, builder);
    }
    if (current == 'E' || current == 'e') {
      if (axem >= 0) {
        return base.__n5feceb66ffc86f38d952786c(format, position, end, builder);
      }
      if (axem != -1) {
        // Decodes the '.' position, so -5 becomes 3 for "000.0E0"; the marker is appended as
        // uppercase so later IndexOf('E') finds it for either case.
        axem = -axem - 2;
      } else {
        axem = builder.Length;
      }
      builder.Append('E');
      position++;
      return position;
    }
    return base.__n5feceb66ffc86f38d952786c(format, position, end, builder);
  }
  protected override double __n5feceb66ffc86f38d952786c(double value)
  {
    if (value == 0.0) {
      return 0.0;
    }
    return MathUtil.xvg(value, hwp.aamp());
  }
  internal override void __n5feceb66ffc86f38d952786c(FormatArgs args, double value, CellValueSink sink)
  {
    string text = null;
    if (axem > 1 && value != 0.0) {
      int exponent = (int)Math.Log10(Math.Abs(value));
      // E.g. pattern "000.0E0" gives axem 3, and 123.4 has exponent 2, so it is formatted with
      // axeo ".0E0".
      if (Math.Abs(exponent) <= axem) {
        text = value.ToString(axeo, axek);
      }
    }
    if (text == null) {
      text = value.ToString(axel, axek);
    }
    if (hwp.aamq() > -1 && text.IndexOf(axen) < 0) {
      if (axem <= -1) {
        text = text + axen;
      } else {
        int position = text.IndexOf('E');
        text = text.Substring(0, position) + axen + text.Substring(position);
      }
    }
    sink.acvt(OutputKind.Number, text);
  }
  private void ApplySettings(FormatSettings settings)
  {
    axek = settings.mdp();
    axen = settings.mdu().ahgt();
  }
  public override void Configure(FormatSettings settings)
  {
    ApplySettings(settings);
  }
}
