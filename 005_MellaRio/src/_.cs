/*
 * Evaluates a formula over the rectangular range firstRow..lastRow by firstColumn..lastColumn on
 * the given sheet, choosing behaviour from a string taken from formula.ᜅ(). A single-cell path
 * runs first and reads one position through another ᜀ overload. Otherwise the bounds are put in
 * order and the string is looked up in a static table, built lazily, that maps it to an index from
 * 0 to 43. Each index either folds the range's cell values into a number, boolean or null, returns
 * a size or position, builds an sprᵚ range through CreateRangeValue, or hands off to ᜁ, ᜂ or ᜃ.
 * Strings missing from the table, and many per-case conditions, fall back to ᜃ with the same
 * ordered bounds. The method reads the instance fields mpn and mpm and writes mpt in one case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal partial class sprᮧ
{
    private object ᜀ(wn formula, ln sheet, abl cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool isArrayFormula, bool isReference)
    {
        // isSingleCell is set only when no array evaluation applies. It decides whether the whole
        // range is reduced to one position before any range work starts.
        bool isSingleCell = false;
        if (!isArrayFormula)
        {
            // A caller's false is overridden when the target cell reports kdi(). That keeps such
            // cells out of the single-cell path even if the caller did not flag them.
            isArrayFormula = cell != null && cell.kdi();
        }
        if (!isArrayFormula)
        {
            isSingleCell = sprᦎ.ᜀ(formula, isReference);
        }
        if (isSingleCell)
        {
            // When mpn is set, the top-left corner as passed is used directly. Otherwise sprᦎ.ᜀ
            // picks the position from the cell and the bounds. A null pick yields bfh.ᜈ, and b[0],
            // b[1] go in the same row, column order as the corner call.
            if (mpn)
            {
                return this.ᜀ(formula, sheet, cell, firstRow, firstColumn);
            }
            int[] b = sprᦎ.ᜀ(cell, firstRow, firstColumn, lastRow, lastColumn);
            if (b == null)
            {
                return bfh.ᜈ;
            }
            return this.ᜀ(formula, sheet, cell, b[0], b[1]);
        }

        bool isEmpty = true;
        double result = 0.0;
        // The caller's end bounds are saved before the swap below. Case 19 builds its range from
        // these saved values instead of the ordered ones.
        int originalLastRow = lastRow;
        int originalLastColumn = lastColumn;
        if (mpm == 0)
        {
            // This runs before the swap, so it sees the bounds in the caller's order. Note that it
            // takes columns before rows.
            sheet.ᜧ().okj.ᜀ(cell, sheet, firstColumn, firstRow, lastColumn, lastRow);
        }
        // The bounds are put in ascending order so every loop below runs from low to high. For
        // example, firstRow 9 and lastRow 3 become 3 and 9; columns are handled the same way.
        if (firstRow > lastRow)
        {
            int num = firstRow;
            firstRow = lastRow;
            lastRow = num;
        }
        if (firstColumn > lastColumn)
        {
            int num = firstColumn;
            firstColumn = lastColumn;
            lastColumn = num;
        }
        // Without formula.ᜅ(), or with a null string from it, there is nothing to look up, so
        // evaluation goes to the general ᜃ path.
        if (formula.ᜅ() == null)
        {
            return this.ᜃ(formula, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
        string h = formula.ᜅ().ᜀ();
        if (h == null)
        {
            return this.ᜃ(formula, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
        // The table is static and built on the first call that reaches here. Later calls reuse it.
        // Its capacity of 44 matches the indices 0 to 43 that the switch handles.
        if (spr៝.ᡊ == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(44);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 0);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 1);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 2);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 3);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 4);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 5);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 6);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 7);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 8);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 9);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 10);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 11);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 12);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 13);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 14);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 15);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 16);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 17);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 18);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 19);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 20);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 21);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 22);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 23);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 24);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 25);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 26);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 27);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 28);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 29);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 30);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 31);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 32);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 33);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 34);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 35);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 36);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 37);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 38);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 39);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 40);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 41);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 42);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 43);
            spr៝.ᡊ = dictionary;
        }
        int functionIndex;
        // A string that is not in the table takes the same general ᜃ path as a missing one.
        if (!spr៝.ᡊ.TryGetValue(h, out functionIndex))
        {
            return this.ᜃ(formula, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
        switch (functionIndex)
        {
            case 0:
            case 1:
            {
                // Cases 0 and 1 visit only rows that exist in the row collection. They start at
                // the index rows.ᜃ returns for the bounds, where -1 means none. They stop at the
                // first row whose qpr is past lastRow, so rows after it are never read.
                double sum = 0.0;
                int count = 0;
                sprℑ rows = sheet.gvx().ᜇ();
                int rowIndex = rows.ᜃ(firstRow, lastRow);
                if (rowIndex != -1)
                {
                    for (; rowIndex < rows.Count; rowIndex++)
                    {
                        sprᴠ row = rows.ᜁ(rowIndex);
                        if (row.qpr > lastRow)
                        {
                            break;
                        }
                        for (int column = firstColumn; column <= lastColumn; column++)
                        {
                            abl cellData = row.ᜄ(column);
                            if (cellData == null)
                            {
                                continue;
                            }
                            object value = this.ᜀ(cellData);
                            if (value == null)
                            {
                                continue;
                            }
                            // The first value of type bfh ends the whole walk and becomes the
                            // result, so later cells are not read.
                            if (value is bfh)
                            {
                                return value;
                            }
                            // Only double and DateTime values add to the sum; values of any other
                            // type are skipped. A DateTime is first turned into a double by bpk.ᜀ
                            // using mpu.ᜧ().mdd().
                            switch (Type.GetTypeCode(value.GetType()))
                            {
                                case TypeCode.Double:
                                    sum += (double)value;
                                    // count and isEmpty change only when the formula's string
                                    // equals this second string. For any other string, isEmpty
                                    // stays true and the sum is returned even when nothing was
                                    // added.
                                    if (formula.ᜅ().ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
                                    {
                                        count++;
                                        isEmpty = false;
                                    }
                                    break;
                                case TypeCode.DateTime:
                                    result = bpk.ᜀ((DateTime)value, mpu.ᜧ().mdd());
                                    sum += result;
                                    if (formula.ᜅ().ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
                                    {
                                        count++;
                                        isEmpty = false;
                                    }
                                    break;
                            }
                        }
                    }
                }
                // In the counting variant an empty range gives null. Otherwise mpt is set to one
                // less than the number of values added, for example 2 for three numbers.
                if (formula.ᜅ().ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
                {
                    if (isEmpty)
                    {
                        return null;
                    }
                    mpt = count - 1;
                }
                return sum;
            }
            case 2:
            {
                // The result is one more than the ordered first column, as a double; firstColumn 2
                // gives 3.0.
                return (double)(firstColumn + 1);
            }
            case 3:
            {
                // The result is the width of the ordered range; columns 2 to 5 give 4.0.
                return (double)(lastColumn - firstColumn + 1);
            }
            case 4:
            {
                return bfh.ᜈ;
            }
            case 5:
            case 6:
            {
                // Cases 5 and 6 count values instead of summing them. lastRow is first capped at
                // sheet.gvx().ᜃ(), and rows that the row lookup does not return are skipped.
                double count = 0.0;
                if (lastRow > sheet.gvx().ᜃ())
                {
                    lastRow = (ushort)sheet.gvx().ᜃ();
                }
                for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
                {
                    sprᴠ row = sheet.gvx().ᜇ().ᜂ(rowIndex);
                    if (row == null)
                    {
                        continue;
                    }
                    for (int column = firstColumn; column <= lastColumn; column++)
                    {
                        abl cellData = row.ᜄ(column);
                        if (cellData == null)
                        {
                            continue;
                        }
                        object value = this.ᜀ(cellData);
                        if (value == null)
                        {
                            continue;
                        }
                        // For the matching string only double values are counted; for any other
                        // string every non-null value is counted. For example, the values 2.0, "x"
                        // and true count as 1 and 3 respectively.
                        if (formula.ᜅ().ᜀ() != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) || Type.GetTypeCode(value.GetType()) == TypeCode.Double)
                        {
                            count++;
                        }
                    }
                }
                return count;
            }
            case 7:
            {
                return bfh.ᜈ;
            }
            case 8:
            {
                // A nonzero kdi() on the cell, or an array evaluation, sends case 8 to the general
                // path. The checks below then look at the first character of formula.ᜅ().ᜁ() and
                // at formula.ᜅ().ᜅ().
                if (isArrayFormula || cell.kdi() || formula.ᜅ().ᜁ()[0] != 'B')
                {
                    return this.ᜃ(formula, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                }
                if (formula.ᜅ().ᜁ()[0] != '"' || formula.ᜅ().ᜅ() == null)
                {
                    return bfh.ᜈ;
                }
                wn parent = formula.ᜅ().ᜅ();
                string parentName = parent.ᜀ();
                if (parentName == null || parentName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
                {
                    return bfh.ᜈ;
                }
                // The casts to object make these comparisons by reference. The fallback is taken
                // only when this exact formula object sits at index 1 of the parent's ᜃ() list.
                if (parent.ᜃ()[1] == (object)formula)
                {
                    return this.ᜃ(formula, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                }
                // lastRow is capped at sheet.gvx().ᜆ(0) before the range is built, so the range
                // ends at that row at most.
                if (sheet.gvx().ᜆ(0) < lastRow)
                {
                    lastRow = sheet.gvx().ᜆ(0);
                }
                return CreateRangeValue(firstRow, lastRow, firstColumn, lastColumn, sheet);
            }
            case 9:
            case 10:
            {
                // Cases 9 and 10 keep the largest value when the formula's string matches and the
                // smallest otherwise. The first cell visited seeds the result. A missing cell
                // counts as 0.0, so values 3, missing and 7 give 7 or 0.
                for (int rowIndex = firstRow; rowIndex <= lastRow && rowIndex <= sheet.gvx().ᜆ(0); rowIndex++)
                {
                    for (int column = firstColumn; column <= lastColumn; column++)
                    {
                        abl cellData = sheet.gvx().ᜄ((ushort)rowIndex, column);
                        object value;
                        if (cellData == null)
                        {
                            value = 0.0;
                        }
                        else
                        {
                            value = this.ᜀ(cellData);
                            // Each present value is passed through bbc.ᜀ with the same
                            // mpu.ᜧ().mdd() setting. A bfh result from it ends the scan.
                            value = bbc.ᜀ(value, mpu.ᜧ().mdd());
                            if (value is bfh)
                            {
                                return value;
                            }
                        }
                        if (isEmpty)
                        {
                            result = (double)value;
                            isEmpty = false;
                        }
                        else if (formula.ᜅ().ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
                        {
                            if ((double)value > result)
                            {
                                result = (double)value;
                            }
                        }
                        else if ((double)value < result)
                        {
                            result = (double)value;
                        }
                    }
                }
                return isEmpty ? null : (object)result;
            }
            case 11:
            case 12:
            {
                // Cases 11 and 12 keep the same largest or smallest rule as 9 and 10, with two
                // differences. Missing and null cells are skipped, and any value that is still not
                // a double after DateTime conversion is ignored. Values 3, "a" and 7 give 7 or 3.
                for (int rowIndex = firstRow; rowIndex <= lastRow && rowIndex <= sheet.gvx().ᜆ(0); rowIndex++)
                {
                    for (int column = firstColumn; column <= lastColumn; column++)
                    {
                        abl cellData = sheet.gvx().ᜄ((ushort)rowIndex, column);
                        if (cellData == null)
                        {
                            continue;
                        }
                        object value = this.ᜀ(cellData);
                        if (value == null)
                        {
                            continue;
                        }
                        if (value is bfh)
                        {
                            return value;
                        }
                        if (value is DateTime)
                        {
                            value = bbc.ᜁ(value, mpu.ᜧ().mdd());
                        }
                        if (!(value is double))
                        {
                            continue;
                        }
                        if (isEmpty)
                        {
                            result = (double)value;
                            isEmpty = false;
                        }
                        else if (formula.ᜅ().ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
                        {
                            if ((double)value > result)
                            {
                                result = (double)value;
                            }
                        }
                        else if ((double)value < result)
                        {
                            result = (double)value;
                        }
                    }
                }
                return isEmpty ? null : (object)result;
            }
            case 13:
            {
                // Case 13 returns false at the first double equal to zero or the first false
                // boolean. It returns true if at least one double or boolean was seen, and null if
                // none was. Other types are ignored.
                for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
                {
                    for (int column = firstColumn; column <= lastColumn; column++)
                    {
                        abl cellData = sheet.gvx().ᜄ(rowIndex, column);
                        if (cellData == null)
                        {
                            continue;
                        }
                        object value = this.ᜀ(cellData);
                        if (value == null)
                        {
                            continue;
                        }
                        TypeCode code = Type.GetTypeCode(value.GetType());
                        if (code == TypeCode.Double)
                        {
                            result = (double)value;
                            // No double is smaller in magnitude than double.Epsilon except zero,
                            // so only positive or negative zero counts as false here.
                            if (Math.Abs(result) < double.Epsilon)
                            {
                                return false;
                            }
                            isEmpty = false;
                        }
                        else if (code == TypeCode.Boolean)
                        {
                            if (!(bool)value)
                            {
                                return false;
                            }
                            isEmpty = false;
                        }
                    }
                }
                return isEmpty ? null : (object)true;
            }
            case 14:
            {
                // Case 14 is the mirror of case 13. The first nonzero double or true boolean
                // returns true; otherwise the result is false if any double or boolean was seen,
                // and null if none was.
                for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
                {
                    for (int column = firstColumn; column <= lastColumn; column++)
                    {
                        abl cellData = sheet.gvx().ᜄ(rowIndex, column);
                        if (cellData == null)
                        {
                            continue;
                        }
                        object value = this.ᜀ(cellData);
                        if (value == null)
                        {
                            continue;
                        }
                        TypeCode code = Type.GetTypeCode(value.GetType());
                        if (code == TypeCode.Double)
                        {
                            result = (double)value;
                            if (!(Math.Abs(result) < double.Epsilon))
                            {
                                return true;
                            }
                            isEmpty = false;
                        }
                        else if (code == TypeCode.Boolean)
                        {
                            if ((bool)value)
                            {
                                return true;
                            }
                            isEmpty = false;
                        }
                    }
                }
                return isEmpty ? null : (object)false;
            }
            case 15:
            {
                // Case 15 builds a range only when this formula object is the first entry of
                // formula.ᜅ().ᜃ(). Cases 16 to 18 do the same for the second entry, and case 30
                // does the reverse of case 15.
                if (formula.ᜅ().ᜃ()[0] != (object)formula)
                {
                    return this.ᜃ(formula, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                }
                return CreateRangeValue(firstRow, lastRow, firstColumn, lastColumn, sheet);
            }
            case 16:
            case 17:
            case 18:
            {
                if (formula.ᜅ().ᜃ()[1] != (object)formula)
                {
                    return this.ᜃ(formula, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                }
                return CreateRangeValue(firstRow, lastRow, firstColumn, lastColumn, sheet);
            }
            case 19:
            {
                // The Count check comes first, so a list of two or fewer entries never reaches the
                // index 2 read.
                if (formula.ᜅ().ᜃ().Count <= 2 || formula.ᜅ().ᜃ()[2] != (object)formula)
                {
                    return this.ᜃ(formula, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                }
                // The first bounds are ordered, but the end bounds are the caller's. If a swap
                // took place above, this range keeps the caller's reversed order.
                return CreateRangeValue(firstRow, originalLastRow, firstColumn, originalLastColumn, sheet);
            }
            case 20:
            {
                // Case 20 fills ᜀ from mpu.ola().juu() after the range is built, because
                // CreateRangeValue sets only the bounds and ᜁ.
                sprᵚ range = CreateRangeValue(firstRow, lastRow, firstColumn, lastColumn, sheet);
                range.ᜀ = mpu.ola().juu();
                return range;
            }
            case 21:
            case 22:
            case 23:
            {
                // Cases 21 to 23 fall back only when this formula is the second entry, the reverse
                // of cases 16 to 18. Otherwise they cap lastRow at sheet.gvx().ᜆ(0) as cases 24 to
                // 27 do.
                if (formula.ᜅ().ᜃ()[1] == (object)formula)
                {
                    return this.ᜃ(formula, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                }
                if (sheet.gvx().ᜆ(0) < lastRow)
                {
                    lastRow = sheet.gvx().ᜆ(0);
                }
                return CreateRangeValue(firstRow, lastRow, firstColumn, lastColumn, sheet);
            }
            case 24:
            case 25:
            case 26:
            case 27:
            {
                if (sheet.gvx().ᜆ(0) < lastRow)
                {
                    lastRow = sheet.gvx().ᜆ(0);
                }
                return CreateRangeValue(firstRow, lastRow, firstColumn, lastColumn, sheet);
            }
            case 28:
            {
                // Without a cell, or with one that does not report kdi(), only the first row's
                // number is returned. Otherwise there is one single-item row per range row; rows 4
                // to 6 give {5}, {6} and {7}.
                if (cell == null || !cell.kdi())
                {
                    return (double)(firstRow + 1);
                }
                object[][] rowNumbers = new object[lastRow - firstRow + 1][];
                for (int index = 0; index < rowNumbers.Length; index++)
                {
                    rowNumbers[index] = new object[] { (double)(firstRow + index + 1) };
                }
                return rowNumbers;
            }
            case 29:
            {
                // The result is the height of the ordered range; rows 3 to 7 give 5.0.
                return (double)(lastRow - firstRow + 1);
            }
            case 30:
            {
                if (formula.ᜅ().ᜃ()[0] == (object)formula)
                {
                    return this.ᜃ(formula, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                }
                return CreateRangeValue(firstRow, lastRow, firstColumn, lastColumn, sheet);
            }
            case 31:
            case 32:
            case 33:
            case 34:
            case 35:
            case 36:
            {
                // Cases 31 to 36 share the seven-argument ᜁ. Case 38 calls the overload that takes
                // two extra false flags.
                return this.ᜁ(formula, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
            case 37:
            {
                return this.ᜂ(formula, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
            case 38:
            {
                return this.ᜁ(formula, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, false, false);
            }
            case 39:
            {
                // lastRow is capped at sheet.gvx().ᜆ(0) before the general path runs, so ᜃ never
                // sees rows past that bound.
                if (lastRow > sheet.gvx().ᜆ(0))
                {
                    lastRow = (ushort)sheet.gvx().ᜆ(0);
                }
                return this.ᜃ(formula, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
            case 40:
            case 41:
            case 42:
            {
                return CreateRangeValue(firstRow, lastRow, firstColumn, lastColumn, sheet);
            }
            case 43:
            {
                if (formula.ᜅ().ᜃ()[1] != (object)formula)
                {
                    return this.ᜃ(formula, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                }
                // Case 43 builds a range only when this formula is the second entry. It then
                // stores the sheet in the range's ᜂ field.
                sprᵚ range = CreateRangeValue(firstRow, lastRow, firstColumn, lastColumn, sheet);
                range.ᜂ = sheet;
                return range;
            }
        }
        // This line is reached only by an index that has no case label. Every index the table
        // currently holds has a case that returns before this point.
        return this.ᜃ(formula, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
    }

    /// <summary>
    /// The value starts from default(sprᵚ), and the four bounds are written into range.ᜃ in the
    /// order first row, last row, first column, last column. ᜁ comes from sheet.gwu(). No other
    /// field is set, which is why cases 20 and 43 assign ᜀ or ᜂ themselves after the call.
    /// </summary>
    private static sprᵚ CreateRangeValue(int firstRow, int lastRow, int firstColumn, int lastColumn, ln sheet)
    {
        sprᵚ range = default(sprᵚ);
        range.ᜃ.nwh = firstRow;
        range.ᜃ.ᜁ = lastRow;
        range.ᜃ.ᜂ = firstColumn;
        range.ᜃ.ᜃ = lastColumn;
        range.ᜁ = sheet.gwu();
        return range;
    }
}
