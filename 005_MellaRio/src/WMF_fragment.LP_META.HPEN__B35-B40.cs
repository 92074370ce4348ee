/*
 * Rewrites a byte stream of variable-width tokens so that every 14-byte entry led by bytes 24 and
 * 25 becomes an 11-byte entry built from sheet and table values. CountEntries walks the stream
 * first, using a width for each leading byte, and counts those entries. RebuildRecords sizes its
 * output from that count, three bytes shorter per entry, then walks the same stream again and
 * copies every other token unchanged. A start of -1 means the stream carries a two-byte length at
 * offset 0, and any bytes after that length are kept as a trailer. Both walks stop at the first
 * leading byte they do not know.
 */
using System;

internal partial class InstructionPatcher
{
    /// <summary>
    /// Returns how many 24-25 entries lie between start and end. Its width table must stay in step
    /// with the one in RebuildRecords, because that method allocates its output from this count and
    /// would otherwise write past or short of the array.
    /// </summary>
    internal static int CountEntries(byte[] data, int start, int end)
    {
        int count = 0;
        int pos = start;
        if (pos == -1)
        {
            // With start -1 the token bytes begin after the two-byte length at offset 0, and end
            // comes from that length, overriding the passed end; a length of 20 gives pos 2 and
            // end 22.
            pos = 2;
            end = pos + BitConverter.ToUInt16(data, 0);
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
                // Width depends on the length byte at pos+1 and the flag at pos+2: length 4 with a
                // nonzero flag spans 4*2+3 = 11 bytes, and with a zero flag 4+3 = 7.
                case 23:
                {
                    byte length = data[pos + 1];
                    if (data[pos + 2] != 0)
                    {
                        pos += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        pos += (ushort)(length + 3);
                    }
                    break;
                }
                // Only the form with 25 as the second byte is counted, and it spans 14 bytes; 24
                // followed by 29 spans 6, and any other second byte spans just 1.
                case 24:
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
                    break;
                case 25:
                {
                    byte kind = data[pos + 1];
                    // Kind 4 carries a ushort count of two-byte items at pos+2, so a count of 3
                    // spans 3*2+6 = 12 bytes; other kinds span 4.
                    if (kind == 4)
                    {
                        ushort skip = BitConverter.ToUInt16(data, pos + 2);
                        pos += skip * 2 + 6;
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
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    pos += 3;
                    break;
                case 34: case 66: case 98:
                    pos += 4;
                    break;
                case 35: case 36: case 42: case 44:
                case 67: case 68: case 74: case 76:
                case 99: case 100: case 106: case 108:
                    pos += 5;
                    break;
                case 38: case 39:
                case 70: case 71:
                case 102: case 103:
                case 40: case 57: case 58: case 60:
                case 72: case 89: case 90: case 92:
                case 104: case 121: case 122: case 124:
                    pos += 7;
                    break;
                case 32: case 64: case 96:
                    pos += 8;
                    break;
                case 31: case 37: case 43: case 45:
                case 69: case 75: case 77:
                case 101: case 107: case 109:
                    pos += 9;
                    break;
                case 59: case 61: case 91: case 93: case 123: case 125:
                    pos += 11;
                    break;
                default:
                    // Unknown bytes, including 2, 26 and 27, end the walk and return the count so
                    // far.
                    return count;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns data itself when there is nothing to rewrite and a new array otherwise, so callers
    /// cannot rely on getting a copy.
    /// </summary>
    internal static byte[] RebuildRecords(byte[] data, int start, int end, Worksheet2 sheet)
    {
        int entryCount = CountEntries(data, start, end);
        if (entryCount == 0)
        {
            return data;
        }
        int pos = start;
        // Each rewritten entry shrinks from 14 to 11 bytes, so two entries in a 40-byte array give
        // 34. A fresh array starts zeroed, and the rewrite depends on that for bytes it never
        // writes.
        byte[] result = new byte[data.Length - entryCount * 3];
        int outPos = 0;
        if (pos == -1)
        {
            pos = 2;
            int length = BitConverter.ToUInt16(data, 0);
            end = pos + length;
            outPos = 2;
            // The shorter length goes into the two-byte prefix, taking the first two bytes that
            // GetBytes yields for the int.
            int newLength = (short)(length - entryCount * 3);
            Array.Copy(BitConverter.GetBytes(newLength), 0, result, 0, 2);
            // The trailer is copied now to its shifted place, so it survives even when the loop
            // below returns early; with length 30 and one entry, newLength is 27 and the trailer
            // lands at 29 instead of 32.
            if (end <= data.Length)
            {
                Array.Copy(data, end, result, newLength + 2, data.Length - end);
            }
        }
        // Computed once: the reference template holds this index as a ushort in bytes 1-2 and is
        // copied into every rewritten entry, whose first byte is then replaced.
        int sheetIndex = sheet.loe().tds().mfa(sheet.loe().tdw(), sheet.lqs());
        byte[] reference = new byte[3];
        reference[0] = 91;
        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, reference, 1, 2);
        while (pos < end)
        {
            // Widths mirror CountEntries, except that 26 and 27 are handled here and 1 sits in the
            // five-byte group.
            byte token = data[pos];
            switch (token)
            {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    result[outPos++] = data[pos++];
                    break;
                case 23:
                {
                    byte length = data[pos + 1];
                    if (data[pos + 2] != 0)
                    {
                        Array.Copy(data, pos, result, outPos, length * 2 + 3);
                        outPos += length * 2 + 3;
                        pos += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        Array.Copy(data, pos, result, outPos, length + 3);
                        outPos += length + 3;
                        pos += (ushort)(length + 3);
                    }
                    break;
                }
                case 24:
                    if (data[pos + 1] == 25)
                    {
                        // The source entry holds a flag byte at pos+5, an int table id at pos+6
                        // and a ushort column index at pos+10.
                        int tableId = BitConverter.ToInt32(data, pos + 6);
                        int columnIndex = BitConverter.ToUInt16(data, pos + 10);
                        AttributeRecord2 table = sheet.lpk().tlz(tableId);
                        // When no table is found or the column index reaches qso().Count, only the
                        // leading byte 61 is written, and the other ten bytes stay zero from
                        // allocation.
                        if (table == null || columnIndex >= table.qso().Count)
                        {
                            result[outPos] = 61;
                        }
                        else
                        {
                            Array.Copy(reference, 0, result, outPos, 3);
                            // Bit 8 of the flag byte wins over bit 4, so the leading byte is 123,
                            // then 91, and otherwise 59.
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
                            // The row range runs from qsi() to qsj(). It moves in by one at the
                            // top when qtf() is positive and at the bottom when qtg() is true; qsi
                            // 2, qtf 1, qsj 10 and qtg true give rows 3 to 9.
                            int column = table.qsk() + columnIndex;
                            int firstRow = table.qsi();
                            if (table.qtf() > 0)
                            {
                                firstRow++;
                            }
                            int lastRow = table.qsj();
                            if (table.qtg())
                            {
                                lastRow--;
                            }
                            // The layout is the lead byte, the index at 1-2, the first row at 3-4,
                            // the last row at 5-6, and the column in bytes 7 and 9, with 8 and 10
                            // left zero. With qsk 4 and column index 2, the value 6 is written
                            // twice. Rows are truncated to ushort and the column to a byte.
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, result, outPos + 3, 2);
                            Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, result, outPos + 5, 2);
                            result[outPos + 7] = (byte)column;
                            result[outPos + 9] = (byte)column;
                        }
                        // Input advances 14 bytes and output 11, which is the three-byte saving
                        // counted in advance.
                        outPos += 11;
                        pos += 14;
                    }
                    else if (data[pos + 1] == 29)
                    {
                        Array.Copy(data, pos, result, outPos, 6);
                        outPos += 6;
                        pos += 6;
                    }
                    else
                    {
                        result[outPos++] = data[pos++];
                    }
                    break;
                case 25:
                    if (data[pos + 1] == 4)
                    {
                        ushort skip = BitConverter.ToUInt16(data, pos + 2);
                        Array.Copy(data, pos, result, outPos, skip * 2 + 6);
                        outPos += skip * 2 + 6;
                        pos += skip * 2 + 6;
                    }
                    else
                    {
                        Array.Copy(data, pos, result, outPos, 4);
                        outPos += 4;
                        pos += 4;
                    }
                    break;
                case 26: case 27:
                    // 26 and 27 are copied and end the rewrite at once; CountEntries also stops on
                    // them, so no entries after them were counted.
                    result[outPos++] = data[pos++];
                    return result;
                case 28: case 29:
                    Array.Copy(data, pos, result, outPos, 2);
                    outPos += 2;
                    pos += 2;
                    break;
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    Array.Copy(data, pos, result, outPos, 3);
                    outPos += 3;
                    pos += 3;
                    break;
                case 34: case 66: case 98:
                    Array.Copy(data, pos, result, outPos, 4);
                    outPos += 4;
                    pos += 4;
                    break;
                case 1: case 35: case 36: case 42: case 44:
                case 67: case 68: case 74: case 76:
                case 99: case 100: case 106: case 108:
                    Array.Copy(data, pos, result, outPos, 5);
                    outPos += 5;
                    pos += 5;
                    break;
                case 38: case 39:
                case 70: case 71:
                case 102: case 103:
                case 40: case 57: case 58: case 60:
                case 72: case 89: case 90: case 92:
                case 104: case 121: case 122: case 124:
                    Array.Copy(data, pos, result, outPos, 7);
                    outPos += 7;
                    pos += 7;
                    break;
                case 32: case 64: case 96:
                    Array.Copy(data, pos, result, outPos, 8);
                    outPos += 8;
                    pos += 8;
                    break;
                case 31: case 37: case 43: case 45:
                case 69: case 75: case 77:
                case 101: case 107: case 109:
                    Array.Copy(data, pos, result, outPos, 9);
                    outPos += 9;
                    pos += 9;
                    break;
                case 59: case 61: case 91: case 93: case 123: case 125:
                    Array.Copy(data, pos, result, outPos, 11);
                    outPos += 11;
                    pos += 11;
                    break;
                default:
                    // Unknown bytes stop the copy and return the buffer as filled so far.
                    return result;
            }
        }
        return result;
    }
}
