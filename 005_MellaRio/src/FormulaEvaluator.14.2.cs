/*
 * Spreadsheet-style functions for the formula evaluator: rounding, sign, trigonometric wrappers,
 * statistics and text replacement. Each method takes the raw argument text, breaks it up with
 * SplitArguments, SplitOperands, ParseNumbers or ParseNumbersWithText, and resolves each piece
 * through ParseOperand or an evaluation helper. Each returns its result as a string, so failures
 * come back as an ErrorMessages entry rather than an exception. The exception is GetSign, which
 * rethrows a pending exception when ThrowOnError is set.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator : System.IDisposable {
    // --- Functions ---

    /// <summary>
    /// [Method] Rounds a numeric value away from zero to a specified number of decimal places
    /// </summary>
    public string RoundValue2(string arguments)
    {
        // Every TryParse here leaves value at 0 on failure, so unparsable input rounds to "0"
        // instead of returning an error.
        double value = 0d;
        string[] parts = SplitArguments(arguments);
        int count = parts.GetLength(0);
        // With one argument the whole argument string is parsed and rounded to an integer. Adding
        // just under 0.5 before rounding away from zero pushes any fractional part outward: 2.1
        // becomes 2.5999999999 and rounds to 3, and -2.1 rounds to -3.
        if (count == 1)
        {
            double.TryParse(ParseOperand(arguments), NumberStyles.Any, null, out value);
            if (value > 0d)
                value += 0.4999999999;
            else if (value < 0d)
                value -= 0.4999999999;
            value = Math.Round(value, 0, MidpointRounding.AwayFromZero);
            // The number is formatted through the format string returned by
            // RecordTableEnumerator.b, the same as the two-argument path.
            return string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), value);
        }
        if (count != 2)
            return ErrorMessages[ahec];

        double digits = 0d;
        double.TryParse(ParseOperand(parts[0]), NumberStyles.Any, null, out value);
        double.TryParse(ParseOperand(parts[1]), NumberStyles.Any, null, out digits);
        // A fractional digit count is raised to the next integer, so 1.2 means 2 places and -1.5
        // means -1.
        digits = Math.Ceiling(digits);
        if (digits >= 0d)
        {
            // The outward offset is scaled to the target precision: at 2 digits, 1.231 becomes
            // 1.235999999 and rounds to 1.24.
            if (value > 0d)
                value += 0.4999999999 / Math.Pow(10d, digits);
            else if (value < 0d)
                value -= 0.4999999999 / Math.Pow(10d, digits);
            value = Math.Round(value, (int)digits, MidpointRounding.AwayFromZero);
        }
        else
        {
            // For negative digits the value is shifted right, pushed outward by 0.49999, rounded
            // to an integer and shifted back. With -2 digits, 1234 becomes 12.34, then 12.83999,
            // then 13, and finally 1300.
            if (value > 0d)
                value = value / Math.Pow(10d, -digits) + 0.49999;
            else if (value < 0d)
                value = value / Math.Pow(10d, -digits) - 0.49999;
            value = Math.Round(value, 0, MidpointRounding.AwayFromZero) * Math.Pow(10d, -digits);
        }
        return string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), value);
    }

    /// <summary>
    /// [Method] Squares a numeric value
    /// </summary>
    public string SquareValue(string argument)
    {
        string text = EvaluateSlope(argument);
        double value = 0d;
        // A result that does not parse yields "0", because TryParse zeroes value on failure.
        if (double.TryParse(text, NumberStyles.Any, null, out value))
            value *= value;
        return value.ToString();
    }

    /// <summary>
    /// [Method] Extracts seconds component from a time/date string
    /// </summary>
    public string GetSecond(string argument)
    {
        // DateTime.Now is the fallback when neither date parsing nor serial parsing succeeds
        // below.
        DateTime date = DateTime.Now;
        argument = ParseOperand(argument);
        // Quoted text is stripped of its quote marks and parsed as a date, with no numeric
        // fallback.
        if (argument.IndexOf(quoteMark) > -1)
        {
            argument = argument.Replace(quoteMark, "");
            date = DateTime.Parse(argument);
        }
        else
        {
            try
            {
                date = DateTime.Parse(argument);
            }
            catch
            {
                double serial;
                // Unquoted text that is not a date is read as an OLE Automation serial number, so
                // 0.5 is noon and gives second 0.
                if (double.TryParse(argument, NumberStyles.Any, null, out serial))
                    date = DateTime.FromOADate(serial);
            }
        }
        int second = date.Second;
        return second.ToString();
    }

    /// <summary>
    /// [Method] Determines sign of a number (-1, 0, or 1)
    /// </summary>
    public string GetSign(string argument)
    {
        // The sign is found by one of three routes, tried in order: a plain number, an expression,
        // then the first numeric operand.
        NumberStyles styles = NumberStyles.Number | NumberStyles.AllowExponent;
        int sign = 0;
        double number;
        string text;

        // Text that does not start with a letter and holds no list separator or colon must be a
        // literal number; otherwise the number error is returned.
        if (argument.Length > 0 && !char.IsLetter(argument[0])
            && argument.IndexOfAny(new char[] { GetListSeparator(), ':' }) == -1)
        {
            if (!double.TryParse(argument, styles, null, out number))
                return ErrorMessages[NumberErrorIndex2];
            sign = Math.Sign(number);
            return sign.ToString();
        }

        // Text starting with one of these characters, or containing any SeparatorChars, is
        // evaluated as a whole expression after braces are turned into parentheses.
        if (argument.Length > 0 && (argument[0] == '\u0092' || argument[0] == 'u' || argument[0] == 'n'
            || argument.IndexOfAny(SeparatorChars) > -1))
        {
            argument = argument.Replace('{', '(');
            argument = argument.Replace('}', ')');
            try
            {
                text = EvaluateExpression(argument);
            }
            catch (Exception ex)
            {
                // A pending exception is rethrown only when ThrowOnError is set; otherwise the
                // exception message becomes the result.
                if (ThrowOnError && GetPendingException() != null)
                    throw GetPendingException();
                return ex.Message;
            }
            if (!double.TryParse(text, styles, null, out number))
                return ErrorMessages[NumberErrorIndex2];
            sign = Math.Sign(number);
            return sign.ToString();
        }

        // Each remaining operand is resolved in turn, and the sign of the first one that parses as
        // a number is returned. If none parses, the result is "0".
        string[] operands = SplitOperands(argument);
        for (int i = 0; i < operands.Length; i++)
        {
            try
            {
                text = ParseOperand(operands[i]);
            }
            catch (Exception ex)
            {
                if (ThrowOnError && GetPendingException() != null)
                    throw GetPendingException();
                return ex.Message;
            }
            if (text.Length > 0 && double.TryParse(text, styles, null, out number))
            {
                sign = Math.Sign(number);
                return sign.ToString();
            }
        }
        return sign.ToString();
    }

    /// <summary>
    /// [Method] Computes sine of a value
    /// </summary>
    public string ApplySine(string argument)
    {
        // ApplyMathFunction resolves the argument and applies the delegate; its result is
        // converted to a string.
        return this.ApplyMathFunction(argument, new DoubleFunction(Math.Sin)).ToString();
    }

    /// <summary>
    /// [Method] Computes hyperbolic sine (sinh) of a value
    /// </summary>
    public string ApplySinh(string argument)
    {
        return this.ApplyMathFunction(argument, new DoubleFunction(Math.Sinh)).ToString();
    }

    /// <summary>
    /// [Method] Computes skewness of a data set
    /// </summary>
    public string CalculateSkewness(string arguments)
    {
        double[] values = ParseNumbers(arguments);
        int count = values.GetLength(0);
        // At least three values are required because the formula divides by (n - 1)(n - 2).
        if (count < 3)
            return ErrorMessages[ahec];

        double mean = 0d;
        // ComputeStdDev returns the deviation and supplies the mean through its out parameter;
        // both feed the cubed standardized terms.
        double deviation = this.ComputeStdDev(values, out mean);
        double sum = 0d;
        for (int i = 0; i < count; i++)
            sum += Math.Pow((values[i] - mean) / deviation, 3d);
        // The sum of cubes is scaled by n / ((n - 1)(n - 2)). For 1, 2 and 3 the cubes are -1, 0
        // and 1, so the result is 0.
        double result = count * sum / (count - 1) / (count - 2);
        return result.ToString();
    }

    /// <summary>
    /// [Method] Computes the standardized value (x - mean) / deviation
    /// </summary>
    public string CalculateRatio(string arguments)
    {
        string[] parts = SplitArguments(arguments);
        int count = parts.GetLength(0);
        // Exactly three arguments are required: the value, the mean and the deviation. Example: (7
        // - 5) / 2 gives 1.
        if (count != 3)
            return ErrorMessages[ErrorIndex3];

        double value, mean, deviation;
        double result = 0d;
        for (int i = 0; i < count; i++)
            parts[i] = ParseOperand(parts[i]);
        if (!double.TryParse(parts[0], NumberStyles.Any, null, out value))
            return ErrorMessages[ahec];
        if (!double.TryParse(parts[1], NumberStyles.Any, null, out mean))
            return ErrorMessages[ahec];
        if (!double.TryParse(parts[2], NumberStyles.Any, null, out deviation))
            return ErrorMessages[ahec];
        result = (value - mean) / deviation;
        return result.ToString();
    }

    /// <summary>
    /// [Method] Computes the slope of the linear regression line between two data sets
    /// </summary>
    public string CalculateSlope(string arguments)
    {
        string[] parts = SplitArguments(arguments);
        int count = parts.GetLength(0);
        // The first argument is the known y values and the second the known x values. Both sets
        // must have the same length, and that length must be greater than 2.
        if (count != 2)
            return ErrorMessages[ValueErrorIndex];

        double[] knownY = ParseNumbers(parts[0]);
        double[] knownX = ParseNumbers(parts[1]);
        int length = knownX.GetLength(0);
        if (length <= 2 || length != knownY.GetLength(0))
            return ErrorMessages[ValueErrorIndex];

        double meanX = 0d;
        double meanY = 0d;
        for (int i = 0; i < length; i++)
        {
            meanX += knownX[i];
            meanY += knownY[i];
        }
        meanX /= length;
        meanY /= length;

        double products = 0d;
        double squares = 0d;
        for (int i = 0; i < length; i++)
        {
            double deltaX = knownX[i] - meanX;
            products += deltaX * (knownY[i] - meanY);
            squares += deltaX * deltaX;
        }
        // The slope is the sum of cross-deviations divided by the sum of squared x-deviations. For
        // x = 1, 2, 3 and y = 2, 4, 6 this is 4 / 2 = 2.
        double slope = products / squares;
        return slope.ToString();
    }

    /// <summary>
    /// [Method] Gets the k-th smallest value from a data array
    /// </summary>
    public string CalculatePercentile(string arguments)
    {
        string[] parts = SplitArguments(arguments);
        int count = parts.GetLength(0);
        if (count != 2)
            return ErrorMessages[ValueErrorIndex];

        string text = ParseOperand(parts[1]);
        double number;
        // NumberStyles.Integer rejects a fractional position such as 2.5, which returns the error.
        if (!double.TryParse(text, NumberStyles.Integer, null, out number))
            return ErrorMessages[ahec];

        int position = (int)number;
        double[] values = ParseNumbers(parts[0]);
        // The position is 1-based and must lie within the data count.
        if (position < 1 || position > values.GetLength(0))
            return ErrorMessages[ahec];

        // The parsed array is sorted in place before indexing. For 5, 1, 3 with position 2,
        // sorting gives 1, 3, 5 and the result is 3.
        Array.Sort<double>(values);
        return values[position - 1].ToString();
    }

    /// <summary>
    /// [Method] Computes square root of a value
    /// </summary>
    public string ApplySqrt(string argument)
    {
        return this.ApplyMathFunction(argument, new DoubleFunction(Math.Sqrt)).ToString();
    }

    /// <summary>
    /// [Method] Computes the standardized value (x - mean) / deviation, giving zero when an argument is not a number
    /// </summary>
    public string CalculateRatioOfDifference(string arguments)
    {
        string[] parts = SplitArguments(arguments);
        int count = parts.GetLength(0);
        if (count != 3)
            return ErrorMessages[ValueErrorIndex];

        double value, mean;
        double deviation = 0d;
        double result = 0d;
        for (int i = 0; i < count; i++)
            parts[i] = ParseOperand(parts[i]);
        // The parses short-circuit, so a failure in any of the three arguments leaves result at 0
        // and the method returns "0" instead of an error.
        if (double.TryParse(parts[0], NumberStyles.Any, null, out value)
            && double.TryParse(parts[1], NumberStyles.Any, null, out mean)
            && double.TryParse(parts[2], NumberStyles.Any, null, out deviation))
        {
            result = (value - mean) / deviation;
        }
        return result.ToString();
    }

    /// <summary>
    /// [Method] Computes the standard deviation of the numbers in a data set
    /// </summary>
    public string StandardDeviation(string arguments)
    {
        double[] values = ParseNumbers(arguments);
        int count = values.GetLength(0);
        // Fewer than two numbers returns the error before ComputeStdDev is called.
        if (count < 2)
            return ErrorMessages[ahec];
        double mean = 0d;
        return this.ComputeStdDev(values, out mean).ToString();
    }

    /// <summary>
    /// [Method] Computes the standard deviation of a data set, text values included
    /// </summary>
    public string SampleStandardDeviation(string arguments)
    {
        // The data is gathered with ParseNumbersWithText instead of ParseNumbers; the computation
        // is otherwise the same as StandardDeviation.
        double[] values = ParseNumbersWithText(arguments);
        int count = values.GetLength(0);
        if (count < 2)
            return ErrorMessages[ahec];
        double mean = 0d;
        return this.ComputeStdDev(values, out mean).ToString();
    }

    /// <summary>
    /// [Method] Computes population standard deviation of a data set from the sample deviation using sqrt(n-1)/sqrt(n)
    /// </summary>
    public string ConvertSampleToPopulationDeviation(string arguments)
    {
        double[] values = ParseNumbers(arguments);
        int count = values.GetLength(0);
        if (count < 2)
            return ErrorMessages[ahec];
        double mean = 0d;
        double deviation = this.ComputeStdDev(values, out mean);
        // The deviation is multiplied by sqrt(n - 1) / sqrt(n). For n = 4 the factor is sqrt(3) /
        // 2, about 0.866.
        return (deviation * Math.Sqrt((double)(count - 1)) / Math.Sqrt((double)count)).ToString();
    }

    /// <summary>
    /// [Method] Computes population standard deviation of a data set, text values included, using sqrt(n-1)/sqrt(n)
    /// </summary>
    public string PopulationStandardDeviation(string arguments)
    {
        // This combines the text-including parse of SampleStandardDeviation with the sqrt(n - 1) /
        // sqrt(n) scaling.
        double[] values = ParseNumbersWithText(arguments);
        int count = values.GetLength(0);
        if (count < 2)
            return ErrorMessages[ahec];
        double mean = 0d;
        double deviation = this.ComputeStdDev(values, out mean);
        return (deviation * Math.Sqrt((double)(count - 1)) / Math.Sqrt((double)count)).ToString();
    }

    /// <summary>
    /// [Method] Computes the standard error of the predicted y values of a linear regression between two data sets
    /// </summary>
    public string CalculateCorrelation(string arguments)
    {
        string[] parts = SplitArguments(arguments);
        int count = parts.GetLength(0);
        if (count != 2)
            return ErrorMessages[ValueErrorIndex];

        double[] knownY = ParseNumbers(parts[0]);
        double[] knownX = ParseNumbers(parts[1]);
        int length = knownX.GetLength(0);
        // The length checks match CalculateSlope. Requiring more than two points keeps the divisor
        // (length - 2) positive.
        if (length <= 2 || length != knownY.GetLength(0))
            return ErrorMessages[ValueErrorIndex];

        double meanX = 0d;
        double meanY = 0d;
        for (int i = 0; i < length; i++)
        {
            meanX += knownX[i];
            meanY += knownY[i];
        }
        meanX /= length;
        meanY /= length;

        double products = 0d;
        double squaresX = 0d;
        double squaresY = 0d;
        for (int i = 0; i < length; i++)
        {
            double deltaX = knownX[i] - meanX;
            double deltaY = knownY[i] - meanY;
            products += deltaX * deltaY;
            squaresX += deltaX * deltaX;
            squaresY += deltaY * deltaY;
        }
        // The result is sqrt((Syy - Sxy² / Sxx) / (n - 2)). For the points (1, 2), (2, 4), (3, 6),
        // Syy = 8, Sxy = 4 and Sxx = 2, so the result is 0.
        double result = Math.Sqrt((squaresY - products * products / squaresX) / (length - 2));
        return result.ToString();
    }

    /// <summary>
    /// [Method] Replaces all occurrences of a text, or only the given occurrence, with another text
    /// </summary>
    public string ReplaceOccurrence(string arguments)
    {
        string[] parts = SplitArguments(arguments);
        // Three arguments replace every occurrence; a fourth argument picks a single occurrence by
        // its 1-based number.
        if (parts.Length != 3 && parts.Length != 4)
            return ErrorMessages[ValueErrorIndex];

        // Each text argument is resolved and then passed through TrimDelimiters before use.
        string text = TrimDelimiters(ParseOperand(parts[0]));
        string oldText = TrimDelimiters(ParseOperand(parts[1]));
        string newText = TrimDelimiters(ParseOperand(parts[2]));
        if (parts.Length == 3)
        {
            text = text.Replace(oldText, newText);
        }
        else
        {
            string instanceText = ParseOperand(parts[3]);
            double instance = 0d;
            // An instance that is not an integer leaves the text unchanged.
            if (double.TryParse(instanceText, NumberStyles.Integer, null, out instance))
            {
                int remaining = (int)instance;
                int index = -1;
                // Each search starts one character after the previous match, so overlapping
                // matches are counted. For "abab" with "ab" and instance 2, the matches are at 0
                // and then 2.
                while (remaining > 0)
                {
                    if ((index = text.IndexOf(oldText, index + 1)) <= -1)
                        break;
                    remaining--;
                }
                // A replacement happens only when the requested occurrence exists. An instance of
                // 0 or less leaves index at -1, so nothing is replaced.
                if (remaining == 0 && index > -1)
                    text = text.Substring(0, index) + newText + text.Substring(index + oldText.Length);
            }
        }
        // The result is wrapped in quote marks so it is read as a text value.
        return quoteMark + text + quoteMark;
    }
}
