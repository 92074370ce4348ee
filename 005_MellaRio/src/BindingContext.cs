/*
 * Holds the source data of a summary table and turns it into a field list, per-field item lists
 * and a table of records, then serializes that cache as bytes. The constructor picks a path by
 * mode. A worksheet source goes through CreateBlock and ParseRecords. A consolidation source goes
 * through LoadRanges, unless pages are automatic, and then BuildTable. Records mostly hold item
 * indexes into each field's Items list; the consolidation value column holds the cell value
 * itself. ConvertValue normalizes every read value and sets type flags on the field as it goes.
 * The block methods keep m_ranges in step with row and column edits, and ToBytes, Write and
 * WriteTo serialize either the parsed state or byte records kept from an earlier load.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// Source data cache of a summary table.
/// </summary>
internal class BindingContext
{
    /// <summary>
    /// Route to the owning workbook: storage, calc engine, formula parser, names and sheets are all
    /// reached through its Workbook.
    /// </summary>
    internal PartNameResolver m_resolver;
    /// <summary>
    /// Selects the parse and serialize path. Only Worksheet and Consolidation are handled; any
    /// other value throws in the constructor, CopyFrom, Size and ToBytes.
    /// </summary>
    internal CellKind Mode;
    /// <summary>
    /// One source block per reference; the worksheet path fills and reads only slot 0.
    /// </summary>
    internal CellRangeLink[] m_ranges;
    /// <summary>
    /// Page item names indexed [page field][item], with null names removed by LoadRanges.
    /// </summary>
    internal string[][] m_pageItemNames;
    /// <summary>
    /// Indexed [source range][page field]: the item each range selects for each page field, or -1
    /// for none.
    /// </summary>
    internal int[][] m_pageItemIndexes;
    /// <summary>
    /// When set, BuildTable makes its own single page field with one item per reference instead of
    /// using caller data.
    /// </summary>
    internal bool m_autoPage;
    /// <summary>
    /// Source-read field count: the range height for a worksheet, or 3 plus the page field count
    /// for consolidation.
    /// </summary>
    internal int m_fieldCount;
    /// <summary>
    /// m_fieldCount plus the calculated or grouped fields kept across a reparse; RegisterName
    /// raises it and ParseRow uses it as its search bound.
    /// </summary>
    internal int m_totalFieldCount;
    /// <summary>
    /// Worksheet: range width minus the header line. Consolidation: the sum over blocks of
    /// (width-1)*(height-1).
    /// </summary>
    internal int m_recordCount;
    /// <summary>
    /// Bit flags read by HasFlag and changed by SetFlag; IsCompressed uses bit 4.
    /// </summary>
    internal ushort m_grbit;
    internal int m_dataRangeOptions;
    /// <summary>
    /// Record table whose rows are object[] arrays with one slot per field.
    /// </summary>
    internal RecordTable2 m_records;
    internal int m_reserved;
    /// <summary>
    /// ChartFormat2 entries in field order; FindColumn treats the last entry as the owner of its
    /// reference list.
    /// </summary>
    internal ArrayList m_fields;
    /// <summary>
    /// The field list in place before the latest ParseRecords or InitializeBlocks; ParseRecords
    /// takes pending items and grouping from it by position.
    /// </summary>
    internal ArrayList m_previousFields;
    /// <summary>
    /// Formatted by NumberFormatter2 into this cache's stream name and written first by ToBytes.
    /// </summary>
    internal int m_streamId;
    internal DateTime m_modifiredDate;
    /// <summary>
    /// Fallback sheet for references that name no sheet.
    /// </summary>
    internal Worksheet2 m_sheet;
    internal int m_index;
    /// <summary>
    /// Each entry is written by WriteTo with its references, view, bands and packet.
    /// </summary>
    internal ItemCollection3 m_names;
    internal string m_sheetName = "";
    internal string m_oldSheetName = "";
    internal int m_filterRowNum = 2730;
    /// <summary>
    /// When not null, Write emits these byte arrays as they are, and CopyFrom copies only these and
    /// the stream.
    /// </summary>
    internal ArrayList m_rawRecords;
    /// <summary>
    /// Records written after the definition bytes; when it is empty, Write passes this instance
    /// itself to RecordHelper.WriteRecord.
    /// </summary>
    internal RecordList2 m_windowRecords;
    internal int m_firstReservedRow = -1;
    internal Hashtable m_lookup;
    internal string m_connection;
    /// <summary>
    /// Set by CopyFrom when the source was itself a copy; such a copy takes tracker state and the
    /// stream id instead of reparsing.
    /// </summary>
    internal bool m_isCopied;
    internal string Key;
    /// <summary>
    /// When not null, WriteTo writes these byte arrays and nothing else.
    /// </summary>
    internal ArrayList Extras;
    internal string Caption;
    /// <summary>
    /// Set by FindColumn to the last field; FormatCellRef and AppendCellRef return nothing until it
    /// is set.
    /// </summary>
    internal ChartFormat2 m_lastField;

    /// <summary>
    /// Whether the cache is kept as raw records.
    /// </summary>
    internal bool HasRows
    {
        get
        {
            // True when the cache was kept as byte records rather than parsed fields.
            return m_rawRecords != null;
        }
    }

    /// <summary>
    /// Builds the cache from source references. Worksheet mode parses only references[0];
    /// consolidation parses every reference. m_ranges is sized to references.Length before either
    /// path fills it.
    /// </summary>
    internal BindingContext(
        PartNameResolver resolver,
        CellKind mode,
        string[] references,
        RangeSource2 source,
        bool autoPage,
        int streamId,
        Worksheet2 sheet)
    {
        m_resolver = resolver;
        Mode = mode;
        m_ranges = new CellRangeLink[references.Length];
        // Initial flag word; 37 has bit 4 set, so IsCompressed starts out true.
        m_grbit = 37;
        m_reserved = 0;
        m_streamId = streamId;
        m_modifiredDate = default(DateTime);
        m_sheet = sheet;
        m_autoPage = autoPage;

        if (Mode == CellKind.Worksheet)
        {
            ParseRecords(references[0]);
        }
        else if (Mode == CellKind.Consolidation)
        {
            // Caller page data is loaded only without auto pages; with auto pages BuildTable
            // builds its own page arrays.
            if (!autoPage)
            {
                LoadRanges(source);
            }
            BuildTable(references);
        }
        else
        {
            throw new ArgumentException("");
        }

        // Every constructor leaves m_windowRecords non-null, which Write and CopyFrom depend on.
        m_windowRecords = new RecordList2();
        m_windowRecords.AddWindowRecords(this);
    }

    /// <summary>
    /// Makes an unparsed cache bound to a stream and sheet. Mode, fields, ranges and records stay
    /// unset until something like CopyFrom fills them.
    /// </summary>
    internal BindingContext(PartNameResolver resolver, int streamId, Worksheet2 sheet)
    {
        m_resolver = resolver;
        m_streamId = streamId;
        m_sheet = sheet;
        m_modifiredDate = default(DateTime);
        m_windowRecords = new RecordList2();
        m_windowRecords.AddWindowRecords(this);
    }

    /// <summary>
    /// Minimal cache with no stream or sheet. It adds no window records, so Write falls back to
    /// writing this instance through RecordHelper.
    /// </summary>
    internal BindingContext(PartNameResolver resolver)
    {
        m_resolver = resolver;
        m_modifiredDate = default(DateTime);
        m_windowRecords = new RecordList2();
    }

    /// <summary>
    /// Copies the data of another cache into this instance.
    /// </summary>
    internal void CopyFrom(BindingContext source)
    {
        // A source with raw records is copied as a new list of the same byte arrays. Its stream
        // goes into this workbook's storage under this instance's stream name, and nothing else is
        // copied.
        if (source.m_rawRecords != null)
        {
            m_rawRecords = new ArrayList();
            for (int i = 0; i < source.m_rawRecords.Count; i++)
            {
                m_rawRecords.Add(source.m_rawRecords[i]);
            }

            // A workbook with no storage gets a new compound storage first, so the stream has
            // somewhere to go.
            if (m_resolver.Workbook.Storage == null)
            {
                m_resolver.Workbook.Attach(new CompoundStorage(Workbook2.DefaultStorageName));
            }

            NameLookup storage = m_resolver.Workbook.Storage.GetRootStorage().GetStorage("");
            if (storage == null)
            {
                storage = new NameLookup(new Guid(""));
                m_resolver.Workbook.Storage.GetRootStorage().Add("", storage);
            }

            // The stream is read under the source's stream id and stored under this one's. When
            // the source has no such stream, nothing is added.
            string streamName = NumberFormatter2.FormatStreamName(m_streamId);
            MemoryStream stream = source.m_resolver.Workbook.Storage.GetRootStorage().GetStorage("")
                .GetStream(NumberFormatter2.FormatStreamName(source.m_streamId));
            if (stream != null)
            {
                storage.Add(streamName, stream);
            }
            return;
        }

        // From here on, settings are copied and m_ranges gets a new array of the same length,
        // which the mode branch below fills.
        Mode = source.Mode;
        if (source.m_ranges != null)
        {
            m_ranges = new CellRangeLink[source.m_ranges.Length];
        }
        m_grbit = source.m_grbit;
        m_reserved = 0;
        m_modifiredDate = source.m_modifiredDate;
        m_autoPage = source.m_autoPage;

        // A source that was itself a copy is not reparsed. Its tracker context and refresher
        // settings go into this workbook's calc engine, which gets a new tracker if it has none.
        // No fields or records are copied in this case.
        if (source.m_isCopied)
        {
            if (m_resolver.Workbook.CalcEngine.Tracker == null)
            {
                m_resolver.Workbook.CalcEngine.Tracker = new PathTracker(m_resolver.Workbook.CalcEngine);
                m_resolver.Workbook.CalcEngine.Tracker.Context = new Context();
            }
            m_resolver.Workbook.CalcEngine.Tracker.Context.Primary = source.m_resolver.Workbook.CalcEngine.Tracker.Context.Primary;
            m_resolver.Workbook.CalcEngine.Tracker.Context.Secondary = source.m_resolver.Workbook.CalcEngine.Tracker.Context.Secondary;
            m_resolver.Workbook.CalcEngine.Tracker.Refresher.Settings = source.m_resolver.Workbook.CalcEngine.Tracker.Refresher.Settings;
            m_streamId = source.m_streamId;
            m_isCopied = true;
            return;
        }

        // Worksheet copies resolve each source reference again in this workbook through
        // InitializeBlocks, which fills slot 0 and resets the counts and the field list.
        if (Mode == CellKind.Worksheet)
        {
            if (source.m_ranges != null)
            {
                for (int i = 0; i < source.m_ranges.Length; i++)
                {
                    InitializeBlocks(source.m_ranges[i].GetReference());
                }
            }
        }
        else if (Mode == CellKind.Consolidation)
        {
            // Consolidation copies share the page arrays with the source and rebuild blocks and
            // records from the source's reference texts.
            m_pageItemNames = source.m_pageItemNames;
            m_pageItemIndexes = source.m_pageItemIndexes;
            m_autoPage = source.m_autoPage;
            BuildTable(source.GetBlockNames());
        }
        else
        {
            throw new ArgumentException("");
        }

        // A new list holding the same field objects as the source replaces the one the mode branch
        // built.
        m_fields = new ArrayList(source.m_fields.Count);
        for (int i = 0; i < source.m_fields.Count; i++)
        {
            m_fields.Add(source.m_fields[i]);
        }
        m_records = new RecordTable2(this);
        m_records = source.m_records;
    }

    /// <summary>
    /// Finds the position of the named field, registering it when needed.
    /// </summary>
    internal int FindColumn(string name)
    {
        ArrayList fields = m_fields;
        // Matching ignores case because both sides are uppercased. A name starting with a quote
        // loses its first and last characters, so 'A B' is searched as A B.
        string upperName = name.ToUpper();
        if (upperName != null && upperName[0] == '\'')
        {
            upperName = upperName.Substring(1, upperName.Length - 2);
        }

        // The last field's Fields list holds the references searched first; the result is a
        // position in that list.
        m_lastField = (ChartFormat2)m_fields[m_fields.Count - 1];
        ArrayList references = m_lastField.Fields;
        int result = -1;
        // First pass: an existing reference whose source field has the name gives its position.
        for (int i = 0; i < references.Count; i++)
        {
            FieldInfo2 info = (FieldInfo2)references[i];
            if (((ChartFormat2)fields[(int)info.SourceIndex]).Name.ToUpper().Equals(upperName))
            {
                result = i;
                break;
            }
        }

        // Second pass: the first field with the name is appended as a new reference and its
        // position returned. For example, with 3 references a match on field 5 adds FieldInfo2(5)
        // and returns 3.
        if (result == -1)
        {
            for (int i = 0; i < fields.Count; i++)
            {
                if (((ChartFormat2)fields[i]).Name.ToUpper().Equals(upperName))
                {
                    result = references.Count;
                    references.Add(new FieldInfo2(i));
                    break;
                }
            }
        }
        // -1 when no field has the name.
        return result;
    }

    /// <summary>
    /// Adds a calculated field and publishes it to the summary tables using this cache.
    /// </summary>
    internal void RegisterName(string name, string formula)
    {
        // A duplicate name throws before anything changes. This comparison is case-sensitive,
        // unlike FindColumn.
        for (int i = 0; i < m_fields.Count; i++)
        {
            ChartFormat2 existing = (ChartFormat2)m_fields[i];
            if (existing.Name != null && existing.Name == name)
            {
                throw new FormulaException(ErrorCode3.DuplicateName, "");
            }
        }

        // The new field goes at the end of the list and is counted in the total.
        ChartFormat2 field = new ChartFormat2(this, name, formula);
        m_fields.Add(field);
        m_totalFieldCount++;
        Workbook2 workbook = m_resolver.Workbook;
        // The workbook is attached to this cache for the parse and set back to null right after.
        workbook.Attach((object)this);
        field.ParsedFormula = workbook.FormulaParser.Parse(formula, 0, 0, CalcOption.None, TextAlignment2.Left, false, false);
        workbook.Attach((object)null);

        // Every summary table whose Source is this cache gets the new field, plus any other
        // derived field it lacks by name.
        foreach (Worksheet2 sheet in m_resolver.Workbook)
        {
            if (sheet.PivotTables == null || sheet.PivotTables.Count == 0)
            {
                continue;
            }
            for (int j = 0; j < sheet.PivotTables.Count; j++)
            {
                if ((object)sheet.PivotTables.GetItem(j).Source != (object)this)
                {
                    continue;
                }
                sheet.PivotTables.GetItem(j).GetFields().Add(field);
                for (int k = 0; k < m_fields.Count; k++)
                {
                    ChartFormat2 other = (ChartFormat2)m_fields[k];
                    // Skips plain fields and the new field, which was just added.
                    if (!other.IsDerived || (object)other == (object)field)
                    {
                        continue;
                    }
                    if (sheet.PivotTables.GetItem(j).GetFields().Find(other.Name) == null)
                    {
                        sheet.PivotTables.GetItem(j).GetFields().Add(other);
                    }
                }
            }
        }
    }

    internal int Index
    {
        get
        {
            return m_index;
        }
        set
        {
            m_index = value;
        }
    }

    /// <summary>
    /// Sets the value type flags of a field from its items.
    /// </summary>
    internal void WriteCells(int fieldIndex)
    {
        // Flags are only set, never cleared. Each item's runtime type sets at most one flag;
        // values of other types, such as DateTime or bool, set none.
        ChartFormat2 field = (ChartFormat2)m_fields[fieldIndex];
        for (int i = 0; i < field.Items.Count; i++)
        {
            PendingWriteState item = (PendingWriteState)field.Items[i];
            if (item.Value is double)
            {
                field.SetHasNumbers(true);
            }
            else if (item.Value is int || item.Value is decimal)
            {
                field.SetHasIntegers(true);
            }
            else if (item.Value is string)
            {
                field.SetHasText(true);
            }
            else if (item.Value == null)
            {
                field.SetHasBlanks(true);
            }
        }
    }

    /// <summary>
    /// Resolves a reference into a source block.
    /// </summary>
    internal CellRangeLink CreateBlock(string reference)
    {
        // ParseReference returns [area, sheet], or [table, sheet, first, last] for a table column
        // span; the two- or four-element length picks the table branch below.
        CellRangeLink link = new CellRangeLink(this, m_sheet, reference);
        object[] parsed = ParseReference(m_resolver.Workbook, reference);
        object area = parsed[0];
        Worksheet2 sheet = (Worksheet2)parsed[1];
        // A reference with no sheet name falls back to this cache's sheet.
        if (sheet == null && m_sheet != null)
        {
            sheet = m_sheet;
        }

        // Defined name: its range decides the sheet, overriding the parsed one. The range is
        // labelled with the name's display text, and the block methods compare that label with
        // workbook names.
        if (area is CellReference4)
        {
            link.Range = ((CellReference4)area).GetRange();
            if (link.Range == null)
            {
                throw new ArgumentException("");
            }
            sheet = link.Range.Workbook;
            link.Range.AssignLabel(((CellReference4)area).GetDisplayText());
        }
        else if (area is AttributeRecord2)
        {
            // Table: a two-element result covers the whole table; a four-element one keeps the
            // table's Left and Right but takes Top and Bottom from parsed[2] and parsed[3].
            AttributeRecord2 table = (AttributeRecord2)area;
            CellBounds bounds = default(CellBounds);
            if (parsed.Length <= 2)
            {
                bounds.Left = table.Left;
                bounds.Right = table.Right;
                bounds.Top = table.Top;
                bounds.Bottom = table.Bottom;
            }
            else
            {
                bounds.Left = table.Left;
                bounds.Right = table.Right;
                bounds.Top = (int)parsed[2];
                bounds.Bottom = (int)parsed[3];
            }
            // Sizes are inclusive spans: Left 2 and Right 5 give 4.
            link.Range = sheet.Cells.CreateRange(bounds.Left, bounds.Top, bounds.Right - bounds.Left + 1, bounds.Bottom - bounds.Top + 1);
            if (link.Range == null)
            {
                throw new ArgumentException("");
            }
            sheet = link.Range.Workbook;
            // A column-span reference is labelled with the reference text; a whole table uses its
            // display name.
            if (parsed.Length > 2)
            {
                link.Range.AssignLabel(reference);
            }
            else
            {
                link.Range.AssignLabel(((AttributeRecord2)area).DisplayName);
            }
        }
        else
        {
            // A plain area needs a sheet, either from the reference or m_sheet, or it throws.
            if (sheet == null)
            {
                throw new ArgumentException("");
            }
            CellBounds bounds = (CellBounds)area;
            link.Range = sheet.Cells.CreateRange(bounds.Left, bounds.Top, bounds.Right - bounds.Left + 1, bounds.Bottom - bounds.Top + 1);
        }

        // The final sheet is the one owning the range for names and tables, or the parsed or
        // fallback sheet for plain areas.
        link.Sheet = sheet;
        return link;
    }

    /// <summary>
    /// Widens the source blocks after columns were inserted at their right edge.
    /// </summary>
    internal void ExtendBlocks(int index, int count, Worksheet2 sheet)
    {
        // A cache with no blocks has nothing to adjust.
        if (m_ranges == null)
        {
            return;
        }
        for (int i = 0; i < m_ranges.Length; i++)
        {
            CellRangeLink link = m_ranges[i];
            CellRange3 range = link.Range;
            CellBounds bounds = range.Bounds;
            // A block labelled with a workbook name takes that name's current range, and the
            // method returns at once, leaving any later blocks unchanged.
            for (int j = 0; j < sheet.ParentWorkbook.Names.Count; j++)
            {
                CellReference4 name = sheet.ParentWorkbook.Names.GetItem(j);
                if (range.Label == name.Name)
                {
                    link.Range = name.GetRange();
                    return;
                }
            }
            // Only blocks on the edited sheet whose Right edge equals index grow, by count: Left
            // 0, Right 4, count 2 gives width 7 instead of 5. The old label is put on the new
            // range.
            if ((object)sheet == (object)link.Sheet && index == bounds.Right)
            {
                string label = link.Range.Label;
                link.Range = new CellRange3(bounds.Left, bounds.Top, bounds.Right + count - bounds.Left + 1, bounds.Bottom - bounds.Top + 1, sheet.Cells);
                link.Range.AssignLabel(label);
            }
        }
    }

    /// <summary>
    /// Moves the source blocks after rows were inserted or removed.
    /// </summary>
    internal void AdjustBlocks(int index, int count, Worksheet2 sheet)
    {
        if (m_ranges == null)
        {
            return;
        }
        for (int i = 0; i < m_ranges.Length; i++)
        {
            CellRangeLink link = m_ranges[i];
            CellRange3 range = link.Range;
            CellBounds bounds = range.Bounds;
            // Any table on the edited sheet stops the whole adjustment.
            if (sheet.Tables != null && sheet.Tables.Count > 0)
            {
                return;
            }
            for (int j = 0; j < sheet.ParentWorkbook.Names.Count; j++)
            {
                CellReference4 name = sheet.ParentWorkbook.Names.GetItem(j);
                if (range.Label == name.Name)
                {
                    link.Range = name.GetRange();
                    return;
                }
            }
            // ExpandRangeRows computes the shifted bounds, and a new inclusive-span range is built
            // from them.
            if ((object)sheet == (object)link.Sheet)
            {
                bool expanded = false;
                CellBounds result = CellRangeZalnenor.ExpandRangeRows(bounds, index, count, ref expanded);
                link.Range = new CellRange3(result.Left, result.Top, result.Right - result.Left + 1, result.Bottom - result.Top + 1, sheet.Cells);
            }
        }
    }

    /// <summary>
    /// Moves the source blocks after columns were inserted or removed.
    /// </summary>
    internal void ResizeBlocks(int index, int count, Worksheet2 sheet)
    {
        if (m_ranges == null)
        {
            return;
        }
        for (int i = 0; i < m_ranges.Length; i++)
        {
            CellRangeLink link = m_ranges[i];
            CellRange3 range = link.Range;
            CellBounds bounds = range.Bounds;
            for (int j = 0; j < sheet.ParentWorkbook.Names.Count; j++)
            {
                CellReference4 name = sheet.ParentWorkbook.Names.GetItem(j);
                if (range.Label == name.Name)
                {
                    link.Range = name.GetRange();
                    return;
                }
            }
            // The same adjustment as AdjustBlocks, but with ExpandRangeColumns and without the
            // table check.
            if ((object)sheet == (object)link.Sheet)
            {
                bool expanded = false;
                CellBounds result = CellRangeZalnenor.ExpandRangeColumns(bounds, index, count, ref expanded);
                link.Range = new CellRange3(result.Left, result.Top, result.Right - result.Left + 1, result.Bottom - result.Top + 1, sheet.Cells);
            }
        }
    }

    /// <summary>
    /// Returns the field name of a reference, quoted when needed.
    /// </summary>
    internal string FormatCellRef(int index)
    {
        // Nothing is named until FindColumn has set m_lastField.
        if (m_lastField == null)
        {
            return "";
        }
        ArrayList references = m_lastField.Fields;
        // index is a position in the last field's reference list, mapped to the source field
        // through SourceIndex.
        FieldInfo2 info = (FieldInfo2)references[index];
        ChartFormat2 field = (ChartFormat2)m_fields[(int)info.SourceIndex];
        string name = field.Name;
        string result = "";
        // A null field name is treated as empty text.
        if (name != null)
        {
            result = name;
        }
        else
        {
            result = "";
        }
        // Names that ValueConverter flags are wrapped in single quotes, the form FindColumn strips
        // off again.
        if (!ValueConverter.RequiresQuoting(result))
        {
            return result;
        }
        result = string.Concat('\'', result, '\'');
        return result;
    }

    /// <summary>
    /// Writes the same name into the builder, but decides on quotes with
    /// ReferenceFormatter.IsNumericText instead.
    /// </summary>
    internal void AppendCellRef(StringBuilder builder, int index)
    {
        if (m_lastField == null)
        {
            return;
        }
        ArrayList references = m_lastField.Fields;
        FieldInfo2 info = (FieldInfo2)references[index];
        ChartFormat2 field = (ChartFormat2)m_fields[(int)info.SourceIndex];
        string name = field.Name;
        string result = "";
        if (name != null)
        {
            result = name;
        }
        else
        {
            result = "";
        }
        if (!ReferenceFormatter.IsNumericText(result))
        {
            builder.Append(result);
            return;
        }
        builder.Append('\'');
        builder.Append(result);
        builder.Append('\'');
    }

    /// <summary>
    /// Collects the fields that are not read from the source cells.
    /// </summary>
    internal void CollectCells(ArrayList list)
    {
        // Collects fields with a formula or marked derived, and fields with an empty item list and
        // a grouping. ParseRecords uses this to keep such fields after the source fields.
        for (int i = 0; i < m_fields.Count; i++)
        {
            ChartFormat2 field = (ChartFormat2)m_fields[i];
            if (field.Formula != null || field.IsDerived)
            {
                list.Add(field);
            }
            else if (field.Items != null && field.Items.Count == 0 && field.Grouping != null)
            {
                list.Add(field);
            }
        }
    }

    /// <summary>
    /// Returns the pending items of a field.
    /// </summary>
    internal ArrayList GetCellsOf(ChartFormat2 field)
    {
        // Only pending items are returned, and nulls are skipped. A field without items gives an
        // empty list.
        ArrayList result = new ArrayList();
        if (field.Items != null)
        {
            for (int i = 0; i < field.Items.Count; i++)
            {
                PendingWriteState item = (PendingWriteState)field.Items[i];
                if (item != null && item.IsPending)
                {
                    result.Add(item);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Resolves the block and resets the counts and field list like the start of ParseRecords, but
    /// reads no cells and builds no records.
    /// </summary>
    internal void InitializeBlocks(string reference)
    {
        CellRangeLink link = CreateBlock(reference);
        m_ranges[0] = link;
        ArrayList extraFields = new ArrayList();
        if (m_fields != null)
        {
            CollectCells(extraFields);
        }
        CellRange3 range = link.Range;
        RecordTable3 cells = link.Sheet.Cells;
        int left = range.Left;
        int top = range.Top;
        // Kept extra fields count toward the total even though they are not added back to the new
        // list here.
        m_totalFieldCount = range.Height + extraFields.Count;
        m_fieldCount = range.Height;
        m_recordCount = range.Width - 1;
        m_previousFields = m_fields;
        m_fields = new ArrayList(m_fieldCount);
    }

    /// <summary>
    /// Reads the fields, items and records of a single source range.
    /// </summary>
    internal void ParseRecords(string reference)
    {
        // A worksheet cache has a single block, held in slot 0.
        CellRangeLink link = CreateBlock(reference);
        m_ranges[0] = link;
        // Calculated and grouped fields of the old list are set aside to append after the new
        // source fields.
        ArrayList extraFields = new ArrayList();
        if (m_fields != null)
        {
            CollectCells(extraFields);
        }

        CellRange3 range = link.Range;
        RecordTable3 cells = link.Sheet.Cells;
        int left = range.Left;
        int top = range.Top;
        // Height gives the field count and width minus one the record count; the first line along
        // the width holds the field names. A block 10 wide and 4 high gives 4 fields and 9
        // records.
        m_totalFieldCount = range.Height + extraFields.Count;
        m_fieldCount = range.Height;
        m_recordCount = range.Width - 1;
        m_previousFields = m_fields;
        m_fields = new ArrayList(m_fieldCount);
        int lastColumn = cells.LastColumnIndex;
        // Records read are capped by the sheet's LastColumnIndex. With 9 records and
        // LastColumnIndex 6, lastRow is 6 and the table gets 7 rows; the extra row later points at
        // a blank item.
        int lastRow = Math.Min(lastColumn, m_recordCount);
        if (m_recordCount <= lastRow)
        {
            m_records = new RecordTable2(this, m_recordCount, m_fieldCount);
        }
        else
        {
            m_records = new RecordTable2(this, lastRow + 1, m_fieldCount);
        }

        Cell4 cell = null;
        int blankIndex = -1;
        bool isText = false;
        Hashtable fieldNames = new Hashtable();
        int suffix = 2;
        // Each pass reads one field: its header cell first, then its values across the records.
        for (int column = 0; column < range.Height; column++)
        {
            cell = cells.GetCell(left, column + top, false);
            // Repeated header text gets a suffix from one counter shared by all fields, starting
            // at 2: headers A, A, A become A, A2, A3.
            if (fieldNames.Contains(cell.Text))
            {
                string uniqueName = string.Concat(cell.Text, suffix++);
                fieldNames.Add(uniqueName, column);
                m_fields.Add(new ChartFormat2(this, uniqueName, true));
            }
            else
            {
                fieldNames.Add(cell.Text, column);
                m_fields.Add(new ChartFormat2(this, cell.Text, true));
            }

            ChartFormat2 field = (ChartFormat2)m_fields[column];
            blankIndex = -1;
            Hashtable itemIndexes = new Hashtable();
            ArrayList items = new ArrayList();
            int itemCount = 0;
            m_records.ValueFlags[column] = true;

            // Records hold item indexes: each new distinct value gets the next index, and repeats
            // reuse it.
            for (int row = 1; row <= lastRow; row++)
            {
                cell = cells.GetCell(row + left, column + top);
                object[] record = (object[])m_records.Rows[row - 1];
                object value = null;
                if (cell != null && cell.GetKind() != CellKind6.Blank)
                {
                    value = ConvertValue(cell.GetDisplayValue(), field, out isText);
                }

                // All blanks share one item made on first use. Values x, blank, x, blank give
                // items [x, blank] and record indexes 0, 1, 0, 1.
                if (value == null)
                {
                    if (blankIndex == -1)
                    {
                        blankIndex = itemCount++;
                        PendingWriteState blank = new PendingWriteState();
                        blank.Value = null;
                        items.Add(blank);
                        field.SetHasBlanks(true);
                    }
                    record[column] = blankIndex;
                    continue;
                }

                // Text is keyed uppercased, so abc and ABC share one item, whose value is the
                // first spelling seen.
                object key = isText ? ((string)value).ToUpper() : value;
                object existing = itemIndexes[key];
                if (existing != null)
                {
                    record[column] = (int)existing;
                    continue;
                }

                record[column] = itemCount;
                itemIndexes.Add(key, itemCount++);
                PendingWriteState item = new PendingWriteState();
                item.Value = value;
                items.Add(item);
            }

            // When not every record was read, one blank item is added for the unread tail and the
            // extra row points at it, unless the field already has a blank.
            if (m_recordCount > lastRow && !field.HasBlanks)
            {
                PendingWriteState blank = new PendingWriteState();
                blank.Value = null;
                items.Add(blank);
                field.SetHasBlanks(true);
                ((object[])m_records.Rows[lastRow])[column] = items.Count - 1;
            }

            // The same-position old field's pending items are appended after the parsed items, and
            // its grouping carries over.
            if (m_previousFields != null && column < m_previousFields.Count)
            {
                items.AddRange(GetCellsOf((ChartFormat2)m_previousFields[column]));
            }
            field.Items = items;
            if (m_previousFields != null && column < m_previousFields.Count)
            {
                field.Grouping = ((ChartFormat2)m_previousFields[column]).Grouping;
            }
            if (field.Grouping != null)
            {
                field.SetGrouped(true);
            }
        }

        // Kept calculated and grouped fields go after the source fields, which matches
        // m_totalFieldCount.
        for (int i = 0; i < extraFields.Count; i++)
        {
            m_fields.Add(extraFields[i]);
        }
    }

    /// <summary>
    /// Rebuilds the items of a field from the source cells.
    /// </summary>
    internal void ParseRow(ChartFormat2 field)
    {
        // The field is found by reference among the first m_totalFieldCount entries; if it is not
        // there, the cache stays unchanged.
        int index = 0;
        while (index < m_totalFieldCount)
        {
            if ((object)m_fields[index] == (object)field)
            {
                break;
            }
            index++;
        }
        if (index == m_totalFieldCount)
        {
            return;
        }

        int blankIndex = -1;
        int fieldIndex = field.Index;
        Cell4 cell = null;
        ArrayList items = new ArrayList();
        Hashtable itemIndexes = new Hashtable();
        int itemCount = 0;
        CellRangeLink link = m_ranges[0];
        CellRange3 range = link.Range;
        int left = range.Left;
        int top = range.Top;
        RecordTable3 cells = link.Sheet.Cells;
        bool isText = false;
        ArrayList[] values = new ArrayList[m_recordCount];

        // Scans every record and every source field of block 0. Each cell is converted against
        // this field's type flags, distinct values are collected with text uppercased, and all
        // blanks share one item.
        for (int row = 1; row <= m_recordCount; row++)
        {
            for (int column = 0; column < range.Height; column++)
            {
                cell = cells.GetCell(row + left, column + top);
                object value = null;
                if (cell != null && cell.GetKind() != CellKind6.Blank)
                {
                    value = ConvertValue(cell.GetDisplayValue(), field, out isText);
                }

                if (value == null)
                {
                    if (blankIndex == -1)
                    {
                        blankIndex = itemCount++;
                        PendingWriteState blank = new PendingWriteState();
                        blank.Value = null;
                        items.Add(blank);
                    }
                    continue;
                }

                object existing = isText ? itemIndexes[((string)value).ToUpper()] : itemIndexes[value];
                if (existing != null)
                {
                    ((object[])m_records.Rows[row - 1])[column] = cell.GetDisplayValue();
                    continue;
                }

                if (isText)
                {
                    itemIndexes.Add(((string)value).ToUpper(), itemCount++);
                }
                else
                {
                    itemIndexes.Add(value, itemCount++);
                }
                PendingWriteState item = new PendingWriteState();
                item.Value = value;
                items.Add(item);
            }

            // At 32767 or more distinct items, the field is marked as overflowing and its item
            // list dropped; below that, the list is stored and the field marked as having items.
            if (items.Count >= 32767)
            {
                field.SetItemsOverflow(true);
                field.Items = null;
            }
            else
            {
                field.Items = items;
                field.SetHasItems(true);
            }

            for (int i = 0; i < m_records.Rows.Count; i++)
            {
                ((object[])m_records.Rows[i])[fieldIndex] = values[i];
            }
        }
    }

    private void LoadRanges(RangeSource2 source)
    {
        // When page data is missing, both page arrays stay null.
        if (source == null || source.PageItemNames == null || source.PageItemIndexes == null)
        {
            return;
        }

        int rangeCount = m_ranges.Length;
        m_pageItemNames = new string[source.PageItemNames.Count][];
        // Null names are dropped and the rest kept in order: [a, null, b] becomes [a, b].
        for (int i = 0; i < source.PageItemNames.Count; i++)
        {
            string[] names = (string[])source.PageItemNames[i];
            int count = names.Length;
            for (int j = 0; j < names.Length; j++)
            {
                if (names[j] == null)
                {
                    count--;
                }
            }
            m_pageItemNames[i] = new string[count];
            int position = 0;
            for (int j = 0; j < names.Length; j++)
            {
                if (names[j] != null)
                {
                    m_pageItemNames[i][position++] = names[j];
                }
            }
        }

        // There must be one index array per source range, each with one entry per page field, or
        // it throws.
        if (source.PageItemIndexes.Count != rangeCount)
        {
            throw new ArgumentException("");
        }

        m_pageItemIndexes = new int[rangeCount][];
        for (int i = 0; i < source.PageItemIndexes.Count; i++)
        {
            int[] indexes = (int[])source.PageItemIndexes[i];
            if (indexes.Length != source.PageItemNames.Count)
            {
                throw new ArgumentException("");
            }
            m_pageItemIndexes[i] = new int[source.PageItemNames.Count];
            for (int j = 0; j < indexes.Length; j++)
            {
                int itemIndex = indexes[j];
                // An index past the compacted name list becomes -1, and -1 stays as it is. For
                // example, with names [a, b], index 2 becomes -1.
                if (itemIndex != -1 && itemIndex >= m_pageItemNames[j].Length)
                {
                    itemIndex = -1;
                }
                m_pageItemIndexes[i][j] = itemIndex;
            }
        }
    }

    /// <summary>
    /// Builds the items of page field pageIndex from the index every range picked for it. The picks
    /// are sorted, -1 and repeats are skipped, and each remaining index becomes a text item with
    /// that page name. One blank item is appended if any range picked -1.
    /// </summary>
    private void BuildPageItems(int pageIndex, ChartFormat2 field)
    {
        bool noBlank = true;
        Hashtable itemIndexes = new Hashtable();
        ArrayList items = new ArrayList();
        int itemCount = 0;
        int[] sorted = new int[m_pageItemIndexes.Length];
        for (int i = 0; i < m_pageItemIndexes.Length; i++)
        {
            sorted[i] = m_pageItemIndexes[i][pageIndex];
        }

        // Ascending bubble sort that stops after a pass with no swaps: [2, -1, 0, 2] becomes [-1,
        // 0, 2, 2].
        int swap = 0;
        bool swapped = false;
        for (int pass = 0; pass < sorted.Length; pass++)
        {
            swapped = false;
            for (int i = sorted.Length - 2; i >= pass; i--)
            {
                if (sorted[i + 1] < sorted[i])
                {
                    swap = sorted[i + 1];
                    sorted[i + 1] = sorted[i];
                    sorted[i] = swap;
                    swapped = true;
                }
            }
            if (!swapped)
            {
                break;
            }
        }

        for (int i = 0; i < sorted.Length; i++)
        {
            int value = sorted[i];
            if (value == -1)
            {
                if (noBlank)
                {
                    noBlank = false;
                }
                continue;
            }

            // A value is used only at its first sorted position. With [-1, 0, 2, 2] the items are
            // names 0 and 2, then the blank, so items follow name order, not range order.
            int previous = 0;
            while (previous < i && value != sorted[previous])
            {
                previous++;
            }
            if (previous != i)
            {
                continue;
            }

            itemIndexes.Add(m_pageItemNames[pageIndex][value], itemCount++);
            PendingWriteState item = new PendingWriteState();
            item.Value = m_pageItemNames[pageIndex][value];
            items.Add(item);
        }

        if (!noBlank)
        {
            PendingWriteState blank = new PendingWriteState();
            blank.Value = null;
            items.Add(blank);
        }

        field.Items = items;
        // Items are page names, so the field is flagged as holding text.
        field.SetHasText(true);
    }

    /// <summary>
    /// Normalizes a cell value for the cache and records its type on the field.
    /// </summary>
    internal static object ConvertValue(object value, ChartFormat2 field, out bool isText)
    {
        // isText is set only for strings, which tells callers to key the item uppercased.
        isText = false;
        if (value == null)
        {
            return null;
        }

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        // Booleans keep their value but flag the field as holding text.
        if (typeCode == TypeCode.Boolean)
        {
            if (!field.HasText)
            {
                field.SetHasText(true);
            }
            return value;
        }
        // Ints pass through unchanged and flag the field as holding integers.
        if (typeCode == TypeCode.Int32)
        {
            if (!field.HasIntegers)
            {
                field.SetHasIntegers(true);
            }
            return value;
        }

        switch (typeCode)
        {
            case TypeCode.Double:
                double number = (double)value;
                // The double goes through invariant-culture text and back before it is tested.
                string text = number.ToString(CultureInfo.InvariantCulture);
                number = double.Parse(text, CultureInfo.InvariantCulture);
                // Whole numbers are flagged as integers. Those up to int.MaxValue come back as
                // int, so 3.0 returns 3, while 5e9 stays a double flagged as integer. A fraction
                // like 2.5 is flagged as a number and stays double.
                if ((number <= 2147483647.0 && number == (int)number) || Math.Ceiling(number) == number)
                {
                    if (!field.HasIntegers)
                    {
                        field.SetHasIntegers(true);
                    }
                    if (number <= 2147483647.0)
                    {
                        return (int)number;
                    }
                    return number;
                }
                if (!field.HasNumbers)
                {
                    field.SetHasNumbers(true);
                }
                return number;
            case TypeCode.DateTime:
                DateTime date = (DateTime)value;
                // Milliseconds round to the nearest second, with 500 or less going down:
                // 12:00:00.500 becomes 12:00:00 and 12:00:00.501 becomes 12:00:01.
                if (date.Millisecond != 0)
                {
                    if (date.Millisecond <= 500)
                    {
                        date = date.AddMilliseconds(-date.Millisecond);
                    }
                    else
                    {
                        date = date.AddMilliseconds(1000 - date.Millisecond);
                    }
                }
                if (!field.HasDates)
                {
                    field.SetHasDates(true);
                }
                return date;
            case TypeCode.String:
                isText = true;
                string str = (string)value;
                // Text keeps at most its first 255 characters.
                if (str.Length > 255)
                {
                    str = str.Substring(0, 255);
                }
                if (!field.HasText)
                {
                    field.SetHasText(true);
                }
                return str;
            // Any other type passes through with no flag set.
            default:
                return value;
        }
    }

    /// <summary>
    /// Reads the fields, items and records of several consolidated ranges.
    /// </summary>
    internal void BuildTable(string[] references)
    {
        // Auto pages: one page field with one item per reference, where range i selects item i.
        if (m_autoPage)
        {
            int count = references.Length;
            string[] names = new string[count];
            m_pageItemIndexes = new int[count][];
            for (int i = 0; i < count; i++)
            {
                names[i] = string.Concat("", i + 1);
                m_pageItemIndexes[i] = new int[] { i };
            }
            m_pageItemNames = new string[1][];
            m_pageItemNames[0] = names;
        }

        // Field layout is fixed: 0 holds row labels, 1 column labels, 2 values, then one field per
        // page field from index 3. Two page fields give 5 fields.
        int pageFieldCount = m_pageItemNames == null ? 0 : m_pageItemNames.Length;
        m_fieldCount = m_totalFieldCount = 3 + pageFieldCount;
        m_fields = new ArrayList(m_fieldCount);
        ChartFormat2 rowField = new ChartFormat2(this, "", true);
        m_fields.Add(rowField);
        ChartFormat2 columnField = new ChartFormat2(this, "", true);
        m_fields.Add(columnField);
        ChartFormat2 valueField = new ChartFormat2(this, "", false);
        m_fields.Add(valueField);

        if (m_pageItemNames != null)
        {
            for (int i = 0; i < m_pageItemNames.Length; i++)
            {
                m_fields.Add(new ChartFormat2(this, string.Concat("", i + 1), true));
                BuildPageItems(i, (ChartFormat2)m_fields[3 + i]);
            }
        }

        // Each block adds one record per body cell, (width-1)*(height-1): a block 4 wide and 3
        // high adds 6.
        for (int i = 0; i < references.Length; i++)
        {
            m_ranges[i] = CreateBlock(references[i]);
            CellRange3 blockRange = m_ranges[i].Range;
            m_recordCount += (blockRange.Width - 1) * (blockRange.Height - 1);
        }

        m_records = new RecordTable2(this, m_recordCount, m_fieldCount);
        // Row and column item tables, and their blank indexes, are shared by all blocks, so a
        // label in several blocks maps to one item.
        Hashtable rowIndexes = new Hashtable();
        ArrayList rowItems = new ArrayList();
        rowField.Items = rowItems;
        int rowItemCount = 0;
        Hashtable columnIndexes = new Hashtable();
        ArrayList columnItems = new ArrayList();
        columnField.Items = columnItems;
        int columnItemCount = 0;
        int recordIndex = 0;
        Cell4 cell = null;
        int itemIndex = 0;
        int columnBlankIndex = -1;
        int rowBlankIndex = -1;
        bool isText = false;

        for (int block = 0; block < m_ranges.Length; block++)
        {
            RecordTable3 cells = m_ranges[block].Sheet.Cells;
            CellRange3 range = m_ranges[block].Range;
            int left = range.Left;
            int lastRow = range.Width - 1;
            int top = range.Top;
            int lastColumn = range.Height - 1;
            // Page item per page field for this range; -1 entries become the index of the last
            // item of field 3 + block.
            ushort[] pageItems = null;
            if (m_pageItemIndexes != null)
            {
                pageItems = new ushort[m_pageItemIndexes[block].Length];
                for (int i = 0; i < pageItems.Length; i++)
                {
                    if (m_pageItemIndexes[block][i] != -1)
                    {
                        pageItems[i] = (ushort)m_pageItemIndexes[block][i];
                    }
                    else
                    {
                        pageItems[i] = (ushort)(((ChartFormat2)m_fields[3 + block]).Items.Count - 1);
                    }
                }
            }

            // The header line runs along the block's height: position 0 is the corner, and
            // positions 1 to height-1 are column labels mapped to column item indexes.
            int[] headerIndexes = new int[lastColumn];
            for (int column = 1; column <= lastColumn; column++)
            {
                cell = cells.GetCell(left, top + column, false);
                object value = null;
                if (cell.GetKind() != CellKind6.Blank)
                {
                    value = ConvertValue(cell.GetDisplayValue(), columnField, out isText);
                }

                if (value == null)
                {
                    if (columnBlankIndex == -1)
                    {
                        PendingWriteState blank = new PendingWriteState();
                        blank.Value = null;
                        columnItems.Add(blank);
                        columnBlankIndex = columnItemCount++;
                    }
                    headerIndexes[column - 1] = columnBlankIndex;
                    continue;
                }

                // Unlike ParseRecords, labels here are keyed as converted, without uppercasing, so
                // case variants become separate items.
                object existing = columnIndexes[value];
                if (existing != null)
                {
                    itemIndex = (int)existing;
                }
                else
                {
                    itemIndex = columnItemCount;
                    columnIndexes.Add(value, columnItemCount++);
                    PendingWriteState item = new PendingWriteState();
                    item.Value = value;
                    columnItems.Add(item);
                }
                headerIndexes[column - 1] = itemIndex;
            }

            // Each body line starts with its row label at the top position.
            for (int row = 1; row <= lastRow; row++)
            {
                cell = cells.GetCell(row + left, top, false);
                object value = null;
                if (cell.GetKind() != CellKind6.Blank)
                {
                    value = ConvertValue(cell.GetDisplayValue(), rowField, out isText);
                }

                if (value == null)
                {
                    if (rowBlankIndex == -1)
                    {
                        rowBlankIndex = rowItemCount++;
                        PendingWriteState blank = new PendingWriteState();
                        blank.Value = null;
                        rowItems.Add(blank);
                    }
                    itemIndex = rowBlankIndex;
                }
                else
                {
                    object existing = rowIndexes[value];
                    if (existing != null)
                    {
                        itemIndex = (int)existing;
                    }
                    else
                    {
                        itemIndex = rowItemCount;
                        rowIndexes.Add(value, rowItemCount++);
                        PendingWriteState item = new PendingWriteState();
                        item.Value = value;
                        rowItems.Add(item);
                    }
                }

                // One record per body cell, laid out as [row item, column item, value, page
                // items...]; a 2-by-2 body adds 4 records.
                for (int column = 0; column < lastColumn; column++)
                {
                    object[] record = (object[])m_records.Rows[recordIndex];
                    record[0] = itemIndex;
                    record[1] = headerIndexes[column];
                    cell = cells.GetCell(row + left, top + column + 1);
                    if (cell != null)
                    {
                        // The value column stores the cell's display value itself, not an item
                        // index; a missing cell gives null.
                        record[2] = cell.GetDisplayValue();
                    }
                    else
                    {
                        record[2] = null;
                    }
                    for (int i = 0; i < pageItems.Length; i++)
                    {
                        record[3 + i] = (int)pageItems[i];
                    }
                    recordIndex++;
                }
            }
        }
    }

    internal bool IsCompressed
    {
        get
        {
            // Bit 4 of m_grbit.
            return HasFlag(4);
        }
        set
        {
            SetFlag(value, 4);
        }
    }

    internal void SetFlag(bool value, int flag)
    {
        // Clears the flag bits, then sets them if value is true: SetFlag(false, 4) on 37 gives 33.
        m_grbit &= (ushort)~flag;
        m_grbit = (ushort)(m_grbit | (value ? (ushort)flag : 0));
    }

    internal bool HasFlag(int flag)
    {
        // True if any bit of flag is set.
        return (m_grbit & flag) != 0;
    }

    /// <summary>
    /// Size in bytes of the cache definition records, or -1 when there is no source.
    /// </summary>
    internal int Size
    {
        get
        {
            // 12 bytes for the two six-byte records from WriteCount and WriteMode, plus the source
            // part for the mode.
            int size = 12;
            if (Mode == CellKind.Worksheet)
            {
                if (m_ranges == null)
                {
                    // -1 tells ToBytes to return null, so Write skips the definition bytes.
                    return -1;
                }
                size += m_ranges[0].GetSize();
                return size;
            }
            if (Mode == CellKind.Consolidation)
            {
                size += EstimateSize;
                return size;
            }
            throw new ArgumentException("");
        }
    }

    internal void Write(ByteSink sink)
    {
        // When raw records are kept, they replace all other output.
        if (m_rawRecords != null)
        {
            for (int i = 0; i < m_rawRecords.Count; i++)
            {
                sink.Write((byte[])m_rawRecords[i]);
            }
            return;
        }

        // Definition bytes come first, then the window records, or this instance itself when there
        // are none.
        byte[] data = ToBytes();
        if (data != null)
        {
            sink.Write(data);
        }

        if (m_windowRecords.Count > 0)
        {
            for (int i = 0; i < m_windowRecords.Count; i++)
            {
                RecordHelper.WriteRecord(sink, m_windowRecords.GetRecord(i));
            }
            return;
        }

        RecordHelper.WriteRecord(sink, this);
    }

    internal byte[] ToBytes()
    {
        // A worksheet cache with no blocks produces no bytes.
        if (Size < 0)
        {
            return null;
        }

        // The buffer is sized by Size and filled in order: stream id record, mode record, then the
        // block record for a worksheet or the consolidation records.
        byte[] data = new byte[Size];
        int offset = 0;
        offset += WriteCount(data, offset, m_streamId);
        offset += WriteMode(data, offset, Mode);
        if (Mode == CellKind.Worksheet)
        {
            offset += m_ranges[0].Write(data, offset);
        }
        else if (Mode == CellKind.Consolidation)
        {
            offset += WriteBlock(data, offset);
        }
        else
        {
            throw new ArgumentException("");
        }
        return data;
    }

    /// <summary>
    /// Writes the cache stream.
    /// </summary>
    internal void WriteTo(MemoryStream stream)
    {
        ByteSink sink = new ByteSink(stream);
        // When Extras is set, it is the whole content of the stream.
        if (Extras != null)
        {
            foreach (byte[] data in Extras)
            {
                sink.Write(data);
            }
            return;
        }

        // Output order: header, source records, then for each name its record, references with
        // their items, view, bands and packet, then the fields, the record table, and finally the
        // value 10.
        SourceHeaderWriter headerWriter = new SourceHeaderWriter(this);
        headerWriter.Write(sink);
        SourceRecordWriter sourceWriter = new SourceRecordWriter(this);
        sourceWriter.Write(sink);

        if (m_names != null)
        {
            foreach (DefinedName name in m_names)
            {
                NameRecordWriter nameWriter = new NameRecordWriter(name);
                nameWriter.Write(sink);

                if (name.References != null)
                {
                    for (int i = 0; i < name.References.Count; i++)
                    {
                        FieldInfo2 reference = name.References.GetItem(i);
                        ReferenceRecordWriter referenceWriter = new ReferenceRecordWriter(reference);
                        referenceWriter.Write(sink);
                        for (int j = 0; j < reference.GetItems().Count; j++)
                        {
                            FontInfo3 item = reference.GetItems().GetItem(j);
                            FontRecordWriter itemWriter = new FontRecordWriter(item);
                            itemWriter.Write(sink);
                        }
                    }
                }

                ViewWriter viewWriter = new ViewWriter(name.Record);
                viewWriter.Write(sink);
                if (name.Record.Bands != null)
                {
                    for (int i = 0; i < name.Record.Bands.Count; i++)
                    {
                        Band band = (Band)name.Record.Bands[i];
                        GroupWriter groupWriter = new GroupWriter(band);
                        groupWriter.Write(sink);
                        // The same six-byte buffer is reused for every band value; only bytes 4
                        // and 5 change, holding the value's low 16 bits.
                        byte[] record = new byte[6];
                        record[0] = 245;
                        record[2] = 2;
                        for (int j = 0; j < band.Values.Count; j++)
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)(int)band.Values[j]), 0, record, 4, 2);
                            sink.Write(record);
                        }
                    }
                }

                ResponsePacket packet = new ResponsePacket(name);
                packet.Write(sink);
            }
        }

        if (m_fields != null)
        {
            for (int i = 0; i < m_fields.Count; i++)
            {
                ChartFormat2 field = (ChartFormat2)m_fields[i];
                field.Write(sink);
            }
        }

        if (m_records != null)
        {
            m_records.WriteBinary(sink);
        }

        sink.Write(10);
    }

    /// <summary>
    /// Size in bytes of the consolidation records.
    /// </summary>
    internal int EstimateSize
    {
        get
        {
            // Mirrors WriteBlock. It counts 10 for the header and each block's size, then index
            // records of 4 plus 2 per entry for each range, or 4 per range when there are none.
            // Each page field adds 6, and each of its names adds 6 plus its encoded length. Two
            // ranges with one page index each give 2 * (4 + 2) = 12 for indexes.
            int size = 10;
            for (int i = 0; i < m_ranges.Length; i++)
            {
                size += m_ranges[i].GetSize();
            }

            if (m_pageItemIndexes != null)
            {
                for (int i = 0; i < m_pageItemIndexes.Length; i++)
                {
                    size += 4 + 2 * m_pageItemIndexes[i].Length;
                }
            }
            else
            {
                size += 4 * m_ranges.Length;
            }

            if (m_pageItemNames != null)
            {
                for (int i = 0; i < m_pageItemNames.Length; i++)
                {
                    int count = m_pageItemNames[i].Length;
                    size += 6;
                    for (int j = 0; j < count; j++)
                    {
                        size += 6 + NameValidator.GetEncodedLength(m_pageItemNames[i][j]);
                    }
                }
            }
            return size;
        }
    }

    internal int CellCount
    {
        get
        {
            // Sums width minus one over the blocks that have a range; a cache without blocks gives
            // 0.
            if (m_ranges == null)
            {
                return 0;
            }
            int count = 0;
            CellRangeLink[] ranges = m_ranges;
            for (int i = 0; i < ranges.Length; i++)
            {
                CellRangeLink link = ranges[i];
                if (link.Range != null)
                {
                    count += link.Range.Width - 1;
                }
            }
            return count;
        }
    }

    internal string[] GetBlockNames()
    {
        // Null without blocks, otherwise each block's reference text in order; CopyFrom feeds this
        // to BuildTable.
        if (m_ranges == null)
        {
            return null;
        }
        string[] names = new string[m_ranges.Length];
        for (int i = 0; i < m_ranges.Length; i++)
        {
            names[i] = m_ranges[i].GetReference();
        }
        return names;
    }

    internal int WriteBlock(byte[] data, int offset)
    {
        // Writes the header, the blocks, the index records and, when present, the name records,
        // and returns the bytes written, which EstimateSize must match.
        int start = offset;
        offset += WriteHeader(data, offset);
        for (int i = 0; i < m_ranges.Length; i++)
        {
            offset += m_ranges[i].Write(data, offset);
        }
        offset += WriteIndexes(data, offset);
        if (m_pageItemNames != null)
        {
            offset += WriteNames(data, offset);
        }
        return offset - start;
    }

    internal int WriteHeader(byte[] data, int offset)
    {
        // Both page arrays must be non-null here. The option word holds the page field count with
        // the top bit set for auto pages, so one page field with auto pages gives 0x8001.
        short options = (short)(m_pageItemNames.Length | (m_autoPage ? 32768 : 0));
        data[offset++] = 208;
        data[offset++] = 0;
        data[offset++] = 6;
        data[offset++] = 0;
        // Four fixed bytes, then range count, index array count and options as 16-bit values: 10
        // bytes in all.
        Array.Copy(BitConverter.GetBytes((short)m_ranges.Length), 0, data, offset, 2);
        Array.Copy(BitConverter.GetBytes((short)m_pageItemIndexes.Length), 0, data, offset + 2, 2);
        Array.Copy(BitConverter.GetBytes(options), 0, data, offset + 4, 2);
        return 10;
    }

    internal int WriteIndexes(byte[] data, int offset)
    {
        int start = offset;
        // One record per range: four bytes, the third and fourth holding twice the entry count,
        // then each page index as 16 bits, so -1 is written as 0xFFFF.
        if (m_pageItemIndexes != null)
        {
            for (int i = 0; i < m_pageItemIndexes.Length; i++)
            {
                data[offset++] = 210;
                data[offset++] = 0;
                int count = m_pageItemIndexes[i].Length;
                Array.Copy(BitConverter.GetBytes((short)(count * 2)), 0, data, offset, 2);
                offset += 2;
                for (int j = 0; j < count; j++)
                {
                    Array.Copy(BitConverter.GetBytes((short)m_pageItemIndexes[i][j]), 0, data, offset, 2);
                    offset += 2;
                }
            }
            return offset - start;
        }

        // Without page indexes, each range gets a four-byte record with no entries.
        for (int i = 0; i < m_ranges.Length; i++)
        {
            data[offset++] = 210;
            data[offset++] = 0;
            data[offset++] = 0;
            data[offset++] = 0;
        }
        return offset - start;
    }

    internal int WriteNames(byte[] data, int offset)
    {
        int start = offset;
        // For each page field, a count record followed by its names in order.
        for (int i = 0; i < m_pageItemNames.Length; i++)
        {
            int count = m_pageItemNames[i].Length;
            offset += WriteLength(data, offset, count);
            for (int j = 0; j < count; j++)
            {
                offset += ChartFormat2.WriteName(data, offset, m_pageItemNames[i][j]);
            }
        }
        return offset - start;
    }

    internal static int WriteLength(byte[] data, int offset, int count)
    {
        // Six bytes: four fixed bytes, then count as a 16-bit value.
        data[offset++] = 209;
        data[offset++] = 0;
        data[offset++] = 2;
        data[offset++] = 0;
        Array.Copy(BitConverter.GetBytes((short)count), 0, data, offset, 2);
        return 6;
    }

    internal static int WriteCount(byte[] data, int offset, int count)
    {
        // Same six-byte shape; ToBytes uses it for the stream id.
        data[offset++] = 213;
        data[offset++] = 0;
        data[offset++] = 2;
        data[offset++] = 0;
        Array.Copy(BitConverter.GetBytes((short)count), 0, data, offset, 2);
        return 6;
    }

    internal static int WriteMode(byte[] data, int offset, CellKind mode)
    {
        // Same six-byte shape; the mode is cut to one byte before it is widened to 16 bits.
        data[offset++] = 227;
        data[offset++] = 0;
        data[offset++] = 2;
        data[offset++] = 0;
        Array.Copy(BitConverter.GetBytes((short)(byte)mode), 0, data, offset, 2);
        return 6;
    }

    /// <summary>
    /// Resolves a reference to a defined name, a table or a cell area together with its sheet.
    /// </summary>
    internal static object[] ParseReference(Workbook2 workbook, string reference)
    {
        // SplitReference yields the sheet name, or null, and the address part.
        string[] parts = NameValidator.SplitReference(reference);
        string sheetName = parts[0];
        string address = parts[1];
        Worksheet2 sheet = null;
        if (sheetName != null)
        {
            sheet = workbook.GetSheet(sheetName);
        }

        object area = null;
        object[] result = new object[2];
        // A whole table name is checked first and returns [table, parsed sheet].
        AttributeRecord2 table = workbook.FindTable(address);
        if (table != null)
        {
            result[0] = table;
            result[1] = sheet;
            return result;
        }

        // Next, each table on every sheet is tried as a column span. The first table whose name
        // starts the address and whose columns include both names returns [table, table's sheet,
        // first column index, last column index].
        object[] tableResult = new object[4];
        for (int i = 0; i < workbook.Count; i++)
        {
            Worksheet2 current = workbook.GetSheet(i);
            if (current.Tables.Count <= 0)
            {
                continue;
            }
            for (int j = 0; j < current.Tables.Count; j++)
            {
                AttributeRecord2 candidate = current.Tables.GetItem(j);
                if (address.Length < candidate.TableName.Length)
                {
                    continue;
                }
                if (address.IndexOf(':') == -1)
                {
                    continue;
                }
                if (!address.EndsWith(""))
                {
                    continue;
                }
                address = address.Replace("", "").Replace("", "");
                string prefix = address.Substring(0, candidate.TableName.Length);
                if (!(prefix == candidate.TableName))
                {
                    continue;
                }
                int colon = address.IndexOf(':');
                string firstName = address.Substring(prefix.Length + 2, colon - prefix.Length - 3);
                string lastName = address.Substring(colon + 2, address.Length - colon - 4);
                int first = candidate.Columns.IndexOf(firstName);
                int last = candidate.Columns.IndexOf(lastName);
                if (first == -1 || last == -1)
                {
                    continue;
                }
                tableResult[0] = candidate;
                tableResult[1] = candidate.Range.Workbook;
                tableResult[2] = first;
                tableResult[3] = last;
                return tableResult;
            }
        }

        // Otherwise the address is parsed as a cell area on the named sheet, or with sheet index
        // -1 when none was named; an address that does not parse throws.
        int sheetIndex = sheet == null ? -1 : sheet.Index;
        area = NameValidator.ParseArea(workbook, sheetIndex, address.ToCharArray());
        if (area == null)
        {
            throw new ArgumentException("");
        }
        result[0] = area;
        result[1] = sheet;
        return result;
    }
}
