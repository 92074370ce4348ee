/*
 * Keeps an ordered list of CellRange2 entries, each tying an inclusive block of cells to an
 * address string plus optional sub-address, screen tip and display text. The Add methods work out
 * inclusive bounds from a start cell and row and column counts, validate them with
 * TextHelper.CheckRange and append, returning the new index. LoadFromBytes parses one binary
 * record into such an entry. The Shift and Copy methods keep the bounds in step with inserted,
 * deleted or copied rows and columns. When the owner is a Workbook4, deleting or resetting ranges
 * also clears the cell info of every cell they covered.
 */
using System;

internal partial class CellRangeCollection : System.Collections.CollectionBase
{
	/// <summary>
	/// Held untyped: OwnerSheet returns it only when it is a Workbook4, and only then do
	/// DeleteRangeAt and ResetRanges touch cell data.
	/// </summary>
	private object owner;

	internal CellRangeCollection(object owner)
	{
		this.owner = owner;
	}

	internal Workbook4 OwnerSheet()
	{
		if (owner is Workbook4)
		{
			return (Workbook4)owner;
		}
		return null;
	}

	/// <summary>
	/// Bounds are inclusive, so row 2 with rowCount 3 yields rows 2 to 4. A null address throws at
	/// ToLower. The lowercased copy is used only for the prefix tests, and the stored address keeps
	/// its original case.
	/// </summary>
	public int AddRange(int row, int column, int rowCount, int columnCount, string address)
	{
		TextHelper.CheckRange(row, column, row + rowCount - 1, column + columnCount - 1);
		string text = address.ToLower();
		CellBounds bounds = default(CellBounds);
		bounds.FirstRow = row;
		bounds.FirstColumn = column;
		bounds.LastRow = row + rowCount - 1;
		bounds.LastColumn = column + columnCount - 1;
		CellRange2 range = new CellRange2(this, bounds);
		range.SetOriginalAddress(address);
		// When none of the four StartsWith tests matches, the range is marked local, and a second
		// character of ':' with length above 2, as in "C:\a", also marks it as a file path.
		if (!text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) && !text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) && !text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) && !text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
		{
			range.SetIsLocal(true);
			if (address.Length > 2 && address[1] == ':')
			{
				range.SetIsFilePath(true);
			}
		}
		if (text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
		{
			range.SetAddress(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + address);
		}
		else
		{
			range.SetAddress(address);
		}
		InnerList.Add(range);
		// The new item is last, so Count - 1 is its index.
		return base.Count - 1;
	}

	/// <summary>
	/// Unlike AddRange, this also uses the address as display text and does not record an original
	/// address.
	/// </summary>
	private int AddLocalRange(int row, int column, int rowCount, int columnCount, string address)
	{
		TextHelper.CheckRange(row, column, row + rowCount - 1, column + columnCount - 1);
		CellBounds bounds = default(CellBounds);
		bounds.FirstRow = row;
		bounds.FirstColumn = column;
		bounds.LastRow = row + rowCount - 1;
		bounds.LastColumn = column + columnCount - 1;
		CellRange2 range = new CellRange2(this, bounds);
		range.SetAddress(address);
		range.SetTextToDisplay(address);
		range.SetIsLocal(true);
		if (address.Length > 2 && address[1] == ':')
		{
			range.SetIsFilePath(true);
		}
		InnerList.Add(range);
		return InnerList.Count - 1;
	}

	/// <summary>
	/// Both branches append a new range. Addresses that match none of the prefix tests go through
	/// AddLocalRange, and the rest keep their address as both address and display text.
	/// </summary>
	internal int AddRangeOrReuse(int row, int column, int rowCount, int columnCount, string address)
	{
		TextHelper.CheckRange(row, column, row + rowCount - 1, column + columnCount - 1);
		string text = address.ToLower();
		if (!text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)) && !text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)) && !text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)) && !text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
		{
			return AddLocalRange(row, column, rowCount, columnCount, address);
		}
		CellBounds bounds = default(CellBounds);
		bounds.FirstRow = row;
		bounds.FirstColumn = column;
		bounds.LastRow = row + rowCount - 1;
		bounds.LastColumn = column + columnCount - 1;
		CellRange2 range = new CellRange2(this, bounds);
		range.SetAddress(address);
		range.SetTextToDisplay(address);
		InnerList.Add(range);
		return InnerList.Count - 1;
	}

	public int AddParsedRange(string cell, int rowCount, int columnCount, string address)
	{
		int row, column;
		DateConverter.ParseCellReference(cell, out row, out column);
		return AddRange(row, column, rowCount, columnCount, address);
	}

	/// <summary>
	/// Counts come from the inclusive corners: rows 1 and 4 give rowCount 4. Null or empty
	/// sub-address and screen tip are left unset.
	/// </summary>
	public int AddRangeBetween(string firstCell, string lastCell, string address, string subAddress, string screenTip)
	{
		int firstRow, firstColumn;
		DateConverter.ParseCellReference(firstCell, out firstRow, out firstColumn);
		int lastRow, lastColumn;
		DateConverter.ParseCellReference(lastCell, out lastRow, out lastColumn);
		int index = AddRange(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, address);
		CellRange2 range = RangeAt(index);
		if (subAddress != null && subAddress != "")
		{
			range.SetSubAddress(subAddress);
		}
		if (screenTip != null && screenTip != "")
		{
			range.SetScreenTip(screenTip);
		}
		return index;
	}

	/// <summary>
	/// Appends as given, without CheckRange or any address handling.
	/// </summary>
	internal int AddItem(CellRange2 range)
	{
		InnerList.Add(range);
		return InnerList.Count - 1;
	}

	public CellRange2 RangeAt(int index)
	{
		return (CellRange2)InnerList[index];
	}

	/// <summary>
	/// Drops the entry only; the cells it covered keep their cell info, unlike DeleteRangeAt.
	/// </summary>
	internal void RemoveRangeAt(int index)
	{
		InnerList.RemoveAt(index);
	}

	public void DeleteRangeAt(int index)
	{
		CellRange2 range = (CellRange2)InnerList[index];
		InnerList.RemoveAt(index);
		Workbook4 workbook = OwnerSheet();
		if (workbook != null)
		{
			CellBounds bounds = range.GetBounds();
			CellBlock2 block = workbook.GetCellData().GetCellBlock();
			for (int i = bounds.FirstRow; i <= bounds.LastRow; i++)
			{
				// Rows for which no record comes back have no cells to clear.
				RowRecord record = block.FindOrInsertRecord(i, true, false);
				if (record == null)
				{
					continue;
				}
				for (int j = bounds.FirstColumn; j <= bounds.LastColumn; j++)
				{
					EvaluationContext cell = record.GetCell(j);
					if (cell != null)
					{
						cell.SetCellInfo(null);
					}
				}
			}
		}
	}

	public void ResetRanges()
	{
		for (int index = 0; index < Count; index++)
		{
			CellRange2 range = (CellRange2)InnerList[index];
			// With no Workbook4 owner this returns before InnerList.Clear, so the list is left
			// unchanged.
			Workbook4 workbook = OwnerSheet();
			if (workbook == null)
			{
				return;
			}
			CellBounds bounds = range.GetBounds();
			CellBlock2 block = workbook.GetCellData().GetCellBlock();
			for (int i = bounds.FirstRow; i <= bounds.LastRow; i++)
			{
				RowRecord record = block.FindOrInsertRecord(i, true, false);
				if (record == null)
				{
					continue;
				}
				for (int j = bounds.FirstColumn; j <= bounds.LastColumn; j++)
				{
					EvaluationContext cell = record.GetCell(j);
					if (cell != null)
					{
						cell.SetCellInfo(null);
					}
				}
			}
		}
		InnerList.Clear();
	}

	/// <summary>
	/// Appends copies after any existing entries rather than replacing them.
	/// </summary>
	internal void CopyFrom(CellRangeCollection source)
	{
		for (int i = 0; i < source.InnerList.Count; i++)
		{
			CellRange2 original = (CellRange2)source.InnerList[i];
			CellRange2 item = new CellRange2();
			item.CopyFrom(original);
			InnerList.Add(item);
		}
	}

	internal void ShiftRows(int position, int count)
	{
		for (int num = 0; num < InnerList.Count; num++)
		{
			CellRange2 range = RangeAt(num);
			CellBounds bounds = range.GetBounds();
			bool removed = false;
			bounds = RangeHelper.MoveRangeStart(bounds, position, count, ref removed);
			if (removed)
			{
				// The post-decrement revisits index num, which the following entry now occupies
				// after removal, so no entry is skipped.
				DeleteRangeAt(num--);
			}
			else
			{
				range.SetBounds(bounds);
			}
		}
	}

	internal void ShiftColumns(int position, int count)
	{
		for (int num = 0; num < InnerList.Count; num++)
		{
			CellRange2 range = RangeAt(num);
			CellBounds bounds = range.GetBounds();
			bool removed = false;
			bounds = RangeHelper.MoveRangeEnd(bounds, position, count, ref removed);
			if (removed)
			{
				DeleteRangeAt(num--);
			}
			else
			{
				range.SetBounds(bounds);
			}
		}
	}

	/// <summary>
	/// Columns2 adjusts row bounds and Rows2 adjusts column bounds; any other mode changes nothing.
	/// </summary>
	internal void ShiftRangeByMode(CellBounds area, int count, CellMode mode)
	{
		if (mode == CellMode.Columns2)
		{
			ShiftRowBounds(area, count);
		}
		else if (mode == CellMode.Rows2)
		{
			ShiftColumnBounds(area, count);
		}
	}

	private void ShiftRowBounds(CellBounds area, int count)
	{
		for (int num = 0; num < InnerList.Count; num++)
		{
			CellRange2 range = RangeAt(num);
			CellBounds bounds = range.GetBounds();
			// Only ranges whose columns lie wholly inside the area's columns are adjusted.
			if (area.FirstColumn <= bounds.FirstColumn && area.LastColumn >= bounds.LastColumn)
			{
				// For range rows 5 to 8 and count 2: an area starting at row 3 moves it to rows 7
				// to 10, while an area starting at row 6, inside the range, only extends it to
				// rows 5 to 10.
				if (area.FirstRow <= bounds.FirstRow)
				{
					bounds.FirstRow += count;
					bounds.LastRow += count;
				}
				else if (area.FirstRow <= bounds.LastRow)
				{
					bounds.LastRow += count;
				}
				range.SetBounds(bounds);
			}
		}
	}

	private void ShiftColumnBounds(CellBounds area, int count)
	{
		for (int num = 0; num < InnerList.Count; num++)
		{
			CellRange2 range = RangeAt(num);
			CellBounds bounds = range.GetBounds();
			if (area.FirstRow <= bounds.FirstRow && area.LastRow >= bounds.LastRow)
			{
				if (area.FirstColumn <= bounds.FirstColumn)
				{
					bounds.FirstColumn += count;
					bounds.LastColumn += count;
				}
				else if (area.FirstColumn <= bounds.LastColumn)
				{
					bounds.LastColumn += count;
				}
				range.SetBounds(bounds);
			}
		}
	}

	internal void CopyRangeMapped(CellRangeCollection source, CellBounds sourceArea, CellBounds targetArea)
	{
		// Count is read once, so entries appended by this loop are not revisited, which matters
		// when source is this collection.
		int count = source.Count;
		for (int i = 0; i < count; i++)
		{
			CellRange2 range = source.RangeAt(i);
			object intersection = RangeHelper.IntersectBounds(range.GetBounds(), sourceArea);
			if (intersection == null)
			{
				continue;
			}
			CellBounds bounds = (CellBounds)intersection;
			// The intersection keeps its position relative to the area corner: sourceArea at row
			// 10 col 2, intersection at row 12 col 3 and target at row 20 col 5 give a new range
			// at row 22 col 6.
			int rowOffset = bounds.FirstRow - sourceArea.FirstRow;
			int columnOffset = bounds.FirstColumn - sourceArea.FirstColumn;
			int row = targetArea.FirstRow + rowOffset;
			int column = targetArea.FirstColumn + columnOffset;
			// Going through AddRange reapplies the prefix handling to the copied address. Only
			// sub-address and screen tip are copied on top of it.
			int item = AddRange(row, column, bounds.LastRow - bounds.FirstRow + 1, bounds.LastColumn - bounds.FirstColumn + 1, range.GetAddress());
			if (range.GetSubAddress() != null)
			{
				RangeAt(item).SetSubAddress(range.GetSubAddress());
			}
			if (range.GetScreenTip() != null)
			{
				RangeAt(item).SetScreenTip(range.GetScreenTip());
			}
		}
	}

	internal void CopyRangeWithOffset(CellRangeCollection source, int sourceColumn, int targetColumn, int columnCount)
	{
		int lastColumn = sourceColumn + columnCount - 1;
		int count = source.Count;
		for (int i = 0; i < count; i++)
		{
			CellRange2 range = source.RangeAt(i);
			CellBounds bounds = range.GetBounds();
			// Clips the range's columns to the source span. With sourceColumn 3 and columnCount 4
			// (columns 3 to 6), a range over columns 5 to 9 clips to 5 to 6, offset 2, and with
			// targetColumn 10 lands on columns 12 to 13 with the same rows.
			int start = (sourceColumn > bounds.FirstColumn) ? sourceColumn : bounds.FirstColumn;
			int end = (lastColumn < bounds.LastColumn) ? lastColumn : bounds.LastColumn;
			if (start > end)
			{
				continue;
			}
			int offset = start - sourceColumn;
			CellBounds target = default(CellBounds);
			target.FirstRow = bounds.FirstRow;
			target.LastRow = bounds.LastRow;
			target.FirstColumn = targetColumn + offset;
			target.LastColumn = target.FirstColumn + end - start;
			CellRange2 copy = new CellRange2(this, target);
			copy.CopyPropertiesFrom(range);
			AddItem(copy);
		}
	}

	internal void LoadFromBytes(byte[] data)
	{
		// Rows are 16-bit values at bytes 0 and 2, while columns are taken as single bytes at 4
		// and 6. Only the columns are reordered when reversed.
		int firstRow = BitConverter.ToUInt16(data, 0);
		int lastRow = BitConverter.ToUInt16(data, 2);
		int firstColumn = data[4];
		int lastColumn = data[6];
		if (lastColumn < firstColumn)
		{
			int swap = lastColumn;
			lastColumn = firstColumn;
			firstColumn = swap;
		}
		string displayText = null;
		// Four flag bytes sit at fixed offset 28, and variable fields follow from byte 32.
		int offset = 28;
		byte[] flags = new byte[4];
		Array.Copy(data, offset, flags, 0, 4);
		offset += 4;
		if ((flags[0] & 0x10) != 0)
		{
			int length = BitConverter.ToInt32(data, offset);
			offset += 4;
			// The length counts UTF-16 characters including a terminator: length 5 decodes 8 bytes
			// and then advances 10 to skip the terminator.
			int byteCount = length + length - 2;
			displayText = System.Text.Encoding.Unicode.GetString(data, offset, byteCount);
			offset += byteCount + 2;
		}
		if ((flags[0] & 0x80) != 0)
		{
			int length = BitConverter.ToInt32(data, offset);
			// This field is skipped entirely: a 4-byte length and 2 bytes per character.
			offset += 4 + length + length;
		}
		string address = "";
		if ((flags[0] & 1) != 0)
		{
			bool isUnicode = (flags[1] & 1) != 0;
			bool parsed = false;
			if (!isUnicode)
			{
				// Without flags[1] bit 1, two bytes of value 3 select ReadMonikerPath; otherwise a
				// 16-byte block is skipped before the length-prefixed string.
				if (data[offset] == 3 && data[offset + 1] == 3)
				{
					address = ReadMonikerPath(data, ref offset);
					parsed = true;
				}
				else
				{
					offset += 16;
				}
			}
			if (!parsed)
			{
				int length = BitConverter.ToInt32(data, offset);
				offset += 4;
				// In the non-Unicode case the length is taken as a byte count, length - 2 bytes;
				// with the Unicode flag it becomes 2 * length - 2. Both are decoded as UTF-16 and
				// cut at the first '\0'.
				int byteCount = length - 2;
				if (isUnicode)
				{
					byteCount += length;
				}
				address = System.Text.Encoding.Unicode.GetString(data, offset, byteCount);
				int end = address.IndexOf('\0');
				if (end != -1)
				{
					address = address.Substring(0, end);
				}
				offset += byteCount + 2;
			}
			if ((flags[0] & 8) != 0)
			{
				int length = BitConverter.ToInt32(data, offset);
				// The location string is appended only if its 4-byte length and characters fit
				// inside data. Its (length - 1) * 2 bytes drop the terminator.
				if (4 + length * 2 + offset <= data.Length)
				{
					offset += 4;
					string location = System.Text.Encoding.Unicode.GetString(data, offset, (length - 1) * 2);
					address = address + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蝭", 8) + location;
				}
			}
		}
		else if (offset < data.Length)
		{
			int length = BitConverter.ToInt32(data, offset);
			offset += 4;
			int byteCount = length + length - 2;
			address = System.Text.Encoding.Unicode.GetString(data, offset, byteCount);
		}
		// A non-empty display text from the record then overrides the address-as-display-text set
		// inside AddRangeOrReuse.
		int index = AddRangeOrReuse(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, address);
		if (displayText != null && displayText != "")
		{
			RangeAt(index).SetTextToDisplay(displayText);
		}
	}

	/// <summary>
	/// Starts at the 16-byte block the caller matched. It reads a 16-bit up-level count, then a
	/// byte length whose string, minus its last byte, is decoded with Encoding.Default, whose code
	/// page depends on the runtime.
	/// </summary>
	private string ReadMonikerPath(byte[] data, ref int offset)
	{
		offset += 16;
		int upLevels = BitConverter.ToInt16(data, offset);
		offset += 2;
		int length = BitConverter.ToInt32(data, offset);
		offset += 4;
		string path = System.Text.Encoding.Default.GetString(data, offset, length - 1);
		if (upLevels > 0)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			for (int i = 0; i < upLevels; i++)
			{
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蝭", 13));
			}
			path = stringBuilder.ToString() + path;
		}
		// Offset still points at the string start, so this skips the string and 24 further bytes.
		offset += length + 24;
		int extraSize = BitConverter.ToInt32(data, offset);
		if (extraSize != 0)
		{
			length = BitConverter.ToInt32(data, offset + 4);
			// A non-zero extra size means a UTF-16 path of the given byte length, starting 10
			// bytes in, replaces the whole result, including any up-level prefix.
			path = System.Text.Encoding.Unicode.GetString(data, offset + 10, length);
		}
		// Leaves the caller's offset just past the extra block, where LoadFromBytes continues.
		offset += 4 + extraSize;
		return path;
	}
}
