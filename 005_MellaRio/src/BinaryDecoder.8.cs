/*
 * Walks a stream of byte-coded tokens in data, from position up to end, and advances past each
 * token by a size set by its leading byte or read from a length field inside it. When adjust is
 * true, the cases that carry stored indices shift them by count around index, using
 * StepWithinBounds or AdvanceIntervalPair. Each such index is either written back in place or left
 * as is while the leading byte is changed. Tokens whose leading byte is in the 44 and 45 groups
 * are decoded against oldBase and re-encoded against newBase. Subtype 25 of token 24 first looks
 * up a BlockGroup through record's rows and translates its columns by that group's qhl() offset.
 */
using System;

internal partial class BinaryDecoder
{
    /// <summary>
    /// Passing position as -1 reads a 32-bit length prefix at offset 0 instead of using the
    /// caller's end, and end is exclusive. With adjust false, no byte of data is changed and the
    /// stream is only walked. Every case must advance by its token's exact size, or every later
    /// token would be read from the wrong offset.
    /// </summary>
    internal static void ProcessStream(WorksheetRecord record, bool adjust, int index, int count, int oldBase, int newBase, int position, int end, byte[] data)
    {
        // These locals are declared once and reused by every token. Each case assigns what it
        // reads before using it, so no value from an earlier token is relied on.
        int first = 0;
        int last = 0;
        int sheetIndex = 0;
        int tableIndex = 0;
        int tableId = 0;
        int ownerIndex = 0;
        int rowIndex = 0;
        BlockGroup group = null;
        int firstColumn = 0;
        int lastColumn = 0;
        bool firstRelative = false;
        bool lastRelative = false;
        byte token = 0;
        byte extendedType = 0;
        byte attrType = 0;
        int length;
        ushort choiceSize;
        // For example, a prefix of 20 makes the walk cover bytes 4 through 23.
        if (position == -1)
        {
            position = 4;
            end = position + BitConverter.ToInt32(data, 0);
        }
        while (position < end)
        {
            token = data[position];
            switch (token)
            {
                case 1:
                case 2:
                    if (adjust)
                    {
                        // Only a value at or above index moves, and it is capped at 1048575. With
                        // index 10 and count 5, a value of 1048573 becomes 1048578 and is clamped
                        // to 1048575, while a value of 9 is left untouched.
                        first = ValueCodec2.anrw(data, position + 5);
                        if (first >= index)
                        {
                            first += count;
                            if (first > 1048575)
                            {
                                first = 1048575;
                            }
                            // The value is written back only when it was shifted, with base 0 and
                            // both flags false.
                            ValueCodec2.anrw(data, position + 5, first, 0, false, false);
                        }
                    }
                    position += 7;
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
                    // Each token in this group is the single leading byte, with no payload.
                    position++;
                    break;
                case 23:
                    // A 16-bit count at +1 gives the payload length in two-byte units. For
                    // example, a count of 5 advances 3 + 10 = 13 bytes.
                    length = BitConverter.ToUInt16(data, position + 1);
                    position += length * 2 + 3;
                    break;
                case 24:
                    extendedType = data[position + 1];
                    if (extendedType == 25)
                    {
                        // The table index is 16-bit at +2, and tableId is a 32-bit value at +6.
                        tableIndex = BitConverter.ToUInt16(data, position + 2);
                        tableId = BitConverter.ToInt32(data, position + 6);
                        ownerIndex = record.GetRows().srz().lwg(tableIndex);
                        rowIndex = record.GetRows().srz().lwf(tableIndex);
                        // If the owner differs from ssc() or the row index is outside the rows,
                        // the token is still consumed as 14 bytes but left unchanged.
                        if (ownerIndex != record.GetRows().ssc() || rowIndex < 0 || rowIndex >= record.GetRows().Count)
                        {
                            position += 14;
                            break;
                        }
                        group = record.GetRows().sru(rowIndex).GetPivots().tan(tableId);
                        // If bits 0x30 of the byte at +5 are already set, the token is skipped, so
                        // a token marked by the branch below is not adjusted again on a later
                        // pass.
                        if (group == null || (data[position + 5] & 48) != 0)
                        {
                            position += 14;
                            break;
                        }
                        firstColumn = BitConverter.ToUInt16(data, position + 10);
                        lastColumn = BitConverter.ToUInt16(data, position + 12);
                        // A firstColumn beyond qhq().Count leaves the token as stored. A
                        // lastColumn out of range collapses to firstColumn. For example, with a
                        // Count of 4, the pair (2, 9) becomes (2, 2).
                        if (firstColumn < group.qhq().Count)
                        {
                            if (lastColumn >= group.qhq().Count)
                            {
                                lastColumn = firstColumn;
                            }
                            // The columns are translated by qhl() before adjustment and translated
                            // back after it. For example, with qhl() at 3, the stored pair (2, 4)
                            // is adjusted as (5, 7).
                            firstColumn += group.qhl();
                            lastColumn += group.qhl();
                            if (AdvanceIntervalPair(index, count, ref firstColumn, ref lastColumn, 16383))
                            {
                                // When AdvanceIntervalPair returns true, the token is marked
                                // through bits 0x30 at +5, and the four bytes at +6..+9 that
                                // tableId was read from are set to 255. The column fields are not
                                // rewritten.
                                data[position + 5] |= 48;
                                data[position + 6] = 255;
                                data[position + 7] = 255;
                                data[position + 8] = 255;
                                data[position + 9] = 255;
                            }
                            else
                            {
                                // Only the low two bytes of each int are copied, into the 16-bit
                                // column fields at +10 and +12.
                                firstColumn -= group.qhl();
                                lastColumn -= group.qhl();
                                Array.Copy(BitConverter.GetBytes(firstColumn), 0, data, position + 10, 2);
                                Array.Copy(BitConverter.GetBytes(lastColumn), 0, data, position + 12, 2);
                            }
                        }
                        position += 14;
                    }
                    else if (extendedType == 29)
                    {
                        position += 5;
                    }
                    else
                    {
                        position++;
                    }
                    break;
                case 25:
                    attrType = data[position + 1];
                    if (attrType == 4)
                    {
                        // For subtype 4, a 16-bit size at +4 is added to the 4-byte header. For
                        // example, a size of 6 advances 10 bytes.
                        choiceSize = BitConverter.ToUInt16(data, position + 4);
                        position += choiceSize + 4;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                // The tokens from here on, apart from those handled with adjust, have a fixed
                // width per group and no field read from them.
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
                    position += 15;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    position += 5;
                    break;
                case 36:
                case 68:
                case 100:
                    if (adjust)
                    {
                        first = ValueCodec2.anrw(data, position + 5);
                        // When StepWithinBounds returns true, the leading byte is raised by 6 and
                        // the stored value is kept. For example, 36 becomes 42, and both are
                        // 7-byte tokens, so the stream stays aligned. Each leading-byte change in
                        // this method keeps the same pattern: 37 becomes 43 (13 bytes), 44 becomes
                        // 42, 45 becomes 43, 58 becomes 60 (9 bytes) and 59 becomes 61 (15 bytes).
                        if (StepWithinBounds(index, count, ref first, 16383))
                        {
                            data[position] += 6;
                        }
                        else
                        {
                            ValueCodec2.anrw(data, position + 5, first, 0, false, false);
                        }
                    }
                    position += 7;
                    break;
                case 37:
                case 69:
                case 101:
                    if (adjust)
                    {
                        first = ValueCodec2.anrw(data, position + 9);
                        last = ValueCodec2.anrw(data, position + 11);
                        // The pair (0, 16383) is never adjusted. Any other pair, for example (0,
                        // 100), goes through AdvanceIntervalPair.
                        if (first != 0 || last != 16383)
                        {
                            if (AdvanceIntervalPair(index, count, ref first, ref last, 16383))
                            {
                                data[position] += 6;
                            }
                            else
                            {
                                // These writes pass 0 as the base, like the neighbouring
                                // non-relative writes.
                                ValueCodec2.anrw(data, position + 9, first, 0, false, false);
                                ValueCodec2.anrw(data, position + 11, last, 0, false, false);
                            }
                        }
                    }
                    // The token is consumed as 13 bytes whether or not it was adjusted.
                    position += 13;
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
                    position += 7;
                    break;
                case 43:
                case 75:
                case 107:
                    position += 13;
                    break;
                case 44:
                case 76:
                case 108:
                    if (adjust)
                    {
                        // The flag byte after each 16-bit field is read before decoding, because
                        // anrv takes both oldBase and that flag. The write-back then uses newBase,
                        // the inverse of the bit 6 test and true.
                        firstRelative = IsBit6Set(data[position + 6]);
                        first = ValueCodec2.anrv(data, position + 5, oldBase, data[position + 6]);
                        if (StepWithinBounds(index, count, ref first, 16383))
                        {
                            data[position] -= 2;
                        }
                        else
                        {
                            ValueCodec2.anrw(data, position + 5, first, newBase, !firstRelative, true);
                        }
                    }
                    position += 7;
                    break;
                case 45:
                case 77:
                case 109:
                    if (adjust)
                    {
                        // The pair form repeats the single-value logic for both ends, with the
                        // flag bytes at +10 and +12 after the fields at +9 and +11.
                        firstRelative = IsBit6Set(data[position + 10]);
                        lastRelative = IsBit6Set(data[position + 12]);
                        first = ValueCodec2.anrv(data, position + 9, oldBase, data[position + 10]);
                        last = ValueCodec2.anrv(data, position + 11, oldBase, data[position + 12]);
                        if (AdvanceIntervalPair(index, count, ref first, ref last, 16383))
                        {
                            data[position] -= 2;
                        }
                        else
                        {
                            ValueCodec2.anrw(data, position + 9, first, newBase, !firstRelative, true);
                            ValueCodec2.anrw(data, position + 11, last, newBase, !lastRelative, true);
                        }
                    }
                    position += 13;
                    break;
                case 57:
                case 89:
                case 121:
                    position += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    // The token is adjusted only when lwf for its 16-bit sheet index at +1 equals
                    // record.GetItemCountValue(). Otherwise it is consumed unchanged.
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (record.GetRows().srz().lwf(sheetIndex) == record.GetItemCountValue())
                    {
                        first = ValueCodec2.anrw(data, position + 7);
                        if (StepWithinBounds(index, count, ref first, 16383))
                        {
                            data[position] += 2;
                        }
                        else
                        {
                            ValueCodec2.anrw(data, position + 7, first, 0, false, false);
                        }
                    }
                    position += 9;
                    break;
                case 59:
                case 91:
                case 123:
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (record.GetRows().srz().lwf(sheetIndex) == record.GetItemCountValue())
                    {
                        first = ValueCodec2.anrw(data, position + 11);
                        last = ValueCodec2.anrw(data, position + 13);
                        // As in the 37 group, the pair (0, 16383) is left alone, and the fields
                        // sit 2 bytes further on at +11 and +13.
                        if (first != 0 || last != 16383)
                        {
                            if (AdvanceIntervalPair(index, count, ref first, ref last, 16383))
                            {
                                data[position] += 2;
                            }
                            else
                            {
                                ValueCodec2.anrw(data, position + 11, first, 0, false, false);
                                ValueCodec2.anrw(data, position + 13, last, 0, false, false);
                            }
                        }
                    }
                    position += 15;
                    break;
                case 60:
                case 92:
                case 124:
                    position += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    position += 15;
                    break;
                // Any leading byte not listed above, for example 26 or 46, stops the walk at once,
                // and every byte after it is left as it was.
                default:
                    return;
            }
        }
    }
}
