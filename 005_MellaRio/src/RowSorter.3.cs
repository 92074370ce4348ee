/*
 * Sorts a jagged array of rows by one column using a recursive top-down merge sort, choosing the
 * comparison from per-column Type and OrderBy entries held by the base class. SortRows looks up
 * pjn and pjo at index column - 1 and hands off to one of eight typed methods. Each typed method
 * splits the rows with CopySlice, sorts both halves, and merges them. When two rows tie and pjm
 * allows another column, it calls SortRows again with column + 1 to order that pair. The page
 * methods replace the shared pjl array with a sorted copy of all its rows.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;

/// <summary>
/// Adds the typed merge sorts and the page-level entry points on top of the state stored by
/// RowSorterBase.
/// </summary>
internal class RowSorter : RowSorterBase
{
	/// <summary>
	/// All four arrays go straight to the base class; this class keeps no extra fields.
	/// </summary>
	public RowSorter(object[][] values, Type[] types, OrderBy[] orderInfo, Color[] colors)
		: base(values, types, orderInfo, colors)
	{
	}
	/// <summary>
	/// Picks the sort by the Type and OrderBy at index column - 1, while the chosen method reads
	/// cell values at index column of each row. Any OrderBy other than Ascending selects the
	/// descending variant.
	/// </summary>
	public Object[][] SortRows(Object[][] rows, int column)
	{
		if (pjn[column - 1] == typeof(int))
		{
			if (pjo[column - 1] != OrderBy.Ascending)
				return SortByIntDescending(rows, column);
			return SortByInt(rows, column);
		}
		else if (pjn[column - 1] == typeof(double))
		{
			if (pjo[column - 1] != OrderBy.Ascending)
				return SortByDoubleDescending(rows, column);
			return SortByDouble(rows, column);
		}
		else if (pjn[column - 1] == typeof(string))
		{
			if (pjo[column - 1] != OrderBy.Ascending)
				return SortByStringDescending(rows, column);
			return SortByString(rows, column);
		}
		else if (pjn[column - 1] == typeof(DateTime))
		{
			if (pjo[column - 1] != OrderBy.Ascending)
				return SortByDateDescending(rows, column);
			return SortByDate(rows, column);
		}
		// A column whose type is none of int, double, string or DateTime yields an empty array
		// rather than the input rows.
		return new Object[0][];
	}
	/// <summary>
	/// Returns rows[start..end) as a new outer array of length end - start; start == end gives an
	/// empty array.
	/// </summary>
	public Object[][] CopySlice(Object[][] rows, int start, int end)
	{
		Object[][] result = new Object[end - start][];
		int index = 0;
		for (int i = start; i < end; i++)
		{
			result[index] = new Object[rows[0].Length];
			// The slice holds the same row objects as the input, so sorting reorders references
			// and never copies cells.
			result[index++] = rows[i];
		}
		return result;
	}
	/// <summary>
	/// Writes every row of source into target starting at index; the caller must leave
	/// source.Length free slots there.
	/// </summary>
	public void MergeInto(Object[][] target, Object[][] source, int index)
	{
		for (int i = 0; i < source.Length; )
			target[index++] = source[i++];
	}
	/// <summary>
	/// Ascending merge sort on int cells, returning a new outer array and leaving rows unchanged.
	/// For example, values 3,1,2 split into [3] and [1,2]; [1,2] merges to 1,2; the final merge
	/// emits 1, 2, 3.
	/// </summary>
	public Object[][] SortByInt(Object[][] rows, int column)
	{
		Object[][] result;
		// A single row is already sorted and is returned as the same array instead of a copy.
		if (rows.Length == 1) return rows;
		result = new Object[rows.Length][];
		int pos = 0;
		// The left half gets the floor of half the rows; with 5 rows, left gets 2 and right gets
		// 3.
		int dim1 = (int) (rows.Length / 2);
		Object[][] left = CopySlice(rows, 0, dim1);
		Object[][] right = CopySlice(rows, dim1, rows.Length);
		left = SortByInt(left, column);
		right = SortByInt(right, column);
		int lpos = 0, rpos = 0;
		// Each iteration places one row. The tie branch places two, so it also bumps count to keep
		// the total equal to left.Length + right.Length.
		for (int count = 0; count < left.Length + right.Length; count++)
		{
			// Once one half is used up, the remaining rows of the other half are copied over in
			// their order.
			if (lpos == left.Length)
			{
				result[pos++] = right[rpos++];
				continue;
			}
			if (rpos == right.Length)
			{
				result[pos++] = left[lpos++];
				continue;
			}
			// Unboxing needs the cell to hold exactly a boxed int; any other boxed type throws
			// InvalidCastException.
			int temp1 = (int) left[lpos][column];
			int temp2 = (int) right[rpos][column];
			// A smaller left value goes first. Otherwise the right row goes first if the values
			// differ or column + 1 exceeds pjm. For example, with pjm = 3, a tie at column 3 puts
			// the right row first, while a tie at column 2 falls to the next column.
			if (temp1 < temp2) result[pos++] = left[lpos++];
			else if (column + 1 > pjm || temp1 != temp2) result[pos++] = right[rpos++];
			else
			{
				// Tied rows are ordered between themselves by the next column through SortRows, so
				// that column's own type and direction apply; then both are written at pos.
				Object[][] temp = new Object[2][];
				temp[0] = left[lpos];
				temp[1] = right[rpos];
				temp = SortRows(temp, column + 1);
				MergeInto(result, temp, pos);
				pos += 2;
				++lpos;
				++rpos;
				++count;
			}
		}
		return result;
	}
	/// <summary>
	/// Same merge as SortByInt, but orders by string.CompareTo, which uses culture-sensitive
	/// comparison; equality for the tie test uses ordinary string equality.
	/// </summary>
	public Object[][] SortByString(Object[][] rows, int column)
	{
		Object[][] result;
		if (rows.Length == 1) return rows;
		result = new Object[rows.Length][];
		int pos = 0;
		int dim1 = (int) (rows.Length / 2);
		Object[][] left = CopySlice(rows, 0, dim1);
		Object[][] right = CopySlice(rows, dim1, rows.Length);
		left = SortByString(left, column);
		right = SortByString(right, column);
		int lpos = 0, rpos = 0;
		for (int count = 0; count < left.Length + right.Length; count++)
		{
			if (lpos == left.Length)
			{
				result[pos++] = right[rpos++];
				continue;
			}
			if (rpos == right.Length)
			{
				result[pos++] = left[lpos++];
				continue;
			}
			string temp1 = (string) left[lpos][column];
			string temp2 = (string) right[rpos][column];
			if (temp1.CompareTo(temp2) < 0) result[pos++] = left[lpos++];
			else if (column + 1 > pjm || temp1 != temp2) result[pos++] = right[rpos++];
			else
			{
				Object[][] temp = new Object[2][];
				temp[0] = left[lpos];
				temp[1] = right[rpos];
				temp = SortRows(temp, column + 1);
				MergeInto(result, temp, pos);
				pos += 2;
				++lpos;
				++rpos;
				++count;
			}
		}
		return result;
	}
	/// <summary>
	/// Same merge as SortByInt, applied to boxed double cells.
	/// </summary>
	public Object[][] SortByDouble(Object[][] rows, int column)
	{
		Object[][] result;
		if (rows.Length == 1) return rows;
		result = new Object[rows.Length][];
		int pos = 0;
		int dim1 = (int) (rows.Length / 2);
		Object[][] left = CopySlice(rows, 0, dim1);
		Object[][] right = CopySlice(rows, dim1, rows.Length);
		left = SortByDouble(left, column);
		right = SortByDouble(right, column);
		int lpos = 0, rpos = 0;
		for (int count = 0; count < left.Length + right.Length; count++)
		{
			if (lpos == left.Length)
			{
				result[pos++] = right[rpos++];
				continue;
			}
			if (rpos == right.Length)
			{
				result[pos++] = left[lpos++];
				continue;
			}
			double temp1 = (double) left[lpos][column];
			double temp2 = (double) right[rpos][column];
			if (temp1 < temp2) result[pos++] = left[lpos++];
			else if (column + 1 > pjm || temp1 != temp2) result[pos++] = right[rpos++];
			else
			{
				Object[][] temp = new Object[2][];
				temp[0] = left[lpos];
				temp[1] = right[rpos];
				temp = SortRows(temp, column + 1);
				MergeInto(result, temp, pos);
				pos += 2;
				++lpos;
				++rpos;
				++count;
			}
		}
		return result;
	}
	/// <summary>
	/// Same merge as SortByInt on boxed DateTime cells, with an added check on the two current row
	/// references before comparing.
	/// </summary>
	public Object[][] SortByDate(Object[][] rows, int column)
	{
		Object[][] result;
		if (rows.Length == 1) return rows;
		result = new Object[rows.Length][];
		int pos = 0;
		int dim1 = (int) (rows.Length / 2);
		Object[][] left = CopySlice(rows, 0, dim1);
		Object[][] right = CopySlice(rows, dim1, rows.Length);
		left = SortByDate(left, column);
		right = SortByDate(right, column);
		int lpos = 0, rpos = 0;
		for (int count = 0; count < left.Length + right.Length; count++)
		{
			if (lpos == left.Length)
			{
				result[pos++] = right[rpos++];
				continue;
			}
			if (rpos == right.Length)
			{
				result[pos++] = left[lpos++];
				continue;
			}
			if (left[lpos] == null || right[rpos] == null)
				continue;
			DateTime temp1 = (DateTime) left[lpos][column];
			DateTime temp2 = (DateTime) right[rpos][column];
			if (temp1 < temp2) result[pos++] = left[lpos++];
			else if (column + 1 > pjm || temp1 != temp2) result[pos++] = right[rpos++];
			else
			{
				Object[][] temp = new Object[2][];
				temp[0] = left[lpos];
				temp[1] = right[rpos];
				temp = SortRows(temp, column + 1);
				MergeInto(result, temp, pos);
				pos += 2;
				++lpos;
				++rpos;
				++count;
			}
		}
		return result;
	}
	/// <summary>
	/// Mirrors SortByInt with the comparison flipped, so the larger value is placed first. Ties
	/// still go to the next column when pjm allows, and that column keeps its own direction.
	/// </summary>
	public Object[][] SortByIntDescending(Object[][] rows, int column)
	{
		Object[][] result;
		if (rows.Length == 1) return rows;
		result = new Object[rows.Length][];
		int pos = 0;
		int dim1 = (int) (rows.Length / 2);
		Object[][] left = CopySlice(rows, 0, dim1);
		Object[][] right = CopySlice(rows, dim1, rows.Length);
		left = SortByIntDescending(left, column);
		right = SortByIntDescending(right, column);
		int lpos = 0, rpos = 0;
		for (int count = 0; count < left.Length + right.Length; count++)
		{
			if (lpos == left.Length)
			{
				result[pos++] = right[rpos++];
				continue;
			}
			if (rpos == right.Length)
			{
				result[pos++] = left[lpos++];
				continue;
			}
			int temp1 = (int) left[lpos][column];
			int temp2 = (int) right[rpos][column];
			if (temp1 > temp2) result[pos++] = left[lpos++];
			else if (column + 1 > pjm || temp1 != temp2) result[pos++] = right[rpos++];
			else
			{
				Object[][] temp = new Object[2][];
				temp[0] = left[lpos];
				temp[1] = right[rpos];
				temp = SortRows(temp, column + 1);
				MergeInto(result, temp, pos);
				pos += 2;
				++lpos;
				++rpos;
				++count;
			}
		}
		return result;
	}
	/// <summary>
	/// Descending string merge: a row whose string CompareTo rates greater is placed first.
	/// </summary>
	public Object[][] SortByStringDescending(Object[][] rows, int column)
	{
		Object[][] result;
		if (rows.Length == 1) return rows;
		result = new Object[rows.Length][];
		int pos = 0;
		int dim1 = (int) (rows.Length / 2);
		Object[][] left = CopySlice(rows, 0, dim1);
		Object[][] right = CopySlice(rows, dim1, rows.Length);
		left = SortByStringDescending(left, column);
		right = SortByStringDescending(right, column);
		int lpos = 0, rpos = 0;
		for (int count = 0; count < left.Length + right.Length; count++)
		{
			if (lpos == left.Length)
			{
				result[pos++] = right[rpos++];
				continue;
			}
			if (rpos == right.Length)
			{
				result[pos++] = left[lpos++];
				continue;
			}
			string temp1 = (string) left[lpos][column];
			string temp2 = (string) right[rpos][column];
			if (temp1.CompareTo(temp2) > 0) result[pos++] = left[lpos++];
			else if (column + 1 > pjm || temp1 != temp2) result[pos++] = right[rpos++];
			else
			{
				Object[][] temp = new Object[2][];
				temp[0] = left[lpos];
				temp[1] = right[rpos];
				temp = SortRows(temp, column + 1);
				MergeInto(result, temp, pos);
				pos += 2;
				++lpos;
				++rpos;
				++count;
			}
		}
		return result;
	}
	/// <summary>
	/// Descending double merge: the larger value is placed first; equal values follow the same tie
	/// rule as the ascending sort.
	/// </summary>
	public Object[][] SortByDoubleDescending(Object[][] rows, int column)
	{
		Object[][] result;
		if (rows.Length == 1) return rows;
		result = new Object[rows.Length][];
		int pos = 0;
		int dim1 = (int) (rows.Length / 2);
		Object[][] left = CopySlice(rows, 0, dim1);
		Object[][] right = CopySlice(rows, dim1, rows.Length);
		left = SortByDoubleDescending(left, column);
		right = SortByDoubleDescending(right, column);
		int lpos = 0, rpos = 0;
		for (int count = 0; count < left.Length + right.Length; count++)
		{
			if (lpos == left.Length)
			{
				result[pos++] = right[rpos++];
				continue;
			}
			if (rpos == right.Length)
			{
				result[pos++] = left[lpos++];
				continue;
			}
			double temp1 = (double) left[lpos][column];
			double temp2 = (double) right[rpos][column];
			if (temp1 > temp2) result[pos++] = left[lpos++];
			else if (column + 1 > pjm || temp1 != temp2) result[pos++] = right[rpos++];
			else
			{
				Object[][] temp = new Object[2][];
				temp[0] = left[lpos];
				temp[1] = right[rpos];
				temp = SortRows(temp, column + 1);
				MergeInto(result, temp, pos);
				pos += 2;
				++lpos;
				++rpos;
				++count;
			}
		}
		return result;
	}
	/// <summary>
	/// Descending DateTime merge with the same row-reference check as SortByDate; the later date is
	/// placed first.
	/// </summary>
	public Object[][] SortByDateDescending(Object[][] rows, int column)
	{
		Object[][] result;
		if (rows.Length == 1) return rows;
		result = new Object[rows.Length][];
		int pos = 0;
		int dim1 = (int) (rows.Length / 2);
		Object[][] left = CopySlice(rows, 0, dim1);
		Object[][] right = CopySlice(rows, dim1, rows.Length);
		left = SortByDateDescending(left, column);
		right = SortByDateDescending(right, column);
		int lpos = 0, rpos = 0;
		for (int count = 0; count < left.Length + right.Length; count++)
		{
			if (lpos == left.Length)
			{
				result[pos++] = right[rpos++];
				continue;
			}
			if (rpos == right.Length)
			{
				result[pos++] = left[lpos++];
				continue;
			}
			if (left[lpos] == null || right[rpos] == null)
				continue;
			DateTime temp1 = (DateTime) left[lpos][column];
			DateTime temp2 = (DateTime) right[rpos][column];
			if (temp1 > temp2) result[pos++] = left[lpos++];
			else if (column + 1 > pjm || temp1 != temp2) result[pos++] = right[rpos++];
			else
			{
				Object[][] temp = new Object[2][];
				temp[0] = left[lpos];
				temp[1] = right[rpos];
				temp = SortRows(temp, column + 1);
				MergeInto(result, temp, pos);
				pos += 2;
				++lpos;
				++rpos;
				++count;
			}
		}
		return result;
	}
	/// <summary>
	/// Sorts all of pjl by column and stores the new array back in pjl; startRow and endRow do not
	/// limit which rows are sorted.
	/// </summary>
	public override void SortPageRows(int startRow, int endRow, int column)
	{
		pjl = SortRows(pjl, column);
	}
	/// <summary>
	/// This method and the typed page methods after it each call one fixed sort directly, skipping
	/// the type and order lookup that SortRows makes for the first column.
	/// </summary>
	public void SortPageInts(int startRow, int endRow, int column)
	{
		pjl = SortByInt(pjl, column);
	}
	public void SortPageDoubles(int startRow, int endRow, int column)
	{
		pjl = SortByDouble(pjl, column);
	}
	public void SortPageDates(int startRow, int endRow, int column)
	{
		pjl = SortByDate(pjl, column);
	}
	public void SortPageStrings(int startRow, int endRow, int column)
	{
		pjl = SortByString(pjl, column);
	}
	/// <summary>
	/// Same effect as SortPageRows: a type-dispatched sort of all of pjl.
	/// </summary>
	public void ApplySortRows(int startRow, int endRow, int column)
	{
		pjl = SortRows(pjl, column);
	}
	public void SortPageIntsDescending(int startRow, int endRow, int column)
	{
		pjl = SortByIntDescending(pjl, column);
	}
	public void SortPageDoublesDescending(int startRow, int endRow, int column)
	{
		pjl = SortByDoubleDescending(pjl, column);
	}
	public void SortPageDatesDescending(int startRow, int endRow, int column)
	{
		pjl = SortByDateDescending(pjl, column);
	}
	public void SortPageStringsDescending(int startRow, int endRow, int column)
	{
		pjl = SortByStringDescending(pjl, column);
	}
	/// <summary>
	/// Both accessors throw NotSupportedException, so this sorter exposes no range.
	/// </summary>
	public IXLSRange Range
	{
		get
		{
			throw new NotSupportedException(RecordTableEnumerator.b("𞋆󦽝颱빋킥㫧镉ݩʽ㭫㡭ᩯᥱ㑳", 14));
		}
		set
		{
			throw new NotSupportedException(RecordTableEnumerator.b("𞋆󦽝颱빋킥㫧镉ݩʽ㭫㡭ᩯᥱ㑳", 14));
		}
	}
}
