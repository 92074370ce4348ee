/*
 * Record type for a drawing container, bound to msofbtDgContainer. It is either created empty with
 * Version 15 or read from a byte array and offset, optionally with a record getter.
 */
using System;

[CLSCompliant(false)]
[RecordTypeAttribute2(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtDgContainer)]
internal class DrawingContainerRecord : CompositeRecord
{
  public DrawingContainerRecord(BiffRecord4 parentParam) : base(parentParam)
  {
    Version = 15;
  }

  public DrawingContainerRecord(BiffRecord4 parentParam, byte[] arrData, int iOff) : base(parentParam, arrData, iOff)
  {
  }

  public DrawingContainerRecord(BiffRecord4 parentParam, byte[] arrData, int iOff, BiffRecordGetter controlDataRecord)
      : base(parentParam, arrData, iOff, controlDataRecord)
  {
  }
}
