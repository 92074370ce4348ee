/*
 * BIFF record with a fixed two-byte body that holds one 16-bit flags field. ParseStructure reads
 * the field from a data provider, and InfillInternalData writes it back and sets the stored
 * length. Every size and length query returns 2 whatever the Excel version.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[BiffRecordAttribute(TBIFFRecord.DSF)]
[CLSCompliant(false)]
internal class DsfRecord : BiffRecordRaw, IRecordStorage
{
    private const int RecordSize = 2;

    [FieldPositionAttribute(0, 2)]
    private ushort flags;

    public ushort GetFlags()
    {
        return flags;
    }

    public void SetFlags(ushort value)
    {
        flags = value;
    }

    public override int GetDataSize()
    {
        return RecordSize;
    }

    public override int GetRecordSize()
    {
        return RecordSize;
    }

    public DsfRecord()
    {
    }

    public DsfRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public DsfRecord(int size) : base(size)
    {
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        // Only two bytes are read, and the length argument is ignored.
        flags = provider.ReadUInt16(offset);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, flags);
        // Sets the inherited length field to the two bytes just written.
        m_iLength = RecordSize;
    }

    public override int GetLength(ExcelVersion version)
    {
        return RecordSize;
    }
}
