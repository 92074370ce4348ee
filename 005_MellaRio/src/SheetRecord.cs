/*
 * Keeps one sheet's header settings and five per-kind collections of cell records, all bound to
 * the same CellState. CopyFrom writes another record's settings and entries into that shared state
 * through Assign, and moves the default reference between the state's lists when a source entry
 * has a negative index. WriteTo writes a 48-byte fixed header, then the name and caption strings,
 * and finally fills in the record's length. ComputeSize adds the same 48 bytes to the sizes of the
 * two strings.
 */
using System;

internal class SheetRecord
{
  internal CellState sheet;
  internal CellCollection2 cells;
  internal CellCollection2 formulas;
  internal CellCollection2 strings;
  internal CellCollection2 numbers;
  internal CellCollection2 booleans;
  internal string name;
  internal string caption;
  internal ushort flags;
  internal short version;

  internal SheetRecord(CellState state)
  {
    this.sheet = state;
    this.caption = "";
    this.flags = (ushort) 527;
    this.version = (short) 1;
    this.cells = new CellCollection2(this.sheet, FlagSet.None);
    this.numbers = new CellCollection2(this.sheet, FlagSet.Column);
    this.strings = new CellCollection2(this.sheet, FlagSet.Row);
    this.formulas = new CellCollection2(this.sheet, FlagSet.Data);
    this.booleans = new CellCollection2(this.sheet, FlagSet.Page);
  }

  internal SheetRecord(CellState state, string name)
  {
    this.sheet = state;
    this.name = name;
    this.caption = "";
    this.flags = (ushort) 527;
    this.version = (short) 1;
    // Unlike the first constructor, the general cell collection here is built from the state's
    // Container, not FlagSet.None.
    this.cells = new CellCollection2(this.sheet, this.sheet.Container);
    this.numbers = new CellCollection2(this.sheet, FlagSet.Column);
    this.strings = new CellCollection2(this.sheet, FlagSet.Row);
    this.formulas = new CellCollection2(this.sheet, FlagSet.Data);
    this.booleans = new CellCollection2(this.sheet, FlagSet.Page);
  }

  /// <summary>
  /// Replaces the cell collection with a new one, so entries added to the old collection are
  /// dropped.
  /// </summary>
  internal void ResizeCells(int count) => this.cells = new CellCollection2(this.sheet, this.sheet.Container, count);

  internal void CopyFrom(SheetRecord source)
  {
    this.name = source.name;
    this.caption = source.caption;
    this.flags = source.flags;
    this.version = source.version;
    // Source cells are matched to Values() entries by their order, not by source index.
    int position = 0;
    foreach (CellRecord9 record in source.cells.Items)
    {
      this.sheet.Values().GetItem(position).Assign(record);
      ++position;
    }
    foreach (CellRecord9 record in source.formulas.Items)
    {
      int index = this.sheet.IndexOf(FlagSet.Data, record.GetSourceIndex());
      this.sheet.Names().GetItem(index).Assign(record);
    }
    foreach (CellRecord9 record in source.numbers.Items)
    {
      // A negative source index stands for the default reference: if it is Row-kind, it is taken
      // out of Columns(), marked Column and added to Rows().
      if (record.GetSourceIndex() < 0)
      {
        if (this.sheet.DefaultReference().Kind == FlagSet.Row)
        {
          this.sheet.Columns().Remove(this.sheet.DefaultReference());
          this.sheet.DefaultReference().Kind = FlagSet.Column;
          this.sheet.Rows().Items.Add((object) this.sheet.DefaultReference());
        }
      }
      else
      {
        int index = this.sheet.IndexOf(FlagSet.Column, record.GetSourceIndex());
        // An index that falls outside Rows() skips the entry without raising an error.
        if (index >= 0 && index < this.sheet.Rows().GetCount())
          this.sheet.Rows().GetItem(index).Assign(record);
      }
    }
    foreach (CellRecord9 record in source.strings.Items)
    {
      // This mirrors the numbers loop: the default reference moves from Rows() to Columns() and
      // becomes Row-kind.
      if (record.GetSourceIndex() < 0)
      {
        if (this.sheet.DefaultReference().Kind == FlagSet.Column)
        {
          this.sheet.Rows().Remove(this.sheet.DefaultReference());
          this.sheet.DefaultReference().Kind = FlagSet.Row;
          this.sheet.Columns().Items.Add((object) this.sheet.DefaultReference());
        }
      }
      else
      {
        int index = this.sheet.IndexOf(FlagSet.Row, record.GetSourceIndex());
        if (index >= 0 && index < this.sheet.Columns().GetCount())
          this.sheet.Columns().GetItem(index).Assign(record);
      }
    }
    foreach (CellRecord9 record in source.booleans.Items)
    {
      int index = this.sheet.IndexOf(FlagSet.Page, record.GetSourceIndex());
      if (index >= 0 && index < this.sheet.Cells().GetCount())
        this.sheet.Cells().GetItem(index).Assign(record);
    }
  }

  /// <summary>
  /// Clears the mask bits and then sets them only if enabled is true. For example, with flags
  /// 0x020F, mask 0x0010 and enabled true, flags become 0x021F.
  /// </summary>
  internal void SetFlag(bool enabled, int mask)
  {
    this.flags &= (ushort) ~mask;
    this.flags |= enabled ? (ushort) mask : (ushort) 0;
  }

  /// <summary>
  /// Returns true when any bit of the mask is set, not only when all of them are.
  /// </summary>
  internal bool HasFlag(int mask) => ((uint) this.flags & (uint) mask) > 0U;

  /// <summary>
  /// The 48 equals the header bytes WriteTo writes before the name and caption.
  /// </summary>
  internal int ComputeSize() => 48 + SpreadsheetMetrics.GetStringSerializedSize(this.name) + SpreadsheetMetrics.GetStringSerializedSize(this.caption);

  internal int WriteTo(byte[] buffer, int offset)
  {
    int start = offset;
    // Writes two id bytes, 0xB0 and 0; bytes 2–3 are left for the length, which is filled in at
    // the end.
    buffer[offset] = (byte) 176 /*0xB0*/;
    buffer[offset + 1] = (byte) 0;
    offset += 4;
    CellRun.Write(buffer, offset, this.sheet.LoadBounds());
    offset += 8;
    CellRange4 viewport = this.sheet.GetViewport();
    // Rows are stored 1-based. When there are formulas and strings but no numbers, both rows take
    // the last viewport row: with FirstRow 2 and LastRow 9, both become 10.
    int headRow = viewport.FirstRow + 1;
    int dataRow = viewport.LastRow + 1;
    if (this.formulas.GetCount() != 0 && this.strings.GetCount() != 0 && this.numbers.GetCount() == 0)
      headRow = viewport.LastRow + 1;
    Array.Copy((Array) BitConverter.GetBytes((ushort) headRow), 0, (Array) buffer, offset, 2);
    Array.Copy((Array) BitConverter.GetBytes((ushort) dataRow), 0, (Array) buffer, offset + 2, 2);
    Array.Copy((Array) BitConverter.GetBytes((ushort) viewport.FirstColumn), 0, (Array) buffer, offset + 4, 2);
    offset += 6;
    Array.Copy((Array) BitConverter.GetBytes((short) this.sheet.Container.GetCacheIndex()), 0, (Array) buffer, offset, 2);
    Array.Copy((Array) BitConverter.GetBytes((short) 0), 0, (Array) buffer, offset + 2, 2);
    offset += 4;
    // With fewer than two formulas, the code writes kind 1 and the index 0xFFFF without reading
    // the default reference.
    if (this.formulas.GetCount() < 2)
    {
      Array.Copy((Array) BitConverter.GetBytes((short) 1), 0, (Array) buffer, offset, 2);
      Array.Copy((Array) BitConverter.GetBytes((ushort) 65535), 0, (Array) buffer, offset + 2, 2);
    }
    else
    {
      CellRecord9 reference = this.sheet.DefaultReference();
      int index = reference.GetIndex();
      // Row maps to 1 and Column to 2. For any other kind, the two kind bytes are left as they are
      // and the raw index is written.
      switch (reference.Kind)
      {
        case FlagSet.Row:
          Array.Copy((Array) BitConverter.GetBytes((short) 1), 0, (Array) buffer, offset, 2);
          // A reference that sits at the last position of its list is written as 0xFFFF.
          if (index == this.sheet.Columns().GetCount() - 1)
            index = -1;
          break;
        case FlagSet.Column:
          Array.Copy((Array) BitConverter.GetBytes((short) 2), 0, (Array) buffer, offset, 2);
          if (index == this.sheet.Rows().GetCount() - 1)
            index = -1;
          break;
      }
      if (index != -1)
        Array.Copy((Array) BitConverter.GetBytes((ushort) index), 0, (Array) buffer, offset + 2, 2);
      else
        Array.Copy((Array) BitConverter.GetBytes((ushort) 65535), 0, (Array) buffer, offset + 2, 2);
    }
    offset += 4;
    Array.Copy((Array) BitConverter.GetBytes((short) this.cells.GetCount()), 0, (Array) buffer, offset, 2);
    offset += 2;
    Array.Copy((Array) BitConverter.GetBytes((short) this.strings.GetCount()), 0, (Array) buffer, offset, 2);
    Array.Copy((Array) BitConverter.GetBytes((short) this.numbers.GetCount()), 0, (Array) buffer, offset + 2, 2);
    Array.Copy((Array) BitConverter.GetBytes((short) this.booleans.GetCount()), 0, (Array) buffer, offset + 4, 2);
    Array.Copy((Array) BitConverter.GetBytes((short) this.formulas.GetCount()), 0, (Array) buffer, offset + 6, 2);
    offset += 8;
    // Row and column counts are written in that order, and a count of zero is written as 1.
    int[] dimensions = new int[2]
    {
      this.sheet.RowCount(),
      this.sheet.ColumnCount2()
    };
    foreach (int dimension in dimensions)
    {
      int number = dimension;
      if (number == 0)
        number = 1;
      Array.Copy((Array) BitConverter.GetBytes((short) number), 0, (Array) buffer, offset, 2);
      offset += 2;
    }
    Array.Copy((Array) BitConverter.GetBytes(this.flags), 0, (Array) buffer, offset, 2);
    offset += 2;
    Array.Copy((Array) BitConverter.GetBytes(this.version), 0, (Array) buffer, offset, 2);
    offset += 2;
    // These are character counts, cast to short. They are not the encoded byte sizes of the
    // strings.
    int nameLength = this.name.Length;
    Array.Copy((Array) BitConverter.GetBytes((short) nameLength), 0, (Array) buffer, offset, 2);
    offset += 2;
    int captionLength = this.caption.Length;
    Array.Copy((Array) BitConverter.GetBytes((short) captionLength), 0, (Array) buffer, offset, 2);
    offset += 2;
    offset += LengthPrefixWriter.WriteString(buffer, offset, this.name);
    offset += LengthPrefixWriter.WriteString(buffer, offset, this.caption);
    // The length leaves out the 4-byte id and length prefix: if 60 bytes were written, 56 is
    // stored. The method returns the full byte count.
    Array.Copy((Array) BitConverter.GetBytes((short) (offset - start - 4)), 0, (Array) buffer, start + 2, 2);
    return offset - start;
  }
}
