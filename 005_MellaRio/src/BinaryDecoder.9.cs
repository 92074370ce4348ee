/*
 * Walks an encoded token stream, steps over each token by its fixed or length-prefixed width, and
 * reports every cell or range reference it finds to an EntrySink as a ChunkEntry. Tokens that
 * point at other encoded streams (a cell's stored body, a defined name in this collection, or a
 * name in another book) are decoded by recursive calls that share the same sink, base position and
 * collection. A thread-local set of name indexes being expanded stops a name that leads back to
 * itself from recursing forever. References that carry a reference-table index get their book and
 * sheet from the collection, and local and external books are reported differently.
 */
using System;
using System.Collections.Generic;

internal partial class BinaryDecoder
{
    /// <summary>
    /// Indexes of names currently being expanded on this thread. ThreadStatic fields are not
    /// initialized on every thread, so the set is created lazily in the name case, and each index
    /// is removed once its expansion finishes.
    /// </summary>
    [ThreadStatic]
    private static HashSet<int> activeNameIndexes;

    /// <summary>
    /// offset and end bound the tokens to scan, and an offset of -1 means data begins with a 4-byte
    /// length from which end is derived. baseRow and baseColumn anchor relative references.
    /// isExternal marks emitted entries as coming from another book named bookName, and it also
    /// turns off name expansion.
    /// </summary>
    internal static bool DecodeInstructions(byte[] data, int offset, int end, int baseRow, int baseColumn, RowCollection collection, Workbook2 workbook, EntrySink sink, bool isExternal, string bookName, string sheetName)
    {
        int position = offset;
        // -1 selects the length-prefixed form, where tokens start right after the 4-byte prefix. A
        // buffer of 4 bytes or fewer holds no tokens, so decoding stops there.
        if (position == -1)
        {
            position = 4;
            if (data.Length <= 4)
            {
                return false;
            }
            // end is the prefix plus 4: a prefix of 20 puts the tokens in bytes 4 through 23.
            end = BitConverter.ToInt32(data, 0) + position;
        }

        while (position < end)
        {
            // Each case moves position past the whole token, its code byte included; a wrong width
            // would misread every later token.
            byte token = data[position];
            switch (token)
            {
                case 0x01:
                    {
                        // Reads a 4-byte row at +1 and a column at +5, then looks up that cell in
                        // the workbook; with no cell, the 7-byte token is simply skipped.
                        int row = BitConverter.ToInt32(data, position + 1);
                        int column = ValueCodec2.anrw(data, position + 5);
                        Cell3 cell = workbook.afoi(row, column);
                        if (cell == null)
                        {
                            position += 7;
                            break;
                        }
                        // When the cell exists, decoding moves into its body bytes and returns
                        // that call's result, so tokens after this one in the current stream are
                        // not scanned.
                        BlockBody body = cell.Items();
                        data = body.addm();
                        return DecodeInstructions(data, -1, -1, baseRow, baseColumn, collection, workbook, sink, isExternal, bookName, sheetName);
                    }
                case 0x02:
                    position += 7;
                    break;
                // These are single-byte tokens with no operands.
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
                    position++;
                    break;
                case 0x17:
                    {
                        // The length counts 2-byte units after a 3-byte header: a length of 5
                        // skips 5*2+3 = 13 bytes.
                        int length = BitConverter.ToUInt16(data, position + 1);
                        position += length * 2 + 3;
                        break;
                    }
                case 0x18:
                    // The second byte picks the width: 14 bytes when it is 0x19, 6 when it is
                    // 0x1D, and otherwise only the code byte is consumed.
                    if (data[position + 1] == 0x19)
                    {
                        position += 14;
                    }
                    else if (data[position + 1] == 0x1D)
                    {
                        position += 6;
                    }
                    else
                    {
                        position++;
                    }
                    break;
                case 0x19:
                    {
                        // Attribute 4 carries a ushort count of 2-byte entries after a 6-byte
                        // header, so a count of 3 skips 12 bytes; every other attribute is 4 bytes
                        // long.
                        byte attribute = data[position + 1];
                        if (attribute == 4)
                        {
                            ushort skip = BitConverter.ToUInt16(data, position + 2);
                            position += skip * 2 + 6;
                        }
                        else
                        {
                            position += 4;
                        }
                        break;
                    }
                case 0x1C:
                case 0x1D:
                    position += 2;
                    break;
                case 0x1E:
                    position += 3;
                    break;
                case 0x1F:
                    position += 9;
                    break;
                // Each group of three codes differs only in the 0x20 and 0x40 bits and is handled
                // alike. Tokens in this group only advance position.
                case 0x20:
                case 0x40:
                case 0x60:
                    position += 15;
                    break;
                case 0x21:
                case 0x41:
                case 0x61:
                    position += 3;
                    break;
                case 0x22:
                case 0x42:
                case 0x62:
                    position += 4;
                    break;
                case 0x23:
                case 0x43:
                case 0x63:
                    // For a name token, the 1-based index at +1 is made 0-based, and the name's
                    // stored bytes are decoded with the same sink and base. Names are not followed
                    // while decoding external content.
                    if (!isExternal)
                    {
                        int nameIndex = BitConverter.ToUInt16(data, position + 1) - 1;
                        AreaReference reference = collection.src().qfm(nameIndex);
                        byte[] nameData = reference.zhz();
                        if (activeNameIndexes == null)
                        {
                            activeNameIndexes = new HashSet<int>();
                        }
                        // Add returns false when this index is already being expanded further up
                        // the stack, so a name that reaches itself again is skipped rather than
                        // recursing without end; a null body is skipped too. The finally removes
                        // the index even if decoding throws, so a later, separate use of the same
                        // name is still expanded.
                        if (nameData != null && activeNameIndexes.Add(nameIndex))
                        {
                            try
                            {
                                DecodeInstructions(nameData, -1, -1, baseRow, baseColumn, collection, workbook, sink, isExternal, bookName, sheetName);
                            }
                            finally
                            {
                                activeNameIndexes.Remove(nameIndex);
                            }
                        }
                    }
                    // The 5-byte token is skipped whether or not the name was expanded.
                    position += 5;
                    break;
                case 0x24:
                case 0x44:
                case 0x64:
                    {
                        // An absolute single cell has a 4-byte row at +1 and a column at +5. It is
                        // reported as one entry, and the token is 7 bytes.
                        int row = BitConverter.ToInt32(data, position + 1);
                        int column = ValueCodec2.anrw(data, position + 5);
                        ChunkEntry entry = new ChunkEntry(isExternal, bookName, sheetName, row, column);
                        sink.szk(entry);
                        position += 7;
                        break;
                    }
                case 0x25:
                case 0x45:
                case 0x65:
                    {
                        // An absolute range has rows at +1 and +5 and columns at +9 and +11. It is
                        // reported as one entry, and the token is 13 bytes.
                        int firstRow = BitConverter.ToInt32(data, position + 1);
                        int lastRow = BitConverter.ToInt32(data, position + 5);
                        int firstColumn = ValueCodec2.anrw(data, position + 9);
                        int lastColumn = ValueCodec2.anrw(data, position + 11);
                        ChunkEntry entry = new ChunkEntry(isExternal, bookName, sheetName, firstRow, firstColumn, lastRow, lastColumn);
                        sink.szk(entry);
                        position += 13;
                        break;
                    }
                // Only the token widths matter here; these codes produce no entries.
                case 0x26:
                case 0x46:
                case 0x66:
                case 0x27:
                case 0x47:
                case 0x67:
                case 0x28:
                case 0x48:
                case 0x68:
                    position += 7;
                    break;
                case 0x29:
                case 0x49:
                case 0x69:
                    position += 3;
                    break;
                case 0x2A:
                case 0x4A:
                case 0x6A:
                    position += 7;
                    break;
                case 0x2B:
                case 0x4B:
                case 0x6B:
                    position += 13;
                    break;
                case 0x2C:
                case 0x4C:
                case 0x6C:
                    {
                        // For a relative cell, the ValueCodec2 overloads resolve the row and
                        // column against baseRow and baseColumn, and both are given the byte at
                        // +6.
                        int row = ValueCodec2.anrw(data, position + 1, baseRow, data[position + 6]);
                        int column = ValueCodec2.anrv(data, position + 5, baseColumn, data[position + 6]);
                        ChunkEntry entry = new ChunkEntry(isExternal, bookName, sheetName, row, column);
                        sink.szk(entry);
                        position += 7;
                        break;
                    }
                case 0x2D:
                case 0x4D:
                case 0x6D:
                    {
                        // A relative range resolves its first corner with the byte at +10 and its
                        // last corner with the byte at +12, each paired with its own row and
                        // column.
                        int firstRow = ValueCodec2.anrw(data, position + 1, baseRow, data[position + 10]);
                        int lastRow = ValueCodec2.anrw(data, position + 5, baseRow, data[position + 12]);
                        int firstColumn = ValueCodec2.anrv(data, position + 9, baseColumn, data[position + 10]);
                        int lastColumn = ValueCodec2.anrv(data, position + 11, baseColumn, data[position + 12]);
                        ChunkEntry entry = new ChunkEntry(isExternal, bookName, sheetName, firstRow, firstColumn, lastRow, lastColumn);
                        sink.szk(entry);
                        position += 13;
                        break;
                    }
                case 0x39:
                case 0x59:
                case 0x79:
                    // For an external name, the reference index maps to a book, and the 1-based
                    // name index picks that book's name. Its bytes are then decoded with
                    // isExternal set to true and the book's name, so entries from it are marked
                    // external and names inside it are not expanded further.
                    if (!isExternal)
                    {
                        int referenceIndex = BitConverter.ToUInt16(data, position + 1);
                        int bookIndex = collection.srz().lwg(referenceIndex);
                        int nameIndex = BitConverter.ToUInt16(data, position + 3) - 1;
                        CellBlock3 book = collection.sro().aiuq(bookIndex);
                        DefinedName name = (DefinedName)book.ancy()[nameIndex];
                        DecodeInstructions(name.awlc(), -1, -1, baseRow, baseColumn, collection, workbook, sink, true, book.andc(), sheetName);
                    }
                    position += 7;
                    break;
                case 0x3A:
                case 0x5A:
                case 0x7A:
                    {
                        // The reference-table index at +1 gives both the book and the sheet. The
                        // row follows at +3 and the column at +7, making a 9-byte token.
                        int referenceIndex = BitConverter.ToUInt16(data, position + 1);
                        int bookIndex = collection.srz().lwg(referenceIndex);
                        int sheetIndex = collection.srz().lwf(referenceIndex);
                        int row = BitConverter.ToInt32(data, position + 3);
                        int column = ValueCodec2.anrw(data, position + 7);
                        // Content that is already external, or a book other than ssc(), is
                        // reported under that book's name and its sheet list. An out-of-range
                        // sheet index or a missing list emits nothing.
                        if (isExternal || bookIndex != collection.ssc())
                        {
                            CellBlock3 book = collection.sro().aiuq(bookIndex);
                            string[] sheetNames = book.anda();
                            if (sheetNames != null && sheetIndex >= 0 && sheetIndex < sheetNames.Length)
                            {
                                string externalSheet = sheetNames[sheetIndex];
                                ChunkEntry entry = new ChunkEntry(true, book.andc(), externalSheet, row, column);
                                sink.szk(entry);
                            }
                        }
                        else if (sheetIndex >= 0 && sheetIndex < collection.Count)
                        {
                            // Otherwise the sheet belongs to this collection and is reported with
                            // the current bookName; the index is checked against collection.Count
                            // first.
                            string localSheet = collection.sru(sheetIndex).lft();
                            ChunkEntry entry = new ChunkEntry(false, bookName, localSheet, row, column);
                            sink.szk(entry);
                        }
                        position += 9;
                        break;
                    }
                case 0x3B:
                case 0x5B:
                case 0x7B:
                    {
                        // This resolves book and sheet the same way as the single-cell case, but
                        // reads rows at +3 and +7 and columns at +11 and +13, making a 15-byte
                        // token.
                        int referenceIndex = BitConverter.ToUInt16(data, position + 1);
                        int bookIndex = collection.srz().lwg(referenceIndex);
                        int sheetIndex = collection.srz().lwf(referenceIndex);
                        int firstRow = BitConverter.ToInt32(data, position + 3);
                        int lastRow = BitConverter.ToInt32(data, position + 7);
                        int firstColumn = ValueCodec2.anrw(data, position + 11);
                        int lastColumn = ValueCodec2.anrw(data, position + 13);
                        if (isExternal || bookIndex != collection.ssc())
                        {
                            CellBlock3 book = collection.sro().aiuq(bookIndex);
                            string[] sheetNames = book.anda();
                            if (sheetNames != null && sheetIndex >= 0 && sheetIndex < sheetNames.Length)
                            {
                                string externalSheet = sheetNames[sheetIndex];
                                ChunkEntry entry = new ChunkEntry(true, book.andc(), externalSheet, firstRow, firstColumn, lastRow, lastColumn);
                                sink.szk(entry);
                            }
                        }
                        else if (sheetIndex >= 0 && sheetIndex < collection.Count)
                        {
                            string localSheet = collection.sru(sheetIndex).lft();
                            ChunkEntry entry = new ChunkEntry(false, bookName, localSheet, firstRow, firstColumn, lastRow, lastColumn);
                            sink.szk(entry);
                        }
                        position += 15;
                        break;
                    }
                // These tokens are skipped without producing entries.
                case 0x3C:
                case 0x5C:
                case 0x7C:
                    position += 9;
                    break;
                case 0x3D:
                case 0x5D:
                case 0x7D:
                    position += 15;
                    break;
                // An unknown code leaves the width of what follows unknown, so decoding stops
                // here.
                default:
                    return false;
            }
        }
        // Results reach the caller only through sink; every exit of this method returns false.
        return false;
    }
}
