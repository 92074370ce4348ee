/*
 * Turns date and numeric values into text. AmPmFormat appends one of two configured texts
 * depending on the hour. NumberFormatter is the larger part. Its public entry converts Int32 and
 * DateTime values to double and hands doubles to FormatNumber. FormatNumber strips the sign and
 * runs the optional positive and negative sections. It then gets a character budget from the
 * context and calls FormatSignificant, which picks fixed or scientific notation using
 * RoundingThresholds. Finally it assembles sign, section characters and number into one Text
 * token. DecimalSeparator is set from defaults at construction and replaced by Configure; every
 * insertion helper reads it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

internal partial class AmPmFormat : DateFormatSection
{
    internal AmPmFormat(FormatContext context, string format, string pattern, string amText, string pmText)
        : base(context, format, pattern)
    {
        this.AmText = amText;
        this.PmText = pmText;
    }

    /// <summary>
    /// Hours 0 through 11 choose AmText and 12 through 23 choose PmText, so midnight is AM and noon
    /// is PM; value is not used.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(FormatContext2 context, DateTime dateTime, double value, StringBuilder builder)
    {
        if (dateTime.Hour < 12)
        {
            builder.Append(this.AmText);
        }
        else
        {
            builder.Append(this.PmText);
        }
    }
}

internal partial class NumberFormatter : CharUtil
{
    /// <summary>
    /// Either section being non-null sets HasFirstSection. HasSecondSection and HasThirdSection
    /// record whether the positive or the negative section is a Conditional section whose check
    /// returns true. DigitPositions ends up as the positive section's positions followed by the
    /// negative section's, so [2,5] and [1] give [2,5,1].
    /// </summary>
    internal NumberFormatter(FormatContext context, CharUtil positiveSection, CharUtil negativeSection)
        : base(context, "")
    {
        // Loads the decimal separator from the Escaper.adey() defaults so it is set even if
        // Configure is never called.
        this.ApplySettings(Escaper.adey());
        this.PositiveSection = positiveSection;
        this.NegativeSection = negativeSection;
        this.HasFirstSection = false;
        this.HasSecondSection = false;
        this.HasThirdSection = false;

        if (positiveSection != null)
        {
            this.HasFirstSection = true;
            if (positiveSection.__nb17ef6d19c7a5b1ee83b907c() == TokenKind.Conditional
                && ((IConditionalFormat)positiveSection).__n5feceb66ffc86f38d952786c())
            {
                this.HasSecondSection = true;
            }

            if (positiveSection.GetDigits() != null)
            {
                this.DigitPositions = positiveSection.GetDigits();
            }
        }

        if (negativeSection != null)
        {
            this.HasFirstSection = true;
            if (negativeSection.__nb17ef6d19c7a5b1ee83b907c() == TokenKind.Conditional
                && ((IConditionalFormat)negativeSection).__n5feceb66ffc86f38d952786c())
            {
                this.HasThirdSection = true;
            }

            if (negativeSection.GetDigits() != null)
            {
                if (this.DigitPositions == null)
                {
                    // With only a negative section, its positions are copied into a fresh array of
                    // the same length.
                    this.DigitPositions = new int[negativeSection.GetDigits().Length];
                    Array.Copy(negativeSection.GetDigits(), this.DigitPositions, this.DigitPositions.Length);
                }
                else
                {
                    // With both sections, the array is sized for both lists and the negative
                    // positions are placed after the positive ones.
                    int[] array = new int[this.DigitPositions.Length + negativeSection.GetDigits().Length];
                    Array.Copy(this.DigitPositions, array, this.DigitPositions.Length);
                    Array.Copy(negativeSection.GetDigits(), 0, array, this.DigitPositions.Length, negativeSection.GetDigits().Length);
                    this.DigitPositions = array;
                }
            }
        }
    }

    /// <summary>
    /// Returns the combined positions built by the constructor, or null when neither section
    /// supplied any.
    /// </summary>
    [SpecialName]
    internal override int[] GetDigits()
    {
        return this.DigitPositions;
    }

    protected override void __n5feceb66ffc86f38d952786c(char[] chars, int start, int length)
    {
    }

    /// <summary>
    /// The base class gets the first try; this override only continues when the buffer is left
    /// Unformatted. Int32 and Double reach FormatNumber as doubles, DateTime is first converted by
    /// the inherited overload, and other type codes go to the base overload taking value, type code
    /// and buffer.
    /// </summary>
    public override FormatBuffer __n5feceb66ffc86f38d952786c(FormatContext2 context, TypeCode typeCode, object value)
    {
        FormatBuffer buffer = base.__n5feceb66ffc86f38d952786c(context, typeCode, value);
        if (buffer.adej() != TokenKind.Unformatted)
        {
            return buffer;
        }

        if (typeCode == TypeCode.Int32)
        {
            this.FormatNumber(context, (double)((int)value), buffer);
            return buffer;
        }

        switch (typeCode)
        {
            case TypeCode.Double:
                this.FormatNumber(context, (double)value, buffer);
                return buffer;
            case TypeCode.DateTime:
                this.FormatNumber(context, this.__n5feceb66ffc86f38d952786c((DateTime)value), buffer);
                return buffer;
            default:
                base.__n5feceb66ffc86f38d952786c(value, typeCode, buffer);
                return buffer;
        }
    }

    private void FormatNumber(FormatContext2 context, double value, FormatBuffer buffer)
    {
        bool negative;
        // The sign is removed so sections and FormatSignificant only see non-negative values; the
        // '-' is restored during assembly.
        if (value < 0.0)
        {
            negative = true;
            value = -value;
        }
        else
        {
            negative = false;
        }

        FormatBuffer firstResult = null;
        FormatBuffer secondResult = null;

        if (this.HasFirstSection)
        {
            // A negative number cannot be combined with conditional sections here: the buffer
            // receives context.alun() and nothing else is written.
            if (negative && (this.HasSecondSection || this.HasThirdSection))
            {
                buffer.adeh(context.alun());
                return;
            }

            if (this.PositiveSection != null)
            {
                // Each section formats the absolute value; if a result's adeh() check is true, the
                // whole number falls back to context.alun().
                firstResult = this.PositiveSection.__n5feceb66ffc86f38d952786c(context, TypeCode.Double, value);
                if (firstResult.adeh())
                {
                    buffer.adeh(context.alun());
                    return;
                }
            }

            if (this.NegativeSection != null)
            {
                secondResult = this.NegativeSection.__n5feceb66ffc86f38d952786c(context, TypeCode.Double, value);
                if (secondResult.adeh())
                {
                    buffer.adeh(context.alun());
                    return;
                }
            }
        }

        int digits;
        // The budget comes from context.alum(), given the two section texts joined (or null
        // without sections) and the sign; without alum() the default from Escaper.adey().mku() is
        // used.
        if (context.alum() != null)
        {
            StringBuilder affixes = null;
            if (this.HasFirstSection)
            {
                affixes = new StringBuilder();
                if (firstResult != null)
                {
                    affixes.Append(firstResult.adeh(0, false));
                }

                if (secondResult != null)
                {
                    affixes.Append(secondResult.adeh(0, false));
                }
            }

            digits = context.alum().__n5feceb66ffc86f38d952786c(affixes == null ? null : affixes.ToString(), negative);
        }
        else
        {
            digits = Escaper.adey().mku();
        }

        // A budget below 1 leaves no room for any digit, so the fallback is written.
        if (digits < 1)
        {
            buffer.adeh(context.alun());
            return;
        }

        string text;
        if (value != 0.0)
        {
            // A null result means FormatSignificant found the value too large for the budget.
            text = this.FormatSignificant(context, value, digits);
            if (text == null)
            {
                buffer.adeh(context.alun());
                return;
            }
        }
        else
        {
            // Zero skips FormatSignificant and takes a fixed string.
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        }

        char[] chars = text.ToCharArray();
        if (this.HasFirstSection)
        {
            int signLength = negative ? 1 : 0;
            // Sized for an optional sign, the first result's characters, the number, and the
            // second result's characters, all laid out in that order.
            char[] result = new char[signLength
                + (firstResult == null || firstResult.adek() == null ? 0 : firstResult.adek().Length)
                + chars.Length
                + (secondResult == null || secondResult.adek() == null ? 0 : secondResult.adek().Length)];

            if (this.DigitPositions != null)
            {
                buffer.adeh(this.DigitPositions);
            }

            int offset = 0;
            if (negative)
            {
                result[0] = '-';
                offset = 1;
            }

            // index counts values already passed to buffer.adeh. The first result's values are
            // raised by one when a '-' leads. The second result's values continue after them,
            // raised by the running offset. With a sign, two prefix characters and "3.14", that
            // offset is 7.
            int index = 0;
            if (firstResult != null)
            {
                if (firstResult.aden() != null)
                {
                    index = firstResult.aden().Length;
                    if (offset > 0)
                    {
                        for (int i = 0; i < index; i++)
                        {
                            buffer.adeh(i, firstResult.adeg(i) + offset);
                        }
                    }
                    else if (index != this.DigitPositions.Length)
                    {
                        Array.Copy(firstResult.aden(), this.DigitPositions, index);
                    }
                }

                char[] prefix = firstResult.adek();
                if (prefix != null)
                {
                    Array.Copy(prefix, 0, result, offset, prefix.Length);
                    offset += prefix.Length;
                }
            }

            Array.Copy(chars, 0, result, offset, chars.Length);
            offset += chars.Length;

            if (secondResult != null)
            {
                int count = secondResult.adep();
                for (int i = 0; i < count; i++)
                {
                    buffer.adeh(index, secondResult.adeg(i) + offset);
                    index++;
                }

                char[] suffix = secondResult.adek();
                if (suffix != null)
                {
                    Array.Copy(suffix, 0, result, offset, suffix.Length);
                    offset += suffix.Length;
                }
            }

            chars = result;
        }
        else if (negative)
        {
            // Without sections only the sign is added, so "12.5" becomes "-12.5".
            char[] signed = new char[chars.Length + 1];
            signed[0] = '-';
            Array.Copy(chars, 0, signed, 1, chars.Length);
            chars = signed;
        }

        buffer.adeh(TokenKind.Text, chars);
    }

    /// <summary>
    /// digits is a character budget that counts the decimal separator: 3.14159 with 5 gives
    /// "3.142". Values of 9999.5 and above, values below 1, and values in between each take their
    /// own branch. A branch switches to scientific notation when the fixed form will not fit.
    /// </summary>
    private string FormatSignificant(FormatContext2 context, double value, int digits)
    {
        if (value == 0.0)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
        }

        // Values this large need at least five characters; with fewer, null is returned.
        if (value >= 9999.5)
        {
            if (digits < 5)
            {
                return null;
            }

            StringBuilder builder = new StringBuilder(digits);
            int exponent = (int)Math.Log10(value);
            // RoundingThresholds[digits] is the smallest value that rounds to digits+1 integer
            // digits, so reaching it means the integer part cannot fit; digits must be at most 16
            // to index the table.
            if (value >= NumberFormatter.RoundingThresholds[digits])
            {
                // Room is reserved for the separator and exponent, 7 characters once the exponent
                // has three digits. For 123456789 with 8: exponent 8, digits 2, value 123.456789,
                // mantissa "123", giving "1.23" plus the exponent text and "+08".
                digits -= exponent > 99 ? 7 : 6;
                if (digits <= 0)
                {
                    value /= Math.Pow(10.0, (double)exponent);
                }
                else
                {
                    value /= Math.Pow(10.0, (double)(exponent - digits));
                }

                builder.Append((long)(value + 0.5));
                // A rounding carry such as 999.7 to 1000 adds a digit, so the exponent grows by
                // one and the trimmed mantissa becomes "1".
                if (builder.Length > (digits > 0 ? digits + 1 : 1))
                {
                    exponent++;
                }

                this.TrimTrailingZeros(builder, 0);
                this.AppendExponent(builder, exponent);
                return builder.ToString();
            }

            // Fixed form: 12345.678 with 8 scales by 100 to 1234568, and the separator after five
            // integer digits gives "12345.68".
            if (digits > exponent + 2)
            {
                value *= Math.Pow(10.0, (double)(digits - (exponent + 2)));
            }

            builder.Append((long)(value + 0.5));
            // A carry adds an integer digit: 99999.99 with 7 rounds to 1000000, exponent becomes
            // 5, and trimming leaves "100000".
            if (builder.Length > (digits >= exponent + 2 ? digits - 1 : digits))
            {
                exponent++;
            }

            this.TrimTrailingZeros(builder, exponent);
            if (builder.Length > exponent + 1)
            {
                builder.Insert(exponent + 1, this.DecimalSeparator);
            }

            return builder.ToString();
        }

        if (value < 1.0)
        {
            // zeros is the decimal place of the first significant digit: 0.0123 has log10 -1.91,
            // floor -2, so zeros is 2.
            int zeros = -(int)Math.Floor(Math.Log10(value));
            if (zeros < digits - 1)
            {
                StringBuilder builder = new StringBuilder(digits);
                if (digits < 5 || zeros < 4 || digits == 6)
                {
                    // Fixed form, e.g. 0.0123 with 6: "0.0" then 0.0123*10^4 rounded to 123 gives
                    // "0.0123".
                    this.AppendLeadingZeros(builder, zeros);
                    int start = builder.Length;
                    builder.Append((long)(value * Math.Pow(10.0, (double)(digits - 2)) + 0.5));
                    if (builder.Length - start > digits - 1 - zeros)
                    {
                        // A carry made the digits one too long. For 0.0999 with 4, "0.010" loses
                        // the zero before the carried digits and becomes "0.1". For 0.996 with 4,
                        // "0.100" drops its "0." and trims to "1".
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

                    this.TrimTrailingZeros(builder, start);
                    return builder.ToString();
                }

                if (zeros == 4)
                {
                    // Rounds to three decimal places when that rounding fills the space; 0.00056
                    // with 5 gives "0.001".
                    long rounded = (long)(value * Math.Pow(10.0, (double)(digits - 2)) + 0.5);
                    string roundedText = rounded.ToString();
                    if (roundedText.Length > digits - 5)
                    {
                        this.AppendLeadingZeros(builder, 3);
                        builder.Append(roundedText[0]);
                        return builder.ToString();
                    }
                }

                if (digits > 6)
                {
                    value *= Math.Pow(10.0, (double)(digits + zeros - 6));
                }
                else
                {
                    value *= Math.Pow(10.0, (double)zeros);
                }

                // For 0.00012345 with 7 the value scales to 12.345, rounds to 12, and is padded to
                // "0.00012".
                builder.Append((long)(value + 0.5));
                bool shifted = false;
                // The mantissa gained a digit, so the exponent magnitude drops by one and the
                // padded fixed form is ruled out.
                if (builder.Length > digits - 5)
                {
                    zeros--;
                    shifted = true;
                }

                this.TrimTrailingZeros(builder, 0);
                if (!shifted && builder.Length < digits - zeros)
                {
                    string mantissa = builder.ToString();
                    builder.Length = 0;
                    this.AppendLeadingZeros(builder, zeros);
                    builder.Append(mantissa);
                    return builder.ToString();
                }

                this.AppendExponent(builder, -zeros);
                return builder.ToString();
            }

            // The first significant digit lies beyond the budget; with fewer than five characters
            // a fixed string is returned instead of an exponent.
            if (digits < 5)
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            }

            StringBuilder scientific = new StringBuilder(digits);
            // Same reservation as the large branch; 0.0000123 with 5 gives mantissa "1", the
            // exponent text and "-05".
            digits -= zeros > 99 ? 7 : 6;
            if (digits <= 0)
            {
                value *= Math.Pow(10.0, (double)zeros);
            }
            else
            {
                value *= Math.Pow(10.0, (double)(digits + zeros));
            }

            scientific.Append((long)(value + 0.5));
            if (scientific.Length > (digits > 0 ? digits + 1 : 1))
            {
                zeros--;
            }

            this.TrimTrailingZeros(scientific, 0);
            this.AppendExponent(scientific, -zeros);
            return scientific.ToString();
        }

        // Between 1 and 9999.5: too many integer digits for the budget gives null, e.g. 12 with a
        // budget of 1.
        if (value >= NumberFormatter.RoundingThresholds[digits])
        {
            return null;
        }

        // integerDigits is the count of integer digits minus one, the index of the last integer
        // digit.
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

        if (digits > integerDigits + 2)
        {
            value *= Math.Pow(10.0, (double)(digits - integerDigits - 2));
        }

        StringBuilder fixedBuilder = new StringBuilder(digits);
        fixedBuilder.Append((long)(value + 0.5));
        // A carry such as 9.9996 with 5 rounding to 10000 adds an integer digit, and trimming then
        // leaves "10".
        if (fixedBuilder.Length > (digits >= integerDigits + 2 ? digits - 1 : digits))
        {
            integerDigits++;
        }

        this.TrimTrailingZeros(fixedBuilder, integerDigits);
        if (fixedBuilder.Length > integerDigits + 1)
        {
            fixedBuilder.Insert(integerDigits + 1, this.DecimalSeparator);
        }

        return fixedBuilder.ToString();
    }

    /// <summary>
    /// Strips trailing '0' characters but never the one at minIndex, so integer digits up to that
    /// index survive; callers trim before inserting the separator.
    /// </summary>
    private void TrimTrailingZeros(StringBuilder builder, int minIndex)
    {
        int index = builder.Length - 1;
        while (index > minIndex && builder[index] == '0')
        {
            index--;
        }

        builder.Length = index + 1;
    }

    /// <summary>
    /// Writes "0", the separator and count-1 zeros, so count 3 yields three characters after "0"
    /// including the separator, placing the next digit at decimal place 3.
    /// </summary>
    private void AppendLeadingZeros(StringBuilder builder, int count)
    {
        builder.Append('0');
        builder.Append(this.DecimalSeparator);
        for (int i = 1; i < count; i++)
        {
            builder.Append('0');
        }
    }

    /// <summary>
    /// Puts the separator after the first mantissa digit when there are more, then the exponent
    /// text, the sign and the exponent.
    /// </summary>
    private void AppendExponent(StringBuilder builder, int exponent)
    {
        if (builder.Length > 1)
        {
            builder.Insert(1, this.DecimalSeparator);
        }

        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        if (exponent < 0)
        {
            builder.Append('-');
            exponent = -exponent;
        }
        else
        {
            builder.Append('+');
        }

        // Exponents are padded to two digits: 5 becomes "05", while 123 stays three digits, which
        // is why 7 characters are reserved past 99.
        if (exponent < 10)
        {
            builder.Append('0');
        }

        builder.Append(exponent);
    }

    [SpecialName]
    public override TokenKind __n5feceb66ffc86f38d952786c()
    {
        return TokenKind.Empty;
    }

    /// <summary>
    /// The separator comes from settings.mko().ahpq().
    /// </summary>
    private void ApplySettings(FormatSettings settings)
    {
        this.DecimalSeparator = settings.mko().ahpq();
    }

    /// <summary>
    /// Replaces the separator chosen at construction; later formatting uses the new one.
    /// </summary>
    public override void Configure(FormatSettings settings)
    {
        this.ApplySettings(settings);
    }

    /// <summary>
    /// For an index d from 1 to 16, the entry is 10^d - 0.5, the smallest value that rounds up to
    /// d+1 integer digits.
    /// </summary>
    static NumberFormatter()
    {
        NumberFormatter.RoundingThresholds = new double[]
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
            9999999999999999.5
        };
    }
}
