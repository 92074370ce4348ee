/*
 * Walks a packed token stream in a byte array, stepping past each token by a width fixed by its
 * first byte or read from a length field, and either collects the cell references it finds or
 * rewrites index fields in place. ReadRecords turns single-cell and area tokens into CellRange3
 * objects, resolving sheet-qualified ones through the context, while UpdateIndices remaps the
 * 16-bit indices held by two token groups using a lookup table. Both methods share the same token
 * widths and must be kept in step, since one wrong width misaligns every token read after it. The
 * walk stops at the end offset or at the first token byte its switch does not list.
 */
using System;
using System.Collections;

internal partial class BinaryRecordParser
{
    /// <summary>
    /// Returns the ranges in stream order; references whose sheet cannot be resolved are skipped
    /// rather than added.
    /// </summary>
    internal static ArrayList ReadRecords(byte[] data, int offset, int end, SheetContext3 context, CellGrid grid)
    {
        // An offset of -1 means the stream carries its own 4-byte length prefix at position 0, so
        // tokens start at 4 and end is that length plus 4; a prefix of 20 makes the walk cover
        // bytes 4 to 23. Otherwise the caller's offset and exclusive end are used as given.
        if (offset == -1)
        {
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }
        ArrayList ranges = new ArrayList();
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 23:
                {
                    // The length counts two-byte characters after a 1-byte token and a 2-byte
                    // length, so a length of 5 skips 3 + 10 = 13 bytes.
                    int length = BitConverter.ToUInt16(data, offset + 1);
                    offset += length * 2 + 3;
                    break;
                }
                case 25:
                {
                    // Only sub-kind 4 carries a 16-bit count at offset+2, with two bytes per entry
                    // after a 6-byte header, so a count of 3 skips 12 bytes; every other sub-kind
                    // is a fixed 4 bytes.
                    byte kind = data[offset + 1];
                    if (kind == 4)
                    {
                        ushort size = BitConverter.ToUInt16(data, offset + 2);
                        offset += size * 2 + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                }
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
                    offset += 5;
                    break;
                case 1: case 2:
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                case 57: case 89: case 121:
                    offset += 7;
                    break;
                case 31:
                case 60: case 92: case 124:
                    offset += 9;
                    break;
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    offset += 13;
                    break;
                case 32: case 64: case 96:
                case 61: case 93: case 125:
                    offset += 15;
                    break;
                case 36: case 68: case 100:
                {
                    // The layout is token, 4-byte row and 2-byte column, 7 bytes in all; the range
                    // is one row by one column on the grid argument.
                    int row = BitConverter.ToInt32(data, offset + 1);
                    int column = ExternalReferenceFormatter.ReadUInt14(data, offset + 5);
                    CellRange3 range = new CellRange3(row, column, 1, 1, grid);
                    ranges.Add(range);
                    offset += 7;
                    break;
                }
                case 37: case 69: case 101:
                {
                    int firstRow = BitConverter.ToInt32(data, offset + 1);
                    int lastRow = BitConverter.ToInt32(data, offset + 5);
                    int firstColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 9);
                    int lastColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 11);
                    // Height and width are inclusive counts, so rows 2 through 5 give a height of
                    // 4. The 13 bytes are the token, two 4-byte rows and two 2-byte columns.
                    CellRange3 range = new CellRange3(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, grid);
                    ranges.Add(range);
                    offset += 13;
                    break;
                }
                case 58: case 90: case 122:
                {
                    int reference = BitConverter.ToUInt16(data, offset + 1);
                    // A 16-bit reference at offset+1 is turned into a sheet index, and -1 means it
                    // did not resolve; the token is still stepped over in full so the walk stays
                    // aligned.
                    int sheetIndex = context.tcx().mef(context, reference);
                    if (sheetIndex != -1)
                    {
                        int row = BitConverter.ToInt32(data, offset + 3);
                        int column = ExternalReferenceFormatter.ReadUInt14(data, offset + 7);
                        // Sheet-qualified ranges are built on the resolved sheet's grid instead of
                        // the grid argument.
                        CellRange3 range = new CellRange3(row, column, 1, 1, context.tco(sheetIndex).lnm());
                        ranges.Add(range);
                    }
                    offset += 9;
                    break;
                }
                case 59: case 91: case 123:
                {
                    int reference = BitConverter.ToUInt16(data, offset + 1);
                    int sheetIndex = context.tcx().mef(context, reference);
                    if (sheetIndex != -1)
                    {
                        int firstRow = BitConverter.ToInt32(data, offset + 3);
                        int lastRow = BitConverter.ToInt32(data, offset + 7);
                        int firstColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 11);
                        int lastColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 13);
                        CellRange3 range = new CellRange3(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, context.tco(sheetIndex).lnm());
                        ranges.Add(range);
                    }
                    offset += 15;
                    break;
                }
                // An unlisted token ends the walk early, returning the ranges gathered before it
                // without examining the remaining bytes.
                default:
                    return ranges;
            }
        }
        return ranges;
    }

    /// <summary>
    /// Changes data in place, so the caller's array holds the result; tokens outside the two
    /// remappable groups are only stepped over.
    /// </summary>
    internal static void UpdateIndices(byte[] data, int offset, int end, Hashtable indexMap, SheetContext3 context)
    {
        // With no mappings there is nothing to rewrite, so the stream is not walked at all.
        if (indexMap == null || indexMap.Count == 0)
        {
            return;
        }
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
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 23:
                {
                    int length = BitConverter.ToUInt16(data, offset + 1);
                    offset += length * 2 + 3;
                    break;
                }
                case 25:
                {
                    byte kind = data[offset + 1];
                    if (kind == 4)
                    {
                        ushort size = BitConverter.ToUInt16(data, offset + 2);
                        offset += size * 2 + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                }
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
                    // The stored index is one-based; it is made zero-based for the lookup and
                    // one-based again when written back. A stored 3 is looked up as 2, and a
                    // mapping of 2 to 0 writes 1.
                    int oldIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
                    // Lookups use a boxed int key, so the map must be keyed by int values to
                    // match; an absent key leaves the bytes untouched.
                    if (indexMap[oldIndex] != null)
                    {
                        int newIndex = (int)indexMap[oldIndex];
                        // An unchanged or negative target leaves the stored index as it is.
                        if (newIndex != oldIndex && newIndex >= 0)
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, offset + 1, 2);
                        }
                    }
                    offset += 5;
                    break;
                }
                case 1: case 2:
                case 36: case 68: case 100:
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    offset += 7;
                    break;
                case 57: case 89: case 121:
                {
                    // Here the index sits at offset+3, after a 16-bit reference at offset+1, and
                    // is remapped only when that reference resolves to the same value as
                    // context.tdb(); indices tied to other references are left alone.
                    int oldIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
                    int reference = BitConverter.ToUInt16(data, offset + 1);
                    if (indexMap[oldIndex] != null && context.tcx().mef(reference) == context.tdb())
                    {
                        int newIndex = (int)indexMap[oldIndex];
                        if (newIndex != oldIndex && newIndex >= 0)
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, offset + 3, 2);
                        }
                    }
                    offset += 7;
                    break;
                }
                // Sheet-qualified single-cell and area tokens are only stepped over here, with the
                // same 9- and 15-byte widths ReadRecords uses.
                case 31:
                case 58: case 60: case 90: case 92: case 122: case 124:
                    offset += 9;
                    break;
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    offset += 13;
                    break;
                case 32: case 64: case 96:
                case 59: case 61: case 91: case 93: case 123: case 125:
                    offset += 15;
                    break;
                // As in ReadRecords, an unlisted token stops the rewrite, so any remappable tokens
                // after it keep their old indices.
                default:
                    return;
            }
        }
    }
}
