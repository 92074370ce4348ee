/*
 * Formats numbers in scientific notation by overriding three hooks of NumberFormatterBase.
 * AppendMantissaDigits walks a format pattern. It hands ordinary tokens to ParseToken until the
 * first E or e, then records the exponent's digit placeholders. It also sets forceExponentSign and
 * significantDigits, which the other two overrides read. NormalizeExponent fills positions and
 * flags with where the decimal separator and exponent marker sit, inserting '+' after the marker
 * when needed. RoundToSignificantDigits rounds a value to significantDigits mantissa digits.
 */
using System;

internal class ScientificNumberFormatter : NumberFormatterBase
{
    internal ScientificNumberFormatter(FormatContext context, System.String format) : base(context, format) { }

    protected override System.Double RoundToSignificantDigits(System.Double value)
    {
        // Zero returns early because Log10(0) is negative infinity, which would give no usable
        // exponent.
        if (value == 0)
            return 0;

        bool negative = false;
        // The sign is stripped so Log10 gets a positive argument, and it is restored on return.
        if (value < 0)
        {
            negative = true;
            value = -value;
        }

        // Example: 12345 gives exponent 4 and scale 10000, so the mantissa 1.2345 is rounded and
        // then multiplied back by 10000.
        int exponent = (int)System.Math.Floor(System.Math.Log10(value));
        double scale = System.Math.Pow(10, exponent);
        value /= scale;
        // A tiny upward bias is added to the mantissa before rounding, so a value stored just
        // below a rounding boundary rounds up.
        value += 0.000000000000005;
        value = NumberFormatting.RoundToDigits(value, significantDigits);
        value *= scale;

        return negative ? -value : value;
    }

    protected override System.Char[] NormalizeExponent(System.Char[] format, System.Int32[] positions, System.Int32[] flags)
    {
        // -1 means no decimal separator has been found yet.
        positions[1] = -1;
        int index = 0;
        for (; index < format.Length; index++)
        {
            // If several separators come before the marker, the last one wins because each match
            // overwrites positions[1].
            if (format[index] == DecimalSeparator())
            {
                positions[1] = index;
                flags[1] = 1;
                continue;
            }
            if (format[index] == 'e' || format[index] == 'E')
                break;
        }

        // With no exponent marker, both the decimal and exponent slots point past the end with
        // flag 0, unless a separator was found.
        if (index >= format.Length)
        {
            if (positions[1] < 0)
            {
                positions[1] = format.Length;
                flags[1] = 0;
            }
            positions[2] = format.Length;
            flags[2] = 0;
            return format;
        }

        // With a marker but no separator, the integer part is taken to end at the marker.
        if (positions[1] < 0)
        {
            positions[1] = index;
            flags[1] = 0;
        }
        positions[2] = index;

        // A marker at the very end leaves flags[2] unchanged.
        if (index + 1 >= format.Length)
            return format;

        // Flag 2 means a sign already follows the marker. Flag 1, set below, means digits follow
        // with no sign forced.
        if (format[index + 1] == '-' || format[index + 1] == '+')
        {
            flags[2] = 2;
            return format;
        }

        if (!forceExponentSign)
        {
            flags[2] = 1;
            return format;
        }

        // Example: "0.00E00" becomes "0.00E+00", with flags[2] = 2 and positions[3] = 8.
        var expanded = new char[format.Length + 1];
        Array.Copy(format, 0, expanded, 0, index + 1);
        expanded[index + 1] = '+';
        Array.Copy(format, index + 1, expanded, index + 2, format.Length - index - 1);
        format = expanded;
        flags[2] = 2;
        positions[3] = format.Length;
        return format;
    }

    protected override void AppendMantissaDigits(System.Char[] format, System.Int32 index, System.Int32 end, DigitBuffer buffer)
    {
        bool zeroSeen = false;
        bool expectSign = false;

        // This is reset on every call and is cleared only by a '-' directly after the marker.
        forceExponentSign = true;
        significantDigits = NumberContext.SignificantDigitCount();
        NumberContext.SetDecimalPosition(-1);
        NumberContext.SetExponentPosition(-1);

        while (index < end)
        {
            char current = format[index];
            if (current != 'E' && current != 'e')
            {
                index = ParseToken(format, index, end, buffer);
                continue;
            }

            // An E that comes after the exponent has started is copied literally to the suffix.
            if (NumberContext.GetExponentPosition() >= 0)
            {
                buffer.Suffix().Append(format[index]);
                index++;
                continue;
            }

            // With no decimal point, two boundaries are added at the end of the integer digits.
            if (NumberContext.GetDecimalPosition() >= 0)
            {
                integerLength = NumberContext.GetDecimalPosition();
                buffer.AddBoundary(false, NumberContext.GetDecimalPosition() + 1);
            }
            else
            {
                integerLength = buffer.Digits().Length;
                buffer.AddBoundary(true, integerLength);
                buffer.AddBoundary(true, integerLength);
            }

            NumberContext.SetExponentPosition(buffer.Digits().Length);
            buffer.Digits().Append('E');
            zeroSeen = false;
            expectSign = true;
            index++;

            while (index < end)
            {
                char symbol = format[index];
                if (symbol == '#')
                {
                    buffer.CountDigit();
                    // A '#' stays optional until a '0' has been seen; after that it becomes a
                    // required '0'.
                    buffer.Digits().Append(zeroSeen ? '0' : '#');
                    index++;
                    continue;
                }

                switch (symbol)
                {
                    case '+':
                        // Only the first sign after the marker is consumed. Any later sign is
                        // parsed as an ordinary token.
                        if (expectSign)
                        {
                            expectSign = false;
                            index++;
                        }
                        else
                        {
                            index = ParseToken(format, index, end, buffer);
                        }
                        break;
                    case '-':
                        if (expectSign)
                        {
                            expectSign = false;
                            forceExponentSign = false;
                            index++;
                        }
                        else
                        {
                            index = ParseToken(format, index, end, buffer);
                        }
                        break;
                    // A '.' in the exponent ends placeholder parsing. The rest of the pattern goes
                    // to the suffix, '#' is dropped and other tokens go through AppendLiteral.
                    case '.':
                        buffer.Suffix().Append(DecimalSeparator());
                        index++;
                        while (index < end)
                        {
                            if (format[index] == '#')
                                index++;
                            else
                                index = AppendLiteral(format, index, end, buffer.Suffix());
                        }
                        break;
                    case '0':
                        buffer.CountDigit();
                        zeroSeen = true;
                        buffer.Digits().Append('0');
                        index++;
                        break;
                    case '?':
                        buffer.SetZeroPadding(false);
                        buffer.CountDigit();
                        buffer.Digits().Append(zeroSeen ? '0' : '#');
                        index++;
                        break;
                    default:
                        index = ParseToken(format, index, end, buffer);
                        break;
                }
            }
        }

        buffer.AddBoundary(true, buffer.Digits().Length);
        // All remaining '#' after the 'E' are removed. Example: "E##0" leaves "E0".
        for (int position = buffer.Digits().Length - 1; position > NumberContext.GetExponentPosition(); position--)
        {
            if (buffer.Digits()[position] == '#')
                buffer.Digits().Remove(position, 1);
        }

        // If the exponent ends with no digits, a '0' is added so at least one is shown.
        if (NumberContext.GetExponentPosition() + 1 == buffer.Digits().Length)
            buffer.Digits().Append('0');
    }
}
