/*
 * Reads and writes a two-byte SQL data type record. ParseStructure loads one unsigned 16-bit value
 * at the offset, and InfillInternalData writes it back and sets the length to 2. GetStoredSize
 * reports 2 for every version.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.SQLDataTypeId)]
internal partial class SqlDataTypeRecord : BiffRecordRaw, IRecordStorage
{
    public SqlDataTypeRecord()
    {
    }

    public SqlDataTypeRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public SqlDataTypeRecord(int recordSize) : base(recordSize)
    {
    }

    public enum DataTypeCode
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
        Value4 = 4,
        Value5 = 5,
        Value6 = 6,
        Value7 = 7,
        Value8 = 8,
        Value9 = 9,
        Value12 = 12
    }

    private const int DataSize = 2;

    [FieldLayout(0, DataSize)]
    private ushort m_dataType;

    public DataTypeCode DataType
    {
        get
        {
            // The cast does not check the value. A stored number outside the listed codes, such as
            // 10, comes back as an unnamed DataTypeCode instead of failing.
            return (DataTypeCode)m_dataType;
        }
    }

    public void SetDataType(DataTypeCode value)
    {
        m_dataType = (ushort)value;
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        m_dataType = provider.ReadUInt16(offset);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, m_dataType);
        m_iLength = DataSize;
    }

    public override int GetStoredSize(ExcelVersion version)
    {
        return DataSize;
    }
}
