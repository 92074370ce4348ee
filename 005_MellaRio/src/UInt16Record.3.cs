/*
 * Holds a StreamId record whose data is a single unsigned 16-bit value at offset 0. Parsing reads
 * it and writing stores it back, and the data length is always 2 bytes.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.StreamId)]
internal partial class UInt16Record : BiffRecordRaw, IRecordStorage
{
    private const int DefaultRecordSize = 2;

    [FieldLayout(0, 2)]
    private ushort recordValue;

    public UInt16Record()
    {
    }

    public UInt16Record(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public UInt16Record(int iReserve)
        : base(iReserve)
    {
    }

    public ushort Value
    {
        get { return recordValue; }
        set { recordValue = value; }
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        recordValue = provider.ReadUInt16(offset);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, recordValue);
        // The data length is fixed at 2, so it is set here without measuring what was written.
        m_iLength = DefaultRecordSize;
    }

    public override int GetDataLength(ExcelVersion version)
    {
        return DefaultRecordSize;
    }
}
