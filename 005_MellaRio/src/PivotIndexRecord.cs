/*
 * Keeps a pivot index record's payload as a raw byte array. CopyFromBuffer copies the record's
 * length in bytes out of the read buffer. ResizeForVersion sets the record length to the array's
 * size and writes the array back, so Data must be set or copied first.
 */
using System;
using System.IO;

[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotIndexList)]
[CLSCompliant(false)]
internal class PivotIndexRecord : BiffRecordBase3 {
  private byte[] data;

  #region Constructors
  public PivotIndexRecord() {
  }

  public PivotIndexRecord(Stream ifs, out int recordSize)
    : base(ifs, out recordSize) {
  }

  public PivotIndexRecord(int length)
    : base(length) {
  }
  #endregion

  public byte[] Data {
    get { return data; }
        set {
      if (value == null) {
        throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
      }

      data = value;
    }
  }

  public override void CopyFromBuffer() {
    data = new byte[m_iLength];
    Array.Copy(buffer, 0, data, 0, m_iLength);
  }

  public override void ResizeForVersion(MellaRio.ExcelVersion version) {
    bool autoGrowData = AutoGrowData;
    // Auto-grow is forced on for the write, and the previous setting is restored afterwards.
    AutoGrowData = true;
    m_iLength = data.Length;

    SetBytes(0, data, 0, m_iLength);
    AutoGrowData = autoGrowData;
  }
}
