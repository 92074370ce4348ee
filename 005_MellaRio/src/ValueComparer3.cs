/*
 * Compares two ColumnBreak objects through the non-generic IComparer: ascending by amfa() and,
 * when those match, by amey(). Arguments of any other type fail the casts with
 * InvalidCastException.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Orders page breaks by row, then by column. Two equal breaks compare as 0.
/// </summary>
class ValueComparer3 : IComparer
{
    public int Compare(object A_0, object A_1)
    {
        ColumnBreak first = (ColumnBreak)A_0;
        ColumnBreak second = (ColumnBreak)A_1;
        int row = first.amfa();
        int column = first.amey();
        int rowcomp = second.amfa();
        int columcomp = second.amey();
        // Example: (2,5) vs (2,7) gives -1, (2,5) vs (2,5) gives 0, and (3,0) vs (2,9) falls
        // through to 1.
        if (row <= rowcomp)
        {
            if (row != rowcomp)
            {
                return -1;
            }
            if (column == columcomp)
            {
                return 0;
            }
            if (column < columcomp)
            {
                return -1;
            }
            return 1;
        }
        return 1;
    }
}
