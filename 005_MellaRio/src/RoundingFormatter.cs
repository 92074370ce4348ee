/*
 * Handles scientific number formats through shared fields. The format parser reads the pattern up
 * to the first E or e, then its exponent part, setting anlw from StateHelper and clearing anlx if
 * a minus follows the E. The value method scales a number to a mantissa near 1 to 10, rounds it
 * via NumberRounder.ztn with anlw and scales back. The char-array method records where the
 * separator and exponent marker fall and inserts a plus after the marker when anlx is true.
 */
using System;

internal partial class RoundingFormatter : NumberFormatBase
{
  internal RoundingFormatter(FormatContext2 context, string format)
    : base(context, format)
  {
  }

  protected override double __n5feceb66ffc86f38d952786c(double value)
  {
    bool negative = false;
    if (value < 0.0)
    {
      negative = true;
      value = -value;
    }
    // Zero returns early because Log10(0) is negative infinity.
    if (value == 0.0)
      return 0.0;
    // For 1234.5 the exponent is 3 and scale 1000, so the mantissa is 1.2345.
    int exponent = (int) Math.Floor(Math.Log10(value));
    double scale = Math.Pow(10.0, (double) exponent);
    value /= scale;
    // A tiny bias pushes a mantissa stored just below a halfway point over it before rounding.
    value += 5E-15;
    value = NumberRounder.ztn(value, this.anlw);
    value *= scale;
    if (!negative)
      return value;
    return -value;
  }

  protected override char[] __n5feceb66ffc86f38d952786c(
    char[] chars,
    int[] positions,
    int[] kinds)
  {
    positions[1] = -1;
    for (int index = 0; index < chars.Length; ++index)
    {
      char ch = chars[index];
      if (ch == this.aeup())
      {
        positions[1] = index;
        kinds[1] = 1;
        continue;
      }
      if (ch != 'e' && ch != 'E')
        continue;
      if (positions[1] < 0)
      {
        positions[1] = index;
        kinds[1] = 0;
      }
      positions[2] = index;
      if (index + 1 >= chars.Length)
        return chars;
      char next = chars[index + 1];
      if (next == '-' || next == '+')
      {
        kinds[2] = 2;
        return chars;
      }
      if (!this.anlx)
      {
        kinds[2] = 1;
        return chars;
      }
      // Copies the digits with a plus inserted after the marker, so 1.5E3 becomes 1.5E+3 and
      // positions[3] gets the new length.
      char[] chArray = new char[chars.Length + 1];
      Array.Copy(chars, 0, chArray, 0, index + 1);
      chArray[index + 1] = '+';
      Array.Copy(chars, index + 1, chArray, index + 2, chars.Length - index - 1);
      chars = chArray;
      kinds[2] = 2;
      positions[3] = chars.Length;
      return chars;
    }
    // Without an exponent marker the separator position defaults to the end of the digits.
    if (positions[1] < 0)
    {
      positions[1] = chars.Length;
      kinds[1] = 0;
    }
    positions[2] = chars.Length;
    kinds[2] = 0;
    return chars;
  }

  protected override void __n5feceb66ffc86f38d952786c(
    char[] format,
    int index,
    int end,
    OutputBuffer output)
  {
    bool zeroSeen = false;
    bool signAllowed = false;
    this.anlx = true;
    this.anlw = StateHelper.acmi();
    StateHelper.acmg(-1);
    StateHelper.acml(-1);
    while (index < end)
    {
      char ch = format[index];
      if (ch != 'E' && ch != 'e')
      {
        index = this.aeup(format, index, end, output);
        continue;
      }
      if (StateHelper.acmm() >= 0)
      {
        output.azjy().Append(format[index]);
        ++index;
        continue;
      }
      if (StateHelper.acmj() >= 0)
      {
        this.anlv = StateHelper.acmj();
        output.azjx(false, StateHelper.acmj() + 1);
      }
      else
      {
        this.anlv = output.azjz().Length;
        output.azjx(true, this.anlv);
        output.azjx(true, this.anlv);
      }
      StateHelper.acml(output.azjz().Length);
      output.azjz().Append('E');
      zeroSeen = false;
      signAllowed = true;
      ++index;
      break;
    }
    while (index < end)
    {
      switch (format[index])
      {
        case '#':
          output.azjw();
          // After a 0 in the exponent, later # also become 0, so 0# yields 00.
          output.azjz().Append(zeroSeen ? '0' : '#');
          ++index;
          break;
        case '+':
          if (signAllowed)
          {
            signAllowed = false;
            ++index;
          }
          else
            index = this.aeup(format, index, end, output);
          break;
        case '-':
          if (signAllowed)
          {
            signAllowed = false;
            this.anlx = false;
            ++index;
          }
          else
            index = this.aeup(format, index, end, output);
          break;
        case '.':
          output.azjy().Append(this.aeup());
          ++index;
          // Everything after the point is consumed here: # is skipped and any other character goes
          // through gdl into azjy.
          while (index < end)
          {
            if (format[index] == '#')
              ++index;
            else
              index = this.gdl(format, index, end, output.azjy());
          }
          break;
        case '0':
          output.azjw();
          zeroSeen = true;
          output.azjz().Append('0');
          ++index;
          break;
        case '?':
          output.azjx(false);
          output.azjw();
          output.azjz().Append(zeroSeen ? '0' : '#');
          ++index;
          break;
        default:
          index = this.aeup(format, index, end, output);
          break;
      }
    }
    output.azjx(true, output.azjz().Length);
    // Drops every # after position acmm(); if nothing is left past it, a 0 is appended, so with
    // acmm() at 0 the text E## ends as E0.
    for (int position = output.azjz().Length - 1; position > StateHelper.acmm(); --position)
    {
      if (output.azjz()[position] == '#')
        output.azjz().Remove(position, 1);
    }
    if (StateHelper.acmm() + 1 == output.azjz().Length)
      output.azjz().Append('0');
  }
}
