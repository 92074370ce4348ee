internal partial class FormulaRangeEvaluator
{
    /// <summary>
    /// Builds a jagged array covering rows firstRow..lastRow and columns firstColumn..lastColumn,
    /// where slots for missing rows or cells stay null. For example, rows 3..5 and columns 2..3
    /// give a 3x2 array, and a value at row 4, column 3 lands in [1][1].
    /// </summary>
    internal object GetRangeValues(wt formula, lm sheet, abs cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        if (formula.ᜅ() != null && cell != null && !cell.kdb())
        {
            string functionName = formula.ᜅ().ᜀ();
            // If the function name equals the string from RecordTableEnumerator.b and the range
            // covers more than one row, one value is returned instead of an array.
            if (functionName != null
                && functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)
                && firstRow != lastRow)
            {
                // In that case a range with more than one column always yields bfg.ᜈ.
                if (firstColumn != lastColumn)
                {
                    return bfg.ᜈ;
                }

                int cellRow = cell.kci();
                // The evaluated cell must lie within the range's rows; if it does, ᜀ is called
                // with that row and firstColumn.
                if (cellRow < firstRow || cellRow > lastRow)
                {
                    return bfg.ᜈ;
                }

                return ᜀ(formula, sheet, cell, cellRow, firstColumn);
            }
        }

        object[][] values = new object[lastRow - firstRow + 1][];
        for (int index = 0; index <= lastRow - firstRow; index++)
        {
            values[index] = new object[lastColumn - firstColumn + 1];
        }

        sprℒ rows = sheet.gvp().ᜇ();
        // ᜃ gives the position at which to start walking the sheet's rows, or -1, in which case
        // the all-null array is returned.
        int rowIndex = rows.ᜃ(firstRow, lastRow);
        if (rowIndex == -1)
        {
            return values;
        }

        for (; rowIndex < rows.Count; rowIndex++)
        {
            sprᴞ row = rows.ᜁ(rowIndex);
            int rowNumber = row.qpl;
            // Stopping at the first row numbered past lastRow relies on rows being kept in
            // ascending row order.
            if (rowNumber > lastRow)
            {
                return values;
            }

            for (int column = firstColumn; column <= lastColumn; column++)
            {
                abs cellRecord = row.ᜄ(column);
                if (cellRecord != null)
                {
                    object value = ᜀ(cellRecord);
                    values[rowNumber - firstRow][column - firstColumn] = value;
                }
            }
        }

        return values;
    }

    /// <summary>
    /// Caps lastRow at the value from ᜆ() and always keeps at least one row. For example, rows
    /// 30..1000 with ᜆ() = 20 become 30..30, and rows 1..1000 become 1..20. If ᜆ() returns -1, only
    /// lastRow is read.
    /// </summary>
    private object GetClampedRangeValues(wt formula, lm sheet, abs cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        int lastUsedRow = sheet.gvp().ᜆ();
        if (lastUsedRow != -1)
        {
            if (lastRow > lastUsedRow)
            {
                lastRow = lastUsedRow;
                if (firstRow > lastRow)
                {
                    lastRow = firstRow;
                }
            }
        }
        else
        {
            firstRow = lastRow;
        }

        object[][] values = new object[lastRow - firstRow + 1][];
        for (int index = 0; index <= lastRow - firstRow; index++)
        {
            values[index] = new object[lastColumn - firstColumn + 1];
        }

        for (int rowNumber = firstRow; rowNumber <= lastRow; rowNumber++)
        {
            // Each row is looked up by its number, so gaps cost one lookup each.
            sprᴞ row = sheet.gvp().ᜇ().ᜂ(rowNumber);
            if (row == null)
            {
                continue;
            }

            for (int column = firstColumn; column <= lastColumn; column++)
            {
                abs cellRecord = row.ᜄ(column);
                if (cellRecord != null)
                {
                    object value = ᜀ(cellRecord);
                    values[rowNumber - firstRow][column - firstColumn] = value;
                }
            }
        }

        return values;
    }

    private object InvokeFunction(wt node, abs cell)
    {
        // Child 0 gives the function name, child 1 must evaluate to an sprᵗ, and each later child
        // gives an argument. A node with four children passes two arguments.
        object functionName = ឫ((wt)node.ᜃ()[0], cell);
        if (functionName == null)
        {
            return bfg.ᜈ;
        }

        object target = ឫ((wt)node.ᜃ()[1], cell);
        if (!(target is sprᵗ))
        {
            return bfg.ᜈ;
        }

        object[] arguments = new object[node.ᜃ().Count - 2];
        for (int index = 2; index < node.ᜃ().Count; index++)
        {
            object argument = ឫ((wt)node.ᜃ()[index], cell);
            if (argument == null)
            {
                return bfg.ᜈ;
            }

            // A bfg argument is returned unchanged, so the first failing argument ends evaluation.
            if (argument is bfg)
            {
                return argument;
            }

            arguments[index - 2] = argument;
        }

        sprᵗ reference = (sprᵗ)target;
        return reference.ᜂ.ᜠ().ᜀ(reference.ᜃ.nwb, reference.ᜃ.ᜂ, functionName.ToString(), arguments);
    }

    private object GetRangeValues(wt formula, lm sheet, abs cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool option)
    {
        // Forwards to the nine-parameter ᜀ, with false as its last argument.
        return ᜀ(formula, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, option, false);
    }
}
