/*
 * Turns parsed formula operands into byte tokens: function calls become a kind byte plus a
 * two-byte function index, and names become tokens that carry a reference-table index and a
 * one-based name index. ResolveOperands decides whether a node is a known function or a name, and
 * hands unknown names to ParseAreaToken. ParseCellToken and ParseAreaToken look names up in the
 * context's name table after EnsureInternalBook has run. BuildNameToken, ResolveSheetSpan and
 * LocateSheetIndex work on the external-book list and the reference table, and add book, sheet and
 * reference entries when a lookup finds none, so they change shared context state. Where a token's
 * first byte depends on the class, the Reference, Value and Array variants are 32 apart (33/65/97,
 * 34/66/98, 35/67/99, 57/89/121).
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellEncoder
{
    /// <summary>
    /// Returns the parameter classes to use for the node's arguments. As a side effect it either
    /// fills the node's bytes with a function token or marks the node as a name and stores a name
    /// token.
    /// </summary>
    private TokenKind6[] ResolveOperands(FormulaNode node, TokenKind6 tokenClass, ParseOptions options)
    {
        int prefixId = 7;
        string name = node.GetName();
        // A fixed prefix is stripped before the lookup, so the prefixed form and the bare form
        // find the same FunctionInfo.
        if (name.StartsWith(RecordTableEnumerator.b("", prefixId)))
        {
            name = name.Substring(RecordTableEnumerator.b("", prefixId).Length);
        }
        FunctionInfo info = FunctionInfo.Lookup(name, options);
        // Index 480 is treated as if no function were found, so it falls through to name encoding.
        if (info != null && info.Index == 480)
        {
            info = null;
        }
        // Unknown functions are encoded as names and get the default parameter classes.
        if (info == null)
        {
            node.SetKind(OperandKind.Name);
            node.SetBytes(ParseAreaToken(node, node.Text, tokenClass));
            return FunctionInfo.DefaultParameterClasses;
        }
        // Index 255 also encodes the node as a name through EncodeSheetName, but it keeps the
        // function's own parameter classes.
        if (info.Index == 255)
        {
            node.SetKind(OperandKind.Name);
            EncodeSheetName(node, node.Text, tokenClass);
            return info.ParameterClasses;
        }
        // A fixed argument count gives a 3-byte token: the kind byte, then the index in bytes 1-2.
        // No argument count is stored because the function fixes it.
        if (info.MinArguments == info.MaxArguments)
        {
            node.SetBytes(new byte[3]);
            // When IsArray is set, byte 0 is 33 whatever the token class is.
            if (IsArray)
            {
                node.GetBytes()[0] = 33;
            }
            else
            {
                switch (tokenClass)
                {
                    case TokenKind6.Reference:
                        node.GetBytes()[0] = 33;
                        break;
                    case TokenKind6.Value:
                        // A Value-class call to a function that returns an array gets the Array
                        // variant 97, but only when the node has a parent; a top-level node keeps
                        // 65.
                        if (info.ReturnClass == TokenKind6.Array && node.GetParent() != null)
                        {
                            node.GetBytes()[0] = 97;
                        }
                        else
                        {
                            node.GetBytes()[0] = 65;
                        }
                        break;
                    case TokenKind6.Array:
                        node.GetBytes()[0] = 97;
                        break;
                }
            }
            // Copies the first two bytes of BitConverter's four-byte output, which on a
            // little-endian platform are the low 16 bits. For example, index 4 writes 04 00.
            Array.Copy(BitConverter.GetBytes(info.Index), 0, node.GetBytes(), 1, 2);
        }
        else
        {
            // A variable argument count gives a 4-byte token: the kind byte, the argument count,
            // then the index in bytes 2-3.
            node.SetBytes(new byte[4]);
            switch (tokenClass)
            {
                case TokenKind6.Reference:
                    node.GetBytes()[0] = 34;
                    break;
                case TokenKind6.Value:
                    node.GetBytes()[0] = 66;
                    break;
                case TokenKind6.Array:
                    node.GetBytes()[0] = 98;
                    break;
            }
            // With null or empty arguments the count byte stays 0.
            if (node.GetArguments() != null && node.GetArguments().Count != 0)
            {
                node.GetBytes()[1] = (byte)node.GetArguments().Count;
            }
            Array.Copy(BitConverter.GetBytes(info.Index), 0, node.GetBytes(), 2, 2);
        }
        return info.ParameterClasses;
    }

    /// <summary>
    /// Encodes a name operand. Inside an array-constant scope or a name scope, the name must belong
    /// to that scope; otherwise it is resolved through the name table relative to the active sheet.
    /// </summary>
    private byte[] ParseCellToken(FormulaNode node, string name, TokenKind6 tokenClass)
    {
        int messageId = 3;
        Context.EnsureInternalBook();
        try
        {
            byte[] array;
            if (Context.GetCurrentScope() != null)
            {
                if (Context.GetCurrentScope() is ArrayConstant)
                {
                    ArrayConstant constant = (ArrayConstant)Context.GetCurrentScope();
                    int constantIndex = constant.IndexOf(name);
                    if (constantIndex == -1)
                    {
                        throw new FormulaException(ErrorCode2.NameNotFound, RecordTableEnumerator.b("", messageId));
                    }
                    // Scope tokens are 6 bytes: 24 and 29, then the scope's four-byte index of the
                    // name.
                    array = new byte[6];
                    array[0] = 24;
                    array[1] = 29;
                    Array.Copy(BitConverter.GetBytes(constantIndex), 0, array, 2, 4);
                    return array;
                }
                if (Context.GetCurrentScope() is NameScope)
                {
                    NameScope scope = (NameScope)Context.GetCurrentScope();
                    int scopeIndex = scope.IndexOf(name);
                    if (scopeIndex == -1)
                    {
                        throw new FormulaException(ErrorCode2.NameNotFound, RecordTableEnumerator.b("", messageId));
                    }
                    array = new byte[6];
                    array[0] = 24;
                    array[1] = 29;
                    Array.Copy(BitConverter.GetBytes(scopeIndex), 0, array, 2, 4);
                    return array;
                }
            }
            // An unresolved node is promoted to Name before the lookup, which makes the third
            // ResolveReference argument true for it.
            if (node.GetKind() == OperandKind.Unresolved)
            {
                node.SetKind(OperandKind.Name);
            }
            NameTable2 table = Context.GetNameTable();
            int sheetIndex;
            // Without a Book, the lookup uses sheet -1 in place of an active sheet index.
            if (Book == null)
            {
                sheetIndex = -1;
            }
            else
            {
                sheetIndex = Book.GetWorkbook().GetActiveSheet().GetIndex();
            }
            // ResolveReference returns the reference index in slot 0 (-1 when there is none) and
            // the name index in slot 1.
            int[] location = table.ResolveReference(sheetIndex, name, node.GetKind() == OperandKind.Name, true);
            int referenceIndex = location[0];
            int nameIndex = location[1];
            // With no reference the token is 5 bytes, with the name index stored one-based in
            // bytes 1-2, so index 0 is written as 1. Bytes 3-4 stay zero.
            if (referenceIndex == -1)
            {
                array = new byte[5];
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 1, 2);
                switch (tokenClass)
                {
                    case TokenKind6.Reference:
                        array[0] = 35;
                        break;
                    case TokenKind6.Value:
                        array[0] = 67;
                        break;
                    case TokenKind6.Array:
                        array[0] = 99;
                        break;
                }
            }
            else
            {
                // With a reference the token is 7 bytes: the reference index in bytes 1-2 and the
                // one-based name index in bytes 3-4. For example, reference 2 and name 0 give 02
                // 00 01 00 after the kind byte.
                array = new byte[7];
                Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, array, 1, 2);
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 3, 2);
                switch (tokenClass)
                {
                    case TokenKind6.Reference:
                        array[0] = 57;
                        break;
                    case TokenKind6.Value:
                        array[0] = 89;
                        break;
                    case TokenKind6.Array:
                        array[0] = 121;
                        break;
                }
            }
            return array;
        }
        catch (Exception)
        {
            // Any failure, including the NameNotFound exceptions thrown above, surfaces as
            // InvalidReference with ErrorMessage.
            throw new FormulaException(ErrorCode2.InvalidReference, ErrorMessage);
        }
    }

    /// <summary>
    /// Does the same lookup as the name-table path of ParseCellToken but without scope checks. It
    /// always marks the node as a name and always passes true as the third ResolveReference
    /// argument.
    /// </summary>
    private byte[] ParseAreaToken(FormulaNode node, string name, TokenKind6 tokenClass)
    {
        node.SetKind(OperandKind.Name);
        Context.EnsureInternalBook();
        try
        {
            byte[] array = null;
            NameTable2 table = Context.GetNameTable();
            int sheetIndex;
            if (Book == null)
            {
                sheetIndex = -1;
            }
            else
            {
                sheetIndex = Book.GetWorkbook().GetActiveSheet().GetIndex();
            }
            int[] location = table.ResolveReference(sheetIndex, name, true, true);
            int referenceIndex = location[0];
            int nameIndex = location[1];
            if (referenceIndex == -1)
            {
                array = new byte[5];
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 1, 2);
                switch (tokenClass)
                {
                    case TokenKind6.Reference:
                        array[0] = 35;
                        break;
                    case TokenKind6.Value:
                        if (node.GetKind() != OperandKind.Name)
                        {
                            array[0] = 67;
                        }
                        else
                        {
                            array[0] = 35;
                        }
                        break;
                    case TokenKind6.Array:
                        array[0] = 99;
                        break;
                }
            }
            else
            {
                array = new byte[7];
                Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, array, 1, 2);
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 3, 2);
                switch (tokenClass)
                {
                    case TokenKind6.Reference:
                        array[0] = 57;
                        break;
                    case TokenKind6.Value:
                        array[0] = 89;
                        break;
                    case TokenKind6.Array:
                        array[0] = 121;
                        break;
                }
            }
            return array;
        }
        catch (Exception)
        {
            throw new FormulaException(ErrorCode2.InvalidReference, ErrorMessage);
        }
    }

    /// <summary>
    /// True only for a string that starts with '[' and ends with ']'. For example, "[]" is true,
    /// "[" is false and an empty string is false.
    /// </summary>
    private bool IsBracketedName(string name)
    {
        if (name.Length > 0 && name[0] == '[' && name[name.Length - 1] == ']')
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Needs a '|' somewhere and a first character other than a single quote. For example, "a|b" is
    /// true, while "'a|b" and "ab" are false.
    /// </summary>
    private bool IsValidSheetName(string name)
    {
        if (name.IndexOf('|') == -1)
        {
            return false;
        }
        if (name.Length > 0 && name[0] != '\'')
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Scans from the end, so whichever of '!' or ':' comes last decides. "Sheet1!A1:B2" returns
    /// false because ':' is met first, and "A!B" returns true. A string with neither character,
    /// including an empty one, returns true.
    /// </summary>
    private bool IsSheetQualified(string text)
    {
        int i = text.Length - 1;
        while (i >= 0)
        {
            char c = text[i];
            if (c == '!')
            {
                return true;
            }
            if (c == ':')
            {
                return false;
            }
            i--;
        }
        return true;
    }

    /// <summary>
    /// Builds a 7-byte name token for a given book and reference. Internal-book names are found in
    /// the name table. For an external book, the name is matched case-insensitively against its
    /// SheetReference children and appended if absent, so the call can grow the book.
    /// </summary>
    internal static byte[] BuildNameToken(WorkbookContext4 context, int bookIndex, int referenceIndex, int scopeIndex, string name, OperandKind kind, TokenKind6 tokenClass)
    {
        int internalIndex = context.EnsureInternalBook();
        int nameIndex = -1;
        if (bookIndex == internalIndex)
        {
            nameIndex = context.GetNameTable().FindName(scopeIndex, name);
        }
        else
        {
            // Removes the first and last characters of a name that starts with a quote, so
            // "'Data'" becomes "Data".
            if (name.Length > 2 && name[0] == '\'')
            {
                name = name.Substring(1, name.Length - 2);
            }
            name = name.ToUpper();
            ExternalBook book = context.GetExternalBooks().GetBook(bookIndex);
            if (book.Children.Count > 0)
            {
                // The loop does not stop at a match, so when several children match, the last
                // one's index is used.
                for (int i = 0; i < book.Children.Count; i++)
                {
                    SheetReference reference = (SheetReference)book.Children[i];
                    if (reference.GetName().ToUpper() == name)
                    {
                        nameIndex = i;
                    }
                }
            }
            if (nameIndex == -1)
            {
                SheetReference added = new SheetReference(book);
                added.SetName(name);
                // The value returned by Add becomes the name index.
                nameIndex = book.Children.Add(added);
            }
        }
        byte[] array = new byte[7];
        switch (tokenClass)
        {
            case TokenKind6.Reference:
                array[0] = 57;
                break;
            case TokenKind6.Value:
                array[0] = 89;
                break;
            case TokenKind6.Array:
                array[0] = 121;
                break;
        }
        // Uses the same byte layout as the 7-byte token in ParseCellToken. A class outside the
        // three cases leaves byte 0 as 0.
        Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, array, 1, 2);
        Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 3, 2);
        return array;
    }

    /// <summary>
    /// Returns {bookIndex, referenceIndex} for a workbook path and an optional sheet name. It
    /// reuses a matching book when one exists; otherwise it appends a new external book with one
    /// reference entry.
    /// </summary>
    private static int[] ResolveSheetSpan(WorkbookContext4 context, string path, string sheetName, bool allowCreate)
    {
        int messageId = 5;
        int bookIndex = 0;
        int referenceIndex = 0;
        ArgumentParser books = context.GetExternalBooks();
        path = ExternalBook.NormalizePath(path, BorderKind3.Default);
        bool found = false;
        ExternalBook book;
        if (books != null)
        {
            // A numeric path is taken directly as a book index. Passing the book's own Definition
            // as the path makes the comparison in LocateSheetIndex match, so its sheet lookup
            // always runs.
            if (NameValidator.IsNumber(path))
            {
                bookIndex = int.Parse(path);
                book = books.GetBook(bookIndex);
                int[] located = LocateSheetIndex(context, book, book.Definition, sheetName, bookIndex);
                int sheetIndex;
                if (located != null)
                {
                    sheetIndex = located[0];
                }
                else
                {
                    sheetIndex = 0;
                }
                referenceIndex = context.GetReferenceTable().FindReference(bookIndex, sheetIndex);
                return new int[] { bookIndex, referenceIndex };
            }
            // Only books with IsRelative set are compared against the path, and the first match
            // wins.
            for (int i = 0; i < books.Count; i++)
            {
                book = books.GetBook(i);
                if (!book.IsRelative)
                {
                    continue;
                }
                int[] sheet = LocateSheetIndex(context, book, path, sheetName, i);
                found = sheet != null;
                if (found)
                {
                    bookIndex = i;
                    referenceIndex = context.GetReferenceTable().FindReference(i, sheet[0]);
                    break;
                }
            }
        }
        if (found)
        {
            return new int[] { bookIndex, referenceIndex };
        }
        // When no book list exists, one is created with an internal book at index 0 ahead of the
        // external one, so the new external book lands at index 1.
        if (context.GetExternalBooks() == null)
        {
            context.SetExternalBooks(new ArgumentParser());
            book = new ExternalBook();
            book.Kind = TokenKind2.Internal;
            context.GetExternalBooks().AddBook(book);
        }
        book = new ExternalBook();
        book.Kind = TokenKind2.External;
        book.Definition = path;
        // The Count read before AddBook equals the new book's index, which matches the Count - 1
        // used for the reference entry below.
        bookIndex = context.GetExternalBooks().Count;
        context.GetExternalBooks().AddBook(book);
        // With no sheet name, the book gets a single part from the fixed message string and a
        // reference that uses 65534 for both sheet fields. With a sheet name, both fields are 0,
        // the index of its only part.
        if (sheetName == null || sheetName == "")
        {
            book.Parts = new string[] { RecordTableEnumerator.b("", messageId) };
            referenceIndex = context.GetReferenceTable().AddReference((ushort)(context.GetExternalBooks().Count - 1), (ushort)65534, (ushort)65534);
        }
        else
        {
            book.Parts = new string[] { sheetName };
            referenceIndex = context.GetReferenceTable().AddReference((ushort)(context.GetExternalBooks().Count - 1), (ushort)0, (ushort)0);
        }
        return new int[] { bookIndex, referenceIndex };
    }

    /// <summary>
    /// Returns null when the book's Definition differs from path, compared case-insensitively.
    /// Otherwise it returns a one-element array with the sheet index, creating part and reference
    /// entries as needed.
    /// </summary>
    private static int[] LocateSheetIndex(WorkbookContext4 context, ExternalBook book, string path, string sheetName, int bookIndex)
    {
        int sheetIndex = -1;
        if (string.Compare(book.Definition, path, true) != 0)
        {
            return null;
        }
        bool found = false;
        // A null or empty sheet name maps to 65534. A reference with 65534 for both sheet fields
        // is added if FindReference does not find one.
        if (sheetName == null || sheetName == "")
        {
            if (context.GetReferenceTable().FindReference((ushort)bookIndex, 65534) == -1)
            {
                context.GetReferenceTable().AddReference((ushort)bookIndex, (ushort)65534, (ushort)65534);
            }
            sheetIndex = 65534;
        }
        else
        {
            sheetName = sheetName.ToUpper();
            for (int i = 0; i < book.Parts.Length; i++)
            {
                if (book.Parts[i].ToUpper() == sheetName.ToUpper())
                {
                    sheetIndex = i;
                    found = true;
                    break;
                }
            }
            // An unknown sheet is appended upper-cased, because sheetName was upper-cased above.
            // It gets a reference whose first and last sheet are both the new part's index.
            if (!found)
            {
                book.AppendPart(sheetName);
                sheetIndex = book.Parts.Length - 1;
                context.GetReferenceTable().AddReference((ushort)bookIndex, (ushort)sheetIndex, (ushort)sheetIndex);
            }
        }
        return new int[] { sheetIndex };
    }
}
