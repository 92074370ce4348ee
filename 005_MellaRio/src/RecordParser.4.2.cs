/*
 * Walks a buffer of variable-length tokens, each identified by its first byte, and shifts the row
 * and column fields of some token kinds in place by the given deltas. ShiftReferences either walks
 * a caller-given range or, when startOffset is -1, reads a 2-byte length at the start of the
 * buffer and walks the bytes after it. Each token is either skipped by a fixed or computed size,
 * or has its 2-byte row and 1-byte column fields adjusted. A shifted field that overflows is
 * clamped, and some token kinds instead get a different token byte when the shift drops below
 * zero. The walk stops at endOffset or at the first token byte the switch does not list.
 */
using System;

internal partial class RecordParser
{
    /// <summary>
    /// Modifies data in place. rowDelta and columnDelta are added to the fields selected below, and
    /// a zero delta leaves that axis untouched. minRow and minColumn are read only by the 0x3B,
    /// 0x5B and 0x7B tokens.
    /// </summary>
    internal static void ShiftReferences(int unusedFirst, int rowDelta, int minRow, int unusedSecond, int columnDelta, int minColumn, byte[] data, int startOffset, int endOffset)
    {
        int offset = startOffset;
        // A startOffset of -1 means the buffer starts with its own 2-byte length. For example, if
        // the first two bytes decode to 20, the tokens at offsets 2 through 21 are walked.
        if (offset == -1)
        {
            offset = 2;
            endOffset = offset + BitConverter.ToUInt16(data, 0);
        }

        while (offset < endOffset)
        {
            int row;
            int column;
            byte flags;

            // Every case must advance offset by exactly the size of its token; a wrong size would
            // make the next pass read a token byte from the middle of a token.
            switch (data[offset])
            {
                // This token is 5 bytes, with a row at +1 and a column at +3. Both are shifted
                // without any flag check and are clamped to their field ranges. For example, row 3
                // with a rowDelta of -5 gives -2, which is stored as 0.
                case 0x01:
                    if (rowDelta != 0)
                    {
                        row = BitConverter.ToUInt16(data, offset + 1) + rowDelta;
                        if (row < 0)
                        {
                            row = 0;
                        }
                        else if (row > 65535)
                        {
                            row = 65535;
                        }
                        // The row is written back with BitConverter, the same byte order used to
                        // read it, so an unchanged value round-trips exactly.
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 1, 2);
                    }
                    if (columnDelta != 0)
                    {
                        column = data[offset + 3] + columnDelta;
                        if (column < 0)
                        {
                            column = 0;
                        }
                        else if (column > 255)
                        {
                            column = 255;
                        }
                        data[offset + 3] = (byte)column;
                    }
                    offset += 5;
                    break;
                // Each of these token bytes stands alone and is skipped as a single byte.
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
                    offset++;
                    break;
                // The size depends on the count at +1 and the flag at +2. A nonzero flag counts
                // two bytes per unit, so a count of 4 skips 11 bytes, while a zero flag skips 7.
                case 0x17:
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
                // When the byte at +1 is 4, a 2-byte count at +2 makes the token 2*count+6 bytes
                // long, so a count of 3 skips 12 bytes. Any other value gives a fixed 4 bytes.
                case 0x19:
                    if (data[offset + 1] == 4)
                    {
                        ushort choiceSize = BitConverter.ToUInt16(data, offset + 2);
                        offset += choiceSize * 2 + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                // From here on, token kinds with no shifted fields are skipped by their fixed
                // sizes. Token bytes that differ by 0x20 or 0x40 usually share a size.
                case 0x1C:
                case 0x1D:
                    offset += 2;
                    break;
                case 0x1E:
                case 0x21:
                case 0x41:
                case 0x61:
                    offset += 3;
                    break;
                case 0x1F:
                    offset += 9;
                    break;
                case 0x20:
                case 0x40:
                case 0x60:
                    offset += 8;
                    break;
                case 0x22:
                case 0x42:
                case 0x62:
                    offset += 4;
                    break;
                case 0x23:
                case 0x43:
                case 0x63:
                    offset += 5;
                    break;
                // This token is 5 bytes: a row at +1, a column at +3 and a flag byte at +4. Bit
                // 0x80 of the flag byte lets the row shift and bit 0x40 lets the column shift.
                case 0x24:
                case 0x44:
                case 0x64:
                    flags = data[offset + 4];
                    if (rowDelta != 0 && (flags & 0x80) != 0)
                    {
                        row = BitConverter.ToUInt16(data, offset + 1) + rowDelta;
                        if (row < 0)
                        {
                            // Instead of clamping a negative row, the token byte is raised by 6
                            // (0x24 becomes 0x2A, 0x44 becomes 0x4A), which is a 5-byte kind that
                            // later passes only skip. The row and column bytes are left as they
                            // were and the column is not shifted.
                            data[offset] = (byte)(data[offset] + 6);
                            offset += 5;
                            break;
                        }
                        if (row > 65535)
                        {
                            row = 65535;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 1, 2);
                    }
                    // If the row was shifted above, it is already written. So a negative column
                    // here changes the token byte while keeping the new row.
                    if (columnDelta != 0 && (flags & 0x40) != 0)
                    {
                        column = data[offset + 3] + columnDelta;
                        if (column < 0)
                        {
                            data[offset] = (byte)(data[offset] + 6);
                            offset += 5;
                            break;
                        }
                        if (column > 255)
                        {
                            column = 255;
                        }
                        data[offset + 3] = (byte)column;
                    }
                    offset += 5;
                    break;
                // This token is 9 bytes: rows at +1 and +3, columns at +5 and +7, and flag bytes
                // at +6 and +8 for the first and second pair. Both rows are clamped to 0 through
                // 65535 rather than changing the token byte.
                case 0x25:
                case 0x45:
                case 0x65:
                    if (rowDelta != 0)
                    {
                        if ((data[offset + 6] & 0x80) != 0)
                        {
                            row = BitConverter.ToUInt16(data, offset + 1) + rowDelta;
                            if (row > 65535)
                            {
                                row = 65535;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 1, 2);
                        }
                        if ((data[offset + 8] & 0x80) != 0)
                        {
                            row = BitConverter.ToUInt16(data, offset + 3) + rowDelta;
                            if (row > 65535)
                            {
                                row = 65535;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 3, 2);
                        }
                    }
                    if (columnDelta != 0)
                    {
                        if ((data[offset + 6] & 0x40) != 0)
                        {
                            column = data[offset + 5] + columnDelta;
                            if (column < 0)
                            {
                                // A negative first column raises the token byte by 6 (0x25 becomes
                                // 0x2B), a 9-byte kind that is only skipped. Any row writes made
                                // above are kept, and the second column is left unshifted.
                                data[offset] = (byte)(data[offset] + 6);
                                offset += 9;
                                break;
                            }
                            if (column > 255)
                            {
                                column = 255;
                            }
                            data[offset + 5] = (byte)column;
                        }
                        if ((data[offset + 8] & 0x40) != 0)
                        {
                            // Unlike the first column, a negative second column is clamped to 0,
                            // so the token keeps its kind.
                            column = data[offset + 7] + columnDelta;
                            if (column < 0)
                            {
                                column = 0;
                            }
                            else if (column > 255)
                            {
                                column = 255;
                            }
                            data[offset + 7] = (byte)column;
                        }
                    }
                    offset += 9;
                    break;
                case 0x26:
                case 0x27:
                case 0x46:
                case 0x47:
                case 0x66:
                case 0x67:
                case 0x28:
                case 0x48:
                case 0x68:
                    offset += 7;
                    break;
                case 0x29:
                case 0x49:
                case 0x69:
                    offset += 3;
                    break;
                case 0x2A:
                case 0x4A:
                case 0x6A:
                    offset += 5;
                    break;
                case 0x2B:
                case 0x4B:
                case 0x6B:
                    offset += 9;
                    break;
                case 0x2C:
                case 0x4C:
                case 0x6C:
                    offset += 5;
                    break;
                case 0x2D:
                case 0x4D:
                case 0x6D:
                    offset += 9;
                    break;
                case 0x39:
                case 0x59:
                case 0x79:
                    offset += 7;
                    break;
                // This token is 7 bytes: a row at +3, a column at +5 and a flag byte at +6 that is
                // tested for the row and the column separately.
                case 0x3A:
                case 0x5A:
                case 0x7A:
                    if (rowDelta != 0 && IsHighBitSet(data[offset + 6]))
                    {
                        row = BitConverter.ToUInt16(data, offset + 3) + rowDelta;
                        if (row > 65535)
                        {
                            row = 65535;
                        }
                        else if (row < 0)
                        {
                            row = 0;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 3, 2);
                    }
                    if (columnDelta != 0 && IsSecondBitSet(data[offset + 6]))
                    {
                        column = data[offset + 5] + columnDelta;
                        if (column < 0)
                        {
                            // A negative column raises the token byte by 2 (0x3A becomes 0x3C), a
                            // 7-byte kind that is only skipped. A row already shifted above keeps
                            // its new value.
                            data[offset] = (byte)(data[offset] + 2);
                            offset += 7;
                            break;
                        }
                        if (column > 255)
                        {
                            column = 255;
                        }
                        data[offset + 5] = (byte)column;
                    }
                    offset += 7;
                    break;
                // This token is 11 bytes: rows at +3 and +5, columns at +7 and +9, and flag bytes
                // at +8 and +10. It is the only kind that applies minRow and minColumn.
                case 0x3B:
                case 0x5B:
                case 0x7B:
                    if (rowDelta != 0)
                    {
                        if (IsHighBitSet(data[offset + 8]))
                        {
                            row = BitConverter.ToUInt16(data, offset + 3) + rowDelta;
                            if (row > 65535)
                            {
                                row = 65535;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }
                            // When shifting upward, the first row is not allowed below minRow. For
                            // example, row 4 with a rowDelta of -3 and a minRow of 2 gives 1,
                            // which is raised to 2.
                            if (row < minRow && rowDelta < 0)
                            {
                                row = minRow;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 3, 2);
                        }
                        if (IsHighBitSet(data[offset + 10]))
                        {
                            row = BitConverter.ToUInt16(data, offset + 5);
                            // A second row of exactly 65535 is never shifted. Other values are
                            // capped at 65535 and, on a negative delta, raised to minRow.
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
                                Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 5, 2);
                            }
                        }
                    }
                    if (columnDelta != 0)
                    {
                        if (IsSecondBitSet(data[offset + 8]))
                        {
                            column = data[offset + 7] + columnDelta;
                            if (column < 0)
                            {
                                // A negative first column raises the token byte by 2 (0x3B becomes
                                // 0x3D), the 11-byte kind that is only skipped. Rows already
                                // shifted keep their new values, and the second column is not
                                // touched.
                                data[offset] = (byte)(data[offset] + 2);
                                offset += 11;
                                break;
                            }
                            if (column > 255)
                            {
                                column = 255;
                            }
                            data[offset + 7] = (byte)column;
                        }
                        if (IsSecondBitSet(data[offset + 10]))
                        {
                            column = data[offset + 9] + columnDelta;
                            if (column > 255)
                            {
                                column = 255;
                            }
                            // The second column is raised to minColumn whatever the delta's sign.
                            // For example, column 10 with a columnDelta of -12 gives -2, which
                            // becomes 0 when minColumn is 0.
                            if (column < minColumn)
                            {
                                column = minColumn;
                            }
                            data[offset + 9] = (byte)column;
                        }
                    }
                    offset += 11;
                    break;
                case 0x3C:
                case 0x5C:
                case 0x7C:
                    offset += 7;
                    break;
                case 0x3D:
                case 0x5D:
                case 0x7D:
                    offset += 11;
                    break;
                // An unlisted token byte ends the whole method rather than the current pass, so
                // any bytes after it up to endOffset are left unchanged.
                default:
                    return;
            }
        }
    }
}
