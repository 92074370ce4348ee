/*
 * Evaluates single-cell references and rectangular ranges for the formula evaluator. A reference
 * is handled according to the name of its parent function node, looked up in a table built on
 * first use; unmatched names fall back to reading the cell's resolved value and possibly
 * registering a cache entry. The range helpers walk the sheet's cell store row by row through
 * GetRows().GetRow and CellRow.GetCell, and call ResolveCellValue for each cell to fill jagged
 * arrays of doubles or objects. The code shares evaluator state: LookupTables.FunctionIndexes,
 * isCacheEnabled, cacheEntries, cachedEntryList and EntryTable().
 */
using System;
using System.Collections.Generic;

internal partial class FormulaEvaluator4
{
    /// <summary>
    /// Returns the value, or a one-cell RangeReference, for the cell at row and column of sheet,
    /// with cell being the formula cell being evaluated.
    /// </summary>
    private object EvaluateReference(RecordNode node, Worksheet2 sheet, Cell4 cell, int row, int column)
    {
        Cell4 target;
        object value;
        string functionName;
        int functionIndex;
        // Special handling applies only when the node has a parent with a non-null name; any other
        // node goes straight to the general path after the switch.
        if (node != null && node.Parent != null && (functionName = node.Parent.Name) != null)
        {
            // The table is built once and reused by later calls. Its 13 decoded names map to
            // indexes 0 to 12, which pick the switch cases below. Dictionary.Add throws if two
            // decoded names are equal.
            if (LookupTables.FunctionIndexes == null)
            {
                Dictionary<string, int> indexes = new Dictionary<string, int>(13);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 11), 0);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 11), 1);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 11), 2);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 11), 3);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 11), 4);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 11), 5);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 11), 6);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 11), 7);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 11), 8);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 11), 9);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 11), 10);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 11), 11);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 11), 12);
                LookupTables.FunctionIndexes = indexes;
            }
            // A parent name not in the table skips the switch and falls through to the general
            // path.
            if (LookupTables.FunctionIndexes.TryGetValue(functionName, out functionIndex))
            {
                switch (functionIndex)
                {
                    case 0:
                        {
                            // When this node is the parent's second child, the reference itself is
                            // returned rather than its value. This reference carries only the
                            // bounds and SheetId, with no WorkbookId or Sheet.
                            if (node.Parent.Children[1] == node)
                            {
                                RangeReference localReference = default(RangeReference);
                                localReference.Bounds.Left = row;
                                localReference.Bounds.Right = row;
                                localReference.Bounds.Top = column;
                                localReference.Bounds.Bottom = column;
                                localReference.SheetId = sheet.GetSheetId();
                                return localReference;
                            }
                            // Every branch that reads a value calls ApplyTo(cell, target) before
                            // resolving the target's value.
                            target = sheet.GetCellStore().GetCell(row, column, false);
                            this.ApplyTo(cell, target);
                            // A blank target yields null rather than its resolved value.
                            if (target.GetTypeTag() == CellKind5.Blank)
                            {
                                return null;
                            }
                            return this.ResolveCellValue(target);
                        }
                    case 1:
                        {
                            // Returns the zero-based column plus one as a double, so column 0
                            // gives 1.
                            return (double)(column + 1);
                        }
                    case 2:
                    case 3:
                        {
                            // Cases 2 and 3 return 1 without reading any cell.
                            return 1d;
                        }
                    case 4:
                        {
                            // Unlike cases 0, 9 and 12, this case has no blank check, so a blank
                            // target returns whatever ResolveCellValue gives.
                            target = sheet.GetCellStore().GetCell(row, column, false);
                            this.ApplyTo(cell, target);
                            return this.ResolveCellValue(target);
                        }
                    case 5:
                    case 6:
                        {
                            // Cases 5 and 6 return 0 or 1. A null value gives 0. When the parent's
                            // name matches the decoded name below, any non-null value gives 1.
                            // Otherwise only a double gives 1, so a text or date value gives 0.
                            target = sheet.GetCellStore().GetCell(row, column, false);
                            this.ApplyTo(cell, target);
                            value = this.ResolveCellValue(target);
                            if (value == null)
                            {
                                return 0d;
                            }
                            if (node.Parent.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 11))
                            {
                                return 1d;
                            }
                            if (Type.GetTypeCode(value.GetType()) != TypeCode.Double)
                            {
                                return 0d;
                            }
                            return 1d;
                        }
                    case 7:
                        {
                            // A full reference, with WorkbookId and Sheet set, is returned when
                            // this node is not the parent's first child and the grandparent's name
                            // matches the decoded name.
                            if (node.Parent.Parent != null && node.Parent.Children[0] != node
                                && node.Parent.Parent.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 11))
                            {
                                RangeReference nestedReference = default(RangeReference);
                                nestedReference.Bounds.Left = row;
                                nestedReference.Bounds.Right = row;
                                nestedReference.Bounds.Top = column;
                                nestedReference.Bounds.Bottom = column;
                                nestedReference.SheetId = sheet.GetSheetId();
                                nestedReference.WorkbookId = Context.GetWorkbook().GetIdentifier();
                                nestedReference.Sheet = sheet;
                                return nestedReference;
                            }
                            // FindCell is used here instead of GetCell. When it finds no cell the
                            // method returns null, and ApplyTo is skipped.
                            target = sheet.GetCellStore().FindCell(row, column);
                            if (target == null)
                            {
                                return null;
                            }
                            this.ApplyTo(cell, target);
                            return this.ResolveCellValue(target);
                        }
                    case 8:
                        {
                            // Returns the zero-based row plus one as a double, so row 4 gives 5.
                            return (double)(row + 1);
                        }
                    case 9:
                        {
                            target = sheet.GetCellStore().GetCell(row, column, false);
                            this.ApplyTo(cell, target);
                            if (target.GetTypeTag() == CellKind5.Blank)
                            {
                                return null;
                            }
                            return this.ResolveCellValue(target);
                        }
                    case 10:
                    case 11:
                        {
                            // Cases 10 and 11 always return the reference, with WorkbookId and
                            // Sheet set, instead of a value.
                            RangeReference reference = default(RangeReference);
                            reference.Bounds.Left = row;
                            reference.Bounds.Right = row;
                            reference.Bounds.Top = column;
                            reference.Bounds.Bottom = column;
                            reference.SheetId = sheet.GetSheetId();
                            reference.WorkbookId = Context.GetWorkbook().GetIdentifier();
                            reference.Sheet = sheet;
                            return reference;
                        }
                    case 12:
                        {
                            // Same shape as case 0, except that the returned reference also
                            // carries WorkbookId and Sheet.
                            if (node.Parent.Children[1] == node)
                            {
                                RangeReference argumentReference = default(RangeReference);
                                argumentReference.Bounds.Left = row;
                                argumentReference.Bounds.Right = row;
                                argumentReference.Bounds.Top = column;
                                argumentReference.Bounds.Bottom = column;
                                argumentReference.SheetId = sheet.GetSheetId();
                                argumentReference.WorkbookId = Context.GetWorkbook().GetIdentifier();
                                argumentReference.Sheet = sheet;
                                return argumentReference;
                            }
                            target = sheet.GetCellStore().GetCell(row, column, false);
                            this.ApplyTo(cell, target);
                            if (target.GetTypeTag() == CellKind5.Blank)
                            {
                                return null;
                            }
                            return this.ResolveCellValue(target);
                        }
                }
            }
        }
        // This general path is used when no special case matched or returned.
        target = sheet.GetCellStore().GetCell(row, column, false);
        // When the target already has a value and Category 1, the formula cell's Category is reset
        // to 0 and its own display value is returned. ApplyTo and value resolution are skipped.
        if (target.HasCellValue() && target.Category == 1)
        {
            cell.Category = 0;
            return cell.GetDisplayValue();
        }
        this.ApplyTo(cell, target);
        if (target.GetTypeTag() == CellKind5.Blank)
        {
            return null;
        }
        value = this.ResolveCellValue(target);
        // A cache entry is registered only when caching is on, the target has a value and is
        // enabled, and the formula cell exists and is not yet enabled.
        if (isCacheEnabled && target.HasCellValue() && target.IsEnabled && cell != null && !cell.IsEnabled)
        {
            // The key joins the formula cell's sheet name, a decoded separator and the cell's
            // formatted position.
            string key = string.Concat(cell.GetCellRow().GetWorksheet().GetName(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 11), cell.FormatPosition());
            CacheEntry2 entry = new CacheEntry2();
            // The formula cell's formula is parsed again so that the entry holds its own node.
            RecordNode formulaNode = Context.GetWorkbook().GetFormulaParser().ParseCellFormula(cell);
            entry.Node = formulaNode;
            entry.Status = 1;
            entry.Value = cell.GetDisplayValue();
            entry.IsProcessed = false;
            // Order is taken from the current count of cacheEntries, not of cachedEntryList.
            entry.Order = cacheEntries.Count;
            entry.Cell = cell;
            // Marking the cell enabled makes the !cell.IsEnabled test fail on later calls, so the
            // same cell is not registered twice.
            cell.IsEnabled = true;
            // The indexer replaces any existing entry under the same key instead of throwing.
            EntryTable()[key] = entry;
            cachedEntryList.Add(entry);
        }
        return value;
    }

    /// <summary>
    /// Builds a strict numeric matrix with one row array per sheet row, for example rows 2 to 4 and
    /// columns 0 to 1 give 3 arrays of 2. Missing rows are skipped and stay 0. A missing cell, a
    /// null value or a value that is neither a number nor a date makes the whole result
    /// ErrorValue.Value. A cell's own ErrorValue is returned as is. lastRow must not be below
    /// firstRow by more than one, or the array size is negative and allocation throws.
    /// </summary>
    private object BuildDoubleArray(RecordNode node, Worksheet2 sheet, Cell4 cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        double[][] values = new double[lastRow - firstRow + 1][];
        for (int index = 0; index <= lastRow - firstRow; index++)
        {
            values[index] = new double[lastColumn - firstColumn + 1];
        }
        for (int row = firstRow; row <= lastRow; row++)
        {
            CellRow cellRow = sheet.GetCellStore().GetRows().GetRow(row);
            if (cellRow == null)
            {
                continue;
            }
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                Cell4 current = cellRow.GetCell(column);
                if (current == null)
                {
                    return ErrorValue.Value;
                }
                object value = this.ResolveCellValue(current);
                if (value == null)
                {
                    return ErrorValue.Value;
                }
                if (value is ErrorValue)
                {
                    return value;
                }
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Double:
                        values[row - firstRow][column - firstColumn] = (double)value;
                        break;
                    case TypeCode.DateTime:
                        // Dates become serial numbers under the date system in the context
                        // settings.
                        values[row - firstRow][column - firstColumn] = DateConverter.ToSerialNumber((DateTime)value, Context.GetSettings().GetDateSystem());
                        break;
                    default:
                        return ErrorValue.Value;
                }
            }
        }
        return values;
    }

    /// <summary>
    /// Lenient counterpart of BuildDoubleArray. Missing rows and cells stay 0, and any value that
    /// is not a double, dates included, becomes 0. An ErrorValue stops the build and is returned
    /// unless ignoreErrors is set, in which case it also becomes 0.
    /// </summary>
    private object BuildNumericArray(RecordNode node, Worksheet2 sheet, Cell4 cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool ignoreErrors)
    {
        double[][] values = new double[lastRow - firstRow + 1][];
        for (int index = 0; index <= lastRow - firstRow; index++)
        {
            values[index] = new double[lastColumn - firstColumn + 1];
        }
        for (int row = firstRow; row <= lastRow; row++)
        {
            CellRow cellRow = sheet.GetCellStore().GetRows().GetRow(row);
            if (cellRow == null)
            {
                continue;
            }
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                Cell4 current = cellRow.GetCell(column);
                if (current == null)
                {
                    continue;
                }
                object value = this.ResolveCellValue(current);
                if (!ignoreErrors && value is ErrorValue)
                {
                    return value;
                }
                if (value is double)
                {
                    values[row - firstRow][column - firstColumn] = (double)value;
                }
                else
                {
                    values[row - firstRow][column - firstColumn] = 0d;
                }
            }
        }
        return values;
    }

    /// <summary>
    /// Evaluates a range operand either as one cell of the range or as a cached range state.
    /// </summary>
    internal object EvaluateRangeOperand(RecordNode node, Worksheet2 sheet, Cell4 cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        // When the parent's name matches the decoded name, the formula cell exists without the
        // style flag, and the range spans several rows, the range is reduced to the cell in the
        // formula cell's row. A multi-column range, or a formula cell outside the row span, gives
        // ErrorValue.Value.
        if (node.Parent != null && cell != null && !cell.HasStyleFlag()
            && node.Parent.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 4)
            && firstRow != lastRow)
        {
            if (firstColumn != lastColumn)
            {
                return ErrorValue.Value;
            }
            if (cell.GetRowIndex() < firstRow || cell.GetRowIndex() > lastRow)
            {
                return ErrorValue.Value;
            }
            return this.EvaluateReference(node, sheet, cell, cell.GetRowIndex(), firstColumn);
        }
        // FindRangeState takes its bounds in the order first row, first column, last row, last
        // column, which differs from this method's own parameter order. A null state gives null;
        // otherwise the state's Tag is returned.
        SheetState state = this.FindRangeState(sheet.GetSheetId(), firstRow, firstColumn, lastRow, lastColumn, true, true, true);
        if (state == null)
        {
            return null;
        }
        return state.Tag;
    }

    /// <summary>
    /// Builds an object matrix of resolved cell values. Missing rows and cells stay null.
    /// </summary>
    private object EvaluateArray(RecordNode node, Worksheet2 sheet, Cell4 cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        // The row span is clamped to the sheet's last used row. For rows 0 to 1000 with last used
        // row 9, the span becomes 0 to 9. For rows 20 to 1000 it becomes 20 to 20. On a sheet with
        // no rows (-1), only lastRow is kept, giving one row.
        int lastUsedRow = sheet.GetCellStore().GetLastRowIndex();
        if (lastUsedRow == -1)
        {
            firstRow = lastRow;
        }
        else if (lastRow > lastUsedRow)
        {
            lastRow = lastUsedRow;
            if (firstRow > lastRow)
            {
                lastRow = firstRow;
            }
        }
        object[][] result = new object[lastRow - firstRow + 1][];
        for (int index = 0; index <= lastRow - firstRow; index++)
        {
            result[index] = new object[lastColumn - firstColumn + 1];
        }
        for (int row = firstRow; row <= lastRow; row++)
        {
            CellRow cellRow = sheet.GetCellStore().GetRows().GetRow(row);
            if (cellRow == null)
            {
                continue;
            }
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                Cell4 current = cellRow.GetCell(column);
                if (current == null)
                {
                    continue;
                }
                // A FormulaException passes through unchanged. Any other exception is wrapped in a
                // FormulaException with CalculationError, whose message is the original message, a
                // decoded separator, the cell position, the separator again and the sheet name.
                try
                {
                    object cellValue = this.ResolveCellValue(current);
                    result[row - firstRow][column - firstColumn] = cellValue;
                }
                catch (Exception ex)
                {
                    if (ex is FormulaException)
                    {
                        throw;
                    }
                    string[] o = new string[5];
                    o[0] = ex.Message;
                    o[1] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 19);
                    o[2] = current.FormatPosition();
                    o[3] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 19);
                    o[4] = sheet.GetName();
                    throw new FormulaException(ErrorCode3.CalculationError, string.Concat(o));
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Forwards to ResolveValue with the same bounds and ignoreErrors, passing false as its final
    /// argument.
    /// </summary>
    private object EvaluateArrayOrDefault(RecordNode node, Worksheet2 sheet, Cell4 cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool ignoreErrors)
    {
        return this.ResolveValue(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, ignoreErrors, false);
    }
}
