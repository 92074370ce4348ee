/*
 * Walks a buffer of tagged, variable-length records and shifts the row and column values stored in
 * some of them, in place, by rowDelta and columnDelta. Each record's first byte picks both its
 * length and whether it holds coordinates. Adjusted values are clamped to 0 through maxRow or
 * maxColumn and written back through ValueCodec. A delta of zero leaves that coordinate untouched,
 * and the walk stops at end or at the first unrecognised tag.
 */
using System;

internal partial class RecordPatcher
{
	internal static void WalkRecords(int reserved, int rowDelta, int minRow, int baseColumn, int columnDelta, int minColumn, byte[] data, int start, int end)
	{
		const int maxRow = 1048575;
		const int maxColumn = 16383;
		// A start of -1 means the buffer begins with a four-byte length; for example, a stored
		// length of 20 makes the walk cover offsets 4 through 23.
		int index = start;
		if (index == -1)
		{
			index = 4;
			end = index + BitConverter.ToInt32(data, 0);
		}
		while (index < end)
		{
			byte flags;
			int row;
			int column;
			switch (data[index])
			{
			// Row is a four-byte value at index+1, clamped to 0..maxRow; the column at index+5 is
			// set to baseColumn rather than shifted.
			case 1:
				if (rowDelta != 0)
				{
					row = BitConverter.ToInt32(data, index + 1) + rowDelta;
					if (row < 0)
					{
						row = 0;
					}
					else if (row > maxRow)
					{
						row = maxRow;
					}
					ValueCodec.WriteIntOffset(data, index + 1, row, 0, true, false);
				}
				if (columnDelta != 0)
				{
					ValueCodec.WriteShortOffset(data, index + 5, baseColumn, 0, true, false);
				}
				index += 7;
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
				index++;
				break;
			case 23:
				// Variable length: the ushort at index+1 counts two-byte units after a three-byte
				// header, so a count of 5 skips 13 bytes.
				index += BitConverter.ToUInt16(data, index + 1) * 2 + 3;
				break;
			case 25:
				// Only when the byte after the tag is 4 does a ushort count at index+2 follow; a
				// count of 3 then skips 12 bytes, otherwise the record is four bytes.
				if (data[index + 1] == 4)
				{
					index += BitConverter.ToUInt16(data, index + 2) * 2 + 6;
				}
				else
				{
					index += 4;
				}
				break;
			case 28:
			case 29:
				index += 2;
				break;
			case 30:
			case 33:
			case 41:
			case 65:
			case 73:
			case 97:
			case 105:
				index += 3;
				break;
			case 34:
			case 66:
			case 98:
				index += 4;
				break;
			case 35:
			case 67:
			case 99:
				index += 5;
				break;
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
				index += 7;
				break;
			case 31:
			case 60:
			case 92:
			case 124:
				index += 9;
				break;
			case 43:
			case 45:
			case 75:
			case 77:
			case 107:
			case 109:
				index += 13;
				break;
			case 32:
			case 61:
			case 64:
			case 93:
			case 96:
			case 125:
				index += 15;
				break;
			case 36:
			case 68:
			case 100:
				// The two high bits of byte index+6 are kept so they can be ORed back after the
				// writes below, in case a write touches that byte.
				flags = (byte)(data[index + 6] & 0xC0);
				if (rowDelta != 0 && IsHighBitSet(flags))
				{
					row = BitConverter.ToInt32(data, index + 1) + rowDelta;
					if (row < 0)
					{
						// A shift below zero does not clamp; the tag is raised by 6 and the
						// coordinate is left as it was. Tags 36, 68 and 100 become 42, 74 and 106,
						// which later walks only skip as seven-byte records. A row already written
						// stays written when only the column goes negative.
						data[index] = (byte)(data[index] + 6);
						index += 7;
						break;
					}
					if (row > maxRow)
					{
						row = maxRow;
					}
					ValueCodec.WriteIntOffset(data, index + 1, row, 0, false, false);
				}
				if (columnDelta != 0 && IsBit6Set(flags))
				{
					column = ValueCodec.ReadShortRef(data, index + 5) + columnDelta;
					if (column < 0)
					{
						data[index] = (byte)(data[index] + 6);
						index += 7;
						break;
					}
					if (column > maxColumn)
					{
						column = maxColumn;
					}
					ValueCodec.WriteShortColumn(data, index + 5, column, 0, false, false);
				}
				data[index + 6] |= flags;
				index += 7;
				break;
			case 37:
			case 69:
			case 101:
				if (rowDelta != 0)
				{
					// Two row values at index+1 and index+5, each governed by its own flag byte at
					// index+10 and index+12, are clamped to 0..maxRow rather than retagged.
					if (IsHighBitSet(data[index + 10]))
					{
						row = BitConverter.ToInt32(data, index + 1) + rowDelta;
						if (row > maxRow)
						{
							row = maxRow;
						}
						else if (row < 0)
						{
							row = 0;
						}
						ValueCodec.WriteIntOffset(data, index + 1, row, 0, false, false);
					}
					if (IsHighBitSet(data[index + 12]))
					{
						row = BitConverter.ToInt32(data, index + 5) + rowDelta;
						if (row > maxRow)
						{
							row = maxRow;
						}
						else if (row < 0)
						{
							row = 0;
						}
						ValueCodec.WriteIntOffset(data, index + 5, row, 0, false, false);
					}
				}
				if (columnDelta != 0)
				{
					// Columns sit at index+9 and index+11; each flag byte's high bits are ORed
					// back after its write.
					flags = (byte)(data[index + 10] & 0xC0);
					if (IsBit6Set(flags))
					{
						column = ValueCodec.ReadShortRef(data, index + 9) + columnDelta;
						if (column < 0)
						{
							column = 0;
						}
						else if (column > maxColumn)
						{
							column = maxColumn;
						}
						ValueCodec.WriteShortColumn(data, index + 9, column, 0, false, false);
						data[index + 10] |= flags;
					}
					flags = (byte)(data[index + 12] & 0xC0);
					if (IsBit6Set(flags))
					{
						column = ValueCodec.ReadShortRef(data, index + 11) + columnDelta;
						if (column < 0)
						{
							column = 0;
						}
						else if (column > maxColumn)
						{
							column = maxColumn;
						}
						ValueCodec.WriteShortColumn(data, index + 11, column, 0, false, false);
						data[index + 12] |= flags;
					}
				}
				index += 13;
				break;
			case 58:
			case 90:
			case 122:
				if (rowDelta != 0)
				{
					// A single row at index+3 and column at index+7 share the flag byte at
					// index+8.
					flags = (byte)(data[index + 8] & 0xC0);
					if (IsHighBitSet(flags))
					{
						row = BitConverter.ToInt32(data, index + 3) + rowDelta;
						if (row > maxRow)
						{
							row = maxRow;
						}
						else if (row < 0)
						{
							row = 0;
						}
						ValueCodec.WriteIntOffset(data, index + 3, row, 0, false, false);
					}
				}
				if (columnDelta != 0)
				{
					flags = (byte)(data[index + 8] & 0xC0);
					if (IsBit6Set(flags))
					{
						column = ValueCodec.ReadShortRef(data, index + 7) + columnDelta;
						if (column > maxColumn)
						{
							column = maxColumn;
						}
						else if (column < 0)
						{
							column = 0;
						}
						ValueCodec.WriteShortColumn(data, index + 7, column, 0, false, false);
						data[index + 8] |= flags;
					}
				}
				index += 9;
				break;
			case 59:
			case 91:
			case 123:
				if (rowDelta != 0)
				{
					flags = (byte)(data[index + 12] & 0xC0);
					if (IsHighBitSet(flags))
					{
						row = BitConverter.ToInt32(data, index + 3) + rowDelta;
						if (row > maxRow)
						{
							row = maxRow;
						}
						else if (row < 0)
						{
							row = 0;
						}
						// Only here does a negative shift also respect a floor: with row 10,
						// rowDelta -8 and minRow 5, the row becomes 2 after the 0..maxRow clamp
						// and is then raised to 5.
						if (row < minRow && rowDelta < 0)
						{
							row = minRow;
						}
						ValueCodec.WriteIntOffset(data, index + 3, row, 0, false, false);
					}
					flags = (byte)(data[index + 14] & 0xC0);
					if (IsHighBitSet(flags))
					{
						row = BitConverter.ToInt32(data, index + 7) + rowDelta;
						if (row > maxRow)
						{
							row = maxRow;
						}
						else if (row < 0)
						{
							row = 0;
						}
						if (row < minRow && rowDelta < 0)
						{
							row = minRow;
						}
						ValueCodec.WriteIntOffset(data, index + 7, row, 0, false, false);
					}
				}
				if (columnDelta != 0)
				{
					flags = (byte)(data[index + 12] & 0xC0);
					if (IsBit6Set(flags))
					{
						column = ValueCodec.ReadShortRef(data, index + 11) + columnDelta;
						if (column > maxColumn)
						{
							column = maxColumn;
						}
						else if (column < 0)
						{
							column = 0;
						}
						// The same floor applies to columns via minColumn, after the 0..maxColumn
						// clamp.
						if (column < minColumn && columnDelta < 0)
						{
							column = minColumn;
						}
						ValueCodec.WriteShortColumn(data, index + 11, column, 0, false, false);
						data[index + 12] |= flags;
					}
					flags = (byte)(data[index + 14] & 0xC0);
					if (IsBit6Set(flags))
					{
						column = ValueCodec.ReadShortRef(data, index + 13) + columnDelta;
						if (column > maxColumn)
						{
							column = maxColumn;
						}
						else if (column < 0)
						{
							column = 0;
						}
						if (column < minColumn && columnDelta < 0)
						{
							column = minColumn;
						}
						ValueCodec.WriteShortColumn(data, index + 13, column, 0, false, false);
						data[index + 14] |= flags;
					}
				}
				index += 15;
				break;
			default:
				// An unknown tag ends the walk at once, leaving every later byte unchanged, with
				// no error raised.
				return;
			}
		}
	}
}
