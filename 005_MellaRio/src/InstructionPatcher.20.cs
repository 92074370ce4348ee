/*
 * Three walks over the same byte-coded token stream. Each reads a token byte, advances by a size
 * tied to that token, and stops at `end` or at the first token it has no case for. ValidateRecords
 * reports whether a token 44, 76 or 108 carries a flagged row that falls inside a range.
 * ValidateStructure reports whether any token from 44, 45, 76, 77, 108 or 109 appears at all.
 * ReadInt32Entries gathers the 32-bit values stored after token 24.
 */
using System;
using System.Collections;

internal partial class InstructionPatcher
{
	/// <summary>
	/// Returns true only on the first token 44, 76 or 108 whose row lands inside `range`. Both
	/// reaching `end` and meeting an unknown token return false.
	/// </summary>
	internal static bool ValidateRecords(byte[] data, int pos, int end, int rowOffset, int columnOffset, CellRange4 range)
	{
		// Passing -1 means the stream carries its own length. A little-endian ushort at offset 0
		// gives the byte count, and the walk covers bytes 2 to count+2. For example, leading bytes
		// 0x0A 0x00 give end = 12.
		if (pos == -1)
		{
			pos = 2;
			end = BitConverter.ToUInt16(data, 0) + pos;
		}
		while (pos < end)
		{
			byte token = data[pos];
			switch (token)
			{
				case 1:
				case 2:
					pos += 5;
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
					pos++;
					break;
				case 23:
				{
					// The byte at pos+1 is a count and the byte at pos+2 selects the unit width.
					// With count 5, a nonzero flag steps 5*2+3 = 13 bytes and a zero flag steps
					// 5+3 = 8.
					byte length = data[pos + 1];
					if (data[pos + 2] != 0)
					{
						pos += length * 2 + 3;
					}
					else
					{
						pos += length + 3;
					}
					break;
				}
				case 25:
				{
					byte attribute = data[pos + 1];
					// Only attribute 4 has a variable length, read as a ushort at pos+4. A size of
					// 6 steps 10 bytes, and every other attribute steps 4.
					if (attribute == 4)
					{
						ushort size = BitConverter.ToUInt16(data, pos + 4);
						pos += size + 4;
					}
					else
					{
						pos += 4;
					}
					break;
				}
				case 28:
				case 29:
					pos += 2;
					break;
				case 30:
				case 33:
				case 41:
				case 65:
				case 73:
				case 97:
				case 105:
					pos += 3;
					break;
				case 31:
				case 37:
				case 43:
				case 45:
				case 69:
				case 75:
				case 77:
				case 101:
				case 107:
				case 109:
					pos += 9;
					break;
				case 32:
				case 64:
				case 96:
					pos += 8;
					break;
				case 34:
				case 66:
				case 98:
					pos += 4;
					break;
				case 35:
				case 36:
				case 42:
				case 67:
				case 68:
				case 74:
				case 99:
				case 100:
				case 106:
					pos += 5;
					break;
				case 38:
				case 39:
				case 70:
				case 71:
				case 102:
				case 103:
				case 40:
				case 57:
				case 58:
				case 60:
				case 72:
				case 89:
				case 90:
				case 92:
				case 104:
				case 121:
				case 122:
				case 124:
					pos += 7;
					break;
				case 59:
				case 61:
				case 91:
				case 93:
				case 123:
				case 125:
					pos += 11;
					break;
				case 44:
				case 76:
				case 108:
					// A row is tested only when the high bit of the byte at pos+4 is set.
					// Otherwise the token is just skipped like other 5-byte tokens.
					if ((data[pos + 4] & 128) != 0)
					{
						// The row is the ushort at pos+1 plus rowOffset. A delta of zero, or a sum
						// of 65535 or more, is not tested. For example, delta 5 with rowOffset 10
						// gives row 15, which matches a range of 12 to 20.
						int rowDelta = BitConverter.ToUInt16(data, pos + 1);
						if (rowDelta != 0 && rowDelta + rowOffset < 65535)
						{
							int row = rowDelta + rowOffset;
							if (row >= range.FirstRow && row <= range.LastRow)
							{
								return true;
							}
						}
					}
					pos += 5;
					break;
				default:
					return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Uses the same walk and lengths as ValidateRecords, including the -1 length-prefix rule. It
	/// returns true as soon as token 44, 45, 76, 77, 108 or 109 appears. Here 45, 77 and 109 end
	/// the walk, while ValidateRecords skips them as 9-byte tokens.
	/// </summary>
	internal static bool ValidateStructure(byte[] data, int pos, int end)
	{
		if (pos == -1)
		{
			pos = 2;
			end = BitConverter.ToUInt16(data, 0) + pos;
		}
		while (pos < end)
		{
			byte token = data[pos];
			switch (token)
			{
				case 1:
				case 2:
					pos += 5;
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
					pos++;
					break;
				case 23:
				{
					byte length = data[pos + 1];
					if (data[pos + 2] != 0)
					{
						pos += length * 2 + 3;
					}
					else
					{
						pos += length + 3;
					}
					break;
				}
				case 25:
				{
					byte attribute = data[pos + 1];
					if (attribute == 4)
					{
						ushort size = BitConverter.ToUInt16(data, pos + 4);
						pos += size + 4;
					}
					else
					{
						pos += 4;
					}
					break;
				}
				case 28:
				case 29:
					pos += 2;
					break;
				case 30:
				case 33:
				case 41:
				case 65:
				case 73:
				case 97:
				case 105:
					pos += 3;
					break;
				case 31:
				case 37:
				case 43:
				case 69:
				case 75:
				case 101:
				case 107:
					pos += 9;
					break;
				case 32:
				case 64:
				case 96:
					pos += 8;
					break;
				case 34:
				case 66:
				case 98:
					pos += 4;
					break;
				case 35:
				case 36:
				case 42:
				case 67:
				case 68:
				case 74:
				case 99:
				case 100:
				case 106:
					pos += 5;
					break;
				case 38:
				case 39:
				case 70:
				case 71:
				case 102:
				case 103:
				case 40:
				case 57:
				case 58:
				case 60:
				case 72:
				case 89:
				case 90:
				case 92:
				case 104:
				case 121:
				case 122:
				case 124:
					pos += 7;
					break;
				case 59:
				case 61:
				case 91:
				case 93:
				case 123:
				case 125:
					pos += 11;
					break;
				case 44:
				case 45:
				case 76:
				case 77:
				case 108:
				case 109:
					return true;
				default:
					return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Walks from `start` to `end` with no length-prefix form. It returns the boxed ints found so
	/// far when it meets an unknown token, and token 2 is one of those.
	/// </summary>
	internal static ArrayList ReadInt32Entries(byte[] data, int start, int end)
	{
		ArrayList values = new ArrayList();
		int pos = start;
		while (pos < end)
		{
			byte token = data[pos];
			switch (token)
			{
				case 1:
					pos += 5;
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
					pos++;
					break;
				case 23:
				{
					byte length = data[pos + 1];
					if (data[pos + 2] != 0)
					{
						pos += length * 2 + 3;
					}
					else
					{
						pos += length + 3;
					}
					break;
				}
				case 24:
					// Only a token 24 followed by 29 yields a value, read at pos+2. Any token 24
					// steps 6 bytes whether or not a value was taken.
					if (data[pos + 1] == 29)
					{
						values.Add(BitConverter.ToInt32(data, pos + 2));
					}
					pos += 6;
					break;
				case 25:
				{
					byte attribute = data[pos + 1];
					if (attribute == 4)
					{
						// Unlike the two walks above, the count here is read at pos + 2 and the
						// step is 2 * count + 6.
						ushort size = BitConverter.ToUInt16(data, pos + 2);
						// A count of 3 steps 2*3+6 = 12 bytes.
						pos += 2 * size + 6;
					}
					else
					{
						pos += 4;
					}
					break;
				}
				case 28:
				case 29:
					pos += 2;
					break;
				case 30:
				case 33:
				case 41:
				case 65:
				case 73:
				case 97:
				case 105:
					pos += 3;
					break;
				case 31:
				case 37:
				case 43:
				case 45:
				case 69:
				case 75:
				case 77:
				case 101:
				case 107:
				case 109:
					pos += 9;
					break;
				case 32:
				case 64:
				case 96:
					pos += 8;
					break;
				case 34:
				case 66:
				case 98:
					pos += 4;
					break;
				case 35:
				case 36:
				case 42:
				// Tokens 44, 76 and 108 are plain 5-byte skips here, with no row check.
				case 44:
				case 67:
				case 68:
				case 74:
				case 76:
				case 99:
				case 100:
				case 106:
				case 108:
					pos += 5;
					break;
				case 38:
				case 39:
				case 70:
				case 71:
				case 102:
				case 103:
				case 40:
				case 57:
				case 58:
				case 60:
				case 72:
				case 89:
				case 90:
				case 92:
				case 104:
				case 121:
				case 122:
				case 124:
					pos += 7;
					break;
				case 59:
				case 61:
				case 91:
				case 93:
				case 123:
				case 125:
					pos += 11;
					break;
				default:
					return values;
			}
		}
		return values;
	}
}
