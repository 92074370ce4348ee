/*
 * Finds the position of a lookup value inside a one-dimensional range, using a match type of -1, 0
 * or 1. Evaluate computes the three arguments through the shared evaluator, trims a sheet
 * reference to its used rows, and fetches the cells as a jagged array. The object overload of
 * Match then picks the search direction and dispatches on the lookup value's type to the string or
 * double overloads, which return a 0-based position or bfg.ᜂ. ReadCell evaluates abs cells when
 * first read and writes the results back into the fetched array, so repeated probes reuse them.
 */
using System;

internal class MatchFunction {
    /// <summary>
    /// The evaluator computes arguments, cells and used-row bounds; the workbook supplies sheets
    /// and the mcx() setting passed to bpo.ᜀ and bbc.ᜁ.
    /// </summary>
    private afv evaluator;
    private ash workbook;
    internal MatchFunction(afv evaluator, ash workbook) {
        this.evaluator = evaluator;
        this.workbook = workbook;
    }
    /// <summary>
    /// Argument 0 is the lookup value, 1 the range and the optional 2 the match type. The match
    /// type is read before the range because it decides how a sheet reference is trimmed.
    /// </summary>
    internal object Evaluate(wt expression, abs context) {
        object value = this.evaluator.ឭ((wt)expression.ᜃ()[0], context);
        // An empty lookup value is treated as the number zero and a bfg value is passed straight
        // back. A DateTime becomes a number through bpo.ᜀ, so it can be compared with numeric
        // cells.
        if (value == null) {
            value = 0d;
        }
        else if (value is bfg) {
            return value;
        }
        else if (value is DateTime) {
            value = bpo.ᜀ((DateTime)value, this.workbook.ᜧ().mcx());
        }
        // Without a third argument the match type defaults to 1.
        int matchType = 1;
        if (expression.ᜃ().Count == 3) {
            // The third argument is converted with bbc.ᜁ, and anything other than a double that
            // comes back is returned as the result.
            object type = bbc.ᜁ(this.evaluator.ឭ((wt)expression.ᜃ()[2], context), this.workbook.ᜧ().mcx());
            if (!(type is double)) {
                return type;
            }
            // The value is truncated and then reduced to its sign: 2.7 becomes 1, -3 becomes -1,
            // and -0.5 truncates to 0 and so selects the linear search.
            matchType = (int)(double)type;
            if (matchType < 0) {
                matchType = -1;
            }
            else if (matchType > 0) {
                matchType = 1;
            }
        }
        int firstRow = 0;
        int lastRow = 0;
        int firstColumn = 0;
        int lastColumn = 0;
        object lookupRange = this.evaluator.ឭ((wt)expression.ᜃ()[1], context);
        object[][] data;
        // For a sheet reference the bounds come from reference.ᜃ. A sheet with no used rows (a
        // last used row of -1) yields bfg.ᜂ without reading any cells.
        if (lookupRange is sprᵗ) {
            sprᵗ reference = (sprᵗ)lookupRange;
            lm sheet = this.workbook.oku().ᜊ(reference.ᜁ);
            firstRow = reference.ᜃ.nwb;
            firstColumn = reference.ᜃ.ᜂ;
            lastColumn = reference.ᜃ.ᜃ;
            lastRow = reference.ᜃ.ᜁ;
            int lastUsedRow = sheet.gvp().ᜃ();
            if (lastUsedRow == -1) {
                return bfg.ᜂ;
            }
            // Approximate matches and multi-column ranges are cut down to the sheet's last used
            // row, so the fetch does not cover unused rows below it.
            if (matchType != 0 || firstColumn != lastColumn) {
                if (lastRow > lastUsedRow) {
                    // When a whole column (rows 0 to 1048575) is searched approximately, the
                    // cut-off is rounded up to one less than a power of two. A last used row of 99
                    // gives log2(100) ≈ 6.64, ceiling 7, and 2^7 = 128, so rows 0 to 127 are read.
                    if (firstRow == 0 && lastRow == 1048575 && matchType != 0) {
                        double rounded = Math.Pow(2d, Math.Ceiling(Math.Log((double)lastUsedRow + 1d, 2d)));
                        lastUsedRow = (int)rounded - 1;
                    }
                    lastRow = lastUsedRow;
                    // If the range starts below the used area, lastRow is held at firstRow so the
                    // fetched block still has one row.
                    if (firstRow > lastRow) {
                        lastRow = firstRow;
                    }
                }
            }
            else {
                // An exact match in a single column uses the last used row of that column alone.
                // It is raised to firstRow if smaller, so the block is never empty.
                lastUsedRow = this.evaluator.ᜀ(sheet.gwm(), firstColumn);
                if (lastUsedRow == -1) {
                    return bfg.ᜂ;
                }
                if (lastUsedRow < firstRow) {
                    lastUsedRow = firstRow;
                }
                if (lastRow > lastUsedRow) {
                    lastRow = lastUsedRow;
                }
            }
            int sheetIndex = sheet.gwm();
            // Match reads this block with indices from 0 to lastRow - firstRow, so the block
            // starts at firstRow and firstColumn.
            data = (object[][])this.evaluator.ᜀ(sheetIndex, firstRow, firstColumn, lastRow, lastColumn, true, true, false).ᜅ;
        }
        else if (lookupRange is object[][]) {
            data = (object[][])lookupRange;
            firstRow = 0;
            lastRow = data.Length - 1;
            firstColumn = 0;
            lastColumn = data[0].Length - 1;
        }
        else {
            // Any other kind of range value gives bfg.ᜂ.
            return bfg.ᜂ;
        }
        return this.Match(value, data, firstRow, lastRow, firstColumn, lastColumn, matchType);
    }
    /// <summary>
    /// Scans backward from last for the last non-empty item; null, and an array whose first element
    /// is null, both count as empty. Once one is found, last is halved the way a binary search
    /// would until the midpoint of first..last no longer lies past that item, and that bound is
    /// returned. For first 0, last 15 and the item at 3, midpoint 7 drops last to 6, then midpoint
    /// 3 returns 6. It returns -1 when every item is empty.
    /// </summary>
    internal static int FindLastFilled(object[] values, int first, int last) {
        int index = last;
        while (index >= first) {
            object item = values[index];
            bool empty = item == null || (item is Array && ((object[])item)[0] == null);
            if (!empty) {
                while (first <= last) {
                    int middle = (first + last) / 2;
                    if (middle <= index) {
                        return last;
                    }
                    last = middle - 1;
                }
            }
            index--;
        }
        return -1;
    }
    /// <summary>
    /// Returns the first index in first..last whose item is neither null nor an array with a null
    /// first element, or -1 if there is none.
    /// </summary>
    internal static int FindFirstFilled(object[] values, int first, int last) {
        for (int index = first; index <= last; index++) {
            object item = values[index];
            if (item == null) {
                continue;
            }
            if (!(item is Array) || ((object[])item)[0] != null) {
                return index;
            }
        }
        return -1;
    }
    /// <summary>
    /// position runs along the searched line and index fixes the row or column: vertical reads
    /// data[position][index], horizontal reads data[index][position]. A missing row or cell gives
    /// null.
    /// </summary>
    private object ReadCell(object[][] data, int position, int index, bool vertical) {
        object cell = null;
        if (vertical) {
            if (data[position] != null && data[position][index] != null) {
                cell = data[position][index];
                // An abs cell is evaluated through evaluator.ᜀ and stored back into data, so later
                // probes of the same cell, including repeated binary-search reads, skip
                // re-evaluation.
                if (cell is abs) {
                    cell = this.evaluator.ᜀ((abs)cell);
                    data[position][index] = cell;
                }
            }
        }
        else {
            if (data[index] != null && data[index][position] != null) {
                cell = data[index][position];
                if (cell is abs) {
                    cell = this.evaluator.ᜀ((abs)cell);
                    data[index][position] = cell;
                }
            }
        }
        return cell;
    }
    private object Match(object value, object[][] data, int firstRow, int lastRow, int firstColumn, int lastColumn, int matchType) {
        if (value == null) {
            value = 0d;
        }
        if (value is bfg) {
            return value;
        }
        // The search runs down the first column unless the range is a single row with several
        // columns; a single cell counts as vertical. Start and end are 0-based offsets into data.
        bool vertical = true;
        int index = 0;
        int start = 0;
        int end = lastRow - firstRow;
        if (firstRow == lastRow) {
            vertical = lastColumn == firstColumn;
            if (!vertical) {
                index = 0;
                start = 0;
                end = lastColumn - firstColumn;
            }
        }
        object result = bfg.ᜈ;
        // Each search overload returns a 0-based position as a double, or a non-double value that
        // is passed back unchanged.
        switch (Type.GetTypeCode(value.GetType())) {
            case TypeCode.Double:
                result = this.Match((double)value, data, start, end, index, vertical, matchType);
                break;
            case TypeCode.DateTime:
                result = this.Match(bpo.ᜀ((DateTime)value, this.workbook.ᜧ().mcx()), data, start, end, index, vertical, matchType);
                break;
            case TypeCode.String:
                result = this.Match((string)value, data, start, end, index, vertical, matchType);
                break;
            default:
                if (!(value is Array)) {
                    result = this.Match(value.ToString(), data, start, end, index, vertical, matchType);
                    break;
                }
                // An array lookup value produces a matching jagged array of positions, with null
                // rows or items left null. The first item whose search does not return a double
                // makes that value the result of the whole call.
                Array rows = (Array)value;
                object[][] results = new object[rows.Length][];
                for (int row = 0; row < rows.Length; row++) {
                    Array items = (Array)rows.GetValue(row);
                    if (items == null) {
                        continue;
                    }
                    results[row] = new object[items.Length];
                    for (int column = 0; column < items.Length; column++) {
                        object item = items.GetValue(column);
                        if (item == null) {
                            continue;
                        }
                        switch (Type.GetTypeCode(item.GetType())) {
                            case TypeCode.Double:
                                result = this.Match((double)item, data, start, end, index, vertical, matchType);
                                break;
                            case TypeCode.DateTime:
                                result = this.Match(bpo.ᜀ((DateTime)item, this.workbook.ᜧ().mcx()), data, start, end, index, vertical, matchType);
                                break;
                            case TypeCode.String:
                                result = this.Match((string)item, data, start, end, index, vertical, matchType);
                                break;
                            default:
                                result = this.Match(item.ToString(), data, start, end, index, vertical, matchType);
                                break;
                        }
                        if (!(result is double)) {
                            return result;
                        }
                        results[row][column] = (double)result + 1d;
                    }
                }
                return results;
        }
        if (!(result is double)) {
            return result;
        }
        // Adding one turns the 0-based offset into a 1-based position, so a hit at offset 2
        // returns 3.
        return (double)result + 1d;
    }
    /// <summary>
    /// Types -1 and 1 compare upper-cased text with string.CompareTo, while type 0 compares the
    /// original text with bci.ᜁ. Non-string cells are compared by their ToString text.
    /// </summary>
    private object Match(string value, object[][] data, int first, int last, int index, bool vertical, int matchType) {
        int found = -1;
        string upperValue = value;
        upperValue = upperValue.ToUpper();
        switch (matchType) {
            // This is a binary search over a descending list. found keeps the last probe whose
            // text is greater than the lookup, so a miss returns the smallest entry still above
            // it.
            case -1: {
                while (first <= last) {
                    int middle = (first + last) / 2;
                    object cell = this.ReadCell(data, middle, index, vertical);
                    // A null midpoint gives no direction, so the half after it is searched first
                    // and the half before it only if that fails. Each recursive call starts with
                    // its own found, and the outer found is used only when both halves fail.
                    if (cell == null) {
                        object result = this.Match(upperValue, data, middle + 1, last, index, vertical, matchType);
                        if (result is bfg) {
                            result = this.Match(upperValue, data, first, middle - 1, index, vertical, matchType);
                        }
                        if (!(result is bfg) || found == -1) {
                            return result;
                        }
                        return (double)found;
                    }
                    int comparison = upperValue.CompareTo(cell.ToString().ToUpper());
                    if (comparison == 0) {
                        found = middle;
                        // On an exact hit the scan moves forward past equal entries, skipping
                        // nulls, and returns the last of the run.
                        for (int next = middle + 1; next <= last; next++) {
                            cell = this.ReadCell(data, next, index, vertical);
                            if (cell == null) {
                                continue;
                            }
                            if (!(cell.ToString().ToUpper() == upperValue)) {
                                return (double)found;
                            }
                            found = next;
                        }
                        return (double)found;
                    }
                    if (comparison > 0) {
                        last = middle - 1;
                    }
                    else {
                        found = middle;
                        first = middle + 1;
                    }
                }
                if (found == -1) {
                    return bfg.ᜂ;
                }
                return (double)found;
            }
            case 0: {
                // Type 0 is a linear scan that skips null cells and returns the first cell for
                // which bci.ᜁ reports 0.
                for (int position = first; position <= last; position++) {
                    object cell = this.ReadCell(data, position, index, vertical);
                    if (cell == null) {
                        continue;
                    }
                    string text = cell.ToString();
                    int comparison = bci.ᜁ(value, text, true);
                    if (comparison == 0) {
                        return (double)position;
                    }
                }
                return bfg.ᜂ;
            }
            // In the ascending version, a probe below the lookup is recorded and the search moves
            // right, so a miss returns the largest entry still below it. For entries A, C, E and
            // lookup D, C at position 1 is recorded, E sends the search left, and 1 is returned.
            case 1: {
                while (first <= last) {
                    int middle = (first + last) / 2;
                    object cell = this.ReadCell(data, middle, index, vertical);
                    if (cell == null) {
                        object result = this.Match(upperValue, data, middle + 1, last, index, vertical, matchType);
                        if (!(result is bfg)) {
                            return result;
                        }
                        result = this.Match(upperValue, data, first, middle - 1, index, vertical, matchType);
                        if (!(result is bfg) || found == -1) {
                            return result;
                        }
                        return (double)found;
                    }
                    int comparison = upperValue.CompareTo(cell.ToString().ToUpper());
                    if (comparison == 0) {
                        found = middle;
                        for (int next = middle + 1; next <= last; next++) {
                            cell = this.ReadCell(data, next, index, vertical);
                            if (cell == null) {
                                continue;
                            }
                            if (!(cell.ToString().ToUpper() == upperValue)) {
                                return (double)found;
                            }
                            found = next;
                        }
                        return (double)found;
                    }
                    if (comparison > 0) {
                        found = middle;
                        first = middle + 1;
                    }
                    else {
                        last = middle - 1;
                    }
                }
                if (found == -1) {
                    return bfg.ᜂ;
                }
                return (double)found;
            }
            default:
                return bfg.ᜂ;
        }
    }
    /// <summary>
    /// Numbers are scanned linearly from first to last, whatever the match type. Null and
    /// non-numeric cells are skipped, and DateTime cells are converted with bpo.ᜀ first.
    /// </summary>
    private object Match(double value, object[][] data, int first, int last, int index, bool vertical, int matchType) {
        int found = -1;
        for (int position = first; position <= last; position++) {
            object cell = this.ReadCell(data, position, index, vertical);
            if (cell == null) {
                continue;
            }
            if (cell is DateTime) {
                cell = bpo.ᜀ((DateTime)cell, this.workbook.ᜧ().mcx());
            }
            if (!(cell is double)) {
                continue;
            }
            double number = (double)cell;
            // double.Epsilon is the smallest positive double, so only exactly equal values pass
            // this test.
            if (Math.Abs(value - number) < double.Epsilon) {
                // Types 0 and -1 return the first equal cell. Type 1 continues through the
                // following equal cells and returns the last of them, skipping null and non-double
                // cells, which there include unconverted DateTime cells.
                if (matchType != 1) {
                    return (double)position;
                }
                found = position;
                for (int next = position + 1; next <= last; next++) {
                    cell = this.ReadCell(data, next, index, vertical);
                    if (cell == null || !(cell is double)) {
                        continue;
                    }
                    if (!(Math.Abs(value - (double)cell) < double.Epsilon)) {
                        return (double)found;
                    }
                    found = next;
                }
                return (double)found;
            }
            // For type -1 the scan stops at the first cell smaller than the lookup and returns the
            // last larger cell before it, or bfg.ᜂ if there was none.
            if (matchType == -1) {
                if (value > number) {
                    if (found != -1) {
                        return (double)found;
                    }
                    return bfg.ᜂ;
                }
                found = position;
            }
            else if (matchType == 1) {
                if (value < number) {
                    if (found != -1) {
                        return (double)found;
                    }
                    return bfg.ᜂ;
                }
                found = position;
            }
        }
        // Reaching the end returns the last recorded cell for types -1 and 1, and bfg.ᜂ for type 0
        // or when nothing was recorded.
        if (matchType == 0 || found == -1) {
            return bfg.ᜂ;
        }
        return (double)found;
    }
}
