/*
 * Three static scanners walk a byte-coded token stream in which the first byte of each token
 * decides how many bytes to step over. They share one width table, with small differences in token
 * 2, tokens 24 and 25, and the groups holding 44 and 45. HasRelativeRowInRange and
 * HasRelativeReferences accept position -1 as "read a 16-bit length at offset 0 and scan the bytes
 * after it". GetExtendedTokenValues always takes explicit bounds. Any code missing from a
 * scanner's table stops that scan at once, so bytes after it are never looked at.
 */
using System;
using System.Collections;

internal partial class RecordParser
{
    /// <summary>
    /// Returns true on the first token 44, 76 or 108 whose flagged row, shifted by rowOffset, lies
    /// between range.FirstRow and range.LastRow inclusive. It returns false when the stream ends
    /// without such a token, or when it meets an unlisted code.
    /// </summary>
    internal static bool HasRelativeRowInRange(byte[] data, int position, int end, int rowOffset, int columnOffset, CellRange4 range)
    {
        // A prefixed stream is handled here: for data beginning 0A 00 on a little-endian host, the
        // length is 10, so bytes 2 through 11 are scanned and end becomes 12.
        if (position == -1)
        {
            position = 2;
            end = BitConverter.ToUInt16(data, 0) + position;
        }

        // Only position is checked against end. A token whose payload runs past the array makes an
        // indexer or BitConverter read throw rather than stop the loop.
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1:
                case 2:
                case 35:
                case 36:
                case 42:
                case 67:
                case 68:
                case 74:
                case 99:
                case 100:
                case 106:
                    // Fixed five-byte tokens: the code byte plus four payload bytes, none of which
                    // are read here.
                    position += 5;
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                    // Single-byte tokens with no payload.
                    position++;
                    break;
                case 23:
                    {
                        // The byte at +1 is a unit count and the byte at +2 a flag; a nonzero flag
                        // doubles the unit size. For a count of 3, the step is 9 bytes with the
                        // flag set and 6 without, the extra 3 covering the code, count and flag
                        // bytes.
                        byte length = data[position + 1];
                        if (data[position + 2] != 0)
                        {
                            position += length * 2 + 3;
                        }
                        else
                        {
                            position += length + 3;
                        }
                        break;
                    }
                case 25:
                    {
                        // When the byte at +1 equals 4, a 16-bit value at +4 plus 4 gives the
                        // step, so a value of 6 moves 10 bytes. Any other byte at +1 gives a plain
                        // four-byte step.
                        byte attributes = data[position + 1];
                        if (attributes == 4)
                        {
                            position += BitConverter.ToUInt16(data, position + 4) + 4;
                        }
                        else
                        {
                            position += 4;
                        }
                        break;
                    }
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    position += 3;
                    break;
                case 31:
                case 37:
                case 43:
                case 45:
                case 69:
                case 75:
                case 77:
                case 101:
                case 107:
                case 109:
                    position += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    position += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 57:
                case 58:
                case 60:
                case 72:
                case 89:
                case 90:
                case 92:
                case 104:
                case 121:
                case 122:
                case 124:
                    position += 7;
                    break;
                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    position += 11;
                    break;
                case 44:
                case 76:
                case 108:
                    // Only a token with the high bit of its byte at +4 set has its 16-bit row at
                    // +1 tested. Row 0 and sums of 65535 or more are ignored. Example: row 10 with
                    // rowOffset 5 gives 15, which returns true for range rows 12 to 20. Otherwise
                    // the scan moves on five bytes.
                    if ((data[position + 4] & 0x80) != 0)
                    {
                        int row = BitConverter.ToUInt16(data, position + 1);
                        if (row != 0 && row + rowOffset < 65535)
                        {
                            int absoluteRow = row + rowOffset;
                            if (absoluteRow >= range.FirstRow && absoluteRow <= range.LastRow)
                            {
                                return true;
                            }
                        }
                    }
                    position += 5;
                    break;
                // An unlisted code ends the scan with false, even if a matching token follows
                // later in the stream.
                default:
                    return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the same -1 length-prefix convention and width table as HasRelativeRowInRange. It
    /// returns true as soon as any of six codes appears, with no look at flag bits or rows.
    /// </summary>
    internal static bool HasRelativeReferences(byte[] data, int position, int end)
    {
        if (position == -1)
        {
            position = 2;
            end = BitConverter.ToUInt16(data, 0) + position;
        }

        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1:
                case 2:
                case 35:
                case 36:
                case 42:
                case 67:
                case 68:
                case 74:
                case 99:
                case 100:
                case 106:
                    position += 5;
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                    position++;
                    break;
                case 23:
                    {
                        byte length = data[position + 1];
                        if (data[position + 2] != 0)
                        {
                            position += length * 2 + 3;
                        }
                        else
                        {
                            position += length + 3;
                        }
                        break;
                    }
                case 25:
                    {
                        byte attributes = data[position + 1];
                        if (attributes == 4)
                        {
                            position += BitConverter.ToUInt16(data, position + 4) + 4;
                        }
                        else
                        {
                            position += 4;
                        }
                        break;
                    }
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    position += 3;
                    break;
                case 31:
                case 37:
                case 43:
                case 69:
                case 75:
                case 101:
                case 107:
                    position += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    position += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 57:
                case 58:
                case 60:
                case 72:
                case 89:
                case 90:
                case 92:
                case 104:
                case 121:
                case 122:
                case 124:
                    position += 7;
                    break;
                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    position += 11;
                    break;
                // Here 45, 77 and 109 join 44, 76 and 108 as hits, whereas the other scanners step
                // over them as nine-byte tokens. A hit needs only the code byte, so an otherwise
                // empty match still counts.
                case 44:
                case 45:
                case 76:
                case 77:
                case 108:
                case 109:
                    return true;
                default:
                    return false;
            }
        }

        // Reached only when every token up to end was recognized and none of the six codes
        // appeared.
        return false;
    }

    /// <summary>
    /// Scans from start to end with no length prefix, collecting boxed Int32 values in stream
    /// order. Duplicates are kept. An empty list results when no matching token 24 appears before
    /// the end or before the first unlisted code.
    /// </summary>
    internal static ArrayList GetExtendedTokenValues(byte[] data, int start, int end)
    {
        ArrayList values = new ArrayList();
        int position = start;

        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1:
                case 35:
                case 36:
                case 42:
                // In this scanner 44, 76 and 108 are plain five-byte tokens, and their flag and
                // row bytes are skipped unread.
                case 44:
                case 67:
                case 68:
                case 74:
                case 76:
                case 99:
                case 100:
                case 106:
                case 108:
                    position += 5;
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                    position++;
                    break;
                case 23:
                    {
                        byte length = data[position + 1];
                        if (data[position + 2] != 0)
                        {
                            position += length * 2 + 3;
                        }
                        else
                        {
                            position += length + 3;
                        }
                        break;
                    }
                case 24:
                    // Token 24 always occupies six bytes. Only when its byte at +1 is 29 is the
                    // four-byte integer at +2 added to the list; for other sub-codes the payload
                    // is skipped.
                    if (data[position + 1] == 29)
                    {
                        values.Add(BitConverter.ToInt32(data, position + 2));
                    }
                    position += 6;
                    break;
                case 25:
                    {
                        byte attributes = data[position + 1];
                        if (attributes == 4)
                        {
                            // Here the count is read at offset 2 and 2 * count + 6 bytes are
                            // stepped, unlike the other two scanners.
                            position += 2 * BitConverter.ToUInt16(data, position + 2) + 6;
                        }
                        else
                        {
                            position += 4;
                        }
                        break;
                    }
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    position += 3;
                    break;
                case 31:
                case 37:
                case 43:
                case 45:
                case 69:
                case 75:
                case 77:
                case 101:
                case 107:
                case 109:
                    position += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    position += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 57:
                case 58:
                case 60:
                case 72:
                case 89:
                case 90:
                case 92:
                case 104:
                case 121:
                case 122:
                case 124:
                    position += 7;
                    break;
                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    position += 11;
                    break;
                // Token 2 ends this scan and returns what was gathered so far, while the other two
                // scanners step over it as a five-byte token.
                case 2:
                default:
                    return values;
            }
        }

        // Reached when position meets or passes end, including when start is already at or beyond
        // end.
        return values;
    }
}
