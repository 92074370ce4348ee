internal partial class FormulaEvaluator3
{
    private object FormatTextCase(RecordNode node, Cell4 cell, bool upperCase)
    {
        // Only the first child is read as the argument; any other children are ignored.
        RecordNode argument = (RecordNode)node.Children[0];
        // The operand is evaluated relative to the calling cell, so a reference argument yields
        // that cell's current value.
        object value = EvaluateOperand(argument, cell);
        if (value == null)
        {
            // An empty operand gives an empty string instead of an error, so blank cells pass
            // through text functions as "".
            return "";
        }
        else if (value is ErrorValue)
        {
            // Error values are returned unchanged so an error in the argument reaches the
            // formula's result.
            return value;
        }
        else if (upperCase)
        {
            // Any non-error value, including numbers and booleans, is turned into its ToString
            // text before the case change, and both ToUpper and ToLower follow the current
            // culture.
            return value.ToString().ToUpper();
        }
        else
        {
            return value.ToString().ToLower();
        }
    }

    /// <summary>
    /// Trims text either per element of a jagged array or as one scalar; only the scalar path goes
    /// through ValueConverter and CollapseSpaces.
    /// </summary>
    private object TrimArrayStrings(RecordNode node, Cell4 cell)
    {
        RecordNode argument = (RecordNode)node.Children[0];
        object value = EvaluateOperand(argument, cell);
        if (value == null)
        {
            return "";
        }
        else if (value is ErrorValue)
        {
            return value;
        }
        else if (value is System.Array)
        {
            // Each element of the outer array must itself be a System.Array, because the cast on
            // each row throws on any other element type.
            System.Array rows = (System.Array)value;
            for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                System.Array items = (System.Array)rows.GetValue(rowIndex);
                if (items == null)
                {
                    // Null rows are skipped and stay null in the result.
                    continue;
                }
                for (int itemIndex = 0; itemIndex < items.Length; itemIndex++)
                {
                    object item = items.GetValue(itemIndex);
                    if (item != null)
                    {
                        // The array is changed in place, and every non-null item is replaced by
                        // its trimmed ToString text, so numbers become strings; null items stay
                        // null.
                        items.SetValue(item.ToString().Trim(), itemIndex);
                    }
                }
            }
            // The same array object that came in is returned, now holding the trimmed strings.
            return rows;
        }
        else
        {
            // Scalars are first turned into text by ValueConverter, which can itself give an error
            // that is passed through.
            object text = ValueConverter.ToText(value);
            if (text is ErrorValue)
            {
                return text;
            }
            // The cast to string relies on ToText returning either an ErrorValue or a string.
            return TextByteHelper.CollapseSpaces((string)text);
        }
    }

    /// <summary>
    /// Turns a value into a number or an error: null gives 0, booleans and text that cannot be read
    /// as a value give an error, and other non-string values pass through.
    /// </summary>
    private object NormalizeValue(RecordNode node, Cell4 cell)
    {
        RecordNode argument = (RecordNode)node.Children[0];
        object value = EvaluateOperand(argument, cell);
        if (value == null)
        {
            // An empty operand counts as zero rather than as an error.
            return 0d;
        }
        else
        {
            System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
            if (typeCode == System.TypeCode.Boolean)
            {
                // Booleans are rejected outright instead of being changed to 1 or 0.
                return ErrorValue.Value;
            }
            else if (typeCode != System.TypeCode.String)
            {
                // Numbers, dates and any other non-string values come back unchanged, with no
                // parsing.
                return value;
            }
            else
            {
                // Every space is removed before parsing, so " 1 5 " becomes "15" and inner spaces
                // never make the parse fail.
                string text = value.ToString().Replace(" ", null);
                if (text == "")
                {
                    // Text made only of spaces ends here as an error, not as zero.
                    return ErrorValue.Value;
                }
                else
                {
                    // ParseValue is called with its flag set to true; a result that is still a
                    // string means the text was not read as a non-text value.
                    object parsed = NameValidator.ParseValue(text, true);
                    if (parsed is string)
                    {
                        return ErrorValue.Value;
                    }
                    return parsed;
                }
            }
        }
    }

    /// <summary>
    /// Reads one cell for a reference argument, but first looks at the enclosing function node; for
    /// some functions it returns a reference, a position number, a flag or a truth value instead of
    /// the raw cell value.
    /// </summary>
    private object ReadCellValue(RecordNode node, Worksheet2 sheet, Cell4 target, int row, int column)
    {
        if ((node == null) || (node.Parent == null))
        {
            // With no parent function to look at, the cell is fetched with GetCell(row, column,
            // false), passed to CopyRecord with target, and read directly.
            Cell4 directCell = sheet.GetCellTable().GetCell(row, column, false);
            CopyRecord(target, directCell);
            return ReadCell(directCell);
        }
        RecordNode parent = node.Parent;
        string functionName = parent.Name;
        if (functionName != null)
        {
            // The name-to-index table is built on first use and kept in
            // LookupTables.FunctionIndexes, so later calls only do a dictionary lookup.
            if (LookupTables.FunctionIndexes == null)
            {
                System.Collections.Generic.Dictionary<string, int> indexes = new System.Collections.Generic.Dictionary<string, int>(14);
                indexes.Add("FUNCTION_0", 0);
                indexes.Add("FUNCTION_1", 1);
                indexes.Add("FUNCTION_2", 2);
                indexes.Add("FUNCTION_3", 3);
                indexes.Add("FUNCTION_4", 4);
                indexes.Add("FUNCTION_5", 5);
                indexes.Add("FUNCTION_6", 6);
                indexes.Add("FUNCTION_7", 7);
                indexes.Add("FUNCTION_8", 8);
                indexes.Add("FUNCTION_9", 9);
                indexes.Add("FUNCTION_10", 10);
                indexes.Add("FUNCTION_11", 11);
                indexes.Add("FUNCTION_12", 12);
                indexes.Add("FUNCTION_13", 13);
                LookupTables.FunctionIndexes = indexes;
            }
            int functionIndex;
            // Names that are not in the table, and indexes with no case below such as 10, end in
            // the fallback read after the switch.
            if (LookupTables.FunctionIndexes.TryGetValue(functionName, out functionIndex))
            {
                switch (functionIndex)
                {
                    case 0:
                        // A reference is returned only when this node is the parent's second
                        // child; in any other position the case breaks to the normal cell read.
                        if (parent.Children[1] == (object)node)
                        {
                            // The bounds are set from row and column as below, and only SheetIndex
                            // is filled in, with no WorkbookId or Sheet.
                            RangeReference reference = default(RangeReference);
                            reference.Bounds.Left = row;
                            reference.Bounds.Top = row;
                            reference.Bounds.Right = column;
                            reference.Bounds.Bottom = column;
                            reference.SheetIndex = sheet.GetIndex();
                            return reference;
                        }
                        break;
                    case 1:
                        // Gives the 1-based column number, so column index 0 gives 1.
                        return (double)(column + 1);
                    case 2:
                    case 3:
                        // Both functions get 1 for any single cell, whatever it holds.
                        return 1d;
                    case 4:
                        {
                            // This case reads the cell the same way as the fallback path, except
                            // that no Empty check is made before ReadCell.
                            Cell4 cell = sheet.GetCellTable().GetCell(row, column, false);
                            CopyRecord(target, cell);
                            return ReadCell(cell);
                        }
                    case 5:
                    case 6:
                        {
                            Cell4 cell = sheet.GetCellTable().GetCell(row, column, false);
                            CopyRecord(target, cell);
                            object value = ReadCell(cell);
                            // An empty cell gives 0.
                            if (value == null)
                            {
                                return 0d;
                            }
                            if (parent.Name == "FUNCTION_NAME_A")
                            {
                                return 1d;
                            }
                            // Apart from the name check above, the result is 1 only when the cell
                            // holds a double, so text, booleans, dates and errors give 0.
                            if (System.Type.GetTypeCode(value.GetType()) == System.TypeCode.Double)
                            {
                                return 1d;
                            }
                            return 0d;
                        }
                    case 7:
                    case 8:
                        {
                            // FindCell is used instead of GetCell, and a cell that does not exist
                            // gives null rather than being read as empty.
                            Cell4 cell = sheet.GetCellTable().FindCell(row, column);
                            if (cell == null)
                            {
                                return null;
                            }
                            CopyRecord(target, cell);
                            object value = ReadCell(cell);
                            if ((parent.Name == "FUNCTION_NAME_B") && (parent.Children[0] != (object)node))
                            {
                                return value;
                            }
                            if (value == null)
                            {
                                // A cell that exists but has no value counts as false.
                                return false;
                            }
                            else if (value is ErrorValue)
                            {
                                return value;
                            }
                            System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
                            if (typeCode == System.TypeCode.Double)
                            {
                                double number = (double)value;
                                // Since double.Epsilon is the smallest positive double, only exact
                                // zero (or negative zero) counts as false; 0.5 and -1e-300 both
                                // give true.
                                if (System.Math.Abs(number) < double.Epsilon)
                                {
                                    return false;
                                }
                                return true;
                            }
                            else if (typeCode == System.TypeCode.Boolean)
                            {
                                return (bool)value;
                            }
                            // Text is upper-cased before matching, so the match ignores case; text
                            // that matches neither constant gives null.
                            string text = value.ToString().ToUpper();
                            if (text == "TEXT_TRUE")
                            {
                                return true;
                            }
                            else if (text == "TEXT_FALSE")
                            {
                                return false;
                            }
                            return null;
                        }
                    case 9:
                        // Gives the 1-based row number, the row counterpart of case 1.
                        return (double)(row + 1);
                    case 11:
                    case 12:
                        {
                            // Unlike case 0, this reference also carries the current workbook's id
                            // and the sheet object, and it is returned whatever the node's
                            // position.
                            RangeReference reference = default(RangeReference);
                            reference.Bounds.Left = row;
                            reference.Bounds.Top = row;
                            reference.Bounds.Right = column;
                            reference.Bounds.Bottom = column;
                            reference.WorkbookId = ApplicationContext.GetWorkbook().GetId();
                            reference.SheetIndex = sheet.GetIndex();
                            reference.Sheet = sheet;
                            return reference;
                        }
                    case 13:
                        // This is the same as cases 11 and 12, but only for the parent's second
                        // child; otherwise the normal cell read follows.
                        if (parent.Children[1] == (object)node)
                        {
                            RangeReference reference = default(RangeReference);
                            reference.Bounds.Left = row;
                            reference.Bounds.Top = row;
                            reference.Bounds.Right = column;
                            reference.Bounds.Bottom = column;
                            reference.SheetIndex = sheet.GetIndex();
                            reference.WorkbookId = ApplicationContext.GetWorkbook().GetId();
                            reference.Sheet = sheet;
                            return reference;
                        }
                        break;
                }
            }
        }
        Cell4 fallbackCell = sheet.GetCellTable().GetCell(row, column, false);
        CopyRecord(target, fallbackCell);
        // A cell whose type tag is Empty gives null without calling ReadCell; CopyRecord has
        // already run with it by this point.
        if (fallbackCell.GetTypeTag() == CellKind5.Empty)
        {
            return null;
        }
        return ReadCell(fallbackCell);
    }

    /// <summary>
    /// Builds a jagged array of doubles for a block of cells; blankAsZero decides whether blank
    /// cells become 0 or fail the whole call, and invalidAsZero does the same for errors and values
    /// that are not numbers or dates.
    /// </summary>
    private object BuildValueMatrixWithFlags(RecordNode node, Worksheet2 sheet, Cell4 target, int firstRow, int lastRow, int firstColumn, int lastColumn, bool invalidAsZero, bool blankAsZero)
    {
        // Both bounds are inclusive, so firstRow 2 and lastRow 4 give 3 rows, and every slot
        // starts at 0.
        double[][] values = new double[lastRow - firstRow + 1][];
        for (int index = 0; index <= lastRow - firstRow; index++)
        {
            values[index] = new double[lastColumn - firstColumn + 1];
        }
        for (int row = firstRow; row <= lastRow; row++)
        {
            CellRow cellRow = sheet.GetCellTable().GetRows().GetRow(row);
            if (cellRow == null)
            {
                // A row that does not exist is skipped, so its slots stay 0 whatever the flags
                // say.
                continue;
            }
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                Cell4 cell = cellRow.GetCell(column);
                if (cell == null)
                {
                    if (blankAsZero)
                    {
                        values[row - firstRow][column - firstColumn] = 0d;
                    }
                    else
                    {
                        // The first blank cell that is not allowed ends the call with an error,
                        // and the partly filled matrix is dropped.
                        return ErrorValue.Value;
                    }
                    continue;
                }
                object value = ReadCell(cell);
                if (value == null)
                {
                    if (blankAsZero)
                    {
                        values[row - firstRow][column - firstColumn] = 0d;
                    }
                    else
                    {
                        return ErrorValue.Value;
                    }
                }
                else if (value is ErrorValue)
                {
                    if (invalidAsZero)
                    {
                        values[row - firstRow][column - firstColumn] = 0d;
                    }
                    else
                    {
                        // An error in a cell is returned as is, so the caller sees that cell's own
                        // error rather than a generic one.
                        return value;
                    }
                }
                else
                {
                    switch (System.Type.GetTypeCode(value.GetType()))
                    {
                        case System.TypeCode.Double:
                            values[row - firstRow][column - firstColumn] = (double)value;
                            break;
                        case System.TypeCode.DateTime:
                            // A date becomes its serial number under the workbook's date system
                            // from the application settings.
                            values[row - firstRow][column - firstColumn] = DateConverter.ToSerialNumber((System.DateTime)value, ApplicationContext.GetSettings().GetDateSystem());
                            break;
                        case System.TypeCode.Decimal:
                            // Decimal values are treated like text and booleans: 0 when
                            // invalidAsZero is set, otherwise an error.
                            if (invalidAsZero)
                            {
                                values[row - firstRow][column - firstColumn] = 0d;
                            }
                            else
                            {
                                return ErrorValue.Value;
                            }
                            break;
                        default:
                            if (invalidAsZero)
                            {
                                values[row - firstRow][column - firstColumn] = 0d;
                            }
                            else
                            {
                                return ErrorValue.Value;
                            }
                            break;
                    }
                }
            }
        }
        return values;
    }

    /// <summary>
    /// Builds a number grid for a block of cells in which blanks, text and other non-numeric values
    /// count as 0, while the first error found stops the build and is returned.
    /// </summary>
    private object BuildValueGrid(RecordNode node, Worksheet2 sheet, Cell4 target, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        double[][] values = new double[lastRow - firstRow + 1][];
        for (int index = 0; index <= lastRow - firstRow; index++)
        {
            values[index] = new double[lastColumn - firstColumn + 1];
        }
        for (int row = firstRow; row <= lastRow; row++)
        {
            CellRow cellRow = sheet.GetCellTable().GetRows().GetRow(row);
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                // When the row does not exist, every column of it is skipped and its slots keep
                // their starting 0.
                if (cellRow == null)
                {
                    continue;
                }
                Cell4 cell = cellRow.GetCell(column);
                if (cell == null)
                {
                    values[row - firstRow][column - firstColumn] = 0d;
                    continue;
                }
                object value = ReadCell(cell);
                if (value == null)
                {
                    values[row - firstRow][column - firstColumn] = 0d;
                }
                else if (value is ErrorValue)
                {
                    // Errors are never turned into zeros here; the first one ends the loop and is
                    // returned.
                    return value;
                }
                else
                {
                    switch (System.Type.GetTypeCode(value.GetType()))
                    {
                        case System.TypeCode.Double:
                            values[row - firstRow][column - firstColumn] = (double)value;
                            break;
                        case System.TypeCode.Decimal:
                            // A decimal value leaves its slot at the starting 0, the same as the
                            // default case.
                            break;
                        case System.TypeCode.DateTime:
                            values[row - firstRow][column - firstColumn] = DateConverter.ToSerialNumber((System.DateTime)value, ApplicationContext.GetSettings().GetDateSystem());
                            break;
                        default:
                            // Text, booleans and any other types count as 0.
                            values[row - firstRow][column - firstColumn] = 0d;
                            break;
                    }
                }
            }
        }
        return values;
    }

    /// <summary>
    /// Builds a number grid that keeps only blanks (as 0) and doubles; every other cell, including
    /// missing ones, errors and dates, leaves its slot at the starting 0, and nothing here returns
    /// an error.
    /// </summary>
    private object BuildValueMatrix(RecordNode node, Worksheet2 sheet, Cell4 target, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        double[][] values = new double[lastRow - firstRow + 1][];
        for (int index = 0; index <= lastRow - firstRow; index++)
        {
            values[index] = new double[lastColumn - firstColumn + 1];
        }
        for (int row = firstRow; row <= lastRow; row++)
        {
            CellRow cellRow = sheet.GetCellTable().GetRows().GetRow(row);
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                if (cellRow == null)
                {
                    continue;
                }
                Cell4 cell = cellRow.GetCell(column);
                if (cell == null)
                {
                    continue;
                }
                object value = ReadCell(cell);
                if (value == null)
                {
                    values[row - firstRow][column - firstColumn] = 0d;
                }
                else if (value is double)
                {
                    values[row - firstRow][column - firstColumn] = (double)value;
                }
                else
                {
                    // Errors, dates, text and booleans are skipped without a trace, unlike the
                    // other two builders, which return errors or convert dates.
                    continue;
                }
            }
        }
        return values;
    }
}
