/*
 * Represents an Office drawing shape-group container record, and each of its three constructors
 * passes its arguments to MsoRecord.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MsoRecordType(MsoRecords.msofbtSpgrContainer)]
[CLSCompliant(false)]
internal class SpgrContainerRecord : MsoRecord
{
    #region Constructors
    public SpgrContainerRecord(BiffStreamRecord provider)
        : base(provider)
    {
        // Only this constructor, which takes no data, sets version 15 itself.
        SetVersion(15);
    }

    public SpgrContainerRecord(BiffStreamRecord provider, byte[] data, int position)
        : base(provider, data, position)
    {
    }

    public SpgrContainerRecord(BiffStreamRecord provider, byte[] data, int position, ParentRecordContext parent)
        : base(provider, data, position, parent)
    {
    }
    #endregion
}
