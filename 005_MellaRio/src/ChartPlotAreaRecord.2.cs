[BiffRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ChartPlotArea)]
[System.CLSCompliant(false)]
internal partial class ChartPlotAreaRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw, MellaRio.Core.Parser.Biff_Records.IRecordStorage
{
    /// <summary>
    /// The record carries no payload, so its default size and its maximum and minimum lengths are
    /// all zero.
    /// </summary>
    public const int DefaultSize = 0;
    public override int GetMaximumLength()
    {
        return 0;
    }
    public override int GetMinimumLength()
    {
        return 0;
    }
    public ChartPlotAreaRecord()
    {

    }
    /// <summary>
    /// Reading from the stream is left to the base constructor, which must assign itemSize.
    /// </summary>
    public ChartPlotAreaRecord(System.IO.Stream stream, out int itemSize)
    : base(stream, out itemSize)
    {

    }
    public ChartPlotAreaRecord(int length)
    : base(length)
    {

    }
    /// <summary>
    /// Nothing is read: with no fields, the provider, offset and length are ignored.
    /// </summary>
    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, int length, MellaRio.ExcelVersion version)
    {

    }
    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
    {
        // Serializing writes no bytes and only resets the stored length to zero, which matches
        // GetStoreSize.
        m_iLength = 0;
    }
    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        return 0;
    }
}
