/*
 * Walks a byte stream of variable-length tokens, where the first byte of each token is a code that
 * sets how many bytes to step over. RewriteBody edits position fields inside the tokens in place.
 * It shifts values at or past start by shift, converts values stored relative to sourceOrigin into
 * values relative to targetOrigin, and changes a token's code when StepWithinLimit or StepRange
 * returns true. ReadName uses the same stride table to find the first inline string token and
 * decode it. Both methods accept position -1 to mean the stream begins with a 16-bit byte count,
 * and both stop silently at a code they do not list.
 */
using System;

internal partial class RecordScanner
{
    /// <summary>
    /// Mutates data between position and end. The adjust flag gates the rewriting of most tokens,
    /// but the sheet-qualified families (58/90/122 and 59/91/123) are tested against the context
    /// whether or not adjust is set. Each code change lands on a code with the same stride: 36+6=42
    /// and 44-2=42 are both 5-byte tokens. Because of this, stepping stays aligned after a rewrite
    /// within the same loop.
    /// </summary>
    internal static void RewriteBody(RecordContext context, bool adjust, int start, int shift, int sourceOrigin, int targetOrigin, int position, int end, byte[] data)
    {
        // With -1, tokens start at offset 2 and the 16-bit count at offset 0 sets the end, so the
        // end argument is ignored; a count of 9 gives end 11.
        if (position == -1)
        {
            position = 2;
            end = position + BitConverter.ToUInt16(data, 0);
        }
        while (position < end)
        {
            // The code decides both the stride and whether any bytes are rewritten; any code not
            // listed falls to default and ends the scan.
            byte token = data[position];
            switch (token)
            {
                case 1:
                {
                    // The byte at +3 moves only when it is at least start, and the sum is capped
                    // at 255 rather than wrapping: start 10, shift 250 and value 20 store 255.
                    if (adjust)
                    {
                        int first = data[position + 3];
                        if (first >= start)
                        {
                            first += shift;
                            if (first > 255)
                            {
                                first = 255;
                            }
                            data[position + 3] = (byte)first;
                        }
                    }
                    position += 5;
                    break;
                }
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
                    // Codes 3 through 22 carry no operand bytes.
                    position++;
                    break;
                case 23:
                {
                    // Three header bytes hold the code, the character count and a flag; a nonzero
                    // flag means two bytes per character, so a count of 4 steps 11 bytes with the
                    // flag set and 7 without.
                    byte length = data[position + 1];
                    if (data[position + 2] != 0)
                    {
                        position += length * 2 + 3;
                    }
                    else
                    {
                        position += length + 3;
                    }
                    break;
                }
                case 25:
                {
                    // Attribute 4 carries a 16-bit size at +4 and the stride becomes that size
                    // plus 4; every other attribute value is a fixed 4 bytes.
                    byte attribute = data[position + 1];
                    if (attribute == 4)
                    {
                        ushort size = BitConverter.ToUInt16(data, position + 4);
                        position += size + 4;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                }
                case 28:
                case 29:
                    position += 2;
                    break;
                // The groups below differ only in stride; these strides match ReadName's, so both
                // methods split the same stream at the same boundaries.
                case 30:
                case 33:
                case 65:
                case 97:
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 35:
                case 67:
                case 99:
                case 42:
                case 74:
                case 106:
                    position += 5;
                    break;
                case 32:
                case 64:
                case 96:
                    position += 8;
                    break;
                case 31:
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
                case 57:
                case 89:
                case 121:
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
                case 36:
                case 68:
                case 100:
                {
                    // If StepWithinLimit returns true, the code is raised by 6 (36→42, 68→74,
                    // 100→106) and the operand bytes are left as they were; otherwise the value it
                    // updated through ref is written back to +3.
                    if (adjust)
                    {
                        int first = data[position + 3];
                        if (StepWithinLimit(start, shift, ref first, 255))
                        {
                            data[position] = (byte)(data[position] + 6);
                        }
                        else
                        {
                            data[position + 3] = (byte)first;
                        }
                    }
                    position += 5;
                    break;
                }
                case 37:
                case 69:
                case 101:
                {
                    if (adjust)
                    {
                        int first = data[position + 5];
                        int last = data[position + 7];
                        // A pair at +5 and +7 that spans exactly 0 to 255 is neither shifted nor
                        // recoded; any other pair is passed to StepRange, with true raising the
                        // code by 6 (37→43) and false storing both updated ends.
                        if (first != 0 || last != 255)
                        {
                            if (StepRange(start, shift, ref first, ref last, 255))
                            {
                                data[position] = (byte)(data[position] + 6);
                            }
                            else
                            {
                                data[position + 5] = (byte)first;
                                data[position + 7] = (byte)last;
                            }
                        }
                    }
                    position += 9;
                    break;
                }
                case 44:
                case 76:
                case 108:
                {
                    if (adjust)
                    {
                        // When IsBit6Set reports true for the byte at +4, the byte at +3 is an
                        // offset from sourceOrigin, with 127 and above counting as negative. With
                        // sourceOrigin 10, byte 250 gives 250-256+10 = 4 and byte 5 gives 15.
                        bool relative = IsBit6Set(data[position + 4]);
                        int first = data[position + 3];
                        if (relative)
                        {
                            if (first >= 127)
                            {
                                first = first - 255 - 1 + sourceOrigin;
                            }
                            else
                            {
                                first += sourceOrigin;
                            }
                        }
                        if (StepWithinLimit(start, shift, ref first, 255))
                        {
                            // A true result lowers the code by 2 (44→42, 76→74, 108→106), matching
                            // the stride of the recoded token.
                            data[position] = (byte)(data[position] - 2);
                        }
                        else if (!relative)
                        {
                            data[position + 3] = (byte)first;
                        }
                        else if (first <= targetOrigin)
                        {
                            data[position + 3] = (byte)(255 - targetOrigin + first + 1);
                        }
                        else
                        {
                            data[position + 3] = (byte)(first - targetOrigin);
                        }
                    }
                    position += 5;
                    break;
                }
                case 45:
                case 77:
                case 109:
                {
                    if (adjust)
                    {
                        // The flags at +6 and +8 are read separately, so each end of the range is
                        // converted from sourceOrigin on its own, just like the single field in
                        // the 44 family.
                        bool relativeFirst = IsBit6Set(data[position + 6]);
                        bool relativeLast = IsBit6Set(data[position + 8]);
                        int first = data[position + 5];
                        if (relativeFirst)
                        {
                            if (first >= 127)
                            {
                                first = first - 255 - 1 + sourceOrigin;
                            }
                            else
                            {
                                first += sourceOrigin;
                            }
                        }
                        int last = data[position + 7];
                        if (relativeLast)
                        {
                            if (last >= 127)
                            {
                                last = last - 255 - 1 + sourceOrigin;
                            }
                            else
                            {
                                last += sourceOrigin;
                            }
                        }
                        if (StepRange(start, shift, ref first, ref last, 255))
                        {
                            // A true result lowers the code by 2 (45→43, 77→75, 109→107); neither
                            // end is written back in that case.
                            data[position] = (byte)(data[position] - 2);
                        }
                        else
                        {
                            // The two ends are re-encoded against targetOrigin independently,
                            // using the same rule and wrap at 256 as the single-field case.
                            if (!relativeFirst)
                            {
                                data[position + 5] = (byte)first;
                            }
                            else if (first <= targetOrigin)
                            {
                                data[position + 5] = (byte)(255 - targetOrigin + first + 1);
                            }
                            else
                            {
                                data[position + 5] = (byte)(first - targetOrigin);
                            }
                            if (!relativeLast)
                            {
                                data[position + 7] = (byte)last;
                            }
                            else if (last <= targetOrigin)
                            {
                                data[position + 7] = (byte)(255 - targetOrigin + last + 1);
                            }
                            else
                            {
                                data[position + 7] = (byte)(last - targetOrigin);
                            }
                        }
                    }
                    position += 9;
                    break;
                }
                case 58:
                case 90:
                case 122:
                {
                    // The 16-bit sheet index at +1 goes through context.kuf().sft().llb and must
                    // equal context.kws() before the field at +5 is touched; when StepWithinLimit
                    // returns true, the code rises by 2 (58→60, 90→92, 122→124).
                    int sheet = BitConverter.ToUInt16(data, position + 1);
                    if (context.kuf().sft().llb(sheet) == context.kws())
                    {
                        int first = data[position + 5];
                        if (StepWithinLimit(start, shift, ref first, 255))
                        {
                            data[position] = (byte)(data[position] + 2);
                        }
                        else
                        {
                            data[position + 5] = (byte)first;
                        }
                    }
                    position += 7;
                    break;
                }
                case 59:
                case 91:
                case 123:
                {
                    int sheet = BitConverter.ToUInt16(data, position + 1);
                    if (context.kuf().sft().llb(sheet) == context.kws())
                    {
                        int first = data[position + 7];
                        int last = data[position + 9];
                        // This has the same full-span skip as the 37 family, here for the ends at
                        // +7 and +9; a true result from StepRange raises the code by 2 (59→61),
                        // and otherwise both ends are stored.
                        if (first != 0 || last != 255)
                        {
                            if (StepRange(start, shift, ref first, ref last, 255))
                            {
                                data[position] = (byte)(data[position] + 2);
                            }
                            else
                            {
                                data[position + 7] = (byte)first;
                                data[position + 9] = (byte)last;
                            }
                        }
                    }
                    position += 11;
                    break;
                }
                default:
                    // An unlisted code returns without an error and leaves every later byte
                    // unchanged.
                    return;
            }
        }
    }

    /// <summary>
    /// Returns the characters of the first 23-coded token found, or null. Without the -1 header
    /// form, the scan runs to the end of data.
    /// </summary>
    internal static string ReadName(byte[] data, int position)
    {
        // The end is data.Length unless the header form below replaces it.
        int end = data.Length;
        if (position == -1)
        {
            position = 2;
            end = position + BitConverter.ToUInt16(data, 0);
        }
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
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
                    int length = data[position + 1];
                    bool compressed = data[position + 2] == 0;
                    // A zero flag byte means compressed characters; length is the character count
                    // from the header, and the text starts after the 3 header bytes.
                    return StringCodec.ReadUnicodeChars(data, position + 3, compressed, length);
                }
                case 25:
                {
                    byte attribute = data[position + 1];
                    if (attribute == 4)
                    {
                        ushort size = BitConverter.ToUInt16(data, position + 4);
                        position += size + 4;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                }
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                // Code 1 and the 36 and 44 families are skipped as 5-byte tokens here, the same
                // strides RewriteBody uses when it edits them.
                case 1:
                case 35:
                case 67:
                case 99:
                case 36:
                case 68:
                case 100:
                case 42:
                case 74:
                case 106:
                case 44:
                case 76:
                case 108:
                    position += 5;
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
                case 57:
                case 89:
                case 121:
                // The 58 family is 7 bytes here, as in RewriteBody, where it may be recoded to the
                // 60 family of the same size.
                case 58:
                case 90:
                case 122:
                case 60:
                case 92:
                case 124:
                    position += 7;
                    break;
                case 32:
                case 64:
                case 96:
                    position += 8;
                    break;
                // The 37 and 45 families share the 9-byte stride of the codes they can be recoded
                // to.
                case 31:
                case 37:
                case 69:
                case 101:
                case 43:
                case 75:
                case 107:
                case 45:
                case 77:
                case 109:
                    position += 9;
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
                    // An unlisted code returns null, the same result as finding no string.
                    return null;
            }
        }
        // The scan reached the end without meeting a 23-coded token.
        return null;
    }
}
