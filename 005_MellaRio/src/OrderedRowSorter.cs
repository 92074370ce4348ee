/*
 * Sorts a jagged array of rows by one column using recursive merge sorts, with one ascending and
 * one descending variant for each key type: int, double, string and DateTime. SortRowsByColumnType
 * reads the column's type from nyf and its direction from nyg at index column - 1, while each
 * merge reads the cell itself at row[column]. When the rows at the two merge heads have equal keys
 * and column + 1 does not exceed nye, that pair is re-sorted on the next column through
 * SortRowsByColumnType, so ties cascade column by column. Each Apply method sorts the stored nyd
 * rows and writes the result back into nyd.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds no state of its own; the rows, column types, orders and colors given to the constructor
/// all go to the base class.
/// </summary>
internal class OrderedRowSorter : RowSorterBase
{
	public OrderedRowSorter(object[][] rows, Type[] types, OrderBy[] orders, Color[] colors)
		: base(rows, types, orders, colors)
	{
	}

	/// <summary>
	/// Picks the merge sort matching the column's declared type, taking the ascending variant only
	/// for OrderBy.Ascending and the descending one for any other order value. The merge sorts call
	/// back into this method to break ties on column + 1, so the type and order arrays must cover
	/// every column that can be reached that way.
	/// </summary>
	public object[][] SortRowsByColumnType(object[][] rows, int column)
	{
		if (nyf[column - 1] == typeof(int))
		{
			if (nyg[column - 1] == OrderBy.Ascending)
			{
				return MergeRowsByIntKey(rows, column);
			}
			return MergeRowsByIntKeyAlt(rows, column);
		}
		if (nyf[column - 1] == typeof(double))
		{
			if (nyg[column - 1] == OrderBy.Ascending)
			{
				return MergeRowsByDoubleKey(rows, column);
			}
			return MergeRowsByDoubleKeyDesc(rows, column);
		}
		if (nyf[column - 1] == typeof(string))
		{
			if (nyg[column - 1] == OrderBy.Ascending)
			{
				return MergeRowsByStringKey(rows, column);
			}
			return MergeRowsByStringKeyDesc(rows, column);
		}
		if (nyf[column - 1] == typeof(DateTime))
		{
			if (nyg[column - 1] == OrderBy.Ascending)
			{
				return MergeRowsByDateTimeKey(rows, column);
			}
			return MergeRowsByDateTimeKeyDesc(rows, column);
		}
		// A column whose type is none of the four handled ones yields an empty array, not the
		// input rows.
		return new object[0][];
	}

	public object[][] SliceRows(object[][] rows, int start, int end)
	{
		// Copies row references from start (inclusive) to end (exclusive) into a new array; for
		// example, start 2 and end 5 gives three rows. The rows themselves are shared, not cloned.
		object[][] slice = new object[end - start][];
		int index = 0;
		for (int i = start; i < end; i++)
		{
			slice[index++] = rows[i];
		}
		return slice;
	}

	/// <summary>
	/// Writes source into target beginning at offset. Because offset is passed by value, the
	/// caller's own position does not move, which is why each tie branch adds 2 to count itself
	/// after calling this.
	/// </summary>
	public void CopyRowsInto(object[][] target, object[][] source, int offset)
	{
		for (int i = 0; i < source.Length; i++)
		{
			target[offset++] = source[i];
		}
	}

	/// <summary>
	/// Ascending int merge sort: splits at rows.Length / 2, sorts each half recursively, then
	/// merges by comparing the heads. For example, keys [3,1,2] split into [3] and [1,2]; merging
	/// gives 1 (3 &gt; 1), then 2 (3 &gt; 2), then 3 once the right half is used up, so the result
	/// is [1,2,3].
	/// </summary>
	public object[][] MergeRowsByIntKey(object[][] rows, int column)
	{
		// A single row is already sorted and ends the recursion.
		if (rows.Length == 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int middle = rows.Length / 2;
		int count = 0;
		object[][] left = SliceRows(rows, 0, middle);
		object[][] right = SliceRows(rows, middle, rows.Length);
		left = MergeRowsByIntKey(left, column);
		right = MergeRowsByIntKey(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		// Here i counts rows placed into merged, so the loop runs left.Length + right.Length
		// times; the tie branch places two rows and so advances i once more.
		for (int i = 0; i < left.Length + right.Length; i++)
		{
			// Once one half is used up, the rows remaining in the other half are copied in order.
			if (leftIndex == left.Length)
			{
				merged[count++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			if (rightIndex == right.Length)
			{
				merged[count++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			int leftValue = (int)left[leftIndex][column];
			int rightValue = (int)right[rightIndex][column];
			if (leftValue < rightValue)
			{
				merged[count++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			// Equal keys with no further column to compare put the right row first.
			if (column + 1 > nye || leftValue > rightValue)
			{
				merged[count++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			// On equal keys both head rows are ordered by the next column and written together at
			// count.
			object[][] pair = new object[2][]
			{
				left[leftIndex],
				right[rightIndex]
			};
			pair = SortRowsByColumnType(pair, column + 1);
			CopyRowsInto(merged, pair, count);
			count += 2;
			leftIndex++;
			rightIndex++;
			i++;
		}
		return merged;
	}

	/// <summary>
	/// Ascending string variant. String.CompareTo uses culture-sensitive rules, while != compares
	/// ordinally.
	/// </summary>
	public object[][] MergeRowsByStringKey(object[][] rows, int column)
	{
		if (rows.Length == 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int count = 0;
		int middle = rows.Length / 2;
		object[][] left = SliceRows(rows, 0, middle);
		object[][] right = SliceRows(rows, middle, rows.Length);
		left = MergeRowsByStringKey(left, column);
		right = MergeRowsByStringKey(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int i = 0; i < left.Length + right.Length; i++)
		{
			if (leftIndex == left.Length)
			{
				merged[count++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			if (rightIndex == right.Length)
			{
				merged[count++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			string strA = (string)left[leftIndex][column];
			string strB = (string)right[rightIndex][column];
			if (strA.CompareTo(strB) < 0)
			{
				merged[count++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			// Strings that CompareTo treats as equal but that differ ordinally take the right row
			// first without a tie-break on the next column.
			if (column + 1 > nye || strA != strB)
			{
				merged[count++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			object[][] pair = new object[2][]
			{
				left[leftIndex],
				right[rightIndex]
			};
			pair = SortRowsByColumnType(pair, column + 1);
			CopyRowsInto(merged, pair, count);
			count += 2;
			leftIndex++;
			rightIndex++;
			i++;
		}
		return merged;
	}

	/// <summary>
	/// Ascending double variant. It keeps the same split, merge and tie-break scheme as the int
	/// version.
	/// </summary>
	public object[][] MergeRowsByDoubleKey(object[][] rows, int column)
	{
		if (rows.Length == 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int count = 0;
		int middle = rows.Length / 2;
		object[][] left = SliceRows(rows, 0, middle);
		object[][] right = SliceRows(rows, middle, rows.Length);
		left = MergeRowsByDoubleKey(left, column);
		right = MergeRowsByDoubleKey(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int i = 0; i < left.Length + right.Length; i++)
		{
			if (leftIndex == left.Length)
			{
				merged[count++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			if (rightIndex == right.Length)
			{
				merged[count++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			double leftValue = (double)left[leftIndex][column];
			double rightValue = (double)right[rightIndex][column];
			if (leftValue < rightValue)
			{
				merged[count++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			// Once the < test fails, != leaves only equal values to reach the tie-break below.
			if (column + 1 > nye || leftValue != rightValue)
			{
				merged[count++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			object[][] pair = new object[2][]
			{
				left[leftIndex],
				right[rightIndex]
			};
			pair = SortRowsByColumnType(pair, column + 1);
			CopyRowsInto(merged, pair, count);
			count += 2;
			leftIndex++;
			rightIndex++;
			i++;
		}
		return merged;
	}

	/// <summary>
	/// Ascending DateTime variant, written with else branches instead of continue; otherwise the
	/// same as the int version.
	/// </summary>
	public object[][] MergeRowsByDateTimeKey(object[][] rows, int column)
	{
		if (rows.Length == 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int count = 0;
		int middle = rows.Length / 2;
		object[][] left = SliceRows(rows, 0, middle);
		object[][] right = SliceRows(rows, middle, rows.Length);
		left = MergeRowsByDateTimeKey(left, column);
		right = MergeRowsByDateTimeKey(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int i = 0; i < left.Length + right.Length; i++)
		{
			if (leftIndex == left.Length)
			{
				merged[count++] = right[rightIndex];
				rightIndex++;
			}
			else if (rightIndex == right.Length)
			{
				merged[count++] = left[leftIndex];
				leftIndex++;
			}
			else
			{
				// A null row at either head is not placed on this pass, and neither index moves.
				if (left[leftIndex] == null)
				{
					continue;
				}
				if (right[rightIndex] == null)
				{
					continue;
				}
				DateTime dateTime = (DateTime)left[leftIndex][column];
				DateTime dateTime2 = (DateTime)right[rightIndex][column];
				if (dateTime < dateTime2)
				{
					merged[count++] = left[leftIndex];
					leftIndex++;
				}
				else if (column + 1 > nye || dateTime != dateTime2)
				{
					merged[count++] = right[rightIndex];
					rightIndex++;
				}
				else
				{
					object[][] pair = new object[2][]
					{
						left[leftIndex],
						right[rightIndex]
					};
					pair = SortRowsByColumnType(pair, column + 1);
					CopyRowsInto(merged, pair, count);
					count += 2;
					leftIndex++;
					rightIndex++;
					i++;
				}
			}
		}
		return merged;
	}

	/// <summary>
	/// Descending int variant, chosen by SortRowsByColumnType for any non-ascending order. The left
	/// row is taken when its key is larger.
	/// </summary>
	public object[][] MergeRowsByIntKeyAlt(object[][] rows, int column)
	{
		if (rows.Length == 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int count = 0;
		int middle = rows.Length / 2;
		object[][] left = SliceRows(rows, 0, middle);
		object[][] right = SliceRows(rows, middle, rows.Length);
		left = MergeRowsByIntKeyAlt(left, column);
		right = MergeRowsByIntKeyAlt(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int i = 0; i < left.Length + right.Length; i++)
		{
			if (leftIndex == left.Length)
			{
				merged[count++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			if (rightIndex == right.Length)
			{
				merged[count++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			int leftValue = (int)left[leftIndex][column];
			int rightValue = (int)right[rightIndex][column];
			if (leftValue > rightValue)
			{
				merged[count++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			// A smaller left key, or equal keys with no further column, puts the right row first.
			if (column + 1 > nye || leftValue < rightValue)
			{
				merged[count++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			object[][] pair = new object[2][]
			{
				left[leftIndex],
				right[rightIndex]
			};
			pair = SortRowsByColumnType(pair, column + 1);
			CopyRowsInto(merged, pair, count);
			count += 2;
			leftIndex++;
			rightIndex++;
			i++;
		}
		return merged;
	}

	/// <summary>
	/// Descending string variant: a left string that CompareTo ranks after the right one is taken
	/// first.
	/// </summary>
	public object[][] MergeRowsByStringKeyDesc(object[][] rows, int column)
	{
		if (rows.Length == 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int count = 0;
		int middle = rows.Length / 2;
		object[][] left = SliceRows(rows, 0, middle);
		object[][] right = SliceRows(rows, middle, rows.Length);
		left = MergeRowsByStringKeyDesc(left, column);
		right = MergeRowsByStringKeyDesc(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int i = 0; i < left.Length + right.Length; i++)
		{
			if (leftIndex == left.Length)
			{
				merged[count++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			if (rightIndex == right.Length)
			{
				merged[count++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			string strA = (string)left[leftIndex][column];
			string strB = (string)right[rightIndex][column];
			if (strA.CompareTo(strB) > 0)
			{
				merged[count++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			if (column + 1 > nye || strA != strB)
			{
				merged[count++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			object[][] pair = new object[2][]
			{
				left[leftIndex],
				right[rightIndex]
			};
			pair = SortRowsByColumnType(pair, column + 1);
			CopyRowsInto(merged, pair, count);
			count += 2;
			leftIndex++;
			rightIndex++;
			i++;
		}
		return merged;
	}

	/// <summary>
	/// Descending double variant: the larger value is placed first, and equal values go to the
	/// tie-break when column + 1 is within nye.
	/// </summary>
	public object[][] MergeRowsByDoubleKeyDesc(object[][] rows, int column)
	{
		if (rows.Length == 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int count = 0;
		int middle = rows.Length / 2;
		object[][] left = SliceRows(rows, 0, middle);
		object[][] right = SliceRows(rows, middle, rows.Length);
		left = MergeRowsByDoubleKeyDesc(left, column);
		right = MergeRowsByDoubleKeyDesc(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int i = 0; i < left.Length + right.Length; i++)
		{
			if (leftIndex == left.Length)
			{
				merged[count++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			if (rightIndex == right.Length)
			{
				merged[count++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			double leftValue = (double)left[leftIndex][column];
			double rightValue = (double)right[rightIndex][column];
			if (leftValue > rightValue)
			{
				merged[count++] = left[leftIndex];
				leftIndex++;
				continue;
			}
			if (column + 1 > nye || leftValue != rightValue)
			{
				merged[count++] = right[rightIndex];
				rightIndex++;
				continue;
			}
			object[][] pair = new object[2][]
			{
				left[leftIndex],
				right[rightIndex]
			};
			pair = SortRowsByColumnType(pair, column + 1);
			CopyRowsInto(merged, pair, count);
			count += 2;
			leftIndex++;
			rightIndex++;
			i++;
		}
		return merged;
	}

	/// <summary>
	/// Descending DateTime variant: the later date is placed first, with the same null-head skip as
	/// the ascending version.
	/// </summary>
	public object[][] MergeRowsByDateTimeKeyDesc(object[][] rows, int column)
	{
		if (rows.Length == 1)
		{
			return rows;
		}
		object[][] merged = new object[rows.Length][];
		int count = 0;
		int middle = rows.Length / 2;
		object[][] left = SliceRows(rows, 0, middle);
		object[][] right = SliceRows(rows, middle, rows.Length);
		left = MergeRowsByDateTimeKeyDesc(left, column);
		right = MergeRowsByDateTimeKeyDesc(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		for (int i = 0; i < left.Length + right.Length; i++)
		{
			if (leftIndex == left.Length)
			{
				merged[count++] = right[rightIndex];
				rightIndex++;
			}
			else if (rightIndex == right.Length)
			{
				merged[count++] = left[leftIndex];
				leftIndex++;
			}
			else
			{
				if (left[leftIndex] == null)
				{
					continue;
				}
				if (right[rightIndex] == null)
				{
					continue;
				}
				DateTime dateTime = (DateTime)left[leftIndex][column];
				DateTime dateTime2 = (DateTime)right[rightIndex][column];
				if (dateTime > dateTime2)
				{
					merged[count++] = left[leftIndex];
					leftIndex++;
				}
				else if (column + 1 > nye || dateTime != dateTime2)
				{
					merged[count++] = right[rightIndex];
					rightIndex++;
				}
				else
				{
					object[][] pair = new object[2][]
					{
						left[leftIndex],
						right[rightIndex]
					};
					pair = SortRowsByColumnType(pair, column + 1);
					CopyRowsInto(merged, pair, count);
					count += 2;
					leftIndex++;
					rightIndex++;
					i++;
				}
			}
		}
		return merged;
	}

	/// <summary>
	/// Sorts all of nyd by column, choosing the algorithm from that column's type and order, and
	/// stores the sorted rows back into nyd.
	/// </summary>
	public override void ApplyPrimaryOrder(int start, int end, int column)
	{
		nyd = SortRowsByColumnType(nyd, column);
	}

	/// <summary>
	/// Always uses the ascending int merge regardless of nyf and nyg for this column, though
	/// tie-breaks on later columns still go through SortRowsByColumnType.
	/// </summary>
	public void ApplyIntOrder(int start, int end, int column)
	{
		nyd = MergeRowsByIntKey(nyd, column);
	}

	public void ApplyDoubleOrder(int start, int end, int column)
	{
		nyd = MergeRowsByDoubleKey(nyd, column);
	}

	public void ApplyDateTimeOrder(int start, int end, int column)
	{
		nyd = MergeRowsByDateTimeKey(nyd, column);
	}

	public void ApplyStringOrder(int start, int end, int column)
	{
		nyd = MergeRowsByStringKey(nyd, column);
	}

	/// <summary>
	/// Does the same as ApplyPrimaryOrder, choosing the algorithm from the column's declared type
	/// and order.
	/// </summary>
	public void ApplyMixedOrder(int start, int end, int column)
	{
		nyd = SortRowsByColumnType(nyd, column);
	}

	/// <summary>
	/// Always uses the descending int merge; ties on later columns still follow their own declared
	/// type and order.
	/// </summary>
	public void ApplyIntOrderAlt(int start, int end, int column)
	{
		nyd = MergeRowsByIntKeyAlt(nyd, column);
	}

	public void ApplyDoubleOrderDesc(int start, int end, int column)
	{
		nyd = MergeRowsByDoubleKeyDesc(nyd, column);
	}

	public void ApplyDateTimeOrderDesc(int start, int end, int column)
	{
		nyd = MergeRowsByDateTimeKeyDesc(nyd, column);
	}

	public void ApplyStringOrderDesc(int start, int end, int column)
	{
		nyd = MergeRowsByStringKeyDesc(nyd, column);
	}

	/// <summary>
	/// Both accessors throw NotSupportedException, so this sorter exposes no current range.
	/// </summary>
	public IXLSRange Current
	{
		get
		{
			throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}
		set
		{
			throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}
	}
}
