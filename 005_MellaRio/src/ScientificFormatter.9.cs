/*
 * Formats numbers in scientific notation: one method parses an exponent pattern into an output
 * builder, another records where the decimal separator and exponent sit in a pattern, and a third
 * rounds values before they are shown. The parsing method resets alwi to true and stores
 * idr.aawy() in alwh. alwh sets the rounding applied to each value. A '-' after the exponent
 * marker clears alwi, and the pattern scan then does not insert a '+' sign.
 */
using System;

class ScientificFormatter : spr2999
{
    internal ScientificFormatter(FormatContext context, String format) : base(context, format)
    {
    }

    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        bool negative = false;

        // A zero value returns at once, because Math.Log10(0) is negative infinity and the scaling
        // below would fail.
        if (value == 0.0)
        {
            return 0.0;
        }

        if (value < 0)
        {
            negative = true;
            value = -value;
        }

        // The decimal exponent moves the magnitude into the range 1 to 10, for example 1234.5
        // gives exponent 3, scale 1000 and 1.2345. The small nudge is added before yfe is called
        // with alwh, and the result is then scaled back.
        int exponent = (int)Math.Floor(Math.Log10(value));
        double scale = Math.Pow(10, exponent);
        value /= scale;
        value += 0.000000000000005;
        value = DoubleFormatHelper.yfe(value, alwh);
        value *= scale;

        if (!negative)
        {
            return value;
        }

        return -(value);
    }

    protected override char[] __n5feceb66ffc86f38d952786c(
        char[] pattern, int[] positions, int[] kinds)
    {
        // positions[1] gets the decimal separator, with kinds[1] set to 1, or the exponent
        // position, with kinds[1] set to 0. positions[2] gets the exponent marker, and kinds[2]
        // records its sign form. If there are several separators before the marker, the last one
        // is kept.
        int index;
        positions[1] = -1;
        for (index = 0; index < pattern.Length; index++)
        {
            if (pattern[index] == adfz())
            {
                positions[1] = index;
                kinds[1] = 1;
                continue;
            }

            if (pattern[index] != 'e' && pattern[index] != 'E')
            {
                continue;
            }

            // The exponent marker stands in for the separator only when no separator came before
            // it.
            if (positions[1] < 0)
            {
                positions[1] = index;
                kinds[1] = 0;
            }

            positions[2] = index;
            // A marker at the end of the pattern returns with kinds[2] left unchanged.
            if (index + 1 >= pattern.Length)
            {
                return pattern;
            }

            if (pattern[index + 1] == '-' || pattern[index + 1] == '+')
            {
                kinds[2] = 2;
                return pattern;
            }

            if (!alwi)
            {
                kinds[2] = 1;
                return pattern;
            }

            // A '+' is inserted right after the marker, so the pattern grows by one character and
            // positions[3] gets the new length.
            char[] expanded = new char[pattern.Length + 1];
            Array.Copy(pattern, 0, expanded, 0, index + 1);
            expanded[index + 1] = '+';
            Array.Copy(pattern, index + 1, expanded, index + 2,
                pattern.Length - index - 1);
            pattern = expanded;
            kinds[2] = 2;
            positions[3] = pattern.Length;
            return pattern;
        }

        // With no exponent marker, both positions fall back to the pattern length and kinds[2] is
        // 0.
        if (positions[1] < 0)
        {
            positions[1] = pattern.Length;
            kinds[1] = 0;
        }

        positions[2] = pattern.Length;
        kinds[2] = 0;
        return pattern;
    }

    protected override void __n5feceb66ffc86f38d952786c(
        char[] pattern, int index, int end, spr4671 output)
    {
        alwi = true;
        alwh = idr.aawy();
        idr.aaww(-1);
        idr.aaxb(-1);
        while (index < end)
        {
            char current = pattern[index];
            if (current != 'E' && current != 'e')
            {
                index = adfz(pattern, index, end, output);
                continue;
            }

            // Once idr.aaxc() is non-negative, a further 'E' or 'e' is copied as literal text into
            // axua.
            if (idr.aaxc() >= 0)
            {
                output.axua().Append(pattern[index]);
                index++;
                continue;
            }

            if (idr.aawz() >= 0)
            {
                alwg = idr.aawz();
                output.axtz(false, idr.aawz() + 1);
            }

            else
            {
                alwg = output.axub().Length;
                output.axtz(true, alwg);
                output.axtz(true, alwg);
            }

            // The exponent marker's position in axub is stored through aaxb before the 'E' is
            // appended.
            idr.aaxb(output.axub().Length);
            output.axub().Append('E');
            bool zeroPadded = false;
            bool signPending = true;
            index++;

            // The exponent section runs to the end of the pattern, so nothing after it goes back
            // to the outer loop.
            while (index < end)
            {
                char exponentChar = pattern[index];
                switch (exponentChar)
                {
                    case '#':
                        output.axty();
                        // Placeholders stay '#' until a '0' appears, and after that they become
                        // '0'. For example, "#0#" appends "#00".
                        output.axub().Append(zeroPadded ? '0' : '#');
                        index++;
                        break;
                    // Only the first sign character counts as the sign choice. Later signs are
                    // passed to adfz.
                    case '+':
                        if (signPending)
                        {
                            signPending = false;
                            index++;
                        }

                        else
                        {
                            index = adfz(pattern, index, end, output);
                        }
                        break;
                    case '-':
                        if (signPending)
                        {
                            signPending = false;
                            alwi = false;
                            index++;
                        }

                        else
                        {
                            index = adfz(pattern, index, end, output);
                        }
                        break;
                    case '.':
                        output.axua().Append(adfz());
                        index++;
                        // Everything after '.' is consumed here: '#' characters are dropped, and
                        // all other characters go to axua through etl.
                        while (index < end)
                        {
                            if (pattern[index] == '#')
                            {
                                index++;
                            }

                            else
                            {
                                index = etl(pattern, index, end, output.axua());
                            }
                        }
                        break;
                    case '0':
                        output.axty();
                        zeroPadded = true;
                        output.axub().Append('0');
                        index++;
                        break;
                    case '?':
                        output.axtz(false);
                        output.axty();
                        output.axub().Append(zeroPadded ? '0' : '#');
                        index++;
                        break;
                    default:
                        index = adfz(pattern, index, end, output);
                        break;
                }
            }
        }

        output.axtz(true, output.axub().Length);
        // Leftover '#' placeholders after position idr.aaxc() are removed, so "#00" becomes "00".
        for (int position = output.axub().Length - 1; position > idr.aaxc(); position--)
        {
            if (output.axub()[position] == '#')
            {
                output.axub().Remove(position, 1);
            }
        }

        // If nothing is left after that position, a single '0' is appended so the exponent always
        // has at least one digit.
        if (idr.aaxc() + 1 == output.axub().Length)
        {
            output.axub().Append('0');
        }
    }
}
