/*
 * Both methods walk a length-prefixed run of one-byte tokens, use each token's value to find how
 * many operand bytes follow it, and edit those operand bytes in place in the caller's array.
 * RewriteReferences renumbers the 16-bit name and sheet indexes that some tokens carry, using the
 * two lookup tables. RelocateRecords adds row and column offsets to the fields of two token
 * families. Both stop at the end offset or at the first token value their switch does not list, so
 * every size in the two switch tables must match or the walk falls out of step. Passing -1 as pos
 * makes either method read its range from a 16-bit length at the start of the array.
 */
using System;
using System.Collections;

internal partial class InstructionPatcher
{
    /// <summary>
    /// Rewrites name and sheet index operands in place between pos and end, leaving every other
    /// byte untouched; the two maps are keyed by boxed int indexes and must hold boxed int values,
    /// because the code casts each entry it finds to int.
    /// </summary>
    internal static void RewriteReferences(byte[] data, int pos, int end, Hashtable sheetMap, Hashtable nameMap)
    {
        // With -1 the first two bytes hold the token byte count in the platform's byte order
        // (BitConverter). For example, 0x0A 0x00 gives pos 2 and end 12.
        if (pos == -1)
        {
            pos = 2;
            end = BitConverter.ToUInt16(data, 0) + pos;
        }

        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 0x01:
                case 0x02:
                    pos += 5;
                    break;

                case 0x03: case 0x04: case 0x05: case 0x06: case 0x07:
                case 0x08: case 0x09: case 0x0A: case 0x0B: case 0x0C:
                case 0x0D: case 0x0E: case 0x0F: case 0x10: case 0x11:
                case 0x12: case 0x13: case 0x14: case 0x15: case 0x16:
                    pos++;
                    break;

                case 0x17:
                {
                    // The flag byte after the length picks one or two bytes per character: length
                    // 4 with a nonzero flag skips 4 * 2 + 3 = 11 bytes, and with a zero flag it
                    // skips 7.
                    byte length = data[pos + 1];
                    if (data[pos + 2] != 0)
                    {
                        pos += length * 2 + 3;
                    }
                    else
                    {
                        pos += length + 3;
                    }
                    break;
                }

                case 0x19:
                {
                    byte attribute = data[pos + 1];
                    // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                    // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                    if (attribute == 4)
                    {
                        ushort count = BitConverter.ToUInt16(data, pos + 2);
                        pos += count * 2 + 6;
                    }
                    else
                    {
                        pos += 4;
                    }
                    break;
                }

                case 0x1C:
                case 0x1D:
                    pos += 2;
                    break;

                case 0x1E: case 0x21: case 0x41: case 0x61:
                case 0x29: case 0x49: case 0x69:
                    pos += 3;
                    break;

                case 0x1F:
                case 0x25: case 0x2B: case 0x2D:
                case 0x45: case 0x4B: case 0x4D:
                case 0x65: case 0x6B: case 0x6D:
                    pos += 9;
                    break;

                case 0x20: case 0x40: case 0x60:
                    pos += 8;
                    break;

                case 0x22: case 0x42: case 0x62:
                    pos += 4;
                    break;

                case 0x23: case 0x43: case 0x63:
                {
                    // The stored name index is one-based and the map is keyed by the zero-based
                    // index. A stored 3 looks up key 2; if key 2 maps to 5, the code writes 6
                    // back.
                    int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
                    if (nameMap[nameIndex] != null)
                    {
                        int mapped = (int)nameMap[nameIndex];
                        // A missing entry, an unchanged index or a negative mapped value leaves
                        // the operand as it was.
                        if (mapped != nameIndex && mapped >= 0)
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)(mapped + 1)), 0, data, pos + 1, 2);
                        }
                    }
                    pos += 5;
                    break;
                }

                case 0x24: case 0x44: case 0x64:
                case 0x2A: case 0x2C: case 0x4A: case 0x4C: case 0x6A: case 0x6C:
                    pos += 5;
                    break;

                case 0x26: case 0x46: case 0x66:
                case 0x27: case 0x47: case 0x67:
                case 0x28: case 0x48: case 0x68:
                    pos += 7;
                    break;

                case 0x39: case 0x59: case 0x79:
                {
                    // Same remapping as the name case above, but here the name index sits two
                    // bytes further in, at pos + 3, and the token is 7 bytes long.
                    int nameIndex = BitConverter.ToUInt16(data, pos + 3) - 1;
                    if (nameMap[nameIndex] != null)
                    {
                        int mapped = (int)nameMap[nameIndex];
                        if (mapped != nameIndex && mapped >= 0)
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)(mapped + 1)), 0, data, pos + 3, 2);
                        }
                    }
                    pos += 7;
                    break;
                }

                case 0x3A: case 0x3C: case 0x5A: case 0x5C: case 0x7A: case 0x7C:
                {
                    // Unlike name indexes, sheet indexes are used as stored, with no one-based
                    // shift.
                    int sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                    // An index missing from the map becomes 0 rather than being kept, so every
                    // token in this family is rewritten. For example, stored 2 with 2 mapped to 4
                    // writes 4, and with no entry for 2 it writes 0.
                    sheetIndex = sheetMap[sheetIndex] != null ? (int)sheetMap[sheetIndex] : 0;
                    Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, pos + 1, 2);
                    pos += 7;
                    break;
                }

                case 0x3B: case 0x3D: case 0x5B: case 0x5D: case 0x7B: case 0x7D:
                {
                    // Same sheet remapping as the 7-byte family above; only the token length of 11
                    // differs.
                    int sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                    sheetIndex = sheetMap[sheetIndex] != null ? (int)sheetMap[sheetIndex] : 0;
                    Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, pos + 1, 2);
                    pos += 11;
                    break;
                }

                default:
                    // An unlisted token ends the walk at once, so any later bytes before end are
                    // neither read nor changed.
                    return;
            }
        }
    }

    /// <summary>
    /// Shifts the row and column fields of the single-cell (0x2C family) and range (0x2D family)
    /// tokens by the given offsets; it walks the same token sizes as RewriteReferences but edits
    /// only these two families.
    /// </summary>
    internal static void RelocateRecords(byte[] data, int pos, int end, int rowOffset, int columnOffset)
    {
        if (pos == -1)
        {
            pos = 2;
            end = BitConverter.ToUInt16(data, 0) + pos;
        }

        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 0x03: case 0x04: case 0x05: case 0x06: case 0x07:
                case 0x08: case 0x09: case 0x0A: case 0x0B: case 0x0C:
                case 0x0D: case 0x0E: case 0x0F: case 0x10: case 0x11:
                case 0x12: case 0x13: case 0x14: case 0x15: case 0x16:
                    pos++;
                    break;

                case 0x17:
                {
                    byte length = data[pos + 1];
                    if (data[pos + 2] != 0)
                    {
                        pos += length * 2 + 3;
                    }
                    else
                    {
                        pos += length + 3;
                    }
                    break;
                }

                case 0x19:
                {
                    byte attribute = data[pos + 1];
                    if (attribute == 4)
                    {
                        ushort count = BitConverter.ToUInt16(data, pos + 2);
                        pos += count * 2 + 6;
                    }
                    else
                    {
                        pos += 4;
                    }
                    break;
                }

                case 0x1C:
                case 0x1D:
                    pos += 2;
                    break;

                case 0x1E: case 0x21: case 0x41: case 0x61:
                case 0x29: case 0x49: case 0x69:
                    pos += 3;
                    break;

                case 0x1F:
                case 0x25: case 0x2B: case 0x45: case 0x4B: case 0x65: case 0x6B:
                    pos += 9;
                    break;

                case 0x20: case 0x40: case 0x60:
                    pos += 8;
                    break;

                case 0x22: case 0x42: case 0x62:
                    pos += 4;
                    break;

                case 0x23: case 0x43: case 0x63:
                case 0x24: case 0x44: case 0x64:
                case 0x2A: case 0x4A: case 0x6A:
                    pos += 5;
                    break;

                case 0x26: case 0x46: case 0x66:
                case 0x27: case 0x47: case 0x67:
                case 0x28: case 0x48: case 0x68:
                case 0x39: case 0x59: case 0x79:
                case 0x3A: case 0x3C: case 0x5A: case 0x5C: case 0x7A: case 0x7C:
                    pos += 7;
                    break;

                case 0x3B: case 0x3D: case 0x5B: case 0x5D: case 0x7B: case 0x7D:
                    pos += 11;
                    break;

                case 0x2C: case 0x4C: case 0x6C:
                {
                    // Clearing bit 3 turns the token into another value that both methods walk
                    // with the same length: 0x2C becomes 0x24 (5 bytes) and 0x4D becomes 0x45 (9
                    // bytes). So a later walk over the same bytes still stays in step.
                    data[pos] &= 0xF7;
                    // Layout here is a 16-bit row at pos + 1, a column byte at pos + 3 and a flag
                    // byte at pos + 4. Bit 0x80 of the flag byte gates the row shift and bit 0x40
                    // gates the column shift; the flag byte itself is kept.
                    if ((data[pos + 4] & 0x80) != 0)
                    {
                        int row = BitConverter.ToUInt16(data, pos + 1) + rowOffset;
                        // Sums above 0xFFFF wrap around. For example, row 0xFFFE plus 3 gives
                        // 0x10001, which is stored as 1.
                        if (row > 0xFFFF)
                        {
                            row -= 0x10000;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, pos + 1, 2);
                    }
                    if ((data[pos + 4] & 0x40) != 0)
                    {
                        int column = data[pos + 3] + columnOffset;
                        // Column sums wrap at one byte. For example, column 0xFE plus 4 gives
                        // 0x102, which is stored as 2.
                        if (column > 0xFF)
                        {
                            column -= 0x100;
                        }
                        data[pos + 3] = (byte)column;
                    }
                    pos += 5;
                    break;
                }

                case 0x2D: case 0x4D: case 0x6D:
                {
                    data[pos] &= 0xF7;
                    // Layout is first row at pos + 1, last row at pos + 3, first column at pos + 5
                    // with its flags at pos + 6, and last column at pos + 7 with its flags at pos
                    // + 8. Each endpoint is shifted only when its own flag bits are set.
                    if ((data[pos + 6] & 0x80) != 0)
                    {
                        int firstRow = BitConverter.ToUInt16(data, pos + 1) + rowOffset;
                        if (firstRow > 0xFFFF)
                        {
                            firstRow -= 0x10000;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, pos + 1, 2);
                    }
                    if ((data[pos + 6] & 0x40) != 0)
                    {
                        int firstColumn = data[pos + 5] + columnOffset;
                        if (firstColumn > 0xFF)
                        {
                            firstColumn -= 0x100;
                        }
                        data[pos + 5] = (byte)firstColumn;
                    }
                    // The last row and column use the second flag byte, so one end of the range
                    // can move while the other stays fixed.
                    if ((data[pos + 8] & 0x80) != 0)
                    {
                        int lastRow = BitConverter.ToUInt16(data, pos + 3) + rowOffset;
                        if (lastRow > 0xFFFF)
                        {
                            lastRow -= 0x10000;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, pos + 3, 2);
                    }
                    if ((data[pos + 8] & 0x40) != 0)
                    {
                        int lastColumn = data[pos + 7] + columnOffset;
                        if (lastColumn > 0xFF)
                        {
                            lastColumn -= 0x100;
                        }
                        data[pos + 7] = (byte)lastColumn;
                    }
                    pos += 9;
                    break;
                }

                default:
                    // As in RewriteReferences, the first unlisted token stops relocation of
                    // everything after it.
                    return;
            }
        }
    }
}
