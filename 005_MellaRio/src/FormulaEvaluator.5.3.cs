/*
 * Evaluates single-argument text and value functions and turns one cell or a rectangle of cells on
 * a sheet into formula values. FormatText, TrimStringElements and EvaluateCellValue each evaluate
 * the node's first argument through EvaluateArgument and pass an ErrorValue result back unchanged.
 * ResolveReference reads one cell and shapes the result by the function that owns the reference
 * node: a one-cell reference, a position number, a 0/1 flag, a boolean or the raw value. The three
 * grid builders read a rectangle through ReadCell into a jagged double array and differ only in
 * how blank, error and non-numeric cells are treated.
 */
using System;
using System.Collections.Generic;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Returns the first argument as upper- or lower-case text. Null gives an empty string, and any
    /// other value goes through ToString, so a number is cased in its default string form. ToUpper
    /// and ToLower use the current culture.
    /// </summary>
    private object FormatText(FormulaNode3 node, EvalContext context, bool upperCase)
    {
        FormulaNode3 argument = ((FormulaNode3)(node.GetArguments()[0]));
        object value = this.EvaluateArgument(argument, context);

        if (value is ErrorValue)
        {
            return ((ErrorValue)(value));
        }
        else
        {
            if (value == null)
            {
                return "";
            }
            if (upperCase)
            {
                return value.ToString().ToUpper();
            }
            else
            {
                return value.ToString().ToLower();
            }
        }
    }

    /// <summary>
    /// Trims a single value or every item of a two-level array. A single value is first converted
    /// with ValueConverter.ToText and then trimmed with StringUtil.TrimSpaces. An array is taken as
    /// rows of item arrays and is changed in place.
    /// </summary>
    private object TrimStringElements(FormulaNode3 node, EvalContext context)
    {
        FormulaNode3 argument = ((FormulaNode3)(node.GetArguments()[0]));
        object value = this.EvaluateArgument(argument, context);
        // Null is handled before the error check, so ValueConverter.ToText is never given null.
        if (value == null)
        {
            return "";
        }
        if (value is ErrorValue)
        {
            return value;
        }
        if (!((value is System.Array)))
        {
            // The conversion itself can fail and return an ErrorValue, so the result is checked
            // again before the string cast.
            value = ValueConverter.ToText(value);
            if (value is ErrorValue)
            {
                return value;
            }
            return StringUtil.TrimSpaces(((string)(value)));
        }
        System.Array rows = ((System.Array)(value));
        int rowIndex = 0;
        // Each element of the outer array must itself be an Array, because of the cast on the next
        // line; null rows are skipped.
        while ((rowIndex < rows.Length))
        {
            // for array formula
            System.Array items = ((System.Array)(rows.GetValue(rowIndex)));
            if (items != null)
            {
                int itemIndex = 0;
                while ((itemIndex < items.Length))
                {
                    object item = items.GetValue(itemIndex);
                    // Null items stay null; every other item is replaced by its trimmed string
                    // form. An object row { " a ", 2.0 } therefore ends as { "a", "2" }, with the
                    // number turned into text.
                    if ((item != null))
                    {
                        // Array items use String.Trim, while single values use
                        // StringUtil.TrimSpaces.
                        items.SetValue(item.ToString().Trim(), itemIndex);
                    }
                    itemIndex = (itemIndex + 1);
                }
            }
            rowIndex = (rowIndex + 1);
        }
        // The same array object that the argument produced is returned, now holding the trimmed
        // items.
        return rows;
    }

    /// <summary>
    /// Converts the first argument to a value. Null gives 0, a boolean gives ErrorValue.Value, and
    /// any non-string value such as a number, a date or an error passes through unchanged. Text is
    /// parsed with NameValidator.ParseValue, and text that cannot be turned into a non-text value
    /// gives ErrorValue.Value.
    /// </summary>
    private object EvaluateCellValue(FormulaNode3 node, EvalContext context)
    {
        FormulaNode3 argument = ((FormulaNode3)(node.GetArguments()[0]));
        object value = this.EvaluateArgument(argument, context);
        if ((value == null))
        {
            return 0d;
        }
        System.TypeCode typeCode = (System.Type.GetTypeCode(value.GetType()));
        if ((typeCode == System.TypeCode.Boolean))
        {
            return ((ErrorValue)(ErrorValue.Value));
        }
        // ErrorValue instances report TypeCode.Object, so errors leave through this branch
        // unchanged.
        if ((typeCode != System.TypeCode.String))
        {
            return value;
        }
        string text = value.ToString().Replace("", "");
        if ((text == null || text == ""))
        {
            return ((ErrorValue)(ErrorValue.Value));
        }
        // If parsing still returns a string, the text was not recognised as a number or other
        // typed value, so the value error is returned.
        value = NameValidator.ParseValue(text, true);
        if ((value is string))
        {
            return ((ErrorValue)(ErrorValue.Value));
        }
        return value;
    }

    /// <summary>
    /// Reads the cell at (row, column) on sheet for the reference node. With no node, or a node
    /// that has no parent, the cell's value is returned directly. Otherwise the parent's name is
    /// looked up in FunctionTable.RangeFunctions, and the index chooses how the cell is presented.
    /// A name that is not found falls through to a plain read in which blank cells become null.
    /// Every path that reads a cell calls Forward with the context before ReadCell.
    /// </summary>
    private object ResolveReference(FormulaNode3 node, Workbook sheet, EvalContext context, int row, int column)
    {
        if ((node == null))
        {
            // On this path a blank cell is not mapped to null; whatever ReadCell returns is passed
            // back.
            EvalContext cell = sheet.GetCells().GetCell(row, column, false);
            this.Forward(context, cell);
            object value = this.ReadCell(cell);
            return value;
        }
        if ((node.GetParent() != null))
        {
            string functionName = node.GetParent().GetName();
            if (functionName != null)
            {
                // The shared name-to-index table is built on first use and then reused for later
                // calls. Its 14 indexes, 0 to 13, match the switch cases below.
                if (FunctionTable.RangeFunctions == null)
                {
                    Dictionary<string, int> functions = new Dictionary<string, int>(14);
                    functions.Add("", 0);
                    functions.Add("", 1);
                    functions.Add("", 2);
                    functions.Add("", 3);
                    functions.Add("", 4);
                    functions.Add("", 5);
                    functions.Add("", 6);
                    functions.Add("", 7);
                    functions.Add("", 8);
                    functions.Add("", 9);
                    functions.Add("", 10);
                    functions.Add("", 11);
                    functions.Add("", 12);
                    functions.Add("", 13);
                    FunctionTable.RangeFunctions = functions;
                }
                int functionIndex;
                if (FunctionTable.RangeFunctions.TryGetValue(functionName, out functionIndex))
                {
                    switch (functionIndex)
                    {
                        // When the node is the parent's second argument, a one-cell CellReference
                        // is returned instead of a value. It carries the sheet index but no Book
                        // or Sheet. In any other position the value is read, and a blank cell
                        // gives null.
                        case 0:
                            {
                                // The cast to object makes this an identity comparison: it asks
                                // whether this exact node instance is argument 1.
                                if (node.GetParent().GetArguments()[1] == (object)node)
                                {
                                    CellReference reference = default(CellReference);
                                    reference.Bounds.FirstRow = row;
                                    reference.Bounds.LastRow = row;
                                    reference.Bounds.FirstColumn = column;
                                    reference.Bounds.LastColumn = column;
                                    reference.SheetIndex = sheet.GetIndex();
                                    return reference;
                                }
                                EvalContext cell = sheet.GetCells().GetCell(row, column, false);
                                this.Forward(context, cell);
                                if (cell.GetKind() == ItemKind.Blank)
                                {
                                    return null;
                                }
                                object value = this.ReadCell(cell);
                                return value;
                            }
                        // Gives the 1-based column number; a zero-based column of 4 returns 5.0.
                        case 1:
                            return (double)(column + 1);
                        // A single cell always counts as 1 here, whatever it contains.
                        case 2:
                        case 3:
                            return 1d;
                        // Returns the raw value; unlike cases 0, 10 and 13, a blank cell is not
                        // turned into null.
                        case 4:
                            {
                                EvalContext cell = sheet.GetCells().GetCell(row, column, false);
                                this.Forward(context, cell);
                                object value = this.ReadCell(cell);
                                return value;
                            }
                        // Returns a 0/1 flag. A null value gives 0. Under HLOOKUP any non-null
                        // value gives 1. Under any other name that maps here, only a double gives
                        // 1, so a text cell gives 0.
                        case 5:
                        case 6:
                            {
                                EvalContext cell = sheet.GetCells().GetCell(row, column, false);
                                this.Forward(context, cell);
                                object value = this.ReadCell(cell);
                                if (value == null)
                                {
                                    return 0d;
                                }
                                if (node.GetParent().GetName() == "HLOOKUP")
                                {
                                    return 1d;
                                }
                                if (System.Type.GetTypeCode(value.GetType()) == System.TypeCode.Double)
                                {
                                    return 1d;
                                }
                                return 0d;
                            }
                        // Uses the two-argument GetCell, whose result is checked for null. Under
                        // INDEX, when the node is not the first argument, the value is returned as
                        // is. Otherwise the value is turned into a boolean: null is false, an
                        // error passes through, and a double is true unless it is zero.
                        case 7:
                        case 8:
                            {
                                EvalContext cell = sheet.GetCells().GetCell(row, column);
                                if (cell == null)
                                {
                                    return null;
                                }
                                this.Forward(context, cell);
                                object value = this.ReadCell(cell);
                                if (node.GetParent().GetName() == "INDEX" && node.GetParent().GetArguments()[0] != (object)node)
                                {
                                    return value;
                                }
                                if (value == null)
                                {
                                    return false;
                                }
                                if (value is ErrorValue)
                                {
                                    return value;
                                }
                                if (System.Type.GetTypeCode(value.GetType()) == System.TypeCode.Double)
                                {
                                    double number = (double)value;
                                    // double.Epsilon is the smallest positive double, so only
                                    // exact zero (or -0) counts as false. A value of 1e-300 gives
                                    // true.
                                    if (System.Math.Abs(number) < double.Epsilon)
                                    {
                                        return false;
                                    }
                                    return true;
                                }
                                if (System.Type.GetTypeCode(value.GetType()) == System.TypeCode.Boolean)
                                {
                                    return (bool)value;
                                }
                                // Upper-casing makes the text comparisons below ignore case. Text
                                // that matches neither literal gives null.
                                string text = value.ToString().ToUpper();
                                if (text == "")
                                {
                                    return true;
                                }
                                if (text == "")
                                {
                                    return false;
                                }
                                return null;
                            }
                        // Gives the 1-based row number; a zero-based row of 9 returns 10.0.
                        case 9:
                            return (double)(row + 1);
                        // Returns the cell value, with a blank cell mapped to null.
                        case 10:
                            {
                                EvalContext cell = sheet.GetCells().GetCell(row, column, false);
                                this.Forward(context, cell);
                                ItemKind kind = cell.GetKind();
                                if (kind == ItemKind.Blank)
                                {
                                    return null;
                                }
                                object value = this.ReadCell(cell);
                                return value;
                            }
                        // Always returns a one-cell reference, whatever the node's position. The
                        // Book is taken from the evaluator's current sheet, and both the sheet
                        // index and the Sheet object are filled in.
                        case 11:
                        case 12:
                            {
                                CellReference reference = default(CellReference);
                                reference.Bounds.FirstRow = row;
                                reference.Bounds.LastRow = row;
                                reference.Bounds.FirstColumn = column;
                                reference.Bounds.LastColumn = column;
                                reference.Book = this.Context.GetSheet().GetBook();
                                reference.SheetIndex = sheet.GetIndex();
                                reference.Sheet = sheet;
                                return reference;
                            }
                        // Works like case 0, except that the reference returned for the second
                        // argument also carries Book and Sheet.
                        case 13:
                            {
                                if (node.GetParent().GetArguments()[1] == (object)node)
                                {
                                    CellReference reference = default(CellReference);
                                    reference.Bounds.FirstRow = row;
                                    reference.Bounds.LastRow = row;
                                    reference.Bounds.FirstColumn = column;
                                    reference.Bounds.LastColumn = column;
                                    reference.SheetIndex = sheet.GetIndex();
                                    reference.Book = this.Context.GetSheet().GetBook();
                                    reference.Sheet = sheet;
                                    return reference;
                                }
                                EvalContext cell = sheet.GetCells().GetCell(row, column, false);
                                this.Forward(context, cell);
                                if (cell.GetKind() == ItemKind.Blank)
                                {
                                    return null;
                                }
                                object value = this.ReadCell(cell);
                                return value;
                            }
                        default:
                            break;
                    }
                }
            }
            // Reached when the parent has no name, or its name is not in the table. Here a blank
            // cell gives null.
            EvalContext otherCell = sheet.GetCells().GetCell(row, column, false);
            this.Forward(context, otherCell);
            if (otherCell.GetKind() == ItemKind.Blank)
            {
                return null;
            }
            object otherValue = this.ReadCell(otherCell);
            return otherValue;
        }
        else
        {
            // With no parent function, the value is returned without mapping blanks to null.
            EvalContext cell = sheet.GetCells().GetCell(row, column, false);
            this.Forward(context, cell);
            object value = this.ReadCell(cell);
            return value;
        }
    }

    /// <summary>
    /// Builds a (lastRow - firstRow + 1) by (lastColumn - firstColumn + 1) grid of numbers; rows
    /// 2..4 and columns 0..1 give a 3x2 grid. A missing cell or a null value becomes 0 when
    /// zeroForBlank is set; otherwise ErrorValue.Value is returned at once and the grid is dropped.
    /// An error cell becomes 0 when zeroForInvalid is set; otherwise that error is returned. Text
    /// and other non-numeric values follow the zeroForInvalid rule.
    /// </summary>
    private object BuildNumericRange(FormulaNode3 node, Workbook sheet, EvalContext context, int firstRow, int lastRow, int firstColumn, int lastColumn, bool zeroForInvalid, bool zeroForBlank)
    {
        // The bounds must satisfy lastRow >= firstRow and lastColumn >= firstColumn. A negative
        // size makes the array allocation throw OverflowException.
        double[][] grid = new double[lastRow - firstRow + 1][];
        int index = 0;
        while ((index <= lastRow - firstRow))
        {
            grid[index] = new double[lastColumn - firstColumn + 1];
            index++;
        }
        int rowIndex = firstRow;
        while ((rowIndex <= lastRow))
        {
            ColumnData rowData = sheet.GetCells().GetRows().GetRow(rowIndex);
            // A row that does not exist stays all zero, whatever zeroForBlank says, because its
            // cells are never visited.
            if (rowData != null)
            {
                int columnIndex = firstColumn;
                while ((columnIndex <= lastColumn))
                {
                    EvalContext cell = rowData.GetCell(columnIndex);
                    if (cell == null)
                    {
                        if (!zeroForBlank)
                        {
                            return ((ErrorValue)(ErrorValue.Value));
                        }
                        grid[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
                    }
                    else
                    {
                        object value = this.ReadCell(cell);
                        if (value == null)
                        {
                            if (!zeroForBlank)
                            {
                                return ((ErrorValue)(ErrorValue.Value));
                            }
                            grid[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
                        }
                        else if (value is ErrorValue)
                        {
                            if (!zeroForInvalid)
                            {
                                return value;
                            }
                            grid[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
                        }
                        else
                        {
                            TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
                            switch (typeCode)
                            {
                                case TypeCode.Double:
                                    grid[rowIndex - firstRow][columnIndex - firstColumn] = ((double)(value));
                                    break;
                                case TypeCode.DateTime:
                                    // Dates are stored as serial numbers, using the workbook's
                                    // 1904 date-system setting from the evaluator context.
                                    grid[rowIndex - firstRow][columnIndex - firstColumn] = DateConverter2.ToSerialNumber(((DateTime)(value)), this.Context.GetSettings().IsDate1904());
                                    break;
                                default:
                                    if (!zeroForInvalid)
                                    {
                                        return ((ErrorValue)(ErrorValue.Value));
                                    }
                                    grid[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
                                    break;
                            }
                        }
                    }
                    columnIndex = (columnIndex + 1);
                }
            }
            rowIndex = (rowIndex + 1);
        }
        return grid;
    }

    /// <summary>
    /// Builds the same grid shape as BuildNumericRange, but with fixed rules. Missing cells and
    /// nulls become 0, the first error cell found is returned in place of the grid, doubles are
    /// copied and dates become serial numbers. Text, booleans and any other type become 0.
    /// </summary>
    private object BuildValueRange(FormulaNode3 node, Workbook sheet, EvalContext context, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        double[][] grid = new double[lastRow - firstRow + 1][];
        int index = 0;
        while ((index <= lastRow - firstRow))
        {
            grid[index] = new double[lastColumn - firstColumn + 1];
            index++;
        }
        int rowIndex = firstRow;
        while ((rowIndex <= lastRow))
        {
            ColumnData rowData = sheet.GetCells().GetRows().GetRow(rowIndex);
            if (rowData != null)
            {
                int columnIndex = firstColumn;
                while ((columnIndex <= lastColumn))
                {
                    EvalContext cell = rowData.GetCell(columnIndex);
                    object value = cell == null ? null : this.ReadCell(cell);
                    if (value == null)
                    {
                        grid[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
                    }
                    else if (value is ErrorValue)
                    {
                        // Returning on the first error means cells after it are not read, and the
                        // partly filled grid is discarded.
                        return value;
                    }
                    else if (value is double)
                    {
                        grid[rowIndex - firstRow][columnIndex - firstColumn] = ((double)(value));
                    }
                    else if (value is DateTime)
                    {
                        grid[rowIndex - firstRow][columnIndex - firstColumn] = DateConverter2.ToSerialNumber(((DateTime)(value)), this.Context.GetSettings().IsDate1904());
                    }
                    else
                    {
                        // Any value that is not null, an error, a double or a DateTime ends here
                        // and is stored as 0.
                        TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
                        switch (typeCode)
                        {
                            case TypeCode.Double:
                                grid[rowIndex - firstRow][columnIndex - firstColumn] = ((double)(value));
                                break;
                            default:
                                grid[rowIndex - firstRow][columnIndex - firstColumn] = 0d;
                                break;
                        }
                    }
                    columnIndex = (columnIndex + 1);
                }
            }
            rowIndex = (rowIndex + 1);
        }
        return grid;
    }

    /// <summary>
    /// Builds the most lenient grid. Only values that are doubles are copied, and every other cell
    /// becomes 0: blank, error, text, boolean and date cells alike. A date cell therefore reads as
    /// 0 here, while BuildValueRange turns it into a serial number.
    /// </summary>
    private object BuildNumberGrid(FormulaNode3 node, Workbook sheet, EvalContext context, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        double[][] grid = new double[lastRow - firstRow + 1][];
        int index = 0;
        while ((index <= lastRow - firstRow))
        {
            grid[index] = new double[lastColumn - firstColumn + 1];
            index++;
        }
        int rowIndex = firstRow;
        while ((rowIndex <= lastRow))
        {
            ColumnData rowData = sheet.GetCells().GetRows().GetRow(rowIndex);
            // As in the other builders, a row missing from the sheet leaves its grid row at zero.
            if (rowData != null)
            {
                int columnIndex = firstColumn;
                while ((columnIndex <= lastColumn))
                {
                    EvalContext cell = rowData.GetCell(columnIndex);
                    object value = cell == null ? null : this.ReadCell(cell);
                    if ((value is double))
                    {
                        grid[rowIndex - firstRow][columnIndex - firstColumn] = ((double)(value));
                    }
                    else
                    {
                        grid[rowIndex - firstRow][columnIndex - firstColumn] = 0;
                    }
                    columnIndex = (columnIndex + 1);
                }
            }
            rowIndex = (rowIndex + 1);
        }
        return grid;
    }
}
