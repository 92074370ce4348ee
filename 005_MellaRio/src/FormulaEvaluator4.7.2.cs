internal partial class FormulaEvaluator4 : System.IDisposable
{
    public string ComputeAnnuityValue(string arguments)
    {
        double rate;
        double periods;
        double payment = 0;
        double presentValue = 0;
        double type = 0;
        double result = 0;
        // Each argument is evaluated separately after the split, so a cell reference or nested
        // expression in any position resolves to its text before it is parsed.
        string[] parts = this.SplitTokens(arguments);
        int count = parts.GetLength(0);
        // Three to five arguments are accepted: rate, periods and payment are required, and
        // present value and payment type are optional and default to 0.
        if (count != 5 && count != 4 && count != 3)
        {
            return this.aidp[this.ResultIndex];
        }
        for (int index = 0; index < count; index++)
        {
            parts[index] = this.EvaluateOperand(parts[index]);
        }
        // A value that does not parse as a number returns the aidp entry at aiec instead of a
        // number; the same check follows for each later argument.
        if (!double.TryParse(parts[0], System.Globalization.NumberStyles.Any, null, out rate))
        {
            return this.aidp[this.aiec];
        }
        if (!double.TryParse(parts[1], System.Globalization.NumberStyles.Any, null, out periods))
        {
            return this.aidp[this.aiec];
        }
        if (!double.TryParse(parts[2], System.Globalization.NumberStyles.Any, null, out payment))
        {
            return this.aidp[this.aiec];
        }
        // With only three arguments, parts[3] is never read, so presentValue keeps its initial 0.
        if (count != 3 && !double.TryParse(parts[3], System.Globalization.NumberStyles.Any, null, out presentValue))
        {
            return this.aidp[this.aiec];
        }
        if (count > 4 && !double.TryParse(parts[4], System.Globalization.NumberStyles.Any, null, out type))
        {
            return this.aidp[this.aiec];
        }
        // The payment type becomes 0 or 1: any value whose magnitude exceeds 0.5 counts as 1, so
        // -1 or 2 also select payments at the start of each period.
        type = System.Math.Abs(type) > 0.5 ? 1 : 0;
        double growth = System.Math.Pow(1 + rate, periods);
        // This matches the standard future-value formula, with the result's sign opposite to the
        // cash flows. Example: rate 0.1, periods 2, payment -100, present value 0, type 0 gives
        // growth 1.21 and -100 * 1 * (1 - 1.21) / 0.1 = 210.
        result = payment * (1 + (rate * type)) * (1 - growth) / rate - presentValue * growth;
        return result.ToString();
    }

    public string ComputeLoanPayment(string arguments)
    {
        double value;
        double shape;
        double scale;
        bool cumulative = false;
        double result = 0;
        string[] parts = this.SplitTokens(arguments);
        int count = parts.GetLength(0);
        // The fourth argument, a flag choosing the cumulative form, is optional.
        if (count != 4 && count != 3)
        {
            return this.aidp[this.ResultIndex];
        }
        for (int index = 0; index < count; index++)
        {
            parts[index] = this.EvaluateOperand(parts[index]);
        }
        // Unlike the other methods, a parse failure here returns "0" and not an error entry from
        // aidp.
        if (!double.TryParse(parts[0], System.Globalization.NumberStyles.Any, null, out value))
        {
            return result.ToString();
        }
        if (!double.TryParse(parts[1], System.Globalization.NumberStyles.Any, null, out shape))
        {
            return result.ToString();
        }
        if (!double.TryParse(parts[2], System.Globalization.NumberStyles.Any, null, out scale))
        {
            return result.ToString();
        }
        if (count != 3)
        {
            // The flag is set only when the evaluated text equals trueText exactly; any other text
            // leaves the density branch selected.
            cumulative = parts[3] == this.trueText;
        }
        if (cumulative)
        {
            // The cumulative value is found by adaptive Simpson integration up to value, and the
            // non-cumulative value by evaluating the gamma density at value; shape and scale are
            // passed in the same order to both.
            result = this.IntegrateAdaptiveSimpson(shape, scale, value);
        }
        else
        {
            result = this.GammaDensity(shape, scale, value);
        }
        return result.ToString();
    }

    public string ComputeRateOfReturn(string arguments)
    {
        double probability;
        double first;
        double second;
        double result = 0;
        string[] parts = this.SplitTokens(arguments);
        int count = parts.GetLength(0);
        if (count != 3)
        {
            return this.aidp[this.ResultIndex];
        }
        for (int index = 0; index < count; index++)
        {
            parts[index] = this.EvaluateOperand(parts[index]);
        }
        // The short-circuit chain stops at the first failure: a probability outside the open
        // interval (0, 1) or an unparsable argument leaves result at 0, and the solver is never
        // called.
        if (double.TryParse(parts[0], System.Globalization.NumberStyles.Any, null, out probability)
            && probability > 0
            && probability < 1
            && double.TryParse(parts[1], System.Globalization.NumberStyles.Any, null, out first)
            && double.TryParse(parts[2], System.Globalization.NumberStyles.Any, null, out second))
        {
            result = this.SolveBisection(probability, first, second);
        }
        // A zero result, whether from skipped solving or from the solver itself, and any negative
        // result both return the aidp entry at aiel.
        if (result <= 0)
        {
            return this.aidp[this.aiel];
        }
        return result.ToString();
    }

    public string ComputeGeometricValue(string argument)
    {
        double value = 0;
        // Only strictly positive numbers are accepted; the negated comparison also rejects NaN,
        // which a plain value <= 0 test would let through.
        if (!double.TryParse(this.EvaluateOperand(argument), System.Globalization.NumberStyles.Any, null, out value) || !(value > 0))
        {
            return this.aidp[this.aiec];
        }
        // The value returned is the logarithm of the gamma function, not the input itself.
        value = this.LogGamma(value);
        return value.ToString();
    }

    public string ComputeGeometricMean(string arguments)
    {
        double product = 1;
        int count = 0;
        string text;
        double value;
        // Arguments may be single operands or ranges; a part containing ':' is expanded into its
        // individual cells, and each cell or operand is evaluated and multiplied in only when it
        // yields non-empty numeric text.
        this.NormalizeArguments(ref arguments);
        string[] parts = this.SplitTokens(arguments);
        foreach (string part in parts)
        {
            if (part.IndexOf(':') > -1)
            {
                string[] cells = this.ExpandRangeCells(part);
                foreach (string cell in cells)
                {
                    try
                    {
                        text = this.EvaluateOperand(cell);
                    }
                    catch (System.Exception exception)
                    {
                        // When aift is set and an error is pending, that error is rethrown;
                        // otherwise the exception message itself becomes the function's result
                        // text.
                        if (this.aift && this.GetPendingError() != null)
                        {
                            throw this.GetPendingError();
                        }
                        return exception.Message;
                    }
                    // Blank cells and text that does not parse are skipped without being counted,
                    // so they do not affect the root taken below.
                    if (text.Length > 0 && double.TryParse(text, System.Globalization.NumberStyles.Any, null, out value))
                    {
                        count++;
                        product *= value;
                    }
                }
            }
            else
            {
                try
                {
                    text = this.EvaluateOperand(part);
                }
                catch (System.Exception exception)
                {
                    if (this.aift && this.GetPendingError() != null)
                    {
                        throw this.GetPendingError();
                    }
                    return exception.Message;
                }
                if (text.Length > 0 && double.TryParse(text, System.Globalization.NumberStyles.Any, null, out value))
                {
                    count++;
                    product *= value;
                }
            }
        }
        // The count-th root of the product is taken. Example: values 2 and 8 give product 16 and
        // 16^(1/2) = 4. With no numeric values the result is the initial 1.
        if (count > 0)
        {
            product = System.Math.Pow(product, 1 / (double)count);
        }
        return product.ToString();
    }

    public string ComputeHarmonicMean(string arguments)
    {
        double sum = 0;
        int count = 0;
        string text;
        double value;
        this.NormalizeArguments(ref arguments);
        string[] parts = this.SplitTokens(arguments);
        foreach (string part in parts)
        {
            if (part.IndexOf(':') > -1)
            {
                string[] cells = this.ExpandRangeCells(part);
                foreach (string cell in cells)
                {
                    try
                    {
                        text = this.EvaluateOperand(cell);
                    }
                    catch (System.Exception exception)
                    {
                        if (this.aift && this.GetPendingError() != null)
                        {
                            throw this.GetPendingError();
                        }
                        return exception.Message;
                    }
                    // Zero values are skipped as well as blank and non-numeric ones, which keeps 1
                    // / value finite.
                    if (text.Length > 0 && double.TryParse(text, System.Globalization.NumberStyles.Any, null, out value) && value != 0)
                    {
                        count++;
                        sum += 1 / value;
                    }
                }
            }
            else
            {
                try
                {
                    text = this.EvaluateOperand(part);
                }
                catch (System.Exception exception)
                {
                    if (this.aift && this.GetPendingError() != null)
                    {
                        throw this.GetPendingError();
                    }
                    return exception.Message;
                }
                if (text.Length > 0 && double.TryParse(text, System.Globalization.NumberStyles.Any, null, out value) && value != 0)
                {
                    count++;
                    sum += 1 / value;
                }
            }
        }
        // The harmonic mean is the count divided by the sum of reciprocals. Example: values 2 and
        // 6 give 0.5 + 0.1667 = 0.6667 and 2 / 0.6667 = 3. With no usable values the result is 0.
        if (count > 0)
        {
            sum = count / sum;
        }
        return sum.ToString();
    }

    /// <summary>
    /// Performs a horizontal lookup: it scans the first row of the range from left to right for the
    /// lookup value, then reads the cell rowOffset rows down in the matching column, where
    /// rowOffset 1 is the lookup row itself.
    /// </summary>
    public string ResolveCellReference(string arguments)
    {
        string[] parts = this.SplitTokens(arguments);
        string lookupText = this.EvaluateOperand(parts[0]);
        // Both the lookup text and every scanned cell are stripped of aigl and upper-cased, so
        // matching ignores case.
        lookupText = lookupText.Replace(this.aigl, "").ToUpper();
        string range = parts[1].Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), "");
        string rowText = this.EvaluateOperand(parts[2]).Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), "");
        double lookupNumber = 0;
        if (!double.TryParse(rowText, System.Globalization.NumberStyles.Any, null, out lookupNumber))
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        }
        int rowOffset = (int)lookupNumber;
        // Approximate matching is the default; a fourth argument that is not exactly trueText
        // switches to exact matching.
        bool approximate = true;
        if (parts.GetLength(0) == 4)
        {
            approximate = this.EvaluateOperand(parts[3]) == this.trueText;
        }
        // Numeric comparison is used only in approximate mode and only when the lookup text
        // parses; lookupNumber is reused here and loses the row offset, which was already copied
        // to rowOffset.
        bool numericLookup = approximate && double.TryParse(lookupText, System.Globalization.NumberStyles.Any, null, out lookupNumber);
        int separator = range.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        // A single-cell range is turned into a range from that cell to itself, so the rest of the
        // code can always split it at the separator.
        if (separator == -1)
        {
            range = range + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + range;
            separator = range.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        // A '!' in the start reference marks a sheet prefix. aidw is swapped to that sheet's
        // engine for the cell reads and restored before returning.
        int sheetEnd = range.Substring(0, separator).LastIndexOf('!');
        MellaRio.Calculation.IFormulaEngine previousEngine = this.aidw;
        SheetContext context = this.GetContext(this.aidw);
        if (sheetEnd > -1)
        {
            this.aidw = (MellaRio.Calculation.IFormulaEngine)context.formulaEngines[range.Substring(0, sheetEnd + 1)];
        }
        // The row comes from the start reference only; the columns come from both ends of the
        // range.
        int row = this.RowNumber(range.Substring(0, separator));
        int firstColumn = this.ColumnNumber(range.Substring(0, separator));
        this.RowNumber(range.Substring(separator + 1));
        int lastColumn = this.ColumnNumber(range.Substring(separator + 1));
        string result = "";
        int matchColumn = firstColumn;
        string cellText = "";
        double cellNumber = 0;
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            cellText = this.GetCellValue(this.aidw, row, column).ToString().ToUpper().Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), "");
            if (cellText == lookupText)
            {
                matchColumn = column;
                break;
            }
            // In approximate mode the scan stops at the first cell greater than the lookup value,
            // and matchColumn keeps the previous column. If even the first cell is greater,
            // matchColumn stays at firstColumn.
            if (approximate)
            {
                bool passed;
                if (numericLookup)
                {
                    passed = double.TryParse(cellText, System.Globalization.NumberStyles.Any, null, out cellNumber) && cellNumber.CompareTo(lookupNumber) > 0;
                }
                else
                {
                    passed = cellText.CompareTo(lookupText) > 0;
                }
                if (passed)
                {
                    break;
                }
            }
            matchColumn = column;
        }
        // An exact-mode miss is detected by comparing the last scanned cell; it then returns the
        // text from RecordTableEnumerator.b, as an unparsable row offset also does.
        if (approximate || cellText == lookupText)
        {
            result = this.GetCellValue(this.aidw, rowOffset + row - 1, matchColumn).ToString();
            // A cell holding a formula is evaluated before it is returned.
            if (result.Length > 0 && result[0] == MellaRio.Calculation.FormulaEngine.FormulaCharacter)
            {
                result = this.ParseWithPrefixFlag(result);
            }
            double parsed;
            // Non-numeric text that is not already wrapped is enclosed in aigl so that callers see
            // it as a string value.
            if (result.Length > 0 && result[0] != this.aigl[0] && !double.TryParse(result, System.Globalization.NumberStyles.Any, null, out parsed))
            {
                result = this.aigl + result + this.aigl;
            }
        }
        else
        {
            result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        }
        this.aidw = previousEngine;
        return result;
    }

    public string ParseTimeOfDay(string argument)
    {
        // The current time is the fallback, so input that is neither a date nor a number yields
        // the current hour.
        System.DateTime time = System.DateTime.Now;
        argument = this.EvaluateOperand(argument);
        // Text containing aigl is stripped of it and parsed without a fallback, so an invalid date
        // string here throws to the caller.
        if (argument.IndexOf(this.aigl) > -1)
        {
            argument = argument.Replace(this.aigl, "");
            time = System.DateTime.Parse(argument);
        }
        else
        {
            try
            {
                time = System.DateTime.Parse(argument);
            }
            catch
            {
                double serial;
                // A number is read as an OLE Automation date serial, whose fraction is the time of
                // day. Example: 0.75 is 18:00, so the result is "18".
                if (double.TryParse(argument, System.Globalization.NumberStyles.Any, null, out serial))
                {
                    time = System.DateTime.FromOADate(serial);
                }
            }
        }
        // Only the hour, 0 to 23, is returned.
        return time.Hour.ToString();
    }
}
