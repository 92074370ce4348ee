/*
 * Sorts the rows of a jagged object table by one column using a recursive merge sort, with one
 * method for each cell type (int, double, string, DateTime) in each direction. SortByColumn picks
 * the method from the inherited per-column type and order arrays. When two rows being merged hold
 * equal values, the merge hands just that pair back to SortByColumn on the next column, so ties
 * cascade rightward until the values differ or no column is left. The Apply methods sort the
 * inherited m_collection and store the result back into it. Rows move by reference; their cells
 * are never copied.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;

/// <summary>
/// Adds the column-driven sorts and the Apply entry points on top of the inherited table state
/// (m_type, m_order, m_columnCount, m_collection).
/// </summary>
internal class ColumnRecordSorter : RecordSorterBase
{
	public ColumnRecordSorter(object[][] data, Type[] types, OrderBy[] orders, Color[] colors) : base(data, types, orders, colors)
	{
	}

	/// <summary>
	/// Returns a new array of the same row references in sorted order. If the column's type is none
	/// of the four handled ones, it returns an empty array rather than the input.
	/// </summary>
	public object[][] SortByColumn(object[][] rows, int column)
	{
		// Type and order are looked up at column - 1, while the sort methods read the cell at
		// rows[i][column]. For column 1, m_type[0] and m_order[0] decide the method, and each
		// row's element 1 is compared.
		if (m_type[column - 1] == typeof(Int32))
		{
			if (m_order[column - 1] == OrderBy.Ascending)
			{
				return SortIntsAscending(rows, column);
			}
			return SortIntsDescending(rows, column);
		}

		if (m_type[column - 1] == typeof(Double))
		{
			if (m_order[column - 1] == OrderBy.Ascending)
			{
				return SortDoublesAscending(rows, column);
			}
			return SortDoublesDescending(rows, column);
		}

		if (m_type[column - 1] == typeof(string))
		{
			if (m_order[column - 1] == OrderBy.Ascending)
			{
				return SortStringsAscending(rows, column);
			}
			return SortStringsDescending(rows, column);
		}

		if (m_type[column - 1] == typeof(DateTime))
		{
			if (m_order[column - 1] == OrderBy.Ascending)
			{
				return SortDatesAscending(rows, column);
			}
			return SortDatesDescending(rows, column);
		}

		return new object[0][];
	}

	/// <summary>
	/// Returns the rows of source from start up to but not including end. Start 2 and end 5 give 3
	/// rows. The returned array holds the same row objects as source, so it is a new outer array
	/// only.
	/// </summary>
	public object[][] CopyRange(object[][] source, int start, int end)
	{
		object[][] result = new object[end - start][];
		int position = 0;
		for (int index = start; index < end; index++)
		{
			result[position] = new object[source[0].Length];
			result[position++] = source[index];
		}
		return result;
	}

	/// <summary>
	/// Writes every row of source into target, starting at index and moving forward. Target must
	/// have source.Length free slots from index, or the write goes out of range.
	/// </summary>
	public void CopyInto(object[][] target, object[][] source, int index)
	{
		for (int position = 0; position < source.Length; position++)
		{
			target[index++] = source[position];
		}
	}

	/// <summary>
	/// Splits rows at the middle, sorts each half recursively, then merges them by the int at
	/// position column. Inputs of zero or one row come back as the same array, not a copy.
	/// </summary>
	public object[][] SortIntsAscending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}

		object[][] result = new object[rows.Length][];
		// Integer division puts the smaller half on the left: 5 rows give middle 2, so the left
		// half has 2 rows and the right half has 3.
		int middle = rows.Length / 2;
		int position = 0;
		object[][] left = CopyRange(rows, 0, middle);
		object[][] right = CopyRange(rows, middle, rows.Length);
		left = SortIntsAscending(left, column);
		right = SortIntsAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;

		// count tracks how many rows have been placed. The loop ends once all left.Length +
		// right.Length rows are in result.
		for (int count = 0; count < left.Length + right.Length; count++)
		{
			// Once one half is used up, the remaining rows of the other half are copied over in
			// order.
			if (leftIndex == left.Length)
			{
				result[position++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				result[position++] = left[leftIndex++];
			}
			else
			{
				// The casts unbox, so each cell must hold a boxed Int32. A null cell or a value of
				// another numeric type throws.
				int leftValue = (int)left[leftIndex][column];
				int rightValue = (int)right[rightIndex][column];
				if (leftValue < rightValue)
				{
					result[position++] = left[leftIndex++];
				}
				else if (column + 1 > m_columnCount || leftValue != rightValue)
				{
					result[position++] = right[rightIndex++];
				}
				else
				{
					// On equal values with a column left over, only these two rows are ordered by
					// SortByColumn(pair, column + 1). That call uses the next column's own type
					// and order. Both rows are then written to result together.
					object[][] pair = new object[2][];
					pair[0] = left[leftIndex];
					pair[1] = right[rightIndex];
					pair = SortByColumn(pair, column + 1);
					CopyInto(result, pair, position);
					position += 2;
					leftIndex++;
					rightIndex++;
					// Two rows were placed in this pass, so count takes an extra step to keep the
					// loop bound in line with position.
					count++;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Same merge as SortIntsAscending, but cells are compared as strings.
	/// </summary>
	public object[][] SortStringsAscending(object[][] rows, int column)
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
		left = SortStringsAscending(left, column);
		right = SortStringsAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;

		for (int count = 0; count < left.Length + right.Length; count++)
		{
			if (leftIndex == left.Length)
			{
				result[position++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				result[position++] = left[leftIndex++];
			}
			else
			{
				string leftValue = (string)left[leftIndex][column];
				string rightValue = (string)right[rightIndex][column];
				// CompareTo compares by the current culture, while the != test below compares
				// ordinally. Two strings the culture ranks as equal but whose characters differ
				// put the right row first with no tie-break.
				if (leftValue.CompareTo(rightValue) < 0)
				{
					result[position++] = left[leftIndex++];
				}
				else if (column + 1 > m_columnCount || leftValue != rightValue)
				{
					result[position++] = right[rightIndex++];
				}
				else
				{
					object[][] pair = new object[2][];
					pair[0] = left[leftIndex];
					pair[1] = right[rightIndex];
					pair = SortByColumn(pair, column + 1);
					CopyInto(result, pair, position);
					position += 2;
					leftIndex++;
					rightIndex++;
					count++;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Same merge as SortIntsAscending, but cells are compared as doubles.
	/// </summary>
	public object[][] SortDoublesAscending(object[][] rows, int column)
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
		left = SortDoublesAscending(left, column);
		right = SortDoublesAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;

		for (int count = 0; count < left.Length + right.Length; count++)
		{
			if (leftIndex == left.Length)
			{
				result[position++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				result[position++] = left[leftIndex++];
			}
			else
			{
				double leftValue = (double)left[leftIndex][column];
				double rightValue = (double)right[rightIndex][column];
				// If either value is NaN, < is false and != is true, so the right row is taken.
				if (leftValue < rightValue)
				{
					result[position++] = left[leftIndex++];
				}
				else if (column + 1 > m_columnCount || leftValue != rightValue)
				{
					result[position++] = right[rightIndex++];
				}
				else
				{
					object[][] pair = new object[2][];
					pair[0] = left[leftIndex];
					pair[1] = right[rightIndex];
					pair = SortByColumn(pair, column + 1);
					CopyInto(result, pair, position);
					position += 2;
					leftIndex++;
					rightIndex++;
					count++;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Same merge as SortIntsAscending, but cells are compared as DateTime values, with an added
	/// check on the row references.
	/// </summary>
	public object[][] SortDatesAscending(object[][] rows, int column)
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
		left = SortDatesAscending(left, column);
		right = SortDatesAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;

		for (int count = 0; count < left.Length + right.Length; count++)
		{
			if (leftIndex == left.Length)
			{
				result[position++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				result[position++] = left[leftIndex++];
			}
			else if (left[leftIndex] != null && right[rightIndex] != null)
			{
				DateTime leftValue = (DateTime)left[leftIndex][column];
				DateTime rightValue = (DateTime)right[rightIndex][column];
				if (leftValue < rightValue)
				{
					result[position++] = left[leftIndex++];
				}
				else if (column + 1 > m_columnCount || leftValue != rightValue)
				{
					result[position++] = right[rightIndex++];
				}
				else
				{
					object[][] pair = new object[2][];
					pair[0] = left[leftIndex];
					pair[1] = right[rightIndex];
					pair = SortByColumn(pair, column + 1);
					CopyInto(result, pair, position);
					position += 2;
					leftIndex++;
					rightIndex++;
					count++;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Mirror of SortIntsAscending that puts larger values first. Ties on the last column still put
	/// the right row first.
	/// </summary>
	public object[][] SortIntsDescending(object[][] rows, int column)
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
		left = SortIntsDescending(left, column);
		right = SortIntsDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;

		for (int count = 0; count < left.Length + right.Length; count++)
		{
			if (leftIndex == left.Length)
			{
				result[position++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				result[position++] = left[leftIndex++];
			}
			else
			{
				int leftValue = (int)left[leftIndex][column];
				int rightValue = (int)right[rightIndex][column];
				// Only a strictly larger left value goes first. An equal value falls through to
				// the tie-break or to the right row.
				if (leftValue > rightValue)
				{
					result[position++] = left[leftIndex++];
				}
				else if (column + 1 > m_columnCount || leftValue != rightValue)
				{
					result[position++] = right[rightIndex++];
				}
				else
				{
					object[][] pair = new object[2][];
					pair[0] = left[leftIndex];
					pair[1] = right[rightIndex];
					pair = SortByColumn(pair, column + 1);
					CopyInto(result, pair, position);
					position += 2;
					leftIndex++;
					rightIndex++;
					count++;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Mirror of SortStringsAscending that puts values later in culture order first.
	/// </summary>
	public object[][] SortStringsDescending(object[][] rows, int column)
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
		left = SortStringsDescending(left, column);
		right = SortStringsDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;

		for (int count = 0; count < left.Length + right.Length; count++)
		{
			if (leftIndex == left.Length)
			{
				result[position++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				result[position++] = left[leftIndex++];
			}
			else
			{
				string leftValue = (string)left[leftIndex][column];
				string rightValue = (string)right[rightIndex][column];
				if (leftValue.CompareTo(rightValue) > 0)
				{
					result[position++] = left[leftIndex++];
				}
				else if (column + 1 > m_columnCount || leftValue != rightValue)
				{
					result[position++] = right[rightIndex++];
				}
				else
				{
					object[][] pair = new object[2][];
					pair[0] = left[leftIndex];
					pair[1] = right[rightIndex];
					pair = SortByColumn(pair, column + 1);
					CopyInto(result, pair, position);
					position += 2;
					leftIndex++;
					rightIndex++;
					count++;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Mirror of SortDoublesAscending that puts larger values first. A NaN on either side again
	/// puts the right row first.
	/// </summary>
	public object[][] SortDoublesDescending(object[][] rows, int column)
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
		left = SortDoublesDescending(left, column);
		right = SortDoublesDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;

		for (int count = 0; count < left.Length + right.Length; count++)
		{
			if (leftIndex == left.Length)
			{
				result[position++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				result[position++] = left[leftIndex++];
			}
			else
			{
				double leftValue = (double)left[leftIndex][column];
				double rightValue = (double)right[rightIndex][column];
				if (leftValue > rightValue)
				{
					result[position++] = left[leftIndex++];
				}
				else if (column + 1 > m_columnCount || leftValue != rightValue)
				{
					result[position++] = right[rightIndex++];
				}
				else
				{
					object[][] pair = new object[2][];
					pair[0] = left[leftIndex];
					pair[1] = right[rightIndex];
					pair = SortByColumn(pair, column + 1);
					CopyInto(result, pair, position);
					position += 2;
					leftIndex++;
					rightIndex++;
					count++;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Mirror of SortDatesAscending that puts later dates first, with the same check that both row
	/// references are non-null.
	/// </summary>
	public object[][] SortDatesDescending(object[][] rows, int column)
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
		left = SortDatesDescending(left, column);
		right = SortDatesDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;

		for (int count = 0; count < left.Length + right.Length; count++)
		{
			if (leftIndex == left.Length)
			{
				result[position++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				result[position++] = left[leftIndex++];
			}
			else if (left[leftIndex] != null && right[rightIndex] != null)
			{
				DateTime leftValue = (DateTime)left[leftIndex][column];
				DateTime rightValue = (DateTime)right[rightIndex][column];
				if (leftValue > rightValue)
				{
					result[position++] = left[leftIndex++];
				}
				else if (column + 1 > m_columnCount || leftValue != rightValue)
				{
					result[position++] = right[rightIndex++];
				}
				else
				{
					object[][] pair = new object[2][];
					pair[0] = left[leftIndex];
					pair[1] = right[rightIndex];
					pair = SortByColumn(pair, column + 1);
					CopyInto(result, pair, position);
					position += 2;
					leftIndex++;
					rightIndex++;
					count++;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// groupBy is used as the column. The sort and direction come from that column's configured
	/// type and order, and m_collection is replaced by the sorted array.
	/// </summary>
	public override void ApplyColumnSort(int flags , int rangeFlags , int groupBy )
	{
		m_collection = SortByColumn(m_collection , groupBy);
	}

	/// <summary>
	/// Sorts m_collection ascending by the int cell at groupBy, whatever the column's configured
	/// order. Tie-breaks on later columns still go through SortByColumn, so they follow their own
	/// configured type and order.
	/// </summary>
	public void ApplyIntSortAscending(int flags , int rangeFlags , int groupBy )
	{
		m_collection = SortIntsAscending(m_collection , groupBy);
	}

	public void ApplyDoubleSortAscending(int flags , int rangeFlags , int groupBy )
	{
		m_collection = SortDoublesAscending(m_collection , groupBy);
	}

	public void ApplyDateSortAscending(int flags , int rangeFlags , int groupBy )
	{
		m_collection = SortDatesAscending(m_collection , groupBy);
	}

	public void ApplyStringSortAscending(int flags , int rangeFlags , int groupBy )
	{
		m_collection = SortStringsAscending(m_collection , groupBy);
	}

	/// <summary>
	/// Does the same as ApplyColumnSort, dispatching through SortByColumn.
	/// </summary>
	public void ApplyColumnSortWithDirection(int flags , int rangeFlags , int groupBy )
	{
		m_collection = SortByColumn(m_collection , groupBy);
	}

	/// <summary>
	/// Sorts m_collection descending by the int cell at groupBy, whatever the column's configured
	/// order.
	/// </summary>
	public void ApplyIntSortDescending(int flags , int rangeFlags , int groupBy )
	{
		m_collection = SortIntsDescending(m_collection , groupBy);
	}

	public void ApplyDoubleSortDescending(int flags , int rangeFlags , int groupBy )
	{
		m_collection = SortDoublesDescending(m_collection , groupBy);
	}

	public void ApplyDateSortDescending(int flags , int rangeFlags , int groupBy )
	{
		m_collection = SortDatesDescending(m_collection , groupBy);
	}

	public void ApplyStringSortDescending(int flags , int rangeFlags , int groupBy )
	{
		m_collection = SortStringsDescending(m_collection , groupBy);
	}

	/// <summary>
	/// Both accessors throw NotSupportedException, so any read or write of Cursor fails at run
	/// time.
	/// </summary>
	public IXLSRange Cursor
	{
		get
		{
			throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}
		set
		{
			throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
	}
}
