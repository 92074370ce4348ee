internal partial class InstructionPatcher
{
	/// <summary>
	/// Walks a token stream in data from offset up to end, advancing by a size fixed by each opcode
	/// byte, and rewrites in place the records whose row lies in bounds.Left..bounds.Right and
	/// whose column reaches bounds.Top..bounds.Bottom or beyond.
	/// </summary>
	internal static void PatchRecords(CellBounds bounds, int shift, Worksheet2 sheet, bool patchLocal, byte[] data, int offset, int end)
	{
		int row, column, lastRow, lastColumn, sheetIndex;
		byte length, attribute;
		ushort skip;
		bool clipped, removed;
		CellBounds clip;

		// An offset of -1 means data begins with a 16-bit byte count, so a count of 10 scans bytes
		// 2 through 11.
		if (offset == -1) {
			offset = 2;
			end = System.BitConverter.ToUInt16(data, 0) + offset;
		}
		sheetIndex = 0;

		while (offset < end) {
			switch (data[offset]) {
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
					length = data[offset + 1];
					// A nonzero flag byte means two bytes per character: length 4 advances 11
					// bytes with the flag set and 7 without.
					if (data[offset + 2] != 0) {
						offset += (ushort)(length * 2 + 3);
					} else {
						offset += (ushort)(length + 3);
					}
					break;
				case 25:
					attribute = data[offset + 1];
					if (attribute == 4) {
						skip = System.BitConverter.ToUInt16(data, offset + 2);
						// Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
						// + 6 bytes in all; every other attribute is a fixed 4 bytes.
						offset += skip * 2 + 6;
					} else {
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
				case 31:
				case 45:
				case 77:
				case 109:
					offset += 9;
					break;
				case 32:
				case 64:
				case 96:
					offset += 8;
					break;
				case 34:
				case 66:
				case 98:
					offset += 4;
					break;
				case 36:
				case 68:
				case 100:
					// Unqualified cell records are changed only when patchLocal is set; the row is
					// the 16-bit value at +1 and the column is the byte at +3.
					if (patchLocal) {
						row = System.BitConverter.ToUInt16(data, offset + 1);
						column = data[offset + 3];
						if (row >= bounds.Left && row <= bounds.Right) {
							// Columns past Bottom move left by shift, so with columns 3..5 and
							// shift 3, column 8 becomes 5. Columns in Top..Bottom get opcode + 6,
							// which is still a 5-byte record, so the scan stays aligned. Columns
							// before Top are left alone.
							if (column > bounds.Bottom) {
								column -= shift;
								data[offset + 3] = (byte)column;
							} else if (column >= bounds.Top) {
								data[offset] = (byte)(data[offset] + 6);
							}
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
					if (patchLocal) {
						row = System.BitConverter.ToUInt16(data, offset + 1);
						column = data[offset + 5];
						lastRow = System.BitConverter.ToUInt16(data, offset + 3);
						lastColumn = data[offset + 7];
						// The rows are at +1 and +3 and the columns at +5 and +7; the two flags
						// from ClipVertical choose between turning the area into its 9-byte error
						// form and rewriting its bounds.
						clip = ClipVertical(bounds, shift, row, column, lastRow, lastColumn, out clipped, out removed);
						if (removed) {
							// An area already in error form (43, 75, 107) keeps its code.
							if ((data[offset] & 0x1F) == 5) {
								data[offset] = (byte)(data[offset] + 6);
							}
						} else if (clipped) {
							// Rows are written back only when they changed, while both column
							// bytes are always overwritten from clip.
							if (row != clip.Left) {
								System.Array.Copy(System.BitConverter.GetBytes((ushort)clip.Left), 0, data, offset + 1, 2);
							}
							if (lastRow != clip.Right) {
								System.Array.Copy(System.BitConverter.GetBytes((ushort)clip.Right), 0, data, offset + 3, 2);
							}
							data[offset + 5] = (byte)clip.Top;
							data[offset + 7] = (byte)clip.Bottom;
						}
					}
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
					sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);
					// Sheet-qualified records are patched only when their 16-bit sheet number
					// resolves through the workbook's extern sheet table to this sheet's index.
					if (sheet.GetWorkbook().GetExternSheets().GetSheetIndex(sheetIndex) == sheet.GetIndex()) {
						row = System.BitConverter.ToUInt16(data, offset + 3);
						column = data[offset + 5];
						if (row >= bounds.Left && row <= bounds.Right && column >= bounds.Top) {
							if (column > bounds.Bottom) {
								column -= shift;
								data[offset + 5] = (byte)column;
							} else {
								// Opcode + 2 is the error form, which keeps the 7-byte size.
								data[offset] = (byte)(data[offset] + 2);
							}
						}
					}
					offset += 7;
					break;
				case 59:
				case 91:
				case 123:
					sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);
					if (sheet.GetWorkbook().GetExternSheets().GetSheetIndex(sheetIndex) == sheet.GetIndex()) {
						row = System.BitConverter.ToUInt16(data, offset + 3);
						column = data[offset + 7];
						lastRow = System.BitConverter.ToUInt16(data, offset + 5);
						lastColumn = data[offset + 9];
						clip = ClipVertical(bounds, shift, row, column, lastRow, lastColumn, out clipped, out removed);
						if (removed) {
							// Opcode + 2 is the 11-byte error form, so the following records are
							// still found at the right offsets.
							data[offset] = (byte)(data[offset] + 2);
						} else if (clipped) {
							if (row != clip.Left) {
								System.Array.Copy(System.BitConverter.GetBytes((ushort)clip.Left), 0, data, offset + 3, 2);
							}
							if (lastRow != clip.Right) {
								System.Array.Copy(System.BitConverter.GetBytes((ushort)clip.Right), 0, data, offset + 5, 2);
							}
							data[offset + 7] = (byte)clip.Top;
							data[offset + 9] = (byte)clip.Bottom;
						}
					}
					offset += 11;
					break;
				case 61:
				case 93:
				case 125:
					offset += 11;
					break;
				default:
					// An unrecognised opcode ends the scan early, and any bytes after it up to end
					// are left unchanged.
					return;
			}
		}
	}
}
