/*
 * Sorts a block of rows of a jagged object table in place with an insertion sort: SortRange hands
 * the range to PartitionByType, which picks the int, double, string or DateTime routine and its
 * ascending or descending variant for the column. Each routine walks the rows from firstRow + 1 to
 * lastRow, calls PrepareRow on each and moves it up by adjacent SwapRows calls while it belongs
 * before its neighbour. When two neighbours tie, that pair is re-sorted by the next column through
 * PartitionByType, so later columns break ties of earlier ones.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;

internal class TypedRowSorter : SortableTableBase
{
	#region Constructors and Destructors
	public TypedRowSorter(object[][] dataTable, Type[] columnsTypes, OrderBy[] orderBy, Color[] colors) : base(dataTable, columnsTypes, orderBy, colors)
	{
	}

	#endregion

	#region Sorting

	/// <summary>
	/// Row i's value is read once, before any swap. For rows 3, 1, 2 starting at row 0: i = 1 swaps
	/// 3 and 1, i = 2 swaps 3 and 2, then 1 &lt; 2 ends the walk, giving 1, 2, 3.
	/// </summary>
	public void PartitionInts(int firstRow, int lastRow, int column)
	{
		for (int i = firstRow + 1; i <= lastRow; i++)
		{
			PrepareRow(i);
			int value = (int)_dataTable[i][column];
			for (int j = i; j > firstRow; j--)
			{
				// Only a strictly smaller value above stops the walk; an equal value is swapped or
				// tie-broken instead of left in place.
				if ((int)_dataTable[j - 1][column] < value)
					break;

				// A tie goes to the next column only when column + 1 is below _columnCount; the
				// other routines also pass it on when column + 1 equals _columnCount.
				if (column + 1 > _columnCount || value != (int)_dataTable[j - 1][column] || column + 1 >= _columnCount)
					SwapRows(j - 1, j);
				else
					PartitionByType(j - 1, j, column + 1);
			}
		}
	}

	public void PartitionDoubles(int firstRow, int lastRow, int column)
	{
		for (int i = firstRow + 1; i <= lastRow; i++)
		{
			PrepareRow(i);
			double value = (double)_dataTable[i][column];
			for (int j = i; j > firstRow; j--)
			{
				if ((double)_dataTable[j - 1][column] < value)
					break;

				if (column + 1 > _columnCount || value != (double)_dataTable[j - 1][column])
					SwapRows(j - 1, j);
				else
					PartitionByType(j - 1, j, column + 1);
			}
		}
	}

	public void PartitionDates(int firstRow, int lastRow, int column)
	{
		for (int i = firstRow + 1; i <= lastRow; i++)
		{
			PrepareRow(i);
			DateTime value = (DateTime)_dataTable[i][column];
			for (int j = i; j > firstRow; j--)
			{
				if ((DateTime)_dataTable[j - 1][column] < value)
					break;

				if (column + 1 > _columnCount || value != (DateTime)_dataTable[j - 1][column])
					SwapRows(j - 1, j);
				else
					PartitionByType(j - 1, j, column + 1);
			}
		}
	}

	/// <summary>
	/// Strings that double.TryParse accepts sort numerically and ahead of other text, which sorts
	/// by the culture-sensitive String.CompareTo. So "9" precedes "10", and "1.0" against "1"
	/// counts as equal for moving but, being unequal strings, is swapped rather than tie-broken.
	/// </summary>
	public void PartitionStrings(int firstRow, int lastRow, int column)
	{
		for (int i = firstRow + 1; i <= lastRow; i++)
		{
			PrepareRow(i);
			string value = (string)_dataTable[i][column];
			for (int j = i; j > firstRow; j--)
			{
				bool move = false;
				string previous = (string)_dataTable[j - 1][column];
				double valueJ;
				double valueIMinus1;

				// If only the row above parses, move stays false and the number stays above the
				// text; if only the current value parses, it moves up past the text.
				if (double.TryParse(previous, out valueIMinus1))
				{
					if (double.TryParse(value, out valueJ))
						move = valueIMinus1 >= valueJ;
				}
				else if (double.TryParse(value, out valueJ))
				{
					move = true;
				}
				else
				{
					move = previous.CompareTo(value) >= 0;
				}

				if (!move)
					break;

				if (column + 1 > _columnCount || value != (string)_dataTable[j - 1][column])
					SwapRows(j - 1, j);
				else
					PartitionByType(j - 1, j, column + 1);
			}
		}
	}

	/// <summary>
	/// Type and order for data column c are read from index c - 1. A type other than the four
	/// handled leaves the range unchanged, and cells must be boxed as exactly the declared type
	/// because each routine unboxes with a direct cast.
	/// </summary>
	public void PartitionByType(int firstRow, int lastRow, int column)
	{
		if (_typesArray[column - 1] == typeof(int))
		{
			if (_orderBy[column - 1] == OrderBy.Ascending)
				PartitionInts(firstRow, lastRow, column);
			else
				PartitionIntsDescending(firstRow, lastRow, column);
		}
		else if (_typesArray[column - 1] == typeof(double))
		{
			if (_orderBy[column - 1] == OrderBy.Ascending)
				PartitionDoubles(firstRow, lastRow, column);
			else
				PartitionDoublesDescending(firstRow, lastRow, column);
		}
		else if (_typesArray[column - 1] == typeof(string))
		{
			if (_orderBy[column - 1] == OrderBy.Ascending)
				PartitionStrings(firstRow, lastRow, column);
			else
				PartitionStringsDescending(firstRow, lastRow, column);
		}
		else if (_typesArray[column - 1] == typeof(DateTime))
		{
			if (_orderBy[column - 1] == OrderBy.Ascending)
				PartitionDates(firstRow, lastRow, column);
			else
				PartitionDatesDescending(firstRow, lastRow, column);
		}
	}

	/// <summary>
	/// Same walk as PartitionInts with the comparison reversed, so the walk stops at the first
	/// strictly larger value above.
	/// </summary>
	public void PartitionIntsDescending(int firstRow, int lastRow, int column)
	{
		for (int i = firstRow + 1; i <= lastRow; i++)
		{
			PrepareRow(i);
			int value = (int)_dataTable[i][column];
			for (int j = i; j > firstRow; j--)
			{
				if ((int)_dataTable[j - 1][column] > value)
					break;

				if (column + 1 > _columnCount || value != (int)_dataTable[j - 1][column])
					SwapRows(j - 1, j);
				else
					PartitionByType(j - 1, j, column + 1);
			}
		}
	}

	public void PartitionDoublesDescending(int firstRow, int lastRow, int column)
	{
		for (int i = firstRow + 1; i <= lastRow; i++)
		{
			PrepareRow(i);
			double value = (double)_dataTable[i][column];
			for (int j = i; j > firstRow; j--)
			{
				if ((double)_dataTable[j - 1][column] > value)
					break;

				if (column + 1 > _columnCount || value != (double)_dataTable[j - 1][column])
					SwapRows(j - 1, j);
				else
					PartitionByType(j - 1, j, column + 1);
			}
		}
	}

	public void PartitionDatesDescending(int firstRow, int lastRow, int column)
	{
		for (int i = firstRow + 1; i <= lastRow; i++)
		{
			PrepareRow(i);
			DateTime value = (DateTime)_dataTable[i][column];
			for (int j = i; j > firstRow; j--)
			{
				if ((DateTime)_dataTable[j - 1][column] > value)
					break;

				if (column + 1 > _columnCount || value != (DateTime)_dataTable[j - 1][column])
					SwapRows(j - 1, j);
				else
					PartitionByType(j - 1, j, column + 1);
			}
		}
	}

	/// <summary>
	/// Reverses the string rules: text moves ahead of numbers, numbers sort largest first and text
	/// by descending CompareTo. A number below text keeps move false and stays put.
	/// </summary>
	public void PartitionStringsDescending(int firstRow, int lastRow, int column)
	{
		for (int i = firstRow + 1; i <= lastRow; i++)
		{
			PrepareRow(i);
			string value = (string)_dataTable[i][column];
			for (int j = i; j > firstRow; j--)
			{
				bool move = false;
				string previous = (string)_dataTable[j - 1][column];
				double valueJ;
				double valueIMinus1;

				if (double.TryParse(previous, out valueIMinus1))
				{
					if (double.TryParse(value, out valueJ))
						move = valueIMinus1 <= valueJ;
					else
						move = true;
				}
				else if (!double.TryParse(value, out valueJ))
				{
					move = previous.CompareTo(value) <= 0;
				}

				if (!move)
					break;

				if (column + 1 > _columnCount || value != (string)_dataTable[j - 1][column])
					SwapRows(j - 1, j);
				else
					PartitionByType(j - 1, j, column + 1);
			}
		}
	}

	public override void SortRange(int firstRow, int lastRow, int column)
	{
		PartitionByType(firstRow, lastRow, column);
	}

	public IXLSRange SourceRange
	{
		get
		{
			throw new NotSupportedException();
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	#endregion
}
