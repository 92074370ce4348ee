/*
 * Sorts a table of rows in place by one column, using a quicksort that groups keys equal to the
 * pivot into a middle block. There is one variant for each pair of key type (int, double, string,
 * DateTime) and direction. Sort hands control to SortByElementType, which reads the key type from
 * prx[0] and the direction from pry[0], then sorts every row from 0 to the last. All variants read
 * cells as prv[row][column] and pass pairs of row indices to __nd4735e3a265e16eee03f5971, which
 * the partition logic treats as exchanging those two rows.
 */
using System;

internal class ColumnSorter : ColumnSorterBase
{
	public ColumnSorter(object[][] rows, Type[] types, global::MellaRio.OrderBy[] orders, global::System.Drawing.Color[] colors)
		: base(rows, types, orders, colors)
	{
	}

	/// <summary>
	/// Sorts rows left through right, both inclusive, by the int in column, smallest first. The
	/// last row's value is the pivot. Rows equal to the pivot are parked at both ends of the range
	/// during partitioning and then moved next to the pivot, so neither recursive call sees them
	/// again.
	/// </summary>
	public void SortIntAscending(int left, int right, int column)
	{
		// A range of zero or one row is already sorted, and this check also ends the recursion.
		if (right <= left)
		{
			return;
		}
		// Unboxing requires each cell in the column to hold a boxed int exactly, otherwise
		// InvalidCastException is thrown.
		int pivot = (int)prv[right][column];
		int i = left - 1;
		int j = right;
		int p = left - 1;
		int q = right;
		while (true)
		{
			// This scan has no index bound: it stops at the pivot row itself at worst, because
			// that value is not less than the pivot.
			while ((int)prv[++i][column] < pivot)
			{
			}
			// The scan toward the left has no such sentinel, so it stops explicitly at left.
			while (pivot <= (int)prv[--j][column])
			{
				if (j == left)
				{
					break;
				}
			}
			// Once the two scans meet or cross, every row before i is below the pivot and every
			// row after j is at or above it.
			if (i >= j)
			{
				break;
			}
			__nd4735e3a265e16eee03f5971(i, j);
			// After the exchange, a left-side value equal to the pivot is moved to the growing
			// block at left..p, and a right-side one to the block at q..right-1.
			if ((int)prv[i][column] == pivot)
			{
				p++;
				__nd4735e3a265e16eee03f5971(p, i);
			}
			if (pivot == (int)prv[j][column])
			{
				q--;
				__nd4735e3a265e16eee03f5971(q, j);
			}
		}
		// Puts the pivot row into its final slot i; j and i then walk outward from it to receive
		// the parked equal rows.
		__nd4735e3a265e16eee03f5971(i, right);
		j = i - 1;
		i++;
		// Moves the equal rows parked at left..p to just before the pivot, and the loop below
		// moves those parked at q+1..right-1 to just after it.
		for (int k = left; k < p; k++, j--)
		{
			__nd4735e3a265e16eee03f5971(k, j);
		}
		for (int k = right - 1; k > q; k--, i++)
		{
			__nd4735e3a265e16eee03f5971(k, i);
		}
		// Example with values [3,1,3,2,3]: the pivot is 3, and the first exchange of rows 0 and 3
		// gives [2,1,3,3,3]. The scans stop at i=2 and j=1, the pivot stays at 2, and the calls
		// recurse on 0..1 and 3..4.
		SortIntAscending(left, j, column);
		SortIntAscending(i, right, column);
	}

	/// <summary>
	/// Same scheme as SortIntAscending, with each cell unboxed as double.
	/// </summary>
	public void SortDoubleAscending(int left, int right, int column)
	{
		if (right <= left)
		{
			return;
		}
		double pivot = (double)prv[right][column];
		int i = left - 1;
		int j = right;
		int p = left - 1;
		int q = right;
		while (true)
		{
			while ((double)prv[++i][column] < pivot)
			{
			}
			while (pivot <= (double)prv[--j][column])
			{
				if (j == left)
				{
					break;
				}
			}
			if (i >= j)
			{
				break;
			}
			__nd4735e3a265e16eee03f5971(i, j);
			if ((double)prv[i][column] == pivot)
			{
				p++;
				__nd4735e3a265e16eee03f5971(p, i);
			}
			if (pivot == (double)prv[j][column])
			{
				q--;
				__nd4735e3a265e16eee03f5971(q, j);
			}
		}
		__nd4735e3a265e16eee03f5971(i, right);
		j = i - 1;
		i++;
		for (int k = left; k < p; k++, j--)
		{
			__nd4735e3a265e16eee03f5971(k, j);
		}
		for (int k = right - 1; k > q; k--, i++)
		{
			__nd4735e3a265e16eee03f5971(k, i);
		}
		SortDoubleAscending(left, j, column);
		SortDoubleAscending(i, right, column);
	}

	/// <summary>
	/// Same scheme as SortIntAscending, with each cell unboxed as DateTime and compared with its
	/// operators.
	/// </summary>
	public void SortDateTimeAscending(int left, int right, int column)
	{
		if (right <= left)
		{
			return;
		}
		DateTime pivot = (DateTime)prv[right][column];
		int i = left - 1;
		int j = right;
		int p = left - 1;
		int q = right;
		while (true)
		{
			while ((DateTime)prv[++i][column] < pivot)
			{
			}
			while (pivot <= (DateTime)prv[--j][column])
			{
				if (j == left)
				{
					break;
				}
			}
			if (i >= j)
			{
				break;
			}
			__nd4735e3a265e16eee03f5971(i, j);
			if ((DateTime)prv[i][column] == pivot)
			{
				p++;
				__nd4735e3a265e16eee03f5971(p, i);
			}
			if (pivot == (DateTime)prv[j][column])
			{
				q--;
				__nd4735e3a265e16eee03f5971(q, j);
			}
		}
		__nd4735e3a265e16eee03f5971(i, right);
		j = i - 1;
		i++;
		for (int k = left; k < p; k++, j--)
		{
			__nd4735e3a265e16eee03f5971(k, j);
		}
		for (int k = right - 1; k > q; k--, i++)
		{
			__nd4735e3a265e16eee03f5971(k, i);
		}
		SortDateTimeAscending(left, j, column);
		SortDateTimeAscending(i, right, column);
	}

	/// <summary>
	/// Orders with string.CompareTo, which is culture-sensitive, but tests equality with ==, which
	/// is ordinal. A null cell reached as the receiver of CompareTo throws NullReferenceException.
	/// </summary>
	public void SortStringAscending(int left, int right, int column)
	{
		if (right <= left)
		{
			return;
		}
		string pivot = (string)prv[right][column];
		int i = left - 1;
		int j = right;
		int p = left - 1;
		int q = right;
		while (true)
		{
			while (((string)prv[++i][column]).CompareTo(pivot) < 0)
			{
			}
			while (pivot.CompareTo((string)prv[--j][column]) <= 0)
			{
				if (j == left)
				{
					break;
				}
			}
			if (i >= j)
			{
				break;
			}
			__nd4735e3a265e16eee03f5971(i, j);
			if ((string)prv[i][column] == pivot)
			{
				p++;
				__nd4735e3a265e16eee03f5971(p, i);
			}
			if (pivot == (string)prv[j][column])
			{
				q--;
				__nd4735e3a265e16eee03f5971(q, j);
			}
		}
		__nd4735e3a265e16eee03f5971(i, right);
		j = i - 1;
		i++;
		for (int k = left; k < p; k++, j--)
		{
			__nd4735e3a265e16eee03f5971(k, j);
		}
		for (int k = right - 1; k > q; k--, i++)
		{
			__nd4735e3a265e16eee03f5971(k, i);
		}
		SortStringAscending(left, j, column);
		SortStringAscending(i, right, column);
	}

	/// <summary>
	/// Mirror of SortIntAscending: every comparison is reversed, so larger values end up first and
	/// the equal-key handling is unchanged.
	/// </summary>
	public void SortIntDescending(int left, int right, int column)
	{
		if (right <= left)
		{
			return;
		}
		int pivot = (int)prv[right][column];
		int i = left - 1;
		int j = right;
		int p = left - 1;
		int q = right;
		while (true)
		{
			while ((int)prv[++i][column] > pivot)
			{
			}
			while (pivot >= (int)prv[--j][column])
			{
				if (j == left)
				{
					break;
				}
			}
			if (i >= j)
			{
				break;
			}
			__nd4735e3a265e16eee03f5971(i, j);
			if ((int)prv[i][column] == pivot)
			{
				p++;
				__nd4735e3a265e16eee03f5971(p, i);
			}
			if (pivot == (int)prv[j][column])
			{
				q--;
				__nd4735e3a265e16eee03f5971(q, j);
			}
		}
		__nd4735e3a265e16eee03f5971(i, right);
		j = i - 1;
		i++;
		for (int k = left; k < p; k++, j--)
		{
			__nd4735e3a265e16eee03f5971(k, j);
		}
		for (int k = right - 1; k > q; k--, i++)
		{
			__nd4735e3a265e16eee03f5971(k, i);
		}
		SortIntDescending(left, j, column);
		SortIntDescending(i, right, column);
	}

	/// <summary>
	/// Descending counterpart of SortDoubleAscending, with the comparisons reversed.
	/// </summary>
	public void SortDoubleDescending(int left, int right, int column)
	{
		if (right <= left)
		{
			return;
		}
		double pivot = (double)prv[right][column];
		int i = left - 1;
		int j = right;
		int p = left - 1;
		int q = right;
		while (true)
		{
			while ((double)prv[++i][column] > pivot)
			{
			}
			while (pivot >= (double)prv[--j][column])
			{
				if (j == left)
				{
					break;
				}
			}
			if (i >= j)
			{
				break;
			}
			__nd4735e3a265e16eee03f5971(i, j);
			if ((double)prv[i][column] == pivot)
			{
				p++;
				__nd4735e3a265e16eee03f5971(p, i);
			}
			if (pivot == (double)prv[j][column])
			{
				q--;
				__nd4735e3a265e16eee03f5971(q, j);
			}
		}
		__nd4735e3a265e16eee03f5971(i, right);
		j = i - 1;
		i++;
		for (int k = left; k < p; k++, j--)
		{
			__nd4735e3a265e16eee03f5971(k, j);
		}
		for (int k = right - 1; k > q; k--, i++)
		{
			__nd4735e3a265e16eee03f5971(k, i);
		}
		SortDoubleDescending(left, j, column);
		SortDoubleDescending(i, right, column);
	}

	/// <summary>
	/// Descending counterpart of SortDateTimeAscending, with the comparisons reversed.
	/// </summary>
	public void SortDateTimeDescending(int left, int right, int column)
	{
		if (right <= left)
		{
			return;
		}
		DateTime pivot = (DateTime)prv[right][column];
		int i = left - 1;
		int j = right;
		int p = left - 1;
		int q = right;
		while (true)
		{
			while ((DateTime)prv[++i][column] > pivot)
			{
			}
			while (pivot >= (DateTime)prv[--j][column])
			{
				if (j == left)
				{
					break;
				}
			}
			if (i >= j)
			{
				break;
			}
			__nd4735e3a265e16eee03f5971(i, j);
			if ((DateTime)prv[i][column] == pivot)
			{
				p++;
				__nd4735e3a265e16eee03f5971(p, i);
			}
			if (pivot == (DateTime)prv[j][column])
			{
				q--;
				__nd4735e3a265e16eee03f5971(q, j);
			}
		}
		__nd4735e3a265e16eee03f5971(i, right);
		j = i - 1;
		i++;
		for (int k = left; k < p; k++, j--)
		{
			__nd4735e3a265e16eee03f5971(k, j);
		}
		for (int k = right - 1; k > q; k--, i++)
		{
			__nd4735e3a265e16eee03f5971(k, i);
		}
		SortDateTimeDescending(left, j, column);
		SortDateTimeDescending(i, right, column);
	}

	/// <summary>
	/// Descending counterpart of SortStringAscending, keeping the same CompareTo ordering and ==
	/// equality test.
	/// </summary>
	public void SortStringDescending(int left, int right, int column)
	{
		if (right <= left)
		{
			return;
		}
		string pivot = (string)prv[right][column];
		int i = left - 1;
		int j = right;
		int p = left - 1;
		int q = right;
		while (true)
		{
			while (((string)prv[++i][column]).CompareTo(pivot) > 0)
			{
			}
			while (pivot.CompareTo((string)prv[--j][column]) >= 0)
			{
				if (j == left)
				{
					break;
				}
			}
			if (i >= j)
			{
				break;
			}
			__nd4735e3a265e16eee03f5971(i, j);
			if ((string)prv[i][column] == pivot)
			{
				p++;
				__nd4735e3a265e16eee03f5971(p, i);
			}
			if (pivot == (string)prv[j][column])
			{
				q--;
				__nd4735e3a265e16eee03f5971(q, j);
			}
		}
		__nd4735e3a265e16eee03f5971(i, right);
		j = i - 1;
		i++;
		for (int k = left; k < p; k++, j--)
		{
			__nd4735e3a265e16eee03f5971(k, j);
		}
		for (int k = right - 1; k > q; k--, i++)
		{
			__nd4735e3a265e16eee03f5971(k, i);
		}
		SortStringDescending(left, j, column);
		SortStringDescending(i, right, column);
	}

	/// <summary>
	/// Passes its arguments to SortByElementType.
	/// </summary>
	public override void Sort(int left, int right, int column)
	{
		SortByElementType(left, right, column);
	}

	/// <summary>
	/// Chooses the variant from the first entries of prx and pry only, whatever column is given. It
	/// always sorts rows 0 through the last, and if prx[0] matches none of the four types, no rows
	/// move.
	/// </summary>
	public void SortByElementType(int left, int right, int column)
	{
		// For an empty prv, last is -1, so the chosen variant returns at once.
		int last = prv.Length - 1;
		bool ascending = pry[0] == global::MellaRio.OrderBy.Ascending;
		if (prx[0] == typeof(int))
		{
			if (ascending)
			{
				SortIntAscending(0, last, column);
			}
			else
			{
				SortIntDescending(0, last, column);
			}
		}
		else if (prx[0] == typeof(double))
		{
			if (ascending)
			{
				SortDoubleAscending(0, last, column);
			}
			else
			{
				SortDoubleDescending(0, last, column);
			}
		}
		else if (prx[0] == typeof(string))
		{
			if (ascending)
			{
				SortStringAscending(0, last, column);
			}
			else
			{
				SortStringDescending(0, last, column);
			}
		}
		else if (prx[0] == typeof(DateTime))
		{
			if (ascending)
			{
				SortDateTimeAscending(0, last, column);
			}
			else
			{
				SortDateTimeDescending(0, last, column);
			}
		}
	}

	/// <summary>
	/// Both accessors throw NotSupportedException, so any read or write of Range fails at run time.
	/// </summary>
	public MellaRio.Core.IXLSRange Range
	{
		get
		{
			throw new global::System.NotSupportedException(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("갑㻆麈樊䖌\ue53d⺏㢑겓강㺗", 4));
		}
		set
		{
			throw new global::System.NotSupportedException(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("갑㻆麈樊䖌\ue53d⺏㢑겓강㺗", 12));
		}
	}
}
