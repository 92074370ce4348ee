/*
 * Keeps an ordered list of cell-range entries for an owner object, each entry pairing inclusive
 * row and column bounds with an address string. Entries are added directly, copied or clipped from
 * another collection, or parsed from a binary record by LoadFromBytes, which finishes through
 * AddRangeNormalized. Row and column edits move, grow or drop entries in place. When the owner is
 * an ArrayCursor, removing an entry also visits every cell the entry covered and passes null to
 * each one. An index returned by an Add method stops pointing at the same entry once an earlier
 * entry is removed.
 */
using System;
using System.Collections;
using System.Text;

internal partial class CellRangeCollection : CollectionBase
{
	/// <summary>
	/// Back-reference passed to every CellRange3 built here through the collection; it is used as a
	/// sheet only when it is an ArrayCursor.
	/// </summary>
	private object owner;

	// Methods
	internal CellRangeCollection(object owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// Returns null for any owner that is not an ArrayCursor, and the removal methods then skip
	/// clearing cells.
	/// </summary>
	internal ArrayCursor Sheet
	{
		get
		{
			if (!(this.owner is ArrayCursor))
			{
				return null;
			}
			return (ArrayCursor) this.owner;
		}
	}

	public CellRange3 this[int index]
	{
		get
		{
			return (CellRange3) this.InnerList[index];
		}
	}

	/// <summary>
	/// Bounds are inclusive: row 2, column 3, rowCount 4, columnCount 2 store rows 2..5 and columns
	/// 3..4. The address must not be null because ToLower is called on it. Returns the new entry's
	/// index.
	/// </summary>
	public int AddRange(int row, int column, int rowCount, int columnCount, string address)
	{
		TextHelper.ᜀ(row, column, ((row + rowCount) - 1), ((column + columnCount) - 1));
		string lowerAddress = address.ToLower();
		CellRange range = new CellRange();
		range.nwb = row;
		range.ᜂ = column;
		range.ᜁ = (row + rowCount) - 1;
		range.ᜃ = (column + columnCount) - 1;
		CellRange3 link = new CellRange3(this, range);
		link.ᜄ(address);
		// Sets both flags only when the lowered address starts with none of the four prefixes; the
		// extra flag is set when the second character is a colon, e.g. a length of at least three
		// with ':' at position 1.
		if (!lowerAddress.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			&& !lowerAddress.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			&& !lowerAddress.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			&& !lowerAddress.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
		{
			link.ᜁ(true);
			if ((address.Length > 2) && (address[1] == ':'))
			{
				link.ᜀ(true);
			}
		}
		// An address with this prefix is stored with another string put in front; any other
		// address is stored as given.
		if (lowerAddress.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
		{
			link.ᜃ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + address);
		}
		else
		{
			link.ᜃ(address);
		}
		this.InnerList.Add(link);
		return (this.Count - 1);
	}

	/// <summary>
	/// Used by AddRangeNormalized for addresses that start with none of its four prefixes; it
	/// always sets the first flag and stores the address through two setters.
	/// </summary>
	private int AddRangeWithAddress(int row, int column, int rowCount, int columnCount, string address)
	{
		TextHelper.ᜀ(row, column, ((row + rowCount) - 1), ((column + columnCount) - 1));
		CellRange range = new CellRange();
		range.nwb = row;
		range.ᜂ = column;
		range.ᜁ = (row + rowCount) - 1;
		range.ᜃ = (column + columnCount) - 1;
		CellRange3 link = new CellRange3(this, range);
		link.ᜃ(address);
		link.ᜁ(address);
		link.ᜁ(true);
		if ((address.Length > 2) && (address[1] == ':'))
		{
			link.ᜀ(true);
		}
		this.InnerList.Add(link);
		return (this.InnerList.Count - 1);
	}

	/// <summary>
	/// Addresses that start with one of the prefixes skip both flags and go straight into the list;
	/// all others go through AddRangeWithAddress.
	/// </summary>
	internal int AddRangeNormalized(int row, int column, int rowCount, int columnCount, string address)
	{
		TextHelper.ᜀ(row, column, ((row + rowCount) - 1), ((column + columnCount) - 1));
		string lowerAddress = address.ToLower();
		if (!lowerAddress.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
			&& !lowerAddress.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
			&& !lowerAddress.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
			&& !lowerAddress.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
		{
			return this.AddRangeWithAddress(row, column, rowCount, columnCount, address);
		}
		CellRange range = new CellRange();
		range.nwb = row;
		range.ᜂ = column;
		range.ᜁ = (row + rowCount) - 1;
		range.ᜃ = (column + columnCount) - 1;
		CellRange3 link = new CellRange3(this, range);
		link.ᜃ(address);
		link.ᜁ(address);
		this.InnerList.Add(link);
		return (this.InnerList.Count - 1);
	}

	public int AddRangeByAddress(string cellAddress, int rowCount, int columnCount, string address)
	{
		int row;
		int column;
		// The cell reference is turned into a row and a column, which become the top-left corner
		// of the new entry.
		DateConverter.ᜀ(cellAddress, out row, out column);
		return this.AddRange(row, column, rowCount, columnCount, address);
	}

	public int AddRangeByAddressPair(string firstCell, string lastCell, string address, string subAddress, string screenTip)
	{
		int firstRow;
		int firstColumn;
		DateConverter.ᜀ(firstCell, out firstRow, out firstColumn);
		int lastRow;
		int lastColumn;
		DateConverter.ᜀ(lastCell, out lastRow, out lastColumn);
		// Sizes come from the two corners, e.g. rows 2 and 5 give a row count of 4. The corners
		// are not reordered here.
		int index = this.AddRange(firstRow, firstColumn, (lastRow - firstRow) + 1, (lastColumn - firstColumn) + 1, address);
		CellRange3 link = this[index];
		// Null and empty strings are both skipped, so those parts of the entry keep the values set
		// at creation.
		if ((subAddress != null) && (subAddress != ""))
		{
			link.ᜀ(subAddress);
		}
		if ((screenTip != null) && (screenTip != ""))
		{
			link.ᜂ(screenTip);
		}
		return index;
	}

	internal int Add(CellRange3 link)
	{
		this.InnerList.Add(link);
		return (this.InnerList.Count - 1);
	}

	/// <summary>
	/// Removes only the list entry, without touching any cells.
	/// </summary>
	internal void RemoveCellRange(int index)
	{
		this.InnerList.RemoveAt(index);
	}

	/// <summary>
	/// The entry is taken out of the list before the cells are cleared, so the cell walk still runs
	/// when the owner is not a sheet only up to the early return.
	/// </summary>
	public void RemoveRange(int index)
	{
		CellRange3 link = (CellRange3) this.InnerList[index];
		this.InnerList.RemoveAt(index);
		ArrayCursor sheet = this.Sheet;
		if (sheet == null)
		{
			return;
		}
		CellRange range = link.ᜄ();
		RowCollection rows = sheet.gvp().ᜇ();
		for (int row = range.nwb; row <= range.ᜁ; row++)
		{
			// Rows for which this lookup returns null are skipped.
			sprᴞ cells = rows.ᜀ(row, true, false);
			if (cells == null)
			{
				continue;
			}
			for (int column = range.ᜂ; column <= range.ᜃ; column++)
			{
				EvaluationContext cell = cells.ᜄ(column);
				if (cell != null)
				{
					cell.ᜀ((BiffWriter) null);
				}
			}
		}
	}

	/// <summary>
	/// Clears the cells of every entry, then empties the list. With no owning sheet it returns at
	/// the first entry, and the list is left as it was.
	/// </summary>
	public void ResetRanges()
	{
		for (int index = 0; index < this.Count; index++)
		{
			CellRange3 link = (CellRange3) this.InnerList[index];
			ArrayCursor sheet = this.Sheet;
			if (sheet == null)
			{
				return;
			}
			CellRange range = link.ᜄ();
			RowCollection rows = sheet.gvp().ᜇ();
			for (int row = range.nwb; row <= range.ᜁ; row++)
			{
				sprᴞ cells = rows.ᜀ(row, true, false);
				if (cells == null)
				{
					continue;
				}
				for (int column = range.ᜂ; column <= range.ᜃ; column++)
				{
					EvaluationContext cell = cells.ᜄ(column);
					if (cell != null)
					{
						cell.ᜀ((BiffWriter) null);
					}
				}
			}
		}
		this.InnerList.Clear();
	}

	/// <summary>
	/// Appends copies of the source entries after any existing ones. Each copy is built with the
	/// parameterless constructor and filled from the original.
	/// </summary>
	internal void CopyFrom(CellRangeCollection source)
	{
		for (int index = 0; index < source.InnerList.Count; index++)
		{
			CellRange3 original = (CellRange3) source.InnerList[index];
			CellRange3 copy = new CellRange3();
			copy.ᜀ(original);
			this.InnerList.Add(copy);
		}
	}

	/// <summary>
	/// An entry flagged for removal by the shift helper is removed together with its cells.
	/// position-- makes the loop look again at the same slot, which now holds the entry that
	/// followed the removed one.
	/// </summary>
	internal void ShiftRows(int index, int count)
	{
		for (int position = 0; position < this.InnerList.Count; position++)
		{
			CellRange3 link = this[position];
			CellRange range = link.ᜄ();
			bool removed = false;
			range = sprỞ.ᜁ(range, index, count, ref removed);
			if (!removed)
			{
				link.ᜀ(range);
				continue;
			}
			this.RemoveRange(position--);
		}
	}

	internal void ShiftColumns(int index, int count)
	{
		for (int position = 0; position < this.InnerList.Count; position++)
		{
			CellRange3 link = this[position];
			CellRange range = link.ᜄ();
			bool removed = false;
			range = sprỞ.ᜀ(range, index, count, ref removed);
			if (!removed)
			{
				link.ᜀ(range);
				continue;
			}
			this.RemoveRange(position--);
		}
	}

	/// <summary>
	/// Left2 leads to ShiftDown and Up leads to ShiftRight; every other kind leaves the entries
	/// unchanged.
	/// </summary>
	internal void Shift(CellRange range, int count, EditKind kind)
	{
		EditKind editKind = kind;
		if (editKind == EditKind.Left2)
		{
			this.ShiftDown(range, count);
			return;
		}
		if (editKind != EditKind.Up)
		{
			return;
		}
		this.ShiftRight(range, count);
	}

	/// <summary>
	/// Only entries whose columns lie inside the edited range's columns move. With an insert at row
	/// 3 and count 2, an entry at rows 5..7 becomes 7..9, while an entry at rows 1..4 that spans
	/// row 3 grows to 1..6.
	/// </summary>
	private void ShiftDown(CellRange range, int count)
	{
		for (int index = 0; index < this.InnerList.Count; index++)
		{
			CellRange3 link = this[index];
			CellRange current = link.ᜄ();
			if ((range.ᜂ <= current.ᜂ) && (range.ᜃ >= current.ᜃ))
			{
				if (range.nwb > current.nwb)
				{
					if (range.nwb <= current.ᜁ)
					{
						current.ᜁ += count;
					}
				}
				else
				{
					current.nwb += count;
					current.ᜁ += count;
				}
				link.ᜀ(current);
			}
		}
	}

	/// <summary>
	/// Only entries whose rows lie inside the edited range's rows move. Entries starting at or
	/// after the edit column move right by count, and entries that span the edit column only grow
	/// at their right end.
	/// </summary>
	private void ShiftRight(CellRange range, int count)
	{
		for (int index = 0; index < this.InnerList.Count; index++)
		{
			CellRange3 link = this[index];
			CellRange current = link.ᜄ();
			if ((range.nwb <= current.nwb) && (current.ᜁ <= range.ᜁ))
			{
				if (range.ᜂ <= current.ᜂ)
				{
					current.ᜂ += count;
					current.ᜃ += count;
					link.ᜀ(current);
				}
				else if (range.ᜂ <= current.ᜃ)
				{
					current.ᜃ += count;
					link.ᜀ(current);
				}
			}
		}
	}

	/// <summary>
	/// Each source entry is clipped to sourceRange and placed at the same offset inside
	/// destinationRange. For example, a clip starting at row 4 with sourceRange at row 2 and
	/// destination at row 10 lands at row 12.
	/// </summary>
	internal void PasteRange(CellRangeCollection source, CellRange sourceRange, CellRange destinationRange)
	{
		int count = source.Count;
		for (int index = 0; index < count; index++)
		{
			CellRange3 link = source[index];
			object intersection = sprỞ.ᜀ(link.ᜄ(), sourceRange);
			if (intersection == null)
			{
				continue;
			}
			CellRange range = (CellRange) intersection;
			int rowOffset = range.nwb - sourceRange.nwb;
			int columnOffset = range.ᜂ - sourceRange.ᜂ;
			int row = destinationRange.nwb + rowOffset;
			int column = destinationRange.ᜂ + columnOffset;
			int added = this.AddRange(row, column, (range.ᜁ - range.nwb) + 1, (range.ᜃ - range.ᜂ) + 1, link.ᜃ());
			if (link.ᜅ() != null)
			{
				this[added].ᜀ(link.ᜅ());
			}
			if (link.ᜁ() != null)
			{
				this[added].ᜂ(link.ᜁ());
			}
		}
	}

	/// <summary>
	/// Clips each source entry to the columns firstColumn..firstColumn+columnCount-1 and keeps its
	/// rows. For example, first column 5 and count 3 give 5..7; an entry over 6..10 clips to 6..7
	/// and, with destination 20, becomes 21..22.
	/// </summary>
	internal void CopyRegion(CellRangeCollection source, int firstColumn, int destinationColumn, int columnCount)
	{
		int lastColumn = (firstColumn + columnCount) - 1;
		int count = source.Count;
		for (int index = 0; index < count; index++)
		{
			CellRange3 link = source[index];
			CellRange range = link.ᜄ();
			int start = (firstColumn > range.ᜂ) ? firstColumn : range.ᜂ;
			int end = (lastColumn < range.ᜃ) ? lastColumn : range.ᜃ;
			// Entries that do not overlap the column window are skipped.
			if (start > end)
			{
				continue;
			}
			int offset = start - firstColumn;
			CellRange target = new CellRange();
			target.nwb = range.nwb;
			target.ᜁ = range.ᜁ;
			target.ᜂ = destinationColumn + offset;
			target.ᜃ = (target.ᜂ + end) - start;
			CellRange3 copy = new CellRange3(this, target);
			copy.ᜁ(link);
			this.Add(copy);
		}
	}

	/// <summary>
	/// Layout: first and last row as UInt16 at bytes 0 and 2, first and last column as single bytes
	/// at 4 and 6, and a flag block at byte 28. Columns given in reverse order are swapped; rows
	/// are not.
	/// </summary>
	internal void LoadFromBytes(byte[] data)
	{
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
		int offset = 28;
		byte[] flags = new byte[4];
		Array.Copy(data, offset, flags, 0, 4);
		offset += 4;
		int length;
		int byteCount;
		if ((flags[0] & 16) != 0)
		{
			length = BitConverter.ToInt32(data, offset);
			offset += 4;
			// The length counts UTF-16 characters including a terminator. A length of 5 reads 8
			// bytes, or 4 characters, and the offset then also skips the 2 terminator bytes.
			byteCount = (length + length) - 2;
			displayText = Encoding.Unicode.GetString(data, offset, byteCount);
			offset += byteCount + 2;
		}
		if ((flags[0] & 128) != 0)
		{
			length = BitConverter.ToInt32(data, offset);
			// This block is skipped as 4 length bytes plus two bytes per counted unit.
			offset += (4 + length) + length;
		}
		string address = "";
		// With flag bit 1 clear, the address is read only if bytes remain after the earlier
		// blocks; otherwise it stays empty.
		if ((flags[0] & 1) == 0)
		{
			if (offset < data.Length)
			{
				length = BitConverter.ToInt32(data, offset);
				offset += 4;
				byteCount = (length + length) - 2;
				address = Encoding.Unicode.GetString(data, offset, byteCount);
			}
		}
		else
		{
			// When flags[1] bit 1 is set, the 16-byte header check is skipped and the length
			// counts characters rather than bytes.
			bool savedAsString = (flags[1] & 1) != 0;
			bool fileMonikerRead = false;
			if (!savedAsString)
			{
				if ((data[offset] == 3) && (data[offset + 1] == 3))
				{
					address = this.ReadFileMoniker(data, ref offset);
					fileMonikerRead = true;
				}
				else
				{
					// The 16 bytes that do not start with the 3,3 pair are skipped without being
					// read.
					offset += 16;
				}
			}
			if (!fileMonikerRead)
			{
				length = BitConverter.ToInt32(data, offset);
				offset += 4;
				byteCount = length - 2;
				if (savedAsString)
				{
					byteCount += length;
				}
				address = Encoding.Unicode.GetString(data, offset, byteCount);
				// Only the text before the first NUL is kept.
				int terminator = address.IndexOf('\0');
				if (terminator != -1)
				{
					address = address.Substring(0, terminator);
				}
				offset += byteCount + 2;
			}
			if ((flags[0] & 8) != 0)
			{
				int locationLength = BitConverter.ToInt32(data, offset);
				// The location is appended only when its declared size fits inside the data; its
				// length includes a terminator, which is dropped.
				if (((4 + (locationLength * 2)) + offset) <= data.Length)
				{
					offset += 4;
					string location = Encoding.Unicode.GetString(data, offset, (locationLength - 1) * 2);
					address = address + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + location;
				}
			}
		}
		int index = this.AddRangeNormalized(firstRow, firstColumn, (lastRow - firstRow) + 1, (lastColumn - firstColumn) + 1, address);
		if ((displayText != null) && (displayText != ""))
		{
			this[index].ᜁ(displayText);
		}
	}

	/// <summary>
	/// Moves offset past everything it reads, so the caller continues right after the moniker.
	/// </summary>
	private string ReadFileMoniker(byte[] data, ref int offset)
	{
		offset = offset + 16;
		int upLevelCount = BitConverter.ToInt16(data, offset);
		offset = offset + 2;
		int length = BitConverter.ToInt32(data, offset);
		offset = offset + 4;
		// Reads the narrow path with Encoding.Default, dropping the final terminator byte, and
		// puts one copy of the prefix string in front for each up-level count.
		string path = Encoding.Default.GetString(data, offset, length - 1);
		if (upLevelCount > 0)
		{
			StringBuilder builder = new StringBuilder();
			for (int level = 0; level < upLevelCount; level++)
			{
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
			}
			path = builder.ToString() + path;
		}
		offset = offset + (length + 24);
		int extraSize = BitConverter.ToInt32(data, offset);
		// A nonzero extra size means a wide-character path follows 10 bytes further on, and that
		// path replaces the narrow one.
		if (extraSize != 0)
		{
			length = BitConverter.ToInt32(data, offset + 4);
			path = Encoding.Unicode.GetString(data, offset + 10, length);
		}
		offset = offset + (4 + extraSize);
		return path;
	}
}
