/*
 * Rewrites the sheet and name indexes stored inside a token byte stream, changing the buffer in
 * place. Each method walks the stream token by token, moving forward by a fixed or computed length
 * chosen by the token byte. RemapSheetIndexes swaps sheet indexes through sheetMap, or writes
 * defaultIndex for unmapped ones. CopyFormulaReferences also handles name tokens, and when source
 * and target have different row collections it copies names across and records them in nameMap. An
 * unknown token ends either walk: the first returns quietly, the second returns false, as it also
 * does when a reference cannot be carried over.
 */
using System;
using System.Collections;

internal partial class BinaryDecoder
{
    /// <summary>
    /// Only tokens 57/89/121, 58/90/122 and 59/91/123 are rewritten here; every other known token
    /// is skipped by its length. The walk stops at end, so a length that overshoots simply finishes
    /// the loop.
    /// </summary>
    internal static void RemapSheetIndexes(
        Hashtable sheetMap,
        bool keepUnmapped,
        int defaultIndex,
        int position,
        int end,
        byte[] data)
    {
        // A position of -1 means the buffer starts with a 4-byte length prefix; for example, a
        // prefix of 10 sets position 4 and end 14.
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
                case 1:
                case 2:
                    position += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9:
                case 10: case 11: case 12: case 13: case 14: case 15: case 16:
                case 17: case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                    // Token 23 carries a 16-bit count of two-byte units after its id; a count of 3
                    // advances 3*2+3 = 9 bytes.
                    position += BitConverter.ToUInt16(data, position + 1) * 2 + 3;
                    break;
                case 25:
                    // The length is computed because token 25 varies in size; see
                    // GetAttributeLength.
                    position += GetAttributeLength(data, position);
                    break;
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                    position += 5;
                    break;
                case 36: case 68: case 100:
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    position += 7;
                    break;
                case 31:
                // These are skipped here without remapping, unlike CopyFormulaReferences, which
                // remaps them.
                case 60: case 92: case 124:
                    position += 9;
                    break;
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    position += 13;
                    break;
                case 32: case 64: case 96:
                case 61: case 93: case 125:
                    position += 15;
                    break;
                case 57: case 89: case 121:
                    RemapIndex(sheetMap, keepUnmapped, defaultIndex, data, position);
                    position += 7;
                    break;
                case 58: case 90: case 122:
                    RemapIndex(sheetMap, keepUnmapped, defaultIndex, data, position);
                    position += 9;
                    break;
                case 59: case 91: case 123:
                    RemapIndex(sheetMap, keepUnmapped, defaultIndex, data, position);
                    position += 15;
                    break;
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Returns true only when the walk reaches end with every reference carried over; tokens
    /// already rewritten before a false return stay changed in data. Both maps are read and nameMap
    /// is also added to, so later tokens that refer to the same name reuse the first copy.
    /// </summary>
    internal static bool CopyFormulaReferences(Hashtable sheetMap, Hashtable nameMap,
        WorksheetRecord source, WorksheetRecord target, Hashtable sheetLookup, int defaultIndex,
        int position, int end, byte[] data)
    {
        RowCollection sourceRows = source.GetRows();
        RowCollection targetRows = target.GetRows();
        // Compared as objects so any operator on RowCollection is bypassed; the same instance
        // means nothing has to be copied across.
        bool differentBook = !((object)sourceRows == (object)targetRows);

        if (position == -1)
        {
            position = 4;
            end = position + BitConverter.ToInt32(data, 0);
        }

        while (position < end)
        {
            byte token = data[position];
            int index;
            switch (token)
            {
                case 1:
                case 2:
                    position += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9:
                case 10: case 11: case 12: case 13: case 14: case 15: case 16:
                case 17: case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                    position += BitConverter.ToUInt16(data, position + 1) * 2 + 3;
                    break;
                case 25:
                    position += GetAttributeLength(data, position);
                    break;
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                    {
                        // The stored name index is 1-based and nameMap uses 0-based keys; a stored
                        // 3 looks up key 2, and a mapping of 2 to 5 writes back 6.
                        int nameIndex = BitConverter.ToUInt16(data, position + 1) - 1;
                        int newName = nameIndex + 1;
                        if (nameMap[nameIndex] != null)
                        {
                            newName = (int)nameMap[nameIndex] + 1;
                        }
                        else if (differentBook)
                        {
                            // Copying a name only happens when no mapping exists and the row
                            // collections differ.
                            AreaReference name = sourceRows.src().qfm(nameIndex);
                            if (name.ziw() != -1)
                            {
                                // A name whose ziw() result is not -1 cannot be copied, so the
                                // whole copy fails.
                                return false;
                            }
                            // The insert position defaults to the target's item count but becomes
                            // -1 when the qfk lookup on the target returns -1.
                            int insertIndex = target.GetItemCountValue();
                            if (targetRows.src().qfk(name.zik(), -1, false) == -1)
                            {
                                insertIndex = -1;
                            }
                            int added = targetRows.src().qfm(insertIndex, name.zio());
                            AreaReference copy = targetRows.src().qfm(added);
                            copy.zib(name);
                            // Recording the new index means a second token for the same name hits
                            // the mapping above instead of adding another copy.
                            nameMap.Add(nameIndex, added);
                            newName = added + 1;
                        }
                        // In the same workbook with no mapping, the stored index is written back
                        // unchanged.
                        WriteUInt16(data, position + 1, newName);
                        position += 5;
                    }
                    break;
                case 36: case 68: case 100:
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    position += 7;
                    break;
                case 31:
                    position += 9;
                    break;
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    position += 13;
                    break;
                case 32: case 64: case 96:
                    position += 15;
                    break;
                case 57: case 89: case 121:
                    // Unlike name tokens, this index is used as stored, with no 1-based shift.
                    index = BitConverter.ToUInt16(data, position + 1);
                    if (sheetMap[index] != null)
                    {
                        WriteUInt16(data, position + 1, (int)sheetMap[index]);
                    }
                    else if (differentBook)
                    {
                        int sheet = sourceRows.srz().lwg(index);
                        // A sheet equal to the source's ssc() value cannot be moved to another
                        // book, so the copy fails.
                        if (sourceRows.ssc() == sheet)
                        {
                            return false;
                        }
                        index = OffsetCalculator2.jue(index, sourceRows, targetRows, sheetMap, sheetLookup);
                        // For this token a failed lookup aborts with false, whereas
                        // RemapWithLookup falls back to defaultIndex.
                        if (index == -1)
                        {
                            return false;
                        }
                        WriteUInt16(data, position + 1, index);
                    }
                    position += 7;
                    break;
                case 58: case 90: case 122:
                case 60: case 92: case 124:
                    // The index is rewritten in data before position moves past the token.
                    RemapWithLookup(sheetMap, sheetLookup, sourceRows, targetRows, differentBook, defaultIndex, data, position);
                    position += 9;
                    break;
                case 59: case 91: case 123:
                case 61: case 93: case 125:
                    RemapWithLookup(sheetMap, sheetLookup, sourceRows, targetRows, differentBook, defaultIndex, data, position);
                    position += 15;
                    break;
                default:
                    // An unknown token means the remaining lengths cannot be trusted, so the walk
                    // reports failure.
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Three outcomes: a mapped index is replaced, an unmapped one becomes defaultIndex unless
    /// keepUnmapped is set, and otherwise the bytes are left untouched.
    /// </summary>
    private static void RemapIndex(Hashtable sheetMap, bool keepUnmapped, int defaultIndex, byte[] data, int position)
    {
        int index = BitConverter.ToUInt16(data, position + 1);
        if (sheetMap[index] != null)
        {
            WriteUInt16(data, position + 1, (int)sheetMap[index]);
        }
        else if (!keepUnmapped)
        {
            WriteUInt16(data, position + 1, defaultIndex);
        }
    }

    /// <summary>
    /// In the same book an unmapped index is kept; across books it is looked up with jue, and a
    /// result of -1 becomes defaultIndex, so this path never fails the copy.
    /// </summary>
    private static void RemapWithLookup(Hashtable sheetMap, Hashtable sheetLookup, RowCollection sourceRows,
        RowCollection targetRows, bool differentBook, int defaultIndex, byte[] data, int position)
    {
        int index = BitConverter.ToUInt16(data, position + 1);
        if (sheetMap[index] != null)
        {
            WriteUInt16(data, position + 1, (int)sheetMap[index]);
        }
        else if (differentBook)
        {
            index = OffsetCalculator2.jue(index, sourceRows, targetRows, sheetMap, sheetLookup);
            if (index == -1)
            {
                index = defaultIndex;
            }
            WriteUInt16(data, position + 1, index);
        }
    }

    /// <summary>
    /// When the byte after the token is 4, a 16-bit count at position+2 sets the size: a count of 2
    /// gives 2*2+6 = 10 bytes. Any other value gives a fixed 4 bytes.
    /// </summary>
    private static int GetAttributeLength(byte[] data, int position)
    {
        if (data[position + 1] == 4)
        {
            return BitConverter.ToUInt16(data, position + 2) * 2 + 6;
        }
        return 4;
    }

    private static void WriteUInt16(byte[] data, int offset, int value)
    {
        // The cast to ushort keeps the low 16 bits, so 70000 is stored as 4464 and -1 as 65535;
        // BitConverter reads and writes in the same machine byte order.
        Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, offset, 2);
    }
}
