using System;
using System.Collections;

internal partial class RecordParser
{
    /// <summary>
    /// Walks the token bytes from start up to end, reading a code byte at each position and moving
    /// past that token by a fixed or computed size. It returns true at the first token that hits
    /// the target: an unqualified cell or range containing (row, column) when checkLocal is set, a
    /// sheet-qualified cell or range on sheetIndex containing it, or a name index with a non-null
    /// entry in names. It returns false when the walk reaches end or meets a code it has no case
    /// for.
    /// </summary>
    internal static bool ReferencesCell(int baseRow, int baseColumn, byte[] tokens, int start, int end, int row, int column, int sheetIndex, Workbook3 workbook, bool checkLocal, Hashtable names)
    {
        workbook.ᜬ();
        // A start of -1 means the array begins with a two-byte length, so the walk begins after
        // it. If those two bytes hold 10, the walk covers positions 2 through 11 and end becomes
        // 12.
        int a = start;
        if (a == -1)
        {
            a = 2;
            end = BitConverter.ToUInt16(tokens, 0) + 2;
        }
        // Each case must advance a by the full size of its token, or the next code byte is read
        // from inside a payload. A size that passes end simply ends the loop.
        while (a < end)
        {
            switch (tokens[a])
            {
                case 1:
                    {
                        // Code 1 holds a two-byte row at a+1 and a one-byte column at a+3, which
                        // are passed to workbook.ᜄ.
                        int sharedRow = BitConverter.ToUInt16(tokens, a + 1);
                        int sharedColumn = tokens[a + 3];
                        EvaluationContext shared = workbook.ᜄ(sharedRow, sharedColumn);
                        // With nothing found for that row and column, the five-byte token is
                        // skipped and the walk goes on.
                        if (shared == null)
                        {
                            a += 5;
                            continue;
                        }
                        CellStyleBlock block = shared.ᜠ();
                        // The bytes from the found block replace tokens and are walked from their
                        // own length prefix. The recursive result is returned as is, so tokens
                        // after code 1 in the current array are never examined.
                        tokens = block.ᜁ();
                        return ReferencesCell(baseRow, baseColumn, tokens, -1, -1, row, column, sheetIndex, workbook, checkLocal, names);
                    }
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
                    // Codes 3 through 22 have no payload and take one byte each.
                    a++;
                    continue;
                case 23:
                    {
                        // The byte at a+1 is a length and the byte at a+2 a flag; a non-zero flag
                        // counts two bytes per unit. A length of 5 advances 13 with the flag set
                        // and 8 without, each including the three header bytes.
                        byte length = tokens[a + 1];
                        if (tokens[a + 2] != 0)
                        {
                            a += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            a += (ushort)(length + 3);
                        }
                        continue;
                    }
                case 24:
                    // The byte at a+1 selects the size: 25 takes 14 bytes and 29 takes 6. Any
                    // other value advances only one byte, so that selector byte is read next as a
                    // code.
                    if (tokens[a + 1] == 25)
                    {
                        a += 14;
                    }
                    else if (tokens[a + 1] == 29)
                    {
                        a += 6;
                    }
                    else
                    {
                        a++;
                    }
                    continue;
                case 25:
                    if (tokens[a + 1] == 4)
                    {
                        // This form carries a 2-byte count after the selector byte, then count + 1
                        // two-byte offsets. A count of 6 moves the position forward by 18.
                        a += BitConverter.ToUInt16(tokens, a + 2) * 2 + 6;
                    }
                    else
                    {
                        // Every selector other than 4 takes a fixed four bytes.
                        a += 4;
                    }
                    continue;
                case 28:
                case 29:
                    a += 2;
                    continue;
                // From here on, codes 32 or 64 apart share a case and a size, so for example 36,
                // 68 and 100 are read the same way.
                case 30:
                case 33:
                case 65:
                case 97:
                    a += 3;
                    continue;
                case 31:
                    a += 9;
                    continue;
                case 32:
                case 64:
                case 96:
                    a += 8;
                    continue;
                case 34:
                case 66:
                case 98:
                    a += 4;
                    continue;
                case 35:
                case 67:
                case 99:
                    {
                        // The stored two-byte value is one-based, so a stored 3 looks up key 2.
                        // Because the key is a boxed int, an entry only matches if names was
                        // filled with int keys.
                        int nameIndex = BitConverter.ToUInt16(tokens, a + 1) - 1;
                        if (names[nameIndex] != null)
                        {
                            return true;
                        }
                        a += 5;
                        continue;
                    }
                case 36:
                case 68:
                case 100:
                    // checkLocal gates only the unqualified cell and range codes. When it is false
                    // those tokens are still skipped by their full size, which keeps later
                    // positions aligned.
                    if (checkLocal)
                    {
                        // A two-byte row and a one-byte column are compared exactly with the
                        // target.
                        int refRow = BitConverter.ToUInt16(tokens, a + 1);
                        int refColumn = tokens[a + 3];
                        if (refRow == row && refColumn == column)
                        {
                            return true;
                        }
                    }
                    a += 5;
                    continue;
                case 37:
                case 69:
                case 101:
                    if (checkLocal)
                    {
                        // Both bounds are inclusive. A range with rows 2 to 4 and columns 1 to 3
                        // contains the cell at row 3, column 2. Bytes a+6 and a+8 are not read
                        // here but count toward the nine-byte size.
                        int firstRow = BitConverter.ToUInt16(tokens, a + 1);
                        int lastRow = BitConverter.ToUInt16(tokens, a + 3);
                        int firstColumn = tokens[a + 5];
                        int lastColumn = tokens[a + 7];
                        if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
                        {
                            return true;
                        }
                    }
                    a += 9;
                    continue;
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 72:
                case 104:
                    a += 7;
                    continue;
                case 41:
                case 73:
                case 105:
                    a += 3;
                    continue;
                case 42:
                case 74:
                case 106:
                    a += 5;
                    continue;
                case 43:
                case 75:
                case 107:
                    a += 9;
                    continue;
                case 44:
                case 76:
                case 108:
                    if (checkLocal)
                    {
                        // The row and column here come from ArrayReader helpers that are given the
                        // stored bytes, baseRow or baseColumn, and the byte at a+4. The results
                        // are compared exactly, as for code 36.
                        int refRow = ArrayReader.ᜁ(tokens, a + 1, baseRow, tokens[a + 4]);
                        int refColumn = ArrayReader.ᜀ(tokens, a + 3, baseColumn, tokens[a + 4]);
                        if (refRow == row && refColumn == column)
                        {
                            return true;
                        }
                    }
                    a += 5;
                    continue;
                case 45:
                case 77:
                case 109:
                    if (checkLocal)
                    {
                        // Each bound goes through the same helpers: the first row and column use
                        // the byte at a+6, and the last row and column use the byte at a+8.
                        // Containment is tested inclusively, as for code 37.
                        int firstRow = ArrayReader.ᜁ(tokens, a + 1, baseRow, tokens[a + 6]);
                        int lastRow = ArrayReader.ᜁ(tokens, a + 3, baseRow, tokens[a + 8]);
                        int firstColumn = ArrayReader.ᜀ(tokens, a + 5, baseColumn, tokens[a + 6]);
                        int lastColumn = ArrayReader.ᜀ(tokens, a + 7, baseColumn, tokens[a + 8]);
                        if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
                        {
                            return true;
                        }
                    }
                    a += 9;
                    continue;
                // Tokens in this group are skipped without reading their sheet.
                case 57:
                case 89:
                case 121:
                    a += 7;
                    continue;
                case 58:
                case 90:
                case 122:
                    {
                        // The two-byte sheet at a+1 must equal sheetIndex before the row at a+3
                        // and the column at a+5 are compared. This test runs whatever checkLocal
                        // is.
                        int sheet = BitConverter.ToUInt16(tokens, a + 1);
                        if (sheet == sheetIndex)
                        {
                            int refRow = BitConverter.ToUInt16(tokens, a + 3);
                            int refColumn = tokens[a + 5];
                            if (refRow == row && refColumn == column)
                            {
                                return true;
                            }
                        }
                        a += 7;
                        continue;
                    }
                case 59:
                case 91:
                case 123:
                    {
                        // This is the range form of the sheet-qualified check: rows at a+3 and
                        // a+5, columns at a+7 and a+9, bounds inclusive, 11 bytes in all.
                        int sheet = BitConverter.ToUInt16(tokens, a + 1);
                        if (sheetIndex == sheet)
                        {
                            int firstRow = BitConverter.ToUInt16(tokens, a + 3);
                            int lastRow = BitConverter.ToUInt16(tokens, a + 5);
                            int firstColumn = tokens[a + 7];
                            int lastColumn = tokens[a + 9];
                            if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
                            {
                                return true;
                            }
                        }
                        a += 11;
                        continue;
                    }
                case 60:
                case 92:
                case 124:
                    // These groups are skipped without any sheet or cell test.
                    a += 7;
                    continue;
                case 61:
                case 93:
                case 125:
                    a += 11;
                    continue;
                default:
                    // An unknown code ends the walk with false, even if later bytes would have
                    // matched.
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the same token sizes as ReferencesCell to find whether any sheet-qualified token points
    /// away from the current sheet. Each sheet number goes through context.ᜋ().ᜃ and the result is
    /// compared with context.juu(); the first mismatch returns true. Code 1 is skipped here rather
    /// than followed, and an unknown code returns false.
    /// </summary>
    internal static bool ReferencesOtherSheet(byte[] tokens, int start, int end, WorkbookContext4 context)
    {
        // Same -1 convention as ReferencesCell: a two-byte length prefix sets end to that length
        // plus 2.
        int a = start;
        if (a == -1)
        {
            a = 2;
            end = BitConverter.ToUInt16(tokens, 0) + 2;
        }
        while (a < end)
        {
            switch (tokens[a])
            {
                case 1:
                    // Unlike ReferencesCell, this method steps over code 1 as a plain five-byte
                    // token and does not look it up.
                    a += 5;
                    continue;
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
                    a++;
                    continue;
                case 23:
                    {
                        byte length = tokens[a + 1];
                        if (tokens[a + 2] != 0)
                        {
                            a += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            a += (ushort)(length + 3);
                        }
                        continue;
                    }
                case 24:
                    if (tokens[a + 1] == 25)
                    {
                        a += 14;
                    }
                    else if (tokens[a + 1] == 29)
                    {
                        a += 6;
                    }
                    else
                    {
                        a++;
                    }
                    continue;
                case 25:
                    if (tokens[a + 1] == 4)
                    {
                        // This is the same count-based size as in ReferencesCell.
                        a += BitConverter.ToUInt16(tokens, a + 2) * 2 + 6;
                    }
                    else
                    {
                        a += 4;
                    }
                    continue;
                case 28:
                case 29:
                    a += 2;
                    continue;
                case 30:
                case 33:
                case 65:
                case 97:
                    a += 3;
                    continue;
                case 31:
                    a += 9;
                    continue;
                case 32:
                case 64:
                case 96:
                    a += 8;
                    continue;
                case 34:
                case 66:
                case 98:
                    a += 4;
                    continue;
                case 35:
                case 67:
                case 99:
                    a += 5;
                    continue;
                case 36:
                case 68:
                case 100:
                    a += 5;
                    continue;
                case 37:
                case 69:
                case 101:
                    a += 9;
                    continue;
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 72:
                case 104:
                    a += 7;
                    continue;
                case 41:
                case 73:
                case 105:
                    a += 3;
                    continue;
                case 42:
                case 74:
                case 106:
                    a += 5;
                    continue;
                case 43:
                case 75:
                case 107:
                    a += 9;
                    continue;
                case 44:
                case 76:
                case 108:
                    a += 5;
                    continue;
                case 45:
                case 77:
                case 109:
                    a += 9;
                    continue;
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
                        // The 57, 58 and 60 groups all take seven bytes here, and each has its
                        // sheet checked, including the 57 group that ReferencesCell skips unread.
                        // A matching sheet moves on; any other sheet returns true at once.
                        int sheet = BitConverter.ToUInt16(tokens, a + 1);
                        if (context.ᜋ().ᜃ(sheet) == context.juu())
                        {
                            a += 7;
                            continue;
                        }
                        return true;
                    }
                case 59:
                case 91:
                case 123:
                case 61:
                case 93:
                case 125:
                    {
                        // The 59 and 61 groups are 11 bytes long and are checked the same way.
                        int sheet = BitConverter.ToUInt16(tokens, a + 1);
                        if (context.ᜋ().ᜃ(sheet) == context.juu())
                        {
                            a += 11;
                            continue;
                        }
                        return true;
                    }
                default:
                    return false;
            }
        }
        // The walk reached end with every sheet-qualified token mapped to the current sheet.
        return false;
    }
}
