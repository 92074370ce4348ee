/*
 * Holds a chart record whose whole payload is one unsigned 16-bit font index. ParseStructure reads
 * it from the provider at the given offset, and InfillInternalData writes it back to the same
 * spot.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartFontx)]
internal class ChartFontRecord : BiffRecordRaw
{
    /// <summary>
    /// The payload is exactly two bytes, the width of the ushort. StoredSize reports this constant,
    /// and GetDataSize returns the same 2 as a literal.
    /// </summary>
    private const int RecordSize = 2;

    [FieldLayout(0, RecordSize)]
    private ushort m_fontIndex;

    public ushort FontIndex
    {
        get
        {
            return m_fontIndex;
        }
    }

    public void SetFontIndex(ushort value)
    {
        if (value != m_fontIndex)
        {
            m_fontIndex = value;
        }
    }

    public override int StoredSize
    {
        get
        {
            return RecordSize;
        }
    }

    public override int GetDataSize()
    {
        return 2;
    }

    public ChartFontRecord()
    {
    }

    public ChartFontRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public ChartFontRecord(int recordSize) : base(recordSize)
    {
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        m_fontIndex = provider.ReadUInt16(offset);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, m_fontIndex);
        // Records the written length so that it agrees with StoredSize.
        m_iLength = RecordSize;
    }
}
