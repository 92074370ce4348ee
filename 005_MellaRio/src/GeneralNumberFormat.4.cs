/*
 * Formats Int32, Double and DateTime values as numbers limited to a given count of characters,
 * falling back to exponent notation when a value is too large or too small, and optionally wraps
 * the digits with the text of two sub-sections. The public override defers to the base class first
 * and only then routes numeric data to FormatNumber. FormatNumber splits off the sign, runs both
 * sub-sections, picks the digit budget and calls FormatDigits, which builds the text with
 * TrimTrailingZeros, AppendZeroPrefix and AppendExponent. All of them share decimalSeparator,
 * which ReadSeparator sets at construction and again on each Configure call. Every failing branch
 * writes the value.alve() result into the buffer instead of digits.
 */
using System;
using System.Text;

internal class GeneralNumberFormat : FormatSection
{
    /// <summary>
    /// Index d holds the smallest value whose rounded integer part needs more than d digits, so
    /// index 1 is 9.5 and index 10 is 9999999999.5. FormatDigits indexes it by the digit budget,
    /// which must therefore stay between 0 and 16.
    /// </summary>
    private static readonly double[] roundingThresholds = new double[]
    {
        0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9999999.5, 99999999.5, 999999999.5,
        9999999999.5, 99999999999.5, 999999999999.5, 9999999999999.5, 99999999999999.5, 999999999999999.5, 1e16
    };

    private FormatSection positiveToken;

    private FormatSection negativeToken;

    private string decimalSeparator;

    private bool hasGrouping;

    private bool hasZeroSection;

    private bool hasFraction;

    private int[] extraIndices;

    /// <summary>
    /// Either non-null part sets hasGrouping, which makes FormatNumber run that part and wrap its
    /// text around the digits. The first part's Indices array is stored as returned, without a
    /// copy. The second part's array is copied, or appended after the first one's.
    /// </summary>
    internal GeneralNumberFormat(ColorParser parser, FormatSection positivePart, FormatSection negativePart) : base(parser, "")
    {
        ReadSeparator(etg.Source);
        positiveToken = positivePart;
        negativeToken = negativePart;
        hasGrouping = false;
        hasZeroSection = false;
        hasFraction = false;
        if (positivePart != null)
        {
            hasGrouping = true;
            // hasZeroSection and hasFraction are set only for a part that reports
            // NumberKind.Conditional and whose FormatCondition check returns true. A negative
            // number is then refused outright in FormatNumber.
            if (positivePart.__n98010bd9270f9b100b6214a2() == NumberKind.Conditional && ((FormatCondition)(object)positivePart).__n5feceb66ffc86f38d952786c())
            {
                hasZeroSection = true;
            }

            if (positivePart.Indices != null)
            {
                extraIndices = positivePart.Indices;
            }
        }

        if (negativePart != null)
        {
            hasGrouping = true;
            if (negativePart.__n98010bd9270f9b100b6214a2() == NumberKind.Conditional && ((FormatCondition)(object)negativePart).__n5feceb66ffc86f38d952786c())
            {
                hasFraction = true;
            }

            if (negativePart.Indices != null)
            {
                if (extraIndices == null)
                {
                    extraIndices = new int[negativePart.Indices.Length];
                    Array.Copy(negativePart.Indices, extraIndices, extraIndices.Length);
                }
                else
                {
                    // The merged order is the first part's entries followed by the second part's,
                    // which matches the order FormatNumber later writes the combined offsets in.
                    int[] merged = new int[extraIndices.Length + negativePart.Indices.Length];
                    Array.Copy(extraIndices, merged, extraIndices.Length);
                    Array.Copy(negativePart.Indices, 0, merged, extraIndices.Length, negativePart.Indices.Length);
                    extraIndices = merged;
                }
            }
        }
    }

    internal override int[] Indices
    {
        get
        {
            return extraIndices;
        }
    }

    protected override void __n5feceb66ffc86f38d952786c(char[] chars, int start, int length)
    {
    }

    public override FormatBuffer __n5feceb66ffc86f38d952786c(FormatContext2 value, TypeCode typeCode, object data)
    {
        // Whatever the base class already formatted, meaning any kind other than Unformatted, is
        // returned untouched. Only unformatted results reach the switch below.
        FormatBuffer buffer = base.__n5feceb66ffc86f38d952786c(value, typeCode, data);
        if (buffer.adfb() != NumberKind.Unformatted)
        {
            return buffer;
        }

        switch (typeCode)
        {
            case TypeCode.Int32:
                // The int converts implicitly to double, so integers share the floating-point
                // path.
                int integer = (int)data;
                FormatNumber(value, integer, buffer);
                break;
            case TypeCode.Double:
                FormatNumber(value, (double)data, buffer);
                break;
            case TypeCode.DateTime:
                // A DateTime is first turned into a double by the one-argument overload and then
                // formatted like any other number.
                FormatNumber(value, __n5feceb66ffc86f38d952786c((DateTime)data), buffer);
                break;
            case TypeCode.Decimal:
            default:
                // Decimal and all unlisted type codes go back to the base class, so no digit logic
                // here applies to them.
                base.__n5feceb66ffc86f38d952786c(data, typeCode, buffer);
                break;
        }

        return buffer;
    }

    /// <summary>
    /// The sign is handled here and FormatDigits only ever sees a non-negative magnitude. Any step
    /// that cannot produce text writes value.alve() and returns early, leaving the buffer without
    /// digits.
    /// </summary>
    private void FormatNumber(FormatContext2 value, double number, FormatBuffer buffer)
    {
        bool flag;
        if (number < 0.0)
        {
            flag = true;
            number = -number;
        }
        else
        {
            flag = false;
        }

        FormatBuffer positiveResult = null;
        FormatBuffer negativeResult = null;
        if (hasGrouping)
        {
            // A negative value is not formatted at all while either condition flag from the
            // constructor is set.
            if (flag && (hasZeroSection || hasFraction))
            {
                buffer.adez(value.alve());
                return;
            }

            if (positiveToken != null)
            {
                // Both parts are given the absolute value. If either result's adez() returns true,
                // the whole value is abandoned.
                positiveResult = positiveToken.__n5feceb66ffc86f38d952786c(value, TypeCode.Double, number);
                if (positiveResult.adez())
                {
                    buffer.adez(value.alve());
                    return;
                }
            }

            if (negativeToken != null)
            {
                negativeResult = negativeToken.__n5feceb66ffc86f38d952786c(value, TypeCode.Double, number);
                if (negativeResult.adez())
                {
                    buffer.adez(value.alve());
                    return;
                }
            }
        }

        int digits;
        if (value.alvd() != null)
        {
            StringBuilder stringBuilder = null;
            if (hasGrouping)
            {
                stringBuilder = new StringBuilder();
                if (positiveResult != null)
                {
                    stringBuilder.Append(positiveResult.adez(0, false));
                }

                if (negativeResult != null)
                {
                    stringBuilder.Append(negativeResult.adez(0, false));
                }
            }

            // The digit budget comes from value.alvd(), which receives the concatenated text of
            // both part results, or null when there are no parts, plus the sign. Without alvd() it
            // is read from etg.Source instead.
            digits = value.alvd().__n5feceb66ffc86f38d952786c((stringBuilder != null) ? stringBuilder.ToString() : null, flag);
        }
        else
        {
            digits = etg.Source.mlj();
        }

        if (digits < 1)
        {
            buffer.adez(value.alve());
            return;
        }

        string text;
        // Zero skips FormatDigits and becomes a fixed padded string, which is then wrapped like
        // any other digits.
        if (number == 0.0)
        {
            text = "".PadLeft(15);
        }
        else
        {
            text = FormatDigits(value, number, digits);
        }

        if (text != null)
        {
            char[] array = text.ToCharArray();
            if (hasGrouping)
            {
                int prefixLength = (positiveResult == null || positiveResult.adfc() == null) ? 0 : positiveResult.adfc().Length;
                int suffixLength = (negativeResult == null || negativeResult.adfc() == null) ? 0 : negativeResult.adfc().Length;
                // The output is laid out as an optional minus sign, then the first part's text,
                // then the digits, then the second part's text. For example, a sign, a 2-character
                // prefix, "1.5" and a 1-character suffix make a 7-character array.
                char[] result = new char[(flag ? 1 : 0) + prefixLength + array.Length + suffixLength];
                if (extraIndices != null)
                {
                    buffer.adez(extraIndices);
                }

                int position = 0;
                if (flag)
                {
                    result[0] = '-';
                    position = 1;
                }

                int indexCount = 0;
                if (positiveResult != null)
                {
                    if (positiveResult.adff() != null)
                    {
                        indexCount = positiveResult.adff().Length;
                        if (position > 0)
                        {
                            // When a minus sign occupies slot 0, each value from adey() is moved
                            // up by the write position so it still matches the shifted layout.
                            for (int i = 0; i < indexCount; i++)
                            {
                                buffer.adez(i, positiveResult.adey(i) + position);
                            }
                        }
                        else if (indexCount != extraIndices.Length)
                        {
                            Array.Copy(positiveResult.adff(), extraIndices, indexCount);
                        }
                    }

                    char[] prefix = positiveResult.adfc();
                    if (prefix != null)
                    {
                        Array.Copy(prefix, 0, result, position, prefix.Length);
                        position += prefix.Length;
                    }
                }

                Array.Copy(array, 0, result, position, array.Length);
                position += array.Length;
                if (negativeResult != null)
                {
                    // The second part's values are written after the first part's, continuing from
                    // indexCount, and are re-based by where its text starts. That start is just
                    // after the digits.
                    int count = negativeResult.adfh();
                    for (int i = 0; i < count; i++)
                    {
                        buffer.adez(indexCount, negativeResult.adey(i) + position);
                        indexCount++;
                    }

                    char[] suffix = negativeResult.adfc();
                    if (suffix != null)
                    {
                        Array.Copy(suffix, 0, result, position, suffix.Length);
                        position += suffix.Length;
                    }
                }

                array = result;
            }
            else if (flag)
            {
                // Without parts, a negative number only gets a leading minus sign in front of the
                // digits.
                char[] signed = new char[array.Length + 1];
                signed[0] = '-';
                Array.Copy(array, 0, signed, 1, array.Length);
                array = signed;
            }

            buffer.adez(NumberKind.Text, array);
        }
        else
        {
            buffer.adez(value.alve());
        }
    }

    /// <summary>
    /// The digit budget counts output characters, not significant digits. The method chooses
    /// between plain and exponent layout in three ranges: at least 9999.5, below 1, and in between.
    /// A null return means the value cannot be shown and makes the caller write value.alve().
    /// </summary>
    private string FormatDigits(FormatContext2 value, double number, int digits)
    {
        if (number == 0.0)
        {
            return "".PadLeft(9);
        }

        // A budget under 5 leaves no room for an exponent, so large values fail with null here.
        if (number >= 9999.5)
        {
            if (digits < 5)
            {
                return null;
            }

            StringBuilder stringBuilder = new StringBuilder(digits);
            int exponent = (int)Math.Log10(number);
            // Exponent layout takes 6 characters of the budget, or 7 once the exponent has three
            // digits. For example, 1.5e12 with budget 10 gives exponent 12 and keeps 4, divides by
            // 1e8 to get 15000, trims it to "15" and produces "1.5" with exponent +12.
            if (number >= roundingThresholds[digits])
            {
                digits -= (exponent > 99) ? 7 : 6;
                if (digits > 0)
                {
                    number /= Math.Pow(10.0, exponent - digits);
                }
                else
                {
                    number /= Math.Pow(10.0, exponent);
                }

                stringBuilder.Append((long)(number + 0.5));
                // Rounding up can add a digit, such as 9.99996 becoming 100000. The exponent is
                // then raised by one to compensate.
                if (stringBuilder.Length > ((digits > 0) ? (digits + 1) : 1))
                {
                    exponent++;
                }

                TrimTrailingZeros(stringBuilder, 0);
                AppendExponent(stringBuilder, exponent);
                return stringBuilder.ToString();
            }

            // The value is scaled so that the rounded integer holds every digit the budget allows.
            // For example, 123456 with budget 10 (exponent 5) is multiplied by 1000 to get
            // 123456000, trimmed down to index 5 to "123456", and needs no separator.
            if (digits > exponent + 2)
            {
                number *= Math.Pow(10.0, digits - (exponent + 2));
            }

            stringBuilder.Append((long)(number + 0.5));
            if (stringBuilder.Length > ((digits >= exponent + 2) ? (digits - 1) : digits))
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

        if (number < 1.0)
        {
            // zeros counts the leading zeros after the separator plus one. For example, 0.00123
            // gives -floor(-2.91) = 3.
            int zeros = -(int)Math.Floor(Math.Log10(number));
            if (zeros >= digits - 1)
            {
                // Unlike the large-value path, a small budget here yields padded text rather than
                // null, so the caller prints it.
                if (digits < 5)
                {
                    return "".PadLeft(9);
                }

                StringBuilder scientific = new StringBuilder(digits);
                digits -= (zeros > 99) ? 7 : 6;
                if (digits > 0)
                {
                    number *= Math.Pow(10.0, digits + zeros);
                }
                else
                {
                    number *= Math.Pow(10.0, zeros);
                }

                scientific.Append((long)(number + 0.5));
                if (scientific.Length > ((digits > 0) ? (digits + 1) : 1))
                {
                    zeros--;
                }

                TrimTrailingZeros(scientific, 0);
                AppendExponent(scientific, -zeros);
                return scientific.ToString();
            }

            StringBuilder stringBuilder2 = new StringBuilder(digits);
            // This branch decides between a zero-prefixed form and exponent form for four or more
            // leading zeros. For example, 0.00012 with budget 10 scales to 12000, trims to "12",
            // and because 2 < 10 - 4 it becomes "0.000" followed by "12". By contrast, 0.000012345
            // scales to 12345, fills the budget and becomes "1.2345" with exponent -05.
            if (digits >= 5 && zeros >= 4 && digits != 6)
            {
                if (zeros == 4)
                {
                    // With exactly four zeros, a value whose rounding carries past the available
                    // digits is shown as "0.000" plus a single digit.
                    long scaled = (long)(number * Math.Pow(10.0, digits - 2) + 0.5);
                    string scaledText = scaled.ToString();
                    if (scaledText.Length > digits - 5)
                    {
                        AppendZeroPrefix(stringBuilder2, 3);
                        stringBuilder2.Append(scaledText[0]);
                        return stringBuilder2.ToString();
                    }
                }

                if (digits <= 6)
                {
                    number *= Math.Pow(10.0, zeros);
                }
                else
                {
                    number *= Math.Pow(10.0, digits + zeros - 6);
                }

                stringBuilder2.Append((long)(number + 0.5));
                bool carried = false;
                // A carry during rounding means one fewer leading zero. The carried result is then
                // always written in exponent form.
                if (stringBuilder2.Length > digits - 5)
                {
                    zeros--;
                    carried = true;
                }

                TrimTrailingZeros(stringBuilder2, 0);
                if (!carried && stringBuilder2.Length < digits - zeros)
                {
                    string mantissa = stringBuilder2.ToString();
                    stringBuilder2.Length = 0;
                    AppendZeroPrefix(stringBuilder2, zeros);
                    stringBuilder2.Append(mantissa);
                    return stringBuilder2.ToString();
                }

                AppendExponent(stringBuilder2, -zeros);
                return stringBuilder2.ToString();
            }

            // This is the plain decimal form. For example, 0.00123 with budget 10 writes "0.00"
            // and then 123000, fits the 6 digits left, and trims from index 4 to "0.00123".
            AppendZeroPrefix(stringBuilder2, zeros);
            int start = stringBuilder2.Length;
            stringBuilder2.Append((long)(number * Math.Pow(10.0, digits - 2) + 0.5));
            // Too many digits after rounding means a carry shifted the value up by a decade. One
            // zero from the prefix is removed to make room; for zeros of 1 or less, the "0" and
            // the separator are removed instead.
            if (stringBuilder2.Length - start > digits - 1 - zeros)
            {
                if (zeros <= 1)
                {
                    stringBuilder2.Remove(0, 2);
                    start = 0;
                }
                else
                {
                    stringBuilder2.Remove(start - 1, 1);
                    start -= 2;
                }
            }

            TrimTrailingZeros(stringBuilder2, start);
            return stringBuilder2.ToString();
        }

        // Values from 1 up to 9999.5 fail with null when their rounded integer part alone exceeds
        // the budget.
        if (number >= roundingThresholds[digits])
        {
            return null;
        }

        int magnitude;
        if (number >= 1000.0)
        {
            magnitude = 3;
        }
        else if (number >= 100.0)
        {
            magnitude = 2;
        }
        else if (number >= 10.0)
        {
            magnitude = 1;
        }
        else
        {
            magnitude = 0;
        }

        // This follows the same scale, round and carry steps as the large plain path. For example,
        // 123.456 with budget 10 is multiplied by 1e6 to get 123456000, trimmed to "123456", and
        // has the separator inserted after 3 digits, giving "123.456".
        if (digits > magnitude + 2)
        {
            number *= Math.Pow(10.0, digits - magnitude - 2);
        }

        StringBuilder stringBuilder3 = new StringBuilder(digits);
        stringBuilder3.Append((long)(number + 0.5));
        if (stringBuilder3.Length > ((digits >= magnitude + 2) ? (digits - 1) : digits))
        {
            magnitude++;
        }

        TrimTrailingZeros(stringBuilder3, magnitude);
        if (stringBuilder3.Length > magnitude + 1)
        {
            stringBuilder3.Insert(magnitude + 1, decimalSeparator);
        }

        return stringBuilder3.ToString();
    }

    /// <summary>
    /// Removes '0' characters from the end but never at or before minIndex. This keeps the integer
    /// digits in front of the separator position, and an empty builder stays empty.
    /// </summary>
    private void TrimTrailingZeros(StringBuilder builder, int minIndex)
    {
        int last = builder.Length - 1;
        while (last > minIndex && builder[last] == '0')
        {
            last--;
        }

        builder.Length = last + 1;
    }

    /// <summary>
    /// Writes "0", the separator, then zeros - 1 further zeros. For example, zeros = 3 gives "0" +
    /// separator + "00".
    /// </summary>
    private void AppendZeroPrefix(StringBuilder builder, int zeros)
    {
        builder.Append('0');
        builder.Append(decimalSeparator);
        for (int i = 1; i < zeros; i++)
        {
            builder.Append('0');
        }
    }

    /// <summary>
    /// Puts the separator after the first digit only when more digits follow, then a padding string
    /// and the signed exponent with at least two digits. For example, 5 becomes "+05" and -123
    /// becomes "-123".
    /// </summary>
    private void AppendExponent(StringBuilder builder, int exponent)
    {
        if (builder.Length > 1)
        {
            builder.Insert(1, decimalSeparator);
        }

        builder.Append("".PadLeft(12));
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
    /// Reports NumberKind.General. The constructor compares the same method on its parts against
    /// NumberKind.Conditional.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override NumberKind __n5feceb66ffc86f38d952786c()
    {
        return NumberKind.General;
    }

    /// <summary>
    /// decimalSeparator is read when the object is built and re-read on every Configure. Text
    /// produced afterwards uses the latest visitor's separator.
    /// </summary>
    private void ReadSeparator(FormatVisitor visitor)
    {
        decimalSeparator = visitor.mld().ahqi();
    }

    public override void Configure(FormatVisitor visitor)
    {
        ReadSeparator(visitor);
    }
}
