/*
 * Scans a buffer of variable-length tokens, stepping past each one by a size chosen from its first
 * byte. ParseRecord returns true as soon as a token's index is a key in sheets, or a name token's
 * index maps to true in names. SkipRecord returns true on the first token from the 57–61 code
 * groups, with no table lookup, and steps over the 24/25 form. Both share the same size table, so
 * a change to one token length must be made in both. An unknown token byte or reaching end returns
 * false.
 */
using System;
using System.Collections;

internal partial class RecordPatcher
{
    /// <summary>
    /// Walks tokens from offset up to end; passing offset -1 instead reads a length prefix from the
    /// buffer's first four bytes.
    /// </summary>
    internal static bool ParseRecord(byte[] data, int offset, int end, Workbook2 workbook, Hashtable sheets, Hashtable names)
    {
        int pos = offset;
        // With -1, the body starts after the four-byte prefix and end is the prefix plus 4; a
        // prefix of 20 gives pos 4 and end 24.
        if (pos == -1)
        {
            pos = 4;
            end = BitConverter.ToInt32(data, 0) + pos;
        }

        // pos can step past end on the last token; the loop then just stops and returns false.
        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 1:
                case 2:
                    // The step counts the token byte itself, so 7 here covers the code plus six
                    // bytes of payload.
                    pos += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    // Single-byte tokens with no payload.
                    pos++;
                    break;
                case 23:
                    {
                        // A two-byte count of two-byte units follows the token; a count of 3
                        // advances 3*2+3 = 9, with the token byte and the count included.
                        int length = BitConverter.ToUInt16(data, pos + 1);
                        pos += length * 2 + 3;
                    }
                    break;
                case 24:
                    // The second byte picks the layout; only subcode 25 is checked against sheets,
                    // using the index at pos+2.
                    if (data[pos + 1] == 25)
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, pos + 2);
                        // sheets is keyed by boxed int, so entries must be stored as int, not
                        // ushort or short, for this lookup to hit.
                        if (sheets[sheetIndex] != null)
                        {
                            return true;
                        }
                        pos += 14;
                    }
                    else if (data[pos + 1] == 29)
                    {
                        pos += 6;
                    }
                    else
                    {
                        pos++;
                    }
                    break;
                case 25:
                    {
                        // With subcode 4, a count of two-byte entries follows; a count of 2 gives
                        // 2*2+6 = 10. Every other subcode is four bytes long.
                        byte attribute = data[pos + 1];
                        if (attribute == 4)
                        {
                            ushort count = BitConverter.ToUInt16(data, pos + 2);
                            pos += count * 2 + 6;
                        }
                        else
                        {
                            pos += 4;
                        }
                    }
                    break;
                case 28:
                case 29:
                    pos += 2;
                    break;
                case 30:
                // The same length applies to three codes spaced 32 apart, which the switch lists
                // together throughout.
                case 33: case 65: case 97:
                case 41: case 73: case 105:
                    pos += 3;
                    break;
                case 31:
                    pos += 9;
                    break;
                case 32: case 64: case 96:
                    pos += 15;
                    break;
                case 34: case 66: case 98:
                    pos += 4;
                    break;
                case 35: case 67: case 99:
                    {
                        // The stored index is one-based, so a stored 1 looks up key 0.
                        int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
                        // A present entry must be a boxed bool or the cast throws; false or
                        // missing entries let the scan continue.
                        if (names[nameIndex] != null && (bool)names[nameIndex])
                        {
                            return true;
                        }
                        pos += 5;
                    }
                    break;
                case 36: case 68: case 100:
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    pos += 7;
                    break;
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    pos += 13;
                    break;
                case 57: case 89: case 121:
                    {
                        // The index sits right after the token byte; a hit ends the scan, and a
                        // miss skips the whole seven-byte token.
                        int sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                        if (sheets[sheetIndex] != null)
                        {
                            return true;
                        }
                        pos += 7;
                    }
                    break;
                case 58: case 90: case 122:
                case 60: case 92: case 124:
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                        if (sheets[sheetIndex] != null)
                        {
                            return true;
                        }
                        pos += 9;
                    }
                    break;
                case 59: case 91: case 123:
                case 61: case 93: case 125:
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                        if (sheets[sheetIndex] != null)
                        {
                            return true;
                        }
                        pos += 15;
                    }
                    break;
                // Any byte not in the table stops the scan, since its length is unknown and later
                // tokens could not be located.
                default:
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Same walk as ParseRecord but without the tables: it only answers whether a token from the
    /// 57–61 groups appears before end or an unknown byte.
    /// </summary>
    internal static bool SkipRecord(byte[] data, int offset, int end, Workbook2 workbook)
    {
        int pos = offset;
        if (pos == -1)
        {
            pos = 4;
            end = BitConverter.ToInt32(data, 0) + pos;
        }

        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 1:
                case 2:
                    pos += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    pos++;
                    break;
                case 23:
                    {
                        int length = BitConverter.ToUInt16(data, pos + 1);
                        pos += length * 2 + 3;
                    }
                    break;
                case 24:
                    if (data[pos + 1] == 25)
                    {
                        // Unlike ParseRecord, this form is never a hit here; its size must still
                        // match so both scans stay aligned on the same buffer.
                        pos += 14;
                    }
                    else if (data[pos + 1] == 29)
                    {
                        pos += 6;
                    }
                    else
                    {
                        pos++;
                    }
                    break;
                case 25:
                    {
                        byte attribute = data[pos + 1];
                        if (attribute == 4)
                        {
                            ushort count = BitConverter.ToUInt16(data, pos + 2);
                            pos += count * 2 + 6;
                        }
                        else
                        {
                            pos += 4;
                        }
                    }
                    break;
                case 28:
                case 29:
                    pos += 2;
                    break;
                case 30:
                case 33: case 65: case 97:
                case 41: case 73: case 105:
                    pos += 3;
                    break;
                case 31:
                    pos += 9;
                    break;
                case 32: case 64: case 96:
                    pos += 15;
                    break;
                case 34: case 66: case 98:
                    pos += 4;
                    break;
                case 35: case 67: case 99:
                    pos += 5;
                    break;
                case 36: case 68: case 100:
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    pos += 7;
                    break;
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    pos += 13;
                    break;
                case 57: case 89: case 121:
                case 58: case 90: case 122:
                case 59: case 91: case 123:
                case 60: case 92: case 124:
                case 61: case 93: case 125:
                    // Any of these token codes counts as a hit, whatever index follows it.
                    return true;
                default:
                    return false;
            }
        }
        // No qualifying token was found before end.
        return false;
    }
}
