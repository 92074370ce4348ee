/*
 * Serializes a list of four-coordinate cell ranges into one record buffer: a 14-byte header
 * followed by an 8-byte entry per range. WriteCellBlocks sizes the buffer from the range count and
 * writes the index and flags. It then walks the ranges, handing each one to WriteCellEntry while
 * it builds their bounding box, and writes that box into header bytes 4 to 11 after the loop.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellBlockRecord : RecordBase
{
	internal CellBlockRecord()
	{
		this.SetRecordType(432);
	}

	internal void WriteCellBlocks(CellRangeContext cells, int index, int level)
	{
		int offset = 0;
		int count = cells.GetRangeCount();
		// Three ranges give 14 + 24 = 38 bytes. The most ranges that pass the check below is 1026,
		// which gives 8222 bytes.
		int length = 14 + count * 8;
		if (length > 8224)
		{
			throw new SpreadsheetException(ErrorCode.RecordTooLong, RecordTableEnumerator.GetString("", 9));
		}
		this.SetLength((short)length);
		this.Data = new byte[this.GetLength()];
		offset = 0;
		Array.Copy(BitConverter.GetBytes((short)index), 0, this.Data, offset, 2);
		// Bit 0 holds IsDefault and the level sits from bit 1 up, so level 2 with IsDefault gives
		// 5.
		int flags = level << 1;
		flags |= (cells.IsDefault ? 1 : 0);
		Array.Copy(BitConverter.GetBytes((short)flags), 0, this.Data, offset + 2, 2);
		offset = 12;
		Array.Copy(BitConverter.GetBytes((ushort)count), 0, this.Data, offset, 2);
		offset += 2;
		// With no ranges, these starting values are written unchanged as the bounding box.
		int minFirstColumn = 65535;
		int minFirstRow = 255;
		int maxLastColumn = 0;
		int maxLastRow = 0;
		byte[] buffer = this.Data;
		int i = 0;
		while (i < count)
		{
			CellRange4 range = (CellRange4)cells.Ranges[i];
			if (range.FirstColumn < minFirstColumn)
			{
				minFirstColumn = range.FirstColumn;
			}
			if (range.LastColumn > maxLastColumn)
			{
				maxLastColumn = range.LastColumn;
			}
			if (range.FirstRow < minFirstRow)
			{
				minFirstRow = range.FirstRow;
			}
			if (range.LastRow > maxLastRow)
			{
				maxLastRow = range.LastRow;
			}
			offset += CellBlockRecord.WriteCellEntry(buffer, offset, range);
			i++;
		}
		Array.Copy(BitConverter.GetBytes((ushort)minFirstColumn), 0, this.Data, 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)maxLastColumn), 0, this.Data, 6, 2);
		Array.Copy(BitConverter.GetBytes((ushort)minFirstRow), 0, this.Data, 8, 2);
		Array.Copy(BitConverter.GetBytes((ushort)maxLastRow), 0, this.Data, 10, 2);
	}

	internal static int WriteCellEntry(byte[] buffer, int offset, CellRange4 range)
	{
		Array.Copy(BitConverter.GetBytes((ushort)range.FirstColumn), 0, buffer, offset, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.LastColumn), 0, buffer, offset + 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.FirstRow), 0, buffer, offset + 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.LastRow), 0, buffer, offset + 6, 2);
		return 8;
	}
}
