/*
 * Walks a token byte stream, stepping over each token by its fixed or encoded size and, for tokens
 * that name a cell or a rectangular range, passes each referenced cell to MarkDirty, which resets
 * its status and appends it once to the shared dirtyCells list. Name tokens and token 1 hand a
 * second byte stream back to the same interpreter, so dirtyCells and visitedNames collect results
 * across the whole recursion. MarkRange expands a range into per-cell MarkDirty calls.
 */
using System;
using System.Collections;

internal partial class InstructionPatcher
{
    /// <summary>
    /// When hasLength is set, the end argument is ignored and replaced by the two-byte prefix; the
    /// recursive calls pass start 0 and end -1 for this reason. Any byte value not listed below
    /// ends the walk of the current buffer at once.
    /// </summary>
    internal static void InterpretGlyphProgram(byte[] data, bool hasLength, int start, int end,
            int rowOffset, int columnOffset, RowCollection rows, Workbook2 cells, ArrayList dirtyCells,
            ArrayList visitedNames)
    {
        int pos = start;
        if (hasLength)
        {
            // The length counts bytes after the two-byte prefix, so with start 0 a prefix of 10
            // gives end 12 and tokens are read at indices 2 through 11.
            end = BitConverter.ToUInt16(data, pos) + 2;
            pos += 2;
        }

        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 1:
                {
                    // Reference tokens lay out a two-byte row at pos+1, then a one-byte column at
                    // pos+3.
                    int row = BitConverter.ToUInt16(data, pos + 1);
                    int column = data[pos + 3];
                    Cell3 cell = cells.GetCell(row, column);
                    if (cell != null)
                    {
                        BlockBody body = cell.Items();
                        // Token 1 switches to the found cell's own stream and returns after
                        // interpreting it, so bytes left in the current buffer are never read.
                        // Only when the cell is missing does the walk step past the five-byte
                        // token.
                        data = body.GetFormulaBytes();
                        InterpretGlyphProgram(data, true, 0, -1, rowOffset, columnOffset, rows, cells, dirtyCells, visitedNames);
                        return;
                    }
                    pos += 5;
                    break;
                }
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11:
                case 12: case 13: case 14: case 15: case 16: case 17: case 18: case 19:
                case 20: case 21: case 22:
                    pos++;
                    break;
                case 23:
                {
                    // Byte pos+2 picks the width of each unit: length 5 skips 13 bytes when it is
                    // nonzero and 8 when it is zero.
                    byte length = data[pos + 1];
                    if (data[pos + 2] != 0)
                        pos += (ushort)(length * 2 + 3);
                    else
                        pos += (ushort)(length + 3);
                    break;
                }
                case 24:
                    // The byte after token 24 selects its size: 14 bytes, 6 bytes, or just the
                    // token byte itself.
                    if (data[pos + 1] == 25)
                        pos += 14;
                    else if (data[pos + 1] == 29)
                        pos += 6;
                    else
                        pos++;
                    break;
                case 25:
                {
                    byte attribute = data[pos + 1];
                    // Attribute 4 carries a two-byte count of two-byte entries after its fixed
                    // part, so a count of 3 advances 3*2+6 = 12 bytes. Every other attribute is 4
                    // bytes long.
                    if (attribute == 4)
                    {
                        ushort skip = BitConverter.ToUInt16(data, pos + 2);
                        pos += skip * 2 + 6;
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
                case 30: case 33:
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
                {
                    // The stored index is one-based. Recording it in visitedNames before recursing
                    // means a name reached again, including through itself, is interpreted only
                    // once per walk. The check works because ArrayList.Contains compares boxed
                    // ints by value.
                    int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
                    if (!visitedNames.Contains(nameIndex))
                    {
                        visitedNames.Add(nameIndex);
                        AreaReference name = rows.GetNames().GetName(nameIndex);
                        byte[] nameData = name.GetFormulaData();
                        if (nameData != null)
                            InterpretGlyphProgram(nameData, true, 0, -1, rowOffset, columnOffset, rows, cells, dirtyCells, visitedNames);
                    }
                    pos += 5;
                    break;
                }
                case 36: case 68: case 100:
                {
                    int row = BitConverter.ToUInt16(data, pos + 1);
                    int column = data[pos + 3];
                    MarkDirty(cells.GetCell(row, column), dirtyCells);
                    pos += 5;
                    break;
                }
                case 37: case 69: case 101:
                {
                    int firstRow = BitConverter.ToUInt16(data, pos + 1);
                    int lastRow = BitConverter.ToUInt16(data, pos + 3);
                    int firstColumn = data[pos + 5];
                    int lastColumn = data[pos + 7];
                    MarkRange(cells, firstRow, lastRow, firstColumn, lastColumn, dirtyCells);
                    pos += 9;
                    break;
                }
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
                {
                    int row = BitConverter.ToUInt16(data, pos + 1);
                    int column = data[pos + 3];
                    // Bit 128 of the flag byte makes the row relative to rowOffset and bit 64
                    // makes the column relative to columnOffset. The casts wrap, so rowOffset 3
                    // with row 65535 gives 2, and the column wraps modulo 256.
                    if ((data[pos + 4] & 128) != 0)
                        row = (ushort)(rowOffset + row);
                    if ((data[pos + 4] & 64) != 0)
                        column = (byte)(columnOffset + column);
                    MarkDirty(cells.GetCell(row, column), dirtyCells);
                    pos += 5;
                    break;
                }
                case 45: case 77: case 109:
                {
                    int firstRow = BitConverter.ToUInt16(data, pos + 1);
                    int lastRow = BitConverter.ToUInt16(data, pos + 3);
                    int firstColumn = data[pos + 5];
                    int lastColumn = data[pos + 7];
                    // Range flags sit in the high byte after each column, at pos+6 for the first
                    // corner and pos+8 for the last, and each corner is shifted independently.
                    if ((data[pos + 6] & 128) != 0)
                        firstRow = (ushort)(rowOffset + firstRow);
                    if ((data[pos + 6] & 64) != 0)
                        firstColumn = (byte)(columnOffset + firstColumn);
                    if ((data[pos + 8] & 128) != 0)
                        lastRow = (ushort)(rowOffset + lastRow);
                    if ((data[pos + 8] & 64) != 0)
                        lastColumn = (byte)(columnOffset + lastColumn);
                    MarkRange(cells, firstRow, lastRow, firstColumn, lastColumn, dirtyCells);
                    pos += 9;
                    break;
                }
                case 57: case 89: case 121:
                    pos += 7;
                    break;
                case 58: case 90: case 122:
                {
                    int externIndex = BitConverter.ToUInt16(data, pos + 1);
                    int workbookIndex = rows.GetExternSheets().GetWorkbookIndex(externIndex);
                    int sheetIndex = rows.GetExternSheets().GetSheetIndex(externIndex);
                    int row = BitConverter.ToUInt16(data, pos + 3);
                    int column = data[pos + 5];
                    // Only references that resolve to this workbook's own sheets are followed. The
                    // cell is then looked up in that sheet's cells rather than in the cells
                    // argument.
                    if (workbookIndex == rows.GetWorkbookIndex() && sheetIndex >= 0 && sheetIndex <= rows.Count)
                        MarkDirty(rows.GetSheet(sheetIndex).GetCells().GetCell(row, column), dirtyCells);
                    pos += 7;
                    break;
                }
                case 59: case 91: case 123:
                {
                    int externIndex = BitConverter.ToUInt16(data, pos + 1);
                    int workbookIndex = rows.GetExternSheets().GetWorkbookIndex(externIndex);
                    int sheetIndex = rows.GetExternSheets().GetSheetIndex(externIndex);
                    int firstRow = BitConverter.ToUInt16(data, pos + 3);
                    int lastRow = BitConverter.ToUInt16(data, pos + 5);
                    int firstColumn = data[pos + 7];
                    int lastColumn = data[pos + 9];
                    // The range form reads two rows, then two columns at pos+7 and pos+9, and
                    // spans 11 bytes in all.
                    if (workbookIndex == rows.GetWorkbookIndex() && sheetIndex >= 0 && sheetIndex <= rows.Count)
                    {
                        Workbook2 sheetCells = rows.GetSheet(sheetIndex).GetCells();
                        MarkRange(sheetCells, firstRow, lastRow, firstColumn, lastColumn, dirtyCells);
                    }
                    pos += 11;
                    break;
                }
                case 60: case 92: case 124:
                    pos += 7;
                    break;
                case 61: case 93: case 125:
                    pos += 11;
                    break;
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Bounds are inclusive, so a first row greater than the last row marks nothing.
    /// </summary>
    private static void MarkRange(Workbook2 cells, int firstRow, int lastRow, int firstColumn, int lastColumn, ArrayList dirtyCells)
    {
        for (int row = firstRow; row <= lastRow; row++)
        {
            CellCursor line = cells.GetRow(row);
            // Rows with no cells are skipped, so ranges over sparse areas only visit rows that
            // exist.
            if (line == null)
                continue;
            for (int column = firstColumn; column <= lastColumn; column++)
                MarkDirty(line.GetCell(column), dirtyCells);
        }
    }

    /// <summary>
    /// Cells that are null, have no cell record, or have status 2 are left untouched. The Contains
    /// check keeps each cell in the list at most once, even when several references or ranges
    /// overlap it.
    /// </summary>
    private static void MarkDirty(Cell3 cell, ArrayList dirtyCells)
    {
        if (cell == null || !cell.HasCellRecord() || cell.Status() == 2 || dirtyCells.Contains(cell))
            return;
        // The status is reset to 0 before the cell is queued, so every cell in dirtyCells carries
        // status 0 when it is added.
        cell.Status((byte)0);
        dirtyCells.Add(cell);
    }
}
