/*
 * Rewrites cell references inside a byte token stream, in place, so they follow a column shift
 * within a band of rows. PatchOffsets walks from offset to end and uses each token's first byte to
 * choose its size and skip it. Only the tokens that carry references are inspected. Single-cell
 * and area tokens are patched only when sameSheet is set. Tokens that carry a 16-bit sheet index
 * are patched when that index, looked up through sheet.lho().suf().lyk, equals sheet.ljz().
 * References right of range.adfi move left by shift, references inside the band are re-coded to
 * another token of the same size, and the stream's length never changes.
 */
using System;

internal partial class BinaryRecordScanner {
    /// <summary>
    /// Passing offset -1 makes the method read the stream's extent from its own two-byte prefix;
    /// otherwise the scan covers offset up to end, with end exclusive. No token changes size, so
    /// any positions the caller already holds stay valid.
    /// </summary>
    internal static void PatchOffsets(Bounds2 range, int shift, SheetModel sheet, bool sameSheet, byte[] data, int offset, int end) {
        if (offset == -1) {
            offset = 2;
            // Example: if the first two bytes read as 10, the scan covers bytes 2 through 11 and
            // stops when offset reaches 12.
            end = BitConverter.ToUInt16(data, 0) + offset;
        }

        // Each case must advance by the exact size of its token; one wrong size would make every
        // later byte be read as the wrong token.
        while (offset < end) {
            byte token = data[offset];
            switch (token) {
                case 0x03:
                case 0x04:
                case 0x05:
                case 0x06:
                case 0x07:
                case 0x08:
                case 0x09:
                case 0x0A:
                case 0x0B:
                case 0x0C:
                case 0x0D:
                case 0x0E:
                case 0x0F:
                case 0x10:
                case 0x11:
                case 0x12:
                case 0x13:
                case 0x14:
                case 0x15:
                case 0x16:
                    offset += 1;
                    break;
                case 0x1C:
                case 0x1D:
                    offset += 2;
                    break;
                case 0x1E:
                case 0x21:
                case 0x29:
                case 0x41:
                case 0x49:
                case 0x61:
                case 0x69:
                    offset += 3;
                    break;
                case 0x22:
                case 0x42:
                case 0x62:
                    offset += 4;
                    break;
                case 0x01:
                case 0x23:
                case 0x2A:
                case 0x2C:
                case 0x43:
                case 0x4A:
                case 0x4C:
                case 0x63:
                case 0x6A:
                case 0x6C:
                    offset += 5;
                    break;
                case 0x26:
                case 0x27:
                case 0x46:
                case 0x47:
                case 0x66:
                case 0x67:
                case 0x28:
                case 0x39:
                case 0x3C:
                case 0x48:
                case 0x59:
                case 0x5C:
                case 0x68:
                case 0x79:
                case 0x7C:
                    offset += 7;
                    break;
                case 0x20:
                case 0x40:
                case 0x60:
                    offset += 8;
                    break;
                case 0x1F:
                case 0x2D:
                case 0x4D:
                case 0x6D:
                    offset += 9;
                    break;
                case 0x3D:
                case 0x5D:
                case 0x7D:
                    offset += 11;
                    break;
                case 0x17: {
                    // The second byte is a character count and the third is a flag; a nonzero flag
                    // means two bytes per character. Example: count 4 with the flag set skips 11
                    // bytes, and with the flag clear it skips 7.
                    byte length = data[offset + 1];
                    if (data[offset + 2] != 0) {
                        offset += (ushort)(length * 2 + 3);
                    } else {
                        offset += (ushort)(length + 3);
                    }
                    break;
                }
                case 0x19: {
                    byte attribute = data[offset + 1];
                    // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                    // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                    if (attribute == 4) {
                        // Example: a count of 3 skips 12 bytes.
                        ushort count = BitConverter.ToUInt16(data, offset + 2);
                        offset += count * 2 + 6;
                    } else {
                        offset += 4;
                    }
                    break;
                }
                case 0x24:
                case 0x44:
                case 0x64: {
                    // Rows outside range.adff..range.adfg and columns left of range.adfh are left
                    // untouched.
                    if (sameSheet) {
                        int row = BitConverter.ToUInt16(data, offset + 1);
                        int column = data[offset + 3];
                        if (row >= range.adff && row <= range.adfg) {
                            // Example: with range.adfi 5 and shift 2, column 8 becomes 6. A column
                            // within range.adfh..range.adfi instead adds 6 to the token byte,
                            // turning 0x24, 0x44 or 0x64 into 0x2A, 0x4A or 0x6A. Those are also
                            // 5-byte tokens, so the walk stays aligned.
                            if (column > range.adfi) {
                                column -= shift;
                                data[offset + 3] = (byte)column;
                            } else if (column >= range.adfh) {
                                data[offset] = (byte)(data[offset] + 6);
                            }
                        }
                    }
                    offset += 5;
                    break;
                }
                case 0x25:
                case 0x2B:
                case 0x45:
                case 0x4B:
                case 0x65:
                case 0x6B: {
                    if (sameSheet) {
                        // Both 16-bit rows come first, at offset + 1 and + 3. Each column is the
                        // single byte at offset + 5 or + 7.
                        int firstRow = BitConverter.ToUInt16(data, offset + 1);
                        int firstColumn = data[offset + 5];
                        int lastRow = BitConverter.ToUInt16(data, offset + 3);
                        int lastColumn = data[offset + 7];
                        bool changed;
                        bool removed;
                        // TrimBounds is not shown here; only its removed and changed flags, and
                        // the bounds it returns, steer what follows. The returned bounds are
                        // written only when changed is set and removed is not.
                        Bounds2 trimmed = TrimBounds(range, shift, firstRow, firstColumn, lastRow, lastColumn, out changed, out removed);
                        if (removed) {
                            // Only tokens whose low five bits equal 5 (0x25, 0x45, 0x65) are
                            // re-coded, to 0x2B, 0x4B or 0x6B, which are 9-byte tokens as well. A
                            // token already in that form keeps its byte.
                            if ((data[offset] & 0x1F) == 5) {
                                data[offset] = (byte)(data[offset] + 6);
                            }
                        } else if (changed) {
                            // A row is rewritten only when it differs, but both column bytes are
                            // written back every time.
                            if (firstRow != trimmed.adff) {
                                Array.Copy(BitConverter.GetBytes((ushort)trimmed.adff), 0, data, offset + 1, 2);
                            }
                            if (lastRow != trimmed.adfg) {
                                Array.Copy(BitConverter.GetBytes((ushort)trimmed.adfg), 0, data, offset + 3, 2);
                            }
                            data[offset + 5] = (byte)trimmed.adfh;
                            data[offset + 7] = (byte)trimmed.adfi;
                        }
                    }
                    offset += 9;
                    break;
                }
                case 0x3A:
                case 0x5A:
                case 0x7A: {
                    // Unlike the cases above, these ignore sameSheet and instead compare the sheet
                    // found from the 16-bit index with sheet.ljz().
                    int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz()) {
                        int row = BitConverter.ToUInt16(data, offset + 3);
                        int column = data[offset + 5];
                        // A column inside the band adds 2 to the token byte (0x3A becomes 0x3C,
                        // 0x5A becomes 0x5C, 0x7A becomes 0x7C), which keeps the 7-byte size. A
                        // column right of range.adfi moves left by shift, the same way as in the
                        // single-cell case above.
                        if (row >= range.adff && row <= range.adfg && column >= range.adfh) {
                            if (column <= range.adfi) {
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
                case 0x3B:
                case 0x5B:
                case 0x7B: {
                    // This is the area counterpart of the case above: the rows sit at offset + 3
                    // and + 5 and the column bytes at + 7 and + 9.
                    int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz()) {
                        int firstRow = BitConverter.ToUInt16(data, offset + 3);
                        int firstColumn = data[offset + 7];
                        int lastRow = BitConverter.ToUInt16(data, offset + 5);
                        int lastColumn = data[offset + 9];
                        bool changed;
                        bool removed;
                        Bounds2 trimmed = TrimBounds(range, shift, firstRow, firstColumn, lastRow, lastColumn, out changed, out removed);
                        if (removed) {
                            // Adding 2 maps 0x3B, 0x5B and 0x7B to 0x3D, 0x5D and 0x7D, which are
                            // also 11-byte tokens.
                            data[offset] = (byte)(data[offset] + 2);
                        } else if (changed) {
                            if (firstRow != trimmed.adff) {
                                Array.Copy(BitConverter.GetBytes((ushort)trimmed.adff), 0, data, offset + 3, 2);
                            }
                            if (lastRow != trimmed.adfg) {
                                Array.Copy(BitConverter.GetBytes((ushort)trimmed.adfg), 0, data, offset + 5, 2);
                            }
                            data[offset + 7] = (byte)trimmed.adfh;
                            data[offset + 9] = (byte)trimmed.adfi;
                        }
                    }
                    offset += 11;
                    break;
                }
                default:
                    // An unrecognised token byte ends the scan at once, because its size cannot be
                    // known; the rest of the stream stays as it was.
                    return;
            }
        }
    }
}
