/*
 * Walks a length-prefixed stream of one-byte tokens and their operands, adding rowOffset to the
 * stored 16-bit row of each cell or area operand at or below the range's first row and inside its
 * column span. Rows are rewritten in place in data. Each case moves offset past its token's fixed
 * or encoded size, so the walk stays aligned only while every token is known. Tokens that carry a
 * sheet index are patched only when the sheet lookup matches the worksheet; some plain reference
 * tokens are patched only when patchLocalReferences is set.
 */
using System;

internal partial class InstructionPatcher
{
    /// <summary>
    /// offset and end bound the token bytes; an offset of -1 means data begins with its own 16-bit
    /// length, handled below.
    /// </summary>
    internal static void PatchRecords(CellRange4 range, int rowOffset, Worksheet2 worksheet, bool patchLocalReferences, byte[] data, int offset, int end)
    {
        // A zero shift changes no row, so the stream is not walked at all.
        if (rowOffset == 0)
        {
            return;
        }
        if (offset == -1)
        {
            // Example: data starting with bytes 0x0A 0x00 gives a length of 10, so tokens are read
            // from offset 2 up to end 12.
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }
        // Scratch locals shared by several cases below.
        int row;
        int sheetIndex;
        byte column;
        byte firstColumn;
        byte lastColumn;
        while (offset < end)
        {
            // Every case must advance offset past the whole token, or later operand bytes would be
            // read as tokens.
            byte token = data[offset];
            switch (token)
            {
                case 1:
                    // Layout: 2-byte row at offset+1, 1-byte column at offset+3. With adcy 5 and
                    // rowOffset 3, a stored row 7 becomes 10 while row 4 stays.
                    row = BitConverter.ToUInt16(data, offset + 1);
                    column = data[offset + 3];
                    if (row >= range.adcy && column >= range.adda && column <= range.LastColumn)
                    {
                        row += rowOffset;
                        // Only the first two of the int's four bytes are written back, replacing
                        // the stored row.
                        Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 1, 2);
                    }
                    offset += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11:
                case 12: case 13: case 14: case 15: case 16: case 17: case 18: case 19:
                case 20: case 21: case 22:
                    // These tokens have no operand bytes.
                    offset++;
                    break;
                case 23:
                    byte length = data[offset + 1];
                    // A nonzero flag byte means two bytes per character, so a length of 4 skips
                    // 4*2+3 = 11 bytes instead of 4+3 = 7.
                    if (data[offset + 2] != 0)
                    {
                        offset += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        offset += (ushort)(length + 3);
                    }
                    break;
                case 25:
                    byte attribute = data[offset + 1];
                    if (attribute == 4)
                    {
                        ushort count = BitConverter.ToUInt16(data, offset + 2);
                        // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                        // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                        offset += count * 2 + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                case 28:
                case 29:
                    offset += 2;
                    break;
                // Each group below shares one operand size and is skipped without inspection.
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    offset += 3;
                    break;
                case 31:
                case 45: case 77: case 109:
                    offset += 9;
                    break;
                case 32: case 64: case 96:
                    offset += 8;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                case 35: case 67: case 99:
                case 42: case 44: case 74: case 76: case 106: case 108:
                    offset += 5;
                    break;
                case 36: case 68: case 100:
                    // Same layout and test as the first reference case, applied only when
                    // patchLocalReferences is set.
                    if (patchLocalReferences)
                    {
                        row = BitConverter.ToUInt16(data, offset + 1);
                        column = data[offset + 3];
                        if (row >= range.adcy && column >= range.adda && column <= range.LastColumn)
                        {
                            row += rowOffset;
                            Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 1, 2);
                        }
                    }
                    offset += 5;
                    break;
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                    if (patchLocalReferences)
                    {
                        // Area layout: first row at offset+1, last row at offset+3, first and last
                        // column at offset+5 and offset+7; the area moves only if its whole column
                        // span lies inside the range.
                        firstColumn = data[offset + 5];
                        lastColumn = data[offset + 7];
                        if (range.adda <= firstColumn && lastColumn <= range.LastColumn)
                        {
                            // Each row end is tested separately, so an area starting above adcy
                            // and ending inside it has only its last row shifted, which makes it
                            // taller.
                            row = BitConverter.ToUInt16(data, offset + 1);
                            if (row >= range.adcy)
                            {
                                row += rowOffset;
                                Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 1, 2);
                            }
                            row = BitConverter.ToUInt16(data, offset + 3);
                            if (row >= range.adcy)
                            {
                                row += rowOffset;
                                // The last row is clamped so it fits the two bytes written back;
                                // 65534 + 3 becomes 65535 instead of wrapping to 1.
                                if (row > 65535)
                                {
                                    row = 65535;
                                }
                                Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 3, 2);
                            }
                        }
                    }
                    offset += 9;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 57: case 89: case 121:
                case 60: case 92: case 124:
                    offset += 7;
                    break;
                case 58: case 90: case 122:
                    // The 16-bit sheet index at offset+1 moves the row and column fields two bytes
                    // later than in the local form.
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    // Rows are patched only when srz().lwf gives the same value as
                    // GetItemCountValue(); otherwise the token is skipped whole.
                    if (worksheet.GetRows().srz().lwf(sheetIndex) == worksheet.GetItemCountValue())
                    {
                        row = BitConverter.ToUInt16(data, offset + 3);
                        column = data[offset + 5];
                        if (row >= range.adcy && column >= range.adda && column <= range.LastColumn)
                        {
                            row += rowOffset;
                            Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 3, 2);
                        }
                    }
                    offset += 7;
                    break;
                case 59: case 91: case 123:
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (worksheet.GetRows().srz().lwf(sheetIndex) == worksheet.GetItemCountValue())
                    {
                        // Same area rules and 65535 clamp as the local form, with every field two
                        // bytes later.
                        firstColumn = data[offset + 7];
                        lastColumn = data[offset + 9];
                        if (range.adda <= firstColumn && lastColumn <= range.LastColumn)
                        {
                            row = BitConverter.ToUInt16(data, offset + 3);
                            if (row >= range.adcy)
                            {
                                row += rowOffset;
                                Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 3, 2);
                            }
                            row = BitConverter.ToUInt16(data, offset + 5);
                            if (row >= range.adcy)
                            {
                                row += rowOffset;
                                if (row > 65535)
                                {
                                    row = 65535;
                                }
                                Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 5, 2);
                            }
                        }
                    }
                    offset += 11;
                    break;
                case 61: case 93: case 125:
                    offset += 11;
                    break;
                default:
                    // An unknown token has no known size, so the walk stops here and leaves the
                    // remaining bytes unpatched.
                    return;
            }
        }
    }
}
