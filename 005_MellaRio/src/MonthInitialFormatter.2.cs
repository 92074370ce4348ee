/*
 * Turns date and number values into formatted characters. MonthInitialFormatter writes one letter
 * for a date's month, and AmPmFormatter writes one of two captions depending on the hour.
 * NumberFormatter evaluates optional calculation and special nodes on the absolute value. It then
 * takes a precision from the state's custom formatter or from the context default, and renders the
 * number with GetValueString in fixed or exponent form. Finally it joins the sign, the first
 * node's text, the number and the second node's text, shifting digit positions to match. Any
 * failed step assigns the state's fallback value instead.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class MonthInitialFormatter : FormatPartBase
{
    /// <summary>
    /// Reader for the "MMMMM" token; when its result has characters, that result supplies the month
    /// letter.
    /// </summary>
    private TokenReader cmpFormat;

    internal MonthInitialFormatter(FormatContext2 iWorkbook, string name, string definition)
        :
        base(iWorkbook, name, definition)
    {
        cmpFormat = new TokenReader(iWorkbook, "MMMMM", false);
    }

    protected override void GetOneElementFormat(FormatState recordGenerator, DateTime date, double dValue, StringBuilder format)
    {
        // The reader's result wins when it has at least one character, and only its first
        // character is kept, so a longer month text still yields one letter.
        FormatValue result = cmpFormat.GetResultString(recordGenerator, date, dValue, false);

        char[] data = result.GetData();

        if (data != null)
        {
            if (data.Length > 0)
            {
                format.Append(data[0]);
                return;
            }
        }

        // Used only when the reader gives null or empty data: each month number maps to a fixed
        // letter, e.g. month 7 gives 'J' and month 8 gives 'A'.
        switch (date.Month)
        {
            case 1:
            case 6:
            case 7:
                format.Append('J');
                return;

            case 2:
                format.Append('F');
                return;

            case 3:
            case 5:
                format.Append('M');
                return;

            case 4:
            case 8:
                format.Append('A');
                return;

            case 9:
                format.Append('S');
                return;

            case 10:
                format.Append('O');
                return;

            case 11:
                format.Append('N');
                return;

            case 12:
                format.Append('D');
                return;
        }
    }
}

internal class AmPmFormatter : FormatPartBase
{
    private string amText;
    private string pmText;

    internal AmPmFormatter(FormatContext2 iWorkbook, string name, string definition, string amCaption, string pmCaption)
        :
        base(iWorkbook, name, definition)
    {
        amText = amCaption;
        pmText = pmCaption;
    }

    protected override void GetOneElementFormat(FormatState recordGenerator, DateTime date, double dValue, StringBuilder format)
    {
        // Hours 0 to 11 take the AM caption and hours 12 to 23 the PM caption, so midnight (hour
        // 0) is AM and noon is PM.
        if (date.Hour < 12)
            format.Append(amText);
        else
            format.Append(pmText);
    }
}


internal class NumberFormatter : FormatNode
{
    internal NumberFormatter(FormatContext2 iWorkbook, FormatNode peCalculation, FormatNode peSpecial)
        :
        base(iWorkbook, String.Empty)
    {
        Initialise(Formats.GetContext());

        calculationNode = peCalculation;
        specialNode = peSpecial;
        hasParts = false;
        calculationToggled = false;
        specialToggled = false;

        // hasParts becomes true if either node is given; a node counts as toggled only when it is
        // of Array kind and its IsEnabled returns true.
        if (peCalculation != null)
        {
            hasParts = true;
            if (peCalculation.Kind() == FormatKind.Array)
            {
                if (((FormatToggle)peCalculation).IsEnabled())
                    calculationToggled = true;
            }

            if (peCalculation.Digits() != null)
                digitPositions = peCalculation.Digits();
        }

        if (peSpecial != null)
        {
            hasParts = true;
            if (peSpecial.Kind() == FormatKind.Array)
            {
                if (((FormatToggle)peSpecial).IsEnabled())
                    specialToggled = true;
            }

            // The special node's digit positions go after the calculation node's. When only the
            // special node has positions, they are copied into a new array; the calculation node's
            // array is used as is.
            if (peSpecial.Digits() != null)
            {
                if (digitPositions == null)
                {
                    digitPositions = new int[peSpecial.Digits().Length];
                    Array.Copy(peSpecial.Digits(), digitPositions, digitPositions.Length);
                }
                else
                {
                    int[] codeNew = new int[digitPositions.Length + peSpecial.Digits().Length];
                    Array.Copy(digitPositions, codeNew, digitPositions.Length);
                    Array.Copy(peSpecial.Digits(), 0, codeNew, digitPositions.Length, peSpecial.Digits().Length);

                    digitPositions = codeNew;
                }
            }
        }
    }

    internal override int[] Digits()
    {
        return digitPositions;
    }

    /// <summary>
    /// Does nothing; the base is given an empty definition.
    /// </summary>
    protected override void Parse(char[] code, int pos, int nLength)
    {
    }

    public override FormatValue Evaluate(FormatState s5Def, TypeCode typeCode, object vValue)
    {
        FormatValue result = base.Evaluate(s5Def, typeCode, vValue);

        // Only a Pending result from the base still needs a value; any other result is returned as
        // the base produced it.
        if (result.Kind() != FormatKind.Pending)
            return result;

        switch (typeCode)
        {
            // Dates are converted with DateToNumber and follow the same numeric path as Int32 and
            // Double; other type codes get the base default.
            case TypeCode.DateTime:
                GetValueAsFormat(s5Def, DateToNumber((DateTime)vValue), result);
                return result;

            case TypeCode.Int32:
                GetValueAsFormat(s5Def, (int)vValue, result);
                return result;

            case TypeCode.Double:
                GetValueAsFormat(s5Def, (double)vValue, result);
                return result;
        }

        base.ApplyDefault(vValue, typeCode, result);
        return result;
    }

    private void GetValueAsFormat(FormatState recordGenerator, double value, FormatValue results)
    {
        // The sign is removed here, so the nodes and GetValueString only ever see the magnitude
        // and the sign is added back when the text is built.
        bool negativeFlag;
        if (value < 0)
        {
            negativeFlag = true;
            value = -value;
        }
        else
        {
            negativeFlag = false;
        }

        FormatValue result1 = null, result2 = null;

        if (hasParts)
        {
            // A negative value cannot be shown when either node is an enabled toggle, so the
            // fallback value is used.
            if (negativeFlag && (calculationToggled || specialToggled))
            {
                results.Assign(recordGenerator.FallbackValue());
                return;
            }

            if (calculationNode != null)
            {
                // Both nodes are evaluated with the absolute value as a Double; an error from
                // either one ends formatting with the fallback value.
                result1 = calculationNode.Evaluate(recordGenerator, TypeCode.Double, value);

                if (result1.IsError())
                {
                    results.Assign(recordGenerator.FallbackValue());
                    return;
                }
            }

            if (specialNode != null)
            {
                result2 = specialNode.Evaluate(recordGenerator, TypeCode.Double, value);

                if (result2.IsError())
                {
                    results.Assign(recordGenerator.FallbackValue());
                    return;
                }
            }
        }

        int precisionValue;
        if (recordGenerator.CustomFormatter() != null)
        {
            StringBuilder valueBuilder = null;

            // The custom formatter receives the joined node texts (null when there are no nodes)
            // and the sign, and returns the precision to use.
            if (hasParts)
            {
                valueBuilder = new StringBuilder();

                if (result1 != null)
                    valueBuilder.Append(result1.GetText(0, false));

                if (result2 != null)
                    valueBuilder.Append(result2.GetText(0, false));
            }

            precisionValue = recordGenerator.CustomFormatter().Format(
                valueBuilder == null ? null : valueBuilder.ToString(), negativeFlag);
        }
        else
        {
            precisionValue = Formats.GetContext().DefaultPrecision();
        }

        // A precision below 1 leaves no room for digits, so the fallback value is used.
        if (precisionValue < 1)
        {
            results.Assign(recordGenerator.FallbackValue());
            return;
        }

        string valueString;
        // Zero skips GetValueString and takes its text from RecordTableEnumerator.b with argument
        // 3.
        if (value == 0)
        {
            valueString = RecordTableEnumerator.b("", 3);
        }
        else
        {
            valueString = GetValueString(recordGenerator, value, precisionValue);
            if (valueString == null)
            {
                results.Assign(recordGenerator.FallbackValue());
                return;
            }
        }

        char[] tmpDecArray = valueString.ToCharArray();

        // Without nodes the result is just the number text, with '-' in front when the value was
        // negative.
        if (!hasParts)
        {
            if (negativeFlag)
            {
                char[] copyChar = new char[tmpDecArray.Length + 1];
                copyChar[0] = '-';
                Array.Copy(tmpDecArray, 0, copyChar, 1, tmpDecArray.Length);
                tmpDecArray = copyChar;
            }

            results.Assign(FormatKind.Text, tmpDecArray);
            return;
        }

        // The buffer holds the sign, the first node's text, the number and the second node's text.
        // For example, a negative value with "ab", "12.5" and "cd" needs 1 + 2 + 4 + 2 = 9
        // characters.
        int length = (negativeFlag ? 1 : 0)
            + (result1 == null || result1.GetData() == null ? 0 : result1.GetData().Length)
            + tmpDecArray.Length
            + (result2 == null || result2.GetData() == null ? 0 : result2.GetData().Length);
        char[] numChar = new char[length];

        // The combined positions are assigned first; the entries set below then overwrite them
        // with offsets into the joined text.
        if (digitPositions != null)
            results.Assign(digitPositions);

        int pos = 0;

        if (negativeFlag)
        {
            numChar[0] = '-';
            pos = 1;
        }

        int index = 0;
        if (result1 != null)
        {
            if (result1.GetPositions() != null)
            {
                index = result1.GetPositions().Length;
                // With a leading '-', each of result1's positions moves right by one.
                if (pos > 0)
                {
                    for (int i = 0; i < index; ++i)
                    {
                        results.Assign(i, result1.GetPosition(i) + pos);
                    }
                }
                else if (index != digitPositions.Length)
                {
                    Array.Copy(result1.GetPositions(), digitPositions, index);
                }
            }

            char[] preCode = result1.GetData();
            if (preCode != null)
            {
                Array.Copy(preCode, 0, numChar, pos, preCode.Length);
                pos += preCode.Length;
            }
        }

        Array.Copy(tmpDecArray, 0, numChar, pos, tmpDecArray.Length);
        pos += tmpDecArray.Length;

        if (result2 != null)
        {
            // result2's positions are stored after result1's and shifted by everything in front of
            // result2. In the example above they are shifted by 7: the sign, "ab" and "12.5".
            int count = result2.PositionCount();
            for (int i = 0; i < count; ++i)
            {
                results.Assign(index, result2.GetPosition(i) + pos);
                index++;
            }

            char[] tmpArray = result2.GetData();
            if (tmpArray != null)
            {
                Array.Copy(tmpArray, 0, numChar, pos, tmpArray.Length);
                pos += tmpArray.Length;
            }
        }

        results.Assign(FormatKind.Text, numChar);
    }

    /// <summary>
    /// Renders a positive value with about precisionValue characters. Values of 9999.5 and up, and
    /// values below 1, can switch to mantissa-and-exponent form; values in between stay fixed.
    /// Returns null when the value cannot fit. The precisionLimits lookups need precisionValue to
    /// be at most 16.
    /// </summary>
    private string GetValueString(FormatState recordGenerator, double v, int precisionValue)
    {
        if (v == 0)
            return RecordTableEnumerator.b("", 8);

        if (v >= 9999.5)
        {
            // Below five characters there is no room for the exponent form, so large values give
            // null.
            if (precisionValue < 5)
                return null;

            StringBuilder builder = new StringBuilder(precisionValue);
            int num = (int)Math.Log10(v);

            // Exponent form: the 6 characters are reserved (7 for three-digit exponents). The
            // value is scaled to precisionValue + 1 digits and rounded. For example, 123456789 at
            // precision 8 gives num 8 and precision 2; dividing by 10^6 and rounding gives "123",
            // written as 1, separator, 23 and exponent +08.
            if (v >= precisionLimits[precisionValue])
            {
                precisionValue -= num > 99 ? 7 : 6;
                if (precisionValue > 0)
                    v /= Math.Pow(10, num - precisionValue);
                else
                    v /= Math.Pow(10, num);

                builder.Append((long)(v + 0.5));
                // Rounding can carry into an extra digit (999.7 becomes 1000), which raises the
                // exponent by one.
                if (builder.Length > (precisionValue > 0 ? precisionValue + 1 : 1))
                    num++;

                RemoveNullAtTheEnd(builder, 0);
                AdjustToDatatype(builder, num);
                return builder.ToString();
            }

            // Fixed form: the value is scaled to precisionValue - 1 digits. For example, 12345.67
            // at precision 8 is multiplied by 100, giving "1234567". The separator then goes after
            // five digits: 12345, separator, 67.
            if (precisionValue > num + 2)
                v *= Math.Pow(10, precisionValue - (num + 2));

            builder.Append((long)(v + 0.5));
            if (builder.Length > (precisionValue >= num + 2 ? precisionValue - 1 : precisionValue))
                num++;

            RemoveNullAtTheEnd(builder, num);
            if (builder.Length > num + 1)
                builder.Insert(num + 1, decSep);
            return builder.ToString();
        }

        if (v < 1)
        {
            // num is the place of the first significant digit after the separator; for example,
            // 0.00123 gives log10 of about -2.91, floor -3, so num is 3.
            int num = -(int)Math.Floor(Math.Log10(v));
            if (num < precisionValue - 1)
            {
                StringBuilder builder = new StringBuilder(precisionValue);

                // Four or more leading places at precisions of 5, 7 or more use a shortened form,
                // which may end in exponent form.
                if (precisionValue >= 5 && num >= 4 && precisionValue != 6)
                {
                    if (num == 4)
                    {
                        // For values just under 0.001, rounding can carry to a longer key. For
                        // example, 0.000999999 at precision 7 gives key 100, which is longer than
                        // 2, so the output is '0', separator, "00" and '1'.
                        long key = (long)(v * Math.Pow(10, precisionValue - 2) + 0.5);
                        string constant = key.ToString();

                        if (constant.Length > precisionValue - 5)
                        {
                            InsertNullAtTheEnd(builder, 3);

                            builder.Append(constant[0]);
                            return builder.ToString();
                        }
                    }

                    if (precisionValue > 6)
                        v *= Math.Pow(10, precisionValue + num - 6);
                    else
                        v *= Math.Pow(10, num);

                    builder.Append((long)(v + 0.5));
                    bool rounded = false;
                    if (builder.Length > precisionValue - 5)
                    {
                        num--;
                        rounded = true;
                    }

                    RemoveNullAtTheEnd(builder, 0);

                    // If rounding did not carry and the digits are short enough, a plain
                    // leading-zero form is written instead of an exponent.
                    if (!rounded && builder.Length < precisionValue - num)
                    {
                        string init = builder.ToString();
                        builder.Length = 0;
                        InsertNullAtTheEnd(builder, num);
                        builder.Append(init);
                        return builder.ToString();
                    }

                    AdjustToDatatype(builder, -num);
                    return builder.ToString();
                }

                // Plain form: '0', the separator and num - 1 zeros come first, then the rounded
                // digits. For example, 0.0123 at precision 7 gives "0" sep "0" followed by "1230",
                // and trimming leaves 0, separator, 0123.
                InsertNullAtTheEnd(builder, num);
                int start = builder.Length;
                builder.Append((long)(v * Math.Pow(10, precisionValue - 2) + 0.5));

                // One digit too many means rounding carried. That either drops one leading zero
                // or, when num is 1, removes the "0" and separator; this assumes a one-character
                // separator.
                if (builder.Length - start > precisionValue - 1 - num)
                {
                    if (num > 1)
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

                RemoveNullAtTheEnd(builder, start);
                return builder.ToString();
            }

            // Too small to show in fixed form and too little room for an exponent, so the same
            // text as for zero is returned.
            if (precisionValue < 5)
                return RecordTableEnumerator.b("", 8);

            StringBuilder exponentBuilder = new StringBuilder(precisionValue);
            precisionValue -= num > 99 ? 7 : 6;
            if (precisionValue > 0)
                v *= Math.Pow(10, precisionValue + num);
            else
                v *= Math.Pow(10, num);

            exponentBuilder.Append((long)(v + 0.5));
            if (exponentBuilder.Length > (precisionValue > 0 ? precisionValue + 1 : 1))
                num--;

            RemoveNullAtTheEnd(exponentBuilder, 0);
            AdjustToDatatype(exponentBuilder, -num);
            return exponentBuilder.ToString();
        }

        // A value of 1 or more that rounds to more than precisionValue integer digits cannot be
        // shown.
        if (v >= precisionLimits[precisionValue])
            return null;

        // digits is the number of integer digits minus one; the value 9999.5 and up never reaches
        // here.
        int digits;
        if (v >= 1000)
            digits = 3;
        else if (v >= 100)
            digits = 2;
        else if (v >= 10)
            digits = 1;
        else
            digits = 0;

        if (precisionValue > digits + 2)
            v *= Math.Pow(10, precisionValue - digits - 2);

        StringBuilder result = new StringBuilder(precisionValue);
        result.Append((long)(v + 0.5));
        // A carry adds an integer digit. For example, 9.9999 at precision 5 rounds to "10000", so
        // digits becomes 1 and trimming leaves "10".
        if (result.Length > (precisionValue >= digits + 2 ? precisionValue - 1 : precisionValue))
            digits++;

        RemoveNullAtTheEnd(result, digits);
        if (result.Length > digits + 1)
            result.Insert(digits + 1, decSep);
        return result.ToString();
    }

    /// <summary>
    /// Strips trailing '0' characters but always keeps at least mindigits + 1 characters; an empty
    /// builder stays empty.
    /// </summary>
    private void RemoveNullAtTheEnd(StringBuilder builder, int mindigits)
    {
        int i;
        for (i = builder.Length - 1; i > mindigits; --i)
        {
            if (builder[i] != '0') break;
        }
        builder.Length = i + 1;
    }

    /// <summary>
    /// Appends '0', the separator and mindigits - 1 zeros; a mindigits of 1 or less adds no zeros.
    /// </summary>
    private void InsertNullAtTheEnd(StringBuilder builder, int mindigits)
    {
        builder.Append('0');
        builder.Append(decSep);
        for (int i = 1; i < mindigits; ++i) builder.Append('0');
    }

    /// <summary>
    /// Puts the separator after the first digit when there are more digits, then appends the text
    /// from RecordTableEnumerator.b with argument 18, a sign and at least two exponent digits, e.g.
    /// -5 gives "-05" and 123 gives "+123".
    /// </summary>
    private void AdjustToDatatype(StringBuilder builder, int n)
    {
        if (builder.Length > 1)
            builder.Insert(1, decSep);

        builder.Append(RecordTableEnumerator.b("", 18));

        if (n < 0)
        {
            builder.Append('-');
            n = -n;
        }
        else
        {
            builder.Append('+');
        }

        if (n < 10)
            builder.Append('0');
        builder.Append(n);
    }

    public override FormatKind ResultKind()
    {
        return FormatKind.Numeric;
    }

    /// <summary>
    /// Replaces the decimal separator taken from Formats.GetContext() in the constructor with the
    /// one from the given context.
    /// </summary>
    public override void Configure(FormatContext definitionOur)
    {
        Initialise(definitionOur);
    }

    void Initialise(FormatContext context)
    {
        decSep = context.NumberFormat().DecimalSeparator();
    }

    #region data
    /// <summary>
    /// Entry p is 10^p - 0.5 for p from 1 to 15, with 0.95 at index 0 and 1.0E+16 at index 16. A
    /// value at or above entry p rounds to more than p integer digits.
    /// </summary>
    static double[] precisionLimits = { 0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9999999.5, 99999999.5, 999999999.5, 9999999999.5, 99999999999.5, 999999999999.5, 9999999999999.5, 99999999999999.5, 999999999999999.5, 1.0E+16};

    FormatNode calculationNode;

    FormatNode specialNode;

    bool calculationToggled;

    bool specialToggled;

    /// <summary>
    /// Either the calculation node's own array or a merged copy; results are built starting from
    /// it.
    /// </summary>
    int[] digitPositions;
    bool hasParts;

    /// <summary>
    /// Decimal separator string inserted into every rendered number.
    /// </summary>
    string decSep;
    #endregion
}
