/*
 * Shifts row and column references inside a buffer of variable-length byte tokens, editing the
 * buffer in place. PatchRecordOffsets walks from start to end and reads each token's leading code
 * byte to learn its size. For the codes that carry references it adds rowDelta to a two-byte row
 * and columnDelta to a one-byte column. Results are clamped, floored at minRow or minColumn, or,
 * in some cases where a shifted value drops below zero, the token's code is rewritten to a
 * same-sized code that is only skipped. An unlisted code stops the walk, leaving later bytes
 * untouched.
 */
using System;

internal partial class BinaryRecordScanner
{
    /// <summary>
    /// start and end are byte offsets into buffer, with end exclusive, and start of -1 selects a
    /// length-prefixed buffer. rowDelta and columnDelta may be negative. minRow is applied only to
    /// the 59/91/123 rows on a downward shift, and minColumn only to their second column.
    /// </summary>
    internal static void PatchRecordOffsets(int reserved0, int rowDelta, int minRow, int reserved3, int columnDelta, int minColumn, byte[] buffer, int start, int end)
    {
        int pos = start;
        // With -1, the first two bytes hold the token length, so tokens begin at offset 2; a
        // prefix of 10 gives end = 12.
        if (pos == -1)
        {
            pos = 2;
            end = pos + BitConverter.ToUInt16(buffer, 0);
        }
        // Holds the last flag byte read; bit 128 gates row changes and bit 64 gates column changes
        // in the 36 and 37 code groups.
        byte flags = 0;
        int row;
        int column;
        // Each case advances pos by exactly its token's size, so a wrong size would misread every
        // token after it.
        while (pos < end)
        {
            byte code = buffer[pos];
            switch (code)
            {
                // Code 1 is five bytes: a two-byte row at pos+1 and a one-byte column at pos+3.
                // Both are patched without flag checks and clamped to 0..65535 and 0..255, so row
                // 3 with rowDelta -5 gives -2, stored as 0.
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
                        // GetBytes and ToUInt16 both use the platform byte order, so the row is
                        // written back in the layout it was read in.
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
                // Codes 3 through 22 are single-byte tokens with no operands.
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
                // Code 23 carries a count at pos+1 and a width flag at pos+2. A nonzero flag means
                // two bytes per unit, so count 4 spans 4*2+3 = 11 bytes, or 7 bytes when the flag
                // is zero.
                case 23:
                    {
                        byte length = buffer[pos + 1];
                        if (buffer[pos + 2] != 0)
                        {
                            pos += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            pos += (ushort)(length + 3);
                        }
                        break;
                    }
                case 25:
                    {
                        byte attribute = buffer[pos + 1];
                        if (attribute == 4)
                        {
                            // Attribute 4 carries a jump table of count + 1 two-byte offsets after
                            // the count at pos+2, so a count of 6 skips 18 bytes; other
                            // attributes take 4 bytes.
                            ushort skip = BitConverter.ToUInt16(buffer, pos + 2);
                            pos += skip * 2 + 6;
                        }
                        else
                        {
                            pos += 4;
                        }
                        break;
                    }
                // From here codes come in groups 32 apart (such as 36, 68 and 100) that share a
                // layout and are handled alike; the plain cases only step past fixed-size
                // operands.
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
                // Five-byte token with its row at pos+1, its column at pos+3 and a flag byte at
                // pos+4 that decides whether each part moves.
                case 36:
                case 68:
                case 100:
                    flags = buffer[pos + 4];
                    if (rowDelta != 0 && (flags & 128) != 0)
                    {
                        row = BitConverter.ToUInt16(buffer, pos + 1) + rowDelta;
                        // A row pushed above 65535 keeps its old value instead of being clamped.
                        if (row <= 65535)
                        {
                            // A row pushed below zero turns the token into the code 6 higher (36
                            // becomes 42, 100 becomes 106), also five bytes and only skipped, and
                            // the column step is bypassed.
                            if (row < 0)
                            {
                                buffer[pos] = (byte)(buffer[pos] + 6);
                                pos += 5;
                                break;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, buffer, pos + 1, 2);
                        }
                    }
                    // The column moves only when bit 64 is set; below zero it converts the token
                    // as for the row, and above 255 it is clamped to 255.
                    if (columnDelta != 0 && (flags & 64) != 0)
                    {
                        column = buffer[pos + 3] + columnDelta;
                        if (column < 0)
                        {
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
                // Nine-byte token with two rows at pos+1 and pos+3 and two columns at pos+5 and
                // pos+7. The flag byte at pos+6 governs the first row and column, the one at pos+8
                // the second pair, and rows clamp to 0..65535.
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
                    // Only the first column converts the token on going negative; the second
                    // column is clamped to 0..255 instead.
                    if (columnDelta != 0)
                    {
                        flags = buffer[pos + 6];
                        if ((flags & 64) != 0)
                        {
                            column = buffer[pos + 5] + columnDelta;
                            if (column < 0)
                            {
                                // The code 6 higher (37 becomes 43) is also nine bytes; rows
                                // already patched above stay changed.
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
                // Seven-byte token whose row is at pos+3 and column at pos+5. The flag byte at
                // pos+6 is checked through TestBit7 for the row and TestBit6 for the column, and
                // the two bytes after the code are left as they are.
                case 58:
                case 90:
                case 122:
                    if (rowDelta != 0 && TestBit7(buffer[pos + 6]))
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
                    if (columnDelta != 0 && TestBit6(buffer[pos + 6]))
                    {
                        column = buffer[pos + 5] + columnDelta;
                        if (column < 0)
                        {
                            // A negative column rewrites the code to the one 2 higher (58 becomes
                            // 60), which the 60 group skips as seven bytes.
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
                // Eleven-byte token with rows at pos+3 and pos+5 and columns at pos+7 and pos+9.
                // Flag bytes at pos+8 and pos+10 govern the first and second pair.
                case 59:
                case 91:
                case 123:
                    if (rowDelta != 0)
                    {
                        if (TestBit7(buffer[pos + 8]))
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
                            // Only a downward shift is floored at minRow: minRow 10, row 12 and
                            // rowDelta -5 give 7, stored as 10.
                            if (row < minRow && rowDelta < 0)
                            {
                                row = minRow;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, buffer, pos + 3, 2);
                        }
                        if (TestBit7(buffer[pos + 10]))
                        {
                            // A stored second row of 65535 is kept whatever the delta. Other
                            // values move, are capped at 65535 and, on a downward shift, are
                            // raised to minRow.
                            row = BitConverter.ToUInt16(buffer, pos + 5);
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
                        if (TestBit6(buffer[pos + 8]))
                        {
                            column = buffer[pos + 7] + columnDelta;
                            if (column < 0)
                            {
                                // A negative first column rewrites the code to the one 2 higher
                                // (59 becomes 61, an eleven-byte skip), after any row changes
                                // above are already written.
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
                        if (TestBit6(buffer[pos + 10]))
                        {
                            // The second column is capped at 255 and then raised to minColumn
                            // whatever the sign of columnDelta: minColumn 2, column 5 and delta -4
                            // give 1, stored as 2.
                            column = buffer[pos + 9] + columnDelta;
                            if (column > 255)
                            {
                                column = 255;
                            }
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
                // Any unlisted code ends the walk at once, so the tokens after it are neither
                // measured nor patched.
                default:
                    return;
            }
        }
    }
}
