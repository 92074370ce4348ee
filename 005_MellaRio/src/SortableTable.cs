/*
 * Sorts a table held as jagged object rows by one column, using a recursive top-down merge sort
 * with one method per value type (int, double, string, DateTime) and per direction. SortRows reads
 * the column's Type from iit and its OrderBy from iiu, then dispatches to the matching merge
 * method. SortByColumn and the Apply methods run a sort on the stored rows in iir and replace iir
 * with the result. During each merge, two rows tied on the current column are passed back to
 * SortRows with column + 1 while column + 1 does not exceed iis, so ties cascade rightward across
 * columns. CopyRange and CopyRowsInto move row references between arrays, for splitting the input
 * and for placing tie-broken pairs.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Drawing;

internal partial class SortableTable : SortableTableBase
{
	public SortableTable(object[][] rows, Type[] columnTypes, OrderBy[] orders, Color[] colors)
		: base(rows, columnTypes, orders, colors)
	{
	}

	/// <summary>
	/// Picks a merge method from the column's type and direction. With OrderBy.Ascending, every
	/// type ends up smallest-first, because each chosen method takes the left row when its value
	/// compares lower; any other order gives largest-first. Type and order come from index column -
	/// 1, while cell values are read at rows[i][column]: column 2 uses iit[1] and iiu[1] but
	/// compares row[2].
	/// </summary>
	public object[][] SortRows(object[][] rows, int column)
	{
		Type type = iit[column - 1];
		bool ascending = iiu[column - 1] == OrderBy.Ascending;
		if (type == typeof(int))
		{
			return ascending ? SortIntDescending(rows, column) : SortIntAscending(rows, column);
		}
		if (type == typeof(double))
		{
			return ascending ? SortDoubleAscending(rows, column) : SortDoubleDescending(rows, column);
		}
		if (type == typeof(string))
		{
			return ascending ? SortStringDescending(rows, column) : SortStringAscending(rows, column);
		}
		if (type == typeof(DateTime))
		{
			return ascending ? SortDateAscending(rows, column) : SortDateDescending(rows, column);
		}
		// A column type other than the four handled yields an empty array rather than the input
		// rows.
		return new object[0][];
	}

	/// <summary>
	/// Copies the row references at indices start through end - 1 into a new array of length end -
	/// start. When start equals end the result is empty, and the rows themselves are shared, not
	/// cloned.
	/// </summary>
	public object[][] CopyRange(object[][] rows, int start, int end)
	{
		object[][] result = new object[end - start][];
		int position = 0;
		for (int index = start; index < end; index++)
		{
			result[position++] = rows[index];
		}
		return result;
	}

	/// <summary>
	/// Writes source's rows into target from position onward. Position is a by-value copy, so the
	/// caller must advance its own index by source.Length; the merges add 2.
	/// </summary>
	public void CopyRowsInto(object[][] target, object[][] source, int position)
	{
		for (int i = 0; i < source.Length; i++)
		{
			target[position++] = source[i];
		}
	}

	/// <summary>
	/// Merge sort on int cells that places the smaller value first, giving smallest-to-largest
	/// order; SortRows uses it for ascending int columns. Arrays of 0 or 1 rows are returned as is.
	/// Otherwise both halves are sorted recursively and merged into a fresh array.
	/// </summary>
	public object[][] SortIntDescending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		// Odd lengths put the extra row in the right half, so 5 rows split as 2 and 3.
		int middle = rows.Length / 2;
		int position = 0;
		object[][] left = CopyRange(rows, 0, middle);
		object[][] right = CopyRange(rows, middle, rows.Length);
		left = SortIntDescending(left, column);
		right = SortIntDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		// Step counts placed rows, so the loop ends once left.Length + right.Length rows are in
		// result.
		for (int step = 0; step < left.Length + right.Length; step++)
		{
			// Once one half is used up, the rest of the other half is copied in order.
			if (leftIndex == left.Length)
			{
				result[position++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			if (rightIndex == right.Length)
			{
				result[position++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			// Cells are unboxed as int, so a cell of another type throws InvalidCastException and
			// a null cell throws NullReferenceException.
			int leftValue = (int)left[leftIndex][column];
			int rightValue = (int)right[rightIndex][column];
			if (leftValue < rightValue)
			{
				result[position++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			// Equal keys are broken by the next column when column + 1 <= iis: both rows are
			// re-sorted on column + 1 and placed together, advancing both indices. Because two
			// rows land in one iteration, step is bumped an extra time. For example, a left head
			// of 7 and a right head of 7 at column 1, with iis at 3, are ordered by column 2.
			if (column + 1 <= iis && leftValue == rightValue)
			{
				object[][] tied = new object[2][];
				tied[0] = left[leftIndex];
				tied[1] = right[rightIndex];
				// SortRows on this 2-row array runs a merge on column + 1, which itself recurses
				// again if the next column also ties.
				tied = SortRows(tied, column + 1);
				CopyRowsInto(result, tied, position);
				position += 2;
				leftIndex++;
				rightIndex++;
				step++;
				continue;
			}
			// Reached when the right value is smaller, or equal with no further column to compare.
			// Equal keys then take the right row first, so the merge does not keep input order for
			// ties.
			result[position++] = right[rightIndex];
			rightIndex++;
		}
		return result;
	}

	/// <summary>
	/// Same merge as the int version, but on string cells via string.CompareTo, which is
	/// culture-sensitive. The row comparing lower goes first, so the result runs A to Z under the
	/// current culture; SortRows uses it for ascending string columns.
	/// </summary>
	public object[][] SortStringDescending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int position = 0;
		int middle = rows.Length / 2;
		object[][] left = CopyRange(rows, 0, middle);
		object[][] right = CopyRange(rows, middle, rows.Length);
		left = SortStringDescending(left, column);
		right = SortStringDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int step = 0; step < left.Length + right.Length; step++)
		{
			if (leftIndex == left.Length)
			{
				result[position++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			if (rightIndex == right.Length)
			{
				result[position++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			// A null left cell throws NullReferenceException when CompareTo is called on it.
			string leftValue = (string)left[leftIndex][column];
			string rightValue = (string)right[rightIndex][column];
			if (leftValue.CompareTo(rightValue) < 0)
			{
				result[position++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			// The tie test uses ==, which is ordinal, while the ordering uses culture comparison.
			// Strings that CompareTo reports as 0 but that differ ordinally skip the next-column
			// tie-break and take the right row.
			if (column + 1 <= iis && leftValue == rightValue)
			{
				object[][] tied = new object[2][];
				tied[0] = left[leftIndex];
				tied[1] = right[rightIndex];
				tied = SortRows(tied, column + 1);
				CopyRowsInto(result, tied, position);
				position += 2;
				leftIndex++;
				rightIndex++;
				step++;
				continue;
			}
			result[position++] = right[rightIndex];
			rightIndex++;
		}
		return result;
	}

	/// <summary>
	/// Merge sort on double cells, smaller value first; SortRows uses it for ascending double
	/// columns.
	/// </summary>
	public object[][] SortDoubleAscending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int position = 0;
		int middle = rows.Length / 2;
		object[][] left = CopyRange(rows, 0, middle);
		object[][] right = CopyRange(rows, middle, rows.Length);
		left = SortDoubleAscending(left, column);
		right = SortDoubleAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int step = 0; step < left.Length + right.Length; step++)
		{
			if (leftIndex == left.Length)
			{
				result[position++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			if (rightIndex == right.Length)
			{
				result[position++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			// Unboxing needs a boxed double, so a boxed int or float in the cell throws
			// InvalidCastException.
			double leftValue = (double)left[leftIndex][column];
			double rightValue = (double)right[rightIndex][column];
			// With NaN, both < and == are false, so a NaN on either side sends the right row
			// first.
			if (leftValue < rightValue)
			{
				result[position++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			if (column + 1 <= iis && leftValue == rightValue)
			{
				object[][] tied = new object[2][];
				tied[0] = left[leftIndex];
				tied[1] = right[rightIndex];
				tied = SortRows(tied, column + 1);
				CopyRowsInto(result, tied, position);
				position += 2;
				leftIndex++;
				rightIndex++;
				step++;
				continue;
			}
			result[position++] = right[rightIndex];
			rightIndex++;
		}
		return result;
	}

	/// <summary>
	/// Merge sort on DateTime cells, earlier value first; SortRows uses it for ascending date
	/// columns.
	/// </summary>
	public object[][] SortDateAscending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int position = 0;
		int middle = rows.Length / 2;
		object[][] left = CopyRange(rows, 0, middle);
		object[][] right = CopyRange(rows, middle, rows.Length);
		left = SortDateAscending(left, column);
		right = SortDateAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int step = 0; step < left.Length + right.Length; step++)
		{
			if (leftIndex == left.Length)
			{
				result[position++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			if (rightIndex == right.Length)
			{
				result[position++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			if (left[leftIndex] == null || right[rightIndex] == null)
			{
				continue;
			}
			DateTime leftValue = (DateTime)left[leftIndex][column];
			DateTime rightValue = (DateTime)right[rightIndex][column];
			// DateTime comparison uses only Ticks, so values with a different Kind but equal ticks
			// count as equal and go to the next-column tie-break.
			if (leftValue < rightValue)
			{
				result[position++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			if (column + 1 <= iis && leftValue == rightValue)
			{
				object[][] tied = new object[2][];
				tied[0] = left[leftIndex];
				tied[1] = right[rightIndex];
				tied = SortRows(tied, column + 1);
				CopyRowsInto(result, tied, position);
				position += 2;
				leftIndex++;
				rightIndex++;
				step++;
				continue;
			}
			result[position++] = right[rightIndex];
			rightIndex++;
		}
		return result;
	}

	/// <summary>
	/// Merge sort on int cells that takes the larger value first, giving largest-to-smallest order;
	/// SortRows uses it when the column's order is not OrderBy.Ascending.
	/// </summary>
	public object[][] SortIntAscending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int middle = rows.Length / 2;
		int position = 0;
		object[][] left = CopyRange(rows, 0, middle);
		object[][] right = CopyRange(rows, middle, rows.Length);
		left = SortIntAscending(left, column);
		right = SortIntAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int step = 0; step < left.Length + right.Length; step++)
		{
			if (leftIndex == left.Length)
			{
				result[position++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			if (rightIndex == right.Length)
			{
				result[position++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			int leftValue = (int)left[leftIndex][column];
			int rightValue = (int)right[rightIndex][column];
			if (leftValue > rightValue)
			{
				result[position++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			if (column + 1 <= iis && leftValue == rightValue)
			{
				object[][] tied = new object[2][];
				tied[0] = left[leftIndex];
				tied[1] = right[rightIndex];
				tied = SortRows(tied, column + 1);
				CopyRowsInto(result, tied, position);
				position += 2;
				leftIndex++;
				rightIndex++;
				step++;
				continue;
			}
			result[position++] = right[rightIndex];
			rightIndex++;
		}
		return result;
	}

	/// <summary>
	/// Culture-sensitive merge that takes the string comparing higher first, so the result runs Z
	/// to A; this is the non-ascending string path of SortRows.
	/// </summary>
	public object[][] SortStringAscending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int position = 0;
		int middle = rows.Length / 2;
		object[][] left = CopyRange(rows, 0, middle);
		object[][] right = CopyRange(rows, middle, rows.Length);
		left = SortStringAscending(left, column);
		right = SortStringAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int step = 0; step < left.Length + right.Length; step++)
		{
			if (leftIndex == left.Length)
			{
				result[position++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			if (rightIndex == right.Length)
			{
				result[position++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			string leftValue = (string)left[leftIndex][column];
			string rightValue = (string)right[rightIndex][column];
			if (leftValue.CompareTo(rightValue) > 0)
			{
				result[position++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			if (column + 1 <= iis && leftValue == rightValue)
			{
				object[][] tied = new object[2][];
				tied[0] = left[leftIndex];
				tied[1] = right[rightIndex];
				tied = SortRows(tied, column + 1);
				CopyRowsInto(result, tied, position);
				position += 2;
				leftIndex++;
				rightIndex++;
				step++;
				continue;
			}
			result[position++] = right[rightIndex];
			rightIndex++;
		}
		return result;
	}

	/// <summary>
	/// Merge sort that places the largest double first; this is the non-ascending double path of
	/// SortRows.
	/// </summary>
	public object[][] SortDoubleDescending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int position = 0;
		int middle = rows.Length / 2;
		object[][] left = CopyRange(rows, 0, middle);
		object[][] right = CopyRange(rows, middle, rows.Length);
		left = SortDoubleDescending(left, column);
		right = SortDoubleDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int step = 0; step < left.Length + right.Length; step++)
		{
			if (leftIndex == left.Length)
			{
				result[position++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			if (rightIndex == right.Length)
			{
				result[position++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			double leftValue = (double)left[leftIndex][column];
			double rightValue = (double)right[rightIndex][column];
			if (leftValue > rightValue)
			{
				result[position++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			if (column + 1 <= iis && leftValue == rightValue)
			{
				object[][] tied = new object[2][];
				tied[0] = left[leftIndex];
				tied[1] = right[rightIndex];
				tied = SortRows(tied, column + 1);
				CopyRowsInto(result, tied, position);
				position += 2;
				leftIndex++;
				rightIndex++;
				step++;
				continue;
			}
			result[position++] = right[rightIndex];
			rightIndex++;
		}
		return result;
	}

	/// <summary>
	/// Merge sort that places the latest DateTime first; this is the non-ascending date path of
	/// SortRows.
	/// </summary>
	public object[][] SortDateDescending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int position = 0;
		int middle = rows.Length / 2;
		object[][] left = CopyRange(rows, 0, middle);
		object[][] right = CopyRange(rows, middle, rows.Length);
		left = SortDateDescending(left, column);
		right = SortDateDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int step = 0; step < left.Length + right.Length; step++)
		{
			if (leftIndex == left.Length)
			{
				result[position++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			if (rightIndex == right.Length)
			{
				result[position++] = left[leftIndex];
				leftIndex++;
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
				result[position++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			if (column + 1 <= iis && leftValue == rightValue)
			{
				object[][] tied = new object[2][];
				tied[0] = left[leftIndex];
				tied[1] = right[rightIndex];
				tied = SortRows(tied, column + 1);
				CopyRowsInto(result, tied, position);
				position += 2;
				leftIndex++;
				rightIndex++;
				step++;
				continue;
			}
			result[position++] = right[rightIndex];
			rightIndex++;
		}
		return result;
	}

	/// <summary>
	/// Sorts the whole stored row array iir by column through SortRows and replaces iir with the
	/// new array. The rows are reordered references, not copies.
	/// </summary>
	public override void SortByColumn(int firstRow, int lastRow, int column)
	{
		iir = SortRows(iir, column);
	}

	/// <summary>
	/// Each Apply method runs one merge sort directly on iir, bypassing the type and order lookup
	/// in SortRows, and stores the new array back. The next-column tie-break inside the merge still
	/// goes through SortRows.
	/// </summary>
	public void ApplyIntDescending(int firstRow, int lastRow, int column)
	{
		iir = SortIntDescending(iir, column);
	}

	public void ApplyDoubleAscending(int firstRow, int lastRow, int column)
	{
		iir = SortDoubleAscending(iir, column);
	}

	public void ApplyDateAscending(int firstRow, int lastRow, int column)
	{
		iir = SortDateAscending(iir, column);
	}

	public void ApplyStringDescending(int firstRow, int lastRow, int column)
	{
		iir = SortStringDescending(iir, column);
	}

	/// <summary>
	/// Behaves the same as SortByColumn, taking its type and direction from iit and iiu.
	/// </summary>
	public void ApplySortByColumn(int firstRow, int lastRow, int column)
	{
		iir = SortRows(iir, column);
	}

	public void ApplyIntAscending(int firstRow, int lastRow, int column)
	{
		iir = SortIntAscending(iir, column);
	}

	public void ApplyDoubleDescending(int firstRow, int lastRow, int column)
	{
		iir = SortDoubleDescending(iir, column);
	}

	public void ApplyDateDescending(int firstRow, int lastRow, int column)
	{
		iir = SortDateDescending(iir, column);
	}

	public void ApplyStringAscending(int firstRow, int lastRow, int column)
	{
		iir = SortStringAscending(iir, column);
	}

	/// <summary>
	/// Both accessors throw NotSupportedException with a message built by RecordTableEnumerator.b,
	/// so any read or write of Range fails.
	/// </summary>
	public IXLSRange Range
	{
		get
		{
			throw new NotSupportedException(RecordTableEnumerator.b("", 19));
		}
		set
		{
			throw new NotSupportedException(RecordTableEnumerator.b("", 9));
		}
	}
}
