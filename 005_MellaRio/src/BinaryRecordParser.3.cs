/*
 * Walks a stream of formula tokens and detaches the owner cell from every cell the tokens
 * reference, by calling RemoveChild(owner) on each target found. The first byte of each token
 * selects how far to skip. Cell-reference tokens look up their target on the owner's sheet or on
 * another sheet of the same context. Name tokens recurse into the name's own token bytes, sharing
 * one visited set so each name is expanded at most once and cycles between names end. Any token
 * code not listed ends the walk.
 */
using System;
using System.Collections.Generic;

internal partial class BinaryRecordParser
{
	/// <summary>
	/// Starts a fresh visited set for each top-level call, so names expanded during an earlier
	/// removal are walked again.
	/// </summary>
	internal static void RemoveReferences(byte[] data, int start, int end, CellValue8 owner)
	{
		RemoveReferences(data, start, end, owner, new HashSet<Formula3>());
	}

	/// <summary>
	/// A start of -1 means the bytes carry their own 4-byte length prefix at offset 0, which is how
	/// recursive calls on name bytes are made.
	/// </summary>
	private static void RemoveReferences(byte[] data, int start, int end, CellValue8 owner, HashSet<Formula3> visitedNames)
	{
		int pos = start;
		if (pos == -1)
		{
			if (data.Length < 4)
			{
				return;
			}
			pos = 4;
			// For example, a prefix of 10 gives tokens at offsets 4 through 13 and an end of 14,
			// which is then clamped to the array length.
			end = pos + BitConverter.ToInt32(data, 0);
		}
		if (end > data.Length)
		{
			end = data.Length;
		}
		CellGrid grid = owner.Sheet();
		SheetContext3 context = grid.agqu();
		while (pos < end)
		{
			byte token = data[pos];
			switch (token)
			{
			case 1:
			case 2:
				pos += 7;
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
				// The 2-byte count at pos + 1 is a character count of two-byte units, so a count
				// of 5 advances 3 + 10 = 13 bytes.
				if (pos + 3 > end)
				{
					return;
				}
				int length = BitConverter.ToUInt16(data, pos + 1);
				pos += length * 2 + 3;
				break;
			}
			case 25:
			{
				if (pos + 2 > end)
				{
					return;
				}
				byte attribute = data[pos + 1];
				// Only attribute 4 carries count + 1 two-byte offsets after its 4-byte header; every
				// other attribute is a fixed 4 bytes.
				if (attribute == 4)
				{
					if (pos + 4 > end)
					{
						return;
					}
					ushort count = BitConverter.ToUInt16(data, pos + 2);
					// For example, a count of 2 advances 6 + 4 = 10 bytes.
					pos += 2 * count + 6;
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
				pos += 3;
				break;
			case 31:
				pos += 9;
				break;
			case 32:
			case 64:
			case 96:
				pos += 15;
				break;
			case 34:
			case 66:
			case 98:
				pos += 4;
				break;
			case 35:
			case 67:
			case 99:
			{
				if (pos + 3 > end)
				{
					return;
				}
				// The stored index is one-based, so a stored 0 becomes -1 and fails the range
				// check below.
				int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
				if (nameIndex < context.tbx().Count && nameIndex >= 0)
				{
					Formula3 name = context.tbx().qpo(nameIndex);
					// HashSet.Add returns false for a name already visited, which blocks recursion
					// through names that refer to each other.
					if (name.aaeb() != null && visitedNames.Add(name))
					{
						RemoveReferences(name.aaeb(), -1, -1, owner, visitedNames);
					}
				}
				pos += 5;
				break;
			}
			case 36:
			case 68:
			case 100:
			{
				if (pos + 7 > end)
				{
					return;
				}
				// The token holds a 4-byte row at pos + 1 and a column read from pos + 5, for 7
				// bytes in all.
				int row = BitConverter.ToInt32(data, pos + 1);
				int column = ExternalReferenceFormatter.ReadUInt14(data, pos + 5);
				CellValue8 cell = grid.agpy(row, column);
				if (cell != null)
				{
					cell.RemoveChild(owner);
				}
				pos += 7;
				break;
			}
			case 37:
			case 69:
			case 101:
				pos += 13;
				break;
			case 40:
			case 72:
			case 104:
				pos += 7;
				break;
			case 41:
			case 73:
			case 105:
				pos += 3;
				break;
			case 42:
			case 74:
			case 106:
				pos += 7;
				break;
			case 43:
			case 75:
			case 107:
				pos += 13;
				break;
			case 44:
			case 76:
			case 108:
				pos += 7;
				break;
			case 45:
			case 77:
			case 109:
				pos += 13;
				break;
			case 57:
			case 89:
			case 121:
			{
				if (pos + 5 > end)
				{
					return;
				}
				int sheetIndex = BitConverter.ToUInt16(data, pos + 1);
				// The name is expanded only when the mapped sheet index equals the context's tdb()
				// value; otherwise the token is just skipped.
				if (context.tcx().mef(sheetIndex) == context.tdb())
				{
					int nameIndex = BitConverter.ToUInt16(data, pos + 3) - 1;
					if (nameIndex < context.tbx().Count && nameIndex >= 0)
					{
						Formula3 name = context.tbx().qpo(nameIndex);
						if (name.aaeb() != null && visitedNames.Add(name))
						{
							RemoveReferences(name.aaeb(), -1, -1, owner, visitedNames);
						}
					}
				}
				pos += 7;
				break;
			}
			case 58:
			case 90:
			case 122:
			{
				if (pos + 9 > end)
				{
					return;
				}
				int sheet = BitConverter.ToUInt16(data, pos + 1);
				// meh maps the stored index to a sheet position, and the range check below skips
				// the token when the result is negative or past the last sheet.
				sheet = context.tcx().meh(sheet);
				if (sheet >= 0 && sheet < context.Count)
				{
					int row = BitConverter.ToInt32(data, pos + 3);
					int column = ExternalReferenceFormatter.ReadUInt14(data, pos + 7);
					CellValue8 cell = context.tco(sheet).lnm().agpy(row, column);
					if (cell != null)
					{
						cell.RemoveChild(owner);
					}
				}
				pos += 9;
				break;
			}
			case 59:
			case 91:
			case 123:
				pos += 15;
				break;
			case 60:
			case 92:
			case 124:
				pos += 9;
				break;
			case 61:
			case 93:
			case 125:
				pos += 15;
				break;
			// Every token code listed here stops the walk, and so does every code not handled
			// above, so any references after it are left in place.
			case 24:
			case 26:
			case 27:
			case 38:
			case 39:
			case 46:
			case 47:
			case 48:
			case 49:
			case 50:
			case 51:
			case 52:
			case 53:
			case 54:
			case 55:
			case 56:
			case 62:
			case 63:
			case 70:
			case 71:
			case 78:
			case 79:
			case 80:
			case 81:
			case 82:
			case 83:
			case 84:
			case 85:
			case 86:
			case 87:
			case 88:
			case 94:
			case 95:
			case 102:
			case 103:
			case 110:
			case 111:
			case 112:
			case 113:
			case 114:
			case 115:
			case 116:
			case 117:
			case 118:
			case 119:
			case 120:
				return;
			default:
				return;
			}
		}
	}
}
