/*
 * Walks a byte-coded token stream in which each token's leading byte fixes its length. The stream
 * is either the range [start, end) or, when start is -1, a block whose two-byte length sits at
 * offset 0. ComputeBlockLength makes one pass counting the 14-byte tokens that begin 24, 25.
 * RewriteBlock uses that count to size a new array 3 bytes smaller per such token, then makes a
 * second pass with the same length rules. Other tokens are copied unchanged, while each 24, 25
 * token is replaced by an 11-byte token built from a BlockGroup looked up through the
 * WorksheetRecord.
 */
using System;

internal partial class InstructionPatcher
{
    /// <summary>
    /// Returns the number of 24, 25 tokens, not a byte length. Scanning stops at the first unknown
    /// byte or at a truncated 23, 24 or 25 token, returning the count so far.
    /// </summary>
    internal static int ComputeBlockLength(byte[] data, int start, int end)
    {
        int count = 0;
        int index = start;
        // A start of -1 means the block is length-prefixed: its bytes run from offset 2 for the
        // ushort read at offset 0, so a prefix of 40 gives the range [2, 42).
        if (index == -1)
        {
            index = 2;
            end = index + BitConverter.ToUInt16(data, 0);
        }
        // Clamping keeps the reads within the array when the prefix or the caller's end points
        // past it.
        if (end > data.Length)
        {
            end = data.Length;
        }
        while (index < end)
        {
            byte token = data[index];
            switch (token)
            {
                case 1:
                    index += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    index++;
                    break;
                case 23:
                    {
                        if (end - index < 3)
                        {
                            return count;
                        }
                        // Byte index+1 holds a character count and byte index+2 a flag; a nonzero
                        // flag means two bytes per character, so a count of 5 spans 13 bytes with
                        // the flag set and 8 without.
                        byte charCount = data[index + 1];
                        if (data[index + 2] != 0)
                        {
                            index += charCount * 2 + 3;
                        }
                        else
                        {
                            index += charCount + 3;
                        }
                    }
                    break;
                case 24:
                    // A 24 needs its second byte to pick a form: 25 makes a 14-byte token, 29 a
                    // 6-byte one, and anything else a single byte.
                    if (index + 1 >= end)
                    {
                        return count;
                    }
                    if (data[index + 1] == 25)
                    {
                        if (end - index < 14)
                        {
                            return count;
                        }
                        // Only this form is counted, since it is the one RewriteBlock shrinks from
                        // 14 to 11 bytes.
                        count++;
                        index += 14;
                    }
                    else if (data[index + 1] == 29)
                    {
                        index += 6;
                    }
                    else
                    {
                        index++;
                    }
                    break;
                case 25:
                    if (end - index < 4)
                    {
                        return count;
                    }
                    if (data[index + 1] == 4)
                    {
                        ushort length = BitConverter.ToUInt16(data, index + 2);
                        // With a second byte of 4, a 2-byte count follows and the token spans
                        // 2 * count + 6 bytes; every other form is 4 bytes.
                        index += length * 2 + 6;
                    }
                    else
                    {
                        index += 4;
                    }
                    break;
                case 28: case 29:
                    index += 2;
                    break;
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    index += 3;
                    break;
                case 34: case 66: case 98:
                    index += 4;
                    break;
                case 35: case 36: case 42: case 44: case 67: case 68: case 74: case 76:
                case 99: case 100: case 106: case 108:
                    index += 5;
                    break;
                case 38: case 39: case 70: case 71: case 102: case 103:
                case 40: case 57: case 58: case 60: case 72: case 89: case 90: case 92:
                case 104: case 121: case 122: case 124:
                    index += 7;
                    break;
                case 32: case 64: case 96:
                    index += 8;
                    break;
                case 31: case 37: case 43: case 45: case 69: case 75: case 77:
                case 101: case 107: case 109:
                    index += 9;
                    break;
                case 59: case 61: case 91: case 93: case 123: case 125:
                    index += 11;
                    break;
                // Tokens 26 and 27 land here too, so the count stops before them, while
                // RewriteBlock copies them and then stops.
                default:
                    return count;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns the original array when there is nothing to replace, and otherwise a new one. The
    /// length rules in its switch must match ComputeBlockLength's, because the output size is fixed
    /// by that count before this pass starts.
    /// </summary>
    internal static byte[] RewriteBlock(byte[] data, int start, int end, WorksheetRecord record)
    {
        int count = ComputeBlockLength(data, start, end);
        if (count == 0)
        {
            return data;
        }
        int index = start;
        // Each replaced token shrinks by 3 bytes, so two replacements in a 50-byte array give a
        // 44-byte result; bytes that are never written stay zero.
        byte[] sourceArray = new byte[data.Length - count * 3];
        int len = 0;
        if (index == -1)
        {
            index = 2;
            int length = BitConverter.ToUInt16(data, 0);
            end = index + length;
            len = 2;
            // The prefix is rewritten to the shortened length, so 40 with two replacements becomes
            // 34, and the bytes after the block are moved to follow it at offset 2 + 34.
            int newLength = (short)(length - count * 3);
            Array.Copy(BitConverter.GetBytes(newLength), 0, sourceArray, 0, 2);
            if (end <= data.Length)
            {
                Array.Copy(data, end, sourceArray, newLength + 2, data.Length - end);
            }
        }
        else
        {
            // Bytes before start are copied as they are, output writing begins at the same offset,
            // and the tail after end moves back by 3 bytes per replacement.
            len = index;
            Array.Copy(data, 0, sourceArray, 0, index);
            if (end <= data.Length)
            {
                Array.Copy(data, end, sourceArray, end - count * 3, data.Length - end);
            }
        }
        if (end > data.Length)
        {
            end = data.Length;
        }
        // The sheet index is derived from the record's rows and item count and is stored as a
        // ushort in bytes 1 and 2 of every built token.
        int sheetIndex = record.GetRows().srz().lwd(record.GetRows().ssc(), record.GetItemCountValue());
        byte[] areaPrefix = new byte[3];
        areaPrefix[0] = 0x5B;
        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, areaPrefix, 1, 2);
        // The second pass re-reads each token with the same sizes and writes it at len, which
        // trails index by 3 for each replacement done so far.
        while (index < end)
        {
            byte token = data[index];
            int size;
            switch (token)
            {
                case 1:
                    size = 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    size = 1;
                    break;
                case 23:
                    if (end - index < 3)
                    {
                        return sourceArray;
                    }
                    if (data[index + 2] != 0)
                    {
                        size = data[index + 1] * 2 + 3;
                    }
                    else
                    {
                        size = data[index + 1] + 3;
                    }
                    break;
                case 24:
                    if (index + 1 >= end)
                    {
                        return sourceArray;
                    }
                    if (data[index + 1] == 25)
                    {
                        if (end - index < 14)
                        {
                            return sourceArray;
                        }
                        int groupId = BitConverter.ToInt32(data, index + 6);
                        int columnOffset = BitConverter.ToUInt16(data, index + 10);
                        BlockGroup group = record.GetPivots().tan(groupId);
                        // When the group is missing or the column offset is past its count, only
                        // the first byte is set to 0x3D, and the other ten bytes keep the zeros of
                        // the new array.
                        if (group == null || columnOffset >= group.qhq().Count)
                        {
                            sourceArray[len] = 0x3D;
                        }
                        else
                        {
                            Array.Copy(areaPrefix, 0, sourceArray, len, 3);
                            // Flag bits of byte index+5 choose the first byte: bit 8 takes
                            // precedence over bit 4, and with neither set it is 0x3B.
                            if ((data[index + 5] & 8) != 0)
                            {
                                sourceArray[len] = 0x7B;
                            }
                            else if ((data[index + 5] & 4) != 0)
                            {
                                sourceArray[len] = 0x5B;
                            }
                            else
                            {
                                sourceArray[len] = 0x3B;
                            }
                            // Worked example: qhl 2 and offset 3 give column 5; qhk 10 with qhv
                            // above zero gives first row 11; qhn 20 with qih true gives last row
                            // 19. The rows go in bytes 3 to 6 and the column in bytes 7 and 9,
                            // leaving bytes 8 and 10 zero.
                            int column = group.qhl() + columnOffset;
                            int firstRow = group.qhk();
                            if (group.qhv() > 0)
                            {
                                firstRow++;
                            }
                            int lastRow = group.qhn();
                            if (group.qih())
                            {
                                lastRow--;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, sourceArray, len + 3, 2);
                            Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, sourceArray, len + 5, 2);
                            sourceArray[len + 7] = (byte)column;
                            sourceArray[len + 9] = (byte)column;
                        }
                        // Input and output advance by different amounts here, which is why the
                        // loop continues past the shared copy at the bottom.
                        len += 11;
                        index += 14;
                        continue;
                    }
                    if (data[index + 1] == 29)
                    {
                        size = 6;
                    }
                    else
                    {
                        size = 1;
                    }
                    break;
                case 25:
                    if (end - index < 4)
                    {
                        return sourceArray;
                    }
                    if (data[index + 1] == 4)
                    {
                        size = BitConverter.ToUInt16(data, index + 2) * 2 + 6;
                    }
                    else
                    {
                        size = 4;
                    }
                    break;
                // These one-byte tokens are copied and end the rewrite, so anything after them
                // before end is not copied.
                case 26: case 27:
                    sourceArray[len++] = data[index++];
                    return sourceArray;
                case 28: case 29:
                    size = 2;
                    break;
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    size = 3;
                    break;
                case 34: case 66: case 98:
                    size = 4;
                    break;
                case 35: case 36: case 42: case 44: case 67: case 68: case 74: case 76:
                case 99: case 100: case 106: case 108:
                    size = 5;
                    break;
                case 38: case 39: case 70: case 71: case 102: case 103:
                case 40: case 57: case 58: case 60: case 72: case 89: case 90: case 92:
                case 104: case 121: case 122: case 124:
                    size = 7;
                    break;
                case 32: case 64: case 96:
                    size = 8;
                    break;
                case 31: case 37: case 43: case 45: case 69: case 75: case 77:
                case 101: case 107: case 109:
                    size = 9;
                    break;
                case 59: case 61: case 91: case 93: case 123: case 125:
                    size = 11;
                    break;
                default:
                    return sourceArray;
            }
            // A token that would run past end stops the rewrite before it is copied, leaving the
            // rest of the block's output region zero.
            if (size > end - index)
            {
                return sourceArray;
            }
            Array.Copy(data, index, sourceArray, len, size);
            len += size;
            index += size;
        }
        return sourceArray;
    }
}
