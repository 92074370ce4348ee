internal partial class SheetExporter {
    /// <summary>
    /// Writes each non-empty record of rowRecords as one output row at startRow plus its index.
    /// Each cell takes its value from the footer part whose index is the cell's column, looked up
    /// by the record's payload at that column. Its output column is startColumn plus that index.
    /// </summary>
    private void WriteRegion(int startRow, int startColumn) {
        // Holds the output column that repeated values fold into. It is declared outside the row
        // loop, so a value set on one row carries into the next until a later column resets it.
        int mergeColumn = -1;
        for (int rowIndex = 0; rowIndex < rowRecords.Count; rowIndex++) {
            Record2 record = (Record2)rowRecords[rowIndex];
            if (record.Kind == CellFlag.Empty) {
                continue;
            }
            int column = record.RecordId;
            // Extended records can end a cell with the style id of the data record at Position(),
            // unlike plain records, which only use KindLabel().
            if (record.IsExtended()) {
                if (record.IsValid()) {
                    CellRef cell = workbook.Footers().GetItem(column).Cells().GetCell(record.Payload[column]);
                    // A RecordId of atpr or more gets the kind label. Below atpr, the text is the
                    // footer value, a space, and the style id of the data record at Position().
                    if (record.RecordId >= atpr) {
                        atpk.GetOrAddCell(startRow + rowIndex, startColumn + column, false).SetText(string.Concat(ValueOrEmptyRecord(cell.Value()), record.KindLabel()));
                    } else {
                        int position = record.Position();
                        atpk.GetOrAddCell(startRow + rowIndex, startColumn + column, false).SetText(string.Concat(ValueOrEmptyRecord(cell.Value()), " ", workbook.DataRecords().GetItem(position).GetStyleId()));
                    }
                } else if (record.IsLocked()) {
                    // The default text goes to startColumn itself, not to startColumn plus the
                    // record's column.
                    atpk.GetOrAddCell(startRow + rowIndex, startColumn, false).SetText(workbook.GetDefaultText());
                } else {
                    // Walks every column from RecordId up to Offset, exclusive. The column equal
                    // to atpr holds the data record's style id instead of a footer value.
                    for (column = record.RecordId; column < record.Offset; column++) {
                        if (column != atpr) {
                            CellRef cell = workbook.Footers().GetItem(column).Cells().GetCell(record.Payload[column]);
                            atpk.GetOrAddCell(startRow + rowIndex, startColumn + column, false).SetValue(ValueOrEmptyRecord(cell.Value()));
                        } else {
                            int position = record.Position();
                            atpk.GetOrAddCell(startRow + rowIndex, startColumn + column, false).SetText(workbook.DataRecords().GetItem(position).GetStyleId());
                        }
                    }
                }
            } else if (record.IsValid()) {
                CellRef cell = workbook.Footers().GetItem(column).Cells().GetCell(record.Payload[column]);
                atpk.GetOrAddCell(startRow + rowIndex, startColumn + column, false).SetText(string.Concat(ValueOrEmptyRecord(cell.Value()), record.KindLabel()));
            } else if (record.IsLocked()) {
                atpk.GetOrAddCell(startRow + rowIndex, startColumn + column, false).SetText(workbook.GetDefaultText());
            } else {
                // For plain records, a column whose left neighbour footer has a built-in row style
                // is folded into mergeColumn instead of its own column.
                for (column = record.RecordId; column < record.Offset; column++) {
                    CellRef cell = workbook.Footers().GetItem(column).Cells().GetCell(record.Payload[column]);
                    if (column > 0 && workbook.Footers().GetItem(column - 1).HasRowStyle() && workbook.Footers().GetItem(column - 1).IsBuiltInRowStyle()) {
                        if (mergeColumn == -1) {
                            // Only the first column of a run sets the target. For example, with
                            // startColumn 2 and a run starting at column 3, the value goes to 2 +
                            // 3 - 1 = 4. Later columns in the run also write to 4 and overwrite
                            // it.
                            mergeColumn = startColumn + column - 1;
                        }
                        atpk.GetOrAddCell(startRow + rowIndex, mergeColumn, false).SetValue(ValueOrEmptyRecord(cell.Value()));
                    } else {
                        // Ends the run, so the next qualifying column starts a new merge target.
                        if (mergeColumn > -1) {
                            mergeColumn = -1;
                        }
                        atpk.GetOrAddCell(startRow + rowIndex, startColumn + column, false).SetValue(ValueOrEmptyRecord(cell.Value()));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lays records out transposed compared with WriteRegion. The header part index gives the row
    /// offset and the record index gives the column.
    /// </summary>
    private void WriteGrid(int startRow, int startColumn) {
        // When IsDirty is false, only the style ids of the data records are written along
        // startRow. If there are none, a single space is written there instead.
        if (!IsDirty) {
            if (workbook.DataRecords().Count() == 0) {
                atpk.GetOrAddCell(startRow, startColumn, false).SetText(" ");
                return;
            }
            int count = workbook.DataRecords().Count();
            for (int index = 0; index < count; index++) {
                atpk.GetOrAddCell(startRow, startColumn + index, false).SetText(workbook.DataRecords().GetItem(index).GetStyleId());
            }
            return;
        }
        // Each record in atqu takes one output column. Its cells come from the header parts,
        // looked up by the record's payload at each column.
        for (int recordIndex = 0; recordIndex < atqu.Count; recordIndex++) {
            Record2 record = (Record2)atqu[recordIndex];
            int column = record.RecordId;
            if (record.IsExtended()) {
                if (record.IsValid()) {
                    CellRef cell = workbook.Headers().GetItem(column).Cells().GetCell(record.Payload[column]);
                    if (record.RecordId >= atpr) {
                        atpk.GetOrAddCell(startRow + column, startColumn + recordIndex, false).SetText(string.Concat(ValueOrEmptyRecord(cell.Value()), record.KindLabel()));
                    } else {
                        int position = record.Position();
                        atpk.GetOrAddCell(startRow + column, startColumn + recordIndex, false).SetText(string.Concat(ValueOrEmptyRecord(cell.Value()), " ", workbook.DataRecords().GetItem(position).GetStyleId()));
                    }
                } else if (record.IsLocked()) {
                    // A locked extended record shows a leading space and its data record's style
                    // id when CurrentCellAddress() is non-null. Otherwise it shows the default
                    // text, always on startRow.
                    if (workbook.CurrentCellAddress() != null) {
                        atpk.GetOrAddCell(startRow, startColumn + recordIndex, false).SetText(" " + workbook.DataRecords().GetItem(record.Position()).GetStyleId());
                    } else {
                        atpk.GetOrAddCell(startRow, startColumn + recordIndex, false).SetText(workbook.GetDefaultText());
                    }
                } else {
                    // As in WriteRegion, the column equal to atpr takes the style id of the data
                    // record at Position() instead of a header value.
                    for (column = record.RecordId; column < record.Offset; column++) {
                        if (column != atpr) {
                            CellRef cell = workbook.Headers().GetItem(column).Cells().GetCell(record.Payload[column]);
                            atpk.GetOrAddCell(startRow + column, startColumn + recordIndex, false).SetValue(ValueOrEmptyRecord(cell.Value()));
                        } else {
                            int position = record.Position();
                            atpk.GetOrAddCell(startRow + column, startColumn + recordIndex, false).SetText(workbook.DataRecords().GetItem(position).GetStyleId());
                        }
                    }
                }
            } else if (record.IsValid()) {
                CellRef cell = workbook.Headers().GetItem(column).Cells().GetCell(record.Payload[column]);
                atpk.GetOrAddCell(startRow + column, startColumn + recordIndex, false).SetText(string.Concat(ValueOrEmptyRecord(cell.Value()), record.KindLabel()));
            } else if (record.IsLocked()) {
                atpk.GetOrAddCell(startRow + column, startColumn + recordIndex, false).SetText(workbook.GetDefaultText());
            } else {
                for (column = record.RecordId; column < record.Offset; column++) {
                    CellRef cell = workbook.Headers().GetItem(column).Cells().GetCell(record.Payload[column]);
                    atpk.GetOrAddCell(startRow + column, startColumn + recordIndex, false).SetValue(ValueOrEmptyRecord(cell.Value()));
                }
            }
        }
    }

    /// <summary>
    /// Returns true as soon as any cell between RecordId and Offset, exclusive, is empty in parts.
    /// Records of kind None stop there with false.
    /// </summary>
    private bool IsCellCovered(Record2 record, ArrayPartList parts) {
        for (int column = record.RecordId; column < record.Offset; column++) {
            CellRef cell = parts.GetItem(column).Cells().GetCell(record.Payload[column]);
            if (cell.IsEmpty()) {
                return true;
            }
        }
        if (record.Kind == CellFlag.None) {
            return false;
        }
        // Picks the flag array by layout mode: atpt for horizontal, atpu otherwise. It reports
        // true if any flag is set from RecordId + Offset to the end. For example, RecordId 1 and
        // Offset 3 start the scan at index 4.
        if (parts.Mode() != LayoutMode.Horizontal) {
            for (int index = record.RecordId + record.Offset; index < atpu.Length; index++) {
                if (atpu[index]) {
                    return true;
                }
            }
        } else {
            for (int index = record.RecordId + record.Offset; index < atpt.Length; index++) {
                if (atpt[index]) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns null when DataRecords() is null or empty. Otherwise it returns the data record at
    /// Position() of the first extended record among record and fallback, in that order. If neither
    /// is extended, it returns the first data record.
    /// </summary>
    private PivotField2 LookupSharedString(Record2 record, Record2 fallback) {
        if (workbook.DataRecords() == null || workbook.DataRecords().Count() == 0) {
            return null;
        }
        if (record != null && record.IsExtended()) {
            return workbook.DataRecords().GetItem(record.Position());
        }
        if (fallback != null && fallback.IsExtended()) {
            return workbook.DataRecords().GetItem(fallback.Position());
        }
        return workbook.DataRecords().GetItem(0);
    }
}
