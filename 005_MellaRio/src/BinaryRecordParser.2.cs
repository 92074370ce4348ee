/*
 * Rewrites a byte token stream so that every 14-byte entry opened by bytes 24, 25 becomes a
 * 15-byte entry built from table data in the WorkbookContext. CountEntries walks the stream once,
 * stepping over each token by its fixed or length-coded size, and counts those entries.
 * RebuildContainer uses that count to size a buffer one byte larger per entry, then walks the same
 * stream again, copying other tokens unchanged. In both, start == -1 means an Int32 length at
 * offset 0 with the stream after it, and an unknown or truncated token ends the walk early.
 */
using System;

internal partial class BinaryRecordParser
{
    /// <summary>
    /// Returns how many bytes RebuildContainer must add, one per 24/25 entry found before the walk
    /// stops; tokens 26 and 27 reach the default and stop it too.
    /// </summary>
    internal static int CountEntries(byte[] data, int start, int end)
    {
        int count = 0;
        int pos = start;
        if (pos == -1)
        {
            // A length of 20 here gives pos 4 and end 24.
            pos = 4;
            end = pos + BitConverter.ToInt32(data, 0);
        }
        // Clamping keeps reads inside data; a token whose size passes end just leaves the loop,
        // since pos then exceeds end.
        if (end > data.Length)
            end = data.Length;
        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    pos++;
                    break;
                case 23:
                {
                    if (end - pos < 3)
                        return count;
                    // A UInt16 count of two-byte units follows the token, so a count of 5 spans
                    // 5*2+3 = 13 bytes.
                    int length = BitConverter.ToUInt16(data, pos + 1);
                    pos += length * 2 + 3;
                    break;
                }
                case 24:
                    if (end - pos < 2)
                        return count;
                    // Only sub-form 25 is counted: it spans 14 bytes here and 15 once rebuilt,
                    // which is the extra byte. Sub-form 29 spans 6 bytes, any other only the
                    // token.
                    if (data[pos + 1] == 25)
                    {
                        if (end - pos < 14)
                            return count;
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
                    break;
                case 25:
                    if (end - pos < 4)
                        return count;
                    // Sub-form 4 has a UInt16 unit count at pos+2, so 3 units give 3*2+6 = 12
                    // bytes.
                    if (data[pos + 1] == 4)
                        pos += BitConverter.ToUInt16(data, pos + 2) * 2 + 6;
                    else
                        pos += 4;
                    break;
                case 28: case 29:
                    pos += 2;
                    break;
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    pos += 3;
                    break;
                case 34: case 66: case 98:
                    pos += 4;
                    break;
                case 35: case 67: case 99:
                    pos += 5;
                    break;
                case 38: case 39: case 70: case 71: case 102: case 103:
                case 1: case 36: case 40: case 42: case 44: case 57: case 68: case 72:
                case 74: case 76: case 89: case 100: case 104: case 106: case 108: case 121:
                    pos += 7;
                    break;
                case 31: case 58: case 60: case 90: case 92: case 122: case 124:
                    pos += 9;
                    break;
                case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
                    pos += 13;
                    break;
                case 32: case 59: case 61: case 64: case 91: case 93: case 96: case 123: case 125:
                    pos += 15;
                    break;
                default:
                    return count;
            }
        }
        return count;
    }

    internal static byte[] RebuildContainer(byte[] data, int start, int end, WorkbookContext context)
    {
        // With nothing to widen, the input array itself is returned, not a copy.
        int extra = CountEntries(data, start, end);
        if (extra == 0)
            return data;

        int src = start;
        byte[] result = new byte[data.Length + extra];
        int dst = 0;
        if (src == -1)
        {
            src = 4;
            int length = BitConverter.ToInt32(data, 0);
            end = src + length;
            dst = 4;
            int newLength = length + extra;
            // The length prefix counts the added bytes, so 20 becomes 21 for one entry; the tail
            // goes to newLength + 4, which equals end + extra.
            Array.Copy(BitConverter.GetBytes(newLength), 0, result, 0, 4);
            if (end <= data.Length)
                Array.Copy(data, end, result, newLength + dst, data.Length - end);
        }
        else
        {
            // Bytes before start are copied unchanged and the tail after end is shifted right by
            // extra.
            dst = src;
            Array.Copy(data, 0, result, 0, src);
            if (end <= data.Length)
                Array.Copy(data, end, result, end + extra, data.Length - end);
        }
        if (end > data.Length)
            end = data.Length;

        // The sheet index fills bytes 1-2 of each rebuilt entry; byte 0 is always overwritten
        // below.
        int sheetIndex = context.lnj().tcx().mef(context.lnj().tdb(), context.lpx());
        byte[] refPrefix = new byte[3];
        refPrefix[0] = 91;
        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, refPrefix, 1, 2);

        while (src < end)
        {
            byte token = data[src];
            int size;
            switch (token)
            {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    size = 1;
                    break;
                case 23:
                    if (end - src < 3)
                        return result;
                    size = BitConverter.ToUInt16(data, src + 1) * 2 + 3;
                    break;
                case 24:
                    if (end - src < 2)
                        return result;
                    if (data[src + 1] == 25)
                    {
                        if (end - src < 14)
                            return result;
                        // In the 14-byte entry, byte 5 holds flags, bytes 6-9 the table id and
                        // bytes 10-11 the column, offset from qrp().
                        int tableId = BitConverter.ToInt32(data, src + 6);
                        int column = BitConverter.ToUInt16(data, src + 10);
                        CellIterator table = context.lop().tle(tableId);
                        // A missing table or a column at or past qrt().Count still takes 15 bytes,
                        // written as token 61 with the other 14 left zero.
                        if (table != null && column < table.qrt().Count)
                        {
                            Array.Copy(refPrefix, 0, result, dst, 3);
                            // Flag 8 wins over flag 4: flags 12 give 123, 4 gives 91, neither
                            // gives 59.
                            if ((data[src + 5] & 8) != 0)
                                result[dst] = 123;
                            else if ((data[src + 5] & 4) != 0)
                                result[dst] = 91;
                            else
                                result[dst] = 59;

                            int col = table.qrp() + column;
                            int firstRow = table.qrn();
                            // Rows run from qrn() to qro(), moved in by one at the start when
                            // qsk() is positive and at the end when qsl() is true; rows 2..10 with
                            // both become 3..9.
                            if (table.qsk() > 0)
                                firstRow++;
                            int lastRow = table.qro();
                            if (table.qsl())
                                lastRow--;

                            // Two Int32 rows at +3 and +7, then the column twice as Int16 at +11
                            // and +13, fill the 15 bytes.
                            ExternalReferenceFormatter.WriteInt32Biased(result, dst + 3, firstRow, 0, true, false);
                            ExternalReferenceFormatter.WriteInt32Biased(result, dst + 7, lastRow, 0, true, false);
                            ExternalReferenceFormatter.WriteInt16Flagged(result, dst + 11, col, 0, true, false);
                            ExternalReferenceFormatter.WriteInt16Flagged(result, dst + 13, col, 0, true, false);
                        }
                        else
                        {
                            result[dst] = 61;
                        }
                        // Output moves 15 while input moves 14, the one-byte gap CountEntries
                        // sized the buffer for.
                        dst += 15;
                        src += 14;
                        continue;
                    }
                    size = data[src + 1] == 29 ? 6 : 1;
                    break;
                case 25:
                    if (end - src < 4)
                        return result;
                    if (data[src + 1] == 4)
                        size = BitConverter.ToUInt16(data, src + 2) * 2 + 6;
                    else
                        size = 4;
                    break;
                case 26: case 27:
                    // Tokens 26 and 27 end the stream; only the token byte is written before
                    // returning.
                    result[dst] = data[src];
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
                case 1: case 36: case 40: case 42: case 44: case 57: case 68: case 72:
                case 74: case 76: case 89: case 100: case 104: case 106: case 108: case 121:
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
                    return result;
            }
            // A token running past end stops the rebuild rather than copying beyond the stream.
            if (size > end - src)
                return result;
            Array.Copy(data, src, result, dst, size);
            dst += size;
            src += size;
        }
        return result;
    }
}
