global using MathHelper = ShapeGeometry2;

// The decimal-rounding helpers of ShapeGeometry2, moved unchanged out of ShapeGeometry2.cs (which needs the chart
// model to build) so that the axis layouts that round their ticks with them build.
internal partial struct ShapeGeometry2
{
    internal static int CountDecimalDigits(double value)
    {
        char separator = System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int count = 1;
        string digits = "";
        string text = value.ToString();
        int upperIndex = text.IndexOf("E");
        int lowerIndex = text.IndexOf("e");
        if (upperIndex > 0 || lowerIndex > 0)
        {
            string[] parts;
            if (upperIndex > 0)
            {
                parts = text.Split(new char[] { 'E' });
            }
            else
            {
                parts = text.Split(new char[] { 'e' });
            }
            if (parts[0][0] == '-')
            {
                parts[0] = parts[0].Substring(1);
            }
            int separatorIndex = parts[0].IndexOf(separator);
            int exponent = System.Math.Abs(System.Convert.ToInt32(parts[1]));
            if (separatorIndex > 0)
            {
                digits = parts[0].Substring(0, separatorIndex) + parts[0].Substring(separatorIndex + 1);
                if (parts[1][0] == '-')
                {
                    int shift = exponent - (separatorIndex - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            digits = "0" + digits;
                            shift--;
                        }
                        digits = digits[0].ToString() + separator + digits.Substring(1);
                    }
                    else if (shift < 0)
                    {
                        digits = digits.Substring(0, separatorIndex + shift) + separator + digits.Substring(separatorIndex + shift);
                    }
                }
                else
                {
                    while (exponent > 0)
                    {
                        digits += "0";
                        exponent--;
                    }
                }
            }
            else
            {
                digits = parts[0];
                if (parts[1][0] == '-')
                {
                    int shift = exponent - (digits.Length - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            digits = "0" + digits;
                            shift--;
                        }
                        digits = digits[0].ToString() + separator + digits.Substring(1);
                    }
                    else if (shift < 0)
                    {
                        digits = digits.Substring(0, digits.Length + shift) + separator + digits.Substring(digits.Length + shift);
                    }
                }
                else
                {
                    while (exponent > 0)
                    {
                        digits += "0";
                        exponent--;
                    }
                }
            }
            text = digits;
        }
        int separatorPosition = text.IndexOf(separator, 0);
        if (separatorPosition > 0)
        {
            for (int position = separatorPosition + 1; position < text.Length; position++)
            {
                count++;
            }
        }
        return count;
    }

    internal static int SumDigitCounts(params double[] values)
    {
        int result = 0;
        for (int index = 0; index < values.Length; index++)
        {
            int digits = CountDecimalDigits(values[index]);
            if (digits <= result)
            {
                continue;
            }
            result = digits;
        }
        return result;
    }

    internal static double SubtractRounded(double first, double second)
    {
        int firstDigits = CountDecimalDigits(first);
        int secondDigits = CountDecimalDigits(second);
        int precision;
        if (firstDigits > secondDigits)
        {
            precision = firstDigits;
        }
        else
        {
            precision = secondDigits;
        }
        return RoundToPrecision(first - second, precision);
    }

    internal static double RoundToPrecision(double value, int precision)
    {
        if (precision > 15)
        {
            double scaled = value * System.Math.Pow(10.0, precision - 15 - 1);
            double rounded = System.Math.Round(scaled, 15);
            return rounded * System.Math.Pow(10.0, 16 - precision);
        }
        return System.Math.Round(value, precision);
    }

    internal static double AddRounded(double first, double second)
    {
        int firstDigits = CountDecimalDigits(first);
        int secondDigits = CountDecimalDigits(second);
        int precision;
        if (firstDigits > secondDigits)
        {
            precision = firstDigits;
        }
        else
        {
            precision = secondDigits;
        }
        return RoundToPrecision(first + second, precision);
    }
}

// MathHelper is ShapeGeometry2's rounding helpers under the names the numbered layouts call (aevq the decimal
// digits, aevm rounding to digits or adding, aevr subtracting, as their other copies call CountDecimalDigits,
// RoundToPrecision, AddRounded and SubtractRounded).
internal partial struct ShapeGeometry2
{
    internal static int aevq(double value)
    {
        return CountDecimalDigits(value);
    }

    internal static double aevm(double value, int precision)
    {
        return RoundToPrecision(value, precision);
    }

    internal static double aevm(double first, double second)
    {
        return AddRounded(first, second);
    }

    internal static double aevr(double first, double second)
    {
        return SubtractRounded(first, second);
    }
}
