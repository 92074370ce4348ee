[RecordAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.HideObj)]
[System.CLSCompliant(false)]
internal partial class HideObjRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw, MellaRio.Core.Parser.Biff_Records.IRecordStorage {
    /// <summary>
    /// The record body is the single 2-byte optionValue, so every size method below returns 2 for
    /// any version.
    /// </summary>
    private const int DefaultRecordSize = 2;
    [FieldAttribute(0, 2)]
    private ushort optionValue;
    /// <summary>
    /// The getter and setter share the name OptionValue as overloads, and any ushort value is
    /// accepted.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public ushort OptionValue() {
        return optionValue;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void OptionValue(ushort value) {
        optionValue = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetDataSize() {
        return 2;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordLength() {
        return 2;
    }

    public HideObjRecord()
        : base() {
    }
    public HideObjRecord(System.IO.Stream stream, out int itemSize)
        : base(stream, out itemSize) {
    }
    public HideObjRecord(int recordLength)
        : base(recordLength) {
    }
    /// <summary>
    /// Reads only the two bytes at offset; length and version are not used.
    /// </summary>
    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, int length, MellaRio.ExcelVersion version) {
        this.optionValue = provider.ReadUInt16(offset);
    }
    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version) {
        provider.WriteUInt16(offset, optionValue);
        // Sets the stored length to match the two bytes just written.
        m_iLength = 2;
    }
    public override int GetStoreSize(MellaRio.ExcelVersion version) {
        return 2;
    }
    /// <summary>
    /// Forwards to the virtual GetStoreSize, so callers through IRecordStorage get any override
    /// from a derived class.
    /// </summary>
    int MellaRio.Core.Parser.Biff_Records.IRecordStorage.GetStoreSize(MellaRio.ExcelVersion version) {
        return GetStoreSize(version);
    }
}
