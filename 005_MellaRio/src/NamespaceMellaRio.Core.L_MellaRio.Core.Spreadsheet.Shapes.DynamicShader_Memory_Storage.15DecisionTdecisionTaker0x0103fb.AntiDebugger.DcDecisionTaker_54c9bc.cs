/*
 * Rewrites row and column operands in place inside a byte buffer of tokens, shifting them by given
 * deltas. RelocateCode walks from start towards end and reads a one-byte code at each position.
 * For codes that carry references it adjusts the operands; for all other known codes it advances
 * by a fixed or computed token length. Rows are stored as two-byte values and columns as single
 * bytes, so results are clamped to 0..65535 and 0..255. For some codes, a shift below zero instead
 * rewrites the code byte itself. Scanning stops at the first code it does not recognise.
 */
using System;

internal partial class RecordScanner {
    /// <summary>
    /// The caller passes start and end as a half-open byte range, or passes start as -1 to have the
    /// range read from a two-byte length prefix. Only rowDelta, columnDelta, minRow and minColumn
    /// affect the result, and minRow and minColumn apply only to codes 59, 91 and 123.
    /// </summary>
    internal static void RelocateCode(int reserved, int rowDelta, int minRow, int reservedFlag, int columnDelta, int minColumn, byte[] data, int start, int end) {
        int position = start;
        int row, column;
        byte flags, length, attribute, token;
        ushort count;
        // With start -1, the first two bytes hold the length of the token stream that follows
        // them. For example, a prefix of 10 makes the scan cover bytes 2 through 11.
        if (position == -1) {
            position = 2;
            end = position + BitConverter.ToUInt16(data, 0);
        }
        // Each case must advance position by exactly the size of its token. Otherwise the next
        // iteration would read an operand byte as a code, and the rest of the scan would be out of
        // step.
        while (position < end) {
            token = data[position];
            switch (token) {
                // Code 1 occupies five bytes, with a two-byte row at +1 and a column byte at +3.
                // Both values are clamped rather than rejected, so row 2 with rowDelta -5 becomes
                // 0.
                case 1:
                    if (rowDelta != 0) {
                        row = BitConverter.ToUInt16(data, position + 1) + rowDelta;
                        if (row < 0)
                            row = 0;
                        else if (row > 65535)
                            row = 65535;
                        // GetBytes and ToUInt16 use the same byte order, so writing the value back
                        // this way keeps it in the format it was read from.
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
                    }
                    if (columnDelta != 0) {
                        column = data[position + 3] + columnDelta;
                        if (column < 0)
                            column = 0;
                        else if (column > 255)
                            column = 255;
                        data[position + 3] = (byte)column;
                    }
                    position += 5;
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
                    // Codes 3 through 22 are single-byte tokens with no operands.
                    position++;
                    break;
                case 23:
                    // The length byte counts characters, and the next byte selects the width: a
                    // nonzero flag means two bytes per character. For length 4 the skip is 11 when
                    // the flag is set and 7 when it is clear, which covers the code, length and
                    // flag bytes.
                    length = data[position + 1];
                    if (data[position + 2] != 0)
                        position += (ushort)(length * 2 + 3);
                    else
                        position += (ushort)(length + 3);
                    break;
                case 25:
                    attribute = data[position + 1];
                    // With attribute 4 a two-byte count follows, and the skip is 2*count+6. For
                    // example, count 3 moves the position by 12.
                    if (attribute == 4) {
                        count = BitConverter.ToUInt16(data, position + 2);
                        position += 2 * count + 6;
                    } else {
                        // Any attribute value other than 4 has a fixed size of four bytes.
                        position += 4;
                    }
                    break;
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    position += 3;
                    break;
                case 31:
                    position += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    position += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    position += 5;
                    break;
                // Codes 36, 68 and 100 take five bytes: a row at +1, a column at +3 and a flag
                // byte at +4. Bit 128 of the flag marks the row as shiftable and bit 64 marks the
                // column; an operand whose bit is clear keeps its value.
                case 36:
                case 68:
                case 100:
                    flags = data[position + 4];
                    if (rowDelta != 0 && (flags & 128) != 0) {
                        row = BitConverter.ToUInt16(data, position + 1) + rowDelta;
                        if (row > 65535) {
                            row = 65535;
                        } else if (row < 0) {
                            // A shift below row 0 is not clamped here. Instead, 6 is added to the
                            // code byte and the operands are left as they were. The break also
                            // skips the column adjustment.
                            data[position] = (byte)(data[position] + 6);
                            position += 5;
                            break;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
                    }
                    if (columnDelta != 0 && (flags & 64) != 0) {
                        column = data[position + 3] + columnDelta;
                        if (column < 0) {
                            data[position] = (byte)(data[position] + 6);
                            position += 5;
                            break;
                        }
                        if (column > 255)
                            column = 255;
                        data[position + 3] = (byte)column;
                    }
                    position += 5;
                    break;
                case 37:
                case 69:
                case 101:
                    // Codes 37, 69 and 101 take nine bytes: two rows at +1 and +3, two columns at
                    // +5 and +7, and flag bytes at +6 and +8 that govern the first and second
                    // pair. Rows are clamped at both ends.
                    if (rowDelta != 0) {
                        flags = data[position + 6];
                        if ((flags & 128) != 0) {
                            row = BitConverter.ToUInt16(data, position + 1) + rowDelta;
                            if (row > 65535)
                                row = 65535;
                            else if (row < 0)
                                row = 0;
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
                        }
                        flags = data[position + 8];
                        if ((flags & 128) != 0) {
                            row = BitConverter.ToUInt16(data, position + 3) + rowDelta;
                            if (row > 65535)
                                row = 65535;
                            else if (row < 0)
                                row = 0;
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 3, 2);
                        }
                    }
                    if (columnDelta != 0) {
                        flags = data[position + 6];
                        if ((flags & 64) != 0) {
                            column = data[position + 5] + columnDelta;
                            // Only the first column going negative rewrites the code byte. Because
                            // the break leaves the case at once, the second column is then not
                            // shifted, although the rows above have already been updated. A second
                            // column that goes negative is clamped to 0 instead.
                            if (column < 0) {
                                data[position] = (byte)(data[position] + 6);
                                position += 9;
                                break;
                            }
                            if (column > 255)
                                column = 255;
                            data[position + 5] = (byte)column;
                        }
                        flags = data[position + 8];
                        if ((flags & 64) != 0) {
                            column = data[position + 7] + columnDelta;
                            if (column < 0)
                                column = 0;
                            else if (column > 255)
                                column = 255;
                            data[position + 7] = (byte)column;
                        }
                    }
                    position += 9;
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
                    position += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                case 42:
                case 74:
                case 106:
                    position += 5;
                    break;
                case 43:
                case 75:
                case 107:
                    position += 9;
                    break;
                case 44:
                case 76:
                case 108:
                    position += 5;
                    break;
                case 45:
                case 77:
                case 109:
                    position += 9;
                    break;
                case 57:
                case 89:
                case 121:
                    position += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    // Codes 58, 90 and 122 are seven bytes long, with a row at +3, a column at +5
                    // and their flag byte at +6. A negative column adds 2 to the code byte here,
                    // not 6.
                    if (rowDelta != 0 && IsBit7Set(data[position + 6])) {
                        row = BitConverter.ToUInt16(data, position + 3) + rowDelta;
                        if (row > 65535)
                            row = 65535;
                        else if (row < 0)
                            row = 0;
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 3, 2);
                    }
                    if (columnDelta != 0 && IsBit6Set(data[position + 6])) {
                        column = data[position + 5] + columnDelta;
                        if (column < 0) {
                            data[position] = (byte)(data[position] + 2);
                            position += 7;
                            break;
                        }
                        if (column > 255)
                            column = 255;
                        data[position + 5] = (byte)column;
                    }
                    position += 7;
                    break;
                case 59:
                case 91:
                case 123:
                    if (rowDelta != 0) {
                        // Codes 59, 91 and 123 take eleven bytes: rows at +3 and +5, columns at +7
                        // and +9, and flag bytes at +8 and +10 for the first and second pair.
                        if (IsBit7Set(data[position + 8])) {
                            row = BitConverter.ToUInt16(data, position + 3) + rowDelta;
                            if (row > 65535)
                                row = 65535;
                            else if (row < 0)
                                row = 0;
                            // When moving upward, the first row may not go below minRow. For
                            // example, row 3 with rowDelta -2 and minRow 5 gives 5. A positive
                            // rowDelta skips this check.
                            if (row < minRow && rowDelta < 0)
                                row = minRow;
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 3, 2);
                        }
                        if (IsBit7Set(data[position + 10])) {
                            row = BitConverter.ToUInt16(data, position + 5);
                            // A second row holding 65535 is left exactly as it is and is never
                            // shifted or clamped.
                            if (row != 65535) {
                                row += rowDelta;
                                if (row > 65535)
                                    row = 65535;
                                if (row < minRow && rowDelta < 0)
                                    row = minRow;
                                Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 5, 2);
                            }
                        }
                    }
                    if (columnDelta != 0) {
                        if (IsBit6Set(data[position + 8])) {
                            column = data[position + 7] + columnDelta;
                            // As with the other range codes, only the first column going negative
                            // changes the code byte, and the second column is then left unshifted.
                            if (column < 0) {
                                data[position] = (byte)(data[position] + 2);
                                position += 11;
                                break;
                            }
                            if (column > 255)
                                column = 255;
                            data[position + 7] = (byte)column;
                        }
                        // The second column is raised to minColumn whatever the sign of
                        // columnDelta. For example, column 0 shifted by 1 becomes 1 and is then
                        // raised to 3 when minColumn is 3.
                        if (IsBit6Set(data[position + 10])) {
                            column = data[position + 9] + columnDelta;
                            if (column > 255)
                                column = 255;
                            if (column < minColumn)
                                column = minColumn;
                            data[position + 9] = (byte)column;
                        }
                    }
                    position += 11;
                    break;
                case 60:
                case 92:
                case 124:
                    position += 7;
                    break;
                case 61:
                case 93:
                case 125:
                    position += 11;
                    break;
                // An unrecognised code ends the method at once without reporting an error. Any
                // tokens after it in the range are left untouched.
                default:
                    return;
            }
        }
    }
}
