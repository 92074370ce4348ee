/*
 * Turns parts of a parsed formula tree into byte tokens. The two range builders turn a
 * sheet-qualified pair of cell endpoints into one 15-byte area token with a reference-table index,
 * or fall back to encoding each endpoint through EncodeToken and joining them with a trailing 17
 * byte. The Write methods fill RecordNode.Data for function-call and external-name nodes, and the
 * function writers return argument operand classes so the caller can encode the node's children
 * with them. All of them read shared state: Book's external books and reference table (which
 * BuildSplitRecord and WriteNamedEntry can grow), IsDirty(), ColumnOffset, RowOffset and
 * ErrorMessage.
 */
using System;

internal partial class FormulaEncoder
{
    /// <summary>
    /// Encodes sheetName!firstCell:lastCell as one 15-byte token when both endpoints parse as the
    /// same kind (both whole rows, both whole columns, or both cells). Otherwise it returns the two
    /// endpoints' own encodings followed by a 17 byte. Any exception, including one thrown by the
    /// fallback EncodeToken calls, is replaced by a FormulaException carrying ErrorMessage.
    /// </summary>
    private byte[] BuildRecordPair(RecordNode node, string sheetName, string firstCell, string lastCell, TextAlignment2 operandClass)
    {
        try
        {
            // The name is unquoted before lookup so that a quoted and an unquoted sheet name
            // resolve to the same reference entry.
            sheetName = UnquoteName(sheetName);
            int[] sheetRange = ValueConverter.ParseSheetReference(Book, sheetName);
            // Only the first element of the parsed sheet range is used; it becomes the two-byte
            // reference index at offsets 1–2.
            int referenceIndex = sheetRange[0];
            // Layout: byte 0 is the class code, 1–2 the reference index, 3–6 and 7–10 the first
            // and last rows, 11–12 and 13–14 the first and last columns; relative flags go into
            // the high bytes 12 and 14.
            byte[] array = new byte[15];
            // BitConverter writes the index in the machine's byte order, so the same order is
            // assumed by whatever reads the token.
            Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, array, 1, 2);
            bool firstRowAbsolute = false;
            bool firstColumnAbsolute = false;
            bool firstIsRow = false;
            bool firstIsColumn = false;
            bool lastRowAbsolute = false;
            bool lastColumnAbsolute = false;
            bool lastIsRow = false;
            bool lastIsColumn = false;
            int firstRow;
            int firstColumn;
            int lastRow;
            int lastColumn;
            // Both endpoints are parsed with the same flags; the ref booleans report whether the
            // row or column carried an absolute marker and whether the text named only a row or
            // only a column.
            bool firstParsed = TryParseCellReference(firstCell, out firstRow, out firstColumn, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstIsRow, ref firstIsColumn);
            bool lastParsed = TryParseCellReference(lastCell, out lastRow, out lastColumn, true, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastIsRow, ref lastIsColumn);
            // Mixing kinds, such as a whole row with a single cell, cannot share one token, so
            // such pairs fall through to the two-token encoding below.
            if (firstParsed && lastParsed && firstIsRow == lastIsRow && firstIsColumn == lastIsColumn)
            {
                if (firstIsRow)
                {
                    ValueCodec.WriteIntOffset(array, 3, firstRow, ColumnOffset, firstRowAbsolute, IsDirty());
                    ValueCodec.WriteIntOffset(array, 7, lastRow, ColumnOffset, lastRowAbsolute, IsDirty());
                    // A row-only reference has no parsed columns, so the first-column slot stays
                    // zero and the last-column slot gets the fixed value 16383.
                    Array.Copy(BitConverter.GetBytes(16383), 0, array, 13, 2);
                    // Bit 128 of a column's high byte marks the matching row as relative and bit
                    // 64 marks the column as relative; both flags live on the column fields
                    // because rows use all four bytes.
                    if (!firstRowAbsolute)
                    {
                        array[12] |= 128;
                    }
                    if (!lastRowAbsolute)
                    {
                        array[14] |= 128;
                    }
                }
                else if (firstIsColumn)
                {
                    // A column-only reference leaves the first row at zero and writes the fixed
                    // last row 1048575 across all four bytes 7–10.
                    Array.Copy(BitConverter.GetBytes(1048575), 0, array, 7, 4);
                    ValueCodec.WriteShortColumn(array, 11, firstColumn, RowOffset, firstColumnAbsolute, IsDirty());
                    ValueCodec.WriteShortColumn(array, 13, lastColumn, RowOffset, lastColumnAbsolute, IsDirty());
                    if (!firstColumnAbsolute)
                    {
                        array[12] |= 64;
                    }
                    if (!lastColumnAbsolute)
                    {
                        array[14] |= 64;
                    }
                }
                else
                {
                    // Full cell range: both rows and both columns are written, and each endpoint
                    // gets its own pair of relative flags.
                    ValueCodec.WriteIntOffset(array, 3, firstRow, ColumnOffset, firstRowAbsolute, IsDirty());
                    ValueCodec.WriteIntOffset(array, 7, lastRow, ColumnOffset, lastRowAbsolute, IsDirty());
                    ValueCodec.WriteShortColumn(array, 11, firstColumn, RowOffset, firstColumnAbsolute, IsDirty());
                    ValueCodec.WriteShortColumn(array, 13, lastColumn, RowOffset, lastColumnAbsolute, IsDirty());
                    if (!firstRowAbsolute)
                    {
                        array[12] |= 128;
                    }
                    if (!firstColumnAbsolute)
                    {
                        array[12] |= 64;
                    }
                    if (!lastRowAbsolute)
                    {
                        array[14] |= 128;
                    }
                    if (!lastColumnAbsolute)
                    {
                        array[14] |= 64;
                    }
                }
                // The class code differs by 32 between the three operand classes; any other class
                // leaves byte 0 at zero.
                switch (operandClass)
                {
                    case TextAlignment2.Reference:
                        array[0] = 59;
                        break;
                    case TextAlignment2.Value:
                        array[0] = 91;
                        break;
                    case TextAlignment2.Array:
                        array[0] = 123;
                        break;
                }
                return array;
            }
            // The fallback always encodes endpoints as references unless an array class was
            // requested.
            if (operandClass != TextAlignment2.Array)
            {
                operandClass = TextAlignment2.Reference;
            }
            // The node is reused as scratch: Name is swapped to each endpoint and Data cleared so
            // EncodeToken re-encodes it from the name. The node keeps lastCell as its Name
            // afterwards.
            node.Name = firstCell;
            node.Data = null;
            byte[] firstBytes = EncodeToken(node, node.Name, operandClass);
            node.Name = lastCell;
            node.Data = null;
            byte[] lastBytes = EncodeToken(node, node.Name, operandClass);
            array = new byte[firstBytes.Length + lastBytes.Length + 1];
            Array.Copy(firstBytes, 0, array, 0, firstBytes.Length);
            Array.Copy(lastBytes, 0, array, firstBytes.Length, lastBytes.Length);
            // The trailing 17 follows both endpoint encodings, so it is applied to the two
            // operands already on the stack.
            array[array.Length - 1] = 17;
            return array;
        }
        catch (Exception)
        {
            // The original exception is dropped; callers only see the generic formula error.
            throw new FormulaException(ErrorCode3.FormulaError, ErrorMessage);
        }
    }

    /// <summary>
    /// Like BuildRecordPair, but firstCell still holds the sheet prefix, which is cut at
    /// separatorIndex. A missing sheet is added to the reference table instead of being used as is.
    /// </summary>
    private byte[] BuildSplitRecord(RecordNode node, string firstCell, string lastCell, int separatorIndex, TextAlignment2 operandClass)
    {
        // When lastCell contains the decoded marker, both endpoints are encoded as plain reference
        // tokens and joined by 17. This path is outside the try block, so its exceptions propagate
        // unchanged.
        if (lastCell.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 8)) != -1)
        {
            byte[] firstBytes = EncodeToken(node, firstCell, TextAlignment2.Reference);
            byte[] lastBytes = EncodeToken(node, lastCell, TextAlignment2.Reference);
            byte[] combined = new byte[firstBytes.Length + lastBytes.Length + 1];
            Array.Copy(firstBytes, combined, firstBytes.Length);
            Array.Copy(lastBytes, 0, combined, firstBytes.Length, lastBytes.Length);
            combined[combined.Length - 1] = 17;
            return combined;
        }
        // bookIndex is the first external book flagged IsRelative; with no such book, or no
        // external books at all, it stays 0.
        int bookIndex = 0;
        if (Book.GetExternalBooks() != null && Book.GetExternalBooks().Count != 0)
        {
            for (int i = 0; i < Book.GetExternalBooks().Count; i++)
            {
                FilePath book = Book.GetExternalBooks().GetEntry(i);
                if (book.IsRelative)
                {
                    bookIndex = i;
                    break;
                }
            }
        }
        try
        {
            // Example: with firstCell "Sheet2!A1" and separatorIndex 6, the sheet name is "Sheet2"
            // and firstCell becomes "A1" below.
            string sheetName = firstCell.Substring(0, separatorIndex);
            sheetName = UnquoteName(sheetName);
            int[] sheetRange = ValueConverter.ParseSheetReference(Book, sheetName);
            int referenceIndex = sheetRange[0];
            // An index of -1 means the sheet was not found, so a new reference to bookIndex is
            // added and its index is used instead.
            if (referenceIndex == -1)
            {
                referenceIndex = Book.GetReferenceTable().AddReference(bookIndex, -1);
            }
            byte[] array = new byte[15];
            Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, array, 1, 2);
            // From here the encoding matches BuildRecordPair: the same 15-byte layout, flag bits
            // and class codes.
            firstCell = firstCell.Substring(separatorIndex + 1);
            bool firstRowAbsolute = false;
            bool firstColumnAbsolute = false;
            bool firstIsRow = false;
            bool firstIsColumn = false;
            bool lastRowAbsolute = false;
            bool lastColumnAbsolute = false;
            bool lastIsRow = false;
            bool lastIsColumn = false;
            int firstRow;
            int firstColumn;
            int lastRow;
            int lastColumn;
            bool firstParsed = TryParseCellReference(firstCell, out firstRow, out firstColumn, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstIsRow, ref firstIsColumn);
            bool lastParsed = TryParseCellReference(lastCell, out lastRow, out lastColumn, true, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastIsRow, ref lastIsColumn);
            if (firstParsed && lastParsed && firstIsRow == lastIsRow && firstIsColumn == lastIsColumn)
            {
                // Row-only pair: columns are 0 and 16383, and only row-relative bits are set.
                if (firstIsRow)
                {
                    ValueCodec.WriteIntOffset(array, 3, firstRow, ColumnOffset, firstRowAbsolute, IsDirty());
                    ValueCodec.WriteIntOffset(array, 7, lastRow, ColumnOffset, lastRowAbsolute, IsDirty());
                    Array.Copy(BitConverter.GetBytes(16383), 0, array, 13, 2);
                    if (!firstRowAbsolute)
                    {
                        array[12] |= 128;
                    }
                    if (!lastRowAbsolute)
                    {
                        array[14] |= 128;
                    }
                }
                else if (firstIsColumn)
                {
                    // Column-only pair: rows are 0 and 1048575, and only column-relative bits are
                    // set.
                    Array.Copy(BitConverter.GetBytes(1048575), 0, array, 7, 4);
                    ValueCodec.WriteShortColumn(array, 11, firstColumn, RowOffset, firstColumnAbsolute, IsDirty());
                    ValueCodec.WriteShortColumn(array, 13, lastColumn, RowOffset, lastColumnAbsolute, IsDirty());
                    if (!firstColumnAbsolute)
                    {
                        array[12] |= 64;
                    }
                    if (!lastColumnAbsolute)
                    {
                        array[14] |= 64;
                    }
                }
                else
                {
                    ValueCodec.WriteIntOffset(array, 3, firstRow, ColumnOffset, firstRowAbsolute, IsDirty());
                    ValueCodec.WriteIntOffset(array, 7, lastRow, ColumnOffset, lastRowAbsolute, IsDirty());
                    ValueCodec.WriteShortColumn(array, 11, firstColumn, RowOffset, firstColumnAbsolute, IsDirty());
                    ValueCodec.WriteShortColumn(array, 13, lastColumn, RowOffset, lastColumnAbsolute, IsDirty());
                    if (!firstRowAbsolute)
                    {
                        array[12] |= 128;
                    }
                    if (!firstColumnAbsolute)
                    {
                        array[12] |= 64;
                    }
                    if (!lastRowAbsolute)
                    {
                        array[14] |= 128;
                    }
                    if (!lastColumnAbsolute)
                    {
                        array[14] |= 64;
                    }
                }
                switch (operandClass)
                {
                    case TextAlignment2.Reference:
                        array[0] = 59;
                        break;
                    case TextAlignment2.Value:
                        array[0] = 91;
                        break;
                    case TextAlignment2.Array:
                        array[0] = 123;
                        break;
                }
                return array;
            }
            // Fallback for endpoints that did not parse or differ in kind, with the sheet prefix
            // already stripped from firstCell.
            if (operandClass != TextAlignment2.Array)
            {
                operandClass = TextAlignment2.Reference;
            }
            node.Name = firstCell;
            node.Data = null;
            byte[] firstEncoded = EncodeToken(node, node.Name, operandClass);
            node.Name = lastCell;
            node.Data = null;
            byte[] lastEncoded = EncodeToken(node, node.Name, operandClass);
            array = new byte[firstEncoded.Length + lastEncoded.Length + 1];
            Array.Copy(firstEncoded, 0, array, 0, firstEncoded.Length);
            Array.Copy(lastEncoded, 0, array, firstEncoded.Length, lastEncoded.Length);
            array[array.Length - 1] = 17;
            return array;
        }
        catch (Exception)
        {
            throw new FormulaException(ErrorCode3.FormulaError, ErrorMessage);
        }
    }

    /// <summary>
    /// Fills a 4-byte header for a node. With children it takes the same shape as
    /// WriteFormatRecord's output: a class code, the child count, and function index 4 stored in
    /// bytes 2–3 (byte 3 stays zero). Without children it writes 25, 16, 0, 0. It returns an empty
    /// class list, so children get no argument classes from here.
    /// </summary>
    private TextAlignment2[] WriteHeader(RecordNode node, TextAlignment2 operandClass)
    {
        if (node.Children != null && node.Children.Count != 0)
        {
            // The count is stored in a single byte, so more than 255 children cannot be encoded
            // and raise a formula error.
            if (node.Children.Count > 255)
            {
                throw new FormulaException(ErrorCode3.FormulaError, ErrorMessage);
            }
            node.Data = new byte[4];
            if (operandClass == TextAlignment2.Array)
            {
                node.Data[0] = 98;
            }
            else
            {
                node.Data[0] = 66;
            }
            node.Data[1] = (byte)node.Children.Count;
            node.Data[2] = 4;
        }
        else
        {
            node.Data = new byte[4];
            node.Data[0] = 25;
            node.Data[1] = 16;
        }
        return FormulaToken2.EMPTY_ARRAY;
    }

    /// <summary>
    /// Builds a 4-byte call record: the class code, the argument count and the two-byte function
    /// index. It returns the function's argument classes from ValueConverter for encoding the
    /// children.
    /// </summary>
    private TextAlignment2[] WriteFormatRecord(RecordNode node, ushort functionIndex, TextAlignment2 operandClass, CalcOption option)
    {
        node.Data = new byte[4];
        switch (operandClass)
        {
            case TextAlignment2.Reference:
                node.Data[0] = 34;
                break;
            case TextAlignment2.Value:
                node.Data[0] = 66;
                break;
            case TextAlignment2.Array:
                node.Data[0] = 98;
                break;
        }
        // With no children the count byte stays 0; otherwise the count is cast to one byte.
        if (node.Children != null && node.Children.Count != 0)
        {
            node.Data[1] = (byte)node.Children.Count;
        }
        Array.Copy(BitConverter.GetBytes(functionIndex), 0, node.Data, 2, 2);
        return ValueConverter.GetArgumentClasses(functionIndex, option);
    }

    /// <summary>
    /// Builds a 3-byte call record with no count byte: the class code followed by the two-byte
    /// function index. It returns the same argument-class list as WriteFormatRecord.
    /// </summary>
    private TextAlignment2[] WriteNumericRecord(RecordNode node, ushort functionIndex, TextAlignment2 operandClass, CalcOption option)
    {
        node.Data = new byte[3];
        // When IsDirty() is true the reference code 33 is used whatever class was requested.
        if (IsDirty())
        {
            node.Data[0] = 33;
        }
        else
        {
            switch (operandClass)
            {
                case TextAlignment2.Reference:
                    node.Data[0] = 33;
                    break;
                case TextAlignment2.Value:
                    // A value-class call whose function returns an array class gets the array code
                    // 97, but only when the node has a parent; a top-level call keeps the value
                    // code 65.
                    if (ValueConverter.GetReturnClass(functionIndex, option) == TextAlignment2.Array && node.Parent != null)
                    {
                        node.Data[0] = 97;
                    }
                    else
                    {
                        node.Data[0] = 65;
                    }
                    break;
                case TextAlignment2.Array:
                    node.Data[0] = 97;
                    break;
            }
        }
        Array.Copy(BitConverter.GetBytes(functionIndex), 0, node.Data, 1, 2);
        return ValueConverter.GetArgumentClasses(functionIndex, option);
    }

    /// <summary>
    /// Encodes name as a reference to an external name and rewrites the node as an ExternalName
    /// token. It reuses the first IsAbsolute external book, or else appends a new add-in book
    /// holding just this name.
    /// </summary>
    private void WriteNamedEntry(RecordNode node, string name, TextAlignment2 operandClass)
    {
        string entryName = name;
        int bookIndex = -1;
        int referenceIndex = -1;
        int nameIndex = -1;
        EntryCollection3 books = Book.GetExternalBooks();
        bool bookFound = false;
        bool nameFound = false;
        FilePath book = null;
        // After the loop, book holds the last entry visited; it is only used when bookFound is
        // true, and then it is the matched entry.
        for (int i = 0; i < books.Count; i++)
        {
            book = books.GetEntry(i);
            if (book.IsAbsolute)
            {
                bookIndex = i;
                bookFound = true;
                break;
            }
        }
        if (bookFound)
        {
            // The reference is looked up with 65534 in both sheet fields, the same pair used when
            // the add-in book's reference is created below.
            referenceIndex = Book.GetReferenceTable().GetReference(bookIndex, 65534, 65534);
            for (int j = 0; j < book.Entries.Count; j++)
            {
                ExternalName existing = (ExternalName)book.Entries[j];
                // Names are matched without regard to case by comparing upper-cased forms, so
                // "sum" finds an existing "SUM".
                if (existing.GetName().ToUpper() == entryName.ToUpper())
                {
                    // Name indexes are 1-based: the entry at position j gets index j + 1.
                    nameIndex = j + 1;
                    nameFound = true;
                    break;
                }
            }
            if (!nameFound)
            {
                ExternalName added = new ExternalName(book);
                added.SetName(entryName, true);
                book.Entries.Add(added);
                // The appended name is last, so its 1-based index equals the new entry count.
                nameIndex = book.Entries.Count;
            }
        }
        else
        {
            book = new FilePath();
            book.Mode = ValueKind6.AddIn;
            ExternalName item = new ExternalName(book);
            item.SetName(entryName, true);
            book.Entries.Add(item);
            nameIndex = 1;
            // The new book is appended before the reference is added, so Count - 1 is the new
            // book's index.
            Book.GetExternalBooks().AppendEntry(book);
            referenceIndex = Book.GetReferenceTable().AddReference((ushort)(Book.GetExternalBooks().Count - 1), (ushort)65534, (ushort)65534);
        }
        // 7-byte token: the class code, the reference index at 1–2 and the name index at 3–4;
        // bytes 5–6 stay zero.
        byte[] array = new byte[7];
        Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, array, 1, 2);
        Array.Copy(BitConverter.GetBytes((ushort)nameIndex), 0, array, 3, 2);
        switch (operandClass)
        {
            case TextAlignment2.Reference:
                array[0] = 57;
                break;
            case TextAlignment2.Value:
                array[0] = 89;
                break;
            case TextAlignment2.Array:
                array[0] = 121;
                break;
        }
        // Kind is changed as well as Data, so later stages treat the node as an external name and
        // not by its earlier kind.
        node.Kind = OperandKind2.ExternalName;
        node.Data = array;
    }
}
