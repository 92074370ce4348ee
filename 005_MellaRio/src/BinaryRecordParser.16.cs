/*
 * Adjusts binary formula data and rectangle bounds when cells are shifted or removed.
 * DecodeCommands walks a token buffer in place and adds columnCount to the column fields of
 * references that fall inside range, skipping every other token by its size. ClipRectangle and
 * ClipRectangleAlt compute a rectangle's new bounds once the rows or columns covered by range are
 * removed and later cells move back by shift. Both report through out flags whether the bounds
 * changed or the rectangle vanished.
 */
using System;

internal partial class BinaryRecordParser
{
	/// <summary>
	/// Rewrites column fields between offset and end in place; the reserved parameters are not
	/// read. The walk stops at end or at the first token code not listed, leaving the rest of the
	/// buffer untouched.
	/// </summary>
	internal static void DecodeCommands(CellRange4 range, int columnCount, WorkbookContext context, bool isSameSheet, byte[] data, int offset, int end, int reserved1, int reserved2, int reserved3, int reserved4)
	{
		// An offset of -1 means the buffer starts with a 4-byte length, so tokens run from byte 4
		// to 4 plus that length; a prefix of 20 gives end 24.
		if (offset == -1)
		{
			offset = 4;
			end = BitConverter.ToInt32(data, 0) + offset;
		}
		while (offset < end)
		{
			byte token = data[offset];
			switch (token)
			{
				case 1:
				case 36:
				case 68:
				case 100:
					// A single cell moves only when isSameSheet holds, its row lies within
					// range.aedv..aedw and its column is at or past range.aedx; column 5 with aedx
					// 3 and columnCount 2 becomes 7.
					if (isSameSheet)
					{
						int row = BitConverter.ToInt32(data, offset + 1);
						int column = ExternalReferenceFormatter.ReadUInt14(data, offset + 5);
						if (row >= range.aedv && row <= range.aedw && column >= range.aedx)
						{
							ExternalReferenceFormatter.WriteInt16(data, offset + 5, column + columnCount, 0, false, false);
						}
					}
					offset += 7;
					break;
				case 37:
				case 69:
				case 101:
					// An area moves only when both of its rows lie inside range. Each column end
					// is then tested on its own and capped at 16383, so an area starting left of
					// aedx keeps its first column and only widens; 16382 plus 4 stays 16383.
					if (isSameSheet)
					{
						int firstRow = BitConverter.ToInt32(data, offset + 1);
						int lastRow = BitConverter.ToInt32(data, offset + 5);
						if (firstRow >= range.aedv && lastRow <= range.aedw)
						{
							int firstColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 9);
							if (firstColumn >= range.aedx)
							{
								ExternalReferenceFormatter.WriteInt16(data, offset + 9, Math.Min(firstColumn + columnCount, 16383), 0, false, false);
							}
							int lastColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 11);
							if (lastColumn >= range.aedx)
							{
								ExternalReferenceFormatter.WriteInt16(data, offset + 11, Math.Min(lastColumn + columnCount, 16383), 0, false, false);
							}
						}
					}
					offset += 13;
					break;
				case 58:
				case 90:
				case 122:
				{
					// These forms carry a 2-byte sheet index before the row, so every field sits
					// two bytes later. The index is resolved through the context and compared with
					// context.lpx() in place of isSameSheet.
					int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
					if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
					{
						int row = BitConverter.ToInt32(data, offset + 3);
						int column = ExternalReferenceFormatter.ReadUInt14(data, offset + 7);
						if (row >= range.aedv && row <= range.aedw && column >= range.aedx)
						{
							ExternalReferenceFormatter.WriteInt16(data, offset + 7, column + columnCount, 0, false, false);
						}
					}
					offset += 9;
					break;
				}
				case 59:
				case 91:
				case 123:
				{
					int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
					if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
					{
						int firstRow = BitConverter.ToInt32(data, offset + 3);
						int lastRow = BitConverter.ToInt32(data, offset + 7);
						if (firstRow >= range.aedv && lastRow <= range.aedw)
						{
							int firstColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 11);
							if (firstColumn >= range.aedx)
							{
								ExternalReferenceFormatter.WriteInt16(data, offset + 11, Math.Min(firstColumn + columnCount, 16383), 0, false, false);
							}
							int lastColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 13);
							if (lastColumn >= range.aedx)
							{
								ExternalReferenceFormatter.WriteInt16(data, offset + 13, Math.Min(lastColumn + columnCount, 16383), 0, false, false);
							}
						}
					}
					offset += 15;
					break;
				}
				case 25:
				{
					byte attribute = data[offset + 1];
					// Attribute 4 is followed by a 2-byte count; the step is 2 * count + 6
					// bytes, and other attributes take a fixed 4.
					if (attribute == 4)
					{
						offset += BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
					}
					else
					{
						offset += 4;
					}
					break;
				}
				case 23:
				{
					// A 2-byte character count follows the token and each character takes two
					// bytes, so a count of 5 skips 13 bytes.
					int length = BitConverter.ToUInt16(data, offset + 1);
					offset += length * 2 + 3;
					break;
				}
				// All remaining listed tokens are stepped over by fixed sizes without change.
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
					offset += 5;
					break;
				case 2:
				case 38:
				case 39:
				case 70:
				case 71:
				case 102:
				case 103:
				case 40:
				case 42:
				case 44:
				case 57:
				case 72:
				case 74:
				case 76:
				case 89:
				case 104:
				case 106:
				case 108:
				case 121:
					offset += 7;
					break;
				case 31:
				case 60:
				case 92:
				case 124:
					offset += 9;
					break;
				case 43:
				case 45:
				case 75:
				case 77:
				case 107:
				case 109:
					offset += 13;
					break;
				case 32:
				case 61:
				case 64:
				case 93:
				case 96:
				case 125:
					offset += 15;
					break;
				default:
					return;
			}
		}
	}

	/// <summary>
	/// Clips a rectangle (firstRow..lastRow, firstColumn..lastColumn) after the rows covered by
	/// range are removed and lower rows move up by shift. The result is meaningful only when
	/// changed is true. removed means the rectangle is gone, and with both flags false the
	/// rectangle stays as it was.
	/// </summary>
	internal static CellRange4 ClipRectangle(CellRange4 range, int shift, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool changed, out bool removed)
	{
		CellRange4 result = default(CellRange4);
		changed = false;
		removed = false;
		if (range.aedx > lastColumn)
		{
			return result;
		}
		// When range starts inside the rectangle's columns, the rectangle is cut back to the
		// columns left of range.aedx, but only if range runs past its right edge and spans all its
		// rows.
		if (range.aedx > firstColumn)
		{
			if (range.aedy >= lastColumn && range.aedv <= firstRow && range.aedw >= lastRow)
			{
				changed = true;
				result.aedv = firstRow;
				result.aedw = lastRow;
				result.aedx = firstColumn;
				result.aedy = range.aedx - 1;
			}
			return result;
		}
		if (range.aedy < firstColumn)
		{
			return result;
		}
		// This mirrors the case above and keeps the columns right of range.aedy.
		if (range.aedy < lastColumn)
		{
			if (range.aedv <= firstRow && range.aedw >= lastRow)
			{
				changed = true;
				result.aedv = firstRow;
				result.aedw = lastRow;
				result.aedx = range.aedy + 1;
				result.aedy = lastColumn;
			}
			return result;
		}
		// From here range spans every column of the rectangle, so rows decide. A range wholly
		// above moves it up: rows 10..20 with range 2..4 and shift 3 become 7..17.
		if (range.aedw < firstRow)
		{
			changed = true;
			result.aedv = firstRow - shift;
			result.aedw = lastRow - shift;
			result.aedx = firstColumn;
			result.aedy = lastColumn;
			return result;
		}
		// When range starts inside the rectangle, the top stays and the bottom moves up: range
		// 12..15 with shift 4 gives 10..16. When it starts above, the rectangle's new first row is
		// range.aedw + 1 - shift: range 5..12 with shift 8 gives 5..12.
		if (range.aedw < lastRow)
		{
			changed = true;
			result.aedv = range.aedv > firstRow ? firstRow : range.aedw + 1 - shift;
			result.aedw = lastRow - shift;
			result.aedx = firstColumn;
			result.aedy = lastColumn;
			return result;
		}
		if (range.aedv <= firstRow)
		{
			removed = true;
			return result;
		}
		// A range that starts inside the rectangle and runs past its bottom keeps only the rows
		// above it, with no shift; range 15..25 gives 10..14. A range below leaves the rectangle
		// unchanged.
		if (range.aedv <= lastRow)
		{
			changed = true;
			result.aedv = firstRow;
			result.aedw = range.aedv - 1;
			result.aedx = firstColumn;
			result.aedy = lastColumn;
		}
		return result;
	}

	/// <summary>
	/// Applies the same rules with rows and columns swapped, so removed columns pull later ones
	/// left by shift; columns 10..20 with range columns 2..4 spanning its rows and shift 3 become
	/// 7..17.
	/// </summary>
	internal static CellRange4 ClipRectangleAlt(CellRange4 range, int shift, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool changed, out bool removed)
	{
		CellRange4 result = default(CellRange4);
		changed = false;
		removed = false;
		if (range.aedv > lastRow)
		{
			return result;
		}
		if (range.aedv > firstRow)
		{
			if (range.aedw >= lastRow && range.aedx <= firstColumn && range.aedy >= lastColumn)
			{
				changed = true;
				result.aedv = firstRow;
				result.aedw = range.aedv - 1;
				result.aedx = firstColumn;
				result.aedy = lastColumn;
			}
			return result;
		}
		if (range.aedw < firstRow)
		{
			return result;
		}
		if (range.aedw < lastRow)
		{
			if (range.aedx <= firstColumn && range.aedy >= lastColumn)
			{
				changed = true;
				result.aedv = range.aedw + 1;
				result.aedw = lastRow;
				result.aedx = firstColumn;
				result.aedy = lastColumn;
			}
			return result;
		}
		if (range.aedy < firstColumn)
		{
			changed = true;
			result.aedv = firstRow;
			result.aedw = lastRow;
			result.aedx = firstColumn - shift;
			result.aedy = lastColumn - shift;
			return result;
		}
		if (range.aedy < lastColumn)
		{
			changed = true;
			result.aedv = firstRow;
			result.aedw = lastRow;
			// With range columns 12..15 and shift 4, columns 10..20 become 10..16. With range
			// 5..12 and shift 8 they become 5..12.
			result.aedx = range.aedx > firstColumn ? firstColumn : range.aedy + 1 - shift;
			result.aedy = lastColumn - shift;
			return result;
		}
		if (range.aedx <= firstColumn)
		{
			removed = true;
			return result;
		}
		if (range.aedx <= lastColumn)
		{
			changed = true;
			result.aedv = firstRow;
			result.aedw = lastRow;
			result.aedx = firstColumn;
			result.aedy = range.aedx - 1;
		}
		return result;
	}
}
