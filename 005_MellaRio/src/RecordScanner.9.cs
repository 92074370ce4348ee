/*
 * Walks a byte buffer of one-byte tokens, each followed by a fixed or length-prefixed operand, and
 * reports every cell or range reference it finds to an EntrySink as a RecordEntry3. Some tokens
 * redirect the walk into other buffers: a table cell's payload, a nested record from the context,
 * or a name in another book. In those cases the method recurses with the same sink and base
 * position. A shared visiting set blocks cycles across those jumps, and an unknown token byte ends
 * the walk.
 */
using System;
using System.Collections.Generic;

internal partial class RecordScanner
{
    internal static bool DecodeRecords(byte[] data, int start, int end, int baseRow, int baseColumn, WorkbookContext2 context, BlockTable table, EntrySink sink, bool isExternal, string bookName, string sheetName)
    {
        // Entry point: each top-level scan starts with an empty visiting set, so cycle detection
        // covers only the jumps made within this one call tree.
        return DecodeRecords(data, start, end, baseRow, baseColumn, context, table, sink, isExternal, bookName, sheetName, new HashSet<object>());
    }

    private static bool DecodeRecords(byte[] data, int start, int end, int baseRow, int baseColumn, WorkbookContext2 context, BlockTable table, EntrySink sink, bool isExternal, string bookName, string sheetName, HashSet<object> visiting)
    {
        // A start of -1 means the buffer begins with a 4-byte Int32 length prefix read by
        // BitConverter, so tokens start at offset 4 and end becomes that length plus 4; for
        // example, a prefix of 20 gives end 24.
        int position = start;
        if (position == -1)
        {
            position = 4;
            if (data.Length <= 4)
            {
                return false;
            }
            end = BitConverter.ToInt32(data, 0) + position;
        }
        // Clamps end so that a length prefix longer than the buffer cannot push the loop past the
        // array.
        if (end > data.Length)
        {
            end = data.Length;
        }
        // These locals are overwritten by the tokens that carry them and are only used within the
        // current token's case.
        int sheetIndex = -1;
        int bookIndex = -1;
        int row = 0;
        int column = 0;
        int lastRow = 0;
        int lastColumn = 0;
        RecordEntry3 entry;
        while (position < end)
        {
            // Each case advances position by its token's total width, counting the token byte
            // itself, so a wrong width misaligns every later token.
            byte token = data[position];
            switch (token)
            {
            case 1:
            {
                row = BitConverter.ToInt32(data, position + 1);
                column = ValueCodec.anue(data, position + 5);
                // If the table holds a cell at this position, the scan switches entirely to that
                // cell's payload and returns its result. Tokens after this one in the current
                // buffer are never read.
                Cell2 cell = table.afqo(row, column);
                if (cell != null)
                {
                    // Finding the cell already in the visiting set means the jump chain has looped
                    // back on itself, so the walk stops with false.
                    if (!visiting.Add(cell))
                    {
                        return false;
                    }
                    Payload payload = cell.tto();
                    data = payload.adft();
                    bool result = DecodeRecords(data, -1, -1, baseRow, baseColumn, context, table, sink, isExternal, bookName, sheetName, visiting);
                    // The cell is removed after the recursive call so the same cell can still be
                    // reached from another branch; only repeats along one chain are blocked.
                    visiting.Remove(cell);
                    return result;
                }
                position += 7;
                break;
            }
            case 2:
                position += 7;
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
                // Tokens 3 through 22 have no operand and take one byte each.
                position++;
                break;
            case 23:
            {
                // The token is followed by a UInt16 count of two-byte units. A count of 5 skips 1
                // + 2 + 10 = 13 bytes.
                int length = BitConverter.ToUInt16(data, position + 1);
                position += length * 2 + 3;
                break;
            }
            case 24:
                // The byte after the token picks the width: 25 gives 14 bytes, 29 gives 6, and any
                // other value gives just the token byte.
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
            {
                byte attributeType = data[position + 1];
                // Subtype 4 carries a UInt16 count of two-byte units after a 4-byte header. A
                // count of 3 skips 3 * 2 + 6 = 12 bytes; every other subtype is 4 bytes.
                if (attributeType == 4)
                {
                    ushort length = BitConverter.ToUInt16(data, position + 2);
                    position += length * 2 + 6;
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
                position += 15;
                break;
            case 34:
            case 66:
            case 98:
                position += 4;
                break;
            case 35:
            case 67:
            case 99:
                // Nested records are only followed in non-external scans; in external scans the
                // 5-byte token is skipped without resolving anything.
                if (!isExternal)
                {
                    // The stored index is one-based and is shifted to zero-based before the
                    // lookup.
                    int recordIndex = BitConverter.ToUInt16(data, position + 1) - 1;
                    CellRecord2 record = context.sth().qhr(recordIndex);
                    byte[] nested = record.zkf();
                    // A record with no bytes, or one already on the current chain, is skipped
                    // rather than failing. The recursive result is ignored, so the outer scan
                    // always continues.
                    if (nested != null && visiting.Add(record))
                    {
                        DecodeRecords(nested, -1, -1, baseRow, baseColumn, context, table, sink, isExternal, bookName, sheetName, visiting);
                        visiting.Remove(record);
                    }
                }
                position += 5;
                break;
            case 36:
            case 68:
            case 100:
                // Single reference: the row is an Int32 at +1 and the column is decoded by
                // ValueCodec.anue from +5, for a width of 7 bytes.
                row = BitConverter.ToInt32(data, position + 1);
                column = ValueCodec.anue(data, position + 5);
                entry = new RecordEntry3(isExternal, bookName, sheetName, row, column);
                sink.tbr(entry);
                position += 7;
                break;
            case 37:
            case 69:
            case 101:
                // Range reference: two Int32 rows at +1 and +5 and two columns at +9 and +11, for
                // a width of 13 bytes.
                row = BitConverter.ToInt32(data, position + 1);
                lastRow = BitConverter.ToInt32(data, position + 5);
                column = ValueCodec.anue(data, position + 9);
                lastColumn = ValueCodec.anue(data, position + 11);
                entry = new RecordEntry3(isExternal, bookName, sheetName, row, column, lastRow, lastColumn);
                sink.tbr(entry);
                position += 13;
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
                position += 7;
                break;
            case 43:
            case 75:
            case 107:
                position += 13;
                break;
            case 44:
            case 76:
            case 108:
                // Both coordinates are resolved against baseRow and baseColumn using the flag byte
                // at +6, which is shared by row and column.
                row = ValueCodec.anue(data, position + 1, baseRow, data[position + 6]);
                column = ValueCodec.anud(data, position + 5, baseColumn, data[position + 6]);
                entry = new RecordEntry3(isExternal, bookName, sheetName, row, column);
                sink.tbr(entry);
                position += 7;
                break;
            case 45:
            case 77:
            case 109:
                // The first corner uses the flag byte at +10 and the last corner uses the one at
                // +12; each flag is shared by that corner's row and column.
                row = ValueCodec.anue(data, position + 1, baseRow, data[position + 10]);
                lastRow = ValueCodec.anue(data, position + 5, baseRow, data[position + 12]);
                column = ValueCodec.anud(data, position + 9, baseColumn, data[position + 10]);
                lastColumn = ValueCodec.anud(data, position + 11, baseColumn, data[position + 12]);
                entry = new RecordEntry3(isExternal, bookName, sheetName, row, column, lastRow, lastColumn);
                sink.tbr(entry);
                position += 13;
                break;
            case 57:
            case 89:
            case 121:
                if (!isExternal)
                {
                    // The extern index is mapped to a book and sheet through context.suf(). The
                    // name index at +3 is one-based.
                    int externIndex = BitConverter.ToUInt16(data, position + 1);
                    bookIndex = context.suf().lyl(externIndex);
                    sheetIndex = context.suf().lyk(externIndex);
                    int nameIndex = BitConverter.ToUInt16(data, position + 3) - 1;
                    FormulaContext book = context.sty().aiwy(bookIndex);
                    CellRecord name = (CellRecord)book.anfg()[nameIndex];
                    if (visiting.Add(name))
                    {
                        // The name's payload is scanned as external, labelled with the name's book
                        // from anfk(). The caller's sheetName is passed on unchanged.
                        DecodeRecords(name.Payload(), -1, -1, baseRow, baseColumn, context, table, sink, true, book.anfk(), sheetName, visiting);
                        visiting.Remove(name);
                    }
                }
                position += 7;
                break;
            case 58:
            case 90:
            case 122:
            {
                int externIndex = BitConverter.ToUInt16(data, position + 1);
                bookIndex = context.suf().lyl(externIndex);
                sheetIndex = context.suf().lyk(externIndex);
                row = BitConverter.ToInt32(data, position + 3);
                column = ValueCodec.anue(data, position + 7);
                // A reference is treated as external when this whole scan is external or when its
                // book differs from context.suj(); otherwise the sheet is looked up among the
                // context's own sheets.
                if (isExternal || bookIndex != context.suj())
                {
                    FormulaContext book = context.sty().aiwy(bookIndex);
                    string[] sheetNames = book.anfi();
                    // If the book has no sheet list or the index is out of range, no entry is
                    // emitted, but the token's 9 bytes are still consumed.
                    if (sheetNames != null && sheetIndex >= 0 && sheetIndex < sheetNames.Length)
                    {
                        entry = new RecordEntry3(true, book.anfk(), sheetNames[sheetIndex], row, column);
                        sink.tbr(entry);
                    }
                }
                else if (sheetIndex >= 0 && sheetIndex < context.Count)
                {
                    string localSheetName = context.stx(sheetIndex).lhy();
                    entry = new RecordEntry3(false, bookName, localSheetName, row, column);
                    sink.tbr(entry);
                }
                position += 9;
                break;
            }
            case 59:
            case 91:
            case 123:
            {
                int externIndex = BitConverter.ToUInt16(data, position + 1);
                bookIndex = context.suf().lyl(externIndex);
                sheetIndex = context.suf().lyk(externIndex);
                row = BitConverter.ToInt32(data, position + 3);
                lastRow = BitConverter.ToInt32(data, position + 7);
                column = ValueCodec.anue(data, position + 11);
                lastColumn = ValueCodec.anue(data, position + 13);
                // Uses the same book choice as the single-cell case above, with the range read as
                // rows at +3 and +7 and columns at +11 and +13.
                if (isExternal || bookIndex != context.suj())
                {
                    FormulaContext book = context.sty().aiwy(bookIndex);
                    string[] sheetNames = book.anfi();
                    if (sheetNames != null && sheetIndex >= 0 && sheetIndex < sheetNames.Length)
                    {
                        entry = new RecordEntry3(true, book.anfk(), sheetNames[sheetIndex], row, column, lastRow, lastColumn);
                        sink.tbr(entry);
                    }
                }
                else if (sheetIndex >= 0 && sheetIndex < context.Count)
                {
                    string localSheetName = context.stx(sheetIndex).lhy();
                    entry = new RecordEntry3(false, bookName, localSheetName, row, column, lastRow, lastColumn);
                    sink.tbr(entry);
                }
                position += 15;
                break;
            }
            case 60:
            case 92:
            case 124:
                // These extern-qualified tokens are skipped without emitting anything: 9 bytes for
                // the single form and 15 for the range form.
                position += 9;
                break;
            case 61:
            case 93:
            case 125:
                position += 15;
                break;
            default:
                // Any unlisted token byte, such as 26 or 27, ends the whole scan at once with
                // false. Entries already sent to the sink stay there.
                return false;
            }
        }
        // Reached when position meets or passes end; the last token may overshoot end without
        // being checked.
        return false;
    }
}
