/*
 * Three scanners walk a byte stream of one-byte tokens, each followed by a fixed or self-described
 * number of bytes, and stop at the first token that passes their test. They step over tokens with
 * nearly the same size table and share one start rule: an offset of -1 means the stream opens with
 * its own 16-bit length. ValidateSection asks whether a token's index is flagged in flaggedNames
 * or present in sheetRefs, ValidateEntry whether any token from the 57–61 groups occurs, and
 * ValidateBlock whether a token refers to one given name index. A token value outside the table
 * ends the walk with false.
 */
using System;
using System.Collections;

internal partial class RecordParser
{
    /// <summary>
    /// Returns true on the first name token whose index is flagged true in flaggedNames, or on the
    /// first token from the 57–61 groups whose index is a key in sheetRefs; otherwise false.
    /// </summary>
    internal static bool ValidateSection(byte[] data, int offset, int end, WorkbookContext4 context, Hashtable sheetRefs, Hashtable flaggedNames)
    {
        int pos = offset;
        // With -1 the stream is self-sized: if the first two bytes read by BitConverter give 6,
        // tokens are read from position 2 up to, but not including, 8.
        if (pos == -1)
        {
            pos = 2;
            end = BitConverter.ToUInt16(data, 0) + 2;
        }

        // Reused by each index-bearing token; it is not carried from one token to the next.
        int sheetIndex = 0;
        // A step that jumps past end also ends the loop, and the result is then false; a stream
        // cut off mid-token makes the array or BitConverter reads throw instead.
        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 1:
                    // Token 1 is stepped over by 5 bytes here but by 4 in ValidateEntry, so the
                    // same stream can be walked differently by each method.
                    pos += 5;
                    break;
                // These twenty token values carry no operand bytes.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    pos++;
                    break;
                case 23:
                {
                    // The second byte is a length and the third a flag; a non-zero flag doubles
                    // the length, so length 4 steps 11 bytes with the flag set and 7 without.
                    byte length = data[pos + 1];
                    if (data[pos + 2] != 0)
                        pos += (ushort)(length * 2 + 3);
                    else
                        pos += (ushort)(length + 3);
                    break;
                }
                case 25:
                {
                    byte attribute = data[pos + 1];
                    // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                    // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                    if (attribute == 4)
                        pos += BitConverter.ToUInt16(data, pos + 2) * 2 + 6;
                    else
                        pos += 4;
                    break;
                }
                case 28: case 29:
                    pos += 2;
                    break;
                case 30: case 33: case 65: case 97:
                    pos += 3;
                    break;
                case 31:
                    pos += 9;
                    break;
                // Values 32 apart, such as 32, 64 and 96, form one group and are stepped the same
                // way.
                case 32: case 64: case 96:
                    pos += 8;
                    break;
                case 34: case 66: case 98:
                    pos += 4;
                    break;
                case 35: case 67: case 99:
                {
                    // The 16-bit operand is one-based and is turned into a zero-based key: operand
                    // bytes giving 3 look up key 2.
                    int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
                    // A missing key yields null and is skipped; a present entry must be a bool or
                    // the cast throws.
                    if (flaggedNames[nameIndex] != null && (bool)flaggedNames[nameIndex])
                        return true;
                    pos += 5;
                    break;
                }
                case 36: case 68: case 100:
                    pos += 5;
                    break;
                case 37: case 69: case 101:
                    pos += 9;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                    pos += 7;
                    break;
                case 41: case 73: case 105:
                    pos += 3;
                    break;
                case 42: case 74: case 106:
                    pos += 5;
                    break;
                case 43: case 75: case 107:
                    pos += 9;
                    break;
                case 44: case 76: case 108:
                    pos += 5;
                    break;
                case 45: case 77: case 109:
                    pos += 9;
                    break;
                case 57: case 89: case 121:
                case 58: case 90: case 122:
                case 60: case 92: case 124:
                    // The operand is looked up as an int key, and any non-null entry counts as a
                    // match, whatever its value.
                    sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                    if (sheetRefs[sheetIndex] != null)
                        return true;
                    pos += 7;
                    break;
                case 59: case 91: case 123:
                case 61: case 93: case 125:
                    // These groups carry the same index operand as the 7-byte groups above but
                    // occupy 11 bytes.
                    sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                    if (sheetRefs[sheetIndex] != null)
                        return true;
                    pos += 11;
                    break;
                // An unknown token stops the walk, since its size cannot be known, and reports no
                // match.
                default:
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Reports true as soon as a token from the 57–61 groups appears, without reading its operands;
    /// context plays no part in the result.
    /// </summary>
    internal static bool ValidateEntry(byte[] data, int offset, int end, WorkbookContext4 context)
    {
        int pos = offset;
        if (pos == -1)
        {
            pos = 2;
            // Same self-sized start as ValidateSection: end is the stored length plus the two
            // length bytes.
            end = BitConverter.ToUInt16(data, 0) + 2;
        }

        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 1:
                    pos += 4;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    pos++;
                    break;
                // Token 23 is stepped exactly as in ValidateSection, so both walks stay aligned
                // over it.
                case 23:
                {
                    byte length = data[pos + 1];
                    if (data[pos + 2] != 0)
                        pos += (ushort)(length * 2 + 3);
                    else
                        pos += (ushort)(length + 3);
                    break;
                }
                case 25:
                {
                    byte attribute = data[pos + 1];
                    // With attribute 4 and a count of 3, the step is 3 * 2 + 6 = 12 bytes.
                    if (attribute == 4)
                        pos += BitConverter.ToUInt16(data, pos + 2) * 2 + 6;
                    else
                        pos += 4;
                    break;
                }
                case 28: case 29:
                    pos += 2;
                    break;
                case 30: case 33: case 65: case 97:
                    pos += 3;
                    break;
                case 31:
                    pos += 9;
                    break;
                case 32: case 64: case 96:
                    pos += 8;
                    break;
                case 34: case 66: case 98:
                    pos += 4;
                    break;
                // Name tokens are only stepped over here; their index is not examined.
                case 35: case 67: case 99:
                    pos += 5;
                    break;
                case 36: case 68: case 100:
                    pos += 5;
                    break;
                case 37: case 69: case 101:
                    pos += 9;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                    pos += 7;
                    break;
                case 41: case 73: case 105:
                    pos += 3;
                    break;
                case 42: case 74: case 106:
                    pos += 5;
                    break;
                case 43: case 75: case 107:
                    pos += 9;
                    break;
                case 44: case 76: case 108:
                    pos += 5;
                    break;
                case 45: case 77: case 109:
                    pos += 9;
                    break;
                case 57: case 89: case 121:
                case 58: case 90: case 122:
                case 59: case 91: case 123:
                case 60: case 92: case 124:
                case 61: case 93: case 125:
                    // Presence alone decides the result, so any earlier unknown token makes this
                    // unreachable for that stream.
                    return true;
                default:
                    // An unknown token ends the walk with false even if a matching group would
                    // follow it.
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true when a name token, or a token from the 57 group, refers to the given zero-based
    /// nameIndex; otherwise false.
    /// </summary>
    internal static bool ValidateBlock(byte[] data, int offset, int end, int nameIndex)
    {
        if (offset == -1)
        {
            offset = 2;
            // end is computed from the reset offset of 2, the same bound the other two methods
            // compute.
            end = BitConverter.ToUInt16(data, 0) + offset;
        }

        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 1:
                    offset += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 23:
                {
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
                    if (attribute == 4)
                        offset += BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
                    else
                        offset += 4;
                    break;
                }
                case 28: case 29:
                    offset += 2;
                    break;
                case 30: case 33: case 65: case 97:
                    offset += 3;
                    break;
                case 31:
                    offset += 9;
                    break;
                case 32: case 64: case 96:
                    offset += 8;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                case 35: case 67: case 99:
                    // Operand bytes giving 5 mean index 4, so this matches when nameIndex is 4.
                    if (BitConverter.ToUInt16(data, offset + 1) - 1 == nameIndex)
                        return true;
                    offset += 5;
                    break;
                case 36: case 68: case 100:
                    offset += 5;
                    break;
                // These three groups share one 9-byte step, as they do in the other methods, where
                // they are listed separately.
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    offset += 9;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                    offset += 7;
                    break;
                case 41: case 73: case 105:
                    offset += 3;
                    break;
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    offset += 5;
                    break;
                case 57: case 89: case 121:
                    // Here the index is read two bytes further in, at offset + 3, and is also
                    // one-based, unlike the offset + 1 read in ValidateSection.
                    if (BitConverter.ToUInt16(data, offset + 3) - 1 == nameIndex)
                        return true;
                    offset += 7;
                    break;
                // The 58 and 60 groups have the same 7-byte size as the 57 group but are never
                // matched here.
                case 58: case 90: case 122:
                case 60: case 92: case 124:
                    offset += 7;
                    break;
                // The 11-byte groups are stepped over without any index check in this method.
                case 59: case 91: case 123:
                case 61: case 93: case 125:
                    offset += 11;
                    break;
                // An unknown token ends the search with no match, as in the other two walks.
                default:
                    return false;
            }
        }
        return false;
    }
}
