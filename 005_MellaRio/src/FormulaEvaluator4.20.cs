/*
 * Evaluates a formula node's text argument as a cell or range reference, plus two small argument
 * helpers. EvaluateNode2 evaluates the first child to a string and, for non-A1 input, converts it
 * with TokenSplitter.ToA1Reference. It then tries, in order, a sheet-qualified area, a
 * sheet-qualified cell, a sheet-scoped defined name, an unqualified cell address, and a workbook
 * or table range. The parent node's name can turn the result into a RangeReference, a 1-based
 * position or a size instead of a value. The shared referenceFunctionIndex is built on first use
 * and maps parent names to switch cases. The numeric helper reads four to six arguments in order
 * and passes them to FinancialFunctions.ComputeAnnuityRemainder.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4
{
    /// <summary>
    /// Static, so it is filled once by the first call that needs it and then reused by every
    /// instance; its values 0–10 are the case labels of the switch in EvaluateNode2.
    /// </summary>
    private static Dictionary<string, int> referenceFunctionIndex;

    private object EvaluateNode2(RecordNode node, Cell4 cell, bool isA1Style)
    {
        int key = 11;
        // True only when a cell is given and HasStyleFlag reports set; it is passed on at the
        // final named-range step and makes the range branch skip all parent-name shortcuts.
        bool isArrayContext = cell != null && cell.HasStyleFlag();
        object argument = EvaluateOperand((RecordNode)node.Children[0], cell);
        // Errors from the argument propagate unchanged, while any other non-string value becomes
        // #N/A.
        if (argument is ErrorValue)
        {
            return argument;
        }
        if (!(argument is string))
        {
            return ErrorValue.NA;
        }
        string text = ((string)argument).Trim();
        // In non-A1 mode the text must contain an R or a C, or the result is #N/A. Otherwise it is
        // rewritten into A1 form relative to the current cell's row and column.
        if (!isA1Style)
        {
            if (text.IndexOf('R') == -1 && text.IndexOf('C') == -1)
            {
                return ErrorValue.NA;
            }
            text = TokenSplitter.ToA1Reference(text, cell.GetRow(), cell.GetColumn());
        }

        if (text.IndexOf(RecordTableEnumerator.DecodeString("", key)) != -1)
        {
            string[] parts = text.Split('!');
            // Exactly one '!' is accepted with a non-empty part before it; an empty prefix, or a
            // split giving one or three parts, yields #N/A.
            if (parts[0] == null || parts[0] == "")
            {
                return ErrorValue.NA;
            }
            if (parts.Length != 2)
            {
                return ErrorValue.NA;
            }
            string sheetName = parts[0];
            // A leading quote drops the first and last characters, so 'My Sheet' becomes My Sheet
            // before the index lookup.
            if (sheetName[0] == '\'')
            {
                sheetName = sheetName.Substring(1, sheetName.Length - 2);
            }
            int sheetIndex = Context.GetWorkbook().GetSheetIndex(sheetName);
            if (sheetIndex == -1)
            {
                return ErrorValue.NA;
            }
            Worksheet2 sheet = Context.GetWorkbook().GetSheet(sheetIndex);
            // The address part is uppercased before any parsing, so lowercase column letters
            // resolve the same way.
            parts[1] = parts[1].ToUpper();

            if (parts[1].IndexOf(RecordTableEnumerator.DecodeString("", key)) != -1)
            {
                // Both ends of the area are parsed separately; each reports whether its row or
                // column is absolute or omitted.
                string[] ends = parts[1].Split(':');
                int firstRow, firstColumn, lastRow, lastColumn;
                bool firstRowAbsolute = false;
                bool firstColumnAbsolute = false;
                bool firstColumnMissing = false;
                bool firstRowMissing = false;
                bool lastRowAbsolute = false;
                bool lastColumnAbsolute = false;
                bool lastColumnMissing = false;
                bool lastRowMissing = false;
                bool firstValid = FormulaEncoder.TryParseCellReference(ends[0], out firstRow, out firstColumn, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstColumnMissing, ref firstRowMissing);
                bool lastValid = FormulaEncoder.TryParseCellReference(ends[1], out lastRow, out lastColumn, true, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastColumnMissing, ref lastRowMissing);
                if (!firstValid || !lastValid)
                {
                    return ErrorValue.NA;
                }
                // Both ends must omit the same parts; for example, a whole-column end paired with
                // a full cell address gives #N/A.
                if (firstColumnMissing != lastColumnMissing || firstRowMissing != lastRowMissing)
                {
                    return ErrorValue.NA;
                }
                // Omitted bounds widen to the sheet: the first index becomes 0 and the last comes
                // from the table's GetLastColumn/GetLastRow, so a whole-column area covers up to
                // the table's last row.
                if (firstColumnMissing)
                {
                    firstColumn = 0;
                }
                if (lastColumnMissing)
                {
                    lastColumn = sheet.GetTable().GetLastColumn(0);
                }
                if (firstRowMissing)
                {
                    firstRow = 0;
                }
                if (lastRowMissing)
                {
                    lastRow = sheet.GetTable().GetLastRow(0);
                }
                return EvaluateArrayOrDefault(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, true);
            }

            if (SpreadsheetRecordCodec.IsValidCellReference(parts[1]))
            {
                int row, column;
                // Indices come back zero-based, as the 0 default for omitted bounds shows, hence
                // the + 1 conversions below.
                DateConverter.ParseCellAddress(parts[1].Replace(RecordTableEnumerator.DecodeString("", key), ""), out row, out column);
                string functionName = node.Parent != null ? node.Parent.Name : null;
                if (functionName != null)
                {
                    // The parent function's name picks the shortcut. One group gets a one-cell
                    // RangeReference on the named sheet. Others get the 1-based row or column,
                    // e.g. a parsed row 4 returns 5, and another group gets the constant 1.
                    if (functionName == RecordTableEnumerator.DecodeString("", key) || functionName == RecordTableEnumerator.DecodeString("", key))
                    {
                        RangeReference reference = new RangeReference();
                        reference.Bounds = new CellBounds();
                        reference.Bounds.Left = row;
                        reference.Bounds.Right = row;
                        reference.Bounds.Top = column;
                        reference.Bounds.Bottom = column;
                        reference.SheetIndex = sheet.GetIndex();
                        return reference;
                    }
                    if (functionName == RecordTableEnumerator.DecodeString("", key))
                    {
                        return row + 1d;
                    }
                    if (functionName == RecordTableEnumerator.DecodeString("", key))
                    {
                        return column + 1d;
                    }
                    if (functionName == RecordTableEnumerator.DecodeString("", key) || functionName == RecordTableEnumerator.DecodeString("", key))
                    {
                        return 1d;
                    }
                }
                // With no parent, or a parent name that matches no shortcut, the cell's value is
                // evaluated on the named sheet.
                return EvaluateReference(null, sheet, cell, row, column);
            }

            // A text that is neither an area nor a cell is looked up as a name scoped to the
            // sheet. Element 1 of the result is the name index, and -1 means not found.
            int[] found = Context.GetWorkbook().GetNames().FindName(sheetIndex, parts[1], false, false);
            int nameIndex = found[1];
            if (nameIndex == -1)
            {
                return ErrorValue.NA;
            }
            CellReference4 definedName = Context.GetWorkbook().GetNames().GetName(nameIndex);
            if (!definedName.HasRange())
            {
                return ErrorValue.NA;
            }
            // The returned array is laid out as extern-sheet index, first row, first column, last
            // row, last column; the extern index then yields the book and first sheet.
            int[] area = definedName.GetRangeInfo(0, 0, false);
            int externIndex = area[0];
            int areaFirstRow = area[1];
            int areaFirstColumn = area[2];
            int areaLastRow = area[3];
            int areaLastColumn = area[4];
            int bookIndex = Context.GetWorkbook().GetExternSheets().GetBookIndex(externIndex);
            int areaSheetIndex = Context.GetWorkbook().GetExternSheets().GetFirstSheet(externIndex);

            string parentName = node.Parent != null ? node.Parent.Name : null;
            if (parentName != null)
            {
                // Parent-name shortcuts on the name's area: a RangeReference, the 1-based first
                // row or column, or the row or column count. For example, rows 2..5 give 5 - 2 + 1
                // = 4.
                if (parentName == RecordTableEnumerator.DecodeString("", key))
                {
                    RangeReference reference = new RangeReference();
                    reference.Bounds = new CellBounds();
                    reference.Bounds.Left = areaFirstRow;
                    reference.Bounds.Right = areaLastRow;
                    reference.Bounds.Top = areaFirstColumn;
                    reference.Bounds.Bottom = areaLastColumn;
                    reference.SheetIndex = areaSheetIndex;
                    return reference;
                }
                if (parentName == RecordTableEnumerator.DecodeString("", key))
                {
                    return areaFirstRow + 1d;
                }
                if (parentName == RecordTableEnumerator.DecodeString("", key))
                {
                    return areaFirstColumn + 1d;
                }
                if (parentName == RecordTableEnumerator.DecodeString("", key))
                {
                    return (double)areaLastRow - (double)areaFirstRow + 1d;
                }
                if (parentName == RecordTableEnumerator.DecodeString("", key))
                {
                    return (double)areaLastColumn - (double)areaFirstColumn + 1d;
                }
            }

            // A single-cell area is read directly: through RangeValueResolver when the book is not
            // this workbook, otherwise as a plain cell reference.
            if (areaFirstRow == areaLastRow && areaFirstColumn == areaLastColumn)
            {
                if (bookIndex != Context.GetWorkbook().GetSelfBookIndex())
                {
                    return RangeValueResolver.ResolveDataRange(Context.GetWorkbook(), bookIndex, areaSheetIndex, areaFirstRow, areaFirstColumn);
                }
                return EvaluateReference(node, Context.GetWorkbook().GetSheet(areaSheetIndex), cell, areaFirstRow, areaFirstColumn);
            }
            // Multi-cell areas from another book go through RangeValueResolver.EvaluateNamedRange
            // with contextTable. Local areas go through ResolveValue with the array flag.
            if (bookIndex != Context.GetWorkbook().GetSelfBookIndex())
            {
                return RangeValueResolver.EvaluateNamedRange(node, bookIndex, Context.GetWorkbook(), areaSheetIndex, areaFirstRow, areaFirstColumn, areaLastRow, areaLastColumn, contextTable, null);
            }
            return ResolveValue(node, Context.GetWorkbook().GetSheet(areaSheetIndex), cell, areaFirstRow, areaLastRow, areaFirstColumn, areaLastColumn, isArrayContext, true);
        }

        // An unqualified address is resolved on the current cell's own worksheet; this path needs
        // a non-null cell.
        if (SpreadsheetRecordCodec.IsValidCellReference(text))
        {
            int row, column;
            DateConverter.ParseCellAddress(text.Replace(RecordTableEnumerator.DecodeString("", key), ""), out row, out column);
            // With no parent there are no shortcuts to check, so the value is returned at once.
            if (node.Parent == null)
            {
                return EvaluateReference(null, cell.GetTable().GetWorksheet(), cell, row, column);
            }
            string functionName = node.Parent.Name;
            if (functionName != null)
            {
                if (functionName == RecordTableEnumerator.DecodeString("", key))
                {
                    RangeReference reference = new RangeReference();
                    reference.Bounds = new CellBounds();
                    reference.Bounds.Left = row;
                    reference.Bounds.Right = row;
                    reference.Bounds.Top = column;
                    reference.Bounds.Bottom = column;
                    reference.SheetIndex = cell.GetTable().GetWorksheet().GetIndex();
                    return reference;
                }
                if (functionName == RecordTableEnumerator.DecodeString("", key))
                {
                    return row + 1d;
                }
                if (functionName == RecordTableEnumerator.DecodeString("", key))
                {
                    return column + 1d;
                }
            }
            return EvaluateReference(null, cell.GetTable().GetWorksheet(), cell, row, column);
        }

        // Any other text is treated as a range name, searched first in the workbook and then in
        // the current cell's table; if both miss, the result is #N/A.
        CellRange3 range = Context.GetWorkbook().GetRange(text);
        if (range == null)
        {
            range = cell.GetTable().GetRange(text);
        }
        if (range == null)
        {
            return ErrorValue.NA;
        }
        // When set, only the top-left cell's value is returned instead of evaluating the whole
        // range.
        bool useFirstCell = false;
        if (!isArrayContext)
        {
            // With no evaluating cell, the range is handed back as a reference rather than a
            // value.
            if (cell == null)
            {
                return new RangeReference() { Bounds = range.Bounds(), SheetIndex = range.Workbook().GetIndex() };
            }
            string functionName = node.Parent != null ? node.Parent.Name : null;
            // A range at the top of the expression, with no parent, collapses to its first cell.
            if (functionName == null)
            {
                useFirstCell = true;
            }
            else
            {
                if (referenceFunctionIndex == null)
                {
                    // Each of the eleven names gets its own case number; Add throws if two of them
                    // ever come out equal.
                    Dictionary<string, int> index = new Dictionary<string, int>(11);
                    index.Add(RecordTableEnumerator.DecodeString("", key), 0);
                    index.Add(RecordTableEnumerator.DecodeString("", key), 1);
                    index.Add(RecordTableEnumerator.DecodeString("", key), 2);
                    index.Add(RecordTableEnumerator.DecodeString("", key), 3);
                    index.Add(RecordTableEnumerator.DecodeString("", key), 4);
                    index.Add(RecordTableEnumerator.DecodeString("", key), 5);
                    index.Add(RecordTableEnumerator.DecodeString("", key), 6);
                    index.Add(RecordTableEnumerator.DecodeString("", key), 7);
                    index.Add(RecordTableEnumerator.DecodeString("", key), 8);
                    index.Add(RecordTableEnumerator.DecodeString("", key), 9);
                    index.Add(RecordTableEnumerator.DecodeString("", key), 10);
                    referenceFunctionIndex = index;
                }
                int functionIndex;
                if (referenceFunctionIndex.TryGetValue(functionName, out functionIndex))
                {
                    switch (functionIndex)
                    {
                        // Cases 0–3 leave useFirstCell false, so the whole range is evaluated
                        // below.
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                            break;
                        case 4:
                        case 5:
                            return new RangeReference() { Bounds = range.Bounds(), SheetIndex = range.Workbook().GetIndex() };
                        case 6:
                            // Case 6 returns a reference only when this node is the parent's first
                            // argument; in any later position it collapses to the first cell.
                            if (node.Parent.Children[0] != node)
                            {
                                useFirstCell = true;
                                break;
                            }
                            return new RangeReference() { Bounds = range.Bounds(), SheetIndex = range.Workbook().GetIndex() };
                        case 7:
                            // Cases 7–10 answer from the range's geometry alone, without reading
                            // any cell: 1-based Left or Top, or Width or Height as counts.
                            return range.Left() + 1d;
                        case 8:
                            return range.Top() + 1d;
                        case 9:
                            return (double)range.Width();
                        case 10:
                            return (double)range.Height();
                        default:
                            useFirstCell = ReferenceScanner.IsStructuredReference(node, true);
                            break;
                    }
                }
                else
                {
                    // Parent names outside the index fall back to
                    // ReferenceScanner.IsStructuredReference to decide whether to collapse to the
                    // first cell.
                    useFirstCell = ReferenceScanner.IsStructuredReference(node, true);
                }
            }
        }
        if (useFirstCell)
        {
            // GetCell(0, 0) is the range's top-left cell, whose own sheet, row and column locate
            // the value.
            Cell4 firstCell = range.GetCell(0, 0);
            return EvaluateReference(null, firstCell.GetTable().GetWorksheet(), cell, firstCell.GetRow(), firstCell.GetColumn());
        }
        // Inclusive end indices are derived from start and size; e.g., Left 2 with Width 3 gives
        // 2..4.
        return EvaluateRangeOperand(node, range.Workbook(), cell, range.Left(), range.Left() + range.Width() - 1, range.Top(), range.Top() + range.Height() - 1);
    }

    /// <summary>
    /// Only child 0 is evaluated, then converted with the culture from the evaluation options.
    /// </summary>
    private object EvaluateFirstArgument(RecordNode node, Cell4 cell)
    {
        RecordNode argument = (RecordNode)node.Children[0];
        object value = EvaluateOperand(argument, cell);
        return ValueConverter.ToValue(value, Context.GetOptions().GetCulture());
    }

    /// <summary>
    /// Children 0–3 are required and 4–5 are optional. Each is converted to a number in order, and
    /// the first non-double result is returned as-is, so later arguments are then never evaluated.
    /// </summary>
    private object EvaluateNumericArguments(RecordNode node, Cell4 cell)
    {
        int count = node.Children.Count;
        object value = ValueConverter.ToNumber(EvaluateOperand((RecordNode)node.Children[0], cell), Context.GetOptions().GetCulture());
        if (!(value is double))
        {
            return value;
        }
        double rate = (double)value;
        value = ValueConverter.ToNumber(EvaluateOperand((RecordNode)node.Children[1], cell), Context.GetOptions().GetCulture());
        if (!(value is double))
        {
            return value;
        }
        double period = (double)value;
        value = ValueConverter.ToNumber(EvaluateOperand((RecordNode)node.Children[2], cell), Context.GetOptions().GetCulture());
        if (!(value is double))
        {
            return value;
        }
        double periods = (double)value;
        // The period must lie in 1..periods inclusive, e.g. 0 or 13 with periods 12 gives #NUM!
        // before the present value is even evaluated.
        if (period < 1d || period > periods)
        {
            return ErrorValue.Num;
        }
        value = ValueConverter.ToNumber(EvaluateOperand((RecordNode)node.Children[3], cell), Context.GetOptions().GetCulture());
        if (!(value is double))
        {
            return value;
        }
        double presentValue = (double)value;
        // Defaults used when the optional future-value and type arguments are absent.
        double futureValue = 0d;
        double type = 0d;
        if (count > 4)
        {
            value = ValueConverter.ToNumber(EvaluateOperand((RecordNode)node.Children[4], cell), Context.GetOptions().GetCulture());
            if (!(value is double))
            {
                return value;
            }
            futureValue = (double)value;
            if (count > 5)
            {
                value = ValueConverter.ToNumber(EvaluateOperand((RecordNode)node.Children[5], cell), Context.GetOptions().GetCulture());
                if (!(value is double))
                {
                    return value;
                }
                type = (double)value;
            }
        }
        // Only a negative type is rejected; any non-negative value, fractional or above 1, passes
        // through unchanged.
        if (type < 0d)
        {
            return ErrorValue.Num;
        }
        return FinancialFunctions.ComputeAnnuityRemainder(rate, period, periods, presentValue, futureValue, type);
    }
}
