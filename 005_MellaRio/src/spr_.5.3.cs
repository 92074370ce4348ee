/*
 * Evaluates a spreadsheet function call whose argument is a cell rectangle, and returns a result
 * chosen by the function's name. The rectangle is first put in ascending order. The name is read
 * from the call's owner and looked up in a shared table of 44 names mapped to indices 0–43. The
 * index then selects one of four kinds of work: an aggregation over the cells (sums, counts,
 * extremes, logical tests), a direct answer from the bounds, a range value built by CreateRange,
 * or a hand-off to ᜁ or ᜂ. A call with no owner, no name or an unknown name goes to ᜃ with the
 * same arguments.
 */
using System.Collections.Generic;
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮦ
{
    /// <summary>
    /// Returns an object whose type depends on the branch: a double, a bool, null, a bfg value, a
    /// jagged array or an sprᵗ. Callers must test the result by type. The +1 in the position cases
    /// treats the bounds as zero-based.
    /// </summary>
    private object ᜀ(wt function, lm sheet, abs range, int firstRow, int lastRow, int firstColumn, int lastColumn, bool byReference, bool inArray)
    {
        bool isArrayCall = false;
        // A range for which kdb() reports true forces byReference on. Once byReference is set, the
        // array-call test below is skipped.
        if (!byReference)
            byReference = range != null && range.kdb();
        if (!byReference)
            isArrayCall = sprᦋ.ᜀ(function, inArray);
        if (isArrayCall)
        {
            // With mph set, the call is evaluated at the rectangle's first row and column.
            // Otherwise sprᦋ.ᜀ picks the position, and a null pick yields bfg.ᜈ.
            if (mph)
                return ᜀ(function, sheet, range, firstRow, firstColumn);
            int[] corner = sprᦋ.ᜀ(range, firstRow, firstColumn, lastRow, lastColumn);
            if (corner == null)
                return bfg.ᜈ;
            return ᜀ(function, sheet, range, corner[0], corner[1]);
        }

        bool empty = true;
        double result = 0.0;
        // These ends are saved before the swap, and only index 19 reads them. For rows given as
        // 5..2, the loop works on 2..5, but index 19 receives rows 2..2.
        int originalLastRow = lastRow;
        int originalLastColumn = lastColumn;
        // okd gets the bounds as passed, before they are ordered, and in column-then-row order.
        if (mpg == 0)
            sheet.ᜧ().okd.ᜀ(range, sheet, firstColumn, firstRow, lastColumn, lastRow);
        // After these swaps every loop can run upward. For example, columns 7..3 become 3..7.
        if (firstRow > lastRow)
        {
            int swap = firstRow;
            firstRow = lastRow;
            lastRow = swap;
        }
        if (firstColumn > lastColumn)
        {
            int swap = firstColumn;
            firstColumn = lastColumn;
            lastColumn = swap;
        }
        if (function.ᜅ() == null)
            return ᜃ(function, sheet, range, firstRow, lastRow, firstColumn, lastColumn);
        string name = function.ᜅ().ᜀ();
        if (name == null)
            return ᜃ(function, sheet, range, firstRow, lastRow, firstColumn, lastColumn);
        // The table is built on the first call and kept in byi.ᡊ for all later calls.
        // Dictionary.Add throws on a repeated key, so every key string must be distinct.
        if (byi.ᡊ == null)
        {
            Dictionary<string, int> names = new Dictionary<string, int>(44);
            names.Add(RecordTableEnumerator.b("", 19), 0);
            names.Add(RecordTableEnumerator.b("", 19), 1);
            names.Add(RecordTableEnumerator.b("", 19), 2);
            names.Add(RecordTableEnumerator.b("", 19), 3);
            names.Add(RecordTableEnumerator.b("", 19), 4);
            names.Add(RecordTableEnumerator.b("", 19), 5);
            names.Add(RecordTableEnumerator.b("", 19), 6);
            names.Add(RecordTableEnumerator.b("", 19), 7);
            names.Add(RecordTableEnumerator.b("", 19), 8);
            names.Add(RecordTableEnumerator.b("", 19), 9);
            names.Add(RecordTableEnumerator.b("", 19), 10);
            names.Add(RecordTableEnumerator.b("", 19), 11);
            names.Add(RecordTableEnumerator.b("", 19), 12);
            names.Add(RecordTableEnumerator.b("", 19), 13);
            names.Add(RecordTableEnumerator.b("", 19), 14);
            names.Add(RecordTableEnumerator.b("", 19), 15);
            names.Add(RecordTableEnumerator.b("", 19), 16);
            names.Add(RecordTableEnumerator.b("", 19), 17);
            names.Add(RecordTableEnumerator.b("", 19), 18);
            names.Add(RecordTableEnumerator.b("", 19), 19);
            names.Add(RecordTableEnumerator.b("", 19), 20);
            names.Add(RecordTableEnumerator.b("", 19), 21);
            names.Add(RecordTableEnumerator.b("", 19), 22);
            names.Add(RecordTableEnumerator.b("", 19), 23);
            names.Add(RecordTableEnumerator.b("", 19), 24);
            names.Add(RecordTableEnumerator.b("", 19), 25);
            names.Add(RecordTableEnumerator.b("", 19), 26);
            names.Add(RecordTableEnumerator.b("", 19), 27);
            names.Add(RecordTableEnumerator.b("", 19), 28);
            names.Add(RecordTableEnumerator.b("", 19), 29);
            names.Add(RecordTableEnumerator.b("", 19), 30);
            names.Add(RecordTableEnumerator.b("", 19), 31);
            names.Add(RecordTableEnumerator.b("", 19), 32);
            names.Add(RecordTableEnumerator.b("", 19), 33);
            names.Add(RecordTableEnumerator.b("", 19), 34);
            names.Add(RecordTableEnumerator.b("", 19), 35);
            names.Add(RecordTableEnumerator.b("", 19), 36);
            names.Add(RecordTableEnumerator.b("", 19), 37);
            names.Add(RecordTableEnumerator.b("", 19), 38);
            names.Add(RecordTableEnumerator.b("", 19), 39);
            names.Add(RecordTableEnumerator.b("", 19), 40);
            names.Add(RecordTableEnumerator.b("", 19), 41);
            names.Add(RecordTableEnumerator.b("", 19), 42);
            names.Add(RecordTableEnumerator.b("", 19), 43);
            byi.ᡊ = names;
        }
        int index;
        // A name missing from the table is handed to ᜃ unchanged.
        if (!byi.ᡊ.TryGetValue(name, out index))
            return ᜃ(function, sheet, range, firstRow, lastRow, firstColumn, lastColumn);

        switch (index)
        {
            // Indices 0 and 1 sum the numeric and date cells. For the name tested inside the loop,
            // numeric cells are also counted. An empty result then returns null, and otherwise mpn
            // is set to count minus one. Cells 2, 4 and 6 give a sum of 12, a count of 3 and mpn
            // of 2.
            case 0:
            case 1:
            {
                double sum = 0.0;
                int count = 0;
                sprℒ rows = sheet.gvp().ᜇ();
                // ᜃ gives the first stored row inside the bounds, or -1 if there is none. The walk
                // stops at the first row whose qpl passes lastRow, so stored rows must be in
                // ascending order.
                int rowIndex = rows.ᜃ(firstRow, lastRow);
                if (rowIndex != -1)
                {
                    for (; rowIndex < rows.Count; rowIndex++)
                    {
                        sprᴞ row = rows.ᜁ(rowIndex);
                        if (row.qpl > lastRow)
                            break;
                        for (int column = firstColumn; column <= lastColumn; column++)
                        {
                            abs cell = row.ᜄ(column);
                            if (cell == null)
                                continue;
                            object value = ᜀ(cell);
                            if (value == null)
                                continue;
                            // The first bfg value met ends the whole aggregation and is returned
                            // as the result.
                            if (value is bfg)
                                return value;
                            // Only Double and DateTime values add to the sum, so text and booleans
                            // are ignored. A date is turned into a number by bpo.ᜀ, using
                            // mpo.ᜧ().mcx().
                            switch (Type.GetTypeCode(value.GetType()))
                            {
                                case TypeCode.Double:
                                    sum += (double)value;
                                    if (name == RecordTableEnumerator.b("", 19))
                                    {
                                        count++;
                                        empty = false;
                                    }
                                    break;
                                case TypeCode.DateTime:
                                    sum += bpo.ᜀ((DateTime)value, mpo.ᜧ().mcx());
                                    if (name == RecordTableEnumerator.b("", 19))
                                    {
                                        count++;
                                        empty = false;
                                    }
                                    break;
                            }
                        }
                    }
                }
                if (name == RecordTableEnumerator.b("", 19))
                {
                    if (empty)
                        return null;
                    mpn = count - 1;
                }
                return sum;
            }
            // The left edge is reported one-based, so firstColumn 2 gives 3.0.
            case 2:
                return (double)(firstColumn + 1);
            // This is the inclusive width, so columns 2..5 give 4.0.
            case 3:
                return (double)(lastColumn - firstColumn + 1);
            case 4:
                return bfg.ᜈ;
            case 5:
            case 6:
            {
                double count = 0.0;
                // lastRow is capped at sheet.gvp().ᜃ() and cast to ushort on assignment.
                if (lastRow > sheet.gvp().ᜃ())
                    lastRow = (ushort)sheet.gvp().ᜃ();
                for (int row = firstRow; row <= lastRow; row++)
                {
                    // Rows with no stored cells come back null and are skipped.
                    sprᴞ cells = sheet.gvp().ᜇ().ᜂ(row);
                    if (cells == null)
                        continue;
                    for (int column = firstColumn; column <= lastColumn; column++)
                    {
                        abs cell = cells.ᜄ(column);
                        if (cell == null)
                            continue;
                        object value = ᜀ(cell);
                        if (value == null)
                            continue;
                        // One name counts only double values. Every other name counts any non-null
                        // value, text included.
                        if (name != RecordTableEnumerator.b("", 19))
                            count++;
                        else if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
                            count++;
                    }
                }
                return count;
            }
            case 7:
                return bfg.ᜈ;
            case 8:
            {
                // Unless the call is not by reference, the range's kdb() is false and the first
                // entry of ᜁ() is 66, the call is handed to ᜃ.
                if (byReference || range.kdb() || function.ᜅ().ᜁ()[0] != 66)
                    return ᜃ(function, sheet, range, firstRow, lastRow, firstColumn, lastColumn);
                if (function.ᜅ().ᜁ()[0] != 34)
                    return bfg.ᜈ;
                wt parent = function.ᜅ().ᜅ();
                if (parent == null)
                    return bfg.ᜈ;
                string parentName = parent.ᜀ();
                if (parentName == null || parentName != RecordTableEnumerator.b("", 19))
                    return bfg.ᜈ;
                if (parent.ᜃ()[1] == function)
                    return ᜃ(function, sheet, range, firstRow, lastRow, firstColumn, lastColumn);
                if (sheet.gvp().ᜆ(0) < lastRow)
                    lastRow = sheet.gvp().ᜆ(0);
                return CreateRange(firstRow, lastRow, firstColumn, lastColumn, sheet);
            }
            // Indices 9 and 10 track the largest and the smallest value. Here an empty cell counts
            // as 0 rather than being skipped. For a maximum over empty, 3 and -1, the result
            // starts at 0 and then becomes 3; the minimum is -1.
            case 9:
            case 10:
            {
                // Rows past sheet.gvp().ᜆ(0) are never visited. If no row is visited, empty stays
                // true and null is returned.
                for (int row = firstRow; row <= lastRow && row <= sheet.gvp().ᜆ(0); row++)
                {
                    for (int column = firstColumn; column <= lastColumn; column++)
                    {
                        abs cell = sheet.gvp().ᜄ((ushort)row, column);
                        object value;
                        if (cell == null)
                        {
                            value = 0.0;
                        }
                        else
                        {
                            // bbc.ᜀ converts the cell value. Any result that is not a bfg is then
                            // cast to double, so it must be numeric.
                            value = bbc.ᜀ(ᜀ(cell), mpo.ᜧ().mcx());
                            if (value is bfg)
                                return value;
                        }
                        double number = (double)value;
                        if (empty)
                        {
                            result = number;
                            empty = false;
                        }
                        else if (name == RecordTableEnumerator.b("", 19))
                        {
                            if (number > result)
                                result = number;
                        }
                        else if (number < result)
                        {
                            result = number;
                        }
                    }
                }
                return empty ? null : (object)result;
            }
            // Indices 11 and 12 find the maximum or minimum over numeric cells only. Dates are
            // turned into numbers by bbc.ᜁ, and other values are skipped. Cells "x", 5 and 2 give
            // 5 or 2, and a range with no numbers gives null.
            case 11:
            case 12:
            {
                for (int row = firstRow; row <= lastRow && row <= sheet.gvp().ᜆ(0); row++)
                {
                    for (int column = firstColumn; column <= lastColumn; column++)
                    {
                        abs cell = sheet.gvp().ᜄ((ushort)row, column);
                        if (cell == null)
                            continue;
                        object value = ᜀ(cell);
                        if (value == null)
                            continue;
                        if (value is bfg)
                            return value;
                        if (value is DateTime)
                            value = bbc.ᜁ(value, mpo.ᜧ().mcx());
                        if (!(value is double))
                            continue;
                        double number = (double)value;
                        if (name == RecordTableEnumerator.b("", 19))
                        {
                            if (empty || number > result)
                            {
                                result = number;
                                empty = false;
                            }
                        }
                        else if (empty || number < result)
                        {
                            result = number;
                            empty = false;
                        }
                    }
                }
                return empty ? null : (object)result;
            }
            // This is a logical AND over numbers and booleans, and other value types are ignored.
            // The comparison with double.Epsilon is true only for 0 or -0. So the first zero or
            // false returns false at once; otherwise the result is true, or null if nothing
            // counted.
            case 13:
            {
                for (int row = firstRow; row <= lastRow; row++)
                {
                    for (int column = firstColumn; column <= lastColumn; column++)
                    {
                        abs cell = sheet.gvp().ᜄ(row, column);
                        if (cell == null)
                            continue;
                        object value = ᜀ(cell);
                        if (value == null)
                            continue;
                        TypeCode code = Type.GetTypeCode(value.GetType());
                        if (code == TypeCode.Double)
                        {
                            if (Math.Abs((double)value) < double.Epsilon)
                                return false;
                            empty = false;
                        }
                        if (code == TypeCode.Boolean)
                        {
                            if (!(bool)value)
                                return false;
                            empty = false;
                        }
                    }
                }
                return empty ? null : (object)true;
            }
            // This is the mirror case. The first non-zero number or true returns true at once, the
            // result is false if all values counted were zero or false, and it is null if none
            // counted.
            case 14:
            {
                for (int row = firstRow; row <= lastRow; row++)
                {
                    for (int column = firstColumn; column <= lastColumn; column++)
                    {
                        abs cell = sheet.gvp().ᜄ(row, column);
                        if (cell == null)
                            continue;
                        object value = ᜀ(cell);
                        if (value == null)
                            continue;
                        TypeCode code = Type.GetTypeCode(value.GetType());
                        if (code == TypeCode.Double)
                        {
                            if (!(Math.Abs((double)value) < double.Epsilon))
                                return true;
                            empty = false;
                        }
                        if (code == TypeCode.Boolean)
                        {
                            if ((bool)value)
                                return true;
                            empty = false;
                        }
                    }
                }
                return empty ? null : (object)false;
            }
            // The comparison is by reference against the owner's argument list. A range is built
            // only when this call is the owner's first argument.
            case 15:
                if (function.ᜅ().ᜃ()[0] != function)
                    return ᜃ(function, sheet, range, firstRow, lastRow, firstColumn, lastColumn);
                return CreateRange(firstRow, lastRow, firstColumn, lastColumn, sheet);
            // These indices build a range only when this call is the owner's second argument.
            case 16:
            case 17:
            case 18:
                if (function.ᜅ().ᜃ()[1] != function)
                    return ᜃ(function, sheet, range, firstRow, lastRow, firstColumn, lastColumn);
                return CreateRange(firstRow, lastRow, firstColumn, lastColumn, sheet);
            case 19:
                // The Count check keeps the index within the list when the owner has fewer than
                // three arguments. The range uses the ends saved before sorting.
                if (function.ᜅ().ᜃ().Count <= 2 || function.ᜅ().ᜃ()[2] != function)
                    return ᜃ(function, sheet, range, firstRow, lastRow, firstColumn, lastColumn);
                return CreateRange(firstRow, originalLastRow, firstColumn, originalLastColumn, sheet);
            case 20:
            {
                // sprᵗ is handled as a value here, so ᜀ is set on the local copy before it is
                // returned.
                sprᵗ withStyle = CreateRange(firstRow, lastRow, firstColumn, lastColumn, sheet);
                withStyle.ᜀ = mpo.oku().juo();
                return withStyle;
            }
            // Unless this call is the owner's second argument, the range is built with lastRow
            // capped at sheet.gvp().ᜆ(0).
            case 21:
            case 22:
            case 23:
                if (function.ᜅ().ᜃ()[1] == function)
                    return ᜃ(function, sheet, range, firstRow, lastRow, firstColumn, lastColumn);
                if (sheet.gvp().ᜆ(0) < lastRow)
                    lastRow = sheet.gvp().ᜆ(0);
                return CreateRange(firstRow, lastRow, firstColumn, lastColumn, sheet);
            case 24:
            case 25:
            case 26:
            case 27:
                // The range is always built, with the same cap on lastRow.
                if (sheet.gvp().ᜆ(0) < lastRow)
                    lastRow = sheet.gvp().ᜆ(0);
                return CreateRange(firstRow, lastRow, firstColumn, lastColumn, sheet);
            case 28:
            {
                // Without a kdb() range, the answer is the one-based first row. Otherwise it is a
                // column with one row number per row, so rows 4..6 give {{5},{6},{7}}.
                if (range == null || !range.kdb())
                    return (double)(firstRow + 1);
                object[][] rowNumbers = new object[lastRow - firstRow + 1][];
                for (int offset = 0; offset < rowNumbers.Length; offset++)
                    rowNumbers[offset] = new object[] { (double)(firstRow + offset + 1) };
                return rowNumbers;
            }
            case 29:
                // This is the inclusive height, so rows 0..9 give 10.0.
                return (double)(lastRow - firstRow + 1);
            case 30:
                // A range is built for any argument position except the first.
                if (function.ᜅ().ᜃ()[0] == function)
                    return ᜃ(function, sheet, range, firstRow, lastRow, firstColumn, lastColumn);
                return CreateRange(firstRow, lastRow, firstColumn, lastColumn, sheet);
            case 31:
            case 32:
            case 33:
            case 34:
            case 35:
            case 36:
                // These indices pass the ordered bounds to ᜁ.
                return ᜁ(function, sheet, range, firstRow, lastRow, firstColumn, lastColumn);
            case 37:
                return ᜂ(function, sheet, range, firstRow, lastRow, firstColumn, lastColumn);
            case 38:
                return ᜁ(function, sheet, range, firstRow, lastRow, firstColumn, lastColumn, false, false);
            case 39:
                // lastRow is capped at sheet.gvp().ᜆ(0) before the call goes to ᜃ.
                if (lastRow > sheet.gvp().ᜆ(0))
                    lastRow = (ushort)sheet.gvp().ᜆ(0);
                return ᜃ(function, sheet, range, firstRow, lastRow, firstColumn, lastColumn);
            case 40:
            case 41:
            case 42:
                // The range is built without capping the bounds.
                return CreateRange(firstRow, lastRow, firstColumn, lastColumn, sheet);
            case 43:
            {
                // When this call is the owner's second argument, the range is built and also
                // carries the sheet in ᜂ.
                if (function.ᜅ().ᜃ()[1] != function)
                    return ᜃ(function, sheet, range, firstRow, lastRow, firstColumn, lastColumn);
                sprᵗ withSheet = CreateRange(firstRow, lastRow, firstColumn, lastColumn, sheet);
                withSheet.ᜂ = sheet;
                return withSheet;
            }
            default:
                // This is reached only by a table index outside 0–43.
                return ᜃ(function, sheet, range, firstRow, lastRow, firstColumn, lastColumn);
        }
    }

    /// <summary>
    /// The bounds are copied into the ᜃ part unchanged, with no ordering or capping, so callers
    /// must prepare them first. ᜁ takes the value of sheet.gwm().
    /// </summary>
    private static sprᵗ CreateRange(int firstRow, int lastRow, int firstColumn, int lastColumn, lm sheet)
    {
        sprᵗ result = default(sprᵗ);
        result.ᜃ.nwb = firstRow;
        result.ᜃ.ᜁ = lastRow;
        result.ᜃ.ᜂ = firstColumn;
        result.ᜃ.ᜃ = lastColumn;
        result.ᜁ = sheet.gwm();
        return result;
    }
}
