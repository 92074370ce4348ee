/*
 * Static helpers that work on worksheet-style jagged arrays, where the outer array holds rows and
 * each row holds cell values. The helpers broadcast values to a common size, apply element-wise
 * arithmetic and equality through WorksheetMath, join cells as strings, build NOT masks, count
 * cells of various kinds, and gather paired numbers. The binary arithmetic helpers first pass both
 * operands through ArrayHelper2.NormalizeJaggedPair and then index the two sides row by row, so
 * both sides must have at least as many rows as the left one. Where an operand is smaller than the
 * target shape, its missing cells become ErrorValue.NotAvailable or zero, depending on the helper.
 */
using System;
using System.Collections;

internal class NestedArrayZalnenor
{
	/// <summary>
	/// Returns false as soon as the lengths differ or a byte differs. Neither argument may be null,
	/// because Length is read on both.
	/// </summary>
	internal static bool BytesEqual(byte[] first, byte[] second)
	{
		if (first.Length != second.Length)
		{
			return false;
		}
		for (int i = 0; i < first.Length; i++)
		{
			if (first[i] != second[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Broadcasts every entry to one grid size, the largest row count and first-row width seen. For
	/// example, the values [2x3 grid, 5, 1x2 row] become a 2x3 grid of 5s and a 2x3 grid whose two
	/// rows are each [a, b, #N/A]. Null entries stay null in the result.
	/// </summary>
	internal static object[] ReshapeObjectArray(object[] values)
	{
		// The counts start at 1 so that scalars alone produce 1x1 grids. The width is read only
		// from row 0 of each grid.
		int rowCount = 1;
		int columnCount = 1;
		// Stays true only when no scalar is present and no array after the first differs in size
		// from the running maximum. In that case the input array itself is returned unchanged.
		bool isUniform = true;
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i] == null)
			{
				continue;
			}
			// Any entry that is not object[][] counts as a scalar and forces reshaping.
			if (!(values[i] is object[][]))
			{
				isUniform = false;
				continue;
			}
			object[][] matrix = (object[][])values[i];
			if (matrix.Length > rowCount)
			{
				rowCount = matrix.Length;
				// The check is on index 0 rather than on the first non-null entry. A grid at a
				// later index that grows either dimension marks the input as non-uniform.
				if (i != 0)
				{
					isUniform = false;
				}
			}
			if (matrix[0].Length > columnCount)
			{
				columnCount = matrix[0].Length;
				if (i != 0)
				{
					isUniform = false;
				}
			}
			// A later grid that is smaller than the running maximum also needs padding.
			if (i != 0 && (matrix.Length < rowCount || matrix[0].Length < columnCount))
			{
				isUniform = false;
			}
		}
		if (isUniform)
		{
			return values;
		}
		object[] result = new object[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i] == null)
			{
				continue;
			}
			object[][] grid = new object[rowCount][];
			if (!(values[i] is object[][]))
			{
				for (int row = 0; row < rowCount; row++)
				{
					grid[row] = new object[columnCount];
					for (int col = 0; col < columnCount; col++)
					{
						grid[row][col] = values[i];
					}
				}
			}
			else
			{
				object[][] source = (object[][])values[i];
				int sourceRows = source.Length;
				int sourceColumns = source[0].Length;
				// A 1x1 grid is treated like a scalar and fills the whole target grid.
				if (sourceRows == 1 && sourceColumns == 1)
				{
					for (int row = 0; row < rowCount; row++)
					{
						grid[row] = new object[columnCount];
						for (int col = 0; col < columnCount; col++)
						{
							grid[row][col] = source[0][0];
						}
					}
				}
				else if (sourceRows == 1)
				{
					for (int row = 0; row < rowCount; row++)
					{
						grid[row] = new object[columnCount];
						for (int col = 0; col < columnCount; col++)
						{
							grid[row][col] = col < sourceColumns ? source[0][col] : (object)ErrorValue.NotAvailable;
						}
					}
				}
				else if (sourceColumns == 1)
				{
					for (int row = 0; row < rowCount; row++)
					{
						grid[row] = new object[columnCount];
						if (row >= sourceRows)
						{
							for (int col = 0; col < columnCount; col++)
							{
								grid[row][col] = ErrorValue.NotAvailable;
							}
						}
						else if (source[row] != null)
						{
							for (int col = 0; col < columnCount; col++)
							{
								grid[row][col] = source[row][0];
							}
						}
					}
				}
				else if (sourceRows == rowCount && sourceColumns == columnCount)
				{
					// An exact size match reuses the source instance instead of the freshly
					// allocated grid.
					grid = source;
				}
				else
				{
					// For the general case, each row copies its own cells and then pads with
					// NotAvailable from the width of row 0 onward. Rows past the source height are
					// filled with NotAvailable.
					for (int row = 0; row < rowCount; row++)
					{
						grid[row] = new object[columnCount];
						if (row >= sourceRows)
						{
							for (int col = 0; col < columnCount; col++)
							{
								grid[row][col] = ErrorValue.NotAvailable;
							}
							continue;
						}
						if (source[row] != null)
						{
							for (int col = 0; col < source[row].Length; col++)
							{
								grid[row][col] = source[row][col];
							}
						}
						for (int col = sourceColumns; col < columnCount; col++)
						{
							grid[row][col] = ErrorValue.NotAvailable;
						}
					}
				}
			}
			result[i] = grid;
		}
		return result;
	}

	/// <summary>
	/// Adds the two arrays cell by cell with WorksheetMath.Add, passing the flag through. The width
	/// of every result row is fixed by left row 0, which therefore must not be null.
	/// </summary>
	internal static object CombineNestedArrays(WorkbookContext3 context, object left, object right, bool flag)
	{
		ArrayHelper2.NormalizeJaggedPair(ref left, ref right);
		object[] leftRows = (object[])left;
		object[] rightRows = (object[])right;
		object[][] result = new object[leftRows.Length][];
		int columnCount = 0;
		for (int i = 0; i < leftRows.Length; i++)
		{
			Array leftRow = (Array)leftRows[i];
			Array rightRow = (Array)rightRows[i];
			if (i == 0)
			{
				columnCount = leftRow.Length;
			}
			result[i] = new object[columnCount];
			for (int j = 0; j < columnCount; j++)
			{
				// A null row on either side counts as 0d in every cell, so a missing row adds
				// nothing.
				result[i][j] = WorksheetMath.Add(context, leftRow == null ? (object)0d : leftRow.GetValue(j), rightRow == null ? (object)0d : rightRow.GetValue(j), flag);
			}
		}
		return result;
	}

	/// <summary>
	/// Multiplies cell by cell. Each result row takes the width of its left row, so left rows must
	/// not be null. Cells that the right row cannot supply, because it is null or too short, become
	/// 0d.
	/// </summary>
	internal static object ZipNestedArrays(WorkbookContext3 context, object left, object right)
	{
		ArrayHelper2.NormalizeJaggedPair(ref left, ref right);
		object[] leftRows = (object[])left;
		object[] rightRows = (object[])right;
		object[][] result = new object[leftRows.Length][];
		for (int i = 0; i < leftRows.Length; i++)
		{
			Array leftRow = (Array)leftRows[i];
			Array rightRow = (Array)rightRows[i];
			result[i] = new object[leftRow.Length];
			for (int j = 0; j < leftRow.Length; j++)
			{
				if (rightRow != null && rightRow.Length > j)
				{
					result[i][j] = WorksheetMath.Multiply(context, leftRow.GetValue(j), rightRow.GetValue(j));
				}
				else
				{
					result[i][j] = 0d;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Divides in place: each quotient is written back into the left operand's row arrays, and the
	/// outer left array is returned rather than a copy. A null row on either side returns
	/// ErrorValue.Value immediately, after any earlier rows have already been overwritten.
	/// </summary>
	internal static object UpdateNestedArrays(WorkbookContext3 context, object left, object right)
	{
		ArrayHelper2.NormalizeJaggedPair(ref left, ref right);
		object[] leftRows = (object[])left;
		object[] rightRows = (object[])right;
		for (int i = 0; i < leftRows.Length; i++)
		{
			Array leftRow = (Array)leftRows[i];
			Array rightRow = (Array)rightRows[i];
			if (leftRow == null || rightRow == null)
			{
				return ErrorValue.Value;
			}
			for (int j = 0; j < leftRow.Length; j++)
			{
				leftRow.SetValue(WorksheetMath.Divide(context, leftRow.GetValue(j), rightRow.GetValue(j)), j);
			}
			leftRows[i] = leftRow;
		}
		return leftRows;
	}

	/// <summary>
	/// Raises each left cell to the matching right cell's power. Each result row follows its left
	/// row's width, so every right row must be non-null and at least that long.
	/// </summary>
	internal static object MapNestedArrays(WorkbookContext3 context, object left, object right)
	{
		ArrayHelper2.NormalizeJaggedPair(ref left, ref right);
		object[] leftRows = (object[])left;
		object[] rightRows = (object[])right;
		object[][] result = new object[leftRows.Length][];
		for (int i = 0; i < leftRows.Length; i++)
		{
			Array leftRow = (Array)leftRows[i];
			Array rightRow = (Array)rightRows[i];
			result[i] = new object[leftRow.Length];
			for (int j = 0; j < leftRow.Length; j++)
			{
				result[i][j] = WorksheetMath.Exponentiate(context, leftRow.GetValue(j), rightRow.GetValue(j));
			}
		}
		return result;
	}

	/// <summary>
	/// Joins the string forms of matching entries. A null left entry yields a one-cell row holding
	/// only the right entry's text. A scalar left entry yields one cell with both texts joined, or
	/// the left text alone when the right is null.
	/// </summary>
	internal static object FormatNestedPairs(Array left, Array right)
	{
		object[][] result = new object[left.Length][];
		for (int i = 0; i < left.Length; i++)
		{
			object leftValue = left.GetValue(i);
			if (leftValue == null)
			{
				result[i] = new object[] { right.GetValue(i).ToString() };
				continue;
			}
			if (!(leftValue is Array))
			{
				object rightValue = right.GetValue(i);
				if (rightValue != null)
				{
					result[i] = new object[] { leftValue.ToString() + rightValue.ToString() };
				}
				else
				{
					result[i] = new object[] { leftValue.ToString() };
				}
				continue;
			}
			Array leftRow = (Array)leftValue;
			Array rightRow = (Array)right.GetValue(i);
			// Rows are sized by the right row but filled by the left row, so the right row must be
			// at least as long. Null cells count as "", so ["a", null] with ["x", "y"] gives
			// ["ax", "y"].
			result[i] = new object[rightRow.Length];
			for (int j = 0; j < leftRow.Length; j++)
			{
				object leftItem = leftRow.GetValue(j) ?? "";
				object rightItem = rightRow.GetValue(j) ?? "";
				result[i][j] = leftItem.ToString() + rightItem.ToString();
			}
		}
		return result;
	}

	/// <summary>
	/// Appends the suffix text to every cell; for example, [1, null] with "%" gives ["1%", "%"]. A
	/// null row becomes a one-cell row holding the suffix, and non-array entries leave their result
	/// row null.
	/// </summary>
	internal static object FormatNestedValues(Array values, object suffix)
	{
		object[][] result = new object[values.Length][];
		for (int i = 0; i < values.Length; i++)
		{
			object value = values.GetValue(i);
			if (value == null)
			{
				result[i] = new object[] { suffix.ToString() };
				continue;
			}
			if (!(value is Array))
			{
				continue;
			}
			Array row = (Array)value;
			result[i] = new object[row.Length];
			for (int j = 0; j < row.Length; j++)
			{
				object item = row.GetValue(j) ?? "";
				object tail = suffix ?? "";
				result[i][j] = item.ToString() + tail.ToString();
			}
		}
		return result;
	}

	/// <summary>
	/// Compares values for equality with WorksheetMath.CompareEqual. Two scalars give one result,
	/// and two jagged arrays give a compared copy of the left one. When only one side is jagged,
	/// that array's own cells are overwritten and the array is returned.
	/// </summary>
	internal static object CombineNestedValues(WorkbookContext3 context, object left, object right)
	{
		if (!(left is object[][]) && !(right is object[][]))
		{
			return WorksheetMath.CompareEqual(context, left, right);
		}
		if (left is object[][] && right is object[][])
		{
			object[][] rightRows = (object[][])right;
			object[][] result = ArrayHelper2.CopyJaggedArray((object[][])left);
			for (int i = 0; i < result.Length; i++)
			{
				object[] row = result[i];
				if (row == null)
				{
					continue;
				}
				object[] otherRow = rightRows[i];
				for (int j = 0; j < row.Length; j++)
				{
					row[j] = WorksheetMath.CompareEqual(context, row[j], otherRow[j]);
				}
			}
			return result;
		}
		// After the swap the scalar is always the first CompareEqual argument, even when it came
		// in as the right operand. Null rows and null cells are left as they are.
		if (left is object[][])
		{
			object swap = left;
			left = right;
			right = swap;
		}
		object[][] rows = (object[][])right;
		for (int i = 0; i < rows.Length; i++)
		{
			object[] row = rows[i];
			if (row == null)
			{
				continue;
			}
			for (int j = 0; j < row.Length; j++)
			{
				if (row[j] != null)
				{
					row[j] = WorksheetMath.CompareEqual(context, left, row[j]);
				}
			}
		}
		return rows;
	}

	/// <summary>
	/// Applies WorksheetMath.Not to each cell. If entry 0 is not an array, the input is read as a
	/// flat list and returns an N-by-1 column. Otherwise the width comes from row 0, and null rows
	/// become all true.
	/// </summary>
	internal static object BuildNestedMask(WorkbookContext3 context, object values)
	{
		Array rows = (Array)values;
		object[][] result = new object[rows.Length][];
		object first = rows.GetValue(0);
		if (!(first is Array))
		{
			for (int i = 0; i < rows.Length; i++)
			{
				result[i] = new object[1];
				result[i][0] = WorksheetMath.Not(context, rows.GetValue(i));
			}
			return result;
		}
		int columnCount = ((Array)first).Length;
		for (int i = 0; i < rows.Length; i++)
		{
			result[i] = new object[columnCount];
			object rowValue = rows.GetValue(i);
			if (rowValue == null)
			{
				for (int j = 0; j < columnCount; j++)
				{
					result[i][j] = true;
				}
				continue;
			}
			Array row = (Array)rowValue;
			for (int j = 0; j < columnCount; j++)
			{
				result[i][j] = WorksheetMath.Not(context, row.GetValue(j));
			}
		}
		return result;
	}

	/// <summary>
	/// Marks each cell true when it is a double or DateTime and false when it is null or of any
	/// other type. Null rows leave their result row null, and the width comes from the row at index
	/// 0.
	/// </summary>
	internal static object MarkNonNumericNested(object values)
	{
		Array rows = (Array)values;
		object[][] result = new object[rows.Length][];
		int columnCount = 0;
		for (int i = 0; i < rows.Length; i++)
		{
			if (rows.GetValue(i) == null)
			{
				continue;
			}
			Array row = (Array)rows.GetValue(i);
			if (i == 0)
			{
				columnCount = row.Length;
			}
			result[i] = new object[columnCount];
			for (int j = 0; j < row.Length; j++)
			{
				object item = row.GetValue(j);
				if (item == null)
				{
					result[i][j] = false;
					continue;
				}
				TypeCode typeCode = Type.GetTypeCode(item.GetType());
				result[i][j] = typeCode == TypeCode.Double || typeCode == TypeCode.DateTime;
			}
		}
		return result;
	}

	/// <summary>
	/// A double[][] input is mapped through Math.Abs, with every result row allocated at row 0's
	/// width. Other arrays have each cell converted with WorksheetMath.ToNumber and the converted
	/// value stored. The first ErrorValue is returned immediately and the partial result is
	/// discarded.
	/// </summary>
	internal static object AbsoluteNestedDoubles(WorkbookContext3 context, object values)
	{
		object[][] result;
		if (values is double[][])
		{
			double[][] numbers = (double[][])values;
			int columnCount = numbers[0].Length;
			result = new object[numbers.Length][];
			for (int i = 0; i < numbers.Length; i++)
			{
				if (numbers[i] == null)
				{
					continue;
				}
				result[i] = new object[columnCount];
				for (int j = 0; j < numbers[i].Length; j++)
				{
					result[i][j] = Math.Abs(numbers[i][j]);
				}
			}
			return result;
		}
		Array rows = (Array)values;
		result = new object[rows.Length][];
		for (int i = 0; i < rows.Length; i++)
		{
			object rowValue = rows.GetValue(i);
			if (rowValue == null)
			{
				continue;
			}
			Array row = (Array)rowValue;
			result[i] = new object[row.Length];
			for (int j = 0; j < row.Length; j++)
			{
				object number = WorksheetMath.ToNumber(row.GetValue(j), context.afok().zqz());
				if (number is ErrorValue)
				{
					return number;
				}
				result[i][j] = number;
			}
		}
		return result;
	}

	/// <summary>
	/// Only the row counts and the lengths of row 0 are compared; later rows are not checked.
	/// </summary>
	internal static bool HaveSameShape(Array first, Array second)
	{
		if (first.Length != second.Length)
		{
			return false;
		}
		Array firstRow = (Array)first.GetValue(0);
		Array secondRow = (Array)second.GetValue(0);
		return firstRow.Length == secondRow.Length;
	}

	/// <summary>
	/// Walks both arrays in step at row 0's width and appends to the two lists only those pairs
	/// where both cells are double or DateTime. DateTime values are converted through
	/// DateConverter.avgo first. The null check runs before the error checks, so an error paired
	/// with a null is skipped. Otherwise the first error is returned, with the lists keeping
	/// whatever was already added, and null means success.
	/// </summary>
	internal static object CollectPairedValues(WorkbookContext3 context, Array first, Array second, ArrayList firstValues, ArrayList secondValues)
	{
		int columnCount = ((Array)first.GetValue(0)).Length;
		for (int i = 0; i < first.Length; i++)
		{
			Array firstRow = (Array)first.GetValue(i);
			Array secondRow = (Array)second.GetValue(i);
			for (int j = 0; j < columnCount; j++)
			{
				object firstValue = firstRow.GetValue(j);
				object secondValue = secondRow.GetValue(j);
				if (firstValue == null || secondValue == null)
				{
					continue;
				}
				if (firstValue is ErrorValue)
				{
					return firstValue;
				}
				if (secondValue is ErrorValue)
				{
					return secondValue;
				}
				TypeCode firstType = Type.GetTypeCode(firstValue.GetType());
				if (firstType != TypeCode.Double && firstType != TypeCode.DateTime)
				{
					continue;
				}
				TypeCode secondType = Type.GetTypeCode(secondValue.GetType());
				if (secondType != TypeCode.Double && secondType != TypeCode.DateTime)
				{
					continue;
				}
				firstValues.Add(firstType == TypeCode.DateTime ? (object)DateConverter.avgo((DateTime)firstValue, context.afok().zqz()) : firstValue);
				secondValues.Add(secondType == TypeCode.DateTime ? (object)DateConverter.avgo((DateTime)secondValue, context.afok().zqz()) : secondValue);
			}
		}
		return null;
	}

	/// <summary>
	/// Counts blank cells, meaning null or an empty string. A null row counts as row 0's width of
	/// blanks, so [[1, ""], null] gives 1 + 2 = 3.
	/// </summary>
	internal static int CountNestedElements(object values)
	{
		int count = 0;
		Array rows = (Array)values;
		Array row = (Array)rows.GetValue(0);
		int columnCount = row.Length;
		for (int i = 0; i < rows.Length; i++)
		{
			row = (Array)rows.GetValue(i);
			if (row == null)
			{
				count += columnCount;
				continue;
			}
			for (int j = 0; j < row.Length; j++)
			{
				object item = row.GetValue(j);
				if (item == null || (item is string && ((string)item).Length == 0))
				{
					count++;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Counts boxed doubles one level deep, including doubles that sit directly in the outer array.
	/// DateTime and other types are not counted.
	/// </summary>
	internal static int CountLeafElements(object values)
	{
		int count = 0;
		Array rows = (Array)values;
		for (int i = 0; i < rows.Length; i++)
		{
			object item = rows.GetValue(i);
			if (item is Array)
			{
				Array row = (Array)item;
				for (int j = 0; j < row.Length; j++)
				{
					if (row.GetValue(j) is double)
					{
						count++;
					}
				}
			}
			else if (item is double)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Maps ValueConverter.amjr over each cell with the given flag, boxing each double first on the
	/// double[][] path. Null rows stay null, and any other input shape returns
	/// ErrorValue.Reference.
	/// </summary>
	internal static object ApplyBoolTransform(object values, bool flag)
	{
		object[][] result;
		if (values is double[][])
		{
			double[][] numbers = (double[][])values;
			result = new object[numbers.Length][];
			for (int i = 0; i < numbers.Length; i++)
			{
				if (numbers[i] == null)
				{
					continue;
				}
				result[i] = new object[numbers[i].Length];
				for (int j = 0; j < numbers[i].Length; j++)
				{
					result[i][j] = ValueConverter.amjr((object)numbers[i][j], flag);
				}
			}
			return result;
		}
		if (!(values is object[][]))
		{
			return ErrorValue.Reference;
		}
		object[][] rows = (object[][])values;
		result = new object[rows.Length][];
		for (int i = 0; i < rows.Length; i++)
		{
			if (rows[i] == null)
			{
				continue;
			}
			result[i] = new object[rows[i].Length];
			for (int j = 0; j < rows[i].Length; j++)
			{
				result[i][j] = ValueConverter.amjr(rows[i][j], flag);
			}
		}
		return result;
	}

	/// <summary>
	/// Counts every non-null cell inside array rows, plus doubles that sit directly in the outer
	/// array. A non-array input gives 0.
	/// </summary>
	internal static int CountNestedLength(object values)
	{
		int count = 0;
		if (!(values is Array))
		{
			return count;
		}
		Array rows = (Array)values;
		for (int i = 0; i < rows.Length; i++)
		{
			object item = rows.GetValue(i);
			if (item is Array)
			{
				Array row = (Array)item;
				for (int j = 0; j < row.Length; j++)
				{
					if (row.GetValue(j) != null)
					{
						count++;
					}
				}
			}
			else if (item is double)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Mode -1 truncates, 0 rounds to places and 1 rounds to digits, each using the same digits
	/// argument. Any other mode leaves the cells null. Every row is processed at row 0's width.
	/// </summary>
	internal static object ApplyNestedOperation(object[][] values, object digits, WorkbookContext3 context, int mode)
	{
		object[][] result = new object[values.Length][];
		int columnCount = values[0].Length;
		for (int i = 0; i < values.Length; i++)
		{
			result[i] = new object[columnCount];
			for (int j = 0; j < columnCount; j++)
			{
				switch (mode)
				{
				case -1:
					result[i][j] = WorksheetMath.TruncateToDigits(values[i][j], digits, context);
					break;
				case 0:
					result[i][j] = WorksheetMath.RoundToPlaces(values[i][j], digits, context);
					break;
				case 1:
					result[i][j] = WorksheetMath.RoundToDigits(values[i][j], digits, context);
					break;
				}
			}
		}
		return result;
	}
}
