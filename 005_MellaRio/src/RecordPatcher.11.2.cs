/*
 * Three static scanners walk a token stream in a byte array, skipping each token by a size chosen
 * from its kind, and return true as soon as a token of interest matches. A start of -1 means the
 * stream begins at offset 2, after a 16-bit length stored at offset 0. Token bytes of 64 and above
 * fold onto kinds 32–63 before sizing. A zero byte, a byte above 125, an unlisted kind, or
 * reaching end returns false.
 */
using System;
using System.Collections;

internal partial class RecordPatcher
{
	/// <summary>
	/// Returns true at the first kind-35 token whose value minus one maps to true in nameFlags, or
	/// at the first kind-57 to kind-61 token whose raw value is a key in referencedNames; context
	/// is not read.
	/// </summary>
	internal static bool ValidateRecordWithTables(byte[] data, int start, int end, SheetContext3 context, Hashtable referencedNames, Hashtable nameFlags)
	{
		int pos = start;
		// With start -1, end is recomputed from the prefix; a prefix of 10 scans offsets 2 through
		// 11.
		if (pos == -1)
		{
			pos = 2;
			end = BitConverter.ToUInt16(data, 0) + 2;
		}
		while (pos < end)
		{
			byte token = data[pos];
			if (token == 0 || token > 125)
			{
				return false;
			}
			// Token 66 gives (66 - 32) % 32 + 32 = 34, so it is sized like token 34; tokens below
			// 64 keep their value.
			int kind = token < 64 ? token : (token - 32) % 32 + 32;
			// Kinds 3 through 22 are single-byte tokens with no payload.
			if (kind >= 3 && kind <= 22)
			{
				pos++;
				continue;
			}
			switch (kind)
			{
				case 1:
					pos += 5;
					break;
				case 23:
				{
					byte length = data[pos + 1];
					if (data[pos + 2] != 0)
					{
						// A nonzero flag byte means two bytes per character, so a length of 5
						// skips 13 bytes instead of 8.
						pos += (ushort)(length * 2 + 3);
					}
					else
					{
						pos += (ushort)(length + 3);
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
						ushort count = BitConverter.ToUInt16(data, pos + 2);
						pos += count * 2 + 6;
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
					pos += 3;
					break;
				case 31:
				case 37:
				case 43:
				case 45:
					pos += 9;
					break;
				case 32:
					pos += 8;
					break;
				case 34:
					pos += 4;
					break;
				case 35:
				{
					// The stored 16-bit value is shifted down by one, so a stored 1 looks up key
					// 0; a missing entry and false both fall through.
					int flagIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
					if (nameFlags[flagIndex] != null && (bool)nameFlags[flagIndex])
					{
						return true;
					}
					pos += 5;
					break;
				}
				case 36:
				case 42:
				case 44:
					pos += 5;
					break;
				case 40:
					pos += 7;
					break;
				case 57:
				case 58:
				case 60:
				{
					int nameIndex = BitConverter.ToUInt16(data, pos + 1);
					// Unlike kind 35, the raw value is the key with no subtraction; the Hashtable
					// indexer yields null for an absent key.
					if (referencedNames[nameIndex] != null)
					{
						return true;
					}
					pos += 7;
					break;
				}
				case 59:
				case 61:
				{
					int nameIndex = BitConverter.ToUInt16(data, pos + 1);
					if (referencedNames[nameIndex] != null)
					{
						return true;
					}
					pos += 11;
					break;
				}
				default:
					return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Uses the same token sizes, but returns true at the first token of kind 57 through 61 without
	/// reading its payload; kind-35 tokens are only skipped, and context is not read.
	/// </summary>
	internal static bool ValidateRecordWithSchema(byte[] data, int start, int end, SheetContext3 context)
	{
		int pos = start;
		if (pos == -1)
		{
			pos = 2;
			end = BitConverter.ToUInt16(data, 0) + 2;
		}
		while (pos < end)
		{
			byte token = data[pos];
			if (token == 0 || token > 125)
			{
				return false;
			}
			int kind = token < 64 ? token : (token - 32) % 32 + 32;
			if (kind >= 3 && kind <= 22)
			{
				pos++;
				continue;
			}
			switch (kind)
			{
				case 1:
					pos += 5;
					break;
				case 23:
				{
					byte length = data[pos + 1];
					if (data[pos + 2] != 0)
					{
						pos += (ushort)(length * 2 + 3);
					}
					else
					{
						pos += (ushort)(length + 3);
					}
					break;
				}
				case 25:
				{
					byte attribute = data[pos + 1];
					if (attribute == 4)
					{
						ushort count = BitConverter.ToUInt16(data, pos + 2);
						pos += count * 2 + 6;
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
					pos += 3;
					break;
				case 31:
				case 37:
				case 43:
				case 45:
					pos += 9;
					break;
				case 32:
					pos += 8;
					break;
				case 34:
					pos += 4;
					break;
				case 35:
				case 36:
				case 42:
				case 44:
					pos += 5;
					break;
				case 40:
					pos += 7;
					break;
				case 57:
				case 58:
				case 59:
				case 60:
				case 61:
					return true;
				default:
					return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Compares stored values minus one with nameIndex: kind 35 reads at offset + 1, kind 57 at
	/// offset + 3. Kinds 58, 59, 60 and 61 are skipped unchecked.
	/// </summary>
	internal static bool ValidateRecordAtOffset(byte[] data, int offset, int end, int nameIndex)
	{
		if (offset == -1)
		{
			offset = 2;
			end = BitConverter.ToUInt16(data, 0) + offset;
		}
		while (offset < end)
		{
			byte token = data[offset];
			if (token == 0 || token > 125)
			{
				return false;
			}
			int kind = token < 64 ? token : (token - 32) % 32 + 32;
			if (kind >= 3 && kind <= 22)
			{
				offset++;
				continue;
			}
			switch (kind)
			{
				case 1:
					offset += 5;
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
				case 41:
					offset += 3;
					break;
				case 31:
				case 37:
				case 43:
				case 45:
					offset += 9;
					break;
				case 32:
					offset += 8;
					break;
				case 34:
					offset += 4;
					break;
				case 35:
				{
					// Bytes 0x05 0x00 after the token give 5 - 1 = 4, which matches a nameIndex of
					// 4.
					int index = BitConverter.ToUInt16(data, offset + 1) - 1;
					if (index == nameIndex)
					{
						return true;
					}
					offset += 5;
					break;
				}
				case 36:
				case 42:
				case 44:
					offset += 5;
					break;
				case 40:
				case 58:
				case 60:
					offset += 7;
					break;
				case 57:
				{
					int index = BitConverter.ToUInt16(data, offset + 3) - 1;
					if (index == nameIndex)
					{
						return true;
					}
					offset += 7;
					break;
				}
				case 59:
				case 61:
					offset += 11;
					break;
				default:
					return false;
			}
		}
		return false;
	}
}
