/*
 * Formats numbers in a general style that picks fixed or scientific notation to fit a digit
 * budget, optionally between a prefix token and a suffix token. Format lets the base class try
 * first and continues only when the result is still unformatted, turning Int32, Double and
 * DateTime values into a double for FormatNumber. FormatNumber removes the sign, formats the affix
 * tokens with the absolute value, gets the digit budget from the context's width provider or from
 * the workbook visitor, and calls FormatDigits for the number text. It then joins sign, prefix,
 * number and suffix into one char array and shifts the affix index positions to match. The decimal
 * separator is read at construction and again by Configure.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal class GeneralFormatToken : TokenParserBase
{
    /// <summary>
    /// Entries 1 to 15 equal 10^n - 0.5, the smallest value whose rounding to an integer has n+1
    /// digits; lookups index it by the digit budget, so that budget must be from 0 to 16.
    /// </summary>
    private static readonly double[] roundingLimits;

    private TokenParserBase prefixToken;
    private TokenParserBase suffixToken;
    private bool hasAffixes;
    /// <summary>
    /// Set only for affixes that are date expressions with date parts; FormatNumber then refuses
    /// negative values.
    /// </summary>
    private bool prefixIsDate;
    private bool suffixIsDate;
    /// <summary>
    /// Prefix index positions followed by suffix ones; returned by GetIndexes and passed to each
    /// combined result.
    /// </summary>
    private int[] indexes;
    private string decimalSeparator;

    internal GeneralFormatToken(FormatContext context, TokenParserBase prefix, TokenParserBase suffix)
        : base(context, "")
    {
        // Reads the separator from the workbook visitor so the token can format before any
        // Configure call.
        this.ReadDecimalSeparator(Workbook.GetVisitor());
        this.prefixToken = prefix;
        this.suffixToken = suffix;
        this.hasAffixes = false;
        this.prefixIsDate = false;
        this.suffixIsDate = false;
        if (prefix != null)
        {
            this.hasAffixes = true;
            if (prefix.GetValueType() == ValueKind2.Date && ((DateExpression)prefix).HasDateParts())
            {
                this.prefixIsDate = true;
            }
            if (prefix.GetIndexes() != null)
            {
                // Keeps the prefix's own array reference, while the suffix array below is copied
                // into a new one.
                this.indexes = prefix.GetIndexes();
            }
        }
        if (suffix != null)
        {
            this.hasAffixes = true;
            if (suffix.GetValueType() == ValueKind2.Date && ((DateExpression)suffix).HasDateParts())
            {
                this.suffixIsDate = true;
            }
            if (suffix.GetIndexes() != null)
            {
                if (this.indexes == null)
                {
                    this.indexes = new int[suffix.GetIndexes().Length];
                    Array.Copy(suffix.GetIndexes(), this.indexes, this.indexes.Length);
                }
                else
                {
                    // Concatenates prefix then suffix positions, e.g. prefix [2] and suffix [0, 3]
                    // give [2, 0, 3].
                    int[] array = new int[this.indexes.Length + suffix.GetIndexes().Length];
                    Array.Copy(this.indexes, array, this.indexes.Length);
                    Array.Copy(suffix.GetIndexes(), 0, array, this.indexes.Length, suffix.GetIndexes().Length);
                    this.indexes = array;
                }
            }
        }
    }

    internal override int[] GetIndexes()
    {
        return this.indexes;
    }

    /// <summary>
    /// Has no pattern text of its own, since the base constructor received an empty string.
    /// </summary>
    protected override void Parse(char[] text, int start, int length)
    {
    }

    public override FormatResult Format(ValueContext context, TypeCode valueType, object value)
    {
        // A result the base class already produced, in any kind but Unformatted, is returned
        // unchanged.
        FormatResult result = base.Format(context, valueType, value);
        if (result.GetKind() != ValueKind2.Unformatted)
        {
            return result;
        }
        switch (valueType)
        {
            case TypeCode.Int32:
            {
                int v = (int)value;
                this.FormatNumber(context, (double)v, result);
                return result;
            }
            case TypeCode.Double:
                this.FormatNumber(context, (double)value, result);
                return result;
            case TypeCode.DateTime:
                // Dates are formatted as their serial number.
                this.FormatNumber(context, ToSerialDate((DateTime)value), result);
                return result;
            default:
                // Other types go to the base overload that writes into the given result.
                base.Format(value, valueType, result);
                return result;
        }
    }

    /// <summary>
    /// Builds the final text: overflow result on any failure, otherwise a Number result with sign,
    /// prefix chars, digits and suffix chars.
    /// </summary>
    private void FormatNumber(ValueContext context, double value, FormatResult result)
    {
        bool negative;
        if (value < 0.0)
        {
            negative = true;
            value = -value;
        }
        else
        {
            negative = false;
        }
        FormatResult prefixResult = null;
        FormatResult suffixResult = null;
        if (this.hasAffixes)
        {
            // A negative value cannot combine with a date affix, so the result becomes the
            // context's overflow result.
            if (negative && (this.prefixIsDate || this.suffixIsDate))
            {
                result.SetResult(context.GetOverflowResult());
                return;
            }
            if (this.prefixToken != null)
            {
                // Affixes get the absolute value; the minus sign is placed once, in front of
                // everything.
                prefixResult = this.prefixToken.Format(context, TypeCode.Double, value);
                if (prefixResult.IsOverflow())
                {
                    result.SetResult(context.GetOverflowResult());
                    return;
                }
            }
            if (this.suffixToken != null)
            {
                suffixResult = this.suffixToken.Format(context, TypeCode.Double, value);
                if (suffixResult.IsOverflow())
                {
                    result.SetResult(context.GetOverflowResult());
                    return;
                }
            }
        }
        int digits;
        if (context.GetWidthProvider() != null)
        {
            StringBuilder sb = null;
            if (this.hasAffixes)
            {
                sb = new StringBuilder();
                if (prefixResult != null)
                {
                    sb.Append(prefixResult.ToText(0, false));
                }
                if (suffixResult != null)
                {
                    sb.Append(suffixResult.ToText(0, false));
                }
            }
            // The width provider receives the joined affix text (null when there are no affixes)
            // and the sign flag, and returns how many digits remain.
            digits = context.GetWidthProvider().GetAvailableDigits(sb == null ? null : sb.ToString(), negative);
        }
        else
        {
            digits = Workbook.GetVisitor().GetGeneralDigits();
        }
        // A budget below one digit cannot show anything, so the result is overflow.
        if (digits < 1)
        {
            result.SetResult(context.GetOverflowResult());
            return;
        }
        string text = null;
        // Zero skips FormatDigits because Math.Log10(0) is negative infinity and gives no usable
        // exponent.
        if (value != 0.0)
        {
            text = this.FormatDigits(context, value, digits);
        }
        else
        {
            text = "0";
        }
        // FormatDigits returns null when the number cannot fit the budget.
        if (text == null)
        {
            result.SetResult(context.GetOverflowResult());
            return;
        }
        char[] array = text.ToCharArray();
        if (this.hasAffixes)
        {
            int num;
            if (negative)
            {
                num = 1;
            }
            else
            {
                num = 0;
            }
            // Size is sign (0 or 1) plus prefix chars, number chars and suffix chars.
            char[] array2 = new char[num + ((prefixResult != null && prefixResult.GetChars() != null) ? prefixResult.GetChars().Length : 0) + array.Length + ((suffixResult != null && suffixResult.GetChars() != null) ? suffixResult.GetChars().Length : 0)];
            if (this.indexes != null)
            {
                result.SetIndexes(this.indexes);
            }
            int i = 0;
            if (negative)
            {
                array2[0] = '-';
                i = 1;
            }
            int num2 = 0;
            if (prefixResult != null)
            {
                // With a leading minus, each prefix index is shifted by one in the result;
                // otherwise, when the counts differ, the prefix positions are copied into the
                // front of this.indexes.
                if (prefixResult.GetIndexArray() != null)
                {
                    num2 = prefixResult.GetIndexArray().Length;
                    if (i > 0)
                    {
                        for (int j = 0; j < num2; j++)
                        {
                            result.SetIndex(j, prefixResult.GetIndex(j) + i);
                        }
                    }
                    else if (num2 != this.indexes.Length)
                    {
                        Array.Copy(prefixResult.GetIndexArray(), this.indexes, num2);
                    }
                }
                if (prefixResult.GetChars() != null)
                {
                    Array.Copy(prefixResult.GetChars(), 0, array2, i, prefixResult.GetChars().Length);
                    i += prefixResult.GetChars().Length;
                }
            }
            Array.Copy(array, 0, array2, i, array.Length);
            i += array.Length;
            if (suffixResult != null)
            {
                // Suffix positions follow the prefix ones and are offset by i, where the suffix
                // chars begin; e.g. "-", a two-char prefix and "12" put suffix index 0 at 5.
                int num3 = suffixResult.GetIndexCount();
                if (num3 > 0)
                {
                    for (int k = 0; k < num3; k++)
                    {
                        result.SetIndex(num2, suffixResult.GetIndex(k) + i);
                        num2++;
                    }
                }
                if (suffixResult.GetChars() != null)
                {
                    Array.Copy(suffixResult.GetChars(), 0, array2, i, suffixResult.GetChars().Length);
                    i += suffixResult.GetChars().Length;
                }
            }
            array = array2;
        }
        else if (negative)
        {
            // Without affixes only the minus sign is prepended.
            char[] array3 = new char[array.Length + 1];
            array3[0] = '-';
            Array.Copy(array, 0, array3, 1, array.Length);
            array = array3;
        }
        result.SetResult(ValueKind2.Number, array);
    }

    /// <summary>
    /// Returns the digit text for a positive value within the budget, or null when it cannot fit;
    /// values from 9999.5 up, values below 1 and values in between take separate paths.
    /// </summary>
    private string FormatDigits(ValueContext context, double value, int digits)
    {
        if (value == 0.0)
        {
            return "";
        }
        // Large values need at least five positions, else null.
        if (value >= 9999.5)
        {
            if (digits < 5)
            {
                return null;
            }
            StringBuilder builder = new StringBuilder(digits);
            // Truncation equals floor here because value exceeds 1; e.g. 123456 gives 5.
            int exponent = (int)Math.Log10(value);
            // Rounding to the budget would overflow, so scientific form is used; digits is reduced
            // by 6, or 7 for a three-digit exponent, leaving the mantissa digits after the first.
            if (value >= roundingLimits[digits])
            {
                digits -= (exponent > 99) ? 7 : 6;
                if (digits > 0)
                {
                    value /= Math.Pow(10.0, (double)(exponent - digits));
                }
                else
                {
                    value /= Math.Pow(10.0, (double)exponent);
                }
                // E.g. 123456 with budget 5: digits becomes -1, value is divided by 10^5 to
                // 1.23456, rounded mantissa "1", exponent 5.
                builder.Append((long)(value + 0.5));
                // One digit more than expected means rounding carried (9.99 to 10), so the
                // exponent grows and the trailing zero is trimmed.
                if (builder.Length > ((digits > 0) ? (digits + 1) : 1))
                {
                    exponent++;
                }
                this.TrimTrailingZeros(builder, 0);
                this.AppendExponent(builder, exponent);
                return builder.ToString();
            }
            // Fixed form: scale so exponent+1 integer digits plus fractions total digits-1,
            // leaving a slot for the separator; e.g. 12345.678 with budget 10 becomes 123456780,
            // trimmed to 12345678, shown as 12345.678.
            if (digits > exponent + 2)
            {
                value *= Math.Pow(10.0, (double)(digits - (exponent + 2)));
            }
            builder.Append((long)(value + 0.5));
            if (builder.Length > ((digits >= exponent + 2) ? (digits - 1) : digits))
            {
                exponent++;
            }
            // Trimming stops at the last integer digit so zeros before the separator stay.
            this.TrimTrailingZeros(builder, exponent);
            if (builder.Length > exponent + 1)
            {
                builder.Insert(exponent + 1, this.decimalSeparator);
            }
            return builder.ToString();
        }
        if (value < 1.0)
        {
            // Counts positions to the first significant digit; e.g. 0.00123 gives -3 as floor of
            // its log10, so zeros is 3.
            int zeros = -(int)Math.Floor(Math.Log10(value));
            if (zeros < digits - 1)
            {
                StringBuilder builder = new StringBuilder(digits);
                // At four or more leading zeros with budgets of 5 or above except 6, the shorter
                // of fixed and scientific form is chosen.
                if (digits >= 5 && zeros >= 4 && digits != 6)
                {
                    if (zeros == 4)
                    {
                        // Handles rounding up into fewer zeros; e.g. budget 7 and 0.0009996 give
                        // 100, three digits exceed 2, so the result is "0.00" plus "1".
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
                    builder.Append((long)(value + 0.5));
                    bool scientific = false;
                    // A rounding carry drops one leading zero and forces scientific form.
                    if (builder.Length > digits - 5)
                    {
                        zeros--;
                        scientific = true;
                    }
                    this.TrimTrailingZeros(builder, 0);
                    // Fixed form is kept when "0", separator, zeros-1 zeros and the mantissa fit
                    // in the budget; e.g. 0.00001234 with budget 11 gives mantissa 1234 and
                    // "0.00001234".
                    if (!scientific && builder.Length < digits - zeros)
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
                // Plain fixed form: the rounded value should have digits-1-zeros digits after the
                // leading zeros.
                this.AppendLeadingZeros(builder, zeros);
                int start = builder.Length;
                builder.Append((long)(value * Math.Pow(10.0, (double)(digits - 2)) + 0.5));
                // A carry drops one leading zero; e.g. 0.096 with budget 4 gives "0.010",
                // shortened to "0.10" and trimmed to "0.1", while 0.96 with budget 3 drops "0."
                // and becomes "1".
                if (builder.Length - start > digits - 1 - zeros)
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
                this.TrimTrailingZeros(builder, start);
                return builder.ToString();
            }
            if (digits < 5)
            {
                return "";
            }
            StringBuilder smallBuilder = new StringBuilder(digits);
            // Scientific form for tiny values: mantissa gets one integer digit and digits
            // fractional ones, with the exponent -zeros.
            digits -= (zeros > 99) ? 7 : 6;
            if (digits > 0)
            {
                value *= Math.Pow(10.0, (double)(digits + zeros));
            }
            else
            {
                value *= Math.Pow(10.0, (double)zeros);
            }
            smallBuilder.Append((long)(value + 0.5));
            if (smallBuilder.Length > ((digits > 0) ? (digits + 1) : 1))
            {
                zeros--;
            }
            this.TrimTrailingZeros(smallBuilder, 0);
            this.AppendExponent(smallBuilder, -zeros);
            return smallBuilder.ToString();
        }
        // Values from 1 to 9999.5 that would round past the budget overflow; e.g. 1234 with budget
        // 3 exceeds 999.5 and returns null.
        if (value >= roundingLimits[digits])
        {
            return null;
        }
        // Number of integer digits minus one.
        int intDigits;
        if (value >= 1000.0)
        {
            intDigits = 3;
        }
        else if (value >= 100.0)
        {
            intDigits = 2;
        }
        else if (value >= 10.0)
        {
            intDigits = 1;
        }
        else
        {
            intDigits = 0;
        }
        // E.g. 3.14159 with budget 5 scales by 10^3 to 3142, shown as 3.142; 9.99996 rounds to
        // 10000, carries, and trims to "10".
        if (digits > intDigits + 2)
        {
            value *= Math.Pow(10.0, (double)(digits - intDigits - 2));
        }
        StringBuilder stringBuilder = new StringBuilder(digits);
        stringBuilder.Append((long)(value + 0.5));
        if (stringBuilder.Length > ((digits >= intDigits + 2) ? (digits - 1) : digits))
        {
            intDigits++;
        }
        this.TrimTrailingZeros(stringBuilder, intDigits);
        if (stringBuilder.Length > intDigits + 1)
        {
            stringBuilder.Insert(intDigits + 1, this.decimalSeparator);
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Drops trailing '0' chars but never the char at minIndex or before it, so integer digits
    /// survive.
    /// </summary>
    private void TrimTrailingZeros(StringBuilder builder, int minIndex)
    {
        int i = builder.Length - 1;
        while (i > minIndex && builder[i] == '0')
        {
            i--;
        }
        builder.Length = i + 1;
    }

    /// <summary>
    /// Writes "0", the separator and count-1 zeros; e.g. count 3 gives "0.00".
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
    /// Inserts the separator after the first mantissa digit when there is more than one, then
    /// appends the exponent's sign and at least two digits.
    /// </summary>
    private void AppendExponent(StringBuilder builder, int exponent)
    {
        if (builder.Length > 1)
        {
            builder.Insert(1, this.decimalSeparator);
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

    public override ValueKind2 GetFormatKind()
    {
        return ValueKind2.General;
    }

    private void ReadDecimalSeparator(FormatVisitor visitor)
    {
        this.decimalSeparator = visitor.GetNumberFormat().GetDecimalSeparator();
    }

    /// <summary>
    /// Refreshes the separator from the given visitor, replacing the one read at construction.
    /// </summary>
    public override void Configure(FormatVisitor visitor)
    {
        this.ReadDecimalSeparator(visitor);
    }

    static GeneralFormatToken()
    {
        double[] limits = new double[17];
        limits[0] = 0.95;
        limits[1] = 9.5;
        limits[2] = 99.5;
        limits[3] = 999.5;
        limits[4] = 9999.5;
        limits[5] = 99999.5;
        limits[6] = 999999.5;
        limits[7] = 9999999.5;
        limits[8] = 99999999.5;
        limits[9] = 999999999.5;
        limits[10] = 9999999999.5;
        limits[11] = 99999999999.5;
        limits[12] = 999999999999.5;
        limits[13] = 9999999999999.5;
        limits[14] = 99999999999999.5;
        limits[15] = 999999999999999.5;
        limits[16] = 9999999999999999.0;
        roundingLimits = limits;
    }
}
