/*
 * Formats numbers in scientific notation in three stages that share the showPlusSign, rng and
 * decimalPosition fields. ParseFormat turns a pattern into digit and literal runs on a
 * FormatBuilder. While doing so it records where the decimal point and exponent sit and whether a
 * plus sign is shown. FixOuputValue rounds a value to rng significant digits before output.
 * PreParse then finds the decimal separator and exponent in the produced digits and inserts a '+'
 * after the exponent marker when showPlusSign is set and no sign is present.
 */
using System;

/// <summary>
/// Represents class for Scientific-Number formats.
/// </summary>
///<exclude/>
internal class ScientificNumberFormatter : NumberFormat
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ScientificNumberFormatter"/> class.
    /// </summary>
    /// <param name="sheetParent">The sheet parent.</param>
    /// <param name="formatString">The format string.</param>
    internal ScientificNumberFormatter(FormatContext sheetParent, string formatString)
        : base(sheetParent, formatString)
    {
    }

    /// <summary>
    /// Rounds the value for output.
    /// </summary>
    /// <param name="value">Value</param>
    /// <returns>New value</returns>
    protected override double FixOuputValue(double value)
    {
        // Zero is returned early because Log10(0) is negative infinity and would break the scaling
        // below.
        if (value == 0.0)
            return 0.0;

        bool bNegative = false;
        if (value < 0.0)
        {
            bNegative = true;
            value = -value;
        }

        // round to significant precision
        int nDecExponent = (int)System.Math.Floor(System.Math.Log10(value));
        double power = System.Math.Pow(10.0, nDecExponent);
        value /= power;

        // The tiny bias pushes mantissas sitting just under a rounding boundary because of binary
        // representation over it before rounding.
        value += 0.000000000000005;
        value = DoubleFormatHelper.RoundWithCriterion(value, rng);
        value *= power;

        return bNegative ? -(value) : value;
    }

    /// <summary>
    /// Locates the decimal separator and the exponent in the digits and inserts
    /// a plus sign after the exponent character when required.
    /// </summary>
    protected override char[] PreParse(char[] array, int[] States, int[] State)
    {
        // States[1] and State[1] record the separator index and whether one was found. States[2]
        // and State[2] record the exponent index and its sign state: 0 for no exponent, 1 for
        // unsigned, 2 for signed.
        States[1] = -1;
        int i = 0;
        while (i < array.Length)
        {
            if (array[i] == GetDecimalSeparator())
            {
                States[1] = i;
                State[1] = 1;
            }
            else if (array[i] == 'e' || array[i] == 'E')
            {
                // With no decimal separator before the exponent, the integer part ends at the 'e'.
                if (States[1] < 0)
                {
                    States[1] = i;
                    State[1] = 0;
                }

                States[2] = i;
                // An exponent marker at the very end returns without setting State[2].
                if (i + 1 >= array.Length)
                    return array;

                if (array[i + 1] == '-' || array[i + 1] == '+')
                {
                    State[2] = 2;
                    return array;
                }

                if (!showPlusSign)
                {
                    State[2] = 1;
                    return array;
                }

                // For example, "1.23E05" becomes "1.23E+05". States[1] = 1, States[2] = 4,
                // State[2] = 2, and States[3] becomes the new length, 8.
                char[] destinationArray = new char[array.Length + 1];
                System.Array.Copy(array, 0, destinationArray, 0, i + 1);
                destinationArray[i + 1] = '+';
                System.Array.Copy(array, i + 1, destinationArray, i + 2, array.Length - i - 1);
                array = destinationArray;
                State[2] = 2;
                States[3] = array.Length;
                return array;
            }
            i++;
        }

        // When no exponent is found, both the integer part and the exponent position default to
        // the array length.
        if (States[1] < 0)
        {
            States[1] = array.Length;
            State[1] = 0;
        }
        States[2] = array.Length;
        State[2] = 0;
        return array;
    }

    /// <summary>
    /// Parses the scientific format pattern into the builder.
    /// </summary>
    protected override void ParseFormat(char[] array, int start, int end, FormatBuilder builder)
    {
        bool zeroFill = false;
        bool inExponent = false;

        // Each parse starts with the plus sign shown, and a '-' in the exponent part turns it off.
        showPlusSign = true;
        rng = FormatLimits.GetSignificantDigits();
        FormatLimits.SetDecimalPosition(-1);
        FormatLimits.SetExponentPosition(-1);

        while (start < end)
        {
            char ch = array[start];
            if (ch != 'E' && ch != 'e')
            {
                start = ParseSpecial(array, start, end, builder);
                continue;
            }

            // An 'E' met after the exponent position is already set is copied as literal text.
            if (FormatLimits.GetExponentPosition() >= 0)
            {
                builder.GetLiteral().Append(array[start]);
                start++;
                continue;
            }

            // With a decimal point, one mark is placed just after it. Without one, two marks are
            // placed at the end of the mantissa digits.
            if (FormatLimits.GetDecimalPosition() >= 0)
            {
                decimalPosition = FormatLimits.GetDecimalPosition();
                builder.AddMark(false, FormatLimits.GetDecimalPosition() + 1);
            }
            else
            {
                decimalPosition = builder.GetDigits().Length;
                builder.AddMark(true, decimalPosition);
                builder.AddMark(true, decimalPosition);
            }

            FormatLimits.SetExponentPosition(builder.GetDigits().Length);
            builder.GetDigits().Append('E');
            zeroFill = false;
            inExponent = true;
            start++;

            // Everything after the first 'E' is handled here, so this loop runs to the end of the
            // pattern.
            while (start < end)
            {
                char token = array[start];
                switch (token)
                {
                    case '#':
                        builder.FlushLiteral();
                        // A '#' becomes '0' once a '0' has appeared in the exponent part.
                        builder.GetDigits().Append(zeroFill ? '0' : '#');
                        start++;
                        break;
                    case '+':
                        // Only the first sign after the 'E' sets the sign style. Later signs go
                        // through ParseSpecial.
                        if (inExponent)
                        {
                            inExponent = false;
                            start++;
                        }
                        else
                        {
                            start = ParseSpecial(array, start, end, builder);
                        }
                        break;
                    case '-':
                        if (inExponent)
                        {
                            inExponent = false;
                            showPlusSign = false;
                            start++;
                        }
                        else
                        {
                            start = ParseSpecial(array, start, end, builder);
                        }
                        break;
                    case '.':
                        builder.GetLiteral().Append(GetDecimalSeparator());
                        start++;
                        // After a '.' in the exponent part, the remaining '#' characters are
                        // dropped and everything else becomes literal text.
                        while (start < end)
                        {
                            if (array[start] == '#')
                                start++;
                            else
                                start = ParseLiteral(array, start, end, builder.GetLiteral());
                        }
                        break;
                    case '0':
                        builder.FlushLiteral();
                        zeroFill = true;
                        builder.GetDigits().Append('0');
                        start++;
                        break;
                    case '?':
                        builder.SetFlag(false);
                        builder.FlushLiteral();
                        builder.GetDigits().Append(zeroFill ? '0' : '#');
                        start++;
                        break;
                    default:
                        start = ParseSpecial(array, start, end, builder);
                        break;
                }
            }
        }

        builder.AddMark(true, builder.GetDigits().Length);
        // Every '#' after the exponent marker is removed. For example, digits "00E#0#" with the
        // exponent at index 2 become "00E0".
        int index = builder.GetDigits().Length - 1;
        while (index > FormatLimits.GetExponentPosition())
        {
            if (builder.GetDigits()[index] == '#')
                builder.GetDigits().Remove(index, 1);
            index--;
        }

        // An exponent with no digits gets a single '0', so "0E" becomes "0E0".
        if (FormatLimits.GetExponentPosition() + 1 == builder.GetDigits().Length)
            builder.GetDigits().Append('0');
    }
}
