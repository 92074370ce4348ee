/*
 * Turns a number into general-format text that fits a character width, optionally wrapped in
 * formatted prefix and suffix sections. The public entry takes the base's result and, only when it
 * is marked Number, routes Int32, Double or DateTime values to FormatNumber. FormatNumber strips
 * the sign, formats the sections, asks the context for the available width and gets the digits
 * from FormatDigits. It then assembles sign, prefix, digits and suffix and shifts the sections'
 * recorded positions. FormatDigits chooses fixed or scientific layout, using roundingLimits to
 * catch values that would overflow the width after rounding.
 */
using System;
using System.Text;
using System.Resources;

internal class NumericFormatPart : FormatConverter
{
    /// <summary>
    /// Indexed by width: roundingLimits[w] is the smallest value whose rounded integer part needs
    /// more than w digits, e.g. index 5 holds 99999.5; the table covers widths 0 through 16.
    /// </summary>
    static double[] roundingLimits;
    FormatConverter prefixPart;
    FormatConverter suffixPart;
    string decimalSeparator;
    /// <summary>
    /// Character positions reported by the sections, prefix entries first and then suffix entries;
    /// null when neither section reports any.
    /// </summary>
    int[] positions;
    /// <summary>
    /// Set when the section is a ConditionalSection whose parameterless overload returns true;
    /// negative numbers are then rejected outright.
    /// </summary>
    bool prefixConditional;
    bool suffixConditional;
    /// <summary>
    /// True whenever a prefix or suffix exists, which switches FormatNumber to the buffered
    /// assembly path.
    /// </summary>
    bool hasSections;

    internal NumericFormatPart(FormatContext context, FormatConverter prefix, FormatConverter suffix)
        : base(context, "")
    {
        // Starts with the separator from CultureProvider.adjm(); Configure can replace it later.
        ApplyFormatInfo(CultureProvider.adjm());
        prefixPart = prefix;
        suffixPart = suffix;
        hasSections = false;
        prefixConditional = false;
        suffixConditional = false;
        if (prefix != null)
        {
            hasSections = true;
            if ((prefix.__nb17ef6d19c7a5b1ee83b907c() == ErrorCode.Conditional) && ((ConditionalSection)prefix).__n5feceb66ffc86f38d952786c())
            {
                prefixConditional = true;
            }
            if (prefix.Positions() != null)
            {
                positions = prefix.Positions();
            }
        }
        if (suffix != null)
        {
            hasSections = true;
            if ((suffix.__nb17ef6d19c7a5b1ee83b907c() == ErrorCode.Conditional) && ((ConditionalSection)suffix).__n5feceb66ffc86f38d952786c())
            {
                suffixConditional = true;
            }
            if (suffix.Positions() != null)
            {
                // Only the suffix has positions, so a copy of them becomes the whole list; the
                // early return skips nothing because the constructor ends here.
                if (positions == null)
                {
                    positions = new int[(suffix.Positions()).Length];
                    Array.Copy(suffix.Positions(), positions, positions.Length);
                    return;
                }
                // Both sections have positions: the suffix entries follow the prefix entries, e.g.
                // [2] and [0, 3] combine to [2, 0, 3].
                int[] combined = new int[positions.Length + (suffix.Positions()).Length];
                Array.Copy(positions, combined, positions.Length);
                Array.Copy(suffix.Positions(), 0, combined, positions.Length, (suffix.Positions()).Length);
                positions = combined;
            }
        }
        return;
    }

    internal override int[] Positions()
    {
        return positions;
    }

    protected override void __n5feceb66ffc86f38d952786c(char[] chars, int start, int length)
    {
        return;
    }

    public override FormatResult3 __n5feceb66ffc86f38d952786c(FormatContext2 context, TypeCode typeCode, object value)
    {
        // The base builds the result; anything it did not mark as Number is returned untouched.
        FormatResult3 result = base.__n5feceb66ffc86f38d952786c(context, typeCode, value);
        if (result.adix() != ErrorCode.Number)
        {
            return result;
        }
        switch (typeCode)
        {
            case TypeCode.Int32:
            {
                // The int is widened to double for FormatNumber, which holds every Int32 exactly.
                int number = (int)value;
                FormatNumber(context, number, result);
                return result;
            }
            case TypeCode.Double:
            {
                FormatNumber(context, (double)value, result);
                return result;
            }
            case TypeCode.DateTime:
            {
                // Dates are first turned into a number by the inherited DateTime overload, then
                // formatted like any double.
                FormatNumber(context, this.__n5feceb66ffc86f38d952786c((DateTime)value), result);
                return result;
            }
            default:
            {
                // Other type codes are left to the base's own handling.
                base.__n5feceb66ffc86f38d952786c(value, typeCode, result);
                return result;
            }
        }
    }

    /// <summary>
    /// Writes the finished characters into result as Text. It hands result context.alzc() and stops
    /// at the first failure: a negative value with a conditional section, a section whose adiv() is
    /// true, a width below 1, or nonzero digits that do not fit.
    /// </summary>
    private void FormatNumber(FormatContext2 context, double value, FormatResult3 result)
    {
        bool negative;
        // The sign is handled here, so FormatDigits only ever sees a non-negative value; the
        // sections are also formatted with the absolute value.
        if (value < 0)
        {
            negative = true;
            value = -value;
        }
        else
        {
            negative = false;
        }
        FormatResult3 prefix = null;
        FormatResult3 suffix = null;
        if (hasSections)
        {
            if (negative && (prefixConditional || suffixConditional))
            {
                result.adiv(context.alzc());
                return;
            }
            if (prefixPart != null)
            {
                prefix = prefixPart.__n5feceb66ffc86f38d952786c(context, TypeCode.Double, value);
                if (prefix.adiv())
                {
                    result.adiv(context.alzc());
                    return;
                }
            }
            if (suffixPart != null)
            {
                suffix = suffixPart.__n5feceb66ffc86f38d952786c(context, TypeCode.Double, value);
                if (suffix.adiv())
                {
                    result.adiv(context.alzc());
                    return;
                }
            }
        }
        // Without context.alzb() the width comes from CultureProvider.adjm(). Otherwise the
        // context computes it from the sections' literal text and the sign, so the digits get
        // whatever room the decorations leave.
        int width;
        if (context.alzb() == null)
        {
            width = CultureProvider.adjm().mod();
        }
        else
        {
            StringBuilder literals = null;
            if (hasSections)
            {
                literals = new StringBuilder();
                if (prefix != null)
                {
                    literals.Append(prefix.adiv(0, false));
                }
                if (suffix != null)
                {
                    literals.Append(suffix.adiv(0, false));
                }
            }
            width = context.alzb().__n5feceb66ffc86f38d952786c(literals == null ? null : literals.ToString(), negative);
        }
        if (width < 1)
        {
            result.adiv(context.alzc());
            return;
        }
        string text = null;
        // Zero skips FormatDigits and uses a fixed string, so a null here only comes from a
        // nonzero value that does not fit.
        if (value != 0)
        {
            text = FormatDigits(context, value, width);
            if (text == null)
            {
                result.adiv(context.alzc());
                return;
            }
        }
        else
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
        }
        char[] chars = text.ToCharArray();
        if (hasSections)
        {
            // The buffer holds an optional '-' and then prefix, digits and suffix, e.g. -12.5 with
            // a 1-char prefix and 2-char suffix needs 1 + 1 + 4 + 2 = 8 chars.
            int sign = negative ? 1 : 0;
            int prefixLength = (prefix == null || prefix.adiy() == null) ? 0 : prefix.adiy().Length;
            int suffixLength = (suffix == null || suffix.adiy() == null) ? 0 : suffix.adiy().Length;
            char[] buffer = new char[sign + prefixLength + chars.Length + suffixLength];
            if (positions != null)
            {
                result.adiv(positions);
            }
            int index = 0;
            if (negative)
            {
                buffer[0] = '-';
                index = 1;
            }
            int count = 0;
            if (prefix != null)
            {
                // Prefix positions are shifted right by one when the minus sign comes first, so
                // they still point at the same characters.
                if (prefix.adjb() != null)
                {
                    count = (prefix.adjb()).Length;
                    if (index > 0)
                    {
                        for (int position = 0; position < count; position++)
                        {
                            result.adiv(position, prefix.adiu(position) + index);
                        }
                    }
                    else
                    {
                        if (count != positions.Length)
                        {
                            Array.Copy(prefix.adjb(), positions, count);
                        }
                    }
                }
                char[] prefixChars = prefix.adiy();
                if (prefixChars != null)
                {
                    Array.Copy(prefixChars, 0, buffer, index, prefixChars.Length);
                    index = index + prefixChars.Length;
                }
            }
            Array.Copy(chars, 0, buffer, index, chars.Length);
            index = index + chars.Length;
            // Each suffix position is offset by where the suffix starts in the buffer and stored
            // after the prefix entries, continuing the count.
            if (suffix != null)
            {
                int suffixCount = suffix.adjd();
                for (int position = 0; position < suffixCount; position++)
                {
                    result.adiv(count, suffix.adiu(position) + index);
                    count = count + 1;
                }
                char[] suffixChars = suffix.adiy();
                if (suffixChars != null)
                {
                    Array.Copy(suffixChars, 0, buffer, index, suffixChars.Length);
                    index = index + suffixChars.Length;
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
        result.adiv(ErrorCode.Text, chars);
    }

    /// <summary>
    /// Formats a non-negative value in at most width characters, or returns null when it cannot.
    /// Values of 9999.5 and up, values below 1 and values in between each get their own path. Every
    /// path scales the value so rounding to a long yields the wanted number of significant digits.
    /// It then detects a carry by the digit count growing, trims trailing zeros and places the
    /// separator.
    /// </summary>
    private string FormatDigits(FormatContext2 context, double value, int width)
    {
        if (value == 0)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        }
        // Values of 9999.5 and above need at least width 5, otherwise null is returned.
        if (value >= 9999.5)
        {
            if (width < 5)
            {
                return null;
            }
            StringBuilder builder = new StringBuilder(width);
            int exponent = (int)Math.Log10(value);
            // Too large for fixed notation: 6 characters besides the mantissa digits are reserved
            // (7 for a three-digit exponent), and the value is scaled to width + 1 digits. E.g.
            // 123456789 at width 8 leaves 2, is divided by 10^6 and rounds to 123, giving mantissa
            // 1.23 and exponent +08.
            if (value >= roundingLimits[width])
            {
                width -= exponent > 99 ? 7 : 6;
                if (width > 0)
                {
                    value = value / Math.Pow(10, exponent - width);
                }
                else
                {
                    value = value / Math.Pow(10, exponent);
                }
                builder.Append((long)(value + 0.5));
                // Rounding can add a digit. E.g. 999600000 at width 8 scales to 999.6, which
                // rounds to 1000; the exponent grows to 9 and trimming leaves 1.
                if (builder.Length > (width > 0 ? width + 1 : 1))
                {
                    exponent++;
                }
                TrimTrailingZeros(builder, 0);
                AppendExponent(builder, exponent);
                return builder.ToString();
            }
            // Fixed notation scales the value so the digits total width - 1, leaving one character
            // for the separator. E.g. 12345.678 at width 8 is multiplied by 100, rounds to 1234568
            // and becomes 12345.68.
            if (width > exponent + 2)
            {
                value = value * Math.Pow(10, width - (exponent + 2));
            }
            builder.Append((long)(value + 0.5));
            if (builder.Length > (width >= exponent + 2 ? width - 1 : width))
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
        // For values below 1, zeros is the position of the first significant digit after the
        // separator, e.g. 0.00123 gives 3.
        if (value < 1)
        {
            int zeros = -(int)Math.Floor(Math.Log10(value));
            if (zeros < width - 1)
            {
                StringBuilder builder = new StringBuilder(width);
                // Plain decimal: AppendLeadingZeros writes 0, the separator and zeros - 1 zeros,
                // then width - 2 scaled digits follow. E.g. 0.00123 at width 8 becomes 0.00 plus
                // 1230, trimmed to 0.00123.
                if (width < 5 || zeros < 4 || width == 6)
                {
                    AppendLeadingZeros(builder, zeros);
                    int start = builder.Length;
                    builder.Append((long)(value * Math.Pow(10, width - 2) + 0.5));
                    // A carry produced one digit too many. With zeros above 1, one zero after the
                    // separator goes, e.g. 0.0999999 at width 5 gives 0.0100, then 0.100, then
                    // 0.1. With zeros of 1, the 0 and separator go, so 0.99999 gives 1000 and then
                    // 1.
                    if (builder.Length - start > width - 1 - zeros)
                    {
                        if (zeros > 1)
                        {
                            builder.Remove(start - 1, 1);
                            start -= 2;
                        }
                        else
                        {
                            builder.Remove(0, 2);
                            start = 0;
                        }
                    }
                    TrimTrailingZeros(builder, start);
                    return builder.ToString();
                }
                // When rounding carries at the fourth position, e.g. 0.00099996 at width 7 rounds
                // to 100, the text is 0.000 followed by that first digit, giving 0.0001.
                if (zeros == 4)
                {
                    long rounded = (long)(value * Math.Pow(10, width - 2) + 0.5);
                    string digits = rounded.ToString();
                    if (digits.Length > width - 5)
                    {
                        AppendLeadingZeros(builder, 3);
                        builder.Append(digits[0]);
                        return builder.ToString();
                    }
                }
                // Here width is at least 7 and zeros at least 4, and the value is scaled to width
                // - 5 significant digits; a carry lowers zeros by one.
                if (width > 6)
                {
                    value = value * Math.Pow(10, width + zeros - 6);
                }
                else
                {
                    value = value * Math.Pow(10, zeros);
                }
                builder.Append((long)(value + 0.5));
                bool carried = false;
                if (builder.Length > width - 5)
                {
                    zeros--;
                    carried = true;
                }
                TrimTrailingZeros(builder, 0);
                // Without a carry and with the digits fitting behind the leading zeros, plain
                // decimal is kept, e.g. 0.00056 at width 7 gives 56 and then 0.00056; otherwise
                // scientific form with exponent -zeros follows.
                if (!carried && builder.Length < width - zeros)
                {
                    string mantissa = builder.ToString();
                    builder.Length = 0;
                    AppendLeadingZeros(builder, zeros);
                    builder.Append(mantissa);
                    return builder.ToString();
                }
                AppendExponent(builder, -zeros);
                return builder.ToString();
            }
            // The first significant digit lies beyond the width: widths below 5 get the same
            // string as zero, wider ones a scientific mantissa sized as for large values.
            if (width < 5)
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
            }
            StringBuilder scientific = new StringBuilder(width);
            width -= zeros > 99 ? 7 : 6;
            if (width > 0)
            {
                value = value * Math.Pow(10, width + zeros);
            }
            else
            {
                value = value * Math.Pow(10, zeros);
            }
            scientific.Append((long)(value + 0.5));
            if (scientific.Length > (width > 0 ? width + 1 : 1))
            {
                zeros--;
            }
            TrimTrailingZeros(scientific, 0);
            AppendExponent(scientific, -zeros);
            return scientific.ToString();
        }
        // Between 1 and 9999.5, a value whose rounded integer part needs more than width digits
        // does not fit and gives null.
        if (value >= roundingLimits[width])
        {
            return null;
        }
        // integerDigits is the number of integer digits minus one, so the separator goes at index
        // integerDigits + 1.
        int integerDigits;
        if (value >= 1000)
        {
            integerDigits = 3;
        }
        else
        {
            if (value >= 100)
            {
                integerDigits = 2;
            }
            else
            {
                if (value >= 10)
                {
                    integerDigits = 1;
                }
                else
                {
                    integerDigits = 0;
                }
            }
        }
        // Scaling leaves width - 1 digits, e.g. 3.14159 at width 5 becomes 3142 and then 3.142. By
        // contrast, 9.9999 rounds to 10000, the carry raises integerDigits to 1, and trimming
        // leaves 10.
        if (width > integerDigits + 2)
        {
            value = value * Math.Pow(10, width - integerDigits - 2);
        }
        StringBuilder result = new StringBuilder(width);
        result.Append((long)(value + 0.5));
        if (result.Length > (width >= integerDigits + 2 ? width - 1 : width))
        {
            integerDigits++;
        }
        TrimTrailingZeros(result, integerDigits);
        if (result.Length > integerDigits + 1)
        {
            result.Insert(integerDigits + 1, decimalSeparator);
        }
        return result.ToString();
    }

    /// <summary>
    /// Drops trailing '0' characters but keeps the character at minIndex and everything before it,
    /// so digits in front of the separator survive.
    /// </summary>
    private void TrimTrailingZeros(StringBuilder builder, int minIndex)
    {
        int index = builder.Length - 1;
        while (index > minIndex)
        {
            if (builder[index] != '0')
            {
                break;
            }
            index--;
        }
        builder.Length = index + 1;
    }

    /// <summary>
    /// Writes 0, the separator and count - 1 further zeros; a count of 0 or 1 writes just 0 and the
    /// separator.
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
    /// Puts the separator after the first mantissa digit when there is more than one, then the
    /// exponent marker, a sign and at least two exponent digits, e.g. -4 is written as -04 and 123
    /// as +123.
    /// </summary>
    private void AppendExponent(StringBuilder builder, int exponent)
    {
        if (builder.Length > 1)
        {
            builder.Insert(1, decimalSeparator);
        }
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        if (exponent >= 0)
        {
            builder.Append('+');
        }
        else
        {
            builder.Append('-');
            exponent = -exponent;
        }
        if (exponent < 10)
        {
            builder.Append('0');
        }
        builder.Append(exponent);
    }

    /// <summary>
    /// Reports this converter as ErrorCode.General, the same kind of value the constructor compares
    /// with ErrorCode.Conditional on its sections.
    /// </summary>
    public override ErrorCode __n5feceb66ffc86f38d952786c()
    {
        return ErrorCode.General;
    }

    /// <summary>
    /// Only the decimal separator is taken from the format info; FormatDigits and its helpers use
    /// it for every separator they insert.
    /// </summary>
    private void ApplyFormatInfo(FormatInfo info)
    {
        decimalSeparator = info.mnx().ahue();
        return;
    }

    public override void Configure(FormatInfo info)
    {
        ApplyFormatInfo(info);
    }

    /// <summary>
    /// Entry w is 10^w - 0.5 for w from 1 to 15, with 0.95 for width 0 and 10^16 as the last entry.
    /// </summary>
    static NumericFormatPart()
    {
        roundingLimits = new double[] { 0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9999999.5, 99999999.5, 999999999.5, 9999999999.5, 99999999999.5, 999999999999.5, 9999999999999.5, 99999999999999.5, 999999999999999.5, 10000000000000000.0 };
    }

}
