/*
 * Helpers for a formula evaluator that find delimiters at nesting depth zero, invert two
 * probability distributions numerically, expand cell-range text into lists of cell names, turn day
 * serials into dates and collect numbers from argument text. SolveLogRatioRoot and SolveBisection
 * both use the same search: step up, halve the step and step back, restart, then give up.
 * SolveBisection calls IntegrateAdaptiveSimpson, which calls GammaDensity, which calls LogGamma.
 * BuildRangeText and ParseNumericValues both depend on ExpandRangeCells. These methods read fields
 * such as aifu, aidr, aico and aidw, but none assigns a field directly.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Calculation;

internal partial class FormulaEvaluator4 : IDisposable
{
    private int IndexOfUnquoted(string text)
    {
        int result = -1;
        // Skips the scan entirely when the character does not occur anywhere in the text.
        if (text.IndexOf('\u0092') > -1)
        {
            int depth = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == aifu)
                {
                    depth--;
                }
                else if (text[i] == SecondDelimiter)
                {
                    depth++;
                }
                else if (text[i] == '\u0092' && depth == 0)
                {
                    result = i;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Scans forward from position, with each 'q' opening a level and each aifu closing one. It
    /// returns true at the first aifu met at level zero and leaves position on that character. If
    /// none is found it returns false with position equal to text.Length, so the caller always sees
    /// where the scan stopped.
    /// </summary>
    private bool IsQuotedToken(string text, ref int position)
    {
        int depth = 0;
        bool result = false;
        while (position < text.Length)
        {
            if (text[position] == 'q')
            {
                depth++;
            }
            else if (text[position] == aifu)
            {
                if (depth == 0)
                {
                    result = true;
                    break;
                }
                depth--;
            }
            position++;
        }
        return result;
    }

    /// <summary>
    /// Searches for the estimate at which 1 - factor * FDistributionCumulative equals target, and
    /// returns -1 if that fails.
    /// </summary>
    private double SolveLogRatioRoot(double target, int numeratorDegrees, int denominatorDegrees)
    {
        // Built from log-gamma terms so that large degrees of freedom do not overflow Gamma
        // itself. It equals Γ((n+m)/2)/(Γ(n/2)Γ(m/2)) times (n/m)^(n/2).
        double factor = Math.Exp(LogGamma(((double)numeratorDegrees + (double)denominatorDegrees) / 2.0) - LogGamma((double)numeratorDegrees / 2.0) - LogGamma((double)denominatorDegrees / 2.0) + (double)numeratorDegrees / 2.0 * Math.Log((double)numeratorDegrees / (double)denominatorDegrees));
        double estimate = factor;
        double step = estimate / 2.0;
        double value = 0.0;
        double tolerance = 1E-07;
        int iterations = 100;
        // Because iterations starts at 100, the first loop pass immediately takes a restart and
        // halves the starting estimate. Three passes of 100 iterations are allowed, and after 300
        // unsuccessful iterations the result is -1.
        int restarts = 3;
        while (true)
        {
            if (iterations == 100)
            {
                if (restarts <= 0)
                {
                    estimate = -1.0;
                    break;
                }
                restarts--;
                estimate /= 2.0;
                step = estimate / 2.0;
                iterations = 0;
            }
            value = 1.0 - factor * FDistributionCumulative(estimate, numeratorDegrees, denominatorDegrees);
            // The test is relative to target. A zero target can never pass it, so the search then
            // ends with -1.
            if (Math.Abs((value - target) / target) < tolerance)
            {
                break;
            }
            if (value > target)
            {
                estimate += step;
            }
            else
            {
                // An overshoot halves the step before stepping back, and the step is clamped so
                // the estimate stays non-negative. For example, estimate 4 with step 2 becomes
                // step 1 and estimate 3.
                step /= 2.0;
                if (estimate - step < 0.0)
                {
                    step = estimate / 2.0;
                }
                estimate -= step;
            }
            iterations++;
        }
        return estimate;
    }

    /// <summary>
    /// Gamma density with shape alpha and scale beta: (x/β)^(α-1)·e^(-x/β)/(β·Γ(α)), with Γ(α)
    /// taken from exp(LogGamma).
    /// </summary>
    private double GammaDensity(double alpha, double beta, double x)
    {
        return Math.Pow(x / beta, alpha - 1.0) * Math.Exp(-x / beta) / (beta * Math.Exp(LogGamma(alpha)));
    }

    /// <summary>
    /// Composite Simpson integral of the gamma density from 0 to upper. It starts with 4 intervals
    /// and doubles them each pass until the relative change falls below 1e-7 or 30 passes have run.
    /// The term at x = 0 is left out, so the density is never evaluated at zero.
    /// </summary>
    private double IntegrateAdaptiveSimpson(double alpha, double beta, double upper)
    {
        int intervals = 4;
        double width = upper / (double)intervals;
        // Simpson's h/3 weight with h = upper/4. For upper = 8, h is 2 and the weight is 8/12.
        double weight = upper / 12.0;
        double endValue = GammaDensity(alpha, beta, upper);
        double oddSum = 4.0 * (GammaDensity(alpha, beta, width) + GammaDensity(alpha, beta, 3.0 * width));
        double evenSum = 2.0 * GammaDensity(alpha, beta, 2.0 * width);
        double result = weight * (endValue + evenSum + oddSum);
        double previous = result;
        double tolerance = 1E-07;
        int passes = 0;
        while (passes < 30)
        {
            intervals *= 2;
            // On doubling, the old odd points become even points. Their sum carried weight 4, so
            // halving it gives the weight 2 that even points need. Only the new odd points are
            // then evaluated, for example 1, 3, 5 and 7 when upper = 8.
            evenSum += oddSum / 2.0;
            oddSum = 0.0;
            width = upper / (double)intervals;
            for (int i = 0; i < intervals; i++)
            {
                if (i % 2 == 1)
                {
                    oddSum += GammaDensity(alpha, beta, width * (double)i);
                }
            }
            oddSum = 4.0 * oddSum;
            weight /= 2.0;
            result = weight * (endValue + evenSum + oddSum);
            if (Math.Abs((result - previous) / previous) < tolerance)
            {
                break;
            }
            previous = result;
            passes++;
        }
        return result;
    }

    /// <summary>
    /// Finds x at which the gamma integral from 0 to x reaches probability. It uses the same
    /// restart and step-halving search as SolveLogRatioRoot, and returns -1 after 300 iterations
    /// without convergence.
    /// </summary>
    private double SolveBisection(double probability, double alpha, double beta)
    {
        double estimate;
        // The starting guess uses the smaller of alpha and beta, m, as m·|ln(m·probability)|. When
        // the two are equal, probability itself is used instead.
        if (alpha > beta)
        {
            estimate = beta * Math.Abs(Math.Log(beta * probability));
        }
        else
        {
            estimate = alpha * Math.Abs(Math.Log(alpha * probability));
        }
        if (alpha == beta)
        {
            estimate = probability;
        }
        double step = estimate / 2.0;
        double value = 0.0;
        double tolerance = 1E-07;
        int iterations = 100;
        int restarts = 3;
        while (true)
        {
            if (iterations == 100)
            {
                if (restarts <= 0)
                {
                    estimate = -1.0;
                    break;
                }
                restarts--;
                estimate /= 2.0;
                step = estimate / 2.0;
                iterations = 0;
            }
            value = IntegrateAdaptiveSimpson(alpha, beta, estimate);
            if (Math.Abs((value - probability) / probability) < tolerance)
            {
                break;
            }
            // The integral rises with x, so a value below probability moves the estimate up.
            if (value < probability)
            {
                estimate += step;
            }
            else
            {
                step /= 2.0;
                if (estimate - step < 0.0)
                {
                    step = estimate / 2.0;
                }
                estimate -= step;
            }
            iterations++;
        }
        return estimate;
    }

    /// <summary>
    /// Uses the recurrence Γ(x+1) = xΓ(x) to shift arguments below 7 up to at least 7. It subtracts
    /// the log of the product of the skipped values, then applies Stirling's series with the aidr
    /// terms as a polynomial in 1/x².
    /// </summary>
    private double LogGamma(double value)
    {
        double x = value;
        double correction = 0.0;
        // For example, x = 5 gives a correction of -ln(5·6) and evaluates the series at 7.
        if (x < 7.0)
        {
            correction = x;
            for (x += 1.0; x < 7.0; x += 1.0)
            {
                correction *= x;
            }
            correction = 0.0 - Math.Log(correction);
        }
        double inverseSquare = 1.0 / (x * x);
        return correction + (x - 0.5) * Math.Log(x) - x + aidr[0] + (((0.0 - aidr[1] * inverseSquare + aidr[2]) * inverseSquare - aidr[3]) * inverseSquare + aidr[4]) / x;
    }

    public int GetSheetIndex()
    {
        return aick;
    }

    /// <summary>
    /// For a one-row range, returns the cell in that row under aico's column. For a one-column
    /// range, returns the cell in that column at aico's row. Otherwise it returns "", and it also
    /// returns "" when aico falls outside the range. For example, B3:E3 with aico in column D gives
    /// "D3".
    /// </summary>
    private string BuildRangeText(string range)
    {
        string result = "";
        string[] cells = ExpandRangeCells(range);
        int last = cells.Length - 1;
        int firstRow = aipw(cells[0]);
        if (aipw(cells[last]) == firstRow)
        {
            int firstColumn = ColumnNumber(cells[0]);
            int lastColumn = ColumnNumber(cells[last]);
            int currentColumn = ColumnNumber(aico);
            if (currentColumn >= firstColumn && currentColumn <= lastColumn)
            {
                result = $"{Margins2.ToColumnName(currentColumn)}{firstRow}";
            }
        }
        else
        {
            // A block that spans more than one row and more than one column fails this check and
            // yields "".
            int column = ColumnNumber(cells[0]);
            if (ColumnNumber(cells[last]) == column)
            {
                int lastRow = aipw(cells[last]);
                int currentRow = aipw(aico);
                if (currentRow >= firstRow && currentRow <= lastRow)
                {
                    result = $"{Margins2.ToColumnName(column)}{currentRow}";
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Turns range text into the names of its cells in row-major order. For example, A1:B2 gives
    /// A1, B1, A2 and B2.
    /// </summary>
    public string[] ExpandRangeCells(string range)
    {
        string[] result = null;
        NormalizeSeparators(ref range);
        int colon = range.IndexOf(':');
        if (colon == -1)
        {
            // Without a colon, aieq is first turned into ':' and the text is split on aiih() if
            // that is present; otherwise the whole text is returned as a single cell.
            range = range.Replace(aieq, ':');
            colon = range.IndexOf(aiih());
            if (colon != -1)
            {
                return SplitTokens(range);
            }
            return new string[1] { range };
        }
        string sheetPrefix = "";
        // With two '!' marks, the marked sheet prefix is removed from every place in the text and
        // then put back in front of each cell produced.
        int firstMark = range.IndexOf('!');
        if (firstMark > -1)
        {
            int secondMark = range.IndexOf('!', firstMark + 1);
            if (secondMark > -1)
            {
                sheetPrefix = range.Substring(firstMark, secondMark + 1);
                range = range.Replace(sheetPrefix, "");
                colon = range.IndexOf(':');
            }
        }
        // A letter just before the colon means the start has no row. The row count comes from aifx
        // when positive, otherwise 50, and is replaced by aidw's own count when aidw implements
        // ISheetRowCounter.
        if (colon > 0 && char.IsLetter(range[colon - 1]))
        {
            int rowCount = (aifx > 0) ? aifx : 50;
            if (aidw is ISheetRowCounter)
            {
                rowCount = ((ISheetRowCounter)aidw).__n5feceb66ffc86f38d952786c();
            }
            range = range.Substring(0, colon) + "" + range.Substring(colon + 1) + rowCount;
            colon = range.IndexOf(':');
        }
        else if (colon > 0 && char.IsDigit(range[colon - 1]))
        {
            int position = colon - 2;
            while (position >= 0 && char.IsDigit(range[position]))
            {
                position--;
            }
            // Only digits before the colon means a row-only start. The column count comes from
            // aicy or 50, or from aidw when it implements ISupportsColumnCount.
            if (position == -1 || !char.IsLetter(range[position]))
            {
                int columnCount = (aicy > 0) ? aicy : 50;
                if (aidw is ISupportsColumnCount)
                {
                    columnCount = ((ISupportsColumnCount)aidw).GetColumnCount();
                }
                range = string.Concat(new string[5]
                {
                    "",
                    range.Substring(0, colon),
                    "",
                    Margins2.ToColumnName(columnCount),
                    range.Substring(colon + 1)
                });
                colon = range.IndexOf(':');
            }
        }
        int firstRow = aipw(range.Substring(0, colon));
        int firstColumn = ColumnNumber(range.Substring(0, colon));
        int lastRow = aipw(range.Substring(colon + 1, range.Length - colon - 1));
        int lastColumn = ColumnNumber(range.Substring(colon + 1, range.Length - colon - 1));
        // Corners are ordered first, so C5:A1 expands the same as A1:C5.
        if (firstRow > lastRow)
        {
            int swap = firstRow;
            firstRow = lastRow;
            lastRow = swap;
        }
        if (firstColumn > lastColumn)
        {
            int swap = firstColumn;
            firstColumn = lastColumn;
            lastColumn = swap;
        }
        // The array holds rows × columns entries, for example 3 × 2 = 6 for A1:B3.
        result = new string[(lastRow - firstRow + 1) * (lastColumn - firstColumn + 1)];
        int index = 0;
        for (int row = firstRow; row <= lastRow; row++)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                // The index is advanced before the name is built, so a name that throws leaves its
                // slot null and the fill moves on.
                try
                {
                    result[index++] = sheetPrefix + Margins2.ToColumnName(column) + row;
                }
                catch
                {
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Subtracts one so that serial 1 maps to aidb itself. When LeapBug1900Enabled is set, one more
    /// day comes off past 59; for example, serial 61 becomes aidb plus 59 days.
    /// </summary>
    private DateTime SerialToDate(int serial)
    {
        serial--;
        if (LeapBug1900Enabled && serial > 59)
        {
            serial--;
        }
        return aidb.AddDays(serial);
    }

    /// <summary>
    /// Splits the argument text, evaluates each token or each cell of a range, and keeps the
    /// results that parse as numbers.
    /// </summary>
    private double[] ParseNumericValues(string text)
    {
        string value = "";
        ArrayList arrayList = new ArrayList();
        aiid(ref text);
        string[] tokens = SplitTokens(text);
        // The provider is null, so the current culture applies. Thousands separators and trailing
        // signs are accepted, so "1,234" gives 1234 and "5-" gives -5.
        NumberStyles styles = NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign;
        foreach (string token in tokens)
        {
            double result;
            // Inside a range, empty or non-numeric cells are skipped rather than counted.
            if (token.IndexOf(':') > -1)
            {
                string[] cells = ExpandRangeCells(token);
                foreach (string cell in cells)
                {
                    try
                    {
                        value = EvaluateOperand(cell);
                    }
                    catch
                    {
                    }
                    if (value.Length > 0 && double.TryParse(value, styles, null, out result))
                    {
                        arrayList.Add(result);
                    }
                }
                continue;
            }
            try
            {
                value = EvaluateOperand(token);
            }
            catch
            {
            }
            // An empty single operand counts as 0.0, while non-numeric text is dropped.
            if (value.Length <= 0)
            {
                arrayList.Add(0.0);
            }
            else if (double.TryParse(value, styles, null, out result))
            {
                arrayList.Add(result);
            }
        }
        return (double[])arrayList.ToArray(typeof(double));
    }
}
