/*
 * Formats numbers in a general style that fits a width of characters. Format sends Int32, Double
 * and DateTime values into FormatNumber; DateTime values go through ToSerialDate first.
 * FormatNumber takes the absolute value, formats each optional section around it, resolves a width
 * and gets the digits from FormatDigits. FormatDigits picks fixed or exponent notation from the
 * magnitude and the width, using roundingThresholds and the trimming, zero-padding and exponent
 * helpers. The result is an optional '-', the positive section's characters, the digits and the
 * negative section's characters, with section positions shifted to match.
 */
using System;

internal partial class GeneralNumberFormat : CharSequenceComparer
{
    /// <summary>
    /// Gathers state from the two optional sections. hasSection is set when either exists, and each
    /// layout flag is set when its section is a Number token whose UsesLayout is true. digits
    /// becomes the positive section's array followed by the negative section's.
    /// </summary>
    internal GeneralNumberFormat(FormatContext parent, CharSequenceComparer positive, CharSequenceComparer negative) : base(parent, "")
    {
        Initialize(CharBuffers.GetDefault());
        this.positiveSection = positive;
        this.negativeSection = negative;
        this.hasSection = false;
        this.useSignedLayout = false;
        this.useQuotedLayout = false;
        if (positive != null)
        {
            this.hasSection = true;
            if (positive.GetTokenKind() == TokenKind.Number)
            {
                if (((CultureFormatBase)positive).UsesLayout())
                {
                    this.useSignedLayout = true;
                }
            }
            if (positive.GetDigits() != null)
            {
                this.digits = positive.GetDigits();
            }
        }
        if (negative != null)
        {
            this.hasSection = true;
            if (negative.GetTokenKind() == TokenKind.Number)
            {
                if (((CultureFormatBase)negative).UsesLayout())
                {
                    this.useQuotedLayout = true;
                }
            }
            if (negative.GetDigits() != null)
            {
                if (this.digits != null)
                {
                    // Both sections have digits, so a new array holds the positive entries first,
                    // e.g. [1,2] and [5] give [1,2,5].
                    int[] array = new int[this.digits.Length + negative.GetDigits().Length];
                    Array.Copy(this.digits, array, this.digits.Length);
                    Array.Copy(negative.GetDigits(), 0, array, this.digits.Length, negative.GetDigits().Length);
                    this.digits = array;
                    return;
                }
                // Only the negative section has digits, so a copy of its array is kept.
                this.digits = new int[negative.GetDigits().Length];
                Array.Copy(negative.GetDigits(), this.digits, this.digits.Length);
            }
        }
    }

    internal override int[] GetDigits()
    {
        return this.digits;
    }

    /// <summary>
    /// Parsing does nothing; the base gets an empty string and the behaviour comes from the
    /// sections.
    /// </summary>
    protected override void Parse(char[] chars, int start, int length)
    {
    }

    public override FormatOutput Format(ConvertContext parent, TypeCode tc, object value)
    {
        // The base gets the first chance, and any result other than Pending is final.
        var output = base.Format(parent, tc, value);
        if (output.GetKind() != TokenKind.Pending)
        {
            return output;
        }
        switch (tc)
        {
            // Types other than these three go to the base's own value formatting.
            default:
                base.FormatValue(value, tc, output);
                return output;
            case TypeCode.Int32:
                FormatNumber(parent, (double)(int)value, output);
                return output;
            case TypeCode.Double:
                FormatNumber(parent, (double)value, output);
                return output;
            case TypeCode.DateTime:
                FormatNumber(parent, ToSerialDate((DateTime)value), output);
                return output;
        }
    }

    private void FormatNumber(ConvertContext parent, double value, FormatOutput output)
    {
        // All later steps work on the absolute value; the sign is added back as a leading '-' at
        // the end.
        bool negative = false;
        if (value < 0.0)
        {
            negative = true;
            value = 0.0 - value;
        }
        FormatOutput positiveOutput = null;
        FormatOutput negativeOutput = null;
        if (hasSection)
        {
            // A negative value cannot be shown when either section is a Number with layout, so the
            // result becomes the overflow built from parent.Separator.
            if (negative && (useSignedLayout || useQuotedLayout))
            {
                output.SetOverflow(parent.Separator);
                return;
            }
            if (positiveSection != null)
            {
                // Each section is formatted with the absolute value as a Double, and an overflow
                // in either makes the whole result overflow.
                positiveOutput = positiveSection.Format(parent, TypeCode.Double, value);
                if (positiveOutput.IsOverflow())
                {
                    output.SetOverflow(parent.Separator);
                    return;
                }
            }
            if (negativeSection != null)
            {
                negativeOutput = negativeSection.Format(parent, TypeCode.Double, value);
                if (negativeOutput.IsOverflow())
                {
                    output.SetOverflow(parent.Separator);
                    return;
                }
            }
        }
        // FormatDigits treats precision as a character width covering digits, the decimal
        // separator and any exponent text.
        int precision;
        if (parent.Target == null)
        {
            precision = CharBuffers.GetDefault().GetDefaultPrecision();
        }
        else
        {
            System.Text.StringBuilder stringBuilder = null;
            if (hasSection)
            {
                // The target gets the joined text of both section results, or null when there are
                // no sections, together with the sign flag.
                stringBuilder = new System.Text.StringBuilder();
                if (positiveOutput != null)
                {
                    stringBuilder.Append(positiveOutput.GetText(0, false));
                }
                if (negativeOutput != null)
                {
                    stringBuilder.Append(negativeOutput.GetText(0, false));
                }
            }
            precision = parent.Target.ResolvePrecision(stringBuilder?.ToString(), negative);
        }
        // A width below one cannot hold any digit, so the result overflows.
        if (precision < 1)
        {
            output.SetOverflow(parent.Separator);
            return;
        }
        // Zero skips FormatDigits and uses a fixed decoded string; a null from FormatDigits means
        // the number does not fit.
        string str = (value != 0.0) ? FormatDigits(parent, value, precision) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 19);
        if (str == null)
        {
            output.SetOverflow(parent.Separator);
            return;
        }
        var array = str.ToCharArray();
        if (hasSection)
        {
            int sign = negative ? 1 : 0;
            // The buffer is sized for the optional sign, the prefix characters, the number's
            // characters and the suffix characters.
            char[] inputChars = new char[sign + ((positiveOutput != null && positiveOutput.GetChars() != null) ? positiveOutput.GetChars().Length : 0) + array.Length + ((negativeOutput != null && negativeOutput.GetChars() != null) ? negativeOutput.GetChars().Length : 0)];
            if (digits != null)
            {
                output.SetPositions(digits);
            }
            int num = 0;
            if (negative)
            {
                inputChars[0] = '-';
                num = 1;
            }
            // count records how many position slots the positive section filled, so the negative
            // section's positions continue after them.
            int count = 0;
            if (positiveOutput != null)
            {
                if (positiveOutput.GetPositions() != null)
                {
                    count = positiveOutput.GetPositions().Length;
                    if (num > 0)
                    {
                        // With a leading '-', every positive-section position moves right by one,
                        // e.g. 0 and 2 become 1 and 3.
                        for (int i = 0; i < count; i++)
                        {
                            output.SetPosition(i, positiveOutput.GetPosition(i) + num);
                        }
                    }
                    else if (count != digits.Length)
                    {
                        Array.Copy(positiveOutput.GetPositions(), digits, count);
                    }
                }
                char[] prefix = positiveOutput.GetChars();
                if (prefix != null)
                {
                    Array.Copy(prefix, 0, inputChars, num, prefix.Length);
                    num += prefix.Length;
                }
            }
            Array.Copy(array, 0, inputChars, num, array.Length);
            num += array.Length;
            if (negativeOutput != null)
            {
                // Negative-section positions are offset by num, the index where its characters
                // start. For example, '-', a 2-character prefix and '1.5' give an offset of 6.
                int num3 = negativeOutput.GetPositionCount();
                for (int j = 0; j < num3; j++)
                {
                    output.SetPosition(count, negativeOutput.GetPosition(j) + num);
                    count++;
                }
                char[] suffix = negativeOutput.GetChars();
                if (suffix != null)
                {
                    Array.Copy(suffix, 0, inputChars, num, suffix.Length);
                    num += suffix.Length;
                }
            }
            array = inputChars;
        }
        else if (negative)
        {
            // With no sections, only a '-' is put before the digits.
            var s = new char[array.Length + 1];
            s[0] = '-';
            Array.Copy(array, 0, s, 1, array.Length);
            array = s;
        }
        output.SetResult(TokenKind.String, array);
    }

    /// <summary>
    /// Returns the text for a non-negative value within precision characters, or null when it
    /// cannot fit. Values of 9999.5 and up, values below 1 and values in between each take their
    /// own path.
    /// </summary>
    private string FormatDigits(ConvertContext parent, double value, int precision)
    {
        if (value == 0.0)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 13);
        }
        if (value >= 9999.5)
        {
            if (precision < 5)
            {
                return null;
            }
            var stringBuilder = new System.Text.StringBuilder(precision);
            // exponent is the number of integer digits minus one, e.g. 4 for 12345.6.
            int exponent = (int)Math.Log10(value);
            // roundingThresholds[k] is the least value that rounds to k+1 integer digits for k
            // from 1 to 15, so values at or above it get too many integer digits for the width and
            // switch to exponent form.
            if (value >= roundingThresholds[precision])
            {
                // After six characters are reserved, or seven for a three-digit exponent,
                // precision is the number of mantissa digits kept after the first. For example,
                // 123456789 at width 8 scales to 123.456789 and rounds to 123, giving '1.23', the
                // marker and '+08'.
                precision -= ((exponent > 99) ? 7 : 6);
                if (precision <= 0)
                {
                    value /= Math.Pow(10.0, exponent);
                }
                else
                {
                    value /= Math.Pow(10.0, exponent - precision);
                }
                stringBuilder.Append((long)(value + 0.5));
                // A rounding carry adds a digit, e.g. 999999999 at width 8 scales to 1000, so the
                // exponent rises to 9 and trimming leaves '1'.
                if (stringBuilder.Length > ((precision > 0) ? (precision + 1) : 1))
                {
                    exponent++;
                }
                TrimTrailingZeros(stringBuilder, 0);
                AppendExponent(stringBuilder, exponent);
                return stringBuilder.ToString();
            }
            // Fixed form scales the value so the rounded integer holds precision-1 digits, one
            // place being kept for the separator. For example, 12345.678 at width 8 becomes
            // 1234568 and then '12345.68'.
            if (precision > exponent + 2)
            {
                value *= Math.Pow(10.0, precision - (exponent + 2));
            }
            stringBuilder.Append((long)(value + 0.5));
            // An extra digit means rounding carried into a new integer place, e.g. 99999.99 at
            // width 7 rounds to 1000000, giving '100000' after trimming.
            if (stringBuilder.Length > ((precision >= exponent + 2) ? (precision - 1) : precision))
            {
                exponent++;
            }
            // Trimming stops at the last integer digit, and the separator goes in only if
            // fractional digits remain.
            TrimTrailingZeros(stringBuilder, exponent);
            if (stringBuilder.Length > exponent + 1)
            {
                stringBuilder.Insert(exponent + 1, decimalSeparator);
            }
            return stringBuilder.ToString();
        }
        if (value < 1.0)
        {
            // zeros is the place of the first significant digit after the separator, e.g. 3 for
            // 0.00123.
            int zeros = -(int)Math.Floor(Math.Log10(value));
            // When that digit leaves too little room, the value goes to exponent form. Below width
            // five it instead gets the same decoded string used for zero.
            if (zeros >= precision - 1)
            {
                if (precision < 5)
                {
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 13);
                }
                var stringBuilder2 = new System.Text.StringBuilder(precision);
                precision -= ((zeros > 99) ? 7 : 6);
                // Scaling by 10^zeros puts the first significant digit in the units place, and the
                // reduced precision keeps that many more. For example, 0.0000123 at width 8
                // becomes 123, giving '1.23', the marker and '-05'.
                if (precision <= 0)
                {
                    value *= Math.Pow(10.0, zeros);
                }
                else
                {
                    value *= Math.Pow(10.0, precision + zeros);
                }
                stringBuilder2.Append((long)(value + 0.5));
                // A carry, such as 0.00009999 at width 8 rounding to 1000, means the value reached
                // the next power of ten, so the negative exponent shrinks to 4.
                if (stringBuilder2.Length > ((precision > 0) ? (precision + 1) : 1))
                {
                    zeros--;
                }
                TrimTrailingZeros(stringBuilder2, 0);
                AppendExponent(stringBuilder2, -zeros);
                return stringBuilder2.ToString();
            }
            var stringBuilder3 = new System.Text.StringBuilder(precision);
            if (precision >= 5 && zeros >= 4 && precision != 6)
            {
                // When zeros is 4, a rounding carry up to 0.001 is written directly. For example,
                // 0.00099999 at width 7 gives 100, which is longer than precision-5 digits, so the
                // result is '0.001'.
                if (zeros == 4)
                {
                    string text = ((long)(value * Math.Pow(10.0, precision - 2) + 0.5)).ToString();
                    if (text.Length > precision - 5)
                    {
                        AppendLeadingZeros(stringBuilder3, 3);
                        stringBuilder3.Append(text[0]);
                        return stringBuilder3.ToString();
                    }
                }
                // The value is scaled to precision-5 significant digits; a carry adds one, lowers
                // zeros and forces exponent form.
                if (precision > 6)
                {
                    value *= Math.Pow(10.0, precision + zeros - 6);
                }
                else
                {
                    value *= Math.Pow(10.0, zeros);
                }
                stringBuilder3.Append((long)(value + 0.5));
                bool flag = false;
                if (stringBuilder3.Length > precision - 5)
                {
                    zeros--;
                    flag = true;
                }
                TrimTrailingZeros(stringBuilder3, 0);
                // Fixed form is chosen when '0.', zeros-1 zeros and the digits fit the width. For
                // example, 0.00005 at width 8 scales to 500, trims to '5' and gives '0.00005'.
                if (!flag && stringBuilder3.Length < precision - zeros)
                {
                    string digitText = stringBuilder3.ToString();
                    stringBuilder3.Length = 0;
                    AppendLeadingZeros(stringBuilder3, zeros);
                    stringBuilder3.Append(digitText);
                    return stringBuilder3.ToString();
                }
                AppendExponent(stringBuilder3, -zeros);
                return stringBuilder3.ToString();
            }
            // Plain fixed form writes the leading zeros and then the value scaled to fill
            // precision-2 fractional places. For example, 0.00123 at width 8 gives '0.00' and
            // 1230, which trims to '0.00123'.
            AppendLeadingZeros(stringBuilder3, zeros);
            int start = stringBuilder3.Length;
            stringBuilder3.Append((long)(value * Math.Pow(10.0, precision - 2) + 0.5));
            // A carry produced one digit too many. When zeros is 1 the '0.' is dropped, so 0.99999
            // at width 5 gives '1'; otherwise one zero goes, so 0.0999999 gives '0.1'.
            if (stringBuilder3.Length - start > precision - 1 - zeros)
            {
                if (zeros <= 1)
                {
                    stringBuilder3.Remove(0, 2);
                    start = 0;
                }
                else
                {
                    stringBuilder3.Remove(start - 1, 1);
                    start -= 2;
                }
            }
            TrimTrailingZeros(stringBuilder3, start);
            return stringBuilder3.ToString();
        }
        // Values from 1 up to 9999.5 with more integer digits than the width allows return null.
        if (value >= roundingThresholds[precision])
        {
            return null;
        }
        int num3;
        if (value >= 1000.0)
        {
            num3 = 3;
        }
        else if (value >= 100.0)
        {
            num3 = 2;
        }
        else if (value >= 10.0)
        {
            num3 = 1;
        }
        else
        {
            num3 = 0;
        }
        // The same scaling and carry handling as the large fixed path, e.g. 3.14159 at width 5
        // becomes 3142 and then '3.142'.
        if (precision > num3 + 2)
        {
            value *= Math.Pow(10.0, precision - num3 - 2);
        }
        var stringBuilder4 = new System.Text.StringBuilder(precision);
        stringBuilder4.Append((long)(value + 0.5));
        if (stringBuilder4.Length > ((precision >= num3 + 2) ? (precision - 1) : precision))
        {
            num3++;
        }
        TrimTrailingZeros(stringBuilder4, num3);
        if (stringBuilder4.Length > num3 + 1)
        {
            stringBuilder4.Insert(num3 + 1, decimalSeparator);
        }
        return stringBuilder4.ToString();
    }

    /// <summary>
    /// Removes trailing '0' characters only past index, so digits up to index stay and at least one
    /// character remains.
    /// </summary>
    private void TrimTrailingZeros(System.Text.StringBuilder builder, int index)
    {
        int num = builder.Length - 1;
        while (num > index && builder[num] == '0')
        {
            num--;
        }
        builder.Length = num + 1;
    }

    /// <summary>
    /// Writes '0', the separator and count-1 more zeros; a count of 1 or less yields only '0' and
    /// the separator.
    /// </summary>
    private void AppendLeadingZeros(System.Text.StringBuilder builder, int count)
    {
        builder.Append('0');
        builder.Append(decimalSeparator);
        for (int i = 1; i < count; i++)
        {
            builder.Append('0');
        }
    }

    /// <summary>
    /// Adds the separator after the first digit when more digits follow, then the decoded marker, a
    /// sign and the exponent padded to at least two digits, e.g. 5 gives '+05'.
    /// </summary>
    private void AppendExponent(System.Text.StringBuilder builder, int exponent)
    {
        if (builder.Length > 1)
        {
            builder.Insert(1, decimalSeparator);
        }
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 11));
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

    public override TokenKind Kind
    {
        get
        {
            return TokenKind.General;
        }
    }

    /// <summary>
    /// decimalSeparator is assigned only here, so Load must run before formatting for FormatDigits
    /// and its helpers to insert it.
    /// </summary>
    private void LoadSeparator(ExpressionVisitor visitor)
    {
        this.decimalSeparator = visitor.GetSettings().GetDecimalSeparator();
    }

    public override void Load(ExpressionVisitor visitor)
    {
        this.LoadSeparator(visitor);
    }

    static GeneralNumberFormat()
    {
        // Entries 1 to 15 are 10^k - 0.5, and FormatDigits indexes the array by width.
        double[] array = new double[17]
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
        roundingThresholds = array;
    }
}
