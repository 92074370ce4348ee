using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.ChartDat)]
[CLSCompliant(false)]
internal class ChartDataRecord2 : BiffRecordRaw, IRecordStorage
{
    #region Consts

    private const int DEF_STRUCTURE_SIZE = 2;

    #endregion

    #region Fields

    [FieldLayout(0, 2)]
    private UInt16 m_Flags;

    [FieldLayout(0, 0, TFieldType.Bit)]
    private bool m_bValue;

    [FieldLayout(0, 1, TFieldType.Bit)]
    private bool m_bPercentage;

    [FieldLayout(0, 2, TFieldType.Bit)]
    private bool m_bPointCategory;

    [FieldLayout(0, 3, TFieldType.Bit)]
    private bool m_bSeriesName;

    #endregion

    public UInt16 GetFlags()
    {
        return m_Flags;
    }

    public bool GetFirstFlag()
    {
        return m_bValue;
    }

    public void SetFirstFlag(bool value)
    {
        m_bValue = value;
    }

    public bool GetSecondFlag()
    {
        return m_bPercentage;
    }

    public void SetSecondFlag(bool value)
    {
        m_bPercentage = value;
    }

    public bool GetThirdFlag()
    {
        return m_bPointCategory;
    }

    public void SetThirdFlag(bool value)
    {
        m_bPointCategory = value;
    }

    public bool GetFourthFlag()
    {
        return m_bSeriesName;
    }

    public void SetFourthFlag(bool value)
    {
        m_bSeriesName = value;
    }

    #region IRecordStorage interface

    /// <summary>
    /// Constructor. Create this record from the RAW data.
    /// </summary>
    /// <param name="stream">Stream with this record data inside.</param>
    /// <param name="iReadBytes">An output parameter, it is the number of bytes actually read from the stream.</param>
    public ChartDataRecord2(System.IO.Stream stream, out int iReadBytes)
        : base(stream, out iReadBytes)
    {
    }

    /// <summary>
    /// Constructor. Creates the empty record if the size is known.
    /// </summary>
    /// <param name="iSize"></param>
    public ChartDataRecord2(int iSize)
        : base(iSize)
    {
    }

    public ChartDataRecord2()
        : base()
    {
    }

    public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
    {
        m_Flags = provider.ReadUInt16(iOffset);
        m_bValue = provider.ReadBit(iOffset, 0);
        m_bPercentage = provider.ReadBit(iOffset, 1);
        m_bPointCategory = provider.ReadBit(iOffset, 2);
        m_bSeriesName = provider.ReadBit(iOffset, 3);
    }

    public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        m_Flags &= 0x000F;
        provider.WriteUInt16(iOffset, m_Flags);
        provider.WriteBit(iOffset, m_bValue, 0);
        provider.WriteBit(iOffset, m_bPercentage, 1);
        provider.WriteBit(iOffset, m_bPointCategory, 2);
        provider.WriteBit(iOffset, m_bSeriesName, 3);
        m_iLength = DEF_STRUCTURE_SIZE;
    }

    /// <summary>
    /// Gets the size of the data which will be stored by Infill methods.
    /// </summary>
    /// <param name="version">Excel version to store/serialize the record.</param>
    /// <returns>Size of the stored data.</returns>
    public override int GetStoreSize(ExcelVersion version)
    {
        return DEF_STRUCTURE_SIZE;
    }

    #endregion
}
