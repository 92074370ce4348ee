/*
 * Turns a byte array of postfix formula tokens into formula text that starts with '='.
 * FormatFormula reads one token byte at a time and either appends an operand or inserts an
 * operator into the shared formulaBuilder. The ArrayList positions acts as a stack of the builder
 * offsets where each pending operand starts. Most other token handlers hand their payload to
 * helper methods (ReadReference, ReadNameToken, ReadAreaToken, ResolveReference, SkipExpression
 * and others) and then move the read position past that payload. Each call clears the builder
 * first, so calls on one instance must not overlap and the returned string is the only lasting
 * result.
 */
using System;
using System.Collections;
using System.Text;
using System.Globalization;
using MellaRio.Core.Parser.Biff_Records;


internal partial class FormulaDecoder
{
    /// <summary>
    /// Key passed to FilePassRecord.b on every lookup of fixed text in this decoder.
    /// </summary>
    private const int StringKey = 6;

    /// <summary>
    /// Shared output buffer, cleared at the start of each FormatFormula call and read out only at
    /// its end.
    /// </summary>
    private System.Text.StringBuilder formulaBuilder;
    /// <summary>
    /// Workbook lookups used to turn stored indexes into names and cell text.
    /// </summary>
    private WorkbookContext context;
    /// <summary>
    /// Byte length of the token stream for the current call, or 0 when the caller gave no bound.
    /// </summary>
    private int argumentLength;
    /// <summary>
    /// Offset just past the last token byte; 0 means the loop runs until the end of data.
    /// </summary>
    private int formulaEnd;

    /// <summary>
    /// When true, reference and name tokens get extra text around them; when false, only the bare
    /// text is appended. Set to true by the constructor.
    /// </summary>
    internal bool IsEnabled;

    internal FormulaDecoder(WorkbookContext context)
    {
        this.formulaBuilder = new System.Text.StringBuilder();
        this.context = context;
        this.IsEnabled = true;
    }

    /// <summary>
    /// Reads a 2-byte index just after the token byte and appends the text the workbook holds for
    /// it.
    /// </summary>
    private void AppendSheetName(byte[] data, int position)
    {
        // The stored index is 1-based, so it is shifted down by one before the lookup.
        int stringid = System.BitConverter.ToUInt16(data, position) - 1;
        CellFormatter res = context.hrt().ayjg(stringid);
        formulaBuilder.Append(res.apbw());
    }

    /// <summary>
    /// Uses length -1, so with a real start position decoding runs to the end of data.
    /// </summary>
    internal string FormatFormula(int position, byte[] data, int row, int column, bool isRelative)
    {
        return this.FormatFormula(position, -1, data, row, column, isRelative);
    }

    /// <summary>
    /// Decodes tokens from position and returns the formula text, or null as soon as a token the
    /// switch does not handle appears.
    /// </summary>
    internal string FormatFormula(int position, int length, byte[] data, int row, int column, bool isRelative)
    {
        // An explicit length bounds the stream, e.g. position 4 and length 10 give formulaEnd 14.
        if (length != -1)
        {
            this.argumentLength = length;
            this.formulaEnd = position + length;
        }
        else if (position != -1)
        {
            // With a start but no length there is no bound; formulaEnd 0 lets the loop run to
            // data.Length.
            this.argumentLength = 0;
            this.formulaEnd = 0;
        }
        else
        {
            // Both arguments -1 mean the stream carries its own length: a 2-byte count at offset 0
            // and tokens from offset 2, e.g. a count of 5 gives formulaEnd 7.
            position = 2;
            this.argumentLength = System.BitConverter.ToUInt16(data, 0);
            this.formulaEnd = position + this.argumentLength;
        }

        // The bound is copied once here, so later changes to formulaEnd do not move the loop
        // limit.
        int ending = this.formulaEnd;
        // Clears text left in the shared builder by the previous call.
        this.formulaBuilder.Remove(0, this.formulaBuilder.Length);
        bool isExternal = false;
        // Stack of builder offsets where operands begin; binary operators pop the top one.
        ArrayList positions = new ArrayList();
        int m;

        // With ending 0 only the data length stops the loop; otherwise decoding stops at ending.
        while (position < data.Length && (this.formulaEnd == 0 || position < ending))
        {
            byte tempByte = data[position];
            switch (tempByte)
            {
                // These two token codes end decoding with null instead of text.
                case 1:
                case 2:
                    return null;

                // Inserts the operator where the last operand starts, which places it between the
                // two operands. For example "1" pushed at 0 and "2" pushed at 1 give "12" with
                // stack [0,1]; inserting '+' at 1 gives "1+2" and leaves [0], so the whole
                // expression starts at 0. The cases up to 17 follow the same pattern with other
                // operator text.
                case 3:
                    m = (int)positions[positions.Count - 1];
                    formulaBuilder.Insert(m, '+');
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;

                case 4:
                    m = (int)positions[positions.Count - 1];
                    formulaBuilder.Insert(m, '-');
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;

                case 5:
                    m = (int)positions[positions.Count - 1];
                    formulaBuilder.Insert(m, '*');
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;

                case 6:
                    m = (int)positions[positions.Count - 1];
                    formulaBuilder.Insert(m, '/');
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;

                case 7:
                    m = (int)positions[positions.Count - 1];
                    formulaBuilder.Insert(m, '^');
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;

                case 8:
                    m = (int)positions[positions.Count - 1];
                    formulaBuilder.Insert(m, '&');
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;

                case 9:
                    m = (int)positions[positions.Count - 1];
                    formulaBuilder.Insert(m, '<');
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;

                case 10:
                    m = (int)positions[positions.Count - 1];
                    formulaBuilder.Insert(m, FilePassRecord.b("", StringKey));
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;

                case 11:
                    m = (int)positions[positions.Count - 1];
                    formulaBuilder.Insert(m, '=');
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;

                case 12:
                    m = (int)positions[positions.Count - 1];
                    formulaBuilder.Insert(m, FilePassRecord.b("", StringKey));
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;

                case 13:
                    m = (int)positions[positions.Count - 1];
                    formulaBuilder.Insert(m, '>');
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;

                // Four codes share one handler that inserts the same fixed text at the last
                // operand's start and pops it.
                case 14:
                case 15:
                case 16:
                case 17:
                    m = (int)positions[positions.Count - 1];
                    formulaBuilder.Insert(m, FilePassRecord.b("", StringKey));
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;

                // Inserts fixed text before the last operand but leaves its offset on the stack,
                // so the operand still counts as one entry.
                case 18:
                case 19:
                    m = (int)positions[positions.Count - 1];
                    formulaBuilder.Insert(m, FilePassRecord.b("", StringKey));
                    position++;
                    break;

                // Appends fixed text without touching the stack.
                case 20:
                    formulaBuilder.Append(FilePassRecord.b("", StringKey));
                    position++;
                    break;

                // Wraps the last operand by inserting text at its start and appending text at the
                // end; the stack entry stays, since the wrapped text is still one operand.
                case 21:
                    m = (int)positions[positions.Count - 1];
                    formulaBuilder.Insert(m, FilePassRecord.b("", StringKey));
                    formulaBuilder.Append(FilePassRecord.b("", StringKey));
                    position++;
                    break;

                // Pushes the current length without writing text, marking an operand start for a
                // later operator.
                case 22:
                    positions.Add(formulaBuilder.Length);
                    position++;
                    break;

                // String literal: one byte with the character count, one flag byte, then the
                // characters. Any failure in reading, such as an index past the array end, becomes
                // a FormulaException.
                case 23:
                    try
                    {
                        position++;
                        // Count of characters, not bytes; the byte length depends on the flag that
                        // follows.
                        byte charSize = data[position];
                        string val;
                        // A nonzero flag means two bytes per character, read as UTF-16, so the
                        // reader moves by 2 * charSize + 2.
                        if (data[position + 1] != 0)
                        {
                            val = Encoding.Unicode.GetString(data, position + 2, 2 * charSize);
                            position += 2 * charSize + 2;
                        }
                        else
                        {
                            // A zero flag means one byte per character. Each byte goes into the
                            // even slot of a UTF-16 buffer and its odd slot stays zero; for
                            // example charSize 3 reads 3 bytes into a 6-byte buffer and moves the
                            // reader by 5.
                            byte[] buffer = new byte[2 * charSize];
                            for (int k = 0; k < 2 * charSize; k++)
                            {
                                if (k % 2 == 0)
                                {
                                    // A zero source byte is written as 44 instead of being kept.
                                    byte current = data[k / 2 + position + 2];
                                    if (current == 0)
                                        buffer[k] = 44;
                                    else
                                        buffer[k] = current;
                                }
                            }
                            val = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
                            position += charSize + 2;
                        }

                        // The literal becomes one operand: its start is pushed, then fixed text is
                        // appended before and after it.
                        positions.Add(formulaBuilder.Length);
                        formulaBuilder.Append(FilePassRecord.b("", StringKey));
                        if (val != null && val != "")
                        {
                            val = val.Replace(FilePassRecord.b("", StringKey), FilePassRecord.b("", StringKey));
                            formulaBuilder.Append(val);
                        }
                        formulaBuilder.Append(FilePassRecord.b("", StringKey));
                    }
                    catch
                    {
                        throw new FormulaException(ErrorCode.InvalidFormula, FilePassRecord.b("", StringKey));
                    }
                    break;

                // The token byte is skipped here; SkipExpression moves position further by ref and
                // may use the operand stack.
                case 25:
                    position++;
                    SkipExpression(data, ref position, positions);
                    break;

                // One payload byte is mapped to text by RecordCodeMapper.ByteToName; 2 bytes in
                // total.
                case 28:
                    positions.Add(formulaBuilder.Length);
                    position++;
                    this.formulaBuilder.Append(RecordCodeMapper.ByteToName(data[position]));
                    position++;
                    break;

                // One payload byte: nonzero and zero each append their own fixed text; 2 bytes in
                // total.
                case 29:
                    position++;
                    positions.Add(formulaBuilder.Length);
                    if (data[position] != 0)
                        formulaBuilder.Append(FilePassRecord.b("", StringKey));
                    else
                        formulaBuilder.Append(FilePassRecord.b("", StringKey));
                    position++;
                    break;

                // Appends a 2-byte unsigned integer in invariant digits; 3 bytes in total.
                case 30:
                    {
                        ushort ind = System.BitConverter.ToUInt16(data, position + 1);
                        positions.Add(formulaBuilder.Length);
                        formulaBuilder.Append(ind.ToString(CultureInfo.InvariantCulture));
                        position += 3;
                    }
                    break;

                // Appends an 8-byte double; 9 bytes in total.
                case 31:
                    {
                        double d = BitConverter.ToDouble(data, position + 1);
                        positions.Add(formulaBuilder.Length);
                        // Values at or above 1e21, or with magnitude at most 1e-21 (zero
                        // included), use default formatting; all others use a fixed format string.
                        if (d >= 1e+21 || System.Math.Abs(d) <= 1E-21)
                            formulaBuilder.Append(d.ToString(CultureInfo.InvariantCulture));
                        else
                            formulaBuilder.Append(d.ToString(FilePassRecord.b("", StringKey), CultureInfo.InvariantCulture));
                        position += 9;
                    }
                    break;

                // Three codes 32 apart share each handler from here on.
                case 32:
                case 64:
                case 96:
                    // In unbounded mode formulaEnd becomes nonzero while ending is still 0, so the
                    // loop condition fails and decoding stops after this token.
                    if (this.formulaEnd == 0)
                        this.formulaEnd = position + 1;
                    // Reads the array constant and pushes onto positions itself; the token then
                    // takes 8 bytes.
                    this.ReadArrayConstant(data, positions);
                    position += 8;
                    break;

                // Passes the payload start to RenderFormulaTokens; 3 bytes in total.
                case 33:
                case 65:
                case 97:
                    position++;
                    RenderFormulaTokens(data, position, positions);
                    position += 2;
                    break;

                // Passes the payload start to ParseFormula; 4 bytes in total.
                case 34:
                case 66:
                case 98:
                    position++;
                    ParseFormula(data, position, positions);
                    position += 3;
                    break;

                // Pushes an operand and appends the text for the stored index; 5 bytes in total.
                case 35:
                case 67:
                case 99:
                    positions.Add(formulaBuilder.Length);
                    position++;
                    AppendSheetName(data, position);
                    position += 4;
                    break;

                // Appends the text from ReadNameToken, wrapped when IsEnabled is true; 5 bytes in
                // total.
                case 36:
                case 68:
                case 100:
                    positions.Add(formulaBuilder.Length);
                    position++;
                    if (this.IsEnabled)
                        formulaBuilder.Append(FilePassRecord.b("", StringKey) + this.ReadNameToken(data, position) + FilePassRecord.b("", StringKey));
                    else
                        formulaBuilder.Append(this.ReadNameToken(data, position));
                    position += 4;
                    break;

                // Appends a reference read with the caller's row, column and isRelative; 9 bytes
                // in total.
                case 37:
                case 69:
                case 101:
                    positions.Add(formulaBuilder.Length);
                    position++;
                    if (this.IsEnabled)
                        formulaBuilder.Append(FilePassRecord.b("", StringKey) + this.ReadReference(data, position, row, column, isRelative) + FilePassRecord.b("", StringKey));
                    else
                        formulaBuilder.Append(this.ReadReference(data, position, row, column, isRelative));
                    position += 8;
                    break;

                // Skipped without output: 7 bytes.
                case 38:
                case 70:
                case 102:
                    position += 7;
                    break;

                // Skipped without output: 3 bytes.
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;

                // Pushes an operand of fixed text without reading the payload; 5 bytes in total.
                case 42:
                case 74:
                case 106:
                    positions.Add(formulaBuilder.Length);
                    if (this.IsEnabled)
                        formulaBuilder.Append(FilePassRecord.b("", StringKey));
                    else
                        formulaBuilder.Append(FilePassRecord.b("", StringKey));
                    position += 5;
                    break;

                // Same as above but 9 bytes in total.
                case 43:
                case 75:
                case 107:
                    positions.Add(formulaBuilder.Length);
                    if (this.IsEnabled)
                        formulaBuilder.Append(FilePassRecord.b("", StringKey));
                    else
                        formulaBuilder.Append(FilePassRecord.b("", StringKey));
                    position += 9;
                    break;

                // Appends an area from ReadAreaToken; 5 bytes in total.
                case 44:
                case 76:
                case 108:
                    positions.Add(formulaBuilder.Length);
                    position++;
                    if (this.IsEnabled)
                        formulaBuilder.Append(FilePassRecord.b("", StringKey) + this.ReadAreaToken(data, position, row, column) + FilePassRecord.b("", StringKey));
                    else
                        formulaBuilder.Append(this.ReadAreaToken(data, position, row, column));
                    position += 4;
                    break;

                // Like the reference case but always passes true for isRelative; 9 bytes in total.
                case 45:
                case 77:
                case 109:
                    positions.Add(formulaBuilder.Length);
                    position++;
                    if (this.IsEnabled)
                        formulaBuilder.Append(FilePassRecord.b("", StringKey) + this.ReadReference(data, position, row, column, true) + FilePassRecord.b("", StringKey));
                    else
                        formulaBuilder.Append(this.ReadReference(data, position, row, column, true));
                    position += 8;
                    break;

                // Index-based token: a 2-byte value mapped through hss().ailt, then a 1-based
                // 2-byte index read 2 bytes later; the reader moves 7 bytes in total.
                case 57:
                case 89:
                case 121:
                    {
                        positions.Add(formulaBuilder.Length);
                        position++;
                        int cached = BitConverter.ToUInt16(data, position);
                        int sheetRefInd = this.context.hss().ailt(cached);
                        CellBlock range = null;
                        // The mapped value is used only if htm() exists and has that many entries,
                        // and the entry is dropped when axvm() is true.
                        if (this.context.htm() != null && sheetRefInd < this.context.htm().Count)
                        {
                            range = this.context.htm().abod(sheetRefInd);
                            if (range.axvm())
                                range = null;
                        }

                        position += 2;
                        int nameIndex = BitConverter.ToUInt16(data, position);
                        if (range != null)
                        {
                            // A found entry for which axvn() is false makes the whole decode
                            // return null.
                            if (!range.axvn())
                                return null;
                            // The 1-based index selects an item from axvh(), whose text is
                            // appended upper-cased.
                            CellStyle style = (CellStyle)range.axvh()[nameIndex - 1];
                            formulaBuilder.Append(style.aadx().ToUpper());
                        }
                        else
                        {
                            // With no entry the same 1-based index goes to hrt().ayjg, as in
                            // AppendSheetName.
                            CellFormatter formatter = this.context.hrt().ayjg(nameIndex - 1);
                            formulaBuilder.Append(formatter.apbw());
                        }
                        position += 4;
                    }
                    break;

                // ResolveReference reads the 2-byte prefix and reports through isExternal whether
                // fixed text is used instead of sheetName plus a name; 7 bytes in total.
                case 58:
                case 90:
                case 122:
                    {
                        positions.Add(formulaBuilder.Length);
                        position++;
                        if (this.IsEnabled)
                            formulaBuilder.Append(FilePassRecord.b("", StringKey));
                        string sheetName = this.ResolveReference(data, position, out isExternal);
                        // Both branches move past the same 2-byte prefix, so the later += 4 lands
                        // on the same offset either way.
                        if (isExternal)
                        {
                            position += 2;
                            formulaBuilder.Append(FilePassRecord.b("", StringKey));
                        }
                        else
                        {
                            formulaBuilder.Append(sheetName);
                            formulaBuilder.Append('.');
                            position += 2;
                            formulaBuilder.Append(this.ReadNameToken(data, position));
                        }
                        if (this.IsEnabled)
                            formulaBuilder.Append(']');
                        position += 4;
                    }
                    break;

                // Same prefix handling as above, followed by a reference, with brackets when
                // IsEnabled is true; 11 bytes in total.
                case 59:
                case 91:
                case 123:
                    {
                        positions.Add(formulaBuilder.Length);
                        position++;
                        if (this.IsEnabled)
                            formulaBuilder.Append('[');
                        string sheetName = this.ResolveReference(data, position, out isExternal);
                        if (isExternal)
                        {
                            position += 2;
                            formulaBuilder.Append(FilePassRecord.b("", StringKey));
                        }
                        else
                        {
                            formulaBuilder.Append(sheetName);
                            formulaBuilder.Append('.');
                            position += 2;
                            formulaBuilder.Append(this.ReadReference(data, position, row, column, isRelative));
                        }
                        if (this.IsEnabled)
                            formulaBuilder.Append(']');
                        position += 8;
                    }
                    break;

                // Fixed text, with brackets when IsEnabled is true, without reading the payload; 7
                // bytes in total.
                case 60:
                case 92:
                case 124:
                    positions.Add(formulaBuilder.Length);
                    position++;
                    if (this.IsEnabled)
                        formulaBuilder.Append('[');
                    formulaBuilder.Append(FilePassRecord.b("", StringKey));
                    if (this.IsEnabled)
                        formulaBuilder.Append(']');
                    position += 6;
                    break;

                // Same as above with 11 bytes in total.
                case 61:
                case 93:
                case 125:
                    positions.Add(formulaBuilder.Length);
                    position++;
                    if (this.IsEnabled)
                        formulaBuilder.Append('[');
                    formulaBuilder.Append(FilePassRecord.b("", StringKey));
                    if (this.IsEnabled)
                        formulaBuilder.Append(']');
                    position += 10;
                    break;

                // Any other token code ends decoding with null.
                default:
                    return null;
            }
        }

        // The leading '=' is added only once the stream has been read without returning null.
        formulaBuilder.Insert(0, '=');
        return formulaBuilder.ToString();
    }
}
