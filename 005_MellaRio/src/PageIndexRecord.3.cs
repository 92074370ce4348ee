[BiffRecordAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PageItemIndexes)]
[System.CLSCompliant(false)]
internal partial class PageIndexRecord : BiffRecordBase2
{
    public PageIndexRecord()
    {
    }
    public PageIndexRecord(System.IO.Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }
    public PageIndexRecord(int length) : base(length)
    {
    }

    /// <summary>
    /// The stored array itself is returned, so any change the caller makes shows in the record.
    /// </summary>
    public ushort[] PageIndexes()
    {
        return lys;
    }

    public void PageIndexes(ushort[] indexes)
    {
        int keyIndex = 3;
        if (indexes == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex));
        lys = indexes;
    }

    public override void DeserializeIndexes()
    {
        // m_iLength counts bytes, two per index, and an odd length makes BlockCopy exceed the
        // array and throw.
        int count = m_iLength / 2;
        lys = new ushort[count];
        System.Buffer.BlockCopy(due, 0, lys, 0, m_iLength);
    }

    public override void SerializeIndexes(MellaRio.ExcelVersion version)
    {
        // version is unused, and due is replaced by a new buffer that holds the indexes in the
        // machine's byte order.
        int byteCount = lys.Length * 2;
        due = new byte[byteCount];
        System.Buffer.BlockCopy(lys, 0, due, 0, byteCount);
    }
}
