/*
 * Formats a numeric value as text, with digits from the section itself and optional text from two
 * child format nodes placed before and after them. Format calls the base first and, only when the
 * result kind is Number, turns Int32, Double and DateTime values into a double for FormatNumber;
 * other type codes go back to the base. FormatNumber strips the sign, formats the child nodes,
 * asks the context (or ApplicationInfo) for a digit budget, gets the digits from
 * FormatSignificant, and joins minus sign, leading text, digits and trailing text while shifting
 * the child index positions. FormatSignificant picks fixed or exponential notation from the
 * magnitude and the budget, using RoundingThresholds and the decimal separator loaded in the
 * constructor or by Configure.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class NumberFormatSection : FormatNode
{
    /// <summary>
    /// Seventeen entries, indexed by the digit budget; entries 1 to 15 are 10^i minus 0.5, the
    /// smallest value that rounds to i+1 integer digits.
    /// </summary>
    private static readonly double[] RoundingThresholds;

    private FormatNode positiveNode;

    private FormatNode negativeNode;

    private char decimalSeparator;

    private bool hasLeadingText;

    private bool hasTrailingText;

    private bool hasSign;

    /// <summary>
    /// hasSign is set when either child exists, and the DateTime check on positiveNode or
    /// negativeNode sets hasLeadingText or hasTrailingText. Indexes gets positiveNode's array by
    /// reference, a copy of negativeNode's when only that exists, or both joined with
    /// positiveNode's first; for example [0,2] and [1] give [0,2,1], the order in which
    /// FormatNumber fills the slots.
    /// </summary>
    internal NumberFormatSection(FormatContext A_0, FormatNode A_1, FormatNode A_2) : base(A_0, "")
    {
        LoadDecimalSeparator(ApplicationInfo.xro());
        positiveNode = A_1;
        negativeNode = A_2;
        hasSign = false;
        hasLeadingText = false;
        hasTrailingText = false;
        if (A_1 != null)
        {
            hasSign = true;
            if (A_1.Kind == ValueKind3.DateTime && ((DateFormatBase)(object)A_1).__n5feceb66ffc86f38d952786c())
            {
                hasLeadingText = true;
            }
            if (A_1.Indexes != null)
            {
                Indexes = A_1.Indexes;
            }
        }
        if (A_2 == null)
        {
            return;
        }
        hasSign = true;
        if (A_2.Kind == ValueKind3.DateTime && ((DateFormatBase)(object)A_2).__n5feceb66ffc86f38d952786c())
        {
            hasTrailingText = true;
        }
        if (A_2.Indexes == null)
        {
            return;
        }
        if (Indexes == null)
        {
            Indexes = new int[A_2.Indexes.Length];
            Array.Copy(A_2.Indexes, Indexes, Indexes.Length);
            return;
        }
        int[] key = new int[Indexes.Length + A_2.Indexes.Length];
        Array.Copy(Indexes, key, Indexes.Length);
        Array.Copy(A_2.Indexes, 0, key, Indexes.Length, A_2.Indexes.Length);
        Indexes = key;
    }

    internal override int[] Indexes { get; }

    /// <summary>
    /// Does nothing; this section produces its output in Format instead.
    /// </summary>
    protected override void Evaluate(char[] A_0, int A_1, int A_2)
    {
    }

    public override CellValueSink Format(FormatContext A_0, TypeCode A_1, object A_2)
    {
        CellValueSink result = base.Format(A_0, A_1, A_2);
        if (result.arup() != ValueKind3.Number)
        {
            return result;
        }
        switch (A_1)
        {
            case TypeCode.Int32:
                {
                    // The int converts to double implicitly when passed to FormatNumber.
                    int angle = (int)A_2;
                    FormatNumber(A_0, angle, result);
                    return result;
                }
            case TypeCode.Double:
                FormatNumber(A_0, (double)A_2, result);
                return result;
            case TypeCode.DateTime:
                FormatNumber(A_0, __n5feceb66ffc86f38d952786c((DateTime)A_2), result);
                return result;
            default:
                base.__n5feceb66ffc86f38d952786c(A_2, A_1, result);
                return result;
        }
    }

    /// <summary>
    /// A_1 is made non-negative up front and the sign is kept in flag, so FormatSignificant only
    /// ever sees values of zero or more.
    /// </summary>
    private void FormatNumber(FormatContext A_0, double A_1, CellValueSink A_2)
    {
        bool flag = false;
        if (A_1 < 0.0)
        {
            A_1 = -A_1;
            flag = true;
        }
        CellValueSink prefix = null;
        CellValueSink suffix = null;
        if (hasSign)
        {
            // A negative value cannot be shown when either child is a date format that passed the
            // constructor's check, so the fallback from A_0.fcq() is written instead.
            if (flag && (hasLeadingText || hasTrailingText))
            {
                A_2.arun(A_0.fcq());
                return;
            }
            if (positiveNode != null)
            {
                prefix = positiveNode.Format(A_0, TypeCode.Double, A_1);
                if (prefix.arun())
                {
                    A_2.arun(A_0.fcq());
                    return;
                }
            }
            if (negativeNode != null)
            {
                suffix = negativeNode.Format(A_0, TypeCode.Double, A_1);
                if (suffix.arun())
                {
                    A_2.arun(A_0.fcq());
                    return;
                }
            }
        }
        // num is the digit budget; the context's answer depends on the joined child text and on
        // whether the value is negative.
        int num;
        if (A_0.fcp() == null)
        {
            num = ApplicationInfo.xro().aaxk();
        }
        else
        {
            StringBuilder stringBuilder = null;
            if (hasSign)
            {
                stringBuilder = new StringBuilder();
                if (prefix != null)
                {
                    stringBuilder.Append(prefix.arun(0, false));
                }
                if (suffix != null)
                {
                    stringBuilder.Append(suffix.arun(0, false));
                }
            }
            num = A_0.fcp().__n5feceb66ffc86f38d952786c(stringBuilder == null ? null : stringBuilder.ToString(), flag);
        }
        // A budget below 1 leaves no room for any digit, so no digits are built.
        if (num < 1)
        {
            A_2.method_3(A_0.fcq());
            return;
        }
        string constant;
        if (A_1 == 0.0)
        {
            constant = BordersCollectionArrayWrapper.b("", 7);
        }
        else
        {
            // A null result means the value cannot fit the budget and leads to the same fallback
            // as the child failures above.
            constant = FormatSignificant(A_0, A_1, num);
            if (constant == null)
            {
                A_2.arun(A_0.fcq());
                return;
            }
        }
        char[] array = constant.ToCharArray();
        if (hasSign)
        {
            int signLength = flag ? 1 : 0;
            int prefixLength = (prefix == null || prefix.aruq() == null) ? 0 : prefix.aruq().Length;
            int suffixLength = (suffix == null || suffix.aruq() == null) ? 0 : suffix.aruq().Length;
            // The output buffer holds, in order, an optional minus, positiveNode's text, the
            // digits and negativeNode's text.
            char[] array2 = new char[signLength + prefixLength + array.Length + suffixLength];
            if (Indexes != null)
            {
                A_2.arun(Indexes);
            }
            int num2 = 0;
            if (flag)
            {
                array2[0] = '-';
                num2 = 1;
            }
            int num3 = 0;
            if (prefix != null)
            {
                if (prefix.arut() != null)
                {
                    num3 = prefix.arut().Length;
                    if (num2 > 0)
                    {
                        // With a leading minus every index from positiveNode's output moves one
                        // place right.
                        for (int i = 0; i < num3; i++)
                        {
                            A_2.arun(i, prefix.arum(i) + num2);
                        }
                    }
                    else if (num3 != Indexes.Length)
                    {
                        Array.Copy(prefix.arut(), Indexes, num3);
                    }
                }
                char[] array3 = prefix.aruq();
                if (array3 != null)
                {
                    Array.Copy(array3, 0, array2, num2, array3.Length);
                    num2 += array3.Length;
                }
            }
            Array.Copy(array, 0, array2, num2, array.Length);
            num2 += array.Length;
            if (suffix != null)
            {
                // Each index at position j in negativeNode's output is moved to j plus the length
                // of everything before it and written into the slots after positiveNode's, which
                // num3 counts.
                int num4 = suffix.aruv();
                for (int j = 0; j < num4; j++)
                {
                    A_2.arun(num3, suffix.arum(j) + num2);
                    num3++;
                }
                char[] array4 = suffix.aruq();
                if (array4 != null)
                {
                    Array.Copy(array4, 0, array2, num2, array4.Length);
                    num2 += array4.Length;
                }
            }
            array = array2;
        }
        else if (flag)
        {
            char[] array5 = new char[array.Length + 1];
            array5[0] = '-';
            Array.Copy(array, 0, array5, 1, array.Length);
            array = array5;
        }
        A_2.arun(ValueKind3.Text, array);
    }

    private string FormatSignificant(FormatContext A_0, double A_1, int A_2)
    {
        if (A_1 == 0.0)
        {
            return BordersCollectionArrayWrapper.b("", 8);
        }
        // Values of 9999.5 and up would round to at least five integer digits; with a budget under
        // 5 they cannot be shown at all.
        if (A_1 >= 9999.5)
        {
            if (A_2 < 5)
            {
                return null;
            }
            StringBuilder stringBuilder = new StringBuilder(A_2);
            int num = (int)Math.Log10(A_1);
            // Exponential form: the budget shrinks by 6, or by 7 for a three-digit exponent, and
            // what remains is the number of digits kept after the first. For 1.23456789e12 with
            // budget 11, num is 12, the budget becomes 5, the value is divided by 10^7 to
            // 123456.789, and it rounds to 123457, giving 1.23457 plus the exponent part with +12.
            if (A_1 >= RoundingThresholds[A_2])
            {
                A_2 -= ((num > 99) ? 7 : 6);
                if (A_2 > 0)
                {
                    A_1 /= Math.Pow(10.0, (double)(num - A_2));
                }
                else
                {
                    A_1 /= Math.Pow(10.0, (double)num);
                }
                stringBuilder.Append((long)(A_1 + 0.5));
                // One digit too many means rounding carried into a new power of ten; for
                // 9.9999999e12 and budget 11 the digits become 1000000, so the exponent rises to
                // 13 and trimming leaves just 1.
                if (stringBuilder.Length > ((A_2 > 0) ? (A_2 + 1) : 1))
                {
                    num++;
                }
                TrimTrailingZeros(stringBuilder, 0);
                AppendExponent(stringBuilder, num);
                return stringBuilder.ToString();
            }
            // Fixed form: the value is scaled so the rounded integer holds about budget minus one
            // digits. For 12345.678 with budget 11, num is 4, scaling by 10^5 gives 1234567800,
            // trimming leaves 12345678, and the separator goes in after 5 digits, giving
            // 12345.678.
            if (A_2 > num + 2)
            {
                A_1 *= Math.Pow(10.0, (double)(A_2 - (num + 2)));
            }
            stringBuilder.Append((long)(A_1 + 0.5));
            if (stringBuilder.Length > ((A_2 >= num + 2) ? (A_2 - 1) : A_2))
            {
                num++;
            }
            TrimTrailingZeros(stringBuilder, num);
            if (stringBuilder.Length > num + 1)
            {
                stringBuilder.Insert(num + 1, decimalSeparator);
            }
            return stringBuilder.ToString();
        }
        if (A_1 < 1.0)
        {
            // num is the position of the first significant decimal place, for example 3 for
            // 0.00123.
            int num = -(int)Math.Floor(Math.Log10(A_1));
            // When the leading zeros would use up almost the whole budget, exponential form is
            // used, with small budgets giving the zero-value string instead.
            if (num >= A_2 - 1)
            {
                if (A_2 < 5)
                {
                    return BordersCollectionArrayWrapper.b("", 8);
                }
                StringBuilder stringBuilder3 = new StringBuilder(A_2);
                A_2 -= ((num > 99) ? 7 : 6);
                if (A_2 > 0)
                {
                    A_1 *= Math.Pow(10.0, (double)(A_2 + num));
                }
                else
                {
                    A_1 *= Math.Pow(10.0, (double)num);
                }
                stringBuilder3.Append((long)(A_1 + 0.5));
                if (stringBuilder3.Length > ((A_2 > 0) ? (A_2 + 1) : 1))
                {
                    // A carry here means the value rounded up to the next power of ten, so the
                    // negative exponent shrinks by one.
                    num--;
                }
                TrimTrailingZeros(stringBuilder3, 0);
                AppendExponent(stringBuilder3, -num);
                return stringBuilder3.ToString();
            }
            StringBuilder stringBuilder2 = new StringBuilder(A_2);
            // Fixed form with leading zeros: for 0.00123 and budget 11 the prefix is 0.00, the
            // digits 1230000 are appended, and trimming gives 0.00123.
            if (A_2 < 5 || num < 4 || A_2 == 6)
            {
                AppendLeadingZeros(stringBuilder2, num);
                int capacity = stringBuilder2.Length;
                stringBuilder2.Append((long)(A_1 * Math.Pow(10.0, (double)(A_2 - 2)) + 0.5));
                // Too many digits means rounding carried into the previous decimal place. For
                // 0.99999999999 (num 1) the leading 0 and separator are dropped, leaving 1; for
                // deeper values one leading zero is removed instead, so 0.0999999999999 becomes
                // 0.1.
                if (stringBuilder2.Length - capacity > A_2 - 1 - num)
                {
                    if (num <= 1)
                    {
                        stringBuilder2.Remove(0, 2);
                        capacity = 0;
                    }
                    else
                    {
                        stringBuilder2.Remove(capacity - 1, 1);
                        capacity -= 2;
                    }
                }
                TrimTrailingZeros(stringBuilder2, capacity);
                return stringBuilder2.ToString();
            }
            // At exactly four leading zeros a carry makes the value 0.001, so the prefix from
            // AppendLeadingZeros is followed only by the first digit, 1.
            if (num == 4)
            {
                long num2 = (long)(A_1 * Math.Pow(10.0, (double)(A_2 - 2)) + 0.5);
                string text = num2.ToString();
                if (text.Length > A_2 - 5)
                {
                    AppendLeadingZeros(stringBuilder2, 3);
                    stringBuilder2.Append(text[0]);
                    return stringBuilder2.ToString();
                }
            }
            if (A_2 > 6)
            {
                A_1 *= Math.Pow(10.0, (double)(A_2 + num - 6));
            }
            else
            {
                A_1 *= Math.Pow(10.0, (double)num);
            }
            stringBuilder2.Append((long)(A_1 + 0.5));
            bool flag = false;
            if (stringBuilder2.Length > A_2 - 5)
            {
                num--;
                flag = true;
            }
            TrimTrailingZeros(stringBuilder2, 0);
            // Without a carry, fixed form is kept if the leading zeros and digits fit the budget;
            // for 0.000123456789 and budget 11 this gives 0.000123457. Otherwise the digits become
            // exponential form with a negative exponent.
            if (!flag && stringBuilder2.Length < A_2 - num)
            {
                string text2 = stringBuilder2.ToString();
                stringBuilder2.Length = 0;
                AppendLeadingZeros(stringBuilder2, num);
                stringBuilder2.Append(text2);
                return stringBuilder2.ToString();
            }
            AppendExponent(stringBuilder2, -num);
            return stringBuilder2.ToString();
        }
        // From 1 to 9999.5, a value that rounds to more integer digits than the budget allows
        // cannot be shown.
        if (A_1 >= RoundingThresholds[A_2])
        {
            return null;
        }
        int num4;
        // num4 is the number of integer digits minus one and marks where the separator goes.
        if (A_1 >= 1000.0)
        {
            num4 = 3;
        }
        else if (A_1 >= 100.0)
        {
            num4 = 2;
        }
        else if (A_1 >= 10.0)
        {
            num4 = 1;
        }
        else
        {
            num4 = 0;
        }
        // For 3.14159265 with budget 5, num4 is 0, scaling by 10^3 and rounding gives 3142, and
        // the separator goes in after the first digit, giving 3.142.
        if (A_2 > num4 + 2)
        {
            A_1 *= Math.Pow(10.0, (double)(A_2 - num4 - 2));
        }
        StringBuilder stringBuilder4 = new StringBuilder(A_2);
        stringBuilder4.Append((long)(A_1 + 0.5));
        if (stringBuilder4.Length > ((A_2 >= num4 + 2) ? (A_2 - 1) : A_2))
        {
            num4++;
        }
        TrimTrailingZeros(stringBuilder4, num4);
        if (stringBuilder4.Length > num4 + 1)
        {
            stringBuilder4.Insert(num4 + 1, decimalSeparator);
        }
        return stringBuilder4.ToString();
    }

    /// <summary>
    /// Drops '0' characters from the end but never at index A_1 or before it, so integer digits
    /// survive; trimming 123400 with A_1 of 0 leaves 1234.
    /// </summary>
    private void TrimTrailingZeros(StringBuilder A_0, int A_1)
    {
        int num = A_0.Length - 1;
        while (num > A_1 && A_0[num] == '0')
        {
            num--;
        }
        A_0.Length = num + 1;
    }

    /// <summary>
    /// Writes 0, the separator and A_1 minus one zeros, so the next digit lands in decimal place
    /// A_1; an A_1 of 3 gives 0.00.
    /// </summary>
    private void AppendLeadingZeros(StringBuilder A_0, int A_1)
    {
        A_0.Append('0');
        A_0.Append(decimalSeparator);
        for (int i = 1; i < A_1; i++)
        {
            A_0.Append('0');
        }
    }

    /// <summary>
    /// The separator follows the first digit only when there are more digits; the text from
    /// BordersCollectionArrayWrapper.b, a sign and an exponent of at least two digits come after,
    /// so 5 becomes +05 and -123 becomes -123.
    /// </summary>
    private void AppendExponent(StringBuilder A_0, int A_1)
    {
        if (A_0.Length > 1)
        {
            A_0.Insert(1, decimalSeparator);
        }
        A_0.Append(BordersCollectionArrayWrapper.b("", 19));
        if (A_1 < 0)
        {
            A_0.Append('-');
            A_1 = -A_1;
        }
        else
        {
            A_0.Append('+');
        }
        if (A_1 < 10)
        {
            A_0.Append('0');
        }
        A_0.Append(A_1);
    }

    public override ValueKind3 Kind => ValueKind3.General;

    private void LoadDecimalSeparator(DateInfoSource A_0)
    {
        decimalSeparator = A_0.aaxe().tda();
    }

    /// <summary>
    /// Reloads the separator so that later calls to Format use the given source's setting.
    /// </summary>
    public override void Configure(DateInfoSource A_0)
    {
        LoadDecimalSeparator(A_0);
    }

    static NumberFormatSection()
    {
        RoundingThresholds = new double[]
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
