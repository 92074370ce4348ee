/*
 * Sorts a jagged array of rows on one column with a top-down merge sort, using a separate
 * ascending and descending merge routine for each of four cell types: int, double, string and
 * DateTime. SortByColumn picks the routine from the column's type in nwe and its order flag in
 * nwf. Each routine splits the rows in half, sorts each half recursively and then merges the
 * halves. When two rows tie and column + 1 does not exceed nwd, SortByColumn sorts that pair again
 * on the next column. The public Sort* methods sort the row array held in nwc and store the
 * returned array back into nwc. Getting or setting a range throws NotSupportedException.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System;

/// <summary>
/// Keeps the rows, column types and order settings in the SortableRows base, which the constructor
/// fills. This class adds only the sorting logic on top of the base state.
/// </summary>
internal class RowSorter : SortableRows
{
    public RowSorter(object[][] rows, Type[] columnTypes, OrderBy[] orders, System.Drawing.Color[] colors)
      : base(rows, columnTypes, orders, colors)
    {
    }

    /// <summary>
    /// Returns a new sorted array and leaves the input array's order unchanged, except when a merge
    /// routine gets one row or fewer and returns its input as is. A column whose type is none of
    /// the four handled types gives an empty array.
    /// </summary>
    public object[][] SortByColumn(object[][] rows, int column)
    {
      // The type and order lookups use column - 1, while the merge routines read cell index
      // column. So the type for cell [column] is stored at nwe[column - 1]. For example, column 3
      // checks nwe[2] and then compares rows[i][3].
      if (this.nwe[column - 1] == typeof (int))
      {
        // A nonzero order value selects the descending routine, and zero selects the ascending
        // one.
        if ((int) this.nwf[column - 1] != 0)
          return this.MergeIntsDescending(rows, column);
        return this.MergeInts(rows, column);
      }
      if (this.nwe[column - 1] == typeof (double))
      {
        if ((int) this.nwf[column - 1] != 0)
          return this.MergeDoublesDescending(rows, column);
        return this.MergeDoubles(rows, column);
      }
      if (this.nwe[column - 1] == typeof (string))
      {
        if ((int) this.nwf[column - 1] != 0)
          return this.MergeStringsDescending(rows, column);
        return this.MergeStrings(rows, column);
      }
      if (this.nwe[column - 1] == typeof (DateTime))
      {
        if ((int) this.nwf[column - 1] != 0)
          return this.MergeDatesDescending(rows, column);
        return this.MergeDates(rows, column);
      }
      return new object[0][];
    }

    /// <summary>
    /// Builds a new array of end - start elements holding the same row references as
    /// rows[start..end). For example, start 2 and end 5 on a five-row input gives rows 2, 3 and 4.
    /// rows[0] is read, so rows must not be empty.
    /// </summary>
    public object[][] SliceRows(object[][] rows, int start, int end)
    {
      object[][] objArray = new object[end - start][];
      int index1 = 0;
      for (int index2 = start; index2 < end; ++index2)
      {
        objArray[index1] = new object[rows[0].Length];
        objArray[index1++] = rows[index2];
      }
      return objArray;
    }

    /// <summary>
    /// Writes source into target starting at targetIndex, one element per row. target must have
    /// room for source.Length elements from that index, or an IndexOutOfRangeException is thrown.
    /// </summary>
    public void CopyRows(object[][] target, object[][] source, int targetIndex)
    {
      for (int index = 0; index < source.Length; ++index)
        target[targetIndex++] = source[index];
    }

    /// <summary>
    /// Ascending merge sort on an int column. Every cell in that column must be a boxed int,
    /// because the unboxing cast throws InvalidCastException on any other type and
    /// NullReferenceException on null.
    /// </summary>
    public object[][] MergeInts(object[][] rows, int column)
    {
      if (rows.Length <= 1)
        return rows;
      object[][] result = new object[rows.Length][];
      // Integer division puts the extra row in the right half. For example, five rows split into 2
      // left and 3 right.
      int middle = rows.Length / 2;
      int index = 0;
      object[][] left = this.SliceRows(rows, 0, middle);
      object[][] right = this.SliceRows(rows, middle, rows.Length);
      left = this.MergeInts(left, column);
      right = this.MergeInts(right, column);
      int leftIndex = 0;
      int rightIndex = 0;
      // count tracks how many rows have been placed. Once either half runs out, the remaining rows
      // of the other half are copied across in order. Trace with left [1,3] and right [2,3]: 1 is
      // taken from the left, then 2 from the right, and the tied 3s go through the pair path,
      // which places both rows and ends the loop.
      for (int count = 0; count < left.Length + right.Length; ++count)
      {
        if (leftIndex == left.Length)
        {
          result[index++] = right[rightIndex++];
        }
        else if (rightIndex == right.Length)
        {
          result[index++] = left[leftIndex++];
        }
        else
        {
          int leftValue = (int) left[leftIndex][column];
          int rightValue = (int) right[rightIndex][column];
          if (leftValue < rightValue)
          {
            result[index++] = left[leftIndex++];
          }
          else if (column + 1 > this.nwd || leftValue != rightValue)
          {
            // This branch takes the right-half row when it is smaller. It also takes it on a tie
            // when there is no next column to break the tie (column + 1 > nwd).
            result[index++] = right[rightIndex++];
          }
          else
          {
            // On a tie with a next column available, the two rows are ordered by the next column
            // and written as a pair. The pair routine recomputes the next column's type and order.
            object[][] pair = new object[2][];
            pair[0] = left[leftIndex];
            pair[1] = right[rightIndex];
            pair = this.SortByColumn(pair, column + 1);
            this.CopyRows(result, pair, index);
            index += 2;
            ++leftIndex;
            ++rightIndex;
            // The pair places two rows, so count advances by one extra step here, and the loop
            // adds the second step.
            ++count;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Ascending merge sort on a string column. A null cell in the left row throws
    /// NullReferenceException when CompareTo is called on it.
    /// </summary>
    public object[][] MergeStrings(object[][] rows, int column)
    {
      if (rows.Length <= 1)
        return rows;
      object[][] result = new object[rows.Length][];
      int index = 0;
      int middle = rows.Length / 2;
      object[][] left = this.SliceRows(rows, 0, middle);
      object[][] right = this.SliceRows(rows, middle, rows.Length);
      left = this.MergeStrings(left, column);
      right = this.MergeStrings(right, column);
      int leftIndex = 0;
      int rightIndex = 0;
      for (int count = 0; count < left.Length + right.Length; ++count)
      {
        if (leftIndex == left.Length)
        {
          result[index++] = right[rightIndex++];
        }
        else if (rightIndex == right.Length)
        {
          result[index++] = left[leftIndex++];
        }
        else
        {
          string leftValue = (string) left[leftIndex][column];
          string rightValue = (string) right[rightIndex][column];
          // String.CompareTo uses culture-sensitive comparison, while the equality test below uses
          // ordinal ==. The tie-break runs only for strings that are equal ordinally.
          if (leftValue.CompareTo(rightValue) < 0)
          {
            result[index++] = left[leftIndex++];
          }
          else if (column + 1 > this.nwd || leftValue != rightValue)
          {
            result[index++] = right[rightIndex++];
          }
          else
          {
            object[][] pair = new object[2][];
            pair[0] = left[leftIndex];
            pair[1] = right[rightIndex];
            pair = this.SortByColumn(pair, column + 1);
            this.CopyRows(result, pair, index);
            index += 2;
            ++leftIndex;
            ++rightIndex;
            ++count;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Ascending merge sort on a double column, where every cell in the column must be a boxed
    /// double.
    /// </summary>
    public object[][] MergeDoubles(object[][] rows, int column)
    {
      if (rows.Length <= 1)
        return rows;
      object[][] result = new object[rows.Length][];
      int index = 0;
      int middle = rows.Length / 2;
      object[][] left = this.SliceRows(rows, 0, middle);
      object[][] right = this.SliceRows(rows, middle, rows.Length);
      left = this.MergeDoubles(left, column);
      right = this.MergeDoubles(right, column);
      int leftIndex = 0;
      int rightIndex = 0;
      for (int count = 0; count < left.Length + right.Length; ++count)
      {
        if (leftIndex == left.Length)
        {
          result[index++] = right[rightIndex++];
        }
        else if (rightIndex == right.Length)
        {
          result[index++] = left[leftIndex++];
        }
        else
        {
          double leftValue = (double) left[leftIndex][column];
          double rightValue = (double) right[rightIndex][column];
          // A NaN on either side fails the < test and compares unequal, so the right-half row is
          // taken in that case.
          if (leftValue < rightValue)
          {
            result[index++] = left[leftIndex++];
          }
          else if (column + 1 > this.nwd || leftValue != rightValue)
          {
            result[index++] = right[rightIndex++];
          }
          else
          {
            object[][] pair = new object[2][];
            pair[0] = left[leftIndex];
            pair[1] = right[rightIndex];
            pair = this.SortByColumn(pair, column + 1);
            this.CopyRows(result, pair, index);
            index += 2;
            ++leftIndex;
            ++rightIndex;
            ++count;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Ascending merge sort on a DateTime column. It has the same structure as the int version,
    /// plus a check that both current rows are non-null before comparing.
    /// </summary>
    public object[][] MergeDates(object[][] rows, int column)
    {
      if (rows.Length <= 1)
        return rows;
      object[][] result = new object[rows.Length][];
      int middle = rows.Length / 2;
      int index = 0;
      object[][] left = this.SliceRows(rows, 0, middle);
      object[][] right = this.SliceRows(rows, middle, rows.Length);
      left = this.MergeDates(left, column);
      right = this.MergeDates(right, column);
      int leftIndex = 0;
      int rightIndex = 0;
      for (int count = 0; count < left.Length + right.Length; ++count)
      {
        if (leftIndex == left.Length)
        {
          result[index++] = right[rightIndex++];
        }
        else if (rightIndex == right.Length)
        {
          result[index++] = left[leftIndex++];
        }
        else if (left[leftIndex] != null && right[rightIndex] != null)
        {
          // This comparison runs only when both current rows are non-null references, and their
          // cells must be boxed DateTime values.
          DateTime leftValue = (DateTime) left[leftIndex][column];
          DateTime rightValue = (DateTime) right[rightIndex][column];
          if (leftValue < rightValue)
          {
            result[index++] = left[leftIndex++];
          }
          else if (column + 1 > this.nwd || leftValue != rightValue)
          {
            result[index++] = right[rightIndex++];
          }
          else
          {
            object[][] pair = new object[2][];
            pair[0] = left[leftIndex];
            pair[1] = right[rightIndex];
            pair = this.SortByColumn(pair, column + 1);
            this.CopyRows(result, pair, index);
            index += 2;
            ++leftIndex;
            ++rightIndex;
            ++count;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Descending merge sort on an int column. It reverses only the primary comparison (&gt;),
    /// while tie-breaking on the next column still follows that column's own order flag.
    /// </summary>
    public object[][] MergeIntsDescending(object[][] rows, int column)
    {
      if (rows.Length <= 1)
        return rows;
      object[][] result = new object[rows.Length][];
      int middle = rows.Length / 2;
      int index = 0;
      object[][] left = this.SliceRows(rows, 0, middle);
      object[][] right = this.SliceRows(rows, middle, rows.Length);
      left = this.MergeIntsDescending(left, column);
      right = this.MergeIntsDescending(right, column);
      int leftIndex = 0;
      int rightIndex = 0;
      for (int count = 0; count < left.Length + right.Length; ++count)
      {
        if (leftIndex == left.Length)
        {
          result[index++] = right[rightIndex++];
        }
        else if (rightIndex == right.Length)
        {
          result[index++] = left[leftIndex++];
        }
        else
        {
          int leftValue = (int) left[leftIndex][column];
          int rightValue = (int) right[rightIndex][column];
          // A larger left value goes first. For example, with left [5,2] and right [4,1], the
          // output is 5, 4, 2, 1.
          if (leftValue > rightValue)
          {
            result[index++] = left[leftIndex++];
          }
          else if (column + 1 > this.nwd || leftValue != rightValue)
          {
            result[index++] = right[rightIndex++];
          }
          else
          {
            object[][] pair = new object[2][];
            pair[0] = left[leftIndex];
            pair[1] = right[rightIndex];
            pair = this.SortByColumn(pair, column + 1);
            this.CopyRows(result, pair, index);
            index += 2;
            ++leftIndex;
            ++rightIndex;
            ++count;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Descending merge sort on a string column, using the same culture-sensitive CompareTo and
    /// ordinal tie test as the ascending version.
    /// </summary>
    public object[][] MergeStringsDescending(object[][] rows, int column)
    {
      if (rows.Length <= 1)
        return rows;
      object[][] result = new object[rows.Length][];
      int middle = rows.Length / 2;
      int index = 0;
      object[][] left = this.SliceRows(rows, 0, middle);
      object[][] right = this.SliceRows(rows, middle, rows.Length);
      left = this.MergeStringsDescending(left, column);
      right = this.MergeStringsDescending(right, column);
      int leftIndex = 0;
      int rightIndex = 0;
      for (int count = 0; count < left.Length + right.Length; ++count)
      {
        if (leftIndex == left.Length)
        {
          result[index++] = right[rightIndex++];
        }
        else if (rightIndex == right.Length)
        {
          result[index++] = left[leftIndex++];
        }
        else
        {
          string leftValue = (string) left[leftIndex][column];
          string rightValue = (string) right[rightIndex][column];
          // A positive CompareTo result means the left string sorts after the right one, so the
          // left string goes first in descending order.
          if (leftValue.CompareTo(rightValue) > 0)
          {
            result[index++] = left[leftIndex++];
          }
          else if (column + 1 > this.nwd || leftValue != rightValue)
          {
            result[index++] = right[rightIndex++];
          }
          else
          {
            object[][] pair = new object[2][];
            pair[0] = left[leftIndex];
            pair[1] = right[rightIndex];
            pair = this.SortByColumn(pair, column + 1);
            this.CopyRows(result, pair, index);
            index += 2;
            ++leftIndex;
            ++rightIndex;
            ++count;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Descending merge sort on a double column, where the cells must be boxed doubles.
    /// </summary>
    public object[][] MergeDoublesDescending(object[][] rows, int column)
    {
      if (rows.Length <= 1)
        return rows;
      object[][] result = new object[rows.Length][];
      int middle = rows.Length / 2;
      int index = 0;
      object[][] left = this.SliceRows(rows, 0, middle);
      object[][] right = this.SliceRows(rows, middle, rows.Length);
      left = this.MergeDoublesDescending(left, column);
      right = this.MergeDoublesDescending(right, column);
      int leftIndex = 0;
      int rightIndex = 0;
      for (int count = 0; count < left.Length + right.Length; ++count)
      {
        if (leftIndex == left.Length)
        {
          result[index++] = right[rightIndex++];
        }
        else if (rightIndex == right.Length)
        {
          result[index++] = left[leftIndex++];
        }
        else
        {
          double leftValue = (double) left[leftIndex][column];
          double rightValue = (double) right[rightIndex][column];
          // NaN fails this test, so on a NaN the right-half row is placed first.
          if (leftValue > rightValue)
          {
            result[index++] = left[leftIndex++];
          }
          else if (column + 1 > this.nwd || leftValue != rightValue)
          {
            result[index++] = right[rightIndex++];
          }
          else
          {
            object[][] pair = new object[2][];
            pair[0] = left[leftIndex];
            pair[1] = right[rightIndex];
            pair = this.SortByColumn(pair, column + 1);
            this.CopyRows(result, pair, index);
            index += 2;
            ++leftIndex;
            ++rightIndex;
            ++count;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Descending merge sort on a DateTime column, comparing only when both current rows are
    /// non-null.
    /// </summary>
    public object[][] MergeDatesDescending(object[][] rows, int column)
    {
      if (rows.Length <= 1)
        return rows;
      object[][] result = new object[rows.Length][];
      int middle = rows.Length / 2;
      int index = 0;
      object[][] left = this.SliceRows(rows, 0, middle);
      object[][] right = this.SliceRows(rows, middle, rows.Length);
      left = this.MergeDatesDescending(left, column);
      right = this.MergeDatesDescending(right, column);
      int leftIndex = 0;
      int rightIndex = 0;
      for (int count = 0; count < left.Length + right.Length; ++count)
      {
        if (leftIndex == left.Length)
        {
          result[index++] = right[rightIndex++];
        }
        else if (rightIndex == right.Length)
        {
          result[index++] = left[leftIndex++];
        }
        else if (left[leftIndex] != null && right[rightIndex] != null)
        {
          DateTime leftValue = (DateTime) left[leftIndex][column];
          DateTime rightValue = (DateTime) right[rightIndex][column];
          if (leftValue > rightValue)
          {
            result[index++] = left[leftIndex++];
          }
          else if (column + 1 > this.nwd || leftValue != rightValue)
          {
            result[index++] = right[rightIndex++];
          }
          else
          {
            object[][] pair = new object[2][];
            pair[0] = left[leftIndex];
            pair[1] = right[rightIndex];
            pair = this.SortByColumn(pair, column + 1);
            this.CopyRows(result, pair, index);
            index += 2;
            ++leftIndex;
            ++rightIndex;
            ++count;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Sorts the whole of nwc on the given column through the type and order dispatch in
    /// SortByColumn, then replaces nwc with the result.
    /// </summary>
    public override void SortColumn(int firstRow, int lastRow, int column)
    {
      this.nwc = this.SortByColumn(this.nwc, column);
    }

    /// <summary>
    /// Sorts nwc ascending as an int column without checking the column's declared type.
    /// </summary>
    public void SortIntColumn(int firstRow, int lastRow, int column)
    {
      this.nwc = this.MergeInts(this.nwc, column);
    }

    /// <summary>
    /// Sorts nwc ascending as a double column.
    /// </summary>
    public void SortDoubleColumn(int firstRow, int lastRow, int column)
    {
      this.nwc = this.MergeDoubles(this.nwc, column);
    }

    /// <summary>
    /// Sorts nwc ascending as a DateTime column.
    /// </summary>
    public void SortDateColumn(int firstRow, int lastRow, int column)
    {
      this.nwc = this.MergeDates(this.nwc, column);
    }

    /// <summary>
    /// Sorts nwc ascending as a string column.
    /// </summary>
    public void SortStringColumn(int firstRow, int lastRow, int column)
    {
      this.nwc = this.MergeStrings(this.nwc, column);
    }

    /// <summary>
    /// Sorts by the column's declared type and order, the same as SortColumn.
    /// </summary>
    public void SortRows(int firstRow, int lastRow, int column)
    {
      this.nwc = this.SortByColumn(this.nwc, column);
    }

    /// <summary>
    /// Sorts nwc descending as an int column.
    /// </summary>
    public void SortIntColumnDescending(int firstRow, int lastRow, int column)
    {
      this.nwc = this.MergeIntsDescending(this.nwc, column);
    }

    /// <summary>
    /// Replaces nwc with the result of MergeDoublesDescending.
    /// </summary>
    public void SortDateColumnDescending(int firstRow, int lastRow, int column)
    {
      this.nwc = this.MergeDoublesDescending(this.nwc, column);
    }

    /// <summary>
    /// Replaces nwc with the result of MergeDatesDescending.
    /// </summary>
    public void SortDoubleColumnDescending(int firstRow, int lastRow, int column)
    {
      this.nwc = this.MergeDatesDescending(this.nwc, column);
    }

    /// <summary>
    /// Sorts nwc descending as a string column.
    /// </summary>
    public void SortStringColumnDescending(int firstRow, int lastRow, int column)
    {
      this.nwc = this.MergeStringsDescending(this.nwc, column);
    }

    /// <summary>
    /// Throws NotSupportedException on every call, with a message built by RecordTableEnumerator.b.
    /// </summary>
    public IXLSRange GetRange()
    {
      throw new NotSupportedException(RecordTableEnumerator.b("", 14));
    }

    /// <summary>
    /// Throws NotSupportedException on every call, and the range argument is never read.
    /// </summary>
    public void SetRange(IXLSRange range)
    {
      throw new NotSupportedException(RecordTableEnumerator.b("", 15));
    }
}
