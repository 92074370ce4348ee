/*
 * Sorts a table held as an array of row arrays by one column, using a recursive merge sort per
 * cell type (int, double, string, DateTime) in either direction. SortRowsByColumn reads the
 * column's type from prx and its direction from pry, then calls the matching merge routine. Each
 * routine splits its input with SliceRows, sorts both halves recursively and merges them back.
 * When two rows tie, the pair is sent back through SortRowsByColumn on the next column, while prw
 * is at least that next column. The Apply methods replace the rows held in prv with the sorted
 * result.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Merge-sort implementation on top of ColumnSorterBase; every sort returns a new outer array
/// holding the same row array references, so row contents are never copied or changed.
/// </summary>
internal class RowMergeSorter : ColumnSorterBase
{
    /// <summary>
    /// All four arrays go straight to the base constructor; this class keeps no state of its own.
    /// </summary>
    public RowMergeSorter(object[][] rows, Type[] columnTypes, OrderBy[] orders, Color[] colors)
        : base(rows, columnTypes, orders, colors)
    {
    }

    /// <summary>
    /// Picks a merge routine for a column: the type comes from prx[column - 1] and the direction
    /// from pry[column - 1], but cells are read at row[column], so column n uses metadata slot n-1
    /// and cell n.
    /// </summary>
    public object[][] SortRowsByColumn(object[][] rows, int column)
    {
        Type columnType = prx[column - 1];
        if (columnType == typeof(int))
        {
            // Any OrderBy value other than Ascending sorts descending.
            if (pry[column - 1] != OrderBy.Ascending)
            {
                return SortRowsByIntDescending(rows, column);
            }
            return SortRowsByInt(rows, column);
        }
        if (columnType == typeof(double))
        {
            if (pry[column - 1] != OrderBy.Ascending)
            {
                return SortRowsByDoubleDescending(rows, column);
            }
            return SortRowsByDouble(rows, column);
        }
        if (columnType == typeof(string))
        {
            if (pry[column - 1] != OrderBy.Ascending)
            {
                return SortRowsByStringDescending(rows, column);
            }
            return SortRowsByString(rows, column);
        }
        if (columnType == typeof(DateTime))
        {
            if (pry[column - 1] != OrderBy.Ascending)
            {
                return SortRowsByDateTimeDescending(rows, column);
            }
            return SortRowsByDateTime(rows, column);
        }
        // A column whose type is not int, double, string or DateTime yields an empty array rather
        // than the input rows.
        return new object[0][];
    }

    /// <summary>
    /// Copies the row references in the half-open range [start, end) into a new array of length end
    /// - start; for example start 2, end 5 gives three rows.
    /// </summary>
    public object[][] SliceRows(object[][] rows, int start, int end)
    {
        object[][] slice = new object[end - start][];
        int index = 0;
        for (int row = start; row < end; row++)
        {
            slice[index++] = rows[row];
        }
        return slice;
    }

    /// <summary>
    /// Writes every row of source into target starting at index; target must have room for
    /// source.Length more entries from there.
    /// </summary>
    public void CopyRowsInto(object[][] target, object[][] source, int index)
    {
        for (int row = 0; row < source.Length; row++)
        {
            target[index++] = source[row];
        }
    }

    /// <summary>
    /// Ascending merge sort on an int column; every cell read there must be a boxed int, or the
    /// unboxing cast throws InvalidCastException.
    /// </summary>
    public object[][] SortRowsByInt(object[][] rows, int column)
    {
        // Base case: zero or one row is already sorted and is returned as the same array, not a
        // copy.
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        // Integer division puts the smaller half on the left: 5 rows give left 0..1 and right
        // 2..4.
        int middle = rows.Length / 2;
        int target = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        // Both halves must be sorted before merging, because the merge only compares the two front
        // rows.
        left = SortRowsByInt(left, column);
        right = SortRowsByInt(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        // taken counts rows placed into merged, so the loop ends after left.Length + right.Length
        // placements.
        for (int taken = 0; taken < left.Length + right.Length; taken++)
        {
            // Once one half is used up, the rest of the other half is copied in order without
            // comparing.
            if (leftIndex == left.Length)
            {
                merged[target++] = right[rightIndex++];
                continue;
            }
            if (rightIndex == right.Length)
            {
                merged[target++] = left[leftIndex++];
                continue;
            }
            int leftValue = (int)left[leftIndex][column];
            int rightValue = (int)right[rightIndex][column];
            // Strictly smaller on the left goes first; equal values fall through to the tie or
            // right-hand branches.
            if (leftValue < rightValue)
            {
                merged[target++] = left[leftIndex++];
            }
            else if (leftValue == rightValue && column + 1 <= prw)
            {
                // Tie on this column while a next column exists (column + 1 <= prw): the two front
                // rows are ordered by the next column with its own type and direction, then both
                // are written at once. For example, left and right both hold 3 here, and the next
                // column then decides which of the two comes first.
                object[][] pair = new object[2][];
                pair[0] = left[leftIndex];
                pair[1] = right[rightIndex];
                pair = SortRowsByColumn(pair, column + 1);
                CopyRowsInto(merged, pair, target);
                target += 2;
                leftIndex++;
                rightIndex++;
                // The extra increment accounts for the second row placed in this pass, so the loop
                // count still matches the rows written.
                taken++;
            }
            else
            {
                // Reached when the right value is smaller, or on a tie with no next column; in
                // both cases the right row goes first.
                merged[target++] = right[rightIndex++];
            }
        }
        return merged;
    }

    /// <summary>
    /// Ascending merge sort on a string column, with the same split and merge steps as the int
    /// version.
    /// </summary>
    public object[][] SortRowsByString(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int target = 0;
        int middle = rows.Length / 2;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = SortRowsByString(left, column);
        right = SortRowsByString(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        for (int taken = 0; taken < left.Length + right.Length; taken++)
        {
            if (leftIndex == left.Length)
            {
                merged[target++] = right[rightIndex++];
                continue;
            }
            if (rightIndex == right.Length)
            {
                merged[target++] = left[leftIndex++];
                continue;
            }
            string leftValue = (string)left[leftIndex][column];
            string rightValue = (string)right[rightIndex][column];
            // CompareTo orders the strings, so a null left cell throws NullReferenceException,
            // while a null right cell sorts before any non-null string.
            if (leftValue.CompareTo(rightValue) < 0)
            {
                merged[target++] = left[leftIndex++];
            }
            else if (leftValue == rightValue && column + 1 <= prw)
            {
                // Equality is tested with ==, an ordinal comparison, before tied rows are ordered
                // by the next column.
                object[][] pair = new object[2][];
                pair[0] = left[leftIndex];
                pair[1] = right[rightIndex];
                pair = SortRowsByColumn(pair, column + 1);
                CopyRowsInto(merged, pair, target);
                target += 2;
                leftIndex++;
                rightIndex++;
                taken++;
            }
            else
            {
                merged[target++] = right[rightIndex++];
            }
        }
        return merged;
    }

    /// <summary>
    /// Ascending merge sort on a double column; cells must be boxed doubles, since a boxed int or
    /// float fails the cast.
    /// </summary>
    public object[][] SortRowsByDouble(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int target = 0;
        int middle = rows.Length / 2;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = SortRowsByDouble(left, column);
        right = SortRowsByDouble(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        for (int taken = 0; taken < left.Length + right.Length; taken++)
        {
            if (leftIndex == left.Length)
            {
                merged[target++] = right[rightIndex++];
                continue;
            }
            if (rightIndex == right.Length)
            {
                merged[target++] = left[leftIndex++];
                continue;
            }
            double leftValue = (double)left[leftIndex][column];
            double rightValue = (double)right[rightIndex][column];
            // Any comparison with NaN is false, so a NaN on either side goes to the right-hand
            // branch.
            if (leftValue < rightValue)
            {
                merged[target++] = left[leftIndex++];
            }
            else if (leftValue == rightValue && column + 1 <= prw)
            {
                object[][] pair = new object[2][];
                pair[0] = left[leftIndex];
                pair[1] = right[rightIndex];
                pair = SortRowsByColumn(pair, column + 1);
                CopyRowsInto(merged, pair, target);
                target += 2;
                leftIndex++;
                rightIndex++;
                taken++;
            }
            else
            {
                merged[target++] = right[rightIndex++];
            }
        }
        return merged;
    }

    /// <summary>
    /// Ascending merge sort on a DateTime column, with the same merge steps plus a check for null
    /// rows.
    /// </summary>
    public object[][] SortRowsByDateTime(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int target = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = SortRowsByDateTime(left, column);
        right = SortRowsByDateTime(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        for (int taken = 0; taken < left.Length + right.Length; taken++)
        {
            if (leftIndex == left.Length)
            {
                merged[target++] = right[rightIndex++];
                continue;
            }
            if (rightIndex == right.Length)
            {
                merged[target++] = left[leftIndex++];
                continue;
            }
            // A null row reference at either front position skips this pass without placing a row
            // or moving an index.
            if (left[leftIndex] == null || right[rightIndex] == null)
            {
                continue;
            }
            DateTime leftValue = (DateTime)left[leftIndex][column];
            DateTime rightValue = (DateTime)right[rightIndex][column];
            // DateTime comparison uses only the tick count and ignores Kind.
            if (leftValue < rightValue)
            {
                merged[target++] = left[leftIndex++];
            }
            else if (leftValue == rightValue && column + 1 <= prw)
            {
                object[][] pair = new object[2][];
                pair[0] = left[leftIndex];
                pair[1] = right[rightIndex];
                pair = SortRowsByColumn(pair, column + 1);
                CopyRowsInto(merged, pair, target);
                target += 2;
                leftIndex++;
                rightIndex++;
                taken++;
            }
            else
            {
                merged[target++] = right[rightIndex++];
            }
        }
        return merged;
    }

    /// <summary>
    /// Descending int merge sort: the same structure as SortRowsByInt, except that the larger value
    /// goes first.
    /// </summary>
    public object[][] SortRowsByIntDescending(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int target = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = SortRowsByIntDescending(left, column);
        right = SortRowsByIntDescending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        for (int taken = 0; taken < left.Length + right.Length; taken++)
        {
            if (leftIndex == left.Length)
            {
                merged[target++] = right[rightIndex++];
                continue;
            }
            if (rightIndex == right.Length)
            {
                merged[target++] = left[leftIndex++];
                continue;
            }
            int leftValue = (int)left[leftIndex][column];
            int rightValue = (int)right[rightIndex][column];
            // Strictly larger on the left goes first; on a tie with no next column the right row
            // still goes first.
            if (leftValue > rightValue)
            {
                merged[target++] = left[leftIndex++];
            }
            else if (leftValue == rightValue && column + 1 <= prw)
            {
                object[][] pair = new object[2][];
                pair[0] = left[leftIndex];
                pair[1] = right[rightIndex];
                pair = SortRowsByColumn(pair, column + 1);
                CopyRowsInto(merged, pair, target);
                target += 2;
                leftIndex++;
                rightIndex++;
                taken++;
            }
            else
            {
                merged[target++] = right[rightIndex++];
            }
        }
        return merged;
    }

    /// <summary>
    /// Descending string merge sort; the left row goes first when CompareTo is positive.
    /// </summary>
    public object[][] SortRowsByStringDescending(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int target = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = SortRowsByStringDescending(left, column);
        right = SortRowsByStringDescending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        for (int taken = 0; taken < left.Length + right.Length; taken++)
        {
            if (leftIndex == left.Length)
            {
                merged[target++] = right[rightIndex++];
                continue;
            }
            if (rightIndex == right.Length)
            {
                merged[target++] = left[leftIndex++];
                continue;
            }
            string leftValue = (string)left[leftIndex][column];
            string rightValue = (string)right[rightIndex][column];
            if (leftValue.CompareTo(rightValue) > 0)
            {
                merged[target++] = left[leftIndex++];
            }
            else if (leftValue == rightValue && column + 1 <= prw)
            {
                object[][] pair = new object[2][];
                pair[0] = left[leftIndex];
                pair[1] = right[rightIndex];
                pair = SortRowsByColumn(pair, column + 1);
                CopyRowsInto(merged, pair, target);
                target += 2;
                leftIndex++;
                rightIndex++;
                taken++;
            }
            else
            {
                merged[target++] = right[rightIndex++];
            }
        }
        return merged;
    }

    /// <summary>
    /// Descending double merge sort; the left row goes first only when its value is strictly
    /// larger.
    /// </summary>
    public object[][] SortRowsByDoubleDescending(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int target = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = SortRowsByDoubleDescending(left, column);
        right = SortRowsByDoubleDescending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        for (int taken = 0; taken < left.Length + right.Length; taken++)
        {
            if (leftIndex == left.Length)
            {
                merged[target++] = right[rightIndex++];
                continue;
            }
            if (rightIndex == right.Length)
            {
                merged[target++] = left[leftIndex++];
                continue;
            }
            double leftValue = (double)left[leftIndex][column];
            double rightValue = (double)right[rightIndex][column];
            if (leftValue > rightValue)
            {
                merged[target++] = left[leftIndex++];
            }
            else if (leftValue == rightValue && column + 1 <= prw)
            {
                object[][] pair = new object[2][];
                pair[0] = left[leftIndex];
                pair[1] = right[rightIndex];
                pair = SortRowsByColumn(pair, column + 1);
                CopyRowsInto(merged, pair, target);
                target += 2;
                leftIndex++;
                rightIndex++;
                taken++;
            }
            else
            {
                merged[target++] = right[rightIndex++];
            }
        }
        return merged;
    }

    /// <summary>
    /// Descending DateTime merge sort, with the same null-row skip as the ascending version.
    /// </summary>
    public object[][] SortRowsByDateTimeDescending(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int target = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = SortRowsByDateTimeDescending(left, column);
        right = SortRowsByDateTimeDescending(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        for (int taken = 0; taken < left.Length + right.Length; taken++)
        {
            if (leftIndex == left.Length)
            {
                merged[target++] = right[rightIndex++];
                continue;
            }
            if (rightIndex == right.Length)
            {
                merged[target++] = left[leftIndex++];
                continue;
            }
            // As in the ascending version, a null front row skips the pass without placing a row
            // or moving an index.
            if (left[leftIndex] == null || right[rightIndex] == null)
            {
                continue;
            }
            DateTime leftValue = (DateTime)left[leftIndex][column];
            DateTime rightValue = (DateTime)right[rightIndex][column];
            if (leftValue > rightValue)
            {
                merged[target++] = left[leftIndex++];
            }
            else if (leftValue == rightValue && column + 1 <= prw)
            {
                object[][] pair = new object[2][];
                pair[0] = left[leftIndex];
                pair[1] = right[rightIndex];
                pair = SortRowsByColumn(pair, column + 1);
                CopyRowsInto(merged, pair, target);
                target += 2;
                leftIndex++;
                rightIndex++;
                taken++;
            }
            else
            {
                merged[target++] = right[rightIndex++];
            }
        }
        return merged;
    }

    /// <summary>
    /// Override that sorts all of prv by the column's own type and direction and stores the new
    /// array back into prv.
    /// </summary>
    public override void ApplySortOrder(int first, int last, int column)
    {
        prv = SortRowsByColumn(prv, column);
    }

    /// <summary>
    /// Forces an ascending int sort of prv, ignoring the type and direction stored for the column.
    /// </summary>
    public void ApplyIntSort(int first, int last, int column)
    {
        prv = SortRowsByInt(prv, column);
    }

    public void ApplyDoubleSort(int first, int last, int column)
    {
        prv = SortRowsByDouble(prv, column);
    }

    public void ApplyDateTimeSort(int first, int last, int column)
    {
        prv = SortRowsByDateTime(prv, column);
    }

    public void ApplyStringSort(int first, int last, int column)
    {
        prv = SortRowsByString(prv, column);
    }

    /// <summary>
    /// Same path as ApplySortOrder: the type and direction come from the column's metadata.
    /// </summary>
    public void ApplyTypeSort(int first, int last, int column)
    {
        prv = SortRowsByColumn(prv, column);
    }

    /// <summary>
    /// Forces a descending int sort of prv, whatever pry holds for the column.
    /// </summary>
    public void ApplyIntSortDescending(int first, int last, int column)
    {
        prv = SortRowsByIntDescending(prv, column);
    }

    public void ApplyDoubleSortDescending(int first, int last, int column)
    {
        prv = SortRowsByDoubleDescending(prv, column);
    }

    public void ApplyDateTimeSortDescending(int first, int last, int column)
    {
        prv = SortRowsByDateTimeDescending(prv, column);
    }

    public void ApplyStringSortDescending(int first, int last, int column)
    {
        prv = SortRowsByStringDescending(prv, column);
    }

    /// <summary>
    /// Both the getter and the setter throw NotSupportedException, so this property can't be read
    /// or assigned.
    /// </summary>
    public IXLSRange Current
    {
        get
        {
            // The exception message comes from RecordTableEnumerator.b; the getter passes 2 and
            // the setter passes 7.
            throw new NotSupportedException(RecordTableEnumerator.b("", 2));
        }
        set
        {
            throw new NotSupportedException(RecordTableEnumerator.b("", 7));
        }
    }
}
