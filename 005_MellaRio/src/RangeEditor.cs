/*
 * Keeps one row-anchored cell area on a worksheet, holds per-column cell entries for it, and uses
 * them to act on the data rows beneath it. The area is stored twice, as numeric bounds in area and
 * as reference text in address, and every method that moves or resizes the area rewrites both.
 * Setters such as SetCellValue and the Apply methods address entries by column offset from the
 * first column and set isDirty. Recalculate then walks the grid from context.lnm() row by row,
 * tests each row against the entries and clears isDirty. MoveRange and Resize keep the bounds and
 * entry offsets in step when rows or columns are inserted or deleted.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using MellaRio.Core.Spreadsheet.Collections;

internal class RangeEditor {
	/// <summary>
	/// Supplies the grid through lnm(), which most methods use for rows, ranges and cell values.
	/// </summary>
	private WorkbookContext context;

	/// <summary>
	/// May be null, a CellIterator or a FormatOptions; ResolvedArea and SourceIsReference branch on
	/// which one it is.
	/// </summary>
	private object source;

	/// <summary>
	/// Created on first call to GetFormatting and reused after that.
	/// </summary>
	internal CellFormatting formatting;

	/// <summary>
	/// As SetBounds and ParseAddress fill it, aedv and aedw hold the first and last row, and aedx
	/// and aedy the first and last column.
	/// </summary>
	private CellRange4 area;

	/// <summary>
	/// Null or empty means no area is set: SpanLength returns 0 and RebuildCellIndex does nothing.
	/// </summary>
	private string address;

	/// <summary>
	/// Set by every edit method and cleared at the end of Recalculate.
	/// </summary>
	internal bool isDirty;

	/// <summary>
	/// Entries are keyed by column offset from area.aedx, which aris() returns and Recalculate adds
	/// to the first column.
	/// </summary>
	private CellCollection2 cells;

	[SpecialName]
	internal WorkbookContext Sheet()
	{
		return context;
	}

	[SpecialName]
	internal bool SourceIsReference()
	{
		// Returns true only when a source exists and it is a CellIterator.
		if (source != null)
		{
			return source is CellIterator;
		}
		return false;
	}

	internal RangeEditor(WorkbookContext context, object source)
	{
		this.context = context;
		area = default(CellRange4);
		this.source = source;
		cells = new CellCollection2(this);
	}

	[SpecialName]
	internal CellRange4 ResolvedArea()
	{
		// Starts from the row after the area's first row through the grid's last row, keeping the
		// area's columns.
		CellRange4 result = default(CellRange4);
		result.aedv = area.aedv + 1;
		result.aedw = context.lnm().LastRowIndex();
		result.aedx = area.aedx;
		result.aedy = area.aedy;
		if (source == null)
		{
			return result;
		}
		// A CellIterator source replaces both row bounds, again starting one row after its qrn().
		CellIterator iterator = source as CellIterator;
		if (iterator != null)
		{
			result.aedv = iterator.qrn() + 1;
			result.aedw = iterator.qro();
			return result;
		}
		// A FormatOptions source supplies both row bounds from two of its properties; any other
		// source type returns the default result.
		FormatOptions options = source as FormatOptions;
		if (options != null)
		{
			result.aedv = options.CaretRow;
			result.aedw = options.ColumnLeft;
			return result;
		}
		return result;
	}

	[SpecialName]
	internal CellFormatting GetFormatting()
	{
		if (formatting == null)
		{
			formatting = new CellFormatting(this);
		}
		return formatting;
	}

	internal void CopyFrom(RangeEditor other)
	{
		// The address is always copied, but bounds and entries only when the other editor has an
		// address, so copying from an empty editor keeps this one's area and entries.
		address = other.address;
		if (other.address != null)
		{
			area = CellRange4.__n4b227777d4dd1fc61c6f884f(other.area);
			cells.aric(other.cells);
		}
	}

	public void SetBounds(int row, int firstColumn, int lastColumn)
	{
		// Makes a one-row area; the address text is built from the end cells of that row.
		address = DateConverter.avft(row, firstColumn) + ":" + DateConverter.avft(row, lastColumn);
		area.aedv = row;
		area.aedw = row;
		area.aedx = firstColumn;
		area.aedy = lastColumn;
	}

	[SpecialName]
	public string Address()
	{
		return address;
	}

	[SpecialName]
	public void SetAddress(string value)
	{
		address = value;
		// A null or empty value clears the entries instead of parsing, so the area bounds keep
		// their last values.
		if (value != null && value != "")
		{
			ParseAddress();
		}
		else
		{
			cells.Clear();
		}
	}

	internal void RebuildCellIndex()
	{
		if (address == null || address == "")
		{
			return;
		}
		// Runs the same merged-range scan as SpanLength, but marks entries instead of counting.
		int row = area.aedv;
		CellRangeList mergedRanges = context.lnm().agpy();
		for (int column = area.aedx; column <= area.aedy; column++)
		{
			for (int i = 0; i < mergedRanges.Count; i++)
			{
				CellRange4 range = mergedRanges.lwd(i);
				if (row < range.aedv || row > range.aedw || column < range.aedx || column > range.aedy)
				{
					continue;
				}
				// Clips the matching range to the area's columns.
				int end = range.aedy <= area.aedy ? range.aedy : area.aedy;
				int start = range.aedx >= area.aedx ? range.aedx : area.aedx;
				// Marks every covered column except the last. For example, with area.aedx 2 and a
				// range clipped to columns 3..5, entries at offsets 1 and 2 are marked.
				for (int j = start; j < end; j++)
				{
					if (cells == null)
					{
						cells = new CellCollection2(this);
					}
					Cell4 cell = CellList().arie(j - area.aedx);
					cell.ario(true);
					cell.ariq(false);
				}
				// Jumps past the range; the loop increment then resumes at the next column.
				column = range.aedy;
				break;
			}
		}
	}

	internal void LoadFromSource(Formula3 formula)
	{
		CellRange3 range = formula.aaet();
		if (range != null)
		{
			// Only a non-null range from the formula changes the area, and the address is
			// regenerated from it.
			area = range.get_Bounds();
			address = DateConverter.avft(area.aedv, area.aedx) + ":" + DateConverter.avft(area.aedw, area.aedy);
		}
	}

	public void SetCellValue(int index, string value)
	{
		// Valid offsets run from 0 to area.aedy - area.aedx; an area over columns 2..6 accepts 0
		// through 4.
		if (index < 0)
		{
			throw new RecordException(ErrorCode.aavv, RecordTableEnumerator.b("", 19));
		}
		if (index > area.aedy - area.aedx)
		{
			throw new RecordException(ErrorCode.aavv, RecordTableEnumerator.b("", 19));
		}
		Cell4 cell = cells.arie(index);
		cell.ariq(value);
		isDirty = true;
	}

	public void ApplyStyle(int index, AlignmentKind5 alignment, int value1, int value2, int value3, int value4, int value5, int value6)
	{
		Cell4 cell = cells.arie(index);
		cell.arim(index, alignment, value1, value2, value3, value4, value5, value6);
		isDirty = true;
	}

	public void ApplyFormat(int index, AlignmentKind5 alignment, int value1, int value2, int value3, int value4, int value5, int value6)
	{
		Cell4 cell = cells.arie(index);
		cell.ario(index, alignment, value1, value2, value3, value4, value5, value6);
		isDirty = true;
	}

	public void ApplyText(int index, string text)
	{
		Cell4 cell = cells.arie(index);
		cell.arim(text);
		isDirty = true;
	}

	public void ApplyLabel(int index, string label)
	{
		if (index < 0)
		{
			throw new RecordException(ErrorCode.aavv, RecordTableEnumerator.b("", 19));
		}
		if (index > area.aedy - area.aedx)
		{
			throw new RecordException(ErrorCode.aavv, RecordTableEnumerator.b("", 19));
		}
		Cell4 cell = cells.arie(index);
		cell.aril(label);
		isDirty = true;
	}

	public void ApplyFlags(int index, bool first, bool second, int value)
	{
		if (index < 0)
		{
			throw new RecordException(ErrorCode.aavv, RecordTableEnumerator.b("", 0));
		}
		if (index > area.aedy - area.aedx)
		{
			throw new RecordException(ErrorCode.aavv, RecordTableEnumerator.b("", 0));
		}
		Cell4 cell = cells.arie(index);
		cell.ario(first, second, value);
		isDirty = true;
	}

	public void ApplyFont(int index, CellFont font)
	{
		Cell4 cell = cells.arie(index);
		cell.ario(font);
		isDirty = true;
	}

	public void ApplyColor(int index, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color)
	{
		Cell4 cell = cells.arie(index);
		cell.ario(color);
		isDirty = true;
	}

	public void ApplyFill(int index, BorderStyle2 style, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor foreColor, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor backColor)
	{
		Cell4 cell = cells.arie(index);
		cell.ario(style, foreColor, backColor);
		isDirty = true;
	}

	public void ApplyNumberFormat(int index, CellNumberFormat format, int value)
	{
		Cell4 cell = cells.arie(index);
		cell.ario(format, value);
		isDirty = true;
	}

	public void ResetCell(int index)
	{
		if (index < 0)
		{
			throw new RecordException(ErrorCode.aavv, RecordTableEnumerator.b("", 13));
		}
		if (index > area.aedy - area.aedx)
		{
			throw new RecordException(ErrorCode.aavv, RecordTableEnumerator.b("", 13));
		}
		Cell4 cell = cells.arie(index);
		cell.arit();
		isDirty = true;
	}

	public void ClearContent(int index)
	{
		if (index < 0)
		{
			throw new RecordException(ErrorCode.aavv, RecordTableEnumerator.b("", 12));
		}
		if (index > area.aedy - area.aedx)
		{
			throw new RecordException(ErrorCode.aavv, RecordTableEnumerator.b("", 12));
		}
		Cell4 cell = cells.arie(index);
		cell.arim();
		isDirty = true;
	}

	public void ApplyValue(int index, CellStyle4 style, object value)
	{
		// A null value is rejected here; the call below passes CellStyle4.None with a null second
		// value, so the second-style check in ApplyValueFull passes.
		if (value == null)
		{
			throw new RecordException(ErrorCode.aavv, RecordTableEnumerator.b("", 1));
		}
		ApplyValueFull(index, style, value, false, CellStyle4.None, null);
		isDirty = true;
	}

	public void ApplyValueFull(int index, CellStyle4 style, object value, bool combine, CellStyle4 secondStyle, object secondValue)
	{
		if (index < 0)
		{
			throw new RecordException(ErrorCode.aavv, RecordTableEnumerator.b("", 9));
		}
		if (index > area.aedy - area.aedx)
		{
			throw new RecordException(ErrorCode.aavv, RecordTableEnumerator.b("", 9));
		}
		// A second style other than None needs a second value to go with it.
		if (secondStyle != CellStyle4.None && secondValue == null)
		{
			throw new RecordException(ErrorCode.aavv, RecordTableEnumerator.b("", 9));
		}
		Cell4 cell = cells.arie(index);
		cell.ario(style, value, combine, secondStyle, secondValue);
		isDirty = true;
	}

	public void RebuildCells()
	{
		// Clears all entries, then calls akco(false) on every grid info entry whose akdb() is
		// true.
		cells.Clear();
		CellGrid grid = context.lnm();
		for (int i = 0; i < grid.agpo().Count; i++)
		{
			CellInfo4 info = grid.agpo().wci(i);
			if (info.akdb())
			{
				info.akco(false);
			}
		}
	}

	public void RemoveCell(int index)
	{
		// Removes only the first entry whose column offset equals index; positions in the
		// collection are not offsets.
		for (int i = 0; i < cells.Count; i++)
		{
			if (cells.arid(i).aris() == index)
			{
				cells.aric(i);
				break;
			}
		}
	}

	internal bool ContainsValue(object value)
	{
		for (int i = 0; i < cells.Count; i++)
		{
			if (!cells.arid(i).ario(value))
			{
				return true;
			}
		}
		return false;
	}

	public void Refresh()
	{
		Recalculate(false);
	}

	public void Recalculate(bool keepHeights)
	{
		// With no entries there is nothing to test, and isDirty stays as it was.
		if (cells.Count == 0)
		{
			return;
		}
		CellGrid grid = context.lnm();
		int row = area.aedv + 1;
		int column = 0;
		int firstColumn = area.aedx;
		// A RowCount of -1 is treated as 0, which leaves no data rows to scan.
		int lastRow = grid.RowCount();
		if (lastRow == -1)
		{
			lastRow = 0;
		}
		int lastSpanRow = area.aedw;
		// The contiguity scan further down runs only when the area covers more than one row.
		bool multiRow = area.aedw != area.aedv;
		for (int i = 0; i < grid.agpo().Count; i++)
		{
			CellInfo4 info = grid.agpo().wci(i);
			if (info.akcp() < row)
			{
				continue;
			}
			if (info.akcp() > lastRow)
			{
				break;
			}
			// Unless keepHeights is set, rows whose akct() is 0 or whose akdb() is true get the
			// grid's RoundedPoints height.
			if ((info.akct() == 0d || info.akdb()) && !keepHeights)
			{
				grid.ResizeHeight(info.akce, grid.RoundedPoints());
			}
			if (!multiRow || info.akcp() <= lastSpanRow || info.akcr())
			{
				continue;
			}
			// An entry one row past lastSpanRow extends the span; a gap caps lastRow at the span
			// end and ends the scan.
			if (lastSpanRow + 1 == info.akcp())
			{
				lastSpanRow = info.akcp();
				continue;
			}
			lastRow = lastSpanRow;
			break;
		}
		for (int i = 0; i < cells.Count; i++)
		{
			Cell4 cell = cells.arid(i);
			if (cell.arir() == ElementKind5.Dynamic)
			{
				((DateRangeFilter)cell.ariq()).SetDateBounds(grid, firstColumn + cell.aris(), row, lastRow);
			}
			if (cell.arir() != ElementKind5.Top10)
			{
				continue;
			}
			column = firstColumn + cell.aris();
			// SortedList keeps keys ascending, so each key maps to the list of rows that hold that
			// numeric value.
			SortedList groups = new SortedList();
			int count = 0;
			for (row = area.aedv + 1; row <= lastRow; row++)
			{
				CellValue8 value = grid.agpy(row, column);
				// An empty cell passes its row to grid.agpq without being counted.
				if (value == null)
				{
					grid.agpq(row, keepHeights);
					continue;
				}
				// Only DateTime and Number values count toward the total and are grouped.
				if (value.ValueKind() != CellKind5.DateTime && value.ValueKind() != CellKind5.Number)
				{
					continue;
				}
				count++;
				double key = value.uba();
				ArrayList rows = (ArrayList)groups[key];
				if (rows == null)
				{
					rows = new ArrayList();
					groups[key] = rows;
				}
				rows.Add(row);
			}
			CellStyleInfo info = (CellStyleInfo)cell.ariq();
			bool top = info.hdu();
			bool percent = info.hdw();
			int limit = info.hdt();
			// With percent set, limit becomes a share of the counted rows using integer division:
			// 7 rows at 30 gives 210 / 100 = 2.
			if (percent)
			{
				limit = count * limit / 100;
			}
			IList groupList = groups.GetValueList();
			int taken = 0;
			// Walks groups from the highest key down; when the running total passes limit, the key
			// from that group's first row goes to info.hdt, and every lower group's rows go to
			// grid.agpq.
			if (top)
			{
				int index = groups.Count - 1;
				for (; index >= 0; index--)
				{
					ArrayList group = (ArrayList)groupList[index];
					taken += group.Count;
					if (taken > limit)
					{
						index--;
						info.hdt((object)grid.agqe((int)group[0], column, false).uba());
						break;
					}
				}
				for (; index >= 0; index--)
				{
					foreach (int item in (ArrayList)groupList[index])
					{
						grid.agpq(item, keepHeights);
					}
				}
			}
			else
			{
				// Walks groups from the lowest key up; when the running total reaches limit, the
				// key is recorded the same way, and every higher group's rows go to grid.agpq.
				int index = 0;
				for (; index < groups.Count; index++)
				{
					ArrayList group = (ArrayList)groupList[index];
					taken += group.Count;
					if (taken >= limit)
					{
						index++;
						info.hdt((object)grid.agqe((int)group[0], column, false).uba());
						break;
					}
				}
				for (; index < groupList.Count; index++)
				{
					foreach (int item in (ArrayList)groupList[index])
					{
						grid.agpq(item, keepHeights);
					}
				}
			}
		}
		// Tests every data row against each entry except Top10 entries.
		for (row = area.aedv + 1; row <= lastRow; row++)
		{
			int rowIndex = grid.agpo().wcm(row);
			if (rowIndex != -1 && !keepHeights)
			{
				CellInfo4 info = grid.agpo().wci(rowIndex);
				// With keepHeights off, rows whose info entry has akdb() set or an akct() of 0 are
				// skipped.
				if (info.akdb() || info.akct() == 0d)
				{
					continue;
				}
			}
			for (int i = 0; i < cells.Count; i++)
			{
				Cell4 cell = cells.arid(i);
				if (cell.arir() == ElementKind5.Top10)
				{
					continue;
				}
				column = firstColumn + cell.aris();
				CellValue8 value = grid.agpy(row, column);
				// The first entry whose ario check fails passes the row to agpq, and the remaining
				// entries are not tested.
				if (!cell.ario(value, row, column))
				{
					grid.agpq(row, keepHeights);
					break;
				}
			}
		}
		isDirty = false;
	}

	[SpecialName]
	public CellCollection2 Cells()
	{
		// Creates the collection if it is null; CellList below returns the field as it is.
		if (cells == null)
		{
			cells = new CellCollection2(this);
		}
		return cells;
	}

	[SpecialName]
	internal CellCollection2 CellList()
	{
		return cells;
	}

	[SpecialName]
	internal bool HasCells()
	{
		if (cells != null)
		{
			return cells.Count > 0;
		}
		return false;
	}

	[SpecialName]
	internal int SpanLength()
	{
		if (address == null)
		{
			return 0;
		}
		if (address == "")
		{
			return 0;
		}
		// Starts from the column count and subtracts the extra columns of each merged range that
		// covers the first row. For example, an area over columns 2..6 with a range over 3..5
		// gives 5 - 2 = 3.
		int length = area.aedy - area.aedx + 1;
		int row = area.aedv;
		CellRangeList mergedRanges = context.lnm().agpy();
		for (int column = area.aedx; column <= area.aedy; column++)
		{
			for (int i = 0; i < mergedRanges.Count; i++)
			{
				CellRange4 range = mergedRanges.lwd(i);
				if (row < range.aedv || row > range.aedw || column < range.aedx || column > range.aedy)
				{
					continue;
				}
				int end = range.aedy <= area.aedy ? range.aedy : area.aedy;
				int start = range.aedx >= area.aedx ? range.aedx : area.aedx;
				length -= end - start;
				column = range.aedy;
				break;
			}
		}
		return length;
	}

	[SpecialName]
	internal ushort FirstRow()
	{
		// The first row is narrowed to ushort.
		return (ushort)area.aedv;
	}

	[SpecialName]
	internal CellRange4 Area()
	{
		return area;
	}

	internal void MoveRange(int start, int count)
	{
		CellRange4 range = area;
		// A negative count deletes rows start through start - count - 1; for example, start 10 and
		// count -3 delete 10..12. If the first row lies among them, the area and entries are
		// dropped.
		if (count < 0 && range.aedv >= start && range.aedv <= start - count - 1)
		{
			address = null;
			RebuildCells();
			return;
		}
		bool removed = false;
		// SheetRangeHelper decides the new row bounds and reports through removed whether the area
		// is gone.
		range = SheetRangeHelper.AdjustRowBounds(range, start, count, ref removed);
		if (removed)
		{
			address = null;
			RebuildCells();
			return;
		}
		area = range;
		address = DateConverter.avft(range.aedv, range.aedx) + ":" + DateConverter.avft(range.aedw, range.aedy);
	}

	internal void Resize(int start, int count)
	{
		CellRange4 range = area;
		if (count > 0)
		{
			// An insertion inside the columns widens the area and shifts entries at or past the
			// insert point. For example, inserting 2 at column 4 in 2..6 gives 2..8, and offsets 2
			// and above move up by 2.
			if (start > area.aedx)
			{
				if (start > area.aedy)
				{
					return;
				}
				range.aedy = range.aedy + count;
				area = range;
				address = DateConverter.avft(range.aedv, range.aedx) + ":" + DateConverter.avft(range.aedw, range.aedy);
				int offset = start - range.aedx;
				for (int i = 0; i < cells.Count; i++)
				{
					Cell4 cell = cells.arid(i);
					if (cell.aris() >= offset)
					{
						cell.ario(cell.aris() + count);
					}
				}
				return;
			}
			// An insertion at or before the first column moves the whole area right without
			// changing the offsets.
			range.aedx = range.aedx + count;
			range.aedy = range.aedy + count;
			area = range;
			address = DateConverter.avft(range.aedv, range.aedx) + ":" + DateConverter.avft(range.aedw, range.aedy);
			return;
		}
		bool removed = false;
		// Last deleted column; start 4 with count -2 deletes columns 4..5.
		int end = start - count - 1;
		if (start > area.aedx)
		{
			if (start < area.aedy)
			{
				if (end >= area.aedy)
				{
					int offset = start - range.aedx;
					range.aedy = range.aedy + (end - 1);
					area = range;
					address = DateConverter.avft(range.aedv, range.aedx) + ":" + DateConverter.avft(range.aedw, range.aedy);
					for (int i = 0; i < cells.Count; i++)
					{
						if (cells.arid(i).aris() >= offset)
						{
							// i-- makes the loop revisit position i, so the entry that moves into
							// that position after aric is not skipped.
							cells.aric(i--);
						}
					}
				}
				else
				{
					int offset = start - range.aedx;
					// Offsets offset..last are removed and later ones shift down. For example,
					// deleting 4..5 from 2..8 gives 2..6, removes offsets 2 and 3, and moves
					// offset 4 to 2.
					int last = offset - count - 1;
					range.aedy = range.aedy + count;
					area = range;
					address = DateConverter.avft(range.aedv, range.aedx) + ":" + DateConverter.avft(range.aedw, range.aedy);
					for (int i = 0; i < cells.Count; i++)
					{
						Cell4 cell = cells.arid(i);
						if (cell.aris() < offset)
						{
							continue;
						}
						if (cell.aris() > last)
						{
							cell.ario(cell.aris() + count);
						}
						else
						{
							cells.aric(i--);
						}
					}
				}
			}
		}
		else if (end >= area.aedx)
		{
			// A deletion that covers the first through past the last column clears the address
			// only.
			if (end > area.aedy)
			{
				address = null;
			}
			else
			{
				int removedEnd = end - range.aedx;
				range.aedx = start;
				range.aedy = range.aedy + count;
				area = range;
				address = DateConverter.avft(range.aedv, range.aedx) + ":" + DateConverter.avft(range.aedw, range.aedy);
				isDirty = true;
				for (int i = 0; i < cells.Count; i++)
				{
					Cell4 cell = cells.arid(i);
					if (cell.aris() > removedEnd)
					{
						cell.ario(cell.aris() + count);
					}
					else
					{
						cells.aric(i--);
						removed = true;
					}
				}
			}
		}
		else
		{
			// A deletion wholly before the area moves both column bounds left by the deleted
			// count.
			range.aedx = range.aedx + count;
			range.aedy = range.aedy + count;
			area = range;
			address = DateConverter.avft(range.aedv, range.aedx) + ":" + DateConverter.avft(range.aedw, range.aedy);
		}
		// Entries cleared down to none by the overlap branch also reset the grid's row state
		// through RebuildCells.
		if (removed && cells.Count == 0)
		{
			RebuildCells();
		}
	}

	private void ParseAddress()
	{
		if (address == null)
		{
			throw new RecordException(ErrorCode.aavv, RecordTableEnumerator.b("", 9));
		}
		if (address == "")
		{
			throw new RecordException(ErrorCode.aavv, RecordTableEnumerator.b("", 9));
		}
		int row;
		int column;
		// A range needs exactly two parts around the colon; each part has $ signs removed before
		// conversion, and any conversion failure is rethrown as RecordException.
		if (address.IndexOf(':') != -1)
		{
			string[] parts = address.Split(':');
			if (parts.Length != 2)
			{
				throw new RecordException(ErrorCode.aavv, RecordTableEnumerator.b("", 9));
			}
			try
			{
				DateConverter.avft(parts[0].Replace("$", ""), out row, out column);
				area.aedx = column;
				area.aedv = row;
				DateConverter.avft(parts[1].Replace("$", ""), out row, out column);
				area.aedy = column;
				area.aedw = row;
			}
			catch (Exception)
			{
				throw new RecordException(ErrorCode.aavv, RecordTableEnumerator.b("", 9));
			}
			// Reversed bounds are swapped, so a range whose first part gives row 9 and second part
			// row 3 becomes rows 3..9.
			if (area.aedv > area.aedw)
			{
				int temp = area.aedv;
				area.aedv = area.aedw;
				area.aedw = temp;
			}
			if (area.aedx > area.aedy)
			{
				int temp = area.aedx;
				area.aedx = area.aedy;
				area.aedy = temp;
			}
		}
		else
		{
			try
			{
				// A single reference makes a one-cell area.
				DateConverter.avft(address.Replace("$", ""), out row, out column);
				area.aedx = column;
				area.aedy = column;
				area.aedv = row;
				area.aedw = row;
			}
			catch (Exception)
			{
				throw new RecordException(ErrorCode.aavv, RecordTableEnumerator.b("", 9));
			}
		}
	}

	internal static string FormatValue(object value)
	{
		// A null value throws when GetType is called; Int32 and Double values go through
		// ValueFormatter, and Boolean values become Boolean.TrueString or Boolean.FalseString.
		return Type.GetTypeCode(value.GetType()) switch
		{
			TypeCode.Int32 => ValueFormatter.anhq((int)value), 
			TypeCode.Boolean => (bool)value ? Boolean.TrueString : Boolean.FalseString, 
			TypeCode.Double => ValueFormatter.angb((double)value), 
			TypeCode.String => value.ToString(), 
			_ => value.ToString(), 
		};
	}
}
