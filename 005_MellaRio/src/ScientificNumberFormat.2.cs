/*
 * Formats numbers in scientific notation, rounding values on a normalized mantissa and scanning
 * format strings for the decimal separator and the exponent marker. ParseFormat records where the
 * mantissa's decimal part and the exponent start, and may insert a '+' after the 'E'. ApplyFormat
 * walks the format into the FormatBuffer, handing ordinary characters to ProcessCharacter and
 * building the exponent's digit pattern itself. It also sets alwaysShowExponentSign and
 * significantDigits, which ParseFormat and RoundValue read.
 */
using System;

internal class ScientificNumberFormat : NumberFormatBase
{
    internal ScientificNumberFormat(FormatContext context, string format)
        : base(context, format)
    {
    }

    /// <summary>
    /// Rounds to significantDigits on the mantissa, not the raw value. For -12345 the exponent is 4
    /// and the scale 10000, so 1.2345 is rounded, multiplied back by 10000 and negated. Zero
    /// returns early because Log10(0) is negative infinity.
    /// </summary>
    protected override double RoundValue(double value)
    {
        if (value == 0d)
        {
            return 0d;
        }
        bool negative = false;
        if (value < 0d)
        {
            negative = true;
            value = -value;
        }
        int exponent = (int)Math.Floor(Math.Log10(value));
        double scale = Math.Pow(10d, exponent);
        value /= scale;
        // A tiny nudge so a mantissa stored in binary just below a rounding midpoint rounds as its
        // decimal form would.
        value += 5e-15;
        value = NumberRounder.Round(value, significantDigits);
        value *= scale;
        return negative ? -value : value;
    }

    /// <summary>
    /// Fills positions[1] with the decimal separator index, or with the 'E' index when no separator
    /// comes first (flags[1] 1 or 0), and positions[2] with the 'E' index. flags[2] becomes 2 when
    /// the exponent carries an explicit sign and 1 when the sign shows only for negatives; a
    /// trailing 'E' leaves flags[2] untouched.
    /// </summary>
    protected override char[] ParseFormat(char[] format, int[] positions, int[] flags)
    {
        positions[1] = -1;
        for (int i = 0; i < format.Length; i++)
        {
            if (format[i] == GetDecimalSeparator())
            {
                positions[1] = i;
                flags[1] = 1;
                continue;
            }
            if (format[i] != 'e' && format[i] != 'E')
            {
                continue;
            }
            if (positions[1] < 0)
            {
                positions[1] = i;
                flags[1] = 0;
            }
            positions[2] = i;
            if (i + 1 >= format.Length)
            {
                return format;
            }
            if (format[i + 1] == '-' || format[i + 1] == '+')
            {
                flags[2] = 2;
                return format;
            }
            if (!alwaysShowExponentSign)
            {
                flags[2] = 1;
                return format;
            }
            // Inserts '+' after 'E' when alwaysShowExponentSign is set; with '.' as the separator,
            // "0.00E00" becomes "0.00E+00" and positions 1, 2 and 3 hold 1, 4 and 8.
            char[] expanded = new char[format.Length + 1];
            Array.Copy(format, 0, expanded, 0, i + 1);
            expanded[i + 1] = '+';
            Array.Copy(format, i + 1, expanded, i + 2, format.Length - i - 1);
            format = expanded;
            flags[2] = 2;
            positions[3] = format.Length;
            return format;
        }
        // With no 'E', the decimal position falls back to the format's end if no separator was
        // seen, and the exponent slot points past the end with flags[2] 0.
        if (positions[1] < 0)
        {
            positions[1] = format.Length;
            flags[1] = 0;
        }
        positions[2] = format.Length;
        flags[2] = 0;
        return format;
    }

    /// <summary>
    /// Resets per-format state first: alwaysShowExponentSign goes back to true, significantDigits
    /// comes from the current precision, and both indexes start at -1.
    /// </summary>
    protected override void ApplyFormat(char[] format, int start, int end, FormatBuffer buffer)
    {
        bool zeroSeen = false;
        bool expectSign = false;

        alwaysShowExponentSign = true;
        significantDigits = FormatState.GetPrecision();
        FormatState.SetDecimalIndex(-1);
        FormatState.SetExponentIndex(-1);

        while (start < end)
        {
            char current = format[start];
            if (current != 'E' && current != 'e')
            {
                start = ProcessCharacter(format, start, end, buffer);
                continue;
            }
            if (FormatState.GetExponentIndex() >= 0)
            {
                buffer.GetText().Append(format[start]);
                start++;
                continue;
            }
            // At the first 'E' the mantissa ends: the integer digit count is the decimal index if
            // a separator was seen, otherwise the number of digits so far.
            if (FormatState.GetDecimalIndex() >= 0)
            {
                integerDigitCount = FormatState.GetDecimalIndex();
                buffer.SetMark(false, FormatState.GetDecimalIndex() + 1);
            }
            else
            {
                integerDigitCount = buffer.GetDigits().Length;
                buffer.SetMark(true, integerDigitCount);
                buffer.SetMark(true, integerDigitCount);
            }
            // 'E' goes into the digit pattern, and its index splits mantissa digits from exponent
            // digits.
            FormatState.SetExponentIndex(buffer.GetDigits().Length);
            buffer.GetDigits().Append('E');
            zeroSeen = false;
            expectSign = true;
            start++;

            // Consumes the rest of the format as the exponent. A '#' stays '#' until a '0'
            // appears, after which it is stored as '0'. The first '+' or '-' sets the sign rule,
            // '-' meaning the sign shows only for negative exponents; any later sign goes to
            // ProcessCharacter.
            while (start < end)
            {
                char symbol = format[start];
                switch (symbol)
                {
                    case '#':
                        buffer.AddDigitPlaceholder();
                        buffer.GetDigits().Append(zeroSeen ? '0' : '#');
                        start++;
                        break;
                    case '+':
                        if (expectSign)
                        {
                            expectSign = false;
                            start++;
                        }
                        else
                        {
                            start = ProcessCharacter(format, start, end, buffer);
                        }
                        break;
                    case '-':
                        if (expectSign)
                        {
                            expectSign = false;
                            alwaysShowExponentSign = false;
                            start++;
                        }
                        else
                        {
                            start = ProcessCharacter(format, start, end, buffer);
                        }
                        break;
                    case ',':
                    case '/':
                        start = ProcessCharacter(format, start, end, buffer);
                        break;
                    // After a '.', the remaining '#' are dropped and other characters are copied
                    // as literal text, which ends the scan.
                    case '.':
                        buffer.GetText().Append(GetDecimalSeparator());
                        start++;
                        while (start < end)
                        {
                            if (format[start] == '#')
                            {
                                start++;
                            }
                            else
                            {
                                start = CopyLiteral(format, start, end, buffer.GetText());
                            }
                        }
                        break;
                    case '0':
                        buffer.AddDigitPlaceholder();
                        zeroSeen = true;
                        buffer.GetDigits().Append('0');
                        start++;
                        break;
                    case '?':
                        buffer.SetMark(false);
                        buffer.AddDigitPlaceholder();
                        buffer.GetDigits().Append(zeroSeen ? '0' : '#');
                        start++;
                        break;
                    default:
                        start = ProcessCharacter(format, start, end, buffer);
                        break;
                }
            }
        }

        // Every '#' after the exponent index is removed, so an exponent pattern "#0#", stored as
        // "#00", ends as "00"; an exponent left with no digits gets a single '0'.
        buffer.SetMark(true, buffer.GetDigits().Length);
        int index = buffer.GetDigits().Length - 1;
        while (index > FormatState.GetExponentIndex())
        {
            if (buffer.GetDigits()[index] == '#')
            {
                buffer.GetDigits().Remove(index, 1);
            }
            index--;
        }
        if (FormatState.GetExponentIndex() + 1 == buffer.GetDigits().Length)
        {
            buffer.GetDigits().Append('0');
        }
    }
}
