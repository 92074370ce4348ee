/*
 * Container record registered for msofbtSpgrContainer. A new empty one sets its Type to 15, while
 * the buffer constructors pass the buffer, offset and optional context to the base class.
 */
using System;

[MsoRecordAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtSpgrContainer)]
[CLSCompliant(false)]
internal class SpgrContainerRecord : ContainerRecord
{
    public SpgrContainerRecord(BiffRecord parent)
        : base(parent)
    {
        base.Type = 15;
    }

    public SpgrContainerRecord(BiffRecord parent, byte[] buffer, int offset)
        : base(parent, buffer, offset)
    {
    }

    public SpgrContainerRecord(BiffRecord parent, byte[] buffer, int offset, MsoRecordContext context)
        : base(parent, buffer, offset, context)
    {
    }
}
