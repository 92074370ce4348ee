/*
 * Walks a byte stream of tokens and picks out the two-byte references carried by two groups of
 * token codes. Each token is stepped over by a size fixed for its code or computed from a count
 * stored inside it. All three scanners share the same stepping rules, so a size change for one
 * code must be made in all three or their walks drift apart. Callers pass explicit pos/end bounds,
 * or pass pos -1 to take an Int32 length from the first four bytes and scan the bytes after it.
 * Scanning stops at end or at the first unrecognized code.
 */
using System;
using System.Collections;

internal partial class RecordScanner
{
    /// <summary>
    /// Returns true as soon as a reference token's stored value minus one equals index. Returns
    /// false when the range runs out or an unrecognized code is met, so bytes after an unknown code
    /// are never inspected.
    /// </summary>
    internal static bool ContainsReference(byte[] data, int pos, int end, int index)
    {
        // With pos -1 the bounds come from the data itself. For example, a first four bytes
        // holding 20 give pos 4 and end 24, covering the 20 bytes after the prefix. Any end passed
        // by the caller is ignored in this case.
        if (pos == -1)
        {
            pos = 4;
            end = BitConverter.ToInt32(data, 0) + pos;
        }
        // Clamping keeps the loop from indexing past the array when the prefix or the caller
        // claims more bytes than exist.
        if (end > data.Length)
        {
            end = data.Length;
        }
        while (pos < end)
        {
            byte token = data[pos];
            // Codes 3 through 22 are one-byte tokens with no operands.
            if (token >= 3 && token <= 22)
            {
                pos++;
                continue;
            }
            switch (token)
            {
                case 1:
                case 2:
                    // For fixed-size tokens the step counts the code byte plus its operands, here
                    // seven bytes in all.
                    pos += 7;
                    break;
                case 23:
                    // A two-byte count at pos+1 gives the number of two-byte items that follow the
                    // three-byte header. A count of 3 steps 3*2+3 = 9 bytes.
                    pos += BitConverter.ToUInt16(data, pos + 1) * 2 + 3;
                    break;
                case 25:
                    // A second byte of 4 means a two-byte count at pos+2 follows, then count + 1
                    // two-byte offsets; any other second byte gives a fixed four-byte token.
                    pos += data[pos + 1] == 4 ? BitConverter.ToUInt16(data, pos + 2) * 2 + 6 : 4;
                    break;
                case 28:
                case 29:
                    pos += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    pos += 3;
                    break;
                case 34:
                case 66:
                case 98:
                    pos += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    // Stored values are one-based and read in the platform's byte order. A stored
                    // 5 matches index 4, and a stored 0 yields -1, which matches only an index of
                    // -1.
                    if (BitConverter.ToUInt16(data, pos + 1) - 1 == index)
                    {
                        return true;
                    }
                    // The token spans five bytes: the code, the two-byte reference and two further
                    // bytes that are not read.
                    pos += 5;
                    break;
                case 36:
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 42:
                case 44:
                case 68:
                case 72:
                case 74:
                case 76:
                case 100:
                case 104:
                case 106:
                case 108:
                    pos += 7;
                    break;
                case 57:
                case 89:
                case 121:
                    // In this group the reference sits at pos+3, after a two-byte field that is
                    // not examined.
                    if (BitConverter.ToUInt16(data, pos + 3) - 1 == index)
                    {
                        return true;
                    }
                    pos += 7;
                    break;
                case 31:
                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    pos += 9;
                    break;
                case 37:
                case 43:
                case 45:
                case 69:
                case 75:
                case 77:
                case 101:
                case 107:
                case 109:
                    pos += 13;
                    break;
                case 32:
                case 59:
                case 61:
                case 64:
                case 91:
                case 93:
                case 96:
                case 123:
                case 125:
                    pos += 15;
                    break;
                default:
                    // An unknown code leaves the remaining bytes unsizable, so the scan gives up
                    // and reports no match.
                    return false;
            }
        }
        // Reached when end is hit without a match, including when pos already starts at or past
        // end.
        return false;
    }

    /// <summary>
    /// Uses the same walk as ContainsReference but does not stop at a reference. Every reference in
    /// the range sets used at its zero-based index, so calls over several streams into one array
    /// accumulate which indices are referenced anywhere. Entries are only ever set to true, never
    /// cleared.
    /// </summary>
    internal static void MarkReferences(byte[] data, int pos, int end, bool[] used)
    {
        if (pos == -1)
        {
            pos = 4;
            end = BitConverter.ToInt32(data, 0) + pos;
        }
        if (end > data.Length)
        {
            end = data.Length;
        }
        while (pos < end)
        {
            byte token = data[pos];
            if (token >= 3 && token <= 22)
            {
                pos++;
                continue;
            }
            switch (token)
            {
                case 1:
                case 2:
                    pos += 7;
                    break;
                case 23:
                    pos += BitConverter.ToUInt16(data, pos + 1) * 2 + 3;
                    break;
                case 25:
                    pos += data[pos + 1] == 4 ? BitConverter.ToUInt16(data, pos + 2) * 2 + 6 : 4;
                    break;
                case 28:
                case 29:
                    pos += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    pos += 3;
                    break;
                case 34:
                case 66:
                case 98:
                    pos += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    {
                        // The operand is in the same place as in ContainsReference: the one-based
                        // value at pos+1, less one.
                        int item = BitConverter.ToUInt16(data, pos + 1) - 1;
                        // Values outside the array, including -1 from a stored 0, are skipped
                        // silently rather than throwing.
                        if (item >= 0 && item < used.Length)
                        {
                            used[item] = true;
                        }
                        pos += 5;
                        break;
                    }
                case 36:
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 42:
                case 44:
                case 68:
                case 72:
                case 74:
                case 76:
                case 100:
                case 104:
                case 106:
                case 108:
                    pos += 7;
                    break;
                case 57:
                case 89:
                case 121:
                    {
                        int item = BitConverter.ToUInt16(data, pos + 3) - 1;
                        if (item >= 0 && item < used.Length)
                        {
                            used[item] = true;
                        }
                        pos += 7;
                        break;
                    }
                case 31:
                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    pos += 9;
                    break;
                case 37:
                case 43:
                case 45:
                case 69:
                case 75:
                case 77:
                case 101:
                case 107:
                case 109:
                    pos += 13;
                    break;
                case 32:
                case 59:
                case 61:
                case 64:
                case 91:
                case 93:
                case 96:
                case 123:
                case 125:
                    pos += 15;
                    break;
                default:
                    // Returning here keeps any flags already set during this call.
                    return;
            }
        }
    }

    /// <summary>
    /// Works like MarkReferences, but the targets are keys of a SortedList. A reference flips only
    /// an entry that already exists with a non-null value, so the caller chooses which indices are
    /// tracked by seeding the list beforehand.
    /// </summary>
    internal static void CollectReferences(byte[] data, int pos, int end, SortedList references)
    {
        if (pos == -1)
        {
            pos = 4;
            end = BitConverter.ToInt32(data, 0) + pos;
        }
        if (end > data.Length)
        {
            end = data.Length;
        }
        while (pos < end)
        {
            byte token = data[pos];
            if (token >= 3 && token <= 22)
            {
                pos++;
                continue;
            }
            switch (token)
            {
                case 1:
                case 2:
                    pos += 7;
                    break;
                case 23:
                    pos += BitConverter.ToUInt16(data, pos + 1) * 2 + 3;
                    break;
                case 25:
                    pos += data[pos + 1] == 4 ? BitConverter.ToUInt16(data, pos + 2) * 2 + 6 : 4;
                    break;
                case 28:
                case 29:
                    pos += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    pos += 3;
                    break;
                case 34:
                case 66:
                case 98:
                    pos += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    {
                        // The key is a boxed int, so it finds only entries whose keys are ints
                        // equal in value.
                        object key = BitConverter.ToUInt16(data, pos + 1) - 1;
                        // Indexing a SortedList with a missing key returns null, so references to
                        // untracked indices add nothing and the list never grows here.
                        if (references[key] != null)
                        {
                            references[key] = true;
                        }
                        pos += 5;
                        break;
                    }
                case 36:
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 42:
                case 44:
                case 68:
                case 72:
                case 74:
                case 76:
                case 100:
                case 104:
                case 106:
                case 108:
                    pos += 7;
                    break;
                case 57:
                case 89:
                case 121:
                    {
                        object key = BitConverter.ToUInt16(data, pos + 3) - 1;
                        if (references[key] != null)
                        {
                            references[key] = true;
                        }
                        pos += 7;
                        break;
                    }
                case 31:
                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    pos += 9;
                    break;
                case 37:
                case 43:
                case 45:
                case 69:
                case 75:
                case 77:
                case 101:
                case 107:
                case 109:
                    pos += 13;
                    break;
                case 32:
                case 59:
                case 61:
                case 64:
                case 91:
                case 93:
                case 96:
                case 123:
                case 125:
                    pos += 15;
                    break;
                default:
                    // An unknown code ends the scan, and entries already flipped to true stay that
                    // way.
                    return;
            }
        }
    }
}
