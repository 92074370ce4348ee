/*
 * Turns textual cell and range references into fixed-layout byte tokens. EncodeRecord splits a
 * reference name on its colons and '!' marks, then passes each part to EncodeRange, to
 * BuildReference or to the sheet-qualified encoders. ParseReference and DateConverter turn each
 * part into zero-based row and column numbers. Whenever IsRelativeMode() is true, non-absolute
 * rows and columns are stored as offsets from LowBound and HighBound. The result is a stream of
 * operand tokens, with byte 17 written after each pair that must be joined.
 */
using System;
using System.Collections;

internal partial class CellAddressParser
{
    /// <summary>
    /// Writes a two-byte row at code, a one-byte column at code+2, and relative flags at code+3,
    /// which are ORed into that byte and so keep any bits already there. In relative mode, a row
    /// below LowBound wraps modulo 65536: with LowBound 10 and row 7, 65535-10+7+1 gives 65533,
    /// which is -3 as a ushort. A column below HighBound wraps modulo 256 in the same way: with
    /// HighBound 5 and column 3, the stored byte is 254.
    /// </summary>
    internal void WriteCompressedIndex(byte[] array, int code, int row, int column, bool rowAbsolute, bool columnAbsolute)
    {
        if (!IsRelativeMode() || rowAbsolute)
        {
            // BitConverter gives the int in machine byte order, so on a little-endian system these
            // two bytes are the low 16 bits of the row.
            Array.Copy(BitConverter.GetBytes(row), 0, array, code, 2);
        }
        else if (row < LowBound)
        {
            Array.Copy(BitConverter.GetBytes((ushort)(65535 - LowBound + row + 1)), 0, array, code, 2);
        }
        else
        {
            Array.Copy(BitConverter.GetBytes((ushort)(row - LowBound)), 0, array, code, 2);
        }

        if (!IsRelativeMode() || columnAbsolute)
        {
            array[code + 2] = (byte)column;
        }
        else if (column < HighBound)
        {
            array[code + 2] = (byte)(255 - HighBound + column + 1);
        }
        else
        {
            array[code + 2] = (byte)(column - HighBound);
        }

        // Bit 64 marks a relative column and bit 128 marks a relative row. Both are set
        // independently of the relative-mode offset applied above.
        if (!columnAbsolute)
        {
            array[code + 3] |= 64;
        }
        if (!rowAbsolute)
        {
            array[code + 3] |= 128;
        }
    }

    /// <summary>
    /// With no colon, the name is a single reference. With one colon, it is a range,
    /// sheet-qualified if the start part holds '!'. With several colons and a '!', it is a sheet
    /// span such as "Sheet1:Sheet3!A1:B2", which splits into Sheet1, Sheet3, A1 and B2.
    /// </summary>
    private byte[] EncodeRecord(RecordNode node, TextAlignment2 tokenClass)
    {
        int first = node.Name.IndexOf(':');
        if (first == -1)
        {
            return BuildReference(node, node.Name, tokenClass);
        }
        int last = node.Name.LastIndexOf(':');
        // A backslash right after the first colon means that colon is not a range separator, so
        // the last colon is used instead. This also routes the name into the single-colon branch.
        if (first != node.Name.Length - 1 && node.Name[first + 1] == '\\')
        {
            first = last;
        }
        int sheet = node.Name.LastIndexOf('!');
        if (first == last)
        {
            string start = node.Name.Substring(0, first);
            string end = node.Name.Substring(first + 1).TrimEnd();
            if (start == null || end == null)
            {
                return null;
            }
            sheet = start.LastIndexOf('!');
            if (sheet != -1)
            {
                return EncodeReference(node, start, end, sheet, tokenClass);
            }
            return EncodeRange(node, start, end, tokenClass);
        }
        if (sheet != -1)
        {
            string firstSheet = node.Name.Substring(0, first);
            string lastSheet = node.Name.Substring(first + 1, sheet - first - 1);
            string startCell = node.Name.Substring(sheet + 1, last - sheet - 1);
            string endCell = node.Name.Substring(last + 1);
            return EncodeCellReference(node, firstSheet, lastSheet, startCell, endCell, tokenClass);
        }

        // Several colons without a sheet mark: parts are taken in pairs as ranges, and an odd
        // trailing part becomes a single reference. For "A1:B2:C3", the result is the range A1:B2,
        // then the reference C3, then byte 17.
        string[] parts = node.Name.Split(':');
        ArrayList pieces = new ArrayList();
        int length = 0;
        for (int i = 0; i < parts.Length; i += 2)
        {
            byte[] piece;
            if (i + 1 < parts.Length)
            {
                piece = EncodeRange(node, parts[i], parts[i + 1], tokenClass);
            }
            else
            {
                piece = BuildReference(node, parts[i], tokenClass);
            }
            pieces.Add(piece);
            length += piece.Length;
            // Each piece after the first needs one extra byte for the 17 written after it in the
            // copy loop below. The two loops must stay in step so that length matches what is
            // written.
            if (i != 0)
            {
                length++;
            }
        }

        byte[] result = new byte[length];
        int offset = 0;
        for (int i = 0; i < pieces.Count; i++)
        {
            byte[] piece = (byte[])pieces[i];
            Array.Copy(piece, 0, result, offset, piece.Length);
            offset += piece.Length;
            if (i != 0)
            {
                result[offset++] = 17;
            }
        }
        return result;
    }

    /// <summary>
    /// Builds a 9-byte area token. Byte 0 is the token code, bytes 1-2 the first row, bytes 3-4 the
    /// last row, byte 5 the first column, byte 6 the first flags, byte 7 the last column, and byte
    /// 8 the last flags. Any exception inside the try, including from the fallback path, is
    /// rethrown as FormulaException with InvalidReference.
    /// </summary>
    internal byte[] EncodeRange(RecordNode node, string first, string last, TextAlignment2 tokenClass)
    {
        byte[] result = new byte[9];
        bool firstRowAbsolute = false;
        bool firstColumnAbsolute = false;
        bool firstWholeRow = false;
        bool firstWholeColumn = false;
        bool lastRowAbsolute = false;
        bool lastColumnAbsolute = false;
        bool lastWholeRow = false;
        bool lastWholeColumn = false;
        try
        {
            int firstRow;
            int firstColumn;
            int lastRow;
            int lastColumn;
            bool firstParsed = TryParseCellAddress(first, out firstRow, out firstColumn, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstWholeRow, ref firstWholeColumn);
            bool lastParsed = TryParseCellAddress(last, out lastRow, out lastColumn, true, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastWholeRow, ref lastWholeColumn);

            // If either end fails to parse, or the two ends disagree on being a whole row or whole
            // column, the ends are encoded as two separate references followed by byte 17. Unless
            // the class is Array, that class is forced to Reference.
            if (!firstParsed || !lastParsed || firstWholeRow != lastWholeRow || firstWholeColumn != lastWholeColumn)
            {
                if (tokenClass != TextAlignment2.Array)
                {
                    tokenClass = TextAlignment2.Reference;
                }
                // The node's Name and Data are overwritten here, and the node is left holding the
                // last part.
                node.Name = first;
                node.Data = null;
                byte[] start = BuildReference(node, node.Name, tokenClass);
                node.Name = last;
                node.Data = null;
                byte[] end = BuildReference(node, node.Name, tokenClass);
                result = new byte[start.Length + end.Length + 1];
                Array.Copy(start, 0, result, 0, start.Length);
                Array.Copy(end, 0, result, start.Length, end.Length);
                result[result.Length - 1] = 17;
                return result;
            }

            // For a whole-row range the column bytes span 0 to 255: byte 5 stays zero and byte 7
            // is set to 255. Only row flags are set.
            if (firstWholeRow)
            {
                if (!IsRelativeMode() || firstRowAbsolute)
                {
                    Array.Copy(BitConverter.GetBytes(firstRow), 0, result, 1, 2);
                }
                else if (firstRow < LowBound)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - LowBound + firstRow + 1)), 0, result, 1, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(firstRow - LowBound)), 0, result, 1, 2);
                }
                result[7] = 255;
                if (!firstRowAbsolute)
                {
                    result[6] |= 128;
                }

                if (!IsRelativeMode() || lastRowAbsolute)
                {
                    Array.Copy(BitConverter.GetBytes(lastRow), 0, result, 3, 2);
                }
                else if (lastRow < LowBound)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - LowBound + lastRow + 1)), 0, result, 3, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(lastRow - LowBound)), 0, result, 3, 2);
                }
                if (!lastRowAbsolute)
                {
                    result[8] |= 128;
                }
            }
            else if (firstWholeColumn)
            {
                // For a whole-column range, the first row stays 0 and the last row becomes 65535
                // through the two 255 bytes. Only column flags are set.
                result[3] = 255;
                result[4] = 255;
                if (!IsRelativeMode() || firstColumnAbsolute)
                {
                    result[5] = (byte)firstColumn;
                }
                else if (firstColumn < HighBound)
                {
                    result[5] = (byte)(255 - HighBound + firstColumn + 1);
                }
                else
                {
                    result[5] = (byte)(firstColumn - HighBound);
                }
                if (!firstColumnAbsolute)
                {
                    result[6] |= 64;
                }

                if (!IsRelativeMode() || lastColumnAbsolute)
                {
                    result[7] = (byte)lastColumn;
                }
                else if (lastColumn < HighBound)
                {
                    result[7] = (byte)(255 - HighBound + lastColumn + 1);
                }
                else
                {
                    result[7] = (byte)(lastColumn - HighBound);
                }
                if (!lastColumnAbsolute)
                {
                    result[8] |= 64;
                }
            }
            else
            {
                if (!IsRelativeMode() || firstRowAbsolute)
                {
                    Array.Copy(BitConverter.GetBytes(firstRow), 0, result, 1, 2);
                }
                else if (firstRow < LowBound)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - LowBound + firstRow + 1)), 0, result, 1, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(firstRow - LowBound)), 0, result, 1, 2);
                }

                if (!IsRelativeMode() || firstColumnAbsolute)
                {
                    result[5] = (byte)firstColumn;
                }
                else if (firstColumn < HighBound)
                {
                    result[5] = (byte)(255 - HighBound + firstColumn + 1);
                }
                else
                {
                    result[5] = (byte)(firstColumn - HighBound);
                }
                if (!firstRowAbsolute)
                {
                    result[6] |= 128;
                }
                if (!firstColumnAbsolute)
                {
                    result[6] |= 64;
                }

                if (!IsRelativeMode() || lastRowAbsolute)
                {
                    Array.Copy(BitConverter.GetBytes(lastRow), 0, result, 3, 2);
                }
                else if (lastRow < LowBound)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - LowBound + lastRow + 1)), 0, result, 3, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(lastRow - LowBound)), 0, result, 3, 2);
                }

                if (!IsRelativeMode() || lastColumnAbsolute)
                {
                    result[7] = (byte)lastColumn;
                }
                else if (lastColumn < HighBound)
                {
                    result[7] = (byte)(255 - HighBound + lastColumn + 1);
                }
                else
                {
                    result[7] = (byte)(lastColumn - HighBound);
                }
                if (!lastRowAbsolute)
                {
                    result[8] |= 128;
                }
                if (!lastColumnAbsolute)
                {
                    result[8] |= 64;
                }
            }
        }
        catch (Exception)
        {
            throw new FormulaException(ErrorCode3.InvalidReference, errorMessage);
        }

        // Only the last corner's flags decide this. If either its row or its column is relative in
        // relative mode, code 45 is used whatever tokenClass is. A class not listed in the switch
        // leaves byte 0 as zero.
        if (IsRelativeMode() && (!lastColumnAbsolute || !lastRowAbsolute))
        {
            result[0] = 45;
        }
        else
        {
            switch (tokenClass)
            {
                case TextAlignment2.Reference:
                    result[0] = 37;
                    break;
                case TextAlignment2.Value:
                    result[0] = 69;
                    break;
                case TextAlignment2.Array:
                    result[0] = 101;
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns zero-based coordinates. Text not starting with an uppercase letter is a row number
    /// only, so "5" gives row 4, and its column is 0 for a start or 255 for an end. A lowercase
    /// first letter also lands in the row branch, where int.Parse throws FormatException. An empty
    /// string throws on text[0].
    /// </summary>
    private void ParseReference(string text, out int row, out int column, bool isStart)
    {
        if (text[0] < 'A' || text[0] > 'Z')
        {
            row = int.Parse(text);
            row--;
            if (!isStart)
            {
                column = 255;
            }
            else
            {
                column = 0;
            }
            return;
        }
        // Letters with no trailing digit form a whole-column reference. Its row defaults to 0 for
        // a start and 65535 for an end, matching the limits written by EncodeRange.
        if (text[text.Length - 1] < '0' || text[text.Length - 1] > '9')
        {
            column = DateConverter.GetColumnIndex(text);
            if (!isStart)
            {
                row = 65535;
            }
            else
            {
                row = 0;
            }
            return;
        }
        DateConverter.ParseCellName(text, out row, out column);
    }

    /// <summary>
    /// Strips one pair of enclosing single quotes and applies a replacement to the inner text.
    /// Unquoted text is returned unchanged. A lone quote character passes the check, but Substring
    /// then gets a length of -1 and throws.
    /// </summary>
    private string UnquoteText(string text)
    {
        int key = 5;
        if (text[0] == '\'' && text[text.Length - 1] == '\'')
        {
            text = text.Substring(1, text.Length - 2);
            text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        return text;
    }
}
