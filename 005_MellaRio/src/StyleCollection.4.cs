/*
 * Keeps a workbook's CellStyle4 records in an ordered list and mirrors them in a dictionary keyed
 * by the records themselves, so an incoming record equal to a stored one can be reused instead of
 * stored twice. RegisterStyle is the central path: it looks up an equal record, appends when there
 * is none, gives the new record its list position through ᜃ, and raises a per-value counter in the
 * workbook's ព dictionary. FindMappedIndex and ImportStyle both end in RegisterStyle. Merging from
 * another collection first maps fonts and formats, then imports each record after its ᜯ() parent
 * so the parent's new value is known first. RemoveUnusedStyles compacts the list and returns a map
 * from old positions to new ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Core.Spreadsheet.Collections;


internal class StyleCollection : CollectionExtended<CellStyle4>, ICloneParent
{
    /// <summary>
    /// Dictionary lookups use CellStyle4's equality and hash, so a record has to leave this
    /// dictionary before its contents change; RemoveUnusedStyles removes records before calling ᜄ
    /// and ᝂ on them for this reason.
    /// </summary>
    private Dictionary<CellStyle4, CellStyle4> _hashed_records;

    #region Constructor
    internal StyleCollection(AppContext application, object parent)
        : base(application, parent)
    {
        _hashed_records = new Dictionary<CellStyle4, CellStyle4>();
    }
    #endregion

    #region Public Properties

    /// <summary>
    /// The indexer has no setter, so slots are replaced through SetAt, which also keeps
    /// _hashed_records in step with the list.
    /// </summary>
    public CellStyle4 this[int index]
    {
        get
        {
            if (index < 0)
                throw new ArgumentOutOfRangeException("index");
            if (index >= Count)
                throw new ArgumentOutOfRangeException("index");

            return InnerList[index];
        }
    }

    /// <summary>
    /// Read from the first record's ᜎ(), so on an empty collection the indexer throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    internal XlsWorkbook Workbook
    {
        get { return this[0].ᜎ(); }
    }

    #endregion

    #region Register and Append Methods

    /// <summary>
    /// Returns the stored instance equal to record when one is reused, otherwise record itself, so
    /// callers must keep using the returned object rather than their argument.
    /// </summary>
    public CellStyle4 RegisterStyle(CellStyle4 record)
    {
        if (record == null)
            throw new ArgumentNullException("record");

        bool is_new = true;

        if (_hashed_records.ContainsKey(record))
        {
            CellStyle4 original_record = record;
            record = _hashed_records[record];

            // In the 97to2003 format, a stored match whose ᜠ() lies between 1 and 14 is not reused
            // and the incoming record is appended instead; for example, a match with ᜠ() of 3
            // gives a new entry, while 0 or 20 is reused. The dictionary keeps pointing to the
            // earlier match in that case.
            if (Workbook.Version == ExcelVersion.Version97to2003 && record.ᜠ() != 0 && record.ᜠ() < 15)
                record = original_record;
            else
                is_new = false;
        }
        else
        {
            // With an empty list the Workbook property would throw, so the limit is then read from
            // the new record's own ᜎ().
            XlsWorkbook workbook = Count > 0 ? Workbook : record.ᜎ();
            // The limit is checked only when no equal record exists, so reusing a match never
            // fails at the maximum.
            if (Count >= workbook.MaxXFCount)
                throw new ApplicationException("The maximum number of styles has been reached.");

            _hashed_records.Add(record, record);
        }

        if (is_new)
        {
            // The value passed is the count before the add, so it equals the position the record
            // is about to take; the UInt16 cast keeps only the low 16 bits.
            record.ᜃ((int)(UInt16)List.Count);
            base.Add(record);
        }

        // Count one more reference to the record
        if (!record.ᜎ().ព.ContainsKey(record.ᜠ()))
        {
            // A missing counter is created only for a new record, starting at 1; a reused record
            // whose key is missing is returned without being counted.
            if (is_new)
                record.ᜎ().ព.Add(record.ᜠ(), 1);
            return record;
        }

        int reference_count = 0;
        // Otherwise the existing counter goes up by one, for new and reused records alike.
        if (record.ᜎ().ព.TryGetValue(record.ᜠ(), out reference_count))
        {
            record.ᜎ().ព[record.ᜠ()] = reference_count + 1;
        }

        return record;
    }

    /// <summary>
    /// Appends without the maximum check, without reusing an equal record and without touching the
    /// ព counters; if an equal record is already known, the dictionary keeps the earlier instance.
    /// </summary>
    public CellStyle4 AppendStyle(CellStyle4 record)
    {
        if (record == null)
            throw new ArgumentNullException("record");

        if (!_hashed_records.ContainsKey(record))
            _hashed_records.Add(record, record);

        record.ᜃ((int)(UInt16)List.Count);
        base.Add(record);

        return record;
    }

    #endregion

    #region Find Mapped Index
    public int FindMappedIndex(CellStyle4 record, Dictionary<int, int> newIndexes)
    {
        if (record == null)
            throw new ArgumentNullException("record");
        if (newIndexes == null)
            throw new ArgumentNullException("newIndexes");

        int xf_index = record.ᜠ();
        // When the same instance already sits at the position given by its ᜠ() in this collection,
        // that position is returned unchanged.
        if (Count > xf_index && (object)this[xf_index] == (object)record)
            return xf_index;

        // Otherwise the copy made by ᜀ(this) gets its ᜯ() value translated through newIndexes, or
        // kept as it is when there is no mapping, before being registered.
        CellStyle4 result_record = record.ᜀ((object)this);
        int parent_index = result_record.ᜯ();
        if (newIndexes.ContainsKey(parent_index))
            parent_index = newIndexes[parent_index];

        result_record.ᜄ(parent_index);
        // Registration may hand back an existing equal record, so the returned object's ᜠ() is
        // what counts.
        result_record = RegisterStyle(result_record);
        return result_record.ᜠ();
    }
    #endregion

    #region Merge Styles
    /// <summary>
    /// Returns null, with fonts also null, when the source is this very collection or is empty;
    /// otherwise all source fonts and formats are added to the target workbook first, and the
    /// resulting old-to-new maps are applied to every record.
    /// </summary>
    public Dictionary<int, int> MergeStyles(IList<CellStyle4> xfRecords, out Dictionary<int, int> fonts)
    {
        if (xfRecords == null)
            throw new ArgumentNullException("XFs");

        fonts = null;
        if (xfRecords == this)
            return null;

        // The original XF Count
        int original_count = xfRecords.Count;
        if (original_count == 0)
            return null;

        XlsWorkbook source_workbook = xfRecords[0].ᜎ();
        // The target workbook is found by walking the parent chain; if none is found,
        // ArgumentNullException is thrown.
        XlsWorkbook workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (workbook == null)
            throw new ArgumentNullException("workbook");

        fonts = workbook.InnerFonts.AddRange(source_workbook.InnerFonts);
        Dictionary<int, int> formats = workbook.InnerFormats.ᜀ(source_workbook.InnerFormats);
        return ImportStyles(xfRecords, fonts, formats);
    }

    /// <summary>
    /// Unlike MergeStyles, only the fonts and formats that the given records refer to are carried
    /// over, through MergeFonts and MergeFormats.
    /// </summary>
    public Dictionary<int, int> CombineStyles(IList<CellStyle4> xfRecords)
    {
        if (xfRecords == null)
            throw new ArgumentNullException("XFs");

        Dictionary<int, int> fonts = MergeFonts(xfRecords);
        Dictionary<int, int> formats = MergeFormats(xfRecords);
        return ImportStyles(xfRecords, fonts, formats);
    }
    #endregion

    #region Add XF Entry
    /// <summary>
    /// Adds the record at xf_index and, while ᝇ() is true, follows its ᜯ() value to collect the
    /// chain as well. The indexes dictionary serves as a visited set with null values, so a
    /// position already seen ends the walk and each record is added once, even when a chain loops
    /// back on itself.
    /// </summary>
    public void AddXfEntry(Dictionary<int, object> indexes, IList<CellStyle4> records, int xf_index)
    {
        if (indexes == null)
            throw new ArgumentNullException("indexes");
        if (records == null)
            throw new ArgumentNullException("records");

        if (indexes.ContainsKey(xf_index))
            return;

        indexes.Add(xf_index, null);
        CellStyle4 record = this[xf_index];
        records.Add(record);

        if (record.ᝇ())
            AddXfEntry(indexes, records, record.ᜯ());
    }
    #endregion

    #region Merge Borders
    public CellStyle4 MergeBorders(int first_index, int second_index)
    {
        if (first_index >= Count || first_index < 0)
            throw new ArgumentOutOfRangeException("first_index");
        if (second_index >= Count || second_index < 0)
            throw new ArgumentOutOfRangeException("second_index");

        // Equal indexes return gqd() of that record with no border changes.
        if (first_index == second_index)
            return (CellStyle4)this[first_index].gqd();

        CellStyle4 first_record = this[first_index];
        CellStyle4 second_record = this[second_index];
        CellStyle4 result_record = (CellStyle4)first_record.gqd();

        IBorder right_border;
        IBorder bottom_border;
        // The right and bottom edges come from the second record itself when this check is true,
        // otherwise from the record at its ᜯ() position.
        if (second_record.__n72e339a6c48df2d7f70e5ceb())
        {
            right_border = second_record.ᜪ()[BordersLineType.EdgeRight];
            bottom_border = second_record.ᜪ()[BordersLineType.EdgeBottom];
        }
        else
        {
            CellStyle4 parent_record = this[second_record.ᜯ()];
            right_border = parent_record.ᜪ()[BordersLineType.EdgeRight];
            bottom_border = parent_record.ᜪ()[BordersLineType.EdgeBottom];
        }

        IBorder border = result_record.ᜪ()[BordersLineType.EdgeRight];
        // The colour is transferred through OColor.ᜀ with true, and the line style is assigned
        // directly, for each of the two edges.
        border.OColor.ᜀ(right_border.OColor, true);
        border.LineStyle = right_border.LineStyle;

        border = result_record.ᜪ()[BordersLineType.EdgeBottom];
        border.OColor.ᜀ(bottom_border.OColor, true);
        border.LineStyle = bottom_border.LineStyle;

        return result_record;
    }
    #endregion

    #region Remove Unused Styles
    /// <summary>
    /// Removes the record at xf_index and returns a map from old positions to new ones; the removed
    /// position maps to 0.
    /// </summary>
    public Dictionary<int, int> RemoveUnusedStyles(int xf_index)
    {
        int count = Count;
        if (xf_index < 0 || xf_index > count)
            return null;

        SortedList<int, CellStyle4> children = new SortedList<int, CellStyle4>();
        CellStyle4 xfRecord = this[xf_index];
        _hashed_records.Remove(xfRecord);
        Dictionary<int, int> xfIndexs = new Dictionary<int, int>();
        // Slots are set to null rather than removed so that positions stay fixed through steps 1
        // to 4.
        InnerList[xf_index] = null;
        xfIndexs[xf_index] = 0;

        // step1: attach the styles based on the removed one to the default style
        for (int i = 0; i < count; i++)
        {
            xfRecord = this[i];
            if (xfRecord == null || xfRecord.ᜯ() != xf_index)
                continue;

            _hashed_records.Remove(xfRecord);
            // Records whose ᜯ() equals the removed index are pointed at 0; they were taken out of
            // the dictionary on the line before because this change may alter their hash.
            xfRecord.ᜄ(0);
            xfRecord.ᝂ();
            children.Add(i, null);
        }

        // step2: drop the styles that became equal to an existing one
        int children_count = children.Count;
        IList<int> keys = children.Keys;
        for (int i = 0; i < children_count; i++)
        {
            int key = keys[i];
            xfRecord = this[key];
            if (xfRecord == null)
                continue;

            CellStyle4 exist_record;
            // After that change a child may equal a stored record; its slot is then emptied and it
            // is mapped to that record, and otherwise it is added back and mapped to itself.
            if (_hashed_records.TryGetValue(xfRecord, out exist_record))
            {
                children[key] = exist_record;
                InnerList[key] = null;
            }
            else
            {
                _hashed_records.Add(xfRecord, xfRecord);
                children[key] = xfRecord;
            }
        }

        // step3: renumber the remaining styles
        count = Count;
        int removed_count = 0;
        // Example: slots [A, null, B, null, C] give old positions 0, 2 and 4 the new values 0, 1
        // and 2, each written back through ᜃ.
        for (int i = 0; i < count; i++)
        {
            xfRecord = this[i];
            if (xfRecord == null)
            {
                removed_count++;
                continue;
            }

            int new_index = i - removed_count;
            xfIndexs.Add(i, new_index);
            xfRecord.ᜃ((int)(UInt16)new_index);
        }

        keys = children.Keys;
        // Children merged into an equal record take that record's new value, so references to a
        // dropped slot land on its equal.
        for (int i = 0; i < children_count; i++)
        {
            int key = keys[i];
            xfRecord = children[key];
            xfIndexs[key] = xfRecord.ᜠ();
        }

        // step4: update the parent indexes
        for (int i = 0; i < count; i++)
        {
            xfRecord = this[i];
            if (xfRecord == null)
                continue;

            int parent_index = xfRecord.ᜯ();
            // Parents with the value 4095 are left as they are.
            if (parent_index == 4095 || !xfIndexs.ContainsKey(i))
                continue;

            xfRecord.ᜄ((int)(UInt16)xfIndexs[parent_index]);
        }

        // step5: remove the empty entries
        for (int i = 0; i < count; i++)
        {
            // After RemoveAt, i is stepped back so the entry that moved into this slot is checked
            // too, and count shrinks with the list.
            if (this[i] != null)
                continue;

            InnerList.RemoveAt(i);
            count--;
            i--;
        }

        return xfIndexs;
    }
    #endregion

    #region IClone Members

    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException("parent");

        // The base clone is taken first; each record in its list then gets its position through ᜃ.
        StyleCollection clone = (StyleCollection)base.Clone(parent);

        List<CellStyle4> innerList = clone.InnerList;

        for (int i = 0, count = innerList.Count; i < count; ++i)
        {
            CellStyle4 record = innerList[i];
            if (!_hashed_records.ContainsKey(record))
                _hashed_records.Add(record, record);
            record.ᜃ(i);
        }

        return clone;
    }

    #endregion

    #region Shift Indexes
    public void ShiftIndexes(int xf_index)
    {
        // An empty collection is left untouched, which matters because the workbook is read from
        // the first record.
        if (Count <= 0)
            return;

        XlsWorkbook workbook = this[0].ᜎ();
        int maximum_xf_count = workbook.MaxXFCount;

        List<CellStyle4> innerList = InnerList;
        int count = innerList.Count;

        if (xf_index <= count)
        {
            innerList.RemoveRange(xf_index - 1, count - xf_index);
        }

        int index = 0;
        CellStyle4 xf_record;
        for (int count_to = Count; index < count_to; index++)
        {
            xf_record = innerList[index];

            // Only records whose ᜯ() equals the workbook's MaxXFCount are set to xf_index, after
            // which the workbook is told through UpdateXFIndexes.
            if (xf_record.ᜯ() != maximum_xf_count)
                continue;

            xf_record.ᜄ(xf_index);
        }

        workbook.UpdateXFIndexes(xf_index);
    }
    #endregion

    internal void SetAt(int index, CellStyle4 record)
    {
        // Only the upper bound is checked here; a negative index throws from the indexer on the
        // next read.
        if (index >= Count)
            throw new ArgumentOutOfRangeException("index");

        if (record == null)
            throw new ArgumentNullException("record");

        CellStyle4 old_record = this[index];
        _hashed_records.Remove(old_record);

        InnerList[index] = record;
        // Dictionary.Add throws ArgumentException if a record equal to the new one is already
        // stored.
        _hashed_records.Add(record, record);
    }

    #region Import Styles
    private Dictionary<int, int> ImportStyles(IList<CellStyle4> xfRecords, Dictionary<int, int> fonts, Dictionary<int, int> formats)
    {
        if (xfRecords == null)
            throw new ArgumentNullException("XFs");
        if (fonts == null)
            throw new ArgumentNullException("fonts");
        if (formats == null)
            throw new ArgumentNullException("formats");

        // The original XF Count
        int original_count = xfRecords.Count;

        // New XF Indexes dictionary
        Dictionary<int, int> new_xf_indexes = new Dictionary<int, int>(original_count);
        int xf_index = 0;
        CellStyle4 xf_record;
        while (xf_index < original_count)
        {
            xf_record = xfRecords[xf_index];

            // Records already mapped, for example ones imported earlier as a parent, are skipped;
            // the map goes from each source ᜠ() to the ᜠ() of the record kept here.
            if (!new_xf_indexes.ContainsKey(xf_record.ᜠ()))
                ImportStyle(xf_record, new_xf_indexes, fonts, formats);
            xf_index++;
        }
        return new_xf_indexes;
    }

    private void ImportStyle(CellStyle4 xfRecord, Dictionary<int, int> newIndexes, Dictionary<int, int> fonts, Dictionary<int, int> formats)
    {
        if (xfRecord == null)
            throw new ArgumentNullException("XF");
        if (newIndexes == null)
            throw new ArgumentNullException("newIndexes");

        StyleCollection source_collection = xfRecord.gpw();
        // Parent's XF index
        int parent_index = xfRecord.ᜯ();
        // When ᝇ() is true, the parent is imported first by recursion so its new value is in
        // newIndexes before this record is registered.
        if (xfRecord.ᝇ())
        {
            if (!newIndexes.ContainsKey(parent_index))
                ImportStyle(source_collection[parent_index], newIndexes, fonts, formats);
            parent_index = newIndexes[parent_index];
        }

        int original_index = xfRecord.ᜠ();
        CellStyle4 result_record = xfRecord.ᜀ((object)this);
        int format_index = xfRecord.ᜑ().ᜂ();
        int font_index = xfRecord.ᜑ().olc();

        // Set the parent's XF index
        if (xfRecord.ᝇ())
            result_record.ᜄ(parent_index);

        // fonts must contain the record's font value, or the indexer throws KeyNotFoundException;
        // a format value without a mapping is left as it is.
        result_record.ᜑ().ᜉ((ushort)fonts[font_index]);

        if (formats != null && formats.ContainsKey(format_index))
        {
            format_index = formats[format_index];
            result_record.ᜑ().ᜈ((ushort)format_index);
        }

        // Registration may return an existing equal record, so the map stores the returned
        // object's ᜠ().
        result_record = RegisterStyle(result_record);

        // Set the new XF index
        newIndexes.Add(original_index, result_record.ᜠ());
    }

    private Dictionary<int, int> MergeFonts(IList<CellStyle4> xfRecords)
    {
        if (xfRecords == null)
            throw new ArgumentNullException("XFs");

        Dictionary<int, object> used_fonts = new Dictionary<int, object>();
        for (int i = 0, count = xfRecords.Count; i < count; i++)
        {
            // The keys serve as a set of distinct gpr() values, and only those fonts are added
            // from the source workbook.
            used_fonts[xfRecords[i].gpr()] = -1;
        }

        XlsWorkbook source_workbook = xfRecords[0].ᜎ();
        XlsWorkbook workbook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        XlsFontsCollection fonts = workbook.InnerFonts;
        return fonts.AddRange((ICollection<int>)used_fonts.Keys, source_workbook.InnerFonts);
    }

    private Dictionary<int, int> MergeFormats(IList<CellStyle4> xfRecords)
    {
        if (xfRecords == null)
            throw new ArgumentNullException("XFs");

        // The original XF Count
        int original_count = xfRecords.Count;

        Dictionary<int, int> used_formats = new Dictionary<int, int>();
        // An empty list gives an empty map without touching either workbook.
        if (original_count == 0)
            return used_formats;

        for (int i = 0, count = xfRecords.Count; i < count; i++)
        {
            // Same pattern for the distinct ᝊ() values, which are passed to the target workbook's
            // formats along with the source formats.
            used_formats[xfRecords[i].ᝊ()] = -1;
        }

        XlsWorkbook source_workbook = xfRecords[0].ᜎ();
        XlsWorkbook workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        return workbook.InnerFormats.ᜀ((IDictionary)used_formats, source_workbook.InnerFormats);
    }
    #endregion

    #region OnClearComplete
    protected override void OnClearComplete()
    {
        // Clearing the list also clears the lookup dictionary, so RegisterStyle cannot return a
        // record that is no longer in the list.
        _hashed_records.Clear();
    }
    #endregion
}
