internal partial class RecordParser
{
    /// <summary>
    /// Walks a token stream from offset up to end and returns a CellRange5 for every single-cell or
    /// area reference it meets, whether on the given workbook or on another sheet. Each token code
    /// moves the offset by a fixed or encoded size, so the walk stays aligned. Codes that differ by
    /// 32 or 64 share one layout and are handled alike.
    /// </summary>
    internal static System.Collections.ArrayList CollectReferencedRanges(byte[] data, int offset, int end, WorkbookContext4 context, Workbook3 workbook)
    {
        // An offset of -1 means the buffer begins with its own 16-bit byte count. A leading count
        // of 10, for example, walks bytes 2 through 11.
        if (offset == -1)
        {
            offset = 2;
            end = System.BitConverter.ToUInt16(data, 0) + offset;
        }
        System.Collections.ArrayList ranges = new System.Collections.ArrayList();
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
            // These codes have no payload, so only the code byte is skipped.
            case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11:
            case 12: case 13: case 14: case 15: case 16: case 17: case 18: case 19:
            case 20: case 21: case 22:
                offset++;
                break;
            case 23:
                {
                    // Holds a length byte, then a flag byte, then the characters. A nonzero flag
                    // means two bytes per character, so length 5 takes 5*2+3 = 13 bytes with the
                    // flag set and 5+3 = 8 without it.
                    byte length = data[offset + 1];
                    if (data[offset + 2] != 0)
                    {
                        offset += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        offset += (ushort)(length + 3);
                    }
                    break;
                }
            case 25:
                // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                if (data[offset + 1] == 4)
                {
                    ushort size = System.BitConverter.ToUInt16(data, offset + 2);
                    offset += size * 2 + 6;
                }
                else
                {
                    offset += 4;
                }
                break;
            case 28: case 29:
                offset += 2;
                break;
            case 30: case 33: case 65: case 97:
            case 41: case 73: case 105:
                offset += 3;
                break;
            case 34: case 66: case 98:
                offset += 4;
                break;
            case 35: case 67: case 99:
            case 42: case 74: case 106:
            case 44: case 76: case 108:
                offset += 5;
                break;
            case 36: case 68: case 100:
                {
                    // A 16-bit row at +1 and a column byte at +3 become a one-by-one range on the
                    // workbook passed in. The token is 5 bytes in all, and byte +4 is skipped
                    // unread.
                    int row = System.BitConverter.ToUInt16(data, offset + 1);
                    int column = data[offset + 3];
                    CellRange5 range = new CellRange5(row, column, 1, 1, workbook);
                    ranges.Add(range);
                    offset += 5;
                    break;
                }
            case 37: case 69: case 101:
                {
                    int firstRow = System.BitConverter.ToUInt16(data, offset + 1);
                    int lastRow = System.BitConverter.ToUInt16(data, offset + 3);
                    int firstColumn = data[offset + 5];
                    int lastColumn = data[offset + 7];
                    // The bounds are inclusive, so rows 2 to 5 and columns 1 to 1 give a height of
                    // 4 and a width of 1. Only the low byte of each column is read, at +5 and +7.
                    CellRange5 range = new CellRange5(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, workbook);
                    ranges.Add(range);
                    offset += 9;
                    break;
                }
            case 38: case 70: case 102:
            case 39: case 71: case 103:
            case 40: case 72: case 104:
            case 60: case 92: case 124:
                offset += 7;
                break;
            case 32: case 64: case 96:
                offset += 8;
                break;
            case 31:
            case 43: case 75: case 107:
            case 45: case 77: case 109:
                offset += 9;
                break;
            // These 7-byte tokens are skipped without adding a range.
            case 57: case 89: case 121:
                offset += 7;
                break;
            case 58: case 90: case 122:
                {
                    int reference = System.BitConverter.ToUInt16(data, offset + 1);
                    // The 16-bit reference is turned into a sheet index through the context. If
                    // that index is negative or not below context.Count, no range is added, but
                    // the 7 bytes are still skipped so the next token is read at the right place.
                    int sheetIndex = context.ᜋ().ᜀ(context, reference);
                    if (sheetIndex >= 0 && sheetIndex < context.Count)
                    {
                        int row = System.BitConverter.ToUInt16(data, offset + 3);
                        int column = data[offset + 5];
                        CellRange5 range = new CellRange5(row, column, 1, 1, context.ᜊ(sheetIndex).gvx());
                        ranges.Add(range);
                    }
                    offset += 7;
                    break;
                }
            case 59: case 91: case 123:
                {
                    int reference = System.BitConverter.ToUInt16(data, offset + 1);
                    int sheetIndex = context.ᜋ().ᜀ(context, reference);
                    if (sheetIndex >= 0 && sheetIndex < context.Count)
                    {
                        int firstRow = System.BitConverter.ToUInt16(data, offset + 3);
                        int lastRow = System.BitConverter.ToUInt16(data, offset + 5);
                        int firstColumn = data[offset + 7];
                        int lastColumn = data[offset + 9];
                        // Same area layout as the codes above, moved two bytes further on by the
                        // reference, and built on the resolved sheet instead of the workbook.
                        CellRange5 range = new CellRange5(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, context.ᜊ(sheetIndex).gvx());
                        ranges.Add(range);
                    }
                    offset += 11;
                    break;
                }
            case 61: case 93: case 125:
                offset += 11;
                break;
            // An unknown code stops the walk at once, and only the ranges gathered so far are
            // returned.
            default:
                return ranges;
            }
        }
        return ranges;
    }

    /// <summary>
    /// Rewrites name indexes in place inside the same token stream, using nameMap to map old
    /// zero-based indexes to new ones. The size table matches CollectReferencedRanges, with codes 1
    /// and 2 added as 5-byte tokens. Only the 35 and 57 code families are changed.
    /// </summary>
    internal static void RemapNameIndexes(byte[] data, int offset, int end, System.Collections.Hashtable nameMap, WorkbookContext4 context)
    {
        // With no mapping there is nothing to rewrite, so the buffer is left alone and not
        // scanned.
        if (nameMap == null || nameMap.Count == 0)
        {
            return;
        }
        if (offset == -1)
        {
            offset = 2;
            end = System.BitConverter.ToUInt16(data, 0) + offset;
        }
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
            case 1: case 2:
                offset += 5;
                break;
            case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11:
            case 12: case 13: case 14: case 15: case 16: case 17: case 18: case 19:
            case 20: case 21: case 22:
                offset++;
                break;
            case 23:
                {
                    byte length = data[offset + 1];
                    if (data[offset + 2] != 0)
                    {
                        offset += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        offset += (ushort)(length + 3);
                    }
                    break;
                }
            case 25:
                if (data[offset + 1] == 4)
                {
                    ushort size = System.BitConverter.ToUInt16(data, offset + 2);
                    offset += size * 2 + 6;
                }
                else
                {
                    offset += 4;
                }
                break;
            case 28: case 29:
                offset += 2;
                break;
            case 30: case 33: case 65: case 97:
            case 41: case 73: case 105:
                offset += 3;
                break;
            case 34: case 66: case 98:
                offset += 4;
                break;
            case 35: case 67: case 99:
                {
                    // The stored index is one-based, so it is made zero-based to look it up and
                    // one-based again when written back. A stored 4 looks up key 3; if 3 maps to
                    // 7, the bytes become 8.
                    int nameIndex = System.BitConverter.ToUInt16(data, offset + 1) - 1;
                    // An index missing from the map gives null and stays as it is. A mapping to
                    // itself or to a negative value is also left alone.
                    if (nameMap[nameIndex] != null)
                    {
                        int newIndex = (int)nameMap[nameIndex];
                        if (newIndex != nameIndex && newIndex >= 0)
                        {
                            // GetBytes and ToUInt16 use the same byte order, so the two bytes
                            // written here read back as the new index.
                            System.Array.Copy(System.BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, offset + 1, 2);
                        }
                    }
                    offset += 5;
                    break;
                }
            case 36: case 68: case 100:
            case 42: case 74: case 106:
            case 44: case 76: case 108:
                offset += 5;
                break;
            case 38: case 70: case 102:
            case 39: case 71: case 103:
            case 40: case 72: case 104:
            case 58: case 90: case 122:
            case 60: case 92: case 124:
                offset += 7;
                break;
            case 32: case 64: case 96:
                offset += 8;
                break;
            case 31:
            case 37: case 69: case 101:
            case 43: case 75: case 107:
            case 45: case 77: case 109:
                offset += 9;
                break;
            case 57: case 89: case 121:
                {
                    // In this layout the reference sits at +1 and the name index at +3, the other
                    // way round from the 35 family.
                    int nameIndex = System.BitConverter.ToUInt16(data, offset + 3) - 1;
                    int reference = System.BitConverter.ToUInt16(data, offset + 1);
                    // The name is remapped only when the reference, resolved by ᜋ().ᜃ, equals
                    // context.juu(). Any other reference leaves the index unchanged.
                    if (nameMap[nameIndex] != null && context.ᜋ().ᜃ(reference) == context.juu())
                    {
                        int newIndex = (int)nameMap[nameIndex];
                        if (newIndex != nameIndex && newIndex >= 0)
                        {
                            // The new one-based index goes back at +3, where it was read. The
                            // reference at +1 is left unchanged.
                            System.Array.Copy(System.BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, offset + 3, 2);
                        }
                    }
                    offset += 7;
                    break;
                }
            // Both families take 11 bytes here and carry nothing to remap.
            case 59: case 91: case 123:
            case 61: case 93: case 125:
                offset += 11;
                break;
            // An unknown code ends the rewrite without an error, so any later bytes keep their old
            // indexes.
            default:
                return;
            }
        }
    }
}
