/*
 * Defines a BIFF record type tagged with the drawing shape-container record kind, whose
 * constructors just forward their arguments to the BiffRecord2 base.
 */
using System;

[ClientTextboxAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtSpContainer), CLSCompliant(false)]
internal class MsoSpContainerRecord : BiffRecord2
{
    public MsoSpContainerRecord(BiffRecordBase A_0) : base(A_0)
    {
        // Only the parent-only constructor calls fcg with 15; the byte-array constructors do not.
        base.fcg(15);
    }

    public MsoSpContainerRecord(BiffRecordBase A_0, byte[] A_1, int A_2) : base(A_0, A_1, A_2)
    {
    }

    public MsoSpContainerRecord(BiffRecordBase A_0, byte[] A_1, int A_2, RecordOptions A_3) : base(A_0, A_1, A_2, A_3)
    {
    }
}
