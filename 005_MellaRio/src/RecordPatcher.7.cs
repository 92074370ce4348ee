/*
 * Walks a byte stream of tokens in two ways, where each token is a one-byte code followed by a
 * payload whose size depends on the code. RelocateBranches patches the buffer in place, adding
 * rowCount to stored row numbers at or after startRow and capping them at 1048575.
 * ReadUnicodeString returns the text of the first string token it meets. Both treat position -1 as
 * a 4-byte length prefix at offset 0, and both stop at the first code they do not recognise. Their
 * per-code size tables must therefore match the stream, or every later token is misread.
 */
using System;
using System.Text;

internal partial class RecordPatcher
{
    /// <summary>
    /// Shifts row references between position and end, with the rows of each reference family at
    /// fixed offsets after the code. When a reference helper returns true, the code byte is changed
    /// (+6, -2 or +2 by family) and the stored rows are left as they were; otherwise the shifted
    /// rows are written back. Each rewritten code has the same token size as the original, e.g. 36
    /// becomes 42 and 45 becomes 43, so positions after it stay valid.
    /// </summary>
    internal static void RelocateBranches(Worksheet2 sheet, bool shiftRows, int startRow, int rowCount, int rangeStart, int rangeEnd, int position, int end, ref byte[] data)
    {
        int first;
        int last;
        int sheetIndex;
        int skip;
        bool firstRelative;
        bool lastRelative;
        byte attribute;
        ushort length;

        // With -1 the Int32 at offset 0 counts the token bytes that follow it, so a prefix of 20
        // walks offsets 4 through 23.
        if (position == -1)
        {
            position = 4;
            end = position + BitConverter.ToInt32(data, 0);
        }

        while (position < end)
        {
            // Every case must advance position past the whole token, since a wrong size makes the
            // next payload byte be read as a code.
            byte token = data[position];
            switch (token)
            {
                case 1:
                case 2:
                    if (shiftRows)
                    {
                        // The row sits right after the code; with startRow 10 and rowCount 3, row
                        // 12 becomes 15, row 5 is untouched, and 1048574 would become 1048577 and
                        // is capped to 1048575.
                        first = BitConverter.ToInt32(data, position + 1);
                        if (first >= startRow)
                        {
                            first += rowCount;
                            if (first > 1048575)
                            {
                                first = 1048575;
                            }
                            // Only the four row bytes are rewritten; the last two bytes of this
                            // 7-byte token keep their value.
                            ValueCodec.WriteIntOffset(data, position + 1, first, 0, false, false);
                        }
                    }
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
                    // Codes 3 to 22 carry no payload.
                    position++;
                    break;
                case 23:
                    // A 16-bit character count precedes two bytes per character, so a count of 5
                    // skips 1 + 2 + 10 = 13 bytes.
                    skip = BitConverter.ToUInt16(data, position + 1);
                    position += skip * 2 + 3;
                    break;
                case 25:
                    attribute = data[position + 1];
                    // Attribute 4 carries a 16-bit count, then count + 1 two-byte offsets.
                    // Other attributes are a fixed 4 bytes.
                    if (attribute == 4)
                    {
                        length = BitConverter.ToUInt16(data, position + 2);
                        position += 2 * length + 6;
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
                case 41:
                case 73:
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
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 72:
                case 104:
                case 42:
                case 74:
                case 106:
                case 57:
                case 89:
                case 121:
                    position += 7;
                    break;
                case 31:
                case 60:
                case 92:
                case 124:
                    position += 9;
                    break;
                case 43:
                case 75:
                case 107:
                    position += 13;
                    break;
                case 32:
                case 64:
                case 96:
                case 61:
                case 93:
                case 125:
                    position += 15;
                    break;
                case 36:
                case 68:
                case 100:
                    // Shifted only when the high bit of the byte at offset 6 is set; & does not
                    // short-circuit, so that byte is read even when shiftRows is false.
                    if (shiftRows & IsHighBitSet(data[position + 6]))
                    {
                        first = BitConverter.ToInt32(data, position + 1);
                        // A true result raises the code by 6 (36 to 42, 68 to 74, 100 to 106)
                        // instead of storing the new row.
                        if (AdvanceWithinBounds(startRow, rowCount, ref first, 1048575))
                        {
                            data[position] = (byte)(data[position] + 6);
                        }
                        else
                        {
                            ValueCodec.WriteIntOffset(data, position + 1, first, 0, false, false);
                        }
                    }
                    position += 7;
                    break;
                case 37:
                case 69:
                case 101:
                    if (shiftRows)
                    {
                        first = BitConverter.ToInt32(data, position + 1);
                        last = BitConverter.ToInt32(data, position + 5);
                        // Both rows and the flag bytes at offsets 10 and 12 go to the helper,
                        // which may update first and last through ref.
                        if (AdvanceUntilBoundary(startRow, rowCount, ref first, data[position + 10], ref last, data[position + 12], 1048575))
                        {
                            data[position] = (byte)(data[position] + 6);
                        }
                        else
                        {
                            ValueCodec.WriteIntOffset(data, position + 1, first, 0, false, false);
                            ValueCodec.WriteIntOffset(data, position + 5, last, 0, false, false);
                        }
                    }
                    position += 13;
                    break;
                case 44:
                case 76:
                case 108:
                    if (shiftRows)
                    {
                        firstRelative = IsHighBitSet(data[position + 6]);
                        // The row is resolved through ResolveSharedRow against startRow and the
                        // flag byte at offset 6, then written back with startRow as base and the
                        // negated high-bit flag.
                        first = ValueCodec.ResolveSharedRow(data, position + 1, startRow, data[position + 6]);
                        if (AdvanceWithinBounds(startRow, rowCount, ref first, 1048575))
                        {
                            data[position] = (byte)(data[position] - 2);
                        }
                        else
                        {
                            ValueCodec.WriteIntOffset(data, position + 1, first, startRow, !firstRelative, true);
                        }
                    }
                    position += 7;
                    break;
                case 45:
                case 77:
                case 109:
                    if (shiftRows)
                    {
                        firstRelative = IsHighBitSet(data[position + 10]);
                        lastRelative = IsHighBitSet(data[position + 12]);
                        // Each end of the range is resolved separately with its own flag byte
                        // (offsets 10 and 12) and written back with its own negated flag.
                        first = ValueCodec.ResolveSharedRow(data, position + 1, startRow, data[position + 10]);
                        last = ValueCodec.ResolveSharedRow(data, position + 5, startRow, data[position + 12]);
                        if (ClampRangeAndCompare(startRow, rowCount, ref first, ref last, 1048575))
                        {
                            data[position] = (byte)(data[position] - 2);
                        }
                        else
                        {
                            ValueCodec.WriteIntOffset(data, position + 1, first, startRow, !firstRelative, true);
                            ValueCodec.WriteIntOffset(data, position + 5, last, startRow, !lastRelative, true);
                        }
                    }
                    position += 13;
                    break;
                case 58:
                case 90:
                case 122:
                    // This family is gated by the sheet match and the high bit at offset 8 rather
                    // than by shiftRows: the 16-bit index, looked up through sheet, must give the
                    // same value as sheet.lqs(). The row then starts at offset 3.
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (sheet.loe().tds().mfc(sheetIndex) == sheet.lqs() && IsHighBitSet(data[position + 8]))
                    {
                        first = BitConverter.ToInt32(data, position + 3);
                        if (AdvanceWithinBounds(startRow, rowCount, ref first, 1048575))
                        {
                            data[position] = (byte)(data[position] + 2);
                        }
                        else
                        {
                            ValueCodec.WriteIntOffset(data, position + 3, first, 0, false, false);
                        }
                    }
                    position += 9;
                    break;
                case 59:
                case 91:
                case 123:
                    // Same sheet match as the 9-byte family but with no high-bit test; rows are at
                    // offsets 3 and 7 and their flag bytes at 12 and 14.
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (sheet.loe().tds().mfc(sheetIndex) == sheet.lqs())
                    {
                        first = BitConverter.ToInt32(data, position + 3);
                        last = BitConverter.ToInt32(data, position + 7);
                        if (AdvanceUntilBoundary(startRow, rowCount, ref first, data[position + 12], ref last, data[position + 14], 1048575))
                        {
                            data[position] = (byte)(data[position] + 2);
                        }
                        else
                        {
                            ValueCodec.WriteIntOffset(data, position + 3, first, 0, false, false);
                            ValueCodec.WriteIntOffset(data, position + 7, last, 0, false, false);
                        }
                    }
                    position += 15;
                    break;
                default:
                    // An unrecognised code ends the walk and every byte after it is left
                    // unchanged.
                    return;
            }
        }
    }

    /// <summary>
    /// Scans the same kind of token stream and returns the text of the first code-23 token, or null
    /// if it meets an unknown code or reaches end first. With an explicit position the scan runs to
    /// the end of data.
    /// </summary>
    internal static string ReadUnicodeString(byte[] data, int position)
    {
        int end = data.Length;
        int length;
        byte extended;
        byte attribute;
        ushort size;

        if (position == -1)
        {
            position = 4;
            end = position + BitConverter.ToInt32(data, 0);
        }

        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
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
                    length = BitConverter.ToUInt16(data, position + 1);
                    // Decodes length UTF-16 code units starting after the code and count, so a
                    // count of 3 reads 6 bytes.
                    return Encoding.Unicode.GetString(data, position + 3, 2 * length);
                case 24:
                    // Code 24 has a sub-code: 25 spans 14 bytes, 29 spans 5, and any other counts
                    // as the code byte alone.
                    extended = data[position + 1];
                    if (extended == 25)
                    {
                        position += 14;
                    }
                    else if (extended == 29)
                    {
                        position += 5;
                    }
                    else
                    {
                        position++;
                    }
                    break;
                case 25:
                    attribute = data[position + 1];
                    // Here the attribute-4 size is read from offset 4 and added as a byte count
                    // plus 4.
                    if (attribute == 4)
                    {
                        size = BitConverter.ToUInt16(data, position + 4);
                        position += size + 4;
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
                case 41:
                case 73:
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
                // The reference codes patched by RelocateBranches are merged here with the plain
                // codes of equal size, since this scan only skips them.
                case 1:
                case 2:
                case 36:
                case 68:
                case 100:
                case 40:
                case 72:
                case 104:
                case 42:
                case 74:
                case 106:
                case 44:
                case 76:
                case 108:
                case 57:
                case 89:
                case 121:
                    position += 7;
                    break;
                case 31:
                case 58:
                case 90:
                case 122:
                case 60:
                case 92:
                case 124:
                    position += 9;
                    break;
                case 37:
                case 69:
                case 101:
                case 43:
                case 75:
                case 107:
                case 45:
                case 77:
                case 109:
                    position += 13;
                    break;
                case 32:
                case 64:
                case 96:
                case 59:
                case 91:
                case 123:
                case 61:
                case 93:
                case 125:
                    position += 15;
                    break;
                default:
                    return null;
            }
        }
        // Reaching end without a code-23 token also yields null.
        return null;
    }
}
