/*
 * Walks a length-prefixed token stream held in a byte array, stepping over each token by its fixed
 * or encoded size and rewriting in place the 16-bit name and sheet indexes that some tokens carry.
 * TryRewriteRecords moves a formula from sourceSheet to targetSheet. It remaps name and sheet
 * indexes through the given tables and, when the two sheets belong to different workbooks,
 * resolves unmapped references into the target book and records them in the tables. It reports
 * false on an unknown token or an unresolvable reference. WriteRecords only remaps sheet indexes,
 * falling back to a fixed index when asked.
 */
using System;
using System.Collections;

internal partial class InstructionPatcher
{
	/// <summary>
	/// Returns true only if every token up to end was recognised and resolved; on false, tokens
	/// before the failing one are already rewritten and nameIndexMap may already hold new entries.
	/// </summary>
	internal static bool TryRewriteRecords(Hashtable sheetIndexMap, Hashtable nameIndexMap, Worksheet2 sourceSheet, Worksheet2 targetSheet, Hashtable context, int fallbackSheetIndex, int position, int end, byte[] formula)
	{
		Workbook2 sourceBook = sourceSheet.loe();
		Workbook2 targetBook = targetSheet.loe();
		bool crossBook = sourceBook != targetBook;
		// A position of -1 means the whole stream: the first two bytes give its length, so a
		// prefix of 10 scans bytes 2 through 11 and stops at end = 12.
		if (position == -1)
		{
			position = 2;
			end = position + BitConverter.ToUInt16(formula, 0);
		}
		int sheetIndex = 0;
		while (position < end)
		{
			byte token = formula[position];
			switch (token)
			{
			case 1:
			case 2:
			case 38:
			case 39:
			case 70:
			case 71:
			case 102:
			case 103:
			case 40:
			case 72:
			case 104:
				// Each step size counts the token byte itself, so these tokens occupy 7 bytes in
				// all with nothing to rewrite.
				position += 7;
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
				position++;
				break;
			case 23:
			{
				// The byte after the length is a width flag: length 5 with a nonzero flag spans 5
				// * 2 + 3 = 13 bytes, with a zero flag 5 + 3 = 8.
				int length = formula[position + 1];
				if (formula[position + 2] != 0)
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
				byte attribute = formula[position + 1];
				if (attribute == 4)
				{
					ushort size = BitConverter.ToUInt16(formula, position + 2);
					// Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
					// + 6 bytes in all; every other attribute is a fixed 4 bytes.
					position += size * 2 + 6;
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
			case 30:
			case 33:
			case 41:
			case 65:
			case 73:
			case 97:
			case 105:
				position += 3;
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
				position += 9;
				break;
			case 32:
			case 64:
			case 96:
				position += 8;
				break;
			case 34:
			case 66:
			case 98:
				position += 4;
				break;
			case 35:
			case 67:
			case 99:
			{
				// The stored name index is 1-based while both tables work 0-based, so a stored 3
				// becomes key 2, and a mapped value of 7 is written back as 8.
				int nameIndex = BitConverter.ToUInt16(formula, position + 1) - 1;
				int newNameIndex = nameIndex + 1;
				// Hashtable returns null for a missing key, and the key is a boxed int, so the map
				// must also be keyed by int for lookups to hit.
				if (nameIndexMap[nameIndex] != null)
				{
					newNameIndex = (int)nameIndexMap[nameIndex] + 1;
				}
				else if (crossBook)
				{
					// Across workbooks an unmapped name is recreated in the target book, but only
					// when aaft() on the source name is -1; otherwise the whole rewrite fails.
					CellReference4 sourceName = sourceBook.tcs().qqj(nameIndex);
					if (sourceName.aaft() != -1)
					{
						return false;
					}
					int scopeSheet = targetSheet.lqs();
					// The new name takes the target sheet's scope unless qqi finds no match for
					// aafj(), in which case it gets scope -1.
					if (targetBook.tcs().qqi(sourceName.aafj(), -1, false) == -1)
					{
						scopeSheet = -1;
					}
					int addedIndex = targetBook.tcs().qqj(scopeSheet, sourceName.aafl());
					CellReference4 targetName = targetBook.tcs().qqj(addedIndex);
					targetName.aaev(sourceName);
					// Recording the new index means later tokens for the same name reuse it
					// instead of adding another copy.
					nameIndexMap.Add(nameIndex, addedIndex);
					newNameIndex = addedIndex + 1;
				}
				// In the same workbook an unmapped name is written back with its original value;
				// any index above 65535 would wrap in the 16-bit cast.
				Array.Copy(BitConverter.GetBytes((ushort)newNameIndex), 0, formula, position + 1, 2);
				position += 5;
				break;
			}
			case 36:
			case 42:
			case 44:
			case 68:
			case 74:
			case 76:
			case 100:
			case 106:
			case 108:
				position += 5;
				break;
			case 57:
			case 89:
			case 121:
				sheetIndex = BitConverter.ToUInt16(formula, position + 1);
				if (sheetIndexMap[sheetIndex] != null)
				{
					sheetIndex = (int)sheetIndexMap[sheetIndex];
					Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, formula, position + 1, 2);
				}
				else if (crossBook)
				{
					// Unlike the two sheet-token groups below, an unmapped reference here fails
					// outright when mfa() maps it to the source book's own tdw() value or when
					// resolution returns -1.
					int bookIndex = sourceBook.tds().mfa(sheetIndex);
					if (sourceBook.tdw() == bookIndex)
					{
						return false;
					}
					sheetIndex = RangeValueResolver.ResolveCellIndex(sheetIndex, sourceBook, targetBook, sheetIndexMap, context);
					if (sheetIndex == -1)
					{
						return false;
					}
					Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, formula, position + 1, 2);
				}
				position += 7;
				break;
			case 58:
			case 60:
			case 90:
			case 92:
			case 122:
			case 124:
				sheetIndex = BitConverter.ToUInt16(formula, position + 1);
				if (sheetIndexMap[sheetIndex] != null)
				{
					sheetIndex = (int)sheetIndexMap[sheetIndex];
					Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, formula, position + 1, 2);
				}
				else if (crossBook)
				{
					sheetIndex = RangeValueResolver.ResolveCellIndex(sheetIndex, sourceBook, targetBook, sheetIndexMap, context);
					if (sheetIndex == -1)
					{
						// For these tokens an unresolvable sheet does not fail the rewrite;
						// fallbackSheetIndex is stored instead.
						sheetIndex = fallbackSheetIndex;
					}
					Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, formula, position + 1, 2);
				}
				position += 7;
				break;
			case 59:
			case 61:
			case 91:
			case 93:
			case 123:
			case 125:
				sheetIndex = BitConverter.ToUInt16(formula, position + 1);
				if (sheetIndexMap[sheetIndex] != null)
				{
					sheetIndex = (int)sheetIndexMap[sheetIndex];
					Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, formula, position + 1, 2);
				}
				else if (crossBook)
				{
					sheetIndex = RangeValueResolver.ResolveCellIndex(sheetIndex, sourceBook, targetBook, sheetIndexMap, context);
					if (sheetIndex == -1)
					{
						sheetIndex = fallbackSheetIndex;
					}
					Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, formula, position + 1, 2);
				}
				// These tokens carry the same 16-bit sheet index at offset 1 as the group above
				// but span 11 bytes.
				position += 11;
				break;
			default:
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Remaps only the sheet index of the two groups at the bottom; unmapped indexes are left as
	/// they are when keepUnmapped is true and replaced by fallbackSheetIndex otherwise.
	/// </summary>
	internal static void WriteRecords(Hashtable sheetIndexMap, bool keepUnmapped, int fallbackSheetIndex, int position, int end, byte[] formula)
	{
		if (position == -1)
		{
			position = 2;
			end = position + BitConverter.ToUInt16(formula, 0);
		}
		int sheetIndex = 0;
		while (position < end)
		{
			byte token = formula[position];
			switch (token)
			{
			case 1:
			case 35:
			case 36:
			case 42:
			case 44:
			case 67:
			case 68:
			case 74:
			case 76:
			case 99:
			case 100:
			case 106:
			case 108:
				position += 5;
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
				position++;
				break;
			case 23:
			{
				byte length = formula[position + 1];
				if (formula[position + 2] != 0)
				{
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
				byte attribute = formula[position + 1];
				if (attribute == 4)
				{
					ushort size = BitConverter.ToUInt16(formula, position + 2);
					position += size * 2 + 6;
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
			case 30:
			case 33:
			case 41:
			case 65:
			case 73:
			case 97:
			case 105:
				position += 3;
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
				position += 9;
				break;
			case 32:
			case 64:
			case 96:
				position += 8;
				break;
			case 34:
			case 66:
			case 98:
				position += 4;
				break;
			case 38:
			case 39:
			case 70:
			case 71:
			case 102:
			case 103:
			case 40:
			case 57:
			case 72:
			case 89:
			case 104:
			case 121:
				// Tokens 57, 89 and 121 hold a sheet index too, but this method skips them without
				// remapping it.
				position += 7;
				break;
			case 58:
			case 60:
			case 90:
			case 92:
			case 122:
			case 124:
				sheetIndex = BitConverter.ToUInt16(formula, position + 1);
				if (sheetIndexMap[sheetIndex] != null)
				{
					sheetIndex = (int)sheetIndexMap[sheetIndex];
					Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, formula, position + 1, 2);
				}
				else if (!keepUnmapped)
				{
					sheetIndex = fallbackSheetIndex;
					Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, formula, position + 1, 2);
				}
				position += 7;
				break;
			case 59:
			case 61:
			case 91:
			case 93:
			case 123:
			case 125:
				sheetIndex = BitConverter.ToUInt16(formula, position + 1);
				if (sheetIndexMap[sheetIndex] != null)
				{
					sheetIndex = (int)sheetIndexMap[sheetIndex];
					Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, formula, position + 1, 2);
				}
				else if (!keepUnmapped)
				{
					sheetIndex = fallbackSheetIndex;
					Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, formula, position + 1, 2);
				}
				position += 11;
				break;
			default:
				// An unknown token ends the walk silently, leaving every later token untouched.
				return;
			}
		}
	}
}
