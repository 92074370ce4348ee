/*
 * Turns binary formula data into R1C1-style text. ParseArrayConstant walks an array constant at
 * the field cursor bazd and appends it to the shared builder baza as a brace-wrapped grid. Before
 * doing so it records baza's current length in the positions list, so that SkipArrayConstant can
 * later insert a second opening brace at that spot. DecodeCell, DecodeReference, DecodeArea and
 * DecodeRangeReference each read row and column fields plus flag bits at a given offset and build
 * one reference string. AppendColumnName separately writes a zero-based column index as letters.
 */
using System;
using System.Collections;
using System.Text;

/// <summary>
/// Writes decoded formula data as text.
/// </summary>
internal partial class ByteRunWriter
{
    #region Methods

    /// <summary>
    /// Reads from data at bazd and leaves bazd just past the last element, so the caller's cursor
    /// is advanced as a side effect. The header is one byte of columns minus one, then a two-byte
    /// row count minus one. Each element starts with a type byte. Output uses commas between
    /// columns and semicolons between rows: a 2x2 grid of 1, 2, 3, 4 becomes {1,2;3,4}.
    /// </summary>
    private void ParseArrayConstant(byte[] data, ArrayList positions)
    {
        int length = 0;
        string text = null;
        int columnCount;
        int rowCount;
        int row, column;
        byte type;
        // The length is taken before the brace is appended, so the stored position points at the
        // '{' itself; SkipArrayConstant inserts at this index.
        positions.Add((object)baza.Length);
        baza.Append('{');
        // Both counts are stored minus one, so a stored byte of 1 gives 2 columns and a stored row
        // value of 2 gives 3 rows; an array can never be empty.
        columnCount = data[bazd] + 1;
        bazd++;
        rowCount = BitConverter.ToUInt16(data, bazd) + 1;
        bazd += 2;
        for (row = 0; row < rowCount; row++)
        {
            for (column = 0; column < columnCount; column++)
            {
                // Fixed-size element types occupy 9 bytes: the type byte plus an 8-byte payload.
                type = data[bazd];
                switch (type)
                {
                    // Type 0 writes nothing but still takes its 9 bytes, leaving an empty slot
                    // between separators.
                    case 0:
                        bazd += 9;
                        if (column != columnCount - 1)
                            baza.Append(',');
                        break;

                    // The cursor moves past the type byte first so the double is read from the
                    // 8-byte payload.
                    case 1:
                        bazd++;
                        // The invariant culture keeps the decimal point as '.' whatever the
                        // machine's locale, so 0.5 is written as 0.5 and not 0,5.
                        baza.Append(BitConverter.ToDouble(data, bazd).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        bazd += 8;
                        if (column != columnCount - 1)
                            baza.Append(',');
                        break;

                    // String layout after the type byte: a two-byte character count, a one-byte
                    // encoding flag, then the characters. The element is therefore variable in
                    // size, unlike the 9-byte types.
                    case 2:
                        bazd++;
                        // The count is in characters, not bytes; a zero count skips just the count
                        // and flag (3 bytes past the type byte).
                        length = BitConverter.ToUInt16(data, bazd);
                        baza.Append("nn");
                        if (length == 0)
                        {
                            bazd += 3;
                        }
                        else
                        {
                            text = null;
                            // A nonzero flag means two bytes per character (UTF-16 little-endian).
                            // Otherwise there is one byte per character in code page 28591
                            // (ISO-8859-1). For example, 3 one-byte characters advance bazd by 3 +
                            // 3 = 6.
                            if (data[bazd + 2] != 0)
                            {
                                text = Encoding.Unicode.GetString(data, bazd + 3, length * 2);
                                bazd += 3 + length * 2;
                            }
                            else
                            {
                                text = Encoding.GetEncoding(28591).GetString(data, bazd + 3, length);
                                bazd += 3 + length;
                            }
                            if (text != null && text != "")
                                text = text.Replace("", "");
                            baza.Append(text);
                        }
                        baza.Append("");
                        if (column != columnCount - 1)
                            baza.Append(',');
                        break;

                    case 4:
                        if (data[bazd + 1] == 1)
                            baza.Append("");
                        else
                            baza.Append("");
                        if (column != columnCount - 1)
                            baza.Append(',');
                        bazd += 9;
                        break;

                    // The byte after the type is passed to RecordCodeLookup.ByteToRecordName, and
                    // its result is written as the element text; the element still occupies 9
                    // bytes.
                    case 16:
                        baza.Append(RecordCodeLookup.ByteToRecordName(data[bazd + 1]));
                        if (column != columnCount - 1)
                            baza.Append(',');
                        bazd += 9;
                        break;

                    // Unknown type codes are stepped over as 9-byte elements without writing any
                    // text.
                    default:
                        bazd += 9;
                        break;
                }
            }

            // No semicolon follows the final row, so the closing brace comes straight after the
            // last element.
            if (row != rowCount - 1)
                baza.Append(';');
        }

        baza.Append('}');
    }

    /// <summary>
    /// Moves the caller's offset past one token according to the type byte at that offset. Unlike
    /// ParseArrayConstant, it uses the ref parameter rather than bazd.
    /// </summary>
    private void SkipArrayConstant(byte[] data, ref int offset, ArrayList positions)
    {
        int position, length;
        byte type;

        type = data[offset];

        // For type 4, the two-byte value 3 bytes in is added to the offset taken at that point.
        // For example, offset 10 with the value 5 at bytes 13-14 ends at 18.
        if (type == 4)
        {
            offset = offset + 3;
            length = BitConverter.ToUInt16(data, offset);
            offset = offset + length;
        }
        else if (type == 16)
        {
            // The most recent entry in positions must exist; an empty list makes the index -1 and
            // the ArrayList indexer throws. Inserting at that spot and appending a closing brace
            // wraps everything since that array constant in a second brace pair.
            position = (int)positions[positions.Count - 1];
            baza.Insert(position, "{");
            baza.Append("}");
            offset = offset + 3;
        }
        else
        {
            // Other types are stepped over as 3 bytes.
            offset = offset + 3;
        }
    }

    /// <summary>
    /// Splits a zero-based index into a leading letter (only when the index is 26 or more) and a
    /// final letter. 0 gives A, 25 gives Z, 26 gives AA, 27 gives AB, and 255 gives IV.
    /// </summary>
    private void AppendColumnName(byte column, StringBuilder builder)
    {
        byte high = (byte)(column / 26);
        byte low = (byte)(column % 26);
        if (high > 0)
        {
            // The high part is at least 1 here, so adding 64 maps 1 to 'A', whereas the low part
            // starts at 0 and needs 65.
            char first = (char)(high + 64);
            char second = (char)(low + 65);
            builder.Append(first);
            builder.Append(second);
        }
        else
        {
            builder.Append((char)(low + 65));
        }
    }

    /// <summary>
    /// Reads an 8-byte area: first and last row as two-byte values at +0 and +2, first and last
    /// column bytes at +4 and +6. The flag bytes at +5 and +7 mark relative row (bit 128) and
    /// relative column (bit 64). Absolute parts are written 1-based.
    /// </summary>
    private string DecodeReference(byte[] data, int offset, int baseRow, int baseColumn, bool isShared)
    {
        int firstRow, lastRow;
        int firstColumn, lastColumn;
        StringBuilder stringBuilder = new StringBuilder();
        bool firstRowAbsolute = true, firstColumnAbsolute = true, lastRowAbsolute = true, lastColumnAbsolute = true;
        firstRow = BitConverter.ToUInt16(data, offset);
        lastRow = BitConverter.ToUInt16(data, offset + 2);
        firstColumn = data[offset + 4];
        lastColumn = data[offset + 6];
        // The flags are cleared bits meaning absolute, so every part counts as absolute until its
        // bit says otherwise.
        if ((data[offset + 5] & 128) != 0)
        {
            firstRowAbsolute = false;
        }
        if ((data[offset + 5] & 64) != 0)
        {
            firstColumnAbsolute = false;
        }
        if ((data[offset + 7] & 128) != 0)
        {
            lastRowAbsolute = false;
        }
        if ((data[offset + 7] & 64) != 0)
        {
            lastColumnAbsolute = false;
        }

        // Rows 0 to 65535 mean whole columns, so only C parts are written. This test comes before
        // the whole-row test, so an area spanning every row and column also takes this form.
        if (firstRow == 0 && lastRow == 65535)
        {
            stringBuilder.Append('C');
            if (firstColumnAbsolute)
            {
                stringBuilder.Append(firstColumn + 1);
            }
            else if (isShared)
            {
                // When isShared is set, the stored relative value is written as the offset itself
                // and the base column is ignored; a zero offset leaves a bare C.
                if (firstColumn != 0)
                {
                    stringBuilder.Append('[');
                    stringBuilder.Append(firstColumn);
                    stringBuilder.Append(']');
                }
            }
            else if (firstColumn - baseColumn != 0)
            {
                // Outside shared mode the offset is the stored column minus baseColumn; column 5
                // with base 3 gives C[2].
                stringBuilder.Append('[');
                stringBuilder.Append(firstColumn - baseColumn);
                stringBuilder.Append(']');
            }
            stringBuilder.Append(':');
            stringBuilder.Append('C');
            if (lastColumnAbsolute)
            {
                stringBuilder.Append(lastColumn + 1);
            }
            else if (isShared)
            {
                if (lastColumn != 0)
                {
                    stringBuilder.Append('[');
                    stringBuilder.Append(lastColumn);
                    stringBuilder.Append(']');
                }
            }
            else if (lastColumn - baseColumn != 0)
            {
                stringBuilder.Append('[');
                stringBuilder.Append(lastColumn - baseColumn);
                stringBuilder.Append(']');
            }
            return stringBuilder.ToString();
        }

        // Columns 0 to 255 mean whole rows and produce the R-only form, using the same three cases
        // as the column branch.
        if (firstColumn == 0 && lastColumn == 255)
        {
            stringBuilder.Append('R');
            if (firstRowAbsolute)
            {
                stringBuilder.Append(firstRow + 1);
            }
            else if (isShared)
            {
                if (firstRow != 0)
                {
                    stringBuilder.Append('[');
                    stringBuilder.Append(firstRow);
                    stringBuilder.Append(']');
                }
            }
            else if (firstRow - baseRow != 0)
            {
                stringBuilder.Append('[');
                stringBuilder.Append(firstRow - baseRow);
                stringBuilder.Append(']');
            }
            stringBuilder.Append(':');
            stringBuilder.Append('R');
            if (lastRowAbsolute)
            {
                stringBuilder.Append(lastRow + 1);
            }
            else if (isShared)
            {
                if (lastRow != 0)
                {
                    stringBuilder.Append('[');
                    stringBuilder.Append(lastRow);
                    stringBuilder.Append(']');
                }
            }
            else if (lastRow - baseRow != 0)
            {
                stringBuilder.Append('[');
                stringBuilder.Append(lastRow - baseRow);
                stringBuilder.Append(']');
            }
            return stringBuilder.ToString();
        }

        // A general area writes both corners in full. For example, absolute row 0 with a shared
        // relative column of 0 gives R1C for that corner.
        stringBuilder.Append('R');
        if (firstRowAbsolute)
        {
            stringBuilder.Append(firstRow + 1);
        }
        else
        {
            // Only non-shared relative parts are shifted by the base; in both modes a zero result
            // omits the brackets.
            if (!isShared)
            {
                firstRow -= baseRow;
            }
            if (firstRow != 0)
            {
                stringBuilder.Append('[');
                stringBuilder.Append(firstRow);
                stringBuilder.Append(']');
            }
        }
        stringBuilder.Append('C');
        if (firstColumnAbsolute)
        {
            stringBuilder.Append(firstColumn + 1);
        }
        else
        {
            if (!isShared)
            {
                firstColumn -= baseColumn;
            }
            if (firstColumn != 0)
            {
                stringBuilder.Append('[');
                stringBuilder.Append(firstColumn);
                stringBuilder.Append(']');
            }
        }
        stringBuilder.Append(':');
        stringBuilder.Append('R');
        if (lastRowAbsolute)
        {
            stringBuilder.Append(lastRow + 1);
        }
        else
        {
            if (!isShared)
            {
                lastRow -= baseRow;
            }
            if (lastRow != 0)
            {
                stringBuilder.Append('[');
                stringBuilder.Append(lastRow);
                stringBuilder.Append(']');
            }
        }
        stringBuilder.Append('C');
        if (lastColumnAbsolute)
        {
            stringBuilder.Append(lastColumn + 1);
        }
        else
        {
            if (!isShared)
            {
                lastColumn -= baseColumn;
            }
            if (lastColumn != 0)
            {
                stringBuilder.Append('[');
                stringBuilder.Append(lastColumn);
                stringBuilder.Append(']');
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Writes one corner. The row is two bytes at rowOffset, the column is one byte at
    /// columnOffset, and the flags are at columnOffset+1. Relative values are written as stored,
    /// with no subtraction of the base.
    /// </summary>
    private string DecodeRangeReference(byte[] data, int rowOffset, int columnOffset, int baseRow, int baseColumn)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append('R');
        if ((data[columnOffset + 1] & 128) != 0)
        {
            stringBuilder.Append('[');
            int row = BitConverter.ToUInt16(data, rowOffset);
            // A relative row that would pass 65535 when added to baseRow is read as negative by
            // subtracting 65536. For example, row 65535 with baseRow 5 becomes R[-1].
            if (row + baseRow > 65535)
            {
                row = row - 65535 - 1;
            }
            stringBuilder.Append(row);
            stringBuilder.Append(']');
        }
        else
        {
            stringBuilder.Append(BitConverter.ToUInt16(data, rowOffset) + 1);
        }
        stringBuilder.Append('C');
        // A relative column gets the same wraparound at 256: column 254 with baseColumn 3 becomes
        // C[-2]. Both paths end with the same R…C… shape.
        if ((data[columnOffset + 1] & 64) != 0)
        {
            int column = data[columnOffset];
            if (column + baseColumn > 255)
            {
                column = column - 255 - 1;
            }
            stringBuilder.Append('[');
            stringBuilder.Append(column);
            stringBuilder.Append(']');
            return stringBuilder.ToString();
        }
        stringBuilder.Append(data[columnOffset] + 1);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Uses the same 8-byte layout and flag bits as DecodeReference. It special-cases whole-row and
    /// whole-column spans; all other areas are built from two DecodeRangeReference corners.
    /// </summary>
    private string DecodeArea(byte[] data, int offset, int baseRow, int baseColumn)
    {
        StringBuilder stringBuilder = new StringBuilder();
        int firstRow, lastRow;
        int firstColumn, lastColumn;

        bool firstRowAbsolute = true, firstColumnAbsolute = true, lastRowAbsolute = true, lastColumnAbsolute = true;
        firstRow = BitConverter.ToUInt16(data, offset);
        lastRow = BitConverter.ToUInt16(data, offset + 2);
        firstColumn = data[offset + 4];
        lastColumn = data[offset + 6];
        if ((data[offset + 5] & 128) != 0)
        {
            firstRowAbsolute = false;
        }
        if ((data[offset + 5] & 64) != 0)
        {
            firstColumnAbsolute = false;
        }
        if ((data[offset + 7] & 128) != 0)
        {
            lastRowAbsolute = false;
        }
        if ((data[offset + 7] & 64) != 0)
        {
            lastColumnAbsolute = false;
        }

        // The whole-row form needs both columns absolute and spanning 0 to 255. Absolute columns
        // with a narrower span fall through to the corner form at the end.
        if (firstColumnAbsolute && lastColumnAbsolute)
        {
            if (firstColumn == 0 && lastColumn == 255)
            {
                stringBuilder.Append('R');
                if (firstRowAbsolute)
                {
                    stringBuilder.Append(firstRow);
                }
                else
                {
                    stringBuilder.Append('[');
                    // Relative rows are reread as signed 16-bit values, so stored 0xFFFF is
                    // written as R[-1].
                    stringBuilder.Append(BitConverter.ToInt16(data, offset));
                    stringBuilder.Append(']');
                }
                stringBuilder.Append(':');
                stringBuilder.Append('R');
                if (lastRowAbsolute)
                {
                    stringBuilder.Append(lastRow);
                }
                else
                {
                    stringBuilder.Append('[');
                    stringBuilder.Append(BitConverter.ToInt16(data, offset + 2));
                    stringBuilder.Append(']');
                }
                return stringBuilder.ToString();
            }
        }
        else if (firstRowAbsolute && lastRowAbsolute && firstRow == 0 && lastRow == 65535)
        {
            // This branch is reached only when at least one column is relative and both rows are
            // absolute, spanning 0 to 65535.
            stringBuilder.Append('C');
            if (firstColumnAbsolute)
            {
                stringBuilder.Append(firstColumn);
            }
            else
            {
                int column = data[offset + 4];
                // Large relative column bytes are treated as negative by subtracting 256, so 255
                // becomes C[-1].
                if (column >= 127)
                {
                    column = column - 255 - 1;
                }
                stringBuilder.Append('[');
                stringBuilder.Append(column);
                stringBuilder.Append(']');
            }
            stringBuilder.Append(':');
            stringBuilder.Append('C');
            if (lastColumnAbsolute)
            {
                stringBuilder.Append(lastColumn);
            }
            else
            {
                int column = data[offset + 6];
                if (column >= 127)
                {
                    column = column - 255 - 1;
                }
                stringBuilder.Append('[');
                stringBuilder.Append(column);
                stringBuilder.Append(']');
            }
            return stringBuilder.ToString();
        }

        // The first corner takes its row from offset and its column and flags from offset+4 and
        // +5. The second corner uses offset+2 and offset+6 and +7.
        stringBuilder.Append(DecodeRangeReference(data, offset, offset + 4, baseRow, baseColumn));
        stringBuilder.Append(':');
        stringBuilder.Append(DecodeRangeReference(data, offset + 2, offset + 6, baseRow, baseColumn));
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Reads a 4-byte cell: a two-byte row, a column byte, then a flag byte where bit 128 marks the
    /// row relative and bit 64 marks the column relative.
    /// </summary>
    private string DecodeCell(byte[] data, int offset, int baseRow, int baseColumn)
    {
        StringBuilder builder;
        ushort row;
        byte column;
        bool rowAbsolute = true, columnAbsolute = true;
        byte flags;
        row = BitConverter.ToUInt16(data, offset);
        column = data[offset + 2];
        flags = data[offset + 3];
        if ((flags & 64) != 0)
        {
            columnAbsolute = false;
        }
        if ((flags & 128) != 0)
        {
            rowAbsolute = false;
        }
        builder = new StringBuilder();
        builder.Append('R');
        if (rowAbsolute)
        {
            builder.Append(row + 1);
        }
        else if (row - baseRow != 0)
        {
            // A relative part is written as its difference from the base, and a zero difference
            // leaves a bare letter. For example, row 10 relative to baseRow 7 with absolute column
            // 2 gives R[3]C3, and a cell equal to its base gives RC.
            builder.Append('[');
            builder.Append(row - baseRow);
            builder.Append(']');
        }
        builder.Append('C');
        if (columnAbsolute)
        {
            builder.Append(column + 1);
        }
        else if (column - baseColumn != 0)
        {
            builder.Append('[');
            builder.Append(column - baseColumn);
            builder.Append(']');
        }
        return builder.ToString();
    }

    #endregion
}
