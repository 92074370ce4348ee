/*
 * Sorts a jagged table of rows, each row an object array, by one column using a top-down merge
 * sort. SortByColumn picks an int, double, string or DateTime comparison and an ascending or
 * descending direction from per-column settings held by the base class. Each typed sort splits the
 * rows through CopyRows, sorts both halves recursively and merges them. When two rows tie, just
 * that pair goes back through SortByColumn on the next column, so ties pass to the right until the
 * limit in nvs. The Reorder and ResetOrder methods sort the shared nvr table and store the
 * resulting new array back into nvr.
 */
using System;
using ns18=MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// The class declares no fields of its own; it reads nvs, nvt and nvu and replaces nvr, all
/// declared in RowSorterBase.
/// </summary>
internal class RowSorter : RowSorterBase
{
	/// <summary>
	/// All four arrays go straight to the base constructor; nothing else is set up here.
	/// </summary>
	public RowSorter(
		object[][] data,
		Type[] types,
		MellaRio.OrderBy[] orders,
		System.Drawing.Color[] colors
	) : base(
		data,
		types,
		orders,
		colors
	)
	{
	}

	/// <summary>
	/// The column number is used two ways: the type and direction are read from nvt and nvu at
	/// column - 1, while row cells are read at column itself. So column 1 takes its settings from
	/// the first entry but compares element 1 of each row, and column must be at least 1.
	/// </summary>
	public object[][] SortByColumn(
		object[][] rows,
		int column
	)
	{
		Type type = nvt[column - 1];
		bool ascending = nvu[column - 1] == MellaRio.OrderBy.Ascending;
		if (type == typeof(int))
		{
			return ascending ? MergeSortInts(rows, column) : MergeSortIntsDescending(rows, column);
		}
		if (type == typeof(double))
		{
			return ascending ? MergeSortDoubles(rows, column) : MergeSortDoublesDescending(rows, column);
		}
		if (type == typeof(string))
		{
			return ascending ? MergeSortStrings(rows, column) : MergeSortStringsDescending(rows, column);
		}
		if (type == typeof(DateTime))
		{
			return ascending ? MergeSortDates(rows, column) : MergeSortDatesDescending(rows, column);
		}
		// A column type other than the four handled yields an empty array instead of the rows, so
		// a caller that assigns the result replaces its table with nothing.
		return new object[0][];
	}

	/// <summary>
	/// Returns a new outer array holding rows[start] through rows[end - 1]. end must not be below
	/// start, and rows must be non-empty whenever the range is non-empty, because rows[0] is read
	/// for a length.
	/// </summary>
	public object[][] CopyRows(
		object[][] rows,
		int start,
		int end
	)
	{
		object[][] a = new object[end - start][];
		int b = 0;
		int c = start;
		while (c < end)
		{
			a[b] = new object[rows[0].Length];
			// The array allocated on the line above is replaced here by the input row reference,
			// so the result shares its row arrays with rows and only the outer array is new.
			a[b++] = rows[c];
			c++;
		}
		return a;
	}

	/// <summary>
	/// Writes source's row references into target starting at offset; target needs room for offset
	/// + source.Length entries or the write throws IndexOutOfRangeException.
	/// </summary>
	public void AppendRows(
		object[][] target,
		object[][] source,
		int offset
	)
	{
		int a = 0;
		while (a < source.Length)
		{
			target[offset++] = source[a];
			a++;
		}
	}

	/// <summary>
	/// Ascending sort on int cells. For 0 or 1 rows it returns the same array it was given;
	/// otherwise it returns a new array of equal length and leaves the input array's order
	/// untouched. Every cell compared must be a boxed int: another boxed type throws
	/// InvalidCastException, and null throws NullReferenceException.
	/// </summary>
	public object[][] MergeSortInts(
		object[][] rows,
		int column
	)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		// With 5 rows, middle is 2, so left gets rows 0–1 and right gets rows 2–4.
		int middle = rows.Length / 2;
		int count = 0;
		object[][] left = CopyRows(rows, 0, middle);
		object[][] right = CopyRows(rows, middle, rows.Length);
		left = MergeSortInts(left, column);
		right = MergeSortInts(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		// placed counts rows written and ends the loop; the tie branch adds one extra because it
		// writes two rows in a single pass.
		int placed = 0;
		while (placed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				merged[count++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				merged[count++] = left[leftIndex++];
			}
			else
			{
				int leftValue = (int)left[leftIndex][column];
				int rightValue = (int)right[rightIndex][column];
				if (leftValue < rightValue)
				{
					merged[count++] = left[leftIndex++];
				}
				else if (column + 1 > nvs || leftValue != rightValue)
				{
					merged[count++] = right[rightIndex++];
				}
				else
				{
					// On a tie with a next column, only these two rows are ordered by SortByColumn
					// on column + 1, using that column's own type and direction. Both rows are
					// then written and both indexes advance.
					object[][] tied = new object[2][];
					tied[0] = left[leftIndex];
					tied[1] = right[rightIndex];
					tied = SortByColumn(tied, column + 1);
					AppendRows(merged, tied, count);
					count += 2;
					leftIndex++;
					rightIndex++;
					placed++;
				}
			}
			placed++;
		}
		return merged;
	}

	/// <summary>
	/// Ascending sort on string cells, with the same split, merge and tie flow as the int version.
	/// </summary>
	public object[][] MergeSortStrings(
		object[][] rows,
		int column
	)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int count = 0;
		int middle = rows.Length / 2;
		object[][] left = CopyRows(rows, 0, middle);
		object[][] right = CopyRows(rows, middle, rows.Length);
		left = MergeSortStrings(left, column);
		right = MergeSortStrings(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int placed = 0;
		while (placed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				merged[count++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				merged[count++] = left[leftIndex++];
			}
			else
			{
				string leftValue = (string)left[leftIndex][column];
				string rightValue = (string)right[rightIndex][column];
				// CompareTo is culture-sensitive while the tie test below uses ==, which is
				// ordinal. A null left value throws NullReferenceException here, and a null right
				// value compares below any string, so the right row is taken.
				if (leftValue.CompareTo(rightValue) < 0)
				{
					merged[count++] = left[leftIndex++];
				}
				else if (column + 1 > nvs || !(leftValue == rightValue))
				{
					merged[count++] = right[rightIndex++];
				}
				else
				{
					object[][] tied = new object[2][];
					tied[0] = left[leftIndex];
					tied[1] = right[rightIndex];
					tied = SortByColumn(tied, column + 1);
					AppendRows(merged, tied, count);
					count += 2;
					leftIndex++;
					rightIndex++;
					placed++;
				}
			}
			placed++;
		}
		return merged;
	}

	/// <summary>
	/// Ascending sort on double cells; cells must be boxed doubles.
	/// </summary>
	public object[][] MergeSortDoubles(
		object[][] rows,
		int column
	)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int count = 0;
		int middle = rows.Length / 2;
		object[][] left = CopyRows(rows, 0, middle);
		object[][] right = CopyRows(rows, middle, rows.Length);
		left = MergeSortDoubles(left, column);
		right = MergeSortDoubles(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int placed = 0;
		while (placed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				merged[count++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				merged[count++] = left[leftIndex++];
			}
			else
			{
				double leftValue = (double)left[leftIndex][column];
				double rightValue = (double)right[rightIndex][column];
				// If either value is NaN, < is false and != is true, so the right row is placed at
				// that step.
				if (leftValue < rightValue)
				{
					merged[count++] = left[leftIndex++];
				}
				else if (column + 1 > nvs || leftValue != rightValue)
				{
					merged[count++] = right[rightIndex++];
				}
				else
				{
					object[][] tied = new object[2][];
					tied[0] = left[leftIndex];
					tied[1] = right[rightIndex];
					tied = SortByColumn(tied, column + 1);
					AppendRows(merged, tied, count);
					count += 2;
					leftIndex++;
					rightIndex++;
					placed++;
				}
			}
			placed++;
		}
		return merged;
	}

	/// <summary>
	/// Ascending sort on DateTime cells; the comparison runs only when both current row references
	/// are non-null.
	/// </summary>
	public object[][] MergeSortDates(
		object[][] rows,
		int column
	)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int middle = rows.Length / 2;
		int count = 0;
		object[][] left = CopyRows(rows, 0, middle);
		object[][] right = CopyRows(rows, middle, rows.Length);
		left = MergeSortDates(left, column);
		right = MergeSortDates(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int placed = 0;
		while (placed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				merged[count++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				merged[count++] = left[leftIndex++];
			}
			else if (left[leftIndex] != null && right[rightIndex] != null)
			{
				// DateTime < and == compare Ticks only, so two values that differ only in Kind
				// count as equal and go on to tie-breaking.
				DateTime leftValue = (DateTime)left[leftIndex][column];
				DateTime rightValue = (DateTime)right[rightIndex][column];
				if (leftValue < rightValue)
				{
					merged[count++] = left[leftIndex++];
				}
				else if (column + 1 > nvs || !(leftValue == rightValue))
				{
					merged[count++] = right[rightIndex++];
				}
				else
				{
					object[][] tied = new object[2][];
					tied[0] = left[leftIndex];
					tied[1] = right[rightIndex];
					tied = SortByColumn(tied, column + 1);
					AppendRows(merged, tied, count);
					count += 2;
					leftIndex++;
					rightIndex++;
					placed++;
				}
			}
			placed++;
		}
		return merged;
	}

	/// <summary>
	/// Mirror of the ascending int sort with &gt; deciding the left pick. For example, left [5,3]
	/// merged with right [5,4] and no next column gives right 5, left 5, right 4, left 3.
	/// </summary>
	public object[][] MergeSortIntsDescending(
		object[][] rows,
		int column
	)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int middle = rows.Length / 2;
		int count = 0;
		object[][] left = CopyRows(rows, 0, middle);
		object[][] right = CopyRows(rows, middle, rows.Length);
		left = MergeSortIntsDescending(left, column);
		right = MergeSortIntsDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int placed = 0;
		while (placed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				merged[count++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				merged[count++] = left[leftIndex++];
			}
			else
			{
				int leftValue = (int)left[leftIndex][column];
				int rightValue = (int)right[rightIndex][column];
				if (leftValue > rightValue)
				{
					merged[count++] = left[leftIndex++];
				}
				else if (column + 1 > nvs || leftValue != rightValue)
				{
					merged[count++] = right[rightIndex++];
				}
				else
				{
					object[][] tied = new object[2][];
					tied[0] = left[leftIndex];
					tied[1] = right[rightIndex];
					tied = SortByColumn(tied, column + 1);
					AppendRows(merged, tied, count);
					count += 2;
					leftIndex++;
					rightIndex++;
					placed++;
				}
			}
			placed++;
		}
		return merged;
	}

	/// <summary>
	/// Descending string sort: a CompareTo result above zero takes the left row. The culture-based
	/// ordering and ordinal tie test behave as in the ascending version.
	/// </summary>
	public object[][] MergeSortStringsDescending(
		object[][] rows,
		int column
	)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int middle = rows.Length / 2;
		int count = 0;
		object[][] left = CopyRows(rows, 0, middle);
		object[][] right = CopyRows(rows, middle, rows.Length);
		left = MergeSortStringsDescending(left, column);
		right = MergeSortStringsDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int placed = 0;
		while (placed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				merged[count++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				merged[count++] = left[leftIndex++];
			}
			else
			{
				string leftValue = (string)left[leftIndex][column];
				string rightValue = (string)right[rightIndex][column];
				if (leftValue.CompareTo(rightValue) > 0)
				{
					merged[count++] = left[leftIndex++];
				}
				else if (column + 1 > nvs || !(leftValue == rightValue))
				{
					merged[count++] = right[rightIndex++];
				}
				else
				{
					object[][] tied = new object[2][];
					tied[0] = left[leftIndex];
					tied[1] = right[rightIndex];
					tied = SortByColumn(tied, column + 1);
					AppendRows(merged, tied, count);
					count += 2;
					leftIndex++;
					rightIndex++;
					placed++;
				}
			}
			placed++;
		}
		return merged;
	}

	/// <summary>
	/// Descending double sort; NaN on either side again sends the right row first.
	/// </summary>
	public object[][] MergeSortDoublesDescending(
		object[][] rows,
		int column
	)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int middle = rows.Length / 2;
		int count = 0;
		object[][] left = CopyRows(rows, 0, middle);
		object[][] right = CopyRows(rows, middle, rows.Length);
		left = MergeSortDoublesDescending(left, column);
		right = MergeSortDoublesDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int placed = 0;
		while (placed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				merged[count++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				merged[count++] = left[leftIndex++];
			}
			else
			{
				double leftValue = (double)left[leftIndex][column];
				double rightValue = (double)right[rightIndex][column];
				if (leftValue > rightValue)
				{
					merged[count++] = left[leftIndex++];
				}
				else if (column + 1 > nvs || leftValue != rightValue)
				{
					merged[count++] = right[rightIndex++];
				}
				else
				{
					object[][] tied = new object[2][];
					tied[0] = left[leftIndex];
					tied[1] = right[rightIndex];
					tied = SortByColumn(tied, column + 1);
					AppendRows(merged, tied, count);
					count += 2;
					leftIndex++;
					rightIndex++;
					placed++;
				}
			}
			placed++;
		}
		return merged;
	}

	/// <summary>
	/// Descending DateTime sort, with the same non-null row condition and Tick-only comparison as
	/// the ascending version.
	/// </summary>
	public object[][] MergeSortDatesDescending(
		object[][] rows,
		int column
	)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int middle = rows.Length / 2;
		int count = 0;
		object[][] left = CopyRows(rows, 0, middle);
		object[][] right = CopyRows(rows, middle, rows.Length);
		left = MergeSortDatesDescending(left, column);
		right = MergeSortDatesDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int placed = 0;
		while (placed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				merged[count++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				merged[count++] = left[leftIndex++];
			}
			else if (left[leftIndex] != null && right[rightIndex] != null)
			{
				DateTime leftValue = (DateTime)left[leftIndex][column];
				DateTime rightValue = (DateTime)right[rightIndex][column];
				if (leftValue > rightValue)
				{
					merged[count++] = left[leftIndex++];
				}
				else if (column + 1 > nvs || !(leftValue == rightValue))
				{
					merged[count++] = right[rightIndex++];
				}
				else
				{
					object[][] tied = new object[2][];
					tied[0] = left[leftIndex];
					tied[1] = right[rightIndex];
					tied = SortByColumn(tied, column + 1);
					AppendRows(merged, tied, count);
					count += 2;
					leftIndex++;
					rightIndex++;
					placed++;
				}
			}
			placed++;
		}
		return merged;
	}

	/// <summary>
	/// The left and right bounds are ignored; the whole nvr table is re-sorted by column through
	/// the type and direction lookup, and the new array replaces it.
	/// </summary>
	public override void ResetOrder(
		int left,
		int right,
		int column
	)
	{
		nvr = SortByColumn(nvr, column);
	}

	/// <summary>
	/// Each Reorder method ignores left and right and re-sorts all of nvr with one fixed typed
	/// sort, skipping the lookup in nvt and nvu for this column. Tie-breaks on later columns still
	/// go through SortByColumn and use those columns' settings.
	/// </summary>
	public void ReorderInts(
		int left,
		int right,
		int column
	)
	{
		nvr = MergeSortInts(nvr, column);
	}

	public void ReorderDoubles(
		int left,
		int right,
		int column
	)
	{
		nvr = MergeSortDoubles(nvr, column);
	}

	public void ReorderDates(
		int left,
		int right,
		int column
	)
	{
		nvr = MergeSortDates(nvr, column);
	}

	public void ReorderStrings(
		int left,
		int right,
		int column
	)
	{
		nvr = MergeSortStrings(nvr, column);
	}

	/// <summary>
	/// Same effect as ResetOrder: the sort is chosen from this column's type and direction.
	/// </summary>
	public void ReorderByType(
		int left,
		int right,
		int column
	)
	{
		nvr = SortByColumn(nvr, column);
	}

	/// <summary>
	/// Sorts int cells in descending order over the whole table, like the other descending Reorder
	/// methods.
	/// </summary>
	public void ReorderRowIndexes(
		int left,
		int right,
		int column
	)
	{
		nvr = MergeSortIntsDescending(nvr, column);
	}

	public void ReorderDoublesDescending(
		int left,
		int right,
		int column
	)
	{
		nvr = MergeSortDoublesDescending(nvr, column);
	}

	public void ReorderDatesDescending(
		int left,
		int right,
		int column
	)
	{
		nvr = MergeSortDatesDescending(nvr, column);
	}

	public void ReorderStringsDescending(
		int left,
		int right,
		int column
	)
	{
		nvr = MergeSortStringsDescending(nvr, column);
	}

	/// <summary>
	/// Both accessors throw NotSupportedException, so any read or write of Range fails.
	/// </summary>
	public MellaRio.Core.IXLSRange Range
	{
		get
		{
			throw new NotSupportedException(ns18.RecordTableEnumerator.b("", 0xE));
		}
		set
		{
			throw new NotSupportedException(ns18.RecordTableEnumerator.b("", 0xE));
		}
	}
}
