/*
 * Implements spreadsheet worksheet functions on formula text, each taking its argument text and
 * returning a result string, trueText/falseText, or an entry of ErrorMessages. SplitArguments cuts
 * the text at ListSeparator(), and ParseToken turns each argument into a value before
 * double.TryParse reads it with NumberStyles.Any and the current culture. The financial methods
 * compute from up to six positional numbers. The statistical methods read their numbers through
 * ParseArgumentValues or ExpandRange. The type tests share trueText, falseText and the ahed
 * delimiter with NormalizeArgument, which rewrites one argument string in place.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator5 : IDisposable
{
    /// <summary>
    /// Rewrites str by reference and stops at the first matching case. A parseable negative number
    /// has its '-' replaced by RecordTableEnumerator.b("", 2). Text already starting with ahed[0],
    /// char 146, '#' or a boolean text stays unchanged. Any other number goes through
    /// string.Format, has the parse separator replaced by spaces and gets an "n" prefix. A range
    /// reference is left alone, and anything else is wrapped in ahed.
    /// </summary>
    private void NormalizeArgument(ref String str)
    {
        // The negative test must run before the general number test, because "-5" also parses as a
        // double and would otherwise take the "n" branch.
        if (str.Length > 0 && str[0] == '-')
        {
            double negative;
            if (double.TryParse(str, out negative))
            {
                str = RecordTableEnumerator.b("", 2) + str.Substring(1);
                return;
            }
        }

        if (str.Length > 0)
        {
            if (str[0] == ahed[0] || str[0] == 146)
                return;
            if (str[0] == '#')
                return;
        }

        // StartsWith matches a prefix here, not a whole word, so any text that begins with
        // trueText or falseText is left as it is.
        if (str.StartsWith(trueText) || str.StartsWith(falseText))
            return;

        double number = 0;
        if (double.TryParse(str, out number))
        {
            str = string.Format(RecordTableEnumerator.b("", 2), str);
            str = str.Replace(FormulaEngine.ParseArgumentSeparator, ' ');
            str = "n" + str;
            return;
        }

        if (IsRangeReference(str))
            return;

        str = ahed + str + ahed;
    }

    /// <summary>
    /// Takes rate, period, periods and present value, plus an optional future value (5th argument)
    /// and type (6th argument). Any other argument count returns ErrorMessages[ahet], and an
    /// argument that does not parse as a number returns ErrorMessages[DefaultIndex].
    /// </summary>
    public string ComputeAmortizedValue(string formula)
    {
        string[] tokens = SplitArguments(formula);
        int length = tokens.GetLength(0);

        if (length != 6 && length != 5 && length != 4)
            return ErrorMessages[ahet];

        #region tokenParsing
        double rate, period, periods;
        double presentValue = 0, futureValue = 0, type = 0;

        for (int n = 0; n < length; n++)
            tokens[n] = ParseToken(tokens[n]);

        if (double.TryParse(tokens[0], NumberStyles.Any, null, out rate) == false)
            return ErrorMessages[DefaultIndex];
        if (double.TryParse(tokens[1], NumberStyles.Any, null, out period) == false)
            return ErrorMessages[DefaultIndex];
        if (double.TryParse(tokens[2], NumberStyles.Any, null, out periods) == false)
            return ErrorMessages[DefaultIndex];
        if (double.TryParse(tokens[3], NumberStyles.Any, null, out presentValue) == false)
            return ErrorMessages[DefaultIndex];
        if (length != 4)
        {
            if (double.TryParse(tokens[4], NumberStyles.Any, null, out futureValue) == false)
                return ErrorMessages[DefaultIndex];
        }
        if (length > 5)
        {
            if (double.TryParse(tokens[5], NumberStyles.Any, null, out type) == false)
                return ErrorMessages[DefaultIndex];
        }

        // Type is clamped to 0 or 1, so 0.7 and -0.9 both become 1 and 0.3 becomes 0.
        if (Math.Abs(type) > 0.5) type = 1;
        else type = 0;
        #endregion

        #region Annuity
        double exponent = Math.Pow(1 + rate, periods);
        double periodFactor = Math.Pow(1 + rate, period);
        // Payment per period from the annuity relation. With a rate of 0, both rate and 1 -
        // exponent are 0, so payment is 0/0, giving NaN, and the result is NaN.
        double payment = rate * (futureValue + presentValue * exponent) / ((1 + rate * type) * (1 - exponent));
        double balance = payment * (1 + rate * type) * (1 - periodFactor) / rate - presentValue * periodFactor;

        double previousFactor = Math.Pow(1 + rate, period - 1);
        double previousBalance = payment * (1 + rate * type) * (1 - previousFactor) / rate - presentValue * previousFactor;

        // The result combines the payment with the balances after period and after period - 1,
        // which come from the same closed form with exponents period and period - 1.
        double result = payment - previousBalance + balance;
        #endregion

        return result.ToString();
    }

    /// <summary>
    /// Takes a range and an optional guess, which defaults to 0.1. If the guess fails to parse,
    /// TryParse leaves it at 0.
    /// </summary>
    public string ComputeInternalRate(string formula)
    {
        string[] tokens = SplitArguments(formula);
        int length = tokens.GetLength(0);

        if (length != 1 && length != 2)
            return ErrorMessages[ahet];

        double guess = 0.1;
        string range = tokens[0];
        if (length == 2)
            double.TryParse(ParseToken(tokens[1]), NumberStyles.Any, null, out guess);

        tokens = ExpandRange(range);
        length = tokens.GetLength(0);
        double[] values = new double[length];

        // Range cells that do not parse keep the default 0 in values, so they still occupy their
        // position in the discounting.
        int i = 0;
        foreach (string token in tokens)
        {
            double value;
            if (double.TryParse(ParseToken(token), NumberStyles.Any, null, out value))
                values[i] = value;
            i++;
        }

        // Runs at most 20 iterations. Each one discounts value j by |1 + guess|^(j+1), sums the
        // weighted terms in derivative, and shifts guess by npv / derivative.
        for (int iteration = 0; iteration < 20; iteration++)
        {
            double npv = 0, derivative = 0;
            double factor = Math.Abs(guess + 1);
            double discount = factor;
            for (int j = 0; j < length; j++)
            {
                npv += values[j] / discount;
                discount *= factor;
                derivative += (j + 1) * values[j] / discount;
            }

            double step = npv / derivative;
            // Convergence is judged by the size of the step relative to guess, below 1e-05, before
            // guess is updated. The updated guess is then returned. If 20 iterations never reach
            // this, the method returns ErrorMessages[DefaultIndex].
            bool converged = Math.Abs(step / guess) < 1e-05;
            guess += step;
            if (converged)
                return guess.ToString();
        }

        return ErrorMessages[DefaultIndex];
    }

    #region Type_IdentificationFunctions

    public string EvaluateIsBlank(string formula)
    {
        if (ParseToken(formula).Equals(string.Empty))
            return trueText;
        return falseText;
    }

    public string EvaluateStartsWithCode(string formula)
    {
        formula = ParseToken(formula).ToUpper().Replace(ahed, string.Empty);
        if (formula.StartsWith(RecordTableEnumerator.b("", 10)) ||
            formula.StartsWith(RecordTableEnumerator.b("", 10)) ||
            formula.StartsWith(RecordTableEnumerator.b("", 10)) ||
            formula.StartsWith(RecordTableEnumerator.b("", 10)) ||
            formula.StartsWith(RecordTableEnumerator.b("", 10)) ||
            formula.StartsWith(RecordTableEnumerator.b("", 10)))
        {
            if (formula.StartsWith(RecordTableEnumerator.b("", 10)))
                return falseText;
            return trueText;
        }
        return falseText;
    }

    public string EvaluateContainsPrefix(string formula)
    {
        if (formula.Length > 0)
        {
            if (!formula.StartsWith(RecordTableEnumerator.b("", 13)))
                formula = ParseToken(formula);
        }

        formula = formula.ToUpper().Replace(ahed, string.Empty);
        if (formula.StartsWith(RecordTableEnumerator.b("", 13)) ||
            formula.StartsWith(RecordTableEnumerator.b("", 13)) ||
            formula.StartsWith(RecordTableEnumerator.b("", 13)) ||
            formula.StartsWith(RecordTableEnumerator.b("", 13)) ||
            formula.StartsWith(RecordTableEnumerator.b("", 13)) ||
            formula.StartsWith(RecordTableEnumerator.b("", 13)))
            return trueText;
        return falseText;
    }

    public string EvaluateLogicalEqual(string formula)
    {
        formula = ParseToken(formula).ToUpper();
        if (formula == falseText || formula == trueText)
            return trueText;
        return falseText;
    }

    public string EvaluateStartsWithPrefix(string formula)
    {
        formula = ParseToken(formula).ToUpper();
        if (formula.StartsWith(RecordTableEnumerator.b("", 16)))
            return trueText;
        return falseText;
    }

    /// <summary>
    /// Inverts EvaluateNotNumeric, so it returns trueText for empty input and for input that parses
    /// as a number, and falseText for other text.
    /// </summary>
    public string EvaluateNot(string formula)
    {
        if (EvaluateNotNumeric(formula) == trueText)
            return falseText;
        return trueText;
    }

    public string EvaluateIsNumber(string formula)
    {
        formula = ParseToken(formula);
        double temp;
        if (double.TryParse(formula, NumberStyles.Any, null, out temp))
            return trueText;
        return falseText;
    }

    /// <summary>
    /// Empty text counts as not non-numeric and returns falseText.
    /// </summary>
    public string EvaluateNotNumeric(string formula)
    {
        string text = ParseToken(formula);
        if (text.Length <= 0)
            return falseText;
        double temp;
        if (double.TryParse(text, NumberStyles.Any, null, out temp))
            return falseText;
        return trueText;
    }

    #endregion

    /// <summary>
    /// Requires exactly four numeric arguments. For example, rate 0.1, period 1, periods 4 and
    /// present value 1000 give -0.1 * 1000 * 3 / 4 = -75.
    /// </summary>
    public string ComputeProRatedReturn(string formula)
    {
        string[] tokens = SplitArguments(formula);
        int length = tokens.GetLength(0);

        if (length != 4)
            return ErrorMessages[ahet];

        double rate, period, periods, presentValue = 0;

        for (int n = 0; n < length; n++)
            tokens[n] = ParseToken(tokens[n]);

        if (double.TryParse(tokens[0], NumberStyles.Any, null, out rate) == false)
            return ErrorMessages[DefaultIndex];
        if (double.TryParse(tokens[1], NumberStyles.Any, null, out period) == false)
            return ErrorMessages[DefaultIndex];
        if (double.TryParse(tokens[2], NumberStyles.Any, null, out periods) == false)
            return ErrorMessages[DefaultIndex];
        if (double.TryParse(tokens[3], NumberStyles.Any, null, out presentValue) == false)
            return ErrorMessages[DefaultIndex];

        double result = -rate * presentValue * (periods - period) / periods;
        return result.ToString();
    }

    public string ComputeKurtosis(string formula)
    {
        double[] values = ParseArgumentValues(formula);
        int count = values.GetLength(0);

        // Four or more values are required, because the formula divides by (count - 1), (count -
        // 2) and (count - 3).
        if (count <= 3)
            return ErrorMessages[ahet];

        double varianceSquared = Math.Pow(ComputeVariance(values), 2);

        double mean = 0;
        for (int j = 0; j < count; j++)
            mean += values[j];
        mean /= count;

        double result = 0;
        for (int j = 0; j < count; j++)
            result += Math.Pow(values[j] - mean, 4);

        // The first term scales the sum of fourth-power deviations by count(count+1) over
        // (count-1)(count-2)(count-3) times the squared variance. The second term subtracts
        // 3(count-1)^2 / ((count-2)(count-3)).
        result = count * (count + 1) / ((count - 1) * (count - 2) * (count - 3) * varianceSquared) * result
            - 3.0 * (count - 1) * (count - 1) / ((count - 2) * (count - 3));
        return result.ToString();
    }

    public string ComputePercentile(string formula)
    {
        string[] tokens = SplitArguments(formula);
        if (tokens.GetLength(0) != 2)
            return ErrorMessages[ahet];

        string rankText = ParseToken(tokens[1]);
        double rankValue;
        // NumberStyles.Integer rejects a rank written with a decimal point, such as "2.5", and
        // that input returns the DefaultIndex error.
        if (double.TryParse(rankText, NumberStyles.Integer, null, out rankValue) == false)
            return ErrorMessages[DefaultIndex];

        int rank = (int)rankValue;
        double[] values = ParseArgumentValues(tokens[0]);
        int count = values.GetLength(0);

        if (rank < 1 || rank > count)
            return ErrorMessages[DefaultIndex];

        Array.Sort<double>(values);
        // Sorting is ascending and the value is taken from the end, so rank 1 is the largest. For
        // {3,1,2}, rank 1 gives 3 and rank 3 gives 1.
        return values[count - rank].ToString();
    }

    public string EvaluateLeftCharacters(string formula)
    {
        string[] tokens = SplitArguments(formula);
        int length = tokens.GetLength(0);

        if (length != 1 && length != 2)
            return ErrorMessages[ahet];

        string text = ParseToken(tokens[0]);
        bool quoted = text.StartsWith(ahed) && text.EndsWith(ahed);

        // Without a second argument, the count comes from RecordTableEnumerator.b("", 2). Either
        // way the count text goes through Evaluate, and int.Parse throws if the result is not an
        // integer string.
        string countText = length == 2 ? tokens[1] : RecordTableEnumerator.b("", 2);
        countText = Evaluate(countText);

        // For quoted text, one extra character covers the opening ahed. If ahed is one character,
        // text ahed+"abc"+ahed with count 2 takes 3 characters, and the missing closing ahed is
        // then appended.
        int count = int.Parse(countText) + (quoted ? 1 : 0);
        count = text.Length >= count ? count : text.Length;
        text = text.Substring(0, count);

        if (quoted && !text.EndsWith(ahed))
            text += ahed;
        return text;
    }

    /// <summary>
    /// When the formula contains ahed, ExtractTokens rewrites it and returns a table. The split
    /// runs on the rewritten text, and ReplaceTokens applies the table to each piece in order.
    /// Without ahed, the formula is split directly.
    /// </summary>
    public string[] SplitArguments(string formula)
    {
        if (formula.IndexOf(ahed) != -1)
        {
            Hashtable tokens = this.ExtractTokens(ref formula);
            string[] myArray = formula.Split(new char[] { ListSeparator() });

            List<string> values = new List<string>();
            for (int i = 0; i < myArray.Length; i++)
            {
                string str1 = myArray[i];
                this.ReplaceTokens(ref str1, tokens);
                values.Add(str1);
            }
            return values.ToArray();
        }

        return formula.Split(new char[] { ListSeparator() });
    }
}
