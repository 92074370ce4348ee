/*
 * Turns a formula's binary token stream into text. Tokens are scanned left to right and each
 * token's text is appended to one shared builder. Operand tokens record where their text starts in
 * a position list, and operator tokens use the latest recorded position to put their symbol in
 * front of the last operand, so postfix token order becomes infix text. Names and references are
 * resolved through the workbook, a leading '=' is added at the end, and a token without a case
 * makes the whole decode return null.
 */
using System.Globalization;
using System;
using System.Text;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Decodes binary formula tokens into formula text.
/// </summary>
internal partial class FormulaDecoder2
{
    #region Fields

    /// <summary>
    /// Holds the formula text being built. DecodeFormula clears it on entry, so calls on one
    /// instance must not overlap.
    /// </summary>
    private StringBuilder m_formula;
    /// <summary>
    /// Supplies the external names, the external sheet table and the external books that name
    /// tokens are resolved against.
    /// </summary>
    private Workbook2 m_book;

    /// <summary>
    /// Length of the token data of the current formula.
    /// </summary>
    private int m_nCCE;

    /// <summary>
    /// Offset of the additional data that follows the tokens.
    /// </summary>
    private int m_nExtraOffset;

    /// <summary>
    /// When true, cell, area and sheet-qualified reference tokens are wrapped in extra delimiters,
    /// and the sheet-qualified ones close with ']'. When false, the bare reference text is
    /// appended.
    /// </summary>
    internal bool UseStructuredTokens = true;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Creates an instance that decodes formulas of the given workbook.
    /// </summary>
    internal FormulaDecoder2(Workbook2 book)
    {
        this.m_formula = new StringBuilder();
        this.m_book = book;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Appends the name of the external entry whose one-based index is stored at the given position.
    /// </summary>
    private void nameX(byte[] data, int index)
    {
        // The stored index is one-based, so a stored 3 selects cache entry 2.
        int pos = (int)BitConverter.ToUInt16(data, index) - 1;

        m_formula.Append(m_book.ExternNames().ExternCache(pos).Name());
    }

    /// <summary>
    /// Decodes the formula whose tokens start at the given index.
    /// </summary>
    /// <returns>The formula text, or null if a token is not supported.</returns>
    internal string DecodeFormula(int index, byte[] data, int row, int column, bool needSpacePtg)
    {
        // A length of -1 takes the end from a leading length field when index is -1; otherwise the
        // whole rest of the array is decoded.
        return DecodeFormula(index, -1, data, row, column, needSpacePtg);
    }

    /// <summary>
    /// Decodes the formula whose tokens start at the given index.
    /// </summary>
    /// <param name="index">Index of first token, or -1 if the data starts with the token length.</param>
    /// <param name="length">Length of the token data, or -1 to decode up to the end of the data.</param>
    /// <returns>The formula text, or null if a token is not supported.</returns>
    internal string DecodeFormula(int index, int length, byte[] data, int row, int column, bool needSpacePtg)
    {
        int end = data.Length;
        string text;
        bool isExternal;
        ArrayList list;

        // With an explicit length, the tokens run from index up to index+length and the extra data
        // is taken to start four bytes after them. For example, index 6 and length 10 give end 16
        // and extra offset 20.
        if (length != -1)
        {
            m_nCCE = length;
            m_nExtraOffset = index + length + 4;
            end = index + length;
        }
        else if (index == -1)
        {
            // The first four bytes hold the token length, so tokens start at 4. A stored 10 gives
            // end 14 and extra offset 18.
            index = 4;
            m_nCCE = BitConverter.ToInt32(data, 0);
            m_nExtraOffset = index + m_nCCE + 4;
            end = index + m_nCCE;
        }
        else
        {
            // Without a known length, the extra offset stays zero until an array token sets it.
            m_nCCE = 0;
            m_nExtraOffset = 0;
        }

        // The builder must be emptied because the same instance is reused between formulas.
        m_formula.Remove(0, m_formula.Length);
        text = null;
        isExternal = false;
        // Each entry is the boxed start position, in the builder, of an operand that no operator
        // has combined yet.
        list = new ArrayList();

        while (index < end)
        {
            switch (data[index])
            {
                // Binary operators insert their symbol before the last operand and drop it from
                // the list, so the combined expression starts at the previous operand's position.
                // For the tokens 1, 2 and 0x03, the text "12" becomes "1+2" and the list shrinks
                // from [0,1] to [0].
                case 0x03:
                    InsertBeforeOperand(list, "+", true);
                    index++;
                    break;

                case 0x04:
                    InsertBeforeOperand(list, "-", true);
                    index++;
                    break;

                case 0x05:
                    InsertBeforeOperand(list, "*", true);
                    index++;
                    break;

                case 0x06:
                    InsertBeforeOperand(list, "/", true);
                    index++;
                    break;

                case 0x07:
                    InsertBeforeOperand(list, "^", true);
                    index++;
                    break;

                case 0x08:
                    InsertBeforeOperand(list, "&", true);
                    index++;
                    break;

                case 0x09:
                    InsertBeforeOperand(list, "<", true);
                    index++;
                    break;

                case 0x0A:
                    InsertBeforeOperand(list, RecordTableEnumerator.b("", 12), true);
                    index++;
                    break;

                case 0x0B:
                    InsertBeforeOperand(list, "=", true);
                    index++;
                    break;

                case 0x0C:
                    InsertBeforeOperand(list, RecordTableEnumerator.b("", 12), true);
                    index++;
                    break;

                case 0x0D:
                    InsertBeforeOperand(list, ">", true);
                    index++;
                    break;

                case 0x0E:
                    InsertBeforeOperand(list, RecordTableEnumerator.b("", 12), true);
                    index++;
                    break;

                case 0x0F:
                    InsertBeforeOperand(list, RecordTableEnumerator.b("", 12), true);
                    index++;
                    break;

                case 0x10:
                    InsertBeforeOperand(list, RecordTableEnumerator.b("", 12), true);
                    index++;
                    break;

                case 0x11:
                    InsertBeforeOperand(list, RecordTableEnumerator.b("", 12), true);
                    index++;
                    break;

                case 0x12:
                    // These operators prefix the last operand without consuming it, so the result
                    // still starts where that operand did.
                    InsertBeforeOperand(list, RecordTableEnumerator.b("", 12), false);
                    index++;
                    break;

                case 0x13:
                    InsertBeforeOperand(list, RecordTableEnumerator.b("", 12), false);
                    index++;
                    break;

                case 0x14:
                    // This text is appended after everything built so far and records no position.
                    m_formula.Append(RecordTableEnumerator.b("", 12));
                    index++;
                    break;

                case 0x15:
                    // Text goes both before the last operand and at the end, enclosing the text
                    // from that operand's position onward while its start position stays in the
                    // list.
                    InsertBeforeOperand(list, RecordTableEnumerator.b("", 12), false);
                    m_formula.Append(RecordTableEnumerator.b("", 12));
                    index++;
                    break;

                case 0x16:
                    // Records an operand position without writing any text.
                    list.Add(m_formula.Length);
                    index++;
                    break;

                case 0x17:
                    index++;
                    // The literal length counts UTF-16 characters, so the literal occupies twice
                    // as many bytes. A length of 3 reads 6 bytes after the 2-byte field and moves
                    // index 8 past it.
                    int len = BitConverter.ToUInt16(data, index);
                    if (len != 0)
                    {
                        text = Encoding.Unicode.GetString(data, index + 2, 2 * len);
                        // Each occurrence of one text is replaced by another before the literal is
                        // written between its delimiters.
                        text = text.Replace(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
                    }
                    index += 2 * len + 2;
                    // The recorded position lies before the opening delimiter, so an operator
                    // placed in front lands outside the literal. An empty literal still writes
                    // both delimiters.
                    list.Add(m_formula.Length);
                    m_formula.Append(RecordTableEnumerator.b("", 12));
                    if (len != 0)
                    {
                        m_formula.Append(text);
                    }
                    m_formula.Append(RecordTableEnumerator.b("", 12));
                    break;

                case 0x19:
                    index++;
                    // SkipTokenSegment receives the operand list and advances index itself through
                    // this token's data.
                    SkipTokenSegment(data, ref index, list);
                    break;

                case 0x1c:
                    list.Add(m_formula.Length);
                    index++;
                    // The single byte after the token code is formatted by
                    // CodeConverter.FormatByteKind, so the token spans two bytes.
                    m_formula.Append(CodeConverter.FormatByteKind(data[index]));
                    index++;
                    break;

                case 0x1d:
                    index++;
                    list.Add(m_formula.Length);
                    // A nonzero flag byte selects the first text and zero selects the second. The
                    // token spans two bytes.
                    if (data[index] != 0)
                    {
                        m_formula.Append(RecordTableEnumerator.b("", 12));
                    }
                    else
                    {
                        m_formula.Append(RecordTableEnumerator.b("", 12));
                    }
                    index++;
                    break;

                case 0x1e:
                    // A 16-bit unsigned integer follows the token code and is written with the
                    // invariant culture, so the digits do not depend on the current culture. The
                    // token spans three bytes.
                    ushort ui = BitConverter.ToUInt16(data, index + 1);
                    list.Add(m_formula.Length);
                    m_formula.Append(ui.ToString(CultureInfo.InvariantCulture));
                    index += 3;
                    break;

                case 0x1f:
                    double d = BitConverter.ToDouble(data, index + 1);
                    list.Add(m_formula.Length);
                    // Values of 1e21 or more, and values whose magnitude is at most 1e-21,
                    // including zero, use the default invariant text, so 0 becomes "0". All other
                    // values go through the format string.
                    if (d >= 1e+21 || Math.Abs(d) <= 1e-21)
                    {
                        m_formula.Append(d.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        m_formula.Append(d.ToString(RecordTableEnumerator.b("", 12), CultureInfo.InvariantCulture));
                    }
                    // One token byte plus eight bytes of double.
                    index += 9;
                    break;

                case 0x20:
                case 0x40:
                case 0x60:
                    // When DecodeFormula had no token length, the extra offset is still zero and
                    // is set here to four bytes past this token. The array token itself spans
                    // eight bytes.
                    if (m_nExtraOffset == 0)
                    {
                        m_nExtraOffset = index + 4;
                    }
                    WriteArrayRecord(data, list);
                    index += 8;
                    break;

                case 0x21:
                case 0x41:
                case 0x61:
                    index++;
                    // WriteFormulaTokens2 reads from the byte after the token code. The token
                    // spans three bytes in all.
                    WriteFormulaTokens2(data, index, list);
                    index += 2;
                    break;

                case 0x22:
                case 0x42:
                case 0x62:
                    index++;
                    // WriteFormulaTokens reads from the byte after the token code. The token spans
                    // four bytes in all.
                    WriteFormulaTokens(data, index, list);
                    index += 3;
                    break;

                case 0x23:
                case 0x43:
                case 0x63:
                    list.Add(m_formula.Length);
                    index++;
                    // nameX reads the one-based 16-bit index. The token spans five bytes.
                    nameX(data, index);
                    index += 4;
                    break;

                case 0x24:
                case 0x44:
                case 0x64:
                    list.Add(m_formula.Length);
                    index++;
                    if (UseStructuredTokens)
                    {
                        // The token spans seven bytes: the code byte plus six bytes read by
                        // FormatNameReference.
                        m_formula.Append(RecordTableEnumerator.b("", 12) + FormatNameReference(data, index) + RecordTableEnumerator.b("", 12));
                    }
                    else
                    {
                        m_formula.Append(FormatNameReference(data, index));
                    }
                    index += 6;
                    break;

                case 0x25:
                case 0x45:
                case 0x65:
                    list.Add(m_formula.Length);
                    index++;
                    if (UseStructuredTokens)
                    {
                        // The reference is resolved against the formula's row and column. The
                        // token spans thirteen bytes.
                        m_formula.Append(RecordTableEnumerator.b("", 12) + FormatRelativeAreaReference(data, index, row, column) + RecordTableEnumerator.b("", 12));
                    }
                    else
                    {
                        m_formula.Append(FormatRelativeAreaReference(data, index, row, column));
                    }
                    index += 12;
                    break;

                case 0x26:
                case 0x46:
                case 0x66:
                    // These seven-byte tokens are skipped whole, without writing text or recording
                    // a position.
                    index += 7;
                    break;

                case 0x29:
                case 0x49:
                case 0x69:
                    // These three-byte tokens are skipped without output.
                    index += 3;
                    break;

                case 0x2a:
                case 0x4a:
                case 0x6a:
                    // Writes a fixed text for this seven-byte token instead of decoding its
                    // contents.
                    list.Add(m_formula.Length);
                    if (UseStructuredTokens)
                    {
                        m_formula.Append(RecordTableEnumerator.b("", 12));
                    }
                    else
                    {
                        m_formula.Append(RecordTableEnumerator.b("", 12));
                    }
                    index += 7;
                    break;

                case 0x2b:
                case 0x4b:
                case 0x6b:
                    // Writes a fixed text for this thirteen-byte token instead of decoding its
                    // contents.
                    list.Add(m_formula.Length);
                    if (UseStructuredTokens)
                    {
                        m_formula.Append(RecordTableEnumerator.b("", 12));
                    }
                    else
                    {
                        m_formula.Append(RecordTableEnumerator.b("", 12));
                    }
                    index += 13;
                    break;

                case 0x2c:
                case 0x4c:
                case 0x6c:
                    list.Add(m_formula.Length);
                    index++;
                    if (UseStructuredTokens)
                    {
                        // FormatCellRange gets the row and column for relative parts. The token
                        // spans seven bytes.
                        m_formula.Append(RecordTableEnumerator.b("", 12) + FormatCellRange(data, index, row, column) + RecordTableEnumerator.b("", 12));
                    }
                    else
                    {
                        m_formula.Append(FormatCellRange(data, index, row, column));
                    }
                    index += 6;
                    break;

                case 0x2d:
                case 0x4d:
                case 0x6d:
                    list.Add(m_formula.Length);
                    index++;
                    if (UseStructuredTokens)
                    {
                        // FormatAreaReference gets the row and column. The token spans thirteen
                        // bytes.
                        m_formula.Append(RecordTableEnumerator.b("", 12) + FormatAreaReference(data, index, row, column) + RecordTableEnumerator.b("", 12));
                    }
                    else
                    {
                        m_formula.Append(FormatAreaReference(data, index, row, column));
                    }
                    index += 12;
                    break;

                case 0x39:
                case 0x59:
                case 0x79:
                    list.Add(m_formula.Length);
                    index++;
                    int xtiIndex = BitConverter.ToUInt16(data, index);
                    // The 16-bit sheet table index is mapped to an external book index. A book is
                    // looked up only when the book list exists and the index falls within it.
                    int bookIndex = m_book.ExternSheet().GetBookIndex(xtiIndex);
                    FilePath book = null;
                    if (m_book.ExternalBooks() != null && bookIndex < m_book.ExternalBooks().Count)
                    {
                        book = m_book.ExternalBooks().GetBook(bookIndex);
                        if (book.IsRelative())
                        {
                            // A relative book counts as no book, so the name comes from the
                            // workbook's own external name cache instead.
                            book = null;
                        }
                    }
                    index += 2;
                    int sref = BitConverter.ToUInt16(data, index);
                    if (book != null)
                    {
                        if (!book.IsAbsolute())
                        {
                            // A book that is not relative and not absolute stops the decode, and
                            // the whole formula becomes null.
                            return null;
                        }
                        // The name index is one-based, so a stored 1 is entry 0. Names taken from
                        // a book are upper-cased.
                        ExternalName externalName = (ExternalName)book.Entries()[sref - 1];
                        m_formula.Append(externalName.Name().ToUpper());
                    }
                    else
                    {
                        CellReference4 name = m_book.ExternNames().ExternCache(sref - 1);
                        m_formula.Append(name.Name());
                    }
                    // The token spans seven bytes: the code, a 2-byte sheet index, a 2-byte name
                    // index and two further bytes.
                    index += 4;
                    break;

                case 0x3a:
                case 0x5a:
                case 0x7a:
                    list.Add(m_formula.Length);
                    index++;
                    if (UseStructuredTokens)
                    {
                        m_formula.Append(RecordTableEnumerator.b("", 12));
                    }
                    // ResolveSheetReference reads the 16-bit sheet index and reports whether it
                    // points outside the workbook. An external sheet gets a fixed text, and its
                    // reference bytes are skipped without being decoded.
                    text = ResolveSheetReference(data, index, out isExternal);
                    if (isExternal)
                    {
                        index += 2;
                        m_formula.Append(RecordTableEnumerator.b("", 12));
                    }
                    else
                    {
                        // A local sheet is written as the sheet text, a dot and the name
                        // reference. The token spans nine bytes.
                        m_formula.Append(text);
                        m_formula.Append('.');
                        index += 2;
                        m_formula.Append(FormatNameReference(data, index));
                    }
                    if (UseStructuredTokens)
                    {
                        m_formula.Append(']');
                    }
                    index += 6;
                    break;

                case 0x3b:
                case 0x5b:
                case 0x7b:
                    list.Add(m_formula.Length);
                    index++;
                    if (UseStructuredTokens)
                    {
                        m_formula.Append('[');
                    }
                    text = ResolveSheetReference(data, index, out isExternal);
                    if (isExternal)
                    {
                        index += 2;
                        m_formula.Append(RecordTableEnumerator.b("", 12));
                    }
                    else
                    {
                        m_formula.Append(text);
                        m_formula.Append('.');
                        index += 2;
                        // Same shape, but with an area reference resolved against the row and
                        // column. The token spans fifteen bytes.
                        m_formula.Append(FormatRelativeAreaReference(data, index, row, column));
                    }
                    if (UseStructuredTokens)
                    {
                        m_formula.Append(']');
                    }
                    index += 12;
                    break;

                case 0x3c:
                case 0x5c:
                case 0x7c:
                    list.Add(m_formula.Length);
                    index++;
                    if (UseStructuredTokens)
                    {
                        m_formula.Append('[');
                    }
                    // Fixed text for this nine-byte token.
                    m_formula.Append(RecordTableEnumerator.b("", 12));
                    if (UseStructuredTokens)
                    {
                        m_formula.Append(']');
                    }
                    index += 8;
                    break;

                case 0x3d:
                case 0x5d:
                case 0x7d:
                    list.Add(m_formula.Length);
                    index++;
                    if (UseStructuredTokens)
                    {
                        m_formula.Append('[');
                    }
                    // Fixed text for this fifteen-byte token.
                    m_formula.Append(RecordTableEnumerator.b("", 12));
                    if (UseStructuredTokens)
                    {
                        m_formula.Append(']');
                    }
                    index += 14;
                    break;

                default:
                    // Any token code without a case, such as 0x18, 0x27 or 0x28, ends decoding
                    // with null and leaves partial text in the builder.
                    return null;
            }
        }

        // The '=' is added only after every recorded position has been used, so those positions
        // never need shifting.
        m_formula.Insert(0, '=');

        return m_formula.ToString();
    }

    /// <summary>
    /// Inserts text in front of the last operand and optionally removes that operand from the list.
    /// </summary>
    private void InsertBeforeOperand(ArrayList operands, string text, bool consume)
    {
        // The last entry is the start of the most recent operand, and inserting there puts the
        // text in front of it. With "AB" and the list [0,1], inserting "&" gives "A&B". An empty
        // list makes this lookup throw ArgumentOutOfRangeException.
        int position = (int)operands[operands.Count - 1];
        m_formula.Insert(position, text);
        if (consume)
        {
            // Removing the entry lets the previous operand's position stand for the combined
            // expression, so a later operator is inserted in front of the whole of it.
            operands.RemoveAt(operands.Count - 1);
        }
    }

    #endregion
}
