/*
 * Walks a token buffer from a start offset to an exclusive end, advancing by each token's fixed or
 * embedded length, and rewrites index fields in place. Most index-carrying tokens are adjusted
 * only when shift is true. The 58 and 59 families are adjusted when their reference resolves to
 * sheet.ljz(), and subtype 25 of token 24 is adjusted when it resolves to a table group in the
 * matching book. Adjustments go through TryStepBounded or TryStepRange with a limit of 16383. When
 * these return true, the token code is swapped for another code of equal length, so the stream
 * stays aligned for later scans.
 */
using System;

internal partial class RecordScanner
{
    /// <summary>
    /// Edits data in place and returns nothing. The walk stops early, leaving the remaining bytes
    /// untouched, as soon as it meets a token code it does not handle.
    /// </summary>
    internal static void WriteRecords(SheetModel sheet, bool shift, int startIndex, int delta, int sourceBase, int targetBase, int position, int end, byte[] data)
    {
        int first;
        int second;
        int length;
        int referenceIndex;
        int bookIndex;
        int sheetIndex;
        int tableId;
        int low;
        int high;
        bool firstRelative;
        bool secondRelative;
        byte token;
        byte subType;
        ushort skip;
        RecordGroup group;

        // A position of -1 means the stream carries a four-byte length prefix at offset 0.
        // Scanning starts after the prefix, so a prefix of 20 gives position 4 and end 24.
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
                    // Values below startIndex keep their value. Shifted values are capped at
                    // 1048575 only on the high side. For example, startIndex 10, delta 5 and a
                    // stored 1048573 gives 1048578, which is cut to 1048575.
                    if (shift)
                    {
                        first = ValueCodec.anue(data, position + 5);
                        if (first >= startIndex)
                        {
                            first += delta;
                            if (first > 1048575)
                            {
                                first = 1048575;
                            }
                            ValueCodec.anue(data, position + 5, first, 0, false, false);
                        }
                    }
                    position += 7;
                    break;

                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    position++;
                    break;

                case 23:
                    // The length field counts two-byte units after a three-byte header, so a
                    // length of 5 advances the position by 13.
                    length = BitConverter.ToUInt16(data, position + 1);
                    position += length * 2 + 3;
                    break;

                case 24:
                    subType = data[position + 1];
                    // Subtype 25 occupies 14 bytes. It carries a reference index at +2, a flag
                    // byte at +5, a table id at +6 and two 16-bit indexes at +10 and +12.
                    if (subType == 25)
                    {
                        referenceIndex = BitConverter.ToUInt16(data, position + 2);
                        tableId = BitConverter.ToInt32(data, position + 6);
                        bookIndex = sheet.lho().suf().lyl(referenceIndex);
                        sheetIndex = sheet.lho().suf().lyk(referenceIndex);
                        // The table is rewritten only when the reference resolves to the book
                        // given by suj() and to an in-range sheet position. Otherwise the bytes
                        // are skipped unchanged.
                        if (bookIndex == sheet.lho().suj() && sheetIndex >= 0 && sheetIndex < sheet.lho().Count)
                        {
                            group = sheet.lho().stx(sheetIndex).liq().tct(tableId);
                            // Tokens whose flag byte already has both 48 bits set are left alone.
                            // This keeps a token marked on an earlier pass from being processed
                            // again.
                            if (group != null && (data[position + 5] & 48) == 0)
                            {
                                low = BitConverter.ToUInt16(data, position + 10);
                                high = BitConverter.ToUInt16(data, position + 12);
                                // An out-of-range high collapses to low. With a group of 4
                                // entries, low 1 and high 9 become 1 and 1.
                                if (low < group.qjv().Count)
                                {
                                    if (high >= group.qjv().Count)
                                    {
                                        high = low;
                                    }
                                    // The stored indexes are relative to the group. Adding qjq()
                                    // makes them absolute for the step check, and the else branch
                                    // subtracts it again before writing. For example, qjq() of 3
                                    // and a stored low of 2 gives 5.
                                    low += group.qjq();
                                    high += group.qjq();
                                    if (TryStepRange(startIndex, delta, ref low, ref high, 16383))
                                    {
                                        // On a true result the two flag bits are set and the four
                                        // table-id bytes are filled with 255. The index bytes at
                                        // +10 and +12 are not written.
                                        data[position + 5] |= 48;
                                        data[position + 6] = 255;
                                        data[position + 7] = 255;
                                        data[position + 8] = 255;
                                        data[position + 9] = 255;
                                    }
                                    else
                                    {
                                        low -= group.qjq();
                                        high -= group.qjq();
                                        // Only the low two bytes of each Int32 are copied back,
                                        // matching the 16-bit fields they were read from.
                                        Array.Copy(BitConverter.GetBytes(low), 0, data, position + 10, 2);
                                        Array.Copy(BitConverter.GetBytes(high), 0, data, position + 12, 2);
                                    }
                                }
                            }
                        }
                        position += 14;
                    }
                    else if (subType == 29)
                    {
                        position += 5;
                    }
                    else
                    {
                        position++;
                    }
                    break;

                case 25:
                    subType = data[position + 1];
                    if (subType == 4)
                    {
                        // For subtype 4 the 16-bit value at +4 is added on top of the four header
                        // bytes.
                        skip = BitConverter.ToUInt16(data, position + 4);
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

                // Token codes in a family differ by 32, for example 33, 65 and 97. Each family
                // shares one length.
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
                    if (shift)
                    {
                        first = ValueCodec.anue(data, position + 5);
                        // A true result adds 6 to the code, turning 36, 68 and 100 into 42, 74 and
                        // 106. Those codes are also seven bytes long and are skipped without
                        // edits, so the stream stays aligned.
                        if (TryStepBounded(startIndex, delta, ref first, 16383))
                        {
                            data[position] += 6;
                        }
                        else
                        {
                            ValueCodec.anue(data, position + 5, first, 0, false, false);
                        }
                    }
                    position += 7;
                    break;

                case 37:
                case 69:
                case 101:
                    if (shift)
                    {
                        first = ValueCodec.anue(data, position + 9);
                        second = ValueCodec.anue(data, position + 11);
                        // The pair 0 and 16383 is left unchanged. Any other pair is stepped, and a
                        // true result moves 37, 69 and 101 to the 13-byte codes 43, 75 and 107.
                        if (first != 0 || second != 16383)
                        {
                            if (TryStepRange(startIndex, delta, ref first, ref second, 16383))
                            {
                                data[position] += 6;
                            }
                            else
                            {
                                ValueCodec.anue(data, position + 9, first, 0, false, false);
                                ValueCodec.anue(data, position + 11, second, 0, false, false);
                            }
                        }
                    }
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
                    if (shift)
                    {
                        // The flag byte at +6 decides both how anud reads the value relative to
                        // sourceBase and how the result is written against targetBase. The flag
                        // must be read before the rewrite, because anue overwrites that byte.
                        firstRelative = IsBit6Set(data[position + 6]);
                        first = ValueCodec.anud(data, position + 5, sourceBase, data[position + 6]);
                        if (TryStepBounded(startIndex, delta, ref first, 16383))
                        {
                            // Subtracting 2 maps 44, 76 and 108 to 42, 74 and 106, which are the
                            // same seven-byte codes used by the 36 family.
                            data[position] -= 2;
                        }
                        else
                        {
                            ValueCodec.anue(data, position + 5, first, targetBase, !firstRelative, true);
                        }
                    }
                    position += 7;
                    break;

                case 45:
                case 77:
                case 109:
                    if (shift)
                    {
                        // Both flag bytes are captured before either endpoint is rewritten,
                        // because each anue call writes its own flag byte.
                        firstRelative = IsBit6Set(data[position + 10]);
                        secondRelative = IsBit6Set(data[position + 12]);
                        first = ValueCodec.anud(data, position + 9, sourceBase, data[position + 10]);
                        second = ValueCodec.anud(data, position + 11, sourceBase, data[position + 12]);
                        if (TryStepRange(startIndex, delta, ref first, ref second, 16383))
                        {
                            // Subtracting 2 maps this family onto the 13-byte codes 43, 75 and
                            // 107.
                            data[position] -= 2;
                        }
                        else
                        {
                            ValueCodec.anue(data, position + 9, first, targetBase, !firstRelative, true);
                            ValueCodec.anue(data, position + 11, second, targetBase, !secondRelative, true);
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
                    referenceIndex = BitConverter.ToUInt16(data, position + 1);
                    // These tokens ignore shift. They are adjusted only when the reference index
                    // at +1 resolves through lyk() to the same value as sheet.ljz().
                    if (sheet.lho().suf().lyk(referenceIndex) == sheet.ljz())
                    {
                        first = ValueCodec.anue(data, position + 7);
                        if (TryStepBounded(startIndex, delta, ref first, 16383))
                        {
                            // Adding 2 maps 58, 90 and 122 to 60, 92 and 124, which are nine-byte
                            // codes that are skipped without edits.
                            data[position] += 2;
                        }
                        else
                        {
                            ValueCodec.anue(data, position + 7, first, 0, false, false);
                        }
                    }
                    position += 9;
                    break;

                case 59:
                case 91:
                case 123:
                    referenceIndex = BitConverter.ToUInt16(data, position + 1);
                    if (sheet.lho().suf().lyk(referenceIndex) == sheet.ljz())
                    {
                        first = ValueCodec.anue(data, position + 11);
                        second = ValueCodec.anue(data, position + 13);
                        // As with the 37 family, the pair 0 and 16383 is skipped. A true result
                        // adds 2, moving to the 15-byte codes 61, 93 and 125.
                        if (first != 0 || second != 16383)
                        {
                            if (TryStepRange(startIndex, delta, ref first, ref second, 16383))
                            {
                                data[position] += 2;
                            }
                            else
                            {
                                ValueCodec.anue(data, position + 11, first, 0, false, false);
                                ValueCodec.anue(data, position + 13, second, 0, false, false);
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

                // Codes with no case here, such as 26, 27 or 46, end the method at once. Any later
                // tokens in the range are not visited.
                default:
                    return;
            }
        }
    }
}
