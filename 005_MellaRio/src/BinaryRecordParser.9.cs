/*
 * Walks a packed token stream of cell references, reports every cell and range it names to a
 * RecordSink2, and follows named entries into their own token streams. ReadRecords is entered
 * either with a start/end window or, with start -1, at a stream whose first four bytes hold its
 * length. It then steps token by token, skipping tokens it does not report by their fixed or
 * counted width. Name tokens and cell-redirect tokens recurse with the same grid, context and
 * sink, and a per-thread set of the name indexes being expanded stops self-referring names from
 * looping. Every return path yields false, so results reach the caller only through the sink.
 */
using System;
using System.Collections.Generic;

internal partial class BinaryRecordParser
{
    /// <summary>
    /// One set per thread, so concurrent walks never share in-progress names; it is created lazily
    /// inside ReadRecords because a field initializer on a ThreadStatic field runs for only one
    /// thread.
    /// </summary>
    [ThreadStatic]
    private static HashSet<int> activeNameIndexes;

    /// <summary>
    /// baseRow and baseColumn anchor the relative tokens; isExternal, bookName and sheetName are
    /// copied into each RecordEntry, and isExternal also turns off name expansion.
    /// </summary>
    internal static bool ReadRecords(byte[] data, int start, int end, int baseRow, int baseColumn, SheetContext3 context, CellGrid grid, RecordSink2 sink, bool isExternal, string bookName, string sheetName)
    {
        int pos = start;
        // -1 means data is a whole stream: a 32-bit length at offset 0 followed by that many token
        // bytes, so a length of 10 gives pos 4 and end 14.
        if (pos == -1)
        {
            pos = 4;
            // A stream of four or fewer bytes holds no tokens.
            if (data.Length <= 4)
            {
                return false;
            }
            end = BitConverter.ToInt32(data, 0) + pos;
        }

        int refIndex = 0;
        int sheetIndex = -1;
        int bookIndex = -1;
        int row = 0;
        int column = 0;
        int lastRow = 0;
        int lastColumn = 0;
        RecordEntry entry = null;

        CellValue8 cell;
        BlobBuffer buffer;
        int count;
        ushort length;
        int nameIndex;
        Formula3 formula;
        byte[] nameData;
        int externalNameIndex;
        PathValue externalBook;
        string[] externalSheets;
        DefinedName definedName;
        string targetSheet;
        byte attribute;

        // pos must land exactly on each token's first byte; every case advances by that token's
        // full width, so one wrong width would misread every later token.
        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
            case 1:
                // If the grid has a cell at this row and column, that cell's stream replaces the
                // rest of this one: the call returns at once and later tokens here are never read.
                row = BitConverter.ToInt32(data, pos + 1);
                column = ExternalReferenceFormatter.ReadUInt14(data, pos + 5);
                cell = grid.agpy(row, column);
                if (cell != null)
                {
                    buffer = cell.ucb();
                    data = buffer.aeej();
                    return ReadRecords(data, -1, -1, baseRow, baseColumn, context, grid, sink, isExternal, bookName, sheetName);
                }
                pos += 7;
                break;
            case 2:
                pos += 7;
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
                // One-byte tokens with no payload.
                pos++;
                break;
            case 23:
                // A 16-bit count of two-byte units follows the token; with its 3-byte header,
                // count 5 skips 13 bytes.
                count = BitConverter.ToUInt16(data, pos + 1);
                pos += count * 2 + 3;
                break;
            case 24:
                // The byte after token 24 picks the width: 14 when it is 25, 6 when it is 29,
                // otherwise just the token byte.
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
            case 25:
                attribute = data[pos + 1];
                // Attribute 4 carries a 16-bit count of two-byte entries after six header bytes,
                // so count 3 skips 12 bytes; any other attribute is 4 bytes.
                if (attribute == 4)
                {
                    length = BitConverter.ToUInt16(data, pos + 2);
                    pos += length * 2 + 6;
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
                pos += 15;
                break;
            case 34:
            case 66:
            case 98:
                pos += 4;
                break;
            case 35:
            case 67:
            case 99:
                // Names are expanded only outside external streams, so a name reached through an
                // external book never pulls in further names.
                if (!isExternal)
                {
                    // The stored index is one-based, so 1 becomes entry 0.
                    nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
                    formula = context.tbx().qpo(nameIndex);
                    nameData = formula.aaeb();
                    if (activeNameIndexes == null)
                    {
                        activeNameIndexes = new HashSet<int>();
                    }
                    // Add fails while the same name is already being expanded higher in this call
                    // chain, which stops a name that refers to itself; the finally block lets
                    // later sibling references to that name expand again, even if the inner walk
                    // throws.
                    if (nameData != null && activeNameIndexes.Add(nameIndex))
                    {
                        try
                        {
                            ReadRecords(nameData, -1, -1, baseRow, baseColumn, context, grid, sink, isExternal, bookName, sheetName);
                        }
                        finally
                        {
                            activeNameIndexes.Remove(nameIndex);
                        }
                    }
                }
                pos += 5;
                break;
            case 36:
            case 68:
            case 100:
                // Absolute single cell: a 32-bit row at +1 and a column at +5, 7 bytes in all.
                row = BitConverter.ToInt32(data, pos + 1);
                column = ExternalReferenceFormatter.ReadUInt14(data, pos + 5);
                entry = new RecordEntry(isExternal, bookName, sheetName, row, column);
                sink.tkd(entry);
                pos += 7;
                break;
            case 37:
            case 69:
            case 101:
                // Absolute range: first and last rows as 32-bit values, then first and last
                // columns, 13 bytes in all.
                row = BitConverter.ToInt32(data, pos + 1);
                lastRow = BitConverter.ToInt32(data, pos + 5);
                column = ExternalReferenceFormatter.ReadUInt14(data, pos + 9);
                lastColumn = ExternalReferenceFormatter.ReadUInt14(data, pos + 11);
                entry = new RecordEntry(isExternal, bookName, sheetName, row, column, lastRow, lastColumn);
                sink.tkd(entry);
                pos += 13;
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
                // Tokens with these codes are stepped over without being reported.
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
                pos += 7;
                break;
            case 43:
            case 75:
            case 107:
                pos += 13;
                break;
            case 44:
            case 76:
            case 108:
                // Relative cell: row and column are resolved against baseRow and baseColumn, and
                // both readers take the byte at +6 as their flag.
                row = ExternalReferenceFormatter.ReadPackedInt20(data, pos + 1, baseRow, data[pos + 6]);
                column = ExternalReferenceFormatter.ReadPackedUInt14(data, pos + 5, baseColumn, data[pos + 6]);
                entry = new RecordEntry(isExternal, bookName, sheetName, row, column);
                sink.tkd(entry);
                pos += 7;
                break;
            case 45:
            case 77:
            case 109:
                // Relative range: the byte at +10 governs the first row and column, and the byte
                // at +12 the last ones.
                row = ExternalReferenceFormatter.ReadPackedInt20(data, pos + 1, baseRow, data[pos + 10]);
                lastRow = ExternalReferenceFormatter.ReadPackedInt20(data, pos + 5, baseRow, data[pos + 12]);
                column = ExternalReferenceFormatter.ReadPackedUInt14(data, pos + 9, baseColumn, data[pos + 10]);
                lastColumn = ExternalReferenceFormatter.ReadPackedUInt14(data, pos + 11, baseColumn, data[pos + 12]);
                entry = new RecordEntry(isExternal, bookName, sheetName, row, column, lastRow, lastColumn);
                sink.tkd(entry);
                pos += 13;
                break;
            case 57:
            case 89:
            case 121:
                if (!isExternal)
                {
                    // refIndex is looked up twice, once for the book and once for the sheet; only
                    // the book is used for a name.
                    refIndex = BitConverter.ToUInt16(data, pos + 1);
                    bookIndex = context.tcx().mef(refIndex);
                    sheetIndex = context.tcx().meh(refIndex);
                    // A one-based index into the external book's entries.
                    externalNameIndex = BitConverter.ToUInt16(data, pos + 3) - 1;
                    externalBook = context.tdq().ajxz(bookIndex);
                    definedName = (DefinedName)externalBook.Entries()[externalNameIndex];
                    // With isExternal set to true, the recursion reports the name's references
                    // under the external book's normalized name, while sheetName is passed on
                    // unchanged.
                    ReadRecords(definedName.axud(), -1, -1, baseRow, baseColumn, context, grid, sink, true, externalBook.NormalizedValue(), sheetName);
                }
                pos += 7;
                break;
            case 58:
            case 90:
            case 122:
                refIndex = BitConverter.ToUInt16(data, pos + 1);
                bookIndex = context.tcx().mef(refIndex);
                sheetIndex = context.tcx().meh(refIndex);
                row = BitConverter.ToInt32(data, pos + 3);
                column = ExternalReferenceFormatter.ReadUInt14(data, pos + 7);
                // A reference into the book matching context.tdb() is reported by its local sheet
                // name. Anything else, including every reference met while walking an external
                // stream, is resolved through the external book's sheet list.
                if (!isExternal && bookIndex == context.tdb())
                {
                    // Out-of-range sheet indexes, including negative ones, are dropped without
                    // being reported.
                    if (sheetIndex >= 0 && sheetIndex < context.Count)
                    {
                        targetSheet = context.tco(sheetIndex).lns();
                        entry = new RecordEntry(false, bookName, targetSheet, row, column);
                        sink.tkd(entry);
                    }
                }
                else
                {
                    externalBook = context.tdq().ajxz(bookIndex);
                    externalSheets = externalBook.Segments();
                    // A book with no sheet list, or an index past the end of that list, reports
                    // nothing.
                    if (externalSheets != null && sheetIndex >= 0 && sheetIndex < externalSheets.Length)
                    {
                        targetSheet = externalSheets[sheetIndex];
                        entry = new RecordEntry(true, externalBook.NormalizedValue(), targetSheet, row, column);
                        sink.tkd(entry);
                    }
                }
                // 9 bytes in all: the token, a 16-bit refIndex, a 32-bit row and a 16-bit column.
                pos += 9;
                break;
            case 59:
            case 91:
            case 123:
                refIndex = BitConverter.ToUInt16(data, pos + 1);
                bookIndex = context.tcx().mef(refIndex);
                sheetIndex = context.tcx().meh(refIndex);
                row = BitConverter.ToInt32(data, pos + 3);
                lastRow = BitConverter.ToInt32(data, pos + 7);
                column = ExternalReferenceFormatter.ReadUInt14(data, pos + 11);
                lastColumn = ExternalReferenceFormatter.ReadUInt14(data, pos + 13);
                // Same routing as the single-cell case, for a range with 32-bit rows at +3 and +7
                // and columns at +11 and +13, 15 bytes in all.
                if (!isExternal && bookIndex == context.tdb())
                {
                    if (sheetIndex >= 0 && sheetIndex < context.Count)
                    {
                        targetSheet = context.tco(sheetIndex).lns();
                        entry = new RecordEntry(false, bookName, targetSheet, row, column, lastRow, lastColumn);
                        sink.tkd(entry);
                    }
                }
                else
                {
                    externalBook = context.tdq().ajxz(bookIndex);
                    externalSheets = context.tdq().ajxz(bookIndex).Segments();
                    if (externalSheets != null && sheetIndex >= 0 && sheetIndex < externalSheets.Length)
                    {
                        targetSheet = externalSheets[sheetIndex];
                        entry = new RecordEntry(true, externalBook.NormalizedValue(), targetSheet, row, column, lastRow, lastColumn);
                        sink.tkd(entry);
                    }
                }
                pos += 15;
                break;
            case 60:
            case 92:
            case 124:
                // Skipped without being reported.
                pos += 9;
                break;
            case 61:
            case 93:
            case 125:
                pos += 15;
                break;
            default:
                // An unknown code stops the walk, since its width cannot be known.
                return false;
            }
        }
        // Reached once every token up to end has been consumed.
        return false;
    }
}
