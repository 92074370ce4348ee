/*
 * Rewrites a token byte stream in place and computes the part of a rectangle left after a range is
 * taken out of it. RewriteRecord walks the tokens, stepping past each one by its fixed or encoded
 * size, and adds a column delta to single-cell and area references that fall inside a range.
 * ClipByColumn and ClipByRow mirror each other: one compares ᜂ and ᜃ with the column arguments
 * first, the other compares nwh and ᜁ with the row arguments first. Both return
 * default(CellRange4) with both flags false when no piece results.
 */
using System;

internal partial class RecordParser
{
    internal static void RewriteRecord(CellRange4 range, int delta, Worksheet2 context, bool shiftReferences, byte[] data, int position, int end, int reserved1, int reserved2, int reserved3, int reserved4)
    {
        int firstRow, lastRow, column, sheetIndex;
        byte length, token, flags;
        ushort size;

        // Passing -1 for position makes the walk read a 2-byte length from data[0] and cover the
        // bytes after it. For example, a prefix of 20 gives position 2 and end 22.
        if (position == -1)
        {
            position = 2;
            end = BitConverter.ToUInt16(data, 0) + position;
        }

        // Each case must advance position by the token's full size, or the next byte read would
        // not be a token. The loop ends at end or at the first unknown token.
        while (position < end)
        {
            token = data[position];
            switch (token)
            {
                case 1:
                case 36:
                case 68:
                case 100:
                    if (shiftReferences)
                    {
                        firstRow = BitConverter.ToUInt16(data, position + 1);
                        column = data[position + 3];
                        // A single-cell reference is shifted only when its row falls in the range.
                        // Like the area cases, the result is capped at 255 before the cast to
                        // byte. For example, 250 + 10 is stored as 255.
                        if (firstRow >= range.nwh && firstRow <= range.ᜁ && column >= range.ᜂ)
                        {
                            column += delta;
                            if (column > 255)
                            {
                                column = 255;
                            }
                            data[position + 3] = (byte)column;
                        }
                    }
                    // The token is 5 bytes whether or not it was shifted: the token byte, the row
                    // at +1, the column at +3, and byte +4, which is left untouched.
                    position += 5;
                    break;

                // These tokens are a single byte with no operand.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11:
                case 12: case 13: case 14: case 15: case 16: case 17: case 18: case 19:
                case 20: case 21: case 22:
                    position++;
                    break;

                case 23:
                    // The byte at +1 is a unit count, and a nonzero byte at +2 makes each unit two
                    // bytes. A count of 5 skips 13 bytes with that byte set and 8 without,
                    // including the 3 header bytes.
                    length = data[position + 1];
                    if (data[position + 2] != 0)
                    {
                        position += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        position += (ushort)(length + 3);
                    }
                    break;

                case 25:
                    flags = data[position + 1];
                    // Only flag value 4 carries a 2-byte count of trailing offsets. The skip is
                    // 2 * count + 6 bytes, and every other flag value skips a fixed 4.
                    if (flags == 4)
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

                case 30:
                case 33:
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;

                case 31:
                case 45:
                case 77:
                case 109:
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

                // These are also 5 bytes, like the references above, but they are never shifted.
                case 35:
                case 67:
                case 99:
                case 42:
                case 44:
                case 74:
                case 76:
                case 106:
                case 108:
                    position += 5;
                    break;

                case 37:
                case 43:
                case 69:
                case 75:
                case 101:
                case 107:
                    if (shiftReferences)
                    {
                        firstRow = BitConverter.ToUInt16(data, position + 1);
                        lastRow = BitConverter.ToUInt16(data, position + 3);
                        // An area is shifted only when both row bounds lie within nwh..ᜁ, so an
                        // area that only overlaps those rows is unchanged. Each column byte is
                        // then tested on its own. For example, columns 2 and 8 with ᜂ 5 and delta
                        // 3 become 2 and 11.
                        if (firstRow >= range.nwh && lastRow <= range.ᜁ)
                        {
                            column = data[position + 5];
                            if (column >= range.ᜂ)
                            {
                                column += delta;
                                if (column > 255)
                                {
                                    column = 255;
                                }
                                data[position + 5] = (byte)column;
                            }
                            column = data[position + 7];
                            if (column >= range.ᜂ)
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
                    // 9 bytes: token, rows at +1 and +3, and columns at +5 and +7. Bytes +6 and +8
                    // are skipped unchanged.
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
                case 57:
                case 89:
                case 121:
                case 60:
                case 92:
                case 124:
                    // All of these are 7-byte tokens that are skipped without any change.
                    position += 7;
                    break;

                case 58:
                case 90:
                case 122:
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    // Sheet-qualified references are shifted even when shiftReferences is false,
                    // but only when the sheet index read at +1, looked up through context, equals
                    // context.gwu().
                    if (context.ᜯ().ᜋ().ᜂ(sheetIndex) == context.gwu())
                    {
                        // The layout is the single-cell one moved two bytes later, past the sheet
                        // index: row at +3 and column at +5.
                        firstRow = BitConverter.ToUInt16(data, position + 3);
                        column = data[position + 5];
                        if (firstRow >= range.nwh && firstRow <= range.ᜁ && column >= range.ᜂ)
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

                case 59:
                case 91:
                case 123:
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (context.ᜯ().ᜋ().ᜂ(sheetIndex) == context.gwu())
                    {
                        firstRow = BitConverter.ToUInt16(data, position + 3);
                        lastRow = BitConverter.ToUInt16(data, position + 5);
                        // This follows the same rule as the unqualified area: rows at +3 and +5,
                        // columns at +7 and +9, each column tested separately, and 11 bytes in
                        // total.
                        if (firstRow >= range.nwh && lastRow <= range.ᜁ)
                        {
                            column = data[position + 7];
                            if (column >= range.ᜂ)
                            {
                                column += delta;
                                if (column > 255)
                                {
                                    column = 255;
                                }
                                data[position + 7] = (byte)column;
                            }
                            column = data[position + 9];
                            if (column >= range.ᜂ)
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

                case 61:
                case 93:
                case 125:
                    // These 11-byte tokens are skipped without any rewrite.
                    position += 11;
                    break;

                default:
                    // An unknown token stops the walk at once, and every byte after it is left as
                    // it was.
                    return;
            }
        }
    }

    /// <summary>
    /// This compares range with the rectangle firstRow..lastRow by firstColumn..lastColumn. clipped
    /// is set with the remaining piece in result, covered is set when range takes in the whole
    /// rectangle, and both stay false otherwise.
    /// </summary>
    internal static CellRange4 ClipByColumn(CellRange4 range, int delta, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool clipped, out bool covered)
    {
        CellRange4 result = default(CellRange4);
        clipped = false;
        covered = false;

        if (range.ᜂ > lastColumn)
        {
            return result;
        }

        // range starts inside the rectangle's columns. A left strip remains only if range reaches
        // the last column and spans every row. For example, ᜂ 3 against columns 1..5 leaves
        // columns 1..2.
        if (range.ᜂ > firstColumn)
        {
            if (range.ᜃ < lastColumn || range.nwh > firstRow || range.ᜁ < lastRow)
            {
                return result;
            }
            clipped = true;
            result.nwh = firstRow;
            result.ᜁ = lastRow;
            result.ᜂ = firstColumn;
            result.ᜃ = range.ᜂ - 1;
            return result;
        }

        if (range.ᜃ < firstColumn)
        {
            return result;
        }

        // range covers the left columns, so the right strip ᜃ+1..lastColumn remains when range
        // spans every row.
        if (range.ᜃ < lastColumn)
        {
            if (range.nwh > firstRow || range.ᜁ < lastRow)
            {
                return result;
            }
            clipped = true;
            result.nwh = firstRow;
            result.ᜁ = lastRow;
            result.ᜂ = range.ᜃ + 1;
            result.ᜃ = lastColumn;
            return result;
        }

        // From here on, range spans every column of the rectangle. If range lies wholly before the
        // rectangle's rows, the rectangle moves back by delta rows. For example, rows 6..9 with
        // delta 3 become 3..6.
        if (range.ᜁ < firstRow)
        {
            clipped = true;
            result.nwh = firstRow - delta;
            result.ᜁ = lastRow - delta;
            result.ᜂ = firstColumn;
            result.ᜃ = lastColumn;
            return result;
        }

        // range ends inside the rows, so the first row becomes the smaller of firstRow and
        // range.nwh, and only the last row moves back by delta.
        if (range.ᜁ < lastRow)
        {
            clipped = true;
            if (range.nwh > firstRow)
            {
                result.nwh = firstRow;
            }
            else
            {
                result.nwh = range.nwh;
            }
            result.ᜁ = lastRow - delta;
            result.ᜂ = firstColumn;
            result.ᜃ = lastColumn;
            return result;
        }

        if (range.nwh <= firstRow)
        {
            covered = true;
            return result;
        }

        // range starts after the last row, so it does not touch the rectangle.
        if (range.nwh > lastRow)
        {
            return result;
        }

        // range starts inside the rows and runs past them, so the top rows firstRow..nwh-1 remain.
        // For example, nwh 4 against rows 2..8 leaves 2..3.
        clipped = true;
        result.nwh = firstRow;
        result.ᜁ = range.nwh - 1;
        result.ᜂ = firstColumn;
        result.ᜃ = lastColumn;
        return result;
    }

    /// <summary>
    /// This works like ClipByColumn with rows and columns swapped, and the flags and the default
    /// result mean the same.
    /// </summary>
    internal static CellRange4 ClipByRow(CellRange4 range, int delta, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool clipped, out bool covered)
    {
        CellRange4 result = default(CellRange4);
        clipped = false;
        covered = false;

        if (range.nwh > lastRow)
        {
            return result;
        }

        // range starts inside the rectangle's rows. The top strip firstRow..nwh-1 remains only if
        // range reaches lastRow and spans every column.
        if (range.nwh > firstRow)
        {
            if (range.ᜁ < lastRow || range.ᜂ > firstColumn || range.ᜃ < lastColumn)
            {
                return result;
            }
            clipped = true;
            result.nwh = firstRow;
            result.ᜁ = range.nwh - 1;
            result.ᜂ = firstColumn;
            result.ᜃ = lastColumn;
            return result;
        }

        if (range.ᜁ < firstRow)
        {
            return result;
        }

        if (range.ᜁ < lastRow)
        {
            if (range.ᜂ > firstColumn || range.ᜃ < lastColumn)
            {
                return result;
            }
            clipped = true;
            result.nwh = range.ᜁ + 1;
            result.ᜁ = lastRow;
            result.ᜂ = firstColumn;
            result.ᜃ = lastColumn;
            return result;
        }

        // Now range spans every row. If it lies wholly before the columns, the rectangle moves
        // back by delta columns. For example, columns 10..12 with delta 4 become 6..8.
        if (range.ᜃ < firstColumn)
        {
            clipped = true;
            result.nwh = firstRow;
            result.ᜁ = lastRow;
            result.ᜂ = firstColumn - delta;
            result.ᜃ = lastColumn - delta;
            return result;
        }

        // range ends inside the columns, so the first column becomes the smaller of firstColumn
        // and range.ᜂ, and only the last column moves back by delta.
        if (range.ᜃ < lastColumn)
        {
            clipped = true;
            result.nwh = firstRow;
            result.ᜁ = lastRow;
            if (range.ᜂ > firstColumn)
            {
                result.ᜂ = firstColumn;
            }
            else
            {
                result.ᜂ = range.ᜂ;
            }
            result.ᜃ = lastColumn - delta;
            return result;
        }

        // range spans every row and reaches from at or before firstColumn to at least lastColumn,
        // so nothing remains and covered is set.
        if (range.ᜂ <= firstColumn)
        {
            covered = true;
            return result;
        }

        if (range.ᜂ > lastColumn)
        {
            return result;
        }

        // range starts inside the columns and runs past them, so the left strip firstColumn..ᜂ-1
        // remains.
        clipped = true;
        result.nwh = firstRow;
        result.ᜁ = lastRow;
        result.ᜂ = firstColumn;
        result.ᜃ = range.ᜂ - 1;
        return result;
    }
}
