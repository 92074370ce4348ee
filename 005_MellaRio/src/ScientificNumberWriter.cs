/*
 * Formats a double through a scientific pattern, remembering how many builder characters come
 * before the decimal point, or before the exponent when there is no point. For values whose
 * exponent lies within that count, a second pattern is built from a prefix string plus the pattern
 * tail. The string azjv from the applied settings is inserted when the output lacks it.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Text;

class ScientificNumberWriter : NumberFormatterBase
{
  internal ScientificNumberWriter(FormatContext A_0, string A_1)
    : base(A_0, A_1)
  {
    ApplySettings(CharBufferPool.aewf());
  }

  protected override void __n5feceb66ffc86f38d952786c(char[] A_0, int A_1, int A_2)
  {
    azju = -1;
    StringBuilder sb = new StringBuilder(A_2 - A_1 + 1);
    jqw(A_0, A_1, A_2, sb);
    azjt = sb.ToString();
    // Patterns with no exponent, or with at most one character before the point, get no second
    // pattern.
    if (azju <= 1)
      return;
    if (NumberFormatOptions.acmz() > -1)
      azjw = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), azjt.Substring(azjt.IndexOf('.')));
    else
      azjw = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), azjt.Substring(azjt.IndexOf('E')));
  }

  protected override int __n5feceb66ffc86f38d952786c(char[] A_0, int A_1, int A_2, StringBuilder A_3)
  {
    char ch = A_0[A_1];
    if (ch == '.')
    {
      // The point is recorded as -length - 2 so that it differs from -1, and at the exponent this
      // becomes the length: a '.' after 3 characters stores -5, then 3.
      if (azju == -1)
        azju = -A_3.Length - 2;
      return base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, A_3);
    }
    if (ch == 'E' || ch == 'e')
    {
      if (azju >= 0)
        return base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, A_3);
      if (azju != -1)
        azju = -azju - 2;
      else
        azju = A_3.Length;
      // Both 'e' and 'E' are stored as 'E'.
      A_3.Append('E');
      ++A_1;
      return A_1;
    }
    return base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, A_3);
  }

  protected override double __n5feceb66ffc86f38d952786c(double A_0)
  {
    if (A_0 == 0.0)
      return 0.0;
    return NumberParser.zud(A_0, NumberFormatOptions.acmy());
  }

  internal override void __n5feceb66ffc86f38d952786c(CellContext A_0, double A_1, FormattedResult A_2)
  {
    string instr = (string) null;
    if (azju > 1 && A_1 != 0.0)
    {
      // The cast truncates toward zero, so 12345 gives 4 and 0.005 gives -2; zero is excluded
      // because its logarithm is infinite.
      int exponent = (int) Math.Log10(Math.Abs(A_1));
      if (Math.Abs(exponent) <= azju)
        instr = A_1.ToString(azjw, (IFormatProvider) azjs);
    }
    if (instr == null)
      instr = A_1.ToString(azjt, (IFormatProvider) azjs);
    if (NumberFormatOptions.acmz() > -1 && instr.IndexOf(azjv) < 0)
    {
      // Without an exponent part, azjv goes at the end; otherwise it goes before the first 'E'.
      if (azju <= -1)
      {
        instr = instr + azjv;
      }
      else
      {
        int position = instr.IndexOf('E');
        instr = instr.Substring(0, position) + azjv + instr.Substring(position);
      }
    }
    A_2.aevo(CellValueType2.Text, instr);
  }

  private void ApplySettings(FormatSettings A_0)
  {
    azjs = A_0.nyx();
    azjv = A_0.nzc().ajhf();
  }

  public override void Configure(FormatSettings A_0)
  {
    ApplySettings(A_0);
  }
}
