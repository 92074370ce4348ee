/*
 * Walks a length-prefixed byte stream of variable-size tokens, where each token's first byte sets
 * how far to advance. ParseInt32Records gathers Int32 values from one token form.
 * WalkRecordOffsets uses the same token sizes but rewrites stored row or column values in place
 * when they equal a given row or column. Both stop at the first token byte they do not recognize.
 * Three helpers shift values or ranges by a step and clamp them to a lower and upper bound,
 * reporting when a value or range falls below the lower bound.
 */
using System;
using System.Collections;

internal partial class RecordPatcher
{
    /// <summary>
    /// Collects boxed Int32 values and returns them. If an unknown token byte appears, the values
    /// found so far are returned. Example: a stream with length prefix 6 holding bytes 24, 29 and
    /// then four bytes yields one value, and position ends at 10, which equals end.
    /// </summary>
    internal static ArrayList ParseInt32Records(byte[] data, int position, int end)
    {
        ArrayList result = new ArrayList();
        // A position of -1 means the first four bytes are an Int32 length. The tokens then run
        // from offset 4 to 4 + length, and the caller's end is replaced.
        if (position == -1)
        {
            position = 4;
            end = BitConverter.ToInt32(data, 0) + position;
        }
        // Each step skips a whole token, counting its leading byte, so position can pass end; the
        // loop then exits.
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                    {
                        // A UInt16 count follows the token byte, and each counted unit takes two
                        // bytes. With a count of 5, the token spans 5 * 2 + 3 = 13 bytes.
                        int length = BitConverter.ToUInt16(data, position + 1);
                        position += length * 2 + 3;
                        break;
                    }
                case 24:
                    // Only a second byte of 29 yields a value, read from the four bytes after it.
                    // Every token 24 spans 6 bytes either way.
                    if (data[position + 1] == 29)
                    {
                        result.Add(BitConverter.ToInt32(data, position + 2));
                    }
                    position += 6;
                    break;
                case 25:
                    // Only flag 4 carries a UInt16 count at offset 2. A count of 3 skips 12
                    // bytes, and any other flag skips a fixed 4.
                    if (data[position + 1] == 4)
                    {
                        int length = BitConverter.ToUInt16(data, position + 2);
                        position += 2 * length + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                case 28: case 29:
                    position += 2;
                    break;
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                    position += 5;
                    break;
                // Within each row of cases, the values differ by 32 and share one size.
                case 1: case 2:
                case 44: case 76: case 108:
                case 36: case 68: case 100:
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 57: case 89: case 121:
                    position += 7;
                    break;
                case 31:
                case 58: case 90: case 122:
                case 60: case 92: case 124:
                    position += 9;
                    break;
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    position += 13;
                    break;
                case 32: case 64: case 96:
                case 59: case 91: case 123:
                case 61: case 93: case 125:
                    position += 15;
                    break;
                // The size of an unknown token can't be known, so scanning cannot continue past
                // it.
                default:
                    return result;
            }
        }
        return result;
    }

    /// <summary>
    /// Changes data in place. With byRow set, the row field of a matching token is compared with
    /// row; otherwise its column field is compared with column. Only an exact match moves by delta,
    /// so other rows and columns are left alone. position and end follow the same -1 rule as
    /// ParseInt32Records.
    /// </summary>
    internal static void WalkRecordOffsets(Worksheet2 sheet, bool updateAreas, int row, int column, bool byRow, int delta, int position, int end, byte[] data)
    {
        if (position == -1)
        {
            position = 4;
            end = position + BitConverter.ToInt32(data, 0);
        }
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                    {
                        int length = BitConverter.ToUInt16(data, position + 1);
                        position += length * 2 + 3;
                        break;
                    }
                case 24:
                    position += 6;
                    break;
                case 25:
                    {
                        byte flags = data[position + 1];
                        if (flags == 4)
                        {
                            int length = BitConverter.ToUInt16(data, position + 2);
                            position += 2 * length + 6;
                        }
                        else
                        {
                            position += 4;
                        }
                        break;
                    }
                case 28: case 29:
                    position += 2;
                    break;
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                    position += 5;
                    break;
                case 1: case 2:
                case 36: case 68: case 100:
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                case 57: case 89: case 121:
                    position += 7;
                    break;
                case 31:
                case 58: case 90: case 122:
                case 60: case 92: case 124:
                    position += 9;
                    break;
                case 37: case 69: case 101:
                    // When updateAreas is false, these tokens are skipped unchanged. The 59/91/123
                    // group below does not check updateAreas.
                    if (updateAreas)
                    {
                        if (byRow)
                        {
                            // The Int32 at offset 5 is rewritten only on a match. For example,
                            // with row 10 and delta 2, a stored 10 becomes 12, while a stored 11
                            // is left as is.
                            int lastRow = BitConverter.ToInt32(data, position + 5);
                            if (lastRow == row)
                            {
                                lastRow += delta;
                                ValueCodec.WriteIntOffset(data, position + 5, lastRow, 0, false, false);
                            }
                        }
                        else
                        {
                            // The column is a short at offset 11, read and written through
                            // ValueCodec. The read and write use the same offset, so the value
                            // goes back where it came from.
                            int lastColumn = ValueCodec.ReadShortRef(data, position + 11);
                            if (lastColumn == column)
                            {
                                lastColumn += delta;
                                ValueCodec.WriteShortOffset(data, position + 11, lastColumn, 0, false, false);
                            }
                        }
                    }
                    position += 13;
                    break;
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    position += 13;
                    break;
                case 59: case 91: case 123:
                    {
                        // A UInt16 index at offset 1 comes first, so the row and column fields sit
                        // two bytes later than in the 13-byte token (7 and 13), making this token
                        // 15 bytes.
                        int sheetIndex = BitConverter.ToUInt16(data, position + 1);
                        // Fields are changed only when the index, resolved through the sheet's
                        // call chain, gives the same result as sheet.lqs().
                        if (sheet.loe().tds().mfc(sheetIndex) == sheet.lqs())
                        {
                            if (byRow)
                            {
                                int lastRow = BitConverter.ToInt32(data, position + 7);
                                if (lastRow == row)
                                {
                                    lastRow += delta;
                                    ValueCodec.WriteIntOffset(data, position + 7, lastRow, 0, false, false);
                                }
                            }
                            else
                            {
                                int lastColumn = ValueCodec.ReadShortRef(data, position + 13);
                                if (lastColumn == column)
                                {
                                    lastColumn += delta;
                                    ValueCodec.WriteShortOffset(data, position + 13, lastColumn, 0, false, false);
                                }
                            }
                        }
                        position += 15;
                        break;
                    }
                case 32: case 64: case 96:
                case 61: case 93: case 125:
                    position += 15;
                    break;
                // An unknown token stops the walk, and rewrites already made stay in data.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Returns true only when value started at or above lower and the step takes it below lower;
    /// value is then left unclamped. A value that starts below lower is not changed. Example: lower
    /// 0, step -5, value 3 gives -2 and returns true. Lower 0, step 5, value 8, upper 10 gives 10
    /// and returns false.
    /// </summary>
    internal static bool AdvanceWithinBounds(int lower, int step, ref int value, int upper)
    {
        if (value < lower)
        {
            return false;
        }
        value = value + step;
        if (value < lower)
        {
            return true;
        }
        if (value > upper)
        {
            value = upper;
        }
        return false;
    }

    /// <summary>
    /// Shifts both ends of a range by step, but only ends already at or above lower move. Returns
    /// true when the range ends up empty. Example: lower 0, step -4, first 1, last 3 gives first 0
    /// and last -1, so it returns true.
    /// </summary>
    internal static bool ClampRangeAndCompare(int lower, int step, ref int first, ref int last, int upper)
    {
        if (first >= lower)
        {
            first = first + step;
            if (first < lower)
            {
                first = lower;
            }
            else if (first > upper)
            {
                first = upper;
            }
        }
        if (last >= lower)
        {
            last = last + step;
            if (last < lower)
            {
                // Using lower - 1 instead of lower ensures that a range pushed wholly below lower
                // ends with last < first.
                last = lower - 1;
            }
            else if (last > upper)
            {
                last = upper;
            }
        }
        return last < first;
    }

    /// <summary>
    /// Works like ClampRangeAndCompare, but each end moves only when IsHighBitSet returns true for
    /// its own flag byte. An end that is not flagged stays fixed but still counts in the final
    /// comparison.
    /// </summary>
    internal static bool AdvanceUntilBoundary(int lower, int step, ref int first, byte firstFlags, ref int last, byte lastFlags, int upper)
    {
        if (IsHighBitSet(firstFlags) && first >= lower)
        {
            first = first + step;
            if (first < lower)
            {
                first = lower;
            }
            else if (first > upper)
            {
                first = upper;
            }
        }
        if (IsHighBitSet(lastFlags) && last >= lower)
        {
            last = last + step;
            if (last < lower)
            {
                // Set to lower - 1 for the same reason as in ClampRangeAndCompare, so a last end
                // pushed below lower reads as an empty range unless first is also below lower.
                last = lower - 1;
            }
            else if (last > upper)
            {
                last = upper;
            }
        }
        // Compares the final values, whether or not each end moved. For example, a fixed first of
        // 5 with a last moved from 6 down to 4 returns true.
        return last < first;
    }
}
