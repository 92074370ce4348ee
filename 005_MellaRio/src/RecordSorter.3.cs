/*
 * Sorts rows of a table in place by one column's values, using heap sorts built from one sift-down
 * routine per value type and direction. SortRange hands off to SortByColumnType. That method reads
 * the column's Type and order from arrays indexed at column - 1, while cells are read as
 * iij[row][column]. Each sort works on one heap rooted at index 0 whose last index is count - 1.
 * Every reordering step goes through the base member ᜃ with two row indexes.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds no state of its own; the rows, per-column types, orders and colors given to the
/// constructor go straight to SorterBase.
/// </summary>
internal class RecordSorter : SorterBase
{
    public RecordSorter(object[][] rows, Type[] types, MellaRio.OrderBy[] orders, Color[] colors)
        : base(rows, types, orders, colors)
    {
    }

    /// <summary>
    /// Only redirects to SortByColumnType, so the dispatch rules there apply to every range sort.
    /// </summary>
    public override void SortRange(int first, int count, int column)
    {
        this.SortByColumnType(first, count, column);
    }

    /// <summary>
    /// Picks a sort from the column's Type (double, string or DateTime) and its order value, where
    /// 0 means ascending and any other value means descending. A column of any other Type leaves
    /// the rows unchanged. Cells in the chosen column must be boxed values of that exact Type, or
    /// the casts in the sift-down methods throw.
    /// </summary>
    public void SortByColumnType(int first, int count, int column)
    {
        if (this.iil[column - 1] == typeof(double))
        {
            if ((int)this.iim[column - 1] == 0)
            {
                this.QuickSortDoubles(first, count, column);
            }
            else
            {
                // The descending double path uses the Alt variant, not QuickSortDoublesDescending,
                // though both compare the same way.
                this.QuickSortDoublesDescendingAlt(first, count, column);
            }
        }
        else if (this.iil[column - 1] == typeof(string))
        {
            if ((int)this.iim[column - 1] == 0)
            {
                this.QuickSortStrings(first, count, column);
            }
            else
            {
                this.QuickSortStringsDescending(first, count, column);
            }
        }
        else if (this.iil[column - 1] == typeof(DateTime))
        {
            if ((int)this.iim[column - 1] == 0)
            {
                this.QuickSortDates(first, count, column);
            }
            else
            {
                this.QuickSortDatesDescending(first, count, column);
            }
        }
    }

    /// <summary>
    /// SortByColumnType does not call this variant. The children are unboxed as int and the root as
    /// double.
    /// </summary>
    private void SiftDownNumeric(int root, int last, int column)
    {
        // Children follow the usual array-heap layout: root r has children 2r+1 and 2r+2. For
        // example, root 1 has children 3 and 4.
        int child = 2 * root + 1;
        while (child <= last)
        {
            if (child < last && (int)this.iij[child][column] < (int)this.iij[child + 1][column])
            {
                child++;
            }
            if (!((double)this.iij[root][column] < (int)this.iij[child][column]))
            {
                return;
            }
            this.ᜃ(root, child);
            root = child;
            child = 2 * root + 1;
        }
    }

    public void QuickSortNumeric(int first, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= first; i--)
        {
            this.SiftDownNumeric(i, count - 1, column);
        }
        for (int i = count - 1; i > first; i--)
        {
            this.ᜃ(i, 0);
            this.SiftDownNumeric(0, i - 1, column);
        }
    }

    /// <summary>
    /// Restores a max-heap below root, within indexes up to last. The loop stops once the root is
    /// not smaller than its larger child, or once it has no child.
    /// </summary>
    private void SiftDownDoubles(int root, int last, int column)
    {
        int child = 2 * root + 1;
        while (child <= last)
        {
            // The child < last check keeps child + 1 inside the heap before the right child is
            // read.
            if (child < last && (double)this.iij[child][column] < (double)this.iij[child + 1][column])
            {
                child++;
            }
            // If the root and the larger child are equal, the loop stops, so equal keys are not
            // moved further. This makes the sort unstable.
            if (!((double)this.iij[root][column] < (double)this.iij[child][column]))
            {
                return;
            }
            this.ᜃ(root, child);
            root = child;
            child = 2 * root + 1;
        }
    }

    /// <summary>
    /// Heap sort on doubles in ascending order. The first loop builds a max-heap over indexes
    /// 0..count-1. The second loop repeatedly passes index i and the top of the heap to ᜃ, then
    /// shrinks the heap by one.
    /// </summary>
    public void QuickSortDoubles(int first, int count, int column)
    {
        // Building starts at the last parent. With count 10, that is (10-1)/2 = 4, whose child 9
        // is the final index.
        for (int i = (count - 1) / 2; i >= first; i--)
        {
            this.SiftDownDoubles(i, count - 1, column);
        }
        for (int i = count - 1; i > first; i--)
        {
            // The heap top is always index 0, so this step uses 0 and not first.
            this.ᜃ(i, 0);
            this.SiftDownDoubles(0, i - 1, column);
        }
    }

    private void SiftDownDates(int root, int last, int column)
    {
        int child = 2 * root + 1;
        while (child <= last)
        {
            if (child < last && (DateTime)this.iij[child][column] < (DateTime)this.iij[child + 1][column])
            {
                child++;
            }
            if (!((DateTime)this.iij[root][column] < (DateTime)this.iij[child][column]))
            {
                return;
            }
            this.ᜃ(root, child);
            root = child;
            child = 2 * root + 1;
        }
    }

    public void QuickSortDates(int first, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= first; i--)
        {
            this.SiftDownDates(i, count - 1, column);
        }
        for (int i = count - 1; i > first; i--)
        {
            this.ᜃ(i, 0);
            this.SiftDownDates(0, i - 1, column);
        }
    }

    /// <summary>
    /// Same max-heap logic, ordered by string.CompareTo, which compares by the current culture. A
    /// null cell throws here, because CompareTo is called on the cast value.
    /// </summary>
    private void SiftDownStrings(int root, int last, int column)
    {
        int child = 2 * root + 1;
        while (child <= last)
        {
            if (child < last && ((string)this.iij[child][column]).CompareTo((string)this.iij[child + 1][column]) < 0)
            {
                child++;
            }
            // A comparison result of 0 or more means the root already ranks at least as high as
            // the larger child.
            if (((string)this.iij[root][column]).CompareTo((string)this.iij[child][column]) >= 0)
            {
                return;
            }
            this.ᜃ(root, child);
            root = child;
            child = 2 * root + 1;
        }
    }

    public void QuickSortStrings(int first, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= first; i--)
        {
            this.SiftDownStrings(i, count - 1, column);
        }
        for (int i = count - 1; i > first; i--)
        {
            this.ᜃ(i, 0);
            this.SiftDownStrings(0, i - 1, column);
        }
    }

    /// <summary>
    /// Mirrors SiftDownDoubles with the comparisons reversed, so the smaller child rises and the
    /// heap becomes a min-heap. Extracting from a min-heap to the end leaves the range in
    /// descending order.
    /// </summary>
    private void SiftDownDoublesDescending(int root, int last, int column)
    {
        int child = 2 * root + 1;
        while (child <= last)
        {
            if (child < last && (double)this.iij[child][column] > (double)this.iij[child + 1][column])
            {
                child++;
            }
            if (!((double)this.iij[root][column] > (double)this.iij[child][column]))
            {
                return;
            }
            this.ᜃ(root, child);
            root = child;
            child = 2 * root + 1;
        }
    }

    /// <summary>
    /// Not reached from SortByColumnType, which calls QuickSortDoublesDescendingAlt for descending
    /// double columns.
    /// </summary>
    public void QuickSortDoublesDescending(int first, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= first; i--)
        {
            this.SiftDownDoublesDescending(i, count - 1, column);
        }
        for (int i = count - 1; i > first; i--)
        {
            this.ᜃ(i, 0);
            this.SiftDownDoublesDescending(0, i - 1, column);
        }
    }

    /// <summary>
    /// Its comparisons match SiftDownDoublesDescending step for step.
    /// </summary>
    private void SiftDownDoublesDescendingAlt(int root, int last, int column)
    {
        int child = 2 * root + 1;
        while (child <= last)
        {
            if (child < last && (double)this.iij[child][column] > (double)this.iij[child + 1][column])
            {
                child++;
            }
            if (!((double)this.iij[root][column] > (double)this.iij[child][column]))
            {
                return;
            }
            this.ᜃ(root, child);
            root = child;
            child = 2 * root + 1;
        }
    }

    public void QuickSortDoublesDescendingAlt(int first, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= first; i--)
        {
            this.SiftDownDoublesDescendingAlt(i, count - 1, column);
        }
        for (int i = count - 1; i > first; i--)
        {
            this.ᜃ(i, 0);
            this.SiftDownDoublesDescendingAlt(0, i - 1, column);
        }
    }

    /// <summary>
    /// Min-heap on DateTime, using the DateTime comparison operators. Used by
    /// QuickSortDatesDescending.
    /// </summary>
    private void SiftDownDatesDescending(int root, int last, int column)
    {
        int child = 2 * root + 1;
        while (child <= last)
        {
            if (child < last && (DateTime)this.iij[child][column] > (DateTime)this.iij[child + 1][column])
            {
                child++;
            }
            if (!((DateTime)this.iij[root][column] > (DateTime)this.iij[child][column]))
            {
                return;
            }
            this.ᜃ(root, child);
            root = child;
            child = 2 * root + 1;
        }
    }

    public void QuickSortDatesDescending(int first, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= first; i--)
        {
            this.SiftDownDatesDescending(i, count - 1, column);
        }
        for (int i = count - 1; i > first; i--)
        {
            this.ᜃ(i, 0);
            this.SiftDownDatesDescending(0, i - 1, column);
        }
    }

    /// <summary>
    /// Min-heap ordered by string.CompareTo. The smaller child is chosen, and the loop stops once
    /// the root compares at or below it.
    /// </summary>
    private void SiftDownStringsDescending(int root, int last, int column)
    {
        int child = 2 * root + 1;
        while (child <= last)
        {
            if (child < last && ((string)this.iij[child][column]).CompareTo((string)this.iij[child + 1][column]) > 0)
            {
                child++;
            }
            if (((string)this.iij[root][column]).CompareTo((string)this.iij[child][column]) <= 0)
            {
                return;
            }
            this.ᜃ(root, child);
            root = child;
            child = 2 * root + 1;
        }
    }

    public void QuickSortStringsDescending(int first, int count, int column)
    {
        for (int i = (count - 1) / 2; i >= first; i--)
        {
            this.SiftDownStringsDescending(i, count - 1, column);
        }
        for (int i = count - 1; i > first; i--)
        {
            this.ᜃ(i, 0);
            this.SiftDownStringsDescending(0, i - 1, column);
        }
    }

    /// <summary>
    /// Both accessors throw NotSupportedException, with a message built by RecordTableEnumerator.b.
    /// </summary>
    public IXLSRange Range
    {
        get
        {
            throw new NotSupportedException(RecordTableEnumerator.b("", 11));
        }
        set
        {
            throw new NotSupportedException(RecordTableEnumerator.b("", 8));
        }
    }
}
