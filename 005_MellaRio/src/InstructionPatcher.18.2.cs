/*
 * Walks a byte-coded token stream in place, advancing by each token's size and rewriting row and
 * column references for a column shift inside `range`. When `pos` is -1, the stream starts after a
 * 16-bit length prefix. References right of the range move left by `shift`, and references inside
 * it get a different token code. Areas go through `ExpandRegion`, which reports whether they
 * changed or were removed. Sheet-qualified tokens are checked against this sheet instead of
 * `updateLocal`.
 */
using System;

internal partial class InstructionPatcher
{
	internal static void RewriteRecord(CellRange4 range, int shift, WorksheetRecord sheet, bool updateLocal, byte[] data, int pos, int end)
	{
		if (pos == -1)
		{
			pos = 2;
			// The prefix counts bytes after itself, so a prefix of 10 gives `end` 12 and covers
			// bytes 2 to 11.
			end = BitConverter.ToUInt16(data, 0) + pos;
		}
		while (pos < end)
		{
			byte token = data[pos];
			// Each case must step by the exact token size, or every later token is read from a
			// wrong offset.
			switch (token)
			{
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
			case 34:
			case 66:
			case 98:
				pos += 4;
				break;
			case 1:
			case 35:
			case 42:
			case 44:
			case 67:
			case 74:
			case 76:
			case 99:
			case 106:
			case 108:
				pos += 5;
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
				pos += 7;
				break;
			case 32:
			case 64:
			case 96:
				pos += 8;
				break;
			case 31:
			case 45:
			case 77:
			case 109:
				pos += 9;
				break;
			case 61:
			case 93:
			case 125:
				pos += 11;
				break;
			case 23:
			{
				// Three header bytes are followed by `length` characters, two bytes each when the
				// flag byte is nonzero; length 4 with the flag set steps 11 bytes.
				byte length = data[pos + 1];
				if (data[pos + 2] != 0)
				{
					pos += (ushort)(length * 2 + 3);
				}
				else
				{
					pos += (ushort)(length + 3);
				}
				break;
			}
			case 25:
			{
				byte attribute = data[pos + 1];
				if (attribute == 4)
				{
					// Attribute 4 carries a jump table of count + 1 16-bit entries, which is
					// skipped as a whole.
					ushort count = BitConverter.ToUInt16(data, pos + 2);
					// For example, count 3 steps 2 + 2 + 4 × 2 = 12 bytes.
					pos += count * 2 + 6;
				}
				else
				{
					pos += 4;
				}
				break;
			}
			case 36:
			case 68:
			case 100:
				if (updateLocal)
				{
					// The row is 16-bit at offset 1 and the column 8-bit at offset 3; columns left
					// of `FirstColumn` are never touched.
					int row = BitConverter.ToUInt16(data, pos + 1);
					int column = data[pos + 3];
					if (row >= range.FirstRow && row <= range.LastRow)
					{
						if (column > range.LastColumn)
						{
							// With `LastColumn` 5 and `shift` 2, column 8 becomes 6.
							column -= shift;
							data[pos + 3] = (byte)column;
						}
						else if (column >= range.FirstColumn)
						{
							// A reference inside the range keeps its column; its code is raised by
							// 6 and the step stays 5 bytes.
							data[pos] = (byte)(data[pos] + 6);
						}
					}
				}
				pos += 5;
				break;
			case 37:
			case 43:
			case 69:
			case 75:
			case 101:
			case 107:
				if (updateLocal)
				{
					int firstRow = BitConverter.ToUInt16(data, pos + 1);
					int firstColumn = data[pos + 5];
					int lastRow = BitConverter.ToUInt16(data, pos + 3);
					int lastColumn = data[pos + 7];
					bool changed;
					bool removed;
					// Rows are written back only when they differ, but both columns are rewritten
					// whenever the area changed.
					CellRange4 result = ExpandRegion(range, shift, firstRow, firstColumn, lastRow, lastColumn, out changed, out removed);
					if (removed)
					{
						// Adding 6 turns the area token into its error form of the same size; the
						// 9-byte step stays valid. An area already in error form keeps its code.
						if ((token & 0x1F) == 5)
						{
							data[pos] = (byte)(data[pos] + 6);
						}
					}
					else if (changed)
					{
						if (firstRow != result.FirstRow)
						{
							Array.Copy(BitConverter.GetBytes((ushort)result.FirstRow), 0, data, pos + 1, 2);
						}
						if (lastRow != result.LastRow)
						{
							Array.Copy(BitConverter.GetBytes((ushort)result.LastRow), 0, data, pos + 3, 2);
						}
						data[pos + 5] = (byte)result.FirstColumn;
						data[pos + 7] = (byte)result.LastColumn;
					}
				}
				pos += 9;
				break;
			case 58:
			case 90:
			case 122:
			{
				int sheetRef = BitConverter.ToUInt16(data, pos + 1);
				// This only applies when the sheet index is equal to this sheet's item count
				// value; `updateLocal` plays no part.
				if (sheet.GetRows().GetReferenceTable().GetSheetIndex(sheetRef) == sheet.GetItemCountValue())
				{
					int row = BitConverter.ToUInt16(data, pos + 3);
					int column = data[pos + 5];
					if (row >= range.FirstRow && row <= range.LastRow && column >= range.FirstColumn)
					{
						if (column > range.LastColumn)
						{
							column -= shift;
							data[pos + 5] = (byte)column;
						}
						else
						{
							// Unlike the local case, the code is raised by 2 here.
							data[pos] = (byte)(data[pos] + 2);
						}
					}
				}
				pos += 7;
				break;
			}
			case 59:
			case 91:
			case 123:
			{
				int sheetRef = BitConverter.ToUInt16(data, pos + 1);
				if (sheet.GetRows().GetReferenceTable().GetSheetIndex(sheetRef) == sheet.GetItemCountValue())
				{
					int firstRow = BitConverter.ToUInt16(data, pos + 3);
					int firstColumn = data[pos + 7];
					int lastRow = BitConverter.ToUInt16(data, pos + 5);
					int lastColumn = data[pos + 9];
					bool changed;
					bool removed;
					CellRange4 result = ExpandRegion(range, shift, firstRow, firstColumn, lastRow, lastColumn, out changed, out removed);
					if (removed)
					{
						// The code is raised by 2 with no check of its current form, unlike the
						// local area case.
						data[pos] = (byte)(data[pos] + 2);
					}
					else if (changed)
					{
						if (firstRow != result.FirstRow)
						{
							Array.Copy(BitConverter.GetBytes((ushort)result.FirstRow), 0, data, pos + 3, 2);
						}
						if (lastRow != result.LastRow)
						{
							Array.Copy(BitConverter.GetBytes((ushort)result.LastRow), 0, data, pos + 5, 2);
						}
						data[pos + 7] = (byte)result.FirstColumn;
						data[pos + 9] = (byte)result.LastColumn;
					}
				}
				pos += 11;
				break;
			}
			default:
				// Any unlisted token code ends the walk and leaves the rest of the stream
				// unchanged.
				return;
			}
		}
	}
}
