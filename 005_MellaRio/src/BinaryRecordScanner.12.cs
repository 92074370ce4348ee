/*
 * Three static scanners walk the same kind of byte token stream. Each reads a one-byte code,
 * advances past that token by a fixed or computed size, and returns false when it meets a code it
 * does not list. They differ only in which tokens end the scan with true: the first checks name
 * and sheet values against two hashtables, the second accepts any token from the 57–61, 89–93 and
 * 121–125 families, and the third compares a name value with one index. None of them keeps state
 * between calls, and every lookup happens in a single forward pass.
 */
using System;
using System.Collections;

/// <summary>
/// Walks binary formula token streams and tests them for references.
/// </summary>
internal partial class BinaryRecordScanner
{
    /// <summary>
    /// Returns true if the token stream refers to a sheet held in <paramref name="sheets"/>
    /// or to a name flagged as true in <paramref name="names"/>.
    /// </summary>
    internal static bool IsValidRecordSequence(byte[] data, int start, int end, WorkbookContext2 context, Hashtable sheets, Hashtable names)
    {
        int pos = start;
        // A start of -1 means the buffer begins with a 16-bit length. Tokens are then read from
        // offset 2 and end becomes that length plus 2, so a prefix of 10 scans offsets 2 through
        // 11. Otherwise end is an exclusive bound used as passed.
        if (pos == -1)
        {
            pos = 2;
            end = BitConverter.ToUInt16(data, 0) + 2;
        }
        // The loop stops once pos reaches or passes end. If a token's size carries pos beyond end,
        // the loop also stops, and the result is false unless an earlier token matched.
        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 1:
                    pos += 5;
                    break;
                // These codes are single bytes with no operand, so the cursor moves by one.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    pos++;
                    break;
                case 23:
                    {
                        // A length byte follows the code and a flag byte follows that, and a
                        // nonzero flag doubles the size per character. A length of 5 skips 13
                        // bytes with the flag set and 8 without; the extra 3 cover the code,
                        // length and flag bytes.
                        byte length = data[pos + 1];
                        if (data[pos + 2] != 0)
                            pos += (ushort)(length * 2 + 3);
                        else
                            pos += (ushort)(length + 3);
                    }
                    break;
                case 25:
                    {
                        byte attribute = data[pos + 1];
                        // Only attribute 4 carries a variable part: a 16-bit count at pos+2, then
                        // 2*count+6 bytes in all. A count of 3 skips 12 bytes. Every other attribute
                        // is a fixed 4 bytes.
                        if (attribute == 4)
                        {
                            ushort count = BitConverter.ToUInt16(data, pos + 2);
                            pos += 2 * count + 6;
                        }
                        else
                        {
                            pos += 4;
                        }
                    }
                    break;
                case 28: case 29:
                    pos += 2;
                    break;
                // Codes in each group here and below differ by 32 and share one token size, so
                // every variant of a token is skipped the same way.
                case 30: case 33: case 41:
                case 65: case 73:
                case 97: case 105:
                    pos += 3;
                    break;
                case 31:
                    pos += 9;
                    break;
                case 32: case 64: case 96:
                    pos += 8;
                    break;
                case 34: case 66: case 98:
                    pos += 4;
                    break;
                case 35: case 67: case 99:
                    {
                        // The stored 16-bit value is one-based, so a stored 1 looks up key 0.
                        // Hashtable returns null for a missing key, so a match needs a key that is
                        // present with the boxed value true. A present value that is not a bool
                        // makes the cast throw.
                        int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
                        if (names[nameIndex] != null && (bool)names[nameIndex])
                            return true;
                        pos += 5;
                    }
                    break;
                case 36: case 42: case 44:
                case 68: case 74: case 76:
                case 100: case 106: case 108:
                    pos += 5;
                    break;
                case 37: case 43: case 45:
                case 69: case 75: case 77:
                case 101: case 107: case 109:
                    pos += 9;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                    pos += 7;
                    break;
                case 57: case 58: case 60:
                case 89: case 90: case 92:
                case 121: case 122: case 124:
                    {
                        // Sheet keys use the raw 16-bit value after the code, without subtracting
                        // one, and any non-null entry counts whatever its value. Without a match
                        // the whole 7-byte token is skipped.
                        int sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                        if (sheets[sheetIndex] != null)
                            return true;
                        pos += 7;
                    }
                    break;
                case 59: case 61:
                case 91: case 93:
                case 123: case 125:
                    {
                        // The same sheet check applies to these 11-byte tokens, and only the skip
                        // size differs.
                        int sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                        if (sheets[sheetIndex] != null)
                            return true;
                        pos += 11;
                    }
                    break;
                // Any code not listed ends the scan with false, so an unrecognized token gives the
                // same result as a stream with no match.
                default:
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true if the token stream holds any external name or 3-D reference.
    /// </summary>
    internal static bool IsValidEntryLayout(byte[] data, int start, int end, WorkbookContext2 context)
    {
        int pos = start;
        // The prefixed-length form is resolved exactly as in the first scanner.
        if (pos == -1)
        {
            pos = 2;
            end = BitConverter.ToUInt16(data, 0) + 2;
        }
        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 1:
                    pos += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    pos++;
                    break;
                case 23:
                    {
                        byte length = data[pos + 1];
                        if (data[pos + 2] != 0)
                            pos += (ushort)(length * 2 + 3);
                        else
                            pos += (ushort)(length + 3);
                    }
                    break;
                case 25:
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
                    }
                    break;
                case 28: case 29:
                    pos += 2;
                    break;
                case 30: case 33: case 41:
                case 65: case 73:
                case 97: case 105:
                    pos += 3;
                    break;
                case 31:
                    pos += 9;
                    break;
                case 32: case 64: case 96:
                    pos += 8;
                    break;
                case 34: case 66: case 98:
                    pos += 4;
                    break;
                // Unlike the first scanner, 35, 67 and 99 are plain 5-byte skips here, so name
                // values never decide this result.
                case 35: case 36: case 42: case 44:
                case 67: case 68: case 74: case 76:
                case 99: case 100: case 106: case 108:
                    pos += 5;
                    break;
                case 37: case 43: case 45:
                case 69: case 75: case 77:
                case 101: case 107: case 109:
                    pos += 9;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                    pos += 7;
                    break;
                // Any token in these three families returns true at once, without reading its
                // operands or checking any table.
                case 57: case 58: case 59: case 60: case 61:
                case 89: case 90: case 91: case 92: case 93:
                case 121: case 122: case 123: case 124: case 125:
                    return true;
                // An unlisted code stops the scan with false even when matching tokens might
                // follow it.
                default:
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true if the token stream refers to the defined name with the given index.
    /// </summary>
    internal static bool IsValidBlock(byte[] data, int start, int end, int index)
    {
        // Here the start parameter itself serves as the cursor. The -1 prefix form is resolved the
        // same way, with end set to the prefix plus 2.
        if (start == -1)
        {
            start = 2;
            end = BitConverter.ToUInt16(data, 0) + start;
        }
        while (start < end)
        {
            byte token = data[start];
            switch (token)
            {
                case 1:
                    start += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    start++;
                    break;
                case 23:
                    {
                        byte length = data[start + 1];
                        if (data[start + 2] != 0)
                            start += (ushort)(length * 2 + 3);
                        else
                            start += (ushort)(length + 3);
                    }
                    break;
                case 25:
                    {
                        byte attribute = data[start + 1];
                        if (attribute == 4)
                        {
                            ushort count = BitConverter.ToUInt16(data, start + 2);
                            start += count * 2 + 6;
                        }
                        else
                        {
                            start += 4;
                        }
                    }
                    break;
                case 28: case 29:
                    start += 2;
                    break;
                case 30: case 33: case 41:
                case 65: case 73:
                case 97: case 105:
                    start += 3;
                    break;
                case 31:
                    start += 9;
                    break;
                case 32: case 64: case 96:
                    start += 8;
                    break;
                case 34: case 66: case 98:
                    start += 4;
                    break;
                case 35: case 67: case 99:
                    {
                        // The one-based stored value is compared with the zero-based index, so an
                        // index of 4 matches a stored 5.
                        int nameIndex = BitConverter.ToUInt16(data, start + 1) - 1;
                        if (nameIndex == index)
                            return true;
                        start += 5;
                    }
                    break;
                case 36: case 42: case 44:
                case 68: case 74: case 76:
                case 100: case 106: case 108:
                    start += 5;
                    break;
                case 37: case 43: case 45:
                case 69: case 75: case 77:
                case 101: case 107: case 109:
                    start += 9;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                    start += 7;
                    break;
                case 57: case 89: case 121:
                    {
                        // For these codes the name value is read three bytes after the code, two
                        // bytes later than in the 35 family. It is compared the same way before
                        // the 7-byte token is skipped.
                        int nameIndex = BitConverter.ToUInt16(data, start + 3) - 1;
                        if (nameIndex == index)
                            return true;
                        start += 7;
                    }
                    break;
                // The rest of this family is skipped by size alone, 7 or 11 bytes, and is never
                // compared with the index.
                case 58: case 60:
                case 90: case 92:
                case 122: case 124:
                    start += 7;
                    break;
                case 59: case 61:
                case 91: case 93:
                case 123: case 125:
                    start += 11;
                    break;
                // An unlisted code ends the scan with false, as in the other two scanners.
                default:
                    return false;
            }
        }
        return false;
    }
}
