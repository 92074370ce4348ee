/*
 * Walks a stream of one-byte tokens, each followed by an operand whose length is fixed by the
 * token or, for tokens 23 and 25, by a count inside the operand. RemapSpriteRecords uses that
 * length table to shift cell positions in place: positions inside the source block move by the
 * same amount the block moves to targetRow/targetColumn, and positions already inside the
 * destination block get their token byte raised. IsWellFormedStream walks with the same table to
 * look for one of six tokens. Both methods stop at the first token missing from their table.
 */
using System;

internal partial class RecordScanner {
    /// <summary>
    /// Changes data in place without changing any operand length, so the stream keeps its size and
    /// offsets into it stay valid. Pass offset -1 for a stream that starts with a length prefix, or
    /// a start offset and an exclusive end to scan a slice.
    /// </summary>
    internal static void RemapSpriteRecords(Bounds2 source, int targetRow, int targetColumn, SheetModel sheet, bool remapLocal, byte[] data, int offset, int end) {
        int row;
        int column;
        int lastRow;
        int lastColumn;
        int sheetIndex;
        int count;
        // With -1, data begins with an Int32 byte count of the tokens that follow, so the scan
        // runs from 4 to 4 + count; for example, a prefix of 20 gives end 24.
        if (offset == -1) {
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }
        // Destination bounds keep the source block's size: source rows 10..12 and columns 2..4
        // with a target of (20, 5) give targetLastRow 22 and targetLastColumn 7.
        int targetLastRow = targetRow + source.adfg - source.adff;
        int targetLastColumn = targetColumn + source.adfi - source.adfh;
        while (offset < end) {
            byte token = data[offset];
            switch (token) {
            case 1:
            case 2:
            case 38:
            case 39:
            case 70:
            case 71:
            case 102:
            case 103:
            case 40:
            case 42:
            case 44:
            case 57:
            case 72:
            case 74:
            case 76:
            case 89:
            case 104:
            case 106:
            case 108:
            case 121:
                // These 7-byte tokens are skipped unchanged; they include the values that 36, 68
                // and 100 are raised to below, so a stream that has already been retagged still
                // walks in step.
                offset += 7;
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
                // Single-byte tokens with no operand.
                offset++;
                break;
            case 23:
                // A 2-byte count, then count two-byte items: a count of 5 gives 3 + 10 = 13 bytes.
                count = BitConverter.ToUInt16(data, offset + 1);
                offset += count * 2 + 3;
                break;
            case 25:
                // A subtype byte of 4 means count + 1 two-byte offsets after a 4-byte header; other
                // subtypes are a fixed 4 bytes.
                if (data[offset + 1] == 4) {
                    count = BitConverter.ToUInt16(data, offset + 2);
                    offset += 2 * count + 6;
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
            case 41:
            case 65:
            case 73:
            case 97:
            case 105:
                offset += 3;
                break;
            case 31:
            case 60:
            case 92:
            case 124:
                offset += 9;
                break;
            case 32:
            case 61:
            case 64:
            case 93:
            case 96:
            case 125:
                offset += 15;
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
            case 43:
            case 45:
            case 75:
            case 77:
            case 107:
            case 109:
                offset += 13;
                break;
            case 36:
            case 68:
            case 100:
                // Operand is an Int32 row at +1 and a column read by ValueCodec.anue at +5; when
                // remapLocal is false the token is only skipped.
                if (remapLocal) {
                    row = BitConverter.ToInt32(data, offset + 1);
                    column = ValueCodec.anue(data, offset + 5);
                    // A position in the source block keeps its distance from the block's first row
                    // and column: in the example above, row 11 column 3 becomes row 21 column 6.
                    if (row >= source.adff && row <= source.adfg && column >= source.adfh && column <= source.adfi) {
                        ValueCodec.anuf(data, offset + 1, targetRow + row - source.adff, 0, false, false);
                        ValueCodec.anue(data, offset + 5, targetColumn + column - source.adfh, 0, false, false);
                    } else if (row >= targetRow && row <= targetLastRow && column >= targetColumn && column <= targetLastColumn) {
                        data[offset] = (byte)(data[offset] + 6);
                    }
                }
                offset += 7;
                break;
            case 37:
            case 69:
            case 101:
                // Area operand: first row at +1, last row at +5, first column at +9, last column
                // at +11. It moves only if it lies wholly inside the source block, and a retag
                // turns 37 into 43, which keeps the 13-byte length.
                if (remapLocal) {
                    row = BitConverter.ToInt32(data, offset + 1);
                    column = ValueCodec.anue(data, offset + 9);
                    lastRow = BitConverter.ToInt32(data, offset + 5);
                    lastColumn = ValueCodec.anue(data, offset + 11);
                    if (row >= source.adff && lastRow <= source.adfg && column >= source.adfh && lastColumn <= source.adfi) {
                        ValueCodec.anuf(data, offset + 1, targetRow + row - source.adff, 0, false, false);
                        ValueCodec.anue(data, offset + 9, targetColumn + column - source.adfh, 0, false, false);
                        ValueCodec.anuf(data, offset + 5, targetRow + lastRow - source.adff, 0, false, false);
                        ValueCodec.anue(data, offset + 11, targetColumn + lastColumn - source.adfh, 0, false, false);
                    } else if (row >= targetRow && lastRow <= targetLastRow && column >= targetColumn && lastColumn <= targetLastColumn) {
                        data[offset] = (byte)(data[offset] + 6);
                    }
                }
                offset += 13;
                break;
            case 58:
            case 90:
            case 122:
                sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                // The operand starts with a 2-byte sheet index. Row at +3 and column at +7 are
                // touched only when sheet.lho().suf().lyk resolves that index to the same value as
                // sheet.ljz(); operands with any other index pass through untouched.
                if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz()) {
                    row = BitConverter.ToInt32(data, offset + 3);
                    column = ValueCodec.anue(data, offset + 7);
                    if (row >= source.adff && row <= source.adfg && column >= source.adfh && column <= source.adfi) {
                        ValueCodec.anuf(data, offset + 3, targetRow + row - source.adff, 0, false, false);
                        ValueCodec.anue(data, offset + 7, targetColumn + column - source.adfh, 0, false, false);
                    } else if (row >= targetRow && row <= targetLastRow && column >= targetColumn && column <= targetLastColumn) {
                        // Here the retag adds 2 (58 becomes 60), another 9-byte token.
                        data[offset] = (byte)(data[offset] + 2);
                    }
                }
                offset += 9;
                break;
            case 59:
            case 91:
            case 123:
                sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                // Area form under the same sheet test: rows at +3 and +7, columns at +11 and +13.
                // A retag turns 59 into 61, which keeps the 15-byte length.
                if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz()) {
                    row = BitConverter.ToInt32(data, offset + 3);
                    column = ValueCodec.anue(data, offset + 11);
                    lastRow = BitConverter.ToInt32(data, offset + 7);
                    lastColumn = ValueCodec.anue(data, offset + 13);
                    if (row >= source.adff && lastRow <= source.adfg && column >= source.adfh && lastColumn <= source.adfi) {
                        ValueCodec.anuf(data, offset + 3, targetRow + row - source.adff, 0, false, false);
                        ValueCodec.anue(data, offset + 11, targetColumn + column - source.adfh, 0, false, false);
                        ValueCodec.anuf(data, offset + 7, targetRow + lastRow - source.adff, 0, false, false);
                        ValueCodec.anue(data, offset + 13, targetColumn + lastColumn - source.adfh, 0, false, false);
                    } else if (row >= targetRow && lastRow <= targetLastRow && column >= targetColumn && lastColumn <= targetLastColumn) {
                        data[offset] = (byte)(data[offset] + 2);
                    }
                }
                offset += 15;
                break;
            default:
                // An unlisted token ends the walk without error, leaving the rest of the stream
                // unscanned and unchanged.
                return;
            }
        }
    }

    /// <summary>
    /// Skips tokens using the same lengths as RemapSpriteRecords and returns true at the first 44,
    /// 45, 76, 77, 108 or 109 token. Returns false on an unlisted token or when end is reached
    /// without one. An offset of -1 selects the length-prefixed layout.
    /// </summary>
    internal static bool IsWellFormedStream(byte[] data, int offset, int end) {
        int count;
        if (offset == -1) {
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }
        while (offset < end) {
            byte token = data[offset];
            switch (token) {
            case 1:
            case 2:
            // Here the position-carrying tokens 36, 68 and 100 are only measured as 7-byte tokens,
            // since nothing is rewritten.
            case 36:
            case 38:
            case 39:
            case 70:
            case 71:
            case 102:
            case 103:
            case 40:
            case 42:
            case 57:
            case 68:
            case 72:
            case 74:
            case 89:
            case 100:
            case 104:
            case 106:
            case 121:
                offset += 7;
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
                offset++;
                break;
            case 23:
                count = BitConverter.ToUInt16(data, offset + 1);
                offset += count * 2 + 3;
                break;
            case 25:
                // The same two operand layouts as in RemapSpriteRecords: subtype 4 carries a
                // counted list, and any other subtype is 4 bytes.
                if (data[offset + 1] == 4) {
                    count = BitConverter.ToUInt16(data, offset + 2);
                    offset += 2 * count + 6;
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
            case 41:
            case 65:
            case 73:
            case 97:
            case 105:
                offset += 3;
                break;
            case 31:
            // The sheet-indexed tokens are measured like the others of their size: the 58 group
            // takes 9 bytes and the 59 group takes 15.
            case 58:
            case 60:
            case 90:
            case 92:
            case 122:
            case 124:
                offset += 9;
                break;
            case 32:
            case 59:
            case 61:
            case 64:
            case 91:
            case 93:
            case 96:
            case 123:
            case 125:
                offset += 15;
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
            case 37:
            case 43:
            case 69:
            case 75:
            case 101:
            case 107:
                offset += 13;
                break;
            case 44:
            case 45:
            case 76:
            case 77:
            case 108:
            case 109:
                return true;
            default:
                return false;
            }
        }
        // Reaching end without one of the six tokens counts as false, as does an empty range where
        // offset already equals end.
        return false;
    }
}
