/*
 * Reads a binary pivot cache definition part as a stream of typed records and builds one
 * ArrayConstant cache, which it adds to the workbook's pivot cache collection. ProcessRecord
 * creates the cache and sends each record type to a parser. Each nested parser loops over records
 * until its own closing type, skips one byte after that type, and skips records it does not handle
 * by their stored length. All parsers share m_buff, m_record and m_cache, so every record read
 * replaces the previous record's bytes. ResolveReference depends on the relation id that
 * ParseDefinition stores, so it has effect only after ProcessRecord has read a definition header.
 */
using System;
using System.Collections;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;

/// <summary>
/// Parses the records of a pivot cache definition part.
/// </summary>
internal partial class RecordParser3
{
    #region field
    /// <summary>
    /// Extracts each record's body bytes from the record stream; it is also handed to the loader
    /// that ResolveReference creates.
    /// </summary>
    private BinaryPartReader m_reader;
    private Workbook2 m_workbook;
    private PackageArchive m_archive;
    private WorkbookContext m_context;
    /// <summary>
    /// Set by ProcessRecord and read by every parser, so the parsers must only run inside a
    /// ProcessRecord call.
    /// </summary>
    private RecordStream m_recordReader;
    /// <summary>
    /// The cache being built; each ProcessRecord call replaces it with a new instance.
    /// </summary>
    private ArrayConstant m_cache;
    /// <summary>
    /// The workbook's pivot cache collection, fetched once in the constructor; ProcessRecord
    /// appends to it and raises its MaxId.
    /// </summary>
    private RecordCollection2 m_caches;
    /// <summary>
    /// Sheet resolved by the most recent source record; ParseWorksheetSource falls back to it when
    /// a record carries no sheet name.
    /// </summary>
    private SheetContext3 m_sheet;
    /// <summary>
    /// Type of the record read last; ResolveReference includes it in the message of its
    /// missing-part error.
    /// </summary>
    private int m_record;
    /// <summary>
    /// Body of the current record; every ExtractPartBytes call overwrites it, so all offsets read
    /// from it refer to the record read just before.
    /// </summary>
    private byte[] m_buff;
    /// <summary>
    /// Only SkipRecord sets and uses this.
    /// </summary>
    private int m_recordLength;
    private string m_bookName;
    private string m_partName;
    private string m_preSheetName;
    /// <summary>
    /// Relation id read from the definition header; while it stays null, ResolveReference returns
    /// without loading anything.
    /// </summary>
    private string m_relationId;
    #endregion

    #region .ctor
    /// <summary>
    /// Initializes a new instance of the <see cref="RecordParser3" /> class.
    /// </summary>
    /// <param name="reader">The part reader.</param>
    /// <param name="context">The workbook context.</param>
    /// <param name="bookName">The book name.</param>
    /// <param name="partName">The part name.</param>
    /// <param name="archive">The package archive.</param>
    /// <param name="preSheetName">Name of the pre sheet.</param>
    internal RecordParser3(BinaryPartReader reader, WorkbookContext context, string bookName, string partName, PackageArchive archive, string preSheetName)
    {
        m_reader = reader;
        m_context = context;
        m_bookName = bookName;
        // The collection is fetched here once, so every cache this instance creates joins the same
        // collection.
        m_caches = context.Workbook.GetBook().GetPivotCaches();
        m_workbook = context.Workbook;
        m_partName = partName;
        m_archive = archive;
        m_preSheetName = preSheetName;
    }
    #endregion

    #region properties
    /// <summary>
    /// Gets or sets the cache that is being read.
    /// </summary>
    internal ArrayConstant CurrentRecord
    {
        get { return m_cache; }
        set { m_cache = value; }
    }
    #endregion

    #region public method
    /// <summary>
    /// Reads the records of the cache definition.
    /// </summary>
    /// <param name="recordReader">The record reader.</param>
    internal void ProcessRecord(RecordStream recordReader)
    {
        // The stream is stored first because every parser called below reads from the field, not
        // from a parameter.
        m_recordReader = recordReader;
        // A new cache is made per call, so a parser instance can process several definitions, each
        // adding its own cache.
        m_cache = new ArrayConstant(m_caches);
        m_cache.Id = ValueConverter2.ParseId(m_partName);
        // The index is taken before the add, so the first cache gets 0 and the second gets 1.
        m_cache.Index = m_caches.Count;
        m_cache.SourceSheetName = m_preSheetName;
        // The cache is added before any record is read, so it stays in the collection even if
        // parsing later throws.
        m_caches.Add(m_cache);
        // MaxId is only raised, never lowered: caches with ids 3 and then 7 leave it at 7, and the
        // reverse order also leaves 7.
        if (m_cache.Id > m_caches.MaxId)
            m_caches.MaxId = m_cache.Id;
        // Loops until the closing record type; each case below reads the whole record body or
        // hands it to a parser that reads it.
        while (true)
        {
            m_record = m_recordReader.ReadRecordType();
            switch (m_record)
            {
                case 179:
                    ParseDefinition();
                    break;
                case 180:
                    // After the closing type, one more byte is skipped before returning, as all
                    // nested loops in this class do.
                    m_recordReader.Skip(1L);
                    return;
                case 183:
                    ParseField();
                    break;
                case 185:
                    ParseSource();
                    break;
                case 245:
                    ParseCalculatedItem();
                    break;
                default:
                    // Types without a case are skipped by their length, which keeps the stream
                    // aligned on the next record type.
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Loads the cache records part the definition refers to.
    /// </summary>
    internal void ResolveReference()
    {
        // The same key is passed to RecordTableEnumerator.b for the error text and for the part
        // path prefix.
        int key = 10;
        Hashtable relations = m_context.GetRelations();
        // With no relation table, or no relation id read from the definition, nothing is loaded
        // and no error is raised.
        if (relations == null)
            return;
        if (m_relationId == null)
            return;
        // An id that is present but absent from the relation table throws with
        // ErrorCode2.MissingPart; the message embeds m_record, the type of the last record read.
        if (!relations.ContainsKey(m_relationId))
            throw new FormulaException(ErrorCode2.MissingPart, string.Concat((object)RecordTableEnumerator.b("", key), (object)m_record, (object)RecordTableEnumerator.b("", key)));
        PartEntry entry = (PartEntry)relations[m_relationId];
        // The loader fills the same cache object that ProcessRecord built, using the entry's path.
        RecordTableLoader loader = new RecordTableLoader(m_reader, m_context, m_cache, entry.Path, m_archive);
        // Only the file name of the entry path is kept; the directory part is replaced by the
        // prefix string, so the part is looked up under that fixed prefix in the archive.
        string partPath = RecordTableEnumerator.b("", key) + Path.GetFileName(entry.Path);
        loader.Load(BinaryPartReader.ReadPartBytes(m_archive, partPath));
    }
    #endregion

    #region private method
    /// <summary>
    /// Skips the body of the current record.
    /// </summary>
    private void SkipRecord()
    {
        // Reads the body length and skips exactly that many bytes, leaving the stream at the next
        // record type.
        m_recordLength = m_recordReader.ReadRecordLength();
        m_recordReader.Skip((long)m_recordLength);
    }

    /// <summary>
    /// Marks the cache as having a source that cannot be read.
    /// </summary>
    private void MarkUnsupported()
    {
        // Records which book and part hold the cache in the package's list of unsupported caches,
        // then flags the cache; every caller returns right after this call.
        CellEntry3 entry = new CellEntry3();
        entry.BookName = m_bookName;
        entry.PartName = m_partName;
        m_workbook.Package.PivotParts.UnsupportedCaches.Add((object)entry);
        m_cache.IsUnsupported = true;
    }

    /// <summary>
    /// Reads the cache definition header.
    /// </summary>
    private void ParseDefinition()
    {
        // Only bytes 3 to 20 and the two strings from offset 21 are read; the other header bytes
        // are not used.
        m_buff = m_reader.ExtractPartBytes(m_recordReader);
        byte flags = m_buff[3];
        // Bit 1 of byte 3 goes to SetFlag slot 1 and bit 4 to SetRefreshOnLoad; for example, a
        // flags byte of 5 sets both true and a byte of 4 sets only refresh-on-load.
        if ((flags & 1) != 1)
            m_cache.SetFlag(false, 1);
        else
            m_cache.SetFlag(true, 1);
        if ((flags & 4) == 0)
            m_cache.SetRefreshOnLoad(false);
        else
            m_cache.SetRefreshOnLoad(true);
        // BitConverter uses the host's byte order, so these reads match the stored values on a
        // little-endian host.
        m_cache.MissingItemsLimit = BitConverter.ToInt32(m_buff, 4);
        m_cache.RecordCount = BitConverter.ToInt32(m_buff, 17);
        // The first string after offset 21 is read only to move the offset past it; the second one
        // is the relation id.
        int offset = 21;
        BiffTextReader.ReadString(m_buff, ref offset);
        m_relationId = BiffTextReader.ReadString(m_buff, ref offset);
    }

    /// <summary>
    /// Reads the cache source.
    /// </summary>
    private void ParseSource()
    {
        m_buff = m_reader.ExtractPartBytes(m_recordReader);
        // The raw int at offset 0 is mapped by TypeMapper before the check below.
        int sourceType = BitConverter.ToInt32(m_buff, 0);
        m_cache.SourceType = TypeMapper.ToSourceType(sourceType);
        // Only worksheet and consolidation sources go on; for any other source type the cache is
        // marked unsupported and the method returns before reading the nested records, so those
        // are read by ProcessRecord's loop.
        if (m_cache.SourceType != ReadResult.Worksheet && m_cache.SourceType != ReadResult.Consolidation)
        {
            MarkUnsupported();
            return;
        }
        // Reads nested source records until type 186; a source may hold a worksheet part, a
        // consolidation part or both, each parsed as it appears.
        while (true)
        {
            m_record = m_recordReader.ReadRecordType();
            switch (m_record)
            {
                case 186:
                    m_recordReader.Skip(1L);
                    return;
                case 187:
                    ParseWorksheetSource();
                    break;
                case 207:
                    ParseConsolidation();
                    break;
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads a consolidation source.
    /// </summary>
    private void ParseConsolidation()
    {
        // The consolidation header body is read only to advance the stream; none of its bytes are
        // used.
        m_buff = m_reader.ExtractPartBytes(m_recordReader);
        while (true)
        {
            m_record = m_recordReader.ReadRecordType();
            switch (m_record)
            {
                // Page fields and range sets are handled in whatever order they appear, until the
                // closing type.
                case 208:
                    m_recordReader.Skip(1L);
                    return;
                case 209:
                    ParsePageFields();
                    break;
                case 215:
                    ParseRangeSets();
                    break;
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the consolidation ranges.
    /// </summary>
    private void ParseRangeSets()
    {
        // The count at offset 0 sizes RangePages; each range record that follows fills the slot at
        // the next index.
        m_buff = m_reader.ExtractPartBytes(m_recordReader);
        // Collects one ParseState per range record that resolves; the records that fail return
        // early and add nothing.
        ArrayList ranges = new ArrayList();
        int index = 0;
        int count = BitConverter.ToInt32(m_buff, 0);
        m_cache.RangePages = new int[count][];
        while (true)
        {
            m_record = m_recordReader.ReadRecordType();
            switch (m_record)
            {
                case 216:
                    // Ranges are replaced only when at least one state was collected, so an empty
                    // range set leaves any earlier Ranges value in place.
                    if (ranges.Count != 0)
                    {
                        m_cache.Ranges = new ParseState[ranges.Count];
                        for (int i = 0; i < ranges.Count; i++)
                            m_cache.Ranges[i] = (ParseState)ranges[i];
                    }
                    m_recordReader.Skip(1L);
                    return;
                case 217:
                    // The index rises for every range record, including those that end up marked
                    // unsupported, so RangePages stays aligned with the record order.
                    ParseRangeSet(ranges, index);
                    index++;
                    break;
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads one consolidation range.
    /// </summary>
    /// <param name="ranges">The ranges read so far.</param>
    /// <param name="index">The index of the range.</param>
    private void ParseRangeSet(ArrayList ranges, int index)
    {
        int key = 12;
        m_buff = m_reader.ExtractPartBytes(m_recordReader);
        // The four page indexes of this range come from offsets 0, 4, 8 and 12.
        m_cache.RangePages[index] = new int[4];
        m_cache.RangePages[index][0] = BitConverter.ToInt32(m_buff, 0);
        m_cache.RangePages[index][1] = BitConverter.ToInt32(m_buff, 4);
        m_cache.RangePages[index][2] = BitConverter.ToInt32(m_buff, 8);
        m_cache.RangePages[index][3] = BitConverter.ToInt32(m_buff, 12);
        byte flags = m_buff[16];
        // Bit 1 of byte 16 chooses between a defined name and a cell area as the range source.
        bool isName = (flags & 1) == 1;
        byte options = m_buff[18];
        // In byte 18, bit 1 means a relation string is present and bit 2 means a sheet name is
        // present; they are read in the order sheet name, relation, then name or area, starting at
        // offset 19.
        bool hasRelation = (options & 1) == 1;
        bool hasSheetName = (options & 2) != 0;
        string name = null;
        string sheetName = null;
        CellRange area = default(CellRange);
        int offset = 19;
        if (hasSheetName)
            sheetName = BiffTextReader.ReadString(m_buff, ref offset);
        // The relation string is read only to move past it.
        if (hasRelation)
            BiffTextReader.ReadString(m_buff, ref offset);
        if (isName)
            name = BiffTextReader.ReadString(m_buff, ref offset);
        else
            area = BiffTextReader.ReadRange(m_buff, offset);

        // A cell area with a sheet name becomes a range on that sheet; an unknown sheet name marks
        // the cache unsupported.
        if (name == null && sheetName != null)
        {
            m_sheet = m_workbook.GetBook().GetSheet(sheetName);
            if (m_sheet == null)
            {
                MarkUnsupported();
                return;
            }
            // Sizes come from inclusive bounds: rows 2 through 11 and columns 0 through 3 give 10
            // rows and 4 columns.
            CellRange5 range = new CellRange5(area.FirstRow, area.FirstColumn, area.LastRow - area.FirstRow + 1, area.LastColumn - area.FirstColumn + 1, m_sheet.GetWorksheet());
            string address;
            // The address is the sheet name, the key string, then the range address; names that
            // need quoting are also preceded by the key string.
            if (!NameValidator.NeedsQuotes(m_sheet.GetName()))
                address = m_sheet.GetName() + RecordTableEnumerator.b("", key) + range.GetAddress();
            else
                address = RecordTableEnumerator.b("", key) + m_sheet.GetName() + RecordTableEnumerator.b("", key) + range.GetAddress();
            ParseState state = new ParseState(m_cache, m_sheet, address);
            state.SourceRange = range;
            state.Range = range;
            ranges.Add((object)state);
            // The state keeps the sheet name as written in the record, not the name returned by
            // the sheet.
            state.Reference.SetSheetName(sheetName);
            int columns = range.GetColumnCount();
            // Each resolved range overwrites the cache's counts, so when several range records
            // resolve, the last one decides the field and row counts.
            m_cache.FieldCount = columns;
            m_cache.ColumnCount = columns;
            // The first row is not counted as data: a 10-row range gives 9 data rows.
            m_cache.DataRowCount = range.GetRowCount() - 1;
            m_cache.Sheet = m_sheet;
            m_cache.Fields = new ArrayList(m_cache.FieldCount);
            // The row index is sized for the larger of the range's data rows and the record count
            // from the header, for example 9 and 12 give 12.
            int rowCount = Math.Max(m_cache.DataRowCount, m_cache.RecordCount);
            m_cache.RowIndex = new RowIndex(m_cache, rowCount, m_cache.FieldCount);
            return;
        }

        // This path handles defined names; a sheet name narrows the lookup to that sheet's scope
        // and must name an existing sheet.
        bool noSheet = sheetName == null;
        if (!noSheet)
        {
            m_sheet = m_workbook.GetBook().GetSheet(sheetName);
            if (m_sheet == null)
            {
                MarkUnsupported();
                return;
            }
        }
        bool resolvedGlobally = false;
        int sheetIndex = noSheet ? -1 : m_sheet.GetIndex();
        // A name scoped to the sheet is tried first, with index -1 when no sheet was given; when
        // it is not found, the workbook-wide lookup is tried.
        Cell definedName = m_workbook.GetBook().GetNames().Find(name, sheetIndex);
        if (definedName == null)
        {
            resolvedGlobally = true;
            definedName = m_workbook.GetBook().GetNames().Find(name);
        }
        if (definedName == null)
        {
            MarkUnsupported();
            return;
        }
        // When only the workbook-wide lookup found the name, the sheet is taken from the name's
        // scope.
        if (resolvedGlobally)
            m_sheet = definedName.GetScope().GetSheetContext();
        CellRange5 nameRange = definedName.GetRange();
        // A name that does not resolve to a range marks the cache unsupported.
        if (nameRange == null)
        {
            MarkUnsupported();
            return;
        }
        // For names, the state's address is the name itself rather than a sheet-qualified range
        // address.
        ParseState nameState = new ParseState(m_cache, m_sheet, name);
        nameState.SourceRange = nameRange;
        nameState.Range = nameRange;
        ranges.Add((object)nameState);
        int nameColumns = nameRange.GetColumnCount();
        m_cache.FieldCount = nameColumns;
        m_cache.ColumnCount = nameColumns;
        m_cache.DataRowCount = nameRange.GetRowCount() - 1;
        m_cache.Sheet = m_sheet;
        m_cache.Fields = new ArrayList(m_cache.FieldCount);
        // Unlike the cell area path, this row index is sized from the range's data rows only,
        // without the header's record count.
        m_cache.RowIndex = new RowIndex(m_cache, m_cache.DataRowCount, m_cache.FieldCount);
    }

    /// <summary>
    /// Reads the page fields of a consolidation source.
    /// </summary>
    private void ParsePageFields()
    {
        m_buff = m_reader.ExtractPartBytes(m_recordReader);
        int count = BitConverter.ToInt32(m_buff, 0);
        // A cache with a single page gets one slot whatever count the record holds; otherwise one
        // slot per page field.
        if (m_cache.HasSinglePage)
            m_cache.PageItems = new string[1][];
        else
            m_cache.PageItems = new string[count][];
        int index = 0;
        while (true)
        {
            m_record = m_recordReader.ReadRecordType();
            switch (m_record)
            {
                case 210:
                    m_recordReader.Skip(1L);
                    return;
                case 211:
                    // Each page items record fills the next slot in PageItems, in record order.
                    ParsePageItems(index);
                    index++;
                    break;
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the items of one page field.
    /// </summary>
    /// <param name="index">The index of the page field.</param>
    private void ParsePageItems(int index)
    {
        m_buff = m_reader.ExtractPartBytes(m_recordReader);
        // The count at offset 0 sizes the item array, which is stored before its strings are read
        // so the slot is filled even if the list ends early.
        int count = BitConverter.ToInt32(m_buff, 0);
        string[] items = new string[count];
        m_cache.PageItems[index] = items;
        int item = 0;
        while (true)
        {
            m_record = m_recordReader.ReadRecordType();
            switch (m_record)
            {
                case 212:
                    m_recordReader.Skip(1L);
                    return;
                case 213:
                    m_buff = m_reader.ExtractPartBytes(m_recordReader);
                    int offset = 0;
                    // Each string record holds one item string at offset 0 and fills the next
                    // array slot.
                    items[item] = BiffTextReader.ReadString(m_buff, ref offset);
                    item++;
                    break;
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads a worksheet source.
    /// </summary>
    private void ParseWorksheetSource()
    {
        // The same key builds the name prefix tested below and the separator and quote strings of
        // the addresses.
        int key = 9;
        ArrayList ranges = new ArrayList();
        string name;
        string sheetName = null;
        // Strings in this record start at offset 3.
        int offset = 3;
        m_buff = m_reader.ExtractPartBytes(m_recordReader);
        bool hasSheetName = (m_buff[2] & 2) == 1;
        // Bit 1 of byte 0 chooses a defined name source; otherwise the record holds a sheet name
        // and a cell area.
        if ((m_buff[0] & 1) != 0)
        {
            if (hasSheetName)
                sheetName = BiffTextReader.ReadString(m_buff, ref offset);
            name = BiffTextReader.ReadString(m_buff, ref offset);
            // A name that starts with the prefix string loses its first character before lookup.
            if (name.StartsWith(RecordTableEnumerator.b("", key)))
                name = name.Substring(1);
            // An empty sheet name counts as no sheet name.
            bool noSheet = sheetName == null ? true : sheetName == "";
            bool resolvedGlobally = false;
            // When a sheet name is present, the scope index comes from m_sheet, the sheet already
            // resolved earlier, not from a lookup of the name read here.
            int sheetIndex = noSheet ? -1 : m_sheet.GetIndex();
            Cell definedName = m_workbook.GetBook().GetNames().Find(name, sheetIndex);
            if (definedName == null)
            {
                resolvedGlobally = true;
                definedName = m_workbook.GetBook().GetNames().Find(name);
            }
            // A name that cannot be found is kept as SourceName and the method returns without
            // marking the cache unsupported and without setting Ranges or SourceData.
            if (definedName == null)
            {
                m_cache.SourceName = name;
                return;
            }
            // Only a name found by the workbook-wide lookup that has a scope changes the current
            // sheet.
            if (resolvedGlobally && definedName.GetScope() != null)
                m_sheet = definedName.GetScope().GetSheetContext();
            CellRange5 nameRange = definedName.GetRange();
            // A name without a range is handled the same way as an unknown name.
            if (nameRange == null)
            {
                m_cache.SourceName = name;
                return;
            }
            // Without a sheet the address is the name; with one it is the sheet-qualified range
            // address, quoted when the sheet name needs it.
            string nameAddress = name;
            if (!noSheet)
            {
                if (!NameValidator.NeedsQuotes(m_sheet.GetName()))
                    nameAddress = m_sheet.GetName() + RecordTableEnumerator.b("", key) + nameRange.GetAddress();
                else
                    nameAddress = RecordTableEnumerator.b("", key) + m_sheet.GetName() + RecordTableEnumerator.b("", key) + nameRange.GetAddress();
            }
            ParseState nameState = new ParseState(m_cache, m_sheet, nameAddress);
            nameState.SourceRange = nameRange;
            nameState.Range = nameRange;
            ranges.Add((object)nameState);
            int nameColumns = nameRange.GetColumnCount();
            m_cache.FieldCount = nameColumns;
            m_cache.ColumnCount = nameColumns;
            m_cache.DataRowCount = nameRange.GetRowCount() - 1;
            m_cache.Sheet = m_sheet;
            // This branch sets the counts and the field list but creates no row index.
            m_cache.Fields = new ArrayList(m_cache.FieldCount);
        }
        else
        {
            sheetName = BiffTextReader.ReadString(m_buff, ref offset);
            SheetContext3 sheet;
            // A missing or empty sheet name falls back to the sheet resolved earlier; if that
            // sheet, or the named sheet, is null the method returns with nothing changed.
            if (sheetName == null || sheetName == "")
                sheet = m_sheet;
            else
                sheet = m_workbook.GetBook().GetSheet(sheetName);
            if (sheet == null)
                return;
            // The cell area follows the sheet name string, at the offset ReadString leaves.
            CellRange area = BiffTextReader.ReadRange(m_buff, offset);
            // Row and column counts come from inclusive bounds, as in ParseRangeSet.
            CellRange5 range = new CellRange5(area.FirstRow, area.FirstColumn, area.LastRow - area.FirstRow + 1, area.LastColumn - area.FirstColumn + 1, sheet.GetWorksheet());
            string address;
            if (!NameValidator.NeedsQuotes(sheet.GetName()))
                address = sheet.GetName() + RecordTableEnumerator.b("", key) + range.GetAddress();
            else
                address = RecordTableEnumerator.b("", key) + sheet.GetName() + RecordTableEnumerator.b("", key) + range.GetAddress();
            ParseState state = new ParseState(m_cache, sheet, address);
            state.SourceRange = range;
            state.Range = range;
            ranges.Add((object)state);
            state.Reference.SetSheetName(sheetName);
            int columns = range.GetColumnCount();
            m_cache.FieldCount = columns;
            m_cache.ColumnCount = columns;
            m_cache.DataRowCount = range.GetRowCount() - 1;
            // The cache's sheet is set from m_sheet, while the range and the state use the sheet
            // found above.
            m_cache.Sheet = m_sheet;
            m_cache.Fields = new ArrayList(m_cache.FieldCount);
            // Sized for the larger of the data rows and the header's record count, as in
            // ParseRangeSet.
            int rowCount = Math.Max(m_cache.DataRowCount, m_cache.RecordCount);
            m_cache.RowIndex = new RowIndex(m_cache, rowCount, m_cache.FieldCount);
        }
        // SourceData is cleared on both branches that reach this point; the early returns leave it
        // unchanged.
        m_cache.SourceData = null;
        // Ranges is replaced only when a state was built, which both branches do once they get
        // here.
        if (ranges.Count != 0)
        {
            m_cache.Ranges = new ParseState[ranges.Count];
            for (int i = 0; i < ranges.Count; i++)
                m_cache.Ranges[i] = (ParseState)ranges[i];
        }
    }

    /// <summary>
    /// Reads one cache field.
    /// </summary>
    private void ParseField()
    {
        m_buff = m_reader.ExtractPartBytes(m_recordReader);
        // Byte 0 holds the caption flag and bit 1 of byte 1 marks a formula field.
        byte flags = m_buff[0];
        byte options = m_buff[1];
        bool hasCaption = (flags & 8) == 1;
        bool hasFormula = (options & 1) == 1;
        // Each field record appends one field; the list is created here when no source record has
        // created it yet.
        CacheField field = new CacheField(m_cache);
        field.SetContainsItems(false);
        if (m_cache.Fields == null)
            m_cache.Fields = new ArrayList();
        m_cache.Fields.Add((object)field);
        // The field name starts at offset 20, and an optional caption string follows it.
        int offset = 20;
        field.Name = BiffTextReader.ReadString(m_buff, ref offset);
        if (hasCaption)
            BiffTextReader.ReadString(m_buff, ref offset);
        if (hasFormula)
        {
            field.SetHasFormula(true);
            // The formula length sits at the current offset and is checked against the bytes left;
            // the formula bytes start 4 bytes after it.
            int length = ReadItemCount(offset, true);
            if (length > 0)
            {
                field.FormulaData = new byte[length];
                Array.Copy(m_buff, offset + 4, field.FormulaData, 0, length);
                // Only an empty token list is created here; the copied bytes are not parsed in
                // this method.
                field.FormulaTokens = new ArrayList();
            }
        }
        // Items starts empty so ParseSharedItems and later loaders can append to it.
        field.Items = new ArrayList();
        while (true)
        {
            m_record = m_recordReader.ReadRecordType();
            // Type 184 closes the field; shared items and group records may appear in any order
            // before it.
            if (m_record == 184)
            {
                m_recordReader.Skip(1L);
                return;
            }
            if (m_record == 189)
                ParseSharedItems(field);
            else if (m_record == 219)
                ParseFieldGroup(field);
            else
                SkipRecord();
        }
    }

    /// <summary>
    /// Reads the grouping of a cache field.
    /// </summary>
    /// <param name="field">The cache field.</param>
    private void ParseFieldGroup(CacheField field)
    {
        m_buff = m_reader.ExtractPartBytes(m_recordReader);
        // The group is attached to the field and the field is flagged before its nested records
        // are read.
        SxRng group = new SxRng(field);
        field.Group = group;
        field.SetHasGroup(true);
        // The parent and base field indexes are ints at offsets 0 and 4.
        group.ParentIndex = BitConverter.ToInt32(m_buff, 0);
        group.BaseIndex = BitConverter.ToInt32(m_buff, 4);
        // Group items, range settings and discrete indexes are each parsed when their record
        // appears, until type 220.
        while (true)
        {
            m_record = m_recordReader.ReadRecordType();
            switch (m_record)
            {
                case 220:
                    m_recordReader.Skip(1L);
                    return;
                case 221:
                    ParseGroupItems(group);
                    break;
                case 223:
                    ParseGroupRange(group);
                    break;
                case 225:
                    ParseDiscreteGroup(group);
                    break;
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the range settings of a field group.
    /// </summary>
    /// <param name="group">The field group.</param>
    private void ParseGroupRange(SxRng group)
    {
        m_buff = m_reader.ExtractPartBytes(m_recordReader);
        // Byte 0 is mapped to the grouping unit; bits 1, 2 and 4 of byte 1 mean auto start, auto
        // end and date bounds.
        group.GroupBy = TypeMapper.ToGroupBy((int)m_buff[0]);
        group.AutoStart = (m_buff[1] & 1) != 0;
        group.AutoEnd = (m_buff[1] & 2) != 0;
        bool isDate = (m_buff[1] & 4) != 0;
        // Start and end are doubles at offsets 2 and 10 in both cases; date bounds are converted
        // from serial numbers with the false option.
        if (!isDate)
        {
            group.StartNumber = BitConverter.ToDouble(m_buff, 2);
            group.EndNumber = BitConverter.ToDouble(m_buff, 10);
        }
        else
        {
            double start = BitConverter.ToDouble(m_buff, 2);
            double end = BitConverter.ToDouble(m_buff, 10);
            group.StartDate = DateConverter.FromSerial(start, false);
            group.EndDate = DateConverter.FromSerial(end, false);
        }
        // The interval at offset 18 is read whether the bounds are numbers or dates.
        group.Interval = BitConverter.ToDouble(m_buff, 18);
    }

    /// <summary>
    /// Reads the item indexes of a discrete group.
    /// </summary>
    /// <param name="group">The field group.</param>
    private void ParseDiscreteGroup(SxRng group)
    {
        // The header body is not used; DiscreteItems starts as a new list on every call.
        m_buff = m_reader.ExtractPartBytes(m_recordReader);
        group.DiscreteItems = new ArrayList();
        while (true)
        {
            m_record = m_recordReader.ReadRecordType();
            // Each type 26 record adds one int item index, in record order, until type 226.
            if (m_record == 26)
            {
                m_buff = m_reader.ExtractPartBytes(m_recordReader);
                group.DiscreteItems.Add((object)BitConverter.ToInt32(m_buff, 0));
            }
            else if (m_record != 226)
            {
                SkipRecord();
            }
            else
            {
                m_recordReader.Skip(1L);
                return;
            }
        }
    }

    /// <summary>
    /// Reads the items of a field group.
    /// </summary>
    /// <param name="group">The field group.</param>
    private void ParseGroupItems(SxRng group)
    {
        // The same key is passed to RecordTableEnumerator.b for each error item text.
        int key = 19;
        CellRecord8 item;
        m_buff = m_reader.ExtractPartBytes(m_recordReader);
        group.Items = new ArrayList();
        while (true)
        {
            m_record = m_recordReader.ReadRecordType();
            switch (m_record)
            {
                // Types 20 to 25 each add one item: empty, double, boolean, error text, string or
                // date, read from offset 0 of the record body.
                case 20:
                    m_buff = m_reader.ExtractPartBytes(m_recordReader);
                    item = new CellRecord8();
                    item.Value = null;
                    group.Items.Add((object)item);
                    break;
                case 21:
                    m_buff = m_reader.ExtractPartBytes(m_recordReader);
                    item = new CellRecord8();
                    item.Value = BitConverter.ToDouble(m_buff, 0);
                    group.Items.Add((object)item);
                    break;
                case 22:
                    m_buff = m_reader.ExtractPartBytes(m_recordReader);
                    item = new CellRecord8();
                    item.Value = m_buff[0] != 0;
                    group.Items.Add((object)item);
                    break;
                case 23:
                    m_buff = m_reader.ExtractPartBytes(m_recordReader);
                    item = new CellRecord8();
                    // The error code byte picks the item text; a code without a case adds the item
                    // without setting Value.
                    switch (m_buff[0])
                    {
                        case 0:
                            item.Value = RecordTableEnumerator.b("", key);
                            break;
                        case 7:
                            item.Value = RecordTableEnumerator.b("", key);
                            break;
                        case 15:
                            item.Value = RecordTableEnumerator.b("", key);
                            break;
                        case 23:
                            item.Value = RecordTableEnumerator.b("", key);
                            break;
                        case 29:
                            item.Value = RecordTableEnumerator.b("", key);
                            break;
                        case 36:
                            item.Value = RecordTableEnumerator.b("", key);
                            break;
                        case 42:
                            item.Value = RecordTableEnumerator.b("", key);
                            break;
                    }
                    group.Items.Add((object)item);
                    break;
                case 24:
                    m_buff = m_reader.ExtractPartBytes(m_recordReader);
                    item = new CellRecord8();
                    int textOffset = 0;
                    item.Value = BiffTextReader.ReadString(m_buff, ref textOffset);
                    group.Items.Add((object)item);
                    break;
                case 25:
                    m_buff = m_reader.ExtractPartBytes(m_recordReader);
                    item = new CellRecord8();
                    item.Value = ReadDate(m_buff, 0);
                    group.Items.Add((object)item);
                    break;
                case 191:
                    m_buff = m_reader.ExtractPartBytes(m_recordReader);
                    // A packed list holds a short item type at offset 0, an int count at offset 2
                    // and item data from offset 6.
                    int itemType = BitConverter.ToInt16(m_buff, 0);
                    // The count is checked against the bytes left only for types whose items take
                    // bytes: 1, 2, 4 and 32.
                    int count = ReadItemCount(2, itemType == 1 || itemType == 2 || itemType == 4 || itemType == 32);
                    int offset = 6;
                    switch (itemType)
                    {
                        // Doubles and dates take 8 bytes each, booleans 1 byte, and strings as
                        // many as ReadString consumes; for example, 3 doubles read offsets 6, 14
                        // and 22.
                        case 1:
                            for (int i = 0; i < count; i++)
                            {
                                item = new CellRecord8();
                                item.Value = BitConverter.ToDouble(m_buff, offset);
                                group.Items.Add((object)item);
                                offset += 8;
                            }
                            break;
                        case 2:
                            for (int i = 0; i < count; i++)
                            {
                                item = new CellRecord8();
                                item.Value = BiffTextReader.ReadString(m_buff, ref offset);
                                group.Items.Add((object)item);
                            }
                            break;
                        // Type 3 and any type without a case add no items, though the record body
                        // is still consumed.
                        case 3:
                            break;
                        case 4:
                            for (int i = 0; i < count; i++)
                            {
                                item = new CellRecord8();
                                item.Value = m_buff[offset] != 0;
                                group.Items.Add((object)item);
                                offset++;
                            }
                            break;
                        case 32:
                            for (int i = 0; i < count; i++)
                            {
                                item = new CellRecord8();
                                item.Value = ReadDate(m_buff, offset);
                                group.Items.Add((object)item);
                                offset += 8;
                            }
                            break;
                    }
                    break;
                case 222:
                    m_recordReader.Skip(1L);
                    return;
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the shared items of a cache field.
    /// </summary>
    /// <param name="field">The cache field.</param>
    private void ParseSharedItems(CacheField field)
    {
        int key = 3;
        m_buff = m_reader.ExtractPartBytes(m_recordReader);
        // The short at offset 0 holds the content flags; bits 4, 8, 16, 64, 128 and 512 map to
        // blank, non-date, date, number, integer and long text.
        short flags = BitConverter.ToInt16(m_buff, 0);
        field.SetContainsBlank((flags & 4) != 0);
        field.SetContainsNonDate((flags & 8) != 0);
        field.SetContainsDate((flags & 16) != 0);
        field.SetContainsNumber((flags & 64) != 0);
        field.SetContainsInteger((flags & 128) != 0);
        field.LongText = (flags & 512) != 0;
        CellRecord8 item;
        int offset;
        while (true)
        {
            m_record = m_recordReader.ReadRecordType();
            switch (m_record)
            {
                // Each item record appends one item and marks the field as holding items; the item
                // kinds match those in ParseGroupItems.
                case 20:
                    m_buff = m_reader.ExtractPartBytes(m_recordReader);
                    item = new CellRecord8();
                    item.Value = null;
                    field.Items.Add((object)item);
                    field.SetContainsItems(true);
                    break;
                case 21:
                    m_buff = m_reader.ExtractPartBytes(m_recordReader);
                    item = new CellRecord8();
                    item.Value = BitConverter.ToDouble(m_buff, 0);
                    field.Items.Add((object)item);
                    field.SetContainsItems(true);
                    break;
                case 22:
                    m_buff = m_reader.ExtractPartBytes(m_recordReader);
                    item = new CellRecord8();
                    item.Value = m_buff[0] != 0;
                    field.Items.Add((object)item);
                    field.SetContainsItems(true);
                    break;
                case 23:
                    m_buff = m_reader.ExtractPartBytes(m_recordReader);
                    item = new CellRecord8();
                    // The error code byte picks the item text; a code without a case adds the item
                    // without setting Value.
                    switch (m_buff[0])
                    {
                        case 0:
                            item.Value = RecordTableEnumerator.b("", key);
                            break;
                        case 7:
                            item.Value = RecordTableEnumerator.b("", key);
                            break;
                        case 15:
                            item.Value = RecordTableEnumerator.b("", key);
                            break;
                        case 23:
                            item.Value = RecordTableEnumerator.b("", key);
                            break;
                        case 29:
                            item.Value = RecordTableEnumerator.b("", key);
                            break;
                        case 36:
                            item.Value = RecordTableEnumerator.b("", key);
                            break;
                        case 42:
                            item.Value = RecordTableEnumerator.b("", key);
                            break;
                    }
                    field.Items.Add((object)item);
                    field.SetContainsItems(true);
                    break;
                case 24:
                    m_buff = m_reader.ExtractPartBytes(m_recordReader);
                    item = new CellRecord8();
                    offset = 0;
                    item.Value = BiffTextReader.ReadString(m_buff, ref offset);
                    field.Items.Add((object)item);
                    field.SetContainsItems(true);
                    break;
                case 25:
                    m_buff = m_reader.ExtractPartBytes(m_recordReader);
                    item = new CellRecord8();
                    item.Value = ReadDate(m_buff, 0);
                    field.Items.Add((object)item);
                    field.SetContainsItems(true);
                    break;
                // The string is read from offset 0 and the missing flag from bit 2 of the short at
                // offset 0.
                case 31:
                    m_buff = m_reader.ExtractPartBytes(m_recordReader);
                    item = new CellRecord8();
                    offset = 0;
                    item.Value = BiffTextReader.ReadString(m_buff, ref offset);
                    int itemFlags = BitConverter.ToInt16(m_buff, 0);
                    item.IsMissing = (itemFlags & 2) != 0;
                    field.Items.Add((object)item);
                    field.SetContainsItems(true);
                    break;
                case 190:
                    m_recordReader.Skip(1L);
                    return;
                case 191:
                    m_buff = m_reader.ExtractPartBytes(m_recordReader);
                    short itemType = BitConverter.ToInt16(m_buff, 0);
                    // The count is checked only for types whose items take bytes; type 256 items
                    // take none, so that count is not bounded by the record size.
                    int count = ReadItemCount(2, itemType == 1 || itemType == 2 || itemType == 4 || itemType == 16 || itemType == 32);
                    offset = 6;
                    // Every pass adds an item, so an item type without a case still adds count
                    // items with no value set.
                    for (int i = 0; i < count; i++)
                    {
                        item = new CellRecord8();
                        switch (itemType)
                        {
                            case 1:
                                item.Value = BitConverter.ToDouble(m_buff, offset);
                                offset += 8;
                                break;
                            case 2:
                                item.Value = BiffTextReader.ReadString(m_buff, ref offset);
                                break;
                            case 4:
                                item.Value = m_buff[offset] != 0;
                                offset++;
                                break;
                            case 16:
                                // Here each error code takes one byte; the offset advances past it
                                // even for codes without a case.
                                switch (m_buff[offset])
                                {
                                    case 0:
                                        item.Value = RecordTableEnumerator.b("", key);
                                        break;
                                    case 7:
                                        item.Value = RecordTableEnumerator.b("", key);
                                        break;
                                    case 15:
                                        item.Value = RecordTableEnumerator.b("", key);
                                        break;
                                    case 23:
                                        item.Value = RecordTableEnumerator.b("", key);
                                        break;
                                    case 29:
                                        item.Value = RecordTableEnumerator.b("", key);
                                        break;
                                    case 36:
                                        item.Value = RecordTableEnumerator.b("", key);
                                        break;
                                    case 42:
                                        item.Value = RecordTableEnumerator.b("", key);
                                        break;
                                }
                                offset++;
                                break;
                            case 32:
                                item.Value = ReadDate(m_buff, offset);
                                offset += 8;
                                break;
                            // Empty items consume no bytes, so the offset does not move.
                            case 256:
                                item.Value = null;
                                break;
                        }
                        field.Items.Add((object)item);
                    }
                    // The field is marked as holding items even when the count is 0.
                    field.SetContainsItems(true);
                    break;
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads a calculated item.
    /// </summary>
    private void ParseCalculatedItem()
    {
        // The calculated item is added to the cache before its formula and field settings are
        // read, so it stays in the list even if parsing fails later.
        m_buff = m_reader.ExtractPartBytes(m_recordReader);
        CalculatedItem item = new CalculatedItem(m_cache);
        if (m_cache.CalculatedItems == null)
            m_cache.CalculatedItems = new RowCollection();
        m_cache.CalculatedItems.Add(item);
        // The field index is the int at offset 0; the formula length is the int at offset 4,
        // checked against the bytes left, and its bytes start at offset 8.
        item.SetFieldIndex(BitConverter.ToInt32(m_buff, 0));
        int offset = 4;
        int length = ReadItemCount(offset, true);
        if (length > 0)
        {
            item.FormulaData = new byte[length];
            Array.Copy(m_buff, offset + 4, item.FormulaData, 0, length);
            // The formula is parsed from the bytes just copied, so FormulaData must be set before
            // ParseFormula is called.
            item.SetFormula(item.ParseFormula());
        }
        FieldSet fieldSet = new FieldSet();
        item.FieldSet = fieldSet;
        // The records after a calculated item are read here until type 248, so they never reach
        // ProcessRecord's loop.
        ParseFieldSet(item.FieldSet);
    }

    /// <summary>
    /// Reads the field settings of a calculated item.
    /// </summary>
    /// <param name="fieldSet">The field settings.</param>
    private void ParseFieldSet(FieldSet fieldSet)
    {
        // Holds the last item settings record so later child index records can attach to it.
        CellValue6 value = null;
        while (true)
        {
            m_record = m_recordReader.ReadRecordType();
            switch (m_record)
            {
                case 247:
                    m_buff = m_reader.ExtractPartBytes(m_recordReader);
                    // Byte 0 is the axis; the int at offset 4 holds the flags, and its low byte is
                    // also used as the position.
                    fieldSet.Axis = m_buff[0];
                    int flags = BitConverter.ToInt32(m_buff, 4);
                    fieldSet.SetPosition(m_buff[4]);
                    // Bits 256 through 16384 of the flags map to show all, compact, outline,
                    // subtotal top, blank row, page break and auto show.
                    fieldSet.SetShowAll((flags & 256) != 0);
                    fieldSet.SetCompact((flags & 512) != 0);
                    fieldSet.SetOutline((flags & 1024) != 0);
                    fieldSet.SetSubtotalTop((flags & 2048) != 0);
                    fieldSet.SetInsertBlankRow((flags & 4096) != 0);
                    fieldSet.SetInsertPageBreak((flags & 8192) != 0);
                    fieldSet.SetAutoShow((flags & 16384) != 0);
                    // The sort type is the low four bits of byte 6.
                    fieldSet.SetSortType((byte)(m_buff[6] & 15));
                    fieldSet.AutoSortOrder = (byte)((m_buff[6] & 240) >> 4 + m_buff[7] & 15);
                    break;
                case 248:
                    m_recordReader.Skip(1L);
                    return;
                case 251:
                    m_buff = m_reader.ExtractPartBytes(m_recordReader);
                    value = new CellValue6();
                    fieldSet.Items.Add((object)value);
                    // The int index is cut to 16 bits, so 70000 becomes 4464.
                    value.SetIndex((ushort)BitConverter.ToInt32(m_buff, 0));
                    // Item flags are the short at offset 8, bits 1 through 2048 in the order set
                    // below; byte 10 bit 1 marks details.
                    int itemFlags = BitConverter.ToInt16(m_buff, 8);
                    value.IsHidden = (itemFlags & 1) != 0;
                    value.IsCollapsed = (itemFlags & 2) != 0;
                    value.HasChildren = (itemFlags & 4) != 0;
                    value.IsCalculated = (itemFlags & 8) != 0;
                    value.IsMissing = (itemFlags & 16) != 0;
                    value.IsExpanded = (itemFlags & 32) != 0;
                    value.IsDrillable = (itemFlags & 64) != 0;
                    value.IsSelected = (itemFlags & 128) != 0;
                    value.HasName = (itemFlags & 256) != 0;
                    value.IsFiltered = (itemFlags & 512) != 0;
                    value.IsUnused = (itemFlags & 1024) != 0;
                    value.IsDataHidden = (itemFlags & 2048) != 0;
                    value.SetHasDetails((m_buff[10] & 1) != 0);
                    break;
                case 382:
                    m_buff = m_reader.ExtractPartBytes(m_recordReader);
                    // Each child index record adds to the item settings read most recently.
                    if (value.ChildIndexes == null)
                        value.ChildIndexes = new ArrayList();
                    value.ChildIndexes.Add((object)BitConverter.ToInt32(m_buff, 0));
                    break;
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads a count from the record data and checks it against the bytes that follow it.
    /// </summary>
    /// <param name="offset">The offset of the count.</param>
    /// <param name="itemsHaveData">Whether each counted item takes at least one byte.</param>
    /// <returns>The count.</returns>
    private int ReadItemCount(int offset, bool itemsHaveData)
    {
        // When itemsHaveData is true, each item needs at least one byte, so the count may not
        // exceed the bytes after the 4-byte count: a 20-byte body with the count at offset 4
        // allows at most 12.
        int count = BitConverter.ToInt32(m_buff, offset);
        // A larger count throws InvalidDataException before any array is sized or copied from it;
        // with itemsHaveData false the count is returned unchecked.
        if (itemsHaveData && count > m_buff.Length - offset - 4)
            throw new InvalidDataException();
        return count;
    }

    /// <summary>
    /// Reads a date stored as year, month, day, hour, minute and second.
    /// </summary>
    /// <param name="data">The record data.</param>
    /// <param name="offset">The offset of the date.</param>
    /// <returns>The date.</returns>
    private DateTime ReadDate(byte[] data, int offset)
    {
        // Year and month are unsigned shorts at offset and offset+2; day, hour, minute and second
        // are single bytes from offset+4.
        int year = BitConverter.ToUInt16(data, offset);
        int month = BitConverter.ToUInt16(data, 2 + offset);
        byte day = data[4 + offset];
        DateTime date;
        // A day of 0 means date only: the result is day 1 of that month at midnight and the time
        // bytes are ignored; values out of range make the DateTime constructor throw
        // ArgumentOutOfRangeException.
        if (day != 0)
            date = new DateTime(year, month, (int)data[4 + offset], (int)data[5 + offset], (int)data[6 + offset], (int)data[7 + offset]);
        else
            date = new DateTime(year, month, 1);
        return date;
    }
    #endregion
}
