/*
 * Shifts index values stored inside a serialized token byte array, editing the array in place as
 * it walks from position to end one token at a time. Each token's first byte picks how many bytes
 * to skip, either a fixed count or one read from a length field. Only the reference-bearing token
 * families have their 32-bit operands moved by offset, and only operands at or past firstIndex,
 * bounded by 1048575. When TryStepBounded or TryStepRange returns true, the token byte itself is
 * rewritten. Otherwise the adjusted operands go back through ValueCodec.anuf, and relative
 * operands are decoded against baseIndex and re-encoded against newBaseIndex.
 */
using System;
internal partial class RecordScanner
{
    /// <summary>
    /// Only the tokens array carries results back, because position and end are passed by value.
    /// isSameSheet gates the unqualified families, while the sheet-qualified families 58/59 test
    /// their own sheetRef instead.
    /// </summary>
    internal static void TranslateBytecode(SheetModel sheet, bool isSameSheet, int firstIndex, int offset, int baseIndex, int newBaseIndex, int position, int end, byte[] tokens)
    {
        // A position of -1 means the whole buffer: its first four bytes hold the body length, so a
        // stored length of 20 gives a walk over bytes 4 through 23.
        if (position == -1)
        {
            position = 4;
            end = position + BitConverter.ToInt32(tokens, 0);
        }
        while (position < end)
        {
            byte token = tokens[position];
            int first, last, sheetRef;
            bool firstRelative, lastRelative;
            // Every case must advance by the token's exact size, since a wrong step would make
            // every later byte be read as the wrong token.
            switch (token)
            {
                case 1:
                case 2:
                    if (isSameSheet)
                    {
                        first = BitConverter.ToInt32(tokens, position + 1);
                        // Indices below firstIndex stay put; for example, with firstIndex 5 and
                        // offset 3, an index of 10 becomes 13 while 4 is unchanged.
                        if (first >= firstIndex)
                        {
                            first += offset;
                            // The sum is capped rather than rejected, so 1048574 plus 3 is stored
                            // as 1048575.
                            if (first > 1048575)
                            {
                                first = 1048575;
                            }
                            ValueCodec.anuf(tokens, position + 1, first, 0, false, false);
                        }
                    }
                    position += 7;
                    break;
                // These tokens are a single byte with no operand.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                    // The two-byte count is in two-byte units after a three-byte header, so a
                    // count of 5 skips 13 bytes.
                    int length = BitConverter.ToUInt16(tokens, position + 1);
                    position += length * 2 + 3;
                    break;
                case 25:
                    byte attribute = tokens[position + 1];
                    // Only attribute 4 carries a variable size at offset 4; a size of 8 skips 12
                    // bytes, and every other attribute is a fixed 4 bytes.
                    if (attribute == 4)
                    {
                        ushort size = BitConverter.ToUInt16(tokens, position + 4);
                        position += size + 4;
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
                case 30: case 33: case 65: case 97:
                    position += 3;
                    break;
                case 31:
                    position += 9;
                    break;
                case 32: case 64: case 96:
                    position += 15;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                    position += 5;
                    break;
                case 36: case 68: case 100:
                    if (isSameSheet)
                    {
                        first = BitConverter.ToInt32(tokens, position + 1);
                        // first is passed by ref, so the else branch writes back whatever
                        // TryStepBounded left in it.
                        if (TryStepBounded(firstIndex, offset, ref first, 1048575))
                        {
                            // On success the operand bytes are left as they were and only the
                            // token byte is raised by 6.
                            tokens[position] = (byte)(tokens[position] + 6);
                        }
                        else
                        {
                            ValueCodec.anuf(tokens, position + 1, first, 0, false, false);
                        }
                    }
                    position += 7;
                    break;
                case 37: case 69: case 101:
                    if (isSameSheet)
                    {
                        first = BitConverter.ToInt32(tokens, position + 1);
                        last = BitConverter.ToInt32(tokens, position + 5);
                        // A pair spanning exactly 0 to 1048575 is left untouched, so that full
                        // span never gets shifted.
                        if (first != 0 || last != 1048575)
                        {
                            if (TryStepRange(firstIndex, offset, ref first, ref last, 1048575))
                            {
                                tokens[position] = (byte)(tokens[position] + 6);
                            }
                            else
                            {
                                ValueCodec.anuf(tokens, position + 1, first, 0, false, false);
                                ValueCodec.anuf(tokens, position + 5, last, 0, false, false);
                            }
                        }
                    }
                    position += 13;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                    position += 7;
                    break;
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 42: case 74: case 106:
                    position += 7;
                    break;
                case 43: case 75: case 107:
                    position += 13;
                    break;
                case 44: case 76: case 108:
                    if (isSameSheet)
                    {
                        // The relative flag has to be read before anue decodes the operand,
                        // because anuf needs its negation to rebuild the same flag byte.
                        firstRelative = IsBit7Set(tokens[position + 6]);
                        // The operand is resolved against baseIndex here and stored against
                        // newBaseIndex below, so relative references stay consistent when the base
                        // moves.
                        first = ValueCodec.anue(tokens, position + 1, baseIndex, tokens[position + 6]);
                        if (TryStepBounded(firstIndex, offset, ref first, 1048575))
                        {
                            // Unlike families 36/37, this family and family 45 lower the token
                            // byte by 2 on success.
                            tokens[position] = (byte)(tokens[position] - 2);
                        }
                        else
                        {
                            ValueCodec.anuf(tokens, position + 1, first, newBaseIndex, !firstRelative, true);
                        }
                    }
                    position += 7;
                    break;
                case 45: case 77: case 109:
                    if (isSameSheet)
                    {
                        firstRelative = IsBit7Set(tokens[position + 10]);
                        lastRelative = IsBit7Set(tokens[position + 12]);
                        // Both ends of the range are decoded, each with its own flag byte, at
                        // offsets 10 and 12.
                        first = ValueCodec.anue(tokens, position + 1, baseIndex, tokens[position + 10]);
                        last = ValueCodec.anue(tokens, position + 5, baseIndex, tokens[position + 12]);
                        if (TryStepRange(firstIndex, offset, ref first, ref last, 1048575))
                        {
                            tokens[position] = (byte)(tokens[position] - 2);
                        }
                        else
                        {
                            ValueCodec.anuf(tokens, position + 1, first, newBaseIndex, !firstRelative, true);
                            ValueCodec.anuf(tokens, position + 5, last, newBaseIndex, !lastRelative, true);
                        }
                    }
                    position += 13;
                    break;
                case 57: case 89: case 121:
                    position += 7;
                    break;
                case 58: case 90: case 122:
                    sheetRef = BitConverter.ToUInt16(tokens, position + 1);
                    // Only operands whose sheetRef resolves through this lookup chain to the same
                    // value as sheet.ljz() are shifted; other sheets are skipped whole.
                    if (sheet.lho().suf().lyk(sheetRef) == sheet.ljz())
                    {
                        first = BitConverter.ToInt32(tokens, position + 3);
                        if (TryStepBounded(firstIndex, offset, ref first, 1048575))
                        {
                            // Sheet-qualified tokens are raised by 2 on success, not by 6.
                            tokens[position] = (byte)(tokens[position] + 2);
                        }
                        else
                        {
                            ValueCodec.anuf(tokens, position + 3, first, 0, false, false);
                        }
                    }
                    position += 9;
                    break;
                case 59: case 91: case 123:
                    sheetRef = BitConverter.ToUInt16(tokens, position + 1);
                    if (sheet.lho().suf().lyk(sheetRef) == sheet.ljz())
                    {
                        first = BitConverter.ToInt32(tokens, position + 3);
                        last = BitConverter.ToInt32(tokens, position + 7);
                        // This applies the same full-span exemption as family 37.
                        if (first != 0 || last != 1048575)
                        {
                            if (TryStepRange(firstIndex, offset, ref first, ref last, 1048575))
                            {
                                tokens[position] = (byte)(tokens[position] + 2);
                            }
                            else
                            {
                                ValueCodec.anuf(tokens, position + 3, first, 0, false, false);
                                ValueCodec.anuf(tokens, position + 7, last, 0, false, false);
                            }
                        }
                    }
                    position += 15;
                    break;
                case 60: case 92: case 124:
                    position += 9;
                    break;
                case 61: case 93: case 125:
                    position += 15;
                    break;
                // Any token byte not listed, including 0, ends the walk at once and leaves the
                // remaining bytes untranslated.
                default:
                    return;
            }
        }
    }
}
