/*
 * Turns a byte sequence of postfix formula tokens into infix formula text. FormatFormula walks the
 * tokens one at a time. Operand tokens append their text to the output builder and push the offset
 * where that text starts onto a list used as a stack. The arithmetic operator tokens pop the
 * newest offset and insert their symbol there, so it lands between the two operands. References,
 * names and nested functions are rendered through helper methods and class fields such as
 * recordStore, parseState and externSheetNames. The result gets a leading '=', or is null when a
 * token is not handled.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaRecordParser
{
    #region FormatFormula
    /// <summary>
    /// Reads tokens from arrData starting at index and returns the formula text or null. The size
    /// argument sets how far to read. A non-negative size bounds the run to index+size. Size -1
    /// with index -1 reads a two-byte length prefix at offset 0 and starts after it. Size -1 with
    /// any other index leaves the run unbounded. rowIndex and columnIndex are handed to the
    /// reference readers, and isRelative chooses how plain and 3D references are read.
    /// </summary>
    internal string FormatFormula(int index, int size, byte[] arrData, int rowIndex, int columnIndex, bool isRelative)
    {
        // Passed unchanged to every RecordTableEnumerator.b call in this method.
        int stringKey = 0;
        int position;
        int externIndex;
        int bookIndex;
        int nameIndex;
        int partIndex;
        byte charCount;
        byte[] wideBytes;
        string strConst;
        string sheetText;
        string sheetName;
        string bookName;
        string application;
        string topic;
        double number;
        ushort numConst;
        ExternalLink book;
        Cell definedName;
        SheetReference sheetReference;

        if (size == -1)
        {
            if (index == -1)
            {
                // Example on a little-endian machine: data starting 05 00 gives scratchCount 5,
                // tokens start at offset 2, and length becomes 7, so bytes 2 to 6 are read.
                index = 2;
                scratchCount = BitConverter.ToUInt16(arrData, 0);
                length = index + scratchCount;
            }
            else
            {
                // Zero length means no upper bound. The loop then stops only at the end of
                // arrData, at an unhandled token, or after an array token sets length.
                scratchCount = 0;
                length = 0;
            }
        }
        else
        {
            scratchCount = size;
            length = index + size;
        }

        // end is fixed here while length may change later. If length turns nonzero in unbounded
        // mode, end is still 0, so the loop condition fails on the next check.
        int end = length;
        output = new StringBuilder(256);
        // Stack of output offsets, one per pending operand, each marking where that operand's text
        // starts; the newest is at the end.
        ArrayList arrPosition = new ArrayList();

        while (index < arrData.Length && (length == 0 || index < end))
        {
            byte PtgValue = arrData[index];

            switch (PtgValue)
            {
                /* arithm op */
                case 0x03:
                    // The top offset is where the second operand begins, so inserting there puts
                    // the symbol between both operands. Popping it leaves the first operand's
                    // offset as the start of the combined expression. Example: operands A at 0 and
                    // B at 1 give offsets [0,1]; inserting '+' at 1 yields A+B and leaves [0]. An
                    // empty stack makes the indexer throw.
                    position = (int)arrPosition[arrPosition.Count - 1];
                    output.Insert(position, '+');
                    arrPosition.RemoveAt(arrPosition.Count - 1);
                    index++;
                    break;

                case 0x04:
                    position = (int)arrPosition[arrPosition.Count - 1];
                    output.Insert(position, '-');
                    arrPosition.RemoveAt(arrPosition.Count - 1);
                    index++;
                    break;

                case 0x05:
                    position = (int)arrPosition[arrPosition.Count - 1];
                    output.Insert(position, '*');
                    arrPosition.RemoveAt(arrPosition.Count - 1);
                    index++;
                    break;

                case 0x06:
                    position = (int)arrPosition[arrPosition.Count - 1];
                    output.Insert(position, '/');
                    arrPosition.RemoveAt(arrPosition.Count - 1);
                    index++;
                    break;

                case 0x07:
                    position = (int)arrPosition[arrPosition.Count - 1];
                    output.Insert(position, '^');
                    arrPosition.RemoveAt(arrPosition.Count - 1);
                    index++;
                    break;

                case 0x08:
                    position = (int)arrPosition[arrPosition.Count - 1];
                    output.Insert(position, '&');
                    arrPosition.RemoveAt(arrPosition.Count - 1);
                    index++;
                    break;

                case 0x09:
                    position = (int)arrPosition[arrPosition.Count - 1];
                    output.Insert(position, '<');
                    arrPosition.RemoveAt(arrPosition.Count - 1);
                    index++;
                    break;

                case 0x0a:
                    position = (int)arrPosition[arrPosition.Count - 1];
                    // Same insert-and-pop pattern, with the operator text taken from
                    // RecordTableEnumerator.b.
                    output.Insert(position, RecordTableEnumerator.b("", stringKey));
                    arrPosition.RemoveAt(arrPosition.Count - 1);
                    index++;
                    break;

                case 0x0b:
                    position = (int)arrPosition[arrPosition.Count - 1];
                    output.Insert(position, '=');
                    arrPosition.RemoveAt(arrPosition.Count - 1);
                    index++;
                    break;

                case 0x0c:
                    position = (int)arrPosition[arrPosition.Count - 1];
                    output.Insert(position, RecordTableEnumerator.b("", stringKey));
                    arrPosition.RemoveAt(arrPosition.Count - 1);
                    index++;
                    break;

                case 0x0d:
                    position = (int)arrPosition[arrPosition.Count - 1];
                    output.Insert(position, '>');
                    arrPosition.RemoveAt(arrPosition.Count - 1);
                    index++;
                    break;

                case 0x0e:
                case 0x0f:
                case 0x10:
                case 0x11:
                    position = (int)arrPosition[arrPosition.Count - 1];
                    // These four tokens share one insert-and-pop branch and insert the same text.
                    output.Insert(position, RecordTableEnumerator.b("", stringKey));
                    arrPosition.RemoveAt(arrPosition.Count - 1);
                    index++;
                    break;

                /* unary op */
                case 0x12:
                case 0x13:
                    // The text goes before the newest operand and its offset stays on the stack,
                    // since the operand count is unchanged.
                    position = (int)arrPosition[arrPosition.Count - 1];
                    output.Insert(position, RecordTableEnumerator.b("", stringKey));
                    index++;
                    break;

                case 0x14:
                    // Appended after the current text with the stack left as is, so it follows the
                    // last operand.
                    output.Append(RecordTableEnumerator.b("", stringKey));
                    index++;
                    break;

                case 0x15:
                    // Wraps the newest operand: one piece of text is inserted at its start and one
                    // is appended at the end. The offset still points at the start of the wrapped
                    // text.
                    position = (int)arrPosition[arrPosition.Count - 1];
                    output.Insert(position, RecordTableEnumerator.b("", stringKey));
                    output.Append(RecordTableEnumerator.b("", stringKey));
                    index++;
                    break;

                case 0x16:
                    // missarg
                    arrPosition.Add(output.Length);
                    index++;
                    break;

                case 0x17:
                    // string constant
                    try
                    {
                        index++;
                        // Layout after the token byte: one character-count byte, one flag byte,
                        // then the characters. A nonzero flag means two bytes per character.
                        charCount = arrData[index];
                        if (arrData[index + 1] != 0)
                        {
                            strConst = Encoding.Unicode.GetString(arrData, index + 2, 2 * charCount);
                            // Skips the count byte, the flag byte and 2*charCount character bytes.
                            // Example: count 3 with flag 1 moves index by 8.
                            index += 2 * charCount + 2;
                        }
                        else
                        {
                            // In the one-byte form each byte becomes the low byte of a UTF-16
                            // unit, odd positions stay zero, and a zero source byte is stored as
                            // ','.
                            wideBytes = new byte[2 * charCount];
                            for (int k = 0; k < 2 * charCount; k++)
                            {
                                if (k % 2 == 0)
                                {
                                    byte current = arrData[k / 2 + index + 2];
                                    wideBytes[k] = current == 0 ? (byte)',' : current;
                                }
                            }
                            strConst = Encoding.Unicode.GetString(wideBytes, 0, wideBytes.Length);
                            // Example: count 3 with flag 0 moves index by 5.
                            index += charCount + 2;
                        }

                        // The constant counts as one operand starting at its opening text.
                        arrPosition.Add(output.Length);
                        output.Append(RecordTableEnumerator.b("", stringKey));
                        // An empty or null constant skips both the Replace and the append, leaving
                        // only the two surrounding pieces of text.
                        if (strConst != null && strConst != "")
                        {
                            strConst = strConst.Replace(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
                            output.Append(strConst);
                        }
                        output.Append(RecordTableEnumerator.b("", stringKey));
                    }
                    catch
                    {
                        // Any failure while reading, such as bytes running past the array end, is
                        // reported as an InvalidString FormulaException.
                        throw new FormulaException(ErrorCode2.InvalidString, RecordTableEnumerator.b("", stringKey));
                    }
                    break;

                case 0x18:
                    // ReadTokenText moves index itself through the ref parameter.
                    strConst = ReadTokenText(arrData, ref index, rowIndex, columnIndex);
                    arrPosition.Add(output.Length);
                    output.Append(strConst);
                    break;

                case 0x19:
                    index++;
                    // SkipAndMarkGroup receives the index after the token byte, may push offsets,
                    // and returns where the next token starts.
                    index = SkipAndMarkGroup(arrData, index, arrPosition);
                    break;

                case 0x1c:
                    // PtgErr
                    arrPosition.Add(output.Length);
                    index++;
                    // The byte after the token is the error code, turned into text by
                    // ErrorConverter. The token takes two bytes.
                    output.Append(ErrorConverter.ToText(arrData[index]));
                    index++;
                    break;

                case 0x1d:
                    // bool
                    index++;
                    arrPosition.Add(output.Length);
                    // Any nonzero byte takes the first branch. Both branches append text from
                    // RecordTableEnumerator.b, and the token takes two bytes.
                    if (arrData[index] != 0)
                    {
                        output.Append(RecordTableEnumerator.b("", stringKey));
                    }
                    else
                    {
                        output.Append(RecordTableEnumerator.b("", stringKey));
                    }
                    index++;
                    break;

                case 0x1e:
                    // Unsigned 16-bit integer after the token byte, written with invariant
                    // culture; three bytes in all.
                    numConst = BitConverter.ToUInt16(arrData, index + 1);
                    arrPosition.Add(output.Length);
                    output.Append(numConst.ToString(CultureInfo.InvariantCulture));
                    index += 3;
                    break;

                case 0x1f:
                    number = BitConverter.ToDouble(arrData, index + 1);
                    arrPosition.Add(output.Length);
                    // Values of at least 1e21, and values whose magnitude is at most 1e-21 (zero
                    // included), use double.ToString with the current culture. All others go
                    // through NumberFormatter2.Format. A large negative such as -1e22 is below
                    // 1e21, so it takes the NumberFormatter2 path.
                    if (number >= 1e21 || Math.Abs(number) <= 1e-21)
                    {
                        output.Append(number.ToString());
                    }
                    else
                    {
                        output.Append(NumberFormatter2.Format(number));
                    }
                    // Token byte plus an eight-byte double.
                    index += 9;
                    break;

                /* array formula*/
                case 0x20:
                case 0x40:
                case 0x60:
                    // In unbounded mode the first array token sets length, and the loop ends after
                    // this token because end stays 0.
                    if (length == 0)
                    {
                        length = index + 1;
                    }
                    // This overload gets no index. The token takes nine bytes in all.
                    ParseFormulaTokens(arrData, arrPosition);
                    index += 8;
                    break;

                // Function with fixed number of operands
                case 0x21:
                case 0x41:
                case 0x61:
                    index++;
                    // The two bytes after the token byte are passed at index and skipped
                    // afterwards, three bytes in all.
                    ParseFormulaTokens(arrData, index, arrPosition);
                    index += 2;
                    break;

                // Function with variable number of operands
                case 0x22:
                case 0x42:
                case 0x62:
                    index++;
                    // Four bytes in all: the token byte and three more handed to
                    // WriteVariableFunction.
                    WriteVariableFunction(arrData, index, arrPosition);
                    index += 3;
                    break;

                // Name
                case 0x23:
                case 0x43:
                case 0x63:
                    arrPosition.Add(output.Length);
                    index++;
                    // Appends straight into output. The token takes five bytes.
                    AppendCellReference(output, arrData, index);
                    index += 4;
                    break;

                /* reference */
                case 0x24:
                case 0x44:
                case 0x64:
                    arrPosition.Add(output.Length);
                    index++;
                    // Five bytes: the token byte and four read by ReadCellReference.
                    output.Append(ReadCellReference(arrData, index));
                    index += 4;
                    break;

                // ref area
                case 0x25:
                case 0x45:
                case 0x65:
                    arrPosition.Add(output.Length);
                    index++;
                    // Nine bytes: the token byte and eight read by ReadReferenceText with the
                    // caller's isRelative.
                    output.Append(ReadReferenceText(arrData, index, rowIndex, columnIndex, isRelative));
                    index += 8;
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
                    // These tokens take seven bytes, counting the token byte. They add no text and
                    // no offset, so operators see no operand for them.
                    index += 7;
                    break;

                case 0x29:
                case 0x49:
                case 0x69:
                    // Three bytes skipped with no output.
                    index += 3;
                    break;

                case 0x2a:
                case 0x4a:
                case 0x6a:
                    arrPosition.Add(output.Length);
                    // Appends text from RecordTableEnumerator.b as an operand without reading the
                    // four bytes that follow the token byte.
                    output.Append(RecordTableEnumerator.b("", stringKey));
                    index += 5;
                    break;

                case 0x2b:
                case 0x4b:
                case 0x6b:
                    arrPosition.Add(output.Length);
                    // Same as above, skipping the eight bytes after the token byte.
                    output.Append(RecordTableEnumerator.b("", stringKey));
                    index += 9;
                    break;

                case 0x2c:
                case 0x4c:
                case 0x6c:
                    arrPosition.Add(output.Length);
                    index++;
                    // ReadAreaReference reads the four bytes here and gets the caller's row and
                    // column.
                    output.Append(ReadAreaReference(arrData, index, rowIndex, columnIndex));
                    index += 4;
                    break;

                case 0x2d:
                case 0x4d:
                case 0x6d:
                    arrPosition.Add(output.Length);
                    index++;
                    // Unlike the ref area case above, isRelative is always true here.
                    output.Append(ReadReferenceText(arrData, index, rowIndex, columnIndex, true));
                    index += 8;
                    break;

                // External name
                case 0x39:
                case 0x59:
                case 0x79:
                    arrPosition.Add(output.Length);
                    index++;
                    // Layout after the token byte: a two-byte extern index, a two-byte name index,
                    // then two bytes that are skipped; seven bytes in all.
                    externIndex = BitConverter.ToUInt16(arrData, index);
                    bookIndex = recordStore.GetExternSheets().GetBookIndex(externIndex);
                    book = null;
                    // A book is used only when the external book list exists, bookIndex is in
                    // range and the book is not local. Otherwise the name is looked up among this
                    // workbook's defined names.
                    if (recordStore.GetExternalBooks() != null && bookIndex < recordStore.GetExternalBooks().Count)
                    {
                        book = recordStore.GetExternalBooks().GetBook(bookIndex);
                        if (book.IsLocal())
                        {
                            book = null;
                        }
                    }
                    index += 2;
                    nameIndex = BitConverter.ToUInt16(arrData, index);

                    if (book == null)
                    {
                        // nameIndex is 1-based here and in the Children lookups below.
                        definedName = recordStore.GetDefinedNames().GetName(nameIndex - 1);
                        // Sheet index 0 writes the name with no sheet prefix. Any other value is
                        // 1-based, so 2 reads GetSheet(1).
                        if (definedName.GetSheetIndex() != 0)
                        {
                            sheetName = recordStore.GetSheet(definedName.GetSheetIndex() - 1).GetName();
                            // The sheet name is wrapped when it contains any of three substrings,
                            // is a reserved name, or matches a function name.
                            if (sheetName.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1
                                || sheetName.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1
                                || sheetName.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1
                                || NameValidator.IsReservedName(sheetName)
                                || FunctionValidator.IsFunctionName(sheetName))
                            {
                                sheetName = RecordTableEnumerator.b("", stringKey) + sheetName + RecordTableEnumerator.b("", stringKey);
                            }
                            output.Append(sheetName + RecordTableEnumerator.b("", stringKey) + definedName.GetName());
                        }
                        else
                        {
                            output.Append(definedName.GetName());
                        }
                    }
                    else if (book.IsAbsolute())
                    {
                        // For absolute books only the child's upper-cased name is written, without
                        // book or sheet text.
                        sheetReference = (SheetReference)book.Children()[nameIndex - 1];
                        output.Append(sheetReference.GetName().ToUpper());
                    }
                    else if (book.Kind() != TokenKind2.Workbook)
                    {
                        // Among non-workbook kinds only Link books are rendered. Any other kind
                        // makes the method return null, discarding the text built so far.
                        if (book.Kind() != TokenKind2.Link)
                        {
                            return null;
                        }

                        // parseState 1 writes this book's externSheetNames entry in brackets.
                        // Other states write the application and topic split from the book
                        // definition, joined by text from RecordTableEnumerator.b.
                        if (parseState != 1)
                        {
                            book.SplitDefinition(out application, out topic);
                            output.Append(application);
                            output.Append(RecordTableEnumerator.b("", stringKey));
                            output.Append(topic);
                        }
                        else
                        {
                            output.Append('[');
                            output.Append(externSheetNames[bookIndex]);
                            output.Append(']');
                        }

                        output.Append(RecordTableEnumerator.b("", stringKey));
                        // After a separator, the child name is upper-cased and wrapped in single
                        // quotes.
                        sheetReference = (SheetReference)book.Children()[nameIndex - 1];
                        output.Append('\'');
                        output.Append(sheetReference.GetName().ToUpper());
                        output.Append('\'');
                    }
                    else
                    {
                        bookName = null;
                        // bookName comes from the book's parts at the extern entry's first sheet
                        // index. It stays null when there are no parts or the index is out of
                        // range, which drops it from the output below.
                        if (book.Parts() != null)
                        {
                            partIndex = recordStore.GetExternSheets().GetFirstSheetIndex(externIndex);
                            if (partIndex >= 0 && partIndex < book.Parts().Length)
                            {
                                bookName = book.Parts()[partIndex];
                            }
                        }

                        // parseState 1 gives [entry]part, quoted when NameValidator says the part
                        // needs quoting. Other states give 'SheetName', or '[SheetName]part' when
                        // a part was found.
                        if (parseState == 1)
                        {
                            bool quoted = bookName != null && NameValidator.RequiresQuoting(bookName);
                            if (quoted)
                            {
                                output.Append('\'');
                            }
                            output.Append('[');
                            output.Append(externSheetNames[bookIndex]);
                            output.Append(']');
                            if (bookName != null)
                            {
                                output.Append(bookName);
                            }
                            if (quoted)
                            {
                                output.Append('\'');
                            }
                        }
                        else
                        {
                            output.Append('\'');
                            if (bookName != null)
                            {
                                output.Append('[');
                            }
                            output.Append(book.SheetName());
                            if (bookName != null)
                            {
                                output.Append(']');
                                output.Append(bookName);
                            }
                            output.Append('\'');
                        }

                        output.Append(RecordTableEnumerator.b("", stringKey));
                        sheetReference = (SheetReference)book.Children()[nameIndex - 1];
                        output.Append(sheetReference.GetName().ToUpper());
                    }
                    // Skips the name index and the two bytes after it.
                    index += 4;
                    break;

                // 3D ref
                case 0x3a:
                case 0x5a:
                case 0x7a:
                    arrPosition.Add(output.Length);
                    index++;
                    externIndex = BitConverter.ToUInt16(arrData, index);
                    // ReadSheetPrefix builds the sheet text from the extern index and the class
                    // fields.
                    sheetText = ArrayReader.ReadSheetPrefix(externIndex, recordStore, parseState, externSheetNames);
                    output.Append(sheetText);
                    output.Append('!');
                    // A prefix starting with '#' leaves the reference unread: its four bytes are
                    // skipped along with the extern index, and only the prefix and '!' are
                    // written. Either way the token takes seven bytes.
                    if (sheetText[0] == '#')
                    {
                        index += 6;
                    }
                    else
                    {
                        index += 2;
                        // isRelative picks the area reader rather than the cell reader for the
                        // four reference bytes.
                        if (isRelative)
                        {
                            output.Append(ReadAreaReference(arrData, index, rowIndex, columnIndex));
                        }
                        else
                        {
                            output.Append(ReadCellReference(arrData, index));
                        }
                        index += 4;
                    }
                    break;

                // 3D area
                case 0x3b:
                case 0x5b:
                case 0x7b:
                    arrPosition.Add(output.Length);
                    index++;
                    externIndex = BitConverter.ToUInt16(arrData, index);
                    sheetText = ArrayReader.ReadSheetPrefix(externIndex, recordStore, parseState, externSheetNames);
                    output.Append(sheetText);
                    output.Append('!');
                    // Eleven bytes either way: the token byte, the two-byte extern index and eight
                    // reference bytes, which are read only when the prefix does not start with
                    // '#'.
                    if (sheetText[0] == '#')
                    {
                        index += 10;
                    }
                    else
                    {
                        index += 2;
                        output.Append(ReadReferenceText(arrData, index, rowIndex, columnIndex, isRelative));
                        index += 8;
                    }
                    break;

                case 0x3c:
                case 0x5c:
                case 0x7c:
                    arrPosition.Add(output.Length);
                    index++;
                    externIndex = BitConverter.ToUInt16(arrData, index);
                    sheetText = ArrayReader.ReadSheetPrefix(externIndex, recordStore, parseState, externSheetNames);
                    output.Append(sheetText);
                    // These tokens never read their reference bytes. A '#' prefix gets '!' and any
                    // other prefix gets text from RecordTableEnumerator.b; seven bytes in all.
                    if (sheetText[0] == '#')
                    {
                        output.Append('!');
                    }
                    else
                    {
                        output.Append(RecordTableEnumerator.b("", stringKey));
                    }
                    index += 6;
                    break;

                case 0x3d:
                case 0x5d:
                case 0x7d:
                    arrPosition.Add(output.Length);
                    index++;
                    externIndex = BitConverter.ToUInt16(arrData, index);
                    sheetText = ArrayReader.ReadSheetPrefix(externIndex, recordStore, parseState, externSheetNames);
                    output.Append(sheetText);
                    if (sheetText[0] == '#')
                    {
                        output.Append('!');
                    }
                    else
                    {
                        output.Append(RecordTableEnumerator.b("", stringKey));
                    }
                    // Same as above, with eleven bytes in all.
                    index += 10;
                    break;

                default:
                    // An unhandled token abandons the formula and returns null.
                    return null;
            }
        }
        // Added after the loop so the offsets on the stack stay valid while tokens are processed.
        output.Insert(0, '=');

        arrPosition = null;

        return output.ToString();
    }
    #endregion
}
