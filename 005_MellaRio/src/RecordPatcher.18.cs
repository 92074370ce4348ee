/*
 * Walks a formula token stream one token at a time, advancing by each token's fixed or counted
 * size; both methods use the same per-token sizes and the same convention that an offset of -1
 * means a length-prefixed buffer. RelocateRecords rewrites, in place, the row and column fields of
 * reference and area tokens lying inside a moved source block. It marks tokens lying wholly in the
 * destination block by raising their token byte. ValidateRecords only scans, reporting whether any
 * token of the 0x2C or 0x2D families appears. Both stop quietly at a token byte they do not
 * recognise.
 */
using System;

/// <summary>
/// Patches cell references inside binary formula token streams when a block of cells is moved.
/// </summary>
internal partial class RecordPatcher
{
    // input: data = 4-byte length + tokens when offset is -1
    internal static void RelocateRecords(CellBounds source, int firstRow, int firstColumn, Worksheet2 sheet, bool relocateLocal, byte[] data, int offset, int end)
    {
        int row, column, lastRow, lastColumn, sheetIndex;

        // With offset -1, end becomes an absolute index: a stored length of 20 puts tokens at
        // 4..23 and sets end to 24.
        if (offset == -1)
        {
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }

        // The code uses source.Left..Right as the row range and source.Top..Bottom as the column
        // range, and the destination keeps the same size. Example: rows 2..4 and columns 1..3
        // moved to firstRow 10, firstColumn 5 give destLastRow 12 and destLastColumn 7.
        int destLastRow = firstRow + source.Right - source.Left;
        int destLastColumn = firstColumn + source.Bottom - source.Top;

        // Each case must advance offset by exactly its token's size, token byte included; a wrong
        // size would make every later byte be read as the wrong token.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                // These tokens are skipped without being inspected.
                case 0x01:
                case 0x02:
                    offset += 7;
                    break;

                case 0x17:  // string
                    // The skip is 1 token byte, plus a 2-byte character count, plus 2 bytes per
                    // character; a count of 5 skips 13 bytes.
                    int length = BitConverter.ToUInt16(data, offset + 1);
                    offset += length * 2 + 3;
                    break;

                case 0x19:  // attribute
                    // This attribute subtype carries a 2-byte count and is skipped as
                    // 2 * count + 6 bytes. Every other attribute is a fixed 4 bytes.
                    if (data[offset + 1] == 0x04)
                    {
                        int count = BitConverter.ToUInt16(data, offset + 2);
                        offset += 2 * count + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;

                // The groups below only skip, and each size includes the token byte itself.
                case 0x1C:
                case 0x1D:
                    offset += 2;
                    break;

                case 0x1E:
                case 0x21:
                case 0x41:
                case 0x61:
                case 0x29:
                case 0x49:
                case 0x69:
                    offset += 3;
                    break;

                case 0x22:
                case 0x42:
                case 0x62:
                    offset += 4;
                    break;

                case 0x23:
                case 0x43:
                case 0x63:
                    offset += 5;
                    break;

                case 0x26:
                case 0x27:
                case 0x46:
                case 0x47:
                case 0x66:
                case 0x67:
                case 0x28:
                case 0x48:
                case 0x68:
                case 0x2A:
                case 0x4A:
                case 0x6A:
                case 0x2C:
                case 0x4C:
                case 0x6C:
                case 0x39:
                case 0x59:
                case 0x79:
                    offset += 7;
                    break;

                case 0x1F:
                case 0x3C:
                case 0x5C:
                case 0x7C:
                    offset += 9;
                    break;

                case 0x2B:
                case 0x4B:
                case 0x6B:
                case 0x2D:
                case 0x4D:
                case 0x6D:
                    offset += 13;
                    break;

                case 0x20:
                case 0x40:
                case 0x60:
                case 0x3D:
                case 0x5D:
                case 0x7D:
                    offset += 15;
                    break;

                case 0x24:  // reference
                case 0x44:
                case 0x64:
                    // Same-sheet tokens are touched only when relocateLocal is set; the 3D cases
                    // below do not check it.
                    if (relocateLocal)
                    {
                        row = BitConverter.ToInt32(data, offset + 1);
                        column = ValueCodec.ReadShortRef(data, offset + 5);
                        // The source test runs first, so a cell lying in both rectangles is moved
                        // rather than marked. With the example bounds, row 3 column 2 becomes row
                        // 11 column 6. Adding 6 to the token byte turns 0x24 into 0x2A (0x44 into
                        // 0x4A, 0x64 into 0x6A), which the table also sizes at 7 bytes, so the
                        // stream layout is unchanged.
                        if (row >= source.Left && row <= source.Right && column >= source.Top && column <= source.Bottom)
                        {
                            row = firstRow + row - source.Left;
                            column = firstColumn + column - source.Top;
                            ValueCodec.WriteIntOffset(data, offset + 1, row, 0, false, false);
                            ValueCodec.WriteShortOffset(data, offset + 5, column, 0, false, false);
                        }
                        else if (row >= firstRow && row <= destLastRow && column >= firstColumn && column <= destLastColumn)
                        {
                            // reference into the overwritten area becomes an error reference
                            data[offset] = (byte)(data[offset] + 6);
                        }
                    }
                    // The token is 7 bytes: the token byte, a 4-byte row at +1 and a 2-byte column
                    // field at +5. This holds whether or not the token byte was changed.
                    offset += 7;
                    break;

                case 0x25:  // area
                case 0x45:
                case 0x65:
                    if (relocateLocal)
                    {
                        // The area layout is first row at +1, last row at +5, first column at +9
                        // and last column at +11.
                        row = BitConverter.ToInt32(data, offset + 1);
                        column = ValueCodec.ReadShortRef(data, offset + 9);
                        lastRow = BitConverter.ToInt32(data, offset + 5);
                        lastColumn = ValueCodec.ReadShortRef(data, offset + 11);
                        // An area moves only when it lies wholly within the source. An area only
                        // partly inside is left unchanged, unless it lies wholly inside the
                        // destination.
                        if (row >= source.Left && lastRow <= source.Right && column >= source.Top && lastColumn <= source.Bottom)
                        {
                            row = firstRow + row - source.Left;
                            column = firstColumn + column - source.Top;
                            ValueCodec.WriteIntOffset(data, offset + 1, row, 0, false, false);
                            ValueCodec.WriteShortOffset(data, offset + 9, column, 0, false, false);
                            lastRow = firstRow + lastRow - source.Left;
                            lastColumn = firstColumn + lastColumn - source.Top;
                            ValueCodec.WriteIntOffset(data, offset + 5, lastRow, 0, false, false);
                            ValueCodec.WriteShortOffset(data, offset + 11, lastColumn, 0, false, false);
                        }
                        else if (row >= firstRow && lastRow <= destLastRow && column >= firstColumn && lastColumn <= destLastColumn)
                        {
                            // Adding 6 turns 0x25 into 0x2B, which is also 13 bytes long, so later
                            // offsets stay valid.
                            data[offset] = (byte)(data[offset] + 6);
                        }
                    }
                    offset += 13;
                    break;

                case 0x3A:  // 3d reference
                case 0x5A:
                case 0x7A:
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    // 3D tokens carry a 2-byte sheet index at +1, which pushes the row and column
                    // fields two bytes later than in the plain reference. They are patched only
                    // when sheet.loe().tds().mfc(sheetIndex) equals sheet.lqs(), whatever
                    // relocateLocal is.
                    if (sheet.loe().tds().mfc(sheetIndex) == sheet.lqs())
                    {
                        row = BitConverter.ToInt32(data, offset + 3);
                        column = ValueCodec.ReadShortRef(data, offset + 7);
                        if (row >= source.Left && row <= source.Right && column >= source.Top && column <= source.Bottom)
                        {
                            row = firstRow + row - source.Left;
                            column = firstColumn + column - source.Top;
                            ValueCodec.WriteIntOffset(data, offset + 3, row, 0, false, false);
                            ValueCodec.WriteShortOffset(data, offset + 7, column, 0, false, false);
                        }
                        else if (row >= firstRow && row <= destLastRow && column >= firstColumn && column <= destLastColumn)
                        {
                            // Adding 2 turns 0x3A into 0x3C, which the table also sizes at 9
                            // bytes.
                            data[offset] = (byte)(data[offset] + 2);
                        }
                    }
                    offset += 9;
                    break;

                case 0x3B:  // 3d area
                case 0x5B:
                case 0x7B:
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.loe().tds().mfc(sheetIndex) == sheet.lqs())
                    {
                        // The 3D area holds the first row at +3, the last row at +7, the first
                        // column at +11 and the last column at +13.
                        row = BitConverter.ToInt32(data, offset + 3);
                        column = ValueCodec.ReadShortRef(data, offset + 11);
                        lastRow = BitConverter.ToInt32(data, offset + 7);
                        lastColumn = ValueCodec.ReadShortRef(data, offset + 13);
                        if (row >= source.Left && lastRow <= source.Right && column >= source.Top && lastColumn <= source.Bottom)
                        {
                            row = firstRow + row - source.Left;
                            column = firstColumn + column - source.Top;
                            ValueCodec.WriteIntOffset(data, offset + 3, row, 0, false, false);
                            ValueCodec.WriteShortOffset(data, offset + 11, column, 0, false, false);
                            lastRow = firstRow + lastRow - source.Left;
                            lastColumn = firstColumn + lastColumn - source.Top;
                            ValueCodec.WriteIntOffset(data, offset + 7, lastRow, 0, false, false);
                            ValueCodec.WriteShortOffset(data, offset + 13, lastColumn, 0, false, false);
                        }
                        else if (row >= firstRow && lastRow <= destLastRow && column >= firstColumn && lastColumn <= destLastColumn)
                        {
                            // Adding 2 turns 0x3B into 0x3D, which keeps the 15-byte size.
                            data[offset] = (byte)(data[offset] + 2);
                        }
                    }
                    offset += 15;
                    break;

                default:
                    // Tokens 0x03 through 0x16 are one byte long. Any other byte ends the walk,
                    // and the tokens after it are left unpatched.
                    if (token >= 0x03 && token <= 0x16)
                    {
                        offset++;
                        break;
                    }
                    return;
            }
        }
    }

    // input: data = 4-byte length + tokens when offset is -1
    // return true - the tokens contain a relative reference
    internal static bool ValidateRecords(byte[] data, int offset, int end)
    {
        // This uses the same length-prefix convention as RelocateRecords, so an empty stream of
        // stored length 0 goes straight to return false.
        if (offset == -1)
        {
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }

        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 0x01:
                case 0x02:
                    offset += 7;
                    break;

                case 0x17:  // string
                    int length = BitConverter.ToUInt16(data, offset + 1);
                    offset += length * 2 + 3;
                    break;

                case 0x19:  // attribute
                    if (data[offset + 1] == 0x04)
                    {
                        int count = BitConverter.ToUInt16(data, offset + 2);
                        offset += 2 * count + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;

                case 0x1C:
                case 0x1D:
                    offset += 2;
                    break;

                case 0x1E:
                case 0x21:
                case 0x41:
                case 0x61:
                case 0x29:
                case 0x49:
                case 0x69:
                    offset += 3;
                    break;

                case 0x22:
                case 0x42:
                case 0x62:
                    offset += 4;
                    break;

                case 0x23:
                case 0x43:
                case 0x63:
                    offset += 5;
                    break;

                // The sizes match RelocateRecords, but here reference and area tokens of every
                // sheet are only skipped.
                case 0x24:
                case 0x44:
                case 0x64:
                case 0x26:
                case 0x27:
                case 0x46:
                case 0x47:
                case 0x66:
                case 0x67:
                case 0x28:
                case 0x48:
                case 0x68:
                case 0x2A:
                case 0x4A:
                case 0x6A:
                case 0x39:
                case 0x59:
                case 0x79:
                    offset += 7;
                    break;

                case 0x1F:
                case 0x3A:
                case 0x5A:
                case 0x7A:
                case 0x3C:
                case 0x5C:
                case 0x7C:
                    offset += 9;
                    break;

                case 0x25:
                case 0x45:
                case 0x65:
                case 0x2B:
                case 0x4B:
                case 0x6B:
                    offset += 13;
                    break;

                case 0x20:
                case 0x40:
                case 0x60:
                case 0x3B:
                case 0x5B:
                case 0x7B:
                case 0x3D:
                case 0x5D:
                case 0x7D:
                    offset += 15;
                    break;

                // The method returns at the first such token and reads nothing after it.
                case 0x2C:  // relative reference
                case 0x4C:
                case 0x6C:
                case 0x2D:  // relative area
                case 0x4D:
                case 0x6D:
                    return true;

                default:
                    if (token >= 0x03 && token <= 0x16)
                    {
                        offset++;
                        break;
                    }
                    // An unrecognised byte gives false, even if a 0x2C or 0x2D family token
                    // follows it.
                    return false;
            }
        }

        // This is reached only when the walk passes end without meeting a 0x2C or 0x2D family
        // token.
        return false;
    }
}
