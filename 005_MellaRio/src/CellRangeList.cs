/*
 * Holds a list of rectangular cell ranges and keeps it consistent as areas of a sheet are merged,
 * cleared, shifted or copied. Ranges are CellRange4 values kept boxed in InnerList, so each edit
 * reads an entry out, changes the copy and writes it back. SetRange and UpdateRange drop the
 * ranges a new rectangle covers, then make the first non-blank cell's value the top-left value
 * through the CellGrid and blank the other cells. Lookups scan in list order and act on the first
 * matching range.
 */
using System;
using System.Collections;
using System.Text;

internal partial class CellRangeList : CollectionBase
{
	/// <summary>
	/// Unboxes the stored entry, so the caller gets a copy; changing it does not change the list
	/// until it is assigned back through the internal setter.
	/// </summary>
	public CellRange4 this[int index]
	{
		get
		{
			return (CellRange4)InnerList[index];
		}
		internal set
		{
			InnerList[index] = value;
		}
	}

	internal void Add(CellRange4 range)
	{
		InnerList.Add(range);
	}

	/// <summary>
	/// SheetRangeHelper.AdjustRowBounds reports through the flag when the range should go; then i
	/// is stepped back so the entry that moves into slot i is still checked. Otherwise the adjusted
	/// copy is written back.
	/// </summary>
	internal void ExcludeRows(int first, int last)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange4 range = (CellRange4)InnerList[i];
			bool flag = false;
			range = SheetRangeHelper.AdjustRowBounds(range, first, last, ref flag);
			if (flag)
			{
				InnerList.RemoveAt(i);
				i--;
			}
			else
			{
				InnerList[i] = range;
			}
		}
	}

	/// <summary>
	/// Same as ExcludeRows, with SheetRangeHelper.AdjustColumnBounds on the column bounds.
	/// </summary>
	internal void ExcludeColumns(int first, int last)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange4 range = (CellRange4)InnerList[i];
			bool flag = false;
			range = SheetRangeHelper.AdjustColumnBounds(range, first, last, ref flag);
			if (flag)
			{
				InnerList.RemoveAt(i);
				i--;
			}
			else
			{
				InnerList[i] = range;
			}
		}
	}

	/// <summary>
	/// Bounds are inclusive on both ends: a range over rows 2–4 and columns 1–3 contains (4,3) but
	/// not (5,3).
	/// </summary>
	internal bool ContainsCell(int row, int column)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange4 range = (CellRange4)InnerList[i];
			if (range.FirstRow <= row && range.LastRow >= row && range.FirstColumn <= column && range.LastColumn >= column)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sizes are inclusive counts: rows 2–4 give 4 - 2 + 1 = 3 rows. Returns null when no range
	/// contains the cell.
	/// </summary>
	public CellRange3 FindRangeAt(CellGrid grid, int row, int column)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange4 range = (CellRange4)InnerList[i];
			if (range.FirstRow <= row && range.LastRow >= row && range.FirstColumn <= column && range.LastColumn >= column)
			{
				return grid.GetRange(range.FirstRow, range.FirstColumn, range.LastRow - range.FirstRow + 1, range.LastColumn - range.FirstColumn + 1);
			}
		}
		return null;
	}

	/// <summary>
	/// A zero count throws. A 1×1 area removes the first range that contains that cell. A larger
	/// area removes only a range whose bounds exactly equal it. At most one entry is removed.
	/// </summary>
	public void RemoveArea(int row, int column, int rowCount, int columnCount)
	{
		if (rowCount == 0 || columnCount == 0)
		{
			throw new ArgumentException("");
		}
		NameValidator2.ValidateRange(row, column, row + rowCount - 1, column + columnCount - 1);
		if (rowCount == 1 && columnCount == 1)
		{
			for (int i = 0; i < InnerList.Count; i++)
			{
				CellRange4 range = (CellRange4)InnerList[i];
				if (range.FirstRow <= row && range.LastRow >= row && range.FirstColumn <= column && range.LastColumn >= column)
				{
					InnerList.RemoveAt(i);
					return;
				}
			}
			return;
		}
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange4 range = (CellRange4)InnerList[i];
			if (range.FirstRow == row && range.LastRow == row + rowCount - 1 && range.FirstColumn == column && range.LastColumn == column + columnCount - 1)
			{
				InnerList.RemoveAt(i);
				return;
			}
		}
	}

	public void SetRange(CellGrid grid, int row, int column, int rowCount, int columnCount)
	{
		if (rowCount == 0 || columnCount == 0)
		{
			throw new ArgumentException("");
		}
		NameValidator2.ValidateRange(row, column, row + rowCount - 1, column + columnCount - 1);
		// The inclusive rectangle: row 3, column 2 with 2 rows and 3 columns gives rows 3–4 and
		// columns 2–4.
		CellRange4 merged = new CellRange4();
		merged.FirstRow = row;
		merged.FirstColumn = column;
		merged.LastRow = row + rowCount - 1;
		merged.LastColumn = column + columnCount - 1;
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange4 existing = (CellRange4)InnerList[i];
			object obj = SheetRangeHelper.FindOverlap(merged, existing);
			if (obj == null)
			{
				continue;
			}
			CellRange4 overlap = (CellRange4)obj;
			// When the overlap equals the existing range, that range lies wholly inside the new
			// one and is dropped. A partial overlap throws MergeConflict.
			if (overlap.FirstRow != existing.FirstRow || overlap.FirstColumn != existing.FirstColumn || overlap.LastRow != existing.LastRow || overlap.LastColumn != existing.LastColumn)
			{
				throw new RecordException(ErrorCode.MergeConflict, BuildMergeMessage(merged, existing));
			}
			// The post-decrement keeps i on the slot that the next entry shifts into.
			InnerList.RemoveAt(i--);
		}
		bool copied = false;
		CellValue8 topLeft = grid.GetCell(row, column, false);
		for (int r = row; r < row + rowCount; r++)
		{
			CellInfo4 cells = grid.GetRows().GetOrCreateRow(r, true, false);
			if (cells == null)
			{
				continue;
			}
			for (int c = column; c < column + columnCount; c++)
			{
				CellValue8 cell = cells.GetCell(c);
				if (cell == null || cell.GetValueKind2() == CellKind4.Blank)
				{
					continue;
				}
				// Row-major order makes the first non-blank cell the one whose value the top-left
				// cell gets. No copy is made when that cell is the top-left cell itself.
				if (!copied)
				{
					if (!object.ReferenceEquals(cell, topLeft))
					{
						CopyCellValue(cell, topLeft);
					}
					copied = true;
				}
				// Every non-blank cell except the top-left one is blanked, including a cell whose
				// value was just copied.
				if (r != row || c != column)
				{
					cell.SetText(null);
				}
			}
		}
		InnerList.Add(merged);
	}

	/// <summary>
	/// Works like SetRange, except that checkOverlaps false skips the overlap scan. With expand
	/// true, a partial overlap grows the new range to cover both rectangles instead of throwing.
	/// </summary>
	public void UpdateRange(CellGrid grid, int row, int column, int rowCount, int columnCount, bool checkOverlaps, bool expand)
	{
		if (rowCount == 0 || columnCount == 0)
		{
			throw new ArgumentException("");
		}
		NameValidator2.ValidateRange(row, column, row + rowCount - 1, column + columnCount - 1);
		CellRange4 merged = new CellRange4();
		merged.FirstRow = row;
		merged.FirstColumn = column;
		merged.LastRow = row + rowCount - 1;
		merged.LastColumn = column + columnCount - 1;
		if (checkOverlaps)
		{
			for (int i = 0; i < InnerList.Count; i++)
			{
				CellRange4 existing = (CellRange4)InnerList[i];
				object obj = SheetRangeHelper.FindOverlap(merged, existing);
				if (obj == null)
				{
					continue;
				}
				CellRange4 overlap = (CellRange4)obj;
				if (overlap.FirstRow != existing.FirstRow || overlap.FirstColumn != existing.FirstColumn || overlap.LastRow != existing.LastRow || overlap.LastColumn != existing.LastColumn)
				{
					if (!expand)
					{
						throw new RecordException(ErrorCode.MergeConflict, BuildMergeMessage(merged, existing));
					}
					// Bounding box: a new range over rows 3–5 meeting an existing range over rows
					// 1–4 becomes rows 1–5.
					if (merged.FirstRow > existing.FirstRow)
					{
						merged.FirstRow = existing.FirstRow;
					}
					if (merged.FirstColumn > existing.FirstColumn)
					{
						merged.FirstColumn = existing.FirstColumn;
					}
					if (merged.LastColumn < existing.LastColumn)
					{
						merged.LastColumn = existing.LastColumn;
					}
					if (merged.LastRow < existing.LastRow)
					{
						merged.LastRow = existing.LastRow;
					}
				}
				// Both contained and absorbed ranges are removed; the grown range replaces them
				// when it is added at the end.
				InnerList.RemoveAt(i--);
			}
		}
		bool copied = false;
		// The cell pass walks the requested rectangle, not any bounds grown by expand.
		for (int r = row; r < row + rowCount; r++)
		{
			CellInfo4 cells = grid.GetRows().GetOrCreateRow(r, true, false);
			if (cells == null)
			{
				continue;
			}
			for (int c = column; c < column + columnCount; c++)
			{
				CellValue8 cell = cells.GetCell(c);
				if (cell == null || cell.GetValueKind2() == CellKind4.Blank)
				{
					continue;
				}
				if (!copied)
				{
					if (r != row || c != column)
					{
						CellValue8 topLeft = grid.GetCell(row, column, false);
						CopyCellValue(cell, topLeft);
					}
					copied = true;
				}
				if (r != row || c != column)
				{
					cell.SetText(null);
				}
			}
		}
		InnerList.Add(merged);
	}

	/// <summary>
	/// Copies the value for integer, number and text kinds only; any other kind copies no value.
	/// Text that has a formula is copied with CopyFrom instead of as formatted text. SetStatus runs
	/// for every kind.
	/// </summary>
	private static void CopyCellValue(CellValue8 source, CellValue8 target)
	{
		switch (source.GetValueKind2())
		{
		case CellKind4.Integer:
			target.SetValue(source.ToInt32Checked());
			break;
		case CellKind4.Number:
			target.SetValue(source.ToDouble());
			break;
		case CellKind4.Text:
			if (!source.HasFormula2())
			{
				target.SetText(source.FormatText());
			}
			else
			{
				target.CopyFrom(source, (CopyOptions)null);
			}
			break;
		}
		target.SetStatus(source.ComputeIndex());
	}

	/// <summary>
	/// Names both ranges by the corner cells from DateConverter.GetCellName, written as first:last.
	/// </summary>
	private static string BuildMergeMessage(CellRange4 merged, CellRange4 existing)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("tried to merge ");
		stringBuilder.Append(DateConverter.GetCellName(merged.FirstRow, merged.FirstColumn));
		stringBuilder.Append(':');
		stringBuilder.Append(DateConverter.GetCellName(merged.LastRow, merged.LastColumn));
		stringBuilder.Append(" with ");
		stringBuilder.Append(DateConverter.GetCellName(existing.FirstRow, existing.FirstColumn));
		stringBuilder.Append(':');
		stringBuilder.Append(DateConverter.GetCellName(existing.LastRow, existing.LastColumn));
		stringBuilder.Append(" (intersection: ");
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Returns a new ArrayList, so adding or removing items there leaves this list unchanged.
	/// </summary>
	internal ArrayList ToArrayList()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.AddRange(InnerList);
		return arrayList;
	}

	/// <summary>
	/// Walks backwards so RemoveAt never shifts an entry that has not been visited yet. A range
	/// starting past row 65535 or column 255 is dropped. A range ending past them is trimmed: rows
	/// 65000–70000 become 65000–65535.
	/// </summary>
	internal void ClampToLimits()
	{
		for (int num = InnerList.Count - 1; num >= 0; num--)
		{
			CellRange4 range = (CellRange4)InnerList[num];
			if (range.FirstRow > 65535)
			{
				InnerList.RemoveAt(num);
				continue;
			}
			if (range.LastRow > 65535)
			{
				range.LastRow = 65535;
			}
			if (range.FirstColumn > 255)
			{
				InnerList.RemoveAt(num);
				continue;
			}
			if (range.LastColumn > 255)
			{
				range.LastColumn = 255;
			}
			InnerList[num] = range;
		}
	}

	/// <summary>
	/// Works on columns. A range starting at or left of area.LastColumn is removed only if it lies
	/// wholly inside area. A range to its right whose rows fit inside area's rows moves left by
	/// offset: with area columns 2–4 and offset 3, columns 6–7 become 3–4.
	/// </summary>
	internal void ShiftRowsUp(CellRange4 area, int offset)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange4 range = (CellRange4)InnerList[i];
			if (range.FirstColumn <= area.LastColumn)
			{
				if (range.FirstRow >= area.FirstRow && range.LastRow <= area.LastRow && range.FirstColumn >= area.FirstColumn && range.LastColumn <= area.LastColumn)
				{
					InnerList.RemoveAt(i);
					i--;
				}
			}
			else if (range.FirstRow >= area.FirstRow && range.LastRow <= area.LastRow)
			{
				range.FirstColumn = range.FirstColumn - offset;
				range.LastColumn = range.LastColumn - offset;
				InnerList[i] = range;
			}
		}
	}

	/// <summary>
	/// The row-wise twin of ShiftRowsUp. A range below area.LastRow whose columns fit inside area's
	/// columns moves up by offset; the others are removed only when wholly inside area.
	/// </summary>
	internal void ShiftColumnsLeft(CellRange4 area, int offset)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange4 range = (CellRange4)InnerList[i];
			if (range.FirstRow <= area.LastRow)
			{
				if (range.FirstRow >= area.FirstRow && range.LastRow <= area.LastRow && range.FirstColumn >= area.FirstColumn && range.LastColumn <= area.LastColumn)
				{
					InnerList.RemoveAt(i);
					i--;
				}
			}
			else if (range.FirstColumn >= area.FirstColumn && range.LastColumn <= area.LastColumn)
			{
				range.FirstRow = range.FirstRow - offset;
				range.LastRow = range.LastRow - offset;
				InnerList[i] = range;
			}
		}
	}

	/// <summary>
	/// Moves right by offset each range whose first column is at or past area.LastColumn and whose
	/// rows lie within area's rows. Nothing is removed.
	/// </summary>
	internal void ShiftRowsDown(CellRange4 area, int offset)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange4 range = (CellRange4)InnerList[i];
			if (area.LastColumn > range.FirstColumn || range.FirstRow < area.FirstRow || range.LastRow > area.LastRow)
			{
				continue;
			}
			range.FirstColumn = range.FirstColumn + offset;
			range.LastColumn = range.LastColumn + offset;
			InnerList[i] = range;
		}
	}

	/// <summary>
	/// The row-wise twin of ShiftRowsDown. A qualifying range moves down by offset.
	/// </summary>
	internal void ShiftColumnsRight(CellRange4 area, int offset)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange4 range = (CellRange4)InnerList[i];
			if (area.LastRow > range.FirstRow || range.FirstColumn < area.FirstColumn || range.LastColumn > area.LastColumn)
			{
				continue;
			}
			range.FirstRow = range.FirstRow + offset;
			range.LastRow = range.LastRow + offset;
			InnerList[i] = range;
		}
	}

	/// <summary>
	/// Appends translated copies of source ranges lying wholly within the columns
	/// firstColumn..firstColumn+columnCount-1. With firstColumn 2, columnCount 3 and
	/// destinationColumn 10, columns 3–4 become 11–12. Rows are kept, and existing entries stay.
	/// </summary>
	internal void CopyFrom(CellRangeList source, int firstColumn, int destinationColumn, int columnCount)
	{
		for (int i = 0; i < source.Count; i++)
		{
			CellRange4 range = source[i];
			if (range.FirstColumn < firstColumn || range.LastColumn > firstColumn + columnCount - 1)
			{
				continue;
			}
			CellRange4 item = default(CellRange4);
			item.FirstRow = range.FirstRow;
			item.LastRow = range.LastRow;
			item.FirstColumn = destinationColumn + range.FirstColumn - firstColumn;
			item.LastColumn = item.FirstColumn + range.LastColumn - range.FirstColumn;
			InnerList.Add(item);
		}
	}

	internal void AppendAll(CellRangeList source)
	{
		for (int i = 0; i < source.Count; i++)
		{
			CellRange4 range = source[i];
			CellRange4 value = CellRange4.Copy(range);
			InnerList.Add(value);
		}
	}

	/// <summary>
	/// Count is read once, so if source is this list, entries appended during the loop are not
	/// visited.
	/// </summary>
	internal void ExcludeArea(CellRangeList source, int firstRow, int destinationRow, int rowCount)
	{
		int count = source.Count;
		CellRange4 previous = default(CellRange4);
		for (int i = 0; i < count; i++)
		{
			CellRange4 range = source[i];
			// An all-zero previous counts as nothing appended yet, so a range that really covers
			// only row 0, column 0 is treated the same way.
			if (previous.FirstRow > 0 || previous.LastRow > 0 || previous.FirstColumn > 0 || previous.LastColumn > 0)
			{
				if (range.FirstRow >= previous.FirstRow && range.LastRow <= previous.LastRow)
				{
					// Removes from this list the first entry equal to the current range when its
					// rows fall inside the last appended copy's rows.
					InnerList.Remove(range);
				}
			}
			if (range.FirstRow < firstRow || range.LastRow >= firstRow + rowCount)
			{
				continue;
			}
			CellRange4 item = default(CellRange4);
			// Keeps the offset and height: with firstRow 5, rowCount 4 and destinationRow 20, rows
			// 6–7 become 21–22.
			int num2 = range.FirstRow - firstRow;
			int num3 = range.LastRow - range.FirstRow;
			item.FirstRow = destinationRow + num2;
			item.LastRow = item.FirstRow + num3;
			item.FirstColumn = range.FirstColumn;
			item.LastColumn = range.LastColumn;
			InnerList.Add(item);
			previous = item;
		}
	}

	/// <summary>
	/// A range wholly inside source moves by the offset between the two top-left corners. With
	/// source at (2,2) and the destination at (10,5), rows 3–4 and columns 2–3 become rows 11–12
	/// and columns 5–6. Otherwise, a range wholly inside the destination rectangle is removed. A
	/// moved entry is not checked again.
	/// </summary>
	internal void ShiftOverlapping(CellRange4 source, int rowCount, int columnCount, int destinationRow, int destinationColumn)
	{
		for (int i = 0; i < Count; i++)
		{
			CellRange4 range = this[i];
			if (source.FirstRow <= range.FirstRow && source.LastRow >= range.LastRow && source.FirstColumn <= range.FirstColumn && source.LastColumn >= range.LastColumn)
			{
				range.FirstRow = range.FirstRow + (destinationRow - source.FirstRow);
				range.LastRow = range.LastRow + (destinationRow - source.FirstRow);
				range.FirstColumn = range.FirstColumn + (destinationColumn - source.FirstColumn);
				range.LastColumn = range.LastColumn + (destinationColumn - source.FirstColumn);
				InnerList[i] = range;
			}
			else if (destinationRow <= range.FirstRow && destinationRow + rowCount - 1 >= range.LastRow && destinationColumn <= range.FirstColumn && destinationColumn + columnCount - 1 >= range.LastColumn)
			{
				InnerList.RemoveAt(i--);
			}
		}
	}
}
