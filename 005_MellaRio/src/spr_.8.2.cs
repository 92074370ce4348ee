internal partial class sprᮤ
{
    /// <summary>
    /// Builds a jagged array of (lastRow - firstRow + 1) rows by (lastColumn - firstColumn + 1)
    /// columns, so rows 3..5 and columns 2..3 give three arrays of two; slots with no stored cell
    /// stay null.
    /// </summary>
    internal object GetRangeValues(wu node, lp sheet, abp cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        object[][] result;
        int resultRowIndex;
        int rowIndex;
        sprᴟ drow;
        int rowNumber;
        int colIndex;
        abp arg;
        string text;
        object value;

        // For a multi-row range, this branch applies when the node's text equals the string
        // returned by that call and a cell is given whose ker() is false; it then yields a single
        // value instead of an array.
        if (node.ᜅ() != null && cell != null && !cell.ker() &&
             (text = node.ᜅ().ᜀ()) != null &&
             text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("invalid conversion", 14) &&
             firstRow != lastRow)
        {
            // Only a single-column range whose rows include the cell's own row (kdy) gets a value;
            // every other shape returns bfq.ᜈ.
            if (firstColumn != lastColumn)
                return bfq.ᜈ;

            if (cell.kdy() < firstRow)
                return bfq.ᜈ;

            if (cell.kdy() > lastRow)
                return bfq.ᜈ;

            // A cell on row 7 with a range of rows 5..9 reads row 7 at firstColumn.
            return ᜀ(node, sheet, cell, cell.kdy(), firstColumn);
        }

        result = new object[lastRow - firstRow + 1][];

        for (resultRowIndex = 0; resultRowIndex <= lastRow - firstRow; resultRowIndex++)
            result[resultRowIndex] = new object[lastColumn - firstColumn + 1];

        var dtetable = sheet.gxf().ᜇ();

        // ᜃ gives the index of the first stored row within the range, or -1, which leaves the
        // result all nulls.
        int rowStartRow = dtetable.ᜃ(firstRow, lastRow);

        if (rowStartRow == -1)
            return result;

        for (rowIndex = rowStartRow; rowIndex < dtetable.Count; rowIndex++)
        {
            drow = dtetable.ᜁ(rowIndex);
            rowNumber = drow.qrd;

            // Stopping at the first row past lastRow relies on the table holding its rows in
            // ascending row order.
            if (rowNumber > lastRow)
                break;

            for (colIndex = firstColumn; colIndex <= lastColumn; colIndex++)
            {
                arg = drow.ᜄ(colIndex);

                if (arg == null)
                    continue;

                value = ᜀ(arg);

                // A row 12 in a range starting at row 10 lands in result[2].
                result[rowNumber - firstRow][colIndex - firstColumn] = value;
            }
        }

        return result;
    }

    /// <summary>
    /// Unlike GetRangeValues, rows are looked up one by one by number, and lastRow is first clamped
    /// to the last used row from ᜆ.
    /// </summary>
    private object GetUsedRangeValues(wu node, lp sheet, abp cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        object[][] result;
        int relativeRowIndex;
        int rowIndex;
        sprᴟ drow;
        int colIndex;
        abp arg;
        object value;
        int lastUsedRow;

        lastUsedRow = sheet.gxf().ᜆ();

        if (lastUsedRow == -1)
        {
            // A value of -1 collapses the range to the single row lastRow.
            firstRow = lastRow;
        }
        else if (lastRow > lastUsedRow)
        {
            // With rows 5..100 and last used row 20, rows 5..20 are read; with rows 30..100,
            // lastRow becomes 30, giving one row.
            lastRow = lastUsedRow;

            if (firstRow > lastRow)
                lastRow = firstRow;
        }

        result = new object[lastRow - firstRow + 1][];

        for (relativeRowIndex = 0; relativeRowIndex <= lastRow - firstRow; relativeRowIndex++)
            result[relativeRowIndex] = new object[lastColumn - firstColumn + 1];

        for (rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
        {
            drow = sheet.gxf().ᜇ().ᜂ(rowIndex);

            if (drow == null)
                continue;

            for (colIndex = firstColumn; colIndex <= lastColumn; colIndex++)
            {
                arg = drow.ᜄ(colIndex);

                if (arg == null)
                    continue;

                value = ᜀ(arg);

                result[rowIndex - firstRow][colIndex - firstColumn] = value;
            }
        }

        return result;
    }

    private object EvaluateCustomFunction(wu node, abp cell)
    {
        object obj = null;
        object value;

        // Child 0 supplies the name passed as a string, child 1 must evaluate to a sprᵘ, and
        // children 2 onward become the arguments.
        value = ឫ((wu)node.ᜃ()[0], cell);

        if (value == null)
            return bfq.ᜈ;

        obj = ឫ((wu)node.ᜃ()[1], cell);

        object[] args;
        sprᵘ fdtt;

        if (!(obj is sprᵘ))
            return bfq.ᜈ;

        // Five children give three arguments.
        args = new object[node.ᜃ().Count - 2];

        for (int i = 2; i < node.ᜃ().Count; i++)
        {
            object obj2 = ឫ((wu)node.ᜃ()[i], cell);

            if (obj2 == null)
                return bfq.ᜈ;

            // Any bfq argument ends the call and is passed back as the result.
            if (obj2 is bfq)
                return obj2;

            args[i - 2] = obj2;
        }

        fdtt = (sprᵘ)obj;

        return fdtt.ᜂ.ᜠ().ᜀ(fdtt.ᜃ.nxq, fdtt.ᜃ.ᜂ, value.ToString(), args);
    }

    /// <summary>
    /// Passes false as the last argument to the nine-parameter overload.
    /// </summary>
    private object GetRangeValues(wu node, lp sheet, abp cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool flag)
    {
        return ᜀ(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, flag, false);
    }
}
