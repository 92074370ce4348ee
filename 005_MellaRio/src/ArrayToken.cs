/*
 * Formats numbers in scientific notation from a pattern string. ParsePattern is where
 * showExponentSign and significantDigits are set, and it turns the pattern into a digit template
 * plus literal text, recording the decimal and exponent positions in NumberFormatOptions.
 * NormalizeExponent later reads showExponentSign to decide whether an explicit '+' is inserted
 * after the exponent marker. RoundValue then rounds a value to significantDigits before it is laid
 * out.
 */
using System;

internal class ArrayToken : FormatterBase
{
  internal ArrayToken(FormatContext context, string pattern)
    : base(context, pattern)
  {
  }

  /// <summary>
  /// Scales the magnitude into a mantissa from 1 up to 10, rounds that, then scales back and
  /// restores the sign. For example, -1234.5 gives exponent 3, scale 1000 and mantissa 1.2345. The
  /// tiny 5E-15 bias nudges mantissas that sit just below a rounding boundary.
  /// </summary>
  protected override double RoundValue(double value)
  {
    // Zero returns early because Log10(0) is negative infinity, which would produce an invalid
    // exponent.
    if (value == 0.0)
      return 0.0;
    bool negative = false;
    if (value < 0.0)
    {
      negative = true;
      value = -value;
    }
    int exponent = (int) Math.Floor(Math.Log10(value));
    double scale = Math.Pow(10.0, (double) exponent);
    value /= scale;
    value += 5E-15;
    value = NumberParser.RoundToDigits(value, significantDigits);
    value *= scale;
    return negative ? -value : value;
  }

  /// <summary>
  /// Slot 1 records where the integer part ends: kind 1 if at a decimal separator, kind 0
  /// otherwise. Slot 2 records the exponent marker, with kind 2 for an explicit sign and kind 1 for
  /// a suppressed sign. Only the first 'e' or 'E' is handled.
  /// </summary>
  protected override char[] NormalizeExponent(char[] pattern, int[] positions, int[] kinds)
  {
    positions[1] = -1;
    for (int index = 0; index < pattern.Length; index++)
    {
      char ch = pattern[index];
      if (ch == DecimalSeparator())
      {
        positions[1] = index;
        kinds[1] = 1;
        continue;
      }
      if (ch != 'e' && ch != 'E')
        continue;
      // Without an earlier separator, the integer part ends at the exponent marker.
      if (positions[1] < 0)
      {
        positions[1] = index;
        kinds[1] = 0;
      }
      positions[2] = index;
      // A marker at the very end returns the pattern unchanged without setting kinds[2].
      if (index + 1 >= pattern.Length)
        return pattern;
      char sign = pattern[index + 1];
      if (sign == '-' || sign == '+')
      {
        kinds[2] = 2;
        return pattern;
      }
      if (!showExponentSign)
      {
        kinds[2] = 1;
        return pattern;
      }
      // Inserts '+' after the marker, so "0.00E00" becomes "0.00E+00" with positions[3] set to 8.
      char[] result = new char[pattern.Length + 1];
      Array.Copy(pattern, 0, result, 0, index + 1);
      result[index + 1] = '+';
      Array.Copy(pattern, index + 1, result, index + 2, pattern.Length - index - 1);
      kinds[2] = 2;
      positions[3] = result.Length;
      return result;
    }
    // With no exponent marker, both boundaries fall at the end of the pattern.
    if (positions[1] < 0)
    {
      positions[1] = pattern.Length;
      kinds[1] = 0;
    }
    positions[2] = pattern.Length;
    kinds[2] = 0;
    return pattern;
  }

  protected override void ParsePattern(char[] pattern, int start, int end, NumberBuffer buffer)
  {
    showExponentSign = true;
    significantDigits = NumberFormatOptions.GetSignificantDigits();
    NumberFormatOptions.SetDecimalPosition(-1);
    NumberFormatOptions.SetExponentPosition(-1);
    // Tokens before the first E go to ParseToken. After the first E, the inner loop consumes the
    // rest of the pattern, so the outer loop ends there.
    while (start < end)
    {
      char ch = pattern[start];
      if (ch != 'E' && ch != 'e')
      {
        start = ParseToken(pattern, start, end, buffer);
        continue;
      }
      // Any E after an exponent position has been recorded is treated as literal text.
      if (NumberFormatOptions.GetExponentPosition() >= 0)
      {
        buffer.GetLiterals().Append(pattern[start]);
        ++start;
        continue;
      }
      if (NumberFormatOptions.GetDecimalPosition() >= 0)
      {
        decimalPosition = NumberFormatOptions.GetDecimalPosition();
        buffer.UpdateState(false, NumberFormatOptions.GetDecimalPosition() + 1);
      }
      else
      {
        decimalPosition = buffer.GetDigits().Length;
        buffer.UpdateState(true, decimalPosition);
        buffer.UpdateState(true, decimalPosition);
      }
      NumberFormatOptions.SetExponentPosition(buffer.GetDigits().Length);
      buffer.GetDigits().Append('E');
      // In the exponent, '#' becomes '0' once a '0' has been seen. Only the first '+' or '-'
      // counts as the sign, and '-' turns off the forced sign.
      bool zeroSeen = false;
      bool signPending = true;
      ++start;
      while (start < end)
      {
        char exponentChar = pattern[start];
        switch (exponentChar)
        {
          case '#':
            buffer.MarkDigit();
            buffer.GetDigits().Append(zeroSeen ? '0' : '#');
            ++start;
            break;
          case '+':
            if (!signPending)
            {
              start = ParseToken(pattern, start, end, buffer);
              break;
            }
            signPending = false;
            ++start;
            break;
          case '-':
            if (!signPending)
            {
              start = ParseToken(pattern, start, end, buffer);
              break;
            }
            signPending = false;
            showExponentSign = false;
            ++start;
            break;
          case ',':
          case '/':
            start = ParseToken(pattern, start, end, buffer);
            break;
          // After '.', the rest of the exponent pattern drops each '#' and keeps everything else
          // as literal text.
          case '.':
            buffer.GetLiterals().Append(DecimalSeparator());
            ++start;
            while (start < end)
            {
              if (pattern[start] != '#')
                start = AppendLiteral(pattern, start, end, buffer.GetLiterals());
              else
                ++start;
            }
            break;
          case '0':
            buffer.MarkDigit();
            zeroSeen = true;
            buffer.GetDigits().Append('0');
            ++start;
            break;
          case '?':
            buffer.UpdateState(false);
            buffer.MarkDigit();
            buffer.GetDigits().Append(zeroSeen ? '0' : '#');
            ++start;
            break;
          default:
            start = ParseToken(pattern, start, end, buffer);
            break;
        }
      }
    }
    buffer.UpdateState(true, buffer.GetDigits().Length);
    // Strips '#' placeholders after the exponent position. When the pattern has no E, that
    // position is -1, so every '#' is removed.
    for (int index = buffer.GetDigits().Length - 1; index > NumberFormatOptions.GetExponentPosition(); index--)
    {
      if (buffer.GetDigits()[index] == '#')
        buffer.GetDigits().Remove(index, 1);
    }
    // Guarantees at least one exponent digit. For "0.0#E+##", both '#' are stripped, so "E"
    // becomes "E0".
    if (NumberFormatOptions.GetExponentPosition() + 1 == buffer.GetDigits().Length)
      buffer.GetDigits().Append('0');
  }
}
