/*
 * Groups a row or column field over a date range and serializes the whole table to a ByteSink.
 * BuildPivot gives the field a pivot range with items built from the first sorted grouping. It
 * then creates one generated child field for each further grouping, and ResolveSheet and
 * ValidateSheet strip that range from a field again. WriteTable writes the parts in a fixed order:
 * cache, records and caches through WriteRecords and WriteCaches, fields, children, header,
 * entries, border records, context, options, and then the builder records or an end marker.
 */
using System;
using System.Collections;
using System.Globalization;

internal partial class CellRecord7
{
    // Methods
    public void BuildPivot(CellRecord2 record, DateTime startDate, DateTime endDate, ArrayList groupBy, int days)
    {
        // A null record or an axis other than Row or Column is rejected before anything is
        // changed; a null groupBy returns with the record untouched.
        if (record == null)
        {
            throw new ArgumentException("");
        }
        if ((record.axis != CellKind.Row) && (record.axis != CellKind.Column))
        {
            throw new ArgumentException("");
        }
        if (groupBy == null)
        {
            return;
        }
        DefinedName3 name = record.definedName;
        name.SetPublished(true);
        name.pivotRange = new MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng(name);
        MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng range = name.pivotRange;
        range.autoEnd = false;
        range.autoStart = false;
        range.fieldIndex = record.index;
        // The bounds are kept as invariant-culture strings because BuildSeriesValues takes
        // strings, and the check below compares those strings rather than the DateTime values.
        string start = startDate.ToString("", CultureInfo.InvariantCulture);
        string end = endDate.ToString("", CultureInfo.InvariantCulture);
        if (end.CompareTo(start) < 0)
        {
            throw new ArgumentException("");
        }
        // A failed parse is discarded, which leaves that date unassigned without any error.
        try
        {
            record.definedName.pivotRange.startDate = DateTime.Parse(start);
            record.definedName.pivotRange.endDate = DateTime.Parse(end);
        }
        catch (Exception)
        {
        }
        // The caller's list is changed in place: one Range entry is removed and the rest is sorted
        // by FieldId. If Range was the only entry, the list is empty afterwards and groupBy[0]
        // below throws ArgumentOutOfRangeException.
        if (groupBy.Contains(FieldId.Range))
        {
            groupBy.Remove(FieldId.Range);
        }
        groupBy.Sort();
        object[] values;
        // The days interval is used only when Days is the sole grouping; with Days plus other
        // groupings, the general path below runs with interval 0.0.
        if ((groupBy.Count == 1) && ((FieldId) groupBy[0] == FieldId.Days))
        {
            // The interval must be in 1..32767, for example days = 7 gives interval 7.
            if (days <= 0)
            {
                throw new ArgumentException("");
            }
            if (days >= 32768)
            {
                throw new ArgumentException("");
            }
            record.definedName.pivotRange.interval = days;
            range.groupBy = FieldId.Days;
            range.items = new ArrayList();
            record.cacheLoader = new CacheLoader(record);
            // The whole sorted list goes to BuildSeriesValues together with the grouping that
            // applies to this field.
            values = name.BuildSeriesValues(start, end, groupBy, days, FieldId.Days);
            for (int i = 0; i < values.Length; i++)
            {
                CellItem item = new CellItem();
                item.value = values[i];
                range.items.Add(item);
            }
            record.ClearItems();
            record.BuildItems();
            return;
        }
        // The lowest sorted grouping applies to the original field itself, and in this path its
        // range.interval is not set.
        FieldId grouping = (FieldId) groupBy[0];
        range.groupBy = grouping;
        range.items = new ArrayList();
        record.cacheLoader = new CacheLoader(record);
        values = name.BuildSeriesValues(start, end, groupBy, 0.0, grouping);
        for (int i = 0; i < values.Length; i++)
        {
            CellItem item = new CellItem();
            item.value = values[i];
            range.items.Add(item);
        }
        record.ClearItems();
        record.BuildItems();
        // Each grouping after the first gets its own generated field. With sorted groupings [A, B,
        // C], the field keeps A, while B and C become children.
        for (int index = 1; index < groupBy.Count; index++)
        {
            CellRecord2 child = new CellRecord2(this.DataTable());
            this.DataTable().Add(child);
            // The child's index is its position after being appended, which is the table's last
            // slot.
            child.index = this.DataTable().GetCount() - 1;
            child.SetIsGroup(true);
            child.SetIsDerived(true);
            child.SetIsGenerated(true);
            // Each child is inserted at position 0, so later groupings end up ahead of earlier
            // ones, giving C, B and then the existing fields for [A, B, C].
            if (record.axis != CellKind.Row)
            {
                this.SecondaryTable().Insert(child, 0);
            }
            else
            {
                this.PrimaryTable().Insert(child, 0);
            }
            child.SetIsBase(false);
            child.axis = record.axis;
            DefinedName3 childName = new DefinedName3(this.Anchor);
            childName.SetPublished(true);
            child.definedName = childName;
            grouping = (FieldId) groupBy[index];
            MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng childRange = new MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng(childName);
            childName.pivotRange = childRange;
            childRange.groupBy = grouping;
            // Every child points back to the original field's index rather than to its own.
            childRange.fieldIndex = record.index;
            try
            {
                childRange.startDate = DateTime.Parse(start);
                childRange.endDate = DateTime.Parse(end);
            }
            catch (Exception)
            {
            }
            // Children always use an interval of 1.0, whatever the days argument was.
            childRange.interval = 1.0;
            string caption = StringFormatter.GetName(grouping);
            // The caption's first character is shifted down by 32, which for an ASCII lowercase
            // letter gives its uppercase form.
            childName.name = caption.Replace(caption[0], (char) (caption[0] - 32));
            childName.isValidated = true;
            childRange.items = new ArrayList();
            values = childName.BuildSeriesValues(start, end, groupBy, 0.0, grouping);
            for (int i = 0; i < values.Length; i++)
            {
                CellItem item = new CellItem();
                item.value = values[i];
                childRange.items.Add(item);
            }
            childName.formula = null;
            child.BuildItems();
            // The child's name joins the anchor's names only after its items are built.
            this.Anchor.Names.Add(childName);
        }
    }

    public void ResolveSheet(int index)
    {
        // An index with no record is reported as ArgumentException, the same as a wrong axis.
        CellRecord2 record = this.DataTable().Get(index);
        if (record == null)
        {
            throw new ArgumentException("");
        }
        if ((record.axis != CellKind.Row) && (record.axis != CellKind.Column))
        {
            throw new ArgumentException("");
        }
        this.ValidateSheet(record);
    }

    public void ValidateSheet(CellRecord2 record)
    {
        if ((record == null) || ((record.axis != CellKind.Row) && (record.axis != CellKind.Column)))
        {
            throw new ArgumentException("");
        }
        // Only the given record is reset, and child fields generated by BuildPivot stay in the
        // table.
        record.definedName.pivotRange = null;
        record.definedName.SetPublished(false);
        record.ClearItems();
        record.ResetItems();
    }

    private void WriteItems(ArrayList items, ByteSink sink)
    {
        // Every element must be a byte array, and each is written as-is in list order.
        foreach (byte[] data in items)
        {
            sink.WriteBytes(data);
        }
    }

    internal void WriteTable(ByteSink sink)
    {
        // When raw items are stored, they are the entire output and nothing else is written.
        if (this.Items != null)
        {
            this.WriteItems(this.Items, sink);
            return;
        }
        CacheWriter cacheWriter = new CacheWriter(this.Alternation);
        cacheWriter.Write(sink);
        this.WriteRecords(sink);
        this.WriteCaches(sink);
        FieldWriter fieldWriter = new FieldWriter();
        fieldWriter.SetFields(this.Fields);
        fieldWriter.Write(sink);
        fieldWriter.SetFields(this.Children);
        fieldWriter.Write(sink);
        // The count must be stored in Borders before the header is written. The cast to short
        // wraps for counts above 32767.
        this.Borders.entryCount = (short) this.Entries.Count;
        HeaderWriter headerWriter = new HeaderWriter(this.Borders);
        headerWriter.Write(sink);
        for (int i = 0; i < this.Entries.Count; i++)
        {
            FieldInfo2 entry = this.Entries.Get(i);
            // Entries of type 1 with no parent (parentIndex -1) are not written.
            if ((entry.type == 1) && (entry.parentIndex == -1))
            {
                continue;
            }
            FieldSerializer serializer = new FieldSerializer(entry);
            CacheFieldData data = entry.GetData();
            RecordSource2 source = new RecordSource2(data);
            serializer.SetRecord(source.GetRecord());
            serializer.Write(sink);
            CellFormat format = entry.format;
            GroupWriter groupWriter = new GroupWriter(format);
            groupWriter.Write(sink);
            // Every extension must be a StateFlags, and an item set follows only when it has
            // items.
            for (int j = 0; j < format.extensions.Count; j++)
            {
                StateFlags flags = (StateFlags) format.extensions[j];
                ItemWriter itemWriter = new ItemWriter(flags);
                itemWriter.Write(sink);
                if (flags.Items.Count > 0)
                {
                    ItemSetWriter setWriter = new ItemSetWriter(flags.Items);
                    setWriter.Write(sink);
                }
            }
            // The entry's source data closes its block, after the format and its extensions.
            source.Write(sink);
        }
        if (this.Borders.records != null)
        {
            this.WriteItems(this.Borders.records, sink);
        }
        // Any exception from the context block is discarded, and writing goes on with the options.
        try
        {
            ContextWriter contextWriter = new ContextWriter();
            contextWriter.SetCache(this.Cache);
            contextWriter.Write(sink);
        }
        catch (Exception)
        {
        }
        OptionsWriter optionsWriter = new OptionsWriter(this.Content);
        optionsWriter.Write(sink);
        // With no builder records, only the end marker follows the options.
        if (this.Builder.Count <= 0)
        {
            PivotWriter.WriteEnd(sink, this);
            return;
        }
        // The target field is carried across iterations and stays null until a record with first
        // byte 23, second byte 0 names a field.
        CellRecord2 target = null;
        for (int k = 0; k < this.Builder.Count; k++)
        {
            byte[] recordData = this.Builder.GetRecord(k);
            // The first two bytes select how each record is handled. Pairs (0, 30), (0, 2) and
            // (23, 25) are regenerated from this table's state, and every other record is copied
            // verbatim.
            if (recordData[0] == 0)
            {
                if (recordData[1] == 30)
                {
                    PivotWriter.WriteRecord(sink, 0, 30, this, null, null);
                }
                else if (recordData[1] == 2)
                {
                    PivotWriter.WriteRecord(sink, 0, 2, this, null, null);
                }
                else
                {
                    PivotWriter.WriteRecord(sink, this.Builder.GetRecord(k));
                }
            }
            else if (recordData[0] == 23)
            {
                if (recordData[1] == 0)
                {
                    // The name length is a 16-bit value at byte 8, and the name text starts at
                    // byte 10. A length of zero or less keeps the previous target.
                    int offset = 8;
                    int length = BitConverter.ToInt16(recordData, offset);
                    if (length > 0)
                    {
                        offset += 2;
                        string sheetName = StringFormatter.ReadString(ref offset, length, recordData);
                        target = this.DataTable().FindByName(sheetName);
                    }
                    PivotWriter.WriteRecord(sink, this.Builder.GetRecord(k));
                }
                else if (recordData[1] == 25)
                {
                    // This record uses the field named by the most recent preceding named record,
                    // or null if there was none.
                    PivotWriter.WriteRecord(sink, 23, 25, this, null, target);
                }
                else
                {
                    PivotWriter.WriteRecord(sink, this.Builder.GetRecord(k));
                }
            }
            else
            {
                PivotWriter.WriteRecord(sink, this.Builder.GetRecord(k));
            }
        }
    }

    internal void WriteRecords(ByteSink sink)
    {
        // Each field writes its records, then its cache loader, then its ranges.
        foreach (CellRecord2 record in this.DataTable().Items)
        {
            RecordWriter3 recordWriter = new RecordWriter3();
            recordWriter.SetRecords(record.records);
            recordWriter.Write(sink);
            // A missing or empty cache loader is skipped.
            if ((record.cacheLoader != null) && (record.cacheLoader.GetCount() != 0))
            {
                record.cacheLoader.Write(sink);
            }
            RangeWriter rangeWriter = new RangeWriter();
            rangeWriter.SetRanges(record.ranges);
            rangeWriter.Write(sink);
        }
    }

    internal void WriteCaches(ByteSink sink)
    {
        CacheCollection rows = this.Alternation.rowFields;
        CacheCollection columns = this.Alternation.columnFields;
        CacheCollection pages = this.Alternation.pageFields;
        CacheCollection data = this.Alternation.dataFields;
        int rowCount = rows.GetCount();
        int columnCount = columns.GetCount();
        // One SheetWriter is reused, first for row fields and then for column fields, and any
        // empty collection is skipped.
        SheetWriter sheetWriter = new SheetWriter();
        if (rowCount != 0)
        {
            sheetWriter.SetFields(rows);
            sheetWriter.Write(sink);
        }
        if (columnCount != 0)
        {
            sheetWriter.SetFields(columns);
            sheetWriter.Write(sink);
        }
        if (pages.GetCount() != 0)
        {
            ColumnWriter columnWriter = new ColumnWriter();
            columnWriter.SetFields(pages);
            columnWriter.Write(sink);
        }
        if (data.GetCount() != 0)
        {
            ValueWriter valueWriter = new ValueWriter();
            // Each data field is written separately through the same ValueWriter.
            for (int i = 0; i < data.GetCount(); i++)
            {
                valueWriter.SetValue(data.Get(i).dataItem);
                valueWriter.Write(sink);
            }
        }
    }
}
