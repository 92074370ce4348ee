/*
 * Keeps a workbook's list of extended format records together with m_index, a dictionary that maps
 * each record to the equal record already stored, so that equal formats can be shared rather than
 * duplicated. Register and Append add records and give each one its list position as its extended
 * format index. Register also counts usage in the workbook's m_dicExtFormats. Compact removes one
 * record, moves its children to record 0, merges those that become equal and renumbers everything,
 * returning an old-to-new index map. MergeStyles and ImportStyles copy another workbook's records
 * by mapping fonts and number formats, then cloning and registering each record parent first,
 * which yields an XF index map. ReplaceAt, Compact and OnClearComplete keep m_index in step with
 * InnerList.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

internal partial class ExtendedFormatCollection : CollectionExtended<CellFormat4>, ICloneParent
{
    internal ExtendedFormatCollection(ApplicationHost parent, object owner) : base(parent, owner)
    {
        // Register looks a record up here to reuse a stored equal record instead of adding a
        // duplicate; the value is the stored record, not the one looked up.
        m_index = new Dictionary<CellFormat4, CellFormat4>();
    }

    public CellFormat4 this[int index]
    {
        get
        {
            // The bounds check is against Count, so a negative or too large index throws
            // ArgumentOutOfRangeException naming "index".
            if (index >= 0 && index < Count)
                return InnerList[index];
            throw new ArgumentOutOfRangeException("index");
        }
    }

    internal XlsWorkbook Workbook
    {
        get
        {
            // Read from record 0, so this needs a non-empty collection.
            return this[0].GetWorkbook();
        }
    }

    /// <summary>
    /// Adds the record unless an equal one is already present and counts its usage in the workbook.
    /// </summary>
    /// <param name="record">Record to add.</param>
    /// <returns>The record that is stored in the collection.</returns>
    public CellFormat4 Register(CellFormat4 record)
    {
        // Decides whether the record is appended and whether a missing usage counter is created
        // for it.
        bool isNew = true;

        if (record == null)
            throw new ArgumentNullException("record");

        if (m_index.ContainsKey(record))
        {
            CellFormat4 original = record;
            record = m_index[record];

            int existingIndex = record.GetExtendedFormatIndex();
            // In the 97-2003 format a match stored at index 1 through 14 is not reused and the
            // incoming record is appended as a new entry. For example, a match at index 5 keeps
            // the original with isNew true, while a match at 0 or 20 returns the stored record.
            if (Workbook.Version == ExcelVersion.Version97to2003 && existingIndex != 0 && existingIndex < 15)
                record = original;
            else
                isNew = false;
        }
        else
        {
            // The Workbook property reads record 0, so an empty collection takes the workbook and
            // its MaxXFCount from the incoming record.
            XlsWorkbook book = Count > 0 ? Workbook : record.GetWorkbook();
            if (Count >= book.MaxXFCount)
                throw new ApplicationException("The maximum number of extended formats has been reached.");

            m_index.Add(record, record);
        }

        if (isNew)
        {
            // The index equals the position the record is about to take, which keeps index and
            // position in step.
            record.SetExtendedFormatIndex((ushort)List.Count);
            base.Add(record);
        }

        // The usage counter is keyed by the record's index. It is incremented when present and
        // created with 1 only for a new record, so a reused record without a counter gets none.
        XlsWorkbook parent = record.GetWorkbook();
        int key = record.GetExtendedFormatIndex();
        int index;
        if (parent.m_dicExtFormats.TryGetValue(key, out index))
        {
            parent.m_dicExtFormats[key] = index + 1;
        }
        else if (isNew)
        {
            parent.m_dicExtFormats.Add(key, 1);
        }

        return record;
    }

    public CellFormat4 Append(CellFormat4 record)
    {
        // Unlike Register, this always appends, even when an equal record is stored. It does not
        // check MaxXFCount or touch usage counters, and m_index keeps its earlier entry for an
        // equal record.
        if (record == null)
            throw new ArgumentNullException("record");

        if (!m_index.ContainsKey(record))
            m_index.Add(record, record);

        record.SetExtendedFormatIndex((ushort)List.Count);
        base.Add(record);

        return record;
    }

    /// <summary>
    /// Adds a copy of the record with its parent index converted by the table, unless the record is already in this collection.
    /// </summary>
    /// <param name="record">Record to add.</param>
    /// <param name="inxConvTab">Conversion table for parent XF indexes.</param>
    /// <returns>Position of the record in the collection.</returns>
    public int MapIndex(CellFormat4 record, Dictionary<int, int> inxConvTab)
    {
        if (record == null)
            throw new ArgumentNullException("record");
        if (inxConvTab == null)
            throw new ArgumentNullException("inxConvTab");

        int pos = record.GetExtendedFormatIndex();
        // A record that is already the object stored at its own index is not copied, and its index
        // is returned unchanged.
        if (pos < Count && object.ReferenceEquals(this[pos], record))
            return pos;

        // The copy's parent index is translated through the table and kept as is when it has no
        // entry. For example, a parent of 3 with {3→20} becomes 20. Register may then return an
        // equal stored record, whose index is returned instead.
        CellFormat4 clone = record.Clone(this);
        int xfInd = clone.GetXfIndex();
        if (inxConvTab.ContainsKey(xfInd))
            xfInd = inxConvTab[xfInd];

        clone.SetXfIndex(xfInd);
        clone = Register(clone);

        return clone.GetExtendedFormatIndex();
    }

    /// <summary>
    /// Replaces the record at the specified index.
    /// </summary>
    /// <param name="index">Index of the replaced record.</param>
    /// <param name="record">Record to write.</param>
    internal void ReplaceAt(int index, CellFormat4 record)
    {
        // A negative index is rejected by the indexer on the next read.
        if (index >= Count)
            throw new ArgumentOutOfRangeException("index");
        if (record == null)
            throw new ArgumentNullException("record");

        CellFormat4 old = this[index];
        // The old record leaves m_index before the swap. The new record's extended format index is
        // not changed here.
        m_index.Remove(old);

        InnerList[index] = record;

        if (!m_index.ContainsKey(record))
            m_index.Add(record, record);
    }

    /// <summary>
    /// Removes the record at the specified index, merges records that become equal and renumbers the rest.
    /// </summary>
    /// <param name="index">Index of the removed record.</param>
    /// <returns>Conversion table from old to new indexes.</returns>
    public Dictionary<int, int> Compact(int index)
    {
        // Works in passes over positions that stay fixed: removed and merged slots are set to null
        // and dropped only at the end, so every old position can be mapped to a new index.
        int count = Count;

        if (index < 0 || index > count)
            return null;

        SortedList<int, CellFormat4> items = new SortedList<int, CellFormat4>();
        CellFormat4 record = this[index];
        m_index.Remove(record);

        Dictionary<int, int> dict = new Dictionary<int, int>();
        // References to the removed record map to record 0.
        InnerList[index] = null;
        dict[index] = 0;

        for (int i = 0; i < count; i++)
        {
            record = this[i];
            // Children of the removed record leave m_index before they are moved to parent 0.
            // Their positions are gathered in ascending order for the lookup that follows.
            if (record == null || record.GetXfIndex() != index)
                continue;

            m_index.Remove(record);
            record.SetXfIndex(0);
            record.ApplyColorState();
            items.Add(i, null);
        }

        int nCount = items.Count;
        IList<int> xfInds = items.Keys;
        // Each moved child is looked up again in position order. If an equal record is now stored,
        // the child's slot is nulled and that record stands in for it. Otherwise the child is
        // stored and stands for itself. For example, if children 7 and 9 become equal, 7 is kept
        // and 9 maps to 7.
        for (int i = 0; i < nCount; i++)
        {
            int pos = xfInds[i];
            record = this[pos];
            if (record == null)
                continue;

            CellFormat4 existing;
            if (m_index.TryGetValue(record, out existing))
            {
                items[pos] = existing;
                InnerList[pos] = null;
            }
            else
            {
                m_index.Add(record, record);
                items[pos] = record;
            }
        }

        count = Count;
        int removed = 0;
        // Each surviving record gets its position minus the nulls before it. For example, with
        // nulls at 4 and 9, record 10 becomes 8.
        for (int i = 0; i < count; i++)
        {
            record = this[i];
            if (record == null)
            {
                removed++;
                continue;
            }

            int newIndex = i - removed;
            dict.Add(i, newIndex);
            record.SetExtendedFormatIndex((ushort)newIndex);
        }

        xfInds = items.Keys;
        // Positions of merged-away children map to the new index of the record that replaced them.
        for (int i = 0; i < nCount; i++)
        {
            int pos = xfInds[i];
            record = items[pos];
            dict[pos] = record.GetExtendedFormatIndex();
        }

        for (int i = 0; i < count; i++)
        {
            record = this[i];
            if (record == null)
                continue;

            int xfIndex = record.GetXfIndex();
            // A parent index of 4095 is left unchanged.
            if (xfIndex == 4095 || !dict.ContainsKey(i))
                continue;

            record.SetXfIndex((ushort)dict[xfIndex]);
        }

        // Nulls are removed last, and i steps back after each removal so that the element shifted
        // into the gap is checked.
        for (int i = 0; i < count; i++)
        {
            if (this[i] != null)
                continue;

            InnerList.RemoveAt(i);
            count--;
            i--;
        }

        return dict;
    }

    /// <summary>
    /// After the base copy, each record in the copy gets its position as its index.
    /// </summary>
    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException("parent");

        ExtendedFormatCollection clone = (ExtendedFormatCollection)base.Clone(parent);
        List<CellFormat4> records = clone.InnerList;

        for (int i = 0, nCount = records.Count; i < nCount; i++)
        {
            CellFormat4 item = records[i];
            if (!m_index.ContainsKey(item))
                m_index.Add(item, item);
            item.SetExtendedFormatIndex(i);
        }
        return clone;
    }

    /// <summary>
    /// Cuts the collection at the specified index and points records without a parent to it.
    /// </summary>
    /// <param name="ind">Index to cut at.</param>
    public void ReindexFrom(int ind)
    {
        // An empty collection is left untouched.
        if (Count <= 0)
            return;

        XlsWorkbook wb = this[0].GetWorkbook();
        int maxXFCount = wb.MaxXFCount;

        List<CellFormat4> lst = InnerList;
        int count = lst.Count;
        if (count >= ind)
            lst.RemoveRange(ind - 1, count - ind);

        // Records whose parent index equals MaxXFCount are pointed at ind, then the workbook
        // updates its own XF indexes from ind.
        for (int i = 0, nCount = Count; i < nCount; i++)
        {
            CellFormat4 record = lst[i];
            if (record.GetXfIndex() == maxXFCount)
                record.SetXfIndex(ind);
        }

        wb.UpdateXFIndexes(ind);
    }

    /// <summary>
    /// Creates conversion tables for XF records, fonts and number formats.
    /// </summary>
    /// <param name="records">Collection of records.</param>
    /// <param name="fonts">Conversion table for font indexes.</param>
    /// <returns>Conversion table for XF indexes.</returns>
    public Dictionary<int, int> MergeStyles(IList<CellFormat4> records, out Dictionary<int, int> fonts)
    {
        if (records == null)
            throw new ArgumentNullException("records");

        fonts = null;

        // Merging a collection into itself, or an empty list, returns null with fonts also null.
        if (object.ReferenceEquals(records, this))
            return null;

        int nCount = records.Count;
        if (nCount == 0)
            return null;

        CellFormat4 record = records[0];
        XlsWorkbook srcBook = record.GetWorkbook();
        XlsWorkbook destBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        // There is no destination without an owning workbook, so this throws.
        if (destBook == null)
            throw new ArgumentNullException("parent");

        // All source fonts are added, and the returned map converts source font indexes. Number
        // formats are mapped over the whole source table.
        fonts = destBook.InnerFonts.AddRange(srcBook.InnerFonts);
        Dictionary<int, int> itInnerFormats = destBook.InnerFormats.BuildIdMap(srcBook.InnerFormats);

        return CreateConversionTable(records, fonts, itInnerFormats);
    }

    /// <summary>
    /// Adds records of another workbook, converting only the fonts and number formats they use.
    /// </summary>
    /// <param name="records">Collection of records.</param>
    /// <returns>Conversion table for XF indexes.</returns>
    public Dictionary<int, int> ImportStyles(IList<CellFormat4> records)
    {
        Dictionary<int, int> fonts, formats;
        if (records == null)
            throw new ArgumentNullException("records");

        // Unlike MergeStyles, only the fonts and number formats the records refer to are mapped.
        fonts = CreateFontConversionTable(records);
        formats = CreateFormatConversionTable(records);
        return CreateConversionTable(records, fonts, formats);
    }

    public void CollectDependencies(Dictionary<int, object> dictFonts, IList<CellFormat4> lstFonts, int fontIndex)
    {
        if (dictFonts == null)
            throw new ArgumentNullException("formats");
        if (lstFonts == null)
            throw new ArgumentNullException("lstFormats");

        // dictFonts serves as a visited set, so each index is added to lstFonts once. The
        // recursion follows the parent chain and stops at an index already seen.
        if (!dictFonts.ContainsKey(fontIndex))
        {
            dictFonts.Add(fontIndex, null);
            CellFormat4 fontRecord = this[fontIndex];
            lstFonts.Add(fontRecord);
            if (fontRecord.HasParentXf())
                CollectDependencies(dictFonts, lstFonts, fontRecord.GetXfIndex());
        }
    }

    /// <summary>
    /// Returns a copy of the first record with the right and bottom borders of the second one.
    /// </summary>
    public CellFormat4 MergeBorders(int oldIndex, int offset)
    {
        if (oldIndex >= Count || oldIndex < 0)
            throw new ArgumentOutOfRangeException("oldIndex");
        if (offset >= Count || offset < 0)
            throw new ArgumentOutOfRangeException("offset");

        // Equal indexes give a plain copy.
        if (oldIndex == offset)
            return (CellFormat4)this[oldIndex].CloneObject();

        CellFormat4 record = this[oldIndex];
        CellFormat4 borderRecord = this[offset];
        CellFormat4 clone = (CellFormat4)record.CloneObject();

        IBorder rightBorder;
        IBorder bottomBorder;

        // A record that does not apply its own borders takes the right and bottom edges from its
        // parent record.
        if (borderRecord.IsBorderApplied())
        {
            rightBorder = borderRecord.GetBorders()[BordersLineType.EdgeRight];
            bottomBorder = borderRecord.GetBorders()[BordersLineType.EdgeBottom];
        }
        else
        {
            CellFormat4 xfrecord = this[borderRecord.GetXfIndex()];
            rightBorder = xfrecord.GetBorders()[BordersLineType.EdgeRight];
            bottomBorder = xfrecord.GetBorders()[BordersLineType.EdgeBottom];
        }

        // Only the color and line style of the right and bottom edges are copied, and the other
        // edges keep the first record's values. The copy is not added to the collection.
        IBorder border = clone.GetBorders()[BordersLineType.EdgeRight];
        border.OColor.CopyFrom(rightBorder.OColor, true);
        border.LineStyle = rightBorder.LineStyle;

        border = clone.GetBorders()[BordersLineType.EdgeBottom];
        border.OColor.CopyFrom(bottomBorder.OColor, true);
        border.LineStyle = bottomBorder.LineStyle;

        return clone;
    }

    /// <summary>
    /// Adds records from one collection to another, changing font and number format indexes.
    /// </summary>
    private Dictionary<int, int> CreateConversionTable(IList<CellFormat4> records, Dictionary<int, int> fonts, Dictionary<int, int> formats)
    {
        if (records == null)
            throw new ArgumentNullException("records");
        if (fonts == null)
            throw new ArgumentNullException("fonts");
        if (formats == null)
            throw new ArgumentNullException("formats");

        int nCount = records.Count;

        Dictionary<int, int> inxConvTab = new Dictionary<int, int>(nCount);

        for (int i = 0; i < nCount; i++)
        {
            CellFormat4 record = records[i];
            int index = record.GetExtendedFormatIndex();

            // Records already mapped as a parent of an earlier record are skipped.
            if (inxConvTab.ContainsKey(index))
                continue;

            FillConversionTable(record, inxConvTab, fonts, formats);
        }

        return inxConvTab;
    }

    /// <summary>
    /// Fills conversion table, adding the parent record first.
    /// </summary>
    private void FillConversionTable(CellFormat4 record, Dictionary<int, int> itConvTab,
        Dictionary<int, int> itFonts, Dictionary<int, int> itInnerFormats)
    {
        if (record == null)
            throw new ArgumentNullException("record");
        if (itConvTab == null)
            throw new ArgumentNullException("itConvTab");

        ExtendedFormatCollection records = record.GetExtFormats();
        int parentIndex = record.GetXfIndex();

        // The parent is converted first, recursively, so that its new index is known before the
        // child is cloned.
        if (record.HasParentXf())
        {
            if (!itConvTab.ContainsKey(parentIndex))
                FillConversionTable(records[parentIndex], itConvTab, itFonts, itInnerFormats);
            parentIndex = itConvTab[parentIndex];
        }

        int oldIndex = record.GetExtendedFormatIndex();
        CellFormat4 clone = record.Clone(this);
        int formatInd = record.GetFormatRecord().GetNumberFormatIndex();
        int fontInd = record.GetFormatRecord().GetFontIndex();

        if (record.HasParentXf())
            clone.SetXfIndex(parentIndex);

        // The font map must hold the record's font index, or the dictionary lookup throws.
        clone.GetFormatRecord().SetFontIndex((ushort)itFonts[fontInd]);

        // The number format index changes only when the map has an entry for it.
        if (itInnerFormats != null && itInnerFormats.ContainsKey(formatInd))
        {
            formatInd = itInnerFormats[formatInd];
            clone.GetFormatRecord().SetNumberFormatIndex((ushort)formatInd);
        }

        // Register may return an equal stored record, so the table maps to that record's index.
        clone = Register(clone);

        itConvTab.Add(oldIndex, clone.GetExtendedFormatIndex());
    }

    private Dictionary<int, int> CreateFontConversionTable(IList<CellFormat4> records)
    {
        if (records == null)
            throw new ArgumentNullException("records");

        if (records.Count == 0)
            return new Dictionary<int, int>();

        Dictionary<int, object> usedFonts = new Dictionary<int, object>();
        for (int i = 0, nCount = records.Count; i < nCount; i++)
        {
            CellFormat4 record = records[i];
            // Only the keys matter, so duplicate indexes collapse into one entry.
            usedFonts[record.GetFormatIndex()] = -1;
        }

        XlsWorkbook srcBook = records[0].GetWorkbook();
        XlsWorkbook destBook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        XlsFontsCollection fonts = destBook.InnerFonts;
        return fonts.AddRange(usedFonts.Keys, srcBook.InnerFonts);
    }

    /// <summary>
    /// Clears match table.
    /// </summary>
    protected override void OnClearComplete()
    {
        // Keeps m_index empty along with the list, so that Register cannot return records that are
        // no longer in it.
        m_index.Clear();
    }

    private Dictionary<int, int> CreateFormatConversionTable(IList<CellFormat4> records)
    {
        if (records == null)
            throw new ArgumentNullException("records");

        int nCount = records.Count;
        Dictionary<int, int> usedFormats = new Dictionary<int, int>();
        if (nCount == 0)
            return usedFormats;

        for (int i = 0; i < records.Count; i++)
        {
            CellFormat4 record = records[i];
            // Gathers each distinct number format index the records use. Only these are mapped
            // from the source workbook's table.
            usedFormats[record.GetNumberFormatIndex()] = -1;
        }

        XlsWorkbook srcBook = records[0].GetWorkbook();
        XlsWorkbook destBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        RecordNameTable formats = destBook.InnerFormats;
        return formats.BuildIdMapFrom(usedFormats, srcBook.InnerFormats);
    }
}
