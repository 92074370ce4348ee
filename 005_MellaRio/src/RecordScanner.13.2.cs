/*
 * Walks a byte stream of one-byte tokens in place, each followed by a payload whose size is either
 * fixed by the token or read from the bytes after it, and advances the offset past each token.
 * RemapReferences rewrites two kinds of stored 16-bit indices by looking them up in Hashtables.
 * ShiftReferences adds row and column offsets to reference fields whose flag bits are set, and
 * clears bit 0x08 of those token bytes. Both stop at the end bound or return at the first token
 * their switch does not list, so their two size tables must match for a stream to be walked fully.
 * Tokens 0x01 and 0x02 are skipped only by RemapReferences; ShiftReferences stops at them.
 */
using System;
using System.Text;
using System.Collections;

internal partial class RecordScanner
{
    /// <summary>
    /// Edits data in place from offset up to end. nameMap is keyed by the stored name index minus
    /// one, and its values are written back plus one. sheetMap is keyed by the stored sheet index
    /// as is. Keys are looked up as boxed ints, so entries stored under another numeric type are
    /// not found. Found values are cast to int, so they must be boxed ints.
    /// </summary>
    internal static void RemapReferences(byte[] data, int offset, int end, Hashtable sheetMap, Hashtable nameMap)
    {
        // An offset of -1 means the stream carries its own length as a 16-bit prefix. For example,
        // leading bytes 0x0A 0x00 give offset 2 and end 12, so bytes 2 to 11 are scanned.
        if (offset == -1)
        {
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }
        while (offset < end)
        {
            // Tokens that differ only in bits 0x20 and 0x40, such as 0x24, 0x44 and 0x64, share
            // one payload size in every case below.
            byte token = data[offset];
            switch (token)
            {
                case 0x01:
                case 0x02:
                    offset += 5;
                    break;
                // Bare operator tokens with no payload take exactly one byte.
                case 0x03: case 0x04: case 0x05: case 0x06: case 0x07:
                case 0x08: case 0x09: case 0x0A: case 0x0B: case 0x0C:
                case 0x0D: case 0x0E: case 0x0F: case 0x10: case 0x11:
                case 0x12: case 0x13: case 0x14: case 0x15: case 0x16:
                    offset++;
                    break;
                // The byte after the token is a character count and the next byte is a flag. A
                // nonzero flag means two bytes per character: count 5 with flag 1 spans 13 bytes,
                // and with flag 0 it spans 8.
                case 0x17:
                    {
                        byte length = data[offset + 1];
                        if (data[offset + 2] != 0)
                        {
                            offset += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            offset += (ushort)(length + 3);
                        }
                        break;
                    }
                case 0x19:
                    {
                        byte attribute = data[offset + 1];
                        // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                        // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                        if (attribute == 4)
                        {
                            // For example, a count of 3 spans 3 * 2 + 6 = 12 bytes from the token.
                            ushort jumpLength = BitConverter.ToUInt16(data, offset + 2);
                            offset += jumpLength * 2 + 6;
                        }
                        else
                        {
                            offset += 4;
                        }
                        break;
                    }
                case 0x1C:
                case 0x1D:
                    offset += 2;
                    break;
                case 0x1E:
                case 0x21: case 0x41: case 0x61:
                case 0x29: case 0x49: case 0x69:
                    offset += 3;
                    break;
                case 0x22: case 0x42: case 0x62:
                    offset += 4;
                    break;
                case 0x24: case 0x44: case 0x64:
                case 0x2A: case 0x4A: case 0x6A:
                case 0x2C: case 0x4C: case 0x6C:
                    offset += 5;
                    break;
                case 0x26: case 0x46: case 0x66:
                case 0x27: case 0x47: case 0x67:
                case 0x28: case 0x48: case 0x68:
                    offset += 7;
                    break;
                case 0x20: case 0x40: case 0x60:
                    offset += 8;
                    break;
                case 0x1F:
                case 0x25: case 0x45: case 0x65:
                case 0x2B: case 0x4B: case 0x6B:
                case 0x2D: case 0x4D: case 0x6D:
                    offset += 9;
                    break;
                // The index sits right after the token and is stored one-based. A stored 3 gives
                // key 2; if nameMap[2] is 5, the bytes become 6. Nothing is written when the key
                // is missing, the mapping is unchanged, or the mapped value is negative.
                case 0x23: case 0x43: case 0x63:
                    {
                        int nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
                        if (nameMap[nameIndex] != null)
                        {
                            int mappedIndex = (int)nameMap[nameIndex];
                            if (mappedIndex != nameIndex && mappedIndex >= 0)
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)(mappedIndex + 1)), 0, data, offset + 1, 2);
                            }
                        }
                        offset += 5;
                        break;
                    }
                // Same name remapping as above, but the 16-bit index starts three bytes after the
                // token and the token spans 7 bytes.
                case 0x39: case 0x59: case 0x79:
                    {
                        int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
                        if (nameMap[nameIndex] != null)
                        {
                            int mappedIndex = (int)nameMap[nameIndex];
                            if (mappedIndex != nameIndex && mappedIndex >= 0)
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)(mappedIndex + 1)), 0, data, offset + 3, 2);
                            }
                        }
                        offset += 7;
                        break;
                    }
                // Unlike name indices, the sheet index is used as the key directly with no minus
                // one. A missing entry writes 0, so every token in this group is rewritten even
                // when unmapped.
                case 0x3A: case 0x5A: case 0x7A:
                case 0x3C: case 0x5C: case 0x7C:
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                        if (sheetMap[sheetIndex] == null)
                        {
                            sheetIndex = 0;
                        }
                        else
                        {
                            sheetIndex = (int)sheetMap[sheetIndex];
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, offset + 1, 2);
                        offset += 7;
                        break;
                    }
                // Same sheet remapping as the group above, for tokens that span 11 bytes.
                case 0x3B: case 0x5B: case 0x7B:
                case 0x3D: case 0x5D: case 0x7D:
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                        if (sheetMap[sheetIndex] == null)
                        {
                            sheetIndex = 0;
                        }
                        else
                        {
                            sheetIndex = (int)sheetMap[sheetIndex];
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, offset + 1, 2);
                        offset += 11;
                        break;
                    }
                // An unlisted token ends the scan at once, leaving any bytes after it untouched.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Uses the same stream layout and -1 length-prefix rule as RemapReferences. Only the 0x2C and
    /// 0x2D families are changed: fields whose flag bits are set get rowOffset or columnOffset
    /// added, and sums above the field's range wrap once.
    /// </summary>
    internal static void ShiftReferences(byte[] data, int offset, int end, int rowOffset, int columnOffset)
    {
        if (offset == -1)
        {
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 0x03: case 0x04: case 0x05: case 0x06: case 0x07:
                case 0x08: case 0x09: case 0x0A: case 0x0B: case 0x0C:
                case 0x0D: case 0x0E: case 0x0F: case 0x10: case 0x11:
                case 0x12: case 0x13: case 0x14: case 0x15: case 0x16:
                    offset++;
                    break;
                case 0x17:
                    {
                        byte length = data[offset + 1];
                        if (data[offset + 2] != 0)
                        {
                            offset += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            offset += (ushort)(length + 3);
                        }
                        break;
                    }
                case 0x19:
                    {
                        byte attribute = data[offset + 1];
                        if (attribute == 4)
                        {
                            ushort jumpLength = BitConverter.ToUInt16(data, offset + 2);
                            offset += jumpLength * 2 + 6;
                        }
                        else
                        {
                            offset += 4;
                        }
                        break;
                    }
                case 0x1C:
                case 0x1D:
                    offset += 2;
                    break;
                case 0x1E:
                case 0x21: case 0x41: case 0x61:
                case 0x29: case 0x49: case 0x69:
                    offset += 3;
                    break;
                case 0x22: case 0x42: case 0x62:
                    offset += 4;
                    break;
                // Name and sheet tokens are only stepped over here; their sizes must equal those
                // in RemapReferences.
                case 0x23: case 0x43: case 0x63:
                case 0x24: case 0x44: case 0x64:
                case 0x2A: case 0x4A: case 0x6A:
                    offset += 5;
                    break;
                case 0x26: case 0x46: case 0x66:
                case 0x27: case 0x47: case 0x67:
                case 0x28: case 0x48: case 0x68:
                case 0x39: case 0x59: case 0x79:
                case 0x3A: case 0x5A: case 0x7A:
                case 0x3C: case 0x5C: case 0x7C:
                    offset += 7;
                    break;
                case 0x20: case 0x40: case 0x60:
                    offset += 8;
                    break;
                case 0x1F:
                case 0x25: case 0x45: case 0x65:
                case 0x2B: case 0x4B: case 0x6B:
                    offset += 9;
                    break;
                case 0x3B: case 0x5B: case 0x7B:
                case 0x3D: case 0x5D: case 0x7D:
                    offset += 11;
                    break;
                // Single-cell token: row at offset+1, column byte at offset+3, and flags in the
                // high bits of offset+4 (0x80 for row, 0x40 for column). Bit 0x08 of the token
                // byte is cleared whatever the flags hold.
                case 0x2C: case 0x4C: case 0x6C:
                    {
                        data[offset] &= 0xF7;
                        if ((data[offset + 4] & 0x80) != 0)
                        {
                            int row = BitConverter.ToUInt16(data, offset + 1);
                            row += rowOffset;
                            // A sum past 65535 wraps once: row 65530 plus 10 gives 65540 and is
                            // stored as 4. A negative sum is not adjusted here and is narrowed by
                            // the ushort cast.
                            if (row > 65535)
                            {
                                row -= 65536;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 1, 2);
                        }
                        if ((data[offset + 4] & 0x40) != 0)
                        {
                            // The column is a whole byte, kept apart from its flag byte; 250 plus
                            // 10 gives 260 and is stored as 4.
                            int column = data[offset + 3];
                            column += columnOffset;
                            if (column > 255)
                            {
                                column -= 256;
                            }
                            data[offset + 3] = (byte)column;
                        }
                        offset += 5;
                        break;
                    }
                // Range token: first row at +1, last row at +3, first column at +5 with its flags
                // at +6, and last column at +7 with its flags at +8. Each end is shifted only when
                // its own flag bit is set, so one end can move while the other stays.
                case 0x2D: case 0x4D: case 0x6D:
                    {
                        data[offset] &= 0xF7;
                        if ((data[offset + 6] & 0x80) != 0)
                        {
                            int firstRow = BitConverter.ToUInt16(data, offset + 1);
                            firstRow += rowOffset;
                            if (firstRow > 65535)
                            {
                                firstRow -= 65536;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, offset + 1, 2);
                        }
                        if ((data[offset + 6] & 0x40) != 0)
                        {
                            int firstColumn = data[offset + 5];
                            firstColumn += columnOffset;
                            if (firstColumn > 255)
                            {
                                firstColumn -= 256;
                            }
                            data[offset + 5] = (byte)firstColumn;
                        }
                        // The last row reads its flag from offset+8, not from offset+6 as the
                        // first row does.
                        if ((data[offset + 8] & 0x80) != 0)
                        {
                            int lastRow = BitConverter.ToUInt16(data, offset + 3);
                            lastRow += rowOffset;
                            if (lastRow > 65535)
                            {
                                lastRow -= 65536;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, offset + 3, 2);
                        }
                        if ((data[offset + 8] & 0x40) != 0)
                        {
                            int lastColumn = data[offset + 7];
                            lastColumn += columnOffset;
                            if (lastColumn > 255)
                            {
                                lastColumn -= 256;
                            }
                            data[offset + 7] = (byte)lastColumn;
                        }
                        // Two 16-bit rows and two column/flag byte pairs make 8 payload bytes, so
                        // 9 with the token.
                        offset += 9;
                        break;
                    }
                // As in RemapReferences, an unknown token ends the walk and leaves the rest of the
                // stream as it was.
                default:
                    return;
            }
        }
    }
}
