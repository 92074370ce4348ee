/*
 * Spreadsheet worksheet functions for a formula evaluator: a first-column table lookup, weekday
 * number, Weibull distribution, irregular-interval internal rate of return, year from a date, and
 * a one-sided z-test, plus helpers for sequence numbers, a binomial critical-value search, an
 * F-density term and teardown. Each public Evaluate method receives the raw argument text, splits
 * it with SplitArguments, resolves each piece with ParseToken, and returns its result as a string.
 * The lookup temporarily replaces the shared formulaEngine field when the range names a sheet, and
 * restores it on every path that returns after the switch.
 */
using System;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator5 : IDisposable
{
    public string EvaluateFormula(string arguments)
    {
        // The key is passed to RecordTableEnumerator.b for every marker string this method strips
        // from its inputs or returns.
        const int key = 11;
        string[] args = SplitArguments(arguments);
        string lookup = ParseToken(args[0]);
        // The lookup value has ahed removed and is uppercased, and each cell is uppercased below
        // as well, so text matching ignores case.
        lookup = lookup.Replace(ahed, "").ToUpper();
        string range = args[1].Replace(RecordTableEnumerator.b("", key), "");
        string columnText = ParseToken(args[2]).Replace(RecordTableEnumerator.b("", key), "");
        double number = 0d;
        // A column argument that is not numeric ends the lookup before any range parsing or engine
        // switch.
        if (!double.TryParse(columnText, NumberStyles.Any, null, out number))
        {
            return RecordTableEnumerator.b("", key);
        }
        if (columnText == RecordTableEnumerator.b("", key))
        {
            return RecordTableEnumerator.b("", key);
        }

        // The column index is taken here because the TryParse on the next-but-one statement writes
        // the lookup value into the same number variable, which the approximate comparison later
        // uses.
        int columnIndex = (int)number;
        // Approximate matching is the default; only a fourth argument that equals trueText after
        // ParseToken keeps it, and any other fourth argument gives exact matching.
        bool approximate = true;
        if (args.GetLength(0) == 4)
        {
            approximate = ParseToken(args[3]) == trueText;
        }
        bool numericLookup = approximate && double.TryParse(lookup, NumberStyles.Any, null, out number);

        int separator = range.IndexOf(RecordTableEnumerator.b("", key));
        // A range without a separator is turned into a one-cell range by repeating the reference
        // on both sides of the separator.
        if (separator == -1)
        {
            range = range + RecordTableEnumerator.b("", key) + range;
            separator = range.IndexOf(RecordTableEnumerator.b("", key));
        }
        // Text up to and including the last '!' before the separator is used as the key into
        // registry.ahnz, and the engine found there replaces formulaEngine.
        int sheetEnd = range.Substring(0, separator).LastIndexOf('!');
        IFormulaEngine previousEngine = formulaEngine;
        EngineRegistry registry = GetThreadContext(formulaEngine);
        if (sheetEnd > -1)
        {
            formulaEngine = (IFormulaEngine)registry.ahnz[range.Substring(0, sheetEnd + 1)];
        }

        int firstRow = ParseTokenIndex(range.Substring(0, separator));
        int firstColumn = ParseColumnIndex(range.Substring(0, separator));
        int lastRow = ParseTokenIndex(range.Substring(separator + 1));
        ParseColumnIndex(range.Substring(separator + 1));

        int matchRow = firstRow;
        string cellText = "";
        // Only the first column of the range is scanned, top to bottom. In approximate mode the
        // scan stops at the first cell greater than the lookup value, and matchRow is left on the
        // row above it. For example, cells 10, 20, 30 with lookup 25 stop at 30 and read from the
        // row holding 20.
        for (int row = firstRow; row <= lastRow; row++)
        {
            cellText = EvaluateOn(formulaEngine, row, firstColumn).ToString().ToUpper().Replace(RecordTableEnumerator.b("", key), "");
            bool passed;
            if (cellText == lookup)
            {
                passed = true;
            }
            else if (!approximate)
            {
                passed = false;
            }
            else if (numericLookup)
            {
                double cellNumber;
                // A cell that does not parse as a number never stops a numeric scan.
                passed = double.TryParse(cellText, NumberStyles.Any, null, out cellNumber) && cellNumber.CompareTo(number) > 0;
            }
            else
            {
                passed = cellText.CompareTo(lookup) > 0;
            }

            if (passed)
            {
                // An exact hit moves matchRow onto the stopping row; a greater cell leaves
                // matchRow on the previous row.
                if (cellText.ToUpper() == lookup)
                {
                    matchRow = row;
                }
                break;
            }
            matchRow = row;
        }

        // In exact mode the loop breaks only on an equal cell, so a final cellText that differs
        // means no row matched.
        if (!approximate && cellText != lookup)
        {
            formulaEngine = previousEngine;
            return RecordTableEnumerator.b("", key);
        }

        // The requested column is counted from the range's first column, so firstColumn 3 with
        // column argument 2 reads column 4.
        string result = EvaluateOn(formulaEngine, matchRow, columnIndex + firstColumn - 1).ToString();
        if (result.Length > 0 && result[0] == FormulaEngine.FormulaCharacter)
        {
            result = ParseFormulaText(result);
        }
        // Non-empty, non-numeric results that do not already start with ahed's first character are
        // wrapped in ahed on both sides.
        if (result.Length > 0 && result[0] != ahed[0] && !double.TryParse(result, NumberStyles.Any, null, out number))
        {
            result = ahed + result + ahed;
        }
        formulaEngine = previousEngine;
        return result;
    }

    public string EvaluateWeekDay(string arguments)
    {
        // Accepts a serial number and an optional return type. Text that is not numeric gives "0".
        string[] args = SplitArguments(arguments);
        int count = args.GetLength(0);
        if (count != 1 && count != 2)
        {
            return ErrorMessages[ahet];
        }

        double serial;
        double returnType = 1d;
        double day = 0d;
        if (!double.TryParse(ParseToken(args[0]), NumberStyles.Any, null, out serial))
        {
            return day.ToString();
        }
        if (count != 1 && !double.TryParse(ParseToken(args[1]), NumberStyles.Any, null, out returnType))
        {
            return day.ToString();
        }

        DateTime date = DateFromSerial((int)serial);
        day = (int)date.DayOfWeek;
        // DayOfWeek runs from Sunday 0 to Saturday 6. Type 1 gives Sunday 1 to Saturday 7. Any
        // other type maps Sunday to 7, giving Monday 1 to Sunday 7, and type 3 then shifts this to
        // Monday 0 to Sunday 6.
        if (returnType == 1d)
        {
            day++;
        }
        else
        {
            if (day == 0d)
            {
                day = 7d;
            }
            if (returnType == 3d)
            {
                day--;
            }
        }
        return day.ToString();
    }

    public string EvaluateWeibull(string arguments)
    {
        string[] args = SplitArguments(arguments);
        int count = args.GetLength(0);
        if (count != 4 && count != 3)
        {
            return ErrorMessages[ahet];
        }

        // The result is the density unless a fourth argument equals trueText, in which case it is
        // the cumulative value.
        bool cumulative = false;
        double result = 0d;
        for (int index = 0; index < count; index++)
        {
            args[index] = ParseToken(args[index]);
        }

        double x, alpha, beta;
        if (!double.TryParse(args[0], NumberStyles.Any, null, out x)
            || !double.TryParse(args[1], NumberStyles.Any, null, out alpha)
            || !double.TryParse(args[2], NumberStyles.Any, null, out beta))
        {
            // Any non-numeric x, alpha or beta gives "0".
            return result.ToString();
        }

        if (count != 3)
        {
            cumulative = args[3] == trueText;
        }

        if (cumulative)
        {
            // Cumulative form 1 − exp(−(x/β)^α). For example, x = β gives 1 − e^−1.
            result = 1d - Math.Exp(-Math.Pow(x / beta, alpha));
        }
        else
        {
            // Density form α/β^α · x^(α−1) · exp(−(x/β)^α).
            result = alpha / Math.Pow(beta, alpha) * Math.Pow(x, alpha - 1d) * Math.Exp(-Math.Pow(x / beta, alpha));
        }
        return result.ToString();
    }

    public string EvaluateXirr(string arguments)
    {
        const int key = 10;
        string[] args = SplitArguments(arguments);
        int count = args.GetLength(0);
        if (count != 2 && count != 3)
        {
            return ErrorMessages[ahet];
        }

        // The starting guess is 0.1. If a third argument does not parse, TryParse sets rate to 0
        // and Newton's method starts from 0.
        double rate = 0.1;
        if (count == 3)
        {
            double.TryParse(ParseToken(args[2]), NumberStyles.Any, null, out rate);
        }

        string[] valueCells = ExpandRange(args[0]);
        count = valueCells.GetLength(0);
        double[] values = new double[count];
        int index = 0;
        int positives = 0;
        int negatives = 0;
        foreach (string cell in valueCells)
        {
            double value;
            // A cell that does not parse counts as a zero cash flow and is counted as neither
            // positive nor negative.
            if (double.TryParse(ParseToken(cell), NumberStyles.Any, null, out value))
            {
                values[index] = value;
            }
            if (value < 0d)
            {
                negatives++;
            }
            else if (value > 0d)
            {
                positives++;
            }
            index++;
        }

        // A root needs at least one inflow and one outflow, so a one-signed series returns the
        // marker string from b with key 10.
        if (positives == 0 || negatives == 0)
        {
            return RecordTableEnumerator.b("", key);
        }

        string[] dateCells = ExpandRange(args[1]);
        if (dateCells.GetLength(0) != count)
        {
            return RecordTableEnumerator.b("", key);
        }

        int[] dates = new int[count];
        index = 0;
        foreach (string cell in dateCells)
        {
            string text = ParseToken(cell);
            int serial;
            // A date cell is either an integer serial or date text converted with ToSerialNumber,
            // and every date must be on or after the first one.
            if (int.TryParse(text, out serial))
            {
                dates[index] = serial;
            }
            else
            {
                DateTime date;
                if (!DateTime.TryParse(text, out date))
                {
                    return RecordTableEnumerator.b("", key);
                }
                dates[index] = (int)ToSerialNumber(date);
            }

            if (dates[index] < dates[0])
            {
                return RecordTableEnumerator.b("", key);
            }
            index++;
        }

        int iteration;
        // Newton iteration on npv(r) = Σ vᵢ(1+r)^((d₀−dᵢ)/365), using the derivative
        // yᵢ·(1+r)^yᵢ/(1+r). For example, −100 on d₀ and 110 on d₀+365 gives npv = −100 +
        // 110/(1+r), which is zero at the 0.1 start, so the first step is 0 and 0.1 is returned.
        for (iteration = 0; iteration < 100; iteration++)
        {
            double npv = 0d;
            double derivative = 0d;
            double factor = rate + 1d;
            for (int i = 0; i < count; i++)
            {
                double years = (dates[0] - dates[i]) / 365d;
                double discount = Math.Pow(factor, years);
                npv += values[i] * discount;
                derivative += values[i] * years * discount / factor;
            }

            double step = npv / derivative;
            rate -= step;
            if (Math.Abs(step) < 1e-06)
            {
                break;
            }
        }

        // Reaching 100 iterations without a step below 1e-06 returns the marker string instead of
        // a rate.
        if (iteration < 100)
        {
            return rate.ToString();
        }
        return RecordTableEnumerator.b("", key);
    }

    public string EvaluateYear(string arguments)
    {
        string text = ParseToken(arguments);
        double year = 1d;
        DateTime date;
        // Date text is tried first with ahed removed, and a numeric serial is the fallback.
        // Serials below 1 give 1900.
        if (DateTime.TryParse(text.Replace(ahed, ""), out date))
        {
            year = date.Year;
        }
        else
        {
            double serial;
            if (!double.TryParse(ParseToken(arguments), NumberStyles.Any, null, out serial))
            {
                return ErrorMessages[DefaultIndex];
            }
            if (serial < 1d)
            {
                year = 1900d;
            }
            else
            {
                date = DateFromSerial((int)serial);
                year = date.Year;
            }
        }
        return year.ToString();
    }

    public string EvaluateZTest(string arguments)
    {
        string[] args = SplitArguments(arguments);
        int count = args.GetLength(0);
        if (count != 2 && count != 3)
        {
            return ErrorMessages[ahet];
        }

        string valueText = ParseToken(args[1]);
        double x;
        if (!double.TryParse(valueText, NumberStyles.Any, null, out x))
        {
            return ErrorMessages[DefaultIndex];
        }

        double[] values = ParseArgumentValues(args[0]);
        double mean;
        // The deviation comes from the values themselves unless a third argument is given. If that
        // text is not numeric, TryParse leaves sigma at 0.
        double sigma = StandardDeviation(values, out mean);
        if (count == 3)
        {
            double.TryParse(ParseToken(args[2]), NumberStyles.Any, null, out sigma);
        }

        // The statistic is (mean − x) divided by sigma/√n, and it is passed to ahfd with 0 and 1.
        double result = 1d - ahfd((mean - x) / (sigma / Math.Sqrt((double)values.GetLength(0))), 0d, 1d);
        return result.ToString();
    }

    /// <summary>
    /// Returns the current BatchDepth and then increments it. At int.MaxValue it restarts from
    /// int.MinValue, so int.MaxValue itself is never returned and the increment cannot overflow.
    /// </summary>
    public static int NextSequenceNumber()
    {
        if (BatchDepth == int.MaxValue)
        {
            BatchDepth = int.MinValue;
        }
        return BatchDepth++;
    }

    /// <summary>
    /// Searches for the smallest success count whose ComputeBinomialSum value reaches alpha, moving
    /// down while the current value is at or above alpha and up otherwise. The step shrinks as
    /// step/2+1 and settles at 2; for trials 10 it runs 6, 4, 3, 2, 2. A NaN sum returns
    /// int.MaxValue, and reaching 0 or trials returns that bound.
    /// </summary>
    private int FindNumberOfPeriods(int trials, double probability, double alpha)
    {
        int successes = trials;
        int step = trials;
        double current = 1d;
        double neighbour = 1d;
        while (true)
        {
            step = step / 2 + 1;
            if (current >= alpha)
            {
                neighbour = ComputeBinomialSum(trials, successes - 1, probability);
                if (double.IsNaN(neighbour))
                {
                    return int.MaxValue;
                }
                // Stopping here needs the count below to be under alpha and also above zero.
                if (neighbour < alpha && neighbour > 0d)
                {
                    return successes;
                }
                successes -= step;
            }
            else
            {
                neighbour = ComputeBinomialSum(trials, successes + 1, probability);
                if (neighbour >= alpha)
                {
                    return successes + 1;
                }
                successes += step;
            }

            current = ComputeBinomialSum(trials, successes, probability);
            if (successes >= trials || successes <= 0)
            {
                return successes;
            }
        }
    }

    public void Dispose()
    {
        // Removes this evaluator's handler from the current formulaEngine, clears the bindings and
        // drops the result cache.
        formulaEngine.CaculateValueChanged -= new ValueChangedEventHandler(this.OnValueChanged);
        Bindings().Clear();
        ResultCache = null;
    }

    private double FDistributionDensity(double x, int numeratorFreedom, int denominatorFreedom)
    {
        // Computes x^((n₁−2)/2) / (1 + n₁x/n₂)^((n₁+n₂)/2), which is proportional to the F density
        // with no constant factor. With n₁ = 2 the numerator is 1.
        return Math.Pow(x, (numeratorFreedom - 2) / 2d) / Math.Pow(1d + numeratorFreedom * x / denominatorFreedom, (numeratorFreedom + denominatorFreedom) / 2d);
    }
}
