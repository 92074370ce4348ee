/*
 * Walks a tokenized formula byte array one token at a time, advancing by each token's fixed size
 * or by a size read from the token, and answers a yes/no question about what the formula refers
 * to. When start is -1, both methods scan the whole formula: the first two bytes give its token
 * length and the scan begins right after them. The end position is clamped to the array length. An
 * unrecognised token byte ends the scan with false, as does reaching the end. TryScanRecords
 * matches references against one target cell and can follow a chain into other cells' formulas.
 * TryScanTableRows looks for sheet-qualified references whose mapped sheet differs from
 * workbook.tdw().
 */
using System;

internal partial class InstructionPatcher
{
	/// <summary>
	/// Returns true at the first token that hits the target (row, column). Plain cell and range
	/// tokens are compared only when includeCells is set. Sheet-qualified ones are compared only
	/// when their sheet equals sheetIndex. A name token matches when names holds a non-null value
	/// for its index.
	/// </summary>
	internal static bool TryScanRecords(int baseRow, int baseColumn, byte[] formula, int start, int end, int row, int column, int sheetIndex, RecordTable3 table, bool includeCells, System.Collections.Hashtable names)
	{
		// table.Book() runs before the first token and again each time the scan switches to
		// another cell's formula at token 1.
		table.Book();
		int pos = start;
		if (pos == -1)
		{
			// Example: if the first two bytes read 10, the scan covers positions 2 through 11.
			pos = 2;
			end = System.BitConverter.ToUInt16(formula, 0) + 2;
		}
		if (end > formula.Length)
		{
			end = formula.Length;
		}
		// Created only when the first cell is followed. Keys pack the row shifted left 8 bits with
		// the column, so row 3, column 5 gives 773.
		System.Collections.Hashtable followedCells = null;
		int refSheet = 0;
		int firstRow = 0;
		int firstColumn = 0;
		int lastRow = 0;
		int lastColumn = 0;
		while (pos < end)
		{
			switch (formula[pos])
			{
			case 1:
			{
				firstRow = System.BitConverter.ToUInt16(formula, pos + 1);
				firstColumn = formula[pos + 3];
				// When table resolves this token's row and column to a cell, the scan drops the
				// current formula and restarts at the beginning of that cell's record data.
				// Otherwise the token is skipped as 5 bytes.
				Cell4 cell = table.agqt(firstRow, firstColumn);
				if (cell != null)
				{
					int cellKey = (firstRow << 8) | firstColumn;
					if (followedCells == null)
					{
						followedCells = new System.Collections.Hashtable();
					}
					if (followedCells.ContainsKey(cellKey))
					{
						// Meeting the same cell twice means the chain loops, so the scan stops
						// with false rather than cycling.
						return false;
					}
					followedCells[cellKey] = true;
					ShapeRecord record = cell.Binding();
					formula = record.Data();
					table.Book();
					pos = 2;
					// The new end is clamped here because the clamp before the loop covered only
					// the first formula.
					end = System.Math.Min(System.BitConverter.ToUInt16(formula, 0) + 2, formula.Length);
					break;
				}
				pos += 5;
				break;
			}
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
				// The size comes from the count byte at pos+1, doubled when the byte at pos+2 is
				// non-zero. For example, a count of 4 skips 11 bytes, or 7 when the flag is zero.
				byte length = formula[pos + 1];
				if (formula[pos + 2] != 0)
				{
					pos += (ushort)(length * 2 + 3);
				}
				else
				{
					pos += (ushort)(length + 3);
				}
				break;
			}
			case 24:
				if (formula[pos + 1] == 25)
				{
					pos += 14;
				}
				else if (formula[pos + 1] == 29)
				{
					pos += 6;
				}
				else
				{
					pos++;
				}
				break;
			case 25:
				if (formula[pos + 1] == 4)
				{
					ushort count = System.BitConverter.ToUInt16(formula, pos + 2);
					// This token's size depends on its count field, e.g. a count of 3 skips 12
					// bytes.
					pos += count * 2 + 6;
				}
				else
				{
					pos += 4;
				}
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
			case 42:
			case 74:
			case 106:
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
			case 43:
			case 75:
			case 107:
				pos += 9;
				break;
			case 61:
			case 93:
			case 125:
				pos += 11;
				break;
			case 35:
			case 67:
			case 99:
			{
				// The stored index is one-based, so a stored 1 looks up key 0. A Hashtable returns
				// null for a missing key, so unknown names are simply skipped.
				int nameIndex = System.BitConverter.ToUInt16(formula, pos + 1) - 1;
				if (names[nameIndex] != null)
				{
					return true;
				}
				pos += 5;
				break;
			}
			case 36:
			case 68:
			case 100:
				if (includeCells)
				{
					firstRow = System.BitConverter.ToUInt16(formula, pos + 1);
					firstColumn = formula[pos + 3];
					if (firstRow == row && firstColumn == column)
					{
						return true;
					}
				}
				pos += 5;
				break;
			case 37:
			case 69:
			case 101:
				if (includeCells)
				{
					firstRow = System.BitConverter.ToUInt16(formula, pos + 1);
					lastRow = System.BitConverter.ToUInt16(formula, pos + 3);
					firstColumn = formula[pos + 5];
					lastColumn = formula[pos + 7];
					// Both bounds are inclusive, so row 4 lies inside rows 2 through 4.
					if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
					{
						return true;
					}
				}
				pos += 9;
				break;
			case 44:
			case 76:
			case 108:
				if (includeCells)
				{
					// These tokens decode row and column through ReferenceFormatter2 against
					// baseRow and baseColumn, passing the byte at pos+4 to both calls.
					firstRow = ReferenceFormatter2.axuj(formula, pos + 1, baseRow, formula[pos + 4]);
					firstColumn = ReferenceFormatter2.axui(formula, pos + 3, baseColumn, formula[pos + 4]);
					if (firstRow == row && firstColumn == column)
					{
						return true;
					}
				}
				pos += 5;
				break;
			case 45:
			case 77:
			case 109:
				if (includeCells)
				{
					firstRow = ReferenceFormatter2.axuj(formula, pos + 1, baseRow, formula[pos + 6]);
					lastRow = ReferenceFormatter2.axuj(formula, pos + 3, baseRow, formula[pos + 8]);
					firstColumn = ReferenceFormatter2.axui(formula, pos + 5, baseColumn, formula[pos + 6]);
					lastColumn = ReferenceFormatter2.axui(formula, pos + 7, baseColumn, formula[pos + 8]);
					if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
					{
						return true;
					}
				}
				pos += 9;
				break;
			case 58:
			case 90:
			case 122:
				// Unlike the plain cell tokens, this comparison ignores includeCells and depends
				// only on the first word matching sheetIndex.
				refSheet = System.BitConverter.ToUInt16(formula, pos + 1);
				if (refSheet == sheetIndex)
				{
					firstRow = System.BitConverter.ToUInt16(formula, pos + 3);
					firstColumn = formula[pos + 5];
					if (firstRow == row && firstColumn == column)
					{
						return true;
					}
				}
				pos += 7;
				break;
			case 59:
			case 91:
			case 123:
				refSheet = System.BitConverter.ToUInt16(formula, pos + 1);
				if (refSheet == sheetIndex)
				{
					firstRow = System.BitConverter.ToUInt16(formula, pos + 3);
					lastRow = System.BitConverter.ToUInt16(formula, pos + 5);
					firstColumn = formula[pos + 7];
					lastColumn = formula[pos + 9];
					if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
					{
						return true;
					}
				}
				pos += 11;
				break;
			default:
				return false;
			}
		}
		// Reaching the end without a hit means no reference matched.
		return false;
	}

	/// <summary>
	/// Returns true at the first sheet-qualified token whose sheet index, mapped through
	/// workbook.tds().mfa, differs from workbook.tdw(). Every other recognised token, including
	/// token 1 and name tokens, is only skipped by its size.
	/// </summary>
	internal static bool TryScanTableRows(byte[] formula, int start, int end, Workbook2 workbook)
	{
		int pos = start;
		if (pos == -1)
		{
			pos = 2;
			end = System.BitConverter.ToUInt16(formula, 0) + 2;
		}
		if (end > formula.Length)
		{
			end = formula.Length;
		}
		int refSheet = 0;
		while (pos < end)
		{
			switch (formula[pos])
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
			case 23:
			{
				byte length = formula[pos + 1];
				if (formula[pos + 2] != 0)
				{
					pos += (ushort)(length * 2 + 3);
				}
				else
				{
					pos += (ushort)(length + 3);
				}
				break;
			}
			case 24:
				if (formula[pos + 1] == 25)
				{
					pos += 14;
				}
				else if (formula[pos + 1] == 29)
				{
					pos += 6;
				}
				else
				{
					pos++;
				}
				break;
			case 25:
				if (formula[pos + 1] == 4)
				{
					ushort count = System.BitConverter.ToUInt16(formula, pos + 2);
					pos += count * 2 + 6;
				}
				else
				{
					pos += 4;
				}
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
			// TryScanRecords inspects several of these tokens, but here they are only skipped as 5
			// bytes, and token 1 is not followed into another formula.
			case 1:
			case 35:
			case 36:
			case 42:
			case 44:
			case 67:
			case 68:
			case 74:
			case 76:
			case 99:
			case 100:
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
			case 72:
			case 104:
				pos += 7;
				break;
			case 32:
			case 64:
			case 96:
				pos += 8;
				break;
			case 31:
			case 37:
			case 43:
			case 45:
			case 69:
			case 75:
			case 77:
			case 101:
			case 107:
			case 109:
				pos += 9;
				break;
			// Besides the tokens TryScanRecords compares, this group also tests 57, 60, 89, 92,
			// 121 and 124, which TryScanRecords only skips.
			case 57:
			case 58:
			case 60:
			case 89:
			case 90:
			case 92:
			case 121:
			case 122:
			case 124:
				refSheet = System.BitConverter.ToUInt16(formula, pos + 1);
				if (workbook.tds().mfa(refSheet) != workbook.tdw())
				{
					return true;
				}
				pos += 7;
				break;
			// The 11-byte group likewise adds 61, 93 and 125 to the sheet check.
			case 59:
			case 61:
			case 91:
			case 93:
			case 123:
			case 125:
				refSheet = System.BitConverter.ToUInt16(formula, pos + 1);
				if (workbook.tds().mfa(refSheet) != workbook.tdw())
				{
					return true;
				}
				pos += 11;
				break;
			// An unknown token gives the same false result as scanning to the end.
			default:
				return false;
			}
		}
		return false;
	}
}
