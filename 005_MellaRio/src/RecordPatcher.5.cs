/*
 * Walks a stream of one-byte token codes, each followed by a fixed or counted payload, and
 * rewrites in place the 16-bit indexes stored right after certain codes. PatchInstructions only
 * remaps those indexes through indexMap, using defaultIndex for unmapped ones when asked.
 * TryPatchBranches also remaps name indexes through nameMap. When the two sheets belong to
 * different workbooks, it also creates missing names in the target book, resolves unmapped indexes
 * through RangeValueResolver, and returns false when a token cannot be carried over. Both stop at
 * the first unknown code; nameMap is extended as names are added.
 */
using System;
using System.Collections;

internal partial class RecordPatcher
{
    /// <summary>
    /// Steps offset forward by each token's size until it reaches end, so every size below must
    /// match the stream layout or later tokens are misread. An unknown code ends the walk silently
    /// and leaves the rest of the stream untouched. Codes that differ by 32 or 64 (such as 36, 68
    /// and 100) share their low five bits and are sized alike.
    /// </summary>
    internal static void PatchInstructions(Hashtable indexMap, bool keepUnmapped, int defaultIndex, int offset, int end, byte[] data)
    {
        int index;
        byte token;
        byte attribute;
        int count;
        ushort length;
        // An offset of -1 means data holds a whole stream: its first four bytes give the length
        // and tokens start right after them, so a length of 20 sets end to 24.
        if (offset == -1)
        {
            offset = 4;
            end = offset + BitConverter.ToInt32(data, 0);
        }
        while (offset < end)
        {
            token = data[offset];
            switch (token)
            {
                case 1: case 2:
                case 36: case 68: case 100:
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    offset += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 23:
                    // Counted payload of two bytes per entry, plus one byte for the code and two
                    // for the count, so a count of 5 skips 13 bytes.
                    count = BitConverter.ToUInt16(data, offset + 1);
                    offset += count * 2 + 3;
                    break;
                case 25:
                    attribute = data[offset + 1];
                    // Attribute 4 carries a count of two-byte entries after a six-byte header, so
                    // a length of 3 skips 12 bytes; every other attribute takes four bytes.
                    if (attribute == 4)
                    {
                        length = BitConverter.ToUInt16(data, offset + 2);
                        offset += length * 2 + 6;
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
                    offset += 5;
                    break;
                case 31:
                case 60: case 92: case 124:
                    offset += 9;
                    break;
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    offset += 13;
                    break;
                case 32: case 64: case 96:
                case 61: case 93: case 125:
                    offset += 15;
                    break;
                case 57: case 89: case 121:
                case 58: case 90: case 122:
                case 59: case 91: case 123:
                    index = BitConverter.ToUInt16(data, offset + 1);
                    // Hashtable returns null for a missing key, which marks the index as unmapped;
                    // mapped values must be boxed ints for the cast below.
                    if (indexMap[index] != null)
                    {
                        index = (int)indexMap[index];
                        // Writes the new index over the two bytes after the code, in the same
                        // BitConverter byte order used to read it; the ushort cast keeps only the
                        // low 16 bits.
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
                    }
                    else if (!keepUnmapped)
                    {
                        // Unmapped indexes keep their stored value unless keepUnmapped is false,
                        // in which case defaultIndex replaces them.
                        index = defaultIndex;
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
                    }
                    // Size follows the low five bits: 57 & 0x1F is 25 (7 bytes), 58 gives 26 (9
                    // bytes), and 59 gives 27, which falls to the default of 15.
                    switch (token & 0x1F)
                    {
                        case 25:
                            offset += 7;
                            break;
                        case 26:
                            offset += 9;
                            break;
                        default:
                            offset += 15;
                            break;
                    }
                    break;
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Returns true when the walk reaches end, and false on an unknown code or a reference that
    /// cannot be moved to the target book. A false result leaves data partly rewritten and nameMap
    /// possibly holding names added before the failure.
    /// </summary>
    internal static bool TryPatchBranches(Hashtable indexMap, Hashtable nameMap, Worksheet2 sourceSheet, Worksheet2 targetSheet, Hashtable externalMap, int defaultIndex, int offset, int end, byte[] data)
    {
        int index;
        int nameIndex;
        int newNameIndex;
        CellReference4 name;
        int sheetIndex;
        int bookIndex;
        byte token;
        byte attribute;
        Workbook2 sourceBook;
        Workbook2 targetBook;
        bool differentBooks;
        int count;
        ushort length;
        int newIndex;
        CellReference4 newName;
        sourceBook = sourceSheet.loe();
        targetBook = targetSheet.loe();
        // Cross-book handling below runs only when the loe() results of the two sheets are
        // different objects; otherwise unmapped indexes are written back as stored.
        differentBooks = !ReferenceEquals(sourceBook, targetBook);
        if (offset == -1)
        {
            offset = 4;
            end = offset + BitConverter.ToInt32(data, 0);
        }
        while (offset < end)
        {
            token = data[offset];
            switch (token)
            {
                case 1: case 2:
                case 36: case 68: case 100:
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    offset += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 23:
                    count = BitConverter.ToUInt16(data, offset + 1);
                    offset += count * 2 + 3;
                    break;
                case 25:
                    attribute = data[offset + 1];
                    if (attribute == 4)
                    {
                        length = BitConverter.ToUInt16(data, offset + 2);
                        offset += length * 2 + 6;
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
                // Unlike PatchInstructions, codes 60, 92, 124 and 61, 93, 125 are not skipped here
                // but remapped with the 58 group below.
                case 31:
                    offset += 9;
                    break;
                case 32: case 64: case 96:
                    offset += 15;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                case 35: case 67: case 99:
                    // The stored name index is one-based, while nameMap keys and qqj lookups are
                    // zero-based: a stored 8 looks up key 7 and is written back as the mapped
                    // value plus one.
                    nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
                    newNameIndex = nameIndex + 1;
                    if (nameMap[nameIndex] != null)
                    {
                        newNameIndex = (int)nameMap[nameIndex] + 1;
                    }
                    else if (differentBooks)
                    {
                        name = sourceBook.tcs().qqj(nameIndex);
                        // A name whose aaft() is not -1 cannot be copied, so the whole patch
                        // fails.
                        if (name.aaft() != -1)
                        {
                            return false;
                        }
                        // The new name takes the target sheet's lqs() value, or -1 when qqi finds
                        // no entry for aafj() in the target book.
                        sheetIndex = targetSheet.lqs();
                        if (targetBook.tcs().qqi(name.aafj(), -1, false) == -1)
                        {
                            sheetIndex = -1;
                        }
                        newIndex = targetBook.tcs().qqj(sheetIndex, name.aafl());
                        newName = targetBook.tcs().qqj(newIndex);
                        newName.aaev(name);
                        // Recording the new index makes later tokens that name the same source
                        // entry reuse it instead of adding another name.
                        nameMap.Add(nameIndex, newIndex);
                        newNameIndex = newIndex + 1;
                    }
                    // If the name is unmapped and both books are the same, the stored index is
                    // written back unchanged.
                    Array.Copy(BitConverter.GetBytes((ushort)newNameIndex), 0, data, offset + 1, 2);
                    offset += 5;
                    break;
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    offset += 13;
                    break;
                case 57: case 89: case 121:
                    index = BitConverter.ToUInt16(data, offset + 1);
                    if (indexMap[index] != null)
                    {
                        index = (int)indexMap[index];
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
                    }
                    else if (differentBooks)
                    {
                        // An index whose mfa() result equals the source book's tdw() makes the
                        // patch fail; any other goes through ResolveCellIndex, where a result of
                        // -1 also fails.
                        bookIndex = sourceBook.tds().mfa(index);
                        if (sourceBook.tdw() == bookIndex)
                        {
                            return false;
                        }
                        index = RangeValueResolver.ResolveCellIndex(index, sourceBook, targetBook, indexMap, externalMap);
                        if (index == -1)
                        {
                            return false;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
                    }
                    offset += 7;
                    break;
                case 58: case 60: case 90: case 92: case 122: case 124:
                case 59: case 61: case 91: case 93: case 123: case 125:
                    index = BitConverter.ToUInt16(data, offset + 1);
                    if (indexMap[index] != null)
                    {
                        index = (int)indexMap[index];
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
                    }
                    else if (differentBooks)
                    {
                        // In this group a failed resolve falls back to defaultIndex instead of
                        // failing the patch.
                        index = RangeValueResolver.ResolveCellIndex(index, sourceBook, targetBook, indexMap, externalMap);
                        if (index == -1)
                        {
                            index = defaultIndex;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
                    }
                    // Even codes in this group take 9 bytes and odd ones take 15: 58 and 60
                    // advance 9, while 59 and 61 advance 15.
                    offset += (token & 1) == 0 ? 9 : 15;
                    break;
                default:
                    return false;
            }
        }
        return true;
    }
}
