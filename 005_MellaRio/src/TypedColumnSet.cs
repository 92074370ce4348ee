/// <summary>
/// Sorts a table of rows, each an object array, by a chosen column with a recursive merge sort that
/// has one version for each of int, double, string and DateTime cells, in both directions.
/// ResolveColumnMerge reads the type and the sort order for a column from mkz and mla at index
/// column - 1. It then picks one of eight merge methods, which compare the cells at row index
/// column. When two rows tie and column + 1 does not exceed mky, the pair is sorted again through
/// ResolveColumnMerge on the next column, so later columns break ties. The Apply methods replace
/// mkx with the sorted result of a whole-table sort.
/// </summary>
internal class TypedColumnSet : ColumnSetBase
{
	public TypedColumnSet(object[][] rows, System.Type[] columnTypes, MellaRio.OrderBy[] orderBy, System.Drawing.Color[] colors) : base(rows, columnTypes, orderBy, colors)
	{
	}

	/// <summary>
	/// Any order other than Ascending selects the descending variant, so an int column marked
	/// Descending goes to MergeIntDescending. A type outside the four handled ones returns an empty
	/// array, so a caller that stores the result keeps no rows.
	/// </summary>
	public object[][] ResolveColumnMerge(object[][] rows, int column)
	{
		// The match is on the exact Type, so a nullable or derived type fails every branch and
		// falls through to the empty result.
		if (mkz[column - 1] == typeof(int))
		{
			if (mla[column - 1] != MellaRio.OrderBy.Ascending)
			{
				return MergeIntDescending(rows, column);
			}
			return MergeIntAscending(rows, column);
		}
		if (mkz[column - 1] == typeof(double))
		{
			if (mla[column - 1] != MellaRio.OrderBy.Ascending)
			{
				return MergeDoubleDescending(rows, column);
			}
			return MergeDoubleAscending(rows, column);
		}
		// The string method names run opposite to the order they produce: MergeStringAscending
		// puts the greater string first, so a non-Ascending column still comes out descending, and
		// MergeStringDescending yields ascending order.
		if (mkz[column - 1] == typeof(string))
		{
			if (mla[column - 1] != MellaRio.OrderBy.Ascending)
			{
				return MergeStringAscending(rows, column);
			}
			return MergeStringDescending(rows, column);
		}
		if (mkz[column - 1] == typeof(System.DateTime))
		{
			if (mla[column - 1] != MellaRio.OrderBy.Ascending)
			{
				return MergeDateDescending(rows, column);
			}
			return MergeDateAscending(rows, column);
		}
		return new object[0][];
	}

	/// <summary>
	/// Returns the rows from start up to but not including end in a new array; the row arrays
	/// themselves are shared with the input. For example, start 2 and end 5 give three rows,
	/// rows[2] to rows[4]. rows[0] is read only when the range is non-empty.
	/// </summary>
	public object[][] SliceRows(object[][] rows, int start, int end)
	{
		object[][] array = new object[end - start][];
		int index = 0;
		int source = start;
		while (source < end)
		{
			array[index] = new object[rows[0].Length];
			array[index++] = rows[source];
			source++;
		}
		return array;
	}

	/// <summary>
	/// Writes each row of source into target from position onward; target needs source.Length free
	/// slots there, or the write throws IndexOutOfRangeException.
	/// </summary>
	public void CopyRowsInto(object[][] target, object[][] source, int position)
	{
		int index = 0;
		while (index < source.Length)
		{
			target[position++] = source[index];
			index++;
		}
	}

	/// <summary>
	/// Splits the rows at half, sorts each half recursively, then merges them so that smaller
	/// values come first. A single row comes back as the same array, and the recursion ends only
	/// there. Example with left [1,3] and right [2,3]: 1 is taken from left, then 2 from right,
	/// then the two 3s pass through the tie step together.
	/// </summary>
	public object[][] MergeIntAscending(object[][] rows, int column)
	{
		if (rows.Length == 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		// half rounds down, so for five rows the left part gets two and the right part three.
		int half = rows.Length / 2;
		int written = 0;
		object[][] left = SliceRows(rows, 0, half);
		object[][] right = SliceRows(rows, half, rows.Length);
		left = MergeIntAscending(left, column);
		right = MergeIntAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int consumed = 0;
		// consumed counts the rows placed into result; the loop ends once every row of both halves
		// is placed.
		while (consumed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				result[written++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				result[written++] = left[leftIndex++];
			}
			else
			{
				// The cast unboxes, so a cell holding anything but a boxed int, null included,
				// throws.
				int leftValue = (int)left[leftIndex][column];
				int rightValue = (int)right[rightIndex][column];
				if (leftValue < rightValue)
				{
					result[written++] = left[leftIndex++];
				}
				else if (column + 1 > mky || leftValue != rightValue)
				{
					result[written++] = right[rightIndex++];
				}
				else
				{
					// Equal values with a next column available: the two rows are ordered by
					// ResolveColumnMerge on column + 1 and written together, so written and
					// consumed each advance by two.
					object[][] tied = new object[2][]
					{
						left[leftIndex],
						right[rightIndex]
					};
					tied = ResolveColumnMerge(tied, column + 1);
					CopyRowsInto(result, tied, written);
					written += 2;
					leftIndex++;
					rightIndex++;
					// This increment and the one after the branch together count both rows placed
					// by the tie step.
					consumed++;
				}
			}
			consumed++;
		}
		return result;
	}

	/// <summary>
	/// Takes the left row first when its string sorts earlier, so this merge yields ascending
	/// order; ties follow the same next-column step as the int version.
	/// </summary>
	public object[][] MergeStringDescending(object[][] rows, int column)
	{
		if (rows.Length == 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int written = 0;
		int half = rows.Length / 2;
		object[][] left = SliceRows(rows, 0, half);
		object[][] right = SliceRows(rows, half, rows.Length);
		left = MergeStringDescending(left, column);
		right = MergeStringDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int consumed = 0;
		while (consumed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				result[written++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				result[written++] = left[leftIndex++];
			}
			else
			{
				string leftValue = (string)left[leftIndex][column];
				string rightValue = (string)right[rightIndex][column];
				// CompareTo uses culture-sensitive comparison while != compares ordinally, so
				// strings that CompareTo rates equal but that differ in characters take the
				// right-row branch rather than the tie step. A null left cell throws
				// NullReferenceException.
				if (leftValue.CompareTo(rightValue) < 0)
				{
					result[written++] = left[leftIndex++];
				}
				else if (column + 1 > mky || leftValue != rightValue)
				{
					result[written++] = right[rightIndex++];
				}
				else
				{
					object[][] tied = new object[2][]
					{
						left[leftIndex],
						right[rightIndex]
					};
					tied = ResolveColumnMerge(tied, column + 1);
					CopyRowsInto(result, tied, written);
					written += 2;
					leftIndex++;
					rightIndex++;
					consumed++;
				}
			}
			consumed++;
		}
		return result;
	}

	/// <summary>
	/// Uses the same merge as MergeIntAscending on double cells, smallest first.
	/// </summary>
	public object[][] MergeDoubleAscending(object[][] rows, int column)
	{
		if (rows.Length == 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int written = 0;
		int half = rows.Length / 2;
		object[][] left = SliceRows(rows, 0, half);
		object[][] right = SliceRows(rows, half, rows.Length);
		left = MergeDoubleAscending(left, column);
		right = MergeDoubleAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int consumed = 0;
		while (consumed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				result[written++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				result[written++] = left[leftIndex++];
			}
			else
			{
				// Unboxing needs a boxed double, so a boxed int in this column throws
				// InvalidCastException.
				double leftValue = (double)left[leftIndex][column];
				double rightValue = (double)right[rightIndex][column];
				// A NaN on either side makes < false and != true, so at that comparison the right
				// row is taken.
				if (leftValue < rightValue)
				{
					result[written++] = left[leftIndex++];
				}
				else if (column + 1 > mky || leftValue != rightValue)
				{
					result[written++] = right[rightIndex++];
				}
				else
				{
					object[][] tied = new object[2][]
					{
						left[leftIndex],
						right[rightIndex]
					};
					tied = ResolveColumnMerge(tied, column + 1);
					CopyRowsInto(result, tied, written);
					written += 2;
					leftIndex++;
					rightIndex++;
					consumed++;
				}
			}
			consumed++;
		}
		return result;
	}

	/// <summary>
	/// Uses the same scheme on DateTime cells, earliest first. The dates are read only when both
	/// row arrays at the current indexes are non-null.
	/// </summary>
	public object[][] MergeDateAscending(object[][] rows, int column)
	{
		if (rows.Length == 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int half = rows.Length / 2;
		int written = 0;
		object[][] left = SliceRows(rows, 0, half);
		object[][] right = SliceRows(rows, half, rows.Length);
		left = MergeDateAscending(left, column);
		right = MergeDateAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int consumed = 0;
		while (consumed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				result[written++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				result[written++] = left[leftIndex++];
			}
			else if (left[leftIndex] != null && right[rightIndex] != null)
			{
				System.DateTime leftValue = (System.DateTime)left[leftIndex][column];
				System.DateTime rightValue = (System.DateTime)right[rightIndex][column];
				// DateTime operators compare only Ticks, so two values with equal ticks but a
				// different Kind count as equal and reach the tie step.
				if (leftValue < rightValue)
				{
					result[written++] = left[leftIndex++];
				}
				else if (column + 1 > mky || leftValue != rightValue)
				{
					result[written++] = right[rightIndex++];
				}
				else
				{
					object[][] tied = new object[2][]
					{
						left[leftIndex],
						right[rightIndex]
					};
					tied = ResolveColumnMerge(tied, column + 1);
					CopyRowsInto(result, tied, written);
					written += 2;
					leftIndex++;
					rightIndex++;
					consumed++;
				}
			}
			consumed++;
		}
		return result;
	}

	/// <summary>
	/// Mirrors MergeIntAscending with &gt;, so larger values come first; ties follow the same
	/// next-column step.
	/// </summary>
	public object[][] MergeIntDescending(object[][] rows, int column)
	{
		if (rows.Length == 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int half = rows.Length / 2;
		int written = 0;
		object[][] left = SliceRows(rows, 0, half);
		object[][] right = SliceRows(rows, half, rows.Length);
		left = MergeIntDescending(left, column);
		right = MergeIntDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int consumed = 0;
		while (consumed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				result[written++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				result[written++] = left[leftIndex++];
			}
			else
			{
				int leftValue = (int)left[leftIndex][column];
				int rightValue = (int)right[rightIndex][column];
				if (leftValue > rightValue)
				{
					result[written++] = left[leftIndex++];
				}
				else if (column + 1 > mky || leftValue != rightValue)
				{
					result[written++] = right[rightIndex++];
				}
				else
				{
					object[][] tied = new object[2][]
					{
						left[leftIndex],
						right[rightIndex]
					};
					tied = ResolveColumnMerge(tied, column + 1);
					CopyRowsInto(result, tied, written);
					written += 2;
					leftIndex++;
					rightIndex++;
					consumed++;
				}
			}
			consumed++;
		}
		return result;
	}

	/// <summary>
	/// The left row goes first when its string sorts later, so this merge yields descending order,
	/// which is the case ResolveColumnMerge uses it for.
	/// </summary>
	public object[][] MergeStringAscending(object[][] rows, int column)
	{
		if (rows.Length == 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int half = rows.Length / 2;
		int written = 0;
		object[][] left = SliceRows(rows, 0, half);
		object[][] right = SliceRows(rows, half, rows.Length);
		left = MergeStringAscending(left, column);
		right = MergeStringAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int consumed = 0;
		while (consumed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				result[written++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				result[written++] = left[leftIndex++];
			}
			else
			{
				string leftValue = (string)left[leftIndex][column];
				string rightValue = (string)right[rightIndex][column];
				if (leftValue.CompareTo(rightValue) > 0)
				{
					result[written++] = left[leftIndex++];
				}
				else if (column + 1 > mky || leftValue != rightValue)
				{
					result[written++] = right[rightIndex++];
				}
				else
				{
					object[][] tied = new object[2][]
					{
						left[leftIndex],
						right[rightIndex]
					};
					tied = ResolveColumnMerge(tied, column + 1);
					CopyRowsInto(result, tied, written);
					written += 2;
					leftIndex++;
					rightIndex++;
					consumed++;
				}
			}
			consumed++;
		}
		return result;
	}

	/// <summary>
	/// Largest value first; as in the ascending version, a NaN at a comparison sends the right row.
	/// </summary>
	public object[][] MergeDoubleDescending(object[][] rows, int column)
	{
		if (rows.Length == 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int half = rows.Length / 2;
		int written = 0;
		object[][] left = SliceRows(rows, 0, half);
		object[][] right = SliceRows(rows, half, rows.Length);
		left = MergeDoubleDescending(left, column);
		right = MergeDoubleDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int consumed = 0;
		while (consumed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				result[written++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				result[written++] = left[leftIndex++];
			}
			else
			{
				double leftValue = (double)left[leftIndex][column];
				double rightValue = (double)right[rightIndex][column];
				if (leftValue > rightValue)
				{
					result[written++] = left[leftIndex++];
				}
				else if (column + 1 > mky || leftValue != rightValue)
				{
					result[written++] = right[rightIndex++];
				}
				else
				{
					object[][] tied = new object[2][]
					{
						left[leftIndex],
						right[rightIndex]
					};
					tied = ResolveColumnMerge(tied, column + 1);
					CopyRowsInto(result, tied, written);
					written += 2;
					leftIndex++;
					rightIndex++;
					consumed++;
				}
			}
			consumed++;
		}
		return result;
	}

	/// <summary>
	/// Latest date first, with the same non-null row check as MergeDateAscending.
	/// </summary>
	public object[][] MergeDateDescending(object[][] rows, int column)
	{
		if (rows.Length == 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int half = rows.Length / 2;
		int written = 0;
		object[][] left = SliceRows(rows, 0, half);
		object[][] right = SliceRows(rows, half, rows.Length);
		left = MergeDateDescending(left, column);
		right = MergeDateDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int consumed = 0;
		while (consumed < left.Length + right.Length)
		{
			if (leftIndex == left.Length)
			{
				result[written++] = right[rightIndex++];
			}
			else if (rightIndex == right.Length)
			{
				result[written++] = left[leftIndex++];
			}
			else if (left[leftIndex] != null && right[rightIndex] != null)
			{
				System.DateTime leftValue = (System.DateTime)left[leftIndex][column];
				System.DateTime rightValue = (System.DateTime)right[rightIndex][column];
				if (leftValue > rightValue)
				{
					result[written++] = left[leftIndex++];
				}
				else if (column + 1 > mky || leftValue != rightValue)
				{
					result[written++] = right[rightIndex++];
				}
				else
				{
					object[][] tied = new object[2][]
					{
						left[leftIndex],
						right[rightIndex]
					};
					tied = ResolveColumnMerge(tied, column + 1);
					CopyRowsInto(result, tied, written);
					written += 2;
					leftIndex++;
					rightIndex++;
					consumed++;
				}
			}
			consumed++;
		}
		return result;
	}

	/// <summary>
	/// start and end are not used. The whole of mkx is sorted on column, with the type and
	/// direction chosen in ResolveColumnMerge, and mkx is replaced by the new array.
	/// </summary>
	public override void ApplyDispatchMerge(int start, int end, int column)
	{
		mkx = ResolveColumnMerge(mkx, column);
	}

	/// <summary>
	/// Sorts all of mkx by int ascending, whatever order is stored for the column; the cells must
	/// be boxed ints.
	/// </summary>
	public void ApplyIntMerge(int start, int end, int column)
	{
		mkx = MergeIntAscending(mkx, column);
	}

	/// <summary>
	/// Sorts all of mkx by double ascending, whatever order is stored for the column.
	/// </summary>
	public void ApplyDoubleMerge(int start, int end, int column)
	{
		mkx = MergeDoubleAscending(mkx, column);
	}

	/// <summary>
	/// Sorts all of mkx by date, earliest first.
	/// </summary>
	public void ApplyDateMerge(int start, int end, int column)
	{
		mkx = MergeDateAscending(mkx, column);
	}

	/// <summary>
	/// Produces ascending string order, since MergeStringDescending takes the smaller string first.
	/// </summary>
	public void ApplyStringMerge(int start, int end, int column)
	{
		mkx = MergeStringDescending(mkx, column);
	}

	/// <summary>
	/// Does the same as ApplyDispatchMerge: the type and direction come from ResolveColumnMerge.
	/// </summary>
	public void ApplyResolvedMerge(int start, int end, int column)
	{
		mkx = ResolveColumnMerge(mkx, column);
	}

	/// <summary>
	/// Sorts all of mkx by int descending.
	/// </summary>
	public void ApplySliceMerge(int start, int end, int column)
	{
		mkx = MergeIntDescending(mkx, column);
	}

	/// <summary>
	/// Sorts all of mkx by double descending.
	/// </summary>
	public void ApplyDescDoubleMerge(int start, int end, int column)
	{
		mkx = MergeDoubleDescending(mkx, column);
	}

	/// <summary>
	/// Sorts all of mkx by date, latest first.
	/// </summary>
	public void ApplyDescDateMerge(int start, int end, int column)
	{
		mkx = MergeDateDescending(mkx, column);
	}

	/// <summary>
	/// Produces descending string order, through MergeStringAscending.
	/// </summary>
	public void ApplyStringDescMerge(int start, int end, int column)
	{
		mkx = MergeStringAscending(mkx, column);
	}

	/// <summary>
	/// Both accessors throw NotSupportedException, so the property can be neither read nor
	/// assigned; the message text comes from CellsColor.b.
	/// </summary>
	public MellaRio.Core.IXLSRange RangeView
	{
		get
		{
			throw new System.NotSupportedException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 5));
		}
		set
		{
			throw new System.NotSupportedException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18));
		}
	}
}
