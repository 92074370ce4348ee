/*
 * These helpers serve the formula evaluator: they scan formula text for markers and balanced
 * groups, expand cell-range text into lists of cell names, pick the cell of a range that lines up
 * with CurrentKey, turn argument text into numbers, convert date serials, and compute gamma and F
 * distribution values. ExpandCellRange supplies the cell lists used by both FormatRangeReference
 * and ParseNumericList. Both inverse distributions run the same step-halving search on x against
 * an integral: IntegrateGammaPdf for gamma, IntegrateDensity for F. LogGamma supplies the
 * log-gamma terms for their normalizing constants.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Calculation;

internal partial class FormulaEvaluator5 : IDisposable
{
    private int FindSeparatorIndex(string formula)
    {
        int result = -1;
        if (formula.IndexOf('\u0092') > -1)
        {
            int depth = 0;
            for (int i = 0; i < formula.Length; i++)
            {
                if (formula[i] == ListSeparator)
                {
                    depth--;
                }
                else if (formula[i] == closeChar)
                {
                    depth++;
                }
                else if (formula[i] == '\u0092' && depth == 0)
                {
                    result = i;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Moves index forward from where the caller left it, counting each 'q' as one level deeper. It
    /// returns true with index on the first ListSeparator met at depth zero; a separator at a
    /// deeper level only lowers the depth. With no such separator it returns false and index ends
    /// at text.Length.
    /// </summary>
    private bool MatchBalancedGroup(string text, ref int index)
    {
        int depth = 0;
        bool result = false;
        while (index < text.Length)
        {
            if (text[index] == 'q')
            {
                depth++;
            }
            else if (text[index] == ListSeparator)
            {
                if (depth == 0)
                {
                    result = true;
                    break;
                }
                depth--;
            }
            index++;
        }
        return result;
    }

    private double InverseFDistribution(double probability, int degrees1, int degrees2)
    {
        // The normalizing constant of the F density, built from log-gamma terms and
        // d1/2·ln(d1/d2). It also serves as the starting guess for x.
        double factor = Math.Exp(LogGamma((double)(degrees1 + degrees2) / 2.0) - LogGamma((double)degrees1 / 2.0) - LogGamma((double)degrees2 / 2.0) + (double)degrees1 / 2.0 * Math.Log((double)degrees1 / (double)degrees2));
        double x = factor;
        double tolerance = 1E-07;
        int iterations = 100;
        int restarts = 3;
        // The outer loop repeats only when the inner search used all 100 iterations. Each of the
        // three attempts halves whatever x the previous attempt left, and a fourth attempt returns
        // -1.
        while (iterations == 100)
        {
            if (restarts <= 0)
            {
                return -1.0;
            }
            restarts--;
            x /= 2.0;
            double step = x / 2.0;
            iterations = 0;
            while (iterations < 100)
            {
                double value = 1.0 - factor * IntegrateDensity(x, degrees1, degrees2);
                // The tolerance is relative to probability. With probability 0 the test is never
                // below tolerance (infinite or NaN), so every attempt runs out and the result is
                // -1.
                if (Math.Abs((value - probability) / probability) < tolerance)
                {
                    break;
                }
                // A value above the target moves x up by the current step. Otherwise the step is
                // halved and x moves down, and the step is capped at half of x so x never goes
                // below zero.
                if (value > probability)
                {
                    x += step;
                }
                else
                {
                    step /= 2.0;
                    if (x - step < 0.0)
                    {
                        step = x / 2.0;
                    }
                    x -= step;
                }
                iterations++;
            }
        }
        return x;
    }

    private double GammaPdf(double alpha, double beta, double x)
    {
        // The gamma density with shape alpha and scale beta, (x/β)^(α−1)·e^(−x/β)/(β·Γ(α)), where
        // Γ(α) comes from exp(LogGamma).
        return Math.Pow(x / beta, alpha - 1.0) * Math.Exp((0.0 - x) / beta) / (beta * Math.Exp(LogGamma(alpha)));
    }

    /// <summary>
    /// Simpson's rule from 0 to x, starting with 4 intervals, where factor is width/3. For example
    /// it starts with (x/12)·(f(x) + 4f(x/4) + 2f(x/2) + 4f(3x/4)). The f(0) term is not added; it
    /// is zero when alpha &gt; 1.
    /// </summary>
    private double IntegrateGammaPdf(double alpha, double beta, double x)
    {
        int intervals = 4;
        double width = x / (double)intervals;
        double factor = x / 12.0;
        double endValue = GammaPdf(alpha, beta, x);
        double oddSum = 4.0 * (GammaPdf(alpha, beta, width) + GammaPdf(alpha, beta, 3.0 * width));
        double evenSum = 2.0 * GammaPdf(alpha, beta, 2.0 * width);
        double result = factor * (endValue + evenSum + oddSum);
        double previous = result;
        for (int pass = 0; pass < 30; pass++)
        {
            // When the intervals double, the old odd points become even points. Since oddSum held
            // 4× their sum, half of it adds their 2× weight to evenSum, and only the new odd
            // points need evaluating. Going from 4 to 8 intervals evaluates x/8, 3x/8, 5x/8 and
            // 7x/8.
            intervals *= 2;
            evenSum += oddSum / 2.0;
            oddSum = 0.0;
            width = x / (double)intervals;
            for (int i = 0; i < intervals; i++)
            {
                if (i % 2 == 1)
                {
                    double value = GammaPdf(alpha, beta, width * (double)i);
                    oddSum += value;
                }
            }
            oddSum = 4.0 * oddSum;
            factor /= 2.0;
            result = factor * (endValue + evenSum + oddSum);
            // Stops once two successive estimates differ by less than 1e-7 relative, or after 30
            // doublings.
            if (Math.Abs((result - previous) / previous) < 1E-07)
            {
                break;
            }
            previous = result;
        }
        return result;
    }

    private double InverseGammaCdf(double probability, double alpha, double beta)
    {
        double x;
        // The starting guess uses the smaller of alpha and beta times |ln(param·probability)|.
        // With alpha = 2, beta = 1 and probability 0.5 it is about 0.693, halved to about 0.347
        // before the first search step. Equal parameters start from the probability itself.
        if (alpha > beta)
        {
            x = beta * Math.Abs(Math.Log(beta * probability));
        }
        else
        {
            x = alpha * Math.Abs(Math.Log(alpha * probability));
        }
        if (alpha == beta)
        {
            x = probability;
        }
        double tolerance = 1E-07;
        int iterations = 100;
        int restarts = 3;
        while (iterations == 100)
        {
            if (restarts <= 0)
            {
                return -1.0;
            }
            restarts--;
            x /= 2.0;
            double step = x / 2.0;
            iterations = 0;
            while (iterations < 100)
            {
                double value = IntegrateGammaPdf(alpha, beta, x);
                if (Math.Abs((value - probability) / probability) < tolerance)
                {
                    break;
                }
                // Here the comparison runs the other way from InverseFDistribution: the gamma
                // integral grows with x, so a value below the target moves x up.
                if (value < probability)
                {
                    x += step;
                }
                else
                {
                    step /= 2.0;
                    if (x - step < 0.0)
                    {
                        step = x / 2.0;
                    }
                    x -= step;
                }
                iterations++;
            }
        }
        return x;
    }

    private double LogGamma(double x)
    {
        double value = x;
        double correction = 0.0;
        // For x below 7, the recurrence Γ(x) = Γ(x+n)/(x(x+1)…(x+n−1)) shifts the argument up
        // until it reaches 7. For x = 4.5 the product is 4.5·5.5·6.5, value ends at 7.5, and the
        // log of that product is subtracted.
        if (value < 7.0)
        {
            correction = value;
            value += 1.0;
            while (value < 7.0)
            {
                correction *= value;
                value += 1.0;
            }
            correction = -Math.Log(correction);
        }
        double inverseSquare = 1.0 / (value * value);
        // A Stirling-type expansion, (value − 0.5)·ln(value) − value, plus a series in 1/value²
        // built from the aiem terms.
        return correction + (value - 0.5) * Math.Log(value) - value + aiem[0] + (((-aiem[1] * inverseSquare + aiem[2]) * inverseSquare - aiem[3]) * inverseSquare + aiem[4]) / value;
    }

    public int GetRecordCount()
    {
        return aidf;
    }

    /// <summary>
    /// For a range on one row, returns the cell of that row in CurrentKey's column. For a range in
    /// one column, returns the cell of that column in CurrentKey's row. It returns an empty string
    /// when CurrentKey falls outside the range or the range spans several rows and columns. For
    /// A5:D5 with CurrentKey in column C this gives C5.
    /// </summary>
    private string FormatRangeReference(string range)
    {
        string result = "";
        string[] cells = ExpandCellRange(range);
        int last = cells.Length - 1;
        int firstRow = ParseTokenId(cells[0]);
        if (firstRow == ParseTokenId(cells[last]))
        {
            int firstColumn = ColumnLetterToNumber(cells[0]);
            int lastColumn = ColumnLetterToNumber(cells[last]);
            int currentColumn = ColumnLetterToNumber(CurrentKey);
            if (currentColumn >= firstColumn && currentColumn <= lastColumn)
            {
                result = string.Format("{0}{1}", Rectangle2.ToColumnName(currentColumn), firstRow);
            }
        }
        else
        {
            int column = ColumnLetterToNumber(cells[0]);
            if (column == ColumnLetterToNumber(cells[last]))
            {
                int lastRow = ParseTokenId(cells[last]);
                int currentRow = ParseTokenId(CurrentKey);
                if (currentRow >= firstRow && currentRow <= lastRow)
                {
                    result = string.Format("{0}{1}", Rectangle2.ToColumnName(column), currentRow);
                }
            }
        }
        return result;
    }

    public string[] ExpandCellRange(string range)
    {
        ReplaceColonSeparators(ref range);
        int colon = range.IndexOf(':');
        // Without a colon, the text either holds an aijc() separator and is split into arguments,
        // or it is returned as a one-cell array.
        if (colon == -1)
        {
            range = range.Replace(aifl, ':');
            colon = range.IndexOf(aijc());
            if (colon != -1)
            {
                return SplitArguments2(range);
            }
            string[] single = new string[1];
            single[0] = range;
            return single;
        }
        string sheetPrefix = "";
        int firstMark = range.IndexOf('!');
        // With two '!' marks, that text is cut out of the range and put back in front of every
        // generated cell name.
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
        if (colon > 0 && char.IsLetter(range[colon - 1]))
        {
            // The row count falls back to 50 unless aigs is positive, and a RowCountProvider in
            // aier overrides both.
            int rowCount = (aigs > 0) ? aigs : 50;
            if (aier is RowCountProvider)
            {
                rowCount = ((RowCountProvider)(object)aier).__n5feceb66ffc86f38d952786c();
            }
            range = range.Substring(0, colon) + "" + range.Substring(colon + 1) + rowCount.ToString();
            colon = range.IndexOf(':');
        }
        else if (colon > 0 && char.IsDigit(range[colon - 1]))
        {
            int position = colon - 2;
            while (position >= 0 && char.IsDigit(range[position]))
            {
                position--;
            }
            if (position == -1 || !char.IsLetter(range[position]))
            {
                // The column count falls back to 50 unless aidt is positive, and aier supplying a
                // column count overrides both.
                int columnCount = (aidt > 0) ? aidt : 50;
                if (aier is ISupportsColumnCount)
                {
                    columnCount = ((ISupportsColumnCount)aier).GetColumnCount();
                }
                string[] parts = new string[5]
                {
                    "",
                    range.Substring(0, colon),
                    "",
                    Rectangle2.ToColumnName(columnCount),
                    range.Substring(colon + 1)
                };
                range = string.Concat(parts);
                colon = range.IndexOf(':');
            }
        }
        int firstRow = ParseTokenId(range.Substring(0, colon));
        int firstColumn = ColumnLetterToNumber(range.Substring(0, colon));
        int lastRow = ParseTokenId(range.Substring(colon + 1, range.Length - colon - 1));
        int lastColumn = ColumnLetterToNumber(range.Substring(colon + 1, range.Length - colon - 1));
        // The bounds are swapped so that C5:A1 expands the same as A1:C5.
        if (firstRow > lastRow)
        {
            int swap = lastRow;
            lastRow = firstRow;
            firstRow = swap;
        }
        if (firstColumn > lastColumn)
        {
            int swap = lastColumn;
            lastColumn = firstColumn;
            firstColumn = swap;
        }
        int count = (lastRow - firstRow + 1) * (lastColumn - firstColumn + 1);
        string[] cells = new string[count];
        int index = 0;
        // Cells come out row by row, so B2:C3 gives B2, C2, B3, C3. index advances before the name
        // is built, so a name that throws leaves a null slot and later cells keep their positions.
        for (int row = firstRow; row <= lastRow; row++)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                try
                {
                    cells[index++] = sheetPrefix + Rectangle2.ToColumnName(column) + row.ToString();
                }
                catch
                {
                }
            }
        }
        return cells;
    }

    private DateTime ToSerialDate(int serial)
    {
        // Serial 1 maps to aidw itself. With StrictDateParsing, serials above 60 lose one more
        // day, so 60 and 61 both give aidw + 59.
        serial--;
        if (StrictDateParsing && serial > 59)
        {
            serial--;
        }
        return aidw.AddDays(serial);
    }

    /// <summary>
    /// Range arguments contribute only the cells that parse as numbers. A plain argument that
    /// normalizes to empty counts as 0, while a non-numeric one is dropped, so the arguments 1,
    /// empty and x give {1, 0}. Parsing uses the current culture, since the format provider is
    /// null.
    /// </summary>
    private double[] ParseNumericList(string arguments)
    {
        string text = "";
        ArrayList values = new ArrayList();
        aiiy(ref arguments);
        string[] parts = SplitArguments2(arguments);
        foreach (string part in parts)
        {
            if (part.IndexOf(':') > -1)
            {
                string[] cells = ExpandCellRange(part);
                foreach (string cell in cells)
                {
                    try
                    {
                        text = NormalizeToken(cell);
                    }
                    catch
                    {
                    }
                    double result;
                    if (text.Length > 0 && double.TryParse(text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out result))
                    {
                        values.Add(result);
                    }
                }
            }
            else
            {
                try
                {
                    text = NormalizeToken(part);
                }
                catch
                {
                }
                if (text.Length <= 0)
                {
                    values.Add(0.0);
                    continue;
                }
                double result2;
                if (double.TryParse(text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out result2))
                {
                    values.Add(result2);
                }
            }
        }
        return (double[])values.ToArray(typeof(double));
    }
}
