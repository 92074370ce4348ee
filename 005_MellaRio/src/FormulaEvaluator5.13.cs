/*
 * Spreadsheet aggregate functions that each take the raw argument text of a formula, split it with
 * SplitArguments2, and return the numeric result as a string. Cell references are expanded by
 * ExpandCellRange and resolved through NormalizeToken. The results cover conditional sums, sums of
 * element-wise products, sums of squares, and paired-range square sums. Error results come from
 * the shared aiek table, chosen by index. SumRangeCells and SumSquares first pass the formula
 * through aiiy. The paired functions work on one index at a time over two ranges whose expanded
 * lengths must match.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator5 : IDisposable
{
    /// <summary>
    /// Conditional sum. The criteria text picks a comparison mode, which defaults to 'e' for
    /// equality, and a threshold. Each cell of the criteria range is then tested, and the sum cell
    /// at the same index is added when the test passes.
    /// </summary>
    public String EvaluateExpression(String formula)
    {
        string[] arguments = SplitArguments2(formula);
        int argumentCount = arguments.GetLength(0);
        // Only two arguments (criteria range, criteria) or three (criteria range, criteria, sum
        // range) are accepted. Any other count yields the DefaultIndex entry of aiek.
        if (argumentCount != 2 && argumentCount != 3)
        {
            return aiek[DefaultIndex];
        }
        string criteriaRange = arguments[0];
        string criteria = arguments[1];
        // An empty criteria string yields the text from RecordTableEnumerator.b rather than a
        // number.
        if (criteria.Length < 1)
        {
            return RecordTableEnumerator.b("", 14);
        }
        char mode = 'e';
        // Criteria that neither start with the quote character nor start with a character from the
        // RecordTableEnumerator.b string are resolved through NormalizeToken first.
        if (criteria[0] != QuoteText[0] && RecordTableEnumerator.b("", 14).IndexOf(criteria[0]) == -1)
        {
            criteria = NormalizeToken(criteria);
        }
        // quoted is 1 when the criteria is wrapped in the quote character. It offsets the prefix
        // tests and trims the closing quote in each Substring below.
        int quoted = 0;
        if (criteria.Length > 0 && criteria[0] == QuoteText[0])
        {
            quoted = 1;
        }
        // Each prefix test looks past any opening quote. When one matches, the Substring keeps
        // only the body. Example: quoted = 1 and a 7-character criteria with a 2-character prefix
        // gives Substring(3, 7 - 2 - 2) = 3 characters, dropping the quote, the prefix and the
        // closing quote.
        if (criteria.Substring(quoted).StartsWith(RecordTableEnumerator.b("", 14)))
        {
            criteria = criteria.Substring(quoted + 2, criteria.Length - 2 - 2 * quoted);
            mode = 'j';
        }
        else if (criteria.Substring(quoted).StartsWith(RecordTableEnumerator.b("", 14)))
        {
            criteria = criteria.Substring(quoted + 2, criteria.Length - 2 - 2 * quoted);
            mode = 'k';
        }
        else if (criteria.Substring(quoted).StartsWith(RecordTableEnumerator.b("", 14)))
        {
            // One-character prefixes use the same arithmetic with 1 in place of 2. Example: an
            // unquoted 4-character criteria gives Substring(1, 3).
            criteria = criteria.Substring(quoted + 1, criteria.Length - 1 - 2 * quoted);
            mode = 'l';
        }
        else if (criteria.Substring(quoted).StartsWith(RecordTableEnumerator.b("", 14)))
        {
            criteria = criteria.Substring(quoted + 1, criteria.Length - 1 - 2 * quoted);
            mode = 'g';
        }
        else if (criteria.Substring(quoted).StartsWith(RecordTableEnumerator.b("", 14)))
        {
            // This branch strips a one-character prefix but leaves the mode at 'e', so the
            // remaining body is compared as text equality.
            criteria = criteria.Substring(quoted + 1, criteria.Length - 1 - 2 * quoted);
        }
        criteria = criteria.Replace(QuoteText, "");
        double limit;
        // The result of TryParse is ignored, so a non-numeric criteria leaves limit at 0. Only the
        // numeric modes read limit.
        double.TryParse(criteria, out limit);

        string sumRange;
        // With two arguments the criteria range is also summed.
        if (argumentCount == 2)
        {
            sumRange = criteriaRange;
        }
        else
        {
            sumRange = arguments[2];
        }
        string[] rangeCells = ExpandCellRange(criteriaRange);
        string[] sumCells = ExpandCellRange(sumRange);
        int count = rangeCells.GetLength(0);
        // If the sum range expands to fewer cells than the criteria range, its end corner is
        // pushed out along the range's own direction. Example: criteria A1:A5 (5 cells) with sum
        // B1:B3 (3 cells) moves lastRow from 3 to 5 and rebuilds the range as B1:B5. This only
        // happens when the sum range contains a colon.
        if (count > sumCells.GetLength(0))
        {
            int colon = sumRange.IndexOf(':');
            if (colon > -1)
            {
                int firstRow = ParseTokenId(sumRange.Substring(0, colon));
                int firstColumn = ColumnLetterToNumber(sumRange.Substring(0, colon));
                int lastRow = ParseTokenId(sumRange.Substring(colon + 1));
                int lastColumn = ColumnLetterToNumber(sumRange.Substring(colon + 1));
                // Rows are extended when the range spans rows. Columns are extended only for a
                // single-row range.
                if (firstRow != lastRow)
                {
                    lastRow += count - sumCells.GetLength(0);
                }
                else if (firstColumn != lastColumn)
                {
                    lastColumn += count - sumCells.GetLength(0);
                }
                // The start corner text is kept as written, and the end corner is rebuilt from the
                // column name and row number.
                sumRange = sumRange.Substring(0, colon + 1) + Rectangle2.ToColumnName(lastColumn) + lastRow.ToString();
                sumCells = ExpandCellRange(sumRange);
            }
        }

        double total = 0;
        double value;
        string cell;
        switch (mode)
        {
            // Equality mode compares the normalized cell, with quote characters removed, to the
            // criteria using ordinal string equality. Numbers are not compared numerically here.
            case 'e':
                for (int index = 0; index < count; index++)
                {
                    cell = NormalizeToken(rangeCells[index]);
                    if (cell.Replace(QuoteText, "") == criteria)
                    {
                        cell = NormalizeToken(sumCells[index]);
                        // Sum cells that fail to parse are skipped instead of ending the
                        // evaluation.
                        if (double.TryParse(cell, System.Globalization.NumberStyles.Any, null, out value))
                        {
                            total += value;
                        }
                    }
                }
                break;
            // Numeric modes skip criteria cells that do not parse as double. 'g' keeps values
            // strictly above limit, 'j' at or above, 'k' at or below, and 'l' strictly below.
            case 'g':
                for (int index = 0; index < count; index++)
                {
                    cell = NormalizeToken(rangeCells[index]);
                    if (double.TryParse(cell, out value) && value > limit)
                    {
                        cell = NormalizeToken(sumCells[index]);
                        if (double.TryParse(cell, System.Globalization.NumberStyles.Any, null, out value))
                        {
                            total += value;
                        }
                    }
                }
                break;
            case 'j':
                for (int index = 0; index < count; index++)
                {
                    cell = NormalizeToken(rangeCells[index]);
                    if (double.TryParse(cell, out value) && value >= limit)
                    {
                        cell = NormalizeToken(sumCells[index]);
                        // Unlike the other modes, this sum cell is parsed with the default number
                        // styles.
                        if (double.TryParse(cell, out value))
                        {
                            total += value;
                        }
                    }
                }
                break;
            case 'k':
                for (int index = 0; index < count; index++)
                {
                    cell = NormalizeToken(rangeCells[index]);
                    if (double.TryParse(cell, out value) && value <= limit)
                    {
                        cell = NormalizeToken(sumCells[index]);
                        if (double.TryParse(cell, System.Globalization.NumberStyles.Any, null, out value))
                        {
                            total += value;
                        }
                    }
                }
                break;
            case 'l':
                for (int index = 0; index < count; index++)
                {
                    cell = NormalizeToken(rangeCells[index]);
                    if (double.TryParse(cell, out value) && value < limit)
                    {
                        cell = NormalizeToken(sumCells[index]);
                        if (double.TryParse(cell, System.Globalization.NumberStyles.Any, null, out value))
                        {
                            total += value;
                        }
                    }
                }
                break;
        }
        // The total is formatted with the current culture's default double format.
        return total.ToString();
    }

    /// <summary>
    /// Multiplies corresponding cells across several same-shaped ranges and returns the sum of
    /// those products. Example: A1:A2 = 2,3 and B1:B2 = 4,5 gives 2·4 + 3·5 = 23.
    /// </summary>
    public string SumRangeCells(String formula)
    {
        double total = 0;
        int count = 0;
        double[] products = null;
        aiiy(ref formula);
        string[] parts = SplitArguments2(formula);
        for (int partIndex = 0; partIndex < parts.Length; partIndex++)
        {
            string part = parts[partIndex];
            // Processing stops at the first argument without a colon, and any later arguments are
            // ignored.
            if (part.IndexOf(':') <= -1)
            {
                break;
            }
            // The separator from RecordTableEnumerator.b divides the start corner from the end
            // corner of the range text.
            int separator = part.IndexOf(RecordTableEnumerator.b("", 8));
            int firstRow = ParseTokenId(part.Substring(0, separator));
            int firstColumn = ColumnLetterToNumber(part.Substring(0, separator));
            int lastRow = ParseTokenId(part.Substring(separator + 1));
            int lastColumn = ColumnLetterToNumber(part.Substring(separator + 1));
            // The accumulator is sized from the first range only and starts at 1, the identity for
            // multiplication. Example: A1:B2 gives count = 2·2 = 4. Later ranges are indexed by
            // the same positions.
            if (products == null)
            {
                count = (lastRow - firstRow + 1) * (lastColumn - firstColumn + 1);
                products = new double[count];
                for (int index = 0; index < count; index++)
                {
                    products[index] = 1;
                }
            }
            WorkbookContext context = GetThreadContext(aier);
            string sheetName = EscapeBangs(part);
            MellaRio.Calculation.IFormulaEngine engine;
            // A null or empty sheet name from EscapeBangs means the current engine aier. Otherwise
            // the engine is looked up by name in the thread's workbook context.
            if (sheetName == null)
            {
                engine = aier;
            }
            else if (sheetName.Length == 0)
            {
                engine = aier;
            }
            else
            {
                engine = (MellaRio.Calculation.IFormulaEngine)context.airc[sheetName];
            }
            int position = 0;
            // position walks the cells row by row, left to right, so cells from different ranges
            // line up by offset and not by address.
            for (int row = firstRow; row <= lastRow; row++)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    double value;
                    if (double.TryParse(this.aiig(engine, row, column).Replace(QuoteText, ""), System.Globalization.NumberStyles.Any, null, out value))
                    {
                        products[position] = products[position] * value;
                    }
                    else
                    {
                        // Any non-numeric cell forces that position's product to 0, whatever the
                        // other ranges hold.
                        products[position] = 0;
                    }
                    position++;
                }
            }
        }
        // If no argument had a colon, count stays 0 and the result is "0".
        for (int index = 0; index < count; index++)
        {
            total += products[index];
        }
        return total.ToString();
    }

    /// <summary>
    /// Sums the squares of every numeric value. Range arguments contribute each cell and plain
    /// arguments contribute themselves. Example: 3 and -4 give 9 + 16 = 25.
    /// </summary>
    public string SumSquares(String formula)
    {
        double total = 0;
        double value;
        string text;
        aiiy(ref formula);
        string[] parts = SplitArguments2(formula);
        for (int partIndex = 0; partIndex < parts.Length; partIndex++)
        {
            string part = parts[partIndex];
            if (part.IndexOf(':') > -1)
            {
                string[] cells = ExpandCellRange(part);
                for (int cellIndex = 0; cellIndex < cells.Length; cellIndex++)
                {
                    try
                    {
                        text = NormalizeToken(cells[cellIndex]);
                    }
                    catch (Exception ex)
                    {
                        // When aigo is set and aijh() returns an exception, that exception is
                        // thrown. Otherwise the failure message becomes the function's result.
                        if (aigo && aijh() != null)
                            throw aijh();
                        return ex.Message;
                    }
                    // Empty cells are skipped. The number styles accept signs, decimals, thousands
                    // separators and exponents, but not currency symbols or parentheses, so such
                    // text is skipped.
                    if (text.Length > 0)
                    {
                        if (double.TryParse(text, System.Globalization.NumberStyles.AllowLeadingWhite
                            | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign
                            | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands
                            | System.Globalization.NumberStyles.AllowExponent, null, out value))
                        {
                            total += value * value;
                        }
                    }
                }
                // Skips the single-value path below, which handles non-range arguments.
                continue;
            }
            try
            {
                text = NormalizeToken(part);
            }
            catch (Exception ex)
            {
                if (aigo && aijh() != null)
                    throw aijh();
                return ex.Message;
            }
            if (text.Length > 0)
            {
                if (double.TryParse(text, System.Globalization.NumberStyles.AllowLeadingWhite
                    | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign
                    | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands
                    | System.Globalization.NumberStyles.AllowExponent, null, out value))
                {
                    total += value * value;
                }
            }
        }
        return total.ToString();
    }

    /// <summary>
    /// Sums first² − second² over paired cells of two equal-length ranges. Example: the pair (3, 1)
    /// adds 9 − 1 = 8.
    /// </summary>
    public string SumSquaredDifferences(string formula)
    {
        string firstRange, secondRange;
        string[] firstCells, secondCells;
        int count, index;
        double total, first, second;
        string[] arguments = SplitArguments2(formula);
        int argumentCount = arguments.GetLength(0);
        if (argumentCount == 2)
        {
            firstRange = arguments[0];
            secondRange = arguments[1];
            firstCells = ExpandCellRange(firstRange);
            secondCells = ExpandCellRange(secondRange);
            count = firstCells.GetLength(0);
            // Ranges of different lengths yield the aiex entry of aiek. An argument count other
            // than 2 yields the MatrixResultIndex entry.
            if (count == secondCells.GetLength(0))
            {
                total = 0;
                first = 0;
                second = 0;
                index = 0;
                while (index < count)
                {
                    // A pair is skipped entirely if either cell fails to parse, so blank or text
                    // cells on one side drop the matching value on the other.
                    if (!double.TryParse(NormalizeToken(firstCells[index]), System.Globalization.NumberStyles.Any, null, out first))
                    {
                        index++;
                        continue;
                    }
                    if (!double.TryParse(NormalizeToken(secondCells[index]), System.Globalization.NumberStyles.Any, null, out second))
                    {
                        index++;
                        continue;
                    }
                    total += first * first - second * second;
                    index++;
                }
                return total.ToString();
            }
            else
            {
                return aiek[aiex];
            }
        }
        else
        {
            return aiek[MatrixResultIndex];
        }
    }

    /// <summary>
    /// Same pairing and skipping rules as SumSquaredDifferences, but adds first² + second².
    /// Example: the pair (3, 1) adds 10.
    /// </summary>
    public string SumSquaredSums(string formula)
    {
        string[] firstCells, secondCells;
        int count, index;
        string firstRange, secondRange;
        double total, first, second;
        string[] arguments = SplitArguments2(formula);
        int argumentCount = arguments.GetLength(0);
        if (argumentCount == 2)
        {
            firstRange = arguments[0];
            secondRange = arguments[1];
            firstCells = ExpandCellRange(firstRange);
            secondCells = ExpandCellRange(secondRange);
            count = firstCells.GetLength(0);
            if (count == secondCells.GetLength(0))
            {
                total = 0;
                first = 0;
                second = 0;
                index = 0;
                while (index < count)
                {
                    if (!double.TryParse(NormalizeToken(firstCells[index]), System.Globalization.NumberStyles.Any, null, out first))
                    {
                        index++;
                        continue;
                    }
                    if (!double.TryParse(NormalizeToken(secondCells[index]), System.Globalization.NumberStyles.Any, null, out second))
                    {
                        index++;
                        continue;
                    }
                    // Both squares are added together for each fully numeric pair.
                    total += first * first + second * second;
                    index++;
                }
                return total.ToString();
            }
            else
            {
                return aiek[aiex];
            }
        }
        else
        {
            return aiek[MatrixResultIndex];
        }
    }

    /// <summary>
    /// Same pairing and skipping rules, but adds the squared difference (first − second)². Example:
    /// the pair (3, 1) adds 4.
    /// </summary>
    public string SumSquaredDeltas(string formula)
    {
        string firstRange, secondRange;
        string[] firstCells, secondCells;
        int count, index;
        double total, first, second;
        string[] arguments = SplitArguments2(formula);
        int argumentCount = arguments.GetLength(0);
        if (argumentCount == 2)
        {
            firstRange = arguments[0];
            secondRange = arguments[1];
            firstCells = ExpandCellRange(firstRange);
            secondCells = ExpandCellRange(secondRange);
            count = firstCells.GetLength(0);
            if (count == secondCells.GetLength(0))
            {
                total = 0;
                first = 0;
                second = 0;
                index = 0;
                while (index < count)
                {
                    if (!double.TryParse(NormalizeToken(firstCells[index]), System.Globalization.NumberStyles.Any, null, out first))
                    {
                        index++;
                        continue;
                    }
                    if (!double.TryParse(NormalizeToken(secondCells[index]), System.Globalization.NumberStyles.Any, null, out second))
                    {
                        index++;
                        continue;
                    }
                    // Math.Pow with exponent 2 gives the same value as squaring the difference,
                    // and its sign never matters.
                    total += Math.Pow(first - second, 2);
                    index++;
                }
                return total.ToString();
            }
            else
            {
                return aiek[aiex];
            }
        }
        else
        {
            return aiek[MatrixResultIndex];
        }
    }
}
