/*
 * Walks a packed byte stream token by token, using each leading byte to decide how many bytes to
 * skip, and reports whether some token refers to an entry of interest. TryScanRecord looks up the
 * 16-bit index carried by certain tokens in the sheets or names table and stops at the first hit.
 * TryScanRecordBasic accepts the first token of those sheet-indexed groups without any lookup.
 * Both return false on an unlisted byte or at the end bound.
 */
using System;
using System.Collections;

internal partial class RecordScanner
{
	/// <summary>
	/// Scanning stops at the first hit, so later tokens are never examined. The lookups box an int
	/// key, so sheets and names must be keyed by Int32 values for them to match.
	/// </summary>
	internal static bool TryScanRecord(byte[] data, int offset, int end, WorkbookContext2 context, Hashtable sheets, Hashtable names)
	{
		int pos = offset;
		// An offset of -1 means the stream carries its own length as a 32-bit count at bytes 0–3,
		// with tokens from byte 4 on. For a count of 10, end becomes 14, and bytes 4 to 13 are
		// scanned.
		if (pos == -1)
		{
			pos = 4;
			end = BitConverter.ToInt32(data, 0) + pos;
		}
		int sheetIndex;
		int nameIndex;
		byte token;
		byte attribute;
		// Each case must advance pos by its token's full size, or every later token is misread.
		// The loop ends once pos reaches or passes end.
		while (pos < end)
		{
			token = data[pos];
			switch (token)
			{
			case 1:
			case 2:
				pos += 7;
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
				// A 16-bit count of two-byte units follows the token byte. A count of 5 skips
				// 5*2+3 = 13 bytes.
				pos += BitConverter.ToUInt16(data, pos + 1) * 2 + 3;
				break;
			case 24:
				// The byte after token 24 selects its size. Only sub-code 25 carries a sheet
				// index, and it is read at pos+2 rather than at pos+1.
				if (data[pos + 1] == 25)
				{
					sheetIndex = BitConverter.ToUInt16(data, pos + 2);
					if (sheets[sheetIndex] != null)
					{
						return true;
					}
					pos += 14;
				}
				else if (data[pos + 1] == 29)
				{
					pos += 6;
				}
				else
				{
					pos++;
				}
				break;
			case 25:
				attribute = data[pos + 1];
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
				pos += 15;
				break;
			case 34:
			case 66:
			case 98:
				pos += 4;
				break;
			case 35:
			case 67:
			case 99:
				// The stored index is one-based, so a stored 1 looks up key 0. A non-null value
				// must be a bool, or the cast throws.
				nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
				if (names[nameIndex] != null && (bool)names[nameIndex])
				{
					return true;
				}
				pos += 5;
				break;
			case 36:
			case 68:
			case 100:
				pos += 7;
				break;
			case 37:
			case 69:
			case 101:
				pos += 13;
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
				pos += 7;
				break;
			case 43:
			case 75:
			case 107:
				pos += 13;
				break;
			case 44:
			case 76:
			case 108:
				pos += 7;
				break;
			case 45:
			case 77:
			case 109:
				pos += 13;
				break;
			case 57:
			case 89:
			case 121:
				// Groups 57 to 61 hold the 16-bit sheet index right after the token byte and
				// differ only in total length.
				sheetIndex = BitConverter.ToUInt16(data, pos + 1);
				if (sheets[sheetIndex] != null)
				{
					return true;
				}
				pos += 7;
				break;
			case 58:
			case 90:
			case 122:
				sheetIndex = BitConverter.ToUInt16(data, pos + 1);
				if (sheets[sheetIndex] != null)
				{
					return true;
				}
				pos += 9;
				break;
			case 59:
			case 91:
			case 123:
				sheetIndex = BitConverter.ToUInt16(data, pos + 1);
				if (sheets[sheetIndex] != null)
				{
					return true;
				}
				pos += 15;
				break;
			case 60:
			case 92:
			case 124:
				sheetIndex = BitConverter.ToUInt16(data, pos + 1);
				if (sheets[sheetIndex] != null)
				{
					return true;
				}
				pos += 9;
				break;
			case 61:
			case 93:
			case 125:
				sheetIndex = BitConverter.ToUInt16(data, pos + 1);
				if (sheets[sheetIndex] != null)
				{
					return true;
				}
				pos += 15;
				break;
			// Any unlisted byte, 0 included, ends the scan with false.
			default:
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Uses the same token sizes as TryScanRecord, but name tokens are skipped without a lookup,
	/// and any sheet-indexed token is a hit.
	/// </summary>
	internal static bool TryScanRecordBasic(byte[] data, int offset, int end, WorkbookContext2 context)
	{
		int pos = offset;
		if (pos == -1)
		{
			pos = 4;
			end = BitConverter.ToInt32(data, 0) + pos;
		}
		byte token;
		byte attribute;
		while (pos < end)
		{
			token = data[pos];
			switch (token)
			{
			case 1:
			case 2:
				pos += 7;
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
				pos += BitConverter.ToUInt16(data, pos + 1) * 2 + 3;
				break;
			case 24:
				if (data[pos + 1] == 25)
				{
					pos += 14;
				}
				else if (data[pos + 1] == 29)
				{
					pos += 6;
				}
				else
				{
					pos++;
				}
				break;
			case 25:
				attribute = data[pos + 1];
				if (attribute == 4)
				{
					pos += BitConverter.ToUInt16(data, pos + 2) * 2 + 6;
				}
				else
				{
					pos += 4;
				}
				break;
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
				pos += 15;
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
				pos += 7;
				break;
			case 37:
			case 69:
			case 101:
				pos += 13;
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
				pos += 7;
				break;
			case 43:
			case 75:
			case 107:
				pos += 13;
				break;
			case 44:
			case 76:
			case 108:
				pos += 7;
				break;
			case 45:
			case 77:
			case 109:
				pos += 13;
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
}
