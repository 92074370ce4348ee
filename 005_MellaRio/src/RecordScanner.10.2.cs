/*
 * Walks a stream of tokens, each starting with a code byte that fixes how many bytes to skip, and
 * reports whether a token of interest appears. All three methods share the same stepping table and
 * start rule: an offset of -1 means bytes 0–1 hold the stream's own 16-bit length and tokens begin
 * at byte 2. They differ only in what counts as a hit. An unknown code or reaching end returns
 * false.
 */
using System;
using System.Collections;

internal partial class RecordScanner
{
	/// <summary>
	/// Returns true as soon as a token in the 35 family names an index whose flagTable entry is
	/// true, or a token in the 57–61 families has its 16-bit key present in referenceTable.
	/// </summary>
	internal static bool ValidateBlocksWithTables(byte[] data, int offset, int end, WorkbookContext context, Hashtable referenceTable, Hashtable flagTable)
	{
		int pos = offset;
		// A length prefix of 10 gives end = 12, so bytes 2 to 11 are scanned; otherwise the
		// caller's end is used as given.
		if (pos == -1)
		{
			pos = 2;
			end = BitConverter.ToUInt16(data, 0) + 2;
		}
		while (pos < end)
		{
			// Codes 32 or 64 apart, such as 32, 64 and 96, share a case and a size. Each case
			// moves pos past the whole token, so one wrong size would misread every later token.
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
				// Byte pos+1 is a character count, and a nonzero byte at pos+2 means two bytes per
				// character. A count of 5 spans 13 bytes, or 8 when single-byte.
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
					// Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
					// + 6 bytes in all; every other attribute is a fixed 4 bytes.
					pos += BitConverter.ToUInt16(data, pos + 2) * 2 + 6;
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
			case 65:
			case 97:
				pos += 3;
				break;
			case 31:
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
			case 67:
			case 99:
			{
				// The stored index is one-based and flagTable is keyed zero-based, so a stored 1
				// looks up key 0. A missing key gives null and is passed over, and any stored
				// value must be a bool for the cast.
				int index = BitConverter.ToUInt16(data, pos + 1) - 1;
				object flag = flagTable[index];
				if (flag != null && (bool)flag)
				{
					return true;
				}
				pos += 5;
				break;
			}
			case 36:
			case 68:
			case 100:
				pos += 5;
				break;
			case 37:
			case 69:
			case 101:
				pos += 9;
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
				pos += 7;
				break;
			case 41:
			case 73:
			case 105:
				pos += 3;
				break;
			case 42:
			case 74:
			case 106:
				pos += 5;
				break;
			case 43:
			case 75:
			case 107:
				pos += 9;
				break;
			case 44:
			case 76:
			case 108:
				pos += 5;
				break;
			case 45:
			case 77:
			case 109:
				pos += 9;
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
			{
				// The key is a boxed int, so only entries stored under int keys match. The 57, 58
				// and 60 families are 7 bytes long, while 59 and 61 below are 11.
				int key = BitConverter.ToUInt16(data, pos + 1);
				if (referenceTable[key] != null)
				{
					return true;
				}
				pos += 7;
				break;
			}
			case 59:
			case 91:
			case 123:
			case 61:
			case 93:
			case 125:
			{
				int key = BitConverter.ToUInt16(data, pos + 1);
				if (referenceTable[key] != null)
				{
					return true;
				}
				pos += 11;
				break;
			}
			// An unrecognised code stops the scan, so tokens after it are never examined.
			default:
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Same walk as ValidateBlocksWithTables, but any token in the 57–61 families counts as a hit
	/// without a lookup, and the 35 family is only skipped.
	/// </summary>
	internal static bool ValidateBlocksWithContext(byte[] data, int offset, int end, WorkbookContext context)
	{
		int pos = offset;
		if (pos == -1)
		{
			pos = 2;
			end = BitConverter.ToUInt16(data, 0) + 2;
		}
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
			case 25:
			{
				byte attribute = data[pos + 1];
				// With attribute 4 and a count of 3, the token is 3 * 2 + 6 = 12 bytes long.
				if (attribute == 4)
				{
					pos += BitConverter.ToUInt16(data, pos + 2) * 2 + 6;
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
			case 65:
			case 97:
				pos += 3;
				break;
			case 31:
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
			case 67:
			case 99:
				pos += 5;
				break;
			case 36:
			case 68:
			case 100:
				pos += 5;
				break;
			case 37:
			case 69:
			case 101:
				pos += 9;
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
				pos += 7;
				break;
			case 41:
			case 73:
			case 105:
				pos += 3;
				break;
			case 42:
			case 74:
			case 106:
				pos += 5;
				break;
			case 43:
			case 75:
			case 107:
				pos += 9;
				break;
			case 44:
			case 76:
			case 108:
				pos += 5;
				break;
			case 45:
			case 77:
			case 109:
				pos += 9;
				break;
			case 57:
			case 89:
			case 121:
			case 58:
			case 90:
			case 122:
			case 59:
			case 91:
			case 123:
			case 60:
			case 92:
			case 124:
			case 61:
			case 93:
			case 125:
				return true;
			default:
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true when a token in the 35 or 57 family carries a one-based 16-bit index equal to
	/// targetIndex + 1. The 58–61 families are skipped unchecked.
	/// </summary>
	internal static bool ValidateBlocksToIndex(byte[] data, int offset, int end, int targetIndex)
	{
		int pos = offset;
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
					pos += BitConverter.ToUInt16(data, pos + 2) * 2 + 6;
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
			case 65:
			case 97:
				pos += 3;
				break;
			case 31:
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
			case 67:
			case 99:
			{
				int index = BitConverter.ToUInt16(data, pos + 1) - 1;
				if (index == targetIndex)
				{
					return true;
				}
				pos += 5;
				break;
			}
			case 36:
			case 68:
			case 100:
				pos += 5;
				break;
			case 37:
			case 69:
			case 101:
				pos += 9;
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
				pos += 7;
				break;
			case 41:
			case 73:
			case 105:
				pos += 3;
				break;
			case 42:
			case 74:
			case 106:
			case 44:
			case 76:
			case 108:
				pos += 5;
				break;
			case 43:
			case 75:
			case 107:
			case 45:
			case 77:
			case 109:
				pos += 9;
				break;
			case 57:
			case 89:
			case 121:
			{
				// The 35 family's index follows the code byte, but here it is read two bytes
				// further on, at pos+3.
				int index = BitConverter.ToUInt16(data, pos + 3) - 1;
				if (index == targetIndex)
				{
					return true;
				}
				pos += 7;
				break;
			}
			case 58:
			case 90:
			case 122:
			case 60:
			case 92:
			case 124:
				pos += 7;
				break;
			case 59:
			case 91:
			case 123:
			case 61:
			case 93:
			case 125:
				pos += 11;
				break;
			default:
				return false;
			}
		}
		// Passing end, including when the last token's size overshoots it, means no match.
		return false;
	}
}
