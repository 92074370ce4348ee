using System;

class JaggedArrayAccessor
{
    internal static object GetJaggedElement(object lookupValue, object lookupRange, bool compareFlag)
    {
        // Only an Array range can be searched; any other range gives NotAvailable.
        if (lookupRange is Array)
        {
            Array array = (Array)lookupRange;
            object obj = array.GetValue(0);
            // flag marks a jagged range whose elements are row arrays, and the second loop also
            // uses it.
            bool flag = obj is Array;
            if (flag)
            {
                Array array2 = (Array)obj;
                // If the first row is longer than the number of rows, the first row is searched
                // from its last cell backwards. For example, 2 rows of 3 cells scans columns 2, 1,
                // 0.
                if (array2.Length > array.Length)
                {
                    int num = array2.Length - 1;
                    for (int i = num; i >= 0; i--)
                    {
                        object index = array2.GetValue(i);
                        // The comparer returns either an ErrorValue, which is passed straight
                        // back, or a double. The first non-negative result from the end wins.
                        object result = CellValueComparer.CompareObjectValues(lookupValue, index, compareFlag, true);
                        if (result is ErrorValue)
                        {
                            return result;
                        }
                        double num4 = (double)result;
                        if (num4 >= 0.0)
                        {
                            // The answer is the cell in the same column of the last row.
                            return ((Array)array.GetValue(array.Length - 1)).GetValue(i);
                        }
                    }
                    return ErrorValue.NotAvailable;
                }
            }
            // Otherwise the first cells of the rows, or the plain values, are searched from the
            // last entry backwards.
            int num2 = array.Length - 1;
            for (int j = num2; j >= 0; j--)
            {
                object value = array.GetValue(j);
                Array row = null;
                if (flag)
                {
                    row = (Array)value;
                    value = row.GetValue(0);
                }
                object obj2 = CellValueComparer.CompareObjectValues(lookupValue, value, compareFlag, true);
                if (obj2 is ErrorValue)
                {
                    return obj2;
                }
                double num3 = (double)obj2;
                if (num3 >= 0.0)
                {
                    if (flag)
                    {
                        // A matched row gives its last cell, and a flat array gives the matched
                        // value.
                        return row.GetValue(row.Length - 1);
                    }
                    return value;
                }
            }
            return ErrorValue.NotAvailable;
        }
        else
        {
            return ErrorValue.NotAvailable;
        }
    }
}
