/*
 * Hold twenty byte constants, TypeTag3 through TypeTag22, each equal to the number in its own
 * name; the class is abstract, so it cannot be instantiated and only holds these compile-time
 * values.
 */
using System;

internal partial class FormulaEvaluator3
{
    internal static object EvaluateArgument(CalcContext context, FormulaToken3 token, Cell2 cell)
    {
        // Only three or four arguments are accepted (value, table, row number, optional match
        // mode); any other count throws a syntax error instead of returning an error value.
        if (token.qsx() == null || (token.qsx().Count != 4 && token.qsx().Count != 3))
        {
            throw new SpreadsheetException2(ErrorCode2.FormulaSyntaxError,
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + cell.trq().afqu().lhy()
                + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + cell.tsh());
        }

        object lookupValue = context.zxc((FormulaToken3)token.qsx()[0], cell);
        if (lookupValue == null)
        {
            return ErrorKind.NA;
        }

        object table = null;
        bool isRange = false;
        int rowIndex = -1;
        // The row number is read before the table, so a non-numeric row argument yields Value even
        // when the table is invalid.
        object rowArgument = ListParser.alhl(context.zxc((FormulaToken3)token.qsx()[2], cell), context.zwv.aeov().ywi());
        if (!(rowArgument is double))
        {
            return ErrorKind.Value;
        }
        // The cast truncates toward zero, so a 1-based 2.7 becomes index 1, and 0.5 becomes -1,
        // which is rejected.
        rowIndex = (int)ValueConverter2.ToDouble(rowArgument) - 1;
        if (rowIndex < 0)
        {
            return ErrorKind.Value;
        }

        table = context.zxc((FormulaToken3)token.qsx()[1], cell);
        if (table == null)
        {
            return null;
        }
        if (table is ErrorKind)
        {
            return table;
        }

        RangeRef range = default(RangeRef);
        if (table is RangeRef)
        {
            range = (RangeRef)table;
            // Only this converted array is searched for the column; the final value is later read
            // straight from the sheet by using the range's origin.
            table = context.zxb(token, context.zwv.aepe().stx(range.azxo), cell,
                range.azxq.adff, range.azxq.adff, range.azxq.adfh, range.azxq.adfi);
            isRange = true;
            // The index may not pass the range's last row: rows 5 to 7 give a limit of 2, so
            // rowIndex 3 returns Ref.
            if (rowIndex > range.azxq.adfg - range.azxq.adff)
            {
                return ErrorKind.Ref;
            }
        }
        if (!(table is Array))
        {
            return ErrorKind.Ref;
        }

        // Without a fourth argument the match is approximate; only false, a numeric 0, or a date
        // whose serial is 0 switch it to exact, a string is an error, and other types keep the
        // default.
        bool approximate = true;
        if (token.qsx().Count == 4)
        {
            object rangeLookup = context.zxc((FormulaToken3)token.qsx()[3], cell);
            if (rangeLookup is ErrorKind)
            {
                return rangeLookup;
            }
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
                    if (DateConverter.auab((DateTime)rangeLookup, context.zwv.aeov().ywi()) == 0d)
                    {
                        approximate = false;
                    }
                    break;
                case TypeCode.String:
                    return ErrorKind.Value;
            }
        }

        // A non-double result is an error value and is passed through unchanged.
        object match = FindColumn(context, lookupValue, table, approximate);
        if (!(match is double))
        {
            return match;
        }
        int columnIndex = (int)ValueConverter2.ToDouble(match);

        if (isRange)
        {
            // The cell sits at offset (rowIndex, columnIndex) from the range's top-left corner, so
            // adff 4, rowIndex 1, adfh 2 and columnIndex 3 address row 5, column 5.
            Cell2 result = context.zwv.aepe().stx(range.azxo).lhr()
                .afqo(range.azxq.adff + rowIndex, range.azxq.adfh + columnIndex);
            if (result == null)
            {
                return null;
            }
            return context.zxa(result);
        }

        // A literal array is treated as an array of row arrays, so the outer index selects the row
        // and the found column selects the element.
        Array rows = (Array)table;
        if (rowIndex >= rows.Length)
        {
            return ErrorKind.Ref;
        }
        Array row = (Array)rows.GetValue(rowIndex);
        return row.GetValue(columnIndex);
    }

    private static object FindColumn(CalcContext context, object lookupValue, object table, bool approximate)
    {
        int candidate = -1;
        if (lookupValue is ErrorKind)
        {
            return lookupValue;
        }
        switch (Type.GetTypeCode(lookupValue.GetType()))
        {
            // Booleans are matched only exactly against the first row, whatever the approximate
            // flag says.
            case TypeCode.Boolean:
                {
                    bool flag = (bool)lookupValue;
                    Array firstRow = (Array)((Array)table).GetValue(0);
                    for (int index = 0; index < firstRow.Length; index++)
                    {
                        object item = firstRow.GetValue(index);
                        if (item != null && item is bool && flag == (bool)item)
                        {
                            return (double)index;
                        }
                    }
                    return ErrorKind.NA;
                }
            case TypeCode.Double:
                return FindColumn(context, (double)lookupValue, (Array)table, approximate);
            case TypeCode.DateTime:
                {
                    // Dates are turned into serial numbers with the same ywi setting used
                    // elsewhere, so they can match numeric headers.
                    double serial = DateConverter.auab((DateTime)lookupValue, context.zwv.aeov().ywi());
                    return FindColumn(context, serial, (Array)table, approximate);
                }
            case TypeCode.String:
                {
                    // The comparison ignores case because both sides are upper-cased.
                    string text = ((string)lookupValue).ToUpper();
                    Array firstRow = (Array)((Array)table).GetValue(0);
                    for (int index = 0; index < firstRow.Length; index++)
                    {
                        object item = firstRow.GetValue(index);
                        if (item == null)
                        {
                            continue;
                        }
                        string itemText = item.ToString().ToUpper();
                        if (itemText == text)
                        {
                            return (double)index;
                        }
                        // In approximate mode the last header that occurs inside the lookup text
                        // is remembered; for "APPLE PIE" with headers "APP" and "PIE", column 1 is
                        // returned if no header matches exactly.
                        if (approximate && text.IndexOf(itemText) != -1)
                        {
                            candidate = index;
                        }
                    }
                    if (!approximate || candidate == -1)
                    {
                        return ErrorKind.NA;
                    }
                    return (double)candidate;
                }
            default:
                return ErrorKind.Value;
        }
    }

    private static object FindColumn(CalcContext context, double lookupValue, Array table, bool approximate)
    {
        if (!approximate)
        {
            // In exact mode the first numeric header equal to the value wins, and non-numeric
            // headers are skipped.
            Array firstRow = (Array)table.GetValue(0);
            for (int index = 0; index < firstRow.Length; index++)
            {
                object item = firstRow.GetValue(index);
                if (item == null)
                {
                    continue;
                }
                item = ListParser.alhl(item, context.zwv.aeov().ywi());
                if (item is double && Math.Abs(lookupValue - (double)item) < double.Epsilon)
                {
                    return (double)index;
                }
            }
            return ErrorKind.NA;
        }

        // candidate keeps the last column whose value is below the lookup value; the scan does not
        // stop at a larger value, so for 1, 5, 2 with 3 it ends at column 2.
        int candidate = -1;
        Array values = (Array)table.GetValue(0);
        int count = values.Length;
        for (int index = 0; index < count; index++)
        {
            object item = values.GetValue(index);
            if (item == null)
            {
                continue;
            }
            item = ListParser.alhl(item, context.zwv.aeov().ywi());
            if (!(item is double))
            {
                continue;
            }
            double number = (double)item;
            // An exact hit returns the last column of a run of equal values: in 1, 3, 3, 5 a
            // lookup of 3 returns column 2.
            if (Math.Abs(lookupValue - number) < double.Epsilon)
            {
                if (index == count - 1)
                {
                    return (double)index;
                }
                candidate = index;
                for (int next = index + 1; next < count; next++)
                {
                    object following = values.GetValue(next);
                    if (following == null && candidate >= count / 2)
                    {
                        return (double)candidate;
                    }
                    following = ListParser.alhl(following, context.zwv.aeov().ywi());
                    if (!(following is double) || !(Math.Abs(lookupValue - (double)following) < double.Epsilon))
                    {
                        return (double)candidate;
                    }
                    candidate = next;
                }
                return (double)candidate;
            }
            if (number < lookupValue)
            {
                candidate = index;
            }
        }
        // If no header was below or equal to the value, as with 0 against 1, 3, 5, the result is
        // NA.
        if (candidate == -1)
        {
            return ErrorKind.NA;
        }
        return (double)candidate;
    }
}
