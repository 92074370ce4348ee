/// <summary>
/// Prepares scientific-notation formatting from a number pattern. The parse method at the bottom
/// walks the pattern and sends ordinary tokens to aegz. On the first 'E' or 'e' it builds the
/// exponent digits in buffer.ayul(), takes amxg from NumericLimits.abys(), and clears amxh if the
/// exponent carries a '-'. The char-array method then locates the separator and exponent marker,
/// inserting '+' while amxh is set. The double method uses amxg when it passes a normalised
/// mantissa to NumericUtil.zgr.
/// </summary>
internal class NumberFormatter2 : FormatterBase
{
    internal NumberFormatter2(FormatBase format, string pattern) : base(format, pattern)
    {
    }

    /// <summary>
    /// Zero returns at once, since Log10(0) is negative infinity. Otherwise the magnitude is split
    /// into a power of ten and a mantissa in [1, 10), the mantissa goes through zgr with amxg, and
    /// then scale and sign are restored. For example, -0.0456 gives exponent -2, scale 0.01 and
    /// mantissa 4.56.
    /// </summary>
    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        if (value == 0.0)
        {
            return 0.0;
        }

        bool negative = false;
        if (value < 0.0)
        {
            negative = true;
            value = 0.0 - value;
        }

        int exponent = (int)System.Math.Floor(System.Math.Log10(value));
        double scale = System.Math.Pow(10.0, exponent);
        value /= scale;
        // A tiny upward offset on the mantissa before zgr, so the division's binary error does not
        // leave it just below its decimal value.
        value += 5E-15;
        value = NumericUtil.zgr(value, amxg);
        value *= scale;

        if (negative)
        {
            return 0.0 - value;
        }

        return value;
    }

    /// <summary>
    /// Slot 1 gets the separator index (kind 1), or the marker index (kind 0) if no separator comes
    /// first. Slot 2 gets the marker index. Kind 2 is 2 for an explicit sign, 1 for none and 0 for
    /// no marker. Scanning stops at the first 'e' or 'E'.
    /// </summary>
    protected override char[] __n5feceb66ffc86f38d952786c(char[] format, int[] positions, int[] kinds)
    {
        positions[1] = -1;
        for (int index = 0; index < format.Length; index++)
        {
            char current = format[index];
            if (current == __n5feceb66ffc86f38d952786c())
            {
                positions[1] = index;
                kinds[1] = 1;
                continue;
            }

            if (current != 'e' && current != 'E')
            {
                continue;
            }

            if (positions[1] < 0)
            {
                positions[1] = index;
                kinds[1] = 0;
            }

            positions[2] = index;
            if (index + 1 >= format.Length)
            {
                return format;
            }

            char sign = format[index + 1];
            if (sign == '-' || sign == '+')
            {
                kinds[2] = 2;
                return format;
            }

            if (!amxh)
            {
                kinds[2] = 1;
                return format;
            }

            // With amxh still set, '+' is inserted after the marker, so "0.00E0" becomes "0.00E+0"
            // and slot 3 gets the new length 7.
            char[] array = new char[format.Length + 1];
            System.Array.Copy(format, 0, array, 0, index + 1);
            array[index + 1] = '+';
            System.Array.Copy(format, index + 1, array, index + 2, format.Length - index - 1);
            format = array;
            kinds[2] = 2;
            positions[3] = format.Length;
            return format;
        }

        if (positions[1] < 0)
        {
            positions[1] = format.Length;
            kinds[1] = 0;
        }

        positions[2] = format.Length;
        kinds[2] = 0;
        return format;
    }

    /// <summary>
    /// amxh starts true and only a leading '-' in the exponent clears it. abyu and abyt are reset
    /// to -1 so no marker position from an earlier run remains.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(char[] format, int position, int end, PatternBuffer buffer)
    {
        amxh = true;
        amxg = NumericLimits.abys();
        NumericLimits.abyu(-1);
        NumericLimits.abyt(-1);

        while (position < end)
        {
            char marker = format[position];
            if (marker != 'E' && marker != 'e')
            {
                position = aegz(format, position, end, buffer);
                continue;
            }

            // Once abyv() is non-negative, any further marker is copied to ayum() as literal text.
            if (NumericLimits.abyv() >= 0)
            {
                buffer.ayum().Append(format[position]);
                position++;
                continue;
            }

            if (NumericLimits.abyt() >= 0)
            {
                amxf = NumericLimits.abyt();
                buffer.ayul(false, NumericLimits.abyt() + 1);
            }
            else
            {
                amxf = buffer.ayul().Length;
                buffer.ayul(true, amxf);
                buffer.ayul(true, amxf);
            }

            NumericLimits.abyt(buffer.ayul().Length);
            buffer.ayul().Append('E');
            bool hasZero = false;
            bool expectSign = true;
            position++;

            while (position < end)
            {
                char token = format[position];
                switch (token)
                {
                    case '#':
                        buffer.ayuk();
                        // A '#' or '?' after any '0' in the exponent is written as '0', so "0#"
                        // becomes "00".
                        buffer.ayul().Append(hasZero ? '0' : '#');
                        position++;
                        break;
                    case '+':
                        // Only the first sign after the marker is consumed; later signs go to aegz
                        // like other literals.
                        if (expectSign)
                        {
                            expectSign = false;
                            position++;
                        }
                        else
                        {
                            position = aegz(format, position, end, buffer);
                        }

                        break;
                    case '-':
                        if (expectSign)
                        {
                            expectSign = false;
                            amxh = false;
                            position++;
                        }
                        else
                        {
                            position = aegz(format, position, end, buffer);
                        }

                        break;
                    case ',':
                    case '/':
                        position = aegz(format, position, end, buffer);
                        break;
                    // A '.' appends the separator to ayum() and consumes the rest of the pattern,
                    // dropping '#' and passing other characters to fvv.
                    case '.':
                        buffer.ayum().Append(__n5feceb66ffc86f38d952786c());
                        position++;
                        while (position < end)
                        {
                            if (format[position] == '#')
                            {
                                position++;
                            }
                            else
                            {
                                position = fvv(format, position, end, buffer.ayum());
                            }
                        }

                        break;
                    case '0':
                        buffer.ayuk();
                        hasZero = true;
                        buffer.ayul().Append('0');
                        position++;
                        break;
                    case '?':
                        buffer.ayul(false);
                        buffer.ayuk();
                        buffer.ayul().Append(hasZero ? '0' : '#');
                        position++;
                        break;
                    default:
                        position = aegz(format, position, end, buffer);
                        break;
                }
            }
        }

        buffer.ayul(true, buffer.ayul().Length);
        // Removes each '#' after index abyv(), then appends '0' if nothing follows that index. For
        // example, "E##" with abyv() at 0 becomes "E" and then "E0".
        for (int index = buffer.ayul().Length - 1; index > NumericLimits.abyv(); index--)
        {
            if (buffer.ayul()[index] == '#')
            {
                buffer.ayul().Remove(index, 1);
            }
        }

        if (NumericLimits.abyv() + 1 == buffer.ayul().Length)
        {
            buffer.ayul().Append('0');
        }
    }
}
