/*
 * Reads and writes a record whose whole payload is one 16-bit flags value, registered under
 * TBIFFRecord.ExternCount. ParseStructure loads that value at the given offset, InfillInternalData
 * writes it back, and every size method reports the same fixed two bytes.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordAttribute(TBIFFRecord.ExternCount)]
[CLSCompliant(false)]
internal class FlagsRecord : BiffRecordRaw, IRecordStorage
{
  private const int RecordSize = 2;

  [FieldAttribute(0, 2)]
  private ushort flags;

  public ushort Flags
  {
    get { return this.flags; }
    set { this.flags = value; }
  }

  public override int GetRecordLength()
    => 2;

  public override int GetDataSize()
    => 2;

  public FlagsRecord()
  {
  }

  public FlagsRecord(Stream stream, out int itemSize)
    : base(stream, out itemSize)
  {
  }

  public FlagsRecord(int size)
    : base(size)
  {
  }

  public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
  {
    // Length and version are ignored; only the two bytes at offset are read.
    this.flags = provider.ReadUInt16(offset);
  }

  public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
  {
    provider.WriteUInt16(offset, this.flags);
    // Sets the stored length to match the two bytes just written.
    this.m_iLength = 2;
  }

  public override int GetStoreSize(ExcelVersion version)
    => 2;

  int IRecordStorage.GetStoreSize(ExcelVersion version)
    => GetStoreSize(version);
}
