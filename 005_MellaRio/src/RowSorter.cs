/*
 * Sorts a jagged array of rows on one column with a recursive top-down merge sort, using one
 * routine for each key type (int, double, string, DateTime) and each direction. SortRows chooses
 * the routine from the type and order stored for the column. When two rows being merged hold equal
 * keys and column + 1 does not exceed m_colIndex, just those two rows go back through SortRows on
 * the next column, so later columns break ties. The Sort* methods replace m_group with the sorted
 * result, and rows move by reference rather than by copying their cells.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Each merge routine splits its input at Length / 2, sorts both halves by calling itself, then
/// merges them into a new outer array of the same length, so every level allocates fresh outer
/// arrays.
/// </summary>
internal class RowSorter : ArraySorterBase {
        /// <summary>
        /// The constructor passes the data, column types, sort orders and colors to the base
        /// constructor and adds no state of its own.
        /// </summary>
        public RowSorter(object[][] data, Type[] types, OrderBy[] orders, Color[] colors) : base(data, types, orders, colors)
        {

        }

        /// <summary>
        /// Dispatch is keyed on the exact Type, not on assignability. The type and order for row
        /// element column are read at index column - 1, so those arrays are offset by one from the
        /// row's cell indices.
        /// </summary>
        public object[][] SortRows(object[][] rows, int column)
        {
            // The recursive tie-break calls pass column + 1, so this lookup also runs for the next
            // column. That column's own type and order then decide how the tied pair is arranged.
            Type type = aryType[column - 1];
            if (type == typeof(int))
            {
                // Any order value other than Ascending selects the descending routine.
                if (m_orderBy[column - 1] != OrderBy.Ascending)
                {
                    return MergeSortIntRowsDescending(rows, column);
                }
                return MergeSortIntRows(rows, column);
            }
            if (type == typeof(double))
            {
                if (m_orderBy[column - 1] != OrderBy.Ascending)
                {
                    return MergeSortDoubleRowsDescending(rows, column);
                }
                return MergeSortDoubleRows(rows, column);
            }
            if (type == typeof(string))
            {
                if (m_orderBy[column - 1] != OrderBy.Ascending)
                {
                    return MergeSortStringRowsDescending(rows, column);
                }
                return MergeSortStringRows(rows, column);
            }
            if (type == typeof(DateTime))
            {
                if (m_orderBy[column - 1] != OrderBy.Ascending)
                {
                    return MergeSortDateRowsDescending(rows, column);
                }
                return MergeSortDateRows(rows, column);
            }
            // A column type other than the four handled here returns an empty array instead of the
            // input. Callers that assign the result back, such as SortByColumn, are left with no
            // rows.
            return new object[0][];
        }

        /// <summary>
        /// The result holds the same row references as source for the half-open range [start, end).
        /// If start equals end, the loop body never runs, so source[0] is not read.
        /// </summary>
        public object[][] SliceRows(object[][] source, int start, int end)
        {
            object[][] result = new object[end - start][];
            int resultIndex = 0;
            for (int i = start; i < end; i++)
            {
                // Reading source[0].Length needs a non-empty source whenever the range is
                // non-empty.
                result[resultIndex] = new object[source[0].Length];
                result[resultIndex++] = source[i];
            }
            return result;
        }

        /// <summary>
        /// Row references from source are written into target starting at offset, so target needs
        /// at least offset + source.Length slots. The offset is a value parameter, so callers must
        /// advance their own write index afterwards.
        /// </summary>
        public void CopyRowsInto(object[][] target, object[][] source, int offset)
        {
            for (int i = 0; i < source.Length; i++)
            {
                target[offset++] = source[i];
            }
        }

        /// <summary>
        /// Trace for int keys 3, 1, 2: middle = 1 gives halves [3] and [1, 2], and the right half
        /// sorts to [1, 2]. The merge takes 1 (3 &gt; 1), then 2 (3 &gt; 2), then 3 once the right
        /// half is used up, giving [1, 2, 3].
        /// </summary>
        public object[][] MergeSortIntRows(object[][] rows, int column)
        {
            // Inputs of zero or one row are returned as the same array rather than a copy, which
            // also ends the recursion.
            if (rows.Length <= 1)
            {
                return rows;
            }
            object[][] result = new object[rows.Length][];
            // For odd lengths the right half gets the extra row, for example 5 rows split into 2
            // and 3.
            int middle = rows.Length / 2;
            int resultIndex = 0;
            object[][] array1 = SliceRows(rows, 0, middle);
            object[][] array2 = SliceRows(rows, middle, rows.Length);
            array1 = MergeSortIntRows(array1, column);
            array2 = MergeSortIntRows(array2, column);
            int i = 0, j = 0;
            // count counts rows placed in result. The loop ends after Length1 + Length2
            // placements, and the tie branch adds an extra increment because it places two rows at
            // once.
            for (int count = 0; count < array1.Length + array2.Length; count++)
            {
                // Once one half is used up, each remaining pass copies the next row from the other
                // half. These two checks must come before the key reads, or the reads would index
                // past the end of a half.
                if (i == array1.Length)
                {
                    result[resultIndex++] = array2[j];
                    j++;
                    continue;
                }
                if (j == array2.Length)
                {
                    result[resultIndex++] = array1[i];
                    i++;
                    continue;
                }
                // The cast unboxes the cell, so it must hold a boxed int. A null cell or a boxed
                // value of another type throws.
                int value1 = (int)array1[i][column];
                int value2 = (int)array2[j][column];
                // Strictly smaller keys take the left row. Otherwise the right row goes first,
                // either when no further column is available (column + 1 > m_colIndex) or when the
                // keys differ. Equal keys with a further column available fall through to the
                // tie-break.
                if (value1 < value2)
                {
                    result[resultIndex++] = array1[i];
                    i++;
                }
                else if (column + 1 > m_colIndex || value1 != value2)
                {
                    result[resultIndex++] = array2[j];
                    j++;
                }
                else
                {
                    // Trace of a tie: both halves show key 5 at column 1 and m_colIndex is 3.
                    // Since 2 ≤ 3, both rows are put into a two-row array, sorted on column 2 and
                    // written back in that order.
                    object[][] sortArray = new object[2][];
                    sortArray[0] = array1[i];
                    sortArray[1] = array2[j];
                    // Only the two rows at the heads of the halves are compared on the next
                    // column. Other rows with the same key are ordered by later passes of this
                    // loop.
                    sortArray = SortRows(sortArray, column + 1);
                    CopyRowsInto(result, sortArray, resultIndex);
                    // Both slots are now filled, so the write index moves by two, each half's
                    // cursor moves by one, and count gets an extra step to match.
                    resultIndex += 2;
                    i++;
                    j++;
                    count++;
                }
            }
            return result;
        }

        /// <summary>
        /// This is the same merge as the int version, but it compares with String.CompareTo. That
        /// comparison uses the current culture, while the equality test in the tie condition is
        /// ordinal.
        /// </summary>
        public object[][] MergeSortStringRows(object[][] rows, int column)
        {
            if (rows.Length <= 1)
            {
                return rows;
            }
            object[][] result = new object[rows.Length][];
            int resultIndex = 0;
            int middle = rows.Length / 2;
            object[][] array1 = SliceRows(rows, 0, middle);
            object[][] array2 = SliceRows(rows, middle, rows.Length);
            array1 = MergeSortStringRows(array1, column);
            array2 = MergeSortStringRows(array2, column);
            int i = 0, j = 0;
            for (int count = 0; count < array1.Length + array2.Length; count++)
            {
                if (i == array1.Length)
                {
                    result[resultIndex++] = array2[j];
                    j++;
                    continue;
                }
                if (j == array2.Length)
                {
                    result[resultIndex++] = array1[i];
                    i++;
                    continue;
                }
                // The casts accept null, but the CompareTo call on value1 then needs a non-null
                // left key.
                string value1 = (string)array1[i][column];
                string value2 = (string)array2[j][column];
                // A negative CompareTo result, meaning the left string sorts first, takes the left
                // row. Otherwise the same right-row or tie-break choice applies.
                if (value1.CompareTo(value2) < 0)
                {
                    result[resultIndex++] = array1[i];
                    i++;
                }
                else if (column + 1 > m_colIndex || value1 != value2)
                {
                    result[resultIndex++] = array2[j];
                    j++;
                }
                else
                {
                    object[][] sortArray = new object[2][];
                    sortArray[0] = array1[i];
                    sortArray[1] = array2[j];
                    sortArray = SortRows(sortArray, column + 1);
                    CopyRowsInto(result, sortArray, resultIndex);
                    resultIndex += 2;
                    i++;
                    j++;
                    count++;
                }
            }
            return result;
        }

        /// <summary>
        /// This is the same merge as the int version, with keys unboxed as double and compared with
        /// &lt; and !=.
        /// </summary>
        public object[][] MergeSortDoubleRows(object[][] rows, int column)
        {
            if (rows.Length <= 1)
            {
                return rows;
            }
            object[][] result = new object[rows.Length][];
            int resultIndex = 0;
            int middle = rows.Length / 2;
            object[][] array1 = SliceRows(rows, 0, middle);
            object[][] array2 = SliceRows(rows, middle, rows.Length);
            array1 = MergeSortDoubleRows(array1, column);
            array2 = MergeSortDoubleRows(array2, column);
            int i = 0, j = 0;
            for (int count = 0; count < array1.Length + array2.Length; count++)
            {
                if (i == array1.Length)
                {
                    result[resultIndex++] = array2[j];
                    j++;
                    continue;
                }
                if (j == array2.Length)
                {
                    result[resultIndex++] = array1[i];
                    i++;
                    continue;
                }
                // Each cell must hold a boxed double. A boxed int in the column throws when
                // unboxed here.
                double value1 = (double)array1[i][column];
                double value2 = (double)array2[j][column];
                if (value1 < value2)
                {
                    result[resultIndex++] = array1[i];
                    i++;
                }
                else if (column + 1 > m_colIndex || value1 != value2)
                {
                    result[resultIndex++] = array2[j];
                    j++;
                }
                else
                {
                    object[][] sortArray = new object[2][];
                    sortArray[0] = array1[i];
                    sortArray[1] = array2[j];
                    sortArray = SortRows(sortArray, column + 1);
                    CopyRowsInto(result, sortArray, resultIndex);
                    resultIndex += 2;
                    i++;
                    j++;
                    count++;
                }
            }
            return result;
        }

        /// <summary>
        /// This is the same merge as the int version with DateTime keys. It adds a check for null
        /// rows before the keys are read.
        /// </summary>
        public object[][] MergeSortDateRows(object[][] rows, int column)
        {
            if (rows.Length <= 1)
            {
                return rows;
            }
            object[][] result = new object[rows.Length][];
            int middle = rows.Length / 2;
            int resultIndex = 0;
            object[][] array1 = SliceRows(rows, 0, middle);
            object[][] array2 = SliceRows(rows, middle, rows.Length);
            array1 = MergeSortDateRows(array1, column);
            array2 = MergeSortDateRows(array2, column);
            int i = 0, j = 0;
            for (int count = 0; count < array1.Length + array2.Length; count++)
            {
                if (i == array1.Length)
                {
                    result[resultIndex++] = array2[j];
                    j++;
                    continue;
                }
                if (j == array2.Length)
                {
                    result[resultIndex++] = array1[i];
                    i++;
                    continue;
                }
                // If the current row on either side is null, the pass ends without placing a row
                // or moving i or j. The loop's count still advances.
                if (array1[i] == null || array2[j] == null)
                {
                    continue;
                }
                // DateTime comparison looks only at the tick value, so two values with the same
                // ticks but different Kind count as equal and go to the tie-break.
                DateTime value1 = (DateTime)array1[i][column];
                DateTime value2 = (DateTime)array2[j][column];
                if (value1 < value2)
                {
                    result[resultIndex++] = array1[i];
                    i++;
                }
                else if (column + 1 > m_colIndex || value1 != value2)
                {
                    result[resultIndex++] = array2[j];
                    j++;
                }
                else
                {
                    object[][] sortArray = new object[2][];
                    sortArray[0] = array1[i];
                    sortArray[1] = array2[j];
                    sortArray = SortRows(sortArray, column + 1);
                    CopyRowsInto(result, sortArray, resultIndex);
                    resultIndex += 2;
                    i++;
                    j++;
                    count++;
                }
            }
            return result;
        }

        /// <summary>
        /// This mirrors MergeSortIntRows with the key test reversed. The larger key goes first, so
        /// the halves are merged from largest to smallest.
        /// </summary>
        public object[][] MergeSortIntRowsDescending(object[][] rows, int column)
        {
            if (rows.Length <= 1)
            {
                return rows;
            }
            object[][] result = new object[rows.Length][];
            int middle = rows.Length / 2;
            int resultIndex = 0;
            object[][] array1 = SliceRows(rows, 0, middle);
            object[][] array2 = SliceRows(rows, middle, rows.Length);
            array1 = MergeSortIntRowsDescending(array1, column);
            array2 = MergeSortIntRowsDescending(array2, column);
            int i = 0, j = 0;
            for (int count = 0; count < array1.Length + array2.Length; count++)
            {
                if (i == array1.Length)
                {
                    result[resultIndex++] = array2[j];
                    j++;
                    continue;
                }
                if (j == array2.Length)
                {
                    result[resultIndex++] = array1[i];
                    i++;
                    continue;
                }
                int value1 = (int)array1[i][column];
                int value2 = (int)array2[j][column];
                // Strictly larger keys take the left row. On equal keys with no further column,
                // the right row goes first, as in the ascending merge.
                if (value1 > value2)
                {
                    result[resultIndex++] = array1[i];
                    i++;
                }
                else if (column + 1 > m_colIndex || value1 != value2)
                {
                    result[resultIndex++] = array2[j];
                    j++;
                }
                else
                {
                    object[][] sortArray = new object[2][];
                    sortArray[0] = array1[i];
                    sortArray[1] = array2[j];
                    sortArray = SortRows(sortArray, column + 1);
                    CopyRowsInto(result, sortArray, resultIndex);
                    resultIndex += 2;
                    i++;
                    j++;
                    count++;
                }
            }
            return result;
        }

        /// <summary>
        /// This is the descending string merge. It shares the culture-sensitive CompareTo and the
        /// ordinal equality test of the ascending version.
        /// </summary>
        public object[][] MergeSortStringRowsDescending(object[][] rows, int column)
        {
            if (rows.Length <= 1)
            {
                return rows;
            }
            object[][] result = new object[rows.Length][];
            int middle = rows.Length / 2;
            int resultIndex = 0;
            object[][] array1 = SliceRows(rows, 0, middle);
            object[][] array2 = SliceRows(rows, middle, rows.Length);
            array1 = MergeSortStringRowsDescending(array1, column);
            array2 = MergeSortStringRowsDescending(array2, column);
            int i = 0, j = 0;
            for (int count = 0; count < array1.Length + array2.Length; count++)
            {
                if (i == array1.Length)
                {
                    result[resultIndex++] = array2[j];
                    j++;
                    continue;
                }
                if (j == array2.Length)
                {
                    result[resultIndex++] = array1[i];
                    i++;
                    continue;
                }
                string value1 = (string)array1[i][column];
                string value2 = (string)array2[j][column];
                // A positive CompareTo result, meaning the left string sorts later, places the
                // left row first, which produces a descending order.
                if (value1.CompareTo(value2) > 0)
                {
                    result[resultIndex++] = array1[i];
                    i++;
                }
                else if (column + 1 > m_colIndex || value1 != value2)
                {
                    result[resultIndex++] = array2[j];
                    j++;
                }
                else
                {
                    object[][] sortArray = new object[2][];
                    sortArray[0] = array1[i];
                    sortArray[1] = array2[j];
                    sortArray = SortRows(sortArray, column + 1);
                    CopyRowsInto(result, sortArray, resultIndex);
                    resultIndex += 2;
                    i++;
                    j++;
                    count++;
                }
            }
            return result;
        }

        /// <summary>
        /// This is the descending double merge, with keys unboxed as double and the larger value
        /// placed first.
        /// </summary>
        public object[][] MergeSortDoubleRowsDescending(object[][] rows, int column)
        {
            if (rows.Length <= 1)
            {
                return rows;
            }
            object[][] result = new object[rows.Length][];
            int middle = rows.Length / 2;
            int resultIndex = 0;
            object[][] array1 = SliceRows(rows, 0, middle);
            object[][] array2 = SliceRows(rows, middle, rows.Length);
            array1 = MergeSortDoubleRowsDescending(array1, column);
            array2 = MergeSortDoubleRowsDescending(array2, column);
            int i = 0, j = 0;
            for (int count = 0; count < array1.Length + array2.Length; count++)
            {
                if (i == array1.Length)
                {
                    result[resultIndex++] = array2[j];
                    j++;
                    continue;
                }
                if (j == array2.Length)
                {
                    result[resultIndex++] = array1[i];
                    i++;
                    continue;
                }
                double value1 = (double)array1[i][column];
                double value2 = (double)array2[j][column];
                // The tied pair goes to SortRows on the next column, whose own stored order
                // decides that pair's direction. That order can differ from this column's.
                if (value1 > value2)
                {
                    result[resultIndex++] = array1[i];
                    i++;
                }
                else if (column + 1 > m_colIndex || value1 != value2)
                {
                    result[resultIndex++] = array2[j];
                    j++;
                }
                else
                {
                    object[][] sortArray = new object[2][];
                    sortArray[0] = array1[i];
                    sortArray[1] = array2[j];
                    sortArray = SortRows(sortArray, column + 1);
                    CopyRowsInto(result, sortArray, resultIndex);
                    resultIndex += 2;
                    i++;
                    j++;
                    count++;
                }
            }
            return result;
        }

        /// <summary>
        /// This is the descending DateTime merge. It keeps the same null-row check as the ascending
        /// date version.
        /// </summary>
        public object[][] MergeSortDateRowsDescending(object[][] rows, int column)
        {
            if (rows.Length <= 1)
            {
                return rows;
            }
            object[][] result = new object[rows.Length][];
            int middle = rows.Length / 2;
            int resultIndex = 0;
            object[][] array1 = SliceRows(rows, 0, middle);
            object[][] array2 = SliceRows(rows, middle, rows.Length);
            array1 = MergeSortDateRowsDescending(array1, column);
            array2 = MergeSortDateRowsDescending(array2, column);
            int i = 0, j = 0;
            for (int count = 0; count < array1.Length + array2.Length; count++)
            {
                if (i == array1.Length)
                {
                    result[resultIndex++] = array2[j];
                    j++;
                    continue;
                }
                if (j == array2.Length)
                {
                    result[resultIndex++] = array1[i];
                    i++;
                    continue;
                }
                // A null row on either side ends the pass without placing a row or moving a
                // cursor.
                if (array1[i] == null || array2[j] == null)
                {
                    continue;
                }
                DateTime value1 = (DateTime)array1[i][column];
                DateTime value2 = (DateTime)array2[j][column];
                // A later DateTime counts as larger, so the newest rows come first.
                if (value1 > value2)
                {
                    result[resultIndex++] = array1[i];
                    i++;
                }
                else if (column + 1 > m_colIndex || value1 != value2)
                {
                    result[resultIndex++] = array2[j];
                    j++;
                }
                else
                {
                    object[][] sortArray = new object[2][];
                    sortArray[0] = array1[i];
                    sortArray[1] = array2[j];
                    sortArray = SortRows(sortArray, column + 1);
                    CopyRowsInto(result, sortArray, resultIndex);
                    resultIndex += 2;
                    i++;
                    j++;
                    count++;
                }
            }
            return result;
        }

        /// <summary>
        /// Only column is used; index and group are ignored. The rows in m_group are replaced by
        /// SortRows' result, including the empty array returned for an unhandled column type.
        /// </summary>
        public override void SortByColumn(int index, int group, int column)
        {
            m_group = SortRows(m_group, column);
        }

        /// <summary>
        /// This skips the type and order lookup and always runs the ascending int merge on column.
        /// m_group must therefore hold boxed ints there.
        /// </summary>
        public void SortIntColumn(int index, int group, int column)
        {
            m_group = MergeSortIntRows(m_group, column);
        }

        /// <summary>
        /// This always runs the ascending double merge on m_group. Ties on later columns still go
        /// through SortRows.
        /// </summary>
        public void SortDoubleColumn(int index, int group, int column)
        {
            m_group = MergeSortDoubleRows(m_group, column);
        }

        /// <summary>
        /// This always runs the ascending DateTime merge on m_group.
        /// </summary>
        public void SortDateColumn(int index, int group, int column)
        {
            m_group = MergeSortDateRows(m_group, column);
        }

        /// <summary>
        /// This always runs the ascending string merge on m_group.
        /// </summary>
        public void SortStringColumn(int index, int group, int column)
        {
            m_group = MergeSortStringRows(m_group, column);
        }

        /// <summary>
        /// Despite the name, this goes through SortRows, so the stored type and order pick the
        /// routine exactly as in SortByColumn.
        /// </summary>
        public void SortIntKeys(int index, int group, int column)
        {
            m_group = SortRows(m_group, column);
        }

        /// <summary>
        /// This always runs the descending int merge on m_group. The index and group parameters are
        /// unused.
        /// </summary>
        public void SortIntKeysDescending(int index, int group, int column)
        {
            m_group = MergeSortIntRowsDescending(m_group, column);
        }

        /// <summary>
        /// This always runs the descending double merge on m_group.
        /// </summary>
        public void SortDoubleKeysDescending(int index, int group, int column)
        {
            m_group = MergeSortDoubleRowsDescending(m_group, column);
        }

        /// <summary>
        /// This always runs the descending DateTime merge on m_group.
        /// </summary>
        public void SortDateKeysDescending(int index, int group, int column)
        {
            m_group = MergeSortDateRowsDescending(m_group, column);
        }

        /// <summary>
        /// This always runs the descending string merge on m_group.
        /// </summary>
        public void SortStringKeysDescending(int index, int group, int column)
        {
            m_group = MergeSortStringRowsDescending(m_group, column);
        }

        /// <summary>
        /// Both accessors throw NotSupportedException, so the property can be neither read nor
        /// assigned on this sorter.
        /// </summary>
        public IXLSRange Range
        {
            get
            {
                // The exception message comes from RecordTableEnumerator.b, with a different
                // second argument in each accessor.
                throw new NotSupportedException(RecordTableEnumerator.b("", 2));
            }
            set
            {
                throw new NotSupportedException(RecordTableEnumerator.b("", 5));
            }
        }
    }
