/*
 * Reorders a jagged array of records in place by one column, using a heap sort chosen for the
 * column's runtime type and requested direction. SortByColumn is reached through the
 * three-argument SwapValues override. It looks up the type and order at column - 1 and dispatches
 * to one of six HeapSort methods. Int columns and any other type fall through without sorting.
 * Each HeapSort first builds a heap with its paired SiftDown, then repeatedly moves position 0 to
 * the end of a shrinking range, exchanging rows through the base class's two-argument SwapValues.
 * Ascending sorts build a max-heap and descending sorts build a min-heap.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;

/// <summary>
/// Record sorter that orders the records by the values of a single column using heap sort.
/// </summary>
internal class ColumnSorter : RowSorterBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ColumnSorter"/> class.
    /// </summary>
    /// <param name="records">The records.</param>
    /// <param name="types">The types.</param>
    /// <param name="eOrders">The orders.</param>
    /// <param name="colorCollection">The color collection.</param>
    public ColumnSorter(object[][] records, Type[] types, OrderBy[] eOrders, Color[] colorCollection)
        : base(records, types, eOrders, colorCollection)
    {
    }

    /// <summary>
    /// Sorts the records by the specified column.
    /// </summary>
    /// <param name="start">The lower bound.</param>
    /// <param name="count">The number of records.</param>
    /// <param name="column">The column index.</param>
    public override void SwapValues(int start, int count, int column)
    {
        // The three-argument override does no exchanging itself; it forwards the whole range to
        // SortByColumn.
        SortByColumn(start, count, column);
    }

    /// <summary>
    /// Sorts the records by the specified column according to its type and order.
    /// </summary>
    /// <param name="start">The lower bound.</param>
    /// <param name="count">The number of records.</param>
    /// <param name="column">The column index.</param>
    public void SortByColumn(int start, int count, int column)
    {
        // The type and order arrays are read at column - 1, while every sift reads record values
        // at index column. For column 2, the type comes from m_oTypes[1] and the values from
        // m_records[row][2].
        Type type = m_oTypes[column - 1];
        // Types are matched exactly with ==, so a column typed int, or anything other than double,
        // string or DateTime, matches no branch and the records are left as they are.
        if (type == typeof(double))
        {
            // Any order other than Ascending takes the descending branch; for double that is the
            // Reverse variant.
            if (m_eOrders[column - 1] == OrderBy.Ascending)
                HeapSortDouble(start, count, column);
            else
                HeapSortDescendingDoubleReverse(start, count, column);
        }
        else if (type == typeof(string))
        {
            if (m_eOrders[column - 1] == OrderBy.Ascending)
                HeapSortString(start, count, column);
            else
                HeapSortDescendingString(start, count, column);
        }
        else if (type == typeof(DateTime))
        {
            if (m_eOrders[column - 1] == OrderBy.Ascending)
                HeapSortDate(start, count, column);
            else
                HeapSortDescendingDate(start, count, column);
        }
    }

    /// <summary>
    /// Restores the max-heap property below root over positions 0 through end inclusive, where
    /// position p has children 2p + 1 and 2p + 2. Values must be boxed int, since the unboxing cast
    /// throws InvalidCastException for null or any other boxed type.
    /// </summary>
    private void SiftDownInt(int root, int end, int column)
    {
        int child = 2 * root + 1;
        while (child <= end)
        {
            // The child < end test keeps child + 1 inside the range, and the larger of the two
            // children is chosen.
            if (child < end && (int)m_records[child][column] < (int)m_records[child + 1][column])
                child++;
            // Stops as soon as the parent is not smaller than its larger child, so equal values
            // end the sift without a swap.
            if (!((int)m_records[root][column] < (int)m_records[child][column]))
                return;
            // The heap sort relies on this base-class call exchanging the two rows before it
            // descends into the child's subtree.
            SwapValues(root, child);
            root = child;
            child = 2 * root + 1;
        }
    }

    /// <summary>
    /// Sorts integer values in ascending order.
    /// </summary>
    public void HeapSortInt(int start, int count, int column)
    {
        // Build phase: sifts each parent from the last one, (count - 1) / 2, down to start. With
        // count 0 or 1 this calls the sift once at 0, and the sift exits at once because child
        // exceeds end.
        for (int i = (count - 1) / 2; i >= start; i--)
            SiftDownInt(i, count - 1, column);
        // Extraction phase: the maximum at position 0 is swapped to i, and the heap shrinks to 0
        // through i - 1. Tracing the values 3, 1, 4: the build gives 4, 1, 3, the first extraction
        // gives 3, 1, 4, and the second gives 1, 3, 4.
        for (int i = count - 1; i > start; i--)
        {
            SwapValues(i, 0);
            SiftDownInt(0, i - 1, column);
        }
    }

    private void SiftDownDouble(int root, int end, int column)
    {
        int child = 2 * root + 1;
        while (child <= end)
        {
            // Comparisons involving NaN are false, so a NaN right child is never chosen, and a NaN
            // parent or a NaN chosen child ends the sift.
            if (child < end && (double)m_records[child][column] < (double)m_records[child + 1][column])
                child++;
            if (!((double)m_records[root][column] < (double)m_records[child][column]))
                return;
            SwapValues(root, child);
            root = child;
            child = 2 * root + 1;
        }
    }

    /// <summary>
    /// Sorts numeric values in ascending order.
    /// </summary>
    public void HeapSortDouble(int start, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= start; i--)
            SiftDownDouble(i, count - 1, column);
        for (int i = count - 1; i > start; i--)
        {
            SwapValues(i, 0);
            SiftDownDouble(0, i - 1, column);
        }
    }

    private void SiftDownDate(int root, int end, int column)
    {
        int child = 2 * root + 1;
        while (child <= end)
        {
            // DateTime comparison uses only the tick count, so two values with equal ticks but
            // different Kind compare as equal here.
            if (child < end && (DateTime)m_records[child][column] < (DateTime)m_records[child + 1][column])
                child++;
            if (!((DateTime)m_records[root][column] < (DateTime)m_records[child][column]))
                return;
            SwapValues(root, child);
            root = child;
            child = 2 * root + 1;
        }
    }

    /// <summary>
    /// Sorts date values in ascending order.
    /// </summary>
    public void HeapSortDate(int start, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= start; i--)
            SiftDownDate(i, count - 1, column);
        for (int i = count - 1; i > start; i--)
        {
            SwapValues(i, 0);
            SiftDownDate(0, i - 1, column);
        }
    }

    private void SiftDownString(int root, int end, int column)
    {
        int child = 2 * root + 1;
        while (child <= end)
        {
            // String.CompareTo is culture-sensitive. A null value as the left operand throws
            // NullReferenceException, while a null argument compares as smaller than any string.
            if (child < end && ((string)m_records[child][column]).CompareTo((string)m_records[child + 1][column]) < 0)
                child++;
            // Returning on >= 0 makes equal strings stop the sift, matching the numeric versions.
            if (((string)m_records[root][column]).CompareTo((string)m_records[child][column]) >= 0)
                return;
            SwapValues(root, child);
            root = child;
            child = 2 * root + 1;
        }
    }

    /// <summary>
    /// Sorts string values in ascending order.
    /// </summary>
    public void HeapSortString(int start, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= start; i--)
            SiftDownString(i, count - 1, column);
        for (int i = count - 1; i > start; i--)
        {
            SwapValues(i, 0);
            SiftDownString(0, i - 1, column);
        }
    }

    /// <summary>
    /// Mirror of SiftDownDouble with the comparisons flipped: it picks the smaller child and sinks
    /// a larger parent, keeping a min-heap. Extraction therefore places the smallest values at the
    /// end, which yields descending order.
    /// </summary>
    private void SiftDownDescendingDouble(int root, int end, int column)
    {
        int child = 2 * root + 1;
        while (child <= end)
        {
            if (child < end && (double)m_records[child][column] > (double)m_records[child + 1][column])
                child++;
            if (!((double)m_records[root][column] > (double)m_records[child][column]))
                return;
            SwapValues(root, child);
            root = child;
            child = 2 * root + 1;
        }
    }

    /// <summary>
    /// Sorts numeric values in descending order.
    /// </summary>
    public void HeapSortDescendingDouble(int start, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= start; i--)
            SiftDownDescendingDouble(i, count - 1, column);
        for (int i = count - 1; i > start; i--)
        {
            SwapValues(i, 0);
            SiftDownDescendingDouble(0, i - 1, column);
        }
    }

    /// <summary>
    /// Its body matches SiftDownDescendingDouble comparison for comparison, so both descending
    /// double sorts produce the same ordering.
    /// </summary>
    private void SiftDownDescendingDoubleReverse(int root, int end, int column)
    {
        int child = 2 * root + 1;
        while (child <= end)
        {
            if (child < end && (double)m_records[child][column] > (double)m_records[child + 1][column])
                child++;
            if (!((double)m_records[root][column] > (double)m_records[child][column]))
                return;
            SwapValues(root, child);
            root = child;
            child = 2 * root + 1;
        }
    }

    /// <summary>
    /// Sorts numeric values in descending order.
    /// </summary>
    public void HeapSortDescendingDoubleReverse(int start, int count, int column)
    {
        // SortByColumn calls this for descending double columns; it runs the same build and
        // extraction phases over a min-heap.
        for (int i = (count - 1) / 2; i >= start; i--)
            SiftDownDescendingDoubleReverse(i, count - 1, column);
        for (int i = count - 1; i > start; i--)
        {
            SwapValues(i, 0);
            SiftDownDescendingDoubleReverse(0, i - 1, column);
        }
    }

    private void SiftDownDescendingDate(int root, int end, int column)
    {
        int child = 2 * root + 1;
        while (child <= end)
        {
            if (child < end && (DateTime)m_records[child][column] > (DateTime)m_records[child + 1][column])
                child++;
            // Stops when the parent is not later than the earlier child, so tied dates cause no
            // swap.
            if (!((DateTime)m_records[root][column] > (DateTime)m_records[child][column]))
                return;
            SwapValues(root, child);
            root = child;
            child = 2 * root + 1;
        }
    }

    /// <summary>
    /// Sorts date values in descending order.
    /// </summary>
    public void HeapSortDescendingDate(int start, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= start; i--)
            SiftDownDescendingDate(i, count - 1, column);
        for (int i = count - 1; i > start; i--)
        {
            SwapValues(i, 0);
            SiftDownDescendingDate(0, i - 1, column);
        }
    }

    /// <summary>
    /// Min-heap counterpart of SiftDownString: the string that sorts first by CompareTo rises to
    /// the root.
    /// </summary>
    private void SiftDownDescendingString(int root, int end, int column)
    {
        int child = 2 * root + 1;
        while (child <= end)
        {
            if (child < end && ((string)m_records[child][column]).CompareTo((string)m_records[child + 1][column]) > 0)
                child++;
            // Returning on <= 0 treats equal strings as already in heap order.
            if (((string)m_records[root][column]).CompareTo((string)m_records[child][column]) <= 0)
                return;
            SwapValues(root, child);
            root = child;
            child = 2 * root + 1;
        }
    }

    /// <summary>
    /// Sorts string values in descending order.
    /// </summary>
    public void HeapSortDescendingString(int start, int count, int column)
    {
        // Heap sort is not stable, so records with equal strings in this column may end up in any
        // relative order.
        for (int i = (count - 1) / 2; i >= start; i--)
            SiftDownDescendingString(i, count - 1, column);
        for (int i = count - 1; i > start; i--)
        {
            SwapValues(i, 0);
            SiftDownDescendingString(0, i - 1, column);
        }
    }

    /// <summary>
    /// Gets or sets the range.
    /// </summary>
    /// <exception cref="System.NotSupportedException"></exception>
    public IXLSRange Range
    {
        get
        {
            // Both accessors throw NotSupportedException, so Range cannot be read or set on this
            // sorter.
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }
}
