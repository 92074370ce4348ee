/*
 * Scans a byte buffer of variable-length tokens and rewrites some of their fields in place;
 * nothing is returned. Each method reads the leading byte of a token, picks that token's size from
 * a fixed table and steps past it. RemapReferences swaps name and sheet indices through lookup
 * tables, and AdjustValues shifts row and column fields by given offsets. Both treat a start
 * position of -1 as "read a 16-bit length from offset 0 and scan the bytes after it". Both stop as
 * soon as they meet a token their switch does not list.
 */
using System;
using System.Collections;

internal partial class RecordParser
{
	/// <summary>
	/// Rewrites index fields in data using Hashtables keyed by boxed ints; any stored value is cast
	/// straight to int, so both maps must hold int values.
	/// </summary>
	internal static void RemapReferences(byte[] data, int position, int end, Hashtable referenceMap, Hashtable nameMap)
	{
		// For example, if data begins 0x0A 0x00, the length is 10, the scan starts at offset 2 and
		// end becomes 12.
		if (position == -1)
		{
			position = 2;
			end = BitConverter.ToUInt16(data, 0) + position;
		}
		// A token whose size runs past end is still skipped in full, so the loop can stop with
		// position beyond end.
		while (position < end)
		{
			byte token = data[position];
			switch (token)
			{
				case 1:
				case 2:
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
					// The flag byte doubles the length. With length 5, a nonzero flag skips 5*2+3
					// = 13 bytes and a zero flag skips 5+3 = 8.
					byte length = data[position + 1];
					if (data[position + 2] != 0)
					{
						position += length * 2 + 3;
					}
					else
					{
						position += length + 3;
					}
					break;
				}
				case 25:
				{
					byte options = data[position + 1];
					// When the byte after the token is 4, a 16-bit count at position+2 sets the
					// size: count 3 gives 3*2+6 = 12 bytes. Any other value skips 4 bytes.
					if (options == 4)
					{
						position += BitConverter.ToUInt16(data, position + 2) * 2 + 6;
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
					position += 3;
					break;
				case 31:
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
				{
					// The stored index is one-based, so it is lowered for the lookup and raised
					// again on write. Stored 5 gives key 4; if the map returns 7, the field
					// becomes 8. A missing key, a negative value or an unchanged value leaves the
					// bytes as they are.
					int nameIndex = BitConverter.ToUInt16(data, position + 1) - 1;
					if (nameMap[nameIndex] != null)
					{
						int newIndex = (int)nameMap[nameIndex];
						if (newIndex != nameIndex && newIndex >= 0)
						{
							Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, position + 1, 2);
						}
					}
					position += 5;
					break;
				}
				case 36:
				case 68:
				case 100:
					position += 5;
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
					position += 7;
					break;
				case 41:
				case 73:
				case 105:
					position += 3;
					break;
				case 42:
				case 44:
				case 74:
				case 76:
				case 106:
				case 108:
					position += 5;
					break;
				case 57:
				case 89:
				case 121:
				{
					// Works like the token 35 case, but the one-based index sits at position+3
					// instead of position+1.
					int nameIndex = BitConverter.ToUInt16(data, position + 3) - 1;
					if (nameMap[nameIndex] != null)
					{
						int newIndex = (int)nameMap[nameIndex];
						if (newIndex != nameIndex && newIndex >= 0)
						{
							Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, position + 3, 2);
						}
					}
					position += 7;
					break;
				}
				case 58:
				case 60:
				case 90:
				case 92:
				case 122:
				case 124:
				{
					// Unlike name indices, this one is used as its own key. A missing key writes
					// 0, so this field is always rewritten. A mapped value above 65535 is
					// truncated by the ushort cast.
					int sheetIndex = BitConverter.ToUInt16(data, position + 1);
					if (referenceMap[sheetIndex] != null)
					{
						sheetIndex = (int)referenceMap[sheetIndex];
					}
					else
					{
						sheetIndex = 0;
					}
					Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, position + 1, 2);
					position += 7;
					break;
				}
				case 59:
				case 61:
				case 91:
				case 93:
				case 123:
				case 125:
				{
					int sheetIndex = BitConverter.ToUInt16(data, position + 1);
					if (referenceMap[sheetIndex] != null)
					{
						sheetIndex = (int)referenceMap[sheetIndex];
					}
					else
					{
						sheetIndex = 0;
					}
					Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, position + 1, 2);
					position += 11;
					break;
				}
				default:
					return;
			}
		}
	}

	/// <summary>
	/// Only tokens 44/76/108 and 45/77/109 are modified. Every other listed token is just skipped,
	/// using the same sizes as RemapReferences.
	/// </summary>
	internal static void AdjustValues(byte[] data, int position, int end, int rowOffset, int columnOffset)
	{
		if (position == -1)
		{
			position = 2;
			end = BitConverter.ToUInt16(data, 0) + position;
		}
		while (position < end)
		{
			byte token = data[position];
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
					position++;
					break;
				case 23:
				{
					byte length = data[position + 1];
					if (data[position + 2] != 0)
					{
						position += length * 2 + 3;
					}
					else
					{
						position += length + 3;
					}
					break;
				}
				case 25:
				{
					byte options = data[position + 1];
					if (options == 4)
					{
						position += BitConverter.ToUInt16(data, position + 2) * 2 + 6;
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
					position += 3;
					break;
				case 31:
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
					position += 5;
					break;
				case 36:
				case 68:
				case 100:
					position += 5;
					break;
				case 37:
				case 43:
				case 69:
				case 75:
				case 101:
				case 107:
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
					position += 7;
					break;
				case 41:
				case 73:
				case 105:
					position += 3;
					break;
				case 42:
				case 74:
				case 106:
					position += 5;
					break;
				case 44:
				case 76:
				case 108:
				{
					// Masking with 247 clears the 8 bit of the token byte itself before any field
					// is shifted.
					data[position] &= 247;
					// The byte at position+4 holds flags: 128 enables the row shift and 64 the
					// column shift. Rows wrap past 65535: row 65530 with offset 10 gives 65540,
					// which becomes 4.
					if ((data[position + 4] & 128) != 0)
					{
						int row = BitConverter.ToUInt16(data, position + 1) + rowOffset;
						if (row > 65535)
						{
							row -= 65536;
						}
						Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
					}
					if ((data[position + 4] & 64) != 0)
					{
						// Columns are a single byte and wrap past 255: column 250 with offset 10
						// becomes 4.
						int column = data[position + 3] + columnOffset;
						if (column > 255)
						{
							column -= 256;
						}
						data[position + 3] = (byte)column;
					}
					position += 5;
					break;
				}
				case 45:
				case 77:
				case 109:
				{
					data[position] &= 247;
					// This form holds two cells. Their rows are at +1 and +3 and their columns at
					// +5 and +7. The flag byte at +6 controls the first row and column, and the
					// one at +8 controls the second.
					if ((data[position + 6] & 128) != 0)
					{
						int row = BitConverter.ToUInt16(data, position + 1) + rowOffset;
						if (row > 65535)
						{
							row -= 65536;
						}
						Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
					}
					if ((data[position + 6] & 64) != 0)
					{
						int column = data[position + 5] + columnOffset;
						if (column > 255)
						{
							column -= 256;
						}
						data[position + 5] = (byte)column;
					}
					if ((data[position + 8] & 128) != 0)
					{
						int row = BitConverter.ToUInt16(data, position + 3) + rowOffset;
						if (row > 65535)
						{
							row -= 65536;
						}
						Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 3, 2);
					}
					if ((data[position + 8] & 64) != 0)
					{
						int column = data[position + 7] + columnOffset;
						if (column > 255)
						{
							column -= 256;
						}
						data[position + 7] = (byte)column;
					}
					position += 9;
					break;
				}
				case 57:
				case 89:
				case 121:
					position += 7;
					break;
				case 58:
				case 60:
				case 90:
				case 92:
				case 122:
				case 124:
					position += 7;
					break;
				case 59:
				case 61:
				case 91:
				case 93:
				case 123:
				case 125:
					position += 11;
					break;
				default:
					return;
			}
		}
	}
}
