/*
 * Turns parsed spreadsheet formula data into formula text. ConvertPtgArray reads a cell's token
 * bytes and either follows a pointer to a shared formula or table stored at another cell, or
 * passes the bytes straight to ConvertTokens. ConvertNode walks a FormulaNode tree recursively,
 * appending to one StringBuilder by the node's leading token byte. Calling Convert switches
 * external-workbook output from file names to bracketed indices by setting the mode flag and
 * building the index map; Reset clears both and returns to file-name output. The extern sheet
 * collection given to the constructor supplies the names, sheets and supporting books used by
 * every lookup.
 */
using System;
using System.Globalization;
using System.Text;
using System.Collections;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;



namespace MellaRio.Core.Converter
{
    /// <summary>
    /// Represents converter for formula.
    /// </summary>
    internal partial class FormulaConverter
    {
        // Fields
        private int m_externSheetCorrect;
        /// <summary>
        /// Maps a supporting book's position to its 1-based index among the books that are kept.
        /// Convert builds it; it is null before the first Convert and after Reset. Example: for
        /// books [self, "a.xls", "", "b.xls"], skipped is 1 at position 1 and 2 at position 3, so
        /// the map is {1→1, 3→2}.
        /// </summary>
        private Hashtable m_hashExternSheetIndexIndex;
        private StringBuilder _sb;
        private ExternSheetCollection m_externSheet;
        private PtgArray m_ptgArray;
        private int m_row;
        private int m_column;

        /// <summary>
        /// Only stores the collection. The mode flag starts at 0, so file names are written until
        /// Convert is called.
        /// </summary>
        internal FormulaConverter(ExternSheetCollection externSheet)
        {
            this._sb = new StringBuilder();
            this.m_externSheet = externSheet;
        }

        /// <summary>
        /// True only while Convert's mode is active, meaning m_externSheetCorrect is exactly 1.
        /// </summary>
        private bool IsExternSheetCorrect
        {
            get
            {
                return this.m_externSheetCorrect == 1;
            }
        }

        // Methods
        internal static bool HasClass(byte token)
        {
            // True when the top bit (0x80) of the byte is set.
            return ((token & 0x80) != 0);
        }

        /// <summary>
        /// True when bit 0x40 of the byte is set.
        /// </summary>
        internal static bool HasVClass(byte privirel)
        {
            return ((privirel & 0x40) != 0);
        }

        /// <summary>
        /// Turns on index mode and builds a fresh map, so indices from an earlier call never leak
        /// into this one.
        /// </summary>
        internal void Convert()
        {
            this.m_externSheetCorrect = 1;
            this.m_hashExternSheetIndexIndex = new Hashtable();
            int skipped = 0;
            for (int index = 0; index < this.m_externSheet.GetSupBooks().Count; index++)
            {
                SupBook supBook = this.m_externSheet.GetSupBooks().GetItem(index);
                // Self references and books with a null, empty or whitespace-only file name get no
                // entry, and each one lowers the index of every later book by one.
                if (supBook.IsSelfReference() || supBook.GetFileName() == null || supBook.GetFileName().Trim() == "")
                {
                    skipped++;
                }
                else
                {
                    // Keys are loop positions, so they are unique in the new Hashtable and Add
                    // cannot hit a duplicate.
                    this.m_hashExternSheetIndexIndex.Add(index, index + 1 - skipped);
                }
            }
        }

        /// <summary>
        /// Leaves index mode, so later conversions write file names again and the map can no longer
        /// be used.
        /// </summary>
        internal void Reset()
        {
            this.m_externSheetCorrect = 0;
            this.m_hashExternSheetIndexIndex = null;
        }

        /// <summary>
        /// The stored name number is 1-based, so it is lowered by one before indexing the name
        /// collection. For example, a stored 3 selects item 2.
        /// </summary>
        private void AppendName(StringBuilder sb, byte[] data, int offset)
        {
            int index = System.BitConverter.ToUInt16(data, offset) - 1;
            sb.Append(this.m_externSheet.GetNames().GetItem(index).GetText());
        }

        /// <summary>
        /// Byte 0 equal to 7 together with byte 4 equal to 1 or 2 marks a pointer to a shared
        /// formula or a table. The row is read as a 32-bit value from byte 5 and the column from
        /// byte 9.
        /// </summary>
        internal string ConvertPtgArray(PtgArray ptgArray)
        {
            int key = 1;
            this.m_ptgArray = ptgArray;
            int offset = 4;
            byte[] data = ptgArray.GetData();
            if (data[offset] == 1 && data[0] == 7)
            {
                int row = System.BitConverter.ToInt32(data, offset + 1);
                int column = FormulaUtils.ReadColumn(data, offset + 5);
                PtgArray shared = ptgArray.GetWorksheet().FindFormula(row, column);
                // Returns null when no formula is found at the pointed cell or when it holds no
                // shared formula.
                if (shared == null || shared.GetSharedFormula() == null)
                {
                    return null;
                }
                // Uses the shared formula's bytes with this cell's row and column, so relative
                // references resolve from the current cell. The last argument is true unless the
                // shared formula is an array formula.
                return this.ConvertTokens(-1, -1, shared.GetSharedFormula().GetData(), ptgArray.GetRow(), ptgArray.GetColumn(), !shared.GetSharedFormula().IsArrayFormula());
            }
            if (data[offset] == 2 && data[0] == 7)
            {
                int row = System.BitConverter.ToInt32(data, offset + 1);
                int column = FormulaUtils.ReadColumn(data, offset + 5);
                PtgArray table = ptgArray.GetWorksheet().FindFormula(row, column, false);
                if (table.GetTable() == null)
                {
                    return null;
                }
                // Builds the table text as three separator strings, with the row input between the
                // first two and the column input between the last two. Each input is written only
                // when present.
                StringBuilder result = new StringBuilder();
                TableInfo info = table.GetTable();
                result.Append(RecordTableEnumerator.b("", key));
                if (info.HasRowInput())
                {
                    result.Append(info.GetRowInput());
                }
                result.Append(RecordTableEnumerator.b("", key));
                if (info.HasColumnInput())
                {
                    result.Append(info.GetColumnInput());
                }
                result.Append(RecordTableEnumerator.b("", key));
                return result.ToString();
            }
            // Ordinary formulas are converted from their own bytes, with the shared flag false.
            return this.ConvertTokens(-1, -1, data, ptgArray.GetRow(), ptgArray.GetColumn(), false);
        }

        /// <summary>
        /// Dispatches on the node's first data byte and appends its text to sb, recursing into
        /// children. Row and column reach the relative-reference converters, and isShared is only
        /// passed down to the children.
        /// </summary>
        internal void ConvertNode(StringBuilder sb, FormulaNode node, int row, int column, bool isShared)
        {
            int key = 1;
            int offset = 0;
            byte[] data = node.GetData();
            switch (data[0])
            {
                // These codes are written infix: the first child, then the node's own text, then
                // the second child.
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
                    this.ConvertNode(sb, (FormulaNode)node.GetChildren()[0], row, column, isShared);
                    sb.Append(node.GetText());
                    this.ConvertNode(sb, (FormulaNode)node.GetChildren()[1], row, column, isShared);
                    return;

                // Prefix form: the node text comes before its single child.
                case 0x12:
                case 0x13:
                    sb.Append(node.GetText());
                    this.ConvertNode(sb, (FormulaNode)node.GetChildren()[0], row, column, isShared);
                    return;

                // Postfix form: the single child comes before the node text.
                case 0x14:
                    this.ConvertNode(sb, (FormulaNode)node.GetChildren()[0], row, column, isShared);
                    sb.Append(node.GetText());
                    return;

                // The single child is wrapped between two strings from RecordTableEnumerator.b.
                case 0x15:
                    sb.Append(RecordTableEnumerator.b("", key));
                    this.ConvertNode(sb, (FormulaNode)node.GetChildren()[0], row, column, isShared);
                    sb.Append(RecordTableEnumerator.b("", key));
                    return;

                // String literal: bytes 1–2 hold the character count and the UTF-16 text starts at
                // byte 3, taking 2 bytes per character. A count of 0 yields only the two
                // surrounding strings.
                case 0x17:
                    try
                    {
                        offset++;
                        int length = System.BitConverter.ToUInt16(data, offset);
                        sb.Append(RecordTableEnumerator.b("", key));
                        if (length > 0)
                        {
                            string text = System.Text.Encoding.Unicode.GetString(data, offset + 2, 2 * length);
                            text = text.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                            // In index mode the text goes through FormulaTextHelper.Escape;
                            // otherwise it is appended as read.
                            if (this.m_externSheetCorrect != 1)
                            {
                                sb.Append(text);
                            }
                            else
                            {
                                sb.Append(FormulaTextHelper.Escape(text));
                            }
                        }
                        sb.Append(RecordTableEnumerator.b("", key));
                    }
                    catch
                    {
                        // Any failure while reading, such as data too short for the stated length,
                        // becomes an XlsException with InvalidFormula.
                        throw new XlsException(ExceptionCode.InvalidFormula, RecordTableEnumerator.b("", key));
                    }
                    return;

                case 0x18:
                    // Offset is still 0 here, and ConvertExtended receives it by reference along
                    // with the cell position.
                    sb.Append(this.ConvertExtended(data, ref offset, row, column));
                    return;

                case 0x19:
                    // Writes nothing at all when the node has no text or no children.
                    if (node.GetText() == null || node.GetChildren().Count <= 0)
                    {
                        return;
                    }
                    sb.Append(node.GetText());
                    sb.Append(RecordTableEnumerator.b("", key));
                    for (int index = 0; index < node.GetChildren().Count; index++)
                    {
                        this.ConvertNode(sb, (FormulaNode)node.GetChildren()[index], row, column, isShared);
                    }
                    sb.Append(RecordTableEnumerator.b("", key));
                    return;

                case 0x1C:
                    offset++;
                    // The error value is the single byte after the token, mapped to text by
                    // ErrorCodeHelper.
                    sb.Append(ErrorCodeHelper.GetErrorText(data[offset]));
                    return;

                case 0x1D:
                    // Chooses between two strings by whether byte 1 is nonzero.
                    if (data[1] != 0)
                    {
                        sb.Append(RecordTableEnumerator.b("", key));
                    }
                    else
                    {
                        sb.Append(RecordTableEnumerator.b("", key));
                    }
                    return;

                case 0x1E:
                    {
                        // A 16-bit unsigned integer from bytes 1–2, written with invariant culture
                        // so the output never depends on the machine's locale.
                        ushort value = System.BitConverter.ToUInt16(data, 1);
                        sb.Append(value.ToString((IFormatProvider)CultureInfo.InvariantCulture));
                        return;
                    }

                case 0x1F:
                    {
                        // An 8-byte double from byte 1.
                        double number = System.BitConverter.ToDouble(data, 1);
                        // Values of at least 1e21, and values whose magnitude is at most 1e-21
                        // (zero included), use .NET formatting; all others go to
                        // SimpleNumericConv.DoubleToStr. Example: 0 takes the first branch and 2.5
                        // the second. Only the positive bound is tested, so -1e22 takes the second
                        // branch.
                        if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
                        {
                            sb.Append(number.ToString(CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            sb.Append(SimpleNumericConv.DoubleToStr(number));
                        }
                        return;
                    }

                case 0x20:
                case 0x40:
                case 0x60:
                    {
                        // Array constant: the first child is a jagged array whose cells are joined
                        // with ',' within a row and whose rows are joined with ';'. Example:
                        // {{1,2},{3}} gives "1,2;3".
                        object[][] values;
                        if (node.GetChildren() == null || node.GetChildren().Count == 0)
                        {
                            values = null;
                        }
                        else
                        {
                            values = (object[][])node.GetChildren()[0];
                        }
                        for (int rowIndex = 0; rowIndex < values.Length; rowIndex++)
                        {
                            for (int columnIndex = 0; columnIndex < values[rowIndex].Length; columnIndex++)
                            {
                                sb.Append(values[rowIndex][columnIndex]);
                                if (columnIndex != values[rowIndex].Length - 1)
                                {
                                    sb.Append(',');
                                }
                            }
                            if (rowIndex != values.Length - 1)
                            {
                                sb.Append(';');
                            }
                        }
                        return;
                    }

                case 0x21:
                case 0x22:
                case 0x41:
                case 0x42:
                case 0x61:
                case 0x62:
                    // Function call: the node text, then every child between two strings. Unlike
                    // the 0x19 case, this case does not check for missing text or an empty child
                    // list.
                    sb.Append(node.GetText());
                    sb.Append(RecordTableEnumerator.b("", key));
                    for (int index = 0; index < node.GetChildren().Count; index++)
                    {
                        this.ConvertNode(sb, (FormulaNode)node.GetChildren()[index], row, column, isShared);
                    }
                    sb.Append(RecordTableEnumerator.b("", key));
                    return;

                case 0x23:
                case 0x43:
                case 0x63:
                    // Named reference; the name number starts at byte 1.
                    this.AppendName(sb, data, 1);
                    return;

                case 0x24:
                case 0x44:
                case 0x64:
                    // Cell reference decoded from byte 1.
                    sb.Append(this.ConvertRef(data, 1));
                    return;

                case 0x25:
                case 0x45:
                case 0x65:
                    // Area reference decoded from byte 1.
                    sb.Append(this.ConvertArea(data, 1));
                    return;

                case 0x2A:
                case 0x4A:
                case 0x6A:
                    sb.Append(RecordTableEnumerator.b("", key));
                    return;

                case 0x2C:
                case 0x4C:
                case 0x6C:
                    // Relative reference; the formula's row and column are passed so the offset
                    // can be resolved.
                    sb.Append(this.ConvertRefN(data, 1, row, column));
                    return;

                case 0x2D:
                case 0x4D:
                case 0x6D:
                    sb.Append(this.ConvertArea(data, 1));
                    return;

                case 0x39:
                case 0x59:
                case 0x79:
                    {
                        // External name: bytes 1–2 are the extern sheet index and bytes 3–4 the
                        // 1-based name index.
                        offset++;
                        int externIndex = System.BitConverter.ToUInt16(data, offset);
                        int supBookIndex = this.m_externSheet.GetExternSheets().GetSupBookIndex(externIndex);
                        SupBook supBook = null;
                        // The book stays null when there is no book collection, when the index is
                        // past its end, or when the book is a self reference. The name is then
                        // resolved as a workbook name.
                        if (this.m_externSheet.GetSupBooks() != null && supBookIndex < this.m_externSheet.GetSupBooks().Count)
                        {
                            supBook = this.m_externSheet.GetSupBooks().GetItem(supBookIndex);
                            if (supBook.IsSelfReference())
                            {
                                supBook = null;
                            }
                        }
                        offset += 2;
                        int nameIndex = System.BitConverter.ToUInt16(data, offset);
                        if (supBook == null)
                        {
                            NameRecord name = this.m_externSheet.GetNames().GetItem(nameIndex - 1);
                            // A nonzero sheet index marks a sheet-level name. The 1-based sheet's
                            // name is prefixed and wrapped when it contains certain strings, needs
                            // quotes, or looks like a cell reference.
                            if (name.GetSheetIndex() != 0)
                            {
                                string sheetName = this.m_externSheet.GetSheet(name.GetSheetIndex() - 1).GetName();
                                if (sheetName.IndexOf(RecordTableEnumerator.b("", key)) != -1
                                    || sheetName.IndexOf(RecordTableEnumerator.b("", key)) != -1
                                    || sheetName.IndexOf(RecordTableEnumerator.b("", key)) != -1
                                    || SheetNameHelper.RequiresQuotes(sheetName)
                                    || CellReferenceHelper.IsCellReference(sheetName))
                                {
                                    sheetName = RecordTableEnumerator.b("", key) + sheetName + RecordTableEnumerator.b("", key);
                                }
                                sb.Append(sheetName + RecordTableEnumerator.b("", key) + name.GetText());
                            }
                            else
                            {
                                sb.Append(name.GetText());
                            }
                            return;
                        }
                        // Add-in names are written alone and upper-cased, with no book prefix.
                        if (supBook.IsAddIn())
                        {
                            ExternName addInName = (ExternName)supBook.GetExternNames()[nameIndex - 1];
                            sb.Append(addInName.GetName().ToUpper());
                            return;
                        }
                        if (supBook.GetSupBookType() == SupBookType.External)
                        {
                            string bookSheetName = null;
                            if (supBook.GetSheetNames() != null)
                            {
                                // The sheet name comes from the extern sheet's first sheet index,
                                // and only when that index lies inside the book's sheet-name list.
                                int sheetIndex = this.m_externSheet.GetExternSheets().GetFirstSheetIndex(externIndex);
                                if (sheetIndex >= 0 && sheetIndex < supBook.GetSheetNames().Length)
                                {
                                    bookSheetName = supBook.GetSheetNames()[sheetIndex];
                                }
                            }
                            // In file-name mode the output is 'file' or '[file]sheet'. Example:
                            // a.xls and S1 give '[a.xls]S1'.
                            if (this.m_externSheetCorrect != 1)
                            {
                                sb.Append('\'');
                                if (bookSheetName != null)
                                {
                                    sb.Append('[');
                                }
                                sb.Append(supBook.GetFileName());
                                if (bookSheetName != null)
                                {
                                    sb.Append(']');
                                    sb.Append(bookSheetName);
                                }
                                sb.Append('\'');
                            }
                            else
                            {
                                // In index mode the output is [n] followed by the sheet name,
                                // quoted only when the sheet name has special characters. Example:
                                // book position 3 mapped to 2, with sheet S1, gives [2]S1.
                                bool quoted = bookSheetName != null ? SheetNameHelper.ContainsSpecialCharacters(bookSheetName) : false;
                                if (quoted)
                                {
                                    sb.Append('\'');
                                }
                                sb.Append('[');
                                // A Hashtable indexer returns null for a missing key, and
                                // appending null adds nothing, so an unmapped book gives "[]".
                                sb.Append(this.m_hashExternSheetIndexIndex[(object)supBookIndex]);
                                sb.Append(']');
                                if (bookSheetName != null)
                                {
                                    sb.Append(bookSheetName);
                                }
                                if (quoted)
                                {
                                    sb.Append('\'');
                                }
                            }
                            sb.Append(RecordTableEnumerator.b("", key));
                            ExternName externName = (ExternName)supBook.GetExternNames()[nameIndex - 1];
                            sb.Append(externName.GetName().ToUpper());
                            return;
                        }
                        // Any other book type produces no text at all.
                        if (supBook.GetSupBookType() != SupBookType.Dde)
                        {
                            return;
                        }
                        // DDE link: in file-name mode the application and topic are written around
                        // a separator string; in index mode [n] is written. The name follows,
                        // upper-cased and in single quotes.
                        if (this.m_externSheetCorrect != 1)
                        {
                            string application;
                            string topic;
                            supBook.GetDdeLink(out application, out topic);
                            sb.Append(application);
                            sb.Append(RecordTableEnumerator.b("", key));
                            sb.Append(topic);
                        }
                        else
                        {
                            sb.Append('[');
                            sb.Append(this.m_hashExternSheetIndexIndex[(object)supBookIndex]);
                            sb.Append(']');
                        }
                        sb.Append(RecordTableEnumerator.b("", key));
                        ExternName ddeName = (ExternName)supBook.GetExternNames()[nameIndex - 1];
                        sb.Append('\'');
                        sb.Append(ddeName.GetName().ToUpper());
                        sb.Append('\'');
                        return;
                    }

                case 0x3A:
                case 0x5A:
                case 0x7A:
                    {
                        // 3-D cell reference: bytes 1–2 select the sheet and the cell reference
                        // starts at byte 3.
                        offset++;
                        int refSheet = System.BitConverter.ToUInt16(data, offset);
                        string sheetRef = FormulaUtils.GetSheetReference(refSheet, this.m_externSheet, this.m_externSheetCorrect, this.m_hashExternSheetIndexIndex);
                        sb.Append(sheetRef);
                        sb.Append('!');
                        // A sheet reference that starts with '#' is written with '!' alone, and no
                        // cell follows.
                        if (sheetRef[0] == '#')
                        {
                            return;
                        }
                        offset += 2;
                        sb.Append(this.ConvertRef(data, offset));
                        return;
                    }

                case 0x3B:
                case 0x5B:
                case 0x7B:
                    {
                        // 3-D area: the same layout as the 3-D cell reference, but the area is
                        // decoded from byte 3.
                        offset++;
                        int areaSheet = System.BitConverter.ToUInt16(data, offset);
                        string sheetRef = FormulaUtils.GetSheetReference(areaSheet, this.m_externSheet, this.m_externSheetCorrect, this.m_hashExternSheetIndexIndex);
                        sb.Append(sheetRef);
                        sb.Append('!');
                        // As with 3-D cells, a sheet reference that starts with '#' ends the
                        // output after '!'.
                        if (sheetRef[0] == '#')
                        {
                            return;
                        }
                        offset += 2;
                        sb.Append(this.ConvertArea(data, offset));
                        return;
                    }

                case 0x3C:
                case 0x3D:
                case 0x5C:
                case 0x5D:
                case 0x7C:
                case 0x7D:
                    // These codes all produce one fixed string from RecordTableEnumerator.b.
                    sb.Append(RecordTableEnumerator.b("", key));
                    return;

                default:
                    // Unlisted codes append nothing and do not raise an error.
                    return;
            }
        }
    }
}
