/*
 * Turns formula text into a prepared form and supplies numeric helpers for evaluation.
 * ParseFormula drives the text path: it normalizes case and separators, lifts quoted strings out,
 * resolves named ranges and sheet references, then collapses parentheses innermost-first through
 * PrepareExpression before putting the quoted strings back. ExpandNamedReferences and
 * ReplaceOperatorKeywords rewrite a formula in place through ref parameters. FindOperatorIndex and
 * IsOutsideQuotes scan text for marker characters. The statistical helpers compute a normal
 * density, integrate it with Simpson's rule into a cumulative probability, search for the bound
 * that gives a target probability, approximate the inverse standard normal, and compute a
 * negative-binomial term.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4 : IDisposable
{
    /// <summary>
    /// Walks the formula operand by operand, where an operand is the text up to the next delimiter.
    /// Each operand is looked up in the named ranges, then passed to TryResolveName. A match is
    /// upper-cased, its sheet names and references are resolved, and it is spliced in place of the
    /// operand.
    /// </summary>
    private void ExpandNamedReferences(ref string formula)
    {
        string resolved;
        string name = null;
        char[] delimiters = new char[] { ')', '\0', '}', '+', '-', '*', '/', '<', '>', '=', '&' };
        // The argument separator also ends an operand, so it fills the second slot of the
        // delimiter set.
        delimiters[1] = GetArgumentSeparator();

        // A leading '(' is skipped so that the first operand starts after it.
        int start = (formula.Length > 0 && formula[0] == '(') ? 1 : 0;
        // IndexOfAny runs on the substring from start, so the index it returns is the operand's
        // length, not an absolute position.
        int length = formula.Substring(start).IndexOfAny(delimiters);

        while (length > -1)
        {
            if (length + start >= formula.Length)
                return;

            resolved = "";
            name = (string)GetNamedRanges()[formula.Substring(start, length)];
            if (name == null && TryResolveName(formula.Substring(start, length), out resolved))
                name = resolved;

            if (name != null)
            {
                name = name.ToUpper();
                ReplaceSheetNames(ref name);
                ResolveSheetReferences(ref name);
            }

            if (name != null)
            {
                formula = formula.Substring(0, start) + name + formula.Substring(start + length);
                // Moves past the spliced text and one delimiter, so the replacement is not scanned
                // again.
                start += name.Length + 1;
            }
            else
            {
                start += length + 1;
                // An unmatched operand is skipped, and scanning resumes at the next upper-case
                // character.
                while (start < formula.Length && !char.IsUpper(formula[start]))
                    start++;
            }

            length = formula.Substring(start).IndexOfAny(delimiters);

            // The final operand has no delimiter after it, so IndexOfAny returns -1; it is handled
            // here from start to the end of the text.
            if (length == -1 && start < formula.Length)
            {
                // The last operand has no trailing delimiter.
                if (GetNamedRanges().Count > 0)
                    name = (string)GetNamedRanges()[formula.Substring(start)];

                if (name == null && TryResolveName(formula.Substring(start), out resolved))
                    name = resolved;

                if (name != null)
                {
                    name = name.ToUpper();
                    ReplaceSheetNames(ref name);
                    ResolveSheetReferences(ref name);

                    if (name != null)
                    {
                        // The tail is replaced whole, because nothing follows the last operand.
                        formula = formula.Substring(0, start) + name;
                        start += name.Length + 1;
                    }
                }

                length = start < formula.Length ? formula.Substring(start).IndexOfAny(delimiters) : -1;
            }
        }
    }

    /// <summary>
    /// Matching runs on a lower-cased copy, which is passed by ref together with the formula so
    /// that positions in both stay aligned. Each of the four keywords becomes a single marker
    /// character. The first replacement is the only one called with the flag true.
    /// </summary>
    private void ReplaceOperatorKeywords(ref string formula)
    {
        string lower = formula.ToLower();
        // Only a formula that starts with this keyword, ignoring leading whitespace, has its
        // delimited segments wrapped first.
        if (lower.TrimStart(new char[0]).StartsWith(GetOperatorKeywords()[aifm]))
            WrapDelimitedSegments(ref lower, ref formula);

        ReplaceAllOccurrences(ref lower, ref formula, GetOperatorKeywords()[PrimaryOperatorIndex], '\u0091', true);
        ReplaceAllOccurrences(ref lower, ref formula, GetOperatorKeywords()[aifo], '\u008B', false);
        ReplaceAllOccurrences(ref lower, ref formula, GetOperatorKeywords()[TertiaryOperatorIndex], '\u008C', false);
        ReplaceAllOccurrences(ref lower, ref formula, GetOperatorKeywords()[QuaternaryOperatorIndex], '\u008D', false);
    }

    /// <summary>
    /// Compares as numbers when both values parse with the current culture; otherwise it compares
    /// as strings. For example, "10" against "9" returns 1 as numbers, but as strings "10" sorts
    /// first.
    /// </summary>
    private int CompareValues(object left, object right)
    {
        string leftText = left.ToString();
        string rightText = right.ToString();
        double leftNumber;
        double rightNumber;

        if (double.TryParse(leftText, NumberStyles.Any, null, out leftNumber)
            && double.TryParse(rightText, NumberStyles.Any, null, out rightNumber))
        {
            return leftNumber.CompareTo(rightNumber);
        }

        return leftText.CompareTo(rightText);
    }

    /// <summary>
    /// Returns the position of the first aifu character at nesting depth zero, or -1 if there is
    /// none. Scanning starts at index 1. A 'q' followed by an identifier in the function table
    /// opens a level, and each aifu met inside a level closes one. An aifu that closes the last
    /// level and is also the final character counts as a match.
    /// </summary>
    private int FindOperatorIndex(string expression)
    {
        int index = -1;
        int position = 1;
        int depth = 0;
        string text = GetIdentifierText(expression);

        while (index == -1 && position < expression.Length)
        {
            if (expression[position] == aifu)
            {
                if (depth == 0)
                {
                    index = position;
                }
                else
                {
                    depth--;
                    if (depth == 0 && position == expression.Length - 1)
                        index = position;
                }
            }
            else if (expression[position] == 'q')
            {
                int next = position + 1;
                if (next < expression.Length)
                {
                    string identifier = ReadIdentifier(ref expression, ref next, ref text);
                    if (identifier != string.Empty && GetFunctionTable().ContainsKey(identifier))
                        depth++;
                }
            }

            position++;
        }

        return index;
    }

    /// <summary>
    /// Multiplies a combination count by p^successes·(1−p)^failures. With failures 2, successes 3
    /// and p 0.5, the powers give 0.125 × 0.25 = 0.03125, which is then scaled by Combinations(2,
    /// 4).
    /// </summary>
    private double BinomialTerm(int failures, int successes, double probability)
    {
        return Combinations(successes - 1, failures + successes - 1)
            * Math.Pow(probability, successes)
            * Math.Pow(1d - probability, failures);
    }

    private double NormalDensity(double x, double mean, double stdDev)
    {
        // The constant is 2π, so this is the normal probability density with the given mean and
        // standard deviation.
        return 1d / (Math.Sqrt(6.283185307179586) * stdDev) * Math.Exp(-(x - mean) * (x - mean) / (2d * stdDev * stdDev));
    }

    /// <summary>
    /// Integrates the density over an interval centred on the mean and reaching out to x, then
    /// turns that central mass into a cumulative probability.
    /// </summary>
    private double IntegrateNormalDensity(double x, double mean, double stdDev)
    {
        int intervals = 32;
        double lower;
        double upper;

        // Mirrors x about the mean, so the interval is symmetric whichever side x lies on.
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
        // Initial Simpson sum over 32 intervals: the endpoints count once, odd points four times,
        // and even points twice.
        double ends = NormalDensity(lower, mean, stdDev) + NormalDensity(upper, mean, stdDev);

        double odd = 0d;
        for (int k = 1; k < intervals; k += 2)
            odd += 4d * NormalDensity(lower + k * step, mean, stdDev);

        double even = 0d;
        for (int k = 2; k < intervals; k += 2)
            even += 2d * NormalDensity(lower + k * step, mean, stdDev);

        double result = third * (ends + even + odd);
        double previous = result;
        double tolerance = 1e-07;

        // Each pass doubles the interval count, up to ten times. The old odd points become even
        // points: odd already holds four times their sum, so odd/2 gives the weight of 2. Only the
        // new odd points are evaluated. The loop stops once the relative change falls below 1e-7.
        for (int iteration = 0; iteration < 10; iteration++)
        {
            intervals *= 2;
            even += odd / 2d;
            odd = 0d;
            step = (upper - lower) / intervals;

            for (int k = 0; k < intervals; k++)
            {
                if (k % 2 == 1)
                    odd += NormalDensity(lower + step * k, mean, stdDev);
            }

            odd = 4d * odd;
            third = step / 3d;
            result = third * (ends + even + odd);

            if (Math.Abs((result - previous) / previous) < tolerance)
                break;

            previous = result;
        }

        // Half of the mass outside the interval lies on each side. For x one standard deviation
        // above the mean, the central mass is about 0.6827, giving 0.6827 + 0.1587 ≈ 0.8413; one
        // deviation below gives 0.1587.
        if (x > mean)
            result += (1d - result) / 2d;
        else
            result = (1d - result) / 2d;

        return result;
    }

    /// <summary>
    /// Rational polynomial approximation of the standard normal quantile. Below 0.02425 and above 1
    /// − 0.02425, a tail formula in sqrt(−2·ln p) is used. The upper tail uses 1 − p and a negated
    /// result, by symmetry. Between those bounds, a central formula in p − 0.5 is used.
    /// </summary>
    private double InverseStandardNormal(double probability)
    {
        double[] a = new double[] { -39.69683028665376, 220.9460984245205, -275.9285104469687, 138.357751867269, -30.66479806614716, 2.506628277459239 };
        double[] b = new double[] { -54.47609879822406, 161.5858368580409, -155.6989798598866, 66.80131188771972, -13.28068155288572 };
        double[] c = new double[] { -0.007784894002430293, -0.3223964580411365, -2.400758277161838, -2.549732539343734, 4.374664141464968, 2.938163982698783 };
        double[] d = new double[] { 0.007784695709041462, 0.3224671290700398, 2.445134137142996, 3.754408661907416 };
        double low = 0.02425;
        double high = 1d - low;
        double q;
        double r;

        if (probability < low)
        {
            q = Math.Sqrt(-2d * Math.Log(probability));
            return (((((c[0] * q + c[1]) * q + c[2]) * q + c[3]) * q + c[4]) * q + c[5])
                / ((((d[0] * q + d[1]) * q + d[2]) * q + d[3]) * q + 1d);
        }

        if (high < probability)
        {
            q = Math.Sqrt(-2d * Math.Log(1d - probability));
            return -(((((c[0] * q + c[1]) * q + c[2]) * q + c[3]) * q + c[4]) * q + c[5])
                / ((((d[0] * q + d[1]) * q + d[2]) * q + d[3]) * q + 1d);
        }

        q = probability - 0.5;
        r = q * q;
        return (((((a[0] * r + a[1]) * r + a[2]) * r + a[3]) * r + a[4]) * r + a[5]) * q
            / (((((b[0] * r + b[1]) * r + b[2]) * r + b[3]) * r + b[4]) * r + 1d);
    }

    /// <summary>
    /// Searches for the x at which IntegrateNormalDensity reaches the target probability. The
    /// starting guess comes from the probability band. The search steps up while the value is too
    /// low and halves the step while it is too high. It allows up to three starts of 100 steps each
    /// and returns −1 if none converges within 1e-7 relative error.
    /// </summary>
    private double SolveForNormalBound(double probability, double mean, double stdDev)
    {
        double guess;
        if (probability < 0.05)
            guess = mean - 2d * stdDev;
        else if (probability < 0.5)
            guess = mean;
        else if (probability < 0.95)
            guess = mean + 2d * stdDev;
        else
            guess = mean + 5d * stdDev;

        double step = guess / 2d;
        double value = 0d;
        double tolerance = 1e-07;
        int iteration = 100;
        int restarts = 3;

        while (iteration == 100 && restarts > 0)
        {
            restarts--;
            guess /= 2d;
            step = guess / 2d;
            iteration = 0;

            while (iteration < 100)
            {
                value = IntegrateNormalDensity(guess, mean, stdDev);
                if (Math.Abs((value - probability) / probability) < tolerance)
                    break;

                if (value < probability)
                {
                    guess += step;
                }
                else
                {
                    step /= 2d;
                    // The step is capped so that the guess never moves below zero.
                    if (guess - step < 0d)
                        step = guess / 2d;
                    guess -= step;
                }

                iteration++;
            }
        }

        if (iteration == 100)
            guess = -1d;

        return guess;
    }

    private bool IsOutsideQuotes(string text, int position)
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
    /// Turns formula text into a prepared expression. Sheet-resolution errors come back as the
    /// message text unless aifs is set, in which case they are rethrown.
    /// </summary>
    internal string ParseFormula(string formula)
    {
        int key = 14;

        // Literal values are returned unchanged.
        if (IsLiteralValue(formula))
            return formula;

        FormatText(ref formula);
        if (UsesOperatorKeywords())
            ReplaceOperatorKeywords(ref formula);

        if (GetFormulaPrefix() != 0 && GetFormulaPrefix() == formula[0])
            formula = formula.Substring(1);

        // A formula that is itself a whole name is replaced by its definition, or by
        // TryResolveName's result.
        if (GetNamedRanges().Count > 0)
        {
            if (GetNamedRanges().ContainsKey(formula.ToUpper()))
            {
                formula = ((string)GetNamedRanges()[formula.ToUpper()]).ToUpper();
            }
            else
            {
                string resolved = "";
                if (TryResolveName(formula.ToUpper(), out resolved))
                    formula = resolved.ToUpper();
            }
        }

        // Quoted strings are taken out before the separator replacements and upper-casing, so
        // those steps cannot alter them; they are restored at the end.
        Hashtable quotedStrings = ExtractQuotedStrings(ref formula);
        formula = formula.Replace(aici, aigl);
        formula = formula.Replace(AlternateListSeparator, aigl);
        formula = formula.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        int close = 0;
        formula = formula.ToUpper(CultureInfo.InvariantCulture);

        if (formula.IndexOf('!') > -1)
        {
            SheetContext context = GetContext(aidw);
            if (context.sheetLookup != null && context.sheetLookup.Count > 0)
            {
                try
                {
                    ReplaceSheetNames(ref formula);
                }
                catch (Exception ex)
                {
                    if (aifs)
                        throw;
                    return ex.Message;
                }
            }
        }

        // IsPrefixed is a one-shot flag: it is cleared here, and the formula is returned as range
        // text without the parenthesis pass.
        if (IsPrefixed)
        {
            IsPrefixed = false;
            return BuildRangeText(PrepareExpression(formula));
        }

        formula = formula.Replace(RecordTableEnumerator.b("", key), "");
        formula = formula.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        formula = formula.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));

        try
        {
            ResolveSheetReferences(ref formula);
        }
        catch (Exception ex)
        {
            if (aifs)
                throw;
            return ex.Message;
        }

        // Each pass takes the first ')' and the nearest '(' before it, which is always an
        // innermost pair. For "(1+(2*3))", the first pass prepares "2*3" and splices it in, and
        // the next pass prepares the outer group.
        while ((close = formula.IndexOf(')')) > -1)
        {
            int open = formula.Substring(0, close).LastIndexOf('(');
            // A ')' with no '(' before it is unbalanced.
            if (open == -1)
                throw new ArgumentException(aidp[ErrorMessageIndex]);

            // Empty parentheses "()" are rejected with a separate message.
            if (open == close - 1)
                throw new ArgumentException(aidp[aidh]);

            string inner = formula.Substring(open + 1, close - open - 1);
            formula = formula.Substring(0, open) + PrepareExpression(inner) + formula.Substring(close + 1);
        }

        // Any '(' left after every ')' has been consumed has no partner.
        if (formula.IndexOf('(') > -1)
            throw new ArgumentException(aidp[ErrorMessageIndex]);

        string result = PrepareExpression(formula);
        if (quotedStrings != null && quotedStrings.Count > 0)
            RestoreQuotedStrings(ref result, quotedStrings);

        return result;
    }
}
