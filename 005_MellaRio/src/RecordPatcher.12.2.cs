/*
 * Scans a byte stream of one-byte token codes, advancing past each token by a size fixed by its
 * code or read from its own bytes, and marks entries named by one-based 16-bit indexes found in a
 * few token kinds. The two overloads step through the data identically and differ only in how
 * marks are stored: a bool array or a SortedList. Scanning stops at the end offset or at the first
 * code not listed.
 */
using System;
using System.Collections;

internal partial class RecordPatcher
{
	internal static void MarkReferencedItems(byte[] data, int offset, int end, bool[] referenced)
	{
		// An offset of -1 means the data starts with a 16-bit length and tokens follow it; if
		// those bytes read as 10, the scan covers offsets 2 through 11.
		if (offset == -1)
		{
			offset = 2;
			end = BitConverter.ToUInt16(data, 0) + offset;
		}
		while (offset < end)
		{
			// Each step size below includes the token byte itself, so the next offset lands on the
			// next token code.
			byte token = data[offset];
			switch (token)
			{
				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
				case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
				case 19: case 20: case 21: case 22:
					offset++;
					break;
				case 23:
				{
					// The byte after the token is a count and the next byte a flag; a nonzero flag
					// doubles the bytes per unit: count 5 with flag 1 steps 13 bytes, with flag 0
					// steps 8.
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
						// Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
						// + 6 bytes in all; every other attribute is a fixed 4 bytes.
						ushort size = BitConverter.ToUInt16(data, offset + 2);
						// A count of 3 steps 3 * 2 + 6 = 12 bytes.
						offset += size * 2 + 6;
					}
					else
					{
						offset += 4;
					}
					break;
				}
				case 28: case 29:
					offset += 2;
					break;
				case 30: case 33: case 65: case 97:
					offset += 3;
					break;
				case 31:
					offset += 9;
					break;
				case 32: case 64: case 96:
					offset += 8;
					break;
				case 34: case 66: case 98:
					offset += 4;
					break;
				case 35: case 67: case 99:
				{
					// The two bytes right after the token hold a one-based index, so a value of 1
					// marks entry 0; a 0 or a value past the array is skipped, and the step is 5
					// bytes either way.
					int index = BitConverter.ToUInt16(data, offset + 1) - 1;
					if (index >= 0 && index < referenced.Length)
					{
						referenced[index] = true;
					}
					offset += 5;
					break;
				}
				case 36: case 68: case 100:
					offset += 5;
					break;
				case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
					offset += 9;
					break;
				case 38: case 70: case 102:
				case 39: case 71: case 103:
				case 40: case 72: case 104:
					offset += 7;
					break;
				case 41: case 73: case 105:
					offset += 3;
					break;
				case 42: case 44: case 74: case 76: case 106: case 108:
					offset += 5;
					break;
				case 57: case 89: case 121:
				{
					// Here the index sits three bytes in, after two other bytes, and the whole
					// token spans 7 bytes.
					int index = BitConverter.ToUInt16(data, offset + 3) - 1;
					if (index >= 0 && index < referenced.Length)
					{
						referenced[index] = true;
					}
					offset += 7;
					break;
				}
				case 58: case 60: case 90: case 92: case 122: case 124:
					offset += 7;
					break;
				case 59: case 61: case 91: case 93: case 123: case 125:
					offset += 11;
					break;
				// An unlisted code ends the scan quietly, so entries referenced after it stay
				// unmarked.
				default:
					return;
			}
		}
	}

	/// <summary>
	/// Steps through the data exactly like the bool-array overload, but sets an index's value to
	/// true only when the list already holds a non-null value for that key, so no keys are ever
	/// added.
	/// </summary>
	internal static void MarkReferencedItems(byte[] data, int offset, int end, SortedList referenced)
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
					byte attribute = data[offset + 1];
					if (attribute == 4)
					{
						ushort size = BitConverter.ToUInt16(data, offset + 2);
						offset += size * 2 + 6;
					}
					else
					{
						offset += 4;
					}
					break;
				}
				case 28: case 29:
					offset += 2;
					break;
				case 30: case 33: case 65: case 97:
					offset += 3;
					break;
				case 31:
					offset += 9;
					break;
				case 32: case 64: case 96:
					offset += 8;
					break;
				case 34: case 66: case 98:
					offset += 4;
					break;
				case 35: case 67: case 99:
				{
					int index = BitConverter.ToUInt16(data, offset + 1) - 1;
					if (referenced[index] != null)
					{
						referenced[index] = true;
					}
					offset += 5;
					break;
				}
				case 36: case 68: case 100:
					offset += 5;
					break;
				case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
					offset += 9;
					break;
				case 38: case 70: case 102:
				case 39: case 71: case 103:
				case 40: case 72: case 104:
					offset += 7;
					break;
				case 41: case 73: case 105:
					offset += 3;
					break;
				case 42: case 44: case 74: case 76: case 106: case 108:
					offset += 5;
					break;
				case 57: case 89: case 121:
				{
					int index = BitConverter.ToUInt16(data, offset + 3) - 1;
					if (referenced[index] != null)
					{
						referenced[index] = true;
					}
					offset += 7;
					break;
				}
				case 58: case 60: case 90: case 92: case 122: case 124:
					offset += 7;
					break;
				case 59: case 61: case 91: case 93: case 123: case 125:
					offset += 11;
					break;
				default:
					return;
			}
		}
	}
}
