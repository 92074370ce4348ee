/*
 * Keeps an ordered list of NameRecord entries alongside a by-name lookup and a keyed set of
 * reserved handles. New entries arrive through AddName or AddRecord. Outside workbook loading, a
 * repeated name throws; during loading it reserves a handle instead of being added. The OnInserted
 * and OnRemoved handlers keep the name lookup in step and renumber later records, so each record's
 * NameIndex matches its list position. CheckParent must run before AddRecord, because adding reads
 * the workbook through the cached XlsExternWorkbook.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ExpressionState : CollectionExtended<NameRecord>, ICloneParent
{
    #region Collection members

    new public NameRecord this[int index]
    {
        get
        {
            if (index >= Count)
                throw new ArgumentOutOfRangeException("index", "Collection index is out of range");
            if (index < 0)
                throw new ArgumentOutOfRangeException("index", "Collection index is out of range");
            {
                return List[index];
            }
        }
    }

    new public NameRecord this[string name]
    {
        get
        {
            // The position comes from the stored record's NameIndex, which OnRemoved keeps equal
            // to list order; an unknown name gives -1 and so null.
            int index = IndexOfName(name);

            if (index < 0)
                return null;
            if (index > Count)
                return null;

            return List[index];
        }
    }

    public XlsExternWorkbook ExternWorkbook
    {
        get { return externWorkbook; }
    }

    #endregion

    #region Methods

    private void CheckParent()
    {
        // Caches the nearest XlsExternWorkbook ancestor; AddRecord reads its Workbook, so this has
        // to run first.
        externWorkbook = FindParent(typeof(XlsExternWorkbook)) as XlsExternWorkbook;

        if (externWorkbook == null)
        {
            throw new ArgumentNullException("Workbook object cannot be found");
        }
    }

    internal int AddRecord(ExternNameEntry name)
    {
        if (name == null)
            throw new ArgumentNullException("name");

        XlsWorkbook book = externWorkbook.Workbook;
        int nHandle = 0;

        // Entries that need a data array skip this check and never enter the name lookup. While
        // loading, a repeated name takes the next handle instead: with 3 records and 1 reserved
        // handle the new handle is 4, and -1 tells the caller nothing was added.
        if (!name.NeedDataArray && ContainsName(name.Value))
        {
            if (!book.Loading)
                throw new ApplicationException("Name already exists.");

            // Duplicated name was created or defined NAME should't be added.
            nHandle = List.Count + reservedHandles.Count;
            reservedHandles.Add(nHandle, null);

            book.HasDuplicatedNames = true;
            return -1;
        }

        // The record's index is the current list count, which is exactly the position base.Add
        // places it at.
        NameRecord record = new NameRecord(ReservedHandle, this, name, List.Count);

        base.Add(record);
        return Count - 1;
    }

    /// <summary>
    /// Direct add name without any commonality step
    /// </summary>
    public int AddName(string externName)
    {
        if (externName == null)
            throw new ArgumentNullException("externName");

        if (externName.Length == 0)
            throw new ArgumentException("externName");
        ExternNameEntry xlsName = (ExternNameEntry)RecordFactory2.GetRecord(TBIFFRecord.ExternName);
        xlsName.Value = externName;

        int index = AddRecord(xlsName);
        return index;
    }

    public bool ContainsName(string externName)
    {
        return entriesByName.ContainsKey(externName);
    }

    /// <summary>
    /// Processes all names in this workbook.
    /// </summary>
    /// <param name="recordList">Already preprocessed record list.</param>
    public void LoadRecords(RecordArrayList recordList)
    {
        if (recordList == null)
            throw new ArgumentNullException("recordList");

        int begin = 0, end = Count;

        // end is captured before the loop, so records added while processing are not visited.
        for (; begin < end; begin++)
        {
            this[begin].ProcessRecords(recordList);
        }
    }

    public int IndexOfName(string name)
    {
        if (!entriesByName.ContainsKey(name))
            return -1;

        NameRecord record = entriesByName[name];
        return record.NameIndex;
    }

    /// <param name="index">NAME index, not through all names.</param>
    public int HandleToIndex(int index)
    {
        int position = reservedHandles.IndexOfKey(index);

        if (position == -1)
            return index;

        // A handle that is not reserved is returned unchanged. For a reserved handle the result is
        // the handle minus its position among reserved keys minus one: with reserved keys 2 and 5,
        // handle 5 sits at position 1 and maps to 3.
        return index - position - 1;
    }

    private int AddInternal(NameRecord record)
    {
        base.Add(record);
        return Count - 1;
    }

    private void OnRemoved(object sender, CollectionChangeEventArgs<NameRecord> args)
    {
        // Renumbers every record from the removed position onward, so NameIndex keeps matching
        // list order for the string indexer.
        for (int i = args.Index, len = Count; i < len; i++)
        {
            this[i].UpdateIndex(i);
        }

        NameRecord record = args.Value;

        if (!record.Entry.NeedDataArray)
        {
            entriesByName.Remove(record.Name);
        }
    }

    private void OnInserted(object sender, CollectionChangeEventArgs<NameRecord> args)
    {
        NameRecord record = args.Value;

        if (!record.Entry.NeedDataArray)
        {
            entriesByName.Add(record.Name, record);
        }
    }

    #endregion

    #region Override methods        

    public override object Clone(object parent)
    {
        ExpressionState book = (ExpressionState)base.Clone(parent);

        IList<int> keys = reservedHandles.Keys;

        for (int i = 0, len = reservedHandles.Count; i < len; i++)
        {
            int nIndex = keys[i];
            reservedHandles.Add(nIndex, null);
        }

        return book;
    }

    #endregion
}
