/*
 * Keeps a record's payload as an array of 16-bit indexes. ParseData turns the raw record bytes
 * into that array, and WriteData turns the array back into a new byte buffer, so the property sits
 * between the two.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.PageItemIndexes)]
internal partial class PageItemIndexesRecord : BiffRecord3
{
    public PageItemIndexesRecord() { }
    public PageItemIndexesRecord(Stream stream, out int recordCode) : base(stream, out recordCode) { }
    public PageItemIndexesRecord(int recCode) : base(recCode) { }
    
    
    public ushort[] ItemIndexes
    {
        get { return itemIndexes; }
        set
        {
            // Null is refused here, so WriteData can read the array's Length whenever the array
            // was assigned through this setter.
            if (value == null)
                throw new ArgumentNullException("Unknown");
            
            itemIndexes = value;
        }
    }
    
    
    public override void ParseData()
    {
        int arrayLength = m_iLength / 2;

        itemIndexes = new ushort[arrayLength];
        Buffer.BlockCopy(m_data, 0, itemIndexes, 0, m_iLength);
    }
    
    
    public override void WriteData(ExcelVersion version)
    {
        // Each index takes two bytes, so 3 indexes give a 6-byte buffer. BlockCopy copies raw
        // memory, so the values keep their in-memory byte order.
        int Length = itemIndexes.Length * 2;
        
        m_data = new byte[Length];
        Buffer.BlockCopy(itemIndexes, 0, m_data, 0, Length);
    }
}
