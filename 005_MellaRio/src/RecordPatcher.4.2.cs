/*
 * Shifts the row and column fields inside a packed byte stream of tokens, rewriting the caller's
 * buffer in place and returning nothing. RebaseRecords walks the stream token by token. The first
 * byte of each token decides how many bytes it spans, and only a few token groups carry positions
 * that rowDelta and columnDelta move. Rows are 16-bit values and columns are single bytes, so
 * shifted values are clamped; for some tokens the token byte itself is rewritten instead. The walk
 * ends at the end position or at the first token byte it has no case for.
 */
using System;

internal partial class RecordPatcher
{
    /// <summary>
    /// Takes either the region from offset up to end of buffer or, with offset -1, a stream whose
    /// first two bytes hold its length. Every token must lie fully inside buffer, because reading
    /// past its end throws from BitConverter or the array indexer. Changes are made as the walk
    /// goes, so an exception leaves earlier tokens already rewritten.
    /// </summary>
    internal static void RebaseRecords(int reserved1, int rowDelta, int minRow, int reserved2, int columnDelta, int minColumn, byte[] buffer, int offset, int end)
    {
        int pos = offset;
        // An offset of -1 means the stream carries its own length: data starts at index 2 and runs
        // for the 16-bit count read from indices 0 and 1, so a count of 20 gives end = 22 and the
        // passed end is ignored.
        if (pos == -1)
        {
            pos = 2;
            end = pos + BitConverter.ToUInt16(buffer, 0);
        }

        // Scratch values shared by every case; each case assigns them before reading them, so
        // nothing carries over from one token to the next.
        byte flags = 0;
        int row;
        int column;
        byte length;
        byte attrType;
        ushort attrLength;

        // Each case must advance pos by the token's exact size, since the next token is found only
        // by adding that size; a wrong size would misread every byte after it.
        while (pos < end)
        {
            byte token = buffer[pos];
            switch (token)
            {
                // A 5-byte token with a 16-bit row at pos+1 and a column byte at pos+3, both
                // shifted without any flag check and clamped to their range, e.g. row 10 with
                // rowDelta -15 gives -5 and is stored as 0.
                case 1:
                    if (rowDelta != 0)
                    {
                        row = BitConverter.ToUInt16(buffer, pos + 1) + rowDelta;
                        if (row < 0)
                        {
                            row = 0;
                        }
                        else if (row > 65535)
                        {
                            row = 65535;
                        }

                        // BitConverter.GetBytes uses the same machine byte order as the ToUInt16
                        // read above, so the row goes back in the layout it was read in.
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, buffer, pos + 1, 2);
                    }

                    if (columnDelta != 0)
                    {
                        column = buffer[pos + 3] + columnDelta;
                        if (column < 0)
                        {
                            column = 0;
                        }
                        else if (column > 255)
                        {
                            column = 255;
                        }

                        buffer[pos + 3] = (byte)column;
                    }

                    pos += 5;
                    break;

                // Tokens 3 to 22 are a single byte with no payload.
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
                    pos++;
                    break;

                // Byte pos+1 holds a character count, and a nonzero byte at pos+2 marks two bytes
                // per character. With count 4 the token spans 11 bytes when wide and 7 when not,
                // where the 3 covers the token, count and marker bytes.
                case 23:
                    length = buffer[pos + 1];
                    if (buffer[pos + 2] != 0)
                    {
                        pos += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        pos += (ushort)(length + 3);
                    }

                    break;

                case 25:
                    attrType = buffer[pos + 1];
                    switch (attrType)
                    {
                        case 4:
                            // Only attribute type 4 has a variable tail. A 16-bit count of 6
                            // moves pos by 18, and every other type moves it by a fixed 4.
                            attrLength = BitConverter.ToUInt16(buffer, pos + 2);
                            pos += attrLength * 2 + 6;
                            break;
                        default:
                            pos += 4;
                            break;
                    }

                    break;

                // Fixed-size tokens are skipped by their full length, token byte included.
                case 28:
                case 29:
                    pos += 2;
                    break;

                case 30:
                case 33:
                case 65:
                case 97:
                    pos += 3;
                    break;

                case 31:
                    pos += 9;
                    break;

                case 32:
                case 64:
                case 96:
                    pos += 8;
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

                // A 5-byte token: a 16-bit row at pos+1, a column at pos+3 and a flags byte at
                // pos+4. Bit 128 of the flags lets the row move and bit 64 lets the column move.
                case 36:
                case 68:
                case 100:
                    flags = buffer[pos + 4];
                    if (rowDelta != 0 && (flags & 128) != 0)
                    {
                        row = BitConverter.ToUInt16(buffer, pos + 1) + rowDelta;
                        if (row > 65535)
                        {
                            row = 65535;
                        }
                        else if (row < 0)
                        {
                            // A row pushed below 0 isn't stored. Adding 6 turns 36, 68 or 100 into
                            // 42, 74 or 106, which the walk skips as a plain 5-byte token, so the
                            // size stays the same and the column is left as it was.
                            buffer[pos] = (byte)(buffer[pos] + 6);
                            pos += 5;
                            break;
                        }

                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, buffer, pos + 1, 2);
                    }

                    if (columnDelta != 0 && (flags & 64) != 0)
                    {
                        column = buffer[pos + 3] + columnDelta;
                        if (column < 0)
                        {
                            // The same rewrite applies to a column below 0, e.g. column 2 with
                            // columnDelta -5; any row shift made just above has already been
                            // written and stays.
                            buffer[pos] = (byte)(buffer[pos] + 6);
                            pos += 5;
                            break;
                        }

                        if (column > 255)
                        {
                            column = 255;
                        }

                        buffer[pos + 3] = (byte)column;
                    }

                    pos += 5;
                    break;

                // A 9-byte token holding two positions: rows at pos+1 and pos+3, the first column
                // at pos+5 with its flags at pos+6, and the second column at pos+7 with flags at
                // pos+8. Rows here clamp to 0 rather than rewriting the token.
                case 37:
                case 69:
                case 101:
                    if (rowDelta != 0)
                    {
                        flags = buffer[pos + 6];
                        if ((flags & 128) != 0)
                        {
                            row = BitConverter.ToUInt16(buffer, pos + 1) + rowDelta;
                            if (row > 65535)
                            {
                                row = 65535;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }

                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, buffer, pos + 1, 2);
                        }

                        flags = buffer[pos + 8];
                        if ((flags & 128) != 0)
                        {
                            row = BitConverter.ToUInt16(buffer, pos + 3) + rowDelta;
                            if (row > 65535)
                            {
                                row = 65535;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }

                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, buffer, pos + 3, 2);
                        }
                    }

                    if (columnDelta != 0)
                    {
                        flags = buffer[pos + 6];
                        if ((flags & 64) != 0)
                        {
                            column = buffer[pos + 5] + columnDelta;
                            if (column < 0)
                            {
                                // Only the first column going negative rewrites the token, +6
                                // turning 37, 69 or 101 into the 9-byte 43, 75 or 107. Both rows
                                // are already shifted by then, and the second column is left
                                // unchanged.
                                buffer[pos] = (byte)(buffer[pos] + 6);
                                pos += 9;
                                break;
                            }

                            if (column > 255)
                            {
                                column = 255;
                            }

                            buffer[pos + 5] = (byte)column;
                        }

                        flags = buffer[pos + 8];
                        if ((flags & 64) != 0)
                        {
                            column = buffer[pos + 7] + columnDelta;
                            // The second column instead clamps to 0, so a column of 1 with
                            // columnDelta -4 is stored as 0.
                            if (column < 0)
                            {
                                column = 0;
                            }
                            else if (column > 255)
                            {
                                column = 255;
                            }

                            buffer[pos + 7] = (byte)column;
                        }
                    }

                    pos += 9;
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
                    pos += 7;
                    break;

                case 41:
                case 73:
                case 105:
                    pos += 3;
                    break;

                case 42:
                case 74:
                case 106:
                    pos += 5;
                    break;

                case 43:
                case 75:
                case 107:
                    pos += 9;
                    break;

                case 44:
                case 76:
                case 108:
                    pos += 5;
                    break;

                case 45:
                case 77:
                case 109:
                    pos += 9;
                    break;

                case 57:
                case 89:
                case 121:
                    pos += 7;
                    break;

                // A 7-byte token with a row at pos+3, a column at pos+5 and a flags byte at pos+6.
                // The flags byte is passed to IsHighBitSet for the row and to IsBit6Set for the
                // column; bytes pos+1 and pos+2 are not touched.
                case 58:
                case 90:
                case 122:
                    if (rowDelta != 0 && IsHighBitSet(buffer[pos + 6]))
                    {
                        row = BitConverter.ToUInt16(buffer, pos + 3) + rowDelta;
                        if (row > 65535)
                        {
                            row = 65535;
                        }
                        else if (row < 0)
                        {
                            row = 0;
                        }

                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, buffer, pos + 3, 2);
                    }

                    if (columnDelta != 0 && IsBit6Set(buffer[pos + 6]))
                    {
                        column = buffer[pos + 5] + columnDelta;
                        if (column < 0)
                        {
                            // Here the rewrite adds 2, turning 58, 90 or 122 into the 7-byte 60,
                            // 92 or 124, which the walk only skips.
                            buffer[pos] = (byte)(buffer[pos] + 2);
                            pos += 7;
                            break;
                        }

                        if (column > 255)
                        {
                            column = 255;
                        }

                        buffer[pos + 5] = (byte)column;
                    }

                    pos += 7;
                    break;

                // An 11-byte token with two positions: rows at pos+3 and pos+5 and columns at
                // pos+7 and pos+9. The byte at pos+8 gates the first row and column, and the byte
                // at pos+10 gates the second pair.
                case 59:
                case 91:
                case 123:
                    if (rowDelta != 0)
                    {
                        if (IsHighBitSet(buffer[pos + 8]))
                        {
                            row = BitConverter.ToUInt16(buffer, pos + 3) + rowDelta;
                            if (row > 65535)
                            {
                                row = 65535;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }
                            // When rows move down, the first row is also kept at or above minRow:
                            // row 5 with rowDelta -4 and minRow 3 gives 1 and is stored as 3.
                            if (row < minRow && rowDelta < 0)
                            {
                                row = minRow;
                            }

                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, buffer, pos + 3, 2);
                        }

                        if (IsHighBitSet(buffer[pos + 10]))
                        {
                            row = BitConverter.ToUInt16(buffer, pos + 5);
                            // A second row of 65535 is left as is whatever the delta. Any other
                            // value is shifted, capped at 65535 and, for a negative delta, raised
                            // to minRow, so 8 with rowDelta -10 and minRow 2 becomes 2.
                            if (row != 65535)
                            {
                                row += rowDelta;
                                if (row > 65535)
                                {
                                    row = 65535;
                                }

                                if (row < minRow && rowDelta < 0)
                                {
                                    row = minRow;
                                }

                                Array.Copy(BitConverter.GetBytes((ushort)row), 0, buffer, pos + 5, 2);
                            }
                        }
                    }

                    if (columnDelta != 0)
                    {
                        if (IsBit6Set(buffer[pos + 8]))
                        {
                            column = buffer[pos + 7] + columnDelta;
                            if (column < 0)
                            {
                                // A first column below 0 rewrites the token, +2 turning 59, 91 or
                                // 123 into the 11-byte 61, 93 or 125. Rows changed above stay
                                // changed, and the second column is skipped.
                                buffer[pos] = (byte)(buffer[pos] + 2);
                                pos += 11;
                                break;
                            }

                            if (column > 255)
                            {
                                column = 255;
                            }

                            buffer[pos + 7] = (byte)column;
                        }

                        if (IsBit6Set(buffer[pos + 10]))
                        {
                            column = buffer[pos + 9] + columnDelta;
                            if (column > 255)
                            {
                                column = 255;
                            }

                            // The second column's lower bound is minColumn rather than 0, so 5
                            // with columnDelta -8 and minColumn 0 gives -3 and is stored as 0.
                            if (column < minColumn)
                            {
                                column = minColumn;
                            }

                            buffer[pos + 9] = (byte)column;
                        }
                    }

                    pos += 11;
                    break;

                case 60:
                case 92:
                case 124:
                    pos += 7;
                    break;

                case 61:
                case 93:
                case 125:
                    pos += 11;
                    break;

                // Any token byte without a case, such as 2 or 24, ends the walk at once, leaving
                // that token and every byte after it unchanged.
                default:
                    return;
            }
        }
    }
}
