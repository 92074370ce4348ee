/*
 * Scans a length-bounded stream of byte tokens and reports whether any token refers to something
 * of interest. Each token is stepped over by a fixed or self-described length. The three overloads
 * share the same walk and differ only in the match test. The first looks up referenced indexes in
 * the caller's sheets and names tables. The second matches any token in the 57–61 family. The
 * third compares a referenced index with one given index. Each returns true at the first match,
 * and false at the end of the range or at the first code it does not know, so false does not prove
 * the whole stream was read.
 */
using System;
using System.Collections;

internal partial class InstructionPatcher
{
    /// <summary>
    /// Returns true when a token in data[offset, end) carries a 1-based index whose names entry is
    /// boxed true, or a sheet index with any entry in sheets. Lookups use the Hashtable indexer, so
    /// a missing key reads as null and counts as no match.
    /// </summary>
    internal static bool ValidateRecord(byte[] data, int offset, int end, SheetContext3 rows, Hashtable sheets, Hashtable names)
    {
        int pos = offset;
        // An offset of -1 means data starts with a 16-bit length read by BitConverter, and the
        // tokens follow it. The scan then covers bytes 2 through length + 1; for a prefix of 10
        // the end is 12.
        if (pos == -1)
        {
            pos = 2;
            end = BitConverter.ToUInt16(data, 0) + 2;
        }
        // end is exclusive. A skip that lands on or past it ends the loop with false instead of
        // reading another token.
        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 1:
                    pos += 5;
                    break;
                // These codes have no operand, so only the code byte is consumed.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    pos++;
                    break;
                // Byte pos+1 is a character count and pos+2 a flag; a nonzero flag means two bytes
                // per character. With count 5 the token takes 5 * 2 + 3 = 13 bytes when flagged
                // and 8 when not, the 3 covering code, count and flag.
                case 23:
                {
                    byte length = data[pos + 1];
                    if (data[pos + 2] != 0)
                    {
                        pos += length * 2 + 3;
                    }
                    else
                    {
                        pos += length + 3;
                    }
                    break;
                }
                case 25:
                {
                    byte attribute = data[pos + 1];
                    if (attribute == 4)
                    {
                        // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                        // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                        ushort size = BitConverter.ToUInt16(data, pos + 2);
                        pos += size * 2 + 6;
                    }
                    else
                    {
                        pos += 4;
                    }
                    break;
                }
                case 28: case 29:
                    pos += 2;
                    break;
                case 30:
                    pos += 3;
                    break;
                case 31:
                    pos += 9;
                    break;
                // Each group lists three codes 32 apart that share one operand length, and the
                // scan treats them alike.
                case 32: case 64: case 96:
                    pos += 8;
                    break;
                case 33: case 65: case 97:
                    pos += 3;
                    break;
                case 34: case 66: case 98:
                    pos += 4;
                    break;
                case 35: case 67: case 99:
                {
                    // The stored index is 1-based, so it is lowered by one before use as a key; a
                    // stored 2 looks up key 1. A present entry must be a bool or the cast throws,
                    // and only true stops the scan.
                    int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
                    if (names[nameIndex] != null && (bool)names[nameIndex])
                    {
                        return true;
                    }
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
                {
                    // Any non-null sheets entry for the 16-bit value after the code is a match,
                    // whatever that entry holds. Tokens in this group are 7 bytes long; the next
                    // group's are 11.
                    int sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                    if (sheets[sheetIndex] != null)
                    {
                        return true;
                    }
                    pos += 7;
                    break;
                }
                case 59: case 91: case 123:
                case 61: case 93: case 125:
                {
                    int sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                    if (sheets[sheetIndex] != null)
                    {
                        return true;
                    }
                    pos += 11;
                    break;
                }
                // An unknown code stops the scan, because its length is not known and the start of
                // the next token could not be found.
                default:
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Same walk as the first overload, but with no table lookups. It returns true as soon as it
    /// reaches any code from 57 to 61 or one of their +32 and +64 variants.
    /// </summary>
    internal static bool ValidateRecord(byte[] data, int offset, int end, SheetContext3 rows)
    {
        int pos = offset;
        if (pos == -1)
        {
            pos = 2;
            end = BitConverter.ToUInt16(data, 0) + 2;
        }
        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 1:
                    pos += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    pos++;
                    break;
                case 23:
                {
                    byte length = data[pos + 1];
                    if (data[pos + 2] != 0)
                    {
                        pos += length * 2 + 3;
                    }
                    else
                    {
                        pos += length + 3;
                    }
                    break;
                }
                case 25:
                {
                    byte attribute = data[pos + 1];
                    if (attribute == 4)
                    {
                        ushort size = BitConverter.ToUInt16(data, pos + 2);
                        pos += size * 2 + 6;
                    }
                    else
                    {
                        pos += 4;
                    }
                    break;
                }
                case 28: case 29:
                    pos += 2;
                    break;
                case 30:
                    pos += 3;
                    break;
                case 31:
                    pos += 9;
                    break;
                case 32: case 64: case 96:
                    pos += 8;
                    break;
                case 33: case 65: case 97:
                    pos += 3;
                    break;
                case 34: case 66: case 98:
                    pos += 4;
                    break;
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
                // Reaching one of these codes is enough. Their operands are never read, so the
                // sizes of these tokens play no part here.
                case 57: case 89: case 121:
                case 58: case 90: case 122:
                case 59: case 91: case 123:
                case 60: case 92: case 124:
                case 61: case 93: case 125:
                    return true;
                default:
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Looks for one specific 0-based nameIndex. It matches against the 1-based index in 35/67/99
    /// tokens, or the one at offset + 3 in 57/89/121 tokens. The offset parameter itself is
    /// advanced as the cursor.
    /// </summary>
    internal static bool ValidateRecord(byte[] data, int offset, int end, int nameIndex)
    {
        if (offset == -1)
        {
            offset = 2;
            // end is computed after offset is set to 2, so it equals length + 2 as in the other
            // overloads.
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
                    {
                        offset += length * 2 + 3;
                    }
                    else
                    {
                        offset += length + 3;
                    }
                    break;
                }
                case 25:
                {
                    byte attribute = data[offset + 1];
                    if (attribute == 4)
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
                case 30:
                    offset += 3;
                    break;
                case 31:
                    offset += 9;
                    break;
                case 32: case 64: case 96:
                    offset += 8;
                    break;
                case 33: case 65: case 97:
                    offset += 3;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                case 35: case 67: case 99:
                {
                    // Lowering by one lets the 1-based stored value be compared directly with the
                    // 0-based nameIndex; a stored 4 matches nameIndex 3.
                    int index = BitConverter.ToUInt16(data, offset + 1) - 1;
                    if (index == nameIndex)
                    {
                        return true;
                    }
                    offset += 5;
                    break;
                }
                case 36: case 68: case 100:
                    offset += 5;
                    break;
                case 37: case 69: case 101:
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
                    offset += 5;
                    break;
                case 43: case 75: case 107:
                    offset += 9;
                    break;
                case 44: case 76: case 108:
                    offset += 5;
                    break;
                case 45: case 77: case 109:
                    offset += 9;
                    break;
                case 57: case 89: case 121:
                {
                    // In these tokens the name index sits two bytes further in, at offset + 3,
                    // after the 16-bit field the first overload reads as a sheet index. It is also
                    // stored 1-based.
                    int index = BitConverter.ToUInt16(data, offset + 3) - 1;
                    if (index == nameIndex)
                    {
                        return true;
                    }
                    offset += 7;
                    break;
                }
                // The other codes of this family carry no index compared here, so they are only
                // skipped: 7 bytes for these, 11 for the next two groups.
                case 58: case 90: case 122:
                case 60: case 92: case 124:
                    offset += 7;
                    break;
                case 59: case 91: case 123:
                case 61: case 93: case 125:
                    offset += 11;
                    break;
                default:
                    return false;
            }
        }
        // Reaching end without a match returns false, the same result as the unknown-code exit.
        return false;
    }
}
