/*
 * Sets up date grouping on a row or column pivot field and serializes the pivot table's records to
 * a byte sink. BuildPivotRecords turns the date span and the sorted grouping list into item lists:
 * the first grouping goes on the given field, and each further one gets a new generated child
 * field whose BaseField points back to it. ReleaseContext undoes that setup. WriteBody writes
 * everything in a fixed order: cache, cells, field lists, layout, per-field views and tables,
 * options, header, then the stored data rows. Before all of these, a non-null Blobs list replaces
 * the whole output with its raw byte chunks.
 */
using System;
using System.Collections;
using System.Globalization;

using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;

internal partial class CellRecord14
{
    public void BuildPivotRecords(CellEntry3 entry, DateTime startDate, DateTime endDate, ArrayList groupings, int days)
    {
        // Invalid input is rejected before anything changes. A null grouping list returns quietly,
        // also before the field is touched.
        if (entry == null || (entry.Axis != ContentKind2.Row && entry.Axis != ContentKind2.Column))
            throw new ArgumentException(RecordTableEnumerator.b("", 0));

        if (groupings == null)
            return;

        // The entry's cache field gets a fresh range with manual start and end. BaseField ties the
        // range to this entry's index.
        ChartFormat2 format = entry.CacheField;
        format.SetHasRange(true);
        format.Range = new SxRng(format);
        SxRng range = format.Range;
        range.AutoStart = false;
        range.AutoEnd = false;
        range.BaseField = entry.Index;

        string start = startDate.ToString(RecordTableEnumerator.b("", 0), CultureInfo.InvariantCulture);
        string end = endDate.ToString(RecordTableEnumerator.b("", 0), CultureInfo.InvariantCulture);

        // This compares the formatted text, not the DateTime values, so the order test relies on
        // how the format string sorts.
        if (end.CompareTo(start) < 0)
            throw new ArgumentException(RecordTableEnumerator.b("", 0));

        // The dates are parsed back from the formatted strings. If a parse fails, the exception is
        // swallowed and that range date keeps its earlier value.
        try
        {
            entry.CacheField.Range.StartDate = DateTime.Parse(start);
            entry.CacheField.Range.EndDate = DateTime.Parse(end);
        }
        catch (Exception)
        {
        }

        // Numeric is dropped first, so it never becomes a level. Sorting then fixes the level
        // order: the smallest remaining value drives this entry, and the rest become children.
        if (groupings.Contains(SheetProtection.Numeric))
            groupings.Remove(SheetProtection.Numeric);

        groupings.Sort();

        // A lone Days grouping uses a step of days per item. The accepted range is 1 to 32767, so
        // 0 or 32768 throws.
        if (groupings.Count == 1 && (SheetProtection)groupings[0] == SheetProtection.Days)
        {
            if (days <= 0 || days >= 32768)
                throw new ArgumentException(RecordTableEnumerator.b("", 0));

            entry.CacheField.Range.Interval = days;
            range.GroupBy = SheetProtection.Days;
            range.Items = new ArrayList();
            entry.Elements = new ElementList(entry);

            // The items built here become the entry's range items, one PendingWriteState per item.
            // The entry's item list is then reset and rebuilt from them.
            object[] dayItems = format.BuildItems(start, end, groupings, (double)days, SheetProtection.Days);
            foreach (object item in dayItems)
            {
                PendingWriteState state = new PendingWriteState();
                state.Value = item;
                range.Items.Add(state);
            }

            entry.ResetItems();
            entry.UpdateItems();
            return;
        }

        // With several groupings, e.g. three after sorting, groupings[0] goes on this entry with
        // interval 0, and the loop below adds two child fields.
        SheetProtection groupBy = (SheetProtection)groupings[0];
        range.GroupBy = groupBy;
        range.Items = new ArrayList();
        entry.Elements = new ElementList(entry);

        object[] items = format.BuildItems(start, end, groupings, 0d, groupBy);
        foreach (object item in items)
        {
            PendingWriteState state = new PendingWriteState();
            state.Value = item;
            range.Items.Add(state);
        }

        entry.ResetItems();
        entry.UpdateItems();

        // Each child is appended to Entries(), so its index is the new count minus one. It is
        // inserted at position 0 of Headers for a column-axis entry, or of Footers for a row-axis
        // entry.
        for (int level = 1; level < groupings.Count; level++)
        {
            CellEntry3 child = new CellEntry3(Entries());
            Entries().Attach(child);
            child.Index = Entries().Count() - 1;
            child.SetGrouped(true);
            child.SetCompact(true);
            child.SetOutline(true);

            if (entry.Axis != ContentKind2.Row)
                Headers().InsertEntry(child, 0);
            else
                Footers().InsertEntry(child, 0);

            child.SetSubtotals(false);
            child.Axis = entry.Axis;

            // The child gets its own cache field over the same date span. Its interval is fixed at
            // 1, and its BaseField is the parent's index, not its own.
            ChartFormat2 childFormat = new ChartFormat2(Link);
            childFormat.SetHasRange(true);
            child.CacheField = childFormat;

            SheetProtection childGroupBy = (SheetProtection)groupings[level];
            SxRng childRange = new SxRng(childFormat);
            childFormat.Range = childRange;
            childRange.GroupBy = childGroupBy;
            childRange.BaseField = entry.Index;

            try
            {
                childRange.StartDate = DateTime.Parse(start);
                childRange.EndDate = DateTime.Parse(end);
            }
            catch (Exception)
            {
            }

            childRange.Interval = 1d;
            string name = CellHelper.GetGroupName(childGroupBy);
            // Every occurrence of the first character is shifted down by 32, not just the first
            // one. For example, a name starting with 'q' (113) gets 'Q' (81) wherever 'q' appears.
            childFormat.Name = name.Replace(name[0], (char)(name[0] - 32));
            childFormat.IsGenerated = true;
            childRange.Items = new ArrayList();

            object[] childItems = childFormat.BuildItems(start, end, groupings, 0d, childGroupBy);
            foreach (object item in childItems)
            {
                PendingWriteState state = new PendingWriteState();
                state.Value = item;
                childRange.Items.Add(state);
            }

            // The generated format is left without an owner and registered in Link.Formats, so the
            // child field has a cache entry.
            childFormat.Owner = null;
            child.UpdateItems();
            Link.Formats.Add(childFormat);
        }
    }

    /// <summary>
    /// Looks the entry up by position and then applies the same checks as ReleaseContext before
    /// clearing its grouping.
    /// </summary>
    public void ResolveContext(int index)
    {
        CellEntry3 entry = Entries().GetEntry(index);

        if (entry == null || (entry.Axis != ContentKind2.Row && entry.Axis != ContentKind2.Column))
            throw new ArgumentException(RecordTableEnumerator.b("", 4));

        ReleaseContext(entry);
    }

    public void ReleaseContext(CellEntry3 entry)
    {
        if (entry == null || (entry.Axis != ContentKind2.Row && entry.Axis != ContentKind2.Column))
            throw new ArgumentException(RecordTableEnumerator.b("", 11));

        // Reverses BuildPivotRecords on this entry: it drops the range, clears the range flag,
        // resets items and clears grouping. Child fields are not removed here.
        entry.CacheField.Range = null;
        entry.CacheField.SetHasRange(false);
        entry.ResetItems();
        entry.ClearGrouping();
    }

    private void WriteByteItems(ArrayList items, ByteSink sink)
    {
        foreach (byte[] item in items)
            sink.WriteBytes(item);
    }

    internal void WriteBody(ByteSink sink)
    {
        // When Blobs is set, only those bytes are written, and none of the generated records
        // follow.
        if (Blobs != null)
        {
            WriteByteItems(Blobs, sink);
            return;
        }

        CacheRecordWriter cacheWriter = new CacheRecordWriter(FieldSet);
        cacheWriter.Write(sink);
        WriteCells(sink);
        WriteFields(sink);

        // One writer is reused: ColumnIndexes are written first, then ColumnFields.
        ListRecordWriter listWriter = new ListRecordWriter();
        listWriter.SetItems(ColumnIndexes);
        listWriter.Write(sink);
        listWriter.SetItems(ColumnFields);
        listWriter.Write(sink);

        // The layout's Version carries the FieldInfos count, cut to a short.
        Layout.Version = (short)FieldInfos.Count;
        LayoutWriter layoutWriter = new LayoutWriter(Layout);
        layoutWriter.Write(sink);

        for (int fieldIndex = 0; fieldIndex < FieldInfos.Count; fieldIndex++)
        {
            // Infos with Kind 1 and CacheIndex -1 are skipped entirely. For each other info, the
            // order is field record, view, each band (with a value payload only when the band has
            // values), and the table last.
            CellNode info = FieldInfos.GetInfo(fieldIndex);
            if (info.Kind == 1 && info.CacheIndex == -1)
                continue;

            FieldWriter fieldWriter = new FieldWriter(info);
            CellStyle2 style = info.GetStyle();
            TableRecord table = new TableRecord(style);
            fieldWriter.SetData(table.GetData());
            fieldWriter.Write(sink);

            CellFormat2 view = info.View;
            ViewWriter viewWriter = new ViewWriter(view);
            viewWriter.Write(sink);

            for (int bandIndex = 0; bandIndex < view.Bands.Count; bandIndex++)
            {
                Band band = (Band)view.Bands[bandIndex];
                GroupWriter groupWriter = new GroupWriter(band);
                groupWriter.Write(sink);

                if (band.Values.Count > 0)
                {
                    IntListPayload payload = new IntListPayload(band.Values);
                    payload.Write(sink);
                }
            }

            table.Write(sink);
        }

        if (Layout.Chunks != null)
            WriteByteItems(Layout.Chunks, sink);

        // Any exception while writing options is swallowed, and writing goes on with the header.
        try
        {
            OptionsWriter optionsWriter = new OptionsWriter();
            optionsWriter.SetChangeLog(ChangeLog);
            optionsWriter.Write(sink);
        }
        catch (Exception)
        {
        }

        RequestHeaderWriter headerWriter = new RequestHeaderWriter(Bits);
        headerWriter.Write(sink);

        // The tail is written only when there are no data rows.
        if (DataRows.Count <= 0)
        {
            RecordHelper.WriteTail(sink, this);
            return;
        }

        // Rows are dispatched on their first two bytes. Type 0 with subtype 30 or 2 is
        // regenerated, and other type-0 rows are copied as stored.
        CellEntry3 current = null;
        for (int rowIndex = 0; rowIndex < DataRows.Count; rowIndex++)
        {
            byte[] record = DataRows.GetRecord(rowIndex);

            if (record[0] == 0)
            {
                if (record[1] == 30)
                    RecordHelper.WriteRecord(sink, 0, 30, this, null, null);
                else if (record[1] == 2)
                    RecordHelper.WriteRecord(sink, 0, 2, this, null, null);
                else
                    RecordHelper.WriteRecord(sink, DataRows.GetRecord(rowIndex));
            }
            else if (record[0] == 23)
            {
                // A 23/0 row holds a 16-bit name length at offset 8 and the name from offset 10. A
                // non-zero length switches the current entry to the one with that name, and the
                // row itself is copied unchanged.
                if (record[1] == 0)
                {
                    int offset = 8;
                    int length = BitConverter.ToInt16(record, offset);
                    if (length > 0)
                    {
                        offset += 2;
                        string name = CellHelper.ReadName(ref offset, length, record);
                        current = Entries().FindByName(name);
                    }

                    RecordHelper.WriteRecord(sink, DataRows.GetRecord(rowIndex));
                }
                else if (record[1] == 25)
                {
                    // A 23/25 row is regenerated against the entry set by the latest named 23/0
                    // row. If no such row came earlier, current is still null.
                    RecordHelper.WriteRecord(sink, 23, 25, this, null, current);
                }
                else
                {
                    RecordHelper.WriteRecord(sink, DataRows.GetRecord(rowIndex));
                }
            }
            else
            {
                RecordHelper.WriteRecord(sink, DataRows.GetRecord(rowIndex));
            }
        }
    }

    internal void WriteCells(ByteSink sink)
    {
        // Each entry writes its metadata, then its elements only when there are any, then its
        // serialized record.
        foreach (CellEntry3 entry in Entries().Items)
        {
            MetaWriter metaWriter = new MetaWriter();
            metaWriter.SetMetadata(entry.Metadata);
            metaWriter.Write(sink);

            if (entry.Elements != null && entry.Elements.Count() != 0)
                entry.Elements.Accept(sink);

            SerializedRecord record = new SerializedRecord();
            record.Serialize(entry.Record);
            record.Write(sink);
        }
    }

    internal void WriteFields(ByteSink sink)
    {
        EntryList rowFields = FieldSet.RowFields;
        EntryList columnFields = FieldSet.ColumnFields;
        EntryList pageFields = FieldSet.PageFields;
        EntryList dataFields = FieldSet.DataFields;
        int rowCount = rowFields.Count();
        int columnCount = columnFields.Count();
        // Row and column fields share one writer and are written only when non-empty. Page fields
        // use a totals writer.
        SheetWriter sheetWriter = new SheetWriter();

        if (rowCount != 0)
        {
            sheetWriter.SetFields(rowFields);
            sheetWriter.Write(sink);
        }

        if (columnCount != 0)
        {
            sheetWriter.SetFields(columnFields);
            sheetWriter.Write(sink);
        }

        if (pageFields.Count() != 0)
        {
            TotalsWriter totalsWriter = new TotalsWriter();
            totalsWriter.SetFields(pageFields);
            totalsWriter.Write(sink);
        }

        if (dataFields.Count() != 0)
        {
            // One record object is refilled and written once for each data field's Field, in list
            // order.
            PivotFieldRecord fieldRecord = new PivotFieldRecord();
            for (int index = 0; index < dataFields.Count(); index++)
            {
                fieldRecord.WriteFieldRecord(dataFields.GetEntry(index).Field);
                fieldRecord.Write(sink);
            }
        }
    }
}
