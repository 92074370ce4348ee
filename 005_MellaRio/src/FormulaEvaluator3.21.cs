/*
 * Resolves index-style lookups on formula nodes and decides an optional flag for EvaluateFlagged.
 * In EvaluateIndex, the first child yields the source: a nested object array, a range reference or
 * a scalar. The optional second and third children yield 1-based row and column numbers, and the
 * result is a value, a sliced array, a narrowed reference or an error value. Range sources are
 * resolved through the sheet's record table and read with ReadCell or ReadRangeRows.
 * EvaluateWithOptionalFlag turns its optional second argument into the flag passed to
 * EvaluateFlagged.
 */
using System; // Array, Math, Type

using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3 {
    private object EvaluateIndex(RecordNode node, Cell4 cell)
    {
        if (node.Children == null)
        {
            throw new FormulaException(ErrorCode3.Value, RecordTableEnumerator.b("", 0) + cell.uay().agqk().loo() + RecordTableEnumerator.b("", 0) + cell.FormatPosition());
        }
        object source;
        source = EvaluateOperand((RecordNode)node.Children[0], cell);
        // Missing or marked row and column children keep this default of 1.0.
        object rowArg = 1.0;
        if (node.Children.Count > 1)
        {
            RecordNode rowNode = (RecordNode)node.Children[1];
            if (!rowNode.IsMarked)
            {
                rowArg = EvaluateOperand(rowNode, cell);
                // After conversion, an ErrorValue is returned at once, so the column argument is
                // never evaluated.
                rowArg = ValueConverter.amjs(rowArg, ApplicationContext.afok().zqz());
                if (rowArg is ErrorValue)
                {
                    return rowArg;
                }
            }
        }
        object columnArg = 1.0;
        if (node.Children.Count > 2)
        {
            RecordNode columnNode = (RecordNode)node.Children[2];
            if (!columnNode.IsMarked)
            {
                columnArg = EvaluateOperand(columnNode, cell);
                columnArg = ValueConverter.amjs(columnArg, ApplicationContext.afok().zqz());
                if (columnArg is ErrorValue)
                {
                    return columnArg;
                }
            }
        }
        // Any other non-double result after conversion, for either argument, yields the Value
        // error.
        if (!(rowArg is double) || !(columnArg is double))
        {
            return ErrorValue.Value;
        }
        if (source is Array)
        {
            object[] rows = (object[])source;
            if (rows.Length == 0)
            {
                return ErrorValue.Ref;
            }
            // The cast truncates toward zero, so a row argument of 2.9 selects row 2.
            int index = (int)ValueConverter3.ToDouble(rowArg);
            if (index != 0)
            {
                index--;
                // A row number past the last row is read as a column of a single-row array. For
                // rows = {{10,20,30}} and row 3, index 2 returns 30, and the column argument is
                // ignored.
                if (index > rows.Length - 1)
                {
                    if (rows.Length != 1)
                    {
                        return ErrorValue.Ref;
                    }
                    object[] onlyRow = (object[])rows[0];
                    if (index >= onlyRow.Length)
                    {
                        return ErrorValue.Ref;
                    }
                    return onlyRow[index];
                }
                if (index < 0)
                {
                    return ErrorValue.Ref;
                }
                object[] row = (object[])rows[index];
                index = (int)ValueConverter3.ToDouble(columnArg);
                if (index != 0)
                {
                    index--;
                    if (index >= 0 && index <= row.Length - 1)
                    {
                        return row[index];
                    }
                    return ErrorValue.Ref;
                }
                // A column of 0 selects the whole row: it comes back wrapped as a one-row array,
                // or as a bare value if it holds one element.
                if (row.Length != 1)
                {
                    return new object[] { row };
                }
                return row[0];
            }
            // A row of 0 selects a column; a column of 0 here becomes -1 and fails the range check
            // below.
            index = (int)ValueConverter3.ToDouble(columnArg);
            index--;
            object[] firstRow = (object[])rows[0];
            if (index < 0 || index > firstRow.Length - 1)
            {
                return ErrorValue.Ref;
            }
            if (rows.Length == 1)
            {
                return firstRow[index];
            }
            // Each element of the chosen column is wrapped in its own one-element row, so the
            // result keeps a column shape.
            object[][] columnValues = new object[rows.Length][];
            for (int i = 0; i < rows.Length; i++)
            {
                object[] current = (object[])rows[i];
                columnValues[i] = new object[] { current[index] };
            }
            return columnValues;
        }
        if (!(source is RangeReference))
        {
            // A scalar source behaves like a 1x1 range: only row 1, column 1 returns it.
            if ((int)ValueConverter3.ToDouble(rowArg) != 1 || (int)ValueConverter3.ToDouble(columnArg) != 1)
            {
                return ErrorValue.Ref;
            }
            return source;
        }
        RangeReference reference = (RangeReference)source;
        RecordTable3 table = ApplicationContext.afos().tdj(reference.Sheet).loi();
        CellBounds bounds = reference.Bounds;
        int rowOffset = (int)ValueConverter3.ToDouble(rowArg);
        int columnOffset = (int)ValueConverter3.ToDouble(columnArg);
        string parentName;
        if (rowOffset != 0)
        {
            if (columnOffset != 0)
            {
                rowOffset--;
                columnOffset--;
                // For a range whose Left equals Right, a row offset is moved onto the column axis.
                // With Left=Right=5, Top=2 and row 3, column 1, offsets become row 0, column 2,
                // giving cell (5, 4).
                if (bounds.Left == bounds.Right && rowOffset > 0)
                {
                    columnOffset = rowOffset;
                    rowOffset = 0;
                }
                if (bounds.Left + rowOffset > bounds.Right || bounds.Top + columnOffset > bounds.Bottom)
                {
                    return ErrorValue.Ref;
                }
                int targetRow = bounds.Left + rowOffset;
                int targetColumn = bounds.Top + columnOffset;
                // When the parent node, or the grandparent for one parent name, has certain names,
                // the reference itself is narrowed to the single cell and returned instead of its
                // value.
                if (node.Parent != null)
                {
                    parentName = node.Parent.Name;
                    if (parentName == RecordTableEnumerator.b("", 0))
                    {
                        parentName = node.Parent.Parent.Name;
                    }
                    if (parentName != null && (parentName == RecordTableEnumerator.b("", 0) || parentName == RecordTableEnumerator.b("", 0)))
                    {
                        // Narrowing changes the reference object in place and writes the bounds
                        // back to it.
                        bounds.Right = bounds.Left = targetRow;
                        bounds.Bottom = bounds.Top = targetColumn;
                        reference.Bounds = bounds;
                        return reference;
                    }
                }
                Cell4 target = table.GetCell(targetRow, targetColumn);
                if (target == null)
                {
                    // An absent cell yields null rather than an error.
                    return null;
                }
                return ReadCell(target);
            }
            rowOffset--;
            int selectedRow = bounds.Left + rowOffset;
            if (selectedRow > bounds.Right)
            {
                return ErrorValue.Ref;
            }
            // A range one cell wide on the Top/Bottom axis is read as a single cell instead of a
            // row slice.
            if (bounds.Top == bounds.Bottom)
            {
                Cell4 target = table.GetCell(selectedRow, bounds.Top);
                if (target == null)
                {
                    return null;
                }
                return ReadCell(target);
            }
            if (node.Parent != null)
            {
                parentName = node.Parent.Name;
                if (parentName != null && parentName == RecordTableEnumerator.b("", 0))
                {
                    bounds.Left = selectedRow;
                    bounds.Right = selectedRow;
                    reference.Bounds = bounds;
                    return reference;
                }
            }
            // The selected row is read across the range's full Top..Bottom span.
            return ReadRangeRows(node, table.agqk(), cell, selectedRow, selectedRow, bounds.Top, bounds.Bottom, false);
        }
        int firstColumn = 0;
        int lastColumn = 0;
        // A row of 0 with a column of 0 keeps the full column span; otherwise one column is
        // chosen.
        if (columnOffset == 0)
        {
            firstColumn = bounds.Top;
            lastColumn = bounds.Bottom;
        }
        else
        {
            columnOffset--;
            lastColumn = firstColumn = bounds.Top + columnOffset;
        }
        if (firstColumn > bounds.Bottom)
        {
            return ErrorValue.Ref;
        }
        // A single-line range on the Left/Right axis gives one cell at the first chosen column.
        if (bounds.Left == bounds.Right)
        {
            Cell4 target = table.GetCell(bounds.Left, firstColumn);
            if (target == null)
            {
                return null;
            }
            return ReadCell(target);
        }
        if (node.Parent != null)
        {
            parentName = node.Parent.Name;
            if (parentName != null && parentName == RecordTableEnumerator.b("", 0))
            {
                bounds.Top = firstColumn;
                bounds.Bottom = lastColumn;
                reference.Bounds = bounds;
                return reference;
            }
        }
        // All rows in the range are read, limited to the chosen column span.
        return ReadRangeRows(node, table.agqk(), cell, bounds.Left, bounds.Right, firstColumn, lastColumn, false, true);
    }
    private object EvaluateWithOptionalFlag(RecordNode node, Cell4 cell)
    {
        // Fewer than one or more than two children throw a FormulaException.
        if (node.Children.Count != 1)
        {
            if (node.Children.Count == 2)
            {
                RecordNode argument;
                argument = (RecordNode)(node.Children[1]);
                object value;
                value = EvaluateOperand(argument, cell);
                System.TypeCode tc;
                tc = Type.GetTypeCode(value.GetType());
                // A boolean second argument is passed on unchanged as the flag.
                if (tc == System.TypeCode.Boolean)
                {
                    return EvaluateFlagged(node, cell, (bool)value);
                }
                if (tc == System.TypeCode.Double)
                {
                    double num;
                    num = (double)(value);
                    // The flag is false for whole numbers and true for fractional ones, so 2.0
                    // gives false and 2.5 gives true.
                    if (Math.Abs(num - (int)num) < double.Epsilon)
                    {
                        return EvaluateFlagged(node, cell, false);
                    }
                    else
                    {
                        return EvaluateFlagged(node, cell, true);
                    }
                }
                // Any argument type other than boolean or double yields the Ref error.
                return ErrorValue.Ref;
            }
            throw new FormulaException(ErrorCode3.Value, RecordTableEnumerator.b("", 14) + cell.uay().agqk().loo() + RecordTableEnumerator.b("", 14) + cell.FormatPosition());
        }
        // With only one child, the flag defaults to true.
        return EvaluateFlagged(node, cell, true);
    }
}
