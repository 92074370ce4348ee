/*
 * Shifts row numbers inside a byte stream of tokens and rewrites them in data in place. The loop
 * reads one token byte, handles it, then moves position past the token by a length that is either
 * fixed for that token byte or read from the bytes after it. Rows at or past startRow move by
 * rowCount. Relative rows are read against oldBaseRow and written back against newBaseRow.
 * Scanning stops at end or at the first token byte not listed.
 */
using System;

internal partial class RecordPatcher
{
	internal static void PatchBranchTargets(WorkbookContext context, bool includeLocal, int startRow, int rowCount, int oldBaseRow, int newBaseRow, int position, int end, ref byte[] data)
	{
		// A position of -1 means the stream holds its own length in its first two bytes, so tokens
		// start at offset 2 and end becomes 2 plus that length.
		if (position == -1)
		{
			position = 2;
			end = position + BitConverter.ToUInt16(data, 0);
		}
		while (position < end)
		{
			byte token = data[position];
			switch (token)
			{
			case 1:
				if (includeLocal)
				{
					int row = BitConverter.ToUInt16(data, position + 1);
					// With startRow 10 and rowCount 3, row 12 becomes 15 and row 9 stays; row
					// 65534 becomes 65537, which is clamped to 65535.
					if (row >= startRow)
					{
						row += rowCount;
						if (row > 0xFFFF)
						{
							row = 0xFFFF;
						}
						BitConverter.GetBytes((ushort)row).CopyTo(data, position + 1);
					}
				}
				position += 5;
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
				position++;
				break;
			case 23:
			{
				byte length = data[position + 1];
				// The third byte sets the width of each length unit: with length 5, a nonzero flag
				// skips 5 * 2 + 3 = 13 bytes and a zero flag skips 8.
				if (data[position + 2] != 0)
				{
					position += (ushort)(length * 2 + 3);
				}
				else
				{
					position += (ushort)(length + 3);
				}
				break;
			}
			case 25:
			{
				byte option = data[position + 1];
				// With option 4 a two-byte count follows, and the skip is 2 * count + 6 bytes;
				// every other option is 4 bytes long.
				if (option == 4)
				{
					ushort count = BitConverter.ToUInt16(data, position + 2);
					position += 2 * count + 6;
				}
				else
				{
					position += 4;
				}
				break;
			}
			case 28:
			case 29:
				position += 2;
				break;
			case 30:
			case 33:
			case 65:
			case 97:
			case 41:
			case 73:
			case 105:
				position += 3;
				break;
			case 31:
			case 43:
			case 75:
			case 107:
				position += 9;
				break;
			case 32:
			case 64:
			case 96:
				position += 8;
				break;
			case 34:
			case 66:
			case 98:
				position += 4;
				break;
			case 35:
			case 67:
			case 99:
			case 42:
			case 74:
			case 106:
				position += 5;
				break;
			case 36:
			case 68:
			case 100:
				// The row is touched only when includeLocal is true and the byte at offset 4 has
				// its high bit set; the non-short-circuit & evaluates both sides.
				if (includeLocal & IsHighBitSet(data[position + 4]))
				{
					int row = BitConverter.ToUInt16(data, position + 1);
					if (IsWithinBounds(startRow, rowCount, ref row, 0xFFFF))
					{
						// When IsWithinBounds returns true, the row bytes stay unchanged and the
						// token byte is raised by 6 instead.
						data[position] = (byte)(data[position] + 6);
					}
					else
					{
						BitConverter.GetBytes((ushort)row).CopyTo(data, position + 1);
					}
				}
				position += 5;
				break;
			case 37:
			case 69:
			case 101:
				if (includeLocal)
				{
					int firstRow = BitConverter.ToUInt16(data, position + 1);
					int lastRow = BitConverter.ToUInt16(data, position + 3);
					// The bytes at offsets 6 and 8 go to AdvanceCursors together with each row; a
					// true result again replaces the row writes with a +6 change to the token
					// byte.
					if (AdvanceCursors(startRow, rowCount, ref firstRow, data[position + 6], ref lastRow, data[position + 8], 0xFFFF))
					{
						data[position] = (byte)(data[position] + 6);
					}
					else
					{
						BitConverter.GetBytes((ushort)firstRow).CopyTo(data, position + 1);
						BitConverter.GetBytes((ushort)lastRow).CopyTo(data, position + 3);
					}
				}
				position += 9;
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
			case 57:
			case 89:
			case 121:
			case 60:
			case 92:
			case 124:
				position += 7;
				break;
			case 44:
			case 76:
			case 108:
				if (includeLocal)
				{
					bool rowRelative = IsHighBitSet(data[position + 4]);
					int row;
					if (rowRelative)
					{
						// A relative row is a signed offset from oldBaseRow: with oldBaseRow 100
						// and a stored value of -5, the absolute row is 95.
						row = BitConverter.ToInt16(data, position + 1) + oldBaseRow;
					}
					else
					{
						row = BitConverter.ToUInt16(data, position + 1);
					}
					if (IsWithinBounds(startRow, rowCount, ref row, 0xFFFF))
					{
						data[position] = (byte)(data[position] - 2);
					}
					else if (rowRelative)
					{
						// The shifted row is stored as an offset from newBaseRow, so row 98 with
						// newBaseRow 103 is written as -5.
						BitConverter.GetBytes((short)(row - newBaseRow)).CopyTo(data, position + 1);
					}
					else
					{
						BitConverter.GetBytes((ushort)row).CopyTo(data, position + 1);
					}
				}
				position += 5;
				break;
			case 45:
			case 77:
			case 109:
				if (includeLocal)
				{
					bool firstRelative = IsHighBitSet(data[position + 6]);
					bool lastRelative = IsHighBitSet(data[position + 8]);
					int firstRow;
					int lastRow;
					if (firstRelative)
					{
						firstRow = BitConverter.ToInt16(data, position + 1) + oldBaseRow;
					}
					else
					{
						firstRow = BitConverter.ToUInt16(data, position + 1);
					}
					if (lastRelative)
					{
						lastRow = BitConverter.ToInt16(data, position + 3) + oldBaseRow;
					}
					else
					{
						lastRow = BitConverter.ToUInt16(data, position + 3);
					}
					if (AdvanceBounds(startRow, rowCount, ref firstRow, ref lastRow, 0xFFFF))
					{
						// A true result lowers the token byte by 2 and leaves both rows unwritten;
						// otherwise each end is written according to its own relative flag.
						data[position] = (byte)(data[position] - 2);
					}
					else
					{
						if (firstRelative)
						{
							BitConverter.GetBytes((short)(firstRow - newBaseRow)).CopyTo(data, position + 1);
						}
						else
						{
							BitConverter.GetBytes((ushort)firstRow).CopyTo(data, position + 1);
						}
						if (lastRelative)
						{
							BitConverter.GetBytes((short)(lastRow - newBaseRow)).CopyTo(data, position + 3);
						}
						else
						{
							BitConverter.GetBytes((ushort)lastRow).CopyTo(data, position + 3);
						}
					}
				}
				position += 9;
				break;
			case 58:
			case 90:
			case 122:
			{
				int sheetIndex = BitConverter.ToUInt16(data, position + 1);
				// The row is patched only when the value found for the sheet index through context
				// equals context.lpx() and offset 6 has its high bit set; includeLocal is not
				// consulted.
				if (context.lnj().tcx().meh(sheetIndex) == context.lpx() && IsHighBitSet(data[position + 6]))
				{
					int row = BitConverter.ToUInt16(data, position + 3);
					if (IsWithinBounds(startRow, rowCount, ref row, 0xFFFF))
					{
						data[position] = (byte)(data[position] + 2);
					}
					else
					{
						BitConverter.GetBytes((ushort)row).CopyTo(data, position + 3);
					}
				}
				position += 7;
				break;
			}
			case 59:
			case 91:
			case 123:
			{
				int sheetIndex = BitConverter.ToUInt16(data, position + 1);
				// As with the single-row sheet token, but without the high-bit check.
				if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
				{
					int firstRow = BitConverter.ToUInt16(data, position + 3);
					int lastRow = BitConverter.ToUInt16(data, position + 5);
					if (AdvanceCursors(startRow, rowCount, ref firstRow, data[position + 8], ref lastRow, data[position + 10], 0xFFFF))
					{
						data[position] = (byte)(data[position] + 2);
					}
					else
					{
						BitConverter.GetBytes((ushort)firstRow).CopyTo(data, position + 3);
						BitConverter.GetBytes((ushort)lastRow).CopyTo(data, position + 5);
					}
				}
				position += 11;
				break;
			}
			case 61:
			case 93:
			case 125:
				position += 11;
				break;
			// An unlisted token byte ends the scan at once and leaves the rest of the stream
			// unpatched.
			default:
				return;
			}
		}
	}
}
