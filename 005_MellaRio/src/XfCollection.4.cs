/*
 * Keeps a workbook's list of cell formats (CellFormat2) in order, with m_hashXFs mapping each
 * format to the stored equal instance so AddFormat can reuse an existing entry instead of
 * appending a duplicate. A format's Index is its position in the list, and ParentIndex refers to
 * another position, so any method that adds, removes or replaces entries must keep the list, the
 * Index values, the parent links and m_hashXFs in step. MergeWith and MergeCollections first copy
 * fonts and number formats into the workbook found above this collection, then pass the resulting
 * index maps to AddXFFromExistingXF, which copies each format after its parent and routes it
 * through AddFormat. RemoveAndRenumber and the merge methods return dictionaries from old to new
 * positions, which callers use to rewrite stored indexes.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;

internal partial class XfCollection : CollectionExtended<CellFormat2>, ICloneParent
{
    #region Constructors
    /// <summary>
    /// m_hashXFs must exist before the first AddFormat or Register call, since both consult it
    /// before touching the list.
    /// </summary>
    internal XfCollection(CollectionOwner owner, object parent)
        : base(owner, parent)
    {
        m_hashXFs = new Dictionary<CellFormat2, CellFormat2>();
    }
    #endregion

    #region Property

    /// <summary>
    /// Read-only access by position; an index outside 0..Count-1 throws
    /// ArgumentOutOfRangeException, so Workbook throws when the collection is empty.
    /// </summary>
    public CellFormat2 this[int index]
    {
        get
        {
            if (index >= 0 && index < Count)
                return InnerList[index];
            else
                throw new ArgumentOutOfRangeException("index");
        }
    }

    /// <summary>
    /// Taken from the first stored format, so it needs at least one entry; AddFormat falls back to
    /// the incoming format's workbook when Count is 0.
    /// </summary>
    internal XlsWorkbook Workbook
    {
        get
        {
            return this[0].GetWorkbook();
        }
    }

    #endregion

    #region Methods

    public CellFormat2 AddFormat(CellFormat2 xf)
    {
        if (xf == null)
            throw new ArgumentNullException("xf");

        // addNew stays true when the format must be appended: either no equal format is stored, or
        // the equal one found sits at positions 1 to 14 of a 97-2003 workbook, which this method
        // never reuses.
        bool addNew = true;
        if (m_hashXFs.ContainsKey(xf))
        {
            CellFormat2 original = xf;
            xf = m_hashXFs[xf];
            if (Workbook.Version == ExcelVersion.Version97to2003 && xf.Index != 0 && xf.Index < 15)
            {
                // The duplicate is appended as a new entry, while m_hashXFs keeps pointing at the
                // earlier equal format.
                xf = original;
            }
            else
            {
                addNew = false;
            }
        }
        else
        {
            XlsWorkbook workbook = Count > 0 ? Workbook : xf.GetWorkbook();
            // The limit is checked only for formats not yet stored; reusing an equal entry never
            // grows the list.
            if (Count >= workbook.MaxXFCount)
            {
                throw new ApplicationException("Maximum number of cell formats reached.");
            }
            m_hashXFs.Add(xf, xf);
        }

        if (addNew)
        {
            // Index is set to the list length before appending, so it equals the new position;
            // with 21 entries the new format gets Index 21.
            xf.Index = (ushort)List.Count;
            base.Add(xf);
        }

        // Usage counts live in the workbook's xf dictionary keyed by index; a reused entry
        // increments an existing count but gets no entry if none was recorded, while a newly
        // appended entry starts at 1.
        Dictionary<int, int> usage = xf.GetWorkbook().xf;
        int usageCount;
        if (usage.TryGetValue(xf.Index, out usageCount))
        {
            usage[xf.Index] = usageCount + 1;
        }
        else if (addNew)
        {
            usage.Add(xf.Index, 1);
        }

        return xf;
    }

    /// <summary>
    /// Unlike AddFormat, always appends, with no MaxXFCount check and no usage count; if an equal
    /// format is already a key, m_hashXFs keeps returning that one.
    /// </summary>
    public CellFormat2 Register(CellFormat2 xf)
    {
        if (xf == null)
            throw new ArgumentNullException("xf");

        if (!m_hashXFs.ContainsKey(xf))
        {
            m_hashXFs.Add(xf, xf);
        }
        xf.Index = (ushort)List.Count;
        base.Add(xf);
        return xf;
    }

    /// <summary>
    /// Returns xf's own index when xf is the very object stored there; otherwise copies it into
    /// this collection, remaps its ParentIndex through dicParentIndexes (unmapped parents keep
    /// their number) and adds it via AddFormat, which may return the index of an equal existing
    /// entry.
    /// </summary>
    public int GetMappedIndex(CellFormat2 xf, Dictionary<int, int> dicParentIndexes)
    {
        if (xf == null)
            throw new ArgumentNullException("xf");
        if (dicParentIndexes == null)
            throw new ArgumentNullException("dicParentIndexes");

        int index = xf.Index;
        if (Count > index && ReferenceEquals(this[index], xf))
        {
            return index;
        }

        CellFormat2 newXf = xf.CreateCopy(this);
        int parentIndex = newXf.ParentIndex;
        if (dicParentIndexes.ContainsKey(parentIndex))
        {
            parentIndex = dicParentIndexes[parentIndex];
        }
        newXf.ParentIndex = parentIndex;
        newXf = AddFormat(newXf);
        return newXf.Index;
    }

    /// <summary>
    /// Returns null, with dicFontIndexes null, when xfs is this collection or empty. Otherwise
    /// every font and number format of the source workbook (taken from xfs[0]) is added to the
    /// destination workbook, and the resulting index maps feed AddRangeXFFromExistingXF.
    /// </summary>
    public Dictionary<int, int> MergeWith(IList<CellFormat2> xfs, out Dictionary<int, int> dicFontIndexes)
    {
        if (xfs == null)
        {
            throw new ArgumentNullException("xfs");
        }
        dicFontIndexes = null;
        if (xfs == this)
        {
            return null;
        }
        int count = xfs.Count;
        if (count == 0)
        {
            return null;
        }

        CellFormat2 xf = xfs[0];
        XlsWorkbook workbook = xf.GetWorkbook();
        XlsWorkbook destWorkbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (destWorkbook == null)
        {
            throw new ArgumentNullException("parent");
        }

        dicFontIndexes = destWorkbook.InnerFonts.AddRange(workbook.InnerFonts);
        Dictionary<int, int> dicFormatIndexes = destWorkbook.InnerFormats.AddRange(workbook.InnerFormats);
        return AddRangeXFFromExistingXF(xfs, dicFontIndexes, dicFormatIndexes);
    }

    /// <summary>
    /// Copies only the fonts and number formats the given formats use, then the formats themselves;
    /// the returned map goes from source index to index here.
    /// </summary>
    public Dictionary<int, int> MergeCollections(IList<CellFormat2> xfs)
    {
        if (xfs == null)
        {
            throw new ArgumentNullException("xfs");
        }
        Dictionary<int, int> dicFontIndexes = AddFonts(xfs);
        Dictionary<int, int> dicFormatIndexes = AddFormats(xfs);
        return AddRangeXFFromExistingXF(xfs, dicFontIndexes, dicFormatIndexes);
    }

    /// <summary>
    /// Adds intRecord and then its chain of parents to xfs; processedRange records visited indexes,
    /// so a shared parent or a cycle is collected once and the recursion stops. Example: if 7 has
    /// parent 3 and 3 has none, a call with 7 adds formats 7 and 3.
    /// </summary>
    public void CollectIndexes(Dictionary<int, object> processedRange, IList<CellFormat2> xfs, int intRecord)
    {
        if (processedRange == null)
        {
            throw new ArgumentNullException("processedRange");
        }
        if (xfs == null)
        {
            throw new ArgumentNullException("xfs");
        }
        if (!processedRange.ContainsKey(intRecord))
        {
            processedRange.Add(intRecord, null);
            CellFormat2 xf = this[intRecord];
            xfs.Add(xf);
            if (xf.HasParent)
            {
                CollectIndexes(processedRange, xfs, xf.ParentIndex);
            }
        }
    }

    /// <summary>
    /// Returns a new clone of format intXfFrom that is not stored in the list; its right and bottom
    /// edges take the color and line style of intXfTo, or of intXfTo's parent when intXfTo does not
    /// include its own borders, and other edges stay as in intXfFrom.
    /// </summary>
    public CellFormat2 CopyBorders(int intXfFrom, int intXfTo)
    {
        if (intXfFrom >= Count || intXfFrom < 0)
            throw new ArgumentOutOfRangeException("intXfFrom");
        if (intXfTo >= Count || intXfTo < 0)
            throw new ArgumentOutOfRangeException("intXfTo");

        // With the same index there is nothing to copy, so a plain clone is returned.
        if (intXfFrom == intXfTo)
        {
            return (CellFormat2)this[intXfFrom].Clone();
        }

        CellFormat2 xfFrom = this[intXfFrom];
        CellFormat2 xfTo = this[intXfTo];
        CellFormat2 clone = (CellFormat2)xfFrom.Clone();

        IBorder borderRight;
        IBorder borderBottom;
        if (xfTo.IncludeBorder)
        {
            borderRight = xfTo.BorderCollection[BordersLineType.EdgeRight];
            borderBottom = xfTo.BorderCollection[BordersLineType.EdgeBottom];
        }
        else
        {
            CellFormat2 parent = this[xfTo.ParentIndex];
            borderRight = parent.BorderCollection[BordersLineType.EdgeRight];
            borderBottom = parent.BorderCollection[BordersLineType.EdgeBottom];
        }

        IBorder border = clone.BorderCollection[BordersLineType.EdgeRight];
        border.OColor.SetColor(borderRight.OColor, true);
        border.LineStyle = borderRight.LineStyle;

        border = clone.BorderCollection[BordersLineType.EdgeBottom];
        border.OColor.SetColor(borderBottom.OColor, true);
        border.LineStyle = borderBottom.LineStyle;

        return clone;
    }

    /// <summary>
    /// Returns dictionary with old indexes as key and new as value
    /// </summary>
    public Dictionary<int, int> RemoveAndRenumber(int index)
    {
        // Nulled slots stay in InnerList, so Count is unchanged; only the Index values of
        // surviving formats are compacted.
        int count = Count;
        if (index < 0 || index > count)
        {
            return null;
        }

        // Keyed by old position, holds each child of the removed format; the values are filled in
        // later with the format each child maps to.
        SortedList<int, CellFormat2> list = new SortedList<int, CellFormat2>();
        CellFormat2 xf = this[index];

        m_hashXFs.Remove(xf);
        Dictionary<int, int> dicIndexes = new Dictionary<int, int>();
        // The removed slot is nulled and its old index mapped to 0, so references to it are
        // redirected to position 0.
        InnerList[index] = null;
        dicIndexes[index] = 0;

        for (int i = 0; i < count; i++)
        {
            xf = this[i];
            if (xf == null)
                continue;
            if (xf.ParentIndex != index)
                continue;

            // Children of the removed format are reparented to 0 and taken out of m_hashXFs first,
            // because their stored key no longer reflects their new state; they are reinserted or
            // merged below.
            m_hashXFs.Remove(xf);
            xf.ParentIndex = 0;
            xf.Dispose();
            list.Add(i, null);
        }

        int listCount = list.Count;
        IList<int> keys = list.Keys;
        for (int i = 0; i < listCount; i++)
        {
            int oldIndex = keys[i];
            xf = this[oldIndex];
            if (xf == null)
                continue;

            CellFormat2 existing;
            // A child that now equals a stored format is dropped (its slot nulled) and mapped to
            // that format; otherwise it is stored again under its new state.
            if (m_hashXFs.TryGetValue(xf, out existing))
            {
                list[oldIndex] = existing;
                InnerList[oldIndex] = null;
            }
            else
            {
                m_hashXFs.Add(xf, xf);
                list[oldIndex] = xf;
            }
        }

        count = Count;
        int removeCount = 0;
        // Each surviving format moves down by the number of nulled slots before it. Example: Count
        // 5, remove 2, and child 3 now equals format 1: slots 2 and 3 are null, so 0→0, 1→1, 4→2,
        // and below 2→0 and 3→1.
        for (int i = 0; i < count; i++)
        {
            xf = this[i];
            if (xf == null)
            {
                removeCount++;
                continue;
            }
            int usedIndex = i - removeCount;
            dicIndexes.Add(i, usedIndex);
            xf.Index = (ushort)usedIndex;
        }

        keys = list.Keys;
        // Children are mapped after compaction, so their entry uses the surviving format's final
        // Index.
        for (int i = 0; i < listCount; i++)
        {
            int oldIndex = keys[i];
            xf = list[oldIndex];
            dicIndexes[oldIndex] = xf.Index;
        }

        for (int i = 0; i < count; i++)
        {
            xf = this[i];
            if (xf == null)
                continue;
            int parentIndex = xf.ParentIndex;
            // A parent index of 4095 is not looked up in dicIndexes.
            if (parentIndex == 4095)
                continue;
            if (!dicIndexes.ContainsKey(i))
                continue;
            // Other parent indexes are rewritten through dicIndexes; a former child of the removed
            // format has parent 0, which maps 0→0.
            xf.ParentIndex = (ushort)dicIndexes[parentIndex];
        }
        return dicIndexes;
    }

    #region ICloneParent Members

    /// <summary>
    /// Creates the new object that is copy of current instance.
    /// </summary>
    /// <returns>New XFsCollecton object that is copy of current instance.</returns>
    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException("parent");

        XfCollection clone = (XfCollection)base.Clone(parent);

        List<CellFormat2> items = clone.InnerList;

        // Each item of the clone is renumbered to its position and recorded in m_hashXFs when no
        // equal key is present.
        int count = items.Count;
        for (int i = 0; i < count; i++)
        {
            CellFormat2 xf = items[i];
            if (!m_hashXFs.ContainsKey(xf))
                m_hashXFs.Add(xf, xf);
            xf.Index = i;
        }

        return clone;
    }


    /// <summary>
    /// Does nothing when empty. Example: with Count 20 and index 16, RemoveRange(15, 4) drops
    /// positions 15 to 18 and keeps 16 entries; then any format whose ParentIndex equals the
    /// workbook's MaxXFCount is pointed at index, and the workbook updates its own XF indexes.
    /// </summary>
    public void UpdateIndexes(int index)
    {
        if (Count > 0)
        {
            XlsWorkbook workbook = this[0].GetWorkbook();
            int maxXFCount = workbook.MaxXFCount;
            List<CellFormat2> records = this.InnerList;
            int count = records.Count;
            if (count >= index)
            {
                records.RemoveRange(index - 1, count - index);
            }
            for (int i = 0,
                   length = Count; i < length; i++)
            {
                CellFormat2 xf = records[i];
                if (xf.ParentIndex == maxXFCount)
                    xf.ParentIndex = index;
            }
            workbook.UpdateXFIndexes(index);
        }
    }

    /// <summary>
    /// Swaps the stored format without setting value.Index; a negative index reaches the indexer
    /// and throws there, and Dictionary.Add throws if an equal format is already a key.
    /// </summary>
    internal void ReplaceAt(int index, CellFormat2 value)
    {
        if (index >= Count)
        {
            throw new ArgumentOutOfRangeException("index");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        CellFormat2 oldRecord = this[index];
        m_hashXFs.Remove(oldRecord);
        InnerList[index] = value;
        m_hashXFs.Add(value, value);
    }

    /// <summary>
    /// Maps each source format's Index to its new index here; formats already mapped, such as
    /// parents added by recursion, are skipped.
    /// </summary>
    private Dictionary<int, int> AddRangeXFFromExistingXF(IList<CellFormat2> xfs, Dictionary<int, int> dicFontIndexes, Dictionary<int, int> dicFormatIndexes)
    {
        if (xfs == null)
            throw new ArgumentNullException("xfs");
        if (dicFontIndexes == null)
            throw new ArgumentNullException("dicFontIndexes");
        if (dicFormatIndexes == null)
            throw new ArgumentNullException("dicFormatIndexes");

        int count = xfs.Count;

        Dictionary<int, int> dicIndexes = new Dictionary<int, int>(count);

        for (int i = 0; i < count; i++)
        {
            CellFormat2 xf = xfs[i];

            if (!dicIndexes.ContainsKey(xf.Index))
                AddXFFromExistingXF(xf, dicIndexes, dicFontIndexes, dicFormatIndexes);
        }

        return dicIndexes;
    }

    /// <summary>
    /// Parents are added first, recursively from the source collection, so the copy's ParentIndex
    /// can use the parent's new index. The font index must have an entry in dicFontIndexes or the
    /// lookup throws KeyNotFoundException; a number format index without an entry is kept
    /// unchanged.
    /// </summary>
    private void AddXFFromExistingXF(CellFormat2 xf, Dictionary<int, int> dicIndexes, Dictionary<int, int> dicFontIndexes, Dictionary<int, int> dicFormatIndexes)
    {
        if (xf == null)
            throw new ArgumentNullException("xf");
        if (dicIndexes == null)
            throw new ArgumentNullException("dicIndexes");

        XfCollection source = xf.ParentCollection;
        int parentIndex = xf.ParentIndex;

        if (xf.HasParent)
        {
            if (!dicIndexes.ContainsKey(parentIndex))
            {
                AddXFFromExistingXF(source[parentIndex], dicIndexes, dicFontIndexes, dicFormatIndexes);
            }
            parentIndex = dicIndexes[parentIndex];
        }

        int oldIndex = xf.Index;
        CellFormat2 newXf = xf.CreateCopy(this);
        int formatIndex = xf.Record.FormatIndex;
        int fontIndex = xf.Record.FontIndex;

        if (xf.HasParent)
        {
            newXf.ParentIndex = parentIndex;
        }

        newXf.Record.FontIndex = (ushort)dicFontIndexes[fontIndex];

        if (dicFormatIndexes != null && dicFormatIndexes.ContainsKey(formatIndex))
        {
            formatIndex = dicFormatIndexes[formatIndex];
            newXf.Record.FormatIndex = (ushort)formatIndex;
        }

        // AddFormat may return an existing equal format, so the map records the index actually
        // used.
        newXf = AddFormat(newXf);
        dicIndexes.Add(oldIndex, newXf.Index);
    }


    /// <summary>
    /// Collects the distinct ActiveFontIndex values as keys and asks the destination workbook's
    /// font list to add those fonts from the source workbook, returning its old-to-new index map.
    /// </summary>
    private Dictionary<int, int> AddFonts(IList<CellFormat2> xfs)
    {
        if (xfs == null)
            throw new ArgumentNullException("xfs");

        Dictionary<int, object> dicFonts = new Dictionary<int, object>();

        int count = xfs.Count;
        for (int i = 0; i < count; i++)
        {
            CellFormat2 xf = xfs[i];
            dicFonts[xf.ActiveFontIndex] = -1;

        }

        XlsWorkbook workbookFrom = xfs[0].GetWorkbook();

        XlsWorkbook workbookTo = (XlsWorkbook)FindParent(typeof(XlsWorkbook));

        return workbookTo.InnerFonts.AddRange(dicFonts.Keys, workbookFrom.InnerFonts);

    }

    /// <summary>
    /// Returns an empty map when there are no formats; otherwise passes each distinct FormatIndex
    /// as a key with value -1, together with the source format list, to the destination workbook's
    /// format list.
    /// </summary>
    private Dictionary<int, int> AddFormats(IList<CellFormat2> xfs)
    {
        if (xfs == null)
            throw new ArgumentNullException("xfs");

        int count;
        count = xfs.Count;
        Dictionary<int, int> dicFormats = new Dictionary<int, int>();
        if (count == 0)
            return dicFormats;

        for (int i = 0; i < count; i++)
        {
            CellFormat2 xf = xfs[i];
            dicFormats[xf.FormatIndex] = -1;

        }
        XlsWorkbook workbookFrom = xfs[0].GetWorkbook();
        XlsWorkbook workbookTo = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        return workbookTo.InnerFormats.AddRange(dicFormats, workbookFrom.InnerFormats);
    }

    /// <summary>
    /// Raises the <see cref="E:OnClearComplete"></see> event.
    /// </summary>
    protected override void OnClearComplete()
    {
        // m_hashXFs is cleared after the base clear so it holds no format that the list no longer
        // contains.
        base.OnClearComplete();
        m_hashXFs.Clear();
    }
    #endregion

    #endregion
}
