internal partial class InstructionPatcher
{
    /// <summary>
    /// Walks the token stream in data from pos to end and edits it in place, shifting each flagged
    /// row field by rowOffset and each flagged column field by columnOffset. Each token's first
    /// byte picks how many bytes it spans, and pos moves by that size. Out-of-range results are
    /// clamped, or for some tokens the token code itself is rewritten.
    /// </summary>
    internal static void PatchInstructions(int reserved1, int rowOffset, int minRow, int reserved2, int columnOffset,
        int minLastColumn, byte[] data, int start, int end)
    {
        int pos = start;
        // A start of -1 means the stream carries its own 16-bit length in its first two bytes and
        // the tokens begin at offset 2; the end argument is then ignored. Example: if those two
        // bytes read 10, tokens span offsets 2 through 11 and end becomes 12.
        if (pos == -1)
        {
            pos = 2;
            end = pos + System.BitConverter.ToUInt16(data, 0);
        }
        int row;
        int column;
        byte flags;
        // The loop ends once pos reaches or passes end, or when the default case meets an unlisted
        // token code.
        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                // Token 1 spans 5 bytes: a two-byte row at pos+1 and a one-byte column at pos+3.
                // Both are clamped, not rejected. Example: row 10 with rowOffset -20 gives -10,
                // which is stored as 0.
                case 1:
                    if (rowOffset != 0)
                    {
                        row = System.BitConverter.ToUInt16(data, pos + 1) + rowOffset;
                        if (row < 0)
                        {
                            row = 0;
                        }
                        else if (row > 65535)
                        {
                            row = 65535;
                        }
                        // GetBytes and ToUInt16 both use the machine's byte order, so the value
                        // read here is written back in the same layout.
                        System.Array.Copy(System.BitConverter.GetBytes((ushort)row), 0, data, pos + 1, 2);
                    }
                    if (columnOffset != 0)
                    {
                        column = data[pos + 3] + columnOffset;
                        if (column < 0)
                        {
                            column = 0;
                        }
                        else if (column > 255)
                        {
                            column = 255;
                        }
                        data[pos + 3] = (byte)column;
                    }
                    pos += 5;
                    break;
                // These codes are one byte long and hold no row or column data, so only the
                // position moves.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11:
                case 12: case 13: case 14: case 15: case 16: case 17: case 18: case 19:
                case 20: case 21: case 22:
                    pos++;
                    break;
                case 23:
                    // Token 23 holds a count byte at pos+1 and a flag byte at pos+2. A nonzero
                    // flag means two bytes per character. Example: a count of 5 with the flag set
                    // spans 5 * 2 + 3 = 13 bytes, or 8 bytes with it clear.
                    byte charCount = data[pos + 1];
                    if (data[pos + 2] != 0)
                    {
                        pos += (ushort)(charCount * 2 + 3);
                    }
                    else
                    {
                        pos += (ushort)(charCount + 3);
                    }
                    break;
                case 25:
                    byte attrFlags = data[pos + 1];
                    // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                    // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                    if (attrFlags == 4)
                    {
                        // Example: a count of 3 moves pos forward by 12 bytes.
                        ushort choiceCount = System.BitConverter.ToUInt16(data, pos + 2);
                        pos += choiceCount * 2 + 6;
                    }
                    else
                    {
                        pos += 4;
                    }
                    break;
                case 28: case 29:
                    pos += 2;
                    break;
                // Every group from here down lists codes that are 32 apart and have the same size.
                // Any new code of the same family must go into the group that matches its length,
                // or every later token will be read at the wrong offset.
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    pos += 3;
                    break;
                case 34: case 66: case 98:
                    pos += 4;
                    break;
                case 35: case 67: case 99:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    pos += 5;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 57: case 89: case 121:
                case 60: case 92: case 124:
                    pos += 7;
                    break;
                case 32: case 64: case 96:
                    pos += 8;
                    break;
                case 31:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    pos += 9;
                    break;
                case 61: case 93: case 125:
                    pos += 11;
                    break;
                // A 5-byte token: row at pos+1, column at pos+3, flags at pos+4. Bit 128 allows
                // the row shift and bit 64 allows the column shift.
                case 36: case 68: case 100:
                    flags = data[pos + 4];
                    if (rowOffset != 0 && (flags & 128) != 0)
                    {
                        row = System.BitConverter.ToUInt16(data, pos + 1) + rowOffset;
                        // Unlike token 1, a row shifted past 65535 is left as it was, not capped.
                        if (row <= 65535)
                        {
                            if (row < 0)
                            {
                                // A row shifted below zero turns the token into code + 6 (36 to
                                // 42, 68 to 74, 100 to 106). Those codes are also 5 bytes long, so
                                // the step of 5 still lands on the next token. The continue skips
                                // the column edit.
                                data[pos] = (byte)(data[pos] + 6);
                                pos += 5;
                                continue;
                            }
                            System.Array.Copy(System.BitConverter.GetBytes((ushort)row), 0, data, pos + 1, 2);
                        }
                    }
                    if (columnOffset != 0 && (flags & 64) != 0)
                    {
                        column = data[pos + 3] + columnOffset;
                        if (column < 0)
                        {
                            // A negative column rewrites the code in the same way, but a column
                            // above 255 is capped.
                            data[pos] = (byte)(data[pos] + 6);
                            pos += 5;
                            continue;
                        }
                        if (column > 255)
                        {
                            column = 255;
                        }
                        data[pos + 3] = (byte)column;
                    }
                    pos += 5;
                    break;
                // A 9-byte token: rows at pos+1 and pos+3, first column and its flags at pos+5 and
                // pos+6, second column and its flags at pos+7 and pos+8. Both rows are clamped to
                // 0 through 65535.
                case 37: case 69: case 101:
                    if (rowOffset != 0)
                    {
                        flags = data[pos + 6];
                        if ((flags & 128) != 0)
                        {
                            row = System.BitConverter.ToUInt16(data, pos + 1) + rowOffset;
                            if (row > 65535)
                            {
                                row = 65535;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }
                            System.Array.Copy(System.BitConverter.GetBytes((ushort)row), 0, data, pos + 1, 2);
                        }
                        flags = data[pos + 8];
                        if ((flags & 128) != 0)
                        {
                            row = System.BitConverter.ToUInt16(data, pos + 3) + rowOffset;
                            if (row > 65535)
                            {
                                row = 65535;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }
                            System.Array.Copy(System.BitConverter.GetBytes((ushort)row), 0, data, pos + 3, 2);
                        }
                    }
                    if (columnOffset != 0)
                    {
                        flags = data[pos + 6];
                        if ((flags & 64) != 0)
                        {
                            column = data[pos + 5] + columnOffset;
                            if (column < 0)
                            {
                                // A negative first column rewrites the code by + 6 (37 to 43, and
                                // so on), which is also a 9-byte group. The continue leaves the
                                // second column unshifted, but any row edits made above stay in
                                // place.
                                data[pos] = (byte)(data[pos] + 6);
                                pos += 9;
                                continue;
                            }
                            if (column > 255)
                            {
                                column = 255;
                            }
                            data[pos + 5] = (byte)column;
                        }
                        flags = data[pos + 8];
                        if ((flags & 64) != 0)
                        {
                            // The second column is clamped to 0 rather than causing a code
                            // rewrite.
                            column = data[pos + 7] + columnOffset;
                            if (column < 0)
                            {
                                column = 0;
                            }
                            else if (column > 255)
                            {
                                column = 255;
                            }
                            data[pos + 7] = (byte)column;
                        }
                    }
                    pos += 9;
                    break;
                // A 7-byte token: row at pos+3, column at pos+5, and a flag byte at pos+6 tested
                // by IsHighFlagSet and IsSecondFlagSet.
                case 58: case 90: case 122:
                    if (rowOffset != 0 && IsHighFlagSet(data[pos + 6]))
                    {
                        row = System.BitConverter.ToUInt16(data, pos + 3) + rowOffset;
                        if (row > 65535)
                        {
                            row = 65535;
                        }
                        else if (row < 0)
                        {
                            row = 0;
                        }
                        System.Array.Copy(System.BitConverter.GetBytes((ushort)row), 0, data, pos + 3, 2);
                    }
                    if (columnOffset != 0 && IsSecondFlagSet(data[pos + 6]))
                    {
                        column = data[pos + 5] + columnOffset;
                        if (column < 0)
                        {
                            // A negative column moves the code up by 2 (58 to 60, 90 to 92, 122 to
                            // 124), which is also a 7-byte group, so the 7-byte step still holds.
                            data[pos] = (byte)(data[pos] + 2);
                            pos += 7;
                            continue;
                        }
                        if (column > 255)
                        {
                            column = 255;
                        }
                        data[pos + 5] = (byte)column;
                    }
                    pos += 7;
                    break;
                // An 11-byte token: rows at pos+3 and pos+5, columns at pos+7 and pos+9, with flag
                // bytes at pos+8 and pos+10.
                case 59: case 91: case 123:
                    if (rowOffset != 0)
                    {
                        if (IsHighFlagSet(data[pos + 8]))
                        {
                            row = System.BitConverter.ToUInt16(data, pos + 3) + rowOffset;
                            if (row > 65535)
                            {
                                row = 65535;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }
                            else if (row < minRow && rowOffset < 0)
                            {
                                row = minRow;
                            }
                            System.Array.Copy(System.BitConverter.GetBytes((ushort)row), 0, data, pos + 3, 2);
                        }
                        if (IsHighFlagSet(data[pos + 10]))
                        {
                            row = System.BitConverter.ToUInt16(data, pos + 5);
                            // A second row of 65535 is kept as is. Otherwise it is shifted and
                            // capped at 65535 but has no zero clamp, so with a negative offset
                            // only the minRow check stops it from going below range.
                            if (row != 65535)
                            {
                                row += rowOffset;
                                if (row > 65535)
                                {
                                    row = 65535;
                                }
                                if (row < minRow && rowOffset < 0)
                                {
                                    row = minRow;
                                }
                                System.Array.Copy(System.BitConverter.GetBytes((ushort)row), 0, data, pos + 5, 2);
                            }
                        }
                    }
                    if (columnOffset != 0)
                    {
                        if (IsSecondFlagSet(data[pos + 8]))
                        {
                            column = data[pos + 7] + columnOffset;
                            if (column < 0)
                            {
                                // A negative first column moves the code up by 2 (59 to 61, and so
                                // on), which is 11 bytes like the original. The continue skips the
                                // second column.
                                data[pos] = (byte)(data[pos] + 2);
                                pos += 11;
                                continue;
                            }
                            if (column > 255)
                            {
                                column = 255;
                            }
                            data[pos + 7] = (byte)column;
                        }
                        if (IsSecondFlagSet(data[pos + 10]))
                        {
                            // The second column is capped at 255 and then raised to minLastColumn,
                            // so minLastColumn wins if it is larger. Example: column 4 with
                            // columnOffset -10 gives -6, which is stored as minLastColumn when
                            // that is 0 or more.
                            column = data[pos + 9] + columnOffset;
                            if (column > 255)
                            {
                                column = 255;
                            }
                            if (column < minLastColumn)
                            {
                                column = minLastColumn;
                            }
                            data[pos + 9] = (byte)column;
                        }
                    }
                    pos += 11;
                    break;
                default:
                    // Any code not listed, such as 0, 2, 24, 26 or 27, stops the walk at once.
                    // Bytes from that token on are left unedited.
                    return;
            }
        }
    }
}
