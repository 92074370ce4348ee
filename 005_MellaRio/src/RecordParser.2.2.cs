/*
 * Rewrites a byte stream of tokens, where each token starts with a one-byte tag and has a size
 * that is either fixed by the tag or read from its own bytes. CountChunks walks the tokens and
 * counts every fourteen-byte token made of tag 24 followed by 25. RepackData needs that count
 * first, because it sizes its output three bytes shorter for each such token. It then copies every
 * other token unchanged and turns each counted token into an eleven-byte token built from a table
 * that it looks up through the context. A start of -1 means the data opens with a two-byte length,
 * and the tokens run from offset 2 to 2 plus that length.
 */
using System;

internal partial class RecordParser
{
    /// <summary>
    /// Steps through the tokens from start to end by their sizes and returns how many 24-then-25
    /// tokens it passed. An unrecognised tag, including 26 or 27, stops the walk and returns the
    /// count so far.
    /// </summary>
    static internal int CountChunks(byte[] data, int start, int end)
    {
        int count = 0;
        int pos = start;
        // With the length-prefixed form, a prefix of 16 gives tokens at offsets 2 through 17, so
        // end is 18.
        if (pos == -1)
        {
            pos = 2;
            end = pos + BitConverter.ToUInt16(data, 0);
        }

        while (pos < end)
        {
            // Sizes here must stay identical to those in RepackData, or the count and the output
            // length will not match what RepackData writes.
            byte token = data[pos];
            switch (token)
            {
                case 3: case 4: case 5: case 6: case 7:
                case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    pos++;
                    break;
                // The byte after the tag is a length, and a nonzero third byte doubles it. For
                // example, length 5 with flag 1 spans 13 bytes, and with flag 0 it spans 8.
                case 23:
                    {
                        byte length = data[pos + 1];
                        if (data[pos + 2] != 0)
                        {
                            pos += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            pos += (ushort)(length + 3);
                        }
                        break;
                    }
                // The second byte picks the size: 25 gives a counted 14-byte token, 29 gives 6
                // bytes, and anything else moves past the tag byte alone.
                case 24:
                    if (data[pos + 1] == 25)
                    {
                        count++;
                        pos += 14;
                    }
                    else if (data[pos + 1] == 29)
                    {
                        pos += 6;
                    }
                    else
                    {
                        pos++;
                    }
                    break;
                case 25:
                    if (data[pos + 1] == 4)
                    {
                        ushort size = BitConverter.ToUInt16(data, pos + 2);
                        // The ushort at pos+2 gives the count; count + 1 two-byte offsets follow.
                        pos += size * 2 + 6;
                    }
                    else
                    {
                        pos += 4;
                    }
                    break;
                case 28:
                case 29:
                    pos += 2;
                    break;
                case 30: case 33: case 41:
                case 65: case 73:
                case 97: case 105:
                    pos += 3;
                    break;
                case 34:
                case 66:
                case 98:
                    pos += 4;
                    break;
                case 1:
                case 35: case 36: case 42: case 44:
                case 67: case 68: case 74: case 76:
                case 99: case 100: case 106: case 108:
                    pos += 5;
                    break;
                case 38: case 39:
                case 70: case 71:
                case 102: case 103:
                case 40: case 57: case 58: case 60:
                case 72: case 89: case 90: case 92:
                case 104: case 121: case 122: case 124:
                    pos += 7;
                    break;
                case 32:
                case 64:
                case 96:
                    pos += 8;
                    break;
                case 31: case 37: case 43: case 45:
                case 69: case 75: case 77:
                case 101: case 107: case 109:
                    pos += 9;
                    break;
                case 59: case 61:
                case 91: case 93:
                case 123: case 125:
                    pos += 11;
                    break;
                default:
                    return count;
            }
        }

        return count;
    }

    /// <summary>
    /// Returns the input array itself when no 24-then-25 token is found. Otherwise it returns a new
    /// array in which each such token has shrunk from 14 to 11 bytes.
    /// </summary>
    static internal byte[] RepackData(byte[] data, int start, int end, SheetContext3 context)
    {
        int count = CountChunks(data, start, end);
        if (count == 0)
        {
            return data;
        }

        int pos = start;
        // The new array starts zero-filled. Any byte that no branch writes stays 0.
        byte[] result = new byte[data.Length - count * 3];
        int offset = 0;

        if (pos == -1)
        {
            pos = 2;
            int length = BitConverter.ToUInt16(data, 0);
            end = pos + length;
            offset = 2;
            // The prefix shrinks by three per counted token, so a length of 40 with two tokens
            // becomes 34. Only the first two bytes of the four-byte int are copied into the
            // prefix.
            int newLength = (short)(length - count * 3);
            Array.Copy(BitConverter.GetBytes(newLength), 0, result, 0, 2);
            if (end <= data.Length)
            {
                // Bytes after the token area go directly after the shrunk area. For example, with
                // a 50-byte input, length 40 and two tokens, end is 42 and the 8 tail bytes land
                // at 36 through 43 of a 44-byte result.
                Array.Copy(data, end, result, newLength + 2, data.Length - end);
            }
        }
        else
        {
            offset = pos;
            // Bytes before start are copied unchanged. The tail shifts left by three bytes for
            // each counted token.
            Array.Copy(data, 0, result, 0, pos);
            if (end <= data.Length)
            {
                Array.Copy(data, end, result, end - count * 3, data.Length - end);
            }
        }

        // Builds a three-byte template: tag 91 followed by the context-derived index truncated to
        // a ushort. Every rewritten token with a valid table starts from this template.
        int refIndex = context.ᜯ().ᜋ().ᜁ(context.ᜯ().juu(), context.gwu());
        byte[] areaPrefix = new byte[3];
        areaPrefix[0] = 91;
        Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, areaPrefix, 1, 2);

        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                // Each handled case ends with continue, which resumes the while loop. A break here
                // would fall through to the return after the switch and end the rewrite early.
                case 3: case 4: case 5: case 6: case 7:
                case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    result[offset++] = data[pos++];
                    continue;
                case 23:
                    {
                        byte length = data[pos + 1];
                        if (data[pos + 2] != 0)
                        {
                            Array.Copy(data, pos, result, offset, length * 2 + 3);
                            offset += length * 2 + 3;
                            pos += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            Array.Copy(data, pos, result, offset, length + 3);
                            offset += length + 3;
                            pos += (ushort)(length + 3);
                        }
                        continue;
                    }
                case 24:
                    if (data[pos + 1] == 25)
                    {
                        // Inside the 14-byte token, an int at offset 6 picks the table and a
                        // ushort at offset 10 picks a column within it.
                        int tableId = BitConverter.ToInt32(data, pos + 6);
                        int columnIndex = BitConverter.ToUInt16(data, pos + 10);
                        sprẇ table = context.gwd().ᜁ(tableId);

                        // When the table is missing or the column is out of range, only tag 61 is
                        // written. The other ten bytes of that slot stay zero.
                        if (table == null || columnIndex >= table.ᜩ().Count)
                        {
                            result[offset] = 61;
                        }
                        else
                        {
                            Array.Copy(areaPrefix, 0, result, offset, 3);
                            // Flag bits in the byte at offset 5 pick the tag: bit 8 gives 123,
                            // otherwise bit 4 gives 91, and otherwise the tag is 59. Bytes 1 and 2
                            // keep the template's index.
                            if ((data[pos + 5] & 8) != 0)
                            {
                                result[offset] = 123;
                            }
                            else if ((data[pos + 5] & 4) != 0)
                            {
                                result[offset] = 91;
                            }
                            else
                            {
                                result[offset] = 59;
                            }

                            // For example, ᜭ() of 2 and a column index of 3 give column 5, which
                            // is written to bytes 7 and 9 of the new token.
                            int column = table.ᜭ() + columnIndex;
                            int firstRow = table.iui();
                            // The first row moves down by one when ᜄ() is positive, and the last
                            // row moves up by one when ᜑ() is true.
                            if (table.ᜄ() > 0)
                            {
                                firstRow++;
                            }

                            int lastRow = table.iuj();
                            if (table.ᜑ())
                            {
                                lastRow--;
                            }

                            // Both rows are truncated to ushorts and the column to a byte. Bytes 8
                            // and 10 stay zero.
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, result, offset + 3, 2);
                            Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, result, offset + 5, 2);
                            result[offset + 7] = (byte)column;
                            result[offset + 9] = (byte)column;
                        }

                        // Writing 11 bytes while consuming 14 is the three-byte saving per token
                        // that CountChunks counted and that the result length assumed.
                        offset += 11;
                        pos += 14;
                    }
                    else if (data[pos + 1] == 29)
                    {
                        Array.Copy(data, pos, result, offset, 6);
                        offset += 6;
                        pos += 6;
                    }
                    else
                    {
                        result[offset++] = data[pos++];
                    }
                    continue;
                case 25:
                    if (data[pos + 1] == 4)
                    {
                        ushort size = BitConverter.ToUInt16(data, pos + 2);
                        Array.Copy(data, pos, result, offset, size * 2 + 6);
                        offset += size * 2 + 6;
                        pos += size * 2 + 6;
                    }
                    else
                    {
                        Array.Copy(data, pos, result, offset, 4);
                        offset += 4;
                        pos += 4;
                    }
                    continue;
                // Tags 26 and 27 are copied and end the rewrite. CountChunks also stops at them,
                // so the count covers only the tokens before them.
                case 26:
                case 27:
                    result[offset++] = data[pos++];
                    return result;
                case 28:
                case 29:
                    Array.Copy(data, pos, result, offset, 2);
                    offset += 2;
                    pos += 2;
                    continue;
                case 30: case 33: case 41:
                case 65: case 73:
                case 97: case 105:
                    Array.Copy(data, pos, result, offset, 3);
                    offset += 3;
                    pos += 3;
                    continue;
                case 34:
                case 66:
                case 98:
                    Array.Copy(data, pos, result, offset, 4);
                    offset += 4;
                    pos += 4;
                    continue;
                case 1:
                case 35: case 36: case 42: case 44:
                case 67: case 68: case 74: case 76:
                case 99: case 100: case 106: case 108:
                    Array.Copy(data, pos, result, offset, 5);
                    offset += 5;
                    pos += 5;
                    continue;
                case 38: case 39:
                case 70: case 71:
                case 102: case 103:
                case 40: case 57: case 58: case 60:
                case 72: case 89: case 90: case 92:
                case 104: case 121: case 122: case 124:
                    Array.Copy(data, pos, result, offset, 7);
                    offset += 7;
                    pos += 7;
                    continue;
                case 32:
                case 64:
                case 96:
                    Array.Copy(data, pos, result, offset, 8);
                    offset += 8;
                    pos += 8;
                    continue;
                case 31: case 37: case 43: case 45:
                case 69: case 75: case 77:
                case 101: case 107: case 109:
                    Array.Copy(data, pos, result, offset, 9);
                    offset += 9;
                    pos += 9;
                    continue;
                case 59: case 61:
                case 91: case 93:
                case 123: case 125:
                    Array.Copy(data, pos, result, offset, 11);
                    offset += 11;
                    pos += 11;
                    continue;
            }

            // This line is reached only for a tag that no case handles, the same tags at which
            // CountChunks stops counting.
            return result;
        }

        // Reached when the walk consumes every byte up to end.
        return result;
    }
}
