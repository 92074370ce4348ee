/*
 * Sorts the table's rows in place by one column, using a three-way quicksort with one copy for
 * each cell type (int, double, DateTime, string) and each direction. Sort hands off to
 * SortByElementType, which reads the first entries of columnTypes and orders to choose one of the
 * eight routines and runs it over the whole rows array. Each routine partitions around the last
 * row's key, parks keys equal to it at the range's ends, swaps them next to the pivot, and
 * recurses on the two sides. All of them rearrange the shared rows array through Swap, so each
 * call works on the order left by earlier calls.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SortableTable : SortableTableBase {
    /// <summary>
    /// Passes the data, column types, sort orders and colors to the base class and does nothing
    /// else.
    /// </summary>
    public SortableTable(object[][] data, Type[] types, OrderBy[] orders, Color[] colors) : base(data, types, orders, colors) {
    }

    /// <summary>
    /// Sorts rows[left..right] ascending by the int in column, with both bounds inclusive; a range
    /// of zero or one row returns at once. Each cell must hold a boxed int, or the unboxing casts
    /// throw InvalidCastException. For keys 3,1,3,2,3 the pivot is 3; the scans swap 3 and 2 to
    /// give 2,1,3,3,3, stop with i=2 and j=1, the pivot lands at index 2, and the calls go on with
    /// 0..1 and 3..4.
    /// </summary>
    public void QuickSortInt(int left, int right, int column) {
        if (right <= left)
        {
            return;
        }
        // The last row's key is the pivot; that row is not swapped until the scans end, so it
        // stops the upward scan at right without a bounds check.
        int pivot = (int)rows[right][column];
        int i = left - 1;
        int j = right;
        // p and q mark the blocks of pivot-equal keys kept at the left end (left..p) and the right
        // end (q..right-1); both start empty, just outside the range.
        int p = left - 1;
        int q = right;
        while (true)
        {
            // Stops on the first key that is not smaller than the pivot.
            while ((int)rows[++i][column] < pivot)
            {
            }
            // Stops on the first key smaller than the pivot, or at left, since nothing below left
            // would stop this scan.
            while (pivot <= (int)rows[--j][column])
            {
                if (j == left)
                {
                    break;
                }
            }
            // The scans have crossed, so the range is split and the pivot can be placed.
            if (i >= j)
            {
                break;
            }
            Swap(i, j);
            // After the swap, a pivot-equal key now on the left is moved into the left block and
            // one now on the right into the right block, so equal keys are gathered rather than
            // spread through both halves.
            if ((int)rows[i][column] == pivot)
            {
                p++;
                Swap(p, i);
            }
            if (pivot == (int)rows[j][column])
            {
                q--;
                Swap(q, j);
            }
        }
        // Puts the pivot row at i, its final place; j and i then become the last index of the
        // lower part and the first of the upper part.
        Swap(i, right);
        j = i - 1;
        i++;
        // Swaps the parked equal keys from the ends toward the pivot, moving j down and i up past
        // each, so the recursive calls leave them out.
        for (int k = left; k < p; k++, j--)
        {
            Swap(k, j);
        }
        for (int k = right - 1; k > q; k--, i++)
        {
            Swap(k, i);
        }
        // Rows between j and i hold keys equal to the pivot and are not visited again.
        QuickSortInt(left, j, column);
        QuickSortInt(i, right, column);
    }

    /// <summary>
    /// Same partition as QuickSortInt for cells holding boxed double values, compared with &lt;,
    /// &lt;= and ==.
    /// </summary>
    public void QuickSortDouble(int left, int right, int column) {
        if (right <= left)
        {
            return;
        }
        double pivot = (double)rows[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while ((double)rows[++i][column] < pivot)
            {
            }
            while (pivot <= (double)rows[--j][column])
            {
                if (j == left)
                {
                    break;
                }
            }
            if (i >= j)
            {
                break;
            }
            Swap(i, j);
            if ((double)rows[i][column] == pivot)
            {
                p++;
                Swap(p, i);
            }
            if (pivot == (double)rows[j][column])
            {
                q--;
                Swap(q, j);
            }
        }
        Swap(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
        {
            Swap(k, j);
        }
        for (int k = right - 1; k > q; k--, i++)
        {
            Swap(k, i);
        }
        QuickSortDouble(left, j, column);
        QuickSortDouble(i, right, column);
    }

    /// <summary>
    /// Same partition as QuickSortInt for cells holding boxed DateTime values; the DateTime
    /// operators compare ticks only, so Kind does not affect the order.
    /// </summary>
    public void QuickSortDateTime(int left, int right, int column) {
        if (right <= left)
        {
            return;
        }
        DateTime pivot = (DateTime)rows[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while ((DateTime)rows[++i][column] < pivot)
            {
            }
            while (pivot <= (DateTime)rows[--j][column])
            {
                if (j == left)
                {
                    break;
                }
            }
            if (i >= j)
            {
                break;
            }
            Swap(i, j);
            if ((DateTime)rows[i][column] == pivot)
            {
                p++;
                Swap(p, i);
            }
            if (pivot == (DateTime)rows[j][column])
            {
                q--;
                Swap(q, j);
            }
        }
        Swap(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
        {
            Swap(k, j);
        }
        for (int k = right - 1; k > q; k--, i++)
        {
            Swap(k, i);
        }
        QuickSortDateTime(left, j, column);
        QuickSortDateTime(i, right, column);
    }

    /// <summary>
    /// Same partition as QuickSortInt for string cells. Ordering uses string.CompareTo, which
    /// follows the current culture, while the equality checks use ==, an ordinal test; a null cell
    /// can make these calls throw NullReferenceException.
    /// </summary>
    public void QuickSortString(int left, int right, int column) {
        if (right <= left)
        {
            return;
        }
        string pivot = (string)rows[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            // Stops on the first string that does not sort before the pivot.
            while (((string)rows[++i][column]).CompareTo(pivot) < 0)
            {
            }
            // Stops on the first string that sorts before the pivot, or at left.
            while (pivot.CompareTo((string)rows[--j][column]) <= 0)
            {
                if (j == left)
                {
                    break;
                }
            }
            if (i >= j)
            {
                break;
            }
            Swap(i, j);
            if ((string)rows[i][column] == pivot)
            {
                p++;
                Swap(p, i);
            }
            if (pivot == (string)rows[j][column])
            {
                q--;
                Swap(q, j);
            }
        }
        Swap(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
        {
            Swap(k, j);
        }
        for (int k = right - 1; k > q; k--, i++)
        {
            Swap(k, i);
        }
        QuickSortString(left, j, column);
        QuickSortString(i, right, column);
    }

    /// <summary>
    /// Mirror of QuickSortInt with &gt; and &gt;= in the scans, so larger keys go to the front and
    /// the range ends in descending order; equal-key handling and recursion are unchanged.
    /// </summary>
    public void QuickSortIntDescending(int left, int right, int column) {
        if (right <= left)
        {
            return;
        }
        int pivot = (int)rows[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            // Stops on the first key that is not larger than the pivot; the pivot row at right
            // again bounds this scan.
            while ((int)rows[++i][column] > pivot)
            {
            }
            // Stops on the first key larger than the pivot, or at left.
            while (pivot >= (int)rows[--j][column])
            {
                if (j == left)
                {
                    break;
                }
            }
            if (i >= j)
            {
                break;
            }
            Swap(i, j);
            if ((int)rows[i][column] == pivot)
            {
                p++;
                Swap(p, i);
            }
            if (pivot == (int)rows[j][column])
            {
                q--;
                Swap(q, j);
            }
        }
        Swap(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
        {
            Swap(k, j);
        }
        for (int k = right - 1; k > q; k--, i++)
        {
            Swap(k, i);
        }
        QuickSortIntDescending(left, j, column);
        QuickSortIntDescending(i, right, column);
    }

    /// <summary>
    /// Descending version of QuickSortDouble, built the same way as QuickSortIntDescending.
    /// </summary>
    public void QuickSortDoubleDescending(int left, int right, int column) {
        if (right <= left)
        {
            return;
        }
        double pivot = (double)rows[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while ((double)rows[++i][column] > pivot)
            {
            }
            while (pivot >= (double)rows[--j][column])
            {
                if (j == left)
                {
                    break;
                }
            }
            if (i >= j)
            {
                break;
            }
            Swap(i, j);
            if ((double)rows[i][column] == pivot)
            {
                p++;
                Swap(p, i);
            }
            if (pivot == (double)rows[j][column])
            {
                q--;
                Swap(q, j);
            }
        }
        Swap(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
        {
            Swap(k, j);
        }
        for (int k = right - 1; k > q; k--, i++)
        {
            Swap(k, i);
        }
        QuickSortDoubleDescending(left, j, column);
        QuickSortDoubleDescending(i, right, column);
    }

    /// <summary>
    /// Descending version of QuickSortDateTime, built the same way as QuickSortIntDescending.
    /// </summary>
    public void QuickSortDateTimeDescending(int left, int right, int column) {
        if (right <= left)
        {
            return;
        }
        DateTime pivot = (DateTime)rows[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while ((DateTime)rows[++i][column] > pivot)
            {
            }
            while (pivot >= (DateTime)rows[--j][column])
            {
                if (j == left)
                {
                    break;
                }
            }
            if (i >= j)
            {
                break;
            }
            Swap(i, j);
            if ((DateTime)rows[i][column] == pivot)
            {
                p++;
                Swap(p, i);
            }
            if (pivot == (DateTime)rows[j][column])
            {
                q--;
                Swap(q, j);
            }
        }
        Swap(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
        {
            Swap(k, j);
        }
        for (int k = right - 1; k > q; k--, i++)
        {
            Swap(k, i);
        }
        QuickSortDateTimeDescending(left, j, column);
        QuickSortDateTimeDescending(i, right, column);
    }

    /// <summary>
    /// Descending version of QuickSortString, with the same culture-based CompareTo ordering and
    /// ordinal == checks.
    /// </summary>
    public void QuickSortStringDescending(int left, int right, int column) {
        if (right <= left)
        {
            return;
        }
        string pivot = (string)rows[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            // Stops on the first string that does not sort after the pivot.
            while (((string)rows[++i][column]).CompareTo(pivot) > 0)
            {
            }
            while (pivot.CompareTo((string)rows[--j][column]) >= 0)
            {
                if (j == left)
                {
                    break;
                }
            }
            if (i >= j)
            {
                break;
            }
            Swap(i, j);
            if ((string)rows[i][column] == pivot)
            {
                p++;
                Swap(p, i);
            }
            if (pivot == (string)rows[j][column])
            {
                q--;
                Swap(q, j);
            }
        }
        Swap(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
        {
            Swap(k, j);
        }
        for (int k = right - 1; k > q; k--, i++)
        {
            Swap(k, i);
        }
        QuickSortStringDescending(left, j, column);
        QuickSortStringDescending(i, right, column);
    }

    /// <summary>
    /// Overrides the base entry point and passes its arguments to SortByElementType unchanged.
    /// </summary>
    public override void Sort(int left, int right, int column) {
        SortByElementType(left, right, column);
    }

    /// <summary>
    /// Reads columnTypes[0] and orders[0] to pick the routine: an order value of 0 gives ascending,
    /// any other value descending. Every routine is started from 0 to rows.Length - 1, so the left
    /// and right arguments do not change the range. A type other than int, double, string or
    /// DateTime leaves rows as they are.
    /// </summary>
    public void SortByElementType(int left, int right, int column) {
        if (columnTypes[0] == typeof(int))
        {
            if ((int)orders[0] != 0)
            {
                QuickSortIntDescending(0, rows.Length - 1, column);
                return;
            }
            QuickSortInt(0, rows.Length - 1, column);
            return;
        }
        if (columnTypes[0] == typeof(double))
        {
            if ((int)orders[0] != 0)
            {
                QuickSortDoubleDescending(0, rows.Length - 1, column);
                return;
            }
            QuickSortDouble(0, rows.Length - 1, column);
            return;
        }
        if (columnTypes[0] == typeof(string))
        {
            if ((int)orders[0] != 0)
            {
                QuickSortStringDescending(0, rows.Length - 1, column);
                return;
            }
            QuickSortString(0, rows.Length - 1, column);
            return;
        }
        if (columnTypes[0] == typeof(DateTime))
        {
            if ((int)orders[0] != 0)
            {
                QuickSortDateTimeDescending(0, rows.Length - 1, column);
                return;
            }
            QuickSortDateTime(0, rows.Length - 1, column);
        }
    }

    /// <summary>
    /// Both accessors throw NotSupportedException, with a message from RecordTableEnumerator.b.
    /// </summary>
    public IXLSRange Range {
        get
        {
            throw new NotSupportedException(RecordTableEnumerator.b("", 12));
        }
        set
        {
            throw new NotSupportedException(RecordTableEnumerator.b("", 12));
        }
    }
}
