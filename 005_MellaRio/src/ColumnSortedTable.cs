/*
 * Insertion sort over the inherited Rows jagged array, driven by per-key column types and sort
 * orders. SortRange hands off to SortByColumnType, which picks one of eight typed methods from
 * ColumnTypes[keyIndex - 1] and SortOrders[keyIndex - 1]. Each typed method walks rows firstRow+1
 * to lastRow, reads the key at Rows[row][keyIndex], and moves each row toward firstRow through
 * adjacent SwapRows calls. When two adjacent keys are equal and a further key exists, the pair
 * goes back to SortByColumnType with keyIndex + 1, so later columns break ties recursively.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal class ColumnSortedTable : ArraySorterBase
{
	public ColumnSortedTable(object[][] rows, Type[] columnTypes, OrderBy[] sortOrders, System.Drawing.Color[] colors) : base(rows, columnTypes, sortOrders, colors)
	{
	}

	/// <summary>
	/// Despite the name, keys end up in ascending order, because a row moves up past each neighbour
	/// whose key is greater or equal. For keys 3, 1, 2 from firstRow 0, row 1 swaps to give 1, 3,
	/// 2, then row 2 swaps once to give 1, 2, 3 and stops at 1. Unboxing throws
	/// InvalidCastException if a cell is not a boxed int.
	/// </summary>
	public void SortIntDescending(int firstRow, int lastRow, int keyIndex)
	{
		int column = keyIndex;
		for (int row = firstRow + 1; row <= lastRow; row++)
		{
			this.VisitRow(row);
			int value = (int)this.Rows[row][column];
			int current = row;
			while (current > firstRow && (int)this.Rows[current - 1][column] >= value)
			{
				// Ties go to the next key only while keyIndex + 1 is less than ColumnCount;
				// otherwise equal rows are swapped like unequal ones.
				if (keyIndex + 1 > this.ColumnCount || value != (int)this.Rows[current - 1][column] || keyIndex + 1 >= this.ColumnCount)
				{
					this.SwapRows(current - 1, current);
				}
				else
				{
					this.SortByColumnType(current - 1, current, keyIndex + 1);
				}
				current--;
			}
		}
	}

	public void SortDoubleDescending(int firstRow, int lastRow, int keyIndex)
	{
		int column = keyIndex;
		for (int row = firstRow + 1; row <= lastRow; row++)
		{
			this.VisitRow(row);
			double value = (double)this.Rows[row][column];
			int current = row;
			while (current > firstRow && (double)this.Rows[current - 1][column] >= value)
			{
				// Here, unlike the int version, ties pass to the next key whenever keyIndex + 1
				// does not exceed ColumnCount.
				if (keyIndex + 1 > this.ColumnCount || value != (double)this.Rows[current - 1][column])
				{
					this.SwapRows(current - 1, current);
				}
				else
				{
					this.SortByColumnType(current - 1, current, keyIndex + 1);
				}
				current--;
			}
		}
	}

	public void SortDateDescending(int firstRow, int lastRow, int keyIndex)
	{
		int column = keyIndex;
		for (int row = firstRow + 1; row <= lastRow; row++)
		{
			this.VisitRow(row);
			DateTime value = (DateTime)this.Rows[row][column];
			int current = row;
			while (current > firstRow && (DateTime)this.Rows[current - 1][column] >= value)
			{
				if (keyIndex + 1 > this.ColumnCount || !(value == (DateTime)this.Rows[current - 1][column]))
				{
					this.SwapRows(current - 1, current);
				}
				else
				{
					this.SortByColumnType(current - 1, current, keyIndex + 1);
				}
				current--;
			}
		}
	}

	/// <summary>
	/// Strings are ordered ascending with numeric strings first. If both parse as double, in the
	/// current culture, they compare as numbers; a numeric value always moves above non-numeric
	/// text; two non-numeric strings use string.CompareTo. For example, "9" moves above "10"
	/// because 10 &gt;= 9, even though "10" sorts first as text.
	/// </summary>
	public void SortStringDescending(int firstRow, int lastRow, int keyIndex)
	{
		int column = keyIndex;
		for (int row = firstRow + 1; row <= lastRow; row++)
		{
			this.VisitRow(row);
			string value = (string)this.Rows[row][column];
			// The walk stops at firstRow or at the first neighbour that should stay above, since
			// the rows above are already in order.
			for (int current = row; current > firstRow; current--)
			{
				string previous = (string)this.Rows[current - 1][column];
				double previousNumber;
				double valueNumber;
				bool shouldMove;
				if (double.TryParse(previous, out previousNumber))
				{
					shouldMove = double.TryParse(value, out valueNumber) && previousNumber >= valueNumber;
				}
				else
				{
					shouldMove = double.TryParse(value, out valueNumber) || previous.CompareTo(value) >= 0;
				}
				if (!shouldMove)
				{
					break;
				}
				if (keyIndex + 1 > this.ColumnCount || !(value == previous))
				{
					this.SwapRows(current - 1, current);
				}
				else
				{
					this.SortByColumnType(current - 1, current, keyIndex + 1);
				}
			}
		}
	}

	/// <summary>
	/// Only int, double, string and DateTime keys are sorted; any other type leaves the range
	/// untouched. The Ascending order selects the Descending-named methods, which produce ascending
	/// output, and any other order selects the Ascending-named ones, which produce descending
	/// output.
	/// </summary>
	public void SortByColumnType(int firstRow, int lastRow, int keyIndex)
	{
		if (this.ColumnTypes[keyIndex - 1] == typeof(int))
		{
			if (this.SortOrders[keyIndex - 1] == OrderBy.Ascending)
			{
				this.SortIntDescending(firstRow, lastRow, keyIndex);
				return;
			}
			this.SortIntAscending(firstRow, lastRow, keyIndex);
			return;
		}
		if (this.ColumnTypes[keyIndex - 1] == typeof(double))
		{
			if (this.SortOrders[keyIndex - 1] == OrderBy.Ascending)
			{
				this.SortDoubleDescending(firstRow, lastRow, keyIndex);
				return;
			}
			this.SortDoubleAscending(firstRow, lastRow, keyIndex);
			return;
		}
		if (this.ColumnTypes[keyIndex - 1] == typeof(string))
		{
			if (this.SortOrders[keyIndex - 1] == OrderBy.Ascending)
			{
				this.SortStringDescending(firstRow, lastRow, keyIndex);
				return;
			}
			this.SortStringAscending(firstRow, lastRow, keyIndex);
			return;
		}
		if (this.ColumnTypes[keyIndex - 1] == typeof(DateTime))
		{
			if (this.SortOrders[keyIndex - 1] == OrderBy.Ascending)
			{
				this.SortDateDescending(firstRow, lastRow, keyIndex);
				return;
			}
			this.SortDateAscending(firstRow, lastRow, keyIndex);
		}
	}

	/// <summary>
	/// Keys end up in descending order: a row moves up past each neighbour whose key is less or
	/// equal.
	/// </summary>
	public void SortIntAscending(int firstRow, int lastRow, int keyIndex)
	{
		int column = keyIndex;
		for (int row = firstRow + 1; row <= lastRow; row++)
		{
			this.VisitRow(row);
			int value = (int)this.Rows[row][column];
			int current = row;
			while (current > firstRow && (int)this.Rows[current - 1][column] <= value)
			{
				if (keyIndex + 1 > this.ColumnCount || value != (int)this.Rows[current - 1][column])
				{
					this.SwapRows(current - 1, current);
				}
				else
				{
					this.SortByColumnType(current - 1, current, keyIndex + 1);
				}
				current--;
			}
		}
	}

	public void SortDoubleAscending(int firstRow, int lastRow, int keyIndex)
	{
		int column = keyIndex;
		for (int row = firstRow + 1; row <= lastRow; row++)
		{
			this.VisitRow(row);
			double value = (double)this.Rows[row][column];
			int current = row;
			while (current > firstRow && (double)this.Rows[current - 1][column] <= value)
			{
				if (keyIndex + 1 > this.ColumnCount || value != (double)this.Rows[current - 1][column])
				{
					this.SwapRows(current - 1, current);
				}
				else
				{
					this.SortByColumnType(current - 1, current, keyIndex + 1);
				}
				current--;
			}
		}
	}

	public void SortDateAscending(int firstRow, int lastRow, int keyIndex)
	{
		int column = keyIndex;
		for (int row = firstRow + 1; row <= lastRow; row++)
		{
			this.VisitRow(row);
			DateTime value = (DateTime)this.Rows[row][column];
			int current = row;
			while (current > firstRow && (DateTime)this.Rows[current - 1][column] <= value)
			{
				if (keyIndex + 1 > this.ColumnCount || !(value == (DateTime)this.Rows[current - 1][column]))
				{
					this.SwapRows(current - 1, current);
				}
				else
				{
					this.SortByColumnType(current - 1, current, keyIndex + 1);
				}
				current--;
			}
		}
	}

	/// <summary>
	/// This mirrors SortStringDescending in reverse. Non-numeric text is placed above numeric
	/// strings, numbers run from largest down, and text runs from largest down by CompareTo.
	/// </summary>
	public void SortStringAscending(int firstRow, int lastRow, int keyIndex)
	{
		int column = keyIndex;
		for (int row = firstRow + 1; row <= lastRow; row++)
		{
			this.VisitRow(row);
			string value = (string)this.Rows[row][column];
			for (int current = row; current > firstRow; current--)
			{
				string previous = (string)this.Rows[current - 1][column];
				double previousNumber;
				double valueNumber;
				bool shouldMove;
				if (double.TryParse(previous, out previousNumber))
				{
					shouldMove = !double.TryParse(value, out valueNumber) || previousNumber <= valueNumber;
				}
				else
				{
					shouldMove = !double.TryParse(value, out valueNumber) && previous.CompareTo(value) <= 0;
				}
				if (!shouldMove)
				{
					break;
				}
				if (keyIndex + 1 > this.ColumnCount || !(value == previous))
				{
					this.SwapRows(current - 1, current);
				}
				else
				{
					this.SortByColumnType(current - 1, current, keyIndex + 1);
				}
			}
		}
	}

	public override void SortRange(int firstRow, int lastRow, int keyIndex)
	{
		this.SortByColumnType(firstRow, lastRow, keyIndex);
	}

	/// <summary>
	/// Both accessors throw NotSupportedException, so this table cannot serve as a range selection.
	/// </summary>
	public IXLSRange Selection
	{
		get
		{
			throw new NotSupportedException(RecordTableEnumerator.b("圹⽱ᠳ䅵嵷᡹ᵻ桽ᴿ脁䉃䭅ッ攉뭋㩍㑏㭑歓晕㵗", 3));
		}
		set
		{
			throw new NotSupportedException(RecordTableEnumerator.b("桯嵱崳帵፷᥹Ქᵽ♿㹁⭃㕅⩇搉ܫ崍櫱噷൹坻嚽", 19));
		}
	}
}
