/*
 * Implements part of a spreadsheet-style formula evaluator: upkeep of a cell dependency index,
 * parsing of column letters, and worksheet functions that take argument text, resolve each token
 * through ParseToken, and return the result as a string. The multi-argument functions split the
 * text with SplitArguments, expand any item containing ':' through ExpandRange, and fold the
 * resolved values. When ParseToken throws inside those functions, the exception message becomes
 * the result, unless rethrowErrors is set and LastError2() holds an exception to rethrow. Two
 * shared tables link each cell to the references it uses and each reference to the cells depending
 * on it, and RemoveFromIndex keeps both sides consistent.
 */
using System;
using System.Collections;
using System.Globalization;

internal partial class FormulaEvaluator5 : IDisposable
{
    /// <summary>
    /// Removes the cell from the dependency index and drops references that no longer have dependents.
    /// </summary>
    /// <param name="cell">Cell whose references are removed.</param>
    internal void RemoveFromIndex(string cell)
    {
        // GetCellReferences maps a cell to a Hashtable whose keys are the references that cell
        // uses; a cell with no entry has nothing to undo, so the method returns early.
        Hashtable references = (Hashtable)GetCellReferences()[cell];
        if (references == null)
            return;
        // Each reference listed for the cell has this cell taken out of its dependents list in
        // GetReferenceDependents; only the reverse table is edited while the forward Hashtable's
        // keys are enumerated.
        foreach (object key in references.Keys)
        {
            string reference = key as string;
            ArrayList dependents = GetReferenceDependents()[reference] as ArrayList;
            dependents.Remove(cell);
            // Dropping an emptied list keeps the reverse table holding only references that still
            // have at least one dependent.
            if (dependents.Count == 0)
                GetReferenceDependents().Remove(reference);
        }
        // The forward entry is removed last, after its keys have been used to clean the reverse
        // table.
        GetCellReferences().Remove(cell);
    }

    /// <summary>
    /// Clears the stored calculation exception.
    /// </summary>
    internal void Reset()
    {
        // Only the stored exception is cleared; the dependency tables are left untouched.
        LastError = null;
    }

    /// <summary>
    /// Converts the column letters of a reference into a one-based column number.
    /// A leading sheet part enclosed in '!' characters is skipped.
    /// </summary>
    /// <param name="reference">Cell reference text.</param>
    /// <returns>One-based column number.</returns>
    internal int ParseColumnIndex(string reference)
    {
        int position = 0;
        int column = 0;
        // Upper-casing with the invariant culture maps 'a' and 'A' to the same column value
        // without culture-specific casing rules.
        reference = reference.ToUpper(CultureInfo.InvariantCulture);
        // A sheet prefix has the form !name!; the scan moves to the closing '!' and then one past
        // it, so "!Sheet1!B3" starts reading letters at 'B'.
        if (position < reference.Length && reference[position] == '!')
        {
            position++;
            while (position < reference.Length && reference[position] != '!')
                position++;
            position++;
        }
        while (position < reference.Length && char.IsLetter(reference[position]))
        {
            // Letters are read as base-26 digits with A=1, so "B" gives 2 and "AA" gives 1*26+1 =
            // 27; reading stops at the first non-letter, such as the row digits.
            column = column * 26 + reference[position] - 'A' + 1;
            position++;
        }
        // Text with no column letters, such as "12" or an empty string, leaves the column at 0 and
        // is rejected.
        if (column == 0)
            throw new ArgumentException(ErrorMessages[MessageIndex]);
        return column;
    }

    /// <summary>
    /// Computes the binomial coefficient of choosing <paramref name="count"/> items out of <paramref name="total"/>.
    /// </summary>
    private double ProductRange(int count, int total)
    {
        double numerator = 1;
        // The numerator is the product count+1 through total, which equals total!/count!.
        int factor = count + 1;
        while (factor <= total)
        {
            numerator *= factor;
            factor++;
        }
        double denominator = 1;
        factor = 2;
        // The denominator is (total-count)!, so the quotient is the binomial coefficient; for
        // count 2 and total 4 the numerator is 3*4 = 12, the denominator is 2, and the result is
        // 6.
        while (factor <= total - count)
        {
            denominator *= factor;
            factor++;
        }
        return numerator / denominator;
    }

    /// <summary>
    /// Returns the absolute value of the argument.
    /// </summary>
    public string Abs(string argument)
    {
        return this.ApplyFunction(argument, Math.Abs).ToString();
    }

    /// <summary>
    /// Returns the arccosine of the argument.
    /// </summary>
    public string Acos(string argument)
    {
        return this.ApplyFunction(argument, Math.Acos).ToString();
    }

    /// <summary>
    /// Returns the inverse hyperbolic cosine of the argument.
    /// </summary>
    public string Acosh(string argument)
    {
        double value;
        // The argument is resolved by ParseToken first, then parsed with NumberStyles.Any and the
        // current culture; text that does not parse returns the default error entry.
        if (double.TryParse(ParseToken(argument), NumberStyles.Any, null, out value))
            if (value < 1)
                return ErrorMessages[DefaultIndex];
            else
                value = Math.Log(value + Math.Sqrt(value * value - 1));
        else
            return ErrorMessages[DefaultIndex];
        return value.ToString();
    }

    /// <summary>
    /// Returns the true text when every argument is true or a non-zero number, otherwise the false text.
    /// </summary>
    public string AllTrue(string arguments)
    {
        string value, item;
        string[] rangeItems;
        this.NormalizeName(ref arguments);
        string[] items = SplitArguments(arguments);
        bool result = true;
        double number;
        foreach (string working in items)
        {
            item = working;
            // An item containing ':' is a range; each cell it expands to is resolved and tested on
            // its own, and the outer loop then moves on to the next argument.
            if (item.IndexOf(':') > -1)
            {
                rangeItems = ExpandRange(item);
                for (int i = 0; i < rangeItems.Length; i++)
                {
                    item = rangeItems[i];
                    try
                    {
                        value = ParseToken(item);
                    }
                    catch (Exception ex)
                    {
                        // When error rethrowing is on and a stored exception exists, that
                        // exception propagates instead of the local one; otherwise the message
                        // text is returned as the function result.
                        if (rethrowErrors && LastError2() != null)
                            throw LastError2();
                        return ex.Message;
                    }
                    result &= value.Equals(string.Empty) ? bool.Parse(trueText) : value == trueText || double.TryParse(value, NumberStyles.Any, null, out number) && number != 0;
                }
                continue;
            }
            try
            {
                value = ParseToken(item);
            }
            catch (Exception ex)
            {
                if (rethrowErrors && LastError2() != null)
                    throw LastError2();
                return ex.Message;
            }

            // A value passes only if it equals trueText exactly or parses to a non-zero number;
            // any other text, including falseText, makes the whole result false, so arguments 2
            // and 0 give falseText.
            result &= value == trueText || double.TryParse(value, NumberStyles.Any, null, out number) && number != 0;
        }
        // The result is one of the two configured texts, not a Boolean.
        return result ? trueText : falseText;
    }

    /// <summary>
    /// Returns the arcsine of the argument.
    /// </summary>
    public string Asin(string argument)
    {
        return this.ApplyFunction(argument, Math.Asin).ToString();
    }

    /// <summary>
    /// Returns the inverse hyperbolic sine of the argument.
    /// </summary>
    public string Asinh(string argument)
    {
        double value;
        if (!double.TryParse(ParseToken(argument), NumberStyles.Any, null, out value))
            return ErrorMessages[DefaultIndex];
        // Computing on |x| and restoring the sign uses asinh(-x) = -asinh(x); an input of 0 gives
        // Math.Sign 0 and so a result of 0.
        value = Math.Sign(value) * Math.Log(Math.Abs(value) + Math.Sqrt(value * value + 1));
        return value.ToString();
    }

    /// <summary>
    /// Returns the arctangent of the argument.
    /// </summary>
    public string Atan(string argument)
    {
        return this.ApplyFunction(argument, Math.Atan).ToString();
    }

    /// <summary>
    /// Returns the arctangent of the given x and y coordinates.
    /// </summary>
    public string Atan2(string arguments)
    {
        double x, y, result;
        int count;
        string[] parts = SplitArguments(arguments);
        count = parts.GetLength(0);
        // Exactly two arguments are required; any other count returns the DefaultIndex2 entry.
        if (count != 2)
            return ErrorMessages[DefaultIndex2];
        if (!double.TryParse(ParseToken(parts[0]), NumberStyles.Any, null, out x))
            return ErrorMessages[DefaultIndex];
        if (!double.TryParse(ParseToken(parts[1]), NumberStyles.Any, null, out y))
            return ErrorMessages[DefaultIndex];
        // The first argument is x and the second y, passed to Math.Atan2(y, x) in that order; x=1,
        // y=1 gives about 0.785 radians.
        result = Math.Atan2(y, x);
        return result.ToString();
    }

    /// <summary>
    /// Returns the inverse hyperbolic tangent of the argument.
    /// </summary>
    public string Atanh(string argument)
    {
        double value, magnitude;
        if (!double.TryParse(ParseToken(argument), NumberStyles.Any, null, out value))
            return ErrorMessages[DefaultIndex];
        magnitude = Math.Abs(value);
        // Inputs with magnitude 1 or more are outside the domain; at exactly 1 the denominator
        // below would be zero.
        if (magnitude >= 1)
            return ErrorMessages[DefaultIndex];
        // This uses atanh(x) = 0.5 ln((1+x)/(1-x)) on the magnitude with the sign restored; 0.5
        // gives 0.5 * ln 3 ≈ 0.549.
        value = 0.5 * Math.Sign(value) * Math.Log((1 + magnitude) / (1 - magnitude));
        return value.ToString();
    }

    /// <summary>
    /// Returns the average of the absolute deviations of the numeric arguments from their mean.
    /// </summary>
    public string AverageDeviation(string arguments)
    {
        double number, total, mean, deviation;
        string[] items;
        string value;
        string[] rangeItems;
        int index;
        total = 0;
        // The numbers are kept so that a second pass can measure deviations once the mean is
        // known.
        ArrayList values = new ArrayList();
        this.NormalizeName(ref arguments);
        items = SplitArguments(arguments);
        foreach (string s in items)
        {
            if (s.IndexOf(':') > -1)
            {
                rangeItems = ExpandRange(s);
                foreach (string s1 in rangeItems)
                {
                    try
                    {
                        value = ParseToken(s1);
                    }
                    catch (Exception ex)
                    {
                        if (rethrowErrors && LastError2() != null)
                            throw LastError2();
                        return ex.Message;
                    }
                    // Values that do not parse as numbers are skipped and do not count toward the
                    // divisor.
                    if (!double.TryParse(value, NumberStyles.Any, null, out number))
                        continue;
                    total += number;
                    values.Add(number);
                }
                continue;
            }
            try
            {
                value = ParseToken(s);
            }
            catch (Exception ex)
            {
                if (rethrowErrors && LastError2() != null)
                    throw LastError2();
                return ex.Message;
            }

            if (!double.TryParse(value, NumberStyles.Any, null, out number))
                continue;
            total += number;
            values.Add(number);
        }
        if (values.Count <= 0)
            return total.ToString();
        mean = total / values.Count;
        deviation = 0;
        for (index = 0; index < values.Count; index++)
        {
            deviation += Math.Abs(((double)values[index]) - mean);
        }
        // For the values 1, 2 and 6 the mean is 3, the deviations are 2, 1 and 3, and the result
        // is 6/3 = 2.
        deviation /= values.Count;
        return deviation.ToString();
    }

    /// <summary>
    /// Returns the average of the non-empty arguments; numbers add their value and,
    /// when enabled, the text "true" adds one.
    /// </summary>
    public string Variance(string arguments)
    {
        string[] rangeItems;
        string value;
        string[] items;
        double number, total, count;
        total = 0;
        count = 0;
        this.NormalizeName(ref arguments);
        items = SplitArguments(arguments);
        foreach (string s in items)
        {
            if (s.IndexOf(':') > -1)
            {
                rangeItems = ExpandRange(s);
                foreach (string s1 in rangeItems)
                {
                    try
                    {
                        value = ParseToken(s1);
                    }
                    catch (Exception ex)
                    {
                        if (rethrowErrors && LastError2() != null)
                            throw LastError2();
                        return ex.Message;
                    }
                    // Empty values are skipped, but every non-empty value, numeric or not, adds
                    // one to the divisor.
                    if (value.Length <= 0)
                        continue;
                    count++;
                    // Text counts toward the divisor yet adds nothing, unless IgnoreErrors is set
                    // and the text is "true" in any casing, which adds 1; for 4, "abc" and "true"
                    // with IgnoreErrors this gives 5/3 ≈ 1.667.
                    if (double.TryParse(value, NumberStyles.Any, null, out number))
                        total += number;
                    else if (IgnoreErrors && value.ToLower().Equals("true"))
                        total++;
                }
                continue;
            }
            try
            {
                value = ParseToken(s);
            }
            catch (Exception ex)
            {
                if (rethrowErrors && LastError2() != null)
                    throw LastError2();
                return ex.Message;
            }
            if (value.Length <= 0)
                continue;
            count++;
            if (double.TryParse(value, NumberStyles.Any, null, out number))
                total += number;
            else if (IgnoreErrors && value.ToLower().Equals("true"))
                total++;
        }
        // When nothing was counted the total stays 0 and "0" is returned.
        if (count > 0)
            total /= count;
        return total.ToString();
    }

    /// <summary>
    /// Returns the average of the numeric arguments.
    /// </summary>
    public string Average(string arguments)
    {
        string[] rangeItems;
        string value;
        string[] items;
        double number, total;
        int count;
        total = 0;
        count = 0;
        this.NormalizeName(ref arguments);
        items = SplitArguments(arguments);
        foreach (string s in items)
        {
            if (s.IndexOf(':') > -1)
            {
                rangeItems = ExpandRange(s);
                foreach (string s1 in rangeItems)
                {
                    
                    try
                    {
                        value = ParseToken(s1);
                    }
                    catch (Exception ex)
                    {
                        if (rethrowErrors && LastError2() != null)
                            throw LastError2();
                        return ex.Message;
                    }
                    if (value.Length <= 0)
                        continue;
                    // These flags accept signs, surrounding white space, a decimal point,
                    // thousands separators and an exponent, but not the currency symbols or
                    // parentheses that NumberStyles.Any would allow; the null provider means the
                    // current culture is used.
                    if (!double.TryParse(value, NumberStyles.Integer
                            | NumberStyles.AllowTrailingWhite
                            | NumberStyles.AllowLeadingSign
                            | NumberStyles.AllowTrailingSign
                            | NumberStyles.AllowDecimalPoint
                            | NumberStyles.AllowThousands
                            | NumberStyles.AllowExponent, null, out number))
                        continue;
                    total += number;
                    count++;
                }
                continue;
            }
            try
            {
                value = ParseToken(s);
            }
            catch (Exception ex)
            {
                if (rethrowErrors && LastError2() != null)
                    throw LastError2();
                return ex.Message;
            }
            if (value.Length <= 0)
                continue;
            if (double.TryParse(value, NumberStyles.Integer
                    | NumberStyles.AllowTrailingWhite
                    | NumberStyles.AllowLeadingSign
                    | NumberStyles.AllowTrailingSign
                    | NumberStyles.AllowDecimalPoint
                    | NumberStyles.AllowThousands
                    | NumberStyles.AllowExponent, null, out number))
            {
                total += number;
                count++;
            }
        }
        // Only values that parsed are counted, so 2, an empty cell, "x" and 4 average to 6/2 = 3.
        if (count > 0)
            total /= count;
        return total.ToString();
    }

    /// <summary>
    /// Returns the binomial distribution probability for the number of successes,
    /// the number of trials, the success probability and the cumulative flag.
    /// </summary>
    public string BinomialDistribution(string arguments)
    {
        double successes, trials, probability, cumulative, result;
        int index;
        string[] parts;
        int count;
        parts = SplitArguments(arguments);
        count = parts.GetLength(0);
        // Exactly four arguments are required; any other count returns the ahet entry.
        if (count != 4)
            return ErrorMessages[ahet];

        cumulative = 0;
        result = 0;

        // All four tokens are resolved before any parsing, so a cell reference in the fourth
        // position is compared with trueText by its resolved value.
        index = 0;
        while (index < count)
        {
            parts[index] = ParseToken(parts[index]);
            index++;
        }

        // An argument that does not parse makes the function return "0" instead of an error entry.
        if (!double.TryParse(parts[0], NumberStyles.Any, null, out successes))
            return result.ToString();
        if (!double.TryParse(parts[1], NumberStyles.Any, null, out trials))
            return result.ToString();
        if (!double.TryParse(parts[2], NumberStyles.Any, null, out probability))
            return result.ToString();

        // The cumulative branch is taken only when the fourth value equals trueText exactly.
        cumulative = parts[3] == trueText ? 1 : 0;
        if (cumulative != 0)
            result = this.ComputeBinomialSum((int)trials, (int)successes, probability);
        else
            result = this.ProductRange((int)successes, (int)trials) * Math.Pow(probability, successes) * Math.Pow(1 - probability, trials - successes);
        return result.ToString();
    }
}
