/*
 * Walks a length-prefixed byte buffer of variable-length tokens and, in place, shifts the row or
 * column number stored in certain tokens when it exactly equals a given row or column. Each
 * token's length is set by its leading byte, so the scan stays aligned only while every byte is a
 * recognised token. The three helper methods shift a start value x and an end value e by a signed
 * width, clamp the results, and report whether the range fell before its lower limit or became
 * empty.
 */
using System;

internal partial class RecordPatcher
{
    /// <summary>
    /// Edits data in place and returns nothing; a caller passing its own offset and end scans only
    /// that slice.
    /// </summary>
    internal static void PatchRecords(WorkbookContext context, bool patchLocal, int row, int column, bool byRow,
        int delta, int offset, int end, byte[] data)
    {
        // An offset of -1 means the buffer starts with its own 16-bit token length, so the tokens
        // begin at byte 2.
        if (offset == -1)
        {
            offset = 2;
            // Example: if bytes 0–1 read as 20, tokens are scanned from byte 2 up to, but not
            // including, byte 22.
            end = offset + BitConverter.ToUInt16(data, 0);
        }

        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 1:
                    offset += 5;
                    break;

                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    offset++;
                    break;

                case 23:
                {
                    // A nonzero byte at offset + 2 means two bytes per character. Example: length
                    // 5 with that byte set advances 5 * 2 + 3 = 13; with it clear, 5 + 3 = 8.
                    byte length = data[offset + 1];
                    if (data[offset + 2] != 0)
                        offset += (ushort)(length * 2 + 3);
                    else
                        offset += (ushort)(length + 3);
                    break;
                }

                case 25:
                {
                    byte attribute = data[offset + 1];
                    // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                    // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                    if (attribute == 4)
                    {
                        // Example: a count of 3 advances 3 * 2 + 6 = 12 bytes.
                        ushort size = BitConverter.ToUInt16(data, offset + 2);
                        offset += size * 2 + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                }

                case 28: case 29:
                    offset += 2;
                    break;

                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    offset += 3;
                    break;

                case 34: case 66: case 98:
                    offset += 4;
                    break;

                case 35: case 36: case 42: case 44:
                case 67: case 68: case 74: case 76:
                case 99: case 100: case 106: case 108:
                    offset += 5;
                    break;

                case 38: case 39:
                case 70: case 71:
                case 102: case 103:
                case 40: case 57: case 58: case 60:
                case 72: case 89: case 90: case 92:
                case 104: case 121: case 122: case 124:
                    offset += 7;
                    break;

                case 32: case 64: case 96:
                    offset += 8;
                    break;

                case 31: case 43: case 45: case 75: case 77: case 107: case 109:
                    offset += 9;
                    break;

                case 37: case 69: case 101:
                    // The token is always skipped as 9 bytes, whether or not it is patched.
                    if (patchLocal)
                    {
                        if (byRow)
                        {
                            // Only an exact match is moved. Example: row 4, delta 2 writes 6 back.
                            // The ushort cast wraps a negative result rather than failing.
                            int rowValue = BitConverter.ToUInt16(data, offset + 3);
                            if (rowValue == row)
                            {
                                rowValue += delta;
                                Array.Copy(BitConverter.GetBytes((ushort)rowValue), 0, data, offset + 3, 2);
                            }
                        }
                        else
                        {
                            // The column is a single byte, so the cast wraps modulo 256: 255 plus
                            // 1 is stored as 0.
                            int columnValue = data[offset + 7];
                            if (columnValue == column)
                            {
                                columnValue += delta;
                                data[offset + 7] = (byte)columnValue;
                            }
                        }
                    }
                    offset += 9;
                    break;

                case 59: case 91: case 123:
                {
                    int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    // Patching happens only when the 16-bit index at offset + 1, looked up through
                    // the context, matches context.lpx(); otherwise the token is just skipped.
                    if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
                    {
                        if (byRow)
                        {
                            int rowValue = BitConverter.ToUInt16(data, offset + 5);
                            if (rowValue == row)
                            {
                                rowValue += delta;
                                Array.Copy(BitConverter.GetBytes((ushort)rowValue), 0, data, offset + 5, 2);
                            }
                        }
                        else
                        {
                            int columnValue = data[offset + 9];
                            if (columnValue == column)
                            {
                                columnValue += delta;
                                data[offset + 9] = (byte)columnValue;
                            }
                        }
                    }
                    offset += 11;
                    break;
                }

                case 61: case 93: case 125:
                    offset += 11;
                    break;

                default:
                    // An unrecognised token ends the whole scan, so any later tokens are left
                    // unpatched.
                    return;
            }
        }
    }

    /// <summary>
    /// Returns true only when a shift moves x from at or above left to below it. Example: left 5,
    /// width -3, x 6 gives x 3 and true. Example: left 5, width 4, x 10, w 12 gives 14, clamped to
    /// 12, and false. An x already below left is left unchanged.
    /// </summary>
    internal static bool IsWithinBounds(int left, int width, ref int x, int w)
    {
        if (x < left)
            return false;

        x += width;
        if (x < left)
            return true;

        if (x > w)
            x = w;
        return false;
    }

    /// <summary>
    /// Each end is shifted only if it is at or above left. x is clamped to [left, h] and e to [left
    /// - 1, h], so the result is true when the range becomes empty. Example: left 5, width -4, x 6,
    /// e 7 gives x 5 and e 4, so it returns true.
    /// </summary>
    internal static bool AdvanceBounds(int left, int width, ref int x, ref int e, int h)
    {
        if (x >= left)
        {
            x += width;
            if (x < left)
                x = left;
            else if (x > h)
                x = h;
        }

        if (e >= left)
        {
            e += width;
            if (e < left)
                e = left - 1;
            else if (e > h)
                e = h;
        }

        return e < x;
    }

    /// <summary>
    /// Same clamping as AdvanceBounds, but each end moves only when IsHighBitSet accepts its own
    /// flag byte, y for x and f for e.
    /// </summary>
    internal static bool AdvanceCursors(int left, int width, ref int x, byte y, ref int e, byte f, int h)
    {
        if (IsHighBitSet(y) && x >= left)
        {
            x += width;
            if (x < left)
                x = left;
            else if (x > h)
                x = h;
        }

        if (IsHighBitSet(f) && e >= left)
        {
            e += width;
            if (e < left)
                e = left - 1;
            else if (e > h)
                e = h;
        }

        return e < x;
    }
}
