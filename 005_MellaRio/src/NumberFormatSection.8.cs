/*
 * Formats numbers as text of a limited width, optionally wrapped by one section placed before the
 * digits and one placed after them. Format first lets the base class try; only Int32, Double and
 * DateTime values that the base leaves Unformatted are turned into a double and passed to
 * FormatNumber. FormatNumber strips the sign and runs both sections on the magnitude to get their
 * text. It then gets a width and has FormatDigits fit the magnitude into that width, in plain or
 * exponent form. Finally it joins sign, leading text, digits and trailing text, and shifts each
 * section's reported positions to match.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Text;

internal class NumberFormatSection : FormatSection
{
    /// <summary>
    /// Entry n is the smallest value whose rounded integer part needs n+1 digits. So number &gt;=
    /// roundingThresholds[digits] means the integer part no longer fits the width. For example,
    /// with digits=5 the entry is 99999.5, which rounds to 100000, six digits.
    /// </summary>
    private static double[] roundingThresholds = new double[] { 0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9999999.5, 99999999.5, 999999999.5, 9999999999.5, 99999999999.5, 999999999999.5, 9999999999999.5, 99999999999999.5, 999999999999999.5, 10000000000000000.0 };

    private FormatSection positiveFormat;
    private FormatSection negativeFormat;
    /// <summary>
    /// Set by ApplyProvider. Inserted after the first mantissa digit or after the integer part, and
    /// after the leading zero of small fractions.
    /// </summary>
    private string decimalSeparator;
    /// <summary>
    /// Holds the leading section's Digits followed by the trailing section's. It is exposed through
    /// Digits and handed to the sink when sections are present.
    /// </summary>
    private int[] digitPositions;
    /// <summary>
    /// hasGroupSeparator and hasExponent are set only when a section's kind is Literal and its
    /// check returns true. If either is set, FormatNumber turns every negative number into
    /// context.alqi() instead of digits.
    /// </summary>
    private bool hasGroupSeparator;
    private bool hasExponent;
    /// <summary>
    /// True whenever at least one section was given. FormatNumber uses it to choose between plain
    /// signed digits and the joined layout.
    /// </summary>
    private bool hasDecimalPoint;

    internal NumberFormatSection(FormatContext context, FormatSection positive, FormatSection negative)
        : base(context, "")
    {
        // Sets decimalSeparator from the default provider so formatting works before Configure is
        // ever called.
        this.ApplyProvider(eqc.adaz());
        this.positiveFormat = positive;
        this.negativeFormat = negative;
        this.hasDecimalPoint = false;
        this.hasGroupSeparator = false;
        this.hasExponent = false;
        if (positive != null)
        {
            this.hasDecimalPoint = true;
            if (positive.__n3fdba35f04dc8c462986c992() == ResultKind.Literal && ((IEmptyCheckable)positive).__n5feceb66ffc86f38d952786c())
            {
                this.hasGroupSeparator = true;
            }

            if (positive.Digits != null)
            {
                this.digitPositions = positive.Digits;
            }
        }

        if (negative == null)
        {
            return;
        }

        this.hasDecimalPoint = true;
        if (negative.__n3fdba35f04dc8c462986c992() == ResultKind.Literal && ((IEmptyCheckable)negative).__n5feceb66ffc86f38d952786c())
        {
            this.hasExponent = true;
        }

        if (negative.Digits == null)
        {
            return;
        }

        // Keeps the leading section's positions first, so indices into the combined array match
        // the order FormatNumber reports them.
        if (this.digitPositions != null)
        {
            int[] array = new int[this.digitPositions.Length + negative.Digits.Length];
            Array.Copy(this.digitPositions, array, this.digitPositions.Length);
            Array.Copy(negative.Digits, 0, array, this.digitPositions.Length, negative.Digits.Length);
            this.digitPositions = array;
            return;
        }

        this.digitPositions = new int[negative.Digits.Length];
        Array.Copy(negative.Digits, this.digitPositions, this.digitPositions.Length);
    }

    internal override int[] Digits
    {
        get
        {
            return this.digitPositions;
        }
    }

    public override ResultKind Kind
    {
        get
        {
            return ResultKind.General;
        }
    }

    /// <summary>
    /// Does nothing: the base receives an empty pattern, and the text around the digits comes only
    /// from the two sections.
    /// </summary>
    protected override void Parse(char[] pattern, int start, int end)
    {
    }

    public override IValueSink Format(FormatContext2 context, TypeCode typeCode, object value)
    {
        IValueSink sink = base.Format(context, typeCode, value);
        // Any result the base already produced is returned untouched.
        if (sink.adak() != ResultKind.Unformatted)
        {
            return sink;
        }

        switch (typeCode)
        {
            case TypeCode.Int32:
                // The boxed int must be unboxed as int before widening, since casting the object
                // straight to double would fail.
                this.FormatNumber(context, (double)(int)value, sink);
                return sink;
            case TypeCode.Double:
                this.FormatNumber(context, (double)value, sink);
                return sink;
            case TypeCode.DateTime:
                // The DateTime is turned into a double by an inherited method, then formatted like
                // any number.
                this.FormatNumber(context, this.__n5feceb66ffc86f38d952786c((DateTime)value), sink);
                return sink;
            default:
                base.__n5feceb66ffc86f38d952786c(value, typeCode, sink);
                return sink;
        }
    }

    /// <summary>
    /// Every failure path writes context.alqi() into the sink and returns; on success the sink
    /// receives ResultKind.Text and the assembled characters.
    /// </summary>
    private void FormatNumber(FormatContext2 context, double number, IValueSink sink)
    {
        bool negative = false;
        // Sections and FormatDigits see only the magnitude; a single '-' is written back at the
        // front later.
        if (number < 0.0)
        {
            negative = true;
            number = -number;
        }

        IValueSink positiveResult = null;
        IValueSink negativeResult = null;
        if (this.hasDecimalPoint && negative && (this.hasGroupSeparator || this.hasExponent))
        {
            sink.adai(context.alqi());
            return;
        }

        if (this.positiveFormat != null)
        {
            // Each section formats the magnitude as a Double. If its result reports adai(), the
            // whole value fails.
            positiveResult = this.positiveFormat.Format(context, TypeCode.Double, number);
            if (positiveResult.adai())
            {
                sink.adai(context.alqi());
                return;
            }
        }

        if (this.negativeFormat != null)
        {
            negativeResult = this.negativeFormat.Format(context, TypeCode.Double, number);
            if (negativeResult.adai())
            {
                sink.adai(context.alqi());
                return;
            }
        }

        int digits;
        // The width comes from the default provider when the context has none. Otherwise the
        // context computes it from the sections' combined text and the sign, so their length can
        // reduce the room left for digits.
        if (context.alqh() == null)
        {
            digits = eqc.adaz().mhw();
        }
        else
        {
            StringBuilder affixes = null;
            if (this.hasDecimalPoint)
            {
                affixes = new StringBuilder();
                if (positiveResult != null)
                {
                    affixes.Append(positiveResult.adai(0, false));
                }

                if (negativeResult != null)
                {
                    affixes.Append(negativeResult.adai(0, false));
                }
            }

            digits = context.alqh().__n5feceb66ffc86f38d952786c(affixes == null ? null : affixes.ToString(), negative);
        }

        // A width below one cannot hold even one digit.
        if (digits < 1)
        {
            sink.adai(context.alqi());
            return;
        }

        string text;
        if (number != 0.0)
        {
            // A null return means the magnitude cannot be fitted into the width.
            text = this.FormatDigits(context, number, digits);
            if (text == null)
            {
                sink.adai(context.alqi());
                return;
            }
        }
        else
        {
            text = RecordTableEnumerator.b("", 15);
        }

        char[] chars = text.ToCharArray();
        // Without sections the output is just the digits, with '-' prepended for negatives.
        if (!this.hasDecimalPoint)
        {
            if (negative)
            {
                char[] signed = new char[chars.Length + 1];
                signed[0] = '-';
                Array.Copy(chars, 0, signed, 1, chars.Length);
                chars = signed;
            }

            sink.adai(ResultKind.Text, chars);
            return;
        }

        int prefixLength = (positiveResult == null || positiveResult.adal() == null) ? 0 : positiveResult.adal().Length;
        int suffixLength = (negativeResult == null || negativeResult.adal() == null) ? 0 : negativeResult.adal().Length;
        // The buffer is sized exactly for sign, leading text, digits and trailing text, so each
        // copy below fills it completely.
        char[] buffer = new char[(negative ? 1 : 0) + prefixLength + chars.Length + suffixLength];
        if (this.digitPositions != null)
        {
            sink.adai(this.digitPositions);
        }

        int offset = 0;
        if (negative)
        {
            buffer[0] = '-';
            offset = 1;
        }

        int positionIndex = 0;
        if (positiveResult != null)
        {
            // The leading section's positions are shifted by one when a '-' precedes them. Later
            // positions are numbered from positionIndex.
            if (positiveResult.adao() != null)
            {
                positionIndex = positiveResult.adao().Length;
                if (offset > 0)
                {
                    for (int index = 0; index < positionIndex; index++)
                    {
                        sink.adai(index, positiveResult.adah(index) + offset);
                    }
                }
                else if (positionIndex != this.digitPositions.Length)
                {
                    Array.Copy(positiveResult.adao(), this.digitPositions, positionIndex);
                }
            }

            char[] prefix = positiveResult.adal();
            if (prefix != null)
            {
                Array.Copy(prefix, 0, buffer, offset, prefix.Length);
                offset += prefix.Length;
            }
        }

        Array.Copy(chars, 0, buffer, offset, chars.Length);
        offset += chars.Length;
        // offset now covers sign, leading text and digits. The trailing section's positions are
        // shifted by that amount and numbered after the leading section's.
        if (negativeResult != null)
        {
            int count = negativeResult.adaq();
            for (int index = 0; index < count; index++)
            {
                sink.adai(positionIndex, negativeResult.adah(index) + offset);
                positionIndex++;
            }

            char[] suffix = negativeResult.adal();
            if (suffix != null)
            {
                Array.Copy(suffix, 0, buffer, offset, suffix.Length);
                offset += suffix.Length;
            }
        }

        sink.adai(ResultKind.Text, buffer);
    }

    /// <summary>
    /// Returns the magnitude as at most digits characters, or null when it cannot fit. Scaling is
    /// always chosen so that rounding with (long)(number + 0.5) yields exactly the digits wanted. A
    /// rounded result that is one digit too long is a carry, and the exponent or zero count is
    /// adjusted for it.
    /// </summary>
    private string FormatDigits(FormatContext2 context, double number, int digits)
    {
        if (number == 0.0)
        {
            return RecordTableEnumerator.b("", 13);
        }

        // Large values need at least five characters, because the exponent form uses up to six.
        if (number >= 9999.5)
        {
            if (digits < 5)
            {
                return null;
            }

            StringBuilder builder = new StringBuilder(digits);
            int exponent = (int)Math.Log10(number);
            // Too wide for plain form, so exponent form is used. The mantissa loses 6 characters
            // (first digit, separator, marker, sign and two exponent digits), or 7 when the
            // exponent has three digits. For example, 123456789012 with digits=11 keeps 5
            // decimals: it is divided by 10^6, rounds to 123457, and ends as "1.23457", the marker
            // and "+11".
            if (number >= roundingThresholds[digits])
            {
                digits -= exponent > 99 ? 7 : 6;
                if (digits > 0)
                {
                    number /= Math.Pow(10d, exponent - digits);
                }
                else
                {
                    number /= Math.Pow(10d, exponent);
                }

                builder.Append((long)(number + 0.5));
                // A result of digits+1 characters is the expected size, so anything longer means
                // rounding carried.
                if (builder.Length > (digits > 0 ? digits + 1 : 1))
                {
                    exponent++;
                }

                this.TrimTrailingZeros(builder, 0);
                this.AppendExponent(builder, exponent);
                return builder.ToString();
            }

            // Scales so the rounded integer has digits-1 digits, leaving one character for the
            // separator. For example, 12345.678 with digits=8 becomes 1234568 and then "12345.68".
            if (digits > exponent + 2)
            {
                number *= Math.Pow(10d, digits - (exponent + 2));
            }

            builder.Append((long)(number + 0.5));
            if (builder.Length > (digits >= exponent + 2 ? digits - 1 : digits))
            {
                exponent++;
            }

            // The integer part, indices 0..exponent, is never trimmed. A separator is inserted
            // only if fraction digits remain.
            this.TrimTrailingZeros(builder, exponent);
            if (builder.Length > exponent + 1)
            {
                builder.Insert(exponent + 1, this.decimalSeparator);
            }

            return builder.ToString();
        }

        if (number < 1.0)
        {
            // The result is the decimal place of the first significant digit. For example, 0.00123
            // gives floor(log10) = -3, so leadingZeros=3.
            int leadingZeros = -(int)Math.Floor(Math.Log10(number));
            // "0." plus the zeros plus one digit would not fit, so exponent form with a negative
            // exponent is used.
            if (leadingZeros >= digits - 1)
            {
                if (digits < 5)
                {
                    return RecordTableEnumerator.b("", 13);
                }

                StringBuilder scientific = new StringBuilder(digits);
                digits -= leadingZeros > 99 ? 7 : 6;
                if (digits > 0)
                {
                    number *= Math.Pow(10d, digits + leadingZeros);
                }
                else
                {
                    number *= Math.Pow(10d, leadingZeros);
                }

                scientific.Append((long)(number + 0.5));
                // Rounding up to the next power of ten makes the exponent one step less negative.
                if (scientific.Length > (digits > 0 ? digits + 1 : 1))
                {
                    leadingZeros--;
                }

                this.TrimTrailingZeros(scientific, 0);
                this.AppendExponent(scientific, -leadingZeros);
                return scientific.ToString();
            }

            StringBuilder fraction = new StringBuilder(digits);
            if (digits >= 5 && leadingZeros >= 4 && digits != 6)
            {
                // When rounding carries into the third decimal place, the result is "0.00" plus
                // the first rounded digit. For example, 0.000999 with digits=7 gives 99.9, which
                // rounds to "100", so the output is "0.001".
                if (leadingZeros == 4)
                {
                    string rounded = ((long)(number * Math.Pow(10d, digits - 2) + 0.5)).ToString();
                    if (rounded.Length > digits - 5)
                    {
                        this.AppendLeadingZeros(fraction, 3);
                        fraction.Append(rounded[0]);
                        return fraction.ToString();
                    }
                }

                // The scaling leaves digits-5 mantissa digits. For example, 0.0000123456 with
                // digits=8 gives 123, then "1.23" with exponent "-05".
                if (digits > 6)
                {
                    number *= Math.Pow(10d, digits + leadingZeros - 6);
                }
                else
                {
                    number *= Math.Pow(10d, leadingZeros);
                }

                fraction.Append((long)(number + 0.5));
                bool carried = false;
                if (fraction.Length > digits - 5)
                {
                    leadingZeros--;
                    carried = true;
                }

                this.TrimTrailingZeros(fraction, 0);
                // If the trimmed digits fit after the leading zeros, plain form is used instead.
                // For example, 0.0001 with digits=8 gives "0.0001".
                if (!carried && fraction.Length < digits - leadingZeros)
                {
                    string mantissa = fraction.ToString();
                    fraction.Length = 0;
                    this.AppendLeadingZeros(fraction, leadingZeros);
                    fraction.Append(mantissa);
                    return fraction.ToString();
                }

                this.AppendExponent(fraction, -leadingZeros);
                return fraction.ToString();
            }

            // Plain fraction: the value is scaled to digits-2 decimal places, filling the width
            // after "0.".
            this.AppendLeadingZeros(fraction, leadingZeros);
            int start = fraction.Length;
            fraction.Append((long)(number * Math.Pow(10d, digits - 2) + 0.5));
            // A carry adds one digit. With a single leading zero, "0." is dropped, so 0.9999 at
            // digits=5 becomes "1". Otherwise one zero is removed, so 0.0999 becomes "0.100" and
            // then "0.1".
            if (fraction.Length - start > digits - 1 - leadingZeros)
            {
                if (leadingZeros <= 1)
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

        // The integer part alone would exceed the width.
        if (number >= roundingThresholds[digits])
        {
            return null;
        }

        int integerExponent;
        if (number >= 1000d)
        {
            integerExponent = 3;
        }
        else if (number >= 100d)
        {
            integerExponent = 2;
        }
        else if (number >= 10d)
        {
            integerExponent = 1;
        }
        else
        {
            integerExponent = 0;
        }

        // Same scaling as the large case: 3.14159 with digits=5 becomes 3142, then "3.142". A
        // carry such as 9.9999 at digits=5 gives "10".
        if (digits > integerExponent + 2)
        {
            number *= Math.Pow(10d, digits - integerExponent - 2);
        }

        StringBuilder result = new StringBuilder(digits);
        result.Append((long)(number + 0.5));
        if (result.Length > (digits >= integerExponent + 2 ? digits - 1 : digits))
        {
            integerExponent++;
        }

        this.TrimTrailingZeros(result, integerExponent);
        if (result.Length > integerExponent + 1)
        {
            result.Insert(integerExponent + 1, this.decimalSeparator);
        }

        return result.ToString();
    }

    /// <summary>
    /// Removes trailing '0' characters but keeps indices 0..keepLength, so the integer part
    /// survives.
    /// </summary>
    private void TrimTrailingZeros(StringBuilder builder, int keepLength)
    {
        int index = builder.Length - 1;
        while (index > keepLength && builder[index] == '0')
        {
            index--;
        }

        builder.Length = index + 1;
    }

    /// <summary>
    /// Writes "0", the separator and count-1 zeros, so the next digit lands at decimal place count.
    /// </summary>
    private void AppendLeadingZeros(StringBuilder builder, int count)
    {
        builder.Append('0');
        builder.Append(this.decimalSeparator);
        for (int index = 1; index < count; index++)
        {
            builder.Append('0');
        }
    }

    /// <summary>
    /// The separator goes after the first digit only when more digits follow, so a one-digit
    /// mantissa stays bare.
    /// </summary>
    private void AppendExponent(StringBuilder builder, int exponent)
    {
        if (builder.Length > 1)
        {
            builder.Insert(1, this.decimalSeparator);
        }

        builder.Append(RecordTableEnumerator.b("", 9));
        if (exponent < 0)
        {
            builder.Append('-');
            exponent = -exponent;
        }
        else
        {
            builder.Append('+');
        }

        // Pads the exponent to at least two digits. Three-digit exponents stay three, which is why
        // seven characters are reserved for them.
        if (exponent < 10)
        {
            builder.Append('0');
        }

        builder.Append(exponent);
    }

    private void ApplyProvider(FormatProvider provider)
    {
        this.decimalSeparator = provider.mhq().ahlp();
    }

    /// <summary>
    /// Lets a later provider replace the decimal separator chosen at construction.
    /// </summary>
    public override void Configure(FormatProvider provider)
    {
        this.ApplyProvider(provider);
    }
}
