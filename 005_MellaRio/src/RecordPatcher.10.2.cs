internal partial class RecordPatcher
{
    /// <summary>
    /// Scans a byte run of tokens and returns true as soon as one of them touches the cell at (row,
    /// column). Each token's first byte picks how many bytes to skip and whether to test it. A
    /// token can hit the cell by pointing at it directly, by naming a range that holds it, by
    /// carrying a name index present in names, or by pointing at a grid cell whose own bytes hit
    /// it. It returns false on an unknown token or when the run ends with no hit.
    /// </summary>
    internal static bool TryParseSection(int baseRow, int baseColumn, byte[] data, int offset, int end, int row, int column, int sheetIndex, CellGrid grid, bool checkLocal, System.Collections.Hashtable names)
    {
        int position;
        int referenceSheet;
        int firstRow;
        int firstColumn;
        int lastRow;
        int lastColumn;
        int nameIndex;
        byte length;
        byte token;
        byte attributeType;
        ushort choiceCount;
        CellValue8 sharedCell;
        BlobBuffer buffer;
        // The grid's agqu call is made once before any token is read, ahead of the agpy lookups
        // that case 1 may make.
        grid.agqu();
        position = offset;
        // An offset of -1 means the run has its own length prefix. The first 16-bit word gives the
        // byte count, and tokens start at index 2. For example, a first word of 10 gives end 12,
        // so indexes 2 through 11 are scanned. The caller's end is ignored in this mode.
        if (position == -1)
        {
            position = 2;
            end = System.BitConverter.ToUInt16(data, 0) + 2;
        }
        referenceSheet = 0;
        firstRow = 0;
        firstColumn = 0;
        lastRow = 0;
        lastColumn = 0;
        // Each case must move position by exactly its token's size. A wrong size would make the
        // next read land inside an operand and misread the rest of the run. The last token may
        // step past end, which just ends the loop.
        while (position < end)
        {
            token = data[position];
            switch (token)
            {
                // Reads a 16-bit row at +1 and a one-byte column at +3, then asks the grid for a
                // cell there.
                case 1:
                    firstRow = System.BitConverter.ToUInt16(data, (position + 1));
                    firstColumn = data[(position + 3)];
                    sharedCell = grid.agpy(firstRow, firstColumn);
                    if (sharedCell != null)
                    {
                        // When the grid has a cell, its buffer's bytes replace data, and the scan
                        // restarts on them with offset -1, so they must carry their own length
                        // prefix. The recursive result is returned as is, and any tokens after
                        // this one in the current run are never examined.
                        buffer = sharedCell.ucb();
                        data = buffer.aeej();
                        return TryParseSection(baseRow, baseColumn, data, -1, -1, row, column, sheetIndex, grid, checkLocal, names);
                    }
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
                    // These tokens are a single byte with no operands.
                    position++;
                    break;
                case 23:
                    // A counted run of characters follows. The byte at +1 is the count, and a
                    // nonzero byte at +2 doubles the width of each unit. For example, a count of 5
                    // with the flag set skips 5*2+3 = 13 bytes, and with the flag clear it skips
                    // 5+3 = 8.
                    length = data[(position + 1)];
                    if (data[position + 2] != 0)
                    {
                        position += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        position += (ushort)(length + 3);
                    }
                    break;
                case 24:
                    // The second byte picks the size: 25 skips 14 bytes, 29 skips 6, and any other
                    // value moves on by one byte only.
                    if (data[position + 1] == 25)
                    {
                        position += 14;
                    }
                    else if (data[position + 1] == 29)
                    {
                        position += 6;
                    }
                    else
                    {
                        position++;
                    }
                    break;
                case 25:
                    attributeType = data[(position + 1)];
                    switch (attributeType)
                    {
                        case 4:
                            // For attribute type 4, the 16-bit count at position+2 sets the skip.
                            // A count of 3 moves 2*3+6 = 12 bytes. Every other attribute type is a
                            // fixed 4 bytes.
                            choiceCount = System.BitConverter.ToUInt16(data, (position + 2));
                            position += (choiceCount * 2 + 6);
                            break;
                        default:
                            position += 4;
                            break;
                    }
                    break;
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    position += 3;
                    break;
                case 31:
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
                case 35:
                case 67:
                case 99:
                    // The stored 16-bit value is one-based, so a stored 3 looks up key 2 in names.
                    // A Hashtable indexer yields null for a missing key, so an absent entry just
                    // lets the scan go on. A stored 0 looks up key -1.
                    nameIndex = System.BitConverter.ToUInt16(data, (position + 1)) - 1;
                    if (names[nameIndex] != null)
                    {
                        return true;
                    }
                    position += 5;
                    break;
                case 36:
                case 68:
                case 100:
                    // Plain single-cell references are only compared when checkLocal is set.
                    // Otherwise they are skipped like any other token.
                    if (checkLocal)
                    {
                        firstRow = System.BitConverter.ToUInt16(data, (position + 1));
                        firstColumn = data[(position + 3)];
                        if (firstRow == row && firstColumn == column)
                        {
                            return true;
                        }
                    }
                    position += 5;
                    break;
                case 37:
                case 69:
                case 101:
                    if (checkLocal)
                    {
                        firstRow = System.BitConverter.ToUInt16(data, (position + 1));
                        lastRow = System.BitConverter.ToUInt16(data, (position + 3));
                        firstColumn = data[(position + 5)];
                        lastColumn = data[(position + 7)];
                        // The bounds are inclusive on both ends. For example, rows 2 to 5 and
                        // columns 1 to 3 hold row 4 column 2, so that case returns true, while
                        // column 4 would not match.
                        if (firstRow <= row && row <= lastRow && firstColumn <= column && column <= lastColumn)
                        {
                            return true;
                        }
                    }
                    position += 9;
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
                    position += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                case 42:
                case 74:
                case 106:
                    position += 5;
                    break;
                case 43:
                case 75:
                case 107:
                    position += 9;
                    break;
                case 44:
                case 76:
                case 108:
                    if (checkLocal)
                    {
                        // Unlike cases 36 and 37, row and column here are resolved by
                        // ReferenceFormatter from baseRow and baseColumn. The one byte at +4 is
                        // passed to both the row call and the column call.
                        firstRow = ReferenceFormatter.axto(data, (position + 1), baseRow, data[(position + 4)]);
                        firstColumn = ReferenceFormatter.axtn(data, (position + 3), baseColumn, data[(position + 4)]);
                        if (firstRow == row && firstColumn == column)
                        {
                            return true;
                        }
                    }
                    position += 5;
                    break;
                case 45:
                case 77:
                case 109:
                    if (checkLocal)
                    {
                        // For the range form, the byte at +6 goes with the first row and column
                        // and the byte at +8 with the last. The resolved values then get the same
                        // inclusive bounds test as case 37.
                        firstRow = ReferenceFormatter.axto(data, (position + 1), baseRow, data[(position + 6)]);
                        lastRow = ReferenceFormatter.axto(data, (position + 3), baseRow, data[(position + 8)]);
                        firstColumn = ReferenceFormatter.axtn(data, (position + 5), baseColumn, data[(position + 6)]);
                        lastColumn = ReferenceFormatter.axtn(data, (position + 7), baseColumn, data[(position + 8)]);
                        if (firstRow <= row && row <= lastRow && firstColumn <= column && column <= lastColumn)
                        {
                            return true;
                        }
                    }
                    position += 9;
                    break;
                case 57:
                case 89:
                case 121:
                    // This sheet-qualified form is skipped unchecked here, though ValidateTokens
                    // tests its sheet.
                    position += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    // Sheet-qualified references are tested whatever checkLocal says. Only the
                    // sheet number at +1 gates them, and the row and column are read only when it
                    // equals sheetIndex.
                    referenceSheet = System.BitConverter.ToUInt16(data, (position + 1));
                    if (referenceSheet == sheetIndex)
                    {
                        firstRow = System.BitConverter.ToUInt16(data, (position + 3));
                        firstColumn = data[(position + 5)];
                        if (firstRow == row && firstColumn == column)
                        {
                            return true;
                        }
                    }
                    position += 7;
                    break;
                case 59:
                case 91:
                case 123:
                    // The range form has the same layout as case 37, shifted by the two-byte sheet
                    // number: rows at +3 and +5, and one-byte columns at +7 and +9.
                    referenceSheet = System.BitConverter.ToUInt16(data, (position + 1));
                    if (referenceSheet == sheetIndex)
                    {
                        firstRow = System.BitConverter.ToUInt16(data, (position + 3));
                        lastRow = System.BitConverter.ToUInt16(data, (position + 5));
                        firstColumn = data[(position + 7)];
                        lastColumn = data[(position + 9)];
                        if (firstRow <= row && row <= lastRow && firstColumn <= column && column <= lastColumn)
                        {
                            return true;
                        }
                    }
                    position += 11;
                    break;
                case 60:
                case 92:
                case 124:
                    position += 7;
                    break;
                case 61:
                case 93:
                case 125:
                    position += 11;
                    break;
                // With an unknown token the size of what follows can't be known, so the scan stops
                // and reports no hit rather than read on.
                default:
                    return false;
            }
        }
        // The run was consumed without any token matching.
        return false;
    }

    /// <summary>
    /// Walks the same token layout as TryParseSection with the same skip sizes but no cell tests.
    /// It returns true as soon as a sheet-qualified token's sheet number, mapped through
    /// context.tcx().mef, does not compare equal by == to context.tdb(). It returns false when the
    /// run ends or on an unknown token, with no grid lookup or recursion.
    /// </summary>
    internal static bool ValidateTokens(byte[] data, int offset, int end, SheetContext3 context)
    {
        int position;
        int referenceSheet;
        ushort choiceCount;
        byte length;
        byte token;
        byte attributeType;
        // An offset of -1 selects the length-prefixed form, as in TryParseSection: tokens start at
        // 2 and end is the first 16-bit word plus 2.
        position = offset;
        if (position == -1)
        {
            position = 2;
            end = System.BitConverter.ToUInt16(data, 0) + 2;
        }
        referenceSheet = 0;
        // If a token's operands run past the array, the indexing or BitConverter read throws. This
        // holds in both methods.
        while (position < end)
        {
            token = data[position];
            switch (token)
            {
                // Here this token is skipped by its five bytes without asking any grid, so bytes
                // it refers to elsewhere are never checked by this method.
                case 1:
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
                // Same counted-run skip as in TryParseSection, doubling the width of each unit
                // when the byte at +2 is nonzero.
                case 23:
                    length = data[(position + 1)];
                    if (data[position + 2] != 0)
                    {
                        position += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        position += (ushort)(length + 3);
                    }
                    break;
                case 24:
                    if (data[position + 1] == 25)
                    {
                        position += 14;
                    }
                    else if (data[position + 1] == 29)
                    {
                        position += 6;
                    }
                    else
                    {
                        position++;
                    }
                    break;
                case 25:
                    attributeType = data[(position + 1)];
                    switch (attributeType)
                    {
                        // The skip is 2*count+6 bytes, matching the rule TryParseSection follows
                        // for attribute type 4.
                        case 4:
                            choiceCount = System.BitConverter.ToUInt16(data, (position + 2));
                            position += (choiceCount * 2 + 6);
                            break;
                        default:
                            position += 4;
                            break;
                    }
                    break;
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    position += 3;
                    break;
                case 31:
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
                case 35:
                case 67:
                case 99:
                    position += 5;
                    break;
                // Sizes of the reference tokens are kept identical to TryParseSection so both
                // methods step through a run in lockstep.
                case 36:
                case 68:
                case 100:
                    position += 5;
                    break;
                case 37:
                case 69:
                case 101:
                    position += 9;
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
                    position += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                case 42:
                case 74:
                case 106:
                    position += 5;
                    break;
                case 43:
                case 75:
                case 107:
                    position += 9;
                    break;
                case 44:
                case 76:
                case 108:
                    position += 5;
                    break;
                case 45:
                case 77:
                case 109:
                    position += 9;
                    break;
                case 57:
                case 89:
                case 121:
                    // All five sheet-qualified families, 57 through 61 and their 89 and 121
                    // variants, run the same test before skipping. Only the skip differs: 7 bytes
                    // for 57, 58 and 60, and 11 for 59 and 61.
                    referenceSheet = System.BitConverter.ToUInt16(data, (position + 1));
                    // The == here may be reference or overloaded equality, depending on the types
                    // tcx().mef and tdb return. A single mismatch anywhere in the run is enough to
                    // return true.
                    if (!(context.tcx().mef(referenceSheet) == context.tdb()))
                    {
                        return true;
                    }
                    position += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    referenceSheet = System.BitConverter.ToUInt16(data, (position + 1));
                    if (!(context.tcx().mef(referenceSheet) == context.tdb()))
                    {
                        return true;
                    }
                    position += 7;
                    break;
                case 59:
                case 91:
                case 123:
                    referenceSheet = System.BitConverter.ToUInt16(data, (position + 1));
                    if (!(context.tcx().mef(referenceSheet) == context.tdb()))
                    {
                        return true;
                    }
                    position += 11;
                    break;
                case 60:
                case 92:
                case 124:
                    referenceSheet = System.BitConverter.ToUInt16(data, (position + 1));
                    if (!(context.tcx().mef(referenceSheet) == context.tdb()))
                    {
                        return true;
                    }
                    position += 7;
                    break;
                case 61:
                case 93:
                case 125:
                    referenceSheet = System.BitConverter.ToUInt16(data, (position + 1));
                    if (!(context.tcx().mef(referenceSheet) == context.tdb()))
                    {
                        return true;
                    }
                    position += 11;
                    break;
                // An unknown token ends the walk with false, so bytes after it are never inspected
                // for sheet mismatches.
                default:
                    return false;
            }
        }
        // Every token was walked and each sheet-qualified one compared equal.
        return false;
    }
}
