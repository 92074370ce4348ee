/*
 * Shape the drawing-group container record: the constructor that takes only a parent sets version
 * 15 before anything is written, while the two parsing constructors pass the buffer straight to
 * EscherContainer.
 */
using System;

#region Using Directives

using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

#endregion

[MsoRecord(MsoRecords.msofbtDggContainer)]
[CLSCompliant(false)]
internal class DggContainer : EscherContainer
{
	#region Constructors

	public DggContainer(BiffRecord parent) : base(parent)
	{
		SetVersion(15);
	}

	public DggContainer(BiffRecord parent,byte[] data, int iPos):
		base(parent,data,iPos)
	{
	}

	public DggContainer (BiffRecord parent,byte[] data, int iPos, RecordContext2 eType):
		base(parent, data, iPos, eType)
	{
	}

	#endregion
}
