using System;

internal partial class RecordScanner {
    internal static bool ParseRecords(byte[] data, int start, int end,
        int rowOffset, int columnOffset, WorkbookContext context,
        BlobResolver resolver, RecordSink sink, bool external,
        string bookName, string sheetName) {
        int pos;
        if (start == -1) {
            pos = 2;
            end = BitConverter.ToUInt16(data, 0) + 2;
        }
        else {
            pos = start;
        }
        int reference = 0, sheetIndex = -1, bookIndex = -1;
        ushort row = 0, lastRow = 0;
        byte column = 0, lastColumn = 0;
        ushort baseRow, baseLastRow;
        byte baseColumn, baseLastColumn;
        ElementBuilder book;
        string[] names;
        RecordEntry entry = null;
        while (pos < end) {
            byte token = data[pos];
            switch (token) {
                case 0x01:
                    row = BitConverter.ToUInt16(data, pos + 1);
                    column = data[pos + 3];
                    Cell2 cell = resolver.afbi(row, column);
                    if (cell == null) {
                        pos += 5;
                        break;
                    }
                    BitmapLayer layer = cell.tez();
                    data = layer.Pixels();
                    return ParseRecords(data, -1, -1, rowOffset, columnOffset,
                        context, resolver, sink, external, bookName,
                        sheetName);
                case 0x02:
                    return false;
                case 0x17:
                    byte length = data[pos + 1];
                    if (data[pos + 2] != 0x00) {
                        pos += (ushort) (length * 2 + 3);
                    }
                    else {
                        pos += (ushort) (length + 3);
                    }
                    break;
                case 0x18:
                    if (data[pos + 1] == 0x19) {
                        pos += 14;
                    }
                    else if (data[pos + 1] == 0x1d) {
                        pos += 6;
                    }
                    else {
                        pos++;
                    }
                    break;
                case 0x19:
                    if (data[pos + 1] == 0x04) {
                        ushort skip = BitConverter.ToUInt16(data, pos + 2);
                        pos += 2 * skip + 6;
                    }
                    else {
                        pos += 4;
                    }
                    break;
                case 0x1a:
                case 0x1b:
                    return false;
                case 0x1c:
                case 0x1d:
                    pos += 2;
                    break;
                case 0x1e:
                    pos += 3;
                    break;
                case 0x1f:
                    pos += 9;
                    break;
                case 0x20:
                case 0x40:
                case 0x60:
                    pos += 8;
                    break;
                case 0x21:
                case 0x41:
                case 0x61:
                    pos += 3;
                    break;
                case 0x22:
                case 0x42:
                case 0x62:
                    pos += 4;
                    break;
                case 0x23:
                case 0x43:
                case 0x63:
                    if (!external) {
                        int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
                        ChunkNode node = context.ses().pty(nameIndex);
                        byte[] nameData = node.yvd();
                        if (nameData != null) {
                            ParseRecords(nameData, -1, -1, rowOffset,
                                columnOffset, context, resolver, sink,
                                external, bookName, sheetName);
                        }
                    }
                    pos += 5;
                    break;
                case 0x24:
                case 0x44:
                case 0x64:
                    row = BitConverter.ToUInt16(data, pos + 1);
                    column = data[pos + 3];
                    entry = new RecordEntry(external, bookName, sheetName, row,
                        column);
                    sink.smz(entry);
                    pos += 5;
                    break;
                case 0x25:
                case 0x45:
                case 0x65:
                    row = BitConverter.ToUInt16(data, pos + 1);
                    lastRow = BitConverter.ToUInt16(data, pos + 3);
                    column = data[pos + 5];
                    lastColumn = data[pos + 7];
                    entry = new RecordEntry(external, bookName, sheetName, row,
                        column, lastRow, lastColumn);
                    sink.smz(entry);
                    pos += 9;
                    break;
                case 0x26:
                case 0x27:
                case 0x46:
                case 0x47:
                case 0x66:
                case 0x67:
                    return false;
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
                case 0x2a:
                case 0x4a:
                case 0x6a:
                    pos += 5;
                    break;
                case 0x2b:
                case 0x4b:
                case 0x6b:
                    pos += 9;
                    break;
                case 0x2c:
                case 0x4c:
                case 0x6c:
                    baseRow = BitConverter.ToUInt16(data, pos + 1);
                    baseColumn = data[pos + 3];
                    if ((data[pos + 4] & 0x80) != 0) {
                        row = (ushort) (rowOffset + baseRow);
                    }
                    else {
                        row = baseRow;
                    }
                    if ((data[pos + 4] & 0x40) != 0) {
                        column = (byte) (columnOffset + baseColumn);
                    }
                    else {
                        column = baseColumn;
                    }
                    entry = new RecordEntry(external, bookName, sheetName, row,
                        column);
                    sink.smz(entry);
                    pos += 5;
                    break;
                case 0x2d:
                case 0x4d:
                case 0x6d:
                    baseRow = BitConverter.ToUInt16(data, pos + 1);
                    baseLastRow = BitConverter.ToUInt16(data, pos + 3);
                    baseColumn = data[pos + 5];
                    baseLastColumn = data[pos + 7];
                    if ((data[pos + 6] & 0x80) != 0) {
                        row = (ushort) (rowOffset + baseRow);
                    }
                    else {
                        row = baseRow;
                    }
                    if ((data[pos + 6] & 0x40) != 0) {
                        column = (byte) (columnOffset + baseColumn);
                    }
                    else {
                        column = baseColumn;
                    }
                    if ((data[pos + 8] & 0x80) != 0) {
                        lastRow = (ushort) (rowOffset + baseLastRow);
                    }
                    else {
                        lastRow = baseLastRow;
                    }
                    if ((data[pos + 8] & 0x40) != 0) {
                        lastColumn = (byte) (columnOffset + baseLastColumn);
                    }
                    else {
                        lastColumn = baseLastColumn;
                    }
                    entry = new RecordEntry(external, bookName, sheetName, row,
                        column, lastRow, lastColumn);
                    sink.smz(entry);
                    pos += 9;
                    break;
                case 0x39:
                case 0x59:
                case 0x79:
                    if (!external) {
                        reference = BitConverter.ToUInt16(data, pos + 1);
                        bookIndex = context.sft().lkz(reference);
                        sheetIndex = context.sft().llb(reference);
                        int externIndex = BitConverter.ToUInt16(data, pos + 3) - 1;
                        book = context.sgm().aigs(bookIndex);
                        CellRange4 range = (CellRange4) book.amoi()[externIndex];
                        ParseRecords(range.avvx(), -1, -1, rowOffset,
                            columnOffset, context, resolver, sink, true,
                            book.amok(), sheetName);
                    }
                    pos += 7;
                    break;
                case 0x3a:
                case 0x5a:
                case 0x7a:
                    reference = BitConverter.ToUInt16(data, pos + 1);
                    bookIndex = context.sft().lkz(reference);
                    sheetIndex = context.sft().llb(reference);
                    row = BitConverter.ToUInt16(data, pos + 3);
                    column = data[pos + 5];
                    if (!external && bookIndex == context.sfx()) {
                        if (sheetIndex >= 0 && sheetIndex < context.Count) {
                            string localSheet = context.sfk(sheetIndex).kuo();
                            entry = new RecordEntry(false, bookName, localSheet,
                                row, column);
                            sink.smz(entry);
                        }
                    }
                    else {
                        book = context.sgm().aigs(bookIndex);
                        names = book.amoj();
                        if (names != null && sheetIndex >= 0 &&
                            sheetIndex < names.Length) {
                            string otherSheet = names[sheetIndex];
                            entry = new RecordEntry(true, book.amok(),
                                otherSheet, row, column);
                            sink.smz(entry);
                        }
                    }
                    pos += 7;
                    break;
                case 0x3b:
                case 0x5b:
                case 0x7b:
                    reference = BitConverter.ToUInt16(data, pos + 1);
                    bookIndex = context.sft().lkz(reference);
                    sheetIndex = context.sft().llb(reference);
                    row = BitConverter.ToUInt16(data, pos + 3);
                    lastRow = BitConverter.ToUInt16(data, pos + 5);
                    column = data[pos + 7];
                    lastColumn = data[pos + 9];
                    if (!external && bookIndex == context.sfx()) {
                        if (sheetIndex >= 0 && sheetIndex < context.Count) {
                            string localSheet = context.sfk(sheetIndex).kuo();
                            entry = new RecordEntry(false, bookName, localSheet,
                                row, column, lastRow, lastColumn);
                            sink.smz(entry);
                        }
                    }
                    else {
                        book = context.sgm().aigs(bookIndex);
                        names = context.sgm().aigs(bookIndex).amoj();
                        if (names != null && sheetIndex >= 0 &&
                            sheetIndex < names.Length) {
                            string otherSheet = names[sheetIndex];
                            entry = new RecordEntry(true, book.amok(),
                                otherSheet, row, column, lastRow, lastColumn);
                            sink.smz(entry);
                        }
                    }
                    pos += 11;
                    break;
                case 0x3c:
                case 0x5c:
                case 0x7c:
                    pos += 7;
                    break;
                case 0x3d:
                case 0x5d:
                case 0x7d:
                    pos += 11;
                    break;
                default:
                    if (token >= 0x03 && token <= 0x16) {
                        pos++;
                        break;
                    }
                    return false;
            }
        }

        return false;
    }
}
