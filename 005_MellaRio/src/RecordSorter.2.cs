/*
 * Sorts a table of rows, held as object arrays, with a recursive merge sort on one column,
 * breaking ties by later columns. SortByColumn reads the column's type from nwq and its direction
 * from nwr and passes the rows to one of eight merge methods. Each merge method splits the rows
 * with CopyRange, sorts both halves recursively and merges them. When two compared cells are equal
 * and column + 1 does not exceed nwp, that pair goes back through SortByColumn on the next column,
 * so tie-breaking recurses through the dispatcher. The Apply methods replace the shared nwo table
 * with a sorted result.
 */
using System;
using MellaRio;
using MellaRio.Core;

/// <summary>
/// Adds the sorting routines to RecordSorterBase; the sort methods read the base's nwp, nwq and nwr
/// and replace its nwo.
/// </summary>
internal class RecordSorter : RecordSorterBase
{
    /// <summary>
    /// All four arguments go straight to the base constructor; nothing is set here.
    /// </summary>
    public RecordSorter(object[][] rows, Type[] columnTypes, OrderBy[] orders, System.Drawing.Color[] colors)
        : base(rows, columnTypes, orders, colors)
    { }

    /// <summary>
    /// Chooses a merge method from the type at nwq[column - 1] and the direction at nwr[column -
    /// 1], while the merge methods compare cells at row[column]; for example, column 2 looks up
    /// nwq[1] and nwr[1] but compares row[2]. Any direction other than Ascending takes the
    /// descending branch.
    /// </summary>
    public object[][] SortByColumn(object[][] rows, int column)
    {
        if (nwq[column - 1] == typeof(int))
        {
            if (nwr[column - 1] == OrderBy.Ascending)
            {
                // Ascending integers are handled by MergeRows, which orders with <; MergeIntegers
                // below is the descending integer merge.
                return MergeRows(rows, column);
            }
            return MergeIntegers(rows, column);
        }
        if (nwq[column - 1] == typeof(double))
        {
            if (nwr[column - 1] == OrderBy.Ascending)
            {
                return MergeDoubles(rows, column);
            }
            return MergeDoublesDescending(rows, column);
        }
        if (nwq[column - 1] == typeof(string))
        {
            if (nwr[column - 1] == OrderBy.Ascending)
            {
                return MergeStrings(rows, column);
            }
            return MergeStringsDescending(rows, column);
        }
        if (nwq[column - 1] == typeof(DateTime))
        {
            if (nwr[column - 1] == OrderBy.Ascending)
            {
                return MergeDates(rows, column);
            }
            return MergeDatesDescending(rows, column);
        }
        // A column type other than int, double, string or DateTime gives zero rows, not the input,
        // so a caller that stores the result, such as ApplySortByColumn, ends up with an empty
        // table.
        return new object[0][];
    }

    /// <summary>
    /// Returns a new array of end - start slots holding the same row references as source from
    /// start up to end; the rows are shared with the source rather than duplicated. An empty range
    /// gives an empty array.
    /// </summary>
    public object[][] CopyRange(object[][] source, int start, int end)
    {
        object[][] return_value = new object[end - start][];
        int return_valuePosition = 0, index = start;

        for (; index < end; index++)
        {
            return_value[return_valuePosition] = new object[source[0].Length];
            return_value[return_valuePosition++] = source[index];
        }

        return return_value;
    }

    /// <summary>
    /// Writes source's rows into target one slot each, starting at position; target must have room
    /// for source.Length slots from there, or the indexing throws IndexOutOfRangeException.
    /// </summary>
    public void CopyInto(object[][] target, object[][] source, int position)
    {
        int x = 0;

        for (; x < source.Length; x++)
        {
            target[position++] = source[x];
        }
    }

    /// <summary>
    /// Ascending merge sort on an int column. Arrays of zero or one row are returned as they are,
    /// not copied.
    /// </summary>
    public object[][] MergeRows(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] return_value = new object[rows.Length][];
        int return_valuePosition = 0;
        // The split is at rows.Length / 2, so 5 rows become halves of 2 and 3, and each half is
        // sorted recursively before the merge.
        int middle = rows.Length / 2;
        object[][] left = CopyRange(rows, 0, middle);
        object[][] right = CopyRange(rows, middle, rows.Length);
        left = MergeRows(left, column);
        right = MergeRows(right, column);
        // i and j walk the left and right halves; placed counts the rows written so far, and the
        // loop stops when it reaches the combined length.
        int i = 0, j = 0, placed = 0;
        while (placed < left.Length + right.Length)
        {
            // Once one half is used up, the rest of the other half is copied over in its sorted
            // order.
            if (i == left.Length)
            {
                return_value[return_valuePosition++] = right[j];
                j++;
            }
            else if (j == right.Length)
            {
                return_value[return_valuePosition++] = left[i];
                i++;
            }
            else
            {
                // Cells are unboxed with a direct cast, so every cell in this column must be a
                // boxed int; a null or a value of another type throws.
                int leftValue = (int)left[i][column];
                int rightValue = (int)right[j][column];
                if (leftValue < rightValue)
                {
                    return_value[return_valuePosition++] = left[i];
                    i++;
                }
                else if (column + 1 > nwp || leftValue != rightValue)
                {
                    // Reached when the right value is smaller, or when the values are equal and no
                    // later column is left to break the tie (column + 1 > nwp); in the equal case
                    // the right-half row goes first.
                    return_value[return_valuePosition++] = right[j];
                    j++;
                }
                else
                {
                    // Equal values with a later column available: the two rows are sorted as a
                    // pair on column + 1 through SortByColumn, which may recurse again on a
                    // further tie, and both rows are written at once. For example, left 3 and
                    // right 3 at column 1 with nwp 4 sorts the pair on column 2.
                    object[][] pair = new object[2][];
                    pair[0] = left[i];
                    pair[1] = right[j];
                    pair = SortByColumn(pair, column + 1);
                    CopyInto(return_value, pair, return_valuePosition);
                    return_valuePosition += 2;
                    i++;
                    j++;
                    // Two rows were placed, so placed gets this extra increment on top of the one
                    // at the end of the loop body.
                    placed++;
                }
            }
            placed++;
        }
        // Every slot up to rows.Length is filled when placed reaches the total, because each
        // branch advances return_valuePosition by the same count it adds to placed.
        return return_value;
    }

    /// <summary>
    /// Same merge as MergeRows, but ordered by String.CompareTo, which compares by the current
    /// culture; a null left cell throws when CompareTo is called on it.
    /// </summary>
    public object[][] MergeStrings(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] return_value = new object[rows.Length][];
        int return_valuePosition = 0;
        int middle = rows.Length / 2;
        object[][] left = CopyRange(rows, 0, middle);
        object[][] right = CopyRange(rows, middle, rows.Length);
        left = MergeStrings(left, column);
        right = MergeStrings(right, column);
        int i = 0, j = 0, placed = 0;
        while (placed < left.Length + right.Length)
        {
            if (i == left.Length)
            {
                return_value[return_valuePosition++] = right[j];
                j++;
            }
            else if (j == right.Length)
            {
                return_value[return_valuePosition++] = left[i];
                i++;
            }
            else
            {
                string leftValue = (string)left[i][column];
                string rightValue = (string)right[j][column];
                if (leftValue.CompareTo(rightValue) < 0)
                {
                    return_value[return_valuePosition++] = left[i];
                    i++;
                }
                else if (column + 1 > nwp || leftValue != rightValue)
                {
                    // Equality here uses the string != operator, which compares ordinally, while
                    // the ordering above comes from the culture-aware CompareTo; strings that
                    // CompareTo ranks equal but that differ ordinally are not tie-broken and the
                    // right row is taken.
                    return_value[return_valuePosition++] = right[j];
                    j++;
                }
                else
                {
                    object[][] pair = new object[2][];
                    pair[0] = left[i];
                    pair[1] = right[j];
                    pair = SortByColumn(pair, column + 1);
                    CopyInto(return_value, pair, return_valuePosition);
                    return_valuePosition += 2;
                    i++;
                    j++;
                    placed++;
                }
            }
            placed++;
        }
        return return_value;
    }

    /// <summary>
    /// Ascending merge on a double column; the cells must be boxed doubles. A NaN cell makes &lt;
    /// false and != true, so the right row is taken without a tie-break.
    /// </summary>
    public object[][] MergeDoubles(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] return_value = new object[rows.Length][];
        int return_valuePosition = 0;
        int middle = rows.Length / 2;
        object[][] left = CopyRange(rows, 0, middle);
        object[][] right = CopyRange(rows, middle, rows.Length);
        left = MergeDoubles(left, column);
        right = MergeDoubles(right, column);
        int i = 0, j = 0, placed = 0;
        while (placed < left.Length + right.Length)
        {
            if (i == left.Length)
            {
                return_value[return_valuePosition++] = right[j];
                j++;
            }
            else if (j == right.Length)
            {
                return_value[return_valuePosition++] = left[i];
                i++;
            }
            else
            {
                double leftValue = (double)left[i][column];
                double rightValue = (double)right[j][column];
                if (leftValue < rightValue)
                {
                    return_value[return_valuePosition++] = left[i];
                    i++;
                }
                else if (column + 1 > nwp || leftValue != rightValue)
                {
                    return_value[return_valuePosition++] = right[j];
                    j++;
                }
                else
                {
                    object[][] pair = new object[2][];
                    pair[0] = left[i];
                    pair[1] = right[j];
                    pair = SortByColumn(pair, column + 1);
                    CopyInto(return_value, pair, return_valuePosition);
                    return_valuePosition += 2;
                    i++;
                    j++;
                    placed++;
                }
            }
            placed++;
        }
        return return_value;
    }

    /// <summary>
    /// Ascending merge on a DateTime column; the cells must be boxed DateTime values, and DateTime
    /// comparison looks only at Ticks, ignoring Kind.
    /// </summary>
    public object[][] MergeDates(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] return_value = new object[rows.Length][];
        int return_valuePosition = 0;
        int middle = rows.Length / 2;
        object[][] left = CopyRange(rows, 0, middle);
        object[][] right = CopyRange(rows, middle, rows.Length);
        left = MergeDates(left, column);
        right = MergeDates(right, column);
        int i = 0, j = 0, placed = 0;
        while (placed < left.Length + right.Length)
        {
            if (i == left.Length)
            {
                return_value[return_valuePosition++] = right[j];
                j++;
            }
            else if (j == right.Length)
            {
                return_value[return_valuePosition++] = left[i];
                i++;
            }
            else if (left[i] != null && right[j] != null)
            {
                DateTime leftValue = (DateTime)left[i][column];
                DateTime rightValue = (DateTime)right[j][column];
                if (leftValue < rightValue)
                {
                    return_value[return_valuePosition++] = left[i];
                    i++;
                }
                else if (column + 1 > nwp || leftValue != rightValue)
                {
                    return_value[return_valuePosition++] = right[j];
                    j++;
                }
                else
                {
                    object[][] pair = new object[2][];
                    pair[0] = left[i];
                    pair[1] = right[j];
                    pair = SortByColumn(pair, column + 1);
                    CopyInto(return_value, pair, return_valuePosition);
                    return_valuePosition += 2;
                    i++;
                    j++;
                    placed++;
                }
            }
            placed++;
        }
        return return_value;
    }

    /// <summary>
    /// Descending merge on an int column, reached from SortByColumn when the order is not
    /// Ascending: the larger value goes first by &gt;, and ties follow the same rules as MergeRows.
    /// </summary>
    public object[][] MergeIntegers(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] return_value = new object[rows.Length][];
        int return_valuePosition = 0;
        int middle = rows.Length / 2;
        object[][] left = CopyRange(rows, 0, middle);
        object[][] right = CopyRange(rows, middle, rows.Length);
        left = MergeIntegers(left, column);
        right = MergeIntegers(right, column);
        int i = 0, j = 0, placed = 0;
        while (placed < left.Length + right.Length)
        {
            if (i == left.Length)
            {
                return_value[return_valuePosition++] = right[j];
                j++;
            }
            else if (j == right.Length)
            {
                return_value[return_valuePosition++] = left[i];
                i++;
            }
            else
            {
                int leftValue = (int)left[i][column];
                int rightValue = (int)right[j][column];
                if (leftValue > rightValue)
                {
                    return_value[return_valuePosition++] = left[i];
                    i++;
                }
                else if (column + 1 > nwp || leftValue != rightValue)
                {
                    return_value[return_valuePosition++] = right[j];
                    j++;
                }
                else
                {
                    object[][] pair = new object[2][];
                    pair[0] = left[i];
                    pair[1] = right[j];
                    pair = SortByColumn(pair, column + 1);
                    CopyInto(return_value, pair, return_valuePosition);
                    return_valuePosition += 2;
                    i++;
                    j++;
                    placed++;
                }
            }
            placed++;
        }
        return return_value;
    }

    /// <summary>
    /// Descending string merge: the row whose cell CompareTo ranks greater goes first, and
    /// ordinally equal strings fall through to the next column when one remains.
    /// </summary>
    public object[][] MergeStringsDescending(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] return_value = new object[rows.Length][];
        int return_valuePosition = 0;
        int middle = rows.Length / 2;
        object[][] left = CopyRange(rows, 0, middle);
        object[][] right = CopyRange(rows, middle, rows.Length);
        left = MergeStringsDescending(left, column);
        right = MergeStringsDescending(right, column);
        int i = 0, j = 0, placed = 0;
        while (placed < left.Length + right.Length)
        {
            if (i == left.Length)
            {
                return_value[return_valuePosition++] = right[j];
                j++;
            }
            else if (j == right.Length)
            {
                return_value[return_valuePosition++] = left[i];
                i++;
            }
            else
            {
                string leftValue = (string)left[i][column];
                string rightValue = (string)right[j][column];
                if (leftValue.CompareTo(rightValue) > 0)
                {
                    return_value[return_valuePosition++] = left[i];
                    i++;
                }
                else if (column + 1 > nwp || leftValue != rightValue)
                {
                    return_value[return_valuePosition++] = right[j];
                    j++;
                }
                else
                {
                    object[][] pair = new object[2][];
                    pair[0] = left[i];
                    pair[1] = right[j];
                    pair = SortByColumn(pair, column + 1);
                    CopyInto(return_value, pair, return_valuePosition);
                    return_valuePosition += 2;
                    i++;
                    j++;
                    placed++;
                }
            }
            placed++;
        }
        return return_value;
    }

    /// <summary>
    /// Descending double merge: the larger value goes first, and the tie handling matches the
    /// ascending version.
    /// </summary>
    public object[][] MergeDoublesDescending(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] return_value = new object[rows.Length][];
        int return_valuePosition = 0;
        int middle = rows.Length / 2;
        object[][] left = CopyRange(rows, 0, middle);
        object[][] right = CopyRange(rows, middle, rows.Length);
        left = MergeDoublesDescending(left, column);
        right = MergeDoublesDescending(right, column);
        int i = 0, j = 0, placed = 0;
        while (placed < left.Length + right.Length)
        {
            if (i == left.Length)
            {
                return_value[return_valuePosition++] = right[j];
                j++;
            }
            else if (j == right.Length)
            {
                return_value[return_valuePosition++] = left[i];
                i++;
            }
            else
            {
                double leftValue = (double)left[i][column];
                double rightValue = (double)right[j][column];
                if (leftValue > rightValue)
                {
                    return_value[return_valuePosition++] = left[i];
                    i++;
                }
                else if (column + 1 > nwp || leftValue != rightValue)
                {
                    return_value[return_valuePosition++] = right[j];
                    j++;
                }
                else
                {
                    object[][] pair = new object[2][];
                    pair[0] = left[i];
                    pair[1] = right[j];
                    pair = SortByColumn(pair, column + 1);
                    CopyInto(return_value, pair, return_valuePosition);
                    return_valuePosition += 2;
                    i++;
                    j++;
                    placed++;
                }
            }
            placed++;
        }
        return return_value;
    }

    /// <summary>
    /// Descending DateTime merge: later dates go first, with the same non-null row check before the
    /// cells are compared.
    /// </summary>
    public object[][] MergeDatesDescending(object[][] rows, int column)
    {
        if (rows.Length <= 1)
        {
            return rows;
        }
        object[][] return_value = new object[rows.Length][];
        int return_valuePosition = 0;
        int middle = rows.Length / 2;
        object[][] left = CopyRange(rows, 0, middle);
        object[][] right = CopyRange(rows, middle, rows.Length);
        left = MergeDatesDescending(left, column);
        right = MergeDatesDescending(right, column);
        int i = 0, j = 0, placed = 0;
        while (placed < left.Length + right.Length)
        {
            if (i == left.Length)
            {
                return_value[return_valuePosition++] = right[j];
                j++;
            }
            else if (j == right.Length)
            {
                return_value[return_valuePosition++] = left[i];
                i++;
            }
            else if (left[i] != null && right[j] != null)
            {
                DateTime leftValue = (DateTime)left[i][column];
                DateTime rightValue = (DateTime)right[j][column];
                if (leftValue > rightValue)
                {
                    return_value[return_valuePosition++] = left[i];
                    i++;
                }
                else if (column + 1 > nwp || leftValue != rightValue)
                {
                    return_value[return_valuePosition++] = right[j];
                    j++;
                }
                else
                {
                    object[][] pair = new object[2][];
                    pair[0] = left[i];
                    pair[1] = right[j];
                    pair = SortByColumn(pair, column + 1);
                    CopyInto(return_value, pair, return_valuePosition);
                    return_valuePosition += 2;
                    i++;
                    j++;
                    placed++;
                }
            }
            placed++;
        }
        return return_value;
    }

    /// <summary>
    /// Overrides the base entry point: sorts the whole nwo table by column through SortByColumn and
    /// stores the new array back in nwo.
    /// </summary>
    public override void ApplySortByColumn(int startRow, int endRow, int column)
    {
        nwo = SortByColumn(nwo, column);
    }

    /// <summary>
    /// Each Apply method from here on replaces nwo with the array returned by one merge method,
    /// skipping the type and order lookup that SortByColumn does. The caller must pick the method
    /// that matches the column's cell type, or the casts throw InvalidCastException.
    /// </summary>
    public void ApplyMergeRows(int startRow, int endRow, int column)
    {
        nwo = MergeRows(nwo, column);
    }

    public void ApplyMergeDoubles(int startRow, int endRow, int column)
    {
        nwo = MergeDoubles(nwo, column);
    }

    public void ApplyMergeDates(int startRow, int endRow, int column)
    {
        nwo = MergeDates(nwo, column);
    }

    public void ApplyMergeStrings(int startRow, int endRow, int column)
    {
        nwo = MergeStrings(nwo, column);
    }

    /// <summary>
    /// Does the same as ApplySortByColumn: the type and direction come from the dispatch in
    /// SortByColumn.
    /// </summary>
    public void ApplyColumnSort(int startRow, int endRow, int column)
    {
        nwo = SortByColumn(nwo, column);
    }

    /// <summary>
    /// Sorts nwo descending by an int column, since MergeIntegers orders larger values first.
    /// </summary>
    public void ApplyMergeIntegers(int startRow, int endRow, int column)
    {
        nwo = MergeIntegers(nwo, column);
    }

    public void ApplyMergeDoublesDescending(int startRow, int endRow, int column)
    {
        nwo = MergeDoublesDescending(nwo, column);
    }

    public void ApplyMergeDatesDescending(int startRow, int endRow, int column)
    {
        nwo = MergeDatesDescending(nwo, column);
    }

    public void ApplyMergeStringsDescending(int startRow, int endRow, int column)
    {
        nwo = MergeStringsDescending(nwo, column);
    }

    /// <summary>
    /// Both accessors throw NotSupportedException, so this property can be neither read nor written
    /// on this class.
    /// </summary>
    public IXLSRange CurrentRecord
    {
        get { throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ۣ\uffe2\u0804\u06d0\u1caf\ucf1a篫蹵䵔쭶\u3cd7\uf759\u2069ᨣ楝胯肱ꁳ奼㑿뚺돱\uab18\uf2c6祕騛ಡ㌷宦瘦僭ʁ요䓵Ꝺ硽搿鷁ȁ㉃熅崇ф\ue700翃䥚\u5c1f큡똣헥ཧ篩被瀭景溱㕳\u06f5긷⽹\u208b똽\u0e3f", 4)); }
        set { throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)); }
    }
}
