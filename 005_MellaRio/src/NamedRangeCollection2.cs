/*
 * Keeps a workbook's named ranges in list order, plus a name-to-object dictionary that holds only
 * names that are not built-in, not local and not extern. New names take the current count as their
 * index. Removals shift later names down and pass an old-to-new index map to the workbook.
 * RebuildIndexes runs only while the dirty flag is set: it regroups each name with same-named
 * names from the worksheet collections, sends the resulting position map to the workbook and
 * renumbers every name. The row and column shift methods rewrite the reference tokens in each
 * name's formula, and a reference that cannot be shifted becomes an error token.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class NamedRangeCollection2 : CollectionExtended<INamedRange>, INameRanges, ICloneParent
{
    /// <summary>
    /// Set in the constructor from the nearest XlsWorkbook ancestor; construction throws when there
    /// is none.
    /// </summary>
    private XlsWorkbook workbook;
    /// <summary>
    /// Set by adds, removals and row or column shifts, and cleared by RebuildIndexes; writes
    /// through the property are ignored while the workbook is loading.
    /// </summary>
    private bool indexDirty;
    /// <summary>
    /// Filled only by OnInsertComplete, so built-in, local and extern names never appear here; the
    /// string indexer, Contains, Remove and the duplicate check read only this dictionary.
    /// </summary>
    private Dictionary<string, INamedRange> namesByName = new Dictionary<string, INamedRange>();
    private bool reindexEnabled = true;

    internal NamedRangeCollection2(CollectionOwner parent, object data) : base(parent, data)
    {
        FindWorkbook();
    }

    public INamedRange this[int index]
    {
        get
        {
            if (index < 0 || index >= List.Count)
            {
                throw new ArgumentOutOfRangeException(string.Format("Index {0} is out of range, the collection holds {1} names.", index, List.Count));
            }

            return List[index];
        }
    }

    INamedRange INameRanges.this[string name]
    {
        get
        {
            INamedRange rangeName;
            // A missing name leaves rangeName null, so unknown names yield null instead of
            // throwing.
            namesByName.TryGetValue(name, out rangeName);
            return rangeName;
        }
    }

    /// <summary>
    /// Scans the list rather than the dictionary, so it also finds built-in, local and extern
    /// names; the first match in list order wins.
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
            // A workbook-level collection has no owning worksheet.
            return null;
        }
    }

    int INameRanges.Count
    {
        get
        {
            // Counts only names whose RefersToRange is non-null, so this can be smaller than
            // ItemCount, which counts every entry.
            return CountReferringNames();
        }
    }

    public int ItemCount
    {
        get
        {
            return List.Count;
        }
    }

    public INamedRange Add(string name)
    {
        if (name == null)
        {
            throw new ArgumentNullException("rangeName");
        }

        if (name.Length == 0)
        {
            throw new ArgumentException("Name must not be an empty string.");
        }

        // List.Count is the position the new name will occupy.
        XlsName newName = new XlsName(ReservedHandle, workbook, name, List.Count);
        ((INameRanges)this).Add(newName);

        return newName;
    }

    protected override void OnClearComplete()
    {
        // Keeps the dictionary from holding names that are no longer in the list.
        namesByName.Clear();
    }

    public INamedRange Add(string name, IXLSRange range)
    {
        if (name == null)
        {
            throw new ArgumentNullException("rangeName");
        }

        if (range == null)
        {
            throw new ArgumentNullException("range");
        }

        if (name.Length == 0)
        {
            throw new ArgumentException("Name must not be an empty string.");
        }

        XlsName newName = new XlsName(ReservedHandle, this, name, range, List.Count, true);
        ((INameRanges)this).Add(newName);

        return newName;
    }

    INamedRange INameRanges.Add(INamedRange namedRange)
    {
        // Expects an XlsName; the result of the cast is used directly.
        XlsName name = namedRange as XlsName;
        bool isExtern = name.IsExternName;

        // The duplicate check is skipped for extern and local names and during loading, so a
        // loaded file can hold repeated names; only global names are compared.
        if (!isExtern && !workbook.Loading && !name.IsLocal && namesByName.ContainsKey(namedRange.Name))
        {
            throw new ArgumentException("Name already exists in the collection");
        }

        InsertNamedRange(namedRange);
        IndexDirty = true;

        return namedRange;
    }

    public void Remove(string name)
    {
        INamedRange range = null;

        if (namesByName.TryGetValue(name, out range))
        {
            // Uses the name's Index as its list position, so Index must match the position; names
            // absent from the dictionary are silently ignored.
            RemoveNameAt(range.Index);
        }
    }

    public void RemoveNameAt(int index)
    {
        // Valid positions run from 0 to ItemCount - 1.
        if (index < 0 || index > ItemCount - 1)
        {
            throw new ArgumentOutOfRangeException("index", "Index cannot be less than zero or greater or equals number of names.");
        }

        if (ReindexEnabled)
        {
            INamedRange removedName = this[index];
            namesByName.Remove(removedName.Name);
            ReindexEnabled = true;
        }

        IList<INamedRange> records = List;
        records.RemoveAt(index);
        IndexDirty = true;

        // Maps each shifted name's old Index to its new position. Removing position 2 from five
        // names moves old indexes 3 and 4 to positions 2 and 3, giving {3→2, 4→3}.
        Dictionary<int, int> map = new Dictionary<int, int>();
        for (int i = index, len = records.Count; i < len; i++)
        {
            XlsName name = (XlsName)records[i];
            map.Add(name.Index, i);
            name.SetIndex(i);
        }

        workbook.UpdateNamedRangeIndexes(map);
    }

    public void RemoveIndexes(int[] indexes)
    {
        // The copy is sorted so that removal can run from the highest index down, which keeps the
        // positions still pending unchanged; [3, 1] removes 3 first, then 1.
        List<int> list = new List<int>(indexes);

        list.Sort();

        int length = List.Count;
        for (int i = list.Count - 1; i >= 0; i--)
        {
            int index = list[i];
            // Bounds are checked against the length before any removal.
            if (index < 0 || index >= length)
            {
                throw new ArgumentOutOfRangeException("indexes");
            }

            INamedRange name = List[index];
            namesByName.Remove(name.Name);

            // The base RemoveAt is used, so renumbering happens once, after the loop.
            RemoveAt(index);
            IndexDirty = true;
        }

        Dictionary<int, int> map = new Dictionary<int, int>();
        // Renumbering starts at the smallest removed index. Removing [1, 3] from five names leaves
        // old indexes 0, 2 and 4, and the map becomes {2→1, 4→2}.
        int fromIndex = list[0];
        int untilIndex = ItemCount;
        for (int i = fromIndex; i < untilIndex; i++)
        {
            XlsName name = (XlsName)List[i];
            map.Add(name.Index, i);
            name.SetIndex(i);
        }

        workbook.UpdateNamedRangeIndexes(map);
    }

    public bool Contains(string name)
    {
        return (namesByName.ContainsKey(name));
    }

    /// <summary>
    /// These wrappers differ only in the flags they pass to AddReferenceIndex: this one passes
    /// isInsert false and isRow true.
    /// </summary>
    public void DefineNameAt(int index, int count, string sheetName)
    {
        AddReferenceIndex(sheetName, index, false, true, count);
    }

    public void AddLocal(int index, string sheetName)
    {
        // Passes isInsert true and isRow true with a count of 1.
        AddReferenceIndex(sheetName, index, true, true, 1);
    }

    public void AddLocal(int index, string sheetName, int count)
    {
        AddReferenceIndex(sheetName, index, true, true, count);
    }

    public void AddNotUpdateFormulas(int index, int count, string sheetName)
    {
        // Passes isInsert false and isRow false, so columns are shifted.
        AddReferenceIndex(sheetName, index, false, false, count);
    }

    public void DefineNameLocal(int index, string sheetName)
    {
        DefineNameNoRefresh(index, sheetName, 1);
    }

    public void DefineNameNoRefresh(int index, string sheetName, int count)
    {
        // Passes isInsert true and isRow false; DefineNameLocal calls it with a count of 1.
        AddReferenceIndex(sheetName, index, true, false, count);
    }

    internal INamedRange CreateName(NameRecord2 record)
    {
        if (record == null)
            throw new ArgumentNullException("record");

        // SetRecord runs only after the name has been inserted, indexed and checked for
        // duplicates.
        XlsName name = new XlsName(ReservedHandle, this, record.Name, List.Count);

        ((INameRanges)this).Add(name);
        name.SetRecord(record);

        return name;
    }

    internal void CreateName(NameRecord2[] records)
    {
        if (records == null)
            throw new ArgumentNullException("records");

        for (int i = 0, len = records.Length; i < len; i++)
            CreateName(records[i]);
    }

    public void ParseNames(RecordArrayList records)
    {
        // An empty collection returns before the null check, so null records are accepted in that
        // case.
        if (ItemCount == 0)
            return;

        if (records == null)
            throw new ArgumentNullException("lstRecords");

        // Regrouping happens first, so each name parses its record at its final position.
        RebuildIndexes();

        for (int i = 0, len = ItemCount; i < len; i++)
        {
            XlsName name = (XlsName)InnerList[i];
            name.ParseRecord(records);
        }
    }

    public void InsertNamedRange(INamedRange namedRange)
    {
        Add(namedRange, true);
    }

    public void Add(INamedRange namedRange, bool addToList)
    {
        ((XlsName)namedRange).SetIndex(ItemCount);

        if (addToList)
        {
            // true goes through the collection's base Add; false appends straight to InnerList and
            // skips that path.
            base.Add(namedRange);
        }
        else
        {
            InnerList.Add(namedRange);
        }

        IndexDirty = true;
    }

    /// <summary>
    /// The order matters: UpdateNames reads each name's old Index to build the map, so
    /// RecalcIndexes may overwrite those indexes only after the map has been sent to the workbook.
    /// </summary>
    internal void RebuildIndexes()
    {
        if (indexDirty)
        {
            SortedList<string, object> worksheetNames = GetWorksheetNames();
            int[] tempIndexes = UpdateNames(worksheetNames);
            UpdateNamedRangeIndexes(tempIndexes);
            RecalcIndexes();
            IndexDirty = false;
        }
    }

    private SortedList<string, object> GetWorksheetNames()
    {
        IWorksheets worksheets = workbook.Worksheets;
        int count = worksheets.Count;
        // SortedList orders the sheet names by key and throws on a duplicate key; the values are
        // unused.
        SortedList<string, object> sortedList = new SortedList<string, object>(count);

        for (int i = 0; i < count; i++)
        {
            sortedList.Add(worksheets[i].Name, null);
        }

        return sortedList;
    }

    private int[] UpdateNames(SortedList<string, object> worksheetNames)
    {
        if (worksheetNames == null)
        {
            throw new ArgumentNullException("worksheetNames");
        }

        int namesCount = ItemCount;
        // A snapshot of the original order, so overwriting InnerList positions does not change
        // which name is visited at step i.
        List<INamedRange> slrTempNames = new List<INamedRange>(InnerList);
        int[] tempIndexMap = new int[namesCount];
        int tempPosition = 0;
        // Marks old indexes that have already been given a new position.
        bool[] tempMapMarker = new bool[namesCount];

        // The alphabetically last sheet name plus "!" serves as the sort key for a name's
        // workbook-level entry; as a key it sorts after the sheet names.
        string tempLastNameScope = worksheetNames.Keys[worksheetNames.Count - 1] + "!";

        for (int i = 0; i < namesCount; i++)
        {
            if (tempMapMarker[i])
            {
                continue;
            }

            XlsName tempName = (XlsName)slrTempNames[i];

            SortedList<string, XlsName> relatedNames = GetScopedNamesList(tempName, tempLastNameScope);

            int tempRelatedNamesCount = relatedNames.Count;
            IList<XlsName> tempScopedNameValues = relatedNames.Values;

            for (int tempNameScopeIndex = 0; tempNameScopeIndex < tempRelatedNamesCount; tempNameScopeIndex++)
            {
                XlsName scopedName = tempScopedNameValues[tempNameScopeIndex];

                // Each group is written at consecutive positions. The position advances only for a
                // name not yet marked, so a name seen again is overwritten by the next write.
                if (tempPosition >= InnerList.Count)
                {
                    InnerList.Add(scopedName);
                }
                else
                {
                    InnerList[tempPosition] = scopedName;
                }

                int tempNameIndex = scopedName.Index;

                if (!tempMapMarker[tempNameIndex])
                {
                    // The result maps old index to new position. When no sheet holds a same-named
                    // local name, every group contains only its source name and the map is the
                    // identity, for example [0, 1, 2].
                    tempIndexMap[tempNameIndex] = tempPosition;
                    tempMapMarker[tempNameIndex] = true;

                    tempPosition++;
                }
            }
        }

        return (tempIndexMap);
    }

    private SortedList<string, XlsName> GetScopedNamesList(XlsName sourceName, string scopeName)
    {
        if (sourceName == null)
        {
            throw new ArgumentNullException("sourceName");
        }

        SortedList<string, XlsName> arrScopedRangeNames = new SortedList<string, XlsName>();
        string tempCurrName = sourceName.Name;
        IWorksheets tempWorksheets = workbook.Worksheets;
        // ExternSheetIndex decides which key the source name receives below: the scope key when it
        // is zero, its own worksheet's name otherwise.
        int tempSourceRecordIndex = sourceName.Record.ExternSheetIndex;
        IWorksheet tempTargetWorksheet = sourceName.Worksheet;

        for (int i = 0, count = tempWorksheets.Count; i < count; i++)
        {
            IWorksheet tempSheet = tempWorksheets[i];

            if (tempTargetWorksheet == tempSheet)
            {
                // The source name's own worksheet is not searched.
                continue;
            }

            AddNameToList(arrScopedRangeNames, (tempSheet as XlsWorksheet).Names, tempCurrName, tempSheet.Name);
        }

        if (tempSourceRecordIndex != 0)
        {
            // For a sheet-scoped source, the same-named workbook entry takes the scope key and the
            // source is keyed by its worksheet's name. SortedList.Add throws if that key is
            // already present.
            AddNameToList(arrScopedRangeNames, workbook.Names, tempCurrName, scopeName);
            scopeName = tempTargetWorksheet.Name;
        }

        arrScopedRangeNames.Add(scopeName, sourceName);

        return arrScopedRangeNames;
    }

    private void AddNameToList(SortedList<string, XlsName> list, INameRanges names, string name, string worksheetName)
    {
        if (list == null)
        {
            throw new ArgumentNullException("list");
        }

        if (names == null)
        {
            throw new ArgumentNullException("names");
        }

        if (name == null)
        {
            throw new ArgumentNullException("name");
        }

        if (name.Length == 0)
        {
            throw new ArgumentException("Name cannot be empty.");
        }

        // The string indexer returns null when the name is absent, and then nothing is added.
        XlsName targetName = (XlsName)names[name];
        if (targetName != null)
        {
            list.Add(worksheetName, targetName);
        }
    }

    private void UpdateNamedRangeIndexes(int[] indexes)
    {
        if (indexes != null)
        {
            workbook.UpdateNamedRangeIndexes(indexes);
        }
        else
        {
            throw new ArgumentNullException("indexes");
        }
    }

    private void RecalcIndexes()
    {
        for (int i = 0; i < ItemCount; i++)
        {
            XlsName tempName = (XlsName)InnerList[i];
            // Every name's Index becomes its current list position.
            tempName.SetIndex(i, false);
        }
    }

    public void RefreshAll()
    {
        for (int namesIndex = 0, namesCount = ItemCount; namesIndex < namesCount; namesIndex++)
        {
            // Each entry must be a NamedRangeBase.
            NamedRangeBase tempName = (NamedRangeBase)this[namesIndex];
            tempName.Refresh();
        }
    }

    public int AddNamedRangeIndex(string name)
    {
        // The new record is a hidden user-defined function name.
        NameRecord2 record = (NameRecord2)RecordFactory2.Create(TBIFFRecord.Name);
        record.IsHiddenName = true;
        record.IsFunction = true;
        record.IsUserFunction = true;
        record.Name = name;

        INamedRange namedRange = CreateName(record);

        // Returns the count before insertion; with four names it returns 4.
        return namedRange.Index;
    }

    internal NameRecord2 GetRecord(int index)
    {
        if (index < 0)
            throw new ArgumentOutOfRangeException("index");

        if (index >= ItemCount)
            throw new ArgumentOutOfRangeException("index");

        // Bounds are checked above before the cast.
        XlsName tempName = (XlsName)this[index];
        return tempName.Record;
    }

    public INamedRange CopyName(INamedRange sourceName, IWorksheet targetWorksheet, Dictionary<int, int> nameIndexes, IDictionary sheetNames)
    {
        if (sourceName == null)
            throw new ArgumentNullException("sourceName");
        if (targetWorksheet == null)
            throw new ArgumentNullException("targetWorksheet");

        string tempName = sourceName.Name;
        INamedRange tempRange = null;

        int tempSheetIndex = workbook.AddSheetReference(targetWorksheet);
        XlsName source = (XlsName)sourceName;
        // The record is cloned so that remapping leaves the source name untouched.
        NameRecord2 tempRecord = source.Record.Clone() as NameRecord2;
        XlsWorkbook tempNameWorkbook = source.Workbook;
        // Rewrites sheet and name references from the source name's workbook into this workbook
        // using the given maps.
        NamedRangeCollection.RemapRecordReferences(tempRecord, tempNameWorkbook, sheetNames, nameIndexes, workbook);
        // Points each reference token at the sheet reference index that AddSheetReference returns
        // for the target.
        UpdateFormulaId(tempRecord, tempSheetIndex);

        // When a global name with that text already exists, the copy becomes local to the target
        // sheet: for sheet index 2, ExternSheetIndex becomes 3 and the record goes into that
        // sheet's collection. Otherwise the copy becomes a new global name here.
        if (Contains(tempName))
        {
            tempRecord.ExternSheetIndex = (ushort)(targetWorksheet.Index + 1);

            NamedRangeCollection tempTargetWorkbookNames = (NamedRangeCollection)((XlsWorksheet)targetWorksheet).Names;
            tempRange = tempTargetWorkbookNames.AddRecordAndRegister(tempRecord, false);
        }
        else
        {
            tempRange = CreateName(tempRecord);
        }

        return tempRange;
    }

    private void UpdateFormulaId(NameRecord2 record, int sheetIndex)
    {
        if (record == null)
            throw new ArgumentNullException("record");

        foreach (var currPtg in record.Data)
        {
            // Only PtgReference tokens are changed; the others keep their ids.
            PtgReference ptgRef = currPtg as PtgReference;
            if (ptgRef != null)
                ptgRef.Newid = (ushort)sheetIndex;
        }
    }

    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException("parent");

        // base.Clone must return a NamedRangeCollection2; the dirty flag is then copied so a
        // pending rebuild still runs on the copy.
        var ret = (NamedRangeCollection2)base.Clone(parent);
        ret.indexDirty = this.indexDirty;
        return ret;
    }

    protected override void OnInsertComplete(int index, INamedRange value)
    {
        XlsName name = (XlsName)value;
        base.OnInsertComplete(index, value);

        if (!name.IsBuiltIn && !name.IsLocal && !name.IsExternName)
        {
            // The indexer assignment replaces an earlier entry with the same text, so the last
            // inserted duplicate is the one found by name.
            namesByName[name.Name] = name;
        }
    }

    public void UpdateSavedFormulaOffset(MellaRio.ExcelVersion version)
    {
        for (int i = 0, count = ItemCount; i < count; i++)
        {
            XlsName name = (XlsName)this[i];
            // Each name converts its own full-row and full-column references for the target
            // version.
            name.ConvertFullRowColumnName(version);
        }
    }

    public bool IndexDirty
    {
        get { return indexDirty; }
        set
        {
            // While the workbook is loading, assignments are dropped and the flag keeps its prior
            // value.
            if (workbook.Loading)
            {
                return;
            }

            indexDirty = value;
        }
    }

    public bool ReindexEnabled
    {
        get { return reindexEnabled; }
        set
        {
            // The same loading guard as IndexDirty.
            if (workbook.Loading)
            {
                return;
            }

            reindexEnabled = value;
        }
    }

    private void FindWorkbook()
    {
        workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

        if (workbook == null)
        {
            throw new ArgumentNullException("WorkbookParent");
        }
    }

    private void AddReferenceIndex(
        string sheetName,
        int index,
        bool isInsert,
        bool isRow,
        int count)
    {
        // index is 1-based and checked against MaxRowCount for rows and MaxColumnCount for
        // columns. It is validated before sheetName is checked.
        int maxCount = workbook.MaxColumnCount;

        if (isRow)
        {
            maxCount = workbook.MaxRowCount;
        }

        if (index < 1 || index > maxCount)
        {
            throw new ArgumentOutOfRangeException("sheetIndex");
        }

        if (sheetName == null)
        {
            throw new ArgumentNullException("name");
        }

        if (sheetName.Length == 0)
        {
            throw new ArgumentException("Name must not be an empty string.");
        }

        List<INamedRange> names = InnerList;
        int length = names.Count;

        // A count of zero returns after validation without marking the collection dirty.
        if (count == 0)
        {
            return;
        }

        IndexDirty = true;
        // Converted to a 0-based index for RangeCalculator.
        index--;

        for (int i = 0; i < length; i++)
        {
            XlsName currTempName = (XlsName)names[i];
            NameRecord2 currRecord = currTempName.Record;
            Ptg[] ptgArr = currRecord.Data;

            if (ptgArr == null)
                continue;

            for (int j = 0, len1 = ptgArr.Length; j < len1; j++)
            {
                FormulaRecord tempPtg = ptgArr[j] as FormulaRecord;
                if (tempPtg == null)
                    continue;

                PtgReference ptgRef = tempPtg as PtgReference;
                // References into external workbooks are left unchanged.
                if (ptgRef != null && workbook.IsExternalReference(ptgRef.ExternSheetIndex))
                    continue;

                // ModifyFormula returns the token unchanged when its range is unresolved or lies
                // on another sheet; null means the shift removed the range.
                Ptg newPtg = ModifyFormula(tempPtg, sheetName, index, isInsert, isRow, count, (IWorksheet)currTempName.Worksheet);
                if (newPtg == null)
                {
                    newPtg = tempPtg.ConvertToError();
                }

                ptgArr[j] = newPtg;
            }

            // The modified token array is written back to the record.
            currRecord.Data = ptgArr;
        }
    }

    private Ptg ModifyFormula(
        FormulaRecord ptg,
        string sheetName,
        int index,
        bool isInsert,
        bool isRow,
        int count,
        IWorksheet worksheet)
    {
        if (ptg == null)
        {
            throw new ArgumentNullException("ptg");
        }

        Ptg newPtg = (Ptg)ptg;
        // The token must also be a FormulaReference and an AreaProvider, because both casts are
        // applied to it.
        IXLSRange range = ((FormulaReference)ptg).GetRange(workbook, worksheet);

        if (range == null || range.Worksheet.Name != sheetName)
        {
            return newPtg;
        }

        // The rectangle is converted to row and column bounds, shifted, then turned back into a
        // moved token.
        Rectangle tempRect = ((AreaProvider)ptg).GetRectangle();
        RangeFactory.RangeBounds bounds = new RangeFactory.RangeBounds(tempRect.Top, tempRect.Bottom, tempRect.Left, tempRect.Right);
        RangeFactory.RangeBounds newBounds;

        if (isRow)
            newBounds = RangeCalculator.ShiftRows(bounds, index, isInsert, count, (IWorkbook)workbook);
        else
            newBounds = RangeCalculator.ShiftColumns(bounds, index, isInsert, count, (IWorkbook)workbook);

        if (newBounds == null)
        {
            return null;
        }

        return ptg.CreateMoved(newBounds.GetRectangle());
    }

    internal void MarkUsedNames(bool[] usedNames)
    {
        List<INamedRange> names = InnerList;
        for (int namesIndex = 0, namesCount = ItemCount; namesIndex < namesCount; namesIndex++)
        {
            XlsName tempName = (XlsName)names[namesIndex];
            NameRecord2 tempRecord = tempName.Record;
            Ptg[] tempPtg = tempRecord.Data;
            // Each name's tokens are passed with usedNames to FormulaUtil.UpdateNameIndexes; the
            // data is not reassigned here.
            FormulaUtil.UpdateNameIndexes(tempPtg, usedNames);
        }
    }

    internal void RemapFormulaIndexes(int[] indexes)
    {
        List<INamedRange> names = InnerList;
        for (int namesIndex = 0, namesCount = ItemCount; namesIndex < namesCount; namesIndex++)
        {
            XlsName tempName = (XlsName)names[namesIndex];
            NameRecord2 tempRecord = tempName.Record;
            Ptg[] tempPtg = tempRecord.Data;
            // The data is reassigned only when the helper reports a change.
            if (FormulaUtil.UpdateNameIndexes(tempPtg, indexes))
            {
                tempRecord.Data = tempPtg;
            }
        }
    }

    private int CountReferringNames()
    {
        int count = 0;

        foreach (INamedRange name in List)
        {
            // Names without a resolved range are not counted.
            if (name.RefersToRange != null)
            {
                count++;
            }
        }

        return count;
    }
}
