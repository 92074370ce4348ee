/*
 * Evaluates spreadsheet-style worksheet functions whose arguments arrive as one raw string and
 * whose result is returned as a string. Each method splits or parses its input with helpers such
 * as SplitArguments2, ParseNumericList, ParseNumericArguments, ExpandCellRange and NormalizeToken,
 * computes with doubles, and formats the result with ToString under the current culture. Bad input
 * is mostly reported by returning an entry of aiek chosen by EmptyIndex, aiex, aigd or
 * DefaultIndex rather than by throwing. Where range or formula expansion fails, the code rethrows
 * GetLastError() when aigo is true and otherwise returns the exception message as the result.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator5 : IDisposable
    {
        /// <summary>
        /// Returns the seconds component (0–59) of a date given as quoted text, unquoted date text,
        /// or a numeric OLE Automation serial; for example "10:15:42" gives "42".
        /// </summary>
        public string ParseSecond(string value)
        {
            // Starts at the current clock time, so an unquoted value that is neither a date nor a
            // number yields the current second.
            System.DateTime date = System.DateTime.Now;
            // Remove marker characters
            value = NormalizeToken(value);
            // In the quoted branch the parse is not wrapped in try, so a quoted non-date throws to
            // the caller instead of falling back to the serial parse.
            if (value.IndexOf(QuoteText) > -1)
            {
                // Strip the quote characters before parsing
                value = value.Replace(QuoteText, "");
                date = System.DateTime.Parse(value);
            }
            else
            {
                try
                {
                    // Try a datetime parse
                    date = System.DateTime.Parse(value);
                }
                catch
                {
                    double serial;
                    // NumberStyles.Any with a null provider parses by the current culture; serial
                    // 0.25 becomes 1899-12-30 06:00:00, giving "0".
                    if (double.TryParse(value, System.Globalization.NumberStyles.Any, null, out serial))
                    {
                        // Treat the value as a serial Excel date
                        date = System.DateTime.FromOADate(serial);
                    }
                }
            }

            return date.Second.ToString();

        }

        /// <summary>
        /// Returns "-1", "0" or "1" for a plain number, an expanded formula, or the first numeric
        /// cell of a range.
        /// </summary>
        public string ParseSign(string value)
        {
            double number;
            // Stays 0 when a range has no numeric cell, so that case returns "0".
            int sign = 0;

            // A plain number is converted directly
            bool isExpression = value.Length <= 0
                || char.IsLetter(value[0])
                || value.IndexOfAny(new char[] { GetListSeparator(), ':' }) != -1;
            // Text is treated as a plain number unless it is empty, starts with a letter, or
            // contains the list separator or ':'; "-3.5" takes this branch and gives "-1", while
            // "A1:A3" does not.
            if (!isExpression)
            {
                // These styles allow a trailing sign, so "5-" reads as -5, but not parentheses or
                // currency symbols as NumberStyles.Any would.
                if ((!double.TryParse(value, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out number)))
                {
                    return aiek[EmptyIndex];
                }
                // Returns the sign of the value
                sign = Math.Sign(number);
                return sign.ToString();
            }

            // Formula expansion is used when the first character is (char)146, 'u' or 'n', or any
            // character from InvalidChars appears.
            if (value.Length > 0 && (value[0] == (char)146 || value[0] == 'u' || value[0] == 'n' || value.IndexOfAny(InvalidChars) > -1))
            {
                // Braces are rewritten as parentheses before the text is handed to ExpandFormulas.
                value = value.Replace('{', '(');
                value = value.Replace('}', ')');

                string expanded;
                try
                {
                    expanded = ExpandFormulas(value);
                }
                catch (Exception err)
                {
                    // With aigo set and a last error recorded, that error is rethrown; otherwise
                    // the caught message is returned as the result string.
                    if (this.aigo == true)
                    {
                        if (GetLastError() != null)
                        {
                            throw GetLastError();
                        }
                    }

                    System.String errMessage = err.Message;
                    return errMessage;
                }

                if ((!double.TryParse(expanded, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out number)))
                {
                    return aiek[EmptyIndex];
                }
                // Returns the sign of the value
                sign = Math.Sign(number);
                return sign.ToString();
            }

            // Use the first numeric cell of the range
            string[] cells = ExpandCellRange(value);
            // Earlier empty or non-numeric cells are skipped; cells "", "abc", "-2", "7" give "-1"
            // from the third cell.
            for (int index = 0; index < cells.Length; index++)
            {
                string text;
                try
                {
                    text = NormalizeToken(cells[index]);
                }
                catch (Exception err)
                {
                    if (this.aigo == true)
                    {
                        if (GetLastError() != null)
                        {
                            throw GetLastError();
                        }
                    }

                    System.String errMessage = err.Message;
                    return errMessage;
                }

                if (text.Length > 0 && double.TryParse(text, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out number))
                {
                    // Returns the sign of the value
                    sign = Math.Sign(number);
                    return sign.ToString();
                }
            }

            return sign.ToString();

        }

        public string ApplySine(string value)
        {
            // ApplyFunction receives Math.Sin as a delegate and handles the argument; its result
            // is only formatted here.
            return this.ApplyFunction(value, new DoubleFunction(Math.Sin)).ToString(); // return value as string
        }

        public string ApplySinh(string value)
        {
            return this.ApplyFunction(value, new DoubleFunction(Math.Sinh)).ToString();
        }

        /// <summary>
        /// Computes the adjusted sample skewness, n·Σ((x−mean)/deviation)³ / ((n−1)(n−2)).
        /// </summary>
        public string Skewness(string value)
        {
            // Parse number list into data array
            double[] data = ParseNumericList(value);
            int count = data.GetLength(0);

            // At least three values are needed because the final division uses count − 2.
            if (count < 3)
            {
                return aiek[aiex];
            }

            // Calculate the mean (average) and the standard deviation
            double mean = 0;
            // CalculateStdDev returns the deviation and supplies the mean through its out
            // parameter; both feed the cube sum.
            double deviation = this.CalculateStdDev(data, out mean);

            // Sum the cube of the difference of data from the mean over the standard deviation
            double sum = 0;
            for (int index = 0; index < count; index++)
            {
                // A deviation of zero makes each term NaN or infinite under double arithmetic
                // rather than throwing.
                sum += Math.Pow((data[index] - mean) / deviation, 3);
            }

            // Apply degrees of freedom shift (n-1)(n-2)
            double result = count * sum / (count - 1) / (count - 2);

            // For n = 5 the adjustment factor is 5 / (4·3) = 5/12 applied to the cube sum.
            return result.ToString();

        }

        /// <summary>
        /// Expects exactly three numbers: value, mean and deviation, returning (value − mean) /
        /// deviation; (10, 4, 2) gives "3".
        /// </summary>
        public string ZScore(string value)
        {

            // Parse name list into data array
            string[] arguments = SplitArguments2(value);
            int count = arguments.GetLength(0);

            // A wrong argument count returns the aigd entry, while unparseable numbers return the
            // aiex entry.
            if ((count != 3))
            {
                // Invalid, must have 3 values
                return aiek[aigd];
            }

            // Remove marker characters from each element
            for (int index = 0; index < count; index++)
            {
                arguments[index] = NormalizeToken(arguments[index]);
            }

            double number;
            // NumberStyles.Any accepts currency symbols and parentheses, so "(5)" parses as -5.
            if ((!double.TryParse(arguments[0], System.Globalization.NumberStyles.Any, null, out number)))
            {
                return aiek[aiex];
            }
            double mean;
            if ((!double.TryParse(arguments[1], System.Globalization.NumberStyles.Any, null, out mean)))
            {
                return aiek[aiex];
            }
            double deviation;
            if ((!double.TryParse(arguments[2], System.Globalization.NumberStyles.Any, null, out deviation)))
            {
                return aiek[aiex];
            }

            // A zero deviation gives infinity or NaN rather than an exception.
            double num = (number - mean) / deviation;
            return num.ToString();
        }

        /// <summary>
        /// Computes the least-squares slope with the first argument as the y list and the second as
        /// the x list.
        /// </summary>
        public string Slope(string value)
        {
            string[] arguments = SplitArguments2(value);
            if (arguments.GetLength(0) != 2)
            {
                return aiek[DefaultIndex];
            }

            double[] yValues = ParseNumericList(arguments[0]);
            double[] xValues = ParseNumericList(arguments[1]);

            // Ensure both arrays have the same number of elements or return an error
            int count = xValues.GetLength(0);
            // The count comes from the x list; at least three points are required and both lists
            // must have equal length.
            if (count <= 2 || count != yValues.GetLength(0))
            {
                return aiek[DefaultIndex];
            }

            double xMean = 0;
            double yMean = 0;
            for (int index = 0; index < count; index++)
            {
                xMean += xValues[index];
                yMean += yValues[index];
            }
            xMean /= count;
            yMean /= count;

            // Find sum of deltas from means in both x and y arrays
            double sumXY = 0;
            double sumXX = 0;
            for (int index = 0; index < count; index++)
            {
                double xdiff = xValues[index] - xMean;
                sumXY += xdiff * (yValues[index] - yMean);
                sumXX += xdiff * xdiff;
            }

            // For y = 2,4,6 and x = 1,2,3 the means are 4 and 2, sumXY = 4, sumXX = 2, so the
            // slope is "2"; identical x values make sumXX zero.
            double num = sumXY / sumXX;
            return num.ToString();

        }

        /// <summary>
        /// Returns CalculateStdDev's value unchanged and discards the mean; fewer than two values
        /// return the aiex entry.
        /// </summary>
        public string Variance(string value)
        {
            // Parse number list into data array
            double[] data = ParseNumericList(value);
            int count = data.GetLength(0);
            if ((count < 2))
            {
                return aiek[aiex];
            }

            double mean = 0;
            return this.CalculateStdDev(data, out mean).ToString();

        }

        // Parse number list into data array
        public string VarianceOfList(string value)
        {
            // Matches Variance except that the array is built by ParseNumericArguments rather than
            // ParseNumericList.
            double[] data = ParseNumericArguments(value);
            int count = data.GetLength(0);
            if ((count < 2))
            {
                return aiek[aiex];
            }

            double mean = 0;
            return this.CalculateStdDev(data, out mean).ToString();

        }

        // Calculate the population standard deviation
        public string StandardDeviation(string value)
        {
            // Parse number list into data array
            double[] data = ParseNumericList(value);
            int count = data.GetLength(0);
            if ((count < 2))
            {
                return aiek[aiex];
            }

            double mean = 0;
            double deviation = this.CalculateStdDev(data, out mean);

            // Rescales the CalculateStdDev result by √((n−1)/n); for n = 4 the factor is √3/2 ≈
            // 0.866.
            return (deviation * Math.Sqrt(count - 1) / Math.Sqrt(count)).ToString();

        }

        /// <summary>
        /// Same calculation as StandardDeviation, with the array built by ParseNumericArguments.
        /// </summary>
        public string StandardDeviationOfList(string value)
        {
            // Parse number list into data array
            double[] data = ParseNumericArguments(value);
            int count = data.GetLength(0);
            if ((count < 2))
            {
                return aiek[aiex];
            }

            double mean = 0;
            double deviation = this.CalculateStdDev(data, out mean);
            return (deviation * Math.Sqrt(count - 1) / Math.Sqrt(count)).ToString();
        }

        /// <summary>
        /// Takes a list and a 1-based position and returns the value at that position after an
        /// ascending sort, that is the k-th smallest.
        /// </summary>
        public string Median(string value)
        {
            string[] arguments = SplitArguments2(value);
            if (arguments.GetLength(0) != 2)
            {
                return aiek[DefaultIndex];
            }

            string positionText = this.NormalizeToken(arguments[1]);
            double number;
            // NumberStyles.Integer rejects "2.5", which returns the aiex entry.
            if ((!double.TryParse(positionText, System.Globalization.NumberStyles.Integer, null, out number)))
            {
                return aiek[aiex];
            }

            int position = ((int)(number));
            double[] data = this.ParseNumericList(arguments[0]);
            // The position must lie between 1 and the number of values inclusive.
            if (position < 1 || position > data.GetLength(0))
            {
                return aiek[aiex];
            }

            // For values 5, 1, 3 and position 2 the sorted array is 1, 3, 5, giving "3".
            Array.Sort(data);
            return data[(position - 1)].ToString();
        }

        public string ApplySqrt(string value)
        {
            return this.ApplyFunction(value, new DoubleFunction(Math.Sqrt)).ToString();
        }

        /// <summary>
        /// Applies the same (x − mean) / deviation formula as ZScore but reports unparseable
        /// numbers as "0" instead of an error entry.
        /// </summary>
        public string RelativeChange(string value)
        {
            // Parse name list into data array
            string[] arguments = SplitArguments2(value);
            int count = arguments.GetLength(0);
            // Only a wrong argument count produces an error entry, the DefaultIndex one.
            if ((count != 3))
            {
                return aiek[DefaultIndex];
            }

            double num = 0;

            // Remove locale-specific formatting from each element
            for (int index = 0; index < count; index++)
            {
                arguments[index] = this.NormalizeToken(arguments[index]);
            }

            double number;
            if ((!double.TryParse(arguments[0], System.Globalization.NumberStyles.Any, null, out number)))
            {
                return num.ToString();
            }

            double mean;
            if ((!double.TryParse(arguments[1], System.Globalization.NumberStyles.Any, null, out mean)))
            {
                return num.ToString();
            }

            double deviation;
            if ((!double.TryParse(arguments[2], System.Globalization.NumberStyles.Any, null, out deviation)))
            {
                return num.ToString();
            }

            // With (12, 10, 4) the result is (12 − 10) / 4 = "0.5".
            num = (number - mean) / deviation;
            return num.ToString();

        }

        /// <summary>
        /// Despite the name, returns the standard error of regressing the first list (y) on the
        /// second (x).
        /// </summary>
        public string Correlation(string value)
        {
            string[] arguments = SplitArguments2(value);
            if (arguments.GetLength(0) != 2)
            {
                return aiek[DefaultIndex];
            }

            double[] yValues = ParseNumericList(arguments[0]);
            double[] xValues = ParseNumericList(arguments[1]);

            // Ensure both arrays have the same number of elements or return an error
            int count = xValues.GetLength(0);
            // More than two points are needed because the formula divides by count − 2.
            if (count <= 2 || count != yValues.GetLength(0))
            {
                return aiek[DefaultIndex];
            }

            double xMean = 0;
            double yMean = 0;
            for (int index = 0; index < count; index++)
            {
                xMean += xValues[index];
                yMean += yValues[index];
            }
            xMean /= count;
            yMean /= count;

            // Find sum of deltas from means in both x and y arrays
            double sumXY = 0;
            double sumXX = 0;
            double sumYY = 0;
            for (int index = 0; index < count; index++)
            {
                double xdiff = xValues[index] - xMean;
                double ydiff = yValues[index] - yMean;
                sumXY += xdiff * ydiff;
                sumXX += xdiff * xdiff;
                sumYY += ydiff * ydiff;
            }

            // Standard Error (y on x) = Sqrt[(Sum(Deltay^2) - (SumDeltaxy^2 / Sum(Deltax^2))/(n - 2)]
            double error = Math.Sqrt((sumYY - sumXY * sumXY / sumXX) / (count - 2));
            // For y = 1,3,2 and x = 1,2,3: sumXY = 1, sumXX = 2, sumYY = 2, so √((2 − 0.5)/1) ≈
            // 1.2247.
            return error.ToString();

        }

        /// <summary>
        /// Replaces all occurrences of the old text with three arguments, or only the n-th
        /// occurrence when a fourth is given, and returns the result wrapped in QuoteText.
        /// </summary>
        public string ReplaceText(string value)
        {
            string[] arguments = SplitArguments2(value);
            if (arguments.Length != 3 && arguments.Length != 4)
            {
                return aiek[DefaultIndex];
            }

            // Each argument is normalized first and then has its delimiters removed by
            // UnwrapDelimiters.
            string text = UnwrapDelimiters(NormalizeToken(arguments[0]));
            string oldText = UnwrapDelimiters(NormalizeToken(arguments[1]));
            string newText = UnwrapDelimiters(NormalizeToken(arguments[2]));

            if (arguments.Length == 3)
            {
                // Replace every occurrence
                text = text.Replace(oldText, newText);
            }
            else
            {
                string instanceText = NormalizeToken(arguments[3]);
                double number = 0;
                // An instance that fails integer parsing leaves the text unchanged.
                if (double.TryParse(instanceText, System.Globalization.NumberStyles.Integer, null, out number))
                {
                    // Search for the requested occurrence
                    int remaining = (int)number;
                    int position = -1;
                    // Each search restarts one character after the previous match, so overlapping
                    // matches count: in "aaa" the second "aa" is found at index 1.
                    while (remaining > 0)
                    {
                        position = text.IndexOf(oldText, position + 1);
                        if (position <= -1)
                        {
                            break;
                        }
                        remaining--;
                    }

                    // Replacement happens only when the n-th match exists; an instance of zero or
                    // less leaves position at -1.
                    if (remaining == 0 && position > -1)
                    {
                        text = text.Substring(0, position) + newText + text.Substring(position + oldText.Length);
                    }
                }
            }

            return QuoteText + text + QuoteText;
        }

        /// <summary>
        /// Adds every numeric argument, including each numeric cell of any range argument, and
        /// returns the total.
        /// </summary>
        public string SumValues(string value)
        {
            double sum = 0;
            // PrepareArguments receives value by reference, and its rewritten text is what gets
            // split.
            PrepareArguments(ref value);
            string[] arguments = SplitArguments2(value);
            double number;

            foreach (string argument in arguments)
            {
                string text;
                // An argument containing ':' is treated as a cell range and expanded into
                // individual cells.
                if (argument.IndexOf(':') > -1)
                {
                    // Sum every numeric cell of the range
                    string[] cells = ExpandCellRange(argument);
                    for (int index = 0; index < cells.Length; index++)
                    {
                        try
                        {
                            text = NormalizeToken(cells[index]);
                        }
                        catch (Exception err)
                        {
                            // Uses the same rethrow-or-return-message rule as ParseSign.
                            if (this.aigo == true)
                            {
                                if (GetLastError() != null)
                                {
                                    throw GetLastError();
                                }
                            }

                            System.String errMessage = err.Message;
                            return errMessage;
                        }

                        // Empty and non-numeric cells are skipped silently instead of causing an
                        // error.
                        if (text.Length > 0 && double.TryParse(text, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out number))
                        {
                            sum += number;
                        }
                    }
                }
                else
                {
                    try
                    {
                        text = NormalizeToken(argument);
                    }
                    catch (Exception err)
                    {
                        if (this.aigo == true)
                        {
                            if (GetLastError() != null)
                            {
                                throw GetLastError();
                            }
                        }

                        System.String errMessage = err.Message;
                        return errMessage;
                    }

                    if (text.Length > 0 && double.TryParse(text, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out number))
                    {
                        sum += number;
                    }
                }
            }

            // Arguments "2", "x" and a range with cells "3" and "" sum to "5".
            return sum.ToString();
        }
    }
