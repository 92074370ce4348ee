/*
 * Formats a number into text that fits a character width, optionally framed by a primary section
 * whose characters go before the number and a secondary section whose characters go after it. The
 * constructor records the two sections, notes whether either one rules out negative values, and
 * merges their index arrays into one. The public formatting override lets the base class run first
 * and, only for a BLANK result, turns Double, Int32 or DateTime input into a double for
 * FormatNumber. FormatNumber runs both sections, works out the width, asks FormatGeneral for the
 * digits and joins sign, prefix, digits and suffix while moving the sections' index positions.
 * FormatGeneral picks a fixed or exponent layout using roundingThresholds and three string
 * helpers, all of which share the decimal separator set at construction and again by Configure.
 */
using System;
using System.Text;

internal partial class NumberFormatter2 : BaseFormatter
{
    internal NumberFormatter2(FormatContext2 context, BaseFormatter primary, BaseFormatter secondary) : base(context, "")
    {
        SetDecimalSeparator(FormatContext.aeuv());
        primarySection = primary;
        secondarySection = secondary;
        hasSections = false;
        hasLeadingSign = false;
        hasTrailingSign = false;
        // Primary indices are kept by reference, not copied, so digitIndices and the primary
        // section share one array until a secondary section forces a new one.
        if (primary != null)
        {
            hasSections = true;
            if (primary.__nf5ca38f748a1d6eaf726b8a4() == ValueKind3.FORMULA)
            {
                if (((MarkupNode)primary).__n5feceb66ffc86f38d952786c())
                {
                    hasLeadingSign = true;
                }
            }
            if (primary.GetIndices() != null)
            {
                digitIndices = primary.GetIndices();
            }
        }
        if (secondary != null)
        {
            hasSections = true;
            if (secondary.__nf5ca38f748a1d6eaf726b8a4() == ValueKind3.FORMULA)
            {
                if (((MarkupNode)secondary).__n5feceb66ffc86f38d952786c())
                {
                    hasTrailingSign = true;
                }
            }
            if (secondary.GetIndices() != null)
            {
                if (digitIndices == null)
                {
                    digitIndices = new int[secondary.GetIndices().Length];
                    Array.Copy(secondary.GetIndices(), digitIndices, digitIndices.Length);
                }
                else
                {
                    // Secondary indices go after the primary ones; for example primary [2,5] and
                    // secondary [1] give [2,5,1].
                    int[] array = new int[digitIndices.Length + secondary.GetIndices().Length];
                    Array.Copy(digitIndices, array, digitIndices.Length);
                    Array.Copy(secondary.GetIndices(), 0, array, digitIndices.Length, secondary.GetIndices().Length);
                    digitIndices = array;
                }
            }
        }
    }

    internal override int[] GetIndices()
    {
        return digitIndices;
    }

    protected override void __n5feceb66ffc86f38d952786c(char[] buffer, int start, int length)
    {
    }

    public override FormatResult6 __n5feceb66ffc86f38d952786c(FormatOptions options, TypeCode typeCode, object value)
    {
        // The base class decides first; any kind other than BLANK is returned as the base produced
        // it.
        FormatResult6 result = base.__n5feceb66ffc86f38d952786c(options, typeCode, value);
        switch (result.aeug())
        {
            case ValueKind3.BLANK:
                switch (typeCode)
                {
                case TypeCode.Double:
                    FormatNumber(options, (double)value, result);
                    break;
                case TypeCode.Int32:
                    // Int32 is widened to double so every numeric path shares FormatNumber.
                    FormatNumber(options, (double)((int)value), result);
                    break;
                case TypeCode.DateTime:
                    FormatNumber(options, this.__n5feceb66ffc86f38d952786c((DateTime)value), result);
                    break;
                default:
                    base.__n5feceb66ffc86f38d952786c(value, typeCode, result);
                    break;
                }
                break;
        }
        return result;
    }

    private void FormatNumber(FormatOptions options, double value, FormatResult6 result)
    {
        bool negative;
        // The sign is taken off here and put back as a '-' character later; -0.0 is not less than
        // 0.0, so it prints unsigned.
        if (value < 0.0)
        {
            negative = true;
            value = -value;
        }
        else
        {
            negative = false;
        }
        FormatResult6 primaryResult = null;
        FormatResult6 secondaryResult = null;
        if (hasSections)
        {
            // If a section that rules out negatives is present, a negative value stops early, with
            // the result set from options.anlj(), the same exit as every later failure.
            if (negative && (hasLeadingSign || hasTrailingSign))
            {
                result.aeue(options.anlj());
                return;
            }
            if (primarySection != null)
            {
                primaryResult = primarySection.__n5feceb66ffc86f38d952786c(options, TypeCode.Double, value);
                if (primaryResult.aeue())
                {
                    result.aeue(options.anlj());
                    return;
                }
            }
            if (secondarySection != null)
            {
                secondaryResult = secondarySection.__n5feceb66ffc86f38d952786c(options, TypeCode.Double, value);
                if (secondaryResult.aeue())
                {
                    result.aeue(options.anlj());
                    return;
                }
            }
        }
        int width;
        // When options.anli() is present, it receives the joined text of both sections and the
        // sign flag and returns the width; otherwise the width comes from the context.
        if (options.anli() != null)
        {
            StringBuilder sectionText = null;
            if (hasSections)
            {
                sectionText = new StringBuilder();
                if (primaryResult != null)
                {
                    sectionText.Append(primaryResult.aeue(0, false));
                }
                if (secondaryResult != null)
                {
                    sectionText.Append(secondaryResult.aeue(0, false));
                }
            }
            width = options.anli().__n5feceb66ffc86f38d952786c(sectionText == null ? null : sectionText.ToString(), negative);
        }
        else
        {
            width = FormatContext.aeuv().nyc();
        }
        if (width < 1)
        {
            result.aeue(options.anlj());
            return;
        }
        string text;
        // Zero gives empty digit text, so the output is only the sign and section characters.
        if (value != 0.0)
        {
            text = FormatGeneral(options, value, width);
            if (text == null)
            {
                result.aeue(options.anlj());
                return;
            }
        }
        else
        {
            text = "";
        }
        char[] chars = text.ToCharArray();
        if (hasSections)
        {
            // The buffer holds exactly the sign, prefix, digits and suffix, so each Array.Copy
            // below must move position by the length it wrote.
            char[] combined = new char[(negative ? 1 : 0)
                + (primaryResult == null || primaryResult.aeuh() == null ? 0 : primaryResult.aeuh().Length)
                + chars.Length
                + (secondaryResult == null || secondaryResult.aeuh() == null ? 0 : secondaryResult.aeuh().Length)];
            if (digitIndices != null)
            {
                result.aeue(digitIndices);
            }
            int position = 0;
            if (negative)
            {
                combined[0] = '-';
                position = 1;
            }
            int indexCount = 0;
            if (primaryResult != null)
            {
                if (primaryResult.aeuk() != null)
                {
                    indexCount = primaryResult.aeuk().Length;
                    // Primary indices only move when a '-' was written first, which makes position
                    // 1.
                    if (position > 0)
                    {
                        for (int i = 0; i < indexCount; i++)
                        {
                            result.aeue(i, primaryResult.aeud(i) + position);
                        }
                    }
                    else if (indexCount != digitIndices.Length)
                    {
                        Array.Copy(primaryResult.aeuk(), digitIndices, indexCount);
                    }
                }
                char[] prefix = primaryResult.aeuh();
                if (prefix != null)
                {
                    Array.Copy(prefix, 0, combined, position, prefix.Length);
                    position += prefix.Length;
                }
            }
            Array.Copy(chars, 0, combined, position, chars.Length);
            position += chars.Length;
            if (secondaryResult != null)
            {
                // Secondary indices are stored after the primary ones and shifted past everything
                // already written. For example, with '-', a one-character prefix and digits "12",
                // secondary index 0 becomes 4.
                int count = secondaryResult.aeum();
                for (int i = 0; i < count; i++)
                {
                    result.aeue(indexCount, secondaryResult.aeud(i) + position);
                    indexCount++;
                }
                char[] suffix = secondaryResult.aeuh();
                if (suffix != null)
                {
                    Array.Copy(suffix, 0, combined, position, suffix.Length);
                    position += suffix.Length;
                }
            }
            chars = combined;
        }
        else if (negative)
        {
            char[] signed = new char[chars.Length + 1];
            signed[0] = '-';
            Array.Copy(chars, 0, signed, 1, chars.Length);
            chars = signed;
        }
        result.aeue(ValueKind3.STRING, chars);
    }

    private string FormatGeneral(FormatOptions options, double value, int width)
    {
        if (value == 0.0)
        {
            return "";
        }
        // Values that round to five or more integer digits take this branch.
        if (value >= 9999.5)
        {
            if (width < 5)
            {
                return null;
            }
            StringBuilder stringBuilder = new StringBuilder(width);
            int exponent = (int)Math.Log10(value);
            // The rounded integer needs more than width digits, so exponent form is used. For
            // example, 1234567 at width 5: 1234567 is at least 99999.5, width drops to -1, the
            // value becomes 1.234567, rounds to "1", and the exponent 6 is written as '+' and
            // "06".
            if (value >= roundingThresholds[width])
            {
                // Six characters are kept for the separator, sign and exponent digits, seven when
                // the exponent has three digits.
                width -= ((exponent > 99) ? 7 : 6);
                if (width > 0)
                {
                    value /= Math.Pow(10.0, (double)(exponent - width));
                }
                else
                {
                    value /= Math.Pow(10.0, (double)exponent);
                }
                stringBuilder.Append((long)(value + 0.5));
                // An extra digit means rounding carried, as with 9.99 rounding to 10, so the
                // exponent goes up by one.
                if (stringBuilder.Length > ((width > 0) ? (width + 1) : 1))
                {
                    exponent++;
                }
                TrimTrailingZeros(stringBuilder, 0);
                AppendExponent(stringBuilder, exponent);
                return stringBuilder.ToString();
            }
            // This is the fixed layout. For example, 123456 at width 8 is scaled to 1234560, the
            // zero after position 5 is trimmed, and the result is "123456" with no separator.
            if (width > exponent + 2)
            {
                value *= Math.Pow(10.0, (double)(width - (exponent + 2)));
            }
            stringBuilder.Append((long)(value + 0.5));
            if (stringBuilder.Length > ((width >= exponent + 2) ? (width - 1) : width))
            {
                exponent++;
            }
            TrimTrailingZeros(stringBuilder, exponent);
            if (stringBuilder.Length > exponent + 1)
            {
                stringBuilder.Insert(exponent + 1, decimalSeparator);
            }
            return stringBuilder.ToString();
        }
        if (value < 1.0)
        {
            // This counts the zeros after the separator plus one. For example, 0.05 has a log10 of
            // about -1.30, so zeros is 2.
            int zeros = -(int)Math.Floor(Math.Log10(value));
            if (zeros < width - 1)
            {
                StringBuilder stringBuilder = new StringBuilder(width);
                // Plain decimal layout. For example, 0.05 at width 6 builds "0.0", appends 500,
                // trims to "0.05".
                if (width < 5 || zeros < 4 || width == 6)
                {
                    AppendLeadingZeros(stringBuilder, zeros);
                    int start = stringBuilder.Length;
                    stringBuilder.Append((long)(value * Math.Pow(10.0, (double)(width - 2)) + 0.5));
                    // Rounding carried into a new digit. For example, 0.0999 at width 5 gives
                    // "0.0100", one zero is dropped to make "0.100", and trimming leaves "0.1";
                    // for 0.99999 at width 4, "0.100" loses its "0." and ends as "1".
                    if (stringBuilder.Length - start > width - 1 - zeros)
                    {
                        if (zeros <= 1)
                        {
                            stringBuilder.Remove(0, 2);
                            start = 0;
                        }
                        else
                        {
                            stringBuilder.Remove(start - 1, 1);
                            start -= 2;
                        }
                    }
                    TrimTrailingZeros(stringBuilder, start);
                    return stringBuilder.ToString();
                }
                // With four zeros, a value that rounds up is cut to one digit after "0.00"; for
                // example, 0.000999 at width 7 scales to 100 and returns "0.001".
                if (zeros == 4)
                {
                    long scaled = (long)(value * Math.Pow(10.0, (double)(width - 2)) + 0.5);
                    string digits = scaled.ToString();
                    if (digits.Length > width - 5)
                    {
                        AppendLeadingZeros(stringBuilder, 3);
                        stringBuilder.Append(digits[0]);
                        return stringBuilder.ToString();
                    }
                }
                // For example, 0.000123 at width 7 scales by 10^5 to 12 and, being shorter than
                // width minus zeros, gets its leading zeros back as "0.00012".
                if (width > 6)
                {
                    value *= Math.Pow(10.0, (double)(width + zeros - 6));
                }
                else
                {
                    value *= Math.Pow(10.0, (double)zeros);
                }
                stringBuilder.Append((long)(value + 0.5));
                bool overflow = false;
                if (stringBuilder.Length > width - 5)
                {
                    zeros--;
                    overflow = true;
                }
                TrimTrailingZeros(stringBuilder, 0);
                // Falls back to exponent form if rounding carried or the digits with their leading
                // zeros would not fit.
                if (overflow || stringBuilder.Length >= width - zeros)
                {
                    AppendExponent(stringBuilder, -zeros);
                    return stringBuilder.ToString();
                }
                string mantissa = stringBuilder.ToString();
                stringBuilder.Length = 0;
                AppendLeadingZeros(stringBuilder, zeros);
                stringBuilder.Append(mantissa);
                return stringBuilder.ToString();
            }
            // Returns an empty string rather than null, so FormatNumber does not take its
            // early-exit path for tiny values at narrow widths.
            if (width < 5)
            {
                return "";
            }
            StringBuilder scientific = new StringBuilder(width);
            width -= ((zeros > 99) ? 7 : 6);
            if (width > 0)
            {
                value *= Math.Pow(10.0, (double)(width + zeros));
            }
            else
            {
                value *= Math.Pow(10.0, (double)zeros);
            }
            scientific.Append((long)(value + 0.5));
            // A carry means the value rounded up to the next power of ten, so one fewer zero is
            // counted in the negative exponent.
            if (scientific.Length > ((width > 0) ? (width + 1) : 1))
            {
                zeros--;
            }
            TrimTrailingZeros(scientific, 0);
            AppendExponent(scientific, -zeros);
            return scientific.ToString();
        }
        // The integer part alone is too wide. For example, 123 at width 2 reaches 99.5 and returns
        // null.
        if (value >= roundingThresholds[width])
        {
            return null;
        }
        int integerDigits;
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
        // For example, 3.14159 at width 6 scales by 10^4 to 31416, and inserting the separator
        // after index 0 gives "3.1416".
        if (width > integerDigits + 2)
        {
            value *= Math.Pow(10.0, (double)(width - integerDigits - 2));
        }
        StringBuilder stringBuilder2 = new StringBuilder(width);
        stringBuilder2.Append((long)(value + 0.5));
        // A carry such as 9.99999 at width 4 gives 1000, one integer digit more. Trimming then
        // leaves "10" and no separator is added.
        if (stringBuilder2.Length > ((width >= integerDigits + 2) ? (width - 1) : width))
        {
            integerDigits++;
        }
        TrimTrailingZeros(stringBuilder2, integerDigits);
        if (stringBuilder2.Length > integerDigits + 1)
        {
            stringBuilder2.Insert(integerDigits + 1, decimalSeparator);
        }
        return stringBuilder2.ToString();
    }

    /// <summary>
    /// Trailing '0' characters are removed, but the character at minLength and all before it stay,
    /// so callers pass the index of the last integer digit to keep zeros such as those in 100. An
    /// empty builder stays empty.
    /// </summary>
    private void TrimTrailingZeros(StringBuilder builder, int minLength)
    {
        int num = builder.Length - 1;
        while (num > minLength && builder[num] == '0')
        {
            num--;
        }
        builder.Length = num + 1;
    }

    /// <summary>
    /// Writes '0', the separator and count-1 further zeros, so count 2 gives "0.0"; count must be
    /// at least 1 to match the zeros counted by the caller.
    /// </summary>
    private void AppendLeadingZeros(StringBuilder builder, int count)
    {
        builder.Append('0');
        builder.Append(decimalSeparator);
        for (int i = 1; i < count; i++)
        {
            builder.Append('0');
        }
    }

    /// <summary>
    /// The separator goes after the leading digit only when there is more than one digit. The
    /// exponent then gets its sign and at least two digits, so 6 becomes "+06" and -12 becomes
    /// "-12".
    /// </summary>
    private void AppendExponent(StringBuilder builder, int exponent)
    {
        if (builder.Length > 1)
        {
            builder.Insert(1, decimalSeparator);
        }
        builder.Append("");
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

    public override ValueKind3 __n5feceb66ffc86f38d952786c()
    {
        return ValueKind3.NUMSTRING;
    }

    private void SetDecimalSeparator(ContentVisitor visitor)
    {
        this.decimalSeparator = visitor.nxw().ajft();
    }

    /// <summary>
    /// Reads the separator again from the given visitor, so output after this call uses the new
    /// separator.
    /// </summary>
    public override void Configure(ContentVisitor visitor)
    {
        this.SetDecimalSeparator(visitor);
    }

    static NumberFormatter2()
    {
        // For each index w from 1 on, the entry is 10^w minus 0.5, the smallest value that rounds
        // to an integer with more than w digits; FormatGeneral looks entries up by width.
        NumberFormatter2.roundingThresholds = new double[]
        {
			0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9999999.5, 99999999.5, 999999999.5, 
			9999999999.5, 99999999999.5, 999999999999.5, 9999999999999.5, 99999999999999.5, 999999999999999.5,
			10000000000000000.0
        };
    }
}
