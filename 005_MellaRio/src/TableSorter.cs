/*
 * Sorts an array of table rows in place by the values of one column, using a three-way quicksort
 * that gathers keys equal to the pivot so that runs of duplicates are not partitioned over and
 * over. There is one routine for each key type (int, double, string, DateTime) and each direction;
 * every routine reads cells as piw[row][column], casts them to its type and calls pje on pairs of
 * row positions. SortValues forwards to SortDispatch, which picks the routine from piy[0] and
 * piz[0] and runs it over all rows. CurrentRange exists, but both of its accessors throw.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal class TableSorter : RecordSorter
{
	public TableSorter(object[][] rows, Type[] types, OrderBy[] orders, Color[] colors) : base(rows, types, orders, colors)
	{
	}

	/// <summary>
	/// Sorts the inclusive range left..right by ascending int key, using the key in the row at
	/// right as the pivot; a cell that is null or not a boxed int makes the cast throw.
	/// </summary>
	public void SortIntAscending(int left, int right, int column)
	{
		// A range of zero or one rows is already sorted, and this check also ends the recursion
		// when j has fallen below left or i has passed right.
		if (right <= left)
		{
			return;
		}
		int pivot = (int)piw[right][column];
		int i = left - 1;
		int j = right;
		int p = left - 1;
		int q = right;
		while (true)
		{
			// This scan has no bound check; it cannot run past right because the pivot cell at
			// right is not less than itself.
			while ((int)piw[++i][column] < pivot)
			{
			}
			while (pivot <= (int)piw[--j][column])
			{
				// The downward scan needs this stop at left, since nothing below left is sure to
				// end it.
				if (j == left)
				{
					break;
				}
			}
			if (i >= j)
			{
				break;
			}
			pje(i, j);
			// Keys equal to the pivot found by the upward scan are parked at the low end
			// (left..p), and those found by the downward scan at the high end (q..right-1), so
			// that equal keys stay out of both recursive ranges.
			if ((int)piw[i][column] == pivot)
			{
				p++;
				pje(p, i);
			}
			if (pivot == (int)piw[j][column])
			{
				q--;
				pje(q, j);
			}
		}
		// The pivot row goes to the crossing point i, and the two loops then move the parked equal
		// keys from both ends into the middle beside it, leaving j as the last index of smaller
		// keys and i as the first index of larger ones.
		pje(i, right);
		j = i - 1;
		i++;
		for (int k = left; k < p; k++, j--)
		{
			pje(k, j);
		}
		for (int k = right - 1; k > q; k--, i++)
		{
			pje(k, i);
		}
		// For keys 3,1,3,2,3 over 0..4, the first pass exchanges positions 0 and 3 and parks index
		// 3 as equal (q becomes 3), the scans cross at i=2, j=1, and the recursion then runs on
		// 0..1 and 3..4.
		SortIntAscending(left, j, column);
		SortIntAscending(i, right, column);
	}

	public void SortDoubleAscending(int left, int right, int column)
	{
		if (right <= left)
		{
			return;
		}
		// Same partition as the int version, with double keys; == on doubles is exact, so only
		// identical values are gathered as equal.
		double pivot = (double)piw[right][column];
		int i = left - 1;
		int j = right;
		int p = left - 1;
		int q = right;
		while (true)
		{
			while ((double)piw[++i][column] < pivot)
			{
			}
			while (pivot <= (double)piw[--j][column])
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
			pje(i, j);
			if ((double)piw[i][column] == pivot)
			{
				p++;
				pje(p, i);
			}
			if (pivot == (double)piw[j][column])
			{
				q--;
				pje(q, j);
			}
		}
		pje(i, right);
		j = i - 1;
		i++;
		for (int k = left; k < p; k++, j--)
		{
			pje(k, j);
		}
		for (int k = right - 1; k > q; k--, i++)
		{
			pje(k, i);
		}
		SortDoubleAscending(left, j, column);
		SortDoubleAscending(i, right, column);
	}

	public void SortDateTimeAscending(int left, int right, int column)
	{
		if (right <= left)
		{
			return;
		}
		// DateTime comparisons and == look only at the tick count, so two values with different
		// Kind but the same ticks count as equal keys.
		DateTime pivot = (DateTime)piw[right][column];
		int i = left - 1;
		int j = right;
		int p = left - 1;
		int q = right;
		while (true)
		{
			while ((DateTime)piw[++i][column] < pivot)
			{
			}
			while (pivot <= (DateTime)piw[--j][column])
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
			pje(i, j);
			if ((DateTime)piw[i][column] == pivot)
			{
				p++;
				pje(p, i);
			}
			if (pivot == (DateTime)piw[j][column])
			{
				q--;
				pje(q, j);
			}
		}
		pje(i, right);
		j = i - 1;
		i++;
		for (int k = left; k < p; k++, j--)
		{
			pje(k, j);
		}
		for (int k = right - 1; k > q; k--, i++)
		{
			pje(k, i);
		}
		SortDateTimeAscending(left, j, column);
		SortDateTimeAscending(i, right, column);
	}

	public void SortStringAscending(int left, int right, int column)
	{
		if (right <= left)
		{
			return;
		}
		// Order comes from string.CompareTo, while equal keys are detected with ==; a null pivot
		// or a null cell throws when CompareTo is called on it.
		string pivot = (string)piw[right][column];
		int i = left - 1;
		int j = right;
		int p = left - 1;
		int q = right;
		while (true)
		{
			while (((string)piw[++i][column]).CompareTo(pivot) < 0)
			{
			}
			while (pivot.CompareTo((string)piw[--j][column]) <= 0)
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
			pje(i, j);
			if ((string)piw[i][column] == pivot)
			{
				p++;
				pje(p, i);
			}
			if (pivot == (string)piw[j][column])
			{
				q--;
				pje(q, j);
			}
		}
		pje(i, right);
		j = i - 1;
		i++;
		for (int k = left; k < p; k++, j--)
		{
			pje(k, j);
		}
		for (int k = right - 1; k > q; k--, i++)
		{
			pje(k, i);
		}
		SortStringAscending(left, j, column);
		SortStringAscending(i, right, column);
	}

	/// <summary>
	/// Mirror of SortIntAscending with every comparison reversed, so larger keys come first; the
	/// parking of equal keys and the recursion are unchanged.
	/// </summary>
	public void SortIntDescending(int left, int right, int column)
	{
		if (right <= left)
		{
			return;
		}
		int pivot = (int)piw[right][column];
		int i = left - 1;
		int j = right;
		int p = left - 1;
		int q = right;
		while (true)
		{
			while ((int)piw[++i][column] > pivot)
			{
			}
			while (pivot >= (int)piw[--j][column])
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
			pje(i, j);
			if ((int)piw[i][column] == pivot)
			{
				p++;
				pje(p, i);
			}
			if (pivot == (int)piw[j][column])
			{
				q--;
				pje(q, j);
			}
		}
		pje(i, right);
		j = i - 1;
		i++;
		for (int k = left; k < p; k++, j--)
		{
			pje(k, j);
		}
		for (int k = right - 1; k > q; k--, i++)
		{
			pje(k, i);
		}
		SortIntDescending(left, j, column);
		SortIntDescending(i, right, column);
	}

	public void SortDoubleDescending(int left, int right, int column)
	{
		if (right <= left)
		{
			return;
		}
		// Descending form of the double routine, using the same partition steps.
		double pivot = (double)piw[right][column];
		int i = left - 1;
		int j = right;
		int p = left - 1;
		int q = right;
		while (true)
		{
			while ((double)piw[++i][column] > pivot)
			{
			}
			while (pivot >= (double)piw[--j][column])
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
			pje(i, j);
			if ((double)piw[i][column] == pivot)
			{
				p++;
				pje(p, i);
			}
			if (pivot == (double)piw[j][column])
			{
				q--;
				pje(q, j);
			}
		}
		pje(i, right);
		j = i - 1;
		i++;
		for (int k = left; k < p; k++, j--)
		{
			pje(k, j);
		}
		for (int k = right - 1; k > q; k--, i++)
		{
			pje(k, i);
		}
		SortDoubleDescending(left, j, column);
		SortDoubleDescending(i, right, column);
	}

	public void SortDateTimeDescending(int left, int right, int column)
	{
		if (right <= left)
		{
			return;
		}
		// Descending form of the DateTime routine, using the same partition steps.
		DateTime pivot = (DateTime)piw[right][column];
		int i = left - 1;
		int j = right;
		int p = left - 1;
		int q = right;
		while (true)
		{
			while ((DateTime)piw[++i][column] > pivot)
			{
			}
			while (pivot >= (DateTime)piw[--j][column])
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
			pje(i, j);
			if ((DateTime)piw[i][column] == pivot)
			{
				p++;
				pje(p, i);
			}
			if (pivot == (DateTime)piw[j][column])
			{
				q--;
				pje(q, j);
			}
		}
		pje(i, right);
		j = i - 1;
		i++;
		for (int k = left; k < p; k++, j--)
		{
			pje(k, j);
		}
		for (int k = right - 1; k > q; k--, i++)
		{
			pje(k, i);
		}
		SortDateTimeDescending(left, j, column);
		SortDateTimeDescending(i, right, column);
	}

	public void SortStringDescending(int left, int right, int column)
	{
		if (right <= left)
		{
			return;
		}
		// Descending form of the string routine, with both CompareTo tests reversed.
		string pivot = (string)piw[right][column];
		int i = left - 1;
		int j = right;
		int p = left - 1;
		int q = right;
		while (true)
		{
			while (((string)piw[++i][column]).CompareTo(pivot) > 0)
			{
			}
			while (pivot.CompareTo((string)piw[--j][column]) >= 0)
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
			pje(i, j);
			if ((string)piw[i][column] == pivot)
			{
				p++;
				pje(p, i);
			}
			if (pivot == (string)piw[j][column])
			{
				q--;
				pje(q, j);
			}
		}
		pje(i, right);
		j = i - 1;
		i++;
		for (int k = left; k < p; k++, j--)
		{
			pje(k, j);
		}
		for (int k = right - 1; k > q; k--, i++)
		{
			pje(k, i);
		}
		SortStringDescending(left, j, column);
		SortStringDescending(i, right, column);
	}

	/// <summary>
	/// Base-class entry point; all of the work goes through SortDispatch.
	/// </summary>
	public override void SortValues(int left, int right, int column)
	{
		SortDispatch(left, right, column);
	}

	/// <summary>
	/// Only piy[0] and piz[0] choose the routine, whatever column is passed, and left and right are
	/// ignored: the whole range 0..piw.Length-1 is always sorted. Any order other than Ascending
	/// sorts descending, and a type outside the four handled here leaves the rows untouched. An
	/// empty piw gives a right bound of -1, on which the chosen routine returns at once.
	/// </summary>
	public void SortDispatch(int left, int right, int column)
	{
		if (piy[0] == typeof(int))
		{
			if ((OrderBy)piz[0] != OrderBy.Ascending)
			{
				SortIntDescending(0, piw.Length - 1, column);
			}
			else
			{
				SortIntAscending(0, piw.Length - 1, column);
			}
			return;
		}
		if (piy[0] == typeof(double))
		{
			if ((OrderBy)piz[0] != OrderBy.Ascending)
			{
				SortDoubleDescending(0, piw.Length - 1, column);
			}
			else
			{
				SortDoubleAscending(0, piw.Length - 1, column);
			}
			return;
		}
		if (piy[0] == typeof(string))
		{
			if ((OrderBy)piz[0] != OrderBy.Ascending)
			{
				SortStringDescending(0, piw.Length - 1, column);
			}
			else
			{
				SortStringAscending(0, piw.Length - 1, column);
			}
			return;
		}
		if (piy[0] == typeof(DateTime))
		{
			if ((OrderBy)piz[0] != OrderBy.Ascending)
			{
				SortDateTimeDescending(0, piw.Length - 1, column);
			}
			else
			{
				SortDateTimeAscending(0, piw.Length - 1, column);
			}
		}
	}

	/// <summary>
	/// Both accessors always throw NotSupportedException, so callers can neither read nor assign
	/// this property.
	/// </summary>
	public IXLSRange CurrentRange
	{
		get
		{
			throw new NotSupportedException(RecordTableEnumerator.b("", 16));
		}
		set
		{
			throw new NotSupportedException(RecordTableEnumerator.b("", 4));
		}
	}
}
