/*
 * Models a filtered range on a worksheet: a header row and a span of columns, held both as bounds
 * and as an address string, plus per-column filter entries keyed by offset from the first column.
 * The filter setters record criteria in those entries and set Modified. ApplyFilter then walks the
 * data rows below the header in the sheet's record table. It ranks top/bottom-N columns by value
 * first, then tests the other entries cell by cell, and passes each failing row to HideColumn.
 * ShiftRows and ShiftColumns keep bounds, address and entry offsets in step with inserts and
 * deletes. CellCount and RebuildFormats account for merged regions that cross the header row.
 */
using System;
using System.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class SheetRangeModel {
    private Worksheet2 sheet;
    /// <summary>
    /// Either null, an AttributeRecord2 or a CellRecord14; NextRange and HasSource branch on its
    /// runtime type.
    /// </summary>
    private object source;
    /// <summary>
    /// Created lazily by ActiveSelection; because the field is internal, callers may also assign it
    /// directly.
    /// </summary>
    internal LineLayout Selection;
    /// <summary>
    /// Left/Right hold the first and last row (Left is the header row) and Top/Bottom hold the
    /// first and last column, as SetRange and ParseAddress fill them.
    /// </summary>
    private CellBounds bounds;
    /// <summary>
    /// Null or empty means no range is defined; CellCount, RebuildFormats and SetText treat that as
    /// empty.
    /// </summary>
    private string address;
    /// <summary>
    /// Set by every filter setter and by the overlapping-delete case of ShiftColumns; ApplyFilter
    /// clears it once it has run to the end.
    /// </summary>
    internal bool Modified;
    /// <summary>
    /// Filter entries whose Offset is relative to bounds.Top, so an offset of 0 is the range's
    /// first column.
    /// </summary>
    private CellList columns;

    internal Worksheet2 Workbook() => sheet;

    /// <summary>
    /// The null test adds nothing to the type test; the result is true only when the source is an
    /// AttributeRecord2.
    /// </summary>
    internal bool HasSource() => source != null && source is AttributeRecord2;

    internal SheetRangeModel(Worksheet2 sheet, object source) {
        this.sheet = sheet;
        bounds = new CellBounds();
        this.source = source;
        columns = new CellList(this);
    }

    /// <summary>
    /// Defaults to the rows after the header, ending at the table's LastColumnIndex value, across
    /// the same columns; a typed source replaces the row span.
    /// </summary>
    internal CellBounds NextRange() {
        CellBounds result = new CellBounds();
        result.Left = bounds.Left + 1;
        result.Right = sheet.GetRecordTable().LastColumnIndex();
        result.Top = bounds.Top;
        result.Bottom = bounds.Bottom;
        if (source == null) {
            return result;
        }
        if (source is AttributeRecord2) {
            AttributeRecord2 record = (AttributeRecord2) source;
            // The start row itself is skipped and the span begins one row below it.
            result.Left = record.StartRow() + 1;
            result.Right = record.EndRow();
        } else if (source is CellRecord14) {
            CellRecord14 record = (CellRecord14) source;
            result.Left = record.BaseIndex;
            result.Right = record.BottomRow;
        }
        return result;
    }

    /// <summary>
    /// Creates the layout on first use and returns the same cached instance on later calls.
    /// </summary>
    internal LineLayout ActiveSelection() {
        if (Selection == null) {
            this.Selection = new LineLayout(this);
        }
        return this.Selection;
    }

    /// <summary>
    /// The address is copied even when it is null, but bounds and entries are copied only when the
    /// other model has an address, so copying from an empty model blanks the address and keeps the
    /// old bounds and entries.
    /// </summary>
    internal void CopyFrom(SheetRangeModel other) {
        this.address = other.address;
        if (other.address != null) {
            // Cloned rather than shared, so later shifts of one model don't move the other.
            this.bounds = CellBounds.Clone(other.bounds);
            this.columns.CopyFrom(other.columns);
        }
    }

    /// <summary>
    /// Builds a one-row range, for example row 3 across columns 2..5, giving Left = Right = 3, Top
    /// = 2 and Bottom = 5.
    /// </summary>
    public void SetRange(int row, int firstColumn, int lastColumn) {
        this.address = DateConverter.ToCellName(row, firstColumn) + "" + DateConverter.ToCellName(row, lastColumn);
        this.bounds.Left = row;
        this.bounds.Right = row;
        this.bounds.Top = firstColumn;
        this.bounds.Bottom = lastColumn;
    }

    public string Text() => this.address;

    /// <summary>
    /// The address is stored before parsing, so a FormulaException from ParseAddress leaves the new
    /// text in place alongside the old bounds.
    /// </summary>
    public void SetText(string value) {
        this.address = value;
        if (value == null || value == "") {
            // An empty address drops every filter entry, while the bounds keep their last values.
            this.columns.Clear();
            return;
        }
        this.ParseAddress();
    }

    /// <summary>
    /// For each merged region covering the header row, flags the covered column entries as merged
    /// and hides their buttons. For example, with columns 2..6 and a merge over 3..5, k runs 3 and
    /// 4, so the entries at offsets 1 and 2 are flagged.
    /// </summary>
    internal void RebuildFormats() {
        if (this.address == null || this.address == "") {
            return;
        }
        int row = this.bounds.Left;
        RangeList merged = this.sheet.GetRecordTable().Sheet();
        for (int column = this.bounds.Top; column <= this.bounds.Bottom; column++) {
            for (int i = 0; i < merged.Count; i++) {
                CellBounds range = merged.GetAt(i);
                // Skips regions that miss this header cell; merged bounds use the same
                // rows-in-Left/Right, columns-in-Top/Bottom layout.
                if (row < range.Left || row > range.Right || column < range.Top || column > range.Bottom) {
                    continue;
                }
                // Clips the merged region to the filter's own columns on both ends.
                int end = range.Bottom <= this.bounds.Bottom ? range.Bottom : this.bounds.Bottom;
                int start = range.Top >= this.bounds.Top ? range.Top : this.bounds.Top;
                for (int k = start; k < end; k++) {
                    if (this.columns == null) {
                        this.columns = new CellList(this);
                    }
                    CellEntry4 entry = this.FormatStore().GetOrAdd(k - this.bounds.Top);
                    entry.SetMerged(true);
                    entry.SetShowButton(false);
                }
                // Jumps past the merged region so its later columns aren't visited again, and
                // breaks because a cell belongs to one merge.
                column = range.Bottom;
                break;
            }
        }
    }

    /// <summary>
    /// Takes bounds and address from the reference's range; a reference with no range leaves the
    /// model unchanged.
    /// </summary>
    internal void SetFromReference(CellReference4 reference) {
        CellRange3 range = reference.GetRange();
        if (range == null) {
            return;
        }
        this.bounds = range.Bounds();
        this.address = DateConverter.ToCellName(this.bounds.Left, this.bounds.Top) + "";
        this.address = this.address + DateConverter.ToCellName(this.bounds.Right, this.bounds.Bottom);
    }

    /// <summary>
    /// Column is an offset from the first column and must lie in 0..Bottom-Top, so columns 2..6
    /// accept 0 to 4; anything else throws a FormulaException.
    /// </summary>
    public void AddValueFilter(int column, string value) {
        if (column < 0 || column > this.bounds.Bottom - this.bounds.Top) {
            throw new FormulaException(ErrorCode3.Error, "");
        }
        // GetOrAdd creates the entry on first use, so repeated calls for one column add to the
        // same entry.
        CellEntry4 entry = this.columns.GetOrAdd(column);
        entry.AddValue(value);
        this.Modified = true;
    }

    public void AddDateGroup(int column, AttributeKind kind, int year, int month, int day, int hour, int minute, int second) {
        // Unlike AddValueFilter, this does no range check; the offset goes straight to GetOrAdd.
        CellEntry4 entry = this.columns.GetOrAdd(column);
        entry.AddDateGroup(column, kind, year, month, day, hour, minute, second);
        this.Modified = true;
    }

    public void SetDateGroup(int column, AttributeKind kind, int year, int month, int day, int hour, int minute, int second) {
        CellEntry4 entry = this.columns.GetOrAdd(column);
        entry.SetDateGroup(column, kind, year, month, day, hour, minute, second);
        this.Modified = true;
    }

    public void AddTextFilter(int column, string text) {
        CellEntry4 entry = this.columns.GetOrAdd(column);
        entry.AddText(text);
        this.Modified = true;
    }

    public void AddLabelFilter(int column, string label) {
        if (column < 0 || column > this.bounds.Bottom - this.bounds.Top) {
            throw new FormulaException(ErrorCode3.Error, "");
        }
        CellEntry4 entry = this.columns.GetOrAdd(column);
        entry.AddLabel(label);
        this.Modified = true;
    }

    public void SetTopFilter(int column, bool top, bool percent, int count) {
        if (column < 0 || column > this.bounds.Bottom - this.bounds.Top) {
            throw new FormulaException(ErrorCode3.Error, "");
        }
        CellEntry4 entry = this.columns.GetOrAdd(column);
        entry.SetTop(top, percent, count);
        this.Modified = true;
    }

    public void SetFormatFilter(int column, ImageFormat4 format) {
        CellEntry4 entry = this.columns.GetOrAdd(column);
        entry.SetFormat(format);
        this.Modified = true;
    }

    public void SetColorFilter(int column, CellsColor color) {
        CellEntry4 entry = this.columns.GetOrAdd(column);
        entry.SetColor(color);
        this.Modified = true;
    }

    public void SetColorFilter(int column, ValueKind2 kind, CellsColor first, CellsColor second) {
        CellEntry4 entry = this.columns.GetOrAdd(column);
        entry.SetColor(kind, first, second);
        this.Modified = true;
    }

    public void SetIconFilter(int column, PaletteIndex palette, int index) {
        CellEntry4 entry = this.columns.GetOrAdd(column);
        entry.SetIcon(palette, index);
        this.Modified = true;
    }

    public void ClearFilter(int column) {
        if (column < 0 || column > this.bounds.Bottom - this.bounds.Top) {
            throw new FormulaException(ErrorCode3.Error, "");
        }
        CellEntry4 entry = this.columns.GetOrAdd(column);
        entry.Clear();
        this.Modified = true;
    }

    public void ResetFilter(int column) {
        if (column < 0 || column > this.bounds.Bottom - this.bounds.Top) {
            throw new FormulaException(ErrorCode3.Error, "");
        }
        CellEntry4 entry = this.columns.GetOrAdd(column);
        entry.Reset();
        this.Modified = true;
    }

    /// <summary>
    /// A null value throws before the shared overload is reached; that overload then checks the
    /// column offset and records a single condition, using CellType.None and a null second value.
    /// </summary>
    public void SetCustomFilter(int column, CellType op, object value) {
        if (value == null) {
            throw new FormulaException(ErrorCode3.Error, "");
        }
        this.SetCustomFilter(column, op, value, false, CellType.None, null);
        this.Modified = true;
    }

    /// <summary>
    /// A second operator other than None needs a non-null second value; the first value is passed
    /// through unchecked.
    /// </summary>
    public void SetCustomFilter(int column, CellType firstOp, object firstValue, bool isAnd, CellType secondOp, object secondValue) {
        if (column < 0 || column > this.bounds.Bottom - this.bounds.Top) {
            throw new FormulaException(ErrorCode3.Error, "");
        }
        if (secondOp != CellType.None && secondValue == null) {
            throw new FormulaException(ErrorCode3.Error, "");
        }
        CellEntry4 entry = this.columns.GetOrAdd(column);
        entry.SetCustom(firstOp, firstValue, isAnd, secondOp, secondValue);
        this.Modified = true;
    }

    /// <summary>
    /// Empties every filter entry and clears the filtered-out flag on every row record in the
    /// sheet's table, not only on rows inside the range.
    /// </summary>
    public void ClearFilters() {
        this.columns.Clear();
        RecordTable3 table = this.sheet.GetRecordTable();
        for (int i = 0; i < table.Rows().Count; i++) {
            CellRow info = table.Rows().GetAt(i);
            if (info.IsFilteredOut()) {
                info.SetFilteredOut(false);
            }
        }
    }

    /// <summary>
    /// Removes at most one entry, the first whose offset equals the given column; an unmatched
    /// column is a no-op.
    /// </summary>
    public void RemoveColumn(int column) {
        for (int i = 0; i < this.columns.Count; i++) {
            if (this.columns.GetAt(i).Offset() == column) {
                this.columns.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// True as soon as any entry rejects the value; with no entries it returns false.
    /// </summary>
    internal bool HasMismatch(object value) {
        for (int i = 0; i < this.columns.Count; i++) {
            if (!this.columns.GetAt(i).Matches(value)) {
                return true;
            }
        }
        return false;
    }

    public void ResetSelection() {
        this.ApplyFilter(false);
    }

    /// <summary>
    /// preserve is passed on to every HideColumn call, and when it is false, rows that already have
    /// zero height or are flagged filtered out are handled first and later skipped.
    /// </summary>
    public void ApplyFilter(bool preserve) {
        // With no filter entries, nothing runs and Modified keeps its current value.
        if (this.columns.Count == 0) {
            return;
        }
        RecordTable3 table = this.sheet.GetRecordTable();
        // Data starts on the row below the header in bounds.Left.
        int row = this.bounds.Left + 1;
        int column;
        int firstColumn = this.bounds.Top;
        // A TotalCount of -1 is read as row 0, so no data rows are scanned unless the extension
        // below raises the limit.
        int lastRow = table.TotalCount();
        if (lastRow == -1) {
            lastRow = 0;
        }
        int endRow = this.bounds.Right;
        // The range can only grow downward when it already spans more than the header row.
        bool extend = this.bounds.Right != this.bounds.Left;
        for (int i = 0; i < table.Rows().Count; i++) {
            CellRow info = table.Rows().GetAt(i);
            if (info.RowNumber() < row) {
                continue;
            }
            if (info.RowNumber() > lastRow) {
                break;
            }
            // Rows already hidden get their index and the table's PointWidth passed to
            // SetColumnWidthUnits, unless preserve is set.
            if ((info.Height() == 0d || info.IsFilteredOut()) && !preserve) {
                table.SetColumnWidthUnits(info.Index, table.PointWidth());
            }
            // Rows inside the range, or blank rows, leave endRow alone.
            if (!extend || info.RowNumber() <= endRow || info.IsBlank()) {
                continue;
            }
            // A non-blank row directly after endRow extends the range. For example, with endRow 5,
            // records at rows 6 and 7 move it to 7, and a record at row 9 then stops the scan with
            // lastRow = 7.
            if (endRow + 1 == info.RowNumber()) {
                endRow = info.RowNumber();
                continue;
            }
            lastRow = endRow;
            break;
        }

        // Top/bottom-N entries are settled first and in full, because they rank the whole column
        // at once rather than test one cell.
        for (int k = 0; k < this.columns.Count; k++) {
            CellEntry4 entry = this.columns.GetAt(k);
            ChartType type = entry.FilterType();
            if (type == ChartType.Dynamic) {
                ((ErrorCell) entry.Data()).Prepare(table, firstColumn + entry.Offset(), this.bounds.Left + 1, lastRow);
            }
            if (entry.FilterType() != ChartType.Top10) {
                continue;
            }
            column = firstColumn + entry.Offset();
            // SortedList keeps values ascending; each value maps to the list of rows holding it,
            // so ties share a group.
            SortedList groups = new SortedList();
            int valueCount = 0;
            for (row = this.bounds.Left + 1; row <= lastRow; row++) {
                Cell4 cell = table.GetCell(row, column);
                if (cell == null) {
                    // Rows with no cell in this column go to HideColumn; cells that are neither
                    // numbers nor formulas are neither ranked nor hidden here.
                    table.HideColumn(row, preserve);
                    continue;
                }
                if (cell.GetKind() != CellKind6.Formula && cell.GetKind() != CellKind6.Number) {
                    continue;
                }
                valueCount++;
                double value = cell.ToDouble();
                ArrayList rows = (ArrayList) groups[value];
                if (rows == null) {
                    rows = new ArrayList();
                    groups[value] = rows;
                }
                rows.Add(row);
            }

            // The options object supplies the direction from IsVisible, the percent mode from
            // IsLocked and the count from Order.
            SheetOptions options = (SheetOptions) entry.Data();
            bool top = options.IsVisible();
            bool percent = options.IsLocked();
            int limit = options.Order();
            if (percent) {
                // Integer division rounds down: 25 ranked values at 10 percent give a limit of 2.
                limit = valueCount * limit / 100;
            }
            IList values = groups.GetValueList();
            int taken = 0;
            // Walks groups from the largest value down until the running row count passes the
            // limit. For values 5, 4, 3 and 2 (one row each) with a limit of 2, the group holding
            // 3 crosses the limit, 3 is stored with Tag, and only the group holding 2 is hidden.
            if (top) {
                int index = groups.Count - 1;
                for (; index >= 0; index--) {
                    ArrayList rows = (ArrayList) values[index];
                    taken += rows.Count;
                    if (taken > limit) {
                        // Steps past the crossing group so it stays visible and only smaller
                        // groups are hidden; if the limit is never passed, index ends at -1 and
                        // nothing is hidden.
                        index--;
                        options.Tag(table.FetchCell((int) rows[0], column, false).ToDouble());
                        break;
                    }
                }
                for (; index >= 0; index--) {
                    foreach (int hidden in (ArrayList) values[index]) {
                        table.HideColumn(hidden, preserve);
                    }
                }
            } else {
                // Walks from the smallest value up until the count reaches the limit. For 2, 3, 4
                // and 5 with a limit of 2, the group holding 3 reaches it, 3 is stored with Tag,
                // and the groups holding 4 and 5 are hidden.
                int index = 0;
                for (; index < groups.Count; index++) {
                    ArrayList rows = (ArrayList) values[index];
                    taken += rows.Count;
                    if (taken >= limit) {
                        index++;
                        options.Tag(table.FetchCell((int) rows[0], column, false).ToDouble());
                        break;
                    }
                }
                for (; index < values.Count; index++) {
                    foreach (int hidden in (ArrayList) values[index]) {
                        table.HideColumn(hidden, preserve);
                    }
                }
            }
        }

        // The remaining entries are tested row by row, and a row is hidden by the first entry that
        // rejects it.
        for (row = this.bounds.Left + 1; row <= lastRow; row++) {
            int rowIndex = table.Rows().IndexOf(row);
            // Rows without a record, or when preserve is true, are always tested; otherwise rows
            // already hidden are skipped.
            if (rowIndex != -1 && !preserve) {
                CellRow info = table.Rows().GetAt(rowIndex);
                if (info.IsFilteredOut() || info.Height() == 0d) {
                    continue;
                }
            }
            for (int k = 0; k < this.columns.Count; k++) {
                CellEntry4 entry = this.columns.GetAt(k);
                if (entry.FilterType() == ChartType.Top10) {
                    continue;
                }
                column = firstColumn + entry.Offset();
                Cell4 cell = table.GetCell(row, column);
                if (!entry.Accepts(cell, row, column)) {
                    table.HideColumn(row, preserve);
                    break;
                }
            }
        }
        // Reached only when filtering ran, so the model counts as up to date again.
        this.Modified = false;
    }

    /// <summary>
    /// Creates the entry list if it is missing; FormatStore returns the field as it stands, which
    /// may be null.
    /// </summary>
    public CellList Formats() {
        if (this.columns == null) {
            this.columns = new CellList(this);
        }
        return this.columns;
    }

    internal CellList FormatStore() => this.columns;

    internal bool HasFilters() {
        if (this.columns == null) {
            return false;
        }
        return this.columns.Count > 0;
    }

    /// <summary>
    /// Counts header cells, treating each merged region as one cell. For example, columns 2..6 give
    /// 5, and a merge over columns 3..5 subtracts 5 - 3 = 2, giving 3.
    /// </summary>
    internal int CellCount() {
        if (this.address == null || this.address == "") {
            return 0;
        }
        int count = this.bounds.Bottom - this.bounds.Top + 1;
        int row = this.bounds.Left;
        RangeList merged = this.sheet.GetRecordTable().Sheet();
        for (int column = this.bounds.Top; column <= this.bounds.Bottom; column++) {
            for (int i = 0; i < merged.Count; i++) {
                CellBounds range = merged.GetAt(i);
                if (row < range.Left || row > range.Right || column < range.Top || column > range.Bottom) {
                    continue;
                }
                int end = range.Bottom <= this.bounds.Bottom ? range.Bottom : this.bounds.Bottom;
                int start = range.Top >= this.bounds.Top ? range.Top : this.bounds.Top;
                count -= end - start;
                column = range.Bottom;
                break;
            }
        }
        return count;
    }

    /// <summary>
    /// The cast to ushort keeps only the low 16 bits of the header row.
    /// </summary>
    internal ushort HeaderRow() => (ushort) this.bounds.Left;

    internal CellBounds CurrentRange() => this.bounds;

    /// <summary>
    /// Goes on only for inserts, or for deletes that miss the header row. For example, deleting 3
    /// rows at index 10 removes rows 10..12, so a header at row 11 clears the whole filter.
    /// </summary>
    internal void ShiftRows(int index, int count) {
        CellBounds range = this.bounds;
        if (count >= 0 || range.Left < index || range.Left > index - count - 1) {
            bool removed = false;
            range = CellRangeZalnenor.ExpandRangeRows(range, index, count, ref removed);
            // ExpandRangeRows reports through removed when the range is gone; in that case
            // execution falls through to clearing.
            if (!removed) {
                this.bounds = range;
                this.address = DateConverter.ToCellName(range.Left, range.Top) + "" + DateConverter.ToCellName(range.Right, range.Bottom);
                return;
            }
        }
        this.address = null;
        this.ClearFilters();
    }

    internal void ShiftColumns(int index, int count) {
        CellBounds range = this.bounds;
        // Inserting at or before the first column slides the whole range; inserting after the last
        // column leaves it alone; inserting inside widens it and moves later entries.
        if (count > 0) {
            if (index <= this.bounds.Top) {
                range.Top = range.Top + count;
                range.Bottom = range.Bottom + count;
                this.bounds = range;
                this.address = DateConverter.ToCellName(range.Left, range.Top) + "" + DateConverter.ToCellName(range.Right, range.Bottom);
                return;
            }
            if (index > this.bounds.Bottom) {
                return;
            }
            range.Bottom = range.Bottom + count;
            this.bounds = range;
            this.address = DateConverter.ToCellName(range.Left, range.Top) + "" + DateConverter.ToCellName(range.Right, range.Bottom);
            // For example, with columns 2..6 and 2 columns inserted at 4, Bottom becomes 8 and
            // entries at offset 2 or more move up by 2.
            int offset = index - range.Top;
            for (int i = 0; i < this.columns.Count; i++) {
                CellEntry4 entry = this.columns.GetAt(i);
                if (entry.Offset() >= offset) {
                    entry.SetOffset(entry.Offset() + count);
                }
            }
            return;
        }

        bool removed = false;
        // With count negative, this is the last deleted column: deleting 2 at index 4 covers
        // columns 4 and 5.
        int lastDeleted = index - count - 1;
        if (index > this.bounds.Top) {
            if (index < this.bounds.Bottom) {
                int offset = index - range.Top;
                // A deletion reaching past the end cuts the range at index - 1 and drops every
                // entry from the cut onward.
                if (lastDeleted >= this.bounds.Bottom) {
                    range.Bottom = index - 1;
                    this.bounds = range;
                    this.address = DateConverter.ToCellName(range.Left, range.Top) + "" + DateConverter.ToCellName(range.Right, range.Bottom);
                    for (int i = 0; i < this.columns.Count; i++) {
                        CellEntry4 entry = this.columns.GetAt(i);
                        if (entry.Offset() >= offset) {
                            // Decrementing i after RemoveAt keeps the loop from skipping the entry
                            // that moves into this slot.
                            this.columns.RemoveAt(i--);
                        }
                    }
                } else {
                    // Entries inside the deleted columns are dropped, and those after it shift
                    // left by the number of deleted columns.
                    int lastOffset = offset - count - 1;
                    range.Bottom = range.Bottom + count;
                    this.bounds = range;
                    this.address = DateConverter.ToCellName(range.Left, range.Top) + "" + DateConverter.ToCellName(range.Right, range.Bottom);
                    for (int i = 0; i < this.columns.Count; i++) {
                        CellEntry4 entry = this.columns.GetAt(i);
                        if (entry.Offset() < offset) {
                            continue;
                        }
                        if (entry.Offset() > lastOffset) {
                            entry.SetOffset(entry.Offset() + count);
                        } else {
                            this.columns.RemoveAt(i--);
                        }
                    }
                }
            }
        } else if (lastDeleted < this.bounds.Top) {
            range.Top = range.Top + count;
            range.Bottom = range.Bottom + count;
            this.bounds = range;
            this.address = DateConverter.ToCellName(range.Left, range.Top) + "" + DateConverter.ToCellName(range.Right, range.Bottom);
        } else if (lastDeleted > this.bounds.Bottom) {
            // The whole range was deleted; the address goes null while the bounds and entries are
            // left as they were.
            this.address = null;
        } else {
            // The deletion overlaps the left edge: the range now starts at index, entries in the
            // deleted part are dropped, and the rest move by count.
            int lastOffset = lastDeleted - range.Top;
            range.Top = index;
            range.Bottom = range.Bottom + count;
            this.bounds = range;
            this.address = DateConverter.ToCellName(range.Left, range.Top) + "" + DateConverter.ToCellName(range.Right, range.Bottom);
            this.Modified = true;
            for (int i = 0; i < this.columns.Count; i++) {
                CellEntry4 entry = this.columns.GetAt(i);
                if (entry.Offset() > lastOffset) {
                    entry.SetOffset(entry.Offset() + count);
                } else {
                    this.columns.RemoveAt(i--);
                    removed = true;
                }
            }
        }
        // If that overlap removed the last entry, rows hidden by the old filters are shown again.
        if (removed && this.columns.Count == 0) {
            this.ClearFilters();
        }
    }

    /// <summary>
    /// Throws a FormulaException for an empty address, a text with more than one colon, or any
    /// parse failure, since parser exceptions are caught and rethrown.
    /// </summary>
    private void ParseAddress() {
        int row;
        int column;
        if (this.address == null || this.address == "") {
            throw new FormulaException(ErrorCode3.Error, "");
        }
        // Without a colon the address is one cell, and all four bounds come from it.
        if (this.address.IndexOf(':') == -1) {
            try {
                DateConverter.ParseCellName(this.address.Replace("", ""), out row, out column);
                this.bounds.Top = column;
                this.bounds.Bottom = column;
                this.bounds.Left = row;
                this.bounds.Right = row;
            } catch (Exception) {
                throw new FormulaException(ErrorCode3.Error, "");
            }
            return;
        }
        char[] separator = new char[1];
        separator[0] = ':';
        string[] parts = this.address.Split(separator);
        if (parts.Length != 2) {
            throw new FormulaException(ErrorCode3.Error, "");
        }
        try {
            DateConverter.ParseCellName(parts[0].Replace("", ""), out row, out column);
            this.bounds.Top = column;
            this.bounds.Left = row;
            DateConverter.ParseCellName(parts[1].Replace("", ""), out row, out column);
            this.bounds.Bottom = column;
            this.bounds.Right = row;
        } catch (Exception) {
            throw new FormulaException(ErrorCode3.Error, "");
        }
        // Puts the corners in order so that Left <= Right and Top <= Bottom hold whichever corner
        // was typed first.
        int swap;
        if (this.bounds.Left > this.bounds.Right) {
            swap = this.bounds.Left;
            this.bounds.Left = this.bounds.Right;
            this.bounds.Right = swap;
            // Rows were reversed; the columns are swapped too unless they are already in strict
            // order.
            if (this.bounds.Top < this.bounds.Bottom) {
                return;
            }
            swap = this.bounds.Top;
            this.bounds.Top = this.bounds.Bottom;
            this.bounds.Bottom = swap;
            return;
        }
        if (this.bounds.Top > this.bounds.Bottom) {
            swap = this.bounds.Top;
            this.bounds.Top = this.bounds.Bottom;
            this.bounds.Bottom = swap;
        }
    }

    /// <summary>
    /// Value must be non-null because GetType is called on it; Int32 and Double go through the
    /// translator, and other types use ToString.
    /// </summary>
    internal static string FormatValue(object value) {
        switch (Type.GetTypeCode(value.GetType())) {
            case TypeCode.Boolean:
                if ((bool) value) {
                    return "";
                }
                return "";
            case TypeCode.Int32:
                return CodeTranslator.FormatInteger((int) value);
            case TypeCode.Double:
                return CodeTranslator.FormatNumber((double) value);
            default:
                return value.ToString();
        }
    }
}
