/*
 * Walks a byte stream of tokens and reports each cell or range reference it finds to a sink,
 * following some tokens into other token streams. Each pass reads one token byte and then either
 * skips a fixed or length-dependent number of bytes, or decodes row and column fields into a
 * RecordEntry that it hands to sink.tkd. Three token groups recurse. One replaces the stream with
 * a grid cell's stored bytes, one decodes a name looked up through context.tbx(), and one decodes
 * an external name's tokens with nested set to true. Several token values, and any unlisted value,
 * stop the walk.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class RecordPatcher
{
    /// <summary>
    /// rowShift and colShift are added only to fields whose flag bits ask for it. nested marks
    /// entries decoded from another book's name, and sheetName and bookName are copied into every
    /// entry built here.
    /// </summary>
    internal static bool DecodeRecords(byte[] tokens, int start, int end, int rowShift, int colShift, SheetContext3 context, CellGrid grid, RecordSink2 sink, bool nested, string sheetName, string bookName)
    {
        // The method recurses once per followed cell or name, so a deep chain throws
        // InsufficientExecutionStackException instead of overflowing the stack.
        RuntimeHelpers.EnsureSufficientExecutionStack();

        int pos = start;
        // A start of -1 means the stream carries its own two-byte length prefix. If the prefix
        // reads 10, decoding covers bytes 2 through 11 and end becomes 12.
        if (pos == -1)
        {
            pos = 2;
            end = BitConverter.ToUInt16(tokens, 0) + 2;
        }
        // This keeps the loop bound inside the array even when the prefix or caller claims more
        // bytes.
        if (end > tokens.Length)
            end = tokens.Length;

        // These are shared by all cases and keep the last decoded values. Each case that builds an
        // entry sets every field it passes first.
        int refIndex = 0;
        int sheetIndex = -1;
        int bookIndex = -1;
        int row = 0;
        int column = 0;
        int lastRow = 0;
        int lastColumn = 0;
        RecordEntry entry = null;

        // Every case either advances pos by that token's full width or returns, so the loop always
        // makes progress or ends.
        while (pos < end)
        {
            byte token = tokens[pos];
            switch (token)
            {
                case 1:
                {
                    row = BitConverter.ToUInt16(tokens, pos + 1);
                    column = tokens[pos + 3];
                    // If the cell at the decoded row and column holds a value, its buffer replaces
                    // the current stream. The method then returns that recursion's result, so
                    // tokens after this one are never read.
                    CellValue8 value = grid.agpy(row, column);
                    if (value != null)
                    {
                        BlobBuffer buffer = value.ucb();
                        tokens = buffer.aeej();
                        return DecodeRecords(tokens, -1, -1, rowShift, colShift, context, grid, sink, nested, sheetName, bookName);
                    }
                    pos += 5;
                    break;
                }
                // These token values end the walk at once.
                case 2:
                    return false;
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
                    pos++;
                    break;
                // The byte after the token is a count, and a nonzero flag byte doubles it. With a
                // count of 4, a nonzero flag moves pos by 4*2+3 = 11 bytes, and a zero flag moves
                // it by 7.
                case 23:
                {
                    byte length = tokens[pos + 1];
                    if (tokens[pos + 2] != 0)
                        pos += (ushort)(length * 2 + 3);
                    else
                        pos += (ushort)(length + 3);
                    break;
                }
                // The width depends on the following byte. It is 14 when that byte is 25, 6 when
                // it is 29, and otherwise only the token byte itself.
                case 24:
                    if (tokens[pos + 1] == 25)
                        pos += 14;
                    else if (tokens[pos + 1] == 29)
                        pos += 6;
                    else
                        pos++;
                    break;
                case 25:
                {
                    byte kind = tokens[pos + 1];
                    // Kind 4 carries a 16-bit count of two-byte items after a six-byte header. A
                    // count of 3 moves pos by 3*2+6 = 12 bytes. Every other kind is four bytes
                    // wide.
                    if (kind == 4)
                    {
                        ushort size = BitConverter.ToUInt16(tokens, pos + 2);
                        pos += size * 2 + 6;
                    }
                    else
                    {
                        pos += 4;
                    }
                    break;
                }
                case 26:
                case 27:
                    return false;
                case 28:
                case 29:
                    pos += 2;
                    break;
                // The cases below come in groups of three values that share one layout and width.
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
                    // Names are expanded only outside nested passes. The index in the stream is
                    // one-based, hence the -1. The recursion's result is ignored, and decoding
                    // carries on after this token.
                    if (!nested)
                    {
                        int nameIndex = BitConverter.ToUInt16(tokens, pos + 1) - 1;
                        Formula3 formula = context.tbx().qpo(nameIndex);
                        byte[] nameTokens = formula.aaeb();
                        if (nameTokens != null)
                            DecodeRecords(nameTokens, -1, -1, rowShift, colShift, context, grid, sink, nested, sheetName, bookName);
                    }
                    pos += 5;
                    break;
                }
                case 36:
                case 68:
                case 100:
                    // Absolute single cell: a 16-bit row at pos+1 and a column byte at pos+3, with
                    // no shift applied.
                    row = BitConverter.ToUInt16(tokens, pos + 1);
                    column = tokens[pos + 3];
                    entry = new RecordEntry(nested, sheetName, bookName, row, column);
                    sink.tkd(entry);
                    pos += 5;
                    break;
                case 37:
                case 69:
                case 101:
                    // Absolute range, stored as first row, last row, first column and last column.
                    // The column bytes sit two bytes apart.
                    row = BitConverter.ToUInt16(tokens, pos + 1);
                    lastRow = BitConverter.ToUInt16(tokens, pos + 3);
                    column = tokens[pos + 5];
                    lastColumn = tokens[pos + 7];
                    entry = new RecordEntry(nested, sheetName, bookName, row, column, lastRow, lastColumn);
                    sink.tkd(entry);
                    pos += 9;
                    break;
                case 38:
                case 39:
                    return false;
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
                    ushort refRow = BitConverter.ToUInt16(tokens, pos + 1);
                    byte refColumn = tokens[pos + 3];
                    // Bit 128 of the flag byte makes the row relative and bit 64 makes the column
                    // relative. The casts wrap the sums. For example, rowShift 10 with refRow 5
                    // gives row 15, and colShift 250 with refColumn 10 gives column (byte)260 = 4.
                    if ((tokens[pos + 4] & 128) != 0)
                        row = (ushort)(rowShift + refRow);
                    else
                        row = refRow;
                    if ((tokens[pos + 4] & 64) != 0)
                        column = (byte)(colShift + refColumn);
                    else
                        column = refColumn;
                    entry = new RecordEntry(nested, sheetName, bookName, row, column);
                    sink.tkd(entry);
                    pos += 5;
                    break;
                }
                case 45:
                case 77:
                case 109:
                {
                    ushort firstRow = BitConverter.ToUInt16(tokens, pos + 1);
                    ushort secondRow = BitConverter.ToUInt16(tokens, pos + 3);
                    byte firstColumn = tokens[pos + 5];
                    byte secondColumn = tokens[pos + 7];
                    // Each corner of the range has its own flag byte: pos+6 for the first corner
                    // and pos+8 for the last. Relative and absolute corners can therefore be
                    // mixed.
                    if ((tokens[pos + 6] & 128) != 0)
                        row = (ushort)(rowShift + firstRow);
                    else
                        row = firstRow;
                    if ((tokens[pos + 6] & 64) != 0)
                        column = (byte)(colShift + firstColumn);
                    else
                        column = firstColumn;
                    if ((tokens[pos + 8] & 128) != 0)
                        lastRow = (ushort)(rowShift + secondRow);
                    else
                        lastRow = secondRow;
                    if ((tokens[pos + 8] & 64) != 0)
                        lastColumn = (byte)(colShift + secondColumn);
                    else
                        lastColumn = secondColumn;
                    entry = new RecordEntry(nested, sheetName, bookName, row, column, lastRow, lastColumn);
                    sink.tkd(entry);
                    pos += 9;
                    break;
                }
                case 57:
                case 89:
                case 121:
                {
                    // refIndex is mapped through context.tcx() to a book index and a sheet index.
                    // The one-based name index then selects an entry in that book. Its tokens are
                    // decoded with nested set to true, and the book's NormalizedValue replaces
                    // sheetName, so references inside that name are reported as external.
                    if (!nested)
                    {
                        refIndex = BitConverter.ToUInt16(tokens, pos + 1);
                        bookIndex = context.tcx().mef(refIndex);
                        sheetIndex = context.tcx().meh(refIndex);
                        int nameIndex = BitConverter.ToUInt16(tokens, pos + 3) - 1;
                        PathValue book = context.tdq().ajxz(bookIndex);
                        DefinedName name = (DefinedName)book.Entries()[nameIndex];
                        DecodeRecords(name.axud(), -1, -1, rowShift, colShift, context, grid, sink, true, book.NormalizedValue(), bookName);
                    }
                    pos += 7;
                    break;
                }
                case 58:
                case 90:
                case 122:
                {
                    refIndex = BitConverter.ToUInt16(tokens, pos + 1);
                    bookIndex = context.tcx().mef(refIndex);
                    sheetIndex = context.tcx().meh(refIndex);
                    row = BitConverter.ToUInt16(tokens, pos + 3);
                    column = tokens[pos + 5];
                    // A reference counts as local only outside nested passes and only when the
                    // mapped book index equals context.tdb(). Its sheet name then comes from
                    // context.tco. A sheet index outside 0..Count-1 produces no entry, but pos
                    // still advances.
                    if (!nested && bookIndex == context.tdb())
                    {
                        if (sheetIndex >= 0 && sheetIndex < context.Count)
                        {
                            string sheet = context.tco(sheetIndex).lns();
                            entry = new RecordEntry(false, sheetName, sheet, row, column);
                            sink.tkd(entry);
                        }
                    }
                    else
                    {
                        // Any other reference is resolved against the book's Segments array. It is
                        // reported with true and the book's NormalizedValue, and nothing is
                        // reported when the array is null or the index falls outside it.
                        PathValue book = context.tdq().ajxz(bookIndex);
                        string[] sheets = book.Segments();
                        if (sheets != null && sheetIndex >= 0 && sheetIndex < sheets.Length)
                        {
                            string sheet = sheets[sheetIndex];
                            entry = new RecordEntry(true, book.NormalizedValue(), sheet, row, column);
                            sink.tkd(entry);
                        }
                    }
                    pos += 7;
                    break;
                }
                case 59:
                case 91:
                case 123:
                {
                    refIndex = BitConverter.ToUInt16(tokens, pos + 1);
                    bookIndex = context.tcx().mef(refIndex);
                    sheetIndex = context.tcx().meh(refIndex);
                    row = BitConverter.ToUInt16(tokens, pos + 3);
                    lastRow = BitConverter.ToUInt16(tokens, pos + 5);
                    column = tokens[pos + 7];
                    lastColumn = tokens[pos + 9];
                    // This follows the same local or external split as the single-cell case, but
                    // carries lastRow and lastColumn and spans 11 bytes.
                    if (!nested && bookIndex == context.tdb())
                    {
                        if (sheetIndex >= 0 && sheetIndex < context.Count)
                        {
                            string sheet = context.tco(sheetIndex).lns();
                            entry = new RecordEntry(false, sheetName, sheet, row, column, lastRow, lastColumn);
                            sink.tkd(entry);
                        }
                    }
                    else
                    {
                        PathValue book = context.tdq().ajxz(bookIndex);
                        string[] sheets = context.tdq().ajxz(bookIndex).Segments();
                        if (sheets != null && sheetIndex >= 0 && sheetIndex < sheets.Length)
                        {
                            string sheet = sheets[sheetIndex];
                            entry = new RecordEntry(true, book.NormalizedValue(), sheet, row, column, lastRow, lastColumn);
                            sink.tkd(entry);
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
                // Any token value not listed above ends the walk.
                default:
                    return false;
            }
        }
        // Reached when pos reaches end without any case returning earlier.
        return false;
    }
}
