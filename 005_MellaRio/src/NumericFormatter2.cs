/*
 * Formats numbers in scientific notation from a format pattern with an exponent marker.
 * PrepareParse finds the decimal separator and the 'E' or 'e' in the pattern, and may insert a '+'
 * after the marker. FormatCalculationString turns the pattern into a digit template in a
 * DigitBuffer, with mantissa digits, an 'E', exponent digits and a suffix. SpecialRounding rounds
 * values to a count of significant digits. The insertExponentPlus, roundingDigits and mantissaEnd
 * fields are shared: FormatCalculationString sets insertExponentPlus and roundingDigits, and
 * PrepareParse reads insertExponentPlus.
 */
using System;

/// <summary>
/// This class formats numerical values into scientific-type text strings.
/// </summary>
internal class NumericFormatter2 : CharFilterBase
{

    /// <summary>
    /// Construct a NumericFormatter2 instance.
    /// </summary>
    /// <param name="context">is the formatting context</param>
    /// <param name="fmt">is the format text, containing an exponent pattern</param>
    internal NumericFormatter2(FormatContext2 context, string fmt)
        : base(context, fmt)
    {
    }

    /// <summary>
    /// Negative values are mirrored so that Log10 gets a positive argument, and zero returns early
    /// because Log10(0) is negative infinity.
    /// </summary>
    protected override double SpecialRounding(double d)
    {
        if (d < 0.0)
            return -ScientificRounding(-d);
        if (d == 0.0)
            return 0.0;
        return ScientificRounding(d);
    }

    /// <summary>
    /// Scales d by its power of ten, rounds it, then scales back. For 1234.5 with roundingDigits 2:
    /// exponent is 3, d becomes 1.2345, rounds to 1.23 and returns 1230.
    /// </summary>
    private double ScientificRounding(double d)
    {
        // For d below 1 the floor is negative: 0.05 gives exponent -2 and a mantissa of 0.01, so d
        // becomes 5.
        int exponent = (int)Math.Floor(Math.Log10(d));
        double mantissa = Math.Pow(10, exponent);
        d /= mantissa;
        // The tiny nudge lifts values that sit just below a rounding boundary, because of binary
        // representation, over that boundary before rounding.
        d += 0.000000000000005;
        d = MathHelper.RoundToPlaces(d, roundingDigits);
        d *= mantissa;
        return d;
    }

    /// <summary>
    /// Locates the decimal separator and the exponent in the format.
    /// start[1]/end[1] hold the position and length of the decimal separator,
    /// start[2]/end[2] the position and length of the exponent marker with its sign.
    /// If the exponent has no sign and a plus is required, one is inserted.
    /// </summary>
    /// <param name="s"><code>char[]</code></param>
    /// <param name="start"><code>int[]</code></param>
    /// <param name="end"><code>int[]</code></param>
    /// <returns>the possibly extended format</returns>
    protected override char[] PrepareParse(char[] s, int[] start, int[] end)
    {
        int n;  // n points to the beginning of the exponent
        start[1] = -1;

        // Stops at the first exponent marker. start[1] is overwritten on each separator, so the
        // last separator before the marker wins.
        for (n = 0; n < s.Length; n++)
        {
            if (s[n] == DecimalSeparator())
            {
                start[1] = n;
                end[1] = 1;
            }
            else if (s[n] == 'e' || s[n] == 'E')
            {
                break;
            }
        }

        // With no marker, the separator defaults to a zero-length entry at the end if none was
        // seen, and the exponent is a zero-length entry at the end.
        if (n >= s.Length)
        {
            if (start[1] < 0)
            {
                start[1] = s.Length;
                end[1] = 0;
            }
            start[2] = s.Length;
            end[2] = 0;
            return s;
        }
        // With no separator before the marker, a zero-length separator is placed at the marker.
        if (start[1] < 0)
        {
            start[1] = n;
            end[1] = 0;
        }
        start[2] = n;
        if (n + 1 >= s.Length)
        {
            return s;
        }
        if ((s[n + 1] == '+') || (s[n + 1] == '-'))
        {
            end[2] = 2;
            return s;
        }
        if (!insertExponentPlus)
        {
            end[2] = 1;
            return s;
        }
        // if no sign exists, add one
        char[] tempS = new char[s.Length + 1];
        System.Array.Copy(s, 0, tempS, 0, n + 1);
        tempS[n + 1] = '+';
        System.Array.Copy(s, n + 1, tempS, n + 2, s.Length - n - 1);
        s = tempS;
        end[2] = 2;
        start[3] = s.Length;
        return s;
    }

    protected override void FormatCalculationString(char[] s, int start,
                                int end, DigitBuffer result)
    {
        bool expPos = false, needPlus = false;

        // Starts out requiring a '+'. A '-' directly after the marker clears this flag below.
        insertExponentPlus = true;
        roundingDigits = PrecisionProvider.GetSignificantDigits();
        PrecisionProvider.SetDecimalPosition(-1);
        PrecisionProvider.SetExponentPosition(-1);

        while (start < end)
        {
            char c = s[start];
            if (c != 'E' && c != 'e')
            {
                start = ParseSeparatorSign(s, start, end, result);
                continue;
            }
            // Once an exponent has been placed, any later marker letter is copied into the suffix.
            if (PrecisionProvider.GetExponentPosition() >= 0)
            {
                result.Suffix().Append(s[start]);
                start++;
                continue;
            }
            if (PrecisionProvider.GetDecimalPosition() >= 0)
            {
                mantissaEnd = PrecisionProvider.GetDecimalPosition();
                result.Mark(false, PrecisionProvider.GetDecimalPosition() + 1);
            }
            else
            {
                mantissaEnd = result.Digits().Length;
                result.Mark(true, mantissaEnd);
                result.Mark(true, mantissaEnd);
            }
            PrecisionProvider.SetExponentPosition(result.Digits().Length);
            result.Digits().Append('E');
            // needPlus lets only the first '+' or '-' after the marker be taken as the exponent
            // sign. expPos turns on at the first '0'.
            expPos = false;
            needPlus = true;
            start++;

            // go until done
            while (start < end)
            {
                switch (s[start])
                {
                    case '#':
                        result.NextDigit();
                        // After a '0' has been seen, '#' becomes '0'. So "E#0#" gives the exponent
                        // digits "#00".
                        result.Digits().Append(expPos ? '0' : '#');
                        start++;
                        break;
                    case '?':
                        result.Mark(false);
                        result.NextDigit();
                        result.Digits().Append(expPos ? '0' : '#');
                        start++;
                        break;
                    case '0':
                        result.NextDigit();
                        expPos = true;
                        result.Digits().Append('0');
                        start++;
                        break;
                    case '+':
                        if (needPlus)
                        {
                            needPlus = false;
                            start++;
                        }
                        else
                        {
                            start = ParseSeparatorSign(s, start, end, result);
                        }
                        break;
                    case '-':
                        if (needPlus)
                        {
                            needPlus = false;
                            insertExponentPlus = false;
                            start++;
                        }
                        else
                        {
                            start = ParseSeparatorSign(s, start, end, result);
                        }
                        break;
                    // A separator in the exponent goes to the suffix. The rest of the pattern is
                    // then used up: '#' is dropped and everything else is added as a literal.
                    case '.':
                        result.Suffix().Append(DecimalSeparator());
                        start++;
                        while (start < end)
                        {
                            if (s[start] == '#')
                            {
                                start++;
                            }
                            else
                            {
                                start = AppendLiteral(s, start, end, result.Suffix());
                            }
                        }
                        break;
                    default:
                        start = ParseSeparatorSign(s, start, end, result);
                        break;
                }
            }
        }

        result.Mark(true, result.Digits().Length);
        // Removes every '#' after the 'E'. Since '#' after the first '0' was already turned into
        // '0', only the leading ones remain to be removed. For example "0.00E##0" becomes
        // "0.00E0".
        for (int i = result.Digits().Length - 1; i > PrecisionProvider.GetExponentPosition(); i--)
        {
            if (result.Digits()[i] == '#')
            {
                result.Digits().Remove(i, 1);
            }
        }
        // Makes sure the exponent has at least one digit. "E##" is reduced to "E" and then becomes
        // "E0".
        if (PrecisionProvider.GetExponentPosition() + 1 == result.Digits().Length)
        {
            result.Digits().Append('0');
        }
    }
}
