using System;
using System.Collections;
using System.Runtime.InteropServices;

[ComVisible(true)]
[CLSCompliant(false)]
internal class ResultCursor : ArrayList, ICursor
{
    private const uint S_OK = 0u;
    private const uint E_NOTIMPL = 0x80000001u;
    private const uint E_FAIL = 0x80004005u;

    private int position = -1;

    public ResultCursor()
    {
    }

    public uint Clone(ref ICursor cursor)
    {
        return E_NOTIMPL;
    }

    public uint Next(uint count, ref EntryId id, ref uint fetched)
    {
        // At most one entry is returned per call. For example, a count of 5 yields fetched = 1.
        int step = (int)(count > 1u ? 1u : count);
        // Position moves forward even when the call then fails past the end.
        position += step;

        if(position < Count)
        {
            id = ((TableEntry)this[position]).GetId();
            fetched = (uint)step;
            return S_OK;
        }

        return E_FAIL;
    }

    public uint Reset()
    {
        position = -1;
        return S_OK;
    }

    public uint Skip(uint count)
    {
        // Skip fails without moving when the target passes Count. Landing exactly on Count is
        // allowed, so the next Next fails.
        if(position + (long)count > Count)
            return E_FAIL;

        position += (int)count;
        return S_OK;
    }
}

[CLSCompliant(false)]
[Guid("0000010e-0000-0000-C000-000000000046")]
[ComVisible(true)]
[ClassInterface(ClassInterfaceType.None)]
internal class ComEntryTable : TableBase
{
    private const uint S_OK = 0u;
    private const uint E_NOTIMPL = 0x80000001u;
    private const uint DV_E_FORMATETC = 0x80040064u;
    private const uint OLE_E_ADVISENOTSUPPORTED = 0x80040003u;

    private ResultCursor entries = new ResultCursor();

    public ComEntryTable()
    {
    }

    public uint GetData(ref EntryId id, ref EntryHandles handles)
    {
        // The requested id is ignored and the first stored entry is always returned. An empty
        // table reports DV_E_FORMATETC.
        if(entries.Count > 0)
        {
            TableEntry entry = (TableEntry)entries[0];
            id = entry.GetId();
            handles = entry.GetHandles();
            return S_OK;
        }

        return DV_E_FORMATETC;
    }

    public uint SetEntry(ref EntryId id, ref EntryHandles handles)
    {
        return E_NOTIMPL;
    }

    public uint QueryGetData(ref EntryId id)
    {
        return E_NOTIMPL;
    }

    public uint GetCanonicalFormatEtc(ref EntryId idIn, ref EntryId idOut)
    {
        return E_NOTIMPL;
    }

    public uint SetData(ref EntryId id, ref EntryHandles handles, int release)
    {
        EntryId storedId = id;
        EntryHandles storedHandles = handles;

        // Take a separate reference on Data for the stored copy before the caller's references may
        // be released below, so the entry keeps Data alive.
        if(IntPtr.Zero != storedHandles.Data)
            Marshal.AddRef(storedHandles.Data);

        // The stored entry never holds the caller's release object.
        storedHandles.ReleaseUnknown = IntPtr.Zero;

        // A positive release hands the caller's references to this table. They are dropped here
        // because the stored copy already holds its own reference.
        if(release > 0)
        {
            if(IntPtr.Zero != handles.Data)
                Marshal.Release(handles.Data);

            if(IntPtr.Zero != handles.ReleaseUnknown)
                Marshal.Release(handles.ReleaseUnknown);
        }

        entries.Add(new TableEntry(EntryKind.Set, storedHandles, storedId));
        return S_OK;
    }

    public uint EnumFormatEtc(uint direction, ref ICursor cursor)
    {
        // The live list is returned and is not reset here, so its position is shared by every
        // caller.
        cursor = entries;
        return S_OK;
    }

    public uint DAdvise(ref EntryId id, uint advf, IntPtr adviseSink, ref uint connection)
    {
        return OLE_E_ADVISENOTSUPPORTED;
    }

    public uint DUnadvise(uint connection)
    {
        return OLE_E_ADVISENOTSUPPORTED;
    }

    public uint EnumDAdvise(ref IntPtr enumAdvise)
    {
        return OLE_E_ADVISENOTSUPPORTED;
    }
}

internal class TableFault : NamedRangeCollection
{
    internal TableFault(ExcelObjectFactory application, object parent) : base(application, parent)
    {
    }
}
