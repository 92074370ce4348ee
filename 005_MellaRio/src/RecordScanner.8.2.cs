/*
 * Walks a byte buffer of one-byte tokens, moving forward by a width set by each token, and
 * collects every referenced cell that has a formula whose type is not 2 into the caller's cells
 * list, setting each one's calc state to 0 first. Single-cell, rectangular, offset-adjusted and
 * other-sheet references are looked up through BlobResolver and WorkbookContext. Name tokens, and
 * the token that points to a cell's shared formula, re-enter DecodeInstructions on other buffers.
 * The cells and visitedNames lists are shared by all these recursive calls, so each cell is
 * collected once and each name is expanded once per top-level call. A token value that has no case
 * stops the walk.
 */
using System;

internal partial class RecordScanner
{
    /// <summary>
    /// rowOffset and colOffset are applied only to references whose flag bits ask for them, and
    /// they are passed unchanged into recursive calls. resolver serves references on the current
    /// sheet; context serves names and other sheets. The method returns nothing: its result is what
    /// it appends to cells and visitedNames.
    /// </summary>
    internal static void DecodeInstructions(byte[] data, bool hasLengthPrefix, int start, int end, int rowOffset, int colOffset, WorkbookContext context, BlobResolver resolver, System.Collections.ArrayList cells, System.Collections.ArrayList visitedNames)
    {
        int pos = start;
        if (hasLengthPrefix)
        {
            // The two-byte prefix counts the bytes that follow it, so end is the prefix value plus
            // 2, measured from index 0. Recursive calls pass start 0 and end -1, and this line
            // replaces that -1. For a prefix of 20, tokens are read from index 2 through index 21.
            end = System.BitConverter.ToUInt16(data, pos) + 2;
            pos += 2;
        }
        // Every token moves pos forward. The loop ends when pos reaches end or a token has no
        // case.
        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 1:
                    {
                        // The row is two bytes at pos+1 and the column is one byte at pos+3.
                        Cell2 cell = resolver.GetCell(System.BitConverter.ToUInt16(data, pos + 1), data[pos + 3]);
                        // If no cell exists at that position, the token is skipped as five bytes
                        // and decoding continues.
                        if (cell == null)
                        {
                            pos += 5;
                            break;
                        }
                        BitmapLayer shared = cell.GetSharedFormula();
                        // Decoding switches to the cell's shared formula bytes, which carry their
                        // own length prefix, using the same offsets and lists. The return means
                        // the rest of the current buffer is never read.
                        DecodeInstructions(shared.Pixels(), true, 0, -1, rowOffset, colOffset, context, resolver, cells, visitedNames);
                        return;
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
                    // These tokens are one byte long and have no operand.
                    pos++;
                    break;
                case 23:
                    {
                        byte length = data[pos + 1];
                        // When the byte after the length is nonzero, each character takes two
                        // bytes. A length of 5 advances 13 bytes with the flag set and 8 bytes
                        // without it.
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
                case 24:
                    // Only sub-codes 25 and 29 have fixed widths here. Any other sub-code advances
                    // just one byte, so the byte after it is then read as a token.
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
                    if (data[pos + 1] == 4)
                    {
                        // With sub-code 4, a two-byte count at pos+2 adds that many two-byte
                        // entries to a six-byte header. A count of 3 advances 12 bytes.
                        ushort skip = System.BitConverter.ToUInt16(data, pos + 2);
                        pos += skip * 2 + 6;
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
                case 65:
                case 97:
                case 41:
                case 73:
                case 105:
                    pos += 3;
                    break;
                case 31:
                case 43:
                case 75:
                case 107:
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
                    {
                        // The stored index is one-based. Subtracting 1 gives the index GetName
                        // expects, so a stored 1 reads name 0.
                        int nameIndex = System.BitConverter.ToUInt16(data, pos + 1) - 1;
                        // The index is recorded before recursing, so a name that refers to itself,
                        // directly or through other names, is not expanded again and the recursion
                        // ends. The name's bytes are decoded only when FormulaBytes returns
                        // non-null.
                        if (!visitedNames.Contains(nameIndex))
                        {
                            visitedNames.Add(nameIndex);
                            ChunkNode name = context.Names().GetName(nameIndex);
                            byte[] nameData = name.FormulaBytes();
                            if (nameData != null)
                            {
                                DecodeInstructions(nameData, true, 0, -1, rowOffset, colOffset, context, resolver, cells, visitedNames);
                            }
                        }
                        pos += 5;
                        break;
                    }
                case 36:
                case 68:
                case 100:
                    {
                        // These reference tokens use the stored row and column as they are, with
                        // no rowOffset or colOffset.
                        int row = System.BitConverter.ToUInt16(data, pos + 1);
                        int col = data[pos + 3];
                        Cell2 cell = resolver.GetCell(row, col);
                        // Every collecting branch uses the same test: the cell exists, has a
                        // formula, its formula type is not 2, and cells does not already hold it.
                        // Its calc state is set to 0 before it is added.
                        if (cell != null && cell.HasFormula() && cell.GetFormulaType() != 2 && !cells.Contains(cell))
                        {
                            cell.SetCalcState((byte)0);
                            cells.Add(cell);
                        }
                        pos += 5;
                        break;
                    }
                case 37:
                case 69:
                case 101:
                    {
                        int firstRow = System.BitConverter.ToUInt16(data, pos + 1);
                        int lastRow = System.BitConverter.ToUInt16(data, pos + 3);
                        // Columns are single bytes at pos+5 and pos+7; the bytes at pos+6 and
                        // pos+8 are stepped over.
                        int firstCol = data[pos + 5];
                        int lastCol = data[pos + 7];
                        // Both bounds are inclusive. If the first bound is above the last, no
                        // cells are visited, and any row for which GetRow returns null is skipped
                        // whole.
                        for (int row = firstRow; row <= lastRow; row++)
                        {
                            Cell3 cellRow = resolver.GetRow(row);
                            if (cellRow == null)
                            {
                                continue;
                            }
                            for (int col = firstCol; col <= lastCol; col++)
                            {
                                Cell2 cell = cellRow.GetCell(col);
                                if (cell != null && cell.HasFormula() && cell.GetFormulaType() != 2 && !cells.Contains(cell))
                                {
                                    cell.SetCalcState((byte)0);
                                    cells.Add(cell);
                                }
                            }
                        }
                        pos += 9;
                        break;
                    }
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
                    pos += 7;
                    break;
                case 42:
                case 74:
                case 106:
                    pos += 5;
                    break;
                case 44:
                case 76:
                case 108:
                    {
                        ushort rawRow = System.BitConverter.ToUInt16(data, pos + 1);
                        byte rawCol = data[pos + 3];
                        // Bit 128 of the byte at pos+4 adds rowOffset to the row, truncated to 16
                        // bits. Bit 64 adds colOffset to the column, truncated to 8 bits. With
                        // rowOffset 10, stored row 3 and flag 128, the row is 13. With colOffset
                        // 250, stored column 10 and flag 64, the column is (byte)260 = 4.
                        int row = (data[pos + 4] & 128) != 0 ? (ushort)(rowOffset + rawRow) : rawRow;
                        int col = (data[pos + 4] & 64) != 0 ? (byte)(colOffset + rawCol) : rawCol;
                        Cell2 cell = resolver.GetCell(row, col);
                        if (cell != null && cell.HasFormula() && cell.GetFormulaType() != 2 && !cells.Contains(cell))
                        {
                            cell.SetCalcState((byte)0);
                            cells.Add(cell);
                        }
                        pos += 5;
                        break;
                    }
                case 45:
                case 77:
                case 109:
                    {
                        ushort rawFirstRow = System.BitConverter.ToUInt16(data, pos + 1);
                        ushort rawLastRow = System.BitConverter.ToUInt16(data, pos + 3);
                        byte rawFirstCol = data[pos + 5];
                        byte rawLastCol = data[pos + 7];
                        // Here the flag bits sit in the byte after each column byte: pos+6 for the
                        // first corner and pos+8 for the last. Each corner's row and column are
                        // therefore adjusted independently.
                        int firstRow = (data[pos + 6] & 128) != 0 ? (ushort)(rowOffset + rawFirstRow) : rawFirstRow;
                        int firstCol = (data[pos + 6] & 64) != 0 ? (byte)(colOffset + rawFirstCol) : rawFirstCol;
                        int lastRow = (data[pos + 8] & 128) != 0 ? (ushort)(rowOffset + rawLastRow) : rawLastRow;
                        int lastCol = (data[pos + 8] & 64) != 0 ? (byte)(colOffset + rawLastCol) : rawLastCol;
                        for (int row = firstRow; row <= lastRow; row++)
                        {
                            Cell3 cellRow = resolver.GetRow(row);
                            if (cellRow == null)
                            {
                                continue;
                            }
                            for (int col = firstCol; col <= lastCol; col++)
                            {
                                Cell2 cell = cellRow.GetCell(col);
                                if (cell != null && cell.HasFormula() && cell.GetFormulaType() != 2 && !cells.Contains(cell))
                                {
                                    cell.SetCalcState((byte)0);
                                    cells.Add(cell);
                                }
                            }
                        }
                        pos += 9;
                        break;
                    }
                case 58:
                case 90:
                case 122:
                    {
                        int externIndex = System.BitConverter.ToUInt16(data, pos + 1);
                        // The two-byte index at pos+1 is looked up in ExternSheets to get a book
                        // index and a sheet index. The row follows at pos+3 and the column at
                        // pos+5, and both are used without offsets.
                        int bookIndex = context.ExternSheets().GetBookIndex(externIndex);
                        int sheetIndex = context.ExternSheets().GetSheetIndex(externIndex);
                        int row = System.BitConverter.ToUInt16(data, pos + 3);
                        int col = data[pos + 5];
                        // Only references into the local book with a sheet index from 0 to Count-1
                        // are resolved, through that sheet's own resolver. All others are stepped
                        // over, and pos advances by 7 either way.
                        if (bookIndex == context.LocalBookIndex() && sheetIndex >= 0 && sheetIndex < context.Count)
                        {
                            Cell2 cell = context.GetWorksheet(sheetIndex).GetResolver().GetCell(row, col);
                            if (cell != null && cell.HasFormula() && cell.GetFormulaType() != 2 && !cells.Contains(cell))
                            {
                                cell.SetCalcState((byte)0);
                                cells.Add(cell);
                            }
                        }
                        pos += 7;
                        break;
                    }
                case 59:
                case 91:
                case 123:
                    {
                        int externIndex = System.BitConverter.ToUInt16(data, pos + 1);
                        int bookIndex = context.ExternSheets().GetBookIndex(externIndex);
                        int sheetIndex = context.ExternSheets().GetSheetIndex(externIndex);
                        int firstRow = System.BitConverter.ToUInt16(data, pos + 3);
                        int lastRow = System.BitConverter.ToUInt16(data, pos + 5);
                        int firstCol = data[pos + 7];
                        int lastCol = data[pos + 9];
                        // This uses the same book and sheet test as the single-cell form. The
                        // range is walked through the target sheet's resolver, and pos advances 11
                        // bytes whether or not the test passed.
                        if (bookIndex == context.LocalBookIndex() && sheetIndex >= 0 && sheetIndex < context.Count)
                        {
                            BlobResolver sheetResolver = context.GetWorksheet(sheetIndex).GetResolver();
                            for (int row = firstRow; row <= lastRow; row++)
                            {
                                Cell3 cellRow = sheetResolver.GetRow(row);
                                if (cellRow == null)
                                {
                                    continue;
                                }
                                for (int col = firstCol; col <= lastCol; col++)
                                {
                                    Cell2 cell = cellRow.GetCell(col);
                                    if (cell != null && cell.HasFormula() && cell.GetFormulaType() != 2 && !cells.Contains(cell))
                                    {
                                        cell.SetCalcState((byte)0);
                                        cells.Add(cell);
                                    }
                                }
                            }
                        }
                        pos += 11;
                        break;
                    }
                case 61:
                case 93:
                case 125:
                    // These tokens are stepped over as 11 bytes and are not resolved.
                    pos += 11;
                    break;
                default:
                    // A token with no case ends decoding of this buffer at once. Bytes after it
                    // are not read, and cells already added stay in the list.
                    return;
            }
        }
    }
}
