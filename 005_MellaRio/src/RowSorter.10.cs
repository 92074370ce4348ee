/*
 * Sorts a table held as an array of rows, where each row is an object array, using recursive merge
 * sorts written separately for int, double, string and DateTime cells. SortByColumnType reads the
 * column's type from jcb and its direction from jcc, both at index column - 1, and picks one of
 * the eight merge sorts. Each merge sort splits the rows with CopyRange, sorts both halves
 * recursively and merges them. When two cells are equal and column + 1 does not exceed jca, the
 * merge calls SortByColumnType again on just those two rows with the next column, so later columns
 * break ties. The Apply methods run a sort over jbz and store the new array back into jbz.
 */
using MellaRio;
using MellaRio.Core;
using System;
using System.Drawing;

/// <summary>
/// The fields jbz, jca, jcb and jcc are not declared here and come from SortableRowBase; this class
/// only reorders rows.
/// </summary>
internal class RowSorter : SortableRowBase
{
    public RowSorter(object[][] data, Type[] columnTypes, OrderBy[] orders, Color[] colors)
      : base(data, columnTypes, orders, colors)
    {
    }

    /// <summary>
    /// Returns a new sorted array for the given column. For each of the four types,
    /// OrderBy.Ascending leads to the merge sort that puts the smallest value first, and any other
    /// order leads to the one that puts the largest first, so the method names alone do not give
    /// the direction. The type and order are read at column - 1, while the merge sorts read cells
    /// at row[column].
    /// </summary>
    public object[][] SortByColumnType(object[][] rows, int column)
    {
        // Types are compared exactly, so a column declared as long, float or decimal matches none
        // of the branches.
        if (jcb[column - 1] == typeof(int))
        {
            // MergeSortIntAscending places larger values first and MergeSortIntDescending places
            // smaller ones first. For example, cells 5, 2, 9 become 2, 5, 9 when jcc holds
            // Ascending for this column.
            if (jcc[column - 1] != OrderBy.Ascending)
                return this.MergeSortIntAscending(rows, column);
            return this.MergeSortIntDescending(rows, column);
        }
        if (jcb[column - 1] == typeof(double))
        {
            if (jcc[column - 1] != OrderBy.Ascending)
                return this.MergeSortDoubleDescending(rows, column);
            return this.MergeSortDoubleAscending(rows, column);
        }
        if (jcb[column - 1] == typeof(string))
        {
            if (jcc[column - 1] != OrderBy.Ascending)
                return this.MergeSortStringAscending(rows, column);
            return this.MergeSortStringDescending(rows, column);
        }
        if (jcb[column - 1] == typeof(DateTime))
        {
            if (jcc[column - 1] != OrderBy.Ascending)
                return this.MergeSortDateTimeDescending(rows, column);
            return this.MergeSortDateTimeAscending(rows, column);
        }
        // An unsupported type yields zero rows rather than the input. Callers that store the
        // result, such as ApplyDefaultSort, then hold an empty table.
        return new object[0][];
    }

    /// <summary>
    /// Copies the row references in the half-open range [start, end) into a new array, so the rows
    /// themselves are shared, not cloned. When start == end the result is an empty array. When end
    /// &lt; start the array size is negative and C# throws OverflowException.
    /// </summary>
    public object[][] CopyRange(object[][] rows, int start, int end)
    {
        object[][] result = new object[end - start][];
        int index = 0;
        for (int rowIndex = start; rowIndex < end; ++rowIndex)
            result[index++] = rows[rowIndex];
        return result;
    }

    /// <summary>
    /// Writes every row of rows into target, starting at position. Target must have rows.Length
    /// free slots from that point or an IndexOutOfRangeException is thrown. The merges use this to
    /// drop a tie-broken pair of rows into place.
    /// </summary>
    public void CopyRowsInto(object[][] target, object[][] rows, int position)
    {
        for (int index = 0; index < rows.Length; ++index)
        {
            target[position++] = rows[index];
        }
    }

    /// <summary>
    /// Merge sort on int cells that places smaller values first. Each call allocates fresh left,
    /// right and result arrays, so the caller's array is not reordered. For zero or one row,
    /// however, the same array is returned.
    /// </summary>
    public object[][] MergeSortIntDescending(object[][] rows, int column)
    {
        // Zero or one row is already in order and ends the recursion.
        if (rows.Length <= 1)
            return rows;
        object[][] result = new object[rows.Length][];
        // For odd lengths the right half gets the extra row; for example, 5 rows split into 2 and
        // 3.
        int middle = rows.Length / 2;
        int resultIndex = 0;
        object[][] left = this.CopyRange(rows, 0, middle);
        object[][] right = this.CopyRange(rows, middle, rows.Length);
        left = this.MergeSortIntDescending(left, column);
        right = this.MergeSortIntDescending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int count = 0;
        // count tracks how many rows have been placed. It advances once for a single placement and
        // twice for a tie-broken pair, so the loop stops after left.Length + right.Length rows.
        while (count < left.Length + right.Length)
        {
            // Once one half is used up, the remaining rows of the other half are copied in their
            // sorted order.
            if (leftIndex == left.Length)
                result[resultIndex++] = right[rightIndex++];
            else if (rightIndex == right.Length)
                result[resultIndex++] = left[leftIndex++];
            else
            {
                // Unboxing needs each cell to hold a boxed int; a null cell or a boxed long, short
                // or other type throws.
                int leftValue = (int)left[leftIndex][column];
                int rightValue = (int)right[rightIndex][column];
                if (leftValue < rightValue)
                    result[resultIndex++] = left[leftIndex++];
                else if (column + 1 > jca || leftValue != rightValue)
                    result[resultIndex++] = right[rightIndex++];
                else
                {
                    // On a tie, the two rows are sorted as a pair by the next column through
                    // SortByColumnType, which picks that column's own type and direction. Trace:
                    // left [1, 3] and right [3, 4] place 1, then both rows holding 3 together in
                    // next-column order, then 4; count goes 1, 3, 4.
                    object[][] pair = new object[2][];
                    pair[0] = left[leftIndex];
                    pair[1] = right[rightIndex];
                    pair = this.SortByColumnType(pair, column + 1);
                    this.CopyRowsInto(result, pair, resultIndex);
                    // Both rows were consumed, so both indices move forward and count gets its
                    // second increment for this step.
                    resultIndex += 2;
                    ++leftIndex;
                    ++rightIndex;
                    ++count;
                }
            }
            ++count;
        }
        return result;
    }

    /// <summary>
    /// Merge sort on string cells that places first the values that order lower under
    /// string.CompareTo, which is culture-sensitive. A null cell on the left side throws when it is
    /// compared.
    /// </summary>
    public object[][] MergeSortStringDescending(object[][] rows, int column)
    {
        if (rows.Length <= 1)
            return rows;
        object[][] result = new object[rows.Length][];
        int resultIndex = 0;
        int middle = rows.Length / 2;
        object[][] left = this.CopyRange(rows, 0, middle);
        object[][] right = this.CopyRange(rows, middle, rows.Length);
        left = this.MergeSortStringDescending(left, column);
        right = this.MergeSortStringDescending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int count = 0;
        while (count < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
                result[resultIndex++] = right[rightIndex++];
            else if (rightIndex == right.Length)
                result[resultIndex++] = left[leftIndex++];
            else
            {
                string leftValue = (string)left[leftIndex][column];
                string rightValue = (string)right[rightIndex][column];
                if (leftValue.CompareTo(rightValue) < 0)
                    result[resultIndex++] = left[leftIndex++];
                else if (column + 1 > jca || !(leftValue == rightValue))
                    result[resultIndex++] = right[rightIndex++];
                else
                {
                    object[][] pair = new object[2][];
                    pair[0] = left[leftIndex];
                    pair[1] = right[rightIndex];
                    pair = this.SortByColumnType(pair, column + 1);
                    this.CopyRowsInto(result, pair, resultIndex);
                    resultIndex += 2;
                    ++leftIndex;
                    ++rightIndex;
                    ++count;
                }
            }
            ++count;
        }
        return result;
    }

    /// <summary>
    /// Merge sort on double cells that places smaller values first; the merge follows the same
    /// steps as MergeSortIntDescending.
    /// </summary>
    public object[][] MergeSortDoubleAscending(object[][] rows, int column)
    {
        if (rows.Length <= 1)
            return rows;
        object[][] result = new object[rows.Length][];
        int resultIndex = 0;
        int middle = rows.Length / 2;
        object[][] left = this.CopyRange(rows, 0, middle);
        object[][] right = this.CopyRange(rows, middle, rows.Length);
        left = this.MergeSortDoubleAscending(left, column);
        right = this.MergeSortDoubleAscending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int count = 0;
        while (count < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
                result[resultIndex++] = right[rightIndex++];
            else if (rightIndex == right.Length)
                result[resultIndex++] = left[leftIndex++];
            else
            {
                double leftValue = (double)left[leftIndex][column];
                double rightValue = (double)right[rightIndex][column];
                // NaN compares false with every value and is unequal to itself, so a NaN on either
                // side sends the right row first.
                if (leftValue < rightValue)
                    result[resultIndex++] = left[leftIndex++];
                else if (column + 1 > jca || leftValue != rightValue)
                    result[resultIndex++] = right[rightIndex++];
                else
                {
                    object[][] pair = new object[2][];
                    pair[0] = left[leftIndex];
                    pair[1] = right[rightIndex];
                    pair = this.SortByColumnType(pair, column + 1);
                    this.CopyRowsInto(result, pair, resultIndex);
                    resultIndex += 2;
                    ++leftIndex;
                    ++rightIndex;
                    ++count;
                }
            }
            ++count;
        }
        return result;
    }

    /// <summary>
    /// Merge sort on DateTime cells that places earlier values first. Unlike the int, double and
    /// string versions, cells are compared only when both current rows are non-null.
    /// </summary>
    public object[][] MergeSortDateTimeAscending(object[][] rows, int column)
    {
        if (rows.Length <= 1)
            return rows;
        object[][] result = new object[rows.Length][];
        int resultIndex = 0;
        int middle = rows.Length / 2;
        object[][] left = this.CopyRange(rows, 0, middle);
        object[][] right = this.CopyRange(rows, middle, rows.Length);
        left = this.MergeSortDateTimeAscending(left, column);
        right = this.MergeSortDateTimeAscending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int count = 0;
        while (count < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
                result[resultIndex++] = right[rightIndex++];
            else if (rightIndex == right.Length)
                result[resultIndex++] = left[leftIndex++];
            else if (left[leftIndex] != null && right[rightIndex] != null)
            {
                // DateTime comparison and equality look only at Ticks, so values with different
                // Kind but equal ticks count as a tie.
                DateTime leftValue = (DateTime)left[leftIndex][column];
                DateTime rightValue = (DateTime)right[rightIndex][column];
                if (leftValue < rightValue)
                    result[resultIndex++] = left[leftIndex++];
                else if (column + 1 > jca || !(leftValue == rightValue))
                    result[resultIndex++] = right[rightIndex++];
                else
                {
                    object[][] pair = new object[2][];
                    pair[0] = left[leftIndex];
                    pair[1] = right[rightIndex];
                    pair = this.SortByColumnType(pair, column + 1);
                    this.CopyRowsInto(result, pair, resultIndex);
                    resultIndex += 2;
                    ++leftIndex;
                    ++rightIndex;
                    ++count;
                }
            }
            ++count;
        }
        return result;
    }

    /// <summary>
    /// Merge sort on int cells that places larger values first: the left row is taken only when its
    /// value is greater.
    /// </summary>
    public object[][] MergeSortIntAscending(object[][] rows, int column)
    {
        if (rows.Length <= 1)
            return rows;
        object[][] result = new object[rows.Length][];
        int resultIndex = 0;
        int middle = rows.Length / 2;
        object[][] left = this.CopyRange(rows, 0, middle);
        object[][] right = this.CopyRange(rows, middle, rows.Length);
        left = this.MergeSortIntAscending(left, column);
        right = this.MergeSortIntAscending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int count = 0;
        while (count < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
            {
                result[resultIndex++] = right[rightIndex++];
            }
            else if (rightIndex == right.Length)
            {
                result[resultIndex++] = left[leftIndex++];
            }
            else
            {
                int leftValue = (int)left[leftIndex][column];
                int rightValue = (int)right[rightIndex][column];
                // On equal values with no further column to compare, the right row is placed
                // before the left one.
                if (leftValue > rightValue)
                    result[resultIndex++] = left[leftIndex++];
                else if (column + 1 > jca || leftValue != rightValue)
                    result[resultIndex++] = right[rightIndex++];
                else
                {
                    object[][] pair = new object[2][];
                    pair[0] = left[leftIndex];
                    pair[1] = right[rightIndex];
                    pair = this.SortByColumnType(pair, column + 1);
                    this.CopyRowsInto(result, pair, resultIndex);
                    resultIndex += 2;
                    ++leftIndex;
                    ++rightIndex;
                    ++count;
                }
            }
            ++count;
        }
        return result;
    }

    /// <summary>
    /// Merge sort on string cells that places first the strings that order higher under CompareTo.
    /// </summary>
    public object[][] MergeSortStringAscending(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] result = new object[rows.Length][];
        int resultIndex = 0;
        int middle = rows.Length / 2;
        object[][] left = this.CopyRange(rows, 0, middle);
        object[][] right = this.CopyRange(rows, middle, rows.Length);
        left = this.MergeSortStringAscending(left, column);
        right = this.MergeSortStringAscending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int count = 0;
        while (count < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
            {
                result[resultIndex++] = right[rightIndex++];
            }
            else if (rightIndex == right.Length)
            {
                result[resultIndex++] = left[leftIndex++];
            }
            else
            {
                string leftValue = (string)left[leftIndex][column];
                string rightValue = (string)right[rightIndex][column];
                // The left row wins only when it compares strictly greater; otherwise the right
                // row goes next, or the pair goes through the tie path.
                if (leftValue.CompareTo(rightValue) > 0)
                    result[resultIndex++] = left[leftIndex++];
                else if (column + 1 > jca || !(leftValue == rightValue))
                    result[resultIndex++] = right[rightIndex++];
                else
                {
                    object[][] pair = new object[2][];
                    pair[0] = left[leftIndex];
                    pair[1] = right[rightIndex];
                    pair = this.SortByColumnType(pair, column + 1);
                    this.CopyRowsInto(result, pair, resultIndex);
                    resultIndex += 2;
                    ++leftIndex;
                    ++rightIndex;
                    ++count;
                }
            }
            ++count;
        }
        return result;
    }

    /// <summary>
    /// Merge sort on double cells that places larger values first, with the same NaN handling as
    /// MergeSortDoubleAscending.
    /// </summary>
    public object[][] MergeSortDoubleDescending(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] result = new object[rows.Length][];
        int resultIndex = 0;
        int middle = rows.Length / 2;
        object[][] left = this.CopyRange(rows, 0, middle);
        object[][] right = this.CopyRange(rows, middle, rows.Length);
        left = this.MergeSortDoubleDescending(left, column);
        right = this.MergeSortDoubleDescending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int count = 0;
        while (count < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
            {
                result[resultIndex++] = right[rightIndex++];
            }
            else if (rightIndex == right.Length)
            {
                result[resultIndex++] = left[leftIndex++];
            }
            else
            {
                double leftValue = (double)left[leftIndex][column];
                double rightValue = (double)right[rightIndex][column];
                if (leftValue > rightValue)
                    result[resultIndex++] = left[leftIndex++];
                else if (column + 1 > jca || leftValue != rightValue)
                    result[resultIndex++] = right[rightIndex++];
                else
                {
                    object[][] pair = new object[2][];
                    pair[0] = left[leftIndex];
                    pair[1] = right[rightIndex];
                    pair = this.SortByColumnType(pair, column + 1);
                    this.CopyRowsInto(result, pair, resultIndex);
                    resultIndex += 2;
                    ++leftIndex;
                    ++rightIndex;
                    ++count;
                }
            }
            ++count;
        }
        return result;
    }

    /// <summary>
    /// Merge sort on DateTime cells that places later values first. It has the same non-null row
    /// guard as MergeSortDateTimeAscending.
    /// </summary>
    public object[][] MergeSortDateTimeDescending(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] result = new object[rows.Length][];
        int resultIndex = 0;
        int middle = rows.Length / 2;
        object[][] left = this.CopyRange(rows, 0, middle);
        object[][] right = this.CopyRange(rows, middle, rows.Length);
        left = this.MergeSortDateTimeDescending(left, column);
        right = this.MergeSortDateTimeDescending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int count = 0;
        while (count < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
            {
                result[resultIndex++] = right[rightIndex++];
            }
            else if (rightIndex == right.Length)
            {
                result[resultIndex++] = left[leftIndex++];
            }
            else if (left[leftIndex] != null && right[rightIndex] != null)
            {
                DateTime leftValue = (DateTime)left[leftIndex][column];
                DateTime rightValue = (DateTime)right[rightIndex][column];
                // For example, rows dated in the order 2nd, 9th, 5th come out as 9th, 5th, 2nd.
                if (leftValue > rightValue)
                    result[resultIndex++] = left[leftIndex++];
                else if (column + 1 > jca || !(leftValue == rightValue))
                    result[resultIndex++] = right[rightIndex++];
                else
                {
                    object[][] pair = new object[2][];
                    pair[0] = left[leftIndex];
                    pair[1] = right[rightIndex];
                    pair = this.SortByColumnType(pair, column + 1);
                    this.CopyRowsInto(result, pair, resultIndex);
                    resultIndex += 2;
                    ++leftIndex;
                    ++rightIndex;
                    ++count;
                }
            }
            ++count;
        }
        return result;
    }

    /// <summary>
    /// Sorts the whole of jbz by the type and order that jcb and jcc hold for column, and replaces
    /// jbz with the new array.
    /// </summary>
    public override void ApplyDefaultSort(int firstIndex, int lastIndex, int column)
    {
        this.jbz = this.SortByColumnType(this.jbz, column);
    }

    /// <summary>
    /// Sorts all of jbz with smaller int values first, regardless of jcc.
    /// </summary>
    public void ApplyIntDescendingSort(int firstIndex, int lastIndex, int column)
    {
        this.jbz = this.MergeSortIntDescending(this.jbz, column);
    }

    public void ApplyDoubleAscendingSort(int firstIndex, int lastIndex, int column)
    {
        // Sorts all of jbz with smaller double values first.
        this.jbz = this.MergeSortDoubleAscending(this.jbz, column);
    }

    /// <summary>
    /// Sorts all of jbz with earlier DateTime values first.
    /// </summary>
    public void ApplyDateTimeAscendingSort(int firstIndex, int lastIndex, int column)
    {
        this.jbz = this.MergeSortDateTimeAscending(this.jbz, column);
    }

    /// <summary>
    /// Sorts all of jbz with lower strings first.
    /// </summary>
    public void ApplyStringDescendingSort(int firstIndex, int lastIndex, int column)
    {
        this.jbz = this.MergeSortStringDescending(this.jbz, column);
    }

    /// <summary>
    /// Does the same as ApplyDefaultSort, sorting jbz by the column's configured type and order.
    /// </summary>
    public void ApplyColumnSort(int firstIndex, int lastIndex, int column)
    {
        this.jbz = this.SortByColumnType(this.jbz, column);
    }

    /// <summary>
    /// Sorts all of jbz with larger int values first.
    /// </summary>
    public void ApplyIntAscendingSort(int firstIndex, int lastIndex, int column)
    {
        this.jbz = this.MergeSortIntAscending(this.jbz, column);
    }

    /// <summary>
    /// Sorts all of jbz with larger double values first.
    /// </summary>
    public void ApplyDoubleDescendingSort(int firstIndex, int lastIndex, int column)
    {
        this.jbz = this.MergeSortDoubleDescending(this.jbz, column);
    }

    /// <summary>
    /// Sorts all of jbz with later DateTime values first.
    /// </summary>
    public void ApplyDateTimeDescendingSort(int firstIndex, int lastIndex, int column)
    {
        this.jbz = this.MergeSortDateTimeDescending(this.jbz, column);
    }

    /// <summary>
    /// Sorts all of jbz with higher strings first.
    /// </summary>
    public void ApplyStringAscendingSort(int firstIndex, int lastIndex, int column)
    {
        this.jbz = this.MergeSortStringAscending(this.jbz, column);
    }

    /// <summary>
    /// Both accessors throw NotSupportedException, so every read or assignment of Range fails.
    /// </summary>
    public IXLSRange Range
    {
        get
        {
            throw new NotSupportedException("");
        }
        set
        {
            throw new NotSupportedException("");
        }
    }
}
