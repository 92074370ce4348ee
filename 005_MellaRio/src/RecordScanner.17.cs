/*
 * Scans a length-delimited token stream in place and rewrites cell and area references after a
 * block of columns is removed. Each token is skipped by a size set by its first byte. A reference
 * is adjusted when its row lies within bounds.adff..bounds.adfg. If its column lies past
 * bounds.adfi, it moves left by shift. If its column falls inside the block, its token byte is
 * raised so that it becomes a different token code. Area references go to ComputeRightOverlap,
 * which reports whether the area was trimmed or removed.
 */
using System;

internal partial class RecordScanner
{
	internal static void ParseSpan(Bounds2 bounds, int shift, SheetModel sheet, bool adjustLocal, byte[] data, int offset, int end)
	{
		int row;
		int col;
		int lastRow;
		int lastCol;
		int length;
		bool changed;
		bool removed;
		Bounds2 result;
		byte attrType;
		int sheetIndex;

		// An offset of -1 means the stream begins with a 4-byte length prefix; for a length of 20,
		// scanning runs from offset 4 up to 24.
		if (offset == -1)
		{
			offset = 4;
			end = BitConverter.ToInt32(data, 0) + offset;
		}
		sheetIndex = 0;
		while (offset < end)
		{
			byte token = data[offset];
			switch (token)
			{
			case 1:
			case 2:
				offset += 7;
				break;
			case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
			case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
			case 19: case 20: case 21: case 22:
				offset++;
				break;
			case 23:
				// Token 23 carries a 16-bit count of two-byte units after a 3-byte header, so a
				// count of 5 advances 13 bytes.
				length = BitConverter.ToUInt16(data, offset + 1);
				offset += length * 2 + 3;
				break;
			case 25:
				attrType = data[offset + 1];
				// Only attribute type 4 has a variable tail; a count of 3 advances 12 bytes, while
				// other types advance a fixed 4.
				if (attrType == 4)
				{
					length = BitConverter.ToUInt16(data, offset + 2);
					offset += length * 2 + 6;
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
			case 30: case 33: case 65: case 97:
			case 41: case 73: case 105:
				offset += 3;
				break;
			case 34: case 66: case 98:
				offset += 4;
				break;
			case 35: case 67: case 99:
				offset += 5;
				break;
			case 36: case 68: case 100:
				// Unqualified references are changed only when adjustLocal is set, but their 7
				// bytes are skipped either way.
				if (adjustLocal)
				{
					row = BitConverter.ToInt32(data, offset + 1);
					col = ValueCodec.anue(data, offset + 5);
					if (row >= bounds.adff && row <= bounds.adfg)
					{
						if (col > bounds.adfi)
						{
							col -= shift;
							ValueCodec.anue(data, offset + 5, col, 0, false, false);
						}
						else if (col >= bounds.adfh)
						{
							// A column inside adfh..adfi is not moved; the reference is marked by
							// adding 6 to its token byte.
							data[offset] += 6;
						}
					}
				}
				offset += 7;
				break;
			case 37: case 69: case 101:
				if (adjustLocal)
				{
					row = BitConverter.ToInt32(data, offset + 1);
					col = ValueCodec.anue(data, offset + 9);
					lastRow = BitConverter.ToInt32(data, offset + 5);
					lastCol = ValueCodec.anue(data, offset + 11);
					result = ComputeRightOverlap(bounds, shift, row, col, lastRow, lastCol, out changed, out removed);
					if (removed)
					{
						data[offset] += 6;
					}
					else if (changed)
					{
						// Row bounds are rewritten only when they differ, while both column bounds
						// are always written back once the area has changed.
						if (row != result.adff)
						{
							ValueCodec.anuf(data, offset + 1, result.adff, 0, false, false);
						}
						if (lastRow != result.adfg)
						{
							ValueCodec.anuf(data, offset + 5, result.adfg, 0, false, false);
						}
						ValueCodec.anue(data, offset + 9, result.adfh, 0, false, false);
						ValueCodec.anue(data, offset + 11, result.adfi, 0, false, false);
					}
				}
				offset += 13;
				break;
			case 1 + 39: case 72: case 104:
			case 42: case 44: case 74: case 76: case 106: case 108:
			case 57: case 89: case 121:
				offset += 7;
				break;
			case 43: case 75: case 107:
			case 45: case 77: case 109:
				offset += 13;
				break;
			case 58: case 90: case 122:
				sheetIndex = BitConverter.ToUInt16(data, offset + 1);
				// Sheet-qualified references are adjusted only when their sheet index resolves to
				// the same value as sheet.ljz(); here the mark adds 2 instead of 6.
				if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz())
				{
					row = BitConverter.ToInt32(data, offset + 3);
					col = ValueCodec.anue(data, offset + 7);
					if (row >= bounds.adff && row <= bounds.adfg && col >= bounds.adfh)
					{
						if (col <= bounds.adfi)
						{
							data[offset] += 2;
						}
						else
						{
							col -= shift;
							ValueCodec.anue(data, offset + 7, col, 0, false, false);
						}
					}
				}
				offset += 9;
				break;
			case 59: case 91: case 123:
				sheetIndex = BitConverter.ToUInt16(data, offset + 1);
				if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz())
				{
					row = BitConverter.ToInt32(data, offset + 3);
					col = ValueCodec.anue(data, offset + 11);
					lastRow = BitConverter.ToInt32(data, offset + 7);
					lastCol = ValueCodec.anue(data, offset + 13);
					result = ComputeRightOverlap(bounds, shift, row, col, lastRow, lastCol, out changed, out removed);
					if (removed)
					{
						data[offset] += 2;
					}
					else if (changed)
					{
						if (row != result.adff)
						{
							ValueCodec.anuf(data, offset + 3, result.adff, 0, false, false);
						}
						if (lastRow != result.adfg)
						{
							ValueCodec.anuf(data, offset + 7, result.adfg, 0, false, false);
						}
						ValueCodec.anue(data, offset + 11, result.adfh, 0, false, false);
						ValueCodec.anue(data, offset + 13, result.adfi, 0, false, false);
					}
				}
				offset += 15;
				break;
			case 31:
			case 60: case 92: case 124:
				offset += 9;
				break;
			case 32: case 64: case 96:
			case 61: case 93: case 125:
				offset += 15;
				break;
			// An unrecognised token stops the scan silently and leaves the rest of the buffer
			// untouched.
			default:
				return;
			}
		}
	}
}
