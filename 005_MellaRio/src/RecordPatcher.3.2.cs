/*
 * Walks a byte-coded token stream and detaches the given cell from every cell the stream refers
 * to, by calling RemoveChild on each one it finds. Each token code moves the position forward by a
 * size that is either fixed or read from the token itself. References on the same sheet are looked
 * up in the cell's own grid, and references to other sheets are looked up through the context's
 * sheet list. Name tokens make the walk recurse into the name's own stream, and a set of the names
 * being walked prevents cycles.
 */
using System;
using System.Collections.Generic;

internal partial class RecordPatcher
{
	internal static void WalkRecords(byte[] data, int offset, int end, CellValue8 cell)
	{
		// The first call starts with an empty set, so no names are marked as being walked yet.
		WalkRecords(data, offset, end, cell, new HashSet<Formula3>());
	}

	private static void WalkRecords(byte[] data, int offset, int end, CellValue8 cell, HashSet<Formula3> activeNames)
	{
		int pos = offset;
		// An offset of -1 means the stream begins with a 16-bit length, and the given end is
		// ignored. For example, a prefix of 10 means bytes 2 through 11 are walked.
		if (pos == -1)
		{
			pos = 2;
			end = pos + BitConverter.ToUInt16(data, 0);
		}
		// Clamping end to the array length keeps a large length prefix from running the loop past
		// the data.
		end = Math.Min(end, data.Length);

		int index = 0;
		CellValue8 target = null;
		CellGrid grid = cell.Sheet();
		SheetContext3 context = grid.agqu();

		while (pos < end)
		{
			byte token = data[pos];
			switch (token)
			{
				case 1:
					pos += 5;
					break;
				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
				case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
					pos++;
					break;
				case 23:
				{
					byte length = data[pos + 1];
					// A nonzero flag byte means each character takes two bytes. With a length of
					// 5, the token takes 13 bytes; without the flag, it takes 8.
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
						ushort size = BitConverter.ToUInt16(data, pos + 2);
						// Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
						// + 6 bytes in all; every other attribute is a fixed 4 bytes.
						pos += size * 2 + 6;
					}
					else
					{
						pos += 4;
					}
					break;
				}
				case 28: case 29:
					pos += 2;
					break;
				case 30: case 33: case 65: case 97:
					pos += 3;
					break;
				case 31:
					pos += 9;
					break;
				case 32: case 64: case 96:
					pos += 8;
					break;
				case 34: case 66: case 98:
					pos += 4;
					break;
				case 35: case 67: case 99:
					// Name numbers are stored one-based. A stored 0 becomes -1, and the range
					// check then skips it.
					index = BitConverter.ToUInt16(data, pos + 1) - 1;
					if (index < context.tbx().Count && index >= 0)
					{
						Formula3 name = context.tbx().qpo(index);
						// Add fails for a name that is already being walked, which stops
						// self-reference. The finally block removes the name so that a later
						// sibling reference can walk it again.
						if (name.aaeb() != null && activeNames.Add(name))
						{
							try
							{
								WalkRecords(name.aaeb(), -1, -1, cell, activeNames);
							}
							finally
							{
								activeNames.Remove(name);
							}
						}
					}
					pos += 5;
					break;
				case 36: case 68: case 100:
				{
					int row = BitConverter.ToUInt16(data, pos + 1);
					int column = data[pos + 3];
					target = grid.agpy(row, column);
					if (target != null)
					{
						target.RemoveChild(cell);
					}
					pos += 5;
					break;
				}
				case 37: case 69: case 101:
					pos += 9;
					break;
				case 38: case 70: case 102:
				case 39: case 71: case 103:
				case 40: case 72: case 104:
					pos += 7;
					break;
				case 41: case 73: case 105:
					pos += 3;
					break;
				case 42: case 74: case 106:
					pos += 5;
					break;
				case 43: case 75: case 107:
					pos += 9;
					break;
				case 44: case 76: case 108:
					pos += 5;
					break;
				case 45: case 77: case 109:
					pos += 9;
					break;
				case 57: case 89: case 121:
					index = BitConverter.ToUInt16(data, pos + 1);
					// The name reference is followed only when its first field resolves to tdb().
					// The name number itself sits at pos + 3.
					if (context.tcx().mef(index) == context.tdb())
					{
						index = BitConverter.ToUInt16(data, pos + 3) - 1;
						if (index < context.tbx().Count && index >= 0)
						{
							Formula3 name = context.tbx().qpo(index);
							if (name.aaeb() != null && activeNames.Add(name))
							{
								try
								{
									WalkRecords(name.aaeb(), -1, -1, cell, activeNames);
								}
								finally
								{
									activeNames.Remove(name);
								}
							}
						}
					}
					pos += 7;
					break;
				case 58: case 90: case 122:
					index = BitConverter.ToUInt16(data, pos + 1);
					// meh turns the reference field into a sheet index, which is then checked
					// against the context's count.
					index = context.tcx().meh(index);
					if (index >= 0 && index < context.Count)
					{
						int row = BitConverter.ToUInt16(data, pos + 3);
						int column = data[pos + 5];
						target = context.tco(index).lnm().agpy(row, column);
						if (target != null)
						{
							target.RemoveChild(cell);
						}
					}
					pos += 7;
					break;
				case 59: case 91: case 123:
					pos += 11;
					break;
				case 60: case 92: case 124:
					pos += 7;
					break;
				case 61: case 93: case 125:
					pos += 11;
					break;
				default:
					// An unknown code has no known size, so the walk stops here.
					return;
			}
		}
	}
}
