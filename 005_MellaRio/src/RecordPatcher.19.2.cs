/*
 * Walks a length-bounded stream of tokens and edits it in place. Each token's first byte decides
 * how many bytes to step over, and only the cell and area references it finds are rewritten. A
 * reference wholly inside the source block of range (rows aedv to aedw, columns aedx to aedy) is
 * shifted by the offset that carries the block's top-left corner to destRow, destColumn. A
 * reference wholly inside the destination block instead keeps its coordinates but has its token
 * byte raised: by 6 for the plain forms and by 2 for the sheet-qualified forms. Scanning stops at
 * the first unknown token byte, or when a checked token would run past end.
 */
using System;

internal partial class RecordPatcher {
    /// <summary>
    /// Callers either pass explicit offset and end, or pass an offset of -1 to have the bounds read
    /// from the data itself; data is changed in place and nothing is returned.
    /// </summary>
    internal static void RewriteCommands(CellRange4 range, int destRow, int destColumn, WorkbookContext context, bool updateReferences, byte[] data, int offset, int end) {
        // With offset -1 the first two bytes hold a 16-bit length, so tokens run from byte 2 to 2
        // + length; a buffer shorter than 2 bytes holds no such length and is left alone.
        if (offset == -1) {
            if (data.Length < 2) {
                return;
            }
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }
        // Clamping keeps a length that claims more bytes than exist from leading reads past the
        // array; every bounds check below compares against this clamped end.
        if (end > data.Length) {
            end = data.Length;
        }
        // Last row and column of the destination block, which has the source block's size: rows 10
        // to 12 and columns 2 to 3 moved to destRow 20, destColumn 5 give destLastRow 22 and
        // destLastColumn 6.
        int destLastRow = destRow + range.aedw - range.aedv;
        int destLastColumn = destColumn + range.aedy - range.aedx;
        while (offset < end) {
            byte token = data[offset];
            switch (token) {
                // Fixed-size tokens carry nothing to adjust and are only stepped over; the loop
                // condition ends the scan once offset reaches end.
                case 1:
                case 2:
                    offset += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                // The byte at +1 is a length, and a nonzero byte at +2 doubles it: with length 5
                // the token spans 13 bytes when that byte is set and 8 when it is zero, counting
                // the 3 header bytes.
                case 23: {
                    if (offset + 3 > end) {
                        return;
                    }
                    byte length = data[offset + 1];
                    if (data[offset + 2] != 0) {
                        offset += (ushort)(length * 2 + 3);
                    }
                    else {
                        offset += (ushort)(length + 3);
                    }
                    break;
                }
                case 25: {
                    if (offset + 4 > end) {
                        return;
                    }
                    byte attribute = data[offset + 1];
                    // For attribute 4, a 16-bit count at +2 gives count + 1 two-byte offsets after
                    // the 4 bytes, so the table that trails this attribute is stepped over too.
                    // Every other attribute is 4 bytes long.
                    if (attribute == 4) {
                        // With a count of 3 this steps 2 * 3 + 6 = 12 bytes, the 4-byte attribute
                        // plus four 2-byte offsets.
                        ushort skip = BitConverter.ToUInt16(data, offset + 2);
                        offset += 2 * skip + 6;
                    }
                    else {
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
                case 41:
                case 73:
                case 105:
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
                    offset += 5;
                    break;
                // Single-cell reference with a 16-bit row at +1 and a column byte at +3; it is
                // only examined when updateReferences is set, otherwise just skipped.
                case 36:
                case 68:
                case 100: {
                    if (offset + 5 > end) {
                        return;
                    }
                    if (updateReferences) {
                        int row = BitConverter.ToUInt16(data, offset + 1);
                        byte column = data[offset + 3];
                        // With the example block, a reference at row 11 column 3 becomes row 21
                        // column 6; the row is written back as 16 bits and the column as one byte,
                        // so larger results are truncated to those widths.
                        if (row >= range.aedv && row <= range.aedw && column >= range.aedx && column <= range.aedy) {
                            row = destRow + row - range.aedv;
                            column = (byte)(destColumn + column - range.aedx);
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 1, 2);
                            data[offset + 3] = column;
                        }
                        else if (row >= destRow && row <= destLastRow && column >= destColumn && column <= destLastColumn) {
                            data[offset] = (byte)(data[offset] + 6);
                        }
                    }
                    offset += 5;
                    break;
                }
                // Area reference with first and last rows at +1 and +3 and first and last columns
                // at +5 and +7; it moves only when the whole area lies inside the source block, so
                // an area that merely overlaps is left as it is.
                case 37:
                case 69:
                case 101: {
                    if (offset + 9 > end) {
                        return;
                    }
                    if (updateReferences) {
                        int firstRow = BitConverter.ToUInt16(data, offset + 1);
                        byte firstColumn = data[offset + 5];
                        int lastRow = BitConverter.ToUInt16(data, offset + 3);
                        byte lastColumn = data[offset + 7];
                        if (firstRow >= range.aedv && lastRow <= range.aedw && firstColumn >= range.aedx && lastColumn <= range.aedy) {
                            firstRow = destRow + firstRow - range.aedv;
                            firstColumn = (byte)(destColumn + firstColumn - range.aedx);
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, offset + 1, 2);
                            data[offset + 5] = firstColumn;
                            lastRow = destRow + lastRow - range.aedv;
                            lastColumn = (byte)(destColumn + lastColumn - range.aedx);
                            Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, offset + 3, 2);
                            data[offset + 7] = lastColumn;
                        }
                        else if (firstRow >= destRow && lastRow <= destLastRow && firstColumn >= destColumn && lastColumn <= destLastColumn) {
                            data[offset] = (byte)(data[offset] + 6);
                        }
                    }
                    offset += 9;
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
                    offset += 7;
                    break;
                case 42:
                case 44:
                case 74:
                case 76:
                case 106:
                case 108:
                    offset += 5;
                    break;
                case 43:
                case 75:
                case 107:
                case 45:
                case 77:
                case 109:
                    offset += 9;
                    break;
                case 57:
                case 89:
                case 121:
                case 60:
                case 92:
                case 124:
                    offset += 7;
                    break;
                // Sheet-qualified cell reference with a 16-bit sheet index at +1, row at +3 and
                // column at +5. Unlike the plain forms it is adjusted whether or not
                // updateReferences is set, but only when the index resolved through
                // context.lnj().tcx().meh equals context.lpx().
                case 58:
                case 90:
                case 122: {
                    if (offset + 7 > end) {
                        return;
                    }
                    int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (context.lnj().tcx().meh(sheetIndex) == context.lpx()) {
                        int row = BitConverter.ToUInt16(data, offset + 3);
                        byte column = data[offset + 5];
                        if (row >= range.aedv && row <= range.aedw && column >= range.aedx && column <= range.aedy) {
                            row = destRow + row - range.aedv;
                            column = (byte)(destColumn + column - range.aedx);
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 3, 2);
                            data[offset + 5] = column;
                        }
                        else if (row >= destRow && row <= destLastRow && column >= destColumn && column <= destLastColumn) {
                            // Adding 2 turns 58, 90 or 122 into 60, 92 or 124, which this switch
                            // skips as a 7-byte token.
                            data[offset] = (byte)(data[offset] + 2);
                        }
                    }
                    offset += 7;
                    break;
                }
                // Sheet-qualified area with the sheet index at +1, rows at +3 and +5 and columns
                // at +7 and +9; it follows the same whole-area rule as the plain area form.
                case 59:
                case 91:
                case 123: {
                    if (offset + 11 > end) {
                        return;
                    }
                    int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (context.lnj().tcx().meh(sheetIndex) == context.lpx()) {
                        int firstRow = BitConverter.ToUInt16(data, offset + 3);
                        byte firstColumn = data[offset + 7];
                        int lastRow = BitConverter.ToUInt16(data, offset + 5);
                        byte lastColumn = data[offset + 9];
                        if (firstRow >= range.aedv && lastRow <= range.aedw && firstColumn >= range.aedx && lastColumn <= range.aedy) {
                            firstRow = destRow + firstRow - range.aedv;
                            firstColumn = (byte)(destColumn + firstColumn - range.aedx);
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, offset + 3, 2);
                            data[offset + 7] = firstColumn;
                            lastRow = destRow + lastRow - range.aedv;
                            lastColumn = (byte)(destColumn + lastColumn - range.aedx);
                            Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, offset + 5, 2);
                            data[offset + 9] = lastColumn;
                        }
                        else if (firstRow >= destRow && lastRow <= destLastRow && firstColumn >= destColumn && lastColumn <= destLastColumn) {
                            // 59, 91 or 123 become 61, 93 or 125, which this switch skips as an
                            // 11-byte token.
                            data[offset] = (byte)(data[offset] + 2);
                        }
                    }
                    offset += 11;
                    break;
                }
                case 61:
                case 93:
                case 125:
                    offset += 11;
                    break;
                // An unrecognized token byte ends the scan, because its length is unknown and no
                // later token could be located.
                default:
                    return;
            }
        }
    }
}
