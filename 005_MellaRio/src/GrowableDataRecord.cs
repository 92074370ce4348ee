[BiffRecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotIndexList)]
[System.CLSCompliant(false)]
internal partial class GrowableDataRecord : BiffRecordBase3 {
    public GrowableDataRecord() {
    }
    public GrowableDataRecord(System.IO.Stream stream, out int length) : base(stream, out length) {
    }
    public GrowableDataRecord(int length) : base(length) {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public byte[] GetData() {
        return amww;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetData(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
        amww = data;
    }
    /// <summary>
    /// Copies the first m_iLength bytes of fap into a new amww buffer, so later edits to amww leave
    /// fap unchanged.
    /// </summary>
    public override void CloneData() {
        amww = new byte[m_iLength];
        System.Array.Copy(fap, 0, amww, 0, m_iLength);
    }
    public override void WriteData(MellaRio.ExcelVersion version) {
        bool autoGrow = AutoGrowData;
        // Forces growth on so the write can extend the record to the buffer's size, then restores
        // the caller's setting.
        AutoGrowData = true;
        // The length follows the current buffer, which SetData may have replaced with one of a
        // different size.
        m_iLength = amww.Length;
        this.__n5feceb66ffc86f38d952786c(0, amww, 0, m_iLength);
        AutoGrowData = autoGrow;
    }
}
