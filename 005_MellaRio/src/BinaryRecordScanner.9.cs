/*
 * Walks a byte stream of one-byte tokens, each followed by operands, and collects every cell the
 * stream refers to into a shared list. Each token picks a fixed or computed operand width so the
 * scan can step to the next token. Tokens that reference single cells, rectangular ranges or cells
 * on other sheets are resolved through the table or the context, and each qualifying cell is reset
 * with tro(0) before it is added. Tokens that point to other byte streams, such as a cell's
 * payload or a name definition, are scanned by recursive calls that share the same collected and
 * visitedNames lists, so a cell or name is handled at most once across the whole walk.
 */
using System;
using System.Collections;

internal partial class BinaryRecordScanner
{
    /// <summary>
    /// Scans data from start up to end and adds referenced cells to collected. rowOffset and
    /// columnOffset are added only to coordinates whose flag bits ask for it. When hasLengthPrefix
    /// is true the end argument is ignored and replaced from the stream. Scanning stops at end, at
    /// an unknown token, or after following a redirect token.
    /// </summary>
    internal static void DecodeBlock(byte[] data, bool hasLengthPrefix, int start, int end, int rowOffset, int columnOffset, WorkbookContext2 context, BlockTable table, ArrayList collected, ArrayList visitedNames)
    {
        int position = start;
        // The prefix is read at start, but end is computed from index zero, so this form is only
        // consistent when start is 0, as in both recursive calls. For example, a prefix value of
        // 10 gives end 12, and bytes 2 through 11 are scanned.
        if (hasLengthPrefix)
        {
            end = BitConverter.ToUInt16(data, position) + 2;
            position += 2;
        }

        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                // Redirect token: if the addressed cell exists, its payload bytes replace the rest
                // of this stream. Reassigning data changes only this call's local parameter, so
                // the caller's array is untouched.
                case 1:
                {
                    int row = BitConverter.ToUInt16(data, position + 1);
                    int column = data[position + 3];
                    Cell2 cell = table.afqo(row, column);
                    // No cell at that address, so the 5-byte token is stepped over and scanning
                    // continues.
                    if (cell == null)
                    {
                        position += 5;
                        break;
                    }
                    Payload payload = cell.tto();
                    data = payload.adft();
                    DecodeBlock(data, true, 0, -1, rowOffset, columnOffset, context, table, collected, visitedNames);
                    // The return means any tokens after this one in the current stream are never
                    // scanned; the payload's own scan does all the remaining work.
                    return;
                }
                // Operator-only tokens with no operands, one byte each.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                {
                    // Variable-length token. The flag byte at +2 chooses two bytes per unit when
                    // it is non-zero and one byte when it is zero, plus 3 bytes of header. A
                    // length of 4 advances 11 bytes with the flag set and 7 bytes without it.
                    byte length = data[position + 1];
                    if (data[position + 2] != 0)
                    {
                        position += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        position += (ushort)(length + 3);
                    }
                    break;
                }
                case 24:
                    // The byte after the token selects the width: 14 bytes, 6 bytes, or only the
                    // token byte itself for any other value.
                    if (data[position + 1] == 25)
                    {
                        position += 14;
                    }
                    else if (data[position + 1] == 29)
                    {
                        position += 6;
                    }
                    else
                    {
                        position++;
                    }
                    break;
                case 25:
                {
                    byte attribute = data[position + 1];
                    // Attribute 4 carries a count at +2 followed by that many two-byte entries. A
                    // count of 3 advances 3*2+6 = 12 bytes; every other attribute takes 4 bytes.
                    if (attribute == 4)
                    {
                        ushort skip = BitConverter.ToUInt16(data, position + 2);
                        position += skip * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                }
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                case 31:
                case 43:
                case 75:
                case 107:
                    position += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    position += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 35:
                case 67:
                case 99:
                {
                    // The stored index is one-based, so 1 is subtracted before the lookup.
                    // visitedNames is checked before recursing, so a definition that refers to
                    // itself, directly or through other names, is scanned only once and cannot
                    // recurse without end.
                    int nameIndex = BitConverter.ToUInt16(data, position + 1) - 1;
                    if (!visitedNames.Contains(nameIndex))
                    {
                        visitedNames.Add(nameIndex);
                        CellRecord2 record = context.sth().qhr(nameIndex);
                        byte[] definition = record.zkf();
                        // A name without a definition is skipped. The 5-byte token is still
                        // consumed below, so scanning continues with the next token.
                        if (definition != null)
                        {
                            DecodeBlock(definition, true, 0, -1, rowOffset, columnOffset, context, table, collected, visitedNames);
                        }
                    }
                    position += 5;
                    break;
                }
                case 36:
                case 68:
                case 100:
                {
                    int row = BitConverter.ToUInt16(data, position + 1);
                    int column = data[position + 3];
                    Cell2 cell = table.afqo(row, column);
                    // This is the admission test shared by every reference token: the cell must
                    // exist, tsb() must be true, tts() must not be 2, and the cell must not
                    // already be in collected. ArrayList.Contains compares by equality and scans
                    // the list, so each check costs time linear in the number of cells collected
                    // so far.
                    if (cell != null && cell.tsb() && cell.tts() != 2 && !collected.Contains(cell))
                    {
                        cell.tro(0);
                        collected.Add(cell);
                    }
                    position += 5;
                    break;
                }
                case 37:
                case 69:
                case 101:
                {
                    // Absolute rectangle with inclusive bounds. If firstRow is greater than
                    // lastRow, or firstColumn greater than lastColumn, nothing is visited.
                    int firstRow = BitConverter.ToUInt16(data, position + 1);
                    int lastRow = BitConverter.ToUInt16(data, position + 3);
                    int firstColumn = data[position + 5];
                    int lastColumn = data[position + 7];
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        Row2 line = table.afrd(row);
                        // Rows with no entry in the table are skipped whole, so sparse ranges cost
                        // only the row lookups.
                        if (line == null)
                        {
                            continue;
                        }
                        for (int column = firstColumn; column <= lastColumn; column++)
                        {
                            Cell2 cell = line.ajbw(column);
                            if (cell != null && cell.tsb() && cell.tts() != 2 && !collected.Contains(cell))
                            {
                                cell.tro(0);
                                collected.Add(cell);
                            }
                        }
                    }
                    position += 9;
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
                    position += 7;
                    break;
                case 42:
                case 74:
                case 106:
                    position += 5;
                    break;
                case 44:
                case 76:
                case 108:
                {
                    ushort relativeRow = BitConverter.ToUInt16(data, position + 1);
                    byte relativeColumn = data[position + 3];
                    int row;
                    int column;
                    // Bit 0x80 of the byte at +4 marks the row as relative and bit 0x40 marks the
                    // column as relative. Relative values are added to the offsets and wrapped:
                    // rowOffset 5 plus relativeRow 65534 gives 65539, which the ushort cast turns
                    // into 3.
                    if ((data[position + 4] & 128) != 0)
                    {
                        row = (ushort)(rowOffset + relativeRow);
                    }
                    else
                    {
                        row = relativeRow;
                    }
                    if ((data[position + 4] & 64) != 0)
                    {
                        // The byte cast wraps the column the same way: columnOffset 3 plus
                        // relativeColumn 254 gives 257, which becomes 1.
                        column = (byte)(columnOffset + relativeColumn);
                    }
                    else
                    {
                        column = relativeColumn;
                    }
                    Cell2 cell = table.afqo(row, column);
                    if (cell != null && cell.tsb() && cell.tts() != 2 && !collected.Contains(cell))
                    {
                        cell.tro(0);
                        collected.Add(cell);
                    }
                    position += 5;
                    break;
                }
                case 45:
                case 77:
                case 109:
                {
                    ushort relativeFirstRow = BitConverter.ToUInt16(data, position + 1);
                    ushort relativeLastRow = BitConverter.ToUInt16(data, position + 3);
                    byte relativeFirstColumn = data[position + 5];
                    byte relativeLastColumn = data[position + 7];
                    int firstRow;
                    int lastRow;
                    int firstColumn;
                    int lastColumn;
                    // Each corner has its own flag byte: the byte at +6 governs the first row and
                    // column, and the byte at +8 governs the last row and column. After wrapping,
                    // a corner can end up below its partner, which leaves the loops below empty.
                    if ((data[position + 6] & 128) != 0)
                    {
                        firstRow = (ushort)(rowOffset + relativeFirstRow);
                    }
                    else
                    {
                        firstRow = relativeFirstRow;
                    }
                    if ((data[position + 6] & 64) != 0)
                    {
                        firstColumn = (byte)(columnOffset + relativeFirstColumn);
                    }
                    else
                    {
                        firstColumn = relativeFirstColumn;
                    }
                    if ((data[position + 8] & 128) != 0)
                    {
                        lastRow = (ushort)(rowOffset + relativeLastRow);
                    }
                    else
                    {
                        lastRow = relativeLastRow;
                    }
                    if ((data[position + 8] & 64) != 0)
                    {
                        lastColumn = (byte)(columnOffset + relativeLastColumn);
                    }
                    else
                    {
                        lastColumn = relativeLastColumn;
                    }
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        Row2 line = table.afrd(row);
                        if (line == null)
                        {
                            continue;
                        }
                        for (int column = firstColumn; column <= lastColumn; column++)
                        {
                            Cell2 cell = line.ajbw(column);
                            if (cell != null && cell.tsb() && cell.tts() != 2 && !collected.Contains(cell))
                            {
                                cell.tro(0);
                                collected.Add(cell);
                            }
                        }
                    }
                    position += 9;
                    break;
                }
                case 58:
                case 90:
                case 122:
                {
                    int sheetReference = BitConverter.ToUInt16(data, position + 1);
                    // The sheet reference is turned into a book index with lyl and a sheet index
                    // with lyk. Only references whose book index equals context.suj() are
                    // resolved, and all others are skipped without error.
                    int bookIndex = context.suf().lyl(sheetReference);
                    int sheetIndex = context.suf().lyk(sheetReference);
                    int row = BitConverter.ToUInt16(data, position + 3);
                    int column = data[position + 5];
                    // The sheet index must be non-negative and no greater than context.Count
                    // before stx is called. Offsets are never applied on this path, so row and
                    // column are taken exactly as stored.
                    if (bookIndex == context.suj() && sheetIndex >= 0 && sheetIndex <= context.Count)
                    {
                        Cell2 cell = context.stx(sheetIndex).lhr().afqo(row, column);
                        if (cell != null && cell.tsb() && cell.tts() != 2 && !collected.Contains(cell))
                        {
                            cell.tro(0);
                            collected.Add(cell);
                        }
                    }
                    position += 7;
                    break;
                }
                case 59:
                case 91:
                case 123:
                {
                    int sheetReference = BitConverter.ToUInt16(data, position + 1);
                    int bookIndex = context.suf().lyl(sheetReference);
                    int sheetIndex = context.suf().lyk(sheetReference);
                    int firstRow = BitConverter.ToUInt16(data, position + 3);
                    int lastRow = BitConverter.ToUInt16(data, position + 5);
                    int firstColumn = data[position + 7];
                    int lastColumn = data[position + 9];
                    // This uses the same book and sheet test as the single-cell form. The rows are
                    // then read from that sheet's own table instead of the table argument.
                    if (bookIndex == context.suj() && sheetIndex >= 0 && sheetIndex <= context.Count)
                    {
                        BlockTable sheetTable = context.stx(sheetIndex).lhr();
                        for (int row = firstRow; row <= lastRow; row++)
                        {
                            Row2 line = sheetTable.afrd(row);
                            if (line == null)
                            {
                                continue;
                            }
                            for (int column = firstColumn; column <= lastColumn; column++)
                            {
                                Cell2 cell = line.ajbw(column);
                                if (cell != null && cell.tsb() && cell.tts() != 2 && !collected.Contains(cell))
                                {
                                    cell.tro(0);
                                    collected.Add(cell);
                                }
                            }
                        }
                    }
                    position += 11;
                    break;
                }
                // Eleven-byte tokens whose operands are not needed for collection.
                case 61:
                case 93:
                case 125:
                    position += 11;
                    break;
                // An unrecognised token ends only this call, because its width cannot be known.
                // Cells collected before this point stay in collected, and any caller scanning an
                // outer stream carries on with its own tokens.
                default:
                    return;
            }
        }
    }
}
