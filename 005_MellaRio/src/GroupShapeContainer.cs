/*
 * Declares the group-shape container drawing record for the msofbtSpgrContainer record type. It
 * adds nothing to ContainerRecord except setting version 0x0F on the constructor that takes no
 * data.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[MsoRecordAttribute(MsoRecords.msofbtSpgrContainer)]
internal partial class GroupShapeContainer : ContainerRecord
{
    public GroupShapeContainer(MsoRecord parentRecord) : 
            base(parentRecord)
    {
        // Only this constructor sets a version; the two constructors that take data pass
        // everything to the base and set none.
        SetVersion(0x0F);
    }

    public GroupShapeContainer(MsoRecord parentRecord, Byte[] data, Int32 recOffset) : 
            base(parentRecord, data, recOffset)
    {
    }

    public GroupShapeContainer(MsoRecord parentRecord, Byte[] data, Int32 recOffset, RecordContext doc) : 
            base(parentRecord, data, recOffset, doc)
    {
    }
}
