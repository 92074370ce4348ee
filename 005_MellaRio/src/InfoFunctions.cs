/// <summary>
/// Classifies and coerces loosely typed values. It maps kinds and error kinds to fixed numeric
/// codes, turns scalars and arrays into doubles, tests parity, and builds boolean masks.
/// ConvertElement and ConvertArray call each other, so an array element that is itself an array is
/// converted in turn. Each method takes an object and returns an object: a double, a bool, a jagged
/// object[][], or an ErrorValue.
/// </summary>
internal class InfoFunctions
{
    /// <summary>
    /// Codes by runtime kind: null, DateTime, Int32, Double and unlisted types give 1, String 2,
    /// Boolean 4, an ErrorValue 16 and an array 64. For example, an int[] has TypeCode.Object,
    /// misses the switch and yields 64.
    /// </summary>
    internal static object GetElementWeight(object value)
    {
        System.TypeCode c = System.TypeCode.Empty;
        if (value == null)
        {
            return 1.0;
        }
        // ErrorValue is tested before GetTypeCode because an enum reports its underlying integer
        // type's code and could otherwise land in a numeric case.
        if (value is ErrorValue)
        {
            return 16.0;
        }
        else
        {
            c = System.Type.GetTypeCode(value.GetType());
        }
        switch (c)
        {
            case System.TypeCode.Boolean:
            {
                return 4.0;
            }

            case System.TypeCode.DateTime:
            {
                return 1.0;
            }

            case System.TypeCode.Int32:
            {
                return 1.0;
            }

            case System.TypeCode.Double:
            {
                return 1.0;
            }

            case System.TypeCode.String:
            {
                return 2E+00;
            }
        }
        if (value is System.Array)
        {
            return 64.0;
        }
        return 1.0;
    }

    /// <summary>
    /// Null, strings and unlisted types become 0.0, booleans 1.0 or 0.0, an Int32 is widened, and a
    /// Double is returned unchanged. An ErrorValue is returned as is rather than converted.
    /// </summary>
    internal static object ConvertElement(object value, bool useDate1904)
    {
        System.TypeCode c = System.TypeCode.Empty;
        if (value == null)
        {
            return 0.0;
        }
        // Checked ahead of the switch for the same enum reason as in GetElementWeight.
        if (value is ErrorValue)
        {
            return value;
        }
        else
        {
            c = System.Type.GetTypeCode(value.GetType());
        }

        switch (c)
        {
            case System.TypeCode.Boolean:
            {
                if ((bool)value)
                {
                    return 1.0;
                }
                return 0.0;
            }

            case System.TypeCode.Int32:
            {
                return (double)((int)value);
            }

            case System.TypeCode.Double:
            {
                return value;
            }

            case System.TypeCode.DateTime:
            {
                // The flag is passed to DateConverter as given, and ConvertArray threads it
                // through so dates inside arrays convert with the same setting.
                return DateConverter.ToSerialNumber(((System.DateTime)value), useDate1904);
            }

            case System.TypeCode.String:
            {
                return 0.0;
            }
        }

        if (value is System.Array)
        {
            return ConvertArray(((System.Array)value), useDate1904);
        }
        return 0.0;
    }

    /// <summary>
    /// Picks the shape from element 0 alone. If it is an array, every element is read as a row.
    /// Otherwise each element becomes a one-cell row, so {1, true} becomes {{1.0}, {1.0}}.
    /// </summary>
    internal static object ConvertArray(System.Array values, bool useDate1904)
    {
        object obj = values.GetValue(0);
        object[][] ola = new object[values.Length][];
        if (obj is System.Array)
        {
            // The first row's length is applied as the width of every row.
            int width = ((System.Array)obj).Length;
            for (int i = 0; i < values.Length; i++)
            {
                ola[i] = new object[width];
                object row = values.GetValue(i);
                // A null row becomes a row of zeros, matching ConvertElement's 0.0 for a null
                // cell.
                if (row != null)
                {
                    System.Array temp = (System.Array)row;
                    for (int j = 0; j < width; j++)
                    {
                        ola[i][j] = ConvertElement(temp.GetValue(j), useDate1904);
                    }
                }
                else
                {
                    for (int j = 0; j < width; j++)
                    {
                        ola[i][j] = 0.0;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < values.Length; i++)
            {
                ola[i] = new object[1];
                ola[i][0] = ConvertElement(values.GetValue(i), useDate1904);
            }
        }
        return ola;
    }

    /// <summary>
    /// Codes per error kind: Null 1, DivideByZero 2, Value 3, Reference 4, Name 5, Number 6,
    /// NotAvailable 7.
    /// </summary>
    internal static object GetKindWeight(object value)
    {
        if (value is ErrorValue)
        {
            switch ((ErrorValue)value)
            {
                case ErrorValue.DivideByZero:
                {
                    return 2.0;
                }

                case ErrorValue.Name:
                {
                    return 5.0;
                }

                case ErrorValue.Reference:
                {
                    return 4.0;
                }

                case ErrorValue.NotAvailable:
                {
                    return 7.0;
                }

                case ErrorValue.Null:
                {
                    return 1.0;
                }

                case ErrorValue.Number:
                {
                    return 6.0;
                }

                case ErrorValue.Value:
                {
                    return 3.0;
                }
            }
        }
        // A non-error value, or an unlisted ErrorValue member, yields ErrorValue.NotAvailable
        // itself rather than a number.
        return ErrorValue.NotAvailable;
    }

    /// <summary>
    /// Any ErrorValue produced by ToNumber is handed back unchanged.
    /// </summary>
    internal static object IsOdd(object value, bool useDate1904)
    {
        value = ValueConverter.ToNumber(value, useDate1904);
        if (value is ErrorValue)
        {
            return value;
        }
        // The cast truncates toward zero, so 3.7 tests as 3 and -2.5 as -2.
        int i = (int)((double)value);
        // In C# -3 % 2 is -1, so comparing with zero rather than 1 keeps negative odd numbers odd.
        return (i % 2) != 0;
    }

    internal static object IsEven(object value, bool useDate1904)
    {
        value = ValueConverter.ToNumber(value, useDate1904);
        if (value is ErrorValue)
        {
            return value;
        }
        int i = (int)((double)value);
        // Same truncation as IsOdd: 4.9 becomes 4, which is even.
        return (i % 2) == 0;
    }

    /// <summary>
    /// Marks non-strings: a string scalar gives false and any other non-null scalar true. A
    /// two-level array gives an object[][] with false for strings and true otherwise, null cells
    /// included.
    /// </summary>
    internal static object ToBoolMask(object value)
    {
        System.Array temp;
        object[][] obj;
        if (value == null)
        {
            return false;
        }
        if (!(value is System.Array))
        {
            switch (System.Type.GetTypeCode(value.GetType()))
            {
                case System.TypeCode.String:
                {
                    return false;
                }
                default:
                {
                    return true;
                }
            }
        }
        temp = (System.Array)value;
        obj = new object[temp.Length][];
        for (int i = 0; i < temp.Length; i++)
        {
            // A null row stays null in the result rather than becoming an empty row.
            if (temp.GetValue(i) == null)
            {
                continue;
            }
            // Each row's own length sets its result length, so ragged input stays ragged.
            System.Array temp1 = (System.Array)temp.GetValue(i);
            obj[i] = new object[temp1.Length];
            for (int j = 0; j < temp1.Length; j++)
            {
                if (temp1.GetValue(j) != null)
                {
                    switch (System.Type.GetTypeCode(temp1.GetValue(j).GetType()))
                    {
                        case System.TypeCode.String:
                        {
                            obj[i][j] = false;
                            break;
                        }
                        default:
                        {
                            obj[i][j] = true;
                            break;
                        }
                    }
                }
                else
                {
                    obj[i][j] = true;
                }
            }
        }
        return obj;
    }

    /// <summary>
    /// Mirrors ToBoolMask: strings give true, and other values and null cells give false, with the
    /// same shape handling.
    /// </summary>
    internal static object ToInvertedBoolMask(object value)
    {
        System.Array temp;
        object[][] obj;
        // Null input gives false here too, so this case is not the inverse of ToBoolMask.
        if (value == null)
        {
            return false;
        }
        if (!(value is System.Array))
        {
            switch (System.Type.GetTypeCode(value.GetType()))
            {
                case System.TypeCode.String:
                {
                    return true;
                }
                default:
                {
                    return false;
                }
            }
        }
        temp = (System.Array)value;
        obj = new object[temp.Length][];
        for (int i = 0; i < temp.Length; i++)
        {
            if (temp.GetValue(i) == null)
            {
                continue;
            }
            System.Array temp1 = (System.Array)temp.GetValue(i);
            obj[i] = new object[temp1.Length];
            for (int j = 0; j < temp1.Length; j++)
            {
                if (temp1.GetValue(j) != null)
                {
                    switch (System.Type.GetTypeCode(temp1.GetValue(j).GetType()))
                    {
                        case System.TypeCode.String:
                        {
                            obj[i][j] = true;
                            break;
                        }
                        default:
                        {
                            obj[i][j] = false;
                            break;
                        }
                    }
                }
                else
                {
                    obj[i][j] = false;
                }
            }
        }
        return obj;
    }
}
