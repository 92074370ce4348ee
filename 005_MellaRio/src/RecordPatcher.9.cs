/*
 * Walks a length-prefixed stream of one-byte tokens and collects every cell and range reference it
 * finds into a RuleCollection as CacheEntryKey values. Each token is followed by a fixed-size
 * operand, or one whose size is read from the stream, and that operand is skipped. When a token
 * points at another stream (a cell binding, a defined name or an external name), the method calls
 * itself on that stream with the same workbook, sheet and rules. As a result, references reached
 * through names end up in the same collection.
 */
using System;

internal partial class RecordPatcher
{
	/// <summary>
	/// Returns false on every path, including the recursive one, so callers read the outcome from
	/// rules. A start of -1 means the stream carries its own length prefix.
	/// </summary>
	internal static bool DecodeEntries(byte[] data, int start, int end, int baseRow, int baseColumn, Workbook2 workbook, RecordTable3 sheet, RuleCollection rules, bool isExternal, string bookName, string sheetName)
	{
		int position = start;
		if (position == -1)
		{
			position = 4;
			if (data.Length <= 4)
			{
				return false;
			}
			// The end is the 4-byte prefix plus the 4 prefix bytes, capped at the array length.
			// For example, a prefix of 10 in a 20-byte array gives an end of 14.
			end = (int)Math.Min((long)BitConverter.ToInt32(data, 0) + position, data.Length);
		}
		// These hold the last decoded values. Each reference token overwrites them before use, so
		// nothing carries over between tokens.
		int sheetIndex = -1;
		int bookIndex = -1;
		int row = 0;
		int column = 0;
		int lastRow = 0;
		int lastColumn = 0;
		while (position < end)
		{
			byte token = data[position];
			switch (token)
			{
			case 1:
			{
				row = BitConverter.ToInt32(data, position + 1);
				column = ValueCodec.ReadShortRef(data, position + 5);
				Cell4 cell = sheet.GetCell(row, column);
				if (cell == null)
				{
					position += 7;
					break;
				}
				// Returning here hands control to the bound cell's stream, so any tokens after
				// this one in the current stream are not scanned. A missing cell is skipped as a
				// 7-byte token.
				ShapeRecord binding = cell.Binding();
				return DecodeEntries(binding.Data(), -1, -1, baseRow, baseColumn, workbook, sheet, rules, isExternal, bookName, sheetName);
			}
			case 2:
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
				int length = BitConverter.ToUInt16(data, position + 1);
				// The 16-bit count is in 2-byte units, plus 3 header bytes. For example, a count
				// of 5 advances 13 bytes.
				position += length * 2 + 3;
				break;
			}
			case 24:
				// The operand size depends on the byte after the token: 25 takes 14 bytes, 29
				// takes 6, and anything else takes only the token byte.
				if (data[position + 1] == 25)
				{
					position += 14;
				}
				else if (data[position + 1] == 29)
				{
					position += 6;
				}
				else
				{
					position++;
				}
				break;
			case 25:
			{
				byte attributeType = data[position + 1];
				if (attributeType == 4)
				{
					ushort skip = BitConverter.ToUInt16(data, position + 2);
					// Type 4 carries a 16-bit count of 2-byte entries after a 6-byte header. For
					// example, a count of 3 advances 12 bytes.
					position += skip * 2 + 6;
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
			case 65:
			case 97:
				position += 3;
				break;
			case 31:
				position += 9;
				break;
			case 32:
			case 64:
			case 96:
				position += 15;
				break;
			case 34:
			case 66:
			case 98:
				position += 4;
				break;
			case 35:
			case 67:
			case 99:
				// Names are only followed in the local workbook. Inside an external stream the 5
				// bytes are skipped without a lookup.
				if (!isExternal)
				{
					// The stored name index is 1-based.
					int nameIndex = BitConverter.ToUInt16(data, position + 1) - 1;
					CellReference4 definedName = workbook.Names().GetName(nameIndex);
					byte[] nameData = definedName.FormulaData();
					if (nameData != null)
					{
						DecodeEntries(nameData, -1, -1, baseRow, baseColumn, workbook, sheet, rules, isExternal, bookName, sheetName);
					}
				}
				position += 5;
				break;
			case 36:
			case 68:
			case 100:
				row = BitConverter.ToInt32(data, position + 1);
				column = ValueCodec.ReadShortRef(data, position + 5);
				// A row is an Int32 at +1 and a column is a 16-bit value at +5. AddUnique drops
				// repeats of the same key.
				rules.AddUnique(new CacheEntryKey(isExternal, bookName, sheetName, row, column));
				position += 7;
				break;
			case 37:
			case 69:
			case 101:
				row = BitConverter.ToInt32(data, position + 1);
				lastRow = BitConverter.ToInt32(data, position + 5);
				column = ValueCodec.ReadShortRef(data, position + 9);
				lastColumn = ValueCodec.ReadShortRef(data, position + 11);
				rules.AddUnique(new CacheEntryKey(isExternal, bookName, sheetName, row, column, lastRow, lastColumn));
				position += 13;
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
				position += 7;
				break;
			case 41:
			case 73:
			case 105:
				position += 3;
				break;
			case 42:
			case 74:
			case 106:
				position += 7;
				break;
			case 43:
			case 75:
			case 107:
				position += 13;
				break;
			case 44:
			case 76:
			case 108:
				// The flag byte at +6 controls how each stored value is resolved against baseRow
				// and baseColumn.
				row = ValueCodec.ResolveSharedRow(data, position + 1, baseRow, data[position + 6]);
				column = ValueCodec.ResolveSharedColumn(data, position + 5, baseColumn, data[position + 6]);
				rules.AddUnique(new CacheEntryKey(isExternal, bookName, sheetName, row, column));
				position += 7;
				break;
			case 45:
			case 77:
			case 109:
				// The two flag bytes at +10 and +12 belong to the first and last corner
				// respectively.
				row = ValueCodec.ResolveSharedRow(data, position + 1, baseRow, data[position + 10]);
				lastRow = ValueCodec.ResolveSharedRow(data, position + 5, baseRow, data[position + 12]);
				column = ValueCodec.ResolveSharedColumn(data, position + 9, baseColumn, data[position + 10]);
				lastColumn = ValueCodec.ResolveSharedColumn(data, position + 11, baseColumn, data[position + 12]);
				rules.AddUnique(new CacheEntryKey(isExternal, bookName, sheetName, row, column, lastRow, lastColumn));
				position += 13;
				break;
			case 57:
			case 89:
			case 121:
				if (isExternal)
				{
					position += 7;
				}
				else
				{
					int refIndex = BitConverter.ToUInt16(data, position + 1);
					bookIndex = workbook.ExternSheets().GetBookIndex(refIndex);
					sheetIndex = workbook.ExternSheets().GetSheetIndex(refIndex);
					int nameIndex = BitConverter.ToUInt16(data, position + 3) - 1;
					FilePath externalBook = workbook.ExternalBooks().GetBook(bookIndex);
					ExternalName externalName = (ExternalName)externalBook.Entries()[nameIndex];
					// The external name's stream is decoded with isExternal set and the external
					// book's formatted path as bookName. The current sheetName is passed on
					// unchanged.
					DecodeEntries(externalName.FormulaData(), -1, -1, baseRow, baseColumn, workbook, sheet, rules, true, externalBook.GetFormattedPath(), sheetName);
					position += 7;
				}
				break;
			case 58:
			case 90:
			case 122:
			{
				int refIndex = BitConverter.ToUInt16(data, position + 1);
				bookIndex = workbook.ExternSheets().GetBookIndex(refIndex);
				sheetIndex = workbook.ExternSheets().GetSheetIndex(refIndex);
				row = BitConverter.ToInt32(data, position + 3);
				column = ValueCodec.ReadShortRef(data, position + 7);
				// The reference counts as external when we are already inside an external stream
				// or the book index is not this workbook's own. The sheet name then comes from the
				// external book's segments, after a bounds check.
				if (isExternal || bookIndex != workbook.SelfBookIndex())
				{
					FilePath externalBook = workbook.ExternalBooks().GetBook(bookIndex);
					string[] sheetNames = externalBook.Segments();
					if (sheetNames != null && sheetIndex >= 0 && sheetIndex < sheetNames.Length)
					{
						rules.AddUnique(new CacheEntryKey(true, externalBook.GetFormattedPath(), sheetNames[sheetIndex], row, column));
					}
				}
				else if (sheetIndex >= 0 && sheetIndex < workbook.Count)
				{
					string localSheetName = workbook.GetSheet(sheetIndex).Name();
					rules.AddUnique(new CacheEntryKey(false, bookName, localSheetName, row, column));
				}
				position += 9;
				break;
			}
			case 59:
			case 91:
			case 123:
			{
				int refIndex = BitConverter.ToUInt16(data, position + 1);
				bookIndex = workbook.ExternSheets().GetBookIndex(refIndex);
				sheetIndex = workbook.ExternSheets().GetSheetIndex(refIndex);
				row = BitConverter.ToInt32(data, position + 3);
				lastRow = BitConverter.ToInt32(data, position + 7);
				column = ValueCodec.ReadShortRef(data, position + 11);
				lastColumn = ValueCodec.ReadShortRef(data, position + 13);
				// This follows the same local-or-external choice as the single-cell case, with a
				// second row at +7 and a second column at +13.
				if (isExternal || bookIndex != workbook.SelfBookIndex())
				{
					FilePath externalBook = workbook.ExternalBooks().GetBook(bookIndex);
					string[] sheetNames = externalBook.Segments();
					if (sheetNames != null && sheetIndex >= 0 && sheetIndex < sheetNames.Length)
					{
						rules.AddUnique(new CacheEntryKey(true, externalBook.GetFormattedPath(), sheetNames[sheetIndex], row, column, lastRow, lastColumn));
					}
				}
				else if (sheetIndex >= 0 && sheetIndex < workbook.Count)
				{
					string localSheetName = workbook.GetSheet(sheetIndex).Name();
					rules.AddUnique(new CacheEntryKey(false, bookName, localSheetName, row, column, lastRow, lastColumn));
				}
				position += 15;
				break;
			}
			case 60:
			case 92:
			case 124:
				position += 9;
				break;
			case 61:
			case 93:
			case 125:
				position += 15;
				break;
			default:
				// An unknown token has no known size, so scanning stops here.
				return false;
			}
		}
		return false;
	}
}
