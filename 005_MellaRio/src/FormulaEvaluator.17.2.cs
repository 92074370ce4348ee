/*
 * Evaluates spreadsheet worksheet functions from raw argument text: a first-column lookup over a
 * cell range, date parts, distributions, an internal rate of return and a z-test, along with two
 * numeric search helpers and a wrapping counter. Most public functions split their argument string
 * with SplitArguments, resolve each operand through ParseOperand and return the result as text,
 * using ErrorMessages entries or strings from RecordTableEnumerator.b when input fails. The lookup
 * temporarily points the shared formulaEngine field at a named sheet's engine and reads cells
 * through EvaluateKeyed before restoring it. Dispose detaches the value-changed handler and
 * releases the dependent and cache state.
 */
#region Using Directives
using System;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;
#endregion

internal partial class FormulaEvaluator : IDisposable
{
    #region Public Functions

    /// <summary>
    /// looks up a value in the first column of a range and returns the cell of the wanted column
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public string EvaluateReference2(string args)
    {
        // Key passed to RecordTableEnumerator.b; every status or separator string in this method
        // comes from the same key.
        int textKey = 14;

        //get the arguments of the function
        string[] arrParams = SplitArguments(args);
        string lookupValue = ParseOperand(arrParams[0]);
        // Quotes are removed and the text uppercased so it can be compared with cell text, which
        // is also uppercased.
        lookupValue = lookupValue.Replace(quoteMark, "").ToUpper();
        string range = arrParams[1].Replace(RecordTableEnumerator.b("", textKey), "");
        string colText = ParseOperand(arrParams[2]).Replace(RecordTableEnumerator.b("", textKey), "");

        // If the column argument does not parse, or equals the string from
        // RecordTableEnumerator.b, that string is returned.
        double colNumber;
        //standard exit
        if (!double.TryParse(colText, NumberStyles.Any, null, out colNumber)
            || colText == RecordTableEnumerator.b("", textKey))
            return RecordTableEnumerator.b("", textKey);

        // The column number is truncated, so 2.7 selects column 2.
        int colIndex = (int)colNumber;
        bool approximate = true;
        // Approximate matching is the default; a fourth argument keeps it only when it equals
        // trueText.
        if (arrParams.GetLength(0) == 4)
            approximate = ParseOperand(arrParams[3]) == trueText;

        double lookupNumber = 0;
        // Numeric comparison is used only in approximate mode when the lookup value parses as a
        // number; otherwise approximate mode compares strings.
        bool numericLookup = approximate && double.TryParse(lookupValue, NumberStyles.Any, null, out lookupNumber);

        //a single cell is turned into a range
        int sep = range.IndexOf(RecordTableEnumerator.b("", textKey));
        // When no separator is found, the single cell is joined to itself, so "B2" becomes B2,
        // separator, B2 and the start and end rows are equal.
        if (sep == -1)
        {
            range = range + RecordTableEnumerator.b("", textKey) + range;
            sep = range.IndexOf(RecordTableEnumerator.b("", textKey));
        }

        // A '!' in the start part marks a sheet prefix; the engine registered under that prefix,
        // '!' included, is used until the saved engine is restored before returning.
        int sheetSep = range.Substring(0, sep).LastIndexOf('!');
        IFormulaEngine savedEngine = formulaEngine;
        SheetRegistry registry = GetSheetRegistry(formulaEngine);
        if (sheetSep > -1)
            formulaEngine = (IFormulaEngine)registry.Engines[range.Substring(0, sheetSep + 1)];

        int firstRow = ParseTrailingNumber(range.Substring(0, sep));
        int firstCol = ParseColumnIndex(range.Substring(0, sep));
        int lastRow = ParseTrailingNumber(range.Substring(sep + 1));
        ParseColumnIndex(range.Substring(sep + 1));

        // foundRow trails the scan and keeps the last row whose value did not pass.
        int foundRow = firstRow;
        string cellText = "";
        double cellNumber;
        int row = firstRow;
        while (row <= lastRow)
        {
            // Only the first column of the range is searched, and the same string that was
            // stripped from the range is stripped from the cell text.
            cellText = EvaluateKeyed(formulaEngine, row, firstCol).ToString().ToUpper().Replace(RecordTableEnumerator.b("", textKey), "");

            bool passed;
            // A cell passes on an exact match or, in approximate mode, when it is greater than the
            // lookup value. Example: lookup 25 over 10, 20, 30 stops at 30 with foundRow on the
            // row holding 20.
            if (cellText == lookupValue)
                passed = true;
            else if (!approximate)
                passed = false;
            else if (numericLookup)
                passed = double.TryParse(cellText, NumberStyles.Any, null, out cellNumber) && cellNumber.CompareTo(lookupNumber) > 0;
            else
                passed = cellText.CompareTo(lookupValue) > 0;

            if (passed)
            {
                // An exact match moves foundRow to the matching row; a greater value leaves it on
                // the previous row.
                if (cellText.ToUpper() == lookupValue)
                    foundRow = row;
                break;
            }
            // If no row passes, the loop ends with foundRow on lastRow.
            foundRow = row;
            row++;
        }

        string result;
        // Exact mode needs the last compared cell to equal the lookup value; approximate mode
        // always returns the trailing row.
        if (approximate || cellText == lookupValue)
        {
            // colIndex counts from the range's first column, so colIndex 3 reads firstCol + 2.
            result = EvaluateKeyed(formulaEngine, foundRow, colIndex + firstCol - 1).ToString();
            if (result.Length > 0 && result[0] == FormulaEngine.FormulaCharacter)
                result = PrepareFormula(result);

            //text values are returned quoted
            double resultNumber;
            // Non-empty text that is neither already quoted nor numeric is wrapped in quoteMark.
            if (result.Length > 0 && result[0] != quoteMark[0]
                && !double.TryParse(result, NumberStyles.Any, null, out resultNumber))
                result = quoteMark + result + quoteMark;
        }
        else
        {
            result = RecordTableEnumerator.b("", textKey);
        }

        // The engine swapped in for a sheet-qualified range is put back so later evaluation uses
        // the caller's sheet.
        formulaEngine = savedEngine;
        return result;
    }

    /// <summary>
    /// function for the day of the week
    /// </summary>
    public string ComputeWeekday(string args)
    {
        string[] arrParams = SplitArguments(args);
        // Only one or two arguments are accepted; any other count returns the value error entry.
        int param_count = arrParams.GetLength(0);

        //check if we have enough arguments
        if (param_count != 1 && param_count != 2)
            return ErrorMessages[ValueErrorIndex];

        double dateSerial;
        double wdType = 1;
        double dow = 0;
        // A non-numeric date or type returns "0" rather than an error.
        if (!double.TryParse(ParseOperand(arrParams[0]), NumberStyles.Any, null, out dateSerial))
            return dow.ToString();

        //second argument states the type of week day to return (1 - default)
        if (param_count == 2 && !double.TryParse(ParseOperand(arrParams[1]), NumberStyles.Any, null, out wdType))
            return dow.ToString();

        // The serial is truncated to a whole day before conversion.
        DateTime date = FromSerialDate((int)dateSerial);
        dow = (int)date.DayOfWeek;

        // DayOfWeek gives Sunday 0, so type 1 yields Sunday 1 through Saturday 7; a Wednesday (3)
        // gives 4.
        if (wdType == 1)
        {
            dow++;
        }
        else
        {
            //sunday is given 0, we have to make it 7
            if (dow == 0)
                dow = 7;
            // Other types give Monday 1 through Sunday 7, and type 3 shifts that to Monday 0
            // through Sunday 6; a Wednesday gives 3 for type 2 and 2 for type 3. Any type other
            // than 1 or 3 behaves like 2.
            if (wdType == 3)
                dow--;
        }
        return dow.ToString();
    }

    /// <summary>
    /// Weibull distribution of x with shape alfa and scale beta; three or four arguments are
    /// accepted, and a non-numeric x, alfa or beta returns "0".
    /// </summary>
    public string ComputeWeibull(string args)
    {
        double E, alfa, beta;
        double ans = 0;
        bool cumulative = false;

        //get the arguments of the function
        string[] arrParams = SplitArguments(args);
        int argscount = arrParams.GetLength(0);

        //standard exit
        if (argscount != 3 && argscount != 4)
            return ErrorMessages[ValueErrorIndex];

        for (int i = 0; i < argscount; i++)
            arrParams[i] = ParseOperand(arrParams[i]);

        if (!double.TryParse(arrParams[0], NumberStyles.Any, null, out E)
            || !double.TryParse(arrParams[1], NumberStyles.Any, null, out alfa)
            || !double.TryParse(arrParams[2], NumberStyles.Any, null, out beta))
            return ans.ToString();

        if (argscount == 4)
            cumulative = arrParams[3] == trueText;

        // Cumulative form is 1 - exp(-(x/beta)^alfa), e.g. x = beta and alfa = 1 give 1 - e^-1 ≈
        // 0.632; otherwise the density is used.
        if (cumulative)
            ans = 1 - Math.Exp(-Math.Pow(E / beta, alfa));
        else
            ans = alfa / Math.Pow(beta, alfa) * Math.Pow(E, alfa - 1)
                * Math.Exp(-Math.Pow(E / beta, alfa));

        return ans.ToString();
    }

    /// <summary>
    /// calculates the XIRR for investment period (from start to maturity date)
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public string ComputeXirr(string args)
    {
        int textKey = 11;

        string[] splitted_params = SplitArguments(args);
        int param_num = splitted_params.GetLength(0);

        //standard exit
        if (param_num != 2 && param_num != 3)
            return ErrorMessages[ValueErrorIndex];

        // Starting guess for Newton's method; a third argument that fails to parse sets it to 0,
        // because TryParse writes 0 on failure.
        double wantedResult = 0.1;  //some assumption
        string range = splitted_params[0];
        if (param_num == 3)
            double.TryParse(ParseOperand(splitted_params[2]), NumberStyles.Any, null, out wantedResult);

        string[] cashValues = ParseRange(range);
        int count = cashValues.GetLength(0);
        double[] cashArr = new double[count];
        int i = 0;
        int positives = 0;
        int negatives = 0;
        double amount;
        foreach (string cashValue in cashValues)
        {
            // A value that fails to parse leaves its slot at 0, and since TryParse sets amount to
            // 0 it counts as neither positive nor negative.
            if (double.TryParse(ParseOperand(cashValue), NumberStyles.Any, null, out amount))
                cashArr[i] = amount;

            if (amount < 0)
                negatives++;
            else if (amount > 0)
                positives++;
            i++;
        }

        //at least one payment and one income are needed
        if (positives == 0 || negatives == 0)
            return RecordTableEnumerator.b("", textKey);

        range = splitted_params[1];
        string[] str_dates = ParseRange(range);
        if (str_dates.GetLength(0) != count)
            return RecordTableEnumerator.b("", textKey);

        int[] int_dates = new int[count];
        i = 0;
        foreach (string str_date in str_dates)
        {
            string dateText = ParseOperand(str_date);
            int serial;
            DateTime date;
            // A date may be a whole serial number or date text converted with ToSerialDate;
            // anything else ends the function.
            if (int.TryParse(dateText, out serial))
                int_dates[i] = serial;
            else if (DateTime.TryParse(dateText, out date))
                int_dates[i] = (int)ToSerialDate(date);
            else
                return RecordTableEnumerator.b("", textKey);

            //no date may precede the start date
            if (int_dates[i] < int_dates[0])
                return RecordTableEnumerator.b("", textKey);
            i++;
        }

        // Newton iteration, up to 100 steps, on NPV(r) = sum of cash * (1 + r)^((d0 - di) / 365).
        for (int counter = 0; counter < 100; counter++)
        {
            double subans1 = 0;  //npv function
            double subans2 = 0;  //derivative
            double growth = wantedResult + 1;
            for (i = 0; i < count; i++)
            {
                // The exponent is negative for later dates, discounting them; its derivative term
                // is exponent * pow / (1 + r).
                double exponent = (int_dates[0] - int_dates[i]) / 365d;
                double pow = Math.Pow(growth, exponent);
                subans1 += cashArr[i] * pow;
                //derivative part
                subans2 += cashArr[i] * exponent * pow / growth;
            }

            // Example: -1000 on day 0 and +1100 on day 365 give NPV -1000 + 1100/1.1 = 0 at the
            // 0.1 guess, so the step is 0 and 0.1 is returned at once.
            double step = subans1 / subans2;
            wantedResult -= step;
            if (Math.Abs(step) < 1e-06)    //exit condition
                return wantedResult.ToString();
        }

        // Reached when the step never falls below 1e-06 within 100 iterations.
        return RecordTableEnumerator.b("", textKey);
    }

    public string ComputeYear(string args)
    {
        string dateText = ParseOperand(args);
        double year = 1;
        DateTime date;
        double serial;

        // Quote marks are removed so quoted date text parses; otherwise the operand is treated as
        // a serial number.
        if (DateTime.TryParse(dateText.Replace(quoteMark, ""), out date))
        {
            year = date.Year;
        }
        else if (!double.TryParse(ParseOperand(args), NumberStyles.Any, null, out serial))
        {
            return ErrorMessages[ahec];
        }
        else if (serial < 1)
        {
            // Serials below 1 map to 1900 instead of being converted.
            year = 1900;
        }
        else
        {
            date = FromSerialDate((int)serial);
            year = date.Year;
        }

        return year.ToString();
    }

    public string ComputeZTest(string args)
    {
        string[] arrParams = SplitArguments(args);
        int argscount = arrParams.GetLength(0);

        //standard exit
        if (argscount != 2 && argscount != 3)
            return ErrorMessages[ValueErrorIndex];

        // The second argument is the mean tested against; a non-numeric mean returns
        // ErrorMessages[ahec].
        string meanText = ParseOperand(arrParams[1]);
        double mean;
        if (!double.TryParse(meanText, NumberStyles.Any, null, out mean))
            return ErrorMessages[ahec];

        double[] values = ParseNumericRange(arrParams[0]);
        double average;
        // ComputeStdDev returns the deviation and writes the sample average through the out
        // parameter.
        double sigma = ComputeStdDev(values, out average);

        //the standard deviation might be given
        if (argscount == 3)
            double.TryParse(ParseOperand(arrParams[2]), NumberStyles.Any, null, out sigma);

        // z divides the gap between average and mean by sigma over the square root of the count;
        // average 12, mean 10, sigma 4 and 16 values give z = 2.
        double ans = 1 - IntegrateSimpson((average - mean) / (sigma / Math.Sqrt(values.GetLength(0))), 0, 1);
        return ans.ToString();
    }

    public static int NextCounterValue()
    {
        // Wrapping before the post-increment keeps ThreadCounter from overflowing; int.MaxValue is
        // returned once and the next call returns int.MinValue.
        if (ThreadCounter == int.MaxValue)
            ThreadCounter = int.MinValue;

        return ThreadCounter++;
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// Searches for the smallest k whose cumulative binomial probability reaches target, starting
    /// from k = trials where the cumulative value is taken as 1.
    /// </summary>
    private int FindTrialCount(int trials, double probability, double target)
    {
        int k = trials;
        int step = trials;
        double current = 1;
        double next;

        while (true)
        {
            // The step roughly halves each pass but never drops below 2; for 10 trials it runs 6,
            // 4, 3, 2, 2.
            step = step / 2 + 1;
            if (current >= target)
            {
                // When k already reaches target, k is returned if k - 1 falls below it; a NaN
                // probability returns int.MaxValue.
                next = CumulativeBinomial(trials, k - 1, probability);
                if (double.IsNaN(next))
                    return int.MaxValue;

                if (next < target && next > 0)
                    return k;

                k -= step;
            }
            else
            {
                // When k is below target and k + 1 reaches it, k + 1 is the answer.
                next = CumulativeBinomial(trials, k + 1, probability);
                if (next >= target)
                {
                    k++;
                    return k;
                }

                k += step;
            }

            current = CumulativeBinomial(trials, k, probability);
            // The search stops and returns k as soon as k leaves the range 1 to trials - 1.
            if (k >= trials || k <= 0)
                return k;
        }
    }

    private double ComputeFDensity(double x, int degrees1, int degrees2)
    {
        // The exponents are divided by 2d so they stay fractional; degrees1 = 3 gives x^0.5
        // instead of integer division's x^0.
        return Math.Pow(x, (degrees1 - 2) / 2d) / Math.Pow(1d + degrees1 * x / degrees2, (degrees1 + degrees2) / 2d);
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
        // A new delegate for the same target and method compares equal to the one subscribed, so
        // this removes the existing handler.
        formulaEngine.CaculateValueChanged -= new ValueChangedEventHandler(OnValueChanged);
        GetDependents().Clear();
        // After Dispose the cache is null and the dependents are cleared, so the evaluator is not
        // meant to be used again.
        valueCache = null;
    }

    #endregion
}
