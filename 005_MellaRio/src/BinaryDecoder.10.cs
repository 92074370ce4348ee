/*
 * Both methods walk a stream of byte-coded tokens, where each token's first byte decides how many
 * bytes follow, and advance an offset until the end. Passing -1 as the start means the buffer
 * begins with a 4-byte length prefix. ScanStream returns true at the first token that reaches the
 * target cell. That token can be a plain or relative reference or range (counted only when
 * sameSheet is set), a sheet-qualified one whose sheet equals sheetIndex, or a name with a
 * non-null slot in names. Tag 1 instead makes it switch into another cell's stream. ScanHeader
 * reuses the same token sizes but only tests the sheet numbers of sheet-qualified tokens. The
 * sizes are written out in both switches, so a format change must touch each.
 */
using System.Collections;
using System;

internal partial class BinaryDecoder
{
	/// <summary>
	/// The workbook's afpv is called on every entry, including each recursive call made for tag 1.
	/// </summary>
	internal static bool ScanStream(int baseRow, int baseColumn, byte[] buffer, int pos, int end, int row, int column, int sheetIndex, Workbook2 workbook, bool sameSheet, Hashtable names)
	{
		workbook.afpv();
		int offset = pos;
		// A start of -1 means a 32-bit byte count precedes the tokens: a stored count of 20 gives
		// offset 4 and end 24.
		if (offset == -1)
		{
			offset = 4;
			end = BitConverter.ToInt32(buffer, 0) + offset;
		}
		while (offset < end)
		{
			switch (buffer[offset])
			{
			case 1:
			{
				// Tag 1 holds a 4-byte row and 2-byte column, 7 bytes with the tag. If the
				// workbook has a cell there, the scan restarts from pos in that cell's bytes, and
				// the rest of the current buffer is not read.
				int cellRow = BitConverter.ToInt32(buffer, offset + 1);
				int cellColumn = ValueCodec2.anrw(buffer, offset + 5);
				Cell3 cell = workbook.afoi(cellRow, cellColumn);
				if (cell != null)
				{
					BlockBody body = cell.Items();
					buffer = body.addm();
					return ScanStream(baseRow, baseColumn, buffer, pos, end, row, column, sheetIndex, workbook, sameSheet, names);
				}
				offset += 7;
				break;
			}
			case 2:
				offset += 7;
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
				offset++;
				break;
			case 23:
			{
				// A 16-bit count of two-byte units follows the tag: a count of 5 skips 1 + 2 + 10
				// = 13 bytes.
				int length = BitConverter.ToUInt16(buffer, offset + 1);
				offset += length * 2 + 3;
				break;
			}
			case 24:
				// The byte after tag 24 selects the size: 25 gives 14 bytes, 29 gives 6, anything
				// else only the tag byte.
				if (buffer[offset + 1] == 25)
				{
					offset += 14;
				}
				else if (buffer[offset + 1] == 29)
				{
					offset += 6;
				}
				else
				{
					offset++;
				}
				break;
			// With sub-code 4, the 16-bit count is followed by count + 1 two-byte offsets, so
			// 2 * count + 6 bytes are skipped; every other sub-code takes a fixed 4 bytes.
			case 25:
				if (buffer[offset + 1] == 4)
				{
					ushort length = BitConverter.ToUInt16(buffer, offset + 2);
					offset += length * 2 + 6;
				}
				else
				{
					offset += 4;
				}
				break;
			case 28:
			case 29:
				offset += 2;
				break;
			case 30:
			case 33:
			case 65:
			case 97:
				offset += 3;
				break;
			case 31:
				offset += 9;
				break;
			case 32:
			case 64:
			case 96:
				offset += 15;
				break;
			case 34:
			case 66:
			case 98:
				offset += 4;
				break;
			case 35:
			case 67:
			case 99:
			{
				// Stored name numbers are 1-based, so 1 looks up key 0. A Hashtable yields null
				// for a missing key, so only names with a non-null entry count as a hit.
				int nameIndex = BitConverter.ToUInt16(buffer, offset + 1) - 1;
				if (names[nameIndex] != null)
				{
					return true;
				}
				offset += 5;
				break;
			}
			case 36:
			case 68:
			case 100:
				// Unqualified references count only when sameSheet is set. The token holds a
				// 4-byte row then a 2-byte column, 1 + 4 + 2 = 7 bytes.
				if (sameSheet)
				{
					int refRow = BitConverter.ToInt32(buffer, offset + 1);
					int refColumn = ValueCodec2.anrw(buffer, offset + 5);
					if (refRow == row && refColumn == column)
					{
						return true;
					}
				}
				offset += 7;
				break;
			case 37:
			case 69:
			case 101:
				if (sameSheet)
				{
					int firstRow = BitConverter.ToInt32(buffer, offset + 1);
					int lastRow = BitConverter.ToInt32(buffer, offset + 5);
					int firstColumn = ValueCodec2.anrw(buffer, offset + 9);
					int lastColumn = ValueCodec2.anrw(buffer, offset + 11);
					// Bounds are inclusive: rows 2 to 4 with columns 0 to 1 match row 4, column 1.
					// The token is 1 + 4 + 4 + 2 + 2 = 13 bytes.
					if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
					{
						return true;
					}
				}
				offset += 13;
				break;
			case 38:
			case 39:
			case 70:
			case 71:
			case 102:
			case 103:
			case 40:
			case 42:
			case 57:
			case 72:
			case 74:
			case 89:
			case 104:
			case 106:
			case 121:
				offset += 7;
				break;
			case 41:
			case 73:
			case 105:
				offset += 3;
				break;
			case 43:
			case 75:
			case 107:
				offset += 13;
				break;
			case 44:
			case 76:
			case 108:
			{
				// Relative forms are decoded against baseRow and baseColumn, with the flag byte at
				// offset + 6 passed to ValueCodec2 for both. The offset advances by 7 whether or
				// not the sameSheet test passes.
				int refRow = ValueCodec2.anrw(buffer, offset + 1, baseRow, buffer[offset + 6]);
				int refColumn = ValueCodec2.anrv(buffer, offset + 5, baseColumn, buffer[offset + 6]);
				if (sameSheet && refRow == row && refColumn == column)
				{
					return true;
				}
				offset += 7;
				break;
			}
			case 45:
			case 77:
			case 109:
			{
				// For a relative range, the byte at offset + 10 governs the first corner and the
				// byte at offset + 12 the last corner, each shared by that corner's row and
				// column.
				int firstRow = ValueCodec2.anrw(buffer, offset + 1, baseRow, buffer[offset + 10]);
				int lastRow = ValueCodec2.anrw(buffer, offset + 5, baseRow, buffer[offset + 12]);
				int firstColumn = ValueCodec2.anrv(buffer, offset + 9, baseColumn, buffer[offset + 10]);
				int lastColumn = ValueCodec2.anrv(buffer, offset + 11, baseColumn, buffer[offset + 12]);
				if (sameSheet && row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
				{
					return true;
				}
				offset += 13;
				break;
			}
			case 58:
			case 90:
			case 122:
			{
				int sheet = BitConverter.ToUInt16(buffer, offset + 1);
				// A 16-bit sheet number precedes the cell, so a match depends on sheetIndex and
				// not on sameSheet. The token is 1 + 2 + 4 + 2 = 9 bytes.
				if (sheet == sheetIndex)
				{
					int refRow = BitConverter.ToInt32(buffer, offset + 3);
					int refColumn = ValueCodec2.anrw(buffer, offset + 7);
					if (refRow == row && refColumn == column)
					{
						return true;
					}
				}
				offset += 9;
				break;
			}
			case 59:
			case 91:
			case 123:
			{
				int sheet = BitConverter.ToUInt16(buffer, offset + 1);
				if (sheet == sheetIndex)
				{
					int firstRow = BitConverter.ToInt32(buffer, offset + 3);
					int lastRow = BitConverter.ToInt32(buffer, offset + 7);
					int firstColumn = ValueCodec2.anrw(buffer, offset + 11);
					int lastColumn = ValueCodec2.anrw(buffer, offset + 13);
					if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
					{
						return true;
					}
				}
				offset += 15;
				break;
			}
			case 60:
			case 92:
			case 124:
				offset += 9;
				break;
			case 61:
			case 93:
			case 125:
				offset += 15;
				break;
			// An unknown tag ends the scan with false, because the start of the next token cannot
			// be found.
			default:
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Names and tag 1 cells are skipped here without any lookup. Only the sheet-qualified tags 57
	/// to 61, together with their 89 and 121 series, are inspected.
	/// </summary>
	internal static bool ScanHeader(byte[] buffer, int pos, int end, RowCollection collection)
	{
		if (pos == -1)
		{
			pos = 4;
			end = BitConverter.ToInt32(buffer, 0) + pos;
		}
		while (pos < end)
		{
			switch (buffer[pos])
			{
			case 1:
			case 2:
			case 36:
			case 38:
			case 39:
			case 70:
			case 71:
			case 102:
			case 103:
			case 40:
			case 42:
			case 44:
			case 68:
			case 72:
			case 74:
			case 76:
			case 100:
			case 104:
			case 106:
			case 108:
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
				int length = BitConverter.ToUInt16(buffer, pos + 1);
				pos += length * 2 + 3;
				break;
			}
			case 24:
				if (buffer[pos + 1] == 25)
				{
					pos += 14;
				}
				else if (buffer[pos + 1] == 29)
				{
					pos += 6;
				}
				else
				{
					pos++;
				}
				break;
			case 25:
				if (buffer[pos + 1] == 4)
				{
					ushort length = BitConverter.ToUInt16(buffer, pos + 2);
					pos += length * 2 + 6;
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
			case 41:
			case 65:
			case 73:
			case 97:
			case 105:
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
			case 37:
			case 43:
			case 45:
			case 69:
			case 75:
			case 77:
			case 101:
			case 107:
			case 109:
				pos += 13;
				break;
			case 57:
			case 89:
			case 121:
			{
				int sheet = BitConverter.ToUInt16(buffer, pos + 1);
				// The method returns true as soon as collection.srz().lwg maps the token's sheet
				// number to something other than collection.ssc(). Otherwise the token is skipped
				// at its usual size.
				if (collection.srz().lwg(sheet) != collection.ssc())
				{
					return true;
				}
				pos += 7;
				break;
			}
			case 58:
			case 90:
			case 122:
			case 60:
			case 92:
			case 124:
			{
				int sheet = BitConverter.ToUInt16(buffer, pos + 1);
				if (collection.srz().lwg(sheet) != collection.ssc())
				{
					return true;
				}
				pos += 9;
				break;
			}
			case 59:
			case 91:
			case 123:
			case 61:
			case 93:
			case 125:
			{
				int sheet = BitConverter.ToUInt16(buffer, pos + 1);
				if (collection.srz().lwg(sheet) != collection.ssc())
				{
					return true;
				}
				pos += 15;
				break;
			}
			// As in ScanStream, an unknown tag stops the walk with false.
			default:
				return false;
			}
		}
		return false;
	}
}
