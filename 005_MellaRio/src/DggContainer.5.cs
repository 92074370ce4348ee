/*
 * Defines the drawing container record tagged msofbtDggContainer. The parent-only constructor sets
 * Version to 15, while the buffer-based constructors leave all reading to ContainerRecord.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[ClientTextboxAttribute(MsoRecords.msofbtDggContainer)]
internal class DggContainer : ContainerRecord
{
    #region .ctor
    public DggContainer(BiffRecord parent): base(parent)
    {
        Version = 15;
    }

    public DggContainer(BiffRecord parent, byte[] arrBuff, int iPosition)
        : base(parent, arrBuff, iPosition)
    {
    }

    public DggContainer(BiffRecord parent, byte[] arrBuff, int iPosition, BlipOwner drawingPatriarch)
        : base(parent, arrBuff, iPosition, drawingPatriarch)
    {
    }
    #endregion
}
