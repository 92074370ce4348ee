/*
 * Reads and writes the two-byte options value for records tagged as either VCenter or HCenter.
 * ParseStructure loads the value from the provider at the given offset. InfillInternalData sets
 * the stored length for the target version, then writes the value back at the offset.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.VCenter)]
[CLSCompliant(false)]
[RecordType(TBIFFRecord.HCenter)]
internal class CenterOptionsRecord : BiffRecordRaw
{
    [FieldLayout(0, 2)]
    private ushort m_options;

    public ushort Options
    {
        get
        {
            return m_options;
        }
        set
        {
            m_options = value;
        }
    }

    public override int DataSize
    {
        get
        {
            return 2;
        }
    }

    public override int StoreSize
    {
        get
        {
            return 2;
        }
    }

    public CenterOptionsRecord()
    {
    }

    public CenterOptionsRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public CenterOptionsRecord(int reserve) : base(reserve)
    {
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        // Only two bytes are read, starting at offset; the length and version arguments are not
        // used here.
        m_options = provider.ReadUInt16(offset);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        // The length is set from GetStoreSize for this version before the two bytes are written.
        m_iLength = GetStoreSize(version);
        provider.WriteUInt16(offset, m_options);
    }
}
