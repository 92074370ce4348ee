/*
 * Keeps a workbook's defined names in an ordered list and also indexes the ordinary ones by name,
 * since every name's Index is its position in that list. Changes such as adds, removals and row or
 * column shifts set a pending-update flag. Before names are written out, RebuildIndexes uses that
 * flag to regroup names that share text across the workbook and its worksheets. It then tells the
 * workbook how old indexes map to new ones so other references can follow. Row and column edits
 * rewrite each name's formula tokens, but only for areas on the named sheet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class NameRangeCollection : CollectionExtended<INamedRange>, INameRanges, ICloneParent
{
    /// <summary>
    /// Owning workbook, found through the parent chain in the constructor; most methods read its
    /// Loading state or call back into it, so it must never be null.
    /// </summary>
    private XlsWorkbook workbook;

    /// <summary>
    /// Set by mutations and cleared only by RebuildIndexes; while it is false, RebuildIndexes does
    /// nothing.
    /// </summary>
    private bool isPendingUpdate;

    /// <summary>
    /// Fast lookup for the string indexer, Contains and Remove(string); OnInsertComplete fills it
    /// only for names that are not built-in, extern or local, so those names are absent here.
    /// </summary>
    private Dictionary<string, INamedRange> namesByName = new Dictionary<string, INamedRange>();

    /// <summary>
    /// Decides whether RemoveByIndex also drops the name from namesByName.
    /// </summary>
    private bool isIndexingEnabled = true;

    internal NameRangeCollection(IWorkbookApplication application, object parent)
        : base(application, parent)
    {
        // Resolving the workbook here makes construction fail if no XlsWorkbook ancestor exists,
        // rather than failing on first use.
        FindWorkbook();
    }

    public INamedRange this[int index]
    {
        get
        {
            if (index < 0 || index >= List.Count)
            {
                throw new ArgumentOutOfRangeException(string.Format(RecordTableEnumerator.b("", 12), index, List.Count));
            }
            return List[index];
        }
    }

    /// <summary>
    /// Returns null instead of throwing when the name is absent; built-in, extern and local names
    /// are never found here.
    /// </summary>
    INamedRange INameRanges.this[string name]
    {
        get
        {
            INamedRange result;
            namesByName.TryGetValue(name, out result);
            return result;
        }
    }

    /// <summary>
    /// Scans the whole list, unlike the string indexer, so it also finds built-in, extern and local
    /// names; with duplicates the lowest index wins.
    /// </summary>
    public INamedRange GetByName(string name)
    {
        for (int i = 0; i < List.Count; i++)
        {
            if (List[i].Name == name)
            {
                return List[i];
            }
        }
        return null;
    }

    IWorksheet INameRanges.ParentWorksheet
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Counts only names whose RefersToRange is non-null, so it can be smaller than GetItemCount,
    /// which counts every entry.
    /// </summary>
    int INameRanges.Count
    {
        get
        {
            return CountReferencedRanges();
        }
    }

    public int GetItemCount()
    {
        return List.Count;
    }

    public INamedRange Add(string name)
    {
        if (name == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (name.Length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 12));
        }
        // The new name's index is the current count, i.e. the slot it will take at the end of the
        // list.
        XlsName xlsName = new XlsName(ReservedHandle, workbook, name, List.Count);
        __n5feceb66ffc86f38d952786c((INamedRange)xlsName);
        return xlsName;
    }

    protected override void OnClearComplete()
    {
        namesByName.Clear();
    }

    public INamedRange Add(string name, IXLSRange range)
    {
        if (name == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        if (range == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        if (name.Length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 17));
        }
        // Unlike Add(string), this passes the collection itself rather than the workbook, along
        // with the range.
        XlsName xlsName = new XlsName(ReservedHandle, this, name, range, List.Count, true);
        __n5feceb66ffc86f38d952786c((INamedRange)xlsName);
        return xlsName;
    }

    INamedRange INameRanges.Add(INamedRange namedRange)
    {
        XlsName xlsName = namedRange as XlsName;
        bool isExternName = xlsName.IsExternName;
        // The duplicate check is skipped while loading and for extern or local names, so files
        // being read can hold repeated names.
        if (!workbook.Loading && !isExternName && !xlsName.IsLocal && namesByName.ContainsKey(namedRange.Name))
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 0));
        }
        AppendNamedRange(namedRange);
        SetPendingUpdate(true);
        return namedRange;
    }

    /// <summary>
    /// Only names present in namesByName can be removed this way; any other name is silently
    /// ignored.
    /// </summary>
    public void Remove(string name)
    {
        INamedRange namedRange;
        if (namesByName.TryGetValue(name, out namedRange))
        {
            RemoveByIndex(namedRange.Index);
        }
    }

    /// <summary>
    /// Removes one entry and renumbers the entries after it. For example, removing index 1 from
    /// four names moves old indexes 2 and 3 to 1 and 2; the map {2→1, 3→2} is then sent to the
    /// workbook.
    /// </summary>
    public void RemoveByIndex(int index)
    {
        if (index < 0 || index > GetItemCount() - 1)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
        }
        if (IsIndexingEnabled())
        {
            INamedRange namedRange = this[index];
            namesByName.Remove(namedRange.Name);
            SetIndexingEnabled(true);
        }
        IList<INamedRange> list = List;
        list.RemoveAt(index);
        SetPendingUpdate(true);
        Dictionary<int, int> indexMap = new Dictionary<int, int>();
        for (int i = index; i < list.Count; i++)
        {
            XlsName xlsName = (XlsName)list[i];
            // Keys are the old Index values read before SetIndex overwrites them, so the map goes
            // from old positions to new ones.
            indexMap.Add(xlsName.Index, i);
            xlsName.SetIndex(i);
        }
        workbook.UpdateNamedRangeIndexes(indexMap);
    }

    /// <summary>
    /// Removes several entries and renumbers once at the end.
    /// </summary>
    public void RemoveIndexes(int[] indexes)
    {
        List<int> sortedIndexes = new List<int>(indexes);
        sortedIndexes.Sort();
        int count = List.Count;
        // Going from the highest index down means each removal leaves the lower pending indexes
        // unchanged.
        for (int i = sortedIndexes.Count - 1; i >= 0; i--)
        {
            int index = sortedIndexes[i];
            if (index < 0 || index >= count)
            {
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 5));
            }
            INamedRange namedRange = List[index];
            namesByName.Remove(namedRange.Name);
            RemoveAt(index);
            SetPendingUpdate(true);
        }
        Dictionary<int, int> indexMap = new Dictionary<int, int>();
        int itemCount = GetItemCount();
        // Renumbering starts at the smallest removed index, since entries before it did not move.
        // For example, removing {3, 1} from five names leaves old 0, 2 and 4, and old 2→1 and 4→2
        // are remapped.
        for (int i = sortedIndexes[0]; i < itemCount; i++)
        {
            XlsName xlsName = (XlsName)List[i];
            indexMap.Add(xlsName.Index, i);
            xlsName.SetIndex(i);
        }
        workbook.UpdateNamedRangeIndexes(indexMap);
    }

    public bool Contains(string name)
    {
        return namesByName.ContainsKey(name);
    }

    /// <summary>
    /// Each of these helpers passes a 1-based index to UpdateNameReferences with a different pair
    /// of insert and row flags.
    /// </summary>
    public void DeleteNameRows(int index, int count, string sheetName)
    {
        UpdateNameReferences(sheetName, index, false, true, count);
    }

    public void InsertRow(int index, string sheetName)
    {
        UpdateNameReferences(sheetName, index, true, true, 1);
    }

    public void InsertRows(int index, string sheetName, int count)
    {
        UpdateNameReferences(sheetName, index, true, true, count);
    }

    public void DeleteColumns(int index, int count, string sheetName)
    {
        UpdateNameReferences(sheetName, index, false, false, count);
    }

    public void ClearNameRow(int index, string sheetName)
    {
        ClearNameRows(index, sheetName, 1);
    }

    /// <summary>
    /// Passes isInsert true and isRow false, so the index is checked against MaxColumnCount and
    /// references shift as they would for a column insertion.
    /// </summary>
    public void ClearNameRows(int index, string sheetName, int count)
    {
        UpdateNameReferences(sheetName, index, true, false, count);
    }

    internal INamedRange AddNameRecord(NameRecord3 record)
    {
        if (record == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }
        // The name is appended before its record is passed to ciu, so its Index is already set
        // when ciu runs.
        XlsName xlsName = new XlsName(ReservedHandle, this, record.GetName(), List.Count);
        __n5feceb66ffc86f38d952786c((INamedRange)xlsName);
        xlsName.ciu(record);
        return xlsName;
    }

    internal void AddNameRecords(NameRecord3[] records)
    {
        if (records == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        for (int i = 0; i < records.Length; i++)
        {
            AddNameRecord(records[i]);
        }
    }

    /// <summary>
    /// Rebuilds the order first so every name's index matches its position in the written output;
    /// an empty collection returns before the null check on records.
    /// </summary>
    public void SerializeNames(RecordArrayList records)
    {
        if (GetItemCount() == 0)
        {
            return;
        }
        if (records == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        RebuildIndexes();
        int count = GetItemCount();
        for (int i = 0; i < count; i++)
        {
            XlsName xlsName = (XlsName)InnerList[i];
            xlsName.ciu(records);
        }
    }

    public void AppendNamedRange(INamedRange namedRange)
    {
        AppendNamedRange(namedRange, true);
    }

    public void AppendNamedRange(INamedRange namedRange, bool raiseEvents)
    {
        ((XlsName)namedRange).SetIndex(GetItemCount());
        if (raiseEvents)
        {
            // With raiseEvents false the item goes straight into InnerList and bypasses base.Add.
            base.Add(namedRange);
        }
        else
        {
            InnerList.Add(namedRange);
        }
        SetPendingUpdate(true);
    }

    /// <summary>
    /// Works in four steps: gather sheet names, reorder the list, send the old-to-new map to the
    /// workbook, then write each name's final position back.
    /// </summary>
    internal void RebuildIndexes()
    {
        if (!isPendingUpdate)
        {
            return;
        }
        SortedList<string, object> sheetNames = GetSheetNames();
        int[] indexMap = ReorderNames(sheetNames);
        UpdateWorkbookIndexes(indexMap);
        ReindexNames();
        SetPendingUpdate(false);
    }

    private SortedList<string, object> GetSheetNames()
    {
        IWorksheets worksheets = workbook.Worksheets;
        int count = worksheets.Count;
        SortedList<string, object> sheetNames = new SortedList<string, object>(count);
        for (int i = 0; i < count; i++)
        {
            sheetNames.Add(worksheets[i].Name, null);
        }
        return sheetNames;
    }

    /// <summary>
    /// Walks the names in their original order. For each name not yet placed, it collects same-text
    /// names from other scopes, writes them into InnerList in the SortedList's key order, and
    /// records indexMap[oldIndex] = newPosition.
    /// </summary>
    private int[] ReorderNames(SortedList<string, object> sheetNames)
    {
        if (sheetNames == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        int count = GetItemCount();
        List<INamedRange> originalNames = new List<INamedRange>(InnerList);
        int[] indexMap = new int[count];
        int position = 0;
        bool[] placed = new bool[count];
        int sheetCount = sheetNames.Count;
        // The key for workbook-level names is built from the last sheet name in sorted order with
        // a fixed suffix added; this throws if the workbook has no sheets.
        string lastSheetName = sheetNames.Keys[sheetCount - 1];
        string globalKey = lastSheetName + RecordTableEnumerator.b("", 12);
        for (int i = 0; i < count; i++)
        {
            if (placed[i])
            {
                continue;
            }
            XlsName xlsName = (XlsName)originalNames[i];
            SortedList<string, XlsName> namesByKey = CollectNamesByKey(xlsName, globalKey);
            int keyCount = namesByKey.Count;
            IList<XlsName> values = namesByKey.Values;
            for (int j = 0; j < keyCount; j++)
            {
                XlsName current = values[j];
                if (position >= InnerList.Count)
                {
                    InnerList.Add(current);
                }
                else
                {
                    InnerList[position] = current;
                }
                int oldIndex = current.Index;
                // An entry whose old index is already placed is written into the slot but does not
                // advance position, so the next entry overwrites it.
                if (!placed[oldIndex])
                {
                    indexMap[oldIndex] = position;
                    placed[oldIndex] = true;
                    position++;
                }
            }
        }
        return indexMap;
    }

    /// <summary>
    /// Keys each match by the name of the sheet it belongs to. Because SortedList.Add throws on a
    /// repeated key, two entries under the same sheet name would raise an ArgumentException.
    /// </summary>
    private SortedList<string, XlsName> CollectNamesByKey(XlsName name, string globalKey)
    {
        if (name == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        SortedList<string, XlsName> result = new SortedList<string, XlsName>();
        string nameText = name.Name;
        IWorksheets worksheets = workbook.Worksheets;
        int sheetIndex = name.Record.GetSheetIndex();
        IWorksheet ownWorksheet = name.Worksheet;
        int count = worksheets.Count;
        for (int i = 0; i < count; i++)
        {
            IWorksheet worksheet = worksheets[i];
            if (ownWorksheet == worksheet)
            {
                continue;
            }
            AddNameFrom(result, (worksheet as XlsWorksheet).Names, nameText, worksheet.Name);
        }
        // A non-zero sheet index means the name is sheet-scoped, so the workbook-level copy goes
        // under globalKey and this name goes under its own sheet's name. With zero, this name
        // itself takes globalKey.
        if (sheetIndex != 0)
        {
            AddNameFrom(result, workbook.Names, nameText, globalKey);
            globalKey = ownWorksheet.Name;
        }
        result.Add(globalKey, name);
        return result;
    }

    private void AddNameFrom(SortedList<string, XlsName> result, INameRanges names, string name, string key)
    {
        if (result == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        if (names == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        if (name == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        if (name.Length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 10));
        }
        // Uses the string indexer, so a match is found only if the target collection indexes that
        // name.
        XlsName xlsName = (XlsName)names[name];
        if (xlsName != null)
        {
            result.Add(key, xlsName);
        }
    }

    private void UpdateWorkbookIndexes(int[] indexMap)
    {
        if (indexMap == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        workbook.UpdateNamedRangeIndexes(indexMap);
    }

    private void ReindexNames()
    {
        int count = GetItemCount();
        for (int i = 0; i < count; i++)
        {
            XlsName xlsName = (XlsName)InnerList[i];
            // The extra false argument separates this renumbering from the single-argument
            // SetIndex used elsewhere.
            xlsName.SetIndex(i, false);
        }
    }

    public void RefreshEntries()
    {
        int count = GetItemCount();
        for (int i = 0; i < count; i++)
        {
            BiffRecord record = (BiffRecord)(object)this[i];
            record.__n5feceb66ffc86f38d952786c();
        }
    }

    /// <summary>
    /// Builds a Name record flagged as procedure, function and VB procedure, appends it, and
    /// returns the list position it received.
    /// </summary>
    public int CreateNamedRangeIndex(string name)
    {
        NameRecord3 record = (NameRecord3)(object)BiffRecordFactory.CreateRecord(TBIFFRecord.Name);
        record.SetIsProcedure(true);
        record.SetIsFunction(true);
        record.SetIsVbProcedure(true);
        record.SetName(name);
        INamedRange namedRange = AddNameRecord(record);
        return namedRange.Index;
    }

    internal NameRecord3 GetRecordAt(int index)
    {
        if (index < 0 || index >= GetItemCount())
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 4));
        }
        XlsName xlsName = (XlsName)this[index];
        return xlsName.Record;
    }

    /// <summary>
    /// Copies a name from another workbook. The cloned record has its references remapped through
    /// the two maps, and every sheet reference is pointed at this workbook's reference for the
    /// target worksheet.
    /// </summary>
    public INamedRange ImportNamedRange(INamedRange namedRange, IWorksheet worksheet, Dictionary<int, int> sheetIndexMap, IDictionary nameIndexMap)
    {
        if (namedRange == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        if (worksheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        string name = namedRange.Name;
        INamedRange result = null;
        int referenceIndex = workbook.AddSheetReference(worksheet);
        XlsName xlsName = (XlsName)namedRange;
        NameRecord3 record = xlsName.Record.Clone() as NameRecord3;
        XlsWorkbook sourceWorkbook = xlsName.Workbook;
        NamedRangeCollection.UpdateRecordReferences(record, sourceWorkbook, nameIndexMap, sheetIndexMap, workbook);
        SetSheetReference(record, referenceIndex);
        // If the text is already an indexed name at this level, the copy becomes sheet-scoped
        // instead. For example, a target worksheet with Index 2 gets sheet index 3, since 0 is the
        // value CollectNamesByKey treats as not sheet-scoped.
        if (!Contains(name))
        {
            result = AddNameRecord(record);
        }
        else
        {
            record.SetSheetIndex((ushort)(worksheet.Index + 1));
            NamedRangeCollection names = (NamedRangeCollection)(object)((XlsWorksheet)worksheet).Names;
            result = names.AddRecord(record, false);
        }
        return result;
    }

    private void SetSheetReference(NameRecord3 record, int referenceIndex)
    {
        if (record == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        Ptg[] tokens = record.GetFormula();
        for (int i = 0; i < tokens.Length; i++)
        {
            SheetRefToken sheetRef = tokens[i] as SheetRefToken;
            if (sheetRef != null)
            {
                sheetRef.__n4a44dc15364204a80fe80e90((ushort)referenceIndex);
            }
        }
    }

    public override object __n5feceb66ffc86f38d952786c(object parent)
    {
        if (parent == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        // The pending flag is copied across so a clone made before a rebuild still reorders before
        // it is serialized.
        NameRangeCollection clone = (NameRangeCollection)base.Clone(parent);
        clone.isPendingUpdate = isPendingUpdate;
        return clone;
    }

    protected override void OnInsertComplete(int index, INamedRange value)
    {
        XlsName xlsName = (XlsName)value;
        base.OnInsertComplete(index, value);
        // Built-in, extern and local names are kept out of the lookup, which is why the duplicate
        // check in INameRanges.Add and Contains ignore them. A repeated name replaces the earlier
        // dictionary entry.
        if (!xlsName.IsBuiltIn && !xlsName.IsExternName && !xlsName.IsLocal)
        {
            namesByName[xlsName.Name] = xlsName;
        }
    }

    public void ConvertFullRowColumnNames(ExcelVersion version)
    {
        int count = GetItemCount();
        for (int i = 0; i < count; i++)
        {
            XlsName xlsName = (XlsName)this[i];
            xlsName.ConvertFullRowColumnName(version);
        }
    }

    public bool IsPendingUpdate()
    {
        return isPendingUpdate;
    }

    /// <summary>
    /// Ignored while the workbook is loading, so loading cannot schedule a rebuild; the flag keeps
    /// whatever value it had before.
    /// </summary>
    public void SetPendingUpdate(bool value)
    {
        if (!workbook.Loading)
        {
            isPendingUpdate = value;
        }
    }

    public bool IsIndexingEnabled()
    {
        return isIndexingEnabled;
    }

    /// <summary>
    /// Like SetPendingUpdate, this has no effect during loading.
    /// </summary>
    public void SetIndexingEnabled(bool value)
    {
        if (!workbook.Loading)
        {
            isIndexingEnabled = value;
        }
    }

    private void FindWorkbook()
    {
        workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (workbook == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
    }

    /// <summary>
    /// Index is 1-based and checked against the sheet's maximum row or column count before being
    /// made 0-based. For example, InsertRows(5, "Sheet1", 2) shifts from 0-based row 4 by two rows.
    /// The range check runs before the count == 0 early return, so a zero count with a bad index
    /// still throws.
    /// </summary>
    private void UpdateNameReferences(string sheetName, int index, bool isInsert, bool isRow, int count)
    {
        int maxIndex = isRow ? workbook.MaxRowCount : workbook.MaxColumnCount;
        if (index < 1 || index > maxIndex)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 14));
        }
        if (sheetName == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        if (sheetName.Length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 14));
        }
        List<INamedRange> names = InnerList;
        int nameCount = names.Count;
        if (count == 0)
        {
            return;
        }
        SetPendingUpdate(true);
        index--;
        for (int i = 0; i < nameCount; i++)
        {
            XlsName xlsName = (XlsName)names[i];
            NameRecord3 record = xlsName.Record;
            Ptg[] tokens = record.GetFormula();
            if (tokens == null)
            {
                continue;
            }
            for (int j = 0; j < tokens.Length; j++)
            {
                IFormulaProvider token = tokens[j] as IFormulaProvider;
                if (token == null)
                {
                    continue;
                }
                SheetRefToken sheetRef = token as SheetRefToken;
                // References into external workbooks are left untouched, since their sheet names
                // are not this workbook's sheets.
                if (sheetRef != null && workbook.IsExternalReference(sheetRef.__n19581e27de7ced00ff1ce50b()))
                {
                    continue;
                }
                Ptg updated = GetUpdatedToken(token, sheetName, index, isInsert, isRow, count, xlsName.Worksheet);
                // A null result means the shifted range could not be produced, so the token is
                // replaced by its WrapAsFormula form instead.
                if (updated == null)
                {
                    updated = token.WrapAsFormula();
                }
                tokens[j] = updated;
            }
            // Written back for every name with a formula, whether or not any token changed, and
            // this sets the pending flag for all names.
            record.SetFormula(tokens);
        }
    }

    /// <summary>
    /// Returns the token unchanged when it resolves to no range or to a range on another sheet.
    /// Otherwise it converts the token's bounds to a cell range and shifts it with njg for rows or
    /// njb for columns.
    /// </summary>
    private Ptg GetUpdatedToken(IFormulaProvider token, string sheetName, int index, bool isInsert, bool isRow, int count, IWorksheet worksheet)
    {
        if (token == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        Ptg result = (Ptg)(object)token;
        IXLSRange range = ((IRangeResolver)token).__n5feceb66ffc86f38d952786c(workbook, worksheet);
        if (range == null || range.Worksheet.Name != sheetName)
        {
            return result;
        }
        Rectangle bounds = ((IBoundsSource)token).__n5feceb66ffc86f38d952786c();
        MergeCellsRecord.CellRange2 cellRange = new MergeCellsRecord.CellRange2(bounds.Top, bounds.Bottom, bounds.Left, bounds.Right);
        MergeCellsRecord.CellRange2 updatedRange;
        if (isRow)
        {
            updatedRange = MergeCellCollection.njg(cellRange, index, isInsert, count, workbook);
        }
        else
        {
            updatedRange = MergeCellCollection.njb(cellRange, index, isInsert, count, workbook);
        }
        if (updatedRange == null)
        {
            return null;
        }
        return token.__n5feceb66ffc86f38d952786c(updatedRange.ToRectangle());
    }

    internal void ApplyFormulaFlags(bool[] flags)
    {
        List<INamedRange> names = InnerList;
        int count = GetItemCount();
        for (int i = 0; i < count; i++)
        {
            XlsName xlsName = (XlsName)names[i];
            NameRecord3 record = xlsName.Record;
            Ptg[] tokens = record.GetFormula();
            FormulaUtil.cmz(tokens, flags);
        }
    }

    /// <summary>
    /// Writes the formula back only when FormulaUtil.cmz returns true, so records it does not
    /// change keep their token array.
    /// </summary>
    internal void RemapFormulaIndexes(int[] indexMap)
    {
        List<INamedRange> names = InnerList;
        int count = GetItemCount();
        for (int i = 0; i < count; i++)
        {
            XlsName xlsName = (XlsName)names[i];
            NameRecord3 record = xlsName.Record;
            Ptg[] tokens = record.GetFormula();
            if (FormulaUtil.cmz(tokens, indexMap))
            {
                record.SetFormula(tokens);
            }
        }
    }

    private int CountReferencedRanges()
    {
        int count = 0;
        foreach (INamedRange namedRange in List)
        {
            if (namedRange.RefersToRange != null)
            {
                count++;
            }
        }
        return count;
    }
}
