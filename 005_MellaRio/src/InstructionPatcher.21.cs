/*
 * Walks a stream of tokens, each tagged by its first byte, and skips each one by a size that its
 * tag fixes or that its own bytes give. In two token families it shifts a row or column field by
 * delta in place, but only when that field equals the target row or column. The three helpers
 * below shift a single position, or a first/last pair, by delta when it is at or past a start
 * point. They report when the position falls before start or the pair becomes empty.
 */
using System;

internal partial class InstructionPatcher
{
    internal static void ParseRecordStream(Worksheet2 sheet, bool adjustAreas, int row, int column, bool isRow, int delta, int offset, int end, byte[] data)
    {
        // An offset of -1 means the caller gives no bounds: the first two bytes hold the length of
        // the token area, so a length of 10 parses bytes 2 through 11.
        if (offset == -1)
        {
            offset = 2;
            end = offset + (int)BitConverter.ToUInt16(data, 0);
        }
        // Each case must advance offset by the exact token size, because a wrong size throws every
        // later token out of step.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 1:
                    offset += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11:
                case 12: case 13: case 14: case 15: case 16: case 17: case 18: case 19:
                case 20: case 21: case 22:
                    offset++;
                    break;
                // This token has a length byte and a flag byte: a nonzero flag counts two bytes
                // per unit, so length 5 spans 13 bytes, or 8 bytes when the flag is zero.
                case 23:
                    byte length = data[offset + 1];
                    if (data[offset + 2] != (byte)0)
                        offset += (ushort)((int)length * 2 + 3);
                    else
                        offset += (ushort)(length + 3);
                    break;
                case 25:
                    byte attributes = data[offset + 1];
                    if (attributes == (byte)4)
                    {
                        // The skip count is read from the token; the token spans 2 * skip + 6 bytes.
                        ushort skip = BitConverter.ToUInt16(data, offset + 2);
                        offset += 2 * skip + 6;
                    }
                    else
                        offset += 4;
                    break;
                case 28:
                case 29:
                    offset += 2;
                    break;
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    offset += 3;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                case 35: case 67: case 99:
                case 36: case 68: case 100:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    offset += 5;
                    break;
                case 37: case 69: case 101:
                    // Rewrites happen only when adjustAreas is set: the row is a 16-bit value at
                    // offset+3, the column is a byte at offset+7, and only a value exactly equal
                    // to row or column is moved.
                    if (adjustAreas)
                    {
                        if (isRow)
                        {
                            int rowValue = (int)BitConverter.ToUInt16(data, offset + 3);
                            if (rowValue == row)
                            {
                                rowValue += delta;
                                // The sum is cast to ushort, so it wraps instead of throwing, and
                                // it is written back into the caller's data array in place.
                                Array.Copy((Array)BitConverter.GetBytes((ushort)rowValue), 0, (Array)data, offset + 3, 2);
                            }
                        }
                        else
                        {
                            int columnValue = (int)data[offset + 7];
                            if (columnValue == column)
                            {
                                columnValue += delta;
                                // The byte cast wraps, so column 255 with delta 1 becomes 0.
                                data[offset + 7] = (byte)columnValue;
                            }
                        }
                    }
                    offset += 9;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 57: case 89: case 121:
                case 58: case 90: case 122:
                case 60: case 92: case 124:
                    offset += 7;
                    break;
                case 32: case 64: case 96:
                    offset += 8;
                    break;
                case 31:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    offset += 9;
                    break;
                case 59: case 91: case 123:
                    int sheetIndex = (int)BitConverter.ToUInt16(data, offset + 1);
                    // Fields are rewritten only when the token's 16-bit index, mapped through the
                    // sheet's rows helper, equals sheet.GetItemCountValue(). Here the row sits at
                    // offset+5 and the column at offset+9.
                    if (sheet.GetRows().srz().lwf(sheetIndex) == sheet.GetItemCountValue())
                    {
                        if (isRow)
                        {
                            int rowValue = (int)BitConverter.ToUInt16(data, offset + 5);
                            if (rowValue == row)
                            {
                                rowValue += delta;
                                Array.Copy((Array)BitConverter.GetBytes((ushort)rowValue), 0, (Array)data, offset + 5, 2);
                            }
                        }
                        else
                        {
                            int columnValue = (int)data[offset + 9];
                            if (columnValue == column)
                            {
                                columnValue += delta;
                                data[offset + 9] = (byte)columnValue;
                            }
                        }
                    }
                    offset += 11;
                    break;
                case 61: case 93: case 125:
                    offset += 11;
                    break;
                // An unrecognised tag ends the walk early and leaves the later tokens unchanged.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Shifts position by delta only if it is at or past start, and returns true when the shift
    /// lands before start. For example, start 5, delta -3 and position 7 give 4 and true, while
    /// position 10 gives 7 and false. A result above maximum is clamped, but a result below start
    /// is left unclamped.
    /// </summary>
    internal static bool StepWithinRange(int start, int delta, ref int position, int maximum)
    {
        if (position < start)
            return false;
        position += delta;
        if (position < start)
            return true;
        if (position > maximum)
            position = maximum;
        return false;
    }

    /// <summary>
    /// Shifts each endpoint that is at or past start, clamping first up to start and last to start
    /// - 1, so a pair pushed wholly below start ends empty. For example, start 4, delta -3, first 5
    /// and last 6 become 4 and 3, and the method returns true.
    /// </summary>
    internal static bool StepRangeBounds(int start, int delta, ref int first, ref int last, int maximum)
    {
        if (first >= start)
        {
            first += delta;
            if (first < start)
                first = start;
            else if (first > maximum)
                first = maximum;
        }
        if (last >= start)
        {
            last += delta;
            if (last < start)
                last = start - 1;
            else if (last > maximum)
                last = maximum;
        }
        // Also returns true when the pair was already empty on entry.
        return last < first;
    }

    /// <summary>
    /// Works like StepRangeBounds, but an endpoint moves only when IsHighFlagSet reports true for
    /// its own flags byte, so an unflagged endpoint stays fixed even at or past start.
    /// </summary>
    internal static bool ScanRangeWithFlags(int start, int delta, ref int first, byte firstFlags, ref int last, byte lastFlags, int maximum)
    {
        if (IsHighFlagSet(firstFlags) && first >= start)
        {
            first += delta;
            if (first < start)
                first = start;
            else if (first > maximum)
                first = maximum;
        }
        if (IsHighFlagSet(lastFlags) && last >= start)
        {
            last += delta;
            if (last < start)
                last = start - 1;
            else if (last > maximum)
                last = maximum;
        }
        return last < first;
    }
}
