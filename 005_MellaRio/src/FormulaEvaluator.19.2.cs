/*
 * Evaluates two formula functions against the evaluator's shared Context. EvaluateFunction picks
 * one element, row or column out of a source using 1-based row and column arguments. The source
 * may be an in-memory array of rows, a plain value or a worksheet cell reference. For a reference
 * it either reads the target cells or, when the parent node's name matches certain values, returns
 * the reference narrowed to the selection. EvaluateRounding calls ResolveCellValue with a flag
 * taken from an optional second argument.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Security;
using System.Security.Permissions;
using System.Runtime.CompilerServices;

internal partial class FormulaEvaluator {
    /// <summary>
    /// Children are the source, an optional row and an optional column; an absent or empty row or
    /// column argument counts as 1. A row of 0 selects a whole column, and a column of 0 selects a
    /// whole row.
    /// </summary>
    private object EvaluateFunction(FormulaNode3 node, EvalContext context) {
        int stringKey = 15;
        if (node.GetChildren() == null) {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + context.GetLookupSource().GetSheet().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + context.GetAddress());
        }

        object source = EvaluateOperand((FormulaNode3)node.GetChildren()[0], context);
        // The default is a double, so an omitted argument passes the later double check.
        object rowValue = 1d;
        if (node.GetChildren().Count > 1) {
            FormulaNode3 rowNode = (FormulaNode3)node.GetChildren()[1];
            if (!rowNode.IsEmpty()) {
                rowValue = EvaluateOperand(rowNode, context);
                rowValue = ValueConverter.ConvertToNumber(rowValue, Context.GetSettings().GetConversionOptions());
                // An ErrorValue from converting the row is returned as the result before the
                // column is evaluated.
                if (rowValue != null && rowValue is ErrorValue) {
                    return rowValue;
                }
            }
        }

        object columnValue = 1d;
        if (node.GetChildren().Count > 2) {
            FormulaNode3 columnNode = (FormulaNode3)node.GetChildren()[2];
            if (!columnNode.IsEmpty()) {
                columnValue = EvaluateOperand(columnNode, context);
                columnValue = ValueConverter.ConvertToNumber(columnValue, Context.GetSettings().GetConversionOptions());
                if (columnValue != null && columnValue is ErrorValue) {
                    return columnValue;
                }
            }
        }

        // Anything conversion left as a non-double, including null, gives ErrorValue.Value.
        if (!(rowValue is double) || !(columnValue is double)) {
            return ErrorValue.Value;
        }

        if (source is Array) {
            object[] rows = (object[])source;
            if (rows.Length == 0) {
                return ErrorValue.Reference;
            }
            // The cast truncates, so a row argument of 2.9 selects row 2.
            int index = (int)NumberConverter.ToDouble(rowValue);
            // Row 0 takes the chosen column from every row. For example, rows {{a,b},{c,d}} with
            // column 2 give index 1 and the result {{b},{d}}. A single-row array gives the bare
            // element instead.
            if (index == 0) {
                index = (int)NumberConverter.ToDouble(columnValue);
                index--;
                object[] row = (object[])rows[0];
                if (index < 0 || index > row.Length - 1) {
                    return ErrorValue.Reference;
                }
                if (rows.Length == 1) {
                    return row[index];
                }
                // Each entry is a one-element row, so the result is an n×1 matrix.
                object[][] column = new object[rows.Length][];
                for (int k = 0; k < rows.Length; k++) {
                    row = (object[])rows[k];
                    column[k] = new object[] { row[index] };
                }
                return column;
            }

            index--;
            // In a single-row array, a row number past the row count is used as a position within
            // that row. For example, {{a,b,c}} with row 3 gives index 2 and returns c.
            if (index > rows.Length - 1) {
                if (rows.Length != 1) {
                    return ErrorValue.Reference;
                }
                object[] singleRow = (object[])rows[0];
                if (index >= singleRow.Length) {
                    return ErrorValue.Reference;
                }
                return singleRow[index];
            }
            if (index < 0) {
                return ErrorValue.Reference;
            }

            rows = (object[])rows[index];
            index = (int)NumberConverter.ToDouble(columnValue);
            // Column 0 returns the whole chosen row wrapped as a one-row matrix, or its bare value
            // when the row has one element.
            if (index == 0) {
                if (rows.Length != 1) {
                    return new object[] { rows };
                }
                return rows[0];
            }
            index--;
            if (index > rows.Length - 1) {
                return ErrorValue.Reference;
            }
            return rows[index];
        }

        // A scalar source accepts only row 1 and column 1 and returns itself; any other position
        // gives ErrorValue.Reference.
        if (!(source is CellReference)) {
            if ((int)NumberConverter.ToDouble(rowValue) != 1 || (int)NumberConverter.ToDouble(columnValue) != 1) {
                return ErrorValue.Reference;
            }
            return source;
        }

        CellReference reference = (CellReference)source;
        // Cells are read through the lookup source of the sheet the reference names, not the sheet
        // of the current context.
        ArrayLookupSource lookup = Context.GetWorksheets().GetItem(reference.SheetIndex).GetLookupSource();
        RangeBounds bounds = reference.Bounds;
        int rowOffset = (int)NumberConverter.ToDouble(rowValue);
        int columnOffset = (int)NumberConverter.ToDouble(columnValue);

        // Row 0 keeps every row of the range and narrows the columns to the one chosen, or keeps
        // all columns when the column is also 0.
        if (rowOffset == 0) {
            int firstColumn;
            int lastColumn;
            if (columnOffset == 0) {
                firstColumn = bounds.FirstColumn;
                lastColumn = bounds.LastColumn;
            } else {
                columnOffset--;
                lastColumn = firstColumn = bounds.FirstColumn + columnOffset;
            }
            if (firstColumn > bounds.LastColumn) {
                return ErrorValue.Reference;
            }
            // A one-row range collapses to a single cell read; a missing cell yields null.
            if (bounds.FirstRow == bounds.LastRow) {
                EvalContext cell = lookup.GetCell(bounds.FirstRow, firstColumn);
                if (cell == null) {
                    return null;
                }
                return ReadCell(cell);
            }
            string parentName;
            // When the parent node's name matches, the reference's own bounds are overwritten with
            // the chosen columns and the reference is returned, rather than its values.
            if (node.GetParent() != null && (parentName = node.GetParent().GetName()) != null
                && parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                bounds.FirstColumn = firstColumn;
                bounds.LastColumn = lastColumn;
                reference.Bounds = bounds;
                return reference;
            }
            // Otherwise the selected columns are evaluated to values through EvaluateNode.
            return EvaluateNode(node, lookup.GetSheet(), context, bounds.FirstRow, bounds.LastRow, firstColumn, lastColumn, false, true);
        }

        // Column 0 with a nonzero row selects that one row across all of the range's columns.
        if (columnOffset == 0) {
            rowOffset--;
            int targetRow = bounds.FirstRow + rowOffset;
            if (targetRow > bounds.LastRow) {
                return ErrorValue.Reference;
            }
            if (bounds.FirstColumn == bounds.LastColumn) {
                EvalContext cell = lookup.GetCell(targetRow, bounds.FirstColumn);
                if (cell == null) {
                    return null;
                }
                return ReadCell(cell);
            }
            string parentName;
            if (node.GetParent() != null && (parentName = node.GetParent().GetName()) != null
                && parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                bounds.FirstRow = targetRow;
                bounds.LastRow = targetRow;
                reference.Bounds = bounds;
                return reference;
            }
            // FillValueMatrix builds the values of the single target row across the range's
            // columns.
            return FillValueMatrix(node, lookup.GetSheet(), context, targetRow, targetRow, bounds.FirstColumn, bounds.LastColumn, false);
        }

        rowOffset--;
        columnOffset--;
        // For a one-row range, the row argument is treated as a column number. For example, A1:E1
        // with row 3 and column 1 gives a row offset of 2, which becomes column offset 2 and
        // selects C1.
        if (bounds.FirstRow == bounds.LastRow && rowOffset > 0) {
            columnOffset = rowOffset;
            rowOffset = 0;
        }
        // Only the upper bounds are checked; both offsets are then added to the range's first row
        // and column.
        if (bounds.FirstRow + rowOffset > bounds.LastRow) {
            return ErrorValue.Reference;
        }
        if (bounds.FirstColumn + columnOffset > bounds.LastColumn) {
            return ErrorValue.Reference;
        }
        int resultRow = bounds.FirstRow + rowOffset;
        int resultColumn = bounds.FirstColumn + columnOffset;

        // If the parent's name matches, the name check moves one level up to the grandparent. A
        // match with either of the two names narrows the reference to the single result cell.
        if (node.GetParent() != null) {
            string name = node.GetParent().GetName();
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                name = node.GetParent().GetParent().GetName();
            }
            if (name != null
                && (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
                    || name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
                bounds.LastRow = bounds.FirstRow = resultRow;
                bounds.LastColumn = bounds.FirstColumn = resultColumn;
                reference.Bounds = bounds;
                return reference;
            }
        }

        // Otherwise the target cell's value is returned, or null when no cell exists there.
        EvalContext target = lookup.GetCell(resultRow, resultColumn);
        if (target == null) {
            return null;
        }
        return ReadCell(target);
    }

    /// <summary>
    /// With one child, ResolveCellValue gets true. With two children, the second decides the flag:
    /// a boolean is passed as is, and a double gives true when it has a fractional part and false
    /// when it is whole. For example, 2.5 minus its truncation 2 leaves 0.5, so the flag is true; 3
    /// gives false. Any other type gives ErrorValue.Reference.
    /// </summary>
    private object EvaluateRounding(FormulaNode3 node, EvalContext context) {
        int stringKey = 0;
        if (node.GetChildren().Count == 1) {
            return ResolveCellValue(node, context, true);
        }
        // Zero children, or three or more, throw a wrong-argument-count exception.
        if (node.GetChildren().Count != 2) {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + context.GetLookupSource().GetSheet().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + context.GetAddress());
        }

        FormulaNode3 argument = (FormulaNode3)node.GetChildren()[1];
        object value = EvaluateOperand(argument, context);
        // Null maps to TypeCode.Empty, so it falls through to ErrorValue.Reference.
        TypeCode typeCode = value == null ? TypeCode.Empty : Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean) {
            return ResolveCellValue(node, context, (bool)value);
        }
        if (typeCode == TypeCode.Double) {
            double number = (double)value;
            if (!(Math.Abs(number - (int)number) < double.Epsilon)) {
                return ResolveCellValue(node, context, true);
            }
            return ResolveCellValue(node, context, false);
        }
        return ErrorValue.Reference;
    }
}
