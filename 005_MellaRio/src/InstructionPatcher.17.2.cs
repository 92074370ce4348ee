/*
 * Rewrites column bytes inside a packed stream of one-byte tokens, and computes how a rectangular
 * region is trimmed, shifted or dropped when a range overlaps it. PatchBytes walks the stream
 * token by token, using each token code to know how many bytes to skip. For tokens that carry a
 * cell or area reference, it adds columnShift to the stored column when the reference falls inside
 * the given range, and it changes the caller's array in place. ClipRegion and ExpandRegion are
 * mirror images: ClipRegion decides on columns first and moves rows, while ExpandRegion decides on
 * rows first and moves columns. The three methods share no state.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Windows.Forms;

internal partial class InstructionPatcher
{
    /// <summary>
    /// Edits data in place from position up to end. Passing position -1 means the stream starts
    /// with a 16-bit byte count, which is read from offset 0. Only the column byte of a reference
    /// is changed; row values are read but never written.
    /// </summary>
    internal static void PatchBytes(CellRange4 range, int columnShift, Worksheet2 sheet, bool adjustLocal, byte[] data, int position, int end, int reserved1, int reserved2, int reserved3, int reserved4)
    {
        int row;
        int lastRow;
        int column;
        int sheetIndex;
        byte length;
        byte token;
        byte attribute;
        ushort size;

        // Example: a count of 40 at offset 0 gives position 2 and end 42, so the count's own two
        // bytes are not part of the walk.
        if (position == -1)
        {
            position = 2;
            end = BitConverter.ToUInt16(data, 0) + position;
        }

        // Each case must add exactly its token's size to position; a wrong size would put the walk
        // out of step and make it read operand bytes as token codes.
        while (position < end)
        {
            token = data[position];
            switch (token)
            {
                case 1:
                case 36:
                case 68:
                case 100:
                    // Single-cell references are only adjusted when adjustLocal is set. The row is
                    // two bytes at +1 and the column is one byte at +3, which makes the token 5
                    // bytes long.
                    if (adjustLocal)
                    {
                        row = BitConverter.ToUInt16(data, position + 1);
                        column = data[position + 3];
                        if (row >= range.FirstRow && row <= range.LastRow && column >= range.FirstColumn)
                        {
                            // Like the area cases, this shift is capped at 255 before the byte
                            // cast; column 250 shifted by 10 is written as 255.
                            column += columnShift;
                            if (column > 255)
                            {
                                column = 255;
                            }
                            data[position + 3] = (byte)column;
                        }
                    }
                    position += 5;
                    break;

                case 37:
                case 43:
                case 69:
                case 75:
                case 101:
                case 107:
                    if (adjustLocal)
                    {
                        row = BitConverter.ToUInt16(data, position + 1);
                        lastRow = BitConverter.ToUInt16(data, position + 3);
                        // An area is shifted only when its whole row span lies inside the range.
                        // Example: range rows 5–10 with an area of rows 6–12 leaves the area
                        // unchanged, because 12 exceeds 10.
                        if (range.FirstRow <= row && range.LastRow >= lastRow)
                        {
                            // Each of the area's two columns is tested against range.FirstColumn
                            // on its own, so only the right edge can move. Example: columns 2 and
                            // 8 with FirstColumn 5 and shift 3 become 2 and 11.
                            column = data[position + 5];
                            if (column >= range.FirstColumn)
                            {
                                column += columnShift;
                                if (column > 255)
                                {
                                    column = 255;
                                }
                                data[position + 5] = (byte)column;
                            }
                            column = data[position + 7];
                            if (column >= range.FirstColumn)
                            {
                                column += columnShift;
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

                case 58:
                case 90:
                case 122:
                    // These tokens carry a 16-bit sheet index before the reference. They are
                    // patched whatever adjustLocal is, but only when the index resolves through
                    // the extern-sheet table to the value sheet.GetItemCountValue() returns.
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (sheet.GetRows().GetExternSheets().GetSheetIndex(sheetIndex) == sheet.GetItemCountValue())
                    {
                        // The offsets sit two bytes further on than in the single-cell case
                        // because of the sheet index, which makes the token 7 bytes long.
                        row = BitConverter.ToUInt16(data, position + 3);
                        column = data[position + 5];
                        if (row >= range.FirstRow && row <= range.LastRow && column >= range.FirstColumn)
                        {
                            column += columnShift;
                            if (column > 255)
                            {
                                column = 255;
                            }
                            data[position + 5] = (byte)column;
                        }
                    }
                    position += 7;
                    break;

                case 59:
                case 91:
                case 123:
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (sheet.GetRows().GetExternSheets().GetSheetIndex(sheetIndex) == sheet.GetItemCountValue())
                    {
                        // The area form with a sheet index uses the same whole-row-span test as
                        // above; the rows are at +3 and +5 and the columns at +7 and +9, for 11
                        // bytes in all.
                        row = BitConverter.ToUInt16(data, position + 3);
                        lastRow = BitConverter.ToUInt16(data, position + 5);
                        if (range.FirstRow <= row && range.LastRow >= lastRow)
                        {
                            column = data[position + 7];
                            if (column >= range.FirstColumn)
                            {
                                column += columnShift;
                                if (column > 255)
                                {
                                    column = 255;
                                }
                                data[position + 7] = (byte)column;
                            }
                            column = data[position + 9];
                            if (column >= range.FirstColumn)
                            {
                                column += columnShift;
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

                // These token codes are one byte with no operand.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;

                // A length byte at +1 is followed by a flag byte at +2. A nonzero flag means two
                // bytes per character. Example: length 5 with the flag set skips 5*2+3 = 13 bytes,
                // and with the flag clear it skips 8.
                case 23:
                    length = data[position + 1];
                    if (data[position + 2] != 0)
                    {
                        position += length * 2 + 3;
                    }
                    else
                    {
                        position += length + 3;
                    }
                    break;

                case 25:
                    attribute = data[position + 1];
                    // Attribute 4 carries a 16-bit count read from the two bytes after it, and
                    // count + 1 two-byte offsets follow, 2 * count + 6 bytes in all; every other
                    // attribute is a fixed 4 bytes.
                    if (attribute == 4)
                    {
                        size = BitConverter.ToUInt16(data, position + 2);
                        position += size * 2 + 6;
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

                // The remaining cases have no reference to patch and only skip their fixed sizes,
                // grouped by token length.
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
                case 42:
                case 44:
                case 67:
                case 74:
                case 76:
                case 99:
                case 106:
                case 108:
                    position += 5;
                    break;

                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 57:
                case 60:
                case 72:
                case 89:
                case 92:
                case 104:
                case 121:
                case 124:
                    position += 7;
                    break;

                case 32:
                case 64:
                case 96:
                    position += 8;
                    break;

                case 31:
                case 45:
                case 77:
                case 109:
                    position += 9;
                    break;

                case 61:
                case 93:
                case 125:
                    position += 11;
                    break;

                // An unlisted token code ends the walk at once, so the bytes after it are left
                // unedited.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Returns the region (firstRow..lastRow, firstColumn..lastColumn) as changed by the
    /// overlapping range. When both changed and removed are false, the result is the all-zero
    /// default, so callers must check the flags before using it.
    /// </summary>
    internal static CellRange4 ClipRegion(CellRange4 range, int shift, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool changed, out bool removed)
    {
        CellRange4 result = default(CellRange4);
        changed = false;
        removed = false;

        // The range starts right of the region's last column, so there is no overlap.
        if (range.FirstColumn > lastColumn)
        {
            return result;
        }

        // From here on, the range starts at or left of the region's first column.
        if (range.FirstColumn <= firstColumn)
        {
            if (range.LastColumn < firstColumn)
            {
                return result;
            }

            // The range spans every column of the region, so the outcome depends only on rows.
            if (range.LastColumn >= lastColumn)
            {
                // The range lies wholly above the region, so the region moves up by shift.
                // Example: rows 10–20 with shift 3 become 7–17.
                if (range.LastRow < firstRow)
                {
                    changed = true;
                    result.FirstRow = firstRow - shift;
                    result.LastRow = lastRow - shift;
                    result.FirstColumn = firstColumn;
                    result.LastColumn = lastColumn;
                    return result;
                }

                // The range covers the top of the region. The new first row is the smaller of
                // range.FirstRow and firstRow, and the last row moves up by shift. Example: range
                // rows 5–12, region 10–20, shift 8 gives rows 5–12.
                if (range.LastRow < lastRow)
                {
                    changed = true;
                    if (range.FirstRow > firstRow)
                    {
                        result.FirstRow = firstRow;
                    }
                    else
                    {
                        result.FirstRow = range.FirstRow;
                    }
                    result.LastRow = lastRow - shift;
                    result.FirstColumn = firstColumn;
                    result.LastColumn = lastColumn;
                    return result;
                }

                // The range covers every row and column of the region, so the region is reported
                // as removed rather than resized.
                if (range.FirstRow <= firstRow)
                {
                    removed = true;
                    return result;
                }

                // The range lies wholly below the region, so there is no change.
                if (range.FirstRow > lastRow)
                {
                    return result;
                }

                // The range covers the bottom of the region, so the region is cut to end just
                // above range.FirstRow. Example: region rows 10–20 with the range starting at 15
                // gives 10–14.
                changed = true;
                result.FirstRow = firstRow;
                result.LastRow = range.FirstRow - 1;
                result.FirstColumn = firstColumn;
                result.LastColumn = lastColumn;
                return result;
            }

            // The range covers only the left columns, so it must span all of the region's rows to
            // have an effect.
            if (range.FirstRow > firstRow || range.LastRow < lastRow)
            {
                return result;
            }

            changed = true;
            result.FirstRow = firstRow;
            result.LastRow = lastRow;
            // The left part is cut off with no shift. Example: region columns 3–9 with
            // range.LastColumn 5 gives 6–9.
            result.FirstColumn = range.LastColumn + 1;
            result.LastColumn = lastColumn;
            return result;
        }

        // The range starts inside the region's columns; it changes the region only if it reaches
        // the last column and covers all the rows, in which case the right part is cut off.
        if (range.LastColumn < lastColumn || range.FirstRow > firstRow || range.LastRow < lastRow)
        {
            return result;
        }

        changed = true;
        result.FirstRow = firstRow;
        result.LastRow = lastRow;
        result.FirstColumn = firstColumn;
        result.LastColumn = range.FirstColumn - 1;
        return result;
    }

    /// <summary>
    /// Mirrors ClipRegion with rows and columns swapped: the row overlap is tested first, and shift
    /// moves columns left. As there, an all-zero result with both flags false means no change.
    /// </summary>
    internal static CellRange4 ExpandRegion(CellRange4 range, int shift, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool changed, out bool removed)
    {
        CellRange4 result = default(CellRange4);
        changed = false;
        removed = false;

        // The range starts below the region's last row, so there is no overlap.
        if (range.FirstRow > lastRow)
        {
            return result;
        }

        if (range.FirstRow <= firstRow)
        {
            if (range.LastRow < firstRow)
            {
                return result;
            }

            // The range spans every row of the region, so the outcome depends only on columns.
            if (range.LastRow >= lastRow)
            {
                // The range lies wholly left of the region, so both column bounds move left by
                // shift. Example: columns 10–20 with shift 4 become 6–16.
                if (range.LastColumn < firstColumn)
                {
                    changed = true;
                    result.FirstRow = firstRow;
                    result.LastRow = lastRow;
                    result.FirstColumn = firstColumn - shift;
                    result.LastColumn = lastColumn - shift;
                    return result;
                }

                // The range covers the left columns. The first column becomes the smaller of the
                // two starts, and the last column moves left by shift.
                if (range.LastColumn < lastColumn)
                {
                    changed = true;
                    result.FirstRow = firstRow;
                    result.LastRow = lastRow;
                    if (range.FirstColumn > firstColumn)
                    {
                        result.FirstColumn = firstColumn;
                    }
                    else
                    {
                        result.FirstColumn = range.FirstColumn;
                    }
                    result.LastColumn = lastColumn - shift;
                    return result;
                }

                // Full coverage in both directions reports the region as removed.
                if (range.FirstColumn <= firstColumn)
                {
                    removed = true;
                    return result;
                }

                if (range.FirstColumn > lastColumn)
                {
                    return result;
                }

                // The range covers the right columns, so the region ends at the column just before
                // range.FirstColumn.
                changed = true;
                result.FirstRow = firstRow;
                result.LastRow = lastRow;
                result.FirstColumn = firstColumn;
                result.LastColumn = range.FirstColumn - 1;
                return result;
            }

            // The range covers only the top rows and must span all of the region's columns; the
            // top part is then cut off with no shift.
            if (range.FirstColumn > firstColumn || range.LastColumn < lastColumn)
            {
                return result;
            }

            changed = true;
            result.FirstRow = range.LastRow + 1;
            result.LastRow = lastRow;
            result.FirstColumn = firstColumn;
            result.LastColumn = lastColumn;
            return result;
        }

        // The range starts inside the region's rows and must reach the last row and cover all the
        // columns; the region then keeps only the rows above range.FirstRow.
        if (range.LastRow < lastRow || range.FirstColumn > firstColumn || range.LastColumn < lastColumn)
        {
            return result;
        }

        changed = true;
        result.FirstRow = firstRow;
        result.LastRow = range.FirstRow - 1;
        result.FirstColumn = firstColumn;
        result.LastColumn = lastColumn;
        return result;
    }
}
