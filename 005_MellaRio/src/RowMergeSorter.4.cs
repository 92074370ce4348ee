/*
 * Sorts a jagged array of spreadsheet rows by one column using recursive merge sorts, with one
 * ascending and one descending sort for each of int, double, string and DateTime cells.
 * SortByColumnType chooses the sort from the base-class arrays ikb (compared with a Type) and ikc
 * (compared with OrderBy.Ascending), both read at index column − 1, while every sort reads cell
 * values at index column. When two head rows hold equal values and column + 1 does not exceed ika,
 * the pair goes back through SortByColumnType on column + 1, so ties are broken column by column.
 * The public Sort… methods replace the shared base field ijz with the array the sort returns, and
 * rows move only as references.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Every sort here works on the inherited fields ijz, ikb, ikc and ika rather than on anything
/// stored in this class.
/// </summary>
internal class RowMergeSorter : SortableRowBase
{
    /// <summary>
    /// All four arrays go straight to the base constructor, which is where the inherited fields get
    /// their values.
    /// </summary>
    public RowMergeSorter(object[][] rows, Type[] columnTypes, OrderBy[] orders, Color[] colors)
        : base(rows, columnTypes, orders, colors) { }

    /// <summary>
    /// Picks a merge sort by the Type and OrderBy entries at column − 1, while the chosen sort
    /// reads row[column]. A tie-break call passes column + 1, so its lookup lands on the entry
    /// right after the one used for the current column. A column whose type is not int, double,
    /// string or DateTime returns an empty array rather than the input rows.
    /// </summary>
    public object[][] SortByColumnType(object[][] rows, int column)
    {
        if (ikb[column - 1] == typeof(int))
        {
            if (ikc[column - 1] == OrderBy.Ascending)
            {
                return MergeSortIntsAscending(rows, column);
            }
            return MergeSortIntsDescending(rows, column);
        }
        else if (ikb[column - 1] == typeof(double))
        {
            if (ikc[column - 1] == OrderBy.Ascending)
            {
                return MergeSortDoublesAscending(rows, column);
            }
            return MergeSortDoublesDescending(rows, column);
        }
        else if (ikb[column - 1] == typeof(string))
        {
            // The string pair is crossed on purpose. Ascending calls MergeSortStringsDescending,
            // which places smaller CompareTo values first. Descending calls
            // MergeSortStringsAscending, which places larger ones first.
            if (ikc[column - 1] == OrderBy.Ascending)
            {
                return MergeSortStringsDescending(rows, column);
            }
            return MergeSortStringsAscending(rows, column);
        }
        else if (ikb[column - 1] == typeof(DateTime))
        {
            if (ikc[column - 1] == OrderBy.Ascending)
            {
                return MergeSortDatesAscending(rows, column);
            }
            return MergeSortDatesDescending(rows, column);
        }
        return new object[0][];
    }

    /// <summary>
    /// Returns a new array of end − start slots that holds the same row references from rows[start]
    /// up to, but not including, rows[end]. For example, start 2 and end 5 gives rows 2, 3 and 4.
    /// Reading rows[0].Length means rows must hold at least one row whenever start &lt; end.
    /// </summary>
    public object[][] SliceRows(object[][] rows, int start, int end)
    {
        object[][] slice = new object[end - start][];

        for (int target = 0, source = start; source < end; )
        {
            slice[target] = new object[rows[0].Length];
            slice[target++] = rows[source];
            source++;
        }
        return slice;
    }


    /// <summary>
    /// Writes each row of source into target starting at position, and target needs source.Length
    /// free slots from there. Because position is passed by value, the caller's index does not
    /// move, so the merge loops add 2 themselves after copying a tied pair.
    /// </summary>
    public void CopyRows(object[][] target, object[][] source, int position)
    {
        for (int index = 0; index < source.Length; )
        {
            target[position++] = source[index];
            index++;
        }
    }

    /// <summary>
    /// Top-down merge sort on the int at row[column]. Each call halves the rows with SliceRows,
    /// sorts both halves recursively and merges them into a fresh array, so the input array is left
    /// in its order. The only base case is a single row, so the input must hold at least one row.
    /// </summary>
    public object[][] MergeSortIntsAscending(object[][] rows, int column)
    {
        if (rows.Length == 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int position = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = MergeSortIntsAscending(left, column);
        right = MergeSortIntsAscending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int taken = 0;
        // taken counts the rows written to merged, and the loop ends once every row of both halves
        // is placed. The tie branch writes two rows, so it adds one to taken on top of the shared
        // increment below.
        while (taken < left.Length + right.Length)
        {
            // Once one half is used up, the rest of the other half is appended in its existing
            // order.
            if (leftIndex == left.Length)
            {
                merged[position++] = right[rightIndex];
                rightIndex++;
            }
            else if (rightIndex == right.Length)
            {
                merged[position++] = left[leftIndex];
                leftIndex++;
            }
            else
            {
                // The (int) unbox needs each cell to hold a boxed int. A null cell or a boxed long
                // or double throws here.
                int leftValue = (int)left[leftIndex][column];
                int rightValue = (int)right[rightIndex][column];

                if (leftValue < rightValue)
                {
                    merged[position++] = left[leftIndex];
                    leftIndex++;
                }
                else if (column + 1 > ika || leftValue != rightValue)
                {
                    merged[position++] = right[rightIndex];
                    rightIndex++;
                }
                else
                {
                    // Equal values with another column still to compare take this path. The two
                    // head rows form a two-row array that SortByColumnType orders on column + 1,
                    // and both are written at position and position + 1. For example, with halves
                    // [3, 7] and [3, 5], the two rows holding 3 are placed together in next-column
                    // order, and then 5 and 7 follow.
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortByColumnType(tied, column + 1);
                    CopyRows(merged, tied, position);
                    position += 2;
                    leftIndex++;
                    rightIndex++;
                    taken++;
                }
            }
            taken++;
        }
        return merged;
    }

    /// <summary>
    /// This is the same merge as MergeSortIntsAscending with the test reversed: the left row goes
    /// first only when its value is larger, so rows come out in decreasing order.
    /// </summary>
    public object[][] MergeSortIntsDescending(object[][] rows, int column)
    {
        if (rows.Length == 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int position = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = MergeSortIntsDescending(left, column);
        right = MergeSortIntsDescending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int taken = 0;
        while (taken < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
            {
                merged[position++] = right[rightIndex];
                rightIndex++;
            }
            else if (rightIndex == right.Length)
            {
                merged[position++] = left[leftIndex];
                leftIndex++;
            }
            else
            {
                int leftValue = (int)left[leftIndex][column];
                int rightValue = (int)right[rightIndex][column];

                if (leftValue > rightValue)
                {
                    merged[position++] = left[leftIndex];
                    leftIndex++;
                }
                else if (column + 1 > ika || leftValue != rightValue)
                {
                    merged[position++] = right[rightIndex];
                    rightIndex++;
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortByColumnType(tied, column + 1);
                    CopyRows(merged, tied, position);
                    position += 2;
                    leftIndex++;
                    rightIndex++;
                    taken++;
                }
            }
            taken++;
        }
        return merged;
    }

    /// <summary>
    /// This merge writes the left row when leftValue.CompareTo(rightValue) &lt; 0, so rows come out
    /// in increasing string order whatever the method's name says.
    /// </summary>
    public object[][] MergeSortStringsDescending(object[][] rows, int column)
    {
        if (rows.Length == 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int position = 0;
        int middle = rows.Length / 2;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = MergeSortStringsDescending(left, column);
        right = MergeSortStringsDescending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int taken = 0;
        while (taken < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
            {
                merged[position++] = right[rightIndex];
                rightIndex++;
            }
            else if (rightIndex == right.Length)
            {
                merged[position++] = left[leftIndex];
                leftIndex++;
            }
            else
            {
                // A null left string throws on the CompareTo call below. CompareTo uses the
                // current culture while != compares characters, so two strings that compare as 0
                // but differ in characters take the right-row branch, not the tie-break.
                string leftValue = (string)left[leftIndex][column];
                string rightValue = (string)right[rightIndex][column];

                if (leftValue.CompareTo(rightValue) < 0)
                {
                    merged[position++] = left[leftIndex];
                    leftIndex++;
                }
                else if (column + 1 > ika || leftValue != rightValue)
                {
                    merged[position++] = right[rightIndex];
                    rightIndex++;
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortByColumnType(tied, column + 1);
                    CopyRows(merged, tied, position);
                    position += 2;
                    leftIndex++;
                    rightIndex++;
                    taken++;
                }
            }
            taken++;
        }
        return merged;
    }

    /// <summary>
    /// This mirrors the previous merge: the left row goes first when it compares greater, so rows
    /// come out in decreasing string order.
    /// </summary>
    public object[][] MergeSortStringsAscending(object[][] rows, int column)
    {
        if (rows.Length == 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int position = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = MergeSortStringsAscending(left, column);
        right = MergeSortStringsAscending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int taken = 0;
        while (taken < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
            {
                merged[position++] = right[rightIndex];
                rightIndex++;
            }
            else if (rightIndex == right.Length)
            {
                merged[position++] = left[leftIndex];
                leftIndex++;
            }
            else
            {
                string leftValue = (string)left[leftIndex][column];
                string rightValue = (string)right[rightIndex][column];

                // Strings that compare equal but are not character-equal also skip the tie-break
                // here and place the right row first.
                if (leftValue.CompareTo(rightValue) > 0)
                {
                    merged[position++] = left[leftIndex];
                    leftIndex++;
                }
                else if (column + 1 > ika || leftValue != rightValue)
                {
                    merged[position++] = right[rightIndex];
                    rightIndex++;
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortByColumnType(tied, column + 1);
                    CopyRows(merged, tied, position);
                    position += 2;
                    leftIndex++;
                    rightIndex++;
                    taken++;
                }
            }
            taken++;
        }
        return merged;
    }

    /// <summary>
    /// This is the same merge as the int version, keyed on a boxed double at row[column].
    /// </summary>
    public object[][] MergeSortDoublesAscending(object[][] rows, int column)
    {
        if (rows.Length == 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int position = 0;
        int middle = rows.Length / 2;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = MergeSortDoublesAscending(left, column);
        right = MergeSortDoublesAscending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int taken = 0;
        while (taken < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
            {
                merged[position++] = right[rightIndex];
                rightIndex++;
            }
            else if (rightIndex == right.Length)
            {
                merged[position++] = left[leftIndex];
                leftIndex++;
            }
            else
            {
                double leftValue = (double)left[leftIndex][column];
                double rightValue = (double)right[rightIndex][column];

                // A NaN on either side makes < false and != true, so the right row is placed
                // whenever either head is NaN.
                if (leftValue < rightValue)
                {
                    merged[position++] = left[leftIndex];
                    leftIndex++;
                }
                else if (column + 1 > ika || leftValue != rightValue)
                {
                    merged[position++] = right[rightIndex];
                    rightIndex++;
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortByColumnType(tied, column + 1);
                    CopyRows(merged, tied, position);
                    position += 2;
                    leftIndex++;
                    rightIndex++;
                    taken++;
                }
            }
            taken++;
        }
        return merged;
    }

    /// <summary>
    /// This is the descending double merge: the left row goes first only when its value is larger.
    /// </summary>
    public object[][] MergeSortDoublesDescending(object[][] rows, int column)
    {
        if (rows.Length == 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int position = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = MergeSortDoublesDescending(left, column);
        right = MergeSortDoublesDescending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int taken = 0;
        while (taken < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
            {
                merged[position++] = right[rightIndex];
                rightIndex++;
            }
            else if (rightIndex == right.Length)
            {
                merged[position++] = left[leftIndex];
                leftIndex++;
            }
            else
            {
                double leftValue = (double)left[leftIndex][column];
                double rightValue = (double)right[rightIndex][column];

                // As in the ascending double merge, a NaN on either side makes this test false and
                // the next one true, so the right row is placed.
                if (leftValue > rightValue)
                {
                    merged[position++] = left[leftIndex];
                    leftIndex++;
                }
                else if (column + 1 > ika || leftValue != rightValue)
                {
                    merged[position++] = right[rightIndex];
                    rightIndex++;
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortByColumnType(tied, column + 1);
                    CopyRows(merged, tied, position);
                    position += 2;
                    leftIndex++;
                    rightIndex++;
                    taken++;
                }
            }
            taken++;
        }
        return merged;
    }

    /// <summary>
    /// This merge is keyed on a boxed DateTime. DateTime's &lt; and != compare ticks only, so two
    /// values with the same ticks but different Kind count as equal and can reach the tie-break.
    /// </summary>
    public object[][] MergeSortDatesAscending(object[][] rows, int column)
    {
        if (rows.Length == 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int position = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = MergeSortDatesAscending(left, column);
        right = MergeSortDatesAscending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int taken = 0;
        while (taken < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
            {
                merged[position++] = right[rightIndex];
                rightIndex++;
            }
            else if (rightIndex == right.Length)
            {
                merged[position++] = left[leftIndex];
                leftIndex++;
            }
            else if (left[leftIndex] != null && right[rightIndex] != null)
            {
                DateTime leftValue = (DateTime)left[leftIndex][column];
                DateTime rightValue = (DateTime)right[rightIndex][column];

                if (leftValue < rightValue)
                {
                    merged[position++] = left[leftIndex];
                    leftIndex++;
                }
                else if (column + 1 > ika || leftValue != rightValue)
                {
                    merged[position++] = right[rightIndex];
                    rightIndex++;
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortByColumnType(tied, column + 1);
                    CopyRows(merged, tied, position);
                    position += 2;
                    leftIndex++;
                    rightIndex++;
                    taken++;
                }
            }
            taken++;
        }
        return merged;
    }

    /// <summary>
    /// This is the descending DateTime merge: the left row goes first only when it is later than
    /// the right row.
    /// </summary>
    public object[][] MergeSortDatesDescending(object[][] rows, int column)
    {
        if (rows.Length == 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int position = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = MergeSortDatesDescending(left, column);
        right = MergeSortDatesDescending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int taken = 0;
        while (taken < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
            {
                merged[position++] = right[rightIndex];
                rightIndex++;
            }
            else if (rightIndex == right.Length)
            {
                merged[position++] = left[leftIndex];
                leftIndex++;
            }
            else if (left[leftIndex] != null && right[rightIndex] != null)
            {
                DateTime leftValue = (DateTime)left[leftIndex][column];
                DateTime rightValue = (DateTime)right[rightIndex][column];

                if (leftValue > rightValue)
                {
                    merged[position++] = left[leftIndex];
                    leftIndex++;
                }
                else if (column + 1 > ika || leftValue != rightValue)
                {
                    merged[position++] = right[rightIndex];
                    rightIndex++;
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortByColumnType(tied, column + 1);
                    CopyRows(merged, tied, position);
                    position += 2;
                    leftIndex++;
                    rightIndex++;
                    taken++;
                }
            }
            taken++;
        }
        return merged;
    }

    /// <summary>
    /// Sorts the whole ijz array by the type and order SortByColumnType finds for column, then
    /// swaps in the returned array. For a column of any other type, ijz becomes an empty array.
    /// </summary>
    public override void SortRows(int firstRow, int lastRow, int column)
    {
        ijz = SortByColumnType(ijz, column);
    }

    /// <summary>
    /// These direct variants fix the cell type and direction and skip the ikc lookup. The caller
    /// must know the column holds that type, or the unboxing casts throw.
    /// </summary>
    public void SortIntRows(int firstRow, int lastRow, int column)
    {
        ijz = MergeSortIntsAscending(ijz, column);
    }

    /// <summary>
    /// Sorts ijz in increasing double order at row[column].
    /// </summary>
    public void SortDoubleRows(int firstRow, int lastRow, int column)
    {
        ijz = MergeSortDoublesAscending(ijz, column);
    }

    /// <summary>
    /// Sorts ijz in increasing DateTime order at row[column].
    /// </summary>
    public void SortDateRows(int firstRow, int lastRow, int column)
    {
        ijz = MergeSortDatesAscending(ijz, column);
    }

    /// <summary>
    /// This gives increasing string order, because MergeSortStringsDescending places smaller
    /// CompareTo values first.
    /// </summary>
    public void SortStringRowsDescending(int firstRow, int lastRow, int column)
    {
        ijz = MergeSortStringsDescending(ijz, column);
    }

    /// <summary>
    /// This has the same effect as SortRows: the type and order still come from SortByColumnType's
    /// lookup.
    /// </summary>
    public void SortRowsByType(int firstRow, int lastRow, int column)
    {
        ijz = SortByColumnType(ijz, column);
    }

    /// <summary>
    /// Sorts ijz in decreasing int order at row[column].
    /// </summary>
    public void SortIntRowsDescending(int firstRow, int lastRow, int column)
    {
        ijz = MergeSortIntsDescending(ijz, column);
    }

    /// <summary>
    /// Sorts ijz in decreasing double order at row[column].
    /// </summary>
    public void SortDoubleRowsDescending(int firstRow, int lastRow, int column)
    {
        ijz = MergeSortDoublesDescending(ijz, column);
    }

    /// <summary>
    /// Sorts ijz in decreasing DateTime order at row[column].
    /// </summary>
    public void SortDateRowsDescending(int firstRow, int lastRow, int column)
    {
        ijz = MergeSortDatesDescending(ijz, column);
    }

    /// <summary>
    /// This gives decreasing string order, because MergeSortStringsAscending places larger
    /// CompareTo values first.
    /// </summary>
    public void SortStringRows(int firstRow, int lastRow, int column)
    {
        ijz = MergeSortStringsAscending(ijz, column);
    }

    /// <summary>
    /// Both accessors throw NotSupportedException, so Current can be neither read nor assigned on
    /// this type.
    /// </summary>
    public IXLSRange Current
    {
        get
        {
            throw new NotSupportedException(RecordTableEnumerator.b(string.Empty, 9));
        }
        set
        {
            throw new NotSupportedException(RecordTableEnumerator.b(string.Empty, 17));
        }
    }
}
