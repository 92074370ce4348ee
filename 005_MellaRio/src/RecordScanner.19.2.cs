/*
 * Walks a byte stream of one-byte tokens, each followed by an operand whose size is fixed by the
 * token or read from the stream, moving an offset token by token until it reaches the end bound.
 * The three methods repeat nearly the same size table, so a change to one token's length must be
 * made in each switch or that walk loses step with the stream. IsValidSegment looks for one token
 * group whose flagged row, shifted by rowOffset, falls inside the range's row bounds. IsValidBlock
 * reports whether any token of a small set appears at all. ReadIntegerList gathers 32-bit integers
 * carried by one token form, and any token it does not list ends its walk early.
 */
using System;
using System.Collections;

internal partial class RecordScanner
{
	/// <summary>
	/// Returns true at the first token of group 44/76/108 that passes the row test below, and false
	/// if the walk reaches end or meets an unlisted token; columnOffset is not read.
	/// </summary>
	internal static bool IsValidSegment(byte[] data, int offset, int end, int rowOffset, int columnOffset, CellRange4 range)
	{
		// An offset of -1 means the stream starts with its own 16-bit length, so with data[0..1] =
		// 10,0 the walk covers bytes 2 through 11 (end = 12).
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
			case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
			case 19: case 20: case 21: case 22:
				offset++;
				break;
			// The length byte counts characters, and a nonzero flag byte means two bytes each:
			// length 5 with flag 1 skips 13 bytes, with flag 0 skips 8.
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
				byte grbit = data[offset + 1];
				// Only grbit 4 carries a trailing block whose size is read at offset+4; size 6
				// advances 10 bytes, any other grbit a fixed 4.
				if (grbit == 4)
				{
					ushort size = BitConverter.ToUInt16(data, offset + 4);
					offset += size + 4;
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
			case 36:
			case 68:
			case 100:
				offset += 5;
				break;
			case 37:
			case 43:
			case 69:
			case 75:
			case 101:
			case 107:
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
			case 74:
			case 106:
				offset += 5;
				break;
			case 44:
			case 76:
			case 108:
				// Only tokens whose byte at offset+4 has its high bit set take part in the row
				// test; others are skipped like plain 5-byte tokens.
				if ((data[offset + 4] & 0x80) != 0)
				{
					int row = BitConverter.ToUInt16(data, offset + 1);
					// Row 0 is excluded, and the shifted row must stay below 65535 before it is
					// compared.
					if (row != 0 && row + rowOffset < 65535)
					{
						int rwLast = row + rowOffset;
						// The bounds are inclusive: row 10 with rowOffset 5 gives 15, which
						// matches a range of 12..20 but not 16..20.
						if (rwLast >= range.acpk && rwLast <= range.acpl)
						{
							return true;
						}
					}
				}
				// A token that fails the test does not stop the scan; later tokens may still
				// match.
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
			case 58:
			case 90:
			case 122:
			case 60:
			case 92:
			case 124:
				offset += 7;
				break;
			case 59:
			case 91:
			case 123:
			case 61:
			case 93:
			case 125:
				offset += 11;
				break;
			default:
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Same walk as IsValidSegment, but reaching any token of group 44/45/76/77/108/109 returns
	/// true at once, with no row or range check.
	/// </summary>
	internal static bool IsValidBlock(byte[] data, int offset, int end)
	{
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
			case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
			case 19: case 20: case 21: case 22:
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
				byte grbit = data[offset + 1];
				if (grbit == 4)
				{
					ushort cbRecord = BitConverter.ToUInt16(data, offset + 4);
					offset += cbRecord + 4;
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
			case 36:
			case 68:
			case 100:
				offset += 5;
				break;
			case 37:
			case 43:
			case 69:
			case 75:
			case 101:
			case 107:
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
			case 74:
			case 106:
				offset += 5;
				break;
			case 44:
			case 45:
			case 76:
			case 77:
			case 108:
			case 109:
				return true;
			case 57:
			case 89:
			case 121:
			case 58:
			case 90:
			case 122:
			case 60:
			case 92:
			case 124:
				offset += 7;
				break;
			case 59:
			case 91:
			case 123:
			case 61:
			case 93:
			case 125:
				offset += 11;
				break;
			default:
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Walks from offset to end with no length prefix and returns every integer found in order,
	/// including duplicates; the list is empty if none occur.
	/// </summary>
	internal static ArrayList ReadIntegerList(byte[] data, int offset, int end)
	{
		ArrayList arrayList = new ArrayList();
		int num = offset;
		while (num < end)
		{
			byte token = data[num];
			switch (token)
			{
			case 1:
				num += 5;
				break;
			case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
			case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
			case 19: case 20: case 21: case 22:
				num++;
				break;
			case 23:
			{
				byte length = data[num + 1];
				if (data[num + 2] != 0)
				{
					num += (ushort)(length * 2 + 3);
				}
				else
				{
					num += (ushort)(length + 3);
				}
				break;
			}
			case 24:
				// Only when the following byte is 29 is an Int32 read at num+2; in either case the
				// token takes 6 bytes.
				if (data[num + 1] == 29)
				{
					arrayList.Add(BitConverter.ToInt32(data, num + 2));
				}
				num += 6;
				break;
			case 25:
			{
				byte grbit = data[num + 1];
				if (grbit == 4)
				{
					// Unlike the two methods above, this reads the count at num + 2 and skips
					// 2 * count + 6.
					ushort iFont = BitConverter.ToUInt16(data, num + 2);
					// A count of 3 advances 12 bytes.
					num += 2 * iFont + 6;
				}
				else
				{
					num += 4;
				}
				break;
			}
			case 28:
			case 29:
				num += 2;
				break;
			case 30:
			case 33:
			case 65:
			case 97:
				num += 3;
				break;
			case 31:
				num += 9;
				break;
			case 32:
			case 64:
			case 96:
				num += 8;
				break;
			case 34:
			case 66:
			case 98:
				num += 4;
				break;
			case 35:
			case 67:
			case 99:
			case 36:
			case 68:
			case 100:
				num += 5;
				break;
			case 37:
			case 69:
			case 101:
				num += 9;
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
				num += 7;
				break;
			case 41:
			case 73:
			case 105:
				num += 3;
				break;
			case 42:
			case 74:
			case 106:
				num += 5;
				break;
			case 43:
			case 75:
			case 107:
				num += 9;
				break;
			case 44:
			case 76:
			case 108:
				num += 5;
				break;
			case 45:
			case 77:
			case 109:
				num += 9;
				break;
			case 57:
			case 89:
			case 121:
			case 58:
			case 90:
			case 122:
			case 60:
			case 92:
			case 124:
				num += 7;
				break;
			case 59:
			case 91:
			case 123:
			case 61:
			case 93:
			case 125:
				num += 11;
				break;
			// An unlisted token, including 2, which the other two methods skip, stops the walk and
			// returns the integers gathered so far.
			default:
				return arrayList;
			}
		}
		return arrayList;
	}
}
