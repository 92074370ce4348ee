/*
 * Sorts a table of rows, each an object array, by one column and breaks ties on the columns after
 * it, using top-down merge sort written separately for int, double, string and DateTime cells in
 * each direction. SortByColumnType reads the column's type and direction from arrays held by the
 * base class and dispatches to one of eight merge sorts. Each sort splits its group with
 * CopyRowRange, sorts both halves recursively and merges them. When two compared cells are equal
 * and another level remains, the merge hands just that pair back to SortByColumnType one level
 * deeper and writes the ordered pair with CopyRowsInto. The public Sort methods run a sort over
 * the base's whole rows array and store the returned array back into rows.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
/// <summary>
/// Adds only the sorting algorithms; the column types, direction flags, column count and the rows
/// array it replaces all come from SortableTableBase.
/// </summary>
internal class SortableRecordTable : SortableTableBase {
   public SortableRecordTable(object[][] data, Type[]types, OrderBy[] orderBy, System.Drawing.Color[] colors) : base(data, types, orderBy, colors) {
   }
   /// <summary>
   /// Picks the sort for one level: the type and direction for row element level come from slot
   /// level - 1 of columnTypes and descendingFlags. For example, level 2 reads columnTypes[1] but
   /// compares row[2] in the chosen merge sort. Each merge sort calls back here at level + 1 to
   /// order an equal pair, so this method and the eight sorts are mutually recursive.
   /// </summary>
   public object[][] SortByColumnType(object[][] group, int level)
   {
      if (columnTypes[level - 1] == typeof(int)) {
         // Any nonzero flag value selects the descending variant; zero selects ascending.
         if ((int)descendingFlags[level - 1] != 0) {
            return MergeSortIntsDescending(group, level);
         }
         return MergeSortIntsAscending(group, level);
      }
      if (columnTypes[level - 1] == typeof(double)) {
         if ((int)descendingFlags[level - 1] != 0) {
            return MergeSortDoublesDescending(group, level);
         }
         return MergeSortDoublesAscending(group, level);
      }
      if (columnTypes[level - 1] == typeof(string)) {
         if ((int)descendingFlags[level - 1] != 0) {
            return MergeSortStringsDescending(group, level);
         }
         return MergeSortStringsAscending(group, level);
      }
      if (columnTypes[level - 1] == typeof(DateTime)) {
         if ((int)descendingFlags[level - 1] != 0) {
            return MergeSortDatesDescending(group, level);
         }
         return MergeSortDatesAscending(group, level);
      }
      // A column type other than int, double, string or DateTime yields an empty array rather than
      // the input group.
      return new object[0][];
   }
   /// <summary>
   /// Returns rows start up to but not including end, so start == end gives an empty array.
   /// </summary>
   public object[][] CopyRowRange(object[][] source, int start, int end)
   {
      object[][] result = new object[end - start][];
      int position = 0;
      for (int i = start; i < end; i++) {
         result[position] = new object[source[0].Length];
         // The slot ends up referencing the same row array as source, so sorting rearranges row
         // references and never copies cell values.
         result[position++] = source[i];
      }
      return result;
   }
   /// <summary>
   /// Writes source rows into target beginning at start; the caller must leave source.Length free
   /// slots there, since the index is not checked against target's length.
   /// </summary>
   public void CopyRowsInto(object[][] target, object[][] source, int start)
   {
      for (int i = 0; i < source.Length; i++) {
         target[start++] = source[i];
      }
   }
   /// <summary>
   /// Returns group itself for zero or one row, otherwise a new array of the same length. Cells at
   /// index level must unbox as int; a null or other boxed type throws at the cast.
   /// </summary>
   public object[][] MergeSortIntsAscending(object[][] group, int level)
   {
      object[][] result;
      if (group.Length <= 1) {
         return group;
      }
      result = new object[group.Length][];
      // For odd lengths the right half gets the extra row, e.g. 5 rows split into 2 and 3.
      int middle = group.Length / 2;
      int position = 0;
      object[][] left = CopyRowRange(group, 0, middle);
      object[][] right = CopyRowRange(group, middle, group.Length);
      left = MergeSortIntsAscending(left, level);
      right = MergeSortIntsAscending(right, level);
      int leftIndex = 0;
      int rightIndex = 0;
      int count = 0;
      // count tracks how many rows have been placed so the loop stops once every row from both
      // halves is in result.
      while (count < left.Length + right.Length) {
         // Once one half is used up, the rest of the other half is copied across one row per pass.
         if (leftIndex >= left.Length) {
            result[position++] = right[rightIndex++];
            count++;
            continue;
         }
         if (rightIndex >= right.Length) {
            result[position++] = left[leftIndex++];
            count++;
            continue;
         }
         int leftValue = (int)left[leftIndex][level];
         int rightValue = (int)right[rightIndex][level];
         // Worked example with columnCount of at least 2: left [1, 4] and right [2, 4] at level 1
         // place 1, then 2, then find 4 equal to 4, so that pair is sorted at level 2 and written
         // at positions 2 and 3. Both indices and position advance together, and count gains 2 in
         // all: once here and once after the branch.
         if (leftValue == rightValue && level + 1 <= columnCount) {
            object[][] val = new object[2][];
            val[0] = left[leftIndex];
            val[1] = right[rightIndex];
            val = SortByColumnType(val, level + 1);
            CopyRowsInto(result, val, position);
            position += 2;
            leftIndex++;
            rightIndex++;
            count++;
         }
         else if (leftValue < rightValue) {
            result[position++] = left[leftIndex++];
         }
         else {
            result[position++] = right[rightIndex++];
         }
         count++;
      }
      return result;
   }
   /// <summary>
   /// Same merge as the int version, with cells unboxed as string. The equality test uses string
   /// ==, which compares characters ordinally, while ordering uses CompareTo, which compares by the
   /// current culture.
   /// </summary>
   public object[][] MergeSortStringsAscending(object[][] group, int level)
   {
      object[][] result;
      if (group.Length <= 1) {
         return group;
      }
      result = new object[group.Length][];
      int position = 0;
      int middle = group.Length / 2;
      object[][] left = CopyRowRange(group, 0, middle);
      object[][] right = CopyRowRange(group, middle, group.Length);
      left = MergeSortStringsAscending(left, level);
      right = MergeSortStringsAscending(right, level);
      int leftIndex = 0;
      int rightIndex = 0;
      int count = 0;
      while (count < left.Length + right.Length) {
         if (leftIndex >= left.Length) {
            result[position++] = right[rightIndex++];
            count++;
            continue;
         }
         if (rightIndex >= right.Length) {
            result[position++] = left[leftIndex++];
            count++;
            continue;
         }
         string leftValue = (string)left[leftIndex][level];
         string rightValue = (string)right[rightIndex][level];
         if (leftValue == rightValue && level + 1 <= columnCount) {
            object[][] val = new object[2][];
            val[0] = left[leftIndex];
            val[1] = right[rightIndex];
            val = SortByColumnType(val, level + 1);
            CopyRowsInto(result, val, position);
            position += 2;
            leftIndex++;
            rightIndex++;
            count++;
         }
         else if (leftValue.CompareTo(rightValue) < 0) {
            result[position++] = left[leftIndex++];
         }
         else {
            result[position++] = right[rightIndex++];
         }
         count++;
      }
      return result;
   }
   /// <summary>
   /// Same merge as the int version, with cells unboxed as double.
   /// </summary>
   public object[][] MergeSortDoublesAscending(object[][] group, int level)
   {
      object[][] result;
      if (group.Length <= 1) {
         return group;
      }
      result = new object[group.Length][];
      int position = 0;
      int middle = group.Length / 2;
      object[][] left = CopyRowRange(group, 0, middle);
      object[][] right = CopyRowRange(group, middle, group.Length);
      left = MergeSortDoublesAscending(left, level);
      right = MergeSortDoublesAscending(right, level);
      int leftIndex = 0;
      int rightIndex = 0;
      int count = 0;
      while (count < left.Length + right.Length) {
         if (leftIndex >= left.Length) {
            result[position++] = right[rightIndex++];
            count++;
            continue;
         }
         if (rightIndex >= right.Length) {
            result[position++] = left[leftIndex++];
            count++;
            continue;
         }
         double leftValue = (double)left[leftIndex][level];
         double rightValue = (double)right[rightIndex][level];
         if (leftValue == rightValue && level + 1 <= columnCount) {
            object[][] val = new object[2][];
            val[0] = left[leftIndex];
            val[1] = right[rightIndex];
            val = SortByColumnType(val, level + 1);
            CopyRowsInto(result, val, position);
            position += 2;
            leftIndex++;
            rightIndex++;
            count++;
         }
         else if (leftValue < rightValue) {
            result[position++] = left[leftIndex++];
         }
         else {
            result[position++] = right[rightIndex++];
         }
         count++;
      }
      return result;
   }
   /// <summary>
   /// Same merge as the int version, with cells unboxed as DateTime. It adds a null test on whole
   /// rows before reading their cells.
   /// </summary>
   public object[][] MergeSortDatesAscending(object[][] group, int level)
   {
      object[][] result;
      if (group.Length <= 1) {
         return group;
      }
      result = new object[group.Length][];
      int middle = group.Length / 2;
      int position = 0;
      object[][] left = CopyRowRange(group, 0, middle);
      object[][] right = CopyRowRange(group, middle, group.Length);
      left = MergeSortDatesAscending(left, level);
      right = MergeSortDatesAscending(right, level);
      int leftIndex = 0;
      int rightIndex = 0;
      int count = 0;
      while (count < left.Length + right.Length) {
         if (leftIndex >= left.Length) {
            result[position++] = right[rightIndex++];
            count++;
            continue;
         }
         if (rightIndex >= right.Length) {
            result[position++] = left[leftIndex++];
            count++;
            continue;
         }
         // These tests come before the cast so that a null row entry is never indexed. A null row
         // adds to count without being written or passed over.
         if (left[leftIndex] == null) {
            count++;
            continue;
         }
         if (right[rightIndex] == null) {
            count++;
            continue;
         }
         DateTime leftValue = (DateTime)left[leftIndex][level];
         DateTime rightValue = (DateTime)right[rightIndex][level];
         // DateTime equality and ordering compare Ticks only, so two values with the same ticks
         // but different Kind count as equal and go on to the next level.
         if (leftValue == rightValue && level + 1 <= columnCount) {
            object[][] val = new object[2][];
            val[0] = left[leftIndex];
            val[1] = right[rightIndex];
            val = SortByColumnType(val, level + 1);
            CopyRowsInto(result, val, position);
            position += 2;
            leftIndex++;
            rightIndex++;
            count++;
         }
         else if (leftValue < rightValue) {
            result[position++] = left[leftIndex++];
         }
         else {
            result[position++] = right[rightIndex++];
         }
         count++;
      }
      return result;
   }
   /// <summary>
   /// Mirror of the ascending int sort: the larger value is placed first, and an equal pair either
   /// goes to the next level or, at the last level, places the right row first.
   /// </summary>
   public object[][] MergeSortIntsDescending(object[][] group, int level)
   {
      object[][] result;
      if (group.Length <= 1) {
         return group;
      }
      result = new object[group.Length][];
      int position = 0;
      int middle = group.Length / 2;
      object[][] left = CopyRowRange(group, 0, middle);
      object[][] right = CopyRowRange(group, middle, group.Length);
      left = MergeSortIntsDescending(left, level);
      right = MergeSortIntsDescending(right, level);
      int leftIndex = 0;
      int rightIndex = 0;
      int count = 0;
      while (count < left.Length + right.Length) {
         if (leftIndex >= left.Length) {
            result[position++] = right[rightIndex++];
            count++;
            continue;
         }
         if (rightIndex >= right.Length) {
            result[position++] = left[leftIndex++];
            count++;
            continue;
         }
         int leftValue = (int)left[leftIndex][level];
         int rightValue = (int)right[rightIndex][level];
         if (leftValue == rightValue && level + 1 <= columnCount) {
            object[][] val = new object[2][];
            val[0] = left[leftIndex];
            val[1] = right[rightIndex];
            val = SortByColumnType(val, level + 1);
            CopyRowsInto(result, val, position);
            position += 2;
            leftIndex++;
            rightIndex++;
            count++;
         }
         else if (leftValue > rightValue) {
            result[position++] = left[leftIndex++];
         }
         else {
            result[position++] = right[rightIndex++];
         }
         count++;
      }
      return result;
   }
   /// <summary>
   /// Descending string sort, with the same ordinal equality test and culture-based CompareTo
   /// ordering as the ascending version.
   /// </summary>
   public object[][] MergeSortStringsDescending(object[][] group, int level)
   {
      object[][] result;
      if (group.Length <= 1) {
         return group;
      }
      result = new object[group.Length][];
      int middle = group.Length / 2;
      int position = 0;
      object[][] left = CopyRowRange(group, 0, middle);
      object[][] right = CopyRowRange(group, middle, group.Length);
      left = MergeSortStringsDescending(left, level);
      right = MergeSortStringsDescending(right, level);
      int leftIndex = 0;
      int rightIndex = 0;
      int count = 0;
      while (count < left.Length + right.Length) {
         if (leftIndex >= left.Length) {
            result[position++] = right[rightIndex++];
            count++;
            continue;
         }
         if (rightIndex >= right.Length) {
            result[position++] = left[leftIndex++];
            count++;
            continue;
         }
         string leftValue = (string)left[leftIndex][level];
         string rightValue = (string)right[rightIndex][level];
         if (leftValue == rightValue && level + 1 <= columnCount) {
            object[][] val = new object[2][];
            val[0] = left[leftIndex];
            val[1] = right[rightIndex];
            val = SortByColumnType(val, level + 1);
            CopyRowsInto(result, val, position);
            position += 2;
            leftIndex++;
            rightIndex++;
            count++;
         }
         else if (leftValue.CompareTo(rightValue) > 0) {
            result[position++] = left[leftIndex++];
         }
         else {
            result[position++] = right[rightIndex++];
         }
         count++;
      }
      return result;
   }
   /// <summary>
   /// Descending double sort. A NaN on either side again sends the right-hand row first.
   /// </summary>
   public object[][] MergeSortDoublesDescending(object[][] group, int level)
   {
      object[][] result;
      if (group.Length <= 1) {
         return group;
      }
      result = new object[group.Length][];
      int middle = group.Length / 2;
      int position = 0;
      object[][] left = CopyRowRange(group, 0, middle);
      object[][] right = CopyRowRange(group, middle, group.Length);
      left = MergeSortDoublesDescending(left, level);
      right = MergeSortDoublesDescending(right, level);
      int leftIndex = 0;
      int rightIndex = 0;
      int count = 0;
      while (count < left.Length + right.Length) {
         if (leftIndex >= left.Length) {
            result[position++] = right[rightIndex++];
            count++;
            continue;
         }
         if (rightIndex >= right.Length) {
            result[position++] = left[leftIndex++];
            count++;
            continue;
         }
         double leftValue = (double)left[leftIndex][level];
         double rightValue = (double)right[rightIndex][level];
         if (leftValue == rightValue && level + 1 <= columnCount) {
            object[][] val = new object[2][];
            val[0] = left[leftIndex];
            val[1] = right[rightIndex];
            val = SortByColumnType(val, level + 1);
            CopyRowsInto(result, val, position);
            position += 2;
            leftIndex++;
            rightIndex++;
            count++;
         }
         else if (leftValue > rightValue) {
            result[position++] = left[leftIndex++];
         }
         else {
            result[position++] = right[rightIndex++];
         }
         count++;
      }
      return result;
   }
   /// <summary>
   /// Descending DateTime sort, with the same null-row tests before the cast as the ascending
   /// version.
   /// </summary>
   public object[][] MergeSortDatesDescending(object[][] group, int level)
   {
      object[][] result;
      if (group.Length <= 1) {
         return group;
      }
      result = new object[group.Length][];
      int middle = group.Length / 2;
      int position = 0;
      object[][] left = CopyRowRange(group, 0, middle);
      object[][] right = CopyRowRange(group, middle, group.Length);
      left = MergeSortDatesDescending(left, level);
      right = MergeSortDatesDescending(right, level);
      int leftIndex = 0;
      int rightIndex = 0;
      int count = 0;
      while (count < left.Length + right.Length) {
         if (leftIndex >= left.Length) {
            result[position++] = right[rightIndex++];
            count++;
            continue;
         }
         if (rightIndex >= right.Length) {
            result[position++] = left[leftIndex++];
            count++;
            continue;
         }
         if (left[leftIndex] == null) {
            count++;
            continue;
         }
         if (right[rightIndex] == null) {
            count++;
            continue;
         }
         DateTime leftValue = (DateTime)left[leftIndex][level];
         DateTime rightValue = (DateTime)right[rightIndex][level];
         if (leftValue == rightValue && level + 1 <= columnCount) {
            object[][] val = new object[2][];
            val[0] = left[leftIndex];
            val[1] = right[rightIndex];
            val = SortByColumnType(val, level + 1);
            CopyRowsInto(result, val, position);
            position += 2;
            leftIndex++;
            rightIndex++;
            count++;
         }
         else if (leftValue > rightValue) {
            result[position++] = left[leftIndex++];
         }
         else {
            result[position++] = right[rightIndex++];
         }
         count++;
      }
      return result;
   }
   /// <summary>
   /// Sorts the whole rows array by the type and direction configured for level and replaces the
   /// base's rows reference with the sorted array.
   /// </summary>
   public override void SortByColumn(int startIndex, int endIndex, int level)
   {
      rows = SortByColumnType(rows, level);
   }
   /// <summary>
   /// Runs one fixed ascending sort on the whole rows array at element level without consulting
   /// columnTypes or descendingFlags. Ties still go through SortByColumnType, so deeper levels
   /// follow their configured type and direction.
   /// </summary>
   public void SortIntsAscendingColumn(int startIndex, int endIndex, int level)
   {
      rows = MergeSortIntsAscending(rows, level);
   }
   public void SortDoublesAscendingColumn(int startIndex, int endIndex, int level)
   {
      rows = MergeSortDoublesAscending(rows, level);
   }
   public void SortDatesAscendingColumn(int startIndex, int endIndex, int level)
   {
      rows = MergeSortDatesAscending(rows, level);
   }
   public void SortStringsAscendingColumn(int startIndex, int endIndex, int level)
   {
      rows = MergeSortStringsAscending(rows, level);
   }
   /// <summary>
   /// Does the same as SortByColumn: it dispatches through SortByColumnType and replaces rows with
   /// the result.
   /// </summary>
   public void ResortByColumn(int startIndex, int endIndex, int level)
   {
      rows = SortByColumnType(rows, level);
   }
   /// <summary>
   /// Runs one fixed descending sort on the whole rows array at element level, skipping the type
   /// lookup for this level only; ties at deeper levels still use the configured type and
   /// direction.
   /// </summary>
   public void SortIntsDescendingColumn(int startIndex, int endIndex, int level)
   {
      rows = MergeSortIntsDescending(rows, level);
   }
   public void SortDoublesDescendingColumn(int startIndex, int endIndex, int level)
   {
      rows = MergeSortDoublesDescending(rows, level);
   }
   public void SortDatesDescendingColumn(int startIndex, int endIndex, int level)
   {
      rows = MergeSortDatesDescending(rows, level);
   }
   public void SortStringsDescendingColumn(int startIndex, int endIndex, int level)
   {
      rows = MergeSortStringsDescending(rows, level);
   }
   /// <summary>
   /// Exposes no spreadsheet range for this table.
   /// </summary>
   public IXLSRange Range
   {
      get {
         // Both the getter and the setter throw NotSupportedException, so any read or write of
         // this property fails at run time.
         throw new NotSupportedException(RecordTableEnumerator.b("", 1));
      }
      set {
         throw new NotSupportedException(RecordTableEnumerator.b("", 19));
      }
   }
}
