/*
 * Declares the drawing group container record, which adds nothing of its own and passes every
 * constructor argument to BiffRecord2; only the constructor that takes no data sets a version
 * value itself.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Global Container Record.
/// </summary>
// Record id = 0xF000
[CLSCompliant( false )]
[ClientTextboxAttribute( MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtDggContainer )]
internal class DrawingGroupContainer : BiffRecord2
{
    public DrawingGroupContainer(BiffRecordBase parent)
        : base( parent )
    {
        // A record built without data gets version 15; the data constructors leave the version to
        // the base.
        m_iVersion = 15;
    }

    public DrawingGroupContainer( BiffRecordBase parent, byte[] arrData, int iOffset )
        : base(parent, arrData, iOffset)
    {
    }

    public DrawingGroupContainer(BiffRecordBase parent, byte[] arrData, int iOffset, RecordOptions escherGraphicsstatus)
        : base(parent, arrData, iOffset, escherGraphicsstatus)
    {
    }
}
