/*
 * Walks a byte stream of tokens and rewrites cell references in place after a column shift. Each
 * token code sets how many bytes to skip, and only reference tokens are read and changed. Within
 * the row span of bounds, a column right of bounds.Right is lowered by shift, a single reference
 * inside bounds' columns gets another code of the same length, and an area reference is narrowed
 * through ClipHorizontal. Plain references change only when patchLocal is set, and sheet-qualified
 * ones only when their sheet index resolves to the sheet's own value.
 */
using System;

internal partial class InstructionPatcher {
    /// <summary>
    /// An offset of -1 means data starts with its own 16-bit byte count; otherwise tokens run from
    /// offset up to, not including, end. data is changed in place.
    /// </summary>
    internal static void PatchRecords2(CellBounds bounds, int shift, Worksheet2 sheet, bool patchLocal, byte[] data, int offset, int end) {
        // A zero shift moves no column, so the stream is left as it is.
        if (shift == 0) {
            return;
        }
        if (offset == -1) {
            // The first two bytes hold the token byte count, so a count of 20 puts tokens at bytes
            // 2 to 21 and end at 22.
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }
        while (offset < end) {
            byte token = data[offset];
            switch (token) {
            // These codes carry no cell reference; only their fixed length matters, so that the
            // walk lands on the next token.
            case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
            case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                offset++;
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
            case 1: case 35: case 42: case 44: case 67: case 74: case 76: case 99: case 106: case 108:
                offset += 5;
                break;
            case 38: case 39: case 70: case 71: case 102: case 103:
            case 40: case 57: case 60: case 72: case 89: case 92: case 104: case 121: case 124:
                offset += 7;
                break;
            case 32: case 64: case 96:
                offset += 8;
                break;
            case 31: case 45: case 77: case 109:
                offset += 9;
                break;
            case 61: case 93: case 125:
                offset += 11;
                break;
            case 23: {
                // Byte 1 is a character count and byte 2 a flag; a nonzero flag means two bytes
                // per character, so a count of 4 spans 11 bytes with the flag set and 7 without
                // it.
                byte length = data[offset + 1];
                if (data[offset + 2] != 0) {
                    offset += (ushort)(length * 2 + 3);
                } else {
                    offset += (ushort)(length + 3);
                }
                break;
            }
            case 25: {
                byte attributeType = data[offset + 1];
                // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                if (attributeType == 4) {
                    ushort skip = BitConverter.ToUInt16(data, offset + 2);
                    // For example, a count of 3 gives 12 bytes.
                    offset += skip * 2 + 6;
                } else {
                    offset += 4;
                }
                break;
            }
            case 36: case 68: case 100: {
                if (patchLocal) {
                    // Layout is the code, a 16-bit column at +1 and a row byte at +3, 5 bytes in
                    // all.
                    int column = BitConverter.ToUInt16(data, offset + 1);
                    byte row = data[offset + 3];
                    if (row >= bounds.Top && row <= bounds.Bottom) {
                        if (column > bounds.Right) {
                            // Example: column 10 with bounds.Right 5 and shift 3 becomes 7, and
                            // the low two bytes are written back over the old column.
                            column -= shift;
                            Array.Copy(BitConverter.GetBytes(column), 0, data, offset + 1, 2);
                        } else if (column >= bounds.Left) {
                            // A column inside bounds raises the code by 6, so 36, 68 and 100
                            // become 42, 74 and 106, which are still 5-byte codes, and the walk
                            // stays aligned.
                            data[offset] = (byte)(data[offset] + 6);
                        }
                    }
                }
                offset += 5;
                break;
            }
            case 37: case 43: case 69: case 75: case 101: case 107: {
                if (patchLocal) {
                    // Layout is the first column at +1, the last column at +3, the first row at +5
                    // and the last row at +7, 9 bytes in all; each row is read as a single byte.
                    int firstColumn = BitConverter.ToUInt16(data, offset + 1);
                    byte firstRow = data[offset + 5];
                    int lastColumn = BitConverter.ToUInt16(data, offset + 3);
                    int lastRow = data[offset + 7];
                    bool modified;
                    bool removed;
                    CellBounds clipped = ClipHorizontal(bounds, shift, firstColumn, (int)firstRow, lastColumn, lastRow, out modified, out removed);
                    if (removed) {
                        // Only codes whose low five bits are 5 (37, 69, 101) change, to 43, 75 and
                        // 107; codes already in that second set keep their value.
                        if ((data[offset] & 0x1F) == 5) {
                            data[offset] = (byte)(data[offset] + 6);
                        }
                    } else if (modified) {
                        if (clipped.Left != firstColumn) {
                            Array.Copy(BitConverter.GetBytes((ushort)clipped.Left), 0, data, offset + 1, 2);
                        }
                        if (clipped.Right != lastColumn) {
                            Array.Copy(BitConverter.GetBytes((ushort)clipped.Right), 0, data, offset + 3, 2);
                        }
                        // Both rows are rewritten whenever the area is modified, but a column is
                        // written only when it differs.
                        data[offset + 5] = (byte)clipped.Top;
                        data[offset + 7] = (byte)clipped.Bottom;
                    }
                }
                offset += 9;
                break;
            }
            case 58: case 90: case 122: {
                int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                // These codes ignore patchLocal; they change only when the 16-bit index at +1
                // resolves through these calls to the same value as sheet.lqs().
                if (sheet.loe().tds().mfc(sheetIndex) == sheet.lqs()) {
                    int column = BitConverter.ToUInt16(data, offset + 3);
                    byte row = data[offset + 5];
                    if (row >= bounds.Top && row <= bounds.Bottom) {
                        if (column > bounds.Right) {
                            column -= shift;
                            Array.Copy(BitConverter.GetBytes(column), 0, data, offset + 3, 2);
                        } else if (column >= bounds.Left) {
                            // Adding 2 turns 58, 90 and 122 into 60, 92 and 124, which are also
                            // 7-byte codes.
                            data[offset] = (byte)(data[offset] + 2);
                        }
                    }
                }
                offset += 7;
                break;
            }
            case 59: case 91: case 123: {
                int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                if (sheet.loe().tds().mfc(sheetIndex) == sheet.lqs()) {
                    int firstColumn = BitConverter.ToUInt16(data, offset + 3);
                    byte firstRow = data[offset + 7];
                    int lastColumn = BitConverter.ToUInt16(data, offset + 5);
                    int lastRow = data[offset + 9];
                    bool modified;
                    bool removed;
                    CellBounds clipped = ClipHorizontal(bounds, shift, firstColumn, (int)firstRow, lastColumn, lastRow, out modified, out removed);
                    if (removed) {
                        // 59, 91 and 123 become 61, 93 and 125, which keep the 11-byte size.
                        data[offset] = (byte)(data[offset] + 2);
                    } else if (modified) {
                        if (clipped.Left != firstColumn) {
                            Array.Copy(BitConverter.GetBytes((ushort)clipped.Left), 0, data, offset + 3, 2);
                        }
                        if (clipped.Right != lastColumn) {
                            Array.Copy(BitConverter.GetBytes((ushort)clipped.Right), 0, data, offset + 5, 2);
                        }
                        data[offset + 7] = (byte)clipped.Top;
                        data[offset + 9] = (byte)clipped.Bottom;
                    }
                }
                offset += 11;
                break;
            }
            default:
                // The length of an unknown code cannot be told, so the walk stops here and leaves
                // the remaining bytes unchanged.
                return;
            }
        }
    }
}
