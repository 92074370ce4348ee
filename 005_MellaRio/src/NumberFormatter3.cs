/// <summary>
/// Handles number formats that carry an 'E' or 'e' exponent marker. The first override splits a
/// nonzero value into a power of ten and a mantissa, passes the mantissa to FloatingMath.aapp with
/// aorw, and scales it back. The format-parsing override sets aorw, aorx and aorv and writes the
/// exponent pattern into the builder. The char-scanning override reads aorx to decide whether a '+'
/// is inserted after the exponent marker, and records marker positions and kinds in the caller's
/// arrays.
/// </summary>
internal class NumberFormatter3 : FormatterBase
{
    internal NumberFormatter3(FormatContext context, string format) : base(context, format)
    {
    }

    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        // Zero returns early because Log10(0) is negative infinity, so no exponent could be taken
        // from it.
        if (value == 0d)
        {
            return 0d;
        }

        // The sign is removed here and restored on return, so Log10 always sees a positive value.
        bool negative = value < 0d;
        if (negative)
        {
            value = -value;
        }

        // Example: 1234.5 gives Log10 of about 3.09, so exponent 3 and scale 1000. The mantissa
        // becomes 1.2345, lying in [1, 10), and is multiplied by 1000 again after aapp.
        int exponent = (int)System.Math.Floor(System.Math.Log10(value));
        double scale = System.Math.Pow(10d, exponent);
        value /= scale;
        // Because the mantissa is already normalized, this fixed nudge is the same relative amount
        // whatever the magnitude of the input.
        value += 5e-15;
        value = FloatingMath.aapp(value, aorw);
        value *= scale;

        return negative ? -value : value;
    }

    protected override char[] __n5feceb66ffc86f38d952786c(char[] chars, int[] positions, int[] kinds)
    {
        // positions[1] is overwritten by each later match of the parameterless char, so it keeps
        // the last match before the first 'e' or 'E'. If nothing matches first, it takes the
        // marker's own index. The arrays need at least four and three slots.
        positions[1] = -1;

        for (int index = 0; index < chars.Length; index++)
        {
            if (chars[index] == __n5feceb66ffc86f38d952786c())
            {
                positions[1] = index;
                kinds[1] = 1;
                continue;
            }

            if (chars[index] != 'e' && chars[index] != 'E')
            {
                continue;
            }

            if (positions[1] < 0)
            {
                positions[1] = index;
                kinds[1] = 0;
            }

            positions[2] = index;

            // A marker in the last slot returns without setting kinds[2].
            if (index + 1 >= chars.Length)
            {
                return chars;
            }

            // If a sign follows, it is kept as written and kinds[2] becomes 2.
            if (chars[index + 1] == '-' || chars[index + 1] == '+')
            {
                kinds[2] = 2;
                return chars;
            }

            // aorx is cleared when the format puts '-' right after its E, so only negative
            // exponents get a sign (kinds[2] = 1).
            if (!aorx)
            {
                kinds[2] = 1;
                return chars;
            }

            // Example: "1.5E3" becomes "1.5E+3", kinds[2] = 2 and positions[3] = 6, the new
            // length.
            char[] expanded = new char[chars.Length + 1];
            System.Array.Copy(chars, 0, expanded, 0, index + 1);
            expanded[index + 1] = '+';
            System.Array.Copy(chars, index + 1, expanded, index + 2, chars.Length - index - 1);
            chars = expanded;
            kinds[2] = 2;
            positions[3] = chars.Length;
            return chars;
        }

        // With no marker, both positions fall back to the array length and kinds[2] is 0.
        if (positions[1] < 0)
        {
            positions[1] = chars.Length;
            kinds[1] = 0;
        }

        positions[2] = chars.Length;
        kinds[2] = 0;
        return chars;
    }

    protected override void __n5feceb66ffc86f38d952786c(char[] format, int index, int end, ValueBuilder builder)
    {
        bool zeroSeen = false;
        bool signAllowed = false;

        // These resets come first, so each parse starts with a '+' inserted by default and no
        // exponent index recorded.
        aorx = true;
        aorw = FormatState.adnd();
        FormatState.adnf(-1);
        FormatState.adne(-1);

        while (index < end)
        {
            char current = format[index];

            if (current != 'E' && current != 'e')
            {
                index = afvp(format, index, end, builder);
                continue;
            }

            // Once adng() is non-negative, an E is copied literally into baua() and the exponent
            // section is not started.
            if (FormatState.adng() >= 0)
            {
                builder.baua().Append(format[index]);
                index++;
                continue;
            }

            if (FormatState.adne() >= 0)
            {
                aorv = FormatState.adne();
                builder.batz(false, FormatState.adne() + 1);
            }
            else
            {
                aorv = builder.batz().Length;
                builder.batz(true, aorv);
                builder.batz(true, aorv);
            }

            // The inner loop runs to end, so only the first qualifying E starts an exponent
            // section and it consumes the rest of the format.
            FormatState.adne(builder.batz().Length);
            builder.batz().Append('E');
            zeroSeen = false;
            signAllowed = true;
            index++;

            while (index < end)
            {
                char symbol = format[index];

                switch (symbol)
                {
                    case '#':
                        builder.baty();
                        // A '#' that follows a '0' is written as '0'.
                        builder.batz().Append(zeroSeen ? '0' : '#');
                        index++;
                        break;
                    case '+':
                        // Only the first sign after E is taken as an exponent sign. A later '+' or
                        // '-' goes to afvp like any other character.
                        if (signAllowed)
                        {
                            signAllowed = false;
                            index++;
                        }
                        else
                        {
                            index = afvp(format, index, end, builder);
                        }
                        break;
                    case '-':
                        if (signAllowed)
                        {
                            signAllowed = false;
                            aorx = false;
                            index++;
                        }
                        else
                        {
                            index = afvp(format, index, end, builder);
                        }
                        break;
                    case '.':
                        builder.baua().Append(__n5feceb66ffc86f38d952786c());
                        index++;
                        // After the point, '#' is dropped and every other character is handed to
                        // gfk. The loop relies on gfk advancing index.
                        while (index < end)
                        {
                            if (format[index] == '#')
                            {
                                index++;
                            }
                            else
                            {
                                index = gfk(format, index, end, builder.baua());
                            }
                        }
                        break;
                    case '0':
                        builder.baty();
                        zeroSeen = true;
                        builder.batz().Append('0');
                        index++;
                        break;
                    case '?':
                        builder.batz(false);
                        builder.baty();
                        builder.batz().Append(zeroSeen ? '0' : '#');
                        index++;
                        break;
                    default:
                        index = afvp(format, index, end, builder);
                        break;
                }
            }
        }

        builder.batz(true, builder.batz().Length);

        // '#' entries after index adng() are removed from the end backwards, so removals do not
        // shift positions still to be checked.
        for (int position = builder.batz().Length - 1; position > FormatState.adng(); position--)
        {
            if (builder.batz()[position] == '#')
            {
                builder.batz().Remove(position, 1);
            }
        }

        // If no characters remain after index adng(), a single '0' is appended.
        if (FormatState.adng() + 1 == builder.batz().Length)
        {
            builder.batz().Append('0');
        }
    }
}
