/*
 * Walks a run of token-coded bytes and, in place, moves the 16-bit indices held by certain tokens
 * by delta when they sit at or past startIndex. Each token's first byte decides how many bytes to
 * skip, so the scan stays aligned only while every code it meets is listed in the switch, and an
 * unlisted code ends the walk. Index changes go through StepWithinLimit, StepBoundedPair and
 * StepRange. When one of these returns true, the token code itself is rewritten to another listed
 * code of the same length instead of new indices being stored. Tokens carrying a sheet index are
 * touched only when context maps that index to context.kws().
 */
using System;

internal partial class RecordScanner
{
    /// <summary>
    /// position and end bound the scanned bytes, with end exclusive, and passing position -1 makes
    /// the method read the bounds from data itself; updateLocal gates every updating token kind
    /// except the sheet-indexed ones, which are checked against context instead.
    /// </summary>
    internal static void Relocate(RecordContext context, bool updateLocal, int startIndex, int delta, int baseIndex, int newBase, int position, int end, ref byte[] data)
    {
        if (position == -1)
        {
            // With position -1, the first two bytes hold the token length, so a stored 10 scans
            // bytes 2 through 11.
            position = 2;
            end = position + BitConverter.ToUInt16(data, 0);
        }

        // Scratch values shared by several cases; first and last are ints so a shifted index can
        // pass 65535 before being limited.
        int first;
        int last;
        int sheetIndex;
        bool firstRelative;
        bool lastRelative;

        while (position < end)
        {
            // Every branch must advance position by the whole token size, because the next code is
            // read straight from the new position.
            byte token = data[position];
            switch (token)
            {
                case 1:
                    if (updateLocal)
                    {
                        first = BitConverter.ToUInt16(data, position + 1);
                        // With startIndex 5 and delta 3, a stored 7 becomes 10 and a stored 4
                        // stays, while 65534 would reach 65537 and is clamped to 65535.
                        if (first >= startIndex)
                        {
                            first += delta;
                            if (first > 65535)
                            {
                                first = 65535;
                            }
                            // Written back as two bytes in BitConverter's byte order, the same
                            // order used to read it.
                            Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
                        }
                    }
                    position += 5;
                    break;

                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    // These codes have no operand bytes.
                    position++;
                    break;

                case 23:
                    {
                        // The byte at position + 1 is a count, and a nonzero byte at position + 2
                        // makes each unit two bytes, so count 4 with the flag set skips 4*2+3 = 11
                        // bytes, and 7 bytes without it.
                        byte length = data[position + 1];
                        if (data[position + 2] != 0)
                        {
                            position += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            position += (ushort)(length + 3);
                        }
                    }
                    break;

                case 25:
                    // When the second byte is 4, a 16-bit count at position + 2 gives count + 1
                    // two-byte offsets to skip beyond the four-byte header.
                    if (data[position + 1] == 4)
                    {
                        ushort skip = BitConverter.ToUInt16(data, position + 2);
                        // For example, a count of 2 advances 2*2+6 = 10 bytes.
                        position += 2 * skip + 6;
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
                    // Done only when updateLocal is set and IsBit7Set holds for the byte at
                    // position + 4; otherwise the five bytes are skipped untouched.
                    if (updateLocal && IsBit7Set(data[position + 4]))
                    {
                        first = BitConverter.ToUInt16(data, position + 1);
                        if (StepWithinLimit(startIndex, delta, ref first, 65535))
                        {
                            // Adding 6 turns 36, 68 or 100 into 42, 74 or 106, which this switch
                            // also skips as five bytes, so the walk stays aligned.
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
                    if (updateLocal)
                    {
                        first = BitConverter.ToUInt16(data, position + 1);
                        last = BitConverter.ToUInt16(data, position + 3);
                        // The raw bytes at position + 6 and position + 8 are handed to
                        // StepBoundedPair along with both indices.
                        if (StepBoundedPair(startIndex, delta, ref first, data[position + 6], ref last, data[position + 8], 65535))
                        {
                            // Adding 6 yields 43, 75 or 107, which are also nine bytes long here.
                            data[position] = (byte)(data[position] + 6);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
                            Array.Copy(BitConverter.GetBytes((ushort)last), 0, data, position + 3, 2);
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
                    if (updateLocal)
                    {
                        // When the flag is set, the stored value is a signed offset from
                        // baseIndex, so it is turned into an absolute index before stepping.
                        firstRelative = IsBit7Set(data[position + 4]);
                        if (firstRelative)
                        {
                            first = BitConverter.ToInt16(data, position + 1) + baseIndex;
                        }
                        else
                        {
                            first = BitConverter.ToUInt16(data, position + 1);
                        }
                        if (StepWithinLimit(startIndex, delta, ref first, 65535))
                        {
                            // Subtracting 2 gives 42, 74 or 106, five bytes like the original.
                            data[position] = (byte)(data[position] - 2);
                        }
                        else if (firstRelative)
                        {
                            // Relative values are stored back against newBase rather than
                            // baseIndex: a stored -2 with baseIndex 10 reads as 8, and if it steps
                            // to 11 with newBase 12, the written offset is -1.
                            Array.Copy(BitConverter.GetBytes((short)(first - newBase)), 0, data, position + 1, 2);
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
                    if (updateLocal)
                    {
                        // Each end of the pair has its own flag, at position + 6 and position + 8,
                        // so one end can be relative while the other is absolute.
                        firstRelative = IsBit7Set(data[position + 6]);
                        lastRelative = IsBit7Set(data[position + 8]);
                        if (firstRelative)
                        {
                            first = BitConverter.ToInt16(data, position + 1) + baseIndex;
                        }
                        else
                        {
                            first = BitConverter.ToUInt16(data, position + 1);
                        }
                        if (lastRelative)
                        {
                            last = BitConverter.ToInt16(data, position + 3) + baseIndex;
                        }
                        else
                        {
                            last = BitConverter.ToUInt16(data, position + 3);
                        }
                        if (StepRange(startIndex, delta, ref first, ref last, 65535))
                        {
                            // Subtracting 2 gives 43, 75 or 107, nine bytes like the original.
                            data[position] = (byte)(data[position] - 2);
                        }
                        else
                        {
                            if (firstRelative)
                            {
                                Array.Copy(BitConverter.GetBytes((short)(first - newBase)), 0, data, position + 1, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
                            }
                            if (lastRelative)
                            {
                                Array.Copy(BitConverter.GetBytes((short)(last - newBase)), 0, data, position + 3, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)last), 0, data, position + 3, 2);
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
                    // These tokens name a sheet, and they are adjusted regardless of updateLocal
                    // whenever context maps that sheet to context.kws().
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (context.kuf().sft().llb(sheetIndex) == context.kws() && IsBit7Set(data[position + 6]))
                    {
                        first = BitConverter.ToUInt16(data, position + 3);
                        if (StepWithinLimit(startIndex, delta, ref first, 65535))
                        {
                            // Adding 2 gives 60, 92 or 124, which the switch skips as seven bytes.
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
                    // Unlike the previous group, no flag byte is tested here; the raw bytes at
                    // position + 8 and position + 10 go straight to StepBoundedPair.
                    if (context.kuf().sft().llb(sheetIndex) == context.kws())
                    {
                        first = BitConverter.ToUInt16(data, position + 3);
                        last = BitConverter.ToUInt16(data, position + 5);
                        if (StepBoundedPair(startIndex, delta, ref first, data[position + 8], ref last, data[position + 10], 65535))
                        {
                            // Adding 2 gives 61, 93 or 125, eleven bytes long like the original.
                            data[position] = (byte)(data[position] + 2);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 3, 2);
                            Array.Copy(BitConverter.GetBytes((ushort)last), 0, data, position + 5, 2);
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
                    // An unlisted code stops the scan and leaves the remaining bytes unchanged,
                    // since its length is not known here.
                    return;
            }
        }
    }
}
