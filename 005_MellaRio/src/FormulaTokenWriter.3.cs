/*
 * Turns textual cell and area references into byte token arrays. EncodeFormula looks at where the
 * colons and '!' fall and passes the text to CompileReference, EncodeReference,
 * EncodeAreaReference or BuildCellRecord; when there are several colon-separated areas it joins
 * their tokens. WriteRefBytes and EncodeAreaReference store rows as 16 bits and columns as 8 bits.
 * In relative mode these are offsets from baseColumn and baseRow, wrapped to unsigned values. Bit
 * 128 of a flag byte marks a relative row and bit 64 a relative column; IsRelativeMode(), baseRow,
 * baseColumn and lastError are shared state.
 */
using System;
using System.Collections;

internal partial class FormulaTokenWriter
{
    /// <summary>
    /// Writes a 4-byte reference at offset: two row bytes, one column byte, then a flag byte. The
    /// flags are ORed into whatever buffer[offset + 3] already holds, so the caller must supply
    /// that byte cleared.
    /// </summary>
    internal void WriteRefBytes(byte[] buffer, int offset, int row, int column, bool rowAbsolute, bool columnAbsolute)
    {
        // BitConverter.GetBytes(int) returns four bytes in machine order; copying the first two
        // keeps the low 16 bits of the row on little-endian hosts.
        if (!IsRelativeMode() || rowAbsolute)
        {
            Array.Copy(BitConverter.GetBytes(row), 0, buffer, offset, 2);
        }
        else if (row < baseColumn)
        {
            // A row above the base is stored as a wrapped negative offset. For example, baseColumn
            // 5 and row 3 give 65535 - 5 + 3 + 1 = 65534, which is -2 in 16 bits.
            Array.Copy(BitConverter.GetBytes((ushort)(65535 - baseColumn + row + 1)), 0, buffer, offset, 2);
        }
        else
        {
            Array.Copy(BitConverter.GetBytes((ushort)(row - baseColumn)), 0, buffer, offset, 2);
        }

        // Columns get the same treatment in 8 bits against baseRow, so the offset wraps at 256
        // instead of 65536.
        if (!IsRelativeMode() || columnAbsolute)
        {
            buffer[offset + 2] = (byte)column;
        }
        else if (column < baseRow)
        {
            // For example, baseRow 5 and column 3 give 255 - 5 + 3 + 1 = 254, which is -2 as a
            // byte.
            buffer[offset + 2] = (byte)(255 - baseRow + column + 1);
        }
        else
        {
            buffer[offset + 2] = (byte)(column - baseRow);
        }

        // The relative flags are set from the absolute markers even outside relative mode, where
        // the row and column were written unchanged.
        if (!columnAbsolute)
        {
            buffer[offset + 3] |= 64;
        }

        if (!rowAbsolute)
        {
            buffer[offset + 3] |= 128;
        }
    }

    /// <summary>
    /// Picks an encoder from the number and position of colons in the buffer's text, plus any '!'.
    /// </summary>
    private byte[] EncodeFormula(FormulaBuffer buffer, ReferenceKind kind)
    {
        string text = buffer.GetText();
        int firstColon = text.IndexOf(':');
        // With no colon, the whole text is compiled as a single reference.
        if (firstColon == -1)
        {
            return CompileReference(buffer, buffer.GetText(), kind);
        }

        int lastColon = text.LastIndexOf(':');
        // When the first colon is followed by a backslash, the last colon is used instead, so that
        // colon does not split the text.
        if (firstColon != text.Length - 1 && text[firstColon + 1] == '\\')
        {
            firstColon = lastColon;
        }

        int sheetSeparator = text.LastIndexOf('!');
        // A single splitting colon forms one area. If the left side holds a '!', the
        // sheet-qualified path is used with that separator's index.
        if (firstColon == lastColon)
        {
            string left = text.Substring(0, firstColon);
            string right = text.Substring(firstColon + 1).TrimEnd();
            int leftSeparator = left.LastIndexOf('!');
            if (leftSeparator != -1)
            {
                return EncodeReference(buffer, left, right, leftSeparator, kind);
            }

            return EncodeAreaReference(buffer, left, right, kind);
        }

        // Several colons plus a '!' are split around the last '!'. For example,
        // "Sheet1:Sheet3!A1:B2" gives prefix "Sheet1", middle "Sheet3", start "A1" and end "B2".
        if (sheetSeparator != -1)
        {
            string prefix = text.Substring(0, firstColon);
            string middle = text.Substring(firstColon + 1, sheetSeparator - firstColon - 1);
            string start = text.Substring(sheetSeparator + 1, lastColon - sheetSeparator - 1);
            string end = text.Substring(lastColon + 1);
            return BuildCellRecord(buffer, prefix, middle, start, end, kind);
        }

        // Without '!', the parts are consumed in pairs as areas, and an odd trailing part is
        // compiled alone. For example, "A1:B2:C3" yields area(A1,B2) followed by
        // CompileReference(C3).
        string[] parts = text.Split(new char[] { ':' });
        ArrayList encodedParts = new ArrayList();
        int totalLength = 0;
        for (int index = 0; index < parts.Length; index += 2)
        {
            byte[] encoded;
            if (index + 1 < parts.Length)
            {
                encoded = EncodeAreaReference(buffer, parts[index], parts[index + 1], kind);
            }
            else
            {
                encoded = CompileReference(buffer, parts[index], kind);
            }

            encodedParts.Add(encoded);
            totalLength += encoded.Length;
            // Each part after the first adds one byte for the 17 that follows it in the output.
            if (index != 0)
            {
                totalLength++;
            }
        }

        byte[] result = new byte[totalLength];
        int position = 0;
        for (int index = 0; index < encodedParts.Count; index++)
        {
            byte[] encoded = (byte[])encodedParts[index];
            Array.Copy(encoded, 0, result, position, encoded.Length);
            position += encoded.Length;
            // The 17 is written after each later part, not between parts. "A1:B2:C3" therefore
            // becomes area bytes, C3 bytes, 17.
            if (index != 0)
            {
                result[position++] = 17;
            }
        }

        return result;
    }

    /// <summary>
    /// Builds a 9-byte area token. Byte 0 is the type. Bytes 1-2 hold the start row and bytes 3-4
    /// the end row. Byte 5 holds the start column and byte 6 its flags. Byte 7 holds the end column
    /// and byte 8 its flags.
    /// </summary>
    internal byte[] EncodeAreaReference(FormulaBuffer buffer, string start, string end, ReferenceKind kind)
    {
        byte[] token = new byte[9];
        bool startRowAbsolute = false;
        bool startColumnAbsolute = false;
        bool startRowsOnly = false;
        bool startColumnsOnly = false;
        bool endRowAbsolute = false;
        bool endColumnAbsolute = false;
        bool endRowsOnly = false;
        bool endColumnsOnly = false;
        try
        {
            int startRow;
            int startColumn;
            int endRow;
            int endColumn;
            bool startParsed = ParseReferencePart(start, out startRow, out startColumn, true, ref startRowAbsolute, ref startColumnAbsolute, ref startRowsOnly, ref startColumnsOnly);
            bool endParsed = ParseReferencePart(end, out endRow, out endColumn, true, ref endRowAbsolute, ref endColumnAbsolute, ref endRowsOnly, ref endColumnsOnly);

            // If either part fails to parse, or the two parts are not the same shape (rows-only
            // versus columns-only), each part is compiled on its own and the results are joined
            // with a trailing 17. Array kind is kept; any other kind becomes Reference.
            if (!startParsed || !endParsed || startRowsOnly != endRowsOnly || startColumnsOnly != endColumnsOnly)
            {
                if (kind != ReferenceKind.Array)
                {
                    kind = ReferenceKind.Reference;
                }

                // This overwrites the caller's buffer text and clears its tokens, so the buffer no
                // longer holds the original formula afterwards.
                buffer.SetText(start);
                buffer.SetTokens((byte[])null);
                byte[] startTokens = CompileReference(buffer, buffer.GetText(), kind);
                buffer.SetText(end);
                buffer.SetTokens((byte[])null);
                byte[] endTokens = CompileReference(buffer, buffer.GetText(), kind);
                byte[] range = new byte[startTokens.Length + endTokens.Length + 1];
                Array.Copy(startTokens, 0, range, 0, startTokens.Length);
                Array.Copy(endTokens, 0, range, startTokens.Length, endTokens.Length);
                range[range.Length - 1] = 17;
                return range;
            }

            // For a rows-only start such as "3", the start column stays 0 and the end column byte
            // is preset to 255. Only the row flag can be set.
            if (startRowsOnly)
            {
                if (!IsRelativeMode() || startRowAbsolute)
                {
                    Array.Copy(BitConverter.GetBytes(startRow), 0, token, 1, 2);
                }
                else if (startRow < baseColumn)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - baseColumn + startRow + 1)), 0, token, 1, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(startRow - baseColumn)), 0, token, 1, 2);
                }

                token[7] = 255;
                if (!startRowAbsolute)
                {
                    token[6] |= 128;
                }
            }
            else if (startColumnsOnly)
            {
                // For a columns-only start, the end row bytes are preset to 65535 and the start
                // row stays 0.
                token[3] = 255;
                token[4] = 255;
                if (!IsRelativeMode() || startColumnAbsolute)
                {
                    token[5] = (byte)startColumn;
                }
                else if (startColumn < baseRow)
                {
                    token[5] = (byte)(255 - baseRow + startColumn + 1);
                }
                else
                {
                    token[5] = (byte)(startColumn - baseRow);
                }

                if (!startColumnAbsolute)
                {
                    token[6] |= 64;
                }
            }
            else
            {
                if (!IsRelativeMode() || startRowAbsolute)
                {
                    Array.Copy(BitConverter.GetBytes(startRow), 0, token, 1, 2);
                }
                else if (startRow < baseColumn)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - baseColumn + startRow + 1)), 0, token, 1, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(startRow - baseColumn)), 0, token, 1, 2);
                }

                if (!IsRelativeMode() || startColumnAbsolute)
                {
                    token[5] = (byte)startColumn;
                }
                else if (startColumn < baseRow)
                {
                    token[5] = (byte)(255 - baseRow + startColumn + 1);
                }
                else
                {
                    token[5] = (byte)(startColumn - baseRow);
                }

                if (!startRowAbsolute)
                {
                    token[6] |= 128;
                }

                if (!startColumnAbsolute)
                {
                    token[6] |= 64;
                }
            }

            // The end part mirrors the start, writing to bytes 3-4, 7 and 8. The shape check above
            // guarantees it takes the same branch as the start.
            if (endRowsOnly)
            {
                if (!IsRelativeMode() || endRowAbsolute)
                {
                    Array.Copy(BitConverter.GetBytes(endRow), 0, token, 3, 2);
                }
                else if (endRow < baseColumn)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - baseColumn + endRow + 1)), 0, token, 3, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(endRow - baseColumn)), 0, token, 3, 2);
                }

                if (!endRowAbsolute)
                {
                    token[8] |= 128;
                }
            }
            else if (endColumnsOnly)
            {
                if (!IsRelativeMode() || endColumnAbsolute)
                {
                    token[7] = (byte)endColumn;
                }
                else if (endColumn < baseRow)
                {
                    token[7] = (byte)(255 - baseRow + endColumn + 1);
                }
                else
                {
                    token[7] = (byte)(endColumn - baseRow);
                }

                if (!endColumnAbsolute)
                {
                    token[8] |= 64;
                }
            }
            else
            {
                if (!IsRelativeMode() || endRowAbsolute)
                {
                    Array.Copy(BitConverter.GetBytes(endRow), 0, token, 3, 2);
                }
                else if (endRow < baseColumn)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - baseColumn + endRow + 1)), 0, token, 3, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(endRow - baseColumn)), 0, token, 3, 2);
                }

                if (!IsRelativeMode() || endColumnAbsolute)
                {
                    token[7] = (byte)endColumn;
                }
                else if (endColumn < baseRow)
                {
                    token[7] = (byte)(255 - baseRow + endColumn + 1);
                }
                else
                {
                    token[7] = (byte)(endColumn - baseRow);
                }

                if (!endRowAbsolute)
                {
                    token[8] |= 128;
                }

                if (!endColumnAbsolute)
                {
                    token[8] |= 64;
                }
            }
        }
        catch (Exception)
        {
            // Any exception inside the try, including those from the fallback compilation, is
            // rethrown as an invalid-cell-reference error carrying lastError.
            throw new FormulaException(ErrorCode.InvalidCellReference, lastError);
        }

        // In relative mode, a relative end row or end column alone decides type byte 45, whatever
        // the kind. The start flags are not checked here.
        if (IsRelativeMode() && (!endColumnAbsolute || !endRowAbsolute))
        {
            token[0] = 45;
            return token;
        }

        // A kind not listed here leaves the type byte 0.
        switch (kind)
        {
            case ReferenceKind.Reference:
                token[0] = 37;
                break;
            case ReferenceKind.Value:
                token[0] = 69;
                break;
            case ReferenceKind.Array:
                token[0] = 101;
                break;
        }

        return token;
    }

    /// <summary>
    /// Fills row and column from one side of an area. A missing dimension is filled with the lowest
    /// value for a start and the highest for an end. The reference must be non-empty, or indexing
    /// [0] throws.
    /// </summary>
    private void ParseReferenceBounds(string reference, out int row, out int column, bool isStart)
    {
        // Text not starting with an uppercase letter is read as a 1-based row number. For example,
        // "5" gives row 4, with column 0 for a start or 255 for an end.
        if (reference[0] < 'A' || reference[0] > 'Z')
        {
            row = int.Parse(reference);
            row = row - 1;
            column = isStart ? 0 : 255;
            return;
        }

        // Text not ending in a digit is read as column letters only, with row 0 for a start or
        // 65535 for an end.
        if (reference[reference.Length - 1] < '0' || reference[reference.Length - 1] > '9')
        {
            column = ColumnLetters.GetColumnIndex(reference);
            row = isStart ? 0 : 65535;
            return;
        }

        ColumnLetters.ParseCellName(reference, out row, out column);
    }

    private string UnquoteSheetName(string name)
    {
        // The quotes are stripped only when the name both starts and ends with an apostrophe;
        // otherwise it is returned as is. The name must be non-empty.
        if (name[0] == '\'' && name[name.Length - 1] == '\'')
        {
            name = name.Substring(1, name.Length - 2);
            // After the quotes are stripped, every occurrence of one string returned by
            // RecordTableEnumerator.DecryptString is replaced with another, inside the sheet name.
            name = name.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", 18));
        }

        return name;
    }
}
