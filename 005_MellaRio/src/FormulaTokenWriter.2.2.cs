/*
 * Turns the text of a formula operand or constant into a binary token byte array and stores it on
 * the FormulaBuffer. Each writer reads the buffer's current text with qpy(), puts a new byte array
 * in place with qpy(byte[]), and then fills that array through qpz(). WriteConstantToken tries
 * error literals, numbers, booleans and then strings. WriteOperandToken tries, in order, quoted
 * strings, numbers, comma-separated lists, plain sheet names, bracketed names, and then references
 * or formulas. CompileReference handles sheet-qualified and local cell references, uses the shared
 * cellTable, baseColumn and baseRow, and falls back to name references when parsing fails or
 * throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal partial class FormulaTokenWriter
{
    /// <summary>
    /// Always writes a constant token. Error literals, numbers and booleans use a fixed 9-byte
    /// array; strings use a 4-byte header followed by UTF-16 text. Empty or null text gives nine
    /// zero bytes.
    /// </summary>
    private void WriteConstantToken(FormulaBuffer buffer)
    {
        string text = buffer.qpy();
        int value = default(int);
        if (text == null || text.Length == 0)
        {
            buffer.qpy(new byte[9]);
            return;
        }
        // Only unquoted text is checked for the error, number and boolean forms. Quoted text goes
        // straight to string encoding, and so does unquoted text that matches none of those forms.
        if (text[0] != '"')
        {
            if (TextLiteralChecks.xli(text))
            {
                buffer.qpy(new byte[9]);
                buffer.qpz()[0] = 16;
                // The error table is a shared static that is built on first use and reused by
                // later calls.
                if (ErrorLiteralTable.baqs == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                    dictionary.Add("#NULL!", 0);
                    dictionary.Add("#DIV/0!", 1);
                    dictionary.Add("#VALUE!", 2);
                    dictionary.Add("#REF!", 3);
                    dictionary.Add("#NAME?", 4);
                    dictionary.Add("#NUM!", 5);
                    dictionary.Add("#N/A", 6);
                    ErrorLiteralTable.baqs = dictionary;
                }
                // Unknown error text leaves tag 16 with a zero second byte.
                if (!ErrorLiteralTable.baqs.TryGetValue(text, out value))
                {
                    return;
                }
                // The table index picks the code stored in byte 1. For example "#VALUE!" maps to
                // index 2, so byte 1 is set to 42.
                switch (value)
                {
                    case 0:
                        buffer.qpz()[1] = 7;
                        return;
                    case 1:
                        buffer.qpz()[1] = 0;
                        return;
                    case 2:
                        buffer.qpz()[1] = 42;
                        return;
                    case 3:
                        buffer.qpz()[1] = 29;
                        return;
                    case 4:
                        buffer.qpz()[1] = 36;
                        return;
                    case 5:
                        buffer.qpz()[1] = 23;
                        return;
                    case 6:
                        buffer.qpz()[1] = 15;
                        return;
                }
                return;
            }
            if (NameRules.azyc(text))
            {
                // The parsed double fills bytes 1 to 8 after tag 1.
                double num = double.Parse(text, CultureInfo.InvariantCulture);
                buffer.qpy(new byte[9]);
                buffer.qpz()[0] = 1;
                Array.Copy(BitConverter.GetBytes(num), 0, buffer.qpz(), 1, 8);
                return;
            }
            if (text.ToUpper().Equals("TRUE"))
            {
                buffer.qpy(new byte[9]);
                buffer.qpz()[0] = 4;
                // TRUE stores 1 in byte 1. FALSE leaves it at 0, and the comparison ignores case.
                buffer.qpz()[1] = 1;
                return;
            }
            if (text.ToUpper().Equals("FALSE"))
            {
                buffer.qpy(new byte[9]);
                buffer.qpz()[0] = 4;
                return;
            }
        }
        else
        {
            // Drops the first and last characters. An empty result gives a 4-byte string token
            // with no text.
            text = text.Substring(1, text.Length - 2);
            if (text.Length == 0)
            {
                buffer.qpy(new byte[4]);
                buffer.qpz()[0] = 2;
                return;
            }
        }
        // String layout: tag 2, then the character count in bytes 1 and 2, then a flag of 1 in
        // byte 3, then UTF-16 text. For "ab" that is 4 + 2*2 = 8 bytes.
        buffer.qpy(new byte[4 + text.Length * 2]);
        buffer.qpz()[0] = 2;
        Array.Copy(BitConverter.GetBytes(text.Length), 0, buffer.qpz(), 1, 2);
        buffer.qpz()[3] = 1;
        Array.Copy(Encoding.Unicode.GetBytes(text), 0, buffer.qpz(), 4, text.Length * 2);
    }

    /// <summary>
    /// Chooses the encoding from the shape of the operand text. The kind argument selects between
    /// three tag families for reference tokens.
    /// </summary>
    private void WriteOperandToken(FormulaBuffer buffer, ReferenceKind kind)
    {
        string text = buffer.qpy();
        byte[] item = default(byte[]);
        bool flag = default(bool);
        if (text[0] == '"' && text[text.Length - 1] == '"')
        {
            // The limit counts only the characters between the quotes, so a 257-character string
            // with its quotes passes.
            if (text.Length - 2 > 255)
            {
                throw new FormulaException(ErrorCode.StringTooLong, lastError);
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
            {
                buffer.qpy(new byte[3]);
                buffer.qpz()[0] = 23;
                return;
            }
            // Strips the quotes, then rewrites the buffer text before encoding it.
            buffer.qpz(buffer.qpy().Substring(1, buffer.qpy().Length - 2));
            buffer.qpz(buffer.qpy().Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)));
            item = NameRules.azxz(buffer.qpy());
            // If azxz returns one byte per character, that single-byte form is used and byte 2
            // stays 0. Otherwise UTF-16 is used and byte 2 is set to 1. Byte 1 holds the character
            // count.
            if (item.Length == buffer.qpy().Length)
            {
                buffer.qpy(new byte[item.Length + 3]);
            }
            else
            {
                item = Encoding.Unicode.GetBytes(buffer.qpy());
                buffer.qpy(new byte[item.Length + 3]);
                buffer.qpz()[2] = 1;
            }
            buffer.qpz()[1] = (byte)buffer.qpy().Length;
            Array.Copy(item, 0, buffer.qpz(), 3, item.Length);
            buffer.qpz()[0] = 23;
            return;
        }
        if (NameRules.azyc(text))
        {
            double num = double.Parse(text, CultureInfo.InvariantCulture);
            // Whole numbers from 0 to 65535 get the 3-byte form. For example 42 becomes tag 30
            // with 42 in bytes 1 and 2. A value such as 3.5 has a fraction of 0.5, which exceeds
            // Epsilon, so it takes the 9-byte double form with tag 31. The range checks run before
            // the ushort cast.
            if (num >= 0.0 && num <= 65535.0 && !(num - (double)(ushort)num > double.Epsilon))
            {
                ushort num2 = (ushort)num;
                buffer.qpy(new byte[3]);
                buffer.qpz()[0] = 30;
                Array.Copy(BitConverter.GetBytes(num2), 0, buffer.qpz(), 1, 2);
            }
            else
            {
                buffer.qpy(new byte[9]);
                buffer.qpz()[0] = 31;
                Array.Copy(BitConverter.GetBytes(num), 0, buffer.qpz(), 1, 8);
            }
            return;
        }
        if (text.IndexOf(',') != -1)
        {
            string[] parts = RecordFactory2.alek(text);
            // A split that yields a single part is not treated as a list and falls through to the
            // later checks.
            if (parts != null && parts.Length != 1)
            {
                ArrayList tokens = new ArrayList();
                int length = 2;
                for (int i = 0; i < parts.Length; i++)
                {
                    buffer.qpz(parts[i]);
                    // Clears the output before each part, so a part that produces no bytes is
                    // skipped by the null check below.
                    buffer.qpy((byte[])null);
                    if (HasSheetSeparator(buffer.qpy()))
                    {
                        buffer.qpy(CompileReference(buffer, buffer.qpy(), kind));
                    }
                    else
                    {
                        buffer.qpy(EncodeFormula(buffer, kind));
                    }
                    if (buffer.qpz() != null)
                    {
                        tokens.Add(buffer.qpz());
                        // Each part reserves its own length plus one byte. Together with the base
                        // of 2, this covers the 3-byte header and one 16 separator for every part
                        // after the first.
                        length += buffer.qpz().Length + 1;
                    }
                }
                buffer.qpy(new byte[length]);
                buffer.qpz()[0] = 41;
                // Bytes 1 and 2 hold the payload size, which is the total length minus the 3-byte
                // header.
                Array.Copy(BitConverter.GetBytes((ushort)(length - 3)), 0, buffer.qpz(), 1, 2);
                int offset = 3;
                for (int j = 0; j < tokens.Count; j++)
                {
                    byte[] token = (byte[])tokens[j];
                    Array.Copy(token, 0, buffer.qpz(), offset, token.Length);
                    offset += token.Length;
                    // The separator byte follows every token except the first.
                    if (j > 0)
                    {
                        buffer.qpz()[offset] = 16;
                        offset++;
                    }
                }
                return;
            }
        }
        if (IsPlainSheetName(text))
        {
            // The two values from aitv are written as ushorts into bytes 1 to 4, and bytes 5 and 6
            // stay zero. A kind outside the three cases leaves the tag at 0.
            int[] array = CellRangeResolver.aitv(cellTable, text);
            buffer.qpy(new byte[7]);
            switch (kind)
            {
                case ReferenceKind.Reference:
                    buffer.qpz()[0] = 57;
                    break;
                case ReferenceKind.Value:
                    buffer.qpz()[0] = 89;
                    break;
                case ReferenceKind.Array:
                    buffer.qpz()[0] = 121;
                    break;
            }
            Array.Copy(BitConverter.GetBytes((ushort)array[0]), 0, buffer.qpz(), 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)array[1]), 0, buffer.qpz(), 3, 2);
            return;
        }
        if (cellTable.sqf() == null && IsBracketedName(text))
        {
            // Without a worksheet the sheet index passed on is -1.
            int sheetIndex = -1;
            if (worksheet != null)
            {
                sheetIndex = worksheet.tos().afnu().lhf();
            }
            buffer.qpy(AreaTokenWriter.azeu(cellTable, sheetIndex, baseColumn, baseRow, text, kind, out flag));
            // A true flag from azeu is recorded on the writer through SetReferenceFlag.
            if (flag)
            {
                SetReferenceFlag(true);
            }
            return;
        }
        if (HasSheetSeparator(text))
        {
            buffer.qpy(CompileReference(buffer, text, kind));
        }
        else
        {
            buffer.qpy(EncodeFormula(buffer, kind));
        }
    }

    /// <summary>
    /// Returns a token array rather than storing it on the buffer. WriteOperandToken stores the
    /// result itself. Every failure path, including exceptions, returns WriteNameReference instead.
    /// </summary>
    internal byte[] CompileReference(FormulaBuffer buffer, string reference, ReferenceKind kind)
    {
        int row = 0;
        int column = 0;
        bool rowAbsolute = false;
        bool columnAbsolute = false;
        bool parsedFlag1 = false;
        bool parsedFlag2 = false;
        byte[] array;
        if (cellTable != null && cellTable.sqx() != null && cellTable.sqx().Count != 0)
        {
            cellTable.srl();
        }
        try
        {
            // Splits at the last '!' unless that '!' ends the text, in which case the first one is
            // used. For "Sheet1!A1" the sheet is "Sheet1" and the cell text is "A1".
            int num = reference.LastIndexOf('!');
            if (num == reference.Length - 1)
            {
                num = reference.IndexOf('!');
            }
            if (num != -1)
            {
                string sheetName = reference.Substring(0, num);
                sheetName = UnquoteSheetName(sheetName);
                string text = reference.Substring(num + 1).ToUpper();
                int[] array2 = RecordFactory2.alek(cellTable, sheetName);
                int sheetIndex = array2[0];
                int num3 = array2[1];
                int num4 = array2[2];
                // A sheet index of -1 from alek sends the whole reference to name handling.
                if (sheetIndex == -1)
                {
                    return WriteNameReference(buffer, reference, kind);
                }
                if (ParseCellReference(text, out row, out column, false, ref rowAbsolute, ref columnAbsolute, ref parsedFlag1, ref parsedFlag2))
                {
                    // Sheet-qualified cell: a tag byte, the sheet index in bytes 1 and 2, and the
                    // cell fields written by WriteRefBytes from byte 3.
                    array = new byte[7];
                    WriteRefBytes(array, 3, row, column, rowAbsolute, columnAbsolute);
                    switch (kind)
                    {
                        case ReferenceKind.Reference:
                            array[0] = 58;
                            break;
                        case ReferenceKind.Value:
                            array[0] = 90;
                            break;
                        case ReferenceKind.Array:
                            array[0] = 122;
                            break;
                    }
                    Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, array, 1, 2);
                    return array;
                }
                // Cell text equal to the string returned by RecordTableEnumerator.b for key 4 gets
                // a 7-byte token that carries only the tag and the sheet index.
                if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
                {
                    array = new byte[7];
                    switch (kind)
                    {
                        case ReferenceKind.Reference:
                            array[0] = 60;
                            break;
                        case ReferenceKind.Value:
                            array[0] = 92;
                            break;
                        case ReferenceKind.Array:
                            array[0] = 124;
                            break;
                    }
                    Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, array, 1, 2);
                    return array;
                }
                return BuildNameReference(cellTable, num3, sheetIndex, num4, text, buffer.qqc(), kind);
            }
            reference = reference.ToUpper();
            if (!ParseCellReference(reference, out row, out column, false, ref rowAbsolute, ref columnAbsolute, ref parsedFlag1, ref parsedFlag2))
            {
                return WriteNameReference(buffer, reference, kind);
            }
            // Local cell layout: tag, row in bytes 1 and 2, column in byte 3, flags in byte 4.
            array = new byte[5];
            if (!UsesRelativeReferences() || rowAbsolute)
            {
                Array.Copy(BitConverter.GetBytes(row), 0, array, 1, 2);
            }
            else if (row < baseColumn)
            {
                Array.Copy(BitConverter.GetBytes((ushort)(65535 - baseColumn + row + 1)), 0, array, 1, 2);
            }
            else
            {
                Array.Copy(BitConverter.GetBytes((ushort)(row - baseColumn)), 0, array, 1, 2);
            }
            if (!UsesRelativeReferences() || columnAbsolute)
            {
                array[3] = (byte)column;
            }
            else if (column < baseRow)
            {
                array[3] = (byte)(255 - baseRow + column + 1);
            }
            else
            {
                array[3] = (byte)(column - baseRow);
            }
            // The relative bits (64 for the column, 128 for the row) are set whether or not
            // relative mode is on.
            if (!columnAbsolute)
            {
                array[4] |= 64;
            }
            if (!rowAbsolute)
            {
                array[4] |= 128;
            }
            // The 44/76/108 tags are used only in relative mode when at least one part is
            // relative. Otherwise the 36/68/100 tags are used.
            if (UsesRelativeReferences() && (!columnAbsolute || !rowAbsolute))
            {
                switch (kind)
                {
                    case ReferenceKind.Reference:
                        array[0] = 44;
                        break;
                    case ReferenceKind.Value:
                        array[0] = 76;
                        break;
                    case ReferenceKind.Array:
                        array[0] = 108;
                        break;
                }
            }
            else
            {
                switch (kind)
                {
                    case ReferenceKind.Reference:
                        array[0] = 36;
                        break;
                    case ReferenceKind.Value:
                        array[0] = 68;
                        break;
                    case ReferenceKind.Array:
                        array[0] = 100;
                        break;
                }
            }
            return array;
        }
        catch (Exception)
        {
            // Any exception thrown while parsing or encoding turns the input into a name
            // reference.
            return WriteNameReference(buffer, reference, kind);
        }
    }
}
