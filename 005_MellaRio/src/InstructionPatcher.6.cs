/*
 * Walks a byte stream of one-byte token codes, each followed by a fixed or self-described number
 * of operand bytes, and shifts stored 16-bit index values at or after insertIndex forward by
 * insertCount in place. DecodeBlock reads the code at position, edits operands for the codes it
 * adjusts, then advances by that code's full size; an unlisted code ends the walk. For most
 * adjusted codes, AdvanceWithinRange, ComputeOverlap or ClampUpperBound update the values by ref,
 * and their bool result chooses between writing them back and switching the token to a same-sized
 * code the walk only skips.
 */
using System;

internal partial class InstructionPatcher
{
    /// <summary>
    /// Passing position -1 makes the method find the range itself from the length prefix; otherwise
    /// position and end give the byte range to walk, with end exclusive. All edits go into data in
    /// place, and the array reference is never replaced here.
    /// </summary>
    internal static void DecodeBlock(Worksheet2 worksheet, bool adjust, int insertIndex, int insertCount, int relativeBase, int relativeOrigin, int position, int end, ref byte[] data)
    {
        int first;
        int second;
        int sheetIndex;
        byte option;
        byte count;
        bool firstRelative;
        bool secondRelative;

        // Example: with data starting 0x0A 0x00 on a little-endian machine, end becomes 12, so
        // bytes 2 through 11 are walked.
        if (position == -1)
        {
            position = 2;
            end = position + BitConverter.ToUInt16(data, 0);
        }

        while (position < end)
        {
            // Each case must advance position by exactly its token's full size; a wrong size would
            // make the next pass read an operand byte as a code.
            byte token = data[position];
            switch (token)
            {
                case 1:
                    if (adjust)
                    {
                        first = BitConverter.ToUInt16(data, position + 1);
                        if (first >= insertIndex)
                        {
                            // Example: first 65534, insertIndex 100 and insertCount 5 give 65539,
                            // which is clamped to 65535 so it still fits the 2-byte field; values
                            // below insertIndex are not moved.
                            first += insertCount;
                            if (first > 65535)
                            {
                                first = 65535;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
                        }
                    }
                    position += 5;
                    break;

                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    // These codes carry no operand bytes.
                    position++;
                    break;

                case 23:
                    // Example: count 4 with a nonzero byte at offset 2 skips 4*2+3 = 11 bytes, and
                    // with a zero byte it skips 7, so that flag chooses two bytes or one byte per
                    // counted unit.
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
                    if (option == 4)
                    {
                        ushort length = BitConverter.ToUInt16(data, position + 2);
                        // For option 4 the token carries a 2-byte count, then count + 1 two-byte
                        // offsets after the 4 bytes read so far.
                        position += 2 * length + 6;
                    }
                    else
                    {
                        // Every other option is a fixed 4 bytes in total.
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
                    // Only adjusted when the byte at offset 4, the high byte of the word at offset
                    // 3, passes IsHighBitSet; the word at offset 1 is the value moved.
                    if (adjust && IsHighBitSet(data[position + 4]))
                    {
                        first = BitConverter.ToUInt16(data, position + 1);
                        if (AdvanceWithinRange(insertIndex, insertCount, ref first, 65535))
                        {
                            // When the helper returns true the code is raised by 6, for example 36
                            // becomes 42, a code the 42 case only skips with the same 5-byte size,
                            // so the operand bytes stay as they were.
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
                    if (adjust)
                    {
                        first = BitConverter.ToUInt16(data, position + 1);
                        second = BitConverter.ToUInt16(data, position + 3);
                        // The flags passed are the high bytes of the words at offsets 5 and 7;
                        // both values are updated by ref but written back only when the helper
                        // returns false.
                        if (ComputeOverlap(insertIndex, insertCount, ref first, data[position + 6], ref second, data[position + 8], 65535))
                        {
                            // Adding 6 maps 37, 69 and 101 to 43, 75 and 107, which the walk skips
                            // as 9 bytes, the same size.
                            data[position] = (byte)(data[position] + 6);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
                            Array.Copy(BitConverter.GetBytes((ushort)second), 0, data, position + 3, 2);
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
                    if (adjust)
                    {
                        // A set high bit marks the first operand as a signed offset, made absolute
                        // by adding relativeBase; for example stored -2 with relativeBase 10 gives
                        // 8.
                        firstRelative = IsHighBitSet(data[position + 4]);
                        if (firstRelative)
                        {
                            first = BitConverter.ToInt16(data, position + 1) + relativeBase;
                        }
                        else
                        {
                            first = BitConverter.ToUInt16(data, position + 1);
                        }

                        if (AdvanceWithinRange(insertIndex, insertCount, ref first, 65535))
                        {
                            // Subtracting 2 maps 44, 76 and 108 to 42, 74 and 106, skipped codes
                            // of the same 5-byte size.
                            data[position] = (byte)(data[position] - 2);
                        }
                        else if (firstRelative)
                        {
                            // Written back relative to relativeOrigin, not relativeBase, so the
                            // stored offset changes when the two differ; the short cast keeps only
                            // the low 16 bits.
                            Array.Copy(BitConverter.GetBytes((short)(first - relativeOrigin)), 0, data, position + 1, 2);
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
                    if (adjust)
                    {
                        // Each operand has its own flag, so one can be relative while the other is
                        // absolute, and each is converted and written back on its own.
                        firstRelative = IsHighBitSet(data[position + 6]);
                        secondRelative = IsHighBitSet(data[position + 8]);
                        if (firstRelative)
                        {
                            first = BitConverter.ToInt16(data, position + 1) + relativeBase;
                        }
                        else
                        {
                            first = BitConverter.ToUInt16(data, position + 1);
                        }

                        if (secondRelative)
                        {
                            second = BitConverter.ToInt16(data, position + 3) + relativeBase;
                        }
                        else
                        {
                            second = BitConverter.ToUInt16(data, position + 3);
                        }

                        if (ClampUpperBound(insertIndex, insertCount, ref first, ref second, 65535))
                        {
                            // Subtracting 2 maps 45, 77 and 109 to 43, 75 and 107, skipped with
                            // the same 9-byte size.
                            data[position] = (byte)(data[position] - 2);
                        }
                        else
                        {
                            if (firstRelative)
                            {
                                Array.Copy(BitConverter.GetBytes((short)(first - relativeOrigin)), 0, data, position + 1, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
                            }

                            if (secondRelative)
                            {
                                Array.Copy(BitConverter.GetBytes((short)(second - relativeOrigin)), 0, data, position + 3, 2);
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
                    // Bytes 1 and 2 hold an index resolved through the workbook's extern sheet
                    // list; only tokens that resolve to this worksheet are adjusted, and this
                    // branch does not test adjust.
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (worksheet.GetWorkbook().GetExternSheets().GetSheetIndex(sheetIndex) == worksheet.GetIndex()
                        && IsHighBitSet(data[position + 6]))
                    {
                        first = BitConverter.ToUInt16(data, position + 3);
                        if (AdvanceWithinRange(insertIndex, insertCount, ref first, 65535))
                        {
                            // Adding 2 maps 58, 90 and 122 to 60, 92 and 124, which the walk skips
                            // as 7 bytes.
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
                    if (worksheet.GetWorkbook().GetExternSheets().GetSheetIndex(sheetIndex) == worksheet.GetIndex())
                    {
                        first = BitConverter.ToUInt16(data, position + 3);
                        second = BitConverter.ToUInt16(data, position + 5);
                        // Here the two values start at offset 3, so their flag bytes sit at
                        // offsets 8 and 10.
                        if (ComputeOverlap(insertIndex, insertCount, ref first, data[position + 8], ref second, data[position + 10], 65535))
                        {
                            // Adding 2 maps 59, 91 and 123 to 61, 93 and 125, skipped as 11 bytes.
                            data[position] = (byte)(data[position] + 2);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 3, 2);
                            Array.Copy(BitConverter.GetBytes((ushort)second), 0, data, position + 5, 2);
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

                // Any unlisted code, such as 2, 24, 26 or 27, stops the walk at once and leaves
                // the rest of the range untouched.
                default:
                    return;
            }
        }
    }
}
