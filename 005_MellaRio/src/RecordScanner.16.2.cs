/*
 * Walks a stream of tokens held in a byte array, moving stored column numbers by a delta in place.
 * It also computes what remains of a rectangle of cells once the cells of a range are cut out and
 * the cells after that range shift back by count. ScanRecords steps through the stream using a
 * fixed or encoded size for each token byte. It rewrites a reference only when the reference falls
 * inside the given range's row band and at or past its first column. SplitRangeLeft and
 * SplitRangeRight are mirror images: the first trims or shifts the rectangle's rows, the second
 * its columns. Each splitter returns a new CellRange4 and two flags and touches no shared state.
 */
using System;

internal partial class RecordScanner
{
    /// <summary>
    /// Reads tokens from data[position] up to end, advancing position by each token's size; every
    /// size below must match the token layout, or the scan lands in the middle of a token. The
    /// fields of range act as first row (acpk), last row (acpl) and first column (acpm).
    /// Single-cell and area tokens are rewritten only when adjust is true, while sheet-qualified
    /// tokens ignore adjust and depend on their sheet test instead.
    /// </summary>
    internal static void ScanRecords(CellRange4 range, int delta, RecordContext context, bool adjust, byte[] data, int position, int end, int reserved1, int reserved2, int reserved3, int reserved4)
    {
        int row;
        int lastRow;
        int column;
        int sheet;

        // A position of -1 means the stream carries its own length: a 16-bit count at offset 0,
        // with tokens starting at offset 2, so a count of 10 gives end = 12.
        if (position == -1)
        {
            position = 2;
            end = BitConverter.ToUInt16(data, 0) + position;
        }

        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                // Tokens that are a single byte with no payload.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;

                // Variable-length token: data[position+1] is a character count, and a nonzero byte
                // at +2 selects two bytes per character. With a count of 5 the token spans 13
                // bytes when that byte is nonzero and 8 when it is zero; the extra 3 cover the
                // token, count and flag bytes.
                case 23:
                    byte length = data[position + 1];
                    if (data[position + 2] != 0)
                    {
                        position += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        position += (ushort)(length + 3);
                    }
                    break;

                // When the option byte is 4, a 16-bit count at +2 makes the token size*2+6 bytes
                // long, so a count of 3 spans 12 bytes; every other option value spans a fixed 4
                // bytes.
                case 25:
                    byte options = data[position + 1];
                    if (options == 4)
                    {
                        ushort size = BitConverter.ToUInt16(data, position + 2);
                        position += size * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;

                // Fixed-size tokens: each group below skips the same number of bytes, including
                // the token byte itself.
                case 28:
                case 29:
                    position += 2;
                    break;

                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    position += 3;
                    break;

                case 34: case 66: case 98:
                    position += 4;
                    break;

                case 35: case 67: case 99:
                case 42: case 44: case 74: case 76: case 106: case 108:
                    position += 5;
                    break;

                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 57: case 89: case 121:
                case 60: case 92: case 124:
                    position += 7;
                    break;

                case 32: case 64: case 96:
                    position += 8;
                    break;

                case 31:
                case 45: case 77: case 109:
                    position += 9;
                    break;

                case 61: case 93: case 125:
                    position += 11;
                    break;

                // Single-cell reference, 5 bytes: a 16-bit row at +1 and a column byte at +3. With
                // acpm 4 and delta 2, a column of 6 in the row band becomes 8, while a column of 3
                // stays.
                case 1:
                case 36:
                case 68:
                case 100:
                    if (adjust)
                    {
                        row = BitConverter.ToUInt16(data, position + 1);
                        column = data[position + 3];
                        if (row >= range.acpk && row <= range.acpl && column >= range.acpm)
                        {
                            // This single-cell case is clamped to 255, like the area cases, so for
                            // example 250+10 is stored as 255.
                            column += delta;
                            if (column > 255)
                            {
                                column = 255;
                            }
                            data[position + 3] = (byte)column;
                        }
                    }
                    position += 5;
                    break;

                // Area reference, 9 bytes: first and last rows at +1 and +3, first and last
                // columns at +5 and +7. The whole area must lie within range's rows; then each
                // column end is tested and moved separately, so with acpm 5 and delta 2 columns
                // 3..7 become 3..9.
                case 37:
                case 43:
                case 69:
                case 75:
                case 101:
                case 107:
                    if (adjust)
                    {
                        row = BitConverter.ToUInt16(data, position + 1);
                        lastRow = BitConverter.ToUInt16(data, position + 3);
                        if (row >= range.acpk && lastRow <= range.acpl)
                        {
                            column = data[position + 5];
                            if (column >= range.acpm)
                            {
                                column += delta;
                                if (column > 255)
                                {
                                    column = 255;
                                }
                                data[position + 5] = (byte)column;
                            }
                            column = data[position + 7];
                            if (column >= range.acpm)
                            {
                                column += delta;
                                if (column > 255)
                                {
                                    column = 255;
                                }
                                data[position + 7] = (byte)column;
                            }
                        }
                    }
                    position += 9;
                    break;

                // Sheet-qualified single cell: a 16-bit sheet index at +1 pushes the row to +3 and
                // the column to +5. It is rewritten only when the value looked up for that index
                // through context equals context.kws().
                case 58:
                case 90:
                case 122:
                    sheet = BitConverter.ToUInt16(data, position + 1);
                    if (context.kuf().sft().llb(sheet) == context.kws())
                    {
                        row = BitConverter.ToUInt16(data, position + 3);
                        column = data[position + 5];
                        if (row >= range.acpk && row <= range.acpl && column >= range.acpm)
                        {
                            column += delta;
                            if (column > 255)
                            {
                                column = 255;
                            }
                            data[position + 5] = (byte)column;
                        }
                    }
                    position += 7;
                    break;

                // Sheet-qualified area: the same sheet test as above, with rows at +3 and +5 and
                // columns at +7 and +9, and the same whole-area row test and per-end column shift.
                case 59:
                case 91:
                case 123:
                    sheet = BitConverter.ToUInt16(data, position + 1);
                    if (context.kuf().sft().llb(sheet) == context.kws())
                    {
                        row = BitConverter.ToUInt16(data, position + 3);
                        lastRow = BitConverter.ToUInt16(data, position + 5);
                        if (row >= range.acpk && lastRow <= range.acpl)
                        {
                            column = data[position + 7];
                            if (column >= range.acpm)
                            {
                                column += delta;
                                if (column > 255)
                                {
                                    column = 255;
                                }
                                data[position + 7] = (byte)column;
                            }
                            column = data[position + 9];
                            if (column >= range.acpm)
                            {
                                column += delta;
                                if (column > 255)
                                {
                                    column = 255;
                                }
                                data[position + 9] = (byte)column;
                            }
                        }
                    }
                    position += 11;
                    break;

                // An unknown token byte ends the scan at once, because its size is unknown; all
                // later tokens are left unscanned and unchanged.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Compares the rectangle firstRow..lastRow by firstColumn..lastColumn with range (rows
    /// acpk..acpl, columns acpm..acpn). A partial overlap on columns trims the rectangle's columns.
    /// Once range spans all of the rectangle's columns, rows decide: a range wholly above shifts
    /// the rectangle up by count, overlap trims it, and full cover sets covered. Whenever changed
    /// stays false, the result is default(CellRange4).
    /// </summary>
    internal static CellRange4 SplitRangeLeft(CellRange4 range, int count, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool changed, out bool covered)
    {
        CellRange4 result = default(CellRange4);
        changed = false;
        covered = false;

        // The range starts right of the rectangle, so the rectangle is unaffected.
        if (range.acpm > lastColumn)
        {
            return result;
        }

        // The range starts inside the rectangle's columns. Only a range that reaches past
        // lastColumn across all of the rectangle's rows cuts off its right part; for example,
        // columns 2..8 against a range starting at column 5 keep 2..4. Any other overlap of this
        // kind gives no result.
        if (range.acpm > firstColumn)
        {
            if (range.acpn < lastColumn || range.acpk > firstRow || range.acpl < lastRow)
            {
                return result;
            }
            changed = true;
            result.acpk = firstRow;
            result.acpl = lastRow;
            result.acpm = firstColumn;
            result.acpn = range.acpm - 1;
            return result;
        }

        // The range ends left of the rectangle, so the rectangle is unaffected.
        if (range.acpn < firstColumn)
        {
            return result;
        }

        // The range begins at or before firstColumn and ends inside the rectangle. With full row
        // coverage the left part is cut, so a range ending at column 4 leaves 5..lastColumn.
        if (range.acpn < lastColumn)
        {
            if (range.acpk > firstRow || range.acpl < lastRow)
            {
                return result;
            }
            changed = true;
            result.acpk = firstRow;
            result.acpl = lastRow;
            result.acpm = range.acpn + 1;
            result.acpn = lastColumn;
            return result;
        }

        // From here on, range spans every column of the rectangle. A range whose rows lie wholly
        // above moves the rectangle up by count, so rows 10..12 with count 3 become 7..9.
        if (range.acpl < firstRow)
        {
            changed = true;
            result.acpk = firstRow - count;
            result.acpl = lastRow - count;
            result.acpm = firstColumn;
            result.acpn = lastColumn;
            return result;
        }

        // The range ends inside the rectangle's rows: the first row becomes the smaller of
        // firstRow and range.acpk, and the last row moves up by count.
        if (range.acpl < lastRow)
        {
            changed = true;
            if (range.acpk > firstRow)
            {
                result.acpk = firstRow;
            }
            else
            {
                result.acpk = range.acpk;
            }
            result.acpl = lastRow - count;
            result.acpm = firstColumn;
            result.acpn = lastColumn;
            return result;
        }

        // The range starts at or above firstRow and reaches lastRow or beyond, so it covers the
        // whole rectangle; covered is set and changed stays false.
        if (range.acpk <= firstRow)
        {
            covered = true;
            return result;
        }

        // The range lies below the rectangle, so the rectangle is unaffected.
        if (range.acpk > lastRow)
        {
            return result;
        }

        // The range starts inside the rectangle's rows and runs past lastRow, so only rows
        // firstRow..range.acpk-1 remain.
        changed = true;
        result.acpk = firstRow;
        result.acpl = range.acpk - 1;
        result.acpm = firstColumn;
        result.acpn = lastColumn;
        return result;
    }

    /// <summary>
    /// Mirror of SplitRangeLeft with rows and columns swapped. A partial overlap on rows trims the
    /// rectangle's rows; once range spans all of its rows, columns decide, and columns wholly to
    /// the left shift the rectangle left by count. Changed, covered and the default result follow
    /// the same rules as in SplitRangeLeft.
    /// </summary>
    internal static CellRange4 SplitRangeRight(CellRange4 range, int count, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool changed, out bool covered)
    {
        CellRange4 result = default(CellRange4);
        changed = false;
        covered = false;

        if (range.acpk > lastRow)
        {
            return result;
        }

        // The range starts inside the rectangle's rows. Only a range that reaches lastRow or
        // beyond across every column keeps the upper part, firstRow..range.acpk-1.
        if (range.acpk > firstRow)
        {
            if (range.acpl < lastRow || range.acpm > firstColumn || range.acpn < lastColumn)
            {
                return result;
            }
            changed = true;
            result.acpk = firstRow;
            result.acpl = range.acpk - 1;
            result.acpm = firstColumn;
            result.acpn = lastColumn;
            return result;
        }

        if (range.acpl < firstRow)
        {
            return result;
        }

        // The range starts at or above firstRow and ends inside the rectangle. With full column
        // coverage, rows range.acpl+1..lastRow remain.
        if (range.acpl < lastRow)
        {
            if (range.acpm > firstColumn || range.acpn < lastColumn)
            {
                return result;
            }
            changed = true;
            result.acpk = range.acpl + 1;
            result.acpl = lastRow;
            result.acpm = firstColumn;
            result.acpn = lastColumn;
            return result;
        }

        // From here on, range spans every row. Columns wholly to the left shift the rectangle left
        // by count, so columns 6..9 with count 2 become 4..7.
        if (range.acpn < firstColumn)
        {
            changed = true;
            result.acpk = firstRow;
            result.acpl = lastRow;
            result.acpm = firstColumn - count;
            result.acpn = lastColumn - count;
            return result;
        }

        // The range ends inside the rectangle's columns: the first column becomes the smaller of
        // firstColumn and range.acpm, and the last column moves left by count.
        if (range.acpn < lastColumn)
        {
            changed = true;
            result.acpk = firstRow;
            result.acpl = lastRow;
            if (range.acpm > firstColumn)
            {
                result.acpm = firstColumn;
            }
            else
            {
                result.acpm = range.acpm;
            }
            result.acpn = lastColumn - count;
            return result;
        }

        // The range covers the rectangle on both axes.
        if (range.acpm <= firstColumn)
        {
            covered = true;
            return result;
        }

        if (range.acpm > lastColumn)
        {
            return result;
        }

        // The range starts inside the rectangle's columns and runs past lastColumn, so only
        // columns firstColumn..range.acpm-1 remain.
        changed = true;
        result.acpk = firstRow;
        result.acpl = lastRow;
        result.acpm = firstColumn;
        result.acpn = range.acpm - 1;
        return result;
    }
}
