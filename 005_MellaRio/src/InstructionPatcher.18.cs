using System;
using System.Collections;

internal partial class InstructionPatcher
{
    /// <summary>
    /// Scans a formula token stream and reports true as soon as a relative reference in the
    /// 44/76/108 family, shifted by rowShift, falls within bounds.Left..bounds.Right. An unknown
    /// token byte stops the scan and yields false, because its length cannot be known; reserved is
    /// never read.
    /// </summary>
    internal static bool ValidateSegment(byte[] data, int position, int end, int rowShift, int reserved, CellBounds bounds)
    {
        // Passing -1 means the stream starts with its own two-byte length; scanning begins after
        // that header and ends that many bytes later. For example, a header of 20 gives the range
        // 2..22.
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
                // Every case advances position by that token's fixed or encoded size; a wrong size
                // misaligns every later token. These sizes must stay in step with the copies in
                // IsWellFormed and ReadEntries.
                case 1:
                case 2:
                    position += 5;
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
                    position++;
                    break;
                case 23:
                    {
                        byte length = data[position + 1];
                        // A nonzero flag byte means two bytes per character, so a length of 5
                        // spans 5*2+3 = 13 bytes, and 5+3 = 8 bytes otherwise.
                        if (data[position + 2] != 0)
                            position += length * 2 + 3;
                        else
                            position += length + 3;
                        break;
                    }
                case 25:
                    // When the subtype byte is 4, the token carries a 16-bit count at offset 4
                    // that is added to the 4-byte head.
                    if (data[position + 1] == 4)
                        position += BitConverter.ToUInt16(data, position + 4) + 4;
                    else
                        position += 4;
                    break;
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    position += 3;
                    break;
                case 31:
                    position += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    position += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 35:
                case 67:
                case 99:
                case 36:
                case 68:
                case 100:
                    position += 5;
                    break;
                case 37:
                case 43:
                case 69:
                case 75:
                case 101:
                case 107:
                    position += 9;
                    break;
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 72:
                case 104:
                    position += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                case 42:
                case 74:
                case 106:
                    position += 5;
                    break;
                case 44:
                case 76:
                case 108:
                    // Only references whose high bit at offset 4 is set take part in the range
                    // test; all other references are skipped with their usual 5-byte length.
                    if ((data[position + 4] & 128) != 0)
                    {
                        int rowDelta = BitConverter.ToUInt16(data, position + 1);
                        // A zero stored value is ignored, and sums of 65535 or more are dropped
                        // instead of being tested, so a shift never brings an out-of-range row
                        // into the result.
                        if (rowDelta != 0 && rowDelta + rowShift < 65535)
                        {
                            int row = rowDelta + rowShift;
                            // The shifted row is compared against Left and Right, so the caller
                            // must load the row limits into those two fields. For example, a
                            // stored 3 with rowShift 10 gives row 13, which matches bounds 10..20.
                            if (row >= bounds.Left && row <= bounds.Right)
                                return true;
                        }
                    }
                    position += 5;
                    break;
                case 45:
                case 77:
                case 109:
                    position += 9;
                    break;
                case 57:
                case 89:
                case 121:
                case 58:
                case 90:
                case 122:
                case 60:
                case 92:
                case 124:
                    position += 7;
                    break;
                case 59:
                case 91:
                case 123:
                case 61:
                case 93:
                case 125:
                    position += 11;
                    break;
                default:
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true as soon as any token in the 44/45/76/77/108/109 families appears. It returns
    /// false when the stream ends, or when an unknown byte makes further parsing impossible.
    /// </summary>
    internal static bool IsWellFormed(byte[] data, int position, int end)
    {
        // -1 selects the same self-describing layout as in ValidateSegment, with a two-byte length
        // header followed by the tokens.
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
                    position++;
                    break;
                case 23:
                    {
                        byte length = data[position + 1];
                        if (data[position + 2] != 0)
                            position += length * 2 + 3;
                        else
                            position += length + 3;
                        break;
                    }
                case 25:
                    if (data[position + 1] == 4)
                        position += BitConverter.ToUInt16(data, position + 4) + 4;
                    else
                        position += 4;
                    break;
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    position += 3;
                    break;
                case 31:
                    position += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    position += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 35:
                case 67:
                case 99:
                case 36:
                case 68:
                case 100:
                    position += 5;
                    break;
                case 37:
                case 43:
                case 69:
                case 75:
                case 101:
                case 107:
                    position += 9;
                    break;
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 72:
                case 104:
                    position += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                case 42:
                case 74:
                case 106:
                    position += 5;
                    break;
                // Finding the token is enough here, so its length is never needed and the scan
                // stops at this point.
                case 44:
                case 45:
                case 76:
                case 77:
                case 108:
                case 109:
                    return true;
                case 57:
                case 89:
                case 121:
                case 58:
                case 90:
                case 122:
                case 60:
                case 92:
                case 124:
                    position += 7;
                    break;
                case 59:
                case 91:
                case 123:
                case 61:
                case 93:
                case 125:
                    position += 11;
                    break;
                default:
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Collects, as boxed Int32 values, the ids carried by 24 tokens whose subtype byte is 29. The
    /// range start..end is given directly, with no length header. An unknown token ends the scan
    /// and returns what has been gathered so far, and an empty stream gives an empty list.
    /// </summary>
    internal static ArrayList ReadEntries(byte[] data, int start, int end)
    {
        ArrayList result = new ArrayList();
        int position = start;

        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                // 2 tokens have no case here and count as unknown, so a stream that contains one
                // stops the collection early.
                case 1:
                    position += 5;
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
                    position++;
                    break;
                case 23:
                    {
                        byte length = data[position + 1];
                        if (data[position + 2] != 0)
                            position += length * 2 + 3;
                        else
                            position += length + 3;
                        break;
                    }
                // Every 24 token is skipped as 6 bytes whatever its subtype, and the id is read
                // from the four bytes that follow the subtype byte.
                case 24:
                    if (data[position + 1] == 29)
                        result.Add(BitConverter.ToInt32(data, position + 2));
                    position += 6;
                    break;
                case 25:
                    // Unlike the two methods above, this one reads the count at offset 2 and steps
                    // over count + 1 two-byte offsets after the 4-byte header.
                    if (data[position + 1] == 4)
                        position += 2 * BitConverter.ToUInt16(data, position + 2) + 6;
                    else
                        position += 4;
                    break;
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    position += 3;
                    break;
                case 31:
                    position += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    position += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 35:
                case 67:
                case 99:
                case 36:
                case 68:
                case 100:
                    position += 5;
                    break;
                case 37:
                case 69:
                case 101:
                case 43:
                case 75:
                case 107:
                    position += 9;
                    break;
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 72:
                case 104:
                    position += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                case 42:
                case 74:
                case 106:
                // The 44/76/108 references are only skipped here; no row test is applied to them.
                case 44:
                case 76:
                case 108:
                    position += 5;
                    break;
                case 45:
                case 77:
                case 109:
                    position += 9;
                    break;
                case 57:
                case 89:
                case 121:
                case 58:
                case 90:
                case 122:
                case 60:
                case 92:
                case 124:
                    position += 7;
                    break;
                case 59:
                case 91:
                case 123:
                case 61:
                case 93:
                case 125:
                    position += 11;
                    break;
                default:
                    return result;
            }
        }
        return result;
    }
}
