/*
 * Formats numbers in scientific notation from a format string. AppendMantissa splits the format at
 * its first E or e and records marks, indexes and the exponent-sign flag on the buffer and shared
 * state. RoundSignificant rounds a value against its own power of ten. NormalizeExponent finds the
 * decimal and exponent positions in rendered characters and may insert a '+' after the E. The flag
 * that controls that insertion is set only by AppendMantissa, so it must run first.
 */
using System.Text;

internal class ScientificFormatProcessor : CharProcessorBase
{
    internal ScientificFormatProcessor(ColorParser parser, string format) : base(parser, format)
    {
    }

    protected override double RoundSignificant(double value)
    {
        // Zero is returned at once because Log10(0) is negative infinity and would give no usable
        // exponent.
        if (value == 0.0)
        {
            return 0.0;
        }
        bool negative = false;
        if (value < 0.0)
        {
            negative = true;
            value = -value;
        }
        // The value is scaled so that the mantissa is in [1, 10). For -1234.5 the exponent is 3
        // and the scale is 1000, so 1.2345 is rounded with precision, then multiplied by 1000 and
        // negated.
        int exponent = (int)System.Math.Floor(System.Math.Log10(value));
        double scale = System.Math.Pow(10.0, (double)exponent);
        value /= scale;
        // This small nudge is added before rounding so that a mantissa sitting just under a
        // rounding boundary, because of binary representation, still rounds up.
        value += 5E-15;
        value = NumericRounder.Round(value, precision);
        value *= scale;
        if (negative)
        {
            return -value;
        }
        return value;
    }

    /// <summary>
    /// Results are written into the arrays. positions[1] and kinds[1] hold the decimal separator,
    /// or the E when no separator comes before it (kind 0). positions[2] and kinds[2] hold the
    /// exponent: 2 means it is signed, 1 means it is unsigned and no sign is forced, and 0 means
    /// there is no exponent. Only the first E is examined.
    /// </summary>
    protected override char[] NormalizeExponent(char[] chars, int[] positions, int[] kinds)
    {
        positions[1] = -1;
        for (int index = 0; index < chars.Length; index++)
        {
            if (chars[index] == DecimalSeparator())
            {
                positions[1] = index;
                kinds[1] = 1;
                continue;
            }
            if (chars[index] != 'e' && chars[index] != 'E')
            {
                continue;
            }
            // When no separator comes before the E, the E itself marks where the integer digits
            // end.
            if (positions[1] < 0)
            {
                positions[1] = index;
                kinds[1] = 0;
            }
            positions[2] = index;
            // If the E is the last character, kinds[2] keeps whatever value it already had.
            if (index + 1 >= chars.Length)
            {
                return chars;
            }
            if (chars[index + 1] == '-' || chars[index + 1] == '+')
            {
                kinds[2] = 2;
                return chars;
            }
            if (!exponentPlusSign)
            {
                kinds[2] = 1;
                return chars;
            }
            // This path is used when a sign is forced. With "1.5E3" the result is "1.5E+3", with
            // positions[1]=1, positions[2]=3 and positions[3]=6.
            char[] widened = new char[chars.Length + 1];
            System.Array.Copy(chars, 0, widened, 0, index + 1);
            widened[index + 1] = '+';
            System.Array.Copy(chars, index + 1, widened, index + 2, chars.Length - index - 1);
            chars = widened;
            kinds[2] = 2;
            positions[3] = chars.Length;
            return chars;
        }
        if (positions[1] < 0)
        {
            positions[1] = chars.Length;
            kinds[1] = 0;
        }
        positions[2] = chars.Length;
        kinds[2] = 0;
        return chars;
    }

    /// <summary>
    /// State is reset at the start of each call. Characters before the first E go to ProcessChar,
    /// and the inner loop consumes everything after it as the exponent part.
    /// </summary>
    protected override void AppendMantissa(char[] format, int index, int end, DigitBuffer buffer)
    {
        exponentPlusSign = true;
        precision = Diagnostics.GetPrecision();
        Diagnostics.SetDecimalIndex(-1);
        Diagnostics.SetExponentIndex(-1);
        bool zeroSeen = false;
        bool signPending = false;
        while (index < end)
        {
            char current = format[index];
            if (current != 'E' && current != 'e')
            {
                index = ProcessChar(format, index, end, buffer);
                continue;
            }
            if (Diagnostics.GetExponentIndex() >= 0)
            {
                buffer.Literal().Append(format[index]);
                index++;
                continue;
            }
            // With a decimal point, sln is the point's index. Without one, sln is the digit count
            // and two marks are added at that position.
            if (Diagnostics.GetDecimalIndex() >= 0)
            {
                sln = Diagnostics.GetDecimalIndex();
                buffer.AddMark(false, Diagnostics.GetDecimalIndex() + 1);
            }
            else
            {
                sln = buffer.Digits().Length;
                buffer.AddMark(true, sln);
                buffer.AddMark(true, sln);
            }
            Diagnostics.SetExponentIndex(buffer.Digits().Length);
            buffer.Digits().Append('E');
            zeroSeen = false;
            signPending = true;
            index++;
            while (index < end)
            {
                char c = format[index];
                switch (c)
                {
                case '#':
                {
                    buffer.NextDigit();
                    StringBuilder stringBuilder = buffer.Digits();
                    // A '#' that follows a '0' in the exponent becomes '0'. Any '#' still left is
                    // removed after the loop, so "#0#" ends as "00".
                    stringBuilder.Append(zeroSeen ? '0' : '#');
                    index++;
                    break;
                }
                case '?':
                {
                    buffer.SetPadding(false);
                    buffer.NextDigit();
                    StringBuilder stringBuilder2 = buffer.Digits();
                    stringBuilder2.Append(zeroSeen ? '0' : '#');
                    index++;
                    break;
                }
                case '.':
                    buffer.Literal().Append(DecimalSeparator());
                    index++;
                    // After a '.' in the exponent, every remaining '#' is dropped and all other
                    // characters are copied as literal text.
                    while (index < end)
                    {
                        if (format[index] == '#')
                        {
                            index++;
                        }
                        else
                        {
                            index = AppendLiteral(format, index, end, buffer.Literal());
                        }
                    }
                    break;
                case ',':
                case '/':
                    index = ProcessChar(format, index, end, buffer);
                    break;
                case '0':
                    buffer.NextDigit();
                    zeroSeen = true;
                    buffer.Digits().Append('0');
                    index++;
                    break;
                case '+':
                case '-':
                    // Only the first sign after the E is consumed as the exponent sign. A '-'
                    // turns off the forced '+'.
                    if (signPending)
                    {
                        signPending = false;
                        if (c == '-')
                        {
                            exponentPlusSign = false;
                        }
                        index++;
                    }
                    else
                    {
                        index = ProcessChar(format, index, end, buffer);
                    }
                    break;
                default:
                    index = ProcessChar(format, index, end, buffer);
                    break;
                }
            }
        }
        buffer.AddMark(true, buffer.Digits().Length);
        for (int i = buffer.Digits().Length - 1; i > Diagnostics.GetExponentIndex(); i--)
        {
            if (buffer.Digits()[i] == '#')
            {
                buffer.Digits().Remove(i, 1);
            }
        }
        // When nothing remains after the E, a '0' is added so the exponent always has at least one
        // digit.
        if (Diagnostics.GetExponentIndex() + 1 == buffer.Digits().Length)
        {
            buffer.Digits().Append('0');
        }
    }
}
