/*
 * Walks a formula's token bytes in place, stepping over each token by its fixed or encoded size,
 * and rewrites cell and area references for a span of count rows. A reference whose column lies in
 * range.Top..range.Bottom has its row lowered by count when it is past range.Right, or has its
 * token code bumped when it falls in range.Left..range.Right; areas are clipped through ClipBounds
 * instead. Sheet-qualified references are changed only when the workbook's extern sheet table maps
 * them to this worksheet's index, while unqualified ones are changed only when checkLocalRefs is
 * set. Scanning stops at end or at the first token code with no case.
 */
using System;

internal partial class RecordPatcher
{
    internal static void RewriteRecord2(CellBounds range, int count, Worksheet2 sheet, bool checkLocalRefs, byte[] formula, int offset, int end)
    {
        // With nothing to shift, the buffer is left untouched.
        if (count == 0)
        {
            return;
        }
        // An offset of -1 means the whole formula: its first four bytes give the token length. For
        // example, a prefix of 20 scans bytes 4 through 23. Otherwise the caller's offset and end
        // bound a sub-span.
        if (offset == -1)
        {
            offset = 4;
            end = BitConverter.ToInt32(formula, 0) + offset;
        }
        // Every case must advance offset by exactly its token's size, or later tokens would be
        // read from the middle of earlier ones.
        while (offset < end)
        {
            byte token = formula[offset];
            switch (token)
            {
            case 1:
            case 2:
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
                // These codes are a single byte with no operands.
                offset++;
                break;
            case 23:
            {
                // The token is one code byte, a 16-bit character count and two bytes per
                // character. For example, a count of 5 skips 13 bytes.
                int length = BitConverter.ToUInt16(formula, offset + 1);
                offset += length * 2 + 3;
                break;
            }
            case 25:
            {
                // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                byte attribute = formula[offset + 1];
                if (attribute == 4)
                {
                    ushort size = BitConverter.ToUInt16(formula, offset + 2);
                    // For example, a size of 2 skips 2 * 2 + 6 = 10 bytes.
                    offset += size * 2 + 6;
                }
                else
                {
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
            case 65:
            case 97:
            case 41:
            case 73:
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
            case 64:
            case 96:
            case 61:
            case 93:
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
            case 36:
            case 68:
            case 100:
                // Row is a 32-bit value at offset + 1 and column a short reference at offset + 5.
                if (checkLocalRefs)
                {
                    int row = BitConverter.ToInt32(formula, offset + 1);
                    int column = ValueCodec.ReadShortRef(formula, offset + 5);
                    if (column >= range.Top && column <= range.Bottom)
                    {
                        // With Left 10, Right 12 and count 3, row 20 becomes 17, row 11 is marked,
                        // and row 5 or any column outside Top..Bottom stays as it is.
                        if (row > range.Right)
                        {
                            row -= count;
                            ValueCodec.WriteIntOffset(formula, offset + 1, row, 0, false, false);
                        }
                        else if (row >= range.Left)
                        {
                            // Adding 6 turns 36, 68 or 100 into 42, 74 or 106, which the loop also
                            // skips as 7 bytes, so the buffer layout is kept.
                            formula[offset] = (byte)(formula[offset] + 6);
                        }
                    }
                }
                offset += 7;
                break;
            case 37:
            case 69:
            case 101:
                if (checkLocalRefs)
                {
                    // Both rows are 32-bit values ahead of both 16-bit columns: rows at +1 and +5,
                    // columns at +9 and +11.
                    int firstRow = BitConverter.ToInt32(formula, offset + 1);
                    int firstColumn = ValueCodec.ReadShortRef(formula, offset + 9);
                    int lastRow = BitConverter.ToInt32(formula, offset + 5);
                    int lastColumn = ValueCodec.ReadShortRef(formula, offset + 11);
                    bool changed;
                    bool removed;
                    // ClipBounds decides whether the area is wholly dropped, narrowed or shifted,
                    // returning the new bounds with Left and Right as rows and Top and Bottom as
                    // columns.
                    CellBounds clipped = ClipBounds(range, count, firstRow, firstColumn, lastRow, lastColumn, out changed, out removed);
                    if (removed)
                    {
                        // Adding 6 maps 37, 69 or 101 onto 43, 75 or 107, which take the same 13
                        // bytes.
                        formula[offset] = (byte)(formula[offset] + 6);
                    }
                    else if (changed)
                    {
                        // Rows are written back only where they differ, while both columns are
                        // written whenever the area changed.
                        if (clipped.Left != firstRow)
                        {
                            ValueCodec.WriteIntOffset(formula, offset + 1, clipped.Left, 0, false, false);
                        }
                        if (clipped.Right != lastRow)
                        {
                            ValueCodec.WriteIntOffset(formula, offset + 5, clipped.Right, 0, false, false);
                        }
                        ValueCodec.WriteShortOffset(formula, offset + 9, clipped.Top, 0, false, false);
                        ValueCodec.WriteShortOffset(formula, offset + 11, clipped.Bottom, 0, false, false);
                    }
                }
                offset += 13;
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
            case 42:
            case 44:
            case 74:
            case 76:
            case 106:
            case 108:
            case 57:
            case 89:
            case 121:
                offset += 7;
                break;
            case 43:
            case 45:
            case 75:
            case 77:
            case 107:
            case 109:
                offset += 13;
                break;
            case 58:
            case 90:
            case 122:
            {
                // The 16-bit value at offset + 1 indexes the extern sheet table; the reference is
                // touched only when it resolves to this worksheet.
                int sheetRef = BitConverter.ToUInt16(formula, offset + 1);
                if (sheet.GetWorkbook().GetExternSheets().GetSheetIndex(sheetRef) == sheet.GetSheetIndex())
                {
                    int row = BitConverter.ToInt32(formula, offset + 3);
                    int column = ValueCodec.ReadShortRef(formula, offset + 7);
                    if (column >= range.Top && column <= range.Bottom)
                    {
                        if (row > range.Right)
                        {
                            row -= count;
                            ValueCodec.WriteIntOffset(formula, offset + 3, row, 0, false, false);
                        }
                        else if (row >= range.Left)
                        {
                            // Adding 2 maps 58, 90 or 122 onto 60, 92 or 124, which are also 9
                            // bytes long.
                            formula[offset] = (byte)(formula[offset] + 2);
                        }
                    }
                }
                offset += 9;
                break;
            }
            case 59:
            case 91:
            case 123:
            {
                int sheetRef = BitConverter.ToUInt16(formula, offset + 1);
                if (sheet.GetWorkbook().GetExternSheets().GetSheetIndex(sheetRef) == sheet.GetSheetIndex())
                {
                    // The layout matches the unqualified area token, pushed two bytes later by the
                    // sheet index.
                    int firstRow = BitConverter.ToInt32(formula, offset + 3);
                    int firstColumn = ValueCodec.ReadShortRef(formula, offset + 11);
                    int lastRow = BitConverter.ToInt32(formula, offset + 7);
                    int lastColumn = ValueCodec.ReadShortRef(formula, offset + 13);
                    bool changed;
                    bool removed;
                    CellBounds clipped = ClipBounds(range, count, firstRow, firstColumn, lastRow, lastColumn, out changed, out removed);
                    if (removed)
                    {
                        // Adding 2 maps 59, 91 or 123 onto 61, 93 or 125, which keep the 15-byte
                        // size.
                        formula[offset] = (byte)(formula[offset] + 2);
                    }
                    else if (changed)
                    {
                        if (clipped.Left != firstRow)
                        {
                            ValueCodec.WriteIntOffset(formula, offset + 3, clipped.Left, 0, false, false);
                        }
                        if (clipped.Right != lastRow)
                        {
                            ValueCodec.WriteIntOffset(formula, offset + 7, clipped.Right, 0, false, false);
                        }
                        ValueCodec.WriteShortOffset(formula, offset + 11, clipped.Top, 0, false, false);
                        ValueCodec.WriteShortOffset(formula, offset + 13, clipped.Bottom, 0, false, false);
                    }
                }
                offset += 15;
                break;
            }
            default:
                // An unlisted code has no known size, so the scan ends here and any later
                // references are left unchanged.
                return;
            }
        }
    }
}
