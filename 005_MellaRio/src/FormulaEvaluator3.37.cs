/*
 * Evaluates a four- or three-argument vertical lookup: EvaluateOperand checks the arguments and
 * reads the lookup value, the 1-based column number and the optional match-mode flag, then
 * searches the first column of the table argument. FindRow picks a numeric or text search from the
 * type of the lookup value, and each search returns the matching row index boxed as a double, or
 * an ErrorValue. The searches write evaluated values back over any Cell3 entries in the first
 * column of the rows array, so later probes of the same row skip re-evaluation. FindLastIndex and
 * FindFirstNonEmpty are helpers over the same jagged-array layout.
 */
using System;
using MellaRio.Base;
using MellaRio.Base.Drawing;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.IO;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.HtmlConverter;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Interface;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Slicer;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Argument order is lookup value, table, column number, then an optional match flag. The table
    /// may evaluate to an in-memory array, where the column is read from the matched row, or to a
    /// RangeReference, where the matched cell is fetched from the worksheet.
    /// </summary>
    internal static object EvaluateOperand(EvaluationContext context, ByteWriter3 operand, Cell3 cell)
    {
        // Any other argument count, or none at all, is rejected before anything is evaluated; the
        // message carries the sheet name and cell name of the calling cell.
        if (operand.qqs() == null || (operand.qqs().Count != 4 && operand.qqs().Count != 3))
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 18) + cell.tpj().afoo().GetSheetName() + RecordTableEnumerator.b("", 18) + cell.GetCellName());
        }

        object lookupValue = context.zuw((ByteWriter3)operand.qqs()[0], cell);
        if (lookupValue == null)
        {
            // An empty lookup value is searched for as the number zero.
            lookupValue = 0d;
        }
        else if (lookupValue is ErrorValue)
        {
            return lookupValue;
        }

        object columnValue = CellValueHelper.ParseCurrencyOrDate(context.zuw((ByteWriter3)operand.qqs()[2], cell), context.zup.aemp().yuc());
        if (columnValue is ErrorValue)
        {
            return columnValue;
        }
        if (!(columnValue is double))
        {
            return ErrorValue.Value;
        }
        // The cast truncates toward zero, so a column number of 2.7 gives index 1 (the second
        // column), and anything below 1 gives a negative index and a value error.
        int columnIndex = (int)NumberConverter.jtu(columnValue) - 1;
        if (columnIndex < 0)
        {
            return ErrorValue.Value;
        }

        // Approximate matching is the default and stays on when the fourth argument is absent or
        // is a non-zero number.
        bool approximate = true;
        if (operand.qqs().Count == 4)
        {
            object rangeLookup = context.zuw((ByteWriter3)operand.qqs()[3], cell);
            if (rangeLookup == null)
            {
                ByteWriter3 rangeLookupOperand = (ByteWriter3)operand.qqs()[3];
                // When the flag argument evaluates to null, the raw bytes of that operand decide:
                // approximate stays on only when its first byte is 22, otherwise an exact match is
                // used.
                approximate = rangeLookupOperand.qqq() != null && rangeLookupOperand.qqq()[0] == 22;
            }
            else
            {
                if (rangeLookup is ErrorValue)
                {
                    return rangeLookup;
                }
                switch (Type.GetTypeCode(rangeLookup.GetType()))
                {
                    case TypeCode.Boolean:
                        approximate = (bool)rangeLookup;
                        break;
                    case TypeCode.Double:
                        // Only an exact zero turns approximate matching off; 0.5 or -1 keep it on.
                        if ((double)rangeLookup == 0d)
                        {
                            approximate = false;
                        }
                        break;
                    case TypeCode.DateTime:
                        // A date flag is converted to a number with the same workbook setting used
                        // for the other date conversions and is treated like a number.
                        if (DateConverter3.atxt((DateTime)rangeLookup, context.zup.aemp().yuc()) == 0d)
                        {
                            approximate = false;
                        }
                        break;
                    case TypeCode.String:
                        // Text as a match flag is a value error; types not listed in the switch
                        // leave approximate matching on.
                        return ErrorValue.Value;
                }
            }
        }

        object table = context.zuw((ByteWriter3)operand.qqs()[1], cell);
        object[][] rows = table as object[][];
        if (rows != null)
        {
            object rowValue = FindRow(context, lookupValue, rows, approximate);
            if (!(rowValue is double))
            {
                return rowValue;
            }
            int rowIndex = (int)NumberConverter.jtu(rowValue);
            // Array rows can differ in length, so a column past the end of the matched row gives a
            // reference error rather than an exception.
            if (columnIndex < rows[rowIndex].Length)
            {
                return rows[rowIndex][columnIndex];
            }
            return ErrorValue.Reference;
        }

        RangeReference reference = table as RangeReference;
        if (reference == null)
        {
            return ErrorValue.Reference;
        }

        WorksheetRecord worksheet = context.zup.aemy().sru(reference.azvd);
        int firstRow = reference.azvf.adcy;
        int column = reference.azvf.adda;
        int lastRow = reference.azvf.adcz;
        // Rows from the used last row onward are treated as empty: -1 means the sheet has no used
        // rows and the search shrinks to the single last row of the reference.
        int usedLastRow = context.zuu(reference.azvd);
        if (usedLastRow == -1)
        {
            firstRow = lastRow;
        }
        else if (lastRow > usedLastRow)
        {
            // For a reference spanning rows 0 through 65535 with approximate matching, the cut-off
            // is rounded up to one less than a power of two; with a used last row of 99, log2(100)
            // is about 6.64, the ceiling is 7, 2^7 is 128, and the search covers rows 0 to 127.
            if (firstRow == 0 && lastRow == 65535 && approximate)
            {
                double power = Math.Pow(2d, Math.Ceiling(Math.Log((double)usedLastRow + 1d, 2d)));
                usedLastRow = (int)power - 1;
            }
            lastRow = usedLastRow;
            // Keeps the row range non-empty when the reference starts below the used area.
            if (firstRow > lastRow)
            {
                lastRow = firstRow;
            }
        }

        // Only the first column of the reference is fetched for searching; the target column is
        // read from the worksheet after a match is found.
        CellValue5 columnValues = context.zuu(worksheet.GetItemCountValue(), firstRow, column, lastRow, column, true, true);
        object[][] firstColumn = columnValues.aabz as object[][];
        if (firstColumn == null)
        {
            return ErrorValue.NotAvailable;
        }

        object foundRow = FindRow(context, lookupValue, firstColumn, approximate);
        if (!(foundRow is double))
        {
            return foundRow;
        }

        // The match index is relative to the fetched block, so firstRow is added back; the column
        // is offset from the first column of the reference. A missing cell yields null rather than
        // an error.
        Cell3 foundCell = worksheet.GetCellTable().afoi((int)NumberConverter.jtu(foundRow) + firstRow, column + columnIndex);
        if (foundCell != null)
        {
            return context.zuu(foundCell);
        }
        return null;
    }

    /// <summary>
    /// A null lookup value becomes zero. Values that are neither number, date nor string, such as
    /// booleans, are searched by their ToString text.
    /// </summary>
    private static object FindRow(EvaluationContext context, object value, object[][] rows, bool approximate)
    {
        if (value == null)
        {
            value = 0d;
        }
        if (value is ErrorValue)
        {
            return value;
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Double:
                return FindNumber(context, (double)value, rows, approximate);
            case TypeCode.DateTime:
                // Dates are searched as the number DateConverter3.atxt returns, so they match
                // numeric entries in the table.
                return FindNumber(context, DateConverter3.atxt((DateTime)value, context.zup.aemp().yuc()), rows, approximate);
            case TypeCode.String:
                if (approximate)
                {
                    return FindTextSorted(context, (string)value, 0, rows.Length - 1, rows);
                }
                return FindExactText(context, (string)value, rows);
            default:
                if (approximate)
                {
                    return FindTextSorted(context, value.ToString(), 0, rows.Length - 1, rows);
                }
                return FindExactText(context, value.ToString(), rows);
        }
    }

    /// <summary>
    /// Linear scan returning the first row whose first entry equals the text, ignoring case; null
    /// rows and empty entries never match.
    /// </summary>
    private static object FindExactText(EvaluationContext context, string text, object[][] rows)
    {
        for (int index = 0; index < rows.Length; index++)
        {
            if (rows[index] == null)
            {
                continue;
            }
            object item = rows[index][0];
            if (item is Cell3)
            {
                item = context.zuu((Cell3)item);
                rows[index][0] = item;
            }
            if (item != null && string.Compare(text, item.ToString(), true) == 0)
            {
                return (double)index;
            }
        }
        return ErrorValue.NotAvailable;
    }

    /// <summary>
    /// Binary search over [low, high] for the last row whose first entry is not greater than the
    /// text, compared in upper case. It assumes the first column is sorted ascending and returns
    /// #N/A when every probed entry is greater.
    /// </summary>
    private static object FindTextSorted(EvaluationContext context, string text, int low, int high, object[][] rows)
    {
        int found = -1;
        string upperText = text.ToUpper();
        while (low <= high)
        {
            int middle = (low + high) / 2;
            object item = null;
            if (rows[middle] != null && rows[middle][0] != null)
            {
                item = rows[middle][0];
                if (item is Cell3)
                {
                    item = context.zuu((Cell3)item);
                    rows[middle][0] = item;
                }
            }

            // An empty probe gives no direction, so the upper half is searched first and then the
            // lower half; a lower-half error is returned unless an earlier probe already recorded
            // a candidate in found.
            if (item == null)
            {
                object upperResult = FindTextSorted(context, text, middle + 1, high, rows);
                if (!(upperResult is ErrorValue))
                {
                    return upperResult;
                }
                object lowerResult = FindTextSorted(context, text, low, middle - 1, rows);
                if (!(lowerResult is ErrorValue) || found == -1)
                {
                    return lowerResult;
                }
                return (double)found;
            }

            // A number in the column counts as less than any text, so the search moves right past
            // it.
            int comparison = item is double ? 1 : upperText.CompareTo(item.ToString().ToUpper());
            if (comparison == 0)
            {
                found = middle;
                // With duplicates, walks forward past empty entries to return the last equal row;
                // for keys A, B, B, C and text B, it returns index 2.
                for (int next = middle + 1; next <= high; next++)
                {
                    object nextItem = null;
                    if (rows[next] != null && rows[next][0] != null)
                    {
                        nextItem = rows[next][0];
                        if (nextItem is Cell3)
                        {
                            nextItem = context.zuu((Cell3)nextItem);
                            rows[next][0] = nextItem;
                        }
                    }
                    if (nextItem != null)
                    {
                        if (nextItem.ToString().ToUpper() != upperText)
                        {
                            return (double)found;
                        }
                        found = next;
                    }
                }
                return (double)found;
            }

            // The probe is less than the text, so it becomes the best candidate so far and the
            // search continues to the right.
            if (comparison > 0)
            {
                found = middle;
                low = middle + 1;
            }
            else
            {
                high = middle - 1;
            }
        }

        if (found == -1)
        {
            return ErrorValue.NotAvailable;
        }
        return (double)found;
    }

    /// <summary>
    /// Numeric counterpart of FindTextSorted, returning the last row whose first entry is not
    /// greater than the value; any non-number probe, including text, triggers a split into both
    /// halves.
    /// </summary>
    private static object FindNumberSorted(EvaluationContext context, double value, int low, int high, object[][] rows)
    {
        int found = -1;
        while (low <= high)
        {
            int middle = (low + high) / 2;
            object item = null;
            if (rows[middle] != null && rows[middle][0] != null)
            {
                item = rows[middle][0];
                if (item is Cell3)
                {
                    item = context.zuu((Cell3)item);
                    rows[middle][0] = item;
                }
            }

            if (!(item is double))
            {
                // The upper half is first trimmed by FindLastIndex, and skipped when it holds no
                // non-empty entry.
                int last = FindLastIndex(rows, middle + 1, high);
                if (last != -1)
                {
                    object upperResult = FindNumberSorted(context, value, middle + 1, last, rows);
                    if (!(upperResult is ErrorValue))
                    {
                        return upperResult;
                    }
                }
                last = FindLastIndex(rows, low, middle - 1);
                if (last != -1)
                {
                    object lowerResult = FindNumberSorted(context, value, low, last, rows);
                    if (!(lowerResult is ErrorValue))
                    {
                        return lowerResult;
                    }
                }
                if (found == -1)
                {
                    return ErrorValue.NotAvailable;
                }
                return (double)found;
            }

            double number = (double)item;
            // Values whose difference is below double.Epsilon count as equal.
            if (Math.Abs(value - number) < double.Epsilon)
            {
                found = middle;
                // Skips entries that are not numbers while extending a run of equal values, so the
                // last equal row is returned.
                for (int next = middle + 1; next <= high; next++)
                {
                    object nextItem = null;
                    if (rows[next] != null && rows[next][0] != null)
                    {
                        nextItem = rows[next][0];
                        if (nextItem is Cell3)
                        {
                            nextItem = context.zuu((Cell3)nextItem);
                            rows[next][0] = nextItem;
                        }
                    }
                    if (nextItem is double)
                    {
                        if (!(Math.Abs(value - (double)nextItem) < double.Epsilon))
                        {
                            return (double)found;
                        }
                        found = next;
                    }
                }
                return (double)found;
            }

            if (value > number)
            {
                found = middle;
                low = middle + 1;
            }
            else
            {
                high = middle - 1;
            }
        }

        if (found == -1)
        {
            return ErrorValue.NotAvailable;
        }
        return (double)found;
    }

    private static object FindNumber(EvaluationContext context, double value, object[][] rows, bool approximate)
    {
        if (approximate)
        {
            return FindNumberSorted(context, value, 0, rows.Length - 1, rows);
        }
        // Exact mode scans every row in order and returns the first equal number; text entries
        // never match a number.
        for (int index = 0; index < rows.Length; index++)
        {
            if (rows[index] == null)
            {
                continue;
            }
            object item = rows[index][0];
            if (item is Cell3)
            {
                item = context.zuu((Cell3)item);
                rows[index][0] = item;
            }
            if (item is double && Math.Abs(value - (double)item) < double.Epsilon)
            {
                return (double)index;
            }
        }
        return ErrorValue.NotAvailable;
    }

    /// <summary>
    /// Returns -1 when no row in [start, end] has a first entry. Otherwise it keeps halving end
    /// until the midpoint no longer lies past the last non-empty row, then returns end. For start
    /// 0, end 9 and the last non-empty row at index 2, the midpoint 4 lowers end to 3, the next
    /// midpoint is 1, and 3 is returned.
    /// </summary>
    internal static int FindLastIndex(object[][] rows, int start, int end)
    {
        int index = end;
        while (index >= start)
        {
            if (rows[index] != null && rows[index][0] != null)
            {
                while (start <= end)
                {
                    int middle = (start + end) / 2;
                    if (middle > index)
                    {
                        end = middle - 1;
                        continue;
                    }
                    return end;
                }
            }
            index--;
        }
        return -1;
    }

    /// <summary>
    /// Returns the first index in [start, end] whose row and first entry are both non-null, or -1
    /// if there is none.
    /// </summary>
    internal static int FindFirstNonEmpty(object[][] rows, int start, int end)
    {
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
