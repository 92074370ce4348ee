internal partial class CellData {
    /// <summary>
    /// Groups a row or column field by date parts. Both dates are formatted with the same
    /// invariant-culture pattern, and the parsed bounds are stored on a new range on the field's
    /// binding. The lowest sorted group type then groups the field itself, and each further type
    /// gets its own derived field. The caller's groupTypes list is changed in place: RangeOfValues
    /// is removed and the rest is sorted. A null list returns after validation with the field
    /// untouched.
    /// </summary>
    public void ApplyDateFilter(Record2 field, System.DateTime startDate, System.DateTime endDate, System.Collections.ArrayList groupTypes, int days) {
        if (field == null || (field.qct != LayoutMode.Row && field.qct != LayoutMode.Column))
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        if (groupTypes == null)
            return;
        BindingRef binding = field.qco;
        binding.aphx(true);
        binding.aphc = new MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng(binding);
        MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng range = binding.aphc;
        range.elu = false;
        range.elt = false;
        range.emh = field.qda;
        string start = startDate.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
        string end = endDate.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
        // The order check compares the formatted strings rather than the DateTime values. An end
        // equal to the start passes; only an end that sorts lower is rejected.
        if (end.CompareTo(start) < 0)
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        // The strings are parsed back with the current culture, unlike the invariant formatting
        // above. A parse failure is swallowed, and the bounds then keep whatever the new range was
        // constructed with.
        try {
            field.qco.aphc.elz = System.DateTime.Parse(start);
            field.qco.aphc.emb = System.DateTime.Parse(end);
        } catch (System.Exception) {
        }
        if (groupTypes.Contains((object)AxisType.RangeOfValues))
            groupTypes.Remove((object)AxisType.RangeOfValues);
        // Sorting orders the types by enum value, so groupTypes[0] is the lowest remaining type.
        // At least one type other than RangeOfValues must remain, because that first entry is
        // read.
        groupTypes.Sort();
        // A Days-only grouping is the only path that uses the days argument, as the bucket size.
        // It must be 1 to 32767, so 7 passes and 0 or 40000 throw. When Days is combined with
        // other types, it goes through the general path with an interval of 0.
        if (groupTypes.Count == 1 && (AxisType)groupTypes[0] == AxisType.Days) {
            if (days <= 0 || days >= 32768)
                throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            field.qco.aphc.emg = days;
            range.elv = AxisType.Days;
            range.elw = new System.Collections.ArrayList();
            // A fresh CacheLoader replaces any previous one before the new items are generated.
            // qdn and qdm then run in the same order on both paths.
            field.qcl = new CacheLoader(field);
            // Each generated item is wrapped in a ValueHolder. The range's item list therefore
            // holds holders, not raw values.
            object[] dayItems = binding.apht(start, end, groupTypes, (double)days, AxisType.Days);
            for (int index = 0; index < dayItems.Length; index++) {
                ValueHolder holder = new ValueHolder();
                holder.lnu = dayItems[index];
                range.elw.Add((object)holder);
            }
            field.qdn();
            field.qdm();
            return;
        }
        // In the general path the field keeps only the first sorted type, and 0 is passed as the
        // interval. For example, with two types left, the lower-valued one groups this field and
        // the other produces one derived field below.
        AxisType groupType = (AxisType)groupTypes[0];
        range.elv = groupType;
        range.elw = new System.Collections.ArrayList();
        field.qcl = new CacheLoader(field);
        object[] items = binding.apht(start, end, groupTypes, 0d, groupType);
        for (int index = 0; index < items.Length; index++) {
            ValueHolder holder = new ValueHolder();
            holder.lnu = items[index];
            range.elw.Add((object)holder);
        }
        field.qdn();
        field.qdm();
        // Each group type after the first creates a new Record2 with its own binding and range.
        for (int typeIndex = 1; typeIndex < groupTypes.Count; typeIndex++) {
            Record2 derived = new Record2(Records());
            Records().apmj(derived);
            // apmf() is used as a count in this class, so qda becomes the index of the record that
            // apmj just appended.
            derived.qda = Records().apmf() - 1;
            derived.qdn(true);
            derived.qdq(true);
            derived.qdv(true);
            // A column field's derived record is inserted at position 0 of Primary(), and a row
            // field's at position 0 of Secondary().
            if (field.qct != LayoutMode.Row)
                Primary().apmh(derived, 0);
            else
                Secondary().apmh(derived, 0);
            derived.qdi(false);
            derived.qct = field.qct;
            BindingRef derivedBinding = new BindingRef(Block);
            derivedBinding.aphx(true);
            derived.qco = derivedBinding;
            groupType = (AxisType)groupTypes[typeIndex];
            MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng derivedRange = new MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng(derivedBinding);
            derivedBinding.aphc = derivedRange;
            derivedRange.elv = groupType;
            derivedRange.emh = field.qda;
            try {
                derivedRange.elz = System.DateTime.Parse(start);
                derivedRange.emb = System.DateTime.Parse(end);
            } catch (System.Exception) {
            }
            // Derived ranges always get an interval of 1, whatever days was passed.
            derivedRange.emg = 1d;
            string caption = FormulaHelper.fxi(groupType);
            // Subtracting 32 turns an ASCII lowercase letter into uppercase. Replace changes every
            // occurrence of that character, so "month" becomes "Month" but "aa" becomes "AA". An
            // empty caption would throw here.
            derivedBinding.apgt = caption.Replace(caption[0], (char)(caption[0] - 32));
            derivedBinding.aphe = true;
            derivedRange.elw = new System.Collections.ArrayList();
            object[] derivedItems = derivedBinding.apht(start, end, groupTypes, 0d, groupType);
            for (int index = 0; index < derivedItems.Length; index++) {
                ValueHolder holder = new ValueHolder();
                holder.lnu = derivedItems[index];
                derivedRange.elw.Add((object)holder);
            }
            derivedBinding.apgv = null;
            derived.qdm();
            // The derived binding is registered in Block.alan so it is kept with the block's other
            // bindings.
            Block.alan.Add((object)derivedBinding);
        }
    }
    /// <summary>
    /// Looks up the field by its position in Records() and delegates to DetachPivot. The same
    /// row-or-column check runs in both methods.
    /// </summary>
    public void ProcessRange(int index) {
        Record2 field = Records().apmg(index);
        if (field == null || (field.qct != LayoutMode.Row && field.qct != LayoutMode.Column))
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        DetachPivot(field);
    }
    /// <summary>
    /// Removes the grouping range from this field and resets the binding through aphx(false), qdn
    /// and qdl. Derived fields added by ApplyDateFilter are left in place.
    /// </summary>
    public void DetachPivot(Record2 field) {
        if (field == null || (field.qct != LayoutMode.Row && field.qct != LayoutMode.Column))
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        field.qco.aphc = null;
        field.qco.aphx(false);
        field.qdn();
        field.qdl();
    }
    /// <summary>
    /// Each element must be a byte[], or the foreach cast throws. The blobs are written verbatim
    /// and in list order.
    /// </summary>
    private void WriteBlobs(System.Collections.ArrayList blobs, OutputStream stream) {
        foreach (byte[] blob in blobs) {
            stream.aaur(blob);
        }
    }
    /// <summary>
    /// When Blobs is set, the stored bytes are written as they are and none of the records below
    /// are generated.
    /// </summary>
    internal void WriteRecords(OutputStream stream) {
        if (Blobs != null) {
            WriteBlobs(Blobs, stream);
            return;
        }
        NamedRangeRecord namedRange = new NamedRangeRecord(Borders);
        namedRange.__n5feceb66ffc86f38d952786c(stream);
        WriteSources(stream);
        WriteDefinitions(stream);
        ItemListRecord itemList = new ItemListRecord();
        // One ItemListRecord is reused: it is loaded and written for Rows, then reloaded and
        // written for Columns.
        itemList.aepx(Rows);
        itemList.__n5feceb66ffc86f38d952786c(stream);
        itemList.aepx(Columns);
        itemList.__n5feceb66ffc86f38d952786c(stream);
        // The field count is stored as a short on Attributes before the meta record is built from
        // it.
        Attributes.akxz = (short)FieldCollection.Count;
        CacheMetaRecord meta = new CacheMetaRecord(Attributes);
        meta.__n5feceb66ffc86f38d952786c(stream);
        for (int fieldIndex = 0; fieldIndex < FieldCollection.Count; fieldIndex++) {
            Fragment fragment = FieldCollection.aept(fieldIndex);
            // Fragments with aepo 1 and aepp -1 produce no records at all.
            if (fragment.aepo == 1 && fragment.aepp == -1)
                continue;
            SourceRecord source = new SourceRecord(fragment);
            CellRange cellRange = fragment.aepr();
            RangeBuilder builder = new RangeBuilder(cellRange);
            // The builder's result feeds the source record, and the builder itself is written
            // last. Each fragment's output is therefore source, group, field records, then
            // builder.
            source.qbo(builder.fwr());
            source.__n5feceb66ffc86f38d952786c(stream);
            LayoutOptions options = fragment.aepq;
            GroupRecord group = new GroupRecord(options);
            group.__n5feceb66ffc86f38d952786c(stream);
            for (int itemIndex = 0; itemIndex < options.anin.Count; itemIndex++) {
                ItemLink link = (ItemLink)options.anin[itemIndex];
                FieldRecord2 fieldRecord = new FieldRecord2(link);
                fieldRecord.__n5feceb66ffc86f38d952786c(stream);
                // A shared-items record follows a field record only when its link has entries.
                if (link.jmo.Count > 0) {
                    SharedItemsRecord shared = new SharedItemsRecord(link.jmo);
                    shared.__n5feceb66ffc86f38d952786c(stream);
                }
            }
            builder.__n5feceb66ffc86f38d952786c(stream);
        }
        if (Attributes.akyk != null)
            WriteBlobs(Attributes.akyk, stream);
        // If building or writing the field info throws, the exception is dropped and writing
        // continues with the style record.
        try {
            FieldInfoRecord info = new FieldInfoRecord();
            info.vid(Style);
            info.__n5feceb66ffc86f38d952786c(stream);
        } catch (System.Exception) {
        }
        StyleRecord styleRecord = new StyleRecord(Cell);
        styleRecord.__n5feceb66ffc86f38d952786c(stream);
        // With no bindings, ajbe writes the final records and the method stops.
        if (Bindings.Count <= 0) {
            RecordHelper.ajbe(stream, this);
            return;
        }
        Record2 current = null;
        // The first two bytes of each binding entry choose the branch. The pairs (0,30), (0,2) and
        // (23,25) are regenerated by ajbd from this object, and every other entry is copied
        // through raw.
        for (int index = 0; index < Bindings.Count; index++) {
            byte[] data = Bindings.gdi(index);
            if (data[0] == 0 && data[1] == 30) {
                RecordHelper.ajbd(stream, 0, 30, this, (BookModel)null, (Record2)null);
            } else if (data[0] == 0 && data[1] == 2) {
                RecordHelper.ajbd(stream, 0, 2, this, (BookModel)null, (Record2)null);
            } else if (data[0] == 23 && data[1] == 25) {
                // A (23,25) entry uses the record named by the most recent earlier (23,0) entry,
                // or null if none has occurred.
                RecordHelper.ajbd(stream, 23, 25, this, (BookModel)null, current);
            } else {
                if (data[0] == 23 && data[1] == 0) {
                    int offset = 8;
                    // The 16-bit name length at offset 8 is read in machine byte order. On a
                    // little-endian machine, bytes 5,0 give 5, and the name is decoded from offset
                    // 10. A length of 0 leaves current unchanged.
                    int length = System.BitConverter.ToInt16(data, offset);
                    if (length > 0) {
                        offset += 2;
                        string name = FormulaHelper.fxg(ref offset, length, data);
                        current = Records().apmf(name);
                    }
                }
                RecordHelper.ajbd(stream, Bindings.gdi(index));
            }
        }
    }
    internal void WriteSources(OutputStream stream) {
        // Each record writes a row record, then cache-loader output only when qcg() is nonzero,
        // then its caption.
        foreach (Record2 record in Records().apmb) {
            RowRecordWriter writer = new RowRecordWriter();
            writer.apik(record.qcj);
            writer.__n5feceb66ffc86f38d952786c(stream);
            if (record.qcl != null && record.qcl.qcg() != 0)
                record.qcl.qcf(stream);
            CaptionRecord caption = new CaptionRecord();
            caption.aruw(record.qck);
            caption.__n5feceb66ffc86f38d952786c(stream);
        }
    }
    internal void WriteDefinitions(OutputStream stream) {
        CellList first = Borders.lnl;
        CellList second = Borders.lnm;
        CellList shared = Borders.lnn;
        CellList values = Borders.lnk;
        int firstCount = first.apmf();
        int secondCount = second.apmf();
        // One IndexRecord instance serves both lists, and each list is written only when it is
        // non-empty.
        IndexRecord indexRecord = new IndexRecord();
        if (firstCount != 0) {
            indexRecord.ackp(first);
            indexRecord.__n5feceb66ffc86f38d952786c(stream);
        }
        if (secondCount != 0) {
            indexRecord.ackp(second);
            indexRecord.__n5feceb66ffc86f38d952786c(stream);
        }
        if (shared.apmf() != 0) {
            ShareRecord shareRecord = new ShareRecord();
            shareRecord.nvy(shared);
            shareRecord.__n5feceb66ffc86f38d952786c(stream);
        }
        if (values.apmf() == 0)
            return;
        // One ValueRecord is reused and written once per entry, each time carrying that entry's
        // qcp.
        ValueRecord valueRecord = new ValueRecord();
        for (int index = 0; index < values.apmf(); index++) {
            valueRecord.lnw(values.apmg(index).qcp);
            valueRecord.__n5feceb66ffc86f38d952786c(stream);
        }
    }
}
