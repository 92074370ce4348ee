/*
 * Walks a byte stream of tokens and rewrites, in place, the row and column fields of tokens that
 * carry cell positions, shifting them by rowOffset and columnOffset. Each token's first byte
 * selects its layout and size, and unrecognised bytes end the walk. Shifted rows are held to
 * 0..1048575 and columns to 0..16383. Depending on the token group, an out-of-range result is
 * clamped, raised to minRow or minColumn, or the token byte is changed. The locals flags, row and
 * column are reused by every case, so each case sets them before reading them.
 */
using System;

internal partial class RecordScanner
{
    /// <summary>
    /// data is changed in place between start and the exclusive end. minRow and minColumn are read
    /// only by the group of tokens 59, 91 and 123.
    /// </summary>
    internal static void RewriteRecords(int reserved, int rowOffset, int minRow, int expColumn, int columnOffset, int minColumn, byte[] data, int start, int end)
    {
        int pos = start;
        // A start of -1 means the buffer starts with a 4-byte length and tokens follow it. For a
        // stored length of 20, the tokens occupy bytes 4 through 23 and end becomes 24.
        if (pos == -1)
        {
            pos = 4;
            end = pos + BitConverter.ToInt32(data, 0);
        }

        byte flags = 0;
        int row;
        int column;
        // Every case must move pos past exactly one whole token. If it moves too far or not far
        // enough, later bytes are read as tokens at the wrong positions.
        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 1:
                    // Token 1 is 7 bytes: a 32-bit row at +1 and a column at +5. It is shifted
                    // without any flag test, and the result is clamped. For example, row 10 with
                    // offset -15 gives -5, which is stored as 0.
                    if (rowOffset != 0)
                    {
                        row = BitConverter.ToInt32(data, pos + 1) + rowOffset;
                        if (row < 0)
                        {
                            row = 0;
                        }
                        else if (row > 1048575)
                        {
                            row = 1048575;
                        }

                        ValueCodec.WriteRow(data, pos + 1, row, 0, true, false);
                    }

                    if (columnOffset != 0)
                    {
                        // The column is read and clamped here, but the value passed to the write
                        // below is expColumn.
                        column = ValueCodec.ReadColumn(data, pos + 5) + columnOffset;
                        if (column < 0)
                        {
                            column = 0;
                        }
                        else if (column > 16383)
                        {
                            column = 16383;
                        }

                        ValueCodec.WriteValue(data, pos + 5, expColumn, 0, true, false);
                    }

                    pos += 7;
                    break;

                // Token 2 has the same 7-byte size as token 1, but its contents are never shifted.
                case 2:
                    pos += 7;
                    break;

                // These tokens are single bytes with no data after them.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    pos++;
                    break;

                case 23:
                    // A 16-bit count at +1 sets the length to 2*count+3 bytes. A count of 5
                    // advances pos by 13.
                    int length = BitConverter.ToUInt16(data, pos + 1);
                    pos += length * 2 + 3;
                    break;

                // When the subtype byte at +1 is 4, the token carries a 16-bit count at +2 and
                // spans 2 * count + 6 bytes. Every other subtype is a fixed 4 bytes.
                case 25:
                    if (data[pos + 1] == 4)
                    {
                        pos += BitConverter.ToUInt16(data, pos + 2) * 2 + 6;
                    }
                    else
                    {
                        pos += 4;
                    }

                    break;

                // From here down, each group lists token values that share one layout, often in
                // sets 32 apart such as 36, 68 and 100.
                case 28:
                case 29:
                    pos += 2;
                    break;

                // These tokens have fixed sizes (3, 9, 15, 4 or 5 bytes here) and are skipped
                // without being changed.
                case 30:
                case 33:
                case 65:
                case 97:
                case 41:
                case 73:
                case 105:
                    pos += 3;
                    break;

                case 31:
                case 60:
                case 92:
                case 124:
                    pos += 9;
                    break;

                case 32:
                case 64:
                case 96:
                case 61:
                case 93:
                case 125:
                    pos += 15;
                    break;

                case 34:
                case 66:
                case 98:
                    pos += 4;
                    break;

                case 35:
                case 67:
                case 99:
                    pos += 5;
                    break;

                case 36:
                case 68:
                case 100:
                    // Only the top two bits of the flags byte at +6 are kept. The row shift below
                    // depends on IsBit7Set and the column shift on IsBit6Set.
                    flags = (byte)(data[pos + 6] & 0xC0);
                    if (rowOffset != 0 && IsBit7Set(flags))
                    {
                        // A row past the top is clamped, but a row below zero is handled
                        // differently.
                        row = BitConverter.ToInt32(data, pos + 1) + rowOffset;
                        if (row > 1048575)
                        {
                            row = 1048575;
                        }
                        else if (row < 0)
                        {
                            // Adding 6 to the token byte changes 36 to 42, 68 to 74 and 100 to
                            // 106. Those values are in the 7-byte skip group below, so later
                            // passes step over this token unchanged. The column step is skipped
                            // for this token. For example, row 2 with offset -5 gives -3, so the
                            // token is converted.
                            data[pos] = (byte)(data[pos] + 6);
                            pos += 7;
                            break;
                        }

                        ValueCodec.WriteRow(data, pos + 1, row, 0, false, false);
                    }

                    // This runs only if the row step did not convert the token. It tests the same
                    // masked flags.
                    if (columnOffset != 0 && IsBit6Set(flags))
                    {
                        column = ValueCodec.ReadColumn(data, pos + 5) + columnOffset;
                        if (column < 0)
                        {
                            // A column below zero converts the token the same way a negative row
                            // does.
                            data[pos] = (byte)(data[pos] + 6);
                            pos += 7;
                            break;
                        }

                        if (column > 16383)
                        {
                            column = 16383;
                        }

                        ValueCodec.WriteColumn(data, pos + 5, column, 0, false, false);
                    }

                    // Writes the kept top two bits back into the flags byte at +6.
                    data[pos + 6] |= flags;
                    pos += 7;
                    break;

                // These tokens are 13 bytes: rows at +1 and +5, columns at +9 and +11, and flag
                // bytes at +10 and +12. The flag at +10 governs the first row and column, and the
                // flag at +12 governs the second pair. Unlike group 36, an out-of-range result is
                // clamped to the range rather than converting the token.
                case 37:
                case 69:
                case 101:
                    if (rowOffset != 0)
                    {
                        flags = data[pos + 10];
                        if (IsBit7Set(flags))
                        {
                            row = BitConverter.ToInt32(data, pos + 1) + rowOffset;
                            if (row > 1048575)
                            {
                                row = 1048575;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }

                            ValueCodec.WriteRow(data, pos + 1, row, 0, false, false);
                        }

                        flags = data[pos + 12];
                        if (IsBit7Set(flags))
                        {
                            row = BitConverter.ToInt32(data, pos + 5) + rowOffset;
                            if (row > 1048575)
                            {
                                row = 1048575;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }

                            ValueCodec.WriteRow(data, pos + 5, row, 0, false, false);
                        }
                    }

                    if (columnOffset != 0)
                    {
                        // The flags are masked to their top two bits before IsBit6Set. After the
                        // column is written, those bits are ORed back into the same byte.
                        flags = (byte)(data[pos + 10] & 0xC0);
                        if (IsBit6Set(flags))
                        {
                            column = ValueCodec.ReadColumn(data, pos + 9) + columnOffset;
                            if (column < 0)
                            {
                                column = 0;
                            }
                            else if (column > 16383)
                            {
                                column = 16383;
                            }

                            ValueCodec.WriteColumn(data, pos + 9, column, 0, false, false);
                            data[pos + 10] |= flags;
                        }

                        flags = (byte)(data[pos + 12] & 0xC0);
                        if (IsBit6Set(flags))
                        {
                            column = ValueCodec.ReadColumn(data, pos + 11) + columnOffset;
                            if (column < 0)
                            {
                                column = 0;
                            }
                            else if (column > 16383)
                            {
                                column = 16383;
                            }

                            ValueCodec.WriteColumn(data, pos + 11, column, 0, false, false);
                            data[pos + 12] |= flags;
                        }
                    }

                    pos += 13;
                    break;

                // These 7-byte tokens are skipped unchanged. This includes the 42, 74 and 106
                // produced by the conversion in group 36.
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
                    pos += 7;
                    break;

                // These 13-byte tokens have the same size as group 37 but are not shifted.
                case 43:
                case 75:
                case 107:
                case 45:
                case 77:
                case 109:
                    pos += 13;
                    break;

                // These tokens are 9 bytes: a row at +3, a column at +7 and flags at +8. Bytes +1
                // and +2 are not touched. Both fields are clamped rather than converted.
                case 58:
                case 90:
                case 122:
                    if (rowOffset != 0)
                    {
                        // The flag byte at +8 is masked to its top two bits before the row test.
                        flags = (byte)(data[pos + 8] & 0xC0);
                        if (IsBit7Set(flags))
                        {
                            row = BitConverter.ToInt32(data, pos + 3) + rowOffset;
                            if (row > 1048575)
                            {
                                row = 1048575;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }

                            ValueCodec.WriteRow(data, pos + 3, row, 0, false, false);
                        }
                    }

                    if (columnOffset != 0)
                    {
                        flags = (byte)(data[pos + 8] & 0xC0);
                        if (IsBit6Set(flags))
                        {
                            column = ValueCodec.ReadColumn(data, pos + 7) + columnOffset;
                            if (column > 16383)
                            {
                                column = 16383;
                            }
                            else if (column < 0)
                            {
                                column = 0;
                            }

                            ValueCodec.WriteColumn(data, pos + 7, column, 0, false, false);
                            data[pos + 8] |= flags;
                        }
                    }

                    pos += 9;
                    break;

                // These tokens are 15 bytes: rows at +3 and +7, columns at +11 and +13, and flags
                // at +12 and +14. The flag at +12 governs the first row and column, and the flag
                // at +14 the second pair.
                case 59:
                case 91:
                case 123:
                    if (rowOffset != 0)
                    {
                        flags = (byte)(data[pos + 12] & 0xC0);
                        if (IsBit7Set(flags))
                        {
                            row = BitConverter.ToInt32(data, pos + 3) + rowOffset;
                            if (row > 1048575)
                            {
                                row = 1048575;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }
                            // Only when the shift is negative, a row that lands below minRow is
                            // raised to minRow. With minRow 5, row 8 and offset -6, the result 2
                            // becomes 5. A positive offset never triggers this, even if the row is
                            // below minRow.
                            if (row < minRow && rowOffset < 0)
                            {
                                row = minRow;
                            }

                            ValueCodec.WriteRow(data, pos + 3, row, 0, false, false);
                        }

                        flags = (byte)(data[pos + 14] & 0xC0);
                        if (IsBit7Set(flags))
                        {
                            // The second row uses the same clamping and minRow rule as the first.
                            row = BitConverter.ToInt32(data, pos + 7) + rowOffset;
                            if (row > 1048575)
                            {
                                row = 1048575;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }
                            if (row < minRow && rowOffset < 0)
                            {
                                row = minRow;
                            }

                            ValueCodec.WriteRow(data, pos + 7, row, 0, false, false);
                        }
                    }

                    if (columnOffset != 0)
                    {
                        flags = (byte)(data[pos + 12] & 0xC0);
                        if (IsBit6Set(flags))
                        {
                            column = ValueCodec.ReadColumn(data, pos + 11) + columnOffset;
                            if (column > 16383)
                            {
                                column = 16383;
                            }
                            else if (column < 0)
                            {
                                column = 0;
                            }

                            // Same rule for columns: with minColumn 3, column 4 and offset -2, the
                            // result 2 becomes 3.
                            if (column < minColumn && columnOffset < 0)
                            {
                                column = minColumn;
                            }

                            ValueCodec.WriteColumn(data, pos + 11, column, 0, false, false);
                            data[pos + 12] |= flags;
                        }

                        flags = (byte)(data[pos + 14] & 0xC0);
                        if (IsBit6Set(flags))
                        {
                            // The second column uses the same clamping and minColumn rule.
                            column = ValueCodec.ReadColumn(data, pos + 13) + columnOffset;
                            if (column > 16383)
                            {
                                column = 16383;
                            }
                            else if (column < 0)
                            {
                                column = 0;
                            }

                            if (column < minColumn && columnOffset < 0)
                            {
                                column = minColumn;
                            }

                            ValueCodec.WriteColumn(data, pos + 13, column, 0, false, false);
                            data[pos + 14] |= flags;
                        }
                    }

                    pos += 15;
                    break;

                // Any token value not listed here, including 0, 24, 26 and 27, ends the walk at
                // once. Bytes from that point to end are left as they are.
                default:
                    return;
            }
        }
    }
}
