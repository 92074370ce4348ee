/*
 * Implements spreadsheet-style worksheet functions that take their arguments as one string and
 * return their result as a string. Argument text is split at the argument separator by
 * SplitArguments2, each piece is run through NormalizeToken, and numeric pieces are parsed with
 * double.TryParse. A wrong argument count returns aiek[DefaultIndex] and an unparsable argument
 * returns aiek[aiex]. Truth-valued functions answer with TrueText or aieh.
 */
using System;

internal partial class FormulaEvaluator5 : System.IDisposable
{
    /// <summary>
    /// Rewrites an argument in place. A negative number gets its '-' swapped for '|' ("-2.5"
    /// becomes "|2.5"). Text starting with the first QuoteText character, char 146 or '#', or
    /// starting with TrueText or aieh, is left alone. Other numbers are rewritten with an 'n'
    /// prefix. Cell range references stay unchanged, and anything else is wrapped in QuoteText.
    /// </summary>
    void NormalizeArgument(ref string A_0)
    {
        double number;
        // The TryParse test means only real negative numbers get the '|' marker; text such as
        // "-abc" falls through to the later cases.
        if (A_0.Length > 0 && A_0[0] == '-' && double.TryParse(A_0, out number))
        {
            A_0 = "|" + A_0.Substring(1);
            return;
        }
        // The length guard protects the index; empty input skips these tests, fails the number
        // parse and ends up wrapped in QuoteText unless IsCellRangeReference accepts it.
        if (A_0.Length > 0 && (A_0[0] == QuoteText[0] || A_0[0] == 146 || A_0[0] == '#'))
            return;
        if (A_0.StartsWith(TrueText) || A_0.StartsWith(aieh))
            return;
        double value;
        if (double.TryParse(A_0, out value))
        {
            // For "3" this yields "3Expression(sqrt(x*x))", and then "n3Expression(sqrt(x*x))"
            // after the prefix is added.
            A_0 = string.Format("{0}Expression(sqrt(x*x))", A_0);
            // Turning separator characters into spaces keeps the rewritten token from being cut
            // apart when the text is split on the separator again.
            A_0 = A_0.Replace(MellaRio.Calculation.FormulaEngine.ParseArgumentSeparator, ' ');
            A_0 = 'n' + A_0;
            return;
        }
        if (this.IsCellRangeReference(A_0))
            return;
        A_0 = QuoteText + A_0 + QuoteText;
    }

    /// <summary>
    /// Takes rate, period, periods and present value, plus optional future value and type, both
    /// defaulting to 0. It derives the level payment from the annuity formula, then the balances
    /// after period and period-1, and returns payment minus the earlier balance plus the later one.
    /// </summary>
    public string CalculateModifiedDuration(string A_0)
    {
        string[] args = SplitArguments2(A_0);

        int count = args.GetLength(0);
        double rate, period, periods, presentValue, futureValue = 0, type = 0, result;
        if (count != 6 && count != 5 && count != 4)
            return this.aiek[this.DefaultIndex];
        for (int index = 0; index < count; index++)
        {
            args[index] = this.NormalizeToken(args[index]);
        }

        if (!double.TryParse(args[0], System.Globalization.NumberStyles.Any, null, out rate) ||
            !double.TryParse(args[1], System.Globalization.NumberStyles.Any, null, out period) ||
            !double.TryParse(args[2], System.Globalization.NumberStyles.Any, null, out periods) ||
            !double.TryParse(args[3], System.Globalization.NumberStyles.Any, null, out presentValue))
            return this.aiek[this.aiex];
        // A count of 5 or 6 means args[4] exists; args[5] is read only when the count is 6.
        if (count != 4 && !double.TryParse(args[4], System.Globalization.NumberStyles.Any, null, out futureValue))
            return this.aiek[this.aiex];
        if (count > 5 && !double.TryParse(args[5], System.Globalization.NumberStyles.Any, null, out type))
            return this.aiek[this.aiex];
        // Type is snapped to 0 or 1: 0.7 or -0.8 become 1, while 0.2 becomes 0.
        if (Math.Abs(type) > 0.5)
            type = 1;
        else
            type = 0;
        double growth = Math.Pow(1 + rate, periods);
        double growthToPeriod = Math.Pow(1 + rate, period);

        double payment = (rate * (futureValue + presentValue * growth)) / ((1 + rate * type) * (1 - growth));

        double balance = payment * (1 + rate * type) * (1 - growthToPeriod) / rate - presentValue * growthToPeriod;

        double growthBefore = Math.Pow(1 + rate, period - 1);
        double previousBalance = payment * (1 + rate * type) * (1 - growthBefore) / rate - presentValue * growthBefore;
        result = payment - previousBalance + balance;
        return result.ToString();
    }

    /// <summary>
    /// Newton iteration on a cash-flow list. It takes a range and an optional starting guess of 0.1
    /// and returns the rate at which the step becomes tiny relative to the current guess.
    /// </summary>
    public string CalculateYieldSum(string A_0)
    {
        string[] args = SplitArguments2(A_0);

        int count = args.GetLength(0);

        double guess = 0.1, numerator, denominator;
        string range;

        if (count == 1 || count == 2)
        {
            guess = 0.1;
            range = args[0];
        }
        else
            return this.aiek[this.DefaultIndex];
        if (count == 2)
            double.TryParse(this.NormalizeToken(args[1]), System.Globalization.NumberStyles.Any, null, out guess);

        string[] cells = ExpandCellRange(range);
        int cellCount = cells.GetLength(0);
        double[] values = new double[cellCount];
        double discount, factor;
        // Cells that do not parse keep the array default of 0, so they still hold a position in
        // the discounting sequence.
        for (int index = 0; index < cellCount; index++)
        {
            double value;
            if (double.TryParse(this.NormalizeToken(cells[index]), System.Globalization.NumberStyles.Any, null, out value))
                values[index] = value;
        }

        // At most 20 steps are made; if none converges, the result is aiek[aiex].
        for (int iteration = 0; iteration < 20; iteration++)
        {
            numerator = 0;
            denominator = 0;
            factor = Math.Abs(guess + 1);
            discount = factor;
            for (int index = 0; index < cellCount; index++)
            {
                // The numerator adds v/(1+g)^(i+1) before discount grows, and the denominator adds
                // (i+1)v/(1+g)^(i+2) after it; this ordering gives the derivative its extra power.
                numerator += values[index] / discount;
                discount *= factor;
                denominator += (index + 1) * values[index] / discount;
            }
            numerator /= denominator;
            // Convergence is relative: with guess 0.1, a step below 0.000001 ends the loop.
            if (Math.Abs(numerator / guess) < 0.00001)
            {
                guess += numerator;
                return guess.ToString();
            }

            guess += numerator;
        }

        return this.aiek[this.aiex];
    }

    public string EvaluateIsBlank(string A_0)
    {
        // Only a token that normalizes to the empty string counts as blank.
        if (this.NormalizeToken(A_0).Equals(string.Empty))
            return this.TrueText;
        return this.aieh;
    }

    public string ParseBooleanPrefix(string A_0)
    {
        A_0 = this.NormalizeToken(A_0).ToUpper().Replace(this.QuoteText, "");

        // The six prefix tests and the later override test compare against strings returned by
        // RecordTableEnumerator.b on the uppercased, unquoted token.
        bool matched = A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)) ||
                       A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)) ||
                       A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)) ||
                       A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)) ||
                       A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)) ||
                       A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        if (!matched)
            return this.aieh;

        // A match on this prefix returns aieh even if an earlier test matched.
        if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
            return this.aieh;

        return this.TrueText;
    }

    public string ParseBooleanToken(string A_0)
    {
        // Empty input, and input that already starts with the first prefix, skip NormalizeToken.
        if (A_0.Length > 0 && !A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
            A_0 = this.NormalizeToken(A_0);
        A_0 = A_0.ToUpper().Replace(this.QuoteText, "");
        if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
            return this.TrueText;
        if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
            return this.TrueText;
        if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
            return this.TrueText;
        if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
            return this.TrueText;
        if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
            return this.TrueText;
        if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
            return this.TrueText;

        return this.aieh;
    }

    public string ParseBooleanLiteral(string A_0)
    {
        // Because the input is uppercased, it can only match TrueText or aieh if those hold
        // uppercase text.
        A_0 = this.NormalizeToken(A_0).ToUpper();
        if (A_0 == this.aieh)
            return this.TrueText;
        if (A_0 == this.TrueText)
            return this.TrueText;
        return this.aieh;
    }

    public string ClassifyTextTruth(string A_0)
    {
        A_0 = this.NormalizeToken(A_0).ToUpper();
        if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
            return this.TrueText;
        return this.aieh;
    }

    public string NegateTruth(string A_0)
    {
        // Empty or numeric input yields TrueText here; only non-empty non-numeric text yields
        // aieh.
        if (this.ParseNonNumericFlag(A_0) == this.TrueText)
            return this.aieh;
        return this.TrueText;
    }

    public string ParseNumericFlag(string A_0)
    {
        A_0 = this.NormalizeToken(A_0);
        double value;
        // With NumberStyles.Any and a null provider, the current culture is used, so thousands
        // separators, currency symbols and exponents are accepted.
        if (double.TryParse(A_0, System.Globalization.NumberStyles.Any, null, out value))
            return this.TrueText;

        return this.aieh;
    }

    public string CalculateRateDifference(string A_0)
    {
        string[] args = SplitArguments2(A_0);
        int count = args.GetLength(0);
        double first, second, third, fourth, result;
        if (count != 4)
            return this.aiek[this.DefaultIndex];
        for (int index = 0; index < count; index++)
        {
            args[index] = this.NormalizeToken(args[index]);
        }
        if (!double.TryParse(args[0], System.Globalization.NumberStyles.Any, null, out first) ||
            !double.TryParse(args[1], System.Globalization.NumberStyles.Any, null, out second) ||
            !double.TryParse(args[2], System.Globalization.NumberStyles.Any, null, out third) ||
            !double.TryParse(args[3], System.Globalization.NumberStyles.Any, null, out fourth))
            return this.aiek[this.aiex];
        // For arguments 1, 2, 4, 10 the result is -1*10*(4-2)/4 = -5.
        result = -first * fourth * (third - second) / third;
        return result.ToString();
    }

    public string ParseNonNumericFlag(string A_0)
    {
        string text = this.NormalizeToken(A_0);
        // Empty text counts as numeric-like here and returns aieh, the same answer as a number.
        if (text.Length <= 0)
            return this.aieh;
        double value;
        if (double.TryParse(text, System.Globalization.NumberStyles.Any, null, out value))
            return this.aieh;
        return this.TrueText;
    }

    public string CalculateKurtosis(string A_0)
    {
        double[] values = ParseNumericList(A_0);

        int count = values.GetLength(0);
        double result, mean, sum, squaredVariance;

        // The formula divides by (n-1)(n-2)(n-3), so at least four values are required.
        if (count <= 3)
            return this.aiek[this.DefaultIndex];

        squaredVariance = Math.Pow(this.ComputeVariance(values), 2);
        mean = 0;
        for (int index = 0; index < count; index++)
            mean += values[index];
        mean /= count;
        sum = 0;
        for (int index = 0; index < count; index++)
            sum += Math.Pow(values[index] - mean, 4);
        // The sample excess-kurtosis form is used: n(n+1)/((n-1)(n-2)(n-3)s^4) times the sum of
        // fourth-power deviations, minus 3(n-1)^2/((n-2)(n-3)).
        result = count * (count + 1) / ((count - 1) * (count - 2) * (count - 3) * squaredVariance) * sum - 3.0 * (count - 1) * (count - 1) / ((count - 2) * (count - 3));

        return result.ToString();
    }

    /// <summary>
    /// Returns the rank-th largest value of the list: for {3,1,2} and rank 1 the sorted array is
    /// {1,2,3} and index 3-1 gives 3.
    /// </summary>
    public string CalculatePercentile(string A_0)
    {
        string[] args = SplitArguments2(A_0);
        int count = args.GetLength(0);
        int rank;
        string rankText;
        double[] values;
        int valueCount;
        if (count == 2)
        {
            rankText = this.NormalizeToken(args[1]);
        }
        else
            return this.aiek[this.DefaultIndex];

        double parsed;
        // NumberStyles.Integer rejects fractional text such as "2.5" instead of truncating it.
        if (!double.TryParse(rankText, System.Globalization.NumberStyles.Integer, null, out parsed))
            return this.aiek[this.aiex];
        rank = (int)parsed;

        values = ParseNumericList(args[0]);
        valueCount = values.GetLength(0);
        // The rank is checked against 1..count before sorting, so an empty list always produces
        // aiek[aiex].
        if (rank < 1)
            return this.aiek[this.aiex];
        if (rank > valueCount)
            return this.aiek[this.aiex];

        Array.Sort(values);
        return values[valueCount - rank].ToString();
    }

    /// <summary>
    /// Keeps the leftmost characters of the text. When the text is wrapped in QuoteText at both
    /// ends, the length is widened by one for the opening quote and the closing quote is re-added
    /// after cutting; with a one-character QuoteText, "abcdef" in quotes cut to 3 gives the quote
    /// mark plus abc plus the quote mark.
    /// </summary>
    public string FormatPaddedText(string A_0)
    {
        string[] args = SplitArguments2(A_0);
        int count = args.GetLength(0);

        if (count != 1 && count != 2)
            return this.aiek[this.DefaultIndex];

        string text;
        string lengthText;
        int length;
        bool quoted;

        text = args[0];
        text = this.NormalizeToken(text);
        if (text.StartsWith(this.QuoteText))
            quoted = text.EndsWith(this.QuoteText);
        else
            quoted = false;

        if (count == 2)
            lengthText = args[1];
        else
            lengthText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
        // The length argument is run through ExpandFormulas before int.Parse, so it may itself be
        // a formula.
        lengthText = this.ExpandFormulas(lengthText);
        length = int.Parse(lengthText) + (quoted ? 1 : 0);
        int take;
        if (text.Length < length)
            take = text.Length;
        else
            take = length;

        text = text.Substring(0, take);

        if (quoted && !text.EndsWith(this.QuoteText))
            text += this.QuoteText;
        return text;
    }

    /// <summary>
    /// Without any QuoteText the text is split directly. Otherwise ExtractQuotedStrings rewrites
    /// the text by reference and returns a table, the rewritten text is split, and each piece is
    /// passed through ReplaceTokens with that table before being collected.
    /// </summary>
    public string[] SplitArguments2(string A_0)
    {
        System.Collections.Hashtable quotedStrings;
        if (A_0.IndexOf(QuoteText) == -1)
        {
            return A_0.Split(new char[] { GetArgumentSeparator() });
        }
        else
        {
            quotedStrings = this.ExtractQuotedStrings(ref A_0);
            string[] parts = A_0.Split(new char[] { GetArgumentSeparator() });
            System.Collections.Generic.List<string>
                result = new System.Collections.Generic.List<string>();
            foreach (string part in parts)
            {
                string restored = part;
                this.ReplaceTokens(ref restored, quotedStrings);
                result.Add(restored);
            }

            return result.ToArray();
        }
    }
}
