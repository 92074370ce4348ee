/*
 * Orders Cell4 objects by the int each returns from fro(), ranking null below any object and two
 * nulls as equal.
 */
using System;
using System.Collections;
internal partial class SortKeyComparer : IComparer
{
    int IComparer.Compare(object A_0, object A_1)
    {
        if (A_0 == null)
        {
            if (A_1 == null)
            {
                return 0;
            }
            return -1;
        }
        if (A_1 == null)
        {
            return 1;
        }
        // A non-null argument that is not a Cell4 throws InvalidCastException here.
        Cell4 first = (Cell4)A_0;
        Cell4 second = (Cell4)A_1;
        int num = first.fro();
        return num.CompareTo(second.fro());
    }
}
