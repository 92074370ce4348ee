/*
 * Builds the byte tokens for parts of a formula tree: a sheet-qualified range reference, a call
 * header, two kinds of function token, and an external name reference. Most encoders write a
 * leading byte chosen by the requested TokenKind6 (reference, value or array), followed by indexes
 * written with BitConverter. References and names are resolved against Context, whose SupBook list
 * and extern sheet table can grow here when a needed entry is missing. The function encoders store
 * their bytes on the node and return argument kinds looked up for the function.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellEncoder
{
    /// <summary>
    /// Produces an 11-byte token: byte 0 is the kind, bytes 1-2 the extern sheet index, 3-4 and 5-6
    /// the first and last row, 7 and 9 the first and last column, and 8 and 10 flag bytes where 128
    /// marks a relative row and 64 a relative column. separatorIndex is the position in firstCell
    /// of the character between the sheet name and the cell, and lastCell carries no sheet part.
    /// </summary>
    private byte[] EncodeFormula(FormulaNode node, string firstCell, string lastCell, int separatorIndex, TokenKind6 kind)
    {
        // When lastCell contains the decoded marker, the two endpoints are encoded as separate
        // references and joined by one trailing byte 0x11, so the result length is the sum of both
        // plus one.
        if (lastCell.IndexOf(RecordTableEnumerator.DecodeString("", 3)) != -1)
        {
            byte[] first = EncodeReference(node, firstCell, TokenKind6.Reference);
            byte[] last = EncodeReference(node, lastCell, TokenKind6.Reference);
            byte[] combined = new byte[first.Length + last.Length + 1];
            Array.Copy(first, combined, first.Length);
            Array.Copy(last, 0, combined, first.Length, last.Length);
            combined[combined.Length - 1] = 0x11;
            return combined;
        }

        // The extern sheet entry added below points at the first local SupBook; with no SupBooks,
        // or none local, index 0 is used.
        int supBookIndex = 0;
        if (Context.SupBooks() != null && Context.SupBooks().Count != 0)
        {
            for (int i = 0; i < Context.SupBooks().Count; i++)
            {
                SupBook supBook = Context.SupBooks().Get(i);
                if (supBook.IsLocal())
                {
                    supBookIndex = i;
                    break;
                }
            }
        }

        // Any failure inside, including the shape mismatch thrown further down, is rethrown as a
        // FormulaException carrying ErrorMessage.
        try
        {
            string sheetName = UnquoteName(firstCell.Substring(0, separatorIndex));
            int[] sheetRange = ValueConverter.ResolveSheetRange(Context, sheetName);
            // Only the first sheet of the resolved range is used; -1 means the sheet is unknown,
            // and a new extern sheet entry is created so the token still has an index.
            int sheetIndex = sheetRange[0];
            if (sheetIndex == -1)
            {
                sheetIndex = Context.ExternSheets().AddEntry(supBookIndex, -1);
            }

            byte[] data = new byte[11];
            Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, 1, 2);
            // From here firstCell holds only the cell part after the separator.
            firstCell = firstCell.Substring(separatorIndex + 1);

            int row, column;
            bool rowAbsolute = false, columnAbsolute = false, wholeRow = false, wholeColumn = false;
            ParseIndexPair(firstCell, out row, out column, true, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);

            // A whole row has no column, so the last column byte is set to 255 and keeps that
            // value, since the last-cell whole-row branch never writes byte 9.
            if (wholeRow)
            {
                // In array context a relative row is stored as an offset from FirstRowIndex,
                // wrapped into 16 bits when negative: with FirstRowIndex 5 and row 3, 65535 - 5 +
                // 3 + 1 gives 65534, which stands for -2.
                if (!IsArray() || rowAbsolute)
                    Array.Copy(BitConverter.GetBytes(row), 0, data, 3, 2);
                else if (row < FirstRowIndex)
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - FirstRowIndex + row + 1)), 0, data, 3, 2);
                else
                    Array.Copy(BitConverter.GetBytes((ushort)(row - FirstRowIndex)), 0, data, 3, 2);

                data[9] = 255;
                if (!rowAbsolute)
                    data[8] |= 128;
            }
            else if (wholeColumn)
            {
                // A whole column spans every row, so the last row bytes 5-6 are set to 65535 and
                // are left untouched when the last cell is written.
                data[5] = 255;
                data[6] = 255;

                // Relative columns wrap in one byte the same way: with ColumnIndex 4 and column 2,
                // 255 - 4 + 2 + 1 gives 254, which stands for -2.
                if (!IsArray() || columnAbsolute)
                    data[7] = (byte)column;
                else if (column < ColumnIndex)
                    data[7] = (byte)(255 - ColumnIndex + column + 1);
                else
                    data[7] = (byte)(column - ColumnIndex);

                if (!columnAbsolute)
                    data[8] |= 64;
            }
            else
            {
                if (!IsArray() || rowAbsolute)
                    Array.Copy(BitConverter.GetBytes(row), 0, data, 3, 2);
                else if (row < FirstRowIndex)
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - FirstRowIndex + row + 1)), 0, data, 3, 2);
                else
                    Array.Copy(BitConverter.GetBytes((ushort)(row - FirstRowIndex)), 0, data, 3, 2);

                if (!IsArray() || columnAbsolute)
                    data[7] = (byte)column;
                else if (column < ColumnIndex)
                    data[7] = (byte)(255 - ColumnIndex + column + 1);
                else
                    data[7] = (byte)(column - ColumnIndex);

                if (!rowAbsolute)
                    data[8] |= 128;
                if (!columnAbsolute)
                    data[8] |= 64;
            }

            // The first cell's shape is kept and the ref flags are reset before reuse, so nothing
            // from the first parse carries into the second.
            bool firstWholeRow = wholeRow;
            bool firstWholeColumn = wholeColumn;
            rowAbsolute = false;
            columnAbsolute = false;
            wholeRow = false;
            wholeColumn = false;
            ParseIndexPair(lastCell, out row, out column, true, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);

            // Both ends must have the same shape: a whole row cannot pair with a whole column or a
            // single cell.
            if (firstWholeRow != wholeRow || firstWholeColumn != wholeColumn)
            {
                throw new FormulaException(ErrorCode2.InvalidFormula, RecordTableEnumerator.DecodeString("", 3));
            }

            if (wholeRow)
            {
                if (!IsArray() || rowAbsolute)
                    Array.Copy(BitConverter.GetBytes(row), 0, data, 5, 2);
                else if (row < FirstRowIndex)
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - FirstRowIndex + row + 1)), 0, data, 5, 2);
                else
                    Array.Copy(BitConverter.GetBytes((ushort)(row - FirstRowIndex)), 0, data, 5, 2);

                if (!rowAbsolute)
                    data[10] |= 128;
            }
            else if (wholeColumn)
            {
                if (!IsArray() || columnAbsolute)
                    data[9] = (byte)column;
                else if (column < ColumnIndex)
                    data[9] = (byte)(255 - ColumnIndex + column + 1);
                else
                    data[9] = (byte)(column - ColumnIndex);

                if (!columnAbsolute)
                    data[10] |= 64;
            }
            else
            {
                if (!IsArray() || rowAbsolute)
                    Array.Copy(BitConverter.GetBytes(row), 0, data, 5, 2);
                else if (row < FirstRowIndex)
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - FirstRowIndex + row + 1)), 0, data, 5, 2);
                else
                    Array.Copy(BitConverter.GetBytes((ushort)(row - FirstRowIndex)), 0, data, 5, 2);

                if (!IsArray() || columnAbsolute)
                    data[9] = (byte)column;
                else if (column < ColumnIndex)
                    data[9] = (byte)(255 - ColumnIndex + column + 1);
                else
                    data[9] = (byte)(column - ColumnIndex);

                if (!rowAbsolute)
                    data[10] |= 128;
                if (!columnAbsolute)
                    data[10] |= 64;
            }

            // The leading byte steps by 0x20 per kind; any other kind leaves it 0.
            switch (kind)
            {
                case TokenKind6.Reference:
                    data[0] = 0x3b;
                    break;
                case TokenKind6.Value:
                    data[0] = 0x5b;
                    break;
                case TokenKind6.Array:
                    data[0] = 0x7b;
                    break;
            }

            return data;
        }
        catch (Exception)
        {
            throw new FormulaException(ErrorCode2.InvalidFormula, ErrorMessage);
        }
    }

    /// <summary>
    /// Writes a four-byte header: with no children it is 0x19, 0x10 and two zero bytes; otherwise
    /// the kind byte, the child count, 4 and a zero byte. Both paths return the Sum argument kinds.
    /// </summary>
    private TokenKind6[] EncodeTokenHeader(FormulaNode node, TokenKind6 kind)
    {
        if (node.Children() == null || node.Children().Count == 0)
        {
            node.SetData(new byte[2 + 2]);
            node.Data()[0] = 0x19;
            node.Data()[1] = 0x10;
            return FunctionArgumentKinds.Sum;
        }

        // The child count is stored in a single byte, so more than 255 children are rejected.
        if (node.Children().Count > 255)
        {
            throw new FormulaException(ErrorCode2.InvalidFormula, ErrorMessage);
        }

        node.SetData(new byte[2 + 2]);
        if (kind != TokenKind6.Array)
            node.Data()[0] = 0x42;
        else
            node.Data()[0] = 0x62;
        node.Data()[1] = (byte)node.Children().Count;
        node.Data()[2] = 4;
        return FunctionArgumentKinds.Sum;
    }

    /// <summary>
    /// Four bytes: the kind byte, the child count (0 when there are none), and the function index
    /// in bytes 2-3; the argument kinds come from ValueConverter for that index and options.
    /// </summary>
    private TokenKind6[] EncodeReferenceToken(FormulaNode node, ushort functionIndex, TokenKind6 kind, ParseOptions options)
    {
        node.SetData(new byte[2 + 2]);
        switch (kind)
        {
            case TokenKind6.Reference:
                node.Data()[0] = 0x22;
                break;
            case TokenKind6.Value:
                node.Data()[0] = 0x42;
                break;
            case TokenKind6.Array:
                node.Data()[0] = 0x62;
                break;
        }

        if (node.Children() != null && node.Children().Count != 0)
        {
            node.Data()[1] = (byte)node.Children().Count;
        }

        Array.Copy(BitConverter.GetBytes(functionIndex), 0, node.Data(), 2, 2);
        return ValueConverter.GetArgumentKinds((int)functionIndex, options);
    }

    /// <summary>
    /// Three bytes: the kind byte, then the function index in bytes 1-2, with no child count.
    /// </summary>
    private TokenKind6[] EncodeRangeToken(FormulaNode node, ushort functionIndex, TokenKind6 kind, ParseOptions options)
    {
        node.SetData(new byte[2 + 1]);
        // In array context the reference byte 0x21 is used whatever kind was requested.
        if (IsArray())
        {
            node.Data()[0] = 0x21;
        }
        else
        {
            switch (kind)
            {
                case TokenKind6.Reference:
                    node.Data()[0] = 0x21;
                    break;
                case TokenKind6.Value:
                    // A value request becomes the array byte 0x61 only when the function returns
                    // an array and the node has a parent; a root node always gets 0x41.
                    if (ValueConverter.GetReturnKind((int)functionIndex, options) != TokenKind6.Array || node.Parent() == null)
                        node.Data()[0] = 0x41;
                    else
                        node.Data()[0] = 0x61;
                    break;
                case TokenKind6.Array:
                    node.Data()[0] = 0x61;
                    break;
            }
        }

        Array.Copy(BitConverter.GetBytes(functionIndex), 0, node.Data(), 1, 2);
        return ValueConverter.GetArgumentKinds((int)functionIndex, options);
    }

    /// <summary>
    /// Encodes name as a seven-byte token and stores it on the node with token type NameX: byte 0
    /// is the kind, bytes 1-2 the extern sheet index, bytes 3-4 the one-based position of the name
    /// within its SupBook, and bytes 5-6 stay zero.
    /// </summary>
    private void EncodeSheetName(FormulaNode node, string name, TokenKind6 kind)
    {
        int supBookIndex = -1;
        int sheetIndex = -1;
        int nameIndex = -1;
        var supBooks = Context.SupBooks();

        var found = false;
        var exists = false;

        SupBook supBook = null;

        // Only the first SupBook whose IsAbsolute holds is used.
        for (int i = 0; i < supBooks.Count; i++)
        {
            supBook = supBooks.Get(i);
            if (supBook.IsAbsolute())
            {
                supBookIndex = i;
                found = true;
                break;
            }
        }

        if (found)
        {
            sheetIndex = Context.ExternSheets().GetEntryIndex(supBookIndex, 65534, 65534);
            // Names compare case-insensitively through ToUpper; a match yields its one-based
            // position, so the first child is index 1.
            for (int i = 0; i < supBook.Children().Count; i++)
            {
                SheetReference existing = (SheetReference)supBook.Children()[i];
                if (existing.Name().ToUpper() == name.ToUpper())
                {
                    nameIndex = i + 1;
                    exists = true;
                    break;
                }
            }

            // A missing name is appended, so its index equals the new child count.
            if (!exists)
            {
                var added = new SheetReference(supBook);
                added.SetName(name, false);
                supBook.Children().Add(added);
                nameIndex = supBook.Children().Count;
            }
        }
        else
        {
            // With no matching SupBook, a new add-in SupBook holding just this name is appended,
            // and an extern sheet entry is added for its position, which is the last in the list.
            supBook = new SupBook();
            supBook.Kind(TokenKind2.AddIn);
            var created = new SheetReference(supBook);
            created.SetName(name, false);
            supBook.Children().Add(created);
            nameIndex = 1;
            Context.SupBooks().Add(supBook);
            sheetIndex = Context.ExternSheets().AddEntry((ushort)(Context.SupBooks().Count - 1), (ushort)65534, (ushort)65534);
        }

        byte[] result = new byte[7];
        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, result, 1, 2);
        Array.Copy(BitConverter.GetBytes((ushort)nameIndex), 0, result, 3, 2);

        // As in the range token, any kind other than the three leaves byte 0 as 0.
        switch (kind)
        {
            case TokenKind6.Reference:
                result[0] = 0x39;
                break;
            case TokenKind6.Value:
                result[0] = 0x59;
                break;
            case TokenKind6.Array:
                result[0] = 0x79;
                break;
        }

        node.SetTokenType(FormulaTokenType.NameX);
        node.SetData(result);
    }
}
