/*
 * RewriteRecords walks a byte buffer of variable-length tokens, stepping by a fixed or
 * length-derived size per token byte. When adjustReferences is set, it shifts column bytes by
 * count, in place, for references whose rows lie within bounds.adff..adfg and whose columns are at
 * or past bounds.adfh. IntersectBounds and TrimBounds each compare a region with the rectangle
 * firstRow..lastRow by firstColumn..lastColumn and return a replacement rectangle, reporting
 * changed or removed through out flags. They mirror each other: IntersectBounds tests columns
 * first and subtracts count from rows, while TrimBounds tests rows first and subtracts count from
 * columns.
 */
using System;

internal partial class BinaryRecordScanner
{
	internal static void RewriteRecords(Bounds2 bounds, int count, SheetModel sheet, bool adjustReferences, byte[] data, int offset, int end, int reserved1, int reserved2, int reserved3, int reserved4)
	{
		// With offset -1 the first two bytes hold the token length, so scanning starts at 2 and
		// stops at that length plus 2; a stored 10 gives end 12.
		if (offset == -1)
		{
			offset = 2;
			end = System.BitConverter.ToUInt16(data, 0) + offset;
		}
		// Each case must advance offset by exactly its token's size, since a wrong step misreads
		// every later token.
		while (offset < end)
		{
			byte token = data[offset];
			switch (token)
			{
			case 1:
			case 36:
			case 68:
			case 100:
				if (adjustReferences)
				{
					int row = System.BitConverter.ToUInt16(data, offset + 1);
					int column = data[offset + 3];
					// adfi is not checked, so every column from adfh rightward moves; with adfh 3
					// and count 2, column 5 becomes 7 and column 254 becomes 255.
					if (row >= bounds.adff && row <= bounds.adfg && column >= bounds.adfh)
					{
						// Columns are stored in one byte, so a shifted column is held at 255,
						// as area references below are.
						column += count;
						if (column > 255)
						{
							column = 255;
						}
						data[offset + 3] = (byte)column;
					}
				}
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
				// A length byte sits at +1 and a flag at +2, and a nonzero flag counts two bytes
				// per unit; length 4 with flag 1 steps 4*2+3 = 11.
				int length = data[offset + 1];
				if (data[offset + 2] != 0)
				{
					offset += length * 2 + 3;
				}
				else
				{
					offset += length + 3;
				}
				break;
			}
			case 25:
				// When the byte after the token is 4, a 16-bit count at +2 gives that many
				// two-byte entries plus 6 bytes, so a count of 3 steps 12.
				if (data[offset + 1] == 4)
				{
					offset += System.BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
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
			case 41:
			case 73:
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
			case 42:
			case 44:
			case 74:
			case 76:
			case 106:
			case 108:
				offset += 5;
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
			case 57:
			case 89:
			case 121:
			case 60:
			case 92:
			case 124:
				offset += 7;
				break;
			case 32:
			case 64:
			case 96:
				offset += 8;
				break;
			case 31:
			case 45:
			case 77:
			case 109:
				offset += 9;
				break;
			case 61:
			case 93:
			case 125:
				offset += 11;
				break;
			case 37:
			case 43:
			case 69:
			case 75:
			case 101:
			case 107:
				if (adjustReferences)
				{
					int firstRow = System.BitConverter.ToUInt16(data, offset + 1);
					int lastRow = System.BitConverter.ToUInt16(data, offset + 3);
					// The area is rewritten only when its whole row span lies inside adff..adfg;
					// the column bytes at +5 and +7 are shifted separately, so a span straddling
					// adfh moves only its right end.
					if (firstRow >= bounds.adff && lastRow <= bounds.adfg)
					{
						int column = data[offset + 5];
						if (column >= bounds.adfh)
						{
							column += count;
							if (column > 255)
							{
								column = 255;
							}
							data[offset + 5] = (byte)column;
						}
						column = data[offset + 7];
						if (column >= bounds.adfh)
						{
							column += count;
							if (column > 255)
							{
								column = 255;
							}
							data[offset + 7] = (byte)column;
						}
					}
				}
				offset += 9;
				break;
			case 58:
			case 90:
			case 122:
			{
				int sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);
				// Adjusted only when the 16-bit index at +1 resolves through lyk to the value
				// sheet.ljz() returns; any other index is just stepped over.
				if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz())
				{
					int row = System.BitConverter.ToUInt16(data, offset + 3);
					int column = data[offset + 5];
					if (row >= bounds.adff && row <= bounds.adfg && column >= bounds.adfh)
					{
						column += count;
						if (column > 255)
						{
							column = 255;
						}
						data[offset + 5] = (byte)column;
					}
				}
				offset += 7;
				break;
			}
			case 59:
			case 91:
			case 123:
			{
				int sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);
				if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz())
				{
					int firstRow = System.BitConverter.ToUInt16(data, offset + 3);
					int lastRow = System.BitConverter.ToUInt16(data, offset + 5);
					if (firstRow >= bounds.adff && lastRow <= bounds.adfg)
					{
						int column = data[offset + 7];
						if (column >= bounds.adfh)
						{
							column += count;
							if (column > 255)
							{
								column = 255;
							}
							data[offset + 7] = (byte)column;
						}
						column = data[offset + 9];
						if (column >= bounds.adfh)
						{
							column += count;
							if (column > 255)
							{
								column = 255;
							}
							data[offset + 9] = (byte)column;
						}
					}
				}
				offset += 11;
				break;
			}
			default:
				// An unlisted token ends the scan and leaves the rest of the buffer as it was.
				return;
			}
		}
	}

	internal static Bounds2 IntersectBounds(Bounds2 region, int count, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool changed, out bool removed)
	{
		// Every return with changed and removed both false hands back this all-zero value.
		Bounds2 result = default(Bounds2);
		changed = false;
		removed = false;
		// A region starting right of lastColumn leaves the rectangle as it is.
		if (region.adfh > lastColumn)
		{
			return result;
		}
		if (region.adfh <= firstColumn)
		{
			if (region.adfi < firstColumn)
			{
				return result;
			}
			// A region ending inside the columns trims the rectangle only if it covers all its
			// rows; for columns 2..8 and adfi 4 the result spans columns 5..8.
			if (region.adfi < lastColumn)
			{
				if (region.adff > firstRow || region.adfg < lastRow)
				{
					return result;
				}
				changed = true;
				result.adff = firstRow;
				result.adfg = lastRow;
				result.adfh = region.adfi + 1;
				result.adfi = lastColumn;
				return result;
			}
			// The region spans all the columns and ends above firstRow, so rows move up by count;
			// rows 10..12 with count 3 become 7..9.
			if (region.adfg < firstRow)
			{
				changed = true;
				result.adff = firstRow - count;
				result.adfg = lastRow - count;
				result.adfh = firstColumn;
				result.adfi = lastColumn;
				return result;
			}
			if (region.adfg >= lastRow)
			{
				// A region covering the rectangle on both axes sets removed instead of returning
				// bounds.
				if (region.adff <= firstRow)
				{
					removed = true;
					return result;
				}
				if (region.adff > lastRow)
				{
					return result;
				}
				// The region starts inside the rows, so the rectangle keeps firstRow through the
				// row before region.adff.
				changed = true;
				result.adff = firstRow;
				result.adfg = region.adff - 1;
				result.adfh = firstColumn;
				result.adfi = lastColumn;
				return result;
			}
			// The top edge becomes the smaller of firstRow and region.adff, and the bottom moves
			// up by count.
			changed = true;
			if (region.adff > firstRow)
			{
				result.adff = firstRow;
			}
			else
			{
				result.adff = region.adff;
			}
			result.adfg = lastRow - count;
			result.adfh = firstColumn;
			result.adfi = lastColumn;
			return result;
		}
		// A region starting inside the columns must reach lastColumn and cover every row; the
		// right edge then stops one column before region.adfh.
		if (region.adfi < lastColumn || region.adff > firstRow || region.adfg < lastRow)
		{
			return result;
		}
		changed = true;
		result.adff = firstRow;
		result.adfg = lastRow;
		result.adfh = firstColumn;
		result.adfi = region.adfh - 1;
		return result;
	}

	internal static Bounds2 TrimBounds(Bounds2 region, int count, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool changed, out bool removed)
	{
		Bounds2 result = default(Bounds2);
		changed = false;
		removed = false;
		if (region.adff > lastRow)
		{
			return result;
		}
		if (region.adff <= firstRow)
		{
			if (region.adfg < firstRow)
			{
				return result;
			}
			if (region.adfg < lastRow)
			{
				if (region.adfh > firstColumn || region.adfi < lastColumn)
				{
					return result;
				}
				changed = true;
				result.adff = region.adfg + 1;
				result.adfg = lastRow;
				result.adfh = firstColumn;
				result.adfi = lastColumn;
				return result;
			}
			// The region spans all the rows and ends left of firstColumn, so both column edges
			// move left by count.
			if (region.adfi < firstColumn)
			{
				changed = true;
				result.adff = firstRow;
				result.adfg = lastRow;
				result.adfh = firstColumn - count;
				result.adfi = lastColumn - count;
				return result;
			}
			if (region.adfi >= lastColumn)
			{
				if (region.adfh <= firstColumn)
				{
					removed = true;
					return result;
				}
				if (region.adfh > lastColumn)
				{
					return result;
				}
				changed = true;
				result.adff = firstRow;
				result.adfg = lastRow;
				result.adfh = firstColumn;
				result.adfi = region.adfh - 1;
				return result;
			}
			changed = true;
			result.adff = firstRow;
			result.adfg = lastRow;
			if (region.adfh > firstColumn)
			{
				result.adfh = firstColumn;
			}
			else
			{
				result.adfh = region.adfh;
			}
			result.adfi = lastColumn - count;
			return result;
		}
		// The region starts inside the rows, so it must reach lastRow and span all columns; the
		// rectangle then ends one row before region.adff.
		if (region.adfg < lastRow || region.adfh > firstColumn || region.adfi < lastColumn)
		{
			return result;
		}
		changed = true;
		result.adff = firstRow;
		result.adfg = region.adff - 1;
		result.adfh = firstColumn;
		result.adfi = lastColumn;
		return result;
	}
}
