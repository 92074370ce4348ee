/*
 * Holds a record body of 12 bytes: a double at offset 0 and an unsigned timestamp at offset 8.
 * ParseStructure reads both values from the provider at the given offset. InfillInternalData
 * writes them back in the same layout, and DataLength reports the fixed size.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), RecordType(TBIFFRecord.CacheDataEx)]
internal class CacheDataExRecord : BiffRecordRaw, IRecordStorage
{
    [Field(0, 8, TFieldType.Float)]
    private double value;
    [Field(8, 4)]
    private uint timestamp;
    private const int RecordSize = 12;
    public CacheDataExRecord()
    {
    }
    public CacheDataExRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }
    public CacheDataExRecord(int recordLength) : base(recordLength)
    {
    }
    public double Value()
    {
        return this.value;
    }
    public void Value(double value)
    {
        this.value = value;
    }
    public uint Timestamp()
    {
        return this.timestamp;
    }
    public void Timestamp(uint value)
    {
        this.timestamp = value;
    }
    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        this.value = provider.ReadDouble(offset);
        // The timestamp follows the 8-byte double, so it sits at offset + 8.
        this.timestamp = provider.ReadUInt32(offset + 8);
    }
    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteDouble(offset, this.value);
        provider.WriteUInt32(offset + 8, this.timestamp);
        // Records the stored length as the 12 bytes just written, matching DataLength.
        this.m_iLength = 12;
    }
    public override int DataLength(ExcelVersion version)
    {
        return 12;
    }
}
