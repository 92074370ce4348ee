using System;
using System.Text;

/**
 * Formats a number as a general number that fits into the available width, switching to
 * scientific notation where needed. Optional leading and trailing formats supply the text
 * written before and after the number.
 */
internal class DecimalNumberPart : AsciiMatcher
{
    private static double[] COLUMN_MAX_VALUES = new double[]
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
            /* 1E16 */ 10000000000000000.0,
        };

    private AsciiMatcher leadingFormat;
    private AsciiMatcher trailingFormat;
    private String decimalSeparator;
    private int[] positions;
    private bool leadingIsDate;
    private bool trailingIsDate;
    private bool hasSubFormats;

    #region Constructors...

    /**
     * Constructs an instance with the specified leading and trailing formats.
     */
    internal DecimalNumberPart(FormatContext conversionContext, AsciiMatcher leadingFormat, AsciiMatcher trailingFormat)
        : base(conversionContext, "")
    {
        SetDecimalSeparator(TemplateHelper.adge());

        this.leadingFormat = leadingFormat;
        this.trailingFormat = trailingFormat;

        hasSubFormats = false;
        leadingIsDate = false;
        trailingIsDate = false;
        if(leadingFormat != null)
        {
            hasSubFormats = true;
            if (leadingFormat.GetKind() == CellValueKind.DateTime && ((DateTimeFormatter)leadingFormat).IsDate())
            {
                leadingIsDate = true;
            }
            if (leadingFormat.GetDigitPositions() != null)
                positions = leadingFormat.GetDigitPositions();
        }
        if(trailingFormat != null)
        {
            hasSubFormats = true;
            if (trailingFormat.GetKind() == CellValueKind.DateTime && ((DateTimeFormatter)trailingFormat).IsDate())
            {
                trailingIsDate = true;
            }
            if(trailingFormat.GetDigitPositions() != null)
            {
                if(positions == null)
                    positions = (int[])trailingFormat.GetDigitPositions().Clone();
                else
                {
                    int[] newPos = new int[positions.Length + trailingFormat.GetDigitPositions().Length];
                    Array.Copy(positions, newPos, positions.Length);
                    Array.Copy(trailingFormat.GetDigitPositions(), 0, newPos, positions.Length, trailingFormat.GetDigitPositions().Length);
                    positions = newPos;
                }
            }
        }
    }
    #endregion
	#region Properties...

    /**
     * Returns the digit positions collected from the leading and trailing formats.
     */
    internal override int[] GetDigitPositions() { return positions; }
	#endregion
	#region Methods.....

    /**
     * This format detects no values of its own.
     */
    protected override void DetectValues(char[] text, int start, int end)
    {
        // Do nothing
    }


    /**
     * Returns a result object with the formatted text. Integers, doubles and dates are
     * written as numbers; all other values are handed back to the base implementation.
     */
    public override FormatResult5 Format(DateInfo conversionContext, System.TypeCode tc, object value)
    {
        FormatResult5 result = base.Format(conversionContext, tc, value);
        if (result.adfp() != CellValueKind.Number)
            return result;
        switch(tc)
        {
            case System.TypeCode.Int32:
                int ivalue = (int)value;
                FormatDouble(conversionContext, ivalue, result);
                break;
            case System.TypeCode.Double:
                FormatDouble(conversionContext, (double)value, result);
                break;
            case System.TypeCode.DateTime:
                FormatDouble(conversionContext, ToSerialDate((DateTime)value), result);
                break;
            default:
                base.FormatOther(value, tc, result);
                break;
        }
        return result;
    }

    /**
     * Formats the double into the result, surrounded by the text of the leading and trailing
     * formats and preceded by '-' when the value is negative.
     */
    private void FormatDouble(DateInfo conversionContext, double d, FormatResult5 result)
    {
        bool neg = false;
        if (d < 0)
        {
            d = -d;
            neg = true;
        }
        FormatResult5 leadingResult = null;
        FormatResult5 trailingResult = null;

        if (hasSubFormats)
        {
            //Negative values cannot be shown as dates
            if (neg && (leadingIsDate || trailingIsDate))
            {
                result.adfn(conversionContext.alvt());
                return;
            }
            if (leadingFormat != null)
            {
                leadingResult = leadingFormat.Format(conversionContext, TypeCode.Double, d);
                if (leadingResult.adfn())
                {
                    result.adfn(conversionContext.alvt());
                    return;
                }
            }
            if (trailingFormat != null)
            {
                trailingResult = trailingFormat.Format(conversionContext, TypeCode.Double, d);
                if (trailingResult.adfn())
                {
                    result.adfn(conversionContext.alvt());
                    return;
                }
            }
        }

        int width;
        if (conversionContext.alvs() != null)
        {
            StringBuilder sb = null;
            if (hasSubFormats)
            {
                sb = new StringBuilder();
                if (leadingResult != null)
                    sb.Append(leadingResult.adfn(0, false));
                if (trailingResult != null)
                    sb.Append(trailingResult.adfn(0, false));
            }
            width = conversionContext.alvs().GetAvailableWidth(sb == null ? null : sb.ToString(), neg);
        }
        else
            width = TemplateHelper.adge().mme();

        if (width < 1)
        {
            result.adfn(conversionContext.alvt());
            return;
        }

        String number;
        if (d == 0.0)
            number = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
        else
        {
            number = FormatNumber(conversionContext, d, width);
            if (number == null)
            {
                result.adfn(conversionContext.alvt());
                return;
            }
        }

        char[] value = number.ToCharArray();
        if (hasSubFormats)
        {
            int dv = (neg ? 1 : 0);
            int leftLen = (leadingResult == null || (leadingResult.adfq() == null)) ? 0 : leadingResult.adfq().Length;
            int rightLen = (trailingResult == null || (trailingResult.adfq() == null)) ? 0 : trailingResult.adfq().Length;
            char[] ret = new char[dv + leftLen + value.Length + rightLen];
            if (positions != null)
                result.adfn(positions);

            int pos = 0;
            if (neg)
            {
                ret[0] = '-';
                pos = 1;
            }

            int count = 0;
            if (leadingResult != null)
            {
                if (leadingResult.adft() != null)
                {
                    count = leadingResult.adft().Length;
                    if (pos > 0)
                    {
                        //Shift the index map of the left by the '-'
                        for (int i = 0; i < count; i++)
                            result.adfn(i, leadingResult.adfm(i) + pos);
                    }
                    else if (count != positions.Length)
                        Array.Copy(leadingResult.adft(), positions, count);
                }

                char[] left = leadingResult.adfq();
                if (left != null)
                {
                    //Copy the characters from the Left
                    Array.Copy(left, 0, ret, pos, left.Length);
                    pos += left.Length;
                }
            }

            Array.Copy(value, 0, ret, pos, value.Length);
            pos += value.Length;

            if (trailingResult != null)
            {
                //Copy the index maps from the right
                int rightCount = trailingResult.adfv();
                for (int i = 0; i < rightCount; i++)
                {
                    result.adfn(count, trailingResult.adfm(i) + pos);
                    count++;
                }

                char[] right = trailingResult.adfq();
                if (right != null)
                {
                    //Copy the characters from the Right
                    Array.Copy(right, 0, ret, pos, right.Length);
                    pos += right.Length;
                }
            }
            value = ret;
        }
        else if (neg)
        {
            char[] tmp = new char[value.Length + 1];       //Manufacture some space for the '-'
            tmp[0] = '-';
            Array.Copy(value, 0, tmp, 1, value.Length);
            value = tmp;
        }
        result.adfn(CellValueKind.Text, value);
    }

    /**
     * Converts the positive value to text that fits into formatLength characters, using
     * scientific notation where the plain number does not fit. Returns null if the value
     * cannot be shown in the available width.
     */
    private String FormatNumber(DateInfo conversionContext, double d, int formatLength)
    {
        if (d == 0.0)
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);

        StringBuilder result;
        int exp;

        if (d >= 9999.5)
        {
            if (formatLength < 5)
                return null;

            result = new StringBuilder(formatLength);
            exp = (int)Math.Log10(d);
            if (d >= COLUMN_MAX_VALUES[formatLength])
            {
                //Too wide for the column, leave room for the exponent
                formatLength -= exp > 99 ? 7 : 6;
                if (formatLength <= 0)
                    d = d / Math.Pow(10, exp);
                else
                    d = d / Math.Pow(10, exp - formatLength);

                result.Append((long)(d + .5));
                if (result.Length > (formatLength > 0 ? formatLength + 1 : 1))
                {
                    //Rounding added a digit, ie. 9.99 -> 10.0
                    exp++;
                }
                StripZeros(result, 0);
                OutputExponent(result, exp);
                return result.ToString();
            }

            if (formatLength > exp + 2)
                d *= Math.Pow(10, formatLength - (exp + 2));
            result.Append((long)(d + .5));
            if (result.Length > (formatLength >= exp + 2 ? formatLength - 1 : formatLength))
                exp++;
            StripZeros(result, exp);
            if (result.Length > exp + 1)
                result.Insert(exp + 1, decimalSeparator);
            return result.ToString();
        }

        if (d >= 1)
        {
            if (d >= COLUMN_MAX_VALUES[formatLength])
                return null;

            //Number of digits left of the decimal, less one
            int digits;
            if (d >= 1000)
                digits = 3;
            else if (d >= 100)
                digits = 2;
            else if (d >= 10)
                digits = 1;
            else
                digits = 0;

            if (formatLength > digits + 2)
                d *= Math.Pow(10, formatLength - digits - 2);
            result = new StringBuilder(formatLength);
            result.Append((long)(d + .5));
            if (result.Length > (formatLength >= digits + 2 ? formatLength - 1 : formatLength))
                digits++;
            StripZeros(result, digits);
            if (result.Length > digits + 1)
                result.Insert(digits + 1, decimalSeparator);
            return result.ToString();
        }

        //Small numbers..........
        exp = -(int)Math.Floor(Math.Log10(d));
        if (exp >= formatLength - 1)
        {
            if (formatLength < 5)
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);

            result = new StringBuilder(formatLength);
            formatLength -= exp > 99 ? 7 : 6;
            if (formatLength <= 0)
                d *= Math.Pow(10, exp);
            else
                d *= Math.Pow(10, formatLength + exp);
            result.Append((long)(d + .5));
            if (result.Length > (formatLength > 0 ? formatLength + 1 : 1))
                exp--;
            StripZeros(result, 0);
            OutputExponent(result, -exp);
            return result.ToString();
        }

        result = new StringBuilder(formatLength);
        if (formatLength < 5 || exp < 4 || formatLength == 6)
        {
            AppendLeadingZeros(result, exp);
            int start = result.Length;
            result.Append((long)(d * Math.Pow(10, formatLength - 2) + .5));
            if (result.Length - start > formatLength - 1 - exp)
            {
                //Rounding added a digit, drop one of the leading zeros
                if (exp <= 1)
                {
                    result.Remove(0, 2);
                    start = 0;
                }
                else
                {
                    result.Remove(start - 1, 1);
                    start -= 2;
                }
            }
            StripZeros(result, start);
            return result.ToString();
        }

        if (exp == 4)
        {
            String digits = ((long)(d * Math.Pow(10, formatLength - 2) + .5)).ToString();
            if (digits.Length > formatLength - 5)
            {
                AppendLeadingZeros(result, 3);
                result.Append(digits[0]);
                return result.ToString();
            }
        }

        if (formatLength > 6)
            d *= Math.Pow(10, formatLength + exp - 6);
        else
            d *= Math.Pow(10, exp);
        result.Append((long)(d + .5));
        bool overflow = false;
        if (result.Length > formatLength - 5)
        {
            exp--;
            overflow = true;
        }
        StripZeros(result, 0);
        if (overflow || result.Length >= formatLength - exp)
        {
            OutputExponent(result, -exp);
            return result.ToString();
        }

        String str = result.ToString();
        result.Length = 0;
        AppendLeadingZeros(result, exp);
        result.Append(str);
        return result.ToString();
    }

    /**
     * Writes "0", the decimal separator and the zeros that precede the first significant
     * digit of a number below one.
     */
    private void AppendLeadingZeros(StringBuilder tmpSb, int exp)
    {
        tmpSb.Append('0');
        tmpSb.Append(decimalSeparator);
        for (int i = 1; i < exp; i++)
            tmpSb.Append('0');
    }

    /**
     * Outputs the exponential notation into the supplied StringBuilder, placing the decimal
     * separator after the first digit of the mantissa.
     */
    private void OutputExponent(StringBuilder tmpSb, int exp)
    {
        if (tmpSb.Length > 1)
            tmpSb.Insert(1, decimalSeparator);

        tmpSb.Append("E");
        if (exp < 0)
        {
            tmpSb.Append('-');
            exp *= -1;
        }
        else
        {
            tmpSb.Append('+');
        }

        if (exp < 10)
            tmpSb.Append('0');
        tmpSb.Append(exp);
    }

    /**
     * Given a StringBuilder containing a number, remove the zeros to the right, keeping at
     * least the characters up to minIndex.
     */
    private void StripZeros(StringBuilder tmpSb, int minIndex)
    {
        int last = tmpSb.Length - 1;
        while (last > minIndex && tmpSb[last] == '0')
            last--;
        tmpSb.Length = last + 1;
    }

    /**
     * Returns the kind of value this format produces.
     */
    public override CellValueKind GetResultKind()
    {
        return CellValueKind.None;
    }

    /**
     * Takes the decimal separator from the supplied settings.
     */
    private void SetDecimalSeparator(Visitor pattern)
    {
        decimalSeparator = pattern.mly().ahqw();
    }

    /**
     * Applies the supplied settings to this format.
     */
    public override void Configure(Visitor pat)
    {
        this.SetDecimalSeparator(pat);
    }
    #endregion
}
