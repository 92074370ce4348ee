/*
 * Shifts cell positions stored inside an encoded token byte stream, in place, as part of moving a
 * block of cells. Relocate walks the stream one token at a time. Each token starts with a one-byte
 * tag, and the tag sets how many bytes to skip. A few tags carry a row and column, or a row and
 * column span, and these are rewritten when they lie inside the source range. Tokens that already
 * point into the destination block, but not into the source, get a different tag instead. Tags
 * with a 16-bit index are handled only when that index, resolved through the context, matches
 * context.gwu().
 */
using System;

internal partial class RecordParser
{
    /// <summary>
    /// moveRefs applies only to the tags without an index. The tags with an index ignore it and
    /// check their index instead.
    /// </summary>
    internal static void Relocate(CellRange4 range, int destRow, int destColumn, Worksheet2 context, bool moveRefs, byte[] data, int offset, int end)
    {
        // An offset of -1 means data starts with a 16-bit token length, and the tokens follow it.
        // For example, a prefix of 10 gives offset 2 and end 12. Otherwise the caller's offset and
        // end bound the walk.
        if (offset == -1)
        {
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }

        // The destination block has the same size as the source. For example, source rows 4..6 and
        // destRow 10 give destLastRow 12.
        int destLastRow = destRow + range.ᜁ - range.nwh;
        int destLastColumn = destColumn + range.ᜃ - range.ᜂ;

        // Every tag's skip length must be exact. One wrong length would make the walk read a
        // payload byte as the next tag.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 1:
                case 2:
                    offset += 5;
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
                    offset++;
                    break;
                case 23:
                {
                    // Byte offset+1 holds the length and byte offset+2 is a flag. For example,
                    // length 5 skips 13 bytes when the flag is set and 8 bytes when it is clear.
                    byte length = data[offset + 1];
                    if (data[offset + 2] != 0)
                        offset += (ushort)(length * 2 + 3);
                    else
                        offset += (ushort)(length + 3);
                    break;
                }
                case 25:
                {
                    byte attribute = data[offset + 1];
                    // Only attribute 4 has a variable part: count + 1 two-byte offsets after the
                    // four fixed bytes.
                    if (attribute == 4)
                    {
                        // For example, a count of 3 skips 2*3+6 = 12 bytes.
                        ushort skip = BitConverter.ToUInt16(data, offset + 2);
                        offset += 2 * skip + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                }
                case 28:
                case 29:
                    offset += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    offset += 3;
                    break;
                case 31:
                case 43:
                case 45:
                case 75:
                case 77:
                case 107:
                case 109:
                    offset += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    offset += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    offset += 4;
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
                    offset += 5;
                    break;
                // Tags 40, 57 and 60 share this 7-byte group. So do the tags that the
                // index-qualified single-cell case rewrites into.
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
                    offset += 7;
                    break;
                case 61:
                case 93:
                case 125:
                    offset += 11;
                    break;
                case 36:
                case 68:
                case 100:
                {
                    // The layout is the tag, then a 2-byte row at +1, then a 1-byte column at +3,
                    // for 5 bytes in all. When moveRefs is false the token is skipped unchanged.
                    if (moveRefs)
                    {
                        int row = BitConverter.ToUInt16(data, offset + 1);
                        byte column = data[offset + 3];
                        if (row >= range.nwh && row <= range.ᜁ && column >= range.ᜂ && column <= range.ᜃ)
                        {
                            // The cell keeps its offset from the range's top-left corner. For
                            // example, source rows 4..6 and columns 2..3 moved to (10,7) turn row
                            // 5, column 3 into row 11, column 8.
                            row = destRow + row - range.nwh;
                            // The byte cast keeps only the low 8 bits, so a column above 255
                            // wraps.
                            column = (byte)(destColumn + column - range.ᜂ);
                            // GetBytes writes the row in the same platform byte order that
                            // ToUInt16 reads.
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 1, 2);
                            data[offset + 3] = column;
                        }
                        else if (row >= destRow && row <= destLastRow && column >= destColumn && column <= destLastColumn)
                        {
                            // Adding 6 turns 36, 68 and 100 into 42, 74 and 106. These fall in the
                            // same 5-byte group, so this walk and later walks skip the same
                            // length.
                            data[offset] = (byte)(data[offset] + 6);
                        }
                    }
                    offset += 5;
                    break;
                }
                case 37:
                case 69:
                case 101:
                {
                    if (moveRefs)
                    {
                        // The layout is first row at +1, last row at +3, first column at +5 and
                        // last column at +7, for 9 bytes in all.
                        int firstRow = BitConverter.ToUInt16(data, offset + 1);
                        byte firstColumn = data[offset + 5];
                        int lastRow = BitConverter.ToUInt16(data, offset + 3);
                        int lastColumn = data[offset + 7];
                        // The whole span must lie inside the range. A span that only partly
                        // overlaps is neither moved nor retagged, unless it lies entirely inside
                        // the destination.
                        if (firstRow >= range.nwh && lastRow <= range.ᜁ && firstColumn >= range.ᜂ && lastColumn <= range.ᜃ)
                        {
                            firstRow = destRow + firstRow - range.nwh;
                            firstColumn = (byte)(destColumn + firstColumn - range.ᜂ);
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, offset + 1, 2);
                            data[offset + 5] = firstColumn;
                            lastRow = destRow + lastRow - range.nwh;
                            lastColumn = (byte)(destColumn + lastColumn - range.ᜂ);
                            Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, offset + 3, 2);
                            data[offset + 7] = (byte)lastColumn;
                        }
                        else if (firstRow >= destRow && lastRow <= destLastRow && firstColumn >= destColumn && lastColumn <= destLastColumn)
                        {
                            // Adding 6 turns 37, 69 and 101 into 43, 75 and 107. These sit in the
                            // 9-byte group, so the skip length stays the same.
                            data[offset] = (byte)(data[offset] + 6);
                        }
                    }
                    offset += 9;
                    break;
                }
                case 58:
                case 90:
                case 122:
                {
                    // These tags carry a 2-byte index at +1, then the row at +3 and the column at
                    // +5, for 7 bytes in all.
                    int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    // moveRefs is not consulted here. Only the resolved index decides whether the
                    // position is rewritten.
                    if (context.ᜯ().ᜋ().ᜂ(sheetIndex) == context.gwu())
                    {
                        int row = BitConverter.ToUInt16(data, offset + 3);
                        byte column = data[offset + 5];
                        if (row >= range.nwh && row <= range.ᜁ && column >= range.ᜂ && column <= range.ᜃ)
                        {
                            row = destRow + row - range.nwh;
                            column = (byte)(destColumn + column - range.ᜂ);
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 3, 2);
                            data[offset + 5] = column;
                        }
                        else if (row >= destRow && row <= destLastRow && column >= destColumn && column <= destLastColumn)
                        {
                            // Adding 2 turns 58, 90 and 122 into 60, 92 and 124. These are all in
                            // the 7-byte group.
                            data[offset] = (byte)(data[offset] + 2);
                        }
                    }
                    offset += 7;
                    break;
                }
                case 59:
                case 91:
                case 123:
                {
                    int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (context.ᜯ().ᜋ().ᜂ(sheetIndex) == context.gwu())
                    {
                        // The layout is index at +1, first row at +3, last row at +5, first column
                        // at +7 and last column at +9.
                        int firstRow = BitConverter.ToUInt16(data, offset + 3);
                        byte firstColumn = data[offset + 7];
                        int lastRow = BitConverter.ToUInt16(data, offset + 5);
                        int lastColumn = data[offset + 9];
                        if (firstRow >= range.nwh && lastRow <= range.ᜁ && firstColumn >= range.ᜂ && lastColumn <= range.ᜃ)
                        {
                            firstRow = destRow + firstRow - range.nwh;
                            firstColumn = (byte)(destColumn + firstColumn - range.ᜂ);
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, offset + 3, 2);
                            data[offset + 7] = firstColumn;
                            lastRow = destRow + lastRow - range.nwh;
                            lastColumn = (byte)(destColumn + lastColumn - range.ᜂ);
                            Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, offset + 5, 2);
                            data[offset + 9] = (byte)lastColumn;
                        }
                        else if (firstRow >= destRow && lastRow <= destLastRow && firstColumn >= destColumn && lastColumn <= destLastColumn)
                        {
                            // Adding 2 turns 59, 91 and 123 into 61, 93 and 125. These are all in
                            // the 11-byte group.
                            data[offset] = (byte)(data[offset] + 2);
                        }
                    }
                    offset += 11;
                    break;
                }
                default:
                    // An unlisted tag has no known length, so the walk stops there. All bytes from
                    // that tag onward are left as they were.
                    return;
            }
        }
    }
}
