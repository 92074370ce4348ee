/*
 * Converts parts of a binary formula record into formula text accumulated in the shared
 * formulaText builder. Array constants are read from recordData through the lastColumn cursor,
 * which ParseFormula advances and leaves after the closing brace. Cell and area references are
 * decoded from fixed byte layouts, optionally shifted by a row and column offset. The other
 * helpers take an ArrayList of text offsets where earlier operands begin, insert separators or
 * prefixes at those offsets, and pop the consumed entries so the list keeps matching the text.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Text;

internal partial class FormulaParser
{
    private void ParseFormula(byte[] recordData, ArrayList tokenArrayLen)
    {
        // The offset where the array constant starts is recorded so later code can insert text
        // before the whole constant.
        tokenArrayLen.Add(this.formulaText.Length);
        this.formulaText.Append('{');
        // Both sizes are stored minus one, so a column byte of 1 and a row word of 1 give a 2 by 2
        // array, written as {a,b;c,d}.
        int columnCount = recordData[this.lastColumn] + 1;
        this.lastColumn++;
        int rowCount = BitConverter.ToUInt16(recordData, this.lastColumn) + 1;
        this.lastColumn += 2;
        for (int i = 0; i < rowCount; i++)
        {
            for (int j = 0; j < columnCount; j++)
            {
                // Values are comma separated within a row and rows are separated by semicolons, so
                // the last value of a row gets no comma.
                bool isLastValue = j == columnCount - 1;
                byte valueType = recordData[this.lastColumn];
                switch (valueType)
                {
                    // Type 0 takes a type byte plus 8 data bytes and writes no text, so the slot
                    // stays empty between its commas.
                    case 0:
                        this.lastColumn += 9;
                        if (!isLastValue)
                        {
                            this.formulaText.Append(',');
                        }
                        break;

                    case 1:
                        this.lastColumn++;
                        // The invariant culture keeps the decimal point as '.', so it cannot be
                        // confused with the comma separator.
                        this.formulaText.Append(BitConverter.ToDouble(recordData, this.lastColumn).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        this.lastColumn += 8;
                        if (!isLastValue)
                        {
                            this.formulaText.Append(',');
                        }
                        break;

                    case 2:
                    {
                        this.lastColumn++;
                        // After the type byte come a 16-bit character count and one flag byte, and
                        // the characters start 3 bytes past the count.
                        int length = BitConverter.ToUInt16(recordData, this.lastColumn);
                        this.formulaText.Append(string.Empty);
                        if (length == 0)
                        {
                            this.lastColumn += 3;
                        }
                        else
                        {
                            string str;
                            // A nonzero flag means UTF-16 text at two bytes per character;
                            // otherwise each byte is one character decoded with code page 28591
                            // (ISO-8859-1).
                            if (recordData[this.lastColumn + 2] != 0)
                            {
                                str = Encoding.Unicode.GetString(recordData, this.lastColumn + 3, length * 2);
                                this.lastColumn += 3 + length * 2;
                            }
                            else
                            {
                                str = Encoding.GetEncoding(28591).GetString(recordData, this.lastColumn + 3, length);
                                this.lastColumn += 3 + length;
                            }
                            if (str != "")
                            {
                                // Each embedded NUL becomes two, so the single NUL appended after
                                // the text can only mark its end.
                                str = str.Replace(Convert.ToString("\0"), Convert.ToString("\0\0"));
                            }
                            this.formulaText.Append(str);
                        }
                        this.formulaText.Append('\0');
                        if (!isLastValue)
                        {
                            this.formulaText.Append(',');
                        }
                        break;
                    }

                    // Types 4 and 0x10 read their value from the byte after the type byte and then
                    // skip 9 bytes in total.
                    case 4:
                        this.formulaText.Append((recordData[this.lastColumn + 1] == 1) ? bool.FalseString : bool.TrueString);
                        if (!isLastValue)
                        {
                            this.formulaText.Append(',');
                        }
                        this.lastColumn += 9;
                        break;

                    case 0x10:
                        this.formulaText.Append(BoolErrorFormatter.GetErrorText(recordData[this.lastColumn + 1]));
                        if (!isLastValue)
                        {
                            this.formulaText.Append(',');
                        }
                        this.lastColumn += 9;
                        break;

                    default:
                        break;
                }
            }
            if (i != rowCount - 1)
            {
                this.formulaText.Append(';');
            }
        }
        this.formulaText.Append('}');
    }

    /// <summary>
    /// Advances past a token at index and returns the new index: type 4 skips 3 bytes, reads a
    /// 16-bit length there and skips that many more bytes, while every other type skips 3.
    /// </summary>
    private int InsertArrayMarker(byte[] recordData, int index, ArrayList tokenArraySt)
    {
        byte tokenType = recordData[index];
        if (tokenType == 4)
        {
            index += 3;
            int length = BitConverter.ToUInt16(recordData, index);
            index += length;
        }
        else if (tokenType == 0x10)
        {
            // The newest recorded start offset is where the latest operand begins in the text, so
            // this text goes before that operand and the same text goes after the end.
            int position = (int) tokenArraySt[tokenArraySt.Count - 1];
            this.formulaText.Insert(position, RecordTableEnumerator.b("", 8));
            this.formulaText.Append(RecordTableEnumerator.b("", 8));
            index += 3;
        }
        else
        {
            index += 3;
        }
        return index;
    }

    /// <summary>
    /// Reads an 8-byte range: first row at index, last row at index + 2, first column at index + 4
    /// with its flag byte at index + 5, and last column at index + 6 with its flag byte at index +
    /// 7.
    /// </summary>
    private string ReadReferenceText(byte[] recordData, int index, int fromRow, int fromColumn, bool isFillFromRow)
    {
        ushort firstRow = BitConverter.ToUInt16(recordData, index);
        byte firstColumn = recordData[index + 4];
        // Offsets wrap like unsigned counters, so row 65530 plus 10 gives 65540 - 65536 = 4, and
        // column 250 plus 10 gives 260 - 256 = 4.
        int shiftedRow = (firstRow + fromRow <= 0xffff) ? firstRow + fromRow : firstRow + fromRow - 0xffff - 1;
        int shiftedColumn = (firstColumn + fromColumn <= 0xff) ? firstColumn + fromColumn : firstColumn + fromColumn - 0xff - 1;
        StringBuilder stringBuilder = new StringBuilder();
        bool isFirstRowAbsolute = true;
        bool isFirstColumnAbsolute = true;
        // Bit 0x80 marks the row as relative and bit 0x40 marks the column as relative; only
        // relative parts take the shifted value, and only when isFillFromRow is set.
        if ((recordData[index + 5] & 0x80) != 0)
        {
            isFirstRowAbsolute = false;
            if (isFillFromRow)
            {
                firstRow = (ushort) shiftedRow;
            }
        }
        if ((recordData[index + 5] & 0x40) != 0)
        {
            isFirstColumnAbsolute = false;
            if (isFillFromRow)
            {
                firstColumn = (byte) shiftedColumn;
            }
        }

        ushort lastRow = BitConverter.ToUInt16(recordData, index + 2);
        byte lastCol = recordData[index + 6];
        shiftedRow = (lastRow + fromRow <= 0xffff) ? lastRow + fromRow : lastRow + fromRow - 0xffff - 1;
        shiftedColumn = (lastCol + fromColumn <= 0xff) ? lastCol + fromColumn : lastCol + fromColumn - 0xff - 1;
        bool isLastRowAbsolute = true;
        bool isLastColumnAbsolute = true;
        if ((recordData[index + 7] & 0x80) != 0)
        {
            isLastRowAbsolute = false;
            if (isFillFromRow)
            {
                lastRow = (ushort) shiftedRow;
            }
        }
        if ((recordData[index + 7] & 0x40) != 0)
        {
            isLastColumnAbsolute = false;
            if (isFillFromRow)
            {
                lastCol = (byte) shiftedColumn;
            }
        }

        // Rows 0 through 0xffff cover whole columns, so only the column names are written and each
        // absolute side gets the RecordTableEnumerator.b result for 18 in front.
        if (firstRow == 0 && lastRow == 0xffff)
        {
            if (isFirstColumnAbsolute)
            {
                stringBuilder.Append(RecordTableEnumerator.b("", 18));
            }
            stringBuilder.Append(DateConverter.GetColumnName((int) firstColumn));
            stringBuilder.Append(':');
            if (isLastColumnAbsolute)
            {
                stringBuilder.Append(RecordTableEnumerator.b("", 18));
            }
            stringBuilder.Append(DateConverter.GetColumnName((int) lastCol));
            return stringBuilder.ToString();
        }

        // Columns 0 through 0xff cover whole rows, so only the one-based row numbers are written.
        if (firstColumn == 0 && lastCol == 0xff)
        {
            if (isFirstRowAbsolute)
            {
                stringBuilder.Append(RecordTableEnumerator.b("", 18));
            }
            stringBuilder.Append(firstRow + 1);
            stringBuilder.Append(':');
            if (isLastRowAbsolute)
            {
                stringBuilder.Append(RecordTableEnumerator.b("", 18));
            }
            stringBuilder.Append(lastRow + 1);
            return stringBuilder.ToString();
        }

        // In the general form each absolute part gets a '$' before it and rows are written one
        // based, so stored row 0 appears as 1.
        if (isFirstColumnAbsolute)
        {
            stringBuilder.Append('$');
        }
        stringBuilder.Append(DateConverter.GetColumnName((int) firstColumn));
        if (isFirstRowAbsolute)
        {
            stringBuilder.Append('$');
        }
        stringBuilder.Append(firstRow + 1);
        stringBuilder.Append(':');
        if (isLastColumnAbsolute)
        {
            stringBuilder.Append('$');
        }
        stringBuilder.Append(DateConverter.GetColumnName((int) lastCol));
        if (isLastRowAbsolute)
        {
            stringBuilder.Append('$');
        }
        stringBuilder.Append(lastRow + 1);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Reads a 4-byte single cell: a row word, a column byte and a flag byte. Relative parts (0x40
    /// for the column, 0x80 for the row) are written shifted and without '$', while absolute parts
    /// keep their stored value with a '$' in front.
    /// </summary>
    private string ReadAreaText(byte[] recordData, int index, int fromRow, int fromColumn)
    {
        ushort row = BitConverter.ToUInt16(recordData, index);
        byte colIndex = recordData[index + 2];
        // The shift wraps at 65536 rows and 256 columns, as in ReadReferenceText.
        int shiftedRow = (row + fromRow <= 0xffff) ? row + fromRow : row + fromRow - 0xffff - 1;
        int shiftedColumn = (colIndex + fromColumn <= 0xff) ? colIndex + fromColumn : colIndex + fromColumn - 0xff - 1;
        byte flags = recordData[index + 3];
        StringBuilder sb = new StringBuilder();
        if ((flags & 0x40) != 0)
        {
            sb.Append(DateConverter.GetColumnName(shiftedColumn));
        }
        else
        {
            sb.Append('$');
            sb.Append(DateConverter.GetColumnName((int) colIndex));
        }
        if ((flags & 0x80) != 0)
        {
            sb.Append(DateConverter.GetRowText(shiftedRow));
        }
        else
        {
            sb.Append('$');
            sb.Append(DateConverter.GetRowText((int) row));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Reads the same 4-byte layout as ReadAreaText but applies no offset and passes the absolute
    /// flags to TextHelper.GetCellName.
    /// </summary>
    private string ReadCellReference(byte[] recordData, int index)
    {
        ushort row = BitConverter.ToUInt16(recordData, index);
        byte colIndex = recordData[index + 2];
        bool isRowAbsolute = true;
        bool isColumnAbsolute = true;
        byte flags = recordData[index + 3];
        if ((flags & 0x40) != 0)
        {
            isColumnAbsolute = false;
        }
        if ((flags & 0x80) != 0)
        {
            isRowAbsolute = false;
        }
        return TextHelper.GetCellName((int) row, (int) colIndex, isRowAbsolute, isColumnAbsolute);
    }

    private void TrimArgumentSeparators(byte[] recordData, int index, ArrayList tokenArraySt)
    {
        // The byte at index holds a count n. Commas go in front of the newest n - 2 recorded
        // operands, so for n = 3 one comma goes in front of the newest operand.
        int count = recordData[index] - 1;
        int position;
        // Inserting from the newest offset backwards means that, while offsets ascend, each insert
        // lands after every offset still to be used, so those offsets stay valid.
        for (int i = 1; i < count; i++)
        {
            position = (int) tokenArraySt[tokenArraySt.Count - i];
            this.formulaText.Insert(position, ',');
        }
        int firstIndex = tokenArraySt.Count - count;
        // With no operands to use, firstIndex reaches the list count and the prefix goes at the
        // current end of the text.
        if (firstIndex >= tokenArraySt.Count)
        {
            position = this.formulaText.Length;
        }
        else
        {
            position = (int) tokenArraySt[firstIndex];
        }
        this.formulaText.Insert(position, RecordTableEnumerator.b("", 11));
        if (recordData[index] - 1 > 0)
        {
            // This removes the last n - 1 entries, which starts at firstIndex, so the entry for
            // the first operand is removed as well.
            tokenArraySt.RemoveRange(tokenArraySt.Count - recordData[index] + 1, recordData[index] - 1);
        }
        this.formulaText.Append(RecordTableEnumerator.b("", 11));
    }

    /// <summary>
    /// Inserts the text passed in recordData, followed by the RecordTableEnumerator.b result for 5,
    /// in front of the last index operands, and puts a comma before each of those operands but the
    /// first.
    /// </summary>
    private void AppendListSeparators(string recordData, int index, ArrayList tokenArraySt)
    {
        int num = 0;
        // For index = 3 with offsets p1 < p2 < p3, commas go in at p3 and then p2, so p2 still
        // points at its operand when it is used.
        for (int num2 = 1; num2 < index; num2++)
        {
            num = (int) tokenArraySt[tokenArraySt.Count - num2];
            this.formulaText.Insert(num, ',');
        }
        int firstIndex = tokenArraySt.Count - index;
        // With index 0 nothing is consumed, so the text goes at the end and that offset is pushed
        // as the start of the new expression.
        if (firstIndex >= tokenArraySt.Count)
        {
            num = this.formulaText.Length;
            tokenArraySt.Add(num);
        }
        else
        {
            num = (int) tokenArraySt[firstIndex];
        }
        this.formulaText.Insert(num, recordData + RecordTableEnumerator.b("", 5));
        if (index - 1 > 0)
        {
            // Only the entries after the first operand are popped, so the first operand's offset
            // stays and now marks where the whole combined expression begins.
            tokenArraySt.RemoveRange(tokenArraySt.Count - index + 1, index - 1);
        }
    }
}
