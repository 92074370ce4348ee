using System;
using System.Runtime.InteropServices;
using System.Collections;

/// <summary>
/// Direct implementation of IEnumVariant
/// </summary>
[ComVisible(true)]
[CLSCompliant(false)]
internal class ENUMOLEVERB : ArrayList, IEnumVariant
{
    private int m_iPtr = -1;
    /// <summary>
    /// Clone the iterator (not supported)
    /// </summary>
    /// <param name="ppenum"></param>
    /// <returns></returns>
    public uint Clone(ref IEnumVariant ppenum)
    {
        return 0x80000001;
    }

    /// <summary>
    /// Gets the next item
    /// </summary>
    /// <param name="celt"></param>
    /// <param name="elt"></param>
    /// <param name="pceltFetched"></param>
    /// <returns></returns>
    public uint Next(uint celt, ref ComItem elt, ref uint pceltFetched)
    {
        int iInc = 0;

        switch (celt)
        {
            case 0:
                iInc = 0;
                break;
            default:
                iInc = 1;
                break;
        }

        m_iPtr += iInc;
        if (m_iPtr >= this.Count)
        {
            return 0x80004005; // E_FAIL
        }
        ItemEntry element = (ItemEntry)this[m_iPtr];

        elt = element.GetItem();

        pceltFetched = (uint)iInc;

        return 0;
    }

    /// <summary>
    /// Resets the iterator
    /// </summary>
    /// <returns></returns>
    public uint Reset()
    {
        m_iPtr = -1;
        return 0;

    }

    /// <summary>
    /// Skips a number of items
    /// </summary>
    /// <param name="celt"></param>
    /// <returns></returns>
    public uint Skip(uint celt)
    {
        if (m_iPtr + celt > this.Count)
        {
            return 0x80004005; // E_FAIL
        }
        m_iPtr += (int)celt;
        return 0;

    }
}
