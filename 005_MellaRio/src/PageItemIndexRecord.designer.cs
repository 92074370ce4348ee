using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// This record stores an array of page item indexes
/// </summary>
[System.CLSCompliant(false)]
[RecordType(TBIFFRecord.PageItemIndexes)]
internal partial class PageItemIndexRecord : BiffDataRecord
{
    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="PageItemIndexRecord"/> class.
    /// </summary>
    public PageItemIndexRecord()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PageItemIndexRecord"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="continueIndex">Index of the continue.</param>
    public PageItemIndexRecord(System.IO.Stream stream, out int continueIndex) : base(stream, out continueIndex)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PageItemIndexRecord"/> class.
    /// </summary>
    /// <param name="continueIndex">Index of the continue.</param>
    public PageItemIndexRecord(int continueIndex) : base(continueIndex)
    { }
    #endregion

    #region Public members

    /// <summary>
    /// Gets or sets the array of page item indexes.
    /// </summary>
    /// <value>The indexes.</value>
    public System.UInt16[] Indexes
    {
        get { return indexes; }
        set
        {
            if (value == null)
                throw new System.ArgumentNullException();

            indexes = value;
        }
    }

    #endregion

    #region Overriden methods
    /// <summary>
    /// Loads object from binary data
    /// </summary>
    public override void CopyFromBuffer()
    {
        int itemsCount = m_iLength/2;
        indexes = new ushort[itemsCount];
        System.Buffer.BlockCopy(RecordData, 0, indexes, 0, m_iLength);
    }

    /// <summary>
    /// Saves object to binary data
    /// </summary>
    /// <param name="version">Excel version</param>
    public override void StoreIndexes(ExcelVersion version)
    {
        //fill an array of an appropriate size by data from indexes
        int length =  indexes.Length * 2;
        RecordData = new byte[length];
        System.Buffer.BlockCopy(indexes, 0, RecordData, 0, length);
    }

    #endregion
}
