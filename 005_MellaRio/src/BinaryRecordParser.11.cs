/*
 * Scans a byte stream of one-byte token codes, each followed by a payload of fixed or
 * length-derived size, and reports whether it holds a token of interest. Both overloads share the
 * same code-to-size table to step from one token to the next. The first returns true when a
 * token's 16-bit operand is a key in referencedIndices, or names an entry set to true in
 * nameFlags. The second returns true on the first token from a fixed set of codes. Either returns
 * false when it meets an unlisted code or reaches end without a match.
 */
using System;

internal partial class BinaryRecordParser
{
	internal static bool IsValidRecord(byte[] data, int offset, int end, SheetContext3 context, System.Collections.Hashtable referencedIndices, System.Collections.Hashtable nameFlags)
	{
		int pos = offset;
		// An offset of -1 means the stream starts with its own 4-byte length; with a length of 10,
		// bytes 4 through 13 are scanned and the end argument is ignored.
		if (pos == -1)
		{
			pos = 4;
			end = BitConverter.ToInt32(data, 0) + pos;
		}
		while (pos < end)
		{
			// Each case moves pos past the token and its payload; one wrong size would misread
			// every later token.
			byte token = data[pos];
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
			{
				// The 16-bit count is in two-byte units after a 3-byte header, so a count of 5
				// moves pos on by 13.
				int length = BitConverter.ToUInt16(data, pos + 1);
				pos += length * 2 + 3;
				break;
			}
			case 24:
				// The next byte picks the size: 25 gives 14 bytes and is checked against
				// referencedIndices, 29 gives 6, and anything else gives just this byte.
				if (data[pos + 1] == 25)
				{
					int index = BitConverter.ToUInt16(data, pos + 2);
					// Hashtable lookups use a boxed int key, so entries stored under another
					// integer type will not match.
					if (referencedIndices[index] != null)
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
			{
				byte attribute = data[pos + 1];
				// Attribute 4 holds a count of two-byte units after a 6-byte header, so a count of
				// 3 moves 12 bytes; other attributes take 4.
				if (attribute == 4)
				{
					int length = BitConverter.ToUInt16(data, pos + 2);
					pos += length * 2 + 6;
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
			{
				// The stored value is one-based, so a stored 1 looks up key 0; the entry must
				// exist and hold true to count.
				int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
				if (nameFlags[nameIndex] != null && (bool)nameFlags[nameIndex])
				{
					return true;
				}
				pos += 5;
				break;
			}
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
			{
				// From here on, each case checks its operand against referencedIndices before
				// skipping, and any hit ends the scan at once.
				int index = BitConverter.ToUInt16(data, pos + 1);
				if (referencedIndices[index] != null)
				{
					return true;
				}
				pos += 7;
				break;
			}
			case 58:
			case 90:
			case 122:
			{
				int index = BitConverter.ToUInt16(data, pos + 1);
				if (referencedIndices[index] != null)
				{
					return true;
				}
				pos += 9;
				break;
			}
			case 59:
			case 91:
			case 123:
			{
				int index = BitConverter.ToUInt16(data, pos + 1);
				if (referencedIndices[index] != null)
				{
					return true;
				}
				pos += 15;
				break;
			}
			case 60:
			case 92:
			case 124:
			{
				int index = BitConverter.ToUInt16(data, pos + 1);
				if (referencedIndices[index] != null)
				{
					return true;
				}
				pos += 9;
				break;
			}
			case 61:
			case 93:
			case 125:
			{
				int index = BitConverter.ToUInt16(data, pos + 1);
				if (referencedIndices[index] != null)
				{
					return true;
				}
				pos += 15;
				break;
			}
			// An unlisted code stops the scan with false, even if a matching token follows later.
			default:
				return false;
			}
		}
		// Passing end without a match gives false; an empty range, where pos already equals or
		// exceeds end, returns false without reading data.
		return false;
	}

	internal static bool IsValidRecord(byte[] data, int offset, int end, SheetContext3 context)
	{
		int pos = offset;
		if (pos == -1)
		{
			pos = 4;
			end = BitConverter.ToInt32(data, 0) + pos;
		}
		while (pos < end)
		{
			byte token = data[pos];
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
			{
				int length = BitConverter.ToUInt16(data, pos + 1);
				pos += length * 2 + 3;
				break;
			}
			case 24:
				if (data[pos + 1] == 25)
				{
					// Unlike the first overload, this form is skipped without any lookup.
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
			{
				byte attribute = data[pos + 1];
				if (attribute == 4)
				{
					int length = BitConverter.ToUInt16(data, pos + 2);
					pos += length * 2 + 6;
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
				// Name tokens are skipped here without consulting any flags.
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
			case 58:
			case 59:
			case 60:
			case 61:
			case 89:
			case 90:
			case 91:
			case 92:
			case 93:
			case 121:
			case 122:
			case 123:
			case 124:
			case 125:
				// These are the codes the first overload checks against referencedIndices; here
				// their presence alone gives true.
				return true;
			default:
				return false;
			}
		}
		return false;
	}
}
