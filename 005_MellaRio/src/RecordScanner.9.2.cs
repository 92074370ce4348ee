/*
 * Scans a length-prefixed token byte stream and steps over each token by its known size, to decide
 * whether the stream refers to a given target. TryWalkEntries returns true in three cases: a name
 * token finds an entry in the names table; a cell or range token covers the target row and column,
 * either directly, relative to baseRow and baseColumn, or on the matching sheet; or a token-1
 * reference leads, through the resolver, to another cell's stream that matches in one of these
 * ways. TryMatchEntries walks the same layout and returns true once a sheet-bearing token names a
 * sheet that context maps to something other than its sfx value. Both return false at the end of
 * the stream, on an unknown token, or when HasBytes reports that a field would run past the array.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class RecordScanner
{
    /// <summary>
    /// Returns false when the stream ends, a token is unknown or truncated, or a chain of token-1
    /// redirects comes back to a cell it has already visited. A start of -1 means the stream
    /// carries its own two-byte length at offset 0. Otherwise start and end bound the tokens in
    /// data, and end is still clipped to data.Length.
    /// </summary>
    internal static bool TryWalkEntries(int baseRow, int baseColumn, byte[] data, int start, int end, int row, int column, int sheetIndex, BlobResolver resolver, bool checkLocal, Hashtable names)
    {
        resolver.afcd();
        int pos = start;
        // With start -1, the 16-bit value at offset 0 is the token length in bytes, so tokens
        // occupy offsets 2 through length + 1; for example, a prefix of 10 puts the tokens at
        // offsets 2 through 11.
        if (pos == -1)
        {
            if (!HasBytes(data, 0, 2))
            {
                return false;
            }
            pos = 2;
            end = BitConverter.ToUInt16(data, 0) + 2;
        }
        // Clipping end keeps data[pos] inside the array, so a token that advances without a size
        // check can only carry pos past end, which ends the loop.
        end = Math.Min(end, data.Length);
        // Records each cell followed through token 1; meeting the same cell again returns false,
        // so a cycle of redirects cannot loop forever.
        HashSet<Cell2> visited = new HashSet<Cell2>();

        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 1:
                    {
                        if (!HasBytes(data, pos, 4))
                        {
                            return false;
                        }
                        // Token 1 holds a 16-bit row at pos + 1 and a one-byte column at pos + 3;
                        // as a whole it is skipped as five bytes.
                        int sharedRow = BitConverter.ToUInt16(data, pos + 1);
                        int sharedColumn = data[pos + 3];
                        Cell2 cell = resolver.afbi(sharedRow, sharedColumn);
                        if (cell != null)
                        {
                            if (!visited.Add(cell))
                            {
                                return false;
                            }
                            // The scan moves into the resolved cell's own stream, which uses the
                            // same two-byte length prefix; tokens after this one in the current
                            // stream are not scanned.
                            BitmapLayer layer = cell.tez();
                            data = layer.Pixels();
                            // afcd is called before any token is read and again each time the scan
                            // switches to a new stream.
                            resolver.afcd();
                            if (!HasBytes(data, 0, 2))
                            {
                                return false;
                            }
                            pos = 2;
                            end = Math.Min(BitConverter.ToUInt16(data, 0) + 2, data.Length);
                            // continue restarts at the new stream's first token, so no further
                            // advance is applied to pos.
                            continue;
                        }
                        // When afbi finds no cell, the reference is simply skipped as a five-byte
                        // token.
                        pos += 5;
                        break;
                    }
                case 23:
                    {
                        if (!HasBytes(data, pos, 3))
                        {
                            return false;
                        }
                        // Token 23 carries a count byte and a flag byte, and a nonzero flag
                        // doubles the count; for a count of 4 the token spans 4*2+3 = 11 bytes
                        // with the flag set and 4+3 = 7 without.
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
                case 24:
                    {
                        if (!HasBytes(data, pos, 2))
                        {
                            return false;
                        }
                        // The second byte sets the size of token 24: 14 bytes for subtype 25 and 6
                        // for subtype 29. Any other subtype advances only one byte, so that second
                        // byte is then read as the next token.
                        if (data[pos + 1] == 25)
                        {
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
                    }
                case 25:
                    {
                        if (!HasBytes(data, pos, 2))
                        {
                            return false;
                        }
                        // Subtype 4 carries a 16-bit count at pos + 2 and count + 1 two-byte offsets,
                        // 2 * count + 6 bytes in all; every other subtype spans 4.
                        if (data[pos + 1] == 4)
                        {
                            if (!HasBytes(data, pos, 4))
                            {
                                return false;
                            }
                            // For a count of 3 this advances 3*2+6 = 12 bytes.
                            pos += BitConverter.ToUInt16(data, pos + 2) * 2 + 6;
                        }
                        else
                        {
                            pos += 4;
                        }
                        break;
                    }
                // The fixed-size tokens that follow are stepped over by size alone. Values in one
                // group differ by 32 or 64 and share a size, and a size that overruns end just
                // ends the loop.
                case 28:
                case 29:
                    pos += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    pos += 3;
                    break;
                case 31:
                    pos += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    pos += 8;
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
                        if (!HasBytes(data, pos, 3))
                        {
                            return false;
                        }
                        // The 16-bit field is treated as one-based, so a stored 1 looks up key 0
                        // in names; any non-null entry ends the walk with true.
                        int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
                        if (names[nameIndex] != null)
                        {
                            return true;
                        }
                        pos += 5;
                        break;
                    }
                case 36:
                case 68:
                case 100:
                    {
                        // With checkLocal off, cell and range tokens that have no sheet field are
                        // skipped without being read and can never produce a match.
                        if (checkLocal)
                        {
                            if (!HasBytes(data, pos, 4))
                            {
                                return false;
                            }
                            int refRow = BitConverter.ToUInt16(data, pos + 1);
                            int refColumn = data[pos + 3];
                            // Both values are absolute here and are compared to the target as
                            // stored, with no base applied.
                            if (refRow == row && refColumn == column)
                            {
                                return true;
                            }
                        }
                        pos += 5;
                        break;
                    }
                case 37:
                case 69:
                case 101:
                    {
                        if (checkLocal)
                        {
                            if (!HasBytes(data, pos, 8))
                            {
                                return false;
                            }
                            int firstRow = BitConverter.ToUInt16(data, pos + 1);
                            int lastRow = BitConverter.ToUInt16(data, pos + 3);
                            int firstColumn = data[pos + 5];
                            int lastColumn = data[pos + 7];
                            // Range bounds are inclusive: rows 2 to 5 and columns 1 to 3 match row
                            // 5, column 3, but not row 6.
                            if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
                            {
                                return true;
                            }
                        }
                        pos += 9;
                        break;
                    }
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 72:
                case 104:
                    pos += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    pos += 3;
                    break;
                case 42:
                case 74:
                case 106:
                    pos += 5;
                    break;
                case 43:
                case 75:
                case 107:
                    pos += 9;
                    break;
                case 44:
                case 76:
                case 108:
                    {
                        if (checkLocal)
                        {
                            if (!HasBytes(data, pos, 5))
                            {
                                return false;
                            }
                            // Row and column are decoded by NumberDecoder from baseRow and
                            // baseColumn together with the shared byte at pos + 4, so the same
                            // bytes can give a different cell for a different base.
                            int refRow = NumberDecoder.avvi(data, pos + 1, baseRow, data[pos + 4]);
                            int refColumn = NumberDecoder.avvh(data, pos + 3, baseColumn, data[pos + 4]);
                            if (refRow == row && refColumn == column)
                            {
                                return true;
                            }
                        }
                        pos += 5;
                        break;
                    }
                case 45:
                case 77:
                case 109:
                    {
                        if (checkLocal)
                        {
                            if (!HasBytes(data, pos, 9))
                            {
                                return false;
                            }
                            // Each corner is decoded with its own trailing byte: pos + 6 for the
                            // first row and column, pos + 8 for the last.
                            int firstRow = NumberDecoder.avvi(data, pos + 1, baseRow, data[pos + 6]);
                            int lastRow = NumberDecoder.avvi(data, pos + 3, baseRow, data[pos + 8]);
                            int firstColumn = NumberDecoder.avvh(data, pos + 5, baseColumn, data[pos + 6]);
                            int lastColumn = NumberDecoder.avvh(data, pos + 7, baseColumn, data[pos + 8]);
                            if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
                            {
                                return true;
                            }
                        }
                        pos += 9;
                        break;
                    }
                case 57:
                case 89:
                case 121:
                    pos += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    {
                        if (!HasBytes(data, pos, 6))
                        {
                            return false;
                        }
                        int sheet = BitConverter.ToUInt16(data, pos + 1);
                        // Sheet tokens are tested whatever checkLocal says, but only when the
                        // 16-bit sheet number equals sheetIndex; the row and column then lie two
                        // bytes further on than in token 36.
                        if (sheet == sheetIndex)
                        {
                            int refRow = BitConverter.ToUInt16(data, pos + 3);
                            int refColumn = data[pos + 5];
                            if (refRow == row && refColumn == column)
                            {
                                return true;
                            }
                        }
                        pos += 7;
                        break;
                    }
                case 59:
                case 91:
                case 123:
                    {
                        if (!HasBytes(data, pos, 10))
                        {
                            return false;
                        }
                        int sheet = BitConverter.ToUInt16(data, pos + 1);
                        // This range form puts the sheet field in front of the token-37 layout, so
                        // it spans 11 bytes instead of 9.
                        if (sheet == sheetIndex)
                        {
                            int firstRow = BitConverter.ToUInt16(data, pos + 3);
                            int lastRow = BitConverter.ToUInt16(data, pos + 5);
                            int firstColumn = data[pos + 7];
                            int lastColumn = data[pos + 9];
                            if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
                            {
                                return true;
                            }
                        }
                        pos += 11;
                        break;
                    }
                case 60:
                case 92:
                case 124:
                    pos += 7;
                    break;
                case 61:
                case 93:
                case 125:
                    pos += 11;
                    break;
                default:
                    // Tokens 3 through 22 are one byte each. Any other value is unknown, and the
                    // walk returns false because it cannot know how far to step.
                    if (token >= 3 && token <= 22)
                    {
                        pos++;
                        break;
                    }
                    return false;
            }
        }

        // Reaching end without a match, including on an empty stream, means no reference was
        // found.
        return false;
    }

    /// <summary>
    /// Returns true once a sheet-bearing token names a sheet for which context.sft().lkz gives a
    /// value other than context.sfx(); every other token is only stepped over. start, end and the
    /// -1 length-prefix form work as in TryWalkEntries.
    /// </summary>
    internal static bool TryMatchEntries(byte[] data, int start, int end, WorkbookContext context)
    {
        int pos = start;
        if (pos == -1)
        {
            if (!HasBytes(data, 0, 2))
            {
                return false;
            }
            pos = 2;
            end = BitConverter.ToUInt16(data, 0) + 2;
        }
        end = Math.Min(end, data.Length);

        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                // Token 1 is skipped as five bytes and never resolved, so this scan stays within
                // the given stream.
                case 1:
                    pos += 5;
                    break;
                case 23:
                    {
                        if (!HasBytes(data, pos, 3))
                        {
                            return false;
                        }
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
                case 24:
                    {
                        if (!HasBytes(data, pos, 2))
                        {
                            return false;
                        }
                        if (data[pos + 1] == 25)
                        {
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
                    }
                case 25:
                    {
                        if (!HasBytes(data, pos, 2))
                        {
                            return false;
                        }
                        if (data[pos + 1] == 4)
                        {
                            if (!HasBytes(data, pos, 4))
                            {
                                return false;
                            }
                            pos += BitConverter.ToUInt16(data, pos + 2) * 2 + 6;
                        }
                        else
                        {
                            pos += 4;
                        }
                        break;
                    }
                case 28:
                case 29:
                    pos += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    pos += 3;
                    break;
                case 31:
                    pos += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    pos += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    pos += 4;
                    break;
                // Name and cell tokens are stepped over by size only; this method reads no names,
                // rows or columns.
                case 35:
                case 67:
                case 99:
                case 36:
                case 68:
                case 100:
                    pos += 5;
                    break;
                case 37:
                case 69:
                case 101:
                    pos += 9;
                    break;
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 72:
                case 104:
                    pos += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    pos += 3;
                    break;
                case 42:
                case 74:
                case 106:
                case 44:
                case 76:
                case 108:
                    pos += 5;
                    break;
                case 43:
                case 75:
                case 107:
                case 45:
                case 77:
                case 109:
                    pos += 9;
                    break;
                case 57:
                case 89:
                case 121:
                case 58:
                case 90:
                case 122:
                case 60:
                case 92:
                case 124:
                    {
                        // Only the bytes up to the sheet field are checked; the 7-byte advance may
                        // overrun end, which just ends the loop.
                        if (!HasBytes(data, pos, 3))
                        {
                            return false;
                        }
                        int sheet = BitConverter.ToUInt16(data, pos + 1);
                        // The first mismatch returns true at once; a matching sheet moves on to
                        // the next token.
                        if (context.sft().lkz(sheet) != context.sfx())
                        {
                            return true;
                        }
                        // These single-cell sheet forms share the 7-byte size that TryWalkEntries
                        // gives them.
                        pos += 7;
                        break;
                    }
                case 59:
                case 91:
                case 123:
                case 61:
                case 93:
                case 125:
                    {
                        if (!HasBytes(data, pos, 3))
                        {
                            return false;
                        }
                        int sheet = BitConverter.ToUInt16(data, pos + 1);
                        if (context.sft().lkz(sheet) != context.sfx())
                        {
                            return true;
                        }
                        // The range sheet forms span 11 bytes, as in TryWalkEntries.
                        pos += 11;
                        break;
                    }
                default:
                    if (token >= 3 && token <= 22)
                    {
                        pos++;
                        break;
                    }
                    return false;
            }
        }

        // Reaching end means no token named a sheet that differed from sfx.
        return false;
    }

    private static bool HasBytes(byte[] data, int offset, int count)
    {
        // The long sum keeps offset + count from overflowing int, and a negative offset is
        // rejected; for data of length 6, offset 3 with count 3 passes while count 4 fails.
        return offset >= 0 && (long)offset + count <= data.Length;
    }
}
