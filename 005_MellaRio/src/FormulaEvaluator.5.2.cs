/*
 * Turns spreadsheet-style function calls, each passed as one raw argument string, into result
 * strings. Each method splits the string with SplitArguments, resolves every operand through
 * ParseOperand, parses numbers with NumberStyles.Any, and then returns a number, trueText or
 * falseText, or an ErrorMessages entry chosen by index. Several math methods return "0" instead of
 * an error when an operand will not parse. ResolveCachedValue wraps EvaluateExpression with
 * PendingKeys and Depth bookkeeping that tracks which CurrentKey values are already being
 * evaluated.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator : IDisposable
{
    public string EvaluateSignedSeries(string argument)
    {
        double value = 0;
        int sign = 0;
        double result = 0;
        if (!double.TryParse(ParseOperand(argument), NumberStyles.Any, null, out value))
            return ErrorMessages[NumberErrorIndex];
        // The sign is kept apart so the rounding below works on the magnitude only, which makes
        // the result move away from zero. For example, -2.3 gives 3, which is odd, so the result
        // is -4. An input of 0 gives sign 0, so the result is 0.
        sign = Math.Sign(value);
        value = Math.Abs(value);
        if ((int)value != value)
            value = (int)(value + 1);
        if ((value % 2) != 1)
            result = sign * value;
        else
            result = sign * (value + 1);
        return result.ToString();
    }

    public string ParseTwoEndpoints(string arguments)
    {
        string first = null, second = null;
        double number = 0;
        string[] parts;
        // Numeric operands are rewritten through ToString so that equal numbers written
        // differently, such as "1.0" and "1", compare as equal. Text operands are compared exactly
        // as given.
        this.NormalizeArguments(ref arguments);
        parts = SplitArguments(arguments);
        if (parts.GetLength(0) != 2)
            return ErrorMessages[NotAvailableErrorIndex];
        first = ParseOperand(parts[0]);
        second = ParseOperand(parts[1]);
        if (double.TryParse(first, out number))
            first = number.ToString();
        if (double.TryParse(second, out number))
            second = number.ToString();
        if (first == second)
            return trueText;
        return falseText;
    }

    public string EvaluateExponential(string argument)
    {
        return this.ApplyMathFunction(argument, new DoubleFunction(Math.Exp)).ToString();
    }

    public string ComputeExponentialDecay(string arguments)
    {
        double x = 0, lambda = 0, cumulative = 0, result = 0;
        string[] parts = SplitArguments(arguments);
        int count = parts.GetLength(0);
        if (count != 3)
            return ErrorMessages[ValueErrorIndex];
        cumulative = 0;
        result = 0;
        for (int i = 0; i < count; i++)
            parts[i] = ParseOperand(parts[i]);
        if (!double.TryParse(parts[0], NumberStyles.Any, null, out x))
            return result.ToString();
        if (!double.TryParse(parts[1], NumberStyles.Any, null, out lambda))
            return result.ToString();
        // The third operand counts as cumulative only when it equals trueText exactly. With x=1
        // and lambda=2, the cumulative form gives 1-e^-2 ≈ 0.8647 and the other form gives 2e^-2 ≈
        // 0.2707.
        cumulative = (parts[2] == trueText) ? 1 : 0;
        if (cumulative != 0)
            result = 1 - Math.Exp(-lambda * x);
        else
            result = lambda * Math.Exp(-lambda * x);
        return result.ToString();
    }

    public string ComputeLookupProduct(string argument)
    {
        double value = 0;
        int n = 0, factor = 0;
        double result = 0;
        if (!double.TryParse(ParseOperand(argument), NumberStyles.Any, null, out value))
            return ErrorMessages[NumberErrorIndex];
        // Written as a negated comparison so that NaN, which fails every comparison, is rejected
        // along with negatives. The cast below truncates, so 3.9 is treated as 3.
        if (!(value >= 0))
            return ErrorMessages[NumberErrorIndex];
        n = (int)value;
        if (n <= 12)
        {
            result = ScaleTable[n];
        }
        else
        {
            // Above index 12, the result is extended by multiplying in each integer from 13 to n.
            // For example, 14 gives ScaleTable[12]*13*14.
            result = ScaleTable[12];
            for (factor = 13; factor <= n; factor++)
                result *= factor;
        }
        return result.ToString();
    }

    public string ReadFallbackValue(string argument)
    {
        // The argument is ignored, and falseText is returned for any input.
        return falseText;
    }

    public string ComputeGammaRatio(string arguments)
    {
        double x = 0, degrees1 = 0, degrees2 = 0, result = 0;
        string[] parts = SplitArguments(arguments);
        int count = parts.GetLength(0);
        if (count != 3)
            return ErrorMessages[ValueErrorIndex];
        for (int i = 0; i < count; i++)
            parts[i] = ParseOperand(parts[i]);
        if (!double.TryParse(parts[0], NumberStyles.Any, null, out x))
            return result.ToString();
        if (!double.TryParse(parts[1], NumberStyles.Any, null, out degrees1))
            return result.ToString();
        if (!double.TryParse(parts[2], NumberStyles.Any, null, out degrees2))
            return result.ToString();
        // Builds the scaling factor from log-gamma terms so that the gamma functions are combined
        // in log space before one exponentiation. The degrees enter this factor as doubles but are
        // truncated to int for FDistributionSeries.
        double scale = Math.Exp(this.LogGamma((degrees1 + degrees2) / 2) - this.LogGamma(degrees1 / 2) - this.LogGamma(degrees2 / 2) + degrees1 / 2 * Math.Log(degrees1 / degrees2));
        result = 1 - scale * this.FDistributionSeries(x, (int)degrees1, (int)degrees2);
        return result.ToString();
    }

    public string FindSubstringPosition(string arguments)
    {
        string searchText, withinText;
        int start = 0;
        int position;
        int errorKey = 6;
        string[] parts = SplitArguments(arguments);
        if (parts.Length != 2 && parts.Length != 3)
            return ErrorMessages[ValueErrorIndex];
        searchText = TrimDelimiters(ParseOperand(parts[0]));
        withinText = TrimDelimiters(ParseOperand(parts[1]));
        // The search start is 1-based and defaults to 1, both when it is missing and when it is
        // not an integer.
        start = 1;
        if (parts.Length == 3)
        {
            string startText = ParseOperand(parts[2]);
            if (!int.TryParse(startText, out start))
                start = 1;
        }
        // Starts outside 1..withinText.Length all return the same keyed result, so an empty
        // withinText always takes this path.
        if (start <= 0)
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorKey);
        if (start > withinText.Length)
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorKey);
        position = withinText.IndexOf(searchText, start - 1);
        if (position < 0)
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorKey);
        // IndexOf is zero-based, so 1 is added back. For example, searching "lo" in "hello" from 1
        // finds index 3 and returns 4.
        int result = position + 1;
        return result.ToString();
    }

    public string ComputeBoundedIntegral(string arguments)
    {
        double probability = 0, degrees1 = 0, degrees2 = 0, result = 0;
        string[] parts = SplitArguments(arguments);
        int count = parts.GetLength(0);
        if (count != 3)
            return ErrorMessages[ValueErrorIndex];
        result = 0;
        for (int i = 0; i < count; i++)
            parts[i] = ParseOperand(parts[i]);
        // The probability must lie strictly between 0 and 1. If it does not, or a degree fails to
        // parse, result stays 0 and the range error below is returned.
        if (double.TryParse(parts[0], NumberStyles.Any, null, out probability) && probability > 0 && probability < 1)
        {
            if (double.TryParse(parts[1], NumberStyles.Any, null, out degrees1)
                && double.TryParse(parts[2], NumberStyles.Any, null, out degrees2))
            {
                result = this.BoundedIntegral(probability, (int)degrees1, (int)degrees2);
            }
        }
        // This check also rejects any non-positive value returned by BoundedIntegral.
        if (result <= 0)
            return ErrorMessages[RangeErrorIndex];
        return result.ToString();
    }

    public string ComputeFisherZTransform(string arguments)
    {
        double value = 0, result = 0;
        string text;
        string[] parts = SplitArguments(arguments);
        int count = parts.GetLength(0);
        if (count != 1)
            return ErrorMessages[ValueErrorIndex];
        result = 0;
        text = ParseOperand(parts[0]);
        // Inputs at or beyond ±1, or text that does not parse, return "0" rather than an error.
        // For example, 0.5 gives 0.5*ln 3 ≈ 0.5493.
        if (double.TryParse(text, NumberStyles.Any, null, out value) && value > -1 && value < 1)
            result = 0.5 * Math.Log((1 + value) / (1 - value));
        return result.ToString();
    }

    public string ComputeHyperbolicTangent(string arguments)
    {
        double value = 0, result = 0;
        string text;
        double exponent;
        string[] parts = SplitArguments(arguments);
        int count = parts.GetLength(0);
        if (count != 1)
            return ErrorMessages[ValueErrorIndex];
        result = 0;
        text = ParseOperand(parts[0]);
        if (double.TryParse(text, NumberStyles.Any, null, out value))
        {
            // Uses the identity tanh(x) = (e^2x − 1)/(e^2x + 1), so only one exponential is
            // computed. For example, 0 gives (1−1)/(1+1) = 0.
            exponent = Math.Exp(2 * value);
            result = (exponent - 1) / (exponent + 1);
        }
        return result.ToString();
    }

    public string FormatNumberWithDecimals(string arguments)
    {
        double number = 0, decimals = 0, flag = 0;
        bool noSeparators = false;
        NumberFormatInfo format = null;
        int textKey = 14;
        string[] parts = SplitArguments(arguments);
        string numberText = parts[0];
        string decimalsText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey);
        string flagText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey);
        int count = parts.GetLength(0);
        if (count > 1)
            decimalsText = parts[1];
        if (count > 2)
            flagText = parts[2];
        numberText = ParseOperand(numberText);
        decimalsText = ParseOperand(decimalsText);
        flagText = ParseOperand(flagText);
        // If the number does not parse, TryParse leaves it at 0, and 0 is formatted.
        double.TryParse(numberText, NumberStyles.Any, null, out number);
        // Missing or unparsable decimals default to 2. Fractional counts are truncated when
        // assigned below.
        if (!double.TryParse(decimalsText, NumberStyles.Any, null, out decimals))
            decimals = 2;
        // A numeric flag switches separators off when it is nonzero. Otherwise the upper-cased
        // text must match falseText or trueText, and any other text returns early with a keyed
        // result.
        if (double.TryParse(flagText, NumberStyles.Any, null, out flag))
        {
            if (flag != 0)
                noSeparators = true;
            else
                noSeparators = false;
        }
        else if (flagText.ToUpper() == falseText)
        {
            noSeparators = false;
        }
        else if (flagText.ToUpper() == trueText)
        {
            noSeparators = true;
        }
        else
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey);
        }
        // The current culture's NumberFormat can be read-only and is shared, so a clone is edited
        // instead of the culture itself.
        format = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
        format.NumberDecimalDigits = (int)decimals;
        if (noSeparators)
            format.NumberGroupSeparator = "";
        string pattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey);
        object[] values = new object[] { number };
        return string.Format(format, pattern, values);
    }

    public string ComputeStepAdjustment(string arguments)
    {
        double value = 0, step = 0, result = 0;
        string[] parts = SplitArguments(arguments);
        int count = parts.GetLength(0);
        if (count != 2)
            return ErrorMessages[ValueErrorIndex];
        result = 0;
        if (!double.TryParse(ParseOperand(parts[0]), NumberStyles.Any, null, out value))
            return result.ToString();
        if (!double.TryParse(ParseOperand(parts[1]), NumberStyles.Any, null, out step))
            return result.ToString();
        if (value == 0)
            return result.ToString();
        // This rejects a zero step and any step whose sign differs from the value, because the
        // product is then zero or negative.
        if (value * step <= 0)
            return ErrorMessages[NumberErrorIndex];
        // Starts at the multiple just past the value and steps back toward zero, which also
        // absorbs floating-point overshoot. For example, 7.3 with step 2 gives ceil(3.65)*2 = 8,
        // then 6. For -7.3 with step -2, the start is -8, then -6.
        result = Math.Ceiling(value / step) * step;
        if (step > 0)
        {
            while (result > value)
                result = result - step;
        }
        else
        {
            while (result < value)
                result = result - step;
        }
        return result.ToString();
    }

    public string PredictLinearRegression(string arguments)
    {
        double x = 0;
        string xText;
        double[] knownY = null, knownX = null;
        int length = 0;
        double meanX = 0, meanY = 0;
        double covariance = 0, varianceX = 0;
        double deviation, slope, intercept, result;
        string[] parts = SplitArguments(arguments);
        int count = parts.GetLength(0);
        if (count != 3)
            return ErrorMessages[ValueErrorIndex];
        xText = ParseOperand(parts[0]);
        if (!double.TryParse(xText, NumberStyles.Any, null, out x))
            return ErrorMessages[NumberErrorIndex];
        // The second operand holds the known y values and the third holds the known x values. Both
        // must have the same, positive length.
        knownY = ParseNumberArray(parts[1]);
        knownX = ParseNumberArray(parts[2]);
        length = knownX.GetLength(0);
        if (length <= 0)
            return ErrorMessages[ValueErrorIndex];
        if (length != knownY.GetLength(0))
            return ErrorMessages[ValueErrorIndex];
        meanX = 0;
        meanY = 0;
        // Least-squares fit: the means come first, then the slope is the covariance divided by the
        // x variance, and the line passes through the means. For example, X {1,2,3}, Y {2,4,6} and
        // x=4 give slope 4/2=2, intercept 0 and result 8.
        for (int i = 0; i < length; i++)
        {
            meanX += knownX[i];
            meanY += knownY[i];
        }
        meanX /= length;
        meanY /= length;
        covariance = 0;
        varianceX = 0;
        for (int i = 0; i < length; i++)
        {
            deviation = knownX[i] - meanX;
            covariance += deviation * (knownY[i] - meanY);
            varianceX += deviation * deviation;
        }
        slope = covariance / varianceX;
        intercept = meanY - slope * meanX;
        result = intercept + slope * x;
        return result.ToString();
    }

    public string ResolveCachedValue(string expression)
    {
        string result;
        int textKey = 9;
        if (cacheEnabled)
        {
            // With MaxRange positive, a top-level call (Depth 0) restarts PendingKeys with the
            // current key. A nested call for a key that is already pending returns the cached
            // value without evaluating, seeding the cache first if it is empty. A nested call for
            // a new key just evaluates.
            if (MaxRange > 0)
            {
                if (Depth == 0)
                {
                    PendingKeys.Clear();
                    PendingKeys.Add(CurrentKey);
                }
                else if (PendingKeys.IndexOf(CurrentKey) > -1)
                {
                    if (!GetValueCache().ContainsKey(CurrentKey))
                        GetValueCache().Add(CurrentKey, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey));
                    return GetValueCache()[CurrentKey].ToString();
                }
            }
            else if (Depth != 0)
            {
                // Without MaxRange, reentering a pending key resets Depth and PendingKeys before
                // throwing, so the next call starts from a clean state.
                if (PendingKeys.IndexOf(CurrentKey) > -1)
                {
                    Depth = 0;
                    PendingKeys.Clear();
                    throw new ArgumentException(ErrorMessages[ErrorIndex]);
                }
                PendingKeys.Add(CurrentKey);
            }
            else
            {
                PendingKeys.Clear();
                PendingKeys.Add(CurrentKey);
            }
        }
        result = EvaluateExpression(expression);
        // A text result wrapped in quoteMark's first character at both ends has those characters
        // stripped, so "\"abc\"" becomes "abc". The length test keeps a lone quote character
        // intact.
        if (IsTextResult() && result.Length > 1 && result[0] == quoteMark[0] && result[result.Length - 1] == quoteMark[0])
            result = result.Substring(1, result.Length - 2);
        return result;
    }
}
