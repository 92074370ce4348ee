/*
 * Formats a numeric cell value as text that fits the number of digit places available, picking
 * fixed or scientific notation and rounding as needed. Format lets the base class try first and,
 * only when it returns a blank result, passes Int32, Double or DateTime values to FormatNumber.
 * FormatNumber strips the sign, optionally renders a primary and a secondary sub-format around the
 * digits, asks a measurer (or the settings) for the available width, and builds the digits with
 * FormatDigits. It then joins sign, primary text, digits and secondary text into one buffer and
 * shifts the sub-formats' index positions to match. The decimal separator used throughout comes
 * from settings, read in the constructor and again on each Configure call.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Core.Spreadsheet.Charts;


internal class CompositeNumberFormat : FormatBase
{
    /// <summary>
    /// Entry n, for n from 1 to 15, is 10^n − 0.5, the smallest value that rounds to n+1 integer
    /// digits; FormatDigits indexes it by the available width to test whether the value fits in
    /// fixed notation.
    /// </summary>
    private static double[] roundingThresholds;
    /// <summary>
    /// Optional sub-formats rendered before and after the digits; each is formatted from the
    /// absolute value, never the signed one.
    /// </summary>
    private FormatBase primaryFormat;
    private FormatBase secondaryFormat;
    /// <summary>
    /// Goes between integer and fraction digits, and after the first mantissa digit in scientific
    /// form; replaced whenever ApplySettings runs.
    /// </summary>
    private string decimalSeparator;
    /// <summary>
    /// Index positions of both sub-formats, the primary's first and the secondary's after them.
    /// </summary>
    private int[] indexes;
    private bool useNegativeSection;
    private bool useZeroSection;
    /// <summary>
    /// True when at least one sub-format is given; it switches FormatNumber to the joined layout.
    /// </summary>
    private bool hasSections;

    internal CompositeNumberFormat(FormatContext context, FormatBase primary, FormatBase secondary) : base(context, "")
    {
        // Reads the global settings so the decimal separator is set before any Configure call.
        ApplySettings(FormatUtil.GetSettings());
        primaryFormat = primary;
        secondaryFormat = secondary;
        hasSections = false;
        useNegativeSection = false;
        useZeroSection = false;
        if (primary != null)
        {
            hasSections = true;
            if (primary.GetSectionKind() == OutputKind.Literal && ((FormatNode2)primary).IsLiteralOnly())
            {
                // A literal-only primary sets this flag; FormatNumber then shows overflow text for
                // every negative value.
                useNegativeSection = true;
            }
            if (primary.Indexes != null)
            {
                indexes = primary.Indexes;
            }
        }
        if (secondary != null)
        {
            hasSections = true;
            if (secondary.GetSectionKind() == OutputKind.Literal && ((FormatNode2)secondary).IsLiteralOnly())
            {
                useZeroSection = true;
            }
            if (secondary.Indexes != null)
            {
                if (indexes == null)
                {
                    indexes = new int[secondary.Indexes.Length];
                    Array.Copy(secondary.Indexes, indexes, indexes.Length);
                }
                else
                {
                    // The two lists are joined in order, so primary [2] and secondary [0, 3] give
                    // [2, 0, 3].
                    int[] combined = new int[indexes.Length + secondary.Indexes.Length];
                    Array.Copy(indexes, combined, indexes.Length);
                    Array.Copy(secondary.Indexes, 0, combined, indexes.Length, secondary.Indexes.Length);
                    indexes = combined;
                }
            }
        }
    }
    internal override int[] Indexes
    {
        get
        {
            return indexes;
        }
    }
    protected override void ParsePattern(char[] pattern, int start, int length)
    {
    }
    public override CellValueSink Format(FormatArgs args, TypeCode typeCode, object value)
    {
        // Only a BlankValue result from the base class falls through to numeric formatting, which
        // then writes into that same sink.
        CellValueSink result = base.Format(args, typeCode, value);
        if (result.GetKind() != OutputKind.BlankValue)
        {
            return result;
        }
        switch (typeCode)
        {
        case TypeCode.Int32:
            this.FormatNumber(args, (double)((int)value), result);
            break;
        case TypeCode.Double:
            this.FormatNumber(args, (double)value, result);
            break;
        case TypeCode.DateTime:
            // A DateTime is formatted as the number ToSerialNumber returns for it.
            this.FormatNumber(args, this.ToSerialNumber((DateTime)value), result);
            break;
        default:
            base.FormatOther(value, typeCode, result);
            break;
        }
        return result;
    }
    private void FormatNumber(FormatArgs args, double value, CellValueSink sink)
    {
        CellValueSink prefix = null;
        CellValueSink suffix = null;
        bool negative = false;
        // Everything below works on the magnitude; the '-' is put back at the front of the final
        // buffer.
        if (value < 0.0)
        {
            value = -value;
            negative = true;
        }
        if (hasSections)
        {
            // A negative value with either literal-only flag set gets overflow text.
            if (negative && (useNegativeSection || useZeroSection))
            {
                sink.SetOverflow(args.GetOverflowText());
                return;
            }
            if (primaryFormat != null)
            {
                // If either sub-format fails, the whole cell becomes overflow text and no partial
                // output is written.
                prefix = primaryFormat.Format(args, TypeCode.Double, value);
                if (prefix.IsFailed())
                {
                    sink.SetOverflow(args.GetOverflowText());
                    return;
                }
            }
            if (secondaryFormat != null)
            {
                suffix = secondaryFormat.Format(args, TypeCode.Double, value);
                if (suffix.IsFailed())
                {
                    sink.SetOverflow(args.GetOverflowText());
                    return;
                }
            }
        }
        int width;
        StringBuilder sectionText = null;
        // With a measurer, the joined sub-format text and the sign flag go to GetAvailableDigits,
        // which returns how many digit places remain; without one, the maximum digit count from
        // settings is used.
        if (args.GetMeasurer() != null)
        {
            if (hasSections)
            {
                sectionText = new StringBuilder();
                if (prefix != null)
                {
                    sectionText.Append(prefix.GetText(0, false));
                }
                if (suffix != null)
                {
                    sectionText.Append(suffix.GetText(0, false));
                }
            }
            width = args.GetMeasurer().GetAvailableDigits((sectionText == null) ? null : sectionText.ToString(), negative);
        }
        else
        {
            width = FormatUtil.GetSettings().GetMaxDigits();
        }
        // With no room for even one digit, overflow text is shown.
        if (width < 1)
        {
            sink.SetOverflow(args.GetOverflowText());
            return;
        }
        string digits;
        if (value == 0.0)
        {
            digits = RecordTableEnumerator.DecodeString("", 9);
        }
        else
        {
            // Null means the value cannot fit in width places.
            digits = this.FormatDigits(args, value, width);
            if (digits == null)
            {
                sink.SetOverflow(args.GetOverflowText());
                return;
            }
        }
        char[] chars = digits.ToCharArray();
        if (hasSections)
        {
            int signLength = 0;
            if (negative)
            {
                signLength = 1;
            }
            // The buffer holds, in order: optional '-', primary chars, digits, secondary chars.
            char[] combined = new char[signLength + ((prefix == null || prefix.GetChars() == null) ? 0 : prefix.GetChars().Length) + chars.Length + ((suffix == null || suffix.GetChars() == null) ? 0 : suffix.GetChars().Length)];
            if (indexes != null)
            {
                sink.SetIndexes(indexes);
            }
            int position = 0;
            if (negative)
            {
                combined[0] = '-';
                position = 1;
            }
            // Counts the slots already filled in the sink's index list, so the secondary's indexes
            // continue after the primary's.
            int indexCount = 0;
            if (prefix != null)
            {
                if (prefix.GetIndexes() != null)
                {
                    indexCount = prefix.GetIndexes().Length;
                    // With a leading '-', every primary index moves one place to the right.
                    if (position > 0)
                    {
                        for (int i = 0; i < indexCount; i++)
                        {
                            sink.SetIndex(i, prefix.GetIndex(i) + position);
                        }
                    }
                    else if (indexCount != indexes.Length)
                    {
                        Array.Copy(prefix.GetIndexes(), indexes, indexCount);
                    }
                }
                char[] prefixChars = prefix.GetChars();
                if (prefixChars != null)
                {
                    Array.Copy(prefixChars, 0, combined, position, prefixChars.Length);
                    position += prefixChars.Length;
                }
            }
            Array.Copy(chars, 0, combined, position, chars.Length);
            position += chars.Length;
            if (suffix != null)
            {
                // Secondary indexes are offset by the number of chars before the secondary text;
                // with '-', a 2-char primary and digits "12.5", that is 7, so secondary index 0
                // becomes 7.
                int suffixCount = suffix.GetIndexCount();
                if (suffixCount > 0)
                {
                    for (int j = 0; j < suffixCount; j++)
                    {
                        sink.SetIndex(indexCount, suffix.GetIndex(j) + position);
                        indexCount++;
                    }
                }
                char[] suffixChars = suffix.GetChars();
                if (suffixChars != null)
                {
                    Array.Copy(suffixChars, 0, combined, position, suffixChars.Length);
                    position += suffixChars.Length;
                }
            }
            chars = combined;
        }
        else if (negative)
        {
            // Without sub-formats only the sign is added.
            char[] signed = new char[chars.Length + 1];
            signed[0] = '-';
            Array.Copy(chars, 0, signed, 1, chars.Length);
            chars = signed;
        }
        sink.SetResult(OutputKind.String, chars);
    }
    /// <summary>
    /// Builds the digit string for a non-negative value sized to width places; returns null when it
    /// cannot fit.
    /// </summary>
    private string FormatDigits(FormatArgs args, double value, int width)
    {
        if (value == 0.0)
        {
            return RecordTableEnumerator.DecodeString("", 6);
        }
        // Scientific form needs at least five places, so large values with narrower widths cannot
        // be shown.
        if (value >= 9999.5 && width < 5)
        {
            return null;
        }
        if (value >= 9999.5)
        {
            StringBuilder builder = new StringBuilder(width);
            // Integer digits minus one, e.g. 12345 gives 4.
            int exponent = (int)Math.Log10(value);
            if (value >= roundingThresholds[width])
            {
                // Reserves six places, seven for a three-digit exponent; the rest are digits after
                // the separator. For 1234567890 with width 8, width becomes 2, the value is
                // divided by 10^7 to 123, and the result is "1.23", the exponent marker, then
                // "+09".
                width -= (exponent > 99) ? 7 : 6;
                if (width > 0)
                {
                    value /= Math.Pow(10.0, (double)(exponent - width));
                }
                else
                {
                    value /= Math.Pow(10.0, (double)exponent);
                }
                builder.Append((long)(value + 0.5));
                // Rounding added a digit, e.g. 9999999999 gives 1000, so the exponent goes up to
                // 10 and the text is "1" with "+10".
                if (builder.Length > ((width > 0) ? (width + 1) : 1))
                {
                    exponent++;
                }
                TrimTrailingZeros(builder, 0);
                AppendExponent(builder, exponent);
                return builder.ToString();
            }
            // Scales so the integer has width−1 digits, leaving one place for the separator:
            // 12345.678 with width 8 gives 1234568, then "12345.68".
            if (width > exponent + 2)
            {
                value *= Math.Pow(10.0, (double)(width - (exponent + 2)));
            }
            builder.Append((long)(value + 0.5));
            // Carry case: 99999.99 with width 8 rounds to 10000000, exponent becomes 5, and
            // trimming leaves "100000".
            if (builder.Length > ((width >= exponent + 2) ? (width - 1) : width))
            {
                exponent++;
            }
            // Trimming never cuts into the integer digits.
            TrimTrailingZeros(builder, exponent);
            if (builder.Length > exponent + 1)
            {
                builder.Insert(exponent + 1, this.decimalSeparator);
            }
            return builder.ToString();
        }
        if (value < 1.0)
        {
            // The position of the first significant digit after the separator: 0.00123 gives 3.
            int zeros = -(int)Math.Floor(Math.Log10(value));
            if (zeros < width - 1)
            {
                StringBuilder fraction = new StringBuilder(width);
                if (width >= 5 && zeros >= 4 && width != 6)
                {
                    if (zeros == 4)
                    {
                        // Checks whether rounding carries into the third place: 0.00099999 with
                        // width 8 gives 1000, so "0.001" is returned.
                        long rounded = (long)(value * Math.Pow(10.0, (double)(width - 2)) + 0.5);
                        string roundedText = rounded.ToString();
                        if (roundedText.Length > width - 5)
                        {
                            this.AppendLeadingZeros(fraction, 3);
                            fraction.Append(roundedText[0]);
                            return fraction.ToString();
                        }
                    }
                    // Scales to width−5 significant digits, or a single digit when width is 5.
                    if (width > 6)
                    {
                        value *= Math.Pow(10.0, (double)(width + zeros - 6));
                    }
                    else
                    {
                        value *= Math.Pow(10.0, (double)zeros);
                    }
                    fraction.Append((long)(value + 0.5));
                    bool shifted = false;
                    // A carry moves the first digit one place left, so the negative exponent
                    // shrinks by one.
                    if (fraction.Length > width - 5)
                    {
                        zeros--;
                        shifted = true;
                    }
                    this.TrimTrailingZeros(fraction, 0);
                    // Fixed form would need zeros+1+length places; when that exceeds width, or
                    // after a carry, scientific form is used. 0.0000123456 with width 8 gives
                    // "123", so "1.23", the marker and "-05".
                    if (shifted || fraction.Length >= width - zeros)
                    {
                        this.AppendExponent(fraction, -zeros);
                        return fraction.ToString();
                    }
                    string mantissa = fraction.ToString();
                    fraction.Length = 0;
                    // Otherwise fixed form fits: 0.00012345 with width 8 gives "0.000123".
                    this.AppendLeadingZeros(fraction, zeros);
                    fraction.Append(mantissa);
                    return fraction.ToString();
                }
                this.AppendLeadingZeros(fraction, zeros);
                int start = fraction.Length;
                // Appends width−2 scaled digits after the leading zeros: 0.0123456 with width 8
                // gives "0.012346".
                fraction.Append((long)(value * Math.Pow(10.0, (double)(width - 2)) + 0.5));
                if (fraction.Length - start > width - 1 - zeros)
                {
                    // A carry left one digit too many. For zeros ≤ 1 the "0" and separator are
                    // dropped (0.99999999 becomes "1"); otherwise one leading zero is removed
                    // (0.0999999999 becomes "0.1").
                    if (zeros <= 1)
                    {
                        fraction.Remove(0, 2);
                        start = 0;
                    }
                    else
                    {
                        fraction.Remove(start - 1, 1);
                        start -= 2;
                    }
                }
                this.TrimTrailingZeros(fraction, start);
                return fraction.ToString();
            }
            // Too small for fixed form; with fewer than five places a fixed decoded string is
            // returned instead of an exponent.
            if (width < 5)
            {
                return RecordTableEnumerator.DecodeString("", 6);
            }
            StringBuilder small = new StringBuilder(width);
            // Same reservation as the large-value branch, but scaling up: 1.5e-10 with width 8
            // gives 150, trimmed to "1.5", then the marker and "-10".
            width -= (zeros > 99) ? 7 : 6;
            if (width > 0)
            {
                value *= Math.Pow(10.0, (double)(width + zeros));
            }
            else
            {
                value *= Math.Pow(10.0, (double)zeros);
            }
            small.Append((long)(value + 0.5));
            if (small.Length > ((width > 0) ? (width + 1) : 1))
            {
                zeros--;
            }
            this.TrimTrailingZeros(small, 0);
            this.AppendExponent(small, -zeros);
            return small.ToString();
        }
        // The value would round to more integer digits than width holds, e.g. 999.7 with width 3.
        if (value >= roundingThresholds[width])
        {
            return null;
        }
        int integerDigits;
        // Integer digits minus one, as in the exponent used above.
        if (value >= 1000.0)
        {
            integerDigits = 3;
        }
        else if (value >= 100.0)
        {
            integerDigits = 2;
        }
        else if (value >= 10.0)
        {
            integerDigits = 1;
        }
        else
        {
            integerDigits = 0;
        }
        if (width > integerDigits + 2)
        {
            value *= Math.Pow(10.0, (double)(width - integerDigits - 2));
        }
        StringBuilder result = new StringBuilder(width);
        result.Append((long)(value + 0.5));
        // Carry case: 9.99999 with width 5 rounds to 10000, integerDigits becomes 1, and trimming
        // leaves "10".
        if (result.Length > ((width >= integerDigits + 2) ? (width - 1) : width))
        {
            integerDigits++;
        }
        this.TrimTrailingZeros(result, integerDigits);
        if (result.Length > integerDigits + 1)
        {
            result.Insert(integerDigits + 1, this.decimalSeparator);
        }
        return result.ToString();
    }
    /// <summary>
    /// Removes trailing '0' chars but keeps at least minLength+1 chars; an empty builder stays
    /// empty.
    /// </summary>
    private void TrimTrailingZeros(StringBuilder builder, int minLength)
    {
        int i;
        for (i = builder.Length - 1; i > minLength; i--)
        {
            if (builder[i] != '0')
            {
                break;
            }
        }
        builder.Length = i + 1;
    }
    /// <summary>
    /// Writes "0", the separator and count−1 zeros, so the next digit lands at the count-th decimal
    /// place; a count of 0 or 1 writes only "0" and the separator.
    /// </summary>
    private void AppendLeadingZeros(StringBuilder builder, int count)
    {
        builder.Append('0');
        builder.Append(this.decimalSeparator);
        int i = 1;
        while (i < count)
        {
            builder.Append('0');
            i++;
        }
    }
    /// <summary>
    /// Inserts the separator only after a multi-digit mantissa, then writes the marker, sign and at
    /// least two exponent digits: −5 gives "-05", 123 gives "+123".
    /// </summary>
    private void AppendExponent(StringBuilder builder, int exponent)
    {
        if (builder.Length > 1)
        {
            builder.Insert(1, this.decimalSeparator);
        }
        builder.Append(RecordTableEnumerator.DecodeString("", 8));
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
    public override OutputKind Kind
    {
        get
        {
            return OutputKind.Unknown;
        }
    }
    private void ApplySettings(FormatSettings settings)
    {
        this.decimalSeparator = settings.GetNumberFormat().GetDecimalSeparator();
    }
    /// <summary>
    /// Re-reads the decimal separator, and later Format calls use it.
    /// </summary>
    public override void Configure(FormatSettings settings)
    {
        this.ApplySettings(settings);
    }
    static CompositeNumberFormat()
    {
        roundingThresholds = new double[]
        {
            0.95,
            9.5,
            99.5,
            999.5,
            9999.5,
            99999.5,
            999999.5,
            9999999.5,
            99999999.5,
            999999999.5,
            9999999999.5,
            99999999999.5,
            999999999999.5,
            9999999999999.5,
            99999999999999.5,
            999999999999999.5,
            1E+16
        };
    }
}
