/*
 * Turns the binary tokens of a stored formula into R1C1-style text, appending to the shared
 * builder aybr or returning strings that the caller appends. DecodeArrayTokens reads an inline
 * constant array at the field cursor aybu. It records where the array text starts in the positions
 * list, and SkipTokenRun later reads the last entry of that list to insert text at that spot.
 * SkipTokenRun moves a caller-supplied offset past a token instead of using aybu. The reference
 * decoders read row words, column bytes and relative flags at a given offset and build R1C1 text.
 * AppendColumnName writes a zero-based column index as one or two letters.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaParser
{
    /// <summary>
    /// Writes an array constant as {a,b;c,d}, with commas between the columns of a row and
    /// semicolons between rows. It advances aybu past every element it reads, so aybu must point at
    /// the column-count byte on entry.
    /// </summary>
    private void DecodeArrayTokens(byte[] data, ArrayList positions)
    {
        // Key passed to every RecordTableEnumerator.b call in this method.
        int key = 15;
        // Saves the builder length before the opening brace, so a later token can find where this
        // array's text begins.
        positions.Add(aybr.Length);
        aybr.Append('{');
        // Counts are stored minus one. A column byte of 1 and a row word of 0 give two columns and
        // one row, for example {x,y}.
        int columnCount = data[aybu] + 1;
        aybu++;
        int rowCount = BitConverter.ToUInt16(data, aybu) + 1;
        aybu += 2;
        for (int i = 0; i < rowCount; i++)
        {
            for (int j = 0; j < columnCount; j++)
            {
                switch (data[aybu])
                {
                    // Type 0 writes no value and skips a fixed 9-byte element: the type code plus
                    // 8 bytes.
                    case 0:
                        aybu += 9;
                        if (j != columnCount - 1)
                        {
                            aybr.Append(',');
                        }
                        break;
                    // Type 1 holds an 8-byte double after the type code, 9 bytes in all. Invariant
                    // culture keeps the decimal point as '.' whatever the thread culture.
                    case 1:
                        aybu++;
                        aybr.Append(BitConverter.ToDouble(data, aybu).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        aybu += 8;
                        if (j != columnCount - 1)
                        {
                            aybr.Append(',');
                        }
                        break;
                    // Type 2 is a string with a 16-bit character count, then an encoding flag
                    // byte, then the characters. Its size varies, unlike the 9-byte elements.
                    case 2:
                        {
                            aybu++;
                            int length = BitConverter.ToUInt16(data, aybu);
                            aybr.Append(RecordTableEnumerator.b("", key));
                            // An empty string still occupies the two count bytes and the flag
                            // byte, so aybu moves 3.
                            if (length == 0)
                            {
                                aybu += 3;
                            }
                            else
                            {
                                string text = null;
                                // A flag of 0 means one byte per character, read as Latin-1 (code
                                // page 28591). Any other flag means UTF-16, two bytes per
                                // character. With a count of 3, the flag-0 path reads 3 bytes and
                                // moves aybu 6, and the other path reads 6 bytes and moves it 9.
                                if (data[aybu + 2] == 0)
                                {
                                    text = Encoding.GetEncoding(28591).GetString(data, aybu + 3, length);
                                    aybu += 3 + length;
                                }
                                else
                                {
                                    text = Encoding.Unicode.GetString(data, aybu + 3, length * 2);
                                    aybu += 3 + length * 2;
                                }

                                if (text != "")
                                {
                                    text = text.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                                }
                                aybr.Append(text);
                            }

                            // The string text is bracketed by the RecordTableEnumerator.b results
                            // appended before and after it.
                            aybr.Append(RecordTableEnumerator.b("", key));
                            if (j != columnCount - 1)
                            {
                                aybr.Append(',');
                            }
                            break;
                        }
                    // Type 4 tests the byte after the type code against 1. Either branch appends a
                    // RecordTableEnumerator.b result, and the element takes 9 bytes.
                    case 4:
                        if (data[aybu + 1] == 1)
                        {
                            aybr.Append(RecordTableEnumerator.b("", key));
                        }
                        else
                        {
                            aybr.Append(RecordTableEnumerator.b("", key));
                        }

                        if (j != columnCount - 1)
                        {
                            aybr.Append(',');
                        }
                        aybu += 9;
                        break;
                    // Type 16 passes the byte after the type code to BitPacking.waw and appends
                    // the result. The element is also 9 bytes wide.
                    case 16:
                        aybr.Append(BitPacking.waw(data[aybu + 1]));
                        if (j != columnCount - 1)
                        {
                            aybr.Append(',');
                        }
                        aybu += 9;
                        break;
                }
            }

            // No separator follows the last row, and the separator checks inside the switch
            // likewise skip the last column.
            if (i != rowCount - 1)
            {
                aybr.Append(';');
            }
        }

        aybr.Append('}');
    }
    /// <summary>
    /// Moves offset past one token through the ref parameter and leaves aybu alone. Token 16 also
    /// edits aybr.
    /// </summary>
    private void SkipTokenRun(byte[] data, ref int offset, ArrayList positions)
    {
        int key = 0;
        byte token = data[offset];
        // For token 4 the offset moves 3, then the 16-bit value found there is added as a further
        // skip.
        if (token == 4)
        {
            offset += 3;
            int length = BitConverter.ToUInt16(data, offset);
            offset += length;
            return;
        }

        // Token 16 reads the most recent entry in positions, such as the array start saved by
        // DecodeArrayTokens. It inserts text there and appends text at the end, so the text in
        // between is wrapped. positions must not be empty here.
        if (token == 16)
        {
            int index = (int)positions[positions.Count - 1];
            aybr.Insert(index, RecordTableEnumerator.b("", key));
            aybr.Append(RecordTableEnumerator.b("", key));
            offset += 3;
            return;
        }

        // Any other token code is treated as 3 bytes long.
        offset += 3;
    }
    /// <summary>
    /// Turns a zero-based column index into letters. 0 gives A and 25 gives Z. For 26 the high part
    /// is 1 and the low part is 0, which gives AA. For 27 it gives AB, and for the byte maximum of
    /// 255 it gives IV. The high letter adds 64 because a high part of 1 must map to A.
    /// </summary>
    private void AppendColumnName(byte column, StringBuilder builder)
    {
        byte high = (byte)(column / 26);
        byte low = (byte)(column % 26);
        char first;
        char second;
        if (high > 0)
        {
            first = (char)(high + 64);
            second = (char)(low + 65);
            builder.Append(first);
            builder.Append(second);
        }
        else
        {
            builder.Append((char)(low + 65));
        }
    }
    /// <summary>
    /// Decodes an 8-byte area: first and last row words at offset and offset+2, and the first and
    /// last column bytes at offset+4 and offset+6. Bits 0x80 and 0x40 of the bytes at offset+5 and
    /// offset+7 mark the row and the column as relative. When isOffset is true, a relative value is
    /// already an offset. Otherwise the current row or column is subtracted from it.
    /// </summary>
    private string DecodeReference(byte[] data, int offset, int row, int column, bool isOffset)
    {
        int firstRow = BitConverter.ToUInt16(data, offset);
        int lastRow = BitConverter.ToUInt16(data, offset + 2);
        int firstColumn = data[offset + 4];
        int lastColumn = data[offset + 6];
        StringBuilder builder = new StringBuilder();
        bool firstRowAbsolute = true;
        bool firstColumnAbsolute = true;
        bool lastRowAbsolute = true;
        bool lastColumnAbsolute = true;
        if ((data[offset + 5] & 0x80) != 0)
        {
            firstRowAbsolute = false;
        }

        if ((data[offset + 5] & 0x40) != 0)
        {
            firstColumnAbsolute = false;
        }

        if ((data[offset + 7] & 0x80) != 0)
        {
            lastRowAbsolute = false;
        }

        if ((data[offset + 7] & 0x40) != 0)
        {
            lastColumnAbsolute = false;
        }

        // Rows 0 through 65535 cover every row, so only the column part is written, as C..:C...
        // Absolute columns are written one-based.
        if (firstRow == 0 && lastRow == 65535)
        {
            builder.Append('C');
            if (firstColumnAbsolute)
            {
                builder.Append(firstColumn + 1);
            }
            else if (isOffset)
            {
                if (firstColumn != 0)
                {
                    builder.Append('[');
                    builder.Append(firstColumn);
                    builder.Append(']');
                }
            }
            else if (firstColumn - column != 0)
            {
                builder.Append('[');
                builder.Append(firstColumn - column);
                builder.Append(']');
            }

            builder.Append(':');
            builder.Append('C');
            if (lastColumnAbsolute)
            {
                builder.Append(lastColumn + 1);
            }
            else if (isOffset)
            {
                if (lastColumn != 0)
                {
                    builder.Append('[');
                    builder.Append(lastColumn);
                    builder.Append(']');
                }
            }
            else if (lastColumn - column != 0)
            {
                builder.Append('[');
                builder.Append(lastColumn - column);
                builder.Append(']');
            }

            return builder.ToString();
        }

        // Columns 0 through 255 cover every column, so only the row part is written, as R..:R...
        if (firstColumn == 0 && lastColumn == 255)
        {
            builder.Append('R');
            if (firstRowAbsolute)
            {
                builder.Append(firstRow + 1);
            }
            else if (isOffset)
            {
                if (firstRow != 0)
                {
                    builder.Append('[');
                    builder.Append(firstRow);
                    builder.Append(']');
                }
            }
            else if (firstRow - row != 0)
            {
                builder.Append('[');
                builder.Append(firstRow - row);
                builder.Append(']');
            }

            builder.Append(':');
            builder.Append('R');
            if (lastRowAbsolute)
            {
                builder.Append(lastRow + 1);
            }
            else if (isOffset)
            {
                if (lastRow != 0)
                {
                    builder.Append('[');
                    builder.Append(lastRow);
                    builder.Append(']');
                }
            }
            else if (lastRow - row != 0)
            {
                builder.Append('[');
                builder.Append(lastRow - row);
                builder.Append(']');
            }

            return builder.ToString();
        }

        // General case: both corners are written as R..C.., joined by ':'. For example, an
        // absolute first row of 4 gives R5, and a relative first row of 4 seen from row 6 gives
        // R[-2].
        builder.Append('R');
        if (firstRowAbsolute)
        {
            builder.Append(firstRow + 1);
        }
        else
        {
            if (!isOffset)
            {
                firstRow -= row;
            }

            if (firstRow != 0)
            {
                builder.Append('[');
                builder.Append(firstRow);
                builder.Append(']');
            }
        }

        builder.Append('C');
        if (firstColumnAbsolute)
        {
            builder.Append(firstColumn + 1);
        }
        else
        {
            if (!isOffset)
            {
                firstColumn -= column;
            }

            if (firstColumn != 0)
            {
                builder.Append('[');
                builder.Append(firstColumn);
                builder.Append(']');
            }
        }

        builder.Append(':');
        builder.Append('R');
        if (lastRowAbsolute)
        {
            builder.Append(lastRow + 1);
        }
        else
        {
            if (!isOffset)
            {
                lastRow -= row;
            }

            if (lastRow != 0)
            {
                builder.Append('[');
                builder.Append(lastRow);
                builder.Append(']');
            }
        }

        builder.Append('C');
        if (lastColumnAbsolute)
        {
            builder.Append(lastColumn + 1);
        }
        else
        {
            if (!isOffset)
            {
                lastColumn -= column;
            }

            if (lastColumn != 0)
            {
                builder.Append('[');
                builder.Append(lastColumn);
                builder.Append(']');
            }
        }

        return builder.ToString();
    }
    /// <summary>
    /// Writes one corner. The row word is at rowOffset, and the column byte and its flag byte are
    /// at columnOffset and columnOffset+1. A relative row or column is written as the stored
    /// offset, not as a difference from the current cell.
    /// </summary>
    private string DecodeRelativeArea(byte[] data, int rowOffset, int columnOffset, int row, int column)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append('R');
        if ((data[columnOffset + 1] & 0x80) != 0)
        {
            builder.Append('[');
            int rowValue = BitConverter.ToUInt16(data, rowOffset);
            // The offset is stored as an unsigned word. If adding it to the current row passes
            // 65535, it is read as negative. A stored 65535 seen from row 1 gives 65536, so it
            // becomes -1 and is written as R[-1].
            if (rowValue + row > 65535)
            {
                rowValue = rowValue - 65535 - 1;
            }
            builder.Append(rowValue);
            builder.Append(']');
        }
        else
        {
            builder.Append(BitConverter.ToUInt16(data, rowOffset) + 1);
        }

        builder.Append('C');
        if ((data[columnOffset + 1] & 0x40) != 0)
        {
            int columnValue = data[columnOffset];
            // Same wrap for columns at 255. A stored 255 seen from column 3 becomes -1.
            if (columnValue + column > 255)
            {
                columnValue = columnValue - 255 - 1;
            }
            builder.Append('[');
            builder.Append(columnValue);
            builder.Append(']');
        }
        else
        {
            builder.Append(data[columnOffset] + 1);
        }

        return builder.ToString();
    }
    /// <summary>
    /// Uses the same 8-byte layout and flag bits as DecodeReference. Relative parts are read as
    /// stored offsets, as in DecodeRelativeArea.
    /// </summary>
    private string DecodeAreaReference(byte[] data, int offset, int row, int column)
    {
        int firstRow = BitConverter.ToUInt16(data, offset);
        int lastRow = BitConverter.ToUInt16(data, offset + 2);
        int firstColumn = data[offset + 4];
        int lastColumn = data[offset + 6];
        StringBuilder builder = new StringBuilder();
        bool firstRowAbsolute = true;
        bool firstColumnAbsolute = true;
        bool lastRowAbsolute = true;
        bool lastColumnAbsolute = true;
        if ((data[offset + 5] & 0x80) != 0)
        {
            firstRowAbsolute = false;
        }

        if ((data[offset + 5] & 0x40) != 0)
        {
            firstColumnAbsolute = false;
        }

        if ((data[offset + 7] & 0x80) != 0)
        {
            lastRowAbsolute = false;
        }

        if ((data[offset + 7] & 0x40) != 0)
        {
            lastColumnAbsolute = false;
        }

        // The whole-row form is used only when both columns are absolute and span 0 through 255.
        // Two absolute columns with any other span fall through to the per-corner path at the end.
        if (firstColumnAbsolute && lastColumnAbsolute)
        {
            if (firstColumn == 0 && lastColumn == 255)
            {
                builder.Append('R');
                if (firstRowAbsolute)
                {
                    // Absolute rows here are written as stored, without adding 1.
                    builder.Append(firstRow);
                }
                else
                {
                    builder.Append('[');
                    // Relative rows are re-read as signed 16-bit values, so a stored 0xFFFE is
                    // written as R[-2].
                    builder.Append(BitConverter.ToInt16(data, offset));
                    builder.Append(']');
                }

                builder.Append(':');
                builder.Append('R');
                if (lastRowAbsolute)
                {
                    builder.Append(lastRow);
                }
                else
                {
                    builder.Append('[');
                    builder.Append(BitConverter.ToInt16(data, offset + 2));
                    builder.Append(']');
                }

                return builder.ToString();
            }
        }
        else if (firstRowAbsolute && lastRowAbsolute && firstRow == 0 && lastRow == 65535)
        {
            builder.Append('C');
            if (firstColumnAbsolute)
            {
                builder.Append(firstColumn);
            }
            else
            {
                int firstOffset = data[offset + 4];
                // A relative column byte of 127 or more is treated as negative. For example, 254
                // becomes 254 - 256 = -2.
                if (firstOffset >= 127)
                {
                    firstOffset = firstOffset - 255 - 1;
                }
                builder.Append('[');
                builder.Append(firstOffset);
                builder.Append(']');
            }

            builder.Append(':');
            builder.Append('C');
            if (lastColumnAbsolute)
            {
                builder.Append(lastColumn);
            }
            else
            {
                int lastOffset = data[offset + 6];
                if (lastOffset >= 127)
                {
                    lastOffset = lastOffset - 255 - 1;
                }
                builder.Append('[');
                builder.Append(lastOffset);
                builder.Append(']');
            }

            return builder.ToString();
        }

        // First corner: rows at offset, column and flags at offset+4 and offset+5. Second corner:
        // rows at offset+2, column and flags at offset+6 and offset+7.
        builder.Append(DecodeRelativeArea(data, offset, offset + 4, row, column));
        builder.Append(':');
        builder.Append(DecodeRelativeArea(data, offset + 2, offset + 6, row, column));
        return builder.ToString();
    }
    /// <summary>
    /// Decodes a 4-byte single-cell reference: a row word, a column byte, then a flag byte where
    /// 0x80 marks the row relative and 0x40 the column. The result is R1C1 text.
    /// </summary>
    private string DecodeCellReference(byte[] data, int offset, int row, int column)
    {
        StringBuilder builder;
        ushort rowValue = BitConverter.ToUInt16(data, offset);
        byte columnValue = data[offset + 2];
        bool rowAbsolute = true;
        bool columnAbsolute = true;
        byte flags = data[offset + 3];
        if ((flags & 0x40) != 0)
        {
            columnAbsolute = false;
        }

        if ((flags & 0x80) != 0)
        {
            rowAbsolute = false;
        }

        builder = new StringBuilder();
        builder.Append('R');
        // Absolute parts are written one-based. A relative part is the difference from the current
        // row or column and is left out when that difference is zero. A relative reference to the
        // current cell therefore gives RC, and row 10 seen from row 12 gives R[-2].
        if (rowAbsolute)
        {
            builder.Append(rowValue + 1);
        }
        else if (rowValue - row != 0)
        {
            builder.Append('[');
            builder.Append(rowValue - row);
            builder.Append(']');
        }

        builder.Append('C');
        if (columnAbsolute)
        {
            builder.Append(columnValue + 1);
        }
        else if (columnValue - column != 0)
        {
            builder.Append('[');
            builder.Append(columnValue - column);
            builder.Append(']');
        }

        return builder.ToString();
    }
}
