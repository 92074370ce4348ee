/*
 * Handles the scientific-notation form of a custom number pattern. One overload finds the decimal
 * point and the exponent marker and may insert a '+' after the 'E'. Another parses the exponent
 * part into a ChunkSink, turning '0', '#' and '?' into digit slots and everything else into
 * literal text. The parse step sets urb and ura, which the other two overloads read afterwards, so
 * parsing must run first. The rounding overload scales a value to a one-digit mantissa, rounds it
 * with ura and scales it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Exponent (scientific) sub pattern of a custom number format.
/// </summary>
internal class NumberPatternFormat : ChunkWriterBase
{
    /// <summary>
    /// Build a sub pattern by a pattern.
    /// </summary>
    internal NumberPatternFormat(FormatContext roll, string pattern)
        : base(roll, pattern)
    {
    }


    /// <summary>
    /// Round the mantissa of a value.
    /// </summary>
    protected override Double __n5feceb66ffc86f38d952786c(Double value)
    {
        // The sign is removed here and put back at the end, so Log10 only ever sees a positive
        // value.
        Boolean neg = false;
        if (value < 0)
        {
            neg = true;
            value = -value;
        }
        // Zero is returned at once because Log10(0) is negative infinity.
        if (value == 0)
        {
            return 0;
        }
        // For example, -1234.5 becomes 1234.5, exp is 3 and scale is 1000, so the mantissa is
        // 1.2345. It is rounded with ura, multiplied by 1000 again and negated.
        int exp = (Int32)System.Math.Floor(System.Math.Log10(value));

        double scale = System.Math.Pow(10, (double)exp);
        value = value/scale;
        // Adds a tiny upward nudge to the mantissa before MathUtils.aymw rounds it.
        value = value +5e-15;
        value = MathUtils.aymw(value, ura);
        value = value* scale;

        return neg ? -value : value;
    }

    /// <summary>
    /// Locate the decimal point and the exponent in a pattern.
    /// </summary>
    protected override char[] __n5feceb66ffc86f38d952786c(Char[] pattern, Int32[] index, Int32[] exponentDigits)
    {
        // index[1] records the decimal point, index[2] the 'E' and index[3] the new length when a
        // '+' is inserted. When more than one separator comes before the 'E', the last one wins.
        index[1] = -1;
        for (Int32 start = 0; start < pattern.Length; start++)
        {
            char ch = pattern[start];
            if (ch == __n5feceb66ffc86f38d952786c())
            {
                index[1] = start;
                exponentDigits[1] = 1;
                continue;
            }
            // Only the first 'E' or 'e' is handled, because every path below returns.
            if (ch != 'e' && ch != 'E')
            {
                continue;
            }
            // With no separator before the 'E', the decimal point is placed at the 'E' and
            // exponentDigits[1] is set to 0.
            if (index[1] < 0)
            {
                index[1] = start;
                exponentDigits[1] = 0;
            }
            index[2] = start;
            if (start + 1 >= pattern.Length)
            {
                return pattern;
            }
            char sign = pattern[start + 1];
            if (sign == '-' || sign == '+')
            {
                exponentDigits[2] = 2;
                return pattern;
            }
            // When urb is still true after parsing (no '-' followed the 'E'), a '+' is added. For
            // example, "0.00E00" becomes "0.00E+00", index[3] is 8 and exponentDigits[2] is 2.
            if (!urb)
            {
                exponentDigits[2] = 1;
                return pattern;
            }
            char[] result = new char[pattern.Length + 1];
            Array.Copy(pattern, 0, result, 0, start + 1);
            result[start + 1] = '+';
            Array.Copy(pattern, start + 1, result, start + 2, pattern.Length - start - 1);
            pattern = result;
            exponentDigits[2] = 2;
            index[3] = pattern.Length;
            return pattern;
        }
        // With no 'E' at all, both positions fall to the end of the pattern and exponentDigits[2]
        // is 0.
        if (index[1] < 0)
        {
            index[1] = pattern.Length;
            exponentDigits[1] = 0;
        }
        index[2] = pattern.Length;
        exponentDigits[2] = 0;
        return pattern;
    }

    /// <summary>
    /// Parse the exponent part of a pattern into result.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(Char[] pattern, Int32 start, Int32 limit, ChunkSink result)
    {
        bool haveInteriorZero = false, awaitingSign = false;

        // Resets the shared state before parsing; the other overloads read it afterwards.
        urb = true;
        ura = ChunkLog.yvh();
        ChunkLog.yvj(-1);
        ChunkLog.yvi(-1);

        while (start < limit)
        {
            char ch = pattern[start];
            if (ch != 'E' && ch != 'e')
            {
                start = uqy(pattern, start, limit, result);
                continue;
            }
            // Once ChunkLog.yvk() is non-negative, a later 'E' is copied into apgh() as literal
            // text.
            if (ChunkLog.yvk() >= 0)
            {
                result.apgh().Append(pattern[start]);
                start++;
                continue;
            }
            if (ChunkLog.yvi() >= 0)
            {
                uqz = ChunkLog.yvi();
                result.apgg(false, ChunkLog.yvi() + 1);
            }
            else
            {
                uqz = result.apgg().Length;
                result.apgg(true, uqz);
                result.apgg(true, uqz);
            }
            // Records where the 'E' sits in apgg() before it is appended.
            ChunkLog.yvi(result.apgg().Length);
            result.apgg().Append('E');
            haveInteriorZero = false;
            awaitingSign = true;
            start++;

            while (start < limit)
            {
                char effectiveChar = pattern[start];
                // A '#' that follows a '0' in the exponent is written as '0'.
                if (effectiveChar == '#')
                {
                    result.apgf();
                    result.apgg().Append(haveInteriorZero ? '0' : '#');
                    start++;
                    continue;
                }
                switch (effectiveChar)
                {
                    // Only the first character after the 'E' can act as a sign. A later '+' or '-'
                    // is handled like other pattern text.
                    case '+':
                        if (awaitingSign)
                        {
                            awaitingSign = false;
                            start++;
                        }
                        else
                        {
                            start = uqy(pattern, start, limit, result);
                        }
                        break;
                    case '-':
                        if (awaitingSign)
                        {
                            awaitingSign = false;
                            // A '-' sign clears urb, so no '+' is inserted into the pattern.
                            urb = false;
                            start++;
                        }
                        else
                        {
                            start = uqy(pattern, start, limit, result);
                        }
                        break;
                    case '.':
                        result.apgh().Append(__n5feceb66ffc86f38d952786c());
                        start++;
                        // After a '.', this loop reads the rest of the pattern: each '#' is
                        // dropped and other characters go through fuf into apgh().
                        while (start < limit)
                        {
                            if (pattern[start] == '#')
                            {
                                start++;
                            }
                            else
                            {
                                start = fuf(pattern, start, limit, result.apgh());
                            }
                        }
                        break;
                    case '0':
                        result.apgf();
                        haveInteriorZero = true;
                        result.apgg().Append('0');
                        start++;
                        break;
                    case '?':
                        // '?' calls apgg(false) first and then adds a slot the same way '#' does.
                        result.apgg(false);
                        result.apgf();
                        result.apgg().Append(haveInteriorZero ? '0' : '#');
                        start++;
                        break;
                    default:
                        start = uqy(pattern, start, limit, result);
                        break;
                }
            }
        }

        result.apgg(true, result.apgg().Length);
        // Removes every '#' after position ChunkLog.yvk(), walking backwards so deletions do not
        // shift the positions still to be checked.
        for (Int32 position = result.apgg().Length - 1; position > ChunkLog.yvk(); position--)
        {
            if (result.apgg()[position] == '#')
            {
                result.apgg().Remove(position, 1);
            }
        }
        // When nothing is left after position ChunkLog.yvk(), a '0' is appended so that part is
        // not empty.
        if (ChunkLog.yvk() + 1 == result.apgg().Length)
        {
            result.apgg().Append('0');
        }
    }
}
