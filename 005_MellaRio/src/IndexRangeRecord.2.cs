/*
 * Stores a first and last 16-bit index and writes them as a 12-byte block: the two values, each 2
 * bytes, followed by eight zero bytes.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

internal partial class IndexRangeRecord
{
    [Field(0, 2)]
    private ushort m_firstIndex;

    [Field(2, 2)]
    private ushort m_lastIndex;

    public ushort FirstIndex
    { 
        get { return m_firstIndex; } 
        set { m_firstIndex = value; } 
    }

    public ushort LastIndex
    {
        get { return m_lastIndex; }
        set { m_lastIndex = value; }
    }

    #region Methods

    public void WriteTo(DataProvider provider, int iOffset, ExcelVersion version)
    {
        provider.WriteUInt16(iOffset, FirstIndex);
        iOffset += 2;
        provider.WriteUInt16(iOffset, LastIndex);
        iOffset += 2;
        // Pads the remaining 8 bytes with zero, so the written block matches the 12 returned by
        // RecordSize.
        provider.WriteInt64(iOffset, 0L);
    }

    public int RecordSize()
    {
        return 12;
    }

    #endregion
}
