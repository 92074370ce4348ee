/*
 * Sorts a jagged array of rows by one column using a top-down merge sort, and breaks ties on the
 * columns that follow. SortRowsByColumn reads the type stored in eja and the order stored in ejb
 * at column - 1, and from those picks one of eight merge routines. Each routine splits the rows
 * with SliceRows, sorts both halves recursively and merges them. When the two head rows tie and
 * column + 1 does not exceed eiz, the pair goes back through SortRowsByColumn with column + 1 and
 * is placed with CopyRowsInto, so key columns are tried in increasing order. The instance Sort
 * methods run this on the rows held in eiy and write the result back to eiy.
 */
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Rows are moved only as references, so the object arrays inside the result are the same instances
/// as in the input, in a new order.
/// </summary>
internal class RowSorter : RowSorterBase
{
    /// <summary>
    /// Passes every argument unchanged to RowSorterBase and keeps no state of its own.
    /// </summary>
    public RowSorter(object[][] rows, System.Type[] columnTypes, MellaRio.OrderBy[] orders, System.Drawing.Color[] colors)
        : base(rows, columnTypes, orders, colors)
    {
    }

    /// <summary>
    /// Type and order are looked up at column - 1, while the merge routines read each row at index
    /// column. A tie-break call with column + 1 therefore reads eja[column] and row[column + 1].
    /// Because tie-breaks run while column + 1 &lt;= eiz, eja and ejb need at least eiz entries and
    /// each row at least eiz + 1 cells.
    /// </summary>
    public object[][] SortRowsByColumn(object[][] rows, int column)
    {
        if (eja[column - 1] == typeof(int))
        {
            // Any order value other than Ascending selects the descending routine.
            if (ejb[column - 1] != MellaRio.OrderBy.Ascending)
            {
                return MergeSortIntRowsDescending(rows, column);
            }
            return MergeSortIntRows(rows, column);
        }
        else if (eja[column - 1] == typeof(double))
        {
            if (ejb[column - 1] != MellaRio.OrderBy.Ascending)
            {
                return MergeSortDoubleRowsDescending(rows, column);
            }
            return MergeSortDoubleRows(rows, column);
        }
        else if (eja[column - 1] == typeof(string))
        {
            if (ejb[column - 1] != MellaRio.OrderBy.Ascending)
            {
                return MergeSortStringRowsDescending(rows, column);
            }
            return MergeSortStringRows(rows, column);
        }
        else if (eja[column - 1] == typeof(System.DateTime))
        {
            if (ejb[column - 1] != MellaRio.OrderBy.Ascending)
            {
                return MergeSortDateTimeRowsDescending(rows, column);
            }
            return MergeSortDateTimeRows(rows, column);
        }
        // A column type other than int, double, string or DateTime returns zero rows, so a caller
        // that assigns the result to eiy is left with an empty row set.
        return new object[0][];
    }

    /// <summary>
    /// Returns rows[start] up to but not including rows[end], as the same row references. For
    /// example, start 2 and end 5 gives a three-element array holding rows 2, 3 and 4.
    /// </summary>
    public object[][] SliceRows(object[][] rows, int start, int end)
    {
        object[][] slice = new object[end - start][];
        int sliceIndex = 0;
        for (int rowIndex = start; rowIndex < end; rowIndex++)
        {
            slice[sliceIndex] = new object[rows[0].Length];
            slice[sliceIndex++] = rows[rowIndex];
        }
        return slice;
    }

    public void CopyRowsInto(object[][] target, object[][] source, int start)
    {
        // start is passed by value, so the caller's write position does not move; each merge
        // routine adds 2 to mergedIndex itself after this call.
        for (int index = 0; index < source.Length; target[start++] = source[index], index++) ;
    }

    /// <summary>
    /// Ascending merge sort on int cells. Example with values [3,1,4,3]: the halves sort to [1,3]
    /// and [3,4]. The merge takes 1, then finds 3 tied with 3 and orders that pair by the next
    /// column, then takes 4, and count reaches 4.
    /// </summary>
    public object[][] MergeSortIntRows(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        // Integer division gives the left half the smaller share on odd lengths: 5 rows split into
        // 2 and 3.
        int middle = rows.Length / 2;
        int mergedIndex = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = MergeSortIntRows(left, column);
        right = MergeSortIntRows(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int count = 0;
        // count tracks how many rows have been written to merged, so the loop stops once every row
        // from both halves is placed.
        while (count < (left.Length + right.Length))
        {
            // Once one half is used up, the remaining rows of the other half are copied in order.
            // These checks come first so the index never runs past a half.
            if (leftIndex == left.Length)
            {
                merged[mergedIndex++] = right[rightIndex];
                rightIndex++;
            }
            else if (rightIndex == right.Length)
            {
                merged[mergedIndex++] = left[leftIndex];
                leftIndex++;
            }
            else
            {
                // Unboxing needs the cell to hold exactly a boxed int; any other boxed type throws
                // InvalidCastException.
                int leftValue = (int)left[leftIndex][column];
                int rightValue = (int)right[rightIndex][column];
                if (leftValue < rightValue)
                {
                    merged[mergedIndex++] = left[leftIndex];
                    leftIndex++;
                }
                else if ((column + 1) > this.eiz || leftValue != rightValue)
                {
                    merged[mergedIndex++] = right[rightIndex];
                    rightIndex++;
                }
                else
                {
                    // The two tied rows are sorted as their own two-row array on the next column.
                    // This can recurse further if they tie again, and because it goes through
                    // SortRowsByColumn, the next column uses its own type and order.
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortRowsByColumn(tied, column + 1);
                    CopyRowsInto(merged, tied, mergedIndex);
                    mergedIndex += 2;
                    leftIndex++;
                    rightIndex++;
                    // Two rows were placed in this pass, so count gets an extra increment on top
                    // of the one at the end of the loop.
                    count++;
                }
            }
            count++;
        }
        return merged;
    }

    /// <summary>
    /// Ascending merge sort on string cells, with the same split, merge and tie-break steps as the
    /// int version.
    /// </summary>
    public object[][] MergeSortStringRows(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int mergedIndex = 0;
        int middle = rows.Length / 2;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = MergeSortStringRows(left, column);
        right = MergeSortStringRows(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int count = 0;
        while (count < (left.Length + right.Length))
        {
            if (leftIndex == left.Length)
            {
                merged[mergedIndex++] = right[rightIndex];
                rightIndex++;
            }
            else if (rightIndex == right.Length)
            {
                merged[mergedIndex++] = left[leftIndex];
                leftIndex++;
            }
            else
            {
                // A null left cell makes CompareTo throw NullReferenceException.
                string leftValue = (string)left[leftIndex][column];
                string rightValue = (string)right[rightIndex][column];
                // CompareTo uses culture-sensitive ordering, while != below compares ordinally.
                // Two strings that compare as 0 under the culture but differ by ordinal therefore
                // take the right-first branch with no tie-break.
                if (leftValue.CompareTo(rightValue) < 0)
                {
                    merged[mergedIndex++] = left[leftIndex];
                    leftIndex++;
                }
                else if ((column + 1) > this.eiz || leftValue != rightValue)
                {
                    merged[mergedIndex++] = right[rightIndex];
                    rightIndex++;
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortRowsByColumn(tied, column + 1);
                    CopyRowsInto(merged, tied, mergedIndex);
                    mergedIndex += 2;
                    leftIndex++;
                    rightIndex++;
                    count++;
                }
            }
            count++;
        }
        return merged;
    }

    /// <summary>
    /// Ascending merge sort on double cells, with the same steps as the int version.
    /// </summary>
    public object[][] MergeSortDoubleRows(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int mergedIndex = 0;
        int middle = rows.Length / 2;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = MergeSortDoubleRows(left, column);
        right = MergeSortDoubleRows(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int count = 0;
        while (count < (left.Length + right.Length))
        {
            if (leftIndex == left.Length)
            {
                merged[mergedIndex++] = right[rightIndex];
                rightIndex++;
            }
            else if (rightIndex == right.Length)
            {
                merged[mergedIndex++] = left[leftIndex];
                leftIndex++;
            }
            else
            {
                double leftValue = (double)left[leftIndex][column];
                double rightValue = (double)right[rightIndex][column];
                // A NaN on either side makes < false and != true, so the right row is emitted at
                // once and no tie-break runs.
                if (leftValue < rightValue)
                {
                    merged[mergedIndex++] = left[leftIndex];
                    leftIndex++;
                }
                else if ((column + 1) > this.eiz || leftValue != rightValue)
                {
                    merged[mergedIndex++] = right[rightIndex];
                    rightIndex++;
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortRowsByColumn(tied, column + 1);
                    CopyRowsInto(merged, tied, mergedIndex);
                    mergedIndex += 2;
                    leftIndex++;
                    rightIndex++;
                    count++;
                }
            }
            count++;
        }
        return merged;
    }

    /// <summary>
    /// Ascending merge sort on DateTime cells, with the same steps as the int version plus a guard
    /// on the row references.
    /// </summary>
    public object[][] MergeSortDateTimeRows(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int mergedIndex = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = MergeSortDateTimeRows(left, column);
        right = MergeSortDateTimeRows(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int count = 0;
        while (count < (left.Length + right.Length))
        {
            if (leftIndex == left.Length)
            {
                merged[mergedIndex++] = right[rightIndex];
                rightIndex++;
            }
            else if (rightIndex == right.Length)
            {
                merged[mergedIndex++] = left[leftIndex];
                leftIndex++;
            }
            else if (left[leftIndex] != null && right[rightIndex] != null)
            {
                System.DateTime leftValue = (System.DateTime)left[leftIndex][column];
                System.DateTime rightValue = (System.DateTime)right[rightIndex][column];
                // DateTime comparison uses Ticks alone, so values that differ only in Kind count
                // as equal and go to the tie-break.
                if (leftValue < rightValue)
                {
                    merged[mergedIndex++] = left[leftIndex];
                    leftIndex++;
                }
                else if ((column + 1) > this.eiz || leftValue != rightValue)
                {
                    merged[mergedIndex++] = right[rightIndex];
                    rightIndex++;
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortRowsByColumn(tied, column + 1);
                    CopyRowsInto(merged, tied, mergedIndex);
                    mergedIndex += 2;
                    leftIndex++;
                    rightIndex++;
                    count++;
                }
            }
            count++;
        }
        return merged;
    }

    /// <summary>
    /// Mirror of MergeSortIntRows with &gt; in place of &lt;, so larger values come first. The
    /// tie-break still follows the order stored for the next column, which can be ascending.
    /// </summary>
    public object[][] MergeSortIntRowsDescending(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int mergedIndex = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = MergeSortIntRowsDescending(left, column);
        right = MergeSortIntRowsDescending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int count = 0;
        while (count < (left.Length + right.Length))
        {
            if (leftIndex == left.Length)
            {
                merged[mergedIndex++] = right[rightIndex];
                rightIndex++;
            }
            else if (rightIndex == right.Length)
            {
                merged[mergedIndex++] = left[leftIndex];
                leftIndex++;
            }
            else
            {
                int leftValue = (int)left[leftIndex][column];
                int rightValue = (int)right[rightIndex][column];
                if (leftValue > rightValue)
                {
                    merged[mergedIndex++] = left[leftIndex];
                    leftIndex++;
                }
                else if ((column + 1) > this.eiz || leftValue != rightValue)
                {
                    merged[mergedIndex++] = right[rightIndex];
                    rightIndex++;
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortRowsByColumn(tied, column + 1);
                    CopyRowsInto(merged, tied, mergedIndex);
                    mergedIndex += 2;
                    leftIndex++;
                    rightIndex++;
                    count++;
                }
            }
            count++;
        }
        return merged;
    }

    /// <summary>
    /// Descending merge sort on string cells, with larger CompareTo results first and the same tie
    /// and null behaviour as the ascending string routine.
    /// </summary>
    public object[][] MergeSortStringRowsDescending(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int mergedIndex = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = MergeSortStringRowsDescending(left, column);
        right = MergeSortStringRowsDescending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int count = 0;
        while (count < (left.Length + right.Length))
        {
            if (leftIndex == left.Length)
            {
                merged[mergedIndex++] = right[rightIndex];
                rightIndex++;
            }
            else if (rightIndex == right.Length)
            {
                merged[mergedIndex++] = left[leftIndex];
                leftIndex++;
            }
            else
            {
                string leftValue = (string)left[leftIndex][column];
                string rightValue = (string)right[rightIndex][column];
                if (leftValue.CompareTo(rightValue) > 0)
                {
                    merged[mergedIndex++] = left[leftIndex];
                    leftIndex++;
                }
                else if ((column + 1) > this.eiz || leftValue != rightValue)
                {
                    merged[mergedIndex++] = right[rightIndex];
                    rightIndex++;
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortRowsByColumn(tied, column + 1);
                    CopyRowsInto(merged, tied, mergedIndex);
                    mergedIndex += 2;
                    leftIndex++;
                    rightIndex++;
                    count++;
                }
            }
            count++;
        }
        return merged;
    }

    /// <summary>
    /// Descending merge sort on double cells; NaN comparisons again send the right row first.
    /// </summary>
    public object[][] MergeSortDoubleRowsDescending(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int mergedIndex = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = MergeSortDoubleRowsDescending(left, column);
        right = MergeSortDoubleRowsDescending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int count = 0;
        while (count < (left.Length + right.Length))
        {
            if (leftIndex == left.Length)
            {
                merged[mergedIndex++] = right[rightIndex];
                rightIndex++;
            }
            else if (rightIndex == right.Length)
            {
                merged[mergedIndex++] = left[leftIndex];
                leftIndex++;
            }
            else
            {
                double leftValue = (double)left[leftIndex][column];
                double rightValue = (double)right[rightIndex][column];
                if (leftValue > rightValue)
                {
                    merged[mergedIndex++] = left[leftIndex];
                    leftIndex++;
                }
                else if ((column + 1) > this.eiz || leftValue != rightValue)
                {
                    merged[mergedIndex++] = right[rightIndex];
                    rightIndex++;
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortRowsByColumn(tied, column + 1);
                    CopyRowsInto(merged, tied, mergedIndex);
                    mergedIndex += 2;
                    leftIndex++;
                    rightIndex++;
                    count++;
                }
            }
            count++;
        }
        return merged;
    }

    /// <summary>
    /// Descending merge sort on DateTime cells, with the same non-null row guard as the ascending
    /// DateTime routine.
    /// </summary>
    public object[][] MergeSortDateTimeRowsDescending(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int mergedIndex = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = MergeSortDateTimeRowsDescending(left, column);
        right = MergeSortDateTimeRowsDescending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int count = 0;
        while (count < (left.Length + right.Length))
        {
            if (leftIndex == left.Length)
            {
                merged[mergedIndex++] = right[rightIndex];
                rightIndex++;
            }
            else if (rightIndex == right.Length)
            {
                merged[mergedIndex++] = left[leftIndex];
                leftIndex++;
            }
            else if (left[leftIndex] != null && right[rightIndex] != null)
            {
                System.DateTime leftValue = (System.DateTime)left[leftIndex][column];
                System.DateTime rightValue = (System.DateTime)right[rightIndex][column];
                // Later instants come first; ties go to the next column while column + 1 <= eiz.
                if (leftValue > rightValue)
                {
                    merged[mergedIndex++] = left[leftIndex];
                    leftIndex++;
                }
                else if ((column + 1) > this.eiz || leftValue != rightValue)
                {
                    merged[mergedIndex++] = right[rightIndex];
                    rightIndex++;
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortRowsByColumn(tied, column + 1);
                    CopyRowsInto(merged, tied, mergedIndex);
                    mergedIndex += 2;
                    leftIndex++;
                    rightIndex++;
                    count++;
                }
            }
            count++;
        }
        return merged;
    }

    /// <summary>
    /// Sorts every row in eiy by the given column and replaces eiy with the new array. firstRow and
    /// lastRow do not limit the range.
    /// </summary>
    public override void SortRows(int firstRow, int lastRow, int column)
    {
        this.eiy = SortRowsByColumn(this.eiy, column);
    }

    /// <summary>
    /// Forces the ascending int routine no matter what eja and ejb hold for this column, but
    /// tie-breaks still go through SortRowsByColumn. An int type and ascending order are assumed
    /// for this key only.
    /// </summary>
    public void SortIntRows(int firstRow, int lastRow, int column)
    {
        this.eiy = MergeSortIntRows(this.eiy, column);
    }

    /// <summary>
    /// Forces the ascending double routine on all of eiy; cells that are not boxed doubles throw on
    /// unboxing.
    /// </summary>
    public void SortDoubleRows(int firstRow, int lastRow, int column)
    {
        this.eiy = MergeSortDoubleRows(this.eiy, column);
    }

    /// <summary>
    /// Forces the ascending DateTime routine on all of eiy and stores the result back into it.
    /// </summary>
    public void SortDateTimeRows(int firstRow, int lastRow, int column)
    {
        this.eiy = MergeSortDateTimeRows(this.eiy, column);
    }

    /// <summary>
    /// Forces the ascending string routine on all of eiy; ordering follows the current culture.
    /// </summary>
    public void SortStringRows(int firstRow, int lastRow, int column)
    {
        this.eiy = MergeSortStringRows(this.eiy, column);
    }

    /// <summary>
    /// Same body as SortRows: the column's stored type and order decide the routine, and the result
    /// replaces eiy.
    /// </summary>
    public void SortAllByColumn(int firstRow, int lastRow, int column)
    {
        this.eiy = SortRowsByColumn(this.eiy, column);
    }

    /// <summary>
    /// Forces the descending int routine on all of eiy; later key columns still use their stored
    /// order when rows tie.
    /// </summary>
    public void SortIntRowsDescending(int firstRow, int lastRow, int column)
    {
        this.eiy = MergeSortIntRowsDescending(this.eiy, column);
    }

    /// <summary>
    /// Forces the descending double routine on all of eiy.
    /// </summary>
    public void SortDoubleRowsDescending(int firstRow, int lastRow, int column)
    {
        this.eiy = MergeSortDoubleRowsDescending(this.eiy, column);
    }

    /// <summary>
    /// Forces the descending DateTime routine on all of eiy.
    /// </summary>
    public void SortDateTimeRowsDescending(int firstRow, int lastRow, int column)
    {
        this.eiy = MergeSortDateTimeRowsDescending(this.eiy, column);
    }

    /// <summary>
    /// Forces the descending string routine on all of eiy.
    /// </summary>
    public void SortStringRowsDescending(int firstRow, int lastRow, int column)
    {
        this.eiy = MergeSortStringRowsDescending(this.eiy, column);
    }

    /// <summary>
    /// Hides the base SourceRange with new. Both accessors throw NotSupportedException, so code
    /// that reaches this member through a RowSorter-typed reference cannot read or set a range.
    /// </summary>
    public new IXLSRange SourceRange
    {
        get
        {
            throw new System.NotSupportedException(FilePassRecord.b("呹䑣䵥Ｇ倩䥫䵭址պՏ", 6));
        }
        set
        {
            throw new System.NotSupportedException(FilePassRecord.b("营䵢慤剦䝨䵪䥬䕮あႰⅲℴ", 1));
        }
    }
}
