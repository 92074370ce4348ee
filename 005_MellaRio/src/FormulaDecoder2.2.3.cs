/*
 * Turns a tokenized formula byte stream into formula text that starts with '='. ParseFormula reads
 * the bytes one token at a time and dispatches on the token's first byte. It builds the text in
 * the formulaText field and keeps a stack of positions marking where each operand's text begins,
 * so operators that follow their operands can be inserted between them to give infix text. The
 * scan bounds are stored in the extraCountA and extraCountB fields. Name and sheet-qualified
 * tokens read workbookContext, externalSheetIndex and externalNameTable. An unknown token, or a
 * name in an unsupported kind of linked book, makes the whole call return null.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal partial class FormulaDecoder2
{
    /// <summary>
    /// Decodes the tokens in data and returns the formula text, or null for unsupported input. With
    /// length -1 and offset -1, the byte count is read from the first two bytes. With length -1 and
    /// any other offset, the scan runs from offset to the end of data. Otherwise exactly length
    /// bytes from offset are scanned. row and column are passed to the relative-reference readers,
    /// and useArea picks how some reference tokens are formatted.
    /// </summary>
    internal string ParseFormula(int offset, int length, byte[] data, int row, int column, bool useArea)
    {
        // Every token below that emits Convert.ToChar(textCode) uses this single value.
        int textCode = 8;
        int sheetRef;
        int bookIndex;
        int nameIndex;
        string prefix;
        FormulaRecord book;

        // Example of the counted mode: if the first two bytes hold 10, the scan covers bytes 2
        // through 11, with extraCountA 10 and extraCountB 12. A bound of 0 in extraCountB means no
        // upper limit.
        if (length == -1)
        {
            if (offset != -1)
            {
                extraCountA = 0;
                extraCountB = 0;
            }
            else
            {
                offset = 2;
                extraCountA = BitConverter.ToUInt16(data, 0);
                extraCountB = offset + extraCountA;
            }
        }
        else
        {
            extraCountA = length;
            extraCountB = offset + length;
        }

        // end is captured only once here. If extraCountB is set later while end is still 0, the
        // loop condition becomes false.
        int end = extraCountB;
        // Each call replaces the builder, so text from a previous call is never carried over.
        formulaText = new StringBuilder(256);
        // Stack of start indexes into formulaText, one per operand or subexpression built so far;
        // operator tokens consume its top entry.
        ArrayList positions = new ArrayList();

        // Stops at the end of data in every mode. When extraCountB is nonzero, it also stops at
        // end.
        while (offset < data.Length && (extraCountB == 0 || offset < end))
        {
            byte token = data[offset];
            switch (token)
            {
                // Binary operator: the operator is inserted where the most recent operand starts,
                // and that entry is popped. Example: "A1" is pushed at 0 and "2" at 2, so the text
                // is "A12" with positions [0,2]. Inserting '+' at 2 gives "A1+2" with positions
                // [0], and the combined text now counts as one operand starting at 0.
                case 0x03:
                    formulaText.Insert((int)positions[positions.Count - 1], '+');
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 0x04:
                    formulaText.Insert((int)positions[positions.Count - 1], '-');
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 0x05:
                    formulaText.Insert((int)positions[positions.Count - 1], '*');
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 0x06:
                    formulaText.Insert((int)positions[positions.Count - 1], '/');
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 0x07:
                    formulaText.Insert((int)positions[positions.Count - 1], '^');
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 0x08:
                    formulaText.Insert((int)positions[positions.Count - 1], '&');
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 0x09:
                    formulaText.Insert((int)positions[positions.Count - 1], '<');
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 0x0A:
                    // Same insert-and-pop step as the other binary operators, but the character
                    // comes from textCode.
                    formulaText.Insert((int)positions[positions.Count - 1], Convert.ToChar(textCode).ToString());
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 0x0B:
                    formulaText.Insert((int)positions[positions.Count - 1], '=');
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 0x0C:
                    formulaText.Insert((int)positions[positions.Count - 1], Convert.ToChar(textCode).ToString());
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 0x0D:
                    formulaText.Insert((int)positions[positions.Count - 1], '>');
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 0x0E:
                    formulaText.Insert((int)positions[positions.Count - 1], Convert.ToChar(textCode).ToString());
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 0x0F:
                    formulaText.Insert((int)positions[positions.Count - 1], Convert.ToChar(textCode).ToString());
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 0x10:
                    formulaText.Insert((int)positions[positions.Count - 1], Convert.ToChar(textCode).ToString());
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 0x11:
                    formulaText.Insert((int)positions[positions.Count - 1], Convert.ToChar(textCode).ToString());
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                // Inserts before the latest operand without popping, so that operand's entry now
                // points at the inserted character and still stands as one operand.
                case 0x12:
                    formulaText.Insert((int)positions[positions.Count - 1], Convert.ToChar(textCode).ToString());
                    offset++;
                    break;

                case 0x13:
                    formulaText.Insert((int)positions[positions.Count - 1], Convert.ToChar(textCode).ToString());
                    offset++;
                    break;

                case 0x14:
                    // Appends at the current end of the text without touching the position stack.
                    formulaText.Append(Convert.ToChar(textCode).ToString());
                    offset++;
                    break;

                // Places the character both before and after the latest operand, wrapping it. The
                // entry stays on the stack, so the wrapped text is one operand.
                case 0x15:
                    formulaText.Insert((int)positions[positions.Count - 1], Convert.ToChar(textCode).ToString());
                    formulaText.Append(Convert.ToChar(textCode).ToString());
                    offset++;
                    break;

                // Pushes the current length without emitting text, marking a start position for
                // whatever text follows.
                case 0x16:
                    positions.Add(formulaText.Length);
                    offset++;
                    break;

                // String literal: a count byte, a flag byte, then the characters. Any read past
                // the buffer or decode failure inside the try is rethrown as
                // FormulaParseException.
                case 0x17:
                    try
                    {
                        offset++;
                        byte charCount = data[offset];
                        string text;
                        // A nonzero flag means the characters take two bytes each as UTF-16.
                        // Otherwise each takes one byte.
                        if (data[offset + 1] != 0)
                        {
                            text = Encoding.Unicode.GetString(data, offset + 2, 2 * charCount);
                            // Skips the count byte, the flag byte and the 2*charCount character
                            // bytes. Example: 3 characters move offset 8 bytes past the count
                            // byte.
                            offset += 2 * charCount + 2;
                        }
                        else
                        {
                            // One-byte characters are widened into the even bytes of a UTF-16
                            // buffer. The odd (high) bytes stay zero, so each byte decodes to the
                            // character of the same code.
                            byte[] buffer = new byte[2 * charCount];
                            for (int index = 0; index < 2 * charCount; index++)
                            {
                                if (index % 2 != 0)
                                {
                                    continue;
                                }

                                byte value = data[index / 2 + offset + 2];
                                if (value == 0)
                                {
                                    // A zero data byte is written as ',' rather than as a NUL
                                    // character.
                                    buffer[index] = (byte)',';
                                }
                                else
                                {
                                    buffer[index] = value;
                                }
                            }

                            text = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
                            // The one-byte form advances by charCount+2. Example: 3 characters
                            // move offset from the count byte to 5 bytes later.
                            offset += charCount + 2;
                        }

                        // The start is pushed before the opening delimiter, so operators treat the
                        // delimited literal as a single operand.
                        positions.Add(formulaText.Length);
                        formulaText.Append(Convert.ToChar(textCode).ToString());
                        if (text != null && text != "")
                        {
                            text = text.Replace(Convert.ToChar(textCode).ToString(), Convert.ToChar(textCode).ToString());
                            formulaText.Append(text);
                        }

                        formulaText.Append(Convert.ToChar(textCode).ToString());
                    }
                    catch
                    {
                        throw new FormulaParseException(ErrorCode.InvalidFormula, Convert.ToChar(textCode).ToString());
                    }
                    break;

                case 0x18:
                    // ReadOperand moves offset forward itself through the ref parameter.
                    string operand = ReadOperand(data, ref offset, row, column);
                    positions.Add(formulaText.Length);
                    formulaText.Append(operand);
                    break;

                case 0x19:
                    offset++;
                    // ReadAreaList receives the position stack and returns the offset of the next
                    // token.
                    offset = ReadAreaList(data, offset, positions);
                    break;

                case 0x1C:
                    positions.Add(formulaText.Length);
                    offset++;
                    // Two bytes: the token, then an error code that ByteTextFormatter turns into
                    // text.
                    formulaText.Append(ByteTextFormatter.ToErrorText(data[offset]));
                    offset++;
                    break;

                case 0x1D:
                    // Two bytes: the token and one flag byte.
                    offset++;
                    positions.Add(formulaText.Length);
                    if (data[offset] != 0)
                    {
                        formulaText.Append(Convert.ToChar(textCode).ToString());
                    }
                    else
                    {
                        formulaText.Append(Convert.ToChar(textCode).ToString());
                    }
                    offset++;
                    break;

                case 0x1E:
                    // Three bytes: the token and an unsigned 16-bit value, written with invariant
                    // digits.
                    ushort intValue = BitConverter.ToUInt16(data, offset + 1);
                    positions.Add(formulaText.Length);
                    formulaText.Append(intValue.ToString(CultureInfo.InvariantCulture));
                    offset += 3;
                    break;

                case 0x1F:
                    double number = BitConverter.ToDouble(data, offset + 1);
                    positions.Add(formulaText.Length);
                    // Values of at least 1e21, and values within 1e-21 of zero (including 0), use
                    // the default ToString. Everything else, including large negative values, goes
                    // through FormatDoubleWithPatternC. Each form takes 9 bytes.
                    if (number >= 1e+21D || Math.Abs(number) <= 1e-21D)
                    {
                        formulaText.Append(number.ToString());
                    }
                    else
                    {
                        formulaText.Append(TextValueConverter.FormatDoubleWithPatternC(number));
                    }
                    offset += 9;
                    break;

                case 0x20:
                case 0x40:
                case 0x60:
                    // In the unbounded mode this sets a bound. Because end stayed 0, the loop ends
                    // after this token.
                    if (extraCountB == 0)
                    {
                        extraCountB = offset + 1;
                    }
                    ReadArrayConstant(data, positions);
                    offset += 8;
                    break;

                case 0x21:
                case 0x41:
                case 0x61:
                    offset++;
                    // Three bytes in total; AppendFormulaTokens2 reads the two bytes after the
                    // token and receives the position stack.
                    AppendFormulaTokens2(data, offset, positions);
                    offset += 2;
                    break;

                case 0x22:
                case 0x42:
                case 0x62:
                    offset++;
                    // Four bytes in total; AppendFormulaTokens reads the three bytes after the
                    // token.
                    AppendFormulaTokens(data, offset, positions);
                    offset += 3;
                    break;

                case 0x23:
                case 0x43:
                case 0x63:
                    positions.Add(formulaText.Length);
                    offset++;
                    // Five bytes in total: the token and four bytes that AppendOperand writes into
                    // formulaText.
                    AppendOperand(formulaText, data, offset);
                    offset += 4;
                    break;

                case 0x24:
                case 0x44:
                case 0x64:
                    positions.Add(formulaText.Length);
                    offset++;
                    // Five bytes: the token and a four-byte reference formatted without row or
                    // column.
                    formulaText.Append(ReadCellReference(data, offset));
                    offset += 4;
                    break;

                case 0x25:
                case 0x45:
                case 0x65:
                    positions.Add(formulaText.Length);
                    offset++;
                    // Nine bytes: the token and an eight-byte reference, read relative to row and
                    // column, in the form chosen by useArea.
                    formulaText.Append(ReadReference(data, offset, row, column, useArea));
                    offset += 8;
                    break;

                case 0x26:
                case 0x46:
                case 0x66:
                case 0x27:
                case 0x47:
                case 0x67:
                case 0x28:
                case 0x48:
                case 0x68:
                    // These tokens are skipped whole, seven bytes each. They emit no text and push
                    // no position.
                    offset += 7;
                    break;

                case 0x29:
                case 0x49:
                case 0x69:
                    // Skipped as three bytes with no text.
                    offset += 3;
                    break;

                case 0x2A:
                case 0x4A:
                case 0x6A:
                    positions.Add(formulaText.Length);
                    // Five bytes; only the textCode character is emitted as an operand.
                    formulaText.Append(Convert.ToChar(textCode).ToString());
                    offset += 5;
                    break;

                case 0x2B:
                case 0x4B:
                case 0x6B:
                    positions.Add(formulaText.Length);
                    formulaText.Append(Convert.ToChar(textCode).ToString());
                    // Nine bytes; only the textCode character is emitted as an operand.
                    offset += 9;
                    break;

                case 0x2C:
                case 0x4C:
                case 0x6C:
                    positions.Add(formulaText.Length);
                    offset++;
                    // Five bytes: a four-byte reference read relative to row and column.
                    formulaText.Append(ReadAreaReference(data, offset, row, column));
                    offset += 4;
                    break;

                case 0x2D:
                case 0x4D:
                case 0x6D:
                    positions.Add(formulaText.Length);
                    offset++;
                    // Like the nine-byte reference tokens above, but the area form is always used,
                    // whatever useArea is.
                    formulaText.Append(ReadReference(data, offset, row, column, true));
                    offset += 8;
                    break;

                case 0x39:
                case 0x59:
                case 0x79:
                    positions.Add(formulaText.Length);
                    offset++;
                    // Name token layout: a two-byte sheet reference, a two-byte name index and two
                    // more bytes, seven bytes with the token.
                    sheetRef = BitConverter.ToUInt16(data, offset);
                    bookIndex = workbookContext.GetExternSheetTable().GetBookIndex(sheetRef);
                    book = null;
                    // A book is looked up only when the external-book list exists and the index is
                    // in range. Otherwise the name is treated as local.
                    if (workbookContext.GetExternalBooks() != null && bookIndex < workbookContext.GetExternalBooks().Count)
                    {
                        book = workbookContext.GetExternalBooks().GetBook(bookIndex);
                        // A book marked internal is the current workbook, so its names are
                        // resolved through the local name table below.
                        if (book.IsInternal())
                        {
                            book = null;
                        }
                    }

                    offset += 2;
                    nameIndex = BitConverter.ToUInt16(data, offset);
                    if (book == null)
                    {
                        // Name indexes are one-based, so index 1 reads entry 0.
                        AreaReference definedName = workbookContext.GetNames().GetName(nameIndex - 1);
                        // Sheet index 0 means a workbook-level name with no prefix. A nonzero
                        // index n refers to sheet n-1.
                        if (definedName.GetSheetIndex() == 0)
                        {
                            formulaText.Append(definedName.GetName());
                        }
                        else
                        {
                            string sheetName = workbookContext.GetSheet(definedName.GetSheetIndex() - 1).GetName();
                            // The sheet name is wrapped in textCode characters when it contains
                            // that character, looks like a cell reference, or RequiresQuotes says
                            // so.
                            if (sheetName.IndexOf(Convert.ToChar(textCode).ToString()) != -1
                                || sheetName.IndexOf(Convert.ToChar(textCode).ToString()) != -1
                                || sheetName.IndexOf(Convert.ToChar(textCode).ToString()) != -1
                                || AreaFormatter.LooksLikeReference(sheetName)
                                || QuotedNameValidator.RequiresQuotes(sheetName))
                            {
                                sheetName = Convert.ToChar(textCode).ToString() + sheetName + Convert.ToChar(textCode).ToString();
                            }

                            formulaText.Append(sheetName + Convert.ToChar(textCode).ToString() + definedName.GetName());
                        }
                    }
                    else if (book.IsAddInFunctions())
                    {
                        // Add-in names are written upper-cased, with no book or sheet prefix.
                        CellSource addIn = (CellSource)book.GetExternalNames()[nameIndex - 1];
                        formulaText.Append(addIn.GetName().ToUpper());
                    }
                    else if (book.GetKind() == CellValueKind.ExternalWorkbook)
                    {
                        string externalSheet = null;
                        if (book.GetSheetNames() != null)
                        {
                            // The sheet name is used only when the book lists sheet names and the
                            // extern-sheet index falls inside that list; otherwise the book is
                            // written alone.
                            int sheetIndex = workbookContext.GetExternSheetTable().GetSheetIndex(sheetRef);
                            if (sheetIndex >= 0 && sheetIndex < book.GetSheetNames().Length)
                            {
                                externalSheet = book.GetSheetNames()[sheetIndex];
                            }
                        }

                        // When externalSheetIndex is not 1, the book's file name is written, with
                        // the sheet as '[file]sheet' inside single quotes. When it is 1, the text
                        // from externalNameTable is placed in brackets.
                        if (externalSheetIndex != 1)
                        {
                            formulaText.Append('\'');
                            if (externalSheet != null)
                            {
                                formulaText.Append('[');
                            }
                            formulaText.Append(book.GetFileName());
                            if (externalSheet != null)
                            {
                                formulaText.Append(']');
                                formulaText.Append(externalSheet);
                            }
                            formulaText.Append('\'');
                        }
                        else
                        {
                            // In the bracketed form, quotes are added only when a sheet name is
                            // present and AreaFormatter requires quoting for it.
                            bool quoted = externalSheet != null && AreaFormatter.RequiresQuoting(externalSheet);
                            if (quoted)
                            {
                                formulaText.Append('\'');
                            }
                            formulaText.Append('[');
                            formulaText.Append(externalNameTable[bookIndex]);
                            formulaText.Append(']');
                            if (externalSheet != null)
                            {
                                formulaText.Append(externalSheet);
                            }
                            if (quoted)
                            {
                                formulaText.Append('\'');
                            }
                        }

                        formulaText.Append(Convert.ToChar(textCode).ToString());
                        // The name itself, upper-cased, follows the textCode separator. It uses
                        // the same one-based index as local names.
                        CellSource externalName = (CellSource)book.GetExternalNames()[nameIndex - 1];
                        formulaText.Append(externalName.GetName().ToUpper());
                    }
                    else if (book.GetKind() == CellValueKind.DdeLink)
                    {
                        // Linked-application form: application and topic joined by the textCode
                        // character, or the bracketed externalNameTable entry when
                        // externalSheetIndex is 1. The item name is then added in single quotes.
                        if (externalSheetIndex != 1)
                        {
                            string application;
                            string topic;
                            book.GetDdeLink(out application, out topic);
                            formulaText.Append(application);
                            formulaText.Append(Convert.ToChar(textCode).ToString());
                            formulaText.Append(topic);
                        }
                        else
                        {
                            formulaText.Append('[');
                            formulaText.Append(externalNameTable[bookIndex]);
                            formulaText.Append(']');
                        }

                        formulaText.Append(Convert.ToChar(textCode).ToString());
                        CellSource item = (CellSource)book.GetExternalNames()[nameIndex - 1];
                        formulaText.Append('\'');
                        formulaText.Append(item.GetName().ToUpper());
                        formulaText.Append('\'');
                    }
                    else
                    {
                        // Any other kind of linked book cannot be shown, so the whole formula
                        // yields null.
                        return null;
                    }

                    // Skips the name index and the two bytes after it.
                    offset += 4;
                    break;

                case 0x3A:
                case 0x5A:
                case 0x7A:
                    positions.Add(formulaText.Length);
                    offset++;
                    sheetRef = BitConverter.ToUInt16(data, offset);
                    // The prefix names the sheet or book. A prefix starting with '#' marks a
                    // reference that cannot be resolved.
                    prefix = ReferenceFormatter.FormatSheetPrefix(sheetRef, workbookContext, externalSheetIndex, externalNameTable);
                    formulaText.Append(prefix);
                    formulaText.Append('!');
                    // For an unresolved prefix no reference text follows '!'. Either way the token
                    // spans seven bytes.
                    if (prefix[0] == '#')
                    {
                        offset += 6;
                    }
                    else
                    {
                        offset += 2;
                        // useArea picks the row- and column-relative area form or the plain cell
                        // form for the four reference bytes.
                        if (useArea)
                        {
                            formulaText.Append(ReadAreaReference(data, offset, row, column));
                        }
                        else
                        {
                            formulaText.Append(ReadCellReference(data, offset));
                        }
                        offset += 4;
                    }
                    break;

                case 0x3B:
                case 0x5B:
                case 0x7B:
                    positions.Add(formulaText.Length);
                    offset++;
                    sheetRef = BitConverter.ToUInt16(data, offset);
                    prefix = ReferenceFormatter.FormatSheetPrefix(sheetRef, workbookContext, externalSheetIndex, externalNameTable);
                    formulaText.Append(prefix);
                    formulaText.Append('!');
                    // Either path consumes eleven bytes: the token, two sheet bytes and an
                    // eight-byte reference.
                    if (prefix[0] == '#')
                    {
                        offset += 10;
                    }
                    else
                    {
                        offset += 2;
                        formulaText.Append(ReadReference(data, offset, row, column, useArea));
                        offset += 8;
                    }
                    break;

                case 0x3C:
                case 0x5C:
                case 0x7C:
                    positions.Add(formulaText.Length);
                    offset++;
                    sheetRef = BitConverter.ToUInt16(data, offset);
                    prefix = ReferenceFormatter.FormatSheetPrefix(sheetRef, workbookContext, externalSheetIndex, externalNameTable);
                    formulaText.Append(prefix);
                    // These tokens emit only the prefix and a separator: '!' after an unresolved
                    // prefix, the textCode character otherwise. They span seven bytes.
                    if (prefix[0] == '#')
                    {
                        formulaText.Append('!');
                    }
                    else
                    {
                        formulaText.Append(Convert.ToChar(textCode).ToString());
                    }
                    offset += 6;
                    break;

                case 0x3D:
                case 0x5D:
                case 0x7D:
                    positions.Add(formulaText.Length);
                    offset++;
                    sheetRef = BitConverter.ToUInt16(data, offset);
                    prefix = ReferenceFormatter.FormatSheetPrefix(sheetRef, workbookContext, externalSheetIndex, externalNameTable);
                    formulaText.Append(prefix);
                    if (prefix[0] == '#')
                    {
                        formulaText.Append('!');
                    }
                    else
                    {
                        formulaText.Append(Convert.ToChar(textCode).ToString());
                    }
                    // Same output as the seven-byte variant above, but this token spans eleven
                    // bytes.
                    offset += 10;
                    break;

                default:
                    // An unrecognised token stops decoding, and the caller gets null rather than
                    // partial text.
                    return null;
            }
        }

        // Leading '=' is added only after every token is consumed, so the insert positions
        // recorded during the scan stay valid.
        formulaText.Insert(0, '=');
        return formulaText.ToString();
    }
}
