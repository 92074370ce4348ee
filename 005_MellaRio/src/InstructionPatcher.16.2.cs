internal partial class InstructionPatcher {
    /// <summary>
    /// Walks a token stream in data from offset up to end, moving each token's cursor by that
    /// token's fixed or encoded size, and edits only reference tokens in place. Tokens 36, 68 and
    /// 100 (single cell) and 37, 43, 69, 75, 101 and 107 (region) change only when adjustLocal is
    /// set. Sheet-qualified tokens (58, 90, 122 and 59, 91, 123) change only when their sheet index
    /// resolves to this sheet, whatever adjustLocal is. No token is inserted or removed, so the
    /// stream length never changes.
    /// </summary>
    internal static void
        RelocateRecords(CellRange4 range, int shift, WorksheetRecord sheet, bool adjustLocal, byte[] data, int offset, int end) {
        // With no shift there is nothing to move, and no reference is marked either, even one that
        // lies inside range.
        if (shift == 0) {
            return;
        }
        // An offset of -1 means data starts with a 16-bit length prefix. For example, a prefix of
        // 10 gives offset 2 and end 12.
        if (offset == -1) {
            offset = 2;
            end = System.BitConverter.ToUInt16(data, 0) + offset;
        }
        // The walk stops when offset reaches or passes end, even when the last token's size
        // carries it past end.
        while (offset < end) {
            byte token = data[offset];
            // Each case that does not edit the token only advances offset by that token's size, so
            // every code needs the correct size or the walk goes out of step.
            switch (token) {
                case 1:
                    offset += 5;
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
                case 23: {
                    byte length = data[offset + 1];
                    // A nonzero flag byte means two bytes per character. With length 4, a flag of
                    // 1 skips 11 bytes and a flag of 0 skips 7.
                    if (data[offset + 2] != (byte)0) {
                        offset += (ushort)((length * 2) + 3);
                    } else {
                        offset += (ushort)(length + 3);
                    }
                    break;
                }
                case 25: {
                    byte attribute = data[offset + 1];
                    // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                    // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                    if (attribute == 4) {
                        // For example, a count of 3 skips 3 * 2 + 6 = 12 bytes.
                        ushort size = System.BitConverter.ToUInt16(data, offset + 2);
                        offset += size * 2 + 6;
                    } else {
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
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    offset += 3;
                    break;
                case 34:
                case 66:
                case 98:
                    offset += 4;
                    break;
                case 35:
                case 42:
                case 44:
                case 67:
                case 74:
                case 76:
                case 99:
                case 106:
                case 108:
                    offset += 5;
                    break;
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 57:
                case 60:
                case 72:
                case 89:
                case 92:
                case 104:
                case 121:
                case 124:
                    offset += 7;
                    break;
                case 32:
                case 64:
                case 96:
                    offset += 8;
                    break;
                case 31:
                case 45:
                case 77:
                case 109:
                    offset += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    offset += 11;
                    break;
                case 36:
                case 68:
                case 100: {
                    // The row is in bytes 1 and 2 and the column in byte 3. Without adjustLocal
                    // the token is only skipped.
                    if (adjustLocal) {
                        int row = System.BitConverter.ToUInt16(data, offset + 1);
                        byte column = data[offset + 3];
                        // For example, with range rows 10 to 19, columns 0 to 5 and shift 10, a
                        // reference to row 25, column 2 becomes row 15. A reference to row 12 gets
                        // its code changed instead, and one in column 7 is left as is.
                        if (column >= range.adda && column <= range.LastColumn) {
                            if (row > range.LastRow) {
                                row -= shift;
                                System.Array.Copy(System.BitConverter.GetBytes(row), 0, data, offset + 1, 2);
                            } else if (row >= range.adcy) {
                                // Adding 6 turns 36, 68 and 100 into 42, 74 and 106, which the
                                // walk also sizes at 5 bytes, so the stream stays aligned.
                                data[offset] = (byte)(data[offset] + 6);
                            }
                        }
                    }
                    offset += 5;
                    break;
                }
                case 37:
                case 43:
                case 69:
                case 75:
                case 101:
                case 107: {
                    if (adjustLocal) {
                        int firstRow = System.BitConverter.ToUInt16(data, offset + 1);
                        byte firstColumn = data[offset + 5];
                        int lastRow = System.BitConverter.ToUInt16(data, offset + 3);
                        int lastColumn = data[offset + 7];
                        bool changed;
                        bool removed;
                        // The region is read as rows at bytes 1 to 4 and columns at bytes 5 and 7.
                        // ClipRegion returns the new region and reports through removed and
                        // changed whether to mark or rewrite it.
                        CellRange4 clipped = ClipRegion(range, shift, firstRow, (int)firstColumn, lastRow, lastColumn, out changed, out removed);
                        if (removed) {
                            // Adding 6 keeps the 9-byte size (37→43, 69→75, 101→107), so the
                            // stream does not need to be resized. One already in error form keeps
                            // its code.
                            if ((data[offset] & 0x1F) == 5) {
                                data[offset] = (byte)(data[offset] + 6);
                            }
                        } else if (changed) {
                            if (clipped.adcy != firstRow) {
                                System.Array.Copy(System.BitConverter.GetBytes((ushort)clipped.adcy), 0, data, offset + 1, 2);
                            }
                            if (clipped.LastRow != lastRow) {
                                System.Array.Copy(System.BitConverter.GetBytes((ushort)clipped.LastRow), 0, data, offset + 3, 2);
                            }
                            // Both column bytes are written whenever the region changed, but each
                            // row is written only if it differs.
                            data[offset + 5] = (byte)clipped.adda;
                            data[offset + 7] = (byte)clipped.LastColumn;
                        }
                    }
                    offset += 9;
                    break;
                }
                case 58:
                case 90:
                case 122: {
                    int sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);
                    // The two-byte index is passed through sheet.GetRows().srz().lwf and compared
                    // with sheet.GetItemCountValue(). References with any other result are skipped
                    // unchanged.
                    if (sheet.GetRows().srz().lwf(sheetIndex) == sheet.GetItemCountValue()) {
                        int row = System.BitConverter.ToUInt16(data, offset + 3);
                        byte column = data[offset + 5];
                        if (column >= range.adda && column <= range.LastColumn) {
                            if (row > range.LastRow) {
                                row -= shift;
                                System.Array.Copy(System.BitConverter.GetBytes(row), 0, data, offset + 3, 2);
                            } else if (row >= range.adcy) {
                                // Adding 2 turns 58, 90 and 122 into 60, 92 and 124, which are
                                // also 7 bytes, so the sizes still line up.
                                data[offset] = (byte)(data[offset] + 2);
                            }
                        }
                    }
                    offset += 7;
                    break;
                }
                case 59:
                case 91:
                case 123: {
                    int sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.GetRows().srz().lwf(sheetIndex) == sheet.GetItemCountValue()) {
                        int firstRow = System.BitConverter.ToUInt16(data, offset + 3);
                        byte firstColumn = data[offset + 7];
                        int lastRow = System.BitConverter.ToUInt16(data, offset + 5);
                        int lastColumn = data[offset + 9];
                        bool changed;
                        bool removed;
                        CellRange4 clipped = ClipRegion(range, shift, firstRow, (int)firstColumn, lastRow, lastColumn, out changed, out removed);
                        if (removed) {
                            // Unlike the unqualified region case, the code is raised without
                            // checking its low bits. 59, 91 and 123 become 61, 93 and 125, all 11
                            // bytes.
                            data[offset] = (byte)(data[offset] + 2);
                        } else if (changed) {
                            if (clipped.adcy != firstRow) {
                                System.Array.Copy(System.BitConverter.GetBytes((ushort)clipped.adcy), 0, data, offset + 3, 2);
                            }
                            if (clipped.LastRow != lastRow) {
                                System.Array.Copy(System.BitConverter.GetBytes((ushort)clipped.LastRow), 0, data, offset + 5, 2);
                            }
                            data[offset + 7] = (byte)clipped.adda;
                            data[offset + 9] = (byte)clipped.LastColumn;
                        }
                    }
                    offset += 11;
                    break;
                }
                default:
                    // An unknown code ends the whole method, not just the loop, so any tokens
                    // after it are left unvisited and unchanged.
                    return;
            }
        }
    }
}
