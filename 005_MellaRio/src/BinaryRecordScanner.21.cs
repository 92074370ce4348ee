/*
 * Walks a byte stream of variable-length tokens, where each token's first byte selects how many
 * bytes to skip, and answers questions about its contents. ValidateRecord looks for a flagged
 * 44/76/108 token whose row falls inside the given bounds. ValidateBlock reports whether any
 * 44/76/108 or 45/77/109 token appears. CollectValues gathers the 32-bit values of 24 tokens whose
 * next byte is 29. All three use the same length table, so a size change for any token code has to
 * be made in each method's switch.
 */
using System;
using System.Collections;

internal partial class BinaryRecordScanner
{
    /// <summary>
    /// Returns true at the first 44/76/108 token that has bit 0x80 set at offset 4 and whose
    /// adjusted row lies between bounds.adff and bounds.adfg, inclusive. It returns false when it
    /// meets an unknown code or runs past end with no match.
    /// </summary>
    internal static bool ValidateRecord(byte[] data, int position, int end, int rowOffset, int unused, Bounds2 bounds)
    {
        // A position of -1 means the whole buffer is one record: its first two bytes hold the body
        // length, and the body starts at 2. For example, a stored length of 10 gives end 12, so
        // bytes 2 to 11 are scanned.
        if (position == -1)
        {
            position = 2;
            end = BitConverter.ToUInt16(data, 0) + position;
        }
        // Each case moves position to the start of the next token. A token that overruns end still
        // stops the loop, because the loop only checks position against end.
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1:
                case 2:
                    position += 5;
                    break;
                // Codes 3 to 22 are single-byte tokens with no operand.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                // Byte +1 is a character count and byte +2 a width flag. With a nonzero flag each
                // character takes two bytes: a count of 5 skips 5*2+3 = 13 bytes, but only 5+3 = 8
                // bytes when the flag is zero.
                case 23:
                {
                    byte length = data[position + 1];
                    if (data[position + 2] != 0)
                    {
                        position += length * 2 + 3;
                    }
                    else
                    {
                        position += length + 3;
                    }
                    break;
                }
                // When byte +1 is 4, the token carries a trailing block whose size is given by the
                // 16-bit value at +4. For example, a stored 6 advances 10 bytes; any other subtype
                // is a fixed 4 bytes.
                case 25:
                    if (data[position + 1] == 4)
                    {
                        // In this method the extra size is read at offset 4 and skip+4 is added.
                        // CollectValues reads it the same way, but changing one does not keep the
                        // other in step.
                        ushort skip = BitConverter.ToUInt16(data, position + 4);
                        position += skip + 4;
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
                // In each size group, codes that differ by 32 (for example 33, 65 and 97) share
                // the same length.
                case 30:
                case 33: case 65: case 97:
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                case 36: case 68: case 100:
                case 42: case 74: case 106:
                    position += 5;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 57: case 89: case 121:
                case 58: case 90: case 122:
                case 60: case 92: case 124:
                    position += 7;
                    break;
                case 32: case 64: case 96:
                    position += 8;
                    break;
                case 31:
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    position += 9;
                    break;
                case 59: case 91: case 123:
                case 61: case 93: case 125:
                    position += 11;
                    break;
                // These tokens are always 5 bytes long. The row test below only decides whether
                // the scan stops early with true.
                case 44: case 76: case 108:
                    if ((data[position + 4] & 0x80) != 0)
                    {
                        int rowDelta = BitConverter.ToUInt16(data, position + 1);
                        // A zero delta is never counted as a row, and a sum of 65535 or more is
                        // rejected. For example, delta 3 with rowOffset 10 gives row 13, which
                        // matches if adff <= 13 <= adfg.
                        if (rowDelta != 0 && rowDelta + rowOffset < 65535)
                        {
                            int row = rowDelta + rowOffset;
                            if (row >= bounds.adff && row <= bounds.adfg)
                            {
                                return true;
                            }
                        }
                    }
                    position += 5;
                    break;
                // An unrecognised code ends the scan with false, since the length of the following
                // bytes cannot be known.
                default:
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the same length table and the same -1 convention as ValidateRecord, but returns true at
    /// the first 44/76/108 or 45/77/109 token with no flag or row test. It returns false on an
    /// unknown code or when the range ends.
    /// </summary>
    internal static bool ValidateBlock(byte[] data, int position, int end)
    {
        if (position == -1)
        {
            position = 2;
            end = BitConverter.ToUInt16(data, 0) + position;
        }
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1:
                case 2:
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
                        position += length * 2 + 3;
                    }
                    else
                    {
                        position += length + 3;
                    }
                    break;
                }
                case 25:
                    if (data[position + 1] == 4)
                    {
                        ushort skip = BitConverter.ToUInt16(data, position + 4);
                        position += skip + 4;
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
                case 33: case 65: case 97:
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                case 36: case 68: case 100:
                case 42: case 74: case 106:
                    position += 5;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 57: case 89: case 121:
                case 58: case 90: case 122:
                case 60: case 92: case 124:
                    position += 7;
                    break;
                case 32: case 64: case 96:
                    position += 8;
                    break;
                // The 45/77/109 group has no entry here, unlike in ValidateRecord, because those
                // codes are caught by the early return below.
                case 31:
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                    position += 9;
                    break;
                case 59: case 91: case 123:
                case 61: case 93: case 125:
                    position += 11;
                    break;
                case 44: case 76: case 108:
                case 45: case 77: case 109:
                    return true;
                default:
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Scans from start up to end and returns every Int32 found in qualifying 24 tokens, in stream
    /// order. It has no -1 shortcut, so the caller must pass explicit bounds. The list is empty
    /// when no token qualifies.
    /// </summary>
    internal static ArrayList CollectValues(byte[] data, int start, int end)
    {
        ArrayList values = new ArrayList();
        int position = start;
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                // Only code 1 is a 5-byte token here; code 2 has no case, so it ends the scan like
                // any unknown byte.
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
                        position += length * 2 + 3;
                    }
                    else
                    {
                        position += length + 3;
                    }
                    break;
                }
                // A 24 token is always 6 bytes: a code, a subtype byte and a 4-byte value. The
                // value at +2 is kept only when the subtype is 29.
                case 24:
                    if (data[position + 1] == 29)
                    {
                        values.Add(BitConverter.ToInt32(data, position + 2));
                    }
                    position += 6;
                    break;
                case 25:
                    if (data[position + 1] == 4)
                    {
                        ushort skip = BitConverter.ToUInt16(data, position + 4);
                        position += skip + 4;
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
                case 33: case 65: case 97:
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                case 36: case 68: case 100:
                case 42: case 74: case 106:
                // The 44/76/108 group is simply skipped here as 5 bytes, with no row check.
                case 44: case 76: case 108:
                    position += 5;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 57: case 89: case 121:
                case 58: case 90: case 122:
                case 60: case 92: case 124:
                    position += 7;
                    break;
                case 32: case 64: case 96:
                    position += 8;
                    break;
                case 31:
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    position += 9;
                    break;
                case 59: case 91: case 123:
                case 61: case 93: case 125:
                    position += 11;
                    break;
                // Hitting an unknown code returns what has been collected so far rather than
                // failing, so a partial list is possible.
                default:
                    return values;
            }
        }
        return values;
    }
}
