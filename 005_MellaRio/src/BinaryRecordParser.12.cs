/*
 * Walks a length-prefixed byte stream of tagged tokens, where the first byte of each token decides
 * how many bytes to skip, and reads the 1-based 16-bit index held by two token groups.
 * ContainsTargetIndex stops at the first index equal to a target, MarkReferencedIndices sets flags
 * in a bool array, and MarkReferencedKeys sets entries already present in a SortedList. All three
 * use the same skip table and the same start rule, so a token size changed in one must be changed
 * in all three to keep them stepping alike.
 */
using System;
using System.Collections;

internal partial class BinaryRecordParser
{
	/// <summary>
	/// Returns true as soon as a token in the 35/67/99 or 57/89/121 groups holds index target, and
	/// false when the scan reaches end or meets a tag byte outside the table.
	/// </summary>
	internal static bool ContainsTargetIndex(byte[] data, int offset, int end, int target)
	{
		// An offset of -1 means scan the whole stream: a 32-bit byte count sits at position 0 and
		// tokens begin at 4, so a count of 10 scans positions 4 through 13.
		if (offset == -1)
		{
			offset = 4;
			end = BitConverter.ToInt32(data, 0) + offset;
		}
		// A token that steps past end also ends the loop, since only offset < end is tested.
		while (offset < end)
		{
			switch (data[offset])
			{
			case 1:
			case 2:
				offset += 7;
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
				// Variable-size token: a 16-bit count follows the tag and is doubled, so a count
				// of 5 skips 5*2+3 = 13 bytes.
				int length = BitConverter.ToUInt16(data, offset + 1);
				offset += length * 2 + 3;
				break;
			}
			case 25:
			{
				byte attribute = data[offset + 1];
				// Only a second byte of 4 makes this token variable: a count of 3 at offset+2
				// skips 3*2+6 = 12 bytes, and any other value skips a fixed 4.
				if (attribute == 4)
				{
					ushort count = BitConverter.ToUInt16(data, offset + 2);
					offset += count * 2 + 6;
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
				offset += 15;
				break;
			case 34:
			case 66:
			case 98:
				offset += 4;
				break;
			case 35:
			case 67:
			case 99:
			{
				// The stored index is 1-based and follows the tag directly; a stored 1 becomes 0,
				// and a stored 0 becomes -1.
				int nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
				if (nameIndex == target)
				{
					return true;
				}
				offset += 5;
				break;
			}
			case 36:
			case 68:
			case 100:
				offset += 7;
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
				offset += 13;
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
				offset += 7;
				break;
			case 57:
			case 89:
			case 121:
			{
				// In this group the 1-based index sits two bytes later, at offset+3 rather than
				// offset+1.
				int externIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
				if (externIndex == target)
				{
					return true;
				}
				offset += 7;
				break;
			}
			case 58:
			case 60:
			case 90:
			case 92:
			case 122:
			case 124:
				offset += 9;
				break;
			case 59:
			case 61:
			case 91:
			case 93:
			case 123:
			case 125:
				offset += 15;
				break;
			// An unlisted tag ends the scan, because its size is unknown and no later token can be
			// located.
			default:
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Sets referenced[i] for each index i found; flags are never reset to false, so several
	/// streams can be marked into one array.
	/// </summary>
	internal static void MarkReferencedIndices(byte[] data, int offset, int end, bool[] referenced)
	{
		if (offset == -1)
		{
			offset = 4;
			end = BitConverter.ToInt32(data, 0) + offset;
		}
		while (offset < end)
		{
			switch (data[offset])
			{
			case 1:
			case 2:
				offset += 7;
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
				int length = BitConverter.ToUInt16(data, offset + 1);
				offset += length * 2 + 3;
				break;
			}
			case 25:
			{
				byte attribute = data[offset + 1];
				if (attribute == 4)
				{
					ushort count = BitConverter.ToUInt16(data, offset + 2);
					offset += count * 2 + 6;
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
				offset += 15;
				break;
			case 34:
			case 66:
			case 98:
				offset += 4;
				break;
			case 35:
			case 67:
			case 99:
			{
				int nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
				// Indices outside the array, including the -1 from a stored 0, are skipped instead
				// of raising.
				if (nameIndex >= 0 && nameIndex < referenced.Length)
				{
					referenced[nameIndex] = true;
				}
				offset += 5;
				break;
			}
			case 36:
			case 68:
			case 100:
				offset += 7;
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
				offset += 13;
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
				offset += 7;
				break;
			case 57:
			case 89:
			case 121:
			{
				int externIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
				if (externIndex >= 0 && externIndex < referenced.Length)
				{
					referenced[externIndex] = true;
				}
				offset += 7;
				break;
			}
			case 58:
			case 60:
			case 90:
			case 92:
			case 122:
			case 124:
				offset += 9;
				break;
			case 59:
			case 61:
			case 91:
			case 93:
			case 123:
			case 125:
				offset += 15;
				break;
			default:
				return;
			}
		}
	}

	/// <summary>
	/// Marks only keys the caller has already added: the list is keyed by boxed int index, and the
	/// value for each key found is set to true.
	/// </summary>
	internal static void MarkReferencedKeys(byte[] data, int offset, int end, SortedList referenced)
	{
		if (offset == -1)
		{
			offset = 4;
			end = BitConverter.ToInt32(data, 0) + offset;
		}
		while (offset < end)
		{
			switch (data[offset])
			{
			case 1:
			case 2:
				offset += 7;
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
				int length = BitConverter.ToUInt16(data, offset + 1);
				offset += length * 2 + 3;
				break;
			}
			case 25:
			{
				byte attribute = data[offset + 1];
				if (attribute == 4)
				{
					ushort count = BitConverter.ToUInt16(data, offset + 2);
					offset += count * 2 + 6;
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
				offset += 15;
				break;
			case 34:
			case 66:
			case 98:
				offset += 4;
				break;
			case 35:
			case 67:
			case 99:
			{
				int nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
				// The indexer returns null for an absent key, so indices not already in the list
				// are neither added nor changed.
				if (referenced[nameIndex] != null)
				{
					referenced[nameIndex] = true;
				}
				offset += 5;
				break;
			}
			case 36:
			case 68:
			case 100:
				offset += 7;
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
				offset += 13;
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
				offset += 7;
				break;
			case 57:
			case 89:
			case 121:
			{
				// Same presence check as above, for the index read at offset+3.
				int externIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
				if (referenced[externIndex] != null)
				{
					referenced[externIndex] = true;
				}
				offset += 7;
				break;
			}
			case 58:
			case 60:
			case 90:
			case 92:
			case 122:
			case 124:
				offset += 9;
				break;
			case 59:
			case 61:
			case 91:
			case 93:
			case 123:
			case 125:
				offset += 15;
				break;
			default:
				return;
			}
		}
	}
}
