/*
 * Holds a pivot view's per-axis field lists, flags, index and two strings, applies them to the
 * owning PivotTable, and writes them out as one binary record. Each constructor builds five
 * RecordList2 lists, one per RecordState, with Cells seeded either empty or from the table's
 * cache. CopyFrom pushes a source record's entries into the Context's field collections, moving
 * the data entry between the row and column axes when an entry has a negative index. RecordSize
 * gives the buffer space WriteTo needs: 48 fixed bytes plus the two strings.
 */
using System;

internal partial class PivotViewRecord {
  internal PivotTable Context;
  internal RecordList2 Cells;
  internal RecordList2 Formulas;
  internal RecordList2 Names;
  /// <summary>
  /// Built as the Column list; CopyFrom applies its items to the table's column fields.
  /// </summary>
  internal RecordList2 Values;
  internal RecordList2 Errors;
  internal string SheetName;
  internal string Description;
  internal ushort Flags;
  internal short Index;
  internal PivotViewRecord(PivotTable context) {
    Context = context;
    Description = "";
    Flags = 527;
    Index = 1;
    Cells = new RecordList2(Context, RecordState.None);
    Values = new RecordList2(Context, RecordState.Column);
    Names = new RecordList2(Context, RecordState.Row);
    Formulas = new RecordList2(Context, RecordState.Data);
    Errors = new RecordList2(Context, RecordState.Page);
  }
  internal PivotViewRecord(PivotTable context, string sheetName) {
    Context = context;
    SheetName = sheetName;
    Description = "";
    Flags = 527;
    Index = 1;
    // Unlike the other constructor, Cells is seeded from the table's cache and SheetName is set.
    Cells = new RecordList2(Context, Context.Cache);
    Values = new RecordList2(Context, RecordState.Column);
    Names = new RecordList2(Context, RecordState.Row);
    Formulas = new RecordList2(Context, RecordState.Data);
    Errors = new RecordList2(Context, RecordState.Page);
  }
  internal void ReplaceCells(int count) {
    Cells = new RecordList2(Context, Context.Cache, count);
  }
  internal void CopyFrom(PivotViewRecord source) {
    SheetName = source.SheetName;
    Description = source.Description;
    Flags = source.Flags;
    Index = source.Index;
    int position = 0;
    int fieldIndex = 0;
    // Cells are matched by order alone: the nth source cell updates the table's nth field.
    foreach (CellEntry cell in source.Cells.Items) {
      Context.GetFields().GetItem(fieldIndex).CopyFrom(cell);
      fieldIndex += 1;
    }
    foreach (CellEntry field in source.Formulas.Items) {
      // Formula entries are mapped through GetPosition to a slot in the data fields.
      position = Context.GetPosition(RecordState.Data, field.GetIndex());
      Context.GetDataFields().GetItem(position).CopyFrom(field);
    }
    foreach (CellEntry field in source.Values.Items) {
      // A negative index marks the data entry itself; it is moved from the row list to the column
      // list if it sits in rows, and nothing else is copied for it.
      if (field.GetIndex() < 0) {
        if (Context.GetDataEntry().State == RecordState.Row) {
          Context.GetRowFields().Remove(Context.GetDataEntry());
          Context.GetDataEntry().State = RecordState.Column;
          Context.GetColumnFields().Items.Add(Context.GetDataEntry());
        }
        continue;
      }
      position = Context.GetPosition(RecordState.Column, field.GetIndex());
      // Positions outside the column list are skipped rather than copied.
      if (position >= 0 && position < Context.GetColumnFields().Count()) {
        Context.GetColumnFields().GetItem(position).CopyFrom(field);
      }
    }
    foreach (CellEntry field in source.Names.Items) {
      // Mirror of the Values case: a negative index moves the data entry from columns to rows.
      if (field.GetIndex() < 0) {
        if (Context.GetDataEntry().State == RecordState.Column) {
          Context.GetColumnFields().Remove(Context.GetDataEntry());
          Context.GetDataEntry().State = RecordState.Row;
          Context.GetRowFields().Items.Add(Context.GetDataEntry());
        }
        continue;
      }
      position = Context.GetPosition(RecordState.Row, field.GetIndex());
      if (position >= 0 && position < Context.GetRowFields().Count()) {
        Context.GetRowFields().GetItem(position).CopyFrom(field);
      }
    }
    foreach (CellEntry field in source.Errors.Items) {
      position = Context.GetPosition(RecordState.Page, field.GetIndex());
      if (position >= 0 && position < Context.GetPageFields().Count()) {
        Context.GetPageFields().GetItem(position).CopyFrom(field);
      }
    }
  }
  /// <summary>
  /// Clears the mask bits and then sets them only when value is true; e.g. Flags 0b0101 with mask
  /// 0b0110 becomes 0b0111 for true and 0b0001 for false.
  /// </summary>
  internal void SetFlag(bool value, int mask) {
    Flags = (ushort) (Flags & ~mask);
    Flags |= (ushort) (value ? mask : 0);
  }
  internal bool HasFlag(int mask) {
    return (Flags & mask) != 0;
  }
  internal int RecordSize() {
    int size = 0;
    size += LicenseText.GetStringSize(SheetName);
    size += LicenseText.GetStringSize(Description);
    // 48 is the fixed byte count WriteTo writes before the two strings: 4+8+6+4+4+2+8+4+2+2+2+2.
    return 48 + size;
  }
  internal int WriteTo(byte[] buffer, int offset) {
    int start = offset;
    // Bytes 0-1 hold the record type, and bytes 2-3 hold a length that is filled in only after the
    // body is written.
    buffer[offset] = 176;
    buffer[offset + 1] = 0;
    offset += 4;
    HeaderWriter.WriteRange(buffer, offset, Context.GetLocation());
    offset += 8;
    IndexRange range = Context.GetDataRange();
    int headerRow = range.HeaderRow + 1;
    int dataRow = range.DataRow + 1;
    // With formulas and names but no values, the header row is written equal to the data row.
    if (Formulas.Count() != 0 && Names.Count() != 0 && Values.Count() == 0) {
      headerRow = dataRow = range.DataRow + 1;
    }
    Array.Copy(BitConverter.GetBytes((ushort) headerRow), 0, buffer, offset, 2);
    Array.Copy(BitConverter.GetBytes((ushort) dataRow), 0, buffer, offset + 2, 2);
    Array.Copy(BitConverter.GetBytes((ushort) range.DataColumn), 0, buffer, offset + 4, 2);
    offset += 6;
    Array.Copy(BitConverter.GetBytes((short) Context.Cache.GetIndex()), 0, buffer, offset, 2);
    Array.Copy(BitConverter.GetBytes((short) 0), 0, buffer, offset + 2, 2);
    offset += 4;
    // With two or more formulas, the data entry's axis (1 for rows, 2 for columns) and its
    // position are written; a data entry that is last on its axis is written as 0xFFFF.
    if (Formulas.Count() >= 2) {
      int position;
      RecordState state;
      {
      position = Context.GetDataEntry().GetPosition();
      state = Context.GetDataEntry().State;
      switch (state) {
        case RecordState.Row:
          Array.Copy(BitConverter.GetBytes((short) 1), 0, buffer, offset, 2);
          if (position == Context.GetRowFields().Count() - 1) {
            position = -1;
          }
          break;
        case RecordState.Column:
          Array.Copy(BitConverter.GetBytes((short) 2), 0, buffer, offset, 2);
          if (position == Context.GetColumnFields().Count() - 1) {
            position = -1;
          }
          break;
      }
      }
      if (position == -1) {
        Array.Copy(BitConverter.GetBytes((ushort) 0xFFFF), 0, buffer, offset + 2, 2);
      } else {
        Array.Copy(BitConverter.GetBytes((ushort) position), 0, buffer, offset + 2, 2);
      }
    } else {
      // With fewer than two formulas, the axis is 1 and the position is 0xFFFF.
      Array.Copy(BitConverter.GetBytes((short) 1), 0, buffer, offset, 2);
      Array.Copy(BitConverter.GetBytes((ushort) 0xFFFF), 0, buffer, offset + 2, 2);
    }
    offset += 4;
    int count = Cells.Count();
    Array.Copy(BitConverter.GetBytes((short) count), 0, buffer, offset, 2);
    offset += 2;
    count = Names.Count();
    Array.Copy(BitConverter.GetBytes((short) count), 0, buffer, offset, 2);
    count = Values.Count();
    Array.Copy(BitConverter.GetBytes((short) count), 0, buffer, offset + 2, 2);
    count = Errors.Count();
    Array.Copy(BitConverter.GetBytes((short) count), 0, buffer, offset + 4, 2);
    count = Formulas.Count();
    Array.Copy(BitConverter.GetBytes((short) count), 0, buffer, offset + 6, 2);
    offset += 8;
    int[] lineCounts = {Context.GetRowCount(), Context.GetColumnCount()};
    // A zero row or column count is written as 1.
    if (lineCounts[0] == 0) {
      lineCounts[0] = 1;
    }
    if (lineCounts[1] == 0) {
      lineCounts[1] = 1;
    }
    Array.Copy(BitConverter.GetBytes((short) lineCounts[0]), 0, buffer, offset, 2);
    Array.Copy(BitConverter.GetBytes((short) lineCounts[1]), 0, buffer, offset + 2, 2);
    offset += 4;
    Array.Copy(BitConverter.GetBytes(Flags), 0, buffer, offset, 2);
    offset += 2;
    Array.Copy(BitConverter.GetBytes(Index), 0, buffer, offset, 2);
    offset += 2;
    // These lengths are character counts; the strings themselves follow at the end.
    int length = SheetName.Length;
    Array.Copy(BitConverter.GetBytes((short) length), 0, buffer, offset, 2);
    offset += 2;
    length = Description.Length;
    Array.Copy(BitConverter.GetBytes((short) length), 0, buffer, offset, 2);
    offset += 2;
    offset += StringWriter.Write(buffer, offset, SheetName);
    offset += StringWriter.Write(buffer, offset, Description);
    // The length excludes the 4-byte header, while the return value counts the whole record, so
    // callers can advance their offset by it.
    Array.Copy(BitConverter.GetBytes((short) (offset - start - 4)), 0, buffer, start + 2, 2);
    return offset - start;
  }
}
