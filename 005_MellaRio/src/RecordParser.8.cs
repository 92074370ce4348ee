internal partial class RecordParser {
    /// <summary>
    /// Walks a formula-style token stream from position up to end and, when shiftRows is set,
    /// rewrites row bytes of reference tokens in place inside data. Each token's size comes from
    /// its code: it is fixed for most codes and read from the token itself for codes 23 and 25. An
    /// unrecognised code stops the walk, and every byte after it is left unchanged.
    /// </summary>
    internal static void DecodeStream(Worksheet2 context, bool shiftRows, int firstRow, int rowCount, int baseRow, int maxRow, int position, int end, byte[] data) {
        int row;
        int lastRow;
        int sheetIndex;
        byte length;
        byte attribute;
        ushort skip;
        bool rowRelative;
        bool firstRelative;
        bool lastRelative;
        // A position of -1 means data begins with a 16-bit length prefix. Tokens then start at
        // offset 2, and end becomes 2 plus that length, so any end the caller passed is ignored.
        if (position == -1) {
            position = 2;
            end = position + System.BitConverter.ToUInt16(data, 0);
        }
        // The loop stops as soon as position reaches or passes end. A token that runs past end is
        // therefore the last one processed.
        while (position < end) {
            byte token = data[position];
            switch (token) {
            case 1:
                // Only rows at or after firstRow move, and the result is capped at 255. For
                // example, row 250 with rowCount 10 gives 260, which is written back as 255.
                if (shiftRows) {
                    row = data[position + 3];
                    if (row >= firstRow) {
                        row += rowCount;
                        if (row > 255) {
                            row = 255;
                        }
                        data[position + 3] = (byte)row;
                    }
                }
                position += 5;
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
                // These codes are single-byte tokens with no operand.
                position++;
                break;
            case 23:
                // The byte at +1 counts characters, and a nonzero byte at +2 means each character
                // takes two bytes. For example, length 4 with the flag set skips 4*2+3 = 11 bytes,
                // and 4+3 = 7 when the flag is clear.
                length = data[position + 1];
                if (data[position + 2] != 0) {
                    position += length * 2 + 3;
                } else {
                    position += length + 3;
                }
                break;
            case 25:
                attribute = data[position + 1];
                // For attribute 4, a 16-bit count read at +4 is added to the 4-byte step. Every
                // other attribute steps exactly 4 bytes.
                if (attribute == 4) {
                    skip = System.BitConverter.ToUInt16(data, position + 4);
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
            case 65:
            case 97:
                position += 3;
                break;
            case 31:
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
                position += 5;
                break;
            case 36:
            case 68:
            case 100:
                // When AdvanceWithinLimit returns true, the row byte is left untouched and the
                // code is retagged by +6 (36→42, 68→74, 100→106). Both codes step 5 bytes, so
                // later walks stay aligned.
                if (shiftRows) {
                    row = data[position + 3];
                    if (AdvanceWithinLimit(firstRow, rowCount, ref row, 255)) {
                        data[position] = (byte)(data[position] + 6);
                    } else {
                        data[position + 3] = (byte)row;
                    }
                }
                position += 5;
                break;
            case 37:
            case 69:
            case 101:
                if (shiftRows) {
                    row = data[position + 5];
                    lastRow = data[position + 7];
                    // An area whose first row is 0 and last row is 255 is not adjusted.
                    if (row != 0 || lastRow != 255) {
                        // When CompareCursorRange returns true, the code is retagged by +6 (37→43,
                        // 69→75, 101→107). These keep the same 9-byte size.
                        if (CompareCursorRange(firstRow, rowCount, ref row, ref lastRow, 255)) {
                            data[position] = (byte)(data[position] + 6);
                        } else {
                            data[position + 5] = (byte)row;
                            data[position + 7] = (byte)lastRow;
                        }
                    }
                }
                position += 9;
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
                position += 7;
                break;
            case 41:
            case 73:
            case 105:
                position += 3;
                break;
            case 42:
            case 74:
            case 106:
                position += 5;
                break;
            case 43:
            case 75:
            case 107:
                position += 9;
                break;
            case 44:
            case 76:
            case 108:
                if (shiftRows) {
                    // A bit in the byte at +4 decides whether the row byte is absolute or an
                    // offset from baseRow.
                    rowRelative = IsSecondBitSet(data[position + 4]);
                    row = data[position + 3];
                    if (rowRelative) {
                        // Offset bytes of 127 or more are read as negative by subtracting 256. For
                        // example, byte 250 with baseRow 10 decodes to 250-256+10 = 4, while byte
                        // 3 decodes to 13.
                        if (row >= 127) {
                            row = row - 255 - 1 + baseRow;
                        } else {
                            row += baseRow;
                        }
                    }
                    // Retagging by -2 gives 42, 74 or 106, which step the same 5 bytes as the
                    // original code.
                    if (AdvanceWithinLimit(firstRow, rowCount, ref row, 255)) {
                        data[position] = (byte)(data[position] - 2);
                    } else if (!rowRelative) {
                        data[position + 3] = (byte)row;
                    } else if (row <= maxRow) {
                        data[position + 3] = (byte)(255 - maxRow + row + 1);
                    } else {
                        // A row beyond maxRow gets a positive offset. For example, row 25 with
                        // maxRow 20 stores 5.
                        data[position + 3] = (byte)(row - maxRow);
                    }
                }
                position += 5;
                break;
            case 45:
            case 77:
            case 109:
                if (shiftRows) {
                    // Each end of the area has its own relative flag, so one row can be absolute
                    // while the other is an offset. Both are decoded against baseRow exactly as in
                    // the single-row case.
                    firstRelative = IsSecondBitSet(data[position + 6]);
                    lastRelative = IsSecondBitSet(data[position + 8]);
                    row = data[position + 5];
                    if (firstRelative) {
                        if (row >= 127) {
                            row = row - 255 - 1 + baseRow;
                        } else {
                            row += baseRow;
                        }
                    }
                    lastRow = data[position + 7];
                    if (lastRelative) {
                        if (lastRow >= 127) {
                            lastRow = lastRow - 255 - 1 + baseRow;
                        } else {
                            lastRow += baseRow;
                        }
                    }
                    // Retagging by -2 gives 43, 75 or 107, which keep the 9-byte size.
                    if (CompareCursorRange(firstRow, rowCount, ref row, ref lastRow, 255)) {
                        data[position] = (byte)(data[position] - 2);
                    } else {
                        // The first and last rows are re-encoded independently, using the same
                        // absolute or maxRow-offset rules as the single-row case.
                        if (!firstRelative) {
                            data[position + 5] = (byte)row;
                        } else if (row <= maxRow) {
                            data[position + 5] = (byte)(255 - maxRow + row + 1);
                        } else {
                            data[position + 5] = (byte)(row - maxRow);
                        }
                        if (!lastRelative) {
                            data[position + 7] = (byte)lastRow;
                        } else if (lastRow <= maxRow) {
                            data[position + 7] = (byte)(255 - maxRow + lastRow + 1);
                        } else {
                            data[position + 7] = (byte)(lastRow - maxRow);
                        }
                    }
                }
                position += 9;
                break;
            case 57:
            case 89:
            case 121:
                position += 7;
                break;
            case 58:
            case 90:
            case 122:
                // A 16-bit sheet index at +1 is resolved through the context and compared with the
                // context's own sheet. Only references that resolve to it are adjusted. Unlike the
                // other row-adjusting cases, this one is not gated by shiftRows.
                sheetIndex = System.BitConverter.ToUInt16(data, position + 1);
                if (context.ᜯ().ᜋ().ᜂ(sheetIndex) == context.gwu()) {
                    row = data[position + 5];
                    if (AdvanceWithinLimit(firstRow, rowCount, ref row, 255)) {
                        // Retagging by +2 gives 60, 92 or 124, which step the same 7 bytes.
                        data[position] = (byte)(data[position] + 2);
                    } else {
                        data[position + 5] = (byte)row;
                    }
                }
                position += 7;
                break;
            case 59:
            case 91:
            case 123:
                sheetIndex = System.BitConverter.ToUInt16(data, position + 1);
                if (context.ᜯ().ᜋ().ᜂ(sheetIndex) == context.gwu()) {
                    row = data[position + 7];
                    lastRow = data[position + 9];
                    // As with the local area case, a span from row 0 to 255 is left unchanged.
                    if (row != 0 || lastRow != 255) {
                        if (CompareCursorRange(firstRow, rowCount, ref row, ref lastRow, 255)) {
                            // Retagging by +2 gives 61, 93 or 125, which keep the 11-byte size.
                            data[position] = (byte)(data[position] + 2);
                        } else {
                            data[position + 7] = (byte)row;
                            data[position + 9] = (byte)lastRow;
                        }
                    }
                }
                position += 11;
                break;
            case 60:
            case 92:
            case 124:
                position += 7;
                break;
            case 61:
            case 93:
            case 125:
                position += 11;
                break;
            // An unknown code ends the walk quietly, without an error. Any references after it are
            // not shifted.
            default:
                return;
            }
        }
    }

    /// <summary>
    /// Uses the same token walk as DecodeStream but never changes data. It returns the text of the
    /// first code-23 token it reaches, or null if it first hits an unknown code or reaches end.
    /// </summary>
    internal static string ReadStringToken(byte[] data, int position) {
        // When the caller gives a real position, the walk may run to the end of the array. Only
        // the -1 form limits it to the length prefix.
        int end = data.Length;
        int length;
        bool compressed;
        byte attribute;
        ushort skip;
        if (position == -1) {
            position = 2;
            end = position + System.BitConverter.ToUInt16(data, 0);
        }
        while (position < end) {
            byte token = data[position];
            switch (token) {
            case 1:
                position += 5;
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
                length = data[position + 1];
                // A zero flag byte means one byte per character. This is the same rule
                // DecodeStream uses to size this token, there inverted as a nonzero check.
                compressed = data[position + 2] == 0;
                // Decoding starts after the 3-byte header, and length counts characters rather
                // than bytes.
                return StringCodec.ReadFlaggedUtf16(data, position + 3, compressed, length);
            case 25:
                attribute = data[position + 1];
                if (attribute == 4) {
                    skip = System.BitConverter.ToUInt16(data, position + 4);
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
            case 65:
            case 97:
                position += 3;
                break;
            case 31:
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
                position += 5;
                break;
            // Retagged codes such as 42 or 43, produced by DecodeStream, are listed here with the
            // same sizes. A stream can therefore be read after it has been rewritten.
            case 36:
            case 68:
            case 100:
                position += 5;
                break;
            case 37:
            case 69:
            case 101:
                position += 9;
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
                position += 7;
                break;
            case 41:
            case 73:
            case 105:
                position += 3;
                break;
            case 42:
            case 74:
            case 106:
                position += 5;
                break;
            case 43:
            case 75:
            case 107:
                position += 9;
                break;
            case 44:
            case 76:
            case 108:
                position += 5;
                break;
            case 45:
            case 77:
            case 109:
                position += 9;
                break;
            case 57:
            case 89:
            case 121:
                position += 7;
                break;
            case 58:
            case 90:
            case 122:
                position += 7;
                break;
            case 59:
            case 91:
            case 123:
                position += 11;
                break;
            case 60:
            case 92:
            case 124:
                position += 7;
                break;
            case 61:
            case 93:
            case 125:
                position += 11;
                break;
            default:
                return null;
            }
        }
        // Reached when the walk passes end without finding a string token.
        return null;
    }
}
