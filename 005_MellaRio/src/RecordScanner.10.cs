/*
 * Two static scanners walk a byte array of variable-length tokens, where each token's first byte
 * is a code that fixes how many bytes to skip. ValidateRecords returns true once a token names an
 * entry present in names, or refers to the cell (row, column) directly or through a range; cell
 * and range tests depend on checkReferences or on a sheet index matching sheetIndex.
 * ValidateSection returns true once a sheet-qualified token's sheet resolves, through the context,
 * to something other than context.suj(). Both return false on an unrecognised code or when the
 * scan reaches end.
 */
using System;
using System.Collections;

internal partial class RecordScanner
{
	internal static bool ValidateRecords(int baseRow, int baseColumn, byte[] tokens, int start, int end, int row, int column, int sheetIndex, BlockTable table, bool checkReferences, Hashtable names)
	{
		// Settings runs on every call, including the recursive call made for code 1.
		table.Settings();
		int pos = start;
		// A start of -1 means the array carries its own 4-byte length prefix, so tokens begin at
		// offset 4 and end = length + 4; for example, a prefix of 20 scans offsets 4 to 23.
		if (pos == -1)
		{
			pos = 4;
			end = BitConverter.ToInt32(tokens, 0) + pos;
		}
		while (pos < end)
		{
			int sheet;
			int firstRow;
			int lastRow;
			int firstColumn;
			int lastColumn;
			switch (tokens[pos])
			{
			case 1:
			{
				firstRow = BitConverter.ToInt32(tokens, pos + 1);
				firstColumn = ValueCodec.anue(tokens, pos + 5);
				Cell2 cell = table.SetRowHeight(firstRow, firstColumn);
				if (cell == null)
				{
					pos += 7;
					break;
				}
				// When the lookup finds a cell, the scan restarts on that cell's payload bytes
				// with the same start and end. With start -1, the recursion re-reads the length
				// prefix from the new array.
				Payload payload = cell.tto();
				tokens = payload.adft();
				return ValidateRecords(baseRow, baseColumn, tokens, start, end, row, column, sheetIndex, table, checkReferences, names);
			}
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
				// The 16-bit length counts two-byte units; for example, a length of 5 skips 3 + 10
				// = 13 bytes.
				int length = BitConverter.ToUInt16(tokens, pos + 1);
				pos += length * 2 + 3;
				break;
			}
			case 24:
				// The byte after code 24 selects the token size: 25 gives 14 bytes, 29 gives 6,
				// and anything else gives a single byte.
				if (tokens[pos + 1] == 25)
				{
					pos += 14;
				}
				else if (tokens[pos + 1] == 29)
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
				byte attribute = tokens[pos + 1];
				if (attribute == 4)
				{
					ushort skip = BitConverter.ToUInt16(tokens, pos + 2);
					// The 16-bit count read here is followed by count + 1 two-byte offsets, so the
					// scan jumps 2 * count + 6 bytes.
					pos += skip * 2 + 6;
				}
				else
				{
					// Any other attribute makes a fixed 4-byte token.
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
			case 41:
			case 73:
			case 105:
				pos += 3;
				break;
			case 31:
			case 60:
			case 92:
			case 124:
				pos += 9;
				break;
			case 32:
			case 64:
			case 96:
			case 61:
			case 93:
			case 125:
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
				// The stored index is one-based and the Hashtable key is zero-based, so a stored 3
				// looks up key 2. A missing key yields null, and the scan continues.
				int nameIndex = BitConverter.ToUInt16(tokens, pos + 1) - 1;
				if (names[nameIndex] != null)
				{
					return true;
				}
				pos += 5;
				break;
			}
			case 36:
			case 68:
			case 100:
				// Absolute and relative references only count when checkReferences is set.
				// Sheet-qualified references are always tested.
				if (checkReferences)
				{
					firstRow = BitConverter.ToInt32(tokens, pos + 1);
					firstColumn = ValueCodec.anue(tokens, pos + 5);
					// A single-cell token matches only the exact (row, column) pair.
					if (firstRow == row && firstColumn == column)
					{
						return true;
					}
				}
				pos += 7;
				break;
			case 37:
			case 69:
			case 101:
				if (checkReferences)
				{
					firstRow = BitConverter.ToInt32(tokens, pos + 1);
					lastRow = BitConverter.ToInt32(tokens, pos + 5);
					firstColumn = ValueCodec.anue(tokens, pos + 9);
					lastColumn = ValueCodec.anue(tokens, pos + 11);
					// Range bounds are inclusive: rows 2–5 and columns 1–3 contain (4, 2) and (5,
					// 3), but not (6, 3).
					if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
					{
						return true;
					}
				}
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
			case 42:
			case 74:
			case 106:
			case 57:
			case 89:
			case 121:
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
				// The row and column are decoded relative to baseRow and baseColumn, using the
				// flag byte at pos + 6. Decoding happens even when checkReferences is false.
				firstRow = ValueCodec.anue(tokens, pos + 1, baseRow, tokens[pos + 6]);
				firstColumn = ValueCodec.anud(tokens, pos + 5, baseColumn, tokens[pos + 6]);
				if (checkReferences && firstRow == row && firstColumn == column)
				{
					return true;
				}
				pos += 7;
				break;
			case 45:
			case 77:
			case 109:
				// The first row and column share the flag byte at pos + 10, and the last row and
				// column share the one at pos + 12.
				firstRow = ValueCodec.anue(tokens, pos + 1, baseRow, tokens[pos + 10]);
				lastRow = ValueCodec.anue(tokens, pos + 5, baseRow, tokens[pos + 12]);
				firstColumn = ValueCodec.anud(tokens, pos + 9, baseColumn, tokens[pos + 10]);
				lastColumn = ValueCodec.anud(tokens, pos + 11, baseColumn, tokens[pos + 12]);
				if (checkReferences && row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
				{
					return true;
				}
				pos += 13;
				break;
			case 58:
			case 90:
			case 122:
				// The 16-bit sheet index comes first, so the cell fields start at pos + 3 instead
				// of pos + 1. Tokens on another sheet are skipped without testing the cell.
				sheet = BitConverter.ToUInt16(tokens, pos + 1);
				if (sheet == sheetIndex)
				{
					firstRow = BitConverter.ToInt32(tokens, pos + 3);
					firstColumn = ValueCodec.anue(tokens, pos + 7);
					if (firstRow == row && firstColumn == column)
					{
						return true;
					}
				}
				pos += 9;
				break;
			case 59:
			case 91:
			case 123:
				sheet = BitConverter.ToUInt16(tokens, pos + 1);
				if (sheet == sheetIndex)
				{
					firstRow = BitConverter.ToInt32(tokens, pos + 3);
					lastRow = BitConverter.ToInt32(tokens, pos + 7);
					firstColumn = ValueCodec.anue(tokens, pos + 11);
					lastColumn = ValueCodec.anue(tokens, pos + 13);
					if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
					{
						return true;
					}
				}
				pos += 15;
				break;
			default:
				// Unknown codes stop the scan with no match.
				return false;
			}
		}
		return false;
	}

	internal static bool ValidateSection(byte[] tokens, int start, int end, WorkbookContext2 context)
	{
		int pos = start;
		if (pos == -1)
		{
			pos = 4;
			end = BitConverter.ToInt32(tokens, 0) + pos;
		}
		while (pos < end)
		{
			int sheet;
			switch (tokens[pos])
			{
			// Neither code 1 nor code 2 is looked up here; both are skipped as 7-byte tokens.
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
				int length = BitConverter.ToUInt16(tokens, pos + 1);
				pos += length * 2 + 3;
				break;
			}
			case 24:
				if (tokens[pos + 1] == 25)
				{
					pos += 14;
				}
				else if (tokens[pos + 1] == 29)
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
				byte attribute = tokens[pos + 1];
				if (attribute == 4)
				{
					ushort skip = BitConverter.ToUInt16(tokens, pos + 2);
					pos += skip * 2 + 6;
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
			case 41:
			case 73:
			case 105:
				pos += 3;
				break;
			// Code 31 keeps its 9-byte size. The related codes 60, 92 and 124 are checked with the
			// sheet-qualified tokens below.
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
			case 38:
			case 39:
			case 70:
			case 71:
			case 102:
			case 103:
			case 40:
			case 72:
			case 104:
			case 42:
			case 74:
			case 106:
			case 44:
			case 76:
			case 108:
				pos += 7;
				break;
			case 37:
			case 69:
			case 101:
			case 43:
			case 75:
			case 107:
			case 45:
			case 77:
			case 109:
				pos += 13;
				break;
			case 57:
			case 89:
			case 121:
				sheet = BitConverter.ToUInt16(tokens, pos + 1);
				// The sheet index is resolved through the context and compared with context.suj()
				// using ==. An equal result skips the 7-byte token, and any other result ends the
				// scan with true.
				if (context.suf().lyl(sheet) == context.suj())
				{
					pos += 7;
					break;
				}
				return true;
			case 58:
			case 90:
			case 122:
			case 60:
			case 92:
			case 124:
				sheet = BitConverter.ToUInt16(tokens, pos + 1);
				if (context.suf().lyl(sheet) == context.suj())
				{
					pos += 9;
					break;
				}
				// Codes in this group are 9 bytes long, and a differing sheet returns true before
				// the position moves.
				return true;
			case 59:
			case 91:
			case 123:
			case 61:
			case 93:
			case 125:
				sheet = BitConverter.ToUInt16(tokens, pos + 1);
				if (context.suf().lyl(sheet) == context.suj())
				{
					pos += 15;
					break;
				}
				// These 15-byte range tokens follow the same sheet test as the smaller tokens
				// above.
				return true;
			default:
				return false;
			}
		}
		// Reaching end without a differing sheet means no match.
		return false;
	}
}
