/*
 * Edits row and column fields inside a packed token byte stream, and provides helpers that shift
 * integer positions by a signed delta. PatchStream walks the tokens in order, advancing by each
 * token's fixed or encoded size. It rewrites in place only fields of two token families whose
 * value equals lastRow or lastColumn. The three Step methods leave values under threshold alone,
 * add delta to the rest and clamp; their return value signals when a result falls below threshold
 * or a pair inverts.
 */
using System;
using System.Text;

internal partial class RecordScanner
{
    /// <summary>
    /// Each token size must be exact, since the next token is read wherever the previous one left
    /// offset; the loop checks only that a token starts before end. With byRows only row fields
    /// change, otherwise only column fields.
    /// </summary>
    internal static void PatchStream(RecordContext context, bool adjustLocalAreas, int lastRow, int lastColumn, bool byRows, int delta, int offset, int end, byte[] data)
    {
        int sheetIndex;
        int row;
        int column;
        byte length;
        byte token;
        byte attribute;
        ushort size;

        // An offset of -1 means data begins with a 16-bit length: on a little-endian machine,
        // leading bytes 0x0B 0x00 give tokens from 2 up to end = 13.
        if (offset == -1)
        {
            offset = 2;
            end = offset + BitConverter.ToUInt16(data, 0);
        }

        while (offset < end)
        {
            token = data[offset];
            switch (token)
            {
                case 0x01:
                    offset += 5;
                    break;
                case 0x03:
                case 0x04:
                case 0x05:
                case 0x06:
                case 0x07:
                case 0x08:
                case 0x09:
                case 0x0A:
                case 0x0B:
                case 0x0C:
                case 0x0D:
                case 0x0E:
                case 0x0F:
                case 0x10:
                case 0x11:
                case 0x12:
                case 0x13:
                case 0x14:
                case 0x15:
                case 0x16:
                    offset++;
                    break;
                case 0x17:
                    // A length byte is followed by a flag byte, and a nonzero flag means two bytes
                    // per character, so length 5 takes 13 bytes with the flag set and 8 without.
                    length = data[offset + 1];
                    if (data[offset + 2] != 0)
                    {
                        offset += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        offset += (ushort)(length + 3);
                    }
                    break;
                case 0x19:
                    attribute = data[offset + 1];
                    // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                    // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                    if (attribute == 4)
                    {
                        // For example, a count of 3 skips 12 bytes.
                        size = BitConverter.ToUInt16(data, offset + 2);
                        offset += size * 2 + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                case 0x1C:
                case 0x1D:
                    offset += 2;
                    break;
                case 0x1E:
                    offset += 3;
                    break;
                case 0x1F:
                    offset += 9;
                    break;
                case 0x20:
                case 0x40:
                case 0x60:
                    offset += 8;
                    break;
                case 0x21:
                case 0x41:
                case 0x61:
                    offset += 3;
                    break;
                case 0x22:
                case 0x42:
                case 0x62:
                    offset += 4;
                    break;
                case 0x23:
                case 0x43:
                case 0x63:
                    offset += 5;
                    break;
                case 0x24:
                case 0x44:
                case 0x64:
                    offset += 5;
                    break;
                case 0x25:
                case 0x45:
                case 0x65:
                    // These 9-byte tokens are patched only when adjustLocalAreas is set, and only
                    // the 16-bit value at offset + 3 or the byte at offset + 7 is compared.
                    if (adjustLocalAreas)
                    {
                        if (byRows)
                        {
                            row = BitConverter.ToUInt16(data, offset + 3);
                            // Only an exact match moves: with lastRow 9 and delta 2, a stored 9
                            // becomes 11 while 8 or 10 stay.
                            if (row == lastRow)
                            {
                                row += delta;
                                // The sum is written back as its low 16 bits.
                                Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 3, 2);
                            }
                        }
                        else
                        {
                            column = data[offset + 7];
                            if (column == lastColumn)
                            {
                                column += delta;
                                // The sum is stored as its low 8 bits.
                                data[offset + 7] = (byte)column;
                            }
                        }
                    }
                    offset += 9;
                    break;
                case 0x26:
                case 0x27:
                case 0x46:
                case 0x47:
                case 0x66:
                case 0x67:
                case 0x28:
                case 0x48:
                case 0x68:
                    offset += 7;
                    break;
                case 0x29:
                case 0x49:
                case 0x69:
                    offset += 3;
                    break;
                case 0x2A:
                case 0x4A:
                case 0x6A:
                    offset += 5;
                    break;
                case 0x2B:
                case 0x4B:
                case 0x6B:
                    offset += 9;
                    break;
                case 0x2C:
                case 0x4C:
                case 0x6C:
                    offset += 5;
                    break;
                case 0x2D:
                case 0x4D:
                case 0x6D:
                    offset += 9;
                    break;
                case 0x39:
                case 0x59:
                case 0x79:
                    offset += 7;
                    break;
                case 0x3A:
                case 0x5A:
                case 0x7A:
                    offset += 7;
                    break;
                case 0x3B:
                case 0x5B:
                case 0x7B:
                    // These 11-byte tokens ignore adjustLocalAreas. They are patched only when
                    // context.kuf().sft().llb gives the same value for this 16-bit index as
                    // context.kws(). The same exact-match rule then applies to the row at offset +
                    // 5 or the column byte at offset + 9.
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (context.kuf().sft().llb(sheetIndex) == context.kws())
                    {
                        if (byRows)
                        {
                            row = BitConverter.ToUInt16(data, offset + 5);
                            if (row == lastRow)
                            {
                                row += delta;
                                Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 5, 2);
                            }
                        }
                        else
                        {
                            column = data[offset + 9];
                            if (column == lastColumn)
                            {
                                column += delta;
                                data[offset + 9] = (byte)column;
                            }
                        }
                    }
                    offset += 11;
                    break;
                case 0x3C:
                case 0x5C:
                case 0x7C:
                    offset += 7;
                    break;
                case 0x3D:
                case 0x5D:
                case 0x7D:
                    offset += 11;
                    break;
                // An unlisted token ends the walk at once; later bytes stay unchanged and the
                // caller is not told.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Values under threshold are untouched and give false. True means the shifted value fell below
    /// threshold, and the value then keeps the unclamped sum; otherwise it is capped at limit. With
    /// threshold 5: value 6 and delta -3 give 3 and true; value 8, delta 4 and limit 10 give 10 and
    /// false.
    /// </summary>
    internal static bool StepWithinLimit(int threshold, int delta, ref int value, int limit)
    {
        if (value < threshold)
        {
            return false;
        }
        value = value + delta;
        if (value < threshold)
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
    /// Shifts each end of an inclusive range separately, only if that end is at or above threshold,
    /// and returns true when the range ends up empty. With threshold 5, delta -4 and range 6..7,
    /// first becomes 2 and is raised to 5, and last becomes 3 and is set to 4, so 5..4 gives true.
    /// </summary>
    internal static bool StepRange(int threshold, int delta, ref int first, ref int last, int limit)
    {
        if (first >= threshold)
        {
            first = first + delta;
            if (first < threshold)
            {
                first = threshold;
            }
            else if (first > limit)
            {
                first = limit;
            }
        }

        if (last >= threshold)
        {
            last = last + delta;
            if (last < threshold)
            {
                // Snapping last to threshold - 1 rather than threshold is what lets a fully
                // pulled-back range come out inverted.
                last = threshold - 1;
            }
            else if (last > limit)
            {
                last = limit;
            }
        }

        // With the same inputs, 3..8 keeps its first end and becomes 3..4, which gives false.
        return last < first;
    }

    /// <summary>
    /// Clamps like StepRange, but each end moves only when IsBit7Set returns true for its own flags
    /// byte; the inversion test still compares the final pair.
    /// </summary>
    internal static bool StepBoundedPair(int threshold, int delta, ref int first, byte firstFlags, ref int last, byte lastFlags, int limit)
    {
        if (IsBit7Set(firstFlags) && first >= threshold)
        {
            first = first + delta;
            if (first < threshold)
            {
                first = threshold;
            }
            else if (first > limit)
            {
                first = limit;
            }
        }

        if (IsBit7Set(lastFlags) && last >= threshold)
        {
            last = last + delta;
            if (last < threshold)
            {
                last = threshold - 1;
            }
            else if (last > limit)
            {
                last = limit;
            }
        }

        return last < first;
    }
}
