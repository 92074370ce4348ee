/*
 * Rewrites a byte-encoded token stream in place after rowCount rows are taken out of range, moving
 * references that lie below the range up by rowCount. Each token code sets how far offset
 * advances, whether by a fixed size or by a count stored in the token. Cell and area tokens are
 * adjusted only when updateLocalReferences is set. Sheet-qualified tokens are adjusted only when
 * their sheet reference resolves to this sheet's index. Areas get their new bounds from
 * ComputeLeftOverlap. Scanning ends at end or at the first unrecognised code.
 */
using System;

internal partial class RecordScanner
{
	internal static void RebaseRecord(Bounds2 range, int rowCount, SheetModel sheet, bool updateLocalReferences, byte[] data, int offset, int end)
	{
		int row, column, lastRow, lastColumn, sheetRef;
		bool changed, removed;
		Bounds2 area;
		byte token, attribute;
		int count;
		ushort choiceCount;
		// With zero rows nothing moves, so the stream is left untouched without being scanned.
		if (rowCount == 0)
		{
			return;
		}
		// An offset of -1 means data holds a whole record: a four-byte length at index 0, then
		// that many token bytes. For a length of 10, scanning runs from 4 up to 14.
		if (offset == -1)
		{
			offset = 4;
			end = BitConverter.ToInt32(data, 0) + offset;
		}
		// Every case must advance by the token's full encoded size, or each following byte would
		// be misread as a token code.
		while (offset < end)
		{
			token = data[offset];
			switch (token)
			{
			case 1:
			case 2:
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
				// A two-byte count of two-byte items plus 3 bytes for the code and the count, so a
				// count of 4 advances 11.
				count = BitConverter.ToUInt16(data, offset + 1);
				offset += count * 2 + 3;
				break;
			case 25:
				attribute = data[offset + 1];
				// Attribute 4 carries a two-byte choiceCount followed by that many two-byte
				// entries and advances choiceCount*2+6, so 3 choices advance 12; any other
				// attribute takes 4 bytes.
				if (attribute == 4)
				{
					choiceCount = BitConverter.ToUInt16(data, offset + 2);
					offset += choiceCount * 2 + 6;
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
			case 65:
			case 97:
				offset += 3;
				break;
			case 31:
				offset += 9;
				break;
			case 32:
			case 64:
			case 96:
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
				// The row is four bytes at +1 and the column is two bytes at +5, in a token 7
				// bytes long.
				if (updateLocalReferences)
				{
					row = BitConverter.ToInt32(data, offset + 1);
					column = ValueCodec.Int16At(data, offset + 5);
					// Only columns within the range are affected. With range rows 5 to 7 and
					// rowCount 3, row 10 becomes 7. A row inside the range keeps its value, but
					// its code byte is raised by 6, which changes the token kind.
					if (column >= range.FirstColumn && column <= range.LastColumn)
					{
						if (row > range.LastRow)
						{
							row -= rowCount;
							ValueCodec.WriteInt32(data, offset + 1, row, 0, false, false);
						}
						else if (row >= range.FirstRow)
						{
							data[offset] += 6;
						}
					}
				}
				offset += 7;
				break;
			case 37:
			case 69:
			case 101:
				if (updateLocalReferences)
				{
					// The first row is at +1, the last row at +5, the first column at +9 and the
					// last column at +11, in a token 13 bytes long.
					row = BitConverter.ToInt32(data, offset + 1);
					column = ValueCodec.Int16At(data, offset + 9);
					lastRow = BitConverter.ToInt32(data, offset + 5);
					lastColumn = ValueCodec.Int16At(data, offset + 11);
					area = ComputeLeftOverlap(range, rowCount, row, column, lastRow, lastColumn, out changed, out removed);
					// Rows are written only where they differ, but both columns are always
					// rewritten from the computed area.
					if (removed)
					{
						data[offset] += 6;
					}
					else if (changed)
					{
						if (area.FirstRow != row)
						{
							ValueCodec.WriteInt32(data, offset + 1, area.FirstRow, 0, false, false);
						}
						if (area.LastRow != lastRow)
						{
							ValueCodec.WriteInt32(data, offset + 5, area.LastRow, 0, false, false);
						}
						ValueCodec.Int16At(data, offset + 9, area.FirstColumn, 0, false, false);
						ValueCodec.Int16At(data, offset + 11, area.LastColumn, 0, false, false);
					}
				}
				offset += 13;
				break;
			case 38:
			case 39:
			case 70:
			case 71:
			case 102:
			case 103:
			case 40:
			case 72:
			case 104:
				offset += 7;
				break;
			case 41:
			case 73:
			case 105:
				offset += 3;
				break;
			case 42:
			case 44:
			case 74:
			case 76:
			case 106:
			case 108:
				offset += 7;
				break;
			case 43:
			case 75:
			case 107:
				offset += 13;
				break;
			case 45:
			case 77:
			case 109:
				offset += 13;
				break;
			case 57:
			case 89:
			case 121:
				offset += 7;
				break;
			case 58:
			case 90:
			case 122:
				// A two-byte sheet reference at +1 pushes the location two bytes later than in the
				// local form. A match raises the code by 2 rather than 6.
				sheetRef = BitConverter.ToUInt16(data, offset + 1);
				if (sheet.GetWorkbook().GetExternSheets().GetSheetIndex(sheetRef) == sheet.GetIndex())
				{
					row = BitConverter.ToInt32(data, offset + 3);
					column = ValueCodec.Int16At(data, offset + 7);
					if (column >= range.FirstColumn && column <= range.LastColumn)
					{
						if (row > range.LastRow)
						{
							row -= rowCount;
							ValueCodec.WriteInt32(data, offset + 3, row, 0, false, false);
						}
						else if (row >= range.FirstRow)
						{
							data[offset] += 2;
						}
					}
				}
				offset += 9;
				break;
			case 59:
			case 91:
			case 123:
				sheetRef = BitConverter.ToUInt16(data, offset + 1);
				if (sheet.GetWorkbook().GetExternSheets().GetSheetIndex(sheetRef) == sheet.GetIndex())
				{
					// The rows are at +3 and +7 and the columns at +11 and +13, in a token 15
					// bytes long.
					row = BitConverter.ToInt32(data, offset + 3);
					column = ValueCodec.Int16At(data, offset + 11);
					lastRow = BitConverter.ToInt32(data, offset + 7);
					lastColumn = ValueCodec.Int16At(data, offset + 13);
					area = ComputeLeftOverlap(range, rowCount, row, column, lastRow, lastColumn, out changed, out removed);
					if (removed)
					{
						data[offset] += 2;
					}
					else if (changed)
					{
						if (area.FirstRow != row)
						{
							ValueCodec.WriteInt32(data, offset + 3, area.FirstRow, 0, false, false);
						}
						if (area.LastRow != lastRow)
						{
							ValueCodec.WriteInt32(data, offset + 7, area.LastRow, 0, false, false);
						}
						ValueCodec.Int16At(data, offset + 11, area.FirstColumn, 0, false, false);
						ValueCodec.Int16At(data, offset + 13, area.LastColumn, 0, false, false);
					}
				}
				offset += 15;
				break;
			case 60:
			case 92:
			case 124:
				offset += 9;
				break;
			case 61:
			case 93:
			case 125:
				offset += 15;
				break;
			// An unknown code ends the scan and leaves the remaining bytes unchanged.
			default:
				return;
			}
		}
	}
}
