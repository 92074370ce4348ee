/*
 * Holds one 16-bit value for a chart record tagged ChartSertocrt. ParseStructure reads it from a
 * DataProvider and InfillInternalData writes it back at the given offset. ReadValue and WriteValue
 * get and set it in between. Every size query reports the same two bytes.
 */
using System;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[BiffRecord(TBIFFRecord.ChartSertocrt)]
[CLSCompliant(false)]
internal class ChartSeriesToCrtRecord : BiffRecordRaw, IRecordStorage
{
    #region Const Variables
    /// <summary>
    /// Two bytes: exactly the one ushort field laid out at offset 0.
    /// </summary>
    public const int DataSize = 0x0002;
    #endregion
    #region Variables
    [FieldLayout(0, 2)]
    ushort m_iFlags;
    #endregion

    #region Properies
    [CLSCompliant(false), SpecialName]
    public ushort ReadValue()
    {
        return m_iFlags;
    }

    [CLSCompliant(false), SpecialName]
    public void WriteValue(ushort value)
    {
        m_iFlags = value;
    }
    #endregion

    #region Methods
    #region IBiffStore Members
    [SpecialName]
    public override int RecordSize() { return DataSize; }
    [SpecialName]
    public override int RecordLength() { return DataSize; }

    #endregion
    #endregion

    #region ctor

    public ChartSeriesToCrtRecord()
    { }
    public ChartSeriesToCrtRecord(System.IO.Stream iStream, out int iRead)
        : base(iStream, out iRead)
    {

    }
    public ChartSeriesToCrtRecord(int iSize)
        : base(iSize)
    { }

    public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iLength, ExcelVersion version)
    {
        // Only two bytes at iOffset are read; iLength is not checked, so any extra payload is
        // ignored.
        m_iFlags=iDataProvider.ReadUInt16(iOffset);
    }

    public override void InfillInternalData(DataProvider iDataProvider, int iOffset,ExcelVersion version)
    {
        //Calculate record length
        m_iLength = GetStoreSize(version);
        //Write Data
        iDataProvider.WriteUInt16(iOffset, m_iFlags);
    }

    /// <summary>
    /// Matches RecordSize, whatever the version.
    /// </summary>
    public override int GetStoreSize2(ExcelVersion version)
    { return DataSize; }

    #endregion
}
