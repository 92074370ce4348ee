/*
 * Shape container record in the drawing record hierarchy, built on CompositeRecord. The first
 * constructor creates a new container and calls Version(15). The others hand a byte array, an
 * offset and an optional record getter to the base for parsing.
 */
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using System;

[CLSCompliant(false)]
[RecordTypeAttribute2(MsoRecords.msofbtSpContainer)]
internal class SpContainerRecord : CompositeRecord
{
    #region ctor
    public SpContainerRecord(BiffRecord4 msodrawing)
        : base(msodrawing)
    {
        Version(15);
    }
    public SpContainerRecord(BiffRecord4 msodrawing, byte[] data, int offset)
        : base(msodrawing, data, offset)
    {
    }
    public SpContainerRecord(BiffRecord4 msodrawing, byte[] data, int offset, BiffRecordGetter p)
        : base(msodrawing, data, offset, p)
    {
    }
    #endregion
}
