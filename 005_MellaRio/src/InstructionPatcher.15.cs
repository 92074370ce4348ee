/*
 * DecodeRecord walks a length-prefixed token stream in place. Each token byte decides how many
 * bytes to skip, and for a set of reference tokens it adds offset to column bytes that fall inside
 * bounds, capped at 255. ClipHorizontal and ClipVertical are one decision tree with the axes
 * swapped. Given a rectangle left/top/right/bottom and a range bounds, they return the rectangle
 * shifted by offset or with the overlap cut off and set changed, or they set covered when bounds
 * contains it. The methods share no state: DecodeRecord rewrites data, and the clip methods only
 * return values.
 */
using System;

internal partial class InstructionPatcher
{
    /// <summary>
    /// Scans data from position up to end, one token at a time, and rewrites column bytes in place.
    /// patchLocalReferences gates only the tokens without a sheet index; sheet-indexed tokens are
    /// patched whenever their sheet test passes. Fields are read at fixed offsets past each token,
    /// so the buffer must hold every token that starts before end.
    /// </summary>
    internal static void DecodeRecord(CellBounds bounds, int offset, Worksheet2 worksheet, bool patchLocalReferences, byte[] data, int position, int end, int reserved1, int reserved2, int reserved3, int reserved4)
    {
        int firstRow;
        int lastRow;
        int column;
        int sheetIndex;
        int length;
        byte attribute;

        // A position of -1 means the stream starts with its own 16-bit length: a length of 10 puts
        // the tokens at bytes 2 through 11 and makes end 12.
        if (position == -1)
        {
            position = 2;
            end = BitConverter.ToUInt16(data, 0) + position;
        }

        // Each case advances position by the full width of its token, so the next pass lands on
        // the next token byte; a width that overshoots end just ends the loop.
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                // Single reference, 5 bytes long: a 16-bit value at +1 goes into firstRow and a
                // column byte sits at +3. The column is shifted only when firstRow lies within
                // bounds.Left..bounds.Right and the column is at or past bounds.Top.
                case 1:
                case 36:
                case 68:
                case 100:
                    if (patchLocalReferences)
                    {
                        firstRow = BitConverter.ToUInt16(data, position + 1);
                        column = data[position + 3];
                        if (firstRow >= bounds.Left && firstRow <= bounds.Right && column >= bounds.Top)
                        {
                            // Like the area cases, this single reference is capped at 255 before
                            // the byte cast: column 250 with offset 10 is stored as 255.
                            column += offset;
                            if (column > 255)
                            {
                                column = 255;
                            }
                            data[position + 3] = (byte)column;
                        }
                    }
                    position += 5;
                    break;

                // Each of these tokens is a single byte with no payload.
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

                // Variable width: byte +1 is a count and byte +2 a flag, and a nonzero flag makes
                // each counted unit two bytes. A count of 4 skips 11 bytes with flag 1 and 7 bytes
                // with flag 0.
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

                // When byte +1 is 4, a 16-bit count at +2 is followed by that many 2-byte entries,
                // so a count of 3 skips 12 bytes; any other value is a fixed 4-byte token.
                case 25:
                    attribute = data[position + 1];
                    if (attribute == 4)
                    {
                        position += BitConverter.ToUInt16(data, position + 2) * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;

                // From here to the area cases, the tokens hold nothing to patch and differ only in
                // the number of bytes skipped.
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

                // Area reference: 16-bit values at +1 and +3, and column bytes at +5 and +7. The
                // whole firstRow..lastRow span must sit inside bounds.Left..bounds.Right. Then
                // each column byte is shifted on its own if it is at or past bounds.Top, so with
                // Top 5 and offset 2, columns 3 and 8 become 3 and 10.
                case 37:
                case 43:
                case 69:
                case 75:
                case 101:
                case 107:
                    if (patchLocalReferences)
                    {
                        firstRow = BitConverter.ToUInt16(data, position + 1);
                        lastRow = BitConverter.ToUInt16(data, position + 3);
                        if (bounds.Left <= firstRow && bounds.Right >= lastRow)
                        {
                            column = data[position + 5];
                            if (column >= bounds.Top)
                            {
                                column += offset;
                                if (column > 255)
                                {
                                    column = 255;
                                }
                                data[position + 5] = (byte)column;
                            }
                            column = data[position + 7];
                            if (column >= bounds.Top)
                            {
                                column += offset;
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

                // A 16-bit index at +1 comes before the single-reference layout, so every field
                // sits two bytes later. The reference is patched regardless of
                // patchLocalReferences, but only when worksheet.loe().tds().mfc gives a value for
                // the index equal to worksheet.lqs().
                case 58:
                case 90:
                case 122:
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (worksheet.loe().tds().mfc(sheetIndex) == worksheet.lqs())
                    {
                        firstRow = BitConverter.ToUInt16(data, position + 3);
                        column = data[position + 5];
                        // Same single-reference rule as the local case, including the cap before
                        // the byte cast.
                        if (firstRow >= bounds.Left && firstRow <= bounds.Right && column >= bounds.Top)
                        {
                            column += offset;
                            if (column > 255)
                            {
                                column = 255;
                            }
                            data[position + 5] = (byte)column;
                        }
                    }
                    position += 7;
                    break;

                // The same sheet test, then the area rule applied to the values at +3 and +5 and
                // the column bytes at +7 and +9.
                case 59:
                case 91:
                case 123:
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (worksheet.loe().tds().mfc(sheetIndex) == worksheet.lqs())
                    {
                        firstRow = BitConverter.ToUInt16(data, position + 3);
                        lastRow = BitConverter.ToUInt16(data, position + 5);
                        if (bounds.Left <= firstRow && bounds.Right >= lastRow)
                        {
                            column = data[position + 7];
                            if (column >= bounds.Top)
                            {
                                column += offset;
                                if (column > 255)
                                {
                                    column = 255;
                                }
                                data[position + 7] = (byte)column;
                            }
                            column = data[position + 9];
                            if (column >= bounds.Top)
                            {
                                column += offset;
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

                // An unlisted token ends the scan at once and leaves the rest of the buffer
                // untouched.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// When bounds spans all of the rectangle's rows, the column positions decide whether it is
    /// moved by offset, stretched, trimmed or covered. When bounds spans all its columns and
    /// reaches one edge of its rows, the rows under bounds are cut off. Every other case returns
    /// default with both flags false, so result means something only when changed is true.
    /// </summary>
    internal static CellBounds ClipHorizontal(CellBounds bounds, int offset, int left, int top, int right, int bottom, out bool changed, out bool covered)
    {
        CellBounds result = default(CellBounds);
        changed = false;
        covered = false;

        // bounds starts below the rectangle's last row, so nothing applies.
        if (bounds.Top > bottom)
        {
            return result;
        }

        if (bounds.Top <= top)
        {
            if (bounds.Bottom < top)
            {
                return result;
            }

            if (bounds.Bottom >= bottom)
            {
                // bounds lies wholly left of the rectangle, so both column edges move by offset:
                // left 10, right 20 and offset 3 give 7..17.
                if (bounds.Right < left)
                {
                    changed = true;
                    result.Left = left - offset;
                    result.Right = right - offset;
                    result.Top = top;
                    result.Bottom = bottom;
                    return result;
                }

                // bounds ends inside the rectangle, so Left becomes the smaller of bounds.Left and
                // left and only Right moves: bounds 5..15 on 10..20 with offset 3 gives 5..17.
                if (bounds.Right < right)
                {
                    changed = true;
                    result.Left = ((bounds.Left > left) ? left : bounds.Left);
                    result.Right = right - offset;
                    result.Top = top;
                    result.Bottom = bottom;
                    return result;
                }

                // bounds reaches past right and starts at or before left, so the rectangle lies
                // inside it; covered is set and changed stays false.
                if (bounds.Left <= left)
                {
                    covered = true;
                    return result;
                }

                if (bounds.Left > right)
                {
                    return result;
                }

                // bounds starts inside the rectangle and runs past its right edge, so only the
                // columns before it are kept: 10..20 with bounds.Left 15 becomes 10..14.
                changed = true;
                result.Left = left;
                result.Right = bounds.Left - 1;
                result.Top = top;
                result.Bottom = bottom;
                return result;
            }

            // bounds covers the top rows only part of the way down, and the cut needs bounds to
            // span every column.
            if (bounds.Left > left)
            {
                return result;
            }

            if (bounds.Right < right)
            {
                return result;
            }

            // Rows through bounds.Bottom are dropped: top 10 and bottom 20 with bounds.Bottom 12
            // give 13..20.
            changed = true;
            result.Left = left;
            result.Right = right;
            result.Top = bounds.Bottom + 1;
            result.Bottom = bottom;
            return result;
        }

        // bounds starts below top here, so it can only trim the bottom rows, and only if it
        // reaches bottom and spans all columns.
        if (bounds.Bottom < bottom)
        {
            return result;
        }

        if (bounds.Left > left)
        {
            return result;
        }

        if (bounds.Right < right)
        {
            return result;
        }

        // Rows from bounds.Top down are dropped: 10..20 with bounds.Top 16 gives 10..15.
        changed = true;
        result.Left = left;
        result.Right = right;
        result.Top = top;
        result.Bottom = bounds.Top - 1;
        return result;
    }

    /// <summary>
    /// Mirrors ClipHorizontal with rows and columns swapped: bounds must span all the rectangle's
    /// columns for a row shift or trim, and Top and Bottom are the edges moved by offset. Unhandled
    /// overlaps return default with both flags false.
    /// </summary>
    internal static CellBounds ClipVertical(CellBounds bounds, int offset, int left, int top, int right, int bottom, out bool changed, out bool covered)
    {
        CellBounds result = default(CellBounds);
        changed = false;
        covered = false;

        if (bounds.Left > right)
        {
            return result;
        }

        if (bounds.Left <= left)
        {
            if (bounds.Right < left)
            {
                return result;
            }

            if (bounds.Right >= right)
            {
                if (bounds.Bottom < top)
                {
                    // bounds lies wholly above the rectangle, so both row edges move by offset.
                    changed = true;
                    result.Left = left;
                    result.Right = right;
                    result.Top = top - offset;
                    result.Bottom = bottom - offset;
                    return result;
                }

                // bounds ends inside the rectangle's rows, so Top becomes the smaller of
                // bounds.Top and top while only Bottom moves by offset.
                if (bounds.Bottom < bottom)
                {
                    changed = true;
                    result.Left = left;
                    result.Right = right;
                    result.Top = ((bounds.Top > top) ? top : bounds.Top);
                    result.Bottom = bottom - offset;
                    return result;
                }

                // The rectangle lies inside bounds, so only covered is set.
                if (bounds.Top <= top)
                {
                    covered = true;
                    return result;
                }

                if (bounds.Top > bottom)
                {
                    return result;
                }

                // Only the rows above bounds.Top are kept.
                changed = true;
                result.Left = left;
                result.Right = right;
                result.Top = top;
                result.Bottom = bounds.Top - 1;
                return result;
            }

            // bounds covers the left columns only part of the way across, and the cut needs bounds
            // to span every row.
            if (bounds.Top > top)
            {
                return result;
            }

            if (bounds.Bottom < bottom)
            {
                return result;
            }

            // Columns through bounds.Right are dropped: left 4 and right 9 with bounds.Right 6
            // give 7..9.
            changed = true;
            result.Left = bounds.Right + 1;
            result.Right = right;
            result.Top = top;
            result.Bottom = bottom;
            return result;
        }

        // bounds starts right of left here, so only the right-hand columns can be cut, and only
        // when bounds reaches right and spans all rows.
        if (bounds.Right < right)
        {
            return result;
        }

        if (bounds.Top > top)
        {
            return result;
        }

        if (bounds.Bottom < bottom)
        {
            return result;
        }

        // Columns from bounds.Left on are dropped, leaving left..bounds.Left-1.
        changed = true;
        result.Left = left;
        result.Right = bounds.Left - 1;
        result.Top = top;
        result.Bottom = bottom;
        return result;
    }
}
