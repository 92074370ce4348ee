/*
 * Formats a number into a given count of digit positions, choosing fixed or exponent notation, and
 * wraps the digits in optional prefix and suffix tokens. Format first defers to the base class and
 * fills in only a result left Unresolved, reducing Double, DateTime and Int32 values to a double
 * for FormatNumber. FormatNumber strips the sign, formats the affixes against the magnitude, gets
 * a digit budget, calls FormatDigits and assembles minus sign, prefix, digits and suffix, shifting
 * the affix index positions to match. The decimal separator is read from the culture at
 * construction and again on each Configure call.
 */
using System;
using System.Text;

internal class NumberFormatter : AsciiText
{
    private AsciiText prefix;

    private AsciiText suffix;

    /// <summary>
    /// True when the prefix is a Condition token with a condition set; a negative value then gives
    /// the error text.
    /// </summary>
    private bool prefixConditional;

    private bool suffixConditional;

    /// <summary>
    /// True when either affix exists; it gates all affix handling in FormatNumber.
    /// </summary>
    private bool hasAffix;

    /// <summary>
    /// Prefix index positions followed by suffix ones, as merged in the constructor.
    /// </summary>
    private int[] indices;

    /// <summary>
    /// Placed between integer and fraction digits by every helper below; refreshed by ApplyCulture.
    /// </summary>
    private string decimalSeparator;

    internal override int[] Indices
    {
        get
        {
            return indices;
        }
    }

    internal NumberFormatter(FormatContext context, AsciiText left, AsciiText right)
        : base(context, "")
    {
        ApplyCulture(ExpressionUtil.GetCulture());
        prefix = left;
        suffix = right;
        hasAffix = false;
        prefixConditional = false;
        suffixConditional = false;
        if (left != null)
        {
            hasAffix = true;
            if (left.Kind == TokenKind.Condition && ((ConditionNode)(object)left).HasCondition)
            {
                prefixConditional = true;
            }
            if (left.Indices != null)
            {
                indices = left.Indices;
            }
        }
        if (right != null)
        {
            hasAffix = true;
            if (right.Kind == TokenKind.Condition && ((ConditionNode)(object)right).HasCondition)
            {
                suffixConditional = true;
            }
            // Suffix indices go after any prefix ones, either copied into a fresh array or into
            // one of combined length with the prefix entries first, e.g. [2] and [0,3] give
            // [2,0,3].
            if (right.Indices != null)
            {
                if (indices == null)
                {
                    indices = new int[right.Indices.Length];
                    System.Array.Copy(right.Indices, indices, indices.Length);
                }
                else
                {
                    int[] array = new int[indices.Length + right.Indices.Length];
                    System.Array.Copy(indices, array, indices.Length);
                    System.Array.Copy(right.Indices, 0, array, indices.Length, right.Indices.Length);
                    indices = array;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing; the output is built in FormatNumber rather than from parsed text.
    /// </summary>
    protected override void Parse(char[] text, int start, int length)
    {
    }

    public override FormatResult Format(DateArguments args, TypeCode typeCode, object value)
    {
        FormatResult result = base.Format(args, typeCode, value);
        // Only a result the base left Unresolved is filled in here; any other result is returned
        // unchanged.
        if (result.GetKind() == TokenKind.Unresolved)
        {
            switch (typeCode)
            {
                case TypeCode.Double:
                    FormatNumber(args, (double)value, result);
                    return result;
                case TypeCode.DateTime:
                    // A date is turned into a number by ToSerialNumber and then formatted like any
                    // double.
                    FormatNumber(args, ToSerialNumber((DateTime)value), result);
                    return result;
                case TypeCode.Int32:
                    {
                        int num = (int)value;
                        FormatNumber(args, num, result);
                        return result;
                    }
                default:
                    // Other type codes are handed to the base class's FormatOther.
                    base.FormatOther(value, typeCode, result);
                    return result;
            }
        }
        return result;
    }

    private void FormatNumber(DateArguments args, double value, FormatResult result)
    {
        bool flag = false;
        // The magnitude is formatted and the minus sign is put back in front later; flag marks a
        // negative input.
        if (value < 0.0)
        {
            flag = true;
            value = 0.0 - value;
        }
        FormatResult prefixResult = null;
        FormatResult suffixResult = null;
        if (hasAffix)
        {
            // A negative value with a conditional affix is refused with the error text instead of
            // being formatted.
            if (flag && (prefixConditional || suffixConditional))
            {
                result.SetError(args.GetErrorText());
                return;
            }
            if (prefix != null)
            {
                // Affixes are formatted against the magnitude, so they never see the sign; an
                // invalid affix result aborts with the error text.
                prefixResult = prefix.Format(args, TypeCode.Double, value);
                if (prefixResult.IsInvalid())
                {
                    result.SetError(args.GetErrorText());
                    return;
                }
            }
            if (suffix != null)
            {
                suffixResult = suffix.Format(args, TypeCode.Double, value);
                if (suffixResult.IsInvalid())
                {
                    result.SetError(args.GetErrorText());
                    return;
                }
            }
        }
        int num;
        // Without a width provider, the culture's maximum digit count is the budget. Otherwise the
        // provider gets the joined prefix and suffix text (null when there are no affixes) and the
        // sign, and returns the digits left.
        if (args.GetWidthProvider() == null)
        {
            num = ExpressionUtil.GetCulture().GetMaxDigits();
        }
        else
        {
            StringBuilder affixText = null;
            if (hasAffix)
            {
                affixText = new StringBuilder();
                if (prefixResult != null)
                {
                    affixText.Append(prefixResult.GetText(0, false));
                }
                if (suffixResult != null)
                {
                    affixText.Append(suffixResult.GetText(0, false));
                }
            }
            num = args.GetWidthProvider().GetAvailableDigits(affixText == null ? null : affixText.ToString(), flag);
        }
        // A budget below one digit cannot hold any number, so it gives the error text.
        if (num >= 1)
        {
            string text = null;
            // Zero skips FormatDigits and takes a fixed text; a null from FormatDigits means the
            // value cannot fit the width.
            text = ((!(value == 0.0)) ? FormatDigits(args, value, num) : "0.0");
            if (text == null)
            {
                result.SetError(args.GetErrorText());
                return;
            }
            char[] array = text.ToCharArray();
            if (hasAffix)
            {
                int sign = flag ? 1 : 0;
                int prefixLength = (prefixResult == null || prefixResult.GetChars() == null) ? 0 : prefixResult.GetChars().Length;
                int suffixLength = (suffixResult == null || suffixResult.GetChars() == null) ? 0 : suffixResult.GetChars().Length;
                // The buffer is sized exactly for sign, prefix, digits and suffix in that order;
                // num2 tracks the next free position.
                char[] array2 = new char[sign + prefixLength + array.Length + suffixLength];
                if (indices != null)
                {
                    result.SetIndices(indices);
                }
                int num2 = 0;
                if (flag)
                {
                    array2[0] = '-';
                    num2 = 1;
                }
                int num3 = 0;
                if (prefixResult != null)
                {
                    if (prefixResult.GetIndices() != null)
                    {
                        num3 = prefixResult.GetIndices().Length;
                        // With a leading minus, each prefix index moves right by one position.
                        if (num2 > 0)
                        {
                            for (int i = 0; i < num3; i++)
                            {
                                result.SetIndex(i, prefixResult.GetIndex(i) + num2);
                            }
                        }
                        else if (num3 != indices.Length)
                        {
                            System.Array.Copy(prefixResult.GetIndices(), indices, num3);
                        }
                    }
                    char[] array3 = prefixResult.GetChars();
                    if (array3 != null)
                    {
                        System.Array.Copy(array3, 0, array2, num2, array3.Length);
                        num2 += array3.Length;
                    }
                }
                System.Array.Copy(array, 0, array2, num2, array.Length);
                num2 += array.Length;
                if (suffixResult != null)
                {
                    // Suffix indices are stored after the prefix ones and offset by where the
                    // suffix starts: with a minus, a two-character prefix and digits "12.5",
                    // suffix index 0 becomes 7.
                    int num5 = suffixResult.GetIndexCount();
                    for (int j = 0; j < num5; j++)
                    {
                        result.SetIndex(num3, suffixResult.GetIndex(j) + num2);
                        num3++;
                    }
                    char[] array5 = suffixResult.GetChars();
                    if (array5 != null)
                    {
                        System.Array.Copy(array5, 0, array2, num2, array5.Length);
                        num2 += array5.Length;
                    }
                }
                array = array2;
            }
            else if (flag)
            {
                // With no affixes, only the minus sign is put before the digits.
                char[] array4 = new char[array.Length + 1];
                array4[0] = '-';
                System.Array.Copy(array, 0, array4, 1, array.Length);
                array = array4;
            }
            result.SetValue(TokenKind.Formatted, array);
        }
        else
        {
            result.SetError(args.GetErrorText());
        }
    }

    /// <summary>
    /// For w from 1 to 15, entry w is 10^w minus 0.5, the smallest value that rounds to more than w
    /// integer digits; e.g. 9999.5 at index 4 rounds to 10000. FormatDigits indexes it by width.
    /// </summary>
    private static double[] roundingLimits = new double[17]
    {
    0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9999999.5, 99999999.5, 999999999.5,
    9999999999.5, 99999999999.5, 999999999999.5, 9999999999999.5, 99999999999999.5, 999999999999999.5, 1E+16
    };

    /// <summary>
    /// Renders a positive value within the given width, or returns null when that is impossible.
    /// There are three ranges: at least 9999.5, from 1 up to that, and below 1. Each scales the
    /// value so that rounding to a long gives exactly the digits to keep, then trims trailing zeros
    /// and adds a separator or an exponent.
    /// </summary>
    private string FormatDigits(DateArguments args, double value, int width)
    {
        if (value == 0.0)
        {
            return "0.00E+00";
        }
        // This range holds values that round to five or more integer digits; below width 5 there
        // is no room for them.
        if (value >= 9999.5)
        {
            if (width < 5)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder(width);
            // num is the power of ten of the leading digit, e.g. 4 for 12345.6.
            int num = (int)Math.Log10(value);
            // The integer part needs more than width digits, so exponent form is used: width is
            // cut by 6 (7 when num is 100 or more), and what remains is the count of fraction
            // digits. E.g. 123456789 at width 8 keeps 2, so 123 becomes 1.23 with exponent 8.
            if (value >= roundingLimits[width])
            {
                width -= ((num >= 100) ? 7 : 6);
                if (width > 0)
                {
                    value /= Math.Pow(10.0, num - width);
                }
                else
                {
                    value /= Math.Pow(10.0, num);
                }
                sb.Append((long)(value + 0.5));
                // One digit more than expected means rounding carried (9.99 to 10.0), so the
                // exponent grows; the extra digit is a zero that TrimZeros removes.
                if (sb.Length > ((width > 0) ? (width + 1) : 1))
                {
                    num++;
                }
                TrimZeros(sb, 0);
                AppendExponent(sb, num);
                return sb.ToString();
            }
            // In fixed form the value is scaled so that width minus 1 digits remain, one position
            // going to the separator; e.g. 12345.678 at width 8 becomes 1234568, then 12345.68.
            if (width > num + 2)
            {
                value *= Math.Pow(10.0, width - (num + 2));
            }
            sb.Append((long)(value + 0.5));
            if (sb.Length > ((width >= num + 2) ? (width - 1) : width))
            {
                num++;
            }
            // Trailing fraction zeros are dropped but the num + 1 integer digits stay; the
            // separator is inserted only if a fraction remains.
            TrimZeros(sb, num);
            if (sb.Length > num + 1)
            {
                sb.Insert(num + 1, decimalSeparator);
            }
            return sb.ToString();
        }
        // This range covers values from 1 up to 9999.5; it returns null if the integer part alone
        // exceeds the width.
        if (!(value < 1.0))
        {
            if (value >= roundingLimits[width])
            {
                return null;
            }
            int num;
            // num counts integer digits minus one, matching the Log10 result used above.
            if (value >= 1000.0)
            {
                num = 3;
            }
            else if (value >= 100.0)
            {
                num = 2;
            }
            else if (value >= 10.0)
            {
                num = 1;
            }
            else
            {
                num = 0;
            }
            if (width > (num + 2))
            {
                value *= Math.Pow(10.0, width - num - 2);
            }
            StringBuilder stringBuilder2 = new StringBuilder(width);
            stringBuilder2.Append((long)(value + 0.5));
            // A carry adds an integer digit: e.g. 9.9996 at width 5 rounds to 10000, num becomes
            // 1, and trimming leaves 10.
            if (stringBuilder2.Length > ((width >= num + 2) ? (width - 1) : width))
            {
                num++;
            }
            TrimZeros(stringBuilder2, num);
            if (stringBuilder2.Length > num + 1)
            {
                stringBuilder2.Insert(num + 1, decimalSeparator);
            }
            return stringBuilder2.ToString();
        }
        {
            // Below 1, num is the position of the first significant digit after the separator,
            // e.g. 3 for 0.00123.
            int num = -(int)Math.Floor(Math.Log10(value));
            // There is room for the leading zeros; otherwise the exponent form at the end is used.
            if (num < width - 1)
            {
                StringBuilder sb = new StringBuilder(width);
                // Plain fixed form writes a zero, the separator and num minus 1 zeros, then the
                // rounded digits; e.g. 0.00123 at width 8 gives 0.00 plus 1230, trimmed to
                // 0.00123.
                if (width < 5 || num < 4 || width == 6)
                {
                    AppendLeadingZeros(sb, num);
                    int num2 = sb.Length;
                    sb.Append((long)(value * Math.Pow(10.0, width - 2) + 0.5));
                    // When rounding carried into one more digit, one leading zero is removed
                    // (0.0999 at width 4 goes from 0.010 to 0.10); for num 1 the zero and
                    // separator are removed, so 0.99999 at width 5 ends as 1.
                    if (sb.Length - num2 > width - 1 - num)
                    {
                        if (num > 1)
                        {
                            sb.Remove(num2 - 1, 1);
                            num2 -= 2;
                        }
                        else
                        {
                            sb.Remove(0, 2);
                            num2 = 0;
                        }
                    }
                    // Trimming stops at num2, so the leading zeros and the separator survive.
                    TrimZeros(sb, num2);
                    return sb.ToString();
                }
                // With four leading zeros and more rounded digits than width minus 5, only the
                // first significant digit is kept after three zeros.
                if (num == 4)
                {
                    string text = ((long)(value * Math.Pow(10.0, width - 2) + 0.5)).ToString();
                    if (text.Length > width - 5)
                    {
                        AppendLeadingZeros(sb, 3);
                        sb.Append(text[0]);
                        return sb.ToString();
                    }
                }
                // Otherwise the value is scaled to width minus 5 significant digits (for widths
                // above 6); a longer result means a carry, which lowers num and forces exponent
                // form. E.g. at width 10, 0.000012345 gives 12345, too long for fixed form, so it
                // becomes 1.2345 with exponent -5, while 0.000011 trims to 11 and stays fixed as
                // 0.000011.
                if (width > 6)
                {
                    value *= Math.Pow(10.0, width + num - 6);
                }
                else
                {
                    value *= Math.Pow(10.0, num);
                }
                sb.Append((long)(value + 0.5));
                bool flag = false;
                if (sb.Length > width - 5)
                {
                    num--;
                    flag = true;
                }
                TrimZeros(sb, 0);
                if (flag || sb.Length >= width - num)
                {
                    AppendExponent(sb, 0 - num);
                }
                else
                {
                    string text2 = sb.ToString();
                    sb.Length = 0;
                    AppendLeadingZeros(sb, num);
                    sb.Append(text2);
                }
                return sb.ToString();
            }
            // The value is too small for fixed form: widths below 5 give the fixed zero text, and
            // others use exponent form with a negative exponent, built like the large-value case.
            // E.g. 1.5e-12 at width 8 keeps 2 fraction digits, so 150 trims to 15 and becomes 1.5
            // with exponent -12.
            if (width < 5)
            {
                return "0.00E+00";
            }
            StringBuilder stringBuilder3 = new StringBuilder(width);
            width -= ((num >= 100) ? 7 : 6);
            if (width > 0)
            {
                value *= Math.Pow(10.0, width + num);
            }
            else
            {
                value *= Math.Pow(10.0, num);
            }
            stringBuilder3.Append((long)(value + 0.5));
            if (stringBuilder3.Length > ((width > 0) ? (width + 1) : 1))
            {
                num--;
            }
            TrimZeros(stringBuilder3, 0);
            AppendExponent(stringBuilder3, 0 - num);
            return stringBuilder3.ToString();
        }
    }

    /// <summary>
    /// Drops trailing '0' characters but never the one at index start or any before it; e.g.
    /// "1.2300" with start 0 becomes "1.23".
    /// </summary>
    private void TrimZeros(StringBuilder builder, int start)
    {
        int num = builder.Length - 1;
        while (num > start && builder[num] == '0')
        {
            num--;
        }
        builder.Length = num + 1;
    }

    /// <summary>
    /// Writes a zero, the separator and count minus 1 more zeros; e.g. count 3 gives 0.00 ahead of
    /// the first significant digit of 0.001.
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

    private void AppendExponent(StringBuilder builder, int exponent)
    {
        // The separator goes after the first digit only when more digits follow, so a lone
        // mantissa 1 stays 1.
        if (builder.Length > 1)
        {
            builder.Insert(1, decimalSeparator);
        }
        builder.Append("0.0");
        if (exponent < 0)
        {
            builder.Append('-');
            exponent = 0 - exponent;
        }
        else
        {
            builder.Append('+');
        }
        // The exponent is padded to at least two digits: 5 gives 05, while 123 stays 123.
        if (exponent < 10)
        {
            builder.Append('0');
        }
        builder.Append(exponent);
    }

    public override TokenKind ResultKind
    {
        get
        {
            return TokenKind.General;
        }
    }

    /// <summary>
    /// Caches the culture's decimal separator used by FormatDigits and its helpers.
    /// </summary>
    private void ApplyCulture(CultureSettings culture)
    {
        decimalSeparator = culture.GetNumberFormat().GetDecimalSeparator();
    }

    /// <summary>
    /// Re-reads the separator so that later output follows the new culture; the digit budget in
    /// FormatNumber reads the culture anew on each call.
    /// </summary>
    public override void Configure(CultureSettings culture)
    {
        ApplyCulture(culture);
    }
}
