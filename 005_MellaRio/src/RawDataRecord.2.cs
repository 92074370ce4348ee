using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.MSODrawing)]
[CLSCompliant(false)]
internal class RawDataRecord : BiffRecordBase3, ICloneable, IBiffRecord
{
 public int RecordLength
 {
  set
  {
   if (value < 0)
    throw new ArgumentOutOfRangeException();
   if (value > fbl.Length)
    throw new ArgumentOutOfRangeException();
   m_iLength = value;
  }
  get { return Length; }
 }
 public RawDataRecord()
 {
 }

 public RawDataRecord(System.IO.Stream iread, out int iLenRead)
  : base(iread, out iLenRead)
 {
 }

 public RawDataRecord(int iLength)
  : base(iLength)
 {
 }

 public override void __nd4735e3a265e16eee03f5971()
 {
 }
 /// <summary>
 /// Sets the record length to the length of the stored data.
 /// </summary>
 /// <param name="version">Excel version.</param>
 public override void __n5feceb66ffc86f38d952786c(ExcelVersion version)
 {
  m_iLength = fbl.Length;
 }
 /// <summary>
 /// Indicates whether this record is BIFF record or not.
 /// </summary>
 [CLSCompliant(false)]
 public override bool IsBiffRecord
 {
  get { return true; }
 }
 /// <summary>
 /// Sets record's data
 /// </summary>
 /// <param name="iLength">Length of the initializing data</param>
 /// <param name="data">Raw record's data</param>
 public void SetData(int iLength, byte[] data)
 {
  if (iLength < 0)
   throw new ArgumentOutOfRangeException();
  if (data.Length < iLength)
   throw new ArgumentOutOfRangeException();
  fbl = new byte[iLength];
  Array.Copy(data, 0, fbl, 0, iLength);
 }
 /// <summary>
 /// Initializes a record
 /// </summary>
 /// <param name="iLength">Length of rest part of record's data</param>
 [CLSCompliant(false)]
 public void Initialize
  (int iLength)
 {
  m_iLength = iLength;
 }
 /// <summary>
 /// Gets the length of the stored data.
 /// </summary>
 public override int fei(ExcelVersion version)
 {
  return fbl.Length;
 }
}
