/*
 * Walks a byte-encoded token stream from start to end, advancing past each token by a size fixed
 * by its code byte or read from a length field inside it. Tokens that refer to a name in the
 * book's name list make it scan that name's own bytes recursively. Tokens that refer to a cell, on
 * this table or on another sheet, look that cell up and pass the given cell to its uat method. An
 * unknown code stops the scan.
 */
using System;
using System.Collections.Generic;

internal partial class RecordPatcher
{
	/// <summary>
	/// Public entry point, which starts with an empty set of names being scanned.
	/// </summary>
	internal static void ScanRecords(byte[] data, int start, int end, Cell4 cell)
	{
		ScanRecords(data, start, end, cell, new HashSet<int>());
	}

	private static void ScanRecords(byte[] data, int start, int end, Cell4 cell, HashSet<int> namesInProgress)
	{
		int pos = start;
		// A start of -1 means the data begins with a 4-byte length prefix, so prefix 20 gives
		// tokens at 4 and end 24.
		if (pos == -1)
		{
			pos = 4;
			end = pos + BitConverter.ToInt32(data, 0);
		}
		// Clamps a negative or oversized end so reads never pass the array.
		if (end > data.Length || end < 0)
		{
			end = data.Length;
		}
		RecordTable3 table = cell.uay();
		Workbook2 book = table.Book();
		while (pos < end)
		{
			switch (data[pos])
			{
			case 1:
			case 2:
				pos += 7;
				continue;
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
				continue;
			case 23:
				// Length-prefixed token: a count of 5 advances 1+2+5*2 = 13 bytes.
				pos += BitConverter.ToUInt16(data, pos + 1) * 2 + 3;
				continue;
			case 25:
				// Only sub-code 4 carries a count; for example, count 3 advances 3*2+6 = 12 bytes,
				// while any other sub-code is 4 bytes.
				if (data[pos + 1] == 4)
				{
					pos += BitConverter.ToUInt16(data, pos + 2) * 2 + 6;
				}
				else
				{
					pos += 4;
				}
				continue;
			case 28:
			case 29:
				pos += 2;
				continue;
			case 30:
			case 33:
			case 41:
			case 65:
			case 73:
			case 97:
			case 105:
				pos += 3;
				continue;
			case 31:
			case 60:
			case 92:
			case 124:
				pos += 9;
				continue;
			case 34:
			case 66:
			case 98:
				pos += 4;
				continue;
			case 32:
			case 59:
			case 61:
			case 64:
			case 91:
			case 93:
			case 96:
			case 123:
			case 125:
				pos += 15;
				continue;
			case 37:
			case 43:
			case 45:
			case 69:
			case 75:
			case 77:
			case 101:
			case 107:
			case 109:
				pos += 13;
				continue;
			case 38:
			case 39:
			case 70:
			case 71:
			case 102:
			case 103:
			case 40:
			case 42:
			case 44:
			case 72:
			case 74:
			case 76:
			case 104:
			case 106:
			case 108:
				pos += 7;
				continue;
			case 35:
			case 67:
			case 99:
			{
				int index = BitConverter.ToUInt16(data, pos + 1) - 1;
				if (index < book.tcs().Count && index >= 0)
				{
					CellReference4 name = book.tcs().qqj(index);
					// Add fails if this index is already on the recursion path, so self-referring
					// names cannot loop forever; removing it afterwards lets a later token scan
					// the same name again.
					if (name.aaew() != null && namesInProgress.Add(index))
					{
						ScanRecords(name.aaew(), -1, -1, cell, namesInProgress);
						namesInProgress.Remove(index);
					}
				}
				pos += 5;
				continue;
			}
			case 36:
			case 68:
			case 100:
			{
				Cell4 target = table.agqt(BitConverter.ToInt32(data, pos + 1), ValueCodec.ReadShortRef(data, pos + 5));
				if (target != null)
				{
					target.uat(cell);
				}
				pos += 7;
				continue;
			}
			case 57:
			case 89:
			case 121:
			{
				int sheetRef = BitConverter.ToUInt16(data, pos + 1);
				// The name is followed only when the sheet reference maps to the value tdw
				// returns.
				if (book.tds().mfa(sheetRef) == book.tdw())
				{
					int index = BitConverter.ToUInt16(data, pos + 3) - 1;
					if (index < book.tcs().Count && index >= 0)
					{
						CellReference4 name = book.tcs().qqj(index);
						if (name.aaew() != null && namesInProgress.Add(index))
						{
							ScanRecords(name.aaew(), -1, -1, cell, namesInProgress);
							namesInProgress.Remove(index);
						}
					}
				}
				pos += 7;
				continue;
			}
			case 58:
			case 90:
			case 122:
			{
				int sheetIndex = BitConverter.ToUInt16(data, pos + 1);
				sheetIndex = book.tds().mfc(sheetIndex);
				// An unmapped or out-of-range sheet skips the lookup, but the 9-byte token is
				// still skipped.
				if (sheetIndex >= 0 && sheetIndex < book.Count)
				{
					Cell4 target = book.tdj(sheetIndex).loi().agqt(BitConverter.ToInt32(data, pos + 3), ValueCodec.ReadShortRef(data, pos + 7));
					if (target != null)
					{
						target.uat(cell);
					}
				}
				pos += 9;
				continue;
			}
			default:
				// An unrecognised code ends the scan, and the rest of the bytes are left unread.
				return;
			}
		}
	}
}
