/*
 * Rewrites column references inside an encoded token buffer, and works out how a rectangle changes
 * when a block of cells is deleted. ParseBlock walks the buffer one token at a time, using fixed
 * or length-prefixed widths to step over each token. It hands reference tokens to ShiftReference
 * or ShiftClampedColumn, which edit the column bytes in place through ValueCodec2.anrw. ClipRange
 * and ClipRangeTail do not touch the buffer: each compares a deleted range with a target rectangle
 * and reports through two flags whether the target is left alone, reshaped or removed. ClipRange
 * moves rows by count; ClipRangeTail moves columns by count.
 */
using System;

partial class BinaryDecoder
{
    /// <summary>
    /// ShiftClampedColumn caps shifted columns at this value; ShiftReference applies no such cap.
    /// </summary>
    private const int MaxColumnIndex = 16383;

    /// <summary>
    /// Edits data in place. A position of -1 means the buffer starts with its own length prefix;
    /// otherwise the caller supplies the start and end of the token run.
    /// </summary>
    internal static void ParseBlock(CellRange4 range, int offset, Worksheet2 sheet, bool shiftRelative, byte[] data, int position, int end, int reserved1, int reserved2, int reserved3, int reserved4)
    {
        if (position == -1)
        {
            // The first four bytes hold the byte length of the tokens after them, so a prefix of
            // 20 gives an end of 24.
            position = 4;
            end = BitConverter.ToInt32(data, 0) + position;
        }

        while (position < end)
        {
            // Each pass reads one token byte and advances by that token's full width, header byte
            // included; a wrong width here would make every later token be misread.
            byte token = data[position];
            switch (token)
            {
                case 1:
                case 36:
                case 68:
                case 100:
                    // Single-cell reference with a four-byte row at +1 and the column at +5, seven
                    // bytes in all; it is moved only when shiftRelative is set.
                    if (shiftRelative)
                    {
                        ShiftReference(range, offset, data, position + 1, position + 5);
                    }
                    position += 7;
                    break;

                case 37:
                case 69:
                case 101:
                    if (shiftRelative)
                    {
                        int areaFirstRow = BitConverter.ToInt32(data, position + 1);
                        int areaLastRow = BitConverter.ToInt32(data, position + 5);
                        // The area's two columns are shifted only when its whole row span lies
                        // inside range's rows; an area reaching outside those rows is left as is.
                        if (range.FirstRow <= areaFirstRow && range.LastRow >= areaLastRow)
                        {
                            ShiftClampedColumn(range, offset, data, position + 9);
                            ShiftClampedColumn(range, offset, data, position + 11);
                        }
                    }
                    position += 13;
                    break;

                case 58:
                case 90:
                case 122:
                    // This form carries a two-byte index at +1. The reference is shifted only when
                    // that index, resolved through srz().lwf, equals sheet.GetItemCountValue(),
                    // and this test runs whether or not shiftRelative is set.
                    if (sheet.GetRows().srz().lwf(BitConverter.ToUInt16(data, position + 1)) == sheet.GetItemCountValue())
                    {
                        ShiftReference(range, offset, data, position + 3, position + 7);
                    }
                    position += 9;
                    break;

                case 59:
                case 91:
                case 123:
                    // Same index test for the area form: rows at +3 and +7, columns at +11 and
                    // +13.
                    if (sheet.GetRows().srz().lwf(BitConverter.ToUInt16(data, position + 1)) == sheet.GetItemCountValue())
                    {
                        int areaFirstRow = BitConverter.ToInt32(data, position + 3);
                        int areaLastRow = BitConverter.ToInt32(data, position + 7);
                        if (range.FirstRow <= areaFirstRow && range.LastRow >= areaLastRow)
                        {
                            ShiftClampedColumn(range, offset, data, position + 11);
                            ShiftClampedColumn(range, offset, data, position + 13);
                        }
                    }
                    position += 15;
                    break;

                case 23:
                    // A two-byte count of two-byte units follows the token, so a count of 5 skips
                    // 5*2 + 3 = 13 bytes.
                    int length = BitConverter.ToUInt16(data, position + 1);
                    position += length * 2 + 3;
                    break;

                case 25:
                    // When the byte after the token is 4, a two-byte size at +2 gives a width of
                    // size*2 + 6; any other subtype is a fixed four bytes.
                    if (data[position + 1] == 4)
                    {
                        int size = BitConverter.ToUInt16(data, position + 2);
                        position += size * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;

                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    position += 1;
                    break;

                case 28:
                case 29:
                    position += 2;
                    break;

                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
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

                case 38: case 39: case 70: case 71: case 102: case 103:
                case 2: case 40: case 42: case 44: case 57: case 72: case 74: case 76: case 89:
                case 104: case 106: case 108: case 121:
                    position += 7;
                    break;

                case 31: case 60: case 92: case 124:
                    position += 9;
                    break;

                case 43: case 45: case 75: case 77: case 107: case 109:
                    position += 13;
                    break;

                case 32: case 61: case 64: case 93: case 96: case 125:
                    position += 15;
                    break;

                default:
                    // An unrecognised token ends the walk at once because its width is unknown,
                    // and any references after it stay unchanged.
                    return;
            }
        }
    }

    /// <summary>
    /// Moves one reference's column by offset when its row lies within range's rows and its column
    /// is at or right of range.FirstColumn. With range rows 5..10, FirstColumn 3 and offset 2, a
    /// reference at row 7 column 4 becomes column 6, while column 2 is left alone.
    /// </summary>
    private static void ShiftReference(CellRange4 range, int offset, byte[] data, int rowIndex, int columnIndex)
    {
        int row = BitConverter.ToInt32(data, rowIndex);
        int column = ValueCodec2.anrw(data, columnIndex);
        if (row >= range.FirstRow && row <= range.LastRow && column >= range.FirstColumn)
        {
            ValueCodec2.anrw(data, columnIndex, column + offset, 0, false, false);
        }
    }

    /// <summary>
    /// Tests only the column, since callers check the rows first. A shifted column is capped, so
    /// column 16380 with offset 10 becomes 16383.
    /// </summary>
    private static void ShiftClampedColumn(CellRange4 range, int offset, byte[] data, int columnIndex)
    {
        int column = ValueCodec2.anrw(data, columnIndex);
        if (column < range.FirstColumn)
        {
            return;
        }
        column += offset;
        if (column > MaxColumnIndex)
        {
            column = MaxColumnIndex;
        }
        ValueCodec2.anrw(data, columnIndex, column, 0, false, false);
    }

    /// <summary>
    /// Works out where the rectangle firstRow..lastRow by firstColumn..lastColumn ends up after
    /// deleted is removed and the rows below it move up by count. When changed is false the result
    /// is default(CellRange4), not the input, so callers must test changed first; removed means the
    /// deletion covers the whole rectangle.
    /// </summary>
    internal static CellRange4 ClipRange(CellRange4 deleted, int count, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool changed, out bool removed)
    {
        CellRange4 result = default(CellRange4);
        changed = false;
        removed = false;

        // The deleted block lies entirely to the right of the rectangle.
        if (deleted.FirstColumn > lastColumn)
        {
            return result;
        }

        if (deleted.FirstColumn <= firstColumn)
        {
            if (deleted.LastColumn < firstColumn)
            {
                return result;
            }

            if (deleted.LastColumn >= lastColumn)
            {
                // The deletion spans all of the rectangle's columns and lies wholly above it, so
                // the rectangle moves up by count without changing size.
                if (deleted.LastRow < firstRow)
                {
                    changed = true;
                    result.FirstRow = firstRow - count;
                    result.LastRow = lastRow - count;
                    result.FirstColumn = firstColumn;
                    result.LastColumn = lastColumn;
                    return result;
                }

                // The deletion reaches the bottom edge. If it also covers the top, the rectangle
                // is removed; otherwise the rows from deleted.FirstRow down are cut away.
                if (deleted.LastRow >= lastRow)
                {
                    if (deleted.FirstRow <= firstRow)
                    {
                        removed = true;
                        return result;
                    }
                    if (deleted.FirstRow > lastRow)
                    {
                        return result;
                    }
                    changed = true;
                    result.FirstRow = firstRow;
                    result.LastRow = deleted.FirstRow - 1;
                    result.FirstColumn = firstColumn;
                    result.LastColumn = lastColumn;
                    return result;
                }

                // The deletion ends inside the rectangle. If it starts below firstRow the top
                // stays put; otherwise the new top is the first surviving row, shifted up. Rows
                // 5..20 with deleted rows 3..8 and count 6 become 3..14.
                changed = true;
                if (deleted.FirstRow > firstRow)
                {
                    result.FirstRow = firstRow;
                }
                else
                {
                    result.FirstRow = deleted.LastRow + 1 - count;
                }
                result.LastRow = lastRow - count;
                result.FirstColumn = firstColumn;
                result.LastColumn = lastColumn;
                return result;
            }

            // The deletion covers only the left part of the columns. It trims them only when it
            // spans every row, and the new left edge is just past the deleted columns, with no
            // shift by count.
            if (deleted.FirstRow > firstRow || deleted.LastRow < lastRow)
            {
                return result;
            }
            changed = true;
            result.FirstRow = firstRow;
            result.LastRow = lastRow;
            result.FirstColumn = deleted.LastColumn + 1;
            result.LastColumn = lastColumn;
            return result;
        }

        // The deletion starts inside the columns. It trims the right side only when it reaches
        // lastColumn and spans every row.
        if (deleted.LastColumn < lastColumn || deleted.FirstRow > firstRow || deleted.LastRow < lastRow)
        {
            return result;
        }
        changed = true;
        result.FirstRow = firstRow;
        result.LastRow = lastRow;
        result.FirstColumn = firstColumn;
        result.LastColumn = deleted.FirstColumn - 1;
        return result;
    }

    /// <summary>
    /// Same as ClipRange with rows and columns swapped: a deletion spanning all of the rectangle's
    /// rows moves or trims its columns, and columns to its right shift left by count.
    /// </summary>
    internal static CellRange4 ClipRangeTail(CellRange4 deleted, int count, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool changed, out bool removed)
    {
        CellRange4 result = default(CellRange4);
        changed = false;
        removed = false;

        if (deleted.FirstRow > lastRow)
        {
            return result;
        }

        if (deleted.FirstRow <= firstRow)
        {
            if (deleted.LastRow < firstRow)
            {
                return result;
            }

            if (deleted.LastRow >= lastRow)
            {
                // The deleted block lies wholly to the left across all rows, so both column edges
                // move left by count; columns 10..15 with count 4 become 6..11.
                if (deleted.LastColumn < firstColumn)
                {
                    changed = true;
                    result.FirstRow = firstRow;
                    result.LastRow = lastRow;
                    result.FirstColumn = firstColumn - count;
                    result.LastColumn = lastColumn - count;
                    return result;
                }

                if (deleted.LastColumn >= lastColumn)
                {
                    if (deleted.FirstColumn <= firstColumn)
                    {
                        removed = true;
                        return result;
                    }
                    if (deleted.FirstColumn > lastColumn)
                    {
                        return result;
                    }
                    changed = true;
                    result.FirstRow = firstRow;
                    result.LastRow = lastRow;
                    result.FirstColumn = firstColumn;
                    result.LastColumn = deleted.FirstColumn - 1;
                    return result;
                }

                // For example, columns 5..20 with deleted columns 8..9 and count 2 keep left edge
                // 5 and get right edge 18.
                changed = true;
                result.FirstRow = firstRow;
                result.LastRow = lastRow;
                if (deleted.FirstColumn > firstColumn)
                {
                    result.FirstColumn = firstColumn;
                }
                else
                {
                    result.FirstColumn = deleted.LastColumn + 1 - count;
                }
                result.LastColumn = lastColumn - count;
                return result;
            }

            // The deletion covers only the top rows. It trims them only when it spans every
            // column, moving the top edge to just past deleted.LastRow.
            if (deleted.FirstColumn > firstColumn || deleted.LastColumn < lastColumn)
            {
                return result;
            }
            changed = true;
            result.FirstRow = deleted.LastRow + 1;
            result.LastRow = lastRow;
            result.FirstColumn = firstColumn;
            result.LastColumn = lastColumn;
            return result;
        }

        // The deletion starts below firstRow. It cuts the bottom only when it reaches lastRow and
        // spans every column.
        if (deleted.LastRow < lastRow || deleted.FirstColumn > firstColumn || deleted.LastColumn < lastColumn)
        {
            return result;
        }
        changed = true;
        result.FirstRow = firstRow;
        result.LastRow = deleted.FirstRow - 1;
        result.FirstColumn = firstColumn;
        result.LastColumn = lastColumn;
        return result;
    }
}
