/*
 * Formats numbers in scientific notation on top of NumberPatternFormatter. WritePattern builds the
 * buffer's pattern from a format string. It splits the mantissa from the exponent at the first E,
 * takes significantDigits from PrecisionProvider, and clears forceExponentSign when a '-' is given
 * as the exponent sign. Substitute finds the mantissa's last zero digit and the E in a pattern,
 * and inserts '+' after E while forceExponentSign is still set. RoundToSignificantDigits rounds a
 * value through its normalized mantissa using that significantDigits count.
 */
using System;

internal class ScientificPatternFormatter : NumberPatternFormatter
{
    internal ScientificPatternFormatter(ColorValueParser parser, string format) : base(parser, format)
    {
    }
    protected override double RoundToSignificantDigits(double value)
    {
        bool negative = false;
        int exponent;
        double scale;
        // Zero returns early because Log10(0) is negative infinity. The sign is stripped next
        // because Log10 of a negative value is NaN.
        if (value == 0.0) return 0.0;
        if (value < 0.0) {
            negative = true;
            value = -value;
        }
        // Scales to a mantissa in [1, 10). For 12345 the exponent is 4 and the scale is 10000, so
        // NumberRounder.Round sees 1.2345 and the result is multiplied back by 10000.
        exponent = (int)Math.Floor(Math.Log10(value));
        scale = Math.Pow(10.0, exponent);
        value /= scale;
        // The tiny nudge lifts mantissas that binary floating point stores just below a halfway
        // point, so they round up.
        value += 5.0E-15;
        value = NumberRounder.Round(value, significantDigits);
        value *= scale;
        if (!negative) {
            return value;
        }
        return -value;
    }
    /// <summary>
    /// Slot 1 records the last zero digit before E (kind 1), or else the E or the pattern end (kind
    /// 0). Slot 2 records the E or the pattern end. Its kind is 2 when a sign follows E, 1 when no
    /// sign is forced, and 0 when there is no E.
    /// </summary>
    protected override char[] Substitute(char[] pattern, int[] positions, int[] kinds)
    {
        positions[1] = -1;
        int index = 0;
        while (index < pattern.Length) {
            if (pattern[index] == ZeroDigit()) {
                positions[1] = index;
                kinds[1] = 1;
                index++;
                continue;
            }
            if (pattern[index] == 'E' || pattern[index] == 'e') {
                if (positions[1] < 0) {
                    positions[1] = index;
                    kinds[1] = 0;
                }
                positions[2] = index;
                // An E at the very end returns without setting kinds[2].
                if (index + 1 >= pattern.Length) {
                    return pattern;
                }
                if (pattern[index + 1] == '-' || pattern[index + 1] == '+') {
                    kinds[2] = 2;
                    return pattern;
                }
                if (!forceExponentSign) {
                    kinds[2] = 1;
                    return pattern;
                }
                // With forceExponentSign set, "00E5" becomes "00E+5" and positions[3] is 5, the
                // new length.
                char[] expanded = new char[pattern.Length + 1];
                Array.Copy(pattern, 0, expanded, 0, index + 1);
                expanded[index + 1] = '+';
                Array.Copy(pattern, index + 1, expanded, index + 2, pattern.Length - index - 1);
                pattern = expanded;
                kinds[2] = 2;
                positions[3] = pattern.Length;
                return pattern;
            }
            index++;
        }
        if (positions[1] < 0) {
            positions[1] = pattern.Length;
            kinds[1] = 0;
        }
        positions[2] = pattern.Length;
        kinds[2] = 0;
        return pattern;
    }
    protected override void WritePattern(char[] pattern, int index, int end, NumberBuffer buffer)
    {
        // Once a '0' is seen in the exponent, exponentHasZero turns each later '#' or '?' into
        // '0'. Because expectSign is cleared only by a sign, just the first '+' or '-' after E is
        // consumed as the sign.
        bool exponentHasZero = false;
        bool expectSign = false;
        // Reset for each pattern. A '-' used as the exponent sign clears it, and then Substitute
        // inserts no '+'.
        forceExponentSign = true;
        significantDigits = PrecisionProvider.GetPrecision();
        PrecisionProvider.SetDecimalIndex(-1);
        PrecisionProvider.SetExponentIndex(-1);
        while (index < end) {
            char current = pattern[index];
            if (current != 'E' && current != 'e') {
                index = ParseSegment(pattern, index, end, buffer);
                continue;
            }
            if (PrecisionProvider.GetExponentIndex() >= 0) {
                buffer.Tail().Append(pattern[index]);
                index++;
                continue;
            }
            // The mantissa's integer part ends at the decimal point if one was seen, otherwise at
            // the current end of the pattern.
            if (PrecisionProvider.GetDecimalIndex() >= 0) {
                integerEnd = PrecisionProvider.GetDecimalIndex();
                buffer.MarkPosition(false, PrecisionProvider.GetDecimalIndex() + 1);
            } else {
                integerEnd = buffer.Pattern().Length;
                buffer.MarkPosition(true, integerEnd);
                buffer.MarkPosition(true, integerEnd);
            }
            PrecisionProvider.SetExponentIndex(buffer.Pattern().Length);
            buffer.Pattern().Append('E');
            exponentHasZero = false;
            expectSign = true;
            index++;
            // This inner loop runs to the end of the pattern, so everything after the first E is
            // treated as the exponent.
            while (index < end) {
                char symbol = pattern[index];
                switch (symbol) {
                case '#':
                    buffer.AddDigit();
                    buffer.Pattern().Append(exponentHasZero ? '0' : '#');
                    index++;
                    break;
                case '+':
                    if (!expectSign) {
                        index = ParseSegment(pattern, index, end, buffer);
                    } else {
                        expectSign = false;
                        index++;
                    }
                    break;
                case '-':
                    if (!expectSign) {
                        index = ParseSegment(pattern, index, end, buffer);
                    } else {
                        expectSign = false;
                        forceExponentSign = false;
                        index++;
                    }
                    break;
                case ',':
                case '/':
                    index = ParseSegment(pattern, index, end, buffer);
                    break;
                // A '.' in the exponent becomes a zero digit in the tail. After it, '#' characters
                // are skipped and all other characters are copied literally.
                case '.':
                    buffer.Tail().Append(ZeroDigit());
                    index++;
                    while (index < end) {
                        if (pattern[index] != '#') {
                            index = AppendLiteral(pattern, index, end, buffer.Tail());
                        } else {
                            index++;
                        }
                    }
                    break;
                case '0':
                    buffer.AddDigit();
                    exponentHasZero = true;
                    buffer.Pattern().Append('0');
                    index++;
                    break;
                case '?':
                    buffer.SetOptional(false);
                    buffer.AddDigit();
                    buffer.Pattern().Append(exponentHasZero ? '0' : '#');
                    index++;
                    break;
                default:
                    index = ParseSegment(pattern, index, end, buffer);
                    break;
                }
            }
        }
        // Strips '#' after the exponent index. "E+##" ends as "E", which then gets '0' to become
        // "E0". "E#0" becomes "E0".
        buffer.MarkPosition(true, buffer.Pattern().Length);
        int position = buffer.Pattern().Length - 1;
        while (position > PrecisionProvider.GetExponentIndex()) {
            if (buffer.Pattern()[position] == '#') {
                buffer.Pattern().Remove(position, 1);
            }
            position--;
        }
        // With no E the exponent index stays -1, so the scan above covers the whole pattern and
        // only an empty pattern receives the '0'.
        if (PrecisionProvider.GetExponentIndex() + 1 == buffer.Pattern().Length) {
            buffer.Pattern().Append('0');
        }
    }
}
