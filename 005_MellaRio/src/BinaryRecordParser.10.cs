/*
 * Walks a byte token stream, stepping over each token by its fixed or self-described width, and
 * reports whether it touches something of interest. ScanMethodBody returns true when a token
 * refers to a given row and column, either directly or through an area, or names an entry present
 * in the names table, or hits that cell on sheetIndex. A code-1 token can send the scan into the
 * bytes of a grid entry. ScanMetadataRefs returns true when a sheet-qualified token maps, through
 * the context, to something other than context.tdb(); both return false at the end of the range or
 * on an unknown token code.
 */
using System;
using System.Collections;

internal partial class BinaryRecordParser
{
	/// <summary>
	/// The three codes in each case group are 32 apart and share one layout, so only their width
	/// matters to the scan.
	/// </summary>
	internal static bool ScanMethodBody(int baseRow, int baseColumn, byte[] data, int start, int end, int row, int column, int sheetIndex, CellGrid grid, bool matchLocalReferences, Hashtable names)
	{
		grid.agqu();
		int pos = start;
		// A start of -1 means the whole stream: its first four bytes hold its length, and scanning
		// runs from offset 4 to 4 + length, so a prefix of 20 scans offsets 4 to 23.
		if (pos == -1)
		{
			pos = 4;
			end = BitConverter.ToInt32(data, 0) + pos;
		}
		while (pos < end)
		{
			byte token = data[pos];
			switch (token)
			{
				case 1:
				{
					// A code-1 token holds a 32-bit row and a 14-bit column. When the grid has an
					// entry there, the scan restarts on that entry's bytes with the same start and
					// end, and that answer becomes the result. With a start of -1, the end is
					// re-read from the new bytes' prefix.
					int sharedRow = BitConverter.ToInt32(data, pos + 1);
					int sharedColumn = ExternalReferenceFormatter.ReadUInt14(data, pos + 5);
					CellValue8 shared = grid.agpy(sharedRow, sharedColumn);
					if (shared != null)
					{
						BlobBuffer buffer = shared.ucb();
						data = buffer.aeej();
						return ScanMethodBody(baseRow, baseColumn, data, start, end, row, column, sheetIndex, grid, matchLocalReferences, names);
					}
					// With no grid entry, the 7-byte token is stepped over like any plain
					// reference.
					pos += 7;
					break;
				}
				case 2:
				case 38: case 70: case 102:
				case 39: case 71: case 103:
				case 40: case 72: case 104:
				case 42: case 74: case 106:
				case 57: case 89: case 121:
					pos += 7;
					break;
				case 3: case 4: case 5: case 6: case 7:
				case 8: case 9: case 10: case 11: case 12:
				case 13: case 14: case 15: case 16: case 17:
				case 18: case 19: case 20: case 21: case 22:
					// These tokens are a single code byte with no operand.
					pos++;
					break;
				case 23:
				{
					// The width is one code byte, a 16-bit count, then two bytes per unit: a count
					// of 5 gives 13 bytes.
					int length = BitConverter.ToUInt16(data, pos + 1);
					pos += length * 2 + 3;
					break;
				}
				case 24:
					// The width depends on the following byte: 25 gives 14 bytes, 29 gives 6, and
					// anything else gives only the code byte.
					if (data[pos + 1] == 25)
					{
						pos += 14;
					}
					else if (data[pos + 1] == 29)
					{
						pos += 6;
					}
					else
					{
						pos++;
					}
					break;
				case 25:
				{
					byte kind = data[pos + 1];
					if (kind == 4)
					{
						// A kind-4 token carries a 16-bit count and count + 1 two-byte offsets,
						// 2 * count + 6 bytes in all; other kinds are 4 bytes.
						ushort size = BitConverter.ToUInt16(data, pos + 2);
						pos += size * 2 + 6;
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
				case 33: case 65: case 97:
				case 41: case 73: case 105:
					pos += 3;
					break;
				case 31:
				case 60: case 92: case 124:
					pos += 9;
					break;
				case 32: case 64: case 96:
				case 61: case 93: case 125:
					pos += 15;
					break;
				case 34: case 66: case 98:
					pos += 4;
					break;
				case 35: case 67: case 99:
				{
					// The stored name number is one-based, so a stored 3 looks up key 2. A missing
					// Hashtable key yields null, so only names present in the table cause a match.
					int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
					if (names[nameIndex] != null)
					{
						return true;
					}
					pos += 5;
					break;
				}
				case 36: case 68: case 100:
					// Absolute and relative references count only when matchLocalReferences is
					// set.
					if (matchLocalReferences)
					{
						int refRow = BitConverter.ToInt32(data, pos + 1);
						int refColumn = ExternalReferenceFormatter.ReadUInt14(data, pos + 5);
						if (refRow == row && refColumn == column)
						{
							return true;
						}
					}
					pos += 7;
					break;
				case 37: case 69: case 101:
					if (matchLocalReferences)
					{
						int firstRow = BitConverter.ToInt32(data, pos + 1);
						int lastRow = BitConverter.ToInt32(data, pos + 5);
						int firstColumn = ExternalReferenceFormatter.ReadUInt14(data, pos + 9);
						int lastColumn = ExternalReferenceFormatter.ReadUInt14(data, pos + 11);
						// Area bounds are inclusive at both ends: rows 2 to 5 with columns 0 to 3
						// contain row 5, column 3.
						if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
						{
							return true;
						}
					}
					pos += 13;
					break;
				case 43: case 75: case 107:
					pos += 13;
					break;
				case 44: case 76: case 108:
				{
					// Row and column are decoded against baseRow and baseColumn using the flag
					// byte at offset 6, so the same bytes can name different cells for different
					// bases.
					int refRow = ExternalReferenceFormatter.ReadPackedInt20(data, pos + 1, baseRow, data[pos + 6]);
					int refColumn = ExternalReferenceFormatter.ReadPackedUInt14(data, pos + 5, baseColumn, data[pos + 6]);
					if (matchLocalReferences && refRow == row && refColumn == column)
					{
						return true;
					}
					pos += 7;
					break;
				}
				case 45: case 77: case 109:
				{
					// Each corner has its own flag byte: offset 10 governs the first row and
					// column, and offset 12 governs the last.
					int firstRow = ExternalReferenceFormatter.ReadPackedInt20(data, pos + 1, baseRow, data[pos + 10]);
					int lastRow = ExternalReferenceFormatter.ReadPackedInt20(data, pos + 5, baseRow, data[pos + 12]);
					int firstColumn = ExternalReferenceFormatter.ReadPackedUInt14(data, pos + 9, baseColumn, data[pos + 10]);
					int lastColumn = ExternalReferenceFormatter.ReadPackedUInt14(data, pos + 11, baseColumn, data[pos + 12]);
					if (matchLocalReferences && row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
					{
						return true;
					}
					pos += 13;
					break;
				}
				case 58: case 90: case 122:
				{
					// Sheet-qualified references are tested whatever matchLocalReferences says,
					// but only when their 16-bit sheet number equals sheetIndex.
					int sheet = BitConverter.ToUInt16(data, pos + 1);
					if (sheet == sheetIndex)
					{
						int refRow = BitConverter.ToInt32(data, pos + 3);
						int refColumn = ExternalReferenceFormatter.ReadUInt14(data, pos + 7);
						if (refRow == row && refColumn == column)
						{
							return true;
						}
					}
					pos += 9;
					break;
				}
				case 59: case 91: case 123:
				{
					int sheet = BitConverter.ToUInt16(data, pos + 1);
					if (sheet == sheetIndex)
					{
						int firstRow = BitConverter.ToInt32(data, pos + 3);
						int lastRow = BitConverter.ToInt32(data, pos + 7);
						int firstColumn = ExternalReferenceFormatter.ReadUInt14(data, pos + 11);
						int lastColumn = ExternalReferenceFormatter.ReadUInt14(data, pos + 13);
						if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
						{
							return true;
						}
					}
					pos += 15;
					break;
				}
				default:
					// An unknown code ends the scan with false, because its width, and so the
					// position of the next token, cannot be known.
					return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Unlike ScanMethodBody, this method only steps over local references, names and code-1
	/// tokens; it inspects only tokens that carry a sheet number.
	/// </summary>
	internal static bool ScanMetadataRefs(byte[] data, int start, int end, SheetContext3 context)
	{
		int pos = start;
		if (pos == -1)
		{
			pos = 4;
			end = BitConverter.ToInt32(data, 0) + pos;
		}
		while (pos < end)
		{
			byte token = data[pos];
			switch (token)
			{
				case 1:
				case 2:
				case 36: case 68: case 100:
				case 38: case 70: case 102:
				case 39: case 71: case 103:
				case 40: case 72: case 104:
				case 42: case 74: case 106:
				case 44: case 76: case 108:
					pos += 7;
					break;
				case 3: case 4: case 5: case 6: case 7:
				case 8: case 9: case 10: case 11: case 12:
				case 13: case 14: case 15: case 16: case 17:
				case 18: case 19: case 20: case 21: case 22:
					pos++;
					break;
				case 23:
				{
					int length = BitConverter.ToUInt16(data, pos + 1);
					pos += length * 2 + 3;
					break;
				}
				case 24:
					if (data[pos + 1] == 25)
					{
						pos += 14;
					}
					else if (data[pos + 1] == 29)
					{
						pos += 6;
					}
					else
					{
						pos++;
					}
					break;
				case 25:
				{
					byte kind = data[pos + 1];
					if (kind == 4)
					{
						ushort size = BitConverter.ToUInt16(data, pos + 2);
						pos += size * 2 + 6;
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
				case 33: case 65: case 97:
				case 41: case 73: case 105:
					pos += 3;
					break;
				case 31:
					pos += 9;
					break;
				case 32: case 64: case 96:
					pos += 15;
					break;
				case 34: case 66: case 98:
					pos += 4;
					break;
				case 35: case 67: case 99:
					pos += 5;
					break;
				case 37: case 69: case 101:
				case 43: case 75: case 107:
				case 45: case 77: case 109:
					pos += 13;
					break;
				case 57: case 89: case 121:
				{
					int sheet = BitConverter.ToUInt16(data, pos + 1);
					// The sheet number is passed through context.tcx().mef and compared with
					// context.tdb(). A match lets scanning continue past the 7-byte token; any
					// other result ends the scan with true.
					if (context.tcx().mef(sheet) == context.tdb())
					{
						pos += 7;
						break;
					}
					return true;
				}
				case 58: case 90: case 122:
				case 60: case 92: case 124:
				{
					// This is the same sheet test for the 9-byte sheet-qualified forms, and the
					// next case applies it to the 15-byte forms.
					int sheet = BitConverter.ToUInt16(data, pos + 1);
					if (context.tcx().mef(sheet) == context.tdb())
					{
						pos += 9;
						break;
					}
					return true;
				}
				case 59: case 91: case 123:
				case 61: case 93: case 125:
				{
					int sheet = BitConverter.ToUInt16(data, pos + 1);
					if (context.tcx().mef(sheet) == context.tdb())
					{
						pos += 15;
						break;
					}
					return true;
				}
				default:
					// As in ScanMethodBody, an unrecognised code stops the walk with false.
					return false;
			}
		}
		return false;
	}
}
