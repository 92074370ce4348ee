/*
 * Scans a byte-encoded token stream between start and end, advancing past each token by a size
 * chosen from its first byte. For row/column tokens it looks up the cell through the resolver (or
 * another context entry) and calls tcw(target) on any cell found. For index tokens it walks that
 * entry's own bytes recursively. The shared names set tracks the chain of entries being expanded.
 */
using System;
using System.Collections.Generic;

internal partial class RecordScanner
{
	internal static void Walk(byte[] data, int start, int end, Cell2 target)
	{
		// Each top-level walk starts with an empty set of entries in progress.
		Walk(data, start, end, target, new HashSet<int>());
	}

	private static void Walk(byte[] data, int start, int end, Cell2 target, HashSet<int> names)
	{
		int pos = start;
		// A start of -1 means data opens with a 16-bit length: tokens begin at offset 2 and end at
		// 2 plus that length, so a length of 10 gives end 12.
		if (pos == -1)
		{
			pos = 2;
			end = pos + BitConverter.ToUInt16(data, 0);
		}
		int num = 0;
		Cell2 cell = null;
		BlobResolver resolver = target.tdb();
		WorkbookContext context = resolver.afcd();
		int row;
		int column;
		while (pos < end)
		{
			// Any byte without a case ends the walk at once, leaving later tokens unread.
			switch (data[pos])
			{
			case 1:
				pos += 5;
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
				pos++;
				break;
			case 23:
			{
				byte count = data[pos + 1];
				// A nonzero flag byte counts two bytes per unit: count 4 advances 11 with the flag
				// set and 7 without.
				if (data[pos + 2] != 0)
				{
					pos += (ushort)(count * 2 + 3);
				}
				else
				{
					pos += (ushort)(count + 3);
				}
				break;
			}
			case 25:
			{
				byte attribute = data[pos + 1];
				if (attribute == 4)
				{
					ushort length = BitConverter.ToUInt16(data, pos + 2);
					pos += length * 2 + 6;
				}
				else
				{
					pos += 4;
				}
				break;
			}
			case 28:
			case 29:
				pos += 2;
				break;
			case 30:
			case 33:
			case 65:
			case 97:
			case 41:
			case 73:
			case 105:
				pos += 3;
				break;
			case 31:
				pos += 9;
				break;
			case 32:
			case 64:
			case 96:
				pos += 8;
				break;
			case 34:
			case 66:
			case 98:
				pos += 4;
				break;
			case 35:
			case 67:
			case 99:
				// The stored index is one-based. The call to names.Add fails if the entry is
				// already being expanded, which stops cycles. Removing it afterwards lets sibling
				// tokens visit the same entry again.
				num = BitConverter.ToUInt16(data, pos + 1) - 1;
				if (num < context.ses().Count && num >= 0 && names.Add(num))
				{
					ChunkNode node = context.ses().pty(num);
					if (node.yvd() != null)
					{
						Walk(node.yvd(), -1, -1, target, names);
					}
					names.Remove(num);
				}
				pos += 5;
				break;
			case 36:
			case 68:
			case 100:
				row = BitConverter.ToUInt16(data, pos + 1);
				column = data[pos + 3];
				cell = resolver.afbi(row, column);
				if (cell != null)
				{
					cell.tcw(target);
				}
				pos += 5;
				break;
			case 37:
			case 69:
			case 101:
			case 43:
			case 75:
			case 107:
			case 45:
			case 77:
			case 109:
				pos += 9;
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
			case 60:
			case 92:
			case 124:
				pos += 7;
				break;
			case 42:
			case 74:
			case 106:
			case 44:
			case 76:
			case 108:
				pos += 5;
				break;
			case 57:
			case 89:
			case 121:
				num = BitConverter.ToUInt16(data, pos + 1);
				// The entry is followed only when lkz maps the first value to sfx(). Otherwise the
				// token is just skipped.
				if (context.sft().lkz(num) == context.sfx())
				{
					num = BitConverter.ToUInt16(data, pos + 3) - 1;
					if (num < context.ses().Count && num >= 0 && names.Add(num))
					{
						ChunkNode node = context.ses().pty(num);
						if (node.yvd() != null)
						{
							Walk(node.yvd(), -1, -1, target, names);
						}
						names.Remove(num);
					}
				}
				pos += 7;
				break;
			case 58:
			case 90:
			case 122:
				num = BitConverter.ToUInt16(data, pos + 1);
				// If llb gives an index outside context, the cell lookup is skipped.
				num = context.sft().llb(num);
				if (num >= 0 && num < context.Count)
				{
					row = BitConverter.ToUInt16(data, pos + 3);
					column = data[pos + 5];
					cell = context.sfk(num).kui().afbi(row, column);
					if (cell != null)
					{
						cell.tcw(target);
					}
				}
				pos += 7;
				break;
			case 59:
			case 91:
			case 123:
			case 61:
			case 93:
			case 125:
				pos += 11;
				break;
			default:
				return;
			}
		}
	}
}
