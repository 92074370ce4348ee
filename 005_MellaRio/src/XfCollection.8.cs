/*
 * Keeps a workbook's list of extended format records (Channel) and a dictionary from each record
 * to the stored instance equal to it, so equal records can be shared rather than stored twice.
 * Each record's own index is kept equal to its position by calling SetIndex whenever it is
 * appended or the list is renumbered, and m_hash must change together with InnerList. AddOrGet and
 * Append add records. GetMappedIndex and the merge methods copy records in from another
 * collection: parents are copied first, font, format and parent indexes are remapped, and each
 * copy goes through AddOrGet. RemoveUnused deletes one record, moves its children to parent 0,
 * folds duplicates and returns an old-to-new index map.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class XfCollection : CollectionExtended<Channel>, ICloneParent
{
    /// <summary>
    /// Lookups use Channel's Equals and GetHashCode, so passing an equal but distinct record finds
    /// the instance already stored; the value is always the stored instance.
    /// </summary>
    private Dictionary<Channel, Channel> m_hash;

    #region ctor

    internal XfCollection(ApplicationImplementation application, object parent)
        : base(application, parent)
    {
        m_hash = new Dictionary<Channel, Channel>();
    }

    #endregion

    public Channel this[int index]
    {
        get
        {
            // Positions that RemoveUnused has temporarily set to null are still in range and come
            // back as null.
            if (index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException("index");

            return InnerList[index];
        }
    }

    #region Internal methods

    internal XlsWorkbook GetWorkbook()
    {
        // Uses the first record, so on an empty collection the indexer throws
        // ArgumentOutOfRangeException.
        return this[0].GetWorkbook();
    }

    /// <summary>
    /// Adds the record unless an equal one is already in the collection.
    /// </summary>
    /// <param name="xf">Extended format.</param>
    /// <returns>Returns the inserted or the already existing record.</returns>
    public Channel AddOrGet(Channel xf)
    {
        if (xf == null)
            throw new ArgumentNullException("xf");

        bool add = true;

        if (m_hash.ContainsKey(xf))
        {
            Channel xfPrevious = xf;
            xf = m_hash[xf];

            // For the 97-2003 version, an equal record stored at indexes 1 to 14 is not shared:
            // the argument is appended as its own entry, while m_hash keeps pointing at the older
            // record. For example, if an equal record sits at 5, the new one is added at Count; if
            // it sits at 0 or 20, that record is returned and nothing is added.
            if (GetWorkbook().Version == ExcelVersion.Version97to2003 && xf.GetIndex() != 0 && xf.GetIndex() < 15)
                xf = xfPrevious;
            else
                add = false;
        }
        else
        {
            // Count is checked first because GetWorkbook throws on an empty collection.
            XlsWorkbook workbook = Count > 0 ? GetWorkbook() : xf.GetWorkbook();
            // The limit is checked only for a record with no equal entry.
            if (Count >= workbook.MaxXFCount)
                throw new RecordException("Too many XF records.");

            m_hash.Add(xf, xf);
        }

        if (add)
        {
            // The index is set before adding, so it equals the new position; with 20 records it
            // becomes 20.
            xf.SetIndex((ushort)List.Count);
            base.Add(xf);
        }

        return xf;
    }

    /// <summary>
    /// Adds the specified record to the end of the collection.
    /// </summary>
    /// <param name="xf">Extended format.</param>
    /// <returns>Returns inserted record.</returns>
    public Channel Append(Channel xf)
    {
        if (xf == null)
            throw new ArgumentNullException("xf");

        // No equality check and no limit check, so duplicates can be stored; m_hash keeps the
        // first of any equal records.
        if (!m_hash.ContainsKey(xf))
            m_hash.Add(xf, xf);

        xf.SetIndex((ushort)List.Count);
        base.Add(xf);

        return xf;
    }

    /// <summary>
    /// Returns the index of the record in this collection, adding a copy with a remapped parent when needed.
    /// </summary>
    /// <param name="xf">Extended format.</param>
    /// <param name="hash">Old to new parent indexes.</param>
    /// <returns>Returns updated XF index.</returns>
    public int GetMappedIndex(Channel xf, Dictionary<int, int> hash)
    {
        if (xf == null)
            throw new ArgumentNullException("xf");

        if (hash == null)
            throw new ArgumentNullException("hash");

        int index = xf.GetIndex();
        int count = Count;

        // Compares with ==, so a record that already sits at its own index here is returned
        // without copying.
        if (index < count && this[index] == xf)
            return index;

        Channel clone = xf.Clone(this);
        int parentIndex = clone.GetParentIndex();

        // Parent indexes missing from hash are kept as they are; with hash {3→7}, parent 3 becomes
        // 7.
        if (hash.ContainsKey(parentIndex))
            parentIndex = hash[parentIndex];

        clone.SetParentIndex(parentIndex);
        // AddOrGet may return an equal record already stored, so the returned index can differ
        // from Count.
        clone = AddOrGet(clone);
        return clone.GetIndex();
    }

    /// <summary>
    /// Merges the fonts and formats of the records' workbook and adds the records.
    /// </summary>
    /// <param name="records">The records to add.</param>
    /// <param name="fontIndexes">Old to new font indexes.</param>
    /// <returns>Old to new record indexes.</returns>
    public Dictionary<int, int> MergeFontsAndFormats(IList<Channel> records, out Dictionary<int, int> fontIndexes)
    {
        if (records == null)
            throw new ArgumentNullException("records");

        fontIndexes = null;

        // Returns null, with fontIndexes left null, when the records are this collection or the
        // list is empty.
        if (records == this)
            return null;

        int count = records.Count;
        if (count == 0)
            return null;

        Channel first = records[0];
        // The first record's workbook is taken as the source for all records.
        XlsWorkbook sourceBook = first.GetWorkbook();
        XlsWorkbook book = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

        if (book == null)
            throw new ArgumentNullException("book");

        // Every font and format of the source workbook is merged, not only the ones the records
        // use; MergeRecords copies only the used ones.
        fontIndexes = book.InnerFonts.AddRange(sourceBook.InnerFonts);
        Dictionary<int, int> formatIndexes = book.InnerFormats.Merge(sourceBook.InnerFormats);
        return CopyRecords(records, fontIndexes, formatIndexes);
    }

    /// <summary>
    /// Adds the records together with the fonts and formats they use.
    /// </summary>
    /// <param name="records">The records to add.</param>
    /// <returns>Old to new record indexes.</returns>
    public Dictionary<int, int> MergeRecords(IList<Channel> records)
    {
        if (records == null)
            throw new ArgumentNullException("records");

        Dictionary<int, int> fontIndexes = MergeFonts(records);
        Dictionary<int, int> formatIndexes = MergeFormats(records);
        return CopyRecords(records, fontIndexes, formatIndexes);
    }

    /// <summary>
    /// Collects the record at the given index and its parents.
    /// </summary>
    public void CollectIndexed(Dictionary<int, object> used, IList<Channel> records, int index)
    {
        if (used == null)
            throw new ArgumentNullException("used");

        if (records == null)
            throw new ArgumentNullException("records");

        // used stops repeats and loops in parent chains.
        if (used.ContainsKey(index))
            return;

        used.Add(index, null);
        Channel xf = this[index];
        records.Add(xf);

        // Records come out child first and then up the parent chain; for index 20 with parent 3,
        // records gets 20 and then 3.
        if (xf.HasParent())
            CollectIndexed(used, records, xf.GetParentIndex());
    }

    /// <summary>
    /// Returns a copy of a record with the right and bottom borders of another record.
    /// </summary>
    public Channel MergeBorders(int index, int borderIndex)
    {
        if (index >= Count || index < 0)
            throw new ArgumentOutOfRangeException("index");

        if (borderIndex >= Count || borderIndex < 0)
            throw new ArgumentOutOfRangeException("borderIndex");

        // The result is always a copy and is never added to the collection.
        if (index == borderIndex)
            return (Channel)this[index].Clone();

        Channel xfSource = this[index];
        Channel xfBorders = this[borderIndex];
        Channel result = (Channel)xfSource.Clone();
        IBorder right;
        IBorder bottom;

        // When the border record does not carry its own borders, its right and bottom edges are
        // read from its parent.
        if (xfBorders.IncludeBorder())
        {
            right = xfBorders.GetBorders()[BordersLineType.EdgeRight];
            bottom = xfBorders.GetBorders()[BordersLineType.EdgeBottom];
        }
        else
        {
            Channel parent = this[xfBorders.GetParentIndex()];
            right = parent.GetBorders()[BordersLineType.EdgeRight];
            bottom = parent.GetBorders()[BordersLineType.EdgeBottom];
        }

        // Only the right and bottom edges take their color and line style from the other record;
        // the other edges keep the values of the source record.
        IBorder border = result.GetBorders()[BordersLineType.EdgeRight];
        border.OColor.CopyFrom(right.OColor, true);
        border.LineStyle = right.LineStyle;
        border = result.GetBorders()[BordersLineType.EdgeBottom];
        border.OColor.CopyFrom(bottom.OColor, true);
        border.LineStyle = bottom.LineStyle;
        return result;
    }

    /// <summary>
    /// Removes the record at the given index and renumbers the rest.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <returns>Old to new record indexes.</returns>
    public Dictionary<int, int> RemoveUnused(int index)
    {
        int count = Count;

        // Returns null for a negative index.
        if (index < 0 || index > count)
            return null;

        MellaRio.Core.Spreadsheet.Silverlight.SortedList<int, Channel> children = new MellaRio.Core.Spreadsheet.Silverlight.SortedList<int, Channel>();
        Channel xf = this[index];
        // The record leaves m_hash at once; its slot is set to null and later removed, and old
        // references to it map to 0.
        m_hash.Remove(xf);

        Dictionary<int, int> dic = new Dictionary<int, int>();
        InnerList[index] = null;
        dic[index] = 0;

        for (int i = 0; i < count; i++)
        {
            xf = this[i];
            if (xf == null)
                continue;

            if (xf.GetParentIndex() != index)
                continue;

            // A child must leave m_hash before its parent is changed, since its equality changes
            // and it is looked up again below.
            m_hash.Remove(xf);
            xf.SetParentIndex(0);
            xf.Reset();
            // The SortedList keeps the children in position order, so the earliest child is the
            // one kept when two become equal.
            children.Add(i, null);
        }

        int childCount = children.Count;
        IList<int> keys = children.Keys;

        for (int i = 0; i < childCount; i++)
        {
            int key = keys[i];
            xf = this[key];
            if (xf == null)
                continue;

            Channel existing;
            // A child that now equals a stored record is dropped and mapped to that record;
            // otherwise it is registered under itself.
            if (m_hash.TryGetValue(xf, out existing))
            {
                children[key] = existing;
                InnerList[key] = null;
            }
            else
            {
                m_hash.Add(xf, xf);
                children[key] = xf;
            }
        }

        // Replace new indices to all the records which will stay in collection
        count = Count;
        int step = 0;

        // step counts the null slots seen so far. Removing 16 from 20 records, with the child at
        // 18 made equal to record 5: slots 16 and 18 are null, 17 becomes 16 and 19 becomes 17.
        for (int prev = 0; prev < count; prev++)
        {
            xf = this[prev];
            if (xf == null)
            {
                ++step;
                continue;
            }

            int newIndex = prev - step;
            dic.Add(prev, newIndex);
            xf.SetIndex((ushort)newIndex);
        }

        keys = children.Keys;

        // Child entries are overwritten with the new index of the record each one became, so a
        // dropped child at 18 maps to 5.
        for (int i = 0; i < childCount; i++)
        {
            int key = keys[i];
            xf = children[key];
            dic[key] = xf.GetIndex();
        }

        for (int i = 0; i < count; i++)
        {
            xf = this[i];
            if (xf == null)
                continue;

            int parentIndex = xf.GetParentIndex();
            // Parent value 4095 is left unchanged.
            if (parentIndex == 4095)
                continue;

            if (dic.ContainsKey(i))
                xf.SetParentIndex((ushort)dic[parentIndex]);
        }

        // Null slots are removed last, after every new index is known; i is decreased so the
        // shifted entry is also checked.
        for (int i = 0; i < count; i++)
        {
            if (this[i] != null)
                continue;

            InnerList.RemoveAt(i);
            count--;
            i--;
        }

        return dic;
    }

    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException("parent");

        // The base clone provides the copied list, and its records are then renumbered by
        // position.
        XfCollection clone = (XfCollection)base.Clone(parent);
        List<Channel> list = clone.InnerList;

        for (int before = 0, after = list.Count; before < after; ++before)
        {
            Channel xf = list[before];
            if (!m_hash.ContainsKey(xf))
                m_hash.Add(xf, xf);

            xf.SetIndex(before);
        }

        return clone;
    }

    /// <summary>
    /// Cuts the collection to the given size and updates the indexes.
    /// </summary>
    /// <param name="index">The index.</param>
    public void TrimAndReindex(int index)
    {
        if (Count <= 0)
            return;

        XlsWorkbook workbook = this[0].GetWorkbook();
        int maxXFCount = workbook.MaxXFCount;
        List<Channel> list = InnerList;
        int count = list.Count;

        // Nothing is removed when the collection has fewer records than index.
        if (count >= index)
            list.RemoveRange(index - 1, count - index);

        for (int i = 0, after = Count; i < after; ++i)
        {
            Channel xf = list[i];
            // Parents equal to the workbook's MaxXFCount are pointed at index before the workbook
            // updates its own XF indexes.
            if (xf.GetParentIndex() == maxXFCount)
                xf.SetParentIndex(index);
        }

        workbook.UpdateXFIndexes(index);
    }

    internal void ReplaceAt(int index, Channel xf)
    {
        // Only the upper bound is checked here; a negative index is rejected by the indexer. The
        // new record's own index is not set.
        if (index >= Count)
            throw new ArgumentOutOfRangeException("index");

        if (xf == null)
            throw new ArgumentNullException("borders");

        Channel xfRemoved = this[index];
        m_hash.Remove(xfRemoved);

        InnerList[index] = xf;
        m_hash.Add(xf, xf);
    }

    #endregion

    #region Private methods

    private Dictionary<int, int> CopyRecords(IList<Channel> records, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
    {
        if (records == null)
            throw new ArgumentNullException("records");

        if (fontIndexes == null)
            throw new ArgumentNullException("fontIndexes");

        if (formatIndexes == null)
            throw new ArgumentNullException("formatIndexes");

        int count = records.Count;
        Dictionary<int, int> tableIndexes = new Dictionary<int, int>(count);

        for (int i = 0; i < count; i++)
        {
            Channel xf = records[i];
            int index = xf.GetIndex();

            // Records already copied, such as the parent of an earlier record, are skipped; the
            // map is keyed by index in the source collection.
            if (!tableIndexes.ContainsKey(index))
                CopyRecord(xf, tableIndexes, fontIndexes, formatIndexes);
        }

        return tableIndexes;
    }

    private void CopyRecord(Channel xf, Dictionary<int, int> tableIndexes, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
    {
        if (xf == null)
            throw new ArgumentNullException("xf");

        if (tableIndexes == null)
            throw new ArgumentNullException("tableIndexes");

        XfCollection source = xf.GetParentCollection();
        int parentIndex = xf.GetParentIndex();

        // The parent is copied first so its new index is known before the child is cloned.
        if (xf.HasParent())
        {
            if (!tableIndexes.ContainsKey(parentIndex))
                CopyRecord(source[parentIndex], tableIndexes, fontIndexes, formatIndexes);

            parentIndex = tableIndexes[parentIndex];
        }

        int index = xf.GetIndex();
        Channel clone = xf.Clone(this);
        int formatIndex = xf.GetRecord().GetFormatIndex();
        int fontIndex = xf.GetRecord().GetFontIndex();

        if (xf.HasParent())
            clone.SetParentIndex(parentIndex);

        // Each font index must be in fontIndexes, or the lookup throws KeyNotFoundException;
        // format indexes with no mapping are kept as they are.
        clone.GetRecord().SetFontIndex((ushort)fontIndexes[fontIndex]);

        if (formatIndexes != null && formatIndexes.ContainsKey(formatIndex))
        {
            formatIndex = formatIndexes[formatIndex];
            clone.GetRecord().SetFormatIndex((ushort)formatIndex);
        }

        // Several source indexes can map to one stored record when AddOrGet finds an equal one.
        clone = AddOrGet(clone);
        tableIndexes.Add(index, clone.GetIndex());
    }

    private Dictionary<int, int> MergeFonts(IList<Channel> records)
    {
        if (records == null)
            throw new ArgumentNullException("records");

        Dictionary<int, object> fonts = new Dictionary<int, object>();

        for (int i = 0, count = records.Count; i < count; i++)
        {
            Channel xf = records[i];
            // Only the keys matter; the dictionary collects each distinct font index once.
            fonts[xf.GetFontIndex()] = -1;
        }

        XlsWorkbook sourceBook = records[0].GetWorkbook();
        XlsWorkbook book = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        XlsFontsCollection bookFonts = book.InnerFonts;
        return bookFonts.AddRange(fonts.Keys, sourceBook.InnerFonts);
    }

    private Dictionary<int, int> MergeFormats(IList<Channel> records)
    {
        if (records == null)
            throw new ArgumentNullException("records");

        int count = records.Count;
        Dictionary<int, int> formats = new Dictionary<int, int>();

        // An empty record list yields an empty map and skips the workbook lookup.
        if (count == 0)
            return formats;

        for (int i = 0, after = records.Count; i < after; i++)
        {
            Channel xf = records[i];
            formats[xf.GetFormatIndex()] = -1;
        }

        XlsWorkbook sourceBook = records[0].GetWorkbook();
        XlsWorkbook book = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        FormatCollection bookFormats = book.InnerFormats;
        return bookFormats.AddRange(formats, sourceBook.InnerFormats);
    }

    #endregion

    #region Protected methods

    protected override void OnClearComplete()
    {
        // Keeps m_hash empty when the list is cleared, so AddOrGet does not return records that
        // were removed.
        m_hash.Clear();
    }

    #endregion
}
