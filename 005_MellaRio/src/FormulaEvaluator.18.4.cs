/*
 * Evaluates three formula functions for FormulaEvaluator: a conditional that picks between two
 * branch values, a lookup that takes a cell, row, column or element from a sheet range or
 * in-memory array by 1-based position, and a function whose second argument sets a boolean flag
 * passed on to EvaluateFormula. Each method reads its operands from the node's argument list and
 * evaluates them through EvaluateOperand2. Where a value must become a bool or number, it is
 * converted with the culture from the engine settings. A bad argument list throws FormulaException
 * carrying the sheet name and cell reference, while evaluation problems come back as ErrorValue
 * results instead of exceptions.
 */
using System;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Selects between the second and third arguments by the first. A scalar condition is converted
    /// to bool and only the chosen branch is evaluated; an array condition evaluates both branches
    /// and chooses cell by cell.
    /// </summary>
    private object EvaluateArgument(FormulaNode node, EvaluationContext context)
    {
        var arguments = node.GetArguments();
        // Exactly two or three arguments are accepted; without a third, a false condition yields
        // the boolean false.
        if (arguments == null || (arguments.Count != 2 && arguments.Count != 3))
        {
            throw new FormulaException(ErrorCode2.WrongArgumentCount, "" + context.GetSheetData().GetSheet().GetName() + "" + context.GetCellReference());
        }

        object condition = EvaluateOperand2((FormulaNode)arguments[0], context);
        // An error in the condition is returned before any branch is evaluated.
        if (condition is ErrorValue)
        {
            return condition;
        }

        // Recorded up front because, in the array path, an empty true branch fills matching cells
        // with AngleScale.EmptyValue rather than with its evaluated value.
        bool trueBranchEmpty = ((FormulaNode)arguments[1]).IsEmpty();

        if (!(condition is object[][]))
        {
            object flag = ValueConverter.ToBoolean(condition, Engine.GetSettings().GetCulture());
            // A non-bool result from the conversion is the conversion's error and becomes the
            // result.
            if (!(flag is bool))
            {
                return flag;
            }
            if ((bool)flag)
            {
                return EvaluateOperand2((FormulaNode)arguments[1], context);
            }
            if (arguments.Count == 2)
            {
                return false;
            }
            return EvaluateOperand2((FormulaNode)arguments[2], context);
        }

        // Both branches are evaluated because different cells may need different branches;
        // falseValue stays null with two arguments.
        object trueValue = EvaluateOperand2((FormulaNode)arguments[1], context);
        object falseValue = null;
        if (arguments.Count == 3)
        {
            falseValue = EvaluateOperand2((FormulaNode)arguments[2], context);
        }

        // Broadcasting brings condition and branches to common jagged shapes, so one row and
        // column index addresses all three.
        object[] broadcast = ArrayBroadcaster.Broadcast(new object[] { condition, trueValue, falseValue });
        object[][] conditions = (object[][])broadcast[0];
        object[][] trueValues = (object[][])broadcast[1];
        object[][] falseValues = (object[][])broadcast[2];
        object[][] result = new object[conditions.Length][];

        for (int row = 0; row < conditions.Length; row++)
        {
            // Rows the broadcast left null stay null in the result.
            if (conditions[row] == null)
            {
                continue;
            }

            object[] rowConditions = conditions[row];
            result[row] = new object[rowConditions.Length];
            for (int column = 0; column < rowConditions.Length; column++)
            {
                object cellFlag = ValueConverter.ToBoolean(rowConditions[column], Engine.GetSettings().GetCulture());
                if (!(cellFlag is bool))
                {
                    // A single unconvertible cell aborts the whole array, and its error becomes
                    // the formula result.
                    return cellFlag;
                }

                if ((bool)cellFlag)
                {
                    if (trueBranchEmpty)
                    {
                        result[row][column] = AngleScale.EmptyValue;
                    }
                    else if (trueValues != null && trueValues[row] != null)
                    {
                        // Cells whose branch row is missing are left null.
                        result[row][column] = trueValues[row][column];
                    }
                }
                else if (arguments.Count == 2)
                {
                    // With no third argument a false cell becomes the boolean false, as in the
                    // scalar path.
                    result[row][column] = false;
                }
                else if (falseValues != null && falseValues[row] != null)
                {
                    result[row][column] = falseValues[row][column];
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the item at a 1-based row and column of a reference or array; row 0 selects a whole
    /// column and column 0 a whole row. Both positions default to 1, and the int casts truncate
    /// fractions, so 2.7 picks position 2.
    /// </summary>
    private object EvaluateArrayArgument(FormulaNode node, EvaluationContext context)
    {
        var arguments = node.GetArguments();
        if (arguments == null)
        {
            throw new FormulaException(ErrorCode2.WrongArgumentCount, "" + context.GetSheetData().GetSheet().GetName() + "" + context.GetCellReference());
        }

        object reference = EvaluateOperand2((FormulaNode)arguments[0], context);
        if (reference is ErrorValue)
        {
            return reference;
        }

        object rowValue = 1d;
        if (arguments.Count > 1)
        {
            FormulaNode rowNode = (FormulaNode)arguments[1];
            // An empty row argument means 0, a whole-column request, whereas an empty column
            // argument keeps the default of 1.
            if (rowNode.IsEmpty())
            {
                rowValue = 0d;
            }
            else
            {
                rowValue = EvaluateOperand2(rowNode, context);
                rowValue = ValueConverter.ToNumber(rowValue, Engine.GetSettings().GetCulture());
                if (rowValue is ErrorValue)
                {
                    return rowValue;
                }
            }
        }

        object columnValue = 1d;
        if (arguments.Count > 2)
        {
            FormulaNode columnNode = (FormulaNode)arguments[2];
            if (!columnNode.IsEmpty())
            {
                columnValue = EvaluateOperand2(columnNode, context);
                columnValue = ValueConverter.ToNumber(columnValue, Engine.GetSettings().GetCulture());
                if (columnValue is ErrorValue)
                {
                    return columnValue;
                }
            }
        }

        // Conversion gave no error but also no double, so the result is the value error.
        if (!(rowValue is double) || !(columnValue is double))
        {
            return ErrorValue.Value;
        }

        // A sheet reference is resolved against the sheet at the entry's index, within the entry's
        // range.
        if (reference is LayoutEntry)
        {
            LayoutEntry entry = (LayoutEntry)reference;
            Workbook3 sheetData = Engine.GetSheets().GetSheetAt(entry.SheetIndex).GetSheetData();
            CellRange range = entry.Range;
            int rowIndex = (int)NumberConverter2.ToDouble(rowValue);
            int columnIndex = (int)NumberConverter2.ToDouble(columnValue);

            // Row 0 asks for a column: column 0 keeps every column, otherwise one column offset
            // from FirstColumn, so range B2:D5 with column 2 gives column C.
            if (rowIndex == 0)
            {
                int firstColumn = 0;
                int lastColumn = 0;
                if (columnIndex == 0)
                {
                    firstColumn = range.FirstColumn;
                    lastColumn = range.LastColumn;
                }
                else
                {
                    columnIndex--;
                    firstColumn = lastColumn = range.FirstColumn + columnIndex;
                }

                // A one-row range yields just the cell at the first selected column, or null when
                // that cell doesn't exist.
                if (range.FirstRow == range.LastRow)
                {
                    EvaluationContext cell = sheetData.GetCell(range.FirstRow, firstColumn);
                    if (cell == null)
                    {
                        return null;
                    }
                    return GetOrCreateEntry(cell);
                }

                // Under one specific parent function the entry itself, with its range narrowed, is
                // returned as a reference instead of values.
                if (node.GetParent() != null && node.GetParent().GetName() == "")
                {
                    range.FirstColumn = firstColumn;
                    range.LastColumn = lastColumn;
                    entry.Range = range;
                    return entry;
                }

                // Otherwise the cell values of the selected columns are read.
                return ResolveCellValue(node, sheetData.GetSheet(), context, range.FirstRow, range.LastRow, firstColumn, lastColumn, false, true);
            }

            if (columnIndex == 0)
            {
                rowIndex--;
                int targetRow = range.FirstRow + rowIndex;
                // A target row past the range's last row is a reference error.
                if (targetRow > range.LastRow)
                {
                    return ErrorValue.Reference;
                }

                if (range.FirstColumn == range.LastColumn)
                {
                    EvaluationContext rowCell = sheetData.GetCell(targetRow, range.FirstColumn);
                    if (rowCell == null)
                    {
                        return null;
                    }
                    return GetOrCreateEntry(rowCell);
                }

                if (node.GetParent() != null && node.GetParent().GetName() == "")
                {
                    range.FirstRow = targetRow;
                    range.LastRow = targetRow;
                    entry.Range = range;
                    return entry;
                }

                return ReadObjectMatrix(node, sheetData.GetSheet(), context, targetRow, targetRow, range.FirstColumn, range.LastColumn, false);
            }

            rowIndex--;
            columnIndex--;
            // On a one-row range the row number is taken as the column, so A1:E1 with row 3 and
            // column 1 becomes row 0, column 2 and selects C1.
            if (range.FirstRow == range.LastRow && rowIndex > 0)
            {
                columnIndex = rowIndex;
                rowIndex = 0;
            }

            // Positions past the range's last row or column give a reference error.
            if (range.FirstRow + rowIndex > range.LastRow || range.FirstColumn + columnIndex > range.LastColumn)
            {
                return ErrorValue.Reference;
            }

            int cellRow = range.FirstRow + rowIndex;
            int cellColumn = range.FirstColumn + columnIndex;

            // When the parent, or for one parent name the grandparent, matches, a single-cell
            // reference entry is returned instead of the cell's value.
            if (node.GetParent() != null)
            {
                string functionName = node.GetParent().GetName();
                if (functionName == "")
                {
                    functionName = node.GetParent().GetParent().GetName();
                }

                if (functionName == "" || functionName == "")
                {
                    range.FirstRow = range.LastRow = cellRow;
                    range.FirstColumn = range.LastColumn = cellColumn;
                    entry.Range = range;
                    return entry;
                }
            }

            // A cell absent from the sheet data yields null.
            EvaluationContext target = sheetData.GetCell(cellRow, cellColumn);
            if (target == null)
            {
                return null;
            }
            return GetOrCreateEntry(target);
        }

        // A scalar acts as a 1x1 array: only position (1,1) returns it.
        if (!(reference is Array))
        {
            if ((int)NumberConverter2.ToDouble(rowValue) != 1 || (int)NumberConverter2.ToDouble(columnValue) != 1)
            {
                return ErrorValue.Reference;
            }
            return reference;
        }

        object[] rows = (object[])reference;
        if (rows.Length == 0)
        {
            return ErrorValue.Reference;
        }

        int index = (int)NumberConverter2.ToDouble(rowValue);
        // Row 0 extracts a column, checked against the first row's length; a one-row array returns
        // the single element, otherwise an n-by-1 array is built.
        if (index == 0)
        {
            index = (int)NumberConverter2.ToDouble(columnValue);
            index--;
            object[] firstRow = (object[])rows[0];
            if (index < 0 || index > firstRow.Length - 1)
            {
                return ErrorValue.Reference;
            }
            if (rows.Length == 1)
            {
                return firstRow[index];
            }

            object[][] column = new object[rows.Length][];
            for (int i = 0; i < rows.Length; i++)
            {
                object[] current = (object[])rows[i];
                column[i] = new object[] { current[index] };
            }
            return column;
        }

        index--;
        // For a one-row array, a row number beyond its rows addresses a column instead, so
        // {10,20,30} with row 3 returns 30.
        if (index > rows.Length - 1)
        {
            if (rows.Length != 1)
            {
                return ErrorValue.Reference;
            }
            object[] singleRow = (object[])rows[0];
            if (index >= singleRow.Length)
            {
                return ErrorValue.Reference;
            }
            return singleRow[index];
        }

        rows = (object[])rows[index];
        index = (int)NumberConverter2.ToDouble(columnValue);
        // Column 0 returns the chosen row: wrapped as a one-row array when it holds more than one
        // element, otherwise its single element.
        if (index == 0)
        {
            if (rows.Length != 1)
            {
                return new object[] { rows };
            }
            return rows[0];
        }

        index--;
        if (index > rows.Length - 1)
        {
            return ErrorValue.Reference;
        }
        return rows[index];
    }

    /// <summary>
    /// Evaluates the node through EvaluateFormula with a flag taken from the second argument; with
    /// only one argument the flag is true. The first argument is not evaluated here.
    /// </summary>
    private object EvaluateLogicalArgument(FormulaNode node, EvaluationContext context)
    {
        if (node.GetArguments().Count == 1)
        {
            return EvaluateFormula(node, context, true);
        }

        if (node.GetArguments().Count != 2)
        {
            throw new FormulaException(ErrorCode2.WrongArgumentCount, "" + context.GetSheetData().GetSheet().GetName() + "" + context.GetCellReference());
        }

        object value = EvaluateOperand2((FormulaNode)node.GetArguments()[1], context);
        // A null value maps to TypeCode.Empty and falls through to the reference error.
        TypeCode typeCode = value == null ? TypeCode.Empty : Type.GetTypeCode(value.GetType());

        if (typeCode == TypeCode.Boolean)
        {
            return EvaluateFormula(node, context, (bool)value);
        }

        if (typeCode == TypeCode.Double)
        {
            double number = (double)value;
            // A whole number passes false and a fractional one passes true: 2.0 gives false, 2.5
            // gives true.
            if (Math.Abs(number - (int)number) < double.Epsilon)
            {
                return EvaluateFormula(node, context, false);
            }
            return EvaluateFormula(node, context, true);
        }

        // Any other type, such as text or an array, gives the reference error.
        return ErrorValue.Reference;
    }
}
