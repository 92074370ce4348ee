/*
 * Holds the external links of an external workbook in a list and keeps a name map in step with it
 * through the insert and remove handlers, so lookups by name and by position agree. New entries go
 * through AddLink. It rejects a name that is already present, except while the owning workbook is
 * loading; then it reserves an index slot, flags the workbook, and returns -1. Entries whose
 * NeedDataArray is set are left out of the name map and can be reached only by position. The
 * parent workbook must be resolved before AddLink runs, because AddLink reads its Workbook.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;

internal partial class ExternWorkbookCollection : MellaRio.Core.Spreadsheet.Collections.CollectionExtended<ExternLink>, MellaRio.Core.ICloneParent
{
    #region Indexers

    public ExternLink this[int A_0]
    {
        get
        {
            // Valid positions are 0 to Count-1; anything else throws instead of returning null.
            if (A_0 < 0 || A_0 >= Count)
            {
                throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
            }

            return List[A_0];
        }
    }

    public ExternLink this[string A_0]
    {
        get
        {
            int _index = IndexOfName(A_0);
            // An unknown name gives -1 from IndexOfName, and this indexer then returns null
            // instead of throwing.
            if (_index < 0 || _index >= Count) return null;

            return List[_index];
        }
    }

    public MellaRio.Core.Spreadsheet.XlsExternWorkbook GetParentWorkbook()
    {
        return parentWorkbook;
    }
    #endregion


    #region Methods

    internal int AddLink(ExternNameEntry A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("圽崿尫", 19));
        }

        MellaRio.Core.Spreadsheet.XlsWorkbook _workbook = parentWorkbook.Workbook;
        // A repeated name is caught only for entries without NeedDataArray, because only those are
        // kept in the name map.
        if (!A_0.NeedDataArray && ContainsName(A_0.awra()))
        {
            if (_workbook.Loading)
            {
                // The reserved key counts both the real links and earlier reservations; for
                // example, 3 links and 1 reservation give key 4.
                int _ind = List.Count + reservedIndexes.Count;
                reservedIndexes.Add(_ind, null);
                _workbook.HasDuplicatedNames = true;
                return -1;
            }
            else
            {
                throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("刽儿嗧匡嗩巭倉庯兣嗵", 19));
            }
        }

        // The new link receives List.Count as its position, which leaves reserved slots out of the
        // count.
        ExternLink _extern = new ExternLink(ReservedHandle, this, A_0, List.Count);
        base.Add(_extern);

        return Count - 1;
    }

    public int AddLinkByName(string A_0)
    {
        if (A_0 == null) { throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("匽墿忥", 8)); }
        if (A_0.Length == 0) { throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("匽墿忥", 8)); }

        // The record is built through RecordFactory and then passed through AddLink, so the
        // duplicate and loading rules apply and the result can be -1.
        ExternNameEntry _exter = (ExternNameEntry)RecordFactory.npe(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ExternName);
        _exter.awqw(A_0);

        int _index = AddLink(_exter);
        return _index;
    }

    public bool ContainsName(string A_0)
    {
        return linksByName.ContainsKey(A_0);
    }

    public void InitializeLinks(RecordArrayList A_0)
    {
        if (A_0 == null) { throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("囁墣崥尯吳嵭", 1)); }

        Int32 _i = 0;
        // Count is read once before the loop, so the loop covers the links that exist when it
        // starts.
        Int32 _n = Count;
        while (_i < _n)
        {
            this[_i].fac(A_0);
            _i++;
        }
    }

    public int IndexOfName(string A_0)
    {
        if (!linksByName.ContainsKey(A_0)) return -1;
        ExternLink _extern = linksByName[A_0];
        // The position comes from the stored link itself, not from a scan of the list.
        return _extern.fad();
    }

    public int ToExternIndex(int A_0)
    {
        // For an index that is a reserved key, the result subtracts its zero-based place among the
        // reserved keys plus one; with reserved keys {3, 5}, index 5 gives 5 - 1 - 1 = 3. Any
        // other index is returned unchanged.
        Int32 _missedExter = reservedIndexes.IndexOfKey(A_0);
        if (_missedExter != -1) return A_0 - _missedExter - 1;

        return A_0;
    }

    public override object Clone(object A_0)
    {
        ExternWorkbookCollection _stream = (ExternWorkbookCollection)base.Clone(A_0);

        IList<int> _indexKeys = reservedIndexes.Keys;
        Int32 _i = 0;
        Int32 _n = reservedIndexes.Count;
        while (_i < _n)
        {
            Int32 _indKey = _indexKeys[_i];
            reservedIndexes.Add(_indKey, null);
            _i++;
        }

        return _stream;
    }

    #endregion

    #region Helpers

    private void SetParentWorkbook()
    {
        // If no ancestor of this type exists, the method throws instead of leaving the field null.
        parentWorkbook = FindParent(typeof(MellaRio.Core.Spreadsheet.XlsExternWorkbook)) as MellaRio.Core.Spreadsheet.XlsExternWorkbook;
        if (parentWorkbook == null) { throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("倽囿庽噿加幥崮尭吪", 14)); }
    }

    private int AppendLink(ExternLink A_0)
    {
        // This bypasses the duplicate-name check and reservation logic of AddLink.
        base.Add(A_0);
        return Count - 1;
    }

    #endregion

    #region Events

    private void OnItemRemoved(object A_0, MellaRio.Core.Spreadsheet.Collections.CollectionChangeEventArgs<ExternLink> A_1)
    {
        Int32 _index = A_1.Index;
        Int32 _removeCount = Count;
        // Each link from the removed position onward is passed its current index, because removal
        // moved them down by one.
        while (_index < _removeCount)
        {
            this[_index].fac(_index);
            _index++;
        }

        ExternLink _e = A_1.Value;
        if (!_e.fag().NeedDataArray)
            linksByName.Remove(_e.fae());
    }

    private void OnItemInserted(object A_0, MellaRio.Core.Spreadsheet.Collections.CollectionChangeEventArgs<ExternLink> A_1)
    {
        ExternLink _extern = A_1.Value;
        if (!_extern.fag().NeedDataArray)
            linksByName.Add(_extern.fae(), _extern);
    }

    #endregion
}
