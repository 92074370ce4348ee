/*
 * Turns a BIFF8 formula token stream, which is in postfix order, into infix formula text that
 * starts with '='. DecodeFormula walks the bytes one token at a time. Each operand token pushes
 * its start offset in the shared output builder onto a position stack and then appends its text.
 * Operator tokens use that stack to insert their symbol inside text already written. Reference,
 * name and function tokens pass the byte array and current index to other members, then skip the
 * token's fixed size. externTable supplies the external-book and named-range lookups, and
 * IsEnabled adds delimiters around references.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
///  Formula converter from BIFF8 to normal view.
/// </summary>
internal partial class FormulaDecoder
{
    /// <summary>
    /// Result stroke
    /// </summary>
    StringBuilder output;
    /// <summary>
    /// Workbook that resolves external sheets and names.
    /// </summary>
    Workbook2 externTable;
    /// <summary>
    /// Byte count of the token stream.
    /// </summary>
    int position;
    /// <summary>
    /// End offset of the token stream; 0 reads to the end of the array.
    /// </summary>
    int length;
    /// <summary>
    /// When set, references are wrapped in brackets.
    /// </summary>
    internal bool IsEnabled;

    /// <summary>
    /// Convert BIFF8 formula description to normal view.
    /// </summary>
    /// <param name="iIndex">Start index for read array; -1 reads the length prefix at the start of the array.</param>
    /// <param name="iLen">Length of the token stream; -1 when unknown.</param>
    /// <param name="Array_Of_Byte">Array for reading</param>
    /// <param name="iAdditionalDataPos">Passed on to the reference readers.</param>
    /// <param name="iAdditionalDataLength">Passed on to the reference readers.</param>
    /// <param name="isSharedFormula">Passed on to the area readers.</param>
    /// <returns>The formula text, or null for an unsupported token.</returns>
    internal string DecodeFormula(int iIndex, int iLen, byte[] Array_Of_Byte, int iAdditionalDataPos, int iAdditionalDataLength, bool isSharedFormula)
    {
        // Second argument of every RecordTableEnumerator.b call in this method; each such call
        // supplies text that is inserted or appended for a token.
        const int temp = 7;
        int iValue;
        string strValue = null;
        string strReference;
        bool bExternal;

        // There are three ways to bound the stream. With an explicit length, the end offset is
        // start plus length. With only a start index, length stays 0 and the loop runs to the end
        // of the array. With neither, a two-byte length prefix is read and tokens begin at offset
        // 2; for example, a prefix of 5 gives tokens at bytes 2 through 6 and an end offset of 7.
        if (iLen != -1)
        {
            position = iLen;
            length = iIndex + iLen;
        }
        else if (iIndex != -1)
        {
            position = 0;
            length = 0;
        }
        else
        {
            iIndex = 2;
            position = BitConverter.ToUInt16(Array_Of_Byte, 0);
            length = iIndex + position;
        }

        // The end offset is copied once, so a later change to length, as in the array case, does
        // not move this bound.
        int iEndPos = length;
        // The builder is a field, so text left from an earlier call is cleared before decoding.
        output.Remove(0, output.Length);
        // Stack of start offsets in output, one per operand expression written so far; operator
        // tokens place their text at its top entry, and operand tokens push output.Length before
        // appending.
        ArrayList _lstPosis = new ArrayList();

        // Stops at the end of the array, or at the end offset when one is set; each case below
        // must move iIndex past its whole token or the loop would read it again.
        while (iIndex < Array_Of_Byte.Length && (length == 0 || iIndex < iEndPos))
        {
            switch (Array_Of_Byte[iIndex])
            {
                // These two codes are not decoded; the whole formula yields null.
                case 0x01:
                    return null;
                case 0x02:
                    return null;
                // Binary operators pop the start offset of the right operand and insert the symbol
                // there, turning postfix into infix. For example, tokens 1, 2, tAdd give "12" with
                // stack [0, 1], then '+' at offset 1 gives "1+2" with stack [0], so the left
                // operand's entry now marks the whole sum. With an empty stack the index is -1 and
                // ArrayList throws ArgumentOutOfRangeException.
                case 0x03: // tAdd
                    iValue = (int)_lstPosis[_lstPosis.Count - 1];
                    output.Insert(iValue, '+');
                    _lstPosis.RemoveAt(_lstPosis.Count - 1);
                    iIndex++;
                    break;
                case 0x04: // tSub
                    iValue = (int)_lstPosis[_lstPosis.Count - 1];
                    output.Insert(iValue, '-');
                    _lstPosis.RemoveAt(_lstPosis.Count - 1);
                    iIndex++;
                    break;
                case 0x05: // tMul
                    iValue = (int)_lstPosis[_lstPosis.Count - 1];
                    output.Insert(iValue, '*');
                    _lstPosis.RemoveAt(_lstPosis.Count - 1);
                    iIndex++;
                    break;
                case 0x06: // tDiv
                    iValue = (int)_lstPosis[_lstPosis.Count - 1];
                    output.Insert(iValue, '/');
                    _lstPosis.RemoveAt(_lstPosis.Count - 1);
                    iIndex++;
                    break;
                case 0x07: // tPower
                    iValue = (int)_lstPosis[_lstPosis.Count - 1];
                    output.Insert(iValue, '^');
                    _lstPosis.RemoveAt(_lstPosis.Count - 1);
                    iIndex++;
                    break;
                case 0x08: // tConcat
                    iValue = (int)_lstPosis[_lstPosis.Count - 1];
                    output.Insert(iValue, '&');
                    _lstPosis.RemoveAt(_lstPosis.Count - 1);
                    iIndex++;
                    break;
                case 0x09: // tLT
                    iValue = (int)_lstPosis[_lstPosis.Count - 1];
                    output.Insert(iValue, '<');
                    _lstPosis.RemoveAt(_lstPosis.Count - 1);
                    iIndex++;
                    break;
                case 0x0A: // tLE
                    iValue = (int)_lstPosis[_lstPosis.Count - 1];
                    // Same pattern as the single-character operators, but the inserted text comes
                    // from RecordTableEnumerator.b.
                    output.Insert(iValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    _lstPosis.RemoveAt(_lstPosis.Count - 1);
                    iIndex++;
                    break;
                case 0x0B: // tEQ
                    iValue = (int)_lstPosis[_lstPosis.Count - 1];
                    output.Insert(iValue, '=');
                    _lstPosis.RemoveAt(_lstPosis.Count - 1);
                    iIndex++;
                    break;
                case 0x0C: // tGE
                    iValue = (int)_lstPosis[_lstPosis.Count - 1];
                    output.Insert(iValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    _lstPosis.RemoveAt(_lstPosis.Count - 1);
                    iIndex++;
                    break;
                case 0x0D: // tGT
                    iValue = (int)_lstPosis[_lstPosis.Count - 1];
                    output.Insert(iValue, '>');
                    _lstPosis.RemoveAt(_lstPosis.Count - 1);
                    iIndex++;
                    break;
                case 0x0E: // tNE
                    iValue = (int)_lstPosis[_lstPosis.Count - 1];
                    output.Insert(iValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    _lstPosis.RemoveAt(_lstPosis.Count - 1);
                    iIndex++;
                    break;
                case 0x0F: // tIsect
                    iValue = (int)_lstPosis[_lstPosis.Count - 1];
                    output.Insert(iValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    _lstPosis.RemoveAt(_lstPosis.Count - 1);
                    iIndex++;
                    break;
                case 0x10: // tList
                    iValue = (int)_lstPosis[_lstPosis.Count - 1];
                    output.Insert(iValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    _lstPosis.RemoveAt(_lstPosis.Count - 1);
                    iIndex++;
                    break;
                case 0x11: // tRange
                    iValue = (int)_lstPosis[_lstPosis.Count - 1];
                    output.Insert(iValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    _lstPosis.RemoveAt(_lstPosis.Count - 1);
                    iIndex++;
                    break;
                // Unary prefix operators insert at the top operand's start offset without popping,
                // so operand and sign stay one stack entry for the next operator.
                case 0x12: // tUplus
                    iValue = (int)_lstPosis[_lstPosis.Count - 1];
                    output.Insert(iValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    iIndex++;
                    break;
                case 0x13: // tUminus
                    iValue = (int)_lstPosis[_lstPosis.Count - 1];
                    output.Insert(iValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    iIndex++;
                    break;
                // Appended after everything written so far, so it follows the most recent operand;
                // the stack is left unchanged.
                case 0x14: // tPercent
                    output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    iIndex++;
                    break;
                // Wraps the top operand, with text at its start offset and at the end of output;
                // the entry stays on the stack, so the wrapped group is still one operand.
                case 0x15: // tParen
                    iValue = (int)_lstPosis[_lstPosis.Count - 1];
                    output.Insert(iValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    iIndex++;
                    break;
                // Pushes a position without writing text, so an omitted argument counts as an
                // empty operand for the function token that uses it.
                case 0x16: // tMissArg
                    _lstPosis.Add(output.Length);
                    iIndex++;
                    break;
                case 0x17: // tStr
                    try
                    {
                        // iIndex moves to the character count byte; the byte after it is the
                        // option flag, and characters start two bytes further on.
                        iIndex++;
                        int wLen = Array_Of_Byte[iIndex];
                        // A zero flag means one byte per character. Each byte becomes the low byte
                        // of a UTF-16 code unit with a zero high byte, and zero bytes are replaced
                        // by ','. For wLen 3 the buffer is 6 bytes, and the next token starts 5
                        // bytes past the count byte.
                        if (Array_Of_Byte[iIndex + 1] == 0)
                        {
                            byte[] btBuf = new byte[2 * wLen];
                            for (int iPos = 0; iPos < 2 * wLen; iPos += 2)
                            {
                                byte bChar = Array_Of_Byte[iPos / 2 + iIndex + 2];
                                btBuf[iPos] = bChar == 0 ? (byte)',' : bChar;
                            }
                            strValue = Encoding.Unicode.GetString(btBuf, 0, btBuf.Length);
                            iIndex = iIndex + wLen + 2;
                        }
                        else
                        {
                            // Otherwise characters are read as UTF-16, two bytes each, and the
                            // index skips 2 * wLen + 2 bytes past the count byte.
                            strValue = Encoding.Unicode.GetString(Array_Of_Byte, iIndex + 2, 2 * wLen);
                            iIndex = iIndex + 2 * wLen + 2;
                        }

                        // The literal's start offset is pushed before its opening text, so an
                        // operator inserted there lands before the whole literal.
                        _lstPosis.Add(output.Length);
                        output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                        // Empty text adds only the surrounding delimiters; otherwise one substring
                        // from RecordTableEnumerator.b is replaced by another before appending.
                        if (strValue != null && strValue != "")
                        {
                            strValue = strValue.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                            output.Append(strValue);
                        }
                        output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    }
                    catch
                    {
                        // Any failure while reading the string, such as a count that runs past the
                        // array, is reported as a FormulaException with ERROR_OTHERS.
                        throw new FormulaException(ErrorCode2.ERROR_OTHERS, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    }
                    break;
                case 0x19: // tAttr
                    iIndex++;
                    // SkipToken gets the index just past the opcode by reference, so any advance
                    // it makes is kept here; it also receives the position stack.
                    SkipToken(Array_Of_Byte, ref iIndex, _lstPosis);
                    break;
                case 0x1C: // tErr
                    // The byte after the opcode is passed to ErrorFactory.xmg, and its text
                    // becomes one operand; the token is two bytes long.
                    _lstPosis.Add(output.Length);
                    iIndex++;
                    output.Append(ErrorFactory.xmg(Array_Of_Byte[iIndex]));
                    iIndex++;
                    break;
                case 0x1D: // tBool
                    iIndex++;
                    _lstPosis.Add(output.Length);
                    // A nonzero byte selects the first text and zero selects the second; the token
                    // is two bytes long.
                    if (Array_Of_Byte[iIndex] != 0)
                        output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    else
                        output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    iIndex++;
                    break;
                case 0x1E: // tInt
                    {
                        // Two-byte unsigned value after the opcode, written with the invariant
                        // culture; 3 bytes in all.
                        ushort wValue = BitConverter.ToUInt16(Array_Of_Byte, iIndex + 1);
                        _lstPosis.Add(output.Length);
                        output.Append(wValue.ToString(CultureInfo.InvariantCulture));
                        iIndex = iIndex + 3;
                    }
                    break;
                case 0x1F: // tNum
                    {
                        // Eight-byte double after the opcode; 9 bytes in all.
                        double r = BitConverter.ToDouble(Array_Of_Byte, iIndex + 1);
                        _lstPosis.Add(output.Length);
                        // Values at or above 1e+21, or with magnitude at most 1e-21 (zero
                        // included), use the default ToString under the current culture. All other
                        // values use a format string from RecordTableEnumerator.b with the
                        // invariant culture, so 0.5 takes the second path and 0 the first.
                        if (r >= 1e+21 || Math.Abs(r) <= 1e-21)
                            output.Append(r.ToString());
                        else
                            output.Append(r.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp), CultureInfo.InvariantCulture));
                        iIndex = iIndex + 9;
                    }
                    break;
                // Each group of three codes is one token whose class bits in the opcode differ, so
                // the group is handled alike.
                case 0x20: // tArray
                case 0x40:
                case 0x60:
                    // When decoding runs without a bound, length becomes nonzero while iEndPos
                    // stays 0, so the loop ends after this token. DecodeTokens gets the byte array
                    // and the stack, not the index.
                    if (length == 0)
                        length = iIndex + 1;
                    DecodeTokens(Array_Of_Byte, _lstPosis);
                    // Eight bytes in all: the opcode and seven following bytes.
                    iIndex = iIndex + 8;
                    break;
                case 0x21: // tFunc
                case 0x41:
                case 0x61:
                    // The helper gets the index of the function number; the token is three bytes
                    // in all.
                    iIndex++;
                    EmitFormulaTokens(Array_Of_Byte, iIndex, _lstPosis);
                    iIndex = iIndex + 2;
                    break;
                case 0x22: // tFuncVar
                case 0x42:
                case 0x62:
                    // The helper gets the index of the argument-count byte; the token is four
                    // bytes in all.
                    iIndex++;
                    ParseTokens(Array_Of_Byte, iIndex, _lstPosis);
                    iIndex = iIndex + 3;
                    break;
                case 0x23: // tName
                case 0x43:
                case 0x63:
                    // The position is pushed before AppendName runs, so anything it writes forms
                    // one operand; five bytes in all.
                    _lstPosis.Add(output.Length);
                    iIndex++;
                    AppendName(Array_Of_Byte, iIndex);
                    iIndex = iIndex + 4;
                    break;
                case 0x24: // tRef
                case 0x44:
                case 0x64:
                    _lstPosis.Add(output.Length);
                    iIndex++;
                    // ReadRef3d turns the four bytes after the opcode into reference text; with
                    // IsEnabled, that text is wrapped in delimiters from RecordTableEnumerator.b.
                    if (IsEnabled)
                        output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp) + ReadRef3d(Array_Of_Byte, iIndex) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    else
                        output.Append(ReadRef3d(Array_Of_Byte, iIndex));
                    iIndex = iIndex + 4;
                    break;
                case 0x25: // tArea
                case 0x45:
                case 0x65:
                    // Same as the single reference, but ReadCellReference reads eight bytes and
                    // also gets the extra-data bounds and the shared-formula flag from the caller.
                    _lstPosis.Add(output.Length);
                    iIndex++;
                    if (IsEnabled)
                        output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp) + ReadCellReference(Array_Of_Byte, iIndex, iAdditionalDataPos, iAdditionalDataLength, isSharedFormula) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    else
                        output.Append(ReadCellReference(Array_Of_Byte, iIndex, iAdditionalDataPos, iAdditionalDataLength, isSharedFormula));
                    iIndex = iIndex + 8;
                    break;
                case 0x26: // tMemArea
                case 0x46:
                case 0x66:
                    // Only the seven-byte header is skipped; the tokens after it are decoded by
                    // the loop as usual, and nothing is pushed.
                    iIndex = iIndex + 7;
                    break;
                case 0x29: // tMemFunc
                case 0x49:
                case 0x69:
                    // Three bytes are skipped; nothing is written or pushed.
                    iIndex = iIndex + 3;
                    break;
                case 0x2A: // tRefErr
                case 0x4A:
                case 0x6A:
                    // An invalid reference still pushes a position and writes fixed text, so
                    // operators around it keep their operands; five bytes in all, and nine for the
                    // area form below.
                    _lstPosis.Add(output.Length);
                    if (IsEnabled)
                        output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    else
                        output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    iIndex = iIndex + 5;
                    break;
                case 0x2B: // tAreaErr
                case 0x4B:
                case 0x6B:
                    _lstPosis.Add(output.Length);
                    if (IsEnabled)
                        output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    else
                        output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    iIndex = iIndex + 9;
                    break;
                case 0x2C: // tRefN
                case 0x4C:
                case 0x6C:
                    _lstPosis.Add(output.Length);
                    iIndex++;
                    // ReadAreaReference reads the four cell bytes with the extra-data bounds; five
                    // bytes in all.
                    if (IsEnabled)
                        output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp) + ReadAreaReference(Array_Of_Byte, iIndex, iAdditionalDataPos, iAdditionalDataLength) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    else
                        output.Append(ReadAreaReference(Array_Of_Byte, iIndex, iAdditionalDataPos, iAdditionalDataLength));
                    iIndex = iIndex + 4;
                    break;
                case 0x2D: // tAreaN
                case 0x4D:
                case 0x6D:
                    _lstPosis.Add(output.Length);
                    iIndex++;
                    // ReadCellReference is always told the formula is shared here, whatever
                    // isSharedFormula says; nine bytes in all.
                    if (IsEnabled)
                        output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp) + ReadCellReference(Array_Of_Byte, iIndex, iAdditionalDataPos, iAdditionalDataLength, true) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    else
                        output.Append(ReadCellReference(Array_Of_Byte, iIndex, iAdditionalDataPos, iAdditionalDataLength, true));
                    iIndex = iIndex + 8;
                    break;
                case 0x39: // tNameX
                case 0x59:
                case 0x79:
                    {
                        _lstPosis.Add(output.Length);
                        iIndex++;
                        // A two-byte external sheet index is mapped to a book index through
                        // externTable.ssb().lwi. A book is fetched only when sru() is not null and
                        // the index is in range, and it is dropped again when andi() returns true.
                        int iExternIndex = BitConverter.ToUInt16(Array_Of_Byte, iIndex);
                        int iBookIndex = externTable.ssb().lwi(iExternIndex);
                        CellCursor externBook = null;
                        if (externTable.sru() != null && iBookIndex < externTable.sru().Count)
                        {
                            externBook = externTable.sru().aiuv(iBookIndex);
                            if (externBook.andi())
                                externBook = null;
                        }
                        iIndex = iIndex + 2;
                        // The name index is one-based, so 1 reads entry 0 of either name table.
                        int iNameIndex = BitConverter.ToUInt16(Array_Of_Byte, iIndex);
                        // Without an external book, the name comes from the workbook's own table
                        // through sre().qfo. With one, andj() must be true or the whole formula
                        // returns null, and the name is upper-cased with the current culture.
                        if (externBook == null)
                        {
                            CellRef2 NamedRange = externTable.sre().qfo(iNameIndex - 1);
                            output.Append(NamedRange.zin());
                        }
                        else
                        {
                            if (!externBook.andj())
                                return null;
                            BufferStream externName = (BufferStream)externBook.andd()[iNameIndex - 1];
                            output.Append(externName.awlm().ToUpper());
                        }
                        // Seven bytes in all: opcode, sheet index, name index and two more bytes
                        // skipped here.
                        iIndex = iIndex + 4;
                    }
                    break;
                case 0x3A: // tRef3d
                case 0x5A:
                case 0x7A:
                    _lstPosis.Add(output.Length);
                    iIndex++;
                    // With IsEnabled, the opening text comes from RecordTableEnumerator.b and the
                    // closing one is ']'.
                    if (IsEnabled)
                        output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    // ResolveExternRef reads the two-byte sheet index at iIndex. When bExternal is
                    // set, fixed text replaces the reference and its cell bytes are only skipped;
                    // otherwise the returned text, '.', and the ReadRef3d cell follow.
                    strReference = ResolveExternRef(Array_Of_Byte, iIndex, out bExternal);
                    if (bExternal)
                    {
                        iIndex = iIndex + 2;
                        output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    }
                    else
                    {
                        output.Append(strReference);
                        output.Append('.');
                        iIndex = iIndex + 2;
                        output.Append(ReadRef3d(Array_Of_Byte, iIndex));
                    }
                    if (IsEnabled)
                        output.Append(']');
                    // Seven bytes in all: opcode, two-byte sheet index and four cell bytes.
                    iIndex = iIndex + 4;
                    break;
                case 0x3B: // tArea3d
                case 0x5B:
                case 0x7B:
                    _lstPosis.Add(output.Length);
                    iIndex++;
                    if (IsEnabled)
                        output.Append('[');
                    // Same as the 3-D reference, but eight area bytes go to ReadCellReference;
                    // eleven bytes in all.
                    strReference = ResolveExternRef(Array_Of_Byte, iIndex, out bExternal);
                    if (bExternal)
                    {
                        iIndex = iIndex + 2;
                        output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    }
                    else
                    {
                        output.Append(strReference);
                        output.Append('.');
                        iIndex = iIndex + 2;
                        output.Append(ReadCellReference(Array_Of_Byte, iIndex, iAdditionalDataPos, iAdditionalDataLength, isSharedFormula));
                    }
                    if (IsEnabled)
                        output.Append(']');
                    iIndex = iIndex + 8;
                    break;
                case 0x3C: // tRefErr3d
                case 0x5C:
                case 0x7C:
                    _lstPosis.Add(output.Length);
                    iIndex++;
                    // Fixed text replaces the invalid reference; seven bytes in all, and eleven
                    // for the area form below.
                    if (IsEnabled)
                        output.Append('[');
                    output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    if (IsEnabled)
                        output.Append(']');
                    iIndex = iIndex + 6;
                    break;
                case 0x3D: // tAreaErr3d
                case 0x5D:
                case 0x7D:
                    _lstPosis.Add(output.Length);
                    iIndex++;
                    if (IsEnabled)
                        output.Append('[');
                    output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", temp));
                    if (IsEnabled)
                        output.Append(']');
                    iIndex = iIndex + 10;
                    break;
                default:
                    // Any other code makes the whole formula null, so callers must handle null.
                    return null;
            }
        }
        // Operands and operators have all been merged in place, so only the leading '=' remains to
        // add.
        output.Insert(0, '=');
        _lstPosis = null;
        return output.ToString();
    }
}
