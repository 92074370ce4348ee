/*
 * Sorts a jagged array of rows, held in the inherited field nvh, by one column using recursive
 * top-down merge sort, with ascending and descending variants for int, double, string and DateTime
 * cells. DispatchSortByType picks the variant from the column's type in nvj and its order in nvk,
 * both read at index column - 1, while each sort reads the cell at row index column. When two keys
 * compare equal and column + 1 does not exceed nvi, that pair is sent back through
 * DispatchSortByType for the next column, so ties cascade from column to column. The public Sort
 * methods sort all of nvh and store the result back into nvh, and CurrentRange is not supported.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal class RowMergeSorter : SortableRowsBase
{
	/// <summary>
	/// All four arrays go straight to the base class; which inherited field receives each is
	/// decided there.
	/// </summary>
	public RowMergeSorter(object[][] A_0, Type[] A_1, MellaRio.OrderBy[] A_2, Color[] A_3) : base(A_0, A_1, A_2, A_3)
	{
	}

	/// <summary>
	/// Returns a newly merged array for the four supported cell types; for any other type in nvj it
	/// returns an empty array rather than the input, so a caller that stores the result loses every
	/// row.
	/// </summary>
	public object[][] DispatchSortByType(object[][] rows, int column)
	{
		// The metadata arrays are indexed one below the column number that the sort methods use to
		// read cells.
		Type columnType = nvj[column - 1];
		if (columnType == typeof(int))
		{
			if (nvk[column - 1] == OrderBy.Ascending)
			{
				return MergeSortInt(rows, column);
			}
			return MergeSortIntDescending(rows, column);
		}
		if (columnType == typeof(double))
		{
			if (nvk[column - 1] == OrderBy.Ascending)
			{
				return MergeSortDouble(rows, column);
			}
			return MergeSortDoubleDescending(rows, column);
		}
		if (columnType == typeof(string))
		{
			if (nvk[column - 1] == OrderBy.Ascending)
			{
				return MergeSortString(rows, column);
			}
			return MergeSortStringDescending(rows, column);
		}
		if (columnType == typeof(DateTime))
		{
			if (nvk[column - 1] == OrderBy.Ascending)
			{
				return MergeSortDateTime(rows, column);
			}
			return MergeSortDateTimeDescending(rows, column);
		}
		return new object[0][];
	}

	/// <summary>
	/// Returns rows[start] up to but not including rows[end] in a new outer array; the inner row
	/// arrays are shared references, so sorting the halves reorders references without copying cell
	/// data.
	/// </summary>
	public object[][] CopyRowRange(object[][] rows, int start, int end)
	{
		object[][] result = new object[end - start][];
		int index = 0;
		for (int row = start; row < end; row++)
		{
			result[index] = new object[rows[0].Length];
			result[index++] = rows[row];
		}
		return result;
	}

	/// <summary>
	/// Writes every source row into target from offset onward; target needs source.Length free
	/// slots past offset, or an IndexOutOfRangeException is thrown.
	/// </summary>
	public void CopyRowsInto(object[][] target, object[][] source, int offset)
	{
		for (int index = 0; index < source.Length; index++)
		{
			target[offset++] = source[index];
		}
	}

	/// <summary>
	/// Splits the rows in half, sorts each half recursively, then merges them by comparing the int
	/// cells at index column, smallest first.
	/// </summary>
	public object[][] MergeSortInt(object[][] rows, int column)
	{
		// Zero or one row is already sorted and is returned as the same array instance.
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		// Integer division puts the extra row of an odd count in the right half: 5 rows split into
		// 2 and 3.
		int middle = rows.Length / 2;
		int position = 0;
		object[][] left = CopyRowRange(rows, 0, middle);
		object[][] right = CopyRowRange(rows, middle, rows.Length);
		left = MergeSortInt(left, column);
		right = MergeSortInt(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		// The loop runs once per output slot, except that the tie branch fills two slots and bumps
		// count an extra time to match.
		for (int count = 0; count < left.Length + right.Length; count++)
		{
			// Once one half is used up, the remaining rows of the other half are copied across in
			// their sorted order.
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
			// Unboxing requires each cell to hold a boxed int; any other type throws
			// InvalidCastException and a null cell throws NullReferenceException.
			int leftValue = (int)left[leftIndex][column];
			int rightValue = (int)right[rightIndex][column];
			// Strict less-than means equal keys that cannot be broken by a further column fall to
			// the else branch: with keys 3 and 3 and no next column, the right row is written
			// first.
			if (leftValue < rightValue)
			{
				merged[position++] = left[leftIndex++];
			}
			else if (column + 1 <= nvi && leftValue == rightValue)
			{
				// The two tied rows are sorted as a pair on the next column, which may have its
				// own type and direction, and both are written at once before both indices
				// advance.
				object[][] pair = new object[2][];
				pair[0] = left[leftIndex];
				pair[1] = right[rightIndex];
				pair = DispatchSortByType(pair, column + 1);
				CopyRowsInto(merged, pair, position);
				position += 2;
				leftIndex++;
				rightIndex++;
				count++;
			}
			else
			{
				merged[position++] = right[rightIndex++];
			}
		}
		return merged;
	}

	/// <summary>
	/// Same split-and-merge as the int version, ordering string cells with CompareTo.
	/// </summary>
	public object[][] MergeSortString(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int position = 0;
		int middle = rows.Length / 2;
		object[][] left = CopyRowRange(rows, 0, middle);
		object[][] right = CopyRowRange(rows, middle, rows.Length);
		left = MergeSortString(left, column);
		right = MergeSortString(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int count = 0; count < left.Length + right.Length; count++)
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
			// Cells must be strings; a null left value makes CompareTo throw
			// NullReferenceException.
			string leftText = (string)left[leftIndex][column];
			string rightText = (string)right[rightIndex][column];
			// String.CompareTo orders by the current culture, while the tie test below uses ==,
			// which compares characters exactly.
			if (leftText.CompareTo(rightText) < 0)
			{
				merged[position++] = left[leftIndex++];
			}
			else if (column + 1 <= nvi && leftText == rightText)
			{
				object[][] pair = new object[2][];
				pair[0] = left[leftIndex];
				pair[1] = right[rightIndex];
				pair = DispatchSortByType(pair, column + 1);
				CopyRowsInto(merged, pair, position);
				position += 2;
				leftIndex++;
				rightIndex++;
				count++;
			}
			else
			{
				merged[position++] = right[rightIndex++];
			}
		}
		return merged;
	}

	/// <summary>
	/// Same split-and-merge as the int version, ordering boxed double cells from smallest to
	/// largest.
	/// </summary>
	public object[][] MergeSortDouble(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int position = 0;
		int middle = rows.Length / 2;
		object[][] left = CopyRowRange(rows, 0, middle);
		object[][] right = CopyRowRange(rows, middle, rows.Length);
		left = MergeSortDouble(left, column);
		right = MergeSortDouble(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int count = 0; count < left.Length + right.Length; count++)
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
			// Any comparison with NaN is false, so a NaN on either side skips both the less-than
			// and equality tests and the right row is taken.
			if (leftValue < rightValue)
			{
				merged[position++] = left[leftIndex++];
			}
			else if (column + 1 <= nvi && leftValue == rightValue)
			{
				object[][] pair = new object[2][];
				pair[0] = left[leftIndex];
				pair[1] = right[rightIndex];
				pair = DispatchSortByType(pair, column + 1);
				CopyRowsInto(merged, pair, position);
				position += 2;
				leftIndex++;
				rightIndex++;
				count++;
			}
			else
			{
				merged[position++] = right[rightIndex++];
			}
		}
		return merged;
	}

	/// <summary>
	/// Same split-and-merge as the int version, ordering DateTime cells from earliest to latest.
	/// </summary>
	public object[][] MergeSortDateTime(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int middle = rows.Length / 2;
		int position = 0;
		object[][] left = CopyRowRange(rows, 0, middle);
		object[][] right = CopyRowRange(rows, middle, rows.Length);
		left = MergeSortDateTime(left, column);
		right = MergeSortDateTime(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int count = 0; count < left.Length + right.Length; count++)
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
			DateTime leftDate = (DateTime)left[leftIndex][column];
			DateTime rightDate = (DateTime)right[rightIndex][column];
			// DateTime comparison looks only at Ticks, so values of different Kind with the same
			// ticks count as equal and go to the tie-break.
			if (leftDate < rightDate)
			{
				merged[position++] = left[leftIndex++];
			}
			else if (column + 1 <= nvi && leftDate == rightDate)
			{
				object[][] pair = new object[2][];
				pair[0] = left[leftIndex];
				pair[1] = right[rightIndex];
				pair = DispatchSortByType(pair, column + 1);
				CopyRowsInto(merged, pair, position);
				position += 2;
				leftIndex++;
				rightIndex++;
				count++;
			}
			else
			{
				merged[position++] = right[rightIndex++];
			}
		}
		return merged;
	}

	/// <summary>
	/// Mirror of MergeSortInt with greater-than, so the largest int is written first.
	/// </summary>
	public object[][] MergeSortIntDescending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int middle = rows.Length / 2;
		int position = 0;
		object[][] left = CopyRowRange(rows, 0, middle);
		object[][] right = CopyRowRange(rows, middle, rows.Length);
		left = MergeSortIntDescending(left, column);
		right = MergeSortIntDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int count = 0; count < left.Length + right.Length; count++)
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
			// Equal keys with no further column again take the right row first, as in the
			// ascending case.
			if (leftValue > rightValue)
			{
				merged[position++] = left[leftIndex++];
			}
			else if (column + 1 <= nvi && leftValue == rightValue)
			{
				object[][] pair = new object[2][];
				pair[0] = left[leftIndex];
				pair[1] = right[rightIndex];
				pair = DispatchSortByType(pair, column + 1);
				CopyRowsInto(merged, pair, position);
				position += 2;
				leftIndex++;
				rightIndex++;
				count++;
			}
			else
			{
				merged[position++] = right[rightIndex++];
			}
		}
		return merged;
	}

	/// <summary>
	/// Mirror of MergeSortString with CompareTo greater than zero, so the text that sorts last
	/// under the current culture comes first.
	/// </summary>
	public object[][] MergeSortStringDescending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int middle = rows.Length / 2;
		int position = 0;
		object[][] left = CopyRowRange(rows, 0, middle);
		object[][] right = CopyRowRange(rows, middle, rows.Length);
		left = MergeSortStringDescending(left, column);
		right = MergeSortStringDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int count = 0; count < left.Length + right.Length; count++)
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
			string leftText = (string)left[leftIndex][column];
			string rightText = (string)right[rightIndex][column];
			if (leftText.CompareTo(rightText) > 0)
			{
				merged[position++] = left[leftIndex++];
			}
			else if (column + 1 <= nvi && leftText == rightText)
			{
				object[][] pair = new object[2][];
				pair[0] = left[leftIndex];
				pair[1] = right[rightIndex];
				pair = DispatchSortByType(pair, column + 1);
				CopyRowsInto(merged, pair, position);
				position += 2;
				leftIndex++;
				rightIndex++;
				count++;
			}
			else
			{
				merged[position++] = right[rightIndex++];
			}
		}
		return merged;
	}

	/// <summary>
	/// Mirror of MergeSortDouble, largest value first; NaN still falls through to the else branch.
	/// </summary>
	public object[][] MergeSortDoubleDescending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int middle = rows.Length / 2;
		int position = 0;
		object[][] left = CopyRowRange(rows, 0, middle);
		object[][] right = CopyRowRange(rows, middle, rows.Length);
		left = MergeSortDoubleDescending(left, column);
		right = MergeSortDoubleDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int count = 0; count < left.Length + right.Length; count++)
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
			else if (column + 1 <= nvi && leftValue == rightValue)
			{
				object[][] pair = new object[2][];
				pair[0] = left[leftIndex];
				pair[1] = right[rightIndex];
				pair = DispatchSortByType(pair, column + 1);
				CopyRowsInto(merged, pair, position);
				position += 2;
				leftIndex++;
				rightIndex++;
				count++;
			}
			else
			{
				merged[position++] = right[rightIndex++];
			}
		}
		return merged;
	}

	/// <summary>
	/// Mirror of MergeSortDateTime, latest value first.
	/// </summary>
	public object[][] MergeSortDateTimeDescending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int middle = rows.Length / 2;
		int position = 0;
		object[][] left = CopyRowRange(rows, 0, middle);
		object[][] right = CopyRowRange(rows, middle, rows.Length);
		left = MergeSortDateTimeDescending(left, column);
		right = MergeSortDateTimeDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int count = 0; count < left.Length + right.Length; count++)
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
			DateTime leftDate = (DateTime)left[leftIndex][column];
			DateTime rightDate = (DateTime)right[rightIndex][column];
			// For a tie the next column is sorted by its own direction from nvk, not necessarily
			// descending.
			if (leftDate > rightDate)
			{
				merged[position++] = left[leftIndex++];
			}
			else if (column + 1 <= nvi && leftDate == rightDate)
			{
				object[][] pair = new object[2][];
				pair[0] = left[leftIndex];
				pair[1] = right[rightIndex];
				pair = DispatchSortByType(pair, column + 1);
				CopyRowsInto(merged, pair, position);
				position += 2;
				leftIndex++;
				rightIndex++;
				count++;
			}
			else
			{
				merged[position++] = right[rightIndex++];
			}
		}
		return merged;
	}

	/// <summary>
	/// Sorts the whole of nvh through the dispatcher, so type and direction come from the column
	/// metadata, then replaces nvh with the returned array.
	/// </summary>
	public override void SortRows(int firstRow, int lastRow, int column)
	{
		nvh = DispatchSortByType(nvh, column);
	}

	/// <summary>
	/// Forces the ascending int sort on nvh whatever nvj and nvk hold for the column; only the
	/// tie-breaks on later columns consult the metadata.
	/// </summary>
	public void SortIntColumns(int firstRow, int lastRow, int column)
	{
		nvh = MergeSortInt(nvh, column);
	}

	public void SortDoubleColumns(int firstRow, int lastRow, int column)
	{
		nvh = MergeSortDouble(nvh, column);
	}

	public void SortDateTimeColumns(int firstRow, int lastRow, int column)
	{
		nvh = MergeSortDateTime(nvh, column);
	}

	public void SortStringColumns(int firstRow, int lastRow, int column)
	{
		nvh = MergeSortString(nvh, column);
	}

	/// <summary>
	/// Behaves the same as SortRows.
	/// </summary>
	public void SortColumnsByType(int firstRow, int lastRow, int column)
	{
		nvh = DispatchSortByType(nvh, column);
	}

	/// <summary>
	/// Forces the descending int sort on nvh regardless of the column's stored order.
	/// </summary>
	public void SortIntDescendingColumns(int firstRow, int lastRow, int column)
	{
		nvh = MergeSortIntDescending(nvh, column);
	}

	public void SortDoubleDescendingColumns(int firstRow, int lastRow, int column)
	{
		nvh = MergeSortDoubleDescending(nvh, column);
	}

	public void SortDateTimeDescendingColumns(int firstRow, int lastRow, int column)
	{
		nvh = MergeSortDateTimeDescending(nvh, column);
	}

	public void SortStringDescendingColumns(int firstRow, int lastRow, int column)
	{
		nvh = MergeSortStringDescending(nvh, column);
	}

	/// <summary>
	/// Both accessors throw NotSupportedException, so this sorter exposes no range.
	/// </summary>
	public IXLSRange CurrentRange
	{
		get
		{
			throw new NotSupportedException(RecordTableEnumerator.b("", 9));
		}
		set
		{
			throw new NotSupportedException(RecordTableEnumerator.b("", 11));
		}
	}
}
