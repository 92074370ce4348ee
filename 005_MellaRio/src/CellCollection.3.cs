/*
 * Keeps the list of cell format records, where each record's Index is its position, plus a
 * dictionary keyed by the record itself so that an equal record already stored can be found and
 * reused. AddCell is the central entry point: ResolveIndex and AddClone, and through them
 * MergeStyles and CombineMappings, pass their copies through it. AddCell also raises a per-index
 * usage count on the workbook. Merging from another workbook first adds that workbook's fonts and
 * number formats to get old-to-new index maps, then clones each record, parent before child,
 * rewriting its parent, font and format indexes. CompactUnused removes one record, re-points its
 * children, renumbers the rest and returns an old-to-new index map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Collection of cell format records.
/// </summary>    
internal class CellCollection : CollectionExtended<CellRecord2>, ICloneParent
{
    /// <summary>
    /// Maps each registered record to the stored instance equal to it, so an incoming equal record
    /// resolves to the one already in the list. ReplaceAt, CompactUnused and OnClearComplete keep
    /// it in step with the list.
    /// </summary>
    private Dictionary<CellRecord2, CellRecord2> m_dicTemp;

    #region Constructors
    internal CellCollection(AppHost owner, object parent)
        :
        base(owner, parent)
    {
        m_dicTemp = new Dictionary<CellRecord2, CellRecord2>();
    }
    #endregion//Constructors     

    #region Properties

    public CellRecord2 this[int index]
    {
        get
        {
            if (index >= Count || index < 0)
                throw new ArgumentOutOfRangeException("index");

            return InnerList[index];
        }
    }

    internal XlsWorkbook Workbook
    {
        get
        {
            // Read from the first record, so the collection must not be empty; on an empty
            // collection the indexer throws ArgumentOutOfRangeException.
            return this[0].Workbook;
        }
    }
    #endregion

    #region Methods
    #region Public Methods

    /// <summary>
    /// Returns either the passed record or an equal one already stored, so callers must use the
    /// returned instance and its Index rather than the argument.
    /// </summary>
    public CellRecord2 AddCell(CellRecord2 cellstyle)
    {
        if (cellstyle == null)
            throw new ArgumentNullException("xf");
        bool is_new = true;

        if (m_dicTemp.ContainsKey(cellstyle))
        {
            CellRecord2 old_xf = cellstyle;
            cellstyle = m_dicTemp[cellstyle];
            // For the 97-2003 version, a match at index 1 to 14 is not reused, and the incoming
            // record is appended as a new entry. For example, a match at index 3 leads to a new
            // record at the end of the list, while a match at index 0 or 20 is reused.
            if (Workbook.Version == ExcelVersion.Version97to2003 && cellstyle.Index != 0 && cellstyle.Index < 15)
                cellstyle = old_xf;
            else
                is_new = false;
        }
        else
        {
            // On an empty collection the limit comes from the incoming record's workbook, because
            // the Workbook property needs an element.
            XlsWorkbook workbook = Count > 0 ? Workbook : cellstyle.Workbook;
            if (Count >= workbook.MaxXFCount)
                throw new ApplicationException("Maximum of " + workbook.MaxXFCount + " styles were applied.");

            m_dicTemp.Add(cellstyle, cellstyle);
        }

        if (is_new)
        {
            // The new index is the count before adding, which is the record's position. With 20
            // records the record gets index 20.
            cellstyle.UpdateIndex((ushort)List.Count);
            base.Add(cellstyle);
        }

        int old_count;
        // An existing count is always incremented. A new count entry of 1 is created only for an
        // appended record, so a reused record with no entry stays uncounted.
        if (cellstyle.Workbook.xfsCount.TryGetValue(cellstyle.Index, out old_count))
            cellstyle.Workbook.xfsCount[cellstyle.Index] = old_count + 1;
        else if (is_new)
            cellstyle.Workbook.xfsCount.Add(cellstyle.Index, 1);

        return cellstyle;
    }


    /// <summary>
    /// Appends at the end with an index equal to its position, even when an equal record is stored.
    /// The dictionary keeps the earlier record in that case, so later lookups still resolve to it.
    /// </summary>
    public CellRecord2 AddIfAbsent(CellRecord2 cellstyle)
    {
        if (cellstyle == null)
            throw new ArgumentNullException("xf");

        if (!m_dicTemp.ContainsKey(cellstyle))
            m_dicTemp.Add(cellstyle, cellstyle);
        cellstyle.UpdateIndex((ushort)List.Count);
        base.Add(cellstyle);
        return cellstyle;
    }

    /// <summary>
    /// Returns the old index when xf already sits at that position in this collection. Otherwise it
    /// clones xf into this collection, maps its parent through xfs_links (a parent with no mapping
    /// is kept), and adds the clone via AddCell, which may return the index of an equal stored
    /// record.
    /// </summary>
    public int ResolveIndex(CellRecord2 xf, Dictionary<int, int> xfs_links)
    {
        if (xf == null)
            throw new ArgumentNullException("xf");
        if (xfs_links == null)
            throw new ArgumentNullException("xfs_links");

        int old_index = xf.Index;

        if (Count > old_index && this[old_index] == xf)
            return old_index;

        CellRecord2 new_xf = xf.CloneParent(this);
        int parent_index = new_xf.ParentIndex;

        if (xfs_links.ContainsKey(parent_index))
            parent_index = xfs_links[parent_index];

        new_xf.ParentIndex = parent_index;
        new_xf = AddCell(new_xf);
        return new_xf.Index;
    }

    /// <summary>
    /// Returns null, with fontLinks also null, when xfs is this collection or is empty. All fonts
    /// and formats of the first record's workbook are added to the owning workbook, and the
    /// resulting maps drive the rewriting of each cloned record.
    /// </summary>
    public Dictionary<int, int> MergeStyles(IList<CellRecord2> xfs, out Dictionary<int, int> fontLinks)
    {
        if (xfs == null)
            throw new ArgumentNullException("xfs");

        fontLinks = null;
        if ((object)xfs == (object)this)
            return null;
        if (xfs.Count == 0)
            return null;

        CellRecord2 xf = xfs[0];
        XlsWorkbook wk = xf.Workbook;
        XlsWorkbook wk_owner = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (wk_owner == null)
            throw new ArgumentNullException("parent");

        fontLinks = wk_owner.InnerFonts.AddRange(wk.InnerFonts);
        Dictionary<int, int> formatLinks = wk_owner.InnerFormats.AddRange(wk.InnerFormats);
        return CopyFrom(xfs, fontLinks, formatLinks);
    }

    /// <summary>
    /// Works like MergeStyles but copies only the fonts and number formats that the given records
    /// reference.
    /// </summary>
    public Dictionary<int, int> CombineMappings(IList<CellRecord2> xfs)
    {
        if (xfs == null)
            throw new ArgumentNullException("xfs");

        Dictionary<int, int> old_xfs = GetFontLinks(xfs);
        Dictionary<int, int> new_xfs = GetFormatLinks(xfs);
        return CopyFrom(xfs, old_xfs, new_xfs);
    }

    /// <summary>
    /// Collects the record at index and then its chain of parents, depth first. The indexes
    /// dictionary serves as a visited set: its values stay null, and the walk stops at any index
    /// already seen.
    /// </summary>
    public void CollectDependents(Dictionary<int, object> indexes, IList<CellRecord2> xfs, int index)
    {
        if (indexes == null)
            throw new ArgumentNullException("indexes");
        if (xfs == null)
            throw new ArgumentNullException("xfs");

        if (indexes.ContainsKey(index))
            return;

        indexes.Add(index, null);
        CellRecord2 xf = this[index];
        xfs.Add(xf);

        if (xf.HasParent)
            CollectDependents(indexes, xfs, xf.ParentIndex);
    }

    /// <summary>
    /// Both arguments are indexes into this collection. The result is a clone of the row record
    /// whose right and bottom edges take their colour and line style from the col record. If the
    /// col record does not include border settings, they come from its parent instead. Equal
    /// indexes give a plain clone, and the result is never added to the collection.
    /// </summary>
    public CellRecord2 MergeBorders(int row, int col)
    {
        if (row >= Count || row < 0)
            throw new ArgumentOutOfRangeException("row");
        if (col >= Count || col < 0)
            throw new ArgumentOutOfRangeException("col");

        if (row == col)
            return (CellRecord2)this[row].Clone();

        CellRecord2 old_xf = this[row];
        CellRecord2 border_xf = this[col];
        CellRecord2 new_xf = (CellRecord2)old_xf.Clone();

        if (!border_xf.IncludeBorder)
            border_xf = this[border_xf.ParentIndex];

        IBorder borderright = border_xf.BorderCollection[BordersLineType.EdgeRight];
        IBorder borderbottom = border_xf.BorderCollection[BordersLineType.EdgeBottom];

        IBorder new_borderright = new_xf.BorderCollection[BordersLineType.EdgeRight];
        new_borderright.OColor.SetColor(borderright.OColor, true);
        new_borderright.LineStyle = borderright.LineStyle;

        IBorder new_borderbottom = new_xf.BorderCollection[BordersLineType.EdgeBottom];
        new_borderbottom.OColor.SetColor(borderbottom.OColor, true);
        new_borderbottom.LineStyle = borderbottom.LineStyle;

        return new_xf;
    }

    /// <summary>
    /// Removes the record at index and returns a map from old to new indexes; the removed index
    /// maps to 0. Children are re-parented to 0, and any child that then equals a stored record is
    /// dropped in favour of that record.
    /// </summary>
    public Dictionary<int, int> CompactUnused(int index)
    {
        int count = Count;
        if (index < 0 || index > count)
            return null;

        SortedList<int, CellRecord2> children = new SortedList<int, CellRecord2>();
        CellRecord2 xf = this[index];
        m_dicTemp.Remove(xf);
        Dictionary<int, int> retDict = new Dictionary<int, int>();
        // Slots are nulled rather than removed so that positions stay stable through the passes
        // below; the nulls are removed at the end.
        InnerList[index] = null;
        retDict[index] = 0;

        for (int i = 0; i < count; i++)
        {
            xf = this[i];
            if (xf != null && xf.ParentIndex == index)
            {
                m_dicTemp.Remove(xf);
                xf.ParentIndex = 0;
                // Re-syncing after re-parenting can change the child's value, so the child is
                // removed from the dictionary first and checked again below.
                xf.SyncWithParent();
                children.Add(i, null);
            }
        }

        int childCount = children.Count;
        IList<int> keys = children.Keys;
        for (int i = 0; i < childCount; i++)
        {
            int key = keys[i];
            xf = this[key];
            if (xf == null)
                continue;

            CellRecord2 existing;
            // An equal record is already stored, so this child's slot is dropped and its old index
            // will map to that record.
            if (m_dicTemp.TryGetValue(xf, out existing))
            {
                children[key] = existing;
                InnerList[key] = null;
            }
            else
            {
                m_dicTemp.Add(xf, xf);
                children[key] = xf;
            }
        }

        count = Count;
        int removed = 0;
        // Compacts the indexes past nulled slots. For example, with records 0 to 5 where 2 and 4
        // are null, 3 becomes 2 and 5 becomes 3.
        for (int i = 0; i < count; i++)
        {
            xf = this[i];
            if (xf == null)
            {
                removed++;
                continue;
            }

            int new_index = i - removed;
            retDict.Add(i, new_index);
            xf.UpdateIndex((ushort)new_index);
        }

        // Overwrites each child's entry with the final index of the record it resolved to, which
        // the previous pass has already renumbered.
        keys = children.Keys;
        for (int i = 0; i < childCount; i++)
        {
            int key = keys[i];
            retDict[key] = children[key].Index;
        }

        for (int i = 0; i < count; i++)
        {
            xf = this[i];
            if (xf == null)
                continue;

            int parent_index = xf.ParentIndex;
            // A parent index of 4095 is left unchanged.
            if (parent_index == 4095)
                continue;

            if (retDict.ContainsKey(i))
                xf.ParentIndex = (ushort)retDict[parent_index];
        }

        for (int i = 0; i < count; i++)
        {
            if (this[i] == null)
            {
                // Decrementing i re-checks the slot that the removal shifted into position i.
                InnerList.RemoveAt(i);
                count--;
                i--;
            }
        }

        return retDict;
    }

    /// <summary>
    /// Cloned records are renumbered to their positions and registered in m_dicTemp when no equal
    /// record is there.
    /// </summary>
    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException("parent");

        CellCollection ret = (CellCollection)base.Clone(parent);
        List<CellRecord2> list = ret.InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            CellRecord2 cstyle = list[i];
            if (!m_dicTemp.ContainsKey(cstyle))
                m_dicTemp.Add(cstyle, cstyle);
            cstyle.UpdateIndex(i);
        }
        return ret;
    }

    /// <summary>
    /// Trims the list from position index-1 onward except its last element. For example, with 10
    /// records and index 4, positions 3 to 8 are removed, leaving old records 0, 1, 2 and 9.
    /// Records whose parent equals MaxXFCount are then pointed at index.
    /// </summary>
    public void ShiftXfIndexes(int index)
    {
        if (Count <= 0)
            return;

        XlsWorkbook wk = this[0].Workbook;
        int max_count = wk.MaxXFCount;
        List<CellRecord2> list = InnerList;
        int list_count = list.Count;

        if (list_count >= index)
            list.RemoveRange(index - 1, list_count - index);

        for (int i = 0, count = Count; i < count; i++)
        {
            CellRecord2 xf = list[i];
            if (xf.ParentIndex == max_count)
                xf.ParentIndex = index;
        }

        wk.UpdateXFIndexes(index);
    }

    /// <summary>
    /// Replaces the record and keeps the dictionary in step with it. Dictionary.Add throws
    /// ArgumentException if an equal record is already registered.
    /// </summary>
    internal void ReplaceAt(int index, CellRecord2 xf)
    {
        if (index >= Count)
            throw new ArgumentOutOfRangeException("index");
        if (xf == null)
            throw new ArgumentNullException("xf");

        CellRecord2 old_xf = this[index];
        m_dicTemp.Remove(old_xf);
        InnerList[index] = xf;
        m_dicTemp.Add(xf, xf);
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// Clones each source record at most once, keyed by its source index. The returned map gives
    /// the index in this collection for every cloned record, including parents pulled in by
    /// AddClone.
    /// </summary>
    private Dictionary<int, int> CopyFrom(IList<CellRecord2> xfs, Dictionary<int, int> oldXfs, Dictionary<int, int> newXfs)
    {
        if (xfs == null)
            throw new ArgumentNullException("xfs");
        if (oldXfs == null)
            throw new ArgumentNullException("oldXfs");
        if (newXfs == null)
            throw new ArgumentNullException("newXfs");
        int count = xfs.Count;
        Dictionary<int, int> hash = new Dictionary<int, int>(count);
        for (int i = 0; i < count; i++)
        {
            CellRecord2 old_xf = xfs[i];
            int old_index = old_xf.Index;
            if (!hash.ContainsKey(old_index))
                this.AddClone(old_xf, hash, oldXfs, newXfs);
        }
        return hash;
    }

    /// <summary>
    /// Recursing on the parent first means the parent's new index is known before the child is
    /// cloned. Parents are looked up in xf's own collection.
    /// </summary>
    private void AddClone(CellRecord2 xf, Dictionary<int, int> hash, Dictionary<int, int> oldXfs, Dictionary<int, int> newXfs)
    {
        if (xf == null)
            throw new ArgumentNullException("xf");
        if (hash == null)
            throw new ArgumentNullException("hash");

        CellCollection owner = xf.Collection;
        int parent_index = xf.ParentIndex;

        if (xf.HasParent)
        {
            if (!hash.ContainsKey(parent_index))
                this.AddClone(owner[parent_index], hash, oldXfs, newXfs);
            parent_index = hash[parent_index];
        }

        int old_index = xf.Index;
        CellRecord2 new_xf = xf.CloneParent(this);
        int format_index = xf.Record.FormatIndex;
        int font_index = xf.Record.FontIndex;

        if (xf.HasParent)
            new_xf.ParentIndex = parent_index;

        // The font index must be present in oldXfs, or the indexer throws KeyNotFoundException;
        // the format index is remapped only when a mapping exists.
        new_xf.Record.FontIndex = (ushort)oldXfs[font_index];

        if (newXfs != null && newXfs.ContainsKey(format_index))
        {
            format_index = newXfs[format_index];
            new_xf.Record.FormatIndex = (ushort)format_index;
        }

        new_xf = AddCell(new_xf);
        hash.Add(old_index, new_xf.Index);
    }

    /// <summary>
    /// Gathers the distinct font indexes used by xfs, where only the keys matter, and has the
    /// owning workbook's font collection add just those fonts from the source workbook, returning
    /// the old-to-new map.
    /// </summary>
    private Dictionary<int, int> GetFontLinks(IList<CellRecord2> xfs)
    {
        if (xfs == null)
            throw new ArgumentNullException("xfs");

        Dictionary<int, object> hash = new Dictionary<int, object>();
        for (int i = 0, count = xfs.Count; i < count; i++)
        {
            CellRecord2 xf = xfs[i];
            hash[xf.FontIndex] = -1;
        }

        {
            CellRecord2 xf = xfs[0];
            XlsWorkbook wk = xf.Workbook;
            XlsWorkbook wk_owner = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
            XlsFontsCollection fontsCollection = wk_owner.InnerFonts;
            return fontsCollection.AddRange((ICollection<int>)hash.Keys, wk.InnerFonts);
        }
    }

    /// <summary>
    /// Clearing the dictionary together with the list stops AddCell from reusing records that are
    /// no longer stored.
    /// </summary>
    protected override void OnClearComplete()
    {
        m_dicTemp.Clear();
        base.OnClearComplete();
    }

    /// <summary>
    /// Same approach as GetFontLinks but for number formats; empty input returns an empty map.
    /// </summary>
    private Dictionary<int, int> GetFormatLinks(IList<CellRecord2> xfs)
    {
        if (xfs == null)
            throw new ArgumentNullException("xfs");

        int count = xfs.Count;
        Dictionary<int, int> hash = new Dictionary<int, int>();
        if (count == 0)
            return hash;

        for (int i = 0; i < count; i++)
        {
            CellRecord2 xf = xfs[i];
            hash[xf.NumberFormatIndex] = -1;
        }
        {
            CellRecord2 xf = xfs[0];
            XlsWorkbook wk = xf.Workbook;
            XlsWorkbook wk_owner = FindParent(
                typeof(XlsWorkbook)) as XlsWorkbook;
            NumberFormatCollection formatsCollection = wk_owner.InnerFormats;
            return formatsCollection.AddRange((IDictionary)hash, wk.InnerFormats);
        }
    }
    #endregion//Private

    #endregion
}
