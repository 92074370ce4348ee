/*
 * Walks a byte buffer of variable-length tokens and, in place, adds rowShift to the 16-bit row
 * fields of reference tokens whose row is at or past range.aedv and whose columns fall within
 * range.aedx to range.aedy. Each token's first byte fixes how many bytes it spans, and the walk
 * advances by that size. An unlisted token ends the walk, leaving later bytes untouched. Local
 * references are changed only when shiftLocalReferences is set, while sheet-qualified ones are
 * changed only when their sheet resolves to context.lpx().
 */
using System;

internal partial class RecordPatcher
{
	internal static void PatchRecords(CellRange4 range, int rowShift, WorkbookContext context, bool shiftLocalReferences, byte[] data, int offset, int end)
	{
		// A zero shift would change no row, so the walk is skipped.
		if (rowShift == 0)
		{
			return;
		}
		// An offset of -1 means the data starts with a 16-bit byte count of the tokens; for
		// example, a prefix of 20 gives offset 2 and end 22.
		if (offset == -1)
		{
			offset = 2;
			end = BitConverter.ToUInt16(data, 0) + offset;
		}
		while (offset < end)
		{
			int row;
			int sheetIndex;
			byte firstColumn;
			byte lastColumn;
			byte length;
			byte attrType;
			byte token = data[offset];
			switch (token)
			{
				// Row at offset+1 and one column byte at offset+3; this token is shifted whether
				// or not shiftLocalReferences is set.
				case 1:
					row = BitConverter.ToUInt16(data, offset + 1);
					firstColumn = data[offset + 3];
					if (row >= range.aedv && firstColumn >= range.aedx && firstColumn <= range.aedy)
					{
						row += rowShift;
						// Only the first two bytes of the int's encoding are copied back, matching
						// the two bytes read.
						Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 1, 2);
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
					// These tokens are a single byte with no operand.
					offset++;
					break;
				case 23:
					// A nonzero flag at offset+2 means two bytes per character; for example,
					// length 5 spans 5*2+3 = 13 bytes with the flag set and 8 bytes without it.
					length = data[offset + 1];
					if (data[offset + 2] != 0)
					{
						offset += (ushort)(length * 2 + 3);
					}
					else
					{
						offset += (ushort)(length + 3);
					}
					break;
				case 25:
					attrType = data[offset + 1];
					if (attrType == 4)
					{
						// Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
						// + 6 bytes in all; every other attribute is a fixed 4 bytes.
						offset += BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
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
				// These groups differ only in their fixed size, which counts the token byte;
				// nothing inside them is changed.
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
				case 74:
				case 106:
				case 44:
				case 76:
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
				case 36:
				case 68:
				case 100:
					// This token has the same layout as token 1, but the 5-byte advance happens
					// even when no shift is applied.
					if (shiftLocalReferences)
					{
						row = BitConverter.ToUInt16(data, offset + 1);
						firstColumn = data[offset + 3];
						if (row >= range.aedv && firstColumn >= range.aedx && firstColumn <= range.aedy)
						{
							row += rowShift;
							Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 1, 2);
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
					// The rows are at offset+1 and offset+3, and the columns at offset+5 and
					// offset+7. The area must lie wholly within the column span, then each row
					// shifts on its own if it is at or past range.aedv.
					if (shiftLocalReferences)
					{
						firstColumn = data[offset + 5];
						lastColumn = data[offset + 7];
						if (firstColumn >= range.aedx && lastColumn <= range.aedy)
						{
							row = BitConverter.ToUInt16(data, offset + 1);
							if (row >= range.aedv)
							{
								row += rowShift;
								Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 1, 2);
							}
							row = BitConverter.ToUInt16(data, offset + 3);
							if (row >= range.aedv)
							{
								row += rowShift;
								// The last row is capped so it fits 16 bits; for example, 65530
								// shifted by 10 is stored as 65535.
								if (row > 65535)
								{
									row = 65535;
								}
								Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 3, 2);
							}
						}
					}
					offset += 9;
					break;
				case 58:
				case 90:
				case 122:
					// The sheet index at offset+1 is resolved through context; the row and column
					// fields then sit two bytes later than in the local form.
					sheetIndex = BitConverter.ToUInt16(data, offset + 1);
					if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
					{
						row = BitConverter.ToUInt16(data, offset + 3);
						firstColumn = data[offset + 5];
						if (row >= range.aedv && firstColumn >= range.aedx && firstColumn <= range.aedy)
						{
							row += rowShift;
							Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 3, 2);
						}
					}
					offset += 7;
					break;
				// The same checks as the local area apply, with every field two bytes further on.
				case 59:
				case 91:
				case 123:
					sheetIndex = BitConverter.ToUInt16(data, offset + 1);
					if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
					{
						firstColumn = data[offset + 7];
						lastColumn = data[offset + 9];
						if (firstColumn >= range.aedx && lastColumn <= range.aedy)
						{
							row = BitConverter.ToUInt16(data, offset + 3);
							if (row >= range.aedv)
							{
								row += rowShift;
								Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 3, 2);
							}
							row = BitConverter.ToUInt16(data, offset + 5);
							if (row >= range.aedv)
							{
								row += rowShift;
								if (row > 65535)
								{
									row = 65535;
								}
								Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 5, 2);
							}
						}
					}
					offset += 11;
					break;
				// The size of an unlisted token is unknown, so the walk stops instead of
				// misreading the bytes after it.
				default:
					return;
			}
		}
	}
}
