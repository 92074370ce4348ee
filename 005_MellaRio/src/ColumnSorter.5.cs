/*
 * Sorts rows held in iir by one column with an in-place heap sort, choosing the comparison from
 * that column's declared type and order. SortColumn forwards to SortByCellType, which reads the
 * type from iit and the order from iiu at column - 1, then calls one typed Sort method. Each Sort
 * method first sifts down every parent index to build the heap, then repeatedly calls ᜃ with the
 * last unsorted index and 0 and sifts from 0 again with a shrinking bound. Cells are read at
 * iir[row][column], not at column - 1.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal class ColumnSorter : SortableTableBase
{
	public ColumnSorter(object[][] rows, Type[] columnTypes, OrderBy[] orders, Color[] colors) : base(rows, columnTypes, orders, colors)
	{
	}

	/// <summary>
	/// Adds no logic of its own; every column sort goes through the type dispatch below.
	/// </summary>
	public override void SortColumn(int start, int end, int column)
	{
		this.SortByCellType(start, end, column);
	}

	/// <summary>
	/// Columns whose type is not double, string or DateTime return with the rows unchanged, and
	/// SortIntsAscending is never chosen here. Any order value other than Ascending takes the
	/// descending branch, and descending doubles go to SortDoubleValuesDescending.
	/// </summary>
	public void SortByCellType(int start, int end, int column)
	{
		if (iit[column - 1] == typeof(double))
		{
			if (iiu[column - 1] == OrderBy.Ascending)
			{
				this.SortDoublesAscending(start, end, column);
				return;
			}
			this.SortDoubleValuesDescending(start, end, column);
		}
		else if (iit[column - 1] == typeof(string))
		{
			if (iiu[column - 1] == OrderBy.Ascending)
			{
				this.SortStringsAscending(start, end, column);
				return;
			}
			this.SortStringsDescending(start, end, column);
		}
		else if (iit[column - 1] == typeof(DateTime))
		{
			if (iiu[column - 1] == OrderBy.Ascending)
			{
				this.SortDatesAscending(start, end, column);
				return;
			}
			this.SortDatesDescending(start, end, column);
		}
	}

	/// <summary>
	/// last is an inclusive index bound. With child = 2 * root + 1, root 1 has children 3 and 4,
	/// and the loop follows the larger child down. It stops as soon as the root is not smaller, so
	/// equal values stay put. Each cell is unboxed with (int), so a cell boxed as any other type
	/// throws InvalidCastException.
	/// </summary>
	private void SiftDownInts(int root, int last, int column)
	{
		int child = 2 * root + 1;
		while (child <= last)
		{
			if (child < last && (int)iir[child][column] < (int)iir[child + 1][column])
			{
				child++;
			}
			if (!((int)iir[root][column] < (int)iir[child][column]))
			{
				return;
			}
			this.ᜃ(root, child);
			root = child;
			child = 2 * root + 1;
		}
	}

	public void SortIntsAscending(int start, int end, int column)
	{
		// end is exclusive, so the last heap index is end - 1. For end = 7 the build loop sifts i
		// = 3, 2, 1, 0 with bound 6, working from the deepest parents up.
		for (int i = (end - 1) / 2; i >= start; i--)
		{
			this.SiftDownInts(i, end - 1, column);
		}
		// Each pass sifts with bound j - 1, so index j is left out of all later sifts. The loop
		// stops once j reaches start.
		for (int j = end - 1; j > start; j--)
		{
			this.ᜃ(j, 0);
			this.SiftDownInts(0, j - 1, column);
		}
	}

	/// <summary>
	/// NaN makes every &lt; comparison false, so a NaN at the root ends the sift and a NaN child is
	/// never chosen over its sibling.
	/// </summary>
	private void SiftDownDoublesAscending(int root, int last, int column)
	{
		int child = 2 * root + 1;
		while (child <= last)
		{
			if (child < last && (double)iir[child][column] < (double)iir[child + 1][column])
			{
				child++;
			}
			if (!((double)iir[root][column] < (double)iir[child][column]))
			{
				return;
			}
			this.ᜃ(root, child);
			root = child;
			child = 2 * root + 1;
		}
	}

	public void SortDoublesAscending(int start, int end, int column)
	{
		for (int i = (end - 1) / 2; i >= start; i--)
		{
			this.SiftDownDoublesAscending(i, end - 1, column);
		}
		for (int j = end - 1; j > start; j--)
		{
			this.ᜃ(j, 0);
			this.SiftDownDoublesAscending(0, j - 1, column);
		}
	}

	private void SiftDownDatesAscending(int root, int last, int column)
	{
		int child = 2 * root + 1;
		while (child <= last)
		{
			// DateTime comparison uses Ticks alone and ignores Kind, so a local time and a UTC
			// time with the same ticks count as equal.
			if (child < last && (System.DateTime)iir[child][column] < (System.DateTime)iir[child + 1][column])
			{
				child++;
			}
			if (!((System.DateTime)iir[root][column] < (System.DateTime)iir[child][column]))
			{
				return;
			}
			this.ᜃ(root, child);
			root = child;
			child = 2 * root + 1;
		}
	}

	public void SortDatesAscending(int start, int end, int column)
	{
		for (int i = (end - 1) / 2; i >= start; i--)
		{
			this.SiftDownDatesAscending(i, end - 1, column);
		}
		for (int j = end - 1; j > start; j--)
		{
			this.ᜃ(j, 0);
			this.SiftDownDatesAscending(0, j - 1, column);
		}
	}

	private void SiftDownStringsAscending(int root, int last, int column)
	{
		int child = 2 * root + 1;
		while (child <= last)
		{
			// String.CompareTo compares by the current culture. A null cell used as the receiver
			// throws NullReferenceException, while a null argument sorts below every string.
			if (child < last && ((string)iir[child][column]).CompareTo((string)iir[child + 1][column]) < 0)
			{
				child++;
			}
			if (((string)iir[root][column]).CompareTo((string)iir[child][column]) >= 0)
			{
				return;
			}
			this.ᜃ(root, child);
			root = child;
			child = 2 * root + 1;
		}
	}

	public void SortStringsAscending(int start, int end, int column)
	{
		for (int i = (end - 1) / 2; i >= start; i--)
		{
			this.SiftDownStringsAscending(i, end - 1, column);
		}
		for (int j = end - 1; j > start; j--)
		{
			this.ᜃ(j, 0);
			this.SiftDownStringsAscending(0, j - 1, column);
		}
	}

	private void SiftDownDoublesDescending(int root, int last, int column)
	{
		int child = 2 * root + 1;
		while (child <= last)
		{
			// The test is flipped to >, so the sift keeps the smaller value at the root, the
			// reverse of the ascending sift.
			if (child < last && (double)iir[child][column] > (double)iir[child + 1][column])
			{
				child++;
			}
			if (!((double)iir[root][column] > (double)iir[child][column]))
			{
				return;
			}
			this.ᜃ(root, child);
			root = child;
			child = 2 * root + 1;
		}
	}

	public void SortDoublesDescending(int start, int end, int column)
	{
		for (int i = (end - 1) / 2; i >= start; i--)
		{
			this.SiftDownDoublesDescending(i, end - 1, column);
		}
		for (int j = end - 1; j > start; j--)
		{
			this.ᜃ(j, 0);
			this.SiftDownDoublesDescending(0, j - 1, column);
		}
	}

	private void SiftDownDoubleValuesDescending(int root, int last, int column)
	{
		int child = 2 * root + 1;
		while (child <= last)
		{
			if (child < last && (double)iir[child][column] > (double)iir[child + 1][column])
			{
				child++;
			}
			if (!((double)iir[root][column] > (double)iir[child][column]))
			{
				return;
			}
			this.ᜃ(root, child);
			root = child;
			child = 2 * root + 1;
		}
	}

	public void SortDoubleValuesDescending(int start, int end, int column)
	{
		for (int i = (end - 1) / 2; i >= start; i--)
		{
			this.SiftDownDoubleValuesDescending(i, end - 1, column);
		}
		for (int j = end - 1; j > start; j--)
		{
			this.ᜃ(j, 0);
			this.SiftDownDoubleValuesDescending(0, j - 1, column);
		}
	}

	private void SiftDownDatesDescending(int root, int last, int column)
	{
		int child = 2 * root + 1;
		while (child <= last)
		{
			if (child < last && (System.DateTime)iir[child][column] > (System.DateTime)iir[child + 1][column])
			{
				child++;
			}
			if (!((System.DateTime)iir[root][column] > (System.DateTime)iir[child][column]))
			{
				return;
			}
			this.ᜃ(root, child);
			root = child;
			child = 2 * root + 1;
		}
	}

	public void SortDatesDescending(int start, int end, int column)
	{
		for (int i = (end - 1) / 2; i >= start; i--)
		{
			this.SiftDownDatesDescending(i, end - 1, column);
		}
		for (int j = end - 1; j > start; j--)
		{
			this.ᜃ(j, 0);
			this.SiftDownDatesDescending(0, j - 1, column);
		}
	}

	private void SiftDownStringsDescending(int root, int last, int column)
	{
		int child = 2 * root + 1;
		while (child <= last)
		{
			if (child < last && ((string)iir[child][column]).CompareTo((string)iir[child + 1][column]) > 0)
			{
				child++;
			}
			// Returns when the root is not greater than the chosen child, so equal strings end the
			// sift early.
			if (((string)iir[root][column]).CompareTo((string)iir[child][column]) <= 0)
			{
				return;
			}
			this.ᜃ(root, child);
			root = child;
			child = 2 * root + 1;
		}
	}

	public void SortStringsDescending(int start, int end, int column)
	{
		for (int i = (end - 1) / 2; i >= start; i--)
		{
			this.SiftDownStringsDescending(i, end - 1, column);
		}
		for (int j = end - 1; j > start; j--)
		{
			this.ᜃ(j, 0);
			this.SiftDownStringsDescending(0, j - 1, column);
		}
	}

	/// <summary>
	/// Both accessors always throw NotSupportedException, with the message text produced by
	/// RecordTableEnumerator.b from the arguments given.
	/// </summary>
	public IXLSRange Current
	{
		get
		{
			throw new NotSupportedException(RecordTableEnumerator.b("ⶪⳬⶮ", 9));
		}
		set
		{
			throw new NotSupportedException(RecordTableEnumerator.b("ⶪⳬ⶯ⰱⱳⶾⱶⰸⰺⱼⱸⳳⱶⰹⰳ", 10));
		}
	}
}
