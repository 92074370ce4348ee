internal partial class MathFunctions {
    /// <summary>
    /// Searches the first column of the table in args[1] for args[0] and returns the cell from the
    /// same row in the 1-based column given by args[2]. An optional fourth argument picks
    /// approximate matching (the default) or exact matching. Argument and range errors come back as
    /// a FormulaException return value rather than being thrown.
    /// </summary>
    private object LookupVertical(System.Collections.ArrayList args,
                                  bool flag) {
        bool approximate = true;
        string text;
        double number;
        object[,] table;
        int rowCount, columnCount, columnIndex;
        object lookupValue;
        int lowerIndex, exactIndex, compareResult;
        // Only three or four arguments are accepted; any other count yields an ErrRef error.
        if (args.Count != 3 && args.Count != 4)
        { return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef,
                                      Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 18)); }
        if (args.Count == 4)
        {
            // The upper-cased fourth argument is first compared against two strings. Anything else
            // must be an int or a double, where any non-zero number selects approximate matching
            // and zero selects exact matching.
            text = args[3].ToString();
            if (text.ToUpper() == Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 18))
            { approximate = true; }
            else if (text.ToUpper() == Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 18))
            { approximate = false; }
            else
            {
                if (!(args[3] is int) && !(args[3] is double))
                { return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef,
                                              Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 18)); }
                if (args[3] is double)
                { number = (double)args[3]; }
                else
                { number = (int)args[3]; }
                approximate = number != 0d;
            }
        }
        // The cast throws if args[1] is not a two-dimensional object array, and the counts assume
        // zero-based bounds.
        table = (object[,])args[1];
        rowCount = table.GetUpperBound(0) + 1;
        columnCount = table.GetUpperBound(1) + 1;
        // args[2] is parsed from its string form, so a value such as 2.5 makes int.Parse throw
        // instead of returning an error value. Valid indexes run from 1 to the column count.
        columnIndex = int.Parse(args[2].ToString());
        if (columnIndex < 1 || columnIndex > columnCount)
        { return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef,
                                      Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 18)); }
        lookupValue = args[0];
        if (approximate)
        {
            lowerIndex = -1;
            exactIndex = -1;
            // The scan assumes the first column is sorted: it remembers the last row comparing 0
            // and the last row comparing -1, and stops at the first row comparing 1. For results
            // -1, -1, 1 on rows 0 to 2, the loop breaks at row 2 and row 1 is returned. Among
            // duplicates comparing 0, the later row wins.
            for (int row = 0; row < rowCount; row++)
            {
                compareResult = FormulaValueConverter.CompareValues(table[row, 0],
                                                                    lookupValue);
                if (compareResult == 0)
                { exactIndex = row; }
                else if (compareResult == -1)
                { lowerIndex = row; }
                else if (compareResult == 1)
                { break; }
            }
            // An exact hit takes precedence over the closest lower row.
            if (exactIndex != -1)
            { return table[exactIndex, columnIndex - 1]; }
            if (lowerIndex != -1)
            { return table[lowerIndex, columnIndex - 1]; }
        }
        else
        {
            // Exact mode checks rows in order and returns the first row comparing 0, so no sorting
            // is needed.
            for (int row = 0; row < rowCount; row++)
            {
                if (FormulaValueConverter.CompareValues(table[row, 0],
                                                        lookupValue) == 0)
                { return table[row, columnIndex - 1]; }
            }
        }
        // Reached when no row matches, including an empty table or, in approximate mode, a first
        // row that already compares 1.
        return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Unknown,
                                    Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 18));
    }
    /// <summary>
    /// Mirrors LookupVertical with rows and columns swapped: it searches the first row of the
    /// table, takes args[2] as a 1-based row index checked against the row count, and returns the
    /// cell from that row in the matching column.
    /// </summary>
    private object LookupHorizontal(System.Collections.ArrayList args,
                                    bool flag) {
        bool approximate = true;
        string text;
        double number;
        object[,] table;
        int rowCount, columnCount, rowIndex;
        object lookupValue;
        int lowerIndex, exactIndex, compareResult;
        if (args.Count != 3 && args.Count != 4)
        { return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef,
                                      Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0)); }
        if (args.Count == 4)
        {
            text = args[3].ToString();
            if (text.ToUpper() == Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0))
            { approximate = true; }
            else if (text.ToUpper() == Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0))
            { approximate = false; }
            else
            {
                if (!(args[3] is int) && !(args[3] is double))
                { return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef,
                                              Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0)); }
                if (args[3] is double)
                { number = (double)args[3]; }
                else
                { number = (int)args[3]; }
                approximate = number != 0d;
            }
        }
        table = (object[,])args[1];
        rowCount = table.GetUpperBound(0) + 1;
        columnCount = table.GetUpperBound(1) + 1;
        rowIndex = int.Parse(args[2].ToString());
        if (rowIndex < 1 || rowIndex > rowCount)
        { return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef,
                                      Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0)); }
        lookupValue = args[0];
        if (approximate)
        {
            lowerIndex = -1;
            exactIndex = -1;
            // Same sorted scan across the first row: the last column comparing 0 wins over the
            // last column comparing -1, and the first column comparing 1 ends the search.
            for (int column = 0; column < columnCount; column++)
            {
                compareResult = FormulaValueConverter.CompareValues(table[0, column],
                                                                    lookupValue);
                if (compareResult == 0)
                { exactIndex = column; }
                else if (compareResult == -1)
                { lowerIndex = column; }
                else if (compareResult == 1)
                { break; }
            }
            if (exactIndex != -1)
            { return table[rowIndex - 1, exactIndex]; }
            if (lowerIndex != -1)
            { return table[rowIndex - 1, lowerIndex]; }
        }
        else
        {
            for (int column = 0; column < columnCount; column++)
            {
                if (FormulaValueConverter.CompareValues(table[0, column],
                                                        lookupValue) == 0)
                { return table[rowIndex - 1, column]; }
            }
        }
        // A lookup with no matching column gives an Unknown error value.
        return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Unknown,
                                    Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0));
    }
}
