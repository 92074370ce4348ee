internal partial class RecordPatcher
{
    /// <summary>
    /// Returns true when the formula tokens reference the name with the given index.
    /// </summary>
    internal static bool ContainsIndex(byte[] data, int offset, int end, int index)
    {
        // When offset is -1 the buffer is read as a length-prefixed block: the first four bytes
        // hold a 32-bit byte count, tokens start at byte 4, and end becomes 4 + count, so a count
        // of 10 scans bytes 4 through 13.
        if (offset == -1)
        {
            offset = 4;
            end = System.BitConverter.ToInt32(data, 0) + offset;
        }

        // Clamping end keeps the loop bound inside the array when the stated length or the
        // caller's end runs past the buffer.
        if (end > data.Length)
        {
            end = data.Length;
        }

        // Each pass reads one token byte and advances offset by that token's full width, so offset
        // lands on the next token's first byte; one wrong width would misread every token after
        // it.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                // Tokens 0x01 and 0x02 span 7 bytes in all, including the token byte.
                case 0x01:
                case 0x02:
                    offset += 7;
                    break;

                // These tokens carry no operand bytes, so only the token byte itself is skipped.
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

                // Token 0x17 has a variable width of 3 + 2 × the 16-bit value at offset + 1; a
                // value of 5 makes the token 13 bytes long.
                case 0x17:
                    offset += System.BitConverter.ToUInt16(data, offset + 1) * 2 + 3;
                    break;

                case 0x19:
                    // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                    // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                    if (data[offset + 1] == 0x04)
                    {
                        // With a count of 3 at offset + 2, this attribute spans 3 × 2 + 6 = 12
                        // bytes.
                        offset += System.BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;

                // Two-byte tokens: the token byte and one operand byte.
                case 0x1C:
                case 0x1D:
                    offset += 2;
                    break;

                // Codes that differ only in bits 5 and 6 (0x21, 0x41, 0x61) share a layout and so
                // share a width, here 3 bytes; the later groups follow the same pattern.
                case 0x1E:
                case 0x21:
                case 0x41:
                case 0x61:
                case 0x29:
                case 0x49:
                case 0x69:
                    offset += 3;
                    break;

                // Nine-byte tokens.
                case 0x1F:
                case 0x3A:
                case 0x3C:
                case 0x5A:
                case 0x5C:
                case 0x7A:
                case 0x7C:
                    offset += 9;
                    break;

                // Fifteen-byte tokens.
                case 0x20:
                case 0x40:
                case 0x60:
                case 0x3B:
                case 0x3D:
                case 0x5B:
                case 0x5D:
                case 0x7B:
                case 0x7D:
                    offset += 15;
                    break;

                // Four-byte tokens.
                case 0x22:
                case 0x42:
                case 0x62:
                    offset += 4;
                    break;

                case 0x23:
                case 0x43:
                case 0x63:
                    // The 16-bit value at offset + 1 is one-based, so subtracting 1 compares it
                    // with the zero-based index; a stored 1 matches index 0, and a stored 0 gives
                    // -1, which a non-negative index never matches.
                    if (System.BitConverter.ToUInt16(data, offset + 1) - 1 == index)
                    {
                        // The first match ends the scan, so tokens after it are never examined.
                        return true;
                    }
                    // The whole token is 5 bytes, including the bytes after the 16-bit value that
                    // the comparison ignores.
                    offset += 5;
                    break;

                case 0x24:
                case 0x44:
                case 0x64:
                case 0x26:
                case 0x27:
                case 0x46:
                case 0x47:
                case 0x66:
                case 0x67:
                case 0x28:
                case 0x48:
                case 0x68:
                case 0x2A:
                case 0x2C:
                case 0x4A:
                case 0x4C:
                case 0x6A:
                case 0x6C:
                    // Seven-byte tokens.
                    offset += 7;
                    break;

                case 0x25:
                case 0x2B:
                case 0x2D:
                case 0x45:
                case 0x4B:
                case 0x4D:
                case 0x65:
                case 0x6B:
                case 0x6D:
                    // Thirteen-byte tokens.
                    offset += 13;
                    break;

                case 0x39:
                case 0x59:
                case 0x79:
                    // In this token the one-based value sits at offset + 3, after two other
                    // operand bytes, and the same minus-one rule applies; a stored 4 matches index
                    // 3.
                    if (System.BitConverter.ToUInt16(data, offset + 3) - 1 == index)
                    {
                        return true;
                    }
                    // The token is 7 bytes in all.
                    offset += 7;
                    break;

                default:
                    // An unknown token has no known width, so the scan cannot go on and reports
                    // false, even if a later token would have matched.
                    return false;
            }
        }

        // Reached when the tokens run out without a match, including an empty range where offset
        // already equals or exceeds end.
        return false;
    }

    /// <summary>
    /// Sets the flag of every name that the formula tokens reference.
    /// </summary>
    internal static void MarkFlags(byte[] data, int offset, int end, bool[] flags)
    {
        // Framing and token widths here match ContainsIndex exactly, so both methods visit the
        // same tokens and agree on which names a formula references.
        if (offset == -1)
        {
            offset = 4;
            end = System.BitConverter.ToInt32(data, 0) + offset;
        }

        if (end > data.Length)
        {
            end = data.Length;
        }

        // Unlike ContainsIndex, the walk does not stop at the first reference; it visits every
        // token up to end.
        while (offset < end)
        {
            byte token = data[offset];
            int nameIndex;
            switch (token)
            {
                case 0x01:
                case 0x02:
                    offset += 7;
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
                    offset += System.BitConverter.ToUInt16(data, offset + 1) * 2 + 3;
                    break;

                case 0x19:
                    if (data[offset + 1] == 0x04)
                    {
                        offset += System.BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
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
                case 0x41:
                case 0x61:
                case 0x29:
                case 0x49:
                case 0x69:
                    offset += 3;
                    break;

                case 0x1F:
                case 0x3A:
                case 0x3C:
                case 0x5A:
                case 0x5C:
                case 0x7A:
                case 0x7C:
                    offset += 9;
                    break;

                case 0x20:
                case 0x40:
                case 0x60:
                case 0x3B:
                case 0x3D:
                case 0x5B:
                case 0x5D:
                case 0x7B:
                case 0x7D:
                    offset += 15;
                    break;

                case 0x22:
                case 0x42:
                case 0x62:
                    offset += 4;
                    break;

                case 0x23:
                case 0x43:
                case 0x63:
                    // Converts the one-based 16-bit value at offset + 1 to a zero-based index; a
                    // stored 0 yields -1.
                    nameIndex = System.BitConverter.ToUInt16(data, offset + 1) - 1;
                    // The unsigned cast folds both bounds into one test: -1 becomes 4294967295 and
                    // fails, as does any index at or beyond flags.Length, so such references are
                    // skipped instead of throwing.
                    if ((uint)nameIndex < (uint)flags.Length)
                    {
                        // Flags are only ever set to true, never cleared, so repeated calls with
                        // one array collect the references of several formulas.
                        flags[nameIndex] = true;
                    }
                    offset += 5;
                    break;

                case 0x24:
                case 0x44:
                case 0x64:
                case 0x26:
                case 0x27:
                case 0x46:
                case 0x47:
                case 0x66:
                case 0x67:
                case 0x28:
                case 0x48:
                case 0x68:
                case 0x2A:
                case 0x2C:
                case 0x4A:
                case 0x4C:
                case 0x6A:
                case 0x6C:
                    offset += 7;
                    break;

                case 0x25:
                case 0x2B:
                case 0x2D:
                case 0x45:
                case 0x4B:
                case 0x4D:
                case 0x65:
                case 0x6B:
                case 0x6D:
                    offset += 13;
                    break;

                case 0x39:
                case 0x59:
                case 0x79:
                    // The value read here is at offset + 3, as in the matching ContainsIndex case,
                    // and passes the same range check before its flag is set.
                    nameIndex = System.BitConverter.ToUInt16(data, offset + 3) - 1;
                    if ((uint)nameIndex < (uint)flags.Length)
                    {
                        flags[nameIndex] = true;
                    }
                    offset += 7;
                    break;

                default:
                    // An unknown token ends the walk silently; flags already set by earlier tokens
                    // stay set.
                    return;
            }
        }
    }

    /// <summary>
    /// Marks every name referenced by the formula tokens that already has an entry in the list.
    /// </summary>
    internal static void MarkEntries(byte[] data, int offset, int end, System.Collections.SortedList entries)
    {
        // Framing matches the other two methods: offset -1 means a four-byte length prefix, and
        // end is clamped to the buffer below.
        if (offset == -1)
        {
            offset = 4;
            end = System.BitConverter.ToInt32(data, 0) + offset;
        }

        if (end > data.Length)
        {
            end = data.Length;
        }

        // The walk is the same as MarkFlags, but marks go into the sorted list instead of a bool
        // array.
        while (offset < end)
        {
            byte token = data[offset];
            int nameIndex;
            switch (token)
            {
                case 0x01:
                case 0x02:
                    offset += 7;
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
                    offset += System.BitConverter.ToUInt16(data, offset + 1) * 2 + 3;
                    break;

                case 0x19:
                    if (data[offset + 1] == 0x04)
                    {
                        offset += System.BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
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
                case 0x41:
                case 0x61:
                case 0x29:
                case 0x49:
                case 0x69:
                    offset += 3;
                    break;

                case 0x1F:
                case 0x3A:
                case 0x3C:
                case 0x5A:
                case 0x5C:
                case 0x7A:
                case 0x7C:
                    offset += 9;
                    break;

                case 0x20:
                case 0x40:
                case 0x60:
                case 0x3B:
                case 0x3D:
                case 0x5B:
                case 0x5D:
                case 0x7B:
                case 0x7D:
                    offset += 15;
                    break;

                case 0x22:
                case 0x42:
                case 0x62:
                    offset += 4;
                    break;

                case 0x23:
                case 0x43:
                case 0x63:
                    // The key is the zero-based name index, so a stored value of 7 looks up key 6.
                    nameIndex = System.BitConverter.ToUInt16(data, offset + 1) - 1;
                    // The SortedList indexer returns null for a missing key, so only keys already
                    // present are updated and the list never grows; an entry whose value is itself
                    // null is treated the same as a missing one.
                    if (entries[nameIndex] != null)
                    {
                        // Assigning through the indexer replaces the existing value with a boxed
                        // true, whatever it held before.
                        entries[nameIndex] = true;
                    }
                    offset += 5;
                    break;

                case 0x24:
                case 0x44:
                case 0x64:
                case 0x26:
                case 0x27:
                case 0x46:
                case 0x47:
                case 0x66:
                case 0x67:
                case 0x28:
                case 0x48:
                case 0x68:
                case 0x2A:
                case 0x2C:
                case 0x4A:
                case 0x4C:
                case 0x6A:
                case 0x6C:
                    offset += 7;
                    break;

                case 0x25:
                case 0x2B:
                case 0x2D:
                case 0x45:
                case 0x4B:
                case 0x4D:
                case 0x65:
                case 0x6B:
                case 0x6D:
                    offset += 13;
                    break;

                case 0x39:
                case 0x59:
                case 0x79:
                    // As in the 0x23 group, but the one-based value is read at offset + 3; the
                    // same present-key rule applies before the entry is marked.
                    nameIndex = System.BitConverter.ToUInt16(data, offset + 3) - 1;
                    if (entries[nameIndex] != null)
                    {
                        entries[nameIndex] = true;
                    }
                    offset += 7;
                    break;

                default:
                    // An unknown token stops the walk; entries marked before it keep their true
                    // value.
                    return;
            }
        }
    }
}
