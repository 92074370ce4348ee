/*
 * Turns encoded formula operands from a byte array into formula text: array constants as
 * brace-delimited lists, and cell and area references in R1C1 notation, where absolute parts are
 * written as numbers and relative parts as bracketed offsets. DecodeArrayConstant appends to the
 * shared formulaBuilder and advances the shared read position bazy. It records where each constant
 * starts in positions, and SkipReferenceToken later uses the last recorded start to wrap the
 * constant's text. The reference decoders each build and return their own string from an offset. A
 * reference is relative either to a base cell (baseRow, baseColumn) or to offsets that are already
 * stored.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FormulaParser3
{
    /// <summary>
    /// Reads a column count byte and a row count ushort, each stored one less than the real count,
    /// then reads one type-tagged value per cell, row by row. For example, bytes 1 then 0x0001 give
    /// 2 columns and 2 rows, so the output is "{a,b;c,d}", with ',' between columns and ';' between
    /// rows.
    /// </summary>
    private void DecodeArrayConstant(byte[] data, ArrayList positions)
    {
        // Records where the constant's text begins, so that SkipReferenceToken can insert text
        // there afterwards.
        positions.Add(this.formulaBuilder.Length);
        this.formulaBuilder.Append('{');
        int num = data[this.bazy] + 1;
        this.bazy++;
        int num2 = (int)(BitConverter.ToUInt16(data, this.bazy) + 1);
        this.bazy += 2;
        for (int i = 0; i < num2; i++)
        {
            for (int j = 0; j < num; j++)
            {
                byte b = data[this.bazy];
                switch (b)
                {
                    // This tag appends nothing, but it still consumes its 9 bytes and still gets a
                    // separator, so the following columns keep their places.
                    case 0:
                        {
                            this.bazy += 9;
                            break;
                        }
                    case 1:
                        {
                            this.bazy++;
                            this.formulaBuilder.Append(BitConverter.ToDouble(data, this.bazy).ToString(System.Globalization.CultureInfo.InvariantCulture));
                            this.bazy += 8;
                            break;
                        }
                    case 2:
                        {
                            this.bazy++;
                            // The string header is a ushort character count and then a flag byte.
                            // A non-zero flag means two bytes per character, and zero means one
                            // byte per character.
                            int num3 = (int)BitConverter.ToUInt16(data, this.bazy);
                            this.formulaBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",
9367));
                            if (num3 == 0)
                            {
                                // An empty string still consumes its 2-byte count and its flag
                                // byte, and gives only the two surrounding delimiter strings.
                                this.bazy += 3;
                            }
                            else
                            {
                                string value = null;
                                if (data[this.bazy + 2] != 0)
                                {
                                    value = Encoding.Unicode.GetString(data, this.bazy + 3, num3 * 2);
                                    this.bazy += 3 + num3 * 2;
                                }
                                else
                                {
                                    // In this branch the byte length equals the character count.
                                    value = Encoding.GetEncoding(28591).GetString(data, this.bazy + 3, num3);
                                    this.bazy += 3 + num3;
                                }
                                // Each occurrence of one decoded string is replaced with another
                                // inside the value before it is appended.
                                if (value != null && value != "")
                                {
                                    value = value.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",
9395), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",
9367));
                                }
                                this.formulaBuilder.Append(value);
                            }
                            this.formulaBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",
9367));
                            break;
                        }
                    case 4:
                        {
                            // A byte of 1 after the tag picks the first of the two strings, and
                            // any other value picks the second. The value always takes 9 bytes,
                            // like the other fixed-size tags.
                            string string_ = (data[this.bazy + 1] == 1)
                                ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8915)
                                : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9339);
                            this.formulaBuilder.Append(string_);
                            this.bazy += 9;
                            break;
                        }
                    case 16:
                        {
                            // The byte after the tag is formatted by CodeConverter.FormatByteKind,
                            // and the value takes 9 bytes in all.
                            this.formulaBuilder.Append(CodeConverter.FormatByteKind(data[this.bazy + 1]));
                            this.bazy += 9;
                            break;
                        }
                    default:
                        continue;
                }
                // Separators go only between elements, so there is none after the last column or
                // the last row.
                if (j != num - 1)
                {
                    this.formulaBuilder.Append(',');
                }
            }
            if (i != num2 - 1)
            {
                this.formulaBuilder.Append(';');
            }
        }
        this.formulaBuilder.Append('}');
    }

    /// <summary>
    /// Advances the caller's position past one token, whose size depends on its first byte. For
    /// type 4 it moves 3 bytes, then moves forward by the ushort found there.
    /// </summary>
    private void SkipReferenceToken(byte[] data, ref int position, ArrayList positions)
    {
        byte b = data[position];
        if (b == 4)
        {
            position += 3;
            int num2 = (int)BitConverter.ToUInt16(data, position);
            position += num2;
            return;
        }
        if (b == 16)
        {
            // Wraps the most recently recorded constant by inserting a string at its start and
            // appending the same string at the end. The positions list must not be empty here.
            int num = (int)positions[positions.Count - 1];
            this.formulaBuilder.Insert(num, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",
9347));
            this.formulaBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",
9347));
            position += 3;
            return;
        }
        position += 3;
    }

    /// <summary>
    /// Turns a zero-based column index into letters. For example, 0 gives "A", 25 gives "Z", 26
    /// gives "AA", 27 gives "AB" and 255 gives "IV". Only two letters are produced, which is enough
    /// for the byte range.
    /// </summary>
    private void AppendColumnName(byte column, StringBuilder builder)
    {
        byte byte_ = (byte)(column / 26);
        byte byte_2 = (byte)(column % 26);
        if (byte_ > 0)
        {
            // Here the high digit counts from 1, so 64 is added, while the low digit counts from
            // 0, so 65 is added.
            char c = (char)(byte_ + 64);
            char c2 = (char)(byte_2 + 65);
            builder.Append(c);
            builder.Append(c2);
        }
        else
        {
            builder.Append((char)(byte_2 + 65));
        }
    }

    /// <summary>
    /// Decodes an 8-byte area: first row and last row as ushorts, then the first column with its
    /// flag byte and the last column with its flag byte. In each flag byte, bit 128 marks a
    /// relative row and bit 64 marks a relative column. When alreadyRelative is true, the stored
    /// values are offsets and are written as they are. Otherwise the base is subtracted from them.
    /// </summary>
    private string DecodeCellReference(byte[] bytes, int offset, int baseRow, int baseColumn,
        bool alreadyRelative)
    {
        int row = BitConverter.ToUInt16(bytes, offset);
        int lastRow = BitConverter.ToUInt16(bytes, offset + 2);
        int column = bytes[offset + 4];
        int lastColumn = bytes[offset + 6];
        StringBuilder stringBuilder = new StringBuilder();
        bool rowAbsolute = true;
        bool colAbsolute = true;
        bool lastRowAbsolute = true;
        bool lastColAbsolute = true;
        if ((bytes[offset + 5] & 128) != 0) rowAbsolute = false;
        if ((bytes[offset + 5] & 64) != 0) colAbsolute = false;
        if ((bytes[offset + 7] & 128) != 0) lastRowAbsolute = false;
        if ((bytes[offset + 7] & 64) != 0) lastColAbsolute = false;
        // Rows from 0 to 65535 mean whole columns. This check comes first, so an area that spans
        // every row and every column is written in the column form.
        if (row == 0 && lastRow == 65535)
        {
            stringBuilder.Append("C");
            if (colAbsolute)
            {
                // Absolute indexes are stored from zero and written from one, so stored column 2
                // is written as "C3".
                stringBuilder.Append(column + 1);
            }
            else if (alreadyRelative)
            {
                if (column != 0)
                {
                    stringBuilder.Append("[");
                    stringBuilder.Append(column);
                    stringBuilder.Append("]");
                }
            }
            else if (column - baseColumn != 0)
            {
                stringBuilder.Append("[");
                stringBuilder.Append(column - baseColumn);
                stringBuilder.Append("]");
            }
            stringBuilder.Append(":");
            stringBuilder.Append("C");
            if (lastColAbsolute)
            {
                stringBuilder.Append(lastColumn + 1);
            }
            else if (alreadyRelative)
            {
                if (lastColumn != 0)
                {
                    stringBuilder.Append("[");
                    stringBuilder.Append(lastColumn);
                    stringBuilder.Append("]");
                }
            }
            else if (lastColumn - baseColumn != 0)
            {
                stringBuilder.Append("[");
                stringBuilder.Append(lastColumn - baseColumn);
                stringBuilder.Append("]");
            }
            return stringBuilder.ToString();
        }
        // Columns from 0 to 255 mean whole rows, and only the row parts are written.
        if (column == 0 && lastColumn == 255)
        {
            stringBuilder.Append("R");
            if (rowAbsolute)
            {
                stringBuilder.Append(row + 1);
            }
            else if (alreadyRelative)
            {
                if (row != 0)
                {
                    stringBuilder.Append("[");
                    stringBuilder.Append(row);
                    stringBuilder.Append("]");
                }
            }
            else if (row - baseRow != 0)
            {
                stringBuilder.Append("[");
                stringBuilder.Append(row - baseRow);
                stringBuilder.Append("]");
            }
            stringBuilder.Append(":");
            stringBuilder.Append("R");
            if (lastRowAbsolute)
            {
                stringBuilder.Append(lastRow + 1);
            }
            else if (alreadyRelative)
            {
                if (lastRow != 0)
                {
                    stringBuilder.Append("[");
                    stringBuilder.Append(lastRow);
                    stringBuilder.Append("]");
                }
            }
            else if (lastRow - baseRow != 0)
            {
                stringBuilder.Append("[");
                stringBuilder.Append(lastRow - baseRow);
                stringBuilder.Append("]");
            }
            return stringBuilder.ToString();
        }
        stringBuilder.Append("R");
        if (rowAbsolute)
        {
            stringBuilder.Append(row + 1);
        }
        else
        {
            if (!alreadyRelative)
            {
                // For example, with base row 4, a relative stored row of 6 becomes 2 and is
                // written "R[2]". A zero offset writes "R" alone.
                row -= baseRow;
            }
            if (row != 0)
            {
                stringBuilder.Append("[");
                stringBuilder.Append(row);
                stringBuilder.Append("]");
            }
        }
        stringBuilder.Append("C");
        if (colAbsolute)
        {
            stringBuilder.Append(column + 1);
        }
        else
        {
            if (!alreadyRelative)
            {
                column -= baseColumn;
            }
            if (column != 0)
            {
                stringBuilder.Append("[");
                stringBuilder.Append(column);
                stringBuilder.Append("]");
            }
        }
        stringBuilder.Append(":");
        stringBuilder.Append("R");
        if (lastRowAbsolute)
        {
            stringBuilder.Append(lastRow + 1);
        }
        else
        {
            if (!alreadyRelative)
            {
                lastRow -= baseRow;
            }
            if (lastRow != 0)
            {
                stringBuilder.Append("[");
                stringBuilder.Append(lastRow);
                stringBuilder.Append("]");
            }
        }
        stringBuilder.Append("C");
        if (lastColAbsolute)
        {
            stringBuilder.Append(lastColumn + 1);
        }
        else
        {
            if (!alreadyRelative)
            {
                lastColumn -= baseColumn;
            }
            if (lastColumn != 0)
            {
                stringBuilder.Append("[");
                stringBuilder.Append(lastColumn);
                stringBuilder.Append("]");
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Uses the same 8-byte layout and flag bits as DecodeCellReference, but treats relative values
    /// as signed offsets that are already stored, not as positions to subtract a base from.
    /// </summary>
    private string DecodeAreaOperand(byte[] data, int offset, int baseRow, int baseColumn)
    {
        int firstRow = BitConverter.ToUInt16(data, offset);
        int lastRow = BitConverter.ToUInt16(data, offset + 2);
        int firstColumn = data[offset + 4];
        int lastColumn = data[offset + 6];
        StringBuilder stringBuilder = new StringBuilder();
        bool firstRowAbsolute = true;
        bool firstColumnAbsolute = true;
        bool lastRowAbsolute = true;
        bool lastColumnAbsolute = true;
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
        // Whole rows are recognised only when both columns are absolute and span 0 to 255.
        // Absolute columns that cover any other span fall through to the general per-corner form
        // at the end.
        if (firstColumnAbsolute && lastColumnAbsolute)
        {
            if (firstColumn == 0 && lastColumn == 255)
            {
                stringBuilder.Append("R");
                if (firstRowAbsolute)
                {
                    stringBuilder.Append(firstRow);
                }
                else
                {
                    stringBuilder.Append("[");
                    // The offset is read again as a signed short, so a stored 0xFFFF is written as
                    // "[-1]".
                    stringBuilder.Append(BitConverter.ToInt16(data, offset));
                    stringBuilder.Append("]");
                }
                stringBuilder.Append(":");
                stringBuilder.Append("R");
                if (lastRowAbsolute)
                {
                    stringBuilder.Append(lastRow);
                }
                else
                {
                    stringBuilder.Append("[");
                    stringBuilder.Append(BitConverter.ToInt16(data, offset + 2));
                    stringBuilder.Append("]");
                }
                return stringBuilder.ToString();
            }
        }
        else if (firstRowAbsolute && lastRowAbsolute && firstRow == 0 && lastRow == 65535)
        {
            stringBuilder.Append("C");
            if (firstColumnAbsolute)
            {
                stringBuilder.Append(firstColumn);
            }
            else
            {
                int columnOffset = data[offset + 4];
                // Large byte values are taken as negative offsets. For example, 254 becomes 254 -
                // 256 = -2 and is written "C[-2]".
                if (columnOffset >= 127)
                {
                    columnOffset = columnOffset - 255 - 1;
                }
                stringBuilder.Append("[");
                stringBuilder.Append(columnOffset);
                stringBuilder.Append("]");
            }
            stringBuilder.Append(":");
            stringBuilder.Append("C");
            if (lastColumnAbsolute)
            {
                stringBuilder.Append(lastColumn);
            }
            else
            {
                int lastColumnOffset = data[offset + 6];
                if (lastColumnOffset >= 127)
                {
                    lastColumnOffset = lastColumnOffset - 255 - 1;
                }
                stringBuilder.Append("[");
                stringBuilder.Append(lastColumnOffset);
                stringBuilder.Append("]");
            }
            return stringBuilder.ToString();
        }
        // In the general case, each corner is decoded on its own. The first corner pairs the row
        // at offset with the column byte at offset+4, and the second pairs offset+2 with offset+6.
        // Each column byte is followed by its own flag byte.
        stringBuilder.Append(DecodeAreaReference(data, offset, offset + 4, baseRow, baseColumn));
        stringBuilder.Append(":");
        stringBuilder.Append(DecodeAreaReference(data, offset + 2, offset + 6, baseRow, baseColumn));
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Decodes a 4-byte single cell: a ushort row, a column byte and a flag byte that uses the same
    /// bits as the area forms. A relative part is written as its stored position minus the base.
    /// For example, base row 10 with stored row 7 gives "R[-3]".
    /// </summary>
    private string DecodeSingleReference(byte[] data, int offset, int baseRow, int baseColumn)
    {
        ushort row = BitConverter.ToUInt16(data, offset);
        byte column = data[offset + 2];
        bool rowAbsolute = true;
        bool columnAbsolute = true;
        byte flags = data[offset + 3];
        if ((flags & 64) != 0)
        {
            columnAbsolute = false;
        }
        if ((flags & 128) != 0)
        {
            rowAbsolute = false;
        }
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("R");
        if (rowAbsolute)
        {
            stringBuilder.Append(row + 1);
        }
        else if (row - baseRow != 0)
        {
            stringBuilder.Append("[");
            stringBuilder.Append(row - baseRow);
            stringBuilder.Append("]");
        }
        stringBuilder.Append("C");
        if (columnAbsolute)
        {
            stringBuilder.Append(column + 1);
        }
        else if (column - baseColumn != 0)
        {
            stringBuilder.Append("[");
            stringBuilder.Append(column - baseColumn);
            stringBuilder.Append("]");
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Reads one corner, with the row at rowOffset and the column at columnOffset, followed by that
    /// column's flag byte. Relative values are stored offsets. The base is used only to decide when
    /// an offset wraps negative, and it is never subtracted.
    /// </summary>
    private string DecodeAreaReference(byte[] data, int rowOffset, int columnOffset, int baseRow,
        int baseColumn)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("R");
        if ((data[columnOffset + 1] & 128) != 0)
        {
            stringBuilder.Append("[");
            int row = BitConverter.ToUInt16(data, rowOffset);
            // For example, with base row 10, a stored row of 65534 gives 65544, which is past
            // 65535, so it becomes 65534 - 65536 = -2 and is written "R[-2]".
            if (row + baseRow > 65535)
            {
                row = row - 65535 - 1;
            }
            stringBuilder.Append(row);
            stringBuilder.Append("]");
        }
        else
        {
            stringBuilder.Append(BitConverter.ToUInt16(data, rowOffset) + 1);
        }
        stringBuilder.Append("C");
        if ((data[columnOffset + 1] & 64) != 0)
        {
            int column = data[columnOffset];
            // Columns wrap at 256 in the same way. For example, with base column 5, a stored
            // column of 254 gives 259, which is past 255, so it is written "C[-2]".
            if (column + baseColumn > 255)
            {
                column = column - 255 - 1;
            }
            stringBuilder.Append("[");
            stringBuilder.Append(column);
            stringBuilder.Append("]");
        }
        else
        {
            // Absolute columns are stored from zero and written from one.
            stringBuilder.Append(data[columnOffset] + 1);
        }
        return stringBuilder.ToString();
    }
}
