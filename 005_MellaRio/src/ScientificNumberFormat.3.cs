/*
 * Formats numbers in a fixed character width. It switches between plain decimals and exponent
 * notation so that each result fits the digit count it is given. An optional primary section and
 * fallback section supply text placed before and after the number, and character positions that
 * are re-based into the combined output. The entry method first lets the base formatter try the
 * value. It then turns Int32, Double and DateTime values into a double for FormatDouble, which
 * handles sign, width and section assembly. FormatScientific builds the number text itself, and
 * the StringBuilder helpers below it trim digits and add separators and exponents.
 */
using System;
using System.Text;

internal class ScientificNumberFormat : ValueFormatter
{
    /// <summary>
    /// Indexed by digit count: a positive value at or above entry k cannot be written as a plain
    /// number in k characters after rounding. Entry k is 10^k - 0.5 for k from 1 to 15.
    /// </summary>
    private static readonly double[] RoundingThresholds = new double[]
    {
        0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9999999.5, 99999999.5,
        999999999.5, 9999999999.5, 99999999999.5, 999999999999.5, 9999999999999.5,
        99999999999999.5, 999999999999999.5, 1e16
    };

    private ValueFormatter primarySection;
    private ValueFormatter fallbackSection;
    private string decimalSeparator;
    /// <summary>
    /// Character positions from both sections. When only the primary section has positions, this
    /// field refers to the primary's own array rather than a copy.
    /// </summary>
    private int[] digits;
    private bool hasPositiveSection;
    private bool hasZeroSection;
    private bool hasSecondSection;

    /// <summary>
    /// The decimal separator is read before the sections are stored. Either section, when present,
    /// sets hasSecondSection, so output is assembled with prefix and suffix text.
    /// </summary>
    internal ScientificNumberFormat(FormatContext2 formatContext, ValueFormatter primary, ValueFormatter fallback) : base(formatContext, "")
    {
        UpdateDecimalSeparator(context.adjq());
        primarySection = primary;
        fallbackSection = fallback;
        hasSecondSection = false;
        hasPositiveSection = false;
        hasZeroSection = false;

        if (primary != null)
        {
            hasSecondSection = true;
            // For the primary section, this text-node test marks a section that refuses negative
            // values; FormatDouble checks it.
            if (primary.Kind == NodeKind2.Text && ((TextNode)(object)primary).__n5feceb66ffc86f38d952786c())
            {
                hasPositiveSection = true;
            }
            if (primary.Positions != null)
            {
                digits = primary.Positions;
            }
        }

        if (fallback != null)
        {
            hasSecondSection = true;
            if (fallback.Kind == NodeKind2.Text && ((TextNode)(object)fallback).__n5feceb66ffc86f38d952786c())
            {
                hasZeroSection = true;
            }
            if (fallback.Positions != null)
            {
                // Positions are concatenated primary first, then fallback. FormatDouble relies on
                // this order when it writes fallback positions after the primary's.
                if (digits == null)
                {
                    digits = new int[fallback.Positions.Length];
                    Array.Copy(fallback.Positions, digits, digits.Length);
                }
                else
                {
                    int[] combined = new int[digits.Length + fallback.Positions.Length];
                    Array.Copy(digits, combined, digits.Length);
                    Array.Copy(fallback.Positions, 0, combined, digits.Length, fallback.Positions.Length);
                    digits = combined;
                }
            }
        }
    }

    internal override int[] Positions
    {
        get { return digits; }
    }

    public override NodeKind2 ValueKind
    {
        get { return NodeKind2.None; }
    }

    protected override void __n5feceb66ffc86f38d952786c(char[] buffer, int start, int length)
    {
    }

    /// <summary>
    /// The base formatter runs first. Its result is returned unchanged unless its adjb() still
    /// reports Pending, which means this formatter must produce the text.
    /// </summary>
    public override FormatResult3 __n5feceb66ffc86f38d952786c(FormatOptions options, TypeCode typeCode, object value)
    {
        FormatResult3 result = base.__n5feceb66ffc86f38d952786c(options, typeCode, value);
        if (result.adjb() != NodeKind2.Pending)
        {
            return result;
        }

        switch (typeCode)
        {
            case TypeCode.Int32:
                FormatDouble(options, (int)value, result);
                return result;
            case TypeCode.Double:
                FormatDouble(options, (double)value, result);
                return result;
            case TypeCode.DateTime:
                // The DateTime is turned into a double by the base overload, so dates use the same
                // width rules as numbers.
                FormatDouble(options, __n5feceb66ffc86f38d952786c((DateTime)value), result);
                return result;
            default:
                // Other type codes are finished by the base formatter inside the same result
                // object.
                base.__n5feceb66ffc86f38d952786c(value, typeCode, result);
                return result;
        }
    }

    /// <summary>
    /// Formats the absolute value and adds the sign back at the end. Any failure along the way
    /// writes options.alzf() into the result in place of the number.
    /// </summary>
    private void FormatDouble(FormatOptions options, double value, FormatResult3 result)
    {
        bool negative;
        if (value < 0d)
        {
            negative = true;
            value = -value;
        }
        else
        {
            negative = false;
        }

        FormatResult3 primary = null;
        FormatResult3 fallback = null;
        if (hasSecondSection)
        {
            // A negative value is rejected outright when either section passed the text-node test
            // in the constructor.
            if (negative && (hasPositiveSection || hasZeroSection))
            {
                result.adiz(options.alzf());
                return;
            }
            if (primarySection != null)
            {
                // Each section is evaluated with the absolute value. If its adiz() returns true,
                // the whole result becomes options.alzf().
                primary = primarySection.__n5feceb66ffc86f38d952786c(options, TypeCode.Double, value);
                if (primary.adiz())
                {
                    result.adiz(options.alzf());
                    return;
                }
            }
            if (fallbackSection != null)
            {
                fallback = fallbackSection.__n5feceb66ffc86f38d952786c(options, TypeCode.Double, value);
                if (fallback.adiz())
                {
                    result.adiz(options.alzf());
                    return;
                }
            }
        }

        int digitCount;
        // With a width provider, the width can depend on the section text and the sign. For
        // example, longer prefix and suffix text can leave fewer characters for the number.
        // Without one, the width comes from the context.
        if (options.alze() != null)
        {
            StringBuilder sections = null;
            if (hasSecondSection)
            {
                sections = new StringBuilder();
                if (primary != null)
                {
                    sections.Append(primary.adiz(0, false));
                }
                if (fallback != null)
                {
                    sections.Append(fallback.adiz(0, false));
                }
            }
            digitCount = options.alze().__n5feceb66ffc86f38d952786c(sections == null ? null : sections.ToString(), negative);
        }
        else
        {
            digitCount = context.adjq().mof();
        }

        // A width of zero or less leaves no room for even one digit.
        if (digitCount < 1)
        {
            result.adiz(options.alzf());
            return;
        }

        string text;
        if (value != 0d)
        {
            text = FormatScientific(options, value, digitCount);
            if (text == null)
            {
                result.adiz(options.alzf());
                return;
            }
        }
        else
        {
            // Zero skips FormatScientific and uses a fixed text, whatever the width.
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
        }

        char[] chars = text.ToCharArray();
        if (hasSecondSection)
        {
            // Buffer size is sign, prefix, number and suffix, so the copies below fill it exactly.
            char[] buffer = new char[(negative ? 1 : 0)
                + (primary == null || primary.adjc() == null ? 0 : primary.adjc().Length)
                + chars.Length
                + (fallback == null || fallback.adjc() == null ? 0 : fallback.adjc().Length)];

            if (digits != null)
            {
                result.adiz(digits);
            }

            int length = 0;
            if (negative)
            {
                buffer[0] = '-';
                length = 1;
            }

            int position = 0;
            if (primary != null)
            {
                // Primary positions are shifted by one when a minus sign was written first.
                // Without a sign, they are copied to the front of the shared digits array.
                if (primary.adjf() != null)
                {
                    position = primary.adjf().Length;
                    if (length > 0)
                    {
                        for (int index = 0; index < position; index++)
                        {
                            result.adiz(index, primary.adiy(index) + length);
                        }
                    }
                    else if (position != digits.Length)
                    {
                        Array.Copy(primary.adjf(), digits, position);
                    }
                }

                char[] prefix = primary.adjc();
                if (prefix != null)
                {
                    Array.Copy(prefix, 0, buffer, length, prefix.Length);
                    length += prefix.Length;
                }
            }

            Array.Copy(chars, 0, buffer, length, chars.Length);
            length += chars.Length;

            if (fallback != null)
            {
                // Fallback positions continue after the primary's and are offset by everything
                // written so far: sign, prefix and number.
                int count = fallback.adjh();
                for (int index = 0; index < count; index++)
                {
                    result.adiz(position, fallback.adiy(index) + length);
                    position++;
                }

                char[] suffix = fallback.adjc();
                if (suffix != null)
                {
                    Array.Copy(suffix, 0, buffer, length, suffix.Length);
                    length += suffix.Length;
                }
            }

            chars = buffer;
        }
        else if (negative)
        {
            char[] signed = new char[chars.Length + 1];
            signed[0] = '-';
            Array.Copy(chars, 0, signed, 1, chars.Length);
            chars = signed;
        }

        result.adiz(NodeKind2.Formatted, chars);
    }

    /// <summary>
    /// Returns the number text within digitCount characters, or null when it cannot fit. Values of
    /// at least 9999.5 and values below 1 can switch to exponent form. Values in between are always
    /// plain.
    /// </summary>
    private string FormatScientific(FormatOptions options, double value, int digitCount)
    {
        if (value == 0d)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
        }

        // At least five characters are needed here, or an exponent form cannot fit.
        if (value >= 9999.5)
        {
            if (digitCount < 5)
            {
                return null;
            }

            StringBuilder builder = new StringBuilder(digitCount);
            // The cast truncates, so for values of at least 1 this is the power of ten of the
            // leading digit.
            int exponent = (int)Math.Log10(value);
            if (value >= RoundingThresholds[digitCount])
            {
                // The width is cut by 6, or by 7 once the exponent has three digits. The rest is
                // how many mantissa digits follow the first. Example: 123456789 in 8 gives 2, so
                // 123456789 / 10^6 rounds to 123, and the result is 1.23 with exponent 08.
                digitCount -= exponent > 99 ? 7 : 6;
                if (digitCount <= 0)
                {
                    value /= Math.Pow(10d, exponent);
                }
                else
                {
                    value /= Math.Pow(10d, exponent - digitCount);
                }
                builder.Append((long)(value + 0.5));
                // An extra digit from rounding moves the exponent up. Example: 999999999 in 8
                // rounds to 1000, so the exponent becomes 9 and the mantissa trims to 1.
                if (builder.Length > (digitCount > 0 ? digitCount + 1 : 1))
                {
                    exponent++;
                }
                TrimTrailingZeros(builder, 0);
                AppendExponent(builder, exponent);
                return builder.ToString();
            }

            // The value fits as a plain number. Example: 12345.678 in 8 has exponent 4, is scaled
            // by 100 to 1234568, keeps zeros from index 4, and gets a separator at 5, giving
            // 12345.68.
            if (digitCount > exponent + 2)
            {
                value *= Math.Pow(10d, digitCount - (exponent + 2));
            }
            builder.Append((long)(value + 0.5));
            if (builder.Length > (digitCount >= exponent + 2 ? digitCount - 1 : digitCount))
            {
                exponent++;
            }
            TrimTrailingZeros(builder, exponent);
            if (builder.Length > exponent + 1)
            {
                builder.Insert(exponent + 1, decimalSeparator);
            }
            return builder.ToString();
        }

        if (value < 1d)
        {
            // The number of places up to the first significant digit. For example, 0.0123 gives
            // -floor(-1.91) = 2.
            int zeros = -(int)Math.Floor(Math.Log10(value));
            if (zeros < digitCount - 1)
            {
                StringBuilder builder = new StringBuilder(digitCount);
                // Writes a plain decimal. Example with separator '.': 0.0123 in 6 gives prefix
                // 0.0, then 0.0123 * 10^4 = 123, producing 0.0123.
                if (digitCount < 5 || zeros < 4 || digitCount == 6)
                {
                    AppendLeadingZeros(builder, zeros);
                    int start = builder.Length;
                    builder.Append((long)(value * Math.Pow(10d, digitCount - 2) + 0.5));
                    // Rounding added a digit. With zeros of 1 or less, as when 0.996 in 4 becomes
                    // 0.100, the 0. prefix is dropped, leaving 100 and then 1. Otherwise one
                    // leading zero is removed, as when 0.0999 in 5 becomes 0.100, which trims to
                    // 0.1.
                    if (builder.Length - start > digitCount - 1 - zeros)
                    {
                        if (zeros <= 1)
                        {
                            builder.Remove(0, 2);
                            start = 0;
                        }
                        else
                        {
                            builder.Remove(start - 1, 1);
                            start -= 2;
                        }
                    }
                    TrimTrailingZeros(builder, start);
                    return builder.ToString();
                }

                // At four zeros, a value that rounds up to the next power of ten is written as
                // 0.001. Example: 0.0009996 in 7 scales to 100, which is longer than 2.
                if (zeros == 4)
                {
                    long scaled = (long)(value * Math.Pow(10d, digitCount - 2) + 0.5);
                    string scaledText = scaled.ToString();
                    if (scaledText.Length > digitCount - 5)
                    {
                        AppendLeadingZeros(builder, 3);
                        builder.Append(scaledText[0]);
                        return builder.ToString();
                    }
                }

                // Up to digitCount - 5 digits are kept. If rounding produces one more, the value
                // moved up a decade. Example: 0.000123456 in 8 scales by 10^6 to 123 and stays
                // plain, giving 0.000123 because 3 digits fit in 8 - 4.
                if (digitCount > 6)
                {
                    value *= Math.Pow(10d, digitCount + zeros - 6);
                }
                else
                {
                    value *= Math.Pow(10d, zeros);
                }
                builder.Append((long)(value + 0.5));
                bool rounded = false;
                if (builder.Length > digitCount - 5)
                {
                    zeros--;
                    rounded = true;
                }
                TrimTrailingZeros(builder, 0);
                if (!rounded && builder.Length < digitCount - zeros)
                {
                    string digitsText = builder.ToString();
                    builder.Length = 0;
                    AppendLeadingZeros(builder, zeros);
                    builder.Append(digitsText);
                    return builder.ToString();
                }
                AppendExponent(builder, -zeros);
                return builder.ToString();
            }

            // Below five characters there is no room for an exponent, so a value this small falls
            // back to the same text used for zero.
            if (digitCount < 5)
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            }

            StringBuilder exponentBuilder = new StringBuilder(digitCount);
            // Same width split as the large-value case. Example: 1.5e-9 in 8 has zeros of 9,
            // digitCount becomes 2, the value is scaled by 10^11 to 150, which trims to 15, and
            // the exponent is -09.
            digitCount -= zeros > 99 ? 7 : 6;
            if (digitCount <= 0)
            {
                value *= Math.Pow(10d, zeros);
            }
            else
            {
                value *= Math.Pow(10d, digitCount + zeros);
            }
            exponentBuilder.Append((long)(value + 0.5));
            if (exponentBuilder.Length > (digitCount > 0 ? digitCount + 1 : 1))
            {
                zeros--;
            }
            TrimTrailingZeros(exponentBuilder, 0);
            AppendExponent(exponentBuilder, -zeros);
            return exponentBuilder.ToString();
        }

        // Between 1 and 9999.5, anything too wide for the width has no exponent fallback and
        // fails.
        if (value >= RoundingThresholds[digitCount])
        {
            return null;
        }

        int integerDigits;
        if (value >= 1000d)
        {
            integerDigits = 3;
        }
        else if (value >= 100d)
        {
            integerDigits = 2;
        }
        else if (value >= 10d)
        {
            integerDigits = 1;
        }
        else
        {
            integerDigits = 0;
        }

        // integerDigits is one less than the number of digits before the separator. Example:
        // 123.456 in 5 is scaled by 10 to 1235, and the separator goes at 3, giving 123.5.
        if (digitCount > integerDigits + 2)
        {
            value *= Math.Pow(10d, digitCount - integerDigits - 2);
        }
        StringBuilder plain = new StringBuilder(digitCount);
        plain.Append((long)(value + 0.5));
        // Rounding can add an integer digit. Example: 9.96 in 3 becomes 100, integerDigits rises
        // to 1, and the zeros trim to 10 with no separator.
        if (plain.Length > (digitCount >= integerDigits + 2 ? digitCount - 1 : digitCount))
        {
            integerDigits++;
        }
        TrimTrailingZeros(plain, integerDigits);
        if (plain.Length > integerDigits + 1)
        {
            plain.Insert(integerDigits + 1, decimalSeparator);
        }
        return plain.ToString();
    }

    /// <summary>
    /// Never removes the character at minimumIndex or before it, so integer digits are kept.
    /// Example: 1200 with 1 gives 12.
    /// </summary>
    private void TrimTrailingZeros(StringBuilder builder, int minimumIndex)
    {
        int index = builder.Length - 1;
        while (index > minimumIndex && builder[index] == '0')
        {
            index--;
        }
        builder.Length = index + 1;
    }

    /// <summary>
    /// Writes 0, the separator, then count - 1 zeros. Example: count 3 gives 0.00, ready for digits
    /// that begin at the third decimal place.
    /// </summary>
    private void AppendLeadingZeros(StringBuilder builder, int count)
    {
        builder.Append('0');
        builder.Append(decimalSeparator);
        for (int index = 1; index < count; index++)
        {
            builder.Append('0');
        }
    }

    /// <summary>
    /// A separator is inserted after the first digit only when more digits follow. The exponent
    /// gets an explicit sign and at least two digits, such as -09 or +123.
    /// </summary>
    private void AppendExponent(StringBuilder builder, int exponent)
    {
        if (builder.Length > 1)
        {
            builder.Insert(1, decimalSeparator);
        }
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        if (exponent < 0)
        {
            builder.Append('-');
            exponent = -exponent;
        }
        else
        {
            builder.Append('+');
        }
        if (exponent < 10)
        {
            builder.Append('0');
        }
        builder.Append(exponent);
    }

    private void UpdateDecimalSeparator(INodeVisitor visitor)
    {
        decimalSeparator = visitor.mnz().ahui();
    }

    /// <summary>
    /// Refreshes the separator, which was first taken from the context in the constructor.
    /// </summary>
    public override void ApplyOptions(INodeVisitor visitor)
    {
        UpdateDecimalSeparator(visitor);
    }
}
