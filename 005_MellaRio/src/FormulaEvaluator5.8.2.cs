/*
 * Implements spreadsheet-style worksheet functions on the partial class FormulaEvaluator5. Each
 * function receives the raw argument text of one call and returns its result as a string. Most
 * methods split that text with SplitArguments, resolve each piece through ParseToken, and parse
 * numbers with double.TryParse under the current culture before computing. Problems come back as
 * an ErrorMessages entry, a text from RecordTableEnumerator.b, or "0". ResolveCachedValue is the
 * one method here that throws directly, and it shares state with the class through ActiveChain,
 * ahag, ahar and GetLookupTable before handing off to Evaluate.
 */
using System;
using System.Linq;
using MellaRio;
using System.Windows.Forms;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator5 : IDisposable
{
    /// <summary>
    /// Rounds one value away from zero to an even integer, working on the magnitude and restoring
    /// the sign afterwards. Example: 2.3 rounds up to 3, which is odd, so the result is 4. Likewise
    /// -2.3 gives -4, 6 stays 6, and 0 stays 0 because Math.Sign returns 0.
    /// </summary>
    public string ParseAndNormalize(string formula)
    {
        double number, result;
        int sign;
        if (double.TryParse(ParseToken(formula), System.Globalization.NumberStyles.Any, null, out number))
        {
            sign = Math.Sign(number); number = Math.Abs(number);
            if ((int)number != number)
                number = (int)(number + 1);
            if (number % 2 == 1)
                result = sign * (number + 1);
            else
                result = sign * number;

            return result.ToString();
        }
        else
            return ErrorMessages[DefaultIndex];
    }



    public string CompareRangeValues(string formula)
    {
        double number;
        string first, second;
        string[] arguments;
        NormalizeName(ref formula);
        arguments = SplitArguments(formula);
        if (arguments.GetLength(0) == 2)
        {
            first = ParseToken(arguments[0]); second = ParseToken(arguments[1]);
            // Numbers are re-rendered through double.ToString, so "1.0" and "1" compare equal.
            // Non-numeric text is compared exactly as resolved, and a count other than two returns
            // ErrorMessages[DefaultIndex2].
            if (double.TryParse(first, out number))
                first = number.ToString();
            if (double.TryParse(second, out number))
                second = number.ToString();
            if (first == second)
                return trueText;
            return falseText;
        }
        return ErrorMessages[DefaultIndex2];
    }




    /// <summary>
    /// Delegates to ApplyFunction with Math.Exp wrapped in a MathFunction, so argument handling
    /// follows ApplyFunction.
    /// </summary>
    public string ApplyExponential(string formula)
    {
        return ApplyFunction(formula, new MathFunction(Math.Exp)).ToString();
    }




    /// <summary>
    /// Takes x, lambda and a flag. It returns 1 - e^(-lambda*x) when the flag equals trueText, and
    /// lambda*e^(-lambda*x) otherwise. Example: x = 1 and lambda = 2 give about 0.8647 and 0.2707.
    /// Unparseable x or lambda returns "0".
    /// </summary>
    public string ComputeExponentialDecay(string formula)//指数
    {
        int count, index;
        double cumulative, lambda, x, result;
        string[] arguments;
        arguments = SplitArguments(formula);
        count = arguments.GetLength(0);
        if (count == 3)
        {
            cumulative = 0; result = 0;
            for (index = 0; index < count; index++)
                arguments[index] = ParseToken(arguments[index]);
            if (!double.TryParse(arguments[0], System.Globalization.NumberStyles.Any, null, out x))
                return result.ToString();
            if (!double.TryParse(arguments[1], System.Globalization.NumberStyles.Any, null, out lambda))
                return result.ToString();
            // Only an exact match with trueText selects the cumulative branch; numbers or any
            // other text select the density.
            if (arguments[2] == trueText) cumulative = 1; else cumulative = 0;
            if (cumulative != 0)
            {
                result = 1 - Math.Exp(-lambda * x);
            }
            else
            {
                result = lambda * Math.Exp(-lambda * x);
            }
            return result.ToString();
        }
        else
            return ErrorMessages[ahet];
    }



    /// <summary>
    /// Truncates a non-negative number to an int. Counts up to 12 are read straight from
    /// LookupTable; larger counts start from LookupTable[12] and multiply by 13 through the count.
    /// Example: 14.6 gives LookupTable[12] * 13 * 14. Negative or unparseable input returns
    /// ErrorMessages[DefaultIndex].
    /// </summary>
    public string ComputeSeriesSum(string formula)//阶乘
    {
        double number, result;
        int count, index;
        result = 0;
        if (double.TryParse(ParseToken(formula), System.Globalization.NumberStyles.Any, null, out number) && number >= 0)
        {
            count = (int)number;
            if (count <= 12)
                result = LookupTable[count];
            else
            {
                result = LookupTable[12];
                for (index = 13; index <= count; index++)
                    result *= index;
            }
            return result.ToString();
        }
        return ErrorMessages[DefaultIndex];
    }



    /// <summary>
    /// Ignores its argument and returns falseText.
    /// </summary>
    public string GetDefaultText(string formula)
    {
        return falseText;
    }




    public string ComputeCompositeProbability(string formula)
    {
        double x, degrees1, degrees2, result;
        int count, index;
        string[] arguments;
        double factor;
        arguments = SplitArguments(formula);
        count = arguments.GetLength(0);
        if (count == 3)
        {
            degrees1 = 0; degrees2 = 0; result = 0;
            for (index = 0; index < count; index++)
                arguments[index] = ParseToken(arguments[index]);
            if (double.TryParse(arguments[0], System.Globalization.NumberStyles.Any, null, out x)
                && double.TryParse(arguments[1], System.Globalization.NumberStyles.Any, null, out degrees1)
                && double.TryParse(arguments[2], System.Globalization.NumberStyles.Any, null, out degrees2))
            {
                // The LogGamma terms and (d1/2)·ln(d1/d2) are summed as one exponent and
                // exponentiated once. Any argument that fails to parse leaves the result at 0.
                factor = Math.Exp(LogGamma((degrees1 + degrees2) / 2) - LogGamma(degrees1 / 2) - LogGamma(degrees2 / 2) + degrees1 / 2 * Math.Log(degrees1 / degrees2));
                // Degrees are truncated to int for IntegrateSimpson but enter the factor above
                // unrounded.
                result = 1 - factor * IntegrateSimpson(x, (int)degrees1, (int)degrees2);//概率分布
            }
            return result.ToString();
        }
        else return ErrorMessages[ahet];
    }



    /// <summary>
    /// Looks for the first argument inside the second and returns its 1-based position. The
    /// optional third argument is a 1-based start that falls back to 1 if it is not an int.
    /// Example: "b" in "abc" returns "2".
    /// </summary>
    public string FindSubstringIndex(string formula)
    {
        int count, start, position;
        string text, searched, startText;
        int errorKey = 14;
        string[] arguments;
        arguments = SplitArguments(formula);
        count = arguments.Length;
        if (count != 2 && count != 3)
            return ErrorMessages[ahet];
        text = UnwrapKey(ParseToken(arguments[0]));
        searched = UnwrapKey(ParseToken(arguments[1]));
        start = 1;
        if (count == 3)
        {
            startText = ParseToken(arguments[2]);
            if (int.TryParse(startText, out start) == false)
                start = 1;
        }
        // A start below 1 or past the second argument's length, like a failed search, returns the
        // key 14 text from RecordTableEnumerator.b.
        if (start <= 0 || start > searched.Length)
            return RecordTableEnumerator.b("", errorKey);
        position = searched.IndexOf(text, start - 1);
        if (position >= 0)
            return (position + 1).ToString();
        return RecordTableEnumerator.b("", errorKey);
    }




    /// <summary>
    /// Needs x strictly between 0 and 1; the other two values are truncated to int before
    /// RombergIntegrate.
    /// </summary>
    public string ApplyThreeParamFunction(string formula)
    {
        double x, alpha, beta, result;
        int count, index;
        string[] arguments;
        arguments = SplitArguments(formula);
        count = arguments.GetLength(0);
        if (count != 3)
            return ErrorMessages[ahet];
        result = 0;
        for (index = 0; index < count; index++)
            arguments[index] = ParseToken(arguments[index]);
        if (double.TryParse(arguments[0], System.Globalization.NumberStyles.Any, null, out x)
            && x > 0 && x < 1
            && double.TryParse(arguments[1], System.Globalization.NumberStyles.Any, null, out alpha)
            && double.TryParse(arguments[2], System.Globalization.NumberStyles.Any, null, out beta))
            result = RombergIntegrate(x, (int)alpha, (int)beta);
        // Zero or below also covers failed parses and an out-of-range x, since result then stays
        // 0.
        if (result <= 0)
            return ErrorMessages[OverflowIndex];
        return result.ToString();
    }



    /// <summary>
    /// Computes 0.5·ln((1+v)/(1-v)); v = 0.5 gives about 0.5493. Values at or beyond ±1, or
    /// unparseable text, return "0" rather than an error.
    /// </summary>
    public string ComputeFisherTransform(string formula)
    {
        double value, result;
        string text;
        string[] arguments;
        int count;
        arguments = SplitArguments(formula);
        count = arguments.GetLength(0);
        if (count != 1)
            return ErrorMessages[ahet];
        result = 0;
        text = ParseToken(arguments[0]);
        if (double.TryParse(text, NumberStyles.Any, null, out value) && value > -1 && value < 1)
            result = 0.5 * Math.Log((1 + value) / (1 - value));
        return result.ToString();
    }




    /// <summary>
    /// Computes (e^(2v) - 1)/(e^(2v) + 1); v = 0.5 gives 1.718/3.718 ≈ 0.4621. Unparseable input
    /// returns "0".
    /// </summary>
    public string ComputeHyperbolicTangent2(string formula)
    {
        double value, result, power;
        string text;
        string[] arguments;
        int count;
        arguments = SplitArguments(formula);
        count = arguments.GetLength(0);
        if (count != 1)
            return ErrorMessages[ahet];
        result = 0;
        text = ParseToken(arguments[0]);
        if (double.TryParse(text, NumberStyles.Any, null, out value))
        {
            power = Math.Exp(2 * value); result = (power - 1) / (power + 1);
        }
        return result.ToString();
    }




    public string FormatWithPrecision(string formula)
    {
        double number, decimals, flag;
        string numberText; string decimalsText; string flagText;
        bool noCommas;
        NumberFormatInfo format;
        int count; int key = 19;
        string[] arguments = SplitArguments(formula);
        // Missing second and third arguments take the key 19 text from RecordTableEnumerator.b and
        // then pass through ParseToken like supplied ones.
        numberText = arguments[0]; decimalsText = RecordTableEnumerator.b("", key); flagText = RecordTableEnumerator.b("", key);
        count = arguments.GetLength(0);
        if (count > 1)
            decimalsText = arguments[1];
        if (count > 2)
            flagText = arguments[2];
        numberText = ParseToken(numberText);
        decimalsText = ParseToken(decimalsText);
        flagText = ParseToken(flagText);
        // The parse result is ignored, so a number that fails to parse is formatted as 0.
        double.TryParse(numberText, NumberStyles.Any, null, out number);
        // Decimals default to 2, and a fractional count is truncated by the int cast below.
        if (!double.TryParse(decimalsText, NumberStyles.Any, null, out decimals))
            decimals = 2;
        // A numeric flag turns grouping off when non-zero. Otherwise the upper-cased flag must
        // equal falseText or trueText, and any other text returns at once.
        if (double.TryParse(flagText, NumberStyles.Any, null, out flag))
            noCommas = flag != 0;
        else if (flagText.ToUpper() == falseText)
            noCommas = false;
        else if (flagText.ToUpper() == trueText)
            noCommas = true;
        else
            return RecordTableEnumerator.b("", key);
        // The culture's NumberFormatInfo can be read-only, so a clone is changed instead and the
        // culture itself stays untouched.
        format = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
        format.NumberDecimalDigits = (int)decimals;
        if (noCommas)
            format.NumberGroupSeparator = "";
        // The format string is also the key 19 text; the adjusted NumberFormatInfo supplies the
        // decimals and the separator.
        return String.Format(format, RecordTableEnumerator.b("", key), number);
    }



    /// <summary>
    /// Rounds toward zero to a multiple of step. Unparseable input or a number of 0 returns "0"; a
    /// zero or opposite-signed step returns ErrorMessages[DefaultIndex].
    /// </summary>
    public string RoundToStep(string formula)
    {
        double number, step, result;
        string[] arguments = SplitArguments(formula);
        int count;
        count = arguments.GetLength(0);
        if (count != 2)
            return ErrorMessages[ahet];
        result = 0;
        if (!double.TryParse(ParseToken(arguments[0]), NumberStyles.Any, null, out number))
            return result.ToString();
        if (!double.TryParse(ParseToken(arguments[1]), NumberStyles.Any, null, out step))
            return result.ToString();
        if (number == 0)
            return result.ToString();
        if (number * step <= 0)
            return ErrorMessages[DefaultIndex];
        // Ceiling gives a first multiple that the loops move back by step until it no longer lies
        // past the number. Example: 7 and 3 give 9, then 6. Likewise -7 and -3 give -9, then -6.
        result = Math.Ceiling(number / step) * step;
        if (step > 0)
        {
            while (result > number)
                result -= step;
        }
        else
            while (result < number)
                result -= step;
        return result.ToString();
    }



    /// <summary>
    /// Predicts y at x from a least-squares line. The arguments are x, the known y list and the
    /// known x list; both lists must be non-empty and equally long.
    /// </summary>
    public string ComputeLinearFit(string formula)
    {
        string[] arguments; double deviation, slope, intercept, result;
        double x; int count;
        double[] knownY, knownX;
        double meanX, meanY, covariance, variance;
        int length;
        int index;
        arguments = SplitArguments(formula);
        count = arguments.GetLength(0);
        if (count != 3)
            return ErrorMessages[ahet];
        if (!double.TryParse(ParseToken(arguments[0]), NumberStyles.Any, null, out x))
            return ErrorMessages[DefaultIndex];
        knownY = ParseArgumentValues(arguments[1]); knownX = ParseArgumentValues(arguments[2]);
        length = knownX.GetLength(0);
        if (length <= 0 || length != knownY.GetLength(0))
            return ErrorMessages[ahet];
        meanX = 0; meanY = 0;
        for (index = 0; index < length; index++)
        {
            meanX += knownX[index];
            meanY += knownY[index];
        }
        meanX /= length;
        meanY /= length;
        covariance = 0;
        variance = 0;
        for (index = 0; index < length; index++)
        {
            deviation = knownX[index] - meanX;
            covariance += deviation * (knownY[index] - meanY);
            variance += deviation * deviation;
        }
        // Example: x {1,2,3} and y {2,4,6} have means 2 and 4, covariance 4 and variance 2. That
        // gives slope 2 and intercept 0, so x = 4 yields 8.
        slope = covariance / variance;
        intercept = meanY - slope * meanX;
        result = intercept + slope * x;
        return result.ToString();
    }




    /// <summary>
    /// When ahec is set, tracks ahag in ActiveChain before evaluating. With CellCount above zero
    /// and ahar non-zero, an ahag already in the chain is answered from GetLookupTable. With ahar
    /// at zero, the chain restarts with ahag.
    /// </summary>
    public string ResolveCachedValue(string formula)
    {
        string result;
        int key = 2;
        if (this.ahec)
        {
            if (CellCount > 0)
            {
                if (ahar != 0)
                {
                    if (ActiveChain.IndexOf(ahag) > -1)
                    {
                        //如果缓存中存在该指标值，在返回该值
                        if (!GetLookupTable().ContainsKey(ahag))
                            GetLookupTable().Add(ahag, RecordTableEnumerator.b("", key));
                        // The seeding with the key 2 text just above lets this lookup find ahag
                        // even on its first visit.
                        return GetLookupTable()[ahag].ToString();
                    }
                }
                else
                {
                    ActiveChain.Clear();
                    ActiveChain.Add(ahag);
                }
            }
            else
            {
                if (ahar != 0)
                {
                    if (ActiveChain.IndexOf(ahag) > -1)
                    {
                        // ahar and the chain are reset before throwing, so the next call does not
                        // inherit this chain.
                        ahar = 0;
                        ActiveChain.Clear();
                        throw new ArgumentException(ErrorMessages[ahap]);
                    }
                }
                else
                    ActiveChain.Clear();
                ActiveChain.Add(ahag);
            }
        }

        result = Evaluate(formula);
        // When IsFrozen() is true, a result of two or more characters wrapped in ahed[0] loses
        // both wrapping characters. Example: with x standing for ahed[0], "xAx" becomes "A".
        if (IsFrozen() && result.Length > 1 && result[0] == ahed[0] && result[result.Length - 1] == ahed[0])
            result = result.Substring(1, (result.Length - 2));
        return result;
    }
}
