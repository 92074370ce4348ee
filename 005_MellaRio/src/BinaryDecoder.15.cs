/*
 * Rewrites cell references inside a length-prefixed byte stream of tagged entries after rowCount
 * rows of range are removed, editing the buffer in place. Each tag byte sets how many bytes to
 * skip, and only single-cell and area entries, plain or sheet-qualified, are read and changed.
 * Cells in the range's columns below its last row move up by rowCount, and cells within its rows
 * get a new tag. Areas go through ClipRange for the same choice.
 */
using System;

internal partial class BinaryDecoder
{
	internal static void RewriteOffsets(CellRange4 range, int rowCount, WorksheetRecord sheet, bool adjustReferences, byte[] data, int offset, int end)
	{
		int row;
		int column;
		int lastRow;
		int lastColumn;
		int sheetIndex;
		int length;
		ushort skip;
		byte attribute;
		bool changed;
		bool removed;
		CellRange4 clipped;
		// Zero removed rows means nothing moves, so the buffer is left untouched.
		if (rowCount == 0)
		{
			return;
		}
		// An offset of -1 means the whole buffer. The four-byte length at index 0 counts the entry
		// bytes after it, so a length of 20 scans indexes 4 through 23.
		if (offset == -1)
		{
			offset = 4;
			end = BitConverter.ToInt32(data, 0) + offset;
		}
		while (offset < end)
		{
			switch (data[offset])
			{
			case 1:
			case 2:
			case 38:
			case 39:
			case 70:
			case 71:
			case 102:
			case 103:
			case 40:
			case 42:
			case 44:
			case 57:
			case 72:
			case 74:
			case 76:
			case 89:
			case 104:
			case 106:
			case 108:
			case 121:
				offset += 7;
				break;
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
			case 22:
				offset++;
				break;
			case 23:
				// The 16-bit count is in two-byte units after a three-byte header, so a count of 5
				// advances 13 bytes.
				length = BitConverter.ToUInt16(data, offset + 1);
				offset += length * 2 + 3;
				break;
			case 25:
				attribute = data[offset + 1];
				// With attribute 4, the count at offset+2 is one less than the number of two-byte
				// items after a four-byte header, so a count of 3 advances 12 bytes.
				if (attribute == 4)
				{
					skip = BitConverter.ToUInt16(data, offset + 2);
					offset += (skip + 1) * 2 + 4;
				}
				else
				{
					offset += 4;
				}
				break;
			case 28:
			case 29:
				offset += 2;
				break;
			case 30:
			case 33:
			case 41:
			case 65:
			case 73:
			case 97:
			case 105:
				offset += 3;
				break;
			case 31:
			case 60:
			case 92:
			case 124:
				offset += 9;
				break;
			case 32:
			case 61:
			case 64:
			case 93:
			case 96:
			case 125:
				offset += 15;
				break;
			case 34:
			case 66:
			case 98:
				offset += 4;
				break;
			case 35:
			case 67:
			case 99:
				offset += 5;
				break;
			case 36:
			case 68:
			case 100:
				// These entries change only when adjustReferences is set. The sheet-qualified
				// groups further down ignore the flag and check the sheet instead.
				if (adjustReferences)
				{
					row = BitConverter.ToInt32(data, offset + 1);
					column = ValueCodec2.ReadUInt16(data, offset + 5);
					if (column >= range.FirstColumn && column <= range.LastColumn)
					{
						// With rows 5 to 7 and rowCount 3, row 10 becomes 7. Rows above FirstRow
						// keep their value.
						if (row > range.LastRow)
						{
							row -= rowCount;
							ValueCodec2.WriteInt32(data, offset + 1, row, 0, false, false);
						}
						else if (row >= range.FirstRow)
						{
							// Raising the tag by 6 moves it into the seven-byte group (36 becomes
							// 42), so the entry keeps its width and the walk stays aligned.
							data[offset] = (byte)(data[offset] + 6);
						}
					}
				}
				offset += 7;
				break;
			case 37:
			case 69:
			case 101:
				if (adjustReferences)
				{
					row = BitConverter.ToInt32(data, offset + 1);
					column = ValueCodec2.ReadUInt16(data, offset + 9);
					lastRow = BitConverter.ToInt32(data, offset + 5);
					lastColumn = ValueCodec2.ReadUInt16(data, offset + 11);
					// ClipRange reports whether the area lies wholly in the removed rows or only
					// needs trimming or shifting.
					clipped = ClipRange(range, rowCount, row, column, lastRow, lastColumn, out changed, out removed);
					if (removed)
					{
						data[offset] = (byte)(data[offset] + 6);
					}
					else if (changed)
					{
						if (clipped.FirstRow != row)
						{
							ValueCodec2.WriteInt32(data, offset + 1, clipped.FirstRow, 0, false, false);
						}
						if (clipped.LastRow != lastRow)
						{
							ValueCodec2.WriteInt32(data, offset + 5, clipped.LastRow, 0, false, false);
						}
						// Columns are written back whenever anything changed, but rows only when
						// they differ.
						ValueCodec2.WriteUInt16(data, offset + 9, clipped.FirstColumn, 0, false, false);
						ValueCodec2.WriteUInt16(data, offset + 11, clipped.LastColumn, 0, false, false);
					}
				}
				offset += 13;
				break;
			case 43:
			case 45:
			case 75:
			case 77:
			case 107:
			case 109:
				offset += 13;
				break;
			case 58:
			case 90:
			case 122:
				sheetIndex = BitConverter.ToUInt16(data, offset + 1);
				// Only entries whose external sheet index resolves to this sheet's own value are
				// adjusted.
				if (sheet.GetRows().GetExternSheets().GetSheetIndex(sheetIndex) == sheet.GetItemCountValue())
				{
					row = BitConverter.ToInt32(data, offset + 3);
					column = ValueCodec2.ReadUInt16(data, offset + 7);
					if (column >= range.FirstColumn && column <= range.LastColumn)
					{
						if (row > range.LastRow)
						{
							row -= rowCount;
							ValueCodec2.WriteInt32(data, offset + 3, row, 0, false, false);
						}
						else if (row >= range.FirstRow)
						{
							// Here the tag rises by 2, for example 58 becomes 60, which the
							// nine-byte group also skips.
							data[offset] = (byte)(data[offset] + 2);
						}
					}
				}
				offset += 9;
				break;
			case 59:
			case 91:
			case 123:
				sheetIndex = BitConverter.ToUInt16(data, offset + 1);
				if (sheet.GetRows().GetExternSheets().GetSheetIndex(sheetIndex) == sheet.GetItemCountValue())
				{
					row = BitConverter.ToInt32(data, offset + 3);
					column = ValueCodec2.ReadUInt16(data, offset + 11);
					lastRow = BitConverter.ToInt32(data, offset + 7);
					lastColumn = ValueCodec2.ReadUInt16(data, offset + 13);
					clipped = ClipRange(range, rowCount, row, column, lastRow, lastColumn, out changed, out removed);
					if (removed)
					{
						// For example 91 becomes 93, which stays in the fifteen-byte group.
						data[offset] = (byte)(data[offset] + 2);
					}
					else if (changed)
					{
						if (clipped.FirstRow != row)
						{
							ValueCodec2.WriteInt32(data, offset + 3, clipped.FirstRow, 0, false, false);
						}
						if (clipped.LastRow != lastRow)
						{
							ValueCodec2.WriteInt32(data, offset + 7, clipped.LastRow, 0, false, false);
						}
						ValueCodec2.WriteUInt16(data, offset + 11, clipped.FirstColumn, 0, false, false);
						ValueCodec2.WriteUInt16(data, offset + 13, clipped.LastColumn, 0, false, false);
					}
				}
				offset += 15;
				break;
			// An unrecognised tag ends the walk and leaves the bytes after it unchanged.
			default:
				return;
			}
		}
	}
}
