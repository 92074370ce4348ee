/*
 * Turns parsed formula nodes into byte tokens: two-ended area references (with or without a sheet
 * prefix), function-call markers and tokens that refer to names in other sheets. The two area
 * writers split each end with TryParseCellReference and fill a 15-byte token with the sheet index,
 * row and column fields, and relative-address flags. When the ends cannot share one area token,
 * each end is sent through EncodeReference2 instead. The function writers and AddSheetReference
 * write node.Data in place; AddSheetReference also updates the shared context link and
 * extern-sheet tables.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEncoder
{
    #region 方法

    /// <summary>
    /// Builds an area token for first:second on a named sheet. Layout: byte 0 is the kind byte,
    /// bytes 1-2 the sheet index, rows start at 3 and 7, columns at 11 and 13. The high byte of
    /// each column field (12 and 14) also carries flags: 128 when that end's row is relative, 64
    /// when its column is relative. Any failure, including a failed sheet lookup, is rethrown as
    /// InvalidFormula.
    /// </summary>
    private byte[] WriteFormulaPair(FormulaNode node, string sheetName, string first, string second,
        TokenKind6 kind)
    {
        try
        {
            sheetName = UnquoteSheetName(sheetName);
            // Only the first of the returned indexes is used; it is stored as a ushort, so -1
            // would be written as 65535.
            int[] sheets = ValueConverter.GetSheetIndexes(context, sheetName);
            int sheetIndex = sheets[0];
            _ = sheets[1];
            _ = sheets[2];
            _ = sheets[3];
            // Starts as all zeros, so any field a branch below does not write stays 0.
            byte[] data = new byte[15];
            Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, 1, 2);
            bool firstRowAbsolute = false;
            bool firstColumnAbsolute = false;
            bool firstWholeRow = false;
            bool firstWholeColumn = false;
            bool secondRowAbsolute = false;
            bool secondColumnAbsolute = false;
            bool secondWholeRow = false;
            bool secondWholeColumn = false;

            try
            {
                int firstRow;
                int firstColumn;
                int secondRow;
                int secondColumn;
                // The true argument and the ref flags let each end be a whole row or whole column
                // as well as a cell; the flags are filled in by the parser.
                bool firstParsed = TryParseCellReference(first, out firstRow, out firstColumn, true,
                    ref firstRowAbsolute, ref firstColumnAbsolute, ref firstWholeRow, ref firstWholeColumn);
                bool secondParsed = TryParseCellReference(second, out secondRow, out secondColumn, true,
                    ref secondRowAbsolute, ref secondColumnAbsolute, ref secondWholeRow, ref secondWholeColumn);

                // Both ends must parse and agree on being whole rows or whole columns. Mixed ends
                // such as a cell and a whole row cannot share one area token.
                if (!firstParsed || !secondParsed || firstWholeRow != secondWholeRow || firstWholeColumn != secondWholeColumn)
                {
                    // Array kind is kept; any other kind falls back to Reference for the two
                    // separate ends.
                    if (kind != TokenKind6.Array)
                    {
                        kind = TokenKind6.Reference;
                    }

                    // node is reused as scratch for each end, and Data is cleared so
                    // EncodeReference2 builds fresh bytes. Afterwards node.Text is left holding
                    // second.
                    node.Text = first;
                    node.Data = null;
                    byte[] firstPart = this.EncodeReference2(node, node.Text, kind);
                    node.Text = second;
                    node.Data = null;
                    byte[] secondPart = this.EncodeReference2(node, node.Text, kind);
                    data = new byte[firstPart.Length + secondPart.Length + 1];
                    Array.Copy(firstPart, 0, data, 0, firstPart.Length);
                    Array.Copy(secondPart, 0, data, firstPart.Length, secondPart.Length);
                    // The result is the first end's bytes, then the second's, then one trailing 17
                    // byte. With parts of 5 and 7 bytes the array is 13 long and index 12 holds
                    // 17.
                    data[data.Length - 1] = 17;
                    return data;
                }

                // Whole rows: only the row fields come from the input. The first column stays 0
                // and the second is set to 16383.
                if (firstWholeRow)
                {
                    ByteReader.WriteRow(data, 3, firstRow, baseRow, firstRowAbsolute, IsLocked);
                    ByteReader.WriteRow(data, 7, secondRow, baseRow, secondRowAbsolute, IsLocked);
                    // This is written before the flag is ORed into byte 14, so the flag sits on
                    // top of that value's high byte. For example, 0x3F becomes 0xBF when the
                    // second row is relative.
                    Array.Copy(BitConverter.GetBytes(16383), 0, data, 13, 2);
                    if (!firstRowAbsolute)
                    {
                        data[12] |= 128;
                    }

                    if (!secondRowAbsolute)
                    {
                        data[14] |= 128;
                    }
                }
                else if (firstWholeColumn)
                {
                    // Whole columns: the first row stays 0 and the second row field gets 1048575
                    // over four bytes; only the column fields come from the input.
                    Array.Copy(BitConverter.GetBytes(1048575), 0, data, 7, 4);
                    ByteReader.WriteColumn(data, 11, firstColumn, baseColumn, firstColumnAbsolute, IsLocked);
                    ByteReader.WriteColumn(data, 13, secondColumn, baseColumn, secondColumnAbsolute, IsLocked);
                    if (!firstColumnAbsolute)
                    {
                        data[12] |= 64;
                    }

                    if (!secondColumnAbsolute)
                    {
                        data[14] |= 64;
                    }
                }
                else
                {
                    // Ordinary cell-to-cell area: all four fields are written, and up to two flags
                    // are set on each of bytes 12 and 14.
                    ByteReader.WriteRow(data, 3, firstRow, baseRow, firstRowAbsolute, IsLocked);
                    ByteReader.WriteRow(data, 7, secondRow, baseRow, secondRowAbsolute, IsLocked);
                    ByteReader.WriteColumn(data, 11, firstColumn, baseColumn, firstColumnAbsolute, IsLocked);
                    ByteReader.WriteColumn(data, 13, secondColumn, baseColumn, secondColumnAbsolute, IsLocked);
                    if (!firstRowAbsolute)
                    {
                        data[12] |= 128;
                    }

                    if (!firstColumnAbsolute)
                    {
                        data[12] |= 64;
                    }

                    if (!secondRowAbsolute)
                    {
                        data[14] |= 128;
                    }

                    if (!secondColumnAbsolute)
                    {
                        data[14] |= 64;
                    }
                }
            }
            catch (Exception)
            {
                throw new FormulaException(ErrorCode2.InvalidFormula, Label);
            }

            // The kind bytes for Reference, Value and Array step by 32 (59, 91, 123). Any other
            // kind leaves byte 0 at zero.
            switch (kind)
            {
                case TokenKind6.Reference:
                    data[0] = 59;
                    break;
                case TokenKind6.Value:
                    data[0] = 91;
                    break;
                case TokenKind6.Array:
                    data[0] = 123;
                    break;
            }

            return data;
        }
        catch (Exception)
        {
            throw new FormulaException(ErrorCode2.InvalidFormula, Label);
        }
    }

    /// <summary>
    /// Same area encoding as WriteFormulaPair, but text holds the sheet name (sheetLength
    /// characters), one separator character and the first end. An unknown sheet gets a new
    /// extern-sheet entry instead of failing.
    /// </summary>
    private byte[] WriteFormulaRange(FormulaNode node, string text, string second, int sheetLength,
        TokenKind6 kind)
    {
        // If second contains this marker, the sheet lookup and area token are skipped entirely.
        // Both strings are encoded as Reference and joined with the trailing 17 byte, whatever
        // kind was asked for.
        if (second.IndexOf(RecordTableEnumerator.GetString("", 19)) != -1)
        {
            // Here text still carries its sheet prefix, so EncodeReference2 receives the full
            // qualified string.
            byte[] firstPart = this.EncodeReference2(node, text, TokenKind6.Reference);
            byte[] secondPart = this.EncodeReference2(node, second, TokenKind6.Reference);
            byte[] combined = new byte[firstPart.Length + secondPart.Length + 1];
            Array.Copy(firstPart, combined, firstPart.Length);
            Array.Copy(secondPart, 0, combined, firstPart.Length, secondPart.Length);
            combined[combined.Length - 1] = 17;
            return combined;
        }

        // The extern-sheet entry for an unknown sheet points at the first link marked IsLocal, or
        // at link 0 when there is none.
        int linkIndex = 0;
        if (context.Links != null && context.Links.Count != 0)
        {
            for (int i = 0; i < context.Links.Count; i++)
            {
                ExternalLink link = context.Links.GetItem(i);
                if (link.IsLocal)
                {
                    linkIndex = i;
                    break;
                }
            }
        }

        try
        {
            string sheetName = text.Substring(0, sheetLength);
            sheetName = UnquoteSheetName(sheetName);
            int[] sheets = ValueConverter.GetSheetIndexes(context, sheetName);
            int sheetIndex = sheets[0];
            _ = sheets[1];
            _ = sheets[2];
            _ = sheets[3];
            // An unresolved sheet is registered through AddEntry, and the returned index is used
            // like a found one.
            if (sheetIndex == -1)
            {
                sheetIndex = context.ExternSheets.AddEntry(linkIndex, -1);
            }

            byte[] data = new byte[15];
            Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, 1, 2);
            // Skips the sheet name and the one separator after it, leaving only the first cell or
            // row/column text.
            text = text.Substring(sheetLength + 1);
            bool firstRowAbsolute = false;
            bool firstColumnAbsolute = false;
            bool firstWholeRow = false;
            bool firstWholeColumn = false;
            bool secondRowAbsolute = false;
            bool secondColumnAbsolute = false;
            bool secondWholeRow = false;
            bool secondWholeColumn = false;

            try
            {
                int firstRow;
                int firstColumn;
                int secondRow;
                int secondColumn;
                bool firstParsed = TryParseCellReference(text, out firstRow, out firstColumn, true,
                    ref firstRowAbsolute, ref firstColumnAbsolute, ref firstWholeRow, ref firstWholeColumn);
                bool secondParsed = TryParseCellReference(second, out secondRow, out secondColumn, true,
                    ref secondRowAbsolute, ref secondColumnAbsolute, ref secondWholeRow, ref secondWholeColumn);

                // Same fallback rule as in WriteFormulaPair. Note that text is now without its
                // sheet prefix when it is passed on.
                if (!firstParsed || !secondParsed || firstWholeRow != secondWholeRow || firstWholeColumn != secondWholeColumn)
                {
                    if (kind != TokenKind6.Array)
                    {
                        kind = TokenKind6.Reference;
                    }

                    node.Text = text;
                    node.Data = null;
                    byte[] firstPart = this.EncodeReference2(node, node.Text, kind);
                    node.Text = second;
                    node.Data = null;
                    byte[] secondPart = this.EncodeReference2(node, node.Text, kind);
                    data = new byte[firstPart.Length + secondPart.Length + 1];
                    Array.Copy(firstPart, 0, data, 0, firstPart.Length);
                    Array.Copy(secondPart, 0, data, firstPart.Length, secondPart.Length);
                    data[data.Length - 1] = 17;
                    return data;
                }

                // The field layout and flag bits below match WriteFormulaPair exactly.
                if (firstWholeRow)
                {
                    ByteReader.WriteRow(data, 3, firstRow, baseRow, firstRowAbsolute, IsLocked);
                    ByteReader.WriteRow(data, 7, secondRow, baseRow, secondRowAbsolute, IsLocked);
                    Array.Copy(BitConverter.GetBytes(16383), 0, data, 13, 2);
                    if (!firstRowAbsolute)
                    {
                        data[12] |= 128;
                    }

                    if (!secondRowAbsolute)
                    {
                        data[14] |= 128;
                    }
                }
                else if (firstWholeColumn)
                {
                    Array.Copy(BitConverter.GetBytes(1048575), 0, data, 7, 4);
                    ByteReader.WriteColumn(data, 11, firstColumn, baseColumn, firstColumnAbsolute, IsLocked);
                    ByteReader.WriteColumn(data, 13, secondColumn, baseColumn, secondColumnAbsolute, IsLocked);
                    if (!firstColumnAbsolute)
                    {
                        data[12] |= 64;
                    }

                    if (!secondColumnAbsolute)
                    {
                        data[14] |= 64;
                    }
                }
                else
                {
                    ByteReader.WriteRow(data, 3, firstRow, baseRow, firstRowAbsolute, IsLocked);
                    ByteReader.WriteRow(data, 7, secondRow, baseRow, secondRowAbsolute, IsLocked);
                    ByteReader.WriteColumn(data, 11, firstColumn, baseColumn, firstColumnAbsolute, IsLocked);
                    ByteReader.WriteColumn(data, 13, secondColumn, baseColumn, secondColumnAbsolute, IsLocked);
                    if (!firstRowAbsolute)
                    {
                        data[12] |= 128;
                    }

                    if (!firstColumnAbsolute)
                    {
                        data[12] |= 64;
                    }

                    if (!secondRowAbsolute)
                    {
                        data[14] |= 128;
                    }

                    if (!secondColumnAbsolute)
                    {
                        data[14] |= 64;
                    }
                }
            }
            catch (Exception)
            {
                throw new FormulaException(ErrorCode2.InvalidFormula, Label);
            }

            switch (kind)
            {
                case TokenKind6.Reference:
                    data[0] = 59;
                    break;
                case TokenKind6.Value:
                    data[0] = 91;
                    break;
                case TokenKind6.Array:
                    data[0] = 123;
                    break;
            }

            return data;
        }
        catch (Exception)
        {
            throw new FormulaException(ErrorCode2.InvalidFormula, Label);
        }
    }

    /// <summary>
    /// Writes a four-byte marker for a node. With arguments, byte 0 depends on kind, byte 1 holds
    /// the argument count and byte 2 is 4. Without arguments, the fixed pair 25, 16 is used. Every
    /// call returns TokenKindTable.Default.
    /// </summary>
    private TokenKind6[] WriteTokenMarker(FormulaNode node, TokenKind6 kind)
    {
        if (node.Arguments != null && node.Arguments.Count != 0)
        {
            // The count must fit in the single byte written below, so 256 or more arguments is
            // rejected.
            if (node.Arguments.Count > 255)
            {
                throw new FormulaException(ErrorCode2.InvalidFormula, Label);
            }

            node.Data = new byte[4];
            if (kind == TokenKind6.Array)
            {
                node.Data[0] = 98;
            }
            else
            {
                node.Data[0] = 66;
            }

            node.Data[1] = (byte)node.Arguments.Count;
            node.Data[2] = 4;
        }
        else
        {
            node.Data = new byte[4];
            node.Data[0] = 25;
            node.Data[1] = 16;
        }

        return TokenKindTable.Default;
    }

    /// <summary>
    /// Function token with an explicit argument count: byte 0 by kind (34, 66, 98, again steps of
    /// 32), byte 1 the count, bytes 2-3 the index. The expected argument kinds for index are
    /// returned so the caller can encode each argument.
    /// </summary>
    private TokenKind6[] WriteShortRef(FormulaNode node, ushort index, TokenKind6 kind, ParseOptions options)
    {
        node.Data = new byte[4];
        switch (kind)
        {
            case TokenKind6.Reference:
                node.Data[0] = 34;
                break;
            case TokenKind6.Value:
                node.Data[0] = 66;
                break;
            case TokenKind6.Array:
                node.Data[0] = 98;
                break;
        }

        // With no arguments byte 1 stays 0.
        if (node.Arguments != null && node.Arguments.Count != 0)
        {
            node.Data[1] = (byte)node.Arguments.Count;
        }

        Array.Copy(BitConverter.GetBytes(index), 0, node.Data, 2, 2);
        return ValueConverter.GetArgumentKinds(index, options);
    }

    /// <summary>
    /// Fixed-argument function token of three bytes: kind byte, then the index in bytes 1-2. The
    /// argument kinds for index are returned as in WriteShortRef.
    /// </summary>
    private TokenKind6[] WriteIndexRef(FormulaNode node, ushort index, TokenKind6 kind, ParseOptions options)
    {
        node.Data = new byte[3];
        // When IsLocked is set, the reference form 33 is used whatever kind was requested.
        if (this.IsLocked)
        {
            node.Data[0] = 33;
        }
        else
        {
            switch (kind)
            {
                case TokenKind6.Reference:
                    node.Data[0] = 33;
                    break;
                case TokenKind6.Value:
                    // A Value request is promoted to the array form 97 when the function returns
                    // Array and the node sits under a parent. A top-level node keeps 65.
                    if (ValueConverter.GetReturnKind(index, options) == TokenKind6.Array && node.Parent != null)
                    {
                        node.Data[0] = 97;
                    }
                    else
                    {
                        node.Data[0] = 65;
                    }

                    break;
                case TokenKind6.Array:
                    node.Data[0] = 97;
                    break;
            }
        }

        Array.Copy(BitConverter.GetBytes(index), 0, node.Data, 1, 2);
        return ValueConverter.GetArgumentKinds(index, options);
    }

    /// <summary>
    /// Encodes name as a reference to a name in an external sheet and records it in the context
    /// tables. The 7-byte token holds the kind byte, the extern-sheet index in bytes 1-2 and the
    /// 1-based name position in bytes 3-4, with bytes 5-6 left zero.
    /// </summary>
    private void AddSheetReference(FormulaNode node, string name, TokenKind6 kind)
    {
        string text = name;
        int linkIndex = -1;
        int sheetIndex = -1;
        int nameIndex = -1;
        ArgumentParser links = context.Links;
        bool linkFound = false;
        bool nameFound = false;
        ExternalLink link = null;
        // Only the first link with IsAbsolute is used; later ones are not examined.
        for (int i = 0; i < links.Count; i++)
        {
            link = links.GetItem(i);
            if (link.IsAbsolute)
            {
                linkIndex = i;
                linkFound = true;
                break;
            }
        }

        if (linkFound)
        {
            // GetOrAddEntry reuses an existing entry for this link and pair of 65534 values, so
            // repeated names do not add duplicate entries.
            sheetIndex = context.ExternSheets.GetOrAddEntry(linkIndex, 65534, 65534);
            for (int j = 0; j < link.Children.Count; j++)
            {
                SheetReference existing = (SheetReference)link.Children[j];
                // Matching ignores case through ToUpper, so "Rate" and "RATE" resolve to the same
                // child.
                if (existing.Name.ToUpper() == text.ToUpper())
                {
                    // Name positions are 1-based: the child at j = 0 is written as 1.
                    nameIndex = j + 1;
                    nameFound = true;
                    break;
                }
            }

            if (!nameFound)
            {
                SheetReference reference = new SheetReference(link);
                reference.SetName(text, true);
                link.Children.Add(reference);
                // After Add, Count equals the new child's 1-based position.
                nameIndex = link.Children.Count;
            }
        }
        else
        {
            // No suitable link exists, so a new External link is created with this name as its
            // only child. Its position is therefore 1.
            link = new ExternalLink();
            link.Kind = TokenKind2.External;
            SheetReference reference = new SheetReference(link);
            reference.SetName(text, true);
            link.Children.Add(reference);
            nameIndex = 1;
            context.Links.AddLink(link);
            // The new link was just appended, so Count - 1 is its index.
            sheetIndex = context.ExternSheets.AddEntry((ushort)(context.Links.Count - 1), (ushort)65534, (ushort)65534);
        }

        byte[] data = new byte[7];
        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, 1, 2);
        Array.Copy(BitConverter.GetBytes((ushort)nameIndex), 0, data, 3, 2);
        switch (kind)
        {
            case TokenKind6.Reference:
                data[0] = 57;
                break;
            case TokenKind6.Value:
                data[0] = 89;
                break;
            case TokenKind6.Array:
                data[0] = 121;
                break;
        }

        // The node is retyped as NameX, and its Data is replaced by the token built above.
        node.Type = NodeType.NameX;
        node.Data = data;
    }
    #endregion
}
