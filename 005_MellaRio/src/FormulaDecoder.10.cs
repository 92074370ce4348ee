/*
 * Converts a sequence of formula tokens from an Excel record into formula text that starts with
 * '='. Tokens are read one at a time in postfix order. Each operand token appends its text to the
 * shared StringBuilder in the output field and pushes its start index onto a list that works as a
 * stack. Each operator token inserts its symbol at the start index of the topmost operand.
 * References, names, strings and nested structures are delegated to helper methods and formatters,
 * some of which read or change the same output and list. Any token the switch does not handle
 * makes the whole call return null.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Class for parsing formulas read from Excel files
/// </summary>
internal partial class FormulaDecoder
{
    /// <summary>
    /// Returns the decoded text prefixed with '=', or null when an unhandled token or an unhandled
    /// external book kind is met. The row and column arguments go to the reference helpers. The
    /// relative flag affects tokens 0x25, 0x3A and 0x3B. Here rangeLength, position and output are
    /// instance fields, not locals, so their values remain after the call.
    /// </summary>
    internal string ParseFormula(int offset, int length, byte[] data, int row, int column, bool relative)
    {
        // The same second argument is passed to every RecordTableEnumerator.b call in this method.
        int stringKey = 6;
        // A length of -1 means no length was given. With an explicit length, exactly that many
        // bytes are parsed starting at offset. For example, offset 10 with length 5 gives position
        // and end 15, so the loop stops once offset reaches 15.
        if (length != -1)
        {
            rangeLength = length;
            position = offset + length;
        }
        else if (offset != -1)
        {
            // When an offset is given without a length, position is 0. That makes the loop
            // condition ignore end and run until the end of data.
            rangeLength = 0;
            position = 0;
        }
        else
        {
            // When both arguments are -1, the data starts with a 2-byte token length read by
            // BitConverter, and tokens begin at byte 2. For example, a stored length of 7 parses
            // bytes 2 to 8 and stops at end 9.
            offset = 2;
            rangeLength = BitConverter.ToUInt16(data, 0);
            position = offset + rangeLength;
        }
        // The loop bound is fixed here. Later changes to position, as in the 0x20 case, do not
        // move end.
        int end = position;
        output = new StringBuilder(256);
        // Holds one output index per pending operand, marking where that operand's text begins.
        // Binary operators pop the top entry, and most operand tokens push one.
        ArrayList array = new ArrayList();
        // The data.Length test also stops a bounded range that claims more bytes than the array
        // holds.
        while (offset < data.Length && (position == 0 || offset < end))
        {
            byte b = data[offset];
            switch (b)
            {
                // Binary operator: the symbol is inserted before the right operand, and only that
                // operand's entry is popped. For example, with tokens 0x1E 1, 0x1E 2, 0x03, output
                // goes from "1" with list [0] to "12" with list [0,1], then to "1+2" with list
                // [0]. The left operand's entry now marks the start of the combined expression.
                case 0x03:
                    {
                        int index = (int)array[array.Count - 1];
                        output.Insert(index, '+');
                        array.RemoveAt(array.Count - 1);
                        offset++;
                        break;
                    }
                case 0x04:
                    {
                        int index = (int)array[array.Count - 1];
                        output.Insert(index, '-');
                        array.RemoveAt(array.Count - 1);
                        offset++;
                        break;
                    }
                case 0x05:
                    {
                        int index = (int)array[array.Count - 1];
                        output.Insert(index, '*');
                        array.RemoveAt(array.Count - 1);
                        offset++;
                        break;
                    }
                case 0x06:
                    {
                        int index = (int)array[array.Count - 1];
                        output.Insert(index, '/');
                        array.RemoveAt(array.Count - 1);
                        offset++;
                        break;
                    }
                case 0x07:
                    {
                        int index = (int)array[array.Count - 1];
                        output.Insert(index, '^');
                        array.RemoveAt(array.Count - 1);
                        offset++;
                        break;
                    }
                case 0x08:
                    {
                        int index = (int)array[array.Count - 1];
                        output.Insert(index, '&');
                        array.RemoveAt(array.Count - 1);
                        offset++;
                        break;
                    }
                case 0x09:
                    {
                        int index = (int)array[array.Count - 1];
                        output.Insert(index, '<');
                        array.RemoveAt(array.Count - 1);
                        offset++;
                        break;
                    }
                case 0x0A:
                    {
                        int index = (int)array[array.Count - 1];
                        // Same pop-and-insert step as the single-character operators, but the
                        // inserted text comes from RecordTableEnumerator.b.
                        output.Insert(index, RecordTableEnumerator.b("㬆㐈", stringKey));
                        array.RemoveAt(array.Count - 1);
                        offset++;
                        break;
                    }
                case 0x0B:
                    {
                        int index = (int)array[array.Count - 1];
                        output.Insert(index, '=');
                        array.RemoveAt(array.Count - 1);
                        offset++;
                        break;
                    }
                case 0x0C:
                    {
                        int index = (int)array[array.Count - 1];
                        output.Insert(index, RecordTableEnumerator.b("㤆㐈", stringKey));
                        array.RemoveAt(array.Count - 1);
                        offset++;
                        break;
                    }
                case 0x0D:
                    {
                        int index = (int)array[array.Count - 1];
                        output.Insert(index, '>');
                        array.RemoveAt(array.Count - 1);
                        offset++;
                        break;
                    }
                case 0x0E:
                    {
                        int index = (int)array[array.Count - 1];
                        output.Insert(index, RecordTableEnumerator.b("㬆㜈", stringKey));
                        array.RemoveAt(array.Count - 1);
                        offset++;
                        break;
                    }
                case 0x0F:
                    {
                        int index = (int)array[array.Count - 1];
                        output.Insert(index, RecordTableEnumerator.b("✆", stringKey));
                        array.RemoveAt(array.Count - 1);
                        offset++;
                        break;
                    }
                case 0x10:
                    {
                        int index = (int)array[array.Count - 1];
                        output.Insert(index, RecordTableEnumerator.b("⬆", stringKey));
                        array.RemoveAt(array.Count - 1);
                        offset++;
                        break;
                    }
                case 0x11:
                    {
                        int index = (int)array[array.Count - 1];
                        output.Insert(index, RecordTableEnumerator.b("㴆", stringKey));
                        array.RemoveAt(array.Count - 1);
                        offset++;
                        break;
                    }
                case 0x12:
                    {
                        // Tokens 0x12 and 0x13 insert before the top operand but keep its entry,
                        // so they apply to one operand. The entry then marks the start of the
                        // prefixed result.
                        int index = (int)array[array.Count - 1];
                        output.Insert(index, RecordTableEnumerator.b("Ⰶ", stringKey));
                        offset++;
                        break;
                    }
                case 0x13:
                    {
                        int index = (int)array[array.Count - 1];
                        output.Insert(index, RecordTableEnumerator.b("⨆", stringKey));
                        offset++;
                        break;
                    }
                case 0x14:
                    {
                        // Appends after the current text without reading or changing the list.
                        output.Append(RecordTableEnumerator.b("∆", stringKey));
                        offset++;
                        break;
                    }
                case 0x15:
                    {
                        // Inserts one string before the top operand and appends another after the
                        // whole output, enclosing the operand's text. Its entry is kept, so the
                        // enclosed text is treated as a single operand.
                        int index = (int)array[array.Count - 1];
                        output.Insert(index, RecordTableEnumerator.b("⼆", stringKey));
                        output.Append(RecordTableEnumerator.b("⸆", stringKey));
                        offset++;
                        break;
                    }
                case 0x16:
                    {
                        // Pushes an entry without adding text, so the next operator inserts its
                        // symbol at the current end of the output.
                        array.Add(output.Length);
                        offset++;
                        break;
                    }
                case 0x17:
                    {
                        try
                        {
                            // String layout after the token byte: one character-count byte, one
                            // flag byte, then the characters. The count is at most 255.
                            offset++;
                            byte charCount = data[offset];
                            string text;
                            // A nonzero flag means two bytes per character, decoded as UTF-16. The
                            // offset moves past the count, the flag and 2 × count bytes.
                            if (data[offset + 1] != 0)
                            {
                                text = Encoding.Unicode.GetString(data, offset + 2, 2 * charCount);
                                offset += 2 * charCount + 2;
                            }
                            else
                            {
                                // One byte per character. Each byte is placed at an even index of
                                // the buffer and the odd bytes stay zero, so UTF-16 little-endian
                                // decoding yields one character per source byte. A zero source
                                // byte is written as 44 instead. For example, a count of 3 builds
                                // a 6-byte buffer, and the offset advances by 5.
                                byte[] buffer = new byte[2 * charCount];
                                for (int i = 0; i < 2 * charCount; i++)
                                {
                                    if (i % 2 == 0)
                                    {
                                        byte value = data[i / 2 + offset + 2];
                                        if (value == 0)
                                        {
                                            buffer[i] = 44;
                                        }
                                        else
                                        {
                                            buffer[i] = value;
                                        }
                                    }
                                }
                                text = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
                                offset += charCount + 2;
                            }
                            // The start index is pushed before the opening delimiter, so a later
                            // operator places its symbol before the whole quoted string.
                            array.Add(output.Length);
                            output.Append(RecordTableEnumerator.b("┆", stringKey));
                            if (text != null && text != "")
                            {
                                // Each occurrence of the delimiter inside the text is replaced
                                // with a longer string from the same call before the text is
                                // appended. An empty or null result skips this step, leaving only
                                // the two delimiters.
                                text = text.Replace(RecordTableEnumerator.b("┆", stringKey), RecordTableEnumerator.b("┆⬈", stringKey));
                                output.Append(text);
                            }
                            output.Append(RecordTableEnumerator.b("┆", stringKey));
                        }
                        catch
                        {
                            // Any exception in this case is replaced by a FormulaException with
                            // FormulaParseError, and the original exception is discarded. For
                            // example, a count that runs past the end of data ends up here.
                            throw new FormulaException(ErrorCode.FormulaParseError, RecordTableEnumerator.b("丆月紊氌挎砐眒㔔焖瘘椚瀜樞䴠䈢", stringKey));
                        }
                        break;
                    }
                case 0x18:
                    {
                        // ReadOperandText advances offset through the ref parameter, so this case
                        // does not move it.
                        string temp = ReadOperandText(data, ref offset, row, column);
                        array.Add(output.Length);
                        output.Append(temp);
                        break;
                    }
                case 0x19:
                    {
                        offset++;
                        // ResolveSharedRefs receives the index just after the token byte and the
                        // operand list, and its return value becomes the next read position.
                        offset = ResolveSharedRefs(data, offset, array);
                        break;
                    }
                case 0x1C:
                    {
                        // The single byte after the token is converted by ByteToChar.xmt, so the
                        // token is two bytes long.
                        array.Add(output.Length);
                        offset++;
                        output.Append(ByteToChar.xmt(data[offset]));
                        offset++;
                        break;
                    }
                case 0x1D:
                    {
                        offset++;
                        array.Add(output.Length);
                        // The one data byte selects one of two fixed strings: nonzero picks the
                        // first and zero picks the second.
                        if (data[offset] != 0)
                        {
                            output.Append(RecordTableEnumerator.b("匆嬈帊䠌", stringKey));
                        }
                        else
                        {
                            output.Append(RecordTableEnumerator.b("ⅆ嬈上䬌⸎", stringKey));
                        }
                        offset++;
                        break;
                    }
                case 0x1E:
                    {
                        // An unsigned 16-bit integer, written with the invariant culture. The
                        // token is 3 bytes in total.
                        ushort option = BitConverter.ToUInt16(data, offset + 1);
                        array.Add(output.Length);
                        output.Append(option.ToString(CultureInfo.InvariantCulture));
                        offset += 3;
                        break;
                    }
                case 0x1F:
                    {
                        // An 8-byte double. Values of at least 1e21, or with magnitude at most
                        // 1e-21 (zero included), use double.ToString with the current culture. All
                        // others go through DoubleFormatter.astx. The token is 9 bytes in total.
                        double d = BitConverter.ToDouble(data, offset + 1);
                        array.Add(output.Length);
                        if (d >= 1e+21 || Math.Abs(d) <= 1e-21)
                        {
                            output.Append(d.ToString());
                        }
                        else
                        {
                            output.Append(DoubleFormatter.astx(d));
                        }
                        offset += 9;
                        break;
                    }
                // The three IDs differ only in bits 5 and 6 (0x20, 0x40, 0x60), so they share one
                // handler. The same grouping is used for the token groups below.
                case 0x20:
                case 0x40:
                case 0x60:
                    {
                        // In unbounded mode, position is recorded as the index after the token
                        // byte. ReadArrayConstant receives the data and the list but not the
                        // offset, and this case consumes 8 bytes itself.
                        if (position == 0)
                        {
                            position = offset + 1;
                        }
                        ReadArrayConstant(data, array);
                        offset += 8;
                        break;
                    }
                case 0x21:
                case 0x41:
                case 0x61:
                    {
                        offset++;
                        // ParseTokens gets the index after the token byte but returns nothing.
                        // This case then skips 2 more bytes, so the token is 3 bytes in total.
                        ParseTokens(data, offset, array);
                        offset += 2;
                        break;
                    }
                case 0x22:
                case 0x42:
                case 0x62:
                    {
                        offset++;
                        // AppendFormulaText is called with the index after the token byte, and
                        // this case skips 3 more bytes, so the token is 4 bytes in total.
                        AppendFormulaText(data, offset, array);
                        offset += 3;
                        break;
                    }
                case 0x23:
                case 0x43:
                case 0x63:
                    {
                        // AppendName writes straight into output, which is why the start index is
                        // pushed before the call. The token is 5 bytes in total.
                        array.Add(output.Length);
                        offset++;
                        AppendName(output, data, offset);
                        offset += 4;
                        break;
                    }
                case 0x24:
                case 0x44:
                case 0x64:
                    {
                        array.Add(output.Length);
                        offset++;
                        // Reads a 4-byte cell address. The relative flag is not used for this
                        // token.
                        output.Append(ReadCellAddress(data, offset));
                        offset += 4;
                        break;
                    }
                case 0x25:
                case 0x45:
                case 0x65:
                    {
                        array.Add(output.Length);
                        offset++;
                        // Reads an 8-byte area with the caller's relative flag. The token is 9
                        // bytes in total.
                        output.Append(ReadCellReference(data, offset, row, column, relative));
                        offset += 8;
                        break;
                    }
                case 0x26:
                case 0x46:
                case 0x66:
                case 0x27:
                case 0x47:
                case 0x67:
                case 0x28:
                case 0x48:
                case 0x68:
                    {
                        // These tokens are skipped as 7 bytes with no text and no list entry. A
                        // following operator therefore uses the previous operand's entry.
                        offset += 7;
                        break;
                    }
                case 0x29:
                case 0x49:
                case 0x69:
                    {
                        // Skipped as 3 bytes, with no text and no list entry.
                        offset += 3;
                        break;
                    }
                case 0x2A:
                case 0x4A:
                case 0x6A:
                    {
                        // Appends a fixed string and skips the token as 5 bytes. The 0x2B group
                        // appends the same string but skips 9 bytes.
                        array.Add(output.Length);
                        output.Append(RecordTableEnumerator.b("␆嬈上䬌⸎", stringKey));
                        offset += 5;
                        break;
                    }
                case 0x2B:
                case 0x4B:
                case 0x6B:
                    {
                        array.Add(output.Length);
                        output.Append(RecordTableEnumerator.b("␆嬈上䬌⸎", stringKey));
                        offset += 9;
                        break;
                    }
                case 0x2C:
                case 0x4C:
                case 0x6C:
                    {
                        array.Add(output.Length);
                        offset++;
                        // Uses ReadRelativeRef whatever the relative argument is, reading 4 bytes.
                        output.Append(ReadRelativeRef(data, offset, row, column));
                        offset += 4;
                        break;
                    }
                case 0x2D:
                case 0x4D:
                case 0x6D:
                    {
                        array.Add(output.Length);
                        offset++;
                        // Uses relative handling for the 8-byte area even when the caller passed
                        // false.
                        output.Append(ReadCellReference(data, offset, row, column, true));
                        offset += 8;
                        break;
                    }
                case 0x39:
                case 0x59:
                case 0x79:
                    {
                        // Layout: token byte, 2-byte sheet reference, 2-byte name index counted
                        // from 1, then 2 more bytes that are not read. The token is 7 bytes in
                        // total.
                        array.Add(output.Length);
                        offset++;
                        int sheetRef = BitConverter.ToUInt16(data, offset);
                        // The sheet reference is mapped to a book index. The book is used only
                        // when the book list exists, the index is in range and andu() returns
                        // false.
                        int bookIndex = context.sso().lwv(sheetRef);
                        FormulaRecord2 book = null;
                        if (context.ssh() != null && bookIndex < context.ssh().Count)
                        {
                            book = context.ssh().aivh(bookIndex);
                            if (book.andu())
                            {
                                book = null;
                            }
                        }
                        offset += 2;
                        int nameIndex = BitConverter.ToUInt16(data, offset);
                        if (book == null)
                        {
                            // Without a book, the name index, minus one, selects an entry from
                            // context.srr().
                            ExternalReference reference = context.srr().qgb(nameIndex - 1);
                            // A nonzero zjm() is a sheet number counted from 1. For example, 3
                            // reads context.ssg(2), and its name becomes a prefix joined by a
                            // separator string.
                            if (reference.zjm() != 0)
                            {
                                string sheetName = context.ssg(reference.zjm() - 1).lgi();
                                // The sheet name is wrapped in a fixed string on both sides when
                                // it contains any of three strings, or when either name check
                                // returns true.
                                if (sheetName.IndexOf(RecordTableEnumerator.b("✆", stringKey)) != -1
                                    || sheetName.IndexOf(RecordTableEnumerator.b("⨆", stringKey)) != -1
                                    || sheetName.IndexOf(RecordTableEnumerator.b("℆", stringKey)) != -1
                                    || NameValidator.azzz(sheetName)
                                    || QuotedNameRules.qql(sheetName))
                                {
                                    sheetName = RecordTableEnumerator.b("\u2006", stringKey) + sheetName + RecordTableEnumerator.b("\u2006", stringKey);
                                }
                                output.Append(sheetName + RecordTableEnumerator.b("☆", stringKey) + reference.zja());
                            }
                            else
                            {
                                output.Append(reference.zja());
                            }
                        }
                        else if (book.andv())
                        {
                            // For a book where andv() is true, the name comes from the book's own
                            // name list and is upper-cased, with no book or sheet prefix.
                            DefinedName name = (DefinedName)book.andp()[nameIndex - 1];
                            output.Append(name.awlv().ToUpper());
                        }
                        else if (book.andn() == CellKind2.ExternalWorkbook)
                        {
                            string sheetName = null;
                            if (book.andr() != null)
                            {
                                // A sheet name is used only when lwu() gives an index inside the
                                // book's sheet array. Without one, no brackets are written.
                                int sheetIndex = context.sso().lwu(sheetRef);
                                if (sheetIndex >= 0 && sheetIndex < book.andr().Length)
                                {
                                    sheetName = book.andr()[sheetIndex];
                                }
                            }
                            // When ReferenceMode is not 1, the output is 'book' or '[book]sheet'
                            // in single quotes. When it is 1, the NameTable entry goes in
                            // brackets, and quotes are added only when a sheet name exists and
                            // baab accepts it.
                            if (ReferenceMode != 1)
                            {
                                output.Append('\'');
                                if (sheetName != null)
                                {
                                    output.Append('[');
                                }
                                output.Append(book.andx());
                                if (sheetName != null)
                                {
                                    output.Append(']');
                                    output.Append(sheetName);
                                }
                                output.Append('\'');
                            }
                            else
                            {
                                bool quoted = sheetName != null && NameValidator.baab(sheetName);
                                if (quoted)
                                {
                                    output.Append('\'');
                                }
                                output.Append('[');
                                output.Append(NameTable[bookIndex]);
                                output.Append(']');
                                if (sheetName != null)
                                {
                                    output.Append(sheetName);
                                }
                                if (quoted)
                                {
                                    output.Append('\'');
                                }
                            }
                            output.Append(RecordTableEnumerator.b("☆", stringKey));
                            DefinedName name = (DefinedName)book.andp()[nameIndex - 1];
                            output.Append(name.awlv().ToUpper());
                        }
                        else if (book.andn() == CellKind2.DdeLink)
                        {
                            // A DDE link writes the application and topic joined by a fixed
                            // string, or the bracketed NameTable entry in mode 1. The name after
                            // it is wrapped in single quotes.
                            if (ReferenceMode != 1)
                            {
                                string application, topic;
                                book.andp(out application, out topic);
                                output.Append(application);
                                output.Append(RecordTableEnumerator.b("笆", stringKey));
                                output.Append(topic);
                            }
                            else
                            {
                                output.Append('[');
                                output.Append(NameTable[bookIndex]);
                                output.Append(']');
                            }
                            output.Append(RecordTableEnumerator.b("☆", stringKey));
                            DefinedName name = (DefinedName)book.andp()[nameIndex - 1];
                            output.Append('\'');
                            output.Append(name.awlv().ToUpper());
                            output.Append('\'');
                        }
                        else
                        {
                            // Any other book kind ends the parse with null, leaving the output
                            // partly built.
                            return null;
                        }
                        // Three bytes were already consumed (the token and the sheet reference).
                        // This step skips the name index and the following 2 bytes.
                        offset += 4;
                        break;
                    }
                case 0x3A:
                case 0x5A:
                case 0x7A:
                    {
                        array.Add(output.Length);
                        offset++;
                        int sheetRef = BitConverter.ToUInt16(data, offset);
                        // Builds the sheet prefix from the 2-byte sheet reference, then adds '!'.
                        // The token is 7 bytes in total.
                        string refString = CellAddressFormatter.awle(sheetRef, context, ReferenceMode, NameTable);
                        output.Append(refString);
                        output.Append('!');
                        // A prefix starting with '#' skips the 4 address bytes without reading
                        // them. Either branch consumes the same number of bytes.
                        if (refString[0] == '#')
                        {
                            offset += 6;
                        }
                        else
                        {
                            offset += 2;
                            // The relative flag chooses between the absolute and the relative
                            // reader for the 4-byte address.
                            if (!relative)
                            {
                                output.Append(ReadCellAddress(data, offset));
                            }
                            else
                            {
                                output.Append(ReadRelativeRef(data, offset, row, column));
                            }
                            offset += 4;
                        }
                        break;
                    }
                case 0x3B:
                case 0x5B:
                case 0x7B:
                    {
                        array.Add(output.Length);
                        offset++;
                        int sheetRef = BitConverter.ToUInt16(data, offset);
                        string refString = CellAddressFormatter.awle(sheetRef, context, ReferenceMode, NameTable);
                        output.Append(refString);
                        output.Append('!');
                        // Area version of 0x3A: a '#' prefix skips the 8 area bytes. The token is
                        // 11 bytes in total on both branches.
                        if (refString[0] == '#')
                        {
                            offset += 10;
                        }
                        else
                        {
                            offset += 2;
                            output.Append(ReadCellReference(data, offset, row, column, relative));
                            offset += 8;
                        }
                        break;
                    }
                case 0x3C:
                case 0x5C:
                case 0x7C:
                    {
                        array.Add(output.Length);
                        offset++;
                        int sheetRef = BitConverter.ToUInt16(data, offset);
                        string refString = CellAddressFormatter.awle(sheetRef, context, ReferenceMode, NameTable);
                        output.Append(refString);
                        // No address is read here. A prefix starting with '#' gets '!', and any
                        // other prefix gets a fixed suffix string. The token is 7 bytes in total.
                        if (refString[0] == '#')
                        {
                            output.Append('!');
                        }
                        else
                        {
                            output.Append(RecordTableEnumerator.b("☆⨈夊䠌䤎【", stringKey));
                        }
                        offset += 6;
                        break;
                    }
                case 0x3D:
                case 0x5D:
                case 0x7D:
                    {
                        array.Add(output.Length);
                        offset++;
                        int sheetRef = BitConverter.ToUInt16(data, offset);
                        string refString = CellAddressFormatter.awle(sheetRef, context, ReferenceMode, NameTable);
                        output.Append(refString);
                        if (refString[0] == '#')
                        {
                            output.Append('!');
                        }
                        else
                        {
                            output.Append(RecordTableEnumerator.b("☆⨈夊䠌䤎【", stringKey));
                        }
                        // Same output as the 0x3C group, but the token is 11 bytes long.
                        offset += 10;
                        break;
                    }
                default:
                    {
                        // An unhandled token ends the parse with null, and the text built so far
                        // is not returned.
                        return null;
                    }
            }
        }
        // The '=' is added only after all tokens are processed. An empty token range returns "="
        // alone.
        output.Insert(0, '=');
        array = null;
        return output.ToString();
    }
}
