/*
 * Carries a pivot index list record body as an opaque byte array. CopyBuffer copies m_iLength
 * bytes from the base buffer faa into that array, and Data reads or replaces it, rejecting null.
 * WriteWithVersion writes the array back through the base.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordTypeAttribute2(TBIFFRecord.PivotIndexList)]
[CLSCompliant(false)]
internal class RawRecordData : BiffRecordBase
{
    private byte[] data;

    public RawRecordData()
    {
    }

    public RawRecordData(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public RawRecordData(int recordLength)
        : base(recordLength)
    {
    }

    public byte[] Data()
    {
        return data;
    }

    public void Data(byte[] value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        data = value;
    }

    public override void CopyBuffer()
    {
        data = new byte[m_iLength];
        Array.Copy(faa, 0, data, 0, m_iLength);
    }

    public override void WriteWithVersion(ExcelVersion version)
    {
        // Auto-grow is turned on only for this write so the base buffer can take the whole array,
        // then restored; data must already be set.
        bool autoGrowData = AutoGrowData;
        AutoGrowData = true;
        m_iLength = data.Length;
        __n5feceb66ffc86f38d952786c(0, data, 0, m_iLength);
        AutoGrowData = autoGrowData;
    }
}
