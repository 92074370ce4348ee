/*
 * Walks a byte-coded command stream token by token, using a fixed or length-prefixed size for each
 * code to find the next token. RelocateCommands edits the buffer in place: references lying wholly
 * inside a source range are shifted to a destination, and references that instead fall inside the
 * destination block get their code raised. ValidateCommandStream walks the same layout without
 * writing and reports whether one of a small set of codes appears. Both accept offset -1 to mean
 * the buffer starts with a 4-byte length.
 */
using System;

internal partial class BinaryDecoder
{
	/// <summary>
	/// With relocate false the plain cell and area codes are skipped unchanged, but the
	/// sheet-qualified codes are still checked against the record's sheet. The walk stops quietly
	/// at the first unrecognised code, so bytes after it are never examined.
	/// </summary>
	internal static void RelocateCommands(CellRange4 range, int destRow, int destColumn, WorksheetRecord record, bool relocate, byte[] data, int offset, int end)
	{
		int row;
		int column;
		int sheet;
		int destLastRow;
		int destLastColumn;
		int lastRow;
		int lastColumn;
		byte token;
		byte option;
		int length;
		ushort skip;

		// With offset -1 the first four bytes hold the stream length, so the walk runs from byte 4
		// to length + 4; a length of 10 gives offset 4 and end 14.
		if (offset == -1)
		{
			offset = 4;
			end = BitConverter.ToInt32(data, 0) + offset;
		}

		sheet = 0;
		// The destination block keeps the source size: rows 2..4 copied to row 10 give destLastRow
		// 10 + 4 - 2 = 12.
		destLastRow = destRow + range.LastRow - range.FirstRow;
		destLastColumn = destColumn + range.LastColumn - range.FirstColumn;

		while (offset < end)
		{
			token = data[offset];
			switch (token)
			{
				case 1:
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
					// A 16-bit count of two-byte units follows the code; a count of 5 advances 5 *
					// 2 + 3 = 13 bytes.
					length = BitConverter.ToUInt16(data, offset + 1);
					offset += length * 2 + 3;
					break;
				case 25:
					option = data[offset + 1];
					switch (option)
					{
						// Option 4 carries its own 16-bit count, then count + 1 two-byte offsets;
						// every other option is 4 bytes.
						case 4:
							skip = BitConverter.ToUInt16(data, offset + 2);
							offset += 2 * skip + 6;
							break;
						default:
							offset += 4;
							break;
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
					offset += 5;
					break;
				case 36:
				case 68:
				case 100:
					if (relocate)
					{
						// Layout: code, Int32 row at +1 and 16-bit column at +5, seven bytes in
						// all.
						row = BitConverter.ToInt32(data, offset + 1);
						column = ValueCodec2.AccessUInt16(data, offset + 5);
						if (row >= range.FirstRow && row <= range.LastRow && column >= range.FirstColumn && column <= range.LastColumn)
						{
							// The cell keeps its distance from the block's corner: with source
							// rows 2..4, columns 1..3 and destination 10, 5, row 3 column 2
							// becomes row 11 column 6.
							row = destRow + row - range.FirstRow;
							column = destColumn + column - range.FirstColumn;
							ValueCodec2.AccessInt32(data, offset + 1, row, 0, false, false);
							ValueCodec2.AccessUInt16(data, offset + 5, column, 0, false, false);
						}
						else if (row >= destRow && row <= destLastRow && column >= destColumn && column <= destLastColumn)
						{
							// A reference that is not moved but sits where the copied block lands
							// has its code raised by 6, so 36 becomes 42; the walk still advances
							// 7 bytes, the size it uses for 42.
							data[offset] = (byte)(data[offset] + 6);
						}
					}
					offset += 7;
					break;
				case 37:
				case 69:
				case 101:
					if (relocate)
					{
						// Area layout: first row at +1, last row at +5, first column at +9, last
						// column at +11, thirteen bytes in all.
						row = BitConverter.ToInt32(data, offset + 1);
						column = ValueCodec2.AccessUInt16(data, offset + 9);
						lastRow = BitConverter.ToInt32(data, offset + 5);
						lastColumn = ValueCodec2.AccessUInt16(data, offset + 11);
						// The whole area must fit inside the source, so an area that only partly
						// overlaps it is left unchanged.
						if (row >= range.FirstRow && lastRow <= range.LastRow && column >= range.FirstColumn && lastColumn <= range.LastColumn)
						{
							row = destRow + row - range.FirstRow;
							column = destColumn + column - range.FirstColumn;
							ValueCodec2.AccessInt32(data, offset + 1, row, 0, false, false);
							ValueCodec2.AccessUInt16(data, offset + 9, column, 0, false, false);
							lastRow = destRow + lastRow - range.FirstRow;
							lastColumn = destColumn + lastColumn - range.FirstColumn;
							ValueCodec2.AccessInt32(data, offset + 5, lastRow, 0, false, false);
							ValueCodec2.AccessUInt16(data, offset + 11, lastColumn, 0, false, false);
						}
						else if (row >= destRow && lastRow <= destLastRow && column >= destColumn && lastColumn <= destLastColumn)
						{
							// 37 becomes 43, which the walk also treats as a 13-byte token.
							data[offset] = (byte)(data[offset] + 6);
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
				case 72:
				case 104:
					offset += 7;
					break;
				case 41:
				case 73:
				case 105:
					offset += 3;
					break;
				case 42:
				case 44:
				case 74:
				case 76:
				case 106:
				case 108:
					offset += 7;
					break;
				case 43:
				case 75:
				case 107:
					offset += 13;
					break;
				case 45:
				case 77:
				case 109:
					offset += 13;
					break;
				case 57:
				case 89:
				case 121:
					offset += 7;
					break;
				case 58:
				case 90:
				case 122:
					// Sheet-qualified references carry a 16-bit sheet number at +1 and shift only
					// when the workbook maps it to the value from record.GetItemCountValue(); this
					// check does not depend on relocate.
					sheet = BitConverter.ToUInt16(data, offset + 1);
					if (record.GetRows().GetWorkbook().GetSheetIndex(sheet) == record.GetItemCountValue())
					{
						row = BitConverter.ToInt32(data, offset + 3);
						column = ValueCodec2.AccessUInt16(data, offset + 7);
						if (row >= range.FirstRow && row <= range.LastRow && column >= range.FirstColumn && column <= range.LastColumn)
						{
							row = destRow + row - range.FirstRow;
							column = destColumn + column - range.FirstColumn;
							ValueCodec2.AccessInt32(data, offset + 3, row, 0, false, false);
							ValueCodec2.AccessUInt16(data, offset + 7, column, 0, false, false);
						}
						else if (row >= destRow && row <= destLastRow && column >= destColumn && column <= destLastColumn)
						{
							// Here the code rises by 2, so 58 becomes 60, which is still a 9-byte
							// token.
							data[offset] = (byte)(data[offset] + 2);
						}
					}
					offset += 9;
					break;
				case 59:
				case 91:
				case 123:
					sheet = BitConverter.ToUInt16(data, offset + 1);
					if (record.GetRows().GetWorkbook().GetSheetIndex(sheet) == record.GetItemCountValue())
					{
						// The sheet number pushes the fields two bytes later than in the 37
						// layout: rows at +3 and +7, columns at +11 and +13.
						row = BitConverter.ToInt32(data, offset + 3);
						column = ValueCodec2.AccessUInt16(data, offset + 11);
						lastRow = BitConverter.ToInt32(data, offset + 7);
						lastColumn = ValueCodec2.AccessUInt16(data, offset + 13);
						if (row >= range.FirstRow && lastRow <= range.LastRow && column >= range.FirstColumn && lastColumn <= range.LastColumn)
						{
							row = destRow + row - range.FirstRow;
							column = destColumn + column - range.FirstColumn;
							ValueCodec2.AccessInt32(data, offset + 3, row, 0, false, false);
							ValueCodec2.AccessUInt16(data, offset + 11, column, 0, false, false);
							lastRow = destRow + lastRow - range.FirstRow;
							lastColumn = destColumn + lastColumn - range.FirstColumn;
							ValueCodec2.AccessInt32(data, offset + 7, lastRow, 0, false, false);
							ValueCodec2.AccessUInt16(data, offset + 13, lastColumn, 0, false, false);
						}
						else if (row >= destRow && lastRow <= destLastRow && column >= destColumn && lastColumn <= destLastColumn)
						{
							// 59 becomes 61, which is also 15 bytes long.
							data[offset] = (byte)(data[offset] + 2);
						}
					}
					offset += 15;
					break;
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
				// An unknown code ends the walk, because its size, and so the position of the next
				// token, cannot be found.
				default:
					return;
			}
		}
	}

	/// <summary>
	/// Uses the same step size as RelocateCommands for every code both handle. Returns true at the
	/// first code 44, 45, 76, 77, 108 or 109, and false on an unknown code or on reaching end
	/// without a match.
	/// </summary>
	internal static bool ValidateCommandStream(byte[] data, int offset, int end)
	{
		byte token;
		byte option;
		int length;
		ushort skip;

		// Same length-prefixed convention as in RelocateCommands.
		if (offset == -1)
		{
			offset = 4;
			end = BitConverter.ToInt32(data, 0) + offset;
		}

		while (offset < end)
		{
			token = data[offset];
			switch (token)
			{
				case 1:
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
					length = BitConverter.ToUInt16(data, offset + 1);
					offset += length * 2 + 3;
					break;
				case 25:
					option = data[offset + 1];
					switch (option)
					{
						case 4:
							skip = BitConverter.ToUInt16(data, offset + 2);
							offset += 2 * skip + 6;
							break;
						default:
							offset += 4;
							break;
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
					offset += 5;
					break;
				case 36:
				case 68:
				case 100:
					offset += 7;
					break;
				case 37:
				// Codes 37 and 43 share the 13-byte area layout, so the walk stays aligned after
				// RelocateCommands has raised 37 to 43.
				case 43:
				case 69:
				case 75:
				case 101:
				case 107:
					offset += 13;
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
					offset += 7;
					break;
				case 41:
				case 73:
				case 105:
					offset += 3;
					break;
				case 42:
				case 74:
				case 106:
					offset += 7;
					break;
				case 44:
				case 45:
				case 76:
				case 77:
				case 108:
				case 109:
					// The scan stops at the first match, so any codes after it are not checked.
					return true;
				case 57:
				case 89:
				case 121:
					offset += 7;
					break;
				case 58:
				case 90:
				case 122:
					offset += 9;
					break;
				case 59:
				case 91:
				case 123:
					offset += 15;
					break;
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
				default:
					return false;
			}
		}
		// The end was reached without a match; an empty stream, where offset already equals end,
		// also returns false here.
		return false;
	}
}
