/*
 * Walks a length-prefixed stream of variable-length tokens, where each token's first byte decides
 * how many bytes it occupies, and rewrites some fields in place. The first overload remaps name
 * and sheet indices through two hashtables. The second adds row and column offsets to flagged
 * fields, wrapping on overflow. Both stop silently at an unrecognized lead byte, leaving
 * everything after it untouched. Passing -1 as the start makes either method read a two-byte
 * length at position 0 and scan the bytes that follow it.
 */
using System;
using System.Collections;

partial class RecordPatcher
{
	/// <summary>
	/// Rewrites name references at offset+1 (codes 35, 67, 99) or offset+3 (57, 89, 121), and sheet
	/// references at offset+1 (58-61, 90-93, 122-125). The limit is exclusive and only a token's
	/// start is checked against it, so the last token may extend past it.
	/// </summary>
	internal static void RelocateInstructions(byte[] data, int offset, int limit, Hashtable sheetIndexMap, Hashtable nameIndexMap)
	{
		if(offset == -1)
		{
			// For example, a stored length of 10 scans offsets 2 through 11.
			offset = 2;
			limit = BitConverter.ToUInt16(data, 0) + offset;
		}
		while(offset < limit)
		{
			switch(data[offset])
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
					// The length byte is multiplied by two when the flag byte after it is nonzero:
					// length 4 with flag 1 advances 11 bytes, with flag 0 advances 7.
					byte length = data[offset + 1];
					if(data[offset + 2] != 0)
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
					// When the second byte is 4, a 16-bit count follows and the token spans
					// count*2+6 bytes, so count 3 gives 12. Any other sub-code takes a fixed 4
					// bytes.
					if(data[offset + 1] == 4)
					{
						ushort count = BitConverter.ToUInt16(data, offset + 2);
						offset += count * 2 + 6;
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
					offset += 3;
					break;
				case 31:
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
				case 35:
				case 67:
				case 99:
				{
					// The stored value is one-based while the map is keyed zero-based. A missing
					// key, a negative target or an unchanged index leaves the bytes alone. Stored
					// 5 gives key 4, and if 4 maps to 7 then 8 is written back.
					int nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
					if(nameIndexMap[nameIndex] != null)
					{
						int newIndex = (int)nameIndexMap[nameIndex];
						if(newIndex != nameIndex && newIndex >= 0)
						{
							Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, offset + 1, 2);
						}
					}
					offset += 5;
					break;
				}
				case 36:
				case 68:
				case 100:
					offset += 5;
					break;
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
					offset += 5;
					break;
				case 57:
				case 89:
				case 121:
				{
					int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
					if(nameIndexMap[nameIndex] != null)
					{
						int newIndex = (int)nameIndexMap[nameIndex];
						if(newIndex != nameIndex && newIndex >= 0)
						{
							Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, offset + 3, 2);
						}
					}
					offset += 7;
					break;
				}
				case 58:
				case 60:
				case 90:
				case 92:
				case 122:
				case 124:
				{
					int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
					// Unlike name references, a sheet index absent from the map is overwritten
					// with 0 rather than kept, and the key is the raw stored value with no
					// one-based shift.
					if(sheetIndexMap[sheetIndex] == null)
					{
						sheetIndex = 0;
					}
					else
					{
						sheetIndex = (int)sheetIndexMap[sheetIndex];
					}
					Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, offset + 1, 2);
					offset += 7;
					break;
				}
				case 59:
				case 61:
				case 91:
				case 93:
				case 123:
				case 125:
				{
					int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
					if(sheetIndexMap[sheetIndex] == null)
					{
						sheetIndex = 0;
					}
					else
					{
						sheetIndex = (int)sheetIndexMap[sheetIndex];
					}
					// Same remap as the 7-byte form, but these tokens occupy 11 bytes.
					Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, offset + 1, 2);
					offset += 11;
					break;
				}
				default:
					return;
			}
		}
	}

	/// <summary>
	/// Shifts row and column fields only where flag bits mark them; sheet and name fields are
	/// skipped unchanged. Codes 1 and 2 are absent here, so they end the scan in this overload.
	/// </summary>
	internal static void RelocateInstructions(byte[] data, int offset, int limit, int rowOffset, int colOffset)
	{
		if(offset == -1)
		{
			offset = 2;
			limit = BitConverter.ToUInt16(data, 0) + offset;
		}
		while(offset < limit)
		{
			switch(data[offset])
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
					offset++;
					break;
				case 23:
				{
					byte length = data[offset + 1];
					if(data[offset + 2] != 0)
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
					if(data[offset + 1] == 4)
					{
						ushort count = BitConverter.ToUInt16(data, offset + 2);
						offset += count * 2 + 6;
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
					offset += 3;
					break;
				case 31:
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
				case 35:
				case 67:
				case 99:
					offset += 5;
					break;
				case 36:
				case 68:
				case 100:
					offset += 5;
					break;
				case 37:
				case 43:
				case 69:
				case 75:
				case 101:
				case 107:
					offset += 9;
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
					offset += 5;
					break;
				case 44:
				case 76:
				case 108:
				{
					// Clears bit 3 of the lead byte before adjusting fields, so 44 becomes 36, 76
					// becomes 68 and 108 becomes 100.
					data[offset] &= 247;
					// Bit 7 of the byte at offset+4 enables the row shift and bit 6 the column
					// shift. The 16-bit row wraps, so row 65530 plus 10 becomes 4.
					if((data[offset + 4] & 128) != 0)
					{
						int row = BitConverter.ToUInt16(data, offset + 1) + rowOffset;
						if(row > 65535)
						{
							row -= 65536;
						}
						Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 1, 2);
					}
					if((data[offset + 4] & 64) != 0)
					{
						// The column is a single byte and wraps at 256: 250 plus 10 gives 4.
						int col = data[offset + 3] + colOffset;
						if(col > 255)
						{
							col -= 256;
						}
						data[offset + 3] = (byte)col;
					}
					offset += 5;
					break;
				}
				case 45:
				case 77:
				case 109:
				{
					data[offset] &= 247;
					// In this range form, the first cell's flags sit at offset+6 and the last
					// cell's at offset+8. Each flag byte controls its own row (offset+1 or
					// offset+3) and column (offset+5 or offset+7).
					if((data[offset + 6] & 128) != 0)
					{
						int firstRow = BitConverter.ToUInt16(data, offset + 1) + rowOffset;
						if(firstRow > 65535)
						{
							firstRow -= 65536;
						}
						Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, offset + 1, 2);
					}
					if((data[offset + 6] & 64) != 0)
					{
						int firstCol = data[offset + 5] + colOffset;
						if(firstCol > 255)
						{
							firstCol -= 256;
						}
						data[offset + 5] = (byte)firstCol;
					}
					if((data[offset + 8] & 128) != 0)
					{
						int lastRow = BitConverter.ToUInt16(data, offset + 3) + rowOffset;
						if(lastRow > 65535)
						{
							lastRow -= 65536;
						}
						Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, offset + 3, 2);
					}
					if((data[offset + 8] & 64) != 0)
					{
						int lastCol = data[offset + 7] + colOffset;
						if(lastCol > 255)
						{
							lastCol -= 256;
						}
						data[offset + 7] = (byte)lastCol;
					}
					offset += 9;
					break;
				}
				// Tokens that the first overload remaps are only skipped here, keeping the scan
				// aligned on token boundaries.
				case 57:
				case 89:
				case 121:
					offset += 7;
					break;
				case 58:
				case 60:
				case 90:
				case 92:
				case 122:
				case 124:
					offset += 7;
					break;
				case 59:
				case 61:
				case 91:
				case 93:
				case 123:
				case 125:
					offset += 11;
					break;
				default:
					return;
			}
		}
	}
}
