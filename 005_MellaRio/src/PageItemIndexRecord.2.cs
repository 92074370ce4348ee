/*
 * Holds a record body as an array of 16-bit words: LoadFromBytes turns the raw bytes in faa into
 * nhb, SaveToBytes turns nhb back into faa, and WordData reads or replaces nhb in between.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[RecordTypeAttribute2(TBIFFRecord.PageItemIndexes)]
[CLSCompliant(false)]
internal partial class PageItemIndexRecord:BiffRecordBase
{
    public PageItemIndexRecord() : base()
    {
    }

    public PageItemIndexRecord(Stream stream, out int length) : base(stream, out length)
    {
    }

    public PageItemIndexRecord(int length) : base(length)
    {
    }

    [SpecialName]
    public ushort[] WordData()
    {
        return nhb;
    }

    [SpecialName]
    public void WordData(ushort[] value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        nhb = value;
    }

    public override void LoadFromBytes()
    {
        // Each word takes two bytes, so a 6-byte body gives 3 words, and BlockCopy copies
        // m_iLength bytes in native byte order.
        int count = m_iLength / 2;
        nhb = new ushort[count];
        Buffer.BlockCopy(faa, 0, nhb, 0, m_iLength);
    }

    public override void SaveToBytes(ExcelVersion version)
    {
        int size = nhb.Length * 2;
        faa = new byte[size];
        Buffer.BlockCopy(nhb, 0, faa, 0, size);
    }
}
