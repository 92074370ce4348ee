/// <summary>
/// Brings two operands, each a scalar or an array of rows, to one shared shape for
/// element-by-element use. AlignArrays clones jagged inputs and expands a scalar into the other
/// operand's shape. MatchSizes picks common row and column counts, and Resize rebuilds each operand
/// at that size.
/// </summary>
internal class JaggedArrayHelper
{
	/// <summary>
	/// Copies the outer array and each row, so later changes to rows do not reach the caller's
	/// arrays. Elements are copied by reference, and null rows stay null.
	/// </summary>
	internal static object[][] CloneJagged(object[][] source)
	{
		object[][] array = new object[source.Length][];
		for (int i = 0; i < source.Length; i++)
		{
			if (source[i] == null)
			{
				continue;
			}
			array[i] = new object[source[i].Length];
			for (int j = 0; j < source[i].Length; j++)
			{
				array[i][j] = source[i][j];
			}
		}
		return array;
	}

	/// <summary>
	/// A count of 1 stretches to the other side's count; otherwise the smaller count wins. For
	/// example, 1 row against 4 gives 4 rows, and 3 against 4 gives 3.
	/// </summary>
	private static void MatchSizes(ref System.Array left, ref System.Array right)
	{
		int rowCount;
		if (left.Length > right.Length)
		{
			rowCount = ((right.Length != 1) ? right.Length : left.Length);
		}
		else if (left.Length < right.Length)
		{
			rowCount = ((left.Length != 1) ? left.Length : right.Length);
		}
		else
		{
			rowCount = left.Length;
		}
		// Column counts come from each operand's first row only.
		System.Array leftRow = (System.Array)left.GetValue(0);
		System.Array rightRow = (System.Array)right.GetValue(0);
		int columnCount;
		if (leftRow.Length > rightRow.Length)
		{
			columnCount = ((rightRow.Length != 1) ? rightRow.Length : leftRow.Length);
		}
		else if (leftRow.Length < rightRow.Length)
		{
			columnCount = ((leftRow.Length != 1) ? leftRow.Length : rightRow.Length);
		}
		else
		{
			columnCount = leftRow.Length;
		}
		left = Resize(left, rowCount, columnCount);
		right = Resize(right, rowCount, columnCount);
	}

	private static System.Array Resize(System.Array source, int rowCount, int columnCount)
	{
		System.Array row;
		// Already the right shape, so the same array is returned.
		if (source.Length == rowCount)
		{
			row = (System.Array)source.GetValue(0);
			if (row.Length == columnCount)
			{
				return source;
			}
		}
		object[] result = new object[rowCount];
		// The first row decides whether every row is treated as one value to repeat.
		bool singleColumn = false;
		row = (System.Array)source.GetValue(0);
		if (row.Length == 1)
		{
			singleColumn = true;
		}
		object[] newRow;
		if (source.Length != 1)
		{
			for (int i = 0; i < rowCount; i++)
			{
				newRow = new object[columnCount];
				row = (System.Array)source.GetValue(i);
				if (!singleColumn)
				{
					// Copies the first columnCount entries, dropping any beyond the target width.
					System.Array.Copy(row, newRow, columnCount);
				}
				else
				{
					for (int j = 0; j < columnCount; j++)
					{
						newRow[j] = row.GetValue(0);
					}
				}
				result[i] = newRow;
			}
			return result;
		}
		// A single source row is built once, and every result row refers to that same array.
		newRow = new object[columnCount];
		if (!singleColumn)
		{
			row = (System.Array)source.GetValue(0);
			System.Array.Copy(row, newRow, columnCount);
		}
		else
		{
			for (int k = 0; k < columnCount; k++)
			{
				newRow[k] = row.GetValue(0);
			}
		}
		for (int m = 0; m < rowCount; m++)
		{
			result[m] = newRow;
		}
		return result;
	}

	internal static void AlignArrays(ref object left, ref object right)
	{
		if (left is object[][] array)
		{
			left = CloneJagged(array);
		}
		if (right is object[][])
		{
			right = CloneJagged((object[][])right);
		}
		System.Array leftArray = null;
		System.Array rightArray = null;
		if (left is System.Array)
		{
			leftArray = (System.Array)left;
			if (right is System.Array)
			{
				rightArray = (System.Array)right;
				MatchSizes(ref leftArray, ref rightArray);
			}
			else
			{
				// The scalar right becomes left's shape, and all of its rows share one filled
				// array.
				rightArray = new object[leftArray.Length];
				System.Array firstRow = (System.Array)leftArray.GetValue(0);
				System.Array filledRow = new object[firstRow.Length];
				for (int i = 0; i < filledRow.Length; i++)
				{
					filledRow.SetValue(right, i);
				}
				for (int j = 0; j < rightArray.Length; j++)
				{
					rightArray.SetValue(filledRow, j);
				}
				MatchSizes(ref leftArray, ref rightArray);
			}
		}
		else
		{
			// Left is the scalar here. Unlike the branch above, each of its rows is a separate
			// array.
			rightArray = (System.Array)right;
			leftArray = new object[rightArray.Length];
			System.Array firstRow = (System.Array)rightArray.GetValue(0);
			for (int k = 0; k < leftArray.Length; k++)
			{
				System.Array filledRow = new object[firstRow.Length];
				for (int m = 0; m < filledRow.Length; m++)
				{
					filledRow.SetValue(left, m);
				}
				leftArray.SetValue(filledRow, k);
			}
			MatchSizes(ref leftArray, ref rightArray);
		}
		left = leftArray;
		right = rightArray;
	}
}
