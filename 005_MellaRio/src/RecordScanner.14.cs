/*
 * Walks a byte buffer of tagged records, using each record's first byte to decide how many bytes
 * to step over, and stops at the end offset or at the first tag it has no case for. ScanRecords
 * rewrites records tagged 44/76/108 and 45/77/109 in place: it clears bit 3 of the tag and, guided
 * by flag bits, recomputes their row and column fields through ValueCodec with the given offsets.
 * ScanTypedRecords adds rowShift to stored rows that fall at or after bounds.adff when their
 * columns lie inside bounds.adfh..bounds.adfi. Both take a position of -1 to mean that the buffer
 * opens with a length header and the records follow it at offset 4.
 */
using System;

internal partial class RecordScanner

{
    /// <summary>
    /// Edits data in place; rowOffset and columnOffset go straight to ValueCodec and are used
    /// nowhere else. When position is -1, the end argument is ignored and recomputed from the
    /// header.
    /// </summary>
    internal static void ScanRecords(byte[] data, int position, int end, int rowOffset, int columnOffset)

    {
        byte flags;
        int row;
        int column;
        // A position of -1 selects the header layout: a 16-bit length at offset 0 and records from
        // offset 4, so a length of 20 gives end = 24.
        if (position == -1)
        {
            position = 4;
            end = BitConverter.ToUInt16(data, 0) + position;
        }
        // Only the start of a record is checked against end, so a record that begins before end is
        // stepped over or edited whole.
        while (position < end)
        {
            switch (data[position])
            {
                case 1:
                case 2:
                    position += 7;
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
                    position++;
                    break;
                // A 16-bit count at position + 1 is followed by that many two-byte items: a count
                // of 3 moves 3 * 2 + 3 = 9 bytes.
                case 23:
                    position += BitConverter.ToUInt16(data, position + 1) * 2 + 3;
                    break;
                case 25:
                    // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                    // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                    if (data[position + 1] == 4)
                    {
                        position += BitConverter.ToUInt16(data, position + 2) * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                // From here on each tag has a fixed size, counting the tag byte: 2, 3, 4, 5, 7, 9,
                // 13 or 15 bytes.
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    position += 3;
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
                case 36:
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 42:
                case 57:
                case 68:
                case 72:
                case 74:
                case 89:
                case 100:
                case 104:
                case 106:
                case 121:
                    position += 7;
                    break;
                case 31:
                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    position += 9;
                    break;
                case 37:
                case 43:
                case 69:
                case 75:
                case 101:
                case 107:
                    position += 13;
                    break;
                case 32:
                case 59:
                case 61:
                case 64:
                case 91:
                case 93:
                case 96:
                case 123:
                case 125:
                    position += 15;
                    break;
                // Layout is the tag, a row field at +1 and a column field at +5, 7 bytes in all;
                // the flag byte read at +6 is the record's last byte and lies inside the column
                // field.
                case 44:
                case 76:
                case 108:
                    // Clearing bit 3 (0x08) turns 44 into 36, 76 into 68 and 108 into 100, the
                    // tags ScanTypedRecords shifts only when adjustPlainReferences is set.
                    data[position] &= 0xF7;
                    flags = data[position + 6];
                    // Each field is rewritten only when its flag bit is set, bit 7 for the row and
                    // bit 6 for the column; the new value comes from a ValueCodec call given the
                    // offset and flags, then is written back at the same position.
                    if (IsBit7Set(flags))
                    {
                        row = ValueCodec.anue(data, position + 1, rowOffset, flags);
                        ValueCodec.anuf(data, position + 1, row, rowOffset, false, false);
                    }
                    if (IsBit6Set(flags))
                    {
                        column = ValueCodec.anud(data, position + 5, columnOffset, flags);
                        ValueCodec.anue(data, position + 5, column, columnOffset, false, false);
                    }
                    position += 7;
                    break;
                // The area form holds two rows at +1 and +5 and two columns at +9 and +11, 13
                // bytes in all. Clearing bit 3 maps 45, 77 and 109 to 37, 69 and 101.
                case 45:
                case 77:
                case 109:
                    data[position] &= 0xF7;
                    // The flag byte at +10 governs the first row and column.
                    flags = data[position + 10];
                    if (IsBit7Set(flags))
                    {
                        row = ValueCodec.anue(data, position + 1, rowOffset, flags);
                        ValueCodec.anuf(data, position + 1, row, rowOffset, false, false);
                    }
                    if (IsBit6Set(flags))
                    {
                        column = ValueCodec.anud(data, position + 9, columnOffset, flags);
                        ValueCodec.anue(data, position + 9, column, columnOffset, false, false);
                    }
                    // The byte at +12 governs the second pair, the row at +5 and the column at
                    // +11.
                    flags = data[position + 12];
                    if (IsBit7Set(flags))
                    {
                        row = ValueCodec.anue(data, position + 5, rowOffset, flags);
                        ValueCodec.anuf(data, position + 5, row, rowOffset, false, false);
                    }
                    if (IsBit6Set(flags))
                    {
                        column = ValueCodec.anud(data, position + 11, columnOffset, flags);
                        ValueCodec.anue(data, position + 11, column, columnOffset, false, false);
                    }
                    position += 13;
                    break;
                // Any tag without a case ends the walk at once and leaves the rest of the buffer
                // untouched, because no size is known to step over it.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Shifts stored row numbers by rowShift in place. bounds gives the first affected row (adff)
    /// and the inclusive column span (adfh..adfi). Unlike ScanRecords, this method reads the header
    /// length as a 32-bit value.
    /// </summary>
    internal static void ScanTypedRecords(Bounds2 bounds, int rowShift, SheetModel sheet, bool adjustPlainReferences, byte[] data, int position, int end)

    {
        int row;
        int firstColumn;
        int lastColumn;
        int sheetIndex;
        // Every edit below adds rowShift, so a shift of zero could change nothing and the walk is
        // skipped.
        if (rowShift == 0)
        {
            return;
        }
        if (position == -1)
        {
            position = 4;
            end = BitConverter.ToInt32(data, 0) + position;
        }
        while (position < end)
        {
            switch (data[position])
            {
                // Tag 1 is shifted whatever adjustPlainReferences says. Its row is the 32-bit
                // value at +1 and its column is at +5. A row of 12 with adff 10 and shift 4
                // becomes 16. Like every single reference here, the result is not capped.
                case 1:
                    row = BitConverter.ToInt32(data, position + 1);
                    firstColumn = ValueCodec.anue(data, position + 5);
                    if (row >= bounds.adff && firstColumn >= bounds.adfh && firstColumn <= bounds.adfi)
                    {
                        row += rowShift;
                        ValueCodec.anuf(data, position + 1, row, 0, false, false);
                    }
                    position += 7;
                    break;
                // These tags are stepped over without change in this method, including 44/76/108,
                // which ScanRecords edits.
                case 2:
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 42:
                case 44:
                case 57:
                case 72:
                case 74:
                case 76:
                case 89:
                case 104:
                case 106:
                case 108:
                case 121:
                    position += 7;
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
                    position++;
                    break;
                // Tags 23 and 25 follow the same variable-length rules as in ScanRecords.
                case 23:
                    position += BitConverter.ToUInt16(data, position + 1) * 2 + 3;
                    break;
                case 25:
                    if (data[position + 1] == 4)
                    {
                        position += BitConverter.ToUInt16(data, position + 2) * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    position += 3;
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
                case 31:
                case 60:
                case 92:
                case 124:
                    position += 9;
                    break;
                case 43:
                case 45:
                case 75:
                case 77:
                case 107:
                case 109:
                    position += 13;
                    break;
                case 32:
                case 61:
                case 64:
                case 93:
                case 96:
                case 125:
                    position += 15;
                    break;
                // Single references tagged 36/68/100 get the same test and shift as tag 1, but
                // only when adjustPlainReferences is true.
                case 36:
                case 68:
                case 100:
                    if (adjustPlainReferences)
                    {
                        row = BitConverter.ToInt32(data, position + 1);
                        firstColumn = ValueCodec.anue(data, position + 5);
                        if (row >= bounds.adff && firstColumn >= bounds.adfh && firstColumn <= bounds.adfi)
                        {
                            row += rowShift;
                            ValueCodec.anuf(data, position + 1, row, 0, false, false);
                        }
                    }
                    position += 7;
                    break;
                // A range moves only when both of its columns lie inside adfh..adfi. Its two rows
                // are then tested against adff separately, so with adff 10 and shift 3, rows 5..20
                // become 5..23 and the range grows.
                case 37:
                case 69:
                case 101:
                    if (adjustPlainReferences)
                    {
                        firstColumn = ValueCodec.anue(data, position + 9);
                        lastColumn = ValueCodec.anue(data, position + 11);
                        if (firstColumn >= bounds.adfh && lastColumn <= bounds.adfi)
                        {
                            row = BitConverter.ToInt32(data, position + 1);
                            if (row >= bounds.adff)
                            {
                                row += rowShift;
                                ValueCodec.anuf(data, position + 1, row, 0, false, false);
                            }
                            row = BitConverter.ToInt32(data, position + 5);
                            if (row >= bounds.adff)
                            {
                                row += rowShift;
                                // Only the second row is capped, at 1048575: 1048570 plus a shift
                                // of 10 gives 1048580, which is stored as 1048575.
                                if (row > 1048575)
                                {
                                    row = 1048575;
                                }
                                ValueCodec.anuf(data, position + 5, row, 0, false, false);
                            }
                        }
                    }
                    position += 13;
                    break;
                // A sheet-qualified single reference holds a 16-bit sheet index at +1, the row at
                // +3 and the column at +7, 9 bytes in all. It is shifted only when
                // sheet.lho().suf().lyk(sheetIndex) equals sheet.ljz(), regardless of
                // adjustPlainReferences.
                case 58:
                case 90:
                case 122:
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz())
                    {
                        row = BitConverter.ToInt32(data, position + 3);
                        firstColumn = ValueCodec.anue(data, position + 7);
                        if (row >= bounds.adff && firstColumn >= bounds.adfh && firstColumn <= bounds.adfi)
                        {
                            row += rowShift;
                            ValueCodec.anuf(data, position + 3, row, 0, false, false);
                        }
                    }
                    position += 9;
                    break;
                // A sheet-qualified range is 15 bytes: the sheet index at +1, rows at +3 and +7,
                // and columns at +11 and +13. It gets the same sheet match, column containment and
                // per-row tests as the plain range, with the cap again on the second row only.
                case 59:
                case 91:
                case 123:
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz())
                    {
                        firstColumn = ValueCodec.anue(data, position + 11);
                        lastColumn = ValueCodec.anue(data, position + 13);
                        if (firstColumn >= bounds.adfh && lastColumn <= bounds.adfi)
                        {
                            row = BitConverter.ToInt32(data, position + 3);
                            if (row >= bounds.adff)
                            {
                                row += rowShift;
                                ValueCodec.anuf(data, position + 3, row, 0, false, false);
                            }
                            row = BitConverter.ToInt32(data, position + 7);
                            if (row >= bounds.adff)
                            {
                                row += rowShift;
                                if (row > 1048575)
                                {
                                    row = 1048575;
                                }
                                ValueCodec.anuf(data, position + 7, row, 0, false, false);
                            }
                        }
                    }
                    position += 15;
                    break;
                // An unknown tag ends the walk here too, leaving any later records unshifted.
                default:
                    return;
            }
        }
    }
}
