/*
 * Scans a token byte stream and adds to a RuleCollection every cell or range it references, also
 * following names, external names and cell bindings into their own byte streams. ParseChunk reads
 * one token byte at a time, advances by that token's size and builds CacheEntryKey values for
 * reference tokens. ParseNestedChunk runs ParseChunk again on another owner's length-prefixed
 * bytes, and refuses an owner that is already being expanded on the same thread. The row and
 * column offsets are passed through unchanged, so relative references are adjusted the same way at
 * every depth.
 */
using System;
using System.Collections.Generic;

internal partial class InstructionPatcher
{
	/// <summary>
	/// Owners whose bytes are being parsed on this thread. Because the field is ThreadStatic it has
	/// no initializer, and ParseNestedChunk creates it the first time a thread needs it.
	/// </summary>
	[ThreadStatic]
	private static HashSet<object> chunksInProgress;
	/// <summary>
	/// Each token's first byte decides how many bytes it spans. When a length depends on the data,
	/// it is read from the operand bytes. Sizes must stay exact, because one wrong skip misreads
	/// every token after it.
	/// </summary>
	internal static bool ParseChunk(byte[] data, int start, int end, int rowOffset, int columnOffset, Workbook2 workbook, RecordTable3 cells, RuleCollection rules, bool isExternal, string bookPath, string sheetName)
	{
		int position = start;
		// A start of -1 means data begins with a two-byte length read by BitConverter. For
		// example, a length of 10 scans bytes 2 through 11, since end becomes 12.
		if (position == -1)
		{
			position = 2;
			end = BitConverter.ToUInt16(data, 0) + 2;
		}
		int referenceIndex;
		int sheetIndex;
		int bookIndex;
		int row;
		int column;
		int lastRow;
		int lastColumn;
		while (position < end)
		{
			byte token = data[position];
			switch (token)
			{
				case 1:
				{
					row = BitConverter.ToUInt16(data, position + 1);
					column = data[position + 3];
					// When the cell exists, scanning switches to its binding's bytes and returns.
					// Tokens after this one in the current buffer are never read.
					Cell4 cell = cells.agqt(row, column);
					if (cell == null)
					{
						position += 5;
						break;
					}
					ShapeRecord shape = cell.Binding();
					data = shape.Data();
					return ParseNestedChunk(shape, data, rowOffset, columnOffset, workbook, cells, rules, isExternal, bookPath, sheetName);
				}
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
					// These tokens have no operand bytes.
					position++;
					break;
				case 23:
				{
					byte textLength = data[position + 1];
					// A nonzero flag byte means two bytes per character. A length of 5 skips 13
					// bytes with the flag and 8 without; both counts include the token, length and
					// flag bytes.
					if (data[position + 2] != 0)
					{
						position += (ushort)(textLength * 2 + 3);
					}
					else
					{
						position += (ushort)(textLength + 3);
					}
					break;
				}
				case 24:
					// The second byte selects the size: 25 gives 14 bytes, 29 gives 6, and any
					// other value gives 1.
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
					byte attribute = data[position + 1];
					// Attribute 4 carries a ushort count of two-byte entries. A count of 3 skips
					// 3*2+6 = 12 bytes.
					if (attribute == 4)
					{
						int length = BitConverter.ToUInt16(data, position + 2);
						position += length * 2 + 6;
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
					// The name index is stored 1-based. Names are followed only outside external
					// parsing, but the 5-byte token is skipped in both cases.
					if (!isExternal)
					{
						int nameIndex = BitConverter.ToUInt16(data, position + 1) - 1;
						CellReference4 reference = workbook.tcs().qqj(nameIndex);
						byte[] nameData = reference.aaew();
						if (nameData != null)
						{
							ParseNestedChunk(reference, nameData, rowOffset, columnOffset, workbook, cells, rules, isExternal, bookPath, sheetName);
						}
					}
					position += 5;
					break;
				}
				case 36:
				case 68:
				case 100:
					row = BitConverter.ToUInt16(data, position + 1);
					column = data[position + 3];
					// Absolute cell reference: a two-byte row, then a one-byte column.
					rules.AddUnique(new CacheEntryKey(isExternal, bookPath, sheetName, row, column));
					position += 5;
					break;
				case 37:
				case 69:
				case 101:
					row = BitConverter.ToUInt16(data, position + 1);
					lastRow = BitConverter.ToUInt16(data, position + 3);
					column = data[position + 5];
					lastColumn = data[position + 7];
					// Range layout: first row, last row, first column, last column. The column
					// fields are two bytes apart.
					rules.AddUnique(new CacheEntryKey(isExternal, bookPath, sheetName, row, column, lastRow, lastColumn));
					position += 9;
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
					position += 5;
					break;
				case 43:
				case 75:
				case 107:
					position += 9;
					break;
				case 44:
				case 76:
				case 108:
				{
					ushort rowValue = BitConverter.ToUInt16(data, position + 1);
					byte columnValue = data[position + 3];
					// Bit 128 of this byte marks the row as relative and bit 64 marks the column.
					// Offsets are added and then truncated. A rowOffset of 3 with row 10 gives 13,
					// and a columnOffset of 250 with column 10 wraps to 4.
					if ((data[position + 4] & 128) != 0)
					{
						row = (ushort)(rowOffset + rowValue);
					}
					else
					{
						row = rowValue;
					}
					if ((data[position + 4] & 64) != 0)
					{
						column = (byte)(columnOffset + columnValue);
					}
					else
					{
						column = columnValue;
					}
					rules.AddUnique(new CacheEntryKey(isExternal, bookPath, sheetName, row, column));
					position += 5;
					break;
				}
				case 45:
				case 77:
				case 109:
				{
					ushort firstRowValue = BitConverter.ToUInt16(data, position + 1);
					ushort lastRowValue = BitConverter.ToUInt16(data, position + 3);
					byte firstColumnValue = data[position + 5];
					byte lastColumnValue = data[position + 7];
					// The first corner's flags are in byte 6 and the last corner's in byte 8, so
					// each corner is adjusted on its own.
					if ((data[position + 6] & 128) != 0)
					{
						row = (ushort)(rowOffset + firstRowValue);
					}
					else
					{
						row = firstRowValue;
					}
					if ((data[position + 6] & 64) != 0)
					{
						column = (byte)(columnOffset + firstColumnValue);
					}
					else
					{
						column = firstColumnValue;
					}
					if ((data[position + 8] & 128) != 0)
					{
						lastRow = (ushort)(rowOffset + lastRowValue);
					}
					else
					{
						lastRow = lastRowValue;
					}
					if ((data[position + 8] & 64) != 0)
					{
						lastColumn = (byte)(columnOffset + lastColumnValue);
					}
					else
					{
						lastColumn = lastColumnValue;
					}
					rules.AddUnique(new CacheEntryKey(isExternal, bookPath, sheetName, row, column, lastRow, lastColumn));
					position += 9;
					break;
				}
				case 57:
				case 89:
				case 121:
				{
					// The nested parse is marked external and carries the book's formatted path.
					// Name tokens and external-name tokens inside it are therefore skipped rather
					// than followed.
					if (!isExternal)
					{
						referenceIndex = BitConverter.ToUInt16(data, position + 1);
						bookIndex = workbook.tds().mfa(referenceIndex);
						sheetIndex = workbook.tds().mfc(referenceIndex);
						int nameIndex = BitConverter.ToUInt16(data, position + 3) - 1;
						FilePath book = workbook.tel().ajyu(bookIndex);
						ExternalName name = (ExternalName)book.Entries()[nameIndex];
						ParseNestedChunk(name, name.axuy(), rowOffset, columnOffset, workbook, cells, rules, true, book.GetFormattedPath(), sheetName);
					}
					position += 7;
					break;
				}
				case 58:
				case 90:
				case 122:
				{
					referenceIndex = BitConverter.ToUInt16(data, position + 1);
					bookIndex = workbook.tds().mfa(referenceIndex);
					sheetIndex = workbook.tds().mfc(referenceIndex);
					row = BitConverter.ToUInt16(data, position + 3);
					column = data[position + 5];
					// The current workbook is used only when not parsing externally and bookIndex
					// equals tdw(). Otherwise the external book's sheet list supplies the name. A
					// sheet index out of range adds nothing.
					if (!isExternal && bookIndex == workbook.tdw())
					{
						if (sheetIndex >= 0 && sheetIndex < workbook.Count)
						{
							string sheet = workbook.tdj(sheetIndex).loo();
							rules.AddUnique(new CacheEntryKey(false, bookPath, sheet, row, column));
						}
					}
					else
					{
						FilePath book = workbook.tel().ajyu(bookIndex);
						string[] sheetNames = book.Segments();
						if (sheetNames != null && sheetIndex >= 0 && sheetIndex < sheetNames.Length)
						{
							rules.AddUnique(new CacheEntryKey(true, book.GetFormattedPath(), sheetNames[sheetIndex], row, column));
						}
					}
					position += 7;
					break;
				}
				case 59:
				case 91:
				case 123:
				{
					referenceIndex = BitConverter.ToUInt16(data, position + 1);
					bookIndex = workbook.tds().mfa(referenceIndex);
					sheetIndex = workbook.tds().mfc(referenceIndex);
					row = BitConverter.ToUInt16(data, position + 3);
					lastRow = BitConverter.ToUInt16(data, position + 5);
					column = data[position + 7];
					lastColumn = data[position + 9];
					// Uses the same book choice as the single-cell case, applied to a range.
					if (!isExternal && bookIndex == workbook.tdw())
					{
						if (sheetIndex >= 0 && sheetIndex < workbook.Count)
						{
							string sheet = workbook.tdj(sheetIndex).loo();
							rules.AddUnique(new CacheEntryKey(false, bookPath, sheet, row, column, lastRow, lastColumn));
						}
					}
					else
					{
						FilePath book = workbook.tel().ajyu(bookIndex);
						string[] sheetNames = workbook.tel().ajyu(bookIndex).Segments();
						if (sheetNames != null && sheetIndex >= 0 && sheetIndex < sheetNames.Length)
						{
							rules.AddUnique(new CacheEntryKey(true, book.GetFormattedPath(), sheetNames[sheetIndex], row, column, lastRow, lastColumn));
						}
					}
					position += 11;
					break;
				}
				case 60:
				case 92:
				case 124:
					position += 7;
					break;
				case 61:
				case 93:
				case 125:
					position += 11;
					break;
				// An unknown token ends the scan, because its size cannot be known.
				default:
					return false;
			}
		}
		return false;
	}

	private static bool ParseNestedChunk(object owner, byte[] data, int rowOffset, int columnOffset, Workbook2 workbook, RecordTable3 cells, RuleCollection rules, bool isExternal, string bookPath, string sheetName)
	{
		// Owners are compared as set members. A self-referencing name is therefore expanded once
		// and then skipped, so the recursion ends.
		HashSet<object> active = chunksInProgress ?? (chunksInProgress = new HashSet<object>());
		if (!active.Add(owner))
		{
			return false;
		}
		try
		{
			return ParseChunk(data, -1, -1, rowOffset, columnOffset, workbook, cells, rules, isExternal, bookPath, sheetName);
		}
		finally
		{
			// The owner is removed even on an exception, so the same owner can be expanded again
			// by a later token and the set stays accurate for the thread.
			active.Remove(owner);
		}
	}
}
