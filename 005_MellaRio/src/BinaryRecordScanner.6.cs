/*
 * Rewrites, in place, the 16-bit position values held in a byte-coded token stream so that values
 * at or past a threshold move by a shift. RelocateInstructions walks the stream one token at a
 * time, using each token code to learn the token's size. For each value it either writes the
 * updated value back or, when StepInRange or AdvanceBounds returns true, swaps the token code for
 * another code of the same size. Relative values are decoded against readBase and re-encoded
 * against writeBase. Scanning stops at the end bound or at the first code the switch does not
 * handle.
 */
using System;

internal partial class BinaryRecordScanner
{
    /// <summary>
    /// Works on data in place and returns nothing. Passing position as -1 means data opens with a
    /// 2-byte length prefix; otherwise the caller supplies the span from position up to the
    /// exclusive end. The relocate flag gates every rewrite except those of the sheet-qualified
    /// tokens.
    /// </summary>
    internal static void RelocateInstructions(SheetModel sheet, bool relocate, int threshold, int shift, int readBase, int writeBase, int position, int end, byte[] data)
    {
        int first;
        int second;
        int sheetIndex;
        byte count;
        ushort length;
        byte token;
        byte option;
        bool relative;
        bool firstRelative;
        bool secondRelative;

        // The prefix is a little-endian ushort counting the bytes after it. For example, a prefix
        // of 12 gives a scan from 2 up to 14.
        if (position == -1)
        {
            position = 2;
            end = position + BitConverter.ToUInt16(data, 0);
        }

        // Every case must advance position by its token's full size. One wrong size would misalign
        // every token after it.
        while (position < end)
        {
            token = data[position];
            switch (token)
            {
                case 1:
                    // Only values at or past threshold move. The sum is clamped rather than
                    // wrapped: 65000 plus a shift of 1000 gives 66000, which is stored as 65535.
                    if (relocate)
                    {
                        first = BitConverter.ToUInt16(data, position + 1);
                        if (first >= threshold)
                        {
                            first += shift;
                            if (first > 65535)
                            {
                                first = 65535;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
                        }
                    }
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

                // The byte at +2 flags two bytes per character. For example, count 5 with the flag
                // set skips 5*2+3 = 13 bytes, and with the flag clear it skips 5+3 = 8.
                case 23:
                    count = data[position + 1];
                    if (data[position + 2] != 0)
                    {
                        position += (ushort)(count * 2 + 3);
                    }
                    else
                    {
                        position += (ushort)(count + 3);
                    }
                    break;

                case 25:
                    option = data[position + 1];
                    // Only option 4 carries a ushort length, read at +4. That length plus 4 is
                    // skipped, so a length of 10 moves position by 14.
                    if (option == 4)
                    {
                        length = BitConverter.ToUInt16(data, position + 4);
                        position += length + 4;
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

                case 36:
                case 68:
                case 100:
                    // When StepInRange returns true, the value is not stored. Instead the code
                    // moves up by 6, to 42, 74 or 106. Those are also 5-byte tokens, so the stream
                    // length and the advance below stay correct.
                    if (relocate)
                    {
                        first = BitConverter.ToUInt16(data, position + 1);
                        if (StepInRange(threshold, shift, ref first, 65535))
                        {
                            data[position] = (byte)(data[position] + 6);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
                        }
                    }
                    position += 5;
                    break;

                case 37:
                case 69:
                case 101:
                    // Reads a pair of values at +1 and +3.
                    if (relocate)
                    {
                        first = BitConverter.ToUInt16(data, position + 1);
                        second = BitConverter.ToUInt16(data, position + 3);
                        // A pair of exactly 0 and 65535 is left untouched, whatever the threshold.
                        if (first != 0 || second != 65535)
                        {
                            // On a true result the code moves up by 6, to 43, 75 or 107, which are
                            // also 9-byte tokens.
                            if (AdvanceBounds(threshold, shift, ref first, ref second, 65535))
                            {
                                data[position] = (byte)(data[position] + 6);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
                                Array.Copy(BitConverter.GetBytes((ushort)second), 0, data, position + 3, 2);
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
                    if (relocate)
                    {
                        // Bit 7 of the byte at +4 marks the value at +1 as a signed offset rather
                        // than an absolute ushort. The offset is made absolute by adding readBase
                        // before the range step.
                        relative = TestBit7(data[position + 4]);
                        if (relative)
                        {
                            first = BitConverter.ToInt16(data, position + 1) + readBase;
                        }
                        else
                        {
                            first = BitConverter.ToUInt16(data, position + 1);
                        }
                        if (StepInRange(threshold, shift, ref first, 65535))
                        {
                            // Moving down by 2 gives 42, 74 or 106, which are 5-byte codes like
                            // this token.
                            data[position] = (byte)(data[position] - 2);
                        }
                        else if (relative)
                        {
                            // A relative value is re-encoded against writeBase. For example, an
                            // absolute 9 with a writeBase of 12 is stored as -3.
                            Array.Copy(BitConverter.GetBytes((short)(first - writeBase)), 0, data, position + 1, 2);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
                        }
                    }
                    position += 5;
                    break;

                case 45:
                case 77:
                case 109:
                    if (relocate)
                    {
                        // Each value of the pair has its own relative flag, in bit 7 of the bytes
                        // at +6 and +8. Each value is decoded and re-encoded on its own, so the
                        // pair can mix relative and absolute forms.
                        firstRelative = TestBit7(data[position + 6]);
                        secondRelative = TestBit7(data[position + 8]);
                        if (firstRelative)
                        {
                            first = BitConverter.ToInt16(data, position + 1) + readBase;
                        }
                        else
                        {
                            first = BitConverter.ToUInt16(data, position + 1);
                        }
                        if (secondRelative)
                        {
                            second = BitConverter.ToInt16(data, position + 3) + readBase;
                        }
                        else
                        {
                            second = BitConverter.ToUInt16(data, position + 3);
                        }
                        if (AdvanceBounds(threshold, shift, ref first, ref second, 65535))
                        {
                            // Moving down by 2 gives 43, 75 or 107, which are 9-byte codes like
                            // this one.
                            data[position] = (byte)(data[position] - 2);
                        }
                        else
                        {
                            if (firstRelative)
                            {
                                Array.Copy(BitConverter.GetBytes((short)(first - writeBase)), 0, data, position + 1, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
                            }
                            if (secondRelative)
                            {
                                Array.Copy(BitConverter.GetBytes((short)(second - writeBase)), 0, data, position + 3, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)second), 0, data, position + 3, 2);
                            }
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
                    // The ushort at +1 is an index. It is resolved through sheet.lho().suf().lyk
                    // and compared with sheet.ljz(), and the value at +3 is changed only on a
                    // match. This check runs even when relocate is false.
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz())
                    {
                        first = BitConverter.ToUInt16(data, position + 3);
                        if (StepInRange(threshold, shift, ref first, 65535))
                        {
                            // Moving up by 2 gives 60, 92 or 124, which are 7-byte codes, so the
                            // token size is unchanged.
                            data[position] = (byte)(data[position] + 2);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 3, 2);
                        }
                    }
                    position += 7;
                    break;

                case 59:
                case 91:
                case 123:
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    // Same index check as the 7-byte form, with a value pair at +3 and +5.
                    if (sheet.lho().suf().lyk(sheetIndex) == sheet.ljz())
                    {
                        first = BitConverter.ToUInt16(data, position + 3);
                        second = BitConverter.ToUInt16(data, position + 5);
                        // As with the unqualified pair, the span 0 to 65535 is skipped.
                        if (first != 0 || second != 65535)
                        {
                            if (AdvanceBounds(threshold, shift, ref first, ref second, 65535))
                            {
                                // Moving up by 2 gives 61, 93 or 125, which are 11-byte codes.
                                data[position] = (byte)(data[position] + 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 3, 2);
                                Array.Copy(BitConverter.GetBytes((ushort)second), 0, data, position + 5, 2);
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

                default:
                    // Any code not listed, such as 2 or 24, ends the scan at once. The bytes from
                    // there to end are left as they are.
                    return;
            }
        }
    }
}
