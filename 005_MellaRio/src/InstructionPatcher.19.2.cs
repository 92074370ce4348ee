/*
 * Rewrites cell references in a token byte stream, in place in data, so that references inside a
 * copied source block point to the same relative cells in the destination block. Each token's
 * first byte decides how many bytes to skip. Single-cell, area and sheet-indexed reference tokens
 * are read and patched. References that are outside the source but inside the destination get
 * their token byte changed instead. The walk ends at end or at the first unlisted token byte.
 */
using System;

internal partial class InstructionPatcher
{
	internal static void RebaseRecords(CellRange4 source, int destRow, int destColumn, Worksheet2 sheet, bool rebaseReferences, byte[] data, int offset, int end)
	{
		// An offset of -1 means data begins with a 16-bit byte count. Tokens then start at 2 and
		// end at count + 2, so a count of 10 gives an end of 12.
		if (offset == -1)
		{
			offset = 2;
			end = BitConverter.ToUInt16(data, 0) + offset;
		}
		// These are the inclusive last row and column of the destination block. Source rows 4..6
		// copied to destRow 10 give destLastRow 12.
		int destLastRow = destRow + source.LastRow - source.FirstRow;
		int destLastColumn = destColumn + source.LastColumn - source.FirstColumn;
		while (offset < end)
		{
			// Every case must advance offset by the token's full size, or all later tokens would
			// be read from the wrong position.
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
				case 34:
				case 66:
				case 98:
					offset += 4;
					break;
				case 1:
				case 2:
				case 35:
				case 42:
				case 44:
				case 67:
				case 74:
				case 76:
				case 99:
				case 106:
				case 108:
					offset += 5;
					break;
				case 38:
				case 39:
				case 70:
				case 71:
				case 102:
				case 103:
				case 40:
				case 57:
				case 60:
				case 72:
				case 89:
				case 92:
				case 104:
				case 121:
				case 124:
					offset += 7;
					break;
				case 32:
				case 64:
				case 96:
					offset += 8;
					break;
				case 31:
				case 43:
				case 45:
				case 75:
				case 77:
				case 107:
				case 109:
					offset += 9;
					break;
				case 61:
				case 93:
				case 125:
					offset += 11;
					break;
				case 23:
				{
					// A length byte is followed by a flag byte. A nonzero flag counts two bytes
					// per character, so length 5 skips 13 bytes; otherwise it skips 8.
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
					byte options = data[offset + 1];
					// Only option value 4 carries a 16-bit choice count followed by count + 1 16-bit
					// jump offsets; every other option is a fixed 4-byte token.
					if (options == 4)
					{
						// A count of 3 skips 2 * 3 + 6 = 12 bytes.
						ushort size = BitConverter.ToUInt16(data, offset + 2);
						offset += 2 * size + 6;
					}
					else
					{
						offset += 4;
					}
					break;
				}
				case 36:
				case 68:
				case 100:
				{
					// The row is a 16-bit value at offset+1 and the column a byte at offset+3.
					// When rebaseReferences is false the token is only skipped.
					if (rebaseReferences)
					{
						int row = BitConverter.ToUInt16(data, offset + 1);
						byte column = data[offset + 3];
						// A cell inside the source moves by the block's shift. Row 5 of source
						// rows 4..6 copied to destRow 10 becomes row 11.
						if (row >= source.FirstRow && row <= source.LastRow && column >= source.FirstColumn && column <= source.LastColumn)
						{
							row = destRow + row - source.FirstRow;
							column = (byte)(destColumn + column - source.FirstColumn);
							Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 1, 2);
							data[offset + 3] = column;
						}
						else if (row >= destRow && row <= destLastRow && column >= destColumn && column <= destLastColumn)
						{
							// Row and column stay as they are; only the token byte is raised by 6.
							data[offset] = (byte)(data[offset] + 6);
						}
					}
					offset += 5;
					break;
				}
				case 37:
				case 69:
				case 101:
				{
					if (rebaseReferences)
					{
						// The area fields are the first row, last row, first column and last
						// column at offsets 1, 3, 5 and 7; only the low byte of each column field
						// is read.
						int firstRow = BitConverter.ToUInt16(data, offset + 1);
						byte firstColumn = data[offset + 5];
						int lastRow = BitConverter.ToUInt16(data, offset + 3);
						int lastColumn = data[offset + 7];
						// The area is rebased only when its first corner is not before and its
						// last corner not after the source bounds. A partly overlapping area is
						// left alone.
						if (firstRow >= source.FirstRow && lastRow <= source.LastRow && firstColumn >= source.FirstColumn && lastColumn <= source.LastColumn)
						{
							firstRow = destRow + firstRow - source.FirstRow;
							firstColumn = (byte)(destColumn + firstColumn - source.FirstColumn);
							Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, offset + 1, 2);
							data[offset + 5] = firstColumn;
							lastRow = destRow + lastRow - source.FirstRow;
							lastColumn = (byte)(destColumn + lastColumn - source.FirstColumn);
							Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, offset + 3, 2);
							data[offset + 7] = (byte)lastColumn;
						}
						else if (firstRow >= destRow && lastRow <= destLastRow && firstColumn >= destColumn && lastColumn <= destLastColumn)
						{
							data[offset] = (byte)(data[offset] + 6);
						}
					}
					offset += 9;
					break;
				}
				case 58:
				case 90:
				case 122:
				{
					// The 16-bit index at offset+1 is looked up in the sheet's row index map and
					// compared with sheet.GetItemCountValue(). Only a match lets the reference be
					// rebased.
					int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
					if (sheet.GetRows().GetIndexMap().GetValue(sheetIndex) == sheet.GetItemCountValue())
					{
						int row = BitConverter.ToUInt16(data, offset + 3);
						byte column = data[offset + 5];
						if (row >= source.FirstRow && row <= source.LastRow && column >= source.FirstColumn && column <= source.LastColumn)
						{
							row = destRow + row - source.FirstRow;
							column = (byte)(destColumn + column - source.FirstColumn);
							Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 3, 2);
							data[offset + 5] = column;
						}
						else if (row >= destRow && row <= destLastRow && column >= destColumn && column <= destLastColumn)
						{
							// In this token family the token byte is raised by 2 rather than 6.
							data[offset] = (byte)(data[offset] + 2);
						}
					}
					offset += 7;
					break;
				}
				case 59:
				case 91:
				case 123:
				{
					int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
					if (sheet.GetRows().GetIndexMap().GetValue(sheetIndex) == sheet.GetItemCountValue())
					{
						// The area layout is the same as above, moved two bytes later by the index
						// field.
						int firstRow = BitConverter.ToUInt16(data, offset + 3);
						byte firstColumn = data[offset + 7];
						int lastRow = BitConverter.ToUInt16(data, offset + 5);
						int lastColumn = data[offset + 9];
						if (firstRow >= source.FirstRow && lastRow <= source.LastRow && firstColumn >= source.FirstColumn && lastColumn <= source.LastColumn)
						{
							firstRow = destRow + firstRow - source.FirstRow;
							firstColumn = (byte)(destColumn + firstColumn - source.FirstColumn);
							Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, offset + 3, 2);
							data[offset + 7] = firstColumn;
							lastRow = destRow + lastRow - source.FirstRow;
							lastColumn = (byte)(destColumn + lastColumn - source.FirstColumn);
							Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, offset + 5, 2);
							data[offset + 9] = (byte)lastColumn;
						}
						else if (firstRow >= destRow && lastRow <= destLastRow && firstColumn >= destColumn && lastColumn <= destLastColumn)
						{
							data[offset] = (byte)(data[offset] + 2);
						}
					}
					offset += 11;
					break;
				}
				default:
					// An unlisted token byte stops the walk at once, and every byte after it stays
					// unpatched.
					return;
			}
		}
	}
}
