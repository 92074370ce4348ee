/*
 * Serializes a table's cell ranges into a payload of a 14-byte header plus 8 bytes per range.
 * WriteCellBlock fills the header, then passes each range to WriteCellEntry while widening a
 * bounding box. The box is written into the header only after the loop, once every range has been
 * seen.
 */
using System;

/// <summary>
/// Represents the conditional formatting ranges record.
/// </summary>
internal class CellBlockRecord : PacketBase
{
	internal CellBlockRecord()
	{
		SetRecordId(432);
	}

	/// <summary>
	/// Writes the ranges of the table and their bounding box.
	/// </summary>
	internal void WriteCellBlock(CellTable table, int count, int index)
	{
		int rangeCount = table.RangeCount();
		// Three ranges give 14 + 3*8 = 38 bytes. Lengths above 8224 throw before any buffer is
		// allocated.
		int length = 14 + rangeCount * 8;
		if (length > 8224)
			throw new RecordException(ErrorCode.RecordTooLarge, "");

		SetDataLength((short)length);
		m_data = new byte[GetDataLength()];
		int offset = 0;
		Array.Copy(BitConverter.GetBytes((short)count), 0, m_data, offset, 2);
		// The index sits above the low bit, which holds protection: index 3 on a protected table
		// gives (3<<1)|1 = 7.
		int flags = (index << 1) | (table.isProtected ? 1 : 0);
		Array.Copy(BitConverter.GetBytes((short)flags), 0, m_data, offset + 2, 2);
		offset = 12;
		Array.Copy(BitConverter.GetBytes((ushort)rangeCount), 0, m_data, offset, 2);
		offset += 2;

		// The start values are the largest row and column, and zero, so any range replaces them.
		// With no ranges, the box keeps them.
		int firstRow = 65535;
		int firstColumn = 255;
		int lastRow = 0;
		int lastColumn = 0;
		byte[] buffer = m_data;
		for (int i = 0; i < rangeCount; i++)
		{
			// Every entry in ranges must be a CellRange4, or the cast throws.
			CellRange4 range = (CellRange4)table.ranges[i];
			if (range.FirstRow < firstRow)
				firstRow = range.FirstRow;
			if (range.FirstColumn < firstColumn)
				firstColumn = range.FirstColumn;
			if (range.LastRow > lastRow)
				lastRow = range.LastRow;
			if (range.LastColumn > lastColumn)
				lastColumn = range.LastColumn;
			offset += WriteCellEntry(buffer, offset, range);
		}

		Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, m_data, 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, m_data, 6, 2);
		Array.Copy(BitConverter.GetBytes((ushort)firstColumn), 0, m_data, 8, 2);
		Array.Copy(BitConverter.GetBytes((ushort)lastColumn), 0, m_data, 10, 2);
	}

	/// <summary>
	/// Writes a single range at the specified offset.
	/// </summary>
	/// <returns>Number of written bytes.</returns>
	internal static int WriteCellEntry(byte[] buffer, int offset, CellRange4 range)
	{
		// Entries are laid out as first row, last row, first column, last column. Returning 8 lets
		// the caller advance its offset.
		Array.Copy(BitConverter.GetBytes((ushort)range.FirstRow), 0, buffer, offset, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.LastRow), 0, buffer, offset + 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.FirstColumn), 0, buffer, offset + 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.LastColumn), 0, buffer, offset + 6, 2);
		return 8;
	}
}
