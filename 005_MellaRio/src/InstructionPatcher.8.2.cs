/*
 * Walks a packed byte buffer of typed tokens. Each token starts with a one-byte type code, and
 * that code alone decides how many bytes the token spans. PatchInstructions rewrites index bytes
 * inside some tokens in place, while ReadName returns the first embedded string it meets. Both
 * methods use the same per-type size table, so a change to one token's length has to be made in
 * both or the walks fall out of step. Both take position -1 to mean the buffer opens with a
 * two-byte length prefix, and both stop early on a type code they do not list.
 */
using System;

internal partial class InstructionPatcher
{
    /// <summary>
    /// Shifts the one-byte indexes stored in the tokens of tokens, in place. An index at or above
    /// startIndex moves by shiftCount; baseIndex and rebaseIndex convert relative indexes to
    /// absolute values and back. Plain and relative tokens are patched only when patchLocal is
    /// true. Sheet-qualified tokens are patched only when the record lookup matches. When
    /// StepWithinRange or StepRangeBounds returns true, the token's type code is changed instead of
    /// its index; every such change lands on a code whose token has the same byte size.
    /// </summary>
    internal static void PatchInstructions(WorksheetRecord record, bool patchLocal, int startIndex, int shiftCount,
        int baseIndex, int rebaseIndex, int position, int endPosition, byte[] tokens)
    {
        int first;
        int last = 0;
        int sheetIndex;
        byte length;
        bool firstRelative, lastRelative;
        byte tokenType, attrType;
        ushort choiceCount;

        // Position -1 means the caller passed the whole buffer. Bytes 0 and 1 then hold the length
        // of the token area, and endPosition is derived from it; otherwise the caller's
        // endPosition is used as given.
        if (position == -1)
        {
            position = 2;
            endPosition = position + BitConverter.ToUInt16(tokens, 0);
        }

        // Each case must advance position by exactly its token's size. One wrong size would make
        // every later byte be read as the wrong field.
        while (position < endPosition)
        {
            tokenType = tokens[position];
            switch (tokenType)
            {
                // The index sits at offset 3 and is shifted directly, capped at 255. With
                // startIndex 4 and shiftCount 3, a stored 10 becomes 13 and a stored 254 becomes
                // 255; a stored 2 is left alone.
                case 1:
                    if (patchLocal)
                    {
                        first = tokens[position + 3];
                        if (first >= startIndex)
                        {
                            first += shiftCount;
                            if (first > 255)
                                first = 255;
                            tokens[position + 3] = (byte)first;
                        }
                    }
                    position += 5;
                    break;
                // Codes 3 to 22 are bare one-byte tokens with no operand to patch or skip.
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
                // String token: the byte at offset 1 is the character count, and a non-zero byte
                // at offset 2 means two bytes per character. For a count of 5 that is 13 bytes in
                // all with the flag set, or 8 with it clear.
                case 23:
                    length = tokens[position + 1];
                    if (tokens[position + 2] != 0)
                        position += (ushort)(length * 2 + 3);
                    else
                        position += (ushort)(length + 3);
                    break;
                // When the subtype byte is 4, the size is taken from the ushort at offset 4 and
                // added to position plus 4; every other subtype is a fixed 4 bytes.
                case 25:
                    attrType = tokens[position + 1];
                    if (attrType == 4)
                    {
                        choiceCount = BitConverter.ToUInt16(tokens, position + 4);
                        position += choiceCount + 4;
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
                // The fixed-size groups here and below are only skipped. Codes sharing a case
                // share a byte size.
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
                    position += 5;
                    break;
                // If StepWithinRange returns true, the code is raised by 6 (36, 68 or 100 become
                // 42, 74 or 106), which keeps the 5-byte size. Otherwise the updated index from
                // its ref argument is written back at offset 3.
                case 36:
                case 68:
                case 100:
                    if (patchLocal)
                    {
                        first = tokens[position + 3];
                        if (StepWithinRange(startIndex, shiftCount, ref first, 255))
                            tokens[position] = (byte)(tokens[position] + 6);
                        else
                            tokens[position + 3] = (byte)first;
                    }
                    position += 5;
                    break;
                case 37:
                case 69:
                case 101:
                    if (patchLocal)
                    {
                        // A range token holds its first index at offset 5 and its last at offset
                        // 7.
                        first = tokens[position + 5];
                        last = tokens[position + 7];
                        // A span of exactly 0 to 255 is left untouched. Any other pair goes
                        // through StepRangeBounds, which can either rewrite both ends or raise the
                        // code by 6 to the 9-byte 43, 75 or 107 group.
                        if (first != 0 || last != 255)
                        {
                            if (StepRangeBounds(startIndex, shiftCount, ref first, ref last, 255))
                            {
                                tokens[position] = (byte)(tokens[position] + 6);
                            }
                            else
                            {
                                tokens[position + 5] = (byte)first;
                                tokens[position + 7] = (byte)last;
                            }
                        }
                    }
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
                case 43:
                case 75:
                case 107:
                    position += 9;
                    break;
                case 44:
                case 76:
                case 108:
                    if (patchLocal)
                    {
                        // IsSecondFlagSet on the byte after the index marks the index as relative.
                        // A stored value of 127 or more counts as negative: with baseIndex 10, a
                        // stored 254 gives 254 - 256 + 10 = 8, and a stored 3 gives 13.
                        firstRelative = IsSecondFlagSet(tokens[position + 4]);
                        first = tokens[position + 3];
                        if (firstRelative)
                        {
                            if (first >= 127)
                                first = first - 255 - 1 + baseIndex;
                            else
                                first += baseIndex;
                        }
                        // A true result lowers the code by 2 to the same-sized 42 group. Otherwise
                        // an absolute index is stored as is, and a relative one is re-encoded
                        // against rebaseIndex. With rebaseIndex 10, an index of 8 becomes 256 - 2
                        // = 254 and 13 becomes 3.
                        if (StepWithinRange(startIndex, shiftCount, ref first, 255))
                            tokens[position] = (byte)(tokens[position] - 2);
                        else if (!firstRelative)
                            tokens[position + 3] = (byte)first;
                        else if (first <= rebaseIndex)
                            tokens[position + 3] = (byte)(255 - rebaseIndex + first + 1);
                        else
                            tokens[position + 3] = (byte)(first - rebaseIndex);
                    }
                    position += 5;
                    break;
                case 45:
                case 77:
                case 109:
                    if (patchLocal)
                    {
                        // Both ends of the range carry their own relative flag, at offsets 6 and
                        // 8, so each is decoded against baseIndex and re-encoded against
                        // rebaseIndex separately. For example, the first end can be relative while
                        // the last is absolute.
                        firstRelative = IsSecondFlagSet(tokens[position + 6]);
                        lastRelative = IsSecondFlagSet(tokens[position + 8]);
                        first = tokens[position + 5];
                        if (firstRelative)
                        {
                            if (first >= 127)
                                first = first - 255 - 1 + baseIndex;
                            else
                                first += baseIndex;
                        }
                        last = tokens[position + 7];
                        if (lastRelative)
                        {
                            if (last >= 127)
                                last = last - 255 - 1 + baseIndex;
                            else
                                last += baseIndex;
                        }
                        // A true result lowers the code by 2 to the 9-byte 43 group. Otherwise
                        // each end is written back with the same absolute or relative rule as the
                        // single-index case.
                        if (StepRangeBounds(startIndex, shiftCount, ref first, ref last, 255))
                        {
                            tokens[position] = (byte)(tokens[position] - 2);
                        }
                        else
                        {
                            if (!firstRelative)
                                tokens[position + 5] = (byte)first;
                            else if (first <= rebaseIndex)
                                tokens[position + 5] = (byte)(255 - rebaseIndex + first + 1);
                            else
                                tokens[position + 5] = (byte)(first - rebaseIndex);

                            if (!lastRelative)
                                tokens[position + 7] = (byte)last;
                            else if (last <= rebaseIndex)
                                tokens[position + 7] = (byte)(255 - rebaseIndex + last + 1);
                            else
                                tokens[position + 7] = (byte)(last - rebaseIndex);
                        }
                    }
                    position += 9;
                    break;
                case 57:
                case 89:
                case 121:
                    position += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    // These tokens name a sheet through the ushort at offset 1. They are patched
                    // only when the lwf lookup on srz of the record's rows equals
                    // GetItemCountValue, and patchLocal is not consulted. The index sits at offset
                    // 5, and a true result raises the code by 2 to the 7-byte 60 group.
                    sheetIndex = BitConverter.ToUInt16(tokens, position + 1);
                    if (record.GetRows().srz().lwf(sheetIndex) == record.GetItemCountValue())
                    {
                        first = tokens[position + 5];
                        if (StepWithinRange(startIndex, shiftCount, ref first, 255))
                            tokens[position] = (byte)(tokens[position] + 2);
                        else
                            tokens[position + 5] = (byte)first;
                    }
                    position += 7;
                    break;
                case 59:
                case 91:
                case 123:
                    sheetIndex = BitConverter.ToUInt16(tokens, position + 1);
                    // Same record check as above, with the range ends at offsets 7 and 9. The full
                    // 0 to 255 span is skipped, and a true result raises the code by 2 to the
                    // 11-byte 61 group.
                    if (record.GetRows().srz().lwf(sheetIndex) == record.GetItemCountValue())
                    {
                        first = tokens[position + 7];
                        last = tokens[position + 9];
                        if (first != 0 || last != 255)
                        {
                            if (StepRangeBounds(startIndex, shiftCount, ref first, ref last, 255))
                            {
                                tokens[position] = (byte)(tokens[position] + 2);
                            }
                            else
                            {
                                tokens[position + 7] = (byte)first;
                                tokens[position + 9] = (byte)last;
                            }
                        }
                    }
                    position += 11;
                    break;
                case 60:
                case 92:
                case 124:
                    position += 7;
                    break;
                case 61:
                case 93:
                case 125:
                    position += 11;
                    break;
                // An unlisted code has no known size, so the walk stops here and leaves the rest
                // of the buffer unchanged.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Returns the text of the first string token (code 23), decoded by LengthPrefixWriter.akcm. It
    /// returns null if no string token comes first before the end or before an unknown code.
    /// Position -1 has the same length-prefix meaning as in PatchInstructions.
    /// </summary>
    internal static string ReadName(byte[] tokens, int position)
    {
        byte tokenType, attrType;
        int end, charCount;
        bool compressed;
        ushort choiceCount;

        // Without the length prefix, the walk runs to the end of the array.
        end = tokens.Length;
        if (position == -1)
        {
            position = 2;
            end = position + BitConverter.ToUInt16(tokens, 0);
        }

        while (position < end)
        {
            tokenType = tokens[position];
            switch (tokenType)
            {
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
                // The zero flag at offset 2 means one byte per character, matching the size rule
                // PatchInstructions uses to skip this token. The characters start at offset 3.
                case 23:
                    charCount = tokens[position + 1];
                    compressed = tokens[position + 2] == 0;
                    return LengthPrefixWriter.akcm(tokens, position + 3, compressed, charCount);
                case 25:
                    attrType = tokens[position + 1];
                    if (attrType == 4)
                    {
                        choiceCount = BitConverter.ToUInt16(tokens, position + 4);
                        position += choiceCount + 4;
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
                    position += 5;
                    break;
                // Tokens that PatchInstructions rewrites are only skipped here. Their sizes must
                // match that method's.
                case 36:
                case 68:
                case 100:
                    position += 5;
                    break;
                case 37:
                case 69:
                case 101:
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
                case 43:
                case 75:
                case 107:
                    position += 9;
                    break;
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
                    position += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    position += 7;
                    break;
                case 59:
                case 91:
                case 123:
                    position += 11;
                    break;
                case 60:
                case 92:
                case 124:
                    position += 7;
                    break;
                case 61:
                case 93:
                case 125:
                    position += 11;
                    break;
                // An unknown code ends the search with no string.
                default:
                    return null;
            }
        }
        // Reached when the end is passed without meeting a string token.
        return null;
    }
}
