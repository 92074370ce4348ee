/// <summary>
/// Class EndRecord2.
/// </summary>
/// <seealso cref="BiffRecordBase3" />
[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.End)]
[System.CLSCompliant(false)]
internal class EndRecord2 : BiffRecordBase3
{
    #region Properties
    public override int EstimateRecordDataSize
    {
        get
        {
            // The end marker carries no data, so its estimated data size is zero.
            return 0;
        }
    }
    #endregion
    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="EndRecord2" /> class.
    /// </summary>
    public EndRecord2()
        : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EndRecord2" /> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="iSize">Size of the i.</param>
    public EndRecord2(System.IO.Stream stream, out int iSize)
        : base(stream, out iSize)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EndRecord2" /> class.
    /// </summary>
    /// <param name="iMaxRecordSize">Maximum size of the record.</param>
    public EndRecord2(int iMaxRecordSize)
        : base(iMaxRecordSize)
    {
    }
    #endregion
    #region Methods
    /// <summary>
    /// Prepares the record.
    /// </summary>
    public override void PrepareRecord()
    {
        // This runs the base end-of-data update so the marker is in its final state before
        // writing.
        UpdateEofData();
    }

    /// <summary>
    /// Initializes the record data for the specified version.
    /// </summary>
    /// <param name="version">The version.</param>
    public override void InitWrapper(MellaRio.ExcelVersion version)
    {
        // The record has an empty body for every Excel version.
        m_iLength = 0;
    }
    #endregion
}
