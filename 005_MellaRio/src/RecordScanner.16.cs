/*
 * Walks a byte buffer of records, each starting with a one-byte tag whose value fixes the record's
 * size, and moves the stored column of selected cell and area records by an offset when they fall
 * in a Bounds2 block. The new values are written back into the same buffer. Plain cell and area
 * records are rewritten only when isheader is set; records with a leading 16-bit index are
 * rewritten when curord.lho().suf().lyk of that index equals curord.ljz(). The two overlap helpers
 * take a block and a rectangular range and compute the part of the range left outside the block,
 * moving the rows or columns that follow the block by offset. All three methods are static and
 * share no state.
 */
using System;

internal partial class RecordScanner
{
    /// <summary>
    /// Edits data in place from start up to end and returns nothing. Each tag decides how many
    /// bytes its record takes, so a wrong size for any tag misaligns every later read.
    /// </summary>
    internal static void ParseRecords(Bounds2 arect, int offset, SheetModel curord, bool isheader, byte[] data, int start, int end, int reserved1, int reserved2, int fc, int lc)
    {
        // A start of -1 means the whole buffer: the first 4 bytes hold a 32-bit length and the
        // records follow them. A stored length of 20 gives start 4 and end 24, so end is measured
        // from the beginning of data.
        if (start == -1)
        {
            start = 4;
            end = BitConverter.ToInt32(data, 0) + start;
        }
        // The last record can carry start past end; the loop then simply stops.
        while (start < end)
        {
            byte token = data[start];
            switch (token)
            {
                case 1:
                case 36:
                case 68:
                case 100:
                    // These 7-byte records are rewritten only with isheader set: a 32-bit row at
                    // start+1 and, at start+5, a value read by ValueCodec.anue and treated as the
                    // column.
                    if (isheader)
                    {
                        int row = BitConverter.ToInt32(data, start + 1);
                        int column = ValueCodec.anue(data, start + 5);
                        // The row must lie in adff..adfg and the column be at or beyond adfh. For
                        // example, block rows 10..20, adfh 5, offset 3, row 12 and column 7 put 10
                        // back at start+5.
                        if (row >= arect.adff && row <= arect.adfg && column >= arect.adfh)
                        {
                            column += offset;
                            // The value is written back at the same position, so the 7-byte step
                            // below still holds.
                            ValueCodec.anue(data, start + 5, column, 0, false, false);
                        }
                    }
                    start += 7;
                    break;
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
                    // These tags have the same 7-byte size as the cell records above but are never
                    // rewritten.
                    start += 7;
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
                    // Tags 3 to 22 are a lone byte with no payload.
                    start++;
                    break;
                case 23:
                {
                    // The 16-bit count after the tag gives the payload in two-byte units, so the
                    // record spans 3 + 2 * count bytes; a count of 5 advances 13 bytes.
                    int length = BitConverter.ToUInt16(data, start + 1);
                    start += length * 2 + 3;
                    break;
                }
                case 25:
                {
                    byte attrType = data[start + 1];
                    // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                    // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                    if (attrType == 4)
                    {
                        ushort sprmval = BitConverter.ToUInt16(data, start + 2);
                        // With a count of 3 the step is 12 bytes.
                        start += sprmval * 2 + 6;
                    }
                    else
                    {
                        start += 4;
                    }
                    break;
                }
                // From here, tag groups with fixed sizes of 2, 3, 9, 15, 4, 5 and 13 bytes are
                // stepped over unread, except the area and indexed cases that rewrite columns.
                case 28:
                case 29:
                    start += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    start += 3;
                    break;
                case 31:
                case 60:
                case 92:
                case 124:
                    start += 9;
                    break;
                case 32:
                case 61:
                case 64:
                case 93:
                case 96:
                case 125:
                    start += 15;
                    break;
                case 34:
                case 66:
                case 98:
                    start += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    start += 5;
                    break;
                case 37:
                case 69:
                case 101:
                    // These 13-byte area records hold two 32-bit rows at start+1 and start+5 and
                    // two columns at start+9 and start+11.
                    if (isheader)
                    {
                        int row = BitConverter.ToInt32(data, start + 1);
                        int lastRow = BitConverter.ToInt32(data, start + 5);
                        // Both rows must lie inside the block, as in the other-sheet area case.
                        if (row >= arect.adff && lastRow <= arect.adfg)
                        {
                            int column = ValueCodec.anue(data, start + 9);
                            // Each column is tested on its own, so an area that starts before adfh
                            // keeps its first column and only its end moves. Columns 3 and 8 with
                            // adfh 5 and offset 2 become 3 and 10.
                            if (column >= arect.adfh)
                            {
                                column += offset;
                                // Shifted columns are capped at 16383: with offset 3, a column of
                                // 16382 becomes 16383 rather than 16385.
                                if (column > 16383)
                                {
                                    column = 16383;
                                }
                                ValueCodec.anue(data, start + 9, column, 0, false, false);
                            }
                            column = ValueCodec.anue(data, start + 11);
                            if (column >= arect.adfh)
                            {
                                column += offset;
                                if (column > 16383)
                                {
                                    column = 16383;
                                }
                                ValueCodec.anue(data, start + 11, column, 0, false, false);
                            }
                        }
                    }
                    start += 13;
                    break;
                case 43:
                case 45:
                case 75:
                case 77:
                case 107:
                case 109:
                    // These tags have the same size as the area records but are never rewritten.
                    start += 13;
                    break;
                case 58:
                case 90:
                case 122:
                {
                    // These 9-byte records start with a 16-bit index at start+1. The cell is
                    // shifted only when that index resolves to the same value as curord.ljz(), and
                    // this does not depend on isheader.
                    int sheetIndex = BitConverter.ToUInt16(data, start + 1);
                    if (curord.lho().suf().lyk(sheetIndex) == curord.ljz())
                    {
                        // The row at start+3 and the column at start+7 take the same test and
                        // shift as the 7-byte cell records, two bytes further on.
                        int row = BitConverter.ToInt32(data, start + 3);
                        int column = ValueCodec.anue(data, start + 7);
                        if (row >= arect.adff && row <= arect.adfg && column >= arect.adfh)
                        {
                            column += offset;
                            ValueCodec.anue(data, start + 7, column, 0, false, false);
                        }
                    }
                    start += 9;
                    break;
                }
                case 59:
                case 91:
                case 123:
                {
                    // These are 15-byte area records with a leading 16-bit index. The index test,
                    // the per-column shift and the cap mirror the cases above, with every field
                    // two bytes later.
                    int sheetIndex = BitConverter.ToUInt16(data, start + 1);
                    if (curord.lho().suf().lyk(sheetIndex) == curord.ljz())
                    {
                        int firstRow = BitConverter.ToInt32(data, start + 3);
                        int lastRow = BitConverter.ToInt32(data, start + 7);
                        if (firstRow >= arect.adff && lastRow <= arect.adfg)
                        {
                            int column = ValueCodec.anue(data, start + 11);
                            if (column >= arect.adfh)
                            {
                                column += offset;
                                if (column > 16383)
                                {
                                    column = 16383;
                                }
                                ValueCodec.anue(data, start + 11, column, 0, false, false);
                            }
                            column = ValueCodec.anue(data, start + 13);
                            if (column >= arect.adfh)
                            {
                                column += offset;
                                if (column > 16383)
                                {
                                    column = 16383;
                                }
                                ValueCodec.anue(data, start + 13, column, 0, false, false);
                            }
                        }
                    }
                    start += 15;
                    break;
                }
                default:
                    // An unknown tag ends the scan without error, and the rest of the buffer is
                    // left as it is.
                    return;
            }
        }
    }

    /// <summary>
    /// The block spans rows adff..adfg and columns adfh..adfi. found is set when result holds the
    /// part of the range outside the block. A column cut keeps the rows as they are; once the block
    /// spans all of the range's columns, rows after the block move up by offset.
    /// </summary>
    internal static Bounds2 ComputeLeftOverlap(Bounds2 arect, int offset, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool found, out bool noNeedLoop)
    {
        Bounds2 result = default(Bounds2);
        found = false;
        noNeedLoop = false;
        // If the block starts after the range's last column there is no overlap, so found stays
        // false and result is default.
        if (arect.adfh > lastColumn)
        {
            return result;
        }
        if (arect.adfh > firstColumn)
        {
            // A partial column overlap can only be trimmed when the removed block covers every row
            // of the range and reaches its last column; otherwise the range is left alone.
            if (arect.adfi < lastColumn || arect.adff > firstRow || arect.adfg < lastRow)
            {
                return result;
            }
            // Keeps the columns left of the block: range columns 2..8 with block columns 5..10
            // give 2..4.
            found = true;
            result.adff = firstRow;
            result.adfg = lastRow;
            result.adfh = firstColumn;
            result.adfi = arect.adfh - 1;
            return result;
        }
        // From here the block starts at or before firstColumn; if it also ends before firstColumn,
        // there is no overlap.
        if (arect.adfi < firstColumn)
        {
            return result;
        }
        if (arect.adfi < lastColumn)
        {
            // The block covers the left part of the columns. If it covers every row, the columns
            // after adfi remain: block columns 1..4 on range 2..8 leave 5..8.
            if (arect.adff > firstRow || arect.adfg < lastRow)
            {
                return result;
            }
            found = true;
            result.adff = firstRow;
            result.adfg = lastRow;
            result.adfh = arect.adfi + 1;
            result.adfi = lastColumn;
            return result;
        }
        // Past this point the block spans every column, so the cut is by rows. A block wholly
        // above the range moves it up by offset: rows 30..40 with offset 5 become 25..35.
        if (arect.adfg < firstRow)
        {
            found = true;
            result.adff = firstRow - offset;
            result.adfg = lastRow - offset;
            result.adfh = firstColumn;
            result.adfi = lastColumn;
            return result;
        }
        if (arect.adfg < lastRow)
        {
            found = true;
            // The block ends inside the range. If it also starts inside, the first row stays and
            // the end drops by offset: block 12..15 on 10..20 with offset 4 gives 10..16.
            // Otherwise the rows after the block move up: block 5..12 with offset 8 gives 5..12.
            if (arect.adff > firstRow)
            {
                result.adff = firstRow;
            }
            else
            {
                result.adff = arect.adfg + 1 - offset;
            }
            result.adfg = lastRow - offset;
            result.adfh = firstColumn;
            result.adfi = lastColumn;
            return result;
        }
        // The block reaches lastRow; if it also starts at or before firstRow, it covers the whole
        // range, which is signalled by noNeedLoop while found stays false.
        if (arect.adff <= firstRow)
        {
            noNeedLoop = true;
            return result;
        }
        if (arect.adff > lastRow)
        {
            return result;
        }
        // The block starts inside the range and runs past its end, so only the rows above it
        // remain, unshifted.
        found = true;
        result.adff = firstRow;
        result.adfg = arect.adff - 1;
        result.adfh = firstColumn;
        result.adfi = lastColumn;
        return result;
    }

    /// <summary>
    /// Makes the same cut with rows and columns swapped. A row overlap trims rows without shifting
    /// them. Once the block spans every row, the columns after it move left by offset; found and
    /// noNeedLoop follow the same rules.
    /// </summary>
    internal static Bounds2 ComputeRightOverlap(Bounds2 arect, int offset, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool found, out bool noNeedLoop)
    {
        Bounds2 result = default(Bounds2);
        found = false;
        noNeedLoop = false;
        if (arect.adff > lastRow)
        {
            return result;
        }
        // For a block starting below firstRow, rows firstRow..adff-1 remain only when the block
        // runs to lastRow and spans every column.
        if (arect.adff > firstRow)
        {
            if (arect.adfg < lastRow || arect.adfh > firstColumn || arect.adfi < lastColumn)
            {
                return result;
            }
            found = true;
            result.adff = firstRow;
            result.adfg = arect.adff - 1;
            result.adfh = firstColumn;
            result.adfi = lastColumn;
            return result;
        }
        if (arect.adfg < firstRow)
        {
            return result;
        }
        // The block covers the top rows. If it spans every column, rows adfg+1..lastRow remain:
        // block rows 1..4 on range 2..8 leave 5..8.
        if (arect.adfg < lastRow)
        {
            if (arect.adfh > firstColumn || arect.adfi < lastColumn)
            {
                return result;
            }
            found = true;
            result.adff = arect.adfg + 1;
            result.adfg = lastRow;
            result.adfh = firstColumn;
            result.adfi = lastColumn;
            return result;
        }
        // From here the block spans every row. If it lies wholly left of the range, both columns
        // move by offset: 30..40 with offset 5 become 25..35.
        if (arect.adfi < firstColumn)
        {
            found = true;
            result.adff = firstRow;
            result.adfg = lastRow;
            result.adfh = firstColumn - offset;
            result.adfi = lastColumn - offset;
            return result;
        }
        if (arect.adfi < lastColumn)
        {
            found = true;
            result.adff = firstRow;
            result.adfg = lastRow;
            // The block ends inside the columns. If it also starts inside, firstColumn stays and
            // lastColumn drops by offset; otherwise the columns after the block move left, so
            // block 5..12 on 10..20 with offset 8 gives 5..12.
            if (arect.adfh > firstColumn)
            {
                result.adfh = firstColumn;
            }
            else
            {
                result.adfh = arect.adfi + 1 - offset;
            }
            result.adfi = lastColumn - offset;
            return result;
        }
        // A block that covers every row and column sets noNeedLoop, and found stays false.
        if (arect.adfh <= firstColumn)
        {
            noNeedLoop = true;
            return result;
        }
        if (arect.adfh > lastColumn)
        {
            return result;
        }
        // The block starts inside the columns and runs past lastColumn, so columns
        // firstColumn..adfh-1 remain, unshifted.
        found = true;
        result.adff = firstRow;
        result.adfg = lastRow;
        result.adfh = firstColumn;
        result.adfi = arect.adfh - 1;
        return result;
    }
}
