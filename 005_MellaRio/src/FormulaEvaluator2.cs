/*
 * Looks up a value in the first column of a table operand and returns the entry a given number of
 * columns to the right in the matched row. EvaluateOperand checks the three or four child nodes
 * and derives a zero-based column and a match flag. It then reads the table either as an in-memory
 * jagged array or as a worksheet range. In both cases the row comes from the FindInTable
 * overloads. A dispatcher routes numbers and dates to a linear numeric scan, and text to either a
 * linear scan with wildcards or a binary search. Every search writes resolved cell values back
 * into the array it was given, so later probes reuse them.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator2
{
    /// <summary>
    /// Children are the lookup value, the table, a one-based column number and an optional flag. A
    /// wrong child count throws, while ErrorValue results are returned rather than thrown.
    /// </summary>
    internal static object EvaluateOperand(FormulaEvaluator4 evaluator, RecordNode node, Cell4 cell)
    {
        if (node.Children == null || (node.Children.Count != 4 && node.Children.Count != 3))
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 11) + cell.uay().agqk().loo() + RecordTableEnumerator.b("", 11) + cell.FormatPosition());
        }

        // An empty lookup value counts as the number zero, matching what the FindInTable
        // dispatcher does.
        object lookupValue = evaluator.xgw((RecordNode)node.Children[0], cell);
        if (lookupValue == null)
            lookupValue = 0d;
        else if (lookupValue is ErrorValue)
            return lookupValue;

        object columnValue = ValueConverter.amjs(evaluator.xgw((RecordNode)node.Children[2], cell), evaluator.Context.afok().zqz());
        if (columnValue is ErrorValue) return columnValue;
        if (!(columnValue is double)) return ErrorValue.Value;
        // Converts to zero-based: a column argument of 2 gives 1. An argument of 0, a negative
        // number or 0.5 gives -1 or less and fails on the next line.
        int column = (int)ValueConverter3.ToDouble(columnValue) - 1;
        if (column < 0) return ErrorValue.Value;

        // True selects the search for the nearest entry not greater than the lookup value. It
        // stays true when the fourth argument is absent or has a type not handled below.
        bool lookInFormulas = true;
        if (node.Children.Count == 4)
        {
            object rangeLookup = evaluator.xgw((RecordNode)node.Children[3], cell);
            if (rangeLookup != null)
            {
                if (rangeLookup is ErrorValue) return rangeLookup;

                TypeCode TCcomVal = System.Type.GetTypeCode(rangeLookup.GetType());
                if (TCcomVal == TypeCode.Boolean)
                {
                    lookInFormulas = (bool)rangeLookup;
                }
                else
                {
                    switch (TCcomVal)
                    {
                        case TypeCode.Double:
                            if ((double)rangeLookup == 0d) lookInFormulas = false;
                            break;
                        case TypeCode.DateTime:
                            // A date turns the flag off only when its serial number from
                            // DateConverter is zero.
                            if (DateConverter.avgo((System.DateTime)rangeLookup, evaluator.Context.afok().zqz()) == 0d) lookInFormulas = false;
                            break;
                        case TypeCode.String:
                            return ErrorValue.Value;
                    }
                }
            }
            else
            {
                // When the fourth argument yields no value, the node's own data decides: only a
                // first byte of 22 keeps the flag true, and a node without data selects exact
                // matching.
                RecordNode argument = (RecordNode)node.Children[3];
                lookInFormulas = argument.Data != null && argument.Data[0] == 22;
            }
        }

        object tableValue = evaluator.xgw((RecordNode)node.Children[1], cell);
        if (tableValue is ErrorValue) return tableValue;

        object[][] tableArray = tableValue as object[][];
        if (tableArray != null)
        {
            // FindInTable gives a double row index on success, or an ErrorValue that is passed
            // straight through.
            object rowValue = FindInTable(evaluator, lookupValue, tableArray, lookInFormulas);
            if (!(rowValue is double)) return rowValue;
            int row = (int)ValueConverter3.ToDouble(rowValue);
            // Rows may have different lengths, so a column past this row's end becomes a reference
            // error instead of an index exception.
            if (column < tableArray[row].Length) return tableArray[row][column];
            return ErrorValue.Ref;
        }

        RangeReference range = tableValue as RangeReference;
        if (range == null) return ErrorValue.Ref;

        Worksheet2 sheet = evaluator.Context.afos().tdj(range.bbga);
        int firstRow = range.bbgc.aeeq;
        int firstColumn = range.bbgc.aees;
        int lastRow = range.bbgc.aeer;
        int maxRow = evaluator.xgu(range.bbga);
        // A result of -1 collapses the range to its last row only.
        if (maxRow == -1)
        {
            firstRow = lastRow;
        }
        else if (lastRow > maxRow)
        {
            // For a whole column with the flag set, the limit is rounded up to one less than a
            // power of two. For example, maxRow 100 gives log2(101) ≈ 6.66, ceiling 7, 2^7 = 128,
            // so rows 0 to 127 are searched.
            if (firstRow == 0 && lastRow == 1048575 && lookInFormulas)
            {
                double power = Math.Pow(2d, Math.Ceiling(Math.Log((double)maxRow + 1d, 2d)));
                maxRow = (int)power - 1;
            }
            lastRow = maxRow;
            // Keeps the range at least one row long when it starts past the limit.
            if (firstRow > lastRow) lastRow = firstRow;
        }

        // Only the first column of the range is fetched for searching; the result column is read
        // from the sheet afterwards.
        SheetState state = evaluator.xgu(sheet.lqs(), firstRow, firstColumn, lastRow, firstColumn, true, true, false);
        object[][] columnValues = state.Tag as object[][];
        if (columnValues == null) return ErrorValue.NA;

        object found = FindInTable(evaluator, lookupValue, columnValues, lookInFormulas);
        if (!(found is double)) return found;

        // The found index is relative to firstRow, so it is shifted back to sheet rows, and the
        // column offset is applied from firstColumn.
        Cell4 resultCell = sheet.loi().agqt((int)ValueConverter3.ToDouble(found) + firstRow, firstColumn + column);
        if (resultCell == null) return null;

        // When the result cell is on a different sheet from the calling cell, each formula cell
        // there whose Category is not 2 is resolved before the result cell.
        if (resultCell.uaz().lpq() != cell.uaz().lpq())
        {
            //   Evaluate the formula cells of the other sheet first
            RecordList3 rows = resultCell.uaz().loi().agqj();
            for (int x = 0; x < rows.Count; x++)
            {
                CellRow cellRow = rows.wdg(x);
                for (int y = 0; y < cellRow.akdf(); y++)
                {
                    Cell4 other = cellRow.akdj(y);
                    if (other.GetTypeTag() == CellKind5.Formula && other.Category() != 2)
                        evaluator.ResolveCellValue(other);
                }
            }
        }
        return evaluator.ResolveCellValue(resultCell);
    }

    /// <summary>
    /// Errors pass through, dates become serial numbers and are compared as numbers, and any other
    /// non-string value is matched by its ToString text.
    /// </summary>
    private static object FindInTable(FormulaEvaluator4 find, object compareValue, object[][] tableArray, bool lookInFormulas)
    {
        if (compareValue == null) compareValue = 0d;
        if (compareValue is ErrorValue) return compareValue;

        switch (System.Type.GetTypeCode(compareValue.GetType()))
        {
            case TypeCode.Double:
                return FindInTable(find, (double)compareValue, tableArray, lookInFormulas);
            case TypeCode.DateTime:
                return FindInTable(find, DateConverter.avgo((System.DateTime)compareValue, find.Context.afok().zqz()), tableArray, lookInFormulas);
            case TypeCode.String:
                if (lookInFormulas) return FindInTable(find, (string)compareValue, 0, tableArray.Length - 1, tableArray);
                return FindInTable(find, (string)compareValue, tableArray);
            default:
                if (lookInFormulas) return FindInTable(find, compareValue.ToString(), 0, tableArray.Length - 1, tableArray);
                return FindInTable(find, compareValue.ToString(), tableArray);
        }
    }

    /// <summary>
    /// Case-insensitive linear scan that returns the first matching row, or ErrorValue.NA. Whether
    /// wildcard comparison is used is decided once, by the presence of ? or * in the lookup text.
    /// </summary>
    private static object FindInTable(FormulaEvaluator4 find, string compareString, object[][] tableArray)
    {
        string pattern = compareString;
        bool hasWildcards = pattern.IndexOfAny(new char[] { '?', '*' }) != -1;

        for (int x = 0; x < tableArray.Length; x++)
        {
            if (tableArray[x] == null) continue;

            object compValue = tableArray[x][0];
            if (compValue is Cell4)
            {
                compValue = find.ResolveCellValue((Cell4)compValue);
                // Stores the resolved value in place so that a repeated lookup over this array
                // skips resolution.
                tableArray[x][0] = compValue;
            }
            if (compValue == null) continue;

            string text = compValue.ToString();
            if (hasWildcards)
            {
                if (TextUtilities2.CompareWildcardPatterns(pattern, text, true) == 0) return (double)x;
            }
            else if (string.Compare(pattern, text, true) == 0)
            {
                return (double)x;
            }
        }
        return ErrorValue.NA;
    }

    /// <summary>
    /// Binary search on upper-cased text that returns the last row of an equal run or, failing
    /// that, the last candidate below the lookup. For example, in APPLE, BANANA, CHERRY a lookup of
    /// BLUEBERRY takes BANANA as candidate 1, then CHERRY moves the end to 1, and the search
    /// returns 1.
    /// </summary>
    private static object FindInTable(FormulaEvaluator4 find, string compareString, int beginRow, int endRow, object[][] tableArray)
    {
        int result = -1;
        string compare = compareString.ToUpper();

        while (beginRow <= endRow)
        {
            int half = (beginRow + endRow) / 2;
            object compValue = null;
            if (tableArray[half] != null && tableArray[half][0] != null)
            {
                compValue = tableArray[half][0];
                if (compValue is Cell4)
                {
                    compValue = find.ResolveCellValue((Cell4)compValue);
                    tableArray[half][0] = compValue;
                }
            }

            // An empty midpoint gives no ordering, so the upper half is searched first and then
            // the lower half. A candidate already recorded in result is returned when the lower
            // search fails.
            if (compValue == null)
            {
                object upper = FindInTable(find, compareString, half + 1, endRow, tableArray);
                if (!(upper is ErrorValue)) return upper;
                object lower = FindInTable(find, compareString, beginRow, half - 1, tableArray);
                if (!(lower is ErrorValue) || result == -1) return lower;
                return (double)result;
            }

            // numbers sort before text; text is compared case insensitive
            int order = compValue is double ? 1 : compare.CompareTo(compValue.ToString().ToUpper());
            // On a match, the search walks forward past empties while the text stays equal and
            // returns the last row of that run.
            if (order == 0)
            {
                result = half;
                for (int next = half + 1; next <= endRow; next++)
                {
                    object nextValue = null;
                    if (tableArray[next] != null && tableArray[next][0] != null)
                    {
                        nextValue = tableArray[next][0];
                        if (nextValue is Cell4)
                        {
                            nextValue = find.ResolveCellValue((Cell4)nextValue);
                            tableArray[next][0] = nextValue;
                        }
                    }
                    if (nextValue == null) continue;
                    if (nextValue.ToString().ToUpper() != compare) return (double)result;
                    result = next;
                }
                return (double)result;
            }

            if (order > 0)
            {
                // The midpoint is below the lookup (a number always is), so it becomes the
                // candidate and the search moves right.
                result = half;
                beginRow = half + 1;
            }
            else
            {
                endRow = half - 1;
            }
        }

        if (result == -1) return ErrorValue.NA;
        return (double)result;
    }

    /// <summary>
    /// Linear numeric scan. A difference below double.Epsilon in effect admits only exact equality.
    /// Without the flag, it returns the first equal row or ErrorValue.NA. With the flag, it returns
    /// the last row of the first equal run, otherwise the last row holding a smaller number.
    /// </summary>
    private static object FindInTable(FormulaEvaluator4 find, double compareDouble, object[][] tableArray, bool lookInFormulas)
    {
        int rowFound = -1;

        for (int rown = 0; rown < tableArray.Length; rown++)
        {
            if (tableArray[rown] == null) continue;

            //   Convert any formula cells in the table array
            object compValue = tableArray[rown][0];
            if (compValue is Cell4)
            {
                compValue = find.ResolveCellValue((Cell4)compValue);
                tableArray[rown][0] = compValue;
            }
            // Text and empty entries are skipped; they neither match nor end an equal run.
            if (!(compValue is double)) continue;

            double value = (double)compValue;
            if (Math.Abs(compareDouble - value) < double.Epsilon)
            {
                if (!lookInFormulas) return (double)rown;

                rowFound = rown;
                for (rown++; rown < tableArray.Length; rown++)
                {
                    if (tableArray[rown] == null) continue;

                    compValue = tableArray[rown][0];
                    if (compValue is Cell4)
                    {
                        compValue = find.ResolveCellValue((Cell4)compValue);
                        tableArray[rown][0] = compValue;
                    }
                    if (!(compValue is double)) continue;

                    if (!(Math.Abs(compareDouble - (double)compValue) < double.Epsilon)) return (double)rowFound;
                    rowFound = rown;
                }
                break;
            }

            // The scan does not stop at the first larger value. With unsorted 1, 9, 2 and lookup
            // 5, row 2 is returned. With 1, 3, 5 and lookup 4, it returns row 1.
            if (lookInFormulas && compareDouble > value) rowFound = rown;
        }

        if (!lookInFormulas || rowFound == -1) return ErrorValue.NA;
        return (double)rowFound;
    }

    /// <summary>
    /// Finds the last populated row at or before lastRow, then halves lastRow while the midpoint
    /// lies past that row, returning a bound still at or above it, or -1 when none exists. For
    /// example, first 0, last 15 and a populated row 5: midpoint 7 exceeds 5, giving 6, then
    /// midpoint 3 returns 6.
    /// </summary>
    internal static int FindLastPopulatedRow(object[][] tableArray, int firstRow, int lastRow)
    {
        for (int row = lastRow; row >= firstRow; row--)
        {
            if (tableArray[row] == null || tableArray[row][0] == null) continue;

            while (firstRow <= lastRow)
            {
                int half = (firstRow + lastRow) / 2;
                if (half <= row) return lastRow;
                lastRow = half - 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the first row whose first entry is non-null, or -1 when no row in the range has one.
    /// </summary>
    internal static int FindFirstPopulatedRow(object[][] tableArray, int firstRow, int lastRow)
    {
        for (int row = firstRow; row <= lastRow; row++)
        {
            if (tableArray[row] != null && tableArray[row][0] != null) return row;
        }
        return -1;
    }
}
