using System;

internal class ValueOperations {
    /// <summary>
    /// Maps each kind of value to a fixed number. Null, Int32, Double, DateTime and any unmatched
    /// type give 1. Strings give 2, booleans 4, ErrorValue 16 and arrays 64.
    /// </summary>
    internal static object GetBitWidth(object value) {
        if (value == null) {
            return 1d;
        }
        // An enum reports the TypeCode of its underlying type, so ErrorValue must be checked
        // before the TypeCode tests.
        if (value is ErrorValue) {
            return 16d;
        }
        TypeCode code = Type.GetTypeCode(value.GetType());
        if (code == TypeCode.Boolean) {
            return 4d;
        }
        if (code == TypeCode.Int32) {
            return 1d;
        }
        switch (code) {
            case TypeCode.Double:
                return 1d;
            case TypeCode.DateTime:
                return 1d;
            case TypeCode.String:
                return 2d;
        }
        if (value is Array) {
            return 64d;
        }
        return 1d;
    }

    /// <summary>
    /// Errors pass through unchanged, and strings and unmatched types become 0. For example, true
    /// gives 1d and the int 5 gives 5d. The flag is only forwarded, to DateConverter.avgo and to
    /// array conversion.
    /// </summary>
    internal static object ToDoubleValue(object value, bool flag) {
        if (value == null) {
            return 0d;
        }
        if (value is ErrorValue) {
            return value;
        }
        TypeCode code = Type.GetTypeCode(value.GetType());
        if (code == TypeCode.Boolean) {
            if (!(bool)value) {
                return 0d;
            }
            return 1d;
        }
        if (code == TypeCode.Int32) {
            return (double)(int)value;
        }
        switch (code) {
            case TypeCode.Double:
                return value;
            case TypeCode.DateTime:
                return DateConverter.avgo((DateTime)value, flag);
            case TypeCode.String:
                return 0d;
        }
        if (value is Array) {
            return ToJaggedDoubles((Array)value, flag);
        }
        return 0d;
    }

    /// <summary>
    /// The first element decides the shape, so the array must not be empty. For example,
    /// {{1,2},null} becomes [[1d,2d],[0d,0d]], while a flat {7,true} becomes the single-column rows
    /// [[7d],[1d]].
    /// </summary>
    internal static object ToJaggedDoubles(Array values, bool flag) {
        object item = values.GetValue(0);
        object[][] result = new object[values.Length][];
        if (!(item is Array)) {
            for (int index = 0; index < values.Length; index++) {
                result[index] = new object[1];
                result[index][0] = ToDoubleValue(values.GetValue(index), flag);
            }
            return result;
        }
        // The width is taken from the first row, so each later non-null row needs at least that
        // many cells; cells past the width are ignored.
        int width = ((Array)item).Length;
        for (int row = 0; row < values.Length; row++) {
            result[row] = new object[width];
            item = values.GetValue(row);
            if (item != null) {
                Array rowValues = (Array)item;
                for (int column = 0; column < width; column++) {
                    result[row][column] = ToDoubleValue(rowValues.GetValue(column), flag);
                }
            }
            else {
                for (int column = 0; column < width; column++) {
                    result[row][column] = 0d;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Any value that is not an error gives the NotAvailable error itself rather than a number.
    /// Errors map to 1 through 7; for example, DivisionByZero gives 2.
    /// </summary>
    internal static object GetKindCode(object value) {
        if (value == null || !(value is ErrorValue)) {
            return ErrorValue.NotAvailable;
        }
        ErrorValue error = (ErrorValue)value;
        switch (error) {
            case ErrorValue.DivisionByZero:
                return 2d;
            case ErrorValue.NotAvailable:
                return 7d;
            case ErrorValue.Name:
                return 5d;
            case ErrorValue.Null:
                return 1d;
            case ErrorValue.Number:
                return 6d;
            case ErrorValue.Reference:
                return 4d;
            case ErrorValue.Value:
                return 3d;
        }
        return ErrorValue.NotAvailable;
    }

    /// <summary>
    /// The result is true when the truncated number is odd. For example, 3.7 becomes 3, and 3 % 2
    /// is 1, so the result is true. For -3, -3 % 2 is -1, so the result is also true.
    /// </summary>
    internal static object IsEven(object value, bool flag) {
        value = ValueConverter.amjs(value, flag);
        if (value is ErrorValue) {
            return value;
        }
        // This unboxing assumes amjs returns either an ErrorValue or a boxed double.
        int number = (int)(double)value;
        return !(number % 2 == 0);
    }

    /// <summary>
    /// The result is true for even numbers after truncation toward zero, so both 4.9 and -4 give
    /// true.
    /// </summary>
    internal static object IsEvenValue(object value, bool flag) {
        value = ValueConverter.amjs(value, flag);
        if (value is ErrorValue) {
            return value;
        }
        int number = (int)(double)value;
        return number % 2 == 0;
    }

    /// <summary>
    /// A scalar gives true unless it is a string, and null gives false. For an array, each row must
    /// be an array or null. A null row leaves its result row null, a null cell gives true and a
    /// string cell gives false.
    /// </summary>
    internal static object IsNestedNonNull(object value) {
        if (value == null) {
            return false;
        }
        if (!(value is Array)) {
            TypeCode code = Type.GetTypeCode(value.GetType());
            return code != TypeCode.String;
        }
        Array rows = (Array)value;
        object[][] result = new object[rows.Length][];
        for (int row = 0; row < rows.Length; row++) {
            if (rows.GetValue(row) == null) {
                continue;
            }
            Array cells = (Array)rows.GetValue(row);
            result[row] = new object[cells.Length];
            for (int column = 0; column < cells.Length; column++) {
                object cell = cells.GetValue(column);
                if (cell != null) {
                    TypeCode code = Type.GetTypeCode(cell.GetType());
                    result[row][column] = code != TypeCode.String;
                }
                else {
                    result[row][column] = true;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// The reverse of IsNestedNonNull for strings: string scalars and string cells give true. Null
    /// cells give false, and null rows stay null.
    /// </summary>
    internal static object HasNestedNullElement(object value) {
        if (value == null) {
            return false;
        }
        if (!(value is Array)) {
            TypeCode code = Type.GetTypeCode(value.GetType());
            return code == TypeCode.String;
        }
        Array rows = (Array)value;
        object[][] result = new object[rows.Length][];
        for (int row = 0; row < rows.Length; row++) {
            if (rows.GetValue(row) == null) {
                continue;
            }
            Array cells = (Array)rows.GetValue(row);
            result[row] = new object[cells.Length];
            for (int column = 0; column < cells.Length; column++) {
                object cell = cells.GetValue(column);
                if (cell != null) {
                    TypeCode code = Type.GetTypeCode(cell.GetType());
                    result[row][column] = code == TypeCode.String;
                }
                else {
                    result[row][column] = false;
                }
            }
        }
        return result;
    }

    public ValueOperations() {
    }
}
