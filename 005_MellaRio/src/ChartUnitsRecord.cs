/// <summary>
/// Holds a chart units record whose whole payload is one 16-bit value at offset 0. ParseStructure
/// reads that value from the data provider, and InfillInternalData writes it back at the given
/// offset and sets the stored length to 2. GetUnits exposes the value read-only, and the fixed and
/// maximum lengths both equal the 2-byte field size.
/// </summary>
[BiffRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ChartUnits)]
[System.CLSCompliant(false)]
internal class ChartUnitsRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw
{
    public ushort GetUnits()
    {
        return units;
    }
    public const int FieldSize = 2;
    /// <summary>
    /// The layout attribute places the field at byte 0 with a width of 2, matching FieldSize.
    /// </summary>
    [FieldLayout(0, 2)]
    private ushort units;
    public override int GetMaximumLength()
    {
        return 2;
    }
    public override int GetFixedLength()
    {
        return 2;
    }
    public ChartUnitsRecord()
    {

    }
    public ChartUnitsRecord(System.IO.Stream stream, out int itemSize)
    : base(stream, out itemSize)
    {

    }
    public ChartUnitsRecord(int length)
    : base(length)
    {

    }
    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, int length, MellaRio.ExcelVersion version)
    {
        units = provider.ReadUInt16(offset);
    }
    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
    {
        provider.WriteUInt16(offset, units);
        m_iLength = 2;
    }
}
