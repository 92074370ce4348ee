/*
 * Shifts the row and column references inside a byte buffer of variable-length tokens by fixed
 * offsets, and leaves every other byte unchanged. PatchRecords walks the buffer one token at a
 * time. The first byte of each token selects how many bytes to skip and which fields to adjust.
 * Row words are read and written with BitConverter in the platform's byte order. Where a shifted
 * column falls below zero, some token kinds have their first byte rewritten to a different code of
 * the same length instead of being clamped. The buffer is changed in place, and the caller gets
 * nothing back.
 */
using System;

internal partial class InstructionPatcher
{
    internal static void PatchRecords(int rowIndex, int rowOffset, int minRow, int columnIndex, int columnOffset, int minColumn, byte[] tokens, int start, int end)
    {
        // A start of -1 means the buffer begins with its own length word. For example, a buffer
        // opening 0x07 0x00 gives pos = 2 and end = 9 on a little-endian platform. Otherwise the
        // caller supplies both bounds.
        int pos = start;
        if (pos == -1)
        {
            pos = 2;
            end = pos + BitConverter.ToUInt16(tokens, 0);
        }
        // A token that runs past end is still read in full, so the bytes after the last token's
        // code must be present in the array.
        while (pos < end)
        {
            byte token = tokens[pos];
            switch (token)
            {
                // Layout of this kind: a row word at pos+1 and a column byte at pos+3, five bytes
                // in all. Both are clamped rather than rewritten. For example, row 3 with
                // rowOffset -5 gives -2, which is stored as 0.
                case 0x01:
                    if (rowOffset != 0)
                    {
                        int row = BitConverter.ToUInt16(tokens, pos + 1) + rowOffset;
                        if (row < 0)
                        {
                            row = 0;
                        }
                        else if (row > 65535)
                        {
                            row = 65535;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, pos + 1, 2);
                    }
                    if (columnOffset != 0)
                    {
                        int column = tokens[pos + 3] + columnOffset;
                        if (column < 0)
                        {
                            column = 0;
                        }
                        else if (column > 255)
                        {
                            column = 255;
                        }
                        tokens[pos + 3] = (byte)column;
                    }
                    pos += 5;
                    break;

                // These codes are a single byte with no fields, so the walk only steps past them.
                case 0x03: case 0x04: case 0x05: case 0x06: case 0x07: case 0x08:
                case 0x09: case 0x0A: case 0x0B: case 0x0C: case 0x0D: case 0x0E:
                case 0x0F: case 0x10: case 0x11: case 0x12: case 0x13: case 0x14:
                case 0x15: case 0x16:
                    pos++;
                    break;

                // The byte at pos+1 is a character count, and the byte at pos+2 picks one or two
                // bytes per character. For example, a count of 4 with a nonzero flag skips 4*2+3 =
                // 11 bytes, and with a zero flag skips 7.
                case 0x17:
                    {
                        byte length = tokens[pos + 1];
                        if (tokens[pos + 2] != 0)
                        {
                            pos += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            pos += (ushort)(length + 3);
                        }
                        break;
                    }

                case 0x19:
                    {
                        byte attribute = tokens[pos + 1];
                        // For attribute 4, the word at pos+2 is a count of choices, followed by
                        // count + 1 two-byte offsets. All other attributes take 4 bytes.
                        if (attribute == 4)
                        {
                            // Example: a count of 2 skips 2*2+6 = 10 bytes. That is the 4-byte
                            // header plus three two-byte offsets.
                            ushort skip = BitConverter.ToUInt16(tokens, pos + 2);
                            pos += skip * 2 + 6;
                        }
                        else
                        {
                            pos += 4;
                        }
                        break;
                    }

                case 0x1C:
                case 0x1D:
                    pos += 2;
                    break;

                case 0x1E:
                case 0x21:
                case 0x41:
                case 0x61:
                    pos += 3;
                    break;

                case 0x1F:
                    pos += 9;
                    break;

                case 0x20:
                case 0x40:
                case 0x60:
                    pos += 8;
                    break;

                case 0x22:
                case 0x42:
                case 0x62:
                    pos += 4;
                    break;

                case 0x23:
                case 0x43:
                case 0x63:
                    pos += 5;
                    break;

                // Layout: a row word at pos+1, a column byte at pos+3 and a flag byte at pos+4.
                // Bit 0x80 of the flag byte lets the row move and bit 0x40 lets the column move. A
                // clear bit leaves that field fixed.
                case 0x24:
                case 0x44:
                case 0x64:
                    {
                        byte flags = tokens[pos + 4];
                        if (rowOffset != 0 && (flags & 0x80) != 0)
                        {
                            int row = BitConverter.ToUInt16(tokens, pos + 1) + rowOffset;
                            // Rather than clamp a negative row, the code adds 6 to the token's
                            // first byte. 0x24 becomes 0x2A, which this walk treats as a plain
                            // 5-byte token, so the step size stays the same. The row bytes are
                            // left as they were.
                            if (row < 0)
                            {
                                tokens[pos] = (byte)(tokens[pos] + 6);
                                pos += 5;
                                break;
                            }
                            if (row > 65535)
                            {
                                row = 65535;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, pos + 1, 2);
                        }
                        // This check reads the token byte again. If the row was written just
                        // above, it keeps its new value even when the column goes negative below.
                        if (columnOffset != 0 && (flags & 0x40) != 0)
                        {
                            int column = tokens[pos + 3] + columnOffset;
                            if (column < 0)
                            {
                                tokens[pos] = (byte)(tokens[pos] + 6);
                                pos += 5;
                                break;
                            }
                            if (column > 255)
                            {
                                column = 255;
                            }
                            tokens[pos + 3] = (byte)column;
                        }
                        pos += 5;
                        break;
                    }

                // Layout: first row word at pos+1, last row word at pos+3, first column at pos+5
                // with its flags at pos+6, last column at pos+7 with its flags at pos+8. Nine
                // bytes in all. Rows and the last column are clamped.
                case 0x25:
                case 0x45:
                case 0x65:
                    if (rowOffset != 0)
                    {
                        if ((tokens[pos + 6] & 0x80) != 0)
                        {
                            int firstRow = BitConverter.ToUInt16(tokens, pos + 1) + rowOffset;
                            if (firstRow > 65535)
                            {
                                firstRow = 65535;
                            }
                            else if (firstRow < 0)
                            {
                                firstRow = 0;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, tokens, pos + 1, 2);
                        }
                        if ((tokens[pos + 8] & 0x80) != 0)
                        {
                            int lastRow = BitConverter.ToUInt16(tokens, pos + 3) + rowOffset;
                            if (lastRow > 65535)
                            {
                                lastRow = 65535;
                            }
                            else if (lastRow < 0)
                            {
                                lastRow = 0;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, tokens, pos + 3, 2);
                        }
                    }
                    if (columnOffset != 0)
                    {
                        if ((tokens[pos + 6] & 0x40) != 0)
                        {
                            int firstColumn = tokens[pos + 5] + columnOffset;
                            // Only a negative first column changes the token code: 0x25 plus 6
                            // gives 0x2B, a 9-byte token the walk only steps over. Any rows
                            // already shifted above stay written.
                            if (firstColumn < 0)
                            {
                                tokens[pos] = (byte)(tokens[pos] + 6);
                                pos += 9;
                                break;
                            }
                            if (firstColumn > 255)
                            {
                                firstColumn = 255;
                            }
                            tokens[pos + 5] = (byte)firstColumn;
                        }
                        if ((tokens[pos + 8] & 0x40) != 0)
                        {
                            int lastColumn = tokens[pos + 7] + columnOffset;
                            if (lastColumn < 0)
                            {
                                lastColumn = 0;
                            }
                            else if (lastColumn > 255)
                            {
                                lastColumn = 255;
                            }
                            tokens[pos + 7] = (byte)lastColumn;
                        }
                    }
                    pos += 9;
                    break;

                // These codes carry six bytes after the code, and nothing in them is adjusted.
                case 0x26:
                case 0x27:
                case 0x46:
                case 0x47:
                case 0x66:
                case 0x67:
                case 0x28:
                case 0x48:
                case 0x68:
                    pos += 7;
                    break;

                // From here to the default case, each group keeps a fixed size and is only stepped
                // over. The rewritten codes produced above (first byte plus 6 or plus 2) land in
                // these groups with the same length they had before.
                case 0x29:
                case 0x49:
                case 0x69:
                    pos += 3;
                    break;

                case 0x2A:
                case 0x4A:
                case 0x6A:
                case 0x2C:
                case 0x4C:
                case 0x6C:
                    pos += 5;
                    break;

                case 0x2B:
                case 0x4B:
                case 0x6B:
                case 0x2D:
                case 0x4D:
                case 0x6D:
                    pos += 9;
                    break;

                case 0x39:
                case 0x59:
                case 0x79:
                case 0x3C:
                case 0x5C:
                case 0x7C:
                    pos += 7;
                    break;

                // Layout: two bytes after the code are passed through, then a row word at pos+3, a
                // column byte at pos+5 and a flag byte at pos+6. The flag byte is tested with the
                // same two bits as the single-cell tokens above.
                case 0x3A:
                case 0x5A:
                case 0x7A:
                    if (rowOffset != 0 && IsHighBitSet(tokens[pos + 6]))
                    {
                        int row = BitConverter.ToUInt16(tokens, pos + 3) + rowOffset;
                        if (row > 65535)
                        {
                            row = 65535;
                        }
                        else if (row < 0)
                        {
                            row = 0;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, tokens, pos + 3, 2);
                    }
                    if (columnOffset != 0 && IsBit6Set(tokens[pos + 6]))
                    {
                        int column = tokens[pos + 5] + columnOffset;
                        // For this kind the code is raised by 2, not 6, so 0x3A becomes 0x3C. The
                        // walk also steps 0x3C by 7, so the length stays the same.
                        if (column < 0)
                        {
                            tokens[pos] = (byte)(tokens[pos] + 2);
                            pos += 7;
                            break;
                        }
                        if (column > 255)
                        {
                            column = 255;
                        }
                        tokens[pos + 5] = (byte)column;
                    }
                    pos += 7;
                    break;

                // Layout: two pass-through bytes, then first row at pos+3, last row at pos+5,
                // first column at pos+7 with flags at pos+8, and last column at pos+9 with flags
                // at pos+10. Eleven bytes in all.
                case 0x3B:
                case 0x5B:
                case 0x7B:
                    if (rowOffset != 0)
                    {
                        if (IsHighBitSet(tokens[pos + 8]))
                        {
                            int firstRow = BitConverter.ToUInt16(tokens, pos + 3) + rowOffset;
                            if (firstRow > 65535)
                            {
                                firstRow = 65535;
                            }
                            else if (firstRow < 0)
                            {
                                firstRow = 0;
                            }
                            // When moving up, the first row is held at minRow. For example, row 2
                            // with offset -5 and minRow 1 becomes -3, then 0, then 1. When moving
                            // down, minRow is not applied.
                            if (firstRow < minRow && rowOffset < 0)
                            {
                                firstRow = minRow;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, tokens, pos + 3, 2);
                        }
                        if (IsHighBitSet(tokens[pos + 10]))
                        {
                            int lastRow = BitConverter.ToUInt16(tokens, pos + 5);
                            // A last row of 65535 is left untouched whatever the offset, so a
                            // range ending at the top stays there.
                            if (lastRow != 65535)
                            {
                                lastRow += rowOffset;
                                if (lastRow > 65535)
                                {
                                    lastRow = 65535;
                                }
                                // A negative result has no separate 0 clamp here. It is lifted
                                // only by minRow, and only when the offset is negative.
                                if (lastRow < minRow && rowOffset < 0)
                                {
                                    lastRow = minRow;
                                }
                                Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, tokens, pos + 5, 2);
                            }
                        }
                    }
                    if (columnOffset != 0)
                    {
                        if (IsBit6Set(tokens[pos + 8]))
                        {
                            int firstColumn = tokens[pos + 7] + columnOffset;
                            // A negative first column changes the code by 2 (0x3B to 0x3D, an
                            // 11-byte token) and skips the last-column update.
                            if (firstColumn < 0)
                            {
                                tokens[pos] = (byte)(tokens[pos] + 2);
                                pos += 11;
                                break;
                            }
                            if (firstColumn > 255)
                            {
                                firstColumn = 255;
                            }
                            tokens[pos + 7] = (byte)firstColumn;
                        }
                        if (IsBit6Set(tokens[pos + 10]))
                        {
                            int lastColumn = tokens[pos + 9] + columnOffset;
                            if (lastColumn > 255)
                            {
                                lastColumn = 255;
                            }
                            // The last column is raised to minColumn whatever the sign of
                            // columnOffset. For a negative offset this is the only lower bound.
                            if (lastColumn < minColumn)
                            {
                                lastColumn = minColumn;
                            }
                            tokens[pos + 9] = (byte)lastColumn;
                        }
                    }
                    pos += 11;
                    break;

                case 0x3D:
                case 0x5D:
                case 0x7D:
                    pos += 11;
                    break;

                // An unrecognized code ends the walk at once. No further tokens are patched, even
                // if pos has not reached end.
                default:
                    return;
            }
        }
    }
}
