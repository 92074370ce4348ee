/*
 * Turns a parsed formula node back into formula text by appending to a StringBuilder. WriteFormula
 * switches on the first byte of the node's byte array. Operator cases recurse into child nodes in
 * infix, prefix or postfix order. Literal cases decode the bytes that follow the token. Reference
 * cases hand off to helpers that format cells, areas and names. WriteExternalName and
 * ReadTokenText support WriteFormula and read the class's recordStore, parseState,
 * externSheetNames and context state, with byte positions counted from the token byte at index 0.
 */
using System;
using System.Globalization;
using System.Text;

internal partial class sprḛ
{
    /// <summary>
    /// Appends the text for node and, through recursion, for its children. row and column go
    /// unchanged to every nested call and to the reference helpers, and relative is forwarded
    /// except where a case fixes it to true.
    /// </summary>
    internal void WriteFormula(StringBuilder builder, FormulaNode node, int row, int column, bool relative)
    {
        // key is the second argument of every RecordTableEnumerator.b call in this method, and
        // those results are appended as the fixed pieces of text that are not read from the node.
        int key = 15;
        // offset tracks the position inside data for cases that read past the token byte, starting
        // on the token at index 0.
        int offset = 0;
        byte[] data = node.ᜁ();
        byte token = data[0];
        switch (token)
        {
            // Infix form: child 0, then the text from node.ᜀ(), then child 1, so both children
            // must exist.
            case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
            case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                WriteFormula(builder, (FormulaNode)node.ᜃ()[0], row, column, relative);
                builder.Append(node.ᜀ());
                WriteFormula(builder, (FormulaNode)node.ᜃ()[1], row, column, relative);
                return;

            // Prefix form: the node text comes before its single child.
            case 18: case 19:
                builder.Append(node.ᜀ());
                WriteFormula(builder, (FormulaNode)node.ᜃ()[0], row, column, relative);
                return;

            // Postfix form: the single child is written first, then the node text.
            case 20:
                WriteFormula(builder, (FormulaNode)node.ᜃ()[0], row, column, relative);
                builder.Append(node.ᜀ());
                return;

            // The single child is wrapped between two fixed strings.
            case 21:
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ܳᜫػ➭จ昷亹吻戽ㇿ㏁㇃㿅㫇㫉", key));
                WriteFormula(builder, (FormulaNode)node.ᜃ()[0], row, column, relative);
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("八ۺㆼ點⻯㻰㗲㏴⯶࿸⋺㷼㧾㗊㓌", key));
                return;

            case 23:
                try
                {
                    string text = null;
                    // Byte 1 holds the character count and byte 2 a flag choosing two-byte or
                    // one-byte characters, and the characters start at byte 3.
                    offset++;
                    byte charCount = data[offset];
                    if (data[offset + 1] != 0)
                    {
                        // With the flag set the characters take 2 * charCount bytes, so with
                        // charCount 3 offset ends at 1 + 6 + 2 = 9.
                        text = Encoding.Unicode.GetString(data, offset + 2, 2 * charCount);
                        offset += 2 * charCount + 2;
                    }
                    else
                    {
                        // With the flag clear, each one-byte character goes into the even slot of
                        // a two-byte buffer and the odd slot stays zero, so UTF-16 decoding gives
                        // the same characters, while a zero byte is stored as 44. With charCount
                        // 3, i = 0, 2, 4 read data[3], data[4], data[5], and offset ends at 1 + 3
                        // + 2 = 6.
                        byte[] wide = new byte[2 * charCount];
                        for (int i = 0; i < 2 * charCount; i++)
                        {
                            if (i % 2 != 0)
                            {
                                continue;
                            }
                            byte value = data[i / 2 + offset + 2];
                            wide[i] = value == 0 ? (byte)44 : value;
                        }
                        text = Encoding.Unicode.GetString(wide, 0, wide.Length);
                        offset += charCount + 2;
                    }
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    // The replacement runs only on non-empty text; the surrounding fixed strings
                    // are written in either case.
                    if (text != null && text != "")
                    {
                        text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                        builder.Append(text);
                    }
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
                catch
                {
                    // Any exception from reading past the end of data or from decoding becomes a
                    // FormulaException with code ErrorCode2.ᜅ.
                    throw new FormulaException(ErrorCode2.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
                return;

            case 24:
            {
                // ReadTokenText moves offset past the bytes it consumes.
                string tokenText = ReadTokenText(data, ref offset, row, column);
                builder.Append(tokenText);
                return;
            }

            case 25:
                // Nothing is written when the node has no text or no children.
                if (node.ᜀ() == null)
                {
                    return;
                }
                if (node.ᜃ().Count <= 0)
                {
                    return;
                }
                // Writes the node text, a fixed string, each child in order with nothing between
                // them, then a closing fixed string.
                builder.Append(node.ᜀ());
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                for (int n = 0; n < node.ᜃ().Count; n++)
                {
                    WriteFormula(builder, (FormulaNode)node.ᜃ()[n], row, column, relative);
                }
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                return;

            case 28:
                // The byte after the token is handed to ErrorConverter.ᜁ, and its result is
                // appended.
                offset++;
                builder.Append(ErrorConverter.ᜁ(data[offset]));
                offset++;
                return;

            case 29:
                // Byte 1 chooses between two fixed strings, and any nonzero value picks the first.
                if (data[1] != 0)
                {
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
                else
                {
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
                return;

            case 30:
            {
                // The two bytes after the token are read as an unsigned 16-bit value in machine
                // byte order and written with invariant culture, so bytes 0x01 0x00 give 1 on a
                // little-endian machine.
                ushort number = BitConverter.ToUInt16(data, 1);
                builder.Append(number.ToString((IFormatProvider)CultureInfo.InvariantCulture));
                return;
            }

            case 31:
            {
                // The eight bytes after the token are a double. Values at or above 1e21, and
                // values whose magnitude is at most 1e-21 (zero included), use ToString with the
                // current culture, and all others go through NumberFormatter2.ᜇ. For example, 0
                // takes ToString and 2.5 takes NumberFormatter2.ᜇ.
                double number = BitConverter.ToDouble(data, 1);
                if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
                {
                    builder.Append(number.ToString());
                }
                else
                {
                    builder.Append(NumberFormatter2.ᜇ(number));
                }
                return;
            }

            case 32: case 64: case 96:
            {
                // The values come from the node's first child element as jagged rows. Columns are
                // joined by ',' and rows by ';', so {{1, 2}, {3}} is written as 1,2;3.
                object[][] rows;
                if (node.ᜃ() == null || node.ᜃ().Count == 0)
                {
                    rows = null;
                }
                else
                {
                    rows = (object[][])node.ᜃ()[0];
                }
                for (int t = 0; t < rows.Length; t++)
                {
                    for (int x = 0; x < rows[t].Length; x++)
                    {
                        builder.Append(rows[t][x]);
                        if (x != rows[t].Length - 1)
                        {
                            builder.Append(',');
                        }
                    }
                    if (t != rows.Length - 1)
                    {
                        builder.Append(';');
                    }
                }
                offset += 8;
                return;
            }

            // Same layout as case 25, but with no check for missing text or an empty child list.
            case 33: case 34: case 65: case 66: case 97: case 98:
                builder.Append(node.ᜀ());
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                for (int y = 0; y < node.ᜃ().Count; y++)
                {
                    WriteFormula(builder, (FormulaNode)node.ᜃ()[y], row, column, relative);
                }
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                return;

            // Each reference group lists three token values 32 apart that are handled alike, and
            // the reference bytes start right after the token at index 1.
            case 35: case 67: case 99:
                AppendCellReference(builder, data, 1);
                return;

            case 36: case 68: case 100:
                builder.Append(ReadCellReference(data, 1));
                return;

            case 37: case 69: case 101:
                builder.Append(ReadReferenceText(data, 1, row, column, relative));
                return;

            case 42: case 74: case 106:
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                return;

            case 44: case 76: case 108:
                builder.Append(ReadAreaReference(data, 1, row, column));
                return;

            case 45: case 77: case 109:
                // Unlike case 37, relative is forced to true here.
                builder.Append(ReadReferenceText(data, 1, row, column, true));
                return;

            case 57: case 89: case 121:
                // offset is still 0 here, and WriteExternalName takes it by value, so its own
                // advances are not seen by this method.
                WriteExternalName(builder, data, offset, key);
                return;

            case 58: case 90: case 122:
            {
                offset++;
                // Bytes 1 and 2 give a sheet index that ArrayReader.ᜀ resolves to sheet text using
                // the shared recordStore, parseState and externSheetNames.
                int sheetIndex = BitConverter.ToUInt16(data, offset);
                string sheetText = ArrayReader.ᜀ(sheetIndex, recordStore, parseState, externSheetNames);
                builder.Append(sheetText);
                builder.Append('!');
                // Sheet text beginning with '#' ends the output after the '!', and the cell bytes
                // are skipped without being read.
                if (sheetText[0] == '#')
                {
                    offset += 6;
                    return;
                }
                offset += 2;
                // The cell reference starts at byte 3, after the token and the two index bytes.
                builder.Append(ReadCellReference(data, offset));
                offset += 4;
                return;
            }

            case 59: case 91: case 123:
            {
                offset++;
                int sheetIndex = BitConverter.ToUInt16(data, offset);
                string sheetText = ArrayReader.ᜀ(sheetIndex, recordStore, parseState, externSheetNames);
                builder.Append(sheetText);
                builder.Append('!');
                // Same as the cell case above, but the reference at byte 3 is an area read by
                // ReadReferenceText with the caller's relative flag, and the skips are sized for
                // it.
                if (sheetText[0] == '#')
                {
                    offset += 10;
                    return;
                }
                offset += 2;
                builder.Append(ReadReferenceText(data, offset, row, column, relative));
                offset += 8;
                return;
            }

            case 60: case 61: case 92: case 93: case 124: case 125:
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                return;

            // Any other token writes nothing.
            default:
                return;
        }
    }

    /// <summary>
    /// Writes a name token: bytes 1-2 hold an index that recordStore.ᜋ() maps to a book index, and
    /// bytes 3-4 hold a one-based name index. The output form depends on which reference entry, if
    /// any, the book index selects.
    /// </summary>
    private void WriteExternalName(StringBuilder builder, byte[] data, int offset, int key)
    {
        offset++;
        int index = BitConverter.ToUInt16(data, offset);
        int bookIndex = recordStore.ᜋ().ᜃ(index);
        sprᴛ reference = null;
        // A missing list, a book index outside the list, or a local reference all leave reference
        // null, which selects the workbook-name branch.
        if (recordStore.ᜆ() != null && bookIndex < recordStore.ᜆ().Count)
        {
            reference = recordStore.ᜆ().ᜀ(bookIndex);
            if (reference.IsLocal)
            {
                reference = null;
            }
        }
        offset += 2;
        int nameIndex = BitConverter.ToUInt16(data, offset);

        if (reference == null)
        {
            // nameIndex is one-based, so index 1 reads entry 0.
            Cell name = recordStore.ᝐ().ᜁ(nameIndex - 1);
            // A nonzero mjw() is used as a one-based sheet index. The sheet name is then written
            // before the name with a fixed separator, wrapped in fixed strings when it contains
            // any of three fixed substrings or either validator accepts it.
            if (name.mjw() != 0)
            {
                string sheetName = recordStore.ᜊ(name.mjw() - 1).ᜮ();
                if (sheetName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1
                    || sheetName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1
                    || sheetName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1
                    || NameValidator.ᜈ(sheetName)
                    || FunctionValidator.ᜀ(sheetName))
                {
                    sheetName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                }
                builder.Append(sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + name.ᜌ());
            }
            else
            {
                // A zero mjw() writes the name alone.
                builder.Append(name.ᜌ());
            }
        }
        else if (reference.IsAbsolute)
        {
            // Absolute references write the uppercased text of the child chosen by the one-based
            // name index.
            SheetReference sheet = (SheetReference)reference.Children[nameIndex - 1];
            builder.Append(sheet.ᜋ().ToUpper());
        }
        else if ((int)reference.Kind != 0)
        {
            // Among nonzero kinds only TokenKind2.ᜃ writes anything; any other kind returns with
            // the builder unchanged.
            if (reference.Kind != TokenKind2.ᜃ)
            {
                return;
            }
            // parseState 1 writes the book as [entry] from externSheetNames, while any other value
            // splits the reference definition into path and name with a fixed string between them.
            if (parseState != 1)
            {
                string bookPath;
                string bookName;
                reference.SplitDefinition(out bookPath, out bookName);
                builder.Append(bookPath);
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                builder.Append(bookName);
            }
            else
            {
                builder.Append('[');
                builder.Append(externSheetNames[(object)bookIndex]);
                builder.Append(']');
            }
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            // The sheet text is uppercased and wrapped in single quotes.
            SheetReference sheet = (SheetReference)reference.Children[nameIndex - 1];
            builder.Append('\'');
            builder.Append(sheet.ᜋ().ToUpper());
            builder.Append('\'');
        }
        else
        {
            string part = null;
            // Kind zero: a part string is looked up through recordStore.ᜋ().ᜂ(index) and kept only
            // if it falls inside Parts, so a negative or too-large index leaves part null.
            if (reference.Parts != null)
            {
                int partIndex = recordStore.ᜋ().ᜂ(index);
                if (partIndex >= 0 && partIndex < reference.Parts.Length)
                {
                    part = reference.Parts[partIndex];
                }
            }
            // Outside parseState 1 the whole prefix is quoted, and brackets surround SheetName
            // only when a part exists, giving 'SheetName' or '[SheetName]part'.
            if (parseState != 1)
            {
                builder.Append('\'');
                if (part != null)
                {
                    builder.Append('[');
                }
                builder.Append(reference.SheetName);
                if (part != null)
                {
                    builder.Append(']');
                    builder.Append(part);
                }
                builder.Append('\'');
            }
            else
            {
                // With parseState 1 the bracketed externSheetNames entry comes first, and quotes
                // are added only when a part exists and NameValidator.ᜆ accepts it.
                bool quoted = part != null && NameValidator.ᜆ(part);
                if (quoted)
                {
                    builder.Append('\'');
                }
                builder.Append('[');
                builder.Append(externSheetNames[(object)bookIndex]);
                builder.Append(']');
                if (part != null)
                {
                    builder.Append(part);
                }
                if (quoted)
                {
                    builder.Append('\'');
                }
            }
            // A fixed separator and the uppercased child text close every kind-zero form.
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            SheetReference sheet = (SheetReference)reference.Children[nameIndex - 1];
            builder.Append(sheet.ᜋ().ToUpper());
        }
    }

    /// <summary>
    /// Returns the text of a token whose subkind is the byte after offset. It advances offset by 6
    /// for subkinds 7 and 29, by 14 for 25, and by 1 for any other subkind.
    /// </summary>
    private string ReadTokenText(byte[] data, ref int offset, int row, int column)
    {
        int key = 7;
        byte kind = data[offset + 1];
        if (kind == 7)
        {
            // Subkind 7: offset moves 6 ahead, so offset - 4 reads the 16-bit value at the
            // original offset + 2 and offset - 2 the byte at the original offset + 4. A fixed
            // string is returned when there is no context, no cell is found, or the value is not a
            // string.
            offset = offset + 6;
            if (context == null)
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            }
            EvaluationContext cell = context.ᜤ().gvx().ᜄ((int)BitConverter.ToUInt16(data, offset - 4), data[offset - 2] & 255);
            if (cell == null)
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            }
            object value = cell.kdl();
            if (!(value is string))
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            }
            return (string)value;
        }
        if (kind == 25)
        {
            // Subkind 25 leaves decoding to ArrayDecoder.ᜀ, which receives offset before it moves
            // 14 ahead.
            string text = ArrayDecoder.ᜀ(recordStore, context, data, offset, row, column);
            offset = offset + 14;
            return text;
        }
        if (kind == 29)
        {
            // Subkind 29: a 32-bit index at offset + 2 is resolved by whichever source type
            // recordStore.jui() holds. sprṆ also receives parseState and ArrayConstant does not,
            // while a null or any other type yields a fixed string.
            int arrayIndex = BitConverter.ToInt32(data, offset + 2);
            offset = offset + 6;
            if (recordStore.jui() == null)
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            }
            if (recordStore.jui() is sprṆ)
            {
                sprṆ source = (sprṆ)recordStore.jui();
                return source.ᜀ(arrayIndex, parseState);
            }
            if (recordStore.jui() is ArrayConstant)
            {
                ArrayConstant constant = (ArrayConstant)recordStore.jui();
                return constant.ᜁ(arrayIndex);
            }
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        }
        // Unknown subkinds advance one byte and return a fixed string.
        offset = offset + 1;
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
    }
}
