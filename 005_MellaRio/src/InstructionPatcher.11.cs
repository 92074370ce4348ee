/*
 * Scans a byte-coded token stream and flags which numbered entries it refers to. Each token's
 * first byte sets how many bytes it spans: most sizes are fixed, and a few depend on a length
 * stored inside the token. Tokens carrying a 16-bit, 1-based entry number mark that entry as used,
 * in a bool array or in a SortedList. Scanning stops at the end bound, at a variable-size or
 * entry-carrying token too short to read, or at the first byte the switch does not recognise. Both
 * methods walk tokens the same way and differ only in how they record a mark.
 */
using System;
using System.Collections;

internal partial class InstructionPatcher
{
    /// <summary>
    /// Reports whether count bytes starting at position all lie inside data. For example, position
    /// 8 and count 3 on a 10-byte array give false, because 11 exceeds 10. Callers check this
    /// before reading a token's operands, so a short stream ends the scan instead of throwing.
    /// </summary>
    private static bool HasBytes(byte[] data, int position, int count)
    {
        return position >= 0 && position + count <= data.Length;
    }

    /// <summary>
    /// Walks tokens from position up to end and sets used[n - 1] for each entry number n a token
    /// carries. Entries that are never referenced keep whatever the caller left in them. Passing -1
    /// as position discards end and scans the block described by the stream's own header.
    /// </summary>
    internal static void MarkEntries(byte[] data, int position, int end, bool[] used)
    {
        // With position -1, the first two bytes hold the byte length of the block after them. A
        // header of 10 makes the scan cover offsets 2 through 11, so end becomes 12. A stream
        // shorter than two bytes has no header and marks nothing.
        if (position == -1)
        {
            if (data.Length < 2)
            {
                return;
            }
            position = 2;
            end = BitConverter.ToUInt16(data, 0) + position;
        }
        // Clamping end keeps an overstated header or caller bound from reading past the array.
        if (end > data.Length)
        {
            end = data.Length;
        }

        // Fixed-size tokens are not bounds-checked, so the last token may step position past end;
        // the loop condition then just ends the scan.
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                // Single-byte tokens with no operands.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                // Byte +1 is a length and byte +2 a width flag; a nonzero flag means two bytes per
                // unit. A length of 5 advances 13 with the flag set and 8 without.
                case 23:
                    {
                        if (!HasBytes(data, position, 3))
                        {
                            return;
                        }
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
                        // When the attribute byte is 4, a 16-bit count follows and the token spans
                        // 2 * count + 6 bytes. For example, a count of 6 advances by 18. Every
                        // other attribute is taken as 4 bytes long.
                        if (!HasBytes(data, position, 2))
                        {
                            return;
                        }
                        byte attribute = data[position + 1];
                        if (attribute == 4)
                        {
                            if (!HasBytes(data, position, 4))
                            {
                                return;
                            }
                            ushort skip = BitConverter.ToUInt16(data, position + 2);
                            position += 2 * skip + 6;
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
                // The 1-based entry number follows the token byte directly. Only the three bytes
                // actually read are checked, though the token spans five. An entry number of 0
                // gives index -1 and marks nothing, and so does any number beyond used.
                case 35: case 67: case 99:
                    {
                        if (!HasBytes(data, position, 3))
                        {
                            return;
                        }
                        int index = BitConverter.ToUInt16(data, position + 1) - 1;
                        if (index >= 0 && index < used.Length)
                        {
                            used[index] = true;
                        }
                        position += 5;
                        break;
                    }
                case 36: case 68: case 100:
                case 42: case 44: case 74: case 76: case 106: case 108:
                    position += 5;
                    break;
                case 31:
                case 37: case 43: case 45: case 69: case 75: case 77:
                case 101: case 107: case 109:
                    position += 9;
                    break;
                case 32: case 64: case 96:
                    position += 8;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 58: case 60: case 90: case 92: case 122: case 124:
                    position += 7;
                    break;
                // Here the entry number sits at offsets 3 and 4, so five bytes must exist before
                // reading it; the token itself spans seven.
                case 57: case 89: case 121:
                    {
                        if (!HasBytes(data, position, 5))
                        {
                            return;
                        }
                        int index = BitConverter.ToUInt16(data, position + 3) - 1;
                        if (index >= 0 && index < used.Length)
                        {
                            used[index] = true;
                        }
                        position += 7;
                        break;
                    }
                case 59: case 61: case 91: case 93: case 123: case 125:
                    position += 11;
                    break;
                // An unknown byte ends the scan, since its size, and so where the next token
                // starts, cannot be known.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Same token walk as MarkEntries, but marks go into a SortedList keyed by entry index. Only
    /// keys already present with a non-null value are set to true. The list never gains keys,
    /// because looking up an absent key returns null and the assignment is skipped.
    /// </summary>
    internal static void MarkSortedEntries(byte[] data, int position, int end, SortedList used)
    {
        if (position == -1)
        {
            if (data.Length < 2)
            {
                return;
            }
            position = 2;
            end = BitConverter.ToUInt16(data, 0) + position;
        }
        if (end > data.Length)
        {
            end = data.Length;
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
                        if (!HasBytes(data, position, 3))
                        {
                            return;
                        }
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
                        if (!HasBytes(data, position, 2))
                        {
                            return;
                        }
                        byte attribute = data[position + 1];
                        if (attribute == 4)
                        {
                            if (!HasBytes(data, position, 4))
                            {
                                return;
                            }
                            ushort skip = BitConverter.ToUInt16(data, position + 2);
                            position += 2 * skip + 6;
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
                    {
                        if (!HasBytes(data, position, 3))
                        {
                            return;
                        }
                        // There is no range test here: index -1 or any key not in the list reads
                        // back null, so nothing is set.
                        int index = BitConverter.ToUInt16(data, position + 1) - 1;
                        if (used[index] != null)
                        {
                            used[index] = true;
                        }
                        position += 5;
                        break;
                    }
                case 36: case 68: case 100:
                case 42: case 44: case 74: case 76: case 106: case 108:
                    position += 5;
                    break;
                case 31:
                case 37: case 43: case 45: case 69: case 75: case 77:
                case 101: case 107: case 109:
                    position += 9;
                    break;
                case 32: case 64: case 96:
                    position += 8;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 58: case 60: case 90: case 92: case 122: case 124:
                    position += 7;
                    break;
                case 57: case 89: case 121:
                    {
                        if (!HasBytes(data, position, 5))
                        {
                            return;
                        }
                        int index = BitConverter.ToUInt16(data, position + 3) - 1;
                        // Same lookup for the number at offsets 3 and 4; assigning to an existing
                        // key replaces its value rather than adding an item.
                        if (used[index] != null)
                        {
                            used[index] = true;
                        }
                        position += 7;
                        break;
                    }
                case 59: case 61: case 91: case 93: case 123: case 125:
                    position += 11;
                    break;
                default:
                    return;
            }
        }
    }
}
