/*
 * Holds a BIFF record whose body is one 16-bit value, exposed as a SqlDataType2 enum. Parsing
 * reads that value at the given offset. Writing stores it back and sets the length to two bytes.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.IO;

[RecordType(TBIFFRecord.SQLDataTypeId)]
internal partial class SqlDataTypeRecord : BiffRecordRaw, IRecordStorage
{
  private const int DefaultRecordSize = 2;
  [RecordField(0, 2)]
  private ushort sqlDataType;

  public SqlDataTypeRecord()
  {
  }

  public SqlDataTypeRecord(Stream A_0, out int A_1)
    : base(A_0, out A_1)
  {
  }

  public SqlDataTypeRecord(int A_0)
    : base(A_0)
  {
  }

  public SqlDataTypeRecord.SqlDataType2 SqlDataType
  {
    get
    {
      // Casts with no range check, so stored values outside the declared kinds come through
      // unchanged.
      return (SqlDataTypeRecord.SqlDataType2) this.sqlDataType;
    }
    set
    {
      this.sqlDataType = (ushort) value;
    }
  }

  public override void ParseStructure(DataProvider A_0, int A_1, int A_2, ExcelVersion A_3)
  {
    this.sqlDataType = A_0.ReadUInt16(A_1);
  }

  public override void InfillInternalData(DataProvider A_0, int A_1, ExcelVersion A_2)
  {
    A_0.WriteUInt16(A_1, this.sqlDataType);
    // Keeps the stored length in step with ComputeDataLength.
    this.m_iLength = 2;
  }

  public override int ComputeDataLength(ExcelVersion A_0)
  {
    return 2;
  }

  public enum SqlDataType2
  {
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
    Kind7 = 7,
    Kind8 = 8,
    Kind9 = 9,
    Kind12 = 12,
  }
}
