/*
 * Turns binary formula token bytes into formula text appended to the shared output builder.
 * DecodeTokens reads an inline array constant at the shared cursor length, while the reference
 * readers take an explicit position and return their text for the caller to append. listPos holds
 * offsets into output where each operand's text begins: DecodeTokens pushes one, SkipToken reads
 * the newest, and ApplyFunctionArguments consumes the last few to place commas between arguments.
 * Any insertion before a recorded offset shifts the text it points to, so commas are inserted from
 * the newest offset backwards.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FormulaDecoder
{
    /// <summary>
    /// Formula text being built; every offset stored in listPos indexes into this builder.
    /// </summary>
    private StringBuilder output;
    /// <summary>
    /// Used by ResolveExternRef to map an extern sheet index to a book index and to bounds-check
    /// it.
    /// </summary>
    private Workbook2 externTable;
    /// <summary>
    /// Read cursor into the token bytes used by DecodeTokens; each element it decodes moves this
    /// past the bytes it consumed.
    /// </summary>
    private int length;

    /// <summary>
    /// Writes the array as {a,b;c,d}, with commas between columns and semicolons between rows,
    /// after first recording where the array text starts so a later function token can treat it as
    /// one operand.
    /// </summary>
    private void DecodeTokens(byte[] data, ArrayList listPos)
    {
        listPos.Add(output.Length);
        output.Append('{');
        // Both counts are stored as one less than the real size. For example, a column byte of 1
        // and a row ushort of 1 give a 2 by 2 array, and the numbers 1, 2, 3, 4 come out as
        // {1,2;3,4}.
        int nCols = data[length] + 1;
        length++;
        int nRows = BitConverter.ToUInt16(data, length) + 1;
        length += 2;

        for (int i = 0; i < nRows; i++)
        {
            for (int j = 0; j < nCols; j++)
            {
                // Each element starts with a type byte. Types 0, 4 and 16 take 9 bytes in all, and
                // type 1 takes 1 plus an 8-byte double.
                byte type = data[length];
                switch (type)
                {
                    // No value text is written, only the separator, so the following elements keep
                    // their column positions.
                    case 0:
                        length += 9;
                        if (j != nCols - 1)
                        {
                            output.Append(',');
                        }
                        break;
                    case 1:
                        length++;
                        // Invariant culture keeps the decimal separator as '.' whatever the thread
                        // culture is.
                        output.Append(BitConverter.ToDouble(data, length).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        length += 8;
                        if (j != nCols - 1)
                        {
                            output.Append(',');
                        }
                        break;
                    case 2:
                        length++;
                        // The cursor is now past the type byte: a ushort character count follows,
                        // then a flag byte. A nonzero flag means two bytes per character (UTF-16),
                        // zero means one byte per character. For example, a count of 3 with flag 0
                        // reads 3 bytes starting at length+3 and advances the cursor by 6.
                        int len = BitConverter.ToUInt16(data, length);
                        output.Append("");
                        if (len == 0)
                        {
                            // An empty string skips only the count and the flag byte, as there are
                            // no character bytes.
                            length += 3;
                        }
                        else
                        {
                            String str;
                            if (data[length + 2] != 0)
                            {
                                str = System.Text.Encoding.Unicode.GetString(data, length + 3, len * 2);
                                length += 3 + len * 2;
                            }
                            else
                            {
                                str = System.Text.Encoding.GetEncoding(28591).GetString(data, length + 3, len);
                                length += 3 + len;
                            }

                            if (str != null && str != "")
                            {
                                str = str.Replace("", "");
                            }
                            output.Append(str);
                        }
                        output.Append("");
                        if (j != nCols - 1)
                        {
                            output.Append(',');
                        }
                        break;
                    case 4:
                        // The byte after the type selects between the two texts; only the value 1
                        // takes the first branch.
                        if (data[length + 1] == 1)
                        {
                            output.Append("");
                        }
                        else
                        {
                            output.Append("");
                        }
                        if (j != nCols - 1)
                        {
                            output.Append(',');
                        }
                        length += 9;
                        break;
                    case 16:
                        // The error code is the byte right after the type and is mapped to text by
                        // ErrorFactory.
                        output.Append(ErrorFactory.GetErrorText(data[length + 1]));
                        if (j != nCols - 1)
                        {
                            output.Append(',');
                        }
                        length += 9;
                        break;
                    default:
                        break;
                }
            }

            // Semicolons go between rows only, never after the last row.
            if (i != nRows - 1)
            {
                output.Append(';');
            }
        }

        output.Append('}');
    }

    /// <summary>
    /// Advances offset past a token using its first byte. Type 4 skips 3 bytes plus the ushort
    /// length found at that point, and every other type skips 3 bytes. Type 16 also marks the
    /// newest operand in output.
    /// </summary>
    private void SkipToken(byte[] data, ref int offset, ArrayList listPos)
    {
        byte num = data[offset];
        if (num == 4)
        {
            offset += 3;
            int len = BitConverter.ToUInt16(data, offset);
            offset += len;
            return;
        }
        if (num != 16)
        {
            offset += 3;
            return;
        }
        // This requires listPos to be non-empty. The text goes in front of the most recently
        // recorded operand.
        int pos = (int)listPos[listPos.Count - 1];
        output.Insert(pos, " SHARED ");
        output.Append("");
        offset += 3;
    }

    /// <summary>
    /// Splits the index into a leading letter (quotient, 1 becomes 'A') and a trailing letter
    /// (remainder, 0 becomes 'A'). For example, 0 gives "A", 25 gives "Z", 26 gives "AA" and 27
    /// gives "AB".
    /// </summary>
    private void AppendColumnName(byte dataFormat, StringBuilder sb)
    {
        byte num = (byte)(dataFormat / 26);
        byte i = (byte)(dataFormat % 26);
        if (num > 0)
        {
            char c1 = (char)(num + 64);
            char c2 = (char)(i + 65);
            sb.Append(c1);
            sb.Append(c2);
        }
        else
        {
            sb.Append((char)(i + 65));
        }
    }

    /// <summary>
    /// Reads a ushort extern sheet index at pos. If its book index falls outside 0 to Count-1, it
    /// sets invalid and returns an empty string without calling the name resolver.
    /// </summary>
    private string ResolveExternRef(byte[] data, int pos, out bool invalid)
    {
        invalid = false;
        int index = BitConverter.ToUInt16(data, pos);
        int bookIndex = externTable.GetExternSheet().GetBookIndex(index);
        if (bookIndex < 0 || bookIndex >= externTable.Count)
        {
            invalid = true;
            return "";
        }
        return ExternalNameResolver.GetExternName(index, externTable, 0, (Hashtable)null);
    }

    /// <summary>
    /// Range layout: first row at pos, last row at pos+2, first column at pos+4, first flags at
    /// pos+5, last column at pos+6 and last flags at pos+7. Bit 128 marks a relative row and bit 64
    /// a relative column. The deltas are applied only to relative parts, and only when
    /// addSpecialChar is set.
    /// </summary>
    private string ReadCellReference(byte[] data, int pos, int rowDelta, int columnDelta, bool addSpecialChar)
    {
        ushort rowNum = BitConverter.ToUInt16(data, pos);
        byte columnNum = data[pos + 4];
        // Sums above the maximum wrap around. For example, row 65535 with a delta of 2 gives 65537
        // - 65536 = 1, and column 255 with a delta of 1 gives column 0.
        int newRow = rowNum + rowDelta <= 65535 ? rowNum + rowDelta : rowNum + rowDelta - 65535 - 1;
        int newColumn = columnNum + columnDelta <= 255 ? columnNum + columnDelta : columnNum + columnDelta - 255 - 1;

        StringBuilder sb = new StringBuilder();
        bool rowAbsolute = true;
        bool columnAbsolute = true;
        if ((data[pos + 5] & 128) != 0)
        {
            rowAbsolute = false;
            if (addSpecialChar)
            {
                rowNum = (ushort)newRow;
            }
        }
        if ((data[pos + 5] & 64) != 0)
        {
            columnAbsolute = false;
            if (addSpecialChar)
            {
                columnNum = (byte)newColumn;
            }
        }

        ushort lastRow;
        byte lastColumn;

        // First row 0 with last row 65535 spans whole columns, so only the column letters are
        // written. The last column's '$' depends on the bit 64 of the last flags, and the deltas
        // are not applied to it.
        if (rowNum == 0)
        {
            lastRow = BitConverter.ToUInt16(data, pos + 2);
            if (lastRow == 65535)
            {
                if (columnAbsolute)
                {
                    sb.Append("");
                }
                AppendColumnName(columnNum, sb);
                sb.Append(':');
                sb.Append('.');
                columnAbsolute = (data[pos + 7] & 64) == 0;
                if (columnAbsolute)
                {
                    sb.Append("");
                }
                lastColumn = data[pos + 6];
                AppendColumnName(lastColumn, sb);
                return sb.ToString();
            }
        }

        // First column 0 with last column 255 spans whole rows, so only the row numbers are
        // written, converted from zero-based to one-based by adding 1.
        if (columnNum == 0)
        {
            lastColumn = data[pos + 6];
            if (lastColumn == 255)
            {
                if (rowAbsolute)
                {
                    sb.Append("");
                }
                sb.Append(rowNum + 1);
                sb.Append(':');
                sb.Append('.');
                rowAbsolute = (data[pos + 7] & 128) == 0;
                if (rowAbsolute)
                {
                    sb.Append("");
                }
                lastRow = BitConverter.ToUInt16(data, pos + 2);
                sb.Append(lastRow + 1);
                return sb.ToString();
            }
        }

        // The '$' marks are inserted into the plain reference text: one at the front for an
        // absolute column, and one before the first digit for an absolute row.
        sb.Append(DateConverter.ToReference(rowNum, columnNum));
        if (columnAbsolute)
        {
            sb.Insert(0, '$');
        }
        if (rowAbsolute)
        {
            // The digit search starts after the first letter, and one place further when a leading
            // '$' has already been inserted.
            for (int k = columnAbsolute ? 2 : 1; k < sb.Length; k++)
            {
                if (char.IsDigit(sb[k]))
                {
                    sb.Insert(k, '$');
                    break;
                }
            }
        }

        sb.Append(':');
        sb.Append('.');
        // start marks where the second corner begins, so its '$' insertions and digit search leave
        // the first corner untouched.
        int start = sb.Length;
        lastRow = BitConverter.ToUInt16(data, pos + 2);
        lastColumn = data[pos + 6];
        int newLastRow = lastRow + rowDelta <= 65535 ? lastRow + rowDelta : lastRow + rowDelta - 65535 - 1;
        int newLastColumn = lastColumn + columnDelta <= 255 ? lastColumn + columnDelta : lastColumn + columnDelta - 255 - 1;

        rowAbsolute = true;
        columnAbsolute = true;
        if ((data[pos + 7] & 128) != 0)
        {
            rowAbsolute = false;
            if (addSpecialChar)
            {
                lastRow = (ushort)newLastRow;
            }
        }
        if ((data[pos + 7] & 64) != 0)
        {
            columnAbsolute = false;
            if (addSpecialChar)
            {
                lastColumn = (byte)newLastColumn;
            }
        }

        sb.Append(DateConverter.ToReference(lastRow, lastColumn));
        if (columnAbsolute)
        {
            sb.Insert(start, '$');
        }
        if (rowAbsolute)
        {
            for (int k = start + 1; k < sb.Length; k++)
            {
                if (char.IsDigit(sb[k]))
                {
                    sb.Insert(k, '$');
                    break;
                }
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Single-cell layout: row at pos, column at pos+2 and flags at pos+3. A relative part uses its
    /// shifted value with no '$'; an absolute part keeps the stored value behind a '$'. The column
    /// text is written before the row text.
    /// </summary>
    private string ReadAreaReference(byte[] data, int pos, int rowDelta, int columnDelta)
    {
        ushort rowNum = BitConverter.ToUInt16(data, pos);
        byte columnNum = data[pos + 2];
        int newRow = rowNum + rowDelta <= 65535 ? rowNum + rowDelta : rowNum + rowDelta - 65535 - 1;
        int newColumn = columnNum + columnDelta <= 255 ? columnNum + columnDelta : columnNum + columnDelta - 255 - 1;

        byte flags = data[pos + 3];
        StringBuilder sb = new StringBuilder();
        if ((flags & 64) != 0)
        {
            sb.Append(DateConverter.ToColumnName((byte)newColumn));
        }
        else
        {
            sb.Append('$');
            sb.Append(DateConverter.ToColumnName(columnNum));
        }
        if ((flags & 128) != 0)
        {
            sb.Append(DateConverter.ToReference(newRow));
        }
        else
        {
            sb.Append('$');
            sb.Append(DateConverter.ToReference(rowNum));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Uses the same layout as ReadAreaReference but never applies offsets; it adds '$' marks to
    /// the plain reference text according to the flag bits.
    /// </summary>
    private string ReadRef3d(byte[] data, int pos)
    {
        ushort rowNum = BitConverter.ToUInt16(data, pos);
        byte columnNum = data[pos + 2];
        bool rowAbsolute = true;
        bool columnAbsolute = true;
        byte flags = data[pos + 3];
        if ((flags & 64) != 0)
        {
            columnAbsolute = false;
        }
        if ((flags & 128) != 0)
        {
            rowAbsolute = false;
        }

        string name = DateConverter.ToReference(rowNum, columnNum);
        // When both parts are relative, the reference text is returned unchanged.
        if (!rowAbsolute && !columnAbsolute)
        {
            return name;
        }

        StringBuilder sb = new StringBuilder(name);
        if (columnAbsolute)
        {
            sb.Insert(0, '$');
        }
        if (!rowAbsolute)
        {
            return sb.ToString();
        }
        for (int i = 1; i < sb.Length; i++)
        {
            if (char.IsDigit(sb[i]))
            {
                sb.Insert(i, '$');
                return sb.ToString();
            }
        }
        return null;
    }

    /// <summary>
    /// data[pos] minus one is the argument count, and the last argCount listPos entries are the
    /// start offsets of those arguments. For example, a byte of 4 gives 3 arguments with offsets a
    /// &lt; b &lt; c: commas go in at c and then at b, the call text goes in at a, and the three
    /// entries are removed.
    /// </summary>
    private void ApplyFunctionArguments(byte[] data, int pos, ArrayList listPos)
    {
        int argCount = data[pos] - 1;
        int insertPos;
        // Working from the newest offset back keeps each earlier offset valid, because every
        // insertion lands after the offsets still waiting to be used.
        for (int i = 1; i < argCount; i++)
        {
            insertPos = (int)listPos[listPos.Count - i];
            output.Insert(insertPos, ',');
        }

        // When the count is zero or negative, first is not less than Count, so the end of output
        // is used and recorded as a new operand start.
        int first = listPos.Count - argCount;
        if (first >= listPos.Count)
        {
            insertPos = output.Length;
            listPos.Add(insertPos);
        }
        else
        {
            insertPos = (int)listPos[first];
        }

        output.Insert(insertPos, "");
        // Entries are removed only for a positive count, which avoids an invalid RemoveRange for
        // calls with no arguments.
        if (data[pos] - 1 > 0)
        {
            listPos.RemoveRange(listPos.Count - data[pos] + 1, data[pos] - 1);
        }
        output.Append("");
    }
}
