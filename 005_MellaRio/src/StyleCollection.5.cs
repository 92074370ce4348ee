/*
 * Keeps a workbook's list of extended-format style records together with a lookup that maps each
 * cached style to the stored instance equal to it, so equal styles can share one entry. New styles
 * go through AddCached, which either returns the matching stored instance or appends the style and
 * sets its XFormat to its list position. The merge paths first map fonts and number formats from
 * the source workbook into the owning workbook, then clone every source style into this
 * collection, importing parents before children, and return a map from source index to new index.
 * RemoveAndRemap and ReplaceAt edit entries in place and keep the lookup, XFormat values and
 * parent indexes in step with list positions.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet;


internal partial class StyleCollection : CollectionExtended<AppObject>, ICloneParent
{

    internal StyleCollection(SessionState ctl, object parent)
        : base(ctl, parent)
    {
        // AddCached and TryAddCached look styles up here by the style itself, so a match depends
        // on AppObject's own equality and hashing.
        styleLookup = new Dictionary<AppObject, AppObject>();
    }

    /// <summary>
    /// Reads InnerList directly after the bounds check, so while RemoveAndRemap has nulled a slot
    /// this returns null for it.
    /// </summary>
    public new AppObject this[int index]
    {
        get
        {
            if (index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException("index");

            return InnerList[index];
        }
    }

    /// <summary>
    /// Taken from the first stored style, so it needs Count &gt; 0 or the indexer throws.
    /// </summary>
    internal XlsWorkbook Workbook
    {
        get
        {
            return this[0].Workbook;
        }
    }

    #region Methods
    /// <summary>
    /// Returns the stored equal style when one exists, otherwise appends xf; callers must use the
    /// returned instance and its XFormat, not the argument they passed.
    /// </summary>
    public AppObject AddCached(AppObject xf)
    {
        if (xf == null)
            throw new ArgumentNullException("xf");

        bool bAdd = true;

        if (styleLookup.ContainsKey(xf))
        {
            AppObject prev = xf;
            xf = styleLookup[xf];

            // In 97-2003 workbooks a match whose XFormat is 1 to 14 is not reused: the incoming
            // style is appended as its own entry, while the lookup keeps pointing at the earlier
            // one.
            if (Workbook.Version == ExcelVersion.Version97to2003 && xf.XFormat != 0 && xf.XFormat < 15)
                xf = prev;
            else
                bAdd = false;
        }
        else
        {
            int iOldCount = this.Count;

            // The Workbook property needs at least one element, so an empty collection takes its
            // limit from the incoming style's workbook.
            XlsWorkbook book = (iOldCount > 0) ? this.Workbook : xf.Workbook;

            if (Count >= book.MaxXFCount)
                throw new ApplicationException("Too many extended formats.");
            styleLookup.Add(xf, xf);
        }

        if (bAdd)
        {
            // The position is stamped before base.Add, so XFormat equals the index the style lands
            // at; for example, with 21 entries the new style gets 21.
            xf.XFormat = (ushort)List.Count;
            base.Add(xf);
        }

        return xf;
    }

    /// <summary>
    /// Always appends, even when an equal style is already cached; the lookup gains a key only if
    /// none equal exists, and an existing mapping is kept.
    /// </summary>
    public AppObject TryAddCached(AppObject xf)
    {
        if (xf == null)
            throw new ArgumentNullException("xf");
        if (!styleLookup.ContainsKey(xf))
            styleLookup.Add(xf, xf);
        xf.XFormat = (ushort)List.Count;
        base.Add(xf);
        return xf;
    }


    /// <summary>
    /// Returns xf's own index when that exact instance already sits at its XFormat position here;
    /// otherwise clones it into this collection, maps its parent through oldNewParents (an unmapped
    /// parent stays as it is) and adds it through AddCached, so the result may be an existing equal
    /// style.
    /// </summary>
    public int FindMappedIndex(AppObject xf, Dictionary<int, int> oldNewParents)
    {
        if (xf == null)
            throw new ArgumentNullException("xf");
        if (oldNewParents == null)
            throw new ArgumentNullException("oldNewParents");

        int oldIndex = xf.XFormat;
        int count = this.Count;

        if (count > oldIndex && ReferenceEquals(this[oldIndex], xf))
            return oldIndex;

        AppObject clone = xf.Clone(this);
        int parent = clone.ParentStyle;

        if (oldNewParents.ContainsKey(parent))
            parent = oldNewParents[parent];

        clone.ParentStyle = parent;
        clone = AddCached(clone);

        return clone.XFormat;
    }

    /// <summary>
    /// Merges every font and number format of the source workbook, which is taken from list[0],
    /// into the owning workbook, then imports the styles. When the list is this collection or is
    /// empty it returns null and leaves oldNewFonts null. A missing XlsWorkbook ancestor throws
    /// ArgumentNullException.
    /// </summary>
    public Dictionary<int, int> MergeStyles(System.Collections.Generic.IList<AppObject> list, out Dictionary<int, int> oldNewFonts)
    {
        if (list == null)
            throw new ArgumentNullException("list");
        oldNewFonts = null;
        if (list == this)
            return null;
        int count = list.Count;
        if (count == 0)
            return null;
        AppObject xf = list[0];
        XlsWorkbook book = xf.Workbook;
        XlsWorkbook myBook =
            FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

        if (myBook == null)
            throw new ArgumentNullException("book");

        oldNewFonts = myBook.InnerFonts.AddRange(book.InnerFonts);
        Dictionary<int, int> dict = myBook.InnerFormats.AddRange(book.InnerFormats);

        return ImportStyles(list, oldNewFonts, dict);
    }

    /// <summary>
    /// Unlike MergeStyles, only the fonts and number formats the listed styles actually use are
    /// brought over. ImportFonts reads list[0], so the list must not be empty.
    /// </summary>
    public Dictionary<int, int> MergeStyleTables(System.Collections.Generic.IList<AppObject> list)
    {
        if (list == null)
            throw new ArgumentNullException("list");

        Dictionary<int, int> dictFonts = ImportFonts(list);
        Dictionary<int, int> dictFormats = ExcludeFormats(list);

        return ImportStyles(list, dictFonts, dictFormats);
    }

    /// <summary>
    /// Walks from startIndex up the parent chain, using removedList as a visited set, so a shared
    /// or repeated parent ends the walk. For example, start 25 whose parent is 3 and 3 has no
    /// parent gives removedList {25, 3} and list [style 25, style 3].
    /// </summary>
    public void CollectXfIndexes(Dictionary<int, object> removedList, IList<AppObject> list, int startIndex)
    {
        if (removedList == null)
            throw new ArgumentNullException("removedList");
        if (list == null)
            throw new ArgumentNullException("list");

        if (removedList.ContainsKey(startIndex))
            return;

        removedList.Add(startIndex, null);

        AppObject xf = this[startIndex];
        list.Add(xf);

        if (xf.HasParent)
            CollectXfIndexes(removedList, list, xf.ParentStyle);
    }

    /// <summary>
    /// Returns a copy of the first style whose right and bottom borders come from the last style,
    /// or from the last style's parent when the last style has no borders of its own. leftborder
    /// and topBorder hold the right and bottom edges.
    /// </summary>
    public AppObject MergeBorders(int startIndex, int endIndex)
    {
        IBorder leftborder;
        IBorder topBorder;

        if (startIndex >= Count || startIndex < 0)
            throw new ArgumentOutOfRangeException("startIndex");

        if (endIndex >= Count || endIndex < 0)
            throw new ArgumentOutOfRangeException("endIndex");

        if (startIndex == endIndex)
            return (AppObject)this[startIndex].Clone();

        AppObject first = this[startIndex];
        AppObject last = this[endIndex];

        AppObject retVal = (AppObject)first.Clone();

        #region Set parameters from other styles. Border first of all
        if (last.IncludeBorder)
        {
            leftborder = last.Borders[BordersLineType.EdgeRight];
            topBorder = last.Borders[BordersLineType.EdgeBottom];
        }
        else
        {
            AppObject parent = this[last.ParentStyle];
            leftborder = parent.Borders[BordersLineType.EdgeRight];
            topBorder = parent.Borders[BordersLineType.EdgeBottom];
        }
        #endregion
        {
            IBorder right = retVal.Borders[BordersLineType.EdgeRight];
            right.OColor.CopyFrom(leftborder.OColor, true);
            right.LineStyle = leftborder.LineStyle;

            IBorder bottom = retVal.Borders[BordersLineType.EdgeBottom];
            bottom.OColor.CopyFrom(topBorder.OColor, true);
            bottom.LineStyle = topBorder.LineStyle;
        }
        return retVal;
    }

    /// <summary>
    /// Removes the style at startIndex and returns a map from every old index to its new one.
    /// Children of the removed style are reparented to 0; a child that then equals a cached style
    /// is dropped and mapped to that style. Example with 10 styles, removing 5 where child 7
    /// becomes equal to style 2: 5→0, 6→5, 7→2, 8→6, 9→7.
    /// </summary>
    public Dictionary<int, int> RemoveAndRemap(int startIndex)
    {
        int count = Count;

        if (startIndex < 0)
            return null;

        if (startIndex > count)
            return null;

        SortedList<int, AppObject> dictNewXf = new SortedList<int, AppObject>();

        // Save style which we remove
        AppObject styleToRemove = this[startIndex];
        styleLookup.Remove(styleToRemove);

        Dictionary<int, int> oldNewIndexes = new Dictionary<int, int>();

        InnerList[startIndex] = null;
        // The removed index maps to 0, matching the parent that its children receive below.
        oldNewIndexes[startIndex] = 0;

        #region Detach child styles
        for (int i = 0; i < count; i++)
        {
            AppObject xf = this[i];

            if (xf == null || xf.ParentStyle != startIndex)
                continue;

            // The child leaves the lookup before its parent and synced properties change, and is
            // checked against the lookup again in the next loop.
            styleLookup.Remove(xf);
            xf.ParentStyle = 0;
            xf.SyncWithParent();
            dictNewXf.Add(i, null);
        }
        #endregion

        IList<int> keys = dictNewXf.Keys;

        int keysCount = dictNewXf.Count;

        #region Move remaining styles
        for (int i = 0; i < keysCount; i++)
        {
            int originalIndex = keys[i];

            AppObject xf = this[originalIndex];

            if (xf == null)
                continue;

            AppObject existing;
            // An equal cached style takes the child's place; the child's slot is nulled so it is
            // dropped during compaction.
            if (styleLookup.TryGetValue(xf, out existing))
            {
                dictNewXf[originalIndex] = existing;
                InnerList[originalIndex] = null;
            }
            else
            {
                styleLookup.Add(xf, xf);
                dictNewXf[originalIndex] = xf;
            }
        }

        // Count still includes the nulled slots here, so old indexes are walked and each survivor
        // moves down by the number of nulls before it.
        count = Count;
        int removedCount = 0;

        for (int i = 0; i < count; i++)
        {
            AppObject xf = this[i];

            if (xf == null)
            {
                removedCount++;
                continue;
            }

            int newIndex = i - removedCount;
            oldNewIndexes.Add(i, newIndex);
            xf.XFormat = (ushort)newIndex;
        }
        #endregion

        // Detached children are mapped last, to the XFormat of whichever instance represents them,
        // which is already renumbered.
        keys = dictNewXf.Keys;

        for (int i = 0; i < keysCount; i++)
        {
            int originalIndex = keys[i];

            AppObject xf = dictNewXf[originalIndex];
            oldNewIndexes[originalIndex] = xf.XFormat;
        }

        for (int i = 0; i < count; i++)
        {
            AppObject xf = this[i];

            if (xf == null)
                continue;

            int parent = xf.ParentStyle;

            if (parent == 0xfff || !oldNewIndexes.ContainsKey(i))
                continue;

            xf.ParentStyle = (ushort)oldNewIndexes[parent];
        }

        // Nulls are removed only after all indexes are mapped; i-- rechecks the element that
        // shifted into the freed slot.
        for (int i = 0; i < count; i++)
        {
            if (this[i] != null)
                continue;

            InnerList.RemoveAt(i);
            count--;
            i--;
        }

        return oldNewIndexes;
    }

    /// <summary>
    /// After the base copy, each style in the copy gets an XFormat equal to its position in the
    /// copy's list.
    /// </summary>
    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException("parent");

        StyleCollection copy = (StyleCollection)base.Clone(parent);
        List<AppObject> list = copy.InnerList;

        for (int i = 0, len = list.Count; i < len; i++)
        {
            AppObject xf = list[i];
            if (!styleLookup.ContainsKey(xf))
                styleLookup.Add(xf, xf);
            xf.XFormat = i;
        }
        return copy;
    }

    /// <summary>
    /// Does nothing when empty. With 30 entries and startPosition 20, RemoveRange(19, 10) removes
    /// indexes 19 to 28. Styles whose parent equals MaxXFCount are then pointed at startPosition
    /// before the workbook updates its XF indexes.
    /// </summary>
    public void CompactXfs(int startPosition)
    {
        if (Count <= 0)
            return;

        XlsWorkbook book = this[0].Workbook;
        int maxFormats = book.MaxXFCount;

        List<AppObject> list = InnerList;
        int listCount = list.Count;

        if (listCount >= startPosition)
            list.RemoveRange(startPosition - 1, listCount - startPosition);

        int count = Count;

        for (int i = 0; i < count; ++i)
        {
            AppObject xf = list[i];
            if (xf.ParentStyle == maxFormats)
                xf.ParentStyle = startPosition;
        }

        book.UpdateXFIndexes(startPosition);
    }

    /// <summary>
    /// Swaps the style at index and its lookup entry; the new style's XFormat is left unchanged. A
    /// negative index fails in the indexer, and Dictionary.Add throws if an equal style is already
    /// cached.
    /// </summary>
    internal void ReplaceAt(int index, AppObject xf)
    {
        if (index >= Count)
        {
            throw new ArgumentOutOfRangeException("index");
        }
        if ((xf == null))
        {
            throw new ArgumentNullException("");
        }
        // Removes from styles
        AppObject oldStyle = this[index];
        styleLookup.Remove(oldStyle);
        // Sets style
        InnerList[index] = xf;
        styleLookup.Add(xf, xf);
    }
    #endregion

    #region Helper methods

    #region ImportStyles

    /// <summary>
    /// Skips styles whose source index is already in the map, for example because an earlier style
    /// imported them as its parent.
    /// </summary>
    private Dictionary<int, int> ImportStyles(IList<AppObject> list, Dictionary<int, int> fonts, Dictionary<int, int> formats)
    {
        if (list == null)
            throw new ArgumentNullException("list");
        if (fonts == null)
            throw new ArgumentNullException("fonts");
        if (formats == null)
            throw new ArgumentNullException("formats");

        int count = list.Count;
        Dictionary<int, int> dictionary = new Dictionary<int, int>(count);
        for (int i = 0; i < count; ++i)
        {
            AppObject xf = list[i];
            int index = xf.XFormat;
            if (!dictionary.ContainsKey(index))
                ImportStyle(xf, dictionary, fonts, formats);
        }
        return dictionary;
    }

    /// <summary>
    /// Imports the parent first, recursively, so its new index is known before the clone is built.
    /// The font index must be in oldFontNewFont, or the dictionary indexer throws; a format index
    /// missing from its map is kept unchanged. Since AddCached may return an existing style,
    /// several source indexes can map to one target.
    /// </summary>
    private void ImportStyle(AppObject xf, Dictionary<int, int> oldNewIndexes,
        Dictionary<int, int> oldFontNewFont, Dictionary<int, int> oldFormatNewFormat)
    {
        if (xf == null)
            throw new ArgumentNullException("xf");
        if (oldNewIndexes == null)
            throw new ArgumentNullException("oldNewIndexes");

        StyleCollection source = xf.OwnerCollection;
        int parent = xf.ParentStyle;

        if (xf.HasParent)
        {
            if (!oldNewIndexes.ContainsKey(parent))
                ImportStyle(source[parent], oldNewIndexes, oldFontNewFont, oldFormatNewFormat);

            parent = oldNewIndexes[parent];
        }

        int oldIndex = xf.XFormat;
        AppObject clone = xf.Clone(this);
        int format = xf.Record.FormatIndex;
        int font = xf.Record.FontIndex;

        if (xf.HasParent)
            clone.ParentStyle = parent;

        clone.Record.FontIndex = (ushort)oldFontNewFont[font];

        if (oldFormatNewFormat != null && oldFormatNewFormat.ContainsKey(format))
        {
            format = oldFormatNewFormat[format];
            clone.Record.FormatIndex = (ushort)format;
        }

        clone = AddCached(clone);
        oldNewIndexes.Add(oldIndex, clone.XFormat);
    }
    #endregion

    #region Font dictionary
    /// <summary>
    /// Collects the distinct font indexes the styles use, with the dictionary acting as a set whose
    /// values are ignored, then adds only those fonts from list[0]'s workbook and returns the
    /// old-to-new font map.
    /// </summary>
    private Dictionary<int, int> ImportFonts(IList<AppObject> list)
    {
        if (list == null)
            throw new ArgumentNullException("list");

        Dictionary<int, object> dictionary = new Dictionary<int, object>();
        for (int i = 0, count = list.Count; i < count; ++i)
        {
            AppObject xf = list[i];
            dictionary[xf.FontIndex] = -1;
        }

        AppObject first = list[0];

        XlsWorkbook book = first.Workbook;

        XlsWorkbook myBook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));

        XlsFontsCollection fonts = myBook.InnerFonts;

        return fonts.AddRange(dictionary.Keys, book.InnerFonts);
    }
    #endregion

    /// <summary>
    /// Clearing the list also empties the lookup, so stale instances can't be returned by
    /// AddCached.
    /// </summary>
    protected override void OnClearComplete()
    {
        styleLookup.Clear();
    }

    #endregion

    #region Dictionary creator
    /// <summary>
    /// An empty list yields an empty map. Otherwise the distinct number-format indexes in use go to
    /// the owning workbook's format table along with the source formats; ImportStyle keeps any
    /// format index the returned map lacks.
    /// </summary>
    private Dictionary<int, int> ExcludeFormats(IList<AppObject> list)
    {
        if (list == null)
            throw new ArgumentNullException("list");

        int count = list.Count;
        Dictionary<int, int> dictionary = new Dictionary<int, int>();
        if (count == 0)
            return dictionary;

        for (int i = 0; i < count; ++i)
        {
            AppObject xf = list[i];
            dictionary[xf.NumberFormatIndex] = -1;
        }

        AppObject first = list[0];

        XlsWorkbook book = first.Workbook;

        XlsWorkbook myBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

        FormatTable formats = myBook.InnerFormats;

        return formats.ExcludeFormats(dictionary, book.InnerFormats);
    }
    #endregion
}
