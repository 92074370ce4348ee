/*
 * Sorts a jagged array of table rows by one column with a recursive top-down merge sort, and falls
 * back to later columns to order rows whose keys tie. SortByType reads the column's type from pih
 * and its direction from pii, then picks one of eight typed merge routines. Each routine splits
 * the rows with CopyRange, sorts both halves recursively and merges them. When two compared rows
 * tie and pig still allows a further column, the merge sorts just that pair through SortByType
 * with column + 1 and writes both rows with CopyRowsInto. The Sort*Column methods run a routine
 * over the base's pif array and store the returned array back into pif.
 */
using System;

internal class RowMergeSorter : SortableTableBase {
	/// <summary>
	/// Passes all arguments to the base; the fields consulted below (pih, pii, pig and pif) belong
	/// to the base class.
	/// </summary>
	public RowMergeSorter(object[][] rows, Type[] columnTypes, MellaRio.OrderBy[] orders, System.Drawing.Color[] colors) : base(rows, columnTypes, orders, colors) {}

	/// <summary>
	/// The column number is offset by one between the two lookups: pih and pii are read at column -
	/// 1, while the merge routines read row cells at index column. For example, column 1 reads
	/// pih[0] and pii[0] but compares cell [1] of each row. Any order other than Ascending selects
	/// the descending routine.
	/// </summary>
	public object[][] SortByType(object[][] rows, int column) {
			if(pih[column - 1] == typeof(int))
			{
				if(pii[column - 1] == MellaRio.OrderBy.Ascending) return MergeSortInts(rows, column);
				else return MergeSortIntsDesc(rows, column);
			}
			else if(pih[column - 1] == typeof(double))
			{
				if(pii[column - 1] == MellaRio.OrderBy.Ascending) return MergeSortDoubles(rows, column);
				else return MergeSortDoublesDesc(rows, column);
			}
			else if(pih[column - 1] == typeof(DateTime))
			{
				if(pii[column - 1] == MellaRio.OrderBy.Ascending) return MergeSortDates(rows, column);
				else return MergeSortDatesDesc(rows, column);
			}
			else if(pih[column - 1] == typeof(string))
			{
				if(pii[column - 1] == MellaRio.OrderBy.Ascending) return MergeSortStrings(rows, column);
				else return MergeSortStringsDesc(rows, column);
			}
			else return new object[0][];
		}

	/// <summary>
	/// Returns rows from start up to but not including end as a new outer array; the row arrays
	/// themselves are shared by reference, so the sorted output holds the same row objects as the
	/// input.
	/// </summary>
	public object[][] CopyRange(object[][] rows, int start, int end) {
			object[][] x1;
			x1 = new object[end - start][];
			int j = 0;
			for(int i = start; i < end; i++)
			{
				x1[j] = new object[rows[0].Length];
				x1[j++] = rows[i];
			}
			return x1;
		}

	/// <summary>
	/// Writes every row of source into target starting at index; target needs at least index +
	/// source.Length slots, and the caller advances its own write position afterwards.
	/// </summary>
	public void CopyRowsInto(object[][] target, object[][] source, int index) {
			int j = 0;
			for(int i = 0; i < source.Length; i++)
				target[index++] = source[j++];
		}

	/// <summary>
	/// Ascending merge on int cells: i counts filled output slots, k and x are read positions in
	/// the sorted left and right halves, and j is the write position.
	/// </summary>
	public object[][] MergeSortInts(object[][] rows, int column) {
			// Only a one-row array ends the recursion, so callers must pass at least one row; that
			// single-row array is returned itself rather than copied.
			if(rows.Length == 1) return rows;
			object[][] merged = new object[rows.Length][];
			// For odd lengths the left half is the smaller one, for example five rows split into
			// two and three.
			int half = rows.Length / 2;
			int j = 0;
			object[][] left = CopyRange(rows, 0, half);
			object[][] right = CopyRange(rows, half, rows.Length);
			left = MergeSortInts(left, column);
			right = MergeSortInts(right, column);
			int k = 0, x = 0;
			int i = 0;
			// Trace on keys left [1, 3] and right [2, 3]: 1 < 2 takes the left row, then 3 > 2
			// takes the right row. Next, 3 equals 3, so if another column exists the two rows are
			// ordered by it and written to slots 2 and 3, with i rising by two.
			while(i < left.Length + right.Length)
			{
				// Once one half is used up, the remaining rows of the other half are copied in
				// order.
				if(k == left.Length)
				{
					merged[j++] = right[x++];
				}
				else if(x == right.Length)
				{
					merged[j++] = left[k++];
				}
				else
				{
					// Direct unboxing needs a boxed int exactly; a boxed long or a string in this
					// column throws InvalidCastException.
					int leftValue = (int)left[k][column];
					int rightValue = (int)right[x][column];
					if(leftValue < rightValue)
						merged[j++] = left[k++];
					else if(leftValue != rightValue || column + 1 > pig)
						merged[j++] = right[x++];
					else
					{
						object[][] pair = new object[2][];
						pair[0] = left[k++];
						pair[1] = right[x++];
						// Only this pair is reordered by the next column, using that column's own
						// type and direction from pih and pii; the recursion continues through
						// further columns while keys keep tying.
						pair = SortByType(pair, column + 1);
						CopyRowsInto(merged, pair, j);
						j += 2;
						// This extra increment plus the one below accounts for the two rows just
						// written, keeping i equal to j.
						i++;
					}
				}
				i++;
			}
			return merged;
		}

	/// <summary>
	/// Same merge as MergeSortInts, applied to string cells.
	/// </summary>
	public object[][] MergeSortStrings(object[][] rows, int column) {
			if(rows.Length == 1) return rows;
			object[][] merged = new object[rows.Length][];
			int j = 0;
			int half = rows.Length / 2;
			object[][] left = CopyRange(rows, 0, half);
			object[][] right = CopyRange(rows, half, rows.Length);
			left = MergeSortStrings(left, column);
			right = MergeSortStrings(right, column);
			int k = 0, x = 0;
			int i = 0;
			while(i < left.Length + right.Length)
			{
				if(k == left.Length)
				{
					merged[j++] = right[x++];
				}
				else if(x == right.Length)
				{
					merged[j++] = left[k++];
				}
				else
				{
					string leftValue = (string)left[k][column];
					string rightValue = (string)right[x][column];
					// Ordering uses string.CompareTo, which is culture-sensitive, while the tie
					// test below uses the ordinal != operator. Strings that compare as 0 but
					// differ ordinally therefore take the right-first branch without consulting
					// the next column.
					if(leftValue.CompareTo(rightValue) < 0)
						merged[j++] = left[k++];
					else if(leftValue != rightValue || column + 1 > pig)
						merged[j++] = right[x++];
					else
					{
						object[][] pair = new object[2][];
						pair[0] = left[k++];
						pair[1] = right[x++];
						pair = SortByType(pair, column + 1);
						CopyRowsInto(merged, pair, j);
						j += 2;
						i++;
					}
				}
				i++;
			}
			return merged;
		}

	/// <summary>
	/// Same merge as MergeSortInts on double cells. A NaN key is neither less than nor equal to any
	/// value, so any comparison involving NaN writes the right row first.
	/// </summary>
	public object[][] MergeSortDoubles(object[][] rows, int column) {
			if(rows.Length == 1) return rows;
			object[][] merged = new object[rows.Length][];
			int j = 0;
			int half = rows.Length / 2;
			object[][] left = CopyRange(rows, 0, half);
			object[][] right = CopyRange(rows, half, rows.Length);
			left = MergeSortDoubles(left, column);
			right = MergeSortDoubles(right, column);
			int k = 0, x = 0;
			int i = 0;
			while(i < left.Length + right.Length)
			{
				if(k == left.Length)
				{
					merged[j++] = right[x++];
				}
				else if(x == right.Length)
				{
					merged[j++] = left[k++];
				}
				else
				{
					double leftValue = (double)left[k][column];
					double rightValue = (double)right[x][column];
					if(leftValue < rightValue)
						merged[j++] = left[k++];
					else if(leftValue != rightValue || column + 1 > pig)
						merged[j++] = right[x++];
					else
					{
						object[][] pair = new object[2][];
						pair[0] = left[k++];
						pair[1] = right[x++];
						pair = SortByType(pair, column + 1);
						CopyRowsInto(merged, pair, j);
						j += 2;
						i++;
					}
				}
				i++;
			}
			return merged;
		}

	/// <summary>
	/// Same merge as MergeSortInts on DateTime cells, except that keys are compared only when both
	/// current rows are non-null.
	/// </summary>
	public object[][] MergeSortDates(object[][] rows, int column) {
			if(rows.Length == 1) return rows;
			object[][] merged = new object[rows.Length][];
			int j = 0;
			int half = rows.Length / 2;
			object[][] left = CopyRange(rows, 0, half);
			object[][] right = CopyRange(rows, half, rows.Length);
			left = MergeSortDates(left, column);
			right = MergeSortDates(right, column);
			int k = 0, x = 0;
			int i = 0;
			while(i < left.Length + right.Length)
			{
				if(k == left.Length)
				{
					merged[j++] = right[x++];
				}
				else if(x == right.Length)
				{
					merged[j++] = left[k++];
				}
				else if(left[k] != null && right[x] != null)
				{
					DateTime leftValue = (DateTime)left[k][column];
					DateTime rightValue = (DateTime)right[x][column];
					if(leftValue < rightValue)
						merged[j++] = left[k++];
					else if(leftValue != rightValue || column + 1 > pig)
						merged[j++] = right[x++];
					else
					{
						object[][] pair = new object[2][];
						pair[0] = left[k++];
						pair[1] = right[x++];
						pair = SortByType(pair, column + 1);
						CopyRowsInto(merged, pair, j);
						j += 2;
						i++;
					}
				}
				i++;
			}
			return merged;
		}

	/// <summary>
	/// Descending int merge: the left row goes first only when its key is strictly greater;
	/// otherwise the tie handling is the same as in the ascending version.
	/// </summary>
	public object[][] MergeSortIntsDesc(object[][] rows, int column) {
			if(rows.Length == 1) return rows;
			object[][] merged = new object[rows.Length][];
			int j = 0;
			int half = rows.Length / 2;
			object[][] left = CopyRange(rows, 0, half);
			object[][] right = CopyRange(rows, half, rows.Length);
			left = MergeSortIntsDesc(left, column);
			right = MergeSortIntsDesc(right, column);
			int k = 0, x = 0;
			int i = 0;
			while(i < left.Length + right.Length)
			{
				if(k == left.Length)
				{
					merged[j++] = right[x++];
				}
				else if(x == right.Length)
				{
					merged[j++] = left[k++];
				}
				else
				{
					int leftValue = (int)left[k][column];
					int rightValue = (int)right[x][column];
					if(leftValue > rightValue)
						merged[j++] = left[k++];
					else if(leftValue != rightValue || column + 1 > pig)
						merged[j++] = right[x++];
					else
					{
						object[][] pair = new object[2][];
						pair[0] = left[k++];
						pair[1] = right[x++];
						pair = SortByType(pair, column + 1);
						CopyRowsInto(merged, pair, j);
						j += 2;
						i++;
					}
				}
				i++;
			}
			return merged;
		}

	/// <summary>
	/// Descending string merge using CompareTo &gt; 0, with the same ordinal tie test as the
	/// ascending version.
	/// </summary>
	public object[][] MergeSortStringsDesc(object[][] rows, int column) {
			if(rows.Length == 1) return rows;
			object[][] merged = new object[rows.Length][];
			int j = 0;
			int half = rows.Length / 2;
			object[][] left = CopyRange(rows, 0, half);
			object[][] right = CopyRange(rows, half, rows.Length);
			left = MergeSortStringsDesc(left, column);
			right = MergeSortStringsDesc(right, column);
			int k = 0, x = 0;
			int i = 0;
			while(i < left.Length + right.Length)
			{
				if(k == left.Length)
				{
					merged[j++] = right[x++];
				}
				else if(x == right.Length)
				{
					merged[j++] = left[k++];
				}
				else
				{
					string leftValue = (string)left[k][column];
					string rightValue = (string)right[x][column];
					if(leftValue.CompareTo(rightValue) > 0)
						merged[j++] = left[k++];
					else if(leftValue != rightValue || column + 1 > pig)
						merged[j++] = right[x++];
					else
					{
						object[][] pair = new object[2][];
						pair[0] = left[k++];
						pair[1] = right[x++];
						pair = SortByType(pair, column + 1);
						CopyRowsInto(merged, pair, j);
						j += 2;
						i++;
					}
				}
				i++;
			}
			return merged;
		}

	/// <summary>
	/// Descending double merge, mirroring MergeSortDoubles with the comparison reversed.
	/// </summary>
	public object[][] MergeSortDoublesDesc(object[][] rows, int column) {
			if(rows.Length == 1) return rows;
			object[][] merged = new object[rows.Length][];
			int j = 0;
			int half = rows.Length / 2;
			object[][] left = CopyRange(rows, 0, half);
			object[][] right = CopyRange(rows, half, rows.Length);
			left = MergeSortDoublesDesc(left, column);
			right = MergeSortDoublesDesc(right, column);
			int k = 0, x = 0;
			int i = 0;
			while(i < left.Length + right.Length)
			{
				if(k == left.Length)
				{
					merged[j++] = right[x++];
				}
				else if(x == right.Length)
				{
					merged[j++] = left[k++];
				}
				else
				{
					double leftValue = (double)left[k][column];
					double rightValue = (double)right[x][column];
					if(leftValue > rightValue)
						merged[j++] = left[k++];
					else if(leftValue != rightValue || column + 1 > pig)
						merged[j++] = right[x++];
					else
					{
						object[][] pair = new object[2][];
						pair[0] = left[k++];
						pair[1] = right[x++];
						pair = SortByType(pair, column + 1);
						CopyRowsInto(merged, pair, j);
						j += 2;
						i++;
					}
				}
				i++;
			}
			return merged;
		}

	/// <summary>
	/// Descending DateTime merge with the same null check on the current rows as MergeSortDates.
	/// </summary>
	public object[][] MergeSortDatesDesc(object[][] rows, int column) {
			if(rows.Length == 1) return rows;
			object[][] merged = new object[rows.Length][];
			int j = 0;
			int half = rows.Length / 2;
			object[][] left = CopyRange(rows, 0, half);
			object[][] right = CopyRange(rows, half, rows.Length);
			left = MergeSortDatesDesc(left, column);
			right = MergeSortDatesDesc(right, column);
			int k = 0, x = 0;
			int i = 0;
			while(i < left.Length + right.Length)
			{
				if(k == left.Length)
				{
					merged[j++] = right[x++];
				}
				else if(x == right.Length)
				{
					merged[j++] = left[k++];
				}
				else if(left[k] != null && right[x] != null)
				{
					DateTime leftValue = (DateTime)left[k][column];
					DateTime rightValue = (DateTime)right[x][column];
					if(leftValue > rightValue)
						merged[j++] = left[k++];
					else if(leftValue != rightValue || column + 1 > pig)
						merged[j++] = right[x++];
					else
					{
						object[][] pair = new object[2][];
						pair[0] = left[k++];
						pair[1] = right[x++];
						pair = SortByType(pair, column + 1);
						CopyRowsInto(merged, pair, j);
						j += 2;
						i++;
					}
				}
				i++;
			}
			return merged;
		}

	/// <summary>
	/// Sorts the whole pif array by column using the column's declared type and order. The result
	/// is a new outer array, or the same one for a single row, so it must be assigned back to pif.
	/// </summary>
	public override void SortColumn(int A_0, int A_1, int column) {
			pif = SortByType(pif, column);
		}

	/// <summary>
	/// The typed entry points skip the pih and pii lookup for this column, but tied rows still go
	/// through SortByType for the next column, so that column's declared type and order apply
	/// there.
	/// </summary>
	public void SortIntColumn(int A_0, int A_1, int column) {
			pif = MergeSortInts(pif, column);
		}

	public void SortDoubleColumn(int A_0, int A_1, int column) {
			pif = MergeSortDoubles(pif, column);
		}

	public void SortDateColumn(int A_0, int A_1, int column) {
			pif = MergeSortDates(pif, column);
		}

	public void SortStringColumn(int A_0, int A_1, int column) {
			pif = MergeSortStrings(pif, column);
		}

	/// <summary>
	/// Has the same effect as SortColumn: the type and direction come from pih and pii.
	/// </summary>
	public void SortObjectColumn(int A_0, int A_1, int column) {
			pif = SortByType(pif, column);
		}

	public void SortIntColumnDesc(int A_0, int A_1, int column) {
			pif = MergeSortIntsDesc(pif, column);
		}

	public void SortDoubleColumnDesc(int A_0, int A_1, int column) {
			pif = MergeSortDoublesDesc(pif, column);
		}

	public void SortDateColumnDesc(int A_0, int A_1, int column) {
			pif = MergeSortDatesDesc(pif, column);
		}

	public void SortStringColumnDesc(int A_0, int A_1, int column) {
			pif = MergeSortStringsDesc(pif, column);
		}

	/// <summary>
	/// Both accessors always throw NotSupportedException, so this sorter exposes no range to read
	/// or assign.
	/// </summary>
	public MellaRio.Core.IXLSRange Range {
			get {
				throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u1f51\u9aa1\ue3a0\uec7f\u171f\ucc42\uf867\ueab8\ub16a\u15d9\uf612\ue7e5\ub282\ucf2f\uacce\u1878\uaf18\ud620\u9027\ue443\u97e0\ud52e\ue97e\uf6d9\ub30f\uf076\uae61\udbe5\uee86\ua369\uf666\u946a\uf957\udc3b\ubab3\u93fb\u92d8\uc449\u09b0\ub9ba\u161a\\utab2\u180a\ubffc\uec5c\uba2c\ud19b\udbfe\ubb90\u87ef\ued91\ud7c7\ub47c", 17));
			}
			set {
				throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u1f51\u9aa1\ue3a0\uec7f\u171f\ucc42\uf867\ueab8\ub16a\u15d9\uf612\ue7e5\ub282\ucf2f\uacce\u1878\uaf18\ud620\u9027\ue443\u97e0\ud52e\ue97e\uf6d9\ub30f\uf076\uae61\udbe5\uee86\ua369\uf666\u946a\uf957\udc3b\ubab3\u93fb\u92d8\uc449\u09b0\ub9ba\u161a\\utab2\u180a\ubffc\uec5c\uba2c\ud19b\udbfe\ubb90\u87ef\ued91\ud7c7\ub47c", 15));
			}
		}
}
