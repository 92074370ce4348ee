/*
 * Holds a fixed four-byte chart record made of two 16-bit words: an options word at offset 0,
 * whose bit 0 is also exposed as a separate flag, and a count at offset 2. ParseStructure fills
 * the fields from a DataProvider, and InfillInternalData writes them back at the same offsets.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.IO;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartRadarArea)]
internal class ChartRadarAreaRecord : BiffRecordRaw, IRecordStorage
{
    public const int RecordSize = 4;

    [Field(0, 2)]
    private ushort options;

    [Field(0, 0, TFieldType.Bit)]
    private bool isEnabled;

    [Field(2, 2)]
    private ushort count;

    public ushort GetOptions()
    {
        return options;
    }

    public bool GetEnabledFlag()
    {
        return isEnabled;
    }

    public void SetEnabledFlag(bool value)
    {
        isEnabled = value;
    }

    public ushort GetCount()
    {
        return count;
    }

    public void SetCount(ushort value)
    {
        count = value;
    }

    public override int GetRecordSize()
    {
        return RecordSize;
    }

    public override int GetStorageSize()
    {
        return RecordSize;
    }

    public ChartRadarAreaRecord()
    {
    }

    public ChartRadarAreaRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public ChartRadarAreaRecord(int length) : base(length)
    {
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        options = provider.ReadUInt16(offset);
        isEnabled = provider.ReadBit(offset, 0);
        count = provider.ReadUInt16(offset + 2);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        // The whole options word is written first and bit 0 is then overwritten with the flag. A
        // flag changed through SetEnabledFlag therefore wins over the bit still held in options,
        // and reversing these two writes would lose it.
        provider.WriteUInt16(offset, options);
        provider.WriteBit(offset, isEnabled, 0);
        provider.WriteUInt16(offset + 2, count);
        m_iLength = RecordSize;
    }

    public override int GetRecordSizeForVersion(ExcelVersion version)
    {
        return RecordSize;
    }
}
