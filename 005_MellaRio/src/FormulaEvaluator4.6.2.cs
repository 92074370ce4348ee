/*
 * Evaluates spreadsheet-style worksheet functions, each taking its raw argument text and returning
 * the result as text. Most methods split the text with SplitTokens, resolve each piece through
 * EvaluateOperand, parse numbers with the current culture and format results with it too. Failures
 * become an entry of errorStrings, a literal "0", or a string from RecordTableEnumerator.b,
 * depending on the method. The boolean functions share trueText and falseText. ResolveReference
 * uses shared fields (cacheEnabled, depth, cycleFlag, activeNames and the result cache) to stop a
 * formula that refers back to itself from recursing forever.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator4 : IDisposable
{
    // rounds a number away from zero up to the nearest even integer
    public string EvaluateSign(string A_0)
    {
        double value;
        double result = 0d;
        if (!double.TryParse(EvaluateOperand(A_0), NumberStyles.Any, null, out value))
        {
            return errorStrings[ValueErrorIndex];
        }
        // Keep the sign apart so that rounding works on the magnitude; zero gives sign 0, so the
        // result is 0. Example: -2.5 has magnitude 2.5, which rounds up to 3, is odd, becomes 4,
        // and gives -4.
        int sign = Math.Sign(value);
        value = Math.Abs(value);
        // A magnitude with a fraction is truncated and raised by one, so 2.1 becomes 3 and whole
        // values stay as they are.
        if ((int)value != value)
        {
            value = (int)(value + 1d);
        }
        if (value % 2d == 1d)
        {
            result = sign * (value + 1d);
        }
        else
        {
            result = sign * value;
        }
        return result.ToString();
    }

    // compares two arguments, numbers by their normalized text
    public string EvaluateEquality(string A_0)
    {
        double number;
        NormalizeArguments(ref A_0);
        string[] args = SplitTokens(A_0);
        if (args.GetLength(0) != 2)
        {
            return errorStrings[DefaultResultIndex];
        }
        string first = EvaluateOperand(args[0]);
        string second = EvaluateOperand(args[1]);
        // Numbers are parsed and formatted again so that different spellings of one value, such as
        // "1.0" and "1", compare equal; other text is compared exactly and is case-sensitive.
        if (double.TryParse(first, out number))
        {
            first = number.ToString();
        }
        if (double.TryParse(second, out number))
        {
            second = number.ToString();
        }
        if (first == second)
        {
            return trueText;
        }
        return falseText;
    }

    // e raised to the power of the argument
    public string EvaluateExponential(string A_0)
    {
        return EvaluateWithFunction(A_0, new DoubleFunction(Math.Exp)).ToString();
    }

    // exponential distribution: density or cumulative
    public string EvaluateExponentialDistribution(string A_0)
    {
        double x, lambda;
        double result = 0d;
        string[] args = SplitTokens(A_0);
        int count = args.GetLength(0);
        if (count != 3)
        {
            return errorStrings[ResultIndex];
        }
        for (int i = 0; i < count; i++)
        {
            args[i] = EvaluateOperand(args[i]);
        }
        // Operands that are not numbers give "0", not an error value.
        if (!double.TryParse(args[0], NumberStyles.Any, null, out x))
        {
            return result.ToString();
        }
        if (!double.TryParse(args[1], NumberStyles.Any, null, out lambda))
        {
            return result.ToString();
        }
        // Only a third argument exactly equal to trueText picks the cumulative form. Example: x=1
        // and lambda=2 give 1-e^-2 ≈ 0.8647 when cumulative and 2e^-2 ≈ 0.2707 as a density.
        bool cumulative = args[2] == trueText;
        if (cumulative)
        {
            result = 1d - Math.Exp(-lambda * x);
        }
        else
        {
            result = lambda * Math.Exp(-lambda * x);
        }
        return result.ToString();
    }

    // factorial of a non-negative number
    public string EvaluateCumulativeDays(string A_0)
    {
        double value;
        double result = 0d;
        if (!double.TryParse(EvaluateOperand(A_0), NumberStyles.Any, null, out value))
        {
            return errorStrings[ValueErrorIndex];
        }
        // Written as a negated comparison, so NaN is rejected along with negative values.
        if (!(value >= 0d))
        {
            return errorStrings[ValueErrorIndex];
        }
        // A fractional input is truncated, so 5.9 is treated as 5.
        int n = (int)value;
        if (n <= 12)
        {
            result = factorials[n];
        }
        else
        {
            // Past the table, the product goes on from entry 12: n=14 gives factorials[12]*13*14.
            // Above about 170 the double overflows to infinity.
            result = factorials[12];
            for (int i = 13; i <= n; i++)
            {
                result *= i;
            }
        }
        return result.ToString();
    }

    public string EvaluateFalse(string A_0)
    {
        return falseText;
    }

    // right-tailed F distribution
    public string EvaluateBetaDistribution(string A_0)
    {
        double x, degrees1, degrees2;
        double result = 0d;
        string[] args = SplitTokens(A_0);
        int count = args.GetLength(0);
        if (count != 3)
        {
            return errorStrings[ResultIndex];
        }
        for (int i = 0; i < count; i++)
        {
            args[i] = EvaluateOperand(args[i]);
        }
        if (!double.TryParse(args[0], NumberStyles.Any, null, out x))
        {
            return result.ToString();
        }
        if (!double.TryParse(args[1], NumberStyles.Any, null, out degrees1))
        {
            return result.ToString();
        }
        if (!double.TryParse(args[2], NumberStyles.Any, null, out degrees2))
        {
            return result.ToString();
        }
        // The factor is Γ((d1+d2)/2) / (Γ(d1/2)·Γ(d2/2)) · (d1/d2)^(d1/2), built in log space so
        // the gamma values cannot overflow. It uses the degrees as given, while the helper below
        // gets them truncated to int.
        double factor = Math.Exp(LogGamma((degrees1 + degrees2) / 2d) - LogGamma(degrees1 / 2d) - LogGamma(degrees2 / 2d) + degrees1 / 2d * Math.Log(degrees1 / degrees2));
        result = 1d - factor * FDistributionCumulative(x, (int)degrees1, (int)degrees2);
        return result.ToString();
    }

    // one-based position of a text inside another text
    public string EvaluateFind(string A_0)
    {
        int key = 13;
        int start;
        string[] args = SplitTokens(A_0);
        if (args.Length != 2 && args.Length != 3)
        {
            return errorStrings[ResultIndex];
        }
        string findText = UnquoteText(EvaluateOperand(args[0]));
        string withinText = UnquoteText(EvaluateOperand(args[1]));
        start = 1;
        if (args.Length == 3)
        {
            string startText = EvaluateOperand(args[2]);
            // A start that is not an integer quietly falls back to 1.
            if (!int.TryParse(startText, out start))
            {
                start = 1;
            }
        }
        // An empty text has length 0, so every start fails this check.
        if (start <= 0 || start > withinText.Length)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        }
        // The one-based start becomes a zero-based index. Example: finding "b" in "abcb" from 3
        // searches from index 2, finds 3 and returns "4".
        int position = withinText.IndexOf(findText, start - 1);
        if (position < 0)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        }
        return (position + 1).ToString();
    }

    // inverse of the F distribution
    public string EvaluateBinomial(string A_0)
    {
        double probability, degrees1, degrees2;
        double result = 0d;
        string[] args = SplitTokens(A_0);
        int count = args.GetLength(0);
        if (count != 3)
        {
            return errorStrings[ResultIndex];
        }
        for (int i = 0; i < count; i++)
        {
            args[i] = EvaluateOperand(args[i]);
        }
        // The checks short-circuit, so a probability outside the open interval (0,1) is rejected
        // before the degrees are parsed.
        if (double.TryParse(args[0], NumberStyles.Any, null, out probability)
            && probability > 0d
            && probability < 1d
            && double.TryParse(args[1], NumberStyles.Any, null, out degrees1)
            && double.TryParse(args[2], NumberStyles.Any, null, out degrees2))
        {
            result = SolveLogRatioRoot(probability, (int)degrees1, (int)degrees2);
        }
        // A result left at 0 by failed parsing, or a non-positive root, gives the number error.
        if (result <= 0d)
        {
            return errorStrings[NumberErrorIndex];
        }
        return result.ToString();
    }

    // Fisher transformation
    public string EvaluateFisher(string A_0)
    {
        double value;
        double result;
        string[] args = SplitTokens(A_0);
        if (args.GetLength(0) != 1)
        {
            return errorStrings[ResultIndex];
        }
        result = 0d;
        string text = EvaluateOperand(args[0]);
        // Inputs that are not numbers, or that lie outside the open interval (-1,1) where the
        // logarithm is defined, give "0". Example: 0.5 gives 0.5·ln 3 ≈ 0.5493.
        if (double.TryParse(text, NumberStyles.Any, null, out value) && value > -1d && value < 1d)
        {
            result = 0.5 * Math.Log((1d + value) / (1d - value));
        }
        return result.ToString();
    }

    // hyperbolic tangent
    public string EvaluateTanh(string A_0)
    {
        double value;
        double result;
        string[] args = SplitTokens(A_0);
        if (args.GetLength(0) != 1)
        {
            return errorStrings[ResultIndex];
        }
        result = 0d;
        string text = EvaluateOperand(args[0]);
        if (double.TryParse(text, NumberStyles.Any, null, out value))
        {
            // tanh x = (e^2x - 1)/(e^2x + 1), computed with a single exponential.
            double power = Math.Exp(2d * value);
            result = (power - 1d) / (power + 1d);
        }
        return result.ToString();
    }

    // formats a number with a fixed count of decimals, optionally without group separators
    public string EvaluateFixed(string A_0)
    {
        double number, decimals, flag;
        bool noCommas;
        int key = 18;
        string[] args = SplitTokens(A_0);
        // The first argument is read without checking the count; the other two default to the text
        // from b when absent.
        string numberText = args[0];
        string decimalsText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        string commasText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        int count = args.GetLength(0);
        if (count > 1)
        {
            decimalsText = args[1];
        }
        if (count > 2)
        {
            commasText = args[2];
        }
        numberText = EvaluateOperand(numberText);
        decimalsText = EvaluateOperand(decimalsText);
        commasText = EvaluateOperand(commasText);
        // A number that fails to parse is left at 0 by TryParse.
        double.TryParse(numberText, NumberStyles.Any, null, out number);
        if (!double.TryParse(decimalsText, NumberStyles.Any, null, out decimals))
        {
            // The decimal count defaults to 2 and is truncated when cast, so 2.7 gives 2 digits.
            // The NumberDecimalDigits setter throws for values outside 0 to 99.
            decimals = 2d;
        }
        if (double.TryParse(commasText, NumberStyles.Any, null, out flag))
        {
            noCommas = flag != 0d;
        }
        else if (commasText.ToUpper() == falseText)
        {
            noCommas = false;
        }
        else if (commasText.ToUpper() == trueText)
        {
            noCommas = true;
        }
        else
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        }
        // The culture's own format can be read-only, so a writable clone is changed instead.
        NumberFormatInfo format = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
        format.NumberDecimalDigits = (int)decimals;
        if (noCommas)
        {
            format.NumberGroupSeparator = "";
        }
        string pattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        return string.Format(format, pattern, new object[] { number });
    }

    // rounds a number toward zero to a multiple of the significance
    public string EvaluateCeiling(string A_0)
    {
        double number, significance;
        double result;
        string[] args = SplitTokens(A_0);
        if (args.GetLength(0) != 2)
        {
            return errorStrings[ResultIndex];
        }
        result = 0d;
        if (!double.TryParse(EvaluateOperand(args[0]), NumberStyles.Any, null, out number))
        {
            return result.ToString();
        }
        if (!double.TryParse(EvaluateOperand(args[1]), NumberStyles.Any, null, out significance))
        {
            return result.ToString();
        }
        // Zero returns "0" before the sign check, so a zero number with any significance, even
        // zero, succeeds.
        if (number == 0d)
        {
            return result.ToString();
        }
        // Mixed signs, or a zero significance with a nonzero number, give the value error.
        if (number * significance <= 0d)
        {
            return errorStrings[ValueErrorIndex];
        }
        // Ceiling of the quotient can land one step beyond the number, and the loops step back
        // toward zero. Example: 7 with 2 gives 8, then 6; -7 with -2 gives -8, then -6.
        result = Math.Ceiling(number / significance) * significance;
        if (significance > 0d)
        {
            while (result > number)
            {
                result -= significance;
            }
        }
        else
        {
            while (result < number)
            {
                result -= significance;
            }
        }
        return result.ToString();
    }

    // value predicted for x by the linear regression of known y on known x
    public string EvaluateForecast(string A_0)
    {
        double x;
        string[] args = SplitTokens(A_0);
        if (args.GetLength(0) != 3)
        {
            return errorStrings[ResultIndex];
        }
        string xText = EvaluateOperand(args[0]);
        if (!double.TryParse(xText, NumberStyles.Any, null, out x))
        {
            return errorStrings[ValueErrorIndex];
        }
        // The second argument holds the known y values and the third the known x values, and they
        // are paired by index.
        double[] knownY = ParseNumericValues(args[1]);
        double[] knownX = ParseNumericValues(args[2]);
        int count = knownX.GetLength(0);
        if (count <= 0 || count != knownY.GetLength(0))
        {
            return errorStrings[ResultIndex];
        }
        double meanX = 0d;
        double meanY = 0d;
        for (int i = 0; i < count; i++)
        {
            meanX += knownX[i];
            meanY += knownY[i];
        }
        meanX /= count;
        meanY /= count;
        double covariance = 0d;
        double variance = 0d;
        for (int i = 0; i < count; i++)
        {
            double deviation = knownX[i] - meanX;
            covariance += deviation * (knownY[i] - meanY);
            variance += deviation * deviation;
        }
        // Least squares: slope = Σ(dx·dy)/Σ(dx²). Example: y={2,4,6} and x={1,2,3} give slope
        // 4/2=2 and intercept 0, so x=4 forecasts 8.
        double slope = covariance / variance;
        double intercept = meanY - slope * meanX;
        double forecast = intercept + slope * x;
        return forecast.ToString();
    }

    // evaluates a reference, tracking circular references and caching results
    public string ResolveReference(string A_0)
    {
        string result;
        int key = 1;
        if (cacheEnabled)
        {
            // At depth zero a new top-level evaluation begins. If cycle tracking is on and the
            // formula is already active, the state is reset and an exception is thrown; otherwise
            // the list is cleared. Either way the formula is then recorded as active.
            if (depth <= 0)
            {
                if (cycleFlag != 0)
                {
                    if (activeNames.IndexOf(currentFormula) > -1)
                    {
                        cycleFlag = 0;
                        activeNames.Clear();
                        throw new ArgumentException(errorStrings[ArgumentErrorCode]);
                    }
                }
                else
                {
                    activeNames.Clear();
                }
                activeNames.Add(currentFormula);
            }
            else if (cycleFlag != 0)
            {
                // A nested call to a formula that is already active returns its cached value
                // instead of recursing, storing the text from b first when no value is cached yet.
                if (activeNames.IndexOf(currentFormula) > -1)
                {
                    if (!GetResultCache().ContainsKey(currentFormula))
                    {
                        GetResultCache().Add(currentFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    }
                    return GetResultCache()[currentFormula].ToString();
                }
            }
            else
            {
                // Without cycle tracking, a nested call keeps only the current formula as active.
                activeNames.Clear();
                activeNames.Add(currentFormula);
            }
        }
        result = ExpandFormula(A_0);
        // One pair of enclosing quote characters is removed only when the result is at least two
        // characters long and starts and ends with the first character of quoteText, so "\"abc\""
        // becomes abc.
        if (ShouldStripQuotes()
            && result.Length > 1
            && result[0] == quoteText[0]
            && result[result.Length - 1] == quoteText[0])
        {
            result = result.Substring(1, result.Length - 2);
        }
        return result;
    }
}
