/*
 * Keeps the external names of one external workbook as a list of ExternNameEntry objects, with a
 * name-to-entry dictionary for lookups. The Inserted and Removed handlers are the only code that
 * changes the dictionary, and they skip records whose NeedDataArray is true. New names go through
 * AddExternNameRecord. While the workbook is loading, that method drops a repeated name but keeps
 * its would-be position in reservedIndexes, which MapIndex reads later.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ExternNameCollection : CollectionExtended<ExternNameEntry>, ICloneParent
{
    #region Constructor

    internal ExternNameCollection(AppContext appContext, object parent):
        base(appContext, parent)
    {
        nameLookup = new Dictionary<string, ExternNameEntry>();
        reservedIndexes = new SortedList<int, object>();

        InitHashTable();

        Removed += new CollectionExtended<ExternNameEntry>.al(this.OnRemoved);
        Inserted += new CollectionExtended<ExternNameEntry>.al(this.OnInserted);
    }
    #endregion

    #region Private methods
    private void InitHashTable()
    {
        // The owning XlsExternWorkbook comes from FindParent; if there is none, construction fails
        // with ArgumentNullException.
        parentWorkbook = FindParent(typeof(XlsExternWorkbook)) as XlsExternWorkbook;

        if (parentWorkbook == null)
            throw new ArgumentNullException("Wrong parent (\"SupbookRecordContainer\") for ExternRecordContainer");
    }

    #region Indexers

    public ExternNameEntry this[int index]
    {
        get
        {
            if (index < 0 || index > Count)
                throw new ArgumentOutOfRangeException("index", "ExternTable.this[int]|index");

            return this.List[index];
        }
    }

    public ExternNameEntry this[string name]
    {
        get
        {
            // IndexOfName gives -1 for an unknown name, so this getter returns null instead of
            // throwing.
            int iRmaxIndex = IndexOfName(name);

            if (iRmaxIndex >= 0 && iRmaxIndex <= Count)
                return List[iRmaxIndex];

            return null;
        }
    }

    public XlsExternWorkbook GetExternWorkbook()
    {
        return parentWorkbook;
    }

    #endregion

    #region Index
    internal int AddExternNameRecord(ExternNameRecord value)
    {
        if (value == null)
            throw new ArgumentNullException("value");

        XlsWorkbook workbook = parentWorkbook.Workbook;

        // Проверка на наличие дубликата
        if (!value.NeedDataArray && ContainsName(value.Name()))
        {
            // Outside loading, a repeated name is rejected. During loading, the key counts both
            // stored records and earlier skipped ones, so it equals the record's position in read
            // order. For example, with A, B, A read in that order, the second A gets key 2 + 0 = 2
            // and the method returns -1.
            if (!workbook.Loading)
                throw new ApplicationException("value");

            int rec = List.Count + reservedIndexes.Count;
            reservedIndexes.Add(rec, null);

            // Обозначаем, что есть повторяющиеся имена.
            workbook.HasDuplicatedNames = true;
            return -1;
        }

        ExternNameEntry record = new ExternNameEntry(ReservedHandle, this, value, List.Count);
        base.Add(record);

        return Count - 1;
    }

    public int AddExternName(string value)
    {
        if (value == null)
            throw new ArgumentNullException("value");
        if (value.Length == 0)
            throw new ArgumentException("value");

        ExternNameRecord a = (ExternNameRecord)RecordFactory2.ngu(TBIFFRecord.ExternName);
        a.SetName(value);

        int index = AddExternNameRecord(a);
        return index;
    }

    public bool ContainsName(string name)
    {
        return nameLookup.ContainsKey(name);
    }

    public void AttachRecords(RecordArrayList records)
    {
        if (records == null)
            throw new ArgumentNullException("records");

        int iL = default(int), iCount = default(int);
        for (iL = 0, iCount = Count; iL < iCount; ++iL)
        {
            this[iL].eym(records);
        }
    }
    
    /// <summary>
    /// Returns the index stored in the entry itself via eyn, not a search of the list. Names of
    /// NeedDataArray records never enter the lookup, so they give -1.
    /// </summary>
    public int IndexOfName(string name)
    {
        if (nameLookup.ContainsKey(name))
        {
            ExternNameEntry hash = nameLookup[name];
            return hash.eyn();
        }

        return -1;
    }

    /// <summary>
    /// A value that is a reserved key is lowered by its rank among the reserved keys plus one, and
    /// any other value comes back unchanged. With reserved keys {2, 5}, MapIndex(5) finds rank 1
    /// and returns 5 - 1 - 1 = 3, while MapIndex(4) returns 4.
    /// </summary>
    public int MapIndex(int RmoxIndex)
    {
        int nPos = reservedIndexes.IndexOfKey(RmoxIndex);
        return nPos != -1 ? RmoxIndex - nPos - 1 : RmoxIndex;
    }
    #endregion

    #endregion
    #region ICloneParent Members

    public override object Clone(Object parent)
    {
        ExternNameCollection retval = (ExternNameCollection)base.Clone(parent);
        IList<int> keys = reservedIndexes.Keys;
        for (int i = 0, count = reservedIndexes.Count; i < count; i++)
        {
            int key = keys[i];
            // Keys already in the copy are skipped because SortedList.Add throws on a duplicate
            // key.
            if (!retval.reservedIndexes.ContainsKey(key))
                retval.reservedIndexes.Add(key, null);
        }

        return retval;
    }
    #endregion

    #region Events
    private int AddToList(ExternNameEntry value)
    {
        base.Add(value);
        return Count - 1;
    }
    private void OnRemoved(object sender, CollectionChangeEventArgs<ExternNameEntry> e)
    {
        int nIndex = e.Index;
        int nCount = this.Count;
        // After a removal, every entry from the removed position to the end has shifted, and each
        // is passed its current position through eym.
        while (nIndex < nCount)
        {
            this[nIndex].eym(nIndex);
            nIndex++;
        }

        ExternNameEntry hash = e.Value;
        if (!hash.eyq().NeedDataArray)
            nameLookup.Remove(hash.eyo());
    }
    private void OnInserted(object sender, CollectionChangeEventArgs<ExternNameEntry> e)
    {
        ExternNameEntry hash;

        hash = e.Value;
        // Dictionary.Add throws on a repeated key, so AddExternNameRecord checks ContainsName
        // first.
        if (!hash.eyq().NeedDataArray)
            nameLookup.Add(hash.eyo(), hash);
    }

    #endregion
}
