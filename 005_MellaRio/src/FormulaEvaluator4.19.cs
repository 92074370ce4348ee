/*
 * Evaluates three kinds of formula nodes for FormulaEvaluator4: a conditional choice between
 * branches, a positional lookup into a reference or array, and a call that picks a boolean flag
 * before delegating to EvaluateNode2. Each evaluator gets its operands by calling Evaluate on
 * child nodes. The first two return any ErrorValue they meet rather than throwing. All three throw
 * FormulaException when the child list does not fit. Scalars are coerced with ValueConverter.amjt
 * or amjs against this.Context.afok().zqz(). Arrays are handled as jagged object[][] rows, and
 * references are narrowed through their CellBounds and read from the sheet table.
 */
using System;

internal partial class FormulaEvaluator4
{
    /// <summary>
    /// Chooses between the second and optional third child according to the first. A scalar
    /// condition evaluates only the chosen branch. An array condition evaluates both branches up
    /// front and picks element by element, so the result follows the condition's shape.
    /// </summary>
    private object EvaluateArrayArguments(RecordNode node, Cell4 cell)
    {
        // Only two or three children are accepted; any other count throws instead of producing an
        // error value.
        if (node.Children == null || (node.Children.Count != 2 && node.Children.Count != 3))
        {
            throw new FormulaException(ErrorCode3.Value, "#VALUE!" + cell.uay().agqk().loo() + "#VALUE!" + cell.FormatPosition());
        }

        object condition = this.Evaluate((RecordNode)node.Children[0], cell);
        if (condition is ErrorValue)
        {
            return condition;
        }

        // Read before either branch runs, but only consulted in the array path, where a marked
        // true branch yields AngleUnits.mjl in place of its values.
        bool trueMarked = ((RecordNode)node.Children[1]).IsMarked;
        if (!(condition is object[][]))
        {
            // A condition that does not coerce to bool comes back as some other value, and that
            // value is returned as the result.
            object converted = ValueConverter.amjt(condition, this.Context.afok().zqz());
            if (!(converted is bool))
            {
                return converted;
            }
            if ((bool)converted)
            {
                return this.Evaluate((RecordNode)node.Children[1], cell);
            }
            // With no third child, a false condition yields false itself rather than an empty
            // value.
            if (node.Children.Count != 2)
            {
                return this.Evaluate((RecordNode)node.Children[2], cell);
            }
            return false;
        }

        object trueValue = this.Evaluate((RecordNode)node.Children[1], cell);
        object falseValue = null;
        if (node.Children.Count == 3)
        {
            falseValue = this.Evaluate((RecordNode)node.Children[2], cell);
        }

        object[] arguments = new object[3];
        arguments[0] = condition;
        arguments[1] = trueValue;
        arguments[2] = falseValue;
        // The loop indexes the branch arrays with the condition's row and column positions. The
        // false slot is null in the two-child form, hence the null checks below.
        object[] extracted = NestedArrayZalnenor.ReshapeObjectArray(arguments);
        object[][] conditions = (object[][])extracted[0];
        object[][] trueValues = (object[][])extracted[1];
        object[][] falseValues = (object[][])extracted[2];
        object[][] results = new object[conditions.Length][];

        for (int row = 0; row < conditions.Length; row++)
        {
            // A missing condition row leaves a null row in the result.
            if (conditions[row] == null)
            {
                continue;
            }
            object[] rowValues = conditions[row];
            results[row] = new object[rowValues.Length];
            for (int column = 0; column < rowValues.Length; column++)
            {
                // Any element that does not coerce to bool aborts the whole array and becomes the
                // result.
                object test = ValueConverter.amjt(rowValues[column], this.Context.afok().zqz());
                if (!(test is bool))
                {
                    return test;
                }
                if ((bool)test)
                {
                    if (trueMarked)
                    {
                        results[row][column] = AngleUnits.mjl;
                    }
                    else if (trueValues != null && trueValues[row] != null)
                    {
                        results[row][column] = trueValues[row][column];
                    }
                }
                else if (node.Children.Count != 2)
                {
                    // Positions whose false-branch row is missing stay null.
                    if (falseValues != null && falseValues[row] != null)
                    {
                        results[row][column] = falseValues[row][column];
                    }
                }
                else
                {
                    results[row][column] = false;
                }
            }
        }
        return results;
    }

    /// <summary>
    /// Positional lookup. Child 0 is the source, child 1 the row number (default 1) and child 2 the
    /// column number (default 1). Zero in a position selects a whole column or row. References
    /// resolve to cell values or, under certain parents, to a narrowed RangeReference; arrays are
    /// sliced directly.
    /// </summary>
    private object EvaluateRangeArguments(RecordNode node, Cell4 cell)
    {
        if (node.Children == null)
        {
            throw new FormulaException(ErrorCode3.Value, "#VALUE!" + cell.uay().agqk().loo() + "#VALUE!" + cell.FormatPosition());
        }

        object value = this.Evaluate((RecordNode)node.Children[0], cell);
        if (value is ErrorValue)
        {
            return value;
        }

        // A marked row child counts as row 0, whereas a marked column child keeps the default of
        // 1.
        object rowArgument = 1d;
        if (node.Children.Count > 1)
        {
            RecordNode rowNode = (RecordNode)node.Children[1];
            if (rowNode.IsMarked)
            {
                rowArgument = 0d;
            }
            else
            {
                rowArgument = this.Evaluate(rowNode, cell);
                rowArgument = ValueConverter.amjs(rowArgument, this.Context.afok().zqz());
                if (rowArgument is ErrorValue)
                {
                    return rowArgument;
                }
            }
        }

        object columnArgument = 1d;
        if (node.Children.Count > 2)
        {
            RecordNode columnNode = (RecordNode)node.Children[2];
            if (!columnNode.IsMarked)
            {
                columnArgument = this.Evaluate(columnNode, cell);
                columnArgument = ValueConverter.amjs(columnArgument, this.Context.afok().zqz());
                if (columnArgument is ErrorValue)
                {
                    return columnArgument;
                }
            }
        }

        // A coerced argument that is neither an error nor a double gives ErrorValue.Value.
        if (!(rowArgument is double) || !(columnArgument is double))
        {
            return ErrorValue.Value;
        }

        if (value is RangeReference)
        {
            RangeReference reference = (RangeReference)value;
            RecordTable3 table = this.Context.afos().tdj(reference.bbga).loi();
            CellBounds bounds = reference.bbgc;
            // The casts truncate, so a row argument of 2.9 selects row 2.
            int rowIndex = (int)ValueConverter3.ToDouble(rowArgument);
            int columnIndex = (int)ValueConverter3.ToDouble(columnArgument);

            // Row 0 selects columns. Column 0 keeps every column from aees to Bottom. Otherwise it
            // keeps the single column aees plus the one-based index minus one, so column 3 with
            // aees 5 is column 7.
            if (rowIndex == 0)
            {
                int firstColumn;
                int lastColumn;
                if (columnIndex == 0)
                {
                    firstColumn = bounds.aees;
                    lastColumn = bounds.Bottom;
                }
                else
                {
                    columnIndex--;
                    lastColumn = firstColumn = bounds.aees + columnIndex;
                }

                // When Left equals aeer the range spans one row, so the selection is one cell; an
                // absent cell gives null.
                if (bounds.Left == bounds.aeer)
                {
                    Cell4 singleCell = table.agqt(bounds.Left, firstColumn);
                    if (singleCell == null)
                    {
                        return null;
                    }
                    return this.ResolveCellValue(singleCell);
                }

                // Under a Texty parent the reference itself is returned, with the edited bounds
                // written back into reference.bbgc.
                if (node.Parent != null && node.Parent.Name == "Texty")
                {
                    bounds.aees = firstColumn;
                    bounds.Bottom = lastColumn;
                    reference.bbgc = bounds;
                    return reference;
                }
                return this.ResolveValue(node, table.agqk(), cell, bounds.Left, bounds.aeer, firstColumn, lastColumn, false, true);
            }

            // Column 0 selects one whole row counted from Left. For example, with Left 4 and aeer
            // 6, row 3 gives target row 6, while row 4 gives ErrorValue.Reference.
            if (columnIndex == 0)
            {
                rowIndex--;
                int targetRow = bounds.Left + rowIndex;
                if (targetRow > bounds.aeer)
                {
                    return ErrorValue.Reference;
                }

                // A single-column range reduces to one cell.
                if (bounds.aees == bounds.Bottom)
                {
                    Cell4 singleCell = table.agqt(targetRow, bounds.aees);
                    if (singleCell == null)
                    {
                        return null;
                    }
                    return this.ResolveCellValue(singleCell);
                }

                if (node.Parent != null && node.Parent.Name == "Texty")
                {
                    bounds.Left = targetRow;
                    bounds.aeer = targetRow;
                    reference.bbgc = bounds;
                    return reference;
                }
                return this.EvaluateArrayOrDefault(node, table.agqk(), cell, targetRow, targetRow, bounds.aees, bounds.Bottom, false);
            }

            rowIndex--;
            columnIndex--;
            // In a one-row range, a nonzero row number is read as a column position and the column
            // argument is discarded. So row 3 picks the third column: rowIndex 2 becomes
            // columnIndex 2.
            if (bounds.Left == bounds.aeer && rowIndex > 0)
            {
                columnIndex = rowIndex;
                rowIndex = 0;
            }
            // Positions past aeer or Bottom give ErrorValue.Reference.
            if (bounds.Left + rowIndex > bounds.aeer || bounds.aees + columnIndex > bounds.Bottom)
            {
                return ErrorValue.Reference;
            }

            int row = bounds.Left + rowIndex;
            int column = bounds.aees + columnIndex;
            string parentName = null;
            if (node.Parent != null)
            {
                parentName = node.Parent.Name;
                // A Group2 parent is looked through, so the grandparent's name decides.
                if (parentName == "Group2")
                {
                    parentName = node.Parent.Parent.Name;
                }
            }

            // Under Not2 or Texty the reference collapses to the single selected cell instead of
            // being read.
            if (parentName != null && (parentName == "Not2" || parentName == "Texty"))
            {
                bounds.aeer = row;
                bounds.Left = row;
                bounds.Bottom = column;
                bounds.aees = column;
                reference.bbgc = bounds;
                return reference;
            }

            Cell4 targetCell = table.agqt(row, column);
            if (targetCell == null)
            {
                return null;
            }
            return this.ResolveCellValue(targetCell);
        }

        // A scalar source only allows position 1,1, so a marked row, which counts as 0, gives
        // ErrorValue.Reference.
        if (!(value is System.Array))
        {
            if ((int)ValueConverter3.ToDouble(rowArgument) != 1)
            {
                return ErrorValue.Reference;
            }
            if ((int)ValueConverter3.ToDouble(columnArgument) != 1)
            {
                return ErrorValue.Reference;
            }
            return value;
        }

        // Arrays are read as rows of object[]; an empty array has nothing to index.
        object[] rows = (object[])value;
        if (rows.Length == 0)
        {
            return ErrorValue.Reference;
        }

        int index = (int)ValueConverter3.ToDouble(rowArgument);
        // Row 0 extracts a column, with its index checked against the first row only. A one-wide
        // array returns the element itself; otherwise the result is an N by 1 jagged array.
        if (index == 0)
        {
            index = (int)ValueConverter3.ToDouble(columnArgument);
            index--;
            object[] firstRow = (object[])rows[0];
            if (index < 0 || index > firstRow.Length - 1)
            {
                return ErrorValue.Reference;
            }
            if (firstRow.Length == 1)
            {
                return firstRow[index];
            }

            object[][] columnValues = new object[rows.Length][];
            for (int i = 0; i < rows.Length; i++)
            {
                object[] rowValues = (object[])rows[i];
                columnValues[i] = new object[1] { rowValues[index] };
            }
            return columnValues;
        }

        index--;
        // A row number past the last row is accepted only for a single-row array, where it is read
        // as a column position. For example, row 3 in a 1 by 5 array returns its third element.
        if (index > rows.Length - 1)
        {
            if (rows.Length != 1)
            {
                return ErrorValue.Reference;
            }
            object[] onlyRow = (object[])rows[0];
            if (index >= onlyRow.Length)
            {
                return ErrorValue.Reference;
            }
            return onlyRow[index];
        }

        rows = (object[])rows[index];
        index = (int)ValueConverter3.ToDouble(columnArgument);
        // Column 0 returns the whole chosen row, wrapped as a one-row jagged array unless it holds
        // a single value.
        if (index == 0)
        {
            if (rows.Length != 1)
            {
                return new object[1] { rows };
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
    /// Calls EvaluateNode2 with a flag taken from an optional second child. An absent child means
    /// true and a boolean passes through unchanged. A number gives false when whole and true when
    /// fractional. Any other mode, including null or an error value, gives ErrorValue.Reference.
    /// </summary>
    private object EvaluateTypeTest(RecordNode node, Cell4 cell)
    {
        if (node.Children.Count == 1)
        {
            return this.EvaluateNode2(node, cell, true);
        }
        if (node.Children.Count != 2)
        {
            throw new FormulaException(ErrorCode3.Value, "#VALUE!" + cell.uay().agqk().loo() + "#VALUE!" + cell.FormatPosition());
        }

        RecordNode modeNode = (RecordNode)node.Children[1];
        object mode = this.Evaluate(modeNode, cell);
        TypeCode typeCode = mode == null ? TypeCode.Empty : Type.GetTypeCode(mode.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            return this.EvaluateNode2(node, cell, (bool)mode);
        }
        if (typeCode == TypeCode.Double)
        {
            double number = (double)mode;
            // The difference falls below double.Epsilon only when the number has no fractional
            // part, so 2.0 gives false and 2.5 gives true.
            if (Math.Abs(number - (int)number) < double.Epsilon)
            {
                return this.EvaluateNode2(node, cell, false);
            }
            return this.EvaluateNode2(node, cell, true);
        }
        return ErrorValue.Reference;
    }
}
