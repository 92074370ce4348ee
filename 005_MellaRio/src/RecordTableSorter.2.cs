/*
 * Sorts jagged arrays of rows by one column, using a recursive top-down merge sort whose
 * comparison depends on the column's declared type and sort direction. SortRows looks up the type
 * in pik and the direction in pil, both at index column - 1, and hands the rows to one of eight
 * merge routines. Each routine splits the rows in half with CopyRange, sorts both halves
 * recursively and merges them. When two keys tie and column + 1 does not exceed pij, the tied pair
 * is sorted again by SortRows on the next column, so later columns break ties. The Apply methods
 * replace the inherited pii rows with the sorted result.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Every routine moves row references rather than cell values, so the sorted arrays share their row
/// objects with the input.
/// </summary>
internal class RecordTableSorter : SortableRecordTable {
    /// <summary>
    /// All four arrays go to the base constructor as they are; this class adds no state of its own.
    /// </summary>
    public RecordTableSorter(object[][] rows, Type[] types, OrderBy[] orders, System.Drawing.Color[] colors) : base(rows, types, orders, colors) {
    }

    /// <summary>
    /// Column is 1-based for pik and pil, but the merge routines read each row at index column
    /// itself. For example, column 2 reads pik[1] and pil[1] and compares row[2]. Any OrderBy value
    /// other than Ascending takes the descending branch.
    /// </summary>
    public object[][] SortRows(object[][] rows, int column) {
        if (pik[column - 1] == typeof(int)) {
            if (pil[column - 1] == OrderBy.Ascending)
                return MergeIntRows(rows, column);
            return MergeDescendingIntRows(rows, column);
        }
        if (pik[column - 1] == typeof(double)) {
            if (pil[column - 1] == OrderBy.Ascending)
                return MergeDoubleRows(rows, column);
            return MergeDescendingDoubleRows(rows, column);
        }
        if (pik[column - 1] == typeof(string)) {
            if (pil[column - 1] == OrderBy.Ascending)
                return MergeStringRows(rows, column);
            return MergeStringRowsDescending(rows, column);
        }
        if (pik[column - 1] == typeof(DateTime)) {
            if (pil[column - 1] == OrderBy.Ascending)
                return MergeDateTimeRows(rows, column);
            return MergeDescendingDateTimeRows(rows, column);
        }
        // A column type other than int, double, string or DateTime gives back an empty array, so
        // the caller's rows are replaced by nothing.
        return new object[0][];
    }

    /// <summary>
    /// Returns end - start slots that refer to rows[start] through rows[end - 1]; for example,
    /// start 2 and end 5 give three rows.
    /// </summary>
    public object[][] CopyRange(object[][] rows, int start, int end) {
        object[][] result;
        result = new object[end - start][];
        int index = 0;
        for (int row = start; row < end; row++) {
            result[index] = new object[rows[0].Length];
            result[index++] = rows[row];
        }
        return result;
    }

    /// <summary>
    /// The caller must leave room for source.Length slots from position on. Position is passed by
    /// value, so this advances only its local copy.
    /// </summary>
    public void CopyRowsInto(object[][] target, object[][] source, int position) {
        for (int index = 0; index < source.Length; index++)
            target[position++] = source[index];
    }

    /// <summary>
    /// Ascending merge sort on an int column. A one-row array is returned as the same instance.
    /// </summary>
    public object[][] MergeIntRows(object[][] rows, int column) {
        if (rows.Length == 1)
            return rows;
        object[][] merged = new object[rows.Length][];
        int pos = 0;
        // Integer division puts the extra row on the right: five rows split into a left half of 2
        // and a right half of 3.
        int mid = rows.Length / 2;
        object[][] left = CopyRange(rows, 0, mid);
        object[][] right = CopyRange(rows, mid, rows.Length);
        left = MergeIntRows(left, column);
        right = MergeIntRows(right, column);
        int i = 0;
        int j = 0;
        while (i < left.Length && j < right.Length) {
            int leftKey = (int)left[i][column];
            int rightKey = (int)right[j][column];
            // A strictly smaller left key is taken first; equal keys fall through to the tie
            // checks below.
            if (leftKey < rightKey) {
                merged[pos++] = left[i];
                i++;
                continue;
            }

            // Reached when the left key is greater or equal. The right row goes next when there is
            // no further column to break ties (column + 1 > pij) or when the right key is smaller.
            // With no tie-break column, a tie therefore puts the right row ahead of the left one.
            if (column + 1 > pij || leftKey != rightKey) {
                merged[pos++] = right[j];
                j++;
                continue;
            }

            // Keys are equal and a next column exists. The two rows are ordered by SortRows on
            // column + 1 and written together. For example, at column 1 with pij 3, two rows both
            // keyed 4 are ordered by column 2 and placed at pos and pos + 1.
            object[][] pair = new object[2][];
            pair[0] = left[i];
            pair[1] = right[j];
            pair = SortRows(pair, column + 1);
            CopyRowsInto(merged, pair, pos);
            // CopyRowsInto cannot move the caller's pos, so it is advanced here past the two rows
            // just written.
            pos += 2;
            i++;
            j++;
        }
        // The while loop ends when one half is used up, so at most one of these two loops copies
        // anything.
        for (; i < left.Length; i++)
            merged[pos++] = left[i];
        for (; j < right.Length; j++)
            merged[pos++] = right[j];
        return merged;
    }

    /// <summary>
    /// Ascending merge sort on a string column. String.CompareTo orders by the current culture,
    /// while the != test below compares ordinally. A null left key would throw at CompareTo.
    /// </summary>
    public object[][] MergeStringRows(object[][] rows, int column) {
        if (rows.Length == 1)
            return rows;
        object[][] merged = new object[rows.Length][];
        int pos = 0;
        int mid = rows.Length / 2;
        object[][] left = CopyRange(rows, 0, mid);
        object[][] right = CopyRange(rows, mid, rows.Length);
        left = MergeStringRows(left, column);
        right = MergeStringRows(right, column);
        int i = 0; int j = 0;
        while (i < left.Length && j < right.Length) {
            string leftKey = (string)left[i][column];
            string rightKey = (string)right[j][column];
            if (leftKey.CompareTo(rightKey) < 0) {
                merged[pos++] = left[i];
                i++;
                continue;
            }

            // Strings that the culture treats as equal but that differ ordinally count as unequal
            // here, so the right row goes first without a tie-break.
            if (column + 1 > pij || leftKey != rightKey) {
                merged[pos++] = right[j];
                j++;
                continue;
            }
            object[][] pair = new object[2][];
            pair[0] = left[i];
            pair[1] = right[j];
            pair = SortRows(pair, column + 1);
            CopyRowsInto(merged, pair, pos);
            pos += 2;
            i++;
            j++;
        }
        for (; i < left.Length; i++)
            merged[pos++] = left[i];
        for (; j < right.Length; j++)
            merged[pos++] = right[j];
        return merged;
    }

    /// <summary>
    /// Ascending merge sort on a double column. A NaN key makes the &lt; test false and != true, so
    /// the right row is placed.
    /// </summary>
    public object[][] MergeDoubleRows(object[][] rows, int column) {
        if (rows.Length == 1)
            return rows;
        object[][] merged = new object[rows.Length][];
        int pos = 0;
        int mid = rows.Length / 2;
        object[][] left = CopyRange(rows, 0, mid);
        object[][] right = CopyRange(rows, mid, rows.Length);
        left = MergeDoubleRows(left, column);
        right = MergeDoubleRows(right, column);
        int i = 0, j = 0;
        while (i < left.Length && j < right.Length) {
            double leftKey = (double)left[i][column];
            double rightKey = (double)right[j][column];
            if (leftKey < rightKey) {
                merged[pos++] = left[i];
                i++;
                continue;
            }

            if (column + 1 > pij || leftKey != rightKey) {
                merged[pos++] = right[j];
                j++;
                continue;
            }

            object[][] pair;
            pair = new object[2][];
            pair[0] = left[i];
            pair[1] = right[j];
            pair = SortRows(pair, column + 1);
            CopyRowsInto(merged, pair, pos);
            pos += 2;
            i++;
            j++;
        }
        for (; i < left.Length; i++)
            merged[pos++] = left[i];
        for (; j < right.Length; j++)
            merged[pos++] = right[j];
        return merged;
    }

    /// <summary>
    /// Ascending merge sort on a DateTime column. A single counted loop replaces the while loop and
    /// the tail loops: the first two branches drain whichever half is used up.
    /// </summary>
    public object[][] MergeDateTimeRows(object[][] rows, int column) {
        if (rows.Length == 1)
            return rows;
        object[][] merged = new object[rows.Length][];
        int pos = 0;
        int mid = rows.Length / 2;
        object[][] left = CopyRange(rows, 0, mid);
        object[][] right = CopyRange(rows, mid, rows.Length);
        left = MergeDateTimeRows(left, column);
        right = MergeDateTimeRows(right, column);
        int i = 0;
        int j = 0;
        // The loop runs once per output row, and left.Length + right.Length equals rows.Length.
        for (int step = 0; step < left.Length + right.Length; step++) {
            if (i == left.Length) {
                merged[pos++] = right[j];
                j++;
                continue;
            }

            if (j == right.Length) {
                merged[pos++] = left[i];
                i++;
                continue;
            }

            if (left[i] == null || right[j] == null)
                continue;
            DateTime leftKey = (DateTime)left[i][column];
            DateTime rightKey = (DateTime)right[j][column];
            if (leftKey < rightKey) {
                merged[pos++] = left[i];
                i++;
                continue;
            }

            if (column + 1 > pij || leftKey != rightKey) {
                merged[pos++] = right[j];
                j++;
                continue;
            }

            object[][] pair = new object[2][];
            pair[0] = left[i];
            pair[1] = right[j];
            pair = SortRows(pair, column + 1);
            CopyRowsInto(merged, pair, pos);
            pos += 2;
            i++;
            j++;
            // The tie path wrote two rows, so the step count moves once more here and again in the
            // loop header.
            step++;
        }
        return merged;
    }

    /// <summary>
    /// Descending merge sort on an int column: the greater left key goes first, and equal keys
    /// follow the same tie rules as the ascending version.
    /// </summary>
    public object[][] MergeDescendingIntRows(object[][] rows, int column) {
        if (rows.Length == 1)
            return rows;
        object[][] merged = new object[rows.Length][];
        int pos = 0;
        int mid = rows.Length / 2;
        object[][] left = CopyRange(rows, 0, mid);
        object[][] right = CopyRange(rows, mid, rows.Length);
        left = MergeDescendingIntRows(left, column);
        right = MergeDescendingIntRows(right, column);
        int i = 0;
        int j = 0;
        while (i < left.Length && j < right.Length) {
            int leftKey = (int)left[i][column];
            int rightKey = (int)right[j][column];
            if (leftKey > rightKey) {
                merged[pos++] = left[i];
                i++;
                continue;
            }

            if (column + 1 > pij || leftKey != rightKey) {
                merged[pos++] = right[j];
                j++;
                continue;
            }

            object[][] pair = new object[2][];
            pair[0] = left[i];
            pair[1] = right[j];
            pair = SortRows(pair, column + 1);
            CopyRowsInto(merged, pair, pos);
            pos += 2;
            i++;
            j++;
        }
        for (; i < left.Length; i++)
            merged[pos++] = left[i];
        for (; j < right.Length; j++)
            merged[pos++] = right[j];
        return merged;
    }

    /// <summary>
    /// Descending string merge: a left key that CompareTo ranks after the right key is placed
    /// first.
    /// </summary>
    public object[][] MergeStringRowsDescending(object[][] rows, int column) {
        if (rows.Length == 1)
            return rows;
        object[][] merged = new object[rows.Length][];
        int pos = 0;
        int mid = rows.Length / 2;
        object[][] left = CopyRange(rows, 0, mid);
        object[][] right = CopyRange(rows, mid, rows.Length);
        left = MergeStringRowsDescending(left, column);
        right = MergeStringRowsDescending(right, column);
        int i = 0;
        int j = 0;
        while (i < left.Length && j < right.Length) {
            string leftKey = (string)left[i][column];
            string rightKey = (string)right[j][column];
            if (leftKey.CompareTo(rightKey) > 0) {
                merged[pos++] = left[i];
                i++;
                continue;
            }

            if (column + 1 > pij || leftKey != rightKey) {
                merged[pos++] = right[j];
                j++;
                continue;
            }

            object[][] pair = new object[2][];
            pair[0] = left[i];
            pair[1] = right[j];
            pair = SortRows(pair, column + 1);
            CopyRowsInto(merged, pair, pos);
            pos += 2;
            i++;
            j++;
        }
        for (; i < left.Length; i++)
            merged[pos++] = left[i];
        for (; j < right.Length; j++)
            merged[pos++] = right[j];
        return merged;
    }

    /// <summary>
    /// Descending double merge; NaN keys fall to the right-row branch, as in the ascending version.
    /// </summary>
    public object[][] MergeDescendingDoubleRows(object[][] rows, int column) {
        if (rows.Length == 1)
            return rows;
        object[][] merged = new object[rows.Length][];
        int pos = 0;
        int mid = rows.Length / 2;
        object[][] left = CopyRange(rows, 0, mid);
        object[][] right = CopyRange(rows, mid, rows.Length);
        left = MergeDescendingDoubleRows(left, column);
        right = MergeDescendingDoubleRows(right, column);
        int i = 0;
        int j = 0;
        while (i < left.Length && j < right.Length) {
            double leftKey = (double)left[i][column];
            double rightKey = (double)right[j][column];
            if (leftKey > rightKey) {
                merged[pos++] = left[i];
                i++;
                continue;
            }

            if (column + 1 > pij || leftKey != rightKey) {
                merged[pos++] = right[j];
                j++;
                continue;
            }

            object[][] pair = new object[2][];
            pair[0] = left[i];
            pair[1] = right[j];
            pair = SortRows(pair, column + 1);
            CopyRowsInto(merged, pair, pos);
            pos += 2;
            i++;
            j++;
        }
        for (; i < left.Length; i++)
            merged[pos++] = left[i];
        for (; j < right.Length; j++)
            merged[pos++] = right[j];
        return merged;
    }

    /// <summary>
    /// Descending DateTime merge with the same counted loop and drain branches as
    /// MergeDateTimeRows.
    /// </summary>
    public object[][] MergeDescendingDateTimeRows(object[][] rows, int column) {
        if (rows.Length == 1)
            return rows;
        object[][] merged = new object[rows.Length][];
        int pos = 0;
        int mid = rows.Length / 2;
        object[][] left = CopyRange(rows, 0, mid);
        object[][] right = CopyRange(rows, mid, rows.Length);
        left = MergeDescendingDateTimeRows(left, column);
        right = MergeDescendingDateTimeRows(right, column);
        int i = 0;
        int j = 0;
        for (int step = 0; step < left.Length + right.Length; step++) {
            if (i == left.Length) {
                merged[pos++] = right[j];
                j++;
                continue;
            }

            if (j == right.Length) {
                merged[pos++] = left[i];
                i++;
                continue;
            }

            if (left[i] == null || right[j] == null)
                continue;
            DateTime leftKey = (DateTime)left[i][column];
            DateTime rightKey = (DateTime)right[j][column];
            if (leftKey > rightKey) {
                merged[pos++] = left[i];
                i++;
                continue;
            }

            if (column + 1 > pij || leftKey != rightKey) {
                merged[pos++] = right[j];
                j++;
                continue;
            }

            object[][] pair = new object[2][];
            pair[0] = left[i];
            pair[1] = right[j];
            pair = SortRows(pair, column + 1);
            CopyRowsInto(merged, pair, pos);
            pos += 2;
            i++;
            j++;
            step++;
        }
        return merged;
    }

    /// <summary>
    /// Sorts all of pii through the type and direction lookup and stores the returned array back
    /// into pii.
    /// </summary>
    public override void ApplyRowSort(int first, int last, int column) {
        pii = SortRows(pii, column);
    }

    /// <summary>
    /// Each of these Apply methods skips the lookup and calls one routine directly. The caller must
    /// choose the one that matches the column's value type, or the unboxing casts throw
    /// InvalidCastException.
    /// </summary>
    public void ApplyIntMerge(int first, int last, int column) {
        pii = MergeIntRows(pii, column);
    }

    public void ApplyDoubleMerge(int first, int last, int column) {
        pii = MergeDoubleRows(pii, column);
    }

    public void ApplyDateTimeMerge(int first, int last, int column) {
        pii = MergeDateTimeRows(pii, column);
    }

    public void ApplyStringMerge(int first, int last, int column) {
        pii = MergeStringRows(pii, column);
    }

    /// <summary>
    /// Does the same work as ApplyRowSort, through SortRows.
    /// </summary>
    public void ApplyRowMerge(int first, int last, int column) {
        pii = SortRows(pii, column);
    }

    public void ApplyDescendingIntMerge(int first, int last, int column) {
        pii = MergeDescendingIntRows(pii, column);
    }

    public void ApplyDescendingDoubleMerge(int first, int last, int column) {
        pii = MergeDescendingDoubleRows(pii, column);
    }

    public void ApplyDescendingDateTimeMerge(int first, int last, int column) {
        pii = MergeDescendingDateTimeRows(pii, column);
    }

    public void ApplyDescendingStringMerge(int first, int last, int column) {
        pii = MergeStringRowsDescending(pii, column);
    }

    /// <summary>
    /// Both accessors throw NotSupportedException, with the message text built by
    /// RecordTableEnumerator.b.
    /// </summary>
    public IXLSRange Range {
        get {
            throw new NotSupportedException(RecordTableEnumerator.b("", 19));
        }
        set {
            throw new NotSupportedException(RecordTableEnumerator.b("", 12));
        }
    }
}
