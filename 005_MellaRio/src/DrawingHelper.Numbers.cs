using System;
using System.Globalization;

// The decimal-rounding helpers of DrawingHelper, moved unchanged out of DrawingHelper.cs (which needs the chart
// model to build) so that the axis layouts that round their ticks with them build.
internal partial struct DrawingHelper
{
    /// <summary>
    /// Counts the digits shown after the decimal separator, plus one,
    /// with exponent notation expanded first
    /// </summary>
    /// <param name="value">number</param>
    /// <returns>digit count</returns>
    internal static int GetDisplayDigitCount(double value)
    {
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int digits = 1;
        string digitsText = "";
        string text = value.ToString();
        int upperExponent = text.IndexOf("E");
        int lowerExponent = text.IndexOf("e");

        if (upperExponent > 0 || lowerExponent > 0)
        {
            string[] parts;
            if (upperExponent <= 0)
            {
                parts = text.Split(new char[] { 'e' });
            }
            else
            {
                parts = text.Split(new char[] { 'E' });
            }

            if (parts[0][0] == '-')
            {
                parts[0] = parts[0].Substring(1);
            }

            int pointIndex = parts[0].IndexOf(separator);
            int exponent = Math.Abs(Convert.ToInt32(parts[1]));

            if (pointIndex <= 0)
            {
                digitsText = parts[0];
                if (parts[1][0] != '-')
                {
                    while (exponent > 0)
                    {
                        digitsText += "0";
                        exponent--;
                    }
                }
                else
                {
                    int shift = exponent - (digitsText.Length - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            digitsText = "0" + digitsText;
                            shift--;
                        }

                        digitsText = digitsText[0].ToString() + separator + digitsText.Substring(1);
                    }
                    else if (shift < 0)
                    {
                        digitsText = digitsText.Substring(0, digitsText.Length + shift) + separator +
                                     digitsText.Substring(digitsText.Length + shift);
                    }
                }
            }
            else
            {
                digitsText = parts[0].Substring(0, pointIndex) + parts[0].Substring(pointIndex + 1);
                if (parts[1][0] != '-')
                {
                    while (exponent > 0)
                    {
                        digitsText += "0";
                        exponent--;
                    }
                }
                else
                {
                    int shift = exponent - (pointIndex - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            digitsText = "0" + digitsText;
                            shift--;
                        }

                        digitsText = digitsText[0].ToString() + separator + digitsText.Substring(1);
                    }
                    else if (shift < 0)
                    {
                        digitsText = digitsText.Substring(0, pointIndex + shift) + separator +
                                     digitsText.Substring(pointIndex + shift);
                    }
                }
            }

            text = digitsText;
        }

        int separatorIndex = text.IndexOf(separator, 0);
        if (separatorIndex > 0)
        {
            digits += text.Length - (separatorIndex + 1);
        }

        return digits;
    }

    /// <summary>
    /// Gets the largest display digit count of the numbers
    /// </summary>
    /// <param name="values">numbers</param>
    /// <returns>largest digit count</returns>
    internal static int GetMaxDigitCount(params double[] values)
    {
        int maxDigits = 0;
        for (int index = 0; index < values.Length; index++)
        {
            int digits = GetDisplayDigitCount(values[index]);
            if (digits > maxDigits)
            {
                maxDigits = digits;
            }
        }

        return maxDigits;
    }

    /// <summary>
    /// Subtracts and rounds the result to the digits of the operands,
    /// so that for example 0.3 - 0.1 gives 0.2
    /// </summary>
    /// <param name="first">Double num 1</param>
    /// <param name="second">Double num 2</param>
    /// <returns>rounded difference</returns>
    internal static double SubtractRounded(double first, double second)
    {
        int firstDigits = GetDisplayDigitCount(first);
        int secondDigits = GetDisplayDigitCount(second);
        int digits = firstDigits > secondDigits ? firstDigits : secondDigits;
        return RoundToSignificantDigits(first - second, digits);
    }

    /// <summary>
    /// Rounds a number to the given digits; counts above 15 are handled by scaling
    /// </summary>
    /// <param name="value">number need to be round</param>
    /// <param name="digits">digit</param>
    /// <returns>result</returns>
    internal static double RoundToSignificantDigits(double value, int digits)
    {
        if (digits > 15)
        {
            double scaled = value * Math.Pow(10, digits - 15 - 1);
            double rounded = Math.Round(scaled, 15);
            return rounded * Math.Pow(10, 16 - digits);
        }

        return Math.Round(value, digits);
    }

    /// <summary>
    /// Adds and rounds the result to the digits of the operands,
    /// so that for example 0.1 + 0.2 gives 0.3
    /// </summary>
    /// <param name="first">Double num 1</param>
    /// <param name="second">Double num 2</param>
    /// <returns>rounded sum</returns>
    internal static double AddRounded(double first, double second)
    {
        int firstDigits = GetDisplayDigitCount(first);
        int secondDigits = GetDisplayDigitCount(second);
        int digits = firstDigits > secondDigits ? firstDigits : secondDigits;
        return RoundToSignificantDigits(first + second, digits);
    }
}
