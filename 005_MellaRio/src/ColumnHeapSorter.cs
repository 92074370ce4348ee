/*
 * Sorts a range of rows in a jagged object table by one column, in place, using heap sort. The
 * comparison is picked from the column's declared type and order. Sort forwards to SortColumn,
 * which reads prx and pry at column - 1 and calls one of six typed heap sorts. Each heap sort
 * builds a heap over indices up to end - 1, then repeatedly passes i and 0 to
 * __nd4735e3a265e16eee03f5971 and sifts the new root down over the shrinking prefix. Ascending
 * sorts keep the largest value at the root and descending sorts the smallest, so the extracted
 * values collect from the end backward.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal class ColumnHeapSorter : ColumnSorterBase
{
	public ColumnHeapSorter(object[][] rows, Type[] types, OrderBy[] orders, Color[] colors) : base(rows, types, orders, colors)
	{
	}

	/// <summary>
	/// Both accessors throw NotSupportedException, so this sorter exposes no usable range.
	/// </summary>
	public IXLSRange Range
	{
		get
		{
			throw new NotSupportedException(RecordTableEnumerator.b("", 10));
		}
		set
		{
			throw new NotSupportedException(RecordTableEnumerator.b("", 10));
		}
	}

	/// <summary>
	/// The end argument is exclusive, because every heap sort works on indices up to end - 1.
	/// </summary>
	public override void Sort(int start, int end, int column)
	{
		SortColumn(start, end, column);
	}

	/// <summary>
	/// The type and order arrays are read at column - 1, while the cells are read at
	/// prv[row][column]. A column type other than double, string or DateTime matches no branch, and
	/// the rows are left unchanged.
	/// </summary>
	public void SortColumn(int start, int end, int column)
	{
		if (prx[column - 1] == typeof(double))
		{
			if (pry[column - 1] == OrderBy.Ascending)
			{
				HeapSortDouble(start, end, column);
			}
			else
			{
				HeapSortDescNumeric(start, end, column);
			}
		}
		else if (prx[column - 1] == typeof(string))
		{
			if (pry[column - 1] == OrderBy.Ascending)
			{
				HeapSortString(start, end, column);
			}
			else
			{
				HeapSortDescString(start, end, column);
			}
		}
		else if (prx[column - 1] == typeof(DateTime))
		{
			if (pry[column - 1] == OrderBy.Ascending)
			{
				HeapSortDate(start, end, column);
			}
			else
			{
				HeapSortDescDate(start, end, column);
			}
		}
	}

	private void SiftDownNumeric(int parent, int last, int column)
	{
		int child = 2 * parent + 1;
		while (child <= last)
		{
			if (child < last && (int)prv[child][column] < (int)prv[child + 1][column])
			{
				child++;
			}
			if (!((double)prv[parent][column] < (int)prv[child][column]))
			{
				return;
			}
			__nd4735e3a265e16eee03f5971(parent, child);
			parent = child;
			child = 2 * parent + 1;
		}
	}

	public void HeapSortNumeric(int start, int end, int column)
	{
		for (int i = (end - 1) / 2; i >= start; i--)
		{
			SiftDownNumeric(i, end - 1, column);
		}
		for (int i = end - 1; i > start; i--)
		{
			__nd4735e3a265e16eee03f5971(i, 0);
			SiftDownNumeric(0, i - 1, column);
		}
	}

	/// <summary>
	/// Restores the max-heap below parent, looking only at children up to last. Each cell must be a
	/// boxed double, since unboxing any other type throws InvalidCastException. Example: a parent
	/// of 1 with children 5 and 3 picks the 5 child; since 1 &lt; 5, both indices go to
	/// __nd4735e3a265e16eee03f5971 and sifting continues at the child.
	/// </summary>
	private void SiftDownDouble(int parent, int last, int column)
	{
		int child = 2 * parent + 1;
		while (child <= last)
		{
			// The test child < last keeps child + 1 inside the heap.
			if (child < last && (double)prv[child][column] < (double)prv[child + 1][column])
			{
				child++;
			}
			// Equal values stop the sift, because only a strictly smaller parent moves down.
			if (!((double)prv[parent][column] < (double)prv[child][column]))
			{
				return;
			}
			__nd4735e3a265e16eee03f5971(parent, child);
			parent = child;
			child = 2 * parent + 1;
		}
	}

	/// <summary>
	/// In the build phase, end = 6 starts the loop at (6 - 1) / 2 = 2, the last index that has a
	/// child inside 0..5, and works back toward start.
	/// </summary>
	public void HeapSortDouble(int start, int end, int column)
	{
		for (int i = (end - 1) / 2; i >= start; i--)
		{
			SiftDownDouble(i, end - 1, column);
		}
		// Each extraction pass sends the root, index 0, to position i and re-heaps 0..i-1. The
		// loop stops before start, so this phase never extracts into index start itself.
		for (int i = end - 1; i > start; i--)
		{
			__nd4735e3a265e16eee03f5971(i, 0);
			SiftDownDouble(0, i - 1, column);
		}
	}

	private void SiftDownDate(int parent, int last, int column)
	{
		int child = 2 * parent + 1;
		while (child <= last)
		{
			// DateTime values compare by their ticks under the < operator.
			if (child < last && (DateTime)prv[child][column] < (DateTime)prv[child + 1][column])
			{
				child++;
			}
			if (!((DateTime)prv[parent][column] < (DateTime)prv[child][column]))
			{
				return;
			}
			__nd4735e3a265e16eee03f5971(parent, child);
			parent = child;
			child = 2 * parent + 1;
		}
	}

	public void HeapSortDate(int start, int end, int column)
	{
		for (int i = (end - 1) / 2; i >= start; i--)
		{
			SiftDownDate(i, end - 1, column);
		}
		for (int i = end - 1; i > start; i--)
		{
			__nd4735e3a265e16eee03f5971(i, 0);
			SiftDownDate(0, i - 1, column);
		}
	}

	private void SiftDownString(int parent, int last, int column)
	{
		int child = 2 * parent + 1;
		while (child <= last)
		{
			// string.CompareTo uses a culture-sensitive comparison. A null parent cell throws
			// NullReferenceException, while a null argument compares as smaller than any string.
			if (child < last && ((string)prv[child][column]).CompareTo((string)prv[child + 1][column]) < 0)
			{
				child++;
			}
			// Stopping on >= 0 leaves equal strings in place, so duplicates keep the heap valid.
			if (((string)prv[parent][column]).CompareTo((string)prv[child][column]) >= 0)
			{
				return;
			}
			__nd4735e3a265e16eee03f5971(parent, child);
			parent = child;
			child = 2 * parent + 1;
		}
	}

	public void HeapSortString(int start, int end, int column)
	{
		for (int i = (end - 1) / 2; i >= start; i--)
		{
			SiftDownString(i, end - 1, column);
		}
		for (int i = end - 1; i > start; i--)
		{
			__nd4735e3a265e16eee03f5971(i, 0);
			SiftDownString(0, i - 1, column);
		}
	}

	/// <summary>
	/// Mirrors SiftDownDouble: it picks the smaller child and moves the parent down only when it is
	/// strictly larger. This builds a min-heap, so the smallest values are extracted to the back.
	/// </summary>
	private void SiftDownDescDouble(int parent, int last, int column)
	{
		int child = 2 * parent + 1;
		while (child <= last)
		{
			if (child < last && (double)prv[child][column] > (double)prv[child + 1][column])
			{
				child++;
			}
			if (!((double)prv[parent][column] > (double)prv[child][column]))
			{
				return;
			}
			__nd4735e3a265e16eee03f5971(parent, child);
			parent = child;
			child = 2 * parent + 1;
		}
	}

	public void HeapSortDescDouble(int start, int end, int column)
	{
		for (int i = (end - 1) / 2; i >= start; i--)
		{
			SiftDownDescDouble(i, end - 1, column);
		}
		for (int i = end - 1; i > start; i--)
		{
			__nd4735e3a265e16eee03f5971(i, 0);
			SiftDownDescDouble(0, i - 1, column);
		}
	}

	private void SiftDownDescNumeric(int parent, int last, int column)
	{
		int child = 2 * parent + 1;
		while (child <= last)
		{
			// Compares boxed doubles the same way as SiftDownDescDouble; SortColumn uses this
			// variant for descending double columns.
			if (child < last && (double)prv[child][column] > (double)prv[child + 1][column])
			{
				child++;
			}
			if (!((double)prv[parent][column] > (double)prv[child][column]))
			{
				return;
			}
			__nd4735e3a265e16eee03f5971(parent, child);
			parent = child;
			child = 2 * parent + 1;
		}
	}

	public void HeapSortDescNumeric(int start, int end, int column)
	{
		for (int i = (end - 1) / 2; i >= start; i--)
		{
			SiftDownDescNumeric(i, end - 1, column);
		}
		for (int i = end - 1; i > start; i--)
		{
			__nd4735e3a265e16eee03f5971(i, 0);
			SiftDownDescNumeric(0, i - 1, column);
		}
	}

	private void SiftDownDescDate(int parent, int last, int column)
	{
		int child = 2 * parent + 1;
		while (child <= last)
		{
			// Picks the earlier date, keeping the earliest date at the root.
			if (child < last && (DateTime)prv[child][column] > (DateTime)prv[child + 1][column])
			{
				child++;
			}
			if (!((DateTime)prv[parent][column] > (DateTime)prv[child][column]))
			{
				return;
			}
			__nd4735e3a265e16eee03f5971(parent, child);
			parent = child;
			child = 2 * parent + 1;
		}
	}

	public void HeapSortDescDate(int start, int end, int column)
	{
		for (int i = (end - 1) / 2; i >= start; i--)
		{
			SiftDownDescDate(i, end - 1, column);
		}
		for (int i = end - 1; i > start; i--)
		{
			__nd4735e3a265e16eee03f5971(i, 0);
			SiftDownDescDate(0, i - 1, column);
		}
	}

	private void SiftDownDescString(int parent, int last, int column)
	{
		int child = 2 * parent + 1;
		while (child <= last)
		{
			// The test > 0 prefers the right child only when the left one sorts after it.
			if (child < last && ((string)prv[child][column]).CompareTo((string)prv[child + 1][column]) > 0)
			{
				child++;
			}
			if (((string)prv[parent][column]).CompareTo((string)prv[child][column]) <= 0)
			{
				return;
			}
			__nd4735e3a265e16eee03f5971(parent, child);
			parent = child;
			child = 2 * parent + 1;
		}
	}

	/// <summary>
	/// Each pass sends the current smallest string to i, leaving the range ordered from largest to
	/// smallest.
	/// </summary>
	public void HeapSortDescString(int start, int end, int column)
	{
		for (int i = (end - 1) / 2; i >= start; i--)
		{
			SiftDownDescString(i, end - 1, column);
		}
		for (int i = end - 1; i > start; i--)
		{
			__nd4735e3a265e16eee03f5971(i, 0);
			SiftDownDescString(0, i - 1, column);
		}
	}
}
