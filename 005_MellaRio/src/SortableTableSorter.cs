/*
 * Sorts the rows of the jagged table ptf in place by one column, using a three-way partitioning
 * quicksort that gathers rows equal to the pivot so they take no part in the recursive calls.
 * There is one recursive method for each of int, double, DateTime and string keys in each
 * direction; they differ only in the cast and in which way the comparisons point. Sort picks one
 * of them from the first entries of pth and pti and runs it over every row, and the overridden
 * three-argument Swap only forwards to Sort. The partitioning treats the inherited two-argument
 * Swap as exchanging two whole rows of ptf.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;

internal class SortableTableSorter : SortableTableBase
{
    public SortableTableSorter(object[][] data, Type[] types, OrderBy[] orders, Color[] colors) : base(data, types, orders, colors)
    {
    }

    /// <summary>
    /// Sorts rows left..right inclusive by the int in the given column, and expects every cell
    /// there to be a boxed int, since unboxing to another type throws InvalidCastException. A range
    /// of zero or one row returns at once.
    /// </summary>
    public void QuickSortIntAscending(int left, int right, int column)
    {
        if (right <= left)
        {
            return;
        }
        // The last row is the pivot, which also bounds the i scan below: it stops at right at the
        // latest, because the pivot is not less than itself. With this choice, input already in
        // order recurses once per row.
        int pivot = (int)ptf[right][column];
        int i = left - 1;
        int j = right;
        // p and q mark the parked zones: rows left..p and q..right-1 hold keys equal to the pivot,
        // moved there during partitioning.
        int p = left - 1;
        int q = right;
        while (true)
        {
            while ((int)ptf[++i][column] < pivot)
            {
            }
            // Only the j scan needs a bound check, because nothing below left acts as a sentinel.
            while (pivot <= (int)ptf[--j][column])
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
            // After the exchange, a row equal to the pivot is parked at the outer ends, so equal
            // keys are not sent into either recursive call.
            if ((int)ptf[i][column] == pivot)
            {
                p++;
                Swap(p, i);
            }
            if (pivot == (int)ptf[j][column])
            {
                q--;
                Swap(q, j);
            }
        }
        // The pivot row goes to i, the first position whose key is not less than the pivot, and j
        // and i then become the inner edges of the block of equal keys.
        Swap(i, right);
        j = i - 1;
        i++;
        // Moves the equal rows parked on the left to the left of the pivot, so they sit next to
        // it.
        for (int k = left; k < p; k++, j--)
        {
            Swap(k, j);
        }
        // Does the same for the equal rows parked before right, moving them to the right of the
        // pivot.
        for (int k = right - 1; k > q; k--, i++)
        {
            Swap(k, i);
        }
        // Example: keys 3,1,3,2,3 with left 0 and right 4. The first pass exchanges rows 0 and 3,
        // giving 2,1,3,3,3, and parks nothing that moves. The scans then cross at i 2 and j 1, and
        // the pivot lands at 2. The calls made are on rows 0..1 and 3..4.
        QuickSortIntAscending(left, j, column);
        QuickSortIntAscending(i, right, column);
    }

    /// <summary>
    /// Same algorithm as QuickSortIntAscending, with each cell unboxed as double.
    /// </summary>
    public void QuickSortDoubleAscending(int left, int right, int column)
    {
        if (right <= left)
        {
            return;
        }
        double pivot = (double)ptf[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while ((double)ptf[++i][column] < pivot)
            {
            }
            while (pivot <= (double)ptf[--j][column])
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
            if ((double)ptf[i][column] == pivot)
            {
                p++;
                Swap(p, i);
            }
            if (pivot == (double)ptf[j][column])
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
        QuickSortDoubleAscending(left, j, column);
        QuickSortDoubleAscending(i, right, column);
    }

    /// <summary>
    /// Same algorithm as QuickSortIntAscending for DateTime cells, ordered by the DateTime
    /// comparison operators.
    /// </summary>
    public void QuickSortDateTimeAscending(int left, int right, int column)
    {
        if (right <= left)
        {
            return;
        }
        DateTime pivot = (DateTime)ptf[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while ((DateTime)ptf[++i][column] < pivot)
            {
            }
            while (pivot <= (DateTime)ptf[--j][column])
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
            if ((DateTime)ptf[i][column] == pivot)
            {
                p++;
                Swap(p, i);
            }
            if (pivot == (DateTime)ptf[j][column])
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
        QuickSortDateTimeAscending(left, j, column);
        QuickSortDateTimeAscending(i, right, column);
    }

    /// <summary>
    /// Same algorithm, but the ordering comes from string.CompareTo, which is culture-sensitive.
    /// Equality tests use ==, which is ordinal, so strings that compare as equal but differ in
    /// ordinal terms are not parked with the pivot.
    /// </summary>
    public void QuickSortStringAscending(int left, int right, int column)
    {
        if (right <= left)
        {
            return;
        }
        // A null pivot throws NullReferenceException at its first CompareTo call, and so does a
        // null cell reached by the i scan.
        string pivot = (string)ptf[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while (((string)ptf[++i][column]).CompareTo(pivot) < 0)
            {
            }
            while (pivot.CompareTo((string)ptf[--j][column]) <= 0)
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
            if ((string)ptf[i][column] == pivot)
            {
                p++;
                Swap(p, i);
            }
            if (pivot == (string)ptf[j][column])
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
        QuickSortStringAscending(left, j, column);
        QuickSortStringAscending(i, right, column);
    }

    /// <summary>
    /// Mirror of QuickSortIntAscending. The comparisons are reversed, so larger keys end up first
    /// and the recursive calls cover the strictly greater rows and then the strictly smaller ones.
    /// </summary>
    public void QuickSortIntDescending(int left, int right, int column)
    {
        if (right <= left)
        {
            return;
        }
        int pivot = (int)ptf[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            // The pivot at right still stops this scan, because it is not greater than itself.
            while ((int)ptf[++i][column] > pivot)
            {
            }
            while (pivot >= (int)ptf[--j][column])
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
            if ((int)ptf[i][column] == pivot)
            {
                p++;
                Swap(p, i);
            }
            if (pivot == (int)ptf[j][column])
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
    /// Descending counterpart for double cells, built the same way as QuickSortIntDescending.
    /// </summary>
    public void QuickSortDoubleDescending(int left, int right, int column)
    {
        if (right <= left)
        {
            return;
        }
        double pivot = (double)ptf[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while ((double)ptf[++i][column] > pivot)
            {
            }
            while (pivot >= (double)ptf[--j][column])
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
            if ((double)ptf[i][column] == pivot)
            {
                p++;
                Swap(p, i);
            }
            if (pivot == (double)ptf[j][column])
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
    /// Descending counterpart for DateTime cells, built the same way as QuickSortIntDescending.
    /// </summary>
    public void QuickSortDateTimeDescending(int left, int right, int column)
    {
        if (right <= left)
        {
            return;
        }
        DateTime pivot = (DateTime)ptf[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while ((DateTime)ptf[++i][column] > pivot)
            {
            }
            while (pivot >= (DateTime)ptf[--j][column])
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
            if ((DateTime)ptf[i][column] == pivot)
            {
                p++;
                Swap(p, i);
            }
            if (pivot == (DateTime)ptf[j][column])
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
    /// Descending counterpart for string cells. It uses CompareTo for ordering and == for the
    /// equal-key parking, as QuickSortStringAscending does.
    /// </summary>
    public void QuickSortStringDescending(int left, int right, int column)
    {
        if (right <= left)
        {
            return;
        }
        string pivot = (string)ptf[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            // This scan stops at the pivot in the right position, because the pivot's CompareTo
            // with itself is 0.
            while (((string)ptf[++i][column]).CompareTo(pivot) > 0)
            {
            }
            while (pivot.CompareTo((string)ptf[--j][column]) >= 0)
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
            if ((string)ptf[i][column] == pivot)
            {
                p++;
                Swap(p, i);
            }
            if (pivot == (string)ptf[j][column])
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
    /// Reordering by column always ends in a full Sort, and first and last have no effect there.
    /// </summary>
    public override void Swap(int first, int last, int column)
    {
        Sort(first, last, column);
    }

    /// <summary>
    /// The key type and direction come from pth[0] and pti[0] whatever column is passed. Any order
    /// other than OrderBy.Ascending runs the descending variant, and a type other than the four
    /// listed leaves ptf unchanged. The whole of ptf is always sorted, from 0 to ptf.Length - 1. An
    /// empty ptf gives a right of -1, which returns at once.
    /// </summary>
    public void Sort(int first, int last, int column)
    {
        if (pth[0] == typeof(int))
        {
            if (pti[0] != OrderBy.Ascending)
            {
                QuickSortIntDescending(0, ptf.Length - 1, column);
                return;
            }
            QuickSortIntAscending(0, ptf.Length - 1, column);
        }
        else if (pth[0] == typeof(double))
        {
            if (pti[0] != OrderBy.Ascending)
            {
                QuickSortDoubleDescending(0, ptf.Length - 1, column);
                return;
            }
            QuickSortDoubleAscending(0, ptf.Length - 1, column);
        }
        else if (pth[0] == typeof(string))
        {
            if (pti[0] != OrderBy.Ascending)
            {
                QuickSortStringDescending(0, ptf.Length - 1, column);
                return;
            }
            QuickSortStringAscending(0, ptf.Length - 1, column);
        }
        else if (pth[0] == typeof(DateTime))
        {
            if (pti[0] != OrderBy.Ascending)
            {
                QuickSortDateTimeDescending(0, ptf.Length - 1, column);
                return;
            }
            QuickSortDateTimeAscending(0, ptf.Length - 1, column);
        }
    }

    /// <summary>
    /// Both reading and assigning Range throw NotSupportedException.
    /// </summary>
    public IXLSRange Range
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }
}
