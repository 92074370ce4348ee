/*
 * Turns a tree of parsed formula tokens back into formula text. AppendFormula reads an id from the
 * first byte of each node's bytes and appends to one shared StringBuilder. Operator and
 * function-like nodes recurse into their child nodes, and operand nodes decode their values
 * straight from the bytes. The row, column and relative arguments are passed down so the cell and
 * range readers can resolve addresses. Instance state (bookContext, externalBook, refStyle,
 * nameTable) resolves names and external references, and ReadTokenText handles id 24 by a sub-type
 * byte.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaParser
{
    /// <summary>
    /// Writes the text for one node and, through recursion, its whole subtree. For each group of
    /// ids that differ by 32 (for example 36, 68 and 100), the three ids take the same branch, so
    /// only the id modulo 32 affects the output. Ids with no case append nothing.
    /// </summary>
    internal void AppendFormula(StringBuilder res, ByteWriter3 ptg, int row, int column, bool relative)
    {
        // Offset into data. Each branch advances it past the bytes it reads, but the value is
        // local and is not returned to the caller.
        int position = 0;
        byte[] data = ptg.qqq();
        byte ptgId = data[0];
        switch (ptgId)
        {
            // These ids are written in infix form: the left child from ptg.qqs()[0], then the
            // node's own text from ptg.qqp(), then the right child from ptg.qqs()[1].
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
                AppendFormula(res, (ByteWriter3)ptg.qqs()[0], row, column, relative);
                res.Append(ptg.qqp());
                AppendFormula(res, (ByteWriter3)ptg.qqs()[1], row, column, relative);
                return;

            // These ids put the node's text before its single child, in prefix form.
            case 18:
            case 19:
                res.Append(ptg.qqp());
                AppendFormula(res, (ByteWriter3)ptg.qqs()[0], row, column, relative);
                return;

            // This id puts the node's text after its single child, in postfix form.
            case 20:
                AppendFormula(res, (ByteWriter3)ptg.qqs()[0], row, column, relative);
                res.Append(ptg.qqp());
                return;

            // The single child is wrapped between two fixed strings from RecordTableEnumerator.b.
            case 21:
                res.Append(RecordTableEnumerator.b("", 8));
                AppendFormula(res, (ByteWriter3)ptg.qqs()[0], row, column, relative);
                res.Append(RecordTableEnumerator.b("", 8));
                return;

            // Layout: data[1] is the character count and data[2] is a flag byte. Nonzero means two
            // bytes per character, and zero means one byte per character, with the text starting
            // at data[3]. Any exception from a short array is rethrown as FormulaException with
            // ErrorCode3.InvalidFormula.
            case 23:
                try
                {
                    string text = null;
                    position++;
                    byte length = data[position];
                    if (data[position + 1] != 0)
                    {
                        // Two-byte text: 2 * length bytes are decoded as UTF-16, and position
                        // skips the count, the flag and those bytes.
                        text = Encoding.Unicode.GetString(data, position + 2, 2 * length);
                        position += 2 * length + 2;
                    }
                    else
                    {
                        // One-byte text is widened to UTF-16 by writing each source byte at an
                        // even index and leaving the odd high byte zero. For length 3, data[3],
                        // data[4] and data[5] go to chars[0], chars[2] and chars[4].
                        byte[] chars = new byte[2 * length];
                        for (int index = 0; index < 2 * length; index++)
                        {
                            if (index % 2 != 0)
                            {
                                continue;
                            }
                            byte value = data[index / 2 + position + 2];
                            // A zero source byte is written as 44 rather than 0.
                            if (value == 0)
                            {
                                chars[index] = 44;
                            }
                            else
                            {
                                chars[index] = value;
                            }
                        }
                        text = Encoding.Unicode.GetString(chars, 0, chars.Length);
                        position += length + 2;
                    }
                    res.Append(RecordTableEnumerator.b("", 8));
                    // An empty or null decoded string still gets both surrounding strings, which
                    // leaves only the delimiters in the output.
                    if (text != null && text != "")
                    {
                        text = text.Replace(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
                        res.Append(text);
                    }
                    res.Append(RecordTableEnumerator.b("", 8));
                }
                catch
                {
                    throw new FormulaException(ErrorCode3.InvalidFormula, RecordTableEnumerator.b("", 8));
                }
                return;

            case 24:
                {
                    // The sub-type sits in data[1], and ReadTokenText chooses how many bytes to
                    // consume from it.
                    string tokenText = ReadTokenText(data, ref position, row, column);
                    res.Append(tokenText);
                    return;
                }

            // This node is skipped entirely when it has no text or no children. Otherwise it
            // writes its text, then every child in order between two fixed strings.
            case 25:
                if (ptg.qqp() == null)
                {
                    return;
                }
                if (ptg.qqs().Count <= 0)
                {
                    return;
                }
                res.Append(ptg.qqp());
                res.Append(RecordTableEnumerator.b("", 8));
                for (int index = 0; index < ptg.qqs().Count; index++)
                {
                    AppendFormula(res, (ByteWriter3)ptg.qqs()[index], row, column, relative);
                }
                res.Append(RecordTableEnumerator.b("", 8));
                return;

            case 28:
                position++;
                // The single byte at data[1] is turned into text by ValueConverter.xmd.
                res.Append(ValueConverter.xmd(data[position]));
                position++;
                return;

            case 29:
                if (data[1] != 0)
                {
                    res.Append(RecordTableEnumerator.b("", 8));
                }
                else
                {
                    res.Append(RecordTableEnumerator.b("", 8));
                }
                return;

            case 30:
                {
                    // A 16-bit unsigned integer at data[1..2] is printed with invariant culture,
                    // so 1234 becomes "1234" whatever the thread culture.
                    ushort value = BitConverter.ToUInt16(data, 1);
                    res.Append(value.ToString(CultureInfo.InvariantCulture));
                    return;
                }

            case 31:
                {
                    double number = BitConverter.ToDouble(data, 1);
                    // Only very large positive values and values very close to zero use default
                    // double formatting. For example, 2e22 and 1e-25 use default formatting, while
                    // 3.5 and -2e22 go through NumberFormatter3.asti.
                    if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
                    {
                        res.Append(number.ToString());
                    }
                    else
                    {
                        res.Append(NumberFormatter3.asti(number));
                    }
                    return;
                }

            case 32:
            case 64:
            case 96:
                {
                    // The first child of this node is a jagged array of values. Columns are joined
                    // with ',' and rows with ';', so {{1,2},{3,4}} becomes "1,2;3,4".
                    object[][] values = null;
                    if (ptg.qqs() != null && ptg.qqs().Count != 0)
                    {
                        values = (object[][])ptg.qqs()[0];
                    }
                    for (int rowIndex = 0; rowIndex < values.Length; rowIndex++)
                    {
                        for (int columnIndex = 0; columnIndex < values[rowIndex].Length; columnIndex++)
                        {
                            res.Append(values[rowIndex][columnIndex]);
                            if (columnIndex != values[rowIndex].Length - 1)
                            {
                                res.Append(',');
                            }
                        }
                        if (rowIndex != values.Length - 1)
                        {
                            res.Append(';');
                        }
                    }
                    position += 8;
                    return;
                }

            case 33:
            case 34:
            case 65:
            case 66:
            case 97:
            case 98:
                // Same layout as id 25 but without the guards, so a node with no children still
                // writes its text and both delimiters.
                res.Append(ptg.qqp());
                res.Append(RecordTableEnumerator.b("", 8));
                for (int index = 0; index < ptg.qqs().Count; index++)
                {
                    AppendFormula(res, (ByteWriter3)ptg.qqs()[index], row, column, relative);
                }
                res.Append(RecordTableEnumerator.b("", 8));
                return;

            case 35:
            case 67:
            case 99:
                wrr(res, data, 1);
                return;

            case 36:
            case 68:
            case 100:
                res.Append(ReadAreaText(data, 1));
                return;

            case 37:
            case 69:
            case 101:
                // Passes the caller's relative flag, whereas ids 45, 77 and 109 below always pass
                // true.
                res.Append(ReadCellRangeText(data, 1, row, column, relative));
                return;

            case 42:
            case 74:
            case 106:
                res.Append(RecordTableEnumerator.b("", 8));
                return;

            case 44:
            case 76:
            case 108:
                res.Append(ReadCellAddressText(data, 1, row, column));
                return;

            case 45:
            case 77:
            case 109:
                res.Append(ReadCellRangeText(data, 1, row, column, true));
                return;

            case 57:
            case 89:
            case 121:
                {
                    // Layout: a 16-bit sheet reference at data[1] and a 16-bit one-based name
                    // index at data[3]. The sheet reference is mapped to a book index through
                    // bookContext.srz().lwg.
                    position++;
                    int sheetRef = BitConverter.ToUInt16(data, position);
                    int bookIndex = bookContext.srz().lwg(sheetRef);
                    CellBlock3 block = null;
                    // A block is looked up only when the book index is inside bookContext.sro(). A
                    // block with andd() true counts the same as no block, which leads to the
                    // local-name path further down.
                    if (bookContext.sro() != null && bookIndex < bookContext.sro().Count)
                    {
                        block = bookContext.sro().aiuq(bookIndex);
                        if (block.andd())
                        {
                            block = null;
                        }
                    }
                    position += 2;
                    int nameIndex = BitConverter.ToUInt16(data, position);
                    if (block != null)
                    {
                        if (block.ande())
                        {
                            // When ande() is true, only the name text is written, in upper case,
                            // with no book prefix. nameIndex is one-based, so index 1 reads
                            // ancy()[0].
                            DefinedName name = (DefinedName)block.ancy()[nameIndex - 1];
                            res.Append(name.awle().ToUpper());
                        }
                        else if (block.ancw() == BlockKind.External)
                        {
                            string sheetName = null;
                            if (block.anda() != null)
                            {
                                // The sheet name is taken only when the mapped sheet index falls
                                // inside anda(). Otherwise the sheet name stays null and the
                                // bracketed part is left out.
                                int sheetIndex = bookContext.srz().lwf(sheetRef);
                                if (sheetIndex >= 0 && sheetIndex < block.anda().Length)
                                {
                                    sheetName = block.anda()[sheetIndex];
                                }
                            }
                            // When refStyle is not 1, the output is the block's andg() text in
                            // single quotes, with a bracketed prefix and the sheet name added when
                            // a sheet name was found. When refStyle is 1, the output is the book's
                            // nameTable entry in brackets, and quotes are added only if
                            // NeedsQuoting says the sheet name needs them.
                            if (refStyle != 1)
                            {
                                res.Append('\'');
                                if (sheetName != null)
                                {
                                    res.Append('[');
                                }
                                res.Append(block.andg());
                                if (sheetName != null)
                                {
                                    res.Append(']');
                                    res.Append(sheetName);
                                }
                                res.Append('\'');
                            }
                            else
                            {
                                bool quoted = sheetName != null && SpreadsheetMetrics.NeedsQuoting(sheetName);
                                if (quoted)
                                {
                                    res.Append('\'');
                                }
                                res.Append('[');
                                res.Append(nameTable[bookIndex]);
                                res.Append(']');
                                if (sheetName != null)
                                {
                                    res.Append(sheetName);
                                }
                                if (quoted)
                                {
                                    res.Append('\'');
                                }
                            }
                            res.Append(RecordTableEnumerator.b("", 8));
                            DefinedName name = (DefinedName)block.ancy()[nameIndex - 1];
                            res.Append(name.awle().ToUpper());
                        }
                        else if (block.ancw() == BlockKind.DdeLink)
                        {
                            // When refStyle is not 1, the DDE application and topic from
                            // block.ancy are written with a fixed string between them. When
                            // refStyle is 1, the bracketed nameTable entry is written instead. In
                            // both styles the upper-cased name follows in single quotes.
                            if (refStyle != 1)
                            {
                                string application;
                                string topic;
                                block.ancy(out application, out topic);
                                res.Append(application);
                                res.Append(RecordTableEnumerator.b("", 8));
                                res.Append(topic);
                            }
                            else
                            {
                                res.Append('[');
                                res.Append(nameTable[bookIndex]);
                                res.Append(']');
                            }
                            res.Append(RecordTableEnumerator.b("", 8));
                            DefinedName name = (DefinedName)block.ancy()[nameIndex - 1];
                            res.Append('\'');
                            res.Append(name.awle().ToUpper());
                            res.Append('\'');
                        }
                        else
                        {
                            // A block that matches none of the kinds above ends the method with
                            // nothing written for this token.
                            return;
                        }
                    }
                    else
                    {
                        // Without a block, the name is read from the local table through
                        // bookContext.src().qfm. A nonzero ziw() is a one-based sheet index, so
                        // ziw() of 2 reads bookContext.sru(1).
                        AreaReference reference = bookContext.src().qfm(nameIndex - 1);
                        if (reference.ziw() != 0)
                        {
                            string sheetName = bookContext.sru(reference.ziw() - 1).lft();
                            // The sheet name is wrapped in fixed strings when it contains any of
                            // three fixed substrings, reads as a number, or could be read as a
                            // reference.
                            if (sheetName.IndexOf(RecordTableEnumerator.b("", 8)) != -1
                                || sheetName.IndexOf(RecordTableEnumerator.b("", 8)) != -1
                                || sheetName.IndexOf(RecordTableEnumerator.b("", 8)) != -1
                                || SpreadsheetMetrics.IsNumberText(sheetName)
                                || FormulaEncoder.IsValidReferenceText(sheetName))
                            {
                                sheetName = RecordTableEnumerator.b("", 8) + sheetName + RecordTableEnumerator.b("", 8);
                            }
                            res.Append(sheetName + RecordTableEnumerator.b("", 8) + reference.zik());
                        }
                        else
                        {
                            res.Append(reference.zik());
                        }
                    }
                    position += 4;
                    return;
                }

            case 58:
            case 90:
            case 122:
                {
                    position++;
                    int sheetRef = BitConverter.ToUInt16(data, position);
                    // FormatExternalReference turns the sheet reference into a prefix, and '!' is
                    // appended before the area.
                    string sheetText = ExternalReferenceFormatter.FormatExternalReference(sheetRef, bookContext, refStyle, nameTable);
                    res.Append(sheetText);
                    res.Append('!');
                    // A prefix starting with '#' has no area text after it. Position still skips
                    // all 6 bytes (2 for the sheet reference and 4 for the area), which keeps the
                    // byte count the same as on the normal path.
                    if (sheetText[0] == '#')
                    {
                        position += 6;
                        return;
                    }
                    position += 2;
                    res.Append(ReadAreaText(data, position));
                    position += 4;
                    return;
                }

            case 59:
            case 91:
            case 123:
                {
                    position++;
                    int sheetRef = BitConverter.ToUInt16(data, position);
                    string sheetText = ExternalReferenceFormatter.FormatExternalReference(sheetRef, bookContext, refStyle, nameTable);
                    res.Append(sheetText);
                    res.Append('!');
                    // Same as the area case above but for a cell range: 10 bytes are skipped,
                    // which is 2 for the sheet reference plus the 8 that ReadCellRangeText would
                    // read.
                    if (sheetText[0] == '#')
                    {
                        position += 10;
                        return;
                    }
                    position += 2;
                    res.Append(ReadCellRangeText(data, position, row, column, relative));
                    position += 8;
                    return;
                }

            case 60:
            case 61:
            case 92:
            case 93:
            case 124:
            case 125:
                res.Append(RecordTableEnumerator.b("", 8));
                return;

            default:
                return;
        }
    }

    /// <summary>
    /// Reads the sub-type at data[position + 1] and returns text for it, moving position by the
    /// bytes that sub-type uses: 6, 14, 6, or 1 for any other sub-type. Whenever it cannot produce
    /// text, it returns the same fixed fallback string from RecordTableEnumerator.b.
    /// </summary>
    private string ReadTokenText(byte[] data, ref int position, int row, int column)
    {
        byte tokenType = data[position + 1];
        if (tokenType == 7)
        {
            // After the 6-byte step, position - 4 is the 16-bit row field and position - 2 is the
            // byte column field, both counted from the token's start offset.
            position = position + 6;
            if (externalBook == null)
            {
                return RecordTableEnumerator.b("", 17);
            }
            Cell3 cell = externalBook.tpk().lfm().afoi(BitConverter.ToUInt16(data, position - 4), data[position - 2] & 255);
            if (cell == null)
            {
                return RecordTableEnumerator.b("", 17);
            }
            // Only a string cell value is returned. Null, numbers and other values fall back to
            // the fixed string.
            object value = cell.GetValue();
            if (!(value is string))
            {
                return RecordTableEnumerator.b("", 17);
            }
            return (string)value;
        }
        if (tokenType == 25)
        {
            // This sub-type is formatted by FormulaRecordCodec from the original position, before
            // position moves past the 14 bytes the token uses.
            string text = FormulaRecordCodec.FormatRecordTokens(bookContext, externalBook, data, position, row, column);
            position = position + 14;
            return text;
        }
        if (tokenType == 29)
        {
            // A 32-bit index at position + 2 is resolved against bookContext.sqw(). A FormulaEntry
            // formats it using refStyle, and a Workbook4 formats it through alas. Any other
            // object, or null, gives the fallback string.
            int index = BitConverter.ToInt32(data, position + 2);
            position = position + 6;
            if (bookContext.sqw() == null)
            {
                return RecordTableEnumerator.b("", 17);
            }
            if (bookContext.sqw() is FormulaEntry)
            {
                FormulaEntry entry = (FormulaEntry)bookContext.sqw();
                return entry.FormatReference(index, refStyle);
            }
            if (bookContext.sqw() is Workbook4)
            {
                Workbook4 workbook = (Workbook4)bookContext.sqw();
                return workbook.alas(index);
            }
            return RecordTableEnumerator.b("", 17);
        }
        position = position + 1;
        return RecordTableEnumerator.b("", 17);
    }
}
