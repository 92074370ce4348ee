/*
 * Scans a length-prefixed or bounded byte stream of tokens, stepping over each token by a fixed
 * size or by a size read from the token's own bytes, to answer a yes/no question. WalkRecords
 * reports whether the stream refers to a target row and column, either directly, by inclusive
 * range, by a sheet-indexed token whose index equals sheetRef, or by a name index present in
 * names. Its token 1 case looks up a cell in the BlockTable and restarts the scan on that cell's
 * payload, using a shared visited set to stop on cycles. WalkTable instead reports whether any
 * sheet-indexed token resolves through the context to a value that differs from context.suj().
 * Both return false on reaching the end or on any unlisted token code.
 */
using System;
using System.Collections;

internal partial class BinaryRecordScanner {
    /// <summary>
    /// Entry point that starts the scan with no visited set, so each top-level call begins a fresh
    /// cycle check.
    /// </summary>
    internal static bool WalkRecords(int baseRow, int baseColumn, byte[] tokens, int start, int end, int row, int column, int sheetRef, BlockTable table, bool checkLocal, Hashtable names) {
        return WalkRecords(baseRow, baseColumn, tokens, start, end, row, column, sheetRef, table, checkLocal, names, null);
    }

    /// <summary>
    /// The visited set is shared by the whole chain of recursive calls, so a cell reached twice is
    /// detected even several payloads deep.
    /// </summary>
    private static bool WalkRecords(int baseRow, int baseColumn, byte[] tokens, int start, int end, int row, int column, int sheetRef, BlockTable table, bool checkLocal, Hashtable names, Hashtable visited) {
        // Runs before every scan, including each recursive one on a cell payload.
        table.Settings();
        int pos = start;
        // A start of -1 means the stream begins with its own 16-bit length. For example, a prefix
        // of 10 gives pos 2 and end 12.
        if (pos == -1) {
            pos = 2;
            end = BitConverter.ToUInt16(tokens, 0) + 2;
        }
        // Clamps end so that a length prefix larger than the array cannot move the scan past the
        // last byte.
        if (end > tokens.Length) {
            end = tokens.Length;
        }
        int firstRow, lastRow, firstColumn, lastColumn, refIndex;
        while (pos < end) {
            byte token = tokens[pos];
            switch (token) {
            case 1: {
                    // The row is 16-bit at pos+1 and the column one byte at pos+3. A missing cell
                    // skips the 5-byte token and scanning continues.
                    firstRow = BitConverter.ToUInt16(tokens, pos + 1);
                    firstColumn = tokens[pos + 3];
                    Cell2 cell = table.afqo(firstRow, firstColumn);
                    if (cell == null) {
                        pos += 5;
                        break;
                    }
                    // The column is a single byte, below 256, so each row and column pair gives a
                    // distinct key. For example, row 3 and column 5 give 773.
                    int cellKey = firstRow * 256 + firstColumn;
                    if (visited == null) {
                        visited = new Hashtable();
                    }
                    // A cell already followed ends this branch with false instead of recursing
                    // forever.
                    if (visited.ContainsKey(cellKey)) {
                        return false;
                    }
                    visited.Add(cellKey, null);
                    Payload payload = cell.tto();
                    tokens = payload.adft();
                    // Scanning switches to the cell's payload, which must carry its own length
                    // prefix because -1 is passed. The remaining bytes of the current stream are
                    // not scanned.
                    return WalkRecords(baseRow, baseColumn, tokens, -1, -1, row, column, sheetRef, table, checkLocal, names, visited);
                }
            // Codes 3 to 22 are one byte long with no operands.
            case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
            case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
            case 19: case 20: case 21: case 22:
                pos++;
                break;
            // The length byte is at pos+1 and a flag byte at pos+2. A nonzero flag doubles the
            // data width. For example, length 4 skips 11 bytes with the flag set and 7 bytes
            // without it.
            case 23: {
                    byte length = tokens[pos + 1];
                    if (tokens[pos + 2] != 0) {
                        pos += (ushort)(length * 2 + 3);
                    } else {
                        pos += (ushort)(length + 3);
                    }
                    break;
                }
            // The sub-code at pos+1 decides the size: 14 bytes for 25, 6 bytes for 29, otherwise 1
            // byte.
            case 24:
                if (tokens[pos + 1] == 25) {
                    pos += 14;
                } else if (tokens[pos + 1] == 29) {
                    pos += 6;
                } else {
                    pos++;
                }
                break;
            case 25:
                // With sub-code 4 the token carries a 16-bit count at pos+2, and the skip is the
                // 4 header bytes plus count+1 two-byte offsets.
                if (tokens[pos + 1] == 4) {
                    // For example, a count of 2 skips 2 * 2 + 6 = 10 bytes.
                    pos += BitConverter.ToUInt16(tokens, pos + 2) * 2 + 6;
                } else {
                    pos += 4;
                }
                break;
            case 28: case 29:
                pos += 2;
                break;
            case 30: case 33: case 65: case 97:
            case 41: case 73: case 105:
                pos += 3;
                break;
            case 31:
            case 43: case 75: case 107:
                pos += 9;
                break;
            case 32: case 64: case 96:
                pos += 8;
                break;
            case 34: case 66: case 98:
                pos += 4;
                break;
            case 35: case 67: case 99: {
                    // The stored index is one-based and becomes zero-based before the lookup. A
                    // missing key gives null from the Hashtable indexer, so only names present in
                    // the table with a non-null value produce true.
                    int nameIndex = BitConverter.ToUInt16(tokens, pos + 1) - 1;
                    if (names[nameIndex] != null) {
                        return true;
                    }
                    pos += 5;
                    break;
                }
            case 36: case 68: case 100:
                // Tokens without a sheet index are compared only when checkLocal is set. Otherwise
                // they are just skipped.
                if (checkLocal) {
                    firstRow = BitConverter.ToUInt16(tokens, pos + 1);
                    firstColumn = tokens[pos + 3];
                    if (firstRow == row && firstColumn == column) {
                        return true;
                    }
                }
                pos += 5;
                break;
            case 37: case 69: case 101:
                if (checkLocal) {
                    firstRow = BitConverter.ToUInt16(tokens, pos + 1);
                    lastRow = BitConverter.ToUInt16(tokens, pos + 3);
                    firstColumn = tokens[pos + 5];
                    lastColumn = tokens[pos + 7];
                    // The bounds are inclusive on both ends. For example, rows 2 to 4 match row 4.
                    if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn) {
                        return true;
                    }
                }
                pos += 9;
                break;
            case 38: case 70: case 102:
            case 39: case 71: case 103:
            case 40: case 72: case 104:
            case 57: case 89: case 121:
            case 60: case 92: case 124:
                pos += 7;
                break;
            case 42: case 74: case 106:
                pos += 5;
                break;
            case 44: case 76: case 108:
                if (checkLocal) {
                    // The row and column are not read directly. RefNameFormatter computes them
                    // from the stored bytes, the base position and the byte at pos+4.
                    firstRow = RefNameFormatter.awmz(tokens, pos + 1, baseRow, tokens[pos + 4]);
                    firstColumn = RefNameFormatter.awmy(tokens, pos + 3, baseColumn, tokens[pos + 4]);
                    if (firstRow == row && firstColumn == column) {
                        return true;
                    }
                }
                pos += 5;
                break;
            case 45: case 77: case 109:
                if (checkLocal) {
                    // The byte at pos+6 applies to the first row and first column, and the byte at
                    // pos+8 to the last row and last column.
                    firstRow = RefNameFormatter.awmz(tokens, pos + 1, baseRow, tokens[pos + 6]);
                    lastRow = RefNameFormatter.awmz(tokens, pos + 3, baseRow, tokens[pos + 8]);
                    firstColumn = RefNameFormatter.awmy(tokens, pos + 5, baseColumn, tokens[pos + 6]);
                    lastColumn = RefNameFormatter.awmy(tokens, pos + 7, baseColumn, tokens[pos + 8]);
                    if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn) {
                        return true;
                    }
                }
                pos += 9;
                break;
            case 58: case 90: case 122:
                // Sheet-indexed tokens are checked whatever checkLocal says, but only when their
                // 16-bit index equals sheetRef.
                refIndex = BitConverter.ToUInt16(tokens, pos + 1);
                if (refIndex == sheetRef) {
                    firstRow = BitConverter.ToUInt16(tokens, pos + 3);
                    firstColumn = tokens[pos + 5];
                    if (firstRow == row && firstColumn == column) {
                        return true;
                    }
                }
                pos += 7;
                break;
            case 59: case 91: case 123:
                refIndex = BitConverter.ToUInt16(tokens, pos + 1);
                if (refIndex == sheetRef) {
                    firstRow = BitConverter.ToUInt16(tokens, pos + 3);
                    lastRow = BitConverter.ToUInt16(tokens, pos + 5);
                    firstColumn = tokens[pos + 7];
                    lastColumn = tokens[pos + 9];
                    if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn) {
                        return true;
                    }
                }
                pos += 11;
                break;
            // These 11-byte tokens are skipped without any comparison.
            case 61: case 93: case 125:
                pos += 11;
                break;
            // An unlisted code gives no known size, so the scan cannot continue and reports no
            // match.
            default:
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the same stepping and length-prefix rules as WalkRecords but never follows cells. It is
    /// true as soon as one sheet-indexed token resolves to something other than context.suj().
    /// </summary>
    internal static bool WalkTable(byte[] tokens, int start, int end, WorkbookContext2 context) {
        int pos = start;
        if (pos == -1) {
            pos = 2;
            end = BitConverter.ToUInt16(tokens, 0) + 2;
        }
        if (end > tokens.Length) {
            end = tokens.Length;
        }
        int refIndex;
        while (pos < end) {
            byte token = tokens[pos];
            switch (token) {
            // Token 1 is only skipped here and is never followed into another cell.
            case 1:
                pos += 5;
                break;
            case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
            case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
            case 19: case 20: case 21: case 22:
                pos++;
                break;
            case 23: {
                    byte length = tokens[pos + 1];
                    if (tokens[pos + 2] != 0) {
                        pos += (ushort)(length * 2 + 3);
                    } else {
                        pos += (ushort)(length + 3);
                    }
                    break;
                }
            case 24:
                if (tokens[pos + 1] == 25) {
                    pos += 14;
                } else if (tokens[pos + 1] == 29) {
                    pos += 6;
                } else {
                    pos++;
                }
                break;
            case 25:
                if (tokens[pos + 1] == 4) {
                    pos += BitConverter.ToUInt16(tokens, pos + 2) * 2 + 6;
                } else {
                    pos += 4;
                }
                break;
            case 28: case 29:
                pos += 2;
                break;
            case 30: case 33: case 65: case 97:
            case 41: case 73: case 105:
                pos += 3;
                break;
            case 31:
            // Range and relative tokens that WalkRecords inspects are skipped here by size alone.
            case 37: case 69: case 101:
            case 43: case 75: case 107:
            case 45: case 77: case 109:
                pos += 9;
                break;
            case 32: case 64: case 96:
                pos += 8;
                break;
            case 34: case 66: case 98:
                pos += 4;
                break;
            case 35: case 67: case 99:
            case 36: case 68: case 100:
            case 42: case 74: case 106:
            case 44: case 76: case 108:
                pos += 5;
                break;
            case 38: case 70: case 102:
            case 39: case 71: case 103:
            case 40: case 72: case 104:
                pos += 7;
                break;
            case 57: case 89: case 121:
            case 58: case 90: case 122:
            case 60: case 92: case 124:
                // The 16-bit index at pos+1 goes through context.suf().lyl before the comparison.
                // The first mismatch ends the scan with true.
                refIndex = BitConverter.ToUInt16(tokens, pos + 1);
                if (context.suf().lyl(refIndex) != context.suj()) {
                    return true;
                }
                pos += 7;
                break;
            case 59: case 91: case 123:
            case 61: case 93: case 125:
                // These tokens use the same index check but occupy 11 bytes.
                refIndex = BitConverter.ToUInt16(tokens, pos + 1);
                if (context.suf().lyl(refIndex) != context.suj()) {
                    return true;
                }
                pos += 11;
                break;
            default:
                return false;
            }
        }
        // Reaching the end without a mismatch means no token pointed elsewhere.
        return false;
    }
}
