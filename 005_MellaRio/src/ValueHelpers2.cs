/*
 * Maps loosely typed values (null, ErrorValue, bool, int, double, DateTime, string, arrays) to
 * type weights, numbers, error codes, parity results and boolean masks. CoerceToNumber and
 * ConvertArrayToJagged call each other, so an array becomes a jagged object[][] of coerced cells,
 * and the flag is passed down to the DateTime conversion. Arrays are read as rows, where each row
 * is either one value or an inner array of cells. No state is shared, and the methods can be
 * called in any order.
 */
using System;

internal class ValueHelpers2
{
    /// <summary>
    /// Returns a boxed double chosen by runtime type: null, int, double, DateTime and unlisted
    /// types give 1, string 2, bool 4, ErrorValue 16 and any array 64.
    /// </summary>
    internal static object GetTypeWeight(object value)
    {
        if (value == null)
        {
            return 1d;
        }
        if (value is ErrorValue)
        {
            return 16d;
        }
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            return 4d;
        }
        if (typeCode == TypeCode.Int32)
        {
            return 1d;
        }
        switch (typeCode)
        {
            case TypeCode.Double:
            case TypeCode.DateTime:
                return 1d;
            case TypeCode.String:
                return 2d;
        }
        if (value is Array)
        {
            return 64d;
        }
        return 1d;
    }

    /// <summary>
    /// ErrorValue is returned unchanged so that errors propagate, and strings become 0. For
    /// example, true gives 1d and int 5 gives 5d.
    /// </summary>
    internal static object CoerceToNumber(object value, bool flag)
    {
        if (value == null)
        {
            return 0d;
        }
        if (value is ErrorValue)
        {
            return value;
        }
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            return (bool)value ? 1d : 0d;
        }
        if (typeCode == TypeCode.Int32)
        {
            return (double)(int)value;
        }
        switch (typeCode)
        {
            case TypeCode.Double:
                return value;
            case TypeCode.DateTime:
                return DateConverter3.atxt((DateTime)value, flag);
            case TypeCode.String:
                return 0d;
        }
        if (value is Array)
        {
            // Arrays are not flattened; the result is a jagged array built cell by cell through
            // this method.
            return ConvertArrayToJagged((Array)value, flag);
        }
        return 0d;
    }

    /// <summary>
    /// The first element decides the shape, and an empty array makes GetValue(0) throw. Example:
    /// {{1,"a"}, null} gives {{1d,0d},{0d,0d}}.
    /// </summary>
    internal static object ConvertArrayToJagged(Array values, bool flag)
    {
        object first = values.GetValue(0);
        object[][] result = new object[values.Length][];
        if (first is Array)
        {
            // The column count comes only from the first row, so longer later rows are truncated
            // and shorter ones throw on GetValue.
            int columnCount = ((Array)first).Length;
            for (int row = 0; row < values.Length; row++)
            {
                result[row] = new object[columnCount];
                object item = values.GetValue(row);
                if (item != null)
                {
                    Array inner = (Array)item;
                    for (int column = 0; column < columnCount; column++)
                    {
                        result[row][column] = CoerceToNumber(inner.GetValue(column), flag);
                    }
                }
                else
                {
                    // A null row is filled with zeros to keep every row the same width.
                    for (int column = 0; column < columnCount; column++)
                    {
                        result[row][column] = 0d;
                    }
                }
            }
        }
        else
        {
            // Without nested arrays, each element becomes a one-column row.
            for (int row = 0; row < values.Length; row++)
            {
                result[row] = new object[1];
                result[row][0] = CoerceToNumber(values.GetValue(row), flag);
            }
        }
        return result;
    }

    /// <summary>
    /// Turns each ErrorValue kind into a code from 1 (Null) to 7 (NA). Anything that is not an
    /// error, and any unlisted kind, gives the NA error itself rather than a number.
    /// </summary>
    internal static object ClassifyValue(object value)
    {
        if (!(value is ErrorValue))
        {
            return ErrorValue.NA;
        }
        switch ((ErrorValue)value)
        {
            case ErrorValue.Null:
                return 1d;
            case ErrorValue.Div0:
                return 2d;
            case ErrorValue.Value:
                return 3d;
            case ErrorValue.Ref:
                return 4d;
            case ErrorValue.Name:
                return 5d;
            case ErrorValue.Num:
                return 6d;
            case ErrorValue.NA:
                return 7d;
            default:
                return ErrorValue.NA;
        }
    }

    internal static object IsOddNumber(object value, bool flag)
    {
        value = CellValueHelper.ParseCurrencyOrDate(value, flag);
        if (value is ErrorValue)
        {
            return value;
        }
        // Casting truncates toward zero, so 3.7 is tested as 3. This cast needs the parsed value
        // to be a boxed double.
        int number = (int)(double)value;
        // In C#, -3 % 2 is -1, so the test is != 0 and not == 1, which keeps negative odd numbers
        // odd.
        return number % 2 != 0;
    }

    internal static object IsEvenNumber(object value, bool flag)
    {
        value = CellValueHelper.ParseCurrencyOrDate(value, flag);
        if (value is ErrorValue)
        {
            return value;
        }
        int number = (int)(double)value;
        return number % 2 == 0;
    }

    /// <summary>
    /// For a scalar, true means any non-string. Null input gives false.
    /// </summary>
    internal static object BuildBoolMask(object value)
    {
        if (value == null)
        {
            return false;
        }
        if (!(value is Array))
        {
            return Type.GetTypeCode(value.GetType()) != TypeCode.String;
        }
        Array rows = (Array)value;
        object[][] result = new object[rows.Length][];
        for (int row = 0; row < rows.Length; row++)
        {
            // A null row is skipped and left null in the result, not turned into a row of values.
            if (rows.GetValue(row) == null)
            {
                continue;
            }
            Array cells = (Array)rows.GetValue(row);
            result[row] = new object[cells.Length];
            for (int column = 0; column < cells.Length; column++)
            {
                object cell = cells.GetValue(column);
                if (cell == null)
                {
                    // An empty cell counts as non-string, so it is marked true here and false in
                    // the inverse mask.
                    result[row][column] = true;
                }
                else
                {
                    result[row][column] = Type.GetTypeCode(cell.GetType()) != TypeCode.String;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Mirrors BuildBoolMask except for null input, where both methods return false.
    /// </summary>
    internal static object BuildInverseBoolMask(object value)
    {
        if (value == null)
        {
            return false;
        }
        if (!(value is Array))
        {
            return Type.GetTypeCode(value.GetType()) == TypeCode.String;
        }
        Array rows = (Array)value;
        object[][] result = new object[rows.Length][];
        for (int row = 0; row < rows.Length; row++)
        {
            if (rows.GetValue(row) == null)
            {
                continue;
            }
            Array cells = (Array)rows.GetValue(row);
            result[row] = new object[cells.Length];
            for (int column = 0; column < cells.Length; column++)
            {
                object cell = cells.GetValue(column);
                if (cell == null)
                {
                    result[row][column] = false;
                }
                else
                {
                    result[row][column] = Type.GetTypeCode(cell.GetType()) == TypeCode.String;
                }
            }
        }
        return result;
    }
}
