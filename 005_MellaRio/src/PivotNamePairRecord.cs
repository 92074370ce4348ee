using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotNamePair)]
internal class PivotNamePairRecord : BiffRecordRaw, IRecordStorage
{
    private const int DEF_RECORD_SIZE = 8;

    #region Fields

    [RecordField(0, 2)]
    private ushort m_iDWConfig;
    [RecordField(2, 2)]
    private ushort m_iBitsChanged;
    [RecordField(4, 2)]
    private ushort m_iCurrentViewIndex;
    [RecordField(6, 2)]
    private ushort m_iDefaultViewIndex;
    [RecordField(6, 0, TFieldType.Bit)]
    private bool m_bReserved;
    [RecordField(6, 3, TFieldType.Bit)]
    private bool m_bConsolidation;
    [RecordField(6, 4, TFieldType.Bit)]
    private bool m_bConnectionIfSrc;

    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the PivotNamePairRecord class.
    /// </summary>
    public PivotNamePairRecord()
        : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the PivotNamePairRecord class.
    /// </summary>
    /// <param name="stream">Stream to read data from.</param>
    /// <param name="iReadSize">Number of bytes to read.</param>
    public PivotNamePairRecord(Stream stream, out int iReadSize)
        : base(stream, out iReadSize)
    {
    }

    /// <summary>
    /// Initializes a new instance of the PivotNamePairRecord class.
    /// </summary>
    public PivotNamePairRecord(int iBiffCode)
        : base(iBiffCode)
    {

    }
    #endregion

    #region Methods

    #region Accessors

    public ushort FirstIndex
    {
        get { return m_iDWConfig; }
        set { m_iDWConfig = value; }
    }

    public ushort ThirdIndex
    {
        get { return m_iCurrentViewIndex; }
    }

    public ushort FlagBits
    {
        get { return m_iDefaultViewIndex; }
    }

    public ushort SecondIndex
    {
        get { return m_iBitsChanged; }
        set { m_iBitsChanged = value; }
    }

    public bool IsHidden
    {
        get { return m_bReserved; }
        set { m_bReserved = value; }
    }

    public bool IsDefault
    {
        get { return m_bConsolidation; }
        set { m_bConsolidation = value; }
    }

    public bool IsCustom
    {
        get { return m_bConnectionIfSrc; }
        set { m_bConnectionIfSrc = value; }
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
        m_iDWConfig = pData.ReadUInt16(iOffset);
        m_iBitsChanged = pData.ReadUInt16(iOffset + 2);
        m_iCurrentViewIndex = pData.ReadUInt16(iOffset + 4);
        m_iDefaultViewIndex = pData.ReadUInt16(iOffset + 6);
        m_bReserved = pData.ReadBit(iOffset + 6, 0);
        m_bConsolidation = pData.ReadBit(iOffset + 6, 3);
        m_bConnectionIfSrc = pData.ReadBit(iOffset + 6, 4);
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
        pData.WriteUInt16(iOffset, m_iDWConfig);
        pData.WriteUInt16(iOffset + 2, m_iBitsChanged);
        pData.WriteUInt16(iOffset + 4, m_iCurrentViewIndex);
        pData.WriteUInt16(iOffset + 6, m_iDefaultViewIndex);
        pData.WriteBit(iOffset + 6, m_bReserved, 0);
        pData.WriteBit(iOffset + 6, m_bConsolidation, 3);
        pData.WriteBit(iOffset + 6, m_bConnectionIfSrc, 4);

        m_iLength = DEF_RECORD_SIZE;
    }

    /// <summary>
    /// Gets the size of record in bytes 
    /// without any header.
    /// </summary>
    /// <param name="version">format version.</param>
    /// <returns>Size of record in bytes.</returns>
    public override int GetDataSize(ExcelVersion version)
    {
        return DEF_RECORD_SIZE; // 8 bytes.
    }

    #endregion

    #endregion
}
