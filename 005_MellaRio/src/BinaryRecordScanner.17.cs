/*
 * Rewrites, in place, the row references in a byte-coded token stream after a block of rows is
 * taken out of a sheet, so that rows past the block move up by rowShift. RelocateBlock walks the
 * stream one token at a time. It skips each token by a size that is either fixed by the token byte
 * or read from the bytes that follow. It edits only reference tokens: single cells and areas when
 * sameSheet is set, and sheet-indexed ones whose index resolves to this sheet. References inside
 * the block become error tokens of the same length, which keeps the walk aligned, and area
 * clipping is handed to IntersectBounds.
 */
using System;

internal partial class BinaryRecordScanner
{
    /// <summary>
    /// bounds gives the removed block as rows adff to adfg and columns adfh to adfi, and only
    /// references whose column lies in that span are touched. data is edited in place from offset
    /// up to end, and an offset of -1 means data begins with its own length prefix.
    /// </summary>
    internal static void RelocateBlock(Bounds2 bounds, int rowShift, SheetModel sheet, bool sameSheet,
        byte[] data, int offset, int end)
    {
        // With a zero shift every token stays as it is, so even references inside the bounds are
        // not marked as errors.
        if (rowShift == 0)
        {
            return;
        }
        if (offset == -1)
        {
            // The first two bytes hold the token byte count, so tokens start at 2 and end is that
            // count plus 2; a prefix of 20 gives an end of 22.
            offset = 2;
            end = System.BitConverter.ToUInt16(data, 0) + offset;
        }
        while (offset < end)
        {
            // Each case must move offset by the token's exact size, because a wrong size would
            // misread every token after it.
            byte token = data[offset];
            switch (token)
            {
                case 1:
                    offset += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11:
                case 12: case 13: case 14: case 15: case 16: case 17: case 18: case 19:
                case 20: case 21: case 22:
                    offset++;
                    break;
                case 23:
                {
                    // The byte after the length is a flag, and a nonzero flag means two bytes per
                    // character. With length 4, a nonzero flag skips 4*2+3 = 11 bytes and a zero
                    // flag skips 4+3 = 7.
                    byte length = data[offset + 1];
                    if (data[offset + 2] != 0)
                    {
                        offset += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        offset += (ushort)(length + 3);
                    }
                    break;
                }
                case 25:
                {
                    byte attrType = data[offset + 1];
                    // Type 4 holds a ushort count at offset+2 followed by count+1 two-byte
                    // entries, so a count of 3 spans (3+1)*2+4 = 12 bytes. Every other type is 4
                    // bytes.
                    if (attrType == 4)
                    {
                        ushort size = System.BitConverter.ToUInt16(data, offset + 2);
                        offset += (size + 1) * 2 + 4;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                }
                case 28: case 29:
                    offset += 2;
                    break;
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    offset += 3;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                case 35: case 42: case 44: case 67: case 74: case 76: case 99: case 106: case 108:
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
                case 36: case 68: case 100:
                {
                    if (sameSheet)
                    {
                        // The row is a ushort at offset+1 and the column a byte at offset+3. With
                        // bounds rows 5..9 and rowShift 5, row 12 becomes 7, row 7 is inside the
                        // block, and row 3 is left alone.
                        int row = System.BitConverter.ToUInt16(data, offset + 1);
                        byte column = data[offset + 3];
                        if (column >= bounds.adfh && column <= bounds.adfi)
                        {
                            if (row > bounds.adfg)
                            {
                                row -= rowShift;
                                // Only the low two bytes of the int are copied back, matching the
                                // ushort read above.
                                System.Array.Copy(System.BitConverter.GetBytes(row), 0, data, offset + 1, 2);
                            }
                            else if (row >= bounds.adff)
                            {
                                // Adding 6 turns 36, 68 or 100 into 42, 74 or 106, which the
                                // 5-byte case skips, so the token keeps its length.
                                data[offset] = (byte)(data[offset] + 6);
                            }
                        }
                    }
                    offset += 5;
                    break;
                }
                case 37: case 43: case 69: case 75: case 101: case 107:
                {
                    if (sameSheet)
                    {
                        int firstRow = System.BitConverter.ToUInt16(data, offset + 1);
                        byte firstColumn = data[offset + 5];
                        int lastRow = System.BitConverter.ToUInt16(data, offset + 3);
                        int lastColumn = data[offset + 7];
                        bool changed;
                        bool removed;
                        // IntersectBounds sets removed when the area lies wholly in the removed
                        // rows and changed when it needs new bounds. The returned area holds the
                        // new rows in adff and adfg and the new columns in adfh and adfi.
                        Bounds2 area = IntersectBounds(bounds, rowShift, firstRow, firstColumn, lastRow,
                            lastColumn, out changed, out removed);
                        if (removed)
                        {
                            // An area that falls wholly inside the removed rows becomes an error
                            // area, and its size stays the same. One already in error form keeps
                            // its code.
                            if ((data[offset] & 0x1F) == 5)
                            {
                                data[offset] = (byte)(data[offset] + 6);
                            }
                        }
                        else if (changed)
                        {
                            if (area.adff != firstRow)
                            {
                                // A row word is rewritten only when it differs, while both column
                                // bytes are always written back from the returned area.
                                System.Array.Copy(System.BitConverter.GetBytes((ushort)area.adff), 0, data, offset + 1, 2);
                            }
                            if (area.adfg != lastRow)
                            {
                                System.Array.Copy(System.BitConverter.GetBytes((ushort)area.adfg), 0, data, offset + 3, 2);
                            }
                            data[offset + 5] = (byte)area.adfh;
                            data[offset + 7] = (byte)area.adfi;
                        }
                    }
                    offset += 9;
                    break;
                }
                case 58: case 90: case 122:
                {
                    int sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);
                    // Here sameSheet is not used. Instead, the token's sheet index, resolved
                    // through sheet.lho().suf().lyk, must equal sheet.ljz(), and the row sits at
                    // offset+3 with the column at offset+5.
                    if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz())
                    {
                        int row = System.BitConverter.ToUInt16(data, offset + 3);
                        byte column = data[offset + 5];
                        if (column >= bounds.adfh && column <= bounds.adfi)
                        {
                            if (row > bounds.adfg)
                            {
                                row -= rowShift;
                                System.Array.Copy(System.BitConverter.GetBytes(row), 0, data, offset + 3, 2);
                            }
                            else if (row >= bounds.adff)
                            {
                                // Adding 2 turns 58, 90 or 122 into 60, 92 or 124, all of them
                                // 7-byte tokens, so the stream stays aligned.
                                data[offset] = (byte)(data[offset] + 2);
                            }
                        }
                    }
                    offset += 7;
                    break;
                }
                case 59: case 91: case 123:
                {
                    int sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);
                    // This uses the same sheet test as the single-cell case, with rows at offset+3
                    // and +5 and columns at +7 and +9.
                    if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz())
                    {
                        int firstRow = System.BitConverter.ToUInt16(data, offset + 3);
                        byte firstColumn = data[offset + 7];
                        int lastRow = System.BitConverter.ToUInt16(data, offset + 5);
                        int lastColumn = data[offset + 9];
                        bool changed;
                        bool removed;
                        Bounds2 area = IntersectBounds(bounds, rowShift, firstRow, firstColumn, lastRow,
                            lastColumn, out changed, out removed);
                        if (removed)
                        {
                            // 59, 91 or 123 become 61, 93 or 125, the 11-byte error form. Those
                            // codes never reach this case, so there is no check for an existing
                            // error form.
                            data[offset] = (byte)(data[offset] + 2);
                        }
                        else if (changed)
                        {
                            if (area.adff != firstRow)
                            {
                                System.Array.Copy(System.BitConverter.GetBytes((ushort)area.adff), 0, data, offset + 3, 2);
                            }
                            if (area.adfg != lastRow)
                            {
                                System.Array.Copy(System.BitConverter.GetBytes((ushort)area.adfg), 0, data, offset + 5, 2);
                            }
                            data[offset + 7] = (byte)area.adfh;
                            data[offset + 9] = (byte)area.adfi;
                        }
                    }
                    offset += 11;
                    break;
                }
                default:
                    // An unknown token ends the walk because its size cannot be known, and the
                    // rest of the stream is left unedited.
                    return;
            }
        }
    }
}
