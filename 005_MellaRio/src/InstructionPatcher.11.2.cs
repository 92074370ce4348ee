/*
 * Walks a length-prefixed stream of one-byte token codes, skipping each token by a size that is
 * either fixed by its code or read from its own bytes, and reports whether any token meets a
 * condition. ScanRecords looks for three kinds of match: a name token whose index has an entry in
 * a table, a cell token at a given row and column, or a range token covering that row and column.
 * ScanRecords can also follow one token into a byte array taken from a cell found in the workbook.
 * ScanEntries looks for a sheet-qualified token whose sheet resolves to a different index than the
 * row collection's own sheet. Both return false on any code they do not list, so each switch's
 * size table must cover every code the stream can hold.
 */
using System;
using System.Collections;

internal partial class InstructionPatcher
{
    /// <summary>
    /// Returns true at the first matching token and false when it reaches end or meets an unknown
    /// code. checkReferences gates only the plain and relative cell and range tokens; name tokens
    /// and sheet-qualified tokens are tested whatever its value. A start of -1 means the array
    /// begins with its own two-byte length.
    /// </summary>
    internal static bool ScanRecords(int baseRow, int baseColumn, byte[] data, int start, int end, int row, int column, int sheetIndex, Workbook2 workbook, bool checkReferences, Hashtable names)
    {
        int sheet = 0;
        int firstRow = 0;
        int firstColumn = 0;
        int lastRow = 0;
        int lastColumn = 0;
        int nameIndex = 0;
        byte stringLength = 0;
        byte attribute = 0;
        ushort jumpSize;
        bool followedSharedFormula = false;
        // Called before the first array is scanned and again after switching to a cell's bytes, so
        // each array is scanned from a fresh workbook state.
        workbook.ResetState();
        int pos = start;
        // The first two bytes hold the token length as a little-endian word, and scanning starts
        // after them. For example, a prefix of 10 gives pos 2 and end 12, so bytes 2 through 11
        // are scanned.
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
                // Reads a row word at pos+1 and a column byte at pos+3, then scans that cell's
                // token bytes in place of the current array.
                case 0x01:
                    {
                        // Only the first such token is followed. Any later one, including one
                        // inside the cell's own bytes, is skipped as 5 bytes, so the scan cannot
                        // bounce between cells.
                        if (followedSharedFormula)
                        {
                            pos += 5;
                            break;
                        }
                        firstRow = BitConverter.ToUInt16(data, pos + 1);
                        firstColumn = data[pos + 3];
                        Cell3 cell = workbook.FindCell(firstRow, firstColumn);
                        // When the workbook has no cell at that position, the token is skipped and
                        // the scan goes on in the current array.
                        if (cell == null)
                        {
                            pos += 5;
                            break;
                        }
                        BlockBody body = cell.Items();
                        // The current array is dropped, and pos and end are reset from the new
                        // array's length prefix. Tokens after this one in the original array are
                        // never scanned.
                        data = body.ToArray();
                        followedSharedFormula = true;
                        workbook.ResetState();
                        pos = 2;
                        end = BitConverter.ToUInt16(data, 0) + 2;
                        break;
                    }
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
                    pos++;
                    break;
                // The size depends on the length byte and a flag byte. With length 5, a nonzero
                // flag gives 5 * 2 + 3 = 13 bytes and a zero flag gives 5 + 3 = 8 bytes.
                case 0x17:
                    stringLength = data[pos + 1];
                    if (data[pos + 2] != 0)
                    {
                        pos += (ushort)(stringLength * 2 + 3);
                    }
                    else
                    {
                        pos += (ushort)(stringLength + 3);
                    }
                    break;
                // The byte after the code selects the advance: 14 bytes for 25, 6 bytes for 29,
                // otherwise only the code byte.
                case 0x18:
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
                case 0x19:
                    attribute = data[pos + 1];
                    // Only attribute 0x04 carries a variable-length tail: a count in the next two
                    // bytes, then count + 1 two-byte offsets, so jumpSize 6 advances 18. Every
                    // other attribute advances a fixed 4 bytes.
                    if (attribute == 0x04)
                    {
                        jumpSize = BitConverter.ToUInt16(data, pos + 2);
                        pos += jumpSize * 2 + 6;
                    }
                    else
                    {
                        pos += 4;
                    }
                    break;
                case 0x1C:
                case 0x1D:
                    pos += 2;
                    break;
                case 0x1E:
                case 0x21:
                case 0x41:
                case 0x61:
                    pos += 3;
                    break;
                // Covers the code byte plus eight data bytes.
                case 0x1F:
                    pos += 9;
                    break;
                case 0x20:
                case 0x40:
                case 0x60:
                    pos += 8;
                    break;
                case 0x22:
                case 0x42:
                case 0x62:
                    pos += 4;
                    break;
                case 0x23:
                case 0x43:
                case 0x63:
                    // The stored index is one-based, so a stored 3 looks up key 2. Hashtable
                    // returns null for an absent key, so an index with no entry simply continues
                    // the scan. Only entries stored under boxed int keys can match.
                    nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
                    if (names[nameIndex] != null)
                    {
                        return true;
                    }
                    pos += 5;
                    break;
                case 0x24:
                case 0x44:
                case 0x64:
                    // With checkReferences off, the token is still skipped by its full 5 bytes so
                    // that the stream stays aligned.
                    if (checkReferences)
                    {
                        firstRow = BitConverter.ToUInt16(data, pos + 1);
                        firstColumn = data[pos + 3];
                        if (firstRow == row && firstColumn == column)
                        {
                            return true;
                        }
                    }
                    pos += 5;
                    break;
                case 0x25:
                case 0x45:
                case 0x65:
                    // Inclusive bounds. For rows 2..5 and columns 1..3, a target of row 4, column
                    // 2 matches, while row 6 does not.
                    if (checkReferences)
                    {
                        firstRow = BitConverter.ToUInt16(data, pos + 1);
                        lastRow = BitConverter.ToUInt16(data, pos + 3);
                        firstColumn = data[pos + 5];
                        // Rows are read as words at pos+1 and pos+3, but columns are read as
                        // single bytes at pos+5 and pos+7, so each column field spans two bytes of
                        // which only the first is read.
                        lastColumn = data[pos + 7];
                        if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
                        {
                            return true;
                        }
                    }
                    pos += 9;
                    break;
                case 0x26:
                case 0x46:
                case 0x66:
                case 0x27:
                case 0x47:
                case 0x67:
                case 0x28:
                case 0x48:
                case 0x68:
                    pos += 7;
                    break;
                case 0x29:
                case 0x49:
                case 0x69:
                    pos += 3;
                    break;
                case 0x2A:
                case 0x4A:
                case 0x6A:
                    pos += 5;
                    break;
                case 0x2B:
                case 0x4B:
                case 0x6B:
                    pos += 9;
                    break;
                case 0x2C:
                case 0x4C:
                case 0x6C:
                    // The row and column are read with ExternalReferenceFormatter, passing baseRow
                    // or baseColumn and the byte at pos+4. That byte is the second byte of the
                    // column field and decides how the stored values combine with the base before
                    // comparing.
                    if (checkReferences)
                    {
                        firstRow = ExternalReferenceFormatter.ReadWordVariant(data, pos + 1, baseRow, data[pos + 4]);
                        firstColumn = ExternalReferenceFormatter.ReadByteVariant(data, pos + 3, baseColumn, data[pos + 4]);
                        if (firstRow == row && firstColumn == column)
                        {
                            return true;
                        }
                    }
                    pos += 5;
                    break;
                case 0x2D:
                case 0x4D:
                case 0x6D:
                    // Same layout as the area token above. The byte at pos+6 goes with the first
                    // row and column, and the byte at pos+8 goes with the last ones.
                    if (checkReferences)
                    {
                        firstRow = ExternalReferenceFormatter.ReadWordVariant(data, pos + 1, baseRow, data[pos + 6]);
                        lastRow = ExternalReferenceFormatter.ReadWordVariant(data, pos + 3, baseRow, data[pos + 8]);
                        firstColumn = ExternalReferenceFormatter.ReadByteVariant(data, pos + 5, baseColumn, data[pos + 6]);
                        lastColumn = ExternalReferenceFormatter.ReadByteVariant(data, pos + 7, baseColumn, data[pos + 8]);
                        if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
                        {
                            return true;
                        }
                    }
                    pos += 9;
                    break;
                case 0x39:
                case 0x59:
                case 0x79:
                    pos += 7;
                    break;
                case 0x3A:
                case 0x5A:
                case 0x7A:
                    // Sheet-qualified cell: the sheet word at pos+1 must equal sheetIndex before
                    // the row word at pos+3 and the column byte at pos+5 are compared. This runs
                    // even when checkReferences is false.
                    sheet = BitConverter.ToUInt16(data, pos + 1);
                    if (sheet == sheetIndex)
                    {
                        firstRow = BitConverter.ToUInt16(data, pos + 3);
                        firstColumn = data[pos + 5];
                        if (firstRow == row && firstColumn == column)
                        {
                            return true;
                        }
                    }
                    pos += 7;
                    break;
                case 0x3B:
                case 0x5B:
                case 0x7B:
                    // Sheet-qualified range of 11 bytes: the sheet word, then two row words, then
                    // two column bytes at pos+7 and pos+9, tested with inclusive bounds.
                    sheet = BitConverter.ToUInt16(data, pos + 1);
                    if (sheet == sheetIndex)
                    {
                        firstRow = BitConverter.ToUInt16(data, pos + 3);
                        lastRow = BitConverter.ToUInt16(data, pos + 5);
                        firstColumn = data[pos + 7];
                        lastColumn = data[pos + 9];
                        if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
                        {
                            return true;
                        }
                    }
                    pos += 11;
                    break;
                case 0x3C:
                case 0x5C:
                case 0x7C:
                    pos += 7;
                    break;
                case 0x3D:
                case 0x5D:
                case 0x7D:
                    pos += 11;
                    break;
                // An unknown code has no known size, so the scan cannot continue and reports no
                // match.
                default:
                    return false;
            }
        }
        // Reached only when every token up to end was skipped without a match.
        return false;
    }

    /// <summary>
    /// Uses the same token sizes as ScanRecords but tests only sheet-qualified tokens. Returns true
    /// when one of them points at a different sheet than rows.GetSheetIndex(). A start of -1 again
    /// means the array carries its own two-byte length prefix.
    /// </summary>
    internal static bool ScanEntries(byte[] data, int start, int end, RowCollection rows)
    {
        int sheet = 0;
        byte stringLength = 0;
        byte attribute = 0;
        ushort jumpSize;
        int pos = start;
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
                // Unlike ScanRecords, this token is never followed into a cell; it is always
                // skipped as 5 bytes.
                case 0x01:
                    pos += 5;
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
                    pos++;
                    break;
                case 0x17:
                    stringLength = data[pos + 1];
                    // Same string sizing as in ScanRecords: the length doubles when the flag byte
                    // is nonzero.
                    if (data[pos + 2] != 0)
                    {
                        pos += (ushort)(stringLength * 2 + 3);
                    }
                    else
                    {
                        pos += (ushort)(stringLength + 3);
                    }
                    break;
                case 0x18:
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
                case 0x19:
                    attribute = data[pos + 1];
                    // Same jump-table sizing as in ScanRecords: count * 2 + 6 bytes for attribute
                    // 0x04, otherwise 4 bytes.
                    if (attribute == 0x04)
                    {
                        jumpSize = BitConverter.ToUInt16(data, pos + 2);
                        pos += jumpSize * 2 + 6;
                    }
                    else
                    {
                        pos += 4;
                    }
                    break;
                case 0x1C:
                case 0x1D:
                    pos += 2;
                    break;
                case 0x1E:
                case 0x21:
                case 0x41:
                case 0x61:
                    pos += 3;
                    break;
                case 0x1F:
                    pos += 9;
                    break;
                case 0x20:
                case 0x40:
                case 0x60:
                    pos += 8;
                    break;
                case 0x22:
                case 0x42:
                case 0x62:
                    pos += 4;
                    break;
                case 0x23:
                case 0x43:
                case 0x63:
                    pos += 5;
                    break;
                case 0x24:
                case 0x44:
                case 0x64:
                    pos += 5;
                    break;
                case 0x25:
                case 0x45:
                case 0x65:
                    pos += 9;
                    break;
                case 0x26:
                case 0x46:
                case 0x66:
                case 0x27:
                case 0x47:
                case 0x67:
                case 0x28:
                case 0x48:
                case 0x68:
                    pos += 7;
                    break;
                case 0x29:
                case 0x49:
                case 0x69:
                    pos += 3;
                    break;
                case 0x2A:
                case 0x4A:
                case 0x6A:
                    pos += 5;
                    break;
                case 0x2B:
                case 0x4B:
                case 0x6B:
                    pos += 9;
                    break;
                case 0x2C:
                case 0x4C:
                case 0x6C:
                    pos += 5;
                    break;
                case 0x2D:
                case 0x4D:
                case 0x6D:
                    pos += 9;
                    break;
                // Each sheet-qualified family reads a sheet word at pos+1 and maps it to a sheet
                // index through rows.GetExternSheets(). A result different from the collection's
                // own sheet index ends the scan with true.
                case 0x39:
                case 0x59:
                case 0x79:
                    sheet = BitConverter.ToUInt16(data, pos + 1);
                    if (rows.GetExternSheets().GetSheetIndex(sheet) != rows.GetSheetIndex())
                    {
                        return true;
                    }
                    pos += 7;
                    break;
                case 0x3A:
                case 0x5A:
                case 0x7A:
                    sheet = BitConverter.ToUInt16(data, pos + 1);
                    if (rows.GetExternSheets().GetSheetIndex(sheet) != rows.GetSheetIndex())
                    {
                        return true;
                    }
                    pos += 7;
                    break;
                // These sheet-qualified tokens run 11 bytes, while the families at 0x39, 0x3A and
                // 0x3C run 7 bytes.
                case 0x3B:
                case 0x5B:
                case 0x7B:
                    sheet = BitConverter.ToUInt16(data, pos + 1);
                    if (rows.GetExternSheets().GetSheetIndex(sheet) != rows.GetSheetIndex())
                    {
                        return true;
                    }
                    pos += 11;
                    break;
                case 0x3C:
                case 0x5C:
                case 0x7C:
                    sheet = BitConverter.ToUInt16(data, pos + 1);
                    if (rows.GetExternSheets().GetSheetIndex(sheet) != rows.GetSheetIndex())
                    {
                        return true;
                    }
                    pos += 7;
                    break;
                case 0x3D:
                case 0x5D:
                case 0x7D:
                    sheet = BitConverter.ToUInt16(data, pos + 1);
                    if (rows.GetExternSheets().GetSheetIndex(sheet) != rows.GetSheetIndex())
                    {
                        return true;
                    }
                    pos += 11;
                    break;
                // As in ScanRecords, an unknown code stops the scan with false.
                default:
                    return false;
            }
        }
        return false;
    }
}
