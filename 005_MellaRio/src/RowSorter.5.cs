/*
 * Sorts a jagged array of table rows by one column with a recursive merge sort, breaking ties by
 * the columns that follow. SortByColumnType reads the column's type and a direction entry, then
 * hands off to one of eight merge variants, one for each type and direction. Each variant splits
 * the rows with CopyRows, sorts each half recursively and merges the halves. When two head rows
 * hold equal values, it sorts just that pair by column c + 1 through SortByColumnType again and
 * writes both rows with MergeRows. The ApplySort methods sort the inherited m_rows and store the
 * returned array back into it.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Declares no fields of its own; m_rows, m_columnType, m_sortColors and rowCount used below are
/// inherited from RecordSorterBase.
/// </summary>
internal class RowSorter : RecordSorterBase
{
	/// <summary>
	/// Forwards all four arguments unchanged to RecordSorterBase and adds no setup of its own.
	/// </summary>
	public RowSorter(object[][] rows, Type[] columnTypes, OrderBy[] orderBy, Color[] colors)
		: base(rows, columnTypes, orderBy, colors)
	{

	}
    /// <summary>
    /// Picks the sort for column c. The cell compared is row[c], while the type and direction
    /// entries are read at c - 1. A direction entry that casts to 0 selects the ascending variant
    /// and any other value selects the descending one. For int columns the ascending variant is
    /// MergeSortObjects and the descending one is MergeSortInts.
    /// </summary>
    public object[][] SortByColumnType(object[][] array2D, int c)
	{
		if (m_columnType[c - 1] == typeof(int))
		{
			if ((int)m_sortColors[c - 1] == 0)
			{
				return MergeSortObjects(array2D, c);
			}
			else
			{
				return MergeSortInts(array2D, c);
			}
		}
		else if (m_columnType[c - 1] == typeof(double))
		{
			if ((int)m_sortColors[c - 1] == 0)
			{
				return MergeSortDoubles(array2D, c);
			}
			else
			{
				return MergeSortDescendingDoubles(array2D, c);
			}
		}
		else if (m_columnType[c - 1] == typeof(DateTime))
		{
			if ((int)m_sortColors[c - 1] == 0)
			{
				return MergeSortDates(array2D, c);
			}
			else
			{
				return MergeSortDescendingDates(array2D, c);
			}
		}
		else if (m_columnType[c - 1] == typeof(string))
		{
			if ((int)m_sortColors[c - 1] == 0)
			{
				return MergeSortStrings(array2D, c);
			}
			else
			{
				return MergeSortStringsDescending(array2D, c);
			}
		}
		else
		{
			// A column type other than int, double, DateTime or string gives zero rows, so
			// ApplySortByType would then replace m_rows with an empty table.
			return new object[0][];
		}
	}
    /// <summary>
    /// Only row references are copied: result[i] is the same object[] as array[left + i], so no
    /// cell is cloned. For left 2 and right 5 the result has 3 rows, taken from indexes 2, 3 and 4.
    /// </summary>
    public object[][] CopyRows(object[][] array, int left, int right) 
	{ // returns the rows in the range [left, right)
		object[][] result = new object[right - left][];
		//fill result with the rows of array
		for(int index = left, resultIndex = 0; index < right; resultIndex++, index++)
			result[resultIndex] = array[index];
		return result;
	}
    /// <summary>
    /// Writes every row of row into rows1D from slot r onward, overwriting what was there. rows1D
    /// needs room for row.Length slots from r; the merges use this to place a tie-broken pair at
    /// the current output index.
    /// </summary>
    public void MergeRows(object[][] rows1D, object[][] row, int r)
	{
		for (int index = 0; index < row.Length; r++, index++)
			rows1D[r] = row[index];
	}
    /// <summary>
    /// Ascending merge sort on int cells in column c. A one-row array comes back as the same
    /// instance, so the result is either the input array or a newly allocated one.
    /// </summary>
    public object[][] MergeSortObjects(object[][] array, int c) 
	{

        if (array.Length == 1) return array;
		
		object[][] newArray = new object[array.Length][];
		
		// Integer division puts the extra row on the right, so 5 rows split into 2 on the left and
		// 3 on the right.
		int split = array.Length / 2;
		int newArrayIndex = 0; // index into newArray

        object[][] leftNewArr = CopyRows(array, 0, split); // left half of array
        object[][] rightNewArr = CopyRows(array, split, array.Length); // right half of array
        // Both halves are sorted before merging, which lets the merge take the smaller head row at
        // each step.
        leftNewArr = MergeSortObjects(leftNewArr, c);
        rightNewArr = MergeSortObjects(rightNewArr, c);
		
		int leftIndex = 0, rightIndex = 0;

		// Runs once per output slot, filling newArray from the two sorted halves; the tie branch
		// fills two slots in one pass.
		for (int both = 0; both < leftNewArr.Length + rightNewArr.Length; both++) 
		{
            // Once one half is used up, the remaining rows of the other half are copied over in
            // order.
            if (leftIndex == leftNewArr.Length)
			{
				newArray[newArrayIndex++] = rightNewArr[rightIndex];
                rightIndex++;
			}
            else if (rightIndex == rightNewArr.Length)
            {
                newArray[newArrayIndex++] = leftNewArr[leftIndex];
                leftIndex++;
            }
			else
			{
                // Unboxing with (int) needs the cell at index c to hold a boxed int; any other
                // content throws InvalidCastException.
                int left = (int)leftNewArr[leftIndex][c];
                int right = (int)rightNewArr[rightIndex][c];
                if (left < right)
                {
                    newArray[newArrayIndex++] = leftNewArr[leftIndex];
                    leftIndex++;
                }
                else if (c + 1 > rowCount || left != right)
                {
                    // Reached when left is greater, or on equal values when c + 1 exceeds rowCount
                    // and no further column is consulted; on such a tie the right row goes first.
                    newArray[newArrayIndex++] = rightNewArr[rightIndex];
                    rightIndex++;
                }
                else
                {
                    //same value: order the pair by the next sort column
                    object[][] row2D = new object[2][];
                    row2D[0] = leftNewArr[leftIndex];
                    row2D[1] = rightNewArr[rightIndex];
                    // The pair is ordered by the next column using that column's own type and
                    // direction, and this can cascade further if those cells also tie. For
                    // example, heads that are both 3 in column 1 with rowCount 3 are ordered by
                    // column 2.
                    row2D = SortByColumnType(row2D, c + 1);

                    MergeRows(newArray, row2D, newArrayIndex);
                    // Two slots were filled, so both is also incremented inside the branch to keep
                    // the loop count equal to the number of slots written.
                    newArrayIndex += 2;
                    leftIndex++;
                    rightIndex++;
                    both++;
                }
			}		
		}
		return newArray; 
	}

    /// <summary>
    /// Ascending merge on string cells using String.CompareTo, which compares by the current
    /// culture; split, merge and tie handling match MergeSortObjects.
    /// </summary>
    public object[][] MergeSortStrings(object[][] array, int c) 
	{
        if (array.Length == 1) return array;
		
		object[][] newArray = new object[array.Length][];
		
		int split = array.Length / 2;
		int newArrayIndex = 0; // index into newArray

        object[][] leftArr = CopyRows(array, 0, split); // left half of array
        object[][] rightArr = CopyRows(array, split, array.Length); // right half of array
        leftArr = MergeSortStrings(leftArr, c);
        rightArr = MergeSortStrings(rightArr, c);
		
		int leftIndex = 0, rightIndex = 0;

		for (int both = 0; both < leftArr.Length + rightArr.Length; both++) 
		{
            if (leftIndex == leftArr.Length)
            {
                newArray[newArrayIndex++] = rightArr[rightIndex];
                rightIndex++;
                // continue skips the comparison below, since one side has no head row left to
                // read.
                continue;
            }
            if (rightIndex == rightArr.Length)
            {
                newArray[newArrayIndex++] = leftArr[leftIndex];
                leftIndex++;
                continue;
            }

            string left = (string)leftArr[leftIndex][c];
            string right = (string)rightArr[rightIndex][c];

            // CompareTo is called on the left cell, so that cell must hold a non-null string.
            if (left.CompareTo(right) < 0)
            {
                newArray[newArrayIndex++] = leftArr[leftIndex];
                leftIndex++;
            }
            else if (c + 1 > rowCount || left != right)
            {
                // CompareTo is culture-aware but != is ordinal, so two texts that compare as 0 yet
                // differ in characters take this branch instead of the tie-break.
                newArray[newArrayIndex++] = rightArr[rightIndex];
                rightIndex++;
            }
            else
            {
                object[][] row2D = new object[2][];
                row2D[0] = leftArr[leftIndex];
                row2D[1] = rightArr[rightIndex];
                // Identical text is resolved by column c + 1, exactly as in the int merge.
                row2D = SortByColumnType(row2D, c + 1);

                MergeRows(newArray, row2D, newArrayIndex);
                newArrayIndex += 2;
                leftIndex++;
                rightIndex++;
                both++;
            }
		}
		return newArray; 
	}

    /// <summary>
    /// Ascending merge on double cells, with the same split, merge and tie handling as
    /// MergeSortObjects.
    /// </summary>
    public object[][] MergeSortDoubles(object[][] array, int c) 
	{
        if (array.Length == 1) return array;
		
		object[][] newArray = new object[array.Length][];
		
		int split = array.Length / 2;
		int newArrayIndex = 0; // index into newArray

        object[][] leftArr = CopyRows(array, 0, split); // left half of array
        object[][] rightArr = CopyRows(array, split, array.Length); // right half of array
        leftArr = MergeSortDoubles(leftArr, c);
        rightArr = MergeSortDoubles(rightArr, c);
		
		int leftIndex = 0, rightIndex = 0;

		for (int both = 0; both < leftArr.Length + rightArr.Length; both++) 
		{
            if (leftIndex == leftArr.Length)
            {
                newArray[newArrayIndex++] = rightArr[rightIndex];
                rightIndex++;
                continue;
            }
            if (rightIndex == rightArr.Length)
            {
                newArray[newArrayIndex++] = leftArr[leftIndex];
                leftIndex++;
                continue;
            }

            // The (double) unbox needs a boxed double; a boxed int or float in the cell throws
            // InvalidCastException rather than being converted.
            double left = (double)leftArr[leftIndex][c];
            double right = (double)rightArr[rightIndex][c];

            // With NaN on either side, < is false and != is true, so the right row is taken
            // without a tie-break.
            if (left < right)
            {
                newArray[newArrayIndex++] = leftArr[leftIndex];
                leftIndex++;
            }
            else if (c + 1 > rowCount || left != right)
            {
                newArray[newArrayIndex++] = rightArr[rightIndex];
                rightIndex++;
            }
            else
            {
                object[][] row2D = new object[2][];
                row2D[0] = leftArr[leftIndex];
                row2D[1] = rightArr[rightIndex];
                row2D = SortByColumnType(row2D, c + 1);

                MergeRows(newArray, row2D, newArrayIndex);
                newArrayIndex += 2;
                leftIndex++;
                rightIndex++;
                both++;
            }
		}
		return newArray; 
	}

    /// <summary>
    /// Ascending merge on DateTime cells; DateTime's &lt; and != compare ticks only and ignore
    /// Kind.
    /// </summary>
    public object[][] MergeSortDates(object[][] array, int c) 
	{ 
		if (array.Length == 1) return array;
		object[][] newArray = new object[array.Length][];
		
		int split = array.Length / 2;
		int newArrayIndex = 0; //index into newArray

        object[][] leftArr = CopyRows(array, 0, split); // left half of array
        object[][] rightArr = CopyRows(array, split, array.Length); // right half of array
        leftArr = MergeSortDates(leftArr, c);
        rightArr = MergeSortDates(rightArr, c);
		
		int leftIndex = 0, rightIndex = 0;

		for (int both = 0; both < leftArr.Length + rightArr.Length; both++) 
		{
            if (leftIndex == leftArr.Length)
            {
                newArray[newArrayIndex++] = rightArr[rightIndex];
                rightIndex++;
                continue;
            }
            if (rightIndex == rightArr.Length)
            {
                newArray[newArrayIndex++] = leftArr[leftIndex];
                leftIndex++;
                continue;
            }
            if (leftArr[leftIndex] == null)
            {
                continue;
            }
            if (rightArr[rightIndex] == null)
            {
                continue;
            }

            // The (DateTime) unbox needs the cell at index c to hold a boxed DateTime.
            DateTime left = (DateTime)leftArr[leftIndex][c];
            DateTime right = (DateTime)rightArr[rightIndex][c];

            // A tie means identical ticks, so two values that differ only in Kind reach the
            // tie-break on column c + 1.
            if (left < right)
            {
                newArray[newArrayIndex++] = leftArr[leftIndex];
                leftIndex++;
            }
            else if (c + 1 > rowCount || left != right)
            {
                newArray[newArrayIndex++] = rightArr[rightIndex];
                rightIndex++;
            }
            else
            {
                object[][] row2D = new object[2][];
                row2D[0] = leftArr[leftIndex];
                row2D[1] = rightArr[rightIndex];
                row2D = SortByColumnType(row2D, c + 1);

                MergeRows(newArray, row2D, newArrayIndex);
                newArrayIndex += 2;
                leftIndex++;
                rightIndex++;
                both++;
            }
		}
		return newArray; 
	}

    /// <summary>
    /// Orders int cells from largest to smallest, since the left head is taken when it is greater.
    /// SortByColumnType uses this variant for int columns whose direction entry is nonzero.
    /// </summary>
    public object[][] MergeSortInts(object[][] array, int c) 
	{
        if (array.Length == 1) return array;
		
		object[][] newArray = new object[array.Length][];
		
		int split = array.Length / 2;
		int newArrayIndex = 0; // index into newArray

        object[][] leftArr = CopyRows(array, 0, split); // left half of array
        object[][] rightArr = CopyRows(array, split, array.Length); // right half of array
        leftArr = MergeSortInts(leftArr, c);
        rightArr = MergeSortInts(rightArr, c);
		
		int leftIndex = 0, rightIndex = 0;

		for (int both = 0; both < leftArr.Length + rightArr.Length; both++) 
		{
            if (leftIndex == leftArr.Length)
            {
                newArray[newArrayIndex++] = rightArr[rightIndex];
                rightIndex++;
                continue;
            }
            if (rightIndex == rightArr.Length)
            {
                newArray[newArrayIndex++] = leftArr[leftIndex];
                leftIndex++;
                continue;
            }

            int left = (int)leftArr[leftIndex][c];
            int right = (int)rightArr[rightIndex][c];

            if (left  > right)
            {
                newArray[newArrayIndex++] = leftArr[leftIndex];
                leftIndex++;
            }
            else if (c + 1 > rowCount || left != right)
            {
                // Taken when right is larger, or on a tie with no column after c, so equal rows
                // keep the right one first.
                newArray[newArrayIndex++] = rightArr[rightIndex];
                rightIndex++;
            }
            else
            {
                object[][] row2D = new object[2][];
                row2D[0] = leftArr[leftIndex];
                row2D[1] = rightArr[rightIndex];
                // The tie pair follows the next column's own direction, so a descending int column
                // can be followed by an ascending tie-break.
                row2D = SortByColumnType(row2D, c + 1);

                MergeRows(newArray, row2D, newArrayIndex);
                newArrayIndex += 2;
                leftIndex++;
                rightIndex++;
                both++;
            }
		}
		return newArray; 
	}

    /// <summary>
    /// Descending string order by CompareTo under the current culture: the left head goes first
    /// when it sorts after the right one.
    /// </summary>
    public object[][] MergeSortStringsDescending(object[][] array, int c) 
	{ 
        if (array.Length == 1) return array;
		
		object[][] newArray = new object[array.Length][];
		
		int split = array.Length / 2;
		int newArrayIndex = 0; // index into newArray

        object[][] leftArr = CopyRows(array, 0, split); // left half of array
        object[][] rightArr = CopyRows(array, split, array.Length); // right half of array
        leftArr = MergeSortStringsDescending(leftArr, c);
        rightArr = MergeSortStringsDescending(rightArr, c);
		
		int leftIndex = 0, rightIndex = 0;

		for (int both = 0; both < leftArr.Length + rightArr.Length; both++) 
		{
            if (leftIndex == leftArr.Length)
            {
                newArray[newArrayIndex++] = rightArr[rightIndex];
                rightIndex++;
                continue;
            }
            if (rightIndex == rightArr.Length)
            {
                newArray[newArrayIndex++] = leftArr[leftIndex];
                leftIndex++;
                continue;
            }

            string left = (string)leftArr[leftIndex][c];
            string right = (string)rightArr[rightIndex][c];

            // Like the ascending string merge, it calls CompareTo on the left cell, which must
            // therefore be non-null.
            if (left.CompareTo(right) > 0)
            {
                newArray[newArrayIndex++] = leftArr[leftIndex];
                leftIndex++;
            }
            else if (c + 1 > rowCount || left != right)
            {
                newArray[newArrayIndex++] = rightArr[rightIndex];
                rightIndex++;
            }
            else
            {
                object[][] row2D = new object[2][];
                row2D[0] = leftArr[leftIndex];
                row2D[1] = rightArr[rightIndex];
                row2D = SortByColumnType(row2D, c + 1);

                MergeRows(newArray, row2D, newArrayIndex);
                newArrayIndex += 2;
                leftIndex++;
                rightIndex++;
                both++;
            }
		}
		return newArray; 
	}

    /// <summary>
    /// Descending merge on double cells: the left head is taken when it is larger. Ties on column c
    /// go to column c + 1 as in the other variants.
    /// </summary>
    public object[][] MergeSortDescendingDoubles(object[][] array, int c) 
	{
        if (array.Length == 1) return array;
		
		object[][] newArray = new object[array.Length][];
		
		int split = array.Length / 2;
		int newArrayIndex = 0; // index into newArray

        object[][] leftArr = CopyRows(array, 0, split); // left half of array
        object[][] rightArr = CopyRows(array, split, array.Length); // right half of array
        leftArr = MergeSortDescendingDoubles(leftArr, c);
        rightArr = MergeSortDescendingDoubles(rightArr, c);
		
		int leftIndex = 0, rightIndex = 0;

		for (int both = 0; both < leftArr.Length + rightArr.Length; both++) 
		{
            if (leftIndex == leftArr.Length)
            {
                newArray[newArrayIndex++] = rightArr[rightIndex];
                rightIndex++;
                continue;
            }
            if (rightIndex == rightArr.Length)
            {
                newArray[newArrayIndex++] = leftArr[leftIndex];
                leftIndex++;
                continue;
            }

            double left = (double)leftArr[leftIndex][c];
            double right = (double)rightArr[rightIndex][c];

            // NaN on either side makes > false and != true, so the right row goes first.
            if (left > right)
            {
                newArray[newArrayIndex++] = leftArr[leftIndex];
                leftIndex++;
            }
            else if (c + 1 > rowCount || left != right)
            {
                newArray[newArrayIndex++] = rightArr[rightIndex];
                rightIndex++;
            }
            else
            {
                object[][] row2D = new object[2][];
                row2D[0] = leftArr[leftIndex];
                row2D[1] = rightArr[rightIndex];
                row2D = SortByColumnType(row2D, c + 1);

                MergeRows(newArray, row2D, newArrayIndex);
                newArrayIndex += 2;
                leftIndex++;
                rightIndex++;
                both++;
            }
		}
		return newArray;
	}

    /// <summary>
    /// Descending merge on DateTime cells, comparing ticks only; the larger date is placed first.
    /// </summary>
    public object[][] MergeSortDescendingDates(object[][] array, int c) 
	{
        if (array.Length == 1) return array;
		
		object[][] newArray = new object[array.Length][];
		
		int split = array.Length / 2;
		int newArrayIndex = 0; // index into newArray

        object[][] leftArr = CopyRows(array, 0, split); // left half of array
        object[][] rightArr = CopyRows(array, split, array.Length); // right half of array
        leftArr = MergeSortDescendingDates(leftArr, c);
        rightArr = MergeSortDescendingDates(rightArr, c);
		
		int leftIndex = 0, rightIndex = 0;

		for (int both = 0; both < leftArr.Length + rightArr.Length; both++) 
		{
            if (leftIndex == leftArr.Length)
            {
                newArray[newArrayIndex++] = rightArr[rightIndex];
                rightIndex++;
                continue;
            }
            if (rightIndex == rightArr.Length)
            {
                newArray[newArrayIndex++] = leftArr[leftIndex];
                leftIndex++;
                continue;
            }
            if (leftArr[leftIndex] == null)
            {
                continue;
            }
            if (rightArr[rightIndex] == null)
            {
                continue;
            }

            DateTime left = (DateTime)leftArr[leftIndex][c];
            DateTime right = (DateTime)rightArr[rightIndex][c];

            // The left row goes first only when its date is strictly later; equal ticks fall
            // through to the tie rule.
            if (left > right)
            {
                newArray[newArrayIndex++] = leftArr[leftIndex];
                leftIndex++;
            }
            else if (c + 1 > rowCount || left != right)
            {
                newArray[newArrayIndex++] = rightArr[rightIndex];
                rightIndex++;
            }
            else
            {
                object[][] row2D = new object[2][];
                row2D[0] = leftArr[leftIndex];
                row2D[1] = rightArr[rightIndex];
                row2D = SortByColumnType(row2D, c + 1);

                MergeRows(newArray, row2D, newArrayIndex);
                newArrayIndex += 2;
                leftIndex++;
                rightIndex++;
                both++;
            }
		}
		return newArray;
	}

    /// <summary>
    /// The override reached through RecordSorterBase sorts the whole of m_rows by column index
    /// through the type and direction dispatch, then replaces m_rows with the returned array
    /// whatever first and last hold.
    /// </summary>
    public override void ApplySortByType(int first, int last, int index)
    {
        m_rows = SortByColumnType(m_rows, index);
    }

    /// <summary>
    /// Forces the ascending int merge on column index, ignoring the stored type and direction, so
    /// every cell at index must be a boxed int.
    /// </summary>
    public void ApplySortObjects(int first, int last, int index)
    {
        m_rows = MergeSortObjects(m_rows, index);
    }

    /// <summary>
    /// Forces the ascending double merge on column index; the cells there must be boxed doubles.
    /// </summary>
    public void ApplySortDoubles(int first, int last, int index)
    {
        m_rows = MergeSortDoubles(m_rows, index);
    }

    /// <summary>
    /// Forces the ascending DateTime merge on column index, whatever the stored direction entry
    /// says.
    /// </summary>
    public void ApplySortDates(int first, int last, int index)
    {
        m_rows = MergeSortDates(m_rows, index);
    }

    /// <summary>
    /// Forces the ascending culture-aware string merge on column index.
    /// </summary>
    public void ApplySortStrings(int first, int last, int index)
    {
        m_rows = MergeSortStrings(m_rows, index);
    }

    /// <summary>
    /// Same dispatch as ApplySortByType, so an unhandled column type empties m_rows here as well.
    /// </summary>
    public void ApplySortByColumn(int first, int last, int index)
    {
        m_rows = SortByColumnType(m_rows, index);
    }

    /// <summary>
    /// Runs MergeSortInts, which puts larger int values first.
    /// </summary>
    public void ApplySortInts(int first, int last, int index)
    {
        m_rows = MergeSortInts(m_rows, index);
    }

    /// <summary>
    /// Forces the descending double merge; tie-breaks on later columns still follow their own
    /// direction entries.
    /// </summary>
    public void ApplySortDescendingDoubles(int first, int last, int index)
    {
        m_rows = MergeSortDescendingDoubles(m_rows, index);
    }

    /// <summary>
    /// Forces the descending DateTime merge on column index.
    /// </summary>
    public void ApplySortDescendingDates(int first, int last, int index)
    {
        m_rows = MergeSortDescendingDates(m_rows, index);
    }

    /// <summary>
    /// Forces the descending string merge on column index.
    /// </summary>
    public void ApplySortDescendingStrings(int first, int last, int index)
    {
        m_rows = MergeSortStringsDescending(m_rows, index);
    }

    /// <summary>
    /// Both accessors throw NotSupportedException, so any read or assignment of Range fails at run
    /// time.
    /// </summary>
    public IXLSRange Range
    {
        get
        {
            throw new NotSupportedException(RecordTableEnumerator.b("", 16));
        }
        set
        {
            throw new NotSupportedException(RecordTableEnumerator.b("", 1));
        }
    }
}
