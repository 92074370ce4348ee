/*
 * Walks a binary token stream in which each token's first byte fixes its total length, and acts on
 * tokens that carry a one-based name index. The three methods share the same start rule, skip
 * table and stop-on-unknown behaviour. They differ only in what they do with each index found: one
 * reports whether a given index occurs, one sets entries of a bool array, and one sets existing
 * entries of a SortedList to true. Each method has its own copy of the skip table, so a token size
 * changed in one must be changed in all three.
 */
using System;
using System.Collections;

internal partial class BinaryDecoder
{
    /// <summary>
    /// Returns true at the first token whose zero-based name index equals index. It returns false
    /// on reaching end or on any token byte not in the table, because the length of an unknown
    /// token cannot be known and the scan cannot go past it.
    /// </summary>
    internal static bool FindMatchingRecord(byte[] data, int offset, int end, int index)
    {
        int nameIndex = 0;
        byte token = 0, attribute = 0;

        // An offset of -1 means scan the whole stream. The data begins with a 32-bit byte count,
        // read in the platform's byte order, so scanning starts after those four bytes. For
        // example, if the count is 20, the scan covers bytes 4 through 23 and end is 24.
        if (offset == -1)
        {
            offset = 0x4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }
        // Clamps end to the array length so that a length prefix or caller bound larger than the
        // data cannot move the loop limit beyond the array.
        if (end > data.Length)
        {
            end = data.Length;
        }

        // Each pass reads one token byte and advances offset by that token's full length, so
        // offset lands on the next token's first byte; one wrong size in the table misaligns every
        // later token.
        while (offset < end)
        {
            token = data[offset];
            switch (token)
            {
                // These tokens are seven bytes long, token byte included; each row repeats the
                // same low nibbles in the 0x20, 0x40 and 0x60 ranges, a pattern the other grouped
                // cases also follow.
                case 0x1: case 0x2:
                case 0x24: case 0x26: case 0x27: case 0x28: case 0x2a: case 0x2c:
                case 0x44: case 0x46: case 0x47: case 0x48: case 0x4a: case 0x4c:
                case 0x64: case 0x66: case 0x67: case 0x68: case 0x6a: case 0x6c:
                    offset += 0x7;
                    break;
                // Single-byte tokens with no payload.
                case 0x3: case 0x4: case 0x5: case 0x6: case 0x7:
                case 0x8: case 0x9: case 0xa: case 0xb: case 0xc:
                case 0xd: case 0xe: case 0xf: case 0x10: case 0x11:
                case 0x12: case 0x13: case 0x14: case 0x15: case 0x16:
                    offset += 0x1;
                    break;
                // A 16-bit count follows the token byte and gives the number of two-byte units
                // after a 3-byte header, so a count of 3 advances 3 * 2 + 3 = 9 bytes.
                case 0x17:
                    int length = BitConverter.ToUInt16(data, offset + 0x1);
                    offset += length * 0x2 + 0x3;
                    break;
                case 0x19:
                    attribute = data[offset + 0x1];
                    // Attribute 0x4 carries a variable-length payload sized by the 16-bit count at
                    // offset+2, a table of count + 1 two-byte offsets, so the token takes
                    // 2 * count + 6 bytes; every other attribute takes 4 bytes.
                    if (attribute == 0x4)
                    {
                        // For example, a count of 2 advances 2 * 2 + 6 = 10 bytes.
                        ushort count = BitConverter.ToUInt16(data, offset + 0x2);
                        offset += count * 0x2 + 0x6;
                    }
                    else
                    {
                        offset += 0x4;
                    }
                    break;
                case 0x1c: case 0x1d:
                    offset += 0x2;
                    break;
                case 0x1e: case 0x21: case 0x29:
                case 0x41: case 0x49:
                case 0x61: case 0x69:
                    offset += 0x3;
                    break;
                case 0x1f: case 0x3a: case 0x3c:
                case 0x5a: case 0x5c:
                case 0x7a: case 0x7c:
                    offset += 0x9;
                    break;
                case 0x20: case 0x3b: case 0x3d:
                case 0x40: case 0x5b: case 0x5d:
                case 0x60: case 0x7b: case 0x7d:
                    offset += 0xf;
                    break;
                case 0x22: case 0x42: case 0x62:
                    offset += 0x4;
                    break;
                case 0x23: case 0x43: case 0x63:
                    // The name index is stored one-based in the two bytes after the token byte, so
                    // a stored 5 is compared as 4, and a stored 0 becomes -1 and never equals a
                    // non-negative index.
                    nameIndex = BitConverter.ToUInt16(data, offset + 0x1) - 0x1;
                    if (nameIndex == index)
                    {
                        return true;
                    }
                    offset += 0x5;
                    break;
                case 0x25: case 0x2b: case 0x2d:
                case 0x45: case 0x4b: case 0x4d:
                case 0x65: case 0x6b: case 0x6d:
                    offset += 0xd;
                    break;
                case 0x39: case 0x59: case 0x79:
                    // In this token family the one-based index is three bytes into the seven-byte
                    // token, not directly after the token byte.
                    nameIndex = BitConverter.ToUInt16(data, offset + 0x3) - 0x1;
                    if (nameIndex == index)
                    {
                        return true;
                    }
                    offset += 0x7;
                    break;
                // An unknown token ends the search with false, even if a matching index appears
                // later in the range.
                default:
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Sets flags[i] to true for each name index i referenced in the range. Entries are only set
    /// and never cleared, so marks from earlier calls are kept and several ranges can be collected
    /// into one array.
    /// </summary>
    internal static void MarkFlaggedRecords(byte[] data, int offset, int end, bool[] flags)
    {
        int nameIndex = 0;
        byte token = 0, attribute = 0;

        if (offset == -1)
        {
            offset = 0x4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }
        if (end > data.Length)
        {
            end = data.Length;
        }

        while (offset < end)
        {
            token = data[offset];
            switch (token)
            {
                case 0x1: case 0x2:
                case 0x24: case 0x26: case 0x27: case 0x28: case 0x2a: case 0x2c:
                case 0x44: case 0x46: case 0x47: case 0x48: case 0x4a: case 0x4c:
                case 0x64: case 0x66: case 0x67: case 0x68: case 0x6a: case 0x6c:
                    offset += 0x7;
                    break;
                case 0x3: case 0x4: case 0x5: case 0x6: case 0x7:
                case 0x8: case 0x9: case 0xa: case 0xb: case 0xc:
                case 0xd: case 0xe: case 0xf: case 0x10: case 0x11:
                case 0x12: case 0x13: case 0x14: case 0x15: case 0x16:
                    offset += 0x1;
                    break;
                case 0x17:
                    int length = BitConverter.ToUInt16(data, offset + 0x1);
                    offset += length * 0x2 + 0x3;
                    break;
                case 0x19:
                    attribute = data[offset + 0x1];
                    if (attribute == 0x4)
                    {
                        ushort count = BitConverter.ToUInt16(data, offset + 0x2);
                        offset += count * 0x2 + 0x6;
                    }
                    else
                    {
                        offset += 0x4;
                    }
                    break;
                case 0x1c: case 0x1d:
                    offset += 0x2;
                    break;
                case 0x1e: case 0x21: case 0x29:
                case 0x41: case 0x49:
                case 0x61: case 0x69:
                    offset += 0x3;
                    break;
                case 0x1f: case 0x3a: case 0x3c:
                case 0x5a: case 0x5c:
                case 0x7a: case 0x7c:
                    offset += 0x9;
                    break;
                case 0x20: case 0x3b: case 0x3d:
                case 0x40: case 0x5b: case 0x5d:
                case 0x60: case 0x7b: case 0x7d:
                    offset += 0xf;
                    break;
                case 0x22: case 0x42: case 0x62:
                    offset += 0x4;
                    break;
                case 0x23: case 0x43: case 0x63:
                    nameIndex = BitConverter.ToUInt16(data, offset + 0x1) - 0x1;
                    // Indices outside flags, including the -1 that comes from a stored 0, are
                    // skipped rather than thrown on, so flags may be shorter than the largest
                    // index referenced.
                    if (nameIndex >= 0 && nameIndex < flags.Length)
                    {
                        flags[nameIndex] = true;
                    }
                    offset += 0x5;
                    break;
                case 0x25: case 0x2b: case 0x2d:
                case 0x45: case 0x4b: case 0x4d:
                case 0x65: case 0x6b: case 0x6d:
                    offset += 0xd;
                    break;
                case 0x39: case 0x59: case 0x79:
                    nameIndex = BitConverter.ToUInt16(data, offset + 0x3) - 0x1;
                    if (nameIndex >= 0 && nameIndex < flags.Length)
                    {
                        flags[nameIndex] = true;
                    }
                    offset += 0x7;
                    break;
                // An unknown token ends the scan without error, and marks made before it are kept.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Works like MarkFlaggedRecords, but the indices of interest are the keys already in the
    /// SortedList. A referenced index whose key is present has its value replaced by true; other
    /// indices are ignored, so the list never gains keys.
    /// </summary>
    internal static void MarkSortedRecords(byte[] data, int offset, int end, SortedList indices)
    {
        int nameIndex = 0;
        byte token = 0, attribute = 0;

        if (offset == -1)
        {
            offset = 0x4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }
        if (end > data.Length)
        {
            end = data.Length;
        }

        while (offset < end)
        {
            token = data[offset];
            switch (token)
            {
                case 0x1: case 0x2:
                case 0x24: case 0x26: case 0x27: case 0x28: case 0x2a: case 0x2c:
                case 0x44: case 0x46: case 0x47: case 0x48: case 0x4a: case 0x4c:
                case 0x64: case 0x66: case 0x67: case 0x68: case 0x6a: case 0x6c:
                    offset += 0x7;
                    break;
                case 0x3: case 0x4: case 0x5: case 0x6: case 0x7:
                case 0x8: case 0x9: case 0xa: case 0xb: case 0xc:
                case 0xd: case 0xe: case 0xf: case 0x10: case 0x11:
                case 0x12: case 0x13: case 0x14: case 0x15: case 0x16:
                    offset += 0x1;
                    break;
                case 0x17:
                    int length = BitConverter.ToUInt16(data, offset + 0x1);
                    offset += length * 0x2 + 0x3;
                    break;
                case 0x19:
                    attribute = data[offset + 0x1];
                    if (attribute == 0x4)
                    {
                        ushort count = BitConverter.ToUInt16(data, offset + 0x2);
                        offset += count * 0x2 + 0x6;
                    }
                    else
                    {
                        offset += 0x4;
                    }
                    break;
                case 0x1c: case 0x1d:
                    offset += 0x2;
                    break;
                case 0x1e: case 0x21: case 0x29:
                case 0x41: case 0x49:
                case 0x61: case 0x69:
                    offset += 0x3;
                    break;
                case 0x1f: case 0x3a: case 0x3c:
                case 0x5a: case 0x5c:
                case 0x7a: case 0x7c:
                    offset += 0x9;
                    break;
                case 0x20: case 0x3b: case 0x3d:
                case 0x40: case 0x5b: case 0x5d:
                case 0x60: case 0x7b: case 0x7d:
                    offset += 0xf;
                    break;
                case 0x22: case 0x42: case 0x62:
                    offset += 0x4;
                    break;
                case 0x23: case 0x43: case 0x63:
                    nameIndex = BitConverter.ToUInt16(data, offset + 0x1) - 0x1;
                    // The SortedList indexer returns null for a missing key, and assigning to a
                    // missing key would add it, so this test limits the write to keys already
                    // present. A key stored with a null value is treated as absent and left as it
                    // is.
                    if (indices[nameIndex] != null)
                    {
                        indices[nameIndex] = true;
                    }
                    offset += 0x5;
                    break;
                case 0x25: case 0x2b: case 0x2d:
                case 0x45: case 0x4b: case 0x4d:
                case 0x65: case 0x6b: case 0x6d:
                    offset += 0xd;
                    break;
                case 0x39: case 0x59: case 0x79:
                    // The same present-key rule applies to this family's index, which is read
                    // three bytes into the token.
                    nameIndex = BitConverter.ToUInt16(data, offset + 0x3) - 0x1;
                    if (indices[nameIndex] != null)
                    {
                        indices[nameIndex] = true;
                    }
                    offset += 0x7;
                    break;
                default:
                    return;
            }
        }
    }
}
