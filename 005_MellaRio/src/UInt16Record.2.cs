/*
 * Reads and writes a record whose body is one two-byte unsigned value, registered for the VCenter
 * and HCenter record types. ParseStructure loads the value from the provider, and
 * InfillInternalData writes it back.
 */
using System;
using System.IO;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.VCenter)]
[RecordType(TBIFFRecord.HCenter)]
internal partial class UInt16Record : BiffRecordRaw
{
    [FieldLayout(0, 2)]
    private ushort m_value;

    public ushort Value
    {
        get
        {
            return m_value;
        }
        set
        {
            m_value = value;
        }
    }

    /// <summary>
    /// Fixed at two bytes, the size of the single ushort field.
    /// </summary>
    public override int GetDataSize()
    {
        return 2;
    }

    public override int GetStoredLength()
    {
        return 2;
    }

    public UInt16Record()
    {
    }

    public UInt16Record(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public UInt16Record(int reserve) : base(reserve)
    {
    }

    /// <summary>
    /// Reads exactly two bytes at iOffset; iLength and version are not consulted.
    /// </summary>
    public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
    {
        m_value = provider.ReadUInt16(iOffset);
    }

    public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        // Sets m_iLength from GetStoreSize for this version before writing.
        m_iLength = GetStoreSize(version);
        provider.WriteUInt16(iOffset, m_value);
    }
}
