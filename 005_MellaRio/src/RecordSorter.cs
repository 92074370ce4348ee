/*
 * Sorts an inherited table of rows, held in pgk as an array of object arrays, by one column using
 * a recursive top-down merge sort. There is one merge sort per value type (int, double, string,
 * DateTime) and per direction; DispatchSortByColumnType picks one from the column's entry in pgm
 * and pgn. The column argument indexes each row directly, while pgm and pgn are read at column -
 * 1. When two rows tie on a column and pgl allows a further column, only that pair is re-sorted
 * through the dispatcher on column + 1. That call can go on to later columns. The Apply methods
 * run a sort over the whole of pgk and store the new array back in pgk.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Drawing;
using MellaRio.Core;
using MellaRio;
/// <summary>
/// Declares no fields of its own; pgk, pgl, pgm and pgn are inherited from RowSorterBase and read
/// or replaced by the methods below.
/// </summary>
class RecordSorter : RowSorterBase
{
	/// <summary>
	/// Passes all four arrays to RowSorterBase unchanged.
	/// </summary>
	public RecordSorter(object[][] rows, Type[] columnTypes, OrderBy[] orderBy, Color[] colors)
	: base(rows, columnTypes, orderBy, colors)
	{
	}
	/// <summary>
	/// Chooses the merge sort that matches the column's declared type and order and returns its
	/// sorted array. It also serves as the tie-break entry point, called with column + 1 on a
	/// two-row array.
	/// </summary>
	public object[][] DispatchSortByColumnType(object[][] rows, int column)
	{
		// Type and order arrays are offset by one from row indexing: for column 2 the type is
		// pgm[1], but the merge sort reads row[2].
		if (pgm[column - 1] == typeof(int))
		{
			// Any OrderBy value other than Ascending selects the descending variant.
			if (pgn[column - 1] != OrderBy.Ascending)
			{
				return MergeSortIntDescending(rows, column);
			}
			return MergeSortIntAscending(rows, column);
		}
		if (pgm[column - 1] == typeof(double))
		{
			if (pgn[column - 1] != OrderBy.Ascending)
			{
				return MergeSortDoubleDescending(rows, column);
			}
			return MergeSortDoubleAscending(rows, column);
		}
		if (pgm[column - 1] == typeof(string))
		{
			if (pgn[column - 1] != OrderBy.Ascending)
			{
				return MergeSortStringDescending(rows, column);
			}
			return MergeSortStringAscending(rows, column);
		}
		if (pgm[column - 1] == typeof(DateTime))
		{
			if (pgn[column - 1] != OrderBy.Ascending)
			{
				return MergeSortDateTimeDescending(rows, column);
			}
			return MergeSortDateTimeAscending(rows, column);
		}
		// For any other column type, such as bool, an empty array comes back instead of the input
		// rows.
		return new object[0][];
	}
	/// <summary>
	/// Builds a new outer array of end - start entries holding references to the same row arrays,
	/// so sorted results share row objects with the input. For example, start 2 and end 5 yields
	/// rows 2, 3 and 4.
	/// </summary>
	public object[][] CopyRowRange(object[][] rows, int start, int end)
	{
		object[][] result = new object[end - start][];
		int count = 0;
		for (int index = start; index < end; index++)
		{
			result[count] = new object[rows[0].Length];
			result[count++] = rows[index];
		}
		return result;
	}
	/// <summary>
	/// Writes source rows into target from offset onward; target must have source.Length free slots
	/// there, or an IndexOutOfRangeException is thrown.
	/// </summary>
	public void CopyRowsInto(object[][] target, object[][] source, int offset)
	{
		for (int index = 0; index < source.Length; index++)
		{
			target[offset++] = source[index];
		}
	}
	/// <summary>
	/// Copies each half, sorts it recursively, then merges the two sorted halves into a new array
	/// of the same length. The other seven merge sorts follow this same shape and differ only in
	/// the cast and the comparison.
	/// </summary>
	public object[][] MergeSortIntAscending(object[][] rows, int column)
	{
		// An empty or one-row array is returned as the same instance, without copying.
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		// Integer division puts the extra row on the right: with 5 rows, left gets indices 0–1 and
		// right gets 2–4.
		int half = rows.Length / 2;
		int outIndex = 0;
		object[][] left = CopyRowRange(rows, 0, half);
		object[][] right = CopyRowRange(rows, half, rows.Length);
		left = MergeSortIntAscending(left, column);
		right = MergeSortIntAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int processed = 0;
		// processed counts rows written to merged, so the loop ends once every row from both
		// halves has been placed.
		while (processed < left.Length + right.Length)
		{
			// Once one half is exhausted, the remaining rows of the other half are copied in
			// order.
			if (leftIndex == left.Length)
			{
				merged[outIndex++] = right[rightIndex];
				rightIndex++;
			}
			else if (rightIndex == right.Length)
			{
				merged[outIndex++] = left[leftIndex];
				leftIndex++;
			}
			else
			{
				// Unboxing needs the cell to hold a boxed int exactly; a boxed long throws
				// InvalidCastException and a null cell throws NullReferenceException.
				int leftValue = (int)left[leftIndex][column];
				int rightValue = (int)right[rightIndex][column];
				// The comparison is strict, so equal values fall through to the branches below.
				if (leftValue < rightValue)
				{
					merged[outIndex++] = left[leftIndex];
					leftIndex++;
				}
				else if (column + 1 > pgl || leftValue != rightValue)
				{
					// Reached when the right value is smaller, or when the values are equal and
					// column + 1 exceeds pgl. For example, with pgl 3 and column 3, equal rows
					// take this path and the right row is placed before the left one.
					merged[outIndex++] = right[rightIndex];
					rightIndex++;
				}
				else
				{
					// Equal values with a later column available: only this left/right pair is
					// ordered, by column + 1, using that column's own type and direction from pgm
					// and pgn.
					object[][] tied = new object[2][];
					tied[0] = left[leftIndex];
					tied[1] = right[rightIndex];
					tied = DispatchSortByColumnType(tied, column + 1);
					CopyRowsInto(merged, tied, outIndex);
					// Two rows were written, so outIndex advances by two. The extra processed++
					// here plus the one after the branch counts both rows.
					outIndex += 2;
					leftIndex++;
					rightIndex++;
					processed++;
				}
			}
			processed++;
		}
		return merged;
	}
	/// <summary>
	/// Orders rows with String.CompareTo, which is culture-sensitive and uses the current culture.
	/// The tie check uses !=, which compares ordinally.
	/// </summary>
	public object[][] MergeSortStringAscending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int outIndex = 0;
		int half = rows.Length / 2;
		object[][] left = CopyRowRange(rows, 0, half);
		object[][] right = CopyRowRange(rows, half, rows.Length);
		left = MergeSortStringAscending(left, column);
		right = MergeSortStringAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int processed = 0;
		while (processed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				merged[outIndex++] = right[rightIndex];
				rightIndex++;
			}
			else if (rightIndex == right.Length)
			{
				merged[outIndex++] = left[leftIndex];
				leftIndex++;
			}
			else
			{
				// A null left cell throws NullReferenceException on CompareTo. A null right cell
				// compares as smaller, so that row is placed first.
				string leftValue = (string)left[leftIndex][column];
				string rightValue = (string)right[rightIndex][column];
				if (leftValue.CompareTo(rightValue) < 0)
				{
					merged[outIndex++] = left[leftIndex];
					leftIndex++;
				}
				else if (column + 1 > pgl || leftValue != rightValue)
				{
					// Also taken when CompareTo reports equal but the strings differ ordinally, so
					// such culture-equal rows are never tie-broken.
					merged[outIndex++] = right[rightIndex];
					rightIndex++;
				}
				else
				{
					object[][] tied = new object[2][];
					tied[0] = left[leftIndex];
					tied[1] = right[rightIndex];
					tied = DispatchSortByColumnType(tied, column + 1);
					CopyRowsInto(merged, tied, outIndex);
					outIndex += 2;
					leftIndex++;
					rightIndex++;
					processed++;
				}
			}
			processed++;
		}
		return merged;
	}
	/// <summary>
	/// Same merge as the int version on boxed doubles. A NaN on either side fails &lt; but passes
	/// !=, so the right row is taken.
	/// </summary>
	public object[][] MergeSortDoubleAscending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int outIndex = 0;
		int half = rows.Length / 2;
		object[][] left = CopyRowRange(rows, 0, half);
		object[][] right = CopyRowRange(rows, half, rows.Length);
		left = MergeSortDoubleAscending(left, column);
		right = MergeSortDoubleAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int processed = 0;
		while (processed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				merged[outIndex++] = right[rightIndex];
				rightIndex++;
			}
			else if (rightIndex == right.Length)
			{
				merged[outIndex++] = left[leftIndex];
				leftIndex++;
			}
			else
			{
				// A cell holding a boxed int or float is not unboxed to double; the cast throws
				// InvalidCastException.
				double leftValue = (double)left[leftIndex][column];
				double rightValue = (double)right[rightIndex][column];
				if (leftValue < rightValue)
				{
					merged[outIndex++] = left[leftIndex];
					leftIndex++;
				}
				else if (column + 1 > pgl || leftValue != rightValue)
				{
					merged[outIndex++] = right[rightIndex];
					rightIndex++;
				}
				else
				{
					object[][] tied = new object[2][];
					tied[0] = left[leftIndex];
					tied[1] = right[rightIndex];
					tied = DispatchSortByColumnType(tied, column + 1);
					CopyRowsInto(merged, tied, outIndex);
					outIndex += 2;
					leftIndex++;
					rightIndex++;
					processed++;
				}
			}
			processed++;
		}
		return merged;
	}
	/// <summary>
	/// Same merge as the int version on boxed DateTime values. The comparison runs only when both
	/// row references are non-null.
	/// </summary>
	public object[][] MergeSortDateTimeAscending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int half = rows.Length / 2;
		int outIndex = 0;
		object[][] left = CopyRowRange(rows, 0, half);
		object[][] right = CopyRowRange(rows, half, rows.Length);
		left = MergeSortDateTimeAscending(left, column);
		right = MergeSortDateTimeAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int processed = 0;
		while (processed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				merged[outIndex++] = right[rightIndex];
				rightIndex++;
			}
			else if (rightIndex == right.Length)
			{
				merged[outIndex++] = left[leftIndex];
				leftIndex++;
			}
			else if (left[leftIndex] != null && right[rightIndex] != null)
			{
				// DateTime comparison uses Ticks and ignores Kind, so a UTC value and a local
				// value with the same ticks count as equal.
				DateTime leftValue = (DateTime)left[leftIndex][column];
				DateTime rightValue = (DateTime)right[rightIndex][column];
				if (leftValue < rightValue)
				{
					merged[outIndex++] = left[leftIndex];
					leftIndex++;
				}
				else if (column + 1 > pgl || leftValue != rightValue)
				{
					merged[outIndex++] = right[rightIndex];
					rightIndex++;
				}
				else
				{
					object[][] tied = new object[2][];
					tied[0] = left[leftIndex];
					tied[1] = right[rightIndex];
					tied = DispatchSortByColumnType(tied, column + 1);
					CopyRowsInto(merged, tied, outIndex);
					outIndex += 2;
					leftIndex++;
					rightIndex++;
					processed++;
				}
			}
			processed++;
		}
		return merged;
	}
	/// <summary>
	/// Mirror of the ascending int sort with &gt; in place of &lt;. On equal values in the last
	/// column, the right row still comes first.
	/// </summary>
	public object[][] MergeSortIntDescending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int half = rows.Length / 2;
		int outIndex = 0;
		object[][] left = CopyRowRange(rows, 0, half);
		object[][] right = CopyRowRange(rows, half, rows.Length);
		left = MergeSortIntDescending(left, column);
		right = MergeSortIntDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int processed = 0;
		while (processed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				merged[outIndex++] = right[rightIndex];
				rightIndex++;
			}
			else if (rightIndex == right.Length)
			{
				merged[outIndex++] = left[leftIndex];
				leftIndex++;
			}
			else
			{
				int leftValue = (int)left[leftIndex][column];
				int rightValue = (int)right[rightIndex][column];
				if (leftValue > rightValue)
				{
					merged[outIndex++] = left[leftIndex];
					leftIndex++;
				}
				else if (column + 1 > pgl || leftValue != rightValue)
				{
					merged[outIndex++] = right[rightIndex];
					rightIndex++;
				}
				else
				{
					object[][] tied = new object[2][];
					tied[0] = left[leftIndex];
					tied[1] = right[rightIndex];
					tied = DispatchSortByColumnType(tied, column + 1);
					CopyRowsInto(merged, tied, outIndex);
					outIndex += 2;
					leftIndex++;
					rightIndex++;
					processed++;
				}
			}
			processed++;
		}
		return merged;
	}
	/// <summary>
	/// Descending order with CompareTo &gt; 0. A null right cell compares as smaller here, so the
	/// left row is placed ahead of it.
	/// </summary>
	public object[][] MergeSortStringDescending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int half = rows.Length / 2;
		int outIndex = 0;
		object[][] left = CopyRowRange(rows, 0, half);
		object[][] right = CopyRowRange(rows, half, rows.Length);
		left = MergeSortStringDescending(left, column);
		right = MergeSortStringDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int processed = 0;
		while (processed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				merged[outIndex++] = right[rightIndex];
				rightIndex++;
			}
			else if (rightIndex == right.Length)
			{
				merged[outIndex++] = left[leftIndex];
				leftIndex++;
			}
			else
			{
				string leftValue = (string)left[leftIndex][column];
				string rightValue = (string)right[rightIndex][column];
				if (leftValue.CompareTo(rightValue) > 0)
				{
					merged[outIndex++] = left[leftIndex];
					leftIndex++;
				}
				else if (column + 1 > pgl || leftValue != rightValue)
				{
					merged[outIndex++] = right[rightIndex];
					rightIndex++;
				}
				else
				{
					object[][] tied = new object[2][];
					tied[0] = left[leftIndex];
					tied[1] = right[rightIndex];
					tied = DispatchSortByColumnType(tied, column + 1);
					CopyRowsInto(merged, tied, outIndex);
					outIndex += 2;
					leftIndex++;
					rightIndex++;
					processed++;
				}
			}
			processed++;
		}
		return merged;
	}
	/// <summary>
	/// Descending double merge; as in the ascending version, NaN comparisons take the right row.
	/// </summary>
	public object[][] MergeSortDoubleDescending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int half = rows.Length / 2;
		int outIndex = 0;
		object[][] left = CopyRowRange(rows, 0, half);
		object[][] right = CopyRowRange(rows, half, rows.Length);
		left = MergeSortDoubleDescending(left, column);
		right = MergeSortDoubleDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int processed = 0;
		while (processed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				merged[outIndex++] = right[rightIndex];
				rightIndex++;
			}
			else if (rightIndex == right.Length)
			{
				merged[outIndex++] = left[leftIndex];
				leftIndex++;
			}
			else
			{
				double leftValue = (double)left[leftIndex][column];
				double rightValue = (double)right[rightIndex][column];
				if (leftValue > rightValue)
				{
					merged[outIndex++] = left[leftIndex];
					leftIndex++;
				}
				else if (column + 1 > pgl || leftValue != rightValue)
				{
					merged[outIndex++] = right[rightIndex];
					rightIndex++;
				}
				else
				{
					object[][] tied = new object[2][];
					tied[0] = left[leftIndex];
					tied[1] = right[rightIndex];
					tied = DispatchSortByColumnType(tied, column + 1);
					CopyRowsInto(merged, tied, outIndex);
					outIndex += 2;
					leftIndex++;
					rightIndex++;
					processed++;
				}
			}
			processed++;
		}
		return merged;
	}
	/// <summary>
	/// Descending DateTime merge, with the same non-null row check as the ascending version.
	/// </summary>
	public object[][] MergeSortDateTimeDescending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int half = rows.Length / 2;
		int outIndex = 0;
		object[][] left = CopyRowRange(rows, 0, half);
		object[][] right = CopyRowRange(rows, half, rows.Length);
		left = MergeSortDateTimeDescending(left, column);
		right = MergeSortDateTimeDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int processed = 0;
		while (processed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				merged[outIndex++] = right[rightIndex];
				rightIndex++;
			}
			else if (rightIndex == right.Length)
			{
				merged[outIndex++] = left[leftIndex];
				leftIndex++;
			}
			else if (left[leftIndex] != null && right[rightIndex] != null)
			{
				DateTime leftValue = (DateTime)left[leftIndex][column];
				DateTime rightValue = (DateTime)right[rightIndex][column];
				if (leftValue > rightValue)
				{
					merged[outIndex++] = left[leftIndex];
					leftIndex++;
				}
				else if (column + 1 > pgl || leftValue != rightValue)
				{
					merged[outIndex++] = right[rightIndex];
					rightIndex++;
				}
				else
				{
					object[][] tied = new object[2][];
					tied[0] = left[leftIndex];
					tied[1] = right[rightIndex];
					tied = DispatchSortByColumnType(tied, column + 1);
					CopyRowsInto(merged, tied, outIndex);
					outIndex += 2;
					leftIndex++;
					rightIndex++;
					processed++;
				}
			}
			processed++;
		}
		return merged;
	}
	/// <summary>
	/// Sorts the whole of pgk by column through the dispatcher and replaces pgk with the new outer
	/// array; the row objects themselves are reused.
	/// </summary>
	public override void ApplySort(int firstRow, int lastRow, int column)
	{
		pgk = DispatchSortByColumnType(pgk, column);
	}
	/// <summary>
	/// Forces ascending int ordering on the first column whatever pgm and pgn say, but any
	/// tie-break still goes through the dispatcher and so follows pgm and pgn.
	/// </summary>
	public void ApplyIntAscendingSort(int firstRow, int lastRow, int column)
	{
		pgk = MergeSortIntAscending(pgk, column);
	}
	public void ApplyDoubleAscendingSort(int firstRow, int lastRow, int column)
	{
		pgk = MergeSortDoubleAscending(pgk, column);
	}
	public void ApplyDateTimeAscendingSort(int firstRow, int lastRow, int column)
	{
		pgk = MergeSortDateTimeAscending(pgk, column);
	}
	public void ApplyStringAscendingSort(int firstRow, int lastRow, int column)
	{
		pgk = MergeSortStringAscending(pgk, column);
	}
	/// <summary>
	/// Behaves exactly like ApplySort: it dispatches on pgm and pgn for the column.
	/// </summary>
	public void ApplyDispatchSort(int firstRow, int lastRow, int column)
	{
		pgk = DispatchSortByColumnType(pgk, column);
	}
	/// <summary>
	/// Forces descending int ordering for the given column; tie-breaks on later columns still
	/// follow pgm and pgn.
	/// </summary>
	public void ApplyIntDescendingSort(int firstRow, int lastRow, int column)
	{
		pgk = MergeSortIntDescending(pgk, column);
	}
	public void ApplyDoubleDescendingSort(int firstRow, int lastRow, int column)
	{
		pgk = MergeSortDoubleDescending(pgk, column);
	}
	public void ApplyDateTimeDescendingSort(int firstRow, int lastRow, int column)
	{
		pgk = MergeSortDateTimeDescending(pgk, column);
	}
	public void ApplyStringDescendingSort(int firstRow, int lastRow, int column)
	{
		pgk = MergeSortStringDescending(pgk, column);
	}
	/// <summary>
	/// Both accessors throw NotSupportedException, with the message text produced by
	/// RecordTableEnumerator.b from the literal and the integer key.
	/// </summary>
	public IXLSRange Range
	{
		get
		{
			int key = 19;
			throw new NotSupportedException(RecordTableEnumerator.b("\u018c̦Һ̻ʮϬ̼ơͼҲһ뤟뤽댣镳똭숽䇥࿱͹䵵ॡ̿", key));
		}
		set
		{
			int key = 12;
			throw new NotSupportedException(RecordTableEnumerator.b("\u018c̦Һ̻ʮϬ̼ơͼҲһ뤟뤽댣镳똭숽䇥࿱͹䵵ॡ̿", key));
		}
	}
}
