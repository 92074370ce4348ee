using System;
using System.Runtime.InteropServices;
using Spire.CompoundFile.XLS.Native;

/// <summary>
/// Data object holding the added items.
/// </summary>
[ComVisible(true)]
[Guid("0000010e-0000-0000-C000-000000000046")]
[CLSCompliant(false)]
[ClassInterface(ClassInterfaceType.None)]
internal class OleDataObject : IOleDataObject
{
    /// <summary>
    /// Storage for all added items
    /// </summary>
    private ENUMOLEVERB m_enumOleVerb = new ENUMOLEVERB();

    /// <summary>
    /// Gets the first stored item.
    /// </summary>
    /// <param name="pFormatetc">The format of the item.</param>
    /// <param name="pMedium">The medium.</param>
    /// <returns>Returns <b>DV_E_FORMATETC</b> if no item was added and <b>S_OK</b> otherwise</returns>
    uint IOleDataObject.GetData(ref ComItem pFormatetc, ref ComPointers pMedium)
    {
        return GetFirstItem(ref pFormatetc, ref pMedium);
    }

    /// <summary>
    /// Gets the first stored item.
    /// </summary>
    /// <param name="pFormatetc">The format of the item.</param>
    /// <param name="pMedium">The medium.</param>
    /// <returns>Returns <b>DV_E_FORMATETC</b> if no item was added and <b>S_OK</b> otherwise</returns>
    public uint GetFirstItem(ref ComItem pFormatetc, ref ComPointers pMedium)
    {
        if (m_enumOleVerb.Count <= 0)
        {
            return 0x80040064; // DV_E_FORMATETC
        }
        ItemEntry entry = (ItemEntry)m_enumOleVerb[0];
        pFormatetc = entry.GetItem();
        pMedium = entry.GetPointers();
        return 0;
    }

    /// <summary>
    /// Gets the data descriptor of the current object.
    /// </summary>
    /// <param name="pFormatetcIn">Ignored</param>
    /// <param name="pMedium">Ignored</param>
    /// <returns>Returns <b>E_NOTIMPLEMENTED</b></returns>
    public uint GetDataHere(ref ComItem pFormatetcIn, ref ComPointers pMedium)
    {
        return 0x80000001;

    }

    /// <summary>
    /// Queries an item (not supported).
    /// </summary>
    /// <param name="pFormatetc">Ignored</param>
    /// <returns>Returns <b>E_NOTIMPLEMENTED</b></returns>
    public uint GetItem(ref ComItem pFormatetc)
    {
        return 0x80000001;
    }

    /// <summary>
    /// Gets the canonical format.
    /// </summary>
    /// <param name="pFormatetcIn">Ignored</param>
    /// <param name="pFormatetcOut">Ignored</param>
    /// <returns>Returns <b>E_NOTIMPLEMENTED</b></returns>
    public uint ExchangeItems(ref ComItem pFormatetcIn, ref ComItem pFormatetcOut)
    {
        return 0x80000001;

    }

    /// <summary>
    /// Adds an item.
    /// </summary>
    /// <param name="pFormatetc">The format of the item.</param>
    /// <param name="pMedium">The medium.</param>
    /// <param name="fRelease">Greater than zero if the passed pointers are to be released.</param>
    /// <returns>Returns always <b>S_OK</b></returns>
    public uint Insert(ref ComItem pFormatetc, ref ComPointers pMedium, int fRelease)
    {
        ComItem format = pFormatetc;
        ComPointers medium = pMedium;
        if (IntPtr.Zero != medium.ReleasePointer)
        {
            Marshal.AddRef(medium.ReleasePointer);
        }
        medium.DataPointer = IntPtr.Zero;
        if (fRelease > 0)
        {
            if (IntPtr.Zero != pMedium.ReleasePointer)
            {
                Marshal.Release(pMedium.ReleasePointer);
            }
            if (IntPtr.Zero != pMedium.DataPointer)
            {
                Marshal.Release(pMedium.DataPointer);
            }
        }
        m_enumOleVerb.Add(new ItemEntry(DATADIR.DATADIR_SET, medium, format));
        return 0;
    }

    /// <summary>
    /// Gets the enumerator over the added items.
    /// </summary>
    /// <param name="dwDirection">Ignored</param>
    /// <param name="ppenum">The enumerator.</param>
    /// <returns>Returns always <b>S_OK</b></returns>
    public uint EnumerateItems(uint dwDirection, ref IEnumVariant ppenum)
    {
        ppenum = m_enumOleVerb;
        return 0;
    }

    /// <summary>
    /// Not supported.
    /// </summary>
    /// <returns>Returns <b>OLE_E_ADVISENOTSUPPORTED</b></returns>
    public uint ReadItems(ref ComItem pFormatetc, uint advf, IntPtr pAdvSink, ref uint pdwConnection)
    {
        return 0x80040003;
    }

    /// <summary>
    /// Not supported.
    /// </summary>
    /// <returns>Returns <b>OLE_E_ADVISENOTSUPPORTED</b></returns>
    public uint SkipItems(uint dwConnection)
    {
        return 0x80040003;
    }

    /// <summary>
    /// Not supported.
    /// </summary>
    /// <returns>Returns <b>OLE_E_ADVISENOTSUPPORTED</b></returns>
    public uint GetHandle(ref IntPtr ppenumAdvise)
    {
        return 0x80040003;
    }
}
