/*
 * Builds cache records in a workbook from the renderer's context and its prepared field lists.
 * WriteCache and WritePartialCache run the same preparation steps (ranges, attn, BuildRoots,
 * InitializeStorage, ComputeLayout), and WriteCache then calls WriteCacheFields. WriteCacheFields
 * reuses or adds records in workbook.rpz() and fills each with references from BuildReference, a
 * caption, labels joined from footer cells and values evaluated from atro. WriteFullCache first
 * indexes styled cells and resets cell styles, then runs the preparation, rendering and loading
 * steps, and finally sets context.IsBusy.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRenderer
{
    /// <summary>
    /// Counts footer entries from index 0 up to Count - 2 in which qof or qpq is false, and returns
    /// the index of the entry that takes the count past limit. For example, with limit 2 and the
    /// first three entries counted, it returns 2. If the count never exceeds limit it returns Count
    /// - 1, which is -1 when there are no footers. The last entry is never tested.
    /// </summary>
    private int ComputeRowExtent(int limit)
    {
        int visibleCount = 0;
        int index = 0;
        while (index < context.Footers().aqtq() - 1)
        {
            if (!context.Footers().aqtp(index).qof() || !context.Footers().aqtp(index).qpq())
            {
                visibleCount++;
                if (visibleCount > limit)
                {
                    return index;
                }
            }
            index++;
        }
        return context.Footers().aqtq() - 1;
    }

    /// <summary>
    /// Maps each listed kind to a distinct single-bit value, so results can be OR-ed together; the
    /// order is not monotonic (const_4 gives 256, const_5 gives 16). Any kind not listed keeps the
    /// default of 1.
    /// </summary>
    private ushort ToStyleMask(CellKind4 kind)
    {
        ushort mask = 1;
        switch (kind)
        {
            case CellKind4.const_1:
                mask = 2;
                break;
            case CellKind4.const_2:
                mask = 4;
                break;
            case CellKind4.const_3:
                mask = 8;
                break;
            case CellKind4.const_4:
                mask = 256;
                break;
            case CellKind4.const_5:
                mask = 16;
                break;
            case CellKind4.const_6:
                mask = 32;
                break;
            case CellKind4.const_7:
                mask = 64;
                break;
            case CellKind4.const_8:
                mask = 128;
                break;
            case CellKind4.const_9:
                mask = 512;
                break;
            case CellKind4.const_10:
                mask = 1024;
                break;
            case CellKind4.const_11:
                mask = 2048;
                break;
            case CellKind4.const_12:
                mask = 4096;
                break;
        }
        return mask;
    }

    internal void WriteCache(WorkbookContext2 workbook, string sheetName)
    {
        // Does nothing when the link has no amej, so no preparation step runs.
        if (context.Link.amej == null)
        {
            return;
        }
        // Unlike WritePartialCache, which takes ranges from atrx, this takes them from
        // BuildIndexPairs(-1).
        this.Ranges = this.BuildIndexPairs(-1);
        this.attn();
        this.BuildRoots();
        this.InitializeStorage();
        this.ComputeLayout();
        this.WriteCacheFields(workbook, sheetName);
    }

    internal void WriteCacheFields(WorkbookContext2 workbook, string sheetName)
    {
        // Passed with an empty string to RecordTableEnumerator.b to get the text placed between
        // joined parts.
        int separatorKey = 16;
        // A special layout applies when headers or footers are empty; otherwise control falls
        // through to the per-field loop below.
        if (context.Headers().aqtq() == 0 || context.Footers().aqtq() == 0)
        {
            if (context.Groups().aqtq() == 0)
            {
                // With no groups either, every record is cleared and nothing is written.
                workbook.rpz().Clear();
                return;
            }
            if (context.Headers().aqtq() == 0)
            {
                if (context.Footers().aqtq() == 0)
                {
                    // When more than one record exists, aksx is called with 1 and Count - 1, the
                    // range after the first record. Record 0 is then reused or created.
                    if (workbook.rpz().Count > 1)
                    {
                        workbook.rpz().aksx(1, workbook.rpz().Count - 1);
                    }
                    CellBounds spanBounds = context.Span();
                    // Left and aeer fill the first and last row arguments, and aees and Bottom
                    // fill the column arguments.
                    string spanReference = this.BuildReference(true, sheetName, spanBounds.Left, spanBounds.aees, spanBounds.aeer, spanBounds.Bottom);
                    CellRecord3 spanRecord;
                    // Reuses record 0 and replaces its reference through aukg. With no records,
                    // aksx adds one from the reference, and index 0 is read back.
                    if (workbook.rpz().Count >= 1)
                    {
                        spanRecord = workbook.rpz().aksv(0);
                        spanRecord.aukg(spanReference);
                    }
                    else
                    {
                        workbook.rpz().aksx(spanReference, true);
                        spanRecord = workbook.rpz().aksv(0);
                    }
                    // Both references use the line just before Left (Left - 1). The first spans
                    // aees to Bottom; the second passes isRange false and so names only its first
                    // cell.
                    spanRecord.aujk(this.BuildReference(true, sheetName, spanBounds.Left - 1, spanBounds.aees, spanBounds.Left - 1, spanBounds.Bottom));
                    spanRecord.auka(this.BuildReference(false, sheetName, spanBounds.Left - 1, spanBounds.aees, spanBounds.Left - 1, spanBounds.Bottom));
                    return;
                }

                // From here headers are empty but footers exist, so labels and values come from
                // footer data.
                if (workbook.rpz().Count > 1)
                {
                    workbook.rpz().aksx(1, workbook.rpz().Count - 1);
                }
                CellBounds bounds = context.Span();
                CellBounds hiddenBounds = context.gcx();
                string reference = this.BuildReference(true, sheetName, bounds.Left, bounds.aees, bounds.aeer, bounds.Bottom);
                CellRecord3 record;
                if (workbook.rpz().Count >= 1)
                {
                    record = workbook.rpz().aksv(0);
                    record.aukg(reference);
                }
                else
                {
                    workbook.rpz().aksx(reference, true);
                    record = workbook.rpz().aksv(0);
                }
                // Mixes the span's Left and aeer with the hidden area's aees and Bottom.
                record.aujk(this.BuildReference(true, sheetName, bounds.Left, hiddenBounds.aees, bounds.aeer, hiddenBounds.Bottom));
                record.auka(this.BuildReference(false, sheetName, bounds.Left - 1, bounds.aees, bounds.Left - 1, bounds.Bottom));
                ArrayList parts = new ArrayList();
                ArrayList footerLabels = new ArrayList();
                ArrayList footerValues = new ArrayList();
                for (int columnIndex = 0; columnIndex < context.ColumnIndexes.Count; columnIndex++)
                {
                    CacheField columnField = new CacheField((int[])context.ColumnIndexes[columnIndex]);
                    // Column fields are skipped when juq or jur is true or their kind is const_13.
                    if (columnField.juq() || columnField.jur() || columnField.juk == CellKind4.const_13)
                    {
                        continue;
                    }
                    for (int position = columnField.juj; position < columnField.jum; position++)
                    {
                        // Reads the footer at each position from juj up to jum - 1 and picks the
                        // item jun[position] from it.
                        CellReference2 cell = context.Footers().aqtp(position).qnm().qmp(columnField.jun[position]);
                        if (cell.ogh() == null)
                        {
                            continue;
                        }
                        parts.Add(cell.ogh().ToString());
                        // The test uses juj, the field's start, and not position. A label is
                        // flushed only when the field starts at the last footer row. Otherwise
                        // each value is followed by a separator and stays in parts, which carries
                        // into later fields.
                        if (columnField.juj + 1 != context.Footers().aqtq())
                        {
                            parts.Add(RecordTableEnumerator.b(string.Empty, separatorKey));
                        }
                        else
                        {
                            // JoinStrings reverses the order in which parts were added.
                            footerLabels.Add(this.JoinStrings(parts));
                            parts = new ArrayList();
                        }
                    }
                }
                record.aukj().__n5feceb66ffc86f38d952786c(footerLabels);
                for (int valueIndex = 0; valueIndex < atro.Count; valueIndex++)
                {
                    CacheField valueField = (CacheField)atro[valueIndex];
                    // Only value fields whose jum equals the footer count are used; kinds const_14
                    // and const_13 are skipped.
                    if (valueField.juk == CellKind4.const_14 || valueField.jum != context.Footers().aqtq() || valueField.juk == CellKind4.const_13)
                    {
                        continue;
                    }
                    CellEntry3 entry = this.ResolveCell(valueField, null);
                    // ResolveCell gets no row field here. Matches are selected against footers,
                    // with the flag set when mode is const_1, and are computed even when the entry
                    // turns out to be null.
                    ArrayList matches = this.SelectMatches(valueField.jul, valueField, mode == ContentKind2.const_1, context.Footers());
                    if (entry == null)
                    {
                        continue;
                    }
                    // Evaluated with field index 0 and no row field, then unwrapped before it is
                    // stored.
                    object value = this.EvaluateNode(null, null, matches, true, entry, 0, null);
                    value = this.UnwrapValue(value);
                    footerValues.Add(value);
                }
                record.aukh().__n5feceb66ffc86f38d952786c(footerValues);
                return;
            }
        }

        CellBounds hidden = context.gcx();
        CellBounds span = context.Span();
        CellBounds fixedArea = context.gcw();
        ArrayList fields = context.ColumnFields;
        // Advances only when a record is written, so skipped fields leave no gap and records are
        // reused by position from 0.
        int recordIndex = 0;
        for (int fieldIndex = 0; fieldIndex < fields.Count; fieldIndex++)
        {
            ArrayList values = new ArrayList();
            int[] indexes = (int[])fields[fieldIndex];
            CacheField rowFieldSet = new CacheField(indexes);
            // Uses raw entries of the index array: a field is written only when indexes[2] is
            // positive and indexes[1] is zero.
            if (indexes[2] <= 0 || indexes[1] != 0)
            {
                continue;
            }
            // Each field gets one column at aees + fieldIndex. For example, aees 3 and fieldIndex
            // 2 put both ends at column 5.
            string fieldReference = this.BuildReference(true, sheetName, span.Left, span.aees + fieldIndex, span.aeer, span.aees + fieldIndex);
            CellRecord3 fieldRecord;
            if (recordIndex < workbook.rpz().Count)
            {
                fieldRecord = workbook.rpz().aksv(recordIndex);
                fieldRecord.aukg(fieldReference);
            }
            else
            {
                workbook.rpz().aksx(fieldReference, true);
                fieldRecord = workbook.rpz().aksv(recordIndex);
            }
            // The hidden range starts at hidden.Left when there are no footers, or when the only
            // header has qnj -2. Otherwise it starts one further, at hidden.Left + 1.
            if (context.Footers().aqtq() == 0 || (context.Headers().aqtq() == 1 && context.Headers().aqtp(0).qnj == -2))
            {
                fieldRecord.aujk(this.BuildReference(true, sheetName, hidden.Left, hidden.aees, hidden.aeer, hidden.Bottom));
            }
            else
            {
                fieldRecord.aujk(this.BuildReference(true, sheetName, hidden.Left + 1, hidden.aees, hidden.aeer, hidden.Bottom));
            }
            fieldRecord.auka(this.BuildReference(true, sheetName, fixedArea.Left, fixedArea.aees + fieldIndex, fixedArea.aeer, fixedArea.aees + fieldIndex));
            StringBuilder caption = new StringBuilder();
            // Joins header values for positions 0 to jum - 1 with separators, leaving none after
            // the last position. A header cell without a value adds its parent group's qok text,
            // with no separator, but only when the parent's qnj is within the group count.
            for (int position = 0; position < rowFieldSet.jum; position++)
            {
                CellReference2 headerCell = context.Headers().aqtp(position).qnm().qmp(rowFieldSet.jun[position]);
                if (headerCell.ogh() != null)
                {
                    caption.Append(headerCell.ogh().ToString());
                    if (rowFieldSet.jum > 0 && position != rowFieldSet.jum - 1)
                    {
                        caption.Append(RecordTableEnumerator.b(string.Empty, separatorKey));
                    }
                }
                else if (headerCell.Parent != null && headerCell.Parent.qnj < context.Groups().aqtq())
                {
                    caption.Append(context.Groups().aqtp(headerCell.Parent.qnj).qok());
                }
            }
            fieldRecord.auim = caption.ToString();
            ArrayList labelParts = new ArrayList();
            ArrayList labels = new ArrayList();
            // This label pass repeats the footer logic of the header-less branch. It does not
            // depend on fieldIndex, so every record gets the same labels.
            for (int columnIndex = 0; columnIndex < context.ColumnIndexes.Count; columnIndex++)
            {
                CacheField columnField = new CacheField((int[])context.ColumnIndexes[columnIndex]);
                if (columnField.juq() || columnField.jur() || columnField.juk == CellKind4.const_13)
                {
                    continue;
                }
                for (int position = columnField.juj; position < columnField.jum; position++)
                {
                    CellReference2 footerCell = context.Footers().aqtp(position).qnm().qmp(columnField.jun[position]);
                    if (footerCell.ogh() == null)
                    {
                        continue;
                    }
                    labelParts.Add(footerCell.ogh().ToString());
                    if (columnField.juj + 1 != context.Footers().aqtq())
                    {
                        labelParts.Add(RecordTableEnumerator.b(string.Empty, separatorKey));
                    }
                    else
                    {
                        labels.Add(this.JoinStrings(labelParts));
                        labelParts = new ArrayList();
                    }
                }
            }
            fieldRecord.aukj().__n5feceb66ffc86f38d952786c(labels);
            for (int valueIndex = 0; valueIndex < atro.Count; valueIndex++)
            {
                CacheField valueField = (CacheField)atro[valueIndex];
                if (valueField.juk == CellKind4.const_14 || valueField.jum != context.Footers().aqtq() || valueField.juk == CellKind4.const_13)
                {
                    continue;
                }
                // atrp is indexed by fieldIndex, so it needs an entry for every field that reaches
                // this point.
                CacheField rowField = (CacheField)atrp[fieldIndex];
                CellEntry3 entry = this.ResolveCell(valueField, rowField);
                // Unlike the footer-only branch, matches are selected against headers, with the
                // flag set when mode is const_2.
                ArrayList matches = this.SelectMatches(valueField.jul, rowField, mode == ContentKind2.const_2, context.Headers());
                if (entry == null)
                {
                    continue;
                }
                object value = this.EvaluateNode(null, null, matches, true, entry, fieldIndex, rowField);
                value = this.UnwrapValue(value);
                values.Add(value);
            }
            fieldRecord.aukh().__n5feceb66ffc86f38d952786c(values);
            recordIndex++;
        }
    }

    /// <summary>
    /// Appends the parts from last to first. For example, ["A", sep, "B"] becomes "B" + sep + "A",
    /// and an empty list gives an empty string.
    /// </summary>
    private string JoinStrings(ArrayList parts)
    {
        StringBuilder builder = new StringBuilder();
        for (int index = parts.Count - 1; index >= 0; index--)
        {
            builder.Append((string)parts[index]);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Produces "=" + sheetName + "!" + the first cell, and, when isRange is true, ":" + the last
    /// cell, with both cells formatted by DateConverter.avgo. The sheet name is inserted exactly as
    /// given.
    /// </summary>
    private string BuildReference(bool isRange, string sheetName, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append('=');
        builder.Append(sheetName);
        builder.Append('!');
        builder.Append(DateConverter.avgo(firstRow, firstColumn));
        if (isRange)
        {
            builder.Append(':');
            builder.Append(DateConverter.avgo(lastRow, lastColumn));
        }
        return builder.ToString();
    }

    /// <summary>
    /// Rebuilds atrc, which maps each styled cell's offset from the area origin to its stored
    /// position.
    /// </summary>
    private void BuildItemIndex()
    {
        Cell4 cell = null;
        CellStyle2 style = null;
        atrc.Clear();
        int rowOffset = 0;
        int columnOffset = 0;
        Workbook2 book = context.Book.tkz.lof().afos();
        for (int row = context.BaseIndex; row <= context.BottomRow; row++)
        {
            for (int column = context.EndRow; column <= context.StartColumn; column++)
            {
                cell = this.CellLookup.agqy(row, column);
                // When the stored position is outside the style list, style keeps the value from
                // the previous cell.
                if (cell.GetStoredPosition() >= 0 && cell.GetStoredPosition() < book.tev().Count)
                {
                    style = book.tev().aazj(cell.GetStoredPosition());
                }
                // A cell counts as styled only when apdp is non-null and either apdm is nonzero or
                // apdp is non-empty.
                if ((style.apdm() != 0 || style.apdp() != string.Empty) && style.apdp() != null)
                {
                    rowOffset = row - context.BaseIndex;
                    columnOffset = column - context.EndRow;
                    // The key is the row offset and column offset joined by the text from
                    // RecordTableEnumerator.b with key 4. If a key repeats, the first cell's
                    // position is kept.
                    string key = string.Concat(rowOffset, RecordTableEnumerator.b(string.Empty, 4), columnOffset);
                    if (!atrc.ContainsKey(key))
                    {
                        atrc.Add(key, cell.GetStoredPosition());
                    }
                }
            }
        }
    }

    /// <summary>
    /// The fixed order indexes styles and writes cells, resets the grid, and only then prepares
    /// ranges and layout before rendering, loading, body cells and ranges. IsBusy is set only once
    /// every step has returned.
    /// </summary>
    internal void WriteFullCache()
    {
        if (this.context.Link.amej == null)
        {
            return;
        }
        this.BuildItemIndex();
        this.WriteCells();
        this.BuildCellGrid();
        this.Ranges = this.BuildIndexPairs(-1);
        this.attn();
        this.BuildRoots();
        this.InitializeStorage();
        this.ComputeLayout();
        this.RenderRows();
        this.Initialize2();
        this.RunLoadSequence();
        this.WriteBodyCells();
        this.RenderRanges();
        this.context.IsBusy = true;
    }

    internal void WritePartialCache()
    {
        if (this.context.Link.amej == null)
        {
            return;
        }
        // Takes ranges from atrx and stops after layout; no records, rows or cells are written.
        this.Ranges = this.atrx();
        this.attn();
        this.BuildRoots();
        this.InitializeStorage();
        this.ComputeLayout();
    }

    private void BuildCellGrid()
    {
        // Drops both the grid and its backup before every existing cell in the area gets a fresh
        // CellStyle2.
        this.context.CellGrid = null;
        this.context.CellGridBackup = null;
        for (int row = this.context.BaseRow; row <= this.context.BottomRow; row++)
        {
            for (int column = this.context.EndRow; column <= this.context.StartColumn; column++)
            {
                // Cells that agqz does not return are left untouched.
                Cell4 cell = this.context.Book.tkz.loi().agqz(row, column, false);
                if (cell != null)
                {
                    cell.Attach(new CellStyle2(this.context.Book.tkz.loe()));
                }
            }
        }
        if (this.context.Summaries().aqtq() <= 0)
        {
            return;
        }
        // The summary block covers Summaries().aqtq() rows ending two rows above BaseRow and two
        // columns from EndRow. For example, BaseRow 10 with 3 summaries gives rows 6 to 8.
        int firstRow = this.context.BaseRow - this.context.Summaries().aqtq() - 1;
        int lastRow = this.context.BaseRow - 2;
        int firstColumn = this.context.EndRow;
        int lastColumn = this.context.EndRow + 1;
        for (int row = firstRow; row <= lastRow; row++)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                Cell4 summaryCell = this.context.Book.tkz.loi().agqz(row, column, false);
                if (summaryCell != null)
                {
                    summaryCell.Attach(new CellStyle2(this.context.Book.tkz.loe()));
                }
            }
        }
    }
}
