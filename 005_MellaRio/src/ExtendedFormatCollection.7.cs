/*
 * Keeps a workbook's extended format records in index order, with m_dctUnder255 mapping each
 * stored record to itself so that AddFormat can hand back an existing equal record instead of
 * appending a duplicate. Each record's Number is meant to match its list position, and AddFormat,
 * Register, Clone and CompactIndexes assign it. Styles from another workbook come in through
 * MergeStyles or ImportStyles: fonts and number formats are merged first, then AddRange copies
 * records parents-first and returns an old-to-new index map. CompactIndexes deletes one record,
 * moves its children under index 0, folds duplicates together and renumbers the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Collection of extended formatting records.
/// </summary>
internal class ExtendedFormatCollection : CollectionExtended<ExtendedFormat>, ICloneParent
{
    #region Constructors

    internal ExtendedFormatCollection(CollectionParent parent, object owner)
        : base(parent, owner)
    {
        // Starts empty; only records added through AddFormat, Register, MergeBorders or
        // CompactIndexes are entered here.
        m_dctUnder255 = new Dictionary<ExtendedFormat, ExtendedFormat>();
    }

    #endregion

    #region Indexator
    internal XlsWorkbook Workbook
    {
        // Read from the first record, so this throws ArgumentOutOfRangeException through the
        // indexer below while the collection is empty.
        get { return this[0].Workbook; }
    }

    /// <summary>
    /// Indexator by ushort value
    /// </summary>
    public new ExtendedFormat this[int ushortValue]
    {
        get
        {
            if (ushortValue < 0 || ushortValue >= Count)
                throw new ArgumentOutOfRangeException("ushortValue");

            return InnerList[ushortValue];
        }
    }

    #endregion

    #region Add

    /// <summary>
    /// Appends the record, or returns the equal record already stored, and in both cases bumps the
    /// workbook's usage count for the returned Number.
    /// </summary>
    public ExtendedFormat AddFormat(ExtendedFormat value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        bool isNew = true;

        // Replace with existing variant, if possible
        if (m_dctUnder255.ContainsKey(value))
        {
            ExtendedFormat original = value;
            value = m_dctUnder255[value];

            // In 97-2003 workbooks a match numbered 1 to 14 is not reused; the incoming record is
            // appended as a new entry while the dictionary keeps pointing at the old one.
            if (Workbook.Version == ExcelVersion.Version97to2003 && value.Number != 0 && value.Number < 15)
                value = original;
            else
                isNew = false;
        }
        else
        {
            // Falls back to the incoming record's workbook because the Workbook property cannot
            // read from an empty collection.
            XlsWorkbook workbook = Count > 0 ? Workbook : value.Workbook;

            // The limit is checked only for records with no equal entry, so reused records never
            // trigger it.
            if (Count >= workbook.MaxXFCount)
                throw new ApplicationException();

            m_dctUnder255.Add(value, value);
        }

        if (isNew)
        {
            // Number is taken before the append, so it equals the new record's position; for
            // example, with 20 records the new one gets 20.
            value.Number = (ushort)List.Count;
            base.Add(value);
        }

        Dictionary<int, int> usageCounts = value.Workbook.XFUsageCounts;
        int usage;

        // A reused record adds one to its existing count; a new record starts at 1. Adding two
        // equal records therefore yields one stored record with a count of 2.
        if (usageCounts.TryGetValue(value.Number, out usage))
            usageCounts[value.Number] = usage + 1;
        else if (isNew)
            usageCounts.Add(value.Number, 1);

        return value;
    }

    /// <summary>
    /// Always appends, even when an equal record is stored; the dictionary keeps the first one. No
    /// usage counting or MaxXFCount check happens here.
    /// </summary>
    public ExtendedFormat Register(ExtendedFormat value)
    {
        if (value == null)
            throw new ArgumentNullException("value");

        if (!m_dctUnder255.ContainsKey(value))
            m_dctUnder255.Add(value, value);

        value.Number = (ushort)List.Count;
        base.Add(value);

        return value;
    }

    /// <summary>
    /// Returns the position of format when this collection already holds that exact object there;
    /// otherwise adds a copy whose parent index is translated through newXFIndexes when a mapping
    /// exists, and returns the copy's or reused record's Number.
    /// </summary>
    public int ResolveIndex(ExtendedFormat format, Dictionary<int, int> newXFIndexes)
    {
        if (format == null)
            throw new ArgumentNullException();
        if (newXFIndexes == null)
            throw new ArgumentNullException();

        int index = format.Number;

        // Object reference comparison, so an equal record stored elsewhere in the list does not
        // count as a hit.
        if (Count > index && (object)this[index] == format)
            return index;

        ExtendedFormat clone = format.CreateCopy(this);
        int parentIndex = clone.ParentIndex;

        if (newXFIndexes.ContainsKey(parentIndex))
            parentIndex = newXFIndexes[parentIndex];

        clone.ParentIndex = parentIndex;
        clone = AddFormat(clone);

        return clone.Number;
    }

    /// <summary>
    /// Returns null, with newFontIndexes also null, when records is this collection itself or
    /// empty; otherwise returns the old-to-new record index map.
    /// </summary>
    public Dictionary<int, int> MergeStyles(IList<ExtendedFormat> records, out Dictionary<int, int> newFontIndexes)
    {
        if (records == null)
            throw new ArgumentNullException("records");

        newFontIndexes = null;

        if ((object)records == this)
            return null;

        int ct = records.Count;

        if (ct == 0)
            return null;

        XlsWorkbook otherWorkbook = records[0].Workbook;
        XlsWorkbook currentWorkbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

        // Thrown when no workbook is found among the parents.
        if (currentWorkbook == null)
            throw new ArgumentNullException();

        // All fonts and number formats of the source workbook are merged before any record is
        // copied, because AddRange needs both maps to rewrite each copy's FontIndex and
        // FormatIndex.
        newFontIndexes = currentWorkbook.InnerFonts.AddRange(otherWorkbook.InnerFonts);
        Dictionary<int, int> newFormatIndexes = currentWorkbook.InnerFormats.AddRange(otherWorkbook.InnerFormats);

        return AddRange(records, newFontIndexes, newFormatIndexes);
    }

    /// <summary>
    /// Unlike MergeStyles, brings over only the fonts and number formats that the given records
    /// reference.
    /// </summary>
    public Dictionary<int, int> ImportStyles(IList<ExtendedFormat> records)
    {
        if (records == null)
            throw new ArgumentNullException("records");

        Dictionary<int, int> newFontIndexes = AddFonts(records);
        Dictionary<int, int> newFormatIndexes = AddNumberFormats(records);

        return AddRange(records, newFontIndexes, newFormatIndexes);
    }

    /// <summary>
    /// Walks from index up the parent chain, adding each record to formats child first; indexes
    /// serves as a visited set, so a shared parent is added once and the walk stops at an index
    /// already seen.
    /// </summary>
    public void CollectIndexes(Dictionary<int, object> indexes, IList<ExtendedFormat> formats, int index)
    {
        if (indexes == null)
            throw new ArgumentNullException();
        if (formats == null)
            throw new ArgumentNullException();

        if (indexes.ContainsKey(index))
            return;

        indexes.Add(index, null);
        ExtendedFormat format = this[index];
        formats.Add(format);

        if (format.HasParent)
            CollectIndexes(indexes, formats, format.ParentIndex);
    }

    #endregion

    #region Borders

    /// <summary>
    /// Returns a detached copy of the record at index whose right and bottom borders, colour and
    /// line style, come from the record at borderIndex; the collection itself is not changed.
    /// </summary>
    public ExtendedFormat CombineBorders(int index, int borderIndex)
    {
        if (index >= Count || index < 0)
            throw new ArgumentOutOfRangeException();
        if (borderIndex >= Count || borderIndex < 0)
            throw new ArgumentOutOfRangeException();

        if (index == borderIndex)
            return (ExtendedFormat)this[index].Clone();

        ExtendedFormat format = this[index];
        ExtendedFormat borderSource = this[borderIndex];
        ExtendedFormat result = (ExtendedFormat)format.Clone();
        IBorder rightBorder;
        IBorder bottomBorder;

        // A border source that does not include its own borders takes them from its parent record.
        if (borderSource.IncludeBorder)
        {
            rightBorder = borderSource.Borders[BordersLineType.EdgeRight];
            bottomBorder = borderSource.Borders[BordersLineType.EdgeBottom];
        }
        else
        {
            ExtendedFormat parent = this[borderSource.ParentIndex];
            rightBorder = parent.Borders[BordersLineType.EdgeRight];
            bottomBorder = parent.Borders[BordersLineType.EdgeBottom];
        }

        IBorder border = result.Borders[BordersLineType.EdgeRight];
        border.OColor.CopyFrom(rightBorder.OColor, true);
        border.LineStyle = rightBorder.LineStyle;

        border = result.Borders[BordersLineType.EdgeBottom];
        border.OColor.CopyFrom(bottomBorder.OColor, true);
        border.LineStyle = bottomBorder.LineStyle;

        return result;
    }

    #endregion

    #region Remove

    /// <summary>
    /// Returns an old-to-new index map, or null for a negative index or one above Count.
    /// </summary>
    public Dictionary<int, int> CompactIndexes(int index)
    {
        int count = Count;

        if (index < 0 || index > count)
            return null;

        SortedList<int, ExtendedFormat> orphans = new SortedList<int, ExtendedFormat>();
        ExtendedFormat format = this[index];
        m_dctUnder255.Remove(format);
        Dictionary<int, int> newIndexes = new Dictionary<int, int>();
        // The slot is nulled rather than removed so positions stay stable until the final pass;
        // references to the removed record map to 0.
        InnerList[index] = null;
        newIndexes[index] = 0;

        // Each child of the removed record is taken out of the dictionary before its parent and
        // content change, then re-entered or merged in the next loop.
        for (int i = 0; i < count; i++)
        {
            format = this[i];

            if (format == null || format.ParentIndex != index)
                continue;

            m_dctUnder255.Remove(format);
            format.ParentIndex = 0;
            format.SynchronizeWithParent();
            orphans.Add(i, null);
        }

        int orphanCount = orphans.Count;
        IList<int> keys = orphans.Keys;

        // Orphans are visited in ascending index order; one that now equals a stored record is
        // dropped and maps to that record, otherwise it is stored, and a later equal orphan can
        // then merge into it.
        for (int i = 0; i < orphanCount; i++)
        {
            int key = keys[i];
            format = this[key];

            if (format == null)
                continue;

            ExtendedFormat existing;

            if (m_dctUnder255.TryGetValue(format, out existing))
            {
                orphans[key] = existing;
                InnerList[key] = null;
            }
            else
            {
                m_dctUnder255.Add(format, format);
                orphans[key] = format;
            }
        }

        count = Count;
        int removed = 0;

        // Each surviving record moves down by the number of nulls before it; removing index 3 of 6
        // maps 4 to 3 and 5 to 4, while 0 to 2 keep their places.
        for (int i = 0; i < count; i++)
        {
            format = this[i];

            if (format == null)
            {
                removed++;
                continue;
            }

            int newIndex = i - removed;
            newIndexes.Add(i, newIndex);
            format.Number = (ushort)newIndex;
        }

        keys = orphans.Keys;

        // Merged orphans take the renumbered Number of the record that absorbed them.
        for (int i = 0; i < orphanCount; i++)
        {
            int key = keys[i];
            newIndexes[key] = orphans[key].Number;
        }

        for (int i = 0; i < count; i++)
        {
            format = this[i];

            if (format == null)
                continue;

            int parentIndex = format.ParentIndex;

            // Records whose parent index is 4095 keep it unchanged.
            if (parentIndex == 4095 || !newIndexes.ContainsKey(i))
                continue;

            format.ParentIndex = (ushort)newIndexes[parentIndex];
        }

        // Stepping i back after RemoveAt re-checks the slot that just shifted into position i.
        for (int i = 0; i < count; i++)
        {
            if (this[i] == null)
            {
                InnerList.RemoveAt(i);
                count--;
                i--;
            }
        }

        return newIndexes;
    }

    /// <summary>
    /// Shortens the list to xfCount records when it holds at least that many, points parent indexes
    /// equal to MaxXFCount at xfCount, then has the workbook update its format indexes.
    /// </summary>
    public void RemoveFrom(int xfCount)
    {
        if (Count <= 0)
            return;

        XlsWorkbook workbook = this[0].Workbook;
        int maxXFCount = workbook.MaxXFCount;
        List<ExtendedFormat> list = InnerList;
        int listCount = list.Count;

        if (listCount >= xfCount)
            list.RemoveRange(xfCount - 1, listCount - xfCount);

        int ct = Count;

        for (int i = 0; i < ct; i++)
        {
            ExtendedFormat format = list[i];

            if (format.ParentIndex == maxXFCount)
                format.ParentIndex = xfCount;
        }

        workbook.UpdateXFIndexes(xfCount);
    }

    /// <summary>
    /// Replaces the record at index with format and swaps the dictionary entry; Number is not
    /// reassigned, and Dictionary.Add throws when an equal record is already stored.
    /// </summary>
    internal void MergeBorders(int index, ExtendedFormat format)
    {
        if (index >= Count)
            throw new ArgumentOutOfRangeException();
        if (format == null)
            throw new ArgumentNullException();

        ExtendedFormat old = this[index];
        m_dctUnder255.Remove(old);
        InnerList[index] = format;
        m_dctUnder255.Add(format, format);
    }

    #endregion

    #region Clone

    /// <summary>
    /// After the base copy, each record in the copy is renumbered to its list position.
    /// </summary>
    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException();

        ExtendedFormatCollection result = (ExtendedFormatCollection)base.Clone(parent);
        List<ExtendedFormat> list = result.InnerList;
        int count = list.Count;

        for (int i = 0; i < count; i++)
        {
            ExtendedFormat format = list[i];

            if (!m_dctUnder255.ContainsKey(format))
                m_dctUnder255.Add(format, format);

            format.Number = i;
        }

        return result;
    }

    #endregion

    #region Inner methods

    /// <summary>
    /// The returned map translates each source record's Number to its Number here; records already
    /// copied as the parent of an earlier one are skipped.
    /// </summary>
    private Dictionary<int, int> AddRange(IList<ExtendedFormat> records, Dictionary<int, int> newFontIndexes, Dictionary<int, int> newFormatIndexes)
    {
        if (records == null)
            throw new ArgumentNullException("records");
        if (newFontIndexes == null)
            throw new ArgumentNullException("newFontIndexes");
        if (newFormatIndexes == null)
            throw new ArgumentNullException("newFormatIndexes");

        int ct = records.Count;
        Dictionary<int, int> dctClonesXF = new Dictionary<int, int>(ct);

        for (int i = 0; i < ct; i++)
        {
            ExtendedFormat record = records[i];
            int oldIndex = record.Number;

            if (!dctClonesXF.ContainsKey(oldIndex))
            {
                AddRangeOfFormatAndFontInXF(record, dctClonesXF, newFontIndexes, newFormatIndexes);
            }
        }

        return dctClonesXF;
    }

    private void AddRangeOfFormatAndFontInXF(ExtendedFormat format, Dictionary<int, int> dctClonesXF, Dictionary<int, int> newFontIndexes, Dictionary<int, int> newFormatIndexes)
    {
        if (format == null)
            throw new ArgumentNullException();
        if (dctClonesXF == null)
            throw new ArgumentNullException();

        ExtendedFormatCollection sourceCollection = format.ParentCollection;
        int parentIndex = format.ParentIndex;

        // Copies the parent first, recursively, so the lookup on the next line always finds the
        // parent's new index.
        if (format.HasParent)
        {
            if (!dctClonesXF.ContainsKey(parentIndex))
                AddRangeOfFormatAndFontInXF(sourceCollection[parentIndex], dctClonesXF, newFontIndexes, newFormatIndexes);

            parentIndex = dctClonesXF[parentIndex];
        }

        int oldIndex = format.Number;
        ExtendedFormat clone = format.CreateCopy(this);
        int formatIndex = format.Record.FormatIndex;
        int fontIndex = format.Record.FontIndex;

        if (format.HasParent)
            clone.ParentIndex = parentIndex;

        // The font map must contain this record's font index, otherwise the lookup throws
        // KeyNotFoundException.
        clone.Record.FontIndex = (ushort)newFontIndexes[fontIndex];

        // Number format indexes with no mapping are left as copied.
        if (newFormatIndexes != null && newFormatIndexes.ContainsKey(formatIndex))
        {
            formatIndex = newFormatIndexes[formatIndex];
            clone.Record.FormatIndex = (ushort)formatIndex;
        }

        // AddFormat can return an already stored equal record, so the map records the returned
        // Number rather than a fresh position.
        clone = AddFormat(clone);
        dctClonesXF.Add(oldIndex, clone.Number);
    }

    private Dictionary<int, int> AddFonts(IList<ExtendedFormat> records)
    {
        if (records == null)
            throw new ArgumentNullException();

        // Dictionary keys collect the distinct font indexes; the -1 values are never read here.
        Dictionary<int, object> fontIndexes = new Dictionary<int, object>();
        int count = records.Count;

        for (int i = 0; i < count; i++)
        {
            ExtendedFormat record = records[i];
            fontIndexes[record.FontIndex] = -1;
        }

        if (count == 0)
            return new Dictionary<int, int>();

        XlsWorkbook otherWorkbook = records[0].Workbook;
        XlsWorkbook currentWorkbook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        XlsFontsCollection fonts = currentWorkbook.InnerFonts;

        return fonts.AddRange((ICollection<int>)fontIndexes.Keys, otherWorkbook.InnerFonts);
    }

    /// <summary>
    /// Builds the distinct number format indexes of the records and merges them from the source
    /// workbook, returning the old-to-new map, or an empty map when records is empty.
    /// </summary>
    private Dictionary<int, int> AddNumberFormats(IList<ExtendedFormat> records)
    {
        if (records == null)
            throw new ArgumentNullException();

        int count = records.Count;
        Dictionary<int, int> formatIndexes = new Dictionary<int, int>();

        if (count == 0)
            return formatIndexes;

        for (int i = 0; i < count; i++)
        {
            ExtendedFormat record = records[i];
            formatIndexes[record.FormatIndex] = -1;
        }

        XlsWorkbook otherWorkbook = records[0].Workbook;
        XlsWorkbook currentWorkbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        NumberFormatCollection formats = currentWorkbook.InnerFormats;

        return formats.AddRange((IDictionary)formatIndexes, otherWorkbook.InnerFormats);
    }

    #endregion

    /// <summary>
    /// Clears the dictionary too so it never points at records no longer in the list.
    /// </summary>
    protected override void OnClearComplete()
    {
        m_dctUnder255.Clear();
        base.OnClearComplete();
    }
}
