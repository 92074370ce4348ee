/*
 * Holds one cached numeric value as a fixed 12-byte record: an 8-byte double followed by 4 bytes
 * of flags. ParseStructure reads both fields from the provider at the given offset.
 * InfillInternalData writes them back in the same layout and sets the stored length.
 * GetRecordLength reports that same fixed size.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.CacheDataEx)]
internal class CachedDoubleRecord : BiffRecordRaw, IRecordStorage
{
    #region Private members

    /// <summary>
    /// Sum of the 8-byte double and the 4-byte flags; used both as the written length and as the
    /// reported length.
    /// </summary>
    private const int StoreSize = 12;

    [Field(0, 8, TFieldType.Float)]
    private double m_value;

    [Field(8, 4)]
    private uint m_flags;

    #endregion

    #region Constructors

    public CachedDoubleRecord()
    {
    }

    public CachedDoubleRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public CachedDoubleRecord(int iReserve)
        : base(iReserve)
    {
    }

    #endregion

    #region Properties

    public double NumericValue
    {
        get { return m_value; }
        set { m_value = value; }
    }

    public uint Flags
    {
        get { return m_flags; }
        set { m_flags = value; }
    }

    #endregion

    #region Overrided methods

    public override void ParseStructure(DataProvider provider, int iOffset, int iContLength, ExcelVersion version)
    {
        m_value = provider.ReadDouble(iOffset);
        m_flags = provider.ReadUInt32(iOffset + 8);
    }

    public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        provider.WriteDouble(iOffset, m_value);
        provider.WriteUInt32(iOffset + 8, m_flags);
        m_iLength = StoreSize;
    }

    public override int GetRecordLength(ExcelVersion version)
    {
        return StoreSize;
    }

    #endregion
}
