/*
 * Implements part of a spreadsheet formula evaluator: dropping a cell's dependency links, clearing
 * the stored error, turning a column address into a 1-based index, and a group of worksheet
 * functions (trigonometric and hyperbolic, logical AND, averages, average deviation, binomial
 * distribution). Each function receives all its arguments as one string, splits it with
 * SplitArguments, and resolves each operand to text through ParseOperand. Arguments containing ':'
 * are expanded into cell references by ahpm. Results are returned as strings; failures come back
 * as ErrorMessages entries or exception messages, or as the exception from ahii() when
 * ThrowOnError is set. RemoveEntry keeps two tables in step: ahhr maps a cell to a hashtable keyed
 * by reference, and ahhx maps a reference to a list of cells.
 */
using System;
using System.Collections;
using System.Globalization;

internal partial class FormulaEvaluator : System.IDisposable {
        internal void RemoveEntry(string cell)
        {
            // A cell with no entry in ahhr has nothing to unlink, so the method returns without
            // touching either table.
            System.Collections.Hashtable dependents =
                (System.Collections.Hashtable)ahhr()[cell];
            if (dependents == null)
                return;
            // Enumerating dependents.Keys is fine here because the loop only removes from ahhx and
            // from the lists it holds, never from dependents itself; the ahhr entry is removed
            // after the loop.
            foreach (object key in dependents.Keys) {
                string reference = key as string;
                // removes the reference to the cell in the references list
                System.Collections.ArrayList referrers =
                    ahhx()[reference] as System.Collections.ArrayList;
                // ArrayList.Remove drops only the first occurrence of the cell, so each reference
                // is expected to list a cell once.
                referrers.Remove(cell);
                // drops the list once nothing refers to it any more
                if (referrers.Count == 0)
                    ahhx().Remove(reference);
            }
            // remove this cell from the informer cells list
            ahhr().Remove(cell);
        }
        /// <summary>
        ///     Resets the error.
        /// </summary>
        internal void ClearError()
        {
            ahen = null;
        }
        /// <summary>
        ///     Parses a given column address.
        /// </summary>
        /// <param name="name">Name of the column to parse (case insensitive).</param>
        /// <returns></returns>
        internal int ParseColumnIndex(string name)
        {
            // index walks the upper-cased name and column accumulates the base-26 value, where A
            // counts as 1 rather than 0.
            int index = 0;
            int column = 0;
            // Upper-casing with the invariant culture lets the subtraction of 65 ('A') below work
            // for lower-case input too.
            name = name.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
            // A leading '!' starts a prefix that runs up to the next '!'; the whole prefix is
            // skipped, so "!Sheet1!C5" is read from "C5". If the closing '!' is missing, index
            // passes the end and the letter loop below finds nothing.
            if (index < name.Length && name[index] == '!') {
                index++;
                while (index < name.Length && name[index] != '!') {
                    index++;
                }
                // Steps over the closing '!' so the letter loop starts on the first character of
                // the address.
                index++;
            }
            // Letters are read only until the first non-letter, so digits end the column part. For
            // example, "AB12" gives 1, then 1*26+2 = 28.
            while (index < name.Length && char.IsLetter(name[index])) {
                column = column * 26 + (name[index] - 65 + 1);
                index++;
            }
            // An empty name, a name starting with a digit or an unterminated prefix leaves column
            // at 0, which is reported as an argument error.
            if (column == 0) {
                throw new System.ArgumentException(ErrorMessages[ArgumentErrorIndex]);
            }
            return column;
        }
        /// <summary>
        ///     Calculates the number of combinations of start items chosen out of end items.
        /// </summary>
        /// <param name="start">The number of chosen items.</param>
        /// <param name="end">The total number of items.</param>
        /// <returns></returns>
        private double Combination(int start, int end)
        {
            // ret ends as (end-start)! and res as end!/start!, so the quotient is end choose
            // start. For example, start=2 and end=5 give ret=3!=6 and res=3*4*5=60, so the result
            // is 10. If start >= end, both loops are empty and the result is 1. Doubles are used
            // so large counts do not overflow an int, at the cost of precision.
            double ret = 1;
            for (int f = 2; f <= end - start; f++) {
                ret *= f;
            }
            double res = 1;
            for (int i = start + 1; i <= end; i++) {
                res *= i;
            }
            return res / ret;
        }
        /// <summary>
        /// Calculates the absolute value of the parameter.
        /// </summary>
        /// <param name="parameter">Parameter for the function</param>
        /// <returns></returns>
        public string Abs(string parameter)
        {
            return ApplyMathFunction(parameter, Math.Abs).ToString();
        }
        /// <summary>
        /// Calculates the arccosine of the parameter.
        /// </summary>
        /// <param name="parameter">Parameter for the function</param>
        /// <returns></returns>
        public string Acos(string parameter)
        {
            return ApplyMathFunction(parameter, Math.Acos).ToString();
        }
        /// <summary>
        /// Calculates the inverse hyperbolic cosine of the parameter.
        /// </summary>
        /// <param name="parameter">Parameter for the function</param>
        /// <returns></returns>
        public string Acosh(string parameter)
        {
            double value = default(double);
            if (double.TryParse(ParseOperand(parameter), NumberStyles.Any, null, out value)) {
                // Writing the test as !(value >= 1) also rejects NaN, since any comparison with
                // NaN is false.
                if (!(value >= 1)) {
                    return ErrorMessages[ahec];
                }
                // Uses acosh(x) = ln(x + sqrt(x*x - 1)); for example, 1 gives ln(1) = 0.
                value = Math.Log(value + Math.Sqrt(value * value - 1));
            } else {
                return ErrorMessages[ahec];
            }
            return value.ToString();
        }
        /// <summary>
        /// Returns true if all arguments are true.
        /// </summary>
        /// <param name="arguments">Arguments for the function</param>
        /// <returns></returns>
        public string And(string arguments)
        {
            // result starts true and is combined with &= for every value, so every argument is
            // evaluated, and if no argument is visited the answer is trueText.
            bool result = true;
            string value = null;
            double number;
            ahim(ref arguments);
            foreach (string argument in SplitArguments(arguments)) {
                if (argument.IndexOf(':') > -1) {
                    string[] cells = ahpm(argument);
                    for (int i = 0; i < cells.Length; ++i) {
                        try {
                            value = ParseOperand(cells[i]);
                        } catch (System.Exception ex) {
                            // Both nested branches end the same way: the ahii() exception is
                            // thrown only when ThrowOnError is set and ahii() is non-null, and
                            // otherwise the caught message is returned.
                            if (ThrowOnError) {
                                if (ahii() != null)
                                    throw ahii();
                                else
                                    return ex.Message;
                            } else
                                return ex.Message;
                        }
                        // Within a range, an empty cell contributes bool.Parse(trueText). A
                        // non-empty value counts as true when it equals trueText or parses as a
                        // non-zero number, so "0" or arbitrary text makes the AND false.
                        result &=
                            value.Equals(string.Empty) ? bool.Parse(trueText) :
                            value == trueText ||
                            (double.TryParse(value, NumberStyles.Any, null, out number) &&
                             number != 0);
                    }
                } else {
                    try {
                        value = ParseOperand(argument);
                    }
                    catch (System.Exception ex) {
                        if (ThrowOnError && ahii() != null)
                            throw ahii();
                        else
                            return ex.Message;
                    }
                    // Outside a range there is no empty-value special case, so an empty operand is
                    // neither trueText nor a number and counts as false.
                    result &=
                        value == trueText ||
                        (double.TryParse(value, NumberStyles.Any, null, out number) &&
                         number != 0);
                }
            }
            return result ? trueText : falseText;
        }
        /// <summary>
        /// Calculates the arcsine of the parameter.
        /// </summary>
        /// <param name="parameter">Parameter for the function</param>
        /// <returns></returns>
        public string Asin(string parameter)
        {
            return ApplyMathFunction(parameter, Math.Asin).ToString();
        }
        /// <summary>
        /// Calculates the inverse hyperbolic sine of the parameter.
        /// </summary>
        /// <param name="parameter">Parameter for the function</param>
        /// <returns></returns>
        public string Asinh(string parameter)
        {
            double value = default(double);
            // Using Math.Sign times the log of |x| makes the result odd-symmetric, so asinh(-x) =
            // -asinh(x), and it avoids cancellation inside the log for large negative x. Zero
            // gives 0.
            if (double.TryParse(ParseOperand(parameter), NumberStyles.Any, null, out value))
                value =
                    Math.Sign(value) *
                    Math.Log(Math.Abs(value) + Math.Sqrt(value * value + 1));
            else
                return ErrorMessages[ahec];
            return value.ToString();
        }
        /// <summary>
        /// Calculates the arctangent of the parameter.
        /// </summary>
        /// <param name="parameter">Parameter for the function</param>
        /// <returns></returns>
        public string Atan(string parameter)
        {
            return ApplyMathFunction(parameter, Math.Atan).ToString();
        }
        /// <summary>
        /// Calculates the arctangent of the given x and y coordinates.
        /// </summary>
        /// <param name="parameter">Parameter for the function</param>
        /// <returns></returns>
        public string Atan2(string parameter)
        {
            double x = default(double), y = default(double),
                   result = default(double);
            string[] values = SplitArguments(parameter);
            // Exactly two arguments are required; any other count yields the not-available error
            // rather than the value error.
            if (values.GetLength(0) == 2) {
                if (!double.TryParse(ParseOperand(values[0]), NumberStyles.Any, null, out x))
                    return ErrorMessages[ahec];
                if (!double.TryParse(ParseOperand(values[1]), NumberStyles.Any, null, out y))
                    return ErrorMessages[ahec];
                // The first argument is x and the second is y, while Math.Atan2 takes y first, so
                // the order is swapped here. For example, "1,1" gives pi/4.
                result = Math.Atan2(y, x);
                return result.ToString();
            }
            return ErrorMessages[NotAvailableErrorIndex];
        }
        /// <summary>
        /// Calculates the inverse hyperbolic tangent of the parameter.
        /// </summary>
        /// <param name="parameter">Parameter for the function</param>
        /// <returns></returns>
        public string Atanh(string parameter)
        {
            double value = default(double), absolute = default(double);
            // Only |x| < 1 has a finite result; 1, -1, values outside that range and non-numeric
            // input all return the ahec error.
            if (double.TryParse(ParseOperand(parameter), NumberStyles.Any, null, out value))
                if ((absolute = Math.Abs(value)) < 1)
                    value = 0.5 * Math.Sign(value) * Math.Log((1 + absolute) / (1 - absolute));
                else
                    return ErrorMessages[ahec];
            else
                return ErrorMessages[ahec];
            return value.ToString();
        }
        /// <summary>
        /// Calculates the average of absolute deviations of list of arguments from their mean.
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        public string Avedev(string arguments)
        {
            double sum = 0, mean = default(double);
            double number;
            // Values are kept in a list because the deviations can only be summed after the mean
            // over all of them is known.
            System.Collections.ArrayList numbers = new System.Collections.ArrayList();
            ahim(ref arguments);
            foreach (string argument in SplitArguments(arguments)) {
                if (argument.IndexOf(':') > -1) {
                    string[] cells = ahpm(argument);
                    foreach (string cell in cells) {
                        string text;
                        try {
                            text = ParseOperand(cell);
                        } catch (System.Exception ex) {
                            if (ThrowOnError && ahii() != null)
                                throw ahii();
                            else
                                return ex.Message;
                        }
                        // Empty results and text that does not parse as a number are skipped, so
                        // they affect neither the sum nor the count.
                        if (text.Length > 0 &&
                            double.TryParse(text, NumberStyles.Any, null, out number)) {
                            sum += number;
                            numbers.Add(number);
                        }
                    }
                } else {
                    string text;
                    try {
                        text = ParseOperand(argument);
                    } catch (System.Exception ex) {
                        if (ThrowOnError && ahii() != null)
                            throw ahii();
                        else
                            return ex.Message;
                    }
                    if (text.Length > 0 &&
                        double.TryParse(text, NumberStyles.Any, null, out number)) {
                        sum += number;
                        numbers.Add(number);
                    }
                }
            }
            // sum is reused: first as the total for the mean, then as the total of absolute
            // deviations. For example, 1, 2 and 3 give a mean of 2 and deviations 1, 0 and 1, so
            // the result is 2/3. With no numbers the result is "0".
            if (numbers.Count > 0) {
                mean = sum / numbers.Count;
                sum = 0;
                for (int i = 0; i < numbers.Count; ++i)
                    sum += Math.Abs((double)numbers[i] - mean);
                sum /= numbers.Count;
            }
            return sum.ToString();
        }
        /// <summary>
        /// Calculates the average of the arguments, counting text and logical values.
        /// </summary>
        /// <param name="parameter">Parameter for the function</param>
        /// <returns></returns>
        public string AverageA(string parameter)
        {
            double
                count = 0,
                value = default(double), sum = 0;
            ahim(ref parameter);
            foreach (string argument in SplitArguments(parameter)) {
                if (argument.IndexOf(':') > -1) {
                    string[] cells = ahpm(argument);
                    for (int i = 0; i < cells.Length; ++i) {
                        string text = null;
                        try {
                            text = ParseOperand(cells[i]);
                        } catch (System.Exception ex) {
                            if (!ThrowOnError) {
                                return ex.Message;
                            } else if (ahii() != null) {
                                throw ahii();
                            } else {
                                return ex.Message;
                            }
                        }
                        // Every non-empty value increases count, but only numeric text adds to
                        // sum, so text lowers the average as if it were 0. For example, 4 and
                        // "abc" give 4/2 = 2.
                        if (text.Length > 0) {
                            count++;
                            if (double.TryParse(text, NumberStyles.Any, null, out value))
                                sum += value;
                            else if (IgnoreBlanks && text.ToLower().Equals(""))
                                sum++;
                        }
                    }
                } else {
                    string text = null;
                    try {
                        text = ParseOperand(argument);
                    } catch (System.Exception ex) {
                        if (ThrowOnError && ahii() != null)
                            throw ahii();
                        else
                            return ex.Message;
                    }
                    if (text.Length > 0) {
                        count++;
                        if (double.TryParse(text, NumberStyles.Any, null, out value))
                            sum += value;
                        else if (IgnoreBlanks && text.ToLower().Equals(""))
                            sum++;
                    }
                }
            }
            // With no non-empty values count stays 0 and the method returns "0" instead of
            // dividing by zero.
            if (count > 0)
                sum = sum / count;
            return sum.ToString();
        }
        /// <summary>
        /// Calculates the average of the arguments which are numbers.
        /// </summary>
        /// <param name="parameter">Parameter for the function</param>
        /// <returns></returns>
        public string Average(string parameter)
        {
            double sum = 0, value = default(double);
            int count = 0;
            // Unlike NumberStyles.Any used elsewhere, this style excludes currency symbols and
            // similar forms, so such text is skipped rather than averaged. The null provider means
            // the current culture's separators apply.
            NumberStyles styles = NumberStyles.Number | NumberStyles.AllowExponent;
            ahim(ref parameter);
            foreach (string argument in SplitArguments(parameter)) {
                if (argument.IndexOf(':') > -1) {
                    string[] cells = ahpm(argument);
                    for (int i = 0; i < cells.Length; ++i) {
                        string text = null;
                        try {
                            text = ParseOperand(cells[i]);
                        } catch (System.Exception ex) {
                            if (ThrowOnError && ahii() != null)
                                throw ahii();
                            else
                                return ex.Message;
                        }
                        // Only values that parse as numbers are both summed and counted, so blanks
                        // and text drop out entirely. For example, 2, "x" and 4 give 3.
                        if (text.Length > 0 &&
                            double.TryParse(text, styles, null, out value)) {
                            sum += value;
                            count++;
                        }
                    }
                } else {
                    string text = null;
                    try {
                        text = ParseOperand(argument);
                    } catch (System.Exception ex) {
                        if (ThrowOnError && ahii() != null)
                            throw ahii();
                        else
                            return ex.Message;
                    }
                    if (text.Length > 0 &&
                        double.TryParse(text, styles, null, out value)) {
                        sum += value;
                        count++;
                    }
                }
            }
            if (count > 0)
                sum /= count;
            return sum.ToString();
        }
        /// <summary>
        /// Calculates the individual term binomial distribution probability.
        /// </summary>
        /// <param name="parameter">Parameter for the function</param>
        /// <returns></returns>
        public string BinomDist(string parameter)
        {
            double successes = default(double), trials = default(double),
                   probability = default(double), result = default(double);
            string[] values = SplitArguments(parameter);
            int count = values.GetLength(0);
            // Exactly four arguments are required: successes, trials, probability and the
            // cumulative flag.
            if (count != 4)
                return ErrorMessages[ValueErrorIndex];
            result = 0;
            // Every argument is resolved before any parsing. Exceptions from ParseOperand are not
            // caught here, so they reach the caller.
            for (int i = 0; i < count; i++)
                values[i] = ParseOperand(values[i]);
            // A non-numeric successes, trials or probability returns "0" rather than an error
            // message.
            if (!double.TryParse(values[0], NumberStyles.Any, null, out successes))
                return result.ToString();
            if (!double.TryParse(values[1], NumberStyles.Any, null, out trials))
                return result.ToString();
            if (!double.TryParse(values[2], NumberStyles.Any, null, out probability))
                return result.ToString();
            // The flag is cumulative only when its resolved text equals trueText exactly; anything
            // else selects the single-term probability.
            bool cumulative = values[3] == trueText;
            if (cumulative)
                result = ahhl((int)trials, (int)successes, probability);
            else
                result = Combination((int)successes, (int)trials) *
                         Math.Pow(probability, successes) *
                         Math.Pow(1 - probability, trials - successes);
            return result.ToString();
        }
}
