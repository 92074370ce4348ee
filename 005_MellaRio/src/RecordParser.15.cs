/*
 * Shifts row numbers in place inside a byte-encoded token stream, adding rowShift to row
 * references at or after range.FirstRow whose columns lie inside the range. The loop reads one
 * token byte, rewrites any row fields that token carries, then moves offset past the token by a
 * fixed or self-described size. An unrecognised byte ends the walk early and leaves the remaining
 * bytes unchanged. Tokens that carry an external-sheet index are adjusted only when that index
 * resolves to the passed worksheet, and two token families are adjusted only when
 * shiftLocalReferences is true.
 */
using System;

internal partial class RecordParser
{
    internal static void ShiftFormulaRows(CellRange4 range, int rowShift, Worksheet2 sheet, bool shiftLocalReferences, byte[] data, int offset, int end)
    {
        int row;
        byte firstColumn, lastColumn;
        int sheetRef;
        byte length, token, attribute;
        ushort skip;

        // A zero shift returns before any bytes are read, so even a malformed stream is left
        // untouched.
        if (rowShift == 0)
        {
            return;
        }
        // An offset of -1 means the stream carries its own two-byte length prefix. For example, a
        // prefix of 10 puts the tokens at bytes 2 to 11 and sets end to 12.
        if (offset == -1)
        {
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }
        sheetRef = 0;
        while (offset < end)
        {
            token = data[offset];
            switch (token)
            {
                // This token holds a two-byte row at offset+1 and a column byte at offset+3, five
                // bytes in all. It is shifted whatever shiftLocalReferences says.
                case 1:
                    row = BitConverter.ToUInt16(data, offset + 1);
                    firstColumn = data[offset + 3];
                    if (row >= range.FirstRow && firstColumn >= range.FirstColumn && firstColumn <= range.LastColumn)
                    {
                        row += rowShift;
                        // Only the low two bytes of the int are written back, so the field keeps
                        // its two-byte width.
                        Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 1, 2);
                    }
                    offset += 5;
                    break;
                // These tokens are a single byte and carry no row to adjust.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 23:
                    // A length byte is followed by a flag byte. A nonzero flag means two bytes per
                    // character, so a length of 4 skips 4*2+3 = 11 bytes, or 4+3 = 7 when the flag
                    // is zero.
                    length = data[offset + 1];
                    if (data[offset + 2] != 0)
                    {
                        offset += length * 2 + 3;
                    }
                    else
                    {
                        offset += length + 3;
                    }
                    break;
                case 25:
                    attribute = data[offset + 1];
                    if (attribute == 4)
                    {
                        // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                        // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                        skip = BitConverter.ToUInt16(data, offset + 2);
                        offset += skip * 2 + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                // This case and the ones down to the next reference case only skip fixed sizes,
                // from 2 to 11 bytes, and change nothing.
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
                // Same layout as token 1, but changed only when shiftLocalReferences is set. The
                // offset still advances by 5 either way.
                case 36: case 68: case 100:
                    if (shiftLocalReferences)
                    {
                        row = BitConverter.ToUInt16(data, offset + 1);
                        firstColumn = data[offset + 3];
                        if (row >= range.FirstRow && firstColumn >= range.FirstColumn && firstColumn <= range.LastColumn)
                        {
                            row += rowShift;
                            Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 1, 2);
                        }
                    }
                    offset += 5;
                    break;
                case 37: case 43: case 69: case 75: case 101: case 107:
                    if (shiftLocalReferences)
                    {
                        // Rows sit at offset+1 and offset+3, and columns at offset+5 and offset+7.
                        // The whole column span must fit inside the range's columns before either
                        // row can move.
                        firstColumn = data[offset + 5];
                        lastColumn = data[offset + 7];
                        if (range.FirstColumn <= firstColumn && range.LastColumn >= lastColumn)
                        {
                            row = BitConverter.ToUInt16(data, offset + 1);
                            // Each row moves on its own. With FirstRow 10, shift 3 and rows 5 and
                            // 12, the result is rows 5 and 15.
                            if (row >= range.FirstRow)
                            {
                                row += rowShift;
                                Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 1, 2);
                            }
                            row = BitConverter.ToUInt16(data, offset + 3);
                            if (row >= range.FirstRow)
                            {
                                row += rowShift;
                                // Only the second row is capped at 65535; the first row is written
                                // back without a cap.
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
                case 58: case 90: case 122:
                    // The two-byte sheet index comes first, which pushes the row to offset+3 and
                    // the column to offset+5. The comparison checks that this index maps to the
                    // worksheet being edited.
                    sheetRef = BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.GetWorkbook().GetExternSheets().GetSheetIndex(sheetRef) == sheet.GetSheetIndex())
                    {
                        row = BitConverter.ToUInt16(data, offset + 3);
                        firstColumn = data[offset + 5];
                        if (row >= range.FirstRow && firstColumn >= range.FirstColumn && firstColumn <= range.LastColumn)
                        {
                            row += rowShift;
                            Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 3, 2);
                        }
                    }
                    offset += 7;
                    break;
                case 59: case 91: case 123:
                    // Same range rule as the local range case, with every field two bytes later:
                    // rows at offset+3 and offset+5, columns at offset+7 and offset+9.
                    sheetRef = BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.GetWorkbook().GetExternSheets().GetSheetIndex(sheetRef) == sheet.GetSheetIndex())
                    {
                        firstColumn = data[offset + 7];
                        lastColumn = data[offset + 9];
                        if (range.FirstColumn <= firstColumn && range.LastColumn >= lastColumn)
                        {
                            row = BitConverter.ToUInt16(data, offset + 3);
                            if (row >= range.FirstRow)
                            {
                                row += rowShift;
                                Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 3, 2);
                            }
                            row = BitConverter.ToUInt16(data, offset + 5);
                            if (row >= range.FirstRow)
                            {
                                row += rowShift;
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
                default:
                    // An unknown token byte gives no size to skip, so the walk stops here rather
                    // than misreading the bytes that follow.
                    return;
            }
        }
    }
}
