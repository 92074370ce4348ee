/*
 * Looks up A_0 in an array or table by scanning backward and returning the value paired with the
 * last key whose comparison with A_0 gives zero or more. A table with more columns than rows is
 * searched along its first row and answered from its last row. Otherwise each row's first element,
 * or each item of a flat array, is the key, and the answer is that row's last element or the item
 * itself. A comparison error is returned at once, and a non-array or no match gives ErrorValue.ᜂ.
 */
using System;

internal class ArrayPathResolver
{
    internal static object ResolvePath(object A_0, object A_1, bool A_2)
    {
        if (!(A_1 is Array))
        {
            return ErrorValue.ᜂ;
        }

        Array array = (Array) A_1;
        object first = array.GetValue(0);
        bool isNested = first is Array;

        if (isNested)
        {
            Array firstRow = (Array) first;
            // Only when columns outnumber rows, for example 2 rows of 5, is the search horizontal;
            // a 3x3 table is searched by rows.
            if (firstRow.Length > array.Length)
            {
                for (int column = firstRow.Length - 1; column >= 0; column--)
                {
                    object columnResult = CriteriaComparer.CompareValues(A_0, firstRow.GetValue(column), A_2, true);
                    if (columnResult is ErrorValue)
                    {
                        return columnResult;
                    }
                    // A result that is not an ErrorValue is cast to double here.
                    if ((double) columnResult >= 0.0)
                    {
                        return ((Array) array.GetValue(array.Length - 1)).GetValue(column);
                    }
                }
                return ErrorValue.ᜂ;
            }
        }

        for (int row = array.Length - 1; row >= 0; row--)
        {
            object item = array.GetValue(row);
            Array rowArray = item as Array;
            object key = isNested ? rowArray.GetValue(0) : item;

            object rowResult = CriteriaComparer.CompareValues(A_0, key, A_2, true);
            if (rowResult is ErrorValue)
            {
                return rowResult;
            }
            if ((double) rowResult >= 0.0)
            {
                if (isNested)
                {
                    return rowArray.GetValue(rowArray.Length - 1);
                }
                return item;
            }
        }
        return ErrorValue.ᜂ;
    }
}
