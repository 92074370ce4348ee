/*
 * Turns a formula string into a simplified result. ParseFormula normalizes the text, swaps a
 * whole-formula defined name for its definition, resolves sheet names and references, then
 * collapses parenthesized groups from the innermost outward through SimplifyExpression.
 * ResolveReferences substitutes names token by token, ReplaceOperators maps word operators to
 * single control characters, and IndexOfTopLevelDelimiter and IsQuoteBalanced scan text positions.
 * The numeric helpers build on one another: a normal density feeds a Simpson's-rule cumulative
 * probability, which a search uses to find a quantile, alongside a rational approximation of the
 * standard normal inverse. ParseFormula reads the shared isPrefixed flag and clears it once used.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Calculation;

internal partial class FormulaEvaluator : IDisposable
{
    /// <summary>
    /// Walks the formula one token at a time, each ending at a delimiter, and replaces a token that
    /// is a named range or cached name with its uppercased definition after resolving sheet names
    /// and references in it. Example: "(RATE+1" with RATE defined as "a1" starts at 1, finds '+' at
    /// 4, becomes "(A1+1" and moves on to position 4.
    /// </summary>
    private void ResolveReferences(ref string formula)
    {
        char[] delimiters = new char[] { ')', '\0', '}', '+', '-', '*', '/', '<', '>', '=', '&' };
        // Slot 1 takes the argument separator returned by ArgumentSeparator, so it is filled at
        // run time rather than in the literal.
        delimiters[1] = ArgumentSeparator();
        // A leading parenthesis is skipped so the first token starts after it.
        int position = formula.Length > 0 && formula[0] == '(' ? 1 : 0;
        int length = formula.Substring(position).IndexOfAny(delimiters);
        string replacement = null;
        string cachedName;
        // Stops when no delimiter remains or the token would reach the end; a trailing token with
        // no delimiter is handled inside the loop below.
        while (length > -1 && length + position < formula.Length)
        {
            cachedName = "";
            // Named ranges are checked first; cached names are consulted only when no named range
            // matches.
            replacement = (string)NamedRanges()[formula.Substring(position, length)];
            if (replacement == null && TryGetCachedName(formula.Substring(position, length), out cachedName))
            {
                replacement = cachedName;
            }
            if (replacement != null)
            {
                replacement = replacement.ToUpper();
                ReplaceSheetNames(ref replacement);
                ResolveSheetReferences(ref replacement);
            }
            if (replacement != null)
            {
                formula = formula.Substring(0, position) + replacement + formula.Substring(position + length);
                // The extra one steps over the delimiter that ended the token, so the inserted
                // replacement text is not scanned again.
                position += replacement.Length + 1;
            }
            else
            {
                position += length + 1;
                // An unmatched token is skipped up to the next uppercase letter, so digits and
                // lowercase text after the delimiter are not looked up as names.
                while (position < formula.Length && !char.IsUpper(formula[position]))
                {
                    position++;
                }
            }
            length = formula.Substring(position).IndexOfAny(delimiters);
            // The last token has no delimiter after it, so the whole remaining tail is looked up.
            if (length == -1 && position < formula.Length)
            {
                if (NamedRanges().Count > 0)
                {
                    replacement = (string)NamedRanges()[formula.Substring(position)];
                }
                if (replacement == null && TryGetCachedName(formula.Substring(position), out cachedName))
                {
                    replacement = cachedName;
                }
                if (replacement != null)
                {
                    replacement = replacement.ToUpper();
                    ReplaceSheetNames(ref replacement);
                    ResolveSheetReferences(ref replacement);
                    formula = formula.Substring(0, position) + replacement;
                    position += replacement.Length + 1;
                }
                // After a tail replacement the position lies past the end, which yields -1 and
                // ends the outer loop.
                length = position < formula.Length ? formula.Substring(position).IndexOfAny(delimiters) : -1;
            }
        }
    }

    /// <summary>
    /// Matches tokens on a lowercased copy while keeping the original, so matching ignores case and
    /// ReplaceDelimiterInBoth edits both strings together.
    /// </summary>
    private void ReplaceOperators(ref string formula)
    {
        string lowered = formula.ToLower();
        // Only text beginning with the prefix token gets its reference parts wrapped before
        // operator tokens are replaced.
        if (lowered.TrimStart().StartsWith(OperatorTokens()[PrefixTokenIndex]))
        {
            WrapReferenceParts(ref lowered, ref formula);
        }
        // Each operator token becomes its own single control character; only the range replacement
        // passes true.
        ReplaceDelimiterInBoth(ref lowered, ref formula, OperatorTokens()[RangeTokenIndex], '\u0091', true);
        ReplaceDelimiterInBoth(ref lowered, ref formula, OperatorTokens()[UnionTokenIndex], '\u008B', false);
        ReplaceDelimiterInBoth(ref lowered, ref formula, OperatorTokens()[IntersectTokenIndex], '\u008C', false);
        ReplaceDelimiterInBoth(ref lowered, ref formula, OperatorTokens()[NegateTokenIndex], '\u008D', false);
    }

    /// <summary>
    /// Compares as numbers when both sides parse under the current culture, so "10" sorts after
    /// "9"; otherwise falls back to culture-sensitive string comparison, where "10" sorts before
    /// "9".
    /// </summary>
    private int CompareOperands(object left, object right)
    {
        string leftText = left.ToString();
        string rightText = right.ToString();
        double leftValue;
        double rightValue;
        if (double.TryParse(leftText, NumberStyles.Any, null, out leftValue)
            && double.TryParse(rightText, NumberStyles.Any, null, out rightValue))
        {
            return leftValue.CompareTo(rightValue);
        }
        return leftText.CompareTo(rightText);
    }

    /// <summary>
    /// Scans from index 1, so the first character never matches. A 'q' followed by a name in
    /// FunctionTable raises the depth, and an OpenBracket at depth above zero lowers it. The result
    /// is the first OpenBracket seen at depth zero, or one that closes the last level on the final
    /// character, else -1.
    /// </summary>
    private int IndexOfTopLevelDelimiter(string text)
    {
        int result = -1;
        int index = 1;
        int depth = 0;
        string token = ExtractFirstToken(text);
        while (result == -1 && index < text.Length)
        {
            if (text[index] == OpenBracket)
            {
                if (depth == 0)
                {
                    result = index;
                }
                else
                {
                    depth--;
                    if (depth == 0 && index == text.Length - 1)
                    {
                        result = index;
                    }
                }
            }
            else if (text[index] == 'q')
            {
                int next = index + 1;
                if (next < text.Length)
                {
                    string name = ReadToken(ref text, ref next, ref token);
                    if (name != string.Empty && FunctionTable().ContainsKey(name))
                    {
                        depth++;
                    }
                }
            }
            index++;
        }
        return result;
    }

    private double BinomialProbability(int failures, int successes, double probability)
    {
        // Multiplies a Combination term by probability raised to successes and its complement
        // raised to failures.
        return Combination(successes - 1, failures + successes - 1) * Math.Pow(probability, successes) * Math.Pow(1d - probability, failures);
    }

    private double NormalDensity(double x, double mean, double deviation)
    {
        // Normal probability density; 6.283185307179586 is 2π, so the leading factor is
        // 1/(σ√(2π)).
        return 1d / (Math.Sqrt(6.283185307179586) * deviation) * Math.Exp(-(x - mean) * (x - mean) / (2d * deviation * deviation));
    }

    /// <summary>
    /// Returns the cumulative normal probability at x. It integrates the density over the interval
    /// symmetric about the mean that ends at x, then folds that central mass into a one-sided
    /// value. Example: x one deviation above the mean gives a central mass near 0.6827, and 0.6827
    /// + 0.3173/2 ≈ 0.8413.
    /// </summary>
    private double IntegrateSimpson(double x, double mean, double deviation)
    {
        int intervals = 32;
        double lower;
        double upper;
        // Mirroring x about the mean keeps lower below upper on either side.
        if (x > mean)
        {
            lower = mean - (x - mean);
            upper = x;
        }
        else
        {
            lower = x;
            upper = mean + (mean - x);
        }
        double step = (upper - lower) / intervals;
        double third = step / 3d;
        double ends = NormalDensity(lower, mean, deviation) + NormalDensity(upper, mean, deviation);
        double odd = 0d;
        // Interior points at odd indices weigh 4 and at even indices 2, the composite Simpson
        // pattern.
        for (int k = 1; k < intervals; k += 2)
        {
            odd += 4d * NormalDensity(lower + k * step, mean, deviation);
        }
        double even = 0d;
        for (int k = 2; k < intervals; k += 2)
        {
            even += 2d * NormalDensity(lower + k * step, mean, deviation);
        }
        double result = third * (ends + even + odd);
        double previous = result;
        double tolerance = 1e-07;
        // Each pass doubles the intervals; old odd points become even points, so only the new odd
        // points are evaluated.
        for (int iteration = 0; iteration < 10; iteration++)
        {
            intervals *= 2;
            // odd already holds four times its sum, so halving it gives the weight 2 those points
            // need as even points.
            even += odd / 2d;
            odd = 0d;
            step = (upper - lower) / intervals;
            for (int k = 0; k < intervals; k++)
            {
                if (k % 2 == 1)
                {
                    odd += NormalDensity(lower + step * k, mean, deviation);
                }
            }
            odd = 4d * odd;
            third = step / 3d;
            result = third * (ends + even + odd);
            // A relative change below tolerance ends refinement early, else at most ten doublings
            // run. When x equals the mean the interval is empty, result stays 0, the quotient is
            // NaN and all ten passes run.
            if (Math.Abs((result - previous) / previous) < tolerance)
            {
                break;
            }
            previous = result;
        }
        // With x at the mean the central mass is 0, so the else branch yields 0.5.
        if (x > mean)
        {
            result += (1d - result) / 2d;
        }
        else
        {
            result = (1d - result) / 2d;
        }
        return result;
    }

    /// <summary>
    /// Tails below 0.02425 or above 1 - 0.02425 use the c and d coefficients on q = sqrt(-2 ln p),
    /// with the sign flipped for the upper tail. The middle region uses a and b on p - 0.5, so p =
    /// 0.5 gives q = 0 and returns 0.
    /// </summary>
    private double StandardNormalInverse(double probability)
    {
        double[] a = new double[] { -39.69683028665376, 220.9460984245205, -275.9285104469687, 138.357751867269, -30.66479806614716, 2.506628277459239 };
        double[] b = new double[] { -54.47609879822406, 161.5858368580409, -155.6989798598866, 66.80131188771972, -13.28068155288572 };
        double[] c = new double[] { -0.007784894002430293, -0.3223964580411365, -2.400758277161838, -2.549732539343734, 4.374664141464968, 2.938163982698783 };
        double[] d = new double[] { 0.007784695709041462, 0.3224671290700398, 2.445134137142996, 3.754408661907416 };
        double low = 0.02425;
        double high = 1d - low;
        double q;
        if (probability < low)
        {
            q = Math.Sqrt(-2d * Math.Log(probability));
            return (((((c[0] * q + c[1]) * q + c[2]) * q + c[3]) * q + c[4]) * q + c[5]) / ((((d[0] * q + d[1]) * q + d[2]) * q + d[3]) * q + 1d);
        }
        if (high < probability)
        {
            q = Math.Sqrt(-2d * Math.Log(1d - probability));
            return -(((((c[0] * q + c[1]) * q + c[2]) * q + c[3]) * q + c[4]) * q + c[5]) / ((((d[0] * q + d[1]) * q + d[2]) * q + d[3]) * q + 1d);
        }
        q = probability - 0.5;
        double r = q * q;
        return (((((a[0] * r + a[1]) * r + a[2]) * r + a[3]) * r + a[4]) * r + a[5]) * q / (((((b[0] * r + b[1]) * r + b[2]) * r + b[3]) * r + b[4]) * r + 1d);
    }

    /// <summary>
    /// Searches for x whose IntegrateSimpson value is within relative tolerance of probability. The
    /// guess steps up while the integral is too low; when it is too high, the step is halved and
    /// the guess backs off. The start depends on the probability band, each of three restarts
    /// halves the current guess, and -1 means no guess came close enough.
    /// </summary>
    private double SolveForQuantile(double probability, double mean, double deviation)
    {
        double guess;
        if (probability < 0.05)
        {
            guess = mean - 2d * deviation;
        }
        else if (probability < 0.5)
        {
            guess = mean;
        }
        else if (probability < 0.95)
        {
            guess = mean + 2d * deviation;
        }
        else
        {
            guess = mean + 5d * deviation;
        }
        double tolerance = 1e-07;
        int restarts = 3;
        while (restarts > 0)
        {
            restarts--;
            guess /= 2d;
            double step = guess / 2d;
            for (int iteration = 0; iteration < 100; iteration++)
            {
                double value = IntegrateSimpson(guess, mean, deviation);
                if (Math.Abs((value - probability) / probability) < tolerance)
                {
                    return guess;
                }
                if (value < probability)
                {
                    guess += step;
                }
                else
                {
                    step /= 2d;
                    // Keeps the backward step at most half the guess, so a positive guess stays
                    // positive.
                    if (guess - step < 0d)
                    {
                        step = guess / 2d;
                    }
                    guess -= step;
                }
            }
        }
        return -1d;
    }

    private bool IsQuoteBalanced(string text, int position)
    {
        int index = text.IndexOf('\u0092');
        bool inside = false;
        while (index > -1 && index < position)
        {
            inside = !inside;
            index = text.IndexOf('\u0092', index + 1);
        }
        return !inside;
    }

    /// <summary>
    /// Returns the simplified text. If sheet handling throws and rethrowErrors is off, it returns
    /// the exception message; blank input comes back unchanged.
    /// </summary>
    internal string ParseFormula(string formula)
    {
        int stringKey = 8;
        if (IsBlank(formula))
        {
            return formula;
        }
        PrepareFormula(ref formula);
        if (UseOperatorTokens())
        {
            ReplaceOperators(ref formula);
        }
        // A leading FormulaPrefix character is dropped unless the prefix is the zero character.
        if (FormulaPrefix() != 0 && FormulaPrefix() == formula[0])
        {
            formula = formula.Substring(1);
        }
        // A formula that is itself a defined name is replaced wholesale by its uppercased
        // definition, named ranges before cached names.
        if (NamedRanges().Count > 0)
        {
            if (NamedRanges().ContainsKey(formula.ToUpper()))
            {
                formula = ((string)NamedRanges()[formula.ToUpper()]).ToUpper();
            }
            else
            {
                string cachedName = "";
                if (TryGetCachedName(formula.ToUpper(), out cachedName))
                {
                    formula = cachedName.ToUpper();
                }
            }
        }
        // Quoted parts are taken out before the text is uppercased and passed to ReplaceNames at
        // the end.
        Hashtable quotedParts = ExtractQuotedParts(ref formula);
        formula = formula.Replace(legacySeparator, quoteMark);
        formula = formula.Replace(alternateSeparator, quoteMark);
        formula = formula.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        formula = formula.ToUpper(CultureInfo.InvariantCulture);
        // Sheet names are replaced only when the text has a '!' and the registry holds at least
        // one sheet.
        if (formula.IndexOf('!') > -1)
        {
            SheetRegistry registry = GetSheetRegistry(formulaEngine);
            if (registry.Sheets != null && registry.Sheets.Count > 0)
            {
                try
                {
                    ReplaceSheetNames(ref formula);
                }
                catch (Exception ex)
                {
                    if (rethrowErrors)
                    {
                        throw;
                    }
                    return ex.Message;
                }
            }
        }
        // A prefixed formula is evaluated right after one simplification, skipping reference
        // resolution and bracket folding. Clearing the flag first limits it to this call.
        if (isPrefixed)
        {
            isPrefixed = false;
            return EvaluateExpression(SimplifyExpression(formula));
        }
        formula = formula.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), "");
        formula = formula.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        formula = formula.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        try
        {
            ResolveSheetReferences(ref formula);
        }
        catch (Exception ex)
        {
            if (rethrowErrors)
            {
                throw;
            }
            return ex.Message;
        }
        int closing;
        // Folds the innermost group each time: the first ')' and the last '(' before it. Example:
        // "(1+(2*3))" finds ')' at 7 and '(' at 3, simplifies "2*3", splices in the result, then
        // repeats on the outer pair.
        while ((closing = formula.IndexOf(')')) > -1)
        {
            int opening = formula.Substring(0, closing).LastIndexOf('(');
            // A ')' with no earlier '(' and an empty "()" are rejected by throwing, not by
            // returning a message.
            if (opening == -1)
            {
                throw new ArgumentException(ErrorMessages[ErrorIndex2]);
            }
            if (opening == closing - 1)
            {
                throw new ArgumentException(ErrorMessages[FallbackErrorIndex]);
            }
            string inner = formula.Substring(opening + 1, closing - opening - 1);
            formula = formula.Substring(0, opening) + SimplifyExpression(inner) + formula.Substring(closing + 1);
        }
        // Any '(' left after every ')' is consumed is unbalanced.
        if (formula.IndexOf('(') > -1)
        {
            throw new ArgumentException(ErrorMessages[ErrorIndex2]);
        }
        string result = SimplifyExpression(formula);
        if (quotedParts != null && quotedParts.Count > 0)
        {
            ReplaceNames(ref result, quotedParts);
        }
        return result;
    }
}
