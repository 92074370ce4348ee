/*
 * Walks a stream of one-byte token codes, each followed by a payload whose size the code fixes.
 * ShiftRowReferences moves stored row numbers by a delta in place. FindStringToken returns the
 * first inline UTF-16 string it finds. Both treat position -1 as "start after a 4-byte Int32
 * length at offset 0", use matching step sizes for the codes they share, and stop at the first
 * code they do not list. Where ShiftRowReferences rewrites a code, the new code has the same
 * payload size as the old one, so this walk and any later walk over the bytes stay aligned.
 */
using System;
using System.Text;

internal partial class RecordScanner {
    /// <summary>
    /// Rewrites row fields between position and end, changing bytes inside tokens. adjustLocal
    /// gates the codes that carry only rows. The 58 and 59 groups are gated on a sheet comparison
    /// instead and are checked whatever adjustLocal is. 1048575 is the upper bound every branch
    /// uses when writing or stepping a row.
    /// </summary>
    internal static void ShiftRowReferences(SheetModel sheet, bool adjustLocal, int startRow, int rowDelta, int firstColumn, int lastColumn, int position, int end, ref byte[] tokens) {
        int row = default;
        int lastRow = default;
        int sheetIndex = default;
        int length = default;
        ushort skip = default;
        bool rowRelative = default;
        bool firstRowRelative = default;
        bool lastRowRelative = default;
        byte token = default;
        byte option = default;

        // The token bytes follow a 4-byte Int32 count, so end is 4 plus that count. For example, a
        // count of 20 scans offsets 4 through 23. Any other position keeps the caller's end.
        if (position == -1) {
            position = 4;
            end = position + BitConverter.ToInt32(tokens, 0);
        }

        while (position < end) {
            token = tokens[position];
            switch (token) {
                // Only rows at or after startRow move. A row of 1048570 with rowDelta 10 gives
                // 1048580, which is clamped to 1048575. The payload is 6 bytes, so the walk
                // advances 7 whether or not the row changed.
                case 1:
                case 2:
                    if (adjustLocal) {
                        row = BitConverter.ToInt32(tokens, position + 1);
                        if (row >= startRow) {
                            row += rowDelta;
                            if (row > 1048575) {
                                row = 1048575;
                            }

                            ValueCodec.anuf(tokens, position + 1, row, 0, false, false);
                        }
                    }

                    position += 7;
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
                    // Codes 3 to 22 have no payload and take one byte.
                    position++;
                    break;
                // A 2-byte character count follows, then that many 2-byte characters. This is the
                // text FindStringToken decodes. A count of 5 advances 1 + 2 + 10 = 13.
                case 23:
                    length = BitConverter.ToUInt16(tokens, position + 1);
                    position += length * 2 + 3;
                    break;
                case 25:
                    option = tokens[position + 1];
                    if (option == 4) {
                        skip = BitConverter.ToUInt16(tokens, position + 2);
                        // With option 4 the 2-byte count at position + 2 gives count + 1 two-byte
                        // offsets; a count of 10 advances 26. FindStringToken reads the first
                        // offset at position + 4 and adds 4.
                        position += 2 * skip + 6;
                    } else {
                        position += 4;
                    }

                    break;
                // From here to code 125, codes with no row to change are stepped over by fixed
                // sizes that must agree with FindStringToken's table.
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    position += 3;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    position += 5;
                    break;
                // This group holds 40, 42, 72, 74, 104 and 106, the codes the 36 and 44 groups are
                // rewritten into, so rewritten tokens keep their 7-byte stride.
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 42:
                case 57:
                case 72:
                case 74:
                case 89:
                case 104:
                case 106:
                case 121:
                    position += 7;
                    break;
                case 31:
                case 60:
                case 92:
                case 124:
                    position += 9;
                    break;
                case 43:
                case 75:
                case 107:
                    position += 13;
                    break;
                case 32:
                case 61:
                case 64:
                case 93:
                case 96:
                case 125:
                    position += 15;
                    break;
                case 36:
                case 68:
                case 100:
                    // The single & evaluates IsBit7Set even when adjustLocal is false. The row is
                    // stepped only if bit 7 of the byte at position + 6 is set. When
                    // TryStepBounded returns true, the code rises by 6 (36 to 42) and the stored
                    // row is left as it was. Otherwise the row it produced is written back.
                    if (adjustLocal & IsBit7Set(tokens[position + 6])) {
                        row = BitConverter.ToInt32(tokens, position + 1);
                        if (TryStepBounded(startRow, rowDelta, ref row, 1048575)) {
                            tokens[position] = (byte)(tokens[position] + 6);
                        } else {
                            ValueCodec.anuf(tokens, position + 1, row, 0, false, false);
                        }
                    }

                    position += 7;
                    break;
                case 37:
                case 69:
                case 101:
                    // Two rows, at position + 1 and position + 5, are stepped together by
                    // TryStepPair with the flag bytes at + 10 and + 12. Success turns 37 into 43,
                    // 69 into 75 or 101 into 107. Otherwise both rows are written back.
                    if (adjustLocal) {
                        row = BitConverter.ToInt32(tokens, position + 1);
                        lastRow = BitConverter.ToInt32(tokens, position + 5);
                        if (TryStepPair(startRow, rowDelta, ref row, tokens[position + 10], ref lastRow, tokens[position + 12], 1048575)) {
                            tokens[position] = (byte)(tokens[position] + 6);
                        } else {
                            ValueCodec.anuf(tokens, position + 1, row, 0, false, false);
                            ValueCodec.anuf(tokens, position + 5, lastRow, 0, false, false);
                        }
                    }

                    position += 13;
                    break;
                case 44:
                case 76:
                case 108:
                    // The row is read through ValueCodec.anue with startRow and the flag byte. It
                    // is written back through anuf with startRow and the negated bit-7 flag,
                    // whereas codes 1, 2 and 36 pass 0 and false. On success the code drops by 2,
                    // for example 44 to 42.
                    if (adjustLocal) {
                        rowRelative = IsBit7Set(tokens[position + 6]);
                        row = ValueCodec.anue(tokens, position + 1, startRow, tokens[position + 6]);
                        if (TryStepBounded(startRow, rowDelta, ref row, 1048575)) {
                            tokens[position] = (byte)(tokens[position] - 2);
                        } else {
                            ValueCodec.anuf(tokens, position + 1, row, startRow, !rowRelative, true);
                        }
                    }

                    position += 7;
                    break;
                case 45:
                case 77:
                case 109:
                    if (adjustLocal) {
                        // Both flags are taken before the rows are read so that the same flags
                        // drive the write-back. TryStepRange success lowers the code by 2, for
                        // example 45 to 43.
                        firstRowRelative = IsBit7Set(tokens[position + 10]);
                        lastRowRelative = IsBit7Set(tokens[position + 12]);
                        row = ValueCodec.anue(tokens, position + 1, startRow, tokens[position + 10]);
                        lastRow = ValueCodec.anue(tokens, position + 5, startRow, tokens[position + 12]);
                        if (TryStepRange(startRow, rowDelta, ref row, ref lastRow, 1048575)) {
                            tokens[position] = (byte)(tokens[position] - 2);
                        } else {
                            ValueCodec.anuf(tokens, position + 1, row, startRow, !firstRowRelative, true);
                            ValueCodec.anuf(tokens, position + 5, lastRow, startRow, !lastRowRelative, true);
                        }
                    }

                    position += 13;
                    break;
                case 58:
                case 90:
                case 122:
                    // A 2-byte sheet index sits at + 1 and the row at + 3. The row changes only
                    // when sheet.lho().suf().lyk(sheetIndex) equals sheet.ljz() and bit 7 of the
                    // byte at + 8 is set. Success raises the code by 2, for example 58 to 60.
                    sheetIndex = BitConverter.ToUInt16(tokens, position + 1);
                    if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz() && IsBit7Set(tokens[position + 8])) {
                        row = BitConverter.ToInt32(tokens, position + 3);
                        if (TryStepBounded(startRow, rowDelta, ref row, 1048575)) {
                            tokens[position] = (byte)(tokens[position] + 2);
                        } else {
                            ValueCodec.anuf(tokens, position + 3, row, 0, false, false);
                        }
                    }

                    position += 9;
                    break;
                case 59:
                case 91:
                case 123:
                    // This is the two-row form, with rows at + 3 and + 7 and flags at + 12 and +
                    // 14 handed to TryStepPair. There is no bit-7 check before stepping. Success
                    // raises 59 to 61.
                    sheetIndex = BitConverter.ToUInt16(tokens, position + 1);
                    if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz()) {
                        row = BitConverter.ToInt32(tokens, position + 3);
                        lastRow = BitConverter.ToInt32(tokens, position + 7);
                        if (TryStepPair(startRow, rowDelta, ref row, tokens[position + 12], ref lastRow, tokens[position + 14], 1048575)) {
                            tokens[position] = (byte)(tokens[position] + 2);
                        } else {
                            ValueCodec.anuf(tokens, position + 3, row, 0, false, false);
                            ValueCodec.anuf(tokens, position + 7, lastRow, 0, false, false);
                        }
                    }

                    position += 15;
                    break;
                // An unlisted code ends the walk at once, leaving that byte and all later bytes
                // unchanged.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Returns the text of the first code-23 token reached, or null if end or an unlisted code
    /// comes first. With an explicit position, end starts as tokens.Length, so the scan may run to
    /// the array's end.
    /// </summary>
    internal static string FindStringToken(byte[] tokens, int position) {
        int end = default;
        int length = default;
        ushort skip = default;
        byte token = default;
        byte extended = default;
        byte option = default;

        end = tokens.Length;
        if (position == -1) {
            position = 4;
            end = position + BitConverter.ToInt32(tokens, 0);
        }

        while (position < end) {
            token = tokens[position];
            switch (token) {
                // Row-carrying codes are only skipped here, using the sizes ShiftRowReferences
                // uses for them.
                case 1:
                case 2:
                case 36:
                case 40:
                case 42:
                case 44:
                case 57:
                case 68:
                case 72:
                case 74:
                case 76:
                case 89:
                case 100:
                case 104:
                case 106:
                case 108:
                case 121:
                    position += 7;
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
                    position++;
                    break;
                case 23:
                    length = BitConverter.ToUInt16(tokens, position + 1);
                    // The count is in characters, so 2 * length bytes follow the 3-byte head. A
                    // count of 4 decodes bytes position + 3 through position + 10 with
                    // Encoding.Unicode.
                    return Encoding.Unicode.GetString(tokens, position + 3, 2 * length);
                case 24:
                    // Code 24 has a sub-code at position + 1. Sub-code 25 takes 14 bytes and 29
                    // takes 5. Any other value takes just the code byte, so the sub-code byte is
                    // read next as a new code.
                    extended = tokens[position + 1];
                    if (extended == 25) {
                        position += 14;
                    } else if (extended == 29) {
                        position += 5;
                    } else {
                        position++;
                    }

                    break;
                case 25:
                    option = tokens[position + 1];
                    if (option == 4) {
                        skip = BitConverter.ToUInt16(tokens, position + 4);
                        position += skip + 4;
                    } else {
                        position += 4;
                    }

                    break;
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    position += 3;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    position += 5;
                    break;
                case 31:
                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    position += 9;
                    break;
                case 37:
                case 43:
                case 45:
                case 69:
                case 75:
                case 77:
                case 101:
                case 107:
                case 109:
                    position += 13;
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
                    position += 15;
                    break;
                default:
                    // Stops without a result because the size of an unknown code's payload cannot
                    // be known.
                    return null;
            }
        }

        return null;
    }
}
