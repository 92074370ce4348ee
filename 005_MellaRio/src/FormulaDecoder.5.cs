/*
 * Converts a cell's stored formula bytes into formula text. FormatFormula looks at the first byte
 * and the byte at offset 4. For a shared formula it finds the owning cell on the same sheet and
 * formats that cell's bytes at this cell's position. For a table it builds text from the table's
 * input cells. Otherwise it formats the cell's own bytes. AppendToken walks a FormulaNode tree
 * recursively, placing node text around or between children and reading operands from each node's
 * bytes. BuildOffsetMap and Reset switch a shared mode that changes string escaping and whether
 * external workbooks are written by path or by number.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder
{
    /// <summary>
    /// Set to 1 by BuildOffsetMap and to 0 by Reset; IsBuilt tests it, and it is also passed to
    /// BuildReferenceText.
    /// </summary>
    private int sourceIndex;
    /// <summary>
    /// Maps an ExternalBooks index to a 1-based number that counts only books with a usable path;
    /// null until BuildOffsetMap runs and again after Reset.
    /// </summary>
    private Hashtable offsetMap;
    private StringBuilder builder;
    private SheetContext3 sheetContext;
    private CellValue8 currentFormula;
    private int tokenIndex;
    private int position;

    /// <summary>
    /// Tests only bit 0x80, independent of the 0x40 test below; a class byte of 0xC0 makes both
    /// return true.
    /// </summary>
    internal static bool IsRowRelative(byte bClass)
    {
        return (bClass & 0x80) != 0;
    }

    internal static bool IsColumnRelative(byte bClass)
    {
        return (bClass & 0x40) != 0;
    }

    /// <summary>
    /// Numbers the usable external books in order, skipping relative books and books whose Primary
    /// is null, empty or only whitespace. For example, books 0 (kept), 1 (relative) and 2 (kept)
    /// give {0→1, 2→2}, because index 2 maps to 2 + 1 − 1 skipped. Skipped indices get no key, so
    /// looking them up in the Hashtable yields null.
    /// </summary>
    internal void BuildOffsetMap()
    {
        int index = 0;
        int count = 0;
        // A new Hashtable replaces any earlier map, so a repeated call renumbers from scratch
        // rather than adding to stale entries.
        sourceIndex = 1;
        offsetMap = new Hashtable();
        while (index < sheetContext.ExternalBooks.Count)
        {
            PathValue book = sheetContext.ExternalBooks.GetByIndex(index);
            if (book.IsRelative || book.Primary == null || book.Primary.Trim() == "")
            {
                count++;
            }
            else
            {
                // Each index is visited once, so Hashtable.Add never meets a duplicate key here.
                offsetMap.Add(index, index + 1 - count);
            }
            index++;
        }
    }

    /// <summary>
    /// Returns to path mode: IsBuilt becomes false, string constants are not passed through
    /// EscapeString, and external workbooks are written by their Primary path.
    /// </summary>
    internal void Reset()
    {
        offsetMap = null;
        sourceIndex = 0;
    }

    /// <summary>
    /// True only when sourceIndex is exactly 1, which happens only after BuildOffsetMap.
    /// </summary>
    private bool IsBuilt
    {
        get { return sourceIndex == 1; }
    }

    internal FormulaDecoder(SheetContext3 context)
    {
        builder = new StringBuilder();
        sheetContext = context;
    }

    /// <summary>
    /// Reads a UInt16 at index as a 1-based position into Names, so a stored 1 selects entry 0, and
    /// appends that entry's Name.
    /// </summary>
    private void AppendSheetName(StringBuilder builder, byte[] code, int index)
    {
        int nameIndex = BitConverter.ToUInt16(code, index) - 1;
        builder.Append(sheetContext.Names.GetByIndex(nameIndex).Name);
    }

    /// <summary>
    /// Reads a row as Int32 at offset 5 and a column with ReadUInt14 at offset 9 when bytes[0] is 7
    /// and bytes[4] is 1 or 2. The shared-formula path returns null when no owning cell or no
    /// shared formula is found. It passes relative as true unless the shared formula is an array
    /// formula.
    /// </summary>
    internal string FormatFormula(CellValue8 formula)
    {
        currentFormula = formula;
        int index = 4;
        byte[] bytes = formula.GetRawBytes();

        if (bytes[index] == 1 && bytes[0] == 7)
        {
            int row = BitConverter.ToInt32(bytes, index + 1);
            int column = ExternalReferenceFormatter.ReadUInt14(bytes, index + 5);
            CellValue8 shared = formula.Sheet.FindSharedFormula(row, column);
            if (shared == null || shared.SharedFormula == null)
            {
                return null;
            }
            return this.FormatFormulaBytes(-1, -1, shared.SharedFormula.Bytes, formula.Row, formula.Column, !shared.SharedFormula.IsArrayFormula);
        }

        // Builds table text from three copies of one fragment, with RowInput and ColumnInput
        // between them only when their Has flags are set. A missing input therefore leaves two
        // fragments side by side. Returns null when the table has no properties.
        if (bytes[index] == 2 && bytes[0] == 7)
        {
            int row = BitConverter.ToInt32(bytes, index + 1);
            int column = ExternalReferenceFormatter.ReadUInt14(bytes, index + 5);
            CellValue8 table = formula.Sheet.FindTable(row, column, false);
            if (table.TableProperties == null)
            {
                return null;
            }
            StringBuilder text = new StringBuilder();
            CellPropertySet properties = table.TableProperties;
            text.Append(RecordTableEnumerator.b("", 17));
            if (properties.HasRowInput)
            {
                text.Append(properties.RowInput);
            }
            text.Append(RecordTableEnumerator.b("", 17));
            if (properties.HasColumnInput)
            {
                text.Append(properties.ColumnInput);
            }
            text.Append(RecordTableEnumerator.b("", 17));
            return text.ToString();
        }

        // Any other combination formats the cell's own bytes at its own row and column with
        // relative false.
        return this.FormatFormulaBytes(-1, -1, bytes, formula.Row, formula.Column, false);
    }

    /// <summary>
    /// Writes one node's text by its first byte. Operator nodes recurse into children, and leaf
    /// nodes read operands from their own bytes. Row, column and relative reach every child
    /// unchanged; in these branches relative is only forwarded. Codes not listed below append
    /// nothing.
    /// </summary>
    internal void AppendToken(StringBuilder text, FormulaNode node, int row, int column, bool relative)
    {
        int offset = 0;
        byte[] bytes = node.Bytes;
        byte tokenCode = bytes[0];

        switch (tokenCode)
        {
            // Infix: left child, node.Text, right child; for example, children A1 and 2 with Text
            // "+" give "A1+2".
            case 0x03:
            case 0x04:
            case 0x05:
            case 0x06:
            case 0x07:
            case 0x08:
            case 0x09:
            case 0x0A:
            case 0x0B:
            case 0x0C:
            case 0x0D:
            case 0x0E:
            case 0x0F:
            case 0x10:
            case 0x11:
                this.AppendToken(text, (FormulaNode)node.Children[0], row, column, relative);
                text.Append(node.Text);
                this.AppendToken(text, (FormulaNode)node.Children[1], row, column, relative);
                return;

            // Prefix: node.Text goes before the single child.
            case 0x12:
            case 0x13:
                text.Append(node.Text);
                this.AppendToken(text, (FormulaNode)node.Children[0], row, column, relative);
                return;

            // Postfix: node.Text goes after the single child.
            case 0x14:
                this.AppendToken(text, (FormulaNode)node.Children[0], row, column, relative);
                text.Append(node.Text);
                return;

            // Wraps the single child between two copies of the same fragment.
            case 0x15:
                text.Append(RecordTableEnumerator.b("", 5));
                this.AppendToken(text, (FormulaNode)node.Children[0], row, column, relative);
                text.Append(RecordTableEnumerator.b("", 5));
                return;

            // Layout: a UInt16 character count at byte 1, then that many UTF-16 characters from
            // byte 3, so a count of 2 reads bytes 3 to 6. Embedded double quotes are doubled, so
            // a"b becomes a""b. Any exception while reading, such as a count that runs past the
            // array, is rethrown as RecordException with UnexpectedParsingError.
            case 0x17:
                try
                {
                    offset++;
                    int nLength = BitConverter.ToUInt16(bytes, offset);
                    text.Append("\"");
                    if (nLength > 0)
                    {
                        string str = Encoding.Unicode.GetString(bytes, offset + 2, 2 * nLength);
                        str = str.Replace(@"""", @"""""");
                        // In numbered mode the already-doubled string is also passed through
                        // EscapeString.
                        if (IsBuilt)
                        {
                            text.Append(ValueFormatter.EscapeString(str));
                        }
                        else
                        {
                            text.Append(str);
                        }
                    }
                    text.Append("\"");
                }
                catch
                {
                    throw new RecordException(ErrorCode.UnexpectedParsingError, "\"");
                }
                return;

            // ReadFormulaToken starts reading at byte 0 of this node.
            case 0x18:
                text.Append(this.ReadFormulaToken(bytes, ref offset, row, column));
                return;

            // Writes nothing unless the node has Text and at least one child; the children are
            // joined with no separator between them.
            case 0x19:
                if (node.Text == null || node.Children.Count <= 0)
                {
                    return;
                }
                text.Append(node.Text);
                text.Append(RecordTableEnumerator.b("", 5));
                for (int i = 0; i < node.Children.Count; i++)
                {
                    this.AppendToken(text, (FormulaNode)node.Children[i], row, column, relative);
                }
                text.Append(RecordTableEnumerator.b("", 5));
                return;

            // The byte at offset 1 is turned into text by ByteToRecordName.
            case 0x1C:
                offset++;
                text.Append(RecordCodeLookup.ByteToRecordName(bytes[offset]));
                return;

            case 0x1D:
                if (bytes[1] != 0)
                {
                    text.Append(RecordTableEnumerator.b("", 5));
                }
                else
                {
                    text.Append(RecordTableEnumerator.b("", 5));
                }
                return;

            // The UInt16 at byte 1 is written with the invariant culture, so values 0 to 65535
            // never get grouping separators.
            case 0x1E:
                {
                    ushort value = BitConverter.ToUInt16(bytes, 1);
                    text.Append(value.ToString(CultureInfo.InvariantCulture));
                    return;
                }

            // The double at byte 1 uses plain ToString when it is at least 1e21 or its magnitude
            // is at most 1e-21, which includes 0. Other values go through NumberFormatter2. For
            // example, -1e22 fails both tests and is formatted by NumberFormatter2.
            case 0x1F:
                {
                    double number = BitConverter.ToDouble(bytes, 1);
                    if (number >= 1e21 || Math.Abs(number) <= 1e-21)
                    {
                        text.Append(number.ToString());
                    }
                    else
                    {
                        text.Append(NumberFormatter2.Format(number));
                    }
                    return;
                }

            // Children[0] holds a jagged object array: items in a row are joined by ',' and rows
            // by ';'. For example, {{1,2},{3}} gives "1,2;3".
            case 0x20:
            case 0x40:
            case 0x60:
                {
                    object[][] rows = null;
                    if (node.Children != null && node.Children.Count != 0)
                    {
                        rows = (object[][])node.Children[0];
                    }
                    for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                    {
                        for (int itemIndex = 0; itemIndex < rows[rowIndex].Length; itemIndex++)
                        {
                            text.Append(rows[rowIndex][itemIndex]);
                            if (itemIndex != rows[rowIndex].Length - 1)
                            {
                                text.Append(',');
                            }
                        }
                        if (rowIndex != rows.Length - 1)
                        {
                            text.Append(';');
                        }
                    }
                    return;
                }

            // Writes node.Text, then the children back to back between two copies of one fragment,
            // without adding separators.
            case 0x21:
            case 0x22:
            case 0x41:
            case 0x42:
            case 0x61:
            case 0x62:
                text.Append(node.Text);
                text.Append(RecordTableEnumerator.b("", 5));
                for (int i = 0; i < node.Children.Count; i++)
                {
                    this.AppendToken(text, (FormulaNode)node.Children[i], row, column, relative);
                }
                text.Append(RecordTableEnumerator.b("", 5));
                return;

            // The defined-name position is read from byte 1.
            case 0x23:
            case 0x43:
            case 0x63:
                this.AppendSheetName(text, bytes, 1);
                return;

            case 0x24:
            case 0x44:
            case 0x64:
                text.Append(this.ReadValueText(bytes, 1));
                return;

            case 0x25:
            case 0x45:
            case 0x65:
                text.Append(this.ReadAreaReference(bytes, 1));
                return;

            // Appends a fixed fragment without reading any bytes.
            case 0x2A:
            case 0x4A:
            case 0x6A:
                text.Append(RecordTableEnumerator.b("", 5));
                return;

            // Only this single-reference reader receives the cell's row and column.
            case 0x2C:
            case 0x4C:
            case 0x6C:
                text.Append(this.ReadSingleReference(bytes, 1, row, column));
                return;

            case 0x2D:
            case 0x4D:
            case 0x6D:
                text.Append(this.ReadAreaReference(bytes, 1));
                return;

            // Reads an extern index at byte 1 and a 1-based name index at byte 3. The book is
            // found through ExternSheets. A relative book, a missing ExternalBooks list, or a book
            // index out of range leaves book null, and the name is then resolved from this
            // workbook's Names.
            case 0x39:
            case 0x59:
            case 0x79:
                {
                    offset++;
                    int externIndex = BitConverter.ToUInt16(bytes, offset);
                    int bookIndex = sheetContext.ExternSheets.GetBookIndex(externIndex);
                    PathValue book = null;
                    if (sheetContext.ExternalBooks != null && bookIndex < sheetContext.ExternalBooks.Count)
                    {
                        book = sheetContext.ExternalBooks.GetByIndex(bookIndex);
                        if (book.IsRelative)
                        {
                            book = null;
                        }
                    }
                    offset += 2;
                    int nameIndex = BitConverter.ToUInt16(bytes, offset);

                    // A local name with SheetIndex 0 is written bare. Otherwise SheetIndex is a
                    // 1-based sheet position, and that sheet's name, wrapped when it contains
                    // certain fragments, looks like a cell reference or has special characters,
                    // goes before a separator and the name.
                    if (book == null)
                    {
                        Formula3 name = sheetContext.Names.GetByIndex(nameIndex - 1);
                        if (name.SheetIndex == 0)
                        {
                            text.Append(name.Name);
                            return;
                        }
                        string sheetName = sheetContext.GetSheet(name.SheetIndex - 1).Name;
                        if (sheetName.IndexOf(RecordTableEnumerator.b("", 5)) != -1
                            || sheetName.IndexOf(RecordTableEnumerator.b("", 5)) != -1
                            || sheetName.IndexOf(RecordTableEnumerator.b("", 5)) != -1
                            || NameValidator2.LooksLikeCellReference(sheetName)
                            || NameValidator.HasSpecialCharacters(sheetName))
                        {
                            sheetName = RecordTableEnumerator.b("", 5) + sheetName + RecordTableEnumerator.b("", 5);
                        }
                        text.Append(sheetName + RecordTableEnumerator.b("", 5) + name.Name);
                        return;
                    }

                    // For an IsAbsolute book only the entry's name is written, upper-cased.
                    if (book.IsAbsolute)
                    {
                        DefinedName definedName = (DefinedName)book.Entries[nameIndex - 1];
                        text.Append(definedName.Name.ToUpper());
                        return;
                    }

                    // The sheet name is taken from Segments only when the ExternSheets sheet index
                    // is in range. Path mode writes the quoted Primary, with [Primary]Sheet when a
                    // sheet is known. Numbered mode writes [n]Sheet, quoted only when
                    // NeedsQuoting. For example, a book mapped to 2 and sheet Data gives [2]Data.
                    if (book.Kind == ReferenceKind3.ExternalWorkbook)
                    {
                        string sheetName = null;
                        if (book.Segments != null)
                        {
                            int sheetIndex = sheetContext.ExternSheets.GetSheetIndex(externIndex);
                            if (sheetIndex >= 0 && sheetIndex < book.Segments.Length)
                            {
                                sheetName = book.Segments[sheetIndex];
                            }
                        }

                        if (!IsBuilt)
                        {
                            text.Append('\'');
                            if (sheetName != null)
                            {
                                text.Append('[');
                            }
                            text.Append(book.Primary);
                            if (sheetName != null)
                            {
                                text.Append(']');
                                text.Append(sheetName);
                            }
                            text.Append('\'');
                        }
                        else
                        {
                            bool quoted = sheetName != null && NameValidator2.NeedsQuoting(sheetName);
                            if (quoted)
                            {
                                text.Append('\'');
                            }
                            text.Append('[');
                            text.Append(offsetMap[bookIndex]);
                            text.Append(']');
                            if (sheetName != null)
                            {
                                text.Append(sheetName);
                            }
                            if (quoted)
                            {
                                text.Append('\'');
                            }
                        }

                        text.Append(RecordTableEnumerator.b("", 5));
                        DefinedName externalName = (DefinedName)book.Entries[nameIndex - 1];
                        text.Append(externalName.Name.ToUpper());
                        return;
                    }

                    // Book kinds other than an external workbook or DDE link produce no text.
                    if (book.Kind != ReferenceKind3.DdeLink)
                    {
                        return;
                    }

                    // Path mode writes the application and topic from SplitValue around a
                    // fragment, while numbered mode writes [n] from offsetMap. The link name
                    // follows, upper-cased and in single quotes.
                    if (!IsBuilt)
                    {
                        string application;
                        string topic;
                        book.SplitValue(out application, out topic);
                        text.Append(application);
                        text.Append(RecordTableEnumerator.b("", 5));
                        text.Append(topic);
                    }
                    else
                    {
                        text.Append('[');
                        text.Append(offsetMap[bookIndex]);
                        text.Append(']');
                    }

                    text.Append(RecordTableEnumerator.b("", 5));
                    DefinedName linkName = (DefinedName)book.Entries[nameIndex - 1];
                    text.Append('\'');
                    text.Append(linkName.Name.ToUpper());
                    text.Append('\'');
                    return;
                }

            // When the text from BuildReferenceText starts with '#', output stops after the '!',
            // and the operand at byte 3 is not read.
            case 0x3A:
            case 0x5A:
            case 0x7A:
                {
                    offset++;
                    int externIndex = BitConverter.ToUInt16(bytes, offset);
                    string reference = ExternalReferenceFormatter.BuildReferenceText(externIndex, sheetContext, sourceIndex, offsetMap);
                    text.Append(reference);
                    text.Append('!');
                    if (reference[0] == '#')
                    {
                        return;
                    }
                    offset += 2;
                    text.Append(this.ReadValueText(bytes, offset));
                    return;
                }

            // Follows the same rule as above, but the operand after byte 3 is read as an area
            // reference.
            case 0x3B:
            case 0x5B:
            case 0x7B:
                {
                    offset++;
                    int externIndex = BitConverter.ToUInt16(bytes, offset);
                    string reference = ExternalReferenceFormatter.BuildReferenceText(externIndex, sheetContext, sourceIndex, offsetMap);
                    text.Append(reference);
                    text.Append('!');
                    if (reference[0] == '#')
                    {
                        return;
                    }
                    offset += 2;
                    text.Append(this.ReadAreaReference(bytes, offset));
                    return;
                }

            // Appends a fixed fragment without reading any bytes.
            case 0x3C:
            case 0x3D:
            case 0x5C:
            case 0x5D:
            case 0x7C:
            case 0x7D:
                text.Append(RecordTableEnumerator.b("", 5));
                return;

            default:
                return;
        }
    }
}
