/*
 * Keeps a workbook's list of XF records in step with m_innerSet, a dictionary that finds an equal
 * stored XF so duplicates can be reused instead of appended. Each XF's list position is written
 * with jai, and jap is read back wherever a position is needed, so list order and those values
 * must agree after every change. AddTracked is the common entry point: the per-XF lookups, the
 * merges from another workbook and the index remapping all go through it. Cross-workbook merging
 * first converts font and number-format indexes, then copies each XF parent-first so parent links
 * can be rewritten. CompactIndexes and TruncateXfs shrink the list and return or apply old-to-new
 * index maps.
 */
using System;
using System.Collections.Generic;

using System.Drawing;

using System.Collections;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class XfCollection
    : CollectionExtended<XfRecord>, ICloneParent
{
    /// <summary>
    /// Key and value are the same XF.
    /// </summary>
    private Dictionary<XfRecord, XfRecord> m_innerSet;

    internal XfCollection(SheetContext container, object parent)
        : base(container, parent)
    {
        m_innerSet = new Dictionary<XfRecord, XfRecord>();
    }


    /// <summary>
    /// Gets XF by its index in the list.
    /// </summary>
    public XfRecord this[
        int index]
    {
        get
        {
            // Checks against Count before reading InnerList so callers get
            // ArgumentOutOfRangeException rather than a list error; negative indexes are rejected
            // here too.
            if (index < 0
                || index >= Count)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰Ȳ⬴銶㘸㽺閼恾례㍂쉄㞆味㕊覌턎央霌", 2));

            return InnerList[index];
        }
    }


    /// <summary>
    /// Gets parent workbook.
    /// </summary>
    internal XlsWorkbook Workbook
    {
        get
        {
            // Taken from the first XF, so reading this on an empty collection throws from the
            // indexer.
            return this[0].__n8527a891e224136950ff32ca();
        }
    }


    /// <summary>
    /// Adds XF to collection unless an equal one is already stored.
    /// </summary>
    /// <param name="xf">XF to add.</param>
    /// <returns>Added or already stored XF.</returns>
    public XfRecord AddTracked(XfRecord xf)
    {
        if (xf == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰Ȳ⬴銶㘸㽺閼恾례㍂쉄㞆味㕊覌턎央霌", 2));

        // Stays true unless an equal stored XF is reused; it decides both whether the XF is
        // appended and whether a new usage entry may be created.
        bool isNew = true;

        if (m_innerSet.ContainsKey(xf))
        {
            XfRecord original = xf;
            xf = m_innerSet[xf];

            int storedIndex = xf.jap();

            // For Version97to2003, a match whose stored position is 1 to 14 is not reused: the
            // caller's instance is appended as a new XF even though m_innerSet keeps pointing at
            // the stored one. For example, a match at position 3 appends the original, while a
            // match at 0 or at 20 returns the stored XF.
            if (Workbook.Version == ExcelVersion.Version97to2003
                && storedIndex != 0
                && storedIndex < 15)
                xf = original;
            else
                isNew = false;
        }
        else
        {
            // When the list is empty the Workbook property would throw, so the incoming XF's own
            // workbook supplies the limit.
            XlsWorkbook workbook = Count > 0 ? Workbook : xf.__n8527a891e224136950ff32ca();

            // The limit is checked before the XF is registered, so a failing add leaves both
            // m_innerSet and the list unchanged.
            if (Count >= workbook.MaxXFCount)
                throw new ApplicationException(RecordTableEnumerator.b("䁒牔麖䡘䭚ꉜ硞烠⭢膤増㝨륪ｬＮ쉰ਲ頴㵶門甂䁄朆새", 2));

            m_innerSet.Add(xf, xf);
        }

        if (isNew)
        {
            // The position is set to the current length before appending, so a new XF's jap equals
            // its list index.
            xf.jai((ushort)List.Count);

            base.Add(xf);
        }

        XlsWorkbook owner = xf.__n8527a891e224136950ff32ca();
        int usage;

        // Usage in owner.bads is counted per position: an existing entry is incremented for both
        // new and reused XFs, but a missing entry is created with 1 only for a new XF.
        if (owner.bads.TryGetValue(xf.jap(), out usage))
            owner.bads[xf.jap()] = usage + 1;
        else if (isNew)
            owner.bads.Add(xf.jap(), 1);

        return xf;
    }


    /// <summary>
    /// Appends XF to the end of collection.
    /// </summary>
    public XfRecord Append(XfRecord xf)
    {
        if (xf == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("䁒牔麖㡘藚趜蔞阠③伤䕦᭨鉪렬뙮数㥲藴閶憸牺⁼", 12));

        // Unlike AddTracked, the XF is always appended even when an equal one exists; m_innerSet
        // keeps the first equal instance it saw.
        if (!m_innerSet.ContainsKey(xf))
            m_innerSet.Add(xf, xf);

        xf.jai((ushort)List.Count);

        base.Add(xf);

        return xf;
    }


    /// <summary>
    /// Gets index of XF in this collection, adding a copy if needed.
    /// </summary>
    /// <param name="cellXF">XF to look for.</param>
    /// <param name="mapping">Parent index conversion.</param>
    /// <returns>XF index.</returns>
    public int FindIndexMapped(XfRecord cellXF, Dictionary<int, int> mapping)
    {
        if (cellXF == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰", 19));

        if (mapping == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰", 19));

        int index = cellXF.jap();

        // Fast path: if this exact instance already sits at the position it reports, no copy is
        // made.
        if (index < Count && ReferenceEquals(this[index], cellXF))
            return index;

        // The copy is made for this collection, and its parent value is passed through mapping
        // when mapping has an entry, so parents from another collection point at their converted
        // positions. For example, parent 7 with mapping 7→2 becomes 2, and parent 5 with no entry
        // stays 5.
        XfRecord xf = cellXF.__n5feceb66ffc86f38d952786c(this);

        int parentIndex = xf.jar();

        if (mapping.ContainsKey(parentIndex))
            parentIndex = mapping[parentIndex];

        xf.jas(parentIndex);

        // AddTracked may return an equal stored XF instead of the copy, so the returned instance's
        // jap is the result.
        xf = AddTracked(xf);

        return xf.jap();
    }


    #region Methods

    #region Public

    /// <summary>
    /// Merge resources.
    /// </summary>
    /// <param name="xfs">XFs of another workbook.</param>
    /// <param name="fontIndexes">Font index conversion.</param>
    /// <returns>XF index conversion.</returns>
    public Dictionary<int, int> MergeStyles(
        IList<XfRecord> xfs, out Dictionary<int, int> fontIndexes)
    {
        if (xfs == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰Ȳ⬴銶㘸㽺閼恾례㍂쉄㞆味㕊覌턎央霌", 3));

        fontIndexes = null;

        // Merging a collection into itself, or merging nothing, returns null and leaves
        // fontIndexes null, so callers must handle a null map.
        if (ReferenceEquals(xfs, this))
            return null;

        if (xfs.Count == 0)
            return null;

        XfRecord xf = xfs[0];

        // The source workbook is taken from the first XF, so every XF in xfs is expected to come
        // from that workbook.
        XlsWorkbook anotherWorkBook = xf.__n8527a891e224136950ff32ca();

        XlsWorkbook thisWorkBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

        if (thisWorkBook == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰Ȳ⬴銶㘸㽺閼恾례㍂쉄㞆味㕊覌턎央霌", 3));

        // All fonts and number formats of the other workbook are added here; MergeCollection
        // instead adds only those its XFs use.
        fontIndexes = thisWorkBook.InnerFonts.AddRange(anotherWorkBook.InnerFonts);

        Dictionary<int, int> formatIndexes = thisWorkBook.InnerFormats.asmt(anotherWorkBook.InnerFormats);

        return MergeXfs(xfs, fontIndexes, formatIndexes);
    }


    /// <summary>
    /// Merges XFs of another workbook together with their fonts and number formats.
    /// </summary>
    public Dictionary<int, int> MergeCollection(IList<XfRecord> cellXFCollectionOfAnotherWorkbook)
    {
        if (cellXFCollectionOfAnotherWorkbook == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰Ȳ⬴銶㘸㽺閼恾례㍂쉄㞆味㕊覌턎央霌", 1));

        Dictionary<int, int> fontIndexes = Merge_Fonts(cellXFCollectionOfAnotherWorkbook);

        Dictionary<int, int> formatIndexes = Merge_Numberformats(cellXFCollectionOfAnotherWorkbook);

        return MergeXfs(cellXFCollectionOfAnotherWorkbook, fontIndexes, formatIndexes);
    }

    /// <summary>
    /// Collects XF and its parents.
    /// </summary>
    /// <param name="results">Added XFs indexes reference.</param>
    /// <param name="all">Collected XFs.</param>
    /// <param name="index">Index of XF to collect.</param>
    public void CollectRecursive(Dictionary<int, object> results, IList<XfRecord> all, int index)
    {
        if (results == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰Ȳ⬴銶㘸㽺閼恾례㍂쉄㞆味㕊覌턎央霌", 1));

        if (all == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰Ȳ⬴銶㘸㽺閼恾례㍂쉄㞆味㕊覌턎央霌", 1));

        // results acts as a visited set keyed by index, so each XF is collected once and a parent
        // chain that loops back stops instead of recursing forever.
        if (results.ContainsKey(index))
            return;

        results.Add(index, null);
        XfRecord xf = this[index];
        all.Add(xf);

        // The parent at xf.jar() is followed only when jau() is true, so collection climbs the
        // chain until an XF for which jau() is false.
        if (xf.jau())
            CollectRecursive(results, all, xf.jar());
    }


    /// <summary>
    /// Gets copy of XF with right and bottom borders taken from another XF.
    /// </summary>
    /// <param name="from">Index of XF to copy.</param>
    /// <param name="to">Index of XF that gives the borders.</param>
    /// <returns>New XF.</returns>
    public XfRecord MergeBorders(int from, int to)
    {
        if (from >= Count || from < 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰Ȳ⬴銶㘸㽺閼恾례㍂쉄㞆味㕊覌턎央霌", 0));

        if (to >= Count || to < 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰Ȳ⬴銶㘸㽺閼恾례㍂쉄㞆味㕊覌턎央霌", 0));

        // With equal indexes the borders would come from the same XF, so a plain jbj copy is
        // returned.
        if (from == to)
            return (XfRecord)this[from].jbj();

        XfRecord xf1 = this[from];
        XfRecord xf2 = this[to];
        XfRecord retVal = (XfRecord)xf1.jbj();

        IBorder right;
        IBorder bottom;

        // When __nb7a56873cd771f2c446d369b is false on the giving XF, the right and bottom borders
        // are read from its parent at xf2.jar() instead.
        if (xf2.__nb7a56873cd771f2c446d369b())
        {
            right = xf2.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeRight];
            bottom = xf2.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeBottom];
        }
        else
        {
            XfRecord parent = this[xf2.jar()];
            right = parent.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeRight];
            bottom = parent.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeBottom];
        }

        IBorder border = retVal.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeRight];
        // Colour and line style are copied onto the existing border objects of the copy, so the
        // source XFs are never changed.
        border.OColor.apg(right.OColor, true);
        border.LineStyle = right.LineStyle;

        border = retVal.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeBottom];
        border.OColor.apg(bottom.OColor, true);
        border.LineStyle = bottom.LineStyle;

        return retVal;
    }


    /// <summary>
    /// Removes XF and renumbers the rest.
    /// </summary>
    /// <param name="index">Index of XF to remove.</param>
    /// <returns>Old index to new index conversion.</returns>
    public Dictionary<int, int> CompactIndexes(int index)
    {
        int count = Count;

        if (index < 0 || index > count)
            return null;

        // Keys are positions of XFs whose parent was the removed XF; SortedList keeps them in
        // ascending order, and the values later hold the XF each such position resolves to.
        SortedList<int, XfRecord> children = new SortedList<int, XfRecord>();

        XfRecord xf = this[index];

        m_innerSet.Remove(xf);

        Dictionary<int, int> result = new Dictionary<int, int>();

        InnerList[index] = null;

        // The removed position maps to 0, the same value its children's parents are reset to.
        result[index] = 0;

        for (int i = 0; i < count; i++)
        {
            xf = this[i];

            if (xf == null || xf.jar() != index)
                continue;

            // Each child is taken out of m_innerSet before it changes, because after jas(0) and
            // jbg() its equality may differ and the old entry could no longer be found.
            m_innerSet.Remove(xf);
            xf.jas(0);
            xf.jbg();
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

            XfRecord existing;

            // A changed child may now equal another stored XF; then its slot is emptied and it
            // resolves to that XF, otherwise it is registered again. For example, if child 4 now
            // equals XF 1, slot 4 becomes null and later maps to XF 1's new position.
            if (m_innerSet.TryGetValue(xf, out existing))
            {
                children[key] = existing;
                InnerList[key] = null;
            }
            else
            {
                m_innerSet.Add(xf, xf);
                children[key] = xf;
            }
        }

        count = Count;
        int removed = 0;

        // Non-null XFs are renumbered past the empty slots: with 5 XFs and position 2 removed,
        // 0→0, 1→1, 3→2, 4→3.
        for (int i = 0; i < count; i++)
        {
            xf = this[i];

            if (xf == null)
            {
                removed++;
                continue;
            }

            int newIndex = i - removed;
            result.Add(i, newIndex);
            xf.jai((ushort)newIndex);
        }

        // Child entries are written after renumbering so each one records the final position of
        // the XF it resolved to, which may replace the value set in the previous loop.
        keys = children.Keys;

        for (int i = 0; i < childCount; i++)
        {
            int key = keys[i];
            xf = children[key];
            result[key] = xf.jap();
        }

        for (int i = 0; i < count; i++)
        {
            xf = this[i];

            if (xf == null)
                continue;

            int parentIndex = xf.jar();

            // XFs whose parent value is 4095 are left unchanged; the rest have their parent
            // rewritten through result, so it must hold every old parent position.
            if (parentIndex == 4095 || !result.ContainsKey(i))
                continue;

            xf.jas((ushort)result[parentIndex]);
        }

        // Empty slots are removed only at the end so earlier loops could address XFs by their old
        // positions; after each RemoveAt the counter steps back to recheck the item that moved in.
        for (int i = 0; i < count; i++)
        {
            if (this[i] != null)
                continue;

            InnerList.RemoveAt(i);
            count--;
            i--;
        }

        return result;
    }


    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰Ȳ⬴銶㘸㽺閼恾례㍂쉄㞆味㕊覌턎央霌", 17));

        // After the base clone, each cloned XF is registered in m_innerSet and given its position
        // in the cloned list through jai.
        XfCollection collection = (XfCollection)base.Clone(parent);

        List<XfRecord> list = collection.InnerList;

        for (int i = 0, count = list.Count; i < count; i++)
        {
            XfRecord xf = list[i];

            if (!m_innerSet.ContainsKey(xf))
                m_innerSet.Add(xf, xf);

            xf.jai(i);
        }

        return collection;
    }


    /// <summary>
    /// Cuts collection down to the given number of XFs.
    /// </summary>
    public void TruncateXfs(int maxCount)
    {
        if (Count <= 0)
            return;

        // The workbook is read before any removal so its MaxXFCount is the value checked against
        // parent links below.
        XlsWorkbook workbook = this[0].__n8527a891e224136950ff32ca();
        int maxXfCount = workbook.MaxXFCount;
        List<XfRecord> list = InnerList;
        int count = list.Count;

        // With count 10 and maxCount 6, RemoveRange(5, 4) removes positions 5 to 8 and leaves 6
        // XFs, the former last one now at position 5; when count equals maxCount nothing is
        // removed.
        if (count >= maxCount)
            list.RemoveRange(maxCount - 1, count - maxCount);

        for (int i = 0, length = Count; i < length; i++)
        {
            XfRecord xf = list[i];

            // Parent values equal to MaxXFCount are replaced by maxCount before the workbook
            // updates its XF indexes.
            if (xf.jar() == maxXfCount)
                xf.jas(maxCount);
        }

        workbook.UpdateXFIndexes(maxCount);
    }


    /// <summary>
    /// Replaces XF at the given index.
    /// </summary>
    internal void ReplaceAt(int index, XfRecord xf)
    {
        if (index >= Count)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰Ȳ⬴銶㘸㽺閼恾례㍂쉄㞆味㕊覌턎央霌", 14));

        if (xf == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰Ȳ⬴銶㘸㽺閼恾례㍂쉄㞆味㕊覌턎央霌", 14));

        XfRecord oldXf = this[index];
        // The old XF is dropped from m_innerSet before the new one is added; Dictionary.Add throws
        // if an equal XF is already registered. The new XF's position is not changed here.
        m_innerSet.Remove(oldXf);
        InnerList[index] = xf;
        m_innerSet.Add(xf, xf);
    }

    #endregion

    /// <summary>
    /// Merges XFs into inner list.
    /// </summary>
    /// <param name="other">Collection of XF that will be merged.</param>
    /// <param name="fontIndexes">Font index conversion.</param>
    /// <param name="formatIndexes">Number format conversion.</param>
    /// <returns>XF index conversion.</returns>
    private Dictionary<int, int> MergeXfs(IList<XfRecord> other, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
    {
        if (other == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰Ȳ⬴銶㘸㽺閼恾례㍂쉄㞆味㕊覌턎央霌", 15));

        if (fontIndexes == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰Ȳ⬴銶㘸㽺閼恾례㍂쉄㞆味㕊覌턎央霌", 15));

        if (formatIndexes == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰Ȳ⬴銶㘸㽺閼恾례㍂쉄㞆味㕊覌턎央霌", 15));

        // result maps source positions to positions in this collection and also marks which XFs
        // are already merged.
        int count = other.Count;
        Dictionary<int, int> result = new Dictionary<int, int>(count);

        for (int i = 0; i < count; i++)
        {
            XfRecord xf = other[i];

            // MergeXf may already have merged this XF while merging a child's parent chain, so it
            // is skipped to avoid a second copy and a duplicate key.
            if (!result.ContainsKey(xf.jap()))
                MergeXf(xf, result, fontIndexes, formatIndexes);
        }

        return result;
    }

    /// <summary>
    /// Adds a copy of XF, after its parent, with converted font and number format.
    /// </summary>
    private void MergeXf(XfRecord xf, Dictionary<int, int> result, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
    {
        if (xf == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰Ȳ⬴銶㘸㽺閼恾례㍂쉄㞆味㕊覌턎央霌", 14));

        if (result == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰Ȳ⬴銶㘸㽺閼恾례㍂쉄㞆味㕊覌턎央霌", 14));

        // The parent position refers to the XF's own collection, so the parent is looked up there
        // and not in this one.
        XfCollection source = xf.jat();
        int parentIndex = xf.jar();

        if (xf.jau())
        {
            // Parents are merged first through recursion so their converted position is known
            // before the child is added.
            if (!result.ContainsKey(parentIndex))
                MergeXf(source[parentIndex], result, fontIndexes, formatIndexes);

            parentIndex = result[parentIndex];
        }

        int oldIndex = xf.jap();
        XfRecord copy = xf.__n5feceb66ffc86f38d952786c(this);
        int formatIndex = xf.jaq().acpi();
        int fontIndex = xf.jaq().acpg();

        if (xf.jau())
            copy.jas(parentIndex);

        // Every font must have an entry in fontIndexes; a missing one throws KeyNotFoundException.
        copy.jaq().acph((ushort)fontIndexes[fontIndex]);

        // The number format is changed only when a conversion exists; otherwise the copy keeps its
        // original format index.
        if (formatIndexes != null && formatIndexes.ContainsKey(formatIndex))
        {
            formatIndex = formatIndexes[formatIndex];
            copy.jaq().acpj((ushort)formatIndex);
        }

        // AddTracked may return an equal stored XF, so the recorded position is the returned XF's
        // jap, not the copy's.
        copy = AddTracked(copy);
        result.Add(oldIndex, copy.jap());
    }

    /// <summary>
    /// Merges fonts to inner inner list.
    /// </summary>
    /// <param name="other">Collections to merge.</param>
    /// <returns>Font index conversion.</returns>
    private Dictionary<int, int> Merge_Fonts(IList<XfRecord> other)
    {
        if (other == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰Ȳ⬴銶㘸㽺閼恾례㍂쉄㞆味㕊覌턎央霌", 8));

        // Used as a set of the font indexes these XFs use; the -1 values are ignored and only the
        // keys are passed on.
        Dictionary<int, object> fonts = new Dictionary<int, object>();

        for (int i = 0, count = other.Count; i < count; i++)
        {
            XfRecord xf = other[i];

            fonts[xf.jad()] = -1;
        }

        // The source workbook comes from the first XF, so an empty list throws here; the earlier
        // loop has then done nothing.
        XlsWorkbook workBook = other[0].__n8527a891e224136950ff32ca();

        XlsWorkbook thisWorkbook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        XlsFontsCollection thisFontCollection = thisWorkbook.InnerFonts;
        return thisFontCollection.AddRange(fonts.Keys, workBook.InnerFonts);
    }


    protected override void OnClearComplete()
    {
        // Keeps m_innerSet empty together with the cleared list so later lookups cannot return XFs
        // that are gone.
        m_innerSet.Clear();
    }

    /// <summary>
    /// Merges number formats into inner list.
    /// </summary>
    /// <param name="other">Collections to merge.</param>
    /// <returns>Number format conversion.</returns>
    private Dictionary<int, int> Merge_Numberformats(IList<XfRecord> other)
    {
        if (other == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("遞夐訸覥蠨䂪⯬뤮痰Ȳ⬴銶㘸㽺閼恾례㍂쉄㞆味㕊覌턎央霌", 12));

        int count = other.Count;
        Dictionary<int, int> dictionary = new Dictionary<int, int>();

        // An empty list returns an empty map, so MergeXfs still gets a non-null format conversion.
        if (count == 0)
            return dictionary;

        for (int i = 0; i < count; i++)
        {
            XfRecord xf = other[i];

            // Collects each number-format key the XFs use as a set; only the keys matter to asmt.
            dictionary[xf.__neb624dbe56eb6620ae62080c()] = -1;
        }

        XlsWorkbook workBook = other[0].__n8527a891e224136950ff32ca();

        XlsWorkbook thisWorkbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

        FormatTable thisFmtCollection = thisWorkbook.InnerFormats;

        return thisFmtCollection.asmt((IDictionary)dictionary, workBook.InnerFormats);
    }

    #endregion
}
