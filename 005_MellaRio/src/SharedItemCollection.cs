/*
 * Keeps a workbook's list of shared items together with a dictionary that maps each item to the
 * stored instance considered equal to it, so equal items can be reused instead of stored twice.
 * Items arriving from another collection go through MergeResources or MergeItems. These first
 * merge fonts and formats into the parent workbook, then let TranslateItem copy each item, and its
 * av() chain before it, into this list through AddShared, recording an old-to-new index map.
 * CompactIndexes removes one entry, folds its dependents into equal survivors and returns the
 * index map. The dictionary must stay in step with the list, so every add, replace, remove and
 * clear updates both.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;


internal class SharedItemCollection : CollectionExtended<ObjectBase>, ICloneParent {
    /// <summary>
    /// Keys use the items' own equality, so looking up a new but equal item finds the instance
    /// already stored.
    /// </summary>
    private Dictionary<ObjectBase, ObjectBase> m_sharedItems;

    internal SharedItemCollection(ApplicationImplementation application, object parent) : base(application, parent) {
        m_sharedItems = new Dictionary<ObjectBase, ObjectBase>();
    }

    /// <summary>
    /// CompactIndexes nulls slots while it works, so during that method this can return null.
    /// </summary>
    public ObjectBase this[int index] {
        get {
            if (index < 0 || index >= Count) {
                throw new ArgumentOutOfRangeException("index");
            }
            return InnerList[index];
        }
    }

    internal XlsWorkbook GetWorkbook() {
        // Reads the first item, so on an empty collection the indexer throws.
        return this[0].o();
    }

    public ObjectBase AddShared(ObjectBase item) {
        if (item == null) {
            throw new ArgumentNullException("item");
        }

        bool addNew = true;

        // An equal item is already stored. Normally that instance is returned and nothing is
        // appended. In a Version97to2003 workbook, when the stored item's ag() value is between 1
        // and 14, the caller's own item is appended instead; for example, 5 appends the new item
        // and 20 reuses the stored one.
        if (m_sharedItems.ContainsKey(item)) {
            ObjectBase original = item;
            item = m_sharedItems[item];
            if (GetWorkbook().Version != ExcelVersion.Version97to2003 || item.ag() == 0 || item.ag() >= 15) {
                addNew = false;
            } else {
                item = original;
            }
        } else {
            XlsWorkbook workbook;
            // While the list is empty the new item supplies the workbook, so the limit check works
            // for the first add too.
            if (Count > 0) {
                workbook = GetWorkbook();
            } else {
                workbook = item.o();
            }

            if (Count >= workbook.MaxXFCount) {
                throw new RecordException("The maximum number of Xlsx FXs is reached.");
            }
            m_sharedItems.Add(item, item);
        }

        if (addNew) {
            // The number passed to d is the position the item is about to take, e.g. 3 when three
            // items are present.
            item.d((ushort)List.Count);
            base.Add(item);
        }
        return item;
    }

    /// <summary>
    /// Always appends, even when an equal item is known; only the first of several equal items is
    /// registered in the dictionary.
    /// </summary>
    public ObjectBase AddIfAbsent(ObjectBase item) {
        if (item == null) {
            throw new ArgumentNullException("item");
        }

        if (!m_sharedItems.ContainsKey(item)) {
            m_sharedItems.Add(item, item);
        }
        item.d((ushort)List.Count);
        base.Add(item);
        return item;
    }

    /// <summary>
    /// If the item's ag() value already points back at this very instance here, that index is
    /// returned. Otherwise a copy is made for this collection, its av() value is remapped (e.g. 7
    /// with {7→2} becomes 2) and the copy goes through AddShared, so an equal entry may be reused.
    /// </summary>
    public int IndexOfMapped(ObjectBase item, Dictionary<int, int> parentIndexes) {
        if (item == null) {
            throw new ArgumentNullException("item");
        }
        if (parentIndexes == null) {
            throw new ArgumentNullException("parentIndexes");
        }
        int index = item.ag();
        if (index < Count && ReferenceEquals(this[index], item)) {
            return index;
        }
        ObjectBase copy = item.a((object)this);
        int parentIndex = copy.av();
        if (parentIndexes.ContainsKey(parentIndex)) {
            parentIndex = parentIndexes[parentIndex];
        }
        copy.e(parentIndex);
        copy = AddShared(copy);
        return copy.ag();
    }

    public Dictionary<int, int> MergeResources(IList<ObjectBase> xfsList, out Dictionary<int, int> fontIndexes) {
        if (xfsList == null) {
            throw new ArgumentNullException("xfsList");
        }
        fontIndexes = null;
        // Merging a collection into itself, or merging nothing, returns null and leaves
        // fontIndexes null.
        if (xfsList == this) {
            return null;
        }
        int count = xfsList.Count;
        if (count == 0) {
            return null;
        }
        ObjectBase first = xfsList[0];
        XlsWorkbook sourceWorkbook = first.o();
        XlsWorkbook workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (workbook == null) {
            throw new ArgumentNullException("Cannot find parent workbook");
        }
        // All source fonts and formats are merged, not only the ones the items use; MergeItems
        // merges only the used ones.
        fontIndexes = workbook.InnerFonts.AddRange(sourceWorkbook.InnerFonts);
        Dictionary<int, int> formatIndexes = workbook.InnerFormats.a(sourceWorkbook.InnerFormats);
        return TranslateItems(xfsList, fontIndexes, formatIndexes);
    }

    public Dictionary<int, int> MergeItems(IList<ObjectBase> xfsList) {
        if (xfsList == null)
            throw new ArgumentNullException("xfsList");
        Dictionary<int, int> fontIndexes = MergeFonts(xfsList);
        Dictionary<int, int> formatIndexes = MergeFormats(xfsList);
        return TranslateItems(xfsList, fontIndexes, formatIndexes);
    }

    /// <summary>
    /// Depth-first walk: checkedList stops revisits and loops, and when bj() is true the walk
    /// follows the item's av() value.
    /// </summary>
    public void AppendFromIndex(Dictionary<int, object> checkedList, IList<ObjectBase> sharedXFs, int index) {
        if (checkedList == null) {
            throw new ArgumentNullException("checkedList");
        }
        if (sharedXFs == null) {
            throw new ArgumentNullException("sharedXFs");
        }
        if (!checkedList.ContainsKey(index)) {
            checkedList.Add(index, null);
            ObjectBase item = this[index];
            sharedXFs.Add(item);
            if (item.bj()) {
                AppendFromIndex(checkedList, sharedXFs, item.av());
            }
        }
    }

    public ObjectBase MergeBorderRange(int leftIndex, int rightIndex) {
        if (leftIndex >= Count || leftIndex < 0) {
            throw new ArgumentOutOfRangeException("leftIndex");
        }
        if (rightIndex >= Count || rightIndex < 0) {
            throw new ArgumentOutOfRangeException("rightIndex");
        }
        // The result is a clone of the left item whose right and bottom edges come from the right
        // item. When z() is false, they come from the entry at the right item's av() index.
        if (leftIndex != rightIndex) {
            ObjectBase left = this[leftIndex];
            ObjectBase right = this[rightIndex];
            ObjectBase result = (ObjectBase)left.b0();
            MellaRio.Core.IBorder rightBorder, bottomBorder;

            if (!right.z()) {
                ObjectBase parent = this[right.av()];
                rightBorder = parent.aq()[BordersLineType.EdgeRight];
                bottomBorder = parent.aq()[BordersLineType.EdgeBottom];
            } else {
                rightBorder = right.aq()[BordersLineType.EdgeRight];
                bottomBorder = right.aq()[BordersLineType.EdgeBottom];
            }

            MellaRio.Core.IBorder border = result.aq()[BordersLineType.EdgeRight];
            border.OColor.a(rightBorder.OColor, true);
            border.LineStyle = rightBorder.LineStyle;

            border = result.aq()[BordersLineType.EdgeBottom];
            border.OColor.a(bottomBorder.OColor, true);
            border.LineStyle = bottomBorder.LineStyle;
            return result;
        } else {
            return (ObjectBase)this[leftIndex].b0();
        }
    }

    public Dictionary<int, int> CompactIndexes(int removedIndex) {
        int count = Count;
        if (removedIndex < 0 || removedIndex > count) {
            return null;
        }

        MellaRio.Core.Spreadsheet.Silverlight.SortedList<int, ObjectBase> children = new MellaRio.Core.Spreadsheet.Silverlight.SortedList<int, ObjectBase>();
        ObjectBase item = this[removedIndex];
        m_sharedItems.Remove(item);

        Dictionary<int, int> indexMap = new Dictionary<int, int>();
        InnerList[removedIndex] = null;
        // The removed slot itself maps to 0.
        indexMap[removedIndex] = 0;

        // Dependents of the removed entry get 0 passed to e and are dropped from the dictionary
        // first, because after that change they may equal other items.
        for (int i = 0; i < count; i++) {
            item = this[i];
            if (item != null && item.av() == removedIndex) {
                m_sharedItems.Remove(item);
                item.e(0);
                item.be();
                children.Add(i, null);
            }
        }

        int childCount = children.Count;
        IList<int> keys = children.Keys;
        // A changed dependent that now equals a stored item is nulled out and remembered by that
        // item; otherwise it is registered as its own entry.
        for (int i = 0; i < childCount; i++) {
            int key = keys[i];
            item = this[key];
            if (item == null) {
                continue;
            }
            ObjectBase existing;
            if (m_sharedItems.TryGetValue(item, out existing)) {
                children[key] = existing;
                InnerList[key] = null;
            } else {
                m_sharedItems.Add(item, item);
                children[key] = item;
            }
        }

        count = Count;
        int removedCount = 0;
        // Survivors shift down past nulled slots. Removing 2 of 5 gives 0→0, 1→1, 3→2, 4→3.
        for (int i = 0; i < count; i++) {
            item = this[i];
            if (item == null) {
                removedCount++;
                continue;
            }

            int newIndex = i - removedCount;
            indexMap.Add(i, newIndex);
            item.d((ushort)newIndex);
        }

        keys = children.Keys;
        // Folded dependents map to the new index of the item that replaced them.
        for (int i = 0; i < childCount; i++) {
            int key = keys[i];
            item = children[key];
            indexMap[key] = item.ag();
        }

        for (int i = 0; i < count; i++) {
            item = this[i];
            if (item == null) {
                continue;
            }
            int parentIndex = item.av();
            // References with value 4095 are left unchanged.
            if (parentIndex != 4095 && indexMap.ContainsKey(parentIndex)) {
                item.e((ushort)indexMap[parentIndex]);
            }
        }

        for (int i = 0; i < count; i++) {
            item = this[i];
            if (item == null) {
                // Decrementing i makes the loop recheck the element that has just shifted into
                // slot i.
                InnerList.RemoveAt(i);
                count--;
                i--;
            }
        }

        return indexMap;
    }

    public override object Clone(object parent) {
        if (parent == null) {
            throw new ArgumentNullException("parent");
        }
        SharedItemCollection copy = (SharedItemCollection)base.Clone(parent);
        List<ObjectBase> items = copy.InnerList;
        int count = items.Count;
        for (int i = 0; i < count; i++) {
            ObjectBase item = items[i];
            if (!m_sharedItems.ContainsKey(item)) {
                m_sharedItems.Add(item, item);
            }
            // Each item in the copy is renumbered by its position.
            item.d(i);
        }
        return copy;
    }

    public void TruncateXfs(int maxCount) {
        if (Count <= 0) {
            return;
        }
        XlsWorkbook workbook = this[0].o();
        int maxXFCount = workbook.MaxXFCount;
        List<ObjectBase> items = InnerList;
        int itemCount = items.Count;
        if (itemCount >= maxCount) {
            items.RemoveRange(maxCount - 1, itemCount - maxCount);
        }

        int count = Count;
        for (int i = 0; i < count; i++) {
            ObjectBase item = items[i];
            // Items whose av() value equals the workbook's MaxXFCount get maxCount; the workbook
            // then updates its own indexes.
            if (item.av() == maxXFCount) {
                item.e(maxCount);
            }
        }

        workbook.UpdateXFIndexes(maxCount);
    }

    internal void ReplaceAt(int index, ObjectBase newXF) {
        if (index >= Count) {
            throw new ArgumentOutOfRangeException("index");
        }
        if (newXF == null) {
            throw new ArgumentNullException("newXF");
        }
        ObjectBase oldXF = this[index];
        // Dictionary.Add throws if an item equal to newXF is already registered. A negative index
        // is rejected by the indexer.
        m_sharedItems.Remove(oldXF);
        InnerList[index] = newXF;
        m_sharedItems.Add(newXF, newXF);
    }

    private Dictionary<int, int> TranslateItems(IList<ObjectBase> xfsList, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes) {
        if (xfsList == null) {
            throw new ArgumentNullException("xfsList");
        }
        if (fontIndexes == null) {
            throw new ArgumentNullException("fontIndexes");
        }
        if (formatIndexes == null) {
            throw new ArgumentNullException("formatIndexes");
        }
        int count = xfsList.Count;
        Dictionary<int, int> result = new Dictionary<int, int>(count);
        for (int i = 0; i < count; i++) {
            ObjectBase item = xfsList[i];
            int index = item.ag();
            // Recursion in TranslateItem may already have translated this item as another item's
            // parent, so it is skipped here.
            if (result.ContainsKey(index)) {
                continue;
            }
            TranslateItem(item, result, fontIndexes, formatIndexes);
        }
        return result;
    }

    private void TranslateItem(ObjectBase xf, Dictionary<int, int> newIndexes, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes) {
        if (xf == null) {
            throw new ArgumentNullException("xf");
        }
        if (newIndexes == null) {
            throw new ArgumentNullException("newFontIndexes");
        }

        SharedItemCollection source = xf.u();
        int parentIndex = xf.av();

        // Translate parent.
        if (xf.bj()) {
            if (!newIndexes.ContainsKey(parentIndex)) {
                TranslateItem(source[parentIndex], newIndexes, fontIndexes, formatIndexes);
            }
            parentIndex = newIndexes[parentIndex];
        }

        int oldIndex = xf.ag();
        ObjectBase copy = xf.a((object)this);
        int formatIndex = xf.r().b();
        int fontIndex = xf.r().ab();

        if (xf.bj()) {
            copy.e(parentIndex);
        }

        // Every font index must be in the map, or the lookup throws KeyNotFoundException; a format
        // index that is missing from its map is kept.
        copy.r().i((ushort)fontIndexes[fontIndex]);

        if (formatIndexes != null && formatIndexes.ContainsKey(formatIndex)) {
            formatIndex = formatIndexes[formatIndex];
            copy.r().h((ushort)formatIndex);
        }

        // AddShared may return an existing equal item, so the recorded new index can point at a
        // shared entry.
        copy = AddShared(copy);
        newIndexes.Add(oldIndex, copy.ag());
    }

    private Dictionary<int, int> MergeFonts(IList<ObjectBase> xfsList) {
        if (xfsList == null)
            throw new ArgumentNullException("xfsList");

        // Only the distinct a7() values matter; the -1 values are placeholders.
        Dictionary<int, object> usedFonts = new Dictionary<int, object>();
        int i = 0;
        int count = xfsList.Count;
        while (i < count) {
            ObjectBase item = xfsList[i];
            usedFonts[item.a7()] = -1;
            i++;
        }

        ObjectBase first = xfsList[0];
        XlsWorkbook sourceWorkbook = first.o();
        XlsWorkbook workbook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        XlsFontsCollection fonts = workbook.InnerFonts;
        return fonts.AddRange(usedFonts.Keys, sourceWorkbook.InnerFonts);
    }

    protected override void OnClearComplete() {
        // Keeps the dictionary empty whenever the list is cleared.
        m_sharedItems.Clear();
    }

    private Dictionary<int, int> MergeFormats(IList<ObjectBase> xfsList) {
        if (xfsList == null) {
            throw new ArgumentNullException("xfsList");
        }
        int count = xfsList.Count;
        Dictionary<int, int> usedFormats = new Dictionary<int, int>();
        // An empty list gives an empty map without touching the workbook.
        if (count == 0) {
            return usedFormats;
        }
        int i = 0, length = xfsList.Count;
        while (i < length) {
            ObjectBase item = xfsList[i];
            usedFormats[item.bm()] = -1;
            i++;
        }

        ObjectBase first = xfsList[0];
        XlsWorkbook sourceWorkbook = first.o();
        XlsWorkbook workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        FormatCollection formats = workbook.InnerFormats;
        return formats.a((System.Collections.IDictionary)usedFormats, sourceWorkbook.InnerFormats);
    }

}
