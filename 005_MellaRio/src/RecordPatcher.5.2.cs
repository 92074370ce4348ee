/*
 * Walks a byte buffer of variable-length tokens, each identified by its first byte, and rewrites
 * the 16-bit index that some tokens carry right after that byte. TryRelocate remaps name and
 * reference indices while moving data from a source context to a target context. When needed it
 * copies name entries into the target sheet and records them in the caller's table, so a repeated
 * index is copied only once. Relocate applies a plain index table with an optional fallback value.
 * Both edit the buffer in place and stop at the first token they do not recognise.
 */
using System;
using System.Collections;

internal partial class RecordPatcher
{
	/// <summary>
	/// Returns true only when every token up to end was stepped over. It returns false on an
	/// unrecognised token or on a reference that cannot be carried across, and any indices already
	/// rewritten before that point stay rewritten in data. addedNames is both read and extended, so
	/// passing the same table across calls reuses names that were already copied.
	/// </summary>
	internal static bool TryRelocate(Hashtable nameMap, Hashtable addedNames, WorkbookContext source, WorkbookContext target, Hashtable sheetMap, int defaultIndex, int offset, int end, byte[] data)
	{
		SheetContext3 sourceSheet = source.lnj();
		SheetContext3 targetSheet = target.lnj();
		// Compared by reference: when both contexts yield the same sheet object, unmapped indices
		// are left as stored.
		bool differentSheets = (object)sourceSheet != (object)targetSheet;

		// An offset of -1 means the whole buffer: its first two bytes hold the token length, so a
		// stored 10 scans bytes 2 through 11 (end = 12).
		if (offset == -1)
		{
			offset = 2;
			end = offset + BitConverter.ToUInt16(data, 0);
		}

		// Each case must advance offset by exactly the token's size; a wrong size would make the
		// next byte be misread as a token.
		while (offset < end)
		{
			byte token = data[offset];
			switch (token)
			{
				case 1:
				case 2:
					offset += 7;
					break;
				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
				case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
					offset++;
					break;
				case 23:
				{
					// A count of 3 with a nonzero flag skips 3*2 + 3 = 9 bytes: the token, the count
					// byte, the flag byte and three 16-bit entries; a zero flag means one byte per entry.
					int count = data[offset + 1];
					if (data[offset + 2] != 0)
					{
						offset += count * 2 + 3;
					}
					else
					{
						offset += count + 3;
					}
					break;
				}
				case 25:
				{
					// With attribute 4 the token carries a 16-bit count of two-byte entries, so a
					// count of 3 skips 3*2 + 6 = 12 bytes.
					byte attribute = data[offset + 1];
					if (attribute == 4)
					{
						ushort length = BitConverter.ToUInt16(data, offset + 2);
						offset += length * 2 + 6;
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
					// The stored index is one-based while the name tables are zero-based. A stored
					// 5 looks up entry 4, and if addedNames maps 4 to 9, the token is rewritten to
					// 10.
					int nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
					int newIndex = nameIndex + 1;
					if (addedNames[nameIndex] != null)
					{
						newIndex = (int)addedNames[nameIndex] + 1;
					}
					else if (differentSheets)
					{
						Formula3 name = sourceSheet.tbx().qpo(nameIndex);
						// A source name whose aaey() is not -1 cannot be carried across, so the
						// whole relocation fails.
						if (name.aaey() != -1)
						{
							return false;
						}
						// The insert position from target.lpx() is replaced by -1 when the target
						// sheet's qpn lookup of the name's aaeo() returns -1.
						int position = target.lpx();
						if (targetSheet.tbx().qpn(name.aaeo(), -1, false) == -1)
						{
							position = -1;
						}
						int added = targetSheet.tbx().qpo(position, name.aaeq());
						Formula3 copy = targetSheet.tbx().qpo(added);
						copy.aaea(name);
						// Recording the copy means a later token with the same index takes the
						// first branch and is not copied again; the null check above also keeps
						// Add from meeting a duplicate key.
						addedNames.Add(nameIndex, added);
						newIndex = added + 1;
					}
					// Without a mapping and with the same sheet on both sides, the stored index is
					// written back unchanged.
					Array.Copy(BitConverter.GetBytes((ushort)newIndex), 0, data, offset + 1, 2);
					offset += 5;
					break;
				}
				case 36: case 68: case 100:
					offset += 5;
					break;
				case 37: case 69: case 101:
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
				case 42: case 74: case 106:
					offset += 5;
					break;
				case 43: case 75: case 107:
					offset += 9;
					break;
				case 44: case 76: case 108:
					offset += 5;
					break;
				case 45: case 77: case 109:
					offset += 9;
					break;
				case 57: case 89: case 121:
				{
					int index = BitConverter.ToUInt16(data, offset + 1);
					// Hashtable returns null for a missing key, so null here means the caller gave
					// no mapping for this index.
					if (nameMap[index] != null)
					{
						index = (int)nameMap[index];
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
					}
					else if (differentSheets)
					{
						int sheetIndex = sourceSheet.tcx().mef(index);
						// A reference whose sheet index, from tcx().mef, equals the source sheet's
						// tdb() makes the method fail instead of being rewritten.
						if (sourceSheet.tdb() == sheetIndex)
						{
							return false;
						}
						index = RangeEvaluator.LookupReference(index, sourceSheet, targetSheet, nameMap, sheetMap);
						if (index == -1)
						{
							return false;
						}
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
					}
					offset += 7;
					break;
				}
				case 58: case 60: case 90: case 92: case 122: case 124:
				{
					int index = BitConverter.ToUInt16(data, offset + 1);
					if (nameMap[index] != null)
					{
						index = (int)nameMap[index];
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
					}
					else if (differentSheets)
					{
						index = RangeEvaluator.LookupReference(index, sourceSheet, targetSheet, nameMap, sheetMap);
						// Unlike the group above, an unresolved reference here does not fail; it
						// is pointed at defaultIndex instead.
						if (index == -1)
						{
							index = defaultIndex;
						}
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
					}
					offset += 7;
					break;
				}
				case 59: case 61: case 91: case 93: case 123: case 125:
				{
					int index = BitConverter.ToUInt16(data, offset + 1);
					if (nameMap[index] != null)
					{
						index = (int)nameMap[index];
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
					}
					else if (differentSheets)
					{
						// Same handling as the preceding group; only the token size differs, 11
						// bytes instead of 7.
						index = RangeEvaluator.LookupReference(index, sourceSheet, targetSheet, nameMap, sheetMap);
						if (index == -1)
						{
							index = defaultIndex;
						}
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
					}
					offset += 11;
					break;
				}
				default:
					return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Unlike TryRelocate, it has no result: an unrecognised token just ends the walk and leaves
	/// the rest of the buffer untouched. Only the two reference groups are rewritten; all other
	/// tokens are only stepped over.
	/// </summary>
	internal static void Relocate(Hashtable indexMap, bool keepUnmapped, int fallbackIndex, int offset, int end, byte[] data)
	{
		if (offset == -1)
		{
			offset = 2;
			end = offset + BitConverter.ToUInt16(data, 0);
		}

		while (offset < end)
		{
			byte token = data[offset];
			switch (token)
			{
				case 1:
					offset += 5;
					break;
				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
				case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
					offset++;
					break;
				case 23:
				{
					byte count = data[offset + 1];
					if (data[offset + 2] != 0)
					{
						offset += (ushort)(count * 2 + 3);
					}
					else
					{
						offset += (ushort)(count + 3);
					}
					break;
				}
				case 25:
				{
					byte attribute = data[offset + 1];
					if (attribute == 4)
					{
						ushort length = BitConverter.ToUInt16(data, offset + 2);
						offset += length * 2 + 6;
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
				case 30: case 33: case 65: case 97:
					offset += 3;
					break;
				case 31:
					offset += 9;
					break;
				case 32: case 64: case 96:
					// This token is 8 bytes here, as in TryRelocate.
					offset += 8;
					break;
				case 34: case 66: case 98:
					offset += 4;
					break;
				case 35: case 67: case 99:
					// The one-based name index in this token is skipped, not remapped.
					offset += 5;
					break;
				case 36: case 68: case 100:
					offset += 5;
					break;
				case 37: case 69: case 101:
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
				case 42: case 74: case 106:
					offset += 5;
					break;
				case 43: case 75: case 107:
					offset += 9;
					break;
				case 44: case 76: case 108:
					offset += 5;
					break;
				case 45: case 77: case 109:
					offset += 9;
					break;
				case 57: case 89: case 121:
					offset += 7;
					break;
				case 58: case 60: case 90: case 92: case 122: case 124:
				{
					int index = BitConverter.ToUInt16(data, offset + 1);
					if (indexMap[index] != null)
					{
						index = (int)indexMap[index];
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
					}
					else if (!keepUnmapped)
					{
						index = fallbackIndex;
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
					}
					offset += 7;
					break;
				}
				case 59: case 61: case 91: case 93: case 123: case 125:
				{
					int index = BitConverter.ToUInt16(data, offset + 1);
					if (indexMap[index] != null)
					{
						index = (int)indexMap[index];
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
					}
					else if (!keepUnmapped)
					{
						index = fallbackIndex;
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
					}
					offset += 11;
					break;
				}
				default:
					return;
			}
		}
	}
}
