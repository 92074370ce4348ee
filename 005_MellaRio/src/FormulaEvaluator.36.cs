/*
 * Implements a vertical table lookup: EvaluateFormula checks and evaluates the arguments, then
 * hands the first column of the table to LookupRow, which picks a search by the lookup value's
 * type and the match mode. LookupNumber scans linearly, LookupExact compares text one row at a
 * time, and LookupSorted runs a binary search over text. Every search returns a zero-based row
 * index as a double or a ParseError, and EvaluateFormula maps that index back to a value in the
 * inline array or to a cell on the sheet. The searches write evaluated Cell3 values back into the
 * rows array they are given.
 */
using System;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Evaluates a vertical lookup: finds the lookup value in the first column of the table
    /// and returns the value of the requested column in the matching row
    /// </summary>
    /// <param name="context">The context the formula is evaluated in</param>
    /// <param name="node">The formula node holding the arguments</param>
    /// <param name="cell">The cell the formula belongs to</param>
    /// <returns>The found value or an error</returns>
    internal static object EvaluateFormula(FormulaContext2 context, FormulaNode node, Cell3 cell)
    {
        // Only three or four arguments are accepted: lookup value, table, column number and the
        // optional range lookup flag; any other count throws instead of returning an error value.
        if (node.anan() == null || (node.anan().Count != 4 && node.anan().Count != 3))
        {
            throw new FormulaException(ErrorCode.InvalidArgumentCount,
                MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 10) + cell.aiqw().xkj().fff() +
                MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 10) + cell.airl());
        }

        object lookupValue = context.zum((FormulaNode)node.anan()[0], cell);
        if (lookupValue == null)
        {
            // An empty lookup value is searched as the number zero.
            lookupValue = 0d;
        }
        else if (lookupValue is ParseError)
        {
            return lookupValue;
        }

        // The column number is passed through FormulaSplitter.aact with the workbook setting
        // before its type is checked, so only a double gets past the next checks.
        object columnValue = FormulaSplitter.aact(context.zum((FormulaNode)node.anan()[2], cell), context.zue.rak().hxb());
        if (columnValue is ParseError)
        {
            return columnValue;
        }
        if (!(columnValue is double))
        {
            return ParseError.Value;
        }
        // The column number is one-based, so 2 becomes columnIndex 1; a column number below 1
        // gives a negative index and returns #VALUE.
        int columnIndex = (int)ValueConverter.afgo(columnValue) - 1;
        if (columnIndex < 0)
        {
            return ParseError.Value;
        }

        // the range lookup flag defaults to an approximate match
        bool approximate = true;
        if (node.anan().Count == 4)
        {
            object rangeLookup = context.zum((FormulaNode)node.anan()[3], cell);
            if (rangeLookup == null)
            {
                FormulaNode rangeNode = (FormulaNode)node.anan()[3];
                // When the fourth argument evaluates to null, approximate stays true only if the
                // node's first anap() entry equals 22; otherwise the match becomes exact.
                approximate = rangeNode.anap() != null && rangeNode.anap()[0] == 22;
            }
            else
            {
                if (rangeLookup is ParseError)
                {
                    return rangeLookup;
                }
                // A boolean sets the mode directly, zero as a number or as a converted date turns
                // approximate matching off, text returns #VALUE, and any other type keeps the
                // approximate default.
                switch (Type.GetTypeCode(rangeLookup.GetType()))
                {
                    case TypeCode.Boolean:
                        approximate = (bool)rangeLookup;
                        break;
                    case TypeCode.Double:
                        if ((double)rangeLookup == 0d)
                        {
                            approximate = false;
                        }
                        break;
                    case TypeCode.DateTime:
                        if (AddressParser.pwr((DateTime)rangeLookup, context.zue.rak().hxb()) == 0d)
                        {
                            approximate = false;
                        }
                        break;
                    case TypeCode.String:
                        return ParseError.Value;
                }
            }
        }

        object tableValue = context.zum((FormulaNode)node.anan()[1], cell);
        if (tableValue is ParseError)
        {
            return tableValue;
        }

        // the table is an inline array
        object[][] table = tableValue as object[][];
        if (table != null)
        {
            // The index returned for an inline array addresses table directly; a column past the
            // end of the matching row gives #REF.
            object rowPosition = LookupRow(context, lookupValue, table, approximate);
            if (!(rowPosition is double))
            {
                return rowPosition;
            }
            int rowIndex = (int)ValueConverter.afgo(rowPosition);
            if (columnIndex < table[rowIndex].Length)
            {
                return table[rowIndex][columnIndex];
            }
            return ParseError.Reference;
        }

        if (!(tableValue is ReferenceInfo))
        {
            return ParseError.Reference;
        }

        // the table is a reference to a range of cells
        ReferenceInfo reference = (ReferenceInfo)tableValue;
        CellFormat3 sheet = context.zue.ras().hsk(reference.afzx);
        int firstRow = reference.afzz.pjc;
        int column = reference.afzz.pje;
        int lastRow = reference.afzz.pjd;
        // usedLastRow of -1 collapses the search to the single last row of the range; otherwise a
        // range ending below usedLastRow is cut back to it.
        int usedLastRow = context.zuk(reference.afzx);
        if (usedLastRow == -1)
        {
            firstRow = lastRow;
        }
        else if (lastRow > usedLastRow)
        {
            if (firstRow == 0 && lastRow == 1048575 && approximate)
            {
                // For a whole-column range in approximate mode, the limit is rounded up to a power
                // of two minus one: usedLastRow 99 gives log2(100) of about 6.64, ceiling 7, so
                // rows 0 to 127 are searched.
                double power = Math.Pow(2d, Math.Ceiling(Math.Log((double)usedLastRow + 1d, 2d)));
                usedLastRow = (int)power - 1;
            }
            lastRow = usedLastRow;
            if (firstRow > lastRow)
            {
                lastRow = firstRow;
            }
        }

        // Only the first column of the range is evaluated, from firstRow to lastRow, because only
        // that column is searched.
        EvaluatedArea area = context.zuk(sheet.fhi(), firstRow, column, lastRow, column, true, true, false);
        object[][] values = area.avfw as object[][];
        if (values == null)
        {
            return ParseError.NotAvailable;
        }

        object position = LookupRow(context, lookupValue, values, approximate);
        if (!(position is double))
        {
            return position;
        }
        // The position is relative to firstRow, so for a range starting at row 4 in column 2,
        // position 3 and columnIndex 1 read the cell at row 7, column 3; a missing cell gives
        // null.
        Cell3 resultCell = sheet.fez().xks((int)ValueConverter.afgo(position) + firstRow, column + columnIndex);
        if (resultCell == null)
        {
            return null;
        }
        return context.zuk(resultCell);
    }

    /// <summary>
    /// Finds the row of the lookup value in the first column of the rows, depending on its type
    /// </summary>
    private static object LookupRow(FormulaContext2 context, object value, object[][] rows, bool approximate)
    {
        if (value == null)
        {
            // Repeats the null-to-zero rule so that an inline array search starts from the same
            // value as a range search.
            value = 0d;
        }
        if (value is ParseError)
        {
            return value;
        }

        object result;
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Double:
                result = LookupNumber(context, (double)value, rows, approximate);
                break;
            case TypeCode.DateTime:
                // A date is searched as the number AddressParser.pwr makes of it, so it matches
                // numeric cells only.
                result = LookupNumber(context, AddressParser.pwr((DateTime)value, context.zue.rak().hxb()), rows, approximate);
                break;
            case TypeCode.String:
                if (approximate)
                {
                    result = LookupSorted(context, (string)value, 0, rows.Length - 1, rows);
                }
                else
                {
                    result = LookupExact(context, (string)value, rows);
                }
                break;
            default:
                // Types without a case of their own, such as booleans, are searched by their
                // ToString text.
                if (approximate)
                {
                    result = LookupSorted(context, value.ToString(), 0, rows.Length - 1, rows);
                }
                else
                {
                    result = LookupExact(context, value.ToString(), rows);
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Finds the first row whose first value equals the text, ignoring case; wildcards are allowed
    /// </summary>
    private static object LookupExact(FormulaContext2 context, string value, object[][] rows)
    {
        // Wildcard matching is used only when the lookup text contains ? or *; otherwise
        // string.Compare with ignoreCase does the match.
        bool hasWildcards = value.IndexOfAny(new char[] { '?', '*' }) != -1;
        for (int index = 0; index < rows.Length; index++)
        {
            if (rows[index] == null)
            {
                continue;
            }
            object cellValue = rows[index][0];
            if (cellValue is Cell3)
            {
                // The evaluated value replaces the Cell3 in the rows array, so later searches over
                // the same array do not evaluate it again.
                cellValue = context.zuk((Cell3)cellValue);
                rows[index][0] = cellValue;
            }
            if (cellValue == null)
            {
                continue;
            }
            // Non-text values are compared by their ToString text, so a numeric cell can match
            // text that reads the same.
            string text = cellValue.ToString();
            if (hasWildcards)
            {
                if (StringSplitter.agos(value, text, true) == 0)
                {
                    return (double)index;
                }
            }
            else if (string.Compare(value, text, true) == 0)
            {
                return (double)index;
            }
        }
        // Reached when no row matches, including when every row or first value is null.
        return ParseError.NotAvailable;
    }

    /// <summary>
    /// Finds the text in rows sorted by their first value, using a binary search
    /// </summary>
    private static object LookupSorted(FormulaContext2 context, string value, int low, int high, object[][] rows)
    {
        // result keeps the last middle whose value was below the lookup text, so a miss returns
        // the nearest smaller row or #N/A when there is none.
        int result = -1;
        string upperValue = value.ToUpper();
        while (low <= high)
        {
            // The first values must be sorted ascending for the search to find the right row.
            int middle = (low + high) / 2;
            object cellValue = null;
            if (rows[middle] != null && rows[middle][0] != null)
            {
                cellValue = rows[middle][0];
                if (cellValue is Cell3)
                {
                    cellValue = context.zuk((Cell3)cellValue);
                    rows[middle][0] = cellValue;
                }
            }

            if (cellValue == null)
            {
                // an empty row: search the upper half first, then the lower one
                object upperResult = LookupSorted(context, value, middle + 1, high, rows);
                if (!(upperResult is ParseError))
                {
                    return upperResult;
                }
                object lowerResult = LookupSorted(context, value, low, middle - 1, rows);
                if (!(lowerResult is ParseError) || result == -1)
                {
                    return lowerResult;
                }
                return (double)result;
            }

            int comparison;
            if (cellValue is double)
            {
                // A numeric first value always counts as smaller than the text, so the search
                // moves to the upper half.
                comparison = 1;
            }
            else
            {
                comparison = upperValue.CompareTo(cellValue.ToString().ToUpper());
            }

            if (comparison == 0)
            {
                // take the last of the equal values
                result = middle;
                // Equal values may sit side by side, so the scan moves forward over empty rows and
                // stops at the first different value, returning the last equal row.
                for (int index = middle + 1; index <= high; index++)
                {
                    object next = null;
                    if (rows[index] != null && rows[index][0] != null)
                    {
                        next = rows[index][0];
                        if (next is Cell3)
                        {
                            next = context.zuk((Cell3)next);
                            rows[index][0] = next;
                        }
                    }
                    if (next == null)
                    {
                        continue;
                    }
                    if (next.ToString().ToUpper() != upperValue)
                    {
                        return (double)result;
                    }
                    result = index;
                }
                return (double)result;
            }

            if (comparison > 0)
            {
                result = middle;
                // The lookup text sorts after this row, so the row is kept as a candidate and the
                // search continues above it.
                low = middle + 1;
            }
            else
            {
                high = middle - 1;
            }
        }

        if (result == -1)
        {
            return ParseError.NotAvailable;
        }
        return (double)result;
    }

    /// <summary>
    /// Finds the number in the first values of the rows, exactly or as the largest smaller value
    /// </summary>
    private static object LookupNumber(FormulaContext2 context, double value, object[][] rows, bool approximate)
    {
        int result = -1;
        int index = 0;
        // The rows are scanned one at a time from the top, so no sorting is needed for an exact
        // match.
        while (index < rows.Length)
        {
            if (rows[index] != null)
            {
                object cellValue = rows[index][0];
                if (cellValue is Cell3)
                {
                    cellValue = context.zuk((Cell3)cellValue);
                    rows[index][0] = cellValue;
                }
                if (cellValue is double)
                {
                    double number = (double)cellValue;
                    // The difference must be below double.Epsilon, so only equal values match: 4.0
                    // matches 4.0 but not 4.0000001.
                    if (Math.Abs(value - number) < double.Epsilon)
                    {
                        if (!approximate)
                        {
                            return (double)index;
                        }
                        // take the last of the equal values
                        result = index;
                        // In approximate mode the scan goes on past equal values and returns the
                        // last of them once a different number appears. Rows with no number are
                        // skipped; the scan returns the last match if it reaches the end.
                        index++;
                        while (index < rows.Length)
                        {
                            if (rows[index] != null)
                            {
                                object next = rows[index][0];
                                if (next is Cell3)
                                {
                                    next = context.zuk((Cell3)next);
                                    rows[index][0] = next;
                                }
                                if (next is double)
                                {
                                    if (!(Math.Abs(value - (double)next) < double.Epsilon))
                                    {
                                        return (double)result;
                                    }
                                    result = index;
                                }
                            }
                            index++;
                        }
                    }
                    else if (approximate && value > number)
                    {
                        // Each smaller number overwrites result, so it holds the last smaller
                        // value in row order, not the largest one: for 1, 5, 3 and lookup 4 the
                        // index is 2.
                        result = index;
                    }
                }
            }
            index++;
        }

        // An exact search that gets here found nothing, because every exact match returns inside
        // the loop.
        if (!approximate || result == -1)
        {
            return ParseError.NotAvailable;
        }
        return (double)result;
    }

    /// <summary>
    /// Searches backwards from the last row for a row with a first value and narrows the end of the range to it
    /// </summary>
    internal static int FindLastValidRow(object[][] rows, int low, int high)
    {
        // The scan walks down from high to the last row with a first value, then halves high while
        // the middle stays above that row. For low 0, high 15 and a value at row 3, high becomes 6
        // and 6 is returned; -1 means no row has a value.
        int index = high;
        while (index >= low)
        {
            if (rows[index] != null && rows[index][0] != null)
            {
                while (low <= high)
                {
                    int middle = (low + high) / 2;
                    if (middle <= index)
                    {
                        return high;
                    }
                    high = middle - 1;
                }
            }
            index--;
        }
        return -1;
    }

    /// <summary>
    /// Returns the index of the first row between start and end that has a first value, or -1
    /// </summary>
    internal static int FindFirstValidRow(object[][] rows, int start, int end)
    {
        // Both bounds are inclusive, and a null row counts the same as a row with a null first
        // value.
        for (int index = start; index <= end; index++)
        {
            if (rows[index] != null && rows[index][0] != null)
            {
                return index;
            }
        }
        return -1;
    }
}
