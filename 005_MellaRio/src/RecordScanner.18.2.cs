/*
 * Shifts cell references inside a token byte stream, rewriting the array in place, for a rectangle
 * of cells moved to a new top-left corner. Each pass of the loop reads one token byte and either
 * skips its payload or, for the single-cell and area reference groups, rewrites the row and column
 * fields. A reference lying wholly inside the source rectangle is shifted by the same offset as
 * the block. A reference already inside the destination rectangle instead has its token byte
 * raised, by 6 or by 2. Scanning stops at end or at the first token the switch does not list.
 */
using System;

internal partial class RecordScanner {
    /// <summary>
    /// When offset is -1, data must start with its own 16-bit length. Otherwise the caller gives
    /// the window from offset up to, but not including, end. The bounds fields are used as follows:
    /// acpk and acpl bound rows, and acpm and acpn bound columns.
    /// </summary>
    internal static void RelocateRecords(CellRange4 source, int destRow, int destColumn, RecordContext context, bool adjustLocalReferences, byte[] data, int offset, int end) {
        int row;
        byte column;
        int sheetIndex;
        int lastRow;
        int lastColumn;
        byte length;
        byte token;
        byte attrType;
        ushort chooseCount;

        // For example, a prefix of 10 gives offset 2 and end 12, so bytes 2 to 11 are scanned.
        if (offset == -1) {
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }

        // This is the destination rectangle, the same size as the source. For example, source rows
        // 5..7 with destRow 20 give destLastRow 22.
        int destLastRow = destRow + source.acpl - source.acpk;
        int destLastColumn = destColumn + source.acpn - source.acpm;

        while (offset < end) {
            token = data[offset];

            // Tokens 3 to 22 carry no payload, so only the token byte is skipped.
            if (token >= 3 && token <= 22) {
                offset++;
                continue;
            }

            switch (token) {
            case 1:
            case 2:
                offset += 5;
                break;
            case 23:
                // The size comes from the length byte, and a nonzero flag byte doubles it. For
                // example, length 4 with flag 1 skips 4*2+3 = 11 bytes, and with flag 0 it skips
                // 7.
                length = data[offset + 1];
                if (data[offset + 2] != 0) {
                    offset += (ushort)(length * 2 + 3);
                } else {
                    offset += (ushort)(length + 3);
                }
                break;
            case 25:
                attrType = data[offset + 1];
                // Subtype 4 stores a count, followed by that many 2-byte entries. A count of 3
                // skips 2*3+6 = 12 bytes; any other subtype skips 4.
                if (attrType == 4) {
                    chooseCount = BitConverter.ToUInt16(data, offset + 2);
                    offset += 2 * chooseCount + 6;
                } else {
                    offset += 4;
                }
                break;
            case 28:
            case 29:
                offset += 2;
                break;
            case 30:
            case 33:
            case 65:
            case 97:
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
            case 36:
            case 68:
            case 100:
                // The row is at +1 and the column at +3. Without adjustLocalReferences the token
                // is only skipped.
                if (adjustLocalReferences) {
                    row = BitConverter.ToUInt16(data, offset + 1);
                    column = data[offset + 3];
                    // Take source rows 5..7 and columns 1..2, with the destination at row 20,
                    // column 4. A reference to row 6, column 2 becomes row 21, column 5. The casts
                    // keep only the low bits, so a column past 255 wraps. BitConverter reads and
                    // writes in the same byte order.
                    if (row >= source.acpk && row <= source.acpl && column >= source.acpm && column <= source.acpn) {
                        row = destRow + row - source.acpk;
                        column = (byte)(destColumn + column - source.acpm);
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 1, 2);
                        data[offset + 3] = column;
                    } else if (row >= destRow && row <= destLastRow && column >= destColumn && column <= destLastColumn) {
                        // Raising 36 to 42 (and 68 to 74, or 100 to 106) picks a case that also
                        // skips 5 bytes, so later tokens stay aligned.
                        data[offset] = (byte)(data[offset] + 6);
                    }
                }
                offset += 5;
                break;
            case 37:
            case 69:
            case 101:
                if (adjustLocalReferences) {
                    row = BitConverter.ToUInt16(data, offset + 1);
                    column = data[offset + 5];
                    lastRow = BitConverter.ToUInt16(data, offset + 3);
                    lastColumn = data[offset + 7];
                    // Rows sit at +1 and +3, and columns at +5 and +7. An area counts as inside
                    // only if its first corner is at or past the lower bounds and its last corner
                    // is at or before the upper bounds.
                    if (row >= source.acpk && lastRow <= source.acpl && column >= source.acpm && lastColumn <= source.acpn) {
                        row = destRow + row - source.acpk;
                        column = (byte)(destColumn + column - source.acpm);
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 1, 2);
                        data[offset + 5] = column;
                        lastRow = destRow + lastRow - source.acpk;
                        lastColumn = (byte)(destColumn + lastColumn - source.acpm);
                        Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, offset + 3, 2);
                        data[offset + 7] = (byte)lastColumn;
                    } else if (row >= destRow && lastRow <= destLastRow && column >= destColumn && lastColumn <= destLastColumn) {
                        // 37 becomes 43, and 43 is skipped by 9 bytes just like 37, so the stream
                        // length stays the same.
                        data[offset] = (byte)(data[offset] + 6);
                    }
                }
                offset += 9;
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
                offset += 7;
                break;
            case 41:
            case 73:
            case 105:
                offset += 3;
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
                offset += 9;
                break;
            case 45:
            case 77:
            case 109:
                offset += 9;
                break;
            case 57:
            case 89:
            case 121:
                offset += 7;
                break;
            case 58:
            case 90:
            case 122:
                // These tokens are handled whatever adjustLocalReferences says. Instead they are
                // changed only when the sheet index at +1 resolves through the context to the same
                // value that kws() returns.
                sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                if (context.kuf().sft().llb(sheetIndex) == context.kws()) {
                    row = BitConverter.ToUInt16(data, offset + 3);
                    column = data[offset + 5];
                    if (row >= source.acpk && row <= source.acpl && column >= source.acpm && column <= source.acpn) {
                        row = destRow + row - source.acpk;
                        column = (byte)(destColumn + column - source.acpm);
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 3, 2);
                        data[offset + 5] = column;
                    } else if (row >= destRow && row <= destLastRow && column >= destColumn && column <= destLastColumn) {
                        // 58 becomes 60, and both skip 7 bytes, so the layout is kept.
                        data[offset] = (byte)(data[offset] + 2);
                    }
                }
                offset += 7;
                break;
            case 59:
            case 91:
            case 123:
                sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                // The layout has the row at +3 and the last row at +5, then the column at +7 and
                // the last column at +9. The token size is 11.
                if (context.kuf().sft().llb(sheetIndex) == context.kws()) {
                    row = BitConverter.ToUInt16(data, offset + 3);
                    column = data[offset + 7];
                    lastRow = BitConverter.ToUInt16(data, offset + 5);
                    lastColumn = data[offset + 9];
                    if (row >= source.acpk && lastRow <= source.acpl && column >= source.acpm && lastColumn <= source.acpn) {
                        row = destRow + row - source.acpk;
                        column = (byte)(destColumn + column - source.acpm);
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 3, 2);
                        data[offset + 7] = column;
                        lastRow = destRow + lastRow - source.acpk;
                        lastColumn = (byte)(destColumn + lastColumn - source.acpm);
                        Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, offset + 5, 2);
                        data[offset + 9] = (byte)lastColumn;
                    } else if (row >= destRow && lastRow <= destLastRow && column >= destColumn && lastColumn <= destLastColumn) {
                        // 59 becomes 61, and both skip 11 bytes.
                        data[offset] = (byte)(data[offset] + 2);
                    }
                }
                offset += 11;
                break;
            case 60:
            case 92:
            case 124:
                offset += 7;
                break;
            case 61:
            case 93:
            case 125:
                offset += 11;
                break;
            default:
                // An unlisted token ends the scan, so any bytes after it are left unchanged.
                return;
            }
        }
    }
}
