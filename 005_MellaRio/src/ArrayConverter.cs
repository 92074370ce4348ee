/*
 * Broadcasts two operands to one shared two-level array shape so they can be combined item by
 * item. BroadcastPair is the entry point. It replaces any object[][] operand with a copy and turns
 * a non-array operand into rows filled with its value. It then calls MatchShapes, which picks
 * shared row and column counts, and ExpandTo rebuilds each side to that size. Every array that
 * reaches GetValue(0) needs at least one row and a non-null first row.
 */
using System;

internal class ArrayConverter
{
	/// <summary>
	/// Copies the outer array and each inner row but shares the elements themselves; a null row
	/// stays null.
	/// </summary>
	internal static object[][] CopyJagged(object[][] source)
	{
		object[][] copy = new object[source.Length][];
		for (int i = 0; i < source.Length; i++)
		{
			if (source[i] != null)
			{
				copy[i] = new object[source[i].Length];
				for (int j = 0; j < source[i].Length; j++)
				{
					copy[i][j] = source[i][j];
				}
			}
		}
		return copy;
	}

	/// <summary>
	/// A length of 1 stretches to the other side's length, and any other mismatch shrinks to the
	/// smaller one. Example: left 1x3 and right 4x1 give rowCount 4 and columnCount 3, so both
	/// sides become 4x3.
	/// </summary>
	private static void MatchShapes(ref Array left, ref Array right)
	{
		int rowCount;
		if (left.Length > right.Length)
		{
			if (right.Length == 1)
			{
				rowCount = left.Length;
			}
			else
			{
				rowCount = right.Length;
			}
		}
		else if (left.Length < right.Length)
		{
			if (left.Length == 1)
			{
				rowCount = right.Length;
			}
			else
			{
				rowCount = left.Length;
			}
		}
		else
		{
			rowCount = left.Length;
		}
		int columnCount;
		Array leftRow = (Array)left.GetValue(0);
		Array rightRow = (Array)right.GetValue(0);
		if (leftRow.Length > rightRow.Length)
		{
			if (rightRow.Length == 1)
			{
				columnCount = leftRow.Length;
			}
			else
			{
				columnCount = rightRow.Length;
			}
		}
		else if (leftRow.Length < rightRow.Length)
		{
			if (leftRow.Length == 1)
			{
				columnCount = rightRow.Length;
			}
			else
			{
				columnCount = leftRow.Length;
			}
		}
		else
		{
			columnCount = leftRow.Length;
		}
		left = ExpandTo(left, rowCount, columnCount);
		right = ExpandTo(right, rowCount, columnCount);
	}

	/// <summary>
	/// Returns source itself when both counts already match, judging columns by the first row only.
	/// </summary>
	private static Array ExpandTo(Array source, int rowCount, int columnCount)
	{
		if (source.Length == rowCount)
		{
			Array firstRow = (Array)source.GetValue(0);
			if (firstRow.Length == columnCount)
			{
				return source;
			}
		}
		object[] result = new object[rowCount];
		bool singleColumn = false;
		Array sourceRow = (Array)source.GetValue(0);
		if (sourceRow.Length == 1)
		{
			singleColumn = true;
		}
		// A one-row source builds one row and puts that same instance in every slot, so a write to
		// one row shows in all of them.
		if (source.Length == 1)
		{
			object[] sharedRow = new object[columnCount];
			if (singleColumn)
			{
				for (int i = 0; i < columnCount; i++)
				{
					sharedRow[i] = sourceRow.GetValue(0);
				}
			}
			else
			{
				sourceRow = (Array)source.GetValue(0);
				Array.Copy(sourceRow, (Array)sharedRow, columnCount);
			}
			for (int j = 0; j < rowCount; j++)
			{
				result[j] = sharedRow;
			}
		}
		else
		{
			for (int k = 0; k < rowCount; k++)
			{
				object[] newRow = new object[columnCount];
				sourceRow = (Array)source.GetValue(k);
				// singleColumn comes from the first row only. When it is false, Array.Copy throws
				// if row k holds fewer than columnCount items.
				if (singleColumn)
				{
					for (int l = 0; l < columnCount; l++)
					{
						newRow[l] = sourceRow.GetValue(0);
					}
				}
				else
				{
					Array.Copy(sourceRow, (Array)newRow, columnCount);
				}
				result[k] = newRow;
			}
		}
		return result;
	}

	internal static void BroadcastPair(ref object left, ref object right)
	{
		if (left is object[][])
		{
			left = CopyJagged((object[][])left);
		}
		if (right is object[][])
		{
			right = CopyJagged((object[][])right);
		}
		Array leftArray = null;
		Array rightArray = null;
		if (left is Array)
		{
			leftArray = (Array)left;
			if (right is Array)
			{
				rightArray = (Array)right;
				MatchShapes(ref leftArray, ref rightArray);
			}
			else
			{
				// A scalar right becomes one row of its value, as long as left's first row, shared
				// by every row.
				rightArray = new object[leftArray.Length];
				Array firstRow = (Array)leftArray.GetValue(0);
				Array filledRow = new object[firstRow.Length];
				for (int i = 0; i < filledRow.Length; i++)
				{
					filledRow.SetValue(right, i);
				}
				for (int j = 0; j < rightArray.Length; j++)
				{
					rightArray.SetValue(filledRow, j);
				}
				MatchShapes(ref leftArray, ref rightArray);
			}
		}
		else
		{
			// Here right must be an array. Unlike the branch above, each row gets its own filled
			// array.
			rightArray = (Array)right;
			leftArray = new object[rightArray.Length];
			Array firstRow = (Array)rightArray.GetValue(0);
			for (int k = 0; k < leftArray.Length; k++)
			{
				Array filledRow = new object[firstRow.Length];
				for (int l = 0; l < filledRow.Length; l++)
				{
					filledRow.SetValue(left, l);
				}
				leftArray.SetValue(filledRow, k);
			}
			MatchShapes(ref leftArray, ref rightArray);
		}
		left = leftArray;
		right = rightArray;
	}
}
