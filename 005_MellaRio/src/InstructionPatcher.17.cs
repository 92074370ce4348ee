/*
 * Walks a byte-coded formula token buffer and rewrites, in place, the cell and area references
 * inside a source block so they point at the same relative cells of a target block. Each token's
 * first byte sets how many bytes to skip, and only reference tokens are read or patched.
 * References with an extern sheet index are patched only when that index resolves to this sheet.
 * References already inside the target block but outside the source are retagged by changing their
 * token byte.
 */
using System;

internal partial class InstructionPatcher
{
	internal static void RelocateInstructions(CellBounds bounds, int targetRow, int targetColumn, Worksheet2 sheet, bool relocateReferences, byte[] data, int offset, int end)
	{
		// An offset of -1 means the buffer begins with a two-byte length of the token data, so the
		// walk starts after it; a prefix of 30 gives offset 2 and end 32.
		if (offset == -1)
		{
			offset = 2;
			end = BitConverter.ToUInt16(data, 0) + offset;
		}
		// Last row and column of the target block, sized like the source. The code uses
		// bounds.Left..Right as the row range and Top..Bottom as the column range, so rows 5..9
		// with targetRow 20 give lastTargetRow 24.
		int lastTargetRow = targetRow + bounds.Right - bounds.Left;
		int lastTargetColumn = targetColumn + bounds.Bottom - bounds.Top;
		while (offset < end)
		{
			byte token = data[offset];
			switch (token)
			{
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
				// Length byte then flag byte; a non-zero flag means two bytes per unit, so length
				// 4 skips 11 bytes instead of 7.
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
				// Attribute 4 carries a 16-bit count of two-byte entries after a six-byte header;
				// any other attribute is a fixed 4 bytes.
				if (attribute == 4)
				{
					ushort count = BitConverter.ToUInt16(data, offset + 2);
					offset += 2 * count + 6;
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
				// Single cell: 16-bit row at offset+1, column byte at offset+3. When
				// relocateReferences is false the token is only skipped.
				if (relocateReferences)
				{
					int row = BitConverter.ToUInt16(data, offset + 1);
					byte column = data[offset + 3];
					if (row >= bounds.Left && row <= bounds.Right && column >= bounds.Top && column <= bounds.Bottom)
					{
						// Shifted by the block's offset: row 7 in source rows 5..9 with targetRow
						// 20 becomes 22.
						row = targetRow + row - bounds.Left;
						column = (byte)(targetColumn + column - bounds.Top);
						Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 1, 2);
						data[offset + 3] = column;
					}
					else if (row >= targetRow && row <= lastTargetRow && column >= targetColumn && column <= lastTargetColumn)
					{
						// Adding 6 gives 42, 74 or 106, which the walk also skips as 5 bytes, so
						// the stream length is unchanged.
						data[offset] = (byte)(data[offset] + 6);
					}
				}
				offset += 5;
				break;
			case 37:
			case 69:
			case 101:
				if (relocateReferences)
				{
					int firstRow = BitConverter.ToUInt16(data, offset + 1);
					byte firstColumn = data[offset + 5];
					int lastRow = BitConverter.ToUInt16(data, offset + 3);
					int lastColumn = data[offset + 7];
					// An area moves only when it lies wholly inside the source bounds; one that
					// straddles an edge is not moved.
					if (firstRow >= bounds.Left && lastRow <= bounds.Right && firstColumn >= bounds.Top && lastColumn <= bounds.Bottom)
					{
						firstRow = targetRow + firstRow - bounds.Left;
						firstColumn = (byte)(targetColumn + firstColumn - bounds.Top);
						Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, offset + 1, 2);
						data[offset + 5] = firstColumn;
						lastRow = targetRow + lastRow - bounds.Left;
						lastColumn = (byte)(targetColumn + lastColumn - bounds.Top);
						Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, offset + 3, 2);
						data[offset + 7] = (byte)lastColumn;
					}
					else if (firstRow >= targetRow && lastRow <= lastTargetRow && firstColumn >= targetColumn && lastColumn <= lastTargetColumn)
					{
						// Adding 6 gives 43, 75 or 107, which also span 9 bytes.
						data[offset] = (byte)(data[offset] + 6);
					}
				}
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
			case 43:
			case 75:
			case 107:
				offset += 9;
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
				int externIndex = BitConverter.ToUInt16(data, offset + 1);
				// Only references whose extern index resolves to the sheet being edited are moved
				// or retagged.
				if (sheet.GetWorkbook().GetExternSheets().GetSheetIndex(externIndex) == sheet.GetIndex())
				{
					int row = BitConverter.ToUInt16(data, offset + 3);
					byte column = data[offset + 5];
					if (row >= bounds.Left && row <= bounds.Right && column >= bounds.Top && column <= bounds.Bottom)
					{
						row = targetRow + row - bounds.Left;
						column = (byte)(targetColumn + column - bounds.Top);
						Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 3, 2);
						data[offset + 5] = column;
					}
					else if (row >= targetRow && row <= lastTargetRow && column >= targetColumn && column <= lastTargetColumn)
					{
						// Here the retag adds 2, giving 60, 92 or 124, still skipped as 7 bytes.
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
				int externIndex = BitConverter.ToUInt16(data, offset + 1);
				if (sheet.GetWorkbook().GetExternSheets().GetSheetIndex(externIndex) == sheet.GetIndex())
				{
					int firstRow = BitConverter.ToUInt16(data, offset + 3);
					byte firstColumn = data[offset + 7];
					int lastRow = BitConverter.ToUInt16(data, offset + 5);
					int lastColumn = data[offset + 9];
					if (firstRow >= bounds.Left && lastRow <= bounds.Right && firstColumn >= bounds.Top && lastColumn <= bounds.Bottom)
					{
						firstRow = targetRow + firstRow - bounds.Left;
						firstColumn = (byte)(targetColumn + firstColumn - bounds.Top);
						Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, offset + 3, 2);
						data[offset + 7] = firstColumn;
						lastRow = targetRow + lastRow - bounds.Left;
						lastColumn = (byte)(targetColumn + lastColumn - bounds.Top);
						Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, offset + 5, 2);
						data[offset + 9] = (byte)lastColumn;
					}
					else if (firstRow >= targetRow && lastRow <= lastTargetRow && firstColumn >= targetColumn && lastColumn <= lastTargetColumn)
					{
						// Adding 2 gives 61, 93 or 125, still 11 bytes.
						data[offset] = (byte)(data[offset] + 2);
					}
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
				// An unrecognised token ends the walk, so any references after it stay unchanged.
				return;
			}
		}
	}
}
