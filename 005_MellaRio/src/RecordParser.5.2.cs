/*
 * Both methods walk a byte buffer of one-byte tokens, moving past each by a fixed width or by a
 * width read from the bytes after it, and rewrite two-byte indices in place. MatchRecords remaps
 * name and sheet indices through nameMap and sheetMap; when source and target belong to different
 * workbook contexts, it also copies names into the target name table and records them in nameMap.
 * It returns false on an unknown token or an index it cannot carry over, and any bytes already
 * rewritten stay changed. WriteRecords remaps only sheet indices and stops at an unknown token
 * without reporting it.
 */
using System;
using System.Collections;

internal partial class RecordParser
{
	/// <summary>
	/// Returns true only when every token up to end is stepped over and each index it meets is
	/// resolved; nameMap may gain entries even on a false return.
	/// </summary>
	internal static bool MatchRecords(Hashtable sheetMap, Hashtable nameMap, SheetContext3 source, SheetContext3 target, Hashtable bookMap, int currentSheet, int position, int end, byte[] data)
	{
		WorkbookContext4 sourceBook = source.GetWorkbookContext();
		WorkbookContext4 targetBook = target.GetWorkbookContext();
		// Compared by reference identity, so two distinct context objects count as different
		// books.
		bool otherBook = !object.ReferenceEquals(sourceBook, targetBook);

		// A position of -1 means the buffer starts with its own two-byte length; a length of 10
		// gives tokens at offsets 2 to 11 and end 12.
		if (position == -1)
		{
			position = 2;
			end = position + BitConverter.ToUInt16(data, 0);
		}

		while (position < end)
		{
			byte token = data[position];
			switch (token)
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
				{
					int length = data[position + 1];
					// The one-byte count is in characters, two bytes each when the flag byte is
					// nonzero and one otherwise, plus the token, count and flag bytes; a count of 3
					// skips 9 or 6 bytes.
					if (data[position + 2] != 0)
					{
						position += length * 2 + 3;
					}
					else
					{
						position += length + 3;
					}
					break;
				}

				case 25:
				{
					byte attribute = data[position + 1];
					if (attribute == 4)
					{
						// With this attribute a two-byte count sets the width: a count of 3 skips
						// 3*2+6 = 12 bytes.
						ushort count = BitConverter.ToUInt16(data, position + 2);
						position += count * 2 + 6;
					}
					else
					{
						position += 4;
					}
					break;
				}

				case 28:
				case 29:
					position += 2;
					break;

				case 30: case 33: case 65: case 97:
					position += 3;
					break;

				case 31:
					position += 9;
					break;

				case 32: case 64: case 96:
					position += 8;
					break;

				case 34: case 66: case 98:
					position += 4;
					break;

				case 35: case 67: case 99:
				{
					// The stored index is one-based: a stored 5 gives key 4, and a mapping to 7 is
					// written back as 8.
					int nameIndex = BitConverter.ToUInt16(data, position + 1) - 1;
					int newIndex = nameIndex + 1;
					// Within one workbook an unmapped name is written back with its stored index.
					if (nameMap[nameIndex] != null)
					{
						newIndex = (int)nameMap[nameIndex] + 1;
					}
					else if (otherBook)
					{
						Cell sourceName = sourceBook.GetNameTable().Get(nameIndex);
						// Only names whose scope is -1 are copied across; any other scope makes
						// the whole match fail.
						if (sourceName.GetScope() != -1)
						{
							return false;
						}
						// If the target already holds a -1-scoped name with this name, the copy is
						// scoped to the target sheet, otherwise it gets scope -1.
						int scope = target.GetSheetIndex();
						if (targetBook.GetNameTable().Find(sourceName.GetName(), -1, false) == -1)
						{
							scope = -1;
						}
						int added = targetBook.GetNameTable().Add(scope, sourceName.GetFullName());
						Cell targetName = targetBook.GetNameTable().Get(added);
						targetName.CopyFrom(sourceName);
						// Recording the new index makes later tokens that refer to the same source
						// name reuse this copy, not add another.
						nameMap.Add(nameIndex, added);
						newIndex = added + 1;
					}
					// Written in the byte order BitConverter uses, the same order it is read in.
					Array.Copy(BitConverter.GetBytes((ushort)newIndex), 0, data, position + 1, 2);
					position += 5;
					break;
				}

				case 36: case 68: case 100:
					position += 5;
					break;

				case 37: case 69: case 101:
					position += 9;
					break;

				case 38: case 70: case 102:
				case 39: case 71: case 103:
				case 40: case 72: case 104:
					position += 7;
					break;

				case 41: case 73: case 105:
					position += 3;
					break;

				case 42: case 74: case 106:
					position += 5;
					break;

				case 43: case 75: case 107:
					position += 9;
					break;

				case 44: case 76: case 108:
					position += 5;
					break;

				case 45: case 77: case 109:
					position += 9;
					break;

				case 57: case 89: case 121:
				{
					int sheet = BitConverter.ToUInt16(data, position + 1);
					if (sheetMap[sheet] != null)
					{
						sheet = (int)sheetMap[sheet];
						Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, data, position + 1, 2);
					}
					else if (otherBook)
					{
						int book = sourceBook.GetReferenceTable().GetBookIndex(sheet);
						// An index whose book is the source's own local book cannot be carried
						// over, so the match fails.
						if (sourceBook.GetLocalBookIndex() == book)
						{
							return false;
						}
						// A result of -1 means no target index could be found for this reference.
						sheet = RangeEvaluator.ComputeRecordIndex(sheet, sourceBook, targetBook, sheetMap, bookMap);
						if (sheet == -1)
						{
							return false;
						}
						Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, data, position + 1, 2);
					}
					position += 7;
					break;
				}

				case 58: case 60: case 90: case 92: case 122: case 124:
				{
					int sheet = BitConverter.ToUInt16(data, position + 1);
					if (sheetMap[sheet] != null)
					{
						sheet = (int)sheetMap[sheet];
						Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, data, position + 1, 2);
					}
					else if (otherBook)
					{
						sheet = RangeEvaluator.ComputeRecordIndex(sheet, sourceBook, targetBook, sheetMap, bookMap);
						if (sheet == -1)
						{
							// Unlike the token group above, an unresolved index here falls back to
							// the current sheet and the match continues.
							sheet = currentSheet;
						}
						Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, data, position + 1, 2);
					}
					position += 7;
					break;
				}

				case 59: case 61: case 91: case 93: case 123: case 125:
				{
					int sheet = BitConverter.ToUInt16(data, position + 1);
					if (sheetMap[sheet] != null)
					{
						sheet = (int)sheetMap[sheet];
						Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, data, position + 1, 2);
					}
					else if (otherBook)
					{
						sheet = RangeEvaluator.ComputeRecordIndex(sheet, sourceBook, targetBook, sheetMap, bookMap);
						if (sheet == -1)
						{
							sheet = currentSheet;
						}
						Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, data, position + 1, 2);
					}
					// These tokens carry a wider payload, 11 bytes in all, but their sheet index
					// sits at the same offset as in the 7-byte group.
					position += 11;
					break;
				}

				default:
					// Any token not listed ends the walk with false, since its width is unknown.
					return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Uses no workbook contexts and adds no names, so the only rewriting is through sheetMap or
	/// the sheetIndex fallback.
	/// </summary>
	internal static void WriteRecords(Hashtable sheetMap, bool keepUnmapped, int sheetIndex, int position, int end, byte[] data)
	{
		if (position == -1)
		{
			position = 2;
			end = position + BitConverter.ToUInt16(data, 0);
		}

		while (position < end)
		{
			byte token = data[position];
			switch (token)
			{
				case 1:
					position += 5;
					break;

				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
				case 11: case 12: case 13: case 14: case 15: case 16: case 17:
				case 18: case 19: case 20: case 21: case 22:
					position++;
					break;

				case 23:
				{
					byte length = data[position + 1];
					if (data[position + 2] != 0)
					{
						// The sum is cast to ushort before adding; a count of 3 with the flag set
						// skips 9 bytes.
						position += (ushort)(length * 2 + 3);
					}
					else
					{
						position += (ushort)(length + 3);
					}
					break;
				}

				case 25:
				{
					byte attribute = data[position + 1];
					if (attribute == 4)
					{
						ushort count = BitConverter.ToUInt16(data, position + 2);
						position += count * 2 + 6;
					}
					else
					{
						position += 4;
					}
					break;
				}

				case 28:
				case 29:
					position += 2;
					break;

				case 30: case 33: case 65: case 97:
					position += 3;
					break;

				case 31:
					position += 9;
					break;

				case 32: case 64: case 96:
					// This skip matches the 8 used for the same tokens in MatchRecords.
					position += 8;
					break;

				case 34: case 66: case 98:
					position += 4;
					break;

				case 35: case 67: case 99:
					position += 5;
					break;

				case 36: case 68: case 100:
					position += 5;
					break;

				case 37: case 69: case 101:
					position += 9;
					break;

				case 38: case 70: case 102:
				case 39: case 71: case 103:
				case 40: case 72: case 104:
					position += 7;
					break;

				case 41: case 73: case 105:
					position += 3;
					break;

				case 42: case 74: case 106:
					position += 5;
					break;

				case 43: case 75: case 107:
					position += 9;
					break;

				case 44: case 76: case 108:
					position += 5;
					break;

				case 45: case 77: case 109:
					position += 9;
					break;

				// Skipped here with no remapping, unlike MatchRecords.
				case 57: case 89: case 121:
					position += 7;
					break;

				case 58: case 60: case 90: case 92: case 122: case 124:
				{
					int sheet = BitConverter.ToUInt16(data, position + 1);
					if (sheetMap[sheet] != null)
					{
						sheet = (int)sheetMap[sheet];
						Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, data, position + 1, 2);
					}
					else if (!keepUnmapped)
					{
						sheet = sheetIndex;
						Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, data, position + 1, 2);
					}
					position += 7;
					break;
				}

				case 59: case 61: case 91: case 93: case 123: case 125:
				{
					int sheet = BitConverter.ToUInt16(data, position + 1);
					if (sheetMap[sheet] != null)
					{
						sheet = (int)sheetMap[sheet];
						Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, data, position + 1, 2);
					}
					else if (!keepUnmapped)
					{
						sheet = sheetIndex;
						Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, data, position + 1, 2);
					}
					position += 11;
					break;
				}

				default:
					// An unknown token ends the walk silently, leaving the rest of the buffer
					// unchanged.
					return;
			}
		}
	}
}
