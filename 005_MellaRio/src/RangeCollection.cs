/*
 * Keeps an ordered list of CellAddress2 items, each tying a rectangular cell area to an address
 * string, for an owner object that may be a Worksheet2. Items enter through the AddRange family,
 * through copy and clip methods that map areas from another collection, or through ParseRecords,
 * which reads one binary record and hands its area and text to AddOrFindRange. ShiftRows,
 * ShiftColumns and UpdateRegion move stored areas when rows or columns change. RemoveRangeAt and
 * ResetRanges also call Attach(null) on existing cells inside removed areas when the owner is a
 * Worksheet2. Indexes returned by the add methods are list positions and move when earlier items
 * are removed.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

#pragma warning disable 1591 // no xmlcomments required for 'missing' comments in public methods

internal partial class RangeCollection : CollectionBase
{
	/// <summary>
	/// Held as a plain object and read only through GetWorksheet; worksheet-side cleanup is skipped
	/// when it is not a Worksheet2.
	/// </summary>
	private Object owner;

	internal RangeCollection(Object owner) { this.owner = owner; }

	internal Worksheet2 GetWorksheet() { return owner as Worksheet2; }

	/// <summary>
	/// Stores an area given by origin and size; the last row is row + rowCount - 1, so row 3 with
	/// rowCount 2 covers rows 3 and 4. Returns the new item's index.
	/// </summary>
	public Int32 AddRange(Int32 row, Int32 column, Int32 rowCount, Int32 columnCount, String address)
	{
		NameValidator.bbka(row, column, row + rowCount - 1, column + columnCount - 1);

		String lower = address.ToLower();
		// CellBounds holds the first row in Left, first column in aees, last row in aeer and last
		// column in Bottom; every method below reads it that way.
		CellBounds bounds = new CellBounds();
		bounds.Left = row;
		bounds.aees = column;
		bounds.aeer = row + rowCount - 1;
		bounds.Bottom = column + columnCount - 1;
		CellAddress2 item = new CellAddress2(this, bounds);
		item.axbx(address);

		// When the lowered address matches none of the prefixes, axbv(true) is set, and axbu(true)
		// is added when the second character is a colon.
		if (!lower.StartsWith(RecordTableEnumerator.b(spr3674.b(1162), 11))
			&& !lower.StartsWith(RecordTableEnumerator.b(spr3674.b(1162), 11))
			&& !lower.StartsWith(RecordTableEnumerator.b(spr3674.b(1162), 11))
			&& !lower.StartsWith(RecordTableEnumerator.b(spr3674.b(1162), 11)))
		{
			item.axbv(true);
			if (address.Length > 2 && address[1] == ':')
				item.axbu(true);
		}

		// A matching prefix gets another fixed string put in front before the address is stored
		// with axbt; other addresses are stored unchanged.
		if (lower.StartsWith(RecordTableEnumerator.b(spr3674.b(1162), 11)))
			item.axbt(RecordTableEnumerator.b(spr3674.b(1161), 11) + address);
		else
			item.axbt(address);

		InnerList.Add(item);
		return Count - 1;
	}

	/// <summary>
	/// Reached only from AddOrFindRange for addresses without its prefix, and always sets
	/// axbv(true).
	/// </summary>
	private Int32 AddExternalRange(Int32 row, Int32 column, Int32 rowCount, Int32 columnCount, String address)
	{
		NameValidator.bbka(row, column, row + rowCount - 1, column + columnCount - 1);

		CellBounds bounds = new CellBounds();
		bounds.Left = row;
		bounds.aees = column;
		bounds.aeer = row + rowCount - 1;
		bounds.Bottom = column + columnCount - 1;
		CellAddress2 item = new CellAddress2(this, bounds);
		item.axbt(address);
		item.axbu(address);
		item.axbv(true);

		if (address.Length > 2 && address[1] == ':')
			item.axbu(true);

		InnerList.Add(item);
		return InnerList.Count - 1;
	}

	/// <summary>
	/// Addresses starting with the checked prefix are stored as given, without the flags AddRange
	/// sets; all others go to AddExternalRange.
	/// </summary>
	internal Int32 AddOrFindRange(Int32 row, Int32 column, Int32 rowCount, Int32 columnCount, String address)
	{
		NameValidator.bbka(row, column, row + rowCount - 1, column + columnCount - 1);

		String lower = address.ToLower();
		if (!lower.StartsWith(RecordTableEnumerator.b(spr3674.b(1161), 1))
			&& !lower.StartsWith(RecordTableEnumerator.b(spr3674.b(1161), 1))
			&& !lower.StartsWith(RecordTableEnumerator.b(spr3674.b(1161), 1))
			&& !lower.StartsWith(RecordTableEnumerator.b(spr3674.b(1161), 1)))
			return AddExternalRange(row, column, rowCount, columnCount, address);

		CellBounds bounds = new CellBounds();
		bounds.Left = row;
		bounds.aees = column;
		bounds.aeer = row + rowCount - 1;
		bounds.Bottom = column + columnCount - 1;
		CellAddress2 item = new CellAddress2(this, bounds);
		item.axbt(address);
		item.axbu(address);
		InnerList.Add(item);
		return InnerList.Count - 1;
	}

	/// <summary>
	/// Converts a cell reference to row and column through DateConverter.avgo, then adds an area of
	/// the given size there.
	/// </summary>
	public Int32 AddRangeByAddress(String cell, Int32 rowCount, Int32 columnCount, String address)
	{
		Int32 row = 0;
		Int32 column = 0;
		DateConverter.avgo(cell, out row, out column);
		return AddRange(row, column, rowCount, columnCount, address);
	}

	/// <summary>
	/// Size comes from both corners: a first cell in row 2 and a last cell in row 5 give rowCount
	/// 4. Null or empty name and text leave the item's defaults.
	/// </summary>
	public Int32 AddRangeBetween(String firstCell, String lastCell, String address, String name, String text)
	{
		Int32 firstRow = 0, firstColumn = 0, lastRow = 0, lastColumn = 0;
		DateConverter.avgo(firstCell, out firstRow, out firstColumn);
		DateConverter.avgo(lastCell, out lastRow, out lastColumn);
		Int32 index = AddRange(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, address);
		CellAddress2 item = this[index];

		if (name != null && name != "")
			item.axby(name);
		if (text != null && text != "")
			item.axbv(text);

		return index;
	}

	/// <summary>
	/// Appends without validation or bounds building; ClipRangesInto uses it for items it has
	/// already built.
	/// </summary>
	internal Int32 AddItem(CellAddress2 item)
	{
		InnerList.Add(item);
		return InnerList.Count - 1;
	}

	public CellAddress2 this[Int32 index]
	{
		get { return (CellAddress2)InnerList[index]; }
	}

	internal void RemoveItemAt(Int32 index)
	{
		InnerList.RemoveAt(index);
	}

	/// <summary>
	/// The item leaves the list before cleanup, so removal stands even when the owner is not a
	/// worksheet. Rows for which wdc returns null are skipped.
	/// </summary>
	public void RemoveRangeAt(Int32 index)
	{
		CellAddress2 item = (CellAddress2)InnerList[index];
		InnerList.RemoveAt(index);
		Worksheet2 worksheet = GetWorksheet();
		if (worksheet == null)
			return;

		CellBounds bounds = item.axbv();
		RecordList3 cells = worksheet.loi().agqj();
		for (Int32 row = bounds.Left; row <= bounds.aeer; row++)
		{
			CellRow cellRow = cells.wdc(row, true, false);
			if (cellRow == null)
				continue;

			for (Int32 column = bounds.aees; column <= bounds.Bottom; column++)
			{
				Cell4 cell = cellRow.akdo(column);
				if (cell != null)
					cell.Attach(null);
			}
		}
	}

	/// <summary>
	/// Detaches cells for each item as RemoveRangeAt does, then clears the list. If the owner is
	/// not a Worksheet2 the method returns before Clear, so the items remain.
	/// </summary>
	public void ResetRanges()
	{
		for (Int32 index = 0; index < Count; index++)
		{
			CellAddress2 item = (CellAddress2)InnerList[index];
			Worksheet2 worksheet = GetWorksheet();
			if (worksheet == null)
				return;

			CellBounds bounds = item.axbv();
			RecordList3 cells = worksheet.loi().agqj();
			for (Int32 row = bounds.Left; row <= bounds.aeer; row++)
			{
				CellRow cellRow = cells.wdc(row, true, false);
				if (cellRow == null)
					continue;

				for (Int32 column = bounds.aees; column <= bounds.Bottom; column++)
				{
					Cell4 cell = cellRow.akdo(column);
					if (cell != null)
						cell.Attach(null);
				}
			}
		}

		InnerList.Clear();
	}

	/// <summary>
	/// Each source item is copied into a new CellAddress2 through axbv(item), so the two
	/// collections do not share item instances.
	/// </summary>
	internal void CopyRangesFrom(RangeCollection source)
	{
		for (Int32 index = 0; index < source.InnerList.Count; index++)
		{
			CellAddress2 item = (CellAddress2)source.InnerList[index];
			CellAddress2 copy = new CellAddress2();
			copy.axbv(item);

			InnerList.Add(copy);
		}
	}

	/// <summary>
	/// ExpandRangeRows returns moved bounds or sets removed. A removed item is deleted and index
	/// steps back so the item sliding into its slot is still visited: removing index 2 of 5 makes
	/// the loop check index 2 again.
	/// </summary>
	internal void ShiftRows(Int32 start, Int32 count)
	{
		for (Int32 index = 0; index < InnerList.Count; index++)
		{
			CellAddress2 item = this[index];
			CellBounds bounds = item.axbv();
			Boolean removed = false;
			bounds = CellRangeZalnenor.ExpandRangeRows(bounds, start, count, ref removed);
			if (removed)
				RemoveRangeAt(index--);
			else
				item.axbu(bounds);
		}
	}

	/// <summary>
	/// Same as ShiftRows, for columns through ExpandRangeColumns.
	/// </summary>
	internal void ShiftColumns(Int32 start, Int32 count)
	{
		for (Int32 index = 0; index < InnerList.Count; index++)
		{
			CellAddress2 item = this[index];
			CellBounds bounds = item.axbv();
			Boolean removed = false;
			bounds = CellRangeZalnenor.ExpandRangeColumns(bounds, start, count, ref removed);
			if (removed)
				RemoveRangeAt(index--);
			else
				item.axbu(bounds);
		}
	}

	/// <summary>
	/// Any direction other than Right or Down leaves every item unchanged.
	/// </summary>
	internal void UpdateRegion(CellBounds region, Int32 offset, ItemKind direction)
	{
		switch (direction)
		{
			case ItemKind.Right:
				ShiftRangesRight(region, offset);
				break;
			case ItemKind.Down:
				ShiftRangesDown(region, offset);
				break;
		}
	}

	/// <summary>
	/// Only items whose columns lie inside the region's column span are touched. An item starting
	/// at or after the region's first row moves whole; one that starts before but reaches it grows
	/// at its end. With region row 5 and offset 2, rows 6 to 8 become 8 to 10, and rows 3 to 7
	/// become 3 to 9.
	/// </summary>
	private void ShiftRangesRight(CellBounds region, Int32 offset)
	{
		for (Int32 index = 0; index < InnerList.Count; index++)
		{
			CellAddress2 item = this[index];
			CellBounds bounds = item.axbv();

			if (region.aees > bounds.aees) continue;
			if (region.Bottom < bounds.Bottom) continue;

			if (region.Left <= bounds.Left)
			{
				bounds.Left += offset;
				bounds.aeer += offset;
			}
			else if (region.Left <= bounds.aeer)
				bounds.aeer += offset;

			item.axbu(bounds);
		}
	}

	/// <summary>
	/// Mirrors ShiftRangesRight with rows and columns swapped, except that items ending before the
	/// region's first column are skipped instead of being written back unchanged.
	/// </summary>
	private void ShiftRangesDown(CellBounds region, Int32 offset)
	{
		for (Int32 index = 0; index < InnerList.Count; index++)
		{
			CellAddress2 item = this[index];
			CellBounds bounds = item.axbv();

			if (region.Left > bounds.Left) continue;
			if (region.aeer < bounds.aeer) continue;

			if (region.aees <= bounds.aees)
			{
				bounds.aees += offset;
				bounds.Bottom += offset;
			}
			else if (region.aees <= bounds.Bottom)
				bounds.Bottom += offset;
			else
				continue;

			item.axbu(bounds);
		}
	}

	/// <summary>
	/// Copies the part of each source item overlapping sourceRegion, keeping its offset from the
	/// region's corner: an overlap starting two rows and one column inside sourceRegion lands two
	/// rows and one column inside destination. AddRange reapplies its prefix handling to the
	/// address from axbw.
	/// </summary>
	internal void CopyRangesRelative(RangeCollection source, CellBounds sourceRegion, CellBounds destination)
	{
		Int32 count = source.Count;
		for (Int32 index = 0; index < count; index++)
		{
			CellAddress2 item = source[index];
			Object intersection = CellRangeZalnenor.IntersectRangesOrNull(item.axbv(), sourceRegion);
			if (intersection == null)
				continue;

			CellBounds part = (CellBounds)intersection;
			Int32 rowOffset = part.Left - sourceRegion.Left;
			Int32 columnOffset = part.aees - sourceRegion.aees;
			Int32 row = destination.Left + rowOffset;
			Int32 column = destination.aees + columnOffset;
			Int32 added = AddRange(row, column, part.aeer - part.Left + 1, part.Bottom - part.aees + 1, item.axbw());

			// Only non-null values are carried over, through axby and axbv.
			if (item.axbx() != null)
				this[added].axby(item.axbx());
			if (item.axby() != null)
				this[added].axbv(item.axby());
		}
	}

	/// <summary>
	/// Copies the column slice first to first+count-1 of each source item so it starts at column
	/// destination, keeping rows. With first 4, count 3 and an item over columns 2 to 5, the
	/// overlap 4 to 5 becomes destination to destination+1.
	/// </summary>
	internal void ClipRangesInto(RangeCollection source, Int32 first, Int32 destination, Int32 count)
	{
		Int32 last = first + count - 1;
		Int32 total = source.Count;
		for (Int32 index = 0; index < total; index++)
		{
			CellAddress2 item = source[index];
			CellBounds bounds = item.axbv();

			Int32 start = first > bounds.aees ? first : bounds.aees;
			Int32 end = last < bounds.Bottom ? last : bounds.Bottom;
			if (start > end)
				continue;

			CellBounds clipped = new CellBounds();
			clipped.Left = bounds.Left;
			clipped.aeer = bounds.aeer;
			clipped.aees = destination + (start - first);
			clipped.Bottom = clipped.aees + end - start;

			CellAddress2 copy = new CellAddress2(this, clipped);
			copy.axbu(item);
			AddItem(copy);
		}
	}

	/// <summary>
	/// Reads first and last row as 16-bit values at bytes 0 and 2, first and last column as single
	/// bytes at 4 and 6, and flag bytes at 28. Reversed columns are swapped; rows are not.
	/// </summary>
	internal void ParseRecords(byte[] data)
	{
		Int32 firstRow = System.BitConverter.ToUInt16(data, 0);
		Int32 lastRow = System.BitConverter.ToUInt16(data, 2);
		Int32 firstColumn = data[4];
		Int32 lastColumn = data[6];
		if (lastColumn < firstColumn)
		{
			Int32 swap = lastColumn;
			lastColumn = firstColumn;
			firstColumn = swap;
		}

		String name = null;
		Int32 offset = 28;
		Byte[] flags = new Byte[4];
		Array.Copy(data, offset, flags, 0, 4);
		offset += 4;

		// Flag 16: a 32-bit character count including a terminator, then UTF-16 text; a count of 5
		// reads 8 bytes and advances offset by 10 to pass the terminator.
		if ((flags[0] & 16) != 0)
		{
			Int32 nameLength = System.BitConverter.ToInt32(data, offset);
			offset += 4;
			Int32 nameBytes = CheckRecordRange(data, offset, 2L * nameLength - 2);
			name = System.Text.Encoding.Unicode.GetString(data, offset, nameBytes);
			offset += nameBytes + 2;
		}

		// Flag 128: skips 2*count bytes after the 4-byte count, clamped to the buffer end; a
		// negative count throws.
		if ((flags[0] & 128) != 0)
		{
			Int32 skipped = System.BitConverter.ToInt32(data, offset);
			if (skipped < 0)
				throw new ArgumentOutOfRangeException("data");
			offset = (Int32)Math.Min(offset + 4L + 2L * skipped, data.Length);
		}

		String text = "";
		// Flag 1: when flags[1] bit 1 is clear and the next two bytes are both 3, ReadRecordString
		// parses the text; otherwise 16 bytes are skipped first. The counted string is decoded as
		// UTF-16 either way, taking length - 2 bytes when that bit is clear and 2*length - 2 when
		// set, and cut at the first null character.
		if ((flags[0] & 1) != 0)
		{
			Boolean unicode = (flags[1] & 1) != 0;
			Boolean parsed = false;
			if (!unicode)
			{
				if (data[offset] == 3 && data[offset + 1] == 3)
				{
					text = ReadRecordString(data, ref offset);
					parsed = true;
				}
				else
				{
					offset += 16;
				}
			}

			if (!parsed)
			{
				Int32 length = System.BitConverter.ToInt32(data, offset);
				offset += 4;
				Int64 requested = length - 2L;
				if (unicode)
					requested += length;
				Int32 byteCount = CheckRecordRange(data, offset, requested);
				text = System.Text.Encoding.Unicode.GetString(data, offset, byteCount);
				Int32 end = text.IndexOf('\0');
				if (end != -1)
					text = text.Substring(0, end);
				offset += byteCount + 2;
			}

			// Flag 8 appends a counted UTF-16 suffix after a fixed separator, only when its count
			// is positive and it fits in the buffer.
			if ((flags[0] & 8) != 0)
			{
				Int32 suffixLength = System.BitConverter.ToInt32(data, offset);
				if (suffixLength > 0 && offset + 4L + 2L * suffixLength <= data.Length)
				{
					offset += 4;
					String suffix = System.Text.Encoding.Unicode.GetString(data, offset, (suffixLength - 1) * 2);
					text = text + RecordTableEnumerator.b("", 13) + suffix;
				}
			}
		}
		else if (offset < data.Length)
		{
			// Without flag 1, text is a counted UTF-16 string if bytes remain, else it stays
			// empty.
			Int32 length = System.BitConverter.ToInt32(data, offset);
			offset += 4;
			Int32 byteCount = CheckRecordRange(data, offset, 2L * length - 2);
			text = System.Text.Encoding.Unicode.GetString(data, offset, byteCount);
		}

		// The parsed text becomes the address; a non-empty name from flag 16 is then set with
		// axbu.
		Int32 index = AddOrFindRange(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, text);
		if (name != null && name != "")
			this[index].axbu(name);
	}

	/// <summary>
	/// Parses a string out of a buffer, starting at a given position.
	/// </summary>
	/// <param name="buffer">The buffer holding the record.</param>
	/// <param name="position">Position to start parsing; returns the position after the string.</param>
	/// <returns>Parsed string.</returns>
	private String ReadRecordString(Byte[] buffer, ref Int32 position)
	{
		// Skips 16 bytes, then reads a 16-bit repeat count and a 32-bit length; the text takes
		// length - 1 bytes in the system default encoding.
		position += 16;

		Int32 depth = System.BitConverter.ToInt16(buffer, position);
		position += 2;
		Int32 length = System.BitConverter.ToInt32(buffer, position);
		position += 4;
		String text = System.Text.Encoding.Default.GetString(buffer, position, CheckRecordRange(buffer, position, length - 1L));

		// A fixed string is put in front once per unit of depth; depth 2 adds it twice.
		if (depth > 0)
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			for (Int32 index = 0; index < depth; index++)
				builder.Append(RecordTableEnumerator.b(spr3674.b(1148), 4));
			text = builder.ToString() + text;
		}

		// Moves past the text and 24 more bytes to a 32-bit size. A non-zero size means a UTF-16
		// form follows: its byte length is read at position+4 and its text, read from position+10,
		// replaces the earlier text.
		position += (length + 24);
		Int32 extra = System.BitConverter.ToInt32(buffer, position);
		if (extra != 0)
		{
			length = System.BitConverter.ToInt32(buffer, position + 4);
			text = System.Text.Encoding.Unicode.GetString(buffer, position + 10, CheckRecordRange(buffer, position + 10, length));
		}

		// position ends after the size field plus that many bytes, clamped to the buffer end.
		if (extra < 0)
			throw new ArgumentOutOfRangeException("buffer");
		position = (Int32)Math.Min(position + 4L + extra, buffer.Length);
		return text;
	}

	/// <summary>
	/// Throws for a negative position or count, or one running past the buffer end, and returns
	/// count as Int32; taking Int64 lets callers pass 2L * length unchecked.
	/// </summary>
	private static Int32 CheckRecordRange(Byte[] buffer, Int32 position, Int64 count)
	{
		if (position < 0 || count < 0 || count > buffer.Length - position)
			throw new ArgumentOutOfRangeException("count");
		return (Int32)count;
	}
}
