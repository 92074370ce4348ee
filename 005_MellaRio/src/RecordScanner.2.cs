/*
 * Scans a byte-coded token stream and widens each 14-byte table-column reference (token 24 with
 * subtype 25) into a 15-byte area reference that points at the current sheet. CountRecords walks
 * the stream once, using a fixed size for each token, and counts those references. RewriteRecords
 * uses that count to size a new buffer one byte larger per reference. It copies the bytes before
 * and after the stream unchanged, then walks the stream again, copying tokens and rewriting each
 * reference. Both walks must step through tokens the same way, or the count will not match the
 * bytes inserted. A start of -1 means the stream begins at offset 4, after a 32-bit length prefix.
 */
using System;

internal partial class RecordScanner
{
    /// <summary>
    /// Returns the number of 24/25 tokens between start and end, which equals how many bytes
    /// RewriteRecords will add. The walk stops at the first token value not listed and returns the
    /// count so far. Tokens 26 and 27 end it this way too.
    /// </summary>
    internal static int CountRecords(byte[] data, int start, int end)
    {
        int count = 0;
        int pos = start;
        // With start -1, the stream's length comes from the first four bytes: a prefix of 20 gives
        // pos 4 and end 24.
        if (pos == -1)
        {
            pos = 4;
            end = pos + BitConverter.ToInt32(data, 0);
        }
        while (pos < end)
        {
            byte token = data[pos];
            int size;
            switch (token)
            {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11:
                case 12: case 13: case 14: case 15: case 16: case 17: case 18: case 19:
                case 20: case 21: case 22:
                    size = 1;
                    break;
                case 23:
                    int length = BitConverter.ToUInt16(data, pos + 1);
                    // Token 23 is followed by a 16-bit length and that many two-byte units, so a
                    // length of 5 advances 5*2+3 = 13 bytes.
                    pos += (ushort)(length * 2 + 3);
                    continue;
                case 24:
                    // Only subtype 25 is counted, and it spans 14 bytes in the input.
                    if (data[pos + 1] == 25)
                    {
                        count++;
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
                    continue;
                case 25:
                    if (data[pos + 1] == 4)
                    {
                        // Subtype 4 carries a 16-bit count at pos+2, then count + 1 two-byte
                        // offsets.
                        pos += BitConverter.ToUInt16(data, pos + 2) * 2 + 6;
                    }
                    else
                    {
                        pos += 4;
                    }
                    continue;
                case 28: case 29:
                    size = 2;
                    break;
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    size = 3;
                    break;
                case 34: case 66: case 98:
                    size = 4;
                    break;
                case 35: case 67: case 99:
                    size = 5;
                    break;
                case 38: case 39: case 70: case 71: case 102: case 103:
                case 1: case 36: case 40: case 42: case 44: case 57:
                case 68: case 72: case 74: case 76: case 89:
                case 100: case 104: case 106: case 108: case 121:
                    size = 7;
                    break;
                case 31: case 58: case 60: case 90: case 92: case 122: case 124:
                    size = 9;
                    break;
                case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
                    size = 13;
                    break;
                case 32: case 59: case 61: case 64: case 91: case 93: case 96: case 123: case 125:
                    size = 15;
                    break;
                default:
                    return count;
            }
            pos += size;
        }
        return count;
    }

    /// <summary>
    /// Returns data itself when no reference is found. Otherwise it returns a new array of
    /// data.Length plus the count. Bytes outside the stream are copied unchanged, with the tail
    /// shifted right by the count.
    /// </summary>
    internal static byte[] RewriteRecords(byte[] data, int start, int end, SheetModel model)
    {
        int extra = CountRecords(data, start, end);
        if (extra == 0)
        {
            return data;
        }

        int pos = start;
        byte[] result = new byte[data.Length + extra];
        int outPos = 0;
        if (pos == -1)
        {
            pos = 4;
            int oldLength = BitConverter.ToInt32(data, 0);
            end = pos + oldLength;
            outPos = 4;
            int newLength = oldLength + extra;
            // The prefix is rewritten with the grown length so that it covers the inserted bytes:
            // a length of 20 with two references becomes 22.
            Array.Copy(BitConverter.GetBytes(newLength), 0, result, 0, 4);
            if (end <= data.Length)
            {
                // newLength + outPos equals end + extra, the same tail destination as in the other
                // branch.
                Array.Copy(data, end, result, newLength + outPos, data.Length - end);
            }
        }
        else
        {
            outPos = pos;
            Array.Copy(data, 0, result, 0, pos);
            if (end <= data.Length)
            {
                Array.Copy(data, end, result, end + extra, data.Length - end);
            }
        }

        // The sheet index does not change during the call, so the three-byte sheet reference is
        // built once and copied into each rewritten token.
        int sheetIndex = model.lho().suf().lyi(model.lho().suj(), model.ljz());
        byte[] sheetRef = new byte[3];
        sheetRef[0] = 91;
        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, sheetRef, 1, 2);

        while (pos < end)
        {
            byte token = data[pos];
            int size;
            switch (token)
            {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11:
                case 12: case 13: case 14: case 15: case 16: case 17: case 18: case 19:
                case 20: case 21: case 22:
                    result[outPos++] = data[pos++];
                    continue;
                case 23:
                    int length = BitConverter.ToUInt16(data, pos + 1);
                    size = length * 2 + 3;
                    break;
                case 24:
                    if (data[pos + 1] == 25)
                    {
                        // Input layout: a flag byte at pos+5, a 32-bit table id at pos+6 and a
                        // 16-bit column index at pos+10.
                        int tableId = BitConverter.ToInt32(data, pos + 6);
                        int columnIndex = BitConverter.ToUInt16(data, pos + 10);
                        RecordGroup group = model.liq().tct(tableId);
                        // An unknown table, or a column index past the group's list, writes token
                        // 61 and leaves its other 14 bytes as allocated. The token still takes 15
                        // bytes, so the pre-placed tail stays aligned.
                        if (group == null || columnIndex >= group.qjv().Count)
                        {
                            result[outPos] = 61;
                        }
                        else
                        {
                            Array.Copy(sheetRef, 0, result, outPos, 3);
                            // Bit 8 of the flag byte takes precedence over bit 4, and with neither
                            // set the token becomes 59. Each choice overwrites the 91 copied from
                            // sheetRef, while bytes 1 and 2 keep the sheet index.
                            if ((data[pos + 5] & 8) != 0)
                            {
                                result[outPos] = 123;
                            }
                            else if ((data[pos + 5] & 4) != 0)
                            {
                                result[outPos] = 91;
                            }
                            else
                            {
                                result[outPos] = 59;
                            }
                            // The column is the group's starting column plus the index, and it is
                            // written as both the first and the last column.
                            int column = group.qjq() + columnIndex;
                            int firstRow = group.qjp();
                            // The first row grows by one when qka() is positive, and the last row
                            // shrinks by one when qkm() is true. For example, rows 10 to 20 with
                            // both conditions become 11 to 19.
                            if (group.qka() > 0)
                            {
                                firstRow++;
                            }
                            int lastRow = group.qjs();
                            if (group.qkm())
                            {
                                lastRow--;
                            }
                            // These encode calls are given result as their buffer at output-side
                            // offsets. For example, outPos+3 is the first-row field within the
                            // 15-byte area token.
                            ValueCodec.anuf(result, outPos + 3, firstRow, 0, true, false);
                            ValueCodec.anuf(result, outPos + 7, lastRow, 0, true, false);
                            ValueCodec.anud(result, outPos + 11, column, 0, true, false);
                            ValueCodec.anud(result, outPos + 13, column, 0, true, false);
                        }
                        // Output advances 15 bytes while input advances 14. This one-byte
                        // difference per reference is exactly what CountRecords counted.
                        outPos += 15;
                        pos += 14;
                        continue;
                    }
                    if (data[pos + 1] == 29)
                    {
                        size = 6;
                        break;
                    }
                    result[outPos++] = data[pos++];
                    continue;
                case 25:
                    if (data[pos + 1] == 4)
                    {
                        // Same layout as in CountRecords: a count of 3 copies 3*2+6 = 12 bytes
                        // unchanged.
                        int skip = BitConverter.ToUInt16(data, pos + 2);
                        Array.Copy(data, pos, result, outPos, skip * 2 + 6);
                        outPos += skip * 2 + 6;
                        pos += skip * 2 + 6;
                        continue;
                    }
                    size = 4;
                    break;
                // Tokens 26 and 27 are copied and end the rewrite. The tail was already placed
                // before the walk began.
                case 26: case 27:
                    result[outPos++] = data[pos++];
                    return result;
                case 28: case 29:
                    size = 2;
                    break;
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    size = 3;
                    break;
                case 34: case 66: case 98:
                    size = 4;
                    break;
                case 35: case 67: case 99:
                    size = 5;
                    break;
                case 38: case 39: case 70: case 71: case 102: case 103:
                case 1: case 36: case 40: case 42: case 44: case 57:
                case 68: case 72: case 74: case 76: case 89:
                case 100: case 104: case 106: case 108: case 121:
                    size = 7;
                    break;
                case 31: case 58: case 60: case 90: case 92: case 122: case 124:
                    size = 9;
                    break;
                case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
                    size = 13;
                    break;
                case 32: case 59: case 61: case 64: case 91: case 93: case 96: case 123: case 125:
                    size = 15;
                    break;
                default:
                    // An unlisted token stops the rewrite, and the prefix and tail copied earlier
                    // stay in the result.
                    return result;
            }
            // Every other token is copied byte for byte at its fixed size.
            Array.Copy(data, pos, result, outPos, size);
            outPos += size;
            pos += size;
        }
        return result;
    }
}
