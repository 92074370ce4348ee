/*
 * Sorts a table of rows, each an object[] of cells, by one column using a top-down merge sort. The
 * column's entries in the inherited pth and pti arrays choose an int, double, string or DateTime
 * comparison and an ascending or descending direction. The dispatcher vcd hands the rows to one of
 * eight typed sort methods, and each of those splits the rows with the slice helper, sorts both
 * halves recursively and merges them. When the two head values tie and column + 1 does not exceed
 * ptg, only those two rows go back through vcd on column + 1, and both are then placed together.
 * The void wrappers replace the shared ptf row array with its sorted form, and the two SpecialName
 * accessors always throw NotSupportedException.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Adds no state of its own. It reads the inherited pth, pti, ptg and ptf and writes only ptf.
/// </summary>
internal class MergeSortableTable : SortableTableBase
{
    /// <summary>
    /// All four arrays go straight to the base constructor, which is where pth, pti, ptg and ptf
    /// come from.
    /// </summary>
    public MergeSortableTable(object[][] rows, Type[] columnTypes, OrderBy[] sortOrders, Color[] colors) : base(rows, columnTypes, sortOrders, colors)
    {
    }

    /// <summary>
    /// Chooses the typed sort for a column. The type and direction are read at index column - 1,
    /// but the typed sorts read each cell at index column, so a caller passes the same number for
    /// both. For example, column 2 uses pth[1] and pti[1] and compares row[2]. The result is a new
    /// outer array, or the input itself when it has at most one row.
    /// </summary>
    public object[][] vcd(object[][] rows, int column)
    {
        Type columnType = pth[column - 1];
        // Any OrderBy value other than Ascending is treated as descending.
        bool ascending = pti[column - 1] == OrderBy.Ascending;

        if (columnType == typeof(int))
        {
            return ascending ? vcf(rows, column) : vci(rows, column);
        }
        if (columnType == typeof(double))
        {
            return ascending ? vch(rows, column) : vck(rows, column);
        }
        if (columnType == typeof(string))
        {
            return ascending ? vcg(rows, column) : vcj(rows, column);
        }
        if (columnType == typeof(DateTime))
        {
            return ascending ? vce(rows, column) : vcl(rows, column);
        }
        // A column type other than the four handled ones gives an empty array instead of a sorted
        // one, so a caller assigning the result to ptf ends up with no rows.
        return new object[0][];
    }

    /// <summary>
    /// Returns rows[start] to rows[end - 1] in a new outer array of length end - start. The entries
    /// are the same row arrays, not copies, so the merge only rearranges references. For example,
    /// start 2 and end 5 gives three rows.
    /// </summary>
    public object[][] vce(object[][] rows, int start, int end)
    {
        object[][] slice = new object[end - start][];
        int index = 0;
        for (int row = start; row < end; row++)
        {
            slice[index] = new object[rows[0].Length];
            slice[index++] = rows[row];
        }
        return slice;
    }

    /// <summary>
    /// Writes every source row into target starting at index. The target needs source.Length free
    /// slots from index onward. The merge uses this to place a tie-broken pair at the current
    /// position.
    /// </summary>
    public void vce(object[][] target, object[][] source, int index)
    {
        for (int row = 0; row < source.Length; row++)
        {
            target[index++] = source[row];
        }
    }

    /// <summary>
    /// Ascending sort on an int column. Each cell at index column must be a boxed int, or the cast
    /// throws.
    /// </summary>
    public object[][] vcf(object[][] rows, int column)
    {
        // Empty and single-row inputs are already sorted and are returned as the same array
        // instance. This also ends the recursion.
        if (rows.Length <= 1)
        {
            return rows;
        }

        object[][] merged = new object[rows.Length][];
        // For an odd count the right half gets the extra row. For example, 5 rows split into 2 and
        // 3.
        int middle = rows.Length / 2;
        int position = 0;
        object[][] left = vce(rows, 0, middle);
        object[][] right = vce(rows, middle, rows.Length);
        left = vcf(left, column);
        right = vcf(right, column);
        int leftIndex = 0;
        int rightIndex = 0;

        // The loop counts placed rows, so each step must place exactly one row except the tie
        // branch, which places two and adds one more to placed itself.
        for (int placed = 0; placed < left.Length + right.Length; placed++)
        {
            // Once one half is used up, the rest of the other half is copied in order, because it
            // is already sorted.
            if (leftIndex == left.Length)
            {
                merged[position++] = right[rightIndex++];
                continue;
            }
            if (rightIndex == right.Length)
            {
                merged[position++] = left[leftIndex++];
                continue;
            }

            int leftValue = (int)left[leftIndex][column];
            int rightValue = (int)right[rightIndex][column];
            if (leftValue < rightValue)
            {
                merged[position++] = left[leftIndex++];
            }
            else if (column + 1 > ptg || leftValue != rightValue)
            {
                merged[position++] = right[rightIndex++];
            }
            else
            {
                // Tie with a further column available: the two head rows are ordered by vcd on
                // column + 1, using that column's own type and direction. For example, left head 5
                // and right head 5 with 2 and 1 in the next ascending int column are placed as the
                // right row, then the left row.
                object[][] tied = new object[2][];
                tied[0] = left[leftIndex];
                tied[1] = right[rightIndex];
                tied = vcd(tied, column + 1);
                vce(merged, tied, position);
                position += 2;
                leftIndex++;
                rightIndex++;
                // Adds one to placed because two rows went in during this step. For example,
                // merging [3,5] with [5,7] places 3 at placed 0, then the tied 5s bring placed to
                // 3, then 7 fills the last slot.
                placed++;
            }
        }
        return merged;
    }

    /// <summary>
    /// Ascending sort on a string column. The structure is the same as the int version, using an
    /// ordinal-or-culture CompareTo result from string.CompareTo.
    /// </summary>
    public object[][] vcg(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }

        object[][] merged = new object[rows.Length][];
        int position = 0;
        int middle = rows.Length / 2;
        object[][] left = vce(rows, 0, middle);
        object[][] right = vce(rows, middle, rows.Length);
        left = vcg(left, column);
        right = vcg(right, column);
        int leftIndex = 0;
        int rightIndex = 0;

        for (int placed = 0; placed < left.Length + right.Length; placed++)
        {
            if (leftIndex == left.Length)
            {
                merged[position++] = right[rightIndex++];
                continue;
            }
            if (rightIndex == right.Length)
            {
                merged[position++] = left[leftIndex++];
                continue;
            }

            // A null cell at index column makes leftValue.CompareTo throw when it is on the left.
            // On the right it compares as smaller than any non-null string.
            string leftValue = (string)left[leftIndex][column];
            string rightValue = (string)right[rightIndex][column];
            if (leftValue.CompareTo(rightValue) < 0)
            {
                merged[position++] = left[leftIndex++];
            }
            else if (column + 1 > ptg || !(leftValue == rightValue))
            {
                merged[position++] = right[rightIndex++];
            }
            else
            {
                object[][] tied = new object[2][];
                tied[0] = left[leftIndex];
                tied[1] = right[rightIndex];
                tied = vcd(tied, column + 1);
                vce(merged, tied, position);
                position += 2;
                leftIndex++;
                rightIndex++;
                placed++;
            }
        }
        return merged;
    }

    /// <summary>
    /// Ascending sort on a double column. Each cell must be a boxed double, so an int stored in the
    /// cell makes the unboxing cast throw.
    /// </summary>
    public object[][] vch(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }

        object[][] merged = new object[rows.Length][];
        int position = 0;
        int middle = rows.Length / 2;
        object[][] left = vce(rows, 0, middle);
        object[][] right = vce(rows, middle, rows.Length);
        left = vch(left, column);
        right = vch(right, column);
        int leftIndex = 0;
        int rightIndex = 0;

        for (int placed = 0; placed < left.Length + right.Length; placed++)
        {
            if (leftIndex == left.Length)
            {
                merged[position++] = right[rightIndex++];
                continue;
            }
            if (rightIndex == right.Length)
            {
                merged[position++] = left[leftIndex++];
                continue;
            }

            double leftValue = (double)left[leftIndex][column];
            double rightValue = (double)right[rightIndex][column];
            // With NaN, both < and != make NaN fall through to the right-first branch, so NaN
            // never reaches the tie-break.
            if (leftValue < rightValue)
            {
                merged[position++] = left[leftIndex++];
            }
            else if (column + 1 > ptg || leftValue != rightValue)
            {
                merged[position++] = right[rightIndex++];
            }
            else
            {
                object[][] tied = new object[2][];
                tied[0] = left[leftIndex];
                tied[1] = right[rightIndex];
                tied = vcd(tied, column + 1);
                vce(merged, tied, position);
                position += 2;
                leftIndex++;
                rightIndex++;
                placed++;
            }
        }
        return merged;
    }

    /// <summary>
    /// Ascending sort on a DateTime column. This overload takes (rows, column), while the
    /// three-int-argument and slice overloads share the same name.
    /// </summary>
    public object[][] vce(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }

        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int position = 0;
        object[][] left = vce(rows, 0, middle);
        object[][] right = vce(rows, middle, rows.Length);
        left = vce(left, column);
        right = vce(right, column);
        int leftIndex = 0;
        int rightIndex = 0;

        for (int placed = 0; placed < left.Length + right.Length; placed++)
        {
            if (leftIndex == left.Length)
            {
                merged[position++] = right[rightIndex++];
                continue;
            }
            if (rightIndex == right.Length)
            {
                merged[position++] = left[leftIndex++];
                continue;
            }
            if (left[leftIndex] == null || right[rightIndex] == null)
            {
                continue;
            }

            // DateTime comparison uses only the tick count, so two values that differ only in Kind
            // count as equal and go to the tie-break.
            DateTime leftValue = (DateTime)left[leftIndex][column];
            DateTime rightValue = (DateTime)right[rightIndex][column];
            if (leftValue < rightValue)
            {
                merged[position++] = left[leftIndex++];
            }
            else if (column + 1 > ptg || !(leftValue == rightValue))
            {
                merged[position++] = right[rightIndex++];
            }
            else
            {
                object[][] tied = new object[2][];
                tied[0] = left[leftIndex];
                tied[1] = right[rightIndex];
                tied = vcd(tied, column + 1);
                vce(merged, tied, position);
                position += 2;
                leftIndex++;
                rightIndex++;
                placed++;
            }
        }
        return merged;
    }

    /// <summary>
    /// Descending sort on an int column. It mirrors the ascending version with &gt; in place of
    /// &lt;, so the larger head is taken first.
    /// </summary>
    public object[][] vci(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }

        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int position = 0;
        object[][] left = vce(rows, 0, middle);
        object[][] right = vce(rows, middle, rows.Length);
        left = vci(left, column);
        right = vci(right, column);
        int leftIndex = 0;
        int rightIndex = 0;

        for (int placed = 0; placed < left.Length + right.Length; placed++)
        {
            if (leftIndex == left.Length)
            {
                merged[position++] = right[rightIndex++];
                continue;
            }
            if (rightIndex == right.Length)
            {
                merged[position++] = left[leftIndex++];
                continue;
            }

            int leftValue = (int)left[leftIndex][column];
            int rightValue = (int)right[rightIndex][column];
            // The left row is taken only when it is strictly greater. When the values are equal
            // and there is no next column, the right row still goes first, as in the ascending
            // sorts.
            if (leftValue > rightValue)
            {
                merged[position++] = left[leftIndex++];
            }
            else if (column + 1 > ptg || leftValue != rightValue)
            {
                merged[position++] = right[rightIndex++];
            }
            else
            {
                object[][] tied = new object[2][];
                tied[0] = left[leftIndex];
                tied[1] = right[rightIndex];
                // The tie-break uses the next column's own direction from pti, not this column's
                // descending order.
                tied = vcd(tied, column + 1);
                vce(merged, tied, position);
                position += 2;
                leftIndex++;
                rightIndex++;
                placed++;
            }
        }
        return merged;
    }

    /// <summary>
    /// Descending sort on a string column, taking the left row when its CompareTo result is
    /// positive.
    /// </summary>
    public object[][] vcj(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }

        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int position = 0;
        object[][] left = vce(rows, 0, middle);
        object[][] right = vce(rows, middle, rows.Length);
        left = vcj(left, column);
        right = vcj(right, column);
        int leftIndex = 0;
        int rightIndex = 0;

        for (int placed = 0; placed < left.Length + right.Length; placed++)
        {
            if (leftIndex == left.Length)
            {
                merged[position++] = right[rightIndex++];
                continue;
            }
            if (rightIndex == right.Length)
            {
                merged[position++] = left[leftIndex++];
                continue;
            }

            string leftValue = (string)left[leftIndex][column];
            string rightValue = (string)right[rightIndex][column];
            if (leftValue.CompareTo(rightValue) > 0)
            {
                merged[position++] = left[leftIndex++];
            }
            else if (column + 1 > ptg || !(leftValue == rightValue))
            {
                merged[position++] = right[rightIndex++];
            }
            else
            {
                object[][] tied = new object[2][];
                tied[0] = left[leftIndex];
                tied[1] = right[rightIndex];
                tied = vcd(tied, column + 1);
                vce(merged, tied, position);
                position += 2;
                leftIndex++;
                rightIndex++;
                placed++;
            }
        }
        return merged;
    }

    /// <summary>
    /// Descending sort on a double column. It mirrors vch with &gt; in place of &lt;.
    /// </summary>
    public object[][] vck(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }

        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int position = 0;
        object[][] left = vce(rows, 0, middle);
        object[][] right = vce(rows, middle, rows.Length);
        left = vck(left, column);
        right = vck(right, column);
        int leftIndex = 0;
        int rightIndex = 0;

        for (int placed = 0; placed < left.Length + right.Length; placed++)
        {
            if (leftIndex == left.Length)
            {
                merged[position++] = right[rightIndex++];
                continue;
            }
            if (rightIndex == right.Length)
            {
                merged[position++] = left[leftIndex++];
                continue;
            }

            double leftValue = (double)left[leftIndex][column];
            double rightValue = (double)right[rightIndex][column];
            if (leftValue > rightValue)
            {
                merged[position++] = left[leftIndex++];
            }
            else if (column + 1 > ptg || leftValue != rightValue)
            {
                merged[position++] = right[rightIndex++];
            }
            else
            {
                object[][] tied = new object[2][];
                tied[0] = left[leftIndex];
                tied[1] = right[rightIndex];
                tied = vcd(tied, column + 1);
                vce(merged, tied, position);
                position += 2;
                leftIndex++;
                rightIndex++;
                placed++;
            }
        }
        return merged;
    }

    /// <summary>
    /// Descending sort on a DateTime column. It mirrors the ascending DateTime sort with &gt; in
    /// place of &lt;.
    /// </summary>
    public object[][] vcl(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }

        object[][] merged = new object[rows.Length][];
        int middle = rows.Length / 2;
        int position = 0;
        object[][] left = vce(rows, 0, middle);
        object[][] right = vce(rows, middle, rows.Length);
        left = vcl(left, column);
        right = vcl(right, column);
        int leftIndex = 0;
        int rightIndex = 0;

        for (int placed = 0; placed < left.Length + right.Length; placed++)
        {
            if (leftIndex == left.Length)
            {
                merged[position++] = right[rightIndex++];
                continue;
            }
            if (rightIndex == right.Length)
            {
                merged[position++] = left[leftIndex++];
                continue;
            }
            if (left[leftIndex] == null || right[rightIndex] == null)
            {
                continue;
            }

            DateTime leftValue = (DateTime)left[leftIndex][column];
            DateTime rightValue = (DateTime)right[rightIndex][column];
            if (leftValue > rightValue)
            {
                merged[position++] = left[leftIndex++];
            }
            else if (column + 1 > ptg || !(leftValue == rightValue))
            {
                merged[position++] = right[rightIndex++];
            }
            else
            {
                object[][] tied = new object[2][];
                tied[0] = left[leftIndex];
                tied[1] = right[rightIndex];
                tied = vcd(tied, column + 1);
                vce(merged, tied, position);
                position += 2;
                leftIndex++;
                rightIndex++;
                placed++;
            }
        }
        return merged;
    }

    /// <summary>
    /// Override of the base sort entry. It sorts ptf on column through the vcd dispatcher, so the
    /// type and direction come from pth and pti, and then stores the result back into ptf.
    /// </summary>
    public override void vcg(int rowStart, int rowEnd, int column)
    {
        ptf = vcd(ptf, column);
    }

    /// <summary>
    /// Sorts ptf on column as ascending int, whatever pti says, and stores the result back into
    /// ptf.
    /// </summary>
    public void vci(int rowStart, int rowEnd, int column)
    {
        ptf = vcf(ptf, column);
    }

    /// <summary>
    /// Sorts ptf on column as ascending double and stores the result back into ptf.
    /// </summary>
    public void vch(int rowStart, int rowEnd, int column)
    {
        ptf = vch(ptf, column);
    }

    /// <summary>
    /// Sorts ptf on column as ascending DateTime and stores the result back into ptf.
    /// </summary>
    public void vce(int rowStart, int rowEnd, int column)
    {
        ptf = vce(ptf, column);
    }

    /// <summary>
    /// Sorts ptf on column as ascending string by calling vcg, and stores the result back into ptf.
    /// </summary>
    public void vcf(int rowStart, int rowEnd, int column)
    {
        ptf = vcg(ptf, column);
    }

    /// <summary>
    /// Same as the override: it dispatches through vcd using the column's type and order.
    /// </summary>
    public void vcd(int rowStart, int rowEnd, int column)
    {
        ptf = vcd(ptf, column);
    }

    /// <summary>
    /// Sorts ptf on column as descending int by calling vci, and stores the result back into ptf.
    /// </summary>
    public void vcm(int rowStart, int rowEnd, int column)
    {
        ptf = vci(ptf, column);
    }

    /// <summary>
    /// Sorts ptf on column as descending double and stores the result back into ptf.
    /// </summary>
    public void vck(int rowStart, int rowEnd, int column)
    {
        ptf = vck(ptf, column);
    }

    /// <summary>
    /// Sorts ptf on column as descending DateTime and stores the result back into ptf.
    /// </summary>
    public void vcl(int rowStart, int rowEnd, int column)
    {
        ptf = vcl(ptf, column);
    }

    /// <summary>
    /// Sorts ptf on column as descending string and stores the result back into ptf.
    /// </summary>
    public void vcj(int rowStart, int rowEnd, int column)
    {
        ptf = vcj(ptf, column);
    }

    [SpecialName]
    public IXLSRange vce()
    {
        // Always throws. The exception message comes from RecordTableEnumerator.b.
        throw new NotSupportedException(RecordTableEnumerator.b("", 18));
    }

    [SpecialName]
    public void vce(IXLSRange range)
    {
        // Always throws whatever range is passed. The exception message comes from
        // RecordTableEnumerator.b.
        throw new NotSupportedException(RecordTableEnumerator.b("", 13));
    }
}
