/*
 * Rewrites row and column numbers in place inside a tokenized byte buffer, shifting them by
 * rowOffset and columnOffset. ParseRecords walks the buffer from start to end and reads a one-byte
 * tag at each position. It then moves on by a length that is either fixed for that tag or read
 * from a count field in the record. Shifted rows are kept within 0..1048575 and columns within
 * 0..16383, and each value is written back through ExternalReferenceFormatter at a fixed offset in
 * its record. The walk stops at end or at the first tag with no case, and the changed buffer is
 * its only result.
 */
using System;

internal partial class BinaryRecordParser {
    internal static void ParseRecords(int context, int rowOffset, int minRow, int expColumn, int columnOffset, int minColumn, byte[] data, int start, int end) {
        int row, column;
        byte flags, token, attrType;
        int pos, count;
        ushort skip;

        // A start of -1 means the buffer carries its own length: a 32-bit count at offset 0, with
        // records from offset 4. The caller's end is then replaced by 4 plus that count, so a
        // prefix of 20 gives records in bytes 4..23.
        pos = start;
        if (pos == -1) {
            pos = 4;
            end = pos + BitConverter.ToInt32(data, 0);
        }

        // Each pass must advance pos by exactly the current record's length; a wrong length would
        // read the next tag from the middle of a record.
        while (pos < end) {
            token = data[pos];
            switch (token) {
                case 1:
                    // The 32-bit row at pos+1 is rewritten only when there is a row shift. For
                    // example, a stored 1048570 shifted by 10 gives 1048580, which is clamped to
                    // 1048575, while -3 becomes 0.
                    if (rowOffset != 0) {
                        row = BitConverter.ToInt32(data, pos + 1) + rowOffset;
                        if (row < 0)
                            row = 0;
                        else if (row > 1048575)
                            row = 1048575;
                        ExternalReferenceFormatter.WriteInt32Biased(data, pos + 1, row, 0, true, false);
                    }
                    // The two-byte field at pos+5 receives expColumn itself, not the stored value
                    // plus columnOffset; columnOffset only decides whether the write happens.
                    if (columnOffset != 0)
                        ExternalReferenceFormatter.WriteInt16(data, pos + 5, expColumn, 0, true, false);
                    // Seven bytes in all: the tag, the four-byte row and the two-byte column.
                    pos += 7;
                    break;

                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    // These tags are a single byte with no payload.
                    pos++;
                    break;

                case 23:
                    // A 16-bit count at pos+1 gives the number of two-byte entries after a
                    // three-byte header, so a count of 5 spans 5 * 2 + 3 = 13 bytes.
                    count = BitConverter.ToUInt16(data, pos + 1);
                    pos += count * 2 + 3;
                    break;

                case 25:
                    attrType = data[pos + 1];
                    // For subtype 4 the count is followed by count + 1 two-byte offsets, 2 * count
                    // + 6 bytes in all. Every other subtype spans 4 bytes.
                    if (attrType == 4) {
                        skip = BitConverter.ToUInt16(data, pos + 2);
                        pos += skip * 2 + 6;
                    } else {
                        pos += 4;
                    }
                    break;

                // From here to the reference cases, each group lists tags whose records share one
                // total length, tag byte included, and whose contents are passed over unchanged.
                case 28: case 29:
                    pos += 2;
                    break;

                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    pos += 3;
                    break;

                case 34: case 66: case 98:
                    pos += 4;
                    break;

                case 35: case 67: case 99:
                    pos += 5;
                    break;

                case 2:
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 42: case 44: case 74: case 76: case 106: case 108:
                case 57: case 89: case 121:
                    pos += 7;
                    break;

                case 31:
                case 60: case 92: case 124:
                    pos += 9;
                    break;

                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    pos += 13;
                    break;

                case 32: case 64: case 96:
                case 61: case 93: case 125:
                    pos += 15;
                    break;

                case 36: case 68: case 100:
                    // Only the top two bits (mask 192) of byte pos+6 are kept. IsHighBitSet on
                    // them decides whether the row at pos+1 is shifted, and IsBit6Set decides
                    // whether the column at pos+5 is.
                    flags = (byte)(data[pos + 6] & 192);
                    if (rowOffset != 0 && IsHighBitSet(flags)) {
                        row = BitConverter.ToInt32(data, pos + 1) + rowOffset;
                        // A row past the upper bound is clamped, but a negative row is not.
                        // Instead the tag is raised by 6 (36 to 42, 68 to 74, 100 to 106), and
                        // those are 7-byte tags that later walks skip without change. The record
                        // then gets no further writes.
                        if (row > 1048575) {
                            row = 1048575;
                        } else if (row < 0) {
                            data[pos] += 6;
                            pos += 7;
                            break;
                        }
                        ExternalReferenceFormatter.WriteInt32Biased(data, pos + 1, row, 0, false, false);
                    }
                    if (columnOffset != 0 && IsBit6Set(flags)) {
                        // The column is shifted the same way: a negative result retags the record
                        // and skips it, and one above 16383 is clamped. A row written just before
                        // stays written.
                        column = ExternalReferenceFormatter.ReadUInt14(data, pos + 5) + columnOffset;
                        if (column < 0) {
                            data[pos] += 6;
                            pos += 7;
                            break;
                        }
                        if (column > 16383)
                            column = 16383;
                        ExternalReferenceFormatter.WriteInt16Flagged(data, pos + 5, column, 0, false, false);
                    }
                    // The two-byte column field at pos+5 shares byte pos+6 with the flags, so the
                    // saved top bits are ORed back to keep them set after the column write.
                    data[pos + 6] |= flags;
                    pos += 7;
                    break;

                case 37: case 69: case 101:
                    // This record holds two rows, at pos+1 and pos+5, and two columns, at pos+9
                    // and pos+11, with flags bytes at pos+10 and pos+12. Unlike the
                    // single-reference case, out-of-range values are clamped to the bounds and the
                    // tag is never changed. The row checks pass the whole flags byte, while the
                    // column checks pass only its top two bits.
                    if (rowOffset != 0) {
                        flags = data[pos + 10];
                        if (IsHighBitSet(flags)) {
                            row = BitConverter.ToInt32(data, pos + 1) + rowOffset;
                            if (row > 1048575)
                                row = 1048575;
                            else if (row < 0)
                                row = 0;
                            ExternalReferenceFormatter.WriteInt32Biased(data, pos + 1, row, 0, false, false);
                        }
                        flags = data[pos + 12];
                        if (IsHighBitSet(flags)) {
                            row = BitConverter.ToInt32(data, pos + 5) + rowOffset;
                            if (row > 1048575)
                                row = 1048575;
                            else if (row < 0)
                                row = 0;
                            ExternalReferenceFormatter.WriteInt32Biased(data, pos + 5, row, 0, false, false);
                        }
                    }
                    if (columnOffset != 0) {
                        flags = (byte)(data[pos + 10] & 192);
                        if (IsBit6Set(flags)) {
                            column = ExternalReferenceFormatter.ReadUInt14(data, pos + 9) + columnOffset;
                            if (column < 0)
                                column = 0;
                            else if (column > 16383)
                                column = 16383;
                            ExternalReferenceFormatter.WriteInt16Flagged(data, pos + 9, column, 0, false, false);
                            // The top bits of pos+10 are restored after the write, for the same
                            // reason as in the single-reference case.
                            data[pos + 10] |= flags;
                        }
                        flags = (byte)(data[pos + 12] & 192);
                        if (IsBit6Set(flags)) {
                            column = ExternalReferenceFormatter.ReadUInt14(data, pos + 11) + columnOffset;
                            if (column < 0)
                                column = 0;
                            else if (column > 16383)
                                column = 16383;
                            ExternalReferenceFormatter.WriteInt16Flagged(data, pos + 11, column, 0, false, false);
                            data[pos + 12] |= flags;
                        }
                    }
                    pos += 13;
                    break;

                case 58: case 90: case 122:
                    // One row at pos+3 and one column at pos+7, both flagged by byte pos+8. The
                    // two bytes after the tag are left untouched, and the record spans 9 bytes.
                    if (rowOffset != 0) {
                        flags = (byte)(data[pos + 8] & 192);
                        if (IsHighBitSet(flags)) {
                            row = BitConverter.ToInt32(data, pos + 3) + rowOffset;
                            if (row > 1048575)
                                row = 1048575;
                            else if (row < 0)
                                row = 0;
                            ExternalReferenceFormatter.WriteInt32Biased(data, pos + 3, row, 0, false, false);
                        }
                    }
                    if (columnOffset != 0) {
                        flags = (byte)(data[pos + 8] & 192);
                        if (IsBit6Set(flags)) {
                            column = ExternalReferenceFormatter.ReadUInt14(data, pos + 7) + columnOffset;
                            if (column > 16383)
                                column = 16383;
                            else if (column < 0)
                                column = 0;
                            ExternalReferenceFormatter.WriteInt16Flagged(data, pos + 7, column, 0, false, false);
                            data[pos + 8] |= flags;
                        }
                    }
                    pos += 9;
                    break;

                case 59: case 91: case 123:
                    // The layout matches the two-reference case, but the fields start at pos+3. A
                    // negative shift also floors each result at minRow or minColumn after
                    // clamping: row 3 with rowOffset -5 gives -2, clamped to 0, then raised to a
                    // minRow of 2. A positive shift ignores these floors.
                    if (rowOffset != 0) {
                        flags = (byte)(data[pos + 12] & 192);
                        if (IsHighBitSet(flags)) {
                            row = BitConverter.ToInt32(data, pos + 3) + rowOffset;
                            if (row > 1048575)
                                row = 1048575;
                            else if (row < 0)
                                row = 0;
                            if (row < minRow && rowOffset < 0)
                                row = minRow;
                            ExternalReferenceFormatter.WriteInt32Biased(data, pos + 3, row, 0, false, false);
                        }
                        flags = (byte)(data[pos + 14] & 192);
                        if (IsHighBitSet(flags)) {
                            row = BitConverter.ToInt32(data, pos + 7) + rowOffset;
                            if (row > 1048575)
                                row = 1048575;
                            else if (row < 0)
                                row = 0;
                            if (row < minRow && rowOffset < 0)
                                row = minRow;
                            ExternalReferenceFormatter.WriteInt32Biased(data, pos + 7, row, 0, false, false);
                        }
                    }
                    if (columnOffset != 0) {
                        flags = (byte)(data[pos + 12] & 192);
                        if (IsBit6Set(flags)) {
                            column = ExternalReferenceFormatter.ReadUInt14(data, pos + 11) + columnOffset;
                            if (column > 16383)
                                column = 16383;
                            else if (column < 0)
                                column = 0;
                            if (column < minColumn && columnOffset < 0)
                                column = minColumn;
                            ExternalReferenceFormatter.WriteInt16Flagged(data, pos + 11, column, 0, false, false);
                            // The top bits of pos+12 and pos+14 are ORed back after each column
                            // write, because each flags byte is the high byte of its two-byte
                            // column field.
                            data[pos + 12] |= flags;
                        }
                        flags = (byte)(data[pos + 14] & 192);
                        if (IsBit6Set(flags)) {
                            column = ExternalReferenceFormatter.ReadUInt14(data, pos + 13) + columnOffset;
                            if (column > 16383)
                                column = 16383;
                            else if (column < 0)
                                column = 0;
                            if (column < minColumn && columnOffset < 0)
                                column = minColumn;
                            ExternalReferenceFormatter.WriteInt16Flagged(data, pos + 13, column, 0, false, false);
                            data[pos + 14] |= flags;
                        }
                    }
                    pos += 15;
                    break;

                // Any tag without a case ends the walk at once. Later records keep their old
                // values, and the caller gets no sign that parsing stopped early.
                default:
                    return;
            }
        }
    }
}
