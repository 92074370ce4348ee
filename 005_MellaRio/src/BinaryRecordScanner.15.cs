/*
 * Walks a byte-coded token stream and rewrites fields inside `data` in place, without changing its
 * length. `RelinkBranches` renumbers two-byte name indices through `nameMap` and sheet indices
 * through `sheetMap`. `RebaseInstructions` shifts flagged row and column fields by given deltas.
 * Both use the same walk: read a token byte, then skip that token's fixed or encoded length,
 * stopping at `end` or at the first unlisted token. Passing -1 as `offset` makes either method
 * read a two-byte length prefix at position 0 and scan the bytes after it.
 */
using System;
using System.Collections;

partial class BinaryRecordScanner
{
	/// <summary>
	/// Name indices are stored 1-based, so each is made 0-based for the lookup and 1-based again
	/// when written. For example, stored 5 looks up key 4, and a mapping to 2 writes back 3. Names
	/// with no entry, mapped to themselves or mapped to a negative value keep their bytes.
	/// </summary>
	internal static void RelinkBranches(byte[] data, int offset, int end, Hashtable sheetMap, Hashtable nameMap)
	{
		byte length;
		byte attribute;
		int index;
		int mappedIndex;

		// For example, prefix bytes 0A 00 give end 12, so positions 2 through 11 are scanned.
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
				case 2:
					offset += 5;
					break;

				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
				case 11: case 12: case 13: case 14: case 15: case 16: case 17:
				case 18: case 19: case 20: case 21: case 22:
					offset++;
					break;

				// The byte at +1 is a character count, and a nonzero byte at +2 means two bytes
				// per character: a count of 4 with the flag set spans 3 + 8 = 11 bytes.
				case 23:
					length = data[offset + 1];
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
					attribute = data[offset + 1];
					if (attribute == 4)
					{
						// Attribute 4 carries a ushort count at +2 followed by that many two-byte
						// entries, e.g. count 3 spans 6 + 6 = 12 bytes.
						offset += BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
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
					index = BitConverter.ToUInt16(data, offset + 1) - 1;
					if (nameMap[index] != null)
					{
						mappedIndex = (int)nameMap[index];
						if (mappedIndex != index && mappedIndex >= 0)
						{
							Array.Copy(BitConverter.GetBytes((ushort)(mappedIndex + 1)), 0, data, offset + 1, 2);
						}
					}
					offset += 5;
					break;

				case 36: case 68: case 100:
				case 42: case 44: case 74: case 76: case 106: case 108:
					offset += 5;
					break;

				case 31:
				case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
					offset += 9;
					break;

				case 32: case 64: case 96:
					offset += 8;
					break;

				case 38: case 70: case 102:
				case 39: case 71: case 103:
				case 40: case 72: case 104:
					offset += 7;
					break;

				case 57: case 89: case 121:
					// In these tokens the name index sits two bytes later, at +3, than in the
					// tokens above.
					index = BitConverter.ToUInt16(data, offset + 3) - 1;
					if (nameMap[index] != null)
					{
						mappedIndex = (int)nameMap[index];
						if (mappedIndex != index && mappedIndex >= 0)
						{
							Array.Copy(BitConverter.GetBytes((ushort)(mappedIndex + 1)), 0, data, offset + 3, 2);
						}
					}
					offset += 7;
					break;

				case 58: case 60: case 90: case 92: case 122: case 124:
					index = BitConverter.ToUInt16(data, offset + 1);
					// Sheet keys are the raw stored values, with no 1-based shift, and any sheet
					// missing from the map is written as 0.
					index = sheetMap[index] == null ? 0 : (int)sheetMap[index];
					Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
					offset += 7;
					break;

				case 59: case 61: case 91: case 93: case 123: case 125:
					index = BitConverter.ToUInt16(data, offset + 1);
					index = sheetMap[index] == null ? 0 : (int)sheetMap[index];
					Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
					offset += 11;
					break;

				// An unlisted token ends the scan early and leaves the remaining bytes unedited.
				default:
					return;
			}
		}
	}

	/// <summary>
	/// Only tokens 44/76/108, which hold one row and column, and 45/77/109, which hold two, are
	/// edited. A flag byte's bit 128 selects its row for shifting and bit 64 its column. Shifted
	/// rows wrap at 65536 and columns at 256.
	/// </summary>
	internal static void RebaseInstructions(byte[] data, int offset, int end, int rowDelta, int columnDelta)
	{
		byte length;
		byte attribute;
		int row;
		int column;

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
				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
				case 11: case 12: case 13: case 14: case 15: case 16: case 17:
				case 18: case 19: case 20: case 21: case 22:
					offset++;
					break;

				case 23:
					length = data[offset + 1];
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
					attribute = data[offset + 1];
					if (attribute == 4)
					{
						offset += BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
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
				case 36: case 68: case 100:
				case 42: case 74: case 106:
					offset += 5;
					break;

				case 31:
				case 37: case 43: case 69: case 75: case 101: case 107:
					offset += 9;
					break;

				case 32: case 64: case 96:
					offset += 8;
					break;

				case 38: case 70: case 102:
				case 39: case 71: case 103:
				case 40: case 72: case 104:
				case 57: case 89: case 121:
				case 58: case 60: case 90: case 92: case 122: case 124:
					offset += 7;
					break;

				case 59: case 61: case 91: case 93: case 123: case 125:
					offset += 11;
					break;

				case 44: case 76: case 108:
					// Mask 247 clears bit 8 of the token byte, so 44 becomes 36, 76 becomes 68 and
					// 108 becomes 100; the token length of 5 is unchanged.
					data[offset] &= 247;
					if ((data[offset + 4] & 128) != 0)
					{
						// Example: row 65530 with delta 10 gives 65540, which wraps to 4.
						row = BitConverter.ToUInt16(data, offset + 1) + rowDelta;
						if (row > 65535)
						{
							row -= 65536;
						}
						Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 1, 2);
					}
					if ((data[offset + 4] & 64) != 0)
					{
						// Example: column 250 with delta 10 gives 260, which wraps to 4.
						column = data[offset + 3] + columnDelta;
						if (column > 255)
						{
							column -= 256;
						}
						data[offset + 3] = (byte)column;
					}
					offset += 5;
					break;

				// The layout is first row at +1, second row at +3, and first and second column at
				// +5 and +7. The flag byte for the first corner is at +6 and for the second at +8.
				case 45: case 77: case 109:
					data[offset] &= 247;
					if ((data[offset + 6] & 128) != 0)
					{
						row = BitConverter.ToUInt16(data, offset + 1) + rowDelta;
						if (row > 65535)
						{
							row -= 65536;
						}
						Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 1, 2);
					}
					if ((data[offset + 6] & 64) != 0)
					{
						column = data[offset + 5] + columnDelta;
						if (column > 255)
						{
							column -= 256;
						}
						data[offset + 5] = (byte)column;
					}
					if ((data[offset + 8] & 128) != 0)
					{
						row = BitConverter.ToUInt16(data, offset + 3) + rowDelta;
						if (row > 65535)
						{
							row -= 65536;
						}
						Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 3, 2);
					}
					if ((data[offset + 8] & 64) != 0)
					{
						column = data[offset + 7] + columnDelta;
						if (column > 255)
						{
							column -= 256;
						}
						data[offset + 7] = (byte)column;
					}
					offset += 9;
					break;

				default:
					return;
			}
		}
	}
}
