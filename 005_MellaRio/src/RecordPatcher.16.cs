/*
 * Rewrites cell references inside a byte token stream, and works out how a rectangular range
 * changes when the block of columns or rows covered by bounds is taken out. RunStateMachine edits
 * data in place. It steps over each token by a size fixed for its code, or read from the token,
 * and moves the row numbers of references that fall in bounds by shift. ClipBounds handles column
 * removal: ranges to the right of bounds slide left by count. TrimBounds is the same logic with
 * rows and columns swapped. Every method is static and shares no state, so calls may come in any
 * order.
 */
using System;

internal partial class RecordPatcher {
	/// <summary>
	/// An offset of -1 means data starts with a 4-byte length and the tokens begin at byte 4;
	/// otherwise the caller supplies offset and end. The first token code that matches no case
	/// returns at once, leaving the rest of the stream unchanged.
	/// </summary>
	internal static void RunStateMachine(CellBounds bounds, int shift, Worksheet2 sheet, bool adjustReferences, byte[] data, int offset, int end, int reserved1, int reserved2, int reserved3, int reserved4) {
		int column;
		int lastColumn;
		int row;
		int sheetIndex;
		if (offset == -1) {
			offset = 4;
			// For example, a prefix of 20 gives end = 24, so bytes 4 through 23 are scanned.
			end = BitConverter.ToInt32(data, 0) + offset;
		}
		while (offset < end) {
			byte token = data[offset];
			switch (token) {
			case 1:
			case 36:
			case 68:
			case 100:
				// A single-cell reference has a 4-byte column at +1 and a row at +5, 7 bytes in
				// all. Its row moves only when the column lies in Left..Right and the row is at or
				// below Top.
				if (adjustReferences) {
					column = BitConverter.ToInt32(data, offset + 1);
					row = ValueCodec.ReadShortRef(data, offset + 5);
					if (column >= bounds.Left && column <= bounds.Right && row >= bounds.Top) {
						row += shift;
						ValueCodec.WriteShortOffset(data, offset + 5, row, 0, false, false);
					}
				}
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
				int length = BitConverter.ToUInt16(data, offset + 1);
				// A 16-bit character count is followed by two bytes per character: a count of 5
				// skips 1 + 2 + 10 = 13 bytes.
				offset += length * 2 + 3;
				break;
			case 25:
				byte attrFlags = data[offset + 1];
				// Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
				// + 6 bytes in all; every other attribute is a fixed 4 bytes.
				if (attrFlags == 4) {
					ushort skip = BitConverter.ToUInt16(data, offset + 2);
					offset += skip * 2 + 6;
				}
				else {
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
			case 72:
			case 104:
			case 42:
			case 44:
			case 74:
			case 76:
			case 106:
			case 108:
			case 57:
			case 89:
			case 121:
				offset += 7;
				break;
			case 31:
			case 60:
			case 92:
			case 124:
				offset += 9;
				break;
			case 37:
			case 69:
			case 101:
				// An area has its first and last column at +1 and +5 and two rows at +9 and +11.
				// Both columns must lie inside bounds, and then each row is tested on its own, so
				// an area that starts above Top has only its end row moved.
				if (adjustReferences) {
					column = BitConverter.ToInt32(data, offset + 1);
					lastColumn = BitConverter.ToInt32(data, offset + 5);
					if (column >= bounds.Left && lastColumn <= bounds.Right) {
						row = ValueCodec.ReadShortRef(data, offset + 9);
						if (row >= bounds.Top) {
							row += shift;
							// Moved rows are capped at 16383, so 16380 plus a shift of 10 gives
							// 16390, which becomes 16383.
							if (row > 16383) {
								row = 16383;
							}
							ValueCodec.WriteShortOffset(data, offset + 9, row, 0, false, false);
						}
						row = ValueCodec.ReadShortRef(data, offset + 11);
						if (row >= bounds.Top) {
							row += shift;
							if (row > 16383) {
								row = 16383;
							}
							ValueCodec.WriteShortOffset(data, offset + 11, row, 0, false, false);
						}
					}
				}
				offset += 13;
				break;
			case 43:
			case 75:
			case 107:
			case 45:
			case 77:
			case 109:
				offset += 13;
				break;
			case 32:
			case 64:
			case 96:
			case 61:
			case 93:
			case 125:
				offset += 15;
				break;
			case 58:
			case 90:
			case 122:
				// A form with a 16-bit sheet index at +1 is changed only when that index resolves
				// to the same object as sheet.lqs(). This check runs whether or not
				// adjustReferences is set.
				sheetIndex = BitConverter.ToUInt16(data, offset + 1);
				if (sheet.loe().tds().mfc(sheetIndex) == sheet.lqs()) {
					column = BitConverter.ToInt32(data, offset + 3);
					row = ValueCodec.ReadShortRef(data, offset + 7);
					if (column >= bounds.Left && column <= bounds.Right && row >= bounds.Top) {
						row += shift;
						ValueCodec.WriteShortOffset(data, offset + 7, row, 0, false, false);
					}
				}
				offset += 9;
				break;
			case 59:
			case 91:
			case 123:
				// This is the area layout shifted by the sheet index: rows at +11 and +13, 15
				// bytes in all.
				sheetIndex = BitConverter.ToUInt16(data, offset + 1);
				if (sheet.loe().tds().mfc(sheetIndex) == sheet.lqs()) {
					column = BitConverter.ToInt32(data, offset + 3);
					lastColumn = BitConverter.ToUInt16(data, offset + 7);
					if (column >= bounds.Left && lastColumn <= bounds.Right) {
						row = ValueCodec.ReadShortRef(data, offset + 11);
						if (row >= bounds.Top) {
							row += shift;
							if (row > 16383) {
								row = 16383;
							}
							ValueCodec.WriteShortOffset(data, offset + 11, row, 0, false, false);
						}
						row = ValueCodec.ReadShortRef(data, offset + 13);
						if (row >= bounds.Top) {
							row += shift;
							if (row > 16383) {
								row = 16383;
							}
							ValueCodec.WriteShortOffset(data, offset + 13, row, 0, false, false);
						}
					}
				}
				offset += 15;
				break;
			default:
				return;
			}
		}
	}
	/// <summary>
	/// Returns the new range and sets changed, or sets removed when the range lies wholly inside
	/// the columns of bounds. In every other path the result is default with both flags false, so
	/// callers must test the flags before using the result.
	/// </summary>
	internal static CellBounds ClipBounds(CellBounds bounds, int count, int firstColumn, int firstRow, int lastColumn, int lastRow, out bool changed, out bool removed) {
		CellBounds result = default(CellBounds);
		changed = false;
		removed = false;
		if (bounds.Top > lastRow) {
			return result;
		}
		// The range crosses the top edge of bounds. Only when bounds spans all of its columns does
		// the part above survive, as rows firstRow..Top-1.
		if (bounds.Top > firstRow) {
			if (bounds.Left > firstColumn || bounds.Right < lastColumn) {
				return result;
			}
			result.Left = firstColumn;
			result.Right = lastColumn;
			result.Top = firstRow;
			result.Bottom = bounds.Top - 1;
			changed = true;
			return result;
		}
		if (bounds.Bottom < firstRow) {
			return result;
		}
		if (bounds.Bottom < lastRow) {
			if (bounds.Left > firstColumn || bounds.Right < lastColumn) {
				return result;
			}
			result.Left = firstColumn;
			result.Right = lastColumn;
			result.Top = bounds.Bottom + 1;
			result.Bottom = lastRow;
			changed = true;
			return result;
		}
		// The range lies to the right of the cut: columns 7..9 with count 3 become 4..6.
		if (bounds.Right < firstColumn) {
			result.Left = firstColumn - count;
			result.Right = lastColumn - count;
			result.Top = firstRow;
			result.Bottom = lastRow;
			changed = true;
			return result;
		}
		if (bounds.Right >= lastColumn) {
			if (bounds.Left <= firstColumn) {
				removed = true;
				return result;
			}
			if (bounds.Left > lastColumn) {
				return result;
			}
			// The cut covers the right end of the range, so only the columns left of bounds.Left
			// remain.
			result.Left = firstColumn;
			result.Right = bounds.Left - 1;
			result.Top = firstRow;
			result.Bottom = lastRow;
			changed = true;
			return result;
		}
		// The cut ends inside the range. With bounds 3..5 and count 3, range 2..8 becomes 2..5 and
		// range 4..8 becomes 6 - 3 = 3 through 5.
		changed = true;
		if (bounds.Left > firstColumn) {
			result.Left = firstColumn;
		}
		else {
			result.Left = bounds.Right + 1 - count;
		}
		result.Right = lastColumn - count;
		result.Top = firstRow;
		result.Bottom = lastRow;
		return result;
	}
	/// <summary>
	/// This mirrors ClipBounds: column edges decide what survives, and rows below bounds slide up
	/// by count.
	/// </summary>
	internal static CellBounds TrimBounds(CellBounds bounds, int count, int firstColumn, int firstRow, int lastColumn, int lastRow, out bool changed, out bool removed) {
		CellBounds result = default(CellBounds);
		changed = false;
		removed = false;
		if (bounds.Left > lastColumn) {
			return result;
		}
		if (bounds.Left > firstColumn) {
			if (bounds.Right < lastColumn || bounds.Top > firstRow || bounds.Bottom < lastRow) {
				return result;
			}
			result.Left = firstColumn;
			result.Right = bounds.Left - 1;
			result.Top = firstRow;
			result.Bottom = lastRow;
			changed = true;
			return result;
		}
		if (bounds.Right < firstColumn) {
			return result;
		}
		if (bounds.Right < lastColumn) {
			if (bounds.Top > firstRow || bounds.Bottom < lastRow) {
				return result;
			}
			result.Left = bounds.Right + 1;
			result.Right = lastColumn;
			result.Top = firstRow;
			result.Bottom = lastRow;
			changed = true;
			return result;
		}
		// The range lies below the cut, so rows 10..12 with count 4 become 6..8.
		if (bounds.Bottom < firstRow) {
			result.Left = firstColumn;
			result.Right = lastColumn;
			result.Top = firstRow - count;
			result.Bottom = lastRow - count;
			changed = true;
			return result;
		}
		if (bounds.Bottom >= lastRow) {
			if (bounds.Top <= firstRow) {
				removed = true;
				return result;
			}
			if (bounds.Top > lastRow) {
				return result;
			}
			result.Left = firstColumn;
			result.Right = lastColumn;
			result.Top = firstRow;
			result.Bottom = bounds.Top - 1;
			changed = true;
			return result;
		}
		changed = true;
		result.Left = firstColumn;
		result.Right = lastColumn;
		if (bounds.Top > firstRow) {
			result.Top = firstRow;
		}
		else {
			// With bounds rows 3..5 and count 3, range rows 4..8 start at 6 - 3 = 3 and end at 8 -
			// 3 = 5.
			result.Top = bounds.Bottom + 1 - count;
		}
		result.Bottom = lastRow - count;
		return result;
	}
}
