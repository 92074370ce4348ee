/*
 * Drawing container record built either fresh under a parent, which alone sets version 15, or from
 * a byte array at an offset, optionally with an owner.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[ClientTextboxAttribute(MsoRecords.msofbtDgContainer)]
internal class MsoDgContainerRecord : ContainerRecord
{
	public MsoDgContainerRecord(BiffRecord parent) : base(parent)
	{
		SetVersion(15);
	}

	public MsoDgContainerRecord(BiffRecord parent, byte[] arrData, int iOffset)
		: base(parent, arrData, iOffset)
	{
	}

	public MsoDgContainerRecord(BiffRecord parent, byte[] arrData, int iOffset, BlipOwner owner)
		: base(parent, arrData, iOffset, owner)
	{
	}
}
