/*
 * Walks a run of variable-length tokens in a byte buffer, advancing by a size that is fixed per
 * token code or read from the token's own header bytes, and records which 1-based indices two
 * families of tokens refer to. MarkRecords flags those references in a bool array, while
 * MarkRecordsInList flags them in a SortedList keyed by the index. Both share the same size table,
 * so a change to one must be mirrored in the other. A walk stops at the end bound or at the first
 * code it does not know.
 */
using System;
using System.Collections;

internal partial class BinaryRecordScanner
{
    /// <summary>
    /// Scans from offset up to but not including end, and used is indexed by the referenced value
    /// minus one. Passing -1 as offset lets the buffer's own two-byte length prefix supply the
    /// range instead.
    /// </summary>
    internal static void MarkRecords(byte[] data, int offset, int end, bool[] used)
    {
        if (offset == -1)
        {
            // The prefix is read with BitConverter in machine byte order. On a little-endian
            // machine, data starting 0A 00 gives offset 2 and end 12, so the ten bytes after the
            // prefix are scanned.
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }
        // Only the start of each token is compared with end, so a token whose size carries offset
        // past end simply ends the loop.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                // Codes 0x03 to 0x16 are a single byte with no payload.
                case 0x03: case 0x04: case 0x05: case 0x06: case 0x07:
                case 0x08: case 0x09: case 0x0A: case 0x0B: case 0x0C:
                case 0x0D: case 0x0E: case 0x0F: case 0x10: case 0x11:
                case 0x12: case 0x13: case 0x14: case 0x15: case 0x16:
                    offset++;
                    break;

                case 0x17:
                    {
                        byte length = data[offset + 1];
                        // The third byte chooses the unit width, and a nonzero value means two
                        // bytes per unit. For example, length 5 with flag 1 skips 5*2+3 = 13
                        // bytes, while with flag 0 it skips 8.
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
                        byte flags = data[offset + 1];
                        // Only a flags value of 4 carries a 16-bit count at offset+2, followed by
                        // that many two-byte entries. For example, count 3 skips 3*2+6 = 12 bytes.
                        // Any other flags value is a fixed 4-byte token.
                        if (flags == 4)
                        {
                            ushort count = BitConverter.ToUInt16(data, offset + 2);
                            offset += count * 2 + 6;
                        }
                        else
                        {
                            offset += 4;
                        }
                        break;
                    }

                case 0x1C: case 0x1D:
                    offset += 2;
                    break;

                case 0x1E: case 0x21: case 0x29:
                case 0x41: case 0x49:
                case 0x61: case 0x69:
                    offset += 3;
                    break;

                case 0x22: case 0x42: case 0x62:
                    offset += 4;
                    break;

                case 0x23: case 0x43: case 0x63:
                    {
                        // The 16-bit value after the code is 1-based, so a stored 0 gives -1. That
                        // value, like any value past used.Length, is ignored rather than throwing.
                        // The whole token is 5 bytes.
                        int index = BitConverter.ToUInt16(data, offset + 1) - 1;
                        if (index >= 0 && index < used.Length)
                        {
                            used[index] = true;
                        }
                        offset += 5;
                        break;
                    }

                case 0x24: case 0x2A: case 0x2C:
                case 0x44: case 0x4A: case 0x4C:
                case 0x64: case 0x6A: case 0x6C:
                    offset += 5;
                    break;

                case 0x26: case 0x27: case 0x28: case 0x3A: case 0x3C:
                case 0x46: case 0x47: case 0x48: case 0x5A: case 0x5C:
                case 0x66: case 0x67: case 0x68: case 0x7A: case 0x7C:
                    offset += 7;
                    break;

                case 0x39: case 0x59: case 0x79:
                    {
                        // This marks a reference the same way, but the index sits at offset+3,
                        // after two other bytes, inside a 7-byte token.
                        int index = BitConverter.ToUInt16(data, offset + 3) - 1;
                        if (index >= 0 && index < used.Length)
                        {
                            used[index] = true;
                        }
                        offset += 7;
                        break;
                    }

                case 0x20: case 0x40: case 0x60:
                    offset += 8;
                    break;

                case 0x1F: case 0x25: case 0x2B: case 0x2D:
                case 0x45: case 0x4B: case 0x4D:
                case 0x65: case 0x6B: case 0x6D:
                    offset += 9;
                    break;

                case 0x3B: case 0x3D:
                case 0x5B: case 0x5D:
                case 0x7B: case 0x7D:
                    offset += 11;
                    break;

                // An unrecognised code ends the scan without error, so bytes after it are never
                // visited and any later references stay unmarked.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// This uses the same walk and the same -1 offset rule as MarkRecords, and only the way a
    /// reference is recorded differs.
    /// </summary>
    internal static void MarkRecordsInList(byte[] data, int offset, int end, SortedList names)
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
                        byte flags = data[offset + 1];
                        if (flags == 4)
                        {
                            ushort count = BitConverter.ToUInt16(data, offset + 2);
                            offset += count * 2 + 6;
                        }
                        else
                        {
                            offset += 4;
                        }
                        break;
                    }

                case 0x1C: case 0x1D:
                    offset += 2;
                    break;

                case 0x1E: case 0x21: case 0x29:
                case 0x41: case 0x49:
                case 0x61: case 0x69:
                    offset += 3;
                    break;

                case 0x22: case 0x42: case 0x62:
                    offset += 4;
                    break;

                case 0x23: case 0x43: case 0x63:
                    {
                        int index = BitConverter.ToUInt16(data, offset + 1) - 1;
                        // SortedList's indexer looks up the boxed int as a key and returns null
                        // when the key is absent. So only keys already present get their value set
                        // to true, no new keys are added, and no range check is made.
                        if (names[index] != null)
                        {
                            names[index] = true;
                        }
                        offset += 5;
                        break;
                    }

                case 0x24: case 0x2A: case 0x2C:
                case 0x44: case 0x4A: case 0x4C:
                case 0x64: case 0x6A: case 0x6C:
                    offset += 5;
                    break;

                case 0x26: case 0x27: case 0x28: case 0x3A: case 0x3C:
                case 0x46: case 0x47: case 0x48: case 0x5A: case 0x5C:
                case 0x66: case 0x67: case 0x68: case 0x7A: case 0x7C:
                    offset += 7;
                    break;

                case 0x39: case 0x59: case 0x79:
                    {
                        int index = BitConverter.ToUInt16(data, offset + 3) - 1;
                        // The same key lookup applies here, but the index is read from offset+3.
                        if (names[index] != null)
                        {
                            names[index] = true;
                        }
                        offset += 7;
                        break;
                    }

                case 0x20: case 0x40: case 0x60:
                    offset += 8;
                    break;

                case 0x1F: case 0x25: case 0x2B: case 0x2D:
                case 0x45: case 0x4B: case 0x4D:
                case 0x65: case 0x6B: case 0x6D:
                    offset += 9;
                    break;

                case 0x3B: case 0x3D:
                case 0x5B: case 0x5D:
                case 0x7B: case 0x7D:
                    offset += 11;
                    break;

                // As in MarkRecords, an unknown code stops the walk.
                default:
                    return;
            }
        }
    }
}
