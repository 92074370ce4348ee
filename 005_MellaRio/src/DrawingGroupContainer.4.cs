/*
 * Container record registered under the drawing group container type; it adds no fields, passes
 * each constructor's arguments to MsoContainerRecord, and the parent-only constructor also calls
 * fbg with 15.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[RecordType(MsoRecords.msofbtDggContainer)]
internal class DrawingGroupContainer : MsoContainerRecord
{
    public DrawingGroupContainer(DrawingRecordBase parent)
        :base(parent)
    {
        fbg(15);
    }
    public DrawingGroupContainer(DrawingRecordBase parent, Byte[] arrData, Int32 iOffset)
        :base(parent, arrData, iOffset)
    {
    }
    public DrawingGroupContainer(DrawingRecordBase parent, Byte[] arrData, Int32 iOffset, RecordContext factory)
        : base(parent, arrData, iOffset, factory)
    {
    }
}
