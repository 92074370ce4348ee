/*
 * Sorts the rows of a table by one column with an in-place heap sort, picking a sift-down routine
 * by the column's declared type and sort order. SortByColumn reads the column's type from pth and
 * its order from pti, both indexed by column - 1, then hands off to a HeapSort variant. Each
 * HeapSort variant reads cell values from ptf[row][column] and moves rows only through the
 * two-argument SwapRows. Ascending variants build a max-heap with < comparisons, and descending
 * variants build a min-heap with > comparisons.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class ColumnSorter : SortableTableBase
{
    public ColumnSorter(object[][] rows, Type[] types, OrderBy[] orders, Color[] colors)
        : base(rows, types, orders, colors)
    {
    }

    /// <summary>
    /// The three-argument override does no swapping of its own; it forwards to SortByColumn, so a
    /// caller asking to swap with a column argument gets that column's range sorted.
    /// </summary>
    public override void SwapRows(int first, int count, int column)
    {
        SortByColumn(first, count, column);
    }

    /// <summary>
    /// A column whose type is not double, string or DateTime falls through every branch and leaves
    /// the rows untouched.
    /// </summary>
    public void SortByColumn(int first, int count, int column)
    {
        if (pth[column - 1] == typeof(double))
        {
            if (pti[column - 1] == OrderBy.Ascending)
            {
                HeapSortDouble(first, count, column);
                return;
            }
            // Descending doubles use the Alt variant, whose comparisons match
            // SiftDownDoubleReverse.
            HeapSortDoubleReverseAlt(first, count, column);
            return;
        }
        if (pth[column - 1] == typeof(string))
        {
            if (pti[column - 1] == OrderBy.Ascending)
            {
                HeapSortString(first, count, column);
                return;
            }
            HeapSortStringDescending(first, count, column);
            return;
        }
        if (pth[column - 1] == typeof(System.DateTime))
        {
            if (pti[column - 1] == OrderBy.Ascending)
            {
                HeapSortDate(first, count, column);
                return;
            }
            HeapSortDateDescending(first, count, column);
        }
    }
    /// <summary>
    /// Pushes the row at root down the max-heap held in rows root through last, with children of
    /// node n at 2n+1 and 2n+2. For example, with values 1, 5, 3 at rows 0 to 2 and last 2, child 1
    /// beats child 2, 1 &lt; 5 causes a swap, root becomes 1, and child 3 exceeds last so the loop
    /// ends.
    /// </summary>
    private void SiftDownInt(int root, int last, int column)
    {
        int i = 2 * root + 1;
        while (i <= last)
        {
            // The right child is taken only when it exists within last and is strictly larger, so
            // on a tie the left child wins.
            bool flag = (i + 1 <= last) && ((int)ptf[i][column] < (int)ptf[i + 1][column]);
            int index = flag ? i + 1 : i;
            // Equal values end the sift, so rows with equal keys are not swapped here. Unboxing a
            // cell that is not a boxed int throws InvalidCastException.
            if (!((int)ptf[root][column] < (int)ptf[index][column]))
            {
                break;
            }
            SwapRows(root, index);
            root = index;
            i = 2 * root + 1;
        }
    }

    /// <summary>
    /// Builds the heap from index (count - 1) / 2 down to first, with count - 1 as the last heap
    /// index. It then repeatedly moves row 0, the current largest, to position i1 and re-sifts rows
    /// 0 to i1 - 1, stopping once i1 reaches first.
    /// </summary>
    public void HeapSortInt(int first, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= first; i--)
        {
            SiftDownInt(i, count - 1, column);
        }
        int i1 = count - 1;
        while (i1 > first)
        {
            // Row 0 is the heap top, so this places the largest remaining key at i1.
            SwapRows(i1, 0);
            SiftDownInt(0, i1 - 1, column);
            i1--;
        }
    }
    /// <summary>
    /// Same max-heap sift as SiftDownInt on double cells. If the root value is NaN, the &lt; test
    /// is false and the sift stops at once.
    /// </summary>
    private void SiftDownDouble(int root, int last, int column)
    {
        int i = 2 * root + 1;
        while (i <= last)
        {
            bool flag = (i + 1 <= last) && (((double)ptf[i][column] < (double)ptf[i + 1][column]));
            int index = flag ? i + 1 : i;
            if (!((double)ptf[root][column] < (double)ptf[index][column]))
            {
                break;
            }
            SwapRows(root, index);
            root = index;
            i = 2 * root + 1;
        }
    }

    /// <summary>
    /// Ascending double sort: heap build, then extraction of row 0 into positions count - 1 down to
    /// first + 1.
    /// </summary>
    public void HeapSortDouble(int first, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= first; i--)
        {
            SiftDownDouble(i, count - 1, column);
        }
        int i1 = count - 1;
        while (i1 > first)
        {
            SwapRows(i1, 0);
            SiftDownDouble(0, i1 - 1, column);
            i1--;
        }
    }
    /// <summary>
    /// Max-heap sift on DateTime cells; a null cell throws on the unboxing cast.
    /// </summary>
    private void SiftDownDate(int root, int last, int column)
    {
        int i = 2 * root + 1;
        while (i <= last)
        {
            bool flag = (i + 1 <= last) && (((System.DateTime)ptf[i][column] < (System.DateTime)ptf[i + 1][column]));
            int index = flag ? i + 1 : i;
            // Breaking on >= matches the !(a < b) test of the numeric sifts, so equal dates stop
            // the sift.
            if (((System.DateTime)ptf[root][column] >= (System.DateTime)ptf[index][column]))
            {
                break;
            }
            SwapRows(root, index);
            root = index;
            i = 2 * root + 1;
        }
    }

    public void HeapSortDate(int first, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= first; i--)
        {
            SiftDownDate(i, count - 1, column);
        }
        int i1 = count - 1;
        while (i1 > first)
        {
            SwapRows(i1, 0);
            SiftDownDate(0, i1 - 1, column);
            i1--;
        }
    }
    /// <summary>
    /// Max-heap sift on string cells using String.CompareTo, a culture-sensitive comparison; a null
    /// string in the compared position throws NullReferenceException when CompareTo is called on
    /// it.
    /// </summary>
    private void SiftDownString(int root, int last, int column)
    {
        int i = 2 * root + 1;
        while (i <= last)
        {
            int index = (i + 1 <= last) && (((string)ptf[i][column]).CompareTo((string)ptf[i + 1][column]) < 0) ?
                i + 1 :
                i;
            if (((string)ptf[root][column]).CompareTo((string)ptf[index][column]) >= 0)
            {
                break;
            }
            SwapRows(root, index);
            root = index;
            i = 2 * root + 1;
        }
    }
    /// <summary>
    /// Ascending string sort built on SiftDownString with the same two phases as the other HeapSort
    /// variants.
    /// </summary>
    public void HeapSortString(int first, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= first; i--)
        {
            SiftDownString(i, count - 1, column);
        }
        int i1 = count - 1;
        while (i1 > first)
        {
            SwapRows(i1, 0);
            SiftDownString(0, i1 - 1, column);
            i1--;
        }
    }
    /// <summary>
    /// Min-heap sift: the smaller child is chosen, and the root moves down only while it is
    /// strictly larger, so extraction places the smallest remaining value at the end and the range
    /// ends up descending.
    /// </summary>
    private void SiftDownDoubleReverse(int root, int last, int column)
    {
        int i = 2 * root + 1;
        while (i <= last)
        {
            bool flag = (i + 1 <= last) && (((double)ptf[i][column] > (double)ptf[i + 1][column]));
            int index = flag ? i + 1 : i;
            if (!((double)ptf[root][column] > (double)ptf[index][column]))
            {
                break;
            }
            SwapRows(root, index);
            root = index;
            i = 2 * root + 1;
        }
    }

    /// <summary>
    /// Descending double sort using SiftDownDoubleReverse.
    /// </summary>
    public void HeapSortDoubleReverse(int first, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= first; i--)
        {
            SiftDownDoubleReverse(i, count - 1, column);
        }
        int i1 = count - 1;
        while (i1 > first)
        {
            SwapRows(i1, 0);
            SiftDownDoubleReverse(0, i1 - 1, column);
            i1--;
        }
    }
    /// <summary>
    /// Same comparisons as SiftDownDoubleReverse.
    /// </summary>
    private void SiftDownDoubleReverseAlt(int root, int last, int column)
    {
        int i = 2 * root + 1;
        while (i <= last)
        {
            bool flag = (i + 1 <= last) && (((double)ptf[i][column] > (double)ptf[i + 1][column]));
            int index = flag ? i + 1 : i;
            if (!((double)ptf[root][column] > (double)ptf[index][column]))
            {
                break;
            }
            SwapRows(root, index);
            root = index;
            i = 2 * root + 1;
        }
    }

    /// <summary>
    /// SortByColumn calls this variant for descending double columns.
    /// </summary>
    public void HeapSortDoubleReverseAlt(int first, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= first; i--)
        {
            SiftDownDoubleReverseAlt(i, count - 1, column);
        }
        int i1 = count - 1;
        while (i1 > first)
        {
            SwapRows(i1, 0);
            SiftDownDoubleReverseAlt(0, i1 - 1, column);
            i1--;
        }
    }
    /// <summary>
    /// Min-heap sift on DateTime cells; breaking on &lt;= stops on equal dates.
    /// </summary>
    private void SiftDownDateDescending(int root, int last, int column)
    {
        int i = 2 * root + 1;
        while (i <= last)
        {
            bool flag = (i + 1 <= last) && (((System.DateTime)ptf[i][column] > (System.DateTime)ptf[i + 1][column]));
            int index = flag ? i + 1 : i;
            if (((System.DateTime)ptf[root][column] <= (System.DateTime)ptf[index][column]))
            {
                break;
            }
            SwapRows(root, index);
            root = index;
            i = 2 * root + 1;
        }
    }

    /// <summary>
    /// Descending date sort: the smallest date is moved to each end position in turn.
    /// </summary>
    public void HeapSortDateDescending(int first, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= first; i--)
        {
            SiftDownDateDescending(i, count - 1, column);
        }
        int i1 = count - 1;
        while (i1 > first)
        {
            SwapRows(i1, 0);
            SiftDownDateDescending(0, i1 - 1, column);
            i1--;
        }
    }
    /// <summary>
    /// Min-heap sift on strings: the child comparing lower is chosen, and the sift stops once the
    /// root compares less than or equal to it.
    /// </summary>
    private void SiftDownStringDescending(int root, int last, int column)
    {
        int i = 2 * root + 1;
        while (i <= last)
        {
            bool flag = (i + 1 <= last) && (((string)ptf[i][column]).CompareTo((string)ptf[i + 1][column]) > 0);
            int index = flag ? i + 1 : i;
            if (((string)ptf[root][column]).CompareTo((string)ptf[index][column]) <= 0)
            {
                break;
            }
            SwapRows(root, index);
            root = index;
            i = 2 * root + 1;
        }
    }

    /// <summary>
    /// Descending string sort using the same heap build and extraction steps.
    /// </summary>
    public void HeapSortStringDescending(int first, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= first; i--)
        {
            SiftDownStringDescending(i, count - 1, column);
        }
        int i1 = count - 1;
        while (i1 > first)
        {
            SwapRows(i1, 0);
            SiftDownStringDescending(0, i1 - 1, column);
            i1--;
        }
    }

    /// <summary>
    /// Both accessors throw NotSupportedException, so this property can neither be read nor
    /// assigned.
    /// </summary>
    public IXLSRange Current
    {
        get
        {
            // The exception message comes from RecordTableEnumerator.b; the getter passes 9 and
            // the setter passes 7 as the second argument.
            throw new System.NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Xk0GGFJAc", 9));
        }
        set
        {
            throw new System.NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Xk0GGFJAc", 7));
        }
    }
}
