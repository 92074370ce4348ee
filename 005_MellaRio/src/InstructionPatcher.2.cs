/*
 * Scans a token byte stream from start to end, advancing the offset by each token's fixed or
 * encoded size. For tokens carrying a row and column, it passes the cell being processed to the
 * target cell's uat method. Tokens carrying an index into book.tcs() cause a recursive walk of
 * that entry's aaew() bytes with the same cell. Any token code not listed stops the walk at once.
 */
using System;

internal partial class InstructionPatcher
{
	internal static void WalkBytecode(byte[] data, int start, int end, Cell4 cell)
	{
		int offset = start;
		// A start of -1 means the data carries its own length. The first two bytes hold the body
		// size and the body begins at offset 2, so a 10-byte body gives an end of 12. Recursive
		// calls use this form, which ignores the end passed in.
		if (offset == -1)
		{
			offset = 2;
			end = offset + BitConverter.ToUInt16(data, 0);
		}

		int index = 0;
		Cell4 target = null;
		RecordTable3 table = cell.uay();
		Workbook2 book = table.Book();

		while (offset < end)
		{
			byte token = data[offset];
			switch (token)
			{
				case 1:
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
					byte length = data[offset + 1];
					// A nonzero flag byte doubles the character count, so with length 5 the token
					// spans 13 bytes instead of 8.
					if (data[offset + 2] != 0)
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
				{
					byte attribute = data[offset + 1];
					// Only attribute value 4 has a variable tail of count two-byte entries, so a
					// count of 3 advances 12 bytes.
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
					// The stored index is one-based. A zero or an index past the list is skipped
					// without recursing, but the token is still consumed.
					index = BitConverter.ToUInt16(data, offset + 1) - 1;
					if (index < book.tcs().Count && index >= 0)
					{
						CellReference4 name = book.tcs().qqj(index);
						if (name.aaew() != null)
						{
							WalkBytecode(name.aaew(), -1, -1, cell);
						}
					}
					offset += 5;
					break;
				}
				case 36:
				case 68:
				case 100:
				{
					int row = BitConverter.ToUInt16(data, offset + 1);
					int column = data[offset + 3];
					// Row is two bytes and column is one byte; a null result from agqt is skipped.
					target = table.agqt(row, column);
					if (target != null)
					{
						target.uat(cell);
					}
					offset += 5;
					break;
				}
				case 37:
				case 69:
				case 101:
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
				case 43:
				case 75:
				case 107:
					offset += 9;
					break;
				case 44:
				case 76:
				case 108:
					offset += 5;
					break;
				case 45:
				case 77:
				case 109:
					offset += 9;
					break;
				case 57:
				case 89:
				case 121:
				{
					index = BitConverter.ToUInt16(data, offset + 1);
					// Recursion happens only when mfa maps the first index to the same value as
					// tdw(); otherwise the token is only skipped.
					if (book.tds().mfa(index) == book.tdw())
					{
						index = BitConverter.ToUInt16(data, offset + 3) - 1;
						if (index < book.tcs().Count && index >= 0)
						{
							CellReference4 name = book.tcs().qqj(index);
							if (name.aaew() != null)
							{
								WalkBytecode(name.aaew(), -1, -1, cell);
							}
						}
					}
					offset += 7;
					break;
				}
				case 58:
				case 90:
				case 122:
				{
					index = BitConverter.ToUInt16(data, offset + 1);
					// mfc turns the first index into a book position, which is checked against
					// book.Count before tdj is used.
					index = book.tds().mfc(index);
					if (index >= 0 && index < book.Count)
					{
						int row = BitConverter.ToUInt16(data, offset + 3);
						int column = data[offset + 5];
						target = book.tdj(index).loi().agqt(row, column);
						if (target != null)
						{
							target.uat(cell);
						}
					}
					offset += 7;
					break;
				}
				case 59:
				case 91:
				case 123:
					offset += 11;
					break;
				case 60:
				case 92:
				case 124:
					offset += 7;
					break;
				case 61:
				case 93:
				case 125:
					offset += 11;
					break;
				// An unlisted token has no known size, so the walk ends here. Without this return,
				// the offset would not advance and the loop would not finish.
				default:
					return;
			}
		}
	}
}
