/*
 * Turns formula token bytes into formula text, building it in the shared formulaText builder and
 * reading the token bytes through the shared TokenEnd cursor. The positions list records where
 * each operand starts in formulaText. ParseFormula pushes such a start, while InsertSeparators and
 * ApplyDelimiters use the newest starts to insert commas, bracket text or a function name before
 * operands already written, then pop all but the first start. ApplyRangeMarkers wraps the newest
 * operand in place. The three reference readers turn row, column and flag bytes into address text,
 * shifting relative parts by an offset with wrap-around.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder
{
    /// <summary>
    /// Parses a constant array at the current token position into the formula text.
    /// </summary>
    /// <param name="record">Array of bytes that holds the formula tokens.</param>
    /// <param name="positions">Start positions of the parsed operands.</param>
    private void ParseFormula(byte[] record, ArrayList positions)
    {
        // Records where the array starts so that later separator or function handling can insert
        // text before it.
        positions.Add(formulaText.Length);
        formulaText.Append('{');
        // The header stores the column count minus one in one byte and the row count minus one in
        // two bytes, so bytes 2, 1, 0 give 3 columns and 2 rows.
        int columnCount = record[TokenEnd] + 1;
        TokenEnd++;
        int rowCount = BitConverter.ToUInt16(record, TokenEnd) + 1;
        TokenEnd += 2;

        // Values within a row are joined by commas and rows by semicolons, so a 3 by 2 array is
        // written as {a,b,c;d,e,f}.
        for (int row = 0; row < rowCount; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                bool isLastColumn = column == columnCount - 1;
                // Each value is a type byte followed by its payload; types 0, 1, 4 and 16 each
                // take nine bytes in total, while strings vary in length.
                byte valueType = record[TokenEnd];
                switch (valueType)
                {
                    case 0:
                        TokenEnd += 9;
                        if (!isLastColumn)
                        {
                            formulaText.Append(',');
                        }
                        break;

                    case 1:
                        TokenEnd++;
                        // Invariant culture keeps the decimal separator a period whatever the
                        // current culture is.
                        formulaText.Append(BitConverter.ToDouble(record, TokenEnd).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        TokenEnd += 8;
                        if (!isLastColumn)
                        {
                            formulaText.Append(',');
                        }
                        break;

                    case 2:
                    {
                        TokenEnd++;
                        // Two bytes hold the character count and the next byte is a flag: nonzero
                        // means two bytes per character (UTF-16), zero means one byte per
                        // character.
                        int length = BitConverter.ToUInt16(record, TokenEnd);
                        formulaText.Append(RecordTableEnumerator.b("", 2));
                        if (length == 0)
                        {
                            // An empty string consumes only the two count bytes and the flag byte.
                            TokenEnd += 3;
                        }
                        else
                        {
                            string text;
                            if (record[TokenEnd + 2] != 0)
                            {
                                text = Encoding.Unicode.GetString(record, TokenEnd + 3, length * 2);
                                // Five UTF-16 characters advance the cursor by 3 + 10 = 13 bytes,
                                // which skips the count, the flag and the character data.
                                TokenEnd += 3 + length * 2;
                            }
                            else
                            {
                                // Code page 28591 decodes one byte per character, so the cursor
                                // advances by the character count rather than by double it.
                                text = Encoding.GetEncoding(28591).GetString(record, TokenEnd + 3, length);
                                TokenEnd += 3 + length;
                            }

                            if (!string.IsNullOrEmpty(text))
                            {
                                text = text.Replace(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
                            }

                            formulaText.Append(text);
                        }

                        formulaText.Append(RecordTableEnumerator.b("", 2));
                        if (!isLastColumn)
                        {
                            formulaText.Append(',');
                        }
                        break;
                    }

                    case 4:
                        if (record[TokenEnd + 1] == 1)
                        {
                            formulaText.Append(RecordTableEnumerator.b("", 2));
                        }
                        else
                        {
                            formulaText.Append(RecordTableEnumerator.b("", 2));
                        }

                        if (!isLastColumn)
                        {
                            formulaText.Append(',');
                        }
                        // The cursor moves only after the text is written, because the branch
                        // above reads its payload byte at TokenEnd + 1.
                        TokenEnd += 9;
                        break;

                    case 16:
                        // The byte after the type byte goes to ByteText.xoj, and the returned text
                        // is written as the value.
                        formulaText.Append(ByteText.xoj(record[TokenEnd + 1]));
                        if (!isLastColumn)
                        {
                            formulaText.Append(',');
                        }
                        TokenEnd += 9;
                        break;
                }
            }

            // The semicolon is left off after the last row, just as the comma is left off after
            // the last column.
            if (row != rowCount - 1)
            {
                formulaText.Append(';');
            }
        }

        formulaText.Append('}');
    }

    /// <summary>
    /// Skips an attribute token and wraps the last operand when the token requires it.
    /// </summary>
    /// <param name="record">Array of bytes that holds the formula tokens.</param>
    /// <param name="index">Index of the attribute type.</param>
    /// <param name="positions">Start positions of the parsed operands.</param>
    /// <returns>The index after the token.</returns>
    private int ApplyRangeMarkers(byte[] record, int index, ArrayList positions)
    {
        // index points at the attribute type byte, and every branch moves past a three-byte token.
        // For type 4 with the type at 10, the two bytes read at 13 hold, say, 6, so 19 is
        // returned.
        byte attributeType = record[index];
        if (attributeType == 4)
        {
            index += 3;
            int skip = BitConverter.ToUInt16(record, index);
            index += skip;
        }
        else if (attributeType == 16)
        {
            // The newest operand is wrapped by inserting text at its recorded start and appending
            // the same text at the end; its recorded start still marks where the wrapped operand
            // now begins.
            int start = (int)positions[positions.Count - 1];
            formulaText.Insert(start, RecordTableEnumerator.b("", 17));
            formulaText.Append(RecordTableEnumerator.b("", 17));
            index += 3;
        }
        else
        {
            index += 3;
        }

        return index;
    }

    /// <summary>
    /// Reads an area reference.
    /// </summary>
    /// <param name="formulaData">The formula data array.</param>
    /// <param name="index">The index in array, where structure starts.</param>
    /// <param name="rowOffset">Row shift applied to relative rows.</param>
    /// <param name="columnOffset">Column shift applied to relative columns.</param>
    /// <param name="isRelative">Whether relative parts are shifted.</param>
    /// <returns>Reference in human readable format.</returns>
    private string ReadAreaReference(byte[] formulaData, int index, int rowOffset, int columnOffset, bool isRelative)
    {
        // The structure holds the first row in two bytes at index and the last row at index + 2.
        // The first column is at index + 4 with its flag byte at index + 5, and the last column is
        // at index + 6 with its flag byte at index + 7.
        ushort firstRow = BitConverter.ToUInt16(formulaData, index);
        byte firstColumn = formulaData[index + 4];

        // Sums past the row limit wrap around by 65536, so row 65530 with offset 10 becomes 4.
        // Columns wrap by 256 in the same way, so 250 with offset 10 becomes 4.
        int shiftedRow = firstRow + rowOffset <= 65535
            ? firstRow + rowOffset
            : firstRow + rowOffset - 65535 - 1;
        int shiftedColumn = firstColumn + columnOffset <= 255
            ? firstColumn + columnOffset
            : firstColumn + columnOffset - 255 - 1;

        StringBuilder description = new StringBuilder();
        bool isFirstRowAbsolute = true;
        bool isFirstColumnAbsolute = true;

        // Bit 128 of a flag byte marks the row as relative and bit 64 marks the column. A relative
        // part takes its shifted value only when isRelative is true.
        if ((formulaData[index + 5] & 128) != 0)
        {
            isFirstRowAbsolute = false;
            if (isRelative)
            {
                firstRow = (ushort)shiftedRow;
            }
        }

        if ((formulaData[index + 5] & 64) != 0)
        {
            isFirstColumnAbsolute = false;
            if (isRelative)
            {
                firstColumn = (byte)shiftedColumn;
            }
        }

        ushort lastRow = BitConverter.ToUInt16(formulaData, index + 2);
        byte lastColumn = formulaData[index + 6];

        shiftedRow = lastRow + rowOffset <= 65535
            ? lastRow + rowOffset
            : lastRow + rowOffset - 65535 - 1;
        shiftedColumn = lastColumn + columnOffset <= 255
            ? lastColumn + columnOffset
            : lastColumn + columnOffset - 255 - 1;

        bool isLastRowAbsolute = true;
        bool isLastColumnAbsolute = true;

        if ((formulaData[index + 7] & 128) != 0)
        {
            isLastRowAbsolute = false;
            if (isRelative)
            {
                lastRow = (ushort)shiftedRow;
            }
        }

        if ((formulaData[index + 7] & 64) != 0)
        {
            isLastColumnAbsolute = false;
            if (isRelative)
            {
                lastColumn = (byte)shiftedColumn;
            }
        }

        // A range covering rows 0 through 65535 is written with column text only, and this test
        // uses the rows after any shift.
        if (firstRow == 0 && lastRow == 65535)
        {
            if (isFirstColumnAbsolute)
            {
                description.Append(RecordTableEnumerator.b("", 17));
            }
            description.Append(DateConverter.auac(firstColumn));
            description.Append(':');
            if (isLastColumnAbsolute)
            {
                description.Append(RecordTableEnumerator.b("", 17));
            }
            description.Append(DateConverter.auac(lastColumn));
            return description.ToString();
        }

        // A range covering columns 0 through 255 is written with row numbers only, counted from
        // one, so rows 4 to 9 appear as 5 and 9 around the colon.
        if (firstColumn == 0 && lastColumn == 255)
        {
            if (isFirstRowAbsolute)
            {
                description.Append(RecordTableEnumerator.b("", 17));
            }
            description.Append(firstRow + 1);
            description.Append(':');
            if (isLastRowAbsolute)
            {
                description.Append(RecordTableEnumerator.b("", 17));
            }
            description.Append(lastRow + 1);
            return description.ToString();
        }

        // In the general case, each column and row is preceded by '$' when absolute, and rows are
        // written one higher than stored.
        if (isFirstColumnAbsolute)
        {
            description.Append('$');
        }
        description.Append(DateConverter.auac(firstColumn));
        if (isFirstRowAbsolute)
        {
            description.Append('$');
        }
        description.Append(firstRow + 1);
        description.Append(':');
        if (isLastColumnAbsolute)
        {
            description.Append('$');
        }
        description.Append(DateConverter.auac(lastColumn));
        if (isLastRowAbsolute)
        {
            description.Append('$');
        }
        description.Append(lastRow + 1);
        return description.ToString();
    }

    /// <summary>
    /// Reads a single cell reference.
    /// </summary>
    /// <param name="formulaData">The formula data array.</param>
    /// <param name="index">The index in array, where structure starts.</param>
    /// <param name="rowOffset">Row shift applied to a relative row.</param>
    /// <param name="columnOffset">Column shift applied to a relative column.</param>
    /// <returns>Reference in human readable format.</returns>
    private string ReadCellReference(byte[] formulaData, int index, int rowOffset, int columnOffset)
    {
        // The structure holds the row in two bytes, the column in one byte and a flag byte, using
        // the same bit meanings as ReadAreaReference.
        ushort row = BitConverter.ToUInt16(formulaData, index);
        byte column = formulaData[index + 2];

        int shiftedRow = row + rowOffset <= 65535
            ? row + rowOffset
            : row + rowOffset - 65535 - 1;
        int shiftedColumn = column + columnOffset <= 255
            ? column + columnOffset
            : column + columnOffset - 255 - 1;

        byte flags = formulaData[index + 3];
        StringBuilder description = new StringBuilder();

        // Relative parts always take the shifted value here, and absolute parts keep the stored
        // value behind a leading '$'.
        if ((flags & 64) != 0)
        {
            description.Append(DateConverter.auac(shiftedColumn));
        }
        else
        {
            description.Append('$');
            description.Append(DateConverter.auac(column));
        }

        if ((flags & 128) != 0)
        {
            // Rows are passed to DateConverter.auab as stored, without adding one as
            // ReadAreaReference does.
            description.Append(DateConverter.auab(shiftedRow));
        }
        else
        {
            description.Append('$');
            description.Append(DateConverter.auab(row));
        }

        return description.ToString();
    }

    /// <summary>
    /// Reads a cell address without shifting it.
    /// </summary>
    /// <param name="formulaData">The formula data array.</param>
    /// <param name="index">The index in array, where structure starts.</param>
    /// <returns>Reference in human readable format.</returns>
    private string ReadReferenceAddress(byte[] formulaData, int index)
    {
        // Uses the same layout and flag bits as ReadCellReference, but applies no offset and gives
        // the absolute flags to RangeHelper.babo.
        ushort row = BitConverter.ToUInt16(formulaData, index);
        byte column = formulaData[index + 2];
        bool isRowAbsolute = true;
        bool isColumnAbsolute = true;
        byte flags = formulaData[index + 3];

        if ((flags & 64) != 0)
        {
            isColumnAbsolute = false;
        }

        if ((flags & 128) != 0)
        {
            isRowAbsolute = false;
        }

        return RangeHelper.babo(row, column, isRowAbsolute, isColumnAbsolute);
    }

    /// <summary>
    /// Inserts argument separators and brackets around the arguments of a function.
    /// </summary>
    /// <param name="record">Array of bytes that holds the formula tokens.</param>
    /// <param name="index">Index of the argument count.</param>
    /// <param name="positions">Start positions of the parsed operands.</param>
    private void InsertSeparators(byte[] record, int index, ArrayList positions)
    {
        // The byte at index holds the argument count, so a count of 3 gives a separatorCount of 2.
        int separatorCount = record[index] - 1;

        // Commas go in newest first; since the recorded starts rise in order, an insertion never
        // moves a start that is still to be used. With separatorCount 2, the loop runs once and
        // puts one comma before the newest operand.
        for (int i = 1; i < separatorCount; i++)
        {
            int position = (int)positions[positions.Count - i];
            formulaText.Insert(position, ',');
        }

        // first indexes the start of the earliest argument. A count byte of 1 or 0 makes first
        // fall outside the list, so the bracket text is then placed at the end of the formula.
        int first = positions.Count - separatorCount;
        int start = first >= positions.Count ? formulaText.Length : (int)positions[first];
        formulaText.Insert(start, RecordTableEnumerator.b("", 10));

        // Removing the starts of all arguments except the first leaves the whole bracketed group
        // as one operand beginning at that first start.
        if (record[index] - 1 > 0)
        {
            positions.RemoveRange(positions.Count - record[index] + 1, record[index] - 1);
        }

        formulaText.Append(RecordTableEnumerator.b("", 10));
    }

    /// <summary>
    /// Inserts a function name and the separators between its arguments.
    /// </summary>
    /// <param name="name">Name of the function.</param>
    /// <param name="count">Number of arguments.</param>
    /// <param name="positions">Start positions of the parsed operands.</param>
    private void ApplyDelimiters(string name, int count, ArrayList positions)
    {
        int position;

        // With count 3 and starts 0, 4 and 9, commas go in at 9 and then at 4, so the earlier
        // position is still correct when it is used.
        for (int i = 1; i < count; i++)
        {
            position = (int)positions[positions.Count - i];
            formulaText.Insert(position, ',');
        }

        // With zero arguments there is no operand start to use, so the name goes at the end of the
        // text and that point is pushed as the new operand's start.
        int first = positions.Count - count;
        if (first >= positions.Count)
        {
            position = formulaText.Length;
            positions.Add(position);
        }
        else
        {
            position = (int)positions[first];
        }

        // The function name and the text from b go in front of the first argument, so the call
        // reads as the name followed by its arguments.
        formulaText.Insert(position, name + RecordTableEnumerator.b("", 3));

        // Only the first argument's start remains, which then marks the start of the whole
        // function call as a single operand.
        if (count - 1 > 0)
        {
            positions.RemoveRange(positions.Count - count + 1, count - 1);
        }
    }
}
