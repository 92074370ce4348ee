/*
 * Rewrites an encoded token stream in a byte array, shifting stored row or column values that
 * exactly equal a given row or column by a delta, and provides three helpers that shift a position
 * or a first/last pair by a delta and clamp it. DecodeBlock steps through the tokens by each one's
 * fixed or encoded length and rewrites only two token families in place. The helpers report
 * through their return value whether the shifted position fell below start or the pair became
 * empty. No state is shared between the methods; every change goes to the passed array or ref
 * arguments.
 */
using System;
using System.Data;
using System.Web;
using System.Text;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

internal partial class InstructionPatcher
{
    /// <summary>
    /// Edits data in place between offset and end; the first unrecognised token byte ends the scan
    /// at once and leaves the rest of the block untouched.
    /// </summary>
    internal static void DecodeBlock(Worksheet2 sheet, bool adjustAreas, int row, int column, bool isRow, int delta, int offset, int end, byte[] data)
    {
        int sheetIndex, rowValue, columnValue;
        byte charCount, token, attributeType;
        ushort length;

        // An offset of -1 means the block carries its own length in its first two bytes. A stored
        // length of 10 gives end = 12, so offsets 2 through 11 are scanned.
        if (offset == -1)
        {
            offset = 2;
            end = offset + BitConverter.ToUInt16(data, 0);
        }

        // Each case advances offset by the token's whole length, including the token byte, so the
        // next pass lands on the next token.
        while (offset < end)
        {
            token = data[offset];
            switch (token)
            {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    offset++;
                    break;

                case 28:
                case 29:
                    offset += 2;
                    break;

                case 30: case 33: case 41:
                case 65: case 73:
                case 97: case 105:
                    offset += 3;
                    break;

                case 34: case 66: case 98:
                    offset += 4;
                    break;

                case 1:
                case 35: case 36: case 42: case 44:
                case 67: case 68: case 74: case 76:
                case 99: case 100: case 106: case 108:
                    offset += 5;
                    break;

                case 38: case 39: case 70: case 71: case 102: case 103:
                case 40: case 57: case 58: case 60:
                case 72: case 89: case 90: case 92:
                case 104: case 121: case 122: case 124:
                    offset += 7;
                    break;

                case 32: case 64: case 96:
                    offset += 8;
                    break;

                case 31:
                case 43: case 45:
                case 75: case 77:
                case 107: case 109:
                    offset += 9;
                    break;

                case 61: case 93: case 125:
                    offset += 11;
                    break;

                case 23:
                    // This token holds a count byte and then a flag byte, and a non-zero flag
                    // means two bytes per character. With a count of 5 the token spans 13 bytes
                    // when the flag is set and 8 when it is clear.
                    charCount = data[offset + 1];
                    if (data[offset + 2] != 0)
                    {
                        offset += charCount * 2 + 3;
                    }
                    else
                    {
                        offset += charCount + 3;
                    }
                    break;

                case 25:
                    attributeType = data[offset + 1];
                    // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                    // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                    if (attributeType == 4)
                    {
                        length = BitConverter.ToUInt16(data, offset + 2);
                        offset += length * 2 + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;

                case 37: case 69: case 101:
                    // This token is always 9 bytes and is skipped either way. When adjustAreas is
                    // set, row mode compares the 16-bit value at offset+3 and column mode compares
                    // the byte at offset+7. Only an exact match moves: with row 4 and delta 2, a
                    // stored 4 becomes 6 while a stored 5 stays.
                    if (adjustAreas)
                    {
                        if (isRow)
                        {
                            rowValue = BitConverter.ToUInt16(data, offset + 3);
                            if (rowValue == row)
                            {
                                rowValue += delta;
                                Array.Copy(BitConverter.GetBytes((ushort)rowValue), 0, data, offset + 3, 2);
                            }
                        }
                        else
                        {
                            columnValue = data[offset + 7];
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
                    // These 11-byte tokens are edited only when the lookup of the 16-bit index at
                    // offset+1 equals sheet.lqs(), whatever adjustAreas holds. Row mode uses the
                    // 16-bit value at offset+5 and column mode the byte at offset+9.
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.loe().tds().mfc(sheetIndex) == sheet.lqs())
                    {
                        if (isRow)
                        {
                            rowValue = BitConverter.ToUInt16(data, offset + 5);
                            if (rowValue == row)
                            {
                                rowValue += delta;
                                Array.Copy(BitConverter.GetBytes((ushort)rowValue), 0, data, offset + 5, 2);
                            }
                        }
                        else
                        {
                            columnValue = data[offset + 9];
                            if (columnValue == column)
                            {
                                columnValue += delta;
                                data[offset + 9] = (byte)columnValue;
                            }
                        }
                    }
                    offset += 11;
                    break;

                default:
                    return;
            }
        }
    }

    /// <summary>
    /// A position before start is left alone. Otherwise it is shifted, and true means it fell below
    /// start. With start 5 and delta -3, index 6 becomes 3 and the method returns true. Upward
    /// shifts are capped at max, so index 10 with delta 4 and max 12 ends at 12.
    /// </summary>
    internal static bool AdvanceWithinRange(int start, int delta, ref int index, int max)
    {
        if (index < start)
        {
            return false;
        }
        index += delta;
        if (index < start)
        {
            return true;
        }
        if (index > max)
        {
            index = max;
        }
        return false;
    }

    /// <summary>
    /// Only ends at or after start are shifted. first is held to start..max, while last may drop to
    /// start - 1, so a pair whose span falls below start comes out empty. With start 5 and delta
    /// -4, the pair 6..7 becomes 5..4 and the method returns true.
    /// </summary>
    internal static bool ClampUpperBound(int start, int delta, ref int first, ref int last, int max)
    {
        if (first >= start)
        {
            first += delta;
            if (first < start)
            {
                first = start;
            }
            else if (first > max)
            {
                first = max;
            }
        }
        if (last >= start)
        {
            last += delta;
            if (last < start)
            {
                last = start - 1;
            }
            else if (last > max)
            {
                last = max;
            }
        }
        return last < first;
    }

    /// <summary>
    /// Clamps the same way as ClampUpperBound, but each end moves only when IsHighBitSet is true
    /// for its own flags byte. An end whose flags fail that test keeps its value even if it lies at
    /// or after start.
    /// </summary>
    internal static bool ComputeOverlap(int start, int delta, ref int first, byte firstFlags, ref int last, byte lastFlags, int max)
    {
        if (IsHighBitSet(firstFlags) && first >= start)
        {
            first += delta;
            if (first < start)
            {
                first = start;
            }
            else if (first > max)
            {
                first = max;
            }
        }
        if (IsHighBitSet(lastFlags) && last >= start)
        {
            last += delta;
            if (last < start)
            {
                last = start - 1;
            }
            else if (last > max)
            {
                last = max;
            }
        }
        return last < first;
    }
}
