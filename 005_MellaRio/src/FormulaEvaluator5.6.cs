/*
 * Spreadsheet worksheet functions, each taking its raw argument text in flag and returning its
 * result as text: annuity value, gamma density or cumulative value, inverse gamma, log-gamma,
 * geometric and harmonic means, a row lookup across columns, and the hour of a date. Most split
 * the text with SplitArguments2, pass each token through NormalizeToken and parse numbers with
 * NumberStyles.Any under the current culture. Failures return an entry of aiek, an empty b result
 * or a plain "0", depending on the function. ResolveReference temporarily replaces the shared aier
 * engine with one for the referenced sheet and puts the caller's engine back before it returns.
 */
using System;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator5 : IDisposable
{
    /// <summary>
    /// Calculates the value of an annuity from rate, number of periods, payment,
    /// an optional final value and an optional payment type.
    /// </summary>
    /// <returns>The calculated value, or an error text.</returns>
    public string CalculateAnnuity(string flag)
    {
        #region Prapare the Arguments
        String[] parameters = SplitArguments2(flag);
        int count = parameters.GetLength(0);
        // Three to five arguments are accepted; any other count returns the aiek entry at
        // DefaultIndex before any parsing.
        if (count != 5 && count != 4 && count != 3)
            return aiek[DefaultIndex];
        for (int i = 0; i < count; i++)
            parameters[i] = NormalizeToken(parameters[i]);
        #endregion

        Double rate = 0;
        Double periods = 0;
        Double payment = 0;
        Double finalValue = 0;
        Double type = 0;

        if (!Double.TryParse(parameters[0], NumberStyles.Any, null, out rate))
            return aiek[aiex];
        if (!Double.TryParse(parameters[1], NumberStyles.Any, null, out periods))
            return aiek[aiex];
        if (!Double.TryParse(parameters[2], NumberStyles.Any, null, out payment))
            return aiek[aiex];
        // Final value and type keep their zero defaults when omitted, so a three-argument call
        // behaves as if both were 0.
        if (count > 3 && !Double.TryParse(parameters[3], NumberStyles.Any, null, out finalValue))
            return aiek[aiex];
        if (count > 4 && !Double.TryParse(parameters[4], NumberStyles.Any, null, out type))
            return aiek[aiex];

        // The payment type is either 0 or 1.
        if (Math.Abs(type) > 0.5)
            type = 1;
        else
            type = 0;

        // Calculate.
        double dt = Math.Pow(1 + rate, periods);
        // Example: rate 0.1, periods 2, payment -100 gives dt 1.21 and val -100 * (1 - 1.21) / 0.1
        // = 210; with type 1 the factor 1.1 raises it to 231.
        Double val = payment * (1 + rate * type) * (1 - dt) / rate - finalValue * dt;

        return val.ToString();
    }

    /// <summary>
    /// Returns the gamma distribution of x for alpha and beta,
    /// cumulative when the fourth argument is true.
    /// </summary>
    public string ComputeRate(string flag)
    {
        #region Prapare the Arguments
        String[] parameters = SplitArguments2(flag);
        int count = parameters.GetLength(0);
        // Three or four arguments are accepted; the fourth, when present, selects cumulative mode.
        if (count != 4 && count != 3)
            return aiek[DefaultIndex];
        Double val = 0;
        for (int i = 0; i < count; i++)
            parameters[i] = NormalizeToken(parameters[i]);
        #endregion

        Double x = 0;
        Double alpha = 0;
        Double beta = 0;
        // Unlike CalculateAnnuity, an unparsable number here returns "0" rather than an aiek
        // entry.
        if (!Double.TryParse(parameters[0], NumberStyles.Any, null, out x))
            return val.ToString();
        if (!Double.TryParse(parameters[1], NumberStyles.Any, null, out alpha))
            return val.ToString();
        if (!Double.TryParse(parameters[2], NumberStyles.Any, null, out beta))
            return val.ToString();

        bool cumulative = false;
        if (count != 3)
            cumulative = parameters[3] == TrueText;

        if (cumulative)
            val = this.IntegrateGammaPdf(alpha, beta, x);
        else
            val = this.GammaPdf(alpha, beta, x);

        return val.ToString();
    }

    /// <summary>
    /// Returns the inverse of the cumulative gamma distribution
    /// for a probability between 0 and 1, alpha and beta.
    /// </summary>
    public string EvaluateNumericSeries(string flag)
    {
        #region Prapare the Arguments
        String[] parameters = SplitArguments2(flag);
        int count = parameters.GetLength(0);
        if (count != 3)
            return aiek[DefaultIndex];
        Double val = 0;
        for (int i = 0; i < count; i++)
            parameters[i] = NormalizeToken(parameters[i]);
        #endregion

        Double probability = 0;
        Double alpha = 0;
        Double beta = 0;
        // The probability must lie strictly between 0 and 1; if it is out of range or any argument
        // fails to parse, val stays 0 and the check below reports it.
        if (Double.TryParse(parameters[0], NumberStyles.Any, null, out probability)
            && probability > 0 && probability < 1
            && Double.TryParse(parameters[1], NumberStyles.Any, null, out alpha)
            && Double.TryParse(parameters[2], NumberStyles.Any, null, out beta))
        {
            val = InverseGammaCdf(probability, alpha, beta);
        }

        // Zero covers both rejected input and a non-positive result from InverseGammaCdf, and both
        // return the aiek entry at aifg.
        if (val <= 0)
            return aiek[aifg];
        return val.ToString();
    }

    /// <summary>
    /// Returns the natural logarithm of the gamma function of a positive number.
    /// </summary>
    public string EvaluatePositiveValue(string flag)
    {
        Double val = 0;
        if (!Double.TryParse(NormalizeToken(flag), NumberStyles.Any, null, out val))
            return aiek[aiex];
        // Written as a negated comparison so that NaN, which fails every comparison, is rejected
        // along with zero and negatives.
        if (!(val > 0))
            return aiek[aiex];

        val = this.LogGamma(val);
        return val.ToString();
    }

    /// <summary>
    /// Returns the geometric mean of the numbers in the arguments and cell ranges.
    /// </summary>
    public string CalculateGeometricMean(string flag)
    {
        Double product = 1;
        int count = 0;
        TrimArgumentText(ref flag);
        String[] parameters = SplitArguments2(flag);

        foreach (String parameter in parameters)
        {
            String[] cells;
            // An argument containing a colon is expanded into its individual cells; anything else
            // is treated as a single value.
            if (parameter.IndexOf(':') > -1)
                cells = ExpandCellRange(parameter);
            else
                cells = new String[] { parameter };

            foreach (String cell in cells)
            {
                String text;
                try
                {
                    text = NormalizeToken(cell);
                }
                catch (Exception ex)
                {
                    // When aigo is set and an error is pending, that error is rethrown; otherwise
                    // the exception message becomes the function result.
                    if (aigo && GetPendingError() != null)
                        throw GetPendingError();
                    return ex.Message;
                }

                Double num = 0;
                // Empty and non-numeric cells are skipped and do not count toward the root taken
                // below.
                if (text.Length > 0 && Double.TryParse(text, NumberStyles.Any, null, out num))
                {
                    count++;
                    product *= num;
                }
            }
        }

        // Example: 2 and 8 give product 16 and count 2, so the result is 16^(1/2) = 4; with no
        // numbers the initial product of 1 is returned.
        if (count > 0)
            product = Math.Pow(product, 1.0 / count);
        return product.ToString();
    }

    /// <summary>
    /// Returns the harmonic mean of the non-zero numbers in the arguments and cell ranges.
    /// </summary>
    public string CalculateHarmonicMean(string flag)
    {
        Double sum = 0;
        int count = 0;
        TrimArgumentText(ref flag);
        String[] parameters = SplitArguments2(flag);

        foreach (String parameter in parameters)
        {
            String[] cells;
            if (parameter.IndexOf(':') > -1)
                cells = ExpandCellRange(parameter);
            else
                cells = new String[] { parameter };

            foreach (String cell in cells)
            {
                String text;
                try
                {
                    text = NormalizeToken(cell);
                }
                catch (Exception ex)
                {
                    if (aigo && GetPendingError() != null)
                        throw GetPendingError();
                    return ex.Message;
                }

                Double num = 0;
                // Zeros are skipped as well as empty and non-numeric cells, so they add neither a
                // reciprocal nor to the count.
                if (text.Length > 0 && Double.TryParse(text, NumberStyles.Any, null, out num) && num != 0)
                {
                    count++;
                    sum += 1 / num;
                }
            }
        }

        // Example: 1 and 4 give a reciprocal sum of 1.25 and a result of 2 / 1.25 = 1.6; with no
        // numbers the result is "0".
        if (count > 0)
            sum = count / sum;
        return sum.ToString();
    }

    /// <summary>
    /// Looks a value up in the first row of a range and returns the value
    /// from the given row of the matching column.
    /// </summary>
    public string ResolveReference(string flag)
    {
        int id = 15;

        #region Prapare the Arguments
        String[] args = SplitArguments2(flag);
        String lookupValue = NormalizeToken(args[0]);
        // Quote characters are removed and the value is upper-cased so that it compares with cell
        // text processed the same way.
        lookupValue = lookupValue.Replace(QuoteText, "").ToUpper();
        String range = args[1].Replace(RecordTableEnumerator.b("ᬸ", id), "");
        String rowText = NormalizeToken(args[2]).Replace(RecordTableEnumerator.b("ᬸ", id), "");
        #endregion

        Double rowNumber = 0;
        if (!Double.TryParse(rowText, NumberStyles.Any, null, out rowNumber))
            return RecordTableEnumerator.b("", id);

        int rowOffset = (int)rowNumber;
        bool approximate = true;
        // Approximate matching is the default; a fourth argument enables it only when it equals
        // TrueText.
        if (args.GetLength(0) == 4)
            approximate = NormalizeToken(args[3]) == TrueText;

        Double lookupNumber = 0;
        bool isNumber = false;
        // A numeric lookup value makes the approximate scan compare cells as numbers; otherwise it
        // compares them as text.
        if (approximate)
            isNumber = Double.TryParse(lookupValue, NumberStyles.Any, null, out lookupNumber);

        // A single cell is treated as a range of itself.
        int separator = range.IndexOf(RecordTableEnumerator.b("̸", id));
        // Without a separator, the single cell is joined to itself around the separator, so the
        // scan covers one column.
        if (separator == -1)
        {
            range = range + RecordTableEnumerator.b("̸", id) + range;
            separator = range.IndexOf(RecordTableEnumerator.b("̸", id));
        }

        // Switch to the engine of the referenced sheet.
        int sheetEnd = range.Substring(0, separator).LastIndexOf('!');
        IFormulaEngine engine = aier;
        WorkbookContext context = GetThreadContext(aier);
        if (sheetEnd > -1)
            aier = (IFormulaEngine)context.airc[(object)range.Substring(0, sheetEnd + 1)];

        // Only the start cell's row is kept; it is the row that is scanned, and results are read
        // relative to it.
        int row = ParseTokenId(range.Substring(0, separator));
        int startColumn = ColumnLetterToNumber(range.Substring(0, separator));
        ParseTokenId(range.Substring(separator + 1));
        int endColumn = ColumnLetterToNumber(range.Substring(separator + 1));

        String val = "";
        int matchColumn = startColumn;
        String cellText = "";
        Double cellNumber = 0;

        // matchColumn tracks the last column scanned so far; an exact match or, in approximate
        // mode, the first cell greater than the lookup value stops the scan. Example: cells 10,
        // 20, 30 with lookup 25 stop at 30 and leave matchColumn on the 20 column.
        for (int column = startColumn; column <= endColumn; column++)
        {
            cellText = this.EvaluateCellReference(aier, row, column).ToString().ToUpper().Replace(RecordTableEnumerator.b("ᬸ", id), "");
            if (cellText == lookupValue)
            {
                matchColumn = column;
                break;
            }

            if (approximate)
            {
                bool passed;
                if (isNumber)
                    passed = Double.TryParse(cellText, NumberStyles.Any, null, out cellNumber) && cellNumber.CompareTo(lookupNumber) > 0;
                else
                    passed = cellText.CompareTo(lookupValue) > 0;
                if (passed)
                    break;
            }

            matchColumn = column;
        }

        // In exact mode a result is produced only when the scan stopped on an equal cell; cellText
        // still holds that cell after the break.
        if (approximate || cellText == lookupValue)
        {
            // A row number of 1 reads the scanned row itself, because the start row plus the row
            // number minus 1 is used.
            val = this.EvaluateCellReference(aier, rowOffset + row - 1, matchColumn).ToString();
            if (val.Length > 0 && val[0] == FormulaEngine.FormulaCharacter)
                val = ConvertFormulaPrefix(val);

            Double num = 0;
            // Non-empty, non-numeric text that does not already start with a quote is wrapped in
            // QuoteText so it is returned as a text value.
            if (val.Length > 0 && val[0] != QuoteText[0] && !Double.TryParse(val, NumberStyles.Any, null, out num))
                val = QuoteText + val + QuoteText;
        }
        else
        {
            val = RecordTableEnumerator.b("", id);
        }

        // Restores the caller's engine, which was saved before any sheet switch.
        aier = engine;
        return val;
    }

    /// <summary>
    /// Returns the hour of a date-time text or serial number.
    /// </summary>
    public string ExtractHourOfTime(string flag)
    {
        // The current time is the fallback, so unquoted input that is neither a date nor a number
        // returns the current hour.
        DateTime dtDate = DateTime.Now;
        flag = NormalizeToken(flag);

        if (flag.IndexOf(QuoteText) > -1)
        {
            flag = flag.Replace(QuoteText, "");
            // Quoted text is parsed without a fallback; if DateTime.Parse rejects it, the
            // exception propagates to the caller.
            dtDate = DateTime.Parse(flag);
        }
        else
        {
            try
            {
                dtDate = DateTime.Parse(flag);
            }
            catch
            {
                Double num = 0;
                // A number is read as an OLE Automation date whose fraction is the time of day; a
                // fraction of .75 is 18:00, giving "18".
                if (Double.TryParse(flag, NumberStyles.Any, null, out num))
                    dtDate = DateTime.FromOADate(num);
            }
        }

        return dtDate.Hour.ToString();
    }
}
