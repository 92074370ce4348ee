/*
 * Keeps a record's payload as an array of 16-bit indexes and converts between that array and the
 * raw byte buffer. OnDataChanged unpacks the current Data bytes into the array. SerializeIndexes
 * packs the array back into a new Data buffer, so the array must first be filled by OnDataChanged
 * or SetPageIndexes.
 */
using System;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[BiffRecordAttribute(TBIFFRecord.PageItemIndexes)]
internal class PageItemIndexesRecord : RawDataRecord
{
    private ushort[] pageIndexes;

    public PageItemIndexesRecord()
        : base()
    {
    }
    public PageItemIndexesRecord(System.IO.Stream stream, out int maxLen)
        : base(stream, out maxLen)
    {
    }
    public PageItemIndexesRecord(int max_length)
        : base(max_length)
    { }
    public ushort[] GetPageIndexes()
    {
        return pageIndexes;
    }
    public void SetPageIndexes(ushort[] value)
    {
        if (value == null)
            throw new ArgumentNullException("value");
        pageIndexes = value;
    }
    public override void OnDataChanged()
    {
        // Each index takes two bytes, so a 6-byte payload gives 3 entries, copied in the machine's
        // native byte order.
        int itemCount = m_iLength / 2;
        pageIndexes = new ushort[itemCount];
        Buffer.BlockCopy(Data, 0, pageIndexes, 0, m_iLength);
    }
    public override void SerializeIndexes(MellaRio.ExcelVersion version)
    {
        int dataLength = pageIndexes.Length * 2;
        Data = new byte[dataLength];
        Buffer.BlockCopy(pageIndexes, 0, Data, 0, dataLength);
    }
}
