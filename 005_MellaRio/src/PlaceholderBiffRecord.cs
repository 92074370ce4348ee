/// <summary>
/// Binds this class to the Begin record type, so the reader creates it for that record.
/// </summary>
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Begin)]
[System.CLSCompliant(false)]
internal class PlaceholderBiffRecord : BiffRecord2
{
    #region Constructors
    public PlaceholderBiffRecord()
    {
    }
    public PlaceholderBiffRecord(System.IO.Stream iInput, out int iSize)
            : base(iInput, out iSize)
    {
    }
    public PlaceholderBiffRecord(int iVersion)
        : base(iVersion)
    {
    }
    #endregion

    #region prop
    #region GetMinimumRecordSize
    public override int GetMinimumRecordSize()
    {
        // Zero is the valid minimum because the record has no body, so an empty record never fails
        // the size check.
        return 0;
    }
    #endregion
    #endregion

    #region Methods
    #region Parse
    /// <summary>
    /// Parses the specified record with the data from the storage object.
    /// </summary>
    /// <param name="iDataProvider">Data storage object.</param>
    /// <param name="iOffset">Record offset in the storage object.</param>
    /// <param name="iLength">Record length.</param>
    /// <param name="iVersion">Excel version, which should be used in the parsing mechanism</param>
    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider iDataProvider, int iOffset, int iLength, MellaRio.ExcelVersion iVersion)
    {
    }

    /// <summary>
    /// Nothing to clear, since the record holds no fields.
    /// </summary>
    public override void ResetRecord()
    {
    }
    #endregion
    #region Initialize
    /// <summary>
    /// Initializes Data property length.
    /// </summary>
    /// <param name="iVersion">Excel version, which should be used in the parsing mechanism</param>
    public override void InitializeLength(MellaRio.ExcelVersion iVersion)
    {
        // A Begin record carries no payload, so the length is always zero whatever the version; a
        // nonzero value would make the writer reserve bytes that nothing fills.
        m_iLength = 0;
    }
    #endregion

    #endregion
}
