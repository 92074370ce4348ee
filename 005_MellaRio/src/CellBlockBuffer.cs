/*
 * Holds a grid of cell values as a list of per-row object arrays, plus per-column flags, and turns
 * it into binary row records. LoadFlags (or the sizing constructor) creates the empty rows and
 * flags from the Sheet. WriteEntries then replaces one column's values with indexes into a
 * deduplicated entry list stored on that column. WriteRecord writes each row as a header holding
 * those indexes, followed by a body of encoded values for the remaining columns. FilledFlags is
 * the shared switch between the two forms, so the rows must hold values, and WriteEntries must
 * have run for the wanted columns, before WriteRecord is called.
 */
using System;
using System.Collections;

internal class CellBlockBuffer
{
    /// <summary>
    /// Each element is an object[] holding one row's cells, one slot per column; after WriteEntries
    /// a converted column's slots hold boxed int entry indexes.
    /// </summary>
    internal System.Collections.ArrayList Rows;

    /// <summary>
    /// True for columns whose slots hold entry indexes rather than raw values; WriteRecord puts
    /// these in the header and every other column in the body.
    /// </summary>
    internal bool[] FilledFlags;
    /// <summary>
    /// Only LoadFlags fills this; the sizing constructor leaves it null.
    /// </summary>
    internal bool[] HiddenFlags;

    internal ColumnTable Sheet;

    /// <summary>
    /// Leaves Rows and both flag arrays null, so LoadFlags must run before any other member is
    /// used.
    /// </summary>
    internal CellBlockBuffer(ColumnTable sheet)
    {
        Sheet = sheet;
    }

    /// <summary>
    /// Every row gets iColCount null slots and no column starts flagged.
    /// </summary>
    internal CellBlockBuffer(ColumnTable sheet, int iRowCount, int iColCount)
    {
        Sheet = sheet;
        Rows = new System.Collections.ArrayList(iRowCount);
        FilledFlags = new bool[iColCount];

        for (int i = 0; i < iRowCount; i++)
        {
            Rows.Add(new object[iColCount]);
        }
    }

    internal void LoadFlags()
    {
        // The row count is the smaller of the two sheet values, e.g. LastIndex 500 and Offset 100
        // give 100 empty rows.
        int iMaxRow = Math.Min(Sheet.LastIndex, Sheet.Offset);

        Rows = new System.Collections.ArrayList(iMaxRow);

        for (int i = 0; i < iMaxRow; i++)
        {
            Rows.Add(new object[Sheet.ColumnCount]);
        }

        FilledFlags = new bool[Sheet.ColumnCount];
        HiddenFlags = new bool[Sheet.ColumnCount];

        for (int i = 0; i < Sheet.Columns.Count; i++)
        {
            ColumnInfo4 column = (ColumnInfo4)Sheet.Columns[i];

            // Ignored columns keep false flags, and the length check skips Columns entries beyond
            // ColumnCount so the flag arrays are never overrun.
            if (column.IsIgnored() || i >= FilledFlags.Length)
            {
                continue;
            }

            FilledFlags[i] = column.IsFilled();
            HiddenFlags[i] = column.IsHidden();
        }
    }

    internal void WriteEntries(ColumnInfo4 column)
    {
        int[] indexes = new int[Sheet.LastIndex];
        int columnIndex = column.GetColumnIndex();

        // A column that is already converted is left alone, so a second call never indexes its own
        // indexes.
        if (FilledFlags[columnIndex])
        {
            return;
        }

        ArrayList entries = new ArrayList();
        Hashtable lookup = new Hashtable();
        // All empty cells share a single entry with a null Payload, created on the first empty
        // cell; entry numbers follow the order of first appearance.
        int emptyIndex = -1;
        int nextIndex = 0;
        bool isText = false;

        for (int row = 0; row < Rows.Count; row++)
        {
            object value = ((object[])Rows[row])[columnIndex];

            if (value != null)
            {
                // ReadCellValue may return null, which is then treated like an empty cell; isText
                // reports whether the result is a string.
                value = ColumnTable.ReadCellValue(value, column, out isText);
            }

            if (value == null)
            {
                if (emptyIndex == -1)
                {
                    emptyIndex = nextIndex++;
                    StateHolder empty = new StateHolder();
                    empty.Payload = null;
                    entries.Add(empty);
                }

                if (row < indexes.Length)
                {
                    indexes[row] = emptyIndex;
                }
                continue;
            }

            // Text is matched case-insensitively through an upper-cased key, while the first
            // spelling seen stays as the payload. Example: "a", "A", null, "b" give entries a=0,
            // empty=1, b=2 and row indexes 0, 0, 1, 2.
            object key = isText ? ((string)value).ToUpper() : value;
            object existing = lookup[key];

            if (existing != null)
            {
                if (row < indexes.Length)
                {
                    indexes[row] = (int)existing;
                }
                continue;
            }

            if (row < indexes.Length)
            {
                indexes[row] = nextIndex;
            }

            lookup.Add(key, nextIndex++);

            StateHolder holder = new StateHolder();
            holder.Payload = value;
            entries.Add(holder);
        }

        // With 32767 or more distinct entries the column is marked ignored and loses its entries;
        // its rows keep their raw values and its flag stays false.
        if (entries.Count >= 32767)
        {
            column.SetIgnored(true);
            column.Entries = null;
            return;
        }

        column.Entries = entries;
        column.SetFilled(true);

        if (indexes.Length <= 0)
        {
            return;
        }

        // The flag and the slot rewrite below go together, so WriteRecord reads these slots as
        // indexes.
        FilledFlags[columnIndex] = true;

        for (int row = 0; row < Rows.Count; row++)
        {
            if (row < indexes.Length)
            {
                ((object[])Rows[row])[columnIndex] = indexes[row];
            }
        }
    }

    /// <summary>
    /// The result is also the number of index slots in each row's header.
    /// </summary>
    internal int CountTrueFlags()
    {
        int count = 0;

        for (int i = 0; i < FilledFlags.Length; i++)
        {
            if (FilledFlags[i])
            {
                count++;
            }
        }

        return count;
    }

    internal void WriteRecord(RecordWriter5 writer)
    {
        int filledCount = CountTrueFlags();
        // Indexes take one byte each unless there are 256 or more filled columns, or some column
        // without a SharedTable has 256 or more entries; in either case they take two bytes.
        bool wideIndexes = filledCount >= 256;

        if (!wideIndexes)
        {
            for (int i = 0; i < Sheet.Columns.Count; i++)
            {
                ColumnInfo4 column = (ColumnInfo4)Sheet.Columns[i];

                if (column.Entries != null &&
                    column.Entries.Count >= 256 &&
                    column.SharedTable == null)
                {
                    wideIndexes = true;
                    break;
                }
            }
        }

        byte[] header;

        if (!wideIndexes)
        {
            // The first four header bytes are fixed, followed by one slot per filled column; byte
            // 2 holds the slot count in the narrow form, and bytes 2–3 hold twice the count in the
            // wide form.
            header = new byte[4 + filledCount];
            header[2] = (byte)filledCount;
        }
        else
        {
            header = new byte[4 + filledCount * 2];
            Array.Copy(BitConverter.GetBytes((ushort)(filledCount * 2)), 0, header, 2, 2);
        }

        header[0] = 200;

        // One body buffer is reused across rows and replaced only when a row needs more room.
        byte[] body = null;

        for (int rowIndex = 0; rowIndex < Rows.Count; rowIndex++)
        {
            object[] row = (object[])Rows[rowIndex];
            int bodyLen = 0;
            int filledIndex = 0;

            for (int col = 0; col < row.Length; col++)
            {
                object value = row[col];

                if (FilledFlags[col])
                {
                    if (value == null)
                    {
                        continue;
                    }

                    if (!wideIndexes)
                    {
                        header[4 + filledIndex] = (byte)(int)value;
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes((ushort)(int)value), 0, header, 4 + filledIndex * 2, 2);
                    }

                    filledIndex++;
                    continue;
                }

                // The body size is counted in this first pass: null 4, bool 6, int, double or
                // DateTime 12, string 6 plus its encoded length; body is allocated from this total
                // before anything is written into it.
                if (value == null)
                {
                    bodyLen += 4;
                    continue;
                }

                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Boolean:
                        bodyLen += 6;
                        break;
                    case TypeCode.Int32:
                    case TypeCode.Double:
                    case TypeCode.DateTime:
                        bodyLen += 12;
                        break;
                    case TypeCode.String:
                        bodyLen += 6 + TextHelper2.GetEncodedLength((string)value);
                        break;
                }
            }

            // The header for a row is written before its body, because the index slots are filled
            // during the first pass.
            writer.Write(header);

            if (body == null || body.Length < bodyLen)
            {
                body = new byte[bodyLen];
            }

            int offset = 0;

            // The second pass encodes the non-filled columns in the same column order that was
            // measured above; Int32 values are written as doubles.
            for (int col = 0; col < row.Length; col++)
            {
                if (FilledFlags[col])
                {
                    continue;
                }

                object value = row[col];

                if (value == null)
                {
                    offset += ColumnInfo4.WriteValue(body, offset);
                    continue;
                }

                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Boolean:
                        offset += ColumnInfo4.WriteValue(body, offset, (bool)value);
                        break;
                    case TypeCode.Int32:
                        offset += ColumnInfo4.WriteValue(body, offset, (double)(int)value);
                        break;
                    case TypeCode.Double:
                        offset += ColumnInfo4.WriteValue(body, offset, (double)value);
                        break;
                    case TypeCode.DateTime:
                        offset += ColumnInfo4.WriteValue(body, offset, (DateTime)value);
                        break;
                    case TypeCode.String:
                        offset += ColumnInfo4.WriteValue(body, offset, (string)value);
                        break;
                }
            }

            // Only bodyLen bytes are written, because the reused buffer may be longer than this
            // row needs.
            writer.Write(body, bodyLen);
        }
    }
}
