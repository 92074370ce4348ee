/*
 * Three scanners walk the same byte-coded token stream, reading one id byte per token and
 * advancing by a length that is either fixed for that id or read from the token itself. They
 * differ only in what ends the scan early. ValidateEntries checks name and sheet-reference tokens
 * against the caller's hashtables, ValidateEntriesWithContext stops at the first sheet-reference
 * token of any kind, and ValidateEntriesAt looks for a single name index. Each returns false at
 * the end of the range or at the first id it has no case for. Passing -1 as the offset makes the
 * stream self-describing through a two-byte length prefix.
 */
using System;
using System.Collections;

internal partial class InstructionPatcher
{
    /// <summary>
    /// Returns true at the first name token whose 0-based index maps to true in names, or at the
    /// first sheet-reference token whose two-byte index at position + 1 is a key with a non-null
    /// value in sheets.
    /// </summary>
    internal static bool ValidateEntries(byte[] data, int offset, int end, Workbook2 workbook, Hashtable sheets, Hashtable names)
    {
        int position = offset;
        // An offset of -1 means data begins with a two-byte body length and the body follows it,
        // so a prefix of 10 gives position 2 and end 12; the end argument is then ignored.
        if (position == -1)
        {
            position = 2;
            end = BitConverter.ToUInt16(data, 0) + 2;
        }
        // Each case must advance by the token's full length, or the next id would be read from
        // inside a token's payload.
        while (position < end)
        {
            switch (data[position])
            {
                case 1:
                    position += 5;
                    break;
                // Ids 3 to 22 are single-byte tokens with no payload.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                    {
                        byte length = data[position + 1];
                        // The third byte selects two bytes per character: length 5 gives 13 bytes
                        // with the flag set and 8 without, counting the id, length and flag bytes.
                        if (data[position + 2] != 0)
                        {
                            position += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            position += (ushort)(length + 3);
                        }
                        break;
                    }
                case 25:
                    // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                    // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                    if (data[position + 1] == 4)
                    {
                        // For example, a count of 3 gives 3 * 2 + 6 = 12 bytes.
                        position += BitConverter.ToUInt16(data, position + 2) * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                case 28: case 29:
                    position += 2;
                    break;
                // Most groups below hold ids that differ by 32 or 64 and share one payload size,
                // so a single case list covers each family.
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    position += 3;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 36: case 42: case 44: case 68: case 74: case 76: case 100: case 106: case 108:
                    position += 5;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                    position += 7;
                    break;
                case 32: case 64: case 96:
                    position += 8;
                    break;
                case 31: case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
                    position += 9;
                    break;
                case 35: case 67: case 99:
                    {
                        // The stored index is 1-based, so a stored 1 becomes key 0 here and a
                        // stored 0 becomes -1, which is looked up like any other key.
                        int nameIndex = BitConverter.ToUInt16(data, position + 1) - 1;
                        // A missing key yields null from the Hashtable, so only names recorded as
                        // true stop the scan; a name stored as false lets it continue.
                        if (names[nameIndex] != null && (bool)names[nameIndex])
                        {
                            return true;
                        }
                        position += 5;
                        break;
                    }
                case 57: case 58: case 60: case 89: case 90: case 92: case 121: case 122: case 124:
                    {
                        // Only the presence of a non-null value for the key matters here; the
                        // value itself is never inspected.
                        int sheetIndex = BitConverter.ToUInt16(data, position + 1);
                        if (sheets[sheetIndex] != null)
                        {
                            return true;
                        }
                        position += 7;
                        break;
                    }
                // The same sheet check as the group above, applied to the 11-byte forms.
                case 59: case 61: case 91: case 93: case 123: case 125:
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, position + 1);
                        if (sheets[sheetIndex] != null)
                        {
                            return true;
                        }
                        position += 11;
                        break;
                    }
                default:
                    // An id with no case ends the scan with false, so any matching token after it
                    // is never seen.
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true as soon as any id in the ranges 57 to 61, 89 to 93 or 121 to 125 appears,
    /// without reading its contents; the sheets and names tables play no part here.
    /// </summary>
    internal static bool ValidateEntriesWithContext(byte[] data, int offset, int end, Workbook2 workbook)
    {
        int position = offset;
        if (position == -1)
        {
            position = 2;
            end = BitConverter.ToUInt16(data, 0) + 2;
        }
        while (position < end)
        {
            switch (data[position])
            {
                case 1:
                    position += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                    {
                        byte length = data[position + 1];
                        if (data[position + 2] != 0)
                        {
                            position += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            position += (ushort)(length + 3);
                        }
                        break;
                    }
                case 25:
                    if (data[position + 1] == 4)
                    {
                        position += BitConverter.ToUInt16(data, position + 2) * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                case 28: case 29:
                    position += 2;
                    break;
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    position += 3;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                // Ids 35, 67 and 99 join the 5-byte group because names are not checked in this
                // scan.
                case 35: case 36: case 42: case 44: case 67: case 68: case 74: case 76: case 99: case 100: case 106: case 108:
                    position += 5;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                    position += 7;
                    break;
                case 32: case 64: case 96:
                    position += 8;
                    break;
                case 31: case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
                    position += 9;
                    break;
                // No lengths are needed for these ids, because reaching any of them ends the scan.
                case 57: case 58: case 59: case 60: case 61:
                case 89: case 90: case 91: case 92: case 93:
                case 121: case 122: case 123: case 124: case 125:
                    return true;
                default:
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true when a name token refers to targetIndex, compared 0-based. Sheet-reference
    /// tokens are only skipped.
    /// </summary>
    internal static bool ValidateEntriesAt(byte[] data, int offset, int end, int targetIndex)
    {
        int position = offset;
        if (position == -1)
        {
            position = 2;
            end = BitConverter.ToUInt16(data, 0) + 2;
        }
        while (position < end)
        {
            switch (data[position])
            {
                case 1:
                    position += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                    {
                        byte length = data[position + 1];
                        if (data[position + 2] != 0)
                        {
                            position += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            position += (ushort)(length + 3);
                        }
                        break;
                    }
                case 25:
                    if (data[position + 1] == 4)
                    {
                        position += BitConverter.ToUInt16(data, position + 2) * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                case 28: case 29:
                    position += 2;
                    break;
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    position += 3;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 36: case 42: case 44: case 68: case 74: case 76: case 100: case 106: case 108:
                    position += 5;
                    break;
                // Ids 58 and 60, and their +32 and +64 forms, are skipped at 7 bytes without
                // reading their index, unlike 57, 89 and 121 below.
                case 38: case 39: case 70: case 71: case 102: case 103:
                case 40: case 58: case 60: case 72: case 90: case 92: case 104: case 122: case 124:
                    position += 7;
                    break;
                case 32: case 64: case 96:
                    position += 8;
                    break;
                case 31: case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
                    position += 9;
                    break;
                // The 11-byte sheet-reference forms are skipped, and their contents are never
                // compared.
                case 59: case 61: case 91: case 93: case 123: case 125:
                    position += 11;
                    break;
                case 35: case 67: case 99:
                    {
                        // The name index is stored 1-based, so a stored value of 4 matches a
                        // targetIndex of 3.
                        int nameIndex = BitConverter.ToUInt16(data, position + 1) - 1;
                        if (nameIndex == targetIndex)
                        {
                            return true;
                        }
                        position += 5;
                        break;
                    }
                case 57: case 89: case 121:
                    {
                        // In these 7-byte tokens the name index sits after a two-byte field at
                        // position + 1, and it is compared 0-based like the plain name tokens
                        // above.
                        int nameIndex = BitConverter.ToUInt16(data, position + 3) - 1;
                        if (nameIndex == targetIndex)
                        {
                            return true;
                        }
                        position += 7;
                        break;
                    }
                default:
                    return false;
            }
        }
        return false;
    }
}
