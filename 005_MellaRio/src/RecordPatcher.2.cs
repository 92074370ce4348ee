internal partial class RecordPatcher {
    /// <summary>
    /// Walks the token stream from start to end, using fixed or length-derived token sizes, and
    /// counts entries whose first two bytes are 24 then 25. Each such entry is later rewritten one
    /// byte longer. Counting stops at the first token code not listed, including 26 and 27, and
    /// returns the tally so far.
    /// </summary>
    internal static int CountEntries(byte[] data, int start, int end) {
        int count = 0;
        int pos = start;
        // A start of -1 means the buffer begins with a 4-byte little-endian length and the tokens
        // occupy bytes 4 through 4+length. For a length of 20, end becomes 24.
        if (pos == -1) {
            pos = 4;
            end = pos + System.BitConverter.ToInt32(data, 0);
        }
        while (pos < end) {
            byte token = data[pos];
            switch (token) {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22: {
                    pos++;
                    continue;
                }
                case 23: {
                    // A stored count of 5 gives 5*2+3 = 13 bytes consumed.
                    int length = System.BitConverter.ToUInt16(data, pos + 1);
                    pos += (ushort)(length * 2 + 3);
                    continue;
                }
                case 24: {
                    // Only the 24-25 pair is counted, and it spans 14 bytes; a 24-29 pair spans 6
                    // and any other second byte spans 1.
                    if (data[pos + 1] == 25) {
                        count++;
                        pos += 14;
                    } else if (data[pos + 1] == 29) {
                        pos += 6;
                    } else {
                        pos++;
                    }
                    continue;
                }
                case 25: {
                    if (data[pos + 1] == 4) {
                        ushort choiceCount = System.BitConverter.ToUInt16(data, pos + 2);
                        // A choice list with 3 entries advances 2*3+6 = 12 bytes.
                        pos += choiceCount * 2 + 6;
                    } else {
                        pos += 4;
                    }
                    continue;
                }
                case 28: case 29: {
                    pos += 2;
                    continue;
                }
                case 30: case 33: case 41: case 65: case 73: case 97: case 105: {
                    pos += 3;
                    continue;
                }
                case 34: case 66: case 98: {
                    pos += 4;
                    continue;
                }
                case 35: case 67: case 99: {
                    pos += 5;
                    continue;
                }
                case 38: case 39: case 70: case 71: case 102: case 103:
                case 1: case 36: case 40: case 42: case 44: case 57: case 68: case 72: case 74: case 76:
                case 89: case 100: case 104: case 106: case 108: case 121: {
                    pos += 7;
                    continue;
                }
                case 31: case 58: case 60: case 90: case 92: case 122: case 124: {
                    pos += 9;
                    continue;
                }
                case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109: {
                    pos += 13;
                    continue;
                }
                case 32: case 59: case 61: case 64: case 91: case 93: case 96: case 123: case 125: {
                    pos += 15;
                    continue;
                }
                default: {
                    return count;
                }
            }
        }
        return count;
    }
    /// <summary>
    /// Copies data into an array enlarged by one byte per entry that CountEntries finds. Each
    /// 14-byte 24-25 entry becomes a 15-byte token built from the table it names, and every other
    /// token is copied unchanged.
    /// </summary>
    internal static byte[] RebuildTable(byte[] data, int start, int end, Worksheet2 worksheet) {
        int extra = CountEntries(data, start, end);
        // With nothing to rewrite, the original array itself is returned, not a copy.
        if (extra == 0) {
            return data;
        }
        int pos = start;
        byte[] result = new byte[data.Length + extra];
        int outPos = 0;
        // For a length-prefixed buffer the prefix is rewritten as length+extra, and the bytes
        // after the token body move to newLength+4, which equals end+extra.
        if (pos == -1) {
            pos = 4;
            int length = System.BitConverter.ToInt32(data, 0);
            end = pos + length;
            outPos = 4;
            int newLength = length + extra;
            System.Array.Copy(System.BitConverter.GetBytes(newLength), 0, result, 0, 4);
            if (end <= data.Length) {
                System.Array.Copy(data, end, result, newLength + outPos, data.Length - end);
            }
        } else {
            // Otherwise the bytes before start keep their place and the bytes after end shift
            // right by extra.
            outPos = pos;
            System.Array.Copy(data, 0, result, 0, pos);
            if (end <= data.Length) {
                System.Array.Copy(data, end, result, end + extra, data.Length - end);
            }
        }
        // The index is narrowed to ushort and stored in bytes 1-2 of the template; the template's
        // first byte is always replaced after it is copied.
        int sheetIndex = worksheet.loe().tds().mfa(worksheet.loe().tdw(), worksheet.lqs());
        byte[] areaToken = new byte[3];
        areaToken[0] = 91;
        System.Array.Copy(System.BitConverter.GetBytes((ushort)sheetIndex), 0, areaToken, 1, 2);
        while (pos < end) {
            byte token = data[pos];
            int size;
            switch (token) {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22: {
                    size = 1;
                    break;
                }
                case 23: {
                    int length = System.BitConverter.ToUInt16(data, pos + 1);
                    size = length * 2 + 3;
                    break;
                }
                case 24: {
                    if (data[pos + 1] != 25) {
                        size = data[pos + 1] == 29 ? 6 : 1;
                        break;
                    }
                    // Within the 14-byte entry, byte 5 holds flags, bytes 6-9 a table id and bytes
                    // 10-11 a column within that table.
                    int tableId = System.BitConverter.ToInt32(data, pos + 6);
                    int column = System.BitConverter.ToUInt16(data, pos + 10);
                    AttributeRecord2 table = worksheet.lpk().tlz(tableId);
                    // An unknown table or an out-of-range column yields a 61 token whose remaining
                    // 14 bytes stay zero, since the result array starts zeroed.
                    if (table == null || column >= table.qso().Count) {
                        result[outPos] = 61;
                    } else {
                        System.Array.Copy(areaToken, 0, result, outPos, 3);
                        // Flag 8 is tested before flag 4, so when both are set the lead byte is
                        // 123.
                        if ((data[pos + 5] & 8) != 0) {
                            result[outPos] = 123;
                        } else if ((data[pos + 5] & 4) != 0) {
                            result[outPos] = 91;
                        } else {
                            result[outPos] = 59;
                        }
                        // Example: qsk() of 2 and column 3 give sheet column 5. qsi() of 10 with a
                        // positive qtf() gives first row 11, and qsj() of 20 with qtg() true gives
                        // last row 19.
                        int sheetColumn = table.qsk() + column;
                        int firstRow = table.qsi();
                        if (table.qtf() > 0) {
                            firstRow++;
                        }
                        int lastRow = table.qsj();
                        if (table.qtg()) {
                            lastRow--;
                        }
                        // After the 3-byte lead, the first row sits at +3 and the last row at +7,
                        // then the same column appears twice at +11 and +13, filling 15 bytes.
                        ValueCodec.WriteIntOffset(result, outPos + 3, firstRow, 0, true, false);
                        ValueCodec.WriteIntOffset(result, outPos + 7, lastRow, 0, true, false);
                        ValueCodec.WriteShortColumn(result, outPos + 11, sheetColumn, 0, true, false);
                        ValueCodec.WriteShortColumn(result, outPos + 13, sheetColumn, 0, true, false);
                    }
                    // Output advances 15 while input advances 14, which is where each extra byte
                    // counted earlier is used.
                    outPos += 15;
                    pos += 14;
                    continue;
                }
                case 25: {
                    if (data[pos + 1] == 4) {
                        ushort choiceCount = System.BitConverter.ToUInt16(data, pos + 2);
                        size = choiceCount * 2 + 6;
                    } else {
                        size = 4;
                    }
                    break;
                }
                case 26: case 27: {
                    // Codes 26 and 27 end the rewrite after copying their single byte. Bytes
                    // copied earlier from after end stay where they were placed.
                    result[outPos++] = data[pos++];
                    return result;
                }
                case 28: case 29: {
                    size = 2;
                    break;
                }
                case 30: case 33: case 41: case 65: case 73: case 97: case 105: {
                    size = 3;
                    break;
                }
                case 34: case 66: case 98: {
                    size = 4;
                    break;
                }
                case 35: case 67: case 99: {
                    size = 5;
                    break;
                }
                case 38: case 39: case 70: case 71: case 102: case 103:
                case 1: case 36: case 40: case 42: case 44: case 57: case 68: case 72: case 74: case 76:
                case 89: case 100: case 104: case 106: case 108: case 121: {
                    size = 7;
                    break;
                }
                case 31: case 58: case 60: case 90: case 92: case 122: case 124: {
                    size = 9;
                    break;
                }
                case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109: {
                    size = 13;
                    break;
                }
                case 32: case 59: case 61: case 64: case 91: case 93: case 96: case 123: case 125: {
                    size = 15;
                    break;
                }
                // An unknown code also stops copying and returns the result as built so far.
                default: {
                    return result;
                }
            }
            // Every listed token is copied byte for byte with the same size CountEntries uses,
            // which keeps both walks aligned and makes extra match the growth.
            System.Array.Copy(data, pos, result, outPos, size);
            outPos += size;
            pos += size;
        }
        return result;
    }
}
