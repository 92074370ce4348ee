/*
 * Walks a byte-encoded formula token stream, moving past each token by a length that is fixed per
 * token code or read from the token itself. ReadCells gathers cell and area references into
 * CellRange5 objects, bound to the given workbook or to a sheet looked up through sheets.
 * ShiftCellReferences instead rewrites 16-bit name indices in place, using a map from old to new
 * zero-based indices. With offset -1, both methods read a 16-bit length from bytes 0–1 and scan
 * from byte 2. Both stop at the first token code they do not list.
 */
using System;
using System.Collections;

internal partial class InstructionPatcher
{
	/// <summary>
	/// Returns CellRange5 objects in the order their tokens appear. A sheet-qualified reference
	/// whose sheet index falls outside sheets adds nothing, but its bytes are still skipped.
	/// </summary>
	internal static ArrayList ReadCells(byte[] data, int offset, int end, RowCollection sheets, Workbook2 workbook)
	{
		// Example: a prefix of 10 gives offset 2 and end 12, so bytes 2 through 11 are scanned.
		if (offset == -1)
		{
			offset = 2;
			end = BitConverter.ToUInt16(data, 0) + offset;
		}
		ArrayList ranges = new ArrayList();
		while (offset < end)
		{
			byte token = data[offset];
			switch (token)
			{
			// These codes carry no payload and take one byte each.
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
			// Byte offset+1 holds the character count and offset+2 a flag; a nonzero flag means
			// two bytes per character. Example: 5 characters with flag 1 take 5*2+3 = 13 bytes;
			// with flag 0 they take 8.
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
				if (data[offset + 1] == 4)
				{
					// Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
					// + 6 bytes in all; every other attribute is a fixed 4 bytes.
					ushort skip = BitConverter.ToUInt16(data, offset + 2);
					// Example: a count of 3 advances 3*2+6 = 12 bytes.
					offset += skip * 2 + 6;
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
			case 41:
			case 65:
			case 73:
			case 97:
			case 105:
				offset += 3;
				break;
			case 34:
			case 66:
			case 98:
				offset += 4;
				break;
			case 35:
			case 42:
			case 44:
			case 67:
			case 74:
			case 76:
			case 99:
			case 106:
			case 108:
				offset += 5;
				break;
			case 36:
			case 68:
			case 100:
			{
				// The row is 16 bits at offset+1 and the column is one byte at offset+3; the byte
				// at offset+4 is skipped by the 5-byte advance.
				int row = BitConverter.ToUInt16(data, offset + 1);
				int column = data[offset + 3];
				ranges.Add(new CellRange5(row, column, 1, 1, workbook));
				offset += 5;
				break;
			}
			case 37:
			case 69:
			case 101:
			{
				// Rows sit at +1 and +3 and columns at +5 and +7, and the bounds are inclusive.
				// Example: rows 2..4 and columns 1..3 give a 3 by 3 range.
				int firstRow = BitConverter.ToUInt16(data, offset + 1);
				int lastRow = BitConverter.ToUInt16(data, offset + 3);
				int firstColumn = data[offset + 5];
				int lastColumn = data[offset + 7];
				ranges.Add(new CellRange5(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, workbook));
				offset += 9;
				break;
			}
			case 32:
			case 64:
			case 96:
				offset += 8;
				break;
			case 31:
			case 43:
			case 45:
			case 75:
			case 77:
			case 107:
			case 109:
				offset += 9;
				break;
			case 38:
			case 39:
			case 70:
			case 71:
			case 102:
			case 103:
			case 40:
			case 57:
			case 60:
			case 72:
			case 89:
			case 92:
			case 104:
			case 121:
			case 124:
				offset += 7;
				break;
			case 58:
			case 90:
			case 122:
			{
				int sheetRef = BitConverter.ToUInt16(data, offset + 1);
				// The stored 16-bit sheet reference is mapped to an index through srz().lwe, and
				// the index is checked against sheets.Count before sru is called.
				int sheetIndex = sheets.srz().lwe(sheets, sheetRef);
				if (sheetIndex >= 0 && sheetIndex < sheets.Count)
				{
					int row = BitConverter.ToUInt16(data, offset + 3);
					int column = data[offset + 5];
					ranges.Add(new CellRange5(row, column, 1, 1, sheets.sru(sheetIndex).lfm()));
				}
				offset += 7;
				break;
			}
			case 59:
			case 91:
			case 123:
			{
				int sheetRef = BitConverter.ToUInt16(data, offset + 1);
				int sheetIndex = sheets.srz().lwe(sheets, sheetRef);
				if (sheetIndex >= 0 && sheetIndex < sheets.Count)
				{
					int firstRow = BitConverter.ToUInt16(data, offset + 3);
					int lastRow = BitConverter.ToUInt16(data, offset + 5);
					int firstColumn = data[offset + 7];
					int lastColumn = data[offset + 9];
					ranges.Add(new CellRange5(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, sheets.sru(sheetIndex).lfm()));
				}
				offset += 11;
				break;
			}
			case 61:
			case 93:
			case 125:
				offset += 11;
				break;
			default:
				// An unlisted code ends the scan early, and the ranges found so far are returned.
				return ranges;
			}
		}
		return ranges;
	}

	/// <summary>
	/// Edits data in place and returns nothing; callers see the changes through the same array.
	/// </summary>
	internal static void ShiftCellReferences(byte[] data, int offset, int end, Hashtable nameIndexMap, RowCollection sheets)
	{
		// A null or empty map leaves the buffer untouched and skips the scan.
		if (nameIndexMap == null || nameIndexMap.Count == 0)
		{
			return;
		}
		if (offset == -1)
		{
			offset = 2;
			end = BitConverter.ToUInt16(data, 0) + offset;
		}
		while (offset < end)
		{
			byte token = data[offset];
			switch (token)
			{
			case 1:
			case 2:
				offset += 5;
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
				if (data[offset + 1] == 4)
				{
					ushort skip = BitConverter.ToUInt16(data, offset + 2);
					offset += skip * 2 + 6;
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
			case 41:
			case 65:
			case 73:
			case 97:
			case 105:
				offset += 3;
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
				// The stored index is one-based, so it is decremented to form the map key and
				// incremented again on write. Example: stored 5 gives key 4; if the map sends 4 to
				// 2, the bytes become 3.
				int oldIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
				if (nameIndexMap[oldIndex] != null)
				{
					int newIndex = (int)nameIndexMap[oldIndex];
					// Unchanged or negative mappings leave the bytes as they were.
					if (newIndex != oldIndex && newIndex >= 0)
					{
						// The value is written with BitConverter, matching the byte order used to
						// read it.
						Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, offset + 1, 2);
					}
				}
				offset += 5;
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
				offset += 5;
				break;
			case 32:
			case 64:
			case 96:
				offset += 8;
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
				offset += 9;
				break;
			case 38:
			case 39:
			case 70:
			case 71:
			case 102:
			case 103:
			case 40:
			case 58:
			case 60:
			case 72:
			case 90:
			case 92:
			case 104:
			case 122:
			case 124:
				offset += 7;
				break;
			case 57:
			case 89:
			case 121:
			{
				// Here the name index sits at offset+3 after a 16-bit sheet reference. It is
				// rewritten only when srz().lwg of that reference equals sheets.ssc().
				int oldIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
				int sheetRef = BitConverter.ToUInt16(data, offset + 1);
				if (nameIndexMap[oldIndex] != null && sheets.srz().lwg(sheetRef) == sheets.ssc())
				{
					int newIndex = (int)nameIndexMap[oldIndex];
					if (newIndex != oldIndex && newIndex >= 0)
					{
						Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, offset + 3, 2);
					}
				}
				offset += 7;
				break;
			}
			case 59:
			case 61:
			case 91:
			case 93:
			case 123:
			case 125:
				offset += 11;
				break;
			default:
				// An unlisted code stops rewriting, and every byte after it is left as it is.
				return;
			}
		}
	}
}
