/*
 * Moves document properties between two property streams of a package and two in-memory property
 * collections. WriteParts reads the first stream's first section into the built-in collection.
 * From the second stream it reads the first section into the built-in collection and the second
 * section into the custom collection. SaveWorkbook goes the other way: it routes each item by its
 * kind into one of three sections and writes two streams. The collections are held in fields that
 * the helper methods read, so those fields are set before the helpers run.
 */
using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

//***********************
internal partial class WorkbookWriter {

    private CellBuilder builtInProperties;
    private CellFactory customProperties;
    private PartNode2 summarySection;
    private PartNode2 documentSummarySection;
    private PartNode2 customSection;
    /// <summary>
    /// Edit time is stored in the stream as a DateTime offset from this origin, while the
    /// collections hold that offset in minutes.
    /// </summary>
    private static readonly DateTime FileTimeOrigin = new DateTime(1601, 1, 1);

    //***********************
    internal void WriteParts(PackageWriter package, CellBuilder builtInProperties, CellFactory customProperties) {
        Stream prsOutput = null;
        Stream prsValueOutput = null;
        // Any exception raised while opening or parsing either stream is swallowed. A failure in
        // the second stream keeps whatever the first stream already added.
        try {
            this.builtInProperties = builtInProperties;
            this.customProperties = customProperties;
            prsOutput = package.GetStream(RecordTableEnumerator.b("", 16));
            // A null stream means that part is absent, and it is skipped.
            if (prsOutput != null) {
                LoadSummary(prsOutput);
            }
            prsValueOutput = package.GetStream(RecordTableEnumerator.b("", 16));
            if (prsValueOutput != null) {
                LoadDocumentSummary(prsValueOutput);
            }
        } catch {
        }
    }

    //***********************
    private void LoadSummary(Stream prsOutput) {
        ItemList4 list = new ItemList4(prsOutput);
        if (list.GetSections().Count > 0) {
            RecordItem2 records = list.GetSections().GetNode(0).GetRecords();
            LoadRecords(records, builtInProperties, EntryKind.Summary);
        }
    }

    //***********************
    private void LoadDocumentSummary(Stream prsValueOutput) {
        ItemList4 list = new ItemList4(prsValueOutput);
        if (list.GetSections().Count > 0) {
            RecordItem2 records = list.GetSections().GetNode(0).GetRecords();
            LoadRecords(records, builtInProperties, EntryKind.DocumentSummary);
        }
        // A second section, when present, holds user-defined properties and goes to the custom
        // collection instead.
        if (list.GetSections().Count > 1) {
            RecordItem2 records = list.GetSections().GetNode(1).GetRecords();
            LoadRecords(records, customProperties, EntryKind.Custom);
        }
    }

    //***********************
    private static void LoadRecords(RecordItem2 records, ItemTarget target, EntryKind kind) {
        // Each built-in record is named by looking up its id, and each custom record uses its
        // stored name. When no name results, one is built from the kind number and id and flagged
        // as generated, so FillSections can write it back without a name.
        for (int index = 0; index < records.Count; index++) {
            ValueRecord2 record = records.GetRecord(index);
            string name;
            switch (kind) {
                case EntryKind.Summary:
                    name = CellBuilder.GetPropertyName(record.Id, kind);
                    switch ((ValueType2)record.Id) {
                        case ValueType2.RevisionNumber:
                            try {
                                // Revision number arrives as text, and non-numeric text becomes 0.
                                // For example, "7" gives 7 and "abc" gives 0.
                                record.Value = int.Parse((string)record.Value);
                            }
                            catch (Exception) {
                                record.Value = 0;
                            }
                            break;
                        case ValueType2.EditTime:
                            // For example, a stored DateTime 90 minutes past FileTimeOrigin
                            // becomes 90.0.
                            TimeSpan span = (DateTime)record.Value - FileTimeOrigin;
                            record.Value = span.TotalMinutes;
                            break;
                    }
                    break;
                case EntryKind.DocumentSummary:
                    name = CellBuilder.GetPropertyName(record.Id, kind);
                    break;
                case EntryKind.Custom:
                    name = record.Name;
                    break;
                default:
                    throw new Exception(RecordTableEnumerator.b("", 8));
            }
            bool nameGenerated = false;
            if (name == null) {
                name = RecordTableEnumerator.b("", 8) + (int)kind + RecordTableEnumerator.b("", 8) + record.Id;
                nameGenerated = true;
            }
            target.Add(kind, record.Id, name, name == null ? null : record.Value, nameGenerated);
        }
    }

    //***********************
    internal static byte[] EncodeUnicodeZeroTerminated(string str) {
        // Produces UTF-16 little-endian bytes followed by two zero bytes. "ab" gives 4 bytes plus
        // 2, a length of 6, and an empty string gives just the two zeros.
        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(str);
        byte[] data = new byte[bytes.Length + 2];
        Array.Copy(bytes, data, bytes.Length);
        return data;
    }

    //***********************
    internal void SaveWorkbook(CellBuilder builtInProperties, CellFactory customProperties, PackageWriter package) {
        string storedText = null;
        this.builtInProperties = builtInProperties;
        // If the built-in collection has this entry, its text is taken out. When the text is
        // non-empty, it is stored in the custom collection as zero-terminated UTF-16 bytes,
        // replacing any earlier custom entry of that name, and it is put back after saving.
        if (builtInProperties.Contains(RecordTableEnumerator.b("", 11))) {
            storedText = builtInProperties.GetStoredText();
            builtInProperties.Remove(RecordTableEnumerator.b("", 11));
            if (storedText != null && storedText != "") {
                customProperties.Remove(RecordTableEnumerator.b("", 11));
                customProperties.Add(RecordTableEnumerator.b("", 11), EncodeUnicodeZeroTerminated(storedText));
            }
        }
        this.customProperties = customProperties;
        ItemList4 summaryList = new ItemList4();
        summarySection = new PartNode2(PartNode2.SummaryId);
        summaryList.GetSections().Add(summarySection);
        ItemList4 documentSummaryList = new ItemList4();
        documentSummarySection = new PartNode2(PartNode2.DocumentSummaryId);
        documentSummaryList.GetSections().Add(documentSummarySection);
        customSection = new PartNode2(PartNode2.CustomId);
        documentSummaryList.GetSections().Add(customSection);
        // Items are routed by their own kind, not by which collection they came from.
        FillSections(this.builtInProperties);
        FillSections(this.customProperties);
        // The custom section is written only when it received at least one record.
        if (customSection.GetRecords().Count == 0) {
            documentSummaryList.GetSections().Remove(customSection);
        }
        MemoryStream summaryStream = new MemoryStream();
        summaryList.Save(summaryStream);
        package[RecordTableEnumerator.b("", 11)] = summaryStream;
        MemoryStream documentSummaryStream = new MemoryStream();
        documentSummaryList.Save(documentSummaryStream);
        package[RecordTableEnumerator.b("", 11)] = documentSummaryStream;
        // Restores the stored text to the built-in collection and drops the temporary custom entry
        // added before saving.
        if (storedText != null && storedText != "") {
            builtInProperties.SetStoredText(storedText);
            customProperties.Remove(RecordTableEnumerator.b("", 11));
        }
    }

    //***********************
    private void FillSections(ItemTarget target) {
        foreach (Cell2 item in target) {
            switch (item.GetKind()) {
                case EntryKind.Custom:
                    // Generated names are written as null, so a placeholder name built by
                    // LoadRecords is not saved as a real name.
                    string name = item.IsNameGenerated() ? null : item.GetName();
                    customSection.GetRecords().Add(new ValueRecord2(item.GetId(), name, item.GetValue()));
                    break;
                case EntryKind.Summary:
                    object value = item.GetValue();
                    switch ((ValueType2)item.GetId()) {
                        case ValueType2.RevisionNumber:
                            value = value.ToString();
                            break;
                        case ValueType2.EditTime:
                            // This reverses LoadRecords: 90.0 minutes becomes FileTimeOrigin plus
                            // 90 minutes. A value that is not a boxed double makes the cast throw.
                            TimeSpan span = TimeSpan.FromMinutes((double)value);
                            value = FileTimeOrigin + span;
                            break;
                    }
                    summarySection.GetRecords().Add(new ValueRecord2(item.GetId(), null, value));
                    break;
                case EntryKind.DocumentSummary:
                    documentSummarySection.GetRecords().Add(new ValueRecord2(item.GetId(), null, item.GetValue()));
                    break;
                default:
                    throw new Exception(RecordTableEnumerator.b("", 7));
            }
        }
    }
}
