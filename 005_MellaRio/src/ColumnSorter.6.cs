/*
 * Sorts a table, held as an array of row arrays, by one column and breaks ties with the columns
 * after it. SortRows reads the column's type and direction from the inherited per-column arrays
 * and picks one of eight recursive merge sorts: two each for int, double, string and DateTime.
 * Each merge sort halves its input with SliceRows, sorts both halves and merges them into a new
 * array. On equal keys it hands the two rows back to SortRows with the next column and writes the
 * result with CopyRows. The Apply methods and SortRowsByColumn run one of these sorts over the
 * inherited rows field and store the result back in it.
 */
using System;
using System.Drawing;

using MellaRio;
using MellaRio.Core;


/// <summary>
/// Rows are moved only as whole references, so each row's cells stay together and no method here
/// writes into a row array itself.
/// </summary>
internal class ColumnSorter : ColumnSorterBase
{

    /// <summary>
    /// Hands the table data, the per-column types, the directions and the colors to the base class
    /// unchanged; this class adds no state of its own.
    /// </summary>
    internal ColumnSorter(
       object[][] data,
       Type[] types,
       OrderBy[] ordering,
       Color[] bkColors)
        : base(data, types, ordering, bkColors)
    {
    }


    /// <summary>
    /// Returns the rows of array ordered by column col, or an empty array when that column's type
    /// is not one of the four handled here. Cells are read at index col, while the type and
    /// direction come from entry col - 1, so cell col of every row must match dataTypes[col - 1].
    /// For example, col = 2 reads cell 2 and dataTypes[1]. The merge sorts also call this method as
    /// their tie-breaker, with a two-row array and col + 1.
    /// </summary>
    public object[][] SortRows(object[][] array, int col)
    {
        object[][] newArray = null;

        Type colType = dataTypes[col - 1];
        // Any value other than Ascending counts as descending.
        bool isReversed = (ordering[col - 1] != OrderBy.Ascending);

        // The switch matches on the type's full name, because Type.ToString gives names such as
        // System.Int32; a nullable or any other type falls through to default.
        switch (Convert.ToString(colType))
        {
            case "System.String":
                {
                    if (!isReversed)
                    {
                        newArray = SortByStringAsc(array, col);
                    }
                    else
                    {
                        newArray = SortByStringDesc(array, col);
                    }
                    break;
                }
            case "System.Int32":
                {
                    // For Int32, ascending order uses SortByIntDesc, which puts smaller values
                    // first, and descending order uses SortByInt, which puts larger values first.
                    if (!isReversed)
                    {
                        newArray = SortByIntDesc(array, col);
                    }
                    else
                    {
                        newArray = SortByInt(array, col);
                    }
                    break;
                }
            case "System.Double":
                {
                    if (!isReversed)
                    {
                        newArray = SortByDouble(array, col);
                    }
                    else
                    {
                        newArray = SortByDoubleDesc(array, col);
                    }
                    break;
                }
            case "System.DateTime":
                {
                    if (!isReversed)
                    {
                        newArray = SortByDate(array, col);
                    }
                    else
                    {
                        newArray = SortByDateDesc(array, col);
                    }
                    break;
                }
            default:
                {
                    // An unhandled type yields an empty array, not the input, so a caller that
                    // stores the result ends up with no rows. Inside a tie-break, this empty
                    // result means the pair is not written.
                    return new object[0][];
                }
        }

        return newArray;
    }

    /// <summary>
    /// Returns a new array holding references to rows start through end - 1 of list; the rows are
    /// shared, not copied. The caller must keep 0 &lt;= start &lt;= end &lt;= list.Length. Example:
    /// with 5 rows, start 2 and end 5 give a 3-element array holding rows 2, 3 and 4.
    /// </summary>
    public object[][] SliceRows(object[][] list, int start, int end)
    {
        object[][] newList = new object[end - start][];
        int newListCount = 0;

        for (int index = start; index < end; index++)
        {
            newList[newListCount] = new object[list[0].Length];
            newList[newListCount++] = list[index];
        }

        return newList;
    }

    /// <summary>
    /// Writes each source row into target, starting at position, so target needs position +
    /// source.Length slots. Position is a value parameter, so the caller's counter does not move;
    /// callers must add source.Length themselves.
    /// </summary>
    public void CopyRows(object[][] target, object[][] source, int position)
    {
        for (int index = 0; index < source.Length; index++)
        {
            target[position++] = source[index];
        }
    }

    /// <summary>
    /// Sorted from smallest to largest
    /// </summary>
    public object[][] SortByIntDesc(object[][] list, int col)
    {
        // If array has at most one row then return array
        if (list.Length <= 1)
            return list;

        // Merge sort on the int cells at index col, smallest first. Every compared cell must hold
        // a boxed int, or the cast throws InvalidCastException, and a null row throws when it is
        // indexed. The result has list.Length slots, filled in order through newListCount.
        object[][] newList = new object[list.Length][];

        // Split lists in 1/2
        int middle = list.Length / 2;
        // newListCount is the next free slot in newList, while processed counts the rows written
        // and bounds the loop.
        int newListCount = 0;
        // The halves are new arrays, so the recursion never writes into list. For 5 rows, middle =
        // 2, which splits the list into rows 0-1 and rows 2-4.
        object[][] left = SliceRows(list, 0, middle);
        object[][] right = SliceRows(list, middle, list.Length);
        left = SortByIntDesc(left, col);
        right = SortByIntDesc(right, col);

        int leftCount = 0;
        int rightCount = 0;
        int processed = 0;

        // Each pass writes one row, or two in the tie branch, which is why that branch bumps
        // processed an extra time.
        while (processed < left.Length + right.Length)
        {
            // Once one half is used up, the rest of the other half is copied in its sorted order.
            if (leftCount == left.Length)
            {
                newList[newListCount++] = right[rightCount];
                rightCount++;
            }
            else if (rightCount == right.Length)
            {
                newList[newListCount++] = left[leftCount];
                leftCount++;
            }
            else
            {
                int leftValue = (int)left[leftCount][col];
                int rightValue = (int)right[rightCount][col];

                // The left row goes first only when it is strictly smaller. Otherwise the right
                // row is taken, when the values differ or when col + 1 > columnCount leaves no
                // column to break the tie. Example: halves [1, 4] and [2, 4] give 1 (left), then 2
                // (right, since 4 > 2), then the 4-4 tie.
                if (leftValue < rightValue)
                {
                    newList[newListCount++] = left[leftCount];
                    leftCount++;
                }
                else if (col + 1 > columnCount || leftValue != rightValue)
                {
                    newList[newListCount++] = right[rightCount];
                    rightCount++;
                }
                else
                {
                    // Equal values: order the pair by the next column
                    object[][] pair = new object[2][];
                    // The pair is sorted by column col + 1, using that column's own type and
                    // direction, and further ties recurse to col + 2 and on. Both rows are then
                    // written together. If SortRows returns an empty array for an unhandled type,
                    // nothing is written, but both counters still move, which leaves two null
                    // slots.
                    pair[0] = left[leftCount];
                    pair[1] = right[rightCount];
                    pair = SortRows(pair, col + 1);
                    CopyRows(newList, pair, newListCount);
                    newListCount += 2;
                    leftCount++;
                    rightCount++;
                    // Together with the increment below, this counts both rows written in this
                    // pass.
                    processed++;
                }
            }
            processed++;
        }

        return newList;
    }

    /// <summary>
    /// Sorted from largest to smallest
    /// </summary>
    public object[][] SortByInt(object[][] list, int col)
    {
        // If array has at most one row then return array
        if (list.Length <= 1)
            return list;

        // Same merge as SortByIntDesc, but the left row goes first only when its value is strictly
        // larger, so larger values come first. SortRows uses this sort for descending Int32
        // columns, and ApplyBoolSort uses it too.
        object[][] newList = new object[list.Length][];

        // Split lists in 1/2
        int middle = list.Length / 2;
        int newListCount = 0;
        object[][] left = SliceRows(list, 0, middle);
        object[][] right = SliceRows(list, middle, list.Length);
        left = SortByInt(left, col);
        right = SortByInt(right, col);

        int leftCount = 0;
        int rightCount = 0;
        int processed = 0;

        while (processed < left.Length + right.Length)
        {
            if (leftCount == left.Length)
            {
                newList[newListCount++] = right[rightCount];
                rightCount++;
            }
            else if (rightCount == right.Length)
            {
                newList[newListCount++] = left[leftCount];
                leftCount++;
            }
            else
            {
                int leftValue = (int)left[leftCount][col];
                int rightValue = (int)right[rightCount][col];

                // Example: halves [9, 3] and [5, 3] write 9, then 5, then reach the 3-3 tie, which
                // goes to the next column when there is one and otherwise writes the right row
                // first.
                if (leftValue > rightValue)
                {
                    newList[newListCount++] = left[leftCount];
                    leftCount++;
                }
                else if (col + 1 > columnCount || leftValue != rightValue)
                {
                    newList[newListCount++] = right[rightCount];
                    rightCount++;
                }
                else
                {
                    // Equal values: order the pair by the next column
                    object[][] pair = new object[2][];
                    pair[0] = left[leftCount];
                    pair[1] = right[rightCount];
                    // The tie-break direction comes from the next column's own ordering entry, not
                    // from this method's larger-first order.
                    pair = SortRows(pair, col + 1);
                    CopyRows(newList, pair, newListCount);
                    newListCount += 2;
                    leftCount++;
                    rightCount++;
                    processed++;
                }
            }
            processed++;
        }

        return newList;
    }

    /// <summary>
    /// Sorted from smallest to largest
    /// </summary>
    public object[][] SortByStringAsc(object[][] list, int col)
    {
        // If array has at most one row then return array
        if (list.Length <= 1)
            return list;

        // Merge on string cells in the order of String.CompareTo, which uses the current culture.
        // A null left value throws NullReferenceException on that call.
        object[][] newList = new object[list.Length][];

        // Split lists in 1/2
        int middle = list.Length / 2;
        int newListCount = 0;
        object[][] left = SliceRows(list, 0, middle);
        object[][] right = SliceRows(list, middle, list.Length);
        left = SortByStringAsc(left, col);
        right = SortByStringAsc(right, col);

        int leftCount = 0;
        int rightCount = 0;
        int processed = 0;

        while (processed < left.Length + right.Length)
        {
            if (leftCount == left.Length)
            {
                newList[newListCount++] = right[rightCount];
                rightCount++;
            }
            else if (rightCount == right.Length)
            {
                newList[newListCount++] = left[leftCount];
                leftCount++;
            }
            else
            {
                string leftValue = (string)left[leftCount][col];
                string rightValue = (string)right[rightCount][col];

                // The tie test below uses ordinal inequality, not CompareTo. So two strings that
                // CompareTo ranks equal but that differ character by character simply take the
                // right row first, with no next-column tie-break.
                if (leftValue.CompareTo(rightValue) < 0)
                {
                    newList[newListCount++] = left[leftCount];
                    leftCount++;
                }
                else if (col + 1 > columnCount || leftValue != rightValue)
                {
                    newList[newListCount++] = right[rightCount];
                    rightCount++;
                }
                else
                {
                    // Equal values: order the pair by the next column
                    object[][] pair = new object[2][];
                    pair[0] = left[leftCount];
                    pair[1] = right[rightCount];
                    // Only ordinally identical strings reach this tie-break.
                    pair = SortRows(pair, col + 1);
                    CopyRows(newList, pair, newListCount);
                    newListCount += 2;
                    leftCount++;
                    rightCount++;
                    processed++;
                }
            }
            processed++;
        }

        return newList;
    }

    /// <summary>
    /// Sorted from largest to smallest
    /// </summary>
    public object[][] SortByStringDesc(object[][] list, int col)
    {
        // If array has at most one row then return array
        if (list.Length <= 1)
            return list;

        // Mirror of SortByStringAsc: the left row goes first when CompareTo is positive, so
        // strings that sort later in the current culture come first.
        object[][] newList = new object[list.Length][];

        // Split lists in 1/2
        int middle = list.Length / 2;
        int newListCount = 0;
        object[][] left = SliceRows(list, 0, middle);
        object[][] right = SliceRows(list, middle, list.Length);
        left = SortByStringDesc(left, col);
        right = SortByStringDesc(right, col);

        int leftCount = 0;
        int rightCount = 0;
        int processed = 0;

        while (processed < left.Length + right.Length)
        {
            if (leftCount == left.Length)
            {
                newList[newListCount++] = right[rightCount];
                rightCount++;
            }
            else if (rightCount == right.Length)
            {
                newList[newListCount++] = left[leftCount];
                leftCount++;
            }
            else
            {
                string leftValue = (string)left[leftCount][col];
                string rightValue = (string)right[rightCount][col];

                // Example: with left "pear" and right "apple", "pear".CompareTo("apple") is
                // positive, so pear is written first.
                if (leftValue.CompareTo(rightValue) > 0)
                {
                    newList[newListCount++] = left[leftCount];
                    leftCount++;
                }
                else if (col + 1 > columnCount || leftValue != rightValue)
                {
                    newList[newListCount++] = right[rightCount];
                    rightCount++;
                }
                else
                {
                    // Equal values: order the pair by the next column
                    object[][] pair = new object[2][];
                    pair[0] = left[leftCount];
                    pair[1] = right[rightCount];
                    pair = SortRows(pair, col + 1);
                    CopyRows(newList, pair, newListCount);
                    newListCount += 2;
                    leftCount++;
                    rightCount++;
                    processed++;
                }
            }
            processed++;
        }

        return newList;
    }

    /// <summary>
    /// Sorted from smallest to largest
    /// </summary>
    public object[][] SortByDouble(object[][] list, int col)
    {
        // If array has at most one row then return array
        if (list.Length <= 1)
            return list;

        // Merge on double cells, smallest first. Each cell must hold a boxed double exactly;
        // unboxing a boxed int or float as double throws InvalidCastException.
        object[][] newList = new object[list.Length][];

        // Split lists in 1/2
        int middle = list.Length / 2;
        int newListCount = 0;
        object[][] left = SliceRows(list, 0, middle);
        object[][] right = SliceRows(list, middle, list.Length);
        left = SortByDouble(left, col);
        right = SortByDouble(right, col);

        int leftCount = 0;
        int rightCount = 0;
        int processed = 0;

        while (processed < left.Length + right.Length)
        {
            if (leftCount == left.Length)
            {
                newList[newListCount++] = right[rightCount];
                rightCount++;
            }
            else if (rightCount == right.Length)
            {
                newList[newListCount++] = left[leftCount];
                leftCount++;
            }
            else
            {
                double leftValue = (double)left[leftCount][col];
                double rightValue = (double)right[rightCount][col];

                // A NaN fails every < test and is != to everything, including itself. So a NaN on
                // either side makes the right row go first with no tie-break, and where NaN rows
                // end up depends on the merge order.
                if (leftValue < rightValue)
                {
                    newList[newListCount++] = left[leftCount];
                    leftCount++;
                }
                else if (col + 1 > columnCount || leftValue != rightValue)
                {
                    newList[newListCount++] = right[rightCount];
                    rightCount++;
                }
                else
                {
                    // Equal values: order the pair by the next column
                    object[][] pair = new object[2][];
                    pair[0] = left[leftCount];
                    pair[1] = right[rightCount];
                    pair = SortRows(pair, col + 1);
                    CopyRows(newList, pair, newListCount);
                    newListCount += 2;
                    leftCount++;
                    rightCount++;
                    processed++;
                }
            }
            processed++;
        }

        return newList;
    }

    /// <summary>
    /// Sorted from largest to smallest
    /// </summary>
    public object[][] SortByDoubleDesc(object[][] list, int col)
    {
        // If array has at most one row then return array
        if (list.Length <= 1)
            return list;

        // Mirror of SortByDouble, with the left row first only when it is strictly larger.
        // SortRows uses this sort for descending Double columns.
        object[][] newList = new object[list.Length][];

        // Split lists in 1/2
        int middle = list.Length / 2;
        int newListCount = 0;
        object[][] left = SliceRows(list, 0, middle);
        object[][] right = SliceRows(list, middle, list.Length);
        left = SortByDoubleDesc(left, col);
        right = SortByDoubleDesc(right, col);

        int leftCount = 0;
        int rightCount = 0;
        int processed = 0;

        while (processed < left.Length + right.Length)
        {
            if (leftCount == left.Length)
            {
                newList[newListCount++] = right[rightCount];
                rightCount++;
            }
            else if (rightCount == right.Length)
            {
                newList[newListCount++] = left[leftCount];
                leftCount++;
            }
            else
            {
                double leftValue = (double)left[leftCount][col];
                double rightValue = (double)right[rightCount][col];

                // Example: with left 3.0 and right 2.5, 3.0 > 2.5 writes the left row first; with
                // 2.5 against 2.5, the pair goes to the next column when there is one.
                if (leftValue > rightValue)
                {
                    newList[newListCount++] = left[leftCount];
                    leftCount++;
                }
                else if (col + 1 > columnCount || leftValue != rightValue)
                {
                    newList[newListCount++] = right[rightCount];
                    rightCount++;
                }
                else
                {
                    // Equal values: order the pair by the next column
                    object[][] pair = new object[2][];
                    pair[0] = left[leftCount];
                    pair[1] = right[rightCount];
                    pair = SortRows(pair, col + 1);
                    CopyRows(newList, pair, newListCount);
                    newListCount += 2;
                    leftCount++;
                    rightCount++;
                    processed++;
                }
            }
            processed++;
        }

        return newList;
    }

    /// <summary>
    /// Sorted from earliest to latest; a missing row is skipped without being taken
    /// </summary>
    public object[][] SortByDate(object[][] list, int col)
    {
        // If array has at most one row then return array
        if (list.Length <= 1)
            return list;

        // Merge on DateTime cells, earliest first, using the DateTime operators, which compare
        // ticks only and ignore Kind. The null test guards whole rows only; a null cell throws
        // NullReferenceException when it is unboxed.
        object[][] newList = new object[list.Length][];

        // Split lists in 1/2
        int middle = list.Length / 2;
        int newListCount = 0;
        object[][] left = SliceRows(list, 0, middle);
        object[][] right = SliceRows(list, middle, list.Length);
        left = SortByDate(left, col);
        right = SortByDate(right, col);

        int leftCount = 0;
        int rightCount = 0;
        int processed = 0;

        while (processed < left.Length + right.Length)
        {
            if (leftCount == left.Length)
            {
                newList[newListCount++] = right[rightCount];
                rightCount++;
            }
            else if (rightCount == right.Length)
            {
                newList[newListCount++] = left[leftCount];
                leftCount++;
            }
            else if (left[leftCount] != null && right[rightCount] != null)
            {
                DateTime leftValue = (DateTime)left[leftCount][col];
                DateTime rightValue = (DateTime)right[rightCount][col];

                // Equal ticks make a tie, which is passed to the next column as in the other
                // sorts.
                if (leftValue < rightValue)
                {
                    newList[newListCount++] = left[leftCount];
                    leftCount++;
                }
                else if (col + 1 > columnCount || leftValue != rightValue)
                {
                    newList[newListCount++] = right[rightCount];
                    rightCount++;
                }
                else
                {
                    // Equal values: order the pair by the next column
                    object[][] pair = new object[2][];
                    pair[0] = left[leftCount];
                    pair[1] = right[rightCount];
                    pair = SortRows(pair, col + 1);
                    CopyRows(newList, pair, newListCount);
                    newListCount += 2;
                    leftCount++;
                    rightCount++;
                    processed++;
                }
            }
            // When either current row is null, nothing is written and neither counter moves, yet
            // processed still rises. Since the counters stay put, every later pass takes that same
            // path, so the loop ends with the rest of newList null and the remaining rows of both
            // halves left out. A null row still passes through the first two branches once the
            // other half is used up.
            processed++;
        }

        return newList;
    }

    /// <summary>
    /// Sorted from latest to earliest; a missing row is skipped without being taken
    /// </summary>
    public object[][] SortByDateDesc(object[][] list, int col)
    {
        // If array has at most one row then return array
        if (list.Length <= 1)
            return list;

        // Mirror of SortByDate, latest first, with the same handling of null rows.
        object[][] newList = new object[list.Length][];

        // Split lists in 1/2
        int middle = list.Length / 2;
        int newListCount = 0;
        object[][] left = SliceRows(list, 0, middle);
        object[][] right = SliceRows(list, middle, list.Length);
        left = SortByDateDesc(left, col);
        right = SortByDateDesc(right, col);

        int leftCount = 0;
        int rightCount = 0;
        int processed = 0;

        while (processed < left.Length + right.Length)
        {
            if (leftCount == left.Length)
            {
                newList[newListCount++] = right[rightCount];
                rightCount++;
            }
            else if (rightCount == right.Length)
            {
                newList[newListCount++] = left[leftCount];
                leftCount++;
            }
            else if (left[leftCount] != null && right[rightCount] != null)
            {
                DateTime leftValue = (DateTime)left[leftCount][col];
                DateTime rightValue = (DateTime)right[rightCount][col];

                // A later value on the left is written first; a later value on the right is taken
                // through the branch below.
                if (leftValue > rightValue)
                {
                    newList[newListCount++] = left[leftCount];
                    leftCount++;
                }
                else if (col + 1 > columnCount || leftValue != rightValue)
                {
                    newList[newListCount++] = right[rightCount];
                    rightCount++;
                }
                else
                {
                    // Equal values: order the pair by the next column
                    object[][] pair = new object[2][];
                    pair[0] = left[leftCount];
                    pair[1] = right[rightCount];
                    pair = SortRows(pair, col + 1);
                    CopyRows(newList, pair, newListCount);
                    newListCount += 2;
                    leftCount++;
                    rightCount++;
                    processed++;
                }
            }
            // Processed rises here even when the null-row case wrote nothing, which is what ends
            // the loop early.
            processed++;
        }

        return newList;
    }

    public override void SortRowsByColumn(int startRow, int endRow, int lineNo)
    {
        // Sorts the whole rows field by column lineNo, in the direction set for that column, and
        // replaces rows with the result. startRow and endRow are not used, and an unhandled column
        // type leaves rows empty.
        rows = SortRows(rows, lineNo);
    }

    public void ApplyIntSort(int startRow, int endRow, int lineNo)
    {
        // Sorts all rows by int, smallest first, ignoring the column's ordering entry and both
        // range arguments.
        rows = SortByIntDesc(rows, lineNo);
    }

    public void ApplyDoubleSort(int startRow, int endRow, int lineNo)
    {
        // Sorts all rows by double, smallest first, whatever the column's ordering entry says.
        rows = SortByDouble(rows, lineNo);
    }

    public void ApplyDateSort(int startRow, int endRow, int lineNo)
    {
        // Sorts all rows by date, earliest first; null rows are handled as in SortByDate.
        rows = SortByDate(rows, lineNo);
    }

    public void ApplyStringSort(int startRow, int endRow, int lineNo)
    {
        // Sorts all rows by string, ascending, using the culture-aware comparison of
        // SortByStringAsc.
        rows = SortByStringAsc(rows, lineNo);
    }

    public void ApplyObjectSort(int startRow, int endRow, int lineNo)
    {
        // Same as SortRowsByColumn: SortRows picks the merge sort from the column's type and
        // direction.
        rows = SortRows(rows, lineNo);
    }

    public void ApplyBoolSort(int startRow, int endRow, int lineNo)
    {
        // Runs the larger-first int merge sort over all rows.
        rows = SortByInt(rows, lineNo);
    }

    public void ApplyDoubleDescSort(int startRow, int endRow, int lineNo)
    {
        // Sorts all rows by double, largest first.
        rows = SortByDoubleDesc(rows, lineNo);
    }

    public void ApplyDateDescSort(int startRow, int endRow, int lineNo)
    {
        // Sorts all rows by date, latest first, with the null-row handling of SortByDateDesc.
        rows = SortByDateDesc(rows, lineNo);
    }

    public void ApplyStringDescSort(int startRow, int endRow, int lineNo)
    {
        // Sorts all rows by string, with later-sorting strings first.
        rows = SortByStringDesc(rows, lineNo);
    }

    /// <summary>
    /// Neither accessor stores or returns a range: both throw NotSupportedException with a message
    /// from the library's resources.
    /// </summary>
    public IXLSRange CurrentRange
    {
        get
        {
            throw new NotSupportedException(MellaRio.Core.Properties.Resources.EnumeratorError);
        }
        set
        {
            throw new NotSupportedException(MellaRio.Core.Properties.Resources.EnumeratorError);
        }
    }
}
