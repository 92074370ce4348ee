/*
 * Walks a byte-coded token stream in place, stepping over each token by its fixed or encoded
 * width. For two groups of range tokens it also moves a stored last row or last column by delta
 * when that value equals the given row or column. The three helpers below shift a first/last index
 * pair that sits at or past a start point by a delta, clamp it, and report whether the pair has
 * become empty or dropped below start. No state is shared: results come back through ref
 * parameters or the mutated byte array.
 */
using System;

internal partial class RecordParser
{
    /// <summary>
    /// Edits data in place and returns nothing. A token code not listed below stops the walk at
    /// once, so any bytes after it are left unvisited and unchanged.
    /// </summary>
    internal static void DecodeStream(Worksheet2 context, bool adjustAreas, int row, int column, bool byRow, int delta, int position, int end, byte[] data)
    {
        // A position of -1 means the stream carries its own length: a 16-bit count in bytes 0-1,
        // with tokens starting at byte 2, so a count of 20 gives an end of 22. Otherwise the
        // caller's position and end are used as given.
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
                case 1:
                case 35:
                case 36:
                case 42:
                case 44:
                case 67:
                case 68:
                case 74:
                case 76:
                case 99:
                case 100:
                case 106:
                case 108:
                    // Each of these codes occupies five bytes in total, the code byte included.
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
                    // Single-byte codes with no payload.
                    position++;
                    break;
                case 23:
                    {
                        // Byte 1 is a character count and byte 2 a flag; a nonzero flag means two
                        // bytes per character. With a count of 5 the token spans 13 bytes if the
                        // flag is set and 8 if it is not.
                        byte length = data[position + 1];
                        if (data[position + 2] != 0)
                        {
                            position += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            position += (ushort)(length + 3);
                        }
                        break;
                    }
                case 25:
                    {
                        byte attribute = data[position + 1];
                        // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                        // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                        if (attribute == 4)
                        {
                            ushort size = BitConverter.ToUInt16(data, position + 2);
                            position += size * 2 + 6;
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
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    position += 3;
                    break;
                case 31:
                case 43:
                case 45:
                case 75:
                case 77:
                case 107:
                case 109:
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
                case 37:
                case 69:
                case 101:
                    // Only these nine-byte tokens are edited, and only when adjustAreas is set.
                    // Bytes 3-4 hold a 16-bit last row and byte 7 a one-byte last column. A match
                    // on row 12 with delta 3 stores 15; the sum is narrowed back to the field's
                    // width when written.
                    if (adjustAreas)
                    {
                        if (byRow)
                        {
                            int lastRow = BitConverter.ToUInt16(data, position + 3);
                            if (lastRow == row)
                            {
                                lastRow += delta;
                                // Written back as two bytes in the same order BitConverter used to
                                // read them.
                                Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, position + 3, 2);
                            }
                        }
                        else
                        {
                            int lastColumn = data[position + 7];
                            if (lastColumn == column)
                            {
                                lastColumn += delta;
                                data[position + 7] = (byte)lastColumn;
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
                case 57:
                case 58:
                case 60:
                case 72:
                case 89:
                case 90:
                case 92:
                case 104:
                case 121:
                case 122:
                case 124:
                    position += 7;
                    break;
                case 59:
                case 91:
                case 123:
                    {
                        // Bytes 1-2 hold a sheet index. The edit happens only when that index,
                        // resolved through context, equals context.gwu(), so ranges that resolve
                        // otherwise are left alone.
                        int sheetIndex = BitConverter.ToUInt16(data, position + 1);
                        if (context.ᜯ().ᜋ().ᜂ(sheetIndex) == context.gwu())
                        {
                            if (byRow)
                            {
                                // Same edit as the nine-byte case, but the fields sit two bytes
                                // later (last row at bytes 5-6, last column at byte 9) and the
                                // token is eleven bytes long.
                                int lastRow = BitConverter.ToUInt16(data, position + 5);
                                if (lastRow == row)
                                {
                                    lastRow += delta;
                                    Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, position + 5, 2);
                                }
                            }
                            else
                            {
                                int lastColumn = data[position + 9];
                                if (lastColumn == column)
                                {
                                    lastColumn += delta;
                                    data[position + 9] = (byte)lastColumn;
                                }
                            }
                        }
                        // The advance happens whether or not the sheet matched.
                        position += 11;
                        break;
                    }
                case 61:
                case 93:
                case 125:
                    position += 11;
                    break;
                default:
                    // For an unknown code no width is known, so the scan cannot continue and stops
                    // here.
                    return;
            }
        }
    }

    /// <summary>
    /// Moves value by delta only when it is at or past start. Returns true only when the move takes
    /// it below start, leaving it there unclamped; otherwise it is capped at limit. With start 10
    /// and limit 100: value 98 with delta 5 gives 100 and false, value 12 with delta -5 gives 7 and
    /// true, and value 8 is left untouched.
    /// </summary>
    internal static bool AdvanceWithinLimit(int start, int delta, ref int value, int limit)
    {
        if (value < start)
        {
            return false;
        }
        value += delta;
        if (value < start)
        {
            return true;
        }
        if (value > limit)
        {
            value = limit;
        }
        return false;
    }

    /// <summary>
    /// Shifts each end that is at or past start by delta, holding first within start..limit and
    /// last within start-1..limit, then reports whether the range is now empty. With start 10,
    /// delta -5, first 11 and last 13: first becomes 6 and is raised to 10, last becomes 8 and is
    /// raised to 9, and 9 &lt; 10 returns true.
    /// </summary>
    internal static bool CompareCursorRange(int start, int delta, ref int first, ref int last, int limit)
    {
        if (first >= start)
        {
            first += delta;
            if (first < start)
            {
                first = start;
            }
            else if (first > limit)
            {
                first = limit;
            }
        }
        if (last >= start)
        {
            last += delta;
            if (last < start)
            {
                // Using start - 1 rather than start lets a range shifted wholly below start come
                // out empty instead of collapsing to a single index.
                last = start - 1;
            }
            else if (last > limit)
            {
                last = limit;
            }
        }
        return last < first;
    }

    /// <summary>
    /// Same shifting and clamping as CompareCursorRange, except each end moves only when
    /// IsHighBitSet reports true for its own flags byte. An end whose flags fail that test stays
    /// fixed but still counts in the final comparison.
    /// </summary>
    internal static bool ScanCursorRuns(int start, int delta, ref int first, byte firstFlags, ref int last, byte lastFlags, int limit)
    {
        if (IsHighBitSet(firstFlags) && first >= start)
        {
            first += delta;
            if (first < start)
            {
                first = start;
            }
            else if (first > limit)
            {
                first = limit;
            }
        }
        if (IsHighBitSet(lastFlags) && last >= start)
        {
            last += delta;
            if (last < start)
            {
                last = start - 1;
            }
            else if (last > limit)
            {
                last = limit;
            }
        }
        return last < first;
    }
}
