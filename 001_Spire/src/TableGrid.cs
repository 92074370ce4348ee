/*
 * Models a table as cell shapes and divider line shapes taken from a shape group, and keeps them
 * indexed by position so rows and columns can be added, removed, resized, merged, moved and
 * scaled. The constructor sorts each child into cellRows, keyed first by evy() position and then
 * by ᝇ() position, or into spanRows or mergedCells depending on whether its ᝀ() is zero. It also
 * loads per-column widths from the first child's ServiceProvider. Every edit changes shape
 * geometry and then rebuilds the sorted key lists, so rowKeys must stay index-parallel with
 * cellRows and columnKeys must hold every ᝇ() key used by any row. ᜀ(pw) writes the widths back
 * and re-adds all children in cell, span, merged order, while ᜈ() grows columns to fit each cell's
 * preferred text height and is skipped while isDirty is set or when the content stamp is
 * unchanged.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

/// <summary>
/// X(), Y(), Width() and Height() return evy(), ᝇ(), ᝀ() and ewc(), so the keys kept below are
/// compared against the same values the base exposes for the grid itself.
/// </summary>
internal class TableGrid : TableNodeBase {
    /// <summary>
    /// Key under which the int column-width array is read in the constructor and written in ᜀ(pw);
    /// the number is cast straight to ServiceKey.
    /// </summary>
    private const ServiceKey ColumnWidthsKey = (ServiceKey)61730;

    /// <summary>
    /// Set true while the constructor or an edit is reshaping the grid; ᜈ() returns at once while
    /// it is set, so a refit reached from inside an edit does nothing.
    /// </summary>
    internal bool isDirty;
    /// <summary>
    /// Zero-length array shared by all instances, assigned once in the static constructor.
    /// </summary>
    internal static byte[] EmptyBytes;
    /// <summary>
    /// One int per column, in column order; SetColumnWidth and GetStoredColumnWidth bound their
    /// index by this count, not by ColumnCount().
    /// </summary>
    internal ArrayList columnWidths = new ArrayList();
    /// <summary>
    /// Used as a sorted set: keys are the distinct ᝇ() positions of cells over all rows and values
    /// are null, and its index order defines column indexes.
    /// </summary>
    internal SortedList columnKeys = new SortedList();
    /// <summary>
    /// Sorted set of evy() positions with null values; index i names the row whose cells are in
    /// cellRows[i], so every insert or removal must keep both collections in step.
    /// </summary>
    internal SortedList rowKeys = new SortedList();
    /// <summary>
    /// One SortedList per row, each mapping a cell's ᝇ() position to its CellView; each cell is
    /// stored once, in the row of its own evy() key, and later rows reach it through
    /// FindCoveringCell.
    /// </summary>
    internal ArrayList cellRows = new ArrayList();
    /// <summary>
    /// Line shapes whose ᝀ() is not zero, grouped by evy() position, each group a SortedList keyed
    /// by the line's ᝇ() position.
    /// </summary>
    internal SortedList mergedCells = new SortedList();
    /// <summary>
    /// Line shapes whose ᝀ() is zero, grouped the same way as mergedCells.
    /// </summary>
    internal SortedList spanRows = new SortedList();

    /// <summary>
    /// Leaves every collection empty and reads no children; only the other constructor fills the
    /// indexes.
    /// </summary>
    internal TableGrid(ColorPalette palette) : base(palette) {
    }

    /// <summary>
    /// Builds the indexes from options. Every child after index 0 must be a RenderContext4 of a
    /// supported kind, at least one must carry text, and stored widths must be found; otherwise
    /// MissingElementException is thrown and construction stops.
    /// </summary>
    internal TableGrid(ColorPalette palette, TableOptions options) : base(palette) {
        columnWidths = new ArrayList();
        columnKeys = new SortedList();
        rowKeys = new SortedList();
        cellRows = new ArrayList();
        mergedCells = new SortedList();
        spanRows = new SortedList();
        // isDirty stays true until the end, so any ᜈ() call reached during construction returns
        // early.
        evb = options;
        isDirty = true;
        bool hasText = false;
        if (options.ᜈ() != null && !options.ᜈ().ᜄ()) {
            throw new MissingElementException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5));
        }
        ArrayList shapes = options.ᜌ();
        int count = shapes.Count;
        // Starts at 1 because element 0 is skipped here and read separately below as the
        // ServiceProvider that holds the stored widths.
        for (int i = 1; i < count; i++) {
            object item = shapes[i];
            if (!(item is RenderContext4)) {
                throw new MissingElementException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5));
            }
            RenderContext4 context = (RenderContext4)item;
            TextShape text = null;
            spr⳱ textData = context.ᜅ();
            // A TextShape is built only when the context has text data and its ᜍ().ᜀ() check
            // passes; shapes without one still join the grid but do not count toward hasText.
            if (textData != null && textData.ᜍ().ᜀ()) {
                text = new TextShape(euz, context);
            }
            ShapeBase4 shape;
            // The kind decides the wrapper: Option20 becomes a ConnectorShape3 line, Option1 and
            // Option202 become sprៀ cells, and any other kind aborts construction.
            Kind kind = context.ᜁ().ᜄ();
            if (kind == Kind.Option20) {
                shape = new ConnectorShape3(euz, context);
            } else if (kind == Kind.Option1 || kind == Kind.Option202) {
                shape = new sprៀ(euz, context);
            } else {
                throw new MissingElementException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5));
            }
            shape.evf = text;
            if (text != null) {
                hasText = true;
                text.ParentShape = shape;
            }
            // Each shape is registered with vdv before it is indexed, so lines and cells alike are
            // in that list.
            vdv.ᜂ(shape);
            int left = shape.evy();
            int top = shape.ᝇ();
            int width = shape.ᝀ();
            // A new evy() key is added to rowKeys first, and its index is then used to insert an
            // empty row list, which keeps both collections index-parallel; e.g. with row keys 0
            // and 200, a cell at 100 gets index 1 and its list goes between the two existing ones.
            if (shape is sprៀ) {
                int rowIndex = rowKeys.IndexOfKey(left);
                if (rowIndex < 0) {
                    rowKeys[left] = null;
                    rowIndex = rowKeys.IndexOfKey(left);
                    cellRows.Insert(rowIndex, new SortedList());
                }
                SortedList row = (SortedList)cellRows[rowIndex];
                // A second cell with the same ᝇ() key in the same row replaces the first one in
                // this index.
                row[top] = new CellView(this, (sprៀ)shape);
            } else {
                // Lines with a ᝀ() of zero go to spanRows and all others to mergedCells; the group
                // for the line's evy() key is created on first use.
                SortedList lines = width == 0 ? spanRows : mergedCells;
                SortedList group = (SortedList)lines[left];
                if (group == null) {
                    group = new SortedList();
                    lines[left] = group;
                }
                group[top] = shape;
            }
        }
        if (!hasText) {
            throw new MissingElementException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5));
        }
        // evl gets a default bsi only if nothing was set already.
        if (evl == null) {
            evl = new bsi(this);
        }
        // Removes the text body from any child whose paragraph list is empty; bodies whose
        // paragraph object is null are left in place.
        count = vdv.Count;
        for (int index = 0; index < count; index++) {
            RenderContext4 context = vdv.ᜁ(index).ᜭ();
            if (context == null) {
                continue;
            }
            cnd textBody = context.ᜃ();
            if (textBody == null) {
                continue;
            }
            pa paragraphs = textBody.ᜅ();
            if (paragraphs != null && paragraphs.dya.Count == 0) {
                context.ᜌ().Remove(textBody);
            }
        }
        // columnKeys is filled only after all rows exist, as the union of the ᝇ() keys of every
        // row, so a column exists wherever any row has a cell starting there.
        for (int rowIndex = 0; rowIndex < cellRows.Count; rowIndex++) {
            foreach (DictionaryEntry entry in (SortedList)cellRows[rowIndex]) {
                columnKeys[(int)entry.Key] = null;
            }
        }
        int columns = ColumnCount();
        // Stored widths are read from element 0; widths beyond the column count are ignored.
        ServiceProvider provider = options.ᜌ()[0] as ServiceProvider;
        if (provider != null) {
            sprᷣ widths = (sprᷣ)(object)provider.ᜀ(ColumnWidthsKey);
            if (widths != null) {
                int[] stored = widths.ᜂ();
                int limit = Math.Min(columns, stored.Length);
                for (int i = 0; i < limit; i++) {
                    columnWidths.Add(stored[i]);
                }
            }
        }
        // With no stored width at all the construction fails; with fewer widths than columns, the
        // gap is filled below.
        if (columnWidths.Count == 0) {
            throw new MissingElementException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5));
        }
        // Each CellView gets its ᜋ() call only after columnKeys and columnWidths are loaded.
        for (int rowIndex = 0; rowIndex < cellRows.Count; rowIndex++) {
            foreach (DictionaryEntry entry in (SortedList)cellRows[rowIndex]) {
                ((CellView)entry.Value).ᜋ();
            }
        }
        // Splits the last stored width evenly over its own column and every missing one, and gives
        // the rounding remainder to the final column. Example: stored widths 100 and 300 with 4
        // columns give share = 300 / 3 = 100; the 300 is removed, two 100s are added and the
        // remaining 100 is appended, giving 100, 100, 100, 100. With 301 instead, the last width
        // would be 101.
        if (columnWidths.Count < columns) {
            int remaining = (int)columnWidths[columnWidths.Count - 1];
            int share = remaining / (columns - columnWidths.Count + 1);
            columnWidths.RemoveAt(columnWidths.Count - 1);
            for (int i = columnWidths.Count; i < columns - 1; i++) {
                columnWidths.Add(share);
                remaining -= share;
            }
            columnWidths.Add(remaining);
        }
        // Construction ends with isDirty cleared and AutoLayout off, which sets vdv.maf to true.
        isDirty = false;
        AutoLayout = false;
    }

    /// <summary>
    /// A row exists only where at least one cell starts at that evy() position.
    /// </summary>
    public int RowCount() {
        return rowKeys.Count;
    }

    /// <summary>
    /// A column exists only where at least one cell in some row starts at that ᝇ() position.
    /// </summary>
    public int ColumnCount() {
        return columnKeys.Count;
    }

    /// <summary>
    /// Fits the grid to the rectangle given by X(), Y(), Width() and Height(). The current cell
    /// extent runs from the first cell to the far edges of the last one, and every cell and line
    /// edge is mapped into the rectangle by offset and scale. The indexes are then rekeyed, and the
    /// grid's own geometry and that of vdw().ᜂ() are set from the resulting cells.
    /// </summary>
    internal override void ᜀ() {
        // Both corner cells must exist; GetCell throws on a grid with no rows or columns.
        CellView first = GetCell(0, 0);
        CellView last = GetCell(RowCount() - 1, ColumnCount() - 1);
        int left = first.acdy.evy();
        int top = first.acdy.ᝇ();
        int width = last.acdy.evy() + last.acdy.ᝀ() - left;
        int height = last.acdy.ᝇ() + last.acdy.ewc() - top;
        Rectangle gridBounds = new Rectangle(left, top, width, height);
        Rectangle bounds = new Rectangle(X(), Y(), Width(), Height());
        int offsetX = bounds.X - gridBounds.X;
        int offsetY = bounds.Y - gridBounds.Y;
        // A zero extent gives a scale of 0, which collapses every mapped position onto the
        // rectangle's X or Y.
        float scaleX = gridBounds.Width == 0 ? 0f : (float)bounds.Width / (float)gridBounds.Width;
        float scaleY = gridBounds.Height == 0 ? 0f : (float)bounds.Height / (float)gridBounds.Height;
        SortedList newRowKeys = new SortedList();
        for (int rowIndex = 0; rowIndex < cellRows.Count; rowIndex++) {
            int rowKey = (int)rowKeys.GetKey(rowIndex);
            // Maps a position p as round((p + offset - bounds.X) * scale) + bounds.X. Example: a
            // grid starting at 100 and 200 wide, fitted to a target starting at 150 and 400 wide,
            // gives offsetX = 50 and scaleX = 2, so a row key of 200 maps to round((200 + 50 -
            // 150) * 2) + 150 = 350.
            int newLeft = (int)Math.Round((double)((rowKey + offsetX - bounds.X) * scaleX)) + bounds.X;
            newRowKeys[newLeft] = null;
            SortedList row = (SortedList)cellRows[rowIndex];
            SortedList newRow = new SortedList();
            foreach (DictionaryEntry entry in row) {
                CellView cell = (CellView)entry.Value;
                sprៀ shape = cell.acdy;
                // Far edges are taken before any setter runs and are mapped separately, then
                // turned back into sizes, so two edges that met before mapping still meet after
                // it.
                int right = rowKey + shape.ᝀ();
                int bottom = shape.ᝇ() + shape.ewc();
                shape.evz(newLeft);
                shape.ewa((int)Math.Round((double)((shape.ᝇ() + offsetY - bounds.Y) * scaleY)) + bounds.Y);
                int newRight = (int)Math.Round((double)((right + offsetX - bounds.X) * scaleX)) + bounds.X;
                int newBottom = (int)Math.Round((double)((bottom + offsetY - bounds.Y) * scaleY)) + bounds.Y;
                shape.ewb(newRight - newLeft);
                shape.ᜐ(newBottom - shape.ᝇ());
                // The row list is rebuilt because its keys are the old ᝇ() positions.
                newRow[shape.ᝇ()] = cell;
            }
            cellRows[rowIndex] = newRow;
        }
        rowKeys = newRowKeys;
        // Lines get the same mapping in two passes, pass 0 rebuilding spanRows and pass 1
        // mergedCells, with group keys mapped like row keys.
        for (int pass = 0; pass < 2; pass++) {
            SortedList source = pass == 0 ? spanRows : mergedCells;
            SortedList result = new SortedList();
            foreach (DictionaryEntry group in source) {
                int key = (int)group.Key;
                int newKey = (int)Math.Round((double)((key + offsetX - bounds.X) * scaleX)) + bounds.X;
                SortedList lines = (SortedList)group.Value;
                SortedList newLines = new SortedList();
                foreach (DictionaryEntry lineEntry in lines) {
                    ConnectorShape3 line = (ConnectorShape3)lineEntry.Value;
                    int right = key + line.ᝀ();
                    int bottom = line.ᝇ() + line.ewc();
                    line.evz(newKey);
                    line.ewa((int)Math.Round((double)((line.ᝇ() + offsetY - bounds.Y) * scaleY)) + bounds.Y);
                    int newRight = (int)Math.Round((double)((right + offsetX - bounds.X) * scaleX)) + bounds.X;
                    int newBottom = (int)Math.Round((double)((bottom + offsetY - bounds.Y) * scaleY)) + bounds.Y;
                    line.ewb(newRight - newKey);
                    line.ᜐ(newBottom - line.ᝇ());
                    newLines[line.ᝇ()] = line;
                }
                result[newKey] = newLines;
            }
            if (pass == 0) {
                spanRows = result;
            } else {
                mergedCells = result;
            }
        }
        // Rounding can leave the mapped cells slightly off the target rectangle, so the bounds are
        // measured again from the rekeyed cells before they are stored.
        RebuildColumnKeys();
        first = GetCell(0, 0);
        last = GetCell(RowCount() - 1, ColumnCount() - 1);
        left = first.acdy.evy();
        top = first.acdy.ᝇ();
        width = last.acdy.evy() + last.acdy.ᝀ() - left;
        height = last.acdy.ᝇ() + last.acdy.ewc() - top;
        gridBounds = new Rectangle(left, top, width, height);
        evz(gridBounds.X);
        ewa(gridBounds.Y);
        ewb(gridBounds.Width);
        ᜐ(gridBounds.Height);
        vdw().ᜂ().ᜁ(gridBounds.X);
        vdw().ᜂ().ᜀ(gridBounds.Y);
        vdw().ᜂ().ᜂ(gridBounds.Width);
        vdw().ᜂ().ᜃ(gridBounds.Height);
    }

    /// <summary>
    /// Finds the cell whose area covers the point (x, y), checking row rowIndex and then each
    /// earlier row. Within a row, cells are visited in ascending ᝇ() order, and the scan of that
    /// row stops at the first cell that starts past x or y. Returns null if no cell covers the
    /// point; columnIndex is not read.
    /// </summary>
    internal CellView FindCoveringCell(int rowIndex, int columnIndex, int x, int y) {
        for (int row = rowIndex; row >= 0; row--) {
            foreach (DictionaryEntry entry in (SortedList)cellRows[row]) {
                CellView cell = (CellView)entry.Value;
                int left = cell.acdy.evy();
                int top = cell.acdy.ᝇ();
                int width = cell.acdy.ᝀ();
                int height = cell.acdy.ewc();
                if (left > x || top > y) {
                    break;
                }
                // Far edges are exclusive: a cell at 0 with size 100 covers 0 through 99 along
                // that axis.
                if (left + width > x && top + height > y) {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Recomputes columnKeys as the union of all row keys; it is used after edits that move or drop
    /// cells along ᝇ().
    /// </summary>
    private void RebuildColumnKeys() {
        columnKeys.Clear();
        foreach (SortedList row in cellRows) {
            foreach (DictionaryEntry entry in row) {
                columnKeys[(int)entry.Key] = null;
            }
        }
    }

    /// <summary>
    /// Moves every column key greater than position by delta, while the key equal to position stays
    /// because it marks the start of the resized column. Example: keys 0, 80, 200 with position 80
    /// and delta 20 become 0, 80, 220.
    /// </summary>
    private void ShiftColumnKeys(int position, int delta) {
        SortedList result = new SortedList(columnKeys.Count);
        foreach (DictionaryEntry entry in columnKeys) {
            int key = (int)entry.Key;
            result[key > position ? key + delta : key] = null;
        }
        columnKeys = result;
    }

    /// <summary>
    /// Drops empty row lists and rebuilds rowKeys from the first cell of each remaining row,
    /// walking backwards so RemoveAt does not shift rows still to be visited.
    /// </summary>
    private void RemoveEmptyRows() {
        SortedList result = new SortedList(rowKeys.Count);
        for (int rowIndex = cellRows.Count - 1; rowIndex >= 0; rowIndex--) {
            SortedList row = (SortedList)cellRows[rowIndex];
            if (row.Count != 0) {
                CellView cell = (CellView)row.GetByIndex(0);
                result[cell.acdy.evy()] = null;
            } else {
                cellRows.RemoveAt(rowIndex);
            }
        }
        rowKeys = result;
    }

    /// <summary>
    /// Throws when either index is outside the current counts. Returns the cell that starts exactly
    /// at the row and column keys; when none starts there, it returns the earlier cell that covers
    /// that point, or null.
    /// </summary>
    public CellView GetCell(int row, int column) {
        if (row < 0 || column < 0 || row >= RowCount() || column >= ColumnCount()) {
            throw new ArgumentOutOfRangeException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5));
        }
        int rowKey = (int)rowKeys.GetKey(row);
        int columnKey = (int)columnKeys.GetKey(column);
        SortedList cells = (SortedList)cellRows[row];
        CellView cell = (CellView)cells[columnKey];
        if (cell == null) {
            cell = FindCoveringCell(row, column, rowKey, columnKey);
        }
        return cell;
    }

    /// <summary>
    /// Runs the ᜈ() refit first so the returned width reflects the current text, then measures from
    /// the column keys.
    /// </summary>
    public int GetColumnWidth(int index) {
        ᜈ();
        return MeasureColumn(index);
    }

    /// <summary>
    /// Width is the gap to the next column key, and the last column runs to ᝇ() + ewc() of the
    /// grid. Example: keys 0 and 80 with ᝇ() 0 and ewc() 200 give widths 80 and 120. Unlike
    /// GetColumnWidth, this does not refit first.
    /// </summary>
    internal int MeasureColumn(int index) {
        int columns = ColumnCount();
        if (index < 0 || index >= columns) {
            throw new ArgumentOutOfRangeException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 17));
        }
        int start = (int)columnKeys.GetKey(index);
        int end = index == columns - 1 ? ᝇ() + ewc() : (int)columnKeys.GetKey(index + 1);
        return end - start;
    }

    /// <summary>
    /// Stores a new entry in columnWidths only, without changing any geometry, and then calls ᜯ().
    /// </summary>
    public void SetColumnWidth(int index, int width) {
        int count = columnWidths.Count;
        if (index < 0 || index >= count) {
            throw new ArgumentOutOfRangeException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6));
        }
        // 10 is the smallest size accepted here, in ResizeColumn and SetRowHeight, and the value
        // ᜈ() clamps to.
        if (width < 10) {
            throw new ArgumentOutOfRangeException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6));
        }
        columnWidths[index] = width;
        ᜯ();
    }

    /// <summary>
    /// Returns the stored entry, which can differ from the measured width given by MeasureColumn.
    /// </summary>
    public int GetStoredColumnWidth(int index) {
        int count = columnWidths.Count;
        if (index < 0 || index >= count) {
            throw new ArgumentOutOfRangeException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 10));
        }
        return (int)columnWidths[index];
    }

    /// <summary>
    /// Changes the measured size of column index by moving everything past the column's key by
    /// delta. Cells, span lines and merged lines are shifted before the column keys because the
    /// shift helpers compare against the old key positions. The grid's ewc() and the first child's
    /// qe object grow by the same delta; columnWidths is not changed.
    /// </summary>
    internal void ResizeColumn(int index, int size) {
        int columns = ColumnCount();
        if (index < 0 || index >= columns) {
            throw new ArgumentOutOfRangeException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2));
        }
        if (size < 10) {
            throw new ArgumentOutOfRangeException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2));
        }
        int columnKey = (int)columnKeys.GetKey(index);
        int currentSize = MeasureColumn(index);
        int delta = size - currentSize;
        // A zero delta means nothing to shift, so the method returns before touching any shape.
        if (delta == 0) {
            return;
        }
        ShiftCellsVertically(columnKey, currentSize, delta);
        ShiftSpanRowsVertically(columnKey, currentSize, delta);
        ShiftMergedCellsVertically(columnKey, delta);
        ShiftColumnKeys(columnKey, delta);
        ᜐ(ewc() + delta);
        RenderContext4 context = vdw().ᜌ()[0] as RenderContext4;
        if (context != null) {
            qe bounds = (object)((ServiceProvider)context).ᜀ(ServiceKey.ᜉ) as qe;
            if (bounds != null) {
                bounds.ᜃ(bounds.ᜀ() + delta);
            }
        }
    }

    /// <summary>
    /// Same scheme as MeasureColumn along rows: the gap to the next row key, with the last row
    /// ending at evy() + ᝀ() of the grid.
    /// </summary>
    public int GetRowHeight(int index) {
        int rows = RowCount();
        if (index < 0 || index >= rows) {
            throw new ArgumentOutOfRangeException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12));
        }
        int start = (int)rowKeys.GetKey(index);
        int end = index == rows - 1 ? evy() + ᝀ() : (int)rowKeys.GetKey(index + 1);
        return end - start;
    }

    /// <summary>
    /// Unlike ResizeColumn there is no early return on a zero delta, so the shift helpers and ᜯ()
    /// run even when the size is unchanged. Row keys are shifted inside ShiftCellsHorizontally, so
    /// there is no separate key step.
    /// </summary>
    public void SetRowHeight(int index, int size) {
        int rows = RowCount();
        if (index < 0 || index >= rows) {
            throw new ArgumentOutOfRangeException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
        }
        if (size < 10) {
            throw new ArgumentOutOfRangeException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
        }
        int rowKey = (int)rowKeys.GetKey(index);
        int currentSize = GetRowHeight(index);
        int delta = size - currentSize;
        ShiftCellsHorizontally(rowKey, currentSize, delta);
        ShiftSpanRowsHorizontally(rowKey, delta);
        ShiftMergedCellsHorizontally(rowKey, currentSize, delta);
        ewb(ᝀ() + delta);
        RenderContext4 context = vdw().ᜌ()[0] as RenderContext4;
        if (context != null) {
            qe bounds = (object)((ServiceProvider)context).ᜀ(ServiceKey.ᜉ) as qe;
            if (bounds != null) {
                bounds.ᜂ(bounds.ᜂ() + delta);
            }
        }
        ᜯ();
    }

    /// <summary>
    /// Appends a column after the last one with the same measured size, by cloning the cells and
    /// lines of the last column. Throws OwnedElementException when no row exists. The id source and
    /// table are fetched once and passed to each cell clone.
    /// </summary>
    public void AddColumn() {
        if (cellRows.Count == 0) {
            throw new OwnedElementException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16));
        }
        isDirty = true;
        sprᤨ counter = euz.edr.ᜨ();
        counter.ᜀ(counter.ᜆ() + 1L);
        afg idSource = euz.edt.ᜁ().ᜄ();
        sprᤶ idTable = euz.ᜟ().ᜨ().ᜂ().ᜎ().ᜁ().ᜁ();
        int lastColumn = columnKeys.Count - 1;
        int lastKey = (int)columnKeys.GetKey(lastColumn);
        // The last column's size is the distance from its key to the grid's far edge, and the new
        // column starts exactly at that edge.
        int size = ᝇ() + ewc() - lastKey;
        int newKey = lastKey + size;
        int rows = RowCount();
        // Keyed by evy(), so a cell that GetCell returns for several rows is cloned only once.
        SortedList lastCells = new SortedList(rows);
        for (int rowIndex = 0; rowIndex < rows; rowIndex++) {
            CellView cell = GetCell(rowIndex, lastColumn);
            lastCells[cell.acdy.evy()] = cell;
        }
        ArrayList newShapes = new ArrayList();
        ArrayList newSpanLines = new ArrayList();
        ArrayList newMergedLines = new ArrayList();
        foreach (DictionaryEntry entry in lastCells) {
            CellView cell = (CellView)entry.Value;
            sprៀ shape = CloneCellShape(cell.acdy, idSource, idTable);
            if (shape != null) {
                newShapes.Add(shape);
                shape.ewa(newKey);
                shape.ᜐ(size);
            }
            // Each cloned cell also takes the last line of the spanRows group at its evy() key,
            // moved to the new column; such a group must exist for every key reached here.
            SortedList group = (SortedList)spanRows[cell.acdy.evy()];
            ConnectorShape3 source = (ConnectorShape3)group.GetByIndex(group.Count - 1);
            ConnectorShape3 copy = CloneLine(source);
            copy.ewa(newKey);
            copy.ᜐ(size);
            newSpanLines.Add(copy);
        }
        // One extra line is cloned from the last entry of the last spanRows group, in addition to
        // those found through the cells.
        SortedList lastGroup = (SortedList)spanRows.GetByIndex(spanRows.Count - 1);
        ConnectorShape3 lastLine = (ConnectorShape3)lastGroup.GetByIndex(lastGroup.Count - 1);
        ConnectorShape3 lastCopy = CloneLine(lastLine);
        lastCopy.ewa(newKey);
        lastCopy.ᜐ(size);
        newSpanLines.Add(lastCopy);
        // The last line of each merged group is cloned to the far edge of the new column, newKey +
        // size.
        foreach (DictionaryEntry entry in mergedCells) {
            SortedList lines = (SortedList)entry.Value;
            ConnectorShape3 line = (ConnectorShape3)lines.GetByIndex(lines.Count - 1);
            ConnectorShape3 copy = CloneLine(line);
            copy.ewa(newKey + size);
            newMergedLines.Add(copy);
        }
        // The new key goes into columnKeys, and the rows receive the new cells under that same
        // key, so columnKeys stays the union of the row keys.
        columnKeys[newKey] = null;
        for (int i = 0; i < newSpanLines.Count; i++) {
            ConnectorShape3 line = (ConnectorShape3)newSpanLines[i];
            int key = line.evy();
            SortedList group = (SortedList)spanRows[key];
            group[newKey] = line;
        }
        for (int i = 0; i < newMergedLines.Count; i++) {
            ConnectorShape3 line = (ConnectorShape3)newMergedLines[i];
            int key = line.evy();
            SortedList group = (SortedList)mergedCells[key];
            group[newKey + size] = line;
        }
        for (int i = 0; i < newShapes.Count; i++) {
            sprៀ shape = (sprៀ)newShapes[i];
            int key = shape.evy();
            CellView cell = new CellView(this, shape);
            // The clone keeps its source's evy(), which is already a row key, so IndexOfKey finds
            // the existing row.
            int rowIndex = rowKeys.IndexOfKey(key);
            SortedList row = (SortedList)cellRows[rowIndex];
            row[newKey] = cell;
        }
        ᜐ(ewc() + size);
        RenderContext4 context = vdw().ᜌ()[0] as RenderContext4;
        if (context != null) {
            qe bounds = (object)((ServiceProvider)context).ᜀ(ServiceKey.ᜉ) as qe;
            if (bounds != null) {
                bounds.ᜃ(bounds.ᜀ() + size);
            }
        }
        // The new column's stored width copies the previous last entry.
        columnWidths.Add(columnWidths[columnWidths.Count - 1]);
        isDirty = false;
        ᜯ();
    }

    /// <summary>
    /// Appends a row after the last one with the same measured size, mirroring AddColumn with the
    /// axes swapped. The cells of the last row are cloned and moved to newKey, the span lines of
    /// the last group are cloned one row further, and merged lines are cloned to close the new row.
    /// </summary>
    public void AddRow() {
        if (cellRows.Count == 0) {
            throw new OwnedElementException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5));
        }
        sprᤨ counter = euz.edr.ᜨ();
        counter.ᜀ(counter.ᜆ() + 1L);
        isDirty = true;
        afg idSource = euz.edt.ᜁ().ᜄ();
        sprᤶ idTable = euz.ᜟ().ᜨ().ᜂ().ᜎ().ᜁ().ᜁ();
        int lastRow = rowKeys.Count - 1;
        int lastKey = (int)rowKeys.GetKey(lastRow);
        int size = evy() + ᝀ() - lastKey;
        int newKey = lastKey + size;
        ConnectorShape3 cornerLine = null;
        int columns = ColumnCount();
        // Keyed by ᝇ(), so a cell that covers several columns of the last row is cloned once.
        SortedList lastCells = new SortedList(columns);
        for (int columnIndex = 0; columnIndex < columns; columnIndex++) {
            CellView cell = GetCell(lastRow, columnIndex);
            lastCells[cell.acdy.ᝇ()] = cell;
            if (columnIndex == columns - 1) {
                // The first line of the ᜊ() list of the last column's cell is kept as cornerLine
                // and cloned separately after the loop.
                cornerLine = (ConnectorShape3)cell.ᜊ().fdc[0];
            }
        }
        ArrayList newShapes = new ArrayList();
        ArrayList newSpanLines = new ArrayList();
        ArrayList newMergedLines = new ArrayList();
        foreach (DictionaryEntry entry in lastCells) {
            CellView cell = (CellView)entry.Value;
            sprៀ shape = CloneCellShape(cell.acdy, idSource, idTable);
            if (shape != null) {
                newShapes.Add(shape);
                shape.evz(newKey);
                shape.ewb(size);
            }
        }
        // For each span line of the last group, the merged groups are searched from last to first
        // for a line at the same ᝇ() key, and every match is cloned into the new row.
        IList mergedGroups = mergedCells.GetValueList();
        SortedList lastSpanGroup = (SortedList)spanRows.GetByIndex(spanRows.Count - 1);
        foreach (DictionaryEntry entry in lastSpanGroup) {
            ConnectorShape3 line = (ConnectorShape3)entry.Value;
            ConnectorShape3 copy = CloneLine(line);
            copy.evz(newKey + size);
            newSpanLines.Add(copy);
            for (int i = mergedGroups.Count - 1; i >= 0; i--) {
                SortedList group = (SortedList)mergedGroups[i];
                ConnectorShape3 match = (ConnectorShape3)group[line.ᝇ()];
                if (match != null) {
                    ConnectorShape3 matchCopy = CloneLine(match);
                    matchCopy.evz(newKey);
                    matchCopy.ewb(size);
                    newMergedLines.Add(matchCopy);
                }
            }
        }
        ConnectorShape3 cornerCopy = CloneLine(cornerLine);
        cornerCopy.evz(newKey);
        cornerCopy.ewb(size);
        newMergedLines.Add(cornerCopy);
        // newKey is larger than every existing row key, so appending the new row list keeps
        // cellRows parallel with rowKeys; its span group sits at newKey + size and its merged
        // group at newKey.
        rowKeys[newKey] = null;
        SortedList newGroup = new SortedList(columnKeys.Count);
        spanRows[newKey + size] = newGroup;
        for (int i = 0; i < newSpanLines.Count; i++) {
            ConnectorShape3 line = (ConnectorShape3)newSpanLines[i];
            newGroup[line.ᝇ()] = line;
        }
        newGroup = new SortedList(columnKeys.Count + 1);
        mergedCells[newKey] = newGroup;
        for (int i = 0; i < newMergedLines.Count; i++) {
            ConnectorShape3 line = (ConnectorShape3)newMergedLines[i];
            newGroup[line.ᝇ()] = line;
        }
        SortedList newRow = new SortedList(columnKeys.Count);
        cellRows.Add(newRow);
        for (int i = 0; i < newShapes.Count; i++) {
            sprៀ shape = (sprៀ)newShapes[i];
            int key = shape.ᝇ();
            CellView cell = new CellView(this, shape);
            newRow[key] = cell;
        }
        // The grid's ᝀ() and the first child's qe object grow by the new row's size.
        ewb(ᝀ() + size);
        RenderContext4 context = vdw().ᜌ()[0] as RenderContext4;
        if (context != null) {
            qe bounds = (object)((ServiceProvider)context).ᜀ(ServiceKey.ᜉ) as qe;
            if (bounds != null) {
                bounds.ᜂ(bounds.ᜂ() + size);
            }
        }
        isDirty = false;
        ᜯ();
    }

    /// <summary>
    /// Throws unless at least two columns exist and index is valid. The first loop sorts each
    /// distinct cell in the column into one removed whole or one that spans into neighbouring
    /// columns and is shortened, and it collects the divider lines to drop or shorten. The later
    /// loops apply this to the rows, the merged groups and the span groups.
    /// </summary>
    public void RemoveColumn(int index) {
        if (ColumnCount() < 2) {
            throw new ArgumentOutOfRangeException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 14));
        }
        if (index < 0) {
            throw new ArgumentOutOfRangeException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 14));
        }
        if (index > ColumnCount() - 1) {
            throw new ArgumentOutOfRangeException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 14));
        }
        isDirty = true;
        int columnKey = (int)columnKeys.GetKey(index);
        int columnSize = MeasureColumn(index);
        SortedList fullCells = new SortedList(rowKeys.Count);
        SortedList partialCells = new SortedList(rowKeys.Count);
        SortedList removedLines = new SortedList(rowKeys.Count + 1);
        SortedList shrunkLines = new SortedList(rowKeys.Count + 1);
        SortedList edgeLines = new SortedList(rowKeys.Count);
        int lastLeft = 0;
        for (int rowIndex = 0; rowIndex < rowKeys.Count; rowIndex++) {
            CellView cell = GetCell(rowIndex, index);
            if (cell == null) {
                continue;
            }
            int left = cell.acdy.evy();
            // A cell covering several rows is returned by GetCell for each of them, so skipping
            // rows whose cell starts at or before the last one seen handles it only once.
            if (rowIndex != 0 && left <= lastLeft) {
                continue;
            }
            lastLeft = left;
            int top = cell.acdy.ᝇ();
            int width = cell.acdy.ᝀ();
            int height = cell.acdy.ewc();
            // A cell is removed whole only when it starts at the column key and its ewc() equals
            // the column size. Example: with a column key of 80 and a size of 40, a cell at 80
            // with ewc() 40 is removed, while a cell at 40 with ewc() 120 is shortened to 80.
            bool spansColumn = columnKey == top && columnSize == height;
            // Only the first row contributes the first line of ᜆ(), so that line is recorded once.
            if (rowIndex == 0) {
                if (spansColumn) {
                    removedLines[left] = cell.ᜆ().fdc[0];
                } else {
                    shrunkLines[left] = cell.ᜆ().fdc[0];
                }
            }
            if (spansColumn) {
                fullCells[left] = cell;
                removedLines[left + width] = cell.ᜉ().fdc[0];
            } else {
                partialCells[left] = cell;
                // For a shortened cell, the first ᜉ() line that crosses or starts at the column
                // key is taken; a line starting there with exactly the column's size is removed,
                // and any other is shortened.
                ArrayList lines = cell.ᜉ().fdc;
                for (int i = 0; i < lines.Count; i++) {
                    ConnectorShape3 line = (ConnectorShape3)lines[i];
                    int lineTop = line.ᝇ();
                    int lineHeight = line.ewc();
                    if (lineTop < columnKey && lineTop + lineHeight > columnKey) {
                        shrunkLines[line.evy()] = line;
                        break;
                    }
                    if (columnKey == lineTop) {
                        if (columnSize != lineHeight) {
                            shrunkLines[line.evy()] = line;
                        } else {
                            removedLines[line.evy()] = line;
                        }
                        break;
                    }
                }
            }
            // The lines collected as edge lines come from ᜃ() for any column but the first and
            // from ᜊ() when column 0 is removed, and only from cells removed whole.
            if (index != 0) {
                if (spansColumn) {
                    ArrayList nextLines = cell.ᜃ().fdc;
                    for (int i = 0; i < nextLines.Count; i++) {
                        ConnectorShape3 line = (ConnectorShape3)nextLines[i];
                        edgeLines[line.evy()] = line;
                    }
                }
            } else if (spansColumn) {
                ArrayList nextLines = cell.ᜊ().fdc;
                for (int i = 0; i < nextLines.Count; i++) {
                    ConnectorShape3 line = (ConnectorShape3)nextLines[i];
                    edgeLines[line.evy()] = line;
                }
            }
        }
        // Rebuilds each row: removed cells vanish, shortened cells lose columnSize from ewc(), and
        // cells past the column move back by columnSize and are re-keyed.
        for (int rowIndex = 0; rowIndex < cellRows.Count; rowIndex++) {
            SortedList row = (SortedList)cellRows[rowIndex];
            SortedList newRow = new SortedList(row.Count);
            int rowKey = (int)rowKeys.GetKey(rowIndex);
            // The lookup uses the row key because fullCells and partialCells are keyed by the
            // cell's evy(), and each cell sits in the row of that key.
            CellView removedCell = (CellView)fullCells[rowKey];
            CellView shrunkCell = (CellView)partialCells[rowKey];
            foreach (DictionaryEntry entry in row) {
                int key = (int)entry.Key;
                CellView cell = (CellView)entry.Value;
                if (ReferenceEquals(cell, removedCell)) {
                    continue;
                }
                int cellHeight = cell.acdy.ewc();
                if (ReferenceEquals(cell, shrunkCell)) {
                    cell.acdy.ᜐ(cellHeight - columnSize);
                } else if (key > columnKey) {
                    key -= columnSize;
                    cell.acdy.ewa(key);
                    cell.acdy.ᜯ();
                }
                newRow[key] = cell;
            }
            cellRows[rowIndex] = newRow;
        }
        // columnKeys is rebuilt before the line groups are handled and before
        // RepairMergedCellsAfterColumnRemoval, which reads the new keys.
        RebuildColumnKeys();
        foreach (DictionaryEntry group in mergedCells) {
            SortedList lines = (SortedList)group.Value;
            SortedList newLines = new SortedList(lines.Count);
            int groupKey = (int)group.Key;
            ConnectorShape3 edgeLine = (ConnectorShape3)edgeLines[groupKey];
            foreach (DictionaryEntry lineEntry in lines) {
                int key = (int)lineEntry.Key;
                ConnectorShape3 line = (ConnectorShape3)lineEntry.Value;
                if (ReferenceEquals(line, edgeLine)) {
                    continue;
                }
                if (key > columnKey) {
                    key -= columnSize;
                    line.ewa(key);
                }
                newLines[key] = line;
            }
            // The group object is refilled in place rather than replaced, because mergedCells is
            // being enumerated and assigning into it would end the enumeration with an
            // InvalidOperationException.
            lines.Clear();
            foreach (DictionaryEntry lineEntry in newLines) {
                lines[lineEntry.Key] = lineEntry.Value;
            }
        }
        foreach (DictionaryEntry group in spanRows) {
            SortedList lines = (SortedList)group.Value;
            SortedList newLines = new SortedList(lines.Count);
            int groupKey = (int)group.Key;
            ConnectorShape3 removedLine = (ConnectorShape3)removedLines[groupKey];
            ConnectorShape3 shrunkLine = (ConnectorShape3)shrunkLines[groupKey];
            foreach (DictionaryEntry lineEntry in lines) {
                int key = (int)lineEntry.Key;
                ConnectorShape3 line = (ConnectorShape3)lineEntry.Value;
                if (ReferenceEquals(line, removedLine)) {
                    continue;
                }
                if (ReferenceEquals(line, shrunkLine)) {
                    line.ᜐ(line.ewc() - columnSize);
                } else if (key > columnKey) {
                    key -= columnSize;
                    line.ewa(key);
                }
                newLines[key] = line;
            }
            lines.Clear();
            foreach (DictionaryEntry lineEntry in newLines) {
                lines[lineEntry.Key] = lineEntry.Value;
            }
        }
        // Runs after all keys are shifted, so the repair measures against the layout after
        // removal.
        RepairMergedCellsAfterColumnRemoval(index);
        ᜐ(ewc() - columnSize);
        RenderContext4 context = vdw().ᜌ()[0] as RenderContext4;
        if (context != null) {
            qe bounds = context.ᜂ();
            if (bounds != null) {
                bounds.ᜃ(bounds.ᜀ() - columnSize);
            }
        }
        // The stored width at index is removed last, after the grid's ewc() and the first child's
        // qe object have shrunk by columnSize.
        columnWidths.RemoveAt(index);
        ᜯ();
        isDirty = false;
    }

    /// <summary>
    /// Throws unless at least two rows exist and index is valid. Follows RemoveColumn with the axes
    /// swapped, except that cells after the removed row change row list and the stored widths of
    /// columns that disappear are dropped.
    /// </summary>
    public void RemoveRow(int index) {
        if (RowCount() < 2) {
            throw new ArgumentOutOfRangeException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6));
        }
        if (index < 0) {
            throw new ArgumentOutOfRangeException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6));
        }
        if (index > RowCount() - 1) {
            throw new ArgumentOutOfRangeException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6));
        }
        isDirty = true;
        int rowKey = (int)rowKeys.GetKey(index);
        int rowSize = GetRowHeight(index);
        SortedList fullCells = new SortedList(columnKeys.Count);
        SortedList partialCells = new SortedList(columnKeys.Count);
        SortedList removedLines = new SortedList(columnKeys.Count + 1);
        SortedList shrunkLines = new SortedList(columnKeys.Count + 1);
        SortedList edgeLines = new SortedList(columnKeys.Count);
        int lastTop = 0;
        for (int columnIndex = 0; columnIndex < columnKeys.Count; columnIndex++) {
            CellView cell = GetCell(index, columnIndex);
            if (cell == null) {
                continue;
            }
            int top = cell.acdy.ᝇ();
            if (columnIndex != 0 && top <= lastTop) {
                continue;
            }
            lastTop = top;
            int left = cell.acdy.evy();
            int width = cell.acdy.ᝀ();
            int height = cell.acdy.ewc();
            // A cell is removed whole only when it starts at the row key and its ᝀ() equals the
            // row size; any other cell crossing the row is narrowed by rowSize.
            bool spansRow = rowKey == left && rowSize == width;
            if (columnIndex == 0) {
                if (spansRow) {
                    removedLines[top] = cell.ᜃ().fdc[0];
                } else {
                    shrunkLines[top] = cell.ᜃ().fdc[0];
                }
            }
            if (spansRow) {
                fullCells[top] = cell;
                removedLines[top + height] = cell.ᜊ().fdc[0];
            } else {
                partialCells[top] = cell;
                ArrayList lines = cell.ᜊ().fdc;
                for (int i = 0; i < lines.Count; i++) {
                    ConnectorShape3 line = (ConnectorShape3)lines[i];
                    int lineLeft = line.evy();
                    int lineWidth = line.ᝀ();
                    if (lineLeft < rowKey && lineLeft + lineWidth > rowKey) {
                        shrunkLines[line.ᝇ()] = line;
                        break;
                    }
                    if (rowKey == lineLeft) {
                        if (rowSize != lineWidth) {
                            shrunkLines[line.ᝇ()] = line;
                        } else {
                            removedLines[line.ᝇ()] = line;
                        }
                        break;
                    }
                }
            }
            if (index != 0) {
                if (spansRow) {
                    ArrayList nextLines = cell.ᜆ().fdc;
                    for (int i = 0; i < nextLines.Count; i++) {
                        ConnectorShape3 line = (ConnectorShape3)nextLines[i];
                        edgeLines[line.ᝇ()] = line;
                    }
                }
            } else if (spansRow) {
                ArrayList nextLines = cell.ᜉ().fdc;
                for (int i = 0; i < nextLines.Count; i++) {
                    ConnectorShape3 line = (ConnectorShape3)nextLines[i];
                    edgeLines[line.ᝇ()] = line;
                }
            }
        }
        // Walks column by column over every row list. A cell past the removed row moves back by
        // rowSize and is placed in the previous row list, so each later cell moves one list back,
        // and lists left empty are dropped by RemoveEmptyRows. rowIndex - 1 is never negative
        // here, since key > rowKey can hold only for a row after index.
        foreach (DictionaryEntry columnEntry in columnKeys) {
            int columnKey = (int)columnEntry.Key;
            CellView removedCell = (CellView)fullCells[columnKey];
            CellView shrunkCell = (CellView)partialCells[columnKey];
            for (int rowIndex = 0; rowIndex < cellRows.Count; rowIndex++) {
                int key = (int)rowKeys.GetKey(rowIndex);
                SortedList row = (SortedList)cellRows[rowIndex];
                CellView cell = (CellView)row[columnKey];
                if (cell == null) {
                    continue;
                }
                if (ReferenceEquals(cell, removedCell)) {
                    row.Remove(columnKey);
                    continue;
                }
                int cellWidth = cell.acdy.ᝀ();
                if (ReferenceEquals(cell, shrunkCell)) {
                    cell.acdy.ewb(cellWidth - rowSize);
                } else if (key > rowKey) {
                    key -= rowSize;
                    cell.acdy.evz(key);
                    cell.acdy.ᜯ();
                    row.Remove(columnKey);
                    SortedList previousRow = (SortedList)cellRows[rowIndex - 1];
                    previousRow[columnKey] = cell;
                }
            }
        }
        // rowKeys is rebuilt from the surviving rows before the line groups are regrouped by their
        // shifted evy().
        RemoveEmptyRows();
        // Line groups are rebuilt rather than updated, because lines moved back by rowSize can
        // land under a different group key.
        SortedList regrouped = new SortedList(spanRows.Count);
        foreach (DictionaryEntry group in spanRows) {
            SortedList lines = (SortedList)group.Value;
            foreach (DictionaryEntry lineEntry in lines) {
                int key = (int)lineEntry.Key;
                ConnectorShape3 line = (ConnectorShape3)lineEntry.Value;
                int lineLeft = line.evy();
                ConnectorShape3 edgeLine = (ConnectorShape3)edgeLines[key];
                if (ReferenceEquals(line, edgeLine)) {
                    continue;
                }
                if (lineLeft > rowKey) {
                    lineLeft -= rowSize;
                    line.evz(lineLeft);
                }
                SortedList target = (SortedList)regrouped[lineLeft];
                if (target == null) {
                    target = new SortedList();
                    regrouped[lineLeft] = target;
                }
                target[key] = line;
            }
        }
        spanRows = regrouped;
        regrouped = new SortedList(mergedCells.Count);
        foreach (DictionaryEntry group in mergedCells) {
            SortedList lines = (SortedList)group.Value;
            foreach (DictionaryEntry lineEntry in lines) {
                int key = (int)lineEntry.Key;
                ConnectorShape3 line = (ConnectorShape3)lineEntry.Value;
                int lineLeft = line.evy();
                ConnectorShape3 removedLine = (ConnectorShape3)removedLines[key];
                ConnectorShape3 shrunkLine = (ConnectorShape3)shrunkLines[key];
                if (ReferenceEquals(line, removedLine)) {
                    continue;
                }
                if (ReferenceEquals(line, shrunkLine)) {
                    line.ewb(line.ᝀ() - rowSize);
                } else if (lineLeft > rowKey) {
                    lineLeft -= rowSize;
                    line.evz(lineLeft);
                }
                SortedList target = (SortedList)regrouped[lineLeft];
                if (target == null) {
                    target = new SortedList();
                    regrouped[lineLeft] = target;
                }
                target[key] = line;
            }
        }
        mergedCells = regrouped;
        // Uses the updated spanRows, so index refers to the group that now sits where the removed
        // row began.
        RepairSpanRowsAfterRowRemoval(index);
        ewb(ᝀ() - rowSize);
        RenderContext4 context = vdw().ᜌ()[0] as RenderContext4;
        if (context != null) {
            qe bounds = context.ᜂ();
            if (bounds != null) {
                bounds.ᜂ(bounds.ᜂ() - rowSize);
            }
        }
        // Compares the column keys before and after the rebuild. A key that no longer appears in
        // any row means its column is gone, and its width entry is removed; walking from the end
        // keeps the earlier indexes valid while removing.
        SortedList previousKeys = (SortedList)columnKeys.Clone();
        RebuildColumnKeys();
        if (previousKeys.Count != columnKeys.Count) {
            IList keys = previousKeys.GetKeyList();
            for (int i = keys.Count - 1; i >= 0; i--) {
                int key = (int)keys[i];
                if (!columnKeys.ContainsKey(key)) {
                    columnWidths.RemoveAt(i);
                }
            }
        }
        ᜯ();
        isDirty = false;
    }

    /// <summary>
    /// MergeVertically uses a count of 1 to tell that merging away the cell at this key also
    /// removes the column.
    /// </summary>
    private int CountRowsWithColumnKey(int columnKey) {
        int count = 0;
        for (int rowIndex = 0; rowIndex < cellRows.Count; rowIndex++) {
            SortedList row = (SortedList)cellRows[rowIndex];
            if (row.ContainsKey(columnKey)) {
                count++;
            }
        }
        return count;
    }

    private void RemoveCell(CellView cell) {
        RemoveCell(cell, false);
    }

    /// <summary>
    /// Removes the cell from the row of its evy() key; with dropEmptyRow, an emptied row list and
    /// its row key are removed together so both collections stay parallel.
    /// </summary>
    private void RemoveCell(CellView cell, bool dropEmptyRow) {
        int rowIndex = rowKeys.IndexOfKey(cell.acdy.evy());
        SortedList row = (SortedList)cellRows[rowIndex];
        row.Remove(cell.acdy.ᝇ());
        if (dropEmptyRow && row.Count == 0) {
            cellRows.RemoveAt(rowIndex);
            rowKeys.Remove(cell.acdy.evy());
        }
    }

    private void RemoveFromSpanRows(ConnectorShape3 line) {
        RemoveFromSpanRows(line, false);
    }

    /// <summary>
    /// Removes the line from the spanRows group at its evy() key and, with dropEmptyGroup, drops
    /// the group once it is empty; that group must exist.
    /// </summary>
    private void RemoveFromSpanRows(ConnectorShape3 line, bool dropEmptyGroup) {
        SortedList group = (SortedList)spanRows[line.evy()];
        group.Remove(line.ᝇ());
        if (dropEmptyGroup && group.Count == 0) {
            spanRows.Remove(line.evy());
        }
    }

    private void RemoveFromMergedCells(ConnectorShape3 line) {
        RemoveFromMergedCells(line, false);
    }

    /// <summary>
    /// Same as the spanRows version, for the mergedCells group at the line's evy() key.
    /// </summary>
    private void RemoveFromMergedCells(ConnectorShape3 line, bool dropEmptyGroup) {
        SortedList group = (SortedList)mergedCells[line.evy()];
        group.Remove(line.ᝇ());
        if (dropEmptyGroup && group.Count == 0) {
            mergedCells.Remove(line.evy());
        }
    }

    /// <summary>
    /// After a column is removed, rebuilds the edge at the old column position. boundaries collects
    /// the evy() extents of cells in the neighbouring columns that end or start exactly at
    /// columnKey. A merged line at columnKey is dropped when its group key is not a boundary, and
    /// otherwise it is stretched to the next boundary.
    /// </summary>
    private void RepairMergedCellsAfterColumnRemoval(int index) {
        SortedList boundaries = new SortedList();
        // When the last column was removed, index equals the new count, so the position becomes
        // the far edge of the new last column.
        int columnKey = index < columnKeys.Count
            ? (int)columnKeys.GetKey(index)
            : (int)columnKeys.GetKey(index - 1) + MeasureColumn(index - 1);
        if (index > 0) {
            for (int rowIndex = 0; rowIndex < cellRows.Count; rowIndex++) {
                sprៀ shape = GetCell(rowIndex, index - 1).acdy;
                if (shape.ᝇ() + shape.ewc() == columnKey) {
                    // The first matching cell adds its start as well as its end, and each later
                    // one adds only its end, so boundaries holds one start followed by the end of
                    // each matching cell.
                    if (boundaries.Count == 0) {
                        boundaries[shape.evy()] = null;
                    }
                    boundaries[shape.evy() + shape.ᝀ()] = null;
                }
            }
        }
        if (index < columnKeys.Count) {
            for (int rowIndex = 0; rowIndex < cellRows.Count; rowIndex++) {
                sprៀ shape = GetCell(rowIndex, index).acdy;
                if (shape.ᝇ() == columnKey) {
                    if (boundaries.Count == 0) {
                        boundaries[shape.evy()] = null;
                    }
                    boundaries[shape.evy() + shape.ᝀ()] = null;
                }
            }
        }
        for (int i = mergedCells.Count - 1; i >= 0; i--) {
            int groupKey = (int)mergedCells.GetKey(i);
            SortedList lines = (SortedList)mergedCells.GetByIndex(i);
            ConnectorShape3 line = (ConnectorShape3)lines[columnKey];
            if (line == null) {
                continue;
            }
            // Example: with boundaries 0, 100, 200 and a line in group 100 at columnKey, position
            // is 1, so 200 - 100 = 100 is passed to ewb; a line in group 50 is removed together
            // with any group it empties.
            int position = boundaries.IndexOfKey(groupKey);
            if (position < 0) {
                RemoveFromMergedCells(line, true);
            } else {
                int next = (int)boundaries.GetKey(position + 1);
                line.ewb(next - groupKey);
            }
        }
    }

    /// <summary>
    /// Row counterpart of the previous method. The span group at index is checked against
    /// boundaries taken from cells in the rows before and after the removed row that end or start
    /// at that group's key. Unmatched lines are removed, and matched ones are extended through ᜐ to
    /// the next boundary.
    /// </summary>
    private void RepairSpanRowsAfterRowRemoval(int index) {
        SortedList boundaries = new SortedList();
        int rowKey = (int)spanRows.GetKey(index);
        if (index > 0) {
            for (int columnIndex = 0; columnIndex < columnKeys.Count; columnIndex++) {
                sprៀ shape = GetCell(index - 1, columnIndex).acdy;
                if (shape.evy() + shape.ᝀ() == rowKey) {
                    if (boundaries.Count == 0) {
                        boundaries[shape.ᝇ()] = null;
                    }
                    boundaries[shape.ᝇ() + shape.ewc()] = null;
                }
            }
        }
        if (index < rowKeys.Count) {
            for (int columnIndex = 0; columnIndex < columnKeys.Count; columnIndex++) {
                sprៀ shape = GetCell(index, columnIndex).acdy;
                if (shape.evy() == rowKey) {
                    if (boundaries.Count == 0) {
                        boundaries[shape.ᝇ()] = null;
                    }
                    boundaries[shape.ᝇ() + shape.ewc()] = null;
                }
            }
        }
        SortedList lines = (SortedList)spanRows.GetByIndex(index);
        for (int i = lines.Count - 1; i >= 0; i--) {
            int key = (int)lines.GetKey(i);
            ConnectorShape3 line = (ConnectorShape3)lines.GetByIndex(i);
            if (line == null) {
                continue;
            }
            int position = boundaries.IndexOfKey(key);
            if (position < 0) {
                RemoveFromSpanRows(line, true);
            } else {
                int next = (int)boundaries.GetKey(position + 1);
                line.ᜐ(next - key);
            }
        }
    }

    /// <summary>
    /// Merges second, which starts where first ends along ᝇ(), into first. The divider between them
    /// is removed from mergedCells, the lines along the outer edges are joined, second's ewc() is
    /// added to first's, and second leaves its row. If second was the only cell with its column
    /// key, that column's width entry is removed and the column keys are rebuilt.
    /// </summary>
    private CellView MergeVertically(CellView first, CellView second) {
        ConnectorShape3 divider = (ConnectorShape3)first.ᜊ().fdc[0];
        RemoveFromMergedCells(divider);
        bool columnRemoved = false;
        int columnKey = second.acdy.ᝇ();
        int columnIndex = columnKeys.IndexOfKey(columnKey);
        if (CountRowsWithColumnKey(columnKey) == 1) {
            columnWidths.RemoveAt(columnIndex);
            columnRemoved = true;
        }
        // The X of first.ᜀ() is used as a row index. In row 0, the first ᜆ() line of second is
        // removed and its ewc() is added to first's. In any other row, for each distinct cell of
        // the row before, the first ᜉ() line starting at or after first's ᝇ() is kept, and every
        // later line starting before second's far edge is added into it and removed.
        int rowIndex = first.ᜀ().X;
        if (rowIndex == 0) {
            ConnectorShape3 removed = (ConnectorShape3)second.ᜆ().fdc[0];
            RemoveFromSpanRows(removed);
            ConnectorShape3 kept = (ConnectorShape3)first.ᜆ().fdc[0];
            kept.ᜐ(kept.ewc() + removed.ewc());
        } else {
            int startColumn = first.ᜀ().Y;
            int endColumn = second.ᜁ().Y;
            int top = first.acdy.ᝇ();
            int bottom = second.acdy.ᝇ() + second.acdy.ewc();
            SortedList neighbours = new SortedList();
            for (int column = startColumn; column <= endColumn; column++) {
                CellView neighbour = GetCell(rowIndex - 1, column);
                neighbours[neighbour.acdy.ᝇ()] = neighbour;
            }
            foreach (DictionaryEntry entry in neighbours) {
                ArrayList lines = ((CellView)entry.Value).ᜉ().fdc;
                ConnectorShape3 kept = null;
                for (int i = 0; i < lines.Count; i++) {
                    if (kept != null) {
                        ConnectorShape3 line = (ConnectorShape3)lines[i];
                        if (line.ᝇ() < bottom) {
                            kept.ᜐ(kept.ewc() + line.ewc());
                            RemoveFromSpanRows(line);
                        }
                    } else if (((ConnectorShape3)lines[i]).ᝇ() >= top) {
                        kept = (ConnectorShape3)lines[i];
                    }
                }
            }
        }
        // Same joining on the other side, with the X of first.ᜁ() compared against the last row
        // and the row after used as neighbours.
        rowIndex = first.ᜁ().X;
        if (rowIndex == RowCount() - 1) {
            ConnectorShape3 removed = (ConnectorShape3)second.ᜉ().fdc[0];
            RemoveFromSpanRows(removed);
            ConnectorShape3 kept = (ConnectorShape3)first.ᜉ().fdc[0];
            kept.ᜐ(kept.ewc() + removed.ewc());
        } else {
            int startColumn = first.ᜀ().Y;
            int endColumn = second.ᜁ().Y;
            int top = first.acdy.ᝇ();
            int bottom = second.acdy.ᝇ() + second.acdy.ewc();
            SortedList neighbours = new SortedList();
            for (int column = startColumn; column <= endColumn; column++) {
                CellView neighbour = GetCell(rowIndex + 1, column);
                neighbours[neighbour.acdy.ᝇ()] = neighbour;
            }
            foreach (DictionaryEntry entry in neighbours) {
                ArrayList lines = ((CellView)entry.Value).ᜆ().fdc;
                ConnectorShape3 kept = null;
                for (int i = 0; i < lines.Count; i++) {
                    if (kept != null) {
                        ConnectorShape3 line = (ConnectorShape3)lines[i];
                        if (line.ᝇ() < bottom) {
                            kept.ᜐ(kept.ewc() + line.ewc());
                            RemoveFromSpanRows(line);
                        }
                    } else if (((ConnectorShape3)lines[i]).ᝇ() >= top) {
                        kept = (ConnectorShape3)lines[i];
                    }
                }
            }
        }
        sprៀ removedShape = second.acdy;
        sprៀ keptShape = first.acdy;
        keptShape.ᜐ(keptShape.ewc() + removedShape.ewc());
        RemoveCell(second);
        if (columnRemoved) {
            RebuildColumnKeys();
        }
        ᜯ();
        return first;
    }

    /// <summary>
    /// Merges second, which starts where first ends along evy(), into first, mirroring
    /// MergeVertically with evy() and ᝀ() in place of ᝇ() and ewc(), and with dropEmptyGroup set on
    /// every line removal. It passes true to RemoveCell, so a row emptied by the merge is removed
    /// with its key; stored widths are not changed.
    /// </summary>
    private CellView MergeHorizontally(CellView first, CellView second) {
        ConnectorShape3 divider = (ConnectorShape3)first.ᜉ().fdc[0];
        RemoveFromSpanRows(divider, true);
        int columnIndex = first.ᜀ().Y;
        if (columnIndex == 0) {
            ConnectorShape3 removed = (ConnectorShape3)second.ᜃ().fdc[0];
            RemoveFromMergedCells(removed, true);
            ConnectorShape3 kept = (ConnectorShape3)first.ᜃ().fdc[0];
            kept.ewb(kept.ᝀ() + removed.ᝀ());
        } else {
            int startRow = first.ᜀ().X;
            int endRow = second.ᜁ().X;
            int left = first.acdy.evy();
            int right = second.acdy.evy() + second.acdy.ᝀ();
            SortedList neighbours = new SortedList();
            for (int row = startRow; row <= endRow; row++) {
                CellView neighbour = GetCell(row, columnIndex - 1);
                neighbours[neighbour.acdy.evy()] = neighbour;
            }
            foreach (DictionaryEntry entry in neighbours) {
                ArrayList lines = ((CellView)entry.Value).ᜊ().fdc;
                ConnectorShape3 kept = null;
                for (int i = 0; i < lines.Count; i++) {
                    if (kept != null) {
                        ConnectorShape3 line = (ConnectorShape3)lines[i];
                        if (line.evy() < right) {
                            kept.ewb(kept.ᝀ() + line.ᝀ());
                            RemoveFromMergedCells(line, true);
                        }
                    } else if (((ConnectorShape3)lines[i]).evy() >= left) {
                        kept = (ConnectorShape3)lines[i];
                    }
                }
            }
        }
        columnIndex = first.ᜁ().Y;
        if (columnIndex == ColumnCount() - 1) {
            ConnectorShape3 removed = (ConnectorShape3)second.ᜊ().fdc[0];
            RemoveFromMergedCells(removed, true);
            ConnectorShape3 kept = (ConnectorShape3)first.ᜊ().fdc[0];
            kept.ewb(kept.ᝀ() + removed.ᝀ());
        } else {
            int startRow = first.ᜀ().X;
            int endRow = second.ᜁ().X;
            int left = first.acdy.evy();
            int right = second.acdy.evy() + second.acdy.ᝀ();
            SortedList neighbours = new SortedList();
            for (int row = startRow; row <= endRow; row++) {
                CellView neighbour = GetCell(row, columnIndex + 1);
                neighbours[neighbour.acdy.evy()] = neighbour;
            }
            foreach (DictionaryEntry entry in neighbours) {
                ArrayList lines = ((CellView)entry.Value).ᜃ().fdc;
                ConnectorShape3 kept = null;
                for (int i = 0; i < lines.Count; i++) {
                    if (kept != null) {
                        ConnectorShape3 line = (ConnectorShape3)lines[i];
                        if (line.evy() < right) {
                            kept.ewb(kept.ᝀ() + line.ᝀ());
                            RemoveFromMergedCells(line, true);
                        }
                    } else if (((ConnectorShape3)lines[i]).evy() >= left) {
                        kept = (ConnectorShape3)lines[i];
                    }
                }
            }
        }
        sprៀ removedShape = second.acdy;
        sprៀ keptShape = first.acdy;
        keptShape.ewb(keptShape.ᝀ() + removedShape.ᝀ());
        RemoveCell(second, true);
        ᜯ();
        return first;
    }

    /// <summary>
    /// Only cells that share one full side and touch are merged, and the one that comes first along
    /// that axis is kept. Example: A with evy() 0, ᝀ() 50, ᝇ() 0, ewc() 100 and B with evy() 0, ᝀ()
    /// 50, ᝇ() 100 merge vertically into A, and passing them as (B, A) also keeps A. The same cell
    /// twice, unequal sides or a gap between them throws MissingElementException.
    /// </summary>
    public CellView MergeCells(CellView first, CellView second) {
        if (ReferenceEquals(first, second)) {
            throw new MissingElementException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 1));
        }
        if (first.acdy.evy() == second.acdy.evy() && first.acdy.ᝀ() == second.acdy.ᝀ()) {
            if (first.acdy.ᝇ() + first.acdy.ewc() == second.acdy.ᝇ()) {
                return MergeVertically(first, second);
            }
            if (second.acdy.ᝇ() + second.acdy.ewc() == first.acdy.ᝇ()) {
                return MergeVertically(second, first);
            }
        }
        if (first.acdy.ᝇ() != second.acdy.ᝇ() || first.acdy.ewc() != second.acdy.ewc()) {
            throw new MissingElementException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 1));
        }
        if (first.acdy.evy() + first.acdy.ᝀ() == second.acdy.evy()) {
            return MergeHorizontally(first, second);
        }
        if (second.acdy.evy() + second.acdy.ᝀ() != first.acdy.evy()) {
            throw new MissingElementException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 1));
        }
        return MergeHorizontally(second, first);
    }

    /// <summary>
    /// Copies a cell by writing its render context into a buffer and reading it back into a new
    /// RenderContext4. The copy gets a fresh id when idSource is given, is added to the children
    /// and to vdv, and is wrapped with a TextShape. Returns null when the source has no context.
    /// </summary>
    internal sprៀ CloneCellShape(sprៀ source, afg idSource, sprᤶ idTable) {
        RenderContext4 original = source.ᜭ();
        if (original == null) {
            return null;
        }
        // The MemoryStream wraps a fixed array and cannot grow, so __n9ba8e90e2376b82eff7294a5()
        // must cover every byte that ᜂ writes.
        byte[] buffer = new byte[original.__n9ba8e90e2376b82eff7294a5()];
        MemoryStream stream = new MemoryStream(buffer);
        BinaryWriter writer = new BinaryWriter(stream);
        original.ᜂ(writer);
        RenderContext4 copy = new RenderContext4();
        // The same stream is rewound so the reader starts at the first byte written.
        stream.Seek(0L, SeekOrigin.Begin);
        BinaryReader reader = new BinaryReader(stream);
        copy.ᜀ(vdw().ᜍ().fcg, reader);
        if (idSource != null) {
            // Advances idSource's counter and asks idTable for an id, which is stored back in
            // idSource and in the copy.
            idSource.ᜂ(idSource.ᜃ() + 1);
            int id = idTable.ᜁ(idSource.ᜀ());
            idSource.ᜁ(id);
            copy.ᜁ().ᜀ(id);
        }
        vdw().ᜌ().Add(copy);
        sprៀ shape = new sprៀ(euz, copy);
        TextShape text = new TextShape(euz, copy);
        text.ParentShape = shape;
        shape.evf = text;
        vdv.ᜂ((ShapeBase4)shape);
        return shape;
    }

    /// <summary>
    /// Same copy procedure as CloneCellShape but for a line. It fetches the id source and table
    /// itself on each call and sets ᜅ(true) on the copy's ᜁ() before registering it with vdv.
    /// </summary>
    internal ConnectorShape3 CloneLine(ConnectorShape3 source) {
        RenderContext4 original = source.ᜭ();
        if (original == null) {
            return null;
        }
        byte[] buffer = new byte[original.__n9ba8e90e2376b82eff7294a5()];
        MemoryStream stream = new MemoryStream(buffer);
        BinaryWriter writer = new BinaryWriter(stream);
        original.ᜂ(writer);
        RenderContext4 copy = new RenderContext4();
        stream.Seek(0L, SeekOrigin.Begin);
        BinaryReader reader = new BinaryReader(stream);
        copy.ᜀ(vdw().ᜍ().fcg, reader);
        afg idSource = euz.edt.ᜁ().ᜄ();
        sprᤶ idTable = euz.ᜟ().ᜨ().ᜂ().ᜎ().ᜁ().ᜁ();
        if (idSource != null) {
            idSource.ᜂ(idSource.ᜃ() + 1);
            int id = idTable.ᜁ(idSource.ᜀ());
            idSource.ᜁ(id);
            copy.ᜁ().ᜀ(id);
        }
        vdw().ᜌ().Add(copy);
        ConnectorShape3 line = new ConnectorShape3(euz, copy);
        line.ᜭ().ᜁ().ᜅ(true);
        vdv.ᜂ((ShapeBase4)line);
        return line;
    }

    internal override int X() {
        return evy();
    }

    /// <summary>
    /// Moves the grid to value along X by shifting every cell and line by the same delta. rowKeys
    /// is rebuilt from the moved cells and line groups are re-keyed by delta, while the row lists
    /// keep their ᝇ() keys.
    /// </summary>
    internal override void SetX(int value) {
        int delta = value - evy();
        rowKeys.Clear();
        for (int rowIndex = 0; rowIndex < cellRows.Count; rowIndex++) {
            foreach (DictionaryEntry entry in (SortedList)cellRows[rowIndex]) {
                sprៀ shape = ((CellView)entry.Value).acdy;
                shape.SetX(shape.X() + delta);
                rowKeys[shape.X()] = null;
            }
        }
        for (int pass = 0; pass < 2; pass++) {
            SortedList source = pass == 0 ? spanRows : mergedCells;
            SortedList result = new SortedList();
            foreach (DictionaryEntry group in source) {
                int key = (int)group.Key + delta;
                SortedList lines = (SortedList)group.Value;
                foreach (DictionaryEntry lineEntry in lines) {
                    ConnectorShape3 line = (ConnectorShape3)lineEntry.Value;
                    line.SetX(line.X() + delta);
                }
                result[key] = lines;
            }
            if (pass == 0) {
                spanRows = result;
            } else {
                mergedCells = result;
            }
        }
        evz(value);
        RenderContext4 context = vdw().ᜌ()[0] as RenderContext4;
        if (context != null) {
            qe bounds = context.ᜂ();
            if (bounds != null) {
                int width = bounds.ᜂ();
                bounds.ᜁ(value);
                bounds.ᜂ(width);
            }
        }
    }

    internal override int Y() {
        return ᝇ();
    }

    /// <summary>
    /// Moves along Y: every cell and line gets the same delta, row lists and line lists are
    /// re-keyed by the new Y(), group keys stay, and columnKeys is rebuilt from the new row keys.
    /// </summary>
    internal override void SetY(int value) {
        int delta = value - ᝇ();
        for (int rowIndex = 0; rowIndex < cellRows.Count; rowIndex++) {
            SortedList newRow = new SortedList();
            foreach (DictionaryEntry entry in (SortedList)cellRows[rowIndex]) {
                CellView cell = (CellView)entry.Value;
                sprៀ shape = cell.acdy;
                shape.SetY(shape.Y() + delta);
                newRow[shape.Y()] = cell;
            }
            cellRows[rowIndex] = newRow;
        }
        for (int pass = 0; pass < 2; pass++) {
            SortedList source = pass == 0 ? spanRows : mergedCells;
            SortedList result = new SortedList();
            foreach (DictionaryEntry group in source) {
                SortedList newLines = new SortedList();
                int key = (int)group.Key;
                SortedList lines = (SortedList)group.Value;
                foreach (DictionaryEntry lineEntry in lines) {
                    ConnectorShape3 line = (ConnectorShape3)lineEntry.Value;
                    line.SetY(line.Y() + delta);
                    newLines[line.Y()] = line;
                }
                result[key] = newLines;
            }
            if (pass == 0) {
                spanRows = result;
            } else {
                mergedCells = result;
            }
        }
        RebuildColumnKeys();
        ewa(value);
        RenderContext4 context = vdw().ᜌ()[0] as RenderContext4;
        if (context != null) {
            qe bounds = context.ᜂ();
            if (bounds != null) {
                int left = bounds.ᜀ();
                bounds.ᜀ(value);
                bounds.ᜃ(left);
            }
        }
    }

    internal override int Width() {
        return ᝀ();
    }

    /// <summary>
    /// Scales row positions to the new width. positions maps each old row key, and the old far
    /// edge, to a new value: left maps to itself, the far edge goes to left + value, and the other
    /// keys scale from left with truncation. Example: left 0 with width 300 scaled to 600 and keys
    /// 0, 100, 200 gives 100 to 200, 200 to 400 and 300 to 600. Every cell and line edge must be
    /// one of these keys, since positions is read by cast without a fallback.
    /// </summary>
    internal override void SetWidth(int value) {
        int oldWidth = ᝀ();
        int left = X();
        float scale = (float)value / (float)oldWidth;
        Hashtable positions = new Hashtable();
        positions[left + oldWidth] = left + value;
        int index = 0;
        foreach (DictionaryEntry entry in rowKeys) {
            int key = (int)entry.Key;
            if (index > 0) {
                positions[key] = left + (int)((key - left) * scale);
            } else {
                positions[left] = left;
            }
            index++;
        }
        rowKeys.Clear();
        for (int rowIndex = 0; rowIndex < cellRows.Count; rowIndex++) {
            foreach (DictionaryEntry entry in (SortedList)cellRows[rowIndex]) {
                sprៀ shape = ((CellView)entry.Value).acdy;
                int shapeLeft = shape.X();
                int shapeWidth = shape.Width();
                shape.ᜑ((int)positions[shapeLeft]);
                shape.SetWidth((int)positions[shapeLeft + shapeWidth] - shape.X());
                rowKeys[shape.X()] = null;
            }
        }
        for (int pass = 0; pass < 2; pass++) {
            SortedList source = pass == 0 ? spanRows : mergedCells;
            SortedList result = new SortedList();
            foreach (DictionaryEntry group in source) {
                int key = (int)positions[group.Key];
                SortedList lines = (SortedList)group.Value;
                foreach (DictionaryEntry lineEntry in lines) {
                    ConnectorShape3 line = (ConnectorShape3)lineEntry.Value;
                    int lineLeft = line.X();
                    int lineWidth = line.Width();
                    line.ᜑ((int)positions[lineLeft]);
                    // Lines with a ᝀ() of zero only move, and their zero extent is kept.
                    if (lineWidth != 0) {
                        ((ShapeBase4)line).SetWidth((int)positions[lineLeft + lineWidth] - line.X());
                    }
                }
                result[key] = lines;
            }
            if (pass == 0) {
                spanRows = result;
            } else {
                mergedCells = result;
            }
        }
        ewb(value);
        RenderContext4 context = vdw().ᜌ()[0] as RenderContext4;
        if (context != null) {
            qe bounds = context.ᜂ();
            if (bounds != null) {
                bounds.ᜂ(value);
            }
        }
    }

    internal override int Height() {
        return ewc();
    }

    /// <summary>
    /// Spreads the change in height over columnWidths by the same ratio, truncating each column and
    /// letting the last one absorb the remainder. Example: growing from 200 to 300 with widths 80
    /// and 120 gives a scale of 1.5, so the first grows by 40 to 120 and the last takes the other
    /// 60 to 180. Growth reads measured widths through GetColumnWidth, which refits first, while
    /// shrinking reads the stored entries; an equal height changes nothing.
    /// </summary>
    internal override void SetHeight(int value) {
        int oldHeight = ewc();
        int columns = ColumnCount();
        float scale = (float)value / (float)oldHeight;
        if (value > oldHeight) {
            int remaining = value - oldHeight;
            for (int i = 0; i < columns - 1; i++) {
                int width = GetColumnWidth(i);
                int growth = (int)(scale * width - width);
                remaining -= growth;
                columnWidths[i] = width + growth;
            }
            columnWidths[columns - 1] = GetColumnWidth(columns - 1) + remaining;
            ᜯ();
            return;
        }
        if (value >= oldHeight) {
            return;
        }
        int excess = oldHeight - value;
        for (int i = 0; i < columns - 1; i++) {
            int width = (int)columnWidths[i];
            int shrink = (int)(width - scale * width);
            excess -= shrink;
            columnWidths[i] = width - shrink;
        }
        columnWidths[columns - 1] = (int)columnWidths[columns - 1] - excess;
        ᜯ();
    }

    /// <summary>
    /// The grid reports a thickness of 0 and is neither locked nor hidden; each of the three
    /// setters throws MissingElementException.
    /// </summary>
    public override int Thickness() {
        return 0;
    }

    public override void SetThickness(int value) {
        throw new MissingElementException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 14));
    }

    public override bool IsLocked() {
        return false;
    }

    public override void SetLocked(bool value) {
        throw new MissingElementException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7));
    }

    public override bool IsHidden() {
        return false;
    }

    public override void SetHidden(bool value) {
        throw new MissingElementException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
    }

    /// <summary>
    /// Applies one border style to every line in both groups: a positive width enables the line
    /// theme with that width and colour, and zero or less disables it. Because the test is written
    /// as !(width &lt;= 0), a NaN width takes the enabling branch.
    /// </summary>
    public virtual void SetBorders(double width, Color color) {
        for (int pass = 0; pass < 2; pass++) {
            SortedList source = pass == 0 ? spanRows : mergedCells;
            foreach (DictionaryEntry group in source) {
                SortedList lines = (SortedList)group.Value;
                foreach (DictionaryEntry lineEntry in lines) {
                    ConnectorShape3 line = (ConnectorShape3)lineEntry.Value;
                    if (!(width <= 0d)) {
                        LineTheme theme = line.ᜢ();
                        theme.ᜁ(true);
                        theme.ᜀ(width);
                        theme.ᜀ(color);
                    } else {
                        line.ᜢ().ᜁ(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes the grid back to its children after the base call. It stores columnWidths under
    /// ColumnWidthsKey in element 0, creating that entry when missing. It then drops every child
    /// after element 0, clears vdv, and re-adds cells row by row, then span lines, then merged
    /// lines, so the resulting child order follows the indexes.
    /// </summary>
    internal override void ᜀ(pw writer) {
        base.ᜀ(writer);
        ServiceProvider provider = vdw().ᜌ()[0] as ServiceProvider;
        if (provider != null) {
            sprᷣ widths = (object)provider.ᜀ(ColumnWidthsKey) as sprᷣ;
            if (widths == null) {
                widths = new sprᷣ((object)ᝉ().ᜀ());
                provider.ᜌ().Add(widths);
            }
            widths.ᜀ((int[])columnWidths.ToArray(typeof(int)));
        }
        vdw().ᜌ().RemoveRange(1, vdw().ᜌ().Count - 1);
        vdv.ᜃ();
        for (int rowIndex = 0; rowIndex < cellRows.Count; rowIndex++) {
            foreach (DictionaryEntry entry in (SortedList)cellRows[rowIndex]) {
                CellView cell = (CellView)entry.Value;
                vdv.ᜂ((ShapeBase4)cell.acdy);
                vdw().ᜌ().Add(cell.acdy.ᜭ());
            }
        }
        foreach (DictionaryEntry group in spanRows) {
            foreach (DictionaryEntry lineEntry in (SortedList)group.Value) {
                ConnectorShape3 line = (ConnectorShape3)lineEntry.Value;
                vdv.ᜂ((ShapeBase4)line);
                vdw().ᜌ().Add(line.ᜭ());
            }
        }
        foreach (DictionaryEntry group in mergedCells) {
            foreach (DictionaryEntry lineEntry in (SortedList)group.Value) {
                ConnectorShape3 line = (ConnectorShape3)lineEntry.Value;
                vdv.ᜂ((ShapeBase4)line);
                vdw().ᜌ().Add(line.ᜭ());
            }
        }
    }

    /// <summary>
    /// Refits columns to text, skipped while isDirty is set or when the stamp of grid and cell text
    /// matches the one stored after the last refit. Cells are grouped by far edge Y() + Height(),
    /// and all start positions are collected in tops. While walking the edges in order, column
    /// advances to the column that edge ends in, and each cell's span is found by walking start
    /// back to its first column.
    /// </summary>
    internal override void ᜈ() {
        if (isDirty) {
            return;
        }
        if (eve == ComputeContentStamp()) {
            return;
        }
        isDirty = true;
        int columns = ColumnCount();
        SortedList cellsByBottom = new SortedList();
        SortedList tops = new SortedList();
        int[] widths = (int[])columnWidths.ToArray(typeof(int));
        for (int rowIndex = 0; rowIndex < cellRows.Count; rowIndex++) {
            foreach (DictionaryEntry entry in (SortedList)cellRows[rowIndex]) {
                CellView cell = (CellView)entry.Value;
                int position = cell.acdy.Y();
                tops[position] = 1;
                position += cell.acdy.Height();
                ArrayList group = (ArrayList)cellsByBottom[position];
                if (group == null) {
                    cellsByBottom[position] = group = new ArrayList();
                }
                group.Add(cell);
            }
        }
        int column = 0;
        foreach (DictionaryEntry entry in cellsByBottom) {
            while (column < columns - 1 && (int)entry.Key > (int)tops.GetKey(column + 1)) {
                column++;
            }
            foreach (CellView cell in (ArrayList)entry.Value) {
                int start = column;
                while (start > 0 && cell.acdy.Y() < (int)tops.GetKey(start)) {
                    start--;
                }
                // If the spanned stored widths sum to less than the preferred text height, the
                // whole shortfall goes to the last spanned column. Example: widths 50 and 50 with
                // a cell across both that needs 130 give available = 100, so the second width
                // becomes 80.
                int available = 0;
                for (int i = start; i <= column; i++) {
                    available += widths[i];
                }
                int required = 0;
                if (cell.ᜅ() != null) {
                    SizeF size = cell.ᜅ().PreferredSize();
                    required = (int)size.Height;
                }
                if (available < required) {
                    widths[column] += required - available;
                }
            }
        }
        // Widths are clamped to 10, the smallest size ResizeColumn accepts, and are applied column
        // by column; columnWidths itself is not changed here, since widths is a separate array.
        for (int i = 0; i < columns; i++) {
            if (widths[i] < 10) {
                widths[i] = 10;
            }
            ResizeColumn(i, widths[i]);
        }
        isDirty = false;
        // The stamp is stored after the resize, so later calls return early until the grid's evd
        // or any cell text's evd changes.
        eve = ComputeContentStamp();
    }

    /// <summary>
    /// Sums the grid's evd with each cell text's evd; uint addition wraps on overflow in the
    /// default unchecked context, so the stamp is only good for an equality check.
    /// </summary>
    internal uint ComputeContentStamp() {
        uint stamp = evd;
        for (int rowIndex = 0; rowIndex < cellRows.Count; rowIndex++) {
            SortedList row = (SortedList)cellRows[rowIndex];
            foreach (DictionaryEntry entry in row) {
                CellView cell = (CellView)entry.Value;
                TextShape text = cell.ᜅ();
                if (text != null) {
                    stamp += text.evd;
                }
            }
        }
        return stamp;
    }

    /// <summary>
    /// Stored inverted in vdv.maf: true here means maf is false.
    /// </summary>
    internal bool AutoLayout {
        get {
            return !vdv.maf;
        }
        set {
            vdv.maf = !value;
        }
    }

    /// <summary>
    /// Applies a size change of delta to the column that starts at position and has the given size.
    /// Cells starting past it move by delta, a cell starting at it with ewc() at least size grows,
    /// and a cell starting before it and reaching past it grows. Example: with position 100, size
    /// 50 and delta 20, a cell at 100 with 50 becomes 70, one at 60 with 80 becomes 100, and one at
    /// 150 moves to 170.
    /// </summary>
    private void ShiftCellsVertically(int position, int size, int delta) {
        for (int rowIndex = 0; rowIndex < cellRows.Count; rowIndex++) {
            SortedList row = (SortedList)cellRows[rowIndex];
            SortedList newRow = new SortedList(row.Count);
            foreach (DictionaryEntry entry in row) {
                int key = (int)entry.Key;
                CellView cell = (CellView)entry.Value;
                int height = cell.acdy.ewc();
                if (key > position) {
                    key += delta;
                    cell.acdy.ewa(key);
                } else if (key == position && height >= size) {
                    cell.acdy.ᜐ(height + delta);
                } else if (key < position && key + height > position) {
                    cell.acdy.ᜐ(height + delta);
                }
                newRow[key] = cell;
            }
            cellRows[rowIndex] = newRow;
        }
    }

    /// <summary>
    /// Row counterpart of the previous method: cells in rows whose key is past position move by
    /// delta, cells of the row at position that are at least size wide grow, as do cells of earlier
    /// rows that reach past it, and rowKeys is rebuilt with the later keys shifted.
    /// </summary>
    private void ShiftCellsHorizontally(int position, int size, int delta) {
        SortedList newKeys = new SortedList(rowKeys.Count);
        for (int rowIndex = 0; rowIndex < cellRows.Count; rowIndex++) {
            int key = (int)rowKeys.GetKey(rowIndex);
            SortedList row = (SortedList)cellRows[rowIndex];
            foreach (DictionaryEntry entry in row) {
                CellView cell = (CellView)entry.Value;
                int width = cell.acdy.ᝀ();
                if (key > position) {
                    cell.acdy.evz(key + delta);
                } else if (key == position && width >= size) {
                    cell.acdy.ewb(width + delta);
                } else if (key < position && key + width > position) {
                    cell.acdy.ewb(width + delta);
                }
            }
            newKeys[key > position ? key + delta : key] = null;
        }
        rowKeys = newKeys;
    }

    /// <summary>
    /// Span lines follow the same rules as cells along ᝇ(): lines covering the column grow, and
    /// later ones move and are re-keyed.
    /// </summary>
    private void ShiftSpanRowsVertically(int position, int size, int delta) {
        SortedList result = new SortedList(spanRows.Count);
        foreach (DictionaryEntry group in spanRows) {
            int groupKey = (int)group.Key;
            SortedList lines = (SortedList)group.Value;
            SortedList newLines = new SortedList(lines.Count);
            foreach (DictionaryEntry lineEntry in lines) {
                int key = (int)lineEntry.Key;
                ConnectorShape3 line = (ConnectorShape3)lineEntry.Value;
                int height = line.ewc();
                if (key == position && height >= size) {
                    line.ᜐ(height + delta);
                } else if (key < position && key + height > position) {
                    line.ᜐ(height + delta);
                } else if (key > position) {
                    key += delta;
                    line.ewa(key);
                }
                newLines[key] = line;
            }
            result[groupKey] = newLines;
        }
        spanRows = result;
    }

    /// <summary>
    /// Merged lines only move: any line past position is shifted by delta and re-keyed. The result
    /// starts as a copy of mergedCells, and every group is then replaced by its rebuilt list.
    /// </summary>
    private void ShiftMergedCellsVertically(int position, int delta) {
        SortedList result = new SortedList((IDictionary)mergedCells);
        foreach (DictionaryEntry group in mergedCells) {
            int groupKey = (int)group.Key;
            SortedList lines = (SortedList)group.Value;
            SortedList newLines = new SortedList(lines.Count);
            foreach (DictionaryEntry lineEntry in lines) {
                int key = (int)lineEntry.Key;
                ConnectorShape3 line = (ConnectorShape3)lineEntry.Value;
                if (key > position) {
                    key += delta;
                    line.ewa(key);
                }
                newLines[key] = line;
            }
            result[groupKey] = newLines;
        }
        mergedCells = result;
    }

    /// <summary>
    /// Whole span groups past position move by delta together with their group key, and groups at
    /// or before it stay unchanged.
    /// </summary>
    private void ShiftSpanRowsHorizontally(int position, int delta) {
        SortedList result = new SortedList(spanRows.Count);
        foreach (DictionaryEntry group in spanRows) {
            int key = (int)group.Key;
            SortedList lines = (SortedList)group.Value;
            if (key > position) {
                foreach (DictionaryEntry lineEntry in lines) {
                    ConnectorShape3 line = (ConnectorShape3)lineEntry.Value;
                    line.evz(key + delta);
                }
                result[key + delta] = lines;
            } else {
                result[key] = lines;
            }
        }
        spanRows = result;
    }

    /// <summary>
    /// Merged lines follow the cell rules along evy(): groups past position move, lines in the
    /// group at position that are at least size wide grow, and so do lines of earlier groups that
    /// reach past it.
    /// </summary>
    private void ShiftMergedCellsHorizontally(int position, int size, int delta) {
        SortedList result = new SortedList(mergedCells.Count);
        foreach (DictionaryEntry group in mergedCells) {
            int key = (int)group.Key;
            SortedList lines = (SortedList)group.Value;
            foreach (DictionaryEntry lineEntry in lines) {
                ConnectorShape3 line = (ConnectorShape3)lineEntry.Value;
                int width = line.ᝀ();
                if (key > position) {
                    line.evz(key + delta);
                } else if (key == position && width >= size) {
                    line.ewb(width + delta);
                } else if (key < position && key + width > position) {
                    line.ewb(width + delta);
                }
            }
            result[key > position ? key + delta : key] = lines;
        }
        mergedCells = result;
    }

    static TableGrid() {
        EmptyBytes = new byte[] { };
    }
}
