/*
 * Builds the byte records for several kinds of formula items: a reference that spans two ends on a
 * named sheet, a name entry in a book, and short header records stored on a FormulaNode2.
 * Multi-byte fields are written with BitConverter, so they follow the machine's byte order. In
 * each record the BindingOptions value (Reference, Value or Array) picks the leading byte. The
 * methods share Sheet, whose book list sru() and ssb() supply and register reference indices. They
 * also share ltx(), BaseRow and BaseColumn, which decide whether rows and columns are stored as
 * absolute numbers or as offsets. WriteNamedEntry can add books and entries to Sheet, so later
 * lookups see what it added.
 */
using System;
using System.Data;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
internal partial class FormulaEncoder
{
    /// <summary>
    /// Turns first (a sheet prefix, then the first end at separatorIndex) and second (the other
    /// end) into one 11-byte record. Byte 0 is the option byte, bytes 1-2 the sheet reference index
    /// and bytes 3-4 and 5-6 the two rows. Bytes 7 and 9 are the two columns, and bytes 8 and 10
    /// their flags: 128 means the row is relative and 64 means the column is relative.
    /// </summary>
    private byte[] BuildLinkedRecord(FormulaNode2 node, string first, string second, int separatorIndex, BindingOptions options)
    {
        int id = 10;
        // When second contains the text that RecordTableEnumerator.b returns for id 10, both parts
        // are encoded on their own with Reference binding. The two byte runs are joined and a
        // trailing byte 17 is appended.
        if (second.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", id)) != -1)
        {
            byte[] left = EncodeReference2(node, first, BindingOptions.Reference);
            byte[] right = EncodeReference2(node, second, BindingOptions.Reference);
            byte[] combined = new byte[left.Length + right.Length + 1];
            Array.Copy(left, combined, left.Length);
            Array.Copy(right, 0, combined, left.Length, right.Length);
            combined[combined.Length - 1] = 17;
            return combined;
        }

        // Falls back to book 0 when no book in sru() reports andi() as true, or when the list is
        // null or empty.
        int bookIndex = 0;
        if (Sheet.sru() != null && Sheet.sru().Count != 0)
        {
            for (int index = 0; index < Sheet.sru().Count; index++)
            {
                CellCursor book = Sheet.sru().aiuv(index);
                if (book.andi())
                {
                    bookIndex = index;
                    break;
                }
            }
        }

        try
        {
            string sheetName = first.Substring(0, separatorIndex);
            sheetName = UnquoteSheetName(sheetName);
            int[] sheetInfo = Aggregator.alfk(Sheet, sheetName);
            int refIndex = sheetInfo[0];
            // If alfk finds no index for the sheet name, one is taken from ssb().lwf for the
            // chosen book.
            if (refIndex == -1)
            {
                refIndex = Sheet.ssb().lwf(bookIndex, -1);
            }

            byte[] record = new byte[11];
            Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, record, 1, 2);
            // From here on, first holds only the text after the separator.
            first = first.Substring(separatorIndex + 1);
            bool rowAbsolute = false;
            bool columnAbsolute = false;
            bool wholeRow = false;
            bool wholeColumn = false;
            int row;
            int column;

            try
            {
                TryParseCellReference(first, out row, out column, true, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);
                // For a whole-row first end, the column fields are left at 0 and byte 9 is set to
                // 255 in advance as the second column.
                if (wholeRow)
                {
                    Array.Copy(BitConverter.GetBytes(RowOffset(row, rowAbsolute)), 0, record, 3, 2);
                    record[9] = 255;
                    if (!rowAbsolute)
                    {
                        record[8] |= 128;
                    }
                }
                else if (wholeColumn)
                {
                    // For a whole-column first end, bytes 5-6 are set to 65535 as the second row,
                    // and the row field at bytes 3-4 stays 0.
                    record[5] = 255;
                    record[6] = 255;
                    record[7] = ColumnOffset(column, columnAbsolute);
                    if (!columnAbsolute)
                    {
                        record[8] |= 64;
                    }
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes(RowOffset(row, rowAbsolute)), 0, record, 3, 2);
                    record[7] = ColumnOffset(column, columnAbsolute);
                    if (!rowAbsolute)
                    {
                        record[8] |= 128;
                    }
                    if (!columnAbsolute)
                    {
                        record[8] |= 64;
                    }
                }

                bool firstWholeRow = wholeRow;
                bool firstWholeColumn = wholeColumn;
                // The flags are reset so the second parse starts from the same all-false state as
                // the first.
                rowAbsolute = false;
                columnAbsolute = false;
                wholeRow = false;
                wholeColumn = false;
                TryParseCellReference(second, out row, out column, true, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);
                // Both ends must have the same shape: both whole rows, both whole columns, or both
                // single cells. This exception is caught just below and replaced by one carrying
                // ErrorMessage.
                if (firstWholeRow != wholeRow || firstWholeColumn != wholeColumn)
                {
                    throw new FormulaException(ErrorCode2.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", id));
                }

                if (wholeRow)
                {
                    // For whole rows, only the second row goes in. Byte 9 already holds 255 from
                    // the first end.
                    Array.Copy(BitConverter.GetBytes(RowOffset(row, rowAbsolute)), 0, record, 5, 2);
                    if (!rowAbsolute)
                    {
                        record[10] |= 128;
                    }
                }
                else if (wholeColumn)
                {
                    // For whole columns, only the second column goes in. Bytes 5-6 already hold
                    // 65535.
                    record[9] = ColumnOffset(column, columnAbsolute);
                    if (!columnAbsolute)
                    {
                        record[10] |= 64;
                    }
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes(RowOffset(row, rowAbsolute)), 0, record, 5, 2);
                    record[9] = ColumnOffset(column, columnAbsolute);
                    if (!rowAbsolute)
                    {
                        record[10] |= 128;
                    }
                    if (!columnAbsolute)
                    {
                        record[10] |= 64;
                    }
                }
            }
            catch (Exception)
            {
                // Any parse failure, including the shape mismatch above, is reported with the same
                // InvalidFormula code and ErrorMessage.
                throw new FormulaException(ErrorCode2.InvalidFormula, ErrorMessage);
            }

            switch (options)
            {
                case BindingOptions.Reference:
                    record[0] = 59;
                    break;
                case BindingOptions.Value:
                    record[0] = 91;
                    break;
                case BindingOptions.Array:
                    record[0] = 123;
                    break;
            }
            return record;
        }
        catch (Exception)
        {
            throw new FormulaException(ErrorCode2.InvalidFormula, ErrorMessage);
        }
    }

    /// <summary>
    /// When ltx() is true and the row is relative, returns the distance from BaseRow, wrapped into
    /// 16 bits. For example, with BaseRow 10, row 12 gives 2, and row 7 gives 65535 - 10 + 7 + 1 =
    /// 65533, which is -3 as a 16-bit value.
    /// </summary>
    private ushort RowOffset(int row, bool absolute)
    {
        if (!ltx() || absolute)
        {
            return (ushort)row;
        }
        if (row < BaseRow)
        {
            return (ushort)(65535 - BaseRow + row + 1);
        }
        return (ushort)(row - BaseRow);
    }

    /// <summary>
    /// Same as RowOffset but wrapped into 8 bits. For example, with BaseColumn 5, column 2 gives
    /// 255 - 5 + 2 + 1 = 253, which is -3 as a byte.
    /// </summary>
    private byte ColumnOffset(int column, bool absolute)
    {
        if (!ltx() || absolute)
        {
            return (byte)column;
        }
        if (column < BaseColumn)
        {
            return (byte)(255 - BaseColumn + column + 1);
        }
        return (byte)(column - BaseColumn);
    }

    /// <summary>
    /// Gives the node a 4-byte header through qqr. With no qqu() items it writes 25 and 16.
    /// Otherwise it writes an option byte, the item count and 4. Both paths return EmptyRefs.ajky.
    /// </summary>
    private BindingOptions[] WriteHeaderBytes(FormulaNode2 node, BindingOptions options)
    {
        if (node.qqu() == null || node.qqu().Count == 0)
        {
            node.qqr(new byte[4]);
            node.qqs()[0] = 25;
            node.qqs()[1] = 16;
            return EmptyRefs.ajky;
        }
        // The item count is stored in a single byte, so more than 255 items cannot be encoded.
        if (node.qqu().Count > 255)
        {
            throw new FormulaException(ErrorCode2.InvalidFormula, ErrorMessage);
        }
        node.qqr(new byte[4]);
        if (options != BindingOptions.Array)
        {
            node.qqs()[0] = 66;
        }
        else
        {
            node.qqs()[0] = 98;
        }
        node.qqs()[1] = (byte)node.qqu().Count;
        node.qqs()[2] = 4;
        return EmptyRefs.ajky;
    }

    /// <summary>
    /// Writes a 4-byte header: option byte, item count (left 0 when qqu() is null or empty) and the
    /// 16-bit index at bytes 2-3. It then returns what Aggregator.alfk gives for that index and
    /// context.
    /// </summary>
    private BindingOptions[] WriteReference(FormulaNode2 node, ushort index, BindingOptions options, EncodeContext context)
    {
        node.qqr(new byte[4]);
        switch (options)
        {
            case BindingOptions.Reference:
                node.qqs()[0] = 34;
                break;
            case BindingOptions.Value:
                node.qqs()[0] = 66;
                break;
            case BindingOptions.Array:
                node.qqs()[0] = 98;
                break;
        }
        if (node.qqu() != null && node.qqu().Count != 0)
        {
            node.qqs()[1] = (byte)node.qqu().Count;
        }
        Array.Copy(BitConverter.GetBytes(index), 0, node.qqs(), 2, 2);
        return Aggregator.alfk((int)index, context);
    }

    /// <summary>
    /// Writes a 3-byte header with the 16-bit index at bytes 1-2. When ltx() is true, byte 0 is
    /// always 33, whatever the options.
    /// </summary>
    private BindingOptions[] WriteIndexedHeader(FormulaNode2 node, ushort index, BindingOptions options, EncodeContext context)
    {
        node.qqr(new byte[3]);
        if (ltx())
        {
            node.qqs()[0] = 33;
        }
        else
        {
            switch (options)
            {
                case BindingOptions.Reference:
                    node.qqs()[0] = 33;
                    break;
                case BindingOptions.Value:
                    // A Value request becomes 97 only when alfi reports Array binding for the
                    // index and the node's qqt() is not null. Otherwise it is 65.
                    if (Aggregator.alfi((int)index, context) == BindingOptions.Array && node.qqt() != null)
                    {
                        node.qqs()[0] = 97;
                    }
                    else
                    {
                        node.qqs()[0] = 65;
                    }
                    break;
                case BindingOptions.Array:
                    node.qqs()[0] = 97;
                    break;
            }
        }
        Array.Copy(BitConverter.GetBytes(index), 0, node.qqs(), 1, 2);
        return Aggregator.alfk((int)index, context);
    }

    /// <summary>
    /// Finds or creates the name in a book and writes a 7-byte record: option byte, reference index
    /// at bytes 1-2 and a 1-based name position at bytes 3-4, with bytes 5-6 left at zero.
    /// </summary>
    private void WriteNamedEntry(FormulaNode2 node, string name, BindingOptions options)
    {
        string entryName = name;
        int bookIndex = -1;
        int refIndex = -1;
        int nameIndex = -1;
        ChartList books = Sheet.sru();
        bool bookFound = false;
        bool nameFound = false;
        CellCursor book = null;

        // Only the first book whose andj() is true is used.
        for (int index = 0; index < books.Count; index++)
        {
            book = books.aiuv(index);
            if (book.andj())
            {
                bookIndex = index;
                bookFound = true;
                break;
            }
        }

        if (bookFound)
        {
            refIndex = Sheet.ssb().lwg(bookIndex, 65534, 65534);
            for (int position = 0; position < book.andd().Count; position++)
            {
                BufferStream existing = (BufferStream)book.andd()[position];
                // Names are matched case-insensitively through ToUpper on both sides. A match
                // gives its 1-based position, for example position 0 gives nameIndex 1.
                if (existing.awlm().ToUpper() == entryName.ToUpper())
                {
                    nameIndex = position + 1;
                    nameFound = true;
                    break;
                }
            }
            // A missing name is appended, so its index is the new entry count, which is its
            // 1-based position.
            if (!nameFound)
            {
                BufferStream added = new BufferStream(book);
                added.awlg(entryName, false);
                book.andd().Add((object)added);
                nameIndex = book.andd().Count;
            }
        }
        else
        {
            // With no suitable book, a new AddIn book holding just this name is created and
            // appended to sru(). Its reference index is then registered under the last list
            // position.
            book = new CellCursor();
            book.andc(ItemKind.AddIn);
            BufferStream added = new BufferStream(book);
            added.awlg(entryName, false);
            book.andd().Add((object)added);
            nameIndex = 1;
            Sheet.sru().aiuw(book);
            refIndex = Sheet.ssb().lwf((ushort)(Sheet.sru().Count - 1), (ushort)65534, (ushort)65534);
        }

        byte[] record = new byte[7];
        Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, record, 1, 2);
        Array.Copy(BitConverter.GetBytes((ushort)nameIndex), 0, record, 3, 2);
        switch (options)
        {
            case BindingOptions.Reference:
                record[0] = 57;
                break;
            case BindingOptions.Value:
                record[0] = 89;
                break;
            case BindingOptions.Array:
                record[0] = 121;
                break;
        }
        // The node's token kind is set to ExternalName before the record bytes are attached.
        node.qqr(FormulaTokenKind.ExternalName);
        node.qqr(record);
    }
}
