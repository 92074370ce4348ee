/*
 * Walks a byte stream of one-byte token codes, stepping past each token by a size fixed by its
 * code or, for codes 23 and 25, read from the token's own bytes. ReadRanges turns tokens holding a
 * row and column, or row and column spans, into CellRange3 objects. These go on the given grid,
 * or, for tokens led by a 16-bit sheet reference, on the grid that context resolves from that
 * reference. UpdateRanges instead rewrites, in place and through map, the 16-bit index carried by
 * codes 35/67/99 and 57/89/121.
 */
using System;
using System.Collections;

internal partial class RecordPatcher
{
	internal static ArrayList ReadRanges(byte[] data, int offset, int end, SheetContext3 context, CellGrid grid)
	{
		// An offset of -1 means data begins with a 16-bit count of the token bytes that follow.
		// With a count of 10, end becomes 12 and the scan covers bytes 2 through 11.
		if (offset == -1)
		{
			offset = 2;
			end = BitConverter.ToUInt16(data, 0) + offset;
		}
		ArrayList ranges = new ArrayList();
		CellRange3 range = null;
		// Each case must advance offset by the token's whole size, or every later token is read
		// from the wrong position.
		while (offset < end)
		{
			byte token = data[offset];
			switch (token)
			{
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
				{
					// The second byte is a character count and the third a flag, where nonzero
					// means two bytes per character. Five characters with the flag set step 5*2+3
					// = 13 bytes; with the flag clear, 8.
					byte length = data[offset + 1];
					if (data[offset + 2] != 0)
					{
						offset += (ushort)(length * 2 + 3);
					}
					else
					{
						offset += (ushort)(length + 3);
					}
					break;
				}
				case 25:
				{
					byte attribute = data[offset + 1];
					// Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
					// + 6 bytes in all; every other attribute is a fixed 4 bytes.
					if (attribute == 4)
					{
						ushort count = BitConverter.ToUInt16(data, offset + 2);
						offset += count * 2 + 6;
					}
					else
					{
						offset += 4;
					}
					break;
				}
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
					offset += 8;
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
				{
					// A 16-bit row at +1 and a one-byte column at +3 give a single cell on grid.
					// The token is 5 bytes, so the byte at +4 is stepped over unread.
					int row = BitConverter.ToUInt16(data, offset + 1);
					int column = data[offset + 3];
					range = new CellRange3(row, column, 1, 1, grid);
					ranges.Add((object)range);
					offset += 5;
					break;
				}
				case 37:
				case 69:
				case 101:
				{
					// Sizes are inclusive, so rows 2..4 and columns 1..3 give a 3 by 3 range. A
					// last value below the first yields a size of zero or less, which is passed to
					// CellRange3 as is.
					int firstRow = BitConverter.ToUInt16(data, offset + 1);
					int lastRow = BitConverter.ToUInt16(data, offset + 3);
					int firstColumn = data[offset + 5];
					int lastColumn = data[offset + 7];
					range = new CellRange3(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, grid);
					ranges.Add((object)range);
					offset += 9;
					break;
				}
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
				case 74:
				case 106:
					offset += 5;
					break;
				case 43:
				case 75:
				case 107:
					offset += 9;
					break;
				case 44:
				case 76:
				case 108:
					offset += 5;
					break;
				case 45:
				case 77:
				case 109:
					offset += 9;
					break;
				case 57:
				case 89:
				case 121:
					offset += 7;
					break;
				case 58:
				case 90:
				case 122:
				{
					int sheetRef = BitConverter.ToUInt16(data, offset + 1);
					// The sheet reference is resolved to a sheet index through context. An index
					// outside 0..Count-1 adds no range, but the token is still skipped at full
					// size.
					int sheetIndex = context.tcx().mef(context, sheetRef);
					if (sheetIndex >= 0 && sheetIndex < context.Count)
					{
						int row = BitConverter.ToUInt16(data, offset + 3);
						int column = data[offset + 5];
						range = new CellRange3(row, column, 1, 1, context.tco(sheetIndex).lnm());
						ranges.Add((object)range);
					}
					offset += 7;
					break;
				}
				case 59:
				case 91:
				case 123:
				{
					int sheetRef = BitConverter.ToUInt16(data, offset + 1);
					int sheetIndex = context.tcx().mef(context, sheetRef);
					if (sheetIndex >= 0 && sheetIndex < context.Count)
					{
						// These fields sit two bytes later than in codes 37/69/101 because the
						// sheet reference comes first, which makes the token 11 bytes.
						int firstRow = BitConverter.ToUInt16(data, offset + 3);
						int lastRow = BitConverter.ToUInt16(data, offset + 5);
						int firstColumn = data[offset + 7];
						int lastColumn = data[offset + 9];
						range = new CellRange3(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, context.tco(sheetIndex).lnm());
						ranges.Add((object)range);
					}
					offset += 11;
					break;
				}
				case 60:
				case 92:
				case 124:
					offset += 7;
					break;
				case 61:
				case 93:
				case 125:
					offset += 11;
					break;
				default:
					// An unknown code has no known size, so the scan ends and returns the ranges
					// collected so far.
					return ranges;
			}
		}
		return ranges;
	}

	internal static void UpdateRanges(byte[] data, int offset, int end, Hashtable map, SheetContext3 context)
	{
		// With no mapping there is nothing to rewrite, so the stream is not scanned.
		if (map == null)
		{
			return;
		}
		if (map.Count == 0)
		{
			return;
		}
		if (offset == -1)
		{
			offset = 2;
			end = BitConverter.ToUInt16(data, 0) + offset;
		}
		while (offset < end)
		{
			byte token = data[offset];
			switch (token)
			{
				// Codes 1 and 2 are stepped over as 5 bytes here, while ReadRanges has no case for
				// them and stops on them.
				case 1:
				case 2:
					offset += 5;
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
				{
					byte length = data[offset + 1];
					if (data[offset + 2] != 0)
					{
						offset += (ushort)(length * 2 + 3);
					}
					else
					{
						offset += (ushort)(length + 3);
					}
					break;
				}
				case 25:
				{
					byte attribute = data[offset + 1];
					if (attribute == 4)
					{
						ushort count = BitConverter.ToUInt16(data, offset + 2);
						offset += count * 2 + 6;
					}
					else
					{
						offset += 4;
					}
					break;
				}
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
					offset += 8;
					break;
				case 34:
				case 66:
				case 98:
					offset += 4;
					break;
				case 35:
				case 67:
				case 99:
				{
					// The stored index is one-based and map keys are zero-based. A stored 4 looks
					// up key 3, and a mapped value of 7 is written back as 8.
					int nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
					if (map[nameIndex] != null)
					{
						int mapped = (int)map[nameIndex];
						// The two bytes are overwritten only when the mapping changes the index to
						// a non-negative value. GetBytes writes them in the machine's byte order.
						if (mapped != nameIndex && mapped >= 0)
						{
							Array.Copy((Array)BitConverter.GetBytes((ushort)(mapped + 1)), 0, (Array)data, offset + 1, 2);
						}
					}
					offset += 5;
					break;
				}
				case 36:
				case 68:
				case 100:
					offset += 5;
					break;
				case 37:
				case 43:
				case 45:
				case 69:
				case 75:
				case 77:
				case 101:
				case 107:
				case 109:
					offset += 9;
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
					offset += 5;
					break;
				case 57:
				case 89:
				case 121:
				{
					// The index here follows a 16-bit sheet reference. It is rewritten only when
					// that reference, resolved through a different mef overload than ReadRanges
					// uses, equals what tdb returns.
					int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
					int sheetRef = BitConverter.ToUInt16(data, offset + 1);
					if (map[nameIndex] != null && context.tcx().mef(sheetRef) == context.tdb())
					{
						int mapped = (int)map[nameIndex];
						if (mapped != nameIndex && mapped >= 0)
						{
							Array.Copy((Array)BitConverter.GetBytes((ushort)(mapped + 1)), 0, (Array)data, offset + 3, 2);
						}
					}
					offset += 7;
					break;
				}
				case 58:
				case 60:
				case 90:
				case 92:
				case 122:
				case 124:
					offset += 7;
					break;
				case 59:
				case 61:
				case 91:
				case 93:
				case 123:
				case 125:
					offset += 11;
					break;
				default:
					// An unknown code ends the pass and leaves all later bytes unchanged.
					return;
			}
		}
	}
}
