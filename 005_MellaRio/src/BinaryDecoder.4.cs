/*
 * Steps through a stream of token-coded records in a byte buffer and, when the row or column
 * offset is nonzero, shifts the row and column values held inside some of the records. The size of
 * each record comes from its leading code byte. The caller passes either a start and end range, or
 * start -1 to read a four-byte length prefix. Most shifted values are clamped to 0..1048575 for
 * rows and 0..16383 for columns, passed to ValueCodec2 routines at the offset they were read from,
 * and their flag bits are ORed back into the buffer. A code with no case ends the walk.
 */
using System;

internal partial class BinaryDecoder {
    /// <summary>
    /// Edits data in place. A rowOffset or columnOffset of zero turns off that axis, so with both
    /// at zero the call only walks the tokens. minRow and minColumn are used only by codes
    /// 59/91/123, and anchorColumn only by code 1. BitConverter throws if a read runs past the end
    /// of the array.
    /// </summary>
    internal static void DecodeRecords(int reserved, int rowOffset, int minRow, int anchorColumn, int columnOffset, int minColumn, byte[] data, int start, int end) {
        // 1048575 is 2^20-1 and 16383 is 2^14-1, the largest row and column values that the
        // clamping below lets through.
        const int MaxRow = 1048575;
        const int MaxColumn = 16383;

        int pos = start;
        // Length-prefixed form: if the first four bytes hold 20 in the platform's byte order, the
        // walk covers bytes 4 through 23, so end is 24.
        if (pos == -1) {
            pos = 4;
            end = pos + BitConverter.ToInt32(data, 0);
        }

        // A record's size is not checked against end. A record that straddles end is still
        // handled, and then the loop stops because pos has passed end.
        while (pos < end) {
            byte token = data[pos];
            switch (token) {
                // Code 1 is 7 bytes, with the row at pos+1 and the column at pos+5. Unlike the
                // flagged codes, it tests no flag bits. Its column call passes anchorColumn as
                // given rather than a sum with columnOffset.
                case 1: {
                    if (rowOffset != 0) {
                        // Example: a stored 5 with rowOffset -8 gives -3, which is clamped to 0.
                        int row = BitConverter.ToInt32(data, pos + 1) + rowOffset;
                        if (row < 0) {
                            row = 0;
                        } else if (row > MaxRow) {
                            row = MaxRow;
                        }
                        ValueCodec2.anrx(data, pos + 1, row, 0, true, false);
                    }
                    if (columnOffset != 0) {
                        ValueCodec2.anrw(data, pos + 5, anchorColumn, 0, true, false);
                    }
                    pos += 7;
                    break;
                }

                // Code 2 has the same 7-byte size as code 1 but is stepped over unchanged.
                case 2:
                    pos += 7;
                    break;

                // Codes 3 through 22 are one byte each, just the code.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    pos++;
                    break;

                case 23: {
                    // Example: a length of 5 steps 13 bytes: one code byte, two length bytes and
                    // five two-byte units.
                    int length = BitConverter.ToUInt16(data, pos + 1);
                    pos += length * 2 + 3;
                    break;
                }

                case 25: {
                    byte attribute = data[pos + 1];
                    // Attribute 4 carries a variable-length body of two-byte jump entries whose
                    // count, less one, is at pos+2. Every other attribute is a fixed 4 bytes.
                    if (attribute == 4) {
                        ushort count = BitConverter.ToUInt16(data, pos + 2);
                        // Example: a count of 3 steps 12 bytes, which is the code, attribute and
                        // count bytes plus 3+1 two-byte entries.
                        pos += count * 2 + 6;
                    } else {
                        pos += 4;
                    }
                    break;
                }

                // Codes 28 and 29 are two bytes, the code plus one data byte.
                case 28: case 29:
                    pos += 2;
                    break;

                // Codes in most groups here differ by 32 (such as 34, 66 and 98) and share a size.
                case 30: case 33: case 65: case 97:
                    pos += 3;
                    break;

                case 31:
                    pos += 9;
                    break;

                case 32: case 64: case 96:
                    pos += 15;
                    break;

                case 34: case 66: case 98:
                    pos += 4;
                    break;

                case 35: case 67: case 99:
                    pos += 5;
                    break;

                case 36: case 68: case 100: {
                    // The mask 192 keeps bits 7 and 6 of the byte at pos+6. The high bit gates the
                    // row shift and bit 6 gates the column shift.
                    byte flags = (byte)(data[pos + 6] & 192);
                    if (rowOffset != 0 && IsHighBitSet(flags)) {
                        int row = BitConverter.ToInt32(data, pos + 1) + rowOffset;
                        // A row above MaxRow is not clamped in this case. The anrx call is skipped
                        // and the stored bytes stay as they were.
                        if (row <= MaxRow) {
                            if (row < 0) {
                                // Adding 6 turns 36 into 42, 68 into 74 and 100 into 106. Each of
                                // those steps the same 7 bytes in its own case, so the walk stays
                                // aligned. For this record the column shift and the flag OR are
                                // skipped.
                                data[pos] = (byte)(data[pos] + 6);
                                pos += 7;
                                break;
                            }
                            ValueCodec2.anrx(data, pos + 1, row, 0, false, false);
                        }
                    }
                    if (columnOffset != 0 && IsBit6Set(flags)) {
                        int column = ValueCodec2.anrw(data, pos + 5) + columnOffset;
                        if (column < 0) {
                            // The same recoding as for a negative row. A column above MaxColumn is
                            // clamped rather than recoded.
                            data[pos] = (byte)(data[pos] + 6);
                            pos += 7;
                            break;
                        }
                        if (column > MaxColumn) {
                            column = MaxColumn;
                        }
                        ValueCodec2.anrv(data, pos + 5, column, 0, false, false);
                    }
                    // ORs the two bits saved before the calls, so they are set in that byte
                    // afterwards. The OR runs even when neither shift ran.
                    data[pos + 6] |= flags;
                    pos += 7;
                    break;
                }

                // 13 bytes: rows at pos+1 and pos+5, columns at pos+9 and pos+11, with flag bytes
                // at pos+10 and pos+12 gating the first and second pair.
                case 37: case 69: case 101: {
                    if (rowOffset != 0) {
                        // The row tests pass the unmasked flag byte, while the column tests below
                        // first mask it with 192.
                        if (IsHighBitSet(data[pos + 10])) {
                            int row = BitConverter.ToInt32(data, pos + 1) + rowOffset;
                            if (row > MaxRow) {
                                row = MaxRow;
                            } else if (row < 0) {
                                row = 0;
                            }
                            ValueCodec2.anrx(data, pos + 1, row, 0, false, false);
                        }
                        if (IsHighBitSet(data[pos + 12])) {
                            int row = BitConverter.ToInt32(data, pos + 5) + rowOffset;
                            if (row > MaxRow) {
                                row = MaxRow;
                            } else if (row < 0) {
                                row = 0;
                            }
                            ValueCodec2.anrx(data, pos + 5, row, 0, false, false);
                        }
                    }
                    if (columnOffset != 0) {
                        byte flags = (byte)(data[pos + 10] & 192);
                        if (IsBit6Set(flags)) {
                            int column = ValueCodec2.anrw(data, pos + 9) + columnOffset;
                            if (column < 0) {
                                column = 0;
                            } else if (column > MaxColumn) {
                                column = MaxColumn;
                            }
                            ValueCodec2.anrv(data, pos + 9, column, 0, false, false);
                            // Here the flags are ORed back only when that column was shifted.
                            data[pos + 10] |= flags;
                        }
                        flags = (byte)(data[pos + 12] & 192);
                        if (IsBit6Set(flags)) {
                            int column = ValueCodec2.anrw(data, pos + 11) + columnOffset;
                            if (column < 0) {
                                column = 0;
                            } else if (column > MaxColumn) {
                                column = MaxColumn;
                            }
                            ValueCodec2.anrv(data, pos + 11, column, 0, false, false);
                            data[pos + 12] |= flags;
                        }
                    }
                    pos += 13;
                    break;
                }

                // These nine codes are 7 bytes and carry nothing that is shifted here.
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                    pos += 7;
                    break;

                case 41: case 73: case 105:
                    pos += 3;
                    break;

                // Codes 42, 74 and 106 are also the targets of the recoding in the 36/68/100 case.
                case 42: case 44: case 74: case 76: case 106: case 108:
                    pos += 7;
                    break;

                case 43: case 75: case 107:
                    pos += 13;
                    break;

                case 45: case 77: case 109:
                    pos += 13;
                    break;

                case 57: case 89: case 121:
                    pos += 7;
                    break;

                // 9 bytes: the row is at pos+3, the column at pos+7 and the flag byte at pos+8.
                // Bytes pos+1 and pos+2 are stepped over untouched.
                case 58: case 90: case 122: {
                    if (rowOffset != 0) {
                        byte flags = (byte)(data[pos + 8] & 192);
                        if (IsHighBitSet(flags)) {
                            int row = BitConverter.ToInt32(data, pos + 3) + rowOffset;
                            if (row > MaxRow) {
                                row = MaxRow;
                            } else if (row < 0) {
                                row = 0;
                            }
                            ValueCodec2.anrx(data, pos + 3, row, 0, false, false);
                        }
                    }
                    if (columnOffset != 0) {
                        byte flags = (byte)(data[pos + 8] & 192);
                        if (IsBit6Set(flags)) {
                            int column = ValueCodec2.anrw(data, pos + 7) + columnOffset;
                            if (column > MaxColumn) {
                                column = MaxColumn;
                            } else if (column < 0) {
                                column = 0;
                            }
                            ValueCodec2.anrv(data, pos + 7, column, 0, false, false);
                            data[pos + 8] |= flags;
                        }
                    }
                    pos += 9;
                    break;
                }

                // 15 bytes: rows at pos+3 and pos+7, columns at pos+11 and pos+13, with flag bytes
                // at pos+12 and pos+14.
                case 59: case 91: case 123: {
                    if (rowOffset != 0) {
                        byte flags = (byte)(data[pos + 12] & 192);
                        if (IsHighBitSet(flags)) {
                            int row = BitConverter.ToInt32(data, pos + 3) + rowOffset;
                            if (row > MaxRow) {
                                row = MaxRow;
                            } else if (row < 0) {
                                row = 0;
                            }
                            // Only for a negative offset, a result below minRow is raised to
                            // minRow. Example: with minRow 10 and rowOffset -5, a stored 12
                            // becomes 7 and is then raised to 10. A positive offset applies no
                            // floor.
                            if (row < minRow && rowOffset < 0) {
                                row = minRow;
                            }
                            ValueCodec2.anrx(data, pos + 3, row, 0, false, false);
                        }
                        flags = (byte)(data[pos + 14] & 192);
                        if (IsHighBitSet(flags)) {
                            int row = BitConverter.ToInt32(data, pos + 7) + rowOffset;
                            if (row > MaxRow) {
                                row = MaxRow;
                            } else if (row < 0) {
                                row = 0;
                            }
                            if (row < minRow && rowOffset < 0) {
                                row = minRow;
                            }
                            ValueCodec2.anrx(data, pos + 7, row, 0, false, false);
                        }
                    }
                    if (columnOffset != 0) {
                        byte flags = (byte)(data[pos + 12] & 192);
                        if (IsBit6Set(flags)) {
                            int column = ValueCodec2.anrw(data, pos + 11) + columnOffset;
                            if (column > MaxColumn) {
                                column = MaxColumn;
                            } else if (column < 0) {
                                column = 0;
                            }
                            // Columns follow the same floor rule: only a negative columnOffset
                            // raises a result below minColumn up to minColumn.
                            if (column < minColumn && columnOffset < 0) {
                                column = minColumn;
                            }
                            ValueCodec2.anrv(data, pos + 11, column, 0, false, false);
                            data[pos + 12] |= flags;
                        }
                        flags = (byte)(data[pos + 14] & 192);
                        if (IsBit6Set(flags)) {
                            int column = ValueCodec2.anrw(data, pos + 13) + columnOffset;
                            if (column > MaxColumn) {
                                column = MaxColumn;
                            } else if (column < 0) {
                                column = 0;
                            }
                            if (column < minColumn && columnOffset < 0) {
                                column = minColumn;
                            }
                            ValueCodec2.anrv(data, pos + 13, column, 0, false, false);
                            data[pos + 14] |= flags;
                        }
                    }
                    pos += 15;
                    break;
                }

                // Codes 60, 92 and 124 are 9 bytes and are not shifted. Codes 61, 93 and 125 below
                // are 15 bytes and are not shifted either.
                case 60: case 92: case 124:
                    pos += 9;
                    break;

                case 61: case 93: case 125:
                    pos += 15;
                    break;

                // Codes with no case, such as 24, 26, 27 or anything above 125, end the call at
                // once and leave the rest of the range unvisited.
                default:
                    return;
            }
        }
    }
}
