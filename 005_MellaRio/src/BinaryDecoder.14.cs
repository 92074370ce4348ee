/*
 * Walks a length-prefixed byte stream of tokens and edits it in place. Each token is stepped over
 * by a size that its code fixes, or that is read from its body for codes 23 and 25. The walk stops
 * at the end offset or at the first code it does not know. WalkSegmentBytes rewrites cell tokens
 * 44/76/108 and area tokens 45/77/109 and passes their flagged rows and columns through
 * ValueCodec2 against a base cell. WalkSegmentTable shifts rows by a delta for references at or
 * after a range's first row that lie inside its column span. Both methods change the caller's
 * array and return nothing.
 */
using System;

internal partial class BinaryDecoder
{
    /// <summary>
    /// Only the shifted last rows of areas in WalkSegmentTable are clamped to this ceiling; first
    /// rows and single-cell rows are never capped.
    /// </summary>
    private const int MaxRowIndex = 1048575;

    /// <summary>
    /// Scans tokens from position up to end and rewrites only codes 44/76/108 and 45/77/109.
    /// baseRow and baseColumn go to ValueCodec2 for each flagged row or column. Passing -1 as
    /// position means the whole buffer, and any end argument is then ignored.
    /// </summary>
    internal static void WalkSegmentBytes(byte[] data, int position, int end, int baseRow, int baseColumn)
    {
        if (position == -1)
        {
            // The header takes four bytes, and its first two hold the token byte count as an
            // unsigned 16-bit value, so a count of 20 gives end = 24.
            position = 4;
            end = BitConverter.ToUInt16(data, 0) + position;
        }

        // Each case must advance by the full token size, or the next read lands inside a token and
        // treats its bytes as a code. Nothing checks end against data.Length, so the header count
        // has to fit the array.
        while (position < end)
        {
            byte token = data[position];
            byte flags;
            switch (token)
            {
                // Codes 1 and 2 take seven bytes and are skipped untouched here.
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
                    // Codes 3 through 22 are a single byte with no body.
                    position++;
                    break;
                case 23:
                    // The body holds a 16-bit count followed by that many two-byte units, so a
                    // count of 5 moves position by 5 * 2 + 3 = 13.
                    int length = BitConverter.ToUInt16(data, position + 1);
                    position += length * 2 + 3;
                    break;
                case 25:
                    // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                    // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                    if (data[position + 1] == 4)
                    {
                        ushort choiceLength = BitConverter.ToUInt16(data, position + 2);
                        position += choiceLength * 2 + 6;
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
                    position += 15;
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
                case 68:
                case 100:
                    position += 7;
                    break;
                case 37:
                case 43:
                case 69:
                case 75:
                case 101:
                case 107:
                    position += 13;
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
                    position += 7;
                    break;
                case 44:
                case 76:
                case 108:
                    // Clearing bit 3 turns 44 into 36, 76 into 68 and 108 into 100. Those codes
                    // have the same 7-byte size, so later walks still step correctly over the
                    // rewritten token.
                    data[position] &= 247;
                    // The flags byte is the second byte of the two-byte column at position + 5, so
                    // the column field and its flags share storage.
                    flags = data[position + 6];
                    if (IsHighBitSet(flags))
                    {
                        // The four-byte row at position + 1 is read through anrw with baseRow and
                        // the flags, and anrx writes the result back over the same bytes.
                        int row = ValueCodec2.anrw(data, position + 1, baseRow, flags);
                        ValueCodec2.anrx(data, position + 1, row, baseRow, false, false);
                    }
                    if (IsBit6Set(flags))
                    {
                        // The column is read through anrv with baseColumn and written back at
                        // position + 5 through the six-argument anrw.
                        int column = ValueCodec2.anrv(data, position + 5, baseColumn, flags);
                        ValueCodec2.anrw(data, position + 5, column, baseColumn, false, false);
                    }
                    // One token byte, a 4-byte row and a 2-byte column make 7 bytes.
                    position += 7;
                    break;
                case 45:
                case 77:
                case 109:
                    // The same bit clear works for areas: 45 becomes 37, 77 becomes 69 and 109
                    // becomes 101, all 13 bytes long.
                    data[position] &= 247;
                    // The area body holds the first row at +1, the last row at +5, the first
                    // column at +9 and the last column at +11; the first corner's flags sit in the
                    // high byte of the first column.
                    flags = data[position + 10];
                    if (IsHighBitSet(flags))
                    {
                        int firstRow = ValueCodec2.anrw(data, position + 1, baseRow, flags);
                        ValueCodec2.anrx(data, position + 1, firstRow, baseRow, false, false);
                    }
                    if (IsBit6Set(flags))
                    {
                        int firstColumn = ValueCodec2.anrv(data, position + 9, baseColumn, flags);
                        ValueCodec2.anrw(data, position + 9, firstColumn, baseColumn, false, false);
                    }
                    // The second corner has its own flags in the high byte of the last column, so
                    // the two ends are converted independently.
                    flags = data[position + 12];
                    if (IsHighBitSet(flags))
                    {
                        int lastRow = ValueCodec2.anrw(data, position + 5, baseRow, flags);
                        ValueCodec2.anrx(data, position + 5, lastRow, baseRow, false, false);
                    }
                    if (IsBit6Set(flags))
                    {
                        int lastColumn = ValueCodec2.anrv(data, position + 11, baseColumn, flags);
                        ValueCodec2.anrw(data, position + 11, lastColumn, baseColumn, false, false);
                    }
                    // 1 + 4 + 4 + 2 + 2 = 13 bytes.
                    position += 13;
                    break;
                case 57:
                case 89:
                case 121:
                    position += 7;
                    break;
                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    position += 9;
                    break;
                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    position += 15;
                    break;
                // An unrecognised code ends the walk early and leaves the remaining bytes as they
                // are, with no error reported.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Shifts rows by rowDelta in place when the row is at or past range.adcy and the column is
    /// within range.adda..range.LastColumn. Code 1 is always shifted, codes 36/37 and their
    /// variants only when adjustReferences is true, and codes 58/59 and their variants only when
    /// their sheet index passes the worksheet test.
    /// </summary>
    internal static void WalkSegmentTable(CellRange4 range, int rowDelta, WorksheetRecord worksheet, bool adjustReferences, byte[] data, int position, int end)
    {
        // A zero delta would change nothing, so the walk is skipped.
        if (rowDelta == 0)
        {
            return;
        }

        if (position == -1)
        {
            position = 4;
            // Here the header count is read from the same four bytes as a signed 32-bit value,
            // unlike the 16-bit read in WalkSegmentBytes.
            end = BitConverter.ToInt32(data, 0) + position;
        }

        while (position < end)
        {
            byte token = data[position];
            int sheetIndex;
            int row;
            int firstRow;
            int lastRow;
            int column;
            int firstColumn;
            int lastColumn;
            switch (token)
            {
                case 1:
                    // The row is 4 bytes at +1 and the column 2 bytes at +5. With adcy 10, adda 2,
                    // LastColumn 5 and rowDelta 3, a reference at row 12, column 4 becomes row 15;
                    // row 9 or column 6 stays as it is.
                    row = BitConverter.ToInt32(data, position + 1);
                    column = ValueCodec2.anrw(data, position + 5);
                    if (row >= range.adcy && column >= range.adda && column <= range.LastColumn)
                    {
                        // This row is written without the MaxRowIndex clamp used for area last
                        // rows.
                        ValueCodec2.anrx(data, position + 1, row + rowDelta, 0, false, false);
                    }
                    position += 7;
                    break;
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
                case 23:
                    int length = BitConverter.ToUInt16(data, position + 1);
                    position += length * 2 + 3;
                    break;
                case 25:
                    if (data[position + 1] == 4)
                    {
                        ushort choiceLength = BitConverter.ToUInt16(data, position + 2);
                        position += choiceLength * 2 + 6;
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
                    position += 15;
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
                case 68:
                case 100:
                    // Codes 36/68/100 share code 1's layout but are moved only when
                    // adjustReferences is set.
                    if (adjustReferences)
                    {
                        row = BitConverter.ToInt32(data, position + 1);
                        column = ValueCodec2.anrw(data, position + 5);
                        if (row >= range.adcy && column >= range.adda && column <= range.LastColumn)
                        {
                            ValueCodec2.anrx(data, position + 1, row + rowDelta, 0, false, false);
                        }
                    }
                    position += 7;
                    break;
                case 37:
                case 69:
                case 101:
                    if (adjustReferences)
                    {
                        firstColumn = ValueCodec2.anrw(data, position + 9);
                        lastColumn = ValueCodec2.anrw(data, position + 11);
                        // An area moves only when its whole column span lies within the range; an
                        // area past either column bound is left alone even if its rows fall
                        // inside.
                        if (firstColumn >= range.adda && lastColumn <= range.LastColumn)
                        {
                            firstRow = BitConverter.ToInt32(data, position + 1);
                            // Each end is tested on its own, so an area that starts before adcy
                            // and ends after it grows instead of moving. With first row 5, last
                            // row 20, adcy 10 and delta 3, it becomes rows 5 to 23.
                            if (firstRow >= range.adcy)
                            {
                                ValueCodec2.anrx(data, position + 1, firstRow + rowDelta, 0, false, false);
                            }
                            lastRow = BitConverter.ToInt32(data, position + 5);
                            if (lastRow >= range.adcy)
                            {
                                lastRow += rowDelta;
                                // With a last row of 1048570 and rowDelta 10 the sum is 1048580,
                                // which is stored as 1048575.
                                if (lastRow > MaxRowIndex)
                                {
                                    lastRow = MaxRowIndex;
                                }
                                ValueCodec2.anrx(data, position + 5, lastRow, 0, false, false);
                            }
                        }
                    }
                    position += 13;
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
                // Codes 42/74/106 and 44/76/108 are skipped at seven bytes, and codes 43 and 45
                // with their variants at 13, with no row shift in this walk.
                case 42:
                case 44:
                case 74:
                case 76:
                case 106:
                case 108:
                    position += 7;
                    break;
                case 43:
                case 75:
                case 107:
                    position += 13;
                    break;
                case 45:
                case 77:
                case 109:
                    position += 13;
                    break;
                case 57:
                case 89:
                case 121:
                    position += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    // Codes 58/90/122 put a 16-bit sheet index at +1 before the row at +3 and the
                    // column at +7, so every offset is two bytes later than in code 1.
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    // The index goes through worksheet.GetRows().srz().lwf, and the result must
                    // equal worksheet.GetItemCountValue(); references that fail this test keep
                    // their rows.
                    if (worksheet.GetRows().srz().lwf(sheetIndex) == worksheet.GetItemCountValue())
                    {
                        row = BitConverter.ToInt32(data, position + 3);
                        column = ValueCodec2.anrw(data, position + 7);
                        if (row >= range.adcy && column >= range.adda && column <= range.LastColumn)
                        {
                            ValueCodec2.anrx(data, position + 3, row + rowDelta, 0, false, false);
                        }
                    }
                    position += 9;
                    break;
                case 59:
                case 91:
                case 123:
                    // This is the area form with a sheet index: rows at +3 and +7, columns at +11
                    // and +13, with the same per-end shift and last-row clamp as codes 37/69/101.
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (worksheet.GetRows().srz().lwf(sheetIndex) == worksheet.GetItemCountValue())
                    {
                        firstColumn = ValueCodec2.anrw(data, position + 11);
                        lastColumn = ValueCodec2.anrw(data, position + 13);
                        if (firstColumn >= range.adda && lastColumn <= range.LastColumn)
                        {
                            firstRow = BitConverter.ToInt32(data, position + 3);
                            if (firstRow >= range.adcy)
                            {
                                ValueCodec2.anrx(data, position + 3, firstRow + rowDelta, 0, false, false);
                            }
                            lastRow = BitConverter.ToInt32(data, position + 7);
                            if (lastRow >= range.adcy)
                            {
                                lastRow += rowDelta;
                                if (lastRow > MaxRowIndex)
                                {
                                    lastRow = MaxRowIndex;
                                }
                                ValueCodec2.anrx(data, position + 7, lastRow, 0, false, false);
                            }
                        }
                    }
                    position += 15;
                    break;
                // Codes 60/61 and their variants have the same sheet-prefixed sizes as 58/59 but
                // are skipped without any change.
                case 60:
                case 92:
                case 124:
                    position += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    position += 15;
                    break;
                // An unknown code stops the walk here too, and later tokens are left unshifted.
                default:
                    return;
            }
        }
    }
}
