/// <summary>
/// Searches a flat or jagged array from its end backward for the first key whose comparison with
/// lookupValue is non-negative, and returns the paired value or a not-available error; comparison
/// errors are returned unchanged.
/// </summary>
internal class JaggedIndexResolver {
    internal static object ResolveJaggedIndex(object lookupValue, object lookupArray, bool ignoreCase) {
        if (!(lookupArray is System.Array)) {
            return ErrorValue.NotAvailable;
        }
        System.Array rows = (System.Array)lookupArray;
        object item = rows.GetValue(0);
        bool isJagged = item is System.Array;
        if (isJagged) {
            System.Array firstRow = (System.Array)item;
            // A jagged array wider than tall is read by columns, with keys in the first row and
            // answers in the last; for example, 2 rows of 5 compare columns 4 down to 0.
            if (firstRow.Length > rows.Length) {
                for (int column = firstRow.Length - 1; column >= 0; column--) {
                    object columnResult = ValueComparer.Compare(lookupValue, firstRow.GetValue(column), ignoreCase, true);
                    if (columnResult is ErrorValue) {
                        return columnResult;
                    }
                    if ((double)columnResult >= 0d) {
                        return ((System.Array)rows.GetValue(rows.Length - 1)).GetValue(column);
                    }
                }
                return ErrorValue.NotAvailable;
            }
        }
        for (int index = rows.Length - 1; index >= 0; index--) {
            item = rows.GetValue(index);
            System.Array row = item as System.Array;
            // Otherwise each row's first element is the key and its last element the answer; a
            // flat array returns the matched element itself.
            if (isJagged) {
                item = row.GetValue(0);
            }
            object result = ValueComparer.Compare(lookupValue, item, ignoreCase, true);
            if (result is ErrorValue) {
                return result;
            }
            if ((double)result >= 0d) {
                if (isJagged) {
                    return row.GetValue(row.Length - 1);
                }
                return item;
            }
        }
        return ErrorValue.NotAvailable;
    }
}
