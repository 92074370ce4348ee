/*
 * Turns a parsed formula tree back into formula text by recursing through FormulaNode children and
 * appending to one shared StringBuilder. Each node is dispatched on the first byte of its data.
 * Operator nodes are written infix, prefix or postfix around their children, function nodes as a
 * name followed by their arguments in parentheses, and constant nodes are decoded from the bytes
 * after that first byte. Reference nodes are handed to the reference readers, or resolved through
 * the instance's context, biffVersion, stringTable and externalBooks. ReadString decodes attribute
 * tokens and moves the caller's offset past the bytes it consumed.
 */
using System;
using System.Globalization;
using System.Text;

internal partial class FormulaTextBuilder
{
    /// <summary>
    /// Writes the text for node and all of its descendants into builder. The row, column and
    /// relative arguments pass unchanged down the recursion to the cell and area reference readers.
    /// offset is a cursor into this node's data: position 0 holds the token and payloads start at
    /// 1.
    /// </summary>
    internal void AppendFormula(StringBuilder builder, FormulaNode node, int row, int column, bool relative)
    {
        int offset = 0;
        byte[] data = node.GetData();
        byte token = data[0];
        switch (token)
        {
            // Two-operand tokens are written infix as left child, the node's own text, then right
            // child. They therefore need at least two children.
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
                AppendFormula(builder, (FormulaNode)node.GetChildren()[0], row, column, relative);
                builder.Append(node.GetText());
                AppendFormula(builder, (FormulaNode)node.GetChildren()[1], row, column, relative);
                break;
            // Single-operand tokens written before their operand.
            case 18:
            case 19:
                builder.Append(node.GetText());
                AppendFormula(builder, (FormulaNode)node.GetChildren()[0], row, column, relative);
                break;
            // Single-operand token written after its operand.
            case 20:
                AppendFormula(builder, (FormulaNode)node.GetChildren()[0], row, column, relative);
                builder.Append(node.GetText());
                break;
            // The only child is wrapped in one space on each side.
            case 21:
                builder.Append(" ");
                AppendFormula(builder, (FormulaNode)node.GetChildren()[0], row, column, relative);
                builder.Append(" ");
                break;
            // String constant. data[1] is the length in characters and data[2] is a flag that
            // picks two-byte or one-byte storage. The characters start at data[3].
            case 23:
                try
                {
                    string text = null;
                    offset++;
                    byte length = data[offset];
                    if (data[offset + 1] != 0)
                    {
                        // The flag is set, so 2 * length bytes are already UTF-16 little-endian
                        // and are decoded directly from index 3.
                        text = Encoding.Unicode.GetString(data, offset + 2, 2 * length);
                    }
                    else
                    {
                        // One-byte characters are widened to UTF-16 little-endian by putting each
                        // byte at an even index and leaving the odd (high) bytes zero. For length
                        // 3, data[3], data[4] and data[5] land in chars[0], chars[2] and chars[4].
                        // A zero source byte is replaced by the fixed byte 44 rather than kept.
                        byte[] chars = new byte[2 * length];
                        for (int i = 0; i < 2 * length; i++)
                        {
                            if (i % 2 == 0)
                            {
                                byte value = data[i / 2 + offset + 2];
                                if (value == 0)
                                {
                                    chars[i] = 44;
                                }
                                else
                                {
                                    chars[i] = value;
                                }
                            }
                        }
                        text = Encoding.Unicode.GetString(chars, 0, chars.Length);
                    }
                    builder.Append("");
                    if (!string.IsNullOrEmpty(text))
                    {
                        text = text.Replace("", "");
                        builder.Append(text);
                    }
                    builder.Append("");
                }
                catch
                {
                    // Any failure while decoding, such as a length that runs past the end of data,
                    // is reported as an InvalidFormula RecordException instead of the underlying
                    // exception.
                    throw new RecordException(ErrorCode.InvalidFormula, "");
                }
                break;
            case 24:
                {
                    // offset is still 0 here, so ReadString reads its kind byte from data[1].
                    string text = ReadString(data, ref offset, row, column);
                    builder.Append(text);
                    break;
                }
            // Function call whose name comes from the node text. Nothing at all is written when
            // the text is null or there are no children. The arguments are appended back to back
            // in child order.
            case 25:
                if (node.GetText() != null && node.GetChildren().Count > 0)
                {
                    builder.Append(node.GetText());
                    builder.Append("(");
                    for (int i = 0; i < node.GetChildren().Count; i++)
                    {
                        AppendFormula(builder, (FormulaNode)node.GetChildren()[i], row, column, relative);
                    }
                    builder.Append(")");
                }
                break;
            // The single payload byte at data[1] is mapped to a name through RecordCodeLookup.
            case 28:
                offset++;
                builder.Append(RecordCodeLookup.ByteToRecordName(data[offset]));
                break;
            case 29:
                if (data[1] != 0)
                {
                    builder.Append("");
                }
                else
                {
                    builder.Append("");
                }
                break;
            case 30:
                // Integer constant stored as an unsigned 16-bit value in data[1..2], formatted
                // with the invariant culture.
                builder.Append(BitConverter.ToUInt16(data, 1).ToString(CultureInfo.InvariantCulture));
                break;
            case 31:
                {
                    // Eight-byte double constant from data[1..8].
                    double number = BitConverter.ToDouble(data, 1);
                    // Values of at least 1e21, and values whose magnitude is at most 1e-21, use
                    // the default ToString. Zero goes this way, because Math.Abs(0) <= 1e-21. All
                    // other values go through NumberFormatter2.
                    if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
                    {
                        builder.Append(number.ToString());
                    }
                    else
                    {
                        builder.Append(NumberFormatter2.FormatNumber(number));
                    }
                    break;
                }
            // Array constant. Here the first child is an object[][] of cell values rather than a
            // FormulaNode, and nothing is written without it. Values in a row are joined with ','
            // and rows with ';', so a 2x2 array of a, b, c, d becomes "a,b;c,d".
            case 32:
            case 64:
            case 96:
                {
                    object[][] rows = null;
                    if (node.GetChildren() != null && node.GetChildren().Count != 0)
                    {
                        rows = (object[][])node.GetChildren()[0];
                    }
                    if (rows == null)
                    {
                        break;
                    }
                    for (int r = 0; r < rows.Length; r++)
                    {
                        for (int c = 0; c < rows[r].Length; c++)
                        {
                            builder.Append(rows[r][c]);
                            if (c != rows[r].Length - 1)
                            {
                                builder.Append(',');
                            }
                        }
                        if (r != rows.Length - 1)
                        {
                            builder.Append(';');
                        }
                    }
                    break;
                }
            // These token values write the node text and every child inside parentheses, with no
            // check on the text or the child count.
            case 33:
            case 34:
            case 65:
            case 66:
            case 97:
            case 98:
                builder.Append(node.GetText());
                builder.Append("(");
                for (int i = 0; i < node.GetChildren().Count; i++)
                {
                    AppendFormula(builder, (FormulaNode)node.GetChildren()[i], row, column, relative);
                }
                builder.Append(")");
                break;
            // From here on, each group of three token values is handled alike, and its payload
            // starts at data[1].
            case 35:
            case 67:
            case 99:
                AppendNameReference(builder, data, 1);
                break;
            case 36:
            case 68:
            case 100:
                builder.Append(ReadFlaggedReference(data, 1));
                break;
            case 37:
            case 69:
            case 101:
                builder.Append(ReadCellReference(data, 1, row, column, relative));
                break;
            case 42:
            case 74:
            case 106:
                builder.Append("");
                break;
            case 44:
            case 76:
            case 108:
                builder.Append(ReadAreaReference(data, 1, row, column));
                break;
            case 45:
            case 77:
            case 109:
                // Same reader as the plain cell-reference case, except relative is always passed
                // as true instead of the caller's flag.
                builder.Append(ReadCellReference(data, 1, row, column, true));
                break;
            // External or defined-name reference. A 16-bit reference index at data[1..2] selects a
            // book through the context reference table, and a 1-based 16-bit name index follows at
            // data[3..4].
            case 57:
            case 89:
            case 121:
                {
                    offset++;
                    ushort reference = BitConverter.ToUInt16(data, offset);
                    int bookIndex = context.GetReferenceTable().GetBookIndex(reference);
                    PathValue book = null;
                    // A book is used only when external books exist and the index is inside their
                    // count. A relative book is dropped, so its names are resolved as local
                    // defined names.
                    if (context.GetExternalBooks() != null && bookIndex < context.GetExternalBooks().Count)
                    {
                        book = context.GetExternalBooks().GetBook(bookIndex);
                        if (book.IsRelative)
                        {
                            book = null;
                        }
                    }
                    offset += 2;
                    int nameIndex = BitConverter.ToUInt16(data, offset);
                    if (book == null)
                    {
                        // Local names are stored 0-based, hence nameIndex - 1. A nonzero sheet
                        // index on the name means it is sheet-scoped, and that index is also
                        // 1-based into the context's sheets.
                        Formula3 definedName = context.GetNames().GetItem(nameIndex - 1);
                        if (definedName.GetSheetIndex() != 0)
                        {
                            string sheetName = context.GetSheet(definedName.GetSheetIndex() - 1).GetName();
                            // A sheet name that contains a colon, looks like a cell reference or
                            // has special characters is wrapped in double quotes before the '!'
                            // separator.
                            if (sheetName.IndexOf(":") != -1 || sheetName.IndexOf("") != -1 || sheetName.IndexOf("") != -1
                                || NameValidator2.IsCellReference(sheetName) || StringHelper.HasSpecialCharacters(sheetName))
                            {
                                sheetName = "\"" + sheetName + "\"";
                            }
                            builder.Append(sheetName + "!" + definedName.GetNameText());
                        }
                        else
                        {
                            builder.Append(definedName.GetNameText());
                        }
                    }
                    else if (book.IsAbsolute)
                    {
                        // For an absolute book, the name is looked up in the book's own entries
                        // with the same 1-based index and written in upper case with no book
                        // prefix.
                        DefinedName name = (DefinedName)book.Entries[nameIndex - 1];
                        builder.Append(name.GetName().ToUpper());
                    }
                    else if (book.Kind == ReferenceKind3.Workbook)
                    {
                        string sheet = null;
                        if (book.Segments != null)
                        {
                            // The sheet comes from the book's Segments only when the reference
                            // table gives an index inside that array. Otherwise sheet stays null
                            // and only the book part is written.
                            int sheetIndex = context.GetReferenceTable().GetSheetIndex(reference);
                            if (sheetIndex >= 0 && sheetIndex < book.Segments.Length)
                            {
                                sheet = book.Segments[sheetIndex];
                            }
                        }
                        // When biffVersion is not 1, the book prefix is always single-quoted:
                        // 'Primary' with no sheet, or '[Primary]Sheet' with one.
                        if (biffVersion != 1)
                        {
                            builder.Append('\'');
                            if (sheet != null)
                            {
                                builder.Append('[');
                            }
                            builder.Append(book.Primary);
                            if (sheet != null)
                            {
                                builder.Append(']');
                                builder.Append(sheet);
                            }
                            builder.Append('\'');
                        }
                        else
                        {
                            // With biffVersion 1, the book text comes from stringTable at the book
                            // index, and quotes are added only when a sheet is present and
                            // NameValidator2 says it needs them.
                            bool quoted = sheet != null && NameValidator2.RequiresQuoting(sheet);
                            if (quoted)
                            {
                                builder.Append('\'');
                            }
                            builder.Append('[');
                            builder.Append(stringTable[bookIndex]);
                            builder.Append(']');
                            if (sheet != null)
                            {
                                builder.Append(sheet);
                            }
                            if (quoted)
                            {
                                builder.Append('\'');
                            }
                        }
                        builder.Append("!");
                        DefinedName name = (DefinedName)book.Entries[nameIndex - 1];
                        builder.Append(name.GetName().ToUpper());
                    }
                    else if (book.Kind == ReferenceKind3.DdeLink)
                    {
                        // A DDE link is written as application.topic, split from the book value,
                        // or as the bracketed stringTable entry when biffVersion is 1. The name is
                        // then written after '!' in single quotes and upper case.
                        if (biffVersion != 1)
                        {
                            string application;
                            string topic;
                            book.SplitValue(out application, out topic);
                            builder.Append(application);
                            builder.Append(".");
                            builder.Append(topic);
                        }
                        else
                        {
                            builder.Append('[');
                            builder.Append(stringTable[bookIndex]);
                            builder.Append(']');
                        }
                        builder.Append("!");
                        DefinedName name = (DefinedName)book.Entries[nameIndex - 1];
                        builder.Append('\'');
                        builder.Append(name.GetName().ToUpper());
                        builder.Append('\'');
                    }
                    break;
                }
            // Sheet-qualified reference: a 16-bit sheet index at data[1..2], then the reference
            // bytes from data[3].
            case 58:
            case 90:
            case 122:
                {
                    offset++;
                    ushort sheetIndex = BitConverter.ToUInt16(data, offset);
                    string sheetName = ReferenceFormatter.FormatSheetReference(sheetIndex, context, biffVersion, stringTable);
                    builder.Append(sheetName);
                    builder.Append('!');
                    // A formatted sheet name that starts with '#' is written on its own, and the
                    // reference bytes after it are not read.
                    if (sheetName[0] != '#')
                    {
                        offset += 2;
                        builder.Append(ReadFlaggedReference(data, offset));
                    }
                    break;
                }
            // Same layout as the previous case, but the payload after the sheet index is read as a
            // single cell reference using the caller's row, column and relative values.
            case 59:
            case 91:
            case 123:
                {
                    offset++;
                    ushort sheetIndex = BitConverter.ToUInt16(data, offset);
                    string sheetName = ReferenceFormatter.FormatSheetReference(sheetIndex, context, biffVersion, stringTable);
                    builder.Append(sheetName);
                    builder.Append('!');
                    if (sheetName[0] != '#')
                    {
                        offset += 2;
                        builder.Append(ReadCellReference(data, offset, row, column, relative));
                    }
                    break;
                }
            case 60:
            case 61:
            case 92:
            case 93:
            case 124:
            case 125:
                builder.Append("");
                break;
            // Unrecognised tokens write nothing and do not throw.
            default:
                break;
        }
    }

    /// <summary>
    /// Decodes an attribute token whose kind byte sits at data[offset + 1] and advances offset past
    /// the consumed bytes. The amount consumed is 6 for kinds 7 and 29, 14 for kind 25 and 1
    /// otherwise. Some results are placeholder texts that begin with '#'.
    /// </summary>
    private string ReadString(byte[] data, ref int offset, int row, int column)
    {
        byte kind = data[offset + 1];
        if (kind == 7)
        {
            // With offset starting at 0, this makes offset 6. The cell row is then the UInt16 at
            // data[2..3] and the column is the byte at data[4].
            offset += 6;
            if (externalBooks == null)
            {
                // A missing external workbook, a missing cell or a cell value that is not a string
                // all give the same unknown-name placeholder.
                return "#UNKNOWN_NAME#";
            }
            CellValue8 cell = externalBooks.Workbook2.GetCellStore().GetCell(BitConverter.ToUInt16(data, offset - 4), data[offset - 2] & 255);
            if (cell == null)
            {
                return "#UNKNOWN_NAME#";
            }
            object value = cell.ReadValue();
            if (value is string)
            {
                return (string)value;
            }
            return "#UNKNOWN_NAME#";
        }
        if (kind == 25)
        {
            // The array reader receives the offset before it is advanced, and the fixed 14-byte
            // step is then applied regardless of what the reader consumed.
            string text = ArrayConstantReader.ReadArray(context, externalBooks, data, offset, row, column);
            offset += 14;
            return text;
        }
        if (kind == 29)
        {
            // A 32-bit item index is read from data[offset + 2]. How it is turned into text
            // depends on the context's data source type: cache fields and cell blocks each give
            // their own text, and any other source gives a placeholder.
            int index = BitConverter.ToInt32(data, offset + 2);
            offset += 6;
            if (context.GetDataSource() is CacheField)
            {
                CacheField cacheField = (CacheField)context.GetDataSource();
                return cacheField.GetItemText(index, biffVersion);
            }
            if (context.GetDataSource() is CellBlock2)
            {
                CellBlock2 cellBlock = (CellBlock2)context.GetDataSource();
                return cellBlock.GetValueText(index);
            }
            return "#DUMMY_ARRAY#";
        }
        // Unknown kinds consume only one byte and return an invalid-attribute placeholder.
        offset += 1;
        return "#INVALID_ATTR#";
    }
}
