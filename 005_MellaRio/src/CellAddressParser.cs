/*
 * Turns the text held in a RecordNode's Name into byte tokens stored in the node's Data.
 * WriteLiteral covers literal values: blank, quoted text, recognised names, numbers, two keywords
 * and any other text. WriteFormula tries quoted strings, numbers, comma lists, plain names and
 * bracketed text in that order, then hands the rest to BuildReference or EncodeRecord.
 * BuildReference encodes sheet-qualified and bare cell addresses and falls back to EncodeReference
 * whenever parsing fails. They share the class's workbook, host, LowBound, HighBound and
 * relative-mode state, and WriteFormula overwrites node.Name while it works.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellAddressParser
{
    /// <summary>
    /// Every branch leaves node.Data starting with a one-byte tag (2, 16, 1 or 4) followed by that
    /// tag's payload.
    /// </summary>
    private void WriteLiteral(RecordNode node)
    {
        string text = node.Name;
        // Null or empty text becomes nine zero bytes.
        if (text == null || text.Length == 0)
        {
            node.Data = new byte[9];
            return;
        }

        if (text[0] == '"')
        {
            // Drops the first and last characters, assuming a closing quote. Non-empty quoted text
            // then skips the name, number and keyword tests and reaches the string encoding at the
            // end.
            text = text.Substring(1, text.Length - 2);
            if (text.Length == 0)
            {
                // An empty quoted string is tag 2 with a zero length and no text bytes.
                node.Data = new byte[4];
                node.Data[0] = 2;
                return;
            }
        }
        else if (CodeConverter.IsValidName(text))
        {
            // Byte 1 receives the code of whichever of the seven strings matches exactly. With no
            // match it stays 0, the same as the second comparison's code.
            node.Data = new byte[9];
            node.Data[0] = 16;
            if (text == RecordTableEnumerator.b("", 6))
            {
                node.Data[1] = 7;
            }
            else if (text == RecordTableEnumerator.b("", 6))
            {
                node.Data[1] = 0;
            }
            else if (text == RecordTableEnumerator.b("", 6))
            {
                node.Data[1] = 42;
            }
            else if (text == RecordTableEnumerator.b("", 6))
            {
                node.Data[1] = 29;
            }
            else if (text == RecordTableEnumerator.b("", 6))
            {
                node.Data[1] = 36;
            }
            else if (text == RecordTableEnumerator.b("", 6))
            {
                node.Data[1] = 23;
            }
            else if (text == RecordTableEnumerator.b("", 6))
            {
                node.Data[1] = 15;
            }
            return;
        }
        else if (NameValidator.IsNumber(text))
        {
            // Tag 1 plus the eight bytes of the double, for example "2.5" gives nine bytes.
            double number = double.Parse(text, CultureInfo.InvariantCulture);
            node.Data = new byte[9];
            node.Data[0] = 1;
            Array.Copy(BitConverter.GetBytes(number), 0, node.Data, 1, 8);
            return;
        }
        else if (text.ToUpper().Equals(RecordTableEnumerator.b("", 6)))
        {
            // The two keyword tests upper-case the text first, so they ignore case, unlike the
            // exact name comparisons above.
            node.Data = new byte[9];
            node.Data[0] = 4;
            node.Data[1] = 1;
            return;
        }
        else if (text.ToUpper().Equals(RecordTableEnumerator.b("", 6)))
        {
            node.Data = new byte[9];
            node.Data[0] = 4;
            return;
        }

        // Layout is tag, two-byte character count, a flag byte of 1, then UTF-16 code units. For
        // example, "abc" gives 4 + 6 = 10 bytes with count 3.
        node.Data = new byte[4 + text.Length * 2];
        node.Data[0] = 2;
        Array.Copy(BitConverter.GetBytes(text.Length), 0, node.Data, 1, 2);
        node.Data[3] = 1;
        Array.Copy(Encoding.Unicode.GetBytes(text), 0, node.Data, 4, text.Length * 2);
    }

    private void WriteFormula(RecordNode node, TextAlignment2 tokenClass)
    {
        if (node.Name[0] == '"' && node.Name[node.Name.Length - 1] == '"')
        {
            // Over 255 characters between the quotes throws, because the length is later stored in
            // a single byte.
            if (node.Name.Length - 2 > 255)
            {
                throw new FormulaException(ErrorCode3.StringTooLong, errorMessage);
            }
            if (node.Name == RecordTableEnumerator.b("", 15))
            {
                node.Data = new byte[3];
                node.Data[0] = 23;
                return;
            }
            node.Name = node.Name.Substring(1, node.Name.Length - 2);
            node.Name = node.Name.Replace(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
            // When the compressed form has one byte per character, it is kept and byte 2 stays 0.
            // Otherwise the text is re-encoded as UTF-16 and byte 2 is set to 1. For example, "hi"
            // gives [23, 2, 0, 'h', 'i'].
            byte[] textBytes = NameValidator.GetCompressedBytes(node.Name);
            if (textBytes.Length != node.Name.Length)
            {
                textBytes = Encoding.Unicode.GetBytes(node.Name);
                node.Data = new byte[textBytes.Length + 3];
                node.Data[2] = 1;
            }
            else
            {
                node.Data = new byte[textBytes.Length + 3];
            }
            node.Data[1] = (byte)node.Name.Length;
            Array.Copy(textBytes, 0, node.Data, 3, textBytes.Length);
            node.Data[0] = 23;
            return;
        }

        if (NameValidator.IsNumber(node.Name))
        {
            double number = double.Parse(node.Name, CultureInfo.InvariantCulture);
            // Only whole numbers from 0 to 65535 take the short form. For example, 12 gives tag 30
            // plus two bytes, while 12.5, -1 or 70000 give tag 31 plus an eight-byte double.
            if (number < 0d || number > 65535d || number - (ushort)number > double.Epsilon)
            {
                node.Data = new byte[9];
                node.Data[0] = 31;
                Array.Copy(BitConverter.GetBytes(number), 0, node.Data, 1, 8);
            }
            else
            {
                ushort integer = (ushort)number;
                node.Data = new byte[3];
                node.Data[0] = 30;
                Array.Copy(BitConverter.GetBytes(integer), 0, node.Data, 1, 2);
            }
            return;
        }

        if (node.Name.IndexOf(',') != -1)
        {
            // A single-element split is not treated as a list and falls through to the checks
            // below.
            string[] parts = ValueConverter.SplitList(node.Name);
            if (parts != null && parts.Length != 1)
            {
                ArrayList tokens = new ArrayList();
                // The size starts at 2 and adds length + 1 per token, which equals a three-byte
                // header plus the tokens plus one separator byte between each pair.
                int size = 2;
                for (int i = 0; i < parts.Length; i++)
                {
                    // node.Name is overwritten with each part, so after the loop it holds the last
                    // part. Data is cleared so a part that yields null is simply skipped.
                    node.Name = parts[i];
                    node.Data = null;
                    if (HasSheetSeparator(node.Name))
                    {
                        node.Data = BuildReference(node, node.Name, tokenClass);
                    }
                    else
                    {
                        node.Data = EncodeRecord(node, tokenClass);
                    }
                    if (node.Data != null)
                    {
                        tokens.Add(node.Data);
                        size += node.Data.Length + 1;
                    }
                }

                node.Data = new byte[size];
                node.Data[0] = 41;
                // The stored length excludes the three header bytes. For example, tokens of 3 and
                // 9 bytes give size 16 and length 13.
                Array.Copy(BitConverter.GetBytes((ushort)(size - 3)), 0, node.Data, 1, 2);
                int offset = 3;
                for (int i = 0; i < tokens.Count; i++)
                {
                    byte[] token = (byte[])tokens[i];
                    Array.Copy(token, 0, node.Data, offset, token.Length);
                    offset += token.Length;
                    // The separator byte follows every token except the first. Two tokens occupy
                    // offsets 3–5 and 6–14, with 16 at offset 15, filling the array exactly.
                    if (i > 0)
                    {
                        node.Data[offset] = 16;
                        offset++;
                    }
                }
                return;
            }
        }

        if (IsPlainName(node.Name))
        {
            int[] address = EntryCollection3.ParseAddress(workbook, node.Name);
            node.Data = new byte[7];
            // Each token class adds 32 to the tag (57, 89, 121). Any other class leaves byte 0 as
            // 0.
            switch (tokenClass)
            {
                case TextAlignment2.Reference:
                    node.Data[0] = 57;
                    break;
                case TextAlignment2.Value:
                    node.Data[0] = 89;
                    break;
                case TextAlignment2.Array:
                    node.Data[0] = 121;
                    break;
            }
            // The two parsed address values fill bytes 1–4, and bytes 5–6 stay zero.
            Array.Copy(BitConverter.GetBytes((ushort)address[0]), 0, node.Data, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)address[1]), 0, node.Data, 3, 2);
            return;
        }

        // Bracketed text is parsed here only when the workbook has no external context. Otherwise
        // it falls through to the reference path below.
        if (workbook.GetExternalContext() == null && IsBracketedName(node.Name))
        {
            // Without a host, -1 is passed as the sheet index.
            int sheetIndex = host == null ? -1 : host.GetWorksheet().GetSheetInfo().GetIndex();
            bool isArray;
            node.Data = ArrayFormulaParser.Parse(workbook, sheetIndex, LowBound, HighBound, node.Name, tokenClass, out isArray);
            if (isArray)
            {
                SetArrayFormula(true);
            }
            return;
        }

        // This is the last resort for text matching none of the shapes above.
        if (HasSheetSeparator(node.Name))
        {
            node.Data = BuildReference(node, node.Name, tokenClass);
        }
        else
        {
            node.Data = EncodeRecord(node, tokenClass);
        }
    }

    /// <summary>
    /// Returns a token rather than setting node.Data, so WriteFormula can also use it for list
    /// parts.
    /// </summary>
    internal byte[] BuildReference(RecordNode node, string text, TextAlignment2 tokenClass)
    {
        // Pending sheets are flushed before any sheet name is resolved below.
        if (workbook != null && workbook.GetPendingSheets() != null && workbook.GetPendingSheets().Count != 0)
        {
            workbook.FlushPendingSheets();
        }

        int row = 0;
        int column = 0;
        bool columnAbsolute = false;
        bool rowAbsolute = false;
        try
        {
            // When '!' is the last character, the first '!' is used instead. For example, "S!N!"
            // splits into sheet "S" and address "N!".
            int separator = text.LastIndexOf('!');
            if (separator == text.Length - 1)
            {
                separator = text.IndexOf('!');
            }

            if (separator != -1)
            {
                string sheetName = UnquoteText(text.Substring(0, separator));
                string address = text.Substring(separator + 1).ToUpper();
                int[] sheetInfo = ValueConverter.ResolveSheet(workbook, sheetName);
                int sheetIndex = sheetInfo[0];
                int bookIndex = sheetInfo[1];
                int lastIndex = sheetInfo[2];
                // An unknown sheet falls back to EncodeReference with the full original text.
                if (sheetIndex == -1)
                {
                    return EncodeReference(node, text, tokenClass);
                }

                bool isWholeRow = false;
                bool isWholeColumn = false;
                if (TryParseCellAddress(address, out row, out column, false, ref rowAbsolute, ref columnAbsolute, ref isWholeRow, ref isWholeColumn))
                {
                    byte[] token = new byte[7];
                    // Bytes 3–6 come from WriteCompressedIndex and bytes 1–2 from the sheet index,
                    // giving seven bytes with the tag in byte 0.
                    WriteCompressedIndex(token, 3, row, column, rowAbsolute, columnAbsolute);
                    switch (tokenClass)
                    {
                        case TextAlignment2.Reference:
                            token[0] = 58;
                            break;
                        case TextAlignment2.Value:
                            token[0] = 90;
                            break;
                        case TextAlignment2.Array:
                            token[0] = 122;
                            break;
                    }
                    Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, token, 1, 2);
                    return token;
                }

                // A match here yields a seven-byte token holding only the tag and the sheet index.
                if (address == RecordTableEnumerator.b("", 16))
                {
                    byte[] token = new byte[7];
                    switch (tokenClass)
                    {
                        case TextAlignment2.Reference:
                            token[0] = 60;
                            break;
                        case TextAlignment2.Value:
                            token[0] = 92;
                            break;
                        case TextAlignment2.Array:
                            token[0] = 124;
                            break;
                    }
                    Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, token, 1, 2);
                    return token;
                }

                // A sheet-qualified address that is neither a cell nor the special string is
                // treated as a name on that sheet.
                return BuildNameRecord(workbook, bookIndex, sheetIndex, lastIndex, address, node.Kind, tokenClass);
            }

            bool wholeRow = false;
            bool wholeColumn = false;
            // After this upper-casing, the catch block also receives the upper-cased text if a
            // later step throws.
            text = text.ToUpper();
            if (!TryParseCellAddress(text, out row, out column, false, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn))
            {
                return EncodeReference(node, text, tokenClass);
            }

            byte[] cell = new byte[5];
            // In relative mode a non-absolute row is stored as an offset from LowBound, wrapped
            // into 16 bits. For example, LowBound 10 and row 7 give 65535 - 10 + 7 + 1 = 65533,
            // which is -3.
            if (IsRelativeMode() && !rowAbsolute)
            {
                if (row < LowBound)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - LowBound + row + 1)), 0, cell, 1, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(row - LowBound)), 0, cell, 1, 2);
                }
            }
            else
            {
                // Copies only the first two bytes of the four-byte int.
                Array.Copy(BitConverter.GetBytes(row), 0, cell, 1, 2);
            }

            if (IsRelativeMode() && !columnAbsolute)
            {
                // Columns are offsets from HighBound wrapped into 8 bits. For example, HighBound 5
                // and column 2 give 255 - 5 + 2 + 1 = 253, which is -3.
                if (column < HighBound)
                {
                    cell[3] = (byte)(255 - HighBound + column + 1);
                }
                else
                {
                    cell[3] = (byte)(column - HighBound);
                }
            }
            else
            {
                cell[3] = (byte)column;
            }

            // Byte 4 flags relative parts: 64 for the column and 128 for the row, so a fully
            // relative A1 gets 192.
            if (!columnAbsolute)
            {
                cell[4] |= 64;
            }
            if (!rowAbsolute)
            {
                cell[4] |= 128;
            }

            // The offset tags (44, 76, 108) are used only when relative mode applies to at least
            // one relative part. Otherwise the plain tags (36, 68, 100) are used, each again
            // stepping by 32 per class.
            if (IsRelativeMode() && !(columnAbsolute && rowAbsolute))
            {
                switch (tokenClass)
                {
                    case TextAlignment2.Reference:
                        cell[0] = 44;
                        break;
                    case TextAlignment2.Value:
                        cell[0] = 76;
                        break;
                    case TextAlignment2.Array:
                        cell[0] = 108;
                        break;
                }
            }
            else
            {
                switch (tokenClass)
                {
                    case TextAlignment2.Reference:
                        cell[0] = 36;
                        break;
                    case TextAlignment2.Value:
                        cell[0] = 68;
                        break;
                    case TextAlignment2.Array:
                        cell[0] = 100;
                        break;
                }
            }
            return cell;
        }
        catch (Exception)
        {
            // Any exception during parsing yields EncodeReference's result instead of propagating.
            return EncodeReference(node, text, tokenClass);
        }
    }
}
