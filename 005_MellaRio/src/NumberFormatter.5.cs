internal partial class NumberFormatter : FormatValueWriter
{
    /// <summary>
    /// Builds a number writer from up to two child writers. It records flags that FormatDouble
    /// checks and merges the children's Ids arrays, with the left child's entries first.
    /// </summary>
    internal NumberFormatter(FormatContext context, FormatValueWriter left, FormatValueWriter right)
        : base(context, "")
    {
        // Takes the decimal separator from the default NumberFormats.aeum() settings; Configure
        // can replace it later.
        ApplySettings(NumberFormats.aeum());
        this.leftChild = left;
        this.rightChild = right;
        hasLeft = (false);
        isConstant = (false);
        isNegativeOnly = (false);
        if (left != null)
        {
            hasLeft = true;
            // A child whose kind is Condition and whose INumericCheck call returns true makes
            // FormatDouble emit spec.anks() for any negative input.
            if (left.__nb17ef6d19c7a5b1ee83b907c() == ValueKind2.Condition)
            {
                if (((INumericCheck)left).__n5feceb66ffc86f38d952786c())
                {
                    isConstant = true;
                }
            }
            if (left.Ids() != null)
            {
                ids = left.Ids();
            }
        }
        if (right == null)
            return;
        // Set for a right child too, so hasLeft is true whenever either child is given.
        hasLeft = true;
        if (right.__nb17ef6d19c7a5b1ee83b907c() == ValueKind2.Condition)
        {
            if (((INumericCheck)right).__n5feceb66ffc86f38d952786c())
            {
                isNegativeOnly = true;
            }
        }
        if (right.Ids() != null)
        {
            if (ids == null)
            {
                ids = new int[right.Ids().Length];
                System.Array.Copy(right.Ids(), ids, ids.Length);
            }
            else
            {
                // Concatenates the two arrays. For example, left ids of length 2 and right ids of
                // length 3 give 5 entries, with the left ones first.
                int[] prms = new int[ids.Length + right.Ids().Length];

                System.Array.Copy(ids, prms, ids.Length);
                System.Array.Copy(right.Ids(), 0, prms, ids.Length, right.Ids().Length);
                ids = prms;
            }
        }
    }

    internal override int[] Ids()
    {
        return (ids);
    }

    protected override void __n5feceb66ffc86f38d952786c(char[] chars, int start, int length)
    {
    }

    /// <summary>
    /// The base writer runs first. Only when it leaves the result Unformatted does this writer
    /// handle Int32, Double and DateTime numerically. A DateTime is turned into a number by its own
    /// overload first, and every other type code falls back to the base three-argument overload.
    /// </summary>
    public override ResultWriter __n5feceb66ffc86f38d952786c(FormatSpec spec, System.TypeCode typeCode, object value)
    {
        ResultWriter res = (base.__n5feceb66ffc86f38d952786c(spec, typeCode, value));

        if (res.aetx() != ValueKind2.Unformatted)
            return (res);

        switch (typeCode)
        {
            case System.TypeCode.Int32:
                int val = ((int)value);

                FormatDouble(spec, val, res);
                return (res);

            case System.TypeCode.Double:
                FormatDouble(spec, (double)value, res);
                return (res);

            case System.TypeCode.DateTime:
                FormatDouble(spec, __n5feceb66ffc86f38d952786c((System.DateTime)value), res);
                return (res);
        }

        base.__n5feceb66ffc86f38d952786c((value), typeCode, res);
        return (res);
    }

    /// <summary>
    /// Strips the sign, then runs both children on the absolute value and works out the digit
    /// budget. It builds the digit text and assembles sign, left text, digits and right text into
    /// one buffer, shifting the children's recorded positions to match.
    /// </summary>
    private void FormatDouble(FormatSpec spec, double number, ResultWriter result)
    {
        bool neg = (default(bool));

        if (number < 0)
        {
            neg = (true);
            number = (-number);
        }
        else
            neg = (false);
        ResultWriter o1 = (null);
        ResultWriter o2 = (null);

        if (hasLeft)
        {
            // A negative number paired with a Condition child never gets digits; only spec.anks()
            // is written.
            if (neg && (isConstant || isNegativeOnly))
            {
                result.aetv(spec.anks());
                return;
            }
            if (leftChild != null)
            {
                o1 = (leftChild.__n5feceb66ffc86f38d952786c(spec, System.TypeCode.Double, number));
                // If either child's aetv() reports true, formatting stops with spec.anks().
                if (o1.aetv())
                {
                    result.aetv(spec.anks());
                    return;
                }
            }
            if (rightChild != null)
            {
                o2 = (rightChild.__n5feceb66ffc86f38d952786c(spec, System.TypeCode.Double, number));
                if (o2.aetv())
                {
                    result.aetv(spec.anks());
                    return;
                }
            }
        }

        int decimals;

        // The budget comes from spec.ankr(), which is passed the children's joined text (null when
        // there are no children) and the sign; otherwise the default nyl() is used.
        if (spec.ankr() != null)
        {
            System.Text.StringBuilder sb = (null);

            if (hasLeft)
            {
                sb = new System.Text.StringBuilder();
                if (o1 != null)
                    sb.Append(o1.aetv(0, false));
                if (o2 != null)
                    sb.Append(o2.aetv(0, false));
            }
            decimals = spec.ankr().__n5feceb66ffc86f38d952786c(sb == (null) ? (null) : sb.ToString(), neg);
        }
        else
            decimals = (NumberFormats.aeum().nyl());
        // A budget below 1 cannot hold any digit.
        if (decimals < 1)
        {
            result.aetv(spec.anks());
            return;
        }

        string s;

        // Zero skips FormatDigits and uses a fixed string.
        if (number != 0)
            s = FormatDigits(spec, number, decimals);
        else
            s = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
        // FormatDigits returns null when the value cannot be written within the budget.
        if (s == (null))
        {
            result.aetv(spec.anks());
            return;
        }

        char[] value = (s.ToCharArray());

        // With no children, the only addition is a leading '-'.
        if (!hasLeft)
        {
            if (neg)
            {
                char[] signed = new char[value.Length + 1];

                signed[0] = '-';
                System.Array.Copy(value, 0, signed, 1, value.Length);
                value = signed;
            }
            result.aetv(ValueKind2.Text, value);
            return;
        }

        // Sized exactly for sign, left text, digits and right text, which are copied in that order
        // below.
        char[] res = new char[(neg ? 1 : 0)
            + (o1 == null || o1.aety() == null ? 0 : o1.aety().Length)
            + value.Length
            + (o2 == null || o2.aety() == null ? 0 : o2.aety().Length)];
        int cnt = 0;
        int pos = 0;

        if (ids != null)
            result.aetv(ids);
        if (neg)
        {
            res[0] = '-';
            cnt = 1;
        }
        if (o1 != null)
        {
            if (o1.aeub() != null)
            {
                pos = (o1.aeub().Length);
                // A leading '-' moves every left-child position one place right. For example,
                // o1.aetu(0) = 2 becomes 3.
                if (cnt > 0)
                {
                    for (int i = 0; i < pos; i++)
                    {
                        result.aetv(i, o1.aetu(i) + cnt);
                    }
                }
                else if (pos != ids.Length)
                {
                    // Without a sign, o1's positions are copied into the start of ids when the
                    // lengths differ.
                    System.Array.Copy(o1.aeub(), ids, pos);
                }
            }

            char[] o1chars = (o1.aety());

            if (o1chars != null)
            {
                System.Array.Copy(o1chars, 0, res, cnt, o1chars.Length);
                cnt += o1chars.Length;
            }
        }
        System.Array.Copy(value, 0, res, cnt, value.Length);
        cnt += value.Length;
        // Right-child positions are stored after the left ones, from index pos, offset by where
        // the right text starts. For example, "-" + "ab" + "12.5" gives cnt = 7, so o2.aetu(0) = 0
        // becomes 7.
        if (o2 != null)
        {
            int cn = (o2.aeud());

            for (int i = 0; i < cn; i++)
            {
                result.aetv(pos, o2.aetu(i) + cnt);
                pos++;
            }

            char[] o2chars = (o2.aety());

            if (o2chars != null)
            {
                System.Array.Copy(o2chars, 0, res, cnt, o2chars.Length);
                cnt += o2chars.Length;
            }
        }
        result.aetv(ValueKind2.Text, res);
    }

    /// <summary>
    /// Returns digit text of at most precision characters, or null when the value cannot fit.
    /// Values of 9999.5 or more, or below 1, may switch to exponent form; values from 1 up to
    /// 9999.5 are always fixed-point.
    /// </summary>
    private string FormatDigits(FormatSpec spec, double number, int precision)
    {
        if (number == 0.0)
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
        if (number >= 9999.5)
        {
            if (precision < 5)
                return null;

            System.Text.StringBuilder digits = (new System.Text.StringBuilder(precision));
            int exponent = ((int)System.Math.Log10(number));

            // Exponent form. The budget shrinks by 6, or by 7 when the exponent exceeds 99, and
            // the number is scaled so precision+1 digits remain. For 123456789 at precision 8:
            // exponent 8, precision 2, 123456789/10^6 rounds to 123, giving "1.23" then the
            // exponent suffix with "+08".
            if (number >= roundingThresholds[precision])
            {
                precision -= exponent > 99 ? 7 : 6;
                if (precision <= 0)
                    number /= System.Math.Pow(10, exponent);
                else
                    number /= System.Math.Pow(10, exponent - precision);
                digits.Append((long)(number + 0.5));
                // Rounding can add a digit. For 99999999.7 at precision 8: exponent 7, scaled to
                // 999.999997, rounded to 1000 (4 digits > 3), so exponent becomes 8 and trimming
                // leaves "1".
                if (digits.Length > (precision > 0 ? precision + 1 : 1))
                    exponent++;
                TrimTrailingZeros(digits, 0);
                AppendExponent(digits, exponent);
                return (digits.ToString());
            }

            // Fixed form keeps precision-1 digits, leaving room for the separator. For 12345.678
            // at precision 8: scale 10^2, round to 1234568, insert after 5 digits, giving
            // "12345.68".
            if (precision > exponent + 2)
                number *= System.Math.Pow(10, precision - (exponent + 2));
            digits.Append((long)(number + 0.5));
            if (digits.Length > (precision >= exponent + 2 ? precision - 1 : precision))
                exponent++;
            TrimTrailingZeros(digits, exponent);
            if (digits.Length > exponent + 1)
                digits.Insert(exponent + 1, decimalSeparator);
            return (digits.ToString());
        }
        if (number < 1)
        {
            // exp is the decimal position of the first nonzero digit; for 0.00123 it is 3.
            int exp = -(int)(System.Math.Floor(System.Math.Log10(number)));

            if (exp < precision - 1)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder(precision);

                // Writes "0." plus leading zeros, then the value scaled to precision-2 digits. For
                // 0.00123 at precision 8: "0.00" then 1230, trimmed to "0.00123".
                if (precision < 5 || exp < 4 || precision == 6)
                {
                    AppendZeroPrefix(sb, exp);

                    int start = sb.Length;

                    sb.Append((long)(number * System.Math.Pow(10, precision - 2) + 0.5));
                    // A rounding carry gains one digit. For 0.0999999 at precision 5: "0.0" + 100
                    // has 3 digits > 2, so one prefix zero is dropped and trimming gives "0.1".
                    // For 0.99996 at precision 5, the "0." is dropped and 1000 trims to "1".
                    if (sb.Length - start > precision - 1 - exp)
                    {
                        if (exp <= 1)
                        {
                            sb.Remove(0, 2);
                            start = 0;
                        }
                        else
                        {
                            sb.Remove(start - 1, 1);
                            start -= 2;
                        }
                    }
                    TrimTrailingZeros(sb, start);
                    return (sb.ToString());
                }
                if (exp == 4)
                {
                    string rounded = ((long)(number * System.Math.Pow(10, precision - 2) + 0.5)).ToString();

                    if (rounded.Length > precision - 5)
                    {
                        AppendZeroPrefix(sb, 3);
                        sb.Append(rounded[0]);
                        return (sb.ToString());
                    }
                }
                // Small values that reach this point are scaled to an integer; the digit count
                // then decides between a zero-prefixed fixed form and exponent form with a
                // negative exponent.
                if (precision > 6)
                    number *= System.Math.Pow(10, precision + exp - 6);
                else
                    number *= System.Math.Pow(10, exp);
                sb.Append((long)(number + 0.5));

                bool shifted = (false);

                if (sb.Length > precision - 5)
                {
                    --exp;
                    shifted = (true);
                }
                TrimTrailingZeros(sb, 0);
                if (!shifted && sb.Length < precision - exp)
                {
                    string tail = sb.ToString();

                    sb.Length = 0;
                    AppendZeroPrefix(sb, exp);
                    sb.Append(tail);
                    return (sb.ToString());
                }
                AppendExponent(sb, -exp);
                return (sb.ToString());
            }

            // The first digit lies beyond the budget. Precisions below 5 get the same fixed string
            // as zero; larger ones get exponent form.
            if (precision < 5)
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);

            System.Text.StringBuilder mantissa = new System.Text.StringBuilder(precision);

            // As in the large-number case, 6 or 7 characters are reserved for the exponent part.
            // For 0.000001234 at precision 5: precision becomes -1 and the number is scaled by
            // 10^6 to 1, giving "1" then "-06".
            precision -= exp > 99 ? 7 : 6;
            if (precision <= 0)
                number *= System.Math.Pow(10, exp);
            else
                number *= System.Math.Pow(10, precision + exp);
            mantissa.Append((long)(number + 0.5));
            if (mantissa.Length > (precision > 0 ? precision + 1 : 1))
                --exp;
            TrimTrailingZeros(mantissa, 0);
            AppendExponent(mantissa, -exp);
            return (mantissa.ToString());
        }
        // For example, at precision 2, 123 ≥ 99.5 cannot fit and returns null.
        if (number >= roundingThresholds[precision])
            return null;

        int decimals;

        // decimals is the integer digit count minus one; below it is reused as the separator
        // position.
        if (number >= 1000)
            decimals = (3);
        else
        if (number >= 100)
            decimals = (2);
        else
        if (number >= 10)
            decimals = (1);
        else
            decimals = (0);

        if (precision > decimals + 2)
            number *= System.Math.Pow(10, precision - decimals - 2);

        System.Text.StringBuilder value = (new System.Text.StringBuilder(precision));

        value.Append((long)(number + 0.5));
        // A carry adds an integer digit. For 9.9996 at precision 5: scaled 9999.6 rounds to 10000,
        // so decimals becomes 1 and trimming leaves "10" with no separator.
        if (value.Length > (precision >= decimals + 2 ? precision - 1 : precision))
        {
            decimals++;
        }
        TrimTrailingZeros(value, decimals);
        if (value.Length > (decimals + 1))
        {
            value.Insert(decimals + 1, decimalSeparator);
        }
        return (value.ToString());
    }

    /// <summary>
    /// Drops trailing '0' characters but keeps every character up to and including minIndex. For
    /// example, "123000" with minIndex 2 becomes "123".
    /// </summary>
    private void TrimTrailingZeros(System.Text.StringBuilder sb, int minIndex)
    {
        int e = (sb.Length - 1);

        for (; ; )
        {
            if (e <= minIndex)
                break;
            if (sb[e] != '0')
            {
                break;
            }
            --e;
        }
        sb.Length = e + 1;
    }

    /// <summary>
    /// Writes "0", the separator, then count-1 zeros, so the next digit appended sits at decimal
    /// position count. For example, count 3 gives "0.00".
    /// </summary>
    private void AppendZeroPrefix(System.Text.StringBuilder sb, int count)
    {
        sb.Append('0');
        sb.Append(decimalSeparator);
        {
            int i = (1);

            for (; i < count; ++i)
            {
                sb.Append('0');
            }
        }
    }

    /// <summary>
    /// Puts the separator after the first digit only when there is more than one digit. It then
    /// appends the fixed suffix, a sign, and the exponent padded to at least two digits.
    /// </summary>
    private void AppendExponent(System.Text.StringBuilder sb, int exponent)
    {
        if (sb.Length > 1)
        {
            sb.Insert(1, decimalSeparator);
        }
        sb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        if (exponent < 0)
        {
            sb.Append('-');
            exponent = (-exponent);
        }
        else
        {
            sb.Append('+');
        }
        if (exponent < 10)
            sb.Append('0');
        sb.Append(exponent);
    }

    public override ValueKind2 __n5feceb66ffc86f38d952786c()
    {
        return ValueKind2.General;
    }

    private void ApplySettings(FormatDataSource source)
    {
        decimalSeparator = source.nyf().ajfm();
    }

    /// <summary>
    /// Replaces the separator chosen in the constructor.
    /// </summary>
    public override void Configure(FormatDataSource source)
    {
        ApplySettings(source);
    }

    static NumberFormatter()
    {
        // Indexed by precision. From index 1 on, each entry is 10^p - 0.5, the smallest value that
        // rounds to p+1 integer digits; index 0 is 0.95. The table covers precision 0 through 16.
        roundingThresholds = new double[] { 0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9999999.5, 99999999.5, 999999999.5, 9999999999.5, 99999999999.5, 999999999999.5, 9999999999999.5, 99999999999999.5, 999999999999999.5, 9999999999999999.5 };
    }
}
