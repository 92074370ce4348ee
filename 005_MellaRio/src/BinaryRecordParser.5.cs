using System;
using System.Collections;

internal partial class BinaryRecordParser
{
	/// <summary>
	/// Walks the tokens in data from position to end and rewrites, in place, the two-byte index
	/// that follows the code byte of the index-carrying tokens. A mapped index takes its value from
	/// indexMap. An unmapped one becomes replacementIndex unless keepUnmapped is set. An unknown
	/// code byte ends the walk without error, so the bytes after it are left unchanged.
	/// </summary>
	internal static void RewriteOffsets(Hashtable indexMap, bool keepUnmapped, int replacementIndex, int position, int end, byte[] data)
	{
		// A position of -1 selects the whole buffer and ignores the end argument. The first four
		// bytes hold the stream length as an Int32, so a header of 10 gives the range 4 to 14.
		if (position == -1)
		{
			position = 4;
			end = position + BitConverter.ToInt32(data, 0);
		}
		// Each case must advance by the token's full size, counting its code byte. Skipping too
		// few or too many bytes would make later data bytes be read as token codes.
		while (position < end)
		{
			int index;
			switch (data[position])
			{
				case 1:
				case 2:
					position += 7;
					break;
				// This token has a variable length: a ushort count at position+1, then that many
				// two-byte items, plus three header bytes. A count of 3 skips 9 bytes.
				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
				case 11: case 12: case 13: case 14: case 15: case 16: case 17:
				case 18: case 19: case 20: case 21: case 22:
					position++;
					break;
				case 23:
					position += BitConverter.ToUInt16(data, position + 1) * 2 + 3;
					break;
				case 25:
					// Only when the subtype byte is 4 does a ushort count follow, and the skip is
					// 2 * count + 6; every other subtype is a fixed 4 bytes.
					if (data[position + 1] == 4)
						position += BitConverter.ToUInt16(data, position + 2) * 2 + 6;
					else
						position += 4;
					break;
				case 28:
				case 29:
					position += 2;
					break;
				case 30: case 33: case 41: case 65: case 73: case 97: case 105:
					position += 3;
					break;
				case 34: case 66: case 98:
					position += 4;
					break;
				case 35: case 67: case 99:
					position += 5;
					break;
				case 38: case 39: case 70: case 71: case 102: case 103:
				case 36: case 40: case 42: case 44: case 68: case 72:
				case 74: case 76: case 100: case 104: case 106: case 108:
					position += 7;
					break;
				case 31: case 60: case 92: case 124:
					position += 9;
					break;
				case 37: case 43: case 45: case 69: case 75:
				case 77: case 101: case 107: case 109:
					position += 13;
					break;
				case 32: case 61: case 64: case 93: case 96: case 125:
					position += 15;
					break;
				case 57: case 89: case 121:
					// The Hashtable is looked up with a boxed int key, so entries keyed by any
					// other numeric type never match. Mapped values must be boxed ints, or the
					// cast on the next line throws.
					index = BitConverter.ToUInt16(data, position + 1);
					if (indexMap[index] != null)
						Array.Copy(BitConverter.GetBytes((ushort)(int)indexMap[index]), 0, data, position + 1, 2);
					else if (!keepUnmapped)
						Array.Copy(BitConverter.GetBytes((ushort)replacementIndex), 0, data, position + 1, 2);
					// The rewritten index occupies bytes 1 and 2 of this seven-byte token.
					position += 7;
					break;
				case 58: case 90: case 122:
					index = BitConverter.ToUInt16(data, position + 1);
					if (indexMap[index] != null)
						Array.Copy(BitConverter.GetBytes((ushort)(int)indexMap[index]), 0, data, position + 1, 2);
					else if (!keepUnmapped)
						Array.Copy(BitConverter.GetBytes((ushort)replacementIndex), 0, data, position + 1, 2);
					// The index is rewritten the same way, but this token spans nine bytes.
					position += 9;
					break;
				case 59: case 91: case 123:
					index = BitConverter.ToUInt16(data, position + 1);
					if (indexMap[index] != null)
						Array.Copy(BitConverter.GetBytes((ushort)(int)indexMap[index]), 0, data, position + 1, 2);
					else if (!keepUnmapped)
						Array.Copy(BitConverter.GetBytes((ushort)replacementIndex), 0, data, position + 1, 2);
					// The same rewrite applies to this fifteen-byte token.
					position += 15;
					break;
				default:
					return;
			}
		}
	}

	/// <summary>
	/// Uses the same token walk to carry name and reference indices from the source context to the
	/// target context. It returns false on an unknown code, on a source name whose aaey() is not
	/// -1, or when a seven-byte reference cannot be resolved. Tokens rewritten before such a return
	/// stay changed in data.
	/// </summary>
	internal static bool ResolveLinks(Hashtable externalMap, Hashtable nameMap, WorkbookContext source, WorkbookContext target, Hashtable sheetMap, int fallbackIndex,
			int position, int end, byte[] data)
	{
		SheetContext3 sourceSheet = source.lnj();
		SheetContext3 targetSheet = target.lnj();
		// Compares references. When both contexts give the same sheet context, unmapped indices
		// are left as stored.
		bool crossSheet = (object)sourceSheet != (object)targetSheet;
		if (position == -1)
		{
			position = 4;
			end = position + BitConverter.ToInt32(data, 0);
		}
		while (position < end)
		{
			int index;
			switch (data[position])
			{
				case 1:
				case 2:
					position += 7;
					break;
				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
				case 11: case 12: case 13: case 14: case 15: case 16: case 17:
				case 18: case 19: case 20: case 21: case 22:
					position++;
					break;
				case 23:
					position += BitConverter.ToUInt16(data, position + 1) * 2 + 3;
					break;
				case 25:
					if (data[position + 1] == 4)
						position += BitConverter.ToUInt16(data, position + 2) * 2 + 6;
					else
						position += 4;
					break;
				case 28:
				case 29:
					position += 2;
					break;
				case 30: case 33: case 41: case 65: case 73: case 97: case 105:
					position += 3;
					break;
				case 34: case 66: case 98:
					position += 4;
					break;
				case 38: case 39: case 70: case 71: case 102: case 103:
				case 36: case 40: case 42: case 44: case 68: case 72:
				case 74: case 76: case 100: case 104: case 106: case 108:
					position += 7;
					break;
				// Unlike RewriteOffsets, only code 31 is skipped as nine bytes here. Codes 60, 92
				// and 124 are handled with the nine-byte reference tokens further down.
				case 31:
					position += 9;
					break;
				case 37: case 43: case 45: case 69: case 75:
				case 77: case 101: case 107: case 109:
					position += 13;
					break;
				// Likewise, codes 61, 93 and 125 move to the fifteen-byte reference case.
				case 32: case 64: case 96:
					position += 15;
					break;
				case 35: case 67: case 99:
					{
						// Name tokens store a 1-based index, so 1 is subtracted before the lookup
						// and 1 added back before writing. An unmapped name in the same context
						// keeps its stored index.
						int nameIndex = BitConverter.ToUInt16(data, position + 1) - 1;
						int newIndex = nameIndex + 1;
						if (nameMap[nameIndex] != null)
						{
							newIndex = (int)nameMap[nameIndex] + 1;
						}
						else if (crossSheet)
						{
							Formula3 name = sourceSheet.tbx().qpo(nameIndex);
							if (name.aaey() != -1)
								return false;
							// The new name is scoped to target.lpx() unless qpn finds no match for
							// the source name's aaeo(), in which case -1 is passed instead.
							int sheetIndex = target.lpx();
							if (targetSheet.tbx().qpn(name.aaeo(), -1, false) == -1)
								sheetIndex = -1;
							// Adds a name in the target and copies the source name's content into
							// it. Recording the new index in nameMap lets later tokens for the
							// same name reuse it instead of adding a duplicate.
							int addedIndex = targetSheet.tbx().qpo(sheetIndex, name.aaeq());
							Formula3 copy = targetSheet.tbx().qpo(addedIndex);
							copy.aaea(name);
							nameMap.Add(nameIndex, addedIndex);
							newIndex = addedIndex + 1;
						}
						Array.Copy(BitConverter.GetBytes((ushort)newIndex), 0, data, position + 1, 2);
						position += 5;
					}
					break;
				case 57: case 89: case 121:
					index = BitConverter.ToUInt16(data, position + 1);
					if (externalMap[index] != null)
					{
						index = (int)externalMap[index];
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
					}
					else if (crossSheet)
					{
						int sheetReference = sourceSheet.tcx().mef(index);
						// A sheet reference equal to sourceSheet.tdb() cannot be carried across,
						// so the whole rewrite fails.
						if (sourceSheet.tdb() == sheetReference)
							return false;
						index = RangeEvaluator.LookupReference(index, sourceSheet, targetSheet, externalMap, sheetMap);
						// Here a failed lookup aborts the method, whereas the nine- and
						// fifteen-byte cases write fallbackIndex instead.
						if (index == -1)
							return false;
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
					}
					position += 7;
					break;
				case 58: case 60: case 90: case 92: case 122: case 124:
					index = BitConverter.ToUInt16(data, position + 1);
					if (externalMap[index] != null)
					{
						index = (int)externalMap[index];
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
					}
					else if (crossSheet)
					{
						// This reference has no sheet check like the seven-byte case above.
						index = RangeEvaluator.LookupReference(index, sourceSheet, targetSheet, externalMap, sheetMap);
						if (index == -1)
							index = fallbackIndex;
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
					}
					position += 9;
					break;
				case 59: case 61: case 91: case 93: case 123: case 125:
					index = BitConverter.ToUInt16(data, position + 1);
					if (externalMap[index] != null)
					{
						index = (int)externalMap[index];
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
					}
					else if (crossSheet)
					{
						index = RangeEvaluator.LookupReference(index, sourceSheet, targetSheet, externalMap, sheetMap);
						if (index == -1)
							index = fallbackIndex;
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
					}
					position += 15;
					break;
				default:
					return false;
			}
		}
		// Reached only when every token up to end was skipped or rewritten.
		return true;
	}
}
