/*
 * Keeps a list of rectangular cell ranges, each with inclusive first and last column and row, and
 * updates it as rows and columns are removed, shifted, copied or moved. FillRegion and ApplyRegion
 * add a new range after dropping the stored ranges it fully covers. They also copy the first
 * non-blank value in the region into its top-left cell and set every other non-blank cell's string
 * value to null. A partial overlap throws a MergeConflict SpreadsheetException, or in ApplyRegion
 * can widen the new range instead. Removing while iterating forward steps the index back so the
 * next item is not skipped.
 */
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Collections;
internal partial class CellRangeCollection : System.Collections.CollectionBase {
	public CellRange4 this[int index] {
		get {
			return (CellRange4)base.InnerList[index];
		}
	}

	internal void Add(CellRange4 range) {
		base.InnerList.Add(range);
	}

	internal void Replace(int index, CellRange4 range) {
		base.InnerList[index] = range;
	}

	/// <summary>
	/// CellRangeUtil.RemoveRows reports through flag whether the range is to be dropped. Dropped
	/// entries are removed and i is stepped back so the entry shifted into slot i is still visited;
	/// others are written back with their adjusted bounds.
	/// </summary>
	internal void SubtractRows(int index, int count) {
		for (int i = 0; i < base.InnerList.Count; i++) {
			CellRange4 item = (CellRange4)base.InnerList[i];
			bool flag = false;
			item = CellRangeUtil.RemoveRows(item, index, count, ref flag);
			if (flag) {
				base.InnerList.RemoveAt(i);
				i--;
			} else {
				base.InnerList[i] = item;
			}
		}
	}

	/// <summary>
	/// Same pass as SubtractRows, using CellRangeUtil.RemoveColumns.
	/// </summary>
	internal void SubtractColumns(int index, int count) {
		for (int i = 0; i < base.InnerList.Count; i++) {
			CellRange4 item = (CellRange4)base.InnerList[i];
			bool flag = false;
			item = CellRangeUtil.RemoveColumns(item, index, count, ref flag);
			if (flag) {
				base.InnerList.RemoveAt(i);
				i--;
			} else {
				base.InnerList[i] = item;
			}
		}
	}

	/// <summary>
	/// Bounds are inclusive at both ends, so a range over columns 2 to 4 contains columns 2, 3 and
	/// 4. An empty list gives false.
	/// </summary>
	internal bool ContainsCell(int column, int row) {
		for (int i = 0; i < base.InnerList.Count; i++) {
			CellRange4 range;
			if ((range = (CellRange4)base.InnerList[i]).FirstColumn <= column && range.LastColumn >= column && range.FirstRow <= row && range.LastRow >= row) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The first range containing the cell is turned into an origin plus size; inclusive bounds
	/// give a width of LastColumn - FirstColumn + 1, so columns 3..5 give width 3. Returns null
	/// when no range contains the cell.
	/// </summary>
	public CellRange2 GetRangeAt(Worksheet2 sheet, int column, int row) {
		for (int i = 0; i < base.InnerList.Count; i++) {
			CellRange4 range;
			if ((range = (CellRange4)base.InnerList[i]).FirstColumn <= column && range.LastColumn >= column && range.FirstRow <= row && range.LastRow >= row) {
				return sheet.GetRange(range.FirstColumn, range.FirstRow, range.LastColumn - range.FirstColumn + 1, range.LastRow - range.FirstRow + 1);
			}
		}
		return null;
	}

	/// <summary>
	/// A single-cell request removes the first range containing that cell, while a larger request
	/// removes only a range whose bounds match it exactly. If nothing matches, the list is left
	/// unchanged.
	/// </summary>
	public void RemoveRegion(int column, int row, int columnCount, int rowCount) {
		if (columnCount == 0 || rowCount == 0) {
			throw new System.ArgumentException(RecordTableEnumerator.b("", 0));
		}
		TextHelper2.ValidateRange(column, row, column + columnCount - 1, row + rowCount - 1);
		if (columnCount == 1 && rowCount == 1) {
			for (int i = 0; i < base.InnerList.Count; i++) {
				CellRange4 range;
				if ((range = (CellRange4)base.InnerList[i]).FirstColumn <= column && range.LastColumn >= column && range.FirstRow <= row && range.LastRow >= row) {
					base.InnerList.RemoveAt(i);
					return;
				}
			}
			return;
		}
		for (int i = 0; i < base.InnerList.Count; i++) {
			CellRange4 range = (CellRange4)base.InnerList[i];
			if (range.FirstColumn == column && range.LastColumn == column + columnCount - 1 && range.FirstRow == row && range.LastRow == row + rowCount - 1) {
				base.InnerList.RemoveAt(i);
				return;
			}
		}
	}

	public void FillRegion(Worksheet2 sheet, int column, int row, int columnCount, int rowCount) {
		if (columnCount == 0 || rowCount == 0) {
			throw new System.ArgumentException(RecordTableEnumerator.b("", 5));
		}
		TextHelper2.ValidateRange(column, row, column + columnCount - 1, row + rowCount - 1);
		CellRange4 region = default(CellRange4);
		region.FirstColumn = column;
		region.FirstRow = row;
		region.LastColumn = column + columnCount - 1;
		region.LastRow = row + rowCount - 1;
		// Every stored range that intersects the region must lie wholly inside it and is removed,
		// with i stepped back. A partial overlap throws, with both ranges written as cell
		// addresses in the message.
		for (int i = 0; i < base.InnerList.Count; i++) {
			CellRange4 existing = (CellRange4)base.InnerList[i];
			System.Object obj = CellRangeUtil.Intersect(region, existing);
			if (obj == null) {
				continue;
			}
			CellRange4 overlap = (CellRange4)obj;
			// The intersection equals the existing range only when the region fully covers that
			// range.
			if (overlap.FirstColumn != existing.FirstColumn || overlap.FirstRow != existing.FirstRow || overlap.LastColumn != existing.LastColumn || overlap.LastRow != existing.LastRow) {
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				stringBuilder.Append(RecordTableEnumerator.b("", 5));
				stringBuilder.Append(AddressParser.GetCellName(region.FirstColumn, region.FirstRow));
				stringBuilder.Append(':');
				stringBuilder.Append(AddressParser.GetCellName(region.LastColumn, region.LastRow));
				stringBuilder.Append(RecordTableEnumerator.b("", 5));
				stringBuilder.Append(AddressParser.GetCellName(existing.FirstColumn, existing.FirstRow));
				stringBuilder.Append(':');
				stringBuilder.Append(AddressParser.GetCellName(existing.LastColumn, existing.LastRow));
				stringBuilder.Append(RecordTableEnumerator.b("", 5));
				throw new SpreadsheetException(ErrorCode.MergeConflict, stringBuilder.ToString());
			}
			base.InnerList.RemoveAt(i--);
		}
		bool copied = false;
		Cell5 target = sheet.GetCell(column, row, false);
		// The outer index runs across the region's width and is passed to GetRows().GetRow. Null
		// lines and null or blank cells are skipped.
		for (int col = column; col < column + columnCount; col++) {
			CellRange7 line = sheet.GetRows().GetRow(col, true, false);
			if (line == null) {
				continue;
			}
			for (int r = row; r < row + rowCount; r++) {
				Cell5 cell = line.GetCell(r);
				if (cell == null || cell.GetValueKind() == CellKind6.Blank) {
					continue;
				}
				// Only the first non-blank cell found is copied into the target. Integers, numbers
				// and text are copied by kind, rich text is merged whole, and the slot value is
				// copied too. If that first cell is the target itself, nothing is copied.
				if (!copied) {
					if (!object.ReferenceEquals(cell, target)) {
						switch (cell.GetValueKind()) {
						case CellKind6.Integer:
							target.SetIntValue(cell.ToInt32());
							break;
						case CellKind6.Number:
							target.SetDoubleValue(cell.DoubleValue());
							break;
						case CellKind6.Text:
							if (cell.HasRichText()) {
								target.MergeFrom(cell, null);
							} else {
								target.SetStringValue(cell.DisplayText());
							}
							break;
						}
						target.SetSlot(cell.ComputeSlot());
					}
					copied = true;
				}
				// Every non-blank cell except the one at (column, row) gets a null string value,
				// so only the target keeps a value.
				if (col != column || r != row) {
					cell.SetStringValue(null);
				}
			}
		}
		base.InnerList.Add(region);
	}

	/// <summary>
	/// Works like FillRegion, but overlaps are examined only when checkOverlaps is true. Without
	/// it, no stored range is removed and the new range is simply appended. With expandOverlaps, a
	/// partly overlapping range widens the new one to the bounding box of both instead of throwing.
	/// </summary>
	public void ApplyRegion(Worksheet2 sheet, int column, int row, int columnCount, int rowCount, bool checkOverlaps, bool expandOverlaps) {
		if (columnCount == 0 || rowCount == 0) {
			throw new System.ArgumentException(RecordTableEnumerator.b("", 2));
		}
		TextHelper2.ValidateRange(column, row, column + columnCount - 1, row + rowCount - 1);
		CellRange4 region = default(CellRange4);
		region.FirstColumn = column;
		region.FirstRow = row;
		region.LastColumn = column + columnCount - 1;
		region.LastRow = row + rowCount - 1;
		if (checkOverlaps) {
			for (int i = 0; i < base.InnerList.Count; i++) {
				CellRange4 existing = (CellRange4)base.InnerList[i];
				System.Object obj = CellRangeUtil.Intersect(region, existing);
				if (obj == null) {
					continue;
				}
				CellRange4 overlap = (CellRange4)obj;
				if (overlap.FirstColumn != existing.FirstColumn || overlap.FirstRow != existing.FirstRow || overlap.LastColumn != existing.LastColumn || overlap.LastRow != existing.LastRow) {
					if (!expandOverlaps) {
						System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
						stringBuilder.Append(RecordTableEnumerator.b("", 2));
						stringBuilder.Append(AddressParser.GetCellName(region.FirstColumn, region.FirstRow));
						stringBuilder.Append(':');
						stringBuilder.Append(AddressParser.GetCellName(region.LastColumn, region.LastRow));
						stringBuilder.Append(RecordTableEnumerator.b("", 2));
						stringBuilder.Append(AddressParser.GetCellName(existing.FirstColumn, existing.FirstRow));
						stringBuilder.Append(':');
						stringBuilder.Append(AddressParser.GetCellName(existing.LastColumn, existing.LastRow));
						stringBuilder.Append(RecordTableEnumerator.b("", 2));
						throw new SpreadsheetException(ErrorCode.MergeConflict, stringBuilder.ToString());
					}
					// Example: new B2:C3 overlapping a stored C3:D5 grows to B2:D5. Later items
					// are tested against the widened range, but the value loop below still uses
					// the original column, row and counts.
					if (region.FirstColumn > existing.FirstColumn) {
						region.FirstColumn = existing.FirstColumn;
					}
					if (region.FirstRow > existing.FirstRow) {
						region.FirstRow = existing.FirstRow;
					}
					if (region.LastRow < existing.LastRow) {
						region.LastRow = existing.LastRow;
					}
					if (region.LastColumn < existing.LastColumn) {
						region.LastColumn = existing.LastColumn;
					}
				}
				// Reached both for fully covered ranges and, when expanding, for partly
				// overlapping ones.
				base.InnerList.RemoveAt(i--);
			}
		}
		bool copied = false;
		for (int col = column; col < column + columnCount; col++) {
			CellRange7 line = sheet.GetRows().GetRow(col, true, false);
			if (line == null) {
				continue;
			}
			for (int r = row; r < row + rowCount; r++) {
				Cell5 cell = line.GetCell(r);
				if (cell == null || cell.GetValueKind() == CellKind6.Blank) {
					continue;
				}
				// The top-left cell is identified by position here rather than by reference, and
				// the target is fetched only when a copy is needed.
				bool isFirst = col == column && r == row;
				if (!copied) {
					if (!isFirst) {
						Cell5 target = sheet.GetCell(column, row, false);
						switch (cell.GetValueKind()) {
						case CellKind6.Integer:
							target.SetIntValue(cell.ToInt32());
							break;
						case CellKind6.Number:
							target.SetDoubleValue(cell.DoubleValue());
							break;
						case CellKind6.Text:
							if (cell.HasRichText()) {
								target.MergeFrom(cell, null);
							} else {
								target.SetStringValue(cell.DisplayText());
							}
							break;
						}
						target.SetSlot(cell.ComputeSlot());
					}
					copied = true;
				}
				if (!isFirst) {
					cell.SetStringValue(null);
				}
			}
		}
		base.InnerList.Add(region);
	}

	/// <summary>
	/// Returns a new ArrayList of the same elements, so later adds and removals on this collection
	/// do not change its membership.
	/// </summary>
	internal System.Collections.ArrayList ToArrayList() {
		return new System.Collections.ArrayList(base.InnerList);
	}

	/// <summary>
	/// Walks backwards so RemoveAt never shifts an item that has not been visited yet. A range
	/// starting past a limit is dropped, and a range ending past it is cut back to that limit.
	/// Columns are handled before rows, so a range can be column-clamped and written back before a
	/// later row check removes it.
	/// </summary>
	internal void ClampToLimits() {
		for (int i = base.InnerList.Count - 1; i >= 0; i--) {
			CellRange4 range = (CellRange4)base.InnerList[i];
			if (range.FirstColumn > 65535) {
				base.InnerList.RemoveAt(i);
			} else {
				if (range.LastColumn > 65535) {
					range.LastColumn = 65535;
					base.InnerList[i] = range;
				}
				if (range.FirstRow > 255) {
					base.InnerList.RemoveAt(i);
				} else {
					if (range.LastRow > 255) {
						range.LastRow = 255;
						base.InnerList[i] = range;
					}
				}
			}
		}
	}

	/// <summary>
	/// Ranges starting below area.LastRow whose columns lie within the area's columns move up by
	/// count. Ranges wholly inside the area are removed, and all others are left as they are.
	/// Example: area rows 5..7 with count 3 moves a range at rows 10..12 to rows 7..9.
	/// </summary>
	internal void ShiftRowsUp(CellRange4 area, int count) {
		for (int i = 0; i < base.InnerList.Count; i++) {
			CellRange4 range = (CellRange4)base.InnerList[i];
			if (range.FirstRow > area.LastRow) {
				if (range.FirstColumn >= area.FirstColumn && range.LastColumn <= area.LastColumn) {
					range.FirstRow -= count;
					range.LastRow -= count;
					base.InnerList[i] = range;
				}
			} else if (range.FirstColumn >= area.FirstColumn && range.LastColumn <= area.LastColumn && range.FirstRow >= area.FirstRow && range.LastRow <= area.LastRow) {
				base.InnerList.RemoveAt(i--);
			}
		}
	}

	/// <summary>
	/// Column counterpart of ShiftRowsUp: ranges right of the area within its rows move left by
	/// count, and ranges wholly inside the area are removed.
	/// </summary>
	internal void ShiftColumnsLeft(CellRange4 area, int count) {
		for (int i = 0; i < base.InnerList.Count; i++) {
			CellRange4 range = (CellRange4)base.InnerList[i];
			if (range.FirstColumn > area.LastColumn) {
				if (range.FirstRow >= area.FirstRow && range.LastRow <= area.LastRow) {
					range.FirstColumn -= count;
					range.LastColumn -= count;
					base.InnerList[i] = range;
				}
			} else if (range.FirstColumn >= area.FirstColumn && range.LastColumn <= area.LastColumn && range.FirstRow >= area.FirstRow && range.LastRow <= area.LastRow) {
				base.InnerList.RemoveAt(i--);
			}
		}
	}

	/// <summary>
	/// A range moves down by count when its FirstRow is at or after area.LastRow and its columns
	/// fit within the area's; nothing is removed. Example: area LastRow 4 with count 2 turns rows
	/// 4..6 into rows 6..8.
	/// </summary>
	internal void ShiftRowsDown(CellRange4 area, int count) {
		for (int i = 0; i < base.InnerList.Count; i++) {
			CellRange4 range = (CellRange4)base.InnerList[i];
			if (area.LastRow > range.FirstRow) {
				continue;
			}
			if (range.FirstColumn < area.FirstColumn || range.LastColumn > area.LastColumn) {
				continue;
			}
			range.FirstRow += count;
			range.LastRow += count;
			base.InnerList[i] = range;
		}
	}

	/// <summary>
	/// Column counterpart of ShiftRowsDown: ranges starting at or after area.LastColumn and fitting
	/// within its rows move right by count.
	/// </summary>
	internal void ShiftColumnsRight(CellRange4 area, int count) {
		for (int i = 0; i < base.InnerList.Count; i++) {
			CellRange4 range = (CellRange4)base.InnerList[i];
			if (area.LastColumn > range.FirstColumn) {
				continue;
			}
			if (range.FirstRow < area.FirstRow || range.LastRow > area.LastRow) {
				continue;
			}
			range.FirstColumn += count;
			range.LastColumn += count;
			base.InnerList[i] = range;
		}
	}

	/// <summary>
	/// Only source ranges whose rows lie fully within sourceRow..sourceRow+rowCount-1 are appended.
	/// Each copy is moved by destinationRow - sourceRow, keeping its height and columns. Example:
	/// sourceRow 10 and destinationRow 20 turn rows 11..12 into rows 21..22. Ranges already stored
	/// are not checked for overlap.
	/// </summary>
	internal void CopyRegionFrom(CellRangeCollection source, int sourceRow, int destinationRow, int rowCount) {
		for (int i = 0; i < source.Count; i++) {
			CellRange4 range = source[i];
			if (range.FirstRow < sourceRow || range.LastRow > sourceRow + rowCount - 1) {
				continue;
			}
			CellRange4 copy = default(CellRange4);
			copy.FirstColumn = range.FirstColumn;
			copy.LastColumn = range.LastColumn;
			copy.FirstRow = destinationRow + range.FirstRow - sourceRow;
			copy.LastRow = copy.FirstRow + range.LastRow - range.FirstRow;
			base.InnerList.Add(copy);
		}
	}

	/// <summary>
	/// Appends a CellRange4.Copy of each source range, without clearing this collection first.
	/// </summary>
	internal void CloneRanges(CellRangeCollection source) {
		for (int i = 0; i < source.Count; i++) {
			CellRange4 range = source[i];
			CellRange4 item = CellRange4.Copy(range);
			base.InnerList.Add(item);
		}
	}

	/// <summary>
	/// Source ranges whose columns fit within sourceColumn..sourceColumn+columnCount-1 are
	/// appended, shifted by destinationColumn - sourceColumn with rows unchanged. last holds the
	/// most recently appended range and stays default until the first append. After that, a source
	/// range whose columns fall within last's columns is passed to Remove, which deletes the first
	/// stored entry equal to it, if there is one.
	/// </summary>
	internal void OverlayRanges(CellRangeCollection source, int sourceColumn, int destinationColumn, int columnCount) {
		int count = source.Count;
		CellRange4 last = default(CellRange4);
		for (int i = 0; i < count; i++) {
			CellRange4 range = source[i];
			if (last.FirstColumn > 0 || last.LastColumn > 0 || last.FirstRow > 0 || last.LastRow > 0) {
				if (range.FirstColumn >= last.FirstColumn && range.LastColumn <= last.LastColumn) {
					base.InnerList.Remove(range);
				}
			}
			if (range.FirstColumn < sourceColumn || range.LastColumn >= sourceColumn + columnCount) {
				continue;
			}
			CellRange4 item = default(CellRange4);
			// Example: sourceColumn 2 and destinationColumn 8 with a range over columns 3..4 give
			// offset 1 and width 1, so the result covers columns 9..10.
			int offset = range.FirstColumn - sourceColumn;
			int width = range.LastColumn - range.FirstColumn;
			item.FirstColumn = destinationColumn + offset;
			item.LastColumn = item.FirstColumn + width;
			item.FirstRow = range.FirstRow;
			item.LastRow = range.LastRow;
			base.InnerList.Add(item);
			last = item;
		}
	}

	/// <summary>
	/// Ranges wholly inside source move by the offset from source's top-left corner to the
	/// destination point. Otherwise, ranges wholly inside the destination block of columnCount by
	/// rowCount are removed. Example: source starting at column 2, row 2 and destination at column
	/// 5, row 10 turn a range over columns 2..3 and rows 2..3 into columns 5..6 and rows 10..11.
	/// </summary>
	internal void TranslateRange(CellRange4 source, int columnCount, int rowCount, int destinationColumn, int destinationRow) {
		for (int i = 0; i < Count; i++) {
			CellRange4 range = this[i];
			if (source.FirstColumn <= range.FirstColumn && source.LastColumn >= range.LastColumn && source.FirstRow <= range.FirstRow && source.LastRow >= range.LastRow) {
				range.FirstColumn += destinationColumn - source.FirstColumn;
				range.LastColumn += destinationColumn - source.FirstColumn;
				range.FirstRow += destinationRow - source.FirstRow;
				range.LastRow += destinationRow - source.FirstRow;
				base.InnerList[i] = range;
			} else if (destinationColumn <= range.FirstColumn && destinationColumn + columnCount - 1 >= range.LastColumn && destinationRow <= range.FirstRow && destinationRow + rowCount - 1 >= range.LastRow) {
				base.InnerList.RemoveAt(i--);
			}
		}
	}
}
