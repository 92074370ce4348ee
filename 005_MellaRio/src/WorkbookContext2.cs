/// <summary>
/// Keeps lookup tables for a WorkbookContext. The main table maps integer ids to ReaderOptions
/// objects, each built from a WorksheetRecord plus an id, a code and a text. AddEntry fills that
/// table and GetRecord reads it back. Index, Cache, Entries and Overrides are exposed through
/// properties, and SetIndex and GetIndex reach the same field as Index. WriteRecords and WriteItems
/// hand the index table and the caller's list to XmlMapper.msr, so the index must be assigned
/// before either is called.
/// </summary>
internal class WorkbookContext2 {
    internal WorkbookContext Book;
    private System.Collections.Hashtable index;
    private System.Collections.Hashtable entries;
    private System.Collections.Hashtable cache;
    internal System.Collections.Hashtable Aliases;
    internal System.Collections.Hashtable Lookup;
    internal System.Collections.Hashtable Labels;
    internal string Caption;
    internal System.Collections.ArrayList Pending = new System.Collections.ArrayList();
    private System.Collections.Hashtable overrides = new System.Collections.Hashtable();
    internal System.Collections.ArrayList Queue = new System.Collections.ArrayList();
    /// <summary>
    /// Only entries and Labels are created here; index, cache, Aliases and Lookup stay null until
    /// something assigns them.
    /// </summary>
    internal WorkbookContext2(WorkbookContext book) {
        Book = book;
        entries = new System.Collections.Hashtable();
        Labels = new System.Collections.Hashtable();
    }

    internal void AddEntry(WorksheetRecord record, int id, string code, string text) {
        int value;
        ReaderOptions options;
        int key = 18;
        value = CodeMapper.ParseInvariantInt(code);
        // Any code that parses to less than 1 is rejected, with the code itself appended to the
        // exception message.
        if (value < 1) {
            throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + code);
        }

        // The new options object gets this context and the record, and then the id, code and text
        // are copied into its htm, htn and hto members.
        options = new ReaderOptions(this, record);
        options.htm = id;
        options.htn = code;
        options.hto = text;
        // Hashtable.Add throws on a duplicate id, so each id can be registered only once and an
        // earlier entry is never replaced.
        entries.Add((object)id, (object)options);
    }

    /// <summary>
    /// An unknown id throws ApplicationException rather than returning null; a known id returns the
    /// htp member of its stored options.
    /// </summary>
    internal WorksheetRecord GetRecord(int id) {
        int key = 17;
        if (!entries.ContainsKey((object)id)) {
            throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        return ((ReaderOptions)entries[(object)id]).htp;
    }

    internal void SetIndex(System.Collections.Hashtable value) {
        index = value;
    }

    internal System.Collections.Hashtable GetIndex() {
        return index;
    }

    /// <summary>
    /// Shares the backing field with SetIndex and GetIndex.
    /// </summary>
    internal System.Collections.Hashtable Index {
        get {
            return index;
        }
        set {
            index = value;
        }
    }

    internal System.Collections.Hashtable Cache {
        get {
            return cache;
        }
        set {
            cache = value;
        }
    }

    /// <summary>
    /// Assigning this replaces the table that AddEntry and GetRecord both use.
    /// </summary>
    internal System.Collections.Hashtable Entries {
        get {
            return entries;
        }
        set {
            entries = value;
        }
    }

    internal System.Collections.Hashtable Overrides {
        get {
            return overrides;
        }
        set {
            overrides = value;
        }
    }

    internal System.Collections.Hashtable GetEntries() {
        return entries;
    }

    /// <summary>
    /// Calls msr eight times, each with the index, the list and a label built with key 13.
    /// </summary>
    internal void WriteRecords(System.Collections.ArrayList list) {
        int key = 13;
        XmlMapper.msr(index, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        XmlMapper.msr(index, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        XmlMapper.msr(index, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        XmlMapper.msr(index, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        XmlMapper.msr(index, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        XmlMapper.msr(index, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        XmlMapper.msr(index, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        XmlMapper.msr(index, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    }

    /// <summary>
    /// Calls msr six times, each with the index, the list and a label built with key 3.
    /// </summary>
    internal void WriteItems(System.Collections.ArrayList list) {
        int key = 3;
        XmlMapper.msr(index, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        XmlMapper.msr(index, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        XmlMapper.msr(index, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        XmlMapper.msr(index, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        XmlMapper.msr(index, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        XmlMapper.msr(index, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    }
}
