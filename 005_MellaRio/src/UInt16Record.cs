using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.StreamId)]
internal partial class UInt16Record : BiffRecordRaw, IRecordStorage
{
    #region Consts
    private const int DEF_HEADER_SIZE = 2;
    #endregion

    #region Fields

    [RecordField(0, 2)]
    private ushort m_strmId;

    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the UInt16Record class.
    /// </summary>
    public UInt16Record()
        : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the UInt16Record class.
    /// </summary>
    /// <param name="stream">Stream to read data from.</param>
    /// <param name="iReadSize">Number of bytes to read.</param>
    public UInt16Record(Stream stream, out int iReadSize)
        : base(stream, out iReadSize)
    {
    }

    /// <summary>
    /// Initializes a new instance of the UInt16Record class.
    /// </summary>
    public UInt16Record(int iBiffCode)
        : base(iBiffCode)
    {

    }
    #endregion

    #region Methods

    #region Accessors

    /// <summary>
    /// Gets or sets the value stored in the record.
    /// </summary>
    public ushort Flags
    {
        get { return m_strmId; }
        set { m_strmId = value; }
    }


    #endregion

    #region ParseStructure

    /// <summary>
    /// Parses the structure from the specified data provider.
    /// </summary>
    /// <param name="pData">The data provider.</param>
    /// <param name="iOffset">The offset.</param>
    /// <param name="iRecordContinue">Position of first continue record.</param>
    /// <param name="version">Version to parse data.</param>
    public override void ParseStructure(DataProvider pData, int iOffset, int iRecordContinue, ExcelVersion version)
    {
        m_strmId = pData.ReadUInt16(iOffset);
    }
    #endregion

    #region FillData

    /// <summary>
    /// Infills the internal data.
    /// </summary>
    /// <param name="pData">The data provider.</param>
    /// <param name="iOffset">The iOffset.</param>
    public override void InfillInternalData(DataProvider pData, int iOffset, ExcelVersion version)
    {
        pData.WriteUInt16(iOffset, m_strmId);
        m_iLength = 2;
    }

    #endregion

    /// <summary>
    /// Gets the size of record in bytes 
    /// without any header.
    /// </summary>
    /// <param name="version">format version.</param>
    /// <returns>Size of record in bytes.</returns>
    public override int GetDataSize(ExcelVersion version)
    {
        return DEF_HEADER_SIZE;
    }

    #endregion
}
