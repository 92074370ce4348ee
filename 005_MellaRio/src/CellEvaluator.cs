/*
 * Computes the 1-based position of a lookup value within a single row, or within the first column,
 * of a sheet range or array, for a formula node whose arguments are the lookup value, the range
 * and an optional match type. EvaluateFunction evaluates the arguments through the shared
 * ExpressionEvaluator, clamps the match type to -1, 0 or 1, trims a sheet reference to the sheet's
 * used rows and loads its values as a jagged table indexed from zero. FindMatch(object) picks the
 * scan direction and dispatches by the lookup's type to the text or number searches, which return
 * a zero-based position or an error; it adds one to each position and handles array lookups
 * element by element. Cell values still held as CellValue8 are evaluated on first read and written
 * back into the table.
 */
using System;

internal class CellEvaluator
{
    /// <summary>
    /// Turns argument nodes into values (xgb), reads sheet blocks and last used rows, and evaluates
    /// pending CellValue8 entries (xfz overloads).
    /// </summary>
    private ExpressionEvaluator expressionEvaluator;
    /// <summary>
    /// Source of the setting passed to every date conversion (afnp().zqe()) and of sheet lookup by
    /// reference (afnx()).
    /// </summary>
    private EvaluationContext evaluationContext;

    internal CellEvaluator(ExpressionEvaluator evaluator, EvaluationContext context)
    {
        expressionEvaluator = evaluator;
        evaluationContext = context;
    }

    /// <summary>
    /// Argument 0 is the lookup value, argument 1 the range and optional argument 2 the match type;
    /// the result is a 1-based double, an array of them, or an ErrorValue.
    /// </summary>
    internal object EvaluateFunction(FormulaNode node, CellValue8 cell)
    {
        // A null lookup is searched as 0, an error is returned unchanged, and a date becomes a
        // number so it can match numeric or date cells.
        object lookupValue = expressionEvaluator.xgb((FormulaNode)node.rat()[0], cell);
        if (lookupValue == null)
        {
            lookupValue = 0d;
        }
        else if (lookupValue is ErrorValue)
        {
            return lookupValue;
        }
        else if (lookupValue is DateTime)
        {
            lookupValue = DateConverter.avft((DateTime)lookupValue, evaluationContext.afnp().zqe());
        }

        // With only two arguments the match type stays 1.
        int matchType = 1;
        if (node.rat().Count == 3)
        {
            object matchValue = ValueConverter.amix(
                expressionEvaluator.xgb((FormulaNode)node.rat()[2], cell),
                evaluationContext.afnp().zqe());
            // A match type that does not convert to a double, such as an error, is returned as the
            // function's result.
            if (!(matchValue is double))
            {
                return matchValue;
            }

            // The cast truncates toward zero before clamping: 2.7 gives 2 and then 1, while -0.5
            // gives 0, so it selects the exact-match search.
            matchType = (int)(double)matchValue;
            if (matchType < 0)
            {
                matchType = -1;
            }
            else if (matchType > 0)
            {
                matchType = 1;
            }
        }

        int firstRow = 0;
        int lastRow = 0;
        int firstColumn = 0;
        int lastColumn = 0;
        WorkbookContext sheet = null;
        object range = expressionEvaluator.xgb((FormulaNode)node.rat()[1], cell);
        object[][] table = null;
        if (range is RangeReference)
        {
            RangeReference reference = (RangeReference)range;
            sheet = evaluationContext.afnx().tco(reference.bbff);
            firstRow = reference.bbfh.aedv;
            firstColumn = reference.bbfh.aedx;
            lastColumn = reference.bbfh.aedy;
            lastRow = reference.bbfh.aedw;
            // -1 means the sheet has no used rows, so nothing can match.
            int usedLastRow = sheet.lnm().agqr();
            if (usedLastRow == -1)
            {
                return ErrorValue.NotAvailable;
            }

            // For an exact match in one column, the range is cut at the last row that column uses,
            // instead of the sheet's last used row.
            if (matchType == 0 && firstColumn == lastColumn)
            {
                usedLastRow = expressionEvaluator.xfz(sheet.lpx(), firstColumn);
                if (usedLastRow == -1)
                {
                    return ErrorValue.NotAvailable;
                }

                // Raising usedLastRow to firstRow keeps lastRow from dropping below firstRow.
                if (usedLastRow < firstRow)
                {
                    usedLastRow = firstRow;
                }

                if (lastRow > usedLastRow)
                {
                    lastRow = usedLastRow;
                }
            }
            else if (lastRow > usedLastRow)
            {
                // A whole-column reference under approximate matching is cut to the next power of
                // two minus one rather than to the used rows: usedLastRow 5 gives log2(6)≈2.58,
                // ceiling 3, so 2^3-1 = 7; usedLastRow 7 stays 7. This changes which midpoints the
                // text binary search probes.
                if (firstRow == 0 && lastRow == 1048575 && matchType != 0)
                {
                    usedLastRow = (int)Math.Pow(2d, Math.Ceiling(Math.Log((double)usedLastRow + 1d, 2d))) - 1;
                }

                lastRow = usedLastRow;
                if (firstRow > lastRow)
                {
                    lastRow = firstRow;
                }
            }

            // The returned table starts at firstRow and firstColumn, which is why the searches
            // below use offsets from zero.
            table = (object[][])expressionEvaluator
                .xfz(sheet.lpx(), firstRow, firstColumn, lastRow, lastColumn, true, true, false)
                .aayb;
        }
        else if (range is object[][])
        {
            // An array argument is treated as starting at its own row and column 0; its column
            // count comes from the first row.
            table = (object[][])range;
            firstRow = 0;
            lastRow = table.Length - 1;
            firstColumn = 0;
            lastColumn = table[0].Length - 1;
        }
        else
        {
            return ErrorValue.NotAvailable;
        }

        return FindMatch(lookupValue, table, firstRow, lastRow, firstColumn, lastColumn, matchType);
    }

    /// <summary>
    /// Walks back from end to the last item that is non-null and, if it is an array, has a non-null
    /// first element. It then halves end until the midpoint of start and end falls at or before
    /// that item and returns that end. For example, with start 0, end 15 and the item at 3,
    /// midpoint 7 sets end to 6, then midpoint 3 returns 6. It returns -1 when no item qualifies.
    /// </summary>
    internal static int FindLastLeafIndex(object[] items, int start, int end)
    {
        int index = end;
        while (index >= start)
        {
            object item = items[index];
            if (item != null && (!(item is Array) || ((object[])item)[0] != null))
            {
                while (start <= end)
                {
                    int middle = (start + end) / 2;
                    if (middle <= index)
                    {
                        return end;
                    }

                    end = middle - 1;
                }
            }

            index--;
        }

        return -1;
    }

    /// <summary>
    /// Returns the first index in start..end whose item is non-null and, for an array, has a
    /// non-null first element, or -1 if there is none.
    /// </summary>
    internal static int FindFirstLeafIndex(object[] items, int start, int end)
    {
        for (int index = start; index <= end; index++)
        {
            object item = items[index];
            if (item != null && (!(item is Array) || ((object[])item)[0] != null))
            {
                return index;
            }
        }

        return -1;
    }

    private object FindMatch(
        object lookupValue,
        object[][] table,
        int firstRow,
        int lastRow,
        int firstColumn,
        int lastColumn,
        int matchType)
    {
        if (lookupValue == null)
        {
            lookupValue = 0d;
        }

        if (lookupValue is ErrorValue)
        {
            return lookupValue;
        }

        // A single row with several columns is scanned across its columns. Anything else,
        // including a single cell or a block with several columns, is scanned down its rows using
        // column offset 0.
        bool vertical = true;
        int index = 0;
        int start = 0;
        int end = lastRow - firstRow;
        if (firstRow == lastRow)
        {
            vertical = lastColumn == firstColumn;
            if (!vertical)
            {
                index = 0;
                start = 0;
                end = lastColumn - firstColumn;
            }
        }

        object result = ErrorValue.Value;
        switch (Type.GetTypeCode(lookupValue.GetType()))
        {
            case TypeCode.Double:
                result = FindMatch((double)lookupValue, table, start, end, index, vertical, matchType);
                break;
            case TypeCode.DateTime:
                result = FindMatch(
                    DateConverter.avft((DateTime)lookupValue, evaluationContext.afnp().zqe()),
                    table,
                    start,
                    end,
                    index,
                    vertical,
                    matchType);
                break;
            case TypeCode.String:
                result = FindMatch((string)lookupValue, table, start, end, index, vertical, matchType);
                break;
            default:
                // An array lookup searches each element separately and returns a jagged array of
                // 1-based positions in the same shape; null rows and null elements stay null.
                if (lookupValue is Array)
                {
                    Array rows = (Array)lookupValue;
                    object[][] results = new object[rows.Length][];
                    for (int row = 0; row < rows.Length; row++)
                    {
                        Array items = (Array)rows.GetValue(row);
                        if (items == null)
                        {
                            continue;
                        }

                        results[row] = new object[items.Length];
                        for (int column = 0; column < items.Length; column++)
                        {
                            object item = items.GetValue(column);
                            if (item == null)
                            {
                                continue;
                            }

                            switch (Type.GetTypeCode(item.GetType()))
                            {
                                case TypeCode.Double:
                                    result = FindMatch((double)item, table, start, end, index, vertical, matchType);
                                    break;
                                case TypeCode.DateTime:
                                    result = FindMatch(
                                        DateConverter.avft((DateTime)item, evaluationContext.afnp().zqe()),
                                        table,
                                        start,
                                        end,
                                        index,
                                        vertical,
                                        matchType);
                                    break;
                                case TypeCode.String:
                                    result = FindMatch((string)item, table, start, end, index, vertical, matchType);
                                    break;
                                default:
                                    result = FindMatch(item.ToString(), table, start, end, index, vertical, matchType);
                                    break;
                            }

                            // The first element that produces an error stops the whole array
                            // lookup and becomes the result.
                            if (!(result is double))
                            {
                                return result;
                            }

                            results[row][column] = (double)result + 1d;
                        }
                    }

                    return results;
                }

                // Lookups of other types, such as booleans, are searched by their ToString text.
                result = FindMatch(lookupValue.ToString(), table, start, end, index, vertical, matchType);
                break;
        }

        if (!(result is double))
        {
            return result;
        }

        // The searches return zero-based offsets, so one is added for the 1-based result.
        return (double)result + 1d;
    }

    /// <summary>
    /// For vertical scans, position picks the row and index the column; for horizontal scans the
    /// roles swap. A missing row reads as null.
    /// </summary>
    private object GetCellValue(object[][] table, int position, int index, bool vertical)
    {
        object[] line = vertical ? table[position] : table[index];
        if (line == null)
        {
            return null;
        }

        int offset = vertical ? index : position;
        object value = line[offset];
        // The evaluated value replaces the CellValue8 in the table, so later probes of the same
        // cell do not evaluate it again; this mutates the caller's table, including an array
        // passed as the range.
        if (value is CellValue8)
        {
            value = expressionEvaluator.xfz((CellValue8)value);
            line[offset] = value;
        }

        return value;
    }

    private object FindMatch(
        string lookupText,
        object[][] table,
        int start,
        int end,
        int index,
        bool vertical,
        int matchType)
    {
        int found = -1;
        // Case is ignored by uppercasing both sides, and cells of any type are compared through
        // their ToString text with culture-sensitive string.CompareTo.
        string text = lookupText.ToUpper();
        switch (matchType)
        {
            // Binary search for descending data: a cell greater than the lookup is recorded and
            // the search moves right, so the result is the last position whose value is at or
            // above the lookup.
            case -1:
                while (start <= end)
                {
                    int middle = (start + end) / 2;
                    object value = GetCellValue(table, middle, index, vertical);
                    // An empty midpoint cannot steer the search, so the right half is searched
                    // first and then the left half. If both fail, the best position recorded
                    // before the gap is used.
                    if (value == null)
                    {
                        object result = FindMatch(text, table, middle + 1, end, index, vertical, matchType);
                        if (result is ErrorValue)
                        {
                            result = FindMatch(text, table, start, middle - 1, index, vertical, matchType);
                        }

                        if (result is ErrorValue && found != -1)
                        {
                            return (double)found;
                        }

                        return result;
                    }

                    int comparison = text.CompareTo(value.ToString().ToUpper());
                    // On an exact hit the scan moves forward across following equal cells,
                    // skipping empty ones, and returns the last equal position.
                    if (comparison == 0)
                    {
                        found = middle;
                        for (int next = middle + 1; next <= end; next++)
                        {
                            object nextValue = GetCellValue(table, next, index, vertical);
                            if (nextValue == null)
                            {
                                continue;
                            }

                            if (nextValue.ToString().ToUpper() != text)
                            {
                                return (double)found;
                            }

                            found = next;
                        }

                        return (double)found;
                    }

                    if (comparison < 0)
                    {
                        found = middle;
                        start = middle + 1;
                    }
                    else
                    {
                        end = middle - 1;
                    }
                }

                if (found == -1)
                {
                    return ErrorValue.NotAvailable;
                }

                return (double)found;
            // Exact mode scans linearly with the original, not uppercased, text and returns the
            // first position where CompareWildcardOrder gives 0.
            case 0:
                for (int position = start; position <= end; position++)
                {
                    object value = GetCellValue(table, position, index, vertical);
                    if (value == null)
                    {
                        continue;
                    }

                    if (SpreadsheetTextHelpers.CompareWildcardOrder(lookupText, value.ToString(), true) == 0)
                    {
                        return (double)position;
                    }
                }

                return ErrorValue.NotAvailable;
            // Binary search for ascending data: a cell below the lookup is recorded and the search
            // moves right, giving the last position whose value is at or below the lookup; gaps
            // and equal runs are handled as in the descending case.
            case 1:
                while (start <= end)
                {
                    int middle = (start + end) / 2;
                    object value = GetCellValue(table, middle, index, vertical);
                    if (value == null)
                    {
                        object result = FindMatch(text, table, middle + 1, end, index, vertical, matchType);
                        if (result is ErrorValue)
                        {
                            result = FindMatch(text, table, start, middle - 1, index, vertical, matchType);
                        }

                        if (result is ErrorValue && found != -1)
                        {
                            return (double)found;
                        }

                        return result;
                    }

                    int comparison = text.CompareTo(value.ToString().ToUpper());
                    if (comparison == 0)
                    {
                        found = middle;
                        for (int next = middle + 1; next <= end; next++)
                        {
                            object nextValue = GetCellValue(table, next, index, vertical);
                            if (nextValue == null)
                            {
                                continue;
                            }

                            if (nextValue.ToString().ToUpper() != text)
                            {
                                return (double)found;
                            }

                            found = next;
                        }

                        return (double)found;
                    }

                    if (comparison > 0)
                    {
                        found = middle;
                        start = middle + 1;
                    }
                    else
                    {
                        end = middle - 1;
                    }
                }

                if (found == -1)
                {
                    return ErrorValue.NotAvailable;
                }

                return (double)found;
            default:
                return ErrorValue.NotAvailable;
        }
    }

    /// <summary>
    /// Linear scan that only considers numbers, with dates converted to numbers first; text,
    /// booleans and empty cells are skipped.
    /// </summary>
    private object FindMatch(
        double lookupNumber,
        object[][] table,
        int start,
        int end,
        int index,
        bool vertical,
        int matchType)
    {
        int found = -1;
        for (int position = start; position <= end; position++)
        {
            object value = GetCellValue(table, position, index, vertical);
            if (value == null)
            {
                continue;
            }

            if (value is DateTime)
            {
                value = DateConverter.avft((DateTime)value, evaluationContext.afnp().zqe());
            }

            if (!(value is double))
            {
                continue;
            }

            double number = (double)value;
            // No positive double is smaller than double.Epsilon, so this test passes only when the
            // difference is exactly zero.
            if (Math.Abs(lookupNumber - number) < double.Epsilon)
            {
                // Match types -1 and 0 return the first equal cell. Match type 1 extends over the
                // following equal numbers and stops at the first different number, skipping cells
                // that are not doubles.
                if (matchType != 1)
                {
                    return (double)position;
                }

                found = position;
                for (int next = position + 1; next <= end; next++)
                {
                    object nextValue = GetCellValue(table, next, index, vertical);
                    if (!(nextValue is double))
                    {
                        continue;
                    }

                    if (!(Math.Abs(lookupNumber - (double)nextValue) < double.Epsilon))
                    {
                        return (double)found;
                    }

                    found = next;
                }

                return (double)found;
            }

            // Descending rule: the scan stops at the first number below the lookup and returns the
            // last position seen before it, or #N/A if the very first number is already below.
            if (matchType == -1)
            {
                if (lookupNumber > number)
                {
                    if (found != -1)
                    {
                        return (double)found;
                    }

                    return ErrorValue.NotAvailable;
                }

                found = position;
            }
            else if (matchType == 1)
            {
                // Ascending rule: for 1, 3, 5 and lookup 4, positions 0 and 1 are recorded, 5
                // stops the scan, and offset 1 is returned, which the caller reports as 2.
                if (lookupNumber < number)
                {
                    if (found != -1)
                    {
                        return (double)found;
                    }

                    return ErrorValue.NotAvailable;
                }

                found = position;
            }
        }

        // An exact search that reaches the end without equality, or an approximate search that
        // never recorded a position, gives #N/A.
        if (matchType == 0 || found == -1)
        {
            return ErrorValue.NotAvailable;
        }

        return (double)found;
    }
}
