/*
 * Sorts a range of rows in place by one column and breaks ties with later columns, using an
 * insertion sort written once per value type and direction. SortRows hands the range to
 * SortColumn, which reads the column's Type and OrderBy from piy and piz at index column - 1 and
 * picks one of eight typed methods. Each typed method walks rows first+1 to last, calls pjd on the
 * row, then steps it back past earlier rows with pje. When two keys tie and a further column
 * exists, it calls SortColumn on just that pair with the next column, so ties are settled column
 * by column.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;

internal class RecordTableSorter : RecordSorter
{
	/// <summary>
	/// Passes everything straight to RecordSorter; this class keeps no state of its own.
	/// </summary>
	public RecordTableSorter(object[][] rows, Type[] columnTypes, OrderBy[] orders, Color[] colors)
		: base(rows, columnTypes, orders, colors)
	{
	}

	public void SortIntAscending(int first, int last, int column)
	{
		int nextColumn = column + 1;
		// Rows before i are already in order, so row i only has to be carried back to its place
		// within first..i.
		for (int i = first + 1; i <= last; i++)
		{
			this.pjd(i);
			// The key is read once from row i and is not re-read as j falls, so every later
			// comparison uses this same value.
			int value = (int)this.piw[i][column];
			for (int j = i; j > first; j--)
			{
				int previous = (int)this.piw[j - 1][column];
				// Strict less-than means an equal key does not stop the walk; equal keys fall
				// through to the tie-break below.
				if (previous < value)
				{
					break;
				}
				// With keys 3 and 3 and another column still available, the pair is handed to
				// SortColumn on nextColumn; with keys 5 and 3, or with no later column, pje is
				// called on the pair.
				if (nextColumn >= this.pix || value != previous)
				{
					this.pje(j - 1, j);
				}
				else
				{
					// The recursion covers only rows j-1 and j, so a tie costs one two-row sort on
					// the next column.
					this.SortColumn(j - 1, j, nextColumn);
				}
			}
		}
	}

	public void SortDoubleAscending(int first, int last, int column)
	{
		int nextColumn = column + 1;
		for (int i = first + 1; i <= last; i++)
		{
			this.pjd(i);
			double value = (double)this.piw[i][column];
			for (int j = i; j > first; j--)
			{
				double previous = (double)this.piw[j - 1][column];
				if (previous < value)
				{
					break;
				}
				// Same scheme as the int version, except that the walk falls back to pje only once
				// nextColumn is past pix.
				if (nextColumn > this.pix || value != previous)
				{
					this.pje(j - 1, j);
				}
				else
				{
					this.SortColumn(j - 1, j, nextColumn);
				}
			}
		}
	}

	public void SortDateAscending(int first, int last, int column)
	{
		int nextColumn = column + 1;
		for (int i = first + 1; i <= last; i++)
		{
			this.pjd(i);
			DateTime value = (DateTime)this.piw[i][column];
			for (int j = i; j > first; j--)
			{
				DateTime previous = (DateTime)this.piw[j - 1][column];
				if (previous < value)
				{
					break;
				}
				if (nextColumn > this.pix || value != previous)
				{
					this.pje(j - 1, j);
				}
				else
				{
					this.SortColumn(j - 1, j, nextColumn);
				}
			}
		}
	}

	public void SortStringAscending(int first, int last, int column)
	{
		int nextColumn = column + 1;
		for (int i = first + 1; i <= last; i++)
		{
			this.pjd(i);
			// The cast requires every cell in this column to be a string.
			string value = (string)this.piw[i][column];
			for (int j = i; j > first; j--)
			{
				bool move = false;
				string previous = (string)this.piw[j - 1][column];
				double previousNumber;
				double valueNumber;
				// Numeric-looking strings compare as numbers and come before all other text: with
				// "10" before "9" both parse, 10 >= 9, so "9" moves ahead; with "abc" before "7",
				// the 7 moves ahead.
				if (double.TryParse(previous, out previousNumber))
				{
					if (double.TryParse(value, out valueNumber) && previousNumber >= valueNumber)
					{
						move = true;
					}
				}
				else if (double.TryParse(value, out valueNumber))
				{
					move = true;
				}
				else if (previous.CompareTo(value) >= 0)
				{
					move = true;
				}
				if (!move)
				{
					break;
				}
				if (nextColumn > this.pix || value != previous)
				{
					this.pje(j - 1, j);
				}
				else
				{
					this.SortColumn(j - 1, j, nextColumn);
				}
			}
		}
	}

	public void SortColumn(int first, int last, int column)
	{
		Type type = this.piy[column - 1];
		// Any OrderBy value other than Ascending is treated as descending.
		bool descending = this.piz[column - 1] != OrderBy.Ascending;
		// A type other than int, double, string or DateTime leaves the range untouched.
		if (type == typeof(int))
		{
			if (descending)
			{
				this.SortIntDescending(first, last, column);
			}
			else
			{
				this.SortIntAscending(first, last, column);
			}
		}
		else if (type == typeof(double))
		{
			if (descending)
			{
				this.SortDoubleDescending(first, last, column);
			}
			else
			{
				this.SortDoubleAscending(first, last, column);
			}
		}
		else if (type == typeof(string))
		{
			if (descending)
			{
				this.SortStringDescending(first, last, column);
			}
			else
			{
				this.SortStringAscending(first, last, column);
			}
		}
		else if (type == typeof(DateTime))
		{
			if (descending)
			{
				this.SortDateDescending(first, last, column);
			}
			else
			{
				this.SortDateAscending(first, last, column);
			}
		}
	}

	public void SortIntDescending(int first, int last, int column)
	{
		int nextColumn = column + 1;
		for (int i = first + 1; i <= last; i++)
		{
			this.pjd(i);
			int value = (int)this.piw[i][column];
			for (int j = i; j > first; j--)
			{
				int previous = (int)this.piw[j - 1][column];
				// Mirror of the ascending case: the walk stops only at a strictly larger earlier
				// key.
				if (previous > value)
				{
					break;
				}
				if (nextColumn > this.pix || value != previous)
				{
					this.pje(j - 1, j);
				}
				else
				{
					this.SortColumn(j - 1, j, nextColumn);
				}
			}
		}
	}

	public void SortDoubleDescending(int first, int last, int column)
	{
		int nextColumn = column + 1;
		for (int i = first + 1; i <= last; i++)
		{
			this.pjd(i);
			double value = (double)this.piw[i][column];
			for (int j = i; j > first; j--)
			{
				double previous = (double)this.piw[j - 1][column];
				if (previous > value)
				{
					break;
				}
				if (nextColumn > this.pix || value != previous)
				{
					this.pje(j - 1, j);
				}
				else
				{
					this.SortColumn(j - 1, j, nextColumn);
				}
			}
		}
	}

	public void SortDateDescending(int first, int last, int column)
	{
		int nextColumn = column + 1;
		for (int i = first + 1; i <= last; i++)
		{
			this.pjd(i);
			DateTime value = (DateTime)this.piw[i][column];
			for (int j = i; j > first; j--)
			{
				DateTime previous = (DateTime)this.piw[j - 1][column];
				if (previous > value)
				{
					break;
				}
				if (nextColumn > this.pix || value != previous)
				{
					this.pje(j - 1, j);
				}
				else
				{
					this.SortColumn(j - 1, j, nextColumn);
				}
			}
		}
	}

	public void SortStringDescending(int first, int last, int column)
	{
		int nextColumn = column + 1;
		for (int i = first + 1; i <= last; i++)
		{
			this.pjd(i);
			string value = (string)this.piw[i][column];
			for (int j = i; j > first; j--)
			{
				bool move = false;
				string previous = (string)this.piw[j - 1][column];
				double previousNumber;
				double valueNumber;
				// Descending puts text first: a number ahead of a non-numeric string always moves
				// back, and two numbers move when the earlier one is not larger.
				if (double.TryParse(previous, out previousNumber))
				{
					if (!double.TryParse(value, out valueNumber))
					{
						move = true;
					}
					else if (previousNumber <= valueNumber)
					{
						move = true;
					}
				}
				else if (!double.TryParse(value, out valueNumber) && previous.CompareTo(value) <= 0)
				{
					move = true;
				}
				if (!move)
				{
					break;
				}
				if (nextColumn > this.pix || value != previous)
				{
					this.pje(j - 1, j);
				}
				else
				{
					this.SortColumn(j - 1, j, nextColumn);
				}
			}
		}
	}

	/// <summary>
	/// The whole sort is delegated to SortColumn starting from the given column.
	/// </summary>
	public override void SortRows(int first, int last, int column)
	{
		this.SortColumn(first, last, column);
	}

	/// <summary>
	/// Both accessors throw NotSupportedException, so any read or write of Range fails.
	/// </summary>
	public IXLSRange Range
	{
		get
		{
			throw new NotSupportedException("");
		}
		set
		{
			throw new NotSupportedException("");
		}
	}
}
