/*
 * Turns binary formula token data into formula text. The text is built in the shared builder kio,
 * and a read cursor kis walks the byte array. WriteArrayConstant and WriteFunctionArguments share
 * the positions list, which holds offsets in kio where an operand's text begins. Later steps use
 * those offsets to insert separators or wrapping text before operands that were already written.
 * The Format methods return standalone reference text for cells and areas, with absolute markers
 * taken from flag bits, and ReadSheetName resolves a sheet reference through kip.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FormulaTokenWriter
{
    private void WriteArrayConstant(byte[] data, ArrayList positions)
    {
        // Records where the constant's text starts, so a later function-argument step can insert
        // text before it.
        positions.Add(kio.Length);
        kio.Append('{');
        // The header holds the column count and then the row count, each as a 32-bit integer read
        // at kis. After the header, each element starts with one type byte.
        int columns = BitConverter.ToInt32(data, kis);
        kis += 4;
        int rows = BitConverter.ToInt32(data, kis);
        kis += 4;

        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                // Separators go only between elements, so a 2 by 2 array comes out as {a,b;c,d}.
                bool isLastColumn = column == columns - 1;
                byte valueType = data[kis];
                switch (valueType)
                {
                    // A number is eight bytes of double after the type byte, so the cursor moves 1
                    // + 8 = 9 bytes in total.
                    case 0:
                    {
                        kis++;
                        kio.Append(BitConverter.ToDouble(data, kis));
                        kis += 8;
                        if (!isLastColumn)
                        {
                            kio.Append(',');
                        }
                        break;
                    }
                    case 1:
                    {
                        kis++;
                        // The length counts UTF-16 characters, so the text takes length * 2 bytes.
                        // For example, 3 characters span 6 bytes and the cursor moves 1 + 2 + 6 =
                        // 9 bytes.
                        int length = BitConverter.ToUInt16(data, kis);
                        if (length != 0)
                        {
                            kio.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("§à©≠º©≈\n¥Æì", 1));
                            // The string from the call above is written on both sides of non-empty
                            // text. An empty string writes nothing, and the comma rule still
                            // applies to it.
                            string text = Encoding.Unicode.GetString(data, kis + 2, length * 2);
                            kis += 2 + length * 2;
                            kio.Append(text);
                            kio.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("§à©≠º©≈\n¥Æì", 1));
                        }
                        else
                        {
                            // A zero-length string still has its two length bytes, so these are
                            // skipped.
                            kis += 2;
                        }
                        if (!isLastColumn)
                        {
                            kio.Append(',');
                        }
                        break;
                    }
                    case 2:
                    {
                        // The byte after the type byte holds the value, and only 1 counts as true.
                        // StringBuilder writes the bool as True or False.
                        kio.Append(data[kis + 1] == 1);
                        if (!isLastColumn)
                        {
                            kio.Append(',');
                        }
                        kis += 2;
                        break;
                    }
                    case 3:
                    {
                        break;
                    }
                    case 4:
                    {
                        // The byte after the type byte is passed to BitPacking.waw, and the
                        // element takes five bytes in total.
                        kio.Append(BitPacking.waw(data[kis + 1]));
                        if (!isLastColumn)
                        {
                            kio.Append(',');
                        }
                        kis += 5;
                        break;
                    }
                }
            }

            if (row != rows - 1)
            {
                kio.Append(';');
            }
        }

        kio.Append('}');
    }

    private void WriteFormulaTokens(byte[] data, ref int offset, ArrayList positions)
    {
        // The cursor points at the attribute's type byte. Every branch leaves offset past the
        // attribute.
        byte attributeType = data[offset];

        if (attributeType == 4)
        {
            // A type 4 attribute has a two-byte length three bytes after its start. That length is
            // then added to the offset at which it was read.
            offset = offset + 3;
            int skip = BitConverter.ToUInt16(data, offset);
            offset = offset + skip;
            return;
        }

        if (attributeType == 16)
        {
            // A type 16 attribute wraps the most recent operand, so positions must not be empty
            // here. The same string is inserted at the operand's recorded start and appended at
            // the current end.
            int start = (int)positions[positions.Count - 1];
            kio.Insert(start, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("§à©≠º©≈\n¥Æì", 0));
            kio.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("§à©≠º©≈\n¥Æì", 0));
        }

        // Type 16 and every other type except 4 take three bytes.
        offset = offset + 3;
    }

    private void AppendColumnName(byte column, StringBuilder builder)
    {
        // The index splits into a first letter and a second letter. For example, 27 gives high 1
        // and low 1, which becomes AB. Index 26 becomes AA, and 0 becomes A.
        byte high = (byte)(column / 26);
        byte low = (byte)(column % 26);

        if (high > 0)
        {
            // Adding 64 makes high 1 into A, because high 0 means there is no first letter.
            char first = (char)(high + 64);
            char second = (char)(low + 65);
            builder.Append(first);
            builder.Append(second);
            return;
        }

        builder.Append((char)(low + 65));
    }

    private string ReadSheetName(byte[] data, int offset, out bool isMissing)
    {
        isMissing = false;
        // The sheet reference is an unsigned 16-bit index at offset, and it is mapped through kip.
        int referenceIndex = BitConverter.ToUInt16(data, offset);
        int sheetIndex = kip.rgl().klu(referenceIndex);

        // A mapped index outside 0 to kip.Count - 1 sets isMissing. The method then returns the
        // string from the call below instead of a name.
        if (sheetIndex < 0 || sheetIndex >= kip.Count)
        {
            isMissing = true;
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("§à©≠º©≈\n¥Æì", 4);
        }

        return IndexReader.amew(referenceIndex, kip, 0, (Hashtable)null);
    }

    private string FormatRelativeArea(byte[] data, int offset, int rowOffset, int columnOffset)
    {
        // The layout is first row at offset, last row at +4, first column at +8 and last column at
        // +10. The flag bytes are at +9 and +11.
        int firstRow = BitConverter.ToInt32(data, offset);
        int firstColumn = IndexReader.amex(data, offset + 8);
        int lastRow = BitConverter.ToInt32(data, offset + 4);
        int lastColumn = IndexReader.amex(data, offset + 10);

        StringBuilder result = new StringBuilder();

        // A clear bit 128 marks the row as absolute, and a clear bit 64 marks the column as
        // absolute.
        bool firstRowAbsolute = (data[offset + 9] & 128) == 0;
        bool firstColumnAbsolute = (data[offset + 9] & 64) == 0;
        bool lastRowAbsolute = (data[offset + 11] & 128) == 0;
        bool lastColumnAbsolute = (data[offset + 11] & 64) == 0;

        // Rows 0 to 1048575 cover whole columns, so only column letters are written, such as A:.C.
        if (firstRow == 0 && lastRow == 1048575)
        {
            if (firstColumnAbsolute)
            {
                result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("§à©≠º©≈\n¥Æì", 19));
            }
            result.Append(DateConverter2.ToColumnLetters(firstColumn));
            result.Append(':');
            result.Append('.');
            if (lastColumnAbsolute)
            {
                result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("§à©≠º©≈\n¥Æì", 19));
            }
            result.Append(DateConverter2.ToColumnLetters(lastColumn));
            return result.ToString();
        }

        // Columns 0 to 16383 cover whole rows, so only one-based row numbers are written.
        if (firstColumn == 0 && lastColumn == 16383)
        {
            if (firstRowAbsolute)
            {
                result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("§à©≠º©≈\n¥Æì", 19));
            }
            result.Append(firstRow + 1);
            result.Append(':');
            result.Append('.');
            if (lastRowAbsolute)
            {
                result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("§à©≠º©≈\n¥Æì", 19));
            }
            result.Append(lastRow + 1);
            return result.ToString();
        }

        if (firstColumnAbsolute)
        {
            result.Append('$');
        }
        else if (firstColumn + columnOffset <= 16383)
        {
            firstColumn += columnOffset;
        }
        else
        {
            firstColumn = firstColumn + columnOffset - 16383 - 1;
        }
        result.Append(DateConverter2.ToColumnLetters(firstColumn));

        if (firstRowAbsolute)
        {
            result.Append('$');
        }
        else if (firstRow + rowOffset <= 1048575)
        {
            firstRow += rowOffset;
        }
        else
        {
            firstRow = firstRow + rowOffset - 1048575 - 1;
        }
        result.Append(firstRow + 1);
        result.Append(':');
        result.Append('.');

        if (lastColumnAbsolute)
        {
            result.Append('$');
        }
        else if (lastColumn + columnOffset <= 16383)
        {
            lastColumn += columnOffset;
        }
        else
        {
            lastColumn = lastColumn + columnOffset - 16383 - 1;
        }
        result.Append(DateConverter2.ToColumnLetters(lastColumn));

        if (lastRowAbsolute)
        {
            result.Append('$');
        }
        else if (lastRow + rowOffset <= 1048575)
        {
            lastRow += rowOffset;
        }
        else
        {
            lastRow = lastRow + rowOffset - 1048575 - 1;
        }
        result.Append(lastRow + 1);
        return result.ToString();
    }

    private string FormatArea(byte[] data, int offset, int rowOffset, int columnOffset)
    {
        int firstRow = BitConverter.ToInt32(data, offset);
        int lastRow = BitConverter.ToInt32(data, offset + 4);

        int firstColumn = IndexReader.amex(data, offset + 8);
        int lastColumn = IndexReader.amex(data, offset + 10);

        StringBuilder result = new StringBuilder();

        bool firstRowAbsolute = (data[offset + 9] & 128) == 0;
        bool firstColumnAbsolute = (data[offset + 9] & 64) == 0;
        bool lastRowAbsolute = (data[offset + 11] & 128) == 0;
        bool lastColumnAbsolute = (data[offset + 11] & 64) == 0;

        // Whole-column and whole-row ranges are written without the cell parts, as in
        // FormatRelativeArea.
        if (firstRow == 0 && lastRow == 1048575)
        {
            if (firstColumnAbsolute)
            {
                result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("§à©≠º©≈\n¥Æì", 4));
            }
            result.Append(DateConverter2.ToColumnLetters(firstColumn));
            result.Append(':');
            result.Append('.');
            if (lastColumnAbsolute)
            {
                result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("§à©≠º©≈\n¥Æì", 4));
            }
            result.Append(DateConverter2.ToColumnLetters(lastColumn));
            return result.ToString();
        }

        if (firstColumn == 0 && lastColumn == 16383)
        {
            if (firstRowAbsolute)
            {
                result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("§à©≠º©≈\n¥Æì", 4));
            }
            result.Append(firstRow + 1);
            result.Append(':');
            result.Append('.');
            if (lastRowAbsolute)
            {
                result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("§à©≠º©≈\n¥Æì", 4));
            }
            result.Append(lastRow + 1);
            return result.ToString();
        }

        // Each end gets a '$' before its column letters and a '$' before its one-based row when
        // that part is absolute.
        if (firstColumnAbsolute)
        {
            result.Append('$');
        }
        result.Append(DateConverter2.ToColumnLetters(firstColumn));
        if (firstRowAbsolute)
        {
            result.Append('$');
        }
        result.Append(firstRow + 1);
        result.Append(':');
        result.Append('.');
        if (lastColumnAbsolute)
        {
            result.Append('$');
        }
        result.Append(DateConverter2.ToColumnLetters(lastColumn));
        if (lastRowAbsolute)
        {
            result.Append('$');
        }
        result.Append(lastRow + 1);
        return result.ToString();
    }

    private string FormatRelativeCell(byte[] data, int offset, int rowOffset, int columnOffset)
    {
        // Both readers are given the flag byte at offset + 5 along with the caller's offset for
        // that part.
        int row = IndexReader.amex(data, offset, rowOffset, data[offset + 5]);
        int column = IndexReader.amew(data, offset + 4, columnOffset, data[offset + 5]);

        byte flags = data[offset + 5];

        StringBuilder result = new StringBuilder();

        // A clear bit 64 marks the column as absolute, and a clear bit 128 marks the row as
        // absolute.
        if ((flags & 64) == 0)
        {
            result.Append('$');
        }
        result.Append(DateConverter2.ToColumnLetters(column));

        if ((flags & 128) == 0)
        {
            result.Append('$');
        }
        result.Append(DateConverter2.OneBasedText(row));
        return result.ToString();
    }

    private string FormatCell(byte[] data, int offset)
    {
        int row = BitConverter.ToInt32(data, offset);
        int column = IndexReader.amex(data, offset + 4);

        bool rowAbsolute = true;
        bool columnAbsolute = true;

        byte flags = data[offset + 5];

        if ((flags & 64) != 0)
        {
            columnAbsolute = false;
        }

        if ((flags & 128) != 0)
        {
            rowAbsolute = false;
        }

        // For an address of letters then digits, such as C5, all four absolute cases are handled
        // by inserting '$' signs.
        string address = DateConverter2.BuildCellAddress(row, column);

        if (!rowAbsolute && !columnAbsolute)
        {
            return address;
        }

        StringBuilder result = new StringBuilder(address);

        // An absolute column gets '$' at the front, which gives $C5.
        if (columnAbsolute)
        {
            result.Insert(0, '$');
        }

        if (!rowAbsolute)
        {
            return result.ToString();
        }

        // The search starts at index 1 because index 0 is a letter or the '$' just added. For
        // example, C5 becomes C$5, and $C5 becomes $C$5.
        for (int index = 1; index < result.Length; index++)
        {
            if (char.IsDigit(result[index]))
            {
                result.Insert(index, '$');
                return result.ToString();
            }
        }

        return null;
    }

    private void WriteFunctionArguments(byte[] data, int offset, ArrayList positions)
    {
        // The byte at offset holds the argument count plus one, and the last argumentCount entries
        // in positions mark where each argument's text starts.
        int argumentCount = data[offset] - 1;
        int position;

        // Commas are inserted from the last argument backwards. Each insertion then shifts only
        // text after it, so the earlier recorded offsets stay valid.
        for (int index = 1; index < argumentCount; index++)
        {
            position = (int)positions[positions.Count - index];
            kio.Insert(position, ',');
        }

        int firstArgument = positions.Count - argumentCount;
        // With no arguments, the current end of kio is recorded and used as the insertion point.
        if (firstArgument >= positions.Count)
        {
            position = kio.Length;
            positions.Add(position);
        }
        else
        {
            position = (int)positions[firstArgument];
        }

        // The string from this call is inserted before the first argument, and the same string is
        // appended after the last one.
        kio.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("§à©≠º©≈\n¥Æì", 13));

        if (data[offset] - 1 > 0)
        {
            // The argument start offsets are dropped once they are used, because the insertions
            // above have made them stale.
            positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
        }

        kio.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("§à©≠º©≈\n¥Æì", 13));
    }
}
