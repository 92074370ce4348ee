/*
 * Rewrites row or column numbers inside encoded token streams and shifts index ranges by a signed
 * step. DecodeBlock walks the tokens one by one, advancing by each token's fixed or self-described
 * size, and patches area tokens in place when their row or column equals the given index. The
 * three range helpers add a step to bounds, clamp them to min and max, and report whether the
 * range went empty or fell below min.
 */
using System;

internal partial class BinaryRecordScanner
{
	internal static void DecodeBlock(SheetModel sheet, bool adjustAreas, int rowIndex, int columnIndex, bool byRow, int delta, int position, int end, byte[] data)
	{
		// A position of -1 means the buffer opens with a 16-bit token length, so tokens start at
		// offset 2 and end that many bytes later.
		if (position == -1)
		{
			if (data.Length < 2)
			{
				return;
			}
			position = 2;
			end = position + BitConverter.ToUInt16(data, 0);
		}
		// Clamping end stops an overstated length from reading past the buffer.
		if (end > data.Length)
		{
			end = data.Length;
		}
		while (position >= 0 && position < end)
		{
			byte token = data[position];
			switch (token)
			{
			case 1:
				position += 5;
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
				// A truncated token ends the walk before any of its fields are read.
				if (position + 3 > end)
				{
					return;
				}
				byte length = data[position + 1];
				// A nonzero flag byte means two bytes per character, so length 5 with flag 1 skips
				// 5 * 2 + 3 = 13 bytes.
				if (data[position + 2] != 0)
				{
					position += (ushort)(length * 2 + 3);
				}
				else
				{
					position += (ushort)(length + 3);
				}
				break;
			}
			case 25:
			{
				if (position + 4 > end)
				{
					return;
				}
				byte option = data[position + 1];
				// Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
				// + 6 bytes in all; every other attribute is a fixed 4 bytes.
				if (option == 4)
				{
					ushort skip = BitConverter.ToUInt16(data, position + 2);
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
			case 41:
			case 65:
			case 73:
			case 97:
			case 105:
				position += 3;
				break;
			case 31:
			case 43:
			case 45:
			case 75:
			case 77:
			case 107:
			case 109:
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
			case 36:
			case 42:
			case 44:
			case 67:
			case 68:
			case 74:
			case 76:
			case 99:
			case 100:
			case 106:
			case 108:
				position += 5;
				break;
			case 37:
			case 69:
			case 101:
				if (position + 9 > end)
				{
					return;
				}
				// The row is 16 bits at offset 3 and the column one byte at offset 7; only an
				// exact match moves by delta, and the column is cast back to a byte.
				if (adjustAreas)
				{
					if (byRow)
					{
						int row = BitConverter.ToUInt16(data, position + 3);
						if (row == rowIndex)
						{
							row += delta;
							Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 3, 2);
						}
					}
					else
					{
						int column = data[position + 7];
						if (column == columnIndex)
						{
							column += delta;
							data[position + 7] = (byte)column;
						}
					}
				}
				position += 9;
				break;
			case 38:
			case 39:
			case 70:
			case 71:
			case 102:
			case 103:
			case 40:
			case 57:
			case 58:
			case 60:
			case 72:
			case 89:
			case 90:
			case 92:
			case 104:
			case 121:
			case 122:
			case 124:
				position += 7;
				break;
			case 59:
			case 91:
			case 123:
			{
				if (position + 11 > end)
				{
					return;
				}
				// This form puts a 16-bit sheet index at offset 1, moving row to offset 5 and
				// column to 9, and patches only when that index resolves to this sheet.
				int sheetIndex = BitConverter.ToUInt16(data, position + 1);
				if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz())
				{
					if (byRow)
					{
						int row = BitConverter.ToUInt16(data, position + 5);
						if (row == rowIndex)
						{
							row += delta;
							Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 5, 2);
						}
					}
					else
					{
						int column = data[position + 9];
						if (column == columnIndex)
						{
							column += delta;
							data[position + 9] = (byte)column;
						}
					}
				}
				position += 11;
				break;
			}
			case 61:
			case 93:
			case 125:
				position += 11;
				break;
			// An unknown token has no known size, so later tokens cannot be found and the walk
			// stops.
			default:
				return;
			}
		}
	}

	internal static bool StepInRange(int min, int step, ref int value, int max)
	{
		// A value already below min is left as is; with min 0, step -3 and value 2 the result is
		// -1 and true.
		if (value < min)
		{
			return false;
		}
		value += step;
		if (value < min)
		{
			return true;
		}
		if (value > max)
		{
			value = max;
		}
		return false;
	}

	internal static bool AdvanceBounds(int min, int step, ref int first, ref int last, int max)
	{
		// Each bound moves only if it is at least min; with min 5, step -4, first 6 and last 7,
		// first clamps to 5 and last to 4, so the range is empty.
		if (first >= min)
		{
			first += step;
			if (first < min)
			{
				first = min;
			}
			else if (first > max)
			{
				first = max;
			}
		}
		if (last >= min)
		{
			last += step;
			if (last < min)
			{
				last = min - 1;
			}
			else if (last > max)
			{
				last = max;
			}
		}
		return last < first;
	}

	internal static bool ClipRangeWithStep(int min, int step, ref int first, byte firstFlags, ref int last, byte lastFlags, int max)
	{
		// Same as AdvanceBounds, but an endpoint moves only when its flags pass TestBit7.
		if (TestBit7(firstFlags) && first >= min)
		{
			first += step;
			if (first < min)
			{
				first = min;
			}
			else if (first > max)
			{
				first = max;
			}
		}
		if (TestBit7(lastFlags) && last >= min)
		{
			last += step;
			if (last < min)
			{
				last = min - 1;
			}
			else if (last > max)
			{
				last = max;
			}
		}
		return last < first;
	}
}
