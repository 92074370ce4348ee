/*
 * Evaluates a cell-range operand of a formula by looking at the function that encloses it.
 * EvaluateFunction first decides between reading one cell and treating the node as a range. It
 * then puts the bounds in order and maps the parent's function name to an id through a lazily
 * built index. That id either returns a reference, computes an aggregate directly from the sheet
 * (sum, count, extreme, all/any truth, row numbers) or falls back to ReadRangeValues. The
 * aggregate helpers share one pattern: each cell goes through ResolveValue, empty cells and null
 * values are skipped, and an ErrorValue met on the way is returned as soon as it is seen.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator2
{
    /// <summary>
    /// Passed as the second argument to every RecordTableEnumerator.Decode call in this class,
    /// including the keys of the function index.
    /// </summary>
    private const int CipherKey = 16;

    /// <summary>
    /// Row and column bounds arrive as given by the reference and may be reversed; spanned and
    /// strict come from the caller. Returns a cell value, an ErrorValue, a RangeReference, a number
    /// or a jagged array, depending on the branch taken.
    /// </summary>
    private object EvaluateFunction(FormulaNode node, WorkbookContext context, CellValue8 cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool spanned, bool strict)
    {
        bool matched = false;
        // A spanned flag from the caller is kept, and otherwise the cell's own span decides; only
        // an unspanned operand is tested with MatchesRecord.
        if (!spanned)
        {
            spanned = cell != null && cell.HasSpan();
        }
        if (!spanned)
        {
            matched = FormulaChecks.MatchesRecord(node, strict);
        }
        // Matched operands resolve to a single cell: while IsDirty the first corner is read as
        // given, otherwise ClipRange picks the position and a null result becomes #VALUE.
        if (matched)
        {
            if (IsDirty)
            {
                return ReadCellValue(node, context, cell, firstRow, firstColumn);
            }
            int[] clipped = FormulaChecks.ClipRange(cell, firstRow, firstColumn, lastRow, lastColumn);
            if (clipped == null)
            {
                return ErrorValue.ValueError;
            }
            return ReadCellValue(node, context, cell, clipped[0], clipped[1]);
        }

        // Kept before the swap below so that case 19 can build its reference from the bounds as
        // written rather than the ordered ones.
        int originalLastRow = lastRow;
        int originalLastColumn = lastColumn;
        // Runs before the bounds are ordered, so PrepareRange sees them in their original order,
        // with columns passed ahead of rows.
        if (CurrentRecord == 0)
        {
            context.Workbook().Calculator.PrepareRange(cell, context, firstColumn, firstRow, lastColumn, lastRow);
        }
        // Ordering the bounds lets every loop below run from first to last; for example rows 9..3
        // become 3..9.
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

        // With no parent, no function name or a name missing from the index, the operand is read
        // as plain values.
        FormulaNode parent = node.Parent();
        if (parent == null)
        {
            return ReadRangeValues(node, context, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
        string functionName = parent.FunctionName();
        if (functionName == null)
        {
            return ReadRangeValues(node, context, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
        // The index is built once on first use and stored in the shared LookupTables2 field, so
        // later evaluations reuse it.
        if (LookupTables2.FunctionIndex == null)
        {
            LookupTables2.FunctionIndex = BuildFunctionIndex();
        }
        int functionId;
        if (!LookupTables2.FunctionIndex.TryGetValue(functionName, out functionId))
        {
            return ReadRangeValues(node, context, cell, firstRow, lastRow, firstColumn, lastColumn);
        }

        RangeReference range;
        switch (functionId)
        {
            case 0:
            case 1:
                return SumRangeCells(parent, context, firstRow, lastRow, firstColumn, lastColumn);
            case 2:
                // The result is the 1-based number of the first column; for example column index 2
                // gives 3.0.
                return (double)(firstColumn + 1);
            case 3:
                // The result is the column count; for example columns 2..4 give 3.0.
                return (double)(lastColumn - firstColumn + 1);
            case 4:
            case 7:
                return ErrorValue.ValueError;
            case 5:
            case 6:
                return CountRangeCells(parent, context, firstRow, lastRow, firstColumn, lastColumn);
            case 8:
                return ResolveNestedRange(node, parent, context, cell, firstRow, lastRow, firstColumn, lastColumn, spanned);
            case 9:
            case 10:
                return FindRangeExtreme(parent, context, firstRow, lastRow, firstColumn, lastColumn);
            case 11:
            case 12:
                return FindRangeExtremeWithDates(parent, context, firstRow, lastRow, firstColumn, lastColumn);
            case 13:
                return AllRangeTrue(context, firstRow, lastRow, firstColumn, lastColumn);
            case 14:
                return AnyRangeTrue(context, firstRow, lastRow, firstColumn, lastColumn);
            case 15:
                // Here a reference is returned only when this node is the parent's first argument;
                // in any other position its values are read.
                if (!ReferenceEquals(parent.Arguments()[0], node))
                {
                    return ReadRangeValues(node, context, cell, firstRow, lastRow, firstColumn, lastColumn);
                }
                return CreateRange(context, firstRow, lastRow, firstColumn, lastColumn);
            case 16:
            case 17:
            case 18:
                if (!ReferenceEquals(parent.Arguments()[1], node))
                {
                    return ReadRangeValues(node, context, cell, firstRow, lastRow, firstColumn, lastColumn);
                }
                return CreateRange(context, firstRow, lastRow, firstColumn, lastColumn);
            case 19:
                // The Count check guards the third-argument lookup; the reference uses the
                // unswapped last bounds, so first row 9 with last row 3 gives 3..3.
                if (parent.Arguments().Count <= 2 || !ReferenceEquals(parent.Arguments()[2], node))
                {
                    return ReadRangeValues(node, context, cell, firstRow, lastRow, firstColumn, lastColumn);
                }
                return CreateRange(context, firstRow, originalLastRow, firstColumn, originalLastColumn);
            case 20:
                range = CreateRange(context, firstRow, lastRow, firstColumn, lastColumn);
                // Mutates the local copy returned by CreateRange, attaching the current sheet as
                // its scope before returning it.
                range.Scope = Context.Sheets().Current();
                return range;
            case 21:
            case 22:
            case 23:
                // Unlike cases 16–18, the second argument is read as values, and every other
                // position becomes a reference whose last row is capped at the sheet's LastRow(0).
                if (ReferenceEquals(parent.Arguments()[1], node))
                {
                    return ReadRangeValues(node, context, cell, firstRow, lastRow, firstColumn, lastColumn);
                }
                lastRow = Math.Min(lastRow, context.Sheet().LastRow(0));
                return CreateRange(context, firstRow, lastRow, firstColumn, lastColumn);
            case 24:
            case 25:
            case 26:
            case 27:
                lastRow = Math.Min(lastRow, context.Sheet().LastRow(0));
                return CreateRange(context, firstRow, lastRow, firstColumn, lastColumn);
            case 28:
                return BuildRowNumbers(cell, firstRow, lastRow);
            case 29:
                // The result is the row count; for example rows 4..6 give 3.0.
                return (double)(lastRow - firstRow + 1);
            case 30:
                if (ReferenceEquals(parent.Arguments()[0], node))
                {
                    return ReadRangeValues(node, context, cell, firstRow, lastRow, firstColumn, lastColumn);
                }
                return CreateRange(context, firstRow, lastRow, firstColumn, lastColumn);
            case 31:
            case 32:
            case 33:
            case 34:
            case 35:
            case 36:
                return BuildRowMatrix(node, context, cell, firstRow, lastRow, firstColumn, lastColumn);
            case 37:
                return BuildDoubleMatrix(node, context, cell, firstRow, lastRow, firstColumn, lastColumn);
            case 38:
                return BuildValueMatrix(node, context, cell, firstRow, lastRow, firstColumn, lastColumn, false, false);
            case 39:
                // Caps the last row at the sheet's LastRow(0) before reading, so rows past it are
                // not read.
                if (lastRow > context.Sheet().LastRow(0))
                {
                    lastRow = (ushort)context.Sheet().LastRow(0);
                }
                return ReadRangeValues(node, context, cell, firstRow, lastRow, firstColumn, lastColumn);
            case 40:
            case 41:
            case 42:
                return CreateRange(context, firstRow, lastRow, firstColumn, lastColumn);
            case 43:
                if (!ReferenceEquals(parent.Arguments()[1], node))
                {
                    return ReadRangeValues(node, context, cell, firstRow, lastRow, firstColumn, lastColumn);
                }
                range = CreateRange(context, firstRow, lastRow, firstColumn, lastColumn);
                // The returned reference also carries the evaluating context as its Owner.
                range.Owner = context;
                return range;
            default:
                return ReadRangeValues(node, context, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
    }

    /// <summary>
    /// Builds a RangeReference with the given area on the context's sheet; no ordering or clamping
    /// happens here.
    /// </summary>
    private static RangeReference CreateRange(WorkbookContext context, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        RangeReference range = default(RangeReference);
        range.Area.FirstRow = firstRow;
        range.Area.LastRow = lastRow;
        range.Area.FirstColumn = firstColumn;
        range.Area.LastColumn = lastColumn;
        range.Sheet = context.SheetReference();
        return range;
    }

    /// <summary>
    /// Sums Double values and DateTime values (the latter as serial numbers in the workbook's date
    /// system) over the range; text, booleans and other types are ignored.
    /// </summary>
    private object SumRangeCells(FormulaNode parent, WorkbookContext context, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        double total = 0d;
        int found = 0;
        bool empty = true;
        CellBlockCollection blocks = context.Sheet().Blocks();
        // Starts from the first stored block at or after firstRow; -1 means none is in range and
        // the total stays 0.
        int index = blocks.FindFirstAtOrAfter(firstRow, lastRow);
        if (index != -1)
        {
            for (; index < blocks.Count; index++)
            {
                CellInfo4 block = blocks.FetchBlock(index);
                // Stops at the first block past lastRow, which assumes blocks are ordered by row
                // index.
                if (block.RowIndex > lastRow)
                {
                    break;
                }
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    CellValue8 item = block.GetCell(column);
                    if (item == null)
                    {
                        continue;
                    }
                    object value = ResolveValue(item);
                    if (value == null)
                    {
                        continue;
                    }
                    // The first error value met ends the sum and is returned in place of a total.
                    if (value is ErrorValue)
                    {
                        return value;
                    }
                    switch (Type.GetTypeCode(value.GetType()))
                    {
                        case TypeCode.Double:
                            total += (double)value;
                            // Only for the function whose name matches this decoded string are
                            // numeric cells counted and the range marked non-empty.
                            if (parent.FunctionName() == RecordTableEnumerator.Decode("", CipherKey))
                            {
                                found++;
                                empty = false;
                            }
                            break;
                        case TypeCode.DateTime:
                            total += DateConverter.ToSerialNumber((DateTime)value, Context.Settings().DateSystem());
                            if (parent.FunctionName() == RecordTableEnumerator.Decode("", CipherKey))
                            {
                                found++;
                                empty = false;
                            }
                            break;
                    }
                }
            }
        }
        // For that function a range with no numeric cells yields null instead of 0, and blockCount
        // is set to the number of numeric cells minus one.
        if (parent.FunctionName() == RecordTableEnumerator.Decode("", CipherKey))
        {
            if (empty)
            {
                return null;
            }
            blockCount = found - 1;
        }
        return total;
    }

    /// <summary>
    /// Counts cells with a non-null resolved value; for the function whose name matches the decoded
    /// string only Double values count, so cells 5, "a" and true give 1 there and 3 otherwise.
    /// </summary>
    private object CountRangeCells(FormulaNode parent, WorkbookContext context, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        double count = 0d;
        // Caps the row loop at the sheet's last data row so rows beyond the data are not visited.
        if (lastRow > context.Sheet().LastDataRow())
        {
            lastRow = (ushort)context.Sheet().LastDataRow();
        }
        for (int row = firstRow; row <= lastRow; row++)
        {
            CellInfo4 block = context.Sheet().Blocks().EnsureBlock(row);
            // A row with no block has no cells and is skipped.
            if (block == null)
            {
                continue;
            }
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                CellValue8 item = block.GetCell(column);
                if (item == null)
                {
                    continue;
                }
                object value = ResolveValue(item);
                if (value == null)
                {
                    continue;
                }
                if (parent.FunctionName() == RecordTableEnumerator.Decode("", CipherKey))
                {
                    if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
                    {
                        count++;
                    }
                }
                else
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Called for function id 8; a spanned operand is read as values.
    /// </summary>
    private object ResolveNestedRange(FormulaNode node, FormulaNode parent, WorkbookContext context, CellValue8 cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool spanned)
    {
        if (spanned || (cell != null && cell.HasSpan()))
        {
            return ReadRangeValues(node, context, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
        if (parent.Tokens()[0] != 66)
        {
            return ReadRangeValues(node, context, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
        if (parent.Tokens()[0] != 34)
        {
            return ErrorValue.ValueError;
        }
        FormulaNode outer = parent.Parent();
        if (outer == null)
        {
            return ErrorValue.ValueError;
        }
        string outerName = outer.FunctionName();
        if (outerName == null || !(outerName == RecordTableEnumerator.Decode("", CipherKey)))
        {
            return ErrorValue.ValueError;
        }
        if (ReferenceEquals(outer.Arguments()[1], node))
        {
            return ReadRangeValues(node, context, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
        lastRow = Math.Min(lastRow, context.Sheet().LastRow(0));
        return CreateRange(context, firstRow, lastRow, firstColumn, lastColumn);
    }

    /// <summary>
    /// Finds the maximum for the function whose name matches the decoded string and the minimum
    /// otherwise. Missing cells count as 0, so cells 5 and 8 plus one empty cell give a minimum of
    /// 0.
    /// </summary>
    private object FindRangeExtreme(FormulaNode parent, WorkbookContext context, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        bool empty = true;
        double result = 0d;
        for (int row = firstRow; row <= lastRow; row++)
        {
            // Rows past the sheet's LastRow(0) end the scan; if none remain, empty stays true and
            // null is returned.
            if (row > context.Sheet().LastRow(0))
            {
                break;
            }
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                CellValue8 item = context.Sheet().GetCell((ushort)row, column);
                object value;
                if (item == null)
                {
                    value = 0d;
                }
                else
                {
                    value = ResolveValue(item);
                    // Normalizes each present value through the date system before the error test
                    // and the comparisons below.
                    value = ValueConverter.NormalizeNumber(value, Context.Settings().DateSystem());
                    if (value is ErrorValue)
                    {
                        return value;
                    }
                }
                if (empty)
                {
                    result = (double)value;
                    empty = false;
                }
                else if (parent.FunctionName() == RecordTableEnumerator.Decode("", CipherKey))
                {
                    if ((double)value > result)
                    {
                        result = (double)value;
                    }
                }
                else if ((double)value < result)
                {
                    result = (double)value;
                }
            }
        }
        if (empty)
        {
            return null;
        }
        return result;
    }

    /// <summary>
    /// Unlike FindRangeExtreme, empty cells and non-numeric values are skipped, and dates are
    /// converted to numbers first, so cells 5, "x" and 8 give 8 for the maximum and 5 for the
    /// minimum.
    /// </summary>
    private object FindRangeExtremeWithDates(FormulaNode parent, WorkbookContext context, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        bool empty = true;
        double result = 0d;
        for (int row = firstRow; row <= lastRow; row++)
        {
            if (row > context.Sheet().LastRow(0))
            {
                break;
            }
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                CellValue8 item = context.Sheet().GetCell((ushort)row, column);
                if (item == null)
                {
                    continue;
                }
                object value = ResolveValue(item);
                if (value == null)
                {
                    continue;
                }
                if (value is ErrorValue)
                {
                    return value;
                }
                if (value is DateTime)
                {
                    value = ValueConverter.DateToNumber(value, Context.Settings().DateSystem());
                }
                if (!(value is double))
                {
                    continue;
                }
                double number = (double)value;
                // The first numeric value seeds the result in either branch; later values replace
                // it only when greater (for the name matching the decoded string) or smaller
                // (otherwise).
                if (parent.FunctionName() == RecordTableEnumerator.Decode("", CipherKey))
                {
                    if (empty)
                    {
                        result = number;
                        empty = false;
                    }
                    else if (number > result)
                    {
                        result = number;
                    }
                }
                else if (empty)
                {
                    result = number;
                    empty = false;
                }
                else if (number < result)
                {
                    result = number;
                }
            }
        }
        // Null means the range held no numeric or date value.
        if (empty)
        {
            return null;
        }
        return result;
    }

    /// <summary>
    /// Returns false at the first zero number or false boolean and true if every number and boolean
    /// seen is non-zero or true; text is ignored, and a range with no number or boolean gives null.
    /// </summary>
    private object AllRangeTrue(WorkbookContext context, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        bool empty = true;
        for (int row = firstRow; row <= lastRow; row++)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                CellValue8 item = context.Sheet().GetCell(row, column);
                if (item == null)
                {
                    continue;
                }
                object value = ResolveValue(item);
                if (value == null)
                {
                    continue;
                }
                if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
                {
                    // A magnitude below double.Epsilon is treated as zero, so only an exact 0 (or
                    // negative zero) fails the test.
                    if (Math.Abs((double)value) < double.Epsilon)
                    {
                        return false;
                    }
                    empty = false;
                }
                if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
                {
                    if (!(bool)value)
                    {
                        return false;
                    }
                    empty = false;
                }
            }
        }
        if (empty)
        {
            return null;
        }
        return true;
    }

    /// <summary>
    /// Mirrors AllRangeTrue: returns true at the first non-zero number or true boolean, false if
    /// only zeros and false values were seen, and null when none of either type is present.
    /// </summary>
    private object AnyRangeTrue(WorkbookContext context, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        bool empty = true;
        for (int row = firstRow; row <= lastRow; row++)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                CellValue8 item = context.Sheet().GetCell(row, column);
                if (item == null)
                {
                    continue;
                }
                object value = ResolveValue(item);
                if (value == null)
                {
                    continue;
                }
                if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
                {
                    if (!(Math.Abs((double)value) < double.Epsilon))
                    {
                        return true;
                    }
                    empty = false;
                }
                if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
                {
                    if ((bool)value)
                    {
                        return true;
                    }
                    empty = false;
                }
            }
        }
        if (empty)
        {
            return null;
        }
        return false;
    }

    /// <summary>
    /// Returns 1-based row numbers: a scalar for the first row when the cell is not spanned,
    /// otherwise one single-element row per row; rows 4..6 give {{5},{6},{7}}.
    /// </summary>
    private static object BuildRowNumbers(CellValue8 cell, int firstRow, int lastRow)
    {
        if (cell == null || !cell.HasSpan())
        {
            return (double)(firstRow + 1);
        }
        object[][] rows = new object[lastRow - firstRow + 1][];
        for (int index = 0; index < rows.Length; index++)
        {
            rows[index] = new object[] { (double)(firstRow + index + 1) };
        }
        return rows;
    }

    /// <summary>
    /// Maps decoded function names to the ids used by the switch in EvaluateFunction, 0 through 43,
    /// with the capacity sized to those 44 entries.
    /// </summary>
    private static Dictionary<string, int> BuildFunctionIndex()
    {
        Dictionary<string, int> index = new Dictionary<string, int>(44);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 0);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 1);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 2);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 3);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 4);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 5);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 6);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 7);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 8);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 9);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 10);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 11);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 12);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 13);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 14);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 15);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 16);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 17);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 18);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 19);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 20);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 21);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 22);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 23);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 24);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 25);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 26);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 27);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 28);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 29);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 30);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 31);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 32);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 33);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 34);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 35);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 36);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 37);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 38);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 39);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 40);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 41);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 42);
        index.Add(RecordTableEnumerator.Decode("", CipherKey), 43);
        return index;
    }
}
