/*
 * Turns the text of formula tree nodes into binary token bytes and stores them on each node with
 * SetData. EncodeCell picks the form from the shape of the text: quoted string, number, plain
 * name, bracketed reference, sheet-qualified reference, or range. Sheet-qualified text goes to
 * EncodeReference2, and other text goes to EncodeRange, which splits on colons and hands the
 * pieces to EncodeRangeParts or EncodeReference2. Each token starts with a tag byte chosen by
 * TokenKind6, and the three tags of one construct differ by 32 (for example 57, 89 and 121). The
 * encoders share baseRow, baseColumn and IsLocked() to write rows, columns and their fixed or
 * relative flags.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal partial class FormulaEncoder
{
    private void EncodeCell(FormulaNode node, TokenKind6 kind)
    {
        // An empty node text throws on str[0], and a lone quote character counts as both the
        // opening and the closing quote.
        string str = node.GetText();
        if (str[0] == '"' && str[str.Length - 1] == '"')
        {
            // The catch below turns any failure, including the over-length throw, into an
            // InvalidFormula exception with a different message.
            try
            {
                // The length leaves out both quotes and is checked before any unescaping.
                int length = str.Length - 2;
                if (length > 255)
                {
                    throw new FormulaException(ErrorCode2.InvalidFormula, Label);
                }
                if (length == 0)
                {
                    // An empty string gives three bytes: the tag followed by a zero length.
                    node.SetData(new byte[3]);
                    node.GetData()[0] = 23;
                    return;
                }
                if (context.GetWorkbook().GetOptions().UnescapeQuotes)
                {
                    str = ValueConverter2.UnescapeQuotes(str);
                    length = str.Length - 2;
                }
                // The quotes are still in str, so after UTF-16 encoding the copy starts at byte 2
                // to skip the opening quote and takes length*2 bytes to stop before the closing
                // quote. For "ab" the node gets seven bytes: tag, 2, 0, 'a', 0, 'b', 0.
                byte[] bytes = System.Text.Encoding.Unicode.GetBytes(str);
                node.SetData(new byte[3 + length * 2]);
                node.GetData()[0] = 23;

                // Only the low two bytes of the int length are kept, which is enough because the
                // length was limited to 255 above.
                System.Array.Copy(BitConverter.GetBytes(length), 0, node.GetData(), 1, 2);
                System.Array.Copy(bytes, 2, node.GetData(), 3, length + length);
            }
            catch
            {
                throw new FormulaException(ErrorCode2.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
            }
            return;
        }

        if (NameValidator.IsNumeric(str))
        {
            double value = double.Parse(str, CultureInfo.InvariantCulture);
            // Whole numbers from 0 to 65535 take the short three-byte form, and anything else
            // takes the nine-byte double form. For example, 12 becomes tag 30 plus ushort 12,
            // while 12.5, -1 or 70000 become tag 31 plus eight double bytes.
            if (value < 0d || value > 65535d || value - (ushort)value > double.Epsilon)
            {
                node.SetData(new byte[9]);
                node.GetData()[0] = 31;
                System.Array.Copy(BitConverter.GetBytes(value), 0, node.GetData(), 1, 8);
            }
            else
            {
                ushort intValue = (ushort)value;
                node.SetData(new byte[3]);
                node.GetData()[0] = 30;
                System.Array.Copy(BitConverter.GetBytes(intValue), 0, node.GetData(), 1, 2);
            }
            return;
        }

        if (IsPlainName(str))
        {
            // ParseNameIndex returns two indexes, written as ushorts at offsets 1 and 3. Bytes 5
            // and 6 stay zero, and any kind other than the three cases leaves the tag at 0.
            int[] indexes = ArgumentParser.ParseNameIndex(context, str);
            node.SetData(new byte[7]);
            switch (kind)
            {
                case TokenKind6.Reference:
                    node.GetData()[0] = 57;
                    break;
                case TokenKind6.Value:
                    node.GetData()[0] = 89;
                    break;
                case TokenKind6.Array:
                    node.GetData()[0] = 121;
                    break;
            }
            System.Array.Copy(BitConverter.GetBytes((ushort)indexes[0]), 0, node.GetData(), 1, 2);
            System.Array.Copy(BitConverter.GetBytes((ushort)indexes[1]), 0, node.GetData(), 3, 2);
            return;
        }

        // Bracketed references are decoded only when no external workbook is set on the context.
        // The sheet index comes from indecydaRel and is -1 when that is null.
        if (context.GetExternalWorkbook() == null && IsBracketedReference(str))
        {
            int sheetIndex = indecydaRel == null ? -1 : indecydaRel.GetCell().GetSheet().GetIndex();
            bool isExternal;
            node.SetData(ArrayDecoder.Decode(context, sheetIndex, baseRow, baseColumn, str, kind, out isExternal));
            if (isExternal)
            {
                SetHasExternalRef(true);
            }
            return;
        }

        // EncodeRange calls EncodeReference2 itself when the text has no colon, so both branches
        // can end in the same encoder.
        if (IsSheetQualified(str))
        {
            node.SetData(EncodeReference2(node, str, kind));
        }
        else
        {
            node.SetData(EncodeRange(node, kind));
        }
    }

    /// <summary>
    /// Encodes one reference, with or without a sheet prefix, into a 2, 7 or 9 byte token. Any
    /// exception, and any text that is neither a cell reference nor a sheet form handled here,
    /// falls back to EncodeReference.
    /// </summary>
    internal byte[] EncodeReference2(FormulaNode node, string reference, TokenKind6 kind)
    {
        byte[] data;
        byte[] result;
        int row = 0;
        int column = 0;
        bool columnFixed = false;
        bool rowFixed = false;
        bool wholeRow = false;
        bool wholeColumn = false;
        try
        {
            // The '!' is searched outside quotes, so a quoted sheet name that holds '!' does not
            // split the text early.
            int separator = ValueConverter.IndexOfUnquoted(reference, '!');
            if (separator == reference.Length - 1)
            {
                // Text ending in '!' with nothing after it gives the fixed two-byte token 28, 23.
                data = new byte[2];
                data[0] = 28;
                data[1] = 23;
                result = data;
            }
            else if (separator != -1)
            {
                string sheetName = "";
                // A leading '!' leaves the sheet name empty, and ResolveSheet is still called with
                // it.
                if (separator != 0)
                {
                    sheetName = reference.Substring(0, separator);
                }
                // ResolveSheet returns three ints in the order sheet index, link index and scope
                // index. A sheet index of -1 means it could not resolve the sheet.
                int[] sheetInfo = ValueConverter.ResolveSheet(context, sheetName);
                int sheetIndex = sheetInfo[0];
                int linkIndex = sheetInfo[1];
                int scopeIndex = sheetInfo[2];
                string cellPart = reference.Substring(separator + 1);

                if (sheetIndex == -1)
                {
                    result = EncodeReference(node, reference, kind);
                }
                else if (TryParseCellReference(cellPart, out row, out column, false, ref rowFixed, ref columnFixed, ref wholeRow, ref wholeColumn))
                {
                    // The nine-byte form puts the sheet index at offsets 1 and 2, the row from
                    // offset 3 and the column from offset 7. The relative flags are ORed into byte
                    // 8 after the column has been written.
                    data = new byte[9];
                    ByteReader.WriteRow(data, 3, row, baseRow, rowFixed, IsLocked());
                    ByteReader.WriteColumn(data, 7, column, baseColumn, columnFixed, IsLocked());
                    // Bit 64 marks a column that is not fixed and bit 128 a row that is not fixed;
                    // the same bits are used in every reference form below.
                    if (!columnFixed)
                    {
                        data[8] |= 64;
                    }
                    if (!rowFixed)
                    {
                        data[8] |= 128;
                    }
                    switch (kind)
                    {
                        case TokenKind6.Reference:
                            data[0] = 58;
                            break;
                        case TokenKind6.Value:
                            data[0] = 90;
                            break;
                        case TokenKind6.Array:
                            data[0] = 122;
                            break;
                    }
                    System.Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, 1, 2);
                    result = data;
                }
                else if (cellPart == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
                {
                    // When the part after '!' matches this one string, the token holds only a tag
                    // and the sheet index, and its row and column bytes stay zero.
                    data = new byte[9];
                    switch (kind)
                    {
                        case TokenKind6.Reference:
                            data[0] = 60;
                            break;
                        case TokenKind6.Value:
                            data[0] = 92;
                            break;
                        case TokenKind6.Array:
                            data[0] = 124;
                            break;
                    }
                    System.Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, 1, 2);
                    result = data;
                }
                else
                {
                    // Anything after '!' that is not a cell reference is encoded as a name scoped
                    // by the resolved link, sheet and scope indexes.
                    result = EncodeNameToken(context, linkIndex, sheetIndex, scopeIndex, cellPart, node.GetSheetInfo(), kind);
                }
            }
            else if (TryParseCellReference(reference, out row, out column, false, ref rowFixed, ref columnFixed, ref wholeRow, ref wholeColumn))
            {
                // The seven-byte form without a sheet has the row from offset 1 and the column
                // from offset 5, with the flags in byte 6.
                data = new byte[7];
                ByteReader.WriteRow(data, 1, row, baseRow, rowFixed, IsLocked());
                ByteReader.WriteColumn(data, 5, column, baseColumn, columnFixed, IsLocked());
                if (!columnFixed)
                {
                    data[6] |= 64;
                }
                if (!rowFixed)
                {
                    data[6] |= 128;
                }
                // Each locked tag is 8 above the unlocked one for the same kind, for example 44
                // against 36.
                if (IsLocked())
                {
                    switch (kind)
                    {
                        case TokenKind6.Reference:
                            data[0] = 44;
                            break;
                        case TokenKind6.Value:
                            data[0] = 76;
                            break;
                        case TokenKind6.Array:
                            data[0] = 108;
                            break;
                    }
                }
                else
                {
                    switch (kind)
                    {
                        case TokenKind6.Reference:
                            data[0] = 36;
                            break;
                        case TokenKind6.Value:
                            data[0] = 68;
                            break;
                        case TokenKind6.Array:
                            data[0] = 100;
                            break;
                    }
                }
                result = data;
            }
            else
            {
                result = EncodeReference(node, reference, kind);
            }
        }
        catch (Exception)
        {
            result = EncodeReference(node, reference, kind);
        }
        return result;
    }

    /// <summary>
    /// Splits the node text on colons into areas, three-dimensional ranges or chains of ranges
    /// joined with byte 17.
    /// </summary>
    private byte[] EncodeRange(FormulaNode node, TokenKind6 kind)
    {
        string text = node.GetText();
        int first = text.IndexOf(':');
        if (first == -1)
        {
            return EncodeReference2(node, text, kind);
        }
        int last = text.LastIndexOf(':');
        // When a backslash follows the first colon, the first colon is skipped and only the last
        // colon is used as the split point.
        if (first != text.Length - 1 && text[first + 1] == '\\')
        {
            first = last;
        }
        int sheetSeparator = text.LastIndexOf('!');

        // A single colon gives one start:end pair. The end is trimmed of trailing spaces, and a
        // '!' in the start sends it to WriteFormulaRange.
        if (first == last)
        {
            string start = text.Substring(0, first);
            string end = text.Substring(first + 1).TrimEnd();
            int separator = start.LastIndexOf('!');
            if (separator != -1)
            {
                return WriteFormulaRange(node, start, end, separator, kind);
            }
            return EncodeRangeParts(node, start, end, kind);
        }

        // With several colons and a '!', everything before the last '!' is the sheet part. For
        // example, "Sheet1:Sheet3!A1:B2" gives the sheet part "Sheet1:Sheet3", the start "A1" and
        // the end "B2".
        if (sheetSeparator != -1)
        {
            string sheetPart = text.Substring(0, sheetSeparator);
            string startPart = text.Substring(sheetSeparator + 1, last - sheetSeparator - 1);
            string endPart = text.Substring(last + 1);
            return WriteFormulaPair(node, sheetPart, startPart, endPart, kind);
        }

        // With no '!', consecutive parts are paired into areas, and an odd last part becomes a
        // single reference. For example, "A1:B2:C3" gives area(A1,B2), then ref(C3), then byte 17.
        string[] parts = text.Split(new char[] { ':' });
        ArrayList encoded = new ArrayList();
        int size = 0;
        for (int n = 0; n < parts.Length; n += 2)
        {
            byte[] part;
            if (n + 1 < parts.Length)
            {
                part = EncodeRangeParts(node, parts[n], parts[n + 1], kind);
            }
            else
            {
                part = EncodeReference2(node, parts[n], kind);
            }
            encoded.Add(part);
            size += part.Length;
            if (n != 0)
            {
                // Each part after the first adds one byte for the 17 that joins it to what came
                // before.
                size++;
            }
        }

        byte[] result = new byte[size];
        int offset = 0;
        for (int t = 0; t < encoded.Count; t++)
        {
            byte[] part = (byte[])encoded[t];
            System.Array.Copy(part, 0, result, offset, part.Length);
            offset += part.Length;
            if (t != 0)
            {
                // The 17 is written after the part it joins, so the operator follows its two
                // operands.
                result[offset++] = 17;
            }
        }
        return result;
    }

    /// <summary>
    /// Builds a 13-byte area token: the start row from offset 1, the end row from offset 5, the
    /// start column from offset 9 and the end column from offset 11. The relative flags go in bytes
    /// 10 and 12.
    /// </summary>
    internal byte[] EncodeRangeParts(FormulaNode node, string start, string end, TokenKind6 kind)
    {
        byte[] data = new byte[13];
        bool startFixedRow = false;
        bool startFixedColumn = false;
        bool startWholeRow = false;
        bool startWholeColumn = false;
        bool endFixedRow = false;
        bool endFixedColumn = false;
        bool endWholeRow = false;
        bool endWholeColumn = false;

        try
        {
            int startRow;
            int startColumn;
            int endRow;
            int endColumn;
            // The true argument lets TryParseCellReference accept whole-row and whole-column forms
            // and report them through the ref flags.
            bool startParsed = TryParseCellReference(start, out startRow, out startColumn, true, ref startFixedRow, ref startFixedColumn, ref startWholeRow, ref startWholeColumn);
            bool endParsed = TryParseCellReference(end, out endRow, out endColumn, true, ref endFixedRow, ref endFixedColumn, ref endWholeRow, ref endWholeColumn);

            // If either end fails to parse, or the two ends disagree on whole row or whole column,
            // the ends are encoded as two separate references followed by 17. The kind becomes
            // Reference unless it is Array.
            if (!startParsed || !endParsed || startWholeRow != endWholeRow || startWholeColumn != endWholeColumn)
            {
                if (kind != TokenKind6.Array)
                {
                    kind = TokenKind6.Reference;
                }
                // The node text is replaced for each end and is left holding the end text
                // afterwards. The data is cleared before each call.
                node.SetText(start);
                node.SetData(null);
                byte[] firstPart = EncodeReference2(node, node.GetText(), kind);
                node.SetText(end);
                node.SetData(null);
                byte[] secondPart = EncodeReference2(node, node.GetText(), kind);
                data = new byte[firstPart.Length + secondPart.Length + 1];
                System.Array.Copy(firstPart, 0, data, 0, firstPart.Length);
                System.Array.Copy(secondPart, 0, data, firstPart.Length, secondPart.Length);
                data[data.Length - 1] = 17;
                return data;
            }

            if (startWholeRow)
            {
                ByteReader.WriteRow(data, 1, startRow, baseRow, startFixedRow, IsLocked());
                ByteReader.WriteRow(data, 5, endRow, baseRow, endFixedRow, IsLocked());
                // A whole-row area keeps a start column of zero, puts 16383 in the end column, and
                // sets only the row flags.
                System.Array.Copy(BitConverter.GetBytes(16383), 0, data, 11, 2);
                if (!startFixedRow)
                {
                    data[10] |= 128;
                }
                if (!endFixedRow)
                {
                    data[12] |= 128;
                }
            }
            else if (startWholeColumn)
            {
                // A whole-column area keeps a start row of zero, puts 1048575 in the end row, and
                // sets only the column flags.
                System.Array.Copy(BitConverter.GetBytes(1048575), 0, data, 5, 4);
                ByteReader.WriteColumn(data, 9, startColumn, baseColumn, startFixedColumn, IsLocked());
                ByteReader.WriteColumn(data, 11, endColumn, baseColumn, endFixedColumn, IsLocked());
                if (!startFixedColumn)
                {
                    data[10] |= 64;
                }
                if (!endFixedColumn)
                {
                    data[12] |= 64;
                }
            }
            else
            {
                ByteReader.WriteRow(data, 1, startRow, baseRow, startFixedRow, IsLocked());
                ByteReader.WriteRow(data, 5, endRow, baseRow, endFixedRow, IsLocked());
                ByteReader.WriteColumn(data, 9, startColumn, baseColumn, startFixedColumn, IsLocked());
                ByteReader.WriteColumn(data, 11, endColumn, baseColumn, endFixedColumn, IsLocked());
                if (!startFixedRow)
                {
                    data[10] |= 128;
                }
                if (!startFixedColumn)
                {
                    data[10] |= 64;
                }
                if (!endFixedRow)
                {
                    data[12] |= 128;
                }
                if (!endFixedColumn)
                {
                    data[12] |= 64;
                }
            }
        }
        catch (Exception)
        {
            // Any failure here, including one from the fallback encodes above, becomes an
            // InvalidFormula exception.
            throw new FormulaException(ErrorCode2.InvalidFormula, Label);
        }

        // These tags are set only for full areas, because the fallback path has already returned.
        // The locked tags are 8 above the unlocked ones.
        if (IsLocked())
        {
            switch (kind)
            {
                case TokenKind6.Reference:
                    data[0] = 45;
                    break;
                case TokenKind6.Value:
                    data[0] = 77;
                    break;
                case TokenKind6.Array:
                    data[0] = 109;
                    break;
            }
        }
        else
        {
            switch (kind)
            {
                case TokenKind6.Reference:
                    data[0] = 37;
                    break;
                case TokenKind6.Value:
                    data[0] = 69;
                    break;
                case TokenKind6.Array:
                    data[0] = 101;
                    break;
            }
        }
        return data;
    }

    /// <summary>
    /// Removes the surrounding single quotes and turns each doubled quote into one, so 'My ''Q''
    /// sheet' becomes My 'Q' sheet. Text without quotes at both ends comes back unchanged, and an
    /// empty string throws on str[0].
    /// </summary>
    private static string UnquoteSheetName(string str)
    {
        if (str[0] == '\'' && str[str.Length - 1] == '\'')
        {
            str = str.Substring(1, str.Length - 2);
            str = str.Replace("''", "'");
        }
        return str;
    }
}
