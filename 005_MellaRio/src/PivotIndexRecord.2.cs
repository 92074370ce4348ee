/*
 * Keeps the body of a pivot index list record as an opaque byte array in amxe. CopyFromBuffer
 * fills that array from the record buffer fba after reading. ApplyVersion writes it back in one
 * block, so the bytes are stored as they are and never parsed.
 */
using SpecialName = System.Runtime.CompilerServices.SpecialNameAttribute;
[System.CLSCompliant(false)]
[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotIndexList)]
internal partial class PivotIndexRecord : BiffRecordBase2
{
    public PivotIndexRecord() 
    {
    }
    public PivotIndexRecord(System.IO.Stream stream, out int itemsRead) : base(stream, out itemsRead)
    {
    }
    public PivotIndexRecord(int length) : base(length)
    {
    }
    [SpecialName]
    public byte[] Payload()
    {
        return amxe;
    }
    [SpecialName]
    public void Payload(byte[] value)
    {
        // A null payload is rejected, so ApplyVersion can always read amxe.Length.
        if (value == null)
            throw new System.ArgumentNullException("value");
        amxe = value;
    }
    public override void CopyFromBuffer()
    {
        amxe = new byte[m_iLength];
        // Copies exactly m_iLength bytes, so the payload length matches the record length that was
        // read.
        System.Array.Copy(fba, 0, amxe, 0, m_iLength);
    }
    public override void ApplyVersion(MellaRio.ExcelVersion version)
    {
        bool autoGrow = AutoGrowData;
        // Growing is switched on only for this write, because the payload may be longer than the
        // current buffer. The caller's setting is restored afterwards.
        AutoGrowData = true;
        m_iLength = amxe.Length;
        __n5feceb66ffc86f38d952786c(0, amxe, 0, m_iLength);
        AutoGrowData = autoGrow;
    }
}
