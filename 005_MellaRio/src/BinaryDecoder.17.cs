internal partial class BinaryDecoder {
    /// <summary>
    /// Walks a packed byte stream of one-byte token codes and rewrites column references in place.
    /// It steps past each token by a size that is fixed by its code or read from its payload. For a
    /// reference whose row lies in range, a column past range.LastColumn moves left by columnCount,
    /// while a column inside the range has its token code raised to a different code of the same
    /// size. Scanning stops at end or at the first code that has no case.
    /// </summary>
    internal static void ReadNode(CellRange4 range, int columnCount, WorksheetRecord worksheet, bool adjustLocalReferences, byte[] data, int offset, int end) {
        int row;
        int column;
        int lastRow;
        int lastColumn;
        int sheetIndex;
        int length;
        bool modified;
        bool invalid;
        byte attribute;
        CellRange4 clipped;

        // An offset of -1 means data starts with its own 32-bit payload length, so scanning begins
        // after those 4 bytes and the passed end is ignored; a stored length of 20 covers bytes 4
        // through 23.
        if (offset == -1) {
            offset = 4;
            end = System.BitConverter.ToInt32(data, 0) + offset;
        }

        // Each case must advance offset by the token's full size, since a wrong size would make
        // every later token be read from the wrong byte.
        while (offset < end) {
            byte token = data[offset];
            switch (token) {
            // These codes carry no payload and take up only their own byte.
            case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
            case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                offset++;
                break;
            case 23:
                // The 16-bit count at offset + 1 gives two-byte units after a 3-byte header, so a
                // count of 5 advances 13 bytes.
                length = System.BitConverter.ToUInt16(data, offset + 1);
                offset += length * 2 + 3;
                break;
            case 25:
                attribute = data[offset + 1];
                // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                if (attribute == 4) {
                    length = System.BitConverter.ToUInt16(data, offset + 2);
                    offset += length * 2 + 6;
                } else {
                    offset += 4;
                }
                break;
            case 28: case 29:
                offset += 2;
                break;
            case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                offset += 3;
                break;
            case 34: case 66: case 98:
                offset += 4;
                break;
            case 35: case 67: case 99:
                offset += 5;
                break;
            case 38: case 39: case 70: case 71: case 102: case 103:
            case 1: case 2: case 40: case 42: case 44: case 57: case 72: case 74:
            case 76: case 89: case 104: case 106: case 108: case 121:
                offset += 7;
                break;
            case 31: case 60: case 92: case 124:
                offset += 9;
                break;
            case 43: case 45: case 75: case 77: case 107: case 109:
                offset += 13;
                break;
            case 32: case 61: case 64: case 93: case 96: case 125:
                offset += 15;
                break;
            case 36: case 68: case 100:
                // Layout is the code, a 32-bit row at +1 and a 16-bit column at +5, 7 bytes in
                // all; when adjustLocalReferences is false the bytes are skipped unchanged.
                if (adjustLocalReferences) {
                    row = System.BitConverter.ToInt32(data, offset + 1);
                    column = ValueCodec2.ReadUInt16(data, offset + 5);
                    if (row >= range.FirstRow && row <= range.LastRow) {
                        // With range columns 3 to 5 and columnCount 3, column 8 becomes 5, and
                        // column 4 turns code 36 into 42, which the 7-byte case lists, so the
                        // stream keeps its layout. Columns below FirstColumn, and rows outside the
                        // range, are left as they are.
                        if (column > range.LastColumn) {
                            column -= columnCount;
                            ValueCodec2.WriteUInt16(data, offset + 5, column, 0, false, false);
                        } else if (column >= range.FirstColumn) {
                            data[offset] = (byte)(data[offset] + 6);
                        }
                    }
                }
                offset += 7;
                break;
            case 37: case 69: case 101:
                // Area layout is first row at +1, last row at +5, first column at +9 and last
                // column at +11, 13 bytes in all.
                if (adjustLocalReferences) {
                    row = System.BitConverter.ToInt32(data, offset + 1);
                    column = ValueCodec2.ReadUInt16(data, offset + 9);
                    lastRow = System.BitConverter.ToInt32(data, offset + 5);
                    lastColumn = ValueCodec2.ReadUInt16(data, offset + 11);
                    // ClipRangeTail reports either that the area is invalid, which raises the code
                    // by 6 (37 becomes 43, still a 13-byte code), or that it changed. In the
                    // changed case rows are written only where they differ, while both columns are
                    // always rewritten.
                    clipped = ClipRangeTail(range, columnCount, row, column, lastRow, lastColumn, out modified, out invalid);
                    if (invalid) {
                        data[offset] = (byte)(data[offset] + 6);
                    } else if (modified) {
                        if (row != clipped.FirstRow) {
                            ValueCodec2.WriteInt32(data, offset + 1, clipped.FirstRow, 0, false, false);
                        }
                        if (lastRow != clipped.LastRow) {
                            ValueCodec2.WriteInt32(data, offset + 5, clipped.LastRow, 0, false, false);
                        }
                        ValueCodec2.WriteUInt16(data, offset + 9, clipped.FirstColumn, 0, false, false);
                        ValueCodec2.WriteUInt16(data, offset + 11, clipped.LastColumn, 0, false, false);
                    }
                }
                offset += 13;
                break;
            case 58: case 90: case 122:
                // The 16-bit index at +1 is looked up through the extern sheets. Only when the
                // result equals worksheet.GetItemCountValue() is the reference adjusted, whatever
                // adjustLocalReferences says.
                sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);
                if (worksheet.GetRows().GetExternSheets().GetSheetIndex(sheetIndex) == worksheet.GetItemCountValue()) {
                    row = System.BitConverter.ToInt32(data, offset + 3);
                    column = ValueCodec2.ReadUInt16(data, offset + 7);
                    // Same column rule as the local case, but the code rises by 2, so 58 becomes
                    // 60, which the 9-byte case lists.
                    if (row >= range.FirstRow && row <= range.LastRow && column >= range.FirstColumn) {
                        if (column > range.LastColumn) {
                            column -= columnCount;
                            ValueCodec2.WriteUInt16(data, offset + 7, column, 0, false, false);
                        } else {
                            data[offset] = (byte)(data[offset] + 2);
                        }
                    }
                }
                offset += 9;
                break;
            case 59: case 91: case 123:
                // Area form of the indexed reference, with rows at +3 and +7 and columns at +11
                // and +13, 15 bytes in all; an invalid clip turns 59 into 61, also a 15-byte code.
                sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);
                if (worksheet.GetRows().GetExternSheets().GetSheetIndex(sheetIndex) == worksheet.GetItemCountValue()) {
                    row = System.BitConverter.ToInt32(data, offset + 3);
                    column = ValueCodec2.ReadUInt16(data, offset + 11);
                    lastRow = System.BitConverter.ToInt32(data, offset + 7);
                    lastColumn = ValueCodec2.ReadUInt16(data, offset + 13);
                    clipped = ClipRangeTail(range, columnCount, row, column, lastRow, lastColumn, out modified, out invalid);
                    if (invalid) {
                        data[offset] = (byte)(data[offset] + 2);
                    } else if (modified) {
                        if (row != clipped.FirstRow) {
                            ValueCodec2.WriteInt32(data, offset + 3, clipped.FirstRow, 0, false, false);
                        }
                        if (lastRow != clipped.LastRow) {
                            ValueCodec2.WriteInt32(data, offset + 7, clipped.LastRow, 0, false, false);
                        }
                        ValueCodec2.WriteUInt16(data, offset + 11, clipped.FirstColumn, 0, false, false);
                        ValueCodec2.WriteUInt16(data, offset + 13, clipped.LastColumn, 0, false, false);
                    }
                }
                offset += 15;
                break;
            // An unrecognized code ends the scan early and leaves the rest of the stream
            // untouched.
            default:
                return;
            }
        }
    }
}
