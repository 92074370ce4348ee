/*
 * Sorts a jagged row table by one column with a recursive merge sort that has a separate method
 * for each cell type (int, double, string, DateTime) and each direction. SelectMerger reads the
 * column's type and order from the inherited ColumnType and Orders arrays and calls the matching
 * merge method. Each merge method splits the rows with SliceRows, sorts both halves recursively
 * and merges them. When two rows tie on the column and a further column exists, the pair is passed
 * back to SelectMerger for column + 1, so ties are settled by later columns. ReorderKeys and the
 * SortKeys methods replace the inherited SortedDT with the sorted result.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Derives from SortedTableBase, whose constructor receives the rows, per-column types, sort orders
/// and colors; this class adds merge-based sorting on top of that state.
/// </summary>
internal class MergeSortTable : SortedTableBase
{
	#region Constructors
	public MergeSortTable(object[][] rows, Type[] columnTypes, OrderBy[] orders, Color[] colors)
		: base(rows, columnTypes, orders, colors)
	{
	}
	#endregion

	#region Methods
	public object[][] SelectMerger(object[][] rows, int column)
	{
		// Type and order are looked up at column - 1, while the merge methods read cell index
		// column. Ascending int columns go to MergeRows and descending ones to MergeIntegers. Any
		// type other than the four handled yields an empty array, which the callers below store in
		// place of the rows.
		if (ColumnType[column - 1] == typeof(int))
			return Orders[column - 1] == OrderBy.Ascending ? MergeRows(rows, column) : MergeIntegers(rows, column);
		else if (ColumnType[column - 1] == typeof(double))
			return Orders[column - 1] == OrderBy.Ascending ? MergeDoubles(rows, column) : MergeDoublesDescending(rows, column);
		else if (ColumnType[column - 1] == typeof(string))
			return Orders[column - 1] == OrderBy.Ascending ? MergeStrings(rows, column) : MergeStringsDescending(rows, column);
		else if (ColumnType[column - 1] == typeof(DateTime))
			return Orders[column - 1] == OrderBy.Ascending ? MergeDates(rows, column) : MergeDatesDescending(rows, column);
		else
			return new object[0][];
	}

	/// <summary>
	/// Returns rows[begin..end) in a new outer array of length end - begin; the row arrays
	/// themselves are shared with the input, not copied. It reads rows[0], so rows must be
	/// non-empty.
	/// </summary>
	public object[][] SliceRows(object[][] rows, int begin, int end)
	{
		object[][] oph = new object[end - begin][];
		int g = 0;
		for (int i = begin; i < end; i++)
		{
			oph[g] = new object[rows[0].Length];
			oph[g++] = rows[i];
		}

		return oph;
	}

	/// <summary>
	/// index is a by-value copy, so the caller must advance its own write position; the merges add
	/// 2 after copying a pair.
	/// </summary>
	public void CopyRows(object[][] target, object[][] source, int index)
	{
		for (int i = 0; i < source.Length; i++)
			target[index++] = source[i];
	}

	/// <summary>
	/// Ascending merge sort on an int column; a single row is returned as is. Example: sorted
	/// halves [1,4] and [2,3] merge to 1,2,3,4 by taking the smaller head at each step.
	/// </summary>
	public object[][] MergeRows(object[][] rows, int column)
	{
		if (rows.Length == 1)
			return rows;

		object[][] oph = new object[rows.Length][];
		int g = 0;
		// The left half gets the floor of half the rows, so 5 rows split into 2 and 3.
		int i = rows.Length / 2;
		object[][] ki = SliceRows(rows, 0, i);
		object[][] wi = SliceRows(rows, i, rows.Length);

		ki = MergeRows(ki, column);
		wi = MergeRows(wi, column);

		// l and n index the heads of the left and right halves, g is the write position in oph and
		// o counts the rows placed.
		int l = 0, n = 0, o = 0;

		// Once one half is exhausted, the other half's remaining rows are copied in order.
		while (o < ki.Length + wi.Length)
		{
			if (l == ki.Length)
				oph[g++] = wi[n++];
			else if (n == wi.Length)
				oph[g++] = ki[l++];
			else
			{
				int x = (int)ki[l][column];
				int y = (int)wi[n][column];
				// A strictly smaller left key wins. Otherwise the right row is taken, unless the
				// keys are equal and a next column exists. So on equal keys in the last column,
				// the right-half row comes first.
				if (x < y)
					oph[g++] = ki[l++];
				else if (column + 1 > ColumnCount || x != y)
					oph[g++] = wi[n++];
				else
				{
					// Tie: both rows are ordered by the next column through SelectMerger, using
					// that column's own type and direction, and written as a pair. Example: int
					// keys 3 and 3 with ascending next-column values 9 and 2 are written as the
					// 2-row, then the 9-row.
					object[][] pair = new object[2][];
					pair[0] = ki[l++];
					pair[1] = wi[n++];
					pair = SelectMerger(pair, column + 1);
					CopyRows(oph, pair, g);
					g += 2;
					// Extra increment because this branch placed two rows; with the o++ below, o
					// advances by 2.
					o++;
				}
			}
			o++;
		}

		return oph;
	}

	/// <summary>
	/// Same scheme as MergeRows for strings. Ordering uses String.CompareTo, which is
	/// culture-sensitive, while the tie test uses ordinal !=. Strings that differ in characters but
	/// compare as 0 are therefore not tie-broken, and the right row goes first.
	/// </summary>
	public object[][] MergeStrings(object[][] rows, int column)
	{
		if (rows.Length == 1)
			return rows;

		object[][] oph = new object[rows.Length][];
		int g = 0;
		int i = rows.Length / 2;
		object[][] ki = SliceRows(rows, 0, i);
		object[][] wi = SliceRows(rows, i, rows.Length);

		ki = MergeStrings(ki, column);
		wi = MergeStrings(wi, column);

		int l = 0, n = 0, o = 0;

		while (o < ki.Length + wi.Length)
		{
			if (l == ki.Length)
				oph[g++] = wi[n++];
			else if (n == wi.Length)
				oph[g++] = ki[l++];
			else
			{
				string x = (string)ki[l][column];
				string y = (string)wi[n][column];
				if (x.CompareTo(y) < 0)
					oph[g++] = ki[l++];
				else if (column + 1 > ColumnCount || x != y)
					oph[g++] = wi[n++];
				else
				{
					object[][] pair = new object[2][];
					pair[0] = ki[l++];
					pair[1] = wi[n++];
					pair = SelectMerger(pair, column + 1);
					CopyRows(oph, pair, g);
					g += 2;
					o++;
				}
			}
			o++;
		}

		return oph;
	}

	/// <summary>
	/// Ascending merge on a double column. A NaN key makes &lt; false and != true, so the right row
	/// is taken.
	/// </summary>
	public object[][] MergeDoubles(object[][] rows, int column)
	{
		if (rows.Length == 1)
			return rows;

		object[][] oph = new object[rows.Length][];
		int g = 0;
		int i = rows.Length / 2;
		object[][] ki = SliceRows(rows, 0, i);
		object[][] wi = SliceRows(rows, i, rows.Length);

		ki = MergeDoubles(ki, column);
		wi = MergeDoubles(wi, column);

		int l = 0, n = 0, o = 0;

		while (o < ki.Length + wi.Length)
		{
			if (l == ki.Length)
				oph[g++] = wi[n++];
			else if (n == wi.Length)
				oph[g++] = ki[l++];
			else
			{
				double x = (double)ki[l][column];
				double y = (double)wi[n][column];
				if (x < y)
					oph[g++] = ki[l++];
				else if (column + 1 > ColumnCount || x != y)
					oph[g++] = wi[n++];
				else
				{
					object[][] pair = new object[2][];
					pair[0] = ki[l++];
					pair[1] = wi[n++];
					pair = SelectMerger(pair, column + 1);
					CopyRows(oph, pair, g);
					g += 2;
					o++;
				}
			}
			o++;
		}

		return oph;
	}

	/// <summary>
	/// Ascending merge on a DateTime column, using the DateTime operators, which compare ticks and
	/// ignore Kind.
	/// </summary>
	public object[][] MergeDates(object[][] rows, int column)
	{
		if (rows.Length == 1)
			return rows;

		object[][] oph = new object[rows.Length][];
		int g = 0;
		int i = rows.Length / 2;
		object[][] ki = SliceRows(rows, 0, i);
		object[][] wi = SliceRows(rows, i, rows.Length);

		ki = MergeDates(ki, column);
		wi = MergeDates(wi, column);

		int l = 0, n = 0, o = 0;

		while (o < ki.Length + wi.Length)
		{
			if (l == ki.Length)
				oph[g++] = wi[n++];
			else if (n == wi.Length)
				oph[g++] = ki[l++];
			else if (ki[l] != null && wi[n] != null)
			{
				DateTime x = (DateTime)ki[l][column];
				DateTime y = (DateTime)wi[n][column];
				if (x < y)
					oph[g++] = ki[l++];
				else if (column + 1 > ColumnCount || x != y)
					oph[g++] = wi[n++];
				else
				{
					object[][] pair = new object[2][];
					pair[0] = ki[l++];
					pair[1] = wi[n++];
					pair = SelectMerger(pair, column + 1);
					CopyRows(oph, pair, g);
					g += 2;
					o++;
				}
			}
			o++;
		}

		return oph;
	}

	/// <summary>
	/// Shares the merge scheme but takes the left row when its key is larger, so ints end up in
	/// descending order. SelectMerger uses it for int columns whose order is not ascending.
	/// </summary>
	public object[][] MergeIntegers(object[][] rows, int column)
	{
		if (rows.Length == 1)
			return rows;

		object[][] oph = new object[rows.Length][];
		int g = 0;
		int i = rows.Length / 2;
		object[][] ki = SliceRows(rows, 0, i);
		object[][] wi = SliceRows(rows, i, rows.Length);

		ki = MergeIntegers(ki, column);
		wi = MergeIntegers(wi, column);

		int l = 0, n = 0, o = 0;

		while (o < ki.Length + wi.Length)
		{
			if (l == ki.Length)
				oph[g++] = wi[n++];
			else if (n == wi.Length)
				oph[g++] = ki[l++];
			else
			{
				int x = (int)ki[l][column];
				int y = (int)wi[n][column];
				if (x > y)
					oph[g++] = ki[l++];
				else if (column + 1 > ColumnCount || x != y)
					oph[g++] = wi[n++];
				else
				{
					object[][] pair = new object[2][];
					pair[0] = ki[l++];
					pair[1] = wi[n++];
					pair = SelectMerger(pair, column + 1);
					CopyRows(oph, pair, g);
					g += 2;
					o++;
				}
			}
			o++;
		}

		return oph;
	}

	/// <summary>
	/// Descending string merge: the left row wins when it compares greater under the
	/// culture-sensitive CompareTo.
	/// </summary>
	public object[][] MergeStringsDescending(object[][] rows, int column)
	{
		if (rows.Length == 1)
			return rows;

		object[][] oph = new object[rows.Length][];
		int g = 0;
		int i = rows.Length / 2;
		object[][] ki = SliceRows(rows, 0, i);
		object[][] wi = SliceRows(rows, i, rows.Length);

		ki = MergeStringsDescending(ki, column);
		wi = MergeStringsDescending(wi, column);

		int l = 0, n = 0, o = 0;

		while (o < ki.Length + wi.Length)
		{
			if (l == ki.Length)
				oph[g++] = wi[n++];
			else if (n == wi.Length)
				oph[g++] = ki[l++];
			else
			{
				string x = (string)ki[l][column];
				string y = (string)wi[n][column];
				if (x.CompareTo(y) > 0)
					oph[g++] = ki[l++];
				else if (column + 1 > ColumnCount || x != y)
					oph[g++] = wi[n++];
				else
				{
					object[][] pair = new object[2][];
					pair[0] = ki[l++];
					pair[1] = wi[n++];
					pair = SelectMerger(pair, column + 1);
					CopyRows(oph, pair, g);
					g += 2;
					o++;
				}
			}
			o++;
		}

		return oph;
	}

	/// <summary>
	/// Descending double merge: the left row wins on a strictly larger key.
	/// </summary>
	public object[][] MergeDoublesDescending(object[][] rows, int column)
	{
		if (rows.Length == 1)
			return rows;

		object[][] oph = new object[rows.Length][];
		int g = 0;
		int i = rows.Length / 2;
		object[][] ki = SliceRows(rows, 0, i);
		object[][] wi = SliceRows(rows, i, rows.Length);

		ki = MergeDoublesDescending(ki, column);
		wi = MergeDoublesDescending(wi, column);

		int l = 0, n = 0, o = 0;

		while (o < ki.Length + wi.Length)
		{
			if (l == ki.Length)
				oph[g++] = wi[n++];
			else if (n == wi.Length)
				oph[g++] = ki[l++];
			else
			{
				double x = (double)ki[l][column];
				double y = (double)wi[n][column];
				if (x > y)
					oph[g++] = ki[l++];
				else if (column + 1 > ColumnCount || x != y)
					oph[g++] = wi[n++];
				else
				{
					object[][] pair = new object[2][];
					pair[0] = ki[l++];
					pair[1] = wi[n++];
					pair = SelectMerger(pair, column + 1);
					CopyRows(oph, pair, g);
					g += 2;
					o++;
				}
			}
			o++;
		}

		return oph;
	}

	/// <summary>
	/// Descending DateTime merge: the left row wins on a strictly later value.
	/// </summary>
	public object[][] MergeDatesDescending(object[][] rows, int column)
	{
		if (rows.Length == 1)
			return rows;

		object[][] oph = new object[rows.Length][];
		int g = 0;
		int i = rows.Length / 2;
		object[][] ki = SliceRows(rows, 0, i);
		object[][] wi = SliceRows(rows, i, rows.Length);

		ki = MergeDatesDescending(ki, column);
		wi = MergeDatesDescending(wi, column);

		int l = 0, n = 0, o = 0;

		while (o < ki.Length + wi.Length)
		{
			if (l == ki.Length)
				oph[g++] = wi[n++];
			else if (n == wi.Length)
				oph[g++] = ki[l++];
			else if (ki[l] != null && wi[n] != null)
			{
				DateTime x = (DateTime)ki[l][column];
				DateTime y = (DateTime)wi[n][column];
				if (x > y)
					oph[g++] = ki[l++];
				else if (column + 1 > ColumnCount || x != y)
					oph[g++] = wi[n++];
				else
				{
					object[][] pair = new object[2][];
					pair[0] = ki[l++];
					pair[1] = wi[n++];
					pair = SelectMerger(pair, column + 1);
					CopyRows(oph, pair, g);
					g += 2;
					o++;
				}
			}
			o++;
		}

		return oph;
	}

	/// <summary>
	/// Sorts the whole SortedDT by colIndex through SelectMerger, so the column's declared type and
	/// order choose the merge.
	/// </summary>
	public override void ReorderKeys(int beginIndex, int endIndex, int colIndex)
	{
		SortedDT = SelectMerger(SortedDT, colIndex);
	}

	/// <summary>
	/// Each SortKeys method calls one merge directly and bypasses the Orders lookup for colIndex.
	/// This one sorts it as int ascending; ties still cascade into later columns through
	/// SelectMerger.
	/// </summary>
	public void SortKeysGeneric(int beginIndex, int endIndex, int colIndex)
	{
		SortedDT = MergeRows(SortedDT, colIndex);
	}

	public void SortKeysDouble(int beginIndex, int endIndex, int colIndex)
	{
		SortedDT = MergeDoubles(SortedDT, colIndex);
	}

	public void SortKeysDate(int beginIndex, int endIndex, int colIndex)
	{
		SortedDT = MergeDates(SortedDT, colIndex);
	}

	public void SortKeysString(int beginIndex, int endIndex, int colIndex)
	{
		SortedDT = MergeStrings(SortedDT, colIndex);
	}

	/// <summary>
	/// Same dispatch as ReorderKeys, choosing the merge from the column's declared type and order.
	/// </summary>
	public void SortKeysDispatch(int beginIndex, int endIndex, int colIndex)
	{
		SortedDT = SelectMerger(SortedDT, colIndex);
	}

	public void SortKeysInteger(int beginIndex, int endIndex, int colIndex)
	{
		SortedDT = MergeIntegers(SortedDT, colIndex);
	}

	/// <summary>
	/// Sorts colIndex as doubles in descending order.
	/// </summary>
	public void SortKeysReversed(int beginIndex, int endIndex, int colIndex)
	{
		SortedDT = MergeDoublesDescending(SortedDT, colIndex);
	}

	/// <summary>
	/// Sorts colIndex as DateTime values in descending order.
	/// </summary>
	public void SortKeysDescending(int beginIndex, int endIndex, int colIndex)
	{
		SortedDT = MergeDatesDescending(SortedDT, colIndex);
	}

	public void SortKeysStringDescending(int beginIndex, int endIndex, int colIndex)
	{
		SortedDT = MergeStringsDescending(SortedDT, colIndex);
	}

	/// <summary>
	/// Both accessors throw NotSupportedException, with a message from RecordTableEnumerator.b.
	/// </summary>
	public IXLSRange Range
	{
		get { throw new NotSupportedException(RecordTableEnumerator.b("", 1)); }
		set { throw new NotSupportedException(RecordTableEnumerator.b("", 0)); }
	}
	#endregion
}
