/*
 * Adjusts encoded cell references and rectangular regions when a block of cells is moved or
 * removed. DecodeRecords walks a byte stream of variable-length tokens in place, skipping each by
 * its fixed or encoded size, and shifts column bytes of reference tokens that fall inside the
 * range. ClipBounds and ClipRegion set the changed and removed flags to report whether a range
 * leaves a region (top, left, bottom, right) shifted, trimmed, removed or untouched. The two are
 * mirror images: one tests columns first and moves rows, the other tests rows first and moves
 * columns.
 */
using System;

internal partial class RecordPatcher
{
	/// <summary>
	/// Rewrites data in place. The walk stops at end or at the first token byte it does not
	/// recognise, so any bytes after an unknown token are left as they were.
	/// </summary>
	internal static void DecodeRecords(CellRange4 range, int shift, WorkbookContext context, bool relocateLocal, byte[] data, int offset, int end, int reserved1, int reserved2, int reserved3, int reserved4)
	{
		// An offset of -1 selects the length-prefixed form and ignores the incoming end: for a
		// prefix of 20, tokens are read from offset 2 up to 22.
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
			case 36:
			case 68:
			case 100:
				// These tokens are five bytes: the token, a two-byte row, a one-byte column and
				// one more byte. They are changed only when relocateLocal is set.
				if (relocateLocal)
				{
					int row = BitConverter.ToUInt16(data, offset + 1);
					int column = data[offset + 3];
					if (row >= range.aedv && row <= range.aedw && column >= range.aedx)
					{
						// This single-cell path caps column + shift at 255, like the area paths.
						data[offset + 3] = (byte)Math.Min(column + shift, 255);
					}
				}
				offset += 5;
				break;
			case 37:
			case 43:
			case 69:
			case 75:
			case 101:
			case 107:
				// Area tokens have their column bytes at offsets 5 and 7. They move only when the
				// whole row span lies inside the range, and each column end is tested on its own.
				// With aedx 4 and shift 3, columns 2 and 6 become 2 and 9, so the area widens.
				if (relocateLocal)
				{
					int firstRow = BitConverter.ToUInt16(data, offset + 1);
					int lastRow = BitConverter.ToUInt16(data, offset + 3);
					if (firstRow >= range.aedv && lastRow <= range.aedw)
					{
						int column = data[offset + 5];
						if (column >= range.aedx)
						{
							column += shift;
							if (column > 255)
							{
								column = 255;
							}
							data[offset + 5] = (byte)column;
						}
						column = data[offset + 7];
						if (column >= range.aedx)
						{
							column += shift;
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
				int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
				// Tokens carrying a sheet index are relocated whatever relocateLocal says. This
				// happens only when the lookup through context maps the index to the same value as
				// context.lpx().
				if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
				{
					int row = BitConverter.ToUInt16(data, offset + 3);
					int column = data[offset + 5];
					if (row >= range.aedv && row <= range.aedw && column >= range.aedx)
					{
						data[offset + 5] = (byte)Math.Min(column + shift, 255);
					}
				}
				offset += 7;
				break;
			}
			case 59:
			case 91:
			case 123:
			{
				int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
				if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
				{
					int firstRow = BitConverter.ToUInt16(data, offset + 3);
					int lastRow = BitConverter.ToUInt16(data, offset + 5);
					if (firstRow >= range.aedv && lastRow <= range.aedw)
					{
						int column = data[offset + 7];
						if (column >= range.aedx)
						{
							column += shift;
							if (column > 255)
							{
								column = 255;
							}
							data[offset + 7] = (byte)column;
						}
						column = data[offset + 9];
						if (column >= range.aedx)
						{
							column += shift;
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
			// Each token in this list is a single byte with no operand.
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
				offset += 1;
				break;
			case 23:
			{
				// A length byte and a flag byte follow. A nonzero flag means two bytes per
				// character, so length 5 advances 13 bytes instead of 8.
				byte length = data[offset + 1];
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
			{
				byte attribute = data[offset + 1];
				// Attribute 4 has a two-byte count followed by that many two-byte entries, so a
				// count of 3 advances 12 bytes. Other attributes are four bytes.
				if (attribute == 4)
				{
					ushort count = BitConverter.ToUInt16(data, offset + 2);
					offset += count * 2 + 6;
				}
				else
				{
					offset += 4;
				}
				break;
			}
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
			// The size of an unknown token cannot be known, so continuing would misread every
			// later offset.
			default:
				return;
			}
		}
	}

	/// <summary>
	/// Returns a default CellRange4 with both flags false when the region is unaffected. When
	/// removed is set, the result is also default and carries no bounds.
	/// </summary>
	internal static CellRange4 ClipBounds(CellRange4 range, int count, int top, int left, int bottom, int right, out bool changed, out bool removed)
	{
		CellRange4 result = default(CellRange4);
		changed = false;
		removed = false;
		if (range.aedx > right)
		{
			return result;
		}
		if (range.aedx <= left)
		{
			if (range.aedy < left)
			{
				return result;
			}
			if (range.aedy >= right)
			{
				// The range spans every column of the region and ends above it, so the region
				// moves up by count: rows 10..20 with count 4 become 6..16.
				if (range.aedw < top)
				{
					changed = true;
					result.aedv = top - count;
					result.aedw = bottom - count;
					result.aedx = left;
					result.aedy = right;
					return result;
				}
				// The range reaches the region's bottom. If it also starts at or above top, it
				// swallows the region; otherwise the region keeps rows top..range.aedv-1.
				if (range.aedw >= bottom)
				{
					if (range.aedv <= top)
					{
						removed = true;
						return result;
					}
					if (range.aedv > bottom)
					{
						return result;
					}
					changed = true;
					result.aedv = top;
					result.aedw = range.aedv - 1;
					result.aedx = left;
					result.aedy = right;
					return result;
				}
				// The range ends inside the region, so the bottom moves up by count and the top
				// becomes the smaller of top and range.aedv.
				changed = true;
				result.aedv = (range.aedv > top) ? top : range.aedv;
				result.aedw = bottom - count;
				result.aedx = left;
				result.aedy = right;
				return result;
			}
			// The range covers only the left part of the region's columns. The region is trimmed
			// to columns range.aedy+1..right, but only if the range spans all of its rows.
			if (range.aedv > top || range.aedw < bottom)
			{
				return result;
			}
			changed = true;
			result.aedv = top;
			result.aedw = bottom;
			result.aedx = range.aedy + 1;
			result.aedy = right;
			return result;
		}
		// The range starts inside the region's columns. It must reach right and span every row,
		// and it leaves columns left..range.aedx-1.
		if (range.aedy < right || range.aedv > top || range.aedw < bottom)
		{
			return result;
		}
		changed = true;
		result.aedv = top;
		result.aedw = bottom;
		result.aedx = left;
		result.aedy = range.aedx - 1;
		return result;
	}

	/// <summary>
	/// Follows the same cases as ClipBounds with rows and columns exchanged. A range wholly left of
	/// the region that covers all its rows shifts it left by count, so columns 5..8 with count 3
	/// become 2..5; the other cases trim rows.
	/// </summary>
	internal static CellRange4 ClipRegion(CellRange4 range, int count, int top, int left, int bottom, int right, out bool changed, out bool removed)
	{
		CellRange4 result = default(CellRange4);
		changed = false;
		removed = false;
		if (range.aedv > bottom)
		{
			return result;
		}
		if (range.aedv <= top)
		{
			if (range.aedw < top)
			{
				return result;
			}
			if (range.aedw >= bottom)
			{
				if (range.aedy < left)
				{
					changed = true;
					result.aedv = top;
					result.aedw = bottom;
					result.aedx = left - count;
					result.aedy = right - count;
					return result;
				}
				if (range.aedy >= right)
				{
					if (range.aedx <= left)
					{
						removed = true;
						return result;
					}
					if (range.aedx > right)
					{
						return result;
					}
					changed = true;
					result.aedv = top;
					result.aedw = bottom;
					result.aedx = left;
					result.aedy = range.aedx - 1;
					return result;
				}
				changed = true;
				result.aedv = top;
				result.aedw = bottom;
				result.aedx = (range.aedx > left) ? left : range.aedx;
				result.aedy = right - count;
				return result;
			}
			if (range.aedx > left || range.aedy < right)
			{
				return result;
			}
			changed = true;
			result.aedv = range.aedw + 1;
			result.aedw = bottom;
			result.aedx = left;
			result.aedy = right;
			return result;
		}
		if (range.aedw < bottom || range.aedx > left || range.aedy < right)
		{
			return result;
		}
		changed = true;
		result.aedv = top;
		result.aedw = range.aedv - 1;
		result.aedx = left;
		result.aedy = right;
		return result;
	}
}
