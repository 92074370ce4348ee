internal partial class sprᮧ
{
    /// <summary>
    /// When the node's ᜅ() name equals the string returned by RecordTableEnumerator.b, the cell is
    /// present, cell.kdi() is false and the range covers more than one row, a single value is
    /// returned instead of an array. That value is bfh.ᜈ if the range spans several columns or the
    /// cell's row kcp() lies outside firstRow..lastRow; otherwise the cell's row and firstColumn
    /// are passed to the five-index ᜀ overload.
    /// </summary>
    internal object ᜃ(wn node, ln sheet, abl cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        string name;
        if (node.ᜅ() != null
            && cell != null
            && !cell.kdi()
            && (name = node.ᜅ().ᜀ()) != null
            && name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)
            && firstRow != lastRow)
        {
            if (firstColumn != lastColumn)
            {
                return bfh.ᜈ;
            }
            if (cell.kcp() < firstRow)
            {
                return bfh.ᜈ;
            }
            if (cell.kcp() > lastRow)
            {
                return bfh.ᜈ;
            }
            return ᜀ(node, sheet, cell, cell.kcp(), firstColumn);
        }

        // Each range row gets an array with one slot per column; slots with no entry stay null.
        // For example, rows 3..5 and columns 2..3 give three arrays of length two.
        object[][] result = new object[lastRow - firstRow + 1][];
        for (int rowOffset = 0; rowOffset <= lastRow - firstRow; rowOffset++)
        {
            result[rowOffset] = new object[lastColumn - firstColumn + 1];
        }

        sprℑ rows = sheet.gvx().ᜇ();
        // An index of -1 means no stored row was found for the range, so the all-null array is
        // returned.
        int index = rows.ᜃ(firstRow, lastRow);
        if (index == -1)
        {
            return result;
        }

        for (; index < rows.Count; index++)
        {
            sprᴠ row = rows.ᜁ(index);
            int rowIndex = row.qpr;
            // The scan ends at the first stored row whose qpr is past lastRow, so later indexes
            // are not visited.
            if (rowIndex > lastRow)
            {
                return result;
            }
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                abl entry = row.ᜄ(column);
                if (entry != null)
                {
                    object value = ᜀ(entry);
                    // Sheet coordinates are shifted to array offsets; row 7 with firstRow 5 lands
                    // in result[2].
                    result[rowIndex - firstRow][column - firstColumn] = value;
                }
            }
        }
        return result;
    }

    private object ᜀ(wn node, ln sheet, abl cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        // If ᜆ() is -1, the range shrinks to the single row lastRow. Otherwise lastRow is clamped
        // to ᜆ(), but never below firstRow. With rows 10..50 and ᜆ() of 30 the range becomes
        // 10..30; with ᜆ() of 5 it becomes row 10 alone.
        int maxRow = sheet.gvx().ᜆ();
        if (maxRow == -1)
        {
            firstRow = lastRow;
        }
        else if (lastRow > maxRow)
        {
            lastRow = maxRow;
            if (firstRow > lastRow)
            {
                lastRow = firstRow;
            }
        }

        object[][] result = new object[lastRow - firstRow + 1][];
        for (int rowOffset = 0; rowOffset <= lastRow - firstRow; rowOffset++)
        {
            result[rowOffset] = new object[lastColumn - firstColumn + 1];
        }

        for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
        {
            // Each row is looked up directly by its number, and a missing row leaves its slots
            // null.
            sprᴠ row = sheet.gvx().ᜇ().ᜂ(rowIndex);
            if (row == null)
            {
                continue;
            }
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                abl entry = row.ᜄ(column);
                if (entry != null)
                {
                    object value = ᜀ(entry);
                    result[rowIndex - firstRow][column - firstColumn] = value;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Child 0 gives the name and child 1 must evaluate to an sprᵚ, which is used as the target.
    /// Children from index 2 on become the arguments. A null at any step or a non-sprᵚ target
    /// yields bfh.ᜈ, and a bfh argument is returned as it is.
    /// </summary>
    private object ន(wn node, abl cell)
    {
        object name = ឫ((wn)node.ᜃ()[0], cell);
        if (name == null)
        {
            return bfh.ᜈ;
        }

        object target = ឫ((wn)node.ᜃ()[1], cell);
        if (!(target is sprᵚ))
        {
            return bfh.ᜈ;
        }

        // Five children, for example, give three arguments.
        object[] arguments = new object[node.ᜃ().Count - 2];
        for (int index = 2; index < node.ᜃ().Count; index++)
        {
            object value = ឫ((wn)node.ᜃ()[index], cell);
            if (value == null)
            {
                return bfh.ᜈ;
            }
            if (value is bfh)
            {
                return value;
            }
            arguments[index - 2] = value;
        }

        sprᵚ function = (sprᵚ)target;
        return function.ᜂ.ᜠ().ᜀ(function.ᜃ.nwh, function.ᜃ.ᜂ, name.ToString(), arguments);
    }

    /// <summary>
    /// The same call is forwarded with false added as the last argument.
    /// </summary>
    private object ᜀ(wn node, ln sheet, abl cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool flag)
    {
        return ᜀ(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, flag, false);
    }
}
