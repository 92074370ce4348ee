/*
 * Sorts a table held as an array of row arrays by one column, using a recursive merge sort. The
 * sort routine for each cell type is picked from columnTypes, and the direction from nullFlags,
 * both inherited from RowSorterBase. Each Merge method splits the rows in half with SliceRows,
 * sorts each half by recursing on itself, and then merges the two halves. When two rows tie on the
 * column and a further column exists, SortRows is called on just that pair with the next column,
 * so ties are resolved column by column to the right. The Apply methods replace the shared rows
 * field with the sorted result and never read firstRow or lastRow.
 */
using System;
using System.Drawing;


class RowSorter : RowSorterBase
{
	/// <summary>
	/// The constructor hands all four arrays to RowSorterBase and stores nothing of its own.
	/// </summary>
	public RowSorter(object[][] data, Type[] types, MellaRio.OrderBy[] orders, Color[] colors) : base(data, types, orders, colors) {}

	/// <summary>
	/// Dispatches on the type recorded for the column. The type and flag for row index column sit
	/// at array index column - 1, so column must be at least 1. A non-zero flag picks the
	/// descending routine. A type other than int, double, string or DateTime yields an empty array,
	/// not the input.
	/// </summary>
	public object[][] SortRows(object[][] data, int column) {
		Type columnType = columnTypes[column - 1];
		if (columnType == typeof(int)) {
			if ((int)nullFlags[column - 1] != 0) return MergeIntColumnDescending(data, column);
			return MergeIntColumn(data, column);
		}
		if (columnType == typeof(double)) {
			if ((int)nullFlags[column - 1] != 0) return MergeDoubleColumnDescending(data, column);
			return MergeDoubleColumn(data, column);
		}
		if (columnType == typeof(string)) {
			if ((int)nullFlags[column - 1] != 0) return MergeStringColumnDescending(data, column);
			return MergeStringColumn(data, column);
		}
		if (columnType == typeof(DateTime)) {
			if ((int)nullFlags[column - 1] != 0) return MergeDateColumnDescending(data, column);
			return MergeDateColumn(data, column);
		}
		return new object[0][];
	}

	/// <summary>
	/// Copies references to rows start through end - 1 into a new array of length end - start, so
	/// the row arrays themselves are shared. For example, start 2 and end 5 give three rows.
	/// </summary>
	public object[][] SliceRows(object[][] data, int start, int end) {
		object[][] slice = new object[end - start][];
		int count = 0;
		for (int k = start; k < end; k++) {
			slice[count++] = data[k];
		}
		return slice;
	}

	/// <summary>
	/// Writes the source rows into target starting at offset. Because offset is a local copy,
	/// callers must advance their own index by source.Length afterwards, as the merge methods do
	/// with offset += 2.
	/// </summary>
	public void CopyRowsInto(object[][] target, object[][] source, int offset) {
		for (int k = 0; k < source.Length; k++) {
			target[offset++] = source[k];
		}
	}

	/// <summary>
	/// Ascending merge sort on an int column, and a single row comes back unchanged. Cells are cast
	/// with (int), so every row must hold a boxed int at that index.
	/// </summary>
	public object[][] MergeIntColumn(object[][] data, int column) {
		if (data.Length == 1) return data;
		object[][] res = new object[data.Length][];
		// With 5 rows, split is 2, so the left half gets rows 0 and 1 and the right half gets rows
		// 2 to 4.
		int split = data.Length / 2;
		int offset = 0;
		object[][] arr1 = SliceRows(data, 0, split);
		object[][] arr2 = SliceRows(data, split, data.Length);
		arr1 = MergeIntColumn(arr1, column);
		arr2 = MergeIntColumn(arr2, column);
		int i = 0;
		int j = 0;
		int p = 0;
		// p counts the rows placed, and the loop runs until every row of both halves is in res.
		while (p < arr1.Length + arr2.Length) {
			if (i == arr1.Length) {
				res[offset++] = arr2[j];
				j++;
			} else if (j == arr2.Length) {
				res[offset++] = arr1[i];
				i++;
			} else {
				int left = (int)arr1[i][column];
				int right = (int)arr2[j][column];
				// Only a strictly smaller left value goes first. When the values differ the other
				// way, or the column is the last one, the right row is taken, so on a tie at the
				// last column the right-half row comes before the left one.
				if (left < right) {
					res[offset++] = arr1[i];
					i++;
				} else if (column + 1 > columnCount || left != right) {
					res[offset++] = arr2[j];
					j++;
				} else {
					// On a tie with a further column, the pair is ordered by column + 1 through
					// SortRows, which may recurse further right on another tie. Both rows are
					// placed at once, so i, j and offset each advance by two. p also advances by
					// two, through the extra p++ here plus the one after the branch.
					object[][] tmp = new object[2][];
					tmp[0] = arr1[i];
					tmp[1] = arr2[j];
					tmp = SortRows(tmp, column + 1);
					CopyRowsInto(res, tmp, offset);
					offset += 2;
					i++;
					j++;
					p++;
				}
			}
			p++;
		}
		return res;
	}

	/// <summary>
	/// Same scheme as MergeIntColumn but compares with string.CompareTo, so each cell in the column
	/// must be a non-null string for the call to run.
	/// </summary>
	public object[][] MergeStringColumn(object[][] data, int column) {
		if (data.Length == 1) return data;
		object[][] res = new object[data.Length][];
		int offset = 0;
		int split = data.Length / 2;
		object[][] arr1 = SliceRows(data, 0, split);
		object[][] arr2 = SliceRows(data, split, data.Length);
		arr1 = MergeStringColumn(arr1, column);
		arr2 = MergeStringColumn(arr2, column);
		int i = 0;
		int j = 0;
		int p = 0;
		while (p < arr1.Length + arr2.Length) {
			if (i == arr1.Length) {
				res[offset++] = arr2[j];
				j++;
			} else if (j == arr2.Length) {
				res[offset++] = arr1[i];
				i++;
			} else {
				string left = (string)arr1[i][column];
				string right = (string)arr2[j][column];
				if (left.CompareTo(right) < 0) {
					res[offset++] = arr1[i];
					i++;
				} else if (column + 1 > columnCount || !(left == right)) {
					res[offset++] = arr2[j];
					j++;
				} else {
					object[][] tmp = new object[2][];
					tmp[0] = arr1[i];
					tmp[1] = arr2[j];
					tmp = SortRows(tmp, column + 1);
					CopyRowsInto(res, tmp, offset);
					offset += 2;
					i++;
					j++;
					p++;
				}
			}
			p++;
		}
		return res;
	}

	/// <summary>
	/// Same scheme for double cells. If the left cell is NaN, both &lt; and != make the right row
	/// go first.
	/// </summary>
	public object[][] MergeDoubleColumn(object[][] data, int column) {
		if (data.Length == 1) return data;
		object[][] res = new object[data.Length][];
		int offset = 0;
		int split = data.Length / 2;
		object[][] arr1 = SliceRows(data, 0, split);
		object[][] arr2 = SliceRows(data, split, data.Length);
		arr1 = MergeDoubleColumn(arr1, column);
		arr2 = MergeDoubleColumn(arr2, column);
		int i = 0;
		int j = 0;
		int p = 0;
		while (p < arr1.Length + arr2.Length) {
			if (i == arr1.Length) {
				res[offset++] = arr2[j];
				j++;
			} else if (j == arr2.Length) {
				res[offset++] = arr1[i];
				i++;
			} else {
				double left = (double)arr1[i][column];
				double right = (double)arr2[j][column];
				if (left < right) {
					res[offset++] = arr1[i];
					i++;
				} else if (column + 1 > columnCount || left != right) {
					res[offset++] = arr2[j];
					j++;
				} else {
					object[][] tmp = new object[2][];
					tmp[0] = arr1[i];
					tmp[1] = arr2[j];
					tmp = SortRows(tmp, column + 1);
					CopyRowsInto(res, tmp, offset);
					offset += 2;
					i++;
					j++;
					p++;
				}
			}
			p++;
		}
		return res;
	}

	/// <summary>
	/// Same scheme for DateTime cells, with an added check that neither current row reference is
	/// null before the cells are compared.
	/// </summary>
	public object[][] MergeDateColumn(object[][] data, int column) {
		if (data.Length == 1) return data;
		object[][] res = new object[data.Length][];
		int offset = 0;
		int split = data.Length / 2;
		object[][] arr1 = SliceRows(data, 0, split);
		object[][] arr2 = SliceRows(data, split, data.Length);
		arr1 = MergeDateColumn(arr1, column);
		arr2 = MergeDateColumn(arr2, column);
		int i = 0;
		int j = 0;
		int p = 0;
		while (p < arr1.Length + arr2.Length) {
			if (i == arr1.Length) {
				res[offset++] = arr2[j];
				j++;
			} else if (j == arr2.Length) {
				res[offset++] = arr1[i];
				i++;
			} else if (arr1[i] != null && arr2[j] != null) {
				DateTime left = (DateTime)arr1[i][column];
				DateTime right = (DateTime)arr2[j][column];
				if (left < right) {
					res[offset++] = arr1[i];
					i++;
				} else if (column + 1 > columnCount || !(left == right)) {
					res[offset++] = arr2[j];
					j++;
				} else {
					object[][] tmp = new object[2][];
					tmp[0] = arr1[i];
					tmp[1] = arr2[j];
					tmp = SortRows(tmp, column + 1);
					CopyRowsInto(res, tmp, offset);
					offset += 2;
					i++;
					j++;
					p++;
				}
			}
			p++;
		}
		return res;
	}

	/// <summary>
	/// Mirror of MergeIntColumn that uses &gt; so larger values come first. On a last-column tie
	/// the right row still goes first. A tie with a further column is still passed to SortRows,
	/// whose direction for the next column depends on that column's own flag.
	/// </summary>
	public object[][] MergeIntColumnDescending(object[][] data, int column) {
		if (data.Length == 1) return data;
		object[][] res = new object[data.Length][];
		int offset = 0;
		int split = data.Length / 2;
		object[][] arr1 = SliceRows(data, 0, split);
		object[][] arr2 = SliceRows(data, split, data.Length);
		arr1 = MergeIntColumnDescending(arr1, column);
		arr2 = MergeIntColumnDescending(arr2, column);
		int i = 0;
		int j = 0;
		int p = 0;
		while (p < arr1.Length + arr2.Length) {
			if (i == arr1.Length) {
				res[offset++] = arr2[j];
				j++;
			} else if (j == arr2.Length) {
				res[offset++] = arr1[i];
				i++;
			} else {
				int left = (int)arr1[i][column];
				int right = (int)arr2[j][column];
				if (left > right) {
					res[offset++] = arr1[i];
					i++;
				} else if (column + 1 > columnCount || left != right) {
					res[offset++] = arr2[j];
					j++;
				} else {
					object[][] tmp = new object[2][];
					tmp[0] = arr1[i];
					tmp[1] = arr2[j];
					tmp = SortRows(tmp, column + 1);
					CopyRowsInto(res, tmp, offset);
					offset += 2;
					i++;
					j++;
					p++;
				}
			}
			p++;
		}
		return res;
	}

	/// <summary>
	/// Descending string merge: a positive CompareTo result puts the left row first, and ties are
	/// handled as in the other routines.
	/// </summary>
	public object[][] MergeStringColumnDescending(object[][] data, int column) {
		if (data.Length == 1) return data;
		object[][] res = new object[data.Length][];
		int offset = 0;
		int split = data.Length / 2;
		object[][] arr1 = SliceRows(data, 0, split);
		object[][] arr2 = SliceRows(data, split, data.Length);
		arr1 = MergeStringColumnDescending(arr1, column);
		arr2 = MergeStringColumnDescending(arr2, column);
		int i = 0;
		int j = 0;
		int p = 0;
		while (p < arr1.Length + arr2.Length) {
			if (i == arr1.Length) {
				res[offset++] = arr2[j];
				j++;
			} else if (j == arr2.Length) {
				res[offset++] = arr1[i];
				i++;
			} else {
				string left = (string)arr1[i][column];
				string right = (string)arr2[j][column];
				if (left.CompareTo(right) > 0) {
					res[offset++] = arr1[i];
					i++;
				} else if (column + 1 > columnCount || !(left == right)) {
					res[offset++] = arr2[j];
					j++;
				} else {
					object[][] tmp = new object[2][];
					tmp[0] = arr1[i];
					tmp[1] = arr2[j];
					tmp = SortRows(tmp, column + 1);
					CopyRowsInto(res, tmp, offset);
					offset += 2;
					i++;
					j++;
					p++;
				}
			}
			p++;
		}
		return res;
	}

	/// <summary>
	/// Descending double merge, following the same scheme as MergeIntColumnDescending.
	/// </summary>
	public object[][] MergeDoubleColumnDescending(object[][] data, int column) {
		if (data.Length == 1) return data;
		object[][] res = new object[data.Length][];
		int offset = 0;
		int split = data.Length / 2;
		object[][] arr1 = SliceRows(data, 0, split);
		object[][] arr2 = SliceRows(data, split, data.Length);
		arr1 = MergeDoubleColumnDescending(arr1, column);
		arr2 = MergeDoubleColumnDescending(arr2, column);
		int i = 0;
		int j = 0;
		int p = 0;
		while (p < arr1.Length + arr2.Length) {
			if (i == arr1.Length) {
				res[offset++] = arr2[j];
				j++;
			} else if (j == arr2.Length) {
				res[offset++] = arr1[i];
				i++;
			} else {
				double left = (double)arr1[i][column];
				double right = (double)arr2[j][column];
				if (left > right) {
					res[offset++] = arr1[i];
					i++;
				} else if (column + 1 > columnCount || left != right) {
					res[offset++] = arr2[j];
					j++;
				} else {
					object[][] tmp = new object[2][];
					tmp[0] = arr1[i];
					tmp[1] = arr2[j];
					tmp = SortRows(tmp, column + 1);
					CopyRowsInto(res, tmp, offset);
					offset += 2;
					i++;
					j++;
					p++;
				}
			}
			p++;
		}
		return res;
	}

	/// <summary>
	/// Descending DateTime merge, with the same null check on the current row references as
	/// MergeDateColumn.
	/// </summary>
	public object[][] MergeDateColumnDescending(object[][] data, int column) {
		if (data.Length == 1) return data;
		object[][] res = new object[data.Length][];
		int offset = 0;
		int split = data.Length / 2;
		object[][] arr1 = SliceRows(data, 0, split);
		object[][] arr2 = SliceRows(data, split, data.Length);
		arr1 = MergeDateColumnDescending(arr1, column);
		arr2 = MergeDateColumnDescending(arr2, column);
		int i = 0;
		int j = 0;
		int p = 0;
		while (p < arr1.Length + arr2.Length) {
			if (i == arr1.Length) {
				res[offset++] = arr2[j];
				j++;
			} else if (j == arr2.Length) {
				res[offset++] = arr1[i];
				i++;
			} else if (arr1[i] != null && arr2[j] != null) {
				DateTime left = (DateTime)arr1[i][column];
				DateTime right = (DateTime)arr2[j][column];
				if (left > right) {
					res[offset++] = arr1[i];
					i++;
				} else if (column + 1 > columnCount || !(left == right)) {
					res[offset++] = arr2[j];
					j++;
				} else {
					object[][] tmp = new object[2][];
					tmp[0] = arr1[i];
					tmp[1] = arr2[j];
					tmp = SortRows(tmp, column + 1);
					CopyRowsInto(res, tmp, offset);
					offset += 2;
					i++;
					j++;
					p++;
				}
			}
			p++;
		}
		return res;
	}

	/// <summary>
	/// Overrides the base hook by sorting the whole rows array through SortRows, so both the type
	/// and the direction come from the column's own entries.
	/// </summary>
	public override void ApplySortKey(int firstRow, int lastRow, int column) {
		rows = SortRows(rows, column);
	}

	/// <summary>
	/// This method and the Apply methods below it each call one fixed Merge routine directly on
	/// rows, skipping SortRows' dispatch for the first column. Ties are still routed through
	/// SortRows.
	/// </summary>
	public void ApplyIntSort(int firstRow, int lastRow, int column) {
		rows = MergeIntColumn(rows, column);
	}

	public void ApplyDoubleSort(int firstRow, int lastRow, int column) {
		rows = MergeDoubleColumn(rows, column);
	}

	public void ApplyStringSort(int firstRow, int lastRow, int column) {
		rows = MergeDateColumn(rows, column);
	}

	public void ApplyStringSortAscending(int firstRow, int lastRow, int column) {
		rows = MergeStringColumn(rows, column);
	}

	public void ApplyRowSort(int firstRow, int lastRow, int column) {
		rows = SortRows(rows, column);
	}

	public void ApplyIntSortDescending(int firstRow, int lastRow, int column) {
		rows = MergeIntColumnDescending(rows, column);
	}

	public void ApplyDateSort(int firstRow, int lastRow, int column) {
		rows = MergeDoubleColumnDescending(rows, column);
	}

	public void ApplyDoubleSortDescending(int firstRow, int lastRow, int column) {
		rows = MergeDateColumnDescending(rows, column);
	}

	public void ApplyStringSortDescending(int firstRow, int lastRow, int column) {
		rows = MergeStringColumnDescending(rows, column);
	}

	/// <summary>
	/// Both range accessors always throw NotSupportedException, with a message obtained from
	/// RecordTableEnumerator.b.
	/// </summary>
	public MellaRio.Core.IXLSRange GetRange() { throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)); }

	public void SetRange(MellaRio.Core.IXLSRange range) { throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)); }
}
