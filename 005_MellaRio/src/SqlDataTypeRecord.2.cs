using System;
using System.IO;
using MellaRio.Core;
using MellaRio.Core.IO;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Summary description for SQLDataTypeId.
/// </summary>
[RecordType(TBIFFRecord.SQLDataTypeId)]
[CLSCompliant(false)]
internal partial class SqlDataTypeRecord : BiffRecordRaw, IRecordStorage
{
    public enum SqlDataType
    {
        NoType = 0,
        UnkSqlType = 1,
        BigInt = 2,
        Binary = 3,
        Bit = 4,
        Char = 5,
        DateTime = 6,
        Decimal = 7,
        Float = 8,
        Image = 9,
        Int = 12
    }

    #region Constructors
    /// <summary>
    /// Empty constructor (used for filled record while reading).
    /// </summary>
    [CLSCompliant(false)]
    public SqlDataTypeRecord() { }
    /// <summary>
    /// Constructor that reads the record from a stream.
    /// </summary>
    [CLSCompliant(false)]
    public SqlDataTypeRecord(Stream iStream, out int iReadBytes) : base(iStream, out iReadBytes) { }
    [CLSCompliant(false)]
    public SqlDataTypeRecord(int iLength) : base(iLength) { }
    #endregion

    private const int m_DEF_RECORD_SIZE = 2;

    #region Fields
    [FieldLayout(0, 2)]
    private ushort m_dwType;
    #endregion

    #region Methods
    /// <summary>
    /// Parse structure from byte array.
    /// </summary>
    /// <param name="arrBytes">Data array</param>
    /// <param name="iOffset">Offset in data array</param>
    public override void ParseStructure(DataProvider arrBytes, int iOffset, int iRecordLength, MellaRio.ExcelVersion version)
    {
        m_dwType = arrBytes.ReadUInt16(iOffset);
    }
    [CLSCompliant(false)]
    public SqlDataType DataTypeId()
    {
        return (SqlDataType)m_dwType;
    }
    [CLSCompliant(false)]
    public void SetDataTypeId(SqlDataType value)
    {
        m_dwType = (ushort)value;
    }

    public override void InfillInternalData(DataProvider arrBytes, int iOffset, MellaRio.ExcelVersion version)
    {
        arrBytes.WriteUInt16(iOffset, m_dwType);
        m_iLength = 2;
    }

    [CLSCompliant(false)]
    public override int RecordLength(MellaRio.ExcelVersion version)
    {
        return SqlDataTypeRecord.m_DEF_RECORD_SIZE;
    }
    #endregion
}
