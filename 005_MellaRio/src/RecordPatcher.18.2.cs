internal partial class RecordPatcher {
    /// <summary>
    /// Walks a token stream in data from offset up to end. Each token is skipped by a size fixed by
    /// its code byte. Cell and area operands that touch range are edited in place: columns right of
    /// range move left by shift, and covered ones get a changed code. Nothing is returned, because
    /// the caller's array itself is changed.
    /// </summary>
    internal static void RewriteOperands(CellRange4 range, int shift, WorkbookContext context, bool adjustReferences, byte[] data, int offset, int end)
    {
        // An offset of -1 means data starts with its own 16-bit length, read with BitConverter.
        // Tokens then begin at 2, so a stored length of 10 gives end 12, and the end that was
        // passed in is ignored.
        if (offset == -1) {
            offset = 2;
            end = System.BitConverter.ToUInt16(data, 0) + offset;
        }
        // Each case must advance by the token's full size. One wrong size would make every later
        // operand byte be read as a token code.
        while (offset < end) {
            byte token = data[offset];
            switch (token) {
                case 1:
                    offset += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 23: {
                    // The byte after the code is a character count and the next byte is a flag. A
                    // nonzero flag means two bytes per character, so a count of 5 skips 13 bytes
                    // with the flag set and 8 without it.
                    byte length = data[offset + 1];
                    if (data[offset + 2] != 0) {
                        offset += length * 2 + 3;
                    } else {
                        offset += length + 3;
                    }
                    break;
                }
                case 25: {
                    byte attribute = data[offset + 1];
                    // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                    // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                    if (attribute == 4) {
                        ushort count = System.BitConverter.ToUInt16(data, offset + 2);
                        offset += count * 2 + 6;
                    } else {
                        offset += 4;
                    }
                    break;
                }
                case 28: case 29:
                    offset += 2;
                    break;
                case 30: case 33: case 65: case 97:
                    offset += 3;
                    break;
                case 31:
                    offset += 9;
                    break;
                case 32: case 64: case 96:
                    offset += 8;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                case 35: case 67: case 99:
                    offset += 5;
                    break;
                case 36: case 68: case 100: {
                    // Only this group and the area group below depend on adjustReferences.
                    if (adjustReferences) {
                        int row = System.BitConverter.ToUInt16(data, offset + 1);
                        int column = data[offset + 3];
                        // Only rows aedv..aedw matter. A column past aedy moves left by shift;
                        // with aedx 2, aedy 4 and shift 3, column 7 becomes 4. A column within
                        // aedx..aedy instead has its code raised by 6, so 36 becomes 42, which the
                        // five-byte case below also covers, and the step size holds.
                        if (row >= range.aedv && row <= range.aedw) {
                            if (column > range.aedy) {
                                column -= shift;
                                data[offset + 3] = (byte)column;
                            } else if (column >= range.aedx) {
                                data[offset] = (byte)(data[offset] + 6);
                            }
                        }
                    }
                    offset += 5;
                    break;
                }
                case 37: case 43: case 69: case 75: case 101: case 107: {
                    if (adjustReferences) {
                        int firstRow = System.BitConverter.ToUInt16(data, offset + 1);
                        int firstColumn = data[offset + 5];
                        int lastRow = System.BitConverter.ToUInt16(data, offset + 3);
                        int lastColumn = data[offset + 7];
                        bool changed;
                        bool removed;
                        // ClipRegion receives both corners and reports whether the area vanished
                        // or only needs new bounds.
                        CellRange4 clipped = ClipRegion(range, shift, firstRow, firstColumn, lastRow, lastColumn, out changed, out removed);
                        if (removed) {
                            // An area already in error form keeps its code.
                            if ((data[offset] & 0x1F) == 5) {
                                // Adding 6 turns 37, 69 or 101 into 43, 75 or 107, which share
                                // this nine-byte case, so later passes still step correctly.
                                data[offset] = (byte)(data[offset] + 6);
                            }
                        } else if (changed) {
                            // Each row is written back only when it differs, as two bytes from
                            // BitConverter. Both column bytes are always rewritten, cut to a byte.
                            if (firstRow != clipped.aedv) {
                                System.Array.Copy(System.BitConverter.GetBytes((ushort)clipped.aedv), 0, data, offset + 1, 2);
                            }
                            if (lastRow != clipped.aedw) {
                                System.Array.Copy(System.BitConverter.GetBytes((ushort)clipped.aedw), 0, data, offset + 3, 2);
                            }
                            data[offset + 5] = (byte)clipped.aedx;
                            data[offset + 7] = (byte)clipped.aedy;
                        }
                    }
                    offset += 9;
                    break;
                }
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                    offset += 7;
                    break;
                case 41: case 73: case 105:
                    offset += 3;
                    break;
                case 42: case 44: case 74: case 76: case 106: case 108:
                    offset += 5;
                    break;
                case 45: case 77: case 109:
                    offset += 9;
                    break;
                case 57: case 89: case 121:
                    offset += 7;
                    break;
                case 58: case 90: case 122: {
                    int sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);
                    // The operand's 16-bit index is resolved through the context and compared with
                    // context.lpx(). For this group and the next, that match, not
                    // adjustReferences, decides whether anything is edited.
                    if (context.lnj().tcx().meh(sheetIndex) == context.lpx()) {
                        int row = System.BitConverter.ToUInt16(data, offset + 3);
                        int column = data[offset + 5];
                        // Unlike the single-cell case above, a column below aedx is excluded here
                        // before the code or column is touched.
                        if (row >= range.aedv && row <= range.aedw && column >= range.aedx) {
                            if (column <= range.aedy) {
                                // Adding 2 turns 58 into 60, also a seven-byte case, so the step
                                // size holds.
                                data[offset] = (byte)(data[offset] + 2);
                            } else {
                                column -= shift;
                                data[offset + 5] = (byte)column;
                            }
                        }
                    }
                    offset += 7;
                    break;
                }
                case 59: case 91: case 123: {
                    int sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);
                    if (context.lnj().tcx().meh(sheetIndex) == context.lpx()) {
                        int firstRow = System.BitConverter.ToUInt16(data, offset + 3);
                        int firstColumn = data[offset + 7];
                        int lastRow = System.BitConverter.ToUInt16(data, offset + 5);
                        int lastColumn = data[offset + 9];
                        bool changed;
                        bool removed;
                        CellRange4 clipped = ClipRegion(range, shift, firstRow, firstColumn, lastRow, lastColumn, out changed, out removed);
                        if (removed) {
                            // Adding 2 turns 59 into 61, which the eleven-byte case also covers.
                            // Unlike the area case above, this is done without checking the
                            // current code.
                            data[offset] = (byte)(data[offset] + 2);
                        } else if (changed) {
                            if (firstRow != clipped.aedv) {
                                // Row offsets here sit two bytes later than in the area case
                                // above, after the index, so bounds land at offset + 3, + 5, + 7
                                // and + 9.
                                System.Array.Copy(System.BitConverter.GetBytes((ushort)clipped.aedv), 0, data, offset + 3, 2);
                            }
                            if (lastRow != clipped.aedw) {
                                System.Array.Copy(System.BitConverter.GetBytes((ushort)clipped.aedw), 0, data, offset + 5, 2);
                            }
                            data[offset + 7] = (byte)clipped.aedx;
                            data[offset + 9] = (byte)clipped.aedy;
                        }
                    }
                    offset += 11;
                    break;
                }
                case 60: case 92: case 124:
                    offset += 7;
                    break;
                case 61: case 93: case 125:
                    offset += 11;
                    break;
                // An unlisted code ends the walk at once, leaving the rest of the stream unread
                // and unchanged.
                default:
                    return;
            }
        }
    }
}
