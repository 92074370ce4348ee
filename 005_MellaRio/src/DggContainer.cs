/*
 * Declares the drawing group container as an MSO container record; all three constructors pass
 * their arguments to the base, and only the one that builds an empty record also sets version 15.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// The drawing group container record.
/// </summary>
[CLSCompliant(false)]
[MsoRecord(MsoRecords.msofbtDggContainer)]
internal class DggContainer : MsoContainerRecord
{
    public DggContainer(BiffRecordBase parent) : base(parent)
    {
        SetVersion(15);
    }

    public DggContainer(BiffRecordBase parent, byte[] data, int offset) : base(parent, data, offset)
    {
    }

    public DggContainer(BiffRecordBase parent, byte[] data, int offset, OfficeParentRecord realParent) : base(parent, data, offset, realParent)
    {
    }
}
