/*
 * Sorts a jagged table of rows (object[][]) by one column, using a recursive top-down merge sort
 * written once per cell type (int, double, string, DateTime) and per direction. SortRows reads the
 * type from oxn and the direction from oxo, both at index column - 1, and dispatches to the
 * matching merge method. The ascending methods put smaller values first; the Nullable-named ones
 * put larger values first. When two rows tie and column + 1 does not exceed oxm, the merge sends
 * just that pair back to SortRows at column + 1, so later columns break ties. The Apply methods
 * sort the shared oxl field and store the result back into it.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal class RowSorter : RowSorterBase
{
    /// <summary>
    /// Passes all four arrays to RowSorterBase unchanged. The members oxl, oxm, oxn and oxo that
    /// the methods below read are not declared here and are reached through the base class.
    /// </summary>
    public RowSorter(object[][] A_0, Type[] A_1, OrderBy[] A_2, Color[] A_3)
        : base(A_0, A_1, A_2, A_3)
    {
    }

    /// <summary>
    /// Returns the rows ordered by cell [column], with the cell type looked up at oxn[column - 1]
    /// and the direction at oxo[column - 1]. Any OrderBy value other than Ascending takes the
    /// largest-first branch. Rows are compared by unboxing their cells, so every cell in the column
    /// must hold exactly the type listed in oxn.
    /// </summary>
    public object[][] SortRows(object[][] rows, int column)
    {
        Type type = oxn[column - 1];
        if (type == typeof(int))
        {
            if (oxo[column - 1] == OrderBy.Ascending)
            {
                return SortByInt(rows, column);
            }
            return SortByNullableInt(rows, column);
        }
        if (type == typeof(double))
        {
            if (oxo[column - 1] == OrderBy.Ascending)
            {
                return SortByDouble(rows, column);
            }
            return SortByNullableDouble(rows, column);
        }
        if (type == typeof(string))
        {
            if (oxo[column - 1] == OrderBy.Ascending)
            {
                return SortByString(rows, column);
            }
            return SortByNullableString(rows, column);
        }
        if (type == typeof(DateTime))
        {
            if (oxo[column - 1] == OrderBy.Ascending)
            {
                return SortByDateTime(rows, column);
            }
            return SortByNullableDateTime(rows, column);
        }
        // A column type other than the four handled ones yields a zero-length array, not the
        // input, so an Apply method that routes through here would leave oxl empty.
        return new object[0][];
    }

    /// <summary>
    /// Builds a new outer array holding rows[start] through rows[end - 1]. The row arrays
    /// themselves are shared with the input, not copied. It needs 0 &lt;= start &lt;= end &lt;=
    /// rows.Length and a non-empty rows, because rows[0] is read; the merge methods only call it
    /// with at least two rows.
    /// </summary>
    public object[][] SliceRows(object[][] rows, int start, int end)
    {
        object[][] slice = new object[end - start][];
        int index = 0;
        for (int i = start; i < end; i++)
        {
            slice[index] = new object[rows[0].Length];
            slice[index++] = rows[i];
        }
        return slice;
    }

    /// <summary>
    /// Writes source's row references into target starting at target[offset]. Target needs
    /// source.Length free slots from there, or the indexing throws. The offset is a local copy, so
    /// the caller must advance its own counter afterwards, as the merge does with count += 2.
    /// </summary>
    public void CopyRowsInto(object[][] target, object[][] source, int offset)
    {
        for (int i = 0; i < source.Length; i++)
        {
            target[offset++] = source[i];
        }
    }

    /// <summary>
    /// Ascending merge sort on int cells. It splits at rows.Length / 2 (5 rows become halves of 2
    /// and 3), sorts each half recursively, then merges them into a fresh array. An input of zero
    /// or one row comes back as the same instance rather than a copy.
    /// </summary>
    public object[][] SortByInt(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int count = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = SortByInt(left, column);
        right = SortByInt(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int written = 0;
        // written counts the rows placed in merged and ends the loop once every row is placed;
        // count is the next free slot. Both move together: by one for a single row and by two for
        // a tied pair.
        while (written < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
            {
                // Once the left half is used up, the rest of the right half is copied in order;
                // the next branch does the same for the left half.
                merged[count++] = right[rightIndex++];
            }
            else if (rightIndex == right.Length)
            {
                merged[count++] = left[leftIndex++];
            }
            else
            {
                // Unboxing needs each cell to box exactly an int, so a null cell or a boxed long,
                // for example, throws here.
                int leftValue = (int)left[leftIndex][column];
                int rightValue = (int)right[rightIndex][column];
                if (leftValue < rightValue)
                {
                    merged[count++] = left[leftIndex++];
                }
                else if (column + 1 > oxm || leftValue != rightValue)
                {
                    // Reached when the left value is not smaller. The right row goes first if the
                    // values differ, or if column + 1 exceeds oxm so that no next key exists;
                    // equal values with no next key therefore also put the right row first.
                    merged[count++] = right[rightIndex++];
                }
                else
                {
                    // Equal keys with a next column available. Both rows are sorted as a pair by
                    // SortRows at column + 1, which uses that column's own type and direction, and
                    // are written into merged together. For example, if both rows hold 3 at
                    // [column] and hold "b" (left) and "a" (right) at [column + 1], with a string
                    // type and Ascending for that column, the "a" row is written before the "b"
                    // row.
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortRows(tied, column + 1);
                    CopyRowsInto(merged, tied, count);
                    count += 2;
                    leftIndex++;
                    rightIndex++;
                    // This increment, plus the one after the branch, accounts for the two rows
                    // just written.
                    written++;
                }
            }
            written++;
        }
        return merged;
    }

    /// <summary>
    /// Same merge as SortByInt, but the order comes from String.CompareTo, which is
    /// culture-sensitive, while the tie test uses ==, which is ordinal. So strings that compare as
    /// 0 without being ordinally equal skip the next-column tie-break and take the right row first.
    /// </summary>
    public object[][] SortByString(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int count = 0;
        int middle = rows.Length / 2;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = SortByString(left, column);
        right = SortByString(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int written = 0;
        while (written < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
            {
                merged[count++] = right[rightIndex++];
            }
            else if (rightIndex == right.Length)
            {
                merged[count++] = left[leftIndex++];
            }
            else
            {
                // A null left cell throws on CompareTo. A null right cell makes CompareTo return a
                // positive value, so with a non-null left the null row on the right is placed
                // first.
                string leftValue = (string)left[leftIndex][column];
                string rightValue = (string)right[rightIndex][column];
                if (leftValue.CompareTo(rightValue) < 0)
                {
                    merged[count++] = left[leftIndex++];
                }
                else if (column + 1 > oxm || !(leftValue == rightValue))
                {
                    merged[count++] = right[rightIndex++];
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortRows(tied, column + 1);
                    CopyRowsInto(merged, tied, count);
                    count += 2;
                    leftIndex++;
                    rightIndex++;
                    written++;
                }
            }
            written++;
        }
        return merged;
    }

    /// <summary>
    /// Same merge as SortByInt, applied to double cells.
    /// </summary>
    public object[][] SortByDouble(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int count = 0;
        int middle = rows.Length / 2;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = SortByDouble(left, column);
        right = SortByDouble(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int written = 0;
        while (written < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
            {
                merged[count++] = right[rightIndex++];
            }
            else if (rightIndex == right.Length)
            {
                merged[count++] = left[leftIndex++];
            }
            else
            {
                // Cells must box exactly a double, so a boxed int throws. A NaN on either side
                // makes < false and != true, so the right row is taken first.
                double leftValue = (double)left[leftIndex][column];
                double rightValue = (double)right[rightIndex][column];
                if (leftValue < rightValue)
                {
                    merged[count++] = left[leftIndex++];
                }
                else if (column + 1 > oxm || leftValue != rightValue)
                {
                    merged[count++] = right[rightIndex++];
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortRows(tied, column + 1);
                    CopyRowsInto(merged, tied, count);
                    count += 2;
                    leftIndex++;
                    rightIndex++;
                    written++;
                }
            }
            written++;
        }
        return merged;
    }

    /// <summary>
    /// Same merge as SortByInt on DateTime cells. The &lt; and == operators compare only tick
    /// counts, so the DateTimeKind of the values plays no part.
    /// </summary>
    public object[][] SortByDateTime(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int count = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = SortByDateTime(left, column);
        right = SortByDateTime(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int written = 0;
        while (written < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
            {
                merged[count++] = right[rightIndex++];
            }
            else if (rightIndex == right.Length)
            {
                merged[count++] = left[leftIndex++];
            }
            else if (left[leftIndex] != null && right[rightIndex] != null)
            {
                // Cells are read only when both row references are non-null, a check the int,
                // double and string merges do not make.
                DateTime leftValue = (DateTime)left[leftIndex][column];
                DateTime rightValue = (DateTime)right[rightIndex][column];
                if (leftValue < rightValue)
                {
                    merged[count++] = left[leftIndex++];
                }
                else if (column + 1 > oxm || !(leftValue == rightValue))
                {
                    merged[count++] = right[rightIndex++];
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortRows(tied, column + 1);
                    CopyRowsInto(merged, tied, count);
                    count += 2;
                    leftIndex++;
                    rightIndex++;
                    written++;
                }
            }
            written++;
        }
        return merged;
    }

    /// <summary>
    /// Mirror of SortByInt that puts larger values first. The left row is taken when its value is
    /// greater; the right row is taken on any other difference, or on a tie with no next column.
    /// For example, halves [9, 4] and [7, 2] merge to 9, 7, 4, 2.
    /// </summary>
    public object[][] SortByNullableInt(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int count = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = SortByNullableInt(left, column);
        right = SortByNullableInt(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int written = 0;
        while (written < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
            {
                merged[count++] = right[rightIndex++];
            }
            else if (rightIndex == right.Length)
            {
                merged[count++] = left[leftIndex++];
            }
            else
            {
                int leftValue = (int)left[leftIndex][column];
                int rightValue = (int)right[rightIndex][column];
                if (leftValue > rightValue)
                {
                    merged[count++] = left[leftIndex++];
                }
                else if (column + 1 > oxm || leftValue != rightValue)
                {
                    merged[count++] = right[rightIndex++];
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    // Ties still go through SortRows, so the next column follows its own direction
                    // from oxo, which is not necessarily largest-first.
                    tied = SortRows(tied, column + 1);
                    CopyRowsInto(merged, tied, count);
                    count += 2;
                    leftIndex++;
                    rightIndex++;
                    written++;
                }
            }
            written++;
        }
        return merged;
    }

    /// <summary>
    /// Largest-first merge on strings: the left row goes first when CompareTo is positive. A null
    /// right cell makes CompareTo positive, so the non-null left row precedes it, the reverse of
    /// SortByString.
    /// </summary>
    public object[][] SortByNullableString(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int count = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = SortByNullableString(left, column);
        right = SortByNullableString(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int written = 0;
        while (written < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
            {
                merged[count++] = right[rightIndex++];
            }
            else if (rightIndex == right.Length)
            {
                merged[count++] = left[leftIndex++];
            }
            else
            {
                string leftValue = (string)left[leftIndex][column];
                string rightValue = (string)right[rightIndex][column];
                if (leftValue.CompareTo(rightValue) > 0)
                {
                    merged[count++] = left[leftIndex++];
                }
                else if (column + 1 > oxm || !(leftValue == rightValue))
                {
                    merged[count++] = right[rightIndex++];
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortRows(tied, column + 1);
                    CopyRowsInto(merged, tied, count);
                    count += 2;
                    leftIndex++;
                    rightIndex++;
                    written++;
                }
            }
            written++;
        }
        return merged;
    }

    /// <summary>
    /// Largest-first merge on double cells. A NaN on either side still sends the right row first,
    /// because &gt; is false and != is true.
    /// </summary>
    public object[][] SortByNullableDouble(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int count = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = SortByNullableDouble(left, column);
        right = SortByNullableDouble(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int written = 0;
        while (written < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
            {
                merged[count++] = right[rightIndex++];
            }
            else if (rightIndex == right.Length)
            {
                merged[count++] = left[leftIndex++];
            }
            else
            {
                double leftValue = (double)left[leftIndex][column];
                double rightValue = (double)right[rightIndex][column];
                if (leftValue > rightValue)
                {
                    merged[count++] = left[leftIndex++];
                }
                else if (column + 1 > oxm || leftValue != rightValue)
                {
                    merged[count++] = right[rightIndex++];
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortRows(tied, column + 1);
                    CopyRowsInto(merged, tied, count);
                    count += 2;
                    leftIndex++;
                    rightIndex++;
                    written++;
                }
            }
            written++;
        }
        return merged;
    }

    /// <summary>
    /// Largest-first merge on DateTime cells, with the same non-null row check as SortByDateTime
    /// before the cells are read.
    /// </summary>
    public object[][] SortByNullableDateTime(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int count = 0;
        object[][] left = SliceRows(rows, 0, middle);
        object[][] right = SliceRows(rows, middle, rows.Length);
        left = SortByNullableDateTime(left, column);
        right = SortByNullableDateTime(right, column);
        int leftIndex = 0;
        int rightIndex = 0;
        int written = 0;
        while (written < left.Length + right.Length)
        {
            if (leftIndex == left.Length)
            {
                merged[count++] = right[rightIndex++];
            }
            else if (rightIndex == right.Length)
            {
                merged[count++] = left[leftIndex++];
            }
            else if (left[leftIndex] != null && right[rightIndex] != null)
            {
                DateTime leftValue = (DateTime)left[leftIndex][column];
                DateTime rightValue = (DateTime)right[rightIndex][column];
                if (leftValue > rightValue)
                {
                    merged[count++] = left[leftIndex++];
                }
                else if (column + 1 > oxm || !(leftValue == rightValue))
                {
                    merged[count++] = right[rightIndex++];
                }
                else
                {
                    object[][] tied = new object[2][];
                    tied[0] = left[leftIndex];
                    tied[1] = right[rightIndex];
                    tied = SortRows(tied, column + 1);
                    CopyRowsInto(merged, tied, count);
                    count += 2;
                    leftIndex++;
                    rightIndex++;
                    written++;
                }
            }
            written++;
        }
        return merged;
    }

    /// <summary>
    /// Sorts all of oxl by column through SortRows and stores the returned array back in oxl. The
    /// first and last parameters are not used, so the whole table is always sorted.
    /// </summary>
    public override void ApplyOrdering(int first, int last, int column)
    {
        this.oxl = this.SortRows(this.oxl, column);
    }

    /// <summary>
    /// Forces the ascending int merge on oxl, whatever oxn and oxo hold for this column, and
    /// ignores first and last as ApplyOrdering does. Ties on a further column still go through
    /// SortRows.
    /// </summary>
    public void ApplyIntOrdering(int first, int last, int column)
    {
        this.oxl = this.SortByInt(this.oxl, column);
    }

    /// <summary>
    /// Forces the ascending double merge on the whole of oxl.
    /// </summary>
    public void ApplyDoubleOrdering(int first, int last, int column)
    {
        this.oxl = this.SortByDouble(this.oxl, column);
    }

    /// <summary>
    /// Forces the ascending DateTime merge on the whole of oxl.
    /// </summary>
    public void ApplyDateTimeOrdering(int first, int last, int column)
    {
        this.oxl = this.SortByDateTime(this.oxl, column);
    }

    /// <summary>
    /// Forces the ascending string merge on the whole of oxl.
    /// </summary>
    public void ApplyStringOrdering(int first, int last, int column)
    {
        this.oxl = this.SortByString(this.oxl, column);
    }

    /// <summary>
    /// Behaves the same as ApplyOrdering: it dispatches through SortRows using oxn and oxo.
    /// </summary>
    public void ApplyRowSort(int first, int last, int column)
    {
        this.oxl = this.SortRows(this.oxl, column);
    }

    /// <summary>
    /// Forces the largest-first int merge on the whole of oxl, whatever oxo says for this column.
    /// </summary>
    public void ApplyNullableIntOrdering(int first, int last, int column)
    {
        this.oxl = this.SortByNullableInt(this.oxl, column);
    }

    /// <summary>
    /// Forces the largest-first double merge on the whole of oxl.
    /// </summary>
    public void ApplyNullableDoubleOrdering(int first, int last, int column)
    {
        this.oxl = this.SortByNullableDouble(this.oxl, column);
    }

    /// <summary>
    /// Forces the largest-first DateTime merge on the whole of oxl.
    /// </summary>
    public void ApplyNullableDateTimeOrdering(int first, int last, int column)
    {
        this.oxl = this.SortByNullableDateTime(this.oxl, column);
    }

    /// <summary>
    /// Forces the largest-first string merge on the whole of oxl.
    /// </summary>
    public void ApplyNullableStringOrdering(int first, int last, int column)
    {
        this.oxl = this.SortByNullableString(this.oxl, column);
    }

    /// <summary>
    /// Always throws NotSupportedException, with its message built by RecordTableEnumerator.b.
    /// </summary>
    public IXLSRange GetActiveRange()
    {
        throw new NotSupportedException(RecordTableEnumerator.b("", 18));
    }

    /// <summary>
    /// Always throws NotSupportedException, with its message built by RecordTableEnumerator.b; the
    /// argument is not used.
    /// </summary>
    public void SetActiveRange(IXLSRange A_0)
    {
        throw new NotSupportedException(RecordTableEnumerator.b("", 11));
    }
}
