/*
 * Turns a rectangular range operand in a parsed formula tree into the value its enclosing function
 * needs. ResolveValue first sends structured references to EvaluateReference. Otherwise it puts
 * the corners in order, records a range dependency while pendingState is Visible, and looks up the
 * parent node's name in a shared name-to-index table that is built on first use. The index chooses
 * one of several results: a computed number, a boolean fold over cell values, a RangeReference
 * descriptor, an array from a builder helper, or the generic EvaluateRangeOperand. ApplyTo uses
 * the same pendingState gate.
 */
using System;
using System.Collections.Generic;

internal partial class FormulaEvaluator4
{
    /// <summary>
    /// The corners may arrive in either order. isArrayContext forces the range path and skips the
    /// structured-reference check. strict is only passed on to
    /// ReferenceScanner.IsStructuredReference.
    /// </summary>
    private object ResolveValue(RecordNode node, Worksheet2 sheet, Cell4 cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool isArrayContext, bool strict)
    {
        bool isReference = false;
        // When the caller did not ask for array context, the cell's style flag can still turn it
        // on. A null cell leaves it false.
        if (!isArrayContext)
        {
            isArrayContext = cell != null && cell.HasStyleFlag();
        }
        // The structured-reference test runs only outside array context, so an array-context call
        // always takes the range path below.
        if (!isArrayContext)
        {
            isReference = ReferenceScanner.IsStructuredReference(node, strict);
        }
        if (isReference)
        {
            // When isLoaded is set, the first corner is passed on unchanged. Otherwise
            // ClipIndexRange decides the position, and a null result means no usable position,
            // which becomes ErrorValue.Value.
            if (isLoaded)
            {
                return EvaluateReference(node, sheet, cell, firstRow, firstColumn);
            }
            int[] clipped = ReferenceScanner.ClipIndexRange(cell, firstRow, firstColumn, lastRow, lastColumn);
            if (clipped == null)
            {
                return ErrorValue.Value;
            }
            return EvaluateReference(node, sheet, cell, clipped[0], clipped[1]);
        }

        bool isEmpty = true;
        double number = 0.0;
        // The unswapped last corner is kept for case 11, which must see the bounds as the caller
        // wrote them. For example, rows given as 5 then 2 become 2..5 below, but case 11 still
        // reports LastRow 2.
        int originalLastRow = lastRow;
        int originalLastColumn = lastColumn;
        // After both swaps, first <= last holds for rows and columns. For example, columns 7 and 3
        // become 3..7, and every case below relies on this order.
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
        // The dependency is registered with the ordered corners, and before the function dispatch.
        // So even a range that later yields an error or a fallback is still tracked in the
        // workbook's dependency graph.
        if (pendingState == VisibilityKind.Visible)
        {
            sheet.GetWorkbook().DependencyGraph.AddRangeDependency(cell, sheet, firstColumn, firstRow, lastColumn, lastRow);
        }

        // A range with no parent node, or a parent with no name, is not a function argument, so it
        // gets the generic operand evaluation.
        RecordNode parent = node.Parent;
        if (parent == null)
        {
            return EvaluateRangeOperand(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
        string functionName = parent.Name;
        if (functionName == null)
        {
            return EvaluateRangeOperand(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
        // The table is built once and kept in the shared LookupTables.ReferenceFunctions, so later
        // calls reuse it. Its 47 entries map names to indexes 0 through 46, which match the switch
        // cases below. Dictionary.Add throws on a duplicate key, so the generated names must all
        // be distinct.
        if (LookupTables.ReferenceFunctions == null)
        {
            Dictionary<string, int> functions = new Dictionary<string, int>(47);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 0);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 1);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 2);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 3);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 4);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 5);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 6);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 7);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 8);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 9);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 10);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 11);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 12);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 13);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 14);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 15);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 16);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 17);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 18);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 19);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 20);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 21);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 22);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 23);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 24);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 25);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 26);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 27);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 28);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 29);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 30);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 31);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 32);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 33);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 34);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 35);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 36);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 37);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 38);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 39);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 40);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 41);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 42);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 43);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 44);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 45);
            functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 46);
            LookupTables.ReferenceFunctions = functions;
        }
        int functionIndex;
        // Names missing from the table fall back to generic evaluation. The default string
        // comparer is ordinal and case-sensitive, so the name must match exactly.
        if (!LookupTables.ReferenceFunctions.TryGetValue(functionName, out functionIndex))
        {
            return EvaluateRangeOperand(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        }

        switch (functionIndex)
        {
            // Returns the 1-based number of the left column. For example, firstColumn 2 gives 3.0.
            case 0:
                return (double)(firstColumn + 1);
            // Returns the range width. For example, columns 3..7 give 7 - 3 + 1 = 5.0.
            case 1:
                return (double)(lastColumn - firstColumn + 1);
            case 2:
                return ErrorValue.Value;
            case 3:
                return ErrorValue.Value;
            // The descriptor is returned only when there is no array context, the parent's Data
            // starts with a double quote, the grandparent has the expected name and the node is
            // not the grandparent's second child. An array context and the second-child match go
            // to generic evaluation. Every other failed check returns ErrorValue.Value.
            case 4:
                {
                    if (isArrayContext || cell.HasStyleFlag())
                    {
                        return EvaluateRangeOperand(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                    }
                    if (parent.Data[0] != '"')
                    {
                        return ErrorValue.Value;
                    }
                    RecordNode grandParent = parent.Parent;
                    if (grandParent == null)
                    {
                        return ErrorValue.Value;
                    }
                    string grandParentName = grandParent.Name;
                    if (grandParentName == null || grandParentName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
                    {
                        return ErrorValue.Value;
                    }
                    if (grandParent.Children[1] == (object)node)
                    {
                        return EvaluateRangeOperand(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                    }
                    // Clamps the last row to the cell store's upper bound in dimension 0. For
                    // example, lastRow 5000 with upper bound 99 becomes 99, so the descriptor
                    // never extends past stored rows.
                    if (sheet.GetCells().GetUpperBound(0) < lastRow)
                    {
                        lastRow = sheet.GetCells().GetUpperBound(0);
                    }
                    // Fields not set here keep their default values. Only some cases below also
                    // fill Owner or Sheet.
                    RangeReference range = default(RangeReference);
                    range.Area.FirstRow = firstRow;
                    range.Area.LastRow = lastRow;
                    range.Area.FirstColumn = firstColumn;
                    range.Area.LastColumn = lastColumn;
                    range.SheetIndex = sheet.GetSheetIndex();
                    return range;
                }
            // Scans row by row. Missing cells, null values and values that are neither double nor
            // boolean are skipped. The first zero number or false ends the scan with false. If
            // nothing counted, the result is null, otherwise true. For example, 3, TRUE and a text
            // value give true, while text alone gives null.
            case 5:
                for (int row = firstRow; row <= lastRow; row++)
                {
                    for (int column = firstColumn; column <= lastColumn; column++)
                    {
                        Cell4 current = sheet.GetCells().GetCell(row, column);
                        if (current == null)
                        {
                            continue;
                        }
                        object value = ResolveCellValue(current);
                        if (value == null)
                        {
                            continue;
                        }
                        if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
                        {
                            number = (double)value;
                            // A magnitude below double.Epsilon counts as zero, so in practice only
                            // 0.0 and -0.0 stop the scan.
                            if (Math.Abs(number) < double.Epsilon)
                            {
                                return false;
                            }
                            isEmpty = false;
                        }
                        if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
                        {
                            if (!(bool)value)
                            {
                                return false;
                            }
                            isEmpty = false;
                        }
                    }
                }
                return isEmpty ? null : (object)true;
            // The mirror of case 5. The first nonzero number or true ends the scan with true. If
            // only zeros and false were seen, the result is false. If no double or boolean was
            // seen, the result is null.
            case 6:
                for (int row = firstRow; row <= lastRow; row++)
                {
                    for (int column = firstColumn; column <= lastColumn; column++)
                    {
                        Cell4 current = sheet.GetCells().GetCell(row, column);
                        if (current == null)
                        {
                            continue;
                        }
                        object value = ResolveCellValue(current);
                        if (value == null)
                        {
                            continue;
                        }
                        if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
                        {
                            number = (double)value;
                            if (!(Math.Abs(number) < double.Epsilon))
                            {
                                return true;
                            }
                            isEmpty = false;
                        }
                        if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
                        {
                            if ((bool)value)
                            {
                                return true;
                            }
                            isEmpty = false;
                        }
                    }
                }
                // isEmpty and number are shared with case 5, but only one case runs per call, so
                // each scan starts from their initial values.
                return isEmpty ? null : (object)false;
            // A descriptor is produced only when this node is the parent's first argument. Any
            // other position is evaluated as a plain operand.
            case 7:
                {
                    if (parent.Children[0] != (object)node)
                    {
                        return EvaluateRangeOperand(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                    }
                    RangeReference range = default(RangeReference);
                    range.Area.FirstRow = firstRow;
                    range.Area.LastRow = lastRow;
                    range.Area.FirstColumn = firstColumn;
                    range.Area.LastColumn = lastColumn;
                    range.SheetIndex = sheet.GetSheetIndex();
                    return range;
                }
            // The same pattern as case 7, but the descriptor goes only to the parent's second
            // argument.
            case 8:
            case 9:
            case 10:
                {
                    if (parent.Children[1] != (object)node)
                    {
                        return EvaluateRangeOperand(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                    }
                    RangeReference range = default(RangeReference);
                    range.Area.FirstRow = firstRow;
                    range.Area.LastRow = lastRow;
                    range.Area.FirstColumn = firstColumn;
                    range.Area.LastColumn = lastColumn;
                    range.SheetIndex = sheet.GetSheetIndex();
                    return range;
                }
            // The count check keeps Children[2] from being read when the parent has fewer than
            // three arguments. The descriptor uses the first corner after swapping but the last
            // corner as originally given.
            case 11:
                {
                    if (parent.Children.Count <= 2 || parent.Children[2] != (object)node)
                    {
                        return EvaluateRangeOperand(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                    }
                    RangeReference range = default(RangeReference);
                    range.Area.FirstRow = firstRow;
                    range.Area.LastRow = originalLastRow;
                    range.Area.FirstColumn = firstColumn;
                    range.Area.LastColumn = originalLastColumn;
                    range.SheetIndex = sheet.GetSheetIndex();
                    return range;
                }
            // The same descriptor as the other cases, plus Owner set from the current context
            // workbook's identifier. This case has no argument-position check.
            case 12:
                {
                    RangeReference range = default(RangeReference);
                    range.Area.FirstRow = firstRow;
                    range.Area.LastRow = lastRow;
                    range.Area.FirstColumn = firstColumn;
                    range.Area.LastColumn = lastColumn;
                    range.SheetIndex = sheet.GetSheetIndex();
                    range.Owner = Context.GetWorkbook().GetIdentifier();
                    return range;
                }
            // The second argument goes to generic evaluation. Any other argument gets a descriptor
            // whose last row is clamped to the cell store bound, as in case 4.
            case 13:
            case 14:
            case 15:
                {
                    if (parent.Children[1] == (object)node)
                    {
                        return EvaluateRangeOperand(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                    }
                    if (sheet.GetCells().GetUpperBound(0) < lastRow)
                    {
                        lastRow = sheet.GetCells().GetUpperBound(0);
                    }
                    RangeReference range = default(RangeReference);
                    range.Area.FirstRow = firstRow;
                    range.Area.LastRow = lastRow;
                    range.Area.FirstColumn = firstColumn;
                    range.Area.LastColumn = lastColumn;
                    range.SheetIndex = sheet.GetSheetIndex();
                    return range;
                }
            // These indexes always return a descriptor and clamp the last row inline against the
            // cell store's upper bound in dimension 0.
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
                {
                    RangeReference range = default(RangeReference);
                    range.Area.FirstRow = firstRow;
                    range.Area.LastRow = sheet.GetCells().GetUpperBound(0) < lastRow ? sheet.GetCells().GetUpperBound(0) : lastRow;
                    range.Area.FirstColumn = firstColumn;
                    range.Area.LastColumn = lastColumn;
                    range.SheetIndex = sheet.GetSheetIndex();
                    return range;
                }
            // Without a style-flagged cell, returns the 1-based first row number. With the flag,
            // returns one single-element row per covered row. For example, rows 4..6 give
            // {{5},{6},{7}}.
            case 22:
                {
                    if (cell == null || !cell.HasStyleFlag())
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
            // Returns the range height. For example, rows 2..5 give 4.0.
            case 23:
                return (double)(lastRow - firstRow + 1);
            // The reverse of case 7. The first argument is evaluated as a plain operand, and every
            // later argument gets a descriptor.
            case 24:
                {
                    if (parent.Children[0] == (object)node)
                    {
                        return EvaluateRangeOperand(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                    }
                    RangeReference range = default(RangeReference);
                    range.Area.FirstRow = firstRow;
                    range.Area.FirstColumn = firstColumn;
                    range.Area.LastRow = lastRow;
                    range.Area.LastColumn = lastColumn;
                    range.SheetIndex = sheet.GetSheetIndex();
                    return range;
                }
            // The only difference between this case and cases 26 to 30 is the final flag passed to
            // BuildNumericArray, which is false here.
            case 25:
                return BuildNumericArray(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, false);
            case 26:
            case 27:
            case 28:
            case 29:
            case 30:
                return BuildNumericArray(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, true);
            // Clamps the last row to GetMaxRowIndex for this sheet. If the clamp falls below the
            // first row, both collapse to it. For example, rows 50..80 with a maximum of 20 become
            // 20..20, which keeps the builder's row count at least one.
            case 31:
                if (lastRow > GetMaxRowIndex(sheet.GetSheetIndex()))
                {
                    lastRow = GetMaxRowIndex(sheet.GetSheetIndex());
                    if (lastRow < firstRow)
                    {
                        firstRow = lastRow;
                    }
                }
                return BuildNumericArray(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, true);
            // Uses BuildDoubleArray rather than BuildNumericArray, with the corners already
            // normalized.
            case 32:
                return BuildDoubleArray(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            // The same row clamp as case 31, followed by generic operand evaluation.
            case 33:
            case 34:
            case 35:
            case 36:
            case 37:
            case 38:
            case 39:
            case 40:
            case 41:
                if (lastRow > GetMaxRowIndex(sheet.GetSheetIndex()))
                {
                    lastRow = GetMaxRowIndex(sheet.GetSheetIndex());
                    if (lastRow < firstRow)
                    {
                        firstRow = lastRow;
                    }
                }
                return EvaluateRangeOperand(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            // The descriptor also carries the live sheet object, not just its index.
            case 42:
            case 43:
            case 44:
            case 45:
                {
                    RangeReference range = default(RangeReference);
                    range.Area.FirstRow = firstRow;
                    range.Area.LastRow = lastRow;
                    range.Area.FirstColumn = firstColumn;
                    range.Area.LastColumn = lastColumn;
                    range.SheetIndex = sheet.GetSheetIndex();
                    range.Sheet = sheet;
                    return range;
                }
            // Only the second argument gets the sheet-bearing descriptor. Other positions are
            // evaluated as plain operands.
            case 46:
                {
                    if (parent.Children[1] != (object)node)
                    {
                        return EvaluateRangeOperand(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                    }
                    RangeReference range = default(RangeReference);
                    range.Area.FirstRow = firstRow;
                    range.Area.LastRow = lastRow;
                    range.Area.FirstColumn = firstColumn;
                    range.Area.LastColumn = lastColumn;
                    range.SheetIndex = sheet.GetSheetIndex();
                    range.Sheet = sheet;
                    return range;
                }
            // The table only yields indexes 0 to 46, so this branch is reached only if the table
            // holds other values.
            default:
                return EvaluateRangeOperand(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
    }

    /// <summary>
    /// Runs only while pendingState is Visible, the same gate that controls dependency registration
    /// in ResolveValue. Otherwise the call does nothing.
    /// </summary>
    internal void ApplyTo(Cell4 source, Cell4 target)
    {
        if (pendingState == VisibilityKind.Visible)
        {
            target.CheckLeadingByte(source);
        }
    }
}
