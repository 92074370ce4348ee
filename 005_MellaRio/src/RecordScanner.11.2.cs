/*
 * Walks a packed byte stream of one-byte tokens, each followed by operand bytes, and records which
 * 1-based name indices it references. Each token is folded to a kind, and the kind decides how far
 * to step. Only two kinds carry a name index, and the rest are skipped by their fixed or computed
 * length. The two methods share the same stepping rules and differ only in where they record a
 * hit: a bool array indexed from zero, or a SortedList whose existing entries are overwritten with
 * true.
 */
using System;
using System.Collections;

internal partial class RecordScanner
{
    /// <summary>
    /// Scans the range from offset up to, but not including, end, and sets usedNames[i] for each
    /// index i+1 it finds; it never clears entries.
    /// </summary>
    internal static void MarkRecords(byte[] data, int offset, int end, bool[] usedNames)
    {
        // An offset of -1 means the data starts with a 2-byte little-endian length, so the scan
        // begins after it, at 2, and covers that many bytes. A length of 10 gives end 12.
        if (offset == -1)
        {
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }
        while (offset < end)
        {
            // Tokens from 0x20 to 0x7F fold onto 0x20..0x3F. For example 0x43 and 0x63 both become
            // 0x23, while any token of 0x80 or above becomes -1.
            byte token = data[offset];
            // Operand tokens come in three classes (0x20, 0x40, 0x60) that share one layout.
            int kind = token < 0x20 ? token : (token < 0x80 ? (token & 0x1F) | 0x20 : -1);
            // Kinds 0x03 through 0x16 have no operands, so they advance by the token byte alone.
            if (kind >= 0x03 && kind <= 0x16)
            {
                offset++;
                continue;
            }
            switch (kind)
            {
                case 0x17:
                    {
                        // The step is 3 header bytes plus the characters. When the flag byte is
                        // set, each character takes two bytes: length 5 steps 13 bytes with the
                        // flag set, or 8 with it clear.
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
                    // When the second byte is 4, a 16-bit count follows and the step is count*2+6,
                    // so a count of 3 steps 12 bytes. Any other value steps a fixed 4.
                    if (data[offset + 1] == 4)
                    {
                        ushort count = BitConverter.ToUInt16(data, offset + 2);
                        offset += count * 2 + 6;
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
                case 0x21:
                case 0x29:
                    offset += 3;
                    break;
                case 0x22:
                    offset += 4;
                    break;
                case 0x23:
                    {
                        // The stored index is 1-based. A stored 0, or one past the array length,
                        // gives an index outside the array and is ignored rather than throwing.
                        int nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
                        if (nameIndex >= 0 && nameIndex < usedNames.Length)
                        {
                            usedNames[nameIndex] = true;
                        }
                        offset += 5;
                        break;
                    }
                case 0x24:
                case 0x2A:
                case 0x2C:
                    offset += 5;
                    break;
                case 0x28:
                case 0x3A:
                case 0x3C:
                    offset += 7;
                    break;
                case 0x20:
                    offset += 8;
                    break;
                case 0x1F:
                case 0x25:
                case 0x2B:
                case 0x2D:
                    offset += 9;
                    break;
                case 0x3B:
                case 0x3D:
                    offset += 11;
                    break;
                case 0x39:
                    {
                        // For this kind the index sits two bytes further in, at offset+3, and the
                        // whole step is 7 bytes.
                        int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
                        if (nameIndex >= 0 && nameIndex < usedNames.Length)
                        {
                            usedNames[nameIndex] = true;
                        }
                        offset += 7;
                        break;
                    }
                // Any kind without a case, including -1 from tokens of 0x80 and above, ends the
                // scan at once and leaves the rest of the range unmarked.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Follows the same stepping rules as MarkRecords, but records hits in a SortedList keyed by
    /// zero-based index.
    /// </summary>
    internal static void MarkRecordsInTable(byte[] data, int offset, int end, SortedList names)
    {
        if (offset == -1)
        {
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }
        while (offset < end)
        {
            byte token = data[offset];
            // Operand tokens come in three classes (0x20, 0x40, 0x60) that share one layout.
            int kind = token < 0x20 ? token : (token < 0x80 ? (token & 0x1F) | 0x20 : -1);
            if (kind >= 0x03 && kind <= 0x16)
            {
                offset++;
                continue;
            }
            switch (kind)
            {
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
                    if (data[offset + 1] == 4)
                    {
                        ushort count = BitConverter.ToUInt16(data, offset + 2);
                        offset += count * 2 + 6;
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
                case 0x21:
                case 0x29:
                    offset += 3;
                    break;
                case 0x22:
                    offset += 4;
                    break;
                case 0x23:
                    {
                        int nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
                        // The SortedList indexer returns null for a missing key, so only keys that
                        // already exist are overwritten with true, and no new entries are ever
                        // added.
                        if (names[nameIndex] != null)
                        {
                            names[nameIndex] = true;
                        }
                        offset += 5;
                        break;
                    }
                case 0x24:
                case 0x2A:
                case 0x2C:
                    offset += 5;
                    break;
                case 0x28:
                case 0x3A:
                case 0x3C:
                    offset += 7;
                    break;
                case 0x20:
                    offset += 8;
                    break;
                case 0x1F:
                case 0x25:
                case 0x2B:
                case 0x2D:
                    offset += 9;
                    break;
                case 0x3B:
                case 0x3D:
                    offset += 11;
                    break;
                case 0x39:
                    {
                        // As in MarkRecords, this kind's index is read at offset+3 and the step is
                        // 7 bytes. A hit replaces the existing value with true.
                        int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
                        if (names[nameIndex] != null)
                        {
                            names[nameIndex] = true;
                        }
                        offset += 7;
                        break;
                    }
                // As in MarkRecords, any kind without a case ends the scan here, even if bytes
                // remain before end.
                default:
                    return;
            }
        }
    }
}
