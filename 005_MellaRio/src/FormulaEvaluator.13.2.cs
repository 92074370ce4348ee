internal partial class FormulaEvaluator
{
    /// <summary>
    /// Multiplies every numeric value among the comma-split arguments, expanding any argument that
    /// contains ':' into its range cells; for example "2,A1:A2" with A1 = 3 and A2 empty gives 6,
    /// because the empty cell is skipped rather than treated as zero.
    /// </summary>
    public string MultiplyValues(string A_0)
    {
        double product = 1;
        bool noValues = true;
        // Arguments are normalized in place before splitting, so SplitArguments sees the adjusted
        // text.
        this.NormalizeArguments(ref A_0);
        string[] arguments = SplitArguments(A_0);
        foreach (string argument in arguments)
        {
            string[] values = argument.IndexOf(':') > -1 ? GetRangeValues(argument) : new string[] { argument };
            foreach (string item in values)
            {
                string text;
                try
                {
                    text = ParseOperand(item);
                }
                catch (System.Exception ex)
                {
                    // A failing operand ends the whole product, and the exception message becomes
                    // the result.
                    return ex.Message;
                }
                double number;
                // Empty or non-numeric operands are skipped silently and do not count as values.
                if (text.Length > 0 && double.TryParse(text, System.Globalization.NumberStyles.Any, null, out number))
                {
                    product *= number;
                    noValues = false;
                }
            }
        }
        // The product starts at 1, so without this flag an argument list with no numbers would
        // yield 1.
        if (noValues)
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
        return product.ToString();
    }

    /// <summary>
    /// Takes rate, periods and payment, plus an optional future value and type (both default 0),
    /// and returns the present value of that payment stream.
    /// </summary>
    public string CalculateLoanRate(string A_0)
    {
        string[] arguments = SplitArguments(A_0);
        int count = arguments.GetLength(0);
        // Only three to five arguments are accepted; any other count returns the value error.
        if (count != 5 && count != 4 && count != 3)
            return ErrorMessages[ValueErrorIndex];

        double rate, periods, payment = 0, futureValue = 0, type = 0, result = 0;
        for (int i = 0; i < count; i++)
        {
            arguments[i] = ParseOperand(arguments[i]);
        }
        if (!double.TryParse(arguments[0], System.Globalization.NumberStyles.Any, null, out rate))
            return ErrorMessages[ahec];
        if (!double.TryParse(arguments[1], System.Globalization.NumberStyles.Any, null, out periods))
            return ErrorMessages[ahec];
        if (!double.TryParse(arguments[2], System.Globalization.NumberStyles.Any, null, out payment))
            return ErrorMessages[ahec];
        if (count != 3 && !double.TryParse(arguments[3], System.Globalization.NumberStyles.Any, null, out futureValue))
            return ErrorMessages[ahec];
        if (count > 4 && !double.TryParse(arguments[4], System.Globalization.NumberStyles.Any, null, out type))
            return ErrorMessages[ahec];

        // Any type whose magnitude exceeds 0.5 counts as 1 (payments at period start); anything
        // else counts as 0.
        type = System.Math.Abs(type) > 0.5 ? 1 : 0;
        double growth = System.Math.Pow(1 + rate, periods);
        // For example, rate 0.1, periods 2 and payment -100 give growth 1.21 and (-100 × (1 -
        // 1.21)) / (0.1 × 1.21) ≈ 173.55.
        result = ((payment * (1 + rate * type) * (1 - growth)) - (rate * futureValue)) / (rate * growth);
        return result.ToString();
    }

    /// <summary>
    /// Turns a quartile number into a percentile call on the same range, so quarter 1 becomes
    /// "range&lt;separator&gt;0.25" evaluated by EvaluatePercentile.
    /// </summary>
    public string GetQuarterAmount(string A_0)
    {
        double quarter;
        string[] arguments = SplitArguments(A_0);
        int count = arguments.GetLength(0);
        if (count != 2)
            return ErrorMessages[ValueErrorIndex];

        string quarterText = ParseOperand(arguments[1]);
        // NumberStyles.Integer makes fractional text such as "1.5" fail here and return the error.
        if (!double.TryParse(quarterText, System.Globalization.NumberStyles.Integer, null, out quarter))
            return ErrorMessages[ahec];
        // Only quarters 0 through 4 are valid, mapping to percentiles 0, 0.25, 0.5, 0.75 and 1.
        if (!(quarter >= 0) || !(quarter <= 4))
            return ErrorMessages[ahec];

        string range = arguments[0];
        object separator = GetArgumentSeparator();
        double percentile = quarter * 0.25;
        return EvaluatePercentile(range + separator + percentile.ToString());
    }

    public string ToRadians(string A_0)
    {
        double degrees;
        double radians = 0;
        if (!double.TryParse(ParseOperand(A_0), System.Globalization.NumberStyles.Any, null, out degrees))
            return ErrorMessages[ahec];
        // For example, 180 degrees becomes π and 90 becomes π/2.
        radians = (3.1415926535897931 * degrees) / 180;
        return radians.ToString();
    }

    /// <summary>
    /// The argument is ignored; one Random instance is created on first use and kept in
    /// randomSource, so later calls continue the same sequence.
    /// </summary>
    public string NextRandomValue(string A_0)
    {
        if (randomSource == null)
            randomSource = new System.Random();
        double value = randomSource.NextDouble();
        return value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
    }

    /// <summary>
    /// Ranks the first argument's number against the numeric cells of the range in the second
    /// argument, descending by default and ascending when the third argument is 1.
    /// </summary>
    public string CountMatchingRows(string A_0)
    {
        string[] arguments = SplitArguments(A_0);
        int count = arguments.GetLength(0);
        if (count != 2 && count != 3)
            return ErrorMessages[ValueErrorIndex];

        int rank = 0;
        double number;
        string text = ParseOperand(arguments[0]);
        // A non-numeric first argument, like a second argument that is not a range, returns "0"
        // instead of an error.
        if (!double.TryParse(text, System.Globalization.NumberStyles.Any, null, out number))
            return rank.ToString();

        double order = 0;
        if (count == 3)
        {
            text = ParseOperand(arguments[2]);
            // If the order text does not parse, TryParse leaves order at 0, which selects
            // descending order.
            double.TryParse(text, System.Globalization.NumberStyles.Integer, null, out order);
        }

        string range = arguments[1];
        double cellValue = 0;
        bool found = false;
        if (range.IndexOf(':') <= -1)
            return rank.ToString();

        string[] cells = GetRangeValues(range);
        foreach (string cell in cells)
        {
            try
            {
                text = ParseOperand(cell);
            }
            catch (System.Exception ex)
            {
                // When ThrowOnError is set, a pending exception is rethrown instead of returning
                // the message.
                if (ThrowOnError && GetPendingException() != null)
                    throw GetPendingException();
                return ex.Message;
            }
            if (!double.TryParse(text, System.Globalization.NumberStyles.Any, null, out cellValue))
                continue;

            // Rank counts cells strictly ahead of the number; for example, 5 against cells 7, 5
            // and 3 in descending order counts 7, and the match at 5 later adds one, giving 2.
            if (order != 1)
            {
                if (cellValue > number)
                    rank++;
                else if (cellValue == number)
                    found = true;
            }
            else
            {
                if (cellValue < number)
                    rank++;
                else if (cellValue == number)
                    found = true;
            }
        }

        // The extra one is added only when the number itself occurs in the range; otherwise the
        // result is just the count of cells ahead of it.
        if (found)
            rank++;
        return rank.ToString();
    }

    /// <summary>
    /// Solves for the per-period rate that makes the annuity formula yield the given payment, using
    /// Newton's method from a guess of 0.1 or the sixth argument.
    /// </summary>
    public string SolveInterestRate(string A_0)
    {
        string[] arguments = SplitArguments(A_0);
        int count = arguments.GetLength(0);
        if (count != 6 && count != 5 && count != 4 && count != 3)
            return ErrorMessages[ValueErrorIndex];

        double periods, payment, presentValue, futureValue = 0, type = 0, rate = 0.1;
        for (int i = 0; i < count; i++)
        {
            arguments[i] = ParseOperand(arguments[i]);
        }
        if (!double.TryParse(arguments[0], System.Globalization.NumberStyles.Any, null, out periods))
            return ErrorMessages[ahec];
        if (!double.TryParse(arguments[1], System.Globalization.NumberStyles.Any, null, out payment))
            return ErrorMessages[ahec];
        if (!double.TryParse(arguments[2], System.Globalization.NumberStyles.Any, null, out presentValue))
            return ErrorMessages[ahec];
        if (count != 3 && !double.TryParse(arguments[3], System.Globalization.NumberStyles.Any, null, out futureValue))
            return ErrorMessages[ahec];
        if (count > 4 && !double.TryParse(arguments[4], System.Globalization.NumberStyles.Any, null, out type))
            return ErrorMessages[ahec];
        if (count > 5 && !double.TryParse(arguments[5], System.Globalization.NumberStyles.Any, null, out rate))
            return ErrorMessages[ahec];

        type = System.Math.Abs(type) > 0.5 ? 1 : 0;

        // At most 20 Newton steps are taken; if no step falls below 1e-07, the error message is
        // returned.
        for (int iteration = 0; iteration < 20; iteration++)
        {
            double growthBase = System.Math.Abs(rate + 1);
            double growth = System.Math.Pow(growthBase, periods);
            double previousGrowth = System.Math.Pow(growthBase, periods - 1);
            // With g = (1 + rate)^periods, the modelled payment is rate × (fv + pv × g) / ((1 +
            // rate × type) × (1 - g)); this computes its numerator and denominator.
            double numerator = rate * (futureValue + presentValue * growth);
            double denominator = (1 + rate * type) * (1 - growth);
            double numeratorDerivative = futureValue + (presentValue * (growth + (rate * periods * previousGrowth)));
            double denominatorDerivative = ((1 + (rate * type)) * (-periods * previousGrowth)) + ((1 - growth) * type);
            // This is the quotient-rule derivative of that payment with respect to rate, built
            // from the two partial derivatives above.
            double derivative = ((numeratorDerivative * denominator) - (numerator * denominatorDerivative)) / (denominator * denominator);
            double difference = payment - numerator / denominator;
            // Because difference is payment minus model, dividing by the model's derivative and
            // adding the result moves rate toward the root.
            double step = difference / derivative;
            rate += step;
            if (System.Math.Abs(step) < 1e-07)
                return rate.ToString();
        }
        return ErrorMessages[ahec];
    }

    /// <summary>
    /// Returns the rightmost characters of the first argument, keeping surrounding quote marks
    /// intact when the text is quoted.
    /// </summary>
    public string StripAffix(string A_0)
    {
        string[] arguments = SplitArguments(A_0);
        int count = arguments.GetLength(0);
        if (count != 1 && count != 2)
            return ErrorMessages[ValueErrorIndex];

        string text = ParseOperand(arguments[0]);
        bool quoted = text.StartsWith(quoteMark) && text.EndsWith(quoteMark);

        string lengthText = count == 2
            ? arguments[1]
            : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        if (lengthText.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)) > -1)
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);

        // The length may itself be an expression; the result must parse as an integer, or
        // int.Parse throws.
        lengthText = EvaluateExpression(lengthText);
        // For quoted text, one is added to cover the closing quote; for example, "hello" in quotes
        // with length 3 takes 4 characters, "llo" plus the closing quote, and the opening quote is
        // then re-added.
        int length = int.Parse(lengthText) + (quoted ? 1 : 0);
        // A length longer than the text keeps the whole text.
        int start = text.Length >= length ? text.Length - length : 0;
        text = text.Substring(start);
        if (quoted && !text.StartsWith(quoteMark))
            text = quoteMark + text;
        return text;
    }

    public string RoundValue(string A_0)
    {
        double value = 0, digits = 0, result = 0;
        string valueText, digitsText;
        string[] arguments = SplitArguments(A_0);
        int count = arguments.GetLength(0);
        // A single argument is rounded through ApplyMathFunction with Math.Round rather than the
        // two-argument path below.
        if (count == 1)
            return this.ApplyMathFunction(A_0, new DoubleFunction(System.Math.Round)).ToString();
        if (count != 2)
            return ErrorMessages[ahec];

        valueText = ParseOperand(arguments[0]);
        digitsText = ParseOperand(arguments[1]);
        // An empty value or digits text leaves its default of 0 instead of failing.
        if (valueText.Length != 0 && !double.TryParse(valueText, System.Globalization.NumberStyles.Any, null, out value))
            return ErrorMessages[ahec];
        if (digitsText.Length != 0 && !double.TryParse(digitsText, System.Globalization.NumberStyles.Any, null, out digits))
            return ErrorMessages[ahec];

        // Positive digits round in decimal, away from zero, so fractions such as 2.675 are not
        // shifted by binary representation; the digit count is truncated to an int.
        if (digits > 0)
        {
            decimal rounded = new decimal(0);
            decimal exact = (decimal)value;
            rounded = System.Math.Round(exact, (int)digits, System.MidpointRounding.AwayFromZero);
            result = decimal.ToDouble(rounded);
        }
        else
        {
            // Zero or negative digits scale instead; for example, 1234.5 with -2 divides by 100,
            // rounds 12.345 to 12 and gives 1200.
            double scale = System.Math.Pow(10, -digits);
            result = System.Math.Round(value / scale, System.MidpointRounding.AwayFromZero) * scale;
        }
        return result.ToString();
    }

    /// <summary>
    /// Shifts the value toward zero by just under half a unit before calling RoundValue, so the
    /// away-from-zero rounding acts as truncation; for example, 2.7 becomes 2.2000000001 and rounds
    /// to 2, and -2.7 gives -2.
    /// </summary>
    public string RoundWithPrecision(string A_0)
    {
        double value = 0;
        string[] arguments = SplitArguments(A_0);
        int count = arguments.GetLength(0);
        if (count == 1)
        {
            // Unparsable input silently leaves the value at 0.
            double.TryParse(ParseOperand(A_0), System.Globalization.NumberStyles.Any, null, out value);
            value -= 0.4999999999 * System.Math.Sign(value);
            return RoundValue(string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), value));
        }
        if (count != 2)
            return ErrorMessages[ahec];

        double digits = 0;
        double.TryParse(ParseOperand(arguments[0]), System.Globalization.NumberStyles.Any, null, out value);
        double.TryParse(ParseOperand(arguments[1]), System.Globalization.NumberStyles.Any, null, out digits);
        // The shift is scaled to the requested precision; for example, 3.14159 with 1 digit
        // subtracts 0.04999999999 and rounds to 3.1.
        value -= 0.4999999999 * System.Math.Pow(10, -digits) * System.Math.Sign(value);
        return RoundValue(string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), value, GetArgumentSeparator(), digits));
    }
}
