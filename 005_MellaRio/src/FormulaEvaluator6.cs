/*
 * Evaluates a vertical table lookup in a formula. EvaluateFunction checks for three or four
 * arguments and reads the lookup value, the one-based column number, the table and the optional
 * match-mode flag, then asks FindRow for a zero-based row. FindRow handles boolean and text keys
 * itself and passes numbers, and dates as serial numbers, to FindNumericRow. Rows are searched
 * only in the table's first column, with the table held as an array of column arrays. For a range
 * argument the answer is read straight from the sheet cell; for an array argument it is taken from
 * the array.
 */
using System;
using MellaRio.Core.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaEvaluator6
{
    // Methods
    internal static object EvaluateFunction(FormulaEvaluator4 evaluator, RecordNode node, Cell4 cell)
    {
        // Only three or four arguments are accepted; any other count, or no argument list at all,
        // raises a FormulaException whose message includes text taken from the cell and the cell's
        // formatted position.
        if (node.get_Children() == null || (node.get_Children().Count != 4 && node.get_Children().Count != 3))
        {
            throw new FormulaException((ErrorCode3)5, RecordTableEnumerator.b("", 15) + cell.uay().agqk().loo() + RecordTableEnumerator.b("", 15) + cell.FormatPosition());
        }
        // An empty lookup value is searched for as the number 0.
        object lookupValue = evaluator.xgw((RecordNode)node.get_Children()[0], cell);
        if (lookupValue == null)
        {
            lookupValue = 0d;
        }
        object table = null;
        bool isRange = false;
        int columnIndex = -1;
        // The column number is the third argument, converted through amjs; anything that does not
        // come out as a double yields error value 8.
        object columnValue = ValueConverter.amjs(evaluator.xgw((RecordNode)node.get_Children()[2], cell), evaluator.Context.afok().zqz());
        if (!(columnValue is double))
        {
            return (ErrorValue)8;
        }
        // Truncates and shifts to zero-based: 3 gives index 2, 2.9 gives 1 and 1 gives 0, while
        // 0.5 or anything below 1 gives a negative index and is rejected.
        columnIndex = ((int)ValueConverter3.ToDouble(columnValue)) - 1;
        if (columnIndex < 0)
        {
            return (ErrorValue)8;
        }
        // The table is evaluated only after the column check, so a bad column number is reported
        // even when the table is empty or an error.
        table = evaluator.xgw((RecordNode)node.get_Children()[1], cell);
        if (table == null)
        {
            return null;
        }
        if (table is ErrorValue)
        {
            return table;
        }
        // reference keeps its default unless the table is a range, and it is read again below only
        // when isRange is set.
        RangeReference reference = default(RangeReference);
        if (table is RangeReference)
        {
            reference = (RangeReference)table;
            // The start column aeeq is passed as both the start and end column, with rows aees to
            // aeet; the result itself is later read from the sheet, not from this array.
            table = evaluator.EvaluateRangeOperand(node, evaluator.Context.afos().tdj(reference.bbga), cell, reference.bbgc.aeeq, reference.bbgc.aeeq, reference.bbgc.aees, reference.bbgc.aeet);
            isRange = true;
            // Column span check: a range from column 2 to column 4 allows indexes 0 to 2, so
            // column number 4 (index 3) fails.
            if (columnIndex > (reference.bbgc.aeer - reference.bbgc.aeeq))
            {
                return (ErrorValue)6;
            }
        }
        // A table that is neither a range nor an array, such as a single number, cannot be
        // searched.
        if (!(table is Array))
        {
            return (ErrorValue)6;
        }
        // Without a fourth argument the search is approximate.
        bool approximate = true;
        if (node.get_Children().Count == 4)
        {
            object rangeLookup = evaluator.xgw((RecordNode)node.get_Children()[3], cell);
            if (rangeLookup is ErrorValue)
            {
                return rangeLookup;
            }
            // A boolean sets the mode directly, and a number or date switches to exact matching
            // only when it equals 0. Text is an error, and any other type keeps approximate
            // matching.
            switch (Type.GetTypeCode(rangeLookup.GetType()))
            {
                case TypeCode.Boolean:
                    approximate = (bool)rangeLookup;
                    break;

                case TypeCode.Double:
                    if ((double)rangeLookup == 0d)
                    {
                        approximate = false;
                    }
                    break;

                case TypeCode.DateTime:
                    if (DateConverter.avgo((DateTime)rangeLookup, evaluator.Context.afok().zqz()) == 0d)
                    {
                        approximate = false;
                    }
                    break;

                case TypeCode.String:
                    return (ErrorValue)8;
            }
        }
        // Anything other than a double from FindRow is an error value and is passed on unchanged.
        object row = FormulaEvaluator6.FindRow(evaluator, lookupValue, table, approximate);
        if (!(row is double))
        {
            return row;
        }
        int rowIndex = (int)ValueConverter3.ToDouble(row);
        if (isRange)
        {
            // Offsets the range's start column and start row by the found indexes: for a range
            // starting at column 2, row 5, with column index 1 and row index 3, the cell read is
            // column 3, row 8.
            Cell4 target = evaluator.Context.afos().tdj(reference.bbga).loi().agqt(reference.bbgc.aeeq + columnIndex, reference.bbgc.aees + rowIndex);
            if (target == null)
            {
                return null;
            }
            return evaluator.ResolveCellValue(target);
        }
        Array columns = (Array)table;
        // Array tables get their column bound checked here, since they carry no range span.
        if (columnIndex >= columns.Length)
        {
            return (ErrorValue)6;
        }
        Array column = (Array)columns.GetValue(columnIndex);
        // rowIndex was found in the first column and is used as is in the chosen column.
        return column.GetValue(rowIndex);
    }

    /// <summary>
    /// Returns a zero-based row index as a double, or an error value, so callers tell a hit from an
    /// error by type alone.
    /// </summary>
    private static object FindRow(FormulaEvaluator4 evaluator, object lookupValue, object table, bool approximate)
    {
        int lastIndex = -1;
        if (lookupValue is ErrorValue)
        {
            return lookupValue;
        }
        // An array key is reduced to its first element, the top-left value.
        if (lookupValue is object[][])
        {
            lookupValue = ((object[][])lookupValue)[0][0];
        }
        // A key that is empty after that reduction is searched for as 0.
        if (lookupValue == null)
        {
            lookupValue = 0d;
        }
        TypeCode typeCode = Type.GetTypeCode(lookupValue.GetType());
        // Boolean keys need an exact boolean match in the first column; the first equal entry wins
        // and non-boolean entries are ignored.
        if (typeCode == TypeCode.Boolean)
        {
            bool flag = (bool)lookupValue;
            Array values = (Array)((Array)table).GetValue(0);
            for (int index = 0; index < values.Length; index++)
            {
                object item = values.GetValue(index);
                if (item is bool && flag == (bool)item)
                {
                    return (double)index;
                }
            }
            return (ErrorValue)2;
        }
        switch (typeCode)
        {
            case TypeCode.Double:
                return FormulaEvaluator6.FindNumericRow(evaluator, (double)lookupValue, (Array)table, approximate);

            case TypeCode.DateTime:
                {
                    // Dates are turned into serial numbers so they compare against numeric
                    // entries.
                    double serial = DateConverter.avgo((DateTime)lookupValue, evaluator.Context.afok().zqz());
                    return FormulaEvaluator6.FindNumericRow(evaluator, serial, (Array)table, approximate);
                }

            case TypeCode.String:
                {
                    // Text is compared in upper case using current culture rules, so matching
                    // ignores case.
                    string text = ((string)lookupValue).ToUpper();
                    Array texts = (Array)((Array)table).GetValue(0);
                    for (int index = 0; index < texts.Length; index++)
                    {
                        object item = texts.GetValue(index);
                        if (item == null)
                        {
                            continue;
                        }
                        string itemText = item.ToString().ToUpper();
                        // An exact match returns at once, even in approximate mode.
                        if (itemText == text)
                        {
                            return (double)index;
                        }
                        // In approximate mode, the last entry whose text occurs inside the key is
                        // remembered: for key APPLE PIE over entries PIE and APPLE, with no exact
                        // match, index 1 is returned.
                        if (approximate && text.IndexOf(itemText) != -1)
                        {
                            lastIndex = index;
                        }
                    }
                    if (!approximate)
                    {
                        return (ErrorValue)2;
                    }
                    if (lastIndex == -1)
                    {
                        return (ErrorValue)2;
                    }
                    return (double)lastIndex;
                }

            // Other key types, such as integer types or decimal, are rejected with error value 8.
            default:
                return (ErrorValue)8;
        }
    }

    /// <summary>
    /// Exact mode returns the first equal number. Approximate mode returns the last index of the
    /// first run of equal numbers or, failing a match, the last index holding a number below the
    /// key.
    /// </summary>
    private static object FindNumericRow(FormulaEvaluator4 evaluator, double lookupValue, Array table, bool approximate)
    {
        if (!approximate)
        {
            Array values = (Array)table.GetValue(0);
            for (int index = 0; index < values.Length; index++)
            {
                object item = values.GetValue(index);
                if (item == null)
                {
                    continue;
                }
                // Each entry is converted with amjs before comparing, and entries that do not come
                // out as doubles are skipped.
                item = ValueConverter.amjs(item, evaluator.Context.afok().zqz());
                // double.Epsilon is the smallest positive double, so a difference below it must be
                // exactly zero and this is an exact comparison.
                if ((item is double) && (Math.Abs(lookupValue - (double)item) < double.Epsilon))
                {
                    return (double)index;
                }
            }
            return (ErrorValue)2;
        }
        // lastIndex tracks the last number below the key, and the column is not taken as sorted:
        // over 1, 5, 3 with key 4 the result is index 2.
        int lastIndex = -1;
        Array column = (Array)table.GetValue(0);
        int count = column.Length;
        for (int index = 0; index < count; index++)
        {
            object item = column.GetValue(index);
            if (item == null)
            {
                continue;
            }
            item = ValueConverter.amjs(item, evaluator.Context.afok().zqz());
            if (!(item is double))
            {
                continue;
            }
            double number = (double)item;
            if (Math.Abs(lookupValue - number) < double.Epsilon)
            {
                // A match in the last row is returned directly.
                if (index == count - 1)
                {
                    return (double)index;
                }
                lastIndex = index;
                // Extends through following equal values: over 1, 2, 2, 2, 5 with key 2, the match
                // at index 1 grows to index 3 and the 5 ends the run.
                for (int next = index + 1; next < count; next++)
                {
                    object following = column.GetValue(next);
                    // A null entry ends the run only once lastIndex has reached count / 2 (integer
                    // division, 2 for five rows); before that it is converted and tested like any
                    // other entry.
                    if (following == null && lastIndex >= count / 2)
                    {
                        return (double)lastIndex;
                    }
                    following = ValueConverter.amjs(following, evaluator.Context.afok().zqz());
                    if (following is double)
                    {
                        if (!(Math.Abs(lookupValue - (double)following) < double.Epsilon))
                        {
                            return (double)lastIndex;
                        }
                        lastIndex = next;
                    }
                    else if (lastIndex >= count / 2)
                    {
                        // A non-number after the match likewise ends the run only in the second
                        // half of the column; earlier it is stepped over.
                        return (double)lastIndex;
                    }
                }
                // Reaching the end of the column while still matching returns the last equal row.
                return (double)lastIndex;
            }
            if (number < lookupValue)
            {
                lastIndex = index;
            }
        }
        // No number equal to or below the key means no row is found.
        if (lastIndex == -1)
        {
            return (ErrorValue)2;
        }
        return (double)lastIndex;
    }
}
