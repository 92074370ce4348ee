/*
 * Drawing group container record whose three constructors pass their arguments to ContainerRecord;
 * only the parent-only constructor, used for new records, also sets version 15.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[MsoRecord(MsoRecords.msofbtDggContainer)]
internal class DggContainer : ContainerRecord
{
    #region Constructor

    public DggContainer(BiffRecord parent) : base(parent)
    {
        SetVersion(15);
    }

    public DggContainer(BiffRecord parent, byte[] data, int offset) : base(parent, data, offset)
    {
    }

    public DggContainer(BiffRecord parent, byte[] data, int offset, MsoRecordContext context)
        : base(parent, data, offset, context)
    {
    }

    #endregion
}
