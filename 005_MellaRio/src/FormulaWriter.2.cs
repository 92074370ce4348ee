/*
 * Turns a byte stream of formula tokens into formula text. It reads one code byte at a time,
 * writes operands into a shared StringBuilder, and keeps a stack of the text positions where
 * operands begin. Operand codes push their start position and append text. Operator codes pop the
 * last operand's start and insert the operator there, so infix text builds up from tokens that put
 * operators after their operands. Name and external reference codes resolve books, sheets and
 * names through tokenStack and indexMap, and several helpers in the class read their own token
 * bytes. An unknown code or an unsupported external book mode returns null; otherwise the text is
 * returned with a leading '='.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// Writer of formula text from the parsed tokens of a formula record.
/// </summary>
internal partial class FormulaWriter
{
    /// <summary>
    /// This method converts parsed formula tokens to formula text.
    /// </summary>
    /// <param name="startIndex">Start index of the tokens, or -1 when the length is stored at the start of the data.</param>
    /// <param name="formulaDataLength">Length of the tokens, or -1 when it is not known.</param>
    /// <param name="data">Formula in byte array will parse.</param>
    /// <param name="rowReference">Cell row reference.</param>
    /// <param name="columnReference">Cell column reference.</param>
    /// <param name="hasRelativeDefinedName">If true, references to other sheets are written relative to the cell.</param>
    /// <returns>The formula text, or null when a token is not supported.</returns>
    internal string ConvertFormula(int startIndex, int formulaDataLength, byte[] data, int rowReference, int columnReference, bool hasRelativeDefinedName)
    {
        // The same key value is passed unchanged to every RecordTableEnumerator.b call in this
        // method.
        int stringKey = 9;
        // iIndex is the read cursor into data. Each case must advance it by exactly the size of
        // its token; otherwise the next iteration reads a code byte from the middle of an operand.
        int iIndex = startIndex;
        // End bound of the token loop; every branch of the setup below assigns it again.
        int sizeOfArrays = data.Length;
        int operandStart;
        int externIndex;
        string referenceText;
        double doubleValue;
        ushort shortValue;
        ArrayList indexes;
        byte code;

        // There are three setup modes: a start index with unknown length, a length prefix at the
        // start of data (startIndex -1), or an explicit start and length. spareCountA and position
        // are instance fields, so the values set here remain after the call returns.
        if (formulaDataLength == -1)
        {
            // With a real start but no length, tokens run from startIndex to the end of data and
            // both fields are reset to zero.
            if (iIndex != -1)
            {
                spareCountA = 0;
                position = 0;
                sizeOfArrays = data.Length;
            }
            else
            {
                // With a length prefix of 10, for example, tokens occupy bytes 4 to 13, so
                // sizeOfArrays is 14 and position is 4 + 10 + 4 = 18.
                iIndex = 4;
                spareCountA = BitConverter.ToInt32(data, 0);
                position = iIndex + spareCountA + 4;
                sizeOfArrays = iIndex + spareCountA;
            }
        }
        else
        {
            // With startIndex 20 and length 10, for example, the loop stops at 30 and position
            // becomes 34.
            spareCountA = formulaDataLength;
            position = iIndex + formulaDataLength + 4;
            sizeOfArrays = iIndex + formulaDataLength;
        }

        // formulaText is a field rebuilt on every call, so text from an earlier conversion never
        // leaks into this one; AppendSheetReference below writes into it directly.
        formulaText = new StringBuilder(256);
        // The stack holds boxed int positions in formulaText, one per pending operand; the top
        // entry is the start of the most recent operand.
        indexes = new ArrayList();
        while (iIndex < sizeOfArrays)
        {
            code = data[iIndex];
            switch (code)
            {
                // Each two-operand code pops the right operand's start and inserts its operator
                // there, between the two operands. For 1+2, two 0x1E tokens leave text "12" with
                // stack [0,1]; 0x03 inserts '+' at 1, giving "1+2" and stack [0].
                case 0x03:
                    operandStart = (int)indexes[indexes.Count - 1];
                    formulaText.Insert(operandStart, '+');
                    indexes.RemoveAt(indexes.Count - 1);
                    iIndex++;
                    break;
                case 0x04:
                    operandStart = (int)indexes[indexes.Count - 1];
                    formulaText.Insert(operandStart, '-');
                    indexes.RemoveAt(indexes.Count - 1);
                    iIndex++;
                    break;
                case 0x05:
                    operandStart = (int)indexes[indexes.Count - 1];
                    formulaText.Insert(operandStart, '*');
                    indexes.RemoveAt(indexes.Count - 1);
                    iIndex++;
                    break;
                case 0x06:
                    operandStart = (int)indexes[indexes.Count - 1];
                    formulaText.Insert(operandStart, '/');
                    indexes.RemoveAt(indexes.Count - 1);
                    iIndex++;
                    break;
                case 0x07:
                    operandStart = (int)indexes[indexes.Count - 1];
                    formulaText.Insert(operandStart, '^');
                    indexes.RemoveAt(indexes.Count - 1);
                    iIndex++;
                    break;
                case 0x08:
                    operandStart = (int)indexes[indexes.Count - 1];
                    formulaText.Insert(operandStart, '&');
                    indexes.RemoveAt(indexes.Count - 1);
                    iIndex++;
                    break;
                case 0x09:
                    operandStart = (int)indexes[indexes.Count - 1];
                    formulaText.Insert(operandStart, '<');
                    indexes.RemoveAt(indexes.Count - 1);
                    iIndex++;
                    break;
                // Same pop-and-insert rule as the codes above, except the inserted text comes from
                // RecordTableEnumerator.b instead of a single character.
                case 0x0A:
                    operandStart = (int)indexes[indexes.Count - 1];
                    formulaText.Insert(operandStart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    indexes.RemoveAt(indexes.Count - 1);
                    iIndex++;
                    break;
                case 0x0B:
                    operandStart = (int)indexes[indexes.Count - 1];
                    formulaText.Insert(operandStart, '=');
                    indexes.RemoveAt(indexes.Count - 1);
                    iIndex++;
                    break;
                case 0x0C:
                    operandStart = (int)indexes[indexes.Count - 1];
                    formulaText.Insert(operandStart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    indexes.RemoveAt(indexes.Count - 1);
                    iIndex++;
                    break;
                case 0x0D:
                    operandStart = (int)indexes[indexes.Count - 1];
                    formulaText.Insert(operandStart, '>');
                    indexes.RemoveAt(indexes.Count - 1);
                    iIndex++;
                    break;
                case 0x0E:
                    operandStart = (int)indexes[indexes.Count - 1];
                    formulaText.Insert(operandStart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    indexes.RemoveAt(indexes.Count - 1);
                    iIndex++;
                    break;
                case 0x0F:
                    operandStart = (int)indexes[indexes.Count - 1];
                    formulaText.Insert(operandStart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    indexes.RemoveAt(indexes.Count - 1);
                    iIndex++;
                    break;
                case 0x10:
                    operandStart = (int)indexes[indexes.Count - 1];
                    formulaText.Insert(operandStart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    indexes.RemoveAt(indexes.Count - 1);
                    iIndex++;
                    break;
                case 0x11:
                    operandStart = (int)indexes[indexes.Count - 1];
                    formulaText.Insert(operandStart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    indexes.RemoveAt(indexes.Count - 1);
                    iIndex++;
                    break;
                // This code and 0x13 insert text before the top operand without popping it. The
                // combined text still starts at the same position, so the stack entry stays valid.
                case 0x12:
                    operandStart = (int)indexes[indexes.Count - 1];
                    formulaText.Insert(operandStart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    iIndex++;
                    break;
                case 0x13:
                    operandStart = (int)indexes[indexes.Count - 1];
                    formulaText.Insert(operandStart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    iIndex++;
                    break;
                // Appends text after everything written so far and leaves the stack unchanged, so
                // the operand keeps its start position.
                case 0x14:
                    formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    iIndex++;
                    break;
                // Wraps the top operand by inserting text at its start and appending text at the
                // end. Its start position is unchanged, so it is not popped.
                case 0x15:
                    operandStart = (int)indexes[indexes.Count - 1];
                    formulaText.Insert(operandStart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    iIndex++;
                    break;
                // Pushes the current length without writing text. This acts as an empty operand,
                // so a later operator still has a start position to pop.
                case 0x16:
                    indexes.Add(formulaText.Length);
                    iIndex++;
                    break;
                // Token layout is the code byte, a 16-bit character count, then count UTF-16 code
                // units. The cursor moves past the code before the try, so the count is read at
                // iIndex.
                case 0x17:
                    try
                    {
                        iIndex++;
                        int charCount = BitConverter.ToUInt16(data, iIndex);
                        indexes.Add(formulaText.Length);
                        formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                        if (charCount > 0)
                        {
                            // Encoding.Unicode is little-endian UTF-16, so the text takes 2 *
                            // charCount bytes starting right after the count field.
                            string constValue = Encoding.Unicode.GetString(data, iIndex + 2, 2 * charCount);
                            constValue = constValue.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                            // When the rowIndex field equals 1, the text goes through
                            // CodeTranslator.Translate; otherwise it is appended as read.
                            if (rowIndex == 1)
                            {
                                formulaText.Append(CodeTranslator.Translate(constValue));
                            }
                            else
                            {
                                formulaText.Append(constValue);
                            }
                        }
                        formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                        // Skips the count field and the characters. With charCount 3 the cursor
                        // moves 8 bytes, so the whole token is 9 bytes including the code.
                        iIndex += 2 * charCount + 2;
                    }
                    catch
                    {
                        // Any exception in the block is rethrown as a FormulaException with
                        // GenericError, for example BitConverter or GetString reading past the end
                        // of data.
                        throw new FormulaException(ErrorCode3.GenericError, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    }
                    break;
                case 0x18:
                    // ReadOperand advances iIndex itself through the ref parameter, so this case
                    // adds nothing to the cursor. The start position is pushed before the returned
                    // text is appended.
                    string operandText = ReadOperand(data, ref iIndex, rowReference, columnReference);
                    indexes.Add(formulaText.Length);
                    formulaText.Append(operandText);
                    break;
                case 0x19:
                    // SkipExtendedToken receives the operand stack and returns the new cursor,
                    // which replaces iIndex completely.
                    iIndex++;
                    iIndex = SkipExtendedToken(data, iIndex, indexes);
                    break;
                // Two-byte token: the code and one value byte that CodeConverter.FormatByteKind
                // turns into text.
                case 0x1c:
                    indexes.Add(formulaText.Length);
                    iIndex++;
                    formulaText.Append(CodeConverter.FormatByteKind(data[iIndex]));
                    iIndex++;
                    break;
                // Two-byte token whose single flag byte selects between two texts: a nonzero byte
                // takes the first branch, zero takes the second.
                case 0x1d:
                    iIndex++;
                    indexes.Add(formulaText.Length);
                    if (data[iIndex] != 0)
                    {
                        formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    }
                    else
                    {
                        formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    }
                    iIndex++;
                    break;
                // Three-byte token holding an unsigned 16-bit integer, so values range from 0 to
                // 65535; it is written with invariant digits.
                case 0x1e:
                    shortValue = BitConverter.ToUInt16(data, iIndex + 1);
                    indexes.Add(formulaText.Length);
                    formulaText.Append(shortValue.ToString(CultureInfo.InvariantCulture));
                    iIndex += 3;
                    break;
                // Nine-byte token holding an 8-byte double. Values of 1e21 or more, and values
                // whose magnitude is at most 1e-21 (including 0), use invariant ToString. All
                // others, including large negatives such as -1e22, go through
                // NumberFormatter2.ParseDoubleValue.
                case 0x1f:
                    doubleValue = BitConverter.ToDouble(data, iIndex + 1);
                    indexes.Add(formulaText.Length);
                    if (doubleValue >= 1e+21 || Math.Abs(doubleValue) <= 1e-21)
                    {
                        formulaText.Append(doubleValue.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        formulaText.Append(NumberFormatter2.ParseDoubleValue(doubleValue));
                    }
                    iIndex += 9;
                    break;
                // The three codes in each group like this one differ only in bits 0x20, 0x40 and
                // 0x60 and share one handling. AppendArrayConstant gets the stack but not the
                // cursor, and the whole token counts as 15 bytes.
                case 0x20:
                case 0x40:
                case 0x60:
                    AppendArrayConstant(data, indexes);
                    iIndex += 15;
                    break;
                // RenderFormula reads from just after the code; together with that byte the token
                // is 3 bytes.
                case 0x21:
                case 0x41:
                case 0x61:
                    iIndex++;
                    RenderFormula(data, iIndex, indexes);
                    iIndex += 2;
                    break;
                // AppendRecordTokens reads from just after the code; the token is 4 bytes in
                // total.
                case 0x22:
                case 0x42:
                case 0x62:
                    iIndex++;
                    AppendRecordTokens(data, iIndex, indexes);
                    iIndex += 3;
                    break;
                // The start is pushed before AppendSheetReference writes into the builder it is
                // given; the token is 5 bytes in total.
                case 0x23:
                case 0x43:
                case 0x63:
                    indexes.Add(formulaText.Length);
                    iIndex++;
                    AppendSheetReference(formulaText, data, iIndex);
                    iIndex += 4;
                    break;
                // ReadNameText reads 6 bytes after the code, and its text becomes one operand.
                case 0x24:
                case 0x44:
                case 0x64:
                    indexes.Add(formulaText.Length);
                    iIndex++;
                    formulaText.Append(ReadNameText(data, iIndex));
                    iIndex += 6;
                    break;
                // ReadAreaText reads 12 bytes after the code, and its text becomes one operand.
                case 0x25:
                case 0x45:
                case 0x65:
                    indexes.Add(formulaText.Length);
                    iIndex++;
                    formulaText.Append(ReadAreaText(data, iIndex));
                    iIndex += 12;
                    break;
                // These codes and the next three groups are stepped over with no text written and
                // nothing pushed: 7-byte tokens here and for the next two groups.
                case 0x26:
                case 0x46:
                case 0x66:
                    iIndex += 7;
                    break;
                case 0x27:
                case 0x47:
                case 0x67:
                    iIndex += 7;
                    break;
                case 0x28:
                case 0x48:
                case 0x68:
                    iIndex += 7;
                    break;
                // Three-byte token, skipped without output.
                case 0x29:
                case 0x49:
                case 0x69:
                    iIndex += 3;
                    break;
                // Pushes a fixed text as an operand without reading the token's payload; the token
                // is 7 bytes.
                case 0x2A:
                case 0x4A:
                case 0x6A:
                    indexes.Add(formulaText.Length);
                    formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    iIndex += 7;
                    break;
                // Same as the group above but for a 13-byte token.
                case 0x2B:
                case 0x4B:
                case 0x6B:
                    indexes.Add(formulaText.Length);
                    formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    iIndex += 13;
                    break;
                // Unlike 0x24, the cell's row and column are passed to the helper along with the 6
                // bytes after the code.
                case 0x2C:
                case 0x4C:
                case 0x6C:
                    indexes.Add(formulaText.Length);
                    iIndex++;
                    formulaText.Append(ReadAbsoluteCellText(data, iIndex, rowReference, columnReference));
                    iIndex += 6;
                    break;
                // Area counterpart of 0x2C: 12 bytes after the code, also given the cell's row and
                // column.
                case 0x2D:
                case 0x4D:
                case 0x6D:
                    indexes.Add(formulaText.Length);
                    iIndex++;
                    formulaText.Append(ReadRelativeAreaText(data, iIndex, rowReference, columnReference));
                    iIndex += 12;
                    break;
                // Token layout is the code, a 16-bit extern sheet index, and a 16-bit one-based
                // name index. The final += 4 brings the token to 7 bytes.
                case 0x39:
                case 0x59:
                case 0x79:
                    {
                        indexes.Add(formulaText.Length);
                        iIndex++;
                        externIndex = BitConverter.ToUInt16(data, iIndex);
                        // The extern sheet index maps to a book index. An external book is used
                        // only if ExternalBooks exists and the index is in range. A book marked
                        // IsRelative is set back to null, so it is handled like a local name.
                        int bookIndex = tokenStack.ExternSheets.GetBookIndex(externIndex);
                        FilePath externalBook = null;
                        if (tokenStack.ExternalBooks != null && bookIndex < tokenStack.ExternalBooks.Count)
                        {
                            externalBook = tokenStack.ExternalBooks.GetBook(bookIndex);
                            if (externalBook.IsRelative)
                            {
                                externalBook = null;
                            }
                        }
                        iIndex += 2;
                        // nameIndex is one-based: every lookup below uses nameIndex - 1.
                        int nameIndex = BitConverter.ToUInt16(data, iIndex);

                        if (externalBook == null)
                        {
                            // Local defined name. A nonzero SheetIndex is one-based and makes the
                            // name sheet-qualified.
                            CellReference4 definedName = tokenStack.Names.GetName(nameIndex - 1);
                            if (definedName.SheetIndex != 0)
                            {
                                string sheetName = tokenStack.GetSheet(definedName.SheetIndex - 1).Name;
                                // The sheet name is wrapped when it contains any of three
                                // substrings, starts in a way NameValidator flags, or reads as a
                                // valid cell reference. Without this, a sheet name such as one
                                // that looks like a cell address would be misread.
                                if (sheetName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) != -1
                                    || sheetName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) != -1
                                    || sheetName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) != -1
                                    || NameValidator.HasSpecialStart(sheetName)
                                    || SpreadsheetRecordCodec.IsValidCellReference(sheetName))
                                {
                                    sheetName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                                }
                                formulaText.Append(sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + definedName.Name);
                            }
                            else
                            {
                                // For a name with no sheet index, the rowIndex field chooses the
                                // prefix. When it is 1, a fixed text is written; otherwise the
                                // document's file name is written, quoted if NeedsQuotes says so,
                                // and followed by '!'. Without a FullPath, only the bare name is
                                // written.
                                if (rowIndex == 1)
                                {
                                    formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                                }
                                else if (tokenStack.Document.FullPath != null)
                                {
                                    string fileName = PathUtil.GetFileName(tokenStack.Document.FullPath);
                                    if (NameValidator.NeedsQuotes(fileName))
                                    {
                                        formulaText.Append('\'');
                                        formulaText.Append(fileName);
                                        formulaText.Append('\'');
                                    }
                                    else
                                    {
                                        formulaText.Append(fileName);
                                    }
                                    formulaText.Append('!');
                                }
                                formulaText.Append(definedName.Name);
                            }
                        }
                        else if (externalBook.IsAbsolute)
                        {
                            // Absolute book: the entry is taken as an add-in name and written in
                            // upper case, with a prefix only when rowIndex is 1 and
                            // IsAddInFunction accepts it.
                            ExternalName addInName = (ExternalName)externalBook.Entries[nameIndex - 1];
                            if (rowIndex == 1 && FormulaToken2.IsAddInFunction(addInName.Name))
                            {
                                formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                            }
                            formulaText.Append(addInName.Name.ToUpper());
                        }
                        else if (externalBook.Mode == ValueKind6.External || externalBook.Mode == ValueKind6.Ole)
                        {
                            // The sheet name is used only when Segments exists and the first sheet
                            // index from the extern sheet is within its bounds; otherwise it stays
                            // null and only the book part is written.
                            string externSheetName = null;
                            if (externalBook.Segments != null)
                            {
                                int sheetIndex = tokenStack.ExternSheets.GetFirstSheetIndex(externIndex);
                                if (sheetIndex >= 0 && sheetIndex < externalBook.Segments.Length)
                                {
                                    externSheetName = externalBook.Segments[sheetIndex];
                                }
                            }

                            // When rowIndex is not 1, the book prefix is quoted. With prefix P and
                            // sheet S this gives 'P' without a sheet and '[P]S' with one.
                            if (rowIndex != 1)
                            {
                                formulaText.Append('\'');
                                if (externSheetName != null)
                                {
                                    formulaText.Append('[');
                                }
                                formulaText.Append(externalBook.Prefix);
                                if (externSheetName != null)
                                {
                                    formulaText.Append(']');
                                    formulaText.Append(externSheetName);
                                }
                                formulaText.Append('\'');
                            }
                            else
                            {
                                // When rowIndex is 1, the book is written as its indexMap entry in
                                // brackets, such as [n]S. Quotes are added only when a sheet name
                                // exists and NeedsBookQuotes accepts it.
                                bool quoteBook = externSheetName != null && NameValidator.NeedsBookQuotes(externSheetName);
                                if (quoteBook)
                                {
                                    formulaText.Append('\'');
                                }
                                formulaText.Append('[');
                                formulaText.Append(indexMap[bookIndex]);
                                formulaText.Append(']');
                                if (externSheetName != null)
                                {
                                    formulaText.Append(externSheetName);
                                }
                                if (quoteBook)
                                {
                                    formulaText.Append('\'');
                                }
                            }

                            // A separator follows the book part. The external name is then quoted
                            // only when it is non-null and NeedsQuotes accepts it.
                            formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                            ExternalName externalName = (ExternalName)externalBook.Entries[nameIndex - 1];
                            bool quoteName = externalName.Name != null && NameValidator.NeedsQuotes(externalName.Name);
                            if (quoteName)
                            {
                                formulaText.Append('\'');
                            }
                            formulaText.Append(externalName.Name);
                            if (quoteName)
                            {
                                formulaText.Append('\'');
                            }
                        }
                        else if (externalBook.Mode == ValueKind6.Dde)
                        {
                            // DDE book. When rowIndex is not 1, SplitPath supplies the application
                            // and topic, joined by a separator; otherwise the indexMap entry in
                            // brackets is written.
                            if (rowIndex != 1)
                            {
                                string application;
                                string topic;
                                externalBook.SplitPath(out application, out topic);
                                formulaText.Append(application);
                                formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                                formulaText.Append(topic);
                            }
                            else
                            {
                                formulaText.Append('[');
                                formulaText.Append(indexMap[bookIndex]);
                                formulaText.Append(']');
                            }
                            formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                            // The DDE entry name is always written in upper case between single
                            // quotes.
                            ExternalName ddeName = (ExternalName)externalBook.Entries[nameIndex - 1];
                            formulaText.Append('\'');
                            formulaText.Append(ddeName.Name.ToUpper());
                            formulaText.Append('\'');
                        }
                        else
                        {
                            // Any other book mode abandons the whole conversion with null, leaving
                            // the partly built text in formulaText.
                            return null;
                        }
                        // Skips both 16-bit indexes after the extern field was passed, for 7 bytes
                        // in total.
                        iIndex += 4;
                        break;
                    }
                // Layout is the code, a 16-bit extern sheet index, then 6 cell bytes. Both
                // branches move 8 bytes past the code, so the next token is found either way.
                case 0x3A:
                case 0x5A:
                case 0x7A:
                    indexes.Add(formulaText.Length);
                    iIndex++;
                    externIndex = BitConverter.ToUInt16(data, iIndex);
                    // BuildReference gets the rowIndex field and indexMap, so the prefix follows
                    // the same rowIndex rule as the name case above.
                    referenceText = ValueCodec.BuildReference(externIndex, tokenStack, rowIndex, indexMap);
                    formulaText.Append(referenceText);
                    formulaText.Append('!');
                    // When the prefix text starts with '#', no cell part is written and the
                    // remaining bytes are skipped.
                    if (referenceText.Length != 0 && referenceText[0] == '#')
                    {
                        iIndex += 8;
                    }
                    else
                    {
                        iIndex += 2;
                        // hasRelativeDefinedName decides whether the 6 bytes are read by
                        // ReadNameText or by ReadAbsoluteCellText with the cell's row and column.
                        if (!hasRelativeDefinedName)
                        {
                            formulaText.Append(ReadNameText(data, iIndex));
                        }
                        else
                        {
                            formulaText.Append(ReadAbsoluteCellText(data, iIndex, rowReference, columnReference));
                        }
                        iIndex += 6;
                    }
                    break;
                // Area form of 0x3A: both branches move 14 bytes past the code, and with a '#'
                // prefix the 12 area bytes are not read.
                case 0x3B:
                case 0x5B:
                case 0x7B:
                    indexes.Add(formulaText.Length);
                    iIndex++;
                    externIndex = BitConverter.ToUInt16(data, iIndex);
                    referenceText = ValueCodec.BuildReference(externIndex, tokenStack, rowIndex, indexMap);
                    formulaText.Append(referenceText);
                    formulaText.Append('!');
                    if (referenceText.Length != 0 && referenceText[0] == '#')
                    {
                        iIndex += 14;
                    }
                    else
                    {
                        iIndex += 2;
                        formulaText.Append(ReadAreaText(data, iIndex));
                        iIndex += 12;
                    }
                    break;
                // Writes only the sheet prefix and a suffix: '!' after a '#' prefix, a fixed text
                // otherwise. The 6 cell bytes are skipped unread.
                case 0x3C:
                case 0x5C:
                case 0x7C:
                    indexes.Add(formulaText.Length);
                    iIndex++;
                    externIndex = BitConverter.ToUInt16(data, iIndex);
                    referenceText = ValueCodec.BuildReference(externIndex, tokenStack, rowIndex, indexMap);
                    formulaText.Append(referenceText);
                    if (referenceText[0] == '#')
                    {
                        formulaText.Append('!');
                    }
                    else
                    {
                        formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    }
                    iIndex += 8;
                    break;
                // Area form of 0x3C: the prefix and suffix are written the same way, and 14 bytes
                // after the code are skipped.
                case 0x3D:
                case 0x5D:
                case 0x7D:
                    indexes.Add(formulaText.Length);
                    iIndex++;
                    externIndex = BitConverter.ToUInt16(data, iIndex);
                    referenceText = ValueCodec.BuildReference(externIndex, tokenStack, rowIndex, indexMap);
                    formulaText.Append(referenceText);
                    if (referenceText[0] == '#')
                    {
                        formulaText.Append('!');
                    }
                    else
                    {
                        formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    }
                    iIndex += 14;
                    break;
                // Any code not listed stops the conversion and returns null instead of guessing a
                // token size.
                default:
                    return null;
            }
        }

        // '=' is added only after the loop. Inserting it earlier would shift every position
        // already on the stack by one.
        formulaText.Insert(0, '=');
        return formulaText.ToString();
    }
}
