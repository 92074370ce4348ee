/*
 * Represents a rectangular block of cells on one sheet by its inclusive first and last row and
 * column, and carries out range-level operations by calling into the owning workbook object.
 * Geometry helpers such as the overlap test, intersection, the combining Subtract, Offset and row
 * shifting work only on the stored bounds. They treat two ranges as comparable only when both
 * share the same parent instance. Formatting methods walk the cells and cache, per original format
 * key, the index produced for the first such cell, so cells that started with the same format end
 * up sharing one new format. Move, copy and paste methods transfer cells, column and row layout,
 * merged areas and other sheet collections, walking backward when source and destination overlap
 * so each cell is read before it is overwritten.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

#region Range

internal class CellRange5
{
	#region Fields

	/// <summary>
	/// Owning object that every operation goes through; two ranges are combined, intersected or
	/// treated as overlapping only when this is the same instance (ReferenceEquals).
	/// </summary>
	private Workbook2 m_mParent;
	/// <summary>
	/// Range name, null when unnamed; ToString and MoveTo test it for null before using it.
	/// </summary>
	private string m_strName;

	/// <summary>
	/// Inclusive, zero-based bounds of the range; every size and loop in the class derives from
	/// them, and Subtract, Copy, Offset, ClampExtent and MoveTo change them in place.
	/// </summary>
	private CellRange4 m_mObject;

	#endregion

	#region Constructors

	/// <summary>
	/// Builds inclusive bounds from a top-left corner and a size: last row = row + rowCount − 1 and
	/// last column = column + columnCount − 1, so (2, 3, 4, 2) covers rows 2..5 and columns 3..4. A
	/// zero row or column count throws FormulaException with ErrorCode3.OutOfRange before any field
	/// is set; no other size is checked here.
	/// </summary>
	internal CellRange5(int row, int column, int rowCount, int columnCount, Workbook2 workbook)
	{
		if (rowCount == 0 || columnCount == 0)
		{
			throw new FormulaException(ErrorCode3.OutOfRange, RecordTableEnumerator.Decode("", 12));
		}
		m_mParent = workbook;
		int lastRow = row + rowCount - 1;
		ushort lastColumn = (ushort)(column + columnCount - 1);
		m_mObject.FirstRow = row;
		m_mObject.FirstColumn = column;
		m_mObject.LastRow = lastRow;
		m_mObject.LastColumn = lastColumn;
	}

	#endregion

	#region Properties

	internal CellRange4 Bounds
	{
		get { return m_mObject; }
	}

	/// <summary>
	/// Counts are inclusive, so bounds 3..7 give 5 and a single cell gives 1.
	/// </summary>
	public int RowCount
	{
		get { return m_mObject.LastRow - m_mObject.FirstRow + 1; }
	}

	public int ColumnCount
	{
		get { return m_mObject.LastColumn - m_mObject.FirstColumn + 1; }
	}

	public string Text
	{
		get { return m_strName; }
		// Trims the value and keeps at most its first 255 characters, then finds the result by
		// IndexOf in the parent's name table and points that entry's area at the current bounds. A
		// null value throws from Trim. MoveTo reassigns this property after changing the bounds to
		// refresh the entry; SetTextRaw stores a name without this lookup.
		set
		{
			string name = value.Trim();
			if (name.Length > 255)
			{
				name = name.Substring(0, 255);
			}
			m_strName = name;
			int index = m_mParent.GetRowCollection().GetNames().IndexOf(m_strName);
			AreaReference reference = m_mParent.GetRowCollection().GetNames().GetAt(index);
			reference.SetArea(m_mParent.GetWorksheet().GetItemCountValue(), m_mObject);
		}
	}

	public string Reference
	{
		// Assembles a sheet-qualified reference from decoded fixed pieces, the sheet name, the
		// first column's name and the first row. The sheet name is wrapped in a decoded piece when
		// SpreadsheetMetrics.NeedsQuoting asks for it. The second corner is appended only when the
		// range covers more than one cell.
		get
		{
			StringBuilder builder = new StringBuilder();
			builder.Append(RecordTableEnumerator.Decode("", 10));
			string sheetName = m_mParent.GetWorksheet().GetSheetName();
			if (SpreadsheetMetrics.NeedsQuoting(sheetName))
			{
				sheetName = RecordTableEnumerator.Decode("", 10) + sheetName + RecordTableEnumerator.Decode("", 10);
			}
			builder.Append(sheetName);
			builder.Append(RecordTableEnumerator.Decode("", 10));
			builder.Append(RecordTableEnumerator.Decode("", 10));
			builder.Append(DateConverter3.GetColumnName(Bounds.FirstColumn));
			builder.Append(RecordTableEnumerator.Decode("", 10));
			// Rows are stored zero-based, so adding 1 gives the displayed row number: FirstRow 0
			// prints 1.
			builder.Append(Bounds.FirstRow + 1);
			if (Bounds.FirstRow != Bounds.LastRow || Bounds.FirstColumn != Bounds.LastColumn)
			{
				builder.Append(RecordTableEnumerator.Decode("", 10));
				builder.Append(RecordTableEnumerator.Decode("", 10));
				builder.Append(DateConverter3.GetColumnName(Bounds.LastColumn));
				builder.Append(RecordTableEnumerator.Decode("", 10));
				builder.Append(Bounds.LastRow + 1);
			}
			return builder.ToString();
		}
	}

	internal string AddressText
	{
		// Unqualified address built by DateConverter3.GetCellName: one cell name for a single
		// cell, otherwise the first and last corner names joined by a decoded separator. ToString
		// uses this.
		get
		{
			if (Bounds.FirstRow == Bounds.LastRow && Bounds.FirstColumn == Bounds.LastColumn)
			{
				return DateConverter3.GetCellName(Bounds.FirstRow, Bounds.FirstColumn);
			}
			return DateConverter3.GetCellName(Bounds.FirstRow, Bounds.FirstColumn) + RecordTableEnumerator.Decode("", 8) + DateConverter3.GetCellName(Bounds.LastRow, Bounds.LastColumn);
		}
	}

	public int FirstRow
	{
		get { return m_mObject.FirstRow; }
	}

	public int FirstColumn
	{
		get { return m_mObject.FirstColumn; }
	}

	/// <summary>
	/// The getter returns the width of the first column. The setter treats a range at least 16384
	/// columns wide as the whole sheet and changes the standard width instead of individual
	/// columns; otherwise it sets the width of every column from FirstColumn to LastColumn.
	/// </summary>
	public double RowHeight
	{
		get { return m_mParent.GetColumnWidth(FirstColumn); }
		set
		{
			if (ColumnCount >= 16384)
			{
				m_mParent.SetStandardWidth(value);
				return;
			}
			CellRange4 area = m_mObject;
			for (int column = area.FirstColumn; column <= area.LastColumn; column++)
			{
				m_mParent.SetColumnWidth(column, value);
			}
		}
	}

	/// <summary>
	/// The getter returns the height of the first row. The setter rejects values below 0 or above
	/// 409 with ArgumentOutOfRangeException before anything changes. It then sets the standard
	/// height when the range spans at least 1048576 rows, and the height of each row in the range
	/// otherwise.
	/// </summary>
	public double ColumnWidth
	{
		get { return m_mParent.GetRowHeight(FirstRow); }
		set
		{
			if (value < 0d || value > 409d)
			{
				throw new ArgumentOutOfRangeException();
			}
			if (RowCount >= 1048576)
			{
				m_mParent.SetStandardHeight(value);
				return;
			}
			CellRange4 area = m_mObject;
			for (int row = area.FirstRow; row <= area.LastRow; row++)
			{
				m_mParent.SetRowHeight(row, value);
			}
		}
	}

	/// <summary>
	/// Row and column are offsets from the range's top-left, valid from 0 to RowCount − 1 and
	/// ColumnCount − 1; with FirstRow 4 and FirstColumn 2, offset (0, 0) reads sheet cell (4, 2).
	/// Out-of-range offsets throw FormulaException. It calls the three-argument workbook GetCell
	/// with false, whose result the rest of this class uses without a null test.
	/// </summary>
	public Cell3 this[int row, int column]
	{
		get
		{
			if (row < 0 || row >= RowCount || column < 0 || column >= ColumnCount)
			{
				throw new FormulaException(ErrorCode3.OutOfRange, RecordTableEnumerator.Decode("", 1));
			}
			return m_mParent.GetCell(FirstRow + row, FirstColumn + column, false);
		}
	}

	public WorksheetRecord Worksheet
	{
		get { return m_mParent.GetWorksheet(); }
	}

	#endregion

	#region Functions

	/// <summary>
	/// Hands the parent and the current bounds to RangeEnumerator, which defines the enumeration
	/// order.
	/// </summary>
	public IEnumerator GetEnumerator2()
	{
		return new RangeEnumerator(m_mParent, m_mObject);
	}

	/// <summary>
	/// Returns true only when both ranges share the same parent instance and both their row spans
	/// and their column spans overlap, so it is an overlap test on the bounds. Rows 0..4 and 4..9
	/// share row 4, so their rows overlap and the column spans decide the result.
	/// </summary>
	public bool IsBefore(CellRange5 range)
	{
		if (!object.ReferenceEquals(m_mParent, range.m_mParent))
			return false;

		int first = Math.Max(m_mObject.FirstRow, range.m_mObject.FirstRow);
		int last = Math.Min(m_mObject.LastRow, range.m_mObject.LastRow);
		if (first > last)
			return false;

		first = Math.Max(m_mObject.FirstColumn, range.m_mObject.FirstColumn);
		last = Math.Min(m_mObject.LastColumn, range.m_mObject.LastColumn);
		return first <= last;
	}

	/// <summary>
	/// Clips both spans to their common part: first = larger of the two firsts, last = smaller of
	/// the two lasts. A different parent or an empty span yields null. When the overlap equals one
	/// of the operands, that same instance is returned rather than a new one. Example: rows 0..4
	/// cols 0..4 with rows 2..8 cols 3..9 gives a new range of rows 2..4, cols 3..4.
	/// </summary>
	public CellRange5 Intersect(CellRange5 range)
	{
		if (!object.ReferenceEquals(m_mParent, range.m_mParent))
			return null;

		int firstRow = Math.Max(m_mObject.FirstRow, range.m_mObject.FirstRow);
		int lastRow = Math.Min(m_mObject.LastRow, range.m_mObject.LastRow);
		if (firstRow > lastRow)
			return null;

		int firstColumn = Math.Max(m_mObject.FirstColumn, range.m_mObject.FirstColumn);
		int lastColumn = Math.Min(m_mObject.LastColumn, range.m_mObject.LastColumn);
		if (firstColumn > lastColumn)
			return null;

		if (firstRow == m_mObject.FirstRow && firstColumn == m_mObject.FirstColumn && lastRow == m_mObject.LastRow && lastColumn == m_mObject.LastColumn)
			return this;

		if (firstRow == range.m_mObject.FirstRow && firstColumn == range.m_mObject.FirstColumn && lastRow == range.m_mObject.LastRow && lastColumn == range.m_mObject.LastColumn)
			return range;

		return new CellRange5(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, m_mParent);
	}

	/// <summary>
	/// Returns a list of ranges built from the two operands, with cases checked in order. Different
	/// parents, or disjoint spans that do not adjoin, give both ranges. Edge-adjacent ranges with
	/// identical spans on the other axis are joined into one. When one range contains the other,
	/// the container alone is returned. Equal row spans or equal column spans give their bounding
	/// range. Any other overlap is split into up to three row bands.
	/// </summary>
	public ArrayList Subtract(CellRange5 range)
	{
		ArrayList result = new ArrayList();
		if (!object.ReferenceEquals(m_mParent, range.m_mParent))
		{
			result.Add(this);
			result.Add(range);
			return result;
		}

		CellRange4 mine = m_mObject;
		CellRange4 other = range.m_mObject;

		int firstRow = Math.Max(mine.FirstRow, other.FirstRow);
		int lastRow = Math.Min(mine.LastRow, other.LastRow);
		// The row spans do not meet. They are joined only when they touch exactly, with one
		// range's last row directly above the other's first, and cover the same columns: rows 0..2
		// and 3..5, both over columns 0..3, become rows 0..5.
		if (firstRow > lastRow)
		{
			if (lastRow + 1 != firstRow || mine.FirstColumn != other.FirstColumn || mine.LastColumn != other.LastColumn)
			{
				result.Add(this);
				result.Add(range);
				return result;
			}
			int joinedTop = Math.Min(mine.FirstRow, other.FirstRow);
			int joinedBottom = Math.Max(mine.LastRow, other.LastRow);
			result.Add(new CellRange5(joinedTop, mine.FirstColumn, joinedBottom - joinedTop + 1, mine.LastColumn - mine.FirstColumn + 1, m_mParent));
			return result;
		}

		int firstColumn = Math.Max(mine.FirstColumn, other.FirstColumn);
		int lastColumn = Math.Min(mine.LastColumn, other.LastColumn);
		// Same adjoining test on the column axis, reached only once the rows are known to overlap:
		// columns 0..1 and 2..4 over identical rows become columns 0..4.
		if (firstColumn > lastColumn)
		{
			if (lastColumn + 1 != firstColumn || mine.FirstRow != other.FirstRow || mine.LastRow != other.LastRow)
			{
				result.Add(this);
				result.Add(range);
				return result;
			}
			int joinedLeft = Math.Min(mine.FirstColumn, other.FirstColumn);
			int joinedRight = Math.Max(mine.LastColumn, other.LastColumn);
			result.Add(new CellRange5(mine.FirstRow, joinedLeft, mine.LastRow - mine.FirstRow + 1, joinedRight - joinedLeft + 1, m_mParent));
			return result;
		}

		// An overlap equal to this range means this lies inside range, so range alone is returned;
		// the next test covers the reverse case.
		if (firstRow == mine.FirstRow && lastRow == mine.LastRow && firstColumn == mine.FirstColumn && lastColumn == mine.LastColumn)
		{
			result.Add(range);
			return result;
		}

		if (firstRow == other.FirstRow && lastRow == other.LastRow && firstColumn == other.FirstColumn && lastColumn == other.LastColumn)
		{
			result.Add(this);
			return result;
		}

		// Identical row spans with overlapping columns: the bounding range over both column spans
		// covers both operands.
		if (mine.FirstRow == other.FirstRow && mine.LastRow == other.LastRow)
		{
			int unionLeft = Math.Min(mine.FirstColumn, other.FirstColumn);
			int unionRight = Math.Max(mine.LastColumn, other.LastColumn);
			result.Add(new CellRange5(mine.FirstRow, unionLeft, mine.LastRow - mine.FirstRow + 1, unionRight - unionLeft + 1, m_mParent));
			return result;
		}

		if (mine.FirstColumn == other.FirstColumn && mine.LastColumn == other.LastColumn)
		{
			int unionTop = Math.Min(mine.FirstRow, other.FirstRow);
			int unionBottom = Math.Max(mine.LastRow, other.LastRow);
			result.Add(new CellRange5(unionTop, mine.FirstColumn, unionBottom - unionTop + 1, mine.LastColumn - mine.FirstColumn + 1, m_mParent));
			return result;
		}

		// General overlap. The two are ordered so upper starts on the earlier row. Then come a
		// head band above the overlap with upper's columns, a middle band over the overlapping
		// rows spanning the combined columns, and a tail band from whichever range extends further
		// down. Example: rows 0..4 cols 0..1 with rows 2..6 cols 1..3 give rows 0..1 cols 0..1,
		// rows 2..4 cols 0..3 and rows 5..6 cols 1..3.
		CellRange4 upper = mine;
		CellRange4 lower = other;
		if (upper.FirstRow > lower.FirstRow)
		{
			CellRange4 swap = upper;
			upper = lower;
			lower = swap;
		}

		CellRange5 head = null;
		// No head band is produced when both ranges start on the same row.
		if (upper.FirstRow < lower.FirstRow)
		{
			head = new CellRange5(upper.FirstRow, upper.FirstColumn, lower.FirstRow - upper.FirstRow, upper.LastColumn - upper.FirstColumn + 1, m_mParent);
			result.Add(head);
		}

		int minColumn = Math.Min(mine.FirstColumn, other.FirstColumn);
		int maxColumn = Math.Max(mine.LastColumn, other.LastColumn);
		CellRange5 middle;
		// If the head already spans the combined columns, it is stretched down to the overlap's
		// last row and serves as the middle band, rather than adding a second range with the same
		// columns.
		if (head != null && head.m_mObject.FirstColumn == minColumn && head.m_mObject.LastColumn == maxColumn)
		{
			head.m_mObject.LastRow = lastRow;
			middle = head;
		}
		else
		{
			middle = new CellRange5(firstRow, minColumn, lastRow - firstRow + 1, maxColumn - minColumn + 1, m_mParent);
			result.Add(middle);
		}

		// Both ranges end on the same row, so nothing lies below the overlap.
		if (upper.LastRow == lower.LastRow)
			return result;

		CellRange4 tail = default(CellRange4);
		// The tail comes from the range whose last row is lower. It starts one row below the other
		// range's last row and keeps its own columns.
		if (upper.LastRow <= lower.LastRow)
		{
			tail.FirstRow = upper.LastRow + 1;
			tail.LastRow = lower.LastRow;
			tail.FirstColumn = lower.FirstColumn;
			tail.LastColumn = lower.LastColumn;
		}
		else
		{
			tail.FirstRow = lower.LastRow + 1;
			tail.LastRow = upper.LastRow;
			tail.FirstColumn = upper.FirstColumn;
			tail.LastColumn = upper.LastColumn;
		}

		// A tail with the middle band's columns extends that band instead of becoming a separate
		// range; this changes the bounds of a range already in the list.
		if (middle != null && middle.m_mObject.FirstColumn == tail.FirstColumn && middle.m_mObject.LastColumn == tail.LastColumn)
		{
			middle.m_mObject.LastRow = tail.LastRow;
			return result;
		}

		result.Add(new CellRange5(tail.FirstRow, tail.FirstColumn, tail.LastRow - tail.FirstRow + 1, tail.LastColumn - tail.FirstColumn + 1, m_mParent));
		return result;
	}

	/// <summary>
	/// Replaces the bounds with what RangeOperations.ClipColumns returns for the given row and
	/// column offsets; the flag it sets is not read here.
	/// </summary>
	internal void Offset(int rowOffset, int columnOffset)
	{
		bool clipped = false;
		m_mObject = RangeOperations.ClipColumns(m_mObject, rowOffset, columnOffset, ref clipped);
	}

	/// <summary>
	/// Shifts the row bounds by offset relative to a row index. A range ending above index is left
	/// as is. One that starts above index but reaches it moves only its last row. One starting at
	/// or below index moves both bounds. Results stay within 0..1048575, except that the last row
	/// in the second case is capped only from above. Rows 10..20 with index 15 and offset 3 give
	/// 10..23; rows 16..20 with offset −2 give 14..18.
	/// </summary>
	internal void ClampExtent(int index, int offset)
	{
		if (m_mObject.FirstRow < index)
		{
			if (m_mObject.LastRow < index)
				return;

			int lastRow = m_mObject.LastRow + offset;
			if (lastRow < 0)
				m_mObject.LastRow = 0;
			else if (lastRow <= 1048575)
				m_mObject.LastRow = lastRow;
			else
				m_mObject.LastRow = 1048575;
			return;
		}

		int firstRow = m_mObject.FirstRow + offset;
		if (firstRow < 0)
			m_mObject.FirstRow = 0;
		else if (firstRow <= 1048575)
			m_mObject.FirstRow = firstRow;
		else
			m_mObject.FirstRow = 1048575;

		int newLastRow = m_mObject.LastRow + offset;
		if (newLastRow <= 1048575)
			m_mObject.LastRow = newLastRow;
		else
			m_mObject.LastRow = 1048575;
	}

	/// <summary>
	/// Stores the name without the trimming, the length cap or the name-table update that the Text
	/// setter performs.
	/// </summary>
	internal void SetTextRaw(string name)
	{
		m_strName = name;
	}

	/// <summary>
	/// Passes the top-left corner and the size, not the last row and column, to the parent.
	/// </summary>
	public void Invalidate()
	{
		m_mParent.InvalidateRange(FirstRow, FirstColumn, RowCount, ColumnCount);
	}

	public void Repaint()
	{
		m_mParent.RepaintRange(FirstRow, FirstColumn, RowCount, ColumnCount);
	}

	/// <summary>
	/// A format without an owner is attached to the parent's row collection first. With a
	/// full-replace option, the format is added once and every cell of the range, created if
	/// absent, gets that single index (−1 when the format is null). Otherwise each cell keeps its
	/// own format and receives only the parts that options select through
	/// SpreadsheetMetrics.CopyCellFormat.
	/// </summary>
	public void ApplyStyle(CellFormat7 format, CopyOptions options)
	{
		if (format.GetOwner() == null)
		{
			format.Attach(m_mParent.GetRowCollection());
		}
		CellRange4 area = m_mObject;
		CellBlock2 block = m_mParent.GetCellBlock();
		block.Normalize();

		if (options.IsFullReplace())
		{
			int index = -1;
			if (format != null)
			{
				index = Worksheet.GetRows().AddFormat(format);
			}
			for (int row = area.FirstRow; row <= area.LastRow; row++)
			{
				CellCursor cursor = block.GetOrAddRow(row, false, true);
				for (int column = area.FirstColumn; column <= area.LastColumn; column++)
				{
					Cell3 cell = cursor.GetOrAddCell(column);
					cell.SetIndex(index);
				}
			}
			return;
		}

		Hashtable formats = new Hashtable();
		int key = 0;
		for (int row = area.FirstRow; row <= area.LastRow; row++)
		{
			CellCursor cursor = block.GetOrAddRow(row, false, true);
			for (int column = area.FirstColumn; column <= area.LastColumn; column++)
			{
				Cell3 cell = cursor.GetOrAddCell(column);
				// The key is taken before CreateRecord and Measure run, so it reflects the cell's
				// format on entry. The cell's GetIndex after Measure is stored under that key, and
				// later cells that started with the same key reuse it through SetIndex instead of
				// building another record.
				key = cell.ComputeIndex();
				if (formats[key] == null)
				{
					CellFormat7 record = cell.CreateRecord();
					SpreadsheetMetrics.CopyCellFormat(format, record, options);
					cell.Measure(record);
					formats.Add(key, cell.GetIndex());
				}
				else
				{
					cell.SetIndex((int)formats[key]);
				}
			}
		}
	}

	/// <summary>
	/// Registers the format in the parent's row collection, giving −1 when it is null, and writes
	/// that one index into every cell of the range through SetFormatIndex.
	/// </summary>
	public void SetStyle(CellFormat7 format)
	{
		int index = -1;
		if (format != null)
		{
			index = m_mParent.GetRowCollection().AddFormat(format);
		}
		SetFormatIndex(index);
	}

	/// <summary>
	/// Assigns the index cell by cell, fetching each cell with the three-argument GetCell and
	/// false. No per-format cache is needed because every cell gets the same index.
	/// </summary>
	internal void SetFormatIndex(int index)
	{
		CellRange4 area = m_mObject;
		for (int row = area.FirstRow; row <= area.LastRow; row++)
		{
			for (int column = area.FirstColumn; column <= area.LastColumn; column++)
			{
				Cell3 cell = m_mParent.GetCell(row, column, false);
				cell.SetIndex(index);
			}
		}
	}

	/// <summary>
	/// Draws one line style and color on the outer edge of the range only, and each cell gets only
	/// the edges it lies on. A single cell gets all four. In a one-row or one-column range, the end
	/// cells add their outer end edge to the two side edges. Otherwise corners get two edges and
	/// the interior cells of each side get one. Each run of interior cells gets its own Hashtable,
	/// so a cached result is reused only among cells receiving the same set of edges.
	/// </summary>
	public void SetBorderAround(CellState2 lineStyle, Color color)
	{
		Hashtable formats = null;
		CellFormat7 format = null;
		Cell3 cell = null;
		int row = m_mObject.FirstRow;
		int column = m_mObject.FirstColumn;

		if (m_mObject.FirstRow == m_mObject.LastRow)
		{
			if (m_mObject.FirstColumn == m_mObject.LastColumn)
			{
				cell = m_mParent.GetCell(row, m_mObject.FirstColumn, false);
				format = cell.CreateRecord();
				format.SetBorder(FieldId.Left, lineStyle, color);
				format.SetBorder(FieldId.Right, lineStyle, color);
				format.SetBorder(FieldId.Top, lineStyle, color);
				format.SetBorder(FieldId.Bottom, lineStyle, color);
				cell.Measure(format);
				return;
			}

			cell = m_mParent.GetCell(row, m_mObject.FirstColumn, false);
			format = cell.CreateRecord();
			format.SetBorder(FieldId.Left, lineStyle, color);
			format.SetBorder(FieldId.Top, lineStyle, color);
			format.SetBorder(FieldId.Bottom, lineStyle, color);
			cell.Measure(format);
			formats = new Hashtable();
			for (column = m_mObject.FirstColumn + 1; column < m_mObject.LastColumn; column++)
			{
				cell = m_mParent.GetCell(row, column, false);
				int key = cell.ComputeIndex();
				if (formats[key] == null)
				{
					format = cell.CreateRecord();
					format.SetBorder(FieldId.Top, lineStyle, color);
					format.SetBorder(FieldId.Bottom, lineStyle, color);
					cell.Measure(format);
					formats.Add(key, cell.GetIndex());
				}
				else
				{
					cell.SetIndex((int)formats[key]);
				}
			}
			cell = m_mParent.GetCell(m_mObject.FirstRow, m_mObject.LastColumn, false);
			format = cell.CreateRecord();
			format.SetBorder(FieldId.Right, lineStyle, color);
			format.SetBorder(FieldId.Top, lineStyle, color);
			format.SetBorder(FieldId.Bottom, lineStyle, color);
			cell.Measure(format);
			return;
		}

		if (m_mObject.FirstColumn == m_mObject.LastColumn)
		{
			cell = m_mParent.GetCell(row, column, false);
			format = cell.CreateRecord();
			format.SetBorder(FieldId.Left, lineStyle, color);
			format.SetBorder(FieldId.Right, lineStyle, color);
			format.SetBorder(FieldId.Top, lineStyle, color);
			cell.Measure(format);
			formats = new Hashtable();
			// After this loop row equals LastRow, also in a two-row range where the body never
			// runs, and the bottom cell below relies on that.
			for (row = m_mObject.FirstRow + 1; row < m_mObject.LastRow; row++)
			{
				cell = m_mParent.GetCell(row, column, false);
				int key = cell.ComputeIndex();
				if (formats[key] == null)
				{
					format = cell.CreateRecord();
					format.SetBorder(FieldId.Left, lineStyle, color);
					format.SetBorder(FieldId.Right, lineStyle, color);
					cell.Measure(format);
					formats.Add(key, cell.GetIndex());
				}
				else
				{
					cell.SetIndex((int)formats[key]);
				}
			}
			cell = m_mParent.GetCell(row, column, false);
			format = cell.CreateRecord();
			format.SetBorder(FieldId.Left, lineStyle, color);
			format.SetBorder(FieldId.Right, lineStyle, color);
			format.SetBorder(FieldId.Bottom, lineStyle, color);
			cell.Measure(format);
			return;
		}

		formats = null;
		cell = m_mParent.GetCell(row, column, false);
		format = cell.CreateRecord();
		format.SetBorder(FieldId.Left, lineStyle, color);
		format.SetBorder(FieldId.Top, lineStyle, color);
		cell.Measure(format);
		formats = new Hashtable();
		// The loop leaves column at LastColumn, which the top-right corner below uses; in a
		// two-column range the body never runs and column is already LastColumn.
		for (column = m_mObject.FirstColumn + 1; column < m_mObject.LastColumn; column++)
		{
			cell = m_mParent.GetCell(row, column, false);
			int key = cell.ComputeIndex();
			if (formats[key] == null)
			{
				format = cell.CreateRecord();
				format.SetBorder(FieldId.Top, lineStyle, color);
				cell.Measure(format);
				formats.Add(key, cell.GetIndex());
			}
			else
			{
				cell.SetIndex((int)formats[key]);
			}
		}
		cell = m_mParent.GetCell(row, column, false);
		format = cell.CreateRecord();
		format.SetBorder(FieldId.Right, lineStyle, color);
		format.SetBorder(FieldId.Top, lineStyle, color);
		cell.Measure(format);

		// Second pass: the bottom row, walked the same way but with bottom edges.
		row = m_mObject.LastRow;
		column = m_mObject.FirstColumn;
		cell = m_mParent.GetCell(row, column, false);
		format = cell.CreateRecord();
		format.SetBorder(FieldId.Left, lineStyle, color);
		format.SetBorder(FieldId.Bottom, lineStyle, color);
		cell.Measure(format);
		formats = new Hashtable();
		for (column = m_mObject.FirstColumn + 1; column < m_mObject.LastColumn; column++)
		{
			cell = m_mParent.GetCell(row, column, false);
			int key = cell.ComputeIndex();
			if (formats[key] == null)
			{
				format = cell.CreateRecord();
				format.SetBorder(FieldId.Bottom, lineStyle, color);
				cell.Measure(format);
				formats.Add(key, cell.GetIndex());
			}
			else
			{
				cell.SetIndex((int)formats[key]);
			}
		}
		cell = m_mParent.GetCell(row, column, false);
		format = cell.CreateRecord();
		format.SetBorder(FieldId.Right, lineStyle, color);
		format.SetBorder(FieldId.Bottom, lineStyle, color);
		cell.Measure(format);

		// The left and right sides skip the first and last rows, whose corner cells already got
		// their edges above.
		column = m_mObject.FirstColumn;
		formats = new Hashtable();
		for (row = m_mObject.FirstRow + 1; row < m_mObject.LastRow; row++)
		{
			cell = m_mParent.GetCell(row, column, false);
			int key = cell.ComputeIndex();
			if (formats[key] == null)
			{
				format = cell.CreateRecord();
				format.SetBorder(FieldId.Left, lineStyle, color);
				cell.Measure(format);
				formats.Add(key, cell.GetIndex());
			}
			else
			{
				cell.SetIndex((int)formats[key]);
			}
		}

		column = m_mObject.LastColumn;
		formats = new Hashtable();
		for (row = m_mObject.FirstRow + 1; row < m_mObject.LastRow; row++)
		{
			cell = m_mParent.GetCell(row, column, false);
			int key = cell.ComputeIndex();
			if (formats[key] == null)
			{
				format = cell.CreateRecord();
				format.SetBorder(FieldId.Right, lineStyle, color);
				cell.Measure(format);
				formats.Add(key, cell.GetIndex());
			}
			else
			{
				cell.SetIndex((int)formats[key]);
			}
		}
	}

	/// <summary>
	/// Same walk as the single-style overload, but each side has its own style and color read by
	/// index: 0 top, 1 bottom, 2 left, 3 right. Both arrays therefore need at least four entries.
	/// </summary>
	public void SetBorderAround(CellState2[] lineStyles, Color[] colors)
	{
		Hashtable formats = null;
		CellFormat7 format = null;
		Cell3 cell = null;
		int row = m_mObject.FirstRow;
		int column = m_mObject.FirstColumn;

		if (m_mObject.FirstRow == m_mObject.LastRow)
		{
			if (m_mObject.FirstColumn == m_mObject.LastColumn)
			{
				cell = m_mParent.GetCell(row, m_mObject.FirstColumn, false);
				format = cell.CreateRecord();
				format.SetBorder(FieldId.Left, lineStyles[2], colors[2]);
				format.SetBorder(FieldId.Right, lineStyles[3], colors[3]);
				format.SetBorder(FieldId.Top, lineStyles[0], colors[0]);
				format.SetBorder(FieldId.Bottom, lineStyles[1], colors[1]);
				cell.Measure(format);
				return;
			}

			cell = m_mParent.GetCell(row, m_mObject.FirstColumn, false);
			format = cell.CreateRecord();
			format.SetBorder(FieldId.Left, lineStyles[2], colors[2]);
			format.SetBorder(FieldId.Top, lineStyles[0], colors[0]);
			format.SetBorder(FieldId.Bottom, lineStyles[1], colors[1]);
			cell.Measure(format);
			formats = new Hashtable();
			for (column = m_mObject.FirstColumn + 1; column < m_mObject.LastColumn; column++)
			{
				cell = m_mParent.GetCell(row, column, false);
				int key = cell.ComputeIndex();
				if (formats[key] == null)
				{
					format = cell.CreateRecord();
					format.SetBorder(FieldId.Top, lineStyles[0], colors[0]);
					format.SetBorder(FieldId.Bottom, lineStyles[1], colors[1]);
					cell.Measure(format);
					formats.Add(key, cell.GetIndex());
				}
				else
				{
					cell.SetIndex((int)formats[key]);
				}
			}
			cell = m_mParent.GetCell(m_mObject.FirstRow, m_mObject.LastColumn, false);
			format = cell.CreateRecord();
			format.SetBorder(FieldId.Right, lineStyles[3], colors[3]);
			format.SetBorder(FieldId.Top, lineStyles[0], colors[0]);
			format.SetBorder(FieldId.Bottom, lineStyles[1], colors[1]);
			cell.Measure(format);
			return;
		}

		if (m_mObject.FirstColumn == m_mObject.LastColumn)
		{
			cell = m_mParent.GetCell(row, column, false);
			format = cell.CreateRecord();
			format.SetBorder(FieldId.Left, lineStyles[2], colors[2]);
			format.SetBorder(FieldId.Right, lineStyles[3], colors[3]);
			format.SetBorder(FieldId.Top, lineStyles[0], colors[0]);
			cell.Measure(format);
			formats = new Hashtable();
			for (row = m_mObject.FirstRow + 1; row < m_mObject.LastRow; row++)
			{
				cell = m_mParent.GetCell(row, column, false);
				int key = cell.ComputeIndex();
				if (formats[key] == null)
				{
					format = cell.CreateRecord();
					format.SetBorder(FieldId.Left, lineStyles[2], colors[2]);
					format.SetBorder(FieldId.Right, lineStyles[3], colors[3]);
					cell.Measure(format);
					formats.Add(key, cell.GetIndex());
				}
				else
				{
					cell.SetIndex((int)formats[key]);
				}
			}
			cell = m_mParent.GetCell(row, column, false);
			format = cell.CreateRecord();
			format.SetBorder(FieldId.Left, lineStyles[2], colors[2]);
			format.SetBorder(FieldId.Right, lineStyles[3], colors[3]);
			format.SetBorder(FieldId.Bottom, lineStyles[1], colors[1]);
			cell.Measure(format);
			return;
		}

		formats = null;
		cell = m_mParent.GetCell(row, column, false);
		format = cell.CreateRecord();
		format.SetBorder(FieldId.Left, lineStyles[2], colors[2]);
		format.SetBorder(FieldId.Top, lineStyles[0], colors[0]);
		cell.Measure(format);
		formats = new Hashtable();
		for (column = m_mObject.FirstColumn + 1; column < m_mObject.LastColumn; column++)
		{
			cell = m_mParent.GetCell(row, column, false);
			int key = cell.ComputeIndex();
			if (formats[key] == null)
			{
				format = cell.CreateRecord();
				format.SetBorder(FieldId.Top, lineStyles[0], colors[0]);
				cell.Measure(format);
				formats.Add(key, cell.GetIndex());
			}
			else
			{
				cell.SetIndex((int)formats[key]);
			}
		}
		cell = m_mParent.GetCell(row, column, false);
		format = cell.CreateRecord();
		format.SetBorder(FieldId.Right, lineStyles[3], colors[3]);
		format.SetBorder(FieldId.Top, lineStyles[0], colors[0]);
		cell.Measure(format);

		row = m_mObject.LastRow;
		column = m_mObject.FirstColumn;
		cell = m_mParent.GetCell(row, column, false);
		format = cell.CreateRecord();
		format.SetBorder(FieldId.Left, lineStyles[2], colors[2]);
		format.SetBorder(FieldId.Bottom, lineStyles[1], colors[1]);
		cell.Measure(format);
		formats = new Hashtable();
		for (column = m_mObject.FirstColumn + 1; column < m_mObject.LastColumn; column++)
		{
			cell = m_mParent.GetCell(row, column, false);
			int key = cell.ComputeIndex();
			if (formats[key] == null)
			{
				format = cell.CreateRecord();
				format.SetBorder(FieldId.Bottom, lineStyles[1], colors[1]);
				cell.Measure(format);
				formats.Add(key, cell.GetIndex());
			}
			else
			{
				cell.SetIndex((int)formats[key]);
			}
		}
		cell = m_mParent.GetCell(row, column, false);
		format = cell.CreateRecord();
		format.SetBorder(FieldId.Right, lineStyles[3], colors[3]);
		format.SetBorder(FieldId.Bottom, lineStyles[1], colors[1]);
		cell.Measure(format);

		column = m_mObject.FirstColumn;
		formats = new Hashtable();
		for (row = m_mObject.FirstRow + 1; row < m_mObject.LastRow; row++)
		{
			cell = m_mParent.GetCell(row, column, false);
			int key = cell.ComputeIndex();
			if (formats[key] == null)
			{
				format = cell.CreateRecord();
				format.SetBorder(FieldId.Left, lineStyles[2], colors[2]);
				cell.Measure(format);
				formats.Add(key, cell.GetIndex());
			}
			else
			{
				cell.SetIndex((int)formats[key]);
			}
		}

		column = m_mObject.LastColumn;
		formats = new Hashtable();
		for (row = m_mObject.FirstRow + 1; row < m_mObject.LastRow; row++)
		{
			cell = m_mParent.GetCell(row, column, false);
			int key = cell.ComputeIndex();
			if (formats[key] == null)
			{
				format = cell.CreateRecord();
				format.SetBorder(FieldId.Right, lineStyles[3], colors[3]);
				cell.Measure(format);
				formats.Add(key, cell.GetIndex());
			}
			else
			{
				cell.SetIndex((int)formats[key]);
			}
		}
	}

	/// <summary>
	/// Sets one edge along one side of the range: the first column for Left, the last column for
	/// Right, the first row for Top and the last row for Bottom. A FieldId other than these four
	/// matches no case and changes nothing. One Hashtable is enough because every visited cell gets
	/// the same edge, so cells with the same starting key share the index produced for the first of
	/// them.
	/// </summary>
	public void SetBorder(FieldId edge, CellState2 lineStyle, Color color)
	{
		CellFormat7 format = null;
		CellRange4 area = m_mObject;
		Hashtable formats = new Hashtable();
		FieldHandle border;
		switch (edge)
		{
			case FieldId.Left:
				for (int row = area.FirstRow; row <= area.LastRow; row++)
				{
					Cell3 cell = m_mParent.GetCell(row, area.FirstColumn, false);
					int key = cell.ComputeIndex();
					if (formats[key] == null)
					{
						format = cell.CreateRecord();
						border = format.GetBorders().GetBorder(FieldId.Left);
						border.SetLineStyle(lineStyle);
						border.SetColor(color);
						cell.Measure(format);
						formats.Add(key, cell.GetIndex());
					}
					else
					{
						cell.SetIndex((int)formats[key]);
					}
				}
				break;
			case FieldId.Right:
				for (int row = area.FirstRow; row <= area.LastRow; row++)
				{
					Cell3 cell = m_mParent.GetCell(row, area.LastColumn, false);
					int key = cell.ComputeIndex();
					if (formats[key] == null)
					{
						format = cell.CreateRecord();
						border = format.GetBorders().GetBorder(FieldId.Right);
						border.SetLineStyle(lineStyle);
						border.SetColor(color);
						cell.Measure(format);
						formats.Add(key, cell.GetIndex());
					}
					else
					{
						cell.SetIndex((int)formats[key]);
					}
				}
				break;
			case FieldId.Top:
				for (int column = area.FirstColumn; column <= area.LastColumn; column++)
				{
					Cell3 cell = m_mParent.GetCell(area.FirstRow, column, false);
					int key = cell.ComputeIndex();
					if (formats[key] == null)
					{
						format = cell.CreateRecord();
						border = format.GetBorders().GetBorder(FieldId.Top);
						border.SetLineStyle(lineStyle);
						border.SetColor(color);
						cell.Measure(format);
						formats.Add(key, cell.GetIndex());
					}
					else
					{
						cell.SetIndex((int)formats[key]);
					}
				}
				break;
			case FieldId.Bottom:
				for (int column = area.FirstColumn; column <= area.LastColumn; column++)
				{
					Cell3 cell = m_mParent.GetCell(area.LastRow, column, false);
					int key = cell.ComputeIndex();
					if (formats[key] == null)
					{
						format = cell.CreateRecord();
						border = format.GetBorders().GetBorder(FieldId.Bottom);
						border.SetLineStyle(lineStyle);
						border.SetColor(color);
						cell.Measure(format);
						formats.Add(key, cell.GetIndex());
					}
					else
					{
						cell.SetIndex((int)formats[key]);
					}
				}
				break;
		}
	}

	/// <summary>
	/// Takes over another range's bounds and name but keeps this instance's parent, and does not
	/// touch the name table.
	/// </summary>
	internal void CopyFrom(CellRange5 range)
	{
		m_mObject = range.m_mObject;
		m_strName = range.m_strName;
	}

	/// <summary>
	/// Moves a column's layout entry from sourceColumn to targetColumn. When the source has none,
	/// any entry at the target is removed, so the target ends up without one like the source.
	/// Otherwise the item is fetched before RemoveAt so its settings are still available, and they
	/// are copied into the target entry that GetOrAdd returns.
	/// </summary>
	private void MoveColumnInfo(int sourceColumn, int targetColumn)
	{
		int index = m_mParent.GetColumnInfos().IndexOfColumn(sourceColumn);
		if (index == -1)
		{
			index = m_mParent.GetColumnInfos().IndexOfColumn(targetColumn);
			if (index != -1)
			{
				m_mParent.GetColumnInfos().RemoveAt(index);
			}
			return;
		}
		LayoutItem item = m_mParent.GetColumnInfos().GetAt(index);
		m_mParent.GetColumnInfos().RemoveAt(index);
		LayoutItem target = m_mParent.GetColumnInfos().GetOrAdd(targetColumn);
		target.CopyFrom(item);
	}

	/// <summary>
	/// Same scheme for whole rows in the cell block. The source row is copied into the target row,
	/// created if needed, and the source row is dropped. When the source row does not exist, any
	/// existing target row is removed.
	/// </summary>
	private void MoveRow(int sourceRow, int targetRow)
	{
		int index = m_mParent.GetCellBlock().IndexOfRow(sourceRow);
		if (index == -1)
		{
			index = m_mParent.GetCellBlock().IndexOfRow(targetRow);
			if (index != -1)
			{
				m_mParent.GetCellBlock().RemoveAt(index);
			}
			return;
		}
		CellCursor row = m_mParent.GetCellBlock().GetRowAt(index);
		m_mParent.GetCellBlock().RemoveAt(index);
		CellCursor target = m_mParent.GetCellBlock().GetOrAddRow(targetRow, false, true);
		target.CopyFrom(row);
	}

	/// <summary>
	/// rowOffset and columnOffset locate a cell inside the current bounds, while row and column are
	/// the destination's top-left. A missing source cell removes whatever sits at the matching
	/// destination cell. Otherwise the source is cleared and removed from the block, then merged
	/// into a destination cell created if needed. If the result has a cell record,
	/// CellRecordWriter.OffsetReferences rewrites its raw bytes for the move from the current
	/// bounds to (row, column).
	/// </summary>
	private void MoveCell(int rowOffset, int columnOffset, int row, int column)
	{
		Cell3 source = m_mParent.GetCell(m_mObject.FirstRow + rowOffset, m_mObject.FirstColumn + columnOffset);
		if (source == null)
		{
			m_mParent.GetCellBlock().RemoveCell(row + rowOffset, column + columnOffset);
			return;
		}
		source.ClearContents();
		m_mParent.GetCellBlock().RemoveCell(source.Row2(), source.Column2());
		Cell3 target = m_mParent.GetCell(row + rowOffset, (short)(column + columnOffset), false);
		target.Merge(source);
		if (!target.HasCellRecord())
			return;
		byte[] data = target.GetRawBytes();
		CellRecordWriter.OffsetReferences(m_mObject, row, column, m_mParent.GetWorksheet(), true, data, -1, -1);
		target.SetRawBytes(data);
	}

	/// <summary>
	/// Relocates the cells so the top-left lands at (row, column) with the same size; the current
	/// top-left does nothing. Layout moves first, then cells, then references in other cells and
	/// defined names, then column-collection entries and merged areas. m_mObject keeps the old
	/// bounds throughout because each rewrite step measures the move from them, and it is replaced
	/// only at the end.
	/// </summary>
	public void MoveTo(int row, int column)
	{
		if (row == m_mObject.FirstRow && column == m_mObject.FirstColumn)
			return;

		m_mParent.GetRowCollection().GetCalculation().Reset();
		// target is used only for its LastRow and LastColumn, which mark the destination area
		// skipped in the reference pass below.
		CellRange5 target = new CellRange5(row, column, RowCount, ColumnCount, m_mParent);
		int rowCount = RowCount;
		int columnCount = ColumnCount;

		// A range of 65536 rows is treated as whole columns, so column layout entries move too.
		// Moving left walks from the first column and moving right from the last, so no entry is
		// overwritten before it has moved: columns 2..4 moved to 3 go 4→5, 3→4, then 2→3.
		if (RowCount == 65536)
		{
			if (m_mObject.FirstColumn >= column)
			{
				for (int i = 0; i < columnCount; i++)
					MoveColumnInfo(m_mObject.FirstColumn + i, column + i);
			}
			else
			{
				for (int i = columnCount - 1; i >= 0; i--)
					MoveColumnInfo(m_mObject.FirstColumn + i, column + i);
			}
		}

		// Likewise, a range 256 columns wide counts as whole rows, and rows move in the order that
		// avoids overwriting.
		if (ColumnCount == 256)
		{
			if (m_mObject.FirstRow >= row)
			{
				for (int i = 0; i < rowCount; i++)
					MoveRow(m_mObject.FirstRow + i, row + i);
			}
			else
			{
				for (int i = rowCount - 1; i >= 0; i--)
					MoveRow(m_mObject.FirstRow + i, row + i);
			}
		}

		// backwards is true when the destination's top-left lies inside the current bounds, below
		// or to the right of the current top-left. Cells are then moved from the last one back to
		// the first, so each source is read before the move writes over it: rows 0..2 of one
		// column moved to row 1 go 2→3, 1→2, then 0→1.
		bool backwards =
			(row > m_mObject.FirstRow && row <= m_mObject.LastRow && column >= m_mObject.FirstColumn && column <= m_mObject.LastColumn) ||
			(row >= m_mObject.FirstRow && row <= m_mObject.LastRow && column > m_mObject.FirstColumn && column <= m_mObject.LastColumn);
		if (backwards)
		{
			for (int i = rowCount - 1; i >= 0; i--)
			{
				for (int j = columnCount - 1; j >= 0; j--)
					MoveCell(i, j, row, column);
			}
		}
		else
		{
			for (int i = 0; i < rowCount; i++)
			{
				for (int j = 0; j < columnCount; j++)
					MoveCell(i, j, row, column);
			}
		}

		// Every other cell holding a record outside the destination area gets its references
		// shifted for the move. Read-only cells are recalculated first, and cells reporting dirty
		// are left unchanged.
		for (int i = 0; i < m_mParent.GetCellBlock().Count; i++)
		{
			CellCursor cursor = m_mParent.GetCellBlock().GetRowAt(i);
			for (int j = 0; j < cursor.GetCellCount(); j++)
			{
				Cell3 cell = cursor.GetCellAt(j);
				if (!cell.HasCellRecord())
					continue;
				if (cell.Row2() >= row && cell.Row2() <= target.m_mObject.LastRow && cell.Column2() >= column && cell.Column2() <= target.m_mObject.LastColumn)
					continue;
				if (cell.IsReadOnly())
					cell.Recalculate();
				if (cell.IsDirty())
					continue;
				byte[] data = cell.GetRawBytes();
				CellRecordWriter.OffsetReferences(m_mObject, row, column, m_mParent.GetWorksheet(), true, data, -1, -1);
				cell.SetRawBytes(data);
			}
		}

		WorksheetRecord sheet = m_mParent.GetWorksheet();
		NameTable2 names = sheet.GetRows().GetNames();
		// Defined names that carry token data get the same reference shift; names without tokens
		// are skipped.
		for (int i = 0; i < names.Count; i++)
		{
			AreaReference reference = names.GetAt(i);
			byte[] tokens = reference.GetTokens();
			if (tokens == null)
				continue;
			CellRecordWriter.OffsetReferences(m_mObject, row, column, m_mParent.GetWorksheet(), true, tokens, -1, -1);
			reference.SetTokens(tokens);
		}

		// Column-collection entries inside the old bounds move by the same delta, and each anchor
		// keeps its offset from its entry. An entry at (5, 2) in bounds starting at (4, 1), moved
		// to (10, 6), lands at (11, 7), and its anchor at (5, 4) lands at (11, 9).
		for (int i = 0; i < sheet.GetColumns().Count; i++)
		{
			CellEntry3 entry = sheet.GetColumns().GetItem(i);
			if (entry.GetRow() < Bounds.FirstRow || entry.GetRow() > Bounds.LastRow || entry.GetColumn() < Bounds.FirstColumn || entry.GetColumn() > Bounds.LastColumn)
				continue;
			int rowShift = entry.GetRow() - Bounds.FirstRow;
			int columnShift = entry.GetColumn() - Bounds.FirstColumn;
			int oldRow = entry.GetRow();
			int oldColumn = entry.GetColumn();
			entry.SetRow(row + rowShift);
			entry.SetColumn(column + columnShift);
			rowShift = entry.GetAnchor().GetRow() - oldRow;
			columnShift = entry.GetAnchor().GetColumn() - oldColumn;
			entry.GetAnchor().SetRow(entry.GetRow() + rowShift);
			entry.GetAnchor().SetColumn(entry.GetColumn() + columnShift);
		}

		// Merged areas are moved using the old bounds and size, before those bounds are replaced.
		m_mParent.GetMergedCells().Move(m_mObject, rowCount, columnCount, row, column);
		m_mObject = default(CellRange4);
		m_mObject.FirstRow = row;
		m_mObject.FirstColumn = column;
		m_mObject.LastRow = row + rowCount - 1;
		m_mObject.LastColumn = column + columnCount - 1;
		// Reassigning Text makes the name table's entry point at the new bounds.
		if (m_strName != null)
		{
			Text = m_strName;
		}
	}

	/// <summary>
	/// Copies cells from source into this range starting at both top-lefts, limited to the smaller
	/// height and width: a 5×3 source into a 2×4 target copies 2×3 cells. Entries of the source
	/// worksheet's cell index are copied first when there are any. Existing source cells are
	/// attached to target cells created on demand, and where a source cell is missing, an existing
	/// target cell gets Commit.
	/// </summary>
	public void CopyCellsFrom(CellRange5 source)
	{
		Worksheet.GetDocumentFormat().Reset();
		if (source.m_mParent.GetWorksheet().GetCellIndex().Count != 0)
		{
			m_mParent.GetWorksheet().GetCellIndex().CopyRange(source.m_mParent.GetWorksheet().GetCellIndex(), source.Bounds, Bounds);
		}

		CellRange4 from = source.m_mObject;
		CellRange4 to = m_mObject;
		int rowCount = from.LastRow - from.FirstRow + 1;
		int columnCount = from.LastColumn - from.FirstColumn + 1;
		int targetRows = to.LastRow - to.FirstRow + 1;
		int targetColumns = to.LastColumn - to.FirstColumn + 1;
		if (rowCount > targetRows)
			rowCount = targetRows;
		if (columnCount > targetColumns)
			columnCount = targetColumns;

		// Same parent, with the target starting below the source's first row and within the copied
		// block. Walking from the last cell backward reads each source cell before an earlier
		// write could reach it: for source rows 0..4 and target rows 2..6 in the same columns, row
		// 4 is copied first.
		if (object.ReferenceEquals(source.m_mParent, m_mParent) && to.FirstRow > from.FirstRow && to.FirstRow <= from.FirstRow + rowCount && to.FirstColumn >= from.FirstColumn && to.FirstColumn <= from.FirstColumn + columnCount)
		{
			for (int i = rowCount - 1; i >= 0; i--)
			{
				for (int j = columnCount - 1; j >= 0; j--)
				{
					Cell3 cell = source.m_mParent.GetCell(from.FirstRow + i, from.FirstColumn + j);
					if (cell != null)
					{
						m_mParent.GetCell(to.FirstRow + i, to.FirstColumn + j, false).Attach(cell);
					}
					else
					{
						Cell3 target = m_mParent.GetCell(to.FirstRow + i, to.FirstColumn + j);
						if (target != null)
							target.Commit();
					}
				}
			}
			return;
		}

		for (int i = 0; i < rowCount; i++)
		{
			for (int j = 0; j < columnCount; j++)
			{
				Cell3 cell = source.m_mParent.GetCell(from.FirstRow + i, from.FirstColumn + j);
				if (cell != null)
				{
					m_mParent.GetCell(to.FirstRow + i, to.FirstColumn + j, false).Attach(cell);
				}
				else
				{
					Cell3 target = m_mParent.GetCell(to.FirstRow + i, to.FirstColumn + j);
					if (target != null)
						target.Commit();
				}
			}
		}
		// RefreshPivots runs for the target area after the forward walk.
		RefreshPivots(to);
	}

	/// <summary>
	/// Same size limit, overlap test and walk order as CopyCellsFrom, but only values travel. A
	/// non-formula cell's ResolveValue is set with SetObject. A formula cell gives the target the
	/// text from FormatValue through SetText2, so no formula is carried over.
	/// </summary>
	public void CopyValuesFrom(CellRange5 source)
	{
		CellRange4 from = source.m_mObject;
		CellRange4 to = m_mObject;
		int rowCount = from.LastRow - from.FirstRow + 1;
		int columnCount = from.LastColumn - from.FirstColumn + 1;
		int targetRows = to.LastRow - to.FirstRow + 1;
		int targetColumns = to.LastColumn - to.FirstColumn + 1;
		if (rowCount > targetRows)
			rowCount = targetRows;
		if (columnCount > targetColumns)
			columnCount = targetColumns;

		if (object.ReferenceEquals(source.m_mParent, m_mParent) && to.FirstRow > from.FirstRow && to.FirstRow <= from.FirstRow + rowCount && to.FirstColumn >= from.FirstColumn && to.FirstColumn <= from.FirstColumn + columnCount)
		{
			for (int i = rowCount - 1; i >= 0; i--)
			{
				for (int j = columnCount - 1; j >= 0; j--)
				{
					Cell3 cell = source.m_mParent.GetCell(from.FirstRow + i, from.FirstColumn + j);
					if (cell != null)
					{
						if (cell.CurrentValueCategory() != ValueKind5.Formula)
							m_mParent.GetCell(to.FirstRow + i, to.FirstColumn + j, false).SetObject(cell.ResolveValue());
						else
							m_mParent.GetCell(to.FirstRow + i, to.FirstColumn + j, false).SetText2(cell.FormatValue());
					}
					else
					{
						Cell3 target = m_mParent.GetCell(to.FirstRow + i, to.FirstColumn + j);
						if (target != null)
							target.Commit();
					}
				}
			}
			return;
		}

		for (int i = 0; i < rowCount; i++)
		{
			for (int j = 0; j < columnCount; j++)
			{
				Cell3 cell = source.m_mParent.GetCell(from.FirstRow + i, from.FirstColumn + j);
				if (cell != null)
				{
					if (cell.CurrentValueCategory() != ValueKind5.Formula)
						m_mParent.GetCell(to.FirstRow + i, to.FirstColumn + j, false).SetObject(cell.ResolveValue());
					else
						m_mParent.GetCell(to.FirstRow + i, to.FirstColumn + j, false).SetText2(cell.FormatValue());
				}
				else
				{
					Cell3 target = m_mParent.GetCell(to.FirstRow + i, to.FirstColumn + j);
					if (target != null)
						target.Commit();
				}
			}
		}
		RefreshPivots(to);
	}

	/// <summary>
	/// Refreshes each enabled pivot group whose first row lies within the area's rows and whose
	/// whole column span lies within the area's columns; the group's last row is not compared.
	/// </summary>
	internal void RefreshPivots(CellRange4 area)
	{
		foreach (BlockGroup group in Worksheet.GetPivots())
		{
			if (!group.IsEnabled())
				continue;
			if (group.GetFirstRow() < area.FirstRow || group.GetFirstRow() > area.LastRow)
				continue;
			if (group.GetLastColumn() > area.LastColumn || group.GetFirstColumn() < area.FirstColumn)
				continue;
			group.Refresh();
		}
	}

	/// <summary>
	/// Copies formatting, not values, from source. Column layout is copied when 65536 rows are
	/// copied, and whole row records when 256 columns are copied. Per-cell format indexes, merged
	/// areas and the worksheet range collection follow. The size is limited to the smaller of the
	/// two ranges, as in the copy methods above.
	/// </summary>
	public void CopyFormatsFrom(CellRange5 source)
	{
		CopyContext context = new CopyContext(false, CopyScope.Range);
		CellRange4 from = source.m_mObject;
		CellRange4 to = m_mObject;
		int rowCount = from.LastRow - from.FirstRow + 1;
		int columnCount = from.LastColumn - from.FirstColumn + 1;
		int targetRows = to.LastRow - to.FirstRow + 1;
		int targetColumns = to.LastColumn - to.FirstColumn + 1;
		if (rowCount > targetRows)
			rowCount = targetRows;
		if (columnCount > targetColumns)
			columnCount = targetColumns;

		if (rowCount == 65536)
		{
			// Target column entries are removed before the source's are copied, so target columns
			// without a source entry are left without one. Copies land at the source column plus
			// the horizontal distance between the two top-lefts.
			for (int column = to.FirstColumn; column < to.FirstColumn + columnCount; column++)
			{
				int index = m_mParent.GetColumnInfos().IndexOfColumn(column);
				if (index != -1)
					m_mParent.GetColumnInfos().RemoveAt(index);
			}
			for (int column = from.FirstColumn; column <= from.LastColumn; column++)
			{
				int index = source.m_mParent.GetColumnInfos().IndexOfColumn(column);
				if (index == -1)
					continue;
				LayoutItem item = source.m_mParent.GetColumnInfos().GetAt(index);
				LayoutItem copy = m_mParent.GetColumnInfos().GetOrAdd(item.GetColumn() + to.FirstColumn - from.FirstColumn);
				copy.CopyFrom(item);
			}
		}

		if (columnCount == 256)
		{
			// Target rows are dropped entirely and replaced by copies of the source rows that
			// exist, shifted by the vertical distance between the top-lefts.
			for (int row = to.FirstRow; row < to.FirstRow + rowCount; row++)
			{
				int index = m_mParent.GetCellBlock().IndexOfRow(row);
				if (index != -1)
					m_mParent.GetCellBlock().RemoveAt(index);
			}
			for (int row = from.FirstRow; row <= from.LastRow; row++)
			{
				int index = source.m_mParent.GetCellBlock().IndexOfRow(row);
				if (index == -1)
					continue;
				CellCursor sourceRow = source.m_mParent.GetCellBlock().GetRowAt(index);
				CellCursor targetRow = m_mParent.GetCellBlock().GetOrAddRow(sourceRow.RowIndex + to.FirstRow - from.FirstRow, false, true);
				targetRow.CopyFrom(sourceRow);
			}
		}

		// When both parents share one row collection, indexes are reused as they are. Otherwise a
		// non-default index goes through ImportFormat on the source collection before it is set.
		bool sameFormats = object.ReferenceEquals(m_mParent.GetRowCollection(), source.m_mParent.GetRowCollection());
		for (int i = 0; i < rowCount; i++)
		{
			for (int j = 0; j < columnCount; j++)
			{
				int sourceIndex = source.ResolveFormatIndex(from.FirstRow + i, from.FirstColumn + j);
				int targetIndex = m_mParent.GetFormatIndex(to.FirstRow + i, to.FirstColumn + j);
				if (sourceIndex == targetIndex && sameFormats)
					continue;
				// −1 and 15 both stand for the default format, since ResolveFormatIndex reads the
				// collection's default for either, so a default-to-default pair needs no write.
				if ((sourceIndex == -1 || sourceIndex == 15) && (targetIndex == -1 || targetIndex == 15))
					continue;

				Cell3 cell = m_mParent.GetCell(to.FirstRow + i, to.FirstColumn + j, false);
				if (sameFormats || sourceIndex == -1 || sourceIndex == 15)
					cell.SetIndex(sourceIndex);
				else
					cell.SetIndex(source.m_mParent.GetRowCollection().ImportFormat(sourceIndex));
			}
		}

		CopyMergedCells(source, false);
		if (source.m_mParent.GetWorksheet().GetRanges().Count != 0)
		{
			m_mParent.GetWorksheet().GetRanges().CopyRange(source.m_mParent.GetWorksheet().GetRanges(), source.m_mObject, m_mObject, context, false);
		}
	}

	/// <summary>
	/// Returns the format index to copy for a source cell. A cell on the range's first row, other
	/// than sheet row 0, whose own top border is None may take a bottom border from the cell above.
	/// That border goes into a copy of the format as its top border, so the line still shows after
	/// the copy, and the copy's index comes from GetIndex. Otherwise the cell's own index is
	/// returned unchanged, −1 and 15 included.
	/// </summary>
	private int ResolveFormatIndex(int row, int column)
	{
		RowCollection collection = m_mParent.GetRowCollection();
		int index = m_mParent.GetFormatIndex(row, column);
		CellFormat7 format = collection.GetDefaultFormat();
		CellFormat7 result = null;
		if (index != -1 && index != 15)
		{
			format = collection.GetFormats().GetFormat(index);
		}

		if (row == m_mObject.FirstRow && row != 0 && format.GetBorders().GetBorder(FieldId.Top).GetLineStyle() == CellState2.None)
		{
			Cell3 above = m_mParent.GetCell(row - 1, column);
			if (above != null && above.HasIndex())
			{
				CellFormat7 aboveFormat = above.CreateRecord();
				if (aboveFormat.GetBorders().GetBorder(FieldId.Bottom).GetLineStyle() != CellState2.None)
				{
					if (result == null)
					{
						result = new CellFormat7(collection);
						result.CopyFrom(format);
					}
					FieldHandle top = result.GetBorders().GetBorder(FieldId.Top);
					top.SetLineStyle(aboveFormat.GetBorders().GetBorder(FieldId.Bottom).GetLineStyle());
					top.ColorValue.CopyFrom(aboveFormat.GetBorders().GetBorder(FieldId.Bottom).ColorValue);
				}
			}
		}

		if (result != null)
		{
			index = collection.GetFormats().GetIndex(result);
		}
		return index;
	}

	/// <summary>
	/// First removes merged areas lying wholly inside this range, stepping i back after each
	/// RemoveAt so the entry that moves into slot i is still checked. Then each source merged area
	/// lying wholly inside the source is added at the same offset from this range's top-left. With
	/// transpose, offsets and sizes swap, so a 2×3 area at offset (1, 2) becomes 3×2 at offset (2,
	/// 1). Partly overlapping areas are neither removed nor copied.
	/// </summary>
	private void CopyMergedCells(CellRange5 source, bool transpose)
	{
		CellRange4 target = Bounds;
		CellRange4 origin = source.Bounds;
		for (int i = 0; i < m_mParent.GetMergedCells().Count; i++)
		{
			CellRange4 merged = m_mParent.GetMergedCells().GetAt(i);
			if (merged.FirstRow < target.FirstRow || merged.LastRow > target.LastRow || merged.FirstColumn < target.FirstColumn || merged.LastColumn > target.LastColumn)
				continue;
			m_mParent.GetMergedCells().RemoveAt(i);
			i--;
		}

		// The count is read once, which limits the loop to the areas present at the start even if
		// Add extends the same list when both ranges share a parent.
		int count = source.m_mParent.GetMergedCells().Count;
		for (int i = 0; i < count; i++)
		{
			CellRange4 merged = source.m_mParent.GetMergedCells().GetAt(i);
			if (merged.FirstRow < origin.FirstRow || merged.LastRow > origin.LastRow || merged.FirstColumn < origin.FirstColumn || merged.LastColumn > origin.LastColumn)
				continue;

			int rowOffset = merged.FirstRow - origin.FirstRow;
			int columnOffset = merged.FirstColumn - origin.FirstColumn;
			int rows = merged.LastRow - merged.FirstRow + 1;
			int columns = merged.LastColumn - merged.FirstColumn + 1;
			CellRange4 area = default(CellRange4);
			if (transpose)
			{
				area.FirstRow = target.FirstRow + columnOffset;
				area.LastRow = area.FirstRow + columns - 1;
				area.FirstColumn = target.FirstColumn + rowOffset;
				area.LastColumn = area.FirstColumn + rows - 1;
			}
			else
			{
				area.FirstRow = target.FirstRow + rowOffset;
				area.LastRow = area.FirstRow + rows - 1;
				area.FirstColumn = target.FirstColumn + columnOffset;
				area.LastColumn = area.FirstColumn + columns - 1;
			}
			m_mParent.GetMergedCells().Add(area);
		}
	}

	/// <summary>
	/// When the source is a single column and this range is wider, the paste repeats once per
	/// target column by narrowing the bounds to that column, then restoring them. A source in
	/// column 0 pasted over columns 3..5 runs CopyCore three times. Any other shape is a single
	/// CopyCore call over the full bounds.
	/// </summary>
	public void Copy(CellRange5 source, PasteOptions options)
	{
		if (ColumnCount == 1 || source.ColumnCount != 1)
		{
			CopyCore(source, options);
			return;
		}

		int firstColumn = FirstColumn;
		int columnCount = ColumnCount;
		for (int i = 0; i < columnCount; i++)
		{
			m_mObject.FirstColumn = m_mObject.LastColumn = i + firstColumn;
			CopyCore(source, options);
		}
		m_mObject.FirstColumn = firstColumn;
		m_mObject.LastColumn = firstColumn + columnCount - 1;
	}

	/// <summary>
	/// Pastes from source into this range starting at the top-left, driven by the paste kind. One
	/// kind copies column widths only. Content kinds copy cells through Synchronize, followed by
	/// merged areas and ranges, the worksheet column collection, sheet bands and the sorter, each
	/// for the kinds listed at its test. Transpose swaps row and column offsets in the target. The
	/// full source size is used, not the smaller of the two ranges.
	/// </summary>
	private void CopyCore(CellRange5 source, PasteOptions options)
	{
		Workbook2 sourceBook = source.m_mParent;
		if (options.GetPasteKind() == ChangeKind.ColumnWidths)
		{
			for (int column = source.Bounds.FirstColumn; column <= source.Bounds.LastColumn; column++)
			{
				int offset = column - source.Bounds.FirstColumn;
				double sourceWidth = sourceBook.GetColumnWidth(column);
				double targetWidth = m_mParent.GetColumnWidth(Bounds.FirstColumn + offset);
				// Only widths that differ by more than double.Epsilon are written, so equal
				// columns are left untouched; column i of the source maps to column i of the
				// target.
				if (Math.Abs(sourceWidth - targetWidth) > double.Epsilon)
				{
					m_mParent.SetColumnWidth(Bounds.FirstColumn + offset, sourceWidth);
				}
			}
			return;
		}

		CopyContext context = new CopyContext(false);
		bool copyCells = false;
		if (!options.GetTranspose())
		{
			// AllExceptBorders copies cells only in this non-transposed path; the transposed list
			// below leaves it out.
			switch (options.GetPasteKind())
			{
				case ChangeKind.All:
				case ChangeKind.AllUsingSourceTheme:
				case ChangeKind.AllExceptBorders:
				case ChangeKind.Formulas:
				case ChangeKind.Values:
				case ChangeKind.FormulasAndNumberFormats:
				case ChangeKind.ValuesAndNumberFormats:
					copyCells = true;
					break;
			}

			if (copyCells)
			{
				int rowCount = source.Bounds.LastRow - source.Bounds.FirstRow + 1;
				int columnCount = source.Bounds.LastColumn - source.Bounds.FirstColumn + 1;
				object overlap = null;
				// Overlap is possible only within one parent, so the intersection is computed only
				// in that case.
				if (object.ReferenceEquals(m_mParent, sourceBook))
				{
					overlap = RangeOperations.IntersectRangeOrNull(source.Bounds, Bounds);
				}

				// With overlap, the source is snapshotted before any write. Cells outside the
				// shared area are referenced as they are. Cells inside it are duplicated into new
				// Cell3 objects via Merge, since writing the target could change them before they
				// are read.
				if (overlap != null)
				{
					CellRange4 shared = (CellRange4)overlap;
					Cell3[][] snapshot = new Cell3[rowCount][];
					for (int i = 0; i < rowCount; i++)
					{
						CellCursor sourceRow = sourceBook.GetRow(i + source.Bounds.FirstRow);
						if (sourceRow == null)
							continue;
						snapshot[i] = new Cell3[columnCount];
						for (int j = 0; j < columnCount; j++)
						{
							Cell3 cell = sourceRow.GetCell(j + source.Bounds.FirstColumn);
							if (cell == null)
								continue;
							if (cell.Row2() < shared.FirstRow || cell.Row2() > shared.LastRow || cell.Column2() < shared.FirstColumn || cell.Column2() > shared.LastColumn)
							{
								snapshot[i][j] = cell;
							}
							else
							{
								Cell3 copy = new Cell3(cell.Row2(), (short)cell.Column2(), sourceBook);
								copy.Merge(cell);
								snapshot[i][j] = copy;
							}
						}
					}

					for (int i = 0; i < rowCount; i++)
					{
						if (snapshot[i] != null)
						{
							for (int j = 0; j < columnCount; j++)
							{
								if (snapshot[i][j] != null)
								{
									Cell3 target = m_mParent.GetCell(i + Bounds.FirstRow, j + Bounds.FirstColumn, false);
									target.Synchronize(snapshot[i][j], options.GetPasteKind());
								}
								else if (!options.GetSkipBlanks())
								{
									Cell3 target = m_mParent.GetCell(i + Bounds.FirstRow, j + Bounds.FirstColumn);
									if (target != null)
										target.Synchronize((Cell3)null, options.GetPasteKind());
								}
							}
						}
						else if (!options.GetSkipBlanks())
						{
							CellCursor targetRow = m_mParent.GetRow(i + Bounds.FirstRow);
							if (targetRow != null)
							{
								for (int j = 0; j < columnCount; j++)
								{
									Cell3 target = targetRow.GetCell(j + Bounds.FirstColumn);
									if (target != null)
										target.Synchronize((Cell3)null, options.GetPasteKind());
								}
							}
						}
					}
				}
				else
				{
					for (int i = 0; i < rowCount; i++)
					{
						CellCursor sourceRow = sourceBook.GetRow(i + source.Bounds.FirstRow);
						if (sourceRow != null)
						{
							for (int j = 0; j < columnCount; j++)
							{
								Cell3 cell = sourceRow.GetCell(j + source.Bounds.FirstColumn);
								if (cell != null)
								{
									Cell3 target = m_mParent.GetCell(i + Bounds.FirstRow, j + Bounds.FirstColumn, false);
									target.Synchronize(cell, options.GetPasteKind());
								}
								else if (!options.GetSkipBlanks())
								{
									Cell3 target = m_mParent.GetCell(i + Bounds.FirstRow, j + Bounds.FirstColumn);
									if (target != null)
										target.Synchronize(cell, options.GetPasteKind());
								}
							}
						}
						else if (!options.GetSkipBlanks())
						{
							CellCursor targetRow = m_mParent.GetRow(i + Bounds.FirstRow);
							if (targetRow != null)
							{
								for (int j = 0; j < columnCount; j++)
								{
									Cell3 target = targetRow.GetCell(j + Bounds.FirstColumn);
									if (target != null)
										target.Synchronize((Cell3)null, options.GetPasteKind());
								}
							}
						}
					}
				}
			}
		}
		else
		{
			switch (options.GetPasteKind())
			{
				case ChangeKind.All:
				case ChangeKind.AllUsingSourceTheme:
				case ChangeKind.Formulas:
				case ChangeKind.Values:
				case ChangeKind.FormulasAndNumberFormats:
				case ChangeKind.ValuesAndNumberFormats:
					copyCells = true;
					break;
			}

			if (copyCells)
			{
				// Transposed paste: source row offset n becomes the target column offset and
				// source column offset t becomes the target row offset, so source cell (n, t)
				// lands at target (t, n).
				int sourceRows = source.Bounds.LastRow - source.Bounds.FirstRow + 1;
				int sourceColumns = source.Bounds.LastColumn - source.Bounds.FirstColumn + 1;
				for (int n = 0; n < sourceRows; n++)
				{
					CellCursor sourceRow = sourceBook.GetRow(n + source.Bounds.FirstRow);
					if (sourceRow != null)
					{
						for (int t = 0; t < sourceColumns; t++)
						{
							Cell3 cell = sourceRow.GetCell(t + source.Bounds.FirstColumn);
							if (cell != null)
							{
								Cell3 target = m_mParent.GetCell(t + Bounds.FirstRow, n + Bounds.FirstColumn, false);
								target.Synchronize(cell, options.GetPasteKind());
							}
							else if (!options.GetSkipBlanks())
							{
								Cell3 target = m_mParent.GetCell(t + Bounds.FirstRow, n + Bounds.FirstColumn);
								if (target != null)
									target.Synchronize(cell, options.GetPasteKind());
							}
						}
					}
					else if (!options.GetSkipBlanks())
					{
						for (int r = 0; r < sourceColumns; r++)
						{
							Cell3 target = m_mParent.GetCell(r + Bounds.FirstRow, n + Bounds.FirstColumn);
							if (target != null)
								target.Synchronize((Cell3)null, options.GetPasteKind());
						}
					}
				}
			}
		}

		ChangeKind kind = options.GetPasteKind();
		// Merged areas and the range collection follow for the two full kinds and
		// AllExceptBorders, with the transpose flag passed on.
		if (kind == ChangeKind.All || kind == ChangeKind.AllUsingSourceTheme || kind == ChangeKind.AllExceptBorders)
		{
			CopyMergedCells(source, options.GetTranspose());
			m_mParent.GetWorksheet().GetRanges().CopyRange(sourceBook.GetWorksheet().GetRanges(), source.Bounds, Bounds, context, options.GetTranspose());
		}

		kind = options.GetPasteKind();
		if (kind == ChangeKind.All || kind == ChangeKind.AllUsingSourceTheme || kind == ChangeKind.Validation)
		{
			m_mParent.GetWorksheet().GetColumns().CopyRange(source, this, options.GetTranspose());
		}

		kind = options.GetPasteKind();
		if (kind == ChangeKind.All || kind == ChangeKind.AllUsingSourceTheme || kind == ChangeKind.ConditionalFormats)
		{
			m_mParent.GetWorksheet().GetSheetBands().CopyRange(sourceBook.GetWorksheet().GetSheetBands(), source.Bounds, Bounds, context, options.GetTranspose());
		}

		// The sorter is copied last: only for full pastes, only when the source has entries, and
		// never when transposed.
		kind = options.GetPasteKind();
		if (kind != ChangeKind.All && kind != ChangeKind.AllUsingSourceTheme)
			return;
		if (sourceBook.GetWorksheet().GetSorter().Count == 0)
			return;
		if (options.GetTranspose())
			return;
		m_mParent.GetWorksheet().GetSorter().CopyRange(sourceBook.GetWorksheet().GetSorter(), source.m_mObject, m_mObject, context);
	}

	/// <summary>
	/// Moves source content into this range. It returns at once when both ranges share the parent
	/// and the top-left and source fits inside this range. Otherwise valid source cells with a
	/// record are cleared, layout is carried over as in CopyFormatsFrom, and cells are copied with
	/// CopyFrom. The column collection, the name, merged areas, cell index, sorter, sheet bands and
	/// ranges follow.
	/// </summary>
	public void MoveFrom(CellRange5 source)
	{
		Worksheet.GetDocumentFormat().Reset();
		if (object.ReferenceEquals(m_mParent, source.m_mParent) && source.FirstRow == FirstRow && source.FirstColumn == FirstColumn && source.RowCount <= RowCount && source.ColumnCount <= ColumnCount)
			return;

		CopyContext context = new CopyContext(false, CopyScope.Range);
		CellRange4 from = source.m_mObject;
		CellRange4 to = m_mObject;
		int rowCount = from.LastRow - from.FirstRow + 1;
		int columnCount = from.LastColumn - from.FirstColumn + 1;
		int targetRows = to.LastRow - to.FirstRow + 1;
		int targetColumns = to.LastColumn - to.FirstColumn + 1;
		if (rowCount > targetRows)
			rowCount = targetRows;
		if (columnCount > targetColumns)
			columnCount = targetColumns;

		// This clearing pass runs over the full source bounds before the cell copy below.
		for (int row = from.FirstRow; row <= from.LastRow; row++)
		{
			CellCursor cursor = source.m_mParent.GetRow(row);
			if (cursor == null)
				continue;
			for (int column = from.FirstColumn; column <= from.LastColumn; column++)
			{
				Cell3 cell = cursor.GetCell(column);
				if (cell != null && cell.HasCellRecord() && cell.IsValid())
					cell.ClearContents();
			}
		}

		if (rowCount == 65536)
		{
			for (int column = to.FirstColumn; column < to.FirstColumn + columnCount; column++)
			{
				int index = m_mParent.GetColumnInfos().IndexOfColumn(column);
				if (index != -1)
					m_mParent.GetColumnInfos().RemoveAt(index);
			}
			for (int column = from.FirstColumn; column <= from.LastColumn; column++)
			{
				int index = source.m_mParent.GetColumnInfos().IndexOfColumn(column);
				if (index == -1)
					continue;
				LayoutItem item = source.m_mParent.GetColumnInfos().GetAt(index);
				LayoutItem copy = m_mParent.GetColumnInfos().GetOrAdd(item.GetColumn() + to.FirstColumn - from.FirstColumn);
				copy.CopyFrom(item);
			}
		}

		if (columnCount == 256)
		{
			for (int row = to.FirstRow; row < to.FirstRow + rowCount; row++)
			{
				int index = m_mParent.GetCellBlock().IndexOfRow(row);
				if (index != -1)
					m_mParent.GetCellBlock().RemoveAt(index);
			}
			for (int row = from.FirstRow; row <= from.LastRow; row++)
			{
				int index = source.m_mParent.GetCellBlock().IndexOfRow(row);
				if (index == -1)
					continue;
				CellCursor sourceRow = source.m_mParent.GetCellBlock().GetRowAt(index);
				CellCursor targetRow = m_mParent.GetCellBlock().GetOrAddRow(sourceRow.RowIndex + to.FirstRow - from.FirstRow, false, true);
				targetRow.CopyFrom(sourceRow);
			}
		}

		// Same overlap test and backward walk as CopyCellsFrom.
		if (object.ReferenceEquals(source.m_mParent, m_mParent) && to.FirstRow > from.FirstRow && to.FirstRow <= from.FirstRow + rowCount && to.FirstColumn >= from.FirstColumn && to.FirstColumn <= from.FirstColumn + columnCount)
		{
			for (int i = rowCount - 1; i >= 0; i--)
			{
				for (int j = columnCount - 1; j >= 0; j--)
				{
					Cell3 cell = source.m_mParent.GetCell(from.FirstRow + i, from.FirstColumn + j);
					if (cell != null)
					{
						Cell3 copy = m_mParent.GetCell(to.FirstRow + i, to.FirstColumn + j, false);
						copy.CopyFrom(cell);
					}
					else
					{
						Cell3 target = m_mParent.GetCell(to.FirstRow + i, to.FirstColumn + j);
						if (target != null)
							target.Commit();
					}
				}
			}
		}
		else
		{
			// Forward path: target rows are created for existing source rows before their cells
			// are copied. For a missing source row, existing target cells in the copied columns
			// get Commit.
			for (int i = 0; i < rowCount; i++)
			{
				CellCursor sourceRow = source.m_mParent.GetRow(from.FirstRow + i);
				if (sourceRow != null)
				{
					CellCursor targetRow = m_mParent.GetCellBlock().GetOrAddRow(to.FirstRow + i, false, true);
					for (int j = 0; j < columnCount; j++)
					{
						Cell3 cell = sourceRow.GetCell(from.FirstColumn + j);
						if (cell != null)
						{
							Cell3 copy = targetRow.GetOrAddCell(to.FirstColumn + j);
							copy.CopyFrom(cell);
						}
						else
						{
							Cell3 target = targetRow.GetCell(to.FirstColumn + j);
							if (target != null)
								target.Commit();
						}
					}
				}
				else
				{
					CellCursor targetRow = m_mParent.GetRow(to.FirstRow + i);
					if (targetRow != null)
					{
						for (int j = 0; j < columnCount; j++)
						{
							Cell3 target = targetRow.GetCell(to.FirstColumn + j);
							if (target != null)
								target.Commit();
						}
					}
				}
			}
			RefreshPivots(to);
		}

		m_mParent.GetWorksheet().GetColumns().CopyRange(source, this, false);
		// The name is taken over directly, without the Text setter's name-table update.
		m_strName = source.m_strName;
		CopyMergedCells(source, false);
		if (source.m_mParent.GetWorksheet().GetCellIndex().Count != 0)
		{
			m_mParent.GetWorksheet().GetCellIndex().CopyRange(source.m_mParent.GetWorksheet().GetCellIndex(), source.Bounds, Bounds);
		}
		if (source.m_mParent.GetWorksheet().GetSorter().Count != 0)
		{
			m_mParent.GetWorksheet().GetSorter().CopyRange(source.m_mParent.GetWorksheet().GetSorter(), source.m_mObject, m_mObject, context);
		}
		if (source.m_mParent.GetWorksheet().GetSheetBands().Count != 0)
		{
			m_mParent.GetWorksheet().GetSheetBands().CopyRange(source.m_mParent.GetWorksheet().GetSheetBands(), source.m_mObject, m_mObject, context, false);
		}
		if (source.m_mParent.GetWorksheet().GetRanges().Count != 0)
		{
			m_mParent.GetWorksheet().GetRanges().CopyRange(source.m_mParent.GetWorksheet().GetRanges(), source.m_mObject, m_mObject, context, false);
		}
	}

	/// <summary>
	/// Same offset rules and bounds check as the indexer, but it calls the two-argument workbook
	/// GetCell. The rest of this class null-checks that overload's result, so callers should expect
	/// null here as well.
	/// </summary>
	public Cell3 GetCell(int row, int column)
	{
		if (row < 0 || row >= RowCount || column < 0 || column >= ColumnCount)
		{
			throw new FormulaException(ErrorCode3.OutOfRange, RecordTableEnumerator.Decode("", 15));
		}
		return m_mParent.GetCell(FirstRow + row, FirstColumn + column);
	}

	/// <summary>
	/// Builds text from a decoded format string with the sheet name, a decoded separator and
	/// AddressText; a named range also passes its name as the first argument.
	/// </summary>
	public override string ToString()
	{
		if (m_strName != null)
		{
			return string.Format(RecordTableEnumerator.Decode("", 4), m_strName, string.Concat(m_mParent.GetWorksheet().GetSheetName(), RecordTableEnumerator.Decode("", 4), AddressText));
		}
		return string.Format(RecordTableEnumerator.Decode("", 4), string.Concat(m_mParent.GetWorksheet().GetSheetName(), RecordTableEnumerator.Decode("", 4), AddressText));
	}

	#endregion
}

#endregion
