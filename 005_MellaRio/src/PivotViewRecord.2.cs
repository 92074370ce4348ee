/*
 * Holds one pivot view's name, caption, option bits and five field collections, and serializes
 * them as a length-prefixed binary record. The constructors bind every collection to the owning
 * layout. CopyFrom pushes a source view's per-field settings onto the layout's own field lists,
 * and can move the layout's data field between the row and column axes. WriteTo reads the layout's
 * location, data area, cache index and counts at write time. Size must stay in step with the byte
 * count WriteTo produces.
 */
using System;

internal partial class PivotViewRecord
{
    #region Fields

    internal PivotLayout Sheet;
    internal CollectionSet Header;
    internal CollectionSet Rows;
    internal CollectionSet Cells;
    internal CollectionSet Formats;
    internal CollectionSet Merges;
    internal string Name;
    internal string Caption;
    internal ushort Options;
    internal short Level;

    #endregion

    #region Constructors

    internal PivotViewRecord(PivotLayout sheet)
    {
        Sheet = sheet;
        Caption = "";
        Options = 527;
        Level = 1;
        Header = new CollectionSet(Sheet, ScaleKind.Field);
        Formats = new CollectionSet(Sheet, ScaleKind.Column);
        Cells = new CollectionSet(Sheet, ScaleKind.Row);
        Rows = new CollectionSet(Sheet, ScaleKind.Data);
        Merges = new CollectionSet(Sheet, ScaleKind.Page);
    }

    /// <summary>
    /// Unlike the one-argument constructor, this builds Header from the layout's cache rather than
    /// from ScaleKind.Field.
    /// </summary>
    internal PivotViewRecord(PivotLayout sheet, string name)
    {
        Sheet = sheet;
        Name = name;
        Caption = "";
        Options = 527;
        Level = 1;
        Header = new CollectionSet(Sheet, Sheet.Cache);
        Formats = new CollectionSet(Sheet, ScaleKind.Column);
        Cells = new CollectionSet(Sheet, ScaleKind.Row);
        Rows = new CollectionSet(Sheet, ScaleKind.Data);
        Merges = new CollectionSet(Sheet, ScaleKind.Page);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Replaces the whole Header collection, discarding whatever it held, with one built from the
    /// layout's cache for the given count.
    /// </summary>
    internal void CreateHeader(int count)
    {
        Header = new CollectionSet(Sheet, Sheet.Cache, count);
    }

    internal void CopyFrom(PivotViewRecord source)
    {
        Name = source.Name;
        Caption = source.Caption;
        Options = source.Options;
        Level = source.Level;

        int index = 0;
        int position = 0;

        // Header entries are matched by position: the i-th source entry is copied onto the
        // layout's i-th field.
        foreach (CellRecord11 field in source.Header.Items)
        {
            Sheet.Fields().ItemAt(position).CopyFrom(field);
            position++;
        }

        foreach (CellRecord11 field in source.Rows.Items)
        {
            // Data entries are matched by field index rather than by position, through FindIndex
            // on the data axis.
            index = Sheet.FindIndex(ScaleKind.Data, field.FieldIndex());
            Sheet.DataFields().ItemAt(index).CopyFrom(field);
        }

        foreach (CellRecord11 field in source.Formats.Items)
        {
            // An entry with a negative field index is not looked up. Instead, if the layout's data
            // field sits on rows, it is taken out of the row list and appended to the column list.
            if (field.FieldIndex() >= 0)
            {
                index = Sheet.FindIndex(ScaleKind.Column, field.FieldIndex());
                // Indexes outside the column list are skipped, so source entries with no matching
                // column field are ignored.
                if (index >= 0 && index < Sheet.ColumnFields().Count())
                    Sheet.ColumnFields().ItemAt(index).CopyFrom(field);
            }
            else if (Sheet.DataField().Axis == ScaleKind.Row)
            {
                Sheet.RowFields().Remove(Sheet.DataField());
                Sheet.DataField().Axis = ScaleKind.Column;
                Sheet.ColumnFields().Items.Add(Sheet.DataField());
            }
        }

        foreach (CellRecord11 field in source.Cells.Items)
        {
            // Mirrors the column pass: a negative field index moves the data field from the column
            // list to the end of the row list.
            if (field.FieldIndex() >= 0)
            {
                index = Sheet.FindIndex(ScaleKind.Row, field.FieldIndex());
                if (index >= 0 && index < Sheet.RowFields().Count())
                    Sheet.RowFields().ItemAt(index).CopyFrom(field);
            }
            else if (Sheet.DataField().Axis == ScaleKind.Column)
            {
                Sheet.ColumnFields().Remove(Sheet.DataField());
                Sheet.DataField().Axis = ScaleKind.Row;
                Sheet.RowFields().Items.Add(Sheet.DataField());
            }
        }

        foreach (CellRecord11 field in source.Merges.Items)
        {
            index = Sheet.FindIndex(ScaleKind.Page, field.FieldIndex());
            if (index >= 0 && index < Sheet.PageFields().Count())
                Sheet.PageFields().ItemAt(index).CopyFrom(field);
        }
    }

    /// <summary>
    /// Clears the mask bits and then sets them only when value is true. For example, Options 3 with
    /// mask 2 and value false gives 1.
    /// </summary>
    internal void SetFlag(bool value, int mask)
    {
        Options &= (ushort)~mask;
        Options = (ushort)(Options | (value ? mask : 0));
    }

    internal bool HasFlag(int mask)
    {
        return (Options & mask) != 0;
    }

    /// <summary>
    /// The 48 is the total of WriteTo's fixed fields (4 + 8 + 6 + 4 + 4 + 2 + 8 + 4 + 2 + 2 + 2 +
    /// 2). The encoded lengths of Name and Caption are added to it.
    /// </summary>
    internal int Size
    {
        get
        {
            int length = NameValidator.GetEncodedLength(Name);
            length += NameValidator.GetEncodedLength(Caption);
            return 48 + length;
        }
    }

    internal int WriteTo(byte[] buffer, int offset)
    {
        int start = offset;
        // Bytes 0 and 1 hold the record type. Bytes 2 and 3 hold the body length, which is filled
        // in at the end once it is known.
        buffer[offset] = 176;
        buffer[offset + 1] = 0;
        offset += 4;

        Row2.Write(buffer, offset, Sheet.Location());
        offset += 8;

        CellRange area = Sheet.DataArea();
        // Area rows are written one-based. When Rows and Cells both have entries but Formats is
        // empty, the header row is written equal to the first data row.
        int firstHeaderRow = area.FirstHeaderRow + 1;
        int firstDataRow = area.FirstDataRow + 1;
        if (Rows.Count() != 0 && Cells.Count() != 0 && Formats.Count() == 0)
            firstHeaderRow = firstDataRow = area.FirstDataRow + 1;

        WriteShort(buffer, offset, firstHeaderRow);
        WriteShort(buffer, offset + 2, firstDataRow);
        WriteShort(buffer, offset + 4, area.FirstDataColumn);
        offset += 6;

        WriteShort(buffer, offset, Sheet.Cache.GetIndex());
        WriteShort(buffer, offset + 2, 0);
        offset += 4;

        // With two or more Formats entries, the data field's axis is written as 1 for rows or 2
        // for columns, followed by its position. A field in the last slot is written as 65535.
        // With three row fields, position 2 becomes 65535 and position 0 stays 0.
        if (Formats.Count() >= 2)
        {
            CellRecord11 dataField = Sheet.DataField();
            int position = dataField.Position();
            ScaleKind axis = dataField.Axis;
            if (axis == ScaleKind.Row)
            {
                WriteShort(buffer, offset, 1);
                if (position == Sheet.RowFields().Count() - 1)
                    position = -1;
            }
            else if (axis == ScaleKind.Column)
            {
                WriteShort(buffer, offset, 2);
                if (position == Sheet.ColumnFields().Count() - 1)
                    position = -1;
            }

            if (position == -1)
                WriteShort(buffer, offset + 2, 65535);
            else
                WriteShort(buffer, offset + 2, position);
        }
        else
        {
            // With fewer than two Formats entries, rows (1) and 65535 are written.
            WriteShort(buffer, offset, 1);
            WriteShort(buffer, offset + 2, 65535);
        }
        offset += 4;

        WriteShort(buffer, offset, Header.Count());
        offset += 2;
        WriteShort(buffer, offset, Cells.Count());
        WriteShort(buffer, offset + 2, Formats.Count());
        WriteShort(buffer, offset + 4, Merges.Count());
        WriteShort(buffer, offset + 6, Rows.Count());
        offset += 8;

        int[] counts = new int[2];
        counts[0] = Sheet.RowCount();
        counts[1] = Sheet.ColumnCount();
        // A zero row or column count is written as 1.
        counts[0] = counts[0] == 0 ? 1 : counts[0];
        counts[1] = counts[1] == 0 ? 1 : counts[1];
        WriteShort(buffer, offset, counts[0]);
        WriteShort(buffer, offset + 2, counts[1]);
        offset += 4;

        WriteShort(buffer, offset, Options);
        offset += 2;
        WriteShort(buffer, offset, Level);
        offset += 2;
        // These are character counts. The strings themselves follow, and the offset advances by
        // whatever WriteFlaggedString reports.
        WriteShort(buffer, offset, Name.Length);
        offset += 2;
        WriteShort(buffer, offset, Caption.Length);
        offset += 2;

        offset += StringCodec.WriteFlaggedString(buffer, offset, Name);
        offset += StringCodec.WriteFlaggedString(buffer, offset, Caption);

        // The stored length excludes the 4-byte header, while the returned value includes it. A
        // 60-byte record stores 56.
        WriteShort(buffer, start + 2, offset - start - 4);
        return offset - start;
    }

    private static void WriteShort(byte[] buffer, int offset, int value)
    {
        // The value is truncated to 16 bits, so -1 becomes 65535. Byte order follows the machine's
        // endianness through BitConverter.
        Array.Copy(BitConverter.GetBytes((ushort)value), 0, buffer, offset, 2);
    }

    #endregion
}
