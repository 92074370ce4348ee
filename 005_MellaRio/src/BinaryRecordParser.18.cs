/*
 * Walks a stream of one-byte command codes, each followed by a payload whose size is fixed per
 * code or read from the stream, either to collect 32-bit values or to rewrite row and column
 * fields in place. Both walkers use the same step sizes so that each lands on the same token
 * starts, and each stops at the first code it has no case for. The three remaining methods shift a
 * bound by a step, clamp it to a range and report whether it fell below the minimum or the range
 * became empty.
 */
using System;
using System.Collections;

internal partial class BinaryRecordParser
{

    /// <summary>
    /// Returns the collected values in stream order, an empty list if none match, and stops early,
    /// keeping what it has, when it meets a code without a case.
    /// </summary>
    internal static ArrayList ReadIntegerList(byte[] data, int start, int end)
    {
        ArrayList values = new ArrayList();
        int i = start;
        /* Without a start position begin behind the length prefix */
        if (i == -1)
        {
            i = 4;
            // The prefix counts payload bytes only, so a prefix of 10 gives end 14 and the walk
            // covers bytes 4 to 13.
            end = BitConverter.ToInt32(data, 0) + i;
        }
        while (i < end)
        {
            int cmd = data[i];
            switch (cmd)
            {
                case 1:
                case 2:
                    // Codes 1 and 2 take seven bytes in all, the code byte included.
                    i += 7;
                    break;

                case 3: case 4: case 5: case 6: case 7: case 8: case 9:
                case 10: case 11: case 12: case 13: case 14: case 15: case 16:
                case 17: case 18: case 19: case 20: case 21: case 22:
                    // These codes carry no payload, so only the code byte is skipped.
                    i++;
                    break;

                /* Skip the string (2 bytes of length + 2 bytes per char) */
                case 23:
                    int length = BitConverter.ToUInt16(data, i + 1);
                    // A length of 5 skips 1 code byte, 2 length bytes and 10 character bytes, 13
                    // in all.
                    i += length * 2 + 3;
                    break;

                /* Collect the value of an extended token */
                case 24:
                    // Only when the byte after the code is 29 is the 32-bit value at offset 2
                    // added; in every case the token takes six bytes.
                    if (data[i + 1] == 29)
                    {
                        values.Add(BitConverter.ToInt32(data, i + 2));
                    }
                    i += 6;
                    break;

                case 25:
                    byte attr = data[i + 1];
                    if (attr == 4)
                    {
                        ushort count = BitConverter.ToUInt16(data, i + 2);
                        // With attribute 4, a count of 3 at offset 2 gives (3 + 1) * 2 + 4 = 12
                        // bytes; any other attribute takes four bytes.
                        i += (count + 1) * 2 + 4;
                    }
                    else
                    {
                        i += 4;
                    }
                    break;

                case 28:
                case 29:
                    i += 2;
                    break;

                case 30: case 33: case 65: case 97:
                    i += 3;
                    break;

                case 31:
                    i += 9;
                    break;

                case 32: case 64: case 96:
                    i += 15;
                    break;

                case 34: case 66: case 98:
                    i += 4;
                    break;

                case 35: case 67: case 99:
                    i += 5;
                    break;

                case 36: case 68: case 100:
                    i += 7;
                    break;

                case 37: case 69: case 101:
                    i += 13;
                    break;

                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                    i += 7;
                    break;

                case 41: case 73: case 105:
                    i += 3;
                    break;

                case 42: case 74: case 106:
                    i += 7;
                    break;

                case 43: case 75: case 107:
                    i += 13;
                    break;

                case 44: case 76: case 108:
                    i += 7;
                    break;

                case 45: case 77: case 109:
                    i += 13;
                    break;

                case 57: case 89: case 121:
                    i += 7;
                    break;

                case 58: case 90: case 122:
                    i += 9;
                    break;

                case 59: case 91: case 123:
                    i += 15;
                    break;

                case 60: case 92: case 124:
                    i += 9;
                    break;

                case 61: case 93: case 125:
                    i += 15;
                    break;

                default:
                    // A code with no case ends the walk, because its length is unknown and no
                    // later token start could be found.
                    return values;
            }
        }
        return values;
    }
    /// <summary>
    /// Edits data in place and returns nothing; when patchAreas is true it changes the tokens of
    /// codes 37, 69 and 101, and it always checks the tokens of codes 59, 91 and 123, leaving all
    /// other tokens untouched and only stepping over them.
    /// </summary>
    internal static void PatchRecordFields(WorkbookContext context, bool patchAreas, int targetRow, int targetColumn, bool byRow, int delta, int position, int end, byte[] data)
    {
        /* Without a start position begin behind the length prefix */
        if (position == -1)
        {
            position = 4;
            // Same prefix handling as ReadIntegerList: the end is the prefix value plus 4.
            end = position + BitConverter.ToInt32(data, 0);
        }
        while (position < end)
        {
            byte cmd = data[position];
            // Code 24, which ReadIntegerList handles, has no case here and ends this walk at the
            // default.
            switch (cmd)
            {
                case 1:
                case 2:
                    position += 7;
                    break;

                case 3: case 4: case 5: case 6: case 7: case 8: case 9:
                case 10: case 11: case 12: case 13: case 14: case 15: case 16:
                case 17: case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;

                /* Skip the string (2 bytes of length + 2 bytes per char) */
                case 23:
                    int length = BitConverter.ToUInt16(data, position + 1);
                    position += length * 2 + 3;
                    break;

                case 25:
                    byte attr = data[position + 1];
                    if (attr == 4)
                    {
                        ushort count = BitConverter.ToUInt16(data, position + 2);
                        position += (count + 1) * 2 + 4;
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
                    position += 7;
                    break;

                /* Area: shift the last row or column when it matches */
                case 37: case 69: case 101:
                    // When patchAreas is false these tokens are only skipped.
                    if (patchAreas)
                    {
                        if (byRow)
                        {
                            // The row field is a 32-bit value at offset 5; only an exact match
                            // with targetRow is shifted, so with targetRow 10 and delta 2 a row of
                            // 10 becomes 12 and a row of 11 stays.
                            int row = BitConverter.ToInt32(data, position + 5);
                            if (row == targetRow)
                            {
                                row += delta;
                                ExternalReferenceFormatter.WriteInt32Biased(data, position + 5, row, 0, false, false);
                            }
                        }
                        else
                        {
                            // In column mode the field at offset 11 is read through ReadUInt14 and
                            // compared with targetColumn; the row field is then left as it is.
                            int column = ExternalReferenceFormatter.ReadUInt14(data, position + 11);
                            if (column == targetColumn)
                            {
                                column += delta;
                                ExternalReferenceFormatter.WriteInt16(data, position + 11, column, 0, false, false);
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

                // This token is skipped by 7 bytes here, as in ReadIntegerList, so the two
                // walks agree about where later tokens begin.
                case 44: case 76: case 108:
                    position += 7;
                    break;

                case 45: case 77: case 109:
                    position += 13;
                    break;

                case 57: case 89: case 121:
                    position += 7;
                    break;

                case 58: case 90: case 122:
                    position += 9;
                    break;

                /* 3D area: shift only when it refers to the current sheet */
                case 59: case 91: case 123:
                    // The 16-bit index at offset 1 is passed through the context and compared with
                    // context.lpx(); tokens that do not match keep their bytes.
                    int sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
                    {
                        if (byRow)
                        {
                            // Fields sit two bytes later than in the plain area token: row at
                            // offset 7 and column at offset 13, in a 15-byte token.
                            int row = BitConverter.ToInt32(data, position + 7);
                            if (row == targetRow)
                            {
                                row += delta;
                                ExternalReferenceFormatter.WriteInt32Biased(data, position + 7, row, 0, false, false);
                            }
                        }
                        else
                        {
                            int column = ExternalReferenceFormatter.ReadUInt14(data, position + 13);
                            if (column == targetColumn)
                            {
                                column += delta;
                                ExternalReferenceFormatter.WriteInt16(data, position + 13, column, 0, false, false);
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

                default:
                    // Like ReadIntegerList, an unknown code stops the walk, and changes made
                    // before it stay in data.
                    return;
            }
        }
    }
    /// <summary>
    /// Returns true only when the step moves value from at least min to below min, and then leaves
    /// value below min without clamping; values already below min are left as they are and give
    /// false.
    /// </summary>
    internal static bool AdvanceWithinLimit(int min, int step, ref int value, int max)
    {
        if (value < min)
        {
            return false;
        }
        // With min 0, step -3 and value 2 the result is -1 and true; with step 5, value 8 and max
        // 10 it is clamped to 10 and false.
        value = value + step;
        if (value < min)
        {
            return true;
        }
        /* If value exceeds the maximum range bound it */
        if (value > max)
        {
            value = max;
        }
        return false;
    }
    /// <summary>
    /// Shifts each bound that is at least min by step and returns true when the range is left
    /// empty, with last below first.
    /// </summary>
    internal static bool ResolveRangeBounds(int min, int step, ref int first,
                                    ref int last, int max)
    {
        if (first >= min)
        {
            first = first + step;
            if (first < min)
            {
                // The first bound is clamped into min..max.
                first = min;
            }
            else if (first > max)
            {
                first = max;
            }
        }
        if (last >= min)
        {
            last = last + step;
            if (last < min)
            {
                // The last bound is put one below min rather than at min, so a range shifted
                // wholly below min reports as empty: with min 0, step -5, first 2 and last 4,
                // first becomes 0, last becomes -1, and the method returns true.
                last = min - 1;
            }
            else if (last > max)
            {
                last = max;
            }
        }
        // Bounds that started below min are not shifted, yet they still take part in this
        // comparison.
        return last < first;
    }
    /// <summary>
    /// Works like ResolveRangeBounds, but each bound is shifted only when its own flag byte passes
    /// IsHighBitSet, so an unflagged bound keeps its value while the other moves.
    /// </summary>
    internal static bool ResolveNestedRange(int min, int step, ref int first, byte firstFlags,
                     ref int last, byte lastFlags, int max)
    {
        if (IsHighBitSet(firstFlags) && first >= min)
        {
            first = first + step;
            if (first < min)
            {
                first = min;
            }
            else if (first > max)
            {
                first = max;
            }
        }
        if (IsHighBitSet(lastFlags) && last >= min)
        {
            last = last + step;
            if (last < min)
            {
                // As in ResolveRangeBounds, min - 1 lets the result show a range shifted out below
                // min as empty.
                last = min - 1;
            }
            else if (last > max)
            {
                last = max;
            }
        }
        return last < first;
    }
}
