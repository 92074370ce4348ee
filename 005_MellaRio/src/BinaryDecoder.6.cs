internal partial class BinaryDecoder {
    /// <summary>
    /// Walks a byte stream of one-byte tokens, each followed by a fixed-size or self-sized payload.
    /// When shiftReferences is set, it rewrites in place the 32-bit values at or beyond startIndex,
    /// moving them by shift and capping them at 1048575. Each token is either rewritten with its
    /// new values or retagged with a sibling code, while first and last carry the values for the
    /// token being handled.
    /// </summary>
    internal static void RewriteInstructions(WorksheetRecord record, bool shiftReferences, int startIndex, int shift, int baseIndex, int relativeBase, int position, int end, byte[] data) {
        int first;
        int last;
        int sheetIndex;
        // A position of -1 means the stream has a four-byte length prefix, so the body starts at
        // offset 4; a stored length of 20 gives end = 24. Any other value is taken as an explicit
        // start and end.
        if (position == -1) {
            position = 4;
            end = (position + System.BitConverter.ToInt32(data, 0));
        }
        while (position < end) {
            // Each case must advance position by the exact size of its token; one wrong size would
            // put every later read out of step.
            byte token = data[position];
            switch (token) {
            case 1:
            case 2:
                if (shiftReferences) {
                    // For example, with startIndex 10 and shift 5, a stored 1048574 becomes
                    // 1048575 once capped, while a stored 9 is left as it is. The token takes 7
                    // bytes either way.
                    first = System.BitConverter.ToInt32(data, (position + 1));
                    if (first >= startIndex) {
                        first += shift;
                        if (first > 1048575) {
                            first = 1048575;
                        }
                        ValueCodec2.anrx(data, (position + 1), first, 0, false, false);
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
                // Codes 3 through 22 are bare one-byte tokens with no payload.
                position++;
                break;
            case 23:
                // The 16-bit count is followed by count two-byte units, and 3 covers the token
                // byte plus the count. A count of 5 advances 13 bytes.
                int length = System.BitConverter.ToUInt16(data, (position + 1));
                position += ((length * 2) + 3);
                break;
            case 25:
                // Only option 4 carries its own 16-bit size at offset 4, so a skip of 10 advances
                // 14 bytes. All other options take a fixed 4 bytes.
                byte option = data[(position + 1)];
                if (option == 4) {
                    ushort skip = System.BitConverter.ToUInt16(data, (position + 4));
                    position += (skip + 4);
                }
                else {
                    position += 4;
                }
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
                // When StepWithinBounds returns true, the value is not written back; the token
                // code is raised by 6 instead. 36, 68 and 100 become 42, 74 and 106, which are
                // also 7 bytes long, so the stream length stays the same.
                if (shiftReferences) {
                    first = System.BitConverter.ToInt32(data, (position + 1));
                    if (StepWithinBounds(startIndex, shift, ref first, 1048575)) {
                        data[position] = (byte)(data[position] + 6);
                    }
                    else {
                        ValueCodec2.anrx(data, (position + 1), first, 0, false, false);
                    }
                }
                position += 7;
                break;
            case 37:
            case 69:
            case 101:
                if (shiftReferences) {
                    first = System.BitConverter.ToInt32(data, (position + 1));
                    last = System.BitConverter.ToInt32(data, (position + 5));
                    // A pair of exactly 0 and 1048575 spans the whole range, so it is never
                    // shifted or retagged. When the pair does need changing, retagging by 6 gives
                    // 43, 75 or 107, which are also 13 bytes long.
                    if ((first != 0) || (last != 1048575)) {
                        if (AdvanceIntervalPair(startIndex, shift, ref first, ref last, 1048575)) {
                            data[position] = (byte)(data[position] + 6);
                        }
                        else {
                            ValueCodec2.anrx(data, (position + 1), first, 0, false, false);
                            ValueCodec2.anrx(data, (position + 5), last, 0, false, false);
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
                if (shiftReferences) {
                    // The high bit of the flag byte at offset 6 is passed, negated, to anrx when
                    // the value is written back. The value is read through anrw with baseIndex and
                    // that flag byte, and written through anrx with relativeBase.
                    bool firstRelative = IsHighBitSet(data[(position + 6)]);
                    first = ValueCodec2.anrw(data, (position + 1), baseIndex, data[(position + 6)]);
                    if (StepWithinBounds(startIndex, shift, ref first, 1048575)) {
                        // Subtracting 2 retags 44, 76 and 108 as 42, 74 and 106, which keep the
                        // same 7-byte size.
                        data[position] = (byte)(data[position] - 2);
                    }
                    else {
                        ValueCodec2.anrx(data, (position + 1), first, relativeBase, !firstRelative, true);
                    }
                }
                position += 7;
                break;
            case 45:
            case 77:
            case 109:
                if (shiftReferences) {
                    // Each end of the pair has its own flag byte, at offsets 10 and 12, so the two
                    // ends are read and written back on their own. Retagging by -2 gives 43, 75 or
                    // 107, with the same 13-byte size.
                    bool firstRelative = IsHighBitSet(data[(position + 10)]);
                    bool lastRelative = IsHighBitSet(data[(position + 12)]);
                    first = ValueCodec2.anrw(data, (position + 1), baseIndex, data[(position + 10)]);
                    last = ValueCodec2.anrw(data, (position + 5), baseIndex, data[(position + 12)]);
                    if (AdvanceIntervalPair(startIndex, shift, ref first, ref last, 1048575)) {
                        data[position] = (byte)(data[position] - 2);
                    }
                    else {
                        ValueCodec2.anrx(data, (position + 1), first, relativeBase, !firstRelative, true);
                        ValueCodec2.anrx(data, (position + 5), last, relativeBase, !lastRelative, true);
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
                // A token is only adjusted when lwf maps its 16-bit index to
                // record.GetItemCountValue(). Tokens for other indices are left untouched, but
                // their 9 bytes are still skipped.
                sheetIndex = System.BitConverter.ToUInt16(data, (position + 1));
                if (record.GetRows().srz().lwf(sheetIndex) == record.GetItemCountValue()) {
                    first = System.BitConverter.ToInt32(data, (position + 3));
                    if (StepWithinBounds(startIndex, shift, ref first, 1048575)) {
                        data[position] = (byte)(data[position] + 2);
                    }
                    else {
                        ValueCodec2.anrx(data, (position + 3), first, 0, false, false);
                    }
                }
                position += 9;
                break;
            case 59:
            case 91:
            case 123:
                sheetIndex = System.BitConverter.ToUInt16(data, (position + 1));
                // This uses the same index test as the single-value form, and the same exemption
                // for the full 0 to 1048575 pair. Its values sit at offsets 3 and 7, and adding 2
                // retags it to 61, 93 or 125, which are also 15 bytes long.
                if (record.GetRows().srz().lwf(sheetIndex) == record.GetItemCountValue()) {
                    first = System.BitConverter.ToInt32(data, (position + 3));
                    last = System.BitConverter.ToInt32(data, (position + 7));
                    if ((first != 0) || (last != 1048575)) {
                        if (AdvanceIntervalPair(startIndex, shift, ref first, ref last, 1048575)) {
                            data[position] = (byte)(data[position] + 2);
                        }
                        else {
                            ValueCodec2.anrx(data, (position + 3), first, 0, false, false);
                            ValueCodec2.anrx(data, (position + 7), last, 0, false, false);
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
            default:
                // Any code without a case, such as 24, 26 or 27, ends the walk at once, and the
                // rest of the stream is left as it was.
                return;
            }
        }
    }
}
