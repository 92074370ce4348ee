/*
 * Walks a stream of tokens, stepping over each one by a size that is fixed per code or read from
 * the token itself. It rewrites row references that fall in the columns of a removed block of
 * rows. References below the block move up by count, and ones inside it get a code of the same
 * size, so later tokens stay aligned. Area references are trimmed through ClipByColumn. The data
 * array is changed in place.
 */
using System;

#pragma warning disable 1591
internal partial class RecordParser
{
	internal static void RelocateBranches(CellRange4 range, int count, Worksheet2 context, bool adjustReferences, byte[] data, int offset, int end)
	{
		int row;
		byte column;
		int lastRow;
		int lastColumn;
		int refIndex = 0;
		byte length;
		byte attrType;
		bool changed;
		bool deleted;
		CellRange4 clipped;

		// With no rows removed, no reference can move.
		if (count == 0)
		{
			return;
		}
		// An offset of -1 means the first two bytes hold the length: with a length of 10, tokens
		// lie at 2 to 11 and end is 12.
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
				case 1:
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
					length = data[offset + 1];
					// A nonzero flag means two bytes per character, so a length of 4 with the flag
					// set spans 4*2+3 = 11 bytes.
					if (data[offset + 2] != 0)
					{
						offset += (ushort)(length * 2 + 3);
					}
					else
					{
						offset += (ushort)(length + 3);
					}
					break;
				case 25:
					attrType = data[offset + 1];
					// Subtype 4 is followed by a count of two-byte entries, so a count of 3 makes
					// the token 12 bytes long.
					if (attrType == 4)
					{
						ushort skip = BitConverter.ToUInt16(data, offset + 2);
						offset += skip * 2 + 6;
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
				case 34:
				case 66:
				case 98:
					offset += 4;
					break;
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
				case 45:
				case 77:
				case 109:
					offset += 9;
					break;
				case 61:
				case 93:
				case 125:
					offset += 11;
					break;
				case 36:
				case 68:
				case 100:
					if (adjustReferences)
					{
						// Taking a block of rows 5 to 7 with count 3 as an example: row 10 becomes
						// 7, row 6 gets the changed code, and row 3 stays as it is. Columns
						// outside the block leave the token untouched.
						row = BitConverter.ToUInt16(data, offset + 1);
						column = data[offset + 3];
						if (column >= range.FirstColumn && column <= range.LastColumn)
						{
							if (row > range.LastRow)
							{
								row -= count;
								Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 1, 2);
							}
							else if (row >= range.FirstRow)
							{
								// Codes 36, 68 and 100 become 42, 74 and 106, which the switch
								// also steps over as 5 bytes.
								data[offset] = (byte)(data[offset] + 6);
							}
						}
					}
					offset += 5;
					break;
				case 37:
				case 43:
				case 69:
				case 75:
				case 101:
				case 107:
					if (adjustReferences)
					{
						row = BitConverter.ToUInt16(data, offset + 1);
						column = data[offset + 5];
						lastRow = BitConverter.ToUInt16(data, offset + 3);
						lastColumn = data[offset + 7];
						clipped = ClipByColumn(range, count, row, (int)column, lastRow, lastColumn, out changed, out deleted);
						if (deleted)
						{
							// Adding 6 gives a code that also has a 9-byte size, so the stream
							// stays aligned. One already in error form keeps its code.
							if ((data[offset] & 0x1F) == 5)
							{
								data[offset] = (byte)(data[offset] + 6);
							}
						}
						else if (changed)
						{
							// Rows are written back only when they moved, but both column bytes
							// are always rewritten from the clipped range.
							if (clipped.FirstRow != row)
							{
								Array.Copy(BitConverter.GetBytes((ushort)clipped.FirstRow), 0, data, offset + 1, 2);
							}
							if (clipped.LastRow != lastRow)
							{
								Array.Copy(BitConverter.GetBytes((ushort)clipped.LastRow), 0, data, offset + 3, 2);
							}
							data[offset + 5] = (byte)clipped.FirstColumn;
							data[offset + 7] = (byte)clipped.LastColumn;
						}
					}
					offset += 9;
					break;
				case 58:
				case 90:
				case 122:
					refIndex = BitConverter.ToUInt16(data, offset + 1);
					// These tokens are adjusted only when their sheet maps to this one, whatever
					// adjustReferences is.
					if (context.GetWorkbook().GetExternSheets().GetSheetIndex(refIndex) == context.GetSheetIndex())
					{
						row = BitConverter.ToUInt16(data, offset + 3);
						column = data[offset + 5];
						if (column >= range.FirstColumn && column <= range.LastColumn)
						{
							if (row > range.LastRow)
							{
								row -= count;
								Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 3, 2);
							}
							else if (row >= range.FirstRow)
							{
								// Codes 58, 90 and 122 become 60, 92 and 124, which the switch
								// also steps over as 7 bytes.
								data[offset] = (byte)(data[offset] + 2);
							}
						}
					}
					offset += 7;
					break;
				case 59:
				case 91:
				case 123:
					refIndex = BitConverter.ToUInt16(data, offset + 1);
					if (context.GetWorkbook().GetExternSheets().GetSheetIndex(refIndex) == context.GetSheetIndex())
					{
						row = BitConverter.ToUInt16(data, offset + 3);
						column = data[offset + 7];
						lastRow = BitConverter.ToUInt16(data, offset + 5);
						lastColumn = data[offset + 9];
						clipped = ClipByColumn(range, count, row, (int)column, lastRow, lastColumn, out changed, out deleted);
						if (deleted)
						{
							// Codes 59, 91 and 123 become 61, 93 and 125, which keep the 11-byte
							// size.
							data[offset] = (byte)(data[offset] + 2);
						}
						else if (changed)
						{
							if (clipped.FirstRow != row)
							{
								Array.Copy(BitConverter.GetBytes((ushort)clipped.FirstRow), 0, data, offset + 3, 2);
							}
							if (clipped.LastRow != lastRow)
							{
								Array.Copy(BitConverter.GetBytes((ushort)clipped.LastRow), 0, data, offset + 5, 2);
							}
							data[offset + 7] = (byte)clipped.FirstColumn;
							data[offset + 9] = (byte)clipped.LastColumn;
						}
					}
					offset += 11;
					break;
				default:
					// An unknown code stops the walk, because its size cannot be known, and the
					// rest of the stream is left unchanged.
					return;
			}
		}
	}
}
